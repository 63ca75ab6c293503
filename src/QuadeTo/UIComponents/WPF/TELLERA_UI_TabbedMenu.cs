/*
 * Shows a WPF control with up to seven tabs of sixteen fixed buttons each. Each tab is filled from
 * a list of menu items, and user actions on the buttons are turned into events or device drags.
 * SetupMenu stores each tab's list in MenuDictionary under the tab index, shows one button per
 * item through TabbedButtonsToShow, and styles and wires each button it gets from GetButton. A
 * click or right click is traced back to its item through the selected tab index and the button's
 * Tag, then raised as TabbedMenuSelect, AddFavorite or RemoveFavorite. A mouse-down records a
 * button, and a later move with the left button held starts a drag that carries a NewDeviceDrag.
 * LoadConfig has to run before SetupMenu, and ClearMenus has to run before a tab that was already
 * set up can be set up again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows;

namespace QuadeTo.UIComponents.WPF
{
    public partial class TELLERA_UI_TabbedMenu : UserControl
    {
        /// <summary>
        /// Loads the base button bitmap from the application's pack resources the first time
        /// GetImage is called and keeps it, so every button that SetupMenu styles shares this one
        /// BitmapImage instance.
        /// </summary>
        public static class Img_Button2
        {
            /// <summary>
            /// Stays null until the first GetImage call. Because it is a public field, anything
            /// assigned here from outside is what GetImage returns from then on.
            /// </summary>
            public static BitmapImage TheImage;
            public static BitmapImage GetImage()
            {
                // The null check makes the load happen once per process, not once per button,
                // since the field is static.
                if (TheImage == null)
                {
                    // The pack URI resolves against the application's own resources. The
                    // BitmapImage constructor taking a Uri starts the load immediately.
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2.png"));
                }
                return TheImage;
            }
        }

        /// <summary>
        /// Same lazy, shared loading as Img_Button2, for the first overlay image. SetupMenu uses
        /// this bitmap for both Overlay1 and HighlightImage.
        /// </summary>
        public static class Img_Button2_overlay1
        {
            /// <summary>
            /// Null until the first GetImage call; it is then reused by every later call.
            /// </summary>
            public static BitmapImage TheImage;
            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                {
                    // Loaded once per process; every later GetImage call returns this same
                    // instance.
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2_overlay1.png"));
                }
                return TheImage;
            }
        }

        /// <summary>
        /// Same lazy, shared loading as Img_Button2, for the hover overlay image that SetupMenu
        /// puts on HoverOverlay.
        /// </summary>
        public static class Img_Button2_overlay2
        {
            /// <summary>
            /// Null until the first GetImage call; it is then shared by all buttons.
            /// </summary>
            public static BitmapImage TheImage;
            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                {
                    // Loaded on the first request only, then returned unchanged.
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2_overlay2_100.png"));
                }
                return TheImage;
            }
        }

        // This class is used to persist Drag and Drop information
        [Serializable]
        public class NewDeviceDrag
        {
            /// <summary>
            /// Chosen by GetIconTypeFromButton from the dragged button's ClickedEvent. Plain and
            /// Default variants of a device give the same icon type.
            /// </summary>
            public TELLERADeviceIcons.IconType IconType;
            /// <summary>
            /// True only when the dragged button's event is one of the eight Default variants
            /// listed in TheButton_MouseMove, so whoever receives the drop can tell these drags
            /// apart.
            /// </summary>
            public bool UseDefaults;

            /// <summary>
            /// Built once per drag in TheButton_MouseMove and stored in the DataObject under the
            /// format name "DeviceType".
            /// </summary>
            public NewDeviceDrag(TELLERADeviceIcons.IconType type, bool usedefaults)
            {
                this.IconType = type;
                this.UseDefaults = usedefaults;
            }
        }

        /// <summary>
        /// Set only by LoadConfig. SetupMenu reads NumberOfFireDetectors from it for every button
        /// it wires, so a null here makes SetupMenu throw a NullReferenceException.
        /// </summary>
        Configuration TheConfig;

        /// <summary>
        /// Maps a tab index to the list given to SetupMenu for that tab. The list object itself is
        /// stored, not a copy, so the Enabled flags SetupMenu writes onto items are visible to the
        /// caller. The click and favourite handlers read items back from here.
        /// </summary>
        Dictionary<int, List<MenuStructure.TELLERAMenuItem>> MenuDictionary = new Dictionary<int, List<MenuStructure.TELLERAMenuItem>>();
        /// <summary>
        /// Holds the time of the previous mouse-up on a menu button. TabbedMenu_MouseUp measures
        /// the span since this value and then overwrites it.
        /// </summary>
        DateTime lastClickTime;
        /// <summary>
        /// Set on mouse-down to the pressed button. It stays set until a drag finishes in
        /// TheButton_MouseMove or the next mouse-down replaces it; MouseUp does not clear it.
        /// </summary>
        private TELLERAButton dragButton;
        /// <summary>
        /// Set to the device icon for the dragged button each time a drag starts.
        /// </summary>
        private BitmapImage dragIcon;
        /// <summary>
        /// True while DragDrop.DoDragDrop is running, so further mouse-move events during that drag
        /// do not start a second one.
        /// </summary>
        private bool dragging = false;

        #region Get Button By Tab & Index
        /// <summary>
        /// Tab 0 to 6 and Index 0 to 15 map to the button named telleraButton{tab+1}_{Index+1}; for
        /// example, GetButton(2, 4) returns telleraButton3_5. Any other tab or index returns null,
        /// and SetupMenu then skips that entry.
        /// </summary>
        public TELLERAButton GetButton(int tab, int Index)
        {

            // The buttons are separate named fields rather than a collection, so every tab and
            // index pair is listed by hand. Adding a button to the layout means adding a case here
            // and a line in TabbedButtonsToShow.
            switch (tab)
            {
                case 0:
                    switch (Index)
                    {
                        case 0:
                            return telleraButton1_1;
                        case 1:
                            return telleraButton1_2;
                        case 2:
                            return telleraButton1_3;
                        case 3:
                            return telleraButton1_4;
                        case 4:
                            return telleraButton1_5;
                        case 5:
                            return telleraButton1_6;
                        case 6:
                            return telleraButton1_7;
                        case 7:
                            return telleraButton1_8;
                        case 8:
                            return telleraButton1_9;
                        case 9:
                            return telleraButton1_10;
                        case 10:
                            return telleraButton1_11;
                        case 11:
                            return telleraButton1_12;
                        case 12:
                            return telleraButton1_13;
                        case 13:
                            return telleraButton1_14;
                        case 14:
                            return telleraButton1_15;
                        case 15:
                            return telleraButton1_16;
                        default:
                            return null;
                    }
                case 1:
                    switch (Index)
                    {
                        case 0:
                            return telleraButton2_1;
                        case 1:
                            return telleraButton2_2;
                        case 2:
                            return telleraButton2_3;
                        case 3:
                            return telleraButton2_4;
                        case 4:
                            return telleraButton2_5;
                        case 5:
                            return telleraButton2_6;
                        case 6:
                            return telleraButton2_7;
                        case 7:
                            return telleraButton2_8;
                        case 8:
                            return telleraButton2_9;
                        case 9:
                            return telleraButton2_10;
                        case 10:
                            return telleraButton2_11;
                        case 11:
                            return telleraButton2_12;
                        case 12:
                            return telleraButton2_13;
                        case 13:
                            return telleraButton2_14;
                        case 14:
                            return telleraButton2_15;
                        case 15:
                            return telleraButton2_16;
                        default:
                            return null;
                    }
                case 2:
                    switch (Index)
                    {
                        case 0:
                            return telleraButton3_1;
                        case 1:
                            return telleraButton3_2;
                        case 2:
                            return telleraButton3_3;
                        case 3:
                            return telleraButton3_4;
                        case 4:
                            return telleraButton3_5;
                        case 5:
                            return telleraButton3_6;
                        case 6:
                            return telleraButton3_7;
                        case 7:
                            return telleraButton3_8;
                        case 8:
                            return telleraButton3_9;
                        case 9:
                            return telleraButton3_10;
                        case 10:
                            return telleraButton3_11;
                        case 11:
                            return telleraButton3_12;
                        case 12:
                            return telleraButton3_13;
                        case 13:
                            return telleraButton3_14;
                        case 14:
                            return telleraButton3_15;
                        case 15:
                            return telleraButton3_16;
                        default:
                            return null;
                    }
                case 3:
                    switch (Index)
                    {
                        case 0:
                            return telleraButton4_1;
                        case 1:
                            return telleraButton4_2;
                        case 2:
                            return telleraButton4_3;
                        case 3:
                            return telleraButton4_4;
                        case 4:
                            return telleraButton4_5;
                        case 5:
                            return telleraButton4_6;
                        case 6:
                            return telleraButton4_7;
                        case 7:
                            return telleraButton4_8;
                        case 8:
                            return telleraButton4_9;
                        case 9:
                            return telleraButton4_10;
                        case 10:
                            return telleraButton4_11;
                        case 11:
                            return telleraButton4_12;
                        case 12:
                            return telleraButton4_13;
                        case 13:
                            return telleraButton4_14;
                        case 14:
                            return telleraButton4_15;
                        case 15:
                            return telleraButton4_16;
                        default:
                            return null;
                    }
                case 4:
                    switch (Index)
                    {
                        case 0:
                            return telleraButton5_1;
                        case 1:
                            return telleraButton5_2;
                        case 2:
                            return telleraButton5_3;
                        case 3:
                            return telleraButton5_4;
                        case 4:
                            return telleraButton5_5;
                        case 5:
                            return telleraButton5_6;
                        case 6:
                            return telleraButton5_7;
                        case 7:
                            return telleraButton5_8;
                        case 8:
                            return telleraButton5_9;
                        case 9:
                            return telleraButton5_10;
                        case 10:
                            return telleraButton5_11;
                        case 11:
                            return telleraButton5_12;
                        case 12:
                            return telleraButton5_13;
                        case 13:
                            return telleraButton5_14;
                        case 14:
                            return telleraButton5_15;
                        case 15:
                            return telleraButton5_16;
                        default:
                            return null;
                    }
                case 5:
                    switch (Index)
                    {
                        case 0:
                            return telleraButton6_1;
                        case 1:
                            return telleraButton6_2;
                        case 2:
                            return telleraButton6_3;
                        case 3:
                            return telleraButton6_4;
                        case 4:
                            return telleraButton6_5;
                        case 5:
                            return telleraButton6_6;
                        case 6:
                            return telleraButton6_7;
                        case 7:
                            return telleraButton6_8;
                        case 8:
                            return telleraButton6_9;
                        case 9:
                            return telleraButton6_10;
                        case 10:
                            return telleraButton6_11;
                        case 11:
                            return telleraButton6_12;
                        case 12:
                            return telleraButton6_13;
                        case 13:
                            return telleraButton6_14;
                        case 14:
                            return telleraButton6_15;
                        case 15:
                            return telleraButton6_16;
                        default:
                            return null;
                    }
                case 6:
                    switch (Index)
                    {
                        case 0:
                            return telleraButton7_1;
                        case 1:
                            return telleraButton7_2;
                        case 2:
                            return telleraButton7_3;
                        case 3:
                            return telleraButton7_4;
                        case 4:
                            return telleraButton7_5;
                        case 5:
                            return telleraButton7_6;
                        case 6:
                            return telleraButton7_7;
                        case 7:
                            return telleraButton7_8;
                        case 8:
                            return telleraButton7_9;
                        case 9:
                            return telleraButton7_10;
                        case 10:
                            return telleraButton7_11;
                        case 11:
                            return telleraButton7_12;
                        case 12:
                            return telleraButton7_13;
                        case 13:
                            return telleraButton7_14;
                        case 14:
                            return telleraButton7_15;
                        case 15:
                            return telleraButton7_16;
                        default:
                            return null;
                    }
                default:
                    return null;

            }
        }

        #endregion;

        /// <summary>
        /// InitializeComponent builds the visual tree and assigns the named button and tab fields.
        /// GetButton and TabbedButtonsToShow return null or throw if they are used before it has
        /// run.
        /// </summary>
        public TELLERA_UI_TabbedMenu()
        {
            this.InitializeComponent();
        }

        #region Events
        // This event is raised when a button is clicked
        public delegate void ButtonClickDelegate(MenuStructure.MenuEvents selectedevent);
        /// <summary>
        /// Raised by telleraButton_Click with the ClickedEvent of the item under the clicked
        /// button. It is only raised when at least one handler is attached.
        /// </summary>
        public event ButtonClickDelegate TabbedMenuSelect;

        /// <summary>
        /// Handlers get the menu item object from MenuDictionary itself, not a copy of it.
        /// </summary>
        public delegate void AddRemoveFavouriteDelegate(MenuStructure.TELLERAMenuItem menuitem);
        /// <summary>
        /// Raised on a right click of a button on any tab other than 6, as wired in SetupMenu.
        /// </summary>
        public event AddRemoveFavouriteDelegate AddFavorite;
        /// <summary>
        /// Raised on a right click of a button on tab 6, the tab whose right click removes rather
        /// than adds.
        /// </summary>
        public event AddRemoveFavouriteDelegate RemoveFavorite;

        /// <summary>
        /// Stores the configuration by reference; later changes to that object are seen by the next
        /// SetupMenu call. Must be called before SetupMenu, because SetupMenu reads TheConfig
        /// without a null check.
        /// </summary>
        public void LoadConfig(Configuration theConfig)
        {
            this.TheConfig = theConfig;
        }

        #endregion;

        #region Configuration

        /// <summary>
        /// Resets the control so SetupMenu can rebuild tabs. SetupMenu ignores any tab that is
        /// already a key in MenuDictionary.
        /// </summary>
        public void ClearMenus()
        {
            // Clear empties the old dictionary object first, so anything still holding a reference
            // to it also sees it empty before the field is replaced.
            this.MenuDictionary.Clear();
            this.MenuDictionary = new Dictionary<int, List<MenuStructure.TELLERAMenuItem>>();

            // Passing 0 buttons collapses all sixteen buttons of tabs 0 to 6. x = 7 matches no
            // case in TabbedButtonsToShow, so it changes nothing.
            for (int x = 0; x < 8; x++)
            {
                this.TabbedButtonsToShow(x, 0);
            }
        }

        /// <summary>
        /// Fills one tab from menuchoices, but only the first time that tab index is seen; a repeat
        /// call for a stored tab does nothing until ClearMenus runs. Only the first sixteen items
        /// get a button. With 20 items, buttons 1 to 16 show items 0 to 15, while items 16 to 19
        /// are stored and never displayed. A null list is stored first and then makes Count throw
        /// an ArgumentNullException.
        /// </summary>
        public void SetupMenu(int tab, List<MenuStructure.TELLERAMenuItem> menuchoices)
        {
            // Used only for tab 6, to hold the default settings entry found for a device type.
            CaldaTia.DefaultSettings _tempdefault;

            if (!this.MenuDictionary.ContainsKey(tab))
            {
                // The stored list is the one later indexed by Tag in the click and favourite
                // handlers, so its order must match the button order used below.
                this.MenuDictionary.Add(tab, menuchoices);

                // Sets visibility before wiring, so buttons beyond the item count are already
                // collapsed. For example, 5 items leave buttons 6 to 16 of this tab collapsed.
                this.TabbedButtonsToShow(tab, menuchoices.Count());

                // Runs a fixed sixteen times to match the sixteen buttons per tab, and skips
                // positions with no item.
                for (int x = 0; x <= 15; x++)
                {
                    if (x < menuchoices.Count())
                    {
                        // Item x goes to button x + 1 of this tab. For example, x = 4 on tab 2
                        // goes to telleraButton3_5.
                        TELLERAButton _button = this.GetButton(tab, x);
                        // GetButton returns null only for a tab outside 0 to 6. The items of such
                        // a tab are still stored in MenuDictionary but get no button.
                        if (_button != null)
                        {
                            // Lets a left-button move after a mouse-down start a drag from this
                            // button.
                            _button.MouseMove += TheButton_MouseMove;
                            // Every button is first reset to enabled and not greyed. The
                            // detector-limit check below may then disable it again.
                            _button.IsEnabled = true;
                            menuchoices[x].Enabled = true;
                            _button.GreyedOut = false;
                            // All buttons share the cached bitmaps from the nested image classes
                            // instead of loading their own copies.
                            _button.ButtonImage = Img_Button2.GetImage();
                            _button.BackgroundImage.Source = Img_Button2.GetImage();
                            _button.Overlay1.Source = Img_Button2_overlay1.GetImage();
                            // The hover overlay uses the third bitmap, while the highlight reuses
                            // the first overlay bitmap.
                            _button.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
                            _button.HighlightImage.Source = Img_Button2_overlay1.GetImage();
                            _button.ButtonImage = null;
                            _button.Visible = true;
                            // The event is copied onto the button because the drag code reads
                            // ClickedEvent from the button rather than from the list.
                            _button.ClickedEvent = menuchoices[x].ClickedEvent;
                            // The description is used both as the visible text and the help text.
                            // On tab 6 the visible text may be replaced below for some Default
                            // events.
                            _button.text = menuchoices[x].Description;
                            _button.HelpText = menuchoices[x].Description;
                            _button.HighLiteImage = menuchoices[x].TheHighLiteButton;
                            // The button shows text only when the item has no image.
                            _button.TextMode = menuchoices[x].Image == null ? true : false;
                            _button.IconImage = menuchoices[x].Image;
                            _button.GreyedOutImage = menuchoices[x].TheGreyedOutButton;
                            // ClearMenus lets a tab be set up again, so the click is taken off before it is hooked.
                            _button.OnSingleClick -= telleraButton_Click;
                            _button.OnSingleClick += telleraButton_Click;
                            // A right click adds a device to the favourites, or on the favourites tab (6) removes it.
                            if (tab == 6)
                            {
                                _button.OnRightClick -= RemoveFromFavourites;
                                _button.OnRightClick += RemoveFromFavourites;
                            }
                            else
                            {
                                _button.OnRightClick -= AddToFavourites;
                                _button.OnRightClick += AddToFavourites;
                            }
                            // Mouse-down only records the button; the drag itself starts in
                            // TheButton_MouseMove.
                            _button.MouseLeftButtonDown += TabbedMenu_MouseDown;
                            // Mouse-up on the same button clears the dragging flag and deselects
                            // the button.
                            _button.MouseUp += TabbedMenu_MouseUp;
                            _button.QueryContinueDrag += TabbedMenu_QueryContinueDrag;
                            _button.GiveFeedback += TabbedMenu_GiveFeedback;
                            // Every menu button gets the current shared blue colour from
                            // MenuStructure at setup time.
                            _button.Colour = MenuStructure.CurrentBlueButtonColour;

                            // Evaluated only while the tab is being set up, so a detector count
                            // that crosses the limit later has no effect on these buttons until
                            // the tab is cleared and rebuilt. With, say, a maximum of 10 and 10
                            // detectors already placed, the comparison is true and the buttons
                            // below are greyed.
                            if (this.TheConfig.NumberOfFireDetectors >= Project.CurrentPackage.MAXIMUM_DETECTORS)
                            {
                                // Only items whose event is one of these three are changed; every
                                // other item keeps the enabled state set above.
                                if (menuchoices[x].ClickedEvent == MenuStructure.MenuEvents.AddCombinedSounderDetector
                                     || menuchoices[x].ClickedEvent == MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeacon
                                    || menuchoices[x].ClickedEvent == MenuStructure.MenuEvents.AddDualDetector)
                                {
                                    // The item's Enabled flag is set along with the button, so
                                    // code holding the same list sees the item as unavailable.
                                    _button.IsEnabled = false;
                                    menuchoices[x].Enabled = false;
                                    _button.GreyedOut = true;
                                }
                            }
                            else
                            {
                                // Below the limit the same three events are set enabled again,
                                // matching the reset made earlier for every button.
                                if (menuchoices[x].ClickedEvent == MenuStructure.MenuEvents.AddCombinedSounderDetector
                                     || menuchoices[x].ClickedEvent == MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeacon
                                    || menuchoices[x].ClickedEvent == MenuStructure.MenuEvents.AddDualDetector)
                                {
                                    _button.IsEnabled = true;
                                    menuchoices[x].Enabled = true;
                                    _button.GreyedOut = false;
                                }
                            }

                            // On tab 6 some Default items have their text replaced by a name that
                            // reflects the stored default settings, so the user sees which variant
                            // the button will add.
                            if (tab == 6)
                            {
                                // Only these three Default events get a new name; any other item
                                // on tab 6 keeps its description as its text.
                                switch (menuchoices[x].ClickedEvent)
                                {
                                    case MenuStructure.MenuEvents.AddCallPointDefault:
                                        // Takes the first entry in the main form's
                                        // DeviceDefaultSettings whose device type is Callpoint.
                                        // Cast throws an InvalidCastException if any entry it
                                        // reaches is not a DefaultSettings.
                                        _tempdefault = Form1.TheForm1.DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defvalue => _defvalue.DeviceType.Value == CaldaTia.DeviceTypeSettings.Callpoint).FirstOrDefault();
                                        // When no Callpoint defaults exist, FirstOrDefault gives
                                        // null and the button keeps its description.
                                        if (_tempdefault != null)
                                        {
                                            // A RED body selects one resource name and BLUE
                                            // another. Any other colour leaves the description as
                                            // the text.
                                            switch (_tempdefault.MCPBodyColour.Value)
                                            {
                                                case CaldaTia.Colours.RED:
                                                    _button.text = QuadeTo.Properties.Resources.Device_Callpoint_Name;
                                                    break;
                                                case CaldaTia.Colours.BLUE:
                                                    _button.text = QuadeTo.Properties.Resources.Device_CallpointHaus_Name;
                                                    break;
                                            }
                                        }
                                        break;
                                    case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault:
                                        // Looks up the defaults for the combined detector, sounder
                                        // and beacon device type in the same way as the callpoint
                                        // case above.
                                        _tempdefault = Form1.TheForm1.DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defvalue => _defvalue.DeviceType.Value == CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon).FirstOrDefault();
                                        if (_tempdefault != null)
                                        {
                                            // The flash colour is appended in brackets to the
                                            // device name. For example, White gives the dual
                                            // sounder beacon name followed by " (" and the white
                                            // beacon resource text and ")". Any other flash value
                                            // keeps the description.
                                            switch (_tempdefault.BeaconFlash.Value)
                                            {
                                                case CaldaTia.VAD.White:
                                                    _button.text = QuadeTo.Properties.Resources.Device_Dual_Sounder_Beacon_Name + " (" + QuadeTo.Properties.Resources.Device_Beacon_White + ")";
                                                    break;
                                                case CaldaTia.VAD.Red:
                                                    _button.text = QuadeTo.Properties.Resources.Device_Dual_Sounder_Beacon_Name + " (" + QuadeTo.Properties.Resources.Device_Beacon_Red + ")";
                                                    break;
                                            }
                                        }
                                        break;
                                    case MenuStructure.MenuEvents.AddSounderWithBeaconDefault:
                                        // Same lookup and naming for the sounder with beacon
                                        // defaults. White or Red is appended in brackets, and any
                                        // other value keeps the description.
                                        _tempdefault = Form1.TheForm1.DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defvalue => _defvalue.DeviceType.Value == CaldaTia.DeviceTypeSettings.SounderBeacon).FirstOrDefault();
                                        if (_tempdefault != null)
                                        {
                                            switch (_tempdefault.BeaconFlash.Value)
                                            {
                                                case CaldaTia.VAD.White:
                                                    _button.text = QuadeTo.Properties.Resources.Device_Sounder_Beacon_Name + " (" + QuadeTo.Properties.Resources.Device_Beacon_White + ")";
                                                    break;
                                                case CaldaTia.VAD.Red:
                                                    _button.text = QuadeTo.Properties.Resources.Device_Sounder_Beacon_Name + " (" + QuadeTo.Properties.Resources.Device_Beacon_Red + ")";
                                                    break;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion;

        #region Drag Drop mouse events
        // Called when a user clicks on / drags a device from the favourites menu
        private void TheButton_MouseMove(object sender, MouseEventArgs e)
        {
            // Starts a device drag only when a mouse-down has recorded a button, the left button
            // is still pressed and no drag is already running.
            bool usedefaults = false;

            if (this.dragButton != null)
            {
                if (e.LeftButton == MouseButtonState.Pressed && this.dragging == false)
                {
                    // Set before DoDragDrop, because mouse-move events keep arriving while the
                    // drag runs and must not start another one.
                    this.dragging = true;

                    // The eight Default variants mark the drag as using defaults. Every other
                    // event leaves usedefaults false.
                    switch (this.dragButton.ClickedEvent)
                    {
                        case MenuStructure.MenuEvents.AddCallPointDefault:
                        case MenuStructure.MenuEvents.AddDualDetectorDefault:
                        case MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault:
                        case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault:
                        case MenuStructure.MenuEvents.AddDualIOUnitDefault:
                        case MenuStructure.MenuEvents.AddSmartDoorDefault:
                        case MenuStructure.MenuEvents.AddSounderDefault:
                        case MenuStructure.MenuEvents.AddSounderWithBeaconDefault:
                            usedefaults = true;
                            break;
                    }


                    // Throws a TELLERAError for a ClickedEvent with no icon mapping, before any
                    // DataObject is built, so only buttons for the mapped device events can be
                    // dragged.
                    TELLERADeviceIcons.IconType iconType = GetIconTypeFromButton(this.dragButton);
                    this.dragIcon = TELLERADeviceIcons.GetIcon(iconType);


                    // Two formats are put in under string names, "PosOffset" and "DeviceType". A
                    // drop target has to read them back under exactly these names.
                    DataObject data = new DataObject();
                    // A zero offset is placed in the data under "PosOffset".
                    data.SetData("PosOffset", new Point(0, 0));
                    // The icon type and the defaults flag travel together inside one serializable
                    // NewDeviceDrag object.
                    data.SetData("DeviceType", new NewDeviceDrag(iconType, usedefaults));

                    // DoDragDrop does not return until the drop happens or the drag is cancelled,
                    // and only the Copy effect is offered.
                    DragDrop.DoDragDrop(this.dragButton, data, DragDropEffects.Copy);

                    // Both fields are reset after the drag ends, so moving the mouse again does
                    // nothing until the next mouse-down records a button.
                    this.dragging = false;
                    this.dragButton = null;
                }

            }
        }

        /// <summary>
        /// Maps a button's ClickedEvent to the icon type used for its drag. A plain event and its
        /// Default variant give the same type; for example, both AddSounderWithBeacon and
        /// AddSounderWithBeaconDefault give SounderWithBeacon. Any other event throws.
        /// </summary>
        private TELLERADeviceIcons.IconType GetIconTypeFromButton(TELLERAButton button)
        {

            switch (button.ClickedEvent)
            {
                case MenuStructure.MenuEvents.AddCallPoint:
                    return TELLERADeviceIcons.IconType.Callpoint;
                case MenuStructure.MenuEvents.AddSounder:
                    return TELLERADeviceIcons.IconType.Sounder;
                case MenuStructure.MenuEvents.AddSounderWithBeacon:
                    return TELLERADeviceIcons.IconType.SounderWithBeacon;
                case MenuStructure.MenuEvents.AddDualDetector:
                    return TELLERADeviceIcons.IconType.DualDetector;
                case MenuStructure.MenuEvents.AddCombinedSounderDetector:
                    return TELLERADeviceIcons.IconType.CombinedSounderDetector;
                case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeacon:
                    return TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon;
                case MenuStructure.MenuEvents.AddDualIOUnit:
                    return TELLERADeviceIcons.IconType.DualIOUnit;
                // The Info variant of the dual IO unit uses the same icon type as the plain unit.
                case MenuStructure.MenuEvents.AddDualIOUnitInfo:
                    return TELLERADeviceIcons.IconType.DualIOUnit;
                // Information devices have icon types of their own, separate from the fire
                // devices.
                case MenuStructure.MenuEvents.AddCallPointInfo:
                    return TELLERADeviceIcons.IconType.InformationCallpoint;
                case MenuStructure.MenuEvents.AddInformationDevice:
                    return TELLERADeviceIcons.IconType.SingleInputInformationDevice;
                case MenuStructure.MenuEvents.AddInfoSounderWithBeacon:
                    return TELLERADeviceIcons.IconType.InformationSounderWithBeacon;
                case MenuStructure.MenuEvents.AddRemoteIndicator:
                    return TELLERADeviceIcons.IconType.RemoteIndicator;
                case MenuStructure.MenuEvents.AddSmartDoor:
                    return TELLERADeviceIcons.IconType.SmartDoor;
                case MenuStructure.MenuEvents.AddRangeExtender:
                    return TELLERADeviceIcons.IconType.RangeExtender;
                // The Default variants below repeat the plain mappings above, so default and plain
                // drags look the same. Only NewDeviceDrag.UseDefaults tells them apart.
                case MenuStructure.MenuEvents.AddCallPointDefault:
                    return TELLERADeviceIcons.IconType.Callpoint;
                case MenuStructure.MenuEvents.AddDualDetectorDefault:
                    return TELLERADeviceIcons.IconType.DualDetector;
                case MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault:
                    return TELLERADeviceIcons.IconType.CombinedSounderDetector;
                case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault:
                    return TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon;
                case MenuStructure.MenuEvents.AddSounderDefault:
                    return TELLERADeviceIcons.IconType.Sounder;
                case MenuStructure.MenuEvents.AddSounderWithBeaconDefault:
                    return TELLERADeviceIcons.IconType.SounderWithBeacon;
                case MenuStructure.MenuEvents.AddDualIOUnitDefault:
                    return TELLERADeviceIcons.IconType.DualIOUnit;
                case MenuStructure.MenuEvents.AddSmartDoorDefault:
                    return TELLERADeviceIcons.IconType.SmartDoor;
                default:
                    // Reached for any event not listed above, including every event that does not
                    // add a device.
                    throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
        }

        #endregion;

        #region Drag & Drop
        //we got a drag event - so we want to start the drag/drop operation
        private void TabbedMenu_MouseDown(object sender, MouseEventArgs e)
        {
            // Only the candidate button is recorded here; the drag itself starts in the MouseMove
            // handler. A sender that is not an TELLERAButton leaves dragButton null, so no drag
            // follows.
            this.dragButton = sender as TELLERAButton;
        }

        /// <summary>
        /// Computes the time since the previous mouse-up and then records the current time for the
        /// next comparison.
        /// </summary>
        private void TabbedMenu_MouseUp(object sender, MouseEventArgs e)
        {
            //check if double clicked
            DateTime current = DateTime.Now;
            TimeSpan elapsedSpan = current - this.lastClickTime;

            this.lastClickTime = DateTime.Now;

            // Acts only when the button released is the same one pressed. A release over a
            // different element leaves that element untouched.
            if (this.dragButton != null && this.dragButton == sender)
            {
                // Clears the dragging flag in case a drag was in progress when the button came up.
                if (this.dragging)
                {
                    this.dragging = false;
                }

                // set button in question back to normal
                ((TELLERAButton)sender).Selected = false;
            }
        }

        #endregion;

        /// <summary>
        /// The body is empty, so WPF's default handling decides whether the drag goes on, drops or
        /// is cancelled.
        /// </summary>
        private void TabbedMenu_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {

        }

        /// <summary>
        /// UseDefaultCursors is never changed here, so the drag keeps the standard cursor feedback
        /// whatever the effect.
        /// </summary>
        private void TabbedMenu_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            if (e.Effects.HasFlag(DragDropEffects.Copy))
            {
            }
        }

        #region Menu Click & Favourites Buttons
        // Called when a user clicks on / drags a device from the favourites menu
        private void telleraButton_Click(object sender, MouseButtonEventArgs e)
        {
            // Raises TabbedMenuSelect for the item under the clicked button. The item is found
            // with the tab control's selected index, not the button's own tab, so the clicked
            // button must be on the selected tab.
            int number;

            // The button's Tag must hold the same list index that SetupMenu used for that button;
            // for example, telleraButton3_5, wired with x = 4, needs Tag 4. A Tag that is not an
            // integer leaves number at 0, so the first item is used, and a null Tag throws a
            // NullReferenceException.
            Int32.TryParse(((TELLERAButton)sender).Tag.ToString(), out number);

            List<MenuStructure.TELLERAMenuItem> menu;

            // A selected tab that SetupMenu never filled has no entry in the dictionary, so
            // nothing is raised.
            if (this.MenuDictionary != null && this.MenuDictionary.ContainsKey(this.tabControl1.SelectedIndex))
            {
                if (this.MenuDictionary.TryGetValue(this.tabControl1.SelectedIndex, out menu))
                {
                    // With no subscriber the click is ignored.
                    if (this.TabbedMenuSelect != null)
                    {
                        if (menu != null)
                        {
                            if (menu.Count() >= number)
                            {
                                // Only the item's ClickedEvent is sent; the subscriber is not told
                                // which tab or button was used.
                                this.TabbedMenuSelect(menu[number].ClickedEvent);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wired by SetupMenu on every tab except 6. It resolves the item through the selected tab
        /// and the button's Tag, in the same way as telleraButton_Click.
        /// </summary>
        private void AddToFavourites(object sender, MouseButtonEventArgs e)
        {
            int number;

            // A Tag that does not parse leaves number at 0, so the tab's first item is added.
            Int32.TryParse(((TELLERAButton)sender).Tag.ToString(), out number);

            List<MenuStructure.TELLERAMenuItem> menu;

            // With no AddFavorite subscriber the right click does nothing, and the lookup is
            // skipped.
            if (this.AddFavorite != null)
            {
                if (this.MenuDictionary != null && this.MenuDictionary.ContainsKey(this.tabControl1.SelectedIndex))
                {
                    if (this.MenuDictionary.TryGetValue(this.tabControl1.SelectedIndex, out menu))
                    {
                        if (menu != null)
                        {
                            if (menu.Count() >= number)
                            {
                                // Passes the same item object that SetupMenu wired to the button.
                                this.AddFavorite(menu[number]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wired by SetupMenu only on tab 6. It resolves the item through the selected tab and the
        /// button's Tag and passes that item object to RemoveFavorite.
        /// </summary>
        private void RemoveFromFavourites(object sender, MouseButtonEventArgs e)
        {
            int number;

            // A Tag that does not parse leaves number at 0, so the tab's first item is the one
            // removed.
            Int32.TryParse(((TELLERAButton)sender).Tag.ToString(), out number);

            List<MenuStructure.TELLERAMenuItem> menu;

            // With no RemoveFavorite subscriber the right click does nothing.
            if (this.RemoveFavorite != null)
            {
                if (this.MenuDictionary != null && this.MenuDictionary.ContainsKey(this.tabControl1.SelectedIndex))
                {
                    if (this.MenuDictionary.TryGetValue(this.tabControl1.SelectedIndex, out menu))
                    {
                        if (menu != null)
                        {
                            if (menu.Count() >= number)
                            {
                                this.RemoveFavorite(menu[number]);
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region Tabbed Buttons To Show
        // Sets the visibility for the buttons on the menu
        public void TabbedButtonsToShow(int tab, int buttons)
        {
            // Shows the first buttons of a tab, as many as given, and collapses the rest.
            // Collapsed buttons take no layout space. For example, buttons = 3 shows _1 to _3 and
            // collapses _4 to _16. Zero or a negative value collapses all sixteen, 16 or more
            // shows all of them, and a tab outside 0 to 6 changes nothing.
            switch (tab)
            {
                // Each case repeats the same pattern for one tab's sixteen named buttons. Button n
                // is visible when buttons is at least n.
                case 0:
                    telleraButton1_1.Visibility = buttons >= 1 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_2.Visibility = buttons >= 2 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_3.Visibility = buttons >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_4.Visibility = buttons >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_5.Visibility = buttons >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_6.Visibility = buttons >= 6 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_7.Visibility = buttons >= 7 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_8.Visibility = buttons >= 8 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_9.Visibility = buttons >= 9 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_10.Visibility = buttons >= 10 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_11.Visibility = buttons >= 11 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_12.Visibility = buttons >= 12 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_13.Visibility = buttons >= 13 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_14.Visibility = buttons >= 14 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_15.Visibility = buttons >= 15 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton1_16.Visibility = buttons >= 16 ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case 1:
                    telleraButton2_1.Visibility = buttons >= 1 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_2.Visibility = buttons >= 2 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_3.Visibility = buttons >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_4.Visibility = buttons >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_5.Visibility = buttons >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_6.Visibility = buttons >= 6 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_7.Visibility = buttons >= 7 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_8.Visibility = buttons >= 8 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_9.Visibility = buttons >= 9 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_10.Visibility = buttons >= 10 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_11.Visibility = buttons >= 11 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_12.Visibility = buttons >= 12 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_13.Visibility = buttons >= 13 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_14.Visibility = buttons >= 14 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_15.Visibility = buttons >= 15 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton2_16.Visibility = buttons >= 16 ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case 2:
                    telleraButton3_1.Visibility = buttons >= 1 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_2.Visibility = buttons >= 2 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_3.Visibility = buttons >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_4.Visibility = buttons >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_5.Visibility = buttons >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_6.Visibility = buttons >= 6 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_7.Visibility = buttons >= 7 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_8.Visibility = buttons >= 8 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_9.Visibility = buttons >= 9 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_10.Visibility = buttons >= 10 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_11.Visibility = buttons >= 11 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_12.Visibility = buttons >= 12 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_13.Visibility = buttons >= 13 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_14.Visibility = buttons >= 14 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_15.Visibility = buttons >= 15 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton3_16.Visibility = buttons >= 16 ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case 3:
                    telleraButton4_1.Visibility = buttons >= 1 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_2.Visibility = buttons >= 2 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_3.Visibility = buttons >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_4.Visibility = buttons >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_5.Visibility = buttons >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_6.Visibility = buttons >= 6 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_7.Visibility = buttons >= 7 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_8.Visibility = buttons >= 8 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_9.Visibility = buttons >= 9 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_10.Visibility = buttons >= 10 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_11.Visibility = buttons >= 11 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_12.Visibility = buttons >= 12 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_13.Visibility = buttons >= 13 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_14.Visibility = buttons >= 14 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_15.Visibility = buttons >= 15 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton4_16.Visibility = buttons >= 16 ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case 4:
                    telleraButton5_1.Visibility = buttons >= 1 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_2.Visibility = buttons >= 2 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_3.Visibility = buttons >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_4.Visibility = buttons >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_5.Visibility = buttons >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_6.Visibility = buttons >= 6 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_7.Visibility = buttons >= 7 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_8.Visibility = buttons >= 8 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_9.Visibility = buttons >= 9 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_10.Visibility = buttons >= 10 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_11.Visibility = buttons >= 11 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_12.Visibility = buttons >= 12 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_13.Visibility = buttons >= 13 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_14.Visibility = buttons >= 14 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_15.Visibility = buttons >= 15 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton5_16.Visibility = buttons >= 16 ? Visibility.Visible : Visibility.Collapsed;
                    break;
                case 5:
                    telleraButton6_1.Visibility = buttons >= 1 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_2.Visibility = buttons >= 2 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_3.Visibility = buttons >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_4.Visibility = buttons >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_5.Visibility = buttons >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_6.Visibility = buttons >= 6 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_7.Visibility = buttons >= 7 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_8.Visibility = buttons >= 8 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_9.Visibility = buttons >= 9 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_10.Visibility = buttons >= 10 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_11.Visibility = buttons >= 11 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_12.Visibility = buttons >= 12 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_13.Visibility = buttons >= 13 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_14.Visibility = buttons >= 14 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_15.Visibility = buttons >= 15 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton6_16.Visibility = buttons >= 16 ? Visibility.Visible : Visibility.Collapsed;
                    break;
                // Tab 6's buttons are the ones SetupMenu wires for removal and renames from the
                // stored default settings.
                case 6:
                    telleraButton7_1.Visibility = buttons >= 1 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_2.Visibility = buttons >= 2 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_3.Visibility = buttons >= 3 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_4.Visibility = buttons >= 4 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_5.Visibility = buttons >= 5 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_6.Visibility = buttons >= 6 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_7.Visibility = buttons >= 7 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_8.Visibility = buttons >= 8 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_9.Visibility = buttons >= 9 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_10.Visibility = buttons >= 10 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_11.Visibility = buttons >= 11 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_12.Visibility = buttons >= 12 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_13.Visibility = buttons >= 13 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_14.Visibility = buttons >= 14 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_15.Visibility = buttons >= 15 ? Visibility.Visible : Visibility.Collapsed;
                    telleraButton7_16.Visibility = buttons >= 16 ? Visibility.Visible : Visibility.Collapsed;
                    break;
            }
        }
        #endregion;

        #region Tab Hover Events

        /// <summary>
        /// The body is empty, so entering a tab header runs no code here.
        /// </summary>
        private void Tab_MouseEnter(object sender, MouseEventArgs e)
        {

        }
        /// <summary>
        /// The body is empty, so leaving a tab header runs no code here.
        /// </summary>
        private void Tab_MouseLeave(object sender, MouseEventArgs e)
        {

        }
        #endregion;
    }
}
