/*
 * Holds the main window's handlers for menus, the device-defaults editor and panel communication.
 * Menu choices reach ProcessEvent from the tabbed menu or from a level 2 selection, which also
 * swaps the level 3 panel held in TheGrid. The defaults editor keeps DeviceDefaultSettings and the
 * nodes of TheDefaultEditorTree in step, rebuilding a node when its settings change. Most comms
 * callbacks from TheProject.TheCommsStream close the port once one answer is enough, then use
 * Dispatcher.BeginInvoke so that dialogs, the cursor and progress objects are touched on the UI
 * thread. UIWaitTimer handlers unhook and stop the timer before starting signal or status fetches
 * for the selected devices.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Security.Policy;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;

using System.Xml.Schema;

using QuadeTo.Properties;

using TalvoMex;
using static TalvoMex.CIEComms;
using CaldaTia;



using static QuadeTo.MenuStructure;

using SELTETIA;



using Timer = System.Timers.Timer;
using TreeView = System.Windows.Controls.TreeView;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for Form1.xaml
    /// </summary>
    public partial class Form1 : Window
    {
        #region TabbedMenu, ControlsArea
        /// <summary>
        /// Copies a newly picked body colour into the stored defaults for the device type of the
        /// combo box's DataContext. Each guard returns silently: a sender that is not a ComboBox, a
        /// DataContext that is not DefaultSettings, an empty AddedItems list (selection cleared),
        /// or an added item of another type all leave the defaults unchanged.
        /// </summary>
        private void BodyColourChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox cbx = sender as ComboBox;
            if (cbx != null)
            {
                object data = cbx.DataContext;
                DefaultSettings settings = data as DefaultSettings;
                if (settings != null)
                {
                    // Only the first added item is used. A single-selection combo box adds at most
                    // one item per change.
                    if (e.AddedItems.Count > 0)
                    {
                        BasicDescriptionLookup<Colours>.ValueClass newvalue =
                            e.AddedItems[0] as BasicDescriptionLookup<Colours>.ValueClass;
                        if (newvalue != null)
                        {
                            // First() throws InvalidOperationException when DeviceDefaultSettings
                            // has no entry for this device type. Adding a defaults entry before
                            // its editor can raise this event keeps that from happening. The write
                            // goes to the entry found in DeviceDefaultSettings, not to the
                            // DataContext object.
                            CaldaTia.DefaultSettings defset =
                                    DeviceDefaultSettings.Cast<DefaultSettings>().Where(_defvalue => _defvalue.DeviceType.Value == settings.DeviceType.Value).First();

                            // Only two device types keep a body colour. Call points write
                            // MCPBodyColour and smart doors write BodyColour. Any other type drops
                            // the choice.
                            switch (settings.DeviceType.Value)
                            {
                                case DeviceTypeSettings.Callpoint:
                                    defset.MCPBodyColour = newvalue.Value;
                                    break;

                                case DeviceTypeSettings.SmartDoor:
                                    defset.BodyColour = newvalue.Value;
                                    break;

                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the editor node named parentname after its settings change. It finds the node,
        /// removes it from its parent, builds a new subtree from the same DefaultSettings and
        /// inserts that subtree at the old index, so sibling order is kept and the new node opens
        /// expanded. Nothing changes if the node is missing, has no TreeViewItem parent, or does
        /// not hold DefaultSettings. The nodename argument is not read.
        /// </summary>
        private void DDItem_OnNodeChanged(object sender, string parentname, string nodename)
        {
            TreeViewItem foundnode = null;

            // Searches depth first and stops at the first match by Name, at the top level first
            // and then inside it. The foreach casts every item, so a top-level item that is not a
            // TreeViewItem throws InvalidCastException.
            foreach (TreeViewItem td in TheDefaultEditorTree.Items)
            {
                if (td.Name == parentname)
                {
                    foundnode = td;
                    break;
                }
                else if (td.HasItems)
                {
                    foundnode = GetNodeRecursive(td, parentname);
                    if (foundnode != null)
                    {
                        break;
                    }
                }
            }

            if (foundnode != null)
            {
                // The parent comes from the visual tree. A top-level node's nearest ancestor is
                // the TreeView itself, which the 'as TreeViewItem' cast turns into null, so only
                // nodes nested under another TreeViewItem are rebuilt.
                TreeViewItem sp = GetSelectedTreeViewItemParent(foundnode) as TreeViewItem;
                if (sp != null)
                {
                    ItemCollection ic = sp.Items;
                    DefaultSettings ds = foundnode.DataContext as DefaultSettings;
                    if (ds != null)
                    {
                        // The index must be read before Remove. After removal the node is no
                        // longer in the collection and IndexOf would return -1.
                        int pos = ic.IndexOf(foundnode);
                        sp.Items.Remove(foundnode);
                        TreeViewItem tviNew = BuildDefaultDeviceEditTree(ds, parentname);
                        sp.Items.Insert(pos, tviNew);
                        tviNew.IsExpanded = true;
                    }
                }
            }

            // Force beacons to live with sounders.
            if (parentname == "Sounder_Options")
            {
                // This recursive call passes "Beacon_Options", which does not match the sounder
                // check, so the recursion goes only one level deep.
                DDItem_OnNodeChanged(sender, "Beacon_Options", ""); 
            }
        }

        /// <summary>
        /// Depth-first search under SearchNode for a descendant whose Name equals ForName. It
        /// returns null when none matches. Like the caller's loop, it casts each child to
        /// TreeViewItem.
        /// </summary>
        private TreeViewItem GetNodeRecursive(TreeViewItem SearchNode, string ForName)
        {
            TreeViewItem node = null;

            foreach (TreeViewItem item in SearchNode.Items)
            {
                if (item.Name == ForName)
                {
                    node = item;
                    break;
                }
                else if (item.HasItems)
                {
                    node = GetNodeRecursive(item, ForName);
                    if (node != null)
                    {
                        break;
                    }
                }
            }

            return node;
        }

        /// <summary>
        /// Climbs the visual tree from the item until it reaches a TreeViewItem, a TreeView or the
        /// root (null). Both stopping types derive from ItemsControl, so the cast keeps either one.
        /// It returns null when there is no such ancestor, for example when the item has no visual
        /// parent.
        /// </summary>
        private ItemsControl GetSelectedTreeViewItemParent(TreeViewItem item)
        {
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (!(parent is TreeViewItem || parent is TreeView || parent == null))
            {
                parent = VisualTreeHelper.GetParent(parent);
            }

            return parent as ItemsControl;
        }

        private void Mtd_OnClick(ModalTreeDialog Owner, ModalTreeDialog.DialogResultValue Result)
        {
        }

        /// <summary>
        /// Runs after the add-default confirmation dialog. Only a Yes answer does anything. The
        /// menu event stored in MenuItemToAddorRemove is mapped to a device type; any event not
        /// listed stays None and nothing is added.
        /// </summary>
        private void MdAdd_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
        {
            DeviceTypeSettings newdeviceset = DeviceTypeSettings.None;
            if (Result == ModalDialog.DialogResultValue.Yes)
            {
                switch (MenuItemToAddorRemove.ClickedEvent)
                {
                    case MenuEvents.AddCallPointDefault:
                        newdeviceset = DeviceTypeSettings.Callpoint;
                        break;
                    case MenuEvents.AddDualDetectorDefault:
                        newdeviceset = DeviceTypeSettings.DualDetector;
                        break;
                    case MenuEvents.AddCombinedSounderDetectorDefault:
                        newdeviceset = DeviceTypeSettings.DualDetectorSounder;
                        break;
                    case MenuEvents.AddCombinedSounderDetectorWithBeaconDefault:
                        newdeviceset = DeviceTypeSettings.DualDetectorSounderBeacon;
                        break;
                    case MenuEvents.AddSounderDefault:
                        newdeviceset = DeviceTypeSettings.Sounder;
                        break;
                    case MenuEvents.AddSounderWithBeaconDefault:
                        newdeviceset = DeviceTypeSettings.SounderBeacon;
                        break;
                    case MenuEvents.AddDualIOUnitDefault:
                        newdeviceset = DeviceTypeSettings.DualIOUnit;
                        break;
                    case MenuEvents.AddSmartDoorDefault:
                        newdeviceset = DeviceTypeSettings.SmartDoor;
                        break;
                    case MenuEvents.AddRemoteIndicator:
                        newdeviceset = DeviceTypeSettings.RemoteIndicator;
                        break;
                    case MenuEvents.AddCallPointInfo:
                        newdeviceset = DeviceTypeSettings.InfoCallpoint;
                        break;
                    // AddDualIOUnitDefault and AddDualIOUnitInfo both map to DualIOUnit, so
                    // whichever runs second finds an existing entry and adds no second one.
                    case MenuEvents.AddDualIOUnitInfo:
                        newdeviceset = DeviceTypeSettings.DualIOUnit;
                        break;
                    case MenuEvents.AddInformationDevice:
                        newdeviceset = DeviceTypeSettings.InfoSingleIOUnit;
                        break;
                    case MenuEvents.AddInfoSounderWithBeacon:
                        newdeviceset = DeviceTypeSettings.InfoSounderBeacon;
                        break;
                }

                if (newdeviceset != DeviceTypeSettings.None)
                {
                    // Creates a defaults entry only when none exists for this type, so each device
                    // type appears at most once in DeviceDefaultSettings.
                    if (DeviceDefaultSettings.Cast<DefaultSettings>().Where(val => val.DeviceType.Value == newdeviceset).ToList().Count == 0)
                    {
                        DefaultSettings ds = new DefaultSettings(newdeviceset);
                        DeviceDefaultSettings.Add(ds);
                    }

                    // The favourites list is rebuilt as a new list and assigned back rather than
                    // changed in place, and SetupTabbedMenu then redraws the tabs from it. The
                    // item is appended whether or not the defaults entry already existed.
                    List<TELLERAMenuItem> items = new List<TELLERAMenuItem>();
                    items.AddRange(MenuStructure.FavoriteMenuItems);
                    items.Add(MenuItemToAddorRemove);
                    MenuStructure.FavoriteMenuItems = items;
                    SetupTabbedMenu();
                }
            }
        }

        #region TabbedMenu Setup
        private void TabbedMenu_TabbedMenuSelect(MenuEvents selectedevent)
        {
            ProcessEvent(selectedevent);
        }
        #endregion
        #endregion

        /// <summary>
        /// Switches the menu to the level 2 entry at Index. It hides the level 3, edit and tabbed
        /// menus first, then shows the one that this entry's MenuType selects. After that it runs
        /// the entry's click event if the entry is enabled and refreshes the display.
        /// </summary>
        private void SelectLevel2Event(MenuStructure.MenuLevelIndex Index)
        {
            Program.TELLERAMenu.Current_Level2 = Index;

            // default, standard MenuLevel3
            menuPanelLevel31.Visibility = System.Windows.Visibility.Collapsed;
            menuPanelLevel31.GBMenuLevel3.Visibility = System.Windows.Visibility.Collapsed;

            ShowHideEditMenu(System.Windows.Visibility.Collapsed);
            ShowHideTabbedMenu(System.Windows.Visibility.Collapsed);

            // A custom level 3 panel is unhooked from ProcessEvent before it leaves the grid, so a
            // removed panel cannot keep sending events. The cast requires every non-standard
            // Panel3Control to derive from MenuPanelLevel3Base.
            if (Panel3Control != menuPanelLevel31)
            {
                ((MenuPanelLevel3Base)Panel3Control).EventHandler -= ProcessEvent;
                TheGrid.Children.Remove(Panel3Control);
            }

            if (Program.TELLERAMenu.Level2Items[(int)Index].MenuType == typeof(MenuPanelLevel3Standard))
            {
                Panel3Control = StandardPanel3Control;

                // The standard panel becomes visible only after its menu has loaded. Until then it
                // stays collapsed.
                if (menuPanelLevel31.IsMenuLoaded)
                {
                    menuPanelLevel31.Visibility = System.Windows.Visibility.Visible;
                    menuPanelLevel31.GBMenuLevel3.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    menuPanelLevel31.Visibility = System.Windows.Visibility.Collapsed;
                    menuPanelLevel31.GBMenuLevel3.Visibility = System.Windows.Visibility.Collapsed;
                }

                ShowHideEditMenu(System.Windows.Visibility.Collapsed);
                ShowHideTabbedMenu(System.Windows.Visibility.Collapsed);
                // Unhooking TabbedMenuSelect stops tab clicks from reaching ProcessEvent while the
                // standard menu is shown.
                TabbedMenu.TabbedMenuSelect -= TabbedMenu_TabbedMenuSelect;

            }
            else if (Program.TELLERAMenu.Level2Items[(int)Index].MenuType ==
                     typeof(UIComponents.WPF.TELLERA_UI_TabbedMenu))
            {
                // The tabs fill the space left beside FrontScreenCityFlash, minus a 50-unit
                // margin. For example, a window 1280 wide with a flash area 300 wide gives 1280 -
                // 300 - 50 = 930.
                TabbedMenu.Width = ActualWidth - FrontScreenCityFlash.ActualWidth - 50;
                ShowHideTabbedMenu(System.Windows.Visibility.Visible);
                SetupTabbedMenu();
            }

            if (Program.TELLERAMenu.Level2Items[(int)Index].Enabled)
            {
                // Clicked() returns the entry's menu event, which goes through the same
                // ProcessEvent path as any other menu choice. A disabled entry only changes the
                // menu layout.
                ProcessEvent(Program.TELLERAMenu.Level2Items[(int)Index].Clicked());
            }

            UpdateMenuDisplay(0);

        }

        private void EditARCOptions_OnOK(QuadeTo.UIComponents.WPF.ARCOptionsEditor Sender)
        {
            if (ValidARCNames != null)
            {
                ValidARCNames.SaveARCNames();
            }
        }

        /// <summary>
        /// Replaces DeviceDefaults with a new DefaultSettings built from the dialog's settings, so
        /// later edits in the dialog object do not reach the stored defaults through this field.
        /// </summary>
        private void Mdd_OnClick(ModalDialogDefaults mdd, ModalDialogDefaults.DialogResultValue Result)
        {
            DeviceDefaults = new DefaultSettings(mdd.DefaultSettings);

            // gotta save these here - as only saved in Options menu
            SaveStartupSettings();
        }

        private void TheCommsStream_OnMessageReceived()
        {
            ResetKeepAliveTimer();
        }

        /// <summary>
        /// Shows a confirmation dialog. BeginInvoke queues it on the window's Dispatcher, so the
        /// dialog is created on the UI thread whatever thread raised the comms event.
        /// </summary>
        private void SetDSTTime_OnEvent(object ReturnedData)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    new ModalDialog(Properties.Resources.TimeDate_DST,Properties.Resources.TimeDate_Setting);
                }));
        }

        /// <summary>
        /// Also sets the cursor back to the arrow, undoing the wait cursor shown while the date
        /// format was being sent.
        /// </summary>
        private void SetDateFormat_OnCompleted(object ReturnedData)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    new ModalDialog(Properties.Resources.TimeDate_Format,Properties.Resources.TimeDate_Setting);
                }));
        }

        private void SetTime_OnEvent(object ReturnedData)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    new ModalDialog(Properties.Resources.TimeDate_TimeDate, Properties.Resources.TimeDate_Setting);
                }));
        }


        /// <summary>
        /// Reports the panel version reply. The dialog is built on the UI thread, and the comms
        /// port is closed in both the success and failure branches, after the dialog has been
        /// created.
        /// </summary>
        private void GetInfo_IsVersionAvailable(bool IsValid, CaldaTia.VersionValues VersionValues)
        {
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    if (IsValid)
                    {
                        // The start-up configuration has no panel: the version is then only shown.
                        if (TheProject.TheConfig.GetCIEDevice() != null)
                            TheProject.TheConfig.GetCIEDevice().
                                PanelVersionNumbers = VersionValues;

                        // now build a string for the res
                        string rtnval = Properties.Resources.PanelVersion_Success;
                        rtnval += Properties.Resources.PanelVersion_Name + VersionValues.PanelName + "|";
                        rtnval += Properties.Resources.PanelVersion_Ident + VersionValues.PanelIdent + "|";
                        rtnval += Properties.Resources.PanelVersion_Type + new CaldaTia.PanelTypeSetting(VersionValues.PanelType).Description + "|";
                        rtnval += Properties.Resources.PanelVersion_Brand + new CaldaTia.PanelBrandSetting(VersionValues.PanelBrand).Description + "|";
                        rtnval += Properties.Resources.PanelVersion_Compat + new CaldaTia.PanelCompatibilitySetting(VersionValues.Compatibility).Description + "|";
                        rtnval += Properties.Resources.PanelVersion_Firmware + VersionValues.VersionNumber + "|";
                        rtnval += "Internal SPT Version:~" + VersionValues.IntSPTVersionMajor + "." + VersionValues.IntSPTVersionMinor.ToString("D2") + "|";
                        rtnval += "External SPT Version:~" + VersionValues.ExtSPTVersionMajor + "." + VersionValues.ExtSPTVersionMinor.ToString("D2");

                        new ModalDialog(rtnval, Properties.Resources.PanelVersion_Header);
                    }
                    else
                    {
                        new ModalDialog(Properties.Resources.PanelVersion_Fail, Properties.Resources.PanelVersion_Unsupported);
                    }

                    // no longer need the comms port
                    TheProject.TheCommsStream.CloseCommsPort();
                }));
        }


        /// <summary>
        /// Starts the connection wizard only when no comms stream exists, and only after the user
        /// answers Yes. If a stream is already open, this method does nothing. NextEvent records
        /// _nextevent for the connected handler to pick up.
        /// </summary>
        public void EstablishNewConnection(MenuEvents _nextevent)
        {
            if (TheProject.TheCommsStream == null)

            {
                if (GetUserResponse(Properties.Resources.WarningMessage_005, Properties.Resources.WarningMessage_000, MessageBoxButton.YesNo) ==
                    MessageBoxResult.Yes)
                    {
                    
                    ConnectionCIEsWizardForm cw = new
                        ConnectionCIEsWizardForm(
                    TheProject.TheConfig.CurrentView, ValidSerialPorts);

                    NextEvent = _nextevent;
                    // Removing the handler before adding it ensures
                    // SearchForCIEs_OnCommPortConnected is attached exactly once, even if this
                    // wizard instance was already subscribed.
                    cw.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                    cw.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                    EnableView(cw);
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Shows the buzzer settings returned by the panel. The port is closed on the calling
        /// thread before the dialog is queued. A ReturnedData value of any other type closes the
        /// port and shows nothing.
        /// </summary>
        private void GetBuzzer_OnEvent(object ReturnedData)
        {
            // we dont need any more packets as we just want to get the number so close the port
            TheProject.TheCommsStream.CloseCommsPort();

            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    if (ReturnedData is GetUserBuzzerPacket.UserBuzzerSettings)
                    {
                        GetUserBuzzerPacket.UserBuzzerSettings data =
                            (GetUserBuzzerPacket.UserBuzzerSettings)ReturnedData;
                        new ModalDialog("Returned value is Setting: " + data.Setting.ToString() +
                                        "|Volume: " + data.Volume.ToString() +
                                        "|Alarms: " + data.Alarms.ToString() +
                                        "|Faults: " + data.Faults.ToString() +
                                        "|IAlerts: " + data.IAlerts.ToString() +
                                        "|IFaults: " + data.IFaults.ToString());
                    }
                }));
        }

        /// <summary>
        /// Closes the port, then shows the CIE number on the UI thread. The second ModalDialog
        /// argument is a fixed label here, not a resource string.
        /// </summary>
        private void GetNumber_InformCIENumber(string CIENumber)
        {
            // we dont need any more packets as we just want to get the number so close the port
            TheProject.TheCommsStream.CloseCommsPort();

            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    new ModalDialog("Returned value is " + CIENumber, "CIEComms.GetCIENumber");
                }));
        }


        /// <summary>
        /// One-shot handler for UIWaitTimer. It detaches itself and stops the timer first, so it
        /// runs once per arming. System.Timers.Timer raises Elapsed on a thread-pool thread, so all
        /// UI work and object creation are queued to the Dispatcher.
        /// </summary>
        private void UIWaitTimer_UpdateSignals(object sender, ElapsedEventArgs e)
        {
            UIWaitTimer.Elapsed -= UIWaitTimer_UpdateSignals;
            UIWaitTimer.Stop();
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    GetDevicesOnline GetSignals = null;
                    // The switch compares the text returned by the work area's ToString with the
                    // full view type names. Any other view falls to default, and the cursor is
                    // then reset with no fetch and no message.
                    switch (_TheWorkArea.ToString())
                        {
                            case "QuadeTo.TELLERAPlanViewNew":

                                // A fetch starts only when the view has a non-empty selection.
                                // Otherwise the user gets a warning and the view is focused and
                                // redrawn; the plan view also redraws its links.
                                if (((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices != null &&
                                    ((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                                {
                                    PktHandler = new SingleBarProgressHandler(Properties.Resources.Fetching_Status_Caption, "",
                                        false, 0);
                                    TheProgressBar = new IProgress();
                                    GetSignals = new GetDevicesOnline(TheProject.TheCommsStream,
                                        TheProject.TheConfig,
                                        ((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices,
                                        _TheWorkArea,
                                        TheProgressBar,
                                        Properties.Resources.Fetching_DeviceSignals_Message);
                                        // The progress handler is wired to the fetch's Progress,
                                        // and GetSignals_OnComplete is attached to close the
                                        // progress bar when the fetch reports completion.
                                        PktHandler.ProgressHandler = GetSignals.Progress;
                                    GetSignals.OnComplete += GetSignals_OnComplete;
                                }
                                else
                                {
                                    new ModalDialog(Properties.Resources.WarningMessage_008, Properties.Resources.WarningMessage_000);

                                    ((TELLERAPlanViewNew)_TheWorkArea).Focus();
                                    ((TELLERAPlanViewNew)_TheWorkArea).RefreshView();
                                    ((TELLERAPlanViewNew)_TheWorkArea).RefreshLinks();
                                }
                                break;

                            case "QuadeTo.TELLERAMatrixViewNew":
                                if (((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices != null &&
                                    ((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                                {
                                    PktHandler = new SingleBarProgressHandler(Properties.Resources.Fetching_Status_Caption, "", false, 0);
                                    TheProgressBar = new IProgress();
                                    GetSignals = new GetDevicesOnline(TheProject.TheCommsStream, TheProject.TheConfig,
                                        ((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices, _TheWorkArea, TheProgressBar, Properties.Resources.Fetching_DeviceSignals_Message);
                                    PktHandler.ProgressHandler = GetSignals.Progress;
                                    GetSignals.OnComplete += GetSignals_OnComplete;
                                }
                                else
                                {
                                    new ModalDialog(Properties.Resources.WarningMessage_008, Properties.Resources.WarningMessage_000);

                                    ((TELLERAMatrixViewNew)_TheWorkArea).Focus();
                                    ((TELLERAMatrixViewNew)_TheWorkArea).RefreshView();
                                }
                                break;

                            default:
                                break;
                        }
                }));

        }

        /// <summary>
        /// Same one-shot timer pattern as the signals handler, but starts a status fetch. The
        /// selection only decides whether the fetch runs, because GetAllDeviceStatus receives the
        /// stream and configuration, not the selected devices.
        /// </summary>
        private void UIWaitTimer_UpdateStatus(object sender, ElapsedEventArgs e)
        {
            UIWaitTimer.Elapsed -= UIWaitTimer_UpdateStatus;
            UIWaitTimer.Stop();
            this.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    this.Cursor = System.Windows.Input.Cursors.Arrow;
                    switch (_TheWorkArea.ToString())
                    {
                        case "QuadeTo.TELLERAPlanViewNew":

                            if (((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices != null &&
                                ((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                            {
                                PktHandler = new SingleBarProgressHandler(Properties.Resources.Fetching_Status_Caption, "", false, 0);
                                TheProgressBar = new IProgress();
                                GetStatus = new GetAllDeviceStatus(TheProject.TheCommsStream, TheProject.TheConfig,
                                    TheProgressBar, Properties.Resources.Fetching_DeviceStatus_Message, true);

                                PktHandler.ProgressHandler = GetStatus.Progress;

                                GetStatus.OnComplete += GetStatus_StatusComplete;
                            }
                            else
                            {
                                new ModalDialog(Properties.Resources.WarningMessage_008, Properties.Resources.WarningMessage_000);

                                ((TELLERAPlanViewNew)_TheWorkArea).Focus();
                                ((TELLERAPlanViewNew)_TheWorkArea).RefreshView();
                                ((TELLERAPlanViewNew)_TheWorkArea).RefreshLinks();
                            }
                            break;

                        case "QuadeTo.TELLERAMatrixViewNew":
                            if (((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices != null &&
                                ((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                            {
                                PktHandler = new SingleBarProgressHandler(Properties.Resources.Fetching_Status_Caption, "", false, 0);
                                TheProgressBar = new IProgress();
                                GetStatus = new GetAllDeviceStatus(TheProject.TheCommsStream, TheProject.TheConfig,
                                    TheProgressBar, Properties.Resources.Fetching_DeviceStatus_Message, true);
                                PktHandler.ProgressHandler = GetStatus.Progress;

                                GetStatus.OnComplete += GetStatus_StatusComplete;
                            }
                            else
                            {
                                new ModalDialog(Properties.Resources.WarningMessage_008, Properties.Resources.WarningMessage_000);

                                ((TELLERAMatrixViewNew)_TheWorkArea).Focus();
                                ((TELLERAMatrixViewNew)_TheWorkArea).RefreshView();
                            }
                            break;

                        default:
                            break;
                    }
                }));
        }

        /// <summary>
        /// Sets the stream's ChannelTimeout to zero and queues UpdateCIETimeout on the UI thread
        /// with true and the new timeout, so the shown timeout follows the stream's value. Without
        /// an open stream it does nothing.
        /// </summary>
        private void Mb_NearTimeout_OnClick(UIComponents.WPF.TELLERAMessageBox.DialogResult Result)
        {
            if (TheProject.TheCommsStream != null)
            {
                TheProject.TheCommsStream.ChannelTimeout = 0;
                this.Dispatcher.BeginInvoke(new UpdateConnectionTimeout(TheForm1.UpdateCIETimeout),
                    new object[] {true, TheProject.TheCommsStream.ChannelTimeout});
            }
        }

        /// <summary>
        /// Marks the shared progress bar complete and flags it IsCompleted, if a progress bar has
        /// been created.
        /// </summary>
        private void GetSignals_OnComplete(TalvoMex.CIEComms.CompletionType CompletionType)
        {
            if (TheProgressBar != null)
            {
                TheProgressBar.ProgressComplete("", TalvoMex.CIEComms.CompletionType.Success);
                TheProgressBar.IsCompleted = true;
            }
        }

        /// <summary>
        /// Adds an entry to ConnectionLog built from the event and its details. When ConnectionLog
        /// is null, the action is not recorded.
        /// </summary>
        public void LogUserAction(MenuEvents TheEvent, string details = "")
        {
            if (ConnectionLog != null)
            {
                ConnectionLogger.ConnectionLogEvent revent;
                if (TheProject.TheConfig != null)
                {
                    if (TheProject.TheConfig.GetCIEDevice() != null)
                    {
                        revent = new ConnectionLogger.ConnectionLogEvent(TheEvent, details);
                    }
                    else
                    {
                        revent = new ConnectionLogger.ConnectionLogEvent(TheEvent, details);
                    }
                }
                else
                {
                    revent = new ConnectionLogger.ConnectionLogEvent(TheEvent, details);
                }

                ConnectionLog.Add(revent);
            }
        }

        /// <summary>
        /// Starts a daily-maximum fetch for the selected devices in the plan or matrix view. Unlike
        /// the timer handlers, it shows no warning when nothing is selected, and it does nothing
        /// for other views.
        /// </summary>
        public void FetchDailyMaxValues()
        {
            switch (_TheWorkArea.ToString())
            {
                case "QuadeTo.TELLERAPlanViewNew":

                    if (((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices != null &&
                        ((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                    {
                        GetDeviceDailyMax gdims = new GetDeviceDailyMax(TheProject.TheCommsStream,
                            ((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices, _TheWorkArea);
                    }
                    break;

                case "QuadeTo.TELLERAMatrixViewNew":
                    if (((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices != null &&
                        ((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                    {
                        GetDeviceDailyMax gdims = new GetDeviceDailyMax(TheProject.TheCommsStream,
                            ((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices, _TheWorkArea);
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Ends the running comms job before closing the port. Hidden, unlike Collapsed, keeps the
        /// controls area's layout space.
        /// </summary>
        public void OnWalkTestTimeOut()
        {
            if (TheProject.TheCommsStream != null)
            {
                TheProject.TheCommsStream.EndCurrentJob();
                TheProject.TheCommsStream.CloseCommsPort();
            }

            // hide the controls area
            ControlsArea.Visibility = System.Windows.Visibility.Hidden;
        }

        /// <summary>
        /// Ends the running job, then closes the port, when a stream is open.
        /// </summary>
        public void OnBackupPathsTimeOut()
        {
            if (TheProject.TheCommsStream != null)
            {
                TheProject.TheCommsStream.EndCurrentJob();
                TheProject.TheCommsStream.CloseCommsPort();
            }
        }

        /// <summary>
        /// Runs once after a project copy. It detaches itself from onNewProject first, so later
        /// new-project events do not call it again. It then restores the original names and paths,
        /// updates the title, opens the matrix view and marks only the matrix button as selected.
        /// </summary>
        private void TheConfig_onCopyProject()
        {
            TheProject.TheConfig.onNewProject -= TheConfig_onCopyProject;
            // reset the names to be the original ones
            TheProject.TheConfig.ProjectName = TheProject.TheConfig.OriginalProjectName;
            TheProject.TheConfig.ConfigFilename = TheProject.TheConfig.OriginalConfigFilename;

            // set the full paths 
            TheProject.TheConfig.SetFullFilePath(TheProject.TheConfig.ProjectName);

            SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename,
                TheProject.TheConfig.IsDirty);

            EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES,
                TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));

            if (ScreenMenuItems != null)
            {
                // Assumes MainPageScreenMenu has a button for each index of ScreenMenuItems. The
                // button whose item opens the matrix view is selected, and every other button is
                // cleared.
                for (int i = 0; i < ScreenMenuItems.Length; i++)
                {
                    TELLERAButton2 button = MainPageScreenMenu.GetButton(i);
                    if (ScreenMenuItems[i].ClickedEvent == MenuStructure.MenuEvents.ShowMatrixView)
                    {
                        button.Selected = true;
                    }
                    else
                    {
                        button.Selected = false;
                    }
                }
            }


            TheProject.MenuBarsVisible = true;
        }

        /// <summary>
        /// Shuts down comms and resets related state. It clears the CIE number display through the
        /// Dispatcher, finishes any single progress form and clears the write and download flags.
        /// With no stream open, it does nothing.
        /// </summary>
        public void CloseComms()
        {

            // final one so close the comms
            if (TheProject.TheCommsStream != null)
            {
                TheProject.TheCommsStream.Close();

                this.Dispatcher.BeginInvoke(new UpdateConnectButton(UpdateCIENumber),
                    new object[] {"", false, 0});

                if (ProgressFormSingle != null)
                {
                    ProgressFormSingle.Finished();
                }

                StartToWrite = false;
                if (DownloadAllDevicesToCIE.InProgress)
                {
                    DownloadAllDevicesToCIE.InProgress = false;
                }

                if (UploadAllDevicesFromCIE.InProgress)
                {
                    // Clears the upload flag, then throws and catches a TELLERAError so that
                    // WriteErrorLog, which takes an exception, records that the upload was stopped
                    // during close.
                    try
                    {
                        UploadAllDevicesFromCIE.InProgress = false;
                        throw new TELLERAError(ResultCode.ERROR_FAILED, "UploadAllDevicesFromCIE.InProgress = false", "");
                    }
                    catch(System.Exception ex)
                    {
                        Helpers.WriteErrorLog(ex, "");
                    }

                }
            }
        }

        /// <summary>
        /// Handles the panel's software package reply. CurrentPackage is reset first, so it stays
        /// an empty PackageLimits unless a legal package matches.
        /// </summary>
        private void GetPackage_OnResult_Upload(ICommsStream CommsStream, TalvoMex.GetSoftwarePackagePacket.Response panelpackage)
        {

            bool packagefound = false;
            Project.CurrentPackage = new Project.PackageLimits();

            // this handles the original SCT where there was a duff panelpackage number
            if (panelpackage.PackNumber == 2)
            {
                // For pack number 2, the reported limits are replaced before matching. Fire
                // devices become SYSTEM_MAX_FIRE_DEVICES minus SYSTEM_MAX_INFO_DEVICES, and the
                // other three fields become the system maxima.
                panelpackage.FireDevices = Project.SYSTEM_MAX_FIRE_DEVICES - Project.SYSTEM_MAX_INFO_DEVICES;
                panelpackage.InfoDevices = Project.SYSTEM_MAX_INFO_DEVICES;
                panelpackage.FireZones = Project.SYSTEM_MAX_FIRE_ZONES;
                panelpackage.InfoZones = Project.SYSTEM_MAX_INFO_ZONES;
            }

            // find the package and if found save it in the configuration file as current.
            foreach (Project.PackageLimits pl in Project.LegalSCTPackages)
            {
                // A package matches only if all five fields are equal, and the first match wins.
                // The match then starts a panel information request on the same stream, whose
                // result arrives at GetPanelInfo_IsVersionAvailable.
                if (pl.PackNumber == panelpackage.PackNumber
                    && pl.MAXIMUM_FIRE_DEVICES == panelpackage.FireDevices
                    && pl.MAXIMUM_INFO_DEVICES == panelpackage.InfoDevices
                    && pl.MAXIMUM_FIRE_ZONES == panelpackage.FireZones
                    && pl.MAXIMUM_INFO_ZONES == panelpackage.InfoZones)
                {
                    Project.CurrentPackage = pl;
                    TalvoMex.GetPanelInformation pinfo = new TalvoMex.GetPanelInformation(TheProject.TheCommsStream, Helpers.GetRunningVersion());
                    pinfo.IsVersionAvailable += GetPanelInfo_IsVersionAvailable;
                    packagefound = true;
                    break;
                }
            }

            // installed licence does not match panel package....
            if (!packagefound)
            {
                this.Dispatcher.BeginInvoke(
                    new Action(
                        () =>
                        {
                            // With no matching package, a 5-second timer is started for
                            // CloseNow_Elapsed and the cursor is reset before the licence-size
                            // message is shown.
                            CloseNow = new Timer(5000);
                            CloseNow.Elapsed += CloseNow_Elapsed;
                            CloseNow.Start();
                            this.Cursor = System.Windows.Input.Cursors.Arrow;
                            new UIComponents.WPF.TELLERAMessageBox(
                                TheProject.TheConfig, Properties.Resources.Licence_SizeExceeded,
                                UIComponents.WPF.TELLERAMessageBox.MessageBoxButtons.OK, Properties.Resources.Licence_SizeError, false,
                                false, null, null, false, true);
                        }));
            }
        }
    }
}
