/*
 * Draws a square outline with a soft coloured glow as a rotatable canvas element. Two open path
 * figures are combined into one DrawingImage shown by an Image child: a small outlined square of
 * side Length and a larger gradient-filled square of side Length2, both extending right from
 * Position. Any change to Position, Length, Length2, Angle or ElementEnabled runs OnParamsChanged,
 * which moves the segment end points, shifts the Image and rotates the whole canvas about
 * Position. The figures' start points follow Position through a binding instead.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QuadeTo
{
    public sealed class ShadowBox : Canvas
    {
        /// <summary>
        /// All five properties share OnParamsChanged, so setting any one recomputes everything; the
        /// callback does not run for default values, so nothing is placed until a property is first
        /// set.
        /// </summary>
        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register("Position", typeof(Point),
            typeof(ShadowBox), new FrameworkPropertyMetadata(new Point(), OnParamsChanged));

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double),
            typeof(ShadowBox), new FrameworkPropertyMetadata(0.0, OnParamsChanged));

        public double Length
        {
            get { return (double)GetValue(LengthProperty); }
            set { SetValue(LengthProperty, value); }
        }

        public static readonly DependencyProperty Length2Property = DependencyProperty.Register("Length2", typeof(double),
            typeof(ShadowBox), new FrameworkPropertyMetadata(0.0, OnParamsChanged));

        public double Length2
        {
            get { return (double)GetValue(Length2Property); }
            set { SetValue(Length2Property, value); }
        }

        /// <summary>
        /// In degrees, applied clockwise about Position by a RotateTransform.
        /// </summary>
        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double),
            typeof(ShadowBox), new FrameworkPropertyMetadata(0.0, OnParamsChanged));

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// When false, changes still move the Image and reset the brush, but the segment points and
        /// rotation keep their last values.
        /// </summary>
        public static readonly DependencyProperty ElementEnabledProperty = DependencyProperty.Register("ElementEnabled", typeof(bool),
            typeof(ShadowBox), new FrameworkPropertyMetadata(true, OnParamsChanged));

        public bool ElementEnabled
        {
            get { return (bool)GetValue(ElementEnabledProperty); }
            set { SetValue(ElementEnabledProperty, value); }
        }
        private static void OnParamsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {

            var aShadowBox = (ShadowBox)sender;
            // Puts the Image's top-left at the larger box's top-left corner; with Position
            // (100,50) and Length2 40 the margin is left 100, top 30.
            aShadowBox.anImage.Margin = new Thickness(aShadowBox.Position.X, aShadowBox.Position.Y - aShadowBox.Length2/2, 0, 0);

            // In relative brush coordinates the ellipse is centred on the middle of the filled
            // box's left edge, RadiusX 1.0 spans its full width, and Pad keeps everything beyond
            // the radius at the last, fully transparent stop.
            aShadowBox.shadowbrush.Center = new Point(0, 0.5);
            aShadowBox.shadowbrush.RadiusX = 1.0;
            aShadowBox.shadowbrush.RadiusY = 0.65;
            aShadowBox.shadowbrush.SpreadMethod = GradientSpreadMethod.Pad;

            // Each figure runs from Position up the left edge, then right, down, left and back to
            // Position; Position (100,50) with Length 20 gives (100,40), (120,40), (120,60),
            // (100,60), (100,50), so Position is the midpoint of the left side.
            if (aShadowBox.ElementEnabled)
            {
                // corners of smaller shadow box, which is Length
                aShadowBox.v1seg.Point = new Point(aShadowBox.Position.X, aShadowBox.Position.Y - aShadowBox.Length/2);
                aShadowBox.h1seg.Point = new Point(aShadowBox.Position.X + aShadowBox.Length, aShadowBox.Position.Y - aShadowBox.Length/2);
                aShadowBox.v2seg.Point = new Point(aShadowBox.Position.X + aShadowBox.Length, aShadowBox.Position.Y + aShadowBox.Length/2);
                aShadowBox.h2seg.Point = new Point(aShadowBox.Position.X, aShadowBox.Position.Y + aShadowBox.Length/2);
                aShadowBox.v3seg.Point = new Point(aShadowBox.Position.X, aShadowBox.Position.Y);

                // corners of larger shadow box, which is Length2
                aShadowBox.v1seg2.Point = new Point(aShadowBox.Position.X, aShadowBox.Position.Y - aShadowBox.Length2 / 2);
                aShadowBox.h1seg2.Point = new Point(aShadowBox.Position.X + aShadowBox.Length2, aShadowBox.Position.Y - aShadowBox.Length2 / 2);
                aShadowBox.v2seg2.Point = new Point(aShadowBox.Position.X + aShadowBox.Length2, aShadowBox.Position.Y + aShadowBox.Length2 / 2);
                aShadowBox.h2seg2.Point = new Point(aShadowBox.Position.X, aShadowBox.Position.Y + aShadowBox.Length2 / 2);
                aShadowBox.v3seg2.Point = new Point(aShadowBox.Position.X, aShadowBox.Position.Y);

                // Rotates the whole canvas, Image included, about Position, so the left-edge
                // midpoint stays fixed.
                aShadowBox.RenderTransform = new RotateTransform(aShadowBox.Angle, aShadowBox.Position.X, aShadowBox.Position.Y);
            }
        }
        /// <summary>
        /// Read only by the constructor to build the pens and gradient, so setting it later leaves
        /// the drawing unchanged.
        /// </summary>
        public Color Colour { set; get; }

        private readonly Image anImage;

        /// <summary>
        /// End points of the small outlined figure, drawn in the order v1, h1, v2, h2, v3.
        /// </summary>
        private readonly LineSegment v1seg;
        private readonly LineSegment v2seg;
        private readonly LineSegment v3seg;
        private readonly LineSegment h1seg;
        private readonly LineSegment h2seg;

        /// <summary>
        /// The same five end points for the larger, gradient-filled figure.
        /// </summary>
        private readonly LineSegment v1seg2;
        private readonly LineSegment v2seg2;
        private readonly LineSegment v3seg2;
        private readonly LineSegment h1seg2;
        private readonly LineSegment h2seg2;

        /// <summary>
        /// OnParamsChanged re-applies its centre and radii on every property change.
        /// </summary>
        private readonly RadialGradientBrush shadowbrush;
        private readonly BindingBase positionBinding;


        /// <summary>
        /// Not called by the constructor; sets the whole canvas, outline included, to quarter
        /// opacity.
        /// </summary>
        public void Initialise()
        {
            Opacity = 0.25;
        }

        public ShadowBox(Color theColour)
        {
            Colour = theColour;
            positionBinding = new Binding { Source = this, Path = new PropertyPath(PositionProperty) };

            // sort out the shadow box
            v1seg = new LineSegment(new Point(), true);
            v2seg = new LineSegment(new Point(), true);
            v3seg = new LineSegment(new Point(), true);
            h1seg = new LineSegment(new Point(), true);
            h2seg = new LineSegment(new Point(), true);

            v1seg2 = new LineSegment(new Point(), true);
            v2seg2 = new LineSegment(new Point(), true);
            v3seg2 = new LineSegment(new Point(), true);
            h1seg2 = new LineSegment(new Point(), true);
            h2seg2 = new LineSegment(new Point(), true);

            // The closed flag is false, but the final v3 segment brings each figure back to its
            // start; all points stay at (0,0) until OnParamsChanged sets them.
            var box = new PathFigure(new Point(), new LineSegment[] { v1seg, h1seg, v2seg, h2seg, v3seg }, false);
            var geo = new PathGeometry(new PathFigure[] { box });

            var box2 = new PathFigure(new Point(), new LineSegment[] { v1seg2, h1seg2, v2seg2, h2seg2, v3seg2 }, false);
            var geo2 = new PathGeometry(new PathFigure[] { box2 });

            // StartPoint tracks Position through the binding, while OnParamsChanged moves the
            // segment end points.
            BindingOperations.SetBinding(box, PathFigure.StartPointProperty, positionBinding);
            BindingOperations.SetBinding(box2, PathFigure.StartPointProperty, positionBinding);

            var shadow1 = new GeometryDrawing { Geometry = geo };
            var shadow2 = new GeometryDrawing { Geometry = geo2 };

            // outline is drawn in the colour, and the shadow fades out from it
            shadowbrush = new RadialGradientBrush();
            var aColour = Colour;
            // Alpha 125 of 255 gives a roughly half-opaque inner colour that fades to transparent
            // at offset 1; Color is a struct, so Colour keeps its own alpha.
            aColour.A = 125;
            var bgstop1 = new GradientStop { Color = aColour, Offset = 0 };
            shadowbrush.GradientStops.Add(bgstop1);
            aColour.A = 0;
            var bgstop2 = new GradientStop { Color = aColour, Offset = 1 };
            shadowbrush.GradientStops.Add(bgstop2);

            // The small figure is the visible 2-pixel outline with a transparent fill; the large
            // one has no visible edge and shows only the gradient.
            shadow1.Pen = new Pen(new SolidColorBrush(Colour), 2);

            shadow1.Brush = new SolidColorBrush(Colors.Transparent);
            shadow2.Pen = new Pen(new SolidColorBrush(Colors.Transparent), 0);
            shadow2.Brush = shadowbrush;

            // Children render in order, so shadow2's gradient is drawn over shadow1's outline.
            var drawing = new DrawingGroup { Children = { shadow1, shadow2 } };

            var source = new DrawingImage(drawing);
            // Stretch None keeps the drawing at its natural size, so the Margin set in
            // OnParamsChanged maps directly to canvas coordinates.
            anImage = new Image { Source = source, Stretch = Stretch.None, HorizontalAlignment = HorizontalAlignment.Left };
            Children.Add(anImage);
        }

        public void Clear()
        {
            // Removes bindings whose target is this ShadowBox itself.
            BindingOperations.ClearAllBindings(this);
        }

        public bool Enabled;
    }
}
