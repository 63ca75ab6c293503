/*
 * Draws one slot of a WPF device matrix and lets devices be dragged into, out of and between
 * slots. The slot tints two shared PNG templates per colour, keeps each recoloured bitmap in a
 * static dictionary keyed by packed RGB, and overlays address, zone, parent, signal, status, delay
 * and disable markers taken from the bound device. Setters call UpdateVisuals, which queues
 * _UpdateVisuals on the dispatcher. PassDownMouseDown stores the static dragSlot that MouseMove
 * needs before it starts a drag. DragOver on the target picks Copy or None, and DragDrop creates,
 * reparents, swaps or moves the device through events raised to the parent view.
 */
using QuadeTo;
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using TELLERA_System.TELLERA_System_Structure;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAMatrixViewDeviceNew.xaml
    /// </summary>
    public partial class TELLERAMatrixViewDeviceNew : UserControl
    {
        /// <summary>
        /// Wrapper put into the drag DataObject under the "SlotDrag" key, so DragOver on the target
        /// slot can reach the source slot and, through it, the dragged device.
        /// </summary>
        public class SlotDrag
        {
            public TELLERAMatrixViewDeviceNew slot;

            public SlotDrag(TELLERAMatrixViewDeviceNew s)
            {
                slot = s;
            }
        }

        /// <summary>
        /// Slot kinds. ClassSlotNumber gives each kind its own hundred, and the drag rules pair
        /// Fire with Info slots and RangeExtender with RangeExtender slots.
        /// </summary>
        public enum SlotClass
        { CIE, RangeExtender, Fire, Info }

        /// <summary>
        /// Mirrors Device.Selected while a device is present. The Selected setter keeps both in
        /// step and queues a redraw.
        /// </summary>
        private bool _Selected = false;
        private bool _Filtered = false;            //Is the system in a state where we filter? e.g. Getting address or signal strength

        private Point _Position;
        private SlotClass _MyClass;
        private int _SlotNumber;

        /// <summary>
        /// Cache of recoloured bitmaps, shared by every slot. The key is the colour alone, not the
        /// template it was rendered from, so the first template rendered in a given colour is the
        /// bitmap returned for that colour afterwards. The dictionary is created by the first
        /// three-argument constructor and must exist before RenderImage or _UpdateVisuals run.
        /// </summary>
        private static Dictionary<UInt32, WriteableBitmap> FrameColourImages;     //Translates UINT32 coded colours from GetDeviceTypeColourUint in helpers.cs into WritableBitmaps

        /// <summary>
        /// Read on each redraw for ShowSignalMonitor and ShowStatusMonitor, which choose between
        /// the signal bars, the status shadow and plain display.
        /// </summary>
        public GenericViewSettings ViewSettings;

        /// <summary>
        /// Supplies the pack type, device IO lookups and zone list. Only the three-argument
        /// constructor assigns it.
        /// </summary>
        private readonly Configuration TheConfig;

        /// <summary>
        /// TheAddress dependency property. Its change callback is empty, so a value set by binding
        /// or by SetValue directly does not reach _SlotNumber; only the CLR TheAddress setter
        /// copies it.
        /// </summary>
        public static DependencyProperty TheAddressProperty =
              DependencyProperty.Register("TheAddress",
                                          typeof(int),
                                          typeof(TELLERAMatrixViewDeviceNew),
                                          new FrameworkPropertyMetadata(0,
                                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                        new PropertyChangedCallback(OnAddressChanged)));
        /// <summary>
        /// Device dependency property. As with TheAddress, only the CLR Device setter queues a
        /// redraw; a value pushed in by binding does not.
        /// </summary>
        public static DependencyProperty TheDeviceProperty =
            DependencyProperty.Register("TheDevice",
                                        typeof(TELLERABasicDevice),
                                        typeof(TELLERAMatrixViewDeviceNew),
                                        new FrameworkPropertyMetadata(null,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      new PropertyChangedCallback(OnDeviceChanged)));

        /// <summary>
        /// Parent view. It is consulted for IsSystemConfigActive before a drag starts and for the
        /// FireInfoType handler detached when a device moves. Dispose clears it.
        /// </summary>
        private TELLERAMatrixViewNew TheParent;

        /// <summary>
        /// Shared by all slots: the slot last pressed, set in PassDownMouseDown. MouseMove starts a
        /// drag only while this is non-null, and clears it after a drag and when the configuration,
        /// in-progress or class checks fail.
        /// </summary>
        private static TELLERAMatrixViewDeviceNew dragSlot = null;
        /// <summary>
        /// Shared guard, so a MouseMove that arrives while DoDragDrop is still running does not
        /// start a second drag.
        /// </summary>
        private static bool slotDragInProgress = false;
        /// <summary>
        /// Screen-pixel rectangle centred on the press point, with each side twice the system
        /// minimum drag distance. PassDownMouseDown records it.
        /// </summary>
        private static System.Drawing.Rectangle dragBox = System.Drawing.Rectangle.Empty;

        // Start: TextImage Variables 
        private const int MARGIN_H = 6;        // Horizontal space from LHS of Canvas to LHS of first LED
        private const int MARGIN_V = 6;        // Vertical space from top of Canvas to top of first LED
        private const int INTER_LED_H = 4;     // Horizontal space from LHS of LED_N to LHS of LED_N+1
        private const int ICON_TO_LED_H = 8;   // Horizontal space from RHS of prefix icon to LHS of LED_1
        private const int ICON_H = 48;        // Horizontal size in pixels of prefix icon
        private const int ICON_V = 48;        // Vertical size in pixels of prefix icon
        private const int LED_H = 10;          // Horizontal size in pixels of LED
        private const int LED_V = 10;          // Vertical size in pixels of LED

        private const int BORDER_X = 3;        //Size of visible border, in pixels
        private const int BORDER_Y = 3;        //Size of visible border, in pixels

        private bool _Enabled;
        private bool _PartialEnabled;
        private bool _TimeEnabled;

        //End: TextImage Variables

        public struct ImageDetails
        {
            public byte[] BaseData;
            public int BasePixelWidth;
            public int BasePixelHeight;
            public double BaseDpiX;
            public double BaseDpiY;
            public PixelFormat BaseFormat;
            /// <summary>
            /// Bytes per row, as computed in ConvertImagetoBytes. RenderImage passes it unchanged
            /// to WritePixels.
            /// </summary>
            public int stride;
        }
        /// <summary>
        /// Pixel data for the base and frame templates, loaded once per process. A null
        /// FrameImageDetails.BaseData is the test for whether loading has happened.
        /// </summary>
        static ImageDetails BaseImageDetails;
        static ImageDetails FrameImageDetails;

        /// <summary>
        /// Initialises only the XAML. It loads no template images and leaves ViewSettings,
        /// TheConfig and TheParent unset.
        /// </summary>
        public TELLERAMatrixViewDeviceNew()
        {
            InitializeComponent();
        }

        public delegate void MatrixDeviceMouseDelegate(TELLERAMatrixViewDeviceNew TheDevice);
        public delegate void MatrixSlotClickDelegate(TELLERAMatrixViewDeviceNew ClickedDevice);
        public delegate void MatrixSlotNewDeviceDragDelegate(TELLERAMatrixViewDeviceNew Target, TELLERABasicDevice Device);
        public delegate void MatrixSlotSlotDragDelegate(TELLERAMatrixViewDeviceNew Source, TELLERAMatrixViewDeviceNew Destination, TELLERABasicDevice Device);
        /// <summary>
        /// Signature used to queue _UpdateVisuals through Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void UpdateVisualsDelegate();

        /// <summary>
        /// Raised from PassDownMouseDown on each mouse press or touch down.
        /// </summary>
        public event MatrixSlotClickDelegate OnSelected;
        public event MatrixSlotClickDelegate OnOpened;
        /// <summary>
        /// Raised with a new device whose address is already set to this slot's number. This class
        /// does not place the device in the slot.
        /// </summary>
        public event MatrixSlotNewDeviceDragDelegate OnNewDeviceDrag;
        /// <summary>
        /// Raised after a device has moved into this empty slot, with the source slot, this slot
        /// and the moved device.
        /// </summary>
        public event MatrixSlotSlotDragDelegate OnSlotDrag;
        /// <summary>
        /// Raised after the user confirms a swap, with the source, this slot and a null device. No
        /// device is exchanged in this class.
        /// </summary>
        public event MatrixSlotSlotDragDelegate OnSlotSwap;
        /// <summary>
        /// Uses new because UIElement already has a member named OnMouseEnter.
        /// </summary>
        public new event MatrixDeviceMouseDelegate OnMouseEnter;
        public event MatrixDeviceMouseDelegate OnMouseExit;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="TheViewSettings">Reference to current TELLERAMatrixView settings</param>
        public TELLERAMatrixViewDeviceNew(TELLERAMatrixViewNew parent, GenericViewSettings TheViewSettings, Configuration TheConfiguration)
        {
            //Store reference to parent so we can issue new commands to graying out device columns
            TheParent = parent;

            //Initialise the WPF XAML
            InitializeComponent();

            //Store reference to the settings for the view
            ViewSettings = TheViewSettings;
            TheConfig = TheConfiguration;


            //CHECK: COLOUR MANIPULATION
            //Create the Shadow and give it its attributes
            DropShadowEffect TheMagic = new DropShadowEffect
            {
                BlurRadius = 5,
                Direction = 315,
                Color = Colors.LightGray
            };
            // The drop shadow is applied to the base image only, not to the frame or the icon.
            BaseImage.Effect = TheMagic;

            BitmapSource b_img;
            // Runs once per process. The first slot fills both static ImageDetails and creates the
            // colour cache, and later slots skip the block. Because the base is loaded before the
            // frame and the frame's BaseData is the flag, the flag is set last.
            if (FrameImageDetails.BaseData == null)
            {
                // The cache must exist before the first RenderImage call below, which looks up and
                // adds to it.
                FrameColourImages = new Dictionary<uint, WriteableBitmap>();
                b_img = new BitmapImage(new Uri("pack://application:,,,/Graphics\\MatrixViewDevice\\base.png"));
                ConvertImagetoBytes(b_img, out BaseImageDetails);
                b_img = new BitmapImage(new Uri("pack://application:,,,/Graphics\\MatrixViewDevice\\frame.png"));
                ConvertImagetoBytes(b_img, out FrameImageDetails);
            }

            MinusImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\minus.png"));

            WriteableBitmap TempImage;

            // Renders the frame in grey 210,210,210. This also adds that colour (packed 0xD2D2D2,
            // 13816530) to the cache. _UpdateVisuals later reads this key with the plain indexer,
            // so this call has to run before the redraw queued further down.
            RenderImage(FrameImageDetails, out TempImage, 210, 210, 210);
            FrameImage.Source = TempImage;

            // These are the handlers that DisconnectAll removes again.
            this.AllowDrop = true;
            this.Drop += new DragEventHandler(TELLERAMatrixViewSlot_DragDrop);
            this.DragOver += new DragEventHandler(TELLERAMatrixViewSlot_DragOver);
            this.DragLeave += new DragEventHandler(TELLERAMatrixViewSlot_DragLeave);
            this.DragEnter += new DragEventHandler(TELLERAMatrixViewSlot_DragEnter);
            this.GiveFeedback += new GiveFeedbackEventHandler(TELLERAMatrixViewSlot_GiveFeedback);
            this.QueryContinueDrag += new QueryContinueDragEventHandler(TELLERAMatrixViewSlot_QueryContinueDrag);
            this.MouseMove += new MouseEventHandler(TELLERAMatrixViewSlot_MouseMove);
            this.LostFocus += TELLERAMatrixViewDeviceNew_LostFocus;

            // DeviceImage gets its own copies of the feedback, drag-over and move handlers, so
            // pressing and moving on the icon itself behaves like doing so on the slot background.
            SetupSubControlDragDrop(DeviceImage);

            AllowDrop = true;

            // Queued, not run now. The first redraw happens after the constructor has returned.
            UpdateVisuals();

            // The slot starts hidden.
            Visibility = Visibility.Hidden;
        }

        #region Mouse Entry and Leave
        /// <summary>
        /// Forwards the grid's mouse entry as this slot, so listeners learn which slot the pointer
        /// is over.
        /// </summary>
        private void TheGrid_MouseEnter(object sender, MouseEventArgs e)
        {
            // If we're subscribed to OnMouseEnter, feedback the mouse entry to whatever is consuming the event
            OnMouseEnter?.Invoke(this);
        }

        private void TheGrid_MouseLeave(object sender, MouseEventArgs e)
        {
            // If we're subscribed to OnMouseExit, feedback the mouse exit to whatever is consuming the event
            OnMouseExit?.Invoke(this);
        }

        #endregion

        #region Selected and Filtered Setters

        /// <summary>
        /// Sets or gets the Selected Bit, which determines if the slot is 'Selected' by a click selection
        /// </summary>
        public bool Selected
        {
            get { return _Selected; }
            set
            {
                // Acts only on a real change, so setting the same value neither touches the device
                // nor queues a redraw. The device's own Selected flag is kept in step, and
                // SetDevice reads that flag back when the device is placed in a slot.
                if(_Selected != value)
                {
                    if (Device != null)
                    {
                        Device.Selected = value;
                    }
                    _Selected = value;
                    UpdateVisuals();
                }
            }
        }


        /// <summary>
        /// Sets or gets the Filtered Bit, which determines if the slot is 'Filtered' by a overall GUI control of selctible devices
        /// </summary>
        public bool Filtered
        {
            get { return _Filtered; }
            set
            {
                // Setting false also clears Selected, and through it the device's flag. Setting
                // true leaves the selection as it is. Every assignment queues a redraw, even when
                // the value is unchanged.
                _Filtered = value;

                //If we're being changed to unfiltered, ignore the select setting 
                if (_Filtered == false)
                    Selected = false;

                UpdateVisuals();
            }
        }

        #endregion





        /// <summary>
        /// Sets or gets the position of the Slot
        /// </summary>
        public System.Windows.Point Position
        {
            get { return this._Position; }
            set { this._Position = value; }
        }

        /// <summary>
        /// Do not use this. Auto-called for changes to the Address Dependency Property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnAddressChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Sets or gets the TheAddress Dependency Property
        /// </summary>
        public int TheAddress
        {
            get { return (int)GetValue(TheAddressProperty); }
            set
            {
                // Writes both the dependency property and _SlotNumber, which SlotNumber,
                // ClassSlotNumber and the address label read.
                SetValue(TheAddressProperty, value);
                _SlotNumber = value;
            }
        }

        /// <summary>
        /// Do not use this. Auto-called for changes to the Device Dependency Property
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnDeviceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Sets or gets the TheDevice Dependency Property
        /// </summary>
        public TELLERABasicDevice Device
        {
            get { return (TELLERABasicDevice)GetValue(TheDeviceProperty); }
            set
            {
                // Each assignment queues a redraw. IsOccupied is derived from this value, so there
                // is no separate occupied flag to keep in step.
                SetValue(TheDeviceProperty, value);
                UpdateVisuals();
            }
        }

        /// <summary>
        /// Refresh all the visuals of the slot based on its attributes
        /// </summary>
        /// 
        void _UpdateVisuals()
        {
            // Runs on the dispatcher through UpdateVisuals. It sets the labels, chooses a base
            // colour, lays on the signal or status overlay, then the delay and disable markers,
            // the signal reading and the enable box, and finally renders the base in the chosen
            // colour. Each of the three monitor branches first hides the six overlay images, so
            // markers from an earlier state are cleared before being worked out again.
            uint R;
            uint G;
            uint B;
            uint ColourInt;

            // CIE slots show no address, RangeExtender slots get an R prefix (slot 2 shows "R2"),
            // and Fire and Info slots show the plain number.
            switch (MyClass)
            {
                case SlotClass.CIE:
                    AddressText.Content = "";
                    break;
                case SlotClass.RangeExtender:
                    AddressText.Content = "R" + SlotNumber.ToString();
                    break;
                default:
                    AddressText.Content = SlotNumber.ToString();
                    break;
            }

            AddressText.Foreground = Brushes.White;

            // The zone label is set only for a non-CIE device that has a zone. For example, zone
            // ID 4 gives "Z4".
            if (Device != null && Device.InZoneID != null && Device.GetType() != typeof(CIE))
            {
                ZoneText.Content = "Z" + Device.InZoneID.ID.ToString();
                ZoneText.Foreground = Brushes.White;
            }
            else
            {
                ZoneText.Content = "";
            }

            // The pack type decides whether the zone label can be seen. A pack type not listed
            // here keeps the visibility left by the previous redraw.
            switch (TheConfig.SelectedPackType.ToString())
            {
                case "Pack2":
                case "Pack3":
                case "CIE":
                    ZoneText.Visibility = Visibility.Visible;
                    break;
                case "IZM":
                case "VZM":
                    ZoneText.Visibility = Visibility.Hidden;
                    break;
            }

            // Parent letter, built as 65 ('A') plus an offset. CIE devices and children of the CIE
            // show A, a range extender in slot 2 shows C, and a child of the device at address 1
            // shows B. For any other device GetParentDevice is dereferenced, so a null parent
            // makes the GetType call throw.
            if (Device != null)
            {
                if (Device.GetType() == typeof(CIE))
                {
                    ParentText.Content = "A";
                }
                else if (Device.GetType() == typeof(CaldaTia.RangeExtender))
                {
                    ParentText.Content = (char)(65 + (SlotNumber));
                }
                else if (Device.GetParentDevice().GetType() == typeof(CIE))
                {
                    ParentText.Content = "A";
                }
                else
                {
                    ParentText.Content = (char)(65 + Device.GetParentDevice().GetAddress());
                }
            }
            else
            {
                ParentText.Content = "";
            }

            ParentText.Foreground = Brushes.White;

            if (IsOccupied == true)
            {
                DeviceImage.Visibility = Visibility.Visible;
            }
            else
            {
                DeviceImage.Visibility = Visibility.Hidden;
            }

            // The frame takes the device type's colour only while the slot is occupied and
            // filtered. Otherwise it uses the grey 210,210,210 bitmap cached by the constructor.
            if (IsOccupied && Filtered)
            {
                RenderImage(FrameImageDetails, out WriteableBitmap TargetCol, SELTETIA.Helpers.GetDeviceTypeColourUint(Device));
                FrameImage.Source = TargetCol;
            }
            else
            {
                R = 210; G = 210; B = 210;
                // 210*65536 | 210*256 | 210 = 13816530, the same key the constructor's RenderImage
                // call stored.
                ColourInt = (R * 65536) | (G * 256) | B;
                FrameImage.Source = FrameColourImages[ColourInt];
            }

            // Light blue marks a selected slot, but an occupied slot must also be filtered.
            // Traces: occupied, filtered and selected gives LightBlue; occupied, unfiltered and
            // selected gives White; empty and selected gives LightBlue.
            Color TempColour = IsOccupied ? Filtered ? Selected ? Colors.LightBlue : Colors.White : Colors.White : Selected ? Colors.LightBlue : Colors.White;

            //CHECK: SIGNAL MONITOR
            if (ViewSettings.ShowSignalMonitor &&  //Signal Monitor screen doesn't like CIE, blocks functionality. We may allow it, but let's keep this super simple for now
                Device != null &&
                TempColour == Colors.LightBlue &&
                !(Device is CIE))
            {
                DeviceShadow.Visibility = Visibility.Hidden;
                DeviceOverlay.Visibility = Visibility.Hidden;
                DeviceDelay.Visibility = Visibility.Hidden;
                DeviceDisable.Visibility = Visibility.Hidden;
                DeviceStatus.Visibility = Visibility.Hidden;
                TimeDisable.Visibility = Visibility.Hidden;
                TempColour = Colors.White;

                DeviceOverlay.Stretch = Stretch.Fill;
                DeviceOverlay.Visibility = Visibility.Visible;
                var TheStoryboard = FindResource("OverlayShimmer") as Storyboard;

                // Levels are checked in order. A zero SignalStatus gives one bar whatever the
                // level; after that, 30 and above gives five bars, 20 to 29 four, 10 to 19 three,
                // 1 to 9 two, and anything else one. The shimmer runs for one to three bars and is
                // stopped for four and five, so a level of 25 shows v_bars_4 without shimmer.
                if ((int)Device.SignalStatus.Value == 0)
                {
                    DeviceOverlay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\v_bars_1.png"));
                    TheStoryboard.Begin();
                }
                else if (Device.SignalLevelIn >= 30)
                {
                    DeviceOverlay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\v_bars_5.png"));
                    TheStoryboard.Stop();
                }
                else if (Device.SignalLevelIn >= 20)
                {
                    DeviceOverlay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\v_bars_4.png"));
                    TheStoryboard.Stop();
                }
                else if (Device.SignalLevelIn >= 10)
                {
                    DeviceOverlay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\v_bars_3.png"));
                    TheStoryboard.Begin();
                }
                else if (Device.SignalLevelIn > 0)
                {
                    DeviceOverlay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\v_bars_2.png"));
                    TheStoryboard.Begin();
                }
                else
                {
                    DeviceOverlay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\v_bars_1.png"));
                    TheStoryboard.Begin();
                }
            }
            else if (ViewSettings.ShowStatusMonitor && Device != null) //CHECK: STATUS MONITOR
            {
                DeviceShadow.Visibility = Visibility.Hidden;
                DeviceOverlay.Visibility = Visibility.Hidden;
                DeviceDelay.Visibility = Visibility.Hidden;
                DeviceDisable.Visibility = Visibility.Hidden;
                DeviceStatus.Visibility = Visibility.Hidden;
                TimeDisable.Visibility = Visibility.Hidden;
                // The status shadow is drawn only for a light-blue slot, which here means
                // occupied, filtered and selected; the base is then drawn white. Faults are
                // ranked: AllNormal gives green with the shimmer stopped, then Alarm red, then
                // InfoAlert blue, then amber if any fault remains once the disable entries are
                // removed, otherwise pale grey. A device with a null or empty fault list shows
                // pale grey with the shimmer stopped.
                List<TELLERAFaults> IgnoreFaults = new List<TELLERAFaults>();


                if (TempColour == Colors.LightBlue)
                {
                    if (Device.FaultStatus != null && Device.FaultStatus.Count() > 0)
                    {
                        TempColour = Colors.White;

                        if (Device.FaultStatus.Contains(TELLERAFaults.AllNormal))
                        {
                            DeviceShadow.Stretch = Stretch.Fill;
                            DeviceShadow.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\green_shade.png"));
                            DeviceShadow.Opacity = 0.5;
                            var TheStoryboard = FindResource("ShadowShimmer") as Storyboard;
                            TheStoryboard.Stop();
                        }
                        else if (Device.FaultStatus.Contains(TELLERAFaults.Alarm))
                        {
                            DeviceShadow.Stretch = Stretch.Fill;
                            DeviceShadow.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\red_shade.png"));
                            var TheStoryboard = FindResource("ShadowShimmer") as Storyboard;
                            TheStoryboard.Begin();
                        }
                        else if (Device.FaultStatus.Contains(TELLERAFaults.InfoAlert))
                        {
                            DeviceShadow.Stretch = Stretch.Fill;
                            DeviceShadow.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\blue_shade.png"));
                            var TheStoryboard = FindResource("ShadowShimmer") as Storyboard;
                            TheStoryboard.Begin();
                        }
                        else
                        {
                            // Each Remove drops one occurrence of a disable entry, and whatever is
                            // left decides between amber and pale grey. For example, a list
                            // holding only Disabled ends empty and gives pale grey.
                            IgnoreFaults.AddRange(Device.FaultStatus);
                            IgnoreFaults.Remove(TELLERAFaults.Disabled);
                            IgnoreFaults.Remove(TELLERAFaults.Input1Disabled);
                            IgnoreFaults.Remove(TELLERAFaults.Input2Disabled);
                            IgnoreFaults.Remove(TELLERAFaults.Output1Disabled);
                            IgnoreFaults.Remove(TELLERAFaults.Output2Disabled);
                            if (IgnoreFaults.Count() > 0)
                            {
                                DeviceShadow.Stretch = Stretch.Fill;
                                DeviceShadow.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\amber_shade.png"));
                                var TheStoryboard = FindResource("ShadowShimmer") as Storyboard;
                                TheStoryboard.Begin();
                            }
                            else
                            {
                                DeviceShadow.Stretch = Stretch.Fill;
                                DeviceShadow.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\pale_gray_shade.png"));
                                DeviceShadow.Opacity = 0.5;
                                var TheStoryboard = FindResource("ShadowShimmer") as Storyboard;
                                TheStoryboard.Begin();
                            }
                        }
                        DeviceShadow.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        TempColour = Colors.White;
                        DeviceShadow.Stretch = Stretch.Fill;
                        DeviceShadow.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\pale_gray_shade.png"));
                        DeviceShadow.Opacity = 0.5;
                        var TheStoryboard = FindResource("ShadowShimmer") as Storyboard;
                        TheStoryboard.Stop();
                        DeviceShadow.Visibility = Visibility.Visible;
                    }
                }
            }
            else
            {
                DeviceShadow.Visibility = Visibility.Hidden;
                DeviceOverlay.Visibility = Visibility.Hidden;
                DeviceDelay.Visibility = Visibility.Hidden;
                DeviceDisable.Visibility = Visibility.Hidden;
                DeviceStatus.Visibility = Visibility.Hidden;
                TimeDisable.Visibility = Visibility.Hidden;
            }

            if (Device != null)
            {
                //CHECK: DELAYS
                switch (Device.DeviceType.Value)
                {
                    case DeviceTypeSettings.Sounder:
                    case DeviceTypeSettings.SounderBeacon:
                    case DeviceTypeSettings.DualDetectorSounder:
                    case DeviceTypeSettings.DualDetectorSounderBeacon:
                    case DeviceTypeSettings.InfoSounderBeacon:
                        // The out index is used below to pick the matching output from
                        // Device.Outputs and cast it to the output type.
                        bool SounderExists = TheConfig.FindDeviceIOType(Device, typeof(Output_Sounder), out int SounderType);
                        bool BeaconExists = TheConfig.FindDeviceIOType(Device, typeof(Output_Beacon), out int BeaconType);

                        if (SounderExists && ((Output_Sounder)Device.Outputs[SounderType]).IndividualSounderDelay && Device.FireInfoType.Value == FireInfoType.Fire)
                        {
                            DeviceDelay.Visibility = Visibility.Visible;
                            DeviceDelay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\DeviceDelayed.png"));
                        }

                        if (BeaconExists && ((Output_Beacon)Device.Outputs[BeaconType]).IndividualBeaconDelay && Device.FireInfoType.Value == FireInfoType.Fire)
                        {
                            DeviceDelay.Visibility = Visibility.Visible;
                            DeviceDelay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\DeviceDelayed.png"));
                        }
                        break;

                    case DeviceTypeSettings.DualIOUnit:
                        // Reads Outputs[0] and Outputs[1] as Output_Output.
                        if ((((Output_Output)Device.Outputs[0]).IndividualOutputDelay || ((Output_Output)Device.Outputs[1]).IndividualOutputDelay) && Device.FireInfoType.Value == FireInfoType.Fire)
                        {
                            DeviceDelay.Visibility = Visibility.Visible;
                            DeviceDelay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\DeviceDelayed.png"));
                        }
                        break;
                    case DeviceTypeSettings.CIE:
                        if (((CIE)Device).DelayFireRelay ||
                            ((CIE)Device).DelayFaultRelay ||
                            ((CIE)Device).DelayGlobalSilence ||
                            ((CIE)Device).DelayGlobalSoundersAndOutputs)
                        {
                            DeviceDelay.Visibility = Visibility.Visible;
                            DeviceDelay.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\DeviceDelayed.png"));
                        }
                        break;
                }

                //CHECK: DISABLE MARKERS
                if (ViewSettings.ShowSignalMonitor)
                {
                    DeviceEnabled = true;
                    TimedEnabled = false;
                    PartialEnabled = false;
                    DeviceDelay.Visibility = Visibility.Hidden;
                    TimeDisable.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Timed is also handled as disabled in the switch below, alongside setting the
                    // egg-timer marker here.
                    if (Device.Enabled.Value == EnableDisableSettings.Timed)
                    {
                        TimedEnabled = true;
                    }
                    else
                    {
                        TimedEnabled = false;
                    }


                    // Order matters because the DeviceEnabled and PartialEnabled setters each read
                    // the other. For Partial, DeviceEnabled = false shows DeviceDisabled.png only
                    // if PartialEnabled was still false from before; PartialEnabled = true then
                    // replaces it with PartialDisabled.png. For Enabled, the marker is hidden by
                    // whichever setter runs once both flags agree.
                    switch (Device.Enabled.Value)
                    {
                        case EnableDisableSettings.Enabled:
                            DeviceEnabled = true;
                            PartialEnabled = false;
                            break;
                        case EnableDisableSettings.Disabled:
                        case EnableDisableSettings.Timed:
                        case EnableDisableSettings.Zonal:
                            DeviceEnabled = false;
                            PartialEnabled = false;
                            break;
                        case EnableDisableSettings.Partial:
                            DeviceEnabled = false;
                            PartialEnabled = true;
                            break;
                    }


                    // For a CIE the input and output states replace the result above. It counts
                    // inputs and outputs that are not Enabled: exactly four means disabled, any
                    // other non-zero count partial, and zero enabled. For example, one disabled
                    // input and one disabled output give 2, so the partial marker is shown.
                    if (Device.GetType() == typeof(CIE))
                    {
                        int IOCount = 0;

                        foreach (Input iop in Device.Inputs)
                        {
                            if ((EnableDisableSettings)iop.InputEnabled.Value != EnableDisableSettings.Enabled)
                                IOCount++;
                        }

                        foreach (Output iop in Device.Outputs)
                        {
                            if ((EnableDisableSettings)iop.OutputEnabled.Value != EnableDisableSettings.Enabled)
                                IOCount++;
                        }

                        if (IOCount == 4)
                            DeviceEnabled = false;
                        else if (IOCount > 0)
                            PartialEnabled = true;
                        else
                        {
                            PartialEnabled = false;
                            DeviceEnabled = true;
                        }
                    }
                }
            }

            //CHECK: SLOT SIGNAL READINGS
            if (ViewSettings.ShowSignalMonitor && IsOccupied && Filtered && Selected)
            {
                if (Device != null)
                {
                    SignalLevel.Text = Device.SignalLevelIn.ToString("D") + "/" + ((Device.SignalLevelOut >= 0) ? Device.SignalLevelOut.ToString("D") : "---") + " dB";

                    if (!(Device is CIE))
                        SignalLevel.Visibility = Visibility.Visible;
                    else
                        SignalLevel.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                SignalLevel.Visibility = Visibility.Hidden;
            }


            //CHECK: DEVICE ENABLE
            if (Device != null)
            {
                // A CIE device gets a read-only checkbox. The checked state comes from the
                // device's Enabled setting.
                if (Device.GetType() == typeof(CIE))
                    DeviceEnabledBox.IsEnabled = false;

                DeviceEnabledBox.IsChecked = (bool)Device.Enabled;

                // Each of the four slot classes hides the box here, so this redraw keeps only its
                // checked state current.
                switch (MyClass)
                {
                    case SlotClass.CIE:
                    case SlotClass.RangeExtender:
                        DeviceEnabledBox.Visibility = Visibility.Hidden;
                        break;
                    case SlotClass.Fire:
                    case SlotClass.Info:
                        DeviceEnabledBox.Visibility = Visibility.Hidden;
                        break;
                }
            }
            else
            {
                DeviceEnabledBox.Visibility = Visibility.Hidden;
            }

            // The base template is rendered last, in the colour chosen above after the monitor
            // branches may have changed light blue to white. These colours join the same cache as
            // the frame colours.
            RenderImage(BaseImageDetails, out WriteableBitmap target, TempColour.R, TempColour.G, TempColour.B);
            BaseImage.Source = target;
        }




        /// <summary>
        /// Queues the redraw on the control's dispatcher and returns at once, so it can be called
        /// from threads other than the UI thread. Several calls in a row each queue a full redraw,
        /// and each one reads the state current when it runs.
        /// </summary>
        public void UpdateVisuals()
        {
            Dispatcher.BeginInvoke(new UpdateVisualsDelegate(_UpdateVisuals));
        }

        /// <summary>
        /// Set or Get the EMSLMatrixSlot's Class
        /// </summary>
        public SlotClass MyClass
        {
            get { return _MyClass; }
            set { _MyClass = value; }
        }

        /// <summary>
        /// Set or Get the TELLERAMatrixSlot's Number -- Stored in _SlotNumber
        /// </summary>
        public int SlotNumber
        {
            get { return _SlotNumber; }
            set { _SlotNumber = value; }
        }

        /// <summary>
        /// Set or Get the TELLERAMatrixSlot's unique identifier
        /// </summary>
        public int ClassSlotNumber
        {
            get
            {
                // Gives a number unique across classes. CIE uses the slot number as is,
                // RangeExtender adds 100, Fire 200 and Info 300, so Fire slot 7 is 207 and Info
                // slot 7 is 307. Any other class value gives 0.
                switch (MyClass)
                {
                    case SlotClass.CIE:
                        return SlotNumber;

                    case SlotClass.RangeExtender:
                        return 100 + _SlotNumber;

                    case SlotClass.Fire:
                        return 200 + _SlotNumber;

                    case SlotClass.Info:
                        return 300 + _SlotNumber;
                }
                return 0;
            }
        }

        /// <summary>
        /// Set the device class and device number for an position in the Matrix View
        /// <param name="slotclass">TELLERAMatrixViewSlot.SlotClass (CIE, Range Extender, Fire, Info)</param>
        /// <param name="slotnumber">Slot identifier</param>
        /// </summary>
        public TELLERAError SetAddress(SlotClass slotclass, byte slotnumber)
        {
            //Basic validation
            bool valid_address = false;
            // Checks the range for each class before storing anything. CIE accepts only 1,
            // RangeExtender 1 up to the EXTENDER4 path code's value, and Fire and Info 1 up to the
            // parent view's maximums. On failure neither field changes and ERROR_RANGE is
            // returned. The fields are written directly, so TheAddress and the visuals are not
            // updated.
            switch (slotclass)
            {
                case SlotClass.CIE:
                    valid_address = (slotnumber == 1);
                    break;
                case SlotClass.RangeExtender:
                    valid_address = (slotnumber >= 1) && (slotnumber <= (int)TalvoMex.CIEComms.SignalPathCodes.EXTENDER4);
                    break;
                case SlotClass.Fire:
                    valid_address = (slotnumber >= 1) && (slotnumber <= TELLERAMatrixViewNew.MaxFireSlots);
                    break;
                case SlotClass.Info:
                    valid_address = (slotnumber >= 1) && (slotnumber <= TELLERAMatrixViewNew.MaxInfoSlots);
                    break;
            }


            if (valid_address)
            {
                _MyClass = slotclass;
                _SlotNumber = slotnumber;

                return ResultCode.ERROR_OK;
            }
            else
            {
                return ResultCode.ERROR_RANGE;
            }
        }

        /// <summary>
        /// Returns whether the TELLERAMatrixSlot is occupied or not
        /// </summary>
        public bool IsOccupied
        {
            get { return Device != null; }
        }

        /// <summary>
        /// Render a 8bit palette image with a UINT32 encoded RGB data into a WritableBitmap
        /// </summary>
        /// <param name="SourceImage"></param>
        /// <param name="target"></param>
        /// <param name="ColVal"></param>
        /// UINT32 encoded RGB Data is coded as Descending Red, Green, Blue Fields which are 8Bits each
        private void RenderImage(ImageDetails SourceImage, out WriteableBitmap target, UInt32 ColVal)
        {
            //Create a new copy of the Base Image
            byte[] Image = new byte[SourceImage.BaseData.Length];
            // Works on a copy, so the shared template bytes stay uncoloured for later colours. On
            // a cache hit the stored bitmap is returned, and every slot showing that colour uses
            // the same WriteableBitmap. On a miss, the blue, green and red bytes of each pixel are
            // overwritten with the colour while alpha is kept, so the template supplies only shape
            // and transparency. For example, 0xD2D2D2 writes 210 into B, G and R. The 4-byte step
            // requires a 32-bit BGRA template.
            SourceImage.BaseData.CopyTo(Image, 0);

            //Attempt to find a matching base image
            if (!FrameColourImages.TryGetValue(ColVal, out target))
            {
                //Image is uncoloured. Modify it so we can add it to the Dictionary
                for (int i = 0; i < Image.Length; i += 4)
                {
                    //Image is in format BGRA
                    Image[i] = (byte)((ColVal) & 0xFF);
                    Image[i + 1] = (byte)((ColVal >> 8) & 0xFF);
                    Image[i + 2] = (byte)((ColVal >> 16) & 0xFF);
                }

                //Generate a New Image
                target = new WriteableBitmap(
                    SourceImage.BasePixelWidth, SourceImage.BasePixelHeight,
                    SourceImage.BaseDpiX, SourceImage.BaseDpiY,
                    SourceImage.BaseFormat, null);
                target.WritePixels(
                    new Int32Rect(0, 0, SourceImage.BasePixelWidth, SourceImage.BasePixelHeight),
                    Image, SourceImage.stride, 0);

                //Add New Image to Library
                FrameColourImages.Add(ColVal, target);
            }
        }

        /// <summary>
        /// Render a 8bit palette image with a RGB data into a WritableBitmap
        /// </summary>
        /// <param name="SourceImage"></param>
        /// <param name="target"></param>
        /// <param name="R"></param>
        /// <param name="G"></param>
        /// <param name="B"></param>
        private void RenderImage(ImageDetails SourceImage, out WriteableBitmap target, byte R, byte G, byte B)
        {
            //Translate to UInt32 and call simple renderer
            uint ColVal = (uint)((R * 65536) | (G * 256) | B);
            // Red goes into the top byte. For example, LightBlue (173,216,230) packs to 0xADD8E6,
            // which is also the cache key.
            RenderImage(SourceImage, out target, ColVal);
        }
        /// <summary>
        /// Closes the help pop-up when the slot loses focus
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TELLERAMatrixViewDeviceNew_LostFocus(object sender, RoutedEventArgs e)
        {
            // Losing focus closes the shared help pop-up if one exists.
            if (Form1.HelpPopup != null)
            {
                Form1.HelpPopup.IsOpen = false;
            }
        }

        /// <summary>
        /// Disconnects the event handlers and releases the references held by the slot
        /// </summary>
        /// <param name="disposing"></param>
        public void Dispose(bool disposing)
        {
            // Clearing dragSlot affects every slot, because it is static, and drops a press
            // recorded on any of them.
            DisconnectAll();

            dragSlot = null;
            TheParent = null;
        }

        /// <summary>
        /// Disconnects all assigned event handlers
        /// </summary>
        private void DisconnectAll()
        {
            // Removing through new delegate instances works because delegates with the same target
            // and method compare equal. The DeviceImage removals match the handlers
            // SetupSubControlDragDrop added.
            this.Drop -= new DragEventHandler(TELLERAMatrixViewSlot_DragDrop);
            this.DragOver -= new DragEventHandler(TELLERAMatrixViewSlot_DragOver);
            this.DragLeave -= new DragEventHandler(TELLERAMatrixViewSlot_DragLeave);
            this.DragEnter -= new DragEventHandler(TELLERAMatrixViewSlot_DragEnter);
            this.GiveFeedback -= new GiveFeedbackEventHandler(TELLERAMatrixViewSlot_GiveFeedback);
            this.QueryContinueDrag -= new QueryContinueDragEventHandler(TELLERAMatrixViewSlot_QueryContinueDrag);
            this.MouseMove -= new MouseEventHandler(TELLERAMatrixViewSlot_MouseMove);

            if (DeviceImage != null)
            {
                DeviceImage.GiveFeedback -= new GiveFeedbackEventHandler(TELLERAMatrixViewSlot_GiveFeedback);
                DeviceImage.DragOver -= new DragEventHandler(TELLERAMatrixViewSlot_DragOver);
                DeviceImage.MouseMove -= new MouseEventHandler(TELLERAMatrixViewSlot_MouseMove);
            }
        }

        /// <summary>
        /// Sets up the sub-controls of the slot (TextBox, Access Control Etc.) to support dragging+dropping
        /// </summary>
        /// <param name="control"></param>
        private void SetupSubControlDragDrop(FrameworkElement control)
        {
            // AllowDrop lets the child also be a drop target, so drags over the icon reach
            // DragOver instead of being refused by the child.
            control.GiveFeedback += new GiveFeedbackEventHandler(TELLERAMatrixViewSlot_GiveFeedback);
            control.DragOver += new DragEventHandler(TELLERAMatrixViewSlot_DragOver);
            control.MouseMove += new MouseEventHandler(TELLERAMatrixViewSlot_MouseMove);
            control.AllowDrop = true;
        }

        #region Handling dragging a slot to another slot position

        /// <summary>
        /// A left-button move starts a slot drag only when the parent is in system configuration,
        /// no drag is running, a press was recorded on a non-CIE slot, and this slot holds a
        /// device. A finished drag and the failed configuration, in-progress or class checks clear
        /// the shared state, so the next drag needs a new press.
        /// </summary>
        private void TELLERAMatrixViewSlot_MouseMove(object sender, MouseEventArgs e)
        {
            //If we're in configuration, and the mouse is left button pressed, allow drag
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (TheParent != null && TheParent.IsSystemConfigActive)
                {
                    if (slotDragInProgress == false && dragSlot != null && dragSlot.MyClass != SlotClass.CIE)
                    {
                        if (Device != null)
                        {
                            slotDragInProgress = true;
                            DataObject dragData = new DataObject();
                            Point TL = new Point(0, 0);
                            dragData.SetData("PosOffset", TL);
                            dragData.SetData("Object", this);


                            //We use THIS to drag the device into the other slot
                            dragData.SetData("SlotDrag", new SlotDrag(this));
                            // DoDragDrop blocks until the drop is done or cancelled, so the flags
                            // below are reset only after the target's DragDrop handler has run.
                            // The payload carries this slot under "Object", which DragDrop reads,
                            // and wrapped under "SlotDrag", which DragOver reads.
                            DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy);
                            slotDragInProgress = false;
                            dragSlot = null;
                        }
                    }
                    else
                    {
                        slotDragInProgress = false;
                        dragSlot = null;
                    }
                }
                else
                {
                    slotDragInProgress = false;
                    dragSlot = null;
                }
            }
        }

        /// <summary>
        /// Override invalidation points for when a drag completes. 
        /// Not used right now and is blank - let Windows feedback like it should
        /// </summary>
        private void TELLERAMatrixViewSlot_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
        }

        /// <summary>
        /// Sets the cursor type when a drag operation passes over a TELLERAMatrixViewSlot control
        /// Queries the effects and determines what elements to use based on:
        /// 
        /// DragDropEfects.Copy for a valid drop
        /// DragDropEffects.None for an invalid drop
        /// Everything else falls back to Windows Drag and Drop Feedback 
        /// 
        /// </summary>
        public static void TELLERAMatrixViewSlot_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // Turns off the default drag cursors only when the effects include Copy; other effects
            // keep the system cursors. An exception from the setter is written to the error log
            // and swallowed.
            if ((e.Effects & DragDropEffects.Copy) != 0)
            {
                try
                {
                    e.UseDefaultCursors = false;
                }
                catch (System.Exception ex)
                {
                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                }
            }
        }

        /// <summary>
        /// Callback for when a drag+drop enters a TELLERAMatrxiViewSlot
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TELLERAMatrixViewSlot_DragEnter(object sender, DragEventArgs e)
        {
        }

        /// <summary>
        /// Callback for when a drag+drop leaves a TELLERAMatrixViewSlot
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TELLERAMatrixViewSlot_DragLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Returns whether the slot class is Fire or Info
        /// </summary>
        /// <param name="sc"></param>
        private bool ClassIsFireInfo(TELLERAMatrixViewDeviceNew.SlotClass sc)
        {
            // Fire and Info are the classes the drag rules treat as interchangeable.
            return (sc == TELLERAMatrixViewDeviceNew.SlotClass.Fire || sc == TELLERAMatrixViewDeviceNew.SlotClass.Info);
        }
        /// <summary>
        /// Sets the Effects variable to the current drag+drop state (Copy or None depending on drag acceptance).
        /// Gets the current drag from e and determines if it is a valid operation
        /// 
        /// We provided this as a source of Drag&Drop operations:
        ///     - A device being dragged from slot to slot (device swaps) [SlotDrag]
        /// </summary>
        private void TELLERAMatrixViewSlot_DragOver(object sender, DragEventArgs e)
        {
            // Library drag: a temporary device is built from the icon type on every DragOver, only
            // to read PossibleZoneTypes. Fire and Info slots accept a non-RangeExtender icon whose
            // device can join that zone type, RangeExtender slots accept only the RangeExtender
            // icon, and CIE slots accept nothing.
            if ((TELLERA_UI_TabbedMenu.NewDeviceDrag)e.Data.GetData("DeviceType") != null)
            {
                //Receiving as a drag drop from the Device Library (New Device)

                //Create a device from library drag event
                TELLERA_UI_TabbedMenu.NewDeviceDrag DeviceTypeObject = (TELLERA_UI_TabbedMenu.NewDeviceDrag)e.Data.GetData("DeviceType");
                TELLERABasicDevice TempDevice = TELLERADeviceIcons.CreateDeviceFromIconType(DeviceTypeObject.IconType, DeviceTypeObject.UseDefaults);

                switch (MyClass)
                {
                    case SlotClass.CIE:
                        e.Effects = DragDropEffects.None;
                        break;
                    case SlotClass.Fire:
                        if (DeviceTypeObject.IconType != TELLERADeviceIcons.IconType.RangeExtender)
                        {
                            if (TempDevice.PossibleZoneTypes.Contains(FireInfoType.Fire))
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.None;
                            }
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                        }
                        break;
                    case SlotClass.Info:
                        if (DeviceTypeObject.IconType != TELLERADeviceIcons.IconType.RangeExtender)
                        {
                            if (TempDevice.PossibleZoneTypes.Contains(FireInfoType.Info))
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.None;
                            }
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                        }
                        break;
                    case SlotClass.RangeExtender:
                        e.Effects = (DeviceTypeObject.IconType == TELLERADeviceIcons.IconType.RangeExtender) ? DragDropEffects.Copy : DragDropEffects.None;
                        break;

                    default:
                        e.Effects = DragDropEffects.None;
                        break;
                }

                //We're not dragging to a slot with an existing device - disallow any (Swaps and otherwise) 
                if (e.Effects == DragDropEffects.Copy)
                {
                    if (Device != null)
                    {
                        e.Effects = DragDropEffects.None;
                    }
                }
            }
            else if (e.Data.GetData("SlotDrag") != null)
            {
                //Receiving as a slot drag from a 'Slot' (Swap or device addition from other slot)

                SlotDrag GetSlot = (SlotDrag)e.Data.GetData("SlotDrag");
                // Slot drag: a Fire or Info target accepts from a Fire or Info slot when the
                // dragged device can take the target's zone type. A RangeExtender target accepts
                // only from a RangeExtender slot, and a CIE target refuses.
                TELLERABasicDevice NewDevice = GetSlot.slot.Device;

                switch (MyClass)
                {
                    case SlotClass.CIE:
                        e.Effects = DragDropEffects.None;
                        break;
                    case SlotClass.Fire:
                        e.Effects = (ClassIsFireInfo(GetSlot.slot.MyClass) ? DragDropEffects.Copy : DragDropEffects.None);

                        if (ClassIsFireInfo(GetSlot.slot.MyClass))
                        {
                            if (NewDevice != null && NewDevice.PossibleZoneTypes.Contains(FireInfoType.Fire))
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.None;
                            }
                        }
                        break;
                    case SlotClass.Info:
                        e.Effects = (ClassIsFireInfo(GetSlot.slot.MyClass)) ? DragDropEffects.Copy : DragDropEffects.None;

                        if (ClassIsFireInfo(GetSlot.slot.MyClass))
                        {
                            if (NewDevice != null && NewDevice.PossibleZoneTypes.Contains(FireInfoType.Info))
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.None;
                            }
                        }
                        break;
                    case SlotClass.RangeExtender:
                        e.Effects = ((GetSlot.slot.MyClass == SlotClass.RangeExtender) ? DragDropEffects.Copy : DragDropEffects.None);
                        break;

                    default:
                        e.Effects = DragDropEffects.None;
                        break;
                }

                //Dragging onto a current device?
                //Setup according to if is/is-allowed-parent and current is/is-allowed-parent
                if (Device != null)
                {
                    // An occupied target overrides the class result. A parent-type device takes a
                    // non-parent device as a child whatever the slot classes. Otherwise the drop
                    // is a swap, allowed only when each device can take the other slot's zone
                    // type; for example, a Fire-only device cannot swap into an Info slot. An
                    // occupied RangeExtender slot refuses unless the parent rule applies.
                    if (Device.IsAParentDeviceType && !GetSlot.slot.Device.IsAParentDeviceType)
                    {
                        //If the current device is a valid parent type, and the dropped device isn't a parent, allow adding child device to parent
                        e.Effects = DragDropEffects.Copy;
                    }
                    else
                    {
                        if ((MyClass == SlotClass.Fire && NewDevice.PossibleZoneTypes.Contains(FireInfoType.Fire)) || (MyClass == SlotClass.Info && NewDevice.PossibleZoneTypes.Contains(FireInfoType.Info)))
                        {
                            if ((GetSlot.slot.MyClass == SlotClass.Fire && Device.PossibleZoneTypes.Contains(FireInfoType.Fire)) || (GetSlot.slot.MyClass == SlotClass.Info && Device.PossibleZoneTypes.Contains(FireInfoType.Info)))
                            {
                                e.Effects = DragDropEffects.Copy;
                            }
                            else
                            {
                                e.Effects = DragDropEffects.None;
                            }
                        }
                        else
                        {
                            e.Effects = DragDropEffects.None;
                        }
                    }
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }

            // Marking the event handled stops it bubbling, so containing elements do not replace
            // the effect chosen here.
            e.Handled = true;
        }

        /// <summary>
        /// Handle the drop operation of a drag+drop operation, based upon the effects setup in DragOver.
        /// 
        /// DevDrag:        The user has dragged from NewDevice, into a slot. We create a base device and setup type based on the result of the PropertyEditorDialog
        ///                 A new Device Drag is fired
        /// DeviceSlotDrag: The user has dragged a device from one slot into another slot. 
        ///                 Either the slot is empty or occupied. 
        ///                 If EMPTY: We load the new device into the slot and disable the unused element to prevent stray devices
        ///                 If OCCUPIED: We refer to TELLERA main configuration and swap ECS & Delays, then fire a swap
        ///                 
        /// </summary>
        private void TELLERAMatrixViewSlot_DragDrop(object sender, System.Windows.DragEventArgs e)
        {
            // Chooses the action by payload key. "DeviceType" is a new device from the library;
            // "Object" is a slot dragged from another slot, which may be reparented, swapped or
            // moved.
            MessageBoxResult MBoxResult;

            if (e.Data.GetData("DeviceType") != null)
            {
                //Receiving as a drag drop from the Device Library (New Device)
                TELLERA_UI_TabbedMenu.NewDeviceDrag DeviceTypeObject = (TELLERA_UI_TabbedMenu.NewDeviceDrag)e.Data.GetData("DeviceType");
                TELLERABasicDevice TempDevice = TELLERADeviceIcons.CreateDeviceFromIconType(DeviceTypeObject.IconType, DeviceTypeObject.UseDefaults);
                // Fire slots give Fire and every other class gives Info. Info devices with sounder
                // or beacon outputs then have their individual delays switched off.
                TempDevice.FireInfoType = (FireInfoTypeSetting)((MyClass == SlotClass.Fire) ? FireInfoType.Fire : FireInfoType.Info);

                //If it's an Info device, set all output delays to 0 (e.g. the -Del variables from the configuration tool)
                if (TempDevice.FireInfoType.Value == FireInfoType.Info)
                {
                    switch (TempDevice.DeviceType.Value)
                    {
                        case DeviceTypeSettings.Sounder:
                        case DeviceTypeSettings.SounderBeacon:
                        case DeviceTypeSettings.DualDetectorSounder:
                        case DeviceTypeSettings.DualDetectorSounderBeacon:
                        case DeviceTypeSettings.InfoSounderBeacon:
                            bool SounderExists = TheConfig.FindDeviceIOType(TempDevice, typeof(Output_Sounder), out int SounderType);
                            bool BeaconExists = TheConfig.FindDeviceIOType(TempDevice, typeof(Output_Beacon), out int BeaconType);

                            if (SounderExists)
                                ((Output_Sounder)TempDevice.Outputs[SounderType]).IndividualSounderDelay = EnableDisableSettings.Disabled;

                            if (BeaconExists)
                                ((Output_Beacon)TempDevice.Outputs[BeaconType]).IndividualBeaconDelay = EnableDisableSettings.Disabled;
                            break;
                    }
                }

                // The address is set to this slot's number. Placing the device is left to whoever
                // handles OnNewDeviceDrag.
                TempDevice.SetAddress(SlotNumber);
                OnNewDeviceDrag?.Invoke(this, TempDevice);
            }
            else if ((TELLERAMatrixViewDeviceNew)e.Data.GetData("Object") != null)
            {
                TELLERAMatrixViewDeviceNew GetSlot = (TELLERAMatrixViewDeviceNew)e.Data.GetData("Object");

                // Dropping a slot onto itself does nothing.
                if (GetSlot != this)
                {
                    if (IsOccupied)
                    {

                        //Adding to parent
                        if (Device.IsAParentDeviceType && !GetSlot.Device.IsAParentDeviceType)
                        {
                            // Reparents only if the dragged device is not already this device's
                            // child, and only after a Yes. The parent is then set, the
                            // configuration marked dirty, the y_initialised flag cleared on the
                            // first five EstCoords of every device in the configuration, and the
                            // source slot redrawn. Each device therefore needs at least five
                            // EstCoords entries.
                            if (Device != GetSlot.Device.GetParentDevice())
                            {
                                if (Form1.TheForm1.GetUserResponse(QuadeTo.Properties.Resources.MessageBox_ChangeParent, QuadeTo.Properties.Resources.MessageBox_Confirmation, System.Windows.MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                                {
                                    GetSlot.Device.SetParentDevice(Device);
                                    Form1.TheForm1.TheProj.TheConfig.SetDirtyFlag(true);
                                    foreach (TELLERABasicDevice iop in Form1.TheForm1.TheProj.TheConfig.AllDevices)
                                    {
                                        iop.EstCoords[0].y_initialised = false;
                                        iop.EstCoords[1].y_initialised = false;
                                        iop.EstCoords[2].y_initialised = false;
                                        iop.EstCoords[3].y_initialised = false;
                                        iop.EstCoords[4].y_initialised = false;
                                    }
                                    GetSlot.UpdateVisuals();
                                }
                            }
                        }
                        else if (((MyClass == SlotClass.Fire && GetSlot.Device.PossibleZoneTypes.Contains(FireInfoType.Fire))
                            || (MyClass == SlotClass.Info && GetSlot.Device.PossibleZoneTypes.Contains(FireInfoType.Info)))
                            && ((GetSlot.MyClass == SlotClass.Fire && Device.PossibleZoneTypes.Contains(FireInfoType.Fire))
                            || (GetSlot.MyClass == SlotClass.Info && Device.PossibleZoneTypes.Contains(FireInfoType.Info))))
                        {
                            // The swap confirmation is queued with BeginInvoke, so the dialog
                            // opens after this drop handler has returned. On Yes, OnSlotSwap
                            // receives the source, this slot and a null device.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                MBoxResult = Form1.TheForm1.GetUserResponse(QuadeTo.Properties.Resources.MessageBox_SureDeviceSwap, QuadeTo.Properties.Resources.MessageBox_Confirmation, System.Windows.MessageBoxButton.YesNo);

                                if (MBoxResult == System.Windows.MessageBoxResult.Yes)
                                {
                                    OnSlotSwap?.Invoke(GetSlot, this, null);
                                }
                            }));
                        }
                    }
                    else
                    {
                        // Move into an empty slot. The address and the zone and type updates must
                        // come before SetDevice, which refuses a device whose class or address
                        // does not match this slot. For example, an Info device dropped on Fire
                        // slot 9 gets address 9, the Fire zone with the same ID and the Fire type,
                        // so DeviceToSlotClass returns Fire and SetDevice accepts it.
                        TELLERABasicDevice MovedDevice = GetSlot.Device;
                        MovedDevice.SecretSetAddress(SlotNumber);

                        if (MyClass == SlotClass.Fire)
                        {
                            #region Zone and Info/Fire Type Handling
                            if (MovedDevice.FireInfoType.Value == FireInfoType.Info)
                            {
                                //Moving an Info device into a Fire slot: move it to the matching Fire zone
                                Zone ITZones = TheConfig.Zones.List.Where<Zone>((Func<Zone, bool>)((ZoneIteration) =>
                                {
                                    // Picks the first zone with the same ID and the Fire type. If
                                    // there is none, indexing the empty array throws
                                    // IndexOutOfRangeException.
                                    return (ZoneIteration.ID == MovedDevice.InZoneID.ID) && (ZoneIteration.TheType == Zone.ZoneType.Fire);
                                })).ToArray<Zone>()[0];
                                MovedDevice.InZoneID = ITZones;
                                // A DualIOUnit entering a Fire slot has both inputs switched to
                                // Fire activation.
                                if (MovedDevice.DeviceType.Value == DeviceTypeSettings.DualIOUnit)
                                {
                                    ((Input_Input)((DualIOUnit)MovedDevice).Inputs[0]).InputActivationType = InputFireInfoType.Fire;
                                    ((Input_Input)((DualIOUnit)MovedDevice).Inputs[1]).InputActivationType = InputFireInfoType.Fire;
                                }
                            }
                        }
                        else
                        {
                            // Any non-Fire target moves a Fire device to the Info zone with the
                            // same ID. The first-match rule and the exception when no such zone
                            // exists are the same as above.
                            if (MovedDevice.FireInfoType.Value == FireInfoType.Fire)
                            {
                                Zone FireZone = TheConfig.Zones.List.Where<Zone>((Func<Zone, bool>)((ZoneIteration) =>
                                {
                                    return (ZoneIteration.ID == MovedDevice.InZoneID.ID) && (ZoneIteration.TheType == Zone.ZoneType.Info);
                                })).ToArray<Zone>()[0];

                                MovedDevice.InZoneID = FireZone;
                            }
                        }

                        // The type follows the target slot: Fire for a Fire slot, Info otherwise.
                        // Info devices then lose individual sounder and beacon delays, and a
                        // DualIOUnit has both inputs switched to Alert.
                        MovedDevice.FireInfoType = (FireInfoTypeSetting)((MyClass == SlotClass.Fire) ? FireInfoType.Fire : FireInfoType.Info);

                        //If it's an Info device, set all output delays to 0 (e.g. the -Del variables from the configuration tool)
                        if (MovedDevice.FireInfoType.Value == FireInfoType.Info)
                        {
                            switch (MovedDevice.DeviceType.Value)
                            {
                                case DeviceTypeSettings.Sounder:
                                case DeviceTypeSettings.SounderBeacon:
                                case DeviceTypeSettings.DualDetectorSounder:
                                case DeviceTypeSettings.DualDetectorSounderBeacon:
                                case DeviceTypeSettings.InfoSounderBeacon:
                                    bool SounderExists = TheConfig.FindDeviceIOType(MovedDevice, typeof(Output_Sounder), out int SounderType);
                                    bool BeaconExists = TheConfig.FindDeviceIOType(MovedDevice, typeof(Output_Beacon), out int BeaconType);

                                    if (SounderExists)
                                        ((Output_Sounder)MovedDevice.Outputs[SounderType]).IndividualSounderDelay = EnableDisableSettings.Disabled;

                                    if (BeaconExists)
                                        ((Output_Beacon)MovedDevice.Outputs[BeaconType]).IndividualBeaconDelay = EnableDisableSettings.Disabled;
                                    break;

                                case DeviceTypeSettings.DualIOUnit:
                                    ((Input_Input)((DualIOUnit)MovedDevice).Inputs[0]).InputActivationType = InputFireInfoType.Alert;
                                    ((Input_Input)((DualIOUnit)MovedDevice).Inputs[1]).InputActivationType = InputFireInfoType.Alert;
                                    break;
                            }
                        }
                        #endregion

                        //clear the original device's event handler before shifting it to new slot
                        if (GetSlot.Device != null)
                        {
                            // Detaches the parent's FireInfoTypeChanged handler from the moving
                            // device. SetDevice below does not attach it again.
                            GetSlot.Device.FireInfoTypeChangedEvent -= TheParent.DeviceFireInfoTypeChanged;
                        }
                        // Order matters. Clearing Selected on the source also writes false into
                        // the device's flag. SetDevice then copies that false into this slot, and
                        // Selected = true afterwards marks both this slot and the device selected.
                        GetSlot.Selected = false;
                        GetSlot.SetDevice(null);

                        SetDevice(MovedDevice);
                        Selected = true;

                        OnSlotDrag?.Invoke(GetSlot, this, MovedDevice);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the slot class that matches the Device
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        public static SlotClass DeviceToSlotClass(TELLERABasicDevice device)
        {
            // CIE and RangeExtender are recognised by runtime type. Every other device is classed
            // by FireInfoType, and anything other than Fire maps to Info. A null device throws
            // when FireInfoType is read.
            if (device is CIE)
                return SlotClass.CIE;

            if (device is CaldaTia.RangeExtender)
                return SlotClass.RangeExtender;

            return (device.FireInfoType.Value != FireInfoType.Fire) ? SlotClass.Info : SlotClass.Fire;
        }


        /// <summary>
        /// Set the device to TELLERAMatrixSlot. 
        /// Returns ERROR_OK or ERROR_INVALID_PARENT_DEVICE
        /// </summary>
        /// <param name="device">The Device to Set</param>
        public TELLERAError SetDevice(TELLERABasicDevice device)
        {
            // Null clears the slot and restores full opacity. Otherwise the device is accepted
            // only if its slot class and its address, compared after a byte cast, match this slot.
            // On a mismatch nothing changes and ERROR_INVALID_PARENT_DEVICE is returned.
            if (device == null)
            {
                Device = null;
                Opacity = 1;
                UpdateVisuals();
                return ResultCode.ERROR_OK;
            }
            else if (MyClass == DeviceToSlotClass(device) &&
                SlotNumber == (byte)device.GetAddress())
            {
                Device = device;
                DeviceImage.Source = Device.DeviceIcon;

                // The enabled marker, the selection and the cleared timed marker are set straight
                // away. The queued redraw then works all three out again from the device.
                DeviceEnabled = device.Enabled;

                Selected = device.Selected;
                TimedEnabled = false;

                UpdateVisuals();

                return ResultCode.ERROR_OK;
            }
            else
            {
                return ResultCode.ERROR_INVALID_PARENT_DEVICE;
            }
        }

        public static Size DefaultRequiredSize
        {
            // Fixed size of 102 by 60 device-independent units.
            get { return new Size(102, 60); }
        }


        private void PassDownMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Records this slot as dragSlot and builds a box centred on the screen mouse position,
            // each side twice the system minimum drag distance. For example, a press at (500,300)
            // with minimums of 4 gives a box at (496,296) sized 8 by 8. OnSelected is then raised.
            // A null e comes from a touch press.
            Size dragSize = new Size(SystemParameters.MinimumHorizontalDragDistance, SystemParameters.MinimumVerticalDragDistance);

            //Setup to track the drag
            System.Drawing.Point p = System.Windows.Forms.Control.MousePosition;
            dragSlot = this;
            dragBox = new System.Drawing.Rectangle((int)(p.X - dragSize.Width), (int)(p.Y - dragSize.Height), (int)(dragSize.Width * 2), (int)(dragSize.Height * 2));

            //Feedback Selected
            OnSelected?.Invoke(this);

            //Mark event handled
            if (e != null)
                e.Handled = true;
        }

        //Register same interactions through touch as with Left Mouse clicks
        protected override void OnTouchDown(TouchEventArgs e)
        {
            (e.Source as FrameworkElement).CaptureTouch(e.TouchDevice);
            // Touch presses go to the mouse-down handler with a null argument, which it accepts.
            PassDownMouseDown(this, null);
            // The touch is captured to the touched element and treated as a mouse press, so it
            // sets dragSlot and raises OnSelected like a click.
            e.Handled = true;
        }
        protected override void OnTouchUp(TouchEventArgs e)
        {
            FrameworkElement fe = e.Source as FrameworkElement;
            // Without a FrameworkElement source, nothing is done: no capture release and no base
            // call.
            if (fe == null)
                return;

            // A lift counts as a click only inside the element's rendered bounds, in which case
            // OnMouseLeftButtonUp is called with null. Touch capture is released either way.
            TouchPoint tp = e.GetTouchPoint(fe);
            Rect r = new Rect(new Point(), fe.RenderSize);
            if (r.Contains(tp.Position))
            {
                OnMouseLeftButtonUp(null);
            }
            fe.ReleaseTouchCapture(e.TouchDevice);
            e.Handled = true;
            base.OnTouchUp(e);
        }
        /// <summary>
        /// Remove the device from the slot
        /// </summary>
        public TELLERAError RemoveDeviceFromSlot()
        {
            // Unlike SetDevice(null), this leaves Opacity as it is.
            Device = null;
            UpdateVisuals();
            return ResultCode.ERROR_OK;
        }

        private void TELLERAMatrixViewSlot_SizeChanged(object sender, EventArgs e)
        {
        }





        #endregion

        private bool DeviceEnabled
        {
            get
            {
                return _Enabled;
            }

            set
            {
                _Enabled = value;
                // Reads PartialEnabled. False shows the disabled image unless partial is set; true
                // hides the image unless partial is set, so a partial image already shown stays in
                // place.
                if (value == false)
                {
                    //If we're not a partial disable, then we're just disabled, so show the disabled graphic
                    if (!PartialEnabled)
                    {
                        DeviceDisable.Visibility = Visibility.Visible;
                        DeviceDisable.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\DeviceDisabled.png"));
                    }
                }
                else
                {
                    //if we're enabled, and we're not a partial, then just hide the graphic. If we are, its going to get set by the partialenable segment later
                    if (!PartialEnabled)
                    {
                        DeviceDisable.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        private bool PartialEnabled
        {
            get
            {
                return _PartialEnabled;
            }

            set
            {
                _PartialEnabled = value;
                // True shows the partial image whatever DeviceEnabled is. False hides the image
                // only when DeviceEnabled is true, so a fully disabled device keeps its marker.
                if (value == true)
                {
                    DeviceDisable.Visibility = Visibility.Visible;
                    DeviceDisable.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\PartialDisabled.png"));
                }
                else
                {
                    if (DeviceEnabled)
                    {
                        DeviceDisable.Visibility = Visibility.Hidden;
                    }
                }
            }
        }
        private bool TimedEnabled
        {
            get
            {
                return _TimeEnabled;
            }

            set
            {
                _TimeEnabled = value;
                // Controls only the egg-timer image and does not read the other two flags.
                if (value == true)
                {
                    TimeDisable.Visibility = Visibility.Visible;
                    TimeDisable.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\eggtimer.png"));
                }
                else
                {
                    TimeDisable.Visibility = Visibility.Hidden;
                }
                _TimeEnabled = value;
            }
        }

        //CHECK: DEVICE ENABLED BOX
        private void DeviceEnabledBox_Click(object sender, RoutedEventArgs e)
        {
            //set the isenabled value of the device class
            Device.Enabled = (EnableDisableSetting)DeviceEnabledBox.IsChecked.Value;

            // Writes the field directly instead of going through DeviceEnabled, so no disable
            // marker changes. Only Opacity reacts: 0.4 for a disabled device, 1 otherwise. The
            // device's setting is produced by casting the checkbox state to EnableDisableSetting.
            _Enabled = DeviceEnabledBox.IsChecked.Value;

            //set the opacity of the device slot based on if the device is enabled or disabled
            if (!_Enabled)
            {
                Opacity = 0.4;
            }
            else
            {
                Opacity = 1;
            }
        }

        public void ConvertImagetoBytes(System.Windows.Media.Imaging.BitmapSource source, out ImageDetails target)
        {
            // Bits per pixel are divided by 8 in integer arithmetic. For example, 100 px wide at
            // 32 bpp gives 400 bytes per row, and 100 rows need 40,000 bytes. Rows are taken as
            // unpadded, since the same stride goes to CopyPixels here and to WritePixels later.
            int stride = source.PixelWidth * (source.Format.BitsPerPixel / 8);
            target.stride = stride;
            target.BaseData = new byte[stride * source.PixelHeight];

            source.CopyPixels(target.BaseData, stride, 0);

            // Size, DPI and pixel format are kept so RenderImage can build a WriteableBitmap
            // matching the source.
            target.BasePixelWidth = source.PixelWidth;
            target.BasePixelHeight = source.PixelHeight;
            target.BaseDpiX = source.DpiX;
            target.BaseDpiY = source.DpiY;
            target.BaseFormat = source.Format;
        }

        private void Slot_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A double-click raises OnOpened with this slot.
            OnOpened?.Invoke(this);
        }
    }
}
