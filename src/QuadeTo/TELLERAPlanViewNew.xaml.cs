using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Data;
using System.Timers;
using System.Xml;
using System.Collections.ObjectModel;
using System.Globalization;
using QuadeTo.UIComponents.WPF;
using QuadeTo.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using SELTETIA;
using CaldaTia;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAPlanViewNew.xaml
    /// </summary>
    public partial class TELLERAPlanViewNew : TELLERAWorkArea
    {
        #region PlanViewSettings

        /// <summary>
        /// Coverage distances, read once per plan view from "Range Settings.xml" in the Resources
        /// folder beside the executing assembly. The field initializers below run before the
        /// constructor body, so they act as defaults for any entry the file leaves out. LinkPVD
        /// turns these distances into pixel radii by multiplying them by the floor's PixelScale /
        /// FloorScale ratio and its background zoom.
        /// </summary>
        public class RangeSettings
        {
            /// <summary>
            /// Read-only accessors over the private fields; the values can change only inside the
            /// constructor.
            /// </summary>
            public double WHITE_BEACON_MAX { get { return (_WHITE_BEACON_MAX); } }
            public double WHITE_BEACON_RANGE { get { return (_WHITE_BEACON_RANGE); } }
            public double RED_BEACON_MAX { get { return (_RED_BEACON_MAX); } }
            public double RED_BEACON_RANGE { get { return (_RED_BEACON_RANGE); } }
            public double BLUE_BEACON_MAX { get { return (_BLUE_BEACON_MAX); } }
            public double BLUE_BEACON_RANGE { get { return (_BLUE_BEACON_RANGE); } }
            public double SOUNDER_75dbm { get { return (_SOUNDER_75dbm); } }
            public double SOUNDER_65dbm { get { return (_SOUNDER_65dbm); } }
            public double SOUNDER_MAX { get { return (_SOUNDER_MAX); } }
            public double SMOKE_RANGE { get { return (_SMOKE_RANGE); } }
            public double HEAT_RANGE { get { return (_HEAT_RANGE); } }
            public double WHITE_WALLBEACON_RANGE { get { return (_WHITE_WALLBEACON_RANGE); } }
            public double RED_WALLBEACON_RANGE { get { return (_RED_WALLBEACON_RANGE); } }
            public double WHITE_WALLBEACON_MAX { get { return (_WHITE_WALLBEACON_MAX); } }
            public double RED_WALLBEACON_MAX { get { return (_RED_WALLBEACON_MAX); } }

            /// <summary>
            /// Reads the file node by node and, for each element whose name matches a key, parses
            /// its Distance attribute into the matching field; elements with other names are
            /// ignored.
            /// </summary>
            public RangeSettings()
            {
                // Open XML file.

                string theXMLFile = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + @"/Resources" + "\\" + "Range Settings.xml";

                // NumberStyles.Number with the en-GB culture expects '.' as the decimal separator
                // and ',' for thousands, so "7.5" reads as 7.5 and "1,200" as 1200 whatever the
                // user's own culture is.
                NumberStyles style = NumberStyles.Number;
                CultureInfo culture = CultureInfo.CreateSpecificCulture("en-GB");

                try
                {
                    // Setting XmlResolver to null stops the reader from fetching external
                    // resources named in the file, such as DTDs.
                    XmlTextReader reader = new(theXMLFile);
                    reader.XmlResolver = null;

                    // Read visits every node, including end tags and whitespace; those carry no
                    // Distance attribute, so GetAttribute returns null for them and the null
                    // checks below skip them.
                    while (reader.Read())
                    {
                        // GetAttribute is read before the switch for every node and is null
                        // whenever the current node has no Distance attribute.
                        String temp = reader.GetAttribute("Distance");
                        // Element names are matched case-sensitively against the property names,
                        // so the file must use exactly these spellings, for example SOUNDER_75dbm
                        // with a lower-case "dbm".
                        switch (reader.Name)
                        {
                            case "WHITE_BEACON_MAX":
                                if (temp != null)
                                {
                                    // The TryParse result is not checked: when the text is present
                                    // but does not parse, TryParse writes 0 into the field,
                                    // replacing the default 12.0. A second element with the same
                                    // name overwrites the first value.
                                    double.TryParse(temp, style, culture, out _WHITE_BEACON_MAX);
                                }
                                break;

                            case "WHITE_BEACON_RANGE":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _WHITE_BEACON_RANGE);
                                }
                                break;

                            case "RED_BEACON_MAX":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _RED_BEACON_MAX);
                                }
                                break;

                            case "RED_BEACON_RANGE":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _RED_BEACON_RANGE);
                                }
                                break;

                            case "BLUE_BEACON_MAX":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _BLUE_BEACON_MAX);
                                }
                                break;

                            case "BLUE_BEACON_RANGE":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _BLUE_BEACON_RANGE);
                                }
                                break;

                            case "SOUNDER_75dbm":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _SOUNDER_75dbm);
                                }
                                break;

                            case "SOUNDER_65dbm":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _SOUNDER_65dbm);
                                }
                                break;

                            case "SOUNDER_MAX":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _SOUNDER_MAX);
                                }
                                break;

                            case "SMOKE_RANGE":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _SMOKE_RANGE);
                                }
                                break;

                            case "HEAT_RANGE":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _HEAT_RANGE);
                                }
                                break;

                            case "WHITE_WALLBEACON_RANGE":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _WHITE_WALLBEACON_RANGE);
                                }
                                break;

                            case "WHITE_WALLBEACON_MAX":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _WHITE_WALLBEACON_MAX);
                                }
                                break;

                            case "RED_WALLBEACON_RANGE":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _RED_WALLBEACON_RANGE);
                                }
                                break;

                            case "RED_WALLBEACON_MAX":
                                if (temp != null)
                                {
                                    double.TryParse(temp, style, culture, out _RED_WALLBEACON_MAX);
                                }
                                break;

                        }
                    }
                    // Reached only when every node has been read without an exception.
                    reader.Close();
                }
                catch (Exception exception)
                {
                    // Any exception, such as a missing file or malformed XML, is reported in a
                    // ModalDialog built from the ErrorMessage_000 text; values parsed before the
                    // exception are kept and the rest stay at their defaults.
                    new ModalDialog(Properties.Resources.ErrorMessage_000 + "\n" + exception.Message, Properties.Resources.ErrorMessage_000);
                }
            }

            /// <summary>
            /// Defaults. For ceiling beacons LinkPVD uses the MAX value as the outer shadow radius
            /// and the RANGE value as the inner ring; for wall beacons the RANGE value becomes
            /// WallLength and RANGE plus 3.5 becomes WallLength2, e.g. 2.46 and 5.96 for white.
            /// </summary>
            private readonly double _WHITE_BEACON_RANGE = 6.0;
            private readonly double _WHITE_BEACON_MAX = 12.0;

            private readonly double _RED_BEACON_RANGE = 6.0;
            private readonly double _RED_BEACON_MAX = 9.5;

            private readonly double _BLUE_BEACON_RANGE = 1.0;
            private readonly double _BLUE_BEACON_MAX = 1.5;

            private readonly double _WHITE_WALLBEACON_RANGE = 2.46;
            private readonly double _WHITE_WALLBEACON_MAX = 4.6;

            private readonly double _RED_WALLBEACON_RANGE = 3.0;
            private readonly double _RED_WALLBEACON_MAX = 5.11;

            /// <summary>
            /// Sounder rings: SOUNDER_MAX is the outer shadow radius, SOUNDER_75dbm the first ring
            /// and SOUNDER_65dbm the second ring.
            /// </summary>
            private readonly double _SOUNDER_75dbm = 3.0;
            private readonly double _SOUNDER_65dbm = 9.0;
            private readonly double _SOUNDER_MAX = 12.0;

            /// <summary>
            /// Single-ring radii for smoke and heat detectors; the shadow and the first ring both
            /// use the same value.
            /// </summary>
            private readonly double _SMOKE_RANGE = 7.5;
            private readonly double _HEAT_RANGE = 5.3;
        }
        #endregion
        #region Constants
        /// <summary>
        /// MAX_FLOORS is both the number of floors with their own plan and the SelectedFloor value
        /// (4) that means the four-quadrant view, which is why many checks read SelectedFloor &lt;
        /// MAX_FLOORS or == MAX_FLOORS. ALL_FLOORS is the bit mask 0b1111 with one bit per floor,
        /// the result of PageMask(5).
        /// </summary>
        public const int MAX_FLOORS = 4;
        public const int ALL_FLOORS = 15;
        public const double DEV_SMALL = 0.7;

        /// <summary>
        /// One-based floor numbers as stored in PlanCoords.Floor; SelectedFloor is zero-based, so
        /// floor N corresponds to SelectedFloor N - 1.
        /// </summary>
        public const int FLOOR_1 = 1;
        public const int FLOOR_2 = 2;
        public const int FLOOR_3 = 3;
        public const int FLOOR_4 = 4;

        /// <summary>
        /// Equals the SelectedFloor index of the four-quadrant view.
        /// </summary>
        public const int SHOW_ALL_FLOORS = MAX_FLOORS;

        /// <summary>
        /// Added when full-size coordinates are made from quadrant positions in QuadrantFloor and
        /// subtracted again in PositionDevice; both are 0, so the mapping is a plain doubling and
        /// halving.
        /// </summary>
        public const double ADJUST_Y_POSITION = 0;
        public const double ADJUST_X_POSITION = 0;
        /// <summary>
        /// PositionOffset that LinkPVD gives to child devices and to a CIE that has no parent.
        /// </summary>
        public const double DEVICE_X_OFFSET = 6;
        public const double DEVICE_Y_OFFSET = 8;

        private const bool SHOW_ALL_PAGES_TOGETHER = false;
        /// <summary>
        /// Divides MouseWheelEventArgs.Delta to get the zoom step: one standard wheel notch of 120
        /// changes a zoom factor by 0.06.
        /// </summary>
        private const double MouseWheelScaler = 2000.0;
        #endregion

        #region Member Variables

        /// <summary>
        /// The configuration shown; null until SetConfiguration runs, and the handlers below that
        /// use it expect that call to have happened first.
        /// </summary>
        private Configuration _PlanViewConfig;

        /// <summary>
        /// Static, so the chosen floor is shared by every plan view instance and survives the view
        /// being rebuilt, as ScaleDoneSelector_Click does; 0 to 3 is a single floor and 4 is the
        /// four-quadrant view.
        /// </summary>
        private static int _SelectedFloor = 0;
        public static int SelectedFloor { get { return (_SelectedFloor); } set { _SelectedFloor = value; } }
        /// <summary>
        /// Track which slide-out panel is open; the two click handlers keep at most one of them
        /// true.
        /// </summary>
        public bool FloorPanelActivated = false;
        public bool FilterPanelActivated = false;
        /// <summary>
        /// Per-floor view state (zoom, offsets, scale, background settings) shared with the
        /// configuration; its arrays are indexed by the zero-based SelectedFloor.
        /// </summary>
        private readonly Configuration.TELLERAPlanViewSettings _Settings;
        public Configuration.TELLERAPlanViewSettings Settings { get { return _Settings; } }

        /// <summary>
        /// Disclaimer box created in SetConfiguration, kept so mb_OnClick can read its check box.
        /// </summary>
        private TELLERAMessageBox mb;
        private readonly FloorBar _FloorBar;
        private readonly int bgImageoffsetX;
        private readonly int bgImageoffsetY;
        private List<string> Floors;
        /// <summary>
        /// Connector colours for low, offline and unknown signal in LinkPVD, created once in the
        /// constructor.
        /// </summary>
        private readonly SolidColorBrush OrangeBrush;
        private readonly SolidColorBrush RedBrush;
        private readonly SolidColorBrush GrayBrush;
        /// <summary>
        /// Static, like the Form1.HelpPopup it is placed in, so one tooltip dialog exists across
        /// instances.
        /// </summary>
        private static TELLERA_UI_PopupDialog PopupDialog;
        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, so ToolTipTimer_Elapsed
        /// hands UI work to the Dispatcher. It is static and shared by every plan view instance.
        /// </summary>
        private static readonly Timer ToolTipTimer = new Timer();
        /// <summary>
        /// Device view the pointer last entered or left; static, and read by the tooltip timer when
        /// it fires.
        /// </summary>
        private static TELLERAPlanViewDeviceNew _MouseDevice = null;
        private readonly SignalPathLossSettingsMeters PathLossSettings = new();
        /// <summary>
        /// Chosen from the pack type in SetConfiguration and passed to each device view and popup;
        /// CIE until then.
        /// </summary>
        private DeviceTypeSettings TheConfigType = DeviceTypeSettings.CIE;
        private readonly string PageName = "Plan View";

        /// <summary>
        /// Whether links to parents are drawn; toggled by Device6Button_Click and copied to each
        /// view that UpdateDeviceList creates.
        /// </summary>
        private bool _ShowAllLinks = true;
        public bool ShowAllLinks { get => _ShowAllLinks; }

        /// <summary>
        /// Decides whether the recycle bin is shown in _UpdateView and SetConfiguration.
        /// </summary>
        public bool IsSystemConfigActive
        {
            get
            {
                return (_PlanViewConfig != null && _PlanViewConfig.ViewSettings.SystemConfigEnabled);
            }
        }
        /// <summary>
        /// Reads the range XML once, when this view is built.
        /// </summary>
        private readonly RangeSettings theRangeSettings = new();

        /// <summary>
        /// Background zoom of the selected floor as a dependency property, default 1 and two-way by
        /// default; LinkPVD binds each path viewer's BackgroundZoom to it.
        /// </summary>
        public static readonly DependencyProperty BackgroundZoomProperty = DependencyProperty.Register("BackgroundZoom",
            typeof(double),
            typeof(TELLERAPlanViewNew),
            new FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double BackgroundZoom
        {
            get { return (double)GetValue(BackgroundZoomProperty); }
            // WPF bindings set the value through SetValue directly, not through this setter, so
            // the redraw below runs only when code assigns BackgroundZoom.
            set
            {
                SetValue(BackgroundZoomProperty, value);
                // Null while the constructor runs, since BuildFloorList sets BackgroundZoom before
                // SetConfiguration.
                if (_PlanViewConfig != null)
                {
                    // Ring radii are multiplied by the background zoom in LinkPVD, so the view is
                    // rebuilt only when some coverage ring is on.
                    if ((_PlanViewConfig.ViewSettings != null) && (
                            _PlanViewConfig.ViewSettings.ShowHeatRange
                           || _PlanViewConfig.ViewSettings.ShowLightRange
                           || _PlanViewConfig.ViewSettings.ShowSmokeRange
                           || _PlanViewConfig.ViewSettings.ShowSoundRange
                            ))
                    {
                        UpdateView();
                    }
                }
            }
        }

        #endregion

        #region Method Declarations

        /// <summary>
        /// Forwards menu events from this view; the constructor subscribes
        /// Form1.TheForm1.ProcessEvent.
        /// </summary>
        public event ButtonClickDelegate EventHandler;
        public delegate void ButtonClickDelegate(MenuStructure.MenuEvents TheEvent);

        #endregion


        #region SubClasses
        /* Manages the device TOOL-FLOORBAR
        */
        public class FloorBar
        {
            #region Member Variables
            /// <summary>
            /// FloorBar keeps an on/off flag per floor and maps each floor selector button to its
            /// one-based floor number; Floors holds the floor names copied from the settings.
            /// </summary>
            readonly List<string> Floors;	              //Liste mit den Etagennamen
            readonly bool[] floorState;                 //Status der Etage (an/aus)
            /// <summary>
            /// Filled by the plan view constructor with Floor1Selector to Floor5Selector mapped to
            /// 1 to 5; ToggleFloorButton finds a button by its position in this table.
            /// </summary>
            public Dictionary<FloorButton, int> floorTable;
            readonly Configuration.TELLERAPlanViewSettings Settings;
            #endregion

            #region Method Declarations

            public delegate void FloorSelectedDele(string FloorName);
            public event FloorSelectedDele onFloorSelected;
            #endregion

            #region Class Functions

            public FloorBar(Configuration.TELLERAPlanViewSettings TheSettings)
            {
                Settings = TheSettings;

                // Five flags, one per selector added by the plan view constructor, indexed by
                // floor number minus 1.
                floorState = new bool[5];
                floorTable = new Dictionary<FloorButton, int>();
                Floors = Settings.FloorName.ToList();

            }

            /// <summary>
            /// The combo box index is zero-based, so index 0 becomes destination floor 1; the name
            /// passed to onFloorSelected is looked up with the unshifted index.
            /// </summary>
            private void SelectedFloor_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                // SetDragDestination writes this one-based number into the outer class's shared
                // static SelectedFloor.
                SetDragDestination(((ComboBox)sender).SelectedIndex + 1);
                onFloorSelected?.Invoke(Floors[((ComboBox)sender).SelectedIndex]);
            }

            /// <summary>
            /// Toggles only when the floor is off, so repeated calls leave it on; e.g. calling
            /// SetFloorButton(2) twice sets floorState[1] to true once.
            /// </summary>
            public void SetFloorButton(int floor, bool fireevent = true, bool updatevisuals = true)
            {
                if (!floorState[floor - 1])
                {
                    ToggleFloorButton(floor, fireevent, updatevisuals);
                }
            }

            /// <summary>
            /// Mirror of SetFloorButton: toggles only when the floor is on.
            /// </summary>
            public void ClearFloorButton(int floor, bool fireevent = true, bool updatevisuals = true)
            {
                if (floorState[floor - 1])
                {
                    ToggleFloorButton(floor, fireevent, updatevisuals);
                }
            }

            public void ToggleFloorButton(int floor, bool fireevent = true, bool updatevisuals = true)
            {
                // Converts the one-based floor to an index; floor 0 or a floor above 5 falls
                // outside floorState and throws.
                floor--;
                floorState[floor] = !floorState[floor];
                // The button is taken by position in floorTable's key list, so this depends on the
                // keys enumerating in the order the constructor added them.
                floorTable.Keys.ToList()[floor].TheButton.Selected = floorState[floor];
            }

            public void SetDragDestination(int destfloor)
            {
                SelectedFloor = destfloor;
            }
            #endregion
        }
        #endregion

        #region Class Functions
        public TELLERAPlanViewNew(Configuration.TELLERAPlanViewSettings ViewSettings)
        {
            // Must run first so the named XAML elements used below exist.
            InitializeComponent();
            _Settings = ViewSettings;
            // A background change reported by the settings reloads the image through
            // SetBackground; Dispose removes this handler.
            Settings.OnBackgroundChanged += new Configuration.TELLERAPlanViewSettings.BGChangeDelegate(Settings_OnBackgroundChanged);

            // Fills Floors, FloorNames and FloorsDev, which the selector labels below index, and
            // clamps SelectedFloor.
            BuildFloorList();

            // The floor panel starts open and the filter panel closed.
            FloorPanelActivated = true;
            FilterPanelActivated = false;

            if (FloorPanelActivated)
            {
                FloorControl_Animate();
            }
            // Drawn before _PlanViewDevices exists, so DrawDevicesLockButton's null check skips
            // pushing the lock state to views at this point.
            DrawBackGroundLockButton();
            DrawDevicesLockButton();

            OrangeBrush = new SolidColorBrush
            {
                Color = Colors.Orange
            };
            RedBrush = new SolidColorBrush
            {
                Color = Colors.Red
            };
            GrayBrush = new SolidColorBrush
            {
                Color = Colors.DarkGray
            };

            // Starts empty; UpdateDeviceList fills it once the configuration is set and the view
            // has a size.
            _PlanViewDevices = new List<TELLERAPlanViewDeviceNew>();

            // DeviceFilterChanged is a static event; removing before adding keeps this instance
            // subscribed once, and Dispose removes it again so a disposed view is not rebuilt.
            DeviceFilterConstructor.DeviceFilterChanged -= DeviceFilterChanged;
            DeviceFilterConstructor.DeviceFilterChanged += DeviceFilterChanged;

            // Floor selectors are registered with floor numbers 1 to 5, 5 being the four-quadrant
            // view button.
            _FloorBar = new FloorBar(Settings);
            _FloorBar.floorTable.Add(Floor1Selector, 1);
            _FloorBar.floorTable.Add(Floor2Selector, 2);
            _FloorBar.floorTable.Add(Floor3Selector, 3);
            _FloorBar.floorTable.Add(Floor4Selector, 4);
            _FloorBar.floorTable.Add(Floor5Selector, 5);

            ScaleDoneSelector.FloorText = Properties.Resources.ImportPlanImages_DoneScaleFactor;
            ScaleBarSelector.FloorText = Properties.Resources.PlanViewShowHideScale;
            // Done Selector for Adjusting Floor Scale
            // Selector for Floors

            int index = 0;
            // Labels the five floor selectors from Floors[0..4], and the six device selectors
            // below from FloorsDev[0..5]. BuildFloorList makes Floors one longer and FloorsDev two
            // longer than the floor name list, so at least four floor names are needed or this
            // indexing throws.
            foreach (var item in _FloorBar.floorTable.Keys)
            {
                item.FloorText = Floors[index++];
            }

            // Selector for Devices
            Device1Selector.FloorText = FloorsDev[0];
            Device2Selector.FloorText = FloorsDev[1];
            Device3Selector.FloorText = FloorsDev[2];
            Device4Selector.FloorText = FloorsDev[3];
            Device5Selector.FloorText = FloorsDev[4];
            Device6Selector.FloorText = FloorsDev[5];

            // All selectors start unselected; SetConfiguration later highlights the ones matching
            // _visibleDevices.
            Device1Selector.TheButton.Selected = false;
            Device2Selector.TheButton.Selected = false;
            Device3Selector.TheButton.Selected = false;
            Device4Selector.TheButton.Selected = false;

            Floor1Selector.TheButton.Selected = false;
            Floor2Selector.TheButton.Selected = false;
            Floor3Selector.TheButton.Selected = false;
            Floor4Selector.TheButton.Selected = false;
            Floor5Selector.TheButton.Selected = false;

            // Both masks start with the bit of the current floor: PageMask(SelectedFloor + 1)
            // gives 1, 2, 4 or 8 for floors 1 to 4 and 15 when SelectedFloor is 4. The fields are
            // set directly so the property setters do not trigger UpdateDeviceList yet.
            _visiblePages = PageMask(SelectedFloor + 1);
            _visibleDevices = PageMask(SelectedFloor + 1);
            PositionFloorBar();

            AllowDrop = true;

            // A readonly field may still be assigned in the constructor; this replaces the
            // initializer with the localized page name.
            PageName = Properties.Resources.Page_PlanView;
            // A zero zoom is replaced by 1 for the four floors, since zooming divides offsets by
            // ZoomFactor and a zero scale would collapse the device canvas.
            for (int i = 0; i < MAX_FLOORS; i++)
            {
                if (Settings.ZoomFactor[i] == 0)
                {
                    Settings.ZoomFactor[i] = 1;
                }

            }

            // Base-class refresh requests are routed to the deferred UpdateView.
            OnRefreshViewEvent += UpdateView;

            DevicesLocked.Click += DevicesLockButton_Click;
            ImagesLocked.Click += BGLockButton_Click;
            Floor1Selector.OnClick += Floor1Button_Click;
            Floor2Selector.OnClick += Floor2Button_Click;
            Floor3Selector.OnClick += Floor3Button_Click;
            Floor4Selector.OnClick += Floor4Button_Click;
            Floor5Selector.OnClick += Floor5Button_Click;
            ScaleDoneSelector.OnClick += ScaleDoneSelector_Click;
            ScaleBarSelector.OnClick += ScaleBarSelector_Click;
            Device1Selector.OnClick += Device1Button_Click;
            Device2Selector.OnClick += Device2Button_Click;
            Device3Selector.OnClick += Device3Button_Click;
            Device4Selector.OnClick += Device4Button_Click;
            Device5Selector.OnClick += Device5Button_Click;
            Device6Selector.OnClick += Device6Button_Click;

            // Each filter button gets the same grey colour, a device label, the current highlight
            // colour and the shared FilterSelector_OnClick handler; GetIndexFromButton maps
            // Filter1 to Filter12 to 0 to 11 in this same order.
            Filter1Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter1Selector.text = Properties.Resources.Device_Callpoint_Name;
            Filter1Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter1Selector.OnClick += FilterSelector_OnClick;

            Filter2Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter2Selector.text = Properties.Resources.Device_Sounder_Name;
            Filter2Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter2Selector.OnClick += FilterSelector_OnClick;

            Filter3Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter3Selector.text = Properties.Resources.Device_Sounder_Beacon_Name;
            Filter3Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter3Selector.OnClick += FilterSelector_OnClick;

            Filter4Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter4Selector.text = Properties.Resources.Device_Dual_Detector_Name;
            Filter4Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter4Selector.OnClick += FilterSelector_OnClick;

            Filter5Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter5Selector.text = Properties.Resources.Device_Dual_Sounder_Name;
            Filter5Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter5Selector.OnClick += FilterSelector_OnClick;

            Filter6Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter6Selector.text = Properties.Resources.Device_Dual_Sounder_Beacon_Name;
            Filter6Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter6Selector.OnClick += FilterSelector_OnClick;

            Filter7Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter7Selector.text = Properties.Resources.Device_IO_Unit_Name;
            Filter7Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter7Selector.OnClick += FilterSelector_OnClick;

            Filter8Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter8Selector.text = Properties.Resources.Device_RemoteIndicator_Name;
            Filter8Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter8Selector.OnClick += FilterSelector_OnClick;

            Filter9Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter9Selector.text = Properties.Resources.Device_SmartDoor_Name;
            Filter9Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter9Selector.OnClick += FilterSelector_OnClick;

            Filter10Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter10Selector.text = Properties.Resources.Device_Info_Callpoint_Name;
            Filter10Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter10Selector.OnClick += FilterSelector_OnClick;

            Filter11Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter11Selector.text = Properties.Resources.Device_Info_Device_Name;
            Filter11Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter11Selector.OnClick += FilterSelector_OnClick;

            Filter12Selector.Colour = Color.FromRgb(100, 100, 100);
            Filter12Selector.text = Properties.Resources.Device_Info_Sounder_Beacon_Name;
            Filter12Selector.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;
            Filter12Selector.OnClick += FilterSelector_OnClick;

            // The initial highlight comes from the static filter state, so a newly built view
            // shows the filter already in force.
            Filter1Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.Callpoint);
            Filter2Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.Sounder);
            Filter3Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderBeacon);
            Filter4Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.DualDetector);
            Filter5Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderDetector);
            Filter6Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderDetectorBeacon);
            Filter7Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.DualIOUnit);
            Filter8Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.RemoteIndicator);
            Filter9Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SmartDoor);
            Filter10Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.WhiteCallpoint);
            Filter11Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.InformationDevice);
            Filter12Selector.Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.InformationSounderBeacon);

            // Quadrant panels (-50) sit behind the four quarter-size background images (-10),
            // which sit behind device views at the default 0.
            Panel.SetZIndex(QuadrantPanels, -50);
            Panel.SetZIndex(BackgroundImage1, -10);
            Panel.SetZIndex(BackgroundImage2, -10);
            Panel.SetZIndex(BackgroundImage3, -10);
            Panel.SetZIndex(BackgroundImage4, -10);

            PlanViewArea.BringIntoView();
            MainPlanViewPanel.BringIntoView();
            PVCanvas.BringIntoView();

            // Dropping a dragged device view onto the recycle bin deletes its device.
            RecycleBin.Drop += RecycleBin_Drop;

            // Menu events raised by CallEventHandler go to the main form's event processor.
            EventHandler += Form1.TheForm1.ProcessEvent;

        }


        #region private void ScaleBarSelector_Click(object sender, MouseButtonEventArgs e)
        /// <summary>
        /// Event Handler (Click) for ScaleBarSelector
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ScaleBarSelector_Click(object sender, MouseButtonEventArgs e)
        {
            // Cleared first and set again only when the bar ends up shown, so the button tracks
            // the bar's visibility.
            ScaleBarSelector.TheButton.Selected = false;
            // The scale bar belongs to a single floor; in the four-quadrant view it is hidden.
            if (SelectedFloor != MAX_FLOORS)
            {
                // Copies the floor's scale values in before showing, and hides the drag handles,
                // which only the editable SetMapScale uses.
                TheMapScale.ScaleFactor = Settings.FloorScale[SelectedFloor];
                TheMapScale.PixelFactor = Settings.PixelScale[SelectedFloor];
                TheMapScale.IsDefault = Settings.IsDefaultScale[SelectedFloor];
                TheMapScale.LeftHandle.Visibility = Visibility.Hidden;
                TheMapScale.RightHandle.Visibility = Visibility.Hidden;

                // Toggles: a hidden bar becomes visible and a visible one hidden.
                if (TheMapScale.Visibility == Visibility.Hidden)
                {
                    TheMapScale.Visibility = Visibility.Visible;

                    // The bar is scaled by both the device zoom and the background zoom so it
                    // matches the drawn plan; e.g. ZoomFactor 1.5 and background zoom 2 give 3.
                    double scale = Settings.ZoomFactor[SelectedFloor] * Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                    TheMapScale.Margin = new Thickness(0, 0, 0, 0);
                    // Centres the bar horizontally and puts its bottom edge Vadj pixels from the
                    // top: with ActualWidth 1000, bar width 200 and scale 1.5, X is (1000 - 300) /
                    // 2 = 350; with bar height 20, Y is 55 - 30 = 25.
                    TheMapScale.RenderTransform = new MatrixTransform(scale,
                                                                            0,
                                                                            0,
                                                                            scale,
                                                                            ((ActualWidth - (TheMapScale.TheScaleSize.Width * scale)) / 2),
                                                                            Vadj - (TheMapScale.TheScaleSize.Height * scale));
                    ScaleBarSelector.TheButton.Selected = true;
                }
                else
                {
                    TheMapScale.Visibility = Visibility.Hidden;
                }

            }

            else
            {
                TheMapScale.Visibility = Visibility.Hidden;
                ScaleBarSelector.TheButton.Selected = false;
            }

        }
        #endregion
        private void sb_Completed(object sender, EventArgs e)
        {
        }



        private void ScaleDoneSelector_Click(object sender, MouseButtonEventArgs e)
        {
            // Leaves scale-setting mode, then shows a fresh plan view built on the same settings;
            // the static SelectedFloor carries the current floor over to it.
            SetMapScale.Visibility = Visibility.Hidden;
            _PlanViewConfig.PlanViewSettings.SetScaleFactor = false;

            _PlanViewConfig.ShowPage(new TELLERAPlanViewNew(_PlanViewConfig.PlanViewSettings));
        }


        private void RecycleBin_Drop(object sender, DragEventArgs e)
        {
            // The drag data stores the device view under the "Object" key.
            TELLERAPlanViewDeviceNew DraggedObject = (TELLERAPlanViewDeviceNew)e.Data.GetData("Object");
            if (DraggedObject != null)
            {
                TELLERAPlanViewDeviceNew Dragged = DraggedObject;
                if (Dragged != null)
                {
                    Dragged.Selected = false;

                    // Keep a copy of the device for the delete list of the configuration file.
                    TELLERABasicDevice DeletedDevice = Dragged.Device.Clone();
                    // The clone is taken first because the configuration deletes the device
                    // itself; it goes on the delete list only when DeleteDevice reports success.
                    if (_PlanViewConfig.DeleteDevice(Dragged.Device, false, false))
                    {
                        _PlanViewConfig.AddToDeleteList(DeletedDevice);
                    }
                }
            }
            // The bin's Storyboard2 animation plays after every drop, whether or not a device was
            // deleted.
            Storyboard sb = (Storyboard)(RecycleBin.FindResource(@"Storyboard2"));
            sb.Begin();
        }
        /// <summary>
        /// Identifies a filter button by reference; -1 when it is none of the twelve.
        /// </summary>
        private int GetIndexFromButton(TELLERAButton button)
        {
            if (button == Filter1Selector)
            {
                return 0;
            }
            if (button == Filter2Selector)
            {
                return 1;
            }
            if (button == Filter3Selector)
            {
                return 2;
            }
            if (button == Filter4Selector)
            {
                return 3;
            }
            if (button == Filter5Selector)
            {
                return 4;
            }
            if (button == Filter6Selector)
            {
                return 5;
            }
            if (button == Filter7Selector)
            {
                return 6;
            }
            if (button == Filter8Selector)
            {
                return 7;
            }
            if (button == Filter9Selector)
            {
                return 8;
            }
            if (button == Filter10Selector)
            {
                return 9;
            }
            if (button == Filter11Selector)
            {
                return 10;
            }
            if (button == Filter12Selector)
            {
                return 11;
            }
            return -1;
        }
        private TELLERADeviceIcons.IconType GetIconTypeFromButton(TELLERAButton button)
        {
            // Index order follows the constructor's filter buttons; an unknown button (index -1)
            // throws TELLERAError with ERROR_INVALID_OPTION.
            switch (GetIndexFromButton(button))
            {
                case 0:
                    return TELLERADeviceIcons.IconType.Callpoint;
                case 1:
                    return TELLERADeviceIcons.IconType.Sounder;
                case 2:
                    return TELLERADeviceIcons.IconType.SounderWithBeacon;
                case 3:
                    return TELLERADeviceIcons.IconType.DualDetector;
                case 4:
                    return TELLERADeviceIcons.IconType.CombinedSounderDetector;
                case 5:
                    return TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon;
                case 6:
                    return TELLERADeviceIcons.IconType.DualIOUnit;
                case 7:
                    return TELLERADeviceIcons.IconType.RemoteIndicator;
                case 8:
                    return TELLERADeviceIcons.IconType.SmartDoor;
                case 9:
                    return TELLERADeviceIcons.IconType.InformationCallpoint;
                case 10:
                    return TELLERADeviceIcons.IconType.SingleInputInformationDevice;
                case 11:
                    return TELLERADeviceIcons.IconType.InformationSounderWithBeacon;
                default:
                    throw new SELTETIA.TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
        }
        private void FilterSelector_OnClick(object sender, MouseEventArgs e)
        {
            // Ignores senders that are not a TELLERAButton.
            TELLERAButton selector = sender as TELLERAButton;
            if (selector == null)
            {
                return;
            }

            // Each case raises the menu event for its device kind, then sets the button's
            // highlight from the filter state read back after the handler has run, so the button
            // shows what the handler left rather than a local toggle.
            switch (GetIconTypeFromButton(selector))
            {
                case TELLERADeviceIcons.IconType.Callpoint:
                    CallEventHandler(MenuStructure.MenuEvents.FilterCallPoint);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.Callpoint);
                    break;
                case TELLERADeviceIcons.IconType.Sounder:
                    CallEventHandler(MenuStructure.MenuEvents.FilterSounder);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.Sounder);
                    break;
                case TELLERADeviceIcons.IconType.SounderWithBeacon:
                    CallEventHandler(MenuStructure.MenuEvents.FilterSounderWithBeacon);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderBeacon);
                    break;
                case TELLERADeviceIcons.IconType.DualDetector:
                    CallEventHandler(MenuStructure.MenuEvents.FilterDualDetector);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.DualDetector);
                    break;
                case TELLERADeviceIcons.IconType.CombinedSounderDetector:
                    CallEventHandler(MenuStructure.MenuEvents.FilterCombinedSounderDetector);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderDetector);
                    break;
                case TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon:
                    CallEventHandler(MenuStructure.MenuEvents.FilterCombinedSounderDetectorWithBeacon);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderDetectorBeacon);
                    break;
                case TELLERADeviceIcons.IconType.RemoteIndicator:
                    CallEventHandler(MenuStructure.MenuEvents.FilterRemoteIndicator);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.RemoteIndicator);
                    break;
                case TELLERADeviceIcons.IconType.SmartDoor:
                    CallEventHandler(MenuStructure.MenuEvents.FilterSmartDoor);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SmartDoor);
                    break;
                case TELLERADeviceIcons.IconType.DualIOUnit:
                    CallEventHandler(MenuStructure.MenuEvents.FilterIOUnit);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.DualIOUnit);
                    break;
                case TELLERADeviceIcons.IconType.RangeExtender:
                    CallEventHandler(MenuStructure.MenuEvents.FilterRangeExtender);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.RangeExtender);
                    break;
                case TELLERADeviceIcons.IconType.InformationCallpoint:
                    CallEventHandler(MenuStructure.MenuEvents.FilterWhiteCallPoint);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.WhiteCallpoint);
                    break;
                case TELLERADeviceIcons.IconType.SingleInputInformationDevice:
                    CallEventHandler(MenuStructure.MenuEvents.FilterInformationDevice);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.InformationDevice);
                    break;
                case TELLERADeviceIcons.IconType.InformationSounderWithBeacon:
                    CallEventHandler(MenuStructure.MenuEvents.FilterInfoSounderWithBeacon);
                    ((TELLERAButton)sender).Selected = DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.InformationSounderBeacon);
                    break;
                case TELLERADeviceIcons.IconType.InfoDualIOUnit:
                    break;
            }
        }


        public void CallEventHandler(MenuStructure.MenuEvents TheEvent)
        {
            // Does nothing when no handler is attached.
            EventHandler?.Invoke(TheEvent);
        }

        /// <summary>
        /// Rebuilds the three floor label lists from Settings.FloorName. With names A, B, C and D:
        /// Floors gets four show/hide labels plus the show-all label (5), FloorNames the four names
        /// plus "" (5), and FloorsDev four device labels plus two extra menu labels (6).
        /// </summary>
        public void BuildFloorList()
        {
            Floors = new List<string>();
            FloorNames = new List<string>();
            FloorsDev = new List<string>();

            foreach (String FloorNameString in Settings.FloorName.ToList())
            {
                Floors.Add(Properties.Resources.PlanView_ShowHide + FloorNameString);
                FloorNames.Add(FloorNameString);
                FloorsDev.Add(Properties.Resources.PlanView_ShowHideDevices + FloorNameString);
            }

            Floors.Add(Properties.Resources.PlanView_ShowAllDevices);
            FloorNames.Add("");
            FloorsDev.Add(Properties.Resources.SubMenu_1_6_4_2);
            FloorsDev.Add(Properties.Resources.SubMenu_1_6_4_4);

            // A stored floor outside 0 to 4 falls back to floor 0.
            if ((SelectedFloor < 0) || (SelectedFloor > MAX_FLOORS))
            {
                SelectedFloor = 0;
            }

            // BackgroundZoom follows the selected floor's background zoom; the four-quadrant view
            // uses 1.
            if (Settings != null && SelectedFloor < MAX_FLOORS)
            {
                BackgroundZoom = Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
            }
            else
            {
                BackgroundZoom = 1;
            }
        }

        public void SelectAllDevices()
        {
            // In signal monitor mode a CIE stays unselected, as the comment below explains;
            // otherwise every view is selected.
            foreach (TELLERAPlanViewDeviceNew deviceViewer in _PlanViewDevices)
            {
                if (_PlanViewConfig.ViewSettings.ShowSignalMonitor)
                {
                    //Prevent CIE from getting selected by default
                    //This results in showing ranges of CIE in signal monitor which isnt supposed to be shown
                    if (deviceViewer.Device is CIE)
                        continue;

                    deviceViewer.Selected = true;     //If device is a CIE, deny selection
                }
                else
                    deviceViewer.Selected = true;
            }
            // Link and ring drawing is queued on the Dispatcher rather than run now.
            UpdateLinks();
        }

        /// <summary>
        /// Clears every view's selection and queues a link redraw.
        /// </summary>
        public void DeselectAllDevices()
        {
            foreach (TELLERAPlanViewDeviceNew deviceViewer in _PlanViewDevices)
            {
                deviceViewer.Selected = false;
            }

            UpdateLinks();
        }

        /// <summary>
        /// Selects every view that has a device (except a CIE in signal monitor mode), but only
        /// when no view with a device is selected yet. Views without a device are left alone, and
        /// unlike SelectAllDevices no link redraw is queued.
        /// </summary>
        public void SelectAllIfNoneSelected()
        {
            bool selected = false;

            foreach (TELLERAPlanViewDeviceNew deviceViewer in _PlanViewDevices)
            {
                if ((deviceViewer.Device != null) && (deviceViewer.Selected))
                {
                    selected = true;
                    break;
                }
            }
            if (!selected)
            {
                foreach (TELLERAPlanViewDeviceNew deviceViewer in _PlanViewDevices)
                {
                    if (deviceViewer.Device != null)
                    {
                        deviceViewer.Selected = false;

                        //Prevent CIE from getting selected by default
                        //This results in showing ranges of CIE in signal monitor which isnt supposed to be shown
                        if (_PlanViewConfig.ViewSettings.ShowSignalMonitor)
                        {
                            if (!(deviceViewer.Device is CIE))
                                deviceViewer.Selected = true;
                            //If device is a CIE, deny selection
                        }
                        else
                            deviceViewer.Selected = true;
                    }
                }
            }
        }

        public override void Dispose(bool disposing)
        {
            // Handlers are removed first so the settings, the static filter event and the
            // configuration cannot call back into a view being torn down.
            Settings.OnBackgroundChanged -= Settings_OnBackgroundChanged;
            DeviceFilterConstructor.DeviceFilterChanged -= DeviceFilterChanged;

            if (SetMapScale != null)
            {
                SetMapScale.OnChangeScale -= TheMapScale_OnChangeScale;
                SetMapScale.OnChangePixels -= TheMapScale_OnChangePixels;
            }
            DecoupleFromProject();

            // Scale-setting mode is switched off on the shared settings when the view goes away.
            _PlanViewConfig.PlanViewSettings.SetScaleFactor = false;


            // Iterates a copy because the loop removes each view from _PlanViewDevices; each
            // view's range shapes, connector, dB view and path viewer are taken off the canvas
            // before the view itself is disposed.
            var list = _PlanViewDevices.Select(pvd => pvd).ToList();
            var list2 = new List<UIElement>();
            foreach (TELLERAPlanViewDeviceNew pvd in list)
            {
                PVCanvas.Children.Remove(pvd.beaconRange);
                PVCanvas.Children.Remove(pvd.wallbeaconRange);
                PVCanvas.Children.Remove(pvd.sounderRange);
                PVCanvas.Children.Remove(pvd.smokeRange);
                PVCanvas.Children.Remove(pvd.heatRange);
                PVCanvas.Children.Remove(pvd.connect);
                PVCanvas.Children.Remove(pvd.db_view);
                PVCanvas.Children.Remove(pvd.PathViewer);

                // The path loss widget is reached through a static member and is closed on each
                // pass of the loop.
                if (TELLERA_UI_PathView.PathLossWidget != null)
                {
                    TELLERA_UI_PathView.PathLossWidget.CloseRequest();
                }

                _PlanViewDevices.Remove(pvd);
                PVCanvas.Children.Remove(pvd);
                pvd.Dispose();
            }
            _PlanViewDevices.Clear();
            // Set to null so later calls that check it, such as RefreshLinks and
            // DrawDevicesLockButton, skip the device loop.
            _PlanViewDevices = null;
            // Canvas children cannot be removed while Children is enumerated, so leftovers of the
            // four view types are collected by full type name first and removed in the next loop;
            // of these only device views are disposed.
            foreach (object item in PVCanvas.Children)
            {
                string classname = item.GetType().ToString();
                if (classname == "QuadeTo.TELLERAPlanViewDeviceNew" || classname == "QuadeTo.Connector" ||
                    classname == "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView" || classname == "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView")
                {
                    list2.Add((UIElement)item);
                }
            }
            foreach (UIElement pvd in list2)
            {

                PVCanvas.Children.Remove(pvd);
                string classname = pvd.GetType().ToString();
                switch (classname)
                {
                    case "QuadeTo.TELLERAPlanViewDeviceNew":
                        ((TELLERAPlanViewDeviceNew)pvd).Dispose();
                        break;
                    case "QuadeTo.Connector":
                        break;
                    case "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView":
                        break;
                }
            }
            // The static hovered-device view is shared by instances and is disposed and cleared
            // here.
            if (_MouseDevice != null)
            {
                _MouseDevice.Dispose();
                _MouseDevice = null;
            }
            base.Dispose(disposing);
        }

        public void UpdateLinks()
        {
            // Queued with BeginInvoke so the rebuild runs on the UI thread after the current
            // handler finishes and sees its final selection.
            Dispatcher.BeginInvoke(new UpdateLinksDelegate(_UpdateLinks));
        }
        public delegate void UpdateLinksDelegate();
        private void _UpdateLinks()
        {
            RefreshLinks();
        }
        /// <summary>
        /// Builds a fresh popup dialog for the device and shows it in the single shared
        /// Form1.HelpPopup, creating that popup the first time, anchored below the device view.
        /// </summary>
        private void _UpdatePopup(TELLERAPlanViewDeviceNew _theDevice, TELLERA_UI_PopupDialog.PopupDialogType _popuptype, DeviceTypeSettings _configtype)
        {
            PopupDialog = new TELLERA_UI_PopupDialog(_theDevice.Device, _popuptype, _configtype, "");
            if (Form1.HelpPopup == null)
            {
                Form1.HelpPopup = new Popup();
            }
            Form1.HelpPopup.AllowsTransparency = true;
            Form1.HelpPopup.Child = PopupDialog;
            Form1.HelpPopup.Placement = PlacementMode.Bottom;
            Form1.HelpPopup.VerticalOffset = 0;
            Form1.HelpPopup.HorizontalOffset = 0;
            Form1.HelpPopup.PlacementTarget = _theDevice;
            Form1.HelpPopup.IsOpen = true;
        }

        private void UpdateView()
        {
            // Queued like UpdateLinks, so the rebuild runs after the calling handler returns and
            // sees the state it left.
            Dispatcher.BeginInvoke(new Action(() => { _UpdateView(); }));
        }

        private void _UpdateView()
        {
            // Rebuilds the device views first, then sets the legend, the scale bar and the recycle
            // bin.
            UpdateDeviceList();
            if (_PlanViewConfig != null)
            {
                // One legend is shown: heat and smoke together take priority, then heat, smoke,
                // light and sound in that order; with none on the legend is emptied.
                if (_PlanViewConfig.ViewSettings.ShowHeatRange && _PlanViewConfig.ViewSettings.ShowSmokeRange)
                {
                    Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_HeatSmoke);
                }
                else if (_PlanViewConfig.ViewSettings.ShowHeatRange)
                {
                    Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Heat);
                }
                else if (_PlanViewConfig.ViewSettings.ShowSmokeRange)
                {
                    Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Smoke);
                }
                else if (_PlanViewConfig.ViewSettings.ShowLightRange)
                {
                    Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Beacon);
                }
                else if (_PlanViewConfig.ViewSettings.ShowSoundRange)
                {
                    Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Sounder);
                }
                else
                {
                    Form1.TheForm1.ShowLegendText("");
                }

                // The map scale is placed only when a coverage ring is on, and only on a single
                // floor.
                if (
                             _PlanViewConfig.ViewSettings.ShowHeatRange
                            || _PlanViewConfig.ViewSettings.ShowLightRange
                            || _PlanViewConfig.ViewSettings.ShowSmokeRange
                            || _PlanViewConfig.ViewSettings.ShowSoundRange
                    )
                {
                    if (SelectedFloor < MAX_FLOORS)
                    {
                        PositionMapScale(_PlanViewConfig.PlanViewSettings.SetScaleFactor);


                    }
                    else
                    {
                        TheMapScale.Visibility = Visibility.Hidden;
                        ScaleBarSelector.TheButton.Selected = false;
                    }
                }

                // The recycle bin is offered only while system configuration is active.
                if (IsSystemConfigActive)
                {
                    RecycleBin.SetVisibility(Visibility.Visible);
                }
                else
                {
                    RecycleBin.SetVisibility(Visibility.Hidden);
                }
            }
        }

        public Collection<TELLERABasicDevice> SelectedDevices
        {
            get
            {
                List<TELLERABasicDevice> TheCollection = new();
                // A new collection on each call, in view order, leaving out views without a
                // device; later selection changes do not alter it.
                TheCollection.AddRange(_PlanViewDevices.Where(dev => dev.Selected && dev.Device != null).Select(dev => dev.Device).ToList());

                return new Collection<TELLERABasicDevice>(TheCollection);
            }
        }

        /// <summary>
        /// With handles, shows the editable SetMapScale at the floor's stored X and at the image's
        /// height and hides the display bar; without, hides the editor, shows the display bar only
        /// if its button is selected and reapplies the transforms. Does nothing in the
        /// four-quadrant view.
        /// </summary>
        public void PositionMapScale(bool showHandles)
        {
            if (SelectedFloor < MAX_FLOORS)
            {
                if (showHandles)
                {
                    double x_pos = Settings.ScaleXPos[SelectedFloor];
                    // The editor sits at the bottom edge of the background image.
                    double y_pos = BackgroundMapImage.ActualHeight;

                    TheMapScale.Visibility = Visibility.Hidden;
                    SetMapScale.Visibility = Visibility.Visible;
                    SetMapScale.LeftHandle.Visibility = Visibility.Visible;
                    SetMapScale.RightHandle.Visibility = Visibility.Visible;
                    ScaleBarSelector.TheButton.Selected = false;

                    SetMapScale.Margin = new Thickness(x_pos, y_pos, 0, 0);
                    SetMapScale.ScaleFactor = Settings.FloorScale[SelectedFloor];
                    SetMapScale.PixelFactor = Settings.PixelScale[SelectedFloor];
                    SetMapScale.IsDefault = Settings.IsDefaultScale[SelectedFloor];
                }
                else
                {
                    SetMapScale.Visibility = Visibility.Hidden;
                    if (ScaleBarSelector.TheButton.Selected)
                    {
                        TheMapScale.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        TheMapScale.Visibility = Visibility.Hidden;
                    }
                    TheMapScale.ScaleFactor = Settings.FloorScale[SelectedFloor];
                    TheMapScale.PixelFactor = Settings.PixelScale[SelectedFloor];
                    TheMapScale.IsDefault = Settings.IsDefaultScale[SelectedFloor];
                    TheMapScale.LeftHandle.Visibility = Visibility.Hidden;
                    TheMapScale.RightHandle.Visibility = Visibility.Hidden;

                    // Reapplies the canvas transforms, which also re-places a visible scale bar.
                    RescaleWorkArea(true);
                }
            }
        }

        /// <summary>
        /// Used while a scale handle is dragged: y_pos is the drop height on the background canvas,
        /// and the editor is lifted by the handle height plus 25 pixels. The non-handle branch
        /// shows the display bar and marks its button selected, unlike the one-argument overload.
        /// </summary>
        public void PositionMapScale(bool showHandles, double y_pos)
        {
            if (SelectedFloor < MAX_FLOORS)
            {
                double x_pos = Settings.ScaleXPos[SelectedFloor];

                if (showHandles)
                {
                    TheMapScale.Visibility = Visibility.Hidden;
                    ScaleBarSelector.TheButton.Selected = false;
                    SetMapScale.Margin = new Thickness(x_pos, y_pos - TheMapScale.LeftHandle.ActualHeight - 25, 0, 0);
                    SetMapScale.ScaleFactor = Settings.FloorScale[SelectedFloor];
                    SetMapScale.PixelFactor = Settings.PixelScale[SelectedFloor];
                    SetMapScale.IsDefault = Settings.IsDefaultScale[SelectedFloor];
                    SetMapScale.Visibility = Visibility.Visible;
                    SetMapScale.LeftHandle.Visibility = Visibility.Visible;
                    SetMapScale.RightHandle.Visibility = Visibility.Visible;
                }

                else
                {
                    SetMapScale.Visibility = Visibility.Hidden;

                    TheMapScale.ScaleFactor = Settings.FloorScale[SelectedFloor];
                    TheMapScale.PixelFactor = Settings.PixelScale[SelectedFloor];
                    TheMapScale.IsDefault = Settings.IsDefaultScale[SelectedFloor];
                    TheMapScale.Visibility = Visibility.Visible;
                    ScaleBarSelector.TheButton.Selected = true;
                    TheMapScale.LeftHandle.Visibility = Visibility.Hidden;
                    TheMapScale.RightHandle.Visibility = Visibility.Hidden;
                }
                RescaleWorkArea(true);
            }
        }

        /// <summary>
        /// Bit mask of floors whose background page is shown, bit 0 for floor 1; e.g. 0b0100 is
        /// floor 3 and 15 is all four.
        /// </summary>
        private int _visiblePages;
        public int VisiblePages
        {
            get { return _visiblePages; }
            // Setting the property rebuilds the device list; code that must not rebuild yet writes
            // _visiblePages directly.
            set
            {
                _visiblePages = value;
                UpdateDeviceList();
            }
        }

        /// <summary>
        /// Bit mask of floors whose devices are shown, in the same layout as _visiblePages;
        /// UpdateDeviceList filters with it and ToggleDeviceVisible flips its bits.
        /// </summary>
        private int _visibleDevices;
        public int VisibleDevices
        {
            get { return _visibleDevices; }
            set
            {
                _visibleDevices = value;
                UpdateDeviceList();
            }
        }

        /// <summary>
        /// Maps a one-based page to its bit: 1 to 1, 2 to 2, 3 to 4, 4 to 8, and 5 (the
        /// four-quadrant view) to 15. Any other number, including 0, throws TELLERAError
        /// ERROR_RANGE, so a device that passes the filter with a Floor outside 1 to 5 makes
        /// UpdateDeviceList throw.
        /// </summary>
        public int PageMask(int page)
        {
            if (page == 5)
                return ALL_FLOORS;

            if ((page < 1) || (page > MAX_FLOORS))
            {
                throw new SELTETIA.TELLERAError(ResultCode.ERROR_RANGE);
            }
            return (1 << (page - 1));
        }

        /// <summary>
        /// Adds the page's bit and rebuilds only if the bit was missing; e.g. mask 0b0001 and page
        /// 3 become 0b0101.
        /// </summary>
        public void EnsurePageVisible(int page)
        {
            if ((_visiblePages & PageMask(page)) == 0)
            {
                _visiblePages |= PageMask(page);
                UpdateDeviceList();
            }
        }

        /// <summary>
        /// Switches the view to exactly one page: PageSelection_SelectionChanged sets SelectedFloor
        /// to page - 1 and loads its background, and the masks are then reset to that page alone,
        /// page 5 showing all four floors. The rebuild comes from the UpdateView that the page
        /// change queues, which runs after this method has set _visibleDevices.
        /// </summary>
        public void TogglePageVisible(int page)
        {
            PageSelection_SelectionChanged(page - 1);
            _visiblePages = 0;
            _visiblePages |= PageMask(page);
            if (page == 5)
            {
                _visibleDevices = ALL_FLOORS;
            }
            else
            {
                _visibleDevices = _visiblePages;
            }

            // Floor and device buttons 1 to 4 are cleared, then those of the chosen page are
            // selected; page 5 selects the four device buttons and leaves the floor buttons clear.
            Floor1Selector.TheButton.Selected = false;
            Floor2Selector.TheButton.Selected = false;
            Floor3Selector.TheButton.Selected = false;
            Floor4Selector.TheButton.Selected = false;

            Device1Selector.TheButton.Selected = false;
            Device2Selector.TheButton.Selected = false;
            Device3Selector.TheButton.Selected = false;
            Device4Selector.TheButton.Selected = false;

            switch (page)
            {
                case 1:
                    Device1Selector.TheButton.Selected = true;
                    Floor1Selector.TheButton.Selected = true;

                    break;
                case 2:
                    Device2Selector.TheButton.Selected = true;
                    Floor2Selector.TheButton.Selected = true;
                    break;

                case 3:
                    Device3Selector.TheButton.Selected = true;
                    Floor3Selector.TheButton.Selected = true;
                    break;

                case 4:
                    Device4Selector.TheButton.Selected = true;
                    Floor4Selector.TheButton.Selected = true;
                    break;

                case 5:
                    Device1Selector.TheButton.Selected = true;
                    Floor1Selector.TheButton.Selected = false;

                    Device2Selector.TheButton.Selected = true;
                    Floor2Selector.TheButton.Selected = false;

                    Device3Selector.TheButton.Selected = true;
                    Floor3Selector.TheButton.Selected = false;

                    Device4Selector.TheButton.Selected = true;
                    Floor4Selector.TheButton.Selected = false;

                    break;

            }


            // Applies the new floor's transforms at once; the device rebuild follows from the
            // queued UpdateView.
            RescaleWorkArea(false);
        }

        public void ToggleDeviceVisible(int page)
        {
            // XOR flips one floor's bit: mask 0b0101 with page 2 gives 0b0111, and a second call
            // gives 0b0101 again. Page 5 XORs with 15 and inverts all four bits.
            _visibleDevices = _visibleDevices ^ PageMask(page);
            UpdateDeviceList();
        }

        public void ConfigureFloors()
        {
            // Reuses the floor panel's click handler with no event data, so it opens or closes the
            // floor panel.
            FloorControl_MouseLeftButtonUp(this, null);
        }

        public void SavePlanView()
        {
            // Makes every current view movable regardless of the device lock setting, then hides
            // the floor controls and plays the close animation if the panel was open.
            foreach (TELLERAPlanViewDeviceNew device in _PlanViewDevices)
            {
                device.ViewSettings.CanMoveDevice = true;
            }
            FloorControlViewBox.Visibility = Visibility.Hidden;
            if (FloorPanelActivated)
            {
                Storyboard sb = (Storyboard)(FindResource(@"FloorPanelClose"));
                FloorPanelActivated = false;
                sb.Begin();
            }
        }

        /// <summary>
        /// Exposes the live list of views; it is null after Dispose.
        /// </summary>
        public IEnumerable<TELLERAPlanViewDeviceNew> Devices
        {
            get
            {
                return (_PlanViewDevices);
            }
        }

        #region Event handlers
        /// <summary>
        /// Floor names without prefixes (with "" for the four-quadrant entry) and the device
        /// selector labels, both filled by BuildFloorList.
        /// </summary>
        private List<string> FloorNames;
        private List<string> FloorsDev;
        /// <summary>
        /// NewPageNumber is zero-based like SelectedFloor: 4 opens the four-quadrant view and 0 to
        /// 3 a single floor.
        /// </summary>
        private void PageSelection_SelectionChanged(Int32 NewPageNumber)
        {
            SelectedFloor = NewPageNumber;
            // The four-quadrant view has no background zoom of its own, so BackgroundZoom is left
            // unchanged there.
            if (SelectedFloor != MAX_FLOORS)
            {
                BackgroundZoom = Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
            }

            if (SelectedFloor == MAX_FLOORS)
            {
                // Each quadrant i shows floor i + 1: its canvas is set to a quarter of the work
                // area and its image is loaded from the project's Image Files folder with the
                // floor name as caption; a floor without an image gets no picture and an empty
                // caption.
                for (int i = 0; i < MAX_FLOORS; i++)
                {
                    switch (i)
                    {
                        case 0:
                            if (Settings.BackgroundImageEnabled && (Settings.BackgroundImageNames != null) && (Settings.BackgroundImageNames[i] != null))
                            {
                                TheCanvas1.Width = Form1.Workarea_Width / 2;
                                TheCanvas1.Height = Form1.Workarea_Height / 2;
                                // The image's own pixel size is used as its layout size;
                                // RescaleWorkArea later scales it to half its floor's zoom.
                                BitmapImage bmp = new(new Uri(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files" + "\\" + Settings.BackgroundImageNames[i]));
                                BackgroundImage1.Source = bmp;
                                BackgroundImage1.Width = bmp.PixelWidth;
                                BackgroundImage1.Height = bmp.PixelHeight;
                                Map_1_Name.Text = FloorNames[i];
                                Panel.SetZIndex(BackgroundImage1, -10);
                            }
                            else
                            {
                                BackgroundImage1.Source = null;
                                Map_1_Name.Text = "";
                            }
                            break;
                        case 1:
                            if (Settings.BackgroundImageEnabled && (Settings.BackgroundImageNames != null) && (Settings.BackgroundImageNames[i] != null))
                            {
                                TheCanvas2.Width = Form1.Workarea_Width / 2;
                                TheCanvas2.Height = Form1.Workarea_Height / 2;
                                BitmapImage bmp = new(new Uri(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files" + "\\" + Settings.BackgroundImageNames[i]));
                                BackgroundImage2.Source = bmp;
                                BackgroundImage2.Width = bmp.PixelWidth;
                                BackgroundImage2.Height = bmp.PixelHeight;
                                Map_2_Name.Text = FloorNames[i];
                                Panel.SetZIndex(BackgroundImage2, -10);
                            }
                            else
                            {
                                BackgroundImage2.Source = null;
                                Map_2_Name.Text = "";
                            }
                            break;
                        case 2:
                            if (Settings.BackgroundImageEnabled && (Settings.BackgroundImageNames != null) && (Settings.BackgroundImageNames[i] != null))
                            {
                                TheCanvas3.Width = Form1.Workarea_Width / 2;
                                TheCanvas3.Height = Form1.Workarea_Height / 2;
                                BitmapImage bmp = new(new Uri(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files" + "\\" + Settings.BackgroundImageNames[i]));
                                BackgroundImage3.Source = bmp;
                                BackgroundImage3.Width = bmp.PixelWidth;
                                BackgroundImage3.Height = bmp.PixelHeight;
                                Map_3_Name.Text = FloorNames[i];
                                Panel.SetZIndex(BackgroundImage3, -10);
                            }
                            else
                            {
                                BackgroundImage3.Source = null;
                                Map_3_Name.Text = "";
                            }
                            break;
                        case 3:
                            if (Settings.BackgroundImageEnabled && (Settings.BackgroundImageNames != null) && (Settings.BackgroundImageNames[i] != null))
                            {
                                TheCanvas4.Width = Form1.Workarea_Width / 2;
                                TheCanvas4.Height = Form1.Workarea_Height / 2;
                                BitmapImage bmp = new(new Uri(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files" + "\\" + Settings.BackgroundImageNames[i]));
                                BackgroundImage4.Source = bmp;
                                BackgroundImage4.Width = bmp.PixelWidth;
                                BackgroundImage4.Height = bmp.PixelHeight;
                                Map_4_Name.Text = FloorNames[i];
                                Panel.SetZIndex(BackgroundImage4, -10);
                            }
                            else
                            {
                                BackgroundImage4.Source = null;
                                Map_4_Name.Text = "";
                            }
                            break;
                    }
                }

                // The four frame rectangles are each a quarter of the work area.
                rectangle1.Height = Form1.Workarea_Height / 2;
                rectangle1.Width = Form1.Workarea_Width / 2;
                rectangle2.Height = Form1.Workarea_Height / 2;
                rectangle2.Width = Form1.Workarea_Width / 2;
                rectangle3.Height = Form1.Workarea_Height / 2;
                rectangle3.Width = Form1.Workarea_Width / 2;
                rectangle4.Height = Form1.Workarea_Height / 2;
                rectangle4.Width = Form1.Workarea_Width / 2;

                // All four page bits are set directly, without a rebuild; the UpdateView below
                // does that once the dispatcher gets to it.
                _visiblePages = ALL_FLOORS;

                Storyboard sb = (Storyboard)(FindResource(@"ShowMultiImage"));
                sb.Completed += new EventHandler(sb_Completed);
                sb.Begin();

                // The single-floor caption is hidden since each quadrant shows its own name.
                Map_Name.Visibility = Visibility.Hidden;



                UpdateView();



            }
            else
            {
                // Single floor: the page mask becomes just that floor's bit, e.g. NewPageNumber 2
                // gives PageMask(3) = 4, and SetBackground loads the image and queues UpdateView.
                _visiblePages = PageMask(NewPageNumber + 1);

                SetBackground();
            }
        }

        private void floorBar_onFloorSelected(string FloorName)
        {
        }

        private void Settings_OnBackgroundChanged()
        {
            // Reloads the image when the settings report a background change.
            SetBackground();
        }

        public void DoSetBackground()
        {
            SetBackground();
        }

        /// <summary>
        /// Loads and shows the selected floor's background image, sets up both scale widgets from
        /// the floor's stored scale, then plays the fade-in, applies the transforms and queues a
        /// rebuild. It does nothing in the four-quadrant view.
        /// </summary>
        private void SetBackground()
        {
            try
            {
                if ((SelectedFloor != MAX_FLOORS) && (SelectedFloor < MAX_FLOORS))
                {
                    // An image is loaded only when backgrounds are enabled and this floor has a
                    // file name. The file is opened as a stream and the bitmap uses
                    // BitmapCacheOption.OnLoad, so EndInit reads all pixels and the stream can be
                    // closed when the using scope ends.
                    if (Settings.BackgroundImageEnabled && (Settings.BackgroundImageNames != null) && (Settings.BackgroundImageNames[SelectedFloor] != null))
                    {
                        using FileStream fs = File.OpenRead(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files" + "\\" + Settings.BackgroundImageNames[SelectedFloor]);

                        BitmapImage bmp = new();
                        // we load the bitmap file contents
                        bmp.BeginInit();
                        bmp.CacheOption = BitmapCacheOption.OnLoad;
                        bmp.CreateOptions = BitmapCreateOptions.None;
                        bmp.StreamSource = fs;
                        bmp.EndInit();

                        // EndInit() returned, so the file has been OnLoad cached and is no longer locked, and we assign it
                        BackgroundMapImage.Width = bmp.PixelWidth;
                        BackgroundMapImage.Height = bmp.PixelHeight;
                        BackgroundMapImage.Source = bmp;
                        // FloorNames is indexed by the zero-based floor.
                        Map_Name.Text = FloorNames[SelectedFloor];
                        Map_Name.Visibility = Visibility.Visible;
                        // Scale widgets are set up only once a configuration is attached; before
                        // that the display bar is hidden.
                        if (_PlanViewConfig != null)
                        {
                            TheMapScale.ScaleFactor = Settings.FloorScale[SelectedFloor];
                            TheMapScale.PixelFactor = Settings.PixelScale[SelectedFloor];
                            TheMapScale.IsDefault = Settings.IsDefaultScale[SelectedFloor];
                            SetMapScale.ScaleFactor = Settings.FloorScale[SelectedFloor];
                            SetMapScale.PixelFactor = Settings.PixelScale[SelectedFloor];
                            SetMapScale.IsDefault = Settings.IsDefaultScale[SelectedFloor];
                            // A zero scale or pixel length is replaced by 10 and 300 and written
                            // back to Settings, so the pixels-per-unit ratio used for ring radii,
                            // PixelScale / FloorScale, is 300 / 10 = 30 rather than a division by
                            // zero.
                            if (TheMapScale.ScaleFactor == 0)
                            {
                                TheMapScale.ScaleFactor = 10;
                                SetMapScale.ScaleFactor = 10;
                                Settings.FloorScale[SelectedFloor] = TheMapScale.ScaleFactor;
                            }
                            if (TheMapScale.PixelFactor == 0)
                            {
                                TheMapScale.PixelFactor = 300;
                                SetMapScale.PixelFactor = 300;
                                Settings.PixelScale[SelectedFloor] = TheMapScale.PixelFactor;
                            }

                            // Places the editor or the display bar depending on whether
                            // scale-setting mode is on.
                            PositionMapScale(Settings.SetScaleFactor);

                            // Scale edits made on SetMapScale are written back into the floor's
                            // settings by these handlers.
                            SetMapScale.OnChangeScale += TheMapScale_OnChangeScale;
                            SetMapScale.OnChangePixels += TheMapScale_OnChangePixels;

                            if (_PlanViewConfig.ViewSettings.ShowPathEstimate ||
                                _PlanViewConfig.ViewSettings.ShowHeatRange
                                || _PlanViewConfig.ViewSettings.ShowLightRange
                                || _PlanViewConfig.ViewSettings.ShowSmokeRange
                                || _PlanViewConfig.ViewSettings.ShowSoundRange)
                            {
                                if (SelectedFloor < MAX_FLOORS)
                                {
                                    PositionMapScale(_PlanViewConfig.PlanViewSettings.SetScaleFactor);
                                }
                                else
                                {
                                    TheMapScale.Visibility = Visibility.Hidden;
                                    ScaleBarSelector.TheButton.Selected = false;
                                }
                            }
                        }
                        else
                        {
                            TheMapScale.Visibility = Visibility.Hidden;
                            ScaleBarSelector.TheButton.Selected = false;
                        }
                    }
                    else
                    {
                        // No image: the picture and caption are cleared, but the animation,
                        // transforms and rebuild below still run.
                        BackgroundMapImage.Source = null;
                        Map_Name.Visibility = Visibility.Hidden;
                    }
                    // The fade-in animation, the floor's transforms and a queued rebuild run
                    // whether or not an image was found.
                    Storyboard sb = (Storyboard)(FindResource(@"ShowBackgroundImage"));
                    sb.Completed += new EventHandler(sb_Completed);
                    sb.Begin();
                    RescaleWorkArea(false);
                    UpdateView();
                }
            }
            catch (Exception ex)
            {
                // On a load failure a warning is shown and the floor's image name is cleared, so
                // the next call skips the file instead of failing again.
                new ModalDialog(Properties.Resources.WarningMessage_009 + "|" + ex.Message, Properties.Resources.WarningMessage_000);
                Settings.BackgroundImageNames[SelectedFloor] = null;
            }
        }

        private void TheMapScale_OnChangePixels(double NewPixels)
        {
            // Stores the pixel length the user set and marks the floor's scale as no longer the
            // default, then re-places the display bar with the same transform as
            // ScaleBarSelector_Click.
            _PlanViewConfig.PlanViewSettings.PixelScale[SelectedFloor] = NewPixels;
            _PlanViewConfig.PlanViewSettings.IsDefaultScale[SelectedFloor] = false;
            double scale = Settings.ZoomFactor[SelectedFloor] * Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
            TheMapScale.Margin = new Thickness(0, 0, 0, 0);
            TheMapScale.RenderTransform = new MatrixTransform(scale,
                                                                    0,
                                                                    0,
                                                                    scale,
                                                                    ((ActualWidth - (TheMapScale.TheScaleSize.Width * scale)) / 2),
                                                                    Vadj - (TheMapScale.TheScaleSize.Height * scale));
        }

        private void TheMapScale_OnChangeScale(double NewScale)
        {
            // Stores the real-world length the scale bar stands for and marks it as user-set.
            _PlanViewConfig.PlanViewSettings.FloorScale[SelectedFloor] = NewScale;
            _PlanViewConfig.PlanViewSettings.IsDefaultScale[SelectedFloor] = false;

        }
        /// <summary>
        /// Attaches this view to a configuration: detaches from the previous one, picks the device
        /// type setting from the pack type, subscribes to device events, shows the legend, scale
        /// and disclaimer, and finally selects the floor held in _visibleDevices.
        /// </summary>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            // Detaching first stops the old configuration's events from reaching this view.
            DecoupleFromProject();
            _PlanViewConfig = RequiredConfiguration;

            // The pack type's name chooses the settings family: Pack2, Pack3 and CIE map to CIE,
            // IZM and VZM to IZM; any other name keeps the current value, CIE by default.
            switch (_PlanViewConfig.SelectedPackType.ToString())
            {
                case "Pack2":
                case "Pack3":
                case "CIE":
                    TheConfigType = DeviceTypeSettings.CIE;
                    break;

                case "IZM":
                case "VZM":
                    TheConfigType = DeviceTypeSettings.IZM;
                    break;
            }



            // Device add, remove and update events keep the views in step with the configuration;
            // added devices are handled through the Dispatcher by TheProject_onDeviceAdded_invoke.
            _PlanViewConfig.onDeviceUpdateRequired += DeviceEditorUpdatedCallback;
            _PlanViewConfig.onChangeEvent += TheProject_onChangeEvent;
            _PlanViewConfig.onDeviceAdded += TheProject_onDeviceAdded_invoke;
            _PlanViewConfig.onDeviceRemoved += TheProject_onDeviceRemoved;
            // The configuration's RemoveDeleteSelectedDevices runs before this view's own delete
            // handler is added.
            _PlanViewConfig.RemoveDeleteSelectedDevices();
            _PlanViewConfig.onDeleteSelectedDevicesRequested += TheProject_onDeleteSelectedDevicesRequested;
            // Same legend choice as _UpdateView.
            if (_PlanViewConfig.ViewSettings.ShowHeatRange && _PlanViewConfig.ViewSettings.ShowSmokeRange)
            {
                Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_HeatSmoke);
            }
            else if (_PlanViewConfig.ViewSettings.ShowHeatRange)
            {
                Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Heat);
            }
            else if (_PlanViewConfig.ViewSettings.ShowSmokeRange)
            {
                Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Smoke);
            }
            else if (_PlanViewConfig.ViewSettings.ShowLightRange)
            {
                Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Beacon);
            }
            else if (_PlanViewConfig.ViewSettings.ShowSoundRange)
            {
                Form1.TheForm1.ShowLegendText(MoreTextStrings.Legend_Sounder);
            }
            else
            {
                Form1.TheForm1.ShowLegendText("");
            }
            // Unlike _UpdateView, path estimate mode here also places the scale bar and may show
            // the disclaimer.
            if (_PlanViewConfig.ViewSettings.ShowHeatRange ||
                _PlanViewConfig.ViewSettings.ShowLightRange ||
                _PlanViewConfig.ViewSettings.ShowSmokeRange ||
                _PlanViewConfig.ViewSettings.ShowSoundRange ||
                _PlanViewConfig.ViewSettings.ShowPathEstimate
                )
            {
                if (SelectedFloor < MAX_FLOORS)
                {
                    PositionMapScale(_PlanViewConfig.PlanViewSettings.SetScaleFactor);
                }
                else
                {
                    TheMapScale.Visibility = Visibility.Hidden;
                    ScaleBarSelector.TheButton.Selected = false;
                }
                // ShowDisclaimer is a string setting: "true" shows the range disclaimer box, and
                // mb_OnClick stores "false" when the user ticks its check box.
                if (Form1.TheForm1.ShowDisclaimer == "true")
                {
                    mb = new TELLERAMessageBox(this._PlanViewConfig, MoreTextStrings.MessageRangeDisclaimerText,
                        TELLERAMessageBox.MessageBoxButtons.OK, MoreTextStrings.MessageRangeDisclaimer, true,
                        false, null,
                        null, false, true);
                    mb.OnClick += mb_OnClick;
                }
            }
            // Same recycle bin rule as _UpdateView.
            if (IsSystemConfigActive)
            {
                RecycleBin.SetVisibility(Visibility.Visible);
            }
            else
            {
                RecycleBin.SetVisibility(Visibility.Hidden);
            }

            // The first size change builds the device list, since UpdateDeviceList needs a
            // non-zero RenderSize.
            SizeChanged += TELLERAPlanViewNew_SizeChanged;
            // Restores the floor held in _visibleDevices: a single bit 1, 2, 4 or 8 clicks floor 1
            // to 4, 15 opens the four-quadrant view, and any mix such as 5 only highlights the
            // first device button.
            switch (_visibleDevices)
            {
                case 1:
                    Floor1Button_Click(null, null);
                    break;
                case 2:
                    Floor2Button_Click(null, null);
                    break;
                case 4:
                    Floor3Button_Click(null, null);
                    break;
                case 8:
                    Floor4Button_Click(null, null);
                    break;
                case ALL_FLOORS:
                    Floor5Button_Click(null, null);
                    break;
                default:
                    Device1Selector.TheButton.Selected = true;
                    break;
            }
        }

        void mb_OnClick(TELLERAMessageBox.DialogResult Result)
        {
            // Only an OK on a box that is still held counts; a ticked check box switches the
            // disclaimer setting off.
            if ((Result == TELLERAMessageBox.DialogResult.OK) && (mb != null))
            {
                if (mb.DontShowCheckBox.IsChecked == true)
                {
                    Form1.TheForm1.ShowDisclaimer = "false";
                }
            }
        }



        private void TELLERAPlanViewNew_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The body runs once per view: the first size change after SetConfiguration builds the
            // device list and links and sets the toolbar for normal or scale-setting mode.
            if (!Initialised)
            {
                UpdateDeviceList();
                RefreshLinks();

                // Scale-setting mode hides the floor, device, lock and scale-bar controls and
                // shows the Done button and scale text; normal mode does the opposite.
                if (_PlanViewConfig.PlanViewSettings.SetScaleFactor)
                {
                    Device1Selector.Visibility = Visibility.Hidden;
                    Device2Selector.Visibility = Visibility.Hidden;
                    Device3Selector.Visibility = Visibility.Hidden;
                    Device4Selector.Visibility = Visibility.Hidden;
                    Device5Selector.Visibility = Visibility.Hidden;
                    Device6Selector.Visibility = Visibility.Collapsed;
                    Floor5Selector.Visibility = Visibility.Collapsed;
                    ScaleDoneSelector.Visibility = Visibility.Visible;
                    ImagesLocked.Visibility = Visibility.Hidden;
                    DevicesLocked.Visibility = Visibility.Hidden;
                    ScaleText.Visibility = Visibility.Visible;
                    ScaleBarSelector.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Device1Selector.Visibility = Visibility.Visible;
                    Device2Selector.Visibility = Visibility.Visible;
                    Device3Selector.Visibility = Visibility.Visible;
                    Device4Selector.Visibility = Visibility.Visible;
                    Device5Selector.Visibility = Visibility.Visible;
                    Device6Selector.Visibility = Visibility.Visible;
                    Floor5Selector.Visibility = Visibility.Visible;
                    ScaleDoneSelector.Visibility = Visibility.Collapsed;
                    ImagesLocked.Visibility = Visibility.Visible;
                    DevicesLocked.Visibility = Visibility.Visible;
                    ScaleText.Visibility = Visibility.Hidden;
                    ScaleBarSelector.Visibility = Visibility.Visible;
                }

                // Path estimate mode also hides the link toggle button.
                if (_PlanViewConfig.ViewSettings.ShowPathEstimate)
                {
                    Device6Selector.Visibility = Visibility.Collapsed;
                }
                Initialised = true;
            }
        }

        /// <summary>
        /// Handles drops on the plan. A drag with no "Object" is a new device from the menu; an
        /// existing device view is moved, unless it would overlap another; a scale widget handle
        /// sets the scale position or pixel length. The configuration is marked dirty unless the
        /// move was refused.
        /// </summary>
        private void TELLERAWorkArea_Drop(object sender, DragEventArgs e)
        {


            System.Drawing.Rectangle WorkArea = new System.Drawing.Rectangle(0, 0, (int)RenderSize.Width, (int)RenderSize.Height);

            if (e.Data.GetData("Object") == null)
            {
                // The menu's drag data carries the icon type and whether to use defaults.
                TELLERA_UI_TabbedMenu.NewDeviceDrag NewDevice = (TELLERA_UI_TabbedMenu.NewDeviceDrag)e.Data.GetData("DeviceType");
                if (NewDevice != null)
                {
                    TELLERABasicDevice theDevice = TELLERADeviceIcons.CreateDeviceFromIconType(NewDevice.IconType, NewDevice.UseDefaults);
                    Point pt_pos = e.GetPosition(PVCanvas);
                    // SelectedFloor is 0-based and PlanCoords.Floor is 1-based. In the four-floor
                    // view the floor is taken from the quadrant that received the drop, as for a
                    // moved device.
                    theDevice.PlanCoords.Floor = (SelectedFloor < MAX_FLOORS) ? SelectedFloor + 1 : QuadrantFloor(ref pt_pos);
                    _PlanViewConfig.AddDevice(theDevice, 0);
                    _PlanViewConfig.ViewAndEditDevice(theDevice);
                    // In the four-quadrant view pt_pos was turned into full-size floor coordinates
                    // by QuadrantFloor above; on a single floor it is the canvas point.
                    theDevice.PlanCoords.Xposition = pt_pos.X;
                    theDevice.PlanCoords.Yposition = pt_pos.Y;

                }
            }
            else
            {
                // The drop point on the device canvas, before the grab offset is removed.
                Point pt_pos = e.GetPosition(PVCanvas);
                Object DraggedObject = e.Data.GetData("Object");
                if (DraggedObject.GetType() == typeof(TELLERAPlanViewDeviceNew))
                {
                    TELLERAPlanViewDeviceNew Dragged = (TELLERAPlanViewDeviceNew)DraggedObject;
                    // "PosOffset" is where the pointer held the view, so the new top-left is the
                    // drop point minus it: grab (10, 5) and drop (200, 100) give (190, 95).
                    Point OldOffset = (Point)(e.Data.GetData("PosOffset"));

                    Point newpos = new(pt_pos.X - OldOffset.X, pt_pos.Y - OldOffset.Y);

                    // Overlap uses each view's DefaultSize at its stored plan coordinates; a hit
                    // against any other view marks the event handled and leaves the view, its
                    // coordinates and the dirty flag unchanged.
                    Size devicesize = Dragged.DefaultSize;

                    Rect r = new(newpos.X, newpos.Y, devicesize.Width, devicesize.Height);

                    foreach (TELLERAPlanViewDeviceNew Device in Devices)
                    {
                        if (Device != Dragged)
                        {
                            Size existingsize = Device.DefaultSize;

                            Rect rect = new(Device.Device.PlanCoords.Xposition, Device.Device.PlanCoords.Yposition, existingsize.Width, existingsize.Height);
                            if (device_overlap(rect, r))
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }

                    // Moves the view on the canvas at once, before its stored coordinates are
                    // updated.
                    Canvas.SetLeft(Dragged, newpos.X);
                    Canvas.SetTop(Dragged, newpos.Y);


                    // Four-floor view: the quadrant that received the drop gives the floor, and
                    // dropping into another quadrant moves the device to that floor.
                    if (SelectedFloor == MAX_FLOORS)
                    {
                        // newpos is passed by reference and comes back in full-size floor
                        // coordinates, the form that PositionDevice halves again.
                        TELLERABasicDevice Device = ((TELLERAPlanViewDeviceNew)DraggedObject).Device;
                        Device.PlanCoords.Floor = QuadrantFloor(ref newpos);
                        Device.PlanCoords.Xposition = newpos.X;
                        Device.PlanCoords.Yposition = newpos.Y;

                        // In this view ring radii use the device's own floor scale, so a move
                        // between quadrants rebuilds the views when any ring is on.
                        if ((_PlanViewConfig.ViewSettings != null) &&
                            (_PlanViewConfig.ViewSettings.ShowHeatRange
                            || _PlanViewConfig.ViewSettings.ShowLightRange
                            || _PlanViewConfig.ViewSettings.ShowSmokeRange
                            || _PlanViewConfig.ViewSettings.ShowSoundRange
                            ))
                        {
                            UpdateView();
                        }

                    }
                    else
                    {
                        ((TELLERAPlanViewDeviceNew)DraggedObject).Device.PlanCoords.Xposition = pt_pos.X - OldOffset.X;
                        ((TELLERAPlanViewDeviceNew)DraggedObject).Device.PlanCoords.Yposition = pt_pos.Y - OldOffset.Y;
                    }

                }
                else if (DraggedObject.GetType() == typeof(TELLERA_UI_ScaleWidget))
                {
                    // Left handle: the widget's left edge moves to the drop point minus the grab
                    // offset, stored as the floor's ScaleXPos, and the editor is re-placed at the
                    // drop height.
                    if ((e.Data.GetDataPresent(@"ScaleWidgetLeftHandle")))
                    {
                        Point OldOffset = (Point)(e.Data.GetData("PosOffset"));
                        Point pt_pos_ = e.GetPosition(BGCanvas);
                        pt_pos_.X -= OldOffset.X;
                        Settings.ScaleXPos[SelectedFloor] = pt_pos_.X;
                        PositionMapScale(true, pt_pos_.Y);
                    }
                    // Right handle: the bar width is the drop X minus the grab offset and the
                    // widget's left margin, and it becomes the floor's PixelScale; e.g. drop 500,
                    // offset 10 and margin 100 give 390 pixels.
                    if ((e.Data.GetDataPresent(@"ScaleWidgetRightHandle")))
                    {
                        TELLERA_UI_ScaleWidget SW = e.Data.GetData(@"ScaleWidgetRightHandle") as TELLERA_UI_ScaleWidget;
                        Point OldOffset = (Point)(e.Data.GetData("PosOffset"));
                        Point pt_pos_ = e.GetPosition(BGCanvas);
                        pt_pos_.X -= OldOffset.X;
                        pt_pos_.X -= SW.Margin.Left;
                        SW.SetScaleWidth(pt_pos_.X);
                        Settings.PixelScale[SelectedFloor] = pt_pos_.X;
                    }
                }
            }
            _PlanViewConfig.SetDirtyFlag(true);
        }


        /// <summary>
        /// True when any corner of B lies inside A or on its edge. Example: A at (0, 0) sized 50 ×
        /// 50 and B at (40, 40): B's top-left corner (40, 40) is inside A, so they overlap; B at
        /// (60, 0) has no corner inside A and gives false.
        /// </summary>
        public bool device_overlap(Rect A, Rect B)
        {

            if (
                (A.Left <= B.Left && A.Right >= B.Left && A.Top <= B.Top && A.Bottom >= B.Top) ||
                (A.Left <= B.Right && A.Right >= B.Right && A.Top <= B.Top && A.Bottom >= B.Top) ||
                (A.Left <= B.Left && A.Right >= B.Left && A.Top <= B.Bottom && A.Bottom >= B.Bottom) ||
                (A.Left <= B.Right && A.Right >= B.Right && A.Top <= B.Bottom && A.Bottom >= B.Bottom)
                )
            {
                return (true);
            }
            return (false);
        }
        #endregion




        /// <summary>
        /// Adds a new device dropped onto an existing parent: it goes on floor 1 if visible,
        /// otherwise the first visible page, is linked to Parent, links are redrawn, the editor is
        /// opened and the configuration is marked dirty.
        /// </summary>
        public void TELLERAPlanView_ParentDragDrop(TELLERA_UI_TabbedMenu.NewDeviceDrag NewDevice, TELLERABasicDevice Parent)
        {

            TELLERABasicDevice theDevice = TELLERADeviceIcons.CreateDeviceFromIconType(NewDevice.IconType, NewDevice.UseDefaults);
            theDevice.PlanCoords.Floor = DetermineCurrentPage(1);

            TELLERAPlanViewDeviceNew ParentDeviceViewer = GetPVDFromDevice(Parent);

            double ParentX = Canvas.GetLeft(ParentDeviceViewer);
            double ParentY = Canvas.GetTop(ParentDeviceViewer);
            double ParentBottom = Canvas.GetBottom(ParentDeviceViewer);
            double ParentRight = Canvas.GetRight(ParentDeviceViewer);

            Point ParentLocation = new(ParentX, ParentY);
            Size ParentSize = new(ParentDeviceViewer.ActualWidth, ParentDeviceViewer.ActualHeight);
            Size DeviceSize = ParentSize;
            Size MaxSize = new(1000, 1000);
            Point ActualPoint = FindFreeLocationForDevice(ParentLocation, ParentSize, DeviceSize, MaxSize);

            ActualPoint.Offset(bgImageoffsetX, bgImageoffsetY);

            _PlanViewConfig.AddDevice(theDevice, 0);
            theDevice.SetParentDevice(Parent);

            RefreshLinks();

            _PlanViewConfig.ViewAndEditDevice(theDevice);
            _PlanViewConfig.SetDirtyFlag(true);
        }


        /// <summary>
        /// Removes the four device handlers from the current configuration; does nothing when no
        /// configuration is set.
        /// </summary>
        private void DecoupleFromProject()
        {
            if (_PlanViewConfig != null)
            {
                _PlanViewConfig.onDeviceUpdateRequired -= DeviceEditorUpdatedCallback;
                _PlanViewConfig.onChangeEvent -= TheProject_onChangeEvent;
                _PlanViewConfig.onDeviceAdded -= TheProject_onDeviceAdded_invoke;
                _PlanViewConfig.onDeviceRemoved -= TheProject_onDeviceRemoved;
            }

        }

        private const int Vadj = 55; // vert. height of button+label
        /// <summary>
        /// Set after the first SizeChanged has built the list, so that handler's body runs once.
        /// </summary>
        private bool Initialised;


        /// <summary>
        /// Rebuilds all device views. Nothing happens without a configuration or in scale-setting
        /// mode. Otherwise every view and its extras are removed and disposed, and if the view has
        /// a size, new views are created for each device passing the filter whose floor is in
        /// VisibleDevices, then linked, positioned and transformed.
        /// </summary>
        private void UpdateDeviceList()
        {
            if (_PlanViewConfig == null)
            {
                return;
            }

            if (_PlanViewConfig.PlanViewSettings.SetScaleFactor)
            {
                return;
            }
            // Works on a copy because each view is removed from _PlanViewDevices inside the loop.
            var list = _PlanViewDevices.Select(pvd => pvd).ToList();
            var list2 = new List<UIElement>();
            foreach (TELLERAPlanViewDeviceNew pvd in list)
            {
                PVCanvas.Children.Remove(pvd.beaconRange);
                PVCanvas.Children.Remove(pvd.wallbeaconRange);
                PVCanvas.Children.Remove(pvd.sounderRange);
                PVCanvas.Children.Remove(pvd.smokeRange);
                PVCanvas.Children.Remove(pvd.heatRange);
                PVCanvas.Children.Remove(pvd.connect);
                PVCanvas.Children.Remove(pvd.db_view);
                PVCanvas.Children.Remove(pvd.PathViewer);

                if (TELLERA_UI_PathView.PathLossWidget != null)
                {
                    TELLERA_UI_PathView.PathLossWidget.CloseRequest();
                }

                _PlanViewDevices.Remove(pvd);
                PVCanvas.Children.Remove(pvd);
                pvd.Dispose();
            }

            // Removes stray canvas children of the device, connector, dB and path view types,
            // matched by exact type name; they are collected first because Children cannot change
            // while it is enumerated.
            foreach (object item in PVCanvas.Children)
            {
                string classname = item.GetType().ToString();
                if (classname == "QuadeTo.TELLERAPlanViewDeviceNew" || classname == "QuadeTo.Connector" ||
                    classname == "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView" || classname == "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView")
                {
                    list2.Add((UIElement)item);
                }
            }
            foreach (UIElement pvd in list2)
            {

                PVCanvas.Children.Remove(pvd);
                string classname = pvd.GetType().ToString();
                switch (classname)
                {
                    case "QuadeTo.TELLERAPlanViewDeviceNew":
                        ((TELLERAPlanViewDeviceNew)pvd).Dispose();
                        break;
                    case "QuadeTo.Connector":
                        break;
                    case "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView":
                        break;
                }
            }

            // Before the first layout RenderSize is zero; the list stays empty here and the first
            // SizeChanged rebuilds it.
            if ((RenderSize.Height == 0) || (RenderSize.Width == 0))
            {
                return;
            }

            // Devices that do not yet have a view; the Where is evaluated lazily while AddRange
            // runs.
            IEnumerable<TELLERABasicDevice> fulllist = _PlanViewConfig.AllDevices.Where(dev => !_PlanViewDevices.Any(pvd => pvd.Device == dev));

            // A device needs both the device filter and its floor bit in VisibleDevices: with mask
            // 0b0101, devices on floors 1 and 3 get views.
            _PlanViewDevices.AddRange(fulllist
                .Where(dev => DeviceFilterConstructor.FilterFunction(dev) && (((VisibleDevices) & PageMask(dev.PlanCoords.Floor)) != 0))
                .Select(dev => TELLERAPlanViewDeviceNew.CreateFromDevice(this, PVCanvas, dev, PlanDevice_OnOpen, PlanDevice_OnSelect, PlanDevice_OnEnter, PlanDevice_OnExit, _PlanViewConfig.ViewSettings, RefreshLinks, TheConfigType)));
            // Each view takes the device lock and link visibility settings, then gets its
            // connector and rings from LinkPVD.
            foreach (TELLERAPlanViewDeviceNew _deviceViewer in _PlanViewDevices)
            {
                _deviceViewer.ViewSettings.CanMoveDevice = Settings.CanMoveDevices;
                _deviceViewer.LinkEnabled = _ShowAllLinks;
                LinkPVD(_deviceViewer, _PlanViewConfig.ViewSettings);
            }
            // Placed after all views exist, so free-location searches see every view.
            PositionDevices();
            RescaleWorkArea(false);

        }

        /// <summary>
        /// Builds the extras of one view: the connector to its parent's view, signal-level or
        /// path-estimate overlays, and coverage rings for a selected device whose ring kind is
        /// switched on. All of these sit inside the parent check, so a device without a parent gets
        /// none. It ends by removing and re-adding the view so it draws above views added before
        /// it.
        /// </summary>
        private TELLERAPlanViewDeviceNew LinkPVD(TELLERAPlanViewDeviceNew pvd, GenericViewSettings theViewSettings)
        {
            TELLERABasicDevice parent = pvd.Device.GetParentDevice();
            // A CIE without a parent gets the child offset too; other parentless devices keep
            // their PositionOffset.
            if ((parent == null) && (pvd.Device.GetType() == typeof(CIE)))
            {
                pvd.PositionOffset = new Point(DEVICE_X_OFFSET, DEVICE_Y_OFFSET);
            }

            if (parent != null)
            {
                // The parent may have no view, for example when its floor or type is filtered out;
                // then no connector or overlays are built, though rings still are.
                TELLERAPlanViewDeviceNew parentPVD = GetPVDFromDevice(parent);
                pvd.PositionOffset = new Point(DEVICE_X_OFFSET, DEVICE_Y_OFFSET);

                if (parentPVD != null)
                {
                    // The old connector's bindings are cleared and it is removed before a new one
                    // is made, so repeated calls do not stack connectors.
                    if (pvd.connect != null)
                    {
                        BindingOperations.ClearAllBindings(pvd.connect);
                        PVCanvas.Children.Remove(pvd.connect);
                    }

                    if (parentPVD != null)
                    {
                        // The connector's ends are bound to the anchor points of both views, so it
                        // follows either device as it moves; LinkEnabled is bound so toggling
                        // links hides it.
                        pvd.connect = new();
                        _ = pvd.connect.SetBinding(Connector.SourceProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                        _ = pvd.connect.SetBinding(Connector.DestinationProperty, new Binding() { Source = parentPVD, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                        _ = pvd.connect.SetBinding(Connector.LinkEnabledProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.LinkEnabledProperty) });
                    }

                    if (theViewSettings.ShowSignalMonitor)
                    {
                        if (parentPVD != null)
                        {
                            // Signal monitor mode shows dB levels rather than path estimates, so
                            // the path viewer is removed and the widget closed.
                            PVCanvas.Children.Remove(pvd.PathViewer);
                            if (TELLERA_UI_PathView.PathLossWidget != null)
                            {
                                TELLERA_UI_PathView.PathLossWidget.CloseRequest();
                            }
                            if (pvd.Selected)
                            {
                                // Negative levels are shown as "---": a SignalLevelIn of -1 reads
                                // "--- dB" and 42 reads "42 dB".
                                pvd.db_view.UpDB.Text = (pvd.Device.SignalLevelIn < 0 ? "---" : pvd.Device.SignalLevelIn.ToString()) + " dB";
                                pvd.db_view.DnDB.Text = (pvd.Device.SignalLevelOut < 0 ? "---" : pvd.Device.SignalLevelOut.ToString()) + " dB";
                                pvd.db_view.Visibility = Visibility.Visible;
                                _ = pvd.db_view.SetBinding(TELLERA_UI_DBView.LineEnd1Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                                _ = pvd.db_view.SetBinding(TELLERA_UI_DBView.LineEnd2Property, new Binding() { Source = parentPVD, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });

                                // Removed and re-added so it is not added twice when the view is
                                // relinked.
                                PVCanvas.Children.Remove(pvd.db_view);


                                // In the four-quadrant view the dB box is drawn at 0.65 size,
                                // moved by (10, 7.5).
                                if (SelectedFloor == MAX_FLOORS)
                                {
                                    pvd.db_view.RenderTransform = new MatrixTransform(0.65,
                                                                    0,
                                                                    0,
                                                                    0.65,
                                                                    10,
                                                                    7.5
                                                                    );
                                }
                                PVCanvas.Children.Add(pvd.db_view);

                                // The link colour reflects signal status: good is steady green;
                                // low (orange), offline (red) and unknown (grey) throb; any other
                                // value uses the parent's brush without throbbing.
                                switch (pvd.Device.SignalStatus.Value)
                                {
                                    case SignalSetting.GoodSignal:
                                        pvd.connect.Colour = Brushes.Green;
                                        pvd.connect.ThrobEnabled = false;
                                        break;
                                    case SignalSetting.LowSignal:
                                        pvd.connect.Colour = OrangeBrush;
                                        pvd.connect.ThrobEnabled = true;
                                        break;
                                    case SignalSetting.Offline:
                                        pvd.connect.Colour = RedBrush;
                                        pvd.connect.ThrobEnabled = true;
                                        break;
                                    case SignalSetting.Unknown:
                                        pvd.connect.Colour = GrayBrush;
                                        pvd.connect.ThrobEnabled = true;
                                        break;
                                    default:
                                        pvd.connect.Colour = Helpers.GetParentBrush(parentPVD.Device);
                                        pvd.connect.ThrobEnabled = false;
                                        break;
                                }
                                pvd.UpdateVisuals();
                            }
                            else
                            {
                                // Unselected devices show no dB box; the connector takes the
                                // parent's brush.
                                pvd.connect.Colour = Helpers.GetParentBrush(parentPVD.Device);
                            }


                        }

                    }
                    else if (theViewSettings.ShowPathEstimate)
                    {
                        // Path estimate mode: the path viewer runs between the two anchors, feeds
                        // its computed status to the connector and follows BackgroundZoom; it is
                        // put on the canvas only on a single floor.
                        if (parentPVD != null)
                        {
                            PVCanvas.Children.Remove(pvd.db_view);
                            pvd.PathViewer.Visibility = Visibility.Visible;
                            _ = pvd.PathViewer.SetBinding(TELLERA_UI_PathView.PathEnd1Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                            _ = pvd.PathViewer.SetBinding(TELLERA_UI_PathView.PathEnd2Property, new Binding() { Source = parentPVD, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                            _ = pvd.connect.SetBinding(Connector.SignalStatusProperty, new Binding() { Source = pvd.PathViewer, Path = new PropertyPath(TELLERA_UI_PathView.PathStatusProperty) });
                            _ = pvd.PathViewer.SetBinding(TELLERA_UI_PathView.BackgroundZoomProperty, new Binding() { Source = this, Path = new PropertyPath(TELLERAPlanViewNew.BackgroundZoomProperty) });

                            PVCanvas.Children.Remove(pvd.PathViewer);
                            if (TELLERA_UI_PathView.PathLossWidget != null)
                                TELLERA_UI_PathView.PathLossWidget.CloseRequest();

                            if (SelectedFloor != MAX_FLOORS)
                                PVCanvas.Children.Add(pvd.PathViewer);

                        }
                    }
                    else
                    {
                        // Neither monitor mode: both overlays are taken off and the connector uses
                        // the parent's brush.
                        PVCanvas.Children.Remove(pvd.PathViewer);
                        if (TELLERA_UI_PathView.PathLossWidget != null)
                        {
                            TELLERA_UI_PathView.PathLossWidget.CloseRequest();
                        }
                        PVCanvas.Children.Remove(pvd.db_view);
                        pvd.connect.Colour = Helpers.GetParentBrush(parentPVD.Device);

                    }
                    // z-index -1 keeps the connector above range shapes (-5) and below device
                    // views.
                    _ = PVCanvas.Children.Add(pvd.connect);
                    Panel.SetZIndex(pvd.connect, -1);
                    pvd.connect.Initialise();
                }

                // Sound rings for a selected device of a sounder type whose first output is a
                // sounder. Sound and smoke rings both bind to the A radius properties and beacon
                // and heat rings to the B ones, so a device given two rings from the same set
                // shows on both the values written last.
                if (theViewSettings.ShowSoundRange && pvd.Selected)
                {
                    // The old ring is taken off and unbound first; a device type outside the list
                    // below then ends with no sound ring.
                    PVCanvas.Children.Remove(pvd.sounderRange);

                    if (pvd.sounderRange != null)
                    {
                        BindingOperations.ClearAllBindings(pvd.sounderRange);
                    }

                    switch (pvd.Device.DeviceType.Value)
                    {
                        case DeviceTypeSettings.Sounder:
                        case DeviceTypeSettings.SounderBeacon:
                        case DeviceTypeSettings.DualDetectorSounder:
                        case DeviceTypeSettings.DualDetectorSounderBeacon:
                        case DeviceTypeSettings.InfoSounderBeacon:
                            {
                                // Outputs[0] must be an Output_Sounder that is not beacon-only for
                                // the orange ring; otherwise a fixed blue marker ring is drawn.
                                if ((pvd.Device.Outputs[0].GetType() == typeof(Output_Sounder)) &&
                                    (((Output_Sounder)pvd.Device.Outputs[0]).AudVis.Value != AudibleVisualType.BeaconOnly))
                                {
                                    pvd.sounderRange = new ShadowRing(Colors.DarkOrange);
                                    pvd.StrokeWidth = 1;
                                    pvd.sounderRange.Visibility = Visibility.Visible;
                                    pvd.ElementEnabled = true;
                                    pvd.TheBorder.Background = Brushes.Transparent;
                                    // Four-quadrant view: radii use the device's own floor scale
                                    // at half zoom and a thinner stroke. Example: SOUNDER_MAX 12,
                                    // PixelScale 300, FloorScale 10 and zoom 1 give 12 × 30 × 0.5
                                    // = 180 pixels.
                                    if (SelectedFloor == MAX_FLOORS)
                                    {
                                        pvd.StrokeWidth = 0.5;
                                        int pgflr = pvd.Device.PlanCoords.Floor;
                                        if ((pgflr >= 1) && (pgflr <= MAX_FLOORS))
                                        {
                                            pgflr--;
                                            if (Settings.FloorScale[pgflr] > 0)
                                            {
                                                pvd.ShadowRadiusA = (theRangeSettings.SOUNDER_MAX * (Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * (Settings.BackgroundSetting[pgflr].ZoomFactor / 2));
                                                pvd.Ring1RadiusA = (theRangeSettings.SOUNDER_75dbm * (Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * (Settings.BackgroundSetting[pgflr].ZoomFactor / 2));
                                                pvd.Ring2RadiusA = (theRangeSettings.SOUNDER_65dbm * (Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * (Settings.BackgroundSetting[pgflr].ZoomFactor / 2));
                                            }
                                            else
                                            {
                                                // Without a positive floor scale, or for a device on
                                                // a floor outside 1 to 4, each distance is
                                                // multiplied by a fixed 10 pixels.
                                                pvd.ShadowRadiusA = theRangeSettings.SOUNDER_MAX * 10.0;
                                                pvd.Ring1RadiusA = theRangeSettings.SOUNDER_75dbm * 10.0;
                                                pvd.Ring2RadiusA = theRangeSettings.SOUNDER_65dbm * 10.0;
                                            }
                                        }
                                        else
                                        {
                                            pvd.ShadowRadiusA = theRangeSettings.SOUNDER_MAX * 10.0;
                                            pvd.Ring1RadiusA = theRangeSettings.SOUNDER_75dbm * 10.0;
                                            pvd.Ring2RadiusA = theRangeSettings.SOUNDER_65dbm * 10.0;
                                        }
                                    }
                                    else if ((SelectedFloor >= 0) && (SelectedFloor < MAX_FLOORS))
                                    {
                                        // Single floor: radius is distance × (PixelScale /
                                        // FloorScale) × background zoom; with 300 / 10 and zoom 1,
                                        // SOUNDER_75dbm 3 gives 90, SOUNDER_65dbm 9 gives 270 and
                                        // SOUNDER_MAX 12 gives 360. Without a positive floor scale
                                        // a fixed 20 pixels per unit is used.
                                        if (Settings.FloorScale[SelectedFloor] > 0)
                                        {
                                            pvd.ShadowRadiusA = (theRangeSettings.SOUNDER_MAX * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                            pvd.Ring1RadiusA = (theRangeSettings.SOUNDER_75dbm * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                            pvd.Ring2RadiusA = (theRangeSettings.SOUNDER_65dbm * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                        }
                                        else
                                        {
                                            pvd.ShadowRadiusA = theRangeSettings.SOUNDER_MAX * 20;
                                            pvd.Ring1RadiusA = theRangeSettings.SOUNDER_75dbm * 20;
                                            pvd.Ring2RadiusA = theRangeSettings.SOUNDER_65dbm * 20;
                                        }
                                    }
                                }
                                else
                                {
                                    // Beacon-only or other output: a blue marker ring of fixed
                                    // radius, 18 in the four-quadrant view and 35 otherwise, with
                                    // ElementEnabled false.
                                    pvd.sounderRange = new ShadowRing(Colors.Blue);
                                    pvd.StrokeWidth = 1;
                                    pvd.sounderRange.Visibility = Visibility.Visible;

                                    switch (SelectedFloor)
                                    {
                                        case MAX_FLOORS:
                                            pvd.ShadowRadiusA = 18;
                                            pvd.Ring1RadiusA = 18;
                                            pvd.Ring2RadiusA = 0;
                                            break;
                                        default:
                                            pvd.ShadowRadiusA = 35;
                                            pvd.Ring1RadiusA = 35;
                                            pvd.Ring2RadiusA = 0;
                                            break;
                                    }

                                    pvd.ElementEnabled = false;
                                }
                                // Ring centre, radii, enabled state and stroke are bound to the
                                // view, so moving the device or changing its radii updates the
                                // ring.
                                _ = pvd.sounderRange.SetBinding(ShadowRing.PositionProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                                _ = pvd.sounderRange.SetBinding(ShadowRing.RadiusProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ShadowRadiusAProperty) });
                                _ = pvd.sounderRange.SetBinding(ShadowRing.Radius1Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.Ring1RadiusAProperty) });
                                _ = pvd.sounderRange.SetBinding(ShadowRing.Radius2Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.Ring2RadiusAProperty) });
                                _ = pvd.sounderRange.SetBinding(ShadowRing.ElementEnabledProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ElementEnabledProperty) });
                                _ = pvd.sounderRange.SetBinding(ShadowRing.StrokeWidthProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.StrokeWidthProperty) });
                                _ = PVCanvas.Children.Add(pvd.sounderRange);
                                // z-index -5 puts rings behind connectors and device views.
                                Panel.SetZIndex(pvd.sounderRange, -5);
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    PVCanvas.Children.Remove(pvd.sounderRange);
                }

                // Light rings for selected beacon-capable types whose first output is a sounder
                // that is not sounder-only. beaconRange and wallbeaconRange are both reset to null
                // first, so at most one of them is set below.
                if (theViewSettings.ShowLightRange && pvd.Selected)
                {
                    PVCanvas.Children.Remove(pvd.beaconRange);
                    PVCanvas.Children.Remove(pvd.wallbeaconRange);
                    if (pvd.beaconRange != null)
                    {
                        BindingOperations.ClearAllBindings(pvd.beaconRange);
                    }
                    if (pvd.wallbeaconRange != null)
                    {
                        BindingOperations.ClearAllBindings(pvd.wallbeaconRange);
                    }
                    pvd.beaconRange = null;
                    pvd.wallbeaconRange = null;

                    switch (pvd.Device.DeviceType.Value)
                    {
                        case DeviceTypeSettings.SounderBeacon:
                        case DeviceTypeSettings.DualDetectorSounderBeacon:
                        case DeviceTypeSettings.InfoSounderBeacon:
                            {
                                if ((pvd.Device.Outputs[0].GetType() == typeof(Output_Sounder)) &&
                                    (((Output_Sounder)(pvd.Device.Outputs[0])).AudVis.Value != AudibleVisualType.SounderOnly))
                                {
                                    // outrange feeds the shadow radius or WallLength, and range
                                    // the first ring or WallLength2; both stay 0 if the device is
                                    // none of the three classes below.
                                    double outrange = 0;
                                    double range = 0;
                                    if (pvd.Device is SounderBeacon)
                                    {
                                        var snb = (SounderBeacon)pvd.Device;
                                        // A wall beacon draws a box, gold for a white VAD and
                                        // crimson otherwise, rotated by the device's
                                        // RotationAngle; its lengths are the wall-beacon RANGE and
                                        // RANGE + 3.5, e.g. 2.46 and 5.96 for white.
                                        if (snb.IsaWallBeacon)
                                        {
                                            pvd.wallbeaconRange = snb.VADColour.Value == VAD.White ? new ShadowBox(Colors.Gold) : new ShadowBox(Colors.Crimson);
                                            pvd.StrokeWidth = 2;

                                            outrange = snb.VADColour.Value == VAD.White ? theRangeSettings.WHITE_WALLBEACON_RANGE : theRangeSettings.RED_WALLBEACON_RANGE;
                                            range = snb.VADColour.Value == VAD.White ? theRangeSettings.WHITE_WALLBEACON_RANGE + 3.5 : theRangeSettings.RED_WALLBEACON_RANGE + 3.5;

                                            pvd.Angle = ((SounderBeacon)pvd.Device).RotationAngle;
                                            pvd.wallbeaconRange.Visibility = Visibility.Visible;
                                            pvd.ElementEnabled = true;
                                            pvd.TheBorder.Background = Brushes.Transparent;
                                        }
                                        else
                                        {
                                            // A ceiling beacon draws a ring with MAX as the shadow
                                            // and RANGE as the ring, e.g. white 12 and 6, red 9.5
                                            // and 6.
                                            pvd.beaconRange = snb.VADColour.Value == VAD.White ? new ShadowRing(Colors.Gold) : new ShadowRing(Colors.Crimson);
                                            pvd.StrokeWidth = 2;

                                            outrange = snb.VADColour.Value == VAD.White ? theRangeSettings.WHITE_BEACON_MAX : theRangeSettings.RED_BEACON_MAX;
                                            range = snb.VADColour.Value == VAD.White ? theRangeSettings.WHITE_BEACON_RANGE : theRangeSettings.RED_BEACON_RANGE;

                                            pvd.beaconRange.Visibility = Visibility.Visible;
                                            pvd.ElementEnabled = true;
                                        }
                                    }
                                    else if (pvd.Device is DualDetectorSounderBeacon)
                                    {
                                        DualDetectorSounderBeacon ddsb = (DualDetectorSounderBeacon)pvd.Device;
                                        pvd.beaconRange = ddsb.VADColour.Value == VAD.White ? new ShadowRing(Colors.Gold) : new ShadowRing(Colors.Crimson);
                                        pvd.StrokeWidth = 2;

                                        outrange = ddsb.VADColour.Value == VAD.White ? theRangeSettings.WHITE_BEACON_MAX : theRangeSettings.RED_BEACON_MAX;
                                        range = ddsb.VADColour.Value == VAD.White ? theRangeSettings.WHITE_BEACON_RANGE : theRangeSettings.RED_BEACON_RANGE;

                                        pvd.beaconRange.Visibility = Visibility.Visible;
                                        pvd.ElementEnabled = true;
                                    }
                                    else if (pvd.Device is InfoSounderBeacon)
                                    {
                                        // An information sounder beacon uses the blue distances,
                                        // 1.5 and 1.0 by default.
                                        pvd.beaconRange = new ShadowRing(Colors.CornflowerBlue);
                                        pvd.StrokeWidth = 2;

                                        outrange = theRangeSettings.BLUE_BEACON_MAX;
                                        range = theRangeSettings.BLUE_BEACON_RANGE;

                                        pvd.beaconRange.Visibility = Visibility.Visible;
                                        pvd.ElementEnabled = true;
                                        pvd.TheBorder.Background = Brushes.Transparent;
                                    }

                                    // Same scaling as the sound rings: the four-quadrant view
                                    // halves the zoom-scaled value and uses the device's floor,
                                    // e.g. 12 × 30 × 1 / 2 = 180, while a single floor gives 360.
                                    // The fallbacks are 10 and 20 pixels per unit. Ring radii and
                                    // wall lengths are both set, whichever shape is in use.
                                    if (SelectedFloor == MAX_FLOORS)
                                    {
                                        pvd.StrokeWidth = 1;

                                        int pgflr = pvd.Device.PlanCoords.Floor;
                                        if ((pgflr >= 1) && (pgflr <= MAX_FLOORS))
                                        {
                                            pgflr--;
                                            if (Settings.FloorScale[pgflr] > 0)
                                            {
                                                pvd.ShadowRadiusB = (outrange * ((Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * Settings.BackgroundSetting[pgflr].ZoomFactor) / 2);
                                                pvd.Ring1RadiusB = (range * ((Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * Settings.BackgroundSetting[pgflr].ZoomFactor) / 2);
                                                pvd.Ring2RadiusB = 0;

                                                pvd.WallLength = (outrange * ((Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * Settings.BackgroundSetting[pgflr].ZoomFactor) / 2);
                                                pvd.WallLength2 = (range * ((Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * Settings.BackgroundSetting[pgflr].ZoomFactor) / 2);
                                            }
                                            else
                                            {
                                                pvd.ShadowRadiusB = outrange * 10.0;
                                                pvd.Ring1RadiusB = range * 10.0;
                                                pvd.Ring2RadiusB = 0;

                                                pvd.WallLength = outrange * 10.0;
                                                pvd.WallLength2 = range * 10.0;
                                            }
                                        }
                                        else
                                        {
                                            pvd.ShadowRadiusB = outrange * 10.0;
                                            pvd.Ring1RadiusB = range * 10.0;
                                            pvd.Ring2RadiusB = 0;

                                            pvd.WallLength = outrange * 10.0;
                                            pvd.WallLength2 = range * 10.0;
                                        }
                                    }
                                    else if ((SelectedFloor >= 0) && (SelectedFloor < MAX_FLOORS))
                                    {
                                        // Single-floor light radii: distance × (PixelScale /
                                        // FloorScale) × background zoom, or distance × 20 without
                                        // a positive floor scale.
                                        if (Settings.FloorScale[SelectedFloor] > 0)
                                        {
                                            pvd.ShadowRadiusB = (outrange * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                            pvd.Ring1RadiusB = (range * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                            pvd.Ring2RadiusB = 0;

                                            pvd.WallLength = (outrange * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                            pvd.WallLength2 = (range * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                        }
                                        else
                                        {
                                            pvd.ShadowRadiusB = outrange * 20;
                                            pvd.Ring1RadiusB = range * 20;
                                            pvd.Ring2RadiusB = 0;

                                            pvd.WallLength = outrange * 20;
                                            pvd.WallLength2 = range * 20;
                                        }
                                    }
                                }
                                else
                                {
                                    // Sounder-only output: a fixed blue marker ring, as for sound
                                    // rings.
                                    pvd.beaconRange = new ShadowRing(Colors.Blue);
                                    pvd.StrokeWidth = 1;
                                    pvd.beaconRange.Visibility = Visibility.Visible;

                                    switch (SelectedFloor)
                                    {
                                        case MAX_FLOORS:
                                            pvd.ShadowRadiusB = 18;
                                            pvd.Ring1RadiusB = 18;
                                            pvd.Ring2RadiusB = 0;
                                            break;
                                        default:
                                            pvd.ShadowRadiusB = 35;
                                            pvd.Ring1RadiusB = 35;
                                            pvd.Ring2RadiusB = 0;
                                            break;
                                    }

                                    pvd.ElementEnabled = false;
                                }

                                // Only the shape that was created is bound and added; the ring
                                // binds the B radii, and the box binds the wall lengths and the
                                // angle.
                                if (pvd.beaconRange != null)
                                {
                                    _ = pvd.beaconRange.SetBinding(ShadowRing.PositionProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                                    _ = pvd.beaconRange.SetBinding(ShadowRing.RadiusProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ShadowRadiusBProperty) });
                                    _ = pvd.beaconRange.SetBinding(ShadowRing.Radius1Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.Ring1RadiusBProperty) });
                                    _ = pvd.beaconRange.SetBinding(ShadowRing.ElementEnabledProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ElementEnabledProperty) });
                                    _ = pvd.beaconRange.SetBinding(ShadowRing.StrokeWidthProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.StrokeWidthProperty) });
                                    _ = PVCanvas.Children.Add(pvd.beaconRange);
                                    Panel.SetZIndex(pvd.beaconRange, -5);
                                }
                                else if (pvd.wallbeaconRange != null)
                                {
                                    _ = pvd.wallbeaconRange.SetBinding(ShadowBox.PositionProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                                    _ = pvd.wallbeaconRange.SetBinding(ShadowBox.LengthProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.WallLengthProperty) });
                                    _ = pvd.wallbeaconRange.SetBinding(ShadowBox.Length2Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.WallLength2Property) });
                                    _ = pvd.wallbeaconRange.SetBinding(ShadowBox.AngleProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AngleProperty) });
                                    _ = pvd.wallbeaconRange.SetBinding(ShadowBox.ElementEnabledProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ElementEnabledProperty) });
                                    _ = pvd.wallbeaconRange.SetBinding(ShadowRing.StrokeWidthProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.StrokeWidthProperty) });

                                    _ = PVCanvas.Children.Add(pvd.wallbeaconRange);
                                    Panel.SetZIndex(pvd.wallbeaconRange, -5);
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    PVCanvas.Children.Remove(pvd.beaconRange);
                    PVCanvas.Children.Remove(pvd.wallbeaconRange);
                }

                // Smoke rings for selected detector types whose first input is not heat-only; the
                // radius is SMOKE_RANGE scaled like the other rings, e.g. 7.5 × 30 = 225 pixels on
                // a single floor at zoom 1.
                if (theViewSettings.ShowSmokeRange && pvd.Selected)
                {
                    PVCanvas.Children.Remove(pvd.smokeRange);
                    if (pvd.smokeRange != null)
                    {
                        BindingOperations.ClearAllBindings(pvd.smokeRange);
                    }

                    switch (pvd.Device.DeviceType.Value)
                    {
                        case DeviceTypeSettings.DualDetector:
                        case DeviceTypeSettings.DualDetectorSounder:
                        case DeviceTypeSettings.DualDetectorSounderBeacon:
                            {
                                // Inputs[0] is cast to Input_Detector, so detector-type devices
                                // are expected to have a detector as their first input.
                                switch (((Input_Detector)pvd.Device.Inputs[0]).InputDetectionType.Value)
                                {
                                    case DetectionTypes.Heat:
                                        break;
                                    default:
                                        pvd.smokeRange = new ShadowRing(Colors.Black);
                                        pvd.StrokeWidth = 1;
                                        pvd.smokeRange.Visibility = Visibility.Visible;
                                        pvd.ElementEnabled = true;
                                        pvd.TheBorder.Background = Brushes.Transparent;

                                        if (SelectedFloor == MAX_FLOORS)
                                        {
                                            int pgflr = pvd.Device.PlanCoords.Floor;
                                            if ((pgflr >= 1) && (pgflr <= MAX_FLOORS))
                                            {
                                                pgflr--;
                                                if (Settings.FloorScale[pgflr] > 0)
                                                {
                                                    pvd.ShadowRadiusA = theRangeSettings.SMOKE_RANGE * (Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * (Settings.BackgroundSetting[pgflr].ZoomFactor / 2);
                                                    pvd.Ring1RadiusA = theRangeSettings.SMOKE_RANGE * (Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * (Settings.BackgroundSetting[pgflr].ZoomFactor / 2);
                                                    pvd.Ring2RadiusA = 0;
                                                }
                                                else
                                                {
                                                    pvd.ShadowRadiusA = theRangeSettings.SMOKE_RANGE * 10.0;
                                                    pvd.Ring1RadiusA = theRangeSettings.SMOKE_RANGE * 10.0;
                                                    pvd.Ring2RadiusA = 0;
                                                }
                                            }
                                            else
                                            {
                                                // A device on a floor outside 1 to 4 gets a thinner
                                                // stroke and the fixed 10-pixel scale.
                                                pvd.StrokeWidth = 0.5;
                                                pvd.ShadowRadiusA = theRangeSettings.SMOKE_RANGE * 10.0;
                                                pvd.Ring1RadiusA = theRangeSettings.SMOKE_RANGE * 10.0;
                                                pvd.Ring2RadiusA = 0;
                                            }
                                        }
                                        else if ((SelectedFloor >= 0) && (SelectedFloor < MAX_FLOORS))
                                        {
                                            pvd.StrokeWidth = 1;
                                            if (Settings.FloorScale[SelectedFloor] > 0)
                                            {
                                                pvd.ShadowRadiusA = (theRangeSettings.SMOKE_RANGE * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                                pvd.Ring1RadiusA = (theRangeSettings.SMOKE_RANGE * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                                pvd.Ring2RadiusA = 0;
                                            }
                                            else
                                            {
                                                pvd.ShadowRadiusA = theRangeSettings.SMOKE_RANGE * 20;
                                                pvd.Ring1RadiusA = theRangeSettings.SMOKE_RANGE * 20;
                                                pvd.Ring2RadiusA = 0;
                                            }
                                        }
                                        _ = pvd.smokeRange.SetBinding(ShadowRing.PositionProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                                        _ = pvd.smokeRange.SetBinding(ShadowRing.RadiusProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ShadowRadiusAProperty) });
                                        _ = pvd.smokeRange.SetBinding(ShadowRing.Radius1Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.Ring1RadiusAProperty) });
                                        _ = pvd.smokeRange.SetBinding(ShadowRing.Radius2Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.Ring2RadiusAProperty) });
                                        _ = pvd.smokeRange.SetBinding(ShadowRing.ElementEnabledProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ElementEnabledProperty) });
                                        _ = pvd.smokeRange.SetBinding(ShadowRing.StrokeWidthProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.StrokeWidthProperty) });

                                        _ = PVCanvas.Children.Add(pvd.smokeRange);
                                        Panel.SetZIndex(pvd.smokeRange, -5);
                                        break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    PVCanvas.Children.Remove(pvd.smokeRange);
                }

                // Heat rings for selected detector types whose first input is not smoke-only,
                // using HEAT_RANGE: 5.3 × 30 = 159 pixels on a single floor at zoom 1. A detection
                // type that is neither heat nor smoke-only therefore gets both a black smoke ring
                // and a red heat ring.
                if (theViewSettings.ShowHeatRange && pvd.Selected)
                {
                    PVCanvas.Children.Remove(pvd.heatRange);
                    if (pvd.heatRange != null)
                    {
                        BindingOperations.ClearAllBindings(pvd.heatRange);
                    }

                    switch (pvd.Device.DeviceType.Value)
                    {
                        case DeviceTypeSettings.DualDetector:
                        case DeviceTypeSettings.DualDetectorSounder:
                        case DeviceTypeSettings.DualDetectorSounderBeacon:
                            {
                                switch (((Input_Detector)pvd.Device.Inputs[0]).InputDetectionType.Value)
                                {
                                    case DetectionTypes.SmokeOnly:
                                        break;
                                    default:
                                        pvd.heatRange = new ShadowRing(Colors.Red);
                                        pvd.StrokeWidth = 1;
                                        pvd.heatRange.Visibility = Visibility.Visible;
                                        pvd.ElementEnabled = true;
                                        pvd.TheBorder.Background = Brushes.Transparent;

                                        if (SelectedFloor == MAX_FLOORS)
                                        {
                                            int pgflr = pvd.Device.PlanCoords.Floor;
                                            if ((pgflr >= 1) && (pgflr <= MAX_FLOORS))
                                            {
                                                pgflr--;
                                                if (Settings.FloorScale[pgflr] > 0)
                                                {
                                                    pvd.ShadowRadiusB = theRangeSettings.HEAT_RANGE * ((Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * Settings.BackgroundSetting[pgflr].ZoomFactor) / 2;
                                                    pvd.Ring1RadiusB = theRangeSettings.HEAT_RANGE * ((Settings.PixelScale[pgflr] / Settings.FloorScale[pgflr]) * Settings.BackgroundSetting[pgflr].ZoomFactor) / 2;
                                                    pvd.Ring2RadiusB = 0;
                                                }
                                                else
                                                {
                                                    pvd.ShadowRadiusB = theRangeSettings.HEAT_RANGE * 10.0;
                                                    pvd.Ring1RadiusB = theRangeSettings.HEAT_RANGE * 10.0;
                                                    pvd.Ring2RadiusB = 0;
                                                }
                                            }
                                            else
                                            {
                                                pvd.StrokeWidth = 0.5;
                                                pvd.ShadowRadiusB = theRangeSettings.HEAT_RANGE * 10.0;
                                                pvd.Ring1RadiusB = theRangeSettings.HEAT_RANGE * 10.0;
                                                pvd.Ring2RadiusB = 0;
                                            }
                                        }
                                        else if ((SelectedFloor >= 0) && (SelectedFloor < MAX_FLOORS))
                                        {
                                            if (Settings.FloorScale[SelectedFloor] > 0)
                                            {
                                                pvd.ShadowRadiusB = (theRangeSettings.HEAT_RANGE * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                                pvd.Ring1RadiusB = (theRangeSettings.HEAT_RANGE * ((Settings.PixelScale[SelectedFloor] / Settings.FloorScale[SelectedFloor]) * Settings.BackgroundSetting[SelectedFloor].ZoomFactor));
                                                pvd.Ring2RadiusB = 0;
                                            }
                                            else
                                            {
                                                pvd.ShadowRadiusB = theRangeSettings.HEAT_RANGE * 20;
                                                pvd.Ring1RadiusB = theRangeSettings.HEAT_RANGE * 20;
                                                pvd.Ring2RadiusB = 0;
                                            }
                                        }

                                        _ = pvd.heatRange.SetBinding(ShadowRing.PositionProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.AnchorPointProperty) });
                                        _ = pvd.heatRange.SetBinding(ShadowRing.RadiusProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ShadowRadiusBProperty) });
                                        _ = pvd.heatRange.SetBinding(ShadowRing.Radius1Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.Ring1RadiusBProperty) });
                                        _ = pvd.heatRange.SetBinding(ShadowRing.Radius2Property, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.Ring2RadiusBProperty) });
                                        _ = pvd.heatRange.SetBinding(ShadowRing.ElementEnabledProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.ElementEnabledProperty) });
                                        _ = pvd.heatRange.SetBinding(ShadowRing.StrokeWidthProperty, new Binding() { Source = pvd, Path = new PropertyPath(TELLERAPlanViewDeviceNew.StrokeWidthProperty) });

                                        _ = PVCanvas.Children.Add(pvd.heatRange);
                                        Panel.SetZIndex(pvd.heatRange, -5);
                                        break;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    PVCanvas.Children.Remove(pvd.heatRange);
                }
            }
            // Removing and re-adding puts the view last among the canvas children.
            PVCanvas.Children.Remove(pvd);
            _ = PVCanvas.Children.Add(pvd);
            return (pvd);
        }

        private void TheProject_onChangeEvent()
        {
        }

        /// <summary>
        /// Answers the configuration at once and queues the real work on the Dispatcher, so the
        /// view is built on the UI thread after the current call finishes.
        /// </summary>
        private TELLERAError TheProject_onDeviceAdded_invoke(TELLERABasicDevice Device)
        {
            _ = Dispatcher.BeginInvoke(new Configuration.DeviceAddedDelegate(TheProject_onDeviceAdded), Device);
            return (ResultCode.ERROR_OK);
        }

        private TELLERAError TheProject_onDeviceAdded(TELLERABasicDevice Device)
        {
            // A device with neither a position nor a floor stays on its own floor if that is
            // visible, otherwise moves to the first visible page.
            if ((Device.PlanCoords.PointInitialized == false) && (Device.PlanCoords.FloorInitialised == false))
            {
                Device.PlanCoords.Floor = DetermineCurrentPage(Device.PlanCoords.Floor);
            }

            AddNewDevice(Device);
            return (new TELLERAError(ResultCode.ERROR_OK));
        }

        /// <summary>
        /// After the editor replaces a device object, the first view showing the old object by
        /// reference is pointed at the new one and links are redrawn.
        /// </summary>
        public void DeviceEditorUpdatedCallback(TELLERABasicDevice OldDevice, TELLERABasicDevice NewDevice)
        {

            foreach (TELLERAPlanViewDeviceNew TheDevice in Devices)
            {
                if (TheDevice.Device == OldDevice)
                {
                    TheDevice.Device = NewDevice;
                    break;
                }
            }
            RefreshLinks();
        }

        /// <summary>
        /// Relinks only views whose device has a parent, at once rather than through the
        /// Dispatcher; parentless views keep their current extras.
        /// </summary>
        public void RefreshLinks()
        {
            if (_PlanViewDevices != null)
            {
                foreach (TELLERAPlanViewDeviceNew TheDevice in _PlanViewDevices)
                {
                    if (TheDevice.Device.GetParentDevice() != null)
                    {
                        LinkPVD(TheDevice, _PlanViewConfig.ViewSettings);
                    }
                }
            }

        }



        /// <summary>
        /// Creates one view for a newly added device if it passes the filter and its floor's bit is
        /// in VisiblePages, the page mask, not the device mask that UpdateDeviceList uses.
        /// </summary>
        private void AddNewDevice(TELLERABasicDevice Device)
        {
            // Place the device view
            if (Device.PlanCoords.FloorInitialised == false)
            {
                // A device without a floor goes to the current floor, or to the first visible page
                // in the four-quadrant view.
                Device.PlanCoords.Floor = (SelectedFloor < MAX_FLOORS) ? SelectedFloor + 1 : DetermineCurrentPage(FLOOR_1);
            }

            if ((DeviceFilterConstructor.FilterFunction(Device)) &&
                (((VisiblePages & PageMask(Device.PlanCoords.Floor)) != 0)))
            {
                if (Devices != null)
                {
                    // Skips a device that already has a view.
                    if (!Devices.Any(pvd => pvd.Device == Device))
                    {
                        TELLERAPlanViewDeviceNew PVD = TELLERAPlanViewDeviceNew.CreateFromDevice(this, PVCanvas, Device, PlanDevice_OnOpen, PlanDevice_OnSelect, PlanDevice_OnEnter, PlanDevice_OnExit, _PlanViewConfig.ViewSettings, RefreshLinks, TheConfigType);
                        // Placed before being added to the list, so its own view is not counted
                        // when FindFreeLocationForDevice looks for a free spot.
                        PositionDevice(PVD);
                        _PlanViewDevices.Add(PVD);
                        PVD.ViewSettings.CanMoveDevice = Settings.CanMoveDevices;
                        // LinkPVD ends by adding the view to the canvas.
                        LinkPVD(PVD, _PlanViewConfig.ViewSettings);
                    }
                }
            }
        }

        /// <summary>
        /// Removes one device's view with all its extras, as UpdateDeviceList does for every view;
        /// a device without a view is ignored.
        /// </summary>
        private TELLERAError TheProject_onDeviceRemoved(TELLERABasicDevice Device)
        {
            TELLERAPlanViewDeviceNew device = GetPVDFromDevice(Device);
            if (device != null)
            {
                if (device.connect != null)
                {
                    BindingOperations.ClearAllBindings(device.connect);
                }
                PVCanvas.Children.Remove(device.beaconRange);
                PVCanvas.Children.Remove(device.wallbeaconRange);
                PVCanvas.Children.Remove(device.sounderRange);
                PVCanvas.Children.Remove(device.smokeRange);
                PVCanvas.Children.Remove(device.heatRange);
                PVCanvas.Children.Remove(device.connect);
                PVCanvas.Children.Remove(device.db_view);
                PVCanvas.Children.Remove(device.PathViewer);

                if (TELLERA_UI_PathView.PathLossWidget != null)
                {
                    TELLERA_UI_PathView.PathLossWidget.CloseRequest();
                }

                _PlanViewDevices.Remove(device);
                PVCanvas.Children.Remove(device);
                device.Dispose();
            }
            return (new TELLERAError(ResultCode.ERROR_OK));
        }

        /// <summary>
        /// First view whose device IsEqualTo Dev, or null when none matches or the list is empty.
        /// </summary>
        private TELLERAPlanViewDeviceNew GetPVDFromDevice(TELLERABasicDevice Dev)
        {
            if (_PlanViewDevices.Count() > 0)
            {
                List<TELLERAPlanViewDeviceNew> temp = _PlanViewDevices.Where(PlanViewDevice => PlanViewDevice.Device.IsEqualTo(Dev)).ToList();
                if (temp.Count > 0)
                {
                    return temp[0];
                }
            }
            return null;
        }

        /// <summary>
        /// Deletes the selected devices, never a CIE: a single one is deleted straight away with
        /// DeleteDevice's second argument true, several only after the user answers Yes, and none
        /// does nothing.
        /// </summary>
        private TELLERAError TheProject_onDeleteSelectedDevicesRequested()
        {
            TELLERAPlanViewDeviceNew[] SelectedItems = Devices.Where(dev => (dev.Selected) && (!(dev.Device is CIE))).ToArray();
            if (SelectedItems.Count() == 1)
            {
                _ = _PlanViewConfig.DeleteDevice(SelectedItems[0].Device, true, false);
            }
            else if (SelectedItems.Count() > 0)
            {
                if (Form1.TheForm1.GetUserResponse(Properties.Resources.DeleteDevicesConfirmation, Properties.Resources.MessageBox_Confirmation, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    foreach (TELLERAPlanViewDeviceNew dev in SelectedItems)
                    {
                        _ = _PlanViewConfig.DeleteDevice(dev.Device, false, false);
                    }
                }
            }
            return (new TELLERAError(ResultCode.ERROR_OK));
        }

        /// <summary>
        /// Hides the legend, then opens the CIE editor for a CIE and the device editor for any
        /// other device.
        /// </summary>
        private void PlanDevice_OnOpen(TELLERAPlanViewDeviceNew ClickedDevice)
        {
            Form1.TheForm1.HideLegendText();
            if (ClickedDevice.Device is CIE)
            {
                _PlanViewConfig.ViewAndEditCIE((CIE)ClickedDevice.Device);
            }
            else
            {
                _PlanViewConfig.ViewAndEditDevice(ClickedDevice.Device);
            }
        }

        private void PlanDevice_OnSelect(TELLERAPlanViewDeviceNew ClickedDevice)
        {
            // Without Ctrl a click selects only this view; with either Ctrl key held it toggles
            // this view and keeps the others. The queued UpdateView then redraws rings for the new
            // selection.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                ClearAllSelectedDevices();
                ClickedDevice.Selected = true;
                UpdateView();
            }
            else
            {
                ClickedDevice.Selected = !ClickedDevice.Selected;
                UpdateView();
            }
        }

        /// <summary>
        /// Starts the 1.5 s hover timer. Enter and exit must alternate: each enter adds an Elapsed
        /// handler to the static timer that only the matching exit removes.
        /// </summary>
        public void PlanDevice_OnEnter(TELLERAPlanViewDeviceNew MouseDevice)
        {
            _MouseDevice = MouseDevice;
            ToolTipTimer.Elapsed += ToolTipTimer_Elapsed;
            ToolTipTimer.Interval = 1500;    // 1500 ms = 1.5 second
            ToolTipTimer.Enabled = true;
        }

        /// <summary>
        /// Stops the timer, removes the handler and closes any open popup.
        /// </summary>
        public void PlanDevice_OnExit(TELLERAPlanViewDeviceNew MouseDevice)
        {
            _MouseDevice = MouseDevice;
            ToolTipTimer.Enabled = false;
            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;
            if (Form1.HelpPopup != null)
            {
                Form1.HelpPopup.IsOpen = false;
            }

        }

        /// <summary>
        /// Runs on a thread-pool thread; the timer is disabled so the popup shows once per hover.
        /// Status monitor mode shows a fault popup if the device has a fault status, signal monitor
        /// mode a signal popup if it has a signal status, and otherwise an info popup is shown.
        /// </summary>
        private void ToolTipTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            ToolTipTimer.Enabled = false;
            if (_MouseDevice != null)
            {

                if (_PlanViewConfig.ViewSettings.ShowStatusMonitor)
                {
                    // The lambdas read the static _MouseDevice when they run on the UI thread,
                    // which can be a later hover than the one that started the timer.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_MouseDevice.Device.FaultStatus != null)
                            _UpdatePopup(_MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Fault, TheConfigType);
                    }));
                }
                else if (_PlanViewConfig.ViewSettings.ShowSignalMonitor)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (_MouseDevice.Device.SignalStatus != null)
                            _UpdatePopup(_MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Signal, TheConfigType);
                    }));
                }
                else
                {
                    // Here the current _MouseDevice is passed as an argument when the call is
                    // queued.
                    _ = Dispatcher.BeginInvoke(new UpdatePopupDelegate(_UpdatePopup), _MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Info, TheConfigType);
                }
            }
        }

        /// <summary>
        /// Clears selection without queuing a redraw; PlanDevice_OnSelect queues its own
        /// afterwards.
        /// </summary>
        public void ClearAllSelectedDevices()
        {
            foreach (TELLERAPlanViewDeviceNew TheDevice in Devices)
            {
                TheDevice.Selected = false;
            }
        }

        /// <summary>
        /// Selects the first view showing this device object; no redraw is queued.
        /// </summary>
        public void SetSelection(TELLERABasicDevice SetDevice)
        {
            foreach (TELLERAPlanViewDeviceNew TheDevice in Devices)
            {
                if (TheDevice.Device == SetDevice)
                {
                    TheDevice.Selected = true;
                    break;
                }
            }
        }

        public delegate void RefreshLinksDelegate();

        private void PositionFloorBar()
        {



        }

        /// <summary>
        /// Four-floor view: the floor (1 to 4) of the quadrant holding a quarter-size canvas point,
        /// with the point turned into full-size floor coordinates. Example: with ActualWidth 1200
        /// and ActualHeight 800, (700, 100) lies in the top-right quadrant. That is floor 2, stored
        /// as ((700 - 600) * 2, 100 * 2) = (200, 200). PositionDevice maps it back with
        /// (1200 + 200) / 2 = 700 and 200 / 2 = 100.
        /// </summary>
        private int QuadrantFloor(ref Point pos)
        {
            int floor = FLOOR_1;
            // A point exactly on the middle line counts as the right or lower quadrant, since the
            // tests use >=.
            if (pos.X >= (ActualWidth / 2))
            {
                pos.X = pos.X - (ActualWidth / 2);
                floor += 1;
            }
            if (pos.Y >= (ActualHeight / 2))
            {
                pos.Y = pos.Y - (ActualHeight / 2);
                floor += 2;
            }
            pos.X = (pos.X * 2) + ADJUST_X_POSITION;
            pos.Y = (pos.Y * 2) + ADJUST_Y_POSITION;
            return floor;
        }

        /// <summary>
        /// Returns oldpage if its bit is visible, otherwise the first visible page from 1 to 4, or
        /// 1 when none is. Example: VisiblePages 0b1100 and oldpage 1 give 3. Page 5 is returned as
        /// 5 when any page is visible; a page outside 1 to 5 throws in PageMask.
        /// </summary>
        public int DetermineCurrentPage(int oldpage)
        {
            if ((VisiblePages & PageMask(oldpage)) != 0)
            {
                return (oldpage);
            }
            else
            {
                for (int page = 1; page <= MAX_FLOORS; page++)
                {
                    if ((VisiblePages & PageMask(page)) != 0)
                    {
                        return (page);
                    }
                }
            }
            return (1);
        }


        /// <summary>
        /// Parents are placed before children so a child's free-location search starts from its
        /// parent's final position; nothing is placed before the first layout.
        /// </summary>
        private void PositionDevices()
        {

            Size rendersize = RenderSize;
            if (rendersize.Height == 0 || rendersize.Width == 0)
            {
                return;
            }

            foreach (TELLERAPlanViewDeviceNew TheDeviceViewer in _PlanViewDevices)
            {
                if (TheDeviceViewer.Device.IsAParentDeviceType)
                    PositionDevice(TheDeviceViewer);
            }
            foreach (TELLERAPlanViewDeviceNew TheDeviceViewer in _PlanViewDevices)
            {
                if (!TheDeviceViewer.Device.IsAParentDeviceType)
                    PositionDevice(TheDeviceViewer);
            }
        }

        /// <summary>
        /// Reads the device's position back from the saved configuration file; false when there is
        /// no file name, no file, or the load throws.
        /// </summary>
        private bool ReloadDevicePosition(TELLERABasicDevice theDevice)
        {
            if (_PlanViewConfig.ConfigFilename != null && File.Exists(_PlanViewConfig.FilePath + "\\" + _PlanViewConfig.ConfigFilename))
            {
                try
                {
                    return (_PlanViewConfig.LoadDevicePosition(_PlanViewConfig.FilePath + "\\" + _PlanViewConfig.ConfigFilename, theDevice));

                }
                catch (Exception)
                {

                }
            }
            return (false);
        }

        /// <summary>
        /// Gives a device view its canvas position. A device without a stored point first gets a
        /// free spot near its parent's view, or near the centre of the view, and keeps it in
        /// PlanCoords; the point is then mapped into its quadrant in the four-quadrant view or used
        /// as it is on a single floor.
        /// </summary>
        private void PositionDevice(TELLERAPlanViewDeviceNew dev)
        {
            TELLERAPlanViewDeviceNew ParentDeviceViewer = GetPVDFromDevice(dev.Device.GetParentDevice());



            Point ActualPoint;

            if (!dev.Device.PlanCoords.PointInitialized)
            {
                ActualPoint = new Point(0, 0);
                Point ParentLocation;
                // The device's desired size stands in for the parent size when there is no parent;
                // with a parent the area around it is taken as 100 × 100.
                Size ParentSize = dev.DesiredSize;
                Size DeviceSize = dev.DesiredSize;
                if (ParentDeviceViewer != null)
                {
                    ParentLocation = ParentDeviceViewer.Location;
                    ParentSize.Width = 100;
                    ParentSize.Height = 100;
                }
                else
                {
                    // Centre of the render area, e.g. 1000 × 800 with a 0 × 0 desired size gives
                    // (500, 400); a result of (0, 0) leaves the device unplaced.
                    ParentLocation = new Point((RenderSize.Width - ParentSize.Width) / 2, ((RenderSize.Height - ParentSize.Height) / 2));
                    if ((ParentLocation.X == 0) && (ParentLocation.Y == 0))
                        return;
                }

                Size MaxSize = new((int)RenderSize.Width, (int)RenderSize.Height);
                ActualPoint = FindFreeLocationForDevice(ParentLocation, ParentSize, DeviceSize, MaxSize);
                // A zero X or Y is treated as no spot found; PointInitialized stays false so
                // placement is tried again next time.
                if ((ActualPoint.X == 0) || (ActualPoint.Y == 0))
                {
                    dev.Device.PlanCoords.PointInitialized = false;
                    return;
                }
                ActualPoint.Offset(bgImageoffsetX, bgImageoffsetY);
                dev.Device.PlanCoords.Xposition = ActualPoint.X;
                dev.Device.PlanCoords.Yposition = ActualPoint.Y;

                dev.Device.PlanCoords.PointInitialized = true;
            }

            // Four-floor view: a floor's full-size coordinates are halved and shifted into its
            // quadrant. Floor 1 is top-left, 2 top-right, 3 bottom-left and 4 bottom-right. This
            // is the inverse of the quadrant conversion in TELLERAWorkArea_Drop, and the two must
            // stay in step. A device whose Floor is outside 1 to 4 keeps its current canvas
            // position.
            if (SelectedFloor == MAX_FLOORS)
            {
                // Example with ActualWidth 1200 and ActualHeight 800: a floor 4 device at (200,
                // 100) goes to ((1200 + 200) / 2, (800 + 100) / 2) = (700, 450).
                double pltx = dev.Device.PlanCoords.Xposition;
                double plty = dev.Device.PlanCoords.Yposition;

                switch (dev.Device.PlanCoords.Floor)
                {
                    case 1:

                        Canvas.SetLeft(dev, (pltx - ADJUST_X_POSITION) / 2);
                        Canvas.SetTop(dev, (plty - ADJUST_Y_POSITION) / 2);
                        break;
                    case 2:

                        Canvas.SetLeft(dev, (ActualWidth + pltx - ADJUST_X_POSITION) / 2);
                        Canvas.SetTop(dev, (plty - ADJUST_Y_POSITION) / 2);
                        break;
                    case 3:

                        Canvas.SetLeft(dev, (pltx - ADJUST_X_POSITION) / 2);
                        Canvas.SetTop(dev, (ActualHeight + plty - ADJUST_Y_POSITION) / 2);
                        break;
                    case 4:

                        Canvas.SetLeft(dev, (ActualWidth + pltx - ADJUST_X_POSITION) / 2);
                        Canvas.SetTop(dev, (ActualHeight + plty - ADJUST_Y_POSITION) / 2);
                        break;
                }
            }
            else if ((SelectedFloor >= 0) && (SelectedFloor < MAX_FLOORS))
            {
                double scale = Math.Max(Settings.FloorScale[SelectedFloor], 0.1);
                double pixelscale = Settings.PixelScale[SelectedFloor];
                double pltx = dev.Device.PlanCoords.Xposition;
                double plty = dev.Device.PlanCoords.Yposition;

                // On a single floor the stored point is the canvas point; zoom and pan come from
                // the PVCanvas transform.
                Canvas.SetLeft(dev, pltx);
                Canvas.SetTop(dev, plty);
                dev.Visibility = Visibility.Visible;
            }
        }


        /// <summary>
        /// Views currently shown on PVCanvas, one per visible device; null after Dispose.
        /// </summary>
        private List<TELLERAPlanViewDeviceNew> _PlanViewDevices;



        /// <summary>
        /// Rebuilds the views when the static device filter changes.
        /// </summary>
        public void DeviceFilterChanged()
        {
            UpdateDeviceList();
        }

        /// <summary>
        /// Searches rings around the centre of the parent area for a spot of about 96 × 96 that no
        /// view's Location box overlaps and that has non-negative coordinates. The first ring has
        /// radius 0, so it tries the parent's own top-left; each later ring grows by 1.5 times the
        /// parent size, trying angles 10 degrees apart.
        /// </summary>
        public Point FindFreeLocationForDevice(Point ParentLocation, Size ParentSize, Size DeviceSize, Size WorkAreaSize)
        {
            Point StartPoint = new(ParentLocation.X + (ParentSize.Width / 2), ParentLocation.Y + (ParentSize.Height / 2));
            int ActualPointX = 0;
            int ActualPointY = 0;
            bool FoundFreePoint = false;

            int I = 0;
            int J = 0;
            int dx;
            int dy;
            // Ring step of 1.5 × parent size, or 1.5 × 96 = 144 when the parent size is 0.
            dx = (int)(ParentSize.Width * 1.5);
            dy = (int)(ParentSize.Height * 1.5);
            int Width = 0;
            int Height = 0;
            double ExpectedWidth = 96;
            double ExpectedHeight = 96;
            if (dx == 0)
            {
                dx = (int)(ExpectedWidth * 1.5);
            }
            if (dy == 0)
            {
                dy = (int)(ExpectedHeight * 1.5);
            }

            double Angle;
            double TotalAngle = 0;

            int Loop = 0;
            while (!FoundFreePoint)
            {
                for (Angle = TotalAngle; Angle < 360; Angle = Angle + 10)
                {
                    FoundFreePoint = true;
                    // Sine drives X and cosine Y, so angle 0 points straight down the canvas.
                    // Example: a parent at (100, 100) sized 100 × 100 gives start (150, 150) and
                    // step 150; on the second ring angle 0 gives I = 0, J = 150 and candidate
                    // (100, 250), directly below the parent.
                    I = (int)(Math.Sin(Angle * (Math.PI / 180.0)) * Width);
                    J = (int)(Math.Cos(Angle * (Math.PI / 180.0)) * Height);

                    ActualPointX = (int)(StartPoint.X + I) - (int)(ParentSize.Width / 2);
                    ActualPointY = (int)(StartPoint.Y + J) - (int)(ParentSize.Height / 2);

                    // Occupied when the candidate's left or right edge lies within a view's
                    // 96-pixel box horizontally and its top or bottom edge does vertically.
                    FoundFreePoint = !Devices.Any(Device =>
                        (((ActualPointX >= Device.Location.X) && (ActualPointX <= Device.Location.X + ExpectedWidth))
                            || (((ActualPointX + ExpectedWidth) >= Device.Location.X) && ((ActualPointX + ExpectedWidth) <= Device.Location.X + ExpectedWidth)))
                        && (((ActualPointY >= Device.Location.Y) && (ActualPointY <= Device.Location.Y + ExpectedHeight))
                            || (((ActualPointY + ExpectedHeight) >= Device.Location.Y) && ((ActualPointY + ExpectedHeight) <= Device.Location.Y + ExpectedHeight))));

                    if (FoundFreePoint && (ActualPointX >= 0) && (ActualPointY >= 0))
                    {
                        break;
                    }
                }
                // From the third ring on, the starting angle moves by 10 degrees per ring, so
                // successive rings try shifted angles.
                Loop++;
                if (Loop > 1)
                {
                    TotalAngle = TotalAngle + 10;
                }
                Width = Width + dx;
                Height = Height + dy;
            }
            return (new Point(ActualPointX, ActualPointY));
        }

        #region Background image / canvas handling

        /// <summary>
        /// Wheel zoom on a single floor. With the background locked it zooms the device canvas,
        /// keeping ZoomFactor within 0.5 to 3; unlocked it zooms only the background relative to
        /// the devices, keeping that zoom at or above 0. Both keep the middle of the plan area
        /// fixed.
        /// </summary>
        private void TheViewCanvas_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            bool Update = false;
            Point position = Mouse.GetPosition(PlanViewArea);
            if (Settings.BackGroundLocked == true)
            {
                if ((SelectedFloor < MAX_FLOORS) && (Settings.ZoomFactor[SelectedFloor] + (e.Delta / MouseWheelScaler) >= 0.5) && (Settings.ZoomFactor[SelectedFloor] + (e.Delta / MouseWheelScaler) <= 3))
                {
                    // Zoom centre: half the larger of the desired and actual width, and half the
                    // desired height.
                    double TargAdjustH = PlanViewArea.DesiredSize.Width > PlanViewArea.ActualWidth ? PlanViewArea.DesiredSize.Width / 2.0 : PlanViewArea.ActualWidth / 2.0;
                    double TargAdjustV = PlanViewArea.DesiredSize.Height / 2.0;

                    // The offset is shifted to the centre, unscaled, rescaled and shifted back,
                    // offset' = (offset - c) / z × z' + c; e.g. offset 0, centre 400, zoom 1 and
                    // one notch (1.06) give -400 × 1.06 + 400 = -24.
                    Settings.XOffset[SelectedFloor] -= TargAdjustH;
                    Settings.YOffset[SelectedFloor] -= TargAdjustV;

                    Settings.XOffset[SelectedFloor] /= Settings.ZoomFactor[SelectedFloor];
                    Settings.YOffset[SelectedFloor] /= Settings.ZoomFactor[SelectedFloor];

                    Settings.ZoomFactor[SelectedFloor] += (e.Delta / MouseWheelScaler);

                    Settings.XOffset[SelectedFloor] *= Settings.ZoomFactor[SelectedFloor];
                    Settings.YOffset[SelectedFloor] *= Settings.ZoomFactor[SelectedFloor];

                    Settings.XOffset[SelectedFloor] += TargAdjustH;
                    Settings.YOffset[SelectedFloor] += TargAdjustV;
                    Update = true;
                    RescaleWorkArea(false);
                }
            }
            else
            {
                // Unlocked: the background is zoomed instead, and the step must leave its zoom at
                // 0 or above.
                if ((SelectedFloor < MAX_FLOORS) && (Settings.BackgroundSetting[SelectedFloor].ZoomFactor + (e.Delta / MouseWheelScaler) >= 0.0))
                {
                    double TargAdjustH = PlanViewArea.DesiredSize.Width > PlanViewArea.ActualWidth ? PlanViewArea.DesiredSize.Width / 2.0 : PlanViewArea.ActualWidth / 2.0;
                    double TargAdjustV = PlanViewArea.DesiredSize.Height / 2.0;

                    // The centre is divided by the device zoom so it is in the same unscaled units
                    // as the background offset.
                    TargAdjustH /= Settings.ZoomFactor[SelectedFloor];
                    TargAdjustV /= Settings.ZoomFactor[SelectedFloor];

                    double mBG_XOffset = 0;
                    double mBG_YOffset = 0;

                    mBG_XOffset -= TargAdjustH;
                    mBG_YOffset -= TargAdjustV;

                    mBG_XOffset += Settings.BackgroundSetting[SelectedFloor].BG_XOffset;
                    mBG_YOffset += Settings.BackgroundSetting[SelectedFloor].BG_YOffset;

                    mBG_XOffset /= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                    mBG_YOffset /= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;

                    Settings.BackgroundSetting[SelectedFloor].ZoomFactor += (e.Delta / MouseWheelScaler);
                    // Setting BackgroundZoom also updates bound path viewers and redraws rings if
                    // any are on.
                    BackgroundZoom = Settings.BackgroundSetting[SelectedFloor].ZoomFactor;

                    mBG_XOffset *= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                    mBG_YOffset *= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;

                    mBG_XOffset += TargAdjustH;
                    mBG_YOffset += TargAdjustV;

                    Settings.BackgroundSetting[SelectedFloor].BG_XOffset = mBG_XOffset;
                    Settings.BackgroundSetting[SelectedFloor].BG_YOffset = mBG_YOffset;
                    RescaleWorkArea(true);
                    Update = true;

                }
            }
        }

        /// <summary>
        /// Touch pinch and pan: the scale component with the larger magnitude is used, the
        /// translation is applied as a pan first, and the zoom then works as in the wheel handler
        /// but multiplies by the delta instead of adding a step.
        /// </summary>
        private void ViewArea_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
            bool Update = false;
            Point position = Mouse.GetPosition(PlanViewArea);
            double delta = e.DeltaManipulation.Scale.X;
            if (Math.Abs(e.DeltaManipulation.Scale.Y) > Math.Abs(delta))
            {
                delta = e.DeltaManipulation.Scale.Y;
            }
            HandleAreaDrag((int)e.DeltaManipulation.Translation.X, (int)e.DeltaManipulation.Translation.Y);
            if (Settings.BackGroundLocked == true)
            {
                // The device zoom must stay within 0.5 to 3 after multiplying: 1.2 × 1.1 = 1.32
                // passes, while 2.9 × 1.1 = 3.19 is refused.
                if ((SelectedFloor < MAX_FLOORS) && (Settings.ZoomFactor[SelectedFloor] * delta >= 0.5) && (Settings.ZoomFactor[SelectedFloor] * delta <= 3))
                {
                    double TargAdjustH = PlanViewArea.DesiredSize.Width > PlanViewArea.ActualWidth ? PlanViewArea.DesiredSize.Width / 2 : PlanViewArea.ActualWidth / 2;
                    double TargAdjustV = PlanViewArea.DesiredSize.Height / 2;

                    Settings.XOffset[SelectedFloor] -= TargAdjustH;
                    Settings.YOffset[SelectedFloor] -= TargAdjustV;

                    Settings.XOffset[SelectedFloor] /= Settings.ZoomFactor[SelectedFloor];
                    Settings.YOffset[SelectedFloor] /= Settings.ZoomFactor[SelectedFloor];

                    Settings.ZoomFactor[SelectedFloor] *= delta;

                    Settings.XOffset[SelectedFloor] *= Settings.ZoomFactor[SelectedFloor];
                    Settings.YOffset[SelectedFloor] *= Settings.ZoomFactor[SelectedFloor];

                    Settings.XOffset[SelectedFloor] += TargAdjustH;
                    Settings.YOffset[SelectedFloor] += TargAdjustV;
                    RescaleWorkArea(false);
                    Update = true;
                }
            }
            else
            {
                if ((SelectedFloor < MAX_FLOORS) && (Settings.BackgroundSetting[SelectedFloor].ZoomFactor * delta >= 0.0))
                {

                    double TargAdjustH = PlanViewArea.DesiredSize.Width > PlanViewArea.ActualWidth ? PlanViewArea.DesiredSize.Width / 2 : PlanViewArea.ActualWidth / 2;
                    double TargAdjustV = PlanViewArea.DesiredSize.Height / 2;

                    TargAdjustH /= Settings.ZoomFactor[SelectedFloor];
                    TargAdjustV /= Settings.ZoomFactor[SelectedFloor];

                    double mBG_XOffset = 0;
                    double mBG_YOffset = 0;

                    mBG_XOffset -= TargAdjustH;
                    mBG_YOffset -= TargAdjustV;

                    mBG_XOffset += Settings.BackgroundSetting[SelectedFloor].BG_XOffset;
                    mBG_YOffset += Settings.BackgroundSetting[SelectedFloor].BG_YOffset;

                    mBG_XOffset /= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                    mBG_YOffset /= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;

                    Settings.BackgroundSetting[SelectedFloor].ZoomFactor *= delta;

                    mBG_XOffset *= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                    mBG_YOffset *= Settings.BackgroundSetting[SelectedFloor].ZoomFactor;

                    mBG_XOffset += TargAdjustH;
                    mBG_YOffset += TargAdjustV;

                    Settings.BackgroundSetting[SelectedFloor].BG_XOffset = mBG_XOffset;
                    Settings.BackgroundSetting[SelectedFloor].BG_YOffset = mBG_YOffset;

                    Update = true;
                    RescaleWorkArea(true);
                }
            }

            // Marked handled so the manipulation does not route further.
            e.Handled = true;
        }

        private void ViewArea_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Manipulation positions are reported relative to this view.
            e.ManipulationContainer = this;
        }

        /// <summary>
        /// Applies the stored zoom and offsets as transforms. A single floor transforms the device
        /// and background canvases and re-places the scale bar; the four-quadrant view leaves the
        /// device canvas untransformed and instead shrinks each device view and each quadrant image
        /// to half its floor's zoom.
        /// </summary>
        public void RescaleWorkArea(bool BackgroundChanged)
        {
            if (SelectedFloor != MAX_FLOORS)
            {
                PVCanvas.RenderTransform = new MatrixTransform(Settings.ZoomFactor[SelectedFloor],
                                                                0,
                                                                0,
                                                                Settings.ZoomFactor[SelectedFloor],
                                                                Settings.XOffset[SelectedFloor],
                                                                Settings.YOffset[SelectedFloor]);

                BGCanvas.RenderTransform = new MatrixTransform(Settings.BackgroundSetting[SelectedFloor].ZoomFactor,
                                                                0,
                                                                0,
                                                                Settings.BackgroundSetting[SelectedFloor].ZoomFactor,
                                                                Settings.BackgroundSetting[SelectedFloor].BG_XOffset,
                                                                Settings.BackgroundSetting[SelectedFloor].BG_YOffset);

                // Without an image for this floor the scale bar is hidden.
                if (Settings.BackgroundImageNames == null || Settings.BackgroundImageNames[SelectedFloor] == null || Settings.BackgroundImageNames[SelectedFloor] == "")
                {
                    TheMapScale.Visibility = Visibility.Hidden;
                    ScaleBarSelector.TheButton.Selected = false;
                }

                if (TheMapScale.Visibility == Visibility.Visible)
                {
                    double scale = Settings.ZoomFactor[SelectedFloor] * Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                    TheMapScale.Margin = new Thickness(0, 0, 0, 0);
                    TheMapScale.RenderTransform = new MatrixTransform(scale,
                                                                            0,
                                                                            0,
                                                                            scale,
                                                                            ((ActualWidth - (TheMapScale.TheScaleSize.Width * scale)) / 2),
                                                                            Vadj - (TheMapScale.TheScaleSize.Height * scale));
                }

                if (_PlanViewDevices != null)
                {
                    foreach (TELLERAPlanViewDeviceNew device in _PlanViewDevices)
                    {
                        // Connector strokes thin out as the view zooms out but do not thicken when
                        // zoomed in: zoom 0.5 gives 0.5 and zoom 2 gives 1.
                        if (device.connect != null)
                            device.connect.StrokeScaleFactor = Math.Min(1, Settings.ZoomFactor[SelectedFloor]);
                    }
                }
            }
            else
            {
                PVCanvas.RenderTransform = new MatrixTransform(1,
                                                                0,
                                                                0,
                                                                1,
                                                                0,
                                                                0);
                if (_PlanViewDevices != null)
                {
                    foreach (TELLERAPlanViewDeviceNew device in _PlanViewDevices)
                    {

                        // Each view is scaled by half its floor's background zoom, at least 0.35:
                        // zoom 1 gives 0.5 and zoom 0.5 gives 0.35. The device's Floor must be 1
                        // to 4 here, since it indexes the per-floor arrays.
                        double scale = Math.Max(Settings.BackgroundSetting[device.Device.PlanCoords.Floor - 1].ZoomFactor / 2, 0.35);
                        MatrixTransform matrix = new(scale,
                                                            0,
                                                            0,
                                                            scale,
                                                            0,
                                                            0);
                        device.RenderTransform = matrix;
                        if (device.connect != null)
                            device.connect.StrokeScaleFactor = Math.Min(0.5, Settings.ZoomFactor[device.Device.PlanCoords.Floor - 1] / 2);
                    }
                }
                if (Settings.BackgroundSetting[0] != null)
                {
                    // Quadrant images take half the floor's zoom and half its offsets, so each
                    // floor looks like its single-floor view at half size.
                    BackgroundImage1.RenderTransform = new MatrixTransform(Settings.BackgroundSetting[0].ZoomFactor / 2,
                                                                    0,
                                                                    0,
                                                                    Settings.BackgroundSetting[0].ZoomFactor / 2,
                                                                    Settings.BackgroundSetting[0].BG_XOffset / 2,
                                                                    Settings.BackgroundSetting[0].BG_YOffset / 2);
                    BackgroundImage1.Visibility = Visibility.Visible;
                    PVCanvas.BringIntoView();
                }

                if (Settings.BackgroundSetting[1] != null)
                {
                    BackgroundImage2.RenderTransform = new MatrixTransform(Settings.BackgroundSetting[1].ZoomFactor / 2,
                                                                    0,
                                                                    0,
                                                                    Settings.BackgroundSetting[1].ZoomFactor / 2,
                                                                    Settings.BackgroundSetting[1].BG_XOffset / 2,
                                                                    Settings.BackgroundSetting[1].BG_YOffset / 2);
                    BackgroundImage2.Visibility = Visibility.Visible;
                }

                if (Settings.BackgroundSetting[2] != null)
                {
                    BackgroundImage3.RenderTransform = new MatrixTransform(Settings.BackgroundSetting[2].ZoomFactor / 2,
                                                                    0,
                                                                    0,
                                                                    Settings.BackgroundSetting[2].ZoomFactor / 2,
                                                                    Settings.BackgroundSetting[2].BG_XOffset / 2,
                                                                    Settings.BackgroundSetting[2].BG_YOffset / 2);
                    BackgroundImage3.Visibility = Visibility.Visible;
                }

                if (Settings.BackgroundSetting[3] != null)
                {
                    BackgroundImage4.RenderTransform = new MatrixTransform(Settings.BackgroundSetting[3].ZoomFactor / 2,
                                                                    0,
                                                                    0,
                                                                    Settings.BackgroundSetting[3].ZoomFactor / 2,
                                                                    Settings.BackgroundSetting[3].BG_XOffset / 2,
                                                                    Settings.BackgroundSetting[3].BG_YOffset / 2);
                    BackgroundImage4.Visibility = Visibility.Visible;
                }
            }
        }

        #endregion
        #region Software dragging handling
        /// <summary>
        /// Pans a single floor. Locked background: the device canvas offset moves by (X, Y) and
        /// both transforms are reapplied. Unlocked: only the background offset moves, shifting the
        /// image relative to the devices. The four-quadrant view ignores the drag.
        /// </summary>
        public override void HandleAreaDrag(int X, int Y)
        {
            if (SelectedFloor < MAX_FLOORS)
            {
                if (Settings.BackGroundLocked == true)
                {
                    Settings.XOffset[SelectedFloor] += X;
                    Settings.YOffset[SelectedFloor] += Y;
                    PVCanvas.RenderTransform = new MatrixTransform(Settings.ZoomFactor[SelectedFloor],
                                                                    0,
                                                                    0,
                                                                    Settings.ZoomFactor[SelectedFloor],
                                                                    Settings.XOffset[SelectedFloor],
                                                                    Settings.YOffset[SelectedFloor]);

                    BGCanvas.RenderTransform = new MatrixTransform(Settings.BackgroundSetting[SelectedFloor].ZoomFactor,
                                                                    0,
                                                                    0,
                                                                    Settings.BackgroundSetting[SelectedFloor].ZoomFactor,
                                                                    Settings.BackgroundSetting[SelectedFloor].BG_XOffset,
                                                                    Settings.BackgroundSetting[SelectedFloor].BG_YOffset);

                    if (TheMapScale.Visibility == Visibility.Visible)
                    {
                        double scale = Settings.ZoomFactor[SelectedFloor] * Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                        TheMapScale.Margin = new Thickness(0, 0, 0, 0);
                        TheMapScale.RenderTransform = new MatrixTransform(scale,
                                                                                0,
                                                                                0,
                                                                                scale,
                                                                                ((ActualWidth - (TheMapScale.TheScaleSize.Width * scale)) / 2),
                                                                                Vadj - (TheMapScale.TheScaleSize.Height * scale));
                    }
                }
                else
                {
                    Settings.BackgroundSetting[SelectedFloor].BG_XOffset += X;
                    Settings.BackgroundSetting[SelectedFloor].BG_YOffset += Y;

                    BGCanvas.RenderTransform = new MatrixTransform(Settings.BackgroundSetting[SelectedFloor].ZoomFactor,
                                                                    0,
                                                                    0,
                                                                    Settings.BackgroundSetting[SelectedFloor].ZoomFactor,
                                                                    Settings.BackgroundSetting[SelectedFloor].BG_XOffset,
                                                                    Settings.BackgroundSetting[SelectedFloor].BG_YOffset);

                    if (TheMapScale.Visibility == Visibility.Visible)
                    {
                        double scale = Settings.ZoomFactor[SelectedFloor] * Settings.BackgroundSetting[SelectedFloor].ZoomFactor;
                        TheMapScale.Margin = new Thickness(0, 0, 0, 0);
                        TheMapScale.RenderTransform = new MatrixTransform(scale,
                                                                                0,
                                                                                0,
                                                                                scale,
                                                                                ((ActualWidth - (TheMapScale.TheScaleSize.Width * scale)) / 2),
                                                                                Vadj - (TheMapScale.TheScaleSize.Height * scale));
                    }
                }
            }
        }

        /// <summary>
        /// Base-class entry points forward to the handlers above with no sender.
        /// </summary>
        public override void HandleMouseWheel(MouseWheelEventArgs e)
        {
            TheViewCanvas_MouseWheel(null, e);
        }

        public override void HandleManipulationDelta(ManipulationDeltaEventArgs e)
        {
            ViewArea_ManipulationDelta(null, e);
        }

        public override void HandleManipulationStarting(ManipulationStartingEventArgs e)
        {
            ViewArea_ManipulationStarting(null, e);
        }
        #endregion
        #region Button click event handlers
        /// <summary>
        /// Switches to floor 1 alone, then sets its highlight from the page mask and clears the
        /// four-quadrant button.
        /// </summary>
        private void Floor1Button_Click(object sender, RoutedEventArgs e)
        {
            TogglePageVisible(1);
            Floor1Selector.TheButton.Selected = ((_visiblePages & PageMask(1)) != 0);
            Floor5Selector.TheButton.Selected = false;
        }

        private void Floor2Button_Click(object sender, RoutedEventArgs e)
        {
            TogglePageVisible(2);
            Floor2Selector.TheButton.Selected = ((_visiblePages & PageMask(2)) != 0);
            Floor5Selector.TheButton.Selected = false;
        }

        private void Floor3Button_Click(object sender, RoutedEventArgs e)
        {
            TogglePageVisible(3);
            Floor3Selector.TheButton.Selected = ((_visiblePages & PageMask(3)) != 0);
            Floor5Selector.TheButton.Selected = false;
        }

        private void Floor4Button_Click(object sender, RoutedEventArgs e)
        {
            TogglePageVisible(4);
            Floor4Selector.TheButton.Selected = ((_visiblePages & PageMask(4)) != 0);
            Floor5Selector.TheButton.Selected = false;
        }

        /// <summary>
        /// Opens the four-quadrant view; the single-floor buttons are cleared and the scale bar,
        /// which needs one floor, is hidden.
        /// </summary>
        private void Floor5Button_Click(object sender, RoutedEventArgs e)
        {
            TogglePageVisible(5);
            Floor5Selector.TheButton.Selected = ((_visiblePages & PageMask(5)) != 0);



            Floor1Selector.TheButton.Selected = false;
            Floor2Selector.TheButton.Selected = false;
            Floor3Selector.TheButton.Selected = false;
            Floor4Selector.TheButton.Selected = false;

            TheMapScale.Visibility = Visibility.Hidden;
            ScaleBarSelector.TheButton.Selected = false;
        }

        /// <summary>
        /// Shows or hides floor 1's devices and sets the button from the new device mask.
        /// </summary>
        private void Device1Button_Click(object sender, RoutedEventArgs e)
        {
            ToggleDeviceVisible(1);
            Device1Selector.TheButton.Selected = ((_visibleDevices & PageMask(1)) != 0);
        }

        private void Device2Button_Click(object sender, RoutedEventArgs e)
        {
            ToggleDeviceVisible(2);
            Device2Selector.TheButton.Selected = ((_visibleDevices & PageMask(2)) != 0);
        }

        private void Device3Button_Click(object sender, RoutedEventArgs e)
        {
            ToggleDeviceVisible(3);
            Device3Selector.TheButton.Selected = ((_visibleDevices & PageMask(3)) != 0);
        }

        private void Device4Button_Click(object sender, RoutedEventArgs e)
        {
            ToggleDeviceVisible(4);
            Device4Selector.TheButton.Selected = ((_visibleDevices & PageMask(4)) != 0);
        }
        /// <summary>
        /// Raises the image import menu event.
        /// </summary>
        private void Device5Button_Click(object sender, RoutedEventArgs e)
        {
            Form1.TheForm1.ProcessEvent(MenuStructure.MenuEvents.ImportGraphicsImage);
        }

        /// <summary>
        /// Flips link visibility for all current views; the new value also applies to views built
        /// later. The button is cleared again, so it acts as a push button.
        /// </summary>
        private void Device6Button_Click(object sender, RoutedEventArgs e)
        {
            if (_ShowAllLinks == true)
            {
                _ShowAllLinks = false;

                foreach (TELLERAPlanViewDeviceNew device in Devices)
                {
                    device.LinkEnabled = false;
                }
            }
            else
            {
                _ShowAllLinks = true;
                foreach (TELLERAPlanViewDeviceNew device in Devices)
                {
                    device.LinkEnabled = true;
                }
            }
            Device6Selector.TheButton.Selected = false;
        }

        /// <summary>
        /// Locking the background makes wheel, pinch and drag move the device layer; unlocked they
        /// move only the background image.
        /// </summary>
        private void BGLockButton_Click(object sender, RoutedEventArgs e)
        {
            Settings.BackGroundLocked = !Settings.BackGroundLocked;
            DrawBackGroundLockButton();
        }

        private void DrawBackGroundLockButton()
        {
            if (Settings.BackGroundLocked == true)
            {
                ImagesLocked.ImageSource = @"pack://application:,,,/graphics\Misc Icons\padlock_closed_black.png";
                ImagesLocked.Text = Properties.Resources.PlanView_Locked;

                MyToolTip(ImagesLocked, Properties.Resources.PlanViewLockedImagesToolTip_Locked);
            }
            else
            {
                ImagesLocked.ImageSource = @"pack://application:,,,/graphics\Misc Icons\padlock_open_black.png";
                ImagesLocked.Text = Properties.Resources.PlanView_UnLocked;
                MyToolTip(ImagesLocked, Properties.Resources.PlanViewLockedImagesToolTip_Unlocked);
            }
        }
        /// <summary>
        /// Toggles whether devices can be dragged and pushes the new value to each view.
        /// </summary>
        private void DevicesLockButton_Click(object sender, RoutedEventArgs e)
        {
            Settings.CanMoveDevices = !Settings.CanMoveDevices;
            DrawDevicesLockButton();
        }

        private void DrawDevicesLockButton()
        {
            if (_PlanViewDevices != null)
            {
                foreach (TELLERAPlanViewDeviceNew device in _PlanViewDevices)
                {
                    device.ViewSettings.CanMoveDevice = Settings.CanMoveDevices;
                }
            }

            // An open padlock means devices can be moved.
            if (Settings.CanMoveDevices == true)
            {
                DevicesLocked.ImageSource = @"pack://application:,,,/graphics\Misc Icons\padlock_open_black.png";
                DevicesLocked.Text = Properties.Resources.PlanViewDevices_UnLock;
                MyToolTip(DevicesLocked, Properties.Resources.PlanViewLockedDeviceToolTip_Unlocked);
            }
            else
            {
                DevicesLocked.ImageSource = @"pack://application:,,,/graphics\Misc Icons\padlock_closed_black.png";
                DevicesLocked.Text = Properties.Resources.PlanViewDevices_Lock;
                MyToolTip(DevicesLocked, Properties.Resources.PlanViewLockedDeviceToolTip_Locked);
            }
        }

        private void Floor1Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 1);
        }

        private void Floor2Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 2);
        }

        private void Floor3Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 3);
        }

        private void Floor4Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 4);
        }
        /// <summary>
        /// The four-quadrant button drops onto the current floor, or onto the first visible page in
        /// that view.
        /// </summary>
        private void Floor5Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, (SelectedFloor < MAX_FLOORS) ? SelectedFloor + 1 : DetermineCurrentPage(FLOOR_1));
        }
        private void Device1Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 1);
        }

        private void Device2Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 2);
        }

        private void Device3Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 3);
        }

        private void Device4Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, 4);
        }
        private void Device5Selector_Drop(object sender, DragEventArgs e)
        {
            FloorSelector_Drop(sender, e, (SelectedFloor < MAX_FLOORS) ? SelectedFloor + 1 : DetermineCurrentPage(FLOOR_1));
        }

        /// <summary>
        /// Dropping on a floor button: a new device from the menu is created on that floor and its
        /// editor opened; an existing view's device is moved to that floor and the list rebuilt, so
        /// it disappears if that floor's devices are hidden.
        /// </summary>
        private void FloorSelector_Drop(object sender, DragEventArgs e, int FloorNumber)
        {

            if (e.Data.GetData("Object") == null)
            {
                TELLERA_UI_TabbedMenu.NewDeviceDrag NewDevice = (TELLERA_UI_TabbedMenu.NewDeviceDrag)e.Data.GetData("DeviceType");
                TELLERABasicDevice theDevice = TELLERADeviceIcons.CreateDeviceFromIconType(NewDevice.IconType, NewDevice.UseDefaults);
                theDevice.PlanCoords.Floor = FloorNumber;
                _PlanViewConfig.AddDevice(theDevice, 0);
                _PlanViewConfig.ViewAndEditDevice(theDevice);
            }
            else
            {
                ((TELLERAPlanViewDeviceNew)e.Data.GetData("Object")).Device.PlanCoords.Floor = FloorNumber;
                UpdateDeviceList();
            }
            e.Handled = true;

        }

        /// <summary>
        /// Toggles the floor panel; opening it closes the filter panel first, so at most one panel
        /// is open.
        /// </summary>
        private void FloorControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (FloorPanelActivated == false)
            {
                FloorPanelActivated = true;

                if (FilterPanelActivated == true)
                {
                    FilterPanelActivated = false;
                    FilterControl_Animate();
                }
            }
            else
            {
                FloorPanelActivated = false;
            }
            FloorControl_Animate();
        }

        private void FloorControl_Animate()
        {
            Storyboard sb;
            if (FloorPanelActivated == true)
            {
                sb = (Storyboard)(FindResource(@"FloorPanelOpen"));
            }
            else
            {
                sb = (Storyboard)(FindResource(@"FloorPanelClose"));
            }
            sb.Begin();
        }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Leaves the event unhandled so it keeps routing.
            e.Handled = false;
        }

        /// <summary>
        /// Toggles the filter panel; opening it closes the floor panel first.
        /// </summary>
        private void FilterControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (FilterPanelActivated == false)
            {
                FilterPanelActivated = true;

                if (FloorPanelActivated == true)
                {
                    FloorPanelActivated = false;
                    FloorControl_Animate();
                }
            }
            else
            {
                FilterPanelActivated = false;
            }
            FilterControl_Animate();
        }

        private void FilterControl_Animate()
        {
            Storyboard sb;
            if (FilterPanelActivated == true)
            {
                sb = (Storyboard)(FindResource(@"FilterPanelOpen"));
            }
            else
            {
                sb = (Storyboard)(FindResource(@"FilterPanelClose"));
            }
            sb.Begin();
        }

        #endregion

        #region Touch event handlers



        /// <summary>
        /// Captures the touch so the matching TouchUp reaches this element even if the finger moves
        /// off it.
        /// </summary>
        private void TouchImage_TouchDown(object sender, TouchEventArgs e)
        {

            FrameworkElement fe = e.Source as FrameworkElement;
            fe.CaptureTouch(e.TouchDevice);


            e.Handled = true;
        }

        private void TouchImage_TouchUp(object sender, TouchEventArgs e)
        {
            if (e.Source is not FrameworkElement fe)
            {
                return;
            }

            // A touch lifted inside the element's bounds is treated as a left-button release on
            // this view.
            TouchPoint point = e.GetTouchPoint(fe);
            Rect bounds = new(new Point(0, 0), fe.RenderSize);
            if (bounds.Contains(point.Position))
            {
                OnMouseLeftButtonUp(null);
            }

            fe.ReleaseTouchCapture(e.TouchDevice);

            e.Handled = true;
            base.OnTouchUp(e);
        }

        #endregion 

        #region Dirty Coding

        private void BGLockButton_Click(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// A scale bar size change reapplies the transforms so the bar is re-placed.
        /// </summary>
        private void TheMapScale_OnSizeChanged(Size NewSize)
        {
            RescaleWorkArea(true);
        }
        #endregion
        #region ToolTips on the Plan View
        /// <summary>
        /// Word-wraps the text into a 280-pixel tooltip: a word stays on the current line while
        /// line width plus word width is under 265 pixels, otherwise the line is closed with a
        /// newline and the word starts the next one.
        /// </summary>
        public void MyToolTip(LockedControl lc, String m)
        {
            ToolTip tt = new()
            {
                Background = Brushes.White,
                Foreground = Brushes.Black,
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1),
                Width = 280
            };
            string[] words = m.Split(' ');
            string line = "";
            string wrapped = "";
            for (int index = 0; index < words.Length; ++index)
            {
                // MeasureString measures an empty line as "Hello World", so the first word of each
                // line is tested as if that text came before it.
                if (MeasureString(line, tt).Width + MeasureString(words[index], tt).Width < tt.Width - 15)
                {
                    line = line + words[index] + " ";
                }
                else
                {
                    wrapped += line + "\n";
                    line = words[index] + " ";
                }
                // After the last word the open line is appended.
                if (words.Length == index + 1)
                {
                    wrapped += line;
                }
            }
            tt.Content = wrapped;
            lc.ToolTip = tt;
        }

        private Size MeasureString(string candidate, ToolTip tt)
        {
            // FormattedText uses the tooltip's font, 1.25 pixels per dip and the tooltip width as
            // maximum, so longer text wraps inside the measurement; both sizes are rounded up.
            if (candidate.Length == 0) candidate = "Hello World";
            FormattedText formattedText = new(
                candidate,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(tt.FontFamily, tt.FontStyle, tt.FontWeight, tt.FontStretch),
                tt.FontSize,
                Brushes.Black,
                1.25)
            { TextAlignment = TextAlignment.Left, Trimming = TextTrimming.None, MaxTextWidth = tt.Width };
            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }
        #endregion
        #region Map Scale Code
        /// <summary>
        /// While the scale editor is shown and its bottom edge lies below the plan area, each
        /// layout pass moves the device canvas up by 10 pixels and reapplies the transforms.
        /// </summary>
        private void PVCanvas_LayoutUpdated(object sender, EventArgs e)
        {
            if (SetMapScale.Visibility == Visibility.Visible)
            {
                Rect TheScale = new(SetMapScale.Margin.Left, SetMapScale.Margin.Top, SetMapScale.TheScaleSize.Width, SetMapScale.TheScaleSize.Height);
                Point TopLeft = SetMapScale.TranslatePoint(new Point(0, SetMapScale.TheScaleSize.Height), this);
                if (TopLeft.Y > PlanViewArea.ActualHeight)
                {
                    Settings.YOffset[SelectedFloor] -= 10;
                    RescaleWorkArea(false);
                }
            }
        }
        #endregion        

        /// <summary>
        /// Signature of _UpdatePopup, used to queue it with arguments on the Dispatcher.
        /// </summary>
        public delegate void UpdatePopupDelegate(TELLERAPlanViewDeviceNew _theDevice, TELLERA_UI_PopupDialog.PopupDialogType _popuptype, DeviceTypeSettings configtype);

        #endregion

    }
}
