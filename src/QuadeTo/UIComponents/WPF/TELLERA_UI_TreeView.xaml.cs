/*
 * Shows a configuration as a WPF tree. The tree holds either a panel header with its settings
 * branches followed by fire and information device groups, or, for the backup path, signal and
 * fault views, only the devices under the panel. PopulateTree builds the items through a fresh
 * BuildTree and BuildDeviceItemTree objects. It then wires expand and collapse handlers onto every
 * header and image item, and either restores the node names held in the caller's ExpandedNodes
 * list or opens the nodes whose Tag is below ExpandLevel. UpdateTree posts the same work to the
 * dispatcher in read-only form. Hovering an item for one second opens a shared help popup through
 * a static timer, double-clicking a device row opens its editor, and IsDirty is bound to the
 * configuration so each change is copied into the static HasChanged flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using System.Windows.Shell;
using System.Windows.Controls.Primitives;
using System.Windows.Annotations;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_TreeView.xaml
    /// </summary>
    public partial class TELLERA_UI_TreeView : UserControl
    {
        // This is the background timer for tool tips and such.
        static System.Timers.Timer ToolTipTimer = new System.Timers.Timer();

        /// <summary>
        /// Held from the last PopulateTree so the mouse and pack-size handlers can reach the
        /// configuration; it stays null until a tree has been built.
        /// </summary>
        Configuration _TheConfig;
        CaldaTia.DiffType _TheDiffType;
        /// <summary>
        /// The item last hovered or double-clicked; the timer callback reads it to know which
        /// device the popup describes.
        /// </summary>
        ImageTreeViewItem _mouseObject;

        /// <summary>
        /// Rebuilt on each PopulateTree. The expand and collapse handlers wired onto header items
        /// belong to this instance, and ExpandNodes sets its ExpandingNodes flag.
        /// </summary>
        BuildTree TheBuildTree;

        public delegate void OnTreeUpdatedDelegate(TreeView TheTree);
        /// <summary>
        /// Called with TheTree after each build, before the panel node is brought into view.
        /// </summary>
        public OnTreeUpdatedDelegate OnTreeUpdated;


        #region Static Data

        #region Static delegates

        /// <summary>
        /// Has the same shape as PopulateTree so that UpdateTree can post it through the
        /// dispatcher.
        /// </summary>
        public delegate void UpdateTreeDelegate(Configuration TheConfig,double TheWidth, CaldaTia.DiffType TheDiffType, int ExpandLevel, ref List<string> ExpandedNodes,bool PopulateZones, bool CanEdit);

        public delegate void SetIdent(string value);
        public delegate void UpdatePopupDelegate(ImageTreeViewItem _theDevice, TELLERA_UI_PopupDialog.PopupDialogType _popuptype, CaldaTia.DeviceTypeSettings configtype);
        #endregion
        #endregion

        double _TheWidth;
        /// <summary>
        /// Static, so one popup dialog is shared by every tree view, and each hover replaces it.
        /// </summary>
        static TELLERA_UI_PopupDialog PopupDialog;



        public TELLERA_UI_TreeView()
        {
            InitializeComponent();
        }

        //---------------------------------------------------------
        // A Dependency Property is required to allow for binding
        // the dirty state of the configuration to this control.
        //---------------------------------------------------------
        public static readonly DependencyProperty IsDirtyProperty =
        DependencyProperty.Register("IsDirty",                    // Name of property.
                                     typeof(bool),                // Type of property.
                                     typeof(TELLERA_UI_TreeView),    // Type of parent class.
                                     new FrameworkPropertyMetadata(false,new PropertyChangedCallback(OnIsDirtyPropertyChanged)));
                                     

        public bool IsDirty
        {
            get { return (bool)GetValue(IsDirtyProperty); }
            set { SetValue(IsDirtyProperty, value); }
        }


        /// <summary>
        /// Static and shared by every instance, so the last IsDirty change on any tree view decides
        /// its value.
        /// </summary>
        private static bool _HasChanged;

        public static bool HasChanged
        {
            get { return _HasChanged; }
            set { _HasChanged = value; }
        }

        /// <summary>
        /// Runs whenever the bound configuration's dirty state changes, copying the new value into
        /// HasChanged.
        /// </summary>
        private static void OnIsDirtyPropertyChanged(DependencyObject source, DependencyPropertyChangedEventArgs e)
        {
            HasChanged = (bool)e.NewValue;
            
            if (HasChanged)
            {
                UpdateView();
            }
        }

        private static void UpdateView()
        {
        }

        /// <summary>
        /// Starts as CIE and is changed only by the pack-type switch in PopulateTree; a pack type
        /// that switch does not list keeps the value from the previous build.
        /// </summary>
        CaldaTia.DeviceTypeSettings TheConfigtype = CaldaTia.DeviceTypeSettings.CIE;

        public void UpdateTree(Configuration _config, double _width, CaldaTia.DiffType _difftype, int _expandlevel, ref List<string> _expandednodes, bool _popzones)
        {
            // The build is posted rather than run at once, so it happens later on the UI thread
            // and always in read-only form (CanEdit false). The list object passed is the caller's
            // own, so names recorded during the build appear in it.
            Dispatcher.BeginInvoke(new UpdateTreeDelegate(PopulateTree), _config, _width, _difftype, _expandlevel, _expandednodes, _popzones, false);
        }


        /// <summary>
        /// Leaves the RequestBringIntoView event of the tree items unhandled.
        /// </summary>
        ///

        private void TreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = false;
        }


        public void PopulateTree(Configuration TheConfig, double TheWidth, CaldaTia.DiffType TheDiffType, int ExpandLevel, ref List<string> ExpandedNodes, bool PopulateZones, bool CanEdit = false)
        {
            // Passed unchanged to every branch builder and device builder below.
            Int32 FunctionDepth = 1;

            // Without a configuration or a CIE device the existing tree is left as it is.
            if(TheConfig == null)
                return;

            if((TheConfig.GetCIEDevice()) == null)
                    return;
            

            // Binds IsDirty to the configuration's own dirty property so that
            // OnIsDirtyPropertyChanged follows the configuration; calling this again replaces the
            // earlier binding.
            this.SetBinding(IsDirtyProperty, new Binding()
            {
                Source = TheConfig,
                Path = new PropertyPath(Configuration.IsDirtyProperty),
            });

            //Begin initialising the tree...
            _TheConfig = TheConfig;
            _TheWidth = TheWidth;
            _TheDiffType = TheDiffType;

            CaldaTia.CIE TheCIE = _TheConfig.GetCIEDevice();


            // The pack type is matched by its name. VZM also maps to the IZM setting, so the
            // IZM/VZM branches below receive IZM.
            switch (_TheConfig.SelectedPackType.ToString())
            {
                case "Pack2":
                case "Pack3":
                case "CIE":
                    TheConfigtype = CaldaTia.DeviceTypeSettings.CIE;
                    break;
                case "IZM":
                case "VZM":
                    TheConfigtype = CaldaTia.DeviceTypeSettings.IZM;
                    break;
                default:
                    break;
            }

            TheTree.ClipToBounds = false;

            // Clears the previous build so that repeated calls do not stack panel nodes.
            if (TheTree.HasItems)
            {
                TheTree.Items.Clear();
            }

            // Items are built 50 units narrower than the requested width; for example, 400 gives
            // 350.
            _TheWidth -= 50d;


            string[] filename;




            HeaderTreeViewItem PanelNode = null;

            filename = TheConfig.ConfigFilename?.Split('.') ?? "Unknown".Split('.');



            // Tag 0 marks the panel as top level, so any ExpandLevel above 0 opens it. The text
            // joins the device description and the ident with two spaces.
            PanelNode = new HeaderTreeViewItem(_TheWidth) { Tag = 0, Text = TheCIE.DeviceType.Description + "  " + TheConfig.GetCIEDevice().GetIdent()?.ToString(), Name = "PanelItem" };

            TheBuildTree = new BuildTree(_TheConfig, FunctionDepth, _TheWidth, this, ref ExpandedNodes);

            // The backup path, signal and status views list only the devices under the panel. They
            // have no settings branches and no fire/info split.
            if (_TheDiffType == CaldaTia.DiffType.BackupPaths || _TheDiffType == CaldaTia.DiffType.SignalStatus || _TheDiffType == CaldaTia.DiffType.FaultStatus)
            {
                //THis is a backup manager tree - so build a different tree for this...

                CaldaTia.TELLERABasicDevice PanelDevice = TheConfig.GetCIEDevice();
                // Each device returned for the panel becomes one image item directly under the
                // panel node; no fire or info groups are built in this view.
                System.Collections.ObjectModel.Collection<CaldaTia.TELLERABasicDevice> PanelDevices;
                PanelDevices = TheConfig.GetDevicesByParent(PanelDevice, true);

                foreach (CaldaTia.TELLERABasicDevice _device in PanelDevices)
                {
                    BuildDeviceItemTree TheItem = new BuildDeviceItemTree(_TheConfig,TheBuildTree.TheTree, _device, FunctionDepth, 20d, _TheWidth, _TheDiffType,TheConfigtype,CanEdit,TheBuildTree);
                    ImageTreeViewItem _itemTEmp = TheItem.GetImageTreeViewItem();

                    PanelNode.Items.Add(_itemTEmp);
                }

                TheTree.Items.Add(PanelNode);
            }
            else
            {
                // Any diff type other than the three above and TELLERAFullView adds nothing, so
                // the tree stays empty and the expansion steps below are skipped.
                if(_TheDiffType == CaldaTia.DiffType.TELLERAFullView)
                {
                    //So, complete watch and act function for the panel, not just differences.
                    //Build up the panel header...

                    if(CanEdit)
                    {

                        // Edit mode adds the same branches as read-only mode through the Edit
                        // builders, except that the communications branch is added without the
                        // firmware check.
                        switch (TheConfigtype)
                        {
                            case CaldaTia.DeviceTypeSettings.CIE:
                                PanelNode.Items.Add(TheBuildTree.BuildPanelSettingsTreeEdit(FunctionDepth, TheBuildTree));
                                PanelNode.Items.Add(TheBuildTree.BuildPanelOptionsTreeEdit(FunctionDepth, "", TheBuildTree));
                                PanelNode.Items.Add(TheBuildTree.BuildSystemOptionsTreeEdit(FunctionDepth, "", TheBuildTree));

                                PanelNode.Items.Add(TheBuildTree.BuildWirelessChannelsTreeEdit(FunctionDepth, TheBuildTree));
                                PanelNode.Items.Add(TheBuildTree.BuildUserOptionsTreeEdit(FunctionDepth, TheBuildTree));
                                PanelNode.Items.Add(TheBuildTree.BuildZoneOptionsTreeEdit(FunctionDepth, PopulateZones, TheBuildTree));
                                PanelNode.Items.Add(TheBuildTree.BuildAccountSettingsTreeEdit(FunctionDepth, TheBuildTree));
                                PanelNode.Items.Add(TheBuildTree.BuildCommunicationsTreeEdit(FunctionDepth, TheBuildTree));

                                TheTree.Items.Add(PanelNode);
                                break;
                            case CaldaTia.DeviceTypeSettings.IZM:
                            case CaldaTia.DeviceTypeSettings.VZM:
                                PanelNode.Items.Add(TheBuildTree.BuildPanelSettingsTreeEdit(FunctionDepth, TheBuildTree));

                                PanelNode.Items.Add(TheBuildTree.BuildZoneMonitorOptionsTreeEdit(FunctionDepth, TheBuildTree));

                                PanelNode.Items.Add(TheBuildTree.BuildWirelessChannelsTreeEdit(FunctionDepth, TheBuildTree));


                                PanelNode.Items.Add(TheBuildTree.BuildUserOptionsTreeEdit(FunctionDepth, TheBuildTree));


                                TheTree.Items.Add(PanelNode);
                                break;
                        }
                    }
                    else
                    {
                        switch (TheConfigtype)
                        {
                            case CaldaTia.DeviceTypeSettings.CIE:
                                PanelNode.Items.Add(TheBuildTree.BuildPanelSettingsTree(FunctionDepth));
                                PanelNode.Items.Add(TheBuildTree.BuildPanelOptionsTree(FunctionDepth));
                                PanelNode.Items.Add(TheBuildTree.BuildSystemOptionsTree(FunctionDepth));

                                PanelNode.Items.Add(TheBuildTree.BuildWirelessChannelsTree(FunctionDepth));
                                PanelNode.Items.Add(TheBuildTree.BuildUserOptionsTree(FunctionDepth));
                                PanelNode.Items.Add(TheBuildTree.BuildZoneOptionsTree(FunctionDepth, PopulateZones));
                                PanelNode.Items.Add(TheBuildTree.BuildAccountSettingsTree(FunctionDepth));
                                // In read-only mode the communications branch appears only when
                                // the panel firmware is at least 6.1.0 for that panel type.
                                if (TheCIE.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6,1,0,CaldaTia.PanelTypeSettings.SmartCellCIE))
                                {
                                    PanelNode.Items.Add(TheBuildTree.BuildCommunicationsTree(FunctionDepth));
                                }
                                TheTree.Items.Add(PanelNode);
                                break;
                            case CaldaTia.DeviceTypeSettings.IZM:
                            case CaldaTia.DeviceTypeSettings.VZM:
                                PanelNode.Items.Add(TheBuildTree.BuildPanelSettingsTree(FunctionDepth));

                                PanelNode.Items.Add(TheBuildTree.BuildZoneMonitorOptionsTree(FunctionDepth));

                                PanelNode.Items.Add(TheBuildTree.BuildWirelessChannelsTree(FunctionDepth));


                                PanelNode.Items.Add(TheBuildTree.BuildUserOptionsTree(FunctionDepth));

                                TheTree.Items.Add(PanelNode);
                                break;
                        }
                    }

                    // Fire devices are listed by ascending address under their own header, which
                    // is added for both CIE and IZM types even when it is empty.
                    HeaderTreeViewItem FireNode = new HeaderTreeViewItem(_TheWidth) { Tag = 0, Text = QuadeTo.Properties.Resources.AddDevice_Fire, Name = "FireDevicesItem" };
                   
                    foreach (CaldaTia.TELLERABasicDevice _device in TheConfig.GetDevicesByTypeExcludingParents(CaldaTia.FireInfoType.Fire).OrderBy(dev => dev.GetAddress()))
                    {
                        BuildDeviceItemTree TheItem = new BuildDeviceItemTree(_TheConfig,TheBuildTree.TheTree, _device, FunctionDepth, 20d, _TheWidth, _TheDiffType,TheConfigtype,CanEdit,TheBuildTree);
                        ImageTreeViewItem _itemTEmp = TheItem.GetImageTreeViewItem();

                        FireNode.Items.Add(_itemTEmp);
                    }

                    TheTree.Items.Add(FireNode);

                    //Do the info zones
                    if(TheConfigtype == CaldaTia.DeviceTypeSettings.CIE)
                    {
                        // Info devices get a group of their own only on CIE configurations, again
                        // ordered by address.
                        HeaderTreeViewItem InfoNode = new HeaderTreeViewItem(_TheWidth) { Tag = 0, Text = QuadeTo.Properties.Resources.AddDevice_Info, Name = "InfoDevicesItem" };
                        
                        foreach (CaldaTia.TELLERABasicDevice _device in TheConfig.GetDevicesByTypeExcludingParents(CaldaTia.FireInfoType.Info).OrderBy(dev => dev.GetAddress()))
                        {
                            BuildDeviceItemTree TheItem = new BuildDeviceItemTree(_TheConfig,TheBuildTree.TheTree ,_device, FunctionDepth, 20d, _TheWidth, _TheDiffType,TheConfigtype,CanEdit,TheBuildTree);
                            ImageTreeViewItem _itemTEmp = TheItem.GetImageTreeViewItem();

                            InfoNode.Items.Add(_itemTEmp);
                        }

                        TheTree.Items.Add(InfoNode);
                    }
                 }
            }


            
            // Every header and image item, at any depth, gets expand and collapse handlers before
            // any node is opened, so the expansions that follow reach TheBuildTree.
            if((TheTree != null) && (TheTree.Items.Count > 0))
            {
                foreach (TreeViewItem item in TheTree.Items)
                {
                    FindAllHeaders(item);
                }
            }



            if((TheTree != null) && (TheTree.Items.Count > 0))
            {

                ItemCollection items = TheTree.Items;



                // A non-empty list restores the saved open nodes; otherwise nodes are opened by
                // level and their names recorded. For example, ExpandLevel 1 opens every top-level
                // header with children (Tag 0) and any deeper item whose Tag is 0.
                if((ExpandedNodes != null) && (ExpandedNodes.Count > 0))
                {
                    foreach(TreeViewItem _itemchild in items)
                    {
                        ExpandNodes(_itemchild, ExpandedNodes);
                    }
                }
                else
                {
                    foreach (TreeViewItem _itemchild in items)
                    {
                        if (_itemchild.HasItems)
                        {
                            // Every item with children must hold an int in Tag, or this cast
                            // throws.
                            if (((int)_itemchild.Tag) < ExpandLevel)
                            {
                                _itemchild.IsExpanded = true;
                                if(ExpandedNodes != null)
                                {
                                    if(!ExpandedNodes.Contains(_itemchild.Name))
                                    {
                                        ExpandedNodes.Add(_itemchild.Name);
                                    }
                                }
                            }
                            // CallRecursive opens deeper levels and records their names only when
                            // ExpandedNodes is non-null.
                            CallRecursive(_itemchild, ExpandLevel, true, ref ExpandedNodes);
                        }
                    }
                }
            }
            OnTreeUpdated?.Invoke(TheTree);

            // The panel's name matches at once, so this call only expands the panel node and
            // scrolls it into view.
            JumpToNode(PanelNode, PanelNode.Name);



        }

        /// <summary>
        /// With expand true, it opens each descendant whose Tag is below level and records its
        /// name; with false, it closes each one whose Tag is at or above level. It descends through
        /// every child that has items, whatever its Tag, so the children of a closed node are still
        /// visited.
        /// </summary>
        void CallRecursive(TreeViewItem treeViewItem, int level, bool expand, ref List<string> ExpandedNodes)
        {
            foreach (var item in treeViewItem.Items)
            {
                if (expand)
                {
                    TreeViewItem child = item as TreeViewItem;
                    if ((child != null) && (child.HasItems))
                    {
                        if (((int)child.Tag) < level)
                        {
                            child.IsExpanded = expand;
                            if ((ExpandedNodes != null) && !ExpandedNodes.Contains(child.Name))
                            {
                                ExpandedNodes.Add(child.Name);
                            }
                        }
                        CallRecursive(child, level, expand, ref ExpandedNodes);
                    }
                }
                else
                {
                    TreeViewItem child = item as TreeViewItem;
                    if ((child != null) && (child.HasItems))
                    {
                        if (((int)child.Tag) >= level)
                        {
                            child.IsExpanded = expand;
                        }
                        CallRecursive(child, level, expand, ref ExpandedNodes);
                    }
                }
            }
        }


        /// <summary>
        /// Function to recurse through the tree, and find any header, and assing an expanded and collapsed delegate so 
        /// we can update the list of expanded nodes so the tree remember's whilst its being hacked at.
        /// </summary>
        /// <param name="tvi"></param>
        private void FindAllHeaders(TreeViewItem tvi)
        {
            RecursivelyFindHeaders(tvi);
        }

        /// <summary>
        /// Handles the node and its direct children, then recurses into header and image children.
        /// A child is therefore visited twice, once here and once as Tvi, and removing each handler
        /// before adding it keeps one handler per event. Plain TreeViewItem children are not
        /// descended into.
        /// </summary>
        private void RecursivelyFindHeaders(TreeViewItem Tvi)
        {
            //First update the current node and subscribe to the expand and collapse events...

            HeaderTreeViewItem _headertvi = Tvi as HeaderTreeViewItem;
            ImageTreeViewItem _imageheadertvi = Tvi as ImageTreeViewItem;
            
            
            if (_headertvi != null)
            {
                //Correct to ensure no multiple subscriptions...
                _headertvi.Expanded -= TheBuildTree.OnHeaderTreeItem_Expanded;
                _headertvi.Collapsed -= TheBuildTree.OnHeaderTreeItem_Collapsed;

                _headertvi.Expanded += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Expanded);
                _headertvi.Collapsed += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Collapsed);
            }
            else if(_imageheadertvi != null)
            {
                //Correct to ensure no multiple subscriptions...
                _imageheadertvi.Expanded -= TheBuildTree.OnHeaderTreeItem_Expanded;
                _imageheadertvi.Collapsed -= TheBuildTree.OnHeaderTreeItem_Collapsed;


                _imageheadertvi.Expanded += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Expanded);
                _imageheadertvi.Collapsed += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Collapsed);
            }

            
            if (Tvi.HasItems)
            {
                foreach (Object child in Tvi.Items)
                {
                    HeaderTreeViewItem _childheader = child as HeaderTreeViewItem;
                    ImageTreeViewItem _childimageheader = child as ImageTreeViewItem;

                    if(_childheader != null)
                    {
                        //Correct to ensure no multiple subscriptions...
                        _childheader.Expanded -= TheBuildTree.OnHeaderTreeItem_Expanded;
                        _childheader.Collapsed -= TheBuildTree.OnHeaderTreeItem_Collapsed;

                        _childheader.Expanded += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Expanded);
                        _childheader.Collapsed += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Collapsed);

                        if (_childheader.HasItems)
                            RecursivelyFindHeaders(_childheader);
                    }
                    else if(_childimageheader != null)
                    {
                        //Correct to ensure no multiple subscriptions...
                        _childimageheader.Expanded -= TheBuildTree.OnHeaderTreeItem_Expanded;
                        _childimageheader.Collapsed -= TheBuildTree.OnHeaderTreeItem_Collapsed;

                        _childimageheader.Expanded += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Expanded);
                        _childimageheader.Collapsed += new RoutedEventHandler(TheBuildTree.OnHeaderTreeItem_Collapsed);

                        if (_childimageheader.HasItems)
                            RecursivelyFindHeaders(_childimageheader);
                    }
                }
            }
            
        }

        /// <summary>
        /// Runs through the dispatcher, so it happens after PopulateTree returns. The names are
        /// copied first so the loop keeps a fixed list even if expanding nodes changes
        /// expandednodes, and ExpandingNodes stays true for the whole pass.
        /// </summary>
        private void ExpandNodes(TreeViewItem tvi, List<string> expandednodes)
        {


            this.Dispatcher.BeginInvoke(new Action(() => 
            {
                List<string> _loopnodes = new List<string>();
                _loopnodes.AddRange(expandednodes);

                TheBuildTree.ExpandingNodes = true;
                foreach (string _node in _loopnodes)
                {
                    RecursivelyExpandNodes(tvi, _node);
                }
                TheBuildTree.ExpandingNodes = false;
                return;
            }));
        }

        /// <summary>
        /// Searches depth first. A match opens that node and ends the search at that level, while
        /// other branches that hold the same name can still be reached from higher levels.
        /// </summary>
        private void RecursivelyExpandNodes(TreeViewItem Tvi, string findstring)
        {
            if(Tvi.Name == findstring)
            {
                Tvi.IsExpanded = true;
                return;
            }
            if (Tvi.HasItems)
            {
                foreach (Object child in Tvi.Items)
                {
                    TreeViewItem _childItem = child as TreeViewItem;
                        
                            if(_childItem.Name == findstring)
                            {
                                _childItem.IsExpanded = true;
                                return;
                            }
                            if (_childItem.HasItems)
                                RecursivelyExpandNodes(_childItem, findstring);
                        
                }
            }
        }




        /// <summary>
        /// This is when the software package size combobox has been changed.
        /// 
        /// What we need to do now is change the devices that are available...
        /// and force the tree to redraw.
        /// </summary>
        
        private void SoftwarePackSize_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox SoftwarePack = (ComboBox)sender;

            // The combo index is shifted by one to get the package value, so index 0 selects
            // package value 1.
            _TheConfig.GetCIEDevice().Software_Package = new CaldaTia.Software_Package_State((CaldaTia.SoftwarePackages)(SoftwarePack.SelectedIndex + 1));

            _TheConfig.ConfigurePack(_TheConfig.GetCIEDevice().Software_Package.Value);

            _TheConfig.DirtyFlag = true;
        }

        #region Operations to do with Data Display




        /// <summary>
        /// Searches depth first. Each node that does not match is closed and its children searched,
        /// and a match is opened and scrolled into view; every child must be a TreeViewItem for the
        /// recursion to work.
        /// </summary>
        public void JumpToNode( TreeViewItem tvi, string NodeName)
        {
            //recursive loop until we match the method...
            if (tvi.Name == NodeName)
            {
                tvi.IsExpanded = true;
                tvi.BringIntoView();
                return;
            }
            tvi.IsExpanded = false;

            if (tvi.HasItems)
            {
                foreach (Object child in tvi.Items)
                {
                    TreeViewItem _childItem = child as TreeViewItem;

                    JumpToNode(_childItem, NodeName);

                }
            }
        }

        #endregion




        #region Operations to do with Mouse Over Events.
        /// <summary>
        /// Restarts the one-second hover timer for the entered item. Removing the handler before
        /// adding it keeps a single subscription across repeated entries, and the timer is static,
        /// so every tree view shares it.
        /// </summary>
        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            //Need to open popups... but when they click as well.
            //How about a timer for 1sec which would open a popup when you hover...

            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;
            ToolTipTimer.Elapsed += ToolTipTimer_Elapsed;
            ToolTipTimer.Interval = 1000;
            ToolTipTimer.Enabled = true;
            // sender must be an ImageTreeViewItem, or this cast throws.
            _mouseObject = (ImageTreeViewItem)sender;
        }

        /// <summary>
        /// Stops a pending hover before it fires and closes the shared help popup if one exists.
        /// </summary>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            //Clear the timer and kill the popup...
            ToolTipTimer.Enabled = false;
            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;

            if(Form1.HelpPopup != null)
                Form1.HelpPopup.IsOpen = false;
        }
        //
        //Will Popup an editor if a double click is detected on a device other than the panel.
        //
        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            
            _mouseObject = (ImageTreeViewItem)sender;
            // The panel itself never opens the device editor. A double click is raised again on each
            // row around the clicked one (a range extender's row holds its devices); only the device
            // clicked (the selected row, or the device of the selected detail row) opens its editor.
            TreeViewItem Clicked = TheTree.SelectedItem as TreeViewItem;
            // A detail row that is not an image item is replaced by the item that contains it,
            // which is the device it belongs to.
            if (!(Clicked is ImageTreeViewItem))
                Clicked = ItemsControl.ItemsControlFromItemContainer(Clicked) as TreeViewItem;
            if(_mouseObject.Device is CaldaTia.CIE || Clicked != _mouseObject)
            {
                ;
            }
            else
            {
                _TheConfig.ViewAndEditDevice(_mouseObject.Device);
            }


            
        }
        
        /// <summary>
        /// System.Timers.Timer raises Elapsed on a worker thread, so the popup itself is built
        /// through the dispatcher. The popup type follows the view settings: signal monitor first,
        /// then status monitor, and otherwise device information.
        /// </summary>
        private void ToolTipTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //Works out what type of popup to display, then spins on a backround therad to display it...
            //Stop the timer... wait for new or handler to deal.
            ToolTipTimer.Enabled = false;
            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;

            TELLERA_UI_PopupDialog.PopupDialogType _popuptype;

            if(_TheConfig.ViewSettings.ShowSignalMonitor)
            {
                _popuptype = TELLERA_UI_PopupDialog.PopupDialogType.Signal;
            }
            else if(_TheConfig.ViewSettings.ShowStatusMonitor)
            {
                _popuptype = TELLERA_UI_PopupDialog.PopupDialogType.Fault;
            }
            else
            {
                _popuptype = TELLERA_UI_PopupDialog.PopupDialogType.Info;
            }

            if (_mouseObject != null)
            {
                Dispatcher.BeginInvoke(new UpdatePopupDelegate(_UpdatePopup), _mouseObject, _popuptype, TheConfigtype);
            }

        }

        /// <summary>
        /// Builds a new dialog for the hovered device on the UI thread, creates the shared help
        /// popup the first time it is needed, and opens it anchored at the item's image.
        /// </summary>
        private void _UpdatePopup(ImageTreeViewItem _theSender, TELLERA_UI_PopupDialog.PopupDialogType _popuptype, CaldaTia.DeviceTypeSettings _configtype)
        {
            PopupDialog = new TELLERA_UI_PopupDialog(_theSender.Device, _popuptype, _configtype, "");


            if(Form1.HelpPopup == null)
            {
                Form1.HelpPopup = new System.Windows.Controls.Primitives.Popup();
            }

            Form1.HelpPopup.AllowsTransparency = true;
            Form1.HelpPopup.Child = PopupDialog;
            Form1.HelpPopup.PlacementTarget = _theSender.theImage;

            Form1.HelpPopup.IsOpen = true;
        }
        #endregion
    }
}
