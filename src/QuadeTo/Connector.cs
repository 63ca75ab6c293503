using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using CaldaTia;

namespace QuadeTo
{
    /// <summary>
    /// The plan-view line from a device to its parent. It follows both anchor points, shows only
    /// while LinkEnabled, takes its colour from Colour (or from SignalStatus once that is bound to
    /// a path estimate) and throbs while ThrobEnabled.
    /// </summary>
    public class Connector : Shape
    {
        /// <summary>
        /// AffectsRender and AffectsMeasure make a change to either anchor redraw the line.
        /// DefiningGeometry builds a new LineGeometry on each pass, so the line always runs from
        /// the current Source to the current Destination.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(Point),
            typeof(Connector), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Point Source
        {
            get { return (Point)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        public static readonly DependencyProperty DestinationProperty = DependencyProperty.Register("Destination", typeof(Point),
            typeof(Connector), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.AffectsMeasure));

        public Point Destination
        {
            get { return (Point)GetValue(DestinationProperty); }
            set { SetValue(DestinationProperty, value); }
        }

        /// <summary>
        /// The default of true never fires OnLinkEnabledChanged, because the callback runs only
        /// when the value changes. Initialise sets Visibility from LinkEnabled to cover that case.
        /// </summary>
        public static readonly DependencyProperty LinkEnabledProperty = DependencyProperty.Register("LinkEnabled", typeof(bool),
            typeof(Connector), new FrameworkPropertyMetadata(true, OnLinkEnabledChanged));

        public bool LinkEnabled
        {
            get { return (bool)GetValue(LinkEnabledProperty); }
            set { SetValue(LinkEnabledProperty, value); }
        }

        /// <summary>
        /// While SignalStatus keeps its Unknown default the callback never runs, so the stroke
        /// keeps whatever Colour was set. Unlike EstConnector, Initialise does not apply
        /// SignalBrush here.
        /// </summary>
        public static readonly DependencyProperty SignalStatusProperty = DependencyProperty.Register("SignalStatus", typeof(SignalSetting),
            typeof(Connector), new FrameworkPropertyMetadata(SignalSetting.Unknown, OnSignalStatusChanged));

        public SignalSetting SignalStatus
        {
            get { return (SignalSetting)GetValue(SignalStatusProperty); }
            set { SetValue(SignalStatusProperty, value); }
        }

        /// <summary>
        /// A disabled link is made Hidden rather than Collapsed, so it keeps its place in layout.
        /// </summary>
        private static void OnLinkEnabledChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Connector)sender).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// The current Colour is passed as the fallback, so a status outside the four mapped values
        /// leaves the stroke unchanged.
        /// </summary>
        private static void OnSignalStatusChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((Connector)sender).Colour = SignalBrush((SignalSetting)e.NewValue, ((Connector)sender).Colour);
        }

        /// <summary>
        /// Good green, low orange, offline red, unknown gray; any other status keeps the brush.
        /// </summary>
        internal static Brush SignalBrush(SignalSetting status, Brush otherwise)
        {
            switch (status)
            {
                case SignalSetting.GoodSignal: return Brushes.Green;
                case SignalSetting.LowSignal: return Brushes.Orange;
                case SignalSetting.Offline: return Brushes.Red;
                case SignalSetting.Unknown: return Brushes.Gray;
                default: return otherwise;
            }
        }

        /// <summary>
        /// Colour is another name for Stroke. Setting either one changes the same brush, and a
        /// later SignalStatus change overwrites it.
        /// </summary>
        public Brush Colour
        {
            get { return Stroke; }
            set { Stroke = value; }
        }

        private bool _ThrobEnabled;
        public bool ThrobEnabled
        {
            get { return _ThrobEnabled; }
            set
            {
                _ThrobEnabled = value;
                // Opacity runs from 1.0 to 0.2 over 0.75 s and then back, so one full throb takes
                // 1.5 s and repeats forever. Passing null removes the animation, and Opacity
                // returns to its base value.
                if (value)
                    BeginAnimation(OpacityProperty, new DoubleAnimation(1.0, 0.2, TimeSpan.FromSeconds(0.75)) { AutoReverse = true, RepeatBehavior = RepeatBehavior.Forever });
                else
                    BeginAnimation(OpacityProperty, null);
            }
        }

        private double _StrokeScaleFactor = 1;
        public double StrokeScaleFactor
        {
            get { return _StrokeScaleFactor; }
            // Thickness is twice the factor. For example, a factor of 1.5 gives a thickness of 3.
            set { _StrokeScaleFactor = value; StrokeThickness = 2 * value; }
        }

        protected override Geometry DefiningGeometry => new LineGeometry(Source, Destination);

        public void Initialise()
        {
            // The field starts at 1, but nothing applies it to StrokeThickness before this line.
            // Without Initialise the line keeps Shape's default thickness of 1 rather than 2.
            StrokeThickness = 2 * _StrokeScaleFactor;
            // Hit testing is off, so clicks pass through the line to whatever lies under it.
            IsHitTestVisible = false;
            Visibility = LinkEnabled ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
