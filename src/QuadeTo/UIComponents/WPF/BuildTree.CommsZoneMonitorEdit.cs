using CaldaTia;
using System;
using System.Collections;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    public partial class BuildTree
    {
        /// <summary>
        /// Editable communications tab: the rows of BuildCommunicationsTree, with a drop-down for
        /// each setting that has a choice handler. A change rebuilds the whole tab, since the ARC
        /// connection decides which rows exist.
        /// </summary>
        public HeaderTreeViewItem BuildCommunicationsTreeEdit(int indent_level, object _parent = null)
        {
            // Only a BuildTree parent replaces TheBuildTree; any other value, or null, leaves it
            // as it was.
            if (_parent is BuildTree asBuild)
            {
                TheBuildTree = asBuild;
            }

            CIE TheCIE = _TheConfig.GetCIEDevice();
            CommunicationsSettings comms = TheCIE.CommsSettings;
            // TabName is both this tab's Name and the parentname given to ChoiceRow. A change in
            // any of those rows rebuilds the node found under this name.
            const string TabName = "MainMenuItem_ConnectionSetup";

            // Each header is narrowed by its own indent. indent is recomputed after every change
            // of indent_level because the next header's width reads it.
            indent = indent_level * indent_size;
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            { Tag = indent_level, Text = Properties.Resources.MainMenuItem_ConnectionSetup, Name = TabName };

            //-----------------General Communications---------
            indent_level++;
            indent = indent_level * indent_size;
            var HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Communications_Settings, Name = "Communications_Settings" };
            indent_level++;
            indent = indent_level * indent_size;
            HeaderViewItem1.Items.Add(InfoRow(indent_level, Properties.Resources.Communications_Services, comms.Services.Description, "Communications_Services"));
            HeaderViewItem1.Items.Add(InfoRow(indent_level, Properties.Resources.Communications_Statistics, comms.Statistics.Description, "Communications_Statistics"));
            HeaderViewItem1.Items.Add(InfoRow(indent_level, Properties.Resources.Communications_Remote, comms.RemoteConfig.Description, "Communications_Remote"));
            // The ARC row passes comms.ARCConnection_OnSelectionChanged, a handler on the comms
            // settings, rather than one on the setting itself. With TabName, a change rebuilds the
            // tab so the rows below match the new connection.
            HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_ARC, "Communications_ARC",
                BasicDescriptionLookup<CommsSettings>.Choices, BasicDescriptionLookup<CommsSettings>.GetChoice(comms.ARCConnection.Value),
                comms.ARCConnection_OnSelectionChanged, TheCIE, TabName));

            // The ARC name and reporting rows exist only for an Internal or ExternalSerial
            // connection; any other value builds the section without them.
            if ((comms.ARCConnection.Value == CommsSettings.Internal) ||
                (comms.ARCConnection.Value == CommsSettings.ExternalSerial))
            {
                HeaderViewItem1.Items.Add(InfoRow(indent_level, Properties.Resources.Communications_ARCName, comms.ARCSelection.Name, "Communications_ARCName"));
                HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_FireFault, "Communications_FireFault",
                    BasicDescriptionLookup<ARCSettings>.Choices, BasicDescriptionLookup<ARCSettings>.GetChoice(comms.ReportingType.Value),
                    comms.ReportingType.OnSelectionChanged, TheCIE, TabName));
                // Fire/fault reporting shows one string row and extended reporting shows two. Any
                // other reporting type adds none.
                switch (comms.ReportingType.Value)
                {
                    case ARCSettings.FireFaultReporting:
                        HeaderViewItem1.Items.Add(InfoRow(indent_level, Properties.Resources.Communications_DefaultReporting, comms.ARCReportString, "Communications_DefaultReporting"));
                        break;
                    case ARCSettings.ExtendedReporting:
                        HeaderViewItem1.Items.Add(InfoRow(indent_level, Properties.Resources.Communications_IntoAlarm, comms.ARCInAlarmString, "Communications_IntoAlarm"));
                        HeaderViewItem1.Items.Add(InfoRow(indent_level, Properties.Resources.Communications_IntoFault, comms.ARCInFaultString, "Communications_IntoFault"));
                        break;
                }
            }
            // Step back to the section level before adding it, so the next section header gets the
            // same indent as this one.
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem1);

            //-----------------External Communications--------
            HeaderViewItem1 = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Communications_External, Name = "Communications_External" };
            indent_level++;
            indent = indent_level * indent_size;
            // These are three inputs, fire, acknowledge and fault, each followed by its invert
            // setting. The _Ext suffix keeps these names apart from the rows of the general
            // section.
            HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_FaultInput, "Communications_FireFault_Ext",
                BasicDescriptionLookup<CommsChannelSettings>.Choices, BasicDescriptionLookup<CommsChannelSettings>.GetChoice(comms.HwFireRoutingInput.Value),
                comms.HwFireRoutingInput_OnSelectionChanged, TheCIE, TabName));
            HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_InvertInput, "Communications_FireFaultInvert_Ext",
                BasicDescriptionLookup<CommsInputInvertSettings>.Choices, BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(comms.HwFireRoutingInvert.Value),
                comms.HwFireRoutingInvert_OnSelectionChanged, TheCIE, TabName));
            HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_FireAck, "Communications_Ack_Ext",
                BasicDescriptionLookup<CommsChannelSettings>.Choices, BasicDescriptionLookup<CommsChannelSettings>.GetChoice(comms.HwAckRoutingInput.Value),
                comms.HwAckRoutingInput_OnSelectionChanged, TheCIE, TabName));
            HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_InvertInput, "Communications_AckInvert_Ext",
                BasicDescriptionLookup<CommsInputInvertSettings>.Choices, BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(comms.HwAckRoutingInvert.Value),
                comms.HwAckRoutingInvert_OnSelectionChanged, TheCIE, TabName));
            HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_FaultInput, "Communications_FaultFault_Ext",
                BasicDescriptionLookup<CommsChannelSettings>.Choices, BasicDescriptionLookup<CommsChannelSettings>.GetChoice(comms.HwFaultRoutingInput.Value),
                comms.HwFaultRoutingInput_OnSelectionChanged, TheCIE, TabName));
            HeaderViewItem1.Items.Add(ChoiceRow(indent_level, Properties.Resources.Communications_InvertInput, "Communications_FaultFaultInvert_Ext",
                BasicDescriptionLookup<CommsInputInvertSettings>.Choices, BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(comms.HwFaultRoutingInvert.Value),
                comms.HwFaultRoutingInvert_OnSelectionChanged, TheCIE, TabName));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem1);

            return HeaderTreeItem;
        }

        /// <summary>
        /// Editable zone monitor tab: the rows of BuildZoneMonitorOptionsTree, with drop-downs for
        /// the settings and the time zone list. No row here changes which rows exist, so nothing
        /// is rebuilt on a change.
        /// </summary>
        public HeaderTreeViewItem BuildZoneMonitorOptionsTreeEdit(int indent_level, object _parent = null)
        {
            if (_parent is BuildTree asBuild)
            {
                TheBuildTree = asBuild;
            }

            HeaderTreeViewItem HeaderViewItem;
            CIE TheCIE = _TheConfig.GetCIEDevice();

            indent = indent_level * indent_size;
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            { Tag = indent_level, Text = Properties.Resources.CIE_ZoneMonitor_Tab, Name = "CIE_ZoneMonitor_Tab" };

            // Time and date
            indent_level++;
            indent = indent_level * indent_size;
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_SystemTime, Name = "PanelOptions_SystemTime" };
            indent_level++;
            indent = indent_level * indent_size;
            // Time and date are local now plus SystemTimeOffset, computed once when the tab is
            // built, so they do not tick. For example, an offset of +01:30 at 10:00 shows 11:30.
            // Both use the current culture's short formats.
            HeaderViewItem.Items.Add(InfoRow(indent_level, Properties.Resources.PanelOptions_Time, DateTime.Now.Add(_TheConfig.SystemTimeOffset).ToShortTimeString(), "PanelOptions_Time"));
            HeaderViewItem.Items.Add(InfoRow(indent_level, Properties.Resources.PanelOptions_Date, DateTime.Now.Add(_TheConfig.SystemTimeOffset).ToShortDateString(), "PanelOptions_Date"));
            // These ChoiceRow calls pass no parentname, so a change only calls the setting's
            // handler and never rebuilds the tab.
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.PanelOptions_DateFormat, "PanelOptions_DateFormat",
                BasicDescriptionLookup<PanelDateFormatType>.Choices, BasicDescriptionLookup<PanelDateFormatType>.GetChoice(TheCIE.SysTimeDateFormat.Value),
                TheCIE.SysTimeDateFormat.OnSelectionChanged, TheCIE));
            // The time zone uses its own row type. It starts at TimeZoneIndex and reports changes
            // to _TheConfig.OnTimeZoneChange rather than through a choice handler.
            TimeZoneTreeViewItem zones = new TimeZoneTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            zones.Property.Text = Properties.Resources.PanelOptions_TimeZone;
            zones.Name = "PanelOptions_TimeZone1";
            zones.SetZone(_TheConfig.TimeZoneIndex);
            zones.OnZoneChange += _TheConfig.OnTimeZoneChange;
            HeaderViewItem.Items.Add(zones);
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Maintenance
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_Maintenance, Name = "PanelOptions_Maintenance1" };
            indent_level++;
            indent = indent_level * indent_size;
            // On/off settings all share EnableOrDisableChoices, with the current item looked up
            // through EnableDisableSettings.
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.PanelOptions_MaintReminder, "PanelOptions_MaintReminder1",
                EnableDisableSetting.EnableOrDisableChoices, BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.MaintenanceReminder.Value),
                TheCIE.MaintenanceReminder.OnSelectionChanged, TheCIE));
            // The maintenance date and message are shown read-only here.
            HeaderViewItem.Items.Add(InfoRow(indent_level, Properties.Resources.PanelOptions_MaintDate, TheCIE.MaintenanceDate.ToShortDateString(), "PanelOptions_MaintDate1"));
            HeaderViewItem.Items.Add(InfoRow(indent_level, Properties.Resources.PanelOptions_MaintMsg, TheCIE.MaintenanceMessage.ToString(), "PanelOptions_MaintMsg1"));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Control panel function buttons
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_ControlPanel, Name = "PanelOptions_ControlPanel1" };
            indent_level++;
            indent = indent_level * indent_size;
            // This reads FunctionButtons[0] and [1], so the CIE must hold at least two entries or
            // building the tab throws.
            HeaderViewItem.Items.Add(InfoRow(indent_level, Properties.Resources.PanelOptions_Func1, TheCIE.FunctionButtons[0].Description, "PanelOptions_Func1_1"));
            HeaderViewItem.Items.Add(InfoRow(indent_level, Properties.Resources.PanelOptions_Func2, TheCIE.FunctionButtons[1].Description, "PanelOptions_Func2_1"));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Buzzer
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_ControlBuzzer, Name = "PanelOptions_ControlBuzzer1" };
            indent_level++;
            indent = indent_level * indent_size;
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.PanelOptions_BuzzFire, "PanelOptions_BuzzFire1",
                EnableDisableSetting.EnableOrDisableChoices, BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.Buzzer_Alarm.Value),
                TheCIE.Buzzer_Alarm.OnSelectionChanged, TheCIE));
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.PanelOptions_BuzzFault, "PanelOptions_BuzzFault1",
                EnableDisableSetting.EnableOrDisableChoices, BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.Buzzer_Fault.Value),
                TheCIE.Buzzer_Fault.OnSelectionChanged, TheCIE));
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.PanelOptions_KeyVol, "PanelOptions_KeyVol1",
                BasicDescriptionLookup<HighLowType>.Choices, BasicDescriptionLookup<HighLowType>.GetChoice(TheCIE.Buzzer_Keypad.Value),
                TheCIE.Buzzer_Keypad.OnSelectionChanged, TheCIE));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Host panel
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_HostPanel, Name = "PanelOptions_HostPanel" };
            indent_level++;
            indent = indent_level * indent_size;
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.PanelOptions_HostPanel, "PanelOptions_HostPanel1",
                BasicDescriptionLookup<ZoneMonitorPanelType>.Choices, BasicDescriptionLookup<ZoneMonitorPanelType>.GetChoice(TheCIE.ZoneMonitorHostPanel.Value),
                TheCIE.ZoneMonitorHostPanel.OnSelectionChanged, TheCIE));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Sounders
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.Device_Edit_009, Name = "Device_Edit_009_1" };
            indent_level++;
            indent = indent_level * indent_size;
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.ZoneMonitor_DefaultTone, "SystemOptions_FireToneZM",
                BasicDescriptionLookup<ToneSettings>.Choices, BasicDescriptionLookup<ToneSettings>.GetChoice(TheCIE.FireTone.Value),
                TheCIE.FireTone.OnSelectionChanged, TheCIE));
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.SystemOptions_SounderDur, "SystemOptions_SounderDurZM",
                BasicDescriptionLookup<SounderDurationType>.Choices, BasicDescriptionLookup<SounderDurationType>.GetChoice(TheCIE.ResoundSounderDuration.Value),
                TheCIE.ResoundSounderDuration.OnSelectionChanged, TheCIE));
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.ZoneMonitor_SounderActivation, "ZoneMonitor_SounderActivation",
                BasicDescriptionLookup<ZoneMonitorAutoSoundType>.Choices, BasicDescriptionLookup<ZoneMonitorAutoSoundType>.GetChoice(TheCIE.ZoneMonitorAutoSoundActivate.Value),
                TheCIE.ZoneMonitorAutoSoundActivate.OnSelectionChanged, TheCIE));
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.ZoneMonitor_SounderOff, "ZoneMonitor_SounderOff",
                BasicDescriptionLookup<ZoneMonitorAutoOffType>.Choices, BasicDescriptionLookup<ZoneMonitorAutoOffType>.GetChoice(TheCIE.ZoneMonitorAutoSoundOff.Value),
                TheCIE.ZoneMonitorAutoSoundOff.OnSelectionChanged, TheCIE));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Pulsed output
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.ZoneMonitor_PulsedOutput, Name = "ZoneMonitor_PulsedOutput" };
            indent_level++;
            indent = indent_level * indent_size;
            // Fire and fault relay pulse delays both choose from ZMPulseDelayType.
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.SystemOptions_FireRelay, "SystemOptions_FireRelay",
                BasicDescriptionLookup<ZMPulseDelayType>.Choices, BasicDescriptionLookup<ZMPulseDelayType>.GetChoice(TheCIE.ZoneMonitorPulseDelayFire.Value),
                TheCIE.ZoneMonitorPulseDelayFire.OnSelectionChanged, TheCIE));
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.SystemOptions_FaultRelay, "SystemOptions_FaultRelay",
                BasicDescriptionLookup<ZMPulseDelayType>.Choices, BasicDescriptionLookup<ZMPulseDelayType>.GetChoice(TheCIE.ZoneMonitorPulseDelayFault.Value),
                TheCIE.ZoneMonitorPulseDelayFault.OnSelectionChanged, TheCIE));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Device indicator
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.ZoneMonitor_DeviceIndicator, Name = "ZoneMonitor_DeviceIndicator" };
            indent_level++;
            indent = indent_level * indent_size;
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.SystemOptions_DeviceHealthy, "SystemOptions_DeviceHealthy1",
                EnableDisableSetting.EnableOrDisableChoices, BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.DeviceHealthyLED.Value),
                TheCIE.DeviceHealthyLED.OnSelectionChanged, TheCIE));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            // Panel LEDs
            HeaderViewItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.ZoneMonitorPanelLEDs, Name = "ZoneMonitorPanelLEDs" };
            indent_level++;
            indent = indent_level * indent_size;
            HeaderViewItem.Items.Add(ChoiceRow(indent_level, Properties.Resources.ZoneMonitorPanelLEDs, "ZoneMonitorPanelLEDs1",
                BasicDescriptionLookup<ZoneMonitorPanelLEDType>.Choices, BasicDescriptionLookup<ZoneMonitorPanelLEDType>.GetChoice(TheCIE.ZoneMonitorPanelLEDs.Value),
                TheCIE.ZoneMonitorPanelLEDs.OnSelectionChanged, TheCIE));
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(HeaderViewItem);

            return HeaderTreeItem;
        }

        private InfoTreeViewItem InfoRow(int level, string property, string value, string name)
        {
            // Width shrinks with depth. For example, with _TheWidth 400, indent_size 20 and level
            // 2 the row is 360 wide. The row uses its level argument, not the shared indent field.
            InfoTreeViewItem row = new InfoTreeViewItem(_TheWidth - level * indent_size) { Tag = level };
            row.Property.Text = property;
            row.Value.Text = value;
            row.Name = name;
            return row;
        }

        /// <summary>
        /// A drop-down row. With a parent name, a change also rebuilds the branch of that name.
        /// </summary>
        private DropDownTreeViewItem ChoiceRow(int level, string property, string name, IEnumerable choices, object selected,
            SelectionChangedEventHandler onchanged, CIE device, string parentname = null)
        {
            // Rows are built the same width as InfoRow rows at the same level, so the two line up.
            DropDownTreeViewItem row = new DropDownTreeViewItem(_TheWidth - level * indent_size) { Tag = level };
            row.Property.Text = property;
            row.Name = name;
            row.ItemsSource = choices;
            row.SelectedItem = selected;
            // The handler is attached after SelectedItem is set, so any change event raised by
            // setting the initial value reaches no handler.
            row.OnSelectionChanged += onchanged;
            row.TheConfiguration = _TheConfig;
            row.Device = device;
            // Without a parent name no OnNodeChanged handler is attached, so the row never
            // triggers a rebuild.
            if (parentname != null)
            {
                row.ParentNodeName = parentname;
                row.OnNodeChanged += TreeItem_OnNodeChanged;
            }
            return row;
        }
    }
}
