using System;
using System.Collections.Generic;
using System.Linq;
using QuadeTo;
using QuadeTo.Properties;

namespace TestStrings
{
  public class  TestStrings
  {
    /// <summary>
    /// Static, so every instance shares one writer. Only the parameterless constructor assigns it,
    /// and it is closed before that constructor returns on success.
    /// </summary>
    static System.IO.StreamWriter OutFile;

    /// <summary>
    /// Keys looked up in the main Properties.Resources table. Their order is the row order in
    /// StringsTest.txt and the entry order of the list for table 0. The trailing comments only note
    /// where a text is used and play no part in the lookup.
    /// </summary>
    string[] KeyWords = new string[]
    {
      "AboutBox_HelpLine",                // Simple Config info Text
      "AboutBox_RegisteredTo",            // Simple Config info Text
      "AboutBox_Title",                   // Text
      "AboutBox_Version",                 // Text

      "AccessLevel_LoggedIn",             // CIE->System Options

      "AccessLevels_AccessLevel1",                  // Text
      "AccessLevels_AccessLevel2",                  // Text
      "AccessLevels_AccessLevel3",                  // Text
      "AccessLevels_AccessLevel4",                  // Text

      "Account_Address1",                 // CIE->Account
      "Account_Address2",                 // CIE->Account
      "Account_Company",                  // CIE->Account
      "Account_Country",                  // CIE->Account
      "Account_County",                   // CIE->Account
      "Account_Default_Add1",             // CIE->Account
      "Account_Default_Add2",             // CIE->Account
      "Account_Default_CIE_Address",      // CIE->Account
      "Account_Default_Company",          // CIE->Account
      "Account_Default_Country",          // CIE->Account
      "Account_Default_County",           // CIE->Account
      "Account_Default_ExtSPTSerial",     // CIE->Account
      "Account_Default_Gateway",          // CIE->Account
      "Account_Default_GPRS_Access",      // CIE->Account
      "Account_Default_InstallerID",      // CIE->Account
      "Account_Default_IP_Add_GPRS",      // CIE->Account
      "Account_Default_IP_Add_IP",        // CIE->Account
      "Account_Default_IP_Port_GPRS",     // CIE->Account
      "Account_Default_IP_Port_IP",       // CIE->Account
      "Account_Default_Misc",             // CIE->Account
      "Account_Default_Netmask",          // CIE->Account
      "Account_Default_Paths",            // CIE->Account
      "Account_Default_PostCode",         // CIE->Account
      "Account_Default_SPTSerial",        // CIE->Account
      "Account_Default_Town",             // CIE->Account
      "Account_ExtSerialNo",              // CIE->Account
      "Account_Gateway",                  // CIE->Account
      "Account_gbGPRSConn",               // CIE->Account
      "Account_gbInstallerID",            // CIE->Account
      "Account_gbIPConn",                 // CIE->Account
      "Account_gbLocation",               // CIE->Account
      "Account_gbOther",                  // CIE->Account
      "Account_gbPanelIP",                // CIE->Account
      "Account_gbSerialNumbers",          // CIE->Account
      "Account_GPRS_Accesspoint",         // CIE->Account
      "Account_Hide_Advanced",            // CIE->Account
      "Account_InstallerID",              // CIE->Account
      "Account_IP_Address",               // CIE->Account
      "Account_IP_by_GPRS",               // CIE->Account
      "Account_IP_by_IP",                 // CIE->Account
      "Account_MACAddress",               // CIE->Account
      "Account_MiscConfig",               // CIE->Account
      "Account_Netmask",                  // CIE->Account
      "Account_PanelType",                // CIE->Account
      "Account_PathsList",                // CIE->Account
      "Account_Port_by_GPRS",             // CIE->Account
      "Account_Port_by_IP",               // CIE->Account
      "Account_PostCode",                 // CIE->Account
      "Account_ProtocolVersion",          // CIE->Account
      "Account_SerialNo",                 // CIE->Account
      "Account_Show_Advanced",            // CIE->Account
      "Account_SIM_GSM_Number",           // CIE->Account
      "Account_Town",                     // CIE->Account

      "Activation_Text",                  // Text

      "AddDevice_Error1",           // Text
      "AddDevice_Error2",           // Text
      "AddDevice_Error3",           // Text
      "AddDevice_Error4",           // Text
      "AddDevice_Error5",           // Text
      "AddDevice_Fire",             // Text
      "AddDevice_Info",             // Text
      "AddDevice_RangeExt",         // Text

      "AlertTypes_BeaconOnly",      // Text
      "AlertTypes_SounderAndBeacon",      // Text
      "AlertTypes_SounderOnly",       // Text

      "AudibleVisualType_BeaconOnly",       // Simple Config -> Device Mounting
      "AudibleVisualType_SounderBeacon",    // Simple Config -> Device Mounting
      "AudibleVisualType_SounderOnly",      // Simple Config -> Device Mounting

      "Authentication_Error",       // Authentication Error message
      "Authentication_Header",      // Authentication Error header

      "AutoSave_Title",                 // Text

      "BackupPaths_Address",              // Text
      "BackupPaths_BackupPaths",          // Text
      "BackupPaths_Ident",                // Text
      "BackupPaths_MainPath",             // Text
      "BackupPaths_PrintHeader",          // Text
      "BackupPaths_SubTitle",             // Text
      "BackupPaths_Title",                // Text

      "BackupPathsTreeView",              // Text

      "BOM_Report_Qty",           // BOM Report
      "BOM_Report_Variation",           // BOM Report

      "Button_Apply",             // Text
      "Button_Continue",          // Text
      "Button_View",              // Text

      "ButtonHome_Text",                // Text

      "CancelButton_Text",              // Text

      "ChannelInUse",                   // Text

      "Channels_Auto",              // Text
      "Channels_Manual",            // Text
      "Channels_NoChange",          // Text
      "Channels_Scan",              // Text
      "ChanScan_Abandoned",         // Simple Config-> Summary
      "ChanScan_Assign",            // Simple Config-> Summary
      "ChanScan_Avg",               // Simple Config-> Summary
      "ChanScan_Channel",           // Simple Config-> Summary
      "ChanScan_Channel_Monitor",   // Simple Config-> Summary
      "ChanScan_Channels_assigned", // Simple Config-> Summary
      "ChanScan_Complete",          // Simple Config-> Summary
      "ChanScan_FireWarnig",        // Simple Config-> Summary
      "ChanScan_Legend",            // Simple Config-> Summary
      "ChanScan_Max",               // Simple Config-> Summary
      "ChanScan_Signal_dB",         // Simple Config-> Summary
      "ChanScan_Start",             // Simple Config-> Summary
      "ChanScan_StartWarning",      // Simple Config-> Summary
      "ChanScan_Stop",              // Simple Config-> Summary

      "CIE_Account_Tab",          // Text
      "CIE_FasciaLanguage",       // Text
      "CIE_General_1stHelpLine",    // Text
      "CIE_General_2ndHelpLine",    // Text
      "CIE_General_3rdHelpLine",    // Text
      "CIE_General_FrontScreen",    // Text
      "CIE_General_Panel",            // Text
      "CIE_General_Serial",           // Text
      "CIE_General_SoftwarePack",     // Text
      "CIE_General_SystemIdent",      // Text
      "CIE_General_Tab",              // Text
      "CIE_General_VoltageSelection", // Text
      "CIE_Group_Tab",              // Text
      "CIE_HardwareSettings",       // Text
      "CIE_Panel_Tab",              // Text
      "CIE_System_Tab",             // Text
      "CIE_User_Tab",               // Text
      "CIE_VoltageSelection",      // Text
      "CIE_Zone_Tab",               // Text
      "CIE_ZoneMonitor_Tab",        // Text

      "CIEWizardAvailablePanels",         // Text
      "CIEWizardFailedToConnect",         // Text
      "CIEWizardILoginsExceeded",         // Text
      "CIEWizardILoginsExceededError",    // Text
      "CIEWizardInvalidUserPass",         // Text
      "CIEWizardLoggingIn",               // Text
      "CIEWizardLogInToPanel",            // Text
      "CIEWizardNoConnectionInfo",        // Text
      "CIEWizardSeachingPanels",          // Text
      "CIEWizardSearch",                  // Text

      "CoincidenceInZoneWarning",         // Text

      "Colours_NA",                 // CIE Panel Enclosure Colour
      "Colours_Red",                // CIE Panel Enclosure Colour
      "Colours_White",              // CIE Panel Enclosure Colour

      "CommsChannel_Busy",          // CommsChannelBusy
      "CommsChannel_BusyMessage",   // CommsChannelBusy

      "CompletionType_DowloadAborted",    // Download Completion Type
      "CompletionType_DowloadStopped",    // Download Completion Type
      "CompletionType_DownloadFailed",    // Download Completion Type
      "CompletionType_DownloadSuccess",   // Download Completion Type
      "CompletionType_UploadFailed",      // Upload Completion Type
      "CompletionType_UploadSuccess",     // Upload Completion Type

      "Config_Diff_Left",
      "Config_Diff_Log_Header",
      "Config_Diff_Right",
      "Config_FileName",
      "Config_Log_Header",
      "Config_Log_PrintedAt",

      "Configuration_File",             // Text

      "ConfigurationTreeView",            // Text

      "ConfigurationWizard_ConfigDescription", // Text
      "ConfigurationWizard_Desc_1", // Text
      "ConfigurationWizard_Desc_2", // Text
      "ConfigurationWizard_IZM",    // Text
      "ConfigurationWizard_Pack_1",         // Text
      "ConfigurationWizard_Pack_2",         // Text
      "ConfigurationWizard_Pack_3",         // Text
      "ConfigurationWizard_SoftwarePackage", // Text
      "ConfigurationWizard_Title",          // Text
      "ConfigurationWizard_VZM",            // Text

      "ConfigWizard_FireText",            // Text
      "ConfigWizard_InfoText",            // Text

      "ConnectButton_Text",           // Text

      "Connection_LocalConnections",            // Text
      "Connection_RemoteConnections",           // Text

      "ConnectionEventlog_CIEIdent",              // Text
      "ConnectionEventlog_Details",               // Text
      "ConnectionEventlog_User",                  // Text

      "CreateNewProject",           // Text

      "CWizPanelAccount_Title",                 // Text
      "CWizPanelFireGroup_Title",               // Text
      "CWizPanelFireZone_Title",                // Text
      "CWizPanelInfoGroup_Title",               // Text
      "CWizPanelInfoZone_Title",                // Text
      "CWizUserManagement_Title",               // Text
      "CWizZoneMonitor_Title",                  // Text

      "DaylightSavingModeType_Auto",            // Text
      "DaylightSavingModeType_Off",            // Text
      "DaylightSavingModeType_On",            // Text

      "Default_Alert_Tone",           // Text
      "Default_Fire_Tone",            // Text
      "Default_Info_Tone",            // Text
      "Default_InfoAlert_Tone",       // Text

      "DelayedButton_Text",             // Text

      "DelayTime_Error",              // Text
      "DelayTime_Invalid",          // Text

      "DeleteDeviceConfirmation",     // Text
      "DeleteDeviceFailAsParent",     // Text
      "DeleteDevicesConfirmation",    // Text

      "DetectorType_HeatOnly",        // Text
      "DetectorType_SmokeAndHeat",    // Text
      "DetectorType_SmokeOnly",       // Text

      "Device_AllOutputsDelayed",   // Simple PC -> Device Settings
      "Device_Beacon_Delayed",      // Simple PC -> Device Settings
      "Device_Beacon_Name",         // Simple PC -> Device Settings
      "Device_Callpoint_Location",  // Simple PC -> Device Settings
      "Device_Callpoint_Name",      // Simple PC -> Device Settings
      "Device_Dual_Aux_Output_Location",     // Simple PC -> Device Settings
      "Device_Dual_Aux_Output_Name",         // Simple PC -> Device Settings
      "Device_Dual_Detector_Location",  // Simple PC -> Device Settings
      "Device_Dual_Detector_Name",          // Simple PC -> Device Settings
      "Device_Dual_Sounder_Beacon_Location", // Simple PC -> Device Settings
      "Device_Dual_Sounder_Beacon_Name",    // Simple PC -> Device Settings
      "Device_Dual_Sounder_Location",       // Simple PC -> Device Settings
      "Device_Dual_Sounder_Name",           // Simple PC -> Device Settings

      "Device_Edit_001",            // Device Editor
      "Device_Edit_002",            // Device Editor
      "Device_Edit_003",            // Device Editor
      "Device_Edit_004",            // Device Editor
      "Device_Edit_005",            // Device Editor
      "Device_Edit_006",            // Device Editor
      "Device_Edit_007",            // Device Editor
      "Device_Edit_008",            // Device Editor
      "Device_Edit_009",            // Device Editor
      "Device_Edit_010",            // Device Editor
      "Device_Edit_011",            // Advanced Device Editor ->Mode1, Confirm Dlg
      "Device_Edit_012",            // Advanced Device Editor ->Mode1, Confirm Dlg
      "Device_Edit_013",            // Advanced Device Editor ->Mode1, Confirm Dlg
      "Device_Edit_014",            // Advanced Device Editor ->Mode1, Confirm Dlg
      "Device_Edit_015",            // Advanced Device Editor ->Mode1, Confirm Dlg, Dual Smoke Heat
      "Device_Edit_016",            // Advanced Device Editor ->Mode1, Confirm Dlg, Dual Smoke Heat
      "Device_Edit_017",            // Advanced Device Editor ->Mode1, Confirm Dlg, Dual Smoke Heat
      "Device_Edit_018",            // Advanced Device Editor ->Mode1, Confirm Dlg
      "Device_Edit_019",            // Advanced Device Editor ->Mode1, Confirm Dlg
      "Device_Edit_020",            // Advanced Device Editor ->Mode1, Confirm Dlg
      "Device_Edit_021",            // Advanced Device Editor ->Mode1, Confirm Dlg, Device Type = output
      "Device_Edit_022",            // Advanced Device Editor ->Mode1, Confirm Dlg, Device Type = output
      "Device_Edit_023",            // Advanced Device Editor ->Mode1, Confirm Dlg, Device Type = output
      "Device_Edit_024",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_025",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_026",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_027",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_028",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_029",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_030",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_031",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = output
      "Device_Edit_032",            // Advanced Device Editor ->Mode2, Confirm Dlg, Output Dect_Select OTherDelay
      "Device_Edit_033",            // Advanced Device Editor ->Mode2, Confirm Dlg, Output Dect_Select OTherDelay
      "Device_Edit_034",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = Call point
      "Device_Edit_035",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = Call point
      "Device_Edit_036",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = Call point
      "Device_Edit_037",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = Call point
      "Device_Edit_038",            // Advanced Device Editor ->Mode2, Confirm Dlg, Device Type = Call point
      "Device_Edit_039",            // Simple PC -> Device Editor, Device Type = Call Point
      "Device_Edit_040",            // Simple PC -> Device Editor, Device Location editbox exceeded
      "Device_Edit_041",            // Simple PC -> Device Editor, Device Name editbox exceeded
      "Device_Edit_042",            // Simple PC -> Device Editor, Device Location editbox exceeded
      "Device_Edit_043",            // Simple PC -> Device Editor, Device Name editbox exceeded
      "Device_Edit_044",            // Simple PC -> Device Editor, Device Location editbox exceeded
      "Device_Edit_045",            // Simple PC -> Device Editor, Device Name editbox exceeded
      "Device_Edit_046",            // Simple PC -> Device Editor, Device Location editbox exceeded
      "Device_Edit_047",            // Simple PC -> Device Editor, Device Name editbox exceeded
      "Device_Edit_048",            // Simple PC -> Device Editor, Dual Smoke Heat
      "Device_Edit_049",            // Simple PC -> Device Editor, Device Panel
      "Device_Edit_050",            // Simple PC -> Device Editor, Device Panel Site Name
      "Device_Edit_051",            // Simple PC -> Device Information Device Location editbox exceeded
      "Device_Edit_052",            // Simple PC -> Device Information Device Name editbox exceeded

      "Device_Heat_Name",           // Simple PC -> Device Settings, Heat Detector defaults

      "Device_Ident",               // Device Editor
      "Device_Info_Callpoint_Location",   // Simple PC -> Device Settings
      "Device_Info_Callpoint_Name",       // Simple PC -> Device Settings
      "Device_Info_Device_Location",        // Simple PC -> Device Settings
      "Device_Info_Device_Name",            // Simple PC -> Device Settings
      "Device_Info_Sounder_Beacon_Location",   // Simple PC -> Device Settings
      "Device_Info_Sounder_Beacon_Name",      // Simple PC -> Device Settings
      "Device_InfoSounderBeacon_Name",  // Simple PC -> Device Settings
      "Device_IO_Unit_Location",            // Simple PC -> Device Settings
      "Device_IO_Unit_Name",                // Simple PC -> Device Settings
      "Device_IZM_Name",            // Simple PC -> Device Settings
      "Device_Panel_Location",      // Simple PC -> Device Settings
      "Device_Panel_Name",          // Simple PC -> Device Settings
      "Device_Path",                // Device Editor
      "Device_Range_Extender_Location",      // Simple PC -> Device Settings
      "Device_Range_Extender_Name",         // Simple PC -> Device Settings
      "Device_Range_Extender_Names",         // Simple PC -> Device Settings
      "Device_Smoke_Name",            // Simple PC -> Device Settings, Smoke Detector default
      "Device_Sounder_Beacon_Location",     // Simple PC -> Device Settings
      "Device_Sounder_Beacon_Name",         // Simple PC -> Device Settings
      "Device_Sounder_Delayed",     // Simple PC -> Device Settings
      "Device_Sounder_Location",          // Simple PC -> Device Settings
      "Device_Sounder_Name",                // Simple PC -> Device Settings
      "Device_Status",              // Device Editor
      "Device_VZM_Name",            // Simple PC -> Device Settings

      "DeviceDisables_Hardwired",       // Device Disable List

      "DeviceEdit_Current",             // Text
      "DeviceEdit_Next",                // Text
      "DeviceEdit_Prior",               // Text
      "DeviceEdit_StatusLamps",         // Text

      "DeviceHelpText_1",         // Simple PC -> Device Settings
      "DeviceHelpText_2",         // Simple PC -> Device Settings

      "DiagnosticsButton_Text",               // Text

      "DiffTool_BackupPathsMenu",             // Text
      "DiffTool_CopyMenu",                    // Text
      "DiffTool_ExitMenu",                    // Text
      "DiffTool_FileMenu",                    // Text
      "DiffTool_NavMenu",                     // Text
      "DiffTool_SignalMenu",                  // Text
      "DiffTool_Source",                      // Text
      "DiffTool_StatusMenu",                  // Text
      "DiffTool_Upload",                      // Text
      "DiffTool_ViewMenu",                    // Text

      "DisableButton_Text",                   // Text
      "DisabledButton_Text",

      "Distance_Units",                       // Text

      "Download_Aborted",           // Download Aborted
      "Download_AbortedFire",       // Download Aborted
      "Download_AbortedMessage",
      "Download_Begin1",            // Download Waiting
      "Download_Begin2",            // Download Waiting
      "Download_Calculating",       // Download Waiting
      "Download_CancelledMessage",
      "Download_Header",            // Download Waiting
      "Download_Text",              // Download Waiting

      "EN54_ConflictTextSelected",      // Text
      "EN54_ConflictTextUnselect",      // Text

      "EnableButton_Text",
      "EnabledButton_Text",

      "Error_ExportFile",                     // Text
      "Error_ExportFileHeader",               // Text
      "Error_Text",                         // Message Box

      "ErrorMessage_000",
      "ErrorMessage_001",
      "ErrorMessage_002",
      "ErrorMessage_003",
      "ErrorMessage_004",
      "ErrorMessage_005",
      "ErrorMessage_006",
      "ErrorMessage_007",
      "ErrorMessage_008",
      "ErrorMessage_009",
      "ErrorMessage_010",
      "ErrorMessage_011",
      "ErrorMessage_012",
      "ErrorMessage_013",
      "ErrorMessage_014",
      "ErrorMessage_015",
      "ErrorMessage_016",
      "ErrorMessage_017",
      "ErrorMessage_018",
      "ErrorMessage_019",
      "ErrorMessage_020",
      "ErrorMessage_021",
      "ErrorMessage_022",
      "ErrorMessage_023",
      "ErrorMessage_024",
      "ErrorMessage_025",
      "ErrorMessage_026",
      "ErrorMessage_027",
      "ErrorMessage_028",
      "ErrorMessage_029",
      "ErrorMessage_030",
      "ErrorMessage_031",
      "ErrorMessage_032",
      "ErrorMessage_033",
      "ErrorMessage_034",
      "ErrorMessage_035",
      "ErrorMessage_036",
      "ErrorMessage_037",
      "ErrorMessage_038",
      "ErrorMessage_InFireState",
      "ErrorMessage_InvalidProject",
      "ErrorMessage_MapTooLarge",

      "EventLog_Addr",
      "EventLog_AddrPt",
      "EventLog_At",
      "EventLog_ClearFilter",
      "EventLog_Date",
      "EventLog_DeviceIdent",
      "EventLog_End",
      "EventLog_EventData",
      "EventLog_EventFilters",
      "EventLog_EventType",
      "EventLog_ExcludeDates",
      "EventLog_From",
      "EventLog_FromDate",
      "EventLog_GridHeader",
      "EventLog_GridHeader1",
      "EventLog_GridHeader2",
      "EventLog_Header",
      "EventLog_Header1",
      "EventLog_Invalid",
      "EventLog_No",
      "EventLog_Number",
      "EventLog_Page",
      "EventLog_RunFilter",
      "EventLog_Time",
      "EventLog_To",
      "EventLog_ToDate",
      "EventLog_UserMessage1",
      "EventLog_Zone",
      "FaulltStateSounderDis",
      "FaultNotFound",
      "FaultState24Vin1Fault",      // Fault
      "FaultState24Vin2Fault",      // Fault
      "FaultStateAlarm",
      "FaultStateAlert",
      "FaultStateAllNormal",
      "FaultStateBackupBattLow",
      "FaultStateBackupBattMissing",
      "FaultStateBattFault",
      "FaultStateBattHighRes",
      "FaultStateBattLow",
      "FaultStateBattMissing",
      "FaultStateBattWarning",
      "FaultStateBeaconDis",
      "FaultStateBeaconFault",
      "FaultStateCalFault",
      "FaultStateCallDis",
      "FaultStateCKSumError",
      "FaultStateCommsFailARC",
      "FaultStateCommsFailSPT",
      "FaultStateContamination",
      "FaultStateDisabled",
      "FaultStateFault",
      "FaultStateHeatDis",
      "FaultStateHeatFault",
      "FaultStateIn1Active",
      "FaultStateIn1Dis",
      "FaultStateIn1OCFault",
      "FaultStateIn1SCFault",
      "FaultStateIn1TimeDis",
      "FaultStateIn2Active",
      "FaultStateIn2Dis",
      "FaultStateIn2OCFault",
      "FaultStateIn2SCFault",
      "FaultStateIn2TimeDis",
      "FaultStateInTest",
      "FaultStateMagnetDis",
      "FaultStateMainsFail",
      "FaultStateOut1Active",
      "FaultStateOut1Dis",
      "FaultStateOut1OCFault",
      "FaultStateOut1SCFault",
      "FaultStateOut2Active",
      "FaultStateOut2Dis",
      "FaultStateOut2OCFault",
      "FaultStateOut2SCFault",
      "FaultStatePreAlarm",
      "FaultStateSignalLow",
      "FaultStateSignalMedium",
      "FaultStateSignalMissing",
      "FaultStateSmokeDis",
      "FaultStateSmokeFault",
      "FaultStateSounderDis",
      "FaultStateSounderFault",
      "FaultStateSwitchDis",
      "FaultStateTamper",
      "FaultStateUnCommissioned",
      "FaultStateWrongType",

      "Fetching_DeviceDisable_Message",
      "Fetching_DeviceSignals_Message",
      "Fetching_DeviceStatus_Message",
      "Fetching_PanelDisable_Message",
      "Fetching_Status_Caption",
      "Fetching_Status_Message",
      "Fetching_ZoneDisable_Message",

      "FileMenuConfigurationFile",                    // Text
      "FileMenuProjectFile",                          // Text

      "FileType_Channel_Scans",
      "FileType_Connection_Data",
      "FileType_Connection_Settings",
      "FileType_Display_Layout_Data",
      "FileType_Firmware_Files",
      "FileType_Log_Files",
      "FileType_ProjectData",
      "FileType_Status_Files",
      "FileType_System_Data",

      "Firmware_Failed",                  // Device Editor
      "Firmware_Reboot",                  // Device Editor
      "Firmware_Unable",                  // Device Editor
      "Firmware_UpgradeError",            // Device Editor
      "Firmware_UploadInProgress",        // Device Editor

      "FrontScreen_GraphicPath",          // Text

      "GroupEditor_Delayed",
      "GroupEditor_EditHint",
      "GroupEditor_Enable",
      "GroupEditor_Enabled",
      "GroupEditor_GroupText",
      "GroupEditor_SelectAllFireGroups",
      "GroupEditor_SelectAllInfoGroups",
      "GroupEditor_ShowAll",

      "GroupName_Length",
      "GroupSetting_Group",
      "GroupSetting_Not_Grouped",

      "HeatSettings_1",             // Text
      "HeatSettings_2",             // Text
      "HeatSettings_3",             // Text
      "HeatSettings_4",             // Text

      "ImportPlanImages_DoneScaleFactor",         // Text
      "ImportPlanImages_Floor1Image",                 // Text
      "ImportPlanImages_Floor2Image",                 // Text
      "ImportPlanImages_Floor3Image",                 // Text
      "ImportPlanImages_Floor4Image",                 // Text
      "ImportPlanImages_ScaleFactor",                 // Text
      "ImportPlanImages_SelectFile",              // Text
      "ImportPlanImages_SetScaleFactor",              // Text
      "ImportPlanImages_UnSelectFile",              // Text

      "InfoMessage_000",
      "InfoMessage_001",
      "InfoMessage_002",
      "InfoMessage_003",
      "InfoMessage_004",

      "Invalid_Parent_Device",

      "InvalidFileName_Header",
      "InvalidFileName_Text",

      "IOOutputBehaviourType_ClearOnResetButton",     // Text
      "IOOutputBehaviourType_ClearOnSilenceButton",   // Text

      "Languages_EN",                 // Text
      "Languages_ES",                 // Text
      "Languages_FR",                 // Text
      "Languages_SV",                 // Text

      "Licence_Expire1",                  // Text
      "Licence_Expire2",                  // Text
      "Licence_Licence",                  // Text
      "Licence_SizeError",                  // Text
      "Licence_SizeExceeded",                  // Text
      "Licence_ValidText",                // Text

      "LicenceKey_EnterLicence",          // License Key Entry screen
      "LicenceKey_Expired",          // License Key Entry screen
      "LicenceKey_Invalid",          // License Key Entry screen
      "LicenceKey_InvalidKey",      // License Key Entry screen
      "LicenceKey_LicenceExpired",      // License Key Entry screen
      "LicenceKey_UserRequest",      // License Key Entry screen
      "LicenceKey_UserRequest2",      // License Key Entry screen
      "LicenceKey_Warning",      // License Key Entry screen
      "LicenceKey_WarningDays",      // License Key Entry screen
      "LicenceKey_WarnTimout1",      // License Key Entry screen
      "LicenceKey_WarnTimout2",      // License Key Entry screen

      "License_Valid",             // License Key Entry screen

      "LinkTimedOut",                 // Text

      "LinkTimeout",                  // Text
      "LinkTimeoutMinutes",           // Text

      "LoadProjectButton_Text",          // Text
      "LoadProjectSelect",               // Text

      "Login_Login",                      // Text
      "Login_Password",             // Text
      "Login_User",                   // Text

      "MainMenuItem_AlertsReports",       // Text
      "MainMenuItem_ConnectionSetup",     // Text
      "MainMenuItem_DisplayModes",        // Text
      "MainMenuItem_ProjectExplorer",     // Text
      "MainMenuItem_SystemConfiguration", // Text
      "MainMenuItem_SystemData",      // Text
      "MainMenuItem_SystemDiagnostics",   // Text
      "MainMenuItem_SystemOperation",     // Text

      "Maintenance_Overdue",          // Text

      "MatrixView_Fire",          // Text
      "MatrixView_Information",       // Text

      "MaxAlarmToSilenceDelaySecs",
      "MaxDelayTimeSecs",
      "MaxFaultRelayDelayTimeSecs",
      "MaxSilenceDelayTimeSecs",

      "MenuItem_Callpoint",             // Text
      "MenuItem_CallpointInput",        // Text
      "MenuItem_CombinedSounderDetector",   // Text
      "MenuItem_CombinedSounderDetectorBeacon", // Text
      "MenuItem_DualAuxiliaryOutputModule", // Text
      "MenuItem_DualDetector",          // Text
      "MenuItem_InformationDevice",         // Text
      "MenuItem_InfoSounderWithBeacon",   // Text
      "MenuItem_IOunit",
      "MenuItem_RangeExtender",         // Text
      "MenuItem_Sounder",               // Text
      "MenuItem_SounderWithBeacon",   // Text

      "MessageBox_Abort",             // Text
      "MessageBox_Active",          // Text
      "MessageBox_ActiveInactive",          // Text
      "MessageBox_Browse",
      "MessageBox_Cancel",            // Text
      "MessageBox_ChangeParent",            // Text
      "MessageBox_Close",             // Text
      "MessageBox_Confirmation",      // Confirmation Text
      "MessageBox_Connected",         // Text
      "MessageBox_Connected2",        // Text
      "MessageBox_ConnectionSuccess",   // Connection msg - 'MMB connection established successfully'
      "MessageBox_ConnectionTerminated", // Terminated Message "Connection terminated"
      "MessageBox_ConnectionTimeout", // Timeout Message "Connection timed out"
      "MessageBox_ConnectionTimeout1",  // Timeout Message
      "MessageBox_DontShow",          // Text
      "MessageBox_Find",              // Text
      "MessageBox_Ignore",            // Text
      "MessageBox_Inactive",          // Text
      "MessageBox_NewFilename",       // Text
      "MessageBox_No",                                // Text
      "MessageBox_Notification_Title",                    // Text
      "MessageBox_Ok",
      "MessageBox_Retry",                             // Text
      "MessageBox_SureDeviceSwap",
      "MessageBox_Terminated",        // Terminated Message
      "MessageBox_Timeout",           // Timeout Message
      "MessageBox_Timeout1",          // Timeout Message
      "MessageBox_Waiting",           // Waiting Message
      "MessageBox_Warning_Title",                    // Text
      "MessageBox_Yes",                               // Text

      "MinAlarmToSilenceDelaySecs",
      "MinDelayTimeSecs",
      "MinFaultRelayDelayTimeSecs",

      "Mounting_Ceiling",                 // Text
      "Mounting_NA",                  // Text
      "Mounting_Wall",                // Text

      "NewConfigButton1",       // Admin Mode -> Configure
      "NewConfigButton2",       // Admin Mode -> Configure
      "NewConfigButton3",       // Admin Mode -> Configure
      "NewConfigButton4",       // Admin Mode -> Configure
      "NewConfigEnterName",     // Admin Mode -> Configure

      "NewFileName_Text",               // Text

      "NewProjectButton_Text",        // Text

      "NewProjectEnterName",          // Text

      "NoConnectionMessage",          // Message Box text

      "NoMoreDevices_LimitReached",   // Text

      "NoSpareRadioSlotForExtender",    // Text
      "NoSpareRadioSlotsAddRange",      // Text

      "NotConnected",             // Text
      "NotDelayedButton_Text",// Text

      "OKButton_Text",                        // Text

      "OpenFile_BackupPaths",
      "OpenFile_EventLog",
      "OpenFile_SignalStrength",
      "OpenFile_StatusLog",
      "OutputOffType_ResetEvent",
      "OutputOffType_SilenceEvent",

      "OutputStateAlert",             // CIE -> Zone Options

      "OutputTypeSettings_GeneralType", // Text
      "OutputTypeSettings_SounderType", // Text
      "OutputTypeSettingsGeneralType",
      "OutputTypeSettingsSounderType",

      "Package_NA",             // PC->System Options
      "Package1_FireCount",     // PC->System Options
      "Package1_InfoCount",     // PC->System Options
      "Package1_Name",          // PC->System Options
      "Package2_FireCount",     // PC->System Options
      "Package2_InfoCount",     // PC->System Options
      "Package2_Name",          // PC->System Options
      "Package3_FireCount",     // PC->System Options
      "Package3_InfoCount",     // PC->System Options
      "Package3_Name",          // PC->System Options
      "PackageIZM_FireCount",   // PC->System Options
      "PackageIZM_InfoCount",   // PC->System Options
      "PackageIZM_Name",        // PC->System Options
      "PackageVZM_FireCount",   // PC->System Options
      "PackageVZM_InfoCount",   // PC->System Options
      "PackageVZM_Name",        // PC->System Options

      "PacketMode_Local",           // Packet mode indicator
      "PacketMode_Maintenance",     // Packet mode indicator
      "PacketMode_None",            // Packet mode indicator
      "PacketMode_RemoteAccess",    // Packet mode indicator
      "PacketMode_Reserved",        // Packet mode indicator
      "PacketMode_SIAMandatory",    // Packet mode indicator
      "PacketMode_SIASupplementary",    // Packet mode indicator
      "PacketMode_Transparent",     // Packet mode indicator
      "PacketMode_WebWayOneAux",    // Packet mode indicator
      "PacketMode_WebWayOneComms",  // Packet mode indicator
      "PacketMode_WebWayOneSlave",  // Packet mode indicator

      "Packsize_Error1",            // Packsize_Error

      "Page_DeviceWizard",                  // Text
      "Page_MatrixView",                    // Text
      "Page_NewProject",                    // Text
      "Page_PackageSelection",              // Text
      "Page_PanelGeneral",                  // Text
      "Page_PanelOptions",                  // Text
      "Page_PlanView",                      // Text
      "Page_SystemOptions",                 // Text

      "PageLabel_NewProject",               // Text
      "PageLabel_StartPage",                // Text

      "PanelActivation_Completed",
      "PanelActivation_Header",
      "PanelActivation_Line2",
      "PanelActivation_Line3",

      "PanelBrandSettingsNexus",          // Text
      "PanelBrandSettingsSmartCell",          // Text

      "PanelCompatibilitySettingsSmartCellStandard",    // Text

      "PanelDateFormatType_DDMMYY",                       // Panel Settings -> Options
      "PanelDateFormatType_MMDDYY",                       // Panel Settings -> Options
      "PanelDateFormatType_YYMMDD",                       // Panel Settings -> Options

      "PanelDisables_Communication",    // Device Disable List
      "PanelDisables_ExtComms",       // Device Disable List
      "PanelDisables_IntComms",       // Device Disable List
      "PanelDisables_RelayOutputs",   // Device Disable List

      "PanelFireDeviceDisablement_Title",   // Text

      "PanelFireGroup_Title",               // Text
      "PanelFireGroupDisable_Title",  // Text
      "PanelFireZone_Title",              // Text
      "PanelFireZoneDisable_Title",   // Text

      "PanelGeneral_Title",             // Text
      "PanelGroup_Name",

      "PanelGroupTabs_Fire",            // CIE Panel Program options
      "PanelGroupTabs_Info",            // CIE Panel Program options

      "PanelInfoDeviceDisablement_Title",   // Text

      "PanelInfoGroup_Title",               // Text
      "PanelInfoGroupDisable_Title",        // Text
      "PanelInfoZone_Title",                // Text
      "PanelInfoZoneDisable_Title",         // Text

      "PanelOptions_Addressable",
      "PanelOptions_BuzzAlert",
      "PanelOptions_BuzzFault",
      "PanelOptions_BuzzFire",
      "PanelOptions_BuzzInfoFault",
      "PanelOptions_ControlBuzzer",             // Simple PC -> Configuration Settings Tab
      "PanelOptions_ControlDelays",
      "PanelOptions_ControlPanel",              // Simple PC -> Configuration Settings Tab
      "PanelOptions_Conventional",
      "PanelOptions_Date",                      // Simple PC -> Configuration Settings Tab
      "PanelOptions_DateFormat",                // Panel Settings -> System Settings
      "PanelOptions_DaylightTime",              // Panel Settings -> System Settings
      "PanelOptions_DelayTime",
      "PanelOptions_DelayToSilence",
      "PanelOptions_DelayToSilence1",
      "PanelOptions_DelayToSilence2",
      "PanelOptions_EnergySave",
      "PanelOptions_FaultDelay",
      "PanelOptions_FaultEvntLatch",
      "PanelOptions_FaultOutputs",
      "PanelOptions_FaultRlyDelay",
      "PanelOptions_FireOutputs",
      "PanelOptions_FireRlyDelay",
      "PanelOptions_Func1",
      "PanelOptions_Func2",
      "PanelOptions_FuncOpt1",
      "PanelOptions_FuncOpt2",
      "PanelOptions_FuncOpt3",
      "PanelOptions_Hardwired",
      "PanelOptions_HostPanel",             // Simple PC -> Configuration Settings Tab
      "PanelOptions_Input1Default",
      "PanelOptions_Input1Text",
      "PanelOptions_Input1Type",
      "PanelOptions_Input2Default",
      "PanelOptions_Input2Text",
      "PanelOptions_Input2Type",
      "PanelOptions_InputOpt1",
      "PanelOptions_InputOpt2",
      "PanelOptions_InputOpt3",
      "PanelOptions_InputOpt4",
      "PanelOptions_InputTextHlp",
      "PanelOptions_InputZone",
      "PanelOptions_KeyOpt1",
      "PanelOptions_KeyOpt2",
      "PanelOptions_KeyOpt3",
      "PanelOptions_KeyVol",
      "PanelOptions_MaintDate",
      "PanelOptions_Maintenance",
      "PanelOptions_MaintHlp",
      "PanelOptions_MaintMsg",
      "PanelOptions_MaintReminder",
      "PanelOptions_OtherOpts",             // Panel Settings -> System Settings
      "PanelOptions_PanelName",                 // Simple PC -> Configuration Settings Tab
      "PanelOptions_PanelName1Text",
      "PanelOptions_PanelName2Text",
      "PanelOptions_PanelNameHlp",
      "PanelOptions_SilBeforeReset",
      "PanelOptions_SilenceOutputs",
      "PanelOptions_SilenceOutputsEnable",
      "PanelOptions_SoundDelay",
      "PanelOptions_SoundDelay1",
      "PanelOptions_SystemTime",                // Panel Settings -> System Settings
      "PanelOptions_Time",                      // Simple PC -> Configuration Settings Tab
      "PanelOptions_TimeZone",
      "PanelOptions_Title",                     // Text
      "PanelOptions_UpdateComms",
      "PanelOptions_ZonalOverride",

      "PanelTypeSettingsSmartCellCIE",              // Simple PC -> Configuration Settings Tab
      "PanelTypeSettingsWirelessZoneMonitor",           // Simple PC -> Configuration Settings Tab

      "PanelUserCode_Title",                // Text
      "PanelZoneTabs_Fire",             // CIE Panel Program options
      "PanelZoneTabs_Info",             // CIE Panel Program options

      "Path_GoodLevel",                   // Range estimation information
      "Path_LowLevel",                      // Range estimation information

      "PathEstimateHint",
      "PathEstimatorLBSubTitle",
      "PathEstimatorSubTitle",
      "PathEstimatorTitle_Distance",
      "PathEstimatorTitle_LinkBudget",
      "PathLoss_SwitchView",
      "PathLossLinkBudget",
      "PathLossPathLength",
      "PathLossTitle",
      "PathLossTotalLinkBudget",
      "PathLossTotalObstruction",
      "Pincode_EnterCode",

      "PinCode_PinCode",
      "PinCode_ToolTip",

      "PlanView_AreaHash",
      "PlanView_FilterControl",
      "PlanView_FloorControl",
      "PlanView_Locked",
      "PlanView_NavLeft",
      "PlanView_NavMiddle",
      "PlanView_NavRight",
      "PlanView_SetScale",
      "PlanView_ShowAllDevices",
      "PlanView_ShowHide",
      "PlanView_ShowHideDevices",
      "PlanView_UnLocked",
      "PlanViewDevices_Lock",
      "PlanViewDevices_UnLock",
      "PlanViewLockedDeviceToolTip_Locked",
      "PlanViewLockedDeviceToolTip_Unlocked",
      "PlanViewLockedImagesToolTip_Locked",
      "PlanViewLockedImagesToolTip_Unlocked",
      "PlanViewShowHideScale",

      "ProgressBar_Activate",
      "ProgressBar_Activating",
      "ProgressBar_BackupPaths",
      "ProgressBar_BackupPaths1",
      "ProgressBar_BackupPaths2",
      "ProgressBar_Completing",
      "ProgressBar_Download",
      "ProgressBar_EventLog",
      "ProgressBar_Export",
      "ProgressBar_Header",
      "ProgressBar_PrepareWrite",
      "ProgressBar_Text1",
      "ProgressBar_Text2",
      "ProgressBar_Text2a",
      "ProgressBar_Text3",
      "ProgressBar_Text4",
      "ProgressBar_Text5",
      "ProgressBar_Text6",
      "ProgressBar_Text6a",
      "ProgressBar_Text7",
      "ProgressBar_Upload",
      "ProgressBar_Waiting",

      "Project_Name",

      "RescanButton_Text",                        // Text

      "SaveConfigAs",                // Text

      "SaveFile_BOMReport",
      "SaveFile_EventLog",
      "SaveFile_SignalStrength",
      "SaveFile_StatusLog",
      "SaveFile_Title",
      "SaveProjectSelect",

      "ScaleToolTip_Left",
      "ScaleToolTip_Right",
      "ScaleToolTip_Scale",

      "SearchMessage",                        // Text

      "SelectButton_Text",                      // Text

      "SelectTone",             // Text

      "Server_Connect_Error",

      "Shutdown_Warning",
      "Shutdown_Warning_2",

      "SignalFar",
      "SignalMaxFar",
      "SignalMaxNear",
      "SignalNear",
      "SignalPath_Panel",
      "SignalPath_RE",
      "SignalPrintHeader",
      "SignalStatus",

      "SignalStrength_DailyMax",
      "SignalStrength_Date",      // Text
      "SignalStrength_Good",
      "SignalStrength_Level_Down_E",
      "SignalStrength_Level_Down_P",
      "SignalStrength_Level_Up_E",
      "SignalStrength_Level_Up_P",
      "SignalStrength_Low",
      "SignalStrength_MaxDate",
      "SignalStrength_NoReading",
      "SignalStrength_Offline",
      "SignalStrength_Signal",
      "SignalStrength_Unknown",

      "SmokeSettings_1",  // Text
      "SmokeSettings_2",  // Text
      "SmokeSettings_3",  // Text
      "SmokeSettings_4",  // Text
      "SmokeSettings_5",  // Text
      "SmokeSettings_6",  // Text
      "SmokeSettings_7",  // Text

      "Splash_Copyright",
      "Splash_SoftwareTitle",
      "Splash_Version",

      "SplashScreen_Image",

      "StatusPrintHeader",           // Text

      "SubMenu_1_1_1_1",              // Text
      "SubMenu_1_1_1_2",              // Text
      "SubMenu_1_1_1_3",              // Text
      "SubMenu_1_1_2_1",              // Text
      "SubMenu_1_1_2_2",              // Text
      "SubMenu_1_1_2_3",              // Text
      "SubMenu_1_1_2_4",              // Text
      "SubMenu_1_1_2_5",              // Text
      "SubMenu_1_1_2_6",              // Text
      "SubMenu_1_1_2_7",              // Text
      "SubMenu_1_1_3_1",              // Text
      "SubMenu_1_1_3_2",              // Text
      "SubMenu_1_1_3_3",              // Text
      "SubMenu_1_1_3_4",              // Text
      "SubMenu_1_1_3_5",              // Text
      "SubMenu_1_1_3_6",              // Text
      "SubMenu_1_1_3_7",              // Text
      "SubMenu_1_1_6_1",              // Text
      "SubMenu_1_1_6_2",              // Text
      "SubMenu_1_2_11_1",         // Text
      "SubMenu_1_2_11_2",         // Text
      "SubMenu_1_2_11_3",         // Text
      "SubMenu_1_2_11_4",         // Text
      "SubMenu_1_2_11_5",         // Text
      "SubMenu_1_2_12_1",             // Text
      "SubMenu_1_2_12_2",             // Text
      "SubMenu_1_2_12_3",             // Text
      "SubMenu_1_2_12_4",             // Text
      "SubMenu_1_2_12_5",             // Text
      "SubMenu_1_2_13_1",             // Text
      "SubMenu_1_2_13_2",             // Text
      "SubMenu_1_2_14_1",             // Text
      "SubMenu_1_2_14_2",             // Text
      "SubMenu_1_2_14_3",             // Text
      "SubMenu_1_2_14_4",             // Text
      "SubMenu_1_2_14_5",             // Text
      "SubMenu_1_2_14_6",             // Text
      "SubMenu_1_2_14_7",             // Text
      "SubMenu_1_2_8_1",              // Text
      "SubMenu_1_2_8_2",              // Text
      "SubMenu_1_3_1_1",              // Text
      "SubMenu_1_3_1_2",              // Text
      "SubMenu_1_3_1_3",              // Text
      "SubMenu_1_3_1_4",              // Text
      "SubMenu_1_3_1_5",              // Text
      "SubMenu_1_3_1_6",              // Text
      "SubMenu_1_3_2_1",              // Text
      "SubMenu_1_3_2_2",              // Text
      "SubMenu_1_3_2_3",              // Text
      "SubMenu_1_3_2_4",              // Text
      "SubMenu_1_3_2_5",              // Text
      "SubMenu_1_3_2_6",              // Text
      "SubMenu_1_3_3_1",              // Text
      "SubMenu_1_3_3_2",              // Text
      "SubMenu_1_3_3_3",              // Text
      "SubMenu_1_3_3_4",              // Text
      "SubMenu_1_3_3_5",              // Text
      "SubMenu_1_3_3_6",              // Text
      "SubMenu_1_3_3_7",              // Text
      "SubMenu_1_3_4_1",              // Text
      "SubMenu_1_3_4_2",              // Text
      "SubMenu_1_3_4_3",              // Text
      "SubMenu_1_3_4_4",              // Text
      "SubMenu_1_3_4_5",              // Text
      "SubMenu_1_3_4_6",              // Text
      "SubMenu_1_3_5_1",            // Text
      "SubMenu_1_3_5_2",            // Text
      "SubMenu_1_3_5_3",            // Text
      "SubMenu_1_3_6_1",                    // Text
      "SubMenu_1_3_6_2",                    // Text
      "SubMenu_1_3_6_3",                    // Text
      "SubMenu_1_3_8_1",                    // Text
      "SubMenu_1_3_8_2",                    // Text
      "SubMenu_1_3_8_3",                    // Text
      "SubMenu_1_3_8_4",                    // Text
      "SubMenu_1_3_8_5",                    // Text
      "SubMenu_1_3_8_6",                    // Text
      "SubMenu_1_4_1_1",              // Text
      "SubMenu_1_4_1_2",              // Text
      "SubMenu_1_4_1_3",              // Text
      "SubMenu_1_4_1_4",              // Text
      "SubMenu_1_4_1_5",              // Text
      "SubMenu_1_4_1_6",              // Text
      "SubMenu_1_4_1_7",              // Text
      "SubMenu_1_4_2_1",                // Text
      "SubMenu_1_4_2_2",                // Text
      "SubMenu_1_4_2_3",                // Text
      "SubMenu_1_4_2_4",                // Text
      "SubMenu_1_4_2_5",                // Text
      "SubMenu_1_4_2_6",                // Text
      "SubMenu_1_4_2_7",                // Text
      "SubMenu_1_4_3_1",            // Text
      "SubMenu_1_4_3_2",            // Text
      "SubMenu_1_4_3_3",            // Text
      "SubMenu_1_4_3_4",            // Text
      "SubMenu_1_4_4_1",            // Text
      "SubMenu_1_4_4_2",            // Text
      "SubMenu_1_4_4_3",            // Text
      "SubMenu_1_4_4_4",            // Text
      "SubMenu_1_4_4_5",            // Text
      "SubMenu_1_4_5_1",              // Text
      "SubMenu_1_4_5_2",              // Text
      "SubMenu_1_4_5_3",              // Text
      "SubMenu_1_4_5_4",              // Text
      "SubMenu_1_4_5_5",              // Text
      "SubMenu_1_4_5_6",              // Text
      "SubMenu_1_4_6_1",              // Text
      "SubMenu_1_4_6_2",              // Text
      "SubMenu_1_4_6_3",              // Text
      "SubMenu_1_4_6_4",              // Text
      "SubMenu_1_4_8_1",                    // Text
      "SubMenu_1_4_8_2",                    // Text
      "SubMenu_1_4_8_3",                    // Text
      "SubMenu_1_4_8_4",                    // Text
      "SubMenu_1_5_2_1",              // Text
      "SubMenu_1_5_2_2",              // Text
      "SubMenu_1_5_2_3",              // Text
      "SubMenu_1_5_2_4",              // Text
      "SubMenu_1_5_2_5",              // Text
      "SubMenu_1_6_1_1",              // Text
      "SubMenu_1_6_1_2",              // Text
      "SubMenu_1_6_1_3",              // Text
      "SubMenu_1_6_1_4",              // Text
      "SubMenu_1_6_2_1",              // Text
      "SubMenu_1_6_2_2",              // Text
      "SubMenu_1_6_2_3",              // Text
      "SubMenu_1_6_2_4",              // Text
      "SubMenu_1_6_3_1",              // Text
      "SubMenu_1_6_3_2",              // Text
      "SubMenu_1_6_3_3",              // Text
      "SubMenu_1_6_4_1",              // Text
      "SubMenu_1_6_4_2",              // Text
      "SubMenu_1_6_4_3",              // Text
      "SubMenu_1_6_4_4",              // Text
      "SubMenu_1_7_1_1",             // Text
      "SubMenu_1_7_1_10",             // Text
      "SubMenu_1_7_1_11",             // Text
      "SubMenu_1_7_1_12",             // Text
      "SubMenu_1_7_1_13",             // Text
      "SubMenu_1_7_1_14",             // Text
      "SubMenu_1_7_1_2",              // Text
      "SubMenu_1_7_1_3",              // Text
      "SubMenu_1_7_1_4",              // Text
      "SubMenu_1_7_1_5",              // Text
      "SubMenu_1_7_1_6",              // Text
      "SubMenu_1_7_1_7",              // Text
      "SubMenu_1_7_1_8",              // Text
      "SubMenu_1_7_1_9",              // Text

      "SubMenu_BeaconLuminosity",         // Text
      "SubMenu_BOM_Software",            // Text
      "SubMenu_DetectionRange",       // Text
      "SubMenu_HeatRange",                  // Text
      "SubMenu_RangeEstimation",        // Text
      "SubMenu_SmokeRange",         // Text
      "SubMenu_SoundPressure",            // Text

      "SubMenu1_5_1",               // Text
      "SubMenu1_5_2",               // Text
      "SubMenu1_5_3",               // Text
      "SubMenu1_5_4",               // Text
      "SubMenu1_5_5",               // Text
      "SubMenu1_6_1",               // Text
      "SubMenu1_6_2",               // Text
      "SubMenu1_6_3",               // Text
      "SubMenu1_6_4",               // Text
      "SubMenu1_6_5",               // Text
      "SubMenu1_6_6",               // Text
      "SubMenu1_6_7",               // Text
      "SubMenu1_6_8",               // Text
      "SubMenu1_6_9",               // Text
      "SubMenu1_7_1",               // Text
      "SubMenu1_7_2",               // Text
      "SubMenu1_8_1",                 // Text
      "SubMenu1_8_2",                 // Text
      "SubMenu1_8_3",                 // Text
      "SubMenu1_8_4",                 // Text
      "SubMenu1_8_5",                 // Text
      "SubMenu1_8_6",                 // Text

      "SubMenuItem_1_10_1",             // Text
      "SubMenuItem_1_10_2",             // Text

      "SubMenuItem_AddDevice",          // Text
      "SubMenuItem_BackupPaths",              // Text

      "SubMenuItem_BOM",                      // Text
      "SubMenuItem_BOM_AudioVisual",          // Text
      "SubMenuItem_BOM_Auxiliary",            // Text
      "SubMenuItem_BOM_Callpoints",           // Text
      "SubMenuItem_BOM_Detectors",            // Text
      "SubMenuItem_BOM_Information",          // Text
      "SubMenuItem_BOM_Report",               // Text

      "SubMenuItem_CauseEffectsWizard",         // Text
      "SubMenuItem_ChannelScan",            // Text
      "SubMenuItem_Commissioning",      // Text
            "SubMenuItem_CommsDiagnostics",            // Text
      "SubMenuItem_CompareConfiguration",       // Text
      "SubMenuItem_ConnectionHistory",          // Text
      "SubMenuItem_Disablements",       // Text
      "SubMenuItem_DownloadToPanel",            // Text
      "SubMenuItem_EditGroups",                 // Text
      "SubMenuItem_EditZones",                  // Text
      "SubMenuItem_EngineeringDiagnostics",     // Text
      "SubMenuItem_EngineeringTerminal",      // Text
      "SubMenuItem_EventLogs",          // Text
      "SubMenuItem_ExportConfig",           // Text
      "SubMenuItem_GPRS",             // Text
      "SubMenuItem_ImportConfig",           // Text
      "SubMenuItem_IP",                                   // Text
      "SubMenuItem_LoadLanguages",        // Text
      "SubMenuItem_NewConfiguration",           // Text
      "SubMenuItem_OpenConfiguration",      // Text
      "SubMenuItem_PrintBOM",               // Text
      "SubMenuItem_PrintConfiguration",         // Text
      "SubMenuItem_RemoveReplaceDevice",            // Text
      "SubMenuItem_SaveBOM",                                // Text
      "SubMenuItem_SaveConfiguration",      // Text
      "SubMenuItem_SaveConfigurationAs",        // Text
      "SubMenuItem_SelectLanguages",        // Text
      "SubMenuItem_SignalMonitoring",       // Text
      "SubMenuItem_StatusMonitoring",           // Text
      "SubMenuItem_SystemStatus",           // Text
      "SubMenuItem_SystemTesting",          // Text
      "SubMenuItem_SystemUpgrades",         // Text
      "SubMenuItem_TestCommand",                // Text
      "SubMenuItem_TimeDate",             // Text
      "SubMenuItem_UploadFromPanel",        // Text
      "SubMenuItem_USB",                                  // Text
      "SubMenuItem_UserInterfaceViewer",        // Text
      "SubMenuItem_UserProfiles",             // Text
      "SubMenuItem_VisualDiffTool",             // Text

      "SystemOptions_30Min",                  // Text
      "SystemOptions_Addressable",          // Text
      "SystemOptions_Button1",         // Text
      "SystemOptions_Button2",         // Text
      "SystemOptions_Channel1",           // Text
      "SystemOptions_Channel2",           // Text
      "SystemOptions_Channel3",           // Text
      "SystemOptions_Channel4",           // Text
      "SystemOptions_Channel5",           // Text
      "SystemOptions_CoincAnyTwo",        // Text
      "SystemOptions_CoincOff",             // Text
      "SystemOptions_CoincOptions",       // Text
      "SystemOptions_CoincTwoZone",       // Text
      "SystemOptions_Continuous",           // Text
      "SystemOptions_Conventional",         // Text
      "SystemOptions_DeviceDisable",      // Text
      "SystemOptions_DeviceHealthy",      // Text
      "SystemOptions_DeviceLED",        // Text
      "SystemOptions_Disabled",             // Text
      "SystemOptions_Enabled",              // Text
      "SystemOptions_FaultRelay",       // Text
      "SystemOptions_FireDevices",        // Text
      "SystemOptions_FireOnly",         // Text
      "SystemOptions_FireRelay",      // Text
      "SystemOptions_FireTone",      // Text
      "SystemOptions_GeneralType",            // Text
      "SystemOptions_Global",                   // Text
      "SystemOptions_HighLow_1",            // Text
      "SystemOptions_HighLow_2",            // Text
      "SystemOptions_HighLow_3",            // Text
      "SystemOptions_ImmediateMode",      // Text
      "SystemOptions_InfoTone",           // Text
      "SystemOptions_Input1",             // Text
      "SystemOptions_Input2",             // Text
      "SystemOptions_InputState_1",       // Text
      "SystemOptions_InputState_2",       // Text
      "SystemOptions_InputState_3",       // Text
      "SystemOptions_InputState_4",         // Text
      "SystemOptions_MagnetInput",        // Text
      "SystemOptions_NotInUse",             // Text
      "SystemOptions_OnFireClear",        // Text
      "SystemOptions_OnReset",      // Text
      "SystemOptions_Output1",             // Text
      "SystemOptions_Output2",             // Text
      "SystemOptions_Override",             // Text
      "SystemOptions_PanelMode",            // Text
      "SystemOptions_Partial",              // Text
      "SystemOptions_PlayAll",            // Text
      "SystemOptions_RadioChannels",        // Text
      "SystemOptions_RadioChannelsConfig",  // Text
      "SystemOptions_RadioChannelsInUse",   // Text
      "SystemOptions_Resound",            // Text
      "SystemOptions_ResoundOther",       // Text
      "SystemOptions_ResoundSame",          // Text
      "SystemOptions_ShowAllTones",         // Text
      "SystemOptions_SounderDur",       // Text
      "SystemOptions_SounderMode",                                                            // Text
      "SystemOptions_SounderMode1",           // Text
      "SystemOptions_SounderType",                  // Text
      "SystemOptions_SwitchInput",          // Text
      "SystemOptions_Timed",              // Text
      "SystemOptions_Title",              // Text
      "SystemOptions_ToneSelect",           // Text
      "SystemOptions_TwoStage",           // Text
      "SystemOptions_TwoStageTone",           // Text
      "SystemOptions_WirelessSelect",       // Text
      "SystemOptions_Zonal",              // Text

      "SystemSettings_Title",                 // Text

      "SystemWireless_Title",                 // Text

      "Time_Delay",

      "TimedButton_Text",             // Text

      "Tone_A_Default",
      "Tone_B_Default",
      "Tone_C_Default",

      "ToneNames_0",
      "ToneNames_1",
      "ToneNames_10",
      "ToneNames_11",
      "ToneNames_12",
      "ToneNames_13",
      "ToneNames_14",
      "ToneNames_15",
      "ToneNames_16",
      "ToneNames_17",
      "ToneNames_18",
      "ToneNames_19",
      "ToneNames_2",
      "ToneNames_20",
      "ToneNames_21",
      "ToneNames_22",
      "ToneNames_23",
      "ToneNames_24",
      "ToneNames_25",
      "ToneNames_26",
      "ToneNames_27",
      "ToneNames_28",
      "ToneNames_29",
      "ToneNames_3",
      "ToneNames_30",
      "ToneNames_31",
      "ToneNames_32",
      "ToneNames_4",
      "ToneNames_5",
      "ToneNames_6",
      "ToneNames_7",
      "ToneNames_8",
      "ToneNames_9",

      "ToneSetting_Tone",

      "TopForm_ConnectButton",
      "TopForm_ConnectedButton",
      "TopForm_HelpButton",
      "TopForm_TreeButton",

      "Tree_Devices",
      "Tree_Group",

      "Units_Feet",
      "Units_Meters",

      "UpgradeFirmware_LoadFile",         // Text

      "Upload_NotAllowed",

      "UserInterfaceImage",
      "UserInterfaceKeySwitch",

      "UserManagment_AccessCode",
      "UserManagment_AccessLevel",
      "UserManagment_DefaultPin",
      "UserManagment_User",
      "UserManagment_UserName",

      "UserRegistration_Company",     // User Registration
      "UserRegistration_Confirm",     // User Registration
      "UserRegistration_Notice",      // User Registration
      "UserRegistration_RequiresUpdates", // User Registration
      "UserRegistration_Title",           // Text
      "UserRegistration_UserEmail",     // User Registration
      "UserRegistration_UserName",      // User Registration

      "Verification_Text",

      "VisualDiff_ID",                                    // Text
      "VisualDiff_Type",                                  // Text
      "VisualDiff_Value",                                 // Text

      "Voltages_NA",                // Simple PC-> Mounting Options
      "Voltages_V230",              // Simple PC-> Mounting Options
      "Voltages_V24",               // Simple PC-> Mounting Options

      "VolumeType_High",             // Simple Config -> Device Mounting
      "VolumeType_Low",               // Simple Config -> Device Mounting

      "WantToSaveChanges",            // Text

      "Warning_ChangesPending",
      "WarningMessage_000",     // Warning Messages
      "WarningMessage_000A",
      "WarningMessage_001",     // Warning Messages
      "WarningMessage_002",     // Warning Messages
      "WarningMessage_003",
      "WarningMessage_004",
      "WarningMessage_005",
      "WarningMessage_006",
      "WarningMessage_007",
      "WarningMessage_008",
      "WarningMessage_009",
      "WarningMessage_010",     // Warning Messages
      "WarningMessage_011",
      "WarningMessage_012",

      "WirelessChan_Hint0",
      "WirelessChan_Hint1",
      "WirelessChan_Hint2",
      "WirelessChan_Hint3",

      "ZonalButton_Text",                     // Text

      "Zone_Name",                // Route maps Finding Loops
      "Zone_NotZoned",
      "Zone_Status",              // Route maps Finding Loops
      "Zone_Zone",

      "ZoneDisableEdit_Zone",         // Zone Disable List
      "ZoneDisableEdit_ZoneName",     // Zone Disable List

      "ZoneEditor_EditHint",
      "ZoneEditor_ZoneText",

      "ZoneEnableDisableTimedSettings_Disabled",
      "ZoneEnableDisableTimedSettings_Enabled",

      "ZoneGroupEditor_Name",         // CIE Input/Output Options
      "ZoneGroupEditor_Number",       // CIE Input/Output Options

      "ZoneMonitor_DefaultTone",
      "ZoneMonitor_DeviceIndicator",
      "ZoneMonitor_DeviceIndicatorOff",
      "ZoneMonitor_DeviceIndicatorReset",
      "ZoneMonitor_DeviceIndicatorSilence",
      "ZoneMonitor_ImmediateMode",
      "ZoneMonitor_PanelMode",
      "ZoneMonitor_PulsedOutput",
      "ZoneMonitor_SounderActivation",
      "ZoneMonitor_SounderOff",

      "ZoneMonitorOptions_Pulse0",
      "ZoneMonitorOptions_Pulse1",
      "ZoneMonitorOptions_Pulse10",
      "ZoneMonitorOptions_Pulse11",
      "ZoneMonitorOptions_Pulse12",
      "ZoneMonitorOptions_Pulse2",
      "ZoneMonitorOptions_Pulse3",
      "ZoneMonitorOptions_Pulse4",
      "ZoneMonitorOptions_Pulse5",
      "ZoneMonitorOptions_Pulse6",
      "ZoneMonitorOptions_Pulse7",
      "ZoneMonitorOptions_Pulse8",
      "ZoneMonitorOptions_Pulse9",

      "ZoneMonitorPanelLEDs",

      "ZoneName_Length"
    };

