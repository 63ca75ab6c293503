using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QuadeTo
{
    /// <summary>
    /// The range rings of a plan-view device (the round counterpart of ShadowBox): a glow that
    /// fades out to Radius (maximum range) and two rings at Radius1 and Radius2, all centred on
    /// Position. With ElementEnabled off only the rings are drawn (a plain marker).
    /// </summary>
    public sealed class ShadowRing : Canvas
    {
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Point),
            typeof(ShadowRing), new FrameworkPropertyMetadata(new Point(), OnParamsChanged));

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double),
            typeof(ShadowRing), new FrameworkPropertyMetadata(0.0, OnParamsChanged));

        public double Radius
        {
            get { return (double)GetValue(RadiusProperty); }
            set { SetValue(RadiusProperty, value); }
        }

        public static readonly DependencyProperty Radius1Property = DependencyProperty.Register("Radius1", typeof(double),
            typeof(ShadowRing), new FrameworkPropertyMetadata(0.0, OnParamsChanged));

        public double Radius1
        {
            get { return (double)GetValue(Radius1Property); }
            set { SetValue(Radius1Property, value); }
        }

        public static readonly DependencyProperty Radius2Property = DependencyProperty.Register("Radius2", typeof(double),
            typeof(ShadowRing), new FrameworkPropertyMetadata(0.0, OnParamsChanged));

        public double Radius2
        {
            get { return (double)GetValue(Radius2Property); }
            set { SetValue(Radius2Property, value); }
        }

        public static readonly DependencyProperty StrokeWidthProperty = DependencyProperty.Register("StrokeWidth", typeof(double),
            typeof(ShadowRing), new FrameworkPropertyMetadata(1.0, OnParamsChanged));

        public double StrokeWidth
        {
            get { return (double)GetValue(StrokeWidthProperty); }
            set { SetValue(StrokeWidthProperty, value); }
        }

        public static readonly DependencyProperty ElementEnabledProperty = DependencyProperty.Register("ElementEnabled", typeof(bool),
            typeof(ShadowRing), new FrameworkPropertyMetadata(true, OnParamsChanged));

        public bool ElementEnabled
        {
            get { return (bool)GetValue(ElementEnabledProperty); }
            set { SetValue(ElementEnabledProperty, value); }
        }

        /// <summary>
        /// Every property shares this handler, and it reapplies all six values each time, so the
        /// order in which they are set never matters. It runs only when a value changes. Until then
        /// the geometries keep their own defaults (centre 0,0, radius 0), and the rings keep the
        /// thickness set in the constructor.
        /// </summary>
        private static void OnParamsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var aShadowRing = (ShadowRing)sender;

            aShadowRing.shadow.Center = aShadowRing.Position;
            aShadowRing.shadow.RadiusX = aShadowRing.shadow.RadiusY = aShadowRing.Radius;
            aShadowRing.ring1.Center = aShadowRing.Position;
            aShadowRing.ring1.RadiusX = aShadowRing.ring1.RadiusY = aShadowRing.Radius1;
            aShadowRing.ring2.Center = aShadowRing.Position;
            aShadowRing.ring2.RadiusX = aShadowRing.ring2.RadiusY = aShadowRing.Radius2;

            // Only the glow is hidden; both rings stay visible, leaving a plain marker.
            aShadowRing.shadowPath.Visibility = aShadowRing.ElementEnabled ? Visibility.Visible : Visibility.Hidden;
            aShadowRing.ring1Path.StrokeThickness = aShadowRing.StrokeWidth;
            aShadowRing.ring2Path.StrokeThickness = aShadowRing.StrokeWidth;
        }

        /// <summary>
        /// Only the constructor reads Colour, to build the brushes, so setting it later leaves the
        /// drawing unchanged.
        /// </summary>
        public Color Colour { set; get; }

        private readonly EllipseGeometry shadow = new EllipseGeometry();
        private readonly EllipseGeometry ring1 = new EllipseGeometry();
        private readonly EllipseGeometry ring2 = new EllipseGeometry();
        private readonly Path shadowPath;
        private readonly Path ring1Path;
        private readonly Path ring2Path;

        public ShadowRing(Color theColour)
        {
            Colour = theColour;

            // The glow keeps the colour's hue and fades from alpha 125 at the centre to 0 at
            // Radius, like the glow of ShadowBox.
            var shadowbrush = new RadialGradientBrush();
            // Color is a struct, so aColour is a copy: changing its alpha leaves Colour intact,
            // and each stop is given its own value.
            var aColour = Colour;
            aColour.A = 125;
            shadowbrush.GradientStops.Add(new GradientStop { Color = aColour, Offset = 0 });
            aColour.A = 0;
            shadowbrush.GradientStops.Add(new GradientStop { Color = aColour, Offset = 1 });

            // This opacity multiplies the gradient's alpha, so the centre ends at about 125 × 0.5
            // ≈ 62 of 255.
            shadowPath = new Path { Data = shadow, Fill = shadowbrush, Opacity = 0.5 };
            ring1Path = new Path { Data = ring1, Stroke = new SolidColorBrush(Colour), StrokeThickness = StrokeWidth };
            // Dash lengths are in multiples of the stroke thickness: with StrokeWidth 2 this gives
            // an 8-unit dash and a 4-unit gap.
            ring2Path = new Path { Data = ring2, Stroke = new SolidColorBrush(Colour), StrokeThickness = StrokeWidth, StrokeDashArray = new DoubleCollection { 4, 2 } };

            // The glow is added first so both rings are drawn over it.
            Children.Add(shadowPath);
            Children.Add(ring1Path);
            Children.Add(ring2Path);
            // Mouse input passes through to whatever lies beneath the rings.
            IsHitTestVisible = false;
        }
    }
}
