/*
 * Builds the editable tree views for the panel's system, user and zone options from the CIE
 * device, user list and zone lists held in _TheConfig. Each builder creates a header item, nests
 * subheadings and setting rows under it at widths that shrink with the indent level, and hooks
 * each row's change events straight to the matching setting object so that edits write back into
 * the configuration. The system builder can also rebuild one subheading on its own, chosen by
 * name, and when the compact tree option is on it lifts rows out of their subheadings and places
 * them directly under the header. All three builders share the HeaderTreeItem, indent and
 * TheBuildTree members, and each full build replaces HeaderTreeItem.
 */
using CaldaTia;
using BrabeTra;
using QuadeTo.Resources;
using TELLERA_System.TELLERA_System_Structure;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    using Resources = QuadeTo.Properties.Resources;

    public partial class BuildTree
    {
        /// <summary>
        /// When buildnode is empty this returns the whole system tab. When buildnode equals one
        /// subheading's Name, for example "SystemOptions_DeviceLED", it returns only that
        /// subheading, built fresh from the current CIE values. A buildnode that matches no section
        /// builds nothing and returns the HeaderTreeItem member as it already was.
        /// </summary>
        public HeaderTreeViewItem BuildSystemOptionsTreeEdit(int indent_level, string buildnode = "", object _parent = null)
        {
            // SubHeading and Item are reused by every section. SubHeading stays null until some
            // section has run, which is why the attach loops check it.
            HeaderTreeViewItem SubHeading = null;
            DropDownTreeViewItem Item = null;

            #region [BuildTree Code]

            // Only a BuildTree passed as _parent replaces TheBuildTree. Null or any other object
            // leaves the current value in place.
            BuildTree asBuild = _parent as BuildTree;

            if (asBuild != null)
            {
                TheBuildTree = asBuild;
            }

            #endregion

            // Every row in this method reads its starting value from this one CIE device and
            // writes changes back into it.
            CIE TheCIE = _TheConfig.GetCIEDevice();

            // indent grows by indent_size for each level, and each item is made _TheWidth - indent
            // wide. For example, at indent_level 3 a row is three indent_size units narrower than
            // _TheWidth.
            indent = indent_level * indent_size;

            // The tab header is created only on a full build. A partial rebuild leaves the
            // existing HeaderTreeItem untouched and returns the subheading instead.
            if (buildnode == "")
            {
                HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = Resources.CIE_System_Tab,
                    Name = "CIE_System_Tab",
                };
            }

            // The tone subheading sits one level below the indent_level passed in, and its three
            // rows sit two levels below. The decrement at the end leaves indent_level one above
            // the caller's value, and the next two sections reuse that level for their
            // subheadings.
            if (buildnode == "" || buildnode == "SystemOptions_ToneSelect")
            {
                indent_level++;
                indent = indent_level * indent_size;
                SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = Resources.SystemOptions_ToneSelect,
                    Name = "SystemOptions_ToneSelect",
                };

                indent_level++;
                indent = indent_level * indent_size;

                // Each tone row lists every ToneSettings choice and preselects the one that
                // matches the stored value. The row's OnSelectionChanged is hooked to the
                // setting's own handler, so a pick goes straight to TheCIE.FireTone.
                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                Item.Property.Text = Resources.SystemOptions_FireTone;
                Item.Name = "SystemOptions_FireTone";
                Item.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                Item.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(TheCIE.FireTone.Value);
                Item.OnSelectionChanged += TheCIE.FireTone.OnSelectionChanged;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                SubHeading.Items.Add(Item);

                // This row is labelled as the two-stage tone but edits AlertTone. It uses the same
                // choice list as the fire tone.
                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                Item.Property.Text = Resources.SystemOptions_TwoStageTone;
                Item.Name = "SystemOptions_TwoStageTone";
                Item.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                Item.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(TheCIE.AlertTone.Value);
                Item.OnSelectionChanged += TheCIE.AlertTone.OnSelectionChanged;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                // IsEnabled is set once here from the current sounder mode: true only for
                // TwoStage. Nothing in this method updates it when the mode changes later.
                Item.IsEnabled = (TheCIE.ResoundSounderOperation.Value == SounderOperationType.TwoStage);
                SubHeading.Items.Add(Item);

                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                Item.Property.Text = Resources.SystemOptions_InfoTone;
                Item.Name = "SystemOptions_InfoTone";
                Item.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                Item.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(TheCIE.InformationTone.Value);
                Item.OnSelectionChanged += TheCIE.InformationTone.OnSelectionChanged;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                SubHeading.Items.Add(Item);

                indent_level--;
                indent = indent_level * indent_size;
            }

            // After each section, a full build attaches it. With CompactTree enabled, the rows are
            // moved out of the subheading and placed directly under the tab header, so the
            // subheading level disappears. Otherwise the subheading itself is added. A partial
            // build of this section returns the subheading here and skips everything after it.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    // Taking index 0 on each pass keeps the rows in their original order and
                    // empties the subheading.
                    while (SubHeading != null && SubHeading.Items.Count > 0)
                    {
                        TreeViewItem TVI = SubHeading.Items[0] as TreeViewItem;
                        if (TVI != null)
                        {
                            // A WPF item can have only one logical parent. It must be removed from
                            // the subheading before it is added to the header, or the Add would
                            // throw.
                            SubHeading.Items.Remove(TVI);
                            HeaderTreeItem.Items.Add(TVI);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(SubHeading);
                }
            }
            else if (buildnode == "SystemOptions_ToneSelect")
            {
                return SubHeading;
            }

            // On a full build this subheading lands at the level the tone section left behind. On
            // a partial build it uses indent_level exactly as passed, because nothing increments
            // it first. For example, with indent_level 1 a full build puts the subheading at 2 and
            // the row at 3, while a partial build puts them at 1 and 2.
            if (buildnode == "" || buildnode == "SystemOptions_SounderDur")
            {
                SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = Resources.SystemOptions_SounderDur,
                    Name = "SystemOptions_SounderDur",
                };
                indent_level++;
                indent = indent_level * indent_size;

                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                Item.Property.Text = Resources.SystemOptions_SounderDur;
                // The row name ends in 1 so it differs from the subheading name
                // "SystemOptions_SounderDur", which also serves as the buildnode key.
                Item.Name = "SystemOptions_SounderDur1";
                // Offers every SounderDurationType choice and preselects the stored resound
                // duration.
                Item.ItemsSource = BasicDescriptionLookup<SounderDurationType>.Choices;
                Item.SelectedItem = BasicDescriptionLookup<SounderDurationType>.GetChoice(TheCIE.ResoundSounderDuration.Value);
                Item.OnSelectionChanged += TheCIE.ResoundSounderDuration.OnSelectionChanged;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                SubHeading.Items.Add(Item);
                indent_level--;
                indent = indent_level * indent_size;
            }

            // This attach-or-return step works the same way as the one after the tone section.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (SubHeading != null && SubHeading.Items.Count > 0)
                    {
                        TreeViewItem TVI = SubHeading.Items[0] as TreeViewItem;
                        if (TVI != null)
                        {
                            SubHeading.Items.Remove(TVI);
                            HeaderTreeItem.Items.Add(TVI);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(SubHeading);
                }
            }
            else if (buildnode == "SystemOptions_SounderDur")
            {
                return SubHeading;
            }

            // The device LED section follows the same level pattern as the duration section:
            // subheading at the current level, one row one level deeper.
            if (buildnode == "" || buildnode == "SystemOptions_DeviceLED")
            {
                SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = Resources.SystemOptions_DeviceLED,
                    Name = "SystemOptions_DeviceLED",
                };
                indent_level++;
                indent = indent_level * indent_size;

                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                Item.Property.Text = Resources.SystemOptions_DeviceHealthy;
                Item.Name = "SystemOptions_DeviceHealthy";
                // The healthy-LED row offers only the shared enable/disable pair. Its starting
                // selection comes from the EnableDisableSettings lookup.
                Item.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                Item.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.DeviceHealthyLED.Value);
                Item.OnSelectionChanged += TheCIE.DeviceHealthyLED.OnSelectionChanged;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                SubHeading.Items.Add(Item);
                indent_level--;
                indent = indent_level * indent_size;
            }

            // The attach-or-return step for the device LED section.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (SubHeading != null && SubHeading.Items.Count > 0)
                    {
                        TreeViewItem TVI = SubHeading.Items[0] as TreeViewItem;
                        if (TVI != null)
                        {
                            SubHeading.Items.Remove(TVI);
                            HeaderTreeItem.Items.Add(TVI);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(SubHeading);
                }
            }
            else if (buildnode == "SystemOptions_DeviceLED")
            {
                return SubHeading;
            }

            if (buildnode == "" || buildnode == "SystemOptions_CoincOptions")
            {
                // Unlike the earlier sections, the coincidence and sounder-mode sections reset
                // indent_level to 2 instead of building on the current value. Their subheadings
                // therefore sit at level 2 and their rows at level 3, whatever indent_level the
                // caller passed.
                indent_level = 2;
                indent = indent_level * indent_size;
                SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = Resources.SystemOptions_CoincOptions,
                    Name = "SystemOptions_CoincOptions",
                };
                indent_level++;
                indent = indent_level * indent_size;
                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };

                Item.Property.Text = Resources.SystemOptions_CoincOptions;
                Item.Name = "SystemOptions_CoincOptions1";
                // The choice list comes from the CIE's ValidCoincidenceChoices rather than from a
                // fixed lookup list, so the device object decides which coincidence modes are
                // offered.
                Item.ItemsSource = TheCIE.ValidCoincidenceChoices;
                Item.SelectedItem = BasicDescriptionLookup<CoincidenceType>.GetChoice(TheCIE.Coincidence.Value);
                // Selection goes to a handler on the CIE itself rather than to the setting's own
                // handler. The row also reports node changes to TreeItem_OnNodeChanged and records
                // its subheading's name in ParentNodeName.
                Item.OnSelectionChanged += TheCIE.Coincidence_OnSelectionChanged;
                Item.OnNodeChanged += TreeItem_OnNodeChanged;
                Item.ParentNodeName = SubHeading.Name;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                // The warning shown next to this row is taken from the CIE's CoincidenceWarning.
                Item.ShowWarning = TheCIE.CoincidenceWarning;
                SubHeading.Items.Add(Item);
                indent_level--;
                indent = indent_level * indent_size;
            }

            // The attach-or-return step for the coincidence section.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (SubHeading != null && SubHeading.Items.Count > 0)
                    {
                        TreeViewItem TVI = SubHeading.Items[0] as TreeViewItem;
                        if (TVI != null)
                        {
                            SubHeading.Items.Remove(TVI);
                            HeaderTreeItem.Items.Add(TVI);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(SubHeading);
                }
            }
            else if (buildnode == "SystemOptions_CoincOptions")
            {
                return SubHeading;
            }

            // The sounder-mode section builds four rows under one subheading: mode, manual
            // callpoint override, resound in the same zone and resound in other zones.
            if (buildnode == "" || buildnode == "SystemOptions_SounderMode")
            {
                indent_level = 2;
                indent = indent_level * indent_size;
                SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = Resources.SystemOptions_SounderMode,
                    Name = "SystemOptions_SounderMode",
                };
                indent_level++;
                indent = indent_level * indent_size;
                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                Item.Property.Text = Resources.SystemOptions_SounderMode1;
                Item.Name = "SystemOptions_SounderMode1";
                // Offers every SounderOperationType choice. The stored resound operation is
                // preselected.
                Item.ItemsSource = BasicDescriptionLookup<SounderOperationType>.Choices;
                Item.SelectedItem = BasicDescriptionLookup<SounderOperationType>.GetChoice(TheCIE.ResoundSounderOperation.Value);
                Item.OnSelectionChanged += TheCIE.ResoundSounderOperation.OnSelectionChanged;
                // The two node-changed handlers run in the order they are added.
                // ResoundSounderOperation_OnChanged runs first and may switch coincidence off.
                // TreeItem_OnNodeChanged then runs for this row.
                Item.OnNodeChanged += ResoundSounderOperation_OnChanged;
                Item.OnNodeChanged += TreeItem_OnNodeChanged;
                Item.ParentNodeName = SubHeading.Name;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                SubHeading.Items.Add(Item);

                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                // The override row carries its own warning text from
                // ManualCallpointOverride_Warning and reports node changes under this subheading's
                // name.
                Item.Property.Text = Resources.SystemOptions_Override;
                Item.Name = "SystemOptions_Override";
                Item.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                Item.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.ManualCallpointOverride.Value);
                Item.OnSelectionChanged += TheCIE.ManualCallpointOverride.OnSelectionChanged;
                Item.OnNodeChanged += TreeItem_OnNodeChanged;
                Item.ParentNodeName = SubHeading.Name;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                Item.ShowWarning = TheCIE.ManualCallpointOverride_Warning;
                SubHeading.Items.Add(Item);

                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                // The resound-in-same-zone row is wired the same way as the override row, with its
                // warning taken from ResoundInSameZone_Warning.
                Item.Property.Text = Resources.SystemOptions_ResoundSame;
                Item.Name = "SystemOptions_ResoundSame";
                Item.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                Item.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.ResoundInSameZone.Value);
                Item.OnSelectionChanged += TheCIE.ResoundInSameZone.OnSelectionChanged;
                Item.OnNodeChanged += TreeItem_OnNodeChanged;
                Item.ParentNodeName = SubHeading.Name;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                Item.ShowWarning = TheCIE.ResoundInSameZone_Warning;
                SubHeading.Items.Add(Item);

                Item = new DropDownTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                // The resound-in-other-zone row, unlike the three rows above it, gets no
                // node-changed handler, no parent name and no warning.
                Item.Property.Text = Resources.SystemOptions_ResoundOther;
                Item.Name = "SystemOptions_ResoundOther";
                Item.ItemsSource = EnableDisableSetting.EnableOrDisableChoices;
                Item.SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(TheCIE.ResoundInOtherZone.Value);
                Item.OnSelectionChanged += TheCIE.ResoundInOtherZone.OnSelectionChanged;
                Item.TheConfiguration = _TheConfig;
                Item.Device = TheCIE;
                SubHeading.Items.Add(Item);
                indent_level--;
                indent = indent_level * indent_size;
            }

            // This is the last attach step. On a full build SubHeading always holds the
            // sounder-mode subheading here, because that section has just run.
            if (buildnode == "")
            {
                if (Form1.TheForm1.CompactTree.Value == EnableDisableSettings.Enabled)
                {
                    while (SubHeading.Items.Count > 0)
                    {
                        TreeViewItem TVI = SubHeading.Items[0] as TreeViewItem;
                        if (TVI != null)
                        {
                            SubHeading.Items.Remove(TVI);
                            HeaderTreeItem.Items.Add(TVI);
                        }
                    }
                }
                else
                {
                    HeaderTreeItem.Items.Add(SubHeading);
                }
            }
            else if (buildnode == "SystemOptions_SounderMode")
            {
                return SubHeading;
            }

            // Reached on a full build, or when buildnode names none of the sections above.
            return HeaderTreeItem;
        }

        /// <summary>
        /// Node-changed handler for the sounder-mode row. It walks up from the ComboBox that raised
        /// the event to its StackPanel and then to the DropDownTreeViewItem. It returns early if
        /// any step has a different type or the item is not named "SystemOptions_SounderMode1", so
        /// events from other rows leave the settings untouched.
        /// </summary>
        private void ResoundSounderOperation_OnChanged(object sender, string parentname, string nodename)
        {
            ComboBox asCB = sender as ComboBox;
            if (asCB == null)
                return;

            StackPanel asStack = asCB.Parent as StackPanel;
            if (asStack == null)
                return;

            DropDownTreeViewItem asDD = asStack.Parent as DropDownTreeViewItem;
            if (asDD == null)
                return;

            if (asDD.Name != "SystemOptions_SounderMode1")
                return;

            // Reads the mode stored on TheCIE rather than the value shown in the combo box.
            SounderOperationType ResoundSounderOperation = TheCIE.ResoundSounderOperation.Value;
            switch (ResoundSounderOperation)
            {
                // For a one-stage or two-stage mode, a coincidence of AnyTwoDevices is switched to
                // Off. Any other coincidence value, and every other mode, is left as it is. For
                // example, choosing TwoStage while AnyTwoDevices is set leaves Coincidence at Off.
                case SounderOperationType.TwoStage:
                case SounderOperationType.OneStage:
                    if (TheCIE.Coincidence.Value == CoincidenceType.AnyTwoDevices)
                    {
                        TheCIE.Coincidence.Value = CoincidenceType.Off;
                    }
                    break;
                default:
                    break;
            }

            // The notification is passed on with the coincidence subheading name in place of the
            // incoming parentname, so the coincidence section, whose value may have just changed,
            // is the one reported.
            TreeItem_OnNodeChanged(sender, "SystemOptions_CoincOptions", nodename);
        }

        /// <summary>
        /// Builds the user tab: a PIN-mode subheading with one dropdown, then one subheading for
        /// each entry in TheCIE.UserList holding that user's name, access level and visible button
        /// PINs. Unlike the system builder, it always builds the whole tab and always creates a new
        /// HeaderTreeItem.
        /// </summary>
        public HeaderTreeViewItem BuildUserOptionsTreeEdit(int indent_level, object _parent = null)
        {
            HeaderTreeViewItem SubHeading = null;
            InfoTreeViewItem InfoTreeItem = null;
            DropDownTreeViewItem Item = null;
            TextTreeViewItem TextItem = null;
            // UserDBIndex counts users from 1 in list order and is used as the suffix on row
            // names. The user subheading name uses the user's own UserIndex instead, and the two
            // need not match.
            int UserDBIndex = 0;

            #region [BuildTree Code]

            BuildTree asBuild = _parent as BuildTree;

            if (asBuild != null)
            {
                TheBuildTree = asBuild;
            }

            #endregion

            CIE TheCIE = _TheConfig.GetCIEDevice();

            indent = indent_level * indent_size;
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Resources.CIE_User_Tab,
                Name = "CIE_User_Tab",
            };
            indent_level++;
            indent = indent_level * indent_size;

            SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Resources.PinMode_Heading,
                Name = "PinMode",
            };
            indent_level++;
            indent = indent_level * indent_size;
            Item = new DropDownTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
            };
            Item.Property.Text = Resources.PinMode_Setting;
            Item.Name = "PinModeSetting";
            // Only PinModeTypeSetting.ValidChoices are offered. The stored PinMode is preselected
            // through the PinModeType lookup.
            Item.ItemsSource = PinModeTypeSetting.ValidChoices;
            Item.SelectedItem = BasicDescriptionLookup<PinModeType>.GetChoice(TheCIE.PinMode.Value);
            Item.OnSelectionChanged += TheCIE.PinMode.OnSelectionChanged;
            Item.TheConfiguration = _TheConfig;
            Item.Device = TheCIE;
            SubHeading.Items.Add(Item);
            HeaderTreeItem.Items.Add(SubHeading);
            // Steps back to the subheading level for the per-user headings.
            indent_level--;

            // Each user adds one subheading to the tab header, so an empty UserList leaves only
            // the PIN-mode subheading.
            foreach (User TheUser in TheCIE.UserList)
            {
                UserDBIndex++;
                SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                    Text = TheUser.UserHeading,
                    Name = "User_" + TheUser.UserIndex.ToString(),
                };
                indent_level++;
                indent = indent_level * indent_size;

                #region [User Name]

                // A read-only user's name is shown as a fixed info row. Otherwise the name is an
                // editable text row bound to the user, and its text changes go to
                // UserName.OnTextChanged.
                if (TheUser.IsReadOnly == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };
                    InfoTreeItem.Property.Text = Resources.UserManagement_UserName;
                    InfoTreeItem.Value.Text = TheUser.UserName.ToString();
                    InfoTreeItem.Name = "UserName" + UserDBIndex;
                    SubHeading.Items.Add(InfoTreeItem);
                }
                else
                {
                    TextItem = new TextTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };
                    TextItem.DataContext = TheUser;
                    TextItem.Property.Text = Resources.UserManagement_UserName;
                    TextItem.Name = "UserName" + UserDBIndex;
                    TextItem.Text = TheUser.UserName;
                    TextItem.CanEdit = true;
                    TextItem.OnTextChanged += TheUser.UserName.OnTextChanged;
                    SubHeading.Items.Add(TextItem);
                }

                #endregion

                #region [User Access Level]

                // The access level is always display-only and comes from the description of the
                // user's CodeFeature.
                InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };

                InfoTreeItem.Property.Text = Resources.UserManagement_AccessLevel;
                InfoTreeItem.Value.Text = TheUser.CodeFeature.Description.ToString();
                InfoTreeItem.Name = "UserLevel" + UserDBIndex.ToString();
                SubHeading.Items.Add(InfoTreeItem);

                #endregion

                #region [User Buttons]

                // Each button PIN row appears only when its visibility flag is true, and all of
                // them are display-only. A user with every flag false shows only a name row and an
                // access level row.
                if (TheUser.SoundAlarmsButtonIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_SoundAlarms;
                    InfoTreeItem.Value.Text = TheUser.SoundAlarmsButton.ToString();
                    InfoTreeItem.Name = "UserPin_SoundAlarms" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                if (TheUser.SilenceAlarmsButtonIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_SilenceAlarms;
                    InfoTreeItem.Value.Text = TheUser.SilenceAlarmsButton.ToString();
                    InfoTreeItem.Name = "UserPin_SilenceAlarms" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                if (TheUser.ResetButtonIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_Reset;
                    InfoTreeItem.Value.Text = TheUser.ResetButton.ToString();
                    InfoTreeItem.Name = "UserPin_Reset" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                if (TheUser.Function1ButtonIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_F1Button;
                    InfoTreeItem.Value.Text = TheUser.Function1Button.ToString();
                    InfoTreeItem.Name = "UserPin_F1Button" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                if (TheUser.Function2ButtonIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_F2Button;
                    InfoTreeItem.Value.Text = TheUser.Function2Button.ToString();
                    InfoTreeItem.Name = "UserPin_F2Button" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                if (TheUser.ConfigureDisablementsIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_Disable;
                    InfoTreeItem.Value.Text = TheUser.ConfigureDisablements.ToString();
                    InfoTreeItem.Name = "UserPin_Disable" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                if (TheUser.SetTimeDateIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_TimeDate;
                    InfoTreeItem.Value.Text = TheUser.SetTimeDate.ToString();
                    InfoTreeItem.Name = "UserPin_TimeDate" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                if (TheUser.ViewEventLogsIsVisible == true)
                {
                    InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level,
                    };

                    InfoTreeItem.Property.Text = MoreTextStrings.UserPin_ViewLogs;
                    InfoTreeItem.Value.Text = TheUser.ViewEventLogs.ToString();
                    InfoTreeItem.Name = "UserPin_ViewLogs" + UserDBIndex.ToString();
                    SubHeading.Items.Add(InfoTreeItem);
                }

                // Drops back to the heading level before the subheading is attached, so the next
                // user's heading starts at the same depth.
                indent_level--;
                indent = indent_level * indent_size;
                HeaderTreeItem.Items.Add(SubHeading);

                #endregion
            }

            return HeaderTreeItem;
        }

        /// <summary>
        /// Builds the zone tab with a Fire subheading and an Info subheading. Each lists every zone
        /// of its kind as an editable name row. When PopulateZones is true, each zone row also
        /// holds its attached devices as display-only children.
        /// </summary>
        public HeaderTreeViewItem BuildZoneOptionsTreeEdit(int indent_level, bool PopulateZones, object _parent = null)
        {
            HeaderTreeViewItem SubHeading = null;
            InfoTreeViewItem InfoTreeItem = null;
            TextTreeViewItem TextToggleItem = null;
            string ItemType;

            #region [BuildTree Code]

            BuildTree asBuild = _parent as BuildTree;

            if (asBuild != null)
            {
                TheBuildTree = asBuild;
            }

            #endregion

            // The header sits at the level passed in, the two subheadings one level below it, the
            // zone rows two levels below and the device rows three levels below.
            indent = indent_level * indent_size;
            HeaderTreeItem = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Resources.CIE_Zone_Tab,
                Name = "CIE_Zone_Tab",
            };

            indent_level++;
            indent = indent_level * indent_size;

            SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Resources.PanelZoneTabs_Fire,
                Name = "PanelZoneTabs_Fire",
            };
            indent_level++;
            indent = indent_level * indent_size;

            // Fire zones come from the configuration's FireList, in list order.
            foreach (Zone TheZone in _TheConfig.Zones.FireList)
            {
                #region [Zone Name]

                TextToggleItem = new TextTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                TextToggleItem.DataContext = TheZone;

                // The label joins a resource word with the zone ID. The row name "FZone_" plus the
                // ID keeps fire zone rows apart from the "IZone_" rows below.
                TextToggleItem.Property.Text = Resources.Device_Edit_007 + " " + TheZone.ID;
                TextToggleItem.Name = "FZone_" + TheZone.ID;
                // The name is displayed through StructTrimEnd(' ') rather than as stored. Edits
                // still go to the zone's ZoneName.OnTextChanged.
                TextToggleItem.Text = TheZone.ZoneName.StructTrimEnd(' ');
                TextToggleItem.CanEdit = true;
                TextToggleItem.OnTextChanged += TheZone.ZoneName.OnTextChanged;

                #endregion

                #region [Attached Devices]
                // Device rows sit one level deeper than the zone row and are added to the zone row
                // itself rather than to the subheading, so they expand under their zone.
                if (PopulateZones)
                {
                    indent_level++;
                    indent = indent_level * indent_size;
                    // Fire-zone devices are looked up by zone ID, while the Info loop below passes
                    // the Zone object itself.
                    foreach (TELLERABasicDevice ZoneDevice in _TheConfig.GetAllFireDevicesByZone(TheZone.ID))
                    {
                        InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                        {
                            Tag = indent_level,
                        };

                        // The label prefix depends on FireInfoType: Fire and Info get their
                        // resource words, and any other value gives an empty prefix. In that case
                        // the label starts with a space followed by the address.
                        switch (ZoneDevice.FireInfoType.Value)
                        {
                            case FireInfoType.Fire:
                                ItemType = Resources.Device_Edit_035;
                                break;
                            case FireInfoType.Info:
                                ItemType = Resources.Device_Edit_036;
                                break;
                            default:
                                ItemType = "";
                                break;
                        }

                        InfoTreeItem.Property.Text = ItemType + " " + ZoneDevice.GetAddress();
                        InfoTreeItem.Value.Text = ZoneDevice.GetLocation(0);
                        // The row name combines the prefix with GetAddress(), so two devices with
                        // the same address under one zone would get the same name.
                        InfoTreeItem.Name = "FZone_Dev_" + ZoneDevice.GetAddress();
                        TextToggleItem.Items.Add(InfoTreeItem);
                    }
                    indent_level--;
                    indent = indent_level * indent_size;
                }
                #endregion
                SubHeading.Items.Add(TextToggleItem);
            }
            // Returns to the subheading level so the Info subheading is built at the same depth as
            // the Fire one.
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(SubHeading);

            SubHeading = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = Resources.PanelZoneTabs_Info,
                Name = "PanelZoneTabs_Info",
            };
            indent_level++;
            indent = indent_level * indent_size;

            // Info zones are built the same way as fire zones, with the "IZone_" prefix on their
            // names.
            foreach (Zone TheZone in _TheConfig.Zones.InfoList)
            {
                TextToggleItem = new TextTreeViewItem(_TheWidth - indent)
                {
                    Tag = indent_level,
                };
                TextToggleItem.DataContext = TheZone;

                TextToggleItem.Property.Text = Resources.Device_Edit_007 + " " + TheZone.ID;
                TextToggleItem.Name = "IZone_" + TheZone.ID;
                TextToggleItem.Text = TheZone.ZoneName.StructTrimEnd(' ');
                TextToggleItem.CanEdit = true;
                TextToggleItem.OnTextChanged += TheZone.ZoneName.OnTextChanged;

                if (PopulateZones)
                {
                    #region [Attached Devices]
                    indent_level++;
                    indent = indent_level * indent_size;
                    // Info devices are looked up with the Zone object rather than its ID.
                    foreach (TELLERABasicDevice ZoneDevice in _TheConfig.GetAllInfoDevicesByZone(TheZone))
                    {
                        InfoTreeItem = new InfoTreeViewItem(_TheWidth - indent)
                        {
                            Tag = indent_level,
                        };

                        switch (ZoneDevice.FireInfoType.Value)
                        {
                            case FireInfoType.Fire:
                                ItemType = Resources.Device_Edit_035;
                                break;
                            case FireInfoType.Info:
                                ItemType = Resources.Device_Edit_036;
                                break;
                            default:
                                ItemType = "";
                                break;
                        }

                        InfoTreeItem.Property.Text = ItemType + " " + ZoneDevice.GetAddress();
                        InfoTreeItem.Value.Text = ZoneDevice.GetLocation(0);
                        InfoTreeItem.Name = "IZone_Dev_" + ZoneDevice.GetAddress();
                        TextToggleItem.Items.Add(InfoTreeItem);
                    }
                    indent_level--;
                    indent = indent_level * indent_size;
                    #endregion
                }
                SubHeading.Items.Add(TextToggleItem);
            }
            // Steps back before the Info subheading is attached, matching the Fire section.
            indent_level--;
            indent = indent_level * indent_size;
            HeaderTreeItem.Items.Add(SubHeading);
            // Returns the new tab header, which is also now held in HeaderTreeItem.
            return HeaderTreeItem;

        }
    }
}
