/*
 * Builds a three-button navigation panel, Prior, Home and Next, whose clicks become one
 * EditMenuSelect event carrying 0, 1 or 2. The constructor wires each button's OnSingleClick to a
 * handler and gives all three the same base, overlay and hover bitmaps from lazy caches that
 * create each picture once. GetButton maps the same indexes back to the buttons.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for menuEditMenu.xaml
    /// </summary>
    public partial class menuEditMenu : UserControl
    {
        public menuEditMenu()
        {
            // Runs before the wiring below because it assigns PriorButton, HomeButton and
            // NextButton from the XAML; touching them earlier would throw.
            InitializeComponent();

            // The buttons' clicks are subscribed here; each handler raises EditMenuSelect with its number.
            PriorButton.OnSingleClick += telleraButton1_Click;
            HomeButton.OnSingleClick += telleraButton2_Click;
            NextButton.OnSingleClick += telleraButton3_Click;

            PriorButton.ButtonImage = Img_Button2.GetImage();
            PriorButton.BackgroundImage.Source = Img_Button2.GetImage();
            PriorButton.Overlay1.Source = Img_Button2_overlay1.GetImage();
            PriorButton.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            HomeButton.ButtonImage = Img_Button2.GetImage();
            HomeButton.BackgroundImage.Source = Img_Button2.GetImage();
            HomeButton.Overlay1.Source = Img_Button2_overlay1.GetImage();
            HomeButton.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            NextButton.ButtonImage = Img_Button2.GetImage();
            NextButton.BackgroundImage.Source = Img_Button2.GetImage();
            NextButton.Overlay1.Source = Img_Button2_overlay1.GetImage();
            NextButton.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
        }

        /// <summary>
        /// Uses the same index order as EditMenuSelect: 0 Prior, 1 Home, 2 Next. Any other value,
        /// such as 3, returns null, so callers check before use. It returns TELLERAButton, not the
        /// TELLERAButton2 of the file panel.
        /// </summary>
        public TELLERAButton GetButton(int Index)
        {
            switch (Index) {
                case 0: return PriorButton;
                case 1: return HomeButton;
                case 2: return NextButton;
                default: return null;
            }
        }

        /// <summary>
        /// Lazy cache nested in menuEditMenu, a separate type from the like-named one in
        /// MenuPanelFile, so its TheImage holds button2.png rather than the file panel's picture.
        /// The two overlay caches below follow the same null-check pattern with their own files.
        /// </summary>
        public static class Img_Button2
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null) { TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2.png")); }

                return TheImage;
            }
        }

        public static class Img_Button2_overlay1
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null) { TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2_overlay1.png")); }

                return TheImage;
            }
        }

        public static class Img_Button2_overlay2
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null) { TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2_overlay2_100.png")); }

                return TheImage;
            }
        }

        public event ButtonClickDelegate EditMenuSelect;
        public delegate void ButtonClickDelegate(int Index);

        /// <summary>
        /// Unlike the file panel's handlers, these change no button state before raising the event.
        /// The null-conditional call raises nothing when no one subscribes. Prior reports 0, Home 1
        /// and Next 2.
        /// </summary>
        private void telleraButton1_Click(object sender, MouseButtonEventArgs e)
        {
                EditMenuSelect?.Invoke(0);
        }

        private void telleraButton2_Click(object sender, MouseButtonEventArgs e)
        {
            EditMenuSelect?.Invoke(1);
        }

        private void telleraButton3_Click(object sender, MouseButtonEventArgs e)
        {
            EditMenuSelect?.Invoke(2);
        }
    }
}
