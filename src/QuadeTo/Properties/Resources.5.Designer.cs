namespace QuadeTo.Properties {
    public partial class Resources {

        public static string SubMenu1_6_6 {
            get {
                return ResourceManager.GetString("SubMenu1_6_6", resourceCulture);
            }
        }

        public static string SubMenu1_6_7 {
            get {
                return ResourceManager.GetString("SubMenu1_6_7", resourceCulture);
            }
        }

        public static string SubMenu1_6_8 {
            get {
                return ResourceManager.GetString("SubMenu1_6_8", resourceCulture);
            }
        }

        public static string SubMenu1_6_9 {
            get {
                return ResourceManager.GetString("SubMenu1_6_9", resourceCulture);
            }
        }

        public static string SubMenu1_7_1 {
            get {
                return ResourceManager.GetString("SubMenu1_7_1", resourceCulture);
            }
        }

        public static string SubMenu1_7_2 {
            get {
                return ResourceManager.GetString("SubMenu1_7_2", resourceCulture);
            }
        }

        public static string SubMenu1_8_1 {
            get {
                return ResourceManager.GetString("SubMenu1_8_1", resourceCulture);
            }
        }

        public static string SubMenu1_8_2 {
            get {
                return ResourceManager.GetString("SubMenu1_8_2", resourceCulture);
            }
        }

        public static string SubMenu1_8_3 {
            get {
                return ResourceManager.GetString("SubMenu1_8_3", resourceCulture);
            }
        }

        public static string SubMenu1_8_4 {
            get {
                return ResourceManager.GetString("SubMenu1_8_4", resourceCulture);
            }
        }

        public static string SubMenu1_8_5 {
            get {
                return ResourceManager.GetString("SubMenu1_8_5", resourceCulture);
            }
        }

        public static string SubMenu1_8_6 {
            get {
                return ResourceManager.GetString("SubMenu1_8_6", resourceCulture);
            }
        }

        public static string SubMenuItem_1_10_1 {
            get {
                return ResourceManager.GetString("SubMenuItem_1_10_1", resourceCulture);
            }
        }

        public static string SubMenuItem_1_10_2 {
            get {
                return ResourceManager.GetString("SubMenuItem_1_10_2", resourceCulture);
            }
        }

        public static string SubMenuItem_AddDevice {
            get {
                return ResourceManager.GetString("SubMenuItem_AddDevice", resourceCulture);
            }
        }

        public static string SubMenuItem_BackupPaths {
            get {
                return ResourceManager.GetString("SubMenuItem_BackupPaths", resourceCulture);
            }
        }

        public static string SubMenuItem_BOM {
            get {
                return ResourceManager.GetString("SubMenuItem_BOM", resourceCulture);
            }
        }

        public static string SubMenuItem_BOM_AudioVisual {
            get {
                return ResourceManager.GetString("SubMenuItem_BOM_AudioVisual", resourceCulture);
            }
        }

        public static string SubMenuItem_BOM_Auxiliary {
            get {
                return ResourceManager.GetString("SubMenuItem_BOM_Auxiliary", resourceCulture);
            }
        }

        public static string SubMenuItem_BOM_Callpoints {
            get {
                return ResourceManager.GetString("SubMenuItem_BOM_Callpoints", resourceCulture);
            }
        }

        public static string SubMenuItem_BOM_Detectors {
            get {
                return ResourceManager.GetString("SubMenuItem_BOM_Detectors", resourceCulture);
            }
        }

        public static string SubMenuItem_BOM_Information {
            get {
                return ResourceManager.GetString("SubMenuItem_BOM_Information", resourceCulture);
            }
        }

        public static string SubMenuItem_BOM_Report {
            get {
                return ResourceManager.GetString("SubMenuItem_BOM_Report", resourceCulture);
            }
        }

        public static string SubMenuItem_CauseEffectsWizard {
            get {
                return ResourceManager.GetString("SubMenuItem_CauseEffectsWizard", resourceCulture);
            }
        }

        public static string SubMenuItem_ChannelScan {
            get {
                return ResourceManager.GetString("SubMenuItem_ChannelScan", resourceCulture);
            }
        }

        public static string SubMenuItem_Commissioning {
            get {
                return ResourceManager.GetString("SubMenuItem_Commissioning", resourceCulture);
            }
        }

        public static string SubMenuItem_CommsDiagnostics {
            get {
                return ResourceManager.GetString("SubMenuItem_CommsDiagnostics", resourceCulture);
            }
        }

        public static string SubMenuItem_CommsDiagnosticsClearLog {
            get {
                return ResourceManager.GetString("SubMenuItem_CommsDiagnosticsClearLog", resourceCulture);
            }
        }

        public static string SubMenuItem_CommsDiagnosticsDisable {
            get {
                return ResourceManager.GetString("SubMenuItem_CommsDiagnosticsDisable", resourceCulture);
            }
        }

        public static string SubMenuItem_CommsDiagnosticsEnable {
            get {
                return ResourceManager.GetString("SubMenuItem_CommsDiagnosticsEnable", resourceCulture);
            }
        }

        public static string SubMenuItem_CompareConfiguration {
            get {
                return ResourceManager.GetString("SubMenuItem_CompareConfiguration", resourceCulture);
            }
        }

        public static string SubMenuItem_ConnectionHistory {
            get {
                return ResourceManager.GetString("SubMenuItem_ConnectionHistory", resourceCulture);
            }
        }

        public static string SubMenuItem_Disablements {
            get {
                return ResourceManager.GetString("SubMenuItem_Disablements", resourceCulture);
            }
        }

        public static string SubMenuItem_DownloadToPanel {
            get {
                return ResourceManager.GetString("SubMenuItem_DownloadToPanel", resourceCulture);
            }
        }

        public static string SubMenuItem_EditGroups {
            get {
                return ResourceManager.GetString("SubMenuItem_EditGroups", resourceCulture);
            }
        }

        public static string SubMenuItem_EditZones {
            get {
                return ResourceManager.GetString("SubMenuItem_EditZones", resourceCulture);
            }
        }

        public static string SubMenuItem_EngineeringDiagnostics {
            get {
                return ResourceManager.GetString("SubMenuItem_EngineeringDiagnostics", resourceCulture);
            }
        }

        public static string SubMenuItem_EngineeringTerminal {
            get {
                return ResourceManager.GetString("SubMenuItem_EngineeringTerminal", resourceCulture);
            }
        }

        public static string SubMenuItem_EventLogs {
            get {
                return ResourceManager.GetString("SubMenuItem_EventLogs", resourceCulture);
            }
        }

        public static string SubMenuItem_EventStrings {
            get {
                return ResourceManager.GetString("SubMenuItem_EventStrings", resourceCulture);
            }
        }

        public static string SubMenuItem_ExportConfig {
            get {
                return ResourceManager.GetString("SubMenuItem_ExportConfig", resourceCulture);
            }
        }

        public static string SubMenuItem_GPRS {
            get {
                return ResourceManager.GetString("SubMenuItem_GPRS", resourceCulture);
            }
        }

        public static string SubMenuItem_ImportConfig {
            get {
                return ResourceManager.GetString("SubMenuItem_ImportConfig", resourceCulture);
            }
        }

        public static string SubMenuItem_IP {
            get {
                return ResourceManager.GetString("SubMenuItem_IP", resourceCulture);
            }
        }

        public static string SubMenuItem_LoadLanguages {
            get {
                return ResourceManager.GetString("SubMenuItem_LoadLanguages", resourceCulture);
            }
        }

        public static string SubMenuItem_MoreTextStrings {
            get {
                return ResourceManager.GetString("SubMenuItem_MoreTextStrings", resourceCulture);
            }
        }

        public static string SubMenuItem_NewConfiguration {
            get {
                return ResourceManager.GetString("SubMenuItem_NewConfiguration", resourceCulture);
            }
        }

        public static string SubMenuItem_OpenConfiguration {
            get {
                return ResourceManager.GetString("SubMenuItem_OpenConfiguration", resourceCulture);
            }
        }

        public static string SubMenuItem_PrintBOM {
            get {
                return ResourceManager.GetString("SubMenuItem_PrintBOM", resourceCulture);
            }
        }

        public static string SubMenuItem_PrintConfiguration {
            get {
                return ResourceManager.GetString("SubMenuItem_PrintConfiguration", resourceCulture);
            }
        }

        public static string SubMenuItem_PrintResourceStrings {
            get {
                return ResourceManager.GetString("SubMenuItem_PrintResourceStrings", resourceCulture);
            }
        }

        public static string SubMenuItem_RemoveReplaceDevice {
            get {
                return ResourceManager.GetString("SubMenuItem_RemoveReplaceDevice", resourceCulture);
            }
        }

        public static string SubMenuItem_ResourceStrings {
            get {
                return ResourceManager.GetString("SubMenuItem_ResourceStrings", resourceCulture);
            }
        }

        public static string SubMenuItem_SaveBOM {
            get {
                return ResourceManager.GetString("SubMenuItem_SaveBOM", resourceCulture);
            }
        }

        public static string SubMenuItem_SaveConfiguration {
            get {
                return ResourceManager.GetString("SubMenuItem_SaveConfiguration", resourceCulture);
            }
        }

        public static string SubMenuItem_SaveConfigurationAs {
            get {
                return ResourceManager.GetString("SubMenuItem_SaveConfigurationAs", resourceCulture);
            }
        }

        public static string SubMenuItem_SelectLanguages {
            get {
                return ResourceManager.GetString("SubMenuItem_SelectLanguages", resourceCulture);
            }
        }

        public static string SubMenuItem_SignalMonitoring {
            get {
                return ResourceManager.GetString("SubMenuItem_SignalMonitoring", resourceCulture);
            }
        }

        public static string SubMenuItem_StatusMonitoring {
            get {
                return ResourceManager.GetString("SubMenuItem_StatusMonitoring", resourceCulture);
            }
        }

        public static string SubMenuItem_SystemStatus {
            get {
                return ResourceManager.GetString("SubMenuItem_SystemStatus", resourceCulture);
            }
        }

        public static string SubMenuItem_SystemTesting {
            get {
                return ResourceManager.GetString("SubMenuItem_SystemTesting", resourceCulture);
            }
        }

        public static string SubMenuItem_SystemUpgrades {
            get {
                return ResourceManager.GetString("SubMenuItem_SystemUpgrades", resourceCulture);
            }
        }

        public static string SubMenuItem_TestCommand {
            get {
                return ResourceManager.GetString("SubMenuItem_TestCommand", resourceCulture);
            }
        }

        public static string SubMenuItem_TimeDate {
            get {
                return ResourceManager.GetString("SubMenuItem_TimeDate", resourceCulture);
            }
        }

        public static string SubMenuItem_UploadFromPanel {
            get {
                return ResourceManager.GetString("SubMenuItem_UploadFromPanel", resourceCulture);
            }
        }

        public static string SubMenuItem_USB {
            get {
                return ResourceManager.GetString("SubMenuItem_USB", resourceCulture);
            }
        }

        public static string SubMenuItem_UserInterfaceViewer {
            get {
                return ResourceManager.GetString("SubMenuItem_UserInterfaceViewer", resourceCulture);
            }
        }

        public static string SubMenuItem_UserProfiles {
            get {
                return ResourceManager.GetString("SubMenuItem_UserProfiles", resourceCulture);
            }
        }

        public static string SubMenuItem_VisualDiffTool {
            get {
                return ResourceManager.GetString("SubMenuItem_VisualDiffTool", resourceCulture);
            }
        }

        public static string SystemOptions_30Min {
            get {
                return ResourceManager.GetString("SystemOptions_30Min", resourceCulture);
            }
        }

        public static string SystemOptions_Addressable {
            get {
                return ResourceManager.GetString("SystemOptions_Addressable", resourceCulture);
            }
        }

        public static string SystemOptions_Button1 {
            get {
                return ResourceManager.GetString("SystemOptions_Button1", resourceCulture);
            }
        }

        public static string SystemOptions_Button2 {
            get {
                return ResourceManager.GetString("SystemOptions_Button2", resourceCulture);
            }
        }

        public static string SystemOptions_Channel1 {
            get {
                return ResourceManager.GetString("SystemOptions_Channel1", resourceCulture);
            }
        }

        public static string SystemOptions_Channel2 {
            get {
                return ResourceManager.GetString("SystemOptions_Channel2", resourceCulture);
            }
        }

        public static string SystemOptions_Channel3 {
            get {
                return ResourceManager.GetString("SystemOptions_Channel3", resourceCulture);
            }
        }

        public static string SystemOptions_Channel4 {
            get {
                return ResourceManager.GetString("SystemOptions_Channel4", resourceCulture);
            }
        }

        public static string SystemOptions_Channel5 {
            get {
                return ResourceManager.GetString("SystemOptions_Channel5", resourceCulture);
            }
        }

        public static string SystemOptions_CoincAnyTwo {
            get {
                return ResourceManager.GetString("SystemOptions_CoincAnyTwo", resourceCulture);
            }
        }

        public static string SystemOptions_CoincOff {
            get {
                return ResourceManager.GetString("SystemOptions_CoincOff", resourceCulture);
            }
        }

        public static string SystemOptions_CoincOptions {
            get {
                return ResourceManager.GetString("SystemOptions_CoincOptions", resourceCulture);
            }
        }

        public static string SystemOptions_CoincTwoZone {
            get {
                return ResourceManager.GetString("SystemOptions_CoincTwoZone", resourceCulture);
            }
        }

        public static string SystemOptions_Continuous {
            get {
                return ResourceManager.GetString("SystemOptions_Continuous", resourceCulture);
            }
        }

        public static string SystemOptions_Conventional {
            get {
                return ResourceManager.GetString("SystemOptions_Conventional", resourceCulture);
            }
        }

        public static string SystemOptions_DeviceDisable {
            get {
                return ResourceManager.GetString("SystemOptions_DeviceDisable", resourceCulture);
            }
        }

        public static string SystemOptions_DeviceHealthy {
            get {
                return ResourceManager.GetString("SystemOptions_DeviceHealthy", resourceCulture);
            }
        }

        public static string SystemOptions_DeviceLED {
            get {
                return ResourceManager.GetString("SystemOptions_DeviceLED", resourceCulture);
            }
        }

        public static string SystemOptions_Disabled {
            get {
                return ResourceManager.GetString("SystemOptions_Disabled", resourceCulture);
            }
        }

        public static string SystemOptions_DoorRelease {
            get {
                return ResourceManager.GetString("SystemOptions_DoorRelease", resourceCulture);
            }
        }

        public static string SystemOptions_Enabled {
            get {
                return ResourceManager.GetString("SystemOptions_Enabled", resourceCulture);
            }
        }

        public static string SystemOptions_FaultRelay {
            get {
                return ResourceManager.GetString("SystemOptions_FaultRelay", resourceCulture);
            }
        }

        public static string SystemOptions_FireDevices {
            get {
                return ResourceManager.GetString("SystemOptions_FireDevices", resourceCulture);
            }
        }

        public static string SystemOptions_FireOnly {
            get {
                return ResourceManager.GetString("SystemOptions_FireOnly", resourceCulture);
            }
        }

        public static string SystemOptions_FireRelay {
            get {
                return ResourceManager.GetString("SystemOptions_FireRelay", resourceCulture);
            }
        }

        public static string SystemOptions_FireTone {
            get {
                return ResourceManager.GetString("SystemOptions_FireTone", resourceCulture);
            }
        }

        public static string SystemOptions_GeneralType {
            get {
                return ResourceManager.GetString("SystemOptions_GeneralType", resourceCulture);
            }
        }

        public static string SystemOptions_Global {
            get {
                return ResourceManager.GetString("SystemOptions_Global", resourceCulture);
            }
        }

        public static string SystemOptions_HighLow_1 {
            get {
                return ResourceManager.GetString("SystemOptions_HighLow_1", resourceCulture);
            }
        }

        public static string SystemOptions_HighLow_2 {
            get {
                return ResourceManager.GetString("SystemOptions_HighLow_2", resourceCulture);
            }
        }

        public static string SystemOptions_HighLow_3 {
            get {
                return ResourceManager.GetString("SystemOptions_HighLow_3", resourceCulture);
            }
        }

        public static string SystemOptions_ImmediateMode {
            get {
                return ResourceManager.GetString("SystemOptions_ImmediateMode", resourceCulture);
            }
        }

        public static string SystemOptions_InfoTone {
            get {
                return ResourceManager.GetString("SystemOptions_InfoTone", resourceCulture);
            }
        }

        public static string SystemOptions_Input1 {
            get {
                return ResourceManager.GetString("SystemOptions_Input1", resourceCulture);
            }
        }

        public static string SystemOptions_Input2 {
            get {
                return ResourceManager.GetString("SystemOptions_Input2", resourceCulture);
            }
        }

        public static string SystemOptions_InputState_1 {
            get {
                return ResourceManager.GetString("SystemOptions_InputState_1", resourceCulture);
            }
        }

        public static string SystemOptions_InputState_2 {
            get {
                return ResourceManager.GetString("SystemOptions_InputState_2", resourceCulture);
            }
        }

        public static string SystemOptions_InputState_3 {
            get {
                return ResourceManager.GetString("SystemOptions_InputState_3", resourceCulture);
            }
        }

        public static string SystemOptions_InputState_4 {
            get {
                return ResourceManager.GetString("SystemOptions_InputState_4", resourceCulture);
            }
        }

        public static string SystemOptions_MagnetInput {
            get {
                return ResourceManager.GetString("SystemOptions_MagnetInput", resourceCulture);
            }
        }

        public static string SystemOptions_NotInUse {
            get {
                return ResourceManager.GetString("SystemOptions_NotInUse", resourceCulture);
            }
        }

        public static string SystemOptions_OnFireClear {
            get {
                return ResourceManager.GetString("SystemOptions_OnFireClear", resourceCulture);
            }
        }

        public static string SystemOptions_OnReset {
            get {
                return ResourceManager.GetString("SystemOptions_OnReset", resourceCulture);
            }
        }

        public static string SystemOptions_Output1 {
            get {
                return ResourceManager.GetString("SystemOptions_Output1", resourceCulture);
            }
        }

        public static string SystemOptions_Output2 {
            get {
                return ResourceManager.GetString("SystemOptions_Output2", resourceCulture);
            }
        }

        public static string SystemOptions_Override {
            get {
                return ResourceManager.GetString("SystemOptions_Override", resourceCulture);
            }
        }

        public static string SystemOptions_PanelMode {
            get {
                return ResourceManager.GetString("SystemOptions_PanelMode", resourceCulture);
            }
        }

        public static string SystemOptions_Partial {
            get {
                return ResourceManager.GetString("SystemOptions_Partial", resourceCulture);
            }
        }

        public static string SystemOptions_PlayAll {
            get {
                return ResourceManager.GetString("SystemOptions_PlayAll", resourceCulture);
            }
        }

        public static string SystemOptions_RadioChannels {
            get {
                return ResourceManager.GetString("SystemOptions_RadioChannels", resourceCulture);
            }
        }

        public static string SystemOptions_RadioChannelsConfig {
            get {
                return ResourceManager.GetString("SystemOptions_RadioChannelsConfig", resourceCulture);
            }
        }

        public static string SystemOptions_RadioChannelsInUse {
            get {
                return ResourceManager.GetString("SystemOptions_RadioChannelsInUse", resourceCulture);
            }
        }

        public static string SystemOptions_Resound {
            get {
                return ResourceManager.GetString("SystemOptions_Resound", resourceCulture);
            }
        }

        public static string SystemOptions_ResoundOther {
            get {
                return ResourceManager.GetString("SystemOptions_ResoundOther", resourceCulture);
            }
        }

        public static string SystemOptions_ResoundSame {
            get {
                return ResourceManager.GetString("SystemOptions_ResoundSame", resourceCulture);
            }
        }

        public static string SystemOptions_ShowAllTones {
            get {
                return ResourceManager.GetString("SystemOptions_ShowAllTones", resourceCulture);
            }
        }

        public static string SystemOptions_SounderDur {
            get {
                return ResourceManager.GetString("SystemOptions_SounderDur", resourceCulture);
            }
        }

        public static string SystemOptions_SounderMode {
            get {
                return ResourceManager.GetString("SystemOptions_SounderMode", resourceCulture);
            }
        }

        public static string SystemOptions_SounderMode1 {
            get {
                return ResourceManager.GetString("SystemOptions_SounderMode1", resourceCulture);
            }
        }

        public static string SystemOptions_SounderType {
            get {
                return ResourceManager.GetString("SystemOptions_SounderType", resourceCulture);
            }
        }

        public static string SystemOptions_SwitchInput {
            get {
                return ResourceManager.GetString("SystemOptions_SwitchInput", resourceCulture);
            }
        }

        public static string SystemOptions_Timed {
            get {
                return ResourceManager.GetString("SystemOptions_Timed", resourceCulture);
            }
        }

        public static string SystemOptions_Title {
            get {
                return ResourceManager.GetString("SystemOptions_Title", resourceCulture);
            }
        }

        public static string SystemOptions_ToneSelect {
            get {
                return ResourceManager.GetString("SystemOptions_ToneSelect", resourceCulture);
            }
        }

        public static string SystemOptions_TwoStage {
            get {
                return ResourceManager.GetString("SystemOptions_TwoStage", resourceCulture);
            }
        }

        public static string SystemOptions_TwoStageTone {
            get {
                return ResourceManager.GetString("SystemOptions_TwoStageTone", resourceCulture);
            }
        }

        public static string SystemOptions_WirelessSelect {
            get {
                return ResourceManager.GetString("SystemOptions_WirelessSelect", resourceCulture);
            }
        }

        public static string SystemOptions_Zonal {
            get {
                return ResourceManager.GetString("SystemOptions_Zonal", resourceCulture);
            }
        }

        public static string SystemSettings_Title {
            get {
                return ResourceManager.GetString("SystemSettings_Title", resourceCulture);
            }
        }

        public static string SystemWireless_Title {
            get {
                return ResourceManager.GetString("SystemWireless_Title", resourceCulture);
            }
        }

        public static string TabMenu_Tab1Tip {
            get {
                return ResourceManager.GetString("TabMenu_Tab1Tip", resourceCulture);
            }
        }

        public static string TabMenu_Tab2Tip {
            get {
                return ResourceManager.GetString("TabMenu_Tab2Tip", resourceCulture);
            }
        }

        public static string TabMenu_Tab3Tip {
            get {
                return ResourceManager.GetString("TabMenu_Tab3Tip", resourceCulture);
            }
        }

        public static string TabMenu_Tab4Tip {
            get {
                return ResourceManager.GetString("TabMenu_Tab4Tip", resourceCulture);
            }
        }

        public static string TabMenu_Tab5Tip {
            get {
                return ResourceManager.GetString("TabMenu_Tab5Tip", resourceCulture);
            }
        }

        public static string TabMenu_Tab6Tip {
            get {
                return ResourceManager.GetString("TabMenu_Tab6Tip", resourceCulture);
            }
        }

        public static string TabMenu_Tab7Tip {
            get {
                return ResourceManager.GetString("TabMenu_Tab7Tip", resourceCulture);
            }
        }

        public static string Time_Delay {
            get {
                return ResourceManager.GetString("Time_Delay", resourceCulture);
            }
        }

        public static string TimeBox_Error1 {
            get {
                return ResourceManager.GetString("TimeBox_Error1", resourceCulture);
            }
        }

        public static string TimeBox_Error2 {
            get {
                return ResourceManager.GetString("TimeBox_Error2", resourceCulture);
            }
        }

        public static string TimeBox_Header {
            get {
                return ResourceManager.GetString("TimeBox_Header", resourceCulture);
            }
        }

        public static string TimeDate_DST {
            get {
                return ResourceManager.GetString("TimeDate_DST", resourceCulture);
            }
        }

        public static string TimeDate_Format {
            get {
                return ResourceManager.GetString("TimeDate_Format", resourceCulture);
            }
        }

        public static string TimeDate_Setting {
            get {
                return ResourceManager.GetString("TimeDate_Setting", resourceCulture);
            }
        }

        public static string TimeDate_TimeDate {
            get {
                return ResourceManager.GetString("TimeDate_TimeDate", resourceCulture);
            }
        }

        public static string TimedButton_Text {
            get {
                return ResourceManager.GetString("TimedButton_Text", resourceCulture);
            }
        }

        public static string Tone_A_Default {
            get {
                return ResourceManager.GetString("Tone_A_Default", resourceCulture);
            }
        }

        public static string Tone_B_Default {
            get {
                return ResourceManager.GetString("Tone_B_Default", resourceCulture);
            }
        }

        public static string Tone_C_Default {
            get {
                return ResourceManager.GetString("Tone_C_Default", resourceCulture);
            }
        }

        public static string ToneNames_0 {
            get {
                return ResourceManager.GetString("ToneNames_0", resourceCulture);
            }
        }

        public static string ToneNames_1 {
            get {
                return ResourceManager.GetString("ToneNames_1", resourceCulture);
            }
        }

        public static string ToneNames_10 {
            get {
                return ResourceManager.GetString("ToneNames_10", resourceCulture);
            }
        }

        public static string ToneNames_11 {
            get {
                return ResourceManager.GetString("ToneNames_11", resourceCulture);
            }
        }

        public static string ToneNames_12 {
            get {
                return ResourceManager.GetString("ToneNames_12", resourceCulture);
            }
        }

        public static string ToneNames_13 {
            get {
                return ResourceManager.GetString("ToneNames_13", resourceCulture);
            }
        }

        public static string ToneNames_14 {
            get {
                return ResourceManager.GetString("ToneNames_14", resourceCulture);
            }
        }

        public static string ToneNames_15 {
            get {
                return ResourceManager.GetString("ToneNames_15", resourceCulture);
            }
        }

        public static string ToneNames_16 {
            get {
                return ResourceManager.GetString("ToneNames_16", resourceCulture);
            }
        }

        public static string ToneNames_17 {
            get {
                return ResourceManager.GetString("ToneNames_17", resourceCulture);
            }
        }

        public static string ToneNames_18 {
            get {
                return ResourceManager.GetString("ToneNames_18", resourceCulture);
            }
        }

        public static string ToneNames_19 {
            get {
                return ResourceManager.GetString("ToneNames_19", resourceCulture);
            }
        }

        public static string ToneNames_2 {
            get {
                return ResourceManager.GetString("ToneNames_2", resourceCulture);
            }
        }

        public static string ToneNames_20 {
            get {
                return ResourceManager.GetString("ToneNames_20", resourceCulture);
            }
        }

        public static string ToneNames_21 {
            get {
                return ResourceManager.GetString("ToneNames_21", resourceCulture);
            }
        }

        public static string ToneNames_22 {
            get {
                return ResourceManager.GetString("ToneNames_22", resourceCulture);
            }
        }

        public static string ToneNames_23 {
            get {
                return ResourceManager.GetString("ToneNames_23", resourceCulture);
            }
        }

        public static string ToneNames_24 {
            get {
                return ResourceManager.GetString("ToneNames_24", resourceCulture);
            }
        }

        public static string ToneNames_25 {
            get {
                return ResourceManager.GetString("ToneNames_25", resourceCulture);
            }
        }

        public static string ToneNames_26 {
            get {
                return ResourceManager.GetString("ToneNames_26", resourceCulture);
            }
        }

        public static string ToneNames_27 {
            get {
                return ResourceManager.GetString("ToneNames_27", resourceCulture);
            }
        }

        public static string ToneNames_28 {
            get {
                return ResourceManager.GetString("ToneNames_28", resourceCulture);
            }
        }

        public static string ToneNames_29 {
            get {
                return ResourceManager.GetString("ToneNames_29", resourceCulture);
            }
        }

        public static string ToneNames_3 {
            get {
                return ResourceManager.GetString("ToneNames_3", resourceCulture);
            }
        }

        public static string ToneNames_30 {
            get {
                return ResourceManager.GetString("ToneNames_30", resourceCulture);
            }
        }

        public static string ToneNames_31 {
            get {
                return ResourceManager.GetString("ToneNames_31", resourceCulture);
            }
        }

        public static string ToneNames_32 {
            get {
                return ResourceManager.GetString("ToneNames_32", resourceCulture);
            }
        }

        public static string ToneNames_4 {
            get {
                return ResourceManager.GetString("ToneNames_4", resourceCulture);
            }
        }

        public static string ToneNames_5 {
            get {
                return ResourceManager.GetString("ToneNames_5", resourceCulture);
            }
        }

        public static string ToneNames_6 {
            get {
                return ResourceManager.GetString("ToneNames_6", resourceCulture);
            }
        }

        public static string ToneNames_7 {
            get {
                return ResourceManager.GetString("ToneNames_7", resourceCulture);
            }
        }

        public static string ToneNames_8 {
            get {
                return ResourceManager.GetString("ToneNames_8", resourceCulture);
            }
        }

        public static string ToneNames_9 {
            get {
                return ResourceManager.GetString("ToneNames_9", resourceCulture);
            }
        }

        public static string ToneSetting_Tone {
            get {
                return ResourceManager.GetString("ToneSetting_Tone", resourceCulture);
            }
        }

        public static string TopForm_ConnectButton {
            get {
                return ResourceManager.GetString("TopForm_ConnectButton", resourceCulture);
            }
        }

        public static string TopForm_ConnectedButton {
            get {
                return ResourceManager.GetString("TopForm_ConnectedButton", resourceCulture);
            }
        }

        public static string TopForm_HelpButton {
            get {
                return ResourceManager.GetString("TopForm_HelpButton", resourceCulture);
            }
        }

        public static string TopForm_ShowNotifications {
            get {
                return ResourceManager.GetString("TopForm_ShowNotifications", resourceCulture);
            }
        }

        public static string TopForm_ShowNotifications1 {
            get {
                return ResourceManager.GetString("TopForm_ShowNotifications1", resourceCulture);
            }
        }

        public static string TopForm_ShowNotifications2 {
            get {
                return ResourceManager.GetString("TopForm_ShowNotifications2", resourceCulture);
            }
        }

        public static string TopForm_TreeButton {
            get {
                return ResourceManager.GetString("TopForm_TreeButton", resourceCulture);
            }
        }

        public static string Tree_Devices {
            get {
                return ResourceManager.GetString("Tree_Devices", resourceCulture);
            }
        }

        public static string Tree_Group {
            get {
                return ResourceManager.GetString("Tree_Group", resourceCulture);
            }
        }

        public static string Units_Feet {
            get {
                return ResourceManager.GetString("Units_Feet", resourceCulture);
            }
        }

        public static string Units_Meters {
            get {
                return ResourceManager.GetString("Units_Meters", resourceCulture);
            }
        }

        public static string UpgradeFirmware_LoadFile {
            get {
                return ResourceManager.GetString("UpgradeFirmware_LoadFile", resourceCulture);
            }
        }

        public static string Upload_NotAllowed {
            get {
                return ResourceManager.GetString("Upload_NotAllowed", resourceCulture);
            }
        }

        public static string User_Action {
            get {
                return ResourceManager.GetString("User_Action", resourceCulture);
            }
        }

        public static string UserInterfaceImage {
            get {
                return ResourceManager.GetString("UserInterfaceImage", resourceCulture);
            }
        }

        public static string UserInterfaceKeySwitch {
            get {
                return ResourceManager.GetString("UserInterfaceKeySwitch", resourceCulture);
            }
        }

        public static string UserManagement_AccessCode {
            get {
                return ResourceManager.GetString("UserManagement_AccessCode", resourceCulture);
            }
        }

        public static string UserManagement_AccessLevel {
            get {
                return ResourceManager.GetString("UserManagement_AccessLevel", resourceCulture);
            }
        }

        public static string UserManagement_AddUser {
            get {
                return ResourceManager.GetString("UserManagement_AddUser", resourceCulture);
            }
        }

        public static string UserManagement_DefaultPin {
            get {
                return ResourceManager.GetString("UserManagement_DefaultPin", resourceCulture);
            }
        }

        public static string UserManagement_DemoteText {
            get {
                return ResourceManager.GetString("UserManagement_DemoteText", resourceCulture);
            }
        }
    }
}
