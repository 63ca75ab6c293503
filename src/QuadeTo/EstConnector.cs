using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using CaldaTia;

namespace QuadeTo
{
    /// <summary>
    /// The estimate-view line from a device (EndPoint) to its parent (StartPoint), coloured by the
    /// path estimate's SignalStatus and faded while the device is disabled. A link to a range
    /// extender is drawn dashed.
    /// </summary>
    public class EstConnector : Shape
    {
        public static readonly DependencyProperty StartPointProperty = DependencyProperty.Register("StartPoint", typeof(Point),
            typeof(EstConnector), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Point StartPoint
        {
            get { return (Point)GetValue(StartPointProperty); }
            set { SetValue(StartPointProperty, value); }
        }

        public static readonly DependencyProperty EndPointProperty = DependencyProperty.Register("EndPoint", typeof(Point),
            typeof(EstConnector), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Point EndPoint
        {
            get { return (Point)GetValue(EndPointProperty); }
            set { SetValue(EndPointProperty, value); }
        }

        public static readonly DependencyProperty SourceEnabledProperty = DependencyProperty.Register("SourceEnabled", typeof(bool),
            typeof(EstConnector), new FrameworkPropertyMetadata(true, OnSourceEnabledChanged));

        public bool SourceEnabled
        {
            get { return (bool)GetValue(SourceEnabledProperty); }
            set { SetValue(SourceEnabledProperty, value); }
        }

        public static readonly DependencyProperty SignalStatusProperty = DependencyProperty.Register("SignalStatus", typeof(SignalSetting),
            typeof(EstConnector), new FrameworkPropertyMetadata(SignalSetting.Unknown, OnSignalStatusChanged));

        public SignalSetting SignalStatus
        {
            get { return (SignalSetting)GetValue(SignalStatusProperty); }
            set { SetValue(SignalStatusProperty, value); }
        }

        /// <summary>
        /// A link from a disabled source is drawn at 0.3 opacity rather than hidden.
        /// </summary>
        private static void OnSourceEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((EstConnector)sender).Opacity = (bool)e.NewValue ? 1.0 : 0.3;
        }

        private static void OnSignalStatusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var aConnector = (EstConnector)sender;
            // The current Stroke is the fallback, so a status outside the mapped values keeps the
            // brush already set.
            aConnector.Stroke = Connector.SignalBrush((SignalSetting)e.NewValue, aConnector.Stroke);
        }

        private double _StrokeScaleFactor = 1;
        public double StrokeScaleFactor
        {
            get { return _StrokeScaleFactor; }
            // Thickness equals the factor here, half of what Connector draws for the same factor.
            // A factor of 2 gives 2 here and 4 there.
            set { _StrokeScaleFactor = value; StrokeThickness = value; }
        }

        public EstConnector(object view, bool ParentIsRangeExtender)
        {
            // Gray matches the Unknown brush from SignalBrush. While the status is still Unknown,
            // the line looks the same before and after Initialise.
            Stroke = Brushes.Gray;
            // Dash lengths are multiples of StrokeThickness: 4 drawn, then 2 blank. At thickness
            // 1.5 that is 6 units drawn and 3 left blank.
            if (ParentIsRangeExtender)
                StrokeDashArray = new DoubleCollection { 4, 2 };
        }

        protected override Geometry DefiningGeometry => new LineGeometry(StartPoint, EndPoint);

        public void Initialise()
        {
            StrokeThickness = _StrokeScaleFactor;
            IsHitTestVisible = false;
            // These two lines apply what the callbacks would set. The defaults, Unknown and true,
            // never trigger the callbacks.
            Stroke = Connector.SignalBrush(SignalStatus, Stroke);
            Opacity = SourceEnabled ? 1.0 : 0.3;
        }
    }
}
