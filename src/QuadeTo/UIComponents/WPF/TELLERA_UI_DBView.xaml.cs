/*
 * Places an image control on a Canvas so that the image's center sits at the midpoint of a line
 * defined by two endpoint dependency properties. Changing either endpoint runs a callback that
 * takes that end's new value and the other end's current value, computes the midpoint on each
 * axis, shifts it back by half the image's width and height, and writes Canvas.Left and
 * Canvas.Top. Location reads those attached values back. Because each callback uses the other
 * endpoint's current value, moving both ends gives the final position only after the second
 * assignment.
 */
using System.Windows;
using System.Windows.Controls;


namespace QuadeTo.UIComponents.WPF {
    /// <summary>
    /// Interaction logic for TELLERA_UI_DBView.xaml
    /// </summary>
    public partial class TELLERA_UI_DBView : UserControl {

        public Point Location {
            get {
                // Canvas.GetLeft and GetTop return NaN until the position has been set.
                return (new Point(Canvas.GetLeft(this), Canvas.GetTop(this)));
            }
        }

        /// <summary>
        /// Both endpoints start at (0, 0), and the callback does not fire for that default.
        /// </summary>
        public static readonly DependencyProperty LineEnd1Property = DependencyProperty.Register(nameof(LineEnd1),
                                                                                                 typeof(Point),
                                                                                                 typeof(TELLERA_UI_DBView),
                                                                                                 new FrameworkPropertyMetadata(new Point(0, 0),
                                                                                                                               OnLine1EndChanged));

        public Point LineEnd1 {
            get { return (Point)GetValue(LineEnd1Property); }
            set { SetValue(LineEnd1Property, value); }
        }

        public static readonly DependencyProperty LineEnd2Property = DependencyProperty.Register(nameof(LineEnd2),
                                                                                                 typeof(Point),
                                                                                                 typeof(TELLERA_UI_DBView),
                                                                                                 new FrameworkPropertyMetadata(new Point(0, 0),
                                                                                                                               OnLine2EndChanged));
        public Point LineEnd2 {
            get { return (Point)GetValue(LineEnd2Property); }
            set { SetValue(LineEnd2Property, value); }
        }

        private static void OnLine1EndChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            double CenterX = 0.0, CenterY = 0.0;

            var pt1 = (Point)e.NewValue;
            var pt2 = ((TELLERA_UI_DBView)sender).LineEnd2;

            // Both branches give the midpoint, and the comparison only orders the subtraction. For
            // example, X values of 40 and 100 give 100 - 30 = 70 either way.
            if (pt2.X > pt1.X)
                CenterX = pt2.X - ((pt2.X - pt1.X) / 2);
            else
                CenterX = pt1.X - ((pt1.X - pt2.X) / 2);

            if (pt2.Y > pt1.Y)
                CenterY = pt2.Y - ((pt2.Y - pt1.Y) / 2);
            else
                CenterY = pt1.Y - ((pt1.Y - pt2.Y) / 2);

            // Shifting by half the image size centers it on the midpoint. For example, a midpoint
            // of (70, 50) with a 32 x 32 image gives Left 54 and Top 34. An image with no explicit
            // Width or Height makes these NaN.
            CenterX -= ((TELLERA_UI_DBView)sender).db_image.Width / 2;
            CenterY -= ((TELLERA_UI_DBView)sender).db_image.Height / 2;

            // These attached values affect layout only while the control's parent is a Canvas.
            Canvas.SetLeft((TELLERA_UI_DBView)sender, CenterX);
            Canvas.SetTop((TELLERA_UI_DBView)sender, CenterY);
        }

        /// <summary>
        /// Mirrors OnLine1EndChanged with the roles swapped: the new value is the second endpoint,
        /// and the stored LineEnd1 is the first.
        /// </summary>
        private static void OnLine2EndChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) {
            double CenterX = 0.0, CenterY = 0.0;

            var pt1 = ((TELLERA_UI_DBView)sender).LineEnd1;
            var pt2 = (Point)e.NewValue;

            if (pt2.X > pt1.X)
                CenterX = pt2.X - ((pt2.X - pt1.X) / 2);
            else
                CenterX = pt1.X - ((pt1.X - pt2.X) / 2);

            if (pt2.Y > pt1.Y)
                CenterY = pt2.Y - ((pt2.Y - pt1.Y) / 2);
            else
                CenterY = pt1.Y - ((pt1.Y - pt2.Y) / 2);

            CenterX -= ((TELLERA_UI_DBView)sender).db_image.Width / 2;
            CenterY -= ((TELLERA_UI_DBView)sender).db_image.Height / 2;

            Canvas.SetLeft((TELLERA_UI_DBView)sender, CenterX);
            Canvas.SetTop((TELLERA_UI_DBView)sender, CenterY);

        }

        /// <summary>
        /// Set only by the overload constructor, so it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        public Canvas TheCanvas;

        #region Constructors

        public TELLERA_UI_DBView() {
            InitializeComponent();
        }

        public TELLERA_UI_DBView(Canvas TheDestinationCanvas) {
            InitializeComponent();
            TheCanvas = TheDestinationCanvas;
        } 

        #endregion
    }
}
