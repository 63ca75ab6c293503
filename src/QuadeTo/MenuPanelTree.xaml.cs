/*
 * Builds a menu panel of six file buttons and reports clicks through TreeMenuSelect as 0-based
 * numbers. The constructor gives every button the same three cached images, and GetButton maps
 * positions 0 to 5 onto those buttons. Each click handler raises TreeMenuSelect with its own fixed
 * number and passes on nothing about the mouse event.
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
    /// Interaction logic for MenuPanelTree.xaml
    /// </summary>
    public partial class MenuPanelTree : UserControl
    {
        public MenuPanelTree()
        {
            // Must run before the image assignments, because the named file buttons exist only
            // after the markup is loaded.
            InitializeComponent();
            // Every button gets the same cached instances: startbutton.png for the button image,
            // the background and the first overlay, and startbutton_overlay3.png for the hover
            // overlay. These four assignments repeat for each of the six buttons, so a new button
            // needs all four lines to match the rest.
            telleraFileButton1.ButtonImage = Img_Button2.GetImage();
            telleraFileButton1.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton1.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton1.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton2.ButtonImage = Img_Button2.GetImage();
            telleraFileButton2.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton2.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton2.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton3.ButtonImage = Img_Button2.GetImage();
            telleraFileButton3.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton3.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton3.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton4.ButtonImage = Img_Button2.GetImage();
            telleraFileButton4.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton4.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton4.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton5.ButtonImage = Img_Button2.GetImage();
            telleraFileButton5.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton5.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton5.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton6.ButtonImage = Img_Button2.GetImage();
            telleraFileButton6.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton6.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton6.HoverOverlay.Source = Img_Button2_overlay2.GetImage();


        }

        public TELLERAButton GetButton(int Index)
        {
            // The numbering lives in this switch rather than in a list. Index 0 gives
            // telleraFileButton1 and 5 gives telleraFileButton6. A negative or larger Index falls
            // through to null.
            switch (Index)
            {
                case (0): return telleraFileButton1;
                case (1): return telleraFileButton2;
                case (2): return telleraFileButton3;
                case (3): return telleraFileButton4;
                case (4): return telleraFileButton5;
                case (5): return telleraFileButton6;
            }
            return null;
        }

        // extending the button image
        public static class Img_Button2
        {
            /// <summary>
            /// Loaded on the first GetImage call and reused after that. This class is nested in
            /// MenuPanelTree, so its cache is separate from the same-named classes in the other
            /// panels, and each of them loads its own copy of the file.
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
                // Loads the same startbutton.png as Img_Button2, but keeps it in its own cached
                // instance.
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
        /// Subscribers receive only the number. The handlers raise 0 for telleraTreeButton1 up to
        /// 10 for telleraTreeButton11, and do not raise the event when nobody is subscribed, since
        /// that would throw a NullReferenceException.
        /// </summary>
        public event ButtonClickDelegate TreeMenuSelect;

        private void telleraTreeButton1_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(0);
        }

        private void telleraTreeButton2_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(1);
        }

        private void telleraTreeButton3_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(2);
        }

        private void telleraTreeButton4_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(3);
        }

        private void telleraTreeButton5_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(4);
        }

        private void telleraTreeButton6_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(5);
        }

        private void telleraTreeButton7_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(6);
        }

        private void telleraTreeButton8_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(7);
        }

        private void telleraTreeButton9_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(8);
        }

        private void telleraTreeButton10_Click(object sender, MouseButtonEventArgs e)
        {
            if (TreeMenuSelect != null)
                TreeMenuSelect(9);
        }

        private void telleraTreeButton11_Click(object sender, MouseButtonEventArgs e)
        {
            // Raises 10, the highest number. GetButton returns null for it, since GetButton only
            // covers 0 to 5.
            if (TreeMenuSelect != null)
                TreeMenuSelect(10);
        }
    }
}
