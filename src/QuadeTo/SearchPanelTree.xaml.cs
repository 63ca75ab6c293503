/*
 * A WPF search panel with a single search button. The constructor skins the button with cached
 * bitmaps, and clicking it raises SearchMenuSelect with index 0, which GetButton also maps to that
 * button.
 */
using System;
using System.Windows;

using System.Windows.Controls;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for SearchPanelTree.xaml
    /// </summary>
    public partial class SearchPanelTree : UserControl
    {
        public delegate void ButtonClickDelegate(int Index);
        public event ButtonClickDelegate SearchMenuSelect;

        public SearchPanelTree()
        {
            InitializeComponent();


            // These Img classes are nested in SearchPanelTree and separate from the ones with the
            // same names in SearchConnections, so each control keeps its own cached bitmaps.
            telleraSearchButton.ButtonImage = Img_Button2.GetImage();
            telleraSearchButton.BackgroundImage.Source = Img_Button2.GetImage();
            telleraSearchButton.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraSearchButton.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
        }

        /// <summary>
        /// Only index 0 is known. Any other index returns null.
        /// </summary>
        public TELLERAButton2 GetButton(int Index)
        {
            switch (Index)
            {
                case 0:
                    return telleraSearchButton;

                default:
                    return null;
            }
        }

        /// <summary>
        /// The first GetImage call loads the bitmap from its pack URI and stores it in TheImage,
        /// and later calls return that instance. A non-null value assigned to the public field
        /// replaces it.
        /// </summary>
        public static class Img_Button2
        {
            public static System.Windows.Media.Imaging.BitmapImage TheImage = null;

            public static System.Windows.Media.Imaging.BitmapImage GetImage()
            {
                if (TheImage == null)
                {
                    TheImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton.png"));
                }
                return TheImage;
            }
        }

        public static class Img_Button2_overlay1
        {
            public static System.Windows.Media.Imaging.BitmapImage TheImage = null;

            public static System.Windows.Media.Imaging.BitmapImage GetImage()
            {
                if (TheImage == null)
                {
                    TheImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton.png"));
                }
                return TheImage;
            }
        }

        public static class Img_Button2_overlay2
        {
            public static System.Windows.Media.Imaging.BitmapImage TheImage = null;

            public static System.Windows.Media.Imaging.BitmapImage GetImage()
            {
                if (TheImage == null)
                {
                    TheImage = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Graphics/Start Buttons/startbutton_overlay3.png"));
                }
                return TheImage;
            }
        }

        public void CallEventHandler(MenuStructure.MenuEvents TheEvent)
        {

        }

        private void telleraSearchButton_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TELLERAButton2 button = sender as TELLERAButton2;
            // Clears the selected look on release. The cast assumes the sender is an
            // TELLERAButton2.
            button.Selected = false;
        }

        /// <summary>
        /// Raises SearchMenuSelect(0) only when a handler is attached. The MouseButtonEventArgs
        /// parameter means it is wired to a mouse button event rather than a Click event.
        /// </summary>
        private void telleraSearchButton_Click(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SearchMenuSelect != null)
            {
                SearchMenuSelect(0);
            }
        }
    }
}