    /// <summary>
    /// Keys looked up in the MoreTextStrings resource table, used only for table 1.
    /// WarningMessage_011 and WarningMessage_012 also appear in KeyWords. Each array is read from
    /// its own table, so the two entries for the same key can hold different texts.
    /// </summary>
    string[] MoreKeyWords = new string[]
    {
      "ChannelScan_HintText",
      "ChanScan_CompleteText",
      "ChanScan_Error",
      "ChanScan_Rejected",
      "ChanScan_ScanEnded",
      "ChanScan_ScanStopped",
      "ConnectionSearchToolTip",
      "Error_DownloadBusy",
      "Error_UploadBusy",
      "ErrorMessage_Config",
      "ErrorMessage_Config2",
      "ErrorMessage_FileExists",
      "ErrorMessage_InvalidName",
      "FileCopy_Error1",
      "FileCopy_Error2",
      "FileCopy_Header",
      "FirmwareDownload_Cancelled",
      "FirmwareDownload_Caption",
      "FirmwareDownload_Failed",
      "FirmwareDownload_OK",
      "FirmwareUpgrade_Message1",
      "FirmwareUpgrade_Message2",
      "FirmwareUpgrade_Title",
      "HelpFile_BillOfMaterials",
      "HelpFile_ConfigWizardDeviceSelectorNew",
      "HelpFile_ConnectionCIEsWizardForm",
      "HelpFile_TELLERABackupPathsList",
      "HelpFile_TELLERAChannelScan",
      "HelpFile_TELLERAConfigDiffTool",
      "HelpFile_TELLERAConfigTree",
      "HelpFile_TELLERADeviceDisableEditor",
      "HelpFile_TELLERAEstimateView",
      "HelpFile_TELLERAEstimateViewLB",
      "HelpFile_TELLERAEventLog",
      "HelpFile_TELLERAGroupDisableEditor",
      "HelpFile_TELLERAGroupNameEditorNew",
      "HelpFile_TELLERANewConfigView",
      "HelpFile_TELLERANewWizardConfigView",
      "HelpFile_TELLERAPanelDisableEditor",
      "HelpFile_TELLERAStartupView",
      "HelpFile_TELLERAZoneDisableEditor",
      "HelpFile_TELLERAZoneNameEditorNew",
      "HelpFile_ImportPlanViewImages",
      "HelpFile_MatrixViewBasic",
      "HelpFile_MatrixViewSignal",
      "HelpFile_MatrixViewStatus",
      "HelpFile_PlanViewBasic",
      "HelpFile_PlanViewRangeEstHeat",
      "HelpFile_PlanViewRangeEstHeatSmoke",
      "HelpFile_PlanViewRangeEstLight",
      "HelpFile_PlanViewRangeEstSmoke",
      "HelpFile_PlanViewRangeEstSound",
      "HelpFile_PlanViewSignal",
      "HelpFile_PlanViewSignalEst",
      "HelpFile_PlanViewStatus",
      "HelpFile_UserInterfaceViewer",
      "HelpFile_ViewEditCIE_AccountSettings",
      "HelpFile_ViewEditCIE_GroupOptions",
      "HelpFile_ViewEditCIE_PanelOptions",
      "HelpFile_ViewEditCIE_PanelSettings",
      "HelpFile_ViewEditCIE_SystemOptions",
      "HelpFile_ViewEditCIE_UserManagement",
      "HelpFile_ViewEditCIE_WirelessChannels",
      "HelpFile_ViewEditCIE_ZoneOptions",
      "HelpFile_ViewEditDeviceAdv",
      "HelpFile_ViewEditDeviceGen",
      "Legend_Beacon",
      "Legend_Heat",
      "Legend_HeatSmoke",
      "Legend_Smoke",
      "Legend_Sounder",
      "MessageBox_001",
      "MessageBox_002",
      "MessageBox_003",
      "MessageBox_003_1",
      "MessageBox_004",
      "MessageBox_004_1",
      "MessageBox_004_2",
      "MessageBox_004_3",
      "MessageBox_005",
      "MessageBox_006",
      "MessageBox_007",
      "MessageBox_008",
      "MessageBox_009",
      "MessageBox_MaintenanceDate",
      "MessageBox_TimeSetting",
      "MessageBox_TimeSetTitle",
      "MessageBox_TimeZoneSet",
      "MessageRangeDisclaimer",
      "MessageRangeDisclaimerText",
      "PackageSizeError",
      "PanelCreated",
      "PathMaterial_0",
      "PathMaterial_1",
      "PathMaterial_10",
      "PathMaterial_11",
      "PathMaterial_12",
      "PathMaterial_13",
      "PathMaterial_14",
      "PathMaterial_15",
      "PathMaterial_16",
      "PathMaterial_17",
      "PathMaterial_18",
      "PathMaterial_2",
      "PathMaterial_3",
      "PathMaterial_4",
      "PathMaterial_5",
      "PathMaterial_6",
      "PathMaterial_7",
      "PathMaterial_8",
      "PathMaterial_9",
      "PinCode_AccessPin",
      "PinCode_AccessPin2",
      "PinCode_AccessPin3",
      "PinCode_AccNotMatch",
      "PinCode_ChangeCode",
      "PinCode_ChangeDefault",
      "PinCode_ChangeFailure",
      "PinCode_ChangePin",
      "PinCode_ChangeSuccess",
      "PinCode_ChangeSuccess2",
      "PinCode_ChangeSuccess3",
      "PinCode_ConfirmAccess",
      "PinCode_ConfirmPin",
      "PinCode_DefaultChanged",
      "PinCode_DefaultFailed",
      "PinCode_Error",
      "PinCode_Failed",
      "PinCode_InvalidAccess",
      "PinCode_InvalidPin",
      "PinCode_NewPin",
      "PinCode_NotConnected",
      "PinCode_NotMatch",
      "PinCode_SetDefault",
      "PinCode_Success",
      "Scale_WarningMessage",
      "UserPin_Disable",
      "UserPin_F1Button",
      "UserPin_F2Button",
      "UserPin_Reset",
      "UserPin_SilenceAlarms",
      "UserPin_SoundAlarms",
      "UserPin_TimeDate",
      "UserPin_ViewLogs",
      "WalkTest_AlreadySelected",
      "WalkTest_Disallow",
      "WalkTest_ErrorTitle",
      "WalkTest_Message",
      "WalkTest_NoZone",
      "WalkTest_Title",
      "WarningMessage_011",
      "WarningMessage_012",
      "WarningMessage_013",
      "WarningMessage_014",
      "WarningMessage_015",
      "WarningMessage_016",
      "WarningMessage_017"
    };

