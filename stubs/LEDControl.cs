// Stand-in for the LED control library the panel view (UserInterfaceView) uses; the library itself is not
// available. A round lamp in a grid: the view flashes it by swapping the grid's image for the static lamp images.
using System.Windows.Controls;
using System.Windows.Media;

namespace WpfApplication1
{
    public class LEDControl : UserControl
    {
        public enum LED_States
        {
            Off = 0,
            On = 1,
            Slow = 2,
            Fast = 3,
        }

        public static readonly ImageSource RedLED = Lamp(Colors.Red);
        public static readonly ImageSource BlueLED = Lamp(Colors.Blue);
        public static readonly ImageSource YellowLED = Lamp(Colors.Yellow);
        public static readonly ImageSource GreenLED = Lamp(Colors.Green);
        public static readonly ImageSource BlankLED = Lamp(Colors.DimGray);

        public Grid TheGrid = new Grid();
        public Color LEDColor = Colors.Red;
        private LED_States _Lit;

        public LEDControl()
        {
            TheGrid.Children.Add(new Image { Source = BlankLED, Width = 16, Height = 16 });
            Content = TheGrid;
        }

        /// <summary>
        /// On shows the lamp's colour and Off the blank lamp; the flashing states start lit and are
        /// then toggled by the view's flash timer.
        /// </summary>
        public LED_States Lit
        {
            get { return _Lit; }
            set
            {
                _Lit = value;
                ((Image)TheGrid.Children[0]).Source = (value == LED_States.Off) ? BlankLED : LampOf(LEDColor);
            }
        }

        private static ImageSource LampOf(Color colour)
        {
            if (colour == Colors.Blue) return BlueLED;
            if (colour == Colors.Yellow) return YellowLED;
            if (colour == Colors.Green) return GreenLED;
            return RedLED;
        }

        private static ImageSource Lamp(Color colour)
        {
            var lamp = new DrawingImage(new GeometryDrawing(new SolidColorBrush(colour), new Pen(Brushes.Black, 1),
                new EllipseGeometry(new System.Windows.Point(8, 8), 7, 7)));
            lamp.Freeze();
            return lamp;
        }
    }
}
