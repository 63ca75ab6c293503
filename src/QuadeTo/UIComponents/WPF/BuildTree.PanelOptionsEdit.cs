/*
 * Builds the editable WPF tree of control-panel options for the configuration's CIE device, either
 * whole or one section at a time. Each section is a header item whose rows read their current
 * values from the CIE when built and subscribe to its change handlers. Edits in the tree therefore
 * flow straight into the device model. Rows whose setting decides whether sibling rows exist also
 * record their section's Name and subscribe to TreeItem_OnNodeChanged; that Name is the same
 * string that, passed as buildnode, makes the method build and return only that header. With an
 * empty buildnode, every section is attached to the shared HeaderTreeItem root, either nested
 * under its header or, when CompactTree is enabled, flattened so that rows sit directly under the
 * root. The shared indent and HeaderTreeItem fields carry state between the steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using System.Xml.Serialization;
using TELLERA_System.TELLERA_System_Structure;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    public partial class BuildTree
    {
        /// <summary>
        /// Returns either the whole panel-options tree or a single section. An empty buildnode
        /// builds every section into HeaderTreeItem and returns that root. A section name such as
        /// "PanelOptions_Maintenance" builds only that section and returns its header; the header
        /// is not attached to any root, and the CompactTree setting does not apply to it.
        /// indent_level is the depth of the root. Because it is passed by value, the increments and
        /// decrements below only move the depth within this call, and every item stores its own
        /// depth in Tag.
        /// </summary>
        public HeaderTreeViewItem BuildPanelOptionsTreeEdit(int indent_level, string buildnode = "", object _parent=null)
        {
            // These locals are reused for every section. tempParent holds whichever section header
            // is being filled, and the typed row variables are overwritten for each new row of
            // their kind.
            HeaderTreeViewItem tempParent = null;
            InfoTreeViewItem tempTreeData = null;
            DropDownTreeViewItem tempTreeDrop = null;
            LCDTreeViewItem tempTreeEdit = null;
            DelayTimerTreeViewItem tempTreeDelay = null;
            TimeBoxTreeViewItem tempTreeTime = null;
            DaySelectorTreeViewItem tempTreeDays = null;

            if(_parent!=null)
            {
                // The caller's BuildTree is kept only when one is passed. With null or any other
                // object, TheBuildTree keeps whatever value it already held.
                if(_parent is BuildTree)
                {
                    TheBuildTree = _parent as BuildTree;
                }
            }

            // The device returned by GetCIEDevice must be a CIE. The cast yields null for any
            // other type, and every section below dereferences TheCIE.
            CIE TheCIE = _TheConfig.GetCIEDevice() as CIE;

            // indent is a shared field, recomputed each time the level changes, and every item's
            // width is _TheWidth minus indent. For example, with indent_level 0 and an indent_size
            // of 16, the root header is _TheWidth wide, section headers are _TheWidth - 16, and
            // rows inside a section are _TheWidth - 32.
            indent = (indent_level * indent_size);

            // The root header is created only for a full build. A single-section build leaves
            // HeaderTreeItem as it was, so the field still refers to the root from an earlier full
            // build, if any.
            if (buildnode=="")
            {
                HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.CIE_Panel_Tab, Name = "CIE_Panel_Options" };
            }
            // From here on the level is one deeper than the root, which is the level of every
            // section header. A single-section build therefore places its header at indent_level +
            // 1, the same depth it has inside a full tree.
            indent_level++;
            indent = (indent_level * indent_size);


            // Each section follows the same pattern: build it when the whole tree is wanted or
            // when buildnode names it, then step the level down again afterwards.
            if (buildnode == "" || buildnode == "PanelOptions_SystemTime")
            {
                tempParent = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.PanelOptions_SystemTime, Name = "PanelOptions_SystemTime" };
                // Rows inside the section sit one level below its header and are narrowed by one
                // more indent step.
                indent_level++;
                indent = (indent_level * indent_size);

                tempTreeData = new InfoTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                tempTreeData.Property.Text = Properties.Resources.PanelOptions_Time;
                // The time and date are read once from the local clock, with the configured
                // SystemTimeOffset added, and formatted with the current culture's short patterns.
                // The row's text is set only here.
                tempTreeData.Value.Text = ((DateTime.Now).Add(_TheConfig.SystemTimeOffset)).ToShortTimeString();
                tempTreeData.Name = "PanelOptions_Time";
                tempParent.Items.Add(tempTreeData);

                tempTreeData = new InfoTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                tempTreeData.Property.Text = Properties.Resources.PanelOptions_Date;
                tempTreeData.Value.Text = ((DateTime.Now).Add(_TheConfig.SystemTimeOffset)).ToShortDateString();
                tempTreeData.Name = "PanelOptions_Date";
                tempParent.Items.Add(tempTreeData);
                
                // The stored SysTimeDateFormat value is turned into its entry through GetChoice,
                // so the dropdown's selected item comes from the same lookup that supplies its
                // list.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent),null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_DateFormat;                         
                tempTreeDrop.Name = "PanelOptions_DateFormat";                                                      
                tempTreeDrop.ItemsSource = BasicDescriptionLookup<PanelDateFormatType>.Choices;                   
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<PanelDateFormatType>.GetChoice(TheCIE.SysTimeDateFormat.Value);
                // Selection changes go to the setting object's own OnSelectionChanged. This row
                // records no section name and does not subscribe to TreeItem_OnNodeChanged.
                tempTreeDrop.OnSelectionChanged += TheCIE.SysTimeDateFormat.OnSelectionChanged;                    
                tempTreeDrop.TheConfiguration = _TheConfig;                                                         
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                // The time zone row starts at the configuration's TimeZoneIndex. A new zone is
                // reported to _TheConfig rather than to the CIE device.
                TimeZoneTreeViewItem zones = new TimeZoneTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                zones.Property.Text = Properties.Resources.PanelOptions_TimeZone;
                zones.Name = "PanelOptions_TimeZone";
                zones.SetZone(_TheConfig.TimeZoneIndex);
                zones.OnZoneChange += _TheConfig.OnTimeZoneChange;
                // The time zone row also raises a node change tagged with its section name, the
                // same name that rebuilds this section.
                zones.OnNodeChanged += TreeItem_OnNodeChanged;
                zones.ParentNodeName = tempParent.Name;
                tempParent.Items.Add(zones);
                
                // This row follows the same dropdown pattern: the enable/disable list, with
                // SystimeUpdateViaCommsModule mapped through the EnableDisableSettings lookup.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent),null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_UpdateComms;
                tempTreeDrop.Name = "PanelOptions_UpdateComms";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.SystimeUpdateViaCommsModule.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.SystimeUpdateViaCommsModule.OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                // The level drops back to the section level so the next section header aligns with
                // this one. Leaving it raised would indent each later section one step further.
                indent_level--;
                indent = (indent_level * indent_size);
            }

            // For a full build, the finished section is attached to the root. A single-section
            // request for this name instead returns here, and nothing after this point is built.
            if (buildnode == "")
            {
                // CompactTree is a global display option read on each full build. When it is
                // enabled, the section header is dropped and its rows are moved directly under the
                // root. The rows keep the Tag and width they were given for the deeper level.
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    // Each row is detached from the section header before it is added to the root.
                    // A WPF element can have only one logical parent, and an items collection
                    // rejects an element that still belongs to another. Taking index 0 each time
                    // moves the rows in their original order, because every Remove shifts the rest
                    // down.
                    while (tempParent != null && tempParent.Items.Count > 0)
                    {
                        TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                        if (item != null)
                        {
                            tempParent.Items.Remove(item);
                            HeaderTreeItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    // In non-compact mode the section header stays in the tree with its rows
                    // nested beneath it.
                    HeaderTreeItem.Items.Add(tempParent);
                }
            }
            else if (buildnode == "PanelOptions_SystemTime")
            {
                // A request for only the system time section ends here. The root and every later
                // section are never built in that case.
                return tempParent;
            }

            // The door-release section exists only at firmware 6.0.0 or above. Below that level it
            // is skipped even when buildnode is "SmartDoor_GroupBox". No later section matches
            // that name, so such a call falls through to the final return of HeaderTreeItem.
            if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
            {
                if (buildnode == "" || buildnode == "SmartDoor_GroupBox")
                {
                    // The door-release header starts a new section at the shared section level.
                    // tempParent now refers to it, so the earlier system time header is no longer
                    // touched.
                    tempParent = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level, Text = Properties.Resources.SmartDoor_GroupBox, Name = "SmartDoor_GroupBox" };
                    indent_level++;
                    indent = (indent_level * indent_size);

                    // The release-required dropdown is wired to TreeItem_OnNodeChanged with its
                    // section name. The release time, day and all-released rows below are built
                    // whatever its value.
                    tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                    tempTreeDrop.Property.Text = Properties.Resources.SmartDoor_ReleaseRequired;
                    tempTreeDrop.Name = "SmartDoor_ReleaseRequired";
                    tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                    tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.SmartDoorReleaseTimeRequired.Value);
                    tempTreeDrop.OnSelectionChanged += TheCIE.SmartDoorReleaseTimeRequired.OnSelectionChanged;
                    tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDrop.ParentNodeName = tempParent.Name;
                    tempTreeDrop.TheConfiguration = _TheConfig;
                    tempTreeDrop.Device = TheCIE;
                    tempParent.Items.Add(tempTreeDrop);

                    // The release time box starts from TheCIE.ReleaseTime, is made editable, and
                    // reports edits through TheCIE.OnReleaseTime_Changed.
                    tempTreeTime = new TimeBoxTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    tempTreeTime.Property.Text = Properties.Resources.SmartDoor_ReleaseTime;
                    tempTreeTime.Name = "SmartDoor_ReleaseTime";
                    tempTreeTime.SetTime(TheCIE.ReleaseTime);              
                    tempTreeTime.CanEdit = true;                            
                    tempTreeTime.OnTimeChange += TheCIE.OnReleaseTime_Changed;
                    tempTreeTime.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeTime.ParentNodeName = tempParent.Name;
                    tempParent.Items.Add(tempTreeTime);

                    // The day selector starts from SmartDoorDaysOfWeek, and each selection is
                    // handed to TheCIE.DayOfWeekSelect.
                    tempTreeDays = new DaySelectorTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    tempTreeDays.Property.Text = Properties.Resources.SmartDoor_DaysOfWeek;
                    tempTreeDays.Name = "SmartDoor_DaysOfWeek";
                    tempTreeDays.SetDaySelection(TheCIE.SmartDoorDaysOfWeek);
                    tempTreeDays.OnDayOfWeekSelect += TheCIE.DayOfWeekSelect;
                    tempTreeDays.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDays.ParentNodeName = tempParent.Name;
                    tempParent.Items.Add(tempTreeDays);
                    
                    // The all-released dropdown uses the same enable/disable pattern and
                    // node-change wiring as the release-required row above.
                    tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                    tempTreeDrop.Property.Text = Properties.Resources.SmartDoor_AllReleased;
                    tempTreeDrop.Name = "SmartDoor_AllReleased";
                    tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                    tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.SmartDoorAllReleased.Value);
                    tempTreeDrop.OnSelectionChanged += TheCIE.SmartDoorAllReleased.OnSelectionChanged;
                    tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDrop.ParentNodeName = tempParent.Name;
                    tempTreeDrop.TheConfiguration = _TheConfig;
                    tempTreeDrop.Device = TheCIE;
                    tempParent.Items.Add(tempTreeDrop);
                    
                    indent_level--;
                    indent = (indent_level * indent_size);
                }

                // The attach-or-return step for the door-release section sits inside the firmware
                // test. When firmware is below 6.0.0, neither the attach nor the return runs.
                if (buildnode == "")
                {
                    if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                    {
                        while (tempParent != null && tempParent.Items.Count > 0)
                        {
                            TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                            if (item != null)
                            {
                                tempParent.Items.Remove(item);
                                HeaderTreeItem.Items.Add(item);
                            }
                        }
                    }
                    else
                    {
                        HeaderTreeItem.Items.Add(tempParent);
                    }
                }
                else if (buildnode == "SmartDoor_GroupBox")
                {
                    return tempParent;
                }
            }
            
            // The maintenance section always has the reminder dropdown. Its date and message rows
            // depend on the reminder's stored value.
            if (buildnode == "" || buildnode == "PanelOptions_Maintenance")
            {
                tempParent = new HeaderTreeViewItem((_TheWidth - indent)) { Tag = indent_level, Text = Properties.Resources.PanelOptions_Maintenance, Name = "PanelOptions_Maintenance" };
                indent_level++;
                indent = (indent_level * indent_size);
                
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_MaintReminder;
                tempTreeDrop.Name = "PanelOptions_MaintReminder";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.MaintenanceReminder.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.MaintenanceReminder.OnSelectionChanged;
                // The reminder row is wired to TreeItem_OnNodeChanged with its section name,
                // because the rows that follow exist only for one of its values.
                tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                // The date and message rows are built only while the reminder is enabled. They
                // reflect that setting as it stood when this section was last built.
                if (TheCIE.MaintenanceReminder.Value == EnableDisableSettings.Enabled)
                {
                    DatePickerTreeViewItem date = new DatePickerTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    // The allowed window runs from the start of today to one year and one day
                    // later, both taken from the local clock.
                    DateTime start = DateTime.Today;
                    DateTime end = (DateTime.Today).AddYears(+1).AddDays(1);
                    // A stored maintenance date outside the window is replaced with today before
                    // the row is shown, which writes to the device model while the tree is only
                    // being built. For example, a date from last month fails the lower bound and
                    // becomes today, while a date six months ahead is kept. The comparison
                    // includes both ends, so a date exactly equal to start or end stays.
                    if (TheCIE.MaintenanceDate.Ticks < start.Ticks || TheCIE.MaintenanceDate.Ticks > end.Ticks)
                    {
                        TheCIE.MaintenanceDate = start;
                    }
                    date.Property.Text = Properties.Resources.PanelOptions_MaintDate;
                    date.Name = "PanelOptions_MaintDate";
                    date.SetDate(TheCIE.MaintenanceDate);
                    // The picker's range repeats the clamp window, so the date just passed to
                    // SetDate falls within what the control offers.
                    date.Startdate = DateTime.Today;
                    date.Enddate = (DateTime.Today).AddYears(+1).AddDays(1);
                    // Date edits go to TheCIE.OnMaintenanceDateChanged. Unlike the message row,
                    // the date row records no section name and raises no node change.
                    date.OnDateChanged += TheCIE.OnMaintenanceDateChanged;
                    date.CanEdit = true;
                    tempParent.Items.Add(date);
                    
                    // The maintenance message row edits TheCIE.MaintenanceMessage, reports text
                    // changes to that object, and raises node changes tagged with its section.
                    tempTreeEdit = new LCDTreeViewItem((_TheWidth - indent), 2, 20 ) { Tag = indent_level };
                    tempTreeEdit.Property.Text = Properties.Resources.PanelOptions_MaintMsg;
                    tempTreeEdit.Text = TheCIE.MaintenanceMessage;
                    tempTreeEdit.Name = "PanelOptions_MaintMsg";
                    tempTreeEdit.CanEdit = true;
                    tempTreeEdit.ParentNodeName = tempParent.Name;                    
                    tempTreeEdit.OnTextChanged += TheCIE.MaintenanceMessage.OnTextChanged;
                    tempTreeEdit.OnNodeChanged += TreeItem_OnNodeChanged;
                    // After construction the message is limited to a single row with a RowLength
                    // of 20.
                    tempTreeEdit.Rows = 1;
                    tempTreeEdit.RowLength = 20;
                    tempParent.Items.Add(tempTreeEdit);
                }

                indent_level--;
                indent = (indent_level * indent_size);
            }

            // The maintenance section is attached to the root, flattened or nested, or returned
            // alone when it was the one requested.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (tempParent != null && tempParent.Items.Count > 0)
                    {
                        TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                        if (item != null)
                        {
                            tempParent.Items.Remove(item);
                            HeaderTreeItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(tempParent);
                }
            }
            else if (buildnode == "PanelOptions_Maintenance")
            {
                return tempParent;
            }
            
            // The control panel section holds the silence-before-reset choice and the two function
            // button choices.
            if (buildnode == "" || buildnode == "PanelOptions_ControlPanel")
            {
                tempParent = new HeaderTreeViewItem((_TheWidth - indent)) { Tag = indent_level, Text = Properties.Resources.PanelOptions_ControlPanel, Name = "PanelOptions_ControlPanel" };
                indent_level++;
                indent = (indent_level * indent_size);

                // This row records its section name but, unlike rows whose setting adds or removes
                // siblings, does not subscribe to TreeItem_OnNodeChanged.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_SilBeforeReset;
                tempTreeDrop.Name = "PanelOptions_SilBeforeReset";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.ButtonSilenceBeforeReset.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.ButtonSilenceBeforeReset.OnSelectionChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                // The function buttons are the first two entries of TheCIE.FunctionButtons. Each
                // has its own choice list, F1Choices or F2Choices, and both map their stored
                // values through the ButtonFixedFunctionsType lookup.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_Func1;
                tempTreeDrop.Name = "PanelOptions_Func1";
                tempTreeDrop.ItemsSource = ButtonFunctionsTypeSetting.F1Choices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<ButtonFixedFunctionsType>.GetChoice(TheCIE.FunctionButtons[0].Value);
                // The handler belongs to the same FunctionButtons entry whose value was selected,
                // so edits to this row change button index 0 only.
                tempTreeDrop.OnSelectionChanged += TheCIE.FunctionButtons[0].OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_Func2;
                tempTreeDrop.Name = "PanelOptions_Func2";
                tempTreeDrop.ItemsSource = ButtonFunctionsTypeSetting.F2Choices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<ButtonFixedFunctionsType>.GetChoice(TheCIE.FunctionButtons[1].Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.FunctionButtons[1].OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                indent_level--;
                indent = (indent_level * indent_size);
            }

            // The control panel section goes through the same attach-or-return step as the
            // sections before it.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (tempParent != null && tempParent.Items.Count > 0)
                    {
                        TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                        if (item != null)
                        {
                            tempParent.Items.Remove(item);
                            HeaderTreeItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(tempParent);
                }
            }
            else if (buildnode == "PanelOptions_ControlPanel")
            {
                return tempParent;
            }

            // The buzzer section has four enable/disable rows for the event kinds, followed by a
            // keypad volume row.
            if (buildnode == "" || buildnode == "PanelOptions_ControlBuzzer")
            {
                tempParent = new HeaderTreeViewItem((_TheWidth - indent)) { Tag = indent_level, Text = Properties.Resources.PanelOptions_ControlBuzzer, Name = "PanelOptions_ControlBuzzer" };
                indent_level++;
                indent = (indent_level * indent_size);

                // The alarm buzzer row's Name ends in 1, unlike its section name, and it is wired
                // for node changes.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_BuzzFire;
                tempTreeDrop.Name = "PanelOptions_BuzzFire1";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.Buzzer_Alarm.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.Buzzer_Alarm.OnSelectionChanged;
                tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                // The warning state comes from Buzzer_Alarm_Warning when the row is built.
                // Buzzer_Fault_Warning plays the same role for the fault row below.
                tempTreeDrop.ShowWarning = TheCIE.Buzzer_Alarm_Warning;
                tempParent.Items.Add(tempTreeDrop);

                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_BuzzFault;
                tempTreeDrop.Name = "PanelOptions_BuzzFault1";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.Buzzer_Fault.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.Buzzer_Fault.OnSelectionChanged;
                tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempTreeDrop.ShowWarning = TheCIE.Buzzer_Fault_Warning;
                tempParent.Items.Add(tempTreeDrop);

                // The information alert and information fault rows, like the keypad volume row,
                // are not wired to TreeItem_OnNodeChanged and set no warning.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_BuzzAlert;
                tempTreeDrop.Name = "PanelOptions_BuzzAlert1";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.Buzzer_Information_Alerts.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.Buzzer_Information_Alerts.OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_BuzzInfoFault;
                tempTreeDrop.Name = "PanelOptions_BuzzInfoFault1";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.Buzzer_Information_Faults.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.Buzzer_Information_Faults.OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_KeyVol;
                tempTreeDrop.Name = "PanelOptions_KeyVol";
                // Keypad volume offers the HighLowType choices instead of the enable/disable list,
                // and maps Buzzer_Keypad through the matching lookup.
                tempTreeDrop.ItemsSource = BasicDescriptionLookup<HighLowType>.Choices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<HighLowType>.GetChoice(TheCIE.Buzzer_Keypad.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.Buzzer_Keypad.OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                indent_level--;
                indent = (indent_level * indent_size);
            }

            // The buzzer section is attached or returned like the others. In a full build,
            // tempParent always refers to the buzzer header built just above.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (tempParent.Items.Count > 0)
                    {
                        TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                        if (item != null)
                        {
                            tempParent.Items.Remove(item);
                            HeaderTreeItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(tempParent);
                }
            }
            else if (buildnode == "PanelOptions_ControlBuzzer")
            {
                return tempParent;
            }

            // The delays section pairs each delay switch with its time row. A time row appears
            // only while its switch is enabled in the stored settings.
            if (buildnode == "" || buildnode == "PanelOptions_ControlDelays")
            {
                tempParent = new HeaderTreeViewItem((_TheWidth - indent)) { Tag = indent_level, Text = Properties.Resources.PanelOptions_ControlDelays, Name = "PanelOptions_ControlDelays" };
                indent_level++;
                indent = (indent_level * indent_size);

                // The fire relay delay switch is wired to node changes, because it decides whether
                // the delay time rows below exist.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_FireRlyDelay;
                tempTreeDrop.Name = "PanelOptions_FireRlyDelay";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.DelayFireRelay.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.DelayFireRelay.OnSelectionChanged;
                tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                // Unlike the other dropdowns, the sounder delay sends selection changes to
                // TheCIE.OnDelayGlobalSoundersAndOutputsChanged rather than to the setting's own
                // OnSelectionChanged.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_SoundDelay;
                tempTreeDrop.Name = "PanelOptions_SoundDelay";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.DelayGlobalSoundersAndOutputs.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.OnDelayGlobalSoundersAndOutputsChanged;
                // A node change on this row also calls UpdateFireDevices, subscribed before
                // TreeItem_OnNodeChanged. If OnNodeChanged is an ordinary event, the handlers run
                // in that order.
                tempTreeDrop.OnNodeChanged += UpdateFireDevices;
                tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                // One delay time row serves both the fire relay delay and the sounder delay. It is
                // shown when either is enabled and left out only when both are disabled.
                if (TheCIE.DelayFireRelay.Value == EnableDisableSettings.Enabled || TheCIE.DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.Enabled)
                {
                    // The timer edits minutes and seconds in 10-second steps, starting from
                    // FireDelayTime and bounded by MinDelayTime and MaxDelayTime. Every delay
                    // timer in this section reports changes to the same TheCIE.OnChangeDelayTime
                    // handler.
                    tempTreeDelay = new DelayTimerTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    tempTreeDelay.Property.Text = Properties.Resources.PanelOptions_DelayTime1;
                    tempTreeDelay.Name = "PanelOptions_DelayTime1";
                    tempTreeDelay.TimeValue = TheCIE.FireDelayTime;
                    tempTreeDelay.TimeType = DelayTimerControl2.TimeSettingType.MinSec;
                    tempTreeDelay.Granularity = TimeSpan.FromSeconds(10);
                    tempTreeDelay.MinTimeValue = TheCIE.MinDelayTime;
                    tempTreeDelay.MaxTimeValue = TheCIE.MaxDelayTime;
                    tempTreeDelay.OnTimerChanged += TheCIE.OnChangeDelayTime;
                    tempTreeDelay.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDelay.Background = Brushes.White;
                    tempTreeDelay.ParentNodeName = tempParent.Name;
                    tempParent.Items.Add(tempTreeDelay);
                }

                // A second delay time row is added only at firmware 6.0.0 or above, under the same
                // enable condition as the first, and sits directly after it.
                if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                {
                    if (TheCIE.DelayFireRelay.Value == EnableDisableSettings.Enabled || TheCIE.DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.Enabled)
                    {
                        tempTreeDelay = new DelayTimerTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                        tempTreeDelay.Property.Text = Properties.Resources.PanelOptions_2ndDelayTime1;
                        tempTreeDelay.Name = "PanelOptions_2ndDelayTime";
                        tempTreeDelay.TimeValue = TheCIE.Fire2ndDelayTime;
                        tempTreeDelay.TimeType = DelayTimerControl2.TimeSettingType.MinSec;
                        tempTreeDelay.Granularity = TimeSpan.FromSeconds(10);
                        // The second delay has its own minimum, MinDelayTime2, but shares
                        // MaxDelayTime with the first delay.
                        tempTreeDelay.MinTimeValue = TheCIE.MinDelayTime2;
                        tempTreeDelay.MaxTimeValue = TheCIE.MaxDelayTime;
                        tempTreeDelay.OnTimerChanged += TheCIE.OnChangeDelayTime;
                        tempTreeDelay.OnNodeChanged += TreeItem_OnNodeChanged;
                        tempTreeDelay.Background = Brushes.White;
                        tempTreeDelay.ParentNodeName = tempParent.Name;
                        tempParent.Items.Add(tempTreeDelay);
                    }
                }

                // The fault relay delay switch controls the fault delay time row that follows it.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_FaultRlyDelay;
                tempTreeDrop.Name = "PanelOptions_FaultRlyDelay";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.DelayFaultRelay.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.DelayFaultRelay.OnSelectionChanged;
                tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                // The fault delay time row appears only while the fault relay delay is enabled. It
                // has its own minimum and maximum and the same 10-second step.
                if (TheCIE.DelayFaultRelay.Value == EnableDisableSettings.Enabled)
                {
                    tempTreeDelay = new DelayTimerTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    tempTreeDelay.Property.Text = Properties.Resources.PanelOptions_FaultDelay;
                    tempTreeDelay.Name = "PanelOptions_FaultDelay";
                    tempTreeDelay.TimeValue = TheCIE.FaultDelayTime;
                    tempTreeDelay.TimeType = DelayTimerControl2.TimeSettingType.MinSec;
                    tempTreeDelay.Granularity = TimeSpan.FromSeconds(10);
                    tempTreeDelay.MinTimeValue = TheCIE.MinFaultRelayDelayTime;
                    tempTreeDelay.MaxTimeValue = TheCIE.MaxFaultRelayDelayTime;
                    tempTreeDelay.OnTimerChanged += TheCIE.OnChangeDelayTime;
                    tempTreeDelay.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDelay.Background = Brushes.White;
                    tempTreeDelay.ParentNodeName = tempParent.Name;
                    tempParent.Items.Add(tempTreeDelay);
                }

                // The global silence switch also takes its warning state from the device, read
                // from DelayGlobalSilence_Warning when the row is built.
                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_SilenceOutputsEnable;
                tempTreeDrop.Name = "PanelOptions_SilenceOutputsEnable";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.DelayGlobalSilence.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.DelayGlobalSilence.OnSelectionChanged;
                tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                tempTreeDrop.ParentNodeName = tempParent.Name;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempTreeDrop.ShowWarning = TheCIE.DelayGlobalSilence_Warning;
                tempParent.Items.Add(tempTreeDrop);

                if (TheCIE.DelayGlobalSilence.Value == EnableDisableSettings.Enabled)
                {
                    tempTreeDelay = new DelayTimerTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    // The label joins two resource strings with a single space.
                    tempTreeDelay.Property.Text = Properties.Resources.PanelOptions_DelayToSilence1 + " " + Properties.Resources.PanelOptions_DelayToSilence2;
                    tempTreeDelay.Name = "PanelOptions_DelayToSilence1";
                    tempTreeDelay.TimeValue = TheCIE.AlarmToSilenceDelay;
                    tempTreeDelay.TimeType = DelayTimerControl2.TimeSettingType.MinSec;
                    // The silence delay moves in 5-second steps, finer than the 10 seconds of the
                    // other delays, within MinAlarmToSilenceDelay and MaxAlarmToSilenceDelay.
                    tempTreeDelay.Granularity = TimeSpan.FromSeconds(5);
                    tempTreeDelay.MinTimeValue = TheCIE.MinAlarmToSilenceDelay;
                    tempTreeDelay.MaxTimeValue = TheCIE.MaxAlarmToSilenceDelay;
                    tempTreeDelay.OnTimerChanged += TheCIE.OnChangeDelayTime;
                    tempTreeDelay.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDelay.Background = Brushes.White;
                    tempTreeDelay.ParentNodeName = tempParent.Name;
                    tempParent.Items.Add(tempTreeDelay);
                }

                indent_level--;
                indent = (indent_level * indent_size);
            }

            // The delays section is attached or returned like the sections before it.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (tempParent.Items.Count > 0)
                    {
                        TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                        if (item != null)
                        {
                            tempParent.Items.Remove(item);
                            HeaderTreeItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(tempParent);
                }
            }
            else if (buildnode == "PanelOptions_ControlDelays")
            {
                return tempParent;
            }
            
            // The hardwired section shows the panel's two inputs. For each input, its type decides
            // whether there is a full set of editable rows or a single fixed row.
            if (buildnode == "" || buildnode == "PanelOptions_Hardwired")
            {
                tempParent = new HeaderTreeViewItem((_TheWidth - indent)) { Tag = indent_level, Text = Properties.Resources.PanelOptions_Hardwired, Name = "PanelOptions_Hardwired" };
                indent_level++;
                indent = (indent_level * indent_size);

                // Input 1 is editable only when its stored type is Fire, Info, DoorRelease or
                // SoundersOnly. Any other type is shown as one fixed external hardwired row with
                // no handlers.
                if (
                    (TheCIE.PanelIOType1.Value == InputFireInfoType.Fire)||
                    (TheCIE.PanelIOType1.Value == InputFireInfoType.Info)||
                    (TheCIE.PanelIOType1.Value == InputFireInfoType.DoorRelease)||
                    (TheCIE.PanelIOType1.Value == InputFireInfoType.SoundersOnly)
                   )
                {
                    tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                    tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_Input1Type;
                    tempTreeDrop.Name = "PanelOptions_Input1Type";
                    // The choice list depends on firmware, tested from the highest level down:
                    // 6.1.0 or above gets PanelInputChoicesV601, 6.0.0 up to below 6.1.0 gets
                    // V600, and anything older gets V530. Testing 6.0.0 first would also catch
                    // 6.1.0 panels and hand them the V600 list.
                    if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        tempTreeDrop.ItemsSource = InputFireInfoTypeSetting.PanelInputChoicesV601;
                    }
                    else if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        tempTreeDrop.ItemsSource = InputFireInfoTypeSetting.PanelInputChoicesV600;
                    }
                    else
                    {
                        tempTreeDrop.ItemsSource = InputFireInfoTypeSetting.PanelInputChoicesV530;
                    }
                    tempTreeDrop.SelectedItem = BasicDescriptionLookup<InputFireInfoType>.GetChoice(TheCIE.PanelIOType1.Value);
                    tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOType1.OnSelectionChanged;
                    tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDrop.ParentNodeName = tempParent.Name;
                    tempTreeDrop.TheConfiguration = _TheConfig;
                    tempTreeDrop.Device = TheCIE;
                    tempParent.Items.Add(tempTreeDrop);


                     // Fire, DoorRelease and SoundersOnly inputs pick their zone from the fire
                     // zone list. Info inputs pick from the info list.
                     if ( TheCIE.PanelIOType1.Value == InputFireInfoType.Fire || 
                         TheCIE.PanelIOType1.Value == InputFireInfoType.DoorRelease ||
                         TheCIE.PanelIOType1.Value == InputFireInfoType.SoundersOnly)
                     {
                        //check if ID belongs to a fire zone
                         if (TheCIE.PanelIOZone1.TheType != TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire)
                         {
                             // A type change can leave PanelIOZone1 pointing at a zone of the
                             // other kind, so it is swapped for the fire-list zone with the same
                             // ID. The swap relies on FireList holding a zone with that ID,
                             // because indexing an empty result throws.
                             TheCIE.PanelIOZone1 = _TheConfig.Zones.FireList.Where(zn => zn.ID == TheCIE.PanelIOZone1.ID).ToList()[0];
                         }
                         tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                         tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_InputZone;
                         tempTreeDrop.Name = "PanelOptions_InputZone1";
                         // DataTag names the device property this dropdown edits, separately from
                         // the row's Name.
                         tempTreeDrop.DataTag = "PanelIOZone1";
                         tempTreeDrop.ItemsSource = _TheConfig.Zones.FireList;
                         tempTreeDrop.SelectedItem = TheCIE.PanelIOZone1;
                         // The handler is taken from PanelIOZone1 after the swap, so it is bound
                         // to the zone object shown as selected. Subscribing before the swap would
                         // bind it to the replaced object.
                         tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOZone1.OnSelectionChanged;
                         tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                         tempTreeDrop.ParentNodeName = tempParent.Name;
                         tempTreeDrop.TheConfiguration = _TheConfig;
                         tempTreeDrop.Device = TheCIE;
                         tempParent.Items.Add(tempTreeDrop);
                     }
                     else if (TheCIE.PanelIOType1.Value == InputFireInfoType.Info)
                     {
                        //check if ID belongs to an info zone
                         if (TheCIE.PanelIOZone1.TheType != TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info)
                         {
                             // Info inputs apply the same swap against InfoList, relying on an
                             // info zone with the same ID existing.
                             TheCIE.PanelIOZone1 = _TheConfig.Zones.InfoList.Where(zn => zn.ID == TheCIE.PanelIOZone1.ID).ToList()[0];
                         }
                         tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                         tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_InputZone;
                         tempTreeDrop.Name = "PanelOptions_InputZone1";
                         tempTreeDrop.DataTag = "PanelIOZone1";
                         tempTreeDrop.ItemsSource = _TheConfig.Zones.InfoList;
                         tempTreeDrop.SelectedItem = TheCIE.PanelIOZone1;
                         tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOZone1.OnSelectionChanged;
                         tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                         tempTreeDrop.ParentNodeName = tempParent.Name;
                         tempTreeDrop.TheConfiguration = _TheConfig;
                         tempTreeDrop.Device = TheCIE;
                         tempParent.Items.Add(tempTreeDrop);
                     }

                    // Latching rows exist only at firmware 6.1.0 or above. Older firmware shows
                    // neither the dropdown nor the fixed row and leaves PanelIOLatching1
                    // untouched.
                    if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        // Only Fire and SoundersOnly inputs let the user choose latching. Info and
                        // DoorRelease inputs go to the fixed row below.
                        if (
                            TheCIE.PanelIOType1.Value == InputFireInfoType.Fire ||
                            TheCIE.PanelIOType1.Value == InputFireInfoType.SoundersOnly
                            )
                        {
                            tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                            tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_NonLatching1;
                            tempTreeDrop.Name = "PanelOptions_NonLatching1";
                            tempTreeDrop.ItemsSource = BasicDescriptionLookup<InputLatchingType>.Choices;
                            tempTreeDrop.SelectedItem = BasicDescriptionLookup<InputLatchingType>.GetChoice(TheCIE.PanelIOLatching1.Value);
                            tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOLatching1.OnSelectionChanged;
                            tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                            tempTreeDrop.ParentNodeName = tempParent.Name;
                            tempTreeDrop.TheConfiguration = _TheConfig;
                            tempTreeDrop.Device = TheCIE;
                            tempTreeDrop.WarningText = Properties.Resources.EN54_ConflictTextUnselect;
                            // ShowWarning is set in both branches, so the row's state follows only
                            // the current values. A Fire input set to NonLatching shows the
                            // WarningText, while a SoundersOnly input never does, whatever its
                            // latching.
                            if(TheCIE.PanelIOType1.Value == InputFireInfoType.Fire && TheCIE.PanelIOLatching1.Value == InputLatchingType.NonLatching)
                            {
                                tempTreeDrop.ShowWarning = true;
                            }
                            else
                            {
                                tempTreeDrop.ShowWarning = false;
                            }
                            tempParent.Items.Add(tempTreeDrop);
                        }
                        else
                        {
                            tempTreeData = new InfoTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                            // For Info and DoorRelease inputs, latching is forced to NonLatching
                            // in the model during the build and shown read-only. Building this
                            // section can therefore change the stored configuration.
                            TheCIE.PanelIOLatching1.Value = InputLatchingType.NonLatching;
                            tempTreeData.Property.Text = Properties.Resources.PanelOptions_NonLatching1;
                            tempTreeData.Value.Text = TheCIE.PanelIOLatching1.Description;
                            tempTreeData.Name = "PanelOptions_NonLatching1";
                            tempParent.Items.Add(tempTreeData);
                        }
                    }

                    // The text for input 1 is entry 2 of TheCIE.LocationTexts. LocationIndex tells
                    // the row which entry it edits, and the text-change handler comes from that
                    // same entry.
                    tempTreeEdit = new LCDTreeViewItem((_TheWidth - indent), 2, 20) { Tag = indent_level };
                    tempTreeEdit.Property.Text = Properties.Resources.PanelOptions_Input1Text;
                    tempTreeEdit.Text = TheCIE.LocationTexts[2];
                    tempTreeEdit.LocationIndex = 2;
                    tempTreeEdit.Name = "PanelOptions_Input1Text";
                    tempTreeEdit.CanEdit = true;
                    tempTreeEdit.ParentNodeName = tempParent.Name;
                    tempTreeEdit.OnTextChanged += TheCIE.LocationTexts[2].OnTextChanged;
                    tempTreeEdit.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempParent.Items.Add(tempTreeEdit);
                }
                else
                {
                    // A non-editable input type produces only this fixed row. No zone, latching or
                    // location text row is built for that input.
                    tempTreeData = new InfoTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    tempTreeData.Property.Text = Properties.Resources.PanelOptions_Input1Type;
                    tempTreeData.Value.Text = Properties.Resources.Communications_ExternalHardwired;
                    tempTreeData.Name = "PanelOptions_Input1Type";
                    tempParent.Items.Add(tempTreeData);
                }

                // Input 2 repeats the input 1 logic with PanelIOType2, PanelIOZone2,
                // PanelIOLatching2 and location text entry 3. The two inputs are judged
                // independently, so one can be editable while the other shows as external
                // hardwired.
                if (
                    (TheCIE.PanelIOType2.Value == InputFireInfoType.Fire) ||
                    (TheCIE.PanelIOType2.Value == InputFireInfoType.Info) ||
                    (TheCIE.PanelIOType2.Value == InputFireInfoType.DoorRelease) ||
                    (TheCIE.PanelIOType2.Value == InputFireInfoType.SoundersOnly)
                   )
                {
                    tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                    tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_Input2Type;
                    tempTreeDrop.Name = "PanelOptions_Input2Type";
                    // The firmware cascade for input 2 is the same one used for input 1, again
                    // testing the highest level first.
                    if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        tempTreeDrop.ItemsSource = InputFireInfoTypeSetting.PanelInputChoicesV601;
                    }
                    else if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        tempTreeDrop.ItemsSource = InputFireInfoTypeSetting.PanelInputChoicesV600;
                    }
                    else
                    {
                        tempTreeDrop.ItemsSource = InputFireInfoTypeSetting.PanelInputChoicesV530;
                    }
                    tempTreeDrop.SelectedItem = BasicDescriptionLookup<InputFireInfoType>.GetChoice(TheCIE.PanelIOType2.Value);
                    tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOType2.OnSelectionChanged;
                    tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempTreeDrop.ParentNodeName = tempParent.Name;
                    tempTreeDrop.TheConfiguration = _TheConfig;
                    tempTreeDrop.Device = TheCIE;
                    tempParent.Items.Add(tempTreeDrop);

                    if (
                        TheCIE.PanelIOType2.Value == InputFireInfoType.Fire ||
                        TheCIE.PanelIOType2.Value == InputFireInfoType.DoorRelease ||
                        TheCIE.PanelIOType2.Value == InputFireInfoType.SoundersOnly
                       )
                    {
                        //check if ID belongs to a fire zone
                        if (TheCIE.PanelIOZone2.TheType != TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire)
                        {
                            // The fire zone swap for input 2 relies on FireList containing a zone
                            // with PanelIOZone2's ID.
                            TheCIE.PanelIOZone2 = _TheConfig.Zones.FireList.Where(zn => zn.ID == TheCIE.PanelIOZone2.ID).ToList()[0];
                        }
                        tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                        tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_InputZone;
                        tempTreeDrop.Name = "PanelOptions_InputZone2";
                        tempTreeDrop.DataTag = "PanelIOZone2";
                        tempTreeDrop.ItemsSource = _TheConfig.Zones.FireList;
                        tempTreeDrop.SelectedItem = TheCIE.PanelIOZone2;
                        tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOZone2.OnSelectionChanged;
                        tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                        tempTreeDrop.ParentNodeName = tempParent.Name;
                        tempTreeDrop.TheConfiguration = _TheConfig;
                        tempTreeDrop.Device = TheCIE;
                        tempParent.Items.Add(tempTreeDrop);

                    }
                    else if (TheCIE.PanelIOType2.Value == InputFireInfoType.Info)
                    {
                        //check if ID belongs to an info zone
                        if (TheCIE.PanelIOZone2.TheType != TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info)
                        {
                            // The info zone swap for input 2 relies on InfoList containing a zone
                            // with PanelIOZone2's ID.
                            TheCIE.PanelIOZone2 = _TheConfig.Zones.InfoList.Where(zn => zn.ID == TheCIE.PanelIOZone2.ID).ToList()[0];
                        }
                        tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                        tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_InputZone;
                        tempTreeDrop.Name = "PanelOptions_InputZone2";
                        tempTreeDrop.DataTag = "PanelIOZone2";
                        tempTreeDrop.ItemsSource = _TheConfig.Zones.InfoList;
                        tempTreeDrop.SelectedItem = TheCIE.PanelIOZone2;
                        tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOZone2.OnSelectionChanged;
                        tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                        tempTreeDrop.ParentNodeName = tempParent.Name;
                        tempTreeDrop.TheConfiguration = _TheConfig;
                        tempTreeDrop.Device = TheCIE;
                        tempParent.Items.Add(tempTreeDrop);
                    }
                    // As with input 1, the latching rows for input 2 need firmware 6.1.0 or above.
                    if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 1, 0,PanelTypeSettings.SmartCellCIE))
                    {
                        if (
                            TheCIE.PanelIOType2.Value == InputFireInfoType.Fire ||
                            TheCIE.PanelIOType2.Value == InputFireInfoType.SoundersOnly
                            )
                        {
                            tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                            tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_NonLatching2;
                            tempTreeDrop.Name = "PanelOptions_NonLatching2";
                            tempTreeDrop.ItemsSource = BasicDescriptionLookup<InputLatchingType>.Choices;
                            tempTreeDrop.SelectedItem = BasicDescriptionLookup<InputLatchingType>.GetChoice(TheCIE.PanelIOLatching2.Value);
                            tempTreeDrop.OnSelectionChanged += TheCIE.PanelIOLatching2.OnSelectionChanged;
                            tempTreeDrop.OnNodeChanged += TreeItem_OnNodeChanged;
                            tempTreeDrop.ParentNodeName = tempParent.Name;
                            tempTreeDrop.TheConfiguration = _TheConfig;
                            tempTreeDrop.Device = TheCIE;
                            tempTreeDrop.WarningText = Properties.Resources.EN54_ConflictTextUnselect;
                            // The warning shows only for a Fire input that is set to NonLatching.
                            if (TheCIE.PanelIOType2.Value == InputFireInfoType.Fire && TheCIE.PanelIOLatching2.Value == InputLatchingType.NonLatching)
                            {
                                tempTreeDrop.ShowWarning = true;
                            }
                            else
                            {
                                tempTreeDrop.ShowWarning = false;
                            }
                            tempParent.Items.Add(tempTreeDrop);
                        }
                        else
                        {
                            tempTreeData = new InfoTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                            // Input 2's latching is forced to NonLatching for Info and DoorRelease
                            // inputs, which writes to the model during the build.
                            TheCIE.PanelIOLatching2.Value = InputLatchingType.NonLatching;
                            tempTreeData.Property.Text = Properties.Resources.PanelOptions_NonLatching2;
                            tempTreeData.Value.Text = TheCIE.PanelIOLatching2.Description;
                            tempTreeData.Name = "PanelOptions_NonLatching2";
                            tempParent.Items.Add(tempTreeData);
                        }
                    }
                    // Input 2's text is entry 3 of LocationTexts. It is bound through
                    // LocationIndex and that entry's own text-change handler.
                    tempTreeEdit = new LCDTreeViewItem((_TheWidth - indent), 2, 20) { Tag = indent_level };
                    tempTreeEdit.Property.Text = Properties.Resources.PanelOptions_Input2Text;
                    tempTreeEdit.Text = TheCIE.LocationTexts[3];
                    tempTreeEdit.LocationIndex = 3;
                    tempTreeEdit.Name = "PanelOptions_Input2Text";
                    tempTreeEdit.CanEdit = true;
                    tempTreeEdit.ParentNodeName = tempParent.Name;
                    tempTreeEdit.OnTextChanged += TheCIE.LocationTexts[3].OnTextChanged;
                    tempTreeEdit.OnNodeChanged += TreeItem_OnNodeChanged;
                    tempParent.Items.Add(tempTreeEdit);
                }
                else
                {
                    // The fixed row for a non-editable input 2 shows the external hardwired text
                    // and nothing else.
                    tempTreeData = new InfoTreeViewItem((_TheWidth - indent)) { Tag = indent_level };
                    tempTreeData.Property.Text = Properties.Resources.PanelOptions_Input2Type;
                    tempTreeData.Value.Text = Properties.Resources.Communications_ExternalHardwired;
                    tempTreeData.Name = "PanelOptions_Input2Type";
                    tempParent.Items.Add(tempTreeData);
                }
                // The level drops back so the last section header lines up with the others.
                indent_level--;
                indent = (indent_level * indent_size);
            }
            // The hardwired section is attached or returned like the earlier sections.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (tempParent.Items.Count > 0)
                    {
                        TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                        if (item != null)
                        {
                            tempParent.Items.Remove(item);
                            HeaderTreeItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(tempParent);
                }
            }
            else if (buildnode == "PanelOptions_Hardwired")
            {
                return tempParent;
            }
            
            // The last section holds three enable/disable switches, none wired to node changes,
            // plus the editable panel name.
            if (buildnode == "" || buildnode == "PanelOptions_OtherOpts")
            {
                tempParent = new HeaderTreeViewItem((_TheWidth - indent)) { Tag = indent_level, Text = Properties.Resources.PanelOptions_OtherOpts, Name = "PanelOptions_OtherOpts" };
                indent_level++;
                indent = (indent_level * indent_size);

                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_EnergySave;
                tempTreeDrop.Name = "PanelOptions_EnergySave";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.EnergySaveMode.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.EnergySaveMode.OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_FaultEvntLatch;
                tempTreeDrop.Name = "PanelOptions_FaultEvntLatch";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.FaultsLatching.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.FaultsLatching.OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                tempTreeDrop = new DropDownTreeViewItem((_TheWidth - indent), null) { Tag = indent_level };
                tempTreeDrop.Property.Text = Properties.Resources.PanelOptions_ZonalOverride;
                tempTreeDrop.Name = "PanelOptions_ZonalOverride";
                tempTreeDrop.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                tempTreeDrop.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.ZoneDisplayOverride.Value);
                tempTreeDrop.OnSelectionChanged += TheCIE.ZoneDisplayOverride.OnSelectionChanged;
                tempTreeDrop.TheConfiguration = _TheConfig;
                tempTreeDrop.Device = TheCIE;
                tempParent.Items.Add(tempTreeDrop);

                tempTreeEdit = new LCDTreeViewItem((_TheWidth - indent), 2, 20) { Tag = indent_level };
                tempTreeEdit.Property.Text = Properties.Resources.PanelOptions_PanelName;
                // The panel name is entry 1 of LocationTexts, edited through that entry's own
                // handler.
                tempTreeEdit.Text = TheCIE.LocationTexts[1];
                tempTreeEdit.LocationIndex = 1;
                tempTreeEdit.Name = "PanelOptions_PanelName";
                tempTreeEdit.CanEdit = true;
                tempTreeEdit.ParentNodeName = tempParent.Name;
                tempTreeEdit.OnTextChanged += TheCIE.LocationTexts[1].OnTextChanged;
                tempTreeEdit.OnNodeChanged += TreeItem_OnNodeChanged;
                // The panel name is limited to one row with a RowLength of 13, shorter than the 20
                // used for the maintenance message.
                tempTreeEdit.Rows = 1;
                tempTreeEdit.RowLength = 13;
                tempParent.Items.Add(tempTreeEdit);

                indent_level--;
                indent = (indent_level * indent_size);
            }

            // The final section is attached or returned. After it, a full build has placed every
            // section that its firmware allows under the root.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (tempParent.Items.Count > 0)
                    {
                        TreeViewItem item = tempParent.Items[0] as TreeViewItem;
                        if (item != null)
                        {
                            tempParent.Items.Remove(item);
                            HeaderTreeItem.Items.Add(item);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(tempParent);
                }
            }
            else if (buildnode == "PanelOptions_OtherOpts")
            {
                return tempParent;
            }
            // This is reached on a full build, returning the populated root. It is also reached
            // when buildnode named no section that was built, in which case HeaderTreeItem is
            // returned as this call found it.
            return HeaderTreeItem;
        }

    }
}