    /// <summary>
    /// Keys looked up in the EventStrings resource table, used only for table 2.
    /// </summary>
    string[] EventWords = new string[]
    {
      "Event_Alert",
      "Event_AudioFault",
      "Event_AudioOK",
      "Event_BattLow",
      "Event_BattMiss",
      "Event_BattOk",
      "Event_BeaconFault",
      "Event_BeaconOK",
      "Event_ControlPanel",
      "Event_ControlPanelFault",
      "Event_Fire",
      "Event_HeadDirty",
      "Event_HeadFault",
      "Event_HeadOK",
      "Event_Heat",
      "Event_Input1_OC",
      "Event_Input1_OK",
      "Event_Input1_SC",
      "Event_Input2_OC",
      "Event_Input2_OK",
      "Event_Input2_SC",
      "Event_NoSignal",
      "Event_Power1High",
      "Event_Power1Low",
      "Event_Power1Miss",
      "Event_Power1OK",
      "Event_Power2High",
      "Event_Power2Low",
      "Event_Power2Miss",
      "Event_Power2OK",
      "Event_Reset",
      "Event_SignalOK",
      "Event_SilenceAlarms",
      "Event_SilenceBuzzer",
      "Event_Smoke",
      "Event_SoundAlarms",
      "Event_Tamper",
      "Event_TamperOk"
    };

