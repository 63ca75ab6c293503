/*
 * Builds display-only WPF TreeView branches that show the settings of the configuration's CIE
 * device as labelled property/value rows. Each of the three public Build methods takes a starting
 * depth and creates a new HeaderTreeViewItem root. Under that root it adds group headers and
 * InfoTreeViewItem rows, reading every value from the Configuration passed to the constructor at
 * the moment of the call. The depth sets each item's Tag and, through indent_size, how much is
 * taken off the available width. The methods share the indent and HeaderTreeItem fields, which
 * each call overwrites. The branches are returned to the caller, which attaches them; nothing here
 * adds to the stored TreeView.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System;

namespace QuadeTo.UIComponents.WPF
{
    public partial class BuildTree
    {
        /// <summary>
        /// Source of every value shown. Each Build method calls GetCIEDevice on it when it runs, so
        /// building a branch again reflects any edits made since the last build.
        /// </summary>
        private readonly Configuration _TheConfig;
        /// <summary>
        /// Scratch pixel offset, always set to the current depth times indent_size just before an
        /// item is created. GetIndent returns whatever value the most recent build step left here.
        /// </summary>
        private double indent;
        public double GetIndent()
        {
            return indent;
        }
        /// <summary>
        /// Pixels of indentation per depth level. With a width of 400, a header at depth 0 is
        /// created 400 wide, its rows at depth 1 are 380 wide, and rows at depth 2 are 360 wide.
        /// </summary>
        private readonly double indent_size = 20;
        public double GetIndent_size()
        {
            return indent_size;
        }
        /// <summary>
        /// Set by the constructors. Each Build method has a parameter of the same name that hides
        /// this field, so the depth used while building comes from the caller's argument.
        /// </summary>
        private readonly int indent_level;
        /// <summary>
        /// Full width from which the per-level indent is subtracted when each item is created.
        /// </summary>
        private readonly double _TheWidth;
        /// <summary>
        /// The tree handed to the constructor, exposed through TheTree. The Build methods return
        /// items instead of inserting them, so the caller decides where each branch goes.
        /// </summary>
        private TreeView _TheTree;
        /// <summary>
        /// Holds the list the constructor received. Only the reference is stored, so the caller and
        /// this object see the same list object, and items added or removed through either one are
        /// visible to both.
        /// </summary>
        public List<string> ExpandedNodes
        {
            get { return _ExpandedNodes; }
            set { _ExpandedNodes = value; }
        }
        public TreeView TheTree
        {
            get { return _TheTree; }
            set { _TheTree = value; }
        }
        /// <summary>
        /// Root of the branch being built. Each Build method replaces it with a new item and
        /// returns that item, so a branch returned earlier stays intact for the caller.
        /// </summary>
        private HeaderTreeViewItem HeaderTreeItem;
        private List<string> _ExpandedNodes;
        public bool ExpandingNodes;
        private CaldaTia.CIE TheCIE;
        private BuildTree TheBuildTree;
        /// <summary>
        /// This overload takes the TreeView held by an TELLERA_UI_TreeView. Apart from that it
        /// matches the overload that takes a TreeView directly.
        /// </summary>
        public BuildTree(Configuration config, int indentlevel, double thewidth, TELLERA_UI_TreeView theTreeView, ref List<string>
            ExpandedNodes)
        {
            // The constructor only stores values and builds nothing. No tree items exist until one
            // of the Build methods is called.
            _TheConfig = config;
            indent_level = indentlevel;
            _TheWidth = thewidth;
            // The inner TreeView is read once here. If the wrapper later exposes a different tree,
            // this object keeps the one it read at construction.
            _TheTree = theTreeView.TheTree;
            // The parameter shares the property's name, so this. is needed to reach the property.
            // Only the list reference is copied, which means a later reassignment of the caller's
            // ref variable does not change what is stored here.
            this.ExpandedNodes = ExpandedNodes;
        }
        /// <summary>
        /// Same as the overload above, except that the TreeView is given directly instead of being
        /// taken from a wrapper.
        /// </summary>
        public BuildTree(Configuration config, int indentlevel, double thewidth, TreeView theTreeView, ref List<string>
            ExpandedNodes)
        {
            _TheConfig = config;
            indent_level = indentlevel;
            _TheWidth = thewidth;
            _TheTree = theTreeView;
            this.ExpandedNodes = ExpandedNodes;
        }
        /// <summary>
        /// Builds the general tab: a header at the given depth and three rows one level below it,
        /// showing the system ident, the software package description and the first location text.
        /// The local copy of indent_level is changed along the way; the caller's value is not.
        /// </summary>
        public HeaderTreeViewItem BuildPanelSettingsTree(int indent_level)
        {
            InfoTreeViewItem TreeBranch;
            int lngCommsLibLowDev,
                lngCommsLibHighDev,
                lngCommsLibLowInput,
                lngCommsLibHighInput,
                lngCommsLow;
            var cie = _TheConfig.GetCIEDevice();
            var lstTheSoftwarePackages = new List<string>();
            foreach (var v in CaldaTia.BasicDescriptionLookup<CaldaTia.SoftwarePackages>.Choices)
            {
                lngCommsLibLowDev = 0;
                lngCommsLibHighDev = 0;
                lngCommsLibLowInput = 0;
                lngCommsLibHighInput = 0;
                lngCommsLow = 0;
                _TheConfig.GetPackDimensions((CaldaTia.SoftwarePackages)v.Value, ref lngCommsLibLowDev, ref lngCommsLibHighDev, ref lngCommsLibLowInput, ref lngCommsLibHighInput, ref lngCommsLow);
                if (v.Value != 0 && (lngCommsLibLowDev >= _TheConfig.GetHighestUsedAddress(CaldaTia.FireInfoType.Fire, false) && lngCommsLibLowInput >= _TheConfig.GetHighestUsedAddress(CaldaTia.FireInfoType.Info, false)))
                {
                    lstTheSoftwarePackages.Add(v.Description);
                }
            }
            // The header's width comes from the starting depth. For example, depth 1 with a width
            // of 400 gives an indent of 20 and a header width of 380.
            indent = indent_level * indent_size;
            // Tag records the depth as a boxed int, and Name is a fixed identifier for this
            // header.
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.CIE_General_Tab,
                Name = "CIE_General_Tab"
            };
            // The depth is raised once and then kept for all three rows, so they share one width
            // and one Tag and line up under the header.
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.Device_Edit_002;
            // This row fetches the device from the configuration again; the two rows after it use
            // the cie variable fetched at the top of the method.
            TreeBranch.Value.Text = _TheConfig.GetCIEDevice().TheIdent.ToString();
            TreeBranch.Name = "CIE_General_SystemIdent";
            HeaderTreeItem.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.CIE_General_SoftwarePack;
            TreeBranch.Value.Text = cie.Software_Package.Description;
            TreeBranch.Name = "CIE_General_SoftwarePack";
            HeaderTreeItem.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.CIE_General_FrontScreen;
            // Index 0 of LocationTexts is the text shown for the front screen. The panel name and
            // the input texts in the options tree come from GetLocation instead.
            TreeBranch.Value.Text = cie.LocationTexts[0].ToString();
            TreeBranch.Name = "CIE_General_FrontScreen";
            HeaderTreeItem.Items.Add(TreeBranch);
            return HeaderTreeItem;
        }
        /// <summary>
        /// Builds the panel options tab. Seven groups are always added in a fixed order: system
        /// time, maintenance, control panel, buzzer, delays, hardwired inputs and other options. A
        /// SmartDoor group is inserted after system time when the firmware is new enough. Group
        /// headers sit at depth+1 and their rows at depth+2.
        /// </summary>
        public HeaderTreeViewItem BuildPanelOptionsTree(int indent_level)
        {
            InfoTreeViewItem TreeBranch;
            HeaderTreeViewItem ThisBranch;
            indent = indent_level * indent_size;
            var cie = _TheConfig.GetCIEDevice();
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.CIE_Panel_Tab,
                Name = "CIE_Panel_Tab"
            };
            // Every group follows the same steps. The depth goes up for the group header, up again
            // for its rows, then down one before the header is added to the root, so the next
            // group's header is created at group depth.
            indent_level += 1;
            indent = indent_level * indent_size;
            ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PanelOptions_SystemTime,
                Name = "PanelOptions_SystemTime"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Time;
            // The panel's clock is shown as the PC's current time shifted by the stored offset.
            // For example, a PC time of 10:00 with an offset of +1 hour shows 11:00. The value is
            // fixed when the row is built and does not tick, and the format follows the current
            // culture.
            TreeBranch.Value.Text = System.DateTime.Now.Add(_TheConfig.SystemTimeOffset).ToShortTimeString();
            TreeBranch.Name = "PanelOptions_Time";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Date;
            // The date uses the same offset, so an offset that crosses midnight also moves the
            // date that is shown.
            TreeBranch.Value.Text = System.DateTime.Now.Add(_TheConfig.SystemTimeOffset).ToShortDateString();
            TreeBranch.Name = "PanelOptions_Date";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_DateFormat;
            TreeBranch.Value.Text = cie.SysTimeDateFormat.Description;
            TreeBranch.Name = "PanelOptions_DateFormat";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_TimeZone;
            TreeBranch.Value.Text = _TheConfig.TimeZoneDisplayName;
            TreeBranch.Name = "PanelOptions_TimeZone";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_UpdateComms;
            TreeBranch.Value.Text = cie.SystimeUpdateViaCommsModule.Description;
            TreeBranch.Name = "PanelOptions_UpdateComms";
            ThisBranch.Items.Add(TreeBranch);
            // Going back one level before adding the group is what lets the following group header
            // be created at the group depth with the matching width.
            indent_level -= 1;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(ThisBranch);
            // The SmartDoor group appears only when the device's firmware level compares greater
            // than or equal to 6.0.0 for the SmartCellCIE panel type. Below that level the group
            // is skipped entirely and the root's child indices shift by one.
            if (cie.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = Properties.Resources.SmartDoor_GroupBox,
                    Name = "SmartDoor_GroupBox"
                };
                // The group's own depth change is inside the if block, so skipping the block
                // leaves both the depth and the indent unchanged for the maintenance group.
                indent_level += 1;
                indent = indent_level * indent_size;
                TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                TreeBranch.Property.Text = Properties.Resources.SmartDoor_ReleaseRequired;
                TreeBranch.Value.Text = cie.SmartDoorReleaseTimeRequired.Description;
                TreeBranch.Name = "SmartDoor_ReleaseRequired";
                ThisBranch.Items.Add(TreeBranch);
                TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                TreeBranch.Property.Text = Properties.Resources.SmartDoor_ReleaseTime;
                // HH gives a 24-hour clock, so a release at 6:05 pm shows as 18:05.
                TreeBranch.Value.Text = cie.ReleaseTime.ToString("HH:mm");
                TreeBranch.Name = "SmartDoor_ReleaseTime";
                ThisBranch.Items.Add(TreeBranch);
                TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                TreeBranch.Property.Text = Properties.Resources.SmartDoor_DaysOfWeek;
                TreeBranch.Value.Text = cie.SmartDoorDaysOfWeekText;
                TreeBranch.Name = "SmartDoor_DaysOfWeek";
                ThisBranch.Items.Add(TreeBranch);
                TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                TreeBranch.Property.Text = Properties.Resources.SmartDoor_AllReleased;
                TreeBranch.Value.Text = cie.SmartDoorAllReleased.Description;
                TreeBranch.Name = "SmartDoor_AllReleased";
                ThisBranch.Items.Add(TreeBranch);
                indent_level -= 1;
                indent = indent_level * indent_size;
                HeaderTreeItem.Items.Add(ThisBranch);
            }
            ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PanelOptions_Maintenance,
                Name = "PanelOptions_Maintenance"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_MaintReminder;
            TreeBranch.Value.Text = cie.MaintenanceReminder.Description;
            TreeBranch.Name = "PanelOptions_MaintReminder";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_MaintDate;
            // The short date pattern comes from the current culture, so the same date can read
            // differently on different PCs.
            TreeBranch.Value.Text = cie.MaintenanceDate.ToShortDateString();
            TreeBranch.Name = "PanelOptions_MaintDate";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_MaintMsg;
            TreeBranch.Value.Text = cie.MaintenanceMessage.ToString();
            TreeBranch.Name = "PanelOptions_MaintMsg";
            ThisBranch.Items.Add(TreeBranch);
            indent_level -= 1;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(ThisBranch);
            ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PanelOptions_ControlPanel,
                Name = "PanelOptions_ControlPanel"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_SilBeforeReset;
            TreeBranch.Value.Text = cie.ButtonSilenceBeforeReset.Description;
            TreeBranch.Name = "PanelOptions_SilBeforeReset";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Func1;
            // Slots 0 and 1 of FunctionButtons feed the Func1 and Func2 rows respectively.
            TreeBranch.Value.Text = cie.FunctionButtons[0].Description;
            TreeBranch.Name = "PanelOptions_Func1";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Func2;
            TreeBranch.Value.Text = cie.FunctionButtons[1].Description;
            TreeBranch.Name = "PanelOptions_Func2";
            ThisBranch.Items.Add(TreeBranch);
            indent_level -= 1;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(ThisBranch);
            ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PanelOptions_ControlBuzzer,
                Name = "PanelOptions_ControlBuzzer"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_BuzzFire;
            TreeBranch.Value.Text = cie.Buzzer_Alarm.Description;
            TreeBranch.Name = "PanelOptions_BuzzFire";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_BuzzFault;
            TreeBranch.Value.Text = cie.Buzzer_Fault.Description;
            TreeBranch.Name = "PanelOptions_BuzzFault";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_BuzzAlert;
            TreeBranch.Value.Text = cie.Buzzer_Information_Alerts.Description;
            TreeBranch.Name = "PanelOptions_BuzzAlert";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_BuzzInfoFault;
            TreeBranch.Value.Text = cie.Buzzer_Information_Faults.Description;
            TreeBranch.Name = "PanelOptions_BuzzInfoFault";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_KeyVol;
            TreeBranch.Value.Text = cie.Buzzer_Keypad.Description;
            TreeBranch.Name = "PanelOptions_KeyVol";
            ThisBranch.Items.Add(TreeBranch);
            indent_level -= 1;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(ThisBranch);
            ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PanelOptions_ControlDelays,
                Name = "PanelOptions_ControlDelays"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_DelayTime1;
            // mm\:ss shows only minutes and seconds, with the colon escaped as a literal. A value
            // of 1 minute 30 seconds shows as 01:30; any hours component is not shown.
            TreeBranch.Value.Text = cie.FireDelayTime.ToString("mm\\:ss");
            TreeBranch.Name = "PanelOptions_DelayTime";
            ThisBranch.Items.Add(TreeBranch);
            // The second delay row uses the same 6.0.0 firmware gate as the SmartDoor group. When
            // it is skipped, the rows after it move up one position within this group.
            if (cie.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                TreeBranch.Property.Text = Properties.Resources.PanelOptions_2ndDelayTime1;
                TreeBranch.Value.Text = cie.Fire2ndDelayTime.ToString("mm\\:ss");
                TreeBranch.Name = "PanelOptions_2ndDelayTime";
                ThisBranch.Items.Add(TreeBranch);
            }
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_FireRlyDelay;
            TreeBranch.Value.Text = cie.DelayFireRelay.Description;
            TreeBranch.Name = "PanelOptions_FireRlyDelay";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            // The label is built from two resource strings joined by a space. The row's Name still
            // uses only the first key.
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_SoundDelay + " " + Properties.Resources.PanelOptions_SoundDelay1;
            TreeBranch.Value.Text = cie.DelayGlobalSoundersAndOutputs.Description;
            TreeBranch.Name = "PanelOptions_SoundDelay";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_FaultRlyDelay;
            TreeBranch.Value.Text = cie.DelayFaultRelay.Description;
            TreeBranch.Name = "PanelOptions_FaultRlyDelay";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_FaultDelay;
            TreeBranch.Value.Text = cie.FaultDelayTime.ToString("mm\\:ss");
            TreeBranch.Name = "PanelOptions_FaultDelay";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_SilenceOutputsEnable;
            TreeBranch.Value.Text = cie.DelayGlobalSilence.Description;
            TreeBranch.Name = "PanelOptions_SilenceOutputsEnable";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_DelayToSilence1 + " " + Properties.Resources.PanelOptions_DelayToSilence2;
            TreeBranch.Value.Text = cie.AlarmToSilenceDelay.ToString("mm\\:ss");
            TreeBranch.Name = "PanelOptions_DelayToSilence1";
            ThisBranch.Items.Add(TreeBranch);
            indent_level -= 1;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(ThisBranch);
            ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PanelOptions_Hardwired,
                Name = "PanelOptions_Hardwired"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Input1Type;
            TreeBranch.Value.Text = cie.PanelIOType1.Description;
            TreeBranch.Name = "PanelOptions_Input1Type";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_InputZone;
            // Both zone rows use the same label resource. They are told apart only by the names
            // InputZone1 and InputZone2.
            TreeBranch.Value.Text = cie.PanelIOZone1.ToString();
            TreeBranch.Name = "PanelOptions_InputZone1";
            ThisBranch.Items.Add(TreeBranch);
            // The latching rows require firmware 6.1.0 or higher, which is a higher gate than the
            // 6.0.0 one above. A 6.0.x panel therefore shows the SmartDoor and second delay rows
            // but not these.
            if (cie.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 1, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                TreeBranch.Property.Text = Properties.Resources.PanelOptions_NonLatching1;
                TreeBranch.Value.Text = cie.PanelIOLatching1.Description;
                TreeBranch.Name = "PanelOptions_NonLatching1";
                ThisBranch.Items.Add(TreeBranch);
            }
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Input1Text;
            // GetLocation(2) and GetLocation(3) give the texts for inputs 1 and 2. GetLocation(1)
            // is used further down for the panel name.
            TreeBranch.Value.Text = cie.GetLocation(2);
            TreeBranch.Name = "PanelOptions_Input1Text";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Input2Type;
            TreeBranch.Value.Text = cie.PanelIOType2.Description;
            TreeBranch.Name = "PanelOptions_Input2Type";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_InputZone;
            TreeBranch.Value.Text = cie.PanelIOZone2.ToString();
            TreeBranch.Name = "PanelOptions_InputZone2";
            ThisBranch.Items.Add(TreeBranch);
            if (cie.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 1, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                TreeBranch.Property.Text = Properties.Resources.PanelOptions_NonLatching2;
                TreeBranch.Value.Text = cie.PanelIOLatching2.Description;
                TreeBranch.Name = "PanelOptions_NonLatching2";
                ThisBranch.Items.Add(TreeBranch);
            }
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_Input2Text;
            TreeBranch.Value.Text = cie.GetLocation(3);
            TreeBranch.Name = "PanelOptions_Input2Text";
            ThisBranch.Items.Add(TreeBranch);
            indent_level -= 1;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(ThisBranch);
            ThisBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PanelOptions_OtherOpts,
                Name = "PanelOptions_OtherOpts"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_EnergySave;
            TreeBranch.Value.Text = cie.EnergySaveMode.Description;
            TreeBranch.Name = "PanelOptions_EnergySave";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_FaultEvntLatch;
            TreeBranch.Value.Text = cie.FaultsLatching.Description;
            TreeBranch.Name = "PanelOptions_FaultEvntLatch";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_ZonalOverride;
            TreeBranch.Value.Text = cie.ZoneDisplayOverride.Description;
            TreeBranch.Name = "PanelOptions_ZonalOverride";
            ThisBranch.Items.Add(TreeBranch);
            TreeBranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            TreeBranch.Property.Text = Properties.Resources.PanelOptions_PanelName;
            TreeBranch.Value.Text = cie.GetLocation(1);
            TreeBranch.Name = "PanelOptions_PanelName";
            ThisBranch.Items.Add(TreeBranch);
            indent_level -= 1;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(ThisBranch);
            return HeaderTreeItem;
        }
        /// <summary>
        /// Builds the user tab. It adds a PIN mode group first, then one header per entry in the
        /// device's user list, in list order. Each user header gets name and access-level rows, a
        /// row for each permission whose visibility flag is set, and master and key user rows.
        /// </summary>
        public HeaderTreeViewItem BuildUserOptionsTree(int indent_level)
        {
            InfoTreeViewItem Infobranch;
            HeaderTreeViewItem HeaderBranch;
            // Running count of users, starting at 1, that is appended to each row Name so that
            // rows for different users get different names.
            int index1 = 0;
            var cie = _TheConfig.GetCIEDevice();
            indent = indent_level * indent_size;
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.CIE_User_Tab,
                Name = "CIE_User_Tab"
            };
            indent_level += 1;
            indent = indent_level * indent_size;
            HeaderBranch = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Properties.Resources.PinMode_Heading,
                Name = "PinMode"
            };
            // The PIN mode setting row sits two levels below the root, under its own group header.
            indent_level += 1;
            indent = indent_level * indent_size;
            Infobranch = new InfoTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            Infobranch.Property.Text = Properties.Resources.PinMode_Setting;
            Infobranch.Value.Text = cie.PinMode.Description;
            Infobranch.Name = "PinModeSetting";
            HeaderBranch.Items.Add(Infobranch);
            HeaderTreeItem.Items.Add(HeaderBranch);
            // The depth steps back so that each user header is tagged at the same level as the PIN
            // mode group.
            indent_level -= 1;
            foreach (var obj in cie.UserList)
            {
                // The count goes up before it is used, so the first user's rows are named with 1,
                // for example UserName1 and UserLevel1.
                index1 += 1;
                // The header Name uses the user's own UserIndex, while the rows beneath it use the
                // running count. The two numbers need not match.
                HeaderBranch = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = obj.UserHeading,
                    Name = "User_" + obj.UserIndex.ToString()
                };
                indent_level += 1;
                indent = indent_level * indent_size;
                Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                Infobranch.Property.Text = Properties.Resources.UserManagement_UserName;
                Infobranch.Value.Text = obj.UserName.ToString();
                Infobranch.Name = "UserName" + index1.ToString();
                HeaderBranch.Items.Add(Infobranch);
                Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                Infobranch.Property.Text = Properties.Resources.UserManagement_AccessLevel;
                // The access level row shows the description of the user's code feature.
                Infobranch.Value.Text = obj.CodeFeature.Description.ToString();
                Infobranch.Name = "UserLevel" + index1.ToString();
                HeaderBranch.Items.Add(Infobranch);
                // Each permission row is added only when its IsVisible flag is true. This means
                // the number and positions of rows can differ from one user to the next.
                if (obj.SoundAlarmsButtonIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_SoundAlarms;
                    Infobranch.Value.Text = obj.SoundAlarmsButton.ToString();
                    Infobranch.Name = "UserPin_SoundAlarms" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                if (obj.SilenceAlarmsButtonIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_SilenceAlarms;
                    Infobranch.Value.Text = obj.SilenceAlarmsButton.ToString();
                    Infobranch.Name = "UserPin_SilenceAlarms" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                if (obj.ResetButtonIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_Reset;
                    Infobranch.Value.Text = obj.ResetButton.ToString();
                    Infobranch.Name = "UserPin_Reset" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                if (obj.Function1ButtonIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_F1Button;
                    Infobranch.Value.Text = obj.Function1Button.ToString();
                    Infobranch.Name = "UserPin_F1Button" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                if (obj.Function2ButtonIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_F2Button;
                    Infobranch.Value.Text = obj.Function2Button.ToString();
                    Infobranch.Name = "UserPin_F2Button" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                if (obj.ConfigureDisablementsIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_Disable;
                    Infobranch.Value.Text = obj.ConfigureDisablements.ToString();
                    Infobranch.Name = "UserPin_Disable" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                if (obj.SetTimeDateIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_TimeDate;
                    Infobranch.Value.Text = obj.SetTimeDate.ToString();
                    Infobranch.Name = "UserPin_TimeDate" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                if (obj.ViewEventLogsIsVisible)
                {
                    Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_ViewLogs;
                    Infobranch.Value.Text = obj.ViewEventLogs.ToString();
                    Infobranch.Name = "UserPin_ViewLogs" + index1.ToString();
                    HeaderBranch.Items.Add(Infobranch);
                }
                // The master user and key user rows are added for every user, whatever the
                // visibility flags are.
                Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_MasterUser;
                Infobranch.Value.Text = obj.MasterUser.ToString();
                Infobranch.Name = "UserPin_MasterUser" + index1.ToString();
                HeaderBranch.Items.Add(Infobranch);
                Infobranch = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level
                };
                Infobranch.Property.Text = Resources.MoreTextStrings.UserPin_KeyUser;
                Infobranch.Value.Text = obj.KeyUser.ToString();
                Infobranch.Name = "UserPin_KeyUser" + index1.ToString();
                HeaderBranch.Items.Add(Infobranch);
                // The depth is restored so the next user's header is created at header level with
                // the matching width.
                indent_level -= 1;
                indent = indent_level * indent_size;
                HeaderTreeItem.Items.Add(HeaderBranch);
            }
            // With an empty user list, the returned root holds only the PIN mode group.
            return HeaderTreeItem;
        }
    }
}
