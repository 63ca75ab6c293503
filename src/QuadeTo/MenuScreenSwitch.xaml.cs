/*
 * Shows eight image buttons and reports a click as a zero-based index through the ScreenMenuSelect
 * event. The constructor first loads the XAML, then attaches one click handler per button and
 * gives every button the same bitmaps from nested static holder classes. Each holder class loads
 * its image once, and every instance of this control shares it. GetButton maps an index from 0 to
 * 7 onto a button. EnableButton and DisableButton use it to switch input and the greyed-out look
 * together, and they ignore any index that GetButton does not map.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for MenuScreenSwitch.xaml
    /// </summary>
    public partial class MenuScreenSwitch : UserControl
    {
        /// <summary>
        /// Index is zero-based, so button 1 sends 0 and button 8 sends 7, the same numbering
        /// GetButton uses; a subscriber can call GetButton(Index) to reach the clicked button.
        /// </summary>
        public delegate void ButtonClickDelegate(int Index);
        /// <summary>
        /// Null until something subscribes; the click handlers raise it with ?. so a click with no
        /// subscriber does nothing.
        /// </summary>
        public event ButtonClickDelegate ScreenMenuSelect;


        /// <summary>
        /// Caches one BitmapImage, created on the first GetImage call and returned on every later
        /// call, so all buttons in all instances share that single object.
        /// </summary>
        public static class Img_Button2
        {
            /// <summary>
            /// Public and writable: GetImage only builds a new image while this is null, so any
            /// value assigned here beforehand is what GetImage returns.
            /// </summary>
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                // The pack URI names a resource inside the application, so no file on disk is
                // read.
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton.png"));
                return TheImage;
            }
        }

        public static class Img_Button2_overlay1
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton.png"));
                return TheImage;
            }
        }

        /// <summary>
        /// Same lazy caching as Img_Button2, but it loads the overlay3 start button file, which the
        /// constructor uses as every button's hover layer.
        /// </summary>
        public static class Img_Button2_overlay2
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton_overlay3.png"));
                return TheImage;
            }
        }

        public MenuScreenSwitch()
        {
            // Must come first: the telleraScreenButton fields are created while the XAML loads and
            // are null before this call.
            InitializeComponent();
            // The buttons' clicks are subscribed here; each handler raises ScreenMenuSelect with its number.
            telleraScreenButton1.OnSingleClick += TelleraScreenButton1_Click;
            telleraScreenButton2.OnSingleClick += TelleraScreenButton2_Click;
            telleraScreenButton3.OnSingleClick += TelleraScreenButton3_Click;
            telleraScreenButton4.OnSingleClick += TelleraScreenButton4_Click;
            telleraScreenButton5.OnSingleClick += TelleraScreenButton5_Click;
            telleraScreenButton6.OnSingleClick += TelleraScreenButton6_Click;
            telleraScreenButton7.OnSingleClick += TelleraScreenButton7_Click;
            telleraScreenButton8.OnSingleClick += TelleraScreenButton8_Click;

            // ButtonImage, background and first overlay all get the one shared start button image,
            // and the hover layer gets the overlay3 image; the blocks for buttons 2 to 8 repeat
            // this pattern.
            telleraScreenButton1.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton1.BackgroundImage.Source = Img_Button2.GetImage();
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

            telleraScreenButton4.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton4.BackgroundImage.Source = Img_Button2.GetImage();
            telleraScreenButton4.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton4.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraScreenButton5.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton5.BackgroundImage.Source = Img_Button2.GetImage();
            telleraScreenButton5.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton5.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraScreenButton6.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton6.BackgroundImage.Source = Img_Button2.GetImage();
            telleraScreenButton6.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton6.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraScreenButton7.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton7.BackgroundImage.Source = Img_Button2.GetImage();
            telleraScreenButton7.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton7.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraScreenButton8.ButtonImage = Img_Button2.GetImage();
            telleraScreenButton8.BackgroundImage.Source = Img_Button2.GetImage();
            telleraScreenButton8.Overlay1.Source = Img_Button2.GetImage();
            telleraScreenButton8.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
        }

        /// <summary>
        /// Maps a 0-based index to the button in that grid column, so index 0 is
        /// telleraScreenButton1. Any index outside 0 to 7 returns null.
        /// </summary>
        public TELLERAButton2 GetButton(int Index)
        {
            switch (Index)
            {
                case 0:
                    return telleraScreenButton1;
                case 1:
                    return telleraScreenButton2;
                case 2:
                    return telleraScreenButton3;
                case 3:
                    return telleraScreenButton4;
                case 4:
                    return telleraScreenButton5;
                case 5:
                    return telleraScreenButton6;
                case 6:
                    return telleraScreenButton7;
                case 7:
                    return telleraScreenButton8;
                // Returns null instead of throwing, which lets EnableButton and DisableButton skip
                // bad indexes; any other caller must check for null itself.
                default:
                    return null;
            }
        }

        public void CallEventHandler(MenuStructure.MenuEvents TheEvent)
        {

        }

        /// <summary>
        /// Sets IsEnabled and clears GreyedOut together, so the look matches whether the button
        /// takes input; an index outside 0 to 7, such as 8, changes nothing.
        /// </summary>
        public void EnableButton(int index)
        {
            var button = GetButton(index);
            if (button != null)
            {
                button.IsEnabled = true;
                button.GreyedOut = false;
            }               
        }

        /// <summary>
        /// Mirror of EnableButton: DisableButton(0) stops input on telleraScreenButton1 and greys
        /// it out, and an unmapped index is ignored.
        /// </summary>
        public void DisableButton(int index)
        {
            var button = GetButton(index);
            if (button != null)
            {
                button.IsEnabled = false;
                button.GreyedOut = true;
            }
        }

        /// <summary>
        /// Each of the eight handlers ignores sender and the mouse args and raises ScreenMenuSelect
        /// with a number one less than its button's name, here 0 for button 1.
        /// </summary>
        private void TelleraScreenButton1_Click(object sender, MouseButtonEventArgs e)
        {
            ScreenMenuSelect?.Invoke(0);
        }

        private void TelleraScreenButton2_Click(object sender, MouseButtonEventArgs e)
        {
            ScreenMenuSelect?.Invoke(1);
        }

        private void TelleraScreenButton3_Click(object sender, MouseButtonEventArgs e)
        {
            ScreenMenuSelect?.Invoke(2);
        }

        private void TelleraScreenButton4_Click(object sender, MouseButtonEventArgs e)
        {
            ScreenMenuSelect?.Invoke(3);
        }

        private void TelleraScreenButton5_Click(object sender, MouseButtonEventArgs e)
        {
            ScreenMenuSelect?.Invoke(4);
        }

        private void TelleraScreenButton6_Click(object sender, MouseButtonEventArgs e)
        {
            ScreenMenuSelect?.Invoke(5);
        }

        private void TelleraScreenButton7_Click(object sender, MouseButtonEventArgs e)
        {
            ScreenMenuSelect?.Invoke(6);
        }

        private void TelleraScreenButton8_Click(object sender, MouseButtonEventArgs e)
        {
            // Index 7 is the last one GetButton maps, so every index raised here can be turned
            // back into its button.
            ScreenMenuSelect?.Invoke(7);
        }
    }
}
