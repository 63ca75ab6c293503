/*
 * Builds a panel of twelve file buttons and turns a click on any of them into one FileMenuSelect
 * event carrying a zero-based index. The constructor first wires each button's OnSingleClick to
 * its own handler. It then gives every button the same base, overlay and hover bitmaps, which come
 * from three nested lazy caches, so each picture is created once and shared. Each handler clears
 * its button's _Selected flag and raises FileMenuSelect with the button number minus one. That is
 * the numbering GetButton uses, so a subscriber can turn the index back into the button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for MenuPanelFile.xaml
    /// </summary>
    public partial class MenuPanelFile : UserControl
    {
        public MenuPanelFile()
        {
            // InitializeComponent must run first because it assigns the telleraFileButton fields
            // from the XAML; every line below dereferences them, so moving any of them above this
            // call would throw a NullReferenceException.
            InitializeComponent();

            // The buttons' clicks are subscribed here; each handler raises FileMenuSelect with its number.
            telleraFileButton1.OnSingleClick += telleraFileButton1_Click;
            telleraFileButton2.OnSingleClick += telleraFileButton2_Click;
            telleraFileButton3.OnSingleClick += telleraFileButton3_Click;
            telleraFileButton4.OnSingleClick += telleraFileButton4_Click;
            telleraFileButton5.OnSingleClick += telleraFileButton5_Click;
            telleraFileButton6.OnSingleClick += telleraFileButton6_Click;
            telleraFileButton7.OnSingleClick += telleraFileButton7_Click;
            telleraFileButton8.OnSingleClick += telleraFileButton8_Click;
            telleraFileButton9.OnSingleClick += telleraFileButton9_Click;
            telleraFileButton10.OnSingleClick += telleraFileButton10_Click;
            telleraFileButton11.OnSingleClick += telleraFileButton11_Click;
            telleraFileButton12.OnSingleClick += telleraFileButton12_Click;

            // ButtonImage and BackgroundImage.Source both take Img_Button2.GetImage(), and after
            // the first call that method hands back its cached BitmapImage, so all twelve buttons
            // receive the same object rather than twelve separate loads.
            telleraFileButton1.ButtonImage = Img_Button2.GetImage();
            telleraFileButton1.BackgroundImage.Source = Img_Button2.GetImage();
            // Overlay1 takes the first overlay cache and HoverOverlay the second; the nested
            // classes below show which file each one loads.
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

            telleraFileButton7.ButtonImage = Img_Button2.GetImage();
            telleraFileButton7.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton7.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton7.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton8.ButtonImage = Img_Button2.GetImage();
            telleraFileButton8.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton8.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton8.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton9.ButtonImage = Img_Button2.GetImage();
            telleraFileButton9.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton9.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton9.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton10.ButtonImage = Img_Button2.GetImage();
            telleraFileButton10.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton10.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton10.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraFileButton11.ButtonImage = Img_Button2.GetImage();
            telleraFileButton11.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton11.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton11.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            // The last button repeats the same four assignments. A button added to the XAML needs
            // its own subscription above and its own block like this; otherwise it gets none of
            // these bitmaps and its clicks never reach FileMenuSelect.
            telleraFileButton12.ButtonImage = Img_Button2.GetImage();
            telleraFileButton12.BackgroundImage.Source = Img_Button2.GetImage();
            telleraFileButton12.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraFileButton12.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
        }

        /// <summary>
        /// Index 0 to 11 maps to telleraFileButton1 through telleraFileButton12, which sit in grid
        /// rows 0 to 11. For example, 4 returns telleraFileButton5. Any other value returns null, so
        /// callers check before use.
        /// </summary>
        public TELLERAButton2 GetButton(int Index)
        {
            switch (Index) {
                case 0: return telleraFileButton1;
                case 1: return telleraFileButton2;
                case 2: return telleraFileButton3;
                case 3: return telleraFileButton4;
                case 4: return telleraFileButton5;
                case 5: return telleraFileButton6;
                case 6: return telleraFileButton7;
                case 7: return telleraFileButton8;
                case 8: return telleraFileButton9;
                case 9: return telleraFileButton10;
                case 10: return telleraFileButton11;
                case 11: return telleraFileButton12;
                default: return null;
            }
        }

        /// <summary>
        /// Lazy single-instance cache for the base button picture. The first GetImage call builds a
        /// BitmapImage from an application pack URI, and later calls return that same object. The
        /// class is nested inside MenuPanelFile, so it is a separate type from the like-named cache
        /// in menuEditMenu, with its own TheImage and a different file.
        /// </summary>
        public static class Img_Button2
        {
            /// <summary>
            /// Public and writable. Setting it to null makes the next GetImage call create the
            /// bitmap again. Assigning another bitmap changes what later GetImage calls return, but
            /// buttons that already received the old object keep it.
            /// </summary>
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                // The null check is the only guard, so the bitmap is created on first use, during
                // the first MenuPanelFile constructor; every later panel reuses it.
                if (TheImage == null) { TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton.png")); }

                return TheImage;
            }
        }

        /// <summary>
        /// Loads the same startbutton.png as Img_Button2 but keeps its own BitmapImage, so Overlay1
        /// shows the base picture through a separate instance.
        /// </summary>
        public static class Img_Button2_overlay1
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null) { TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton.png")); }

                return TheImage;
            }
        }

        /// <summary>
        /// Supplies the hover overlay; of the three caches in this class, it is the only one that
        /// loads a different file, startbutton_overlay3.png.
        /// </summary>
        public static class Img_Button2_overlay2
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null) { TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton_overlay3.png")); }

                return TheImage;
            }
        }

        /// <summary>
        /// Raised with the zero-based index of the clicked button: 0 for telleraFileButton1 through
        /// 11 for telleraFileButton12. As a field-like event it stays null until something
        /// subscribes, which is why every handler checks it first.
        /// </summary>
        public event ButtonClickDelegate FileMenuSelect;
        public delegate void ButtonClickDelegate(int Index);

        /// <summary>
        /// Clears _Selected before raising the event, so the flag is already false when subscribers
        /// run. With no subscribers, the click only clears the flag. The 0 sent here matches
        /// GetButton(0).
        /// </summary>
        private void telleraFileButton1_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton1._Selected = false;
            if(FileMenuSelect != null) FileMenuSelect(0);
        }

        private void telleraFileButton2_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton2._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(1);
        }

        private void telleraFileButton3_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton3._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(2);
        }

        private void telleraFileButton4_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton4._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(3);
        }

        private void telleraFileButton5_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton5._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(4);
        }

        private void telleraFileButton6_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton6._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(5);
        }

        private void telleraFileButton7_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton7._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(6);
        }

        private void telleraFileButton8_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton8._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(7);
        }

        private void telleraFileButton9_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton9._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(8);
        }

        private void telleraFileButton10_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton10._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(9);
        }

        private void telleraFileButton11_Click(object sender, MouseButtonEventArgs e)
        {
            telleraFileButton11._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(10);
        }

        private void telleraFileButton12_Click(object sender, MouseButtonEventArgs e)
        {
            // Same pattern as the other eleven handlers: telleraFileButton12 reports 11, one less
            // than its number, so GetButton(11) returns this button.
            telleraFileButton12._Selected = false;
            if (FileMenuSelect != null) FileMenuSelect(11);
        }
    }
}
