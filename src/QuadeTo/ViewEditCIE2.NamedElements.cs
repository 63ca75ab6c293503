/*
 * Declares part of the WPF controls of the ViewEditCIE2 work area as internal fields grouped by
 * settings tab, and wires event handlers for the controls on those tabs in one place.
 * ConnectNamedElementEvents attaches handlers only with +=, and each call adds one more
 * subscription, so it should run once after the controls exist. Many handlers are shared: the zone
 * monitor copies of the clock, maintenance and buzzer controls reuse the panel options handlers,
 * and each radio group and checkbox pair routes to one method. Those handlers must therefore tell
 * from the sender or from current control state which control raised the event.
 */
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
        internal Label label10 = new Label();
        /// <summary>
        /// These fields are created by their initializers when a ViewEditCIE2 is constructed,
        /// before any constructor body runs, so they are never null when event wiring or layout
        /// code touches them.
        /// </summary>
        internal GroupBox FirmwareVersionGroup = new GroupBox();
        internal GroupBox HardwareSettings = new GroupBox();
        internal Label label2 = new Label();
        internal Label label3 = new Label();
        internal Label label4 = new Label();
        internal Label Label5 = new Label();
        internal GroupBox UserNotesGroup = new GroupBox();
        internal TextBox UserNotesBox = new TextBox();
        /// <summary>
        /// A TextBlock rather than a Label, so it can hold wrapped help text without Label's
        /// content and access-key handling.
        /// </summary>
        internal TextBlock IdentHelpText = new TextBlock();
        internal GroupBox DeviceNotesGroup = new GroupBox();

        // Zone monitor tab
        internal TELLERA_UI_TimeZone ZMTimeZoneControl = new TELLERA_UI_TimeZone();

        // Panel options tab
        internal Label label8 = new Label();
        /// <summary>
        /// Labels for the smart door, plunge release and the two input rows of the panel options
        /// tab.
        /// </summary>
        internal Label lbl_SDIndiv = new Label();
        internal Label lbl_SDTime = new Label();
        internal Label lbl_PlungeRel = new Label();
        internal Label PWI_1_label = new Label();
        internal Label rb_Input1_4_Label = new Label();
        internal Label label6 = new Label();
        /// <summary>
        /// The separator visually splits the first input's option rows from the second input's
        /// rows.
        /// </summary>
        internal Separator separator1 = new Separator();
        internal Label PWI_2_label = new Label();
        internal Label rb_Input2_4_Label = new Label();
        internal Label label5 = new Label();
        internal Label label7 = new Label();

        // System options tab
        internal Label label9 = new Label();
        internal GroupBox groupBox3 = new GroupBox();
        internal GroupBox groupBox4 = new GroupBox();

        // Wireless channels tab
        internal Label label19 = new Label();
        /// <summary>
        /// Five channel labels with an "a" suffix and five without make two parallel sets, one pair
        /// for each wireless channel from 1 to 5.
        /// </summary>
        internal Label Channel1alabel = new Label();
        internal Label Channel2alabel = new Label();
        internal Label Channel3alabel = new Label();
        internal Label Channel4alabel = new Label();
        internal Label Channel5alabel = new Label();
        internal Label Channel1label = new Label();
        internal Label Channel2label = new Label();
        internal Label Channel3label = new Label();
        internal Label Channel4label = new Label();
        internal Label Channel5label = new Label();
        /// <summary>
        /// A TextBlock for the wireless tab's free text, in the same role as IdentHelpText on the
        /// settings tab.
        /// </summary>
        internal TextBlock textBlock1 = new TextBlock();

        // Zone, account and user tabs

        // Communications tab
        internal Label label18 = new Label();
        /// <summary>
        /// These group boxes frame the communications radio groups wired at the end of
        /// ConnectNamedElementEvents: services, statistics, remote configuration and ARC.
        /// </summary>
        internal GroupBox ServicesGroup = new GroupBox();
        internal GroupBox StatisticsGroup = new GroupBox();
        internal GroupBox RemoteConfigGroup = new GroupBox();
        internal GroupBox ARCGroup = new GroupBox();
        internal GroupBox PanelOptions_Input1Comms = new GroupBox();
        internal Separator separator2 = new Separator();
        internal GroupBox groupBox21 = new GroupBox();

        /// <summary>
        /// None of these subscriptions is removed here, so the handlers keep the controls and this
        /// view linked for as long as the controls live.
        /// </summary>
        private void ConnectNamedElementEvents()
        {
            // Panel settings tab
            CIEEditTabControl.SelectionChanged += CIEEditTabControl_SelectionChanged;
            // PreviewMouseUp tunnels, so this handler sees a mouse release on the tab control
            // before any child control inside the tab handles it.
            CIEEditTabControl.PreviewMouseUp += CIEEditTabControl_PreviewMouseUp;
            SoftwarePackageSelector.SelectionChanged += SoftwarePackage_SelectionChanged;
            timestamp.Click += timestamp_Click;

            // Zone monitor tab
            ZMSystemTime.GotKeyboardFocus += SystemTime_GotKeyboardFocus;
            ZMSystemTime.LostKeyboardFocus += SystemTime_LostKeyboardFocus;
            ZMSystemTime.KeyDown += SystemTime_KeyDown;
            // Both LostKeyboardFocus and LostFocus are hooked: keyboard focus can leave while
            // logical focus stays, and the two events fire at different moments, so the shared
            // handlers may run twice for one focus change.
            ZMSystemTime.LostFocus += SystemTime_LostFocus;
            ZMSystemDate.LostKeyboardFocus += SystemDate_LostKeyboardFocus;
            ZMSystemDate.GotKeyboardFocus += SystemDate_GotKeyboardFocus;
            // The zone monitor date and time controls reuse the same handlers as SystemDate and
            // SystemTime on the panel options tab.
            ZMSystemDate.SelectedDateChanged += SystemDate_SelectedDateChanged;
            ZMUpdateViaCommsModule.Checked += UpdateViaCommsModule_Checked;
            ZMUpdateViaCommsModule.Unchecked += UpdateViaCommsModule_Unchecked;
            // One handler takes both Checked and Unchecked, so it runs on every transition and
            // must read IsChecked itself to know the new state.
            ZMMaintenanceReminder.Checked += MaintenanceReminder_Changed;
            ZMMaintenanceReminder.Unchecked += MaintenanceReminder_Changed;
            ZMMaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;
            ZMPanelBuzzer_Alarm.Checked += ZMPanelBuzzer_Alarm_Changed;
            ZMPanelBuzzer_Alarm.Unchecked += ZMPanelBuzzer_Alarm_Changed;
            // Every EN54 warning marker shares one MouseLeave handler, attached here and
            // throughout the tabs below.
            ZMEN54_Exclaim2.MouseLeave += EN54_Exclaim_MouseLeave;
            ZMPanelBuzzer_Fault.Checked += ZMPanelBuzzer_Fault_Changed;
            ZMPanelBuzzer_Fault.Unchecked += ZMPanelBuzzer_Fault_Changed;
            ZMEN54_Exclaim3.MouseLeave += EN54_Exclaim_MouseLeave;
            // The conventional and addressable buttons share one handler, so it must check the
            // sender to know which host panel type was chosen.
            ZMConventionalButton.Click += ZMHostPanelButton_Click;
            ZMAddressableButton.Click += ZMHostPanelButton_Click;
            rb_ZMDuration30Mins.Click += SounderDuration_Click;
            rb_ZMDurationContinuous.Click += SounderDuration_Click;
            // Activation and sounder-off radio buttons, four in all, feed one handler.
            rb_ZMActivationPanel.Click += SounderActivation_Click;
            rb_ZMActivationImmediate.Click += SounderActivation_Click;
            rb_ZMSounderOffReset.Click += SounderActivation_Click;
            rb_ZMSounderOffFire.Click += SounderActivation_Click;
            cb_ZMDeviceHealthyLED.Click += DeviceHealthyLED_Click;
            // The LED Off and On buttons both go to ZMOffButton_Click, which must check the sender
            // to tell them apart.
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
            // Both smart door checkboxes share one click handler.
            cb_ReleaseRequired.Click += SmartDoor_Option_Click;
            cb_AllRelease.Click += SmartDoor_Option_Click;
            MaintenanceReminder.Checked += MaintenanceReminder_Changed;
            MaintenanceReminder.Unchecked += MaintenanceReminder_Changed;
            MaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;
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
            // The second set of buzzer checkboxes, suffixed 1, is bound to the same four handlers
            // as the first set.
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
            // Click is raised by user action, not by setting IsChecked in code, so loading values
            // into these radio buttons does not re-enter rb_Input_Click.
            rb_Input1_1.Click += rb_Input_Click;
            rb_Input1_2.Click += rb_Input_Click;
            rb_Input1_3.Click += rb_Input_Click;
            rb_Input1_4.Click += rb_Input_Click;
            // Attached to Click, so this handler runs only when the user clicks the checkbox, not
            // when its state is set in code.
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
            // Three sounder modes, global, zonal and two-stage, share one handler.
            rb_GlobalSounder.Click += SounderOperation_Click;
            rb_ZonalSounder.Click += SounderOperation_Click;
            rb_TwoStageSounder.Click += SounderOperation_Click;
            cb_CallpointOverride.Click += cb_CallpointOverride_Click;
            EN54_Exclaim4.MouseLeave += EN54_Exclaim_MouseLeave;
            cb_ResoundNewFireSame.Click += cb_ResoundNewFireSame_Click;
            EN54_Exclaim14.MouseLeave += EN54_Exclaim_MouseLeave;
            cb_ResoundNewFireOther.Click += cb_ResoundNewFireOther_Click;
            EN54_Exclaim15.MouseLeave += EN54_Exclaim_MouseLeave;
            // Coincidence off, any two and same zone form one group with one handler.
            rb_CoincidenceOff.Click += Coincidence_Click;
            rb_CoincidenceAnyTwo.Click += Coincidence_Click;
            rb_CoincidenceSameZone.Click += Coincidence_Click;
            EN54_Exclaim16.MouseLeave += EN54_Exclaim_MouseLeave;
            // These duration buttons share SounderDuration_Click with the rb_ZM duration buttons
            // on the zone monitor tab.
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
            // Remote configuration offers two choices, not used and internal, while ARC below
            // offers four.
            RemoteNotUsed.Checked += RemoteConf_Checked;
            RemoteInternal.Checked += RemoteConf_Checked;
            ARCNotUsed.Checked += ARC_Checked;
            ARCInternal.Checked += ARC_Checked;
            ARCExternal.Checked += ARC_Checked;
            ARCExternalHW.Checked += ARC_Checked;
            // PreviewKeyDown tunnels ahead of the TextBox's own key handling, so the handler can
            // mark a key handled and keep it out of the text.
            EditSIAFormat.PreviewKeyDown += EditSIAFormat_PreviewKeyDown;
            EN54_Exclaim8_1.MouseLeave += EN54_Exclaim_MouseLeave;
            TestDefault.Click += TestDefault_Click;
            // Alarm and fault string boxes share one key filter.
            AlarmStringBox.PreviewKeyDown += StringBox_PreviewKeyDown;
            TestAlarm.Click += TestAlarm_Click;
            FaultStringBox.PreviewKeyDown += StringBox_PreviewKeyDown;
            TestFault.Click += TestFault_Click;
            RestoreDefaults.MouseDown += RestoreDefaults_MouseDown;
        }
    }
}