    #region classes
    /// <summary>
    /// One row of the comparison: the key, its English text and its text in the current UI culture.
    /// When built by TestStrings, a missing text is an empty string, not null.
    /// </summary>
    public class Translation
    {
      /// <summary>
      /// The resource key exactly as listed in the key arrays.
      /// </summary>
      public string Key;
      /// <summary>
      /// Text from the "EN" lookup; empty when the key has no English entry.
      /// </summary>
      public string English;
      /// <summary>
      /// Text for the thread's current UI culture at the time the list was built, so a later
      /// culture change does not update it.
      /// </summary>
      public string Translated;
      /// <summary>
      /// Creates a new translation entry
      /// </summary>
      public Translation()
      {
      }

      /// <summary>
      /// Stores the values unchecked; null is accepted for any field.
      /// </summary>
      public Translation(string key, string english, string translated)
      {
        Key = key;
        English = english;
        Translated = translated;
      }
    }
    #endregion

    /// <summary>
    /// This is a neutral culture. The resource manager probes for English satellite resources and
    /// falls back to the assembly's neutral resources if none are found. As an instance field
    /// initializer it is set before either constructor body runs, and the lookup methods called
    /// from those bodies rely on that.
    /// </summary>
    System.Globalization.CultureInfo ci_EN = new System.Globalization.CultureInfo("EN");
    /// <summary>
    /// Set by the numbered constructor or by the HeaderText setter; null after the parameterless
    /// constructor or an unmatched table number.
    /// </summary>
    string _HeaderText;
    /// <summary>
    /// Readonly, so the table choice cannot change after construction. It is 0 when the
    /// parameterless constructor ran.
    /// </summary>
    readonly int _ResourceSet;
    /// <summary>
    /// Readonly reference only. The list is created once per matched case, and callers can still
    /// add to or clear it through TranslationList.
    /// </summary>
    readonly List<Translation> _TranslationList;
    #region  Create Keywords List
    /// <summary>
    /// Writes the main key table to StringsTest.txt and builds no list. After this constructor,
    /// TranslationList and HeaderText are null and ResourceSet is 0. That is the same number that
    /// selects the main table in the other constructor, so ResourceSet alone does not show which
    /// constructor ran.
    /// </summary>
    public TestStrings()
    {
      // All file work sits inside this block, so a failed open or lookup does not leave the
      // constructor by an exception.
      try
      {
        // The path is relative, so the file is created in the process's current directory. Passing
        // false truncates any earlier file instead of appending to it. Encoding.UTF8 writes a byte
        // order mark at the start of the file.
        OutFile = new System.IO.StreamWriter("StringsTest.txt", false, System.Text.Encoding.UTF8);
        // Only the main table is written to the file; MoreKeyWords and EventWords never reach it.
        foreach (string KeyWord in KeyWords)
        {
          // One line per key, in array order: the key, the English text and the current-language
          // text, separated by tabs.
          OutFile.WriteLine(GetString(KeyWord));
        }
        // Close flushes the buffered text to the file and releases it.
        OutFile.Close();
      }
      catch (Exception ex)
      {
        // Any failure, whether opening the file or a resource lookup, ends here. The exception is
        // not rethrown, so the object is still constructed and the file may hold only the rows
        // written before the failure.
        new ModalDialog(ex.Message, "Oops!");
      }
    }

