using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CaldaTia;
using QuadeTo.Resources;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Path label of the estimate views: sits half way between the parent's anchor
    /// (PathViewStartPoint) and PathEnd, shows the link budget left on the path and colours itself
    /// good, low or offline. The budget is worked out as in TELLERA_UI_PathView, from the device's
    /// estimated path length (a new PV2PathLength recalculates it), the device tile's path loss
    /// settings and the obstructing materials, which a click on the label lets the user pick.
    /// </summary>
    public partial class TELLERA_UI_PathView2 : UserControl
    {
        private readonly TELLERAEstViewDeviceNew _theParent;

        public TELLERABasicDevice TheDevice { get; set; }

        public List<TELLERA_UI_PathView.MaterialLoss> MaterialsList = new List<TELLERA_UI_PathView.MaterialLoss>();
        public ObservableCollection<string> MaterialTypesList = new ObservableCollection<string>();

        public TELLERA_UI_PathLossWidget PathLossWidget = null;
        private Popup PathLossPopup = new Popup();

        public double ObscurationLoss { get; private set; }

        public TELLERA_UI_PathView2(TELLERABasicDevice Device, TELLERAEstViewDeviceNew Parent)
        {
            InitializeComponent();
            TheDevice = Device;
            _theParent = Parent;
            // The same material list as the plan view's path label.
            for (int i = 0; i <= 18; i++)
            {
                string material = MoreTextStrings.ResourceManager.GetString("PathMaterial_" + i.ToString());
                if (material != null)
                {
                    TELLERA_UI_PathView.MaterialLoss loss = new TELLERA_UI_PathView.MaterialLoss(material);
                    MaterialsList.Add(loss);
                    MaterialTypesList.Add(loss.Name);
                }
            }
        }

        public static readonly DependencyProperty EstSignalStatusProperty =
            DependencyProperty.Register("EstSignalStatus", typeof(SignalSetting), typeof(TELLERA_UI_PathView2),
                new FrameworkPropertyMetadata(SignalSetting.Unknown));
        public static readonly DependencyProperty PathViewStartPointProperty =
            DependencyProperty.Register("PathViewStartPoint", typeof(Point), typeof(TELLERA_UI_PathView2),
                new FrameworkPropertyMetadata(new Point(0, 0), OnEndChanged));
        public static readonly DependencyProperty PathViewEndPointProperty =
            DependencyProperty.Register("PathViewEndPoint", typeof(Point), typeof(TELLERA_UI_PathView2),
                new FrameworkPropertyMetadata(new Point(0, 0)));
        public static readonly DependencyProperty PathEndProperty =
            DependencyProperty.Register("PathEnd", typeof(Point), typeof(TELLERA_UI_PathView2),
                new FrameworkPropertyMetadata(new Point(0, 0), OnEndChanged));
        public static readonly DependencyProperty PV2PathLengthProperty =
            DependencyProperty.Register("PV2PathLength", typeof(double), typeof(TELLERA_UI_PathView2),
                new FrameworkPropertyMetadata(0.0, OnPathLengthChanged));
        public static readonly DependencyProperty PathLossProperty =
            DependencyProperty.Register("PathLoss", typeof(double), typeof(TELLERA_UI_PathView2),
                new FrameworkPropertyMetadata(0.0));

        public double PV2PathLength
        {
            get { return (double)GetValue(PV2PathLengthProperty); }
        }

        public double PathLoss
        {
            get { return (double)GetValue(PathLossProperty); }
            private set
            {
                SetValue(PathLossProperty, value);
                EstLoss.Text = value.ToString("F1") + "dB";
            }
        }

        private static void OnEndChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_PathView2 view = (TELLERA_UI_PathView2)sender;
            Point start = (Point)view.GetValue(PathViewStartPointProperty);
            Point end = (Point)view.GetValue(PathEndProperty);
            // Centred on the middle of the path; the label is 70 by 22.
            Canvas.SetLeft(view, (start.X + end.X) / 2 - 35);
            Canvas.SetTop(view, (start.Y + end.Y) / 2 - 11);
        }

        private static void OnPathLengthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((TELLERA_UI_PathView2)sender).RecalculateLoss();
        }

        public void RecalculateLoss()
        {
            Dispatcher.BeginInvoke(new Action(_RecalculateLoss));
        }

        private void _RecalculateLoss()
        {
            if (TheDevice == null || _theParent?.PathLossSettings == null)
                return;

            SignalPathLossSettings settings = _theParent.PathLossSettings;
            // The device's estimated length: the link budget view does not bind PV2PathLength.
            double pathLength = TheDevice.EstCoords[TheDevice.GetParentIndex()].PathLength;
            // A device not yet placed on the scale has length 0, whose log would make the budget
            // infinite; it is taken as the scale's shortest distance.
            if (pathLength < settings.MIN_DISTANCE) pathLength = settings.MIN_DISTANCE;
            if (Form1.TheForm1.DistanceUnits == DistanceUnits.Feet)
            {
                pathLength /= 3.2808;
            }

            // Free space path loss at 868 MHz, less the antenna gains.
            double freePathLoss = 20 * Math.Log10(pathLength) + 20 * Math.Log10(8.68e8) + 20 * Math.Log10(4 * Math.PI / 300000000)
                - settings.TX_ANT_GAIN - settings.RX_ANT_GAIN;

            int[] materials = TheDevice.PathLosses[TheDevice.GetParentIndex()]._materials;
            ObscurationLoss = 0.0;
            for (int i = 0; i < materials.Length; i++)
            {
                ObscurationLoss -= MaterialsList[materials[i]].Loss;
            }

            double linkBudget = settings.LINK_BUDGET - freePathLoss + ObscurationLoss;
            if (linkBudget < 0) linkBudget = 0.0;
            PathLoss = linkBudget;

            SignalSetting status;
            if (linkBudget > settings.GOOD_LIMIT)
            {
                BoundRect.Fill = Brushes.YellowGreen;
                status = SignalSetting.GoodSignal;
            }
            else if (linkBudget >= settings.LOW_LIMIT)
            {
                BoundRect.Fill = Brushes.Orange;
                status = SignalSetting.LowSignal;
            }
            else
            {
                BoundRect.Fill = Brushes.Red;
                status = SignalSetting.Offline;
            }
            SetValue(EstSignalStatusProperty, status);
        }

        private void Control_MouseUp(object sender, MouseButtonEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(OpenPathLossWidget));
        }

        private void OpenPathLossWidget()
        {
            PathLossWidget = new TELLERA_UI_PathLossWidget(this);
            PathLossWidget.OnCloseRequest += ClosePopup;

            PathLossPopup.IsOpen = false;
            PathLossPopup = new Popup
            {
                AllowsTransparency = true,
                Child = PathLossWidget,
                Placement = PlacementMode.MousePoint,
                HorizontalOffset = 15,
                VerticalOffset = 15,
                PlacementTarget = this,
                IsOpen = true
            };
        }

        public void ClosePopup()
        {
            PathLossPopup.IsOpen = false;
            PathLossPopup.Child = null;
            PathLossWidget.OnCloseRequest -= ClosePopup;
            PathLossWidget = null;
        }
    }
}
