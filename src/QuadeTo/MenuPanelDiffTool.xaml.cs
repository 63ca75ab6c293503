/*
 * Builds a menu panel of eleven TELLERAButton controls that share one look, and reports a click on
 * any of them as a 0-based number. The constructor puts the buttons into ButtonList in order and
 * gives each the same lazily loaded images from the three nested image classes. Because of that
 * order, GetButton(i) and the number raised by DiffTreeMenuSelect refer to the same button.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for MenuPanelDiffTool.xaml
    /// </summary>
    public partial class MenuPanelDiffTool : UserControl
    {
        public MenuPanelDiffTool()
        {
            // Must come first, because the named buttons exist only after the markup is loaded.
            InitializeComponent();

            // The order of these Add calls fixes the numbering: telleraButton1 is index 0 and
            // telleraButton11 is index 10, the same numbers the click handlers raise. The list
            // already exists here because field initializers run before the constructor body.
            ButtonList.Add(telleraButton1);
            ButtonList.Add(telleraButton2);
            ButtonList.Add(telleraButton3);
            ButtonList.Add(telleraButton4);
            ButtonList.Add(telleraButton5);
            ButtonList.Add(telleraButton6);
            ButtonList.Add(telleraButton7);
            ButtonList.Add(telleraButton8);
            ButtonList.Add(telleraButton9);
            ButtonList.Add(telleraButton10);
            ButtonList.Add(telleraButton11);

            foreach (TELLERAButton b in ButtonList)
            {
                // After the first load, GetImage returns the same cached BitmapImage, so all
                // eleven buttons share one instance per image. The background and the first
                // overlay both show startbutton.png, and the hover overlay shows
                // startbutton_overlay3.png.
                b.ButtonImage = Img_Button2.GetImage();
                b.BackgroundImage.Source = Img_Button2.GetImage();
                b.Overlay1.Source = Img_Button2_overlay1.GetImage();
                b.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
            }
            
        }
        List<TELLERAButton> ButtonList = new List<TELLERAButton>();

        /// <summary>
        /// Returns the button at Index in constructor order, or null when Index is at or past
        /// Count. For example, 10 gives telleraButton11 and 11 gives null.
        /// </summary>
        public TELLERAButton GetButton(int Index)
        {
            if (ButtonList != null ) 
                if (ButtonList.Count > Index)
                    return ButtonList[Index];

            return null;
        }

        // extending the button image
        public static class Img_Button2
        {
            /// <summary>
            /// Stays null until the first GetImage call, which loads the packed resource and keeps
            /// it. It is public, so setting it changes what every later caller gets. Since it is
            /// nested in this panel, it is a separate cache from the same-named classes of the
            /// other panels.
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
        /// Raised with the 0-based button number. Each handler checks for subscribers first, since
        /// raising an event that has none would throw a NullReferenceException.
        /// </summary>
        public event ButtonClickDelegate DiffTreeMenuSelect;

        private void telleraButton1_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(0);
        }

        private void telleraButton2_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(1);
        }

        private void telleraButton3_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(2);
        }

        private void telleraButton4_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(3);
        }

        private void telleraButton5_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(4);
        }

        private void telleraButton6_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(5);
        }

        private void telleraButton7_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(6);
        }

        private void telleraButton8_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(7);
        }

        private void telleraButton9_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(8);
        }

        private void telleraButton10_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(9);
        }

        private void telleraButton11_Click(object sender, MouseButtonEventArgs e)
        {
            if (DiffTreeMenuSelect != null)
                DiffTreeMenuSelect(10);
        }
    }
}
