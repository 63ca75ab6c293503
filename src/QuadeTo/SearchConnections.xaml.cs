/*
 * A WPF search bar made of a text box and three buttons: search, prior and next. The constructor
 * skins each button with cached bitmaps, attaches tooltips and leaves the text box disabled.
 * Pressing a button raises SearchMenuSelect with index 0, 1 or 2, the same numbering GetButton
 * uses. Each key release in the text box raises ButtonEnable to set which of those indices should
 * be enabled. The control keeps no search state of its own; subscribers act on the indices.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for SearchConnections.xaml
    /// </summary>
    public partial class SearchConnections : UserControl
    {
        /// <summary>
        /// Index is 0 for search, 1 for prior and 2 for next, matching GetButton.
        /// </summary>
        public delegate void ButtonClickDelegate(int Index);
        /// <summary>
        /// Selected tells the subscriber whether the button at Index should be enabled.
        /// </summary>
        public delegate void ButtonSelectDelegate(int Index, bool Selected);
        public event ButtonClickDelegate SearchMenuSelect;
        public event ButtonSelectDelegate ButtonEnable;

        public SearchConnections()
        {
            InitializeComponent();

            
            // All three buttons get the same cached BitmapImage objects from the Img classes
            // below, so the file is loaded once per class rather than once per button.
            telleraSearchButton.ButtonImage = Img_Button2.GetImage();
            telleraSearchButton.BackgroundImage.Source = Img_Button2.GetImage();
            telleraSearchButton.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraSearchButton.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraPriorButton.ButtonImage = Img_Button2.GetImage();
            telleraPriorButton.BackgroundImage.Source = Img_Button2.GetImage();
            telleraPriorButton.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraPriorButton.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            telleraNextButton.ButtonImage = Img_Button2.GetImage();
            telleraNextButton.BackgroundImage.Source = Img_Button2.GetImage();
            telleraNextButton.Overlay1.Source = Img_Button2_overlay1.GetImage();
            telleraNextButton.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            // The text box starts disabled, so typing, and the ButtonEnable events that follow it,
            // can only begin once something enables it.
            SearchText.IsEnabled = false;

            // Define Tool Tips
            ToolTip tt = new ToolTip { Content = QuadeTo.Resources.MoreTextStrings.ConnectionSearchToolTip };
            ToolTip tt1 = new ToolTip { Content = QuadeTo.Resources.MoreTextStrings.ConnectionSearchSearch };
            ToolTip tt2 = new ToolTip { Content = QuadeTo.Resources.MoreTextStrings.ConnectionSearchNext };
            ToolTip tt3 = new ToolTip { Content = QuadeTo.Resources.MoreTextStrings.ConnectionSearchPrior };

            // Bind Tool Tips To Controls
            SearchText.ToolTip = tt;
            telleraSearchButton.ToolTip = tt1;
            telleraNextButton.ToolTip = tt2;
            telleraPriorButton.ToolTip = tt3;
        }

        /// <summary>
        /// Maps 0 to search, 1 to prior and 2 to next. Any other index returns null, so callers
        /// with a computed index must check the result.
        /// </summary>
        public TELLERAButton2 GetButton(int Index)
        {
            switch (Index) {
                case 0:
                    return telleraSearchButton;

                case 1:
                    return telleraPriorButton;

                case 2:
                    return telleraNextButton;

                default:
                    return null;
            }
        }

        /// <summary>
        /// Lazy cache: the first GetImage call builds the bitmap from its pack URI, and later calls
        /// return that same instance. TheImage is public, so a non-null value assigned from outside
        /// is returned instead of the file.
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

        /// <summary>
        /// The event fires on mouse down, so a press counts even if the pointer leaves before
        /// release. Nothing is raised when there are no subscribers.
        /// </summary>
        private void telleraSearchButton_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SearchMenuSelect != null)
            {
                SearchMenuSelect(0);
            }
        }

        private void telleraSearchButton_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TELLERAButton2 button = sender as TELLERAButton2;
            // Clears the selected look on release, so the button does not stay highlighted. The
            // cast assumes the sender is an TELLERAButton2.
            button.Selected = false;
        }

        private void telleraPriorButton_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (SearchMenuSelect != null)
            {
                SearchMenuSelect(1);
            }
        }

        private void telleraNextButton_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (SearchMenuSelect != null)
            {
                SearchMenuSelect(2);
            }
        }

        /// <summary>
        /// Fires on every key release, arrows included. Non-empty text enables only search (0).
        /// Prior (1) and next (2) are disabled either way, so any edit means a fresh search before
        /// stepping. Clearing the text disables all three.
        /// </summary>
        private void SearchText_KeyUp(object sender, KeyEventArgs e)
        {
            if (SearchText.Text.Length > 0)
            {
                if (ButtonEnable != null)
                {
                    ButtonEnable(0, true);
                    ButtonEnable(1, false);
                    ButtonEnable(2, false);
                }
            }
            else
            {
                if (ButtonEnable != null)
                {
                    ButtonEnable(0, false);
                    ButtonEnable(1, false);
                    ButtonEnable(2, false);
                }
            }
        }
    }
}
