/*
 * Handles adding entries to and removing them from the tabbed menu's favorites list through
 * confirmation dialogs. Adding first rejects a device whose favorite form is already present. It
 * then stores the clicked item in MenuItemToAddorRemove, rewrites its event to the matching
 * Default event for eight device kinds, and asks for confirmation with MdAdd_OnClick as the
 * callback. Removing stores the item in the same shared field and opens a dialog whose answer
 * reaches MdRem_OnClick. That callback reads the shared field, so it relies on it being set before
 * the dialog answers, and it either opens a tree editor for the device's default settings or drops
 * the item from MenuStructure.FavoriteMenuItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using static QuadeTo.ModalDialog;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for Form1.xaml
    /// </summary>
    public partial class Form1
    {

        #region Favorite Menu Events

        /// <summary>
        /// Called when clicked from the Tabbed Menu
        /// </summary>
        /// <param name="menuitem"></param>
        private void TabbedMenu_AddFavorite(MenuStructure.TELLERAMenuItem menuitem)
        {
            // Each existing favorite's event is checked against the clicked item's event. The
            // first match ends the method with a warning, so no confirmation is asked and
            // MenuItemToAddorRemove keeps its earlier value. With no favorites the loop does
            // nothing and the method goes straight to the confirmation.
            foreach (MenuStructure.MenuEvents val in MenuStructure.FavoriteMenuItems.Select(menu => menu.ClickedEvent))
            {
                // The switch selects on the clicked event, so for one click the same case body
                // runs for every favorite examined. An event outside the listed cases passes
                // through without any check.
                switch (menuitem.ClickedEvent)
                {
                    
                    // A device event counts as a duplicate when its Default counterpart is already
                    // a favorite, since added favorites hold the rewritten Default form. For
                    // example, clicking AddSounder while AddSounderDefault is listed shows the
                    // warning and returns.
                    case MenuStructure.MenuEvents.AddCallPoint:
                        if (val == MenuStructure.MenuEvents.AddCallPointDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddDualDetector:
                        if (val == MenuStructure.MenuEvents.AddDualDetectorDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddCombinedSounderDetector:
                        if (val == MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeacon:
                        if (val == MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddSounderWithBeacon:
                        if (val == MenuStructure.MenuEvents.AddSounderWithBeaconDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddSounder:
                        if (val == MenuStructure.MenuEvents.AddSounderDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddDualIOUnit:
                        if (val == MenuStructure.MenuEvents.AddDualIOUnitDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddSmartDoor:
                        if (val == MenuStructure.MenuEvents.AddSmartDoorDefault)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    // From here on the events have no Default counterpart in this file, so the
                    // check looks for the very same event among the favorites.
                    case MenuStructure.MenuEvents.AddRemoteIndicator:
                        if (val == MenuStructure.MenuEvents.AddRemoteIndicator)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddInformationDevice:
                        if (val == MenuStructure.MenuEvents.AddInformationDevice)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddInfoSounderWithBeacon:
                        if (val == MenuStructure.MenuEvents.AddInfoSounderWithBeacon)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddCallPointInfo:
                        if (val == MenuStructure.MenuEvents.AddCallPointInfo)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                    case MenuStructure.MenuEvents.AddDualIOUnitInfo:
                        if (val == MenuStructure.MenuEvents.AddDualIOUnitInfo)
                        {
                            
                            new ModalDialog(Properties.Resources.WarningMessage_013a, Properties.Resources.MessageBox_Notification_Title);
                            return;
                        }
                        break;
                }
            }
            // MdAdd_OnClick gets the item only through this shared field, so it must be set before
            // the dialog is created below.
            MenuItemToAddorRemove = menuitem;
            // Only the eight device events are rewritten to their Default form, and other events
            // such as AddRemoteIndicator keep their value. These eight Default events are the same
            // ones that TabbedMenu_RemoveFavorite and MdRem_OnClick recognise.
            switch (MenuItemToAddorRemove.ClickedEvent)
            {                
                case MenuStructure.MenuEvents.AddCallPoint:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddCallPointDefault;
                    break;
                case MenuStructure.MenuEvents.AddDualDetector:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddDualDetectorDefault;
                    break;
                case MenuStructure.MenuEvents.AddCombinedSounderDetector:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault;
                    break;
                case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeacon:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault;
                    break;
                case MenuStructure.MenuEvents.AddSounderWithBeacon:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddSounderWithBeaconDefault;
                    break;
                case MenuStructure.MenuEvents.AddSounder:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddSounderDefault;
                    break;
                case MenuStructure.MenuEvents.AddDualIOUnit:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddDualIOUnitDefault;
                    break;
                case MenuStructure.MenuEvents.AddSmartDoor:
                    MenuItemToAddorRemove.ClickedEvent = MenuStructure.MenuEvents.AddSmartDoorDefault;
                    break;
            }
            // The message places the item description between two resource texts, joined with
            // single spaces. The chosen answer goes to MdAdd_OnClick and is not returned here.
            new ModalDialog(Properties.Resources.WarningMessage_014a + " " + menuitem.Description + " " + Properties.Resources.WarningMessage_014b, ModalDialog.MessageBoxButtons.YesNo, Properties.Resources.WarningMessage_013, MdAdd_OnClick);
        }

        /// <summary>
        /// Called when right clicking to remove a favorite item
        /// </summary>
        /// <param name="menuitem"></param>
        private void TabbedMenu_RemoveFavorite(MenuStructure.TELLERAMenuItem menuitem)
        {
            // An item that is not in the favorites list is ignored without a message, so no dialog
            // opens and the shared field is left as it was.
            if (!MenuStructure.FavoriteMenuItems.Contains(menuitem))
            {
                return;
            }
            MenuItemToAddorRemove = menuitem;
            switch (MenuItemToAddorRemove.ClickedEvent)
            {
                // Favorites in Default form get a third choice to configure the device defaults.
                // MdRem_OnClick treats Yes as configure, No as remove and Cancel as doing nothing,
                // which lines up in order with the three labels.
                case MenuStructure.MenuEvents.AddCallPointDefault:
                case MenuStructure.MenuEvents.AddDualDetectorDefault:
                case MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault:
                case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault:
                case MenuStructure.MenuEvents.AddDualIOUnitDefault:
                case MenuStructure.MenuEvents.AddSmartDoorDefault:
                case MenuStructure.MenuEvents.AddSounderDefault:
                case MenuStructure.MenuEvents.AddSounderWithBeaconDefault:
                    List<string> buttonnames = new List<string>
                    {
                        Properties.Resources.Configure_Button_Text,
                        Properties.Resources.Remove_Button_Text,
                        Properties.Resources.Keep_Button_Text
                    };
                    new ModalDialog(Properties.Resources.WarningMessage_015, ModalDialog.MessageBoxButtons.YesNoCancel, menuitem.Description, MdRem_OnClick, true, buttonnames);
                    break;
                // Other favorites only offer removal: OK removes and Cancel keeps, shown with the
                // two button labels.
                default:
                    List<string> buttonnames2 = new List<string>
                    {
                        Properties.Resources.Remove_Button_Text,
                        Properties.Resources.Keep_Button_Text
                    };
                    new ModalDialog(Properties.Resources.WarningMessage_016, ModalDialog.MessageBoxButtons.OKCancel, menuitem.Description, MdRem_OnClick, true, buttonnames2);
                    break;
            }
        }

        /// <summary>
        /// Called when the ModalDialog for Removing a Favorite is clicked.
        /// </summary>
        /// <param name="Owner"></param>
        /// <param name="Result"></param>
        private void MdRem_OnClick(ModalDialog Owner, DialogResultValue Result)
        {
            // Works on MenuItemToAddorRemove rather than on a parameter, so the answer applies to
            // whichever item TabbedMenu_RemoveFavorite or TabbedMenu_AddFavorite stored last.
            switch (Result)
            {
                case DialogResultValue.Yes:           
                    // Starts as None so that an event outside the eight Default cases still gives
                    // a value to look up.
                    CaldaTia.DeviceTypeSetting devicesetting = CaldaTia.DeviceTypeSettings.None;
                    switch (MenuItemToAddorRemove.ClickedEvent)
                    {                        
                        case MenuStructure.MenuEvents.AddCallPointDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.Callpoint;
                            break;
                        case MenuStructure.MenuEvents.AddDualDetectorDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.DualDetector;                            
                            break;
                        case MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.DualDetectorSounder;
                            break;
                        case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon;
                            break;
                        case MenuStructure.MenuEvents.AddSounderDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.Sounder;
                            break;
                        case MenuStructure.MenuEvents.AddSounderWithBeaconDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.SounderBeacon;
                            break;
                        case MenuStructure.MenuEvents.AddDualIOUnitDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.DualIOUnit;
                            break;
                        case MenuStructure.MenuEvents.AddSmartDoorDefault:
                            devicesetting = CaldaTia.DeviceTypeSettings.SmartDoor;
                            break;
                    }
                    // Takes the first entry of DeviceDefaultSettings whose device type value
                    // equals the chosen setting's value. Cast throws if an element it reaches is
                    // not a DefaultSettings. When nothing matches the result is null, which skips
                    // the editor.
                    CaldaTia.DefaultSettings theDefaults = DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defvalue => _defvalue.DeviceType.Value == devicesetting.Value).FirstOrDefault();
                    if (theDefaults != null)
                    {
                        // Each Yes builds a new TreeView that replaces the previous
                        // TheDefaultEditorTree. Its root comes from BuildDefaultDeviceEditTree for
                        // these defaults, with an empty string as the second argument.
                        TheDefaultEditorTree = new TreeView();
                        TheDefaultEditorTree.Items.Add(BuildDefaultDeviceEditTree(theDefaults, ""));
                        if (TheDefaultEditorTree.Items.Count > 0)
                        {
                            // The tree dialog has a single OK button, reports to Mtd_OnClick and
                            // is shown with ShowDialog. The favorite itself stays in the list on
                            // this path.
                            ModalTreeDialog mtd = new ModalTreeDialog(ModalTreeDialog.MessageBoxButtons.OK, Properties.Resources.WarningMessage_017, TheDefaultEditorTree, Mtd_OnClick, false);
                            mtd.ShowDialog();
                        }
                    }
                    break;
                // No comes from the three-button dialog and OK from the two-button one, and both
                // mean remove.
                case DialogResultValue.No:
                case DialogResultValue.OK:
                    //Just remove the menu item
                    int SelectedMenuIndex = 0;
                    bool Found = false;
                    // Searches by reference identity. The casts to object make the comparison
                    // ignore any == operator the item type might define.
                    foreach(MenuStructure.TELLERAMenuItem favItem in MenuStructure.FavoriteMenuItems)
                    {
                        if((object)favItem == (object)MenuItemToAddorRemove)
                        {
                            Found = true;
                            break;
                        }
                        SelectedMenuIndex++;
                    }
                    // If the stored item is no longer in the list, for example after a second
                    // removal answer for the same item, nothing changes.
                    if(Found == true)
                    {
                        // A copy is edited and assigned back, so FavoriteMenuItems gets a new list
                        // instance instead of being changed in place. SetupTabbedMenu runs only
                        // after the new list is in place.
                        List<MenuStructure.TELLERAMenuItem> x = new List<MenuStructure.TELLERAMenuItem>();
                        x.AddRange(MenuStructure.FavoriteMenuItems);
                        x.Remove(MenuItemToAddorRemove);
                        MenuStructure.FavoriteMenuItems = x;
                        SetupTabbedMenu();
                    }
                    break;
                // Cancel keeps the favorite unchanged.
                case DialogResultValue.Cancel:
                    //Not Used
                    break;
                case DialogResultValue.Abort:
                    //Not Used
                    break;
                case DialogResultValue.Retry:
                    //Not Used
                    break;
                case DialogResultValue.Ignore:
                    //Not Used
                    break;
            }
        }   
     }
}
#endregion //Favorite Menu Events
