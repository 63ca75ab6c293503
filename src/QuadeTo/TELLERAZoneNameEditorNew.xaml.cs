using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static QuadeTo.MenuStructure;
using QuadeTo.Properties;

namespace QuadeTo
{
    /// <summary>
    /// A view to edit zone names
    /// </summary>
    // ReSharper disable once RedundantExtendsListEntry
    public partial class TELLERAZoneNameEditorNew : TELLERAWorkArea
    {
        // ReSharper disable once PartialTypeWithSinglePart
        // ReSharper disable once InconsistentNaming

        // The configuration being edited.
        private Configuration TheConfiguration;

        /// <summary>
        /// A delegate to allow updates for zone or button visual appearance
        /// </summary>
        public delegate void OnUpdateDelegate();

        /// <summary>
        /// The public delegate being passed on when we edit the zone
        /// </summary>
        public OnUpdateDelegate OnUpdate;

        /// <summary>
        /// Create a view for zone code editing
        /// </summary>
        public TELLERAZoneNameEditorNew()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Start a view to allow editing of zones within a configuration
        /// </summary>
        /// <param name="TheConfig">The configuration containing all the zones</param>
        /// <param name="showdisable">Show the disable flags as an option</param>
        /// <param name="showdelayed">Show the delay flags as an option</param>
        /// <param name="showbuttons">Whether to show the back and forward buttons</param>
        public TELLERAZoneNameEditorNew(Configuration TheConfig, bool showdisable, bool showdelayed, bool showbuttons = false)
        {
            InitializeComponent();
            // Setup runs only in this constructor, so the parameterless constructor leaves the
            // editor control unconfigured.
            TheZoneEditorControl.Setup(TheConfig, showdisable, showdelayed);

            // Button images are assigned only when the buttons are shown. With showbuttons false
            // both buttons keep their XAML defaults.
            if (showbuttons)
            {
                //Back Button
                Back_Button.IconImage = new BitmapImage(
                    new Uri("pack://application:,,,/Graphics\\Misc Icons\\back-arrow.png"));
                Back_Button.ButtonImage = TELLERAMenuItem.Img_Button1.GetImage();
                Back_Button.HoverOverlay.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
                Back_Button.Overlay1.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
                Back_Button.text = Properties.Resources.ButtonHome_Text;
                Back_Button.TextMode = false;
                Back_Button.Colour = GreyButtonColour; // Grey

                //Forward Button
                Forward_Button.IconImage = new BitmapImage(
                    new Uri("pack://application:,,,/Graphics\\Misc Icons\\next-arrow.png"));
                Forward_Button.ButtonImage = TELLERAMenuItem.Img_Button1.GetImage();
                Forward_Button.HoverOverlay.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
                Forward_Button.Overlay1.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
                Forward_Button.text = Properties.Resources.ButtonHome_Text;
                Forward_Button.TextMode = false;
                Forward_Button.Colour = GreyButtonColour; //Grey

                ButtonPanel.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed keeps the Auto row's height, so the editor area is
                // the same size with or without the buttons.
                ButtonPanel.Visibility = Visibility.Hidden;
            }
        }

        // Go to the next page
        private void Forward_Button_Click(object sender, MouseButtonEventArgs e)
        {

            // The editor control's timer is stopped before every page change, forward or back.
            TheZoneEditorControl?.KillTimer();
            GoForward();
        }

        // Go to the previous page
        private void Back_Button_Click(object sender, MouseButtonEventArgs e)
        {

            TheZoneEditorControl?.KillTimer();
            GoBack();
        }

        /// <summary>
        /// Set the configuration
        /// </summary>
        /// <param name="RequiredProject">The project that is being edited.</param>
        /// <param name="RequiredConfiguration">The configuration being edited</param>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            // This only stores the configuration. The editor control keeps the one given to the
            // constructor and is not set up again here.
            TheConfiguration = RequiredConfiguration;
        }
    }
}
