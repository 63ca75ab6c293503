using System;

namespace QuadeTo
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Media;
    using System.Windows.Threading;
    using QuadeTo.UIComponents;
    using QuadeTo.UIComponents.WPF;
    using Point = System.Windows.Point;
 
   
    public partial class ViewEditCIE2 : TELLERAWorkArea, IDisposable
    {
        // Panel settings tab
        internal TabControl CIEEditTabControl = new TabControl();
        internal TabItem PanelSettingsTab = new TabItem();
        internal Label label10 = new Label();
        internal Image DeviceImage = new Image();
        internal TELLERA_UI_IdentStruct DevIdentEditor = new TELLERA_UI_IdentStruct();
        internal RoundButton IdentHelpButton = new RoundButton();
        internal ComboBox SoftwarePackageSelector = new ComboBox();
        internal GroupBox FirmwareVersionGroup = new GroupBox();
        internal ComboBox PanelFirmwareCB = new ComboBox();
        internal TELLERA_UI_LCDscreen LCD1WorkArea = new TELLERA_UI_LCDscreen();
        internal GroupBox HardwareSettings = new GroupBox();
        internal ComboBox Voltage_Setting = new ComboBox();
        internal ComboBox Fascia_Language = new ComboBox();
        internal ComboBox Product_Code = new ComboBox();
        internal ComboBox Comms_Card = new ComboBox();
        internal Label label2 = new Label();
        internal Label label3 = new Label();
        internal Label label4 = new Label();
        internal Label Label5 = new Label();
        internal GroupBox UserNotesGroup = new GroupBox();
        internal TextBox UserNotesBox = new TextBox();
        internal Label DeviceTypeText = new Label();
        internal Image IdentHelpImage = new Image();
        internal TextBlock IdentHelpText = new TextBlock();
        internal GroupBox DeviceNotesGroup = new GroupBox();
        internal Button timestamp = new Button();
        internal TextBox DeviceNotesBox = new TextBox();

        // Zone monitor tab
        internal TabItem ZoneMonitorTab = new TabItem();
        internal TextBox ZMSystemTime = new TextBox();
        internal DatePicker ZMSystemDate = new DatePicker();
        internal ComboBox ZMSysTimeDateFormat = new ComboBox();
        internal CheckBox ZMUpdateViaCommsModule = new CheckBox();
        internal TELLERA_UI_TimeZone ZMTimeZoneControl = new TELLERA_UI_TimeZone();
        internal CheckBox ZMMaintenanceReminder = new CheckBox();
        internal Label ZMMaintenanceMessageDateLabel = new Label();
        internal DatePicker ZMMaintenanceDate = new DatePicker();
        internal Label ZMMaintenanceMessageLabel = new Label();
        internal TELLERA_UI_LCDscreen ZMLCD3WorkArea = new TELLERA_UI_LCDscreen();
        internal Label ZMMaintenanceHint = new Label();
        internal ComboBox ZMFunctionButton1 = new ComboBox();
        internal Image ZMEN54_Exclaim5 = new Image();
        internal ComboBox ZMFunctionButton2 = new ComboBox();
        internal Image ZMEN54_Exclaim6 = new Image();
        internal CheckBox ZMPanelBuzzer_Alarm = new CheckBox();
        internal Image ZMEN54_Exclaim2 = new Image();
        internal CheckBox ZMPanelBuzzer_Fault = new CheckBox();
        internal Image ZMEN54_Exclaim3 = new Image();
        internal ComboBox ZMKeypad = new ComboBox();
        internal RadioButton ZMConventionalButton = new RadioButton();
        internal RadioButton ZMAddressableButton = new RadioButton();
        internal ComboBox cb_DefaultTone = new ComboBox();
        internal TELLERAButton DefaultPlayButton = new TELLERAButton();
        internal RadioButton rb_ZMDuration30Mins = new RadioButton();
        internal RadioButton rb_ZMDurationContinuous = new RadioButton();
        internal RadioButton rb_ZMActivationPanel = new RadioButton();
        internal RadioButton rb_ZMActivationImmediate = new RadioButton();
        internal RadioButton rb_ZMSounderOffReset = new RadioButton();
        internal RadioButton rb_ZMSounderOffFire = new RadioButton();
        internal TELLERA_UI_ZoneMonPulseDuration ZMFireRelayPD = new TELLERA_UI_ZoneMonPulseDuration();
        internal TELLERA_UI_ZoneMonPulseDuration ZMFaultRelayPD = new TELLERA_UI_ZoneMonPulseDuration();
        internal CheckBox cb_ZMDeviceHealthyLED = new CheckBox();
        internal RadioButton ZMPanelLEDOff = new RadioButton();
        internal RadioButton ZMPanelLEDOn = new RadioButton();

        // Panel options tab
        internal TabItem PanelOptionsTab = new TabItem();
        internal Label label8 = new Label();
        internal GroupBox SystemTimeGroup = new GroupBox();
        internal TextBox SystemTime = new TextBox();
        internal DatePicker SystemDate = new DatePicker();
        internal ComboBox SysTimeDateFormat = new ComboBox();
        internal TELLERA_UI_TimeZone TimeZoneControl = new TELLERA_UI_TimeZone();
        internal CheckBox UpdateViaCommsModule = new CheckBox();
        internal GroupBox SmartDoorOptions = new GroupBox();
        internal Label lbl_SDIndiv = new Label();
        internal CheckBox cb_ReleaseRequired = new CheckBox();
        internal TELLERA_UI_DaySelector DayOfWeekSelector = new TELLERA_UI_DaySelector();
        internal Label lbl_SDTime = new Label();
        internal TELLERA_UI_TimeBox SmartDoorReleaseTime = new TELLERA_UI_TimeBox();
        internal Label lbl_PlungeRel = new Label();
        internal CheckBox cb_AllRelease = new CheckBox();
        internal GroupBox MaintenanceGroup = new GroupBox();
        internal CheckBox MaintenanceReminder = new CheckBox();
        internal Label MaintenanceMessageDateLabel = new Label();
        internal DatePicker MaintenanceDate = new DatePicker();
        internal Label MaintenanceMessageLabel = new Label();
        internal TELLERA_UI_LCDscreen LCD3WorkArea = new TELLERA_UI_LCDscreen();
        internal Label MaintenanceHint = new Label();
        internal GroupBox ControlButtonGroup = new GroupBox();
        internal CheckBox ButtonSilenceBeforeReset = new CheckBox();
        internal ComboBox FunctionButton1 = new ComboBox();
        internal Image EN54_Exclaim5 = new Image();
        internal ComboBox FunctionButton2 = new ComboBox();
        internal Image EN54_Exclaim6 = new Image();
        internal StackPanel SingleFireTimerPanel = new StackPanel();
        internal CheckBox PanelBuzzer_Alarm = new CheckBox();
        internal Image EN54_Exclaim2 = new Image();
        internal CheckBox PanelBuzzer_Fault = new CheckBox();
        internal Image EN54_Exclaim3 = new Image();
        internal CheckBox PanelBuzzer_Information_Alerts = new CheckBox();
        internal CheckBox PanelBuzzer_Information_Faults = new CheckBox();
        internal ComboBox Keypad = new ComboBox();
        internal DelayTimerControl2 FireOutputDelayTime = new DelayTimerControl2();
        internal CheckBox DelayFireRelay = new CheckBox();
        internal CheckBox DelayGlobalSoundAndOutput = new CheckBox();
        internal CheckBox DelayFaultRelay = new CheckBox();
        internal DelayTimerControl2 FaultOutputDelayTime = new DelayTimerControl2();
        internal CheckBox SilenceDelay = new CheckBox();
        internal DelayTimerControl2 DelayToSilenceTime = new DelayTimerControl2();
        internal Image EN54_Exclaim7 = new Image();
        /// <summary>
        /// This is a second set of the buzzer and delay controls, with suffix 1, plus
        /// FireOutput2ndDelayTime. Its handlers are the same ones wired to SingleFireTimerPanel's
        /// controls.
        /// </summary>
        internal StackPanel DualFireTimerPanel = new StackPanel();
        internal CheckBox PanelBuzzer_Alarm1 = new CheckBox();
        internal Image EN54_Exclaim2_1 = new Image();
        internal CheckBox PanelBuzzer_Fault1 = new CheckBox();
        internal Image EN54_Exclaim3_1 = new Image();
        internal CheckBox PanelBuzzer_Information_Alerts1 = new CheckBox();
        internal CheckBox PanelBuzzer_Information_Faults1 = new CheckBox();
        internal ComboBox Keypad1 = new ComboBox();
        internal DelayTimerControl2 FireOutputDelayTime1 = new DelayTimerControl2();
        internal DelayTimerControl2 FireOutput2ndDelayTime = new DelayTimerControl2();
        internal CheckBox DelayFireRelay1 = new CheckBox();
        internal CheckBox DelayGlobalSoundAndOutput1 = new CheckBox();
        internal CheckBox DelayFaultRelay1 = new CheckBox();
        internal DelayTimerControl2 FaultOutputDelayTime1 = new DelayTimerControl2();
        internal CheckBox SilenceDelay1 = new CheckBox();
        internal DelayTimerControl2 DelayToSilenceTime1 = new DelayTimerControl2();
        internal Image EN54_Exclaim7_1 = new Image();
        internal Label PWI_1_label = new Label();
        internal StackPanel Input1Settings = new StackPanel();
        internal GroupBox groupBox1 = new GroupBox();
        internal RadioButton rb_Input1_1 = new RadioButton();
        internal RadioButton rb_Input1_2 = new RadioButton();
        internal StackPanel DoorReleaseCB1 = new StackPanel();
        internal Label rb_Input1_3_Label = new Label();
        internal RadioButton rb_Input1_3 = new RadioButton();
        internal StackPanel SoundersOnlyCB1 = new StackPanel();
        internal Label rb_Input1_4_Label = new Label();
        internal RadioButton rb_Input1_4 = new RadioButton();
        internal Label label6 = new Label();
        internal TELLERA_UI_LCDscreen LCD5WorkArea = new TELLERA_UI_LCDscreen();
        internal Label Input1ZoneLabel = new Label();
        internal TELLERA_UI_Zone cb_PanelIOZone1 = new TELLERA_UI_Zone();
        internal StackPanel NonLatchingInput1 = new StackPanel();
        internal CheckBox NLcbInput1 = new CheckBox();
        internal Image EN54_Exclaim3_2 = new Image();
        internal Separator separator1 = new Separator();
        internal Label PWI_2_label = new Label();
        internal StackPanel Input2Settings = new StackPanel();
        internal GroupBox groupBox2 = new GroupBox();
        internal RadioButton rb_Input2_1 = new RadioButton();
        internal RadioButton rb_Input2_2 = new RadioButton();
        internal StackPanel DoorReleaseCB2 = new StackPanel();
        internal Label rb_Input2_3_Label = new Label();
        internal RadioButton rb_Input2_3 = new RadioButton();
        internal StackPanel SoundersOnlyCB2 = new StackPanel();
        internal Label rb_Input2_4_Label = new Label();
        internal RadioButton rb_Input2_4 = new RadioButton();
        internal Label label5 = new Label();
        internal TELLERA_UI_LCDscreen LCD6WorkArea = new TELLERA_UI_LCDscreen();
        internal Label Input2ZoneLabel = new Label();
        internal TELLERA_UI_Zone cb_PanelIOZone2 = new TELLERA_UI_Zone();
        internal StackPanel NonLatchingInput2 = new StackPanel();
        internal CheckBox NLcbInput2 = new CheckBox();
        internal Image EN54_Exclaim3_3 = new Image();
        internal CheckBox EnergySaveMode = new CheckBox();
        internal CheckBox FaultsLatching = new CheckBox();
        internal CheckBox ZonalOverride = new CheckBox();
        internal Image EN54_Exclaim8 = new Image();
        internal TELLERA_UI_LCDscreen LCD2WorkArea = new TELLERA_UI_LCDscreen();
        internal Label label7 = new Label();
        internal Image EnergyImage = new Image();

        // System options tab
        internal TabItem SystemOptionsTab = new TabItem();
        internal Label label9 = new Label();
        internal ComboBox cb_FireTone = new ComboBox();
        internal ComboBox cb_InformationTone = new ComboBox();
        internal Label TwoStageLabel = new Label();
        internal ComboBox cb_AlertTone = new ComboBox();
        internal Button ShowAllButton = new Button();
        internal TELLERAButton FirePlayButton = new TELLERAButton();
        internal TELLERAButton AlertPlayButton = new TELLERAButton();
        internal TELLERAButton InfoPlayButton = new TELLERAButton();
        internal GroupBox groupBox3 = new GroupBox();
        internal RadioButton rb_GlobalSounder = new RadioButton();
        internal RadioButton rb_ZonalSounder = new RadioButton();
        internal RadioButton rb_TwoStageSounder = new RadioButton();
        internal CheckBox cb_CallpointOverride = new CheckBox();
        internal Image EN54_Exclaim4 = new Image();
        internal CheckBox cb_ResoundNewFireSame = new CheckBox();
        internal Image EN54_Exclaim14 = new Image();
        internal Label lab_ResoundNewFireOther = new Label();
        internal CheckBox cb_ResoundNewFireOther = new CheckBox();
        internal Image EN54_Exclaim15 = new Image();
        internal GroupBox groupBox4 = new GroupBox();
        internal RadioButton rb_CoincidenceOff = new RadioButton();
        internal Label lbl_GlobalAnyTwo = new Label();
        internal RadioButton rb_CoincidenceAnyTwo = new RadioButton();
        internal RadioButton rb_CoincidenceSameZone = new RadioButton();
        internal Image EN54_Exclaim16 = new Image();
        internal RadioButton rb_Duration30Mins = new RadioButton();
        internal RadioButton rb_DurationContinuous = new RadioButton();
        internal CheckBox cb_DeviceHealthyLED = new CheckBox();

        // Wireless channels tab
        internal TabItem WirelessChannelsTab = new TabItem();
        internal Label label19 = new Label();
        internal Label Channel1alabel = new Label();
        internal Label Channel2alabel = new Label();
        internal Label Channel3alabel = new Label();
        internal Label Channel4alabel = new Label();
        internal Label Channel5alabel = new Label();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelA1 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelA2 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelA3 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelA4 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelA5 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelM1 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelM2 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelM3 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelM4 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelM5 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelS1 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelS2 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelS3 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelS4 = new TELLERA_UI_RadioChannel();
        internal TELLERA_UI_RadioChannel TELLERA_UI_RadioChannelS5 = new TELLERA_UI_RadioChannel();
        /// <summary>
        /// The four channel-selection radio buttons share one Click handler, which tells them apart
        /// by sender. Click does not fire when their IsChecked is set from code.
        /// </summary>
        internal RadioButton rbChannels0 = new RadioButton();
        internal RadioButton rbChannels1 = new RadioButton();
        internal RadioButton rbChannels2 = new RadioButton();
        internal RadioButton rbChannels3 = new RadioButton();
        internal Label Channel1label = new Label();
        internal Label Channel2label = new Label();
        internal Label Channel3label = new Label();
        internal Label Channel4label = new Label();
        internal Label Channel5label = new Label();
        internal TextBlock textBlock1 = new TextBlock();
        internal TextBox ChannelInUse1 = new TextBox();
        internal TextBox ChannelInUse2 = new TextBox();
        internal TextBox ChannelInUse3 = new TextBox();
        internal TextBox ChannelInUse4 = new TextBox();
        internal TextBox ChannelInUse5 = new TextBox();

        // Zone, account and user tabs
        internal TabItem ZoneOptionsTab = new TabItem();
        internal ZoneEditorControl TheZoneEditorControl = new ZoneEditorControl();
        internal TabItem AccountSettingsTab = new TabItem();
        internal AccountSettingsControl TheAccountSettingsControl = new AccountSettingsControl();
        internal TabItem UserManagementTab = new TabItem();
        internal UserManagementControl TheUserManagementControl = new UserManagementControl();

        // Communications tab
        internal TabItem CommunicationsTab = new TabItem();
        internal Label label18 = new Label();
        internal GroupBox ServicesGroup = new GroupBox();
        internal RadioButton ServiceNotUsed = new RadioButton();
        internal RadioButton ServiceInternal = new RadioButton();
        internal RadioButton ServiceExternal = new RadioButton();
        internal GroupBox StatisticsGroup = new GroupBox();
        internal RadioButton StatisticsNotUsed = new RadioButton();
        internal RadioButton StatisticsInternal = new RadioButton();
        internal RadioButton StatisticsExternal = new RadioButton();
        internal GroupBox RemoteConfigGroup = new GroupBox();
        internal RadioButton RemoteNotUsed = new RadioButton();
        internal RadioButton RemoteInternal = new RadioButton();
        internal GroupBox ARCGroup = new GroupBox();
        internal RadioButton ARCNotUsed = new RadioButton();
        internal RadioButton ARCInternal = new RadioButton();
        internal RadioButton ARCExternal = new RadioButton();
        internal RadioButton ARCExternalHW = new RadioButton();
        internal GroupBox gbARCConfig = new GroupBox();
        internal RowDefinition Row5 = new RowDefinition();
        internal RowDefinition Row6 = new RowDefinition();
        internal RowDefinition Row7 = new RowDefinition();
        internal RowDefinition Row8 = new RowDefinition();
        internal Label FireFaultLabel = new Label();
        internal Label EventReportLabel = new Label();
        internal Label IntoAlarmLabel = new Label();
        internal Label IntoFaultLabel = new Label();
        internal ComboBox SiteSelector = new ComboBox();
        internal ComboBox OtherSelector = new ComboBox();
        internal TextBox SiteSelectorNotUsed = new TextBox();
        internal TextBox OtherSelectorNotUsed = new TextBox();
        internal RadioButton FireFaultReporting = new RadioButton();
        internal RadioButton EventReporting = new RadioButton();
        internal CheckBox EditSIAFormat = new CheckBox();
        internal Image EN54_Exclaim8_1 = new Image();
        internal Button TestDefault = new Button();
        internal TextBox AlarmStringBox = new TextBox();
        internal Button TestAlarm = new Button();
        internal TextBox FaultStringBox = new TextBox();
        internal Button TestFault = new Button();
        internal Image RestoreDefaults = new Image();
        internal GroupBox ExternalRoutingGroup = new GroupBox();
        internal GroupBox PanelOptions_Input1Comms = new GroupBox();
        internal ComboBox FireRoutingOutputSelector = new ComboBox();
        internal ComboBox FireRoutingInputSelector = new ComboBox();
        internal ComboBox FireRoutingInvertSelector = new ComboBox();
        internal Separator separator2 = new Separator();
        internal ComboBox FireAckInputSelector = new ComboBox();
        internal ComboBox FireAckInvertSelector = new ComboBox();
        internal GroupBox groupBox21 = new GroupBox();
        internal ComboBox FaultRoutingOutputSelector = new ComboBox();
        internal ComboBox FaultRoutingInputSelector = new ComboBox();
        internal ComboBox FaultRoutingInvertSelector = new ComboBox();

        /// <summary>
        /// This attaches handlers to whatever control instances the fields hold at the moment it
        /// runs. Each += adds another subscription, so calling it twice would fire every handler
        /// twice per event. Call it once per instance, and only after every field holds its final
        /// control, because reassigning a field later leaves the handler on the old object.
        /// </summary>
        private void ConnectNamedElementEvents()
        {
            // Panel settings tab
            CIEEditTabControl.SelectionChanged += CIEEditTabControl_SelectionChanged;
            // Preview events tunnel from the root down, so this runs before any control inside the
            // tab control receives the mouse-up.
            CIEEditTabControl.PreviewMouseUp += CIEEditTabControl_PreviewMouseUp;
            SoftwarePackageSelector.SelectionChanged += SoftwarePackage_SelectionChanged;
            timestamp.Click += timestamp_Click;

            // Zone monitor tab
            ZMSystemTime.GotKeyboardFocus += SystemTime_GotKeyboardFocus;
            ZMSystemTime.LostKeyboardFocus += SystemTime_LostKeyboardFocus;
            ZMSystemTime.KeyDown += SystemTime_KeyDown;
            // Both LostKeyboardFocus and LostFocus are subscribed. One focus change away from the
            // box can raise both, so the pair of handlers may run back to back for a single edit.
            ZMSystemTime.LostFocus += SystemTime_LostFocus;
            ZMSystemDate.LostKeyboardFocus += SystemDate_LostKeyboardFocus;
            ZMSystemDate.GotKeyboardFocus += SystemDate_GotKeyboardFocus;
            ZMSystemDate.SelectedDateChanged += SystemDate_SelectedDateChanged;
            ZMUpdateViaCommsModule.Checked += UpdateViaCommsModule_Checked;
            ZMUpdateViaCommsModule.Unchecked += UpdateViaCommsModule_Unchecked;
            // Checked and Unchecked go to one handler, so it has to read IsChecked to learn the
            // new state. Both events also fire when code sets IsChecked, unlike the Click handlers
            // used for most radio buttons here.
            ZMMaintenanceReminder.Checked += MaintenanceReminder_Changed;
            ZMMaintenanceReminder.Unchecked += MaintenanceReminder_Changed;
            ZMMaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;
            ZMPanelBuzzer_Alarm.Checked += ZMPanelBuzzer_Alarm_Changed;
            ZMPanelBuzzer_Alarm.Unchecked += ZMPanelBuzzer_Alarm_Changed;
            ZMEN54_Exclaim2.MouseLeave += EN54_Exclaim_MouseLeave;
            ZMPanelBuzzer_Fault.Checked += ZMPanelBuzzer_Fault_Changed;
            ZMPanelBuzzer_Fault.Unchecked += ZMPanelBuzzer_Fault_Changed;
            ZMEN54_Exclaim3.MouseLeave += EN54_Exclaim_MouseLeave;
            // Click fires on user action, not when IsChecked is set from code, so filling these
            // buttons from stored settings does not run this handler. Both host panel buttons
            // share it and are told apart by sender.
            ZMConventionalButton.Click += ZMHostPanelButton_Click;
            ZMAddressableButton.Click += ZMHostPanelButton_Click;
            // These are shared with rb_Duration30Mins and rb_DurationContinuous on the system
            // options tab, so SounderDuration_Click serves both tabs.
            rb_ZMDuration30Mins.Click += SounderDuration_Click;
            rb_ZMDurationContinuous.Click += SounderDuration_Click;
            rb_ZMActivationPanel.Click += SounderActivation_Click;
            rb_ZMActivationImmediate.Click += SounderActivation_Click;
            // The two sounder-off buttons share SounderActivation_Click with the two activation
            // buttons. All four reach the same handler and are told apart only by sender.
            rb_ZMSounderOffReset.Click += SounderActivation_Click;
            rb_ZMSounderOffFire.Click += SounderActivation_Click;
            cb_ZMDeviceHealthyLED.Click += DeviceHealthyLED_Click;
            // Off and On both route to ZMOffButton_Click, so the handler has to check which one
            // raised the event.
            ZMPanelLEDOff.Click += ZMOffButton_Click;
            ZMPanelLEDOn.Click += ZMOffButton_Click;

            // Panel options tab
            SystemTime.GotKeyboardFocus += SystemTime_GotKeyboardFocus;
            SystemTime.LostKeyboardFocus += SystemTime_LostKeyboardFocus;
            SystemTime.KeyDown += SystemTime_KeyDown;
            SystemTime.LostFocus += SystemTime_LostFocus;
            SystemDate.LostKeyboardFocus += SystemDate_LostKeyboardFocus;
            SystemDate.GotKeyboardFocus += SystemDate_GotKeyboardFocus;
            SystemDate.SelectedDateChanged += SystemDate_SelectedDateChanged;
            UpdateViaCommsModule.Checked += UpdateViaCommsModule_Checked;
            UpdateViaCommsModule.Unchecked += UpdateViaCommsModule_Unchecked;
            cb_ReleaseRequired.Click += SmartDoor_Option_Click;
            cb_AllRelease.Click += SmartDoor_Option_Click;
            MaintenanceReminder.Checked += MaintenanceReminder_Changed;
            MaintenanceReminder.Unchecked += MaintenanceReminder_Changed;
            MaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;
            // Every EN54_Exclaim image on every tab subscribes the same MouseLeave handler, and
            // MouseLeave is the only event subscribed for them here.
            EN54_Exclaim5.MouseLeave += EN54_Exclaim_MouseLeave;
            EN54_Exclaim6.MouseLeave += EN54_Exclaim_MouseLeave;
            PanelBuzzer_Alarm.Checked += PanelBuzzer_Alarm_Changed;
            PanelBuzzer_Alarm.Unchecked += PanelBuzzer_Alarm_Changed;
            EN54_Exclaim2.MouseLeave += EN54_Exclaim_MouseLeave;
            PanelBuzzer_Fault.Checked += PanelBuzzer_Fault_Changed;
            PanelBuzzer_Fault.Unchecked += PanelBuzzer_Fault_Changed;
            EN54_Exclaim3.MouseLeave += EN54_Exclaim_MouseLeave;
            PanelBuzzer_Information_Alerts.Checked += PanelBuzzer_Information_Alerts_Changed;
            PanelBuzzer_Information_Alerts.Unchecked += PanelBuzzer_Information_Alerts_Changed;
            PanelBuzzer_Information_Faults.Checked += PanelBuzzer_Information_Faults_Changed;
            PanelBuzzer_Information_Faults.Unchecked += PanelBuzzer_Information_Faults_Changed;
            EN54_Exclaim7.MouseLeave += EN54_Exclaim_MouseLeave;
            // The dual-timer copies, with suffix 1, share handlers with the single-timer copies
            // above. A change in either panel runs the same code.
            PanelBuzzer_Alarm1.Checked += PanelBuzzer_Alarm_Changed;
            PanelBuzzer_Alarm1.Unchecked += PanelBuzzer_Alarm_Changed;
            EN54_Exclaim2_1.MouseLeave += EN54_Exclaim_MouseLeave;
            PanelBuzzer_Fault1.Checked += PanelBuzzer_Fault_Changed;
            PanelBuzzer_Fault1.Unchecked += PanelBuzzer_Fault_Changed;
            EN54_Exclaim3_1.MouseLeave += EN54_Exclaim_MouseLeave;
            PanelBuzzer_Information_Alerts1.Checked += PanelBuzzer_Information_Alerts_Changed;
            PanelBuzzer_Information_Alerts1.Unchecked += PanelBuzzer_Information_Alerts_Changed;
            PanelBuzzer_Information_Faults1.Checked += PanelBuzzer_Information_Faults_Changed;
            PanelBuzzer_Information_Faults1.Unchecked += PanelBuzzer_Information_Faults_Changed;
            EN54_Exclaim7_1.MouseLeave += EN54_Exclaim_MouseLeave;
            rb_Input1_1.Click += rb_Input_Click;
            rb_Input1_2.Click += rb_Input_Click;
            rb_Input1_3.Click += rb_Input_Click;
            rb_Input1_4.Click += rb_Input_Click;
            // This is wired to Click despite the handler's name. It runs on every user toggle in
            // both directions and does not run when IsChecked is set from code.
            NLcbInput1.Click += NL_CheckBox_Checked;
            EN54_Exclaim3_2.MouseLeave += EN54_Exclaim_MouseLeave;
            rb_Input2_1.Click += rb_Input_Click;
            rb_Input2_2.Click += rb_Input_Click;
            rb_Input2_3.Click += rb_Input_Click;
            rb_Input2_4.Click += rb_Input_Click;
            NLcbInput2.Click += NL_CheckBox_Checked;
            EN54_Exclaim3_3.MouseLeave += EN54_Exclaim_MouseLeave;
            EnergySaveMode.Checked += EnergySaveMode_Changed;
            EnergySaveMode.Unchecked += EnergySaveMode_Changed;
            FaultsLatching.Checked += FaultsLatching_Changed;
            FaultsLatching.Unchecked += FaultsLatching_Changed;
            ZonalOverride.Checked += ZoneOverride_Changed;
            ZonalOverride.Unchecked += ZoneOverride_Changed;
            EN54_Exclaim8.MouseLeave += EN54_Exclaim_MouseLeave;

            // System options tab
            ShowAllButton.Click += Show_All_Button_Click;
            rb_GlobalSounder.Click += SounderOperation_Click;
            rb_ZonalSounder.Click += SounderOperation_Click;
            rb_TwoStageSounder.Click += SounderOperation_Click;
            cb_CallpointOverride.Click += cb_CallpointOverride_Click;
            EN54_Exclaim4.MouseLeave += EN54_Exclaim_MouseLeave;
            cb_ResoundNewFireSame.Click += cb_ResoundNewFireSame_Click;
            EN54_Exclaim14.MouseLeave += EN54_Exclaim_MouseLeave;
            cb_ResoundNewFireOther.Click += cb_ResoundNewFireOther_Click;
            EN54_Exclaim15.MouseLeave += EN54_Exclaim_MouseLeave;
            rb_CoincidenceOff.Click += Coincidence_Click;
            rb_CoincidenceAnyTwo.Click += Coincidence_Click;
            rb_CoincidenceSameZone.Click += Coincidence_Click;
            EN54_Exclaim16.MouseLeave += EN54_Exclaim_MouseLeave;
            rb_Duration30Mins.Click += SounderDuration_Click;
            rb_DurationContinuous.Click += SounderDuration_Click;
            cb_DeviceHealthyLED.Click += DeviceHealthyLED_Click;

            // Wireless channels tab
            rbChannels0.Click += ChannelSelectMethodClick;
            rbChannels1.Click += ChannelSelectMethodClick;
            rbChannels2.Click += ChannelSelectMethodClick;
            rbChannels3.Click += ChannelSelectMethodClick;

            // Communications tab
            ServiceNotUsed.Checked += Services_Checked;
            ServiceInternal.Checked += Services_Checked;
            ServiceExternal.Checked += Services_Checked;
            StatisticsNotUsed.Checked += Statistics_Checked;
            StatisticsInternal.Checked += Statistics_Checked;
            StatisticsExternal.Checked += Statistics_Checked;
            RemoteNotUsed.Checked += RemoteConf_Checked;
            RemoteInternal.Checked += RemoteConf_Checked;
            ARCNotUsed.Checked += ARC_Checked;
            ARCInternal.Checked += ARC_Checked;
            ARCExternal.Checked += ARC_Checked;
            ARCExternalHW.Checked += ARC_Checked;
            // PreviewKeyDown tunnels ahead of the checkbox's own key handling. The handler
            // therefore sees a key before the checkbox acts on it and can set e.Handled to stop it
            // there.
            EditSIAFormat.PreviewKeyDown += EditSIAFormat_PreviewKeyDown;
            EN54_Exclaim8_1.MouseLeave += EN54_Exclaim_MouseLeave;
            TestDefault.Click += TestDefault_Click;
            // Both string boxes share one PreviewKeyDown handler, which runs before the TextBox
            // handles the key. The handler tells the two boxes apart by sender.
            AlarmStringBox.PreviewKeyDown += StringBox_PreviewKeyDown;
            TestAlarm.Click += TestAlarm_Click;
            FaultStringBox.PreviewKeyDown += StringBox_PreviewKeyDown;
            TestFault.Click += TestFault_Click;
            // Image has no Click event, so MouseDown stands in for it. It fires on any mouse
            // button as soon as the button is pressed, not on release.
            RestoreDefaults.MouseDown += RestoreDefaults_MouseDown;
        }
    }
}
