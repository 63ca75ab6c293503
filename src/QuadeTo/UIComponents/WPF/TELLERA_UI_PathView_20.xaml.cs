/*
 * Shows a path label centred between two line ends on a floor-plan canvas and estimates whether
 * the radio link along that path is usable. Changing either end or the background zoom moves the
 * label to the midpoint and turns the pixel distance into a path length, using the owner's
 * per-floor pixel and floor scales. Setting PathLength through its wrapper forwards it to the
 * parent device view and queues a recalculation on the dispatcher. That recalculation subtracts
 * free-space loss and the device's selected material losses from a fixed budget, then colours the
 * label and sets the signal status. Clicking the label opens a loss widget in a popup that all
 * instances share.
 */
using QuadeTo.Resources;
using CaldaTia;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.TextFormatting;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_PathView.xaml
    /// </summary>
    /// 
    public partial class TELLERA_UI_PathView : UserControl
    {
        /// <summary>
        /// Reads the attached Canvas.Left and Canvas.Top that the position callbacks set; WPF
        /// returns NaN for either one until it has been set.
        /// </summary>
        public Point Location
        {
            get
            {
                double left = Canvas.GetLeft(this);
                double top = Canvas.GetTop(this);
                return new Point(left, top);
            }
        }
        

        /// <summary>
        /// _theOwner supplies the per-floor scale settings, and _theParent receives every
        /// PathLength written through the wrapper. _thedevice supplies the parent index and
        /// material selections and receives the signal status. Dispose clears all three.
        /// </summary>
        private TELLERAPlanViewNew _theOwner;
        private TELLERAPlanViewDeviceNew _theParent;
        private TELLERABasicDevice _thedevice;

        public TELLERABasicDevice TheDevice
        {
            get { return _thedevice; }
            set { _thedevice = value; }
        }
        // Constants
        public double LINK_BUDGET_TOTAL = 130;
        /// <summary>
        /// Thresholds on the remaining budget in dB: above GOOD_LIMIT is good, from LOW_LIMIT up to
        /// GOOD_LIMIT is low, and anything below LOW_LIMIT is offline.
        /// </summary>
        public int GOOD_LIMIT = 20;
        public int LOW_LIMIT = 1;
        /// <summary>
        /// Antenna gains in dB are subtracted from the free-space loss, so raising them raises the
        /// remaining budget.
        /// </summary>
        public double TX_ANT_GAIN = 1;
        public double RX_ANT_GAIN = 1;

        /// <summary>
        /// value of the overal link budget for the path
        /// </summary>
        private double _LinkBudget;
        /// <summary>
        /// Remaining budget in dB: LINK_BUDGET_TOTAL minus free-space loss plus the
        /// zero-or-negative obstruction total, clamped at zero; only _RecalculateLoss writes it.
        /// </summary>
        public double LinkBudget
        {
            get { return _LinkBudget; }
            set
            {
                _LinkBudget = value;
            }
        }

        /// <summary>
        /// List of all material types available for selection
        /// </summary>
        public List<MaterialLoss> MaterialsList = new List<MaterialLoss>();
        /// <summary>
        /// Holds the same names as MaterialsList in the same order, so a position in one matches
        /// the entry at that position in the other.
        /// </summary>
        public ObservableCollection<string> MaterialTypesList = new ObservableCollection<string>();

        /// <summary>
        /// The material selections from the obstruction loss widget
        /// </summary>
        private int[] _materials;
        public int[] Materials
        {
            get { return _materials; }
            set { _materials = value; }
        }

        /// <summary>
        /// The owner, parent and device must be supplied here, because the position callbacks and
        /// the PathLength setter dereference them.
        /// </summary>
        public TELLERA_UI_PathView(TELLERAPlanViewDeviceNew Parent, TELLERABasicDevice TheDevice, TELLERAPlanViewNew Owner)
        {
            InitializeComponent();
            _thedevice = TheDevice;
            _theOwner = Owner;
            _theParent = Parent;

            // Load the selectable materials from the resource strings
            string materialKey = "PathMaterial_";
            ToolTip hint;
            // Reads keys PathMaterial_0 through PathMaterial_18. A missing key is skipped and
            // later entries move up, so a stored material index counts only keys that exist. Every
            // string found becomes an entry, even one MaterialLoss cannot parse, which gets an
            // empty name and zero loss.
            for (int i = 0; i <= 18; i++)
            {
                string material = MoreTextStrings.ResourceManager.GetString(materialKey + i.ToString());
                if (material != null)
                {
                    MaterialLoss loss = new MaterialLoss(material);
                    MaterialsList.Add(loss);
                    MaterialTypesList.Add(loss.Name);
                }
            }
            PlusRing.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\plus_ring.png"));
            hint = new ToolTip { Content = QuadeTo.Properties.Resources.PathEstimateHint };
            PlusRing.ToolTip = hint;
        }

        /// <summary>
        /// Drops the three references and removes this view's close handler from the shared widget.
        /// Because the widget field is static, the removal only has an effect when the current
        /// widget was opened by this view.
        /// </summary>
        public void Dispose()
        {
            _thedevice = null;
            _theOwner = null;
            _theParent = null;
            if (PathLossWidget != null)
            {
                PathLossWidget.OnCloseRequest -= this.ClosePopup;
            }
        }

        /// <summary>
        /// A simple class delcaration to allow for easy acces to the loss underlying loss value for each material
        /// </summary>
        public class MaterialLoss
        {
            private string _name;
            public string Name
            {
                get { return _name; }
                set { _name = value; }
            }
            private double _loss;
            public double Loss
            {
                get { return _loss; }
                set { _loss = value; }
            }
            public MaterialLoss(string name, double loss)
            {
                _name = name;
                _loss = loss;
            }
            /// <summary>
            /// Creates the Loss object from loading from the intl resource strings. 
            /// - parses out the loss value that is encapsulated in "| |" and seperates it out to be used for easy number crunching
            /// </summary>
            /// <param name="name"></param>
            public MaterialLoss(string name)
            {
                // Expects exactly one '|': the text before it is the name and the text after it is
                // the loss. Parsing allows only digits and a decimal point in en-GB format, so a
                // sign, spaces or grouping make TryParse fail and leave the loss at 0. Example:
                // "Wall|8.5" gives Name "Wall   -8.5dB" and Loss 8.5, and "Air|0" gives Name "Air"
                // and Loss 0.
                char[] delimiterChars = { '|' };
                string[] words = name.Split(delimiterChars);
                NumberStyles style = System.Globalization.NumberStyles.AllowDecimalPoint;
                CultureInfo culture = CultureInfo.CreateSpecificCulture("en-GB");

                // These defaults stay when the string has no '|' or has more than one, for example
                // "a|b|c", which splits into three parts.
                _name = "";
                _loss = 0.0;
                if (words.Count() == 2)
                {
                    double val;
                    double.TryParse(words[1], style, culture, out val);
                    // A zero loss, whether written or left by a failed parse, shows the bare name;
                    // any other loss is appended with a minus sign and one decimal.
                    if (val == 0)
                    {
                        _name = words[0];
                    }
                    else
                    {
                        _name = words[0] + "   -" + val.ToString("F1") + "dB";
                    }
                    _loss = val;
                }
            }
        }

        public static readonly DependencyProperty EstSignalStatusProperty =
            DependencyProperty.Register("EstSignalStatus", typeof(SignalSetting), typeof(TELLERA_UI_PathView),
                                            new FrameworkPropertyMetadata(CaldaTia.SignalSetting.Unknown));


        /// <summary>
        /// A (0,0) end counts as not yet placed. While either end is at (0,0), the callbacks
        /// neither move the label nor change the length.
        /// </summary>
        public static readonly DependencyProperty PathEnd1Property =
            DependencyProperty.Register("PathEnd1", typeof(Point), typeof(TELLERA_UI_PathView),
                                            new FrameworkPropertyMetadata(new Point(0.0, 0.0), OnPath1EndChanged));
        public Point LineEnd1
        {
            get { return (Point)GetValue(PathEnd1Property); }
            set { SetValue(PathEnd1Property, value); }

        }

        public static readonly DependencyProperty PathEnd2Property =
            DependencyProperty.Register("PathEnd2",
                                        typeof(Point),
                                        typeof(TELLERA_UI_PathView),
                                        new FrameworkPropertyMetadata(new Point(0.0, 0.0), OnPath2EndChanged));
        public Point LineEnd2
        {
            get { return (Point)GetValue(PathEnd2Property); }
            set { SetValue(PathEnd2Property, value); }
        }
        /// <summary>
        /// Both branches find the point halfway between the ends. Example: ends (100,50) and
        /// (300,250) with an 80 by 30 BoundRect give midpoint (200,150) and Canvas position
        /// (160,135). The distance floors to 282 pixels, so at 2 pixels per unit and zoom 1
        /// PathLength becomes floor(282 / 2 / 1) = 141.
        /// </summary>
        private static void OnPath1EndChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            double xloc = 0.0;
            double yloc = 0.0;
            int curfloor = TELLERAPlanViewNew.SelectedFloor;
            double pixcm = 0;
            double res = 0;
            Point LEnd1 = (Point)e.NewValue;
            Point LEnd2 = ((TELLERA_UI_PathView)sender).LineEnd2;

            if (LEnd1 != new Point(0, 0) && LEnd2 != new Point(0, 0))
            {
                res = Math.Floor(Math.Sqrt((Math.Pow(LEnd1.X - LEnd2.X, 2.0) + (Math.Pow(LEnd1.Y - LEnd2.Y, 2.0)))));
                if (LEnd2.X > LEnd1.X)
                {
                    xloc = LEnd2.X - (LEnd2.X - LEnd1.X) / 2;
                }
                else
                {
                    xloc = LEnd1.X - (LEnd1.X - LEnd2.X) / 2;
                }
                if (LEnd2.Y > LEnd1.Y)
                {
                    yloc = LEnd2.Y - (LEnd2.Y - LEnd1.Y) / 2;
                }
                else
                {
                    yloc = LEnd1.Y - (LEnd1.Y - LEnd2.Y) / 2;
                }
                xloc = xloc - ((TELLERA_UI_PathView)sender).BoundRect.Width / 2;
                yloc = yloc - ((TELLERA_UI_PathView)sender).BoundRect.Height / 2;
                Canvas.SetLeft((TELLERA_UI_PathView)sender, xloc);
                Canvas.SetTop((TELLERA_UI_PathView)sender, yloc);
            }
            

                // Moving a path line end will update the path length                
                if (curfloor >= 0 && curfloor < 4)
                {
                // Only selected floors 0 to 3 index the scale arrays. A FloorScale of zero or
                // below leaves pixcm at 0.
                if (((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[curfloor] > 0.0)
                    {
                        pixcm = ((TELLERA_UI_PathView)sender)._theOwner.Settings.PixelScale[curfloor] /
                                        ((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[curfloor];
                    }
                }
                else
                {
                // For any other selected floor, the device's own floor is used, taking
                // PlanCoords.Floor as 1-based, so floor 1 reads index 0.
                int floor = ((TELLERA_UI_PathView)sender).TheDevice.PlanCoords.Floor - 1;

                if (((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[floor] > 0.0)
                    {
                        pixcm = ((TELLERA_UI_PathView)sender)._theOwner.Settings.PixelScale[floor] /
                                        ((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[floor];
                    }
                }

                // A pixcm of 0.1 or less, including an unscaled floor, or a zero distance leaves
                // PathLength unchanged. Assigning through the wrapper also pushes the value to the
                // parent view and queues a loss recalculation.
                if (              
                    (pixcm > 0.1) &&
                    (res != 0)
                    )
                {
                    ((TELLERA_UI_PathView)sender).PathLength = Math.Floor(res / pixcm / ((TELLERA_UI_PathView)sender).BGZoom);
                    ((TELLERA_UI_PathView)sender).TheDevice.GetParentIndex();
                }
            
        }
        /// <summary>
        /// Places the label as the first end does, but the distance is not floored and the zoom is
        /// divided in after flooring. With 282.84 pixels, 2 pixels per unit and zoom 2 this gives
        /// floor(141.42) / 2 = 70.5, where the first end's formula gives floor(282 / 2 / 2) = 70. A
        /// selected floor outside 0 to 3 leaves pixcm at 0, so the length stays unchanged.
        /// </summary>
        private static void OnPath2EndChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            double xloc = 0.0;
            double yloc = 0.0;
            int curfloor = TELLERAPlanViewNew.SelectedFloor;
            double pixcm = 0;
            double res = 0;
            Point LEnd1 = ((TELLERA_UI_PathView)sender).LineEnd1;
            Point LEnd2 = (Point)e.NewValue;
            if (LEnd1 != new Point(0, 0) && LEnd2 != new Point(0, 0))
            {
                res = Math.Sqrt((Math.Pow(LEnd1.X - LEnd2.X, 2.0) + (Math.Pow(LEnd1.Y - LEnd2.Y, 2.0))));
                if (LEnd2.X > LEnd1.X)
                {
                    xloc = LEnd2.X - (LEnd2.X - LEnd1.X) / 2;
                }
                else
                {
                    xloc = LEnd1.X - (LEnd1.X - LEnd2.X) / 2;
                }
                if (LEnd2.Y > LEnd1.Y)
                {
                    yloc = LEnd2.Y - (LEnd2.Y - LEnd1.Y) / 2;
                }
                else
                {
                    yloc = LEnd1.Y - (LEnd1.Y - LEnd2.Y) / 2;
                }
                xloc = xloc - ((TELLERA_UI_PathView)sender).BoundRect.Width / 2;
                yloc = yloc - ((TELLERA_UI_PathView)sender).BoundRect.Height / 2;
                Canvas.SetLeft((TELLERA_UI_PathView)sender, xloc);
                Canvas.SetTop((TELLERA_UI_PathView)sender, yloc);
            }
                if (curfloor >= 0 && curfloor < 4)
                {
                if (((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[curfloor] > 0.0)
                    {
                        pixcm = ((TELLERA_UI_PathView)sender)._theOwner.Settings.PixelScale[curfloor] /
                                        ((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[curfloor];
                    }
                }
                if (
                    pixcm > 0.1 && 
                    res != 0)
                {
                    ((TELLERA_UI_PathView)sender).PathLength = Math.Floor(res / pixcm) / ((TELLERA_UI_PathView)sender).BGZoom;
                    ((TELLERA_UI_PathView)sender).TheDevice.GetParentIndex();
                }
            
        }

        public static readonly DependencyProperty BackgroundZoomProperty =
            DependencyProperty.Register("BackgroundZoom",
                                        typeof(double),
                                        typeof(TELLERA_UI_PathView),
                                        new FrameworkPropertyMetadata(1.0, new PropertyChangedCallback(OnBackgroundZoomChanged)));

        /// <summary>
        /// Runs on any change of the property, including one from a binding. It repositions the
        /// label and rescales the length by the new zoom from the event, so 282.84 pixels at 2
        /// pixels per unit and zoom 2 give floor(141.42) / 2 = 70.5. The owner check skips the
        /// length update once Dispose has cleared _theOwner.
        /// </summary>
        private static void OnBackgroundZoomChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            double xloc = 0.0;
            double yloc = 0.0;
            int curfloor = TELLERAPlanViewNew.SelectedFloor;
            double pixcm = 0;
            double res = 0;
            Point LEnd1 = ((TELLERA_UI_PathView)sender).LineEnd1;
            Point LEnd2 = ((TELLERA_UI_PathView)sender).LineEnd2;
            
                if (LEnd1 != new Point(0, 0) && LEnd2 != new Point(0, 0))
                {
                    res = Math.Sqrt((Math.Pow(LEnd1.X - LEnd2.X, 2.0) + (Math.Pow(LEnd1.Y - LEnd2.Y, 2.0))));
                    if (LEnd2.X > LEnd1.X)
                    {
                        xloc = LEnd2.X - (LEnd2.X - LEnd1.X) / 2;
                    }
                    else
                    {
                        xloc = LEnd1.X - (LEnd1.X - LEnd2.X) / 2;
                    }
                    if (LEnd2.Y > LEnd1.Y)
                    {
                        yloc = LEnd2.Y - (LEnd2.Y - LEnd1.Y) / 2;
                    }
                    else
                    {
                        yloc = LEnd1.Y - (LEnd1.Y - LEnd2.Y) / 2;
                    }
                    xloc = xloc - ((TELLERA_UI_PathView)sender).BoundRect.Width / 2;
                    yloc = yloc - ((TELLERA_UI_PathView)sender).BoundRect.Height / 2;
                    Canvas.SetLeft((TELLERA_UI_PathView)sender, xloc);
                    Canvas.SetTop((TELLERA_UI_PathView)sender, yloc);
                }
                if (((TELLERA_UI_PathView)sender)._theOwner != null)
                {
                    if (curfloor >= 0 && curfloor < 4)
                    {
                        if (((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[curfloor] > 0.0)
                        {
                            pixcm = ((TELLERA_UI_PathView)sender)._theOwner.Settings.PixelScale[curfloor] /
                                            ((TELLERA_UI_PathView)sender)._theOwner.Settings.FloorScale[curfloor];
                        }
                    }
                    if (pixcm > 0.1 && res != 0)
                    {
                        ((TELLERA_UI_PathView)sender).PathLength = Math.Floor(res / pixcm) / (double)e.NewValue;
                        ((TELLERA_UI_PathView)sender).TheDevice.GetParentIndex();
                }
                }
            
        }

        public double BGZoom
        {
            get { return (double)GetValue(BackgroundZoomProperty); }
            // Only assignments through this wrapper run RecalculateLoss. A binding or a direct
            // SetValue reaches only OnBackgroundZoomChanged.
            set
            {
                SetValue(BackgroundZoomProperty, value);
                RecalculateLoss();
            }
        }
        /// <summary>
        /// Two-way by default. As with BGZoom, only assignments through the wrapper forward the
        /// value to the parent view and queue RecalculateLoss; a binding write does neither.
        /// </summary>
        public static readonly DependencyProperty PathLengthProperty =
            DependencyProperty.Register("PathLength",
                                        typeof(double),
                                        typeof(TELLERA_UI_PathView),
                                        new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public double PathLength
        {
            get { return (double)GetValue(PathLengthProperty); }
            set
            {
                SetValue(PathLengthProperty, value);
                // Requires _theParent, which the constructor sets and Dispose clears.
                _theParent.PathLength = value;
                RecalculateLoss(); 
            }
        }
        public static readonly DependencyProperty ObstructionLossProperty =
            DependencyProperty.Register("ObstructionLoss",
                                        typeof(double),
                                        typeof(TELLERA_UI_PathView),
                                        new FrameworkPropertyMetadata((double)0));
        /// <summary>
        /// Stored under the registered name ObstructionLoss. _RecalculateLoss writes it once per
        /// material slot, so each running sum briefly becomes the property value.
        /// </summary>
        public double ObscurationLoss
        {
            get { return (double)GetValue(ObstructionLossProperty); }
            set
            {
                SetValue(ObstructionLossProperty, value);

            }
        }
        public static readonly DependencyProperty PathLossProperty =
            DependencyProperty.Register("PathLoss",
                                        typeof(double),
                                        typeof(TELLERA_UI_PathView),
                                        new FrameworkPropertyMetadata((double)0));
        /// <summary>
        /// Holds the remaining link budget computed by _RecalculateLoss. The wrapper mirrors it
        /// into EstLoss with one decimal, so 80.79 shows as "80.8dB".
        /// </summary>
        public double PathLoss
        {
            get { return (double)GetValue(PathLossProperty); }
            set
            {
                SetValue(PathLossProperty, value);
                EstLoss.Text = value.ToString("F1") + "dB";
            }
        }
        public static readonly DependencyProperty PathStatusProperty =
            DependencyProperty.Register("PathStatus",
                                        typeof(SignalSetting),
                                        typeof(TELLERA_UI_PathView),
                                        new FrameworkPropertyMetadata(SignalSetting.Unknown, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// Set by _RecalculateLoss to the same band as the device's SignalStatus.
        /// </summary>
        public SignalSetting PathStatus
        {
            get { return (SignalSetting)GetValue(PathStatusProperty); }
            set { SetValue(PathStatusProperty, value); }
        }

        // Popup Window helper methods and properties for handling the opening and management of widgets
        private static Popup PathLossPopup = new Popup();
        /// <summary>
        /// Both fields are static, so every path view shares one popup, and opening the widget from
        /// one view replaces whatever another view had open.
        /// </summary>
        public static TELLERA_UI_PathLossWidget PathLossWidget = null;

        /// <summary>
        /// Deferring through the dispatcher opens the popup after the mouse-up handling has
        /// finished, not inside it.
        /// </summary>
        private void Control_MouseUp(object sender, MouseButtonEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new UpdatePopupDelegate(_UpdatePopup), new object[] { TheDevice });
        }

        public delegate void UpdatePopupDelegate(TELLERABasicDevice _theDevice);

        /// <summary>
        /// Called when the path label is clicked.
        /// - Create a new path obstruction loss widget window and display it.
        /// </summary>
        /// <param name="_theDevice"></param>
        private void _UpdatePopup(TELLERABasicDevice _theDevice)
        {
            // Create new widget instance for this path and show it in a popup at the mouse position
            PathLossWidget = new TELLERA_UI_PathLossWidget(this);
            // ClosePopup and Dispose later remove this subscription.
            PathLossWidget.OnCloseRequest += this.ClosePopup;

            // The previous popup is closed before it is replaced; otherwise it would stay open
            // with nothing left referring to it.
            PathLossPopup.IsOpen = false;
            PathLossPopup = new Popup();
            PathLossPopup.AllowsTransparency = true;
            PathLossPopup.Child = PathLossWidget;
            // MousePoint placement with 15-pixel offsets puts the widget just below and to the
            // right of the cursor.
            PathLossPopup.Placement = PlacementMode.MousePoint;
            PathLossPopup.HorizontalOffset = 15;
            PathLossPopup.VerticalOffset = 15;
            PathLossPopup.PlacementTarget = this;
            PathLossPopup.IsOpen = true;

        }

        /// <summary>
        /// Detaching Child frees the widget from this popup. Removing the handler stops a closed
        /// widget from calling back into this view.
        /// </summary>
        public void ClosePopup()
        {
            PathLossPopup.IsOpen = false;
            PathLossPopup.Child = null;
            PathLossWidget.OnCloseRequest -= this.ClosePopup;
        }

        public delegate void RecalculateDelegate();

        /// <summary>
        /// Queues _RecalculateLoss instead of running it, so it runs after the current setter or
        /// callback has finished and reads the latest PathLength. Each call queues one more run.
        /// </summary>
        public void RecalculateLoss()
        {
            this.Dispatcher.BeginInvoke(new RecalculateDelegate(_RecalculateLoss), new object[] { });
        }

        /// <summary>
        /// Does nothing when no device is attached. Otherwise it recomputes the remaining budget
        /// and sets the colour, PathStatus and the device's SignalStatus from it.
        /// </summary>
        private void _RecalculateLoss()
        {
            if (TheDevice != null)
            {
                // parentIndex picks the PathLosses entry of the device that holds the eight
                // material selections.
                int parentIndex = TheDevice.GetParentIndex();

                    double pathLength = PathLength;

                    // A length under one unit (0 once floored, or not measured yet) is taken as one
                    // unit, since the log of a zero length would make the budget infinite.
                    if (pathLength < 1) pathLength = 1;

                    // Convert the TAG file length units to SI units (meters) before continuing
                    if (Form1.TheForm1.DistanceUnits == CaldaTia.DistanceUnits.Feet)
                    {
                        // Divides by 3.2808 feet per metre, so 100 ft becomes about 30.48 m.
                        pathLength /= 3.2808;
                    }

                    // Free space path loss = 20*log10(d) + 20*log10(freqHz) + 20*log10(4pi / c)
                    double freePathLoss = 20 * Math.Log10(pathLength) + 20 * Math.Log10(8.68e8) + 20 * Math.Log10(4 * Math.PI / 300000000);
                    // With the constants above, 10 m gives 20 + 178.77 - 147.56 = 51.21 dB, and
                    // each tenfold longer path adds 20 dB. The two 1 dB gains lower this to 49.21,
                    // leaving 130 - 49.21 = 80.79.
                    freePathLoss = freePathLoss - TX_ANT_GAIN - RX_ANT_GAIN;


                    // LinkBudget = Tag Link Budget - Free space path loss - Materials loss
                    LinkBudget = LINK_BUDGET_TOTAL - freePathLoss;


                    // Iterate through the materials list to determine the total loss
                    ObscurationLoss = 0.0;
                    // Exactly eight slots are read. Each stored value is a position in
                    // MaterialsList, so every slot must be below the list's count. Since parsed
                    // losses are never negative, the total ends zero or negative. Example: two
                    // slots at 8.5 dB and six at zero-loss entries give -17, so 80.79 - 17 =
                    // 63.79.
                    for (int i = 0; i < 8; i++)
                    {
                        ObscurationLoss -= MaterialsList[TheDevice.PathLosses[parentIndex]._materials[i]].Loss;
                    }
                    LinkBudget = LinkBudget + ObscurationLoss;

                    // After clamping, the lowest shown value is 0.0dB, which falls in the offline
                    // band.
                    if (LinkBudget < 0) LinkBudget = 0.0;

                PathLoss = LinkBudget;
                // 63.79 is above 20 and gives YellowGreen and GoodSignal; 5 gives Orange and
                // LowSignal; 0.5 gives Red and Offline. The cast to SignalState converts by the
                // enum's underlying number.
                if (PathLoss > GOOD_LIMIT)
                {
                    BoundRect.Fill = Brushes.YellowGreen;
                    _thedevice.SignalStatus = (SignalState)SignalSetting.GoodSignal;
                    PathStatus = SignalSetting.GoodSignal;
                }
                else if (PathLoss >= LOW_LIMIT)
                {
                    BoundRect.Fill = Brushes.Orange;
                    _thedevice.SignalStatus = (SignalState)SignalSetting.LowSignal;
                    PathStatus = SignalSetting.LowSignal;
                }
                else
                {
                    BoundRect.Fill = Brushes.Red;
                    _thedevice.SignalStatus = (SignalState)SignalSetting.Offline;
                    PathStatus = SignalSetting.Offline;
                }
            }
        }
    }
}
