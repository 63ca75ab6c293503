namespace QuadeTo.Properties {
    public partial class Resources {
        
        public static string Config_Log_Header {
            get {
                return ResourceManager.GetString("Config_Log_Header", resourceCulture);
            }
        }
        
        public static string Config_Log_PrintedAt {
            get {
                return ResourceManager.GetString("Config_Log_PrintedAt", resourceCulture);
            }
        }
        
        public static string Configuration_File {
            get {
                return ResourceManager.GetString("Configuration_File", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_PanelNotes {
            get {
                return ResourceManager.GetString("ConfigurationWizard_PanelNotes", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_SoftwarePackage {
            get {
                return ResourceManager.GetString("ConfigurationWizard_SoftwarePackage", resourceCulture);
            }
        }
        
        public static string ConfigurationWizard_Title {
            get {
                return ResourceManager.GetString("ConfigurationWizard_Title", resourceCulture);
            }
        }
        
        public static string Configure_Button_Text {
            get {
                return ResourceManager.GetString("Configure_Button_Text", resourceCulture);
            }
        }
        
        public static string ConfigWizard_DetectText {
            get {
                return ResourceManager.GetString("ConfigWizard_DetectText", resourceCulture);
            }
        }
        
        public static string ConfigWizard_DeviceText {
            get {
                return ResourceManager.GetString("ConfigWizard_DeviceText", resourceCulture);
            }
        }
        
        public static string ConfigWizard_FireText {
            get {
                return ResourceManager.GetString("ConfigWizard_FireText", resourceCulture);
            }
        }
        
        public static string ConfigWizard_InfoText {
            get {
                return ResourceManager.GetString("ConfigWizard_InfoText", resourceCulture);
            }
        }
        
        public static string CreateNewProject {
            get {
                return ResourceManager.GetString("CreateNewProject", resourceCulture);
            }
        }
        
        public static string CWizPanelFireZone_Title {
            get {
                return ResourceManager.GetString("CWizPanelFireZone_Title", resourceCulture);
            }
        }
        
        public static string CWizPanelInfoZone_Title {
            get {
                return ResourceManager.GetString("CWizPanelInfoZone_Title", resourceCulture);
            }
        }
        
        public static string DelayedButton_Text {
            get {
                return ResourceManager.GetString("DelayedButton_Text", resourceCulture);
            }
        }
        
        public static string DeleteDevicesConfirmation {
            get {
                return ResourceManager.GetString("DeleteDevicesConfirmation", resourceCulture);
            }
        }
        
        public static string Device_Beacon_Delayed {
            get {
                return ResourceManager.GetString("Device_Beacon_Delayed", resourceCulture);
            }
        }
        
        public static string Device_Beacon_Name {
            get {
                return ResourceManager.GetString("Device_Beacon_Name", resourceCulture);
            }
        }
        
        public static string Device_Beacon_Red {
            get {
                return ResourceManager.GetString("Device_Beacon_Red", resourceCulture);
            }
        }
        
        public static string Device_Beacon_White {
            get {
                return ResourceManager.GetString("Device_Beacon_White", resourceCulture);
            }
        }
        
        public static string Device_Callpoint_Location {
            get {
                return ResourceManager.GetString("Device_Callpoint_Location", resourceCulture);
            }
        }
        
        public static string Device_Callpoint_Name {
            get {
                return ResourceManager.GetString("Device_Callpoint_Name", resourceCulture);
            }
        }
        
        public static string Device_CallpointHaus_Name {
            get {
                return ResourceManager.GetString("Device_CallpointHaus_Name", resourceCulture);
            }
        }
        
        public static string Device_Dual_Detector_Location {
            get {
                return ResourceManager.GetString("Device_Dual_Detector_Location", resourceCulture);
            }
        }
        
        public static string Device_Dual_Detector_Name {
            get {
                return ResourceManager.GetString("Device_Dual_Detector_Name", resourceCulture);
            }
        }
        
        public static string Device_Dual_Sounder_Beacon_Location {
            get {
                return ResourceManager.GetString("Device_Dual_Sounder_Beacon_Location", resourceCulture);
            }
        }
        
        public static string Device_Dual_Sounder_Beacon_Name {
            get {
                return ResourceManager.GetString("Device_Dual_Sounder_Beacon_Name", resourceCulture);
            }
        }
        
        public static string Device_Dual_Sounder_Location {
            get {
                return ResourceManager.GetString("Device_Dual_Sounder_Location", resourceCulture);
            }
        }
        
        public static string Device_Dual_Sounder_Name {
            get {
                return ResourceManager.GetString("Device_Dual_Sounder_Name", resourceCulture);
            }
        }
        
        public static string Device_Edit_002 {
            get {
                return ResourceManager.GetString("Device_Edit_002", resourceCulture);
            }
        }
        
        public static string Device_Edit_003 {
            get {
                return ResourceManager.GetString("Device_Edit_003", resourceCulture);
            }
        }
        
        public static string Device_Edit_004 {
            get {
                return ResourceManager.GetString("Device_Edit_004", resourceCulture);
            }
        }
        
        public static string Device_Edit_005 {
            get {
                return ResourceManager.GetString("Device_Edit_005", resourceCulture);
            }
        }
        
        public static string Device_Edit_006 {
            get {
                return ResourceManager.GetString("Device_Edit_006", resourceCulture);
            }
        }
        
        public static string Device_Edit_007 {
            get {
                return ResourceManager.GetString("Device_Edit_007", resourceCulture);
            }
        }
        
        public static string Device_Edit_008 {
            get {
                return ResourceManager.GetString("Device_Edit_008", resourceCulture);
            }
        }
        
        public static string Device_Edit_009 {
            get {
                return ResourceManager.GetString("Device_Edit_009", resourceCulture);
            }
        }
        
        public static string Device_Edit_011 {
            get {
                return ResourceManager.GetString("Device_Edit_011", resourceCulture);
            }
        }
        
        public static string Device_Edit_012 {
            get {
                return ResourceManager.GetString("Device_Edit_012", resourceCulture);
            }
        }
        
        public static string Device_Edit_013 {
            get {
                return ResourceManager.GetString("Device_Edit_013", resourceCulture);
            }
        }
        
        public static string Device_Edit_014 {
            get {
                return ResourceManager.GetString("Device_Edit_014", resourceCulture);
            }
        }
        
        public static string Device_Edit_015 {
            get {
                return ResourceManager.GetString("Device_Edit_015", resourceCulture);
            }
        }
        
        public static string Device_Edit_016 {
            get {
                return ResourceManager.GetString("Device_Edit_016", resourceCulture);
            }
        }
        
        public static string Device_Edit_016a {
            get {
                return ResourceManager.GetString("Device_Edit_016a", resourceCulture);
            }
        }
        
        public static string Device_Edit_017 {
            get {
                return ResourceManager.GetString("Device_Edit_017", resourceCulture);
            }
        }
        
        public static string Device_Edit_018 {
            get {
                return ResourceManager.GetString("Device_Edit_018", resourceCulture);
            }
        }
        
        public static string Device_Edit_019 {
            get {
                return ResourceManager.GetString("Device_Edit_019", resourceCulture);
            }
        }
        
        public static string Device_Edit_020 {
            get {
                return ResourceManager.GetString("Device_Edit_020", resourceCulture);
            }
        }
        
        public static string Device_Edit_021 {
            get {
                return ResourceManager.GetString("Device_Edit_021", resourceCulture);
            }
        }
        
        public static string Device_Edit_024 {
            get {
                return ResourceManager.GetString("Device_Edit_024", resourceCulture);
            }
        }
        
        public static string Device_Edit_025 {
            get {
                return ResourceManager.GetString("Device_Edit_025", resourceCulture);
            }
        }
        
        public static string Device_Edit_027 {
            get {
                return ResourceManager.GetString("Device_Edit_027", resourceCulture);
            }
        }
        
        public static string Device_Edit_028_1 {
            get {
                return ResourceManager.GetString("Device_Edit_028_1", resourceCulture);
            }
        }
        
        public static string Device_Edit_028_2 {
            get {
                return ResourceManager.GetString("Device_Edit_028_2", resourceCulture);
            }
        }
        
        public static string Device_Edit_031 {
            get {
                return ResourceManager.GetString("Device_Edit_031", resourceCulture);
            }
        }
        
        public static string Device_Edit_032 {
            get {
                return ResourceManager.GetString("Device_Edit_032", resourceCulture);
            }
        }
        
        public static string Device_Edit_034 {
            get {
                return ResourceManager.GetString("Device_Edit_034", resourceCulture);
            }
        }
        
        public static string Device_Edit_035 {
            get {
                return ResourceManager.GetString("Device_Edit_035", resourceCulture);
            }
        }
        
        public static string Device_Edit_036 {
            get {
                return ResourceManager.GetString("Device_Edit_036", resourceCulture);
            }
        }
        
        public static string Device_Edit_040 {
            get {
                return ResourceManager.GetString("Device_Edit_040", resourceCulture);
            }
        }
        
        public static string Device_Edit_041 {
            get {
                return ResourceManager.GetString("Device_Edit_041", resourceCulture);
            }
        }
        
        public static string Device_Edit_042 {
            get {
                return ResourceManager.GetString("Device_Edit_042", resourceCulture);
            }
        }
        
        public static string Device_Edit_043 {
            get {
                return ResourceManager.GetString("Device_Edit_043", resourceCulture);
            }
        }
        
        public static string Device_Edit_047 {
            get {
                return ResourceManager.GetString("Device_Edit_047", resourceCulture);
            }
        }
        
        public static string Device_Edit_048 {
            get {
                return ResourceManager.GetString("Device_Edit_048", resourceCulture);
            }
        }
        
        public static string Device_Edit_049 {
            get {
                return ResourceManager.GetString("Device_Edit_049", resourceCulture);
            }
        }
        
        public static string Device_Edit_050 {
            get {
                return ResourceManager.GetString("Device_Edit_050", resourceCulture);
            }
        }
        
        public static string Device_Edit_053 {
            get {
                return ResourceManager.GetString("Device_Edit_053", resourceCulture);
            }
        }
        
        public static string Device_Edit_054 {
            get {
                return ResourceManager.GetString("Device_Edit_054", resourceCulture);
            }
        }
        
        public static string Device_Edit_061 {
            get {
                return ResourceManager.GetString("Device_Edit_061", resourceCulture);
            }
        }
        
        public static string Device_Edit_062 {
            get {
                return ResourceManager.GetString("Device_Edit_062", resourceCulture);
            }
        }
        
        public static string Device_Heat_Name {
            get {
                return ResourceManager.GetString("Device_Heat_Name", resourceCulture);
            }
        }
        
        public static string Device_Ident {
            get {
                return ResourceManager.GetString("Device_Ident", resourceCulture);
            }
        }
        
        public static string Device_IdentHelp {
            get {
                return ResourceManager.GetString("Device_IdentHelp", resourceCulture);
            }
        }
        
        public static string Device_Info_Callpoint_Location {
            get {
                return ResourceManager.GetString("Device_Info_Callpoint_Location", resourceCulture);
            }
        }
        
        public static string Device_Info_Callpoint_Name {
            get {
                return ResourceManager.GetString("Device_Info_Callpoint_Name", resourceCulture);
            }
        }
        
        public static string Device_Info_Device_Location {
            get {
                return ResourceManager.GetString("Device_Info_Device_Location", resourceCulture);
            }
        }
        
        public static string Device_Info_Device_Name {
            get {
                return ResourceManager.GetString("Device_Info_Device_Name", resourceCulture);
            }
        }
        
        public static string Device_Info_Sounder_Beacon_Location {
            get {
                return ResourceManager.GetString("Device_Info_Sounder_Beacon_Location", resourceCulture);
            }
        }
        
        public static string Device_Info_Sounder_Beacon_Name {
            get {
                return ResourceManager.GetString("Device_Info_Sounder_Beacon_Name", resourceCulture);
            }
        }
        
        public static string Device_IO_Unit_Location {
            get {
                return ResourceManager.GetString("Device_IO_Unit_Location", resourceCulture);
            }
        }
        
        public static string Device_IO_Unit_Name {
            get {
                return ResourceManager.GetString("Device_IO_Unit_Name", resourceCulture);
            }
        }
        
        public static string Device_Panel_Name {
            get {
                return ResourceManager.GetString("Device_Panel_Name", resourceCulture);
            }
        }
        
        public static string Device_Path {
            get {
                return ResourceManager.GetString("Device_Path", resourceCulture);
            }
        }
        
        public static string Device_Range_Extender_Name {
            get {
                return ResourceManager.GetString("Device_Range_Extender_Name", resourceCulture);
            }
        }
        
        public static string Device_RemoteIndicator_Location {
            get {
                return ResourceManager.GetString("Device_RemoteIndicator_Location", resourceCulture);
            }
        }
        
        public static string Device_RemoteIndicator_Name {
            get {
                return ResourceManager.GetString("Device_RemoteIndicator_Name", resourceCulture);
            }
        }
        
        public static string Device_SmartDoor_Location {
            get {
                return ResourceManager.GetString("Device_SmartDoor_Location", resourceCulture);
            }
        }
        
        public static string Device_SmartDoor_Name {
            get {
                return ResourceManager.GetString("Device_SmartDoor_Name", resourceCulture);
            }
        }
        
        public static string Device_Smoke_Name {
            get {
                return ResourceManager.GetString("Device_Smoke_Name", resourceCulture);
            }
        }
        
        public static string Device_Sounder_Beacon_Location {
            get {
                return ResourceManager.GetString("Device_Sounder_Beacon_Location", resourceCulture);
            }
        }
        
        public static string Device_Sounder_Beacon_Name {
            get {
                return ResourceManager.GetString("Device_Sounder_Beacon_Name", resourceCulture);
            }
        }
        
        public static string Device_Sounder_Delayed {
            get {
                return ResourceManager.GetString("Device_Sounder_Delayed", resourceCulture);
            }
        }
        
        public static string Device_Sounder_Location {
            get {
                return ResourceManager.GetString("Device_Sounder_Location", resourceCulture);
            }
        }
        
        public static string Device_Sounder_Name {
            get {
                return ResourceManager.GetString("Device_Sounder_Name", resourceCulture);
            }
        }
        
        public static string Device_Status {
            get {
                return ResourceManager.GetString("Device_Status", resourceCulture);
            }
        }
        
        public static string DeviceDisable_TimeSpan {
            get {
                return ResourceManager.GetString("DeviceDisable_TimeSpan", resourceCulture);
            }
        }
        
        public static string DeviceEdit_Current {
            get {
                return ResourceManager.GetString("DeviceEdit_Current", resourceCulture);
            }
        }
        
        public static string DeviceEdit_Next {
            get {
                return ResourceManager.GetString("DeviceEdit_Next", resourceCulture);
            }
        }
        
        public static string DeviceEdit_Prior {
            get {
                return ResourceManager.GetString("DeviceEdit_Prior", resourceCulture);
            }
        }
        
        public static string DeviceEdit_StatusLamps {
            get {
                return ResourceManager.GetString("DeviceEdit_StatusLamps", resourceCulture);
            }
        }
        
        public static string DiffTool_Upload {
            get {
                return ResourceManager.GetString("DiffTool_Upload", resourceCulture);
            }
        }
        
        public static string DisabledButton_Text {
            get {
                return ResourceManager.GetString("DisabledButton_Text", resourceCulture);
            }
        }
        
        public static string Download_Aborted {
            get {
                return ResourceManager.GetString("Download_Aborted", resourceCulture);
            }
        }
        
        public static string Download_AbortedFire {
            get {
                return ResourceManager.GetString("Download_AbortedFire", resourceCulture);
            }
        }
        
        public static string Download_AbortedMessage {
            get {
                return ResourceManager.GetString("Download_AbortedMessage", resourceCulture);
            }
        }
        
        public static string Download_AbortedRejected {
            get {
                return ResourceManager.GetString("Download_AbortedRejected", resourceCulture);
            }
        }
        
        public static string Download_CancelledMessage {
            get {
                return ResourceManager.GetString("Download_CancelledMessage", resourceCulture);
            }
        }
        
        public static string EN54_ConflictTextSelected {
            get {
                return ResourceManager.GetString("EN54_ConflictTextSelected", resourceCulture);
            }
        }
        
        public static string EN54_ConflictTextUnselect {
            get {
                return ResourceManager.GetString("EN54_ConflictTextUnselect", resourceCulture);
            }
        }
        
        public static string EnabledButton_Text {
            get {
                return ResourceManager.GetString("EnabledButton_Text", resourceCulture);
            }
        }
        
        public static string Error_ExportFile {
            get {
                return ResourceManager.GetString("Error_ExportFile", resourceCulture);
            }
        }
        
        public static string Error_ExportFileHeader {
            get {
                return ResourceManager.GetString("Error_ExportFileHeader", resourceCulture);
            }
        }
        
        public static string Error_Text {
            get {
                return ResourceManager.GetString("Error_Text", resourceCulture);
            }
        }
        
        public static string ErrorMessage_000 {
            get {
                return ResourceManager.GetString("ErrorMessage_000", resourceCulture);
            }
        }
        
        public static string ImportPlanImages_FileError {
            get {
                return ResourceManager.GetString("ImportPlanImages_FileError", resourceCulture);
            }
        }
        
        public static string ImportPlanImages_InvalidFile {
            get {
                return ResourceManager.GetString("ImportPlanImages_InvalidFile", resourceCulture);
            }
        }
        
        public static string ImportPlanImages_InvalidFilename {
            get {
                return ResourceManager.GetString("ImportPlanImages_InvalidFilename", resourceCulture);
            }
        }
        
        public static string InfoMessage_000 {
            get {
                return ResourceManager.GetString("InfoMessage_000", resourceCulture);
            }
        }
        
        public static string InfoMessage_002 {
            get {
                return ResourceManager.GetString("InfoMessage_002", resourceCulture);
            }
        }
        
        public static string InfoMessage_003 {
            get {
                return ResourceManager.GetString("InfoMessage_003", resourceCulture);
            }
        }
        
        public static string InfoMessage_004 {
            get {
                return ResourceManager.GetString("InfoMessage_004", resourceCulture);
            }
        }
        
        public static string InvalidFileName_Header {
            get {
                return ResourceManager.GetString("InvalidFileName_Header", resourceCulture);
            }
        }
        
        public static string InvalidFileName_Text {
            get {
                return ResourceManager.GetString("InvalidFileName_Text", resourceCulture);
            }
        }
        
        public static string Keep_Button_Text {
            get {
                return ResourceManager.GetString("Keep_Button_Text", resourceCulture);
            }
        }
        
        public static string Licence_SizeError {
            get {
                return ResourceManager.GetString("Licence_SizeError", resourceCulture);
            }
        }
        
        public static string Licence_SizeExceeded {
            get {
                return ResourceManager.GetString("Licence_SizeExceeded", resourceCulture);
            }
        }
        
        public static string LinkTimedOut {
            get {
                return ResourceManager.GetString("LinkTimedOut", resourceCulture);
            }
        }
        
        public static string LinkTimeout {
            get {
                return ResourceManager.GetString("LinkTimeout", resourceCulture);
            }
        }
        
        public static string LinkTimeoutMinutes {
            get {
                return ResourceManager.GetString("LinkTimeoutMinutes", resourceCulture);
            }
        }
        
        public static string LoadProjectSelect {
            get {
                return ResourceManager.GetString("LoadProjectSelect", resourceCulture);
            }
        }
        
        public static string MainMenuItem_ConnectionSetup {
            get {
                return ResourceManager.GetString("MainMenuItem_ConnectionSetup", resourceCulture);
            }
        }
        
        public static string Maintenance_Overdue {
            get {
                return ResourceManager.GetString("Maintenance_Overdue", resourceCulture);
            }
        }
        
        public static string MaxAlarmToSilenceDelaySecs {
            get {
                return ResourceManager.GetString("MaxAlarmToSilenceDelaySecs", resourceCulture);
            }
        }
        
        public static string MaxDelayTimeSecs {
            get {
                return ResourceManager.GetString("MaxDelayTimeSecs", resourceCulture);
            }
        }
        
        public static string MaxFaultRelayDelayTimeSecs {
            get {
                return ResourceManager.GetString("MaxFaultRelayDelayTimeSecs", resourceCulture);
            }
        }
        
        public static string MessageBox_Abort {
            get {
                return ResourceManager.GetString("MessageBox_Abort", resourceCulture);
            }
        }
        
        public static string MessageBox_Browse {
            get {
                return ResourceManager.GetString("MessageBox_Browse", resourceCulture);
            }
        }
        
        public static string MessageBox_Cancel {
            get {
                return ResourceManager.GetString("MessageBox_Cancel", resourceCulture);
            }
        }
        
        public static string MessageBox_ChangeParent {
            get {
                return ResourceManager.GetString("MessageBox_ChangeParent", resourceCulture);
            }
        }
        
        public static string MessageBox_Close {
            get {
                return ResourceManager.GetString("MessageBox_Close", resourceCulture);
            }
        }
        
        public static string MessageBox_Confirmation {
            get {
                return ResourceManager.GetString("MessageBox_Confirmation", resourceCulture);
            }
        }
        
        public static string MessageBox_Connected {
            get {
                return ResourceManager.GetString("MessageBox_Connected", resourceCulture);
            }
        }
        
        public static string MessageBox_ConnectionTimeout {
            get {
                return ResourceManager.GetString("MessageBox_ConnectionTimeout", resourceCulture);
            }
        }
        
        public static string MessageBox_ConnectionTimeout1 {
            get {
                return ResourceManager.GetString("MessageBox_ConnectionTimeout1", resourceCulture);
            }
        }
        
        public static string MessageBox_ExportFail {
            get {
                return ResourceManager.GetString("MessageBox_ExportFail", resourceCulture);
            }
        }
        
        public static string MessageBox_ExportFailMessage {
            get {
                return ResourceManager.GetString("MessageBox_ExportFailMessage", resourceCulture);
            }
        }
        
        public static string MessageBox_ExportMessage {
            get {
                return ResourceManager.GetString("MessageBox_ExportMessage", resourceCulture);
            }
        }
        
        public static string MessageBox_ExportSuccess {
            get {
                return ResourceManager.GetString("MessageBox_ExportSuccess", resourceCulture);
            }
        }
        
        public static string MessageBox_Find {
            get {
                return ResourceManager.GetString("MessageBox_Find", resourceCulture);
            }
        }
        
        public static string MessageBox_Ignore {
            get {
                return ResourceManager.GetString("MessageBox_Ignore", resourceCulture);
            }
        }
        
        public static string MessageBox_ImportMessage {
            get {
                return ResourceManager.GetString("MessageBox_ImportMessage", resourceCulture);
            }
        }
        
        public static string MessageBox_ImportSuccess {
            get {
                return ResourceManager.GetString("MessageBox_ImportSuccess", resourceCulture);
            }
        }
        
        public static string MessageBox_No {
            get {
                return ResourceManager.GetString("MessageBox_No", resourceCulture);
            }
        }
        
        public static string MessageBox_Notification_Title {
            get {
                return ResourceManager.GetString("MessageBox_Notification_Title", resourceCulture);
            }
        }
        
        public static string MessageBox_Ok {
            get {
                return ResourceManager.GetString("MessageBox_Ok", resourceCulture);
            }
        }
        
        public static string MessageBox_Retry {
            get {
                return ResourceManager.GetString("MessageBox_Retry", resourceCulture);
            }
        }
        
        public static string MessageBox_SureDeviceSwap {
            get {
                return ResourceManager.GetString("MessageBox_SureDeviceSwap", resourceCulture);
            }
        }
        
        public static string MessageBox_Timeout {
            get {
                return ResourceManager.GetString("MessageBox_Timeout", resourceCulture);
            }
        }
        
        public static string MessageBox_Timeout1 {
            get {
                return ResourceManager.GetString("MessageBox_Timeout1", resourceCulture);
            }
        }
        
        public static string MessageBox_Waiting {
            get {
                return ResourceManager.GetString("MessageBox_Waiting", resourceCulture);
            }
        }
        
        public static string MessageBox_Yes {
            get {
                return ResourceManager.GetString("MessageBox_Yes", resourceCulture);
            }
        }
        
        public static string MinAlarmToSilenceDelaySecs {
            get {
                return ResourceManager.GetString("MinAlarmToSilenceDelaySecs", resourceCulture);
            }
        }
        
        public static string MinDelayTime2Secs {
            get {
                return ResourceManager.GetString("MinDelayTime2Secs", resourceCulture);
            }
        }
        
        public static string MinDelayTimeSecs {
            get {
                return ResourceManager.GetString("MinDelayTimeSecs", resourceCulture);
            }
        }
        
        public static string MinFaultRelayDelayTimeSecs {
            get {
                return ResourceManager.GetString("MinFaultRelayDelayTimeSecs", resourceCulture);
            }
        }
        
        public static string NewConfigButton1 {
            get {
                return ResourceManager.GetString("NewConfigButton1", resourceCulture);
            }
        }
        
        public static string NewConfigButton2 {
            get {
                return ResourceManager.GetString("NewConfigButton2", resourceCulture);
            }
        }
        
        public static string NewConfigButton3 {
            get {
                return ResourceManager.GetString("NewConfigButton3", resourceCulture);
            }
        }
        
        public static string NewFileName_Text {
            get {
                return ResourceManager.GetString("NewFileName_Text", resourceCulture);
            }
        }
        
        public static string NoSpareRadioSlotsAddRange {
            get {
                return ResourceManager.GetString("NoSpareRadioSlotsAddRange", resourceCulture);
            }
        }
        
        public static string OpenFile_BackupPaths {
            get {
                return ResourceManager.GetString("OpenFile_BackupPaths", resourceCulture);
            }
        }
        
        public static string OpenFile_EventLog {
            get {
                return ResourceManager.GetString("OpenFile_EventLog", resourceCulture);
            }
        }
        
        public static string OpenFile_StatusLog {
            get {
                return ResourceManager.GetString("OpenFile_StatusLog", resourceCulture);
            }
        }
        
        public static string Package1_Name {
            get {
                return ResourceManager.GetString("Package1_Name", resourceCulture);
            }
        }
        
        public static string Package2_Name {
            get {
                return ResourceManager.GetString("Package2_Name", resourceCulture);
            }
        }
        
        public static string Package3_Name {
            get {
                return ResourceManager.GetString("Package3_Name", resourceCulture);
            }
        }
        
        public static string PacketMode_Local {
            get {
                return ResourceManager.GetString("PacketMode_Local", resourceCulture);
            }
        }
        
        public static string PacketMode_Maintenance {
            get {
                return ResourceManager.GetString("PacketMode_Maintenance", resourceCulture);
            }
        }
        
        public static string PacketMode_None {
            get {
                return ResourceManager.GetString("PacketMode_None", resourceCulture);
            }
        }
        
        public static string PacketMode_RemoteAccess {
            get {
                return ResourceManager.GetString("PacketMode_RemoteAccess", resourceCulture);
            }
        }
        
        public static string PacketMode_Reserved {
            get {
                return ResourceManager.GetString("PacketMode_Reserved", resourceCulture);
            }
        }
        
        public static string PacketMode_SIAMandatory {
            get {
                return ResourceManager.GetString("PacketMode_SIAMandatory", resourceCulture);
            }
        }
        
        public static string PacketMode_SIASupplementary {
            get {
                return ResourceManager.GetString("PacketMode_SIASupplementary", resourceCulture);
            }
        }
        
        public static string PacketMode_Transparent {
            get {
                return ResourceManager.GetString("PacketMode_Transparent", resourceCulture);
            }
        }
        
        public static string PacketMode_WebWayOneAux {
            get {
                return ResourceManager.GetString("PacketMode_WebWayOneAux", resourceCulture);
            }
        }
        
        public static string PacketMode_WebWayOneComms {
            get {
                return ResourceManager.GetString("PacketMode_WebWayOneComms", resourceCulture);
            }
        }
        
        public static string PacketMode_WebWayOneSlave {
            get {
                return ResourceManager.GetString("PacketMode_WebWayOneSlave", resourceCulture);
            }
        }
        
        public static string Packsize_Error1 {
            get {
                return ResourceManager.GetString("Packsize_Error1", resourceCulture);
            }
        }
        
        public static string Page_DeviceWizard {
            get {
                return ResourceManager.GetString("Page_DeviceWizard", resourceCulture);
            }
        }
        
        public static string Page_MatrixView {
            get {
                return ResourceManager.GetString("Page_MatrixView", resourceCulture);
            }
        }
        
        public static string Page_PackageSelection {
            get {
                return ResourceManager.GetString("Page_PackageSelection", resourceCulture);
            }
        }
        
        public static string Page_PanelGeneral {
            get {
                return ResourceManager.GetString("Page_PanelGeneral", resourceCulture);
            }
        }
        
        public static string Page_PlanView {
            get {
                return ResourceManager.GetString("Page_PlanView", resourceCulture);
            }
        }
        
        public static string PageLabel_NewProject {
            get {
                return ResourceManager.GetString("PageLabel_NewProject", resourceCulture);
            }
        }
        
        public static string PanelDisables_ExtComms {
            get {
                return ResourceManager.GetString("PanelDisables_ExtComms", resourceCulture);
            }
        }
        
        public static string PanelDisables_IntComms {
            get {
                return ResourceManager.GetString("PanelDisables_IntComms", resourceCulture);
            }
        }
        
        public static string PanelFireDeviceDisablement_Title {
            get {
                return ResourceManager.GetString("PanelFireDeviceDisablement_Title", resourceCulture);
            }
        }
        
        public static string PanelFireGroup_Title {
            get {
                return ResourceManager.GetString("PanelFireGroup_Title", resourceCulture);
            }
        }
    }
}