    /// <summary>
    /// The constructor sets this to the name of the chosen table; callers may replace it.
    /// </summary>
    public string HeaderText
    {
      get { return _HeaderText; }
      set { _HeaderText = value; }
    }

    /// <summary>
    /// The number passed to the numbered constructor, kept even when it matched no table.
    /// </summary>
    public int ResourceSet
    {
      get { return _ResourceSet; }
    }

    /// <summary>
    /// Returns the live list, not a copy. It is null when no table was built.
    /// </summary>
    public List<Translation> TranslationList
    {
      get { return _TranslationList; }
    }

    /// <summary>
    /// Builds the list for one of three tables: 0 for the main resource strings, 1 for the extra
    /// messages, 2 for the event names. Nothing is written to a file here. Any other number matches
    /// no case. HeaderText and TranslationList then stay null, while ResourceSet still records the
    /// number given.
    /// </summary>
    public TestStrings(int ListToUse)
    {
      // Stored before the switch, so ResourceSet reports the caller's choice even when no case
      // matches.
      _ResourceSet = ListToUse;
      // Each case creates its own list, so the entries always come from a single table.
      switch (ListToUse)
      {
        case 0:
          _HeaderText = "Resource Strings";
          _TranslationList = new List<Translation>();
          // Entries follow the order of KeyWords. A key listed twice would give two entries, since
          // nothing removes duplicates.
          foreach (string KeyWord in KeyWords)
          {
            // Splits the "key\tEnglish\tcurrent" row built by GetString back into its three
            // fields.
            string[] translation = GetString(KeyWord).Split('\t');
            // This check does not catch a missing key. GetString returns null for an unknown key,
            // the concatenation turns that null into an empty string, and "Key\t\t" still splits
            // into three parts. What the check does drop is any text that itself holds a tab. For
            // example, an English value "A\tB" gives four parts, so that key is left out of the
            // list without notice.
            if (translation.Count() == 3)
            {
              // The parts map onto the constructor's parameters in order: key, English,
              // translated.
              _TranslationList.Add(new Translation(translation[0], translation[1], translation[2]));
            }
          }
          break;
        case 1:
          _HeaderText = "More Text Strings";
          _TranslationList = new List<Translation>();
          // Entries follow the order of MoreKeyWords.
          foreach (string KeyWord in MoreKeyWords)
          {
            // Same three-field row as in table 0, read from the MoreTextStrings table.
            string[] translation = GetMoreString(KeyWord).Split('\t');
            if (translation.Count() == 3)
            {
              _TranslationList.Add(new Translation(translation[0], translation[1], translation[2]));
            }
          }
          break;
        case 2:
          _HeaderText = "Event Names";
          _TranslationList = new List<Translation>();
          // Entries follow the order of EventWords.
          foreach (string KeyWord in EventWords)
          {
            // Same three-field row as in table 0, read from the EventStrings table.
            string[] translation = GetEventString(KeyWord).Split('\t');
            if (translation.Count() == 3)
            {
              _TranslationList.Add(new Translation(translation[0], translation[1], translation[2]));
            }
          }
          break;
      }
    }

