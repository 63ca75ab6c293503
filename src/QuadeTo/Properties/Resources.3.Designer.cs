namespace QuadeTo.Properties {
    public partial class Resources {
        
        public static string PanelFireGroupDisable_Title {
            get {
                return ResourceManager.GetString("PanelFireGroupDisable_Title", resourceCulture);
            }
        }
        
        public static string PanelFireZone_Title {
            get {
                return ResourceManager.GetString("PanelFireZone_Title", resourceCulture);
            }
        }
        
        public static string PanelFireZoneDisable_Title {
            get {
                return ResourceManager.GetString("PanelFireZoneDisable_Title", resourceCulture);
            }
        }
        
        public static string PanelGeneral_Title {
            get {
                return ResourceManager.GetString("PanelGeneral_Title", resourceCulture);
            }
        }
        
        public static string PanelGroup_Name {
            get {
                return ResourceManager.GetString("PanelGroup_Name", resourceCulture);
            }
        }
        
        public static string PanelGroupTabs_Fire {
            get {
                return ResourceManager.GetString("PanelGroupTabs_Fire", resourceCulture);
            }
        }
        
        public static string PanelGroupTabs_Info {
            get {
                return ResourceManager.GetString("PanelGroupTabs_Info", resourceCulture);
            }
        }
        
        public static string PanelInfoDeviceDisablement_Title {
            get {
                return ResourceManager.GetString("PanelInfoDeviceDisablement_Title", resourceCulture);
            }
        }
        
        public static string PanelInfoDeviceEditor_Title {
            get {
                return ResourceManager.GetString("PanelInfoDeviceEditor_Title", resourceCulture);
            }
        }
        
        public static string PanelInfoGroup_Title {
            get {
                return ResourceManager.GetString("PanelInfoGroup_Title", resourceCulture);
            }
        }
        
        public static string PanelInfoGroupDisable_Title {
            get {
                return ResourceManager.GetString("PanelInfoGroupDisable_Title", resourceCulture);
            }
        }
        
        public static string PanelInfoZone_Title {
            get {
                return ResourceManager.GetString("PanelInfoZone_Title", resourceCulture);
            }
        }
        
        public static string PanelInfoZoneDisable_Title {
            get {
                return ResourceManager.GetString("PanelInfoZoneDisable_Title", resourceCulture);
            }
        }
        
        public static string PanelOptions_2ndDelayTime1 {
            get {
                return ResourceManager.GetString("PanelOptions_2ndDelayTime1", resourceCulture);
            }
        }
        
        public static string PanelOptions_2ndDelayTime2 {
            get {
                return ResourceManager.GetString("PanelOptions_2ndDelayTime2", resourceCulture);
            }
        }
        
        public static string PanelOptions_Addressable {
            get {
                return ResourceManager.GetString("PanelOptions_Addressable", resourceCulture);
            }
        }
        
        public static string PanelOptions_BuzzAlert {
            get {
                return ResourceManager.GetString("PanelOptions_BuzzAlert", resourceCulture);
            }
        }
        
        public static string PanelOptions_BuzzFault {
            get {
                return ResourceManager.GetString("PanelOptions_BuzzFault", resourceCulture);
            }
        }
        
        public static string PanelOptions_BuzzFire {
            get {
                return ResourceManager.GetString("PanelOptions_BuzzFire", resourceCulture);
            }
        }
        
        public static string PanelOptions_BuzzInfoFault {
            get {
                return ResourceManager.GetString("PanelOptions_BuzzInfoFault", resourceCulture);
            }
        }
        
        public static string PanelOptions_ControlBuzzer {
            get {
                return ResourceManager.GetString("PanelOptions_ControlBuzzer", resourceCulture);
            }
        }
        
        public static string PanelOptions_ControlDelays {
            get {
                return ResourceManager.GetString("PanelOptions_ControlDelays", resourceCulture);
            }
        }
        
        public static string PanelOptions_ControlPanel {
            get {
                return ResourceManager.GetString("PanelOptions_ControlPanel", resourceCulture);
            }
        }
        
        public static string PanelOptions_Conventional {
            get {
                return ResourceManager.GetString("PanelOptions_Conventional", resourceCulture);
            }
        }
        
        public static string PanelOptions_Date {
            get {
                return ResourceManager.GetString("PanelOptions_Date", resourceCulture);
            }
        }
        
        public static string PanelOptions_DateFormat {
            get {
                return ResourceManager.GetString("PanelOptions_DateFormat", resourceCulture);
            }
        }
        
        public static string PanelOptions_DaylightTime {
            get {
                return ResourceManager.GetString("PanelOptions_DaylightTime", resourceCulture);
            }
        }
        
        public static string PanelOptions_DelayTime {
            get {
                return ResourceManager.GetString("PanelOptions_DelayTime", resourceCulture);
            }
        }
        
        public static string PanelOptions_DelayTime1 {
            get {
                return ResourceManager.GetString("PanelOptions_DelayTime1", resourceCulture);
            }
        }
        
        public static string PanelOptions_DelayTime2 {
            get {
                return ResourceManager.GetString("PanelOptions_DelayTime2", resourceCulture);
            }
        }
        
        public static string PanelOptions_DelayToSilence {
            get {
                return ResourceManager.GetString("PanelOptions_DelayToSilence", resourceCulture);
            }
        }
        
        public static string PanelOptions_DelayToSilence1 {
            get {
                return ResourceManager.GetString("PanelOptions_DelayToSilence1", resourceCulture);
            }
        }
        
        public static string PanelOptions_DelayToSilence2 {
            get {
                return ResourceManager.GetString("PanelOptions_DelayToSilence2", resourceCulture);
            }
        }
        
        public static string PanelOptions_EnergySave {
            get {
                return ResourceManager.GetString("PanelOptions_EnergySave", resourceCulture);
            }
        }
        
        public static string PanelOptions_FaultDelay {
            get {
                return ResourceManager.GetString("PanelOptions_FaultDelay", resourceCulture);
            }
        }
        
        public static string PanelOptions_FaultEvntLatch {
            get {
                return ResourceManager.GetString("PanelOptions_FaultEvntLatch", resourceCulture);
            }
        }
        
        public static string PanelOptions_FaultOutputs {
            get {
                return ResourceManager.GetString("PanelOptions_FaultOutputs", resourceCulture);
            }
        }
        
        public static string PanelOptions_FaultRlyDelay {
            get {
                return ResourceManager.GetString("PanelOptions_FaultRlyDelay", resourceCulture);
            }
        }
        
        public static string PanelOptions_FireOutputs {
            get {
                return ResourceManager.GetString("PanelOptions_FireOutputs", resourceCulture);
            }
        }
        
        public static string PanelOptions_FireRly2ndDelay {
            get {
                return ResourceManager.GetString("PanelOptions_FireRly2ndDelay", resourceCulture);
            }
        }
        
        public static string PanelOptions_FireRlyDelay {
            get {
                return ResourceManager.GetString("PanelOptions_FireRlyDelay", resourceCulture);
            }
        }
        
        public static string PanelOptions_Func1 {
            get {
                return ResourceManager.GetString("PanelOptions_Func1", resourceCulture);
            }
        }
        
        public static string PanelOptions_Func2 {
            get {
                return ResourceManager.GetString("PanelOptions_Func2", resourceCulture);
            }
        }
        
        public static string PanelOptions_FuncOpt1 {
            get {
                return ResourceManager.GetString("PanelOptions_FuncOpt1", resourceCulture);
            }
        }
        
        public static string PanelOptions_FuncOpt2 {
            get {
                return ResourceManager.GetString("PanelOptions_FuncOpt2", resourceCulture);
            }
        }
        
        public static string PanelOptions_FuncOpt3 {
            get {
                return ResourceManager.GetString("PanelOptions_FuncOpt3", resourceCulture);
            }
        }
        
        public static string PanelOptions_FuncOpt4 {
            get {
                return ResourceManager.GetString("PanelOptions_FuncOpt4", resourceCulture);
            }
        }
        
        public static string PanelOptions_Hardwired {
            get {
                return ResourceManager.GetString("PanelOptions_Hardwired", resourceCulture);
            }
        }
        
        public static string PanelOptions_HostPanel {
            get {
                return ResourceManager.GetString("PanelOptions_HostPanel", resourceCulture);
            }
        }
        
        public static string PanelOptions_Input1Default {
            get {
                return ResourceManager.GetString("PanelOptions_Input1Default", resourceCulture);
            }
        }
        
        public static string PanelOptions_Input1Text {
            get {
                return ResourceManager.GetString("PanelOptions_Input1Text", resourceCulture);
            }
        }
        
        public static string PanelOptions_Input1Type {
            get {
                return ResourceManager.GetString("PanelOptions_Input1Type", resourceCulture);
            }
        }
        
        public static string PanelOptions_Input2Default {
            get {
                return ResourceManager.GetString("PanelOptions_Input2Default", resourceCulture);
            }
        }
        
        public static string PanelOptions_Input2Text {
            get {
                return ResourceManager.GetString("PanelOptions_Input2Text", resourceCulture);
            }
        }
        
        public static string PanelOptions_Input2Type {
            get {
                return ResourceManager.GetString("PanelOptions_Input2Type", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputLatching {
            get {
                return ResourceManager.GetString("PanelOptions_InputLatching", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputNonLatching {
            get {
                return ResourceManager.GetString("PanelOptions_InputNonLatching", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt0 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt0", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt1 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt1", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt10 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt10", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt11 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt11", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt2 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt2", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt3 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt3", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt4 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt4", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt5 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt5", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt6 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt6", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt7 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt7", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt8 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt8", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputOpt9 {
            get {
                return ResourceManager.GetString("PanelOptions_InputOpt9", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputTextHlp {
            get {
                return ResourceManager.GetString("PanelOptions_InputTextHlp", resourceCulture);
            }
        }
        
        public static string PanelOptions_InputZone {
            get {
                return ResourceManager.GetString("PanelOptions_InputZone", resourceCulture);
            }
        }
        
        public static string PanelOptions_KeyOpt1 {
            get {
                return ResourceManager.GetString("PanelOptions_KeyOpt1", resourceCulture);
            }
        }
        
        public static string PanelOptions_KeyOpt2 {
            get {
                return ResourceManager.GetString("PanelOptions_KeyOpt2", resourceCulture);
            }
        }
        
        public static string PanelOptions_KeyOpt3 {
            get {
                return ResourceManager.GetString("PanelOptions_KeyOpt3", resourceCulture);
            }
        }
        
        public static string PanelOptions_KeyVol {
            get {
                return ResourceManager.GetString("PanelOptions_KeyVol", resourceCulture);
            }
        }
        
        public static string PanelOptions_MaintDate {
            get {
                return ResourceManager.GetString("PanelOptions_MaintDate", resourceCulture);
            }
        }
        
        public static string PanelOptions_Maintenance {
            get {
                return ResourceManager.GetString("PanelOptions_Maintenance", resourceCulture);
            }
        }
        
        public static string PanelOptions_MaintHlp {
            get {
                return ResourceManager.GetString("PanelOptions_MaintHlp", resourceCulture);
            }
        }
        
        public static string PanelOptions_MaintMsg {
            get {
                return ResourceManager.GetString("PanelOptions_MaintMsg", resourceCulture);
            }
        }
        
        public static string PanelOptions_MaintReminder {
            get {
                return ResourceManager.GetString("PanelOptions_MaintReminder", resourceCulture);
            }
        }
        
        public static string PanelOptions_NonLatching1 {
            get {
                return ResourceManager.GetString("PanelOptions_NonLatching1", resourceCulture);
            }
        }
        
        public static string PanelOptions_NonLatching2 {
            get {
                return ResourceManager.GetString("PanelOptions_NonLatching2", resourceCulture);
            }
        }
        
        public static string PanelOptions_OtherOpts {
            get {
                return ResourceManager.GetString("PanelOptions_OtherOpts", resourceCulture);
            }
        }
        
        public static string PanelOptions_PanelName {
            get {
                return ResourceManager.GetString("PanelOptions_PanelName", resourceCulture);
            }
        }
        
        public static string PanelOptions_PanelName1Text {
            get {
                return ResourceManager.GetString("PanelOptions_PanelName1Text", resourceCulture);
            }
        }
        
        public static string PanelOptions_PanelName2Text {
            get {
                return ResourceManager.GetString("PanelOptions_PanelName2Text", resourceCulture);
            }
        }
        
        public static string PanelOptions_PanelNameHlp {
            get {
                return ResourceManager.GetString("PanelOptions_PanelNameHlp", resourceCulture);
            }
        }
        
        public static string PanelOptions_SilBeforeReset {
            get {
                return ResourceManager.GetString("PanelOptions_SilBeforeReset", resourceCulture);
            }
        }
        
        public static string PanelOptions_SilenceOutputs {
            get {
                return ResourceManager.GetString("PanelOptions_SilenceOutputs", resourceCulture);
            }
        }
        
        public static string PanelOptions_SilenceOutputsEnable {
            get {
                return ResourceManager.GetString("PanelOptions_SilenceOutputsEnable", resourceCulture);
            }
        }
        
        public static string PanelOptions_SoundDelay {
            get {
                return ResourceManager.GetString("PanelOptions_SoundDelay", resourceCulture);
            }
        }
        
        public static string PanelOptions_SoundDelay1 {
            get {
                return ResourceManager.GetString("PanelOptions_SoundDelay1", resourceCulture);
            }
        }
        
        public static string PanelOptions_SystemTime {
            get {
                return ResourceManager.GetString("PanelOptions_SystemTime", resourceCulture);
            }
        }
        
        public static string PanelOptions_Time {
            get {
                return ResourceManager.GetString("PanelOptions_Time", resourceCulture);
            }
        }
        
        public static string PanelOptions_TimeZone {
            get {
                return ResourceManager.GetString("PanelOptions_TimeZone", resourceCulture);
            }
        }
        
        public static string PanelOptions_Title {
            get {
                return ResourceManager.GetString("PanelOptions_Title", resourceCulture);
            }
        }
        
        public static string PanelOptions_UpdateComms {
            get {
                return ResourceManager.GetString("PanelOptions_UpdateComms", resourceCulture);
            }
        }
        
        public static string PanelOptions_ZonalOverride {
            get {
                return ResourceManager.GetString("PanelOptions_ZonalOverride", resourceCulture);
            }
        }
        
        public static string PanelTypeSettingsSmartCellCIE {
            get {
                return ResourceManager.GetString("PanelTypeSettingsSmartCellCIE", resourceCulture);
            }
        }
        
        public static string PanelTypeSettingsValueZoneMonitor {
            get {
                return ResourceManager.GetString("PanelTypeSettingsValueZoneMonitor", resourceCulture);
            }
        }
        
        public static string PanelTypeSettingsWirelessZoneMonitor {
            get {
                return ResourceManager.GetString("PanelTypeSettingsWirelessZoneMonitor", resourceCulture);
            }
        }
        
        public static string PanelUserCode_Title {
            get {
                return ResourceManager.GetString("PanelUserCode_Title", resourceCulture);
            }
        }
        
        public static string PanelVersion_Brand {
            get {
                return ResourceManager.GetString("PanelVersion_Brand", resourceCulture);
            }
        }
        
        public static string PanelVersion_Compat {
            get {
                return ResourceManager.GetString("PanelVersion_Compat", resourceCulture);
            }
        }
        
        public static string PanelVersion_Fail {
            get {
                return ResourceManager.GetString("PanelVersion_Fail", resourceCulture);
            }
        }
        
        public static string PanelVersion_Firmware {
            get {
                return ResourceManager.GetString("PanelVersion_Firmware", resourceCulture);
            }
        }
        
        public static string PanelVersion_Header {
            get {
                return ResourceManager.GetString("PanelVersion_Header", resourceCulture);
            }
        }
        
        public static string PanelVersion_Ident {
            get {
                return ResourceManager.GetString("PanelVersion_Ident", resourceCulture);
            }
        }
        
        public static string PanelVersion_Name {
            get {
                return ResourceManager.GetString("PanelVersion_Name", resourceCulture);
            }
        }
        
        public static string PanelVersion_Success {
            get {
                return ResourceManager.GetString("PanelVersion_Success", resourceCulture);
            }
        }
        
        public static string PanelVersion_Type {
            get {
                return ResourceManager.GetString("PanelVersion_Type", resourceCulture);
            }
        }
        
        public static string PanelVersion_Unsupported {
            get {
                return ResourceManager.GetString("PanelVersion_Unsupported", resourceCulture);
            }
        }
        
        public static string PanelZoneTabs_Fire {
            get {
                return ResourceManager.GetString("PanelZoneTabs_Fire", resourceCulture);
            }
        }
        
        public static string PanelZoneTabs_Info {
            get {
                return ResourceManager.GetString("PanelZoneTabs_Info", resourceCulture);
            }
        }
        
        public static string Path_GoodLevel {
            get {
                return ResourceManager.GetString("Path_GoodLevel", resourceCulture);
            }
        }
        
        public static string Path_LowLevel {
            get {
                return ResourceManager.GetString("Path_LowLevel", resourceCulture);
            }
        }
        
        public static string PathEstimateHint {
            get {
                return ResourceManager.GetString("PathEstimateHint", resourceCulture);
            }
        }
        
        public static string PathEstimatorLBSubTitle {
            get {
                return ResourceManager.GetString("PathEstimatorLBSubTitle", resourceCulture);
            }
        }
        
        public static string PathEstimatorSubTitle {
            get {
                return ResourceManager.GetString("PathEstimatorSubTitle", resourceCulture);
            }
        }
        
        public static string PathEstimatorTitle_Distance {
            get {
                return ResourceManager.GetString("PathEstimatorTitle_Distance", resourceCulture);
            }
        }
        
        public static string PathEstimatorTitle_LinkBudget {
            get {
                return ResourceManager.GetString("PathEstimatorTitle_LinkBudget", resourceCulture);
            }
        }
        
        public static string PathEstimatorTitle_PlanView {
            get {
                return ResourceManager.GetString("PathEstimatorTitle_PlanView", resourceCulture);
            }
        }
        
        public static string PathLoss_SwitchView {
            get {
                return ResourceManager.GetString("PathLoss_SwitchView", resourceCulture);
            }
        }
        
        public static string PathLossLinkBudget {
            get {
                return ResourceManager.GetString("PathLossLinkBudget", resourceCulture);
            }
        }
        
        public static string PathLossPathLength {
            get {
                return ResourceManager.GetString("PathLossPathLength", resourceCulture);
            }
        }
        
        public static string PathLossTitle {
            get {
                return ResourceManager.GetString("PathLossTitle", resourceCulture);
            }
        }
        
        public static string PathLossTotalLinkBudget {
            get {
                return ResourceManager.GetString("PathLossTotalLinkBudget", resourceCulture);
            }
        }
        
        public static string PathLossTotalObstruction {
            get {
                return ResourceManager.GetString("PathLossTotalObstruction", resourceCulture);
            }
        }
        
        public static string Pincode_EnterCode {
            get {
                return ResourceManager.GetString("Pincode_EnterCode", resourceCulture);
            }
        }
        
        public static string PinCode_PinCode {
            get {
                return ResourceManager.GetString("PinCode_PinCode", resourceCulture);
            }
        }
        
        public static string PinCode_ToolTip {
            get {
                return ResourceManager.GetString("PinCode_ToolTip", resourceCulture);
            }
        }
        
        public static string PinMode_Advanced {
            get {
                return ResourceManager.GetString("PinMode_Advanced", resourceCulture);
            }
        }
        
        public static string PinMode_Basic {
            get {
                return ResourceManager.GetString("PinMode_Basic", resourceCulture);
            }
        }
        
        public static string PinMode_Description {
            get {
                return ResourceManager.GetString("PinMode_Description", resourceCulture);
            }
        }
        
        public static string PinMode_Heading {
            get {
                return ResourceManager.GetString("PinMode_Heading", resourceCulture);
            }
        }
        
        public static string PinMode_NoMode {
            get {
                return ResourceManager.GetString("PinMode_NoMode", resourceCulture);
            }
        }
        
        public static string PinMode_Setting {
            get {
                return ResourceManager.GetString("PinMode_Setting", resourceCulture);
            }
        }
        
        public static string PinMode_Warning {
            get {
                return ResourceManager.GetString("PinMode_Warning", resourceCulture);
            }
        }
        
        public static string PlanView_AreaHash {
            get {
                return ResourceManager.GetString("PlanView_AreaHash", resourceCulture);
            }
        }
        
        public static string PlanView_FilterControl {
            get {
                return ResourceManager.GetString("PlanView_FilterControl", resourceCulture);
            }
        }
        
        public static string PlanView_FloorControl {
            get {
                return ResourceManager.GetString("PlanView_FloorControl", resourceCulture);
            }
        }
        
        public static string PlanView_Locked {
            get {
                return ResourceManager.GetString("PlanView_Locked", resourceCulture);
            }
        }
        
        public static string PlanView_NavLeft {
            get {
                return ResourceManager.GetString("PlanView_NavLeft", resourceCulture);
            }
        }
        
        public static string PlanView_NavMiddle {
            get {
                return ResourceManager.GetString("PlanView_NavMiddle", resourceCulture);
            }
        }
        
        public static string PlanView_NavRight {
            get {
                return ResourceManager.GetString("PlanView_NavRight", resourceCulture);
            }
        }
        
        public static string PlanView_SetScale {
            get {
                return ResourceManager.GetString("PlanView_SetScale", resourceCulture);
            }
        }
        
        public static string PlanView_ShowAllDevices {
            get {
                return ResourceManager.GetString("PlanView_ShowAllDevices", resourceCulture);
            }
        }
        
        public static string PlanView_ShowHide {
            get {
                return ResourceManager.GetString("PlanView_ShowHide", resourceCulture);
            }
        }
        
        public static string PlanView_ShowHideDevices {
            get {
                return ResourceManager.GetString("PlanView_ShowHideDevices", resourceCulture);
            }
        }
        
        public static string PlanView_UnLocked {
            get {
                return ResourceManager.GetString("PlanView_UnLocked", resourceCulture);
            }
        }
        
        public static string PlanViewDevices_Lock {
            get {
                return ResourceManager.GetString("PlanViewDevices_Lock", resourceCulture);
            }
        }
        
        public static string PlanViewDevices_UnLock {
            get {
                return ResourceManager.GetString("PlanViewDevices_UnLock", resourceCulture);
            }
        }
        
        public static string PlanViewLockedDeviceToolTip_Locked {
            get {
                return ResourceManager.GetString("PlanViewLockedDeviceToolTip_Locked", resourceCulture);
            }
        }
        
        public static string PlanViewLockedDeviceToolTip_Unlocked {
            get {
                return ResourceManager.GetString("PlanViewLockedDeviceToolTip_Unlocked", resourceCulture);
            }
        }
        
        public static string PlanViewLockedImagesToolTip_Locked {
            get {
                return ResourceManager.GetString("PlanViewLockedImagesToolTip_Locked", resourceCulture);
            }
        }
        
        public static string PlanViewLockedImagesToolTip_Unlocked {
            get {
                return ResourceManager.GetString("PlanViewLockedImagesToolTip_Unlocked", resourceCulture);
            }
        }
        
        public static string PlanViewShowHideScale {
            get {
                return ResourceManager.GetString("PlanViewShowHideScale", resourceCulture);
            }
        }
        
        public static string PointDisable_DisableTime {
            get {
                return ResourceManager.GetString("PointDisable_DisableTime", resourceCulture);
            }
        }
        
        public static string PointDisable_TimeSpan {
            get {
                return ResourceManager.GetString("PointDisable_TimeSpan", resourceCulture);
            }
        }
        
        public static string Popup_Copy {
            get {
                return ResourceManager.GetString("Popup_Copy", resourceCulture);
            }
        }
        
        public static string Popup_Cut {
            get {
                return ResourceManager.GetString("Popup_Cut", resourceCulture);
            }
        }
        
        public static string Popup_Paste {
            get {
                return ResourceManager.GetString("Popup_Paste", resourceCulture);
            }
        }
        
        public static string Popup_Undo {
            get {
                return ResourceManager.GetString("Popup_Undo", resourceCulture);
            }
        }
        
        public static string ProgressBar_Activate {
            get {
                return ResourceManager.GetString("ProgressBar_Activate", resourceCulture);
            }
        }
        
        public static string ProgressBar_Activating {
            get {
                return ResourceManager.GetString("ProgressBar_Activating", resourceCulture);
            }
        }
        
        public static string ProgressBar_BackupPaths {
            get {
                return ResourceManager.GetString("ProgressBar_BackupPaths", resourceCulture);
            }
        }
        
        public static string ProgressBar_BackupPaths1 {
            get {
                return ResourceManager.GetString("ProgressBar_BackupPaths1", resourceCulture);
            }
        }
        
        public static string ProgressBar_BackupPaths2 {
            get {
                return ResourceManager.GetString("ProgressBar_BackupPaths2", resourceCulture);
            }
        }
        
        public static string ProgressBar_Completing {
            get {
                return ResourceManager.GetString("ProgressBar_Completing", resourceCulture);
            }
        }
        
        public static string ProgressBar_Download {
            get {
                return ResourceManager.GetString("ProgressBar_Download", resourceCulture);
            }
        }
        
        public static string ProgressBar_EventLog {
            get {
                return ResourceManager.GetString("ProgressBar_EventLog", resourceCulture);
            }
        }
        
        public static string ProgressBar_Export {
            get {
                return ResourceManager.GetString("ProgressBar_Export", resourceCulture);
            }
        }
        
        public static string ProgressBar_Header {
            get {
                return ResourceManager.GetString("ProgressBar_Header", resourceCulture);
            }
        }
        
        public static string ProgressBar_PrepareWrite {
            get {
                return ResourceManager.GetString("ProgressBar_PrepareWrite", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text1 {
            get {
                return ResourceManager.GetString("ProgressBar_Text1", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text2 {
            get {
                return ResourceManager.GetString("ProgressBar_Text2", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text3 {
            get {
                return ResourceManager.GetString("ProgressBar_Text3", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text4 {
            get {
                return ResourceManager.GetString("ProgressBar_Text4", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text4a {
            get {
                return ResourceManager.GetString("ProgressBar_Text4a", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text5 {
            get {
                return ResourceManager.GetString("ProgressBar_Text5", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text6 {
            get {
                return ResourceManager.GetString("ProgressBar_Text6", resourceCulture);
            }
        }
        
        public static string ProgressBar_Text7 {
            get {
                return ResourceManager.GetString("ProgressBar_Text7", resourceCulture);
            }
        }
        
        public static string ProgressBar_Upload {
            get {
                return ResourceManager.GetString("ProgressBar_Upload", resourceCulture);
            }
        }
        
        public static string ProgressBar_Waiting {
            get {
                return ResourceManager.GetString("ProgressBar_Waiting", resourceCulture);
            }
        }
        
        public static string Project_Name {
            get {
                return ResourceManager.GetString("Project_Name", resourceCulture);
            }
        }
        
        public static string Remove_Button_Text {
            get {
                return ResourceManager.GetString("Remove_Button_Text", resourceCulture);
            }
        }
        
        public static string RescanButton_Text {
            get {
                return ResourceManager.GetString("RescanButton_Text", resourceCulture);
            }
        }
        
        public static string RIM_ByAddresses {
            get {
                return ResourceManager.GetString("RIM_ByAddresses", resourceCulture);
            }
        }
        
        public static string RIM_ByZones {
            get {
                return ResourceManager.GetString("RIM_ByZones", resourceCulture);
            }
        }
        
        public static string RIM_LEDOperation {
            get {
                return ResourceManager.GetString("RIM_LEDOperation", resourceCulture);
            }
        }
        
        public static string RIM_Multi {
            get {
                return ResourceManager.GetString("RIM_Multi", resourceCulture);
            }
        }
        
        public static string RIM_None {
            get {
                return ResourceManager.GetString("RIM_None", resourceCulture);
            }
        }
        
        public static string RIM_Off {
            get {
                return ResourceManager.GetString("RIM_Off", resourceCulture);
            }
        }
        
        public static string SaveConfigAs {
            get {
                return ResourceManager.GetString("SaveConfigAs", resourceCulture);
            }
        }
        
        public static string SaveFile_BOMReport {
            get {
                return ResourceManager.GetString("SaveFile_BOMReport", resourceCulture);
            }
        }
        
        public static string SaveFile_EventLog {
            get {
                return ResourceManager.GetString("SaveFile_EventLog", resourceCulture);
            }
        }
        
        public static string SaveFile_SignalStrength {
            get {
                return ResourceManager.GetString("SaveFile_SignalStrength", resourceCulture);
            }
        }
        
        public static string SaveFile_StatusLog {
            get {
                return ResourceManager.GetString("SaveFile_StatusLog", resourceCulture);
            }
        }
        
        public static string SaveFile_Title {
            get {
                return ResourceManager.GetString("SaveFile_Title", resourceCulture);
            }
        }
        
        public static string SaveProjectSelect {
            get {
                return ResourceManager.GetString("SaveProjectSelect", resourceCulture);
            }
        }
        
        public static string ScaleToolTip_Left {
            get {
                return ResourceManager.GetString("ScaleToolTip_Left", resourceCulture);
            }
        }
        
        public static string ScaleToolTip_Right {
            get {
                return ResourceManager.GetString("ScaleToolTip_Right", resourceCulture);
            }
        }
        
        public static string ScaleToolTip_Scale {
            get {
                return ResourceManager.GetString("ScaleToolTip_Scale", resourceCulture);
            }
        }
        
        public static string SearchConnections {
            get {
                return ResourceManager.GetString("SearchConnections", resourceCulture);
            }
        }
        
        public static string SearchMessage {
            get {
                return ResourceManager.GetString("SearchMessage", resourceCulture);
            }
        }
        
        public static string SelectButton_Text {
            get {
                return ResourceManager.GetString("SelectButton_Text", resourceCulture);
            }
        }
        
        public static string SelectTone {
            get {
                return ResourceManager.GetString("SelectTone", resourceCulture);
            }
        }
        
        public static string Server_Connect_Error {
            get {
                return ResourceManager.GetString("Server_Connect_Error", resourceCulture);
            }
        }
        
        public static string Shutdown_Command {
            get {
                return ResourceManager.GetString("Shutdown_Command", resourceCulture);
            }
        }
        
        public static string Shutdown_Warning {
            get {
                return ResourceManager.GetString("Shutdown_Warning", resourceCulture);
            }
        }
        
        public static string Shutdown_Warning_2 {
            get {
                return ResourceManager.GetString("Shutdown_Warning_2", resourceCulture);
            }
        }
        
        public static string SignalFar {
            get {
                return ResourceManager.GetString("SignalFar", resourceCulture);
            }
        }
        
        public static string SignalMaxFar {
            get {
                return ResourceManager.GetString("SignalMaxFar", resourceCulture);
            }
        }
        
        public static string SignalMaxNear {
            get {
                return ResourceManager.GetString("SignalMaxNear", resourceCulture);
            }
        }
    }
}
