/*
 * Builds editable tree sections for the radio-channel settings and the Fire/Info group headers,
 * and rebuilds a named section in place when one of its nodes reports a change. The builders read
 * the device from _TheConfig and set the shared indent field from the level they are given.
 * TreeItem_OnNodeChanged finds the changed section by Name with GetNodeRecursive and records which
 * nodes under its parent were expanded. It then swaps the section for a freshly built one at the
 * same position and re-expands those nodes. The Expanded and Collapsed handlers keep the
 * persistent ExpandedNodes field current, while the ExpandingNodes flag keeps programmatic
 * expansion from being recorded there.
 */
using CaldaTia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    public partial class BuildTree
    {
        /// <summary>
        /// Returns a header holding a selection-method dropdown followed by five channel rows. The
        /// kind of row depends on the device's current ChannelSelectMethod: read-only info rows for
        /// Auto, ChanScan and InUse, editable radio-channel rows for Manual, and no rows for any
        /// other value. The rows are chosen only when the header is built, so switching methods
        /// relies on the dropdown's node-changed event reaching TreeItem_OnNodeChanged, whose
        /// "SystemOptions_RadioChannels" case rebuilds this header. A BuildTree passed as _parent
        /// becomes TheBuildTree.
        /// </summary>
        public HeaderTreeViewItem BuildWirelessChannelsTreeEdit(int indent_level, object _parent = null)
        {
            HeaderTreeViewItem header_item = null;
            InfoTreeViewItem info_item = null;
            RadioChannelTreeViewItem channel_item;
            DropDownTreeViewItem dropdown_item;
            BuildTree cie_tree = _parent as BuildTree;
            if (cie_tree != null) { TheBuildTree = cie_tree; }
            CIE TheDevice = _TheConfig.GetCIEDevice();
            // Snapshot of the selection method, passed to every GetChannel call below; it is the
            // same value the switch tests.
            ChannelSelection _chansel = TheDevice.ChannelSelectMethod.Value;

            // indent is shared class state: each row's width is _TheWidth minus the indent for its
            // level, so it must be recomputed whenever indent_level changes.
            indent = indent_level * indent_size;

            // Build the top-level header for the Radio Channels header
            header_item = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = QuadeTo.Properties.Resources.SystemOptions_RadioChannels,
                Name = "SystemOptions_RadioChannels"
            };

            // Child rows sit two levels below the header; e.g. with indent_level 1 they are built
            // at level 3 and narrowed by 3 * indent_size.
            indent_level = indent_level + 2;
            indent = indent_level * indent_size;

            // Add in the comms mode here
            dropdown_item = new DropDownTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level
            };
            dropdown_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_WirelessSelect;
            dropdown_item.Name = "SystemOptions_WirelessSelect";
            dropdown_item.ItemsSource = BasicDescriptionLookup<ChannelSelection>.Choices;
            dropdown_item.SelectedItem = BasicDescriptionLookup<ChannelSelection>.GetChoice(TheDevice.ChannelSelectMethod.Value);
            // The device's own handler receives the new choice, while OnNodeChanged sends the
            // change to TreeItem_OnNodeChanged; ParentNodeName must equal the header Name above so
            // the rebuild finds this section.
            dropdown_item.OnSelectionChanged += TheDevice.ChannelSelectMethod.OnSelectionChanged;
            dropdown_item.OnNodeChanged += TreeItem_OnNodeChanged;
            dropdown_item.ParentNodeName = "SystemOptions_RadioChannels";
            dropdown_item.TheConfiguration = _TheConfig;
            dropdown_item.Device = TheDevice;

            header_item.Items.Add(dropdown_item);

            // for the different methods, need to add in the info text boxes here from TheDevice.GetChannel
            switch (TheDevice.ChannelSelectMethod.Value)
            {
                case ChannelSelection.Auto:
                case ChannelSelection.ChanScan:
                case ChannelSelection.InUse:
                    // Display-only rows: a channel value above 32 is shown as an empty box rather
                    // than a number, so GetChannel returning 33 leaves the row blank while 7 shows
                    // "7". GetChannel is called twice per row, once for the test and once for the
                    // text.
                    info_item = new InfoTreeViewItem(_TheWidth - indent)
                    {
                        Tag = indent_level
                    };
                    info_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel1;
                    info_item.Value.Text = (TheDevice.GetChannel(0, _chansel) > 32 ? "" : TheDevice.GetChannel(0, _chansel).ToString());
                    info_item.Name = "SystemOptions_Channel1";
                    header_item.Items.Add(info_item);

                    info_item = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    info_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel2;
                    info_item.Value.Text = (TheDevice.GetChannel(1, _chansel) > 32 ? "" : TheDevice.GetChannel(1, _chansel).ToString());
                    info_item.Name = "SystemOptions_Channel2";
                    header_item.Items.Add(info_item);

                    info_item = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    info_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel3;
                    info_item.Value.Text = (TheDevice.GetChannel(2, _chansel) > 32 ? "" : TheDevice.GetChannel(2, _chansel).ToString());
                    info_item.Name = "SystemOptions_Channel3";
                    header_item.Items.Add(info_item);

                    info_item = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    info_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel4;
                    info_item.Value.Text = (TheDevice.GetChannel(3, _chansel) > 32 ? "" : TheDevice.GetChannel(3, _chansel).ToString());
                    info_item.Name = "SystemOptions_Channel4";
                    header_item.Items.Add(info_item);

                    info_item = new InfoTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    info_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel5;
                    info_item.Value.Text = (TheDevice.GetChannel(4, _chansel) > 32 ? "" : TheDevice.GetChannel(4, _chansel).ToString());
                    info_item.Name = "SystemOptions_Channel5";
                    header_item.Items.Add(info_item);
                    break;
                case ChannelSelection.Manual:
                    // Manual rows are editable controls; each carries its channel index 0 to 4,
                    // the config and the device, and SetupUIComponent is called only after all of
                    // those are assigned.
                    channel_item = new RadioChannelTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    channel_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel1;
                    channel_item.Name = "SystemOptions_Channel1";
                    channel_item.ChanIndex = 0;
                    channel_item.ChanType = ChannelSelection.Manual;
                    channel_item.TheConfig = _TheConfig;
                    channel_item.Device = TheDevice;
                    channel_item.SetupUIComponent();
                    header_item.Items.Add(channel_item);

                    channel_item = new RadioChannelTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    channel_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel2;
                    channel_item.Name = "SystemOptions_Channel2";
                    channel_item.ChanIndex = 1;
                    channel_item.ChanType = ChannelSelection.Manual;
                    channel_item.TheConfig = _TheConfig;
                    channel_item.Device = TheDevice;
                    channel_item.SetupUIComponent();
                    header_item.Items.Add(channel_item);

                    channel_item = new RadioChannelTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    channel_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel3;
                    channel_item.Name = "SystemOptions_Channel3";
                    channel_item.ChanIndex = 2;
                    channel_item.ChanType = ChannelSelection.Manual;
                    channel_item.TheConfig = _TheConfig;
                    channel_item.Device = TheDevice;
                    channel_item.SetupUIComponent();
                    header_item.Items.Add(channel_item);

                    channel_item = new RadioChannelTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    channel_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel4;
                    channel_item.Name = "SystemOptions_Channel4";
                    channel_item.ChanIndex = 3;
                    channel_item.ChanType = ChannelSelection.Manual;
                    channel_item.TheConfig = _TheConfig;
                    channel_item.Device = TheDevice;
                    channel_item.SetupUIComponent();
                    header_item.Items.Add(channel_item);

                    channel_item = new RadioChannelTreeViewItem(_TheWidth - indent) { Tag = indent_level };
                    channel_item.Property.Text = QuadeTo.Properties.Resources.SystemOptions_Channel5;
                    channel_item.Name = "SystemOptions_Channel5";
                    channel_item.ChanIndex = 4;
                    channel_item.ChanType = ChannelSelection.Manual;
                    channel_item.TheConfig = _TheConfig;
                    channel_item.Device = TheDevice;
                    channel_item.SetupUIComponent();
                    header_item.Items.Add(channel_item);
                    break;
            }

            // Restores the level and the shared indent field to the header's values before
            // returning, so later builders on this instance start from the caller's level.
            indent_level = indent_level - 2;
            indent = indent_level * indent_size;
            return (header_item);
        }

        /// <summary>
        /// Wraps a Fire group tree and an Info group tree under one group header. The children are
        /// always built at level 1, whatever indent_level is; indent_level only sets this header's
        /// width.
        /// </summary>
        public HeaderTreeViewItem BuildGroupOptionsTreeEdit(int indent_level, bool PopulateZones, object _parent = null)
        {
            HeaderTreeViewItem header_item = null;
            BuildTree cie_tree = _parent as BuildTree;
            if (cie_tree != null) { TheBuildTree = cie_tree; }
            indent = indent_level * indent_size;

            // For the Group option configuration, the header holds two GroupTrees - Fire and Info
            header_item = new HeaderTreeViewItem(_TheWidth - indent)
            {
                Tag = indent_level,
                Text = QuadeTo.Properties.Resources.CIE_Group_Tab,
                Name = "CIE_Group_Tab",
                Items =
                {
                    BuildGroupTree(1, FireInfoType.Fire),
                    BuildGroupTree(1, FireInfoType.Info)
                }
            };

            return (header_item);
        }

        /// <summary>
        /// Returns a header with no children, titled for Fire or Info; for any other type Text and
        /// Name stay unset. The indent field is left one level deeper than the header when the
        /// method returns.
        /// </summary>
        public HeaderTreeViewItem BuildGroupTreeEdit(int indent_level, FireInfoType type, object _parent = null)
        {
            HeaderTreeViewItem header_item;
            BuildTree cie_tree = _parent as BuildTree;
            if (cie_tree != null) { TheBuildTree = cie_tree; }
            indent = indent_level * indent_size;

            header_item = new HeaderTreeViewItem(_TheWidth - indent) { Tag = indent_level };
            switch (type)
            {
                case FireInfoType.Fire:
                    header_item.Text = QuadeTo.Properties.Resources.PanelGroupTabs_Fire;
                    header_item.Name = "PanelGroupTabs_Fire";
                    break;
                case FireInfoType.Info:
                    header_item.Text = QuadeTo.Properties.Resources.PanelGroupTabs_Info;
                    header_item.Name = "PanelGroupTabs_Info";
                    break;
            }
            indent_level++;
            indent = indent_level * indent_size;

            return (header_item);
        }

        /// <summary>
        /// Handles a node-changed notification by rebuilding the section named parentname. The
        /// search is depth-first from the tree's top-level items and takes the first node with that
        /// Name; if none is found, nothing changes.
        /// </summary>
        private void TreeItem_OnNodeChanged(object sender, string parentname, string nodename)
        {
            TreeViewItem ParentNode = null;
            // This local list shadows the ExpandedNodes field, so a rebuild never alters the
            // persistent expansion record.
            List<string> ExpandedNodes = new List<string>();

            // First search through the TheTree's top-level nodes
            foreach (TreeViewItem node in TheTree.Items)
            {
                if (node.Name == parentname)
                {
                    ParentNode = node;
                    break;
                }
                else
                {
                    if (node.HasItems)
                    {
                        ParentNode = GetNodeRecursive(node, parentname);
                        if (ParentNode != null) break;
                    }
                }
            }
            if (ParentNode != null)     // We've found the appopriate node - find then update its parent in the TheDevices.PanelItem hierarchy
            {
                // The walk can end at the TreeView itself; the pattern accepts only a
                // TreeViewItem, so a section sitting at the top level is not rebuilt.
                if (GetSelectedTreeViewItemParent(ParentNode) is TreeViewItem ParentOfParentNode)
                {
                    // The position is taken before removal so the replacement goes back into the
                    // same slot and sibling order is kept.
                    int loc = ParentOfParentNode.Items.IndexOf(ParentNode);
                    // Collects the names of every expanded node under the grandparent, siblings
                    // included, before the old section and its state are discarded.
                    RecursivelyFindExpandedNodes(ParentOfParentNode, ref ExpandedNodes);
                    // The old section is already gone when the switch runs, so every parentname
                    // that can be raised needs a case here to be put back.
                    ParentOfParentNode.Items.Remove(ParentNode);
                    switch (ParentNode.Name)
                    {
                        case "CIE_General_Tab":
                            HeaderTreeViewItem general_item = BuildPanelSettingsTreeEdit(indent_level);  // gets the PanelSettings BuildTree
                            ParentOfParentNode.Items.Insert(loc, general_item);
                            // If any node under the grandparent was expanded, the rebuilt header's
                            // name is added too, so it opens even if it had been collapsed; with
                            // an empty list nothing is expanded.
                            if ((ExpandedNodes.Count > 0) && (!ExpandedNodes.Contains(general_item.Name)))
                                ExpandedNodes.Add(general_item.Name);
                            // Expansion is reapplied only inside the rebuilt section, since the
                            // grandparent's other items were not replaced and keep their state.
                            ExpandNodes(general_item, ExpandedNodes);
                            break;
                        case "PanelOptions_SystemTime":
                        case "SmartDoor_GroupBox":
                        case "PanelOptions_Maintenance":
                        case "PanelOptions_ControlPanel":
                        case "PanelOptions_ControlBuzzer":
                        case "PanelOptions_ControlDelays":
                        case "PanelOptions_Hardwired":
                        case "PanelOptions_OtherOpts":
                            // All these panel-option sections share one builder, which is told
                            // which section to rebuild by the node's Name.
                            HeaderTreeViewItem panelitem = BuildPanelOptionsTreeEdit(indent_level, ParentNode.Name);
                            ParentOfParentNode.Items.Insert(loc, panelitem);
                            if ((ExpandedNodes.Count > 0) && (!ExpandedNodes.Contains(panelitem.Name)))
                                ExpandedNodes.Add(panelitem.Name);
                            ExpandNodes(panelitem, ExpandedNodes);
                            break;
                        case "SystemOptions_DeviceLED":
                        case "SystemOptions_ToneSelect":
                        case "SystemOptions_SounderDur":
                        case "SystemOptions_SounderMode":
                        case "SystemOptions_CoincOptions":
                            HeaderTreeViewItem systemitem = BuildSystemOptionsTreeEdit(indent_level, ParentNode.Name);
                            ParentOfParentNode.Items.Insert(loc, systemitem);
                            if ((ExpandedNodes.Count > 0) && (!ExpandedNodes.Contains(systemitem.Name)))
                                ExpandedNodes.Add(systemitem.Name);
                            ExpandNodes(systemitem, ExpandedNodes);
                            // A change to the first sounder-mode node also rebuilds the
                            // tone-select section, through a recursive call with an empty
                            // nodename.
                            if (nodename == "SystemOptions_SounderMode1")           // Hookup to update the Tones list - hard-wired here
                                TreeItem_OnNodeChanged(sender, "SystemOptions_ToneSelect", "");
                            break;
                        case "MainMenuItem_ConnectionSetup":
                            HeaderTreeViewItem comms_item = BuildCommunicationsTreeEdit(indent_level, null);
                            ParentOfParentNode.Items.Insert(loc, comms_item);
                            if ((ExpandedNodes.Count > 0) && (!ExpandedNodes.Contains(comms_item.Name)))
                                ExpandedNodes.Add(comms_item.Name);
                            ExpandNodes(comms_item, ExpandedNodes);
                            // Rebuilding the connection setup always cascades into rebuilding the
                            // hardwired panel options section as well.
                            TreeItem_OnNodeChanged(sender, "PanelOptions_Hardwired", ""); // Hookup to update the enabled Device list - hard-wired here
                            break;
                        case "SystemOptions_RadioChannels":
                            HeaderTreeViewItem channel_item = BuildWirelessChannelsTreeEdit(indent_level);
                            ParentOfParentNode.Items.Insert(loc, channel_item);
                            if ((ExpandedNodes.Count > 0) && (!ExpandedNodes.Contains(channel_item.Name)))
                                ExpandedNodes.Add(channel_item.Name);
                            ExpandNodes(channel_item, ExpandedNodes);
                            break;
                        case "CIE_Account_Tab":
                            HeaderTreeViewItem account_item = BuildAccountSettingsTreeEdit(indent_level);
                            ParentOfParentNode.Items.Insert(loc, account_item);
                            if ((ExpandedNodes.Count > 0) && (!ExpandedNodes.Contains(account_item.Name)))
                                ExpandedNodes.Add(account_item.Name);
                            ExpandNodes(account_item, ExpandedNodes);
                            break;
                    }

                    // If the changed node is the system ID, there is the possibility that we are setting a UDACT so we need to change the 
                    // 'Panel Settings' text to be 'UDACT Settings' instead
                    if ((nodename == "CIE_General_SystemIdent") && (ParentOfParentNode.Name == "PanelItem"))
                        ((HeaderTreeViewItem)ParentOfParentNode).Text = TheCIE.DeviceType.Description + "  " + TheCIE.GetIdent()?.ToString();
                }
            }
        }
        /// <summary>
        /// Rebuilds each Fire sounder or output device node sitting directly under the node named
        /// "FireDevicesItem", keeping each at its position and restoring expansion afterwards.
        /// parentname is overwritten, so the search target is always that name, and only direct
        /// children are checked.
        /// </summary>
        private void UpdateFireDevices(object sender, string parentname, string nodename)    // Update the FireDevices for the hierarchy based on the CHANGED Device node
        {
            List<TreeViewItem> Children = new List<TreeViewItem>();
            List<int> Indices = new List<int>();
            List<TELLERABasicDevice> Devices = new List<TELLERABasicDevice>();
            ItemCollection ParentItemCollection;
            TreeViewItem ParentNode = null;
            List<string> ExpandedNodes = new List<string>();

            parentname = "FireDevicesItem";

            // First search through the TheTree's top-level nodes
            foreach (TreeViewItem node in TheTree.Items)
            {
                if (node.Name == parentname)
                {
                    ParentNode = node;
                    break;
                }
                else
                {
                    if (node.HasItems)
                    {
                        ParentNode = GetNodeRecursive(node, parentname);
                        if (ParentNode != null) break;
                    }
                }
            }

            if (ParentNode is TreeViewItem FireDevicesItem)
            {
                ParentItemCollection = FireDevicesItem.Items;
                RecursivelyFindExpandedNodes(FireDevicesItem, ref ExpandedNodes);
                // First Remove all of the Sounder/Output Devices - need to find them at the root level of the FireDevices item
                Collection<TELLERABasicDevice> SearchDevices = _TheConfig.GetAllSounderAndOutputDevices(FireInfoType.Fire);
                // Matches are gathered into three parallel lists (position, node, device) first,
                // because the ItemCollection cannot be changed while it is being enumerated.
                foreach (object child in ParentItemCollection)
                {
                    if (child is ImageTreeViewItem childimagenode)
                    {
                        if (SearchDevices.Contains(childimagenode.Device))
                        {
                            Indices.Add(ParentItemCollection.IndexOf(child));
                            Children.Add(childimagenode);
                            Devices.Add(childimagenode.Device);
                        }
                    }
                }
                // Each node is removed and its rebuilt replacement inserted at the recorded index
                // before the next is handled, so later recorded indices stay valid; e.g. matches
                // at 2 and 5 are replaced at 2, then at 5. The front entries of Indices and
                // Devices always belong to the current child.
                foreach (TreeViewItem child in Children)
                {
                    FireDevicesItem.Items.Remove(child);
                    int loc = Indices[0];
                    TELLERABasicDevice child_device = Devices[0];
                    BuildDeviceItemTree child_tree = new BuildDeviceItemTree(_TheConfig, TheTree, child_device, 1, 20, _TheWidth, DiffType.Configuration, DeviceTypeSettings.CIE, true, TheBuildTree);
                    ImageTreeViewItem child_node = child_tree.GetImageTreeViewItem();
                    FireDevicesItem.Items.Insert(loc, child_node);
                    Indices.RemoveAt(0);
                    Devices.RemoveAt(0);
                }
                // The rebuilt nodes are new objects, so the recorded expansion is matched back by
                // Name.
                ExpandNodes(FireDevicesItem, ExpandedNodes);
            }
        }
        /// <summary>
        /// Handles the Collapsing of the Tree Nodes
        /// </summary>
        public void OnHeaderTreeItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // Drops the collapsed node's name from the persistent field list; a null list is
            // ignored.
            if (sender is TreeViewItem SenderItem)
            {
                if ((ExpandedNodes != null) && (ExpandedNodes.Contains(SenderItem.Name)))
                    ExpandedNodes.Remove(SenderItem.Name);
            }
        }

        public void OnHeaderTreeItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Set to true so that we do not override the list of expanded nodes - need to maintain the list of expanded nodes as a Persistent state to make this work well
            if (ExpandingNodes)
                return;

            // Adds the expanded node's name to the persistent field list once per name; a null
            // list is ignored.
            if ((sender is TreeViewItem SenderItem))
            {
                if (ExpandedNodes != null)
                    if (!ExpandedNodes.Contains(SenderItem.Name))
                        ExpandedNodes.Add(SenderItem.Name);
            }
        }

        /// <summary>
        /// Depth-first, pre-order search below SearchNode, not including SearchNode itself; returns
        /// the first descendant whose Name equals ForName, or null. Every item must be a
        /// TreeViewItem, since the foreach casts each one.
        /// </summary>
        private TreeViewItem GetNodeRecursive(TreeViewItem SearchNode, string ForName)
        {
            TreeViewItem ToReturn = null;

            foreach (TreeViewItem node in SearchNode.Items)
            {
                if (node.Name == ForName)
                {
                    ToReturn = node;
                    break;
                }
                else
                {
                    if (node.HasItems)
                    {
                        ToReturn = GetNodeRecursive(node, ForName);
                        if (ToReturn != null) break;
                    }
                }
            }
            return (ToReturn);
        }

        /// <summary>
        /// Walks up the visual tree from item to the nearest TreeViewItem or TreeView and returns
        /// it, or null if the root is passed first.
        /// </summary>
        public ItemsControl GetSelectedTreeViewItemParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (parent != null && !(parent is TreeViewItem || parent is TreeView))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as ItemsControl;
        }

        /// <summary>
        /// Appends the Name of every expanded descendant of node, at any depth, to the list; node's
        /// own state is not checked, and repeated names are appended again.
        /// </summary>
        private void RecursivelyFindExpandedNodes(TreeViewItem node, ref List<string> expandednodes)
        {
            foreach (TreeViewItem tvi in node.Items)
            {
                if (tvi.IsExpanded) expandednodes.Add(tvi.Name);
                if (tvi.HasItems)
                {
                    RecursivelyFindExpandedNodes(tvi, ref expandednodes);
                }
            }
        }
        private void ExpandNodes(TreeViewItem tvi, List<string> expandednodes)
        {
            // Iterates over a copy, so changes to the caller's list during expansion do not
            // disturb the loop.
            List<string> TempList = new List<string>();
            TempList.AddRange(expandednodes);
            // Set for the duration so OnHeaderTreeItem_Expanded, which setting IsExpanded raises,
            // does not record these programmatic expansions.
            ExpandingNodes = true;
            foreach (string str in TempList)
            {
                RecursivelyExpandNodes(tvi, str);
            }
            ExpandingNodes = false;
        }

        /// <summary>
        /// If Tvi matches, only it is expanded. Otherwise each child is checked in order: a
        /// matching child is expanded and ends the scan at that level, and a non-matching child
        /// with items is searched recursively before the scan moves to later siblings. Ancestors of
        /// a match are not expanded. E.g. for R &gt; A &gt; B and "B", R and A don't match, and the
        /// recursion into A finds and expands B.
        /// </summary>
        private void RecursivelyExpandNodes(TreeViewItem Tvi, string findstring)
        {
            if (Tvi.Name == findstring)
            {
                Tvi.IsExpanded = true;
                return;
            }
            else if (Tvi.HasItems)
            {
                foreach (TreeViewItem tvichild in Tvi.Items)
                {
                    if (tvichild.Name == findstring)
                    {
                        tvichild.IsExpanded = true;
                        break;
                    }
                    else
                    {
                        if (tvichild.HasItems)
                        {
                            RecursivelyExpandNodes(tvichild, findstring);
                        }
                    }
                }
            }
        }
    }
}