    /// <summary>
    /// Builds the tab-separated row for a key from the main resource table; used both for the file
    /// and for table 0.
    /// </summary>
    string GetString(string key)
    {
      // The first lookup asks for the "EN" culture and the second uses the thread's current UI
      // culture. When the current culture is English, both columns hold the same text. A key found
      // in neither lookup yields "Key\t\t", because concatenating null adds nothing. A value
      // holding a tab or a line break is written as it is, so it adds columns to the row or splits
      // it across lines.
      return key + "\t" + QuadeTo.Properties.Resources.ResourceManager.GetString(key, ci_EN) + "\t" + QuadeTo.Properties.Resources.ResourceManager.GetString(key);
    }

    /// <summary>
    /// Same row format as GetString, read from the MoreTextStrings table.
    /// </summary>
    string GetMoreString(string key)
    {
      return key + "\t" + QuadeTo.Resources.MoreTextStrings.ResourceManager.GetString(key, ci_EN) + "\t" + QuadeTo.Resources.MoreTextStrings.ResourceManager.GetString(key);
    }

    /// <summary>
    /// Same row format as GetString, read from the EventStrings table.
    /// </summary>
    string GetEventString(string key)
    {
      return key + "\t" + QuadeTo.Resources.EventStrings.ResourceManager.GetString(key, ci_EN) + "\t" + QuadeTo.Resources.EventStrings.ResourceManager.GetString(key);
    }
    #endregion        
  }
}
