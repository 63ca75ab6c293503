/*
 * Builds a menu panel of three screen buttons of type TELLERAButton2 and reports a click on any of
 * them through ProjectMenuSelect as a 0-based number. The constructor gives all three buttons the
 * same cached images. GetButton and the click handlers use one numbering, so position 1 means
 * telleraScreenButton2 in both.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for MenuProjectBrowser.xaml
    /// </summary>
    public partial class MenuProjectBrowser : UserControl
    {
        public MenuProjectBrowser()
        {
            // Runs first so that the named screen buttons exist before images are set on them.
            InitializeComponent();
            telleraScreenButton1.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton1.BackgroundImage.Source = Img_Button2.GetImage();
            // Here the first overlay takes Img_Button2 itself. Img_Button2_overlay1 would load the
            // same startbutton.png, so the look does not change, but the overlay shares its
            // instance with the background.
            telleraScreenButton1.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton1.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraScreenButton2.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton2.BackgroundImage.Source = Img_Button2.GetImage();
            telleraScreenButton2.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton2.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraScreenButton3.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton3.BackgroundImage.Source = Img_Button2.GetImage();
            telleraScreenButton3.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton3.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
        }

        /// <summary>
        /// Returns TELLERAButton2 rather than the TELLERAButton of the other panels. Positions 0 to 2
        /// map to the three screen buttons, and anything else returns null.
        /// </summary>
        public TELLERAButton2 GetButton(int Index)
        {
            switch (Index)
            {
                case (0): return telleraScreenButton1;
                case (1): return telleraScreenButton2;
                case (2): return telleraScreenButton3;
            }
            return null;
        }
        // extending the button image
        public static class Img_Button2
        {
            /// <summary>
            /// Cached after the first GetImage call. Because it is nested in this class, it does
            /// not share its instance with the same-named classes of the other panels.
            /// </summary>
            public static BitmapImage TheImage;
            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri(("pack://application:,,,/Graphics/Start Buttons/startbutton.png")));
                return TheImage;
            }
        }
        public static class Img_Button2_overlay1
        {
            public static BitmapImage TheImage;
            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri(("pack://application:,,,/Graphics/Start Buttons/startbutton.png")));
                return TheImage;
            }
        }
        public static class Img_Button2_overlay2
        {
            public static BitmapImage TheImage;
            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri(("pack://application:,,,/Graphics/Start Buttons/startbutton_overlay3.png")));
                return TheImage;
            }
        }

        // event handlers
        public delegate void ButtonClickDelegate(int Index);
        /// <summary>
        /// Each handler below checks for subscribers before raising, since raising a null event
        /// would throw. telleraScreenButton1 raises 0 and telleraScreenButton3 raises 2.
        /// </summary>
        public event ButtonClickDelegate ProjectMenuSelect;

        private void telleraScreenButton1_Click(object sender, MouseButtonEventArgs e)
        {
            if (ProjectMenuSelect != null)
                ProjectMenuSelect(0);
        }

        private void telleraScreenButton2_Click(object sender, MouseButtonEventArgs e)
        {
            if (ProjectMenuSelect != null)
                ProjectMenuSelect(1);
        }

        private void telleraScreenButton3_Click(object sender, MouseButtonEventArgs e)
        {
            if (ProjectMenuSelect != null)
                ProjectMenuSelect(2);
        }
    }
}
