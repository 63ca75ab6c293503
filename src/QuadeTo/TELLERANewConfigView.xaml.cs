/*
 * Shows the start page for a new configuration: three red text-mode buttons plus Back and Next.
 * Each click either asks the configuration to show a new view or raises OnMenuEvent for a
 * subscriber to act on. Any wizard page opened from here gets this page's backward handler, so
 * going back from the wizard rebuilds a fresh copy of this start page. SetConfiguration must run
 * before any click, because the click handlers read TheConfig.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for NewConfigView.xaml
    /// </summary>
    public partial class TELLERANewConfigView : TELLERAWorkArea
    {
        /// <summary>
        /// Set only by SetConfiguration and null before it runs; only the second button's handler
        /// checks TheConfig for null before using it.
        /// </summary>
        private Project TheProject;
        private Configuration TheConfig;

        public TELLERANewConfigView()
        {
            InitializeComponent();
            // The base, overlay and hover images are loaded once and shared by all three buttons,
            // so the buttons differ only in icon and text.
            BitmapImage ButtonImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Start Buttons\\startbutton.png"));
            BitmapImage Overlay1 = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Start Buttons\\startbutton_overlay1.png"));
            BitmapImage HoverOver = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Start Buttons\\startbutton_overlay2.png"));

            NewConfigButton1.IconImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Start Buttons\\startbutton_new-project.png"));
            NewConfigButton1.HoverOverlay.Source = HoverOver;
            NewConfigButton1.Overlay1.Source = Overlay1;
            NewConfigButton1.text = Properties.Resources.NewConfigButton1;
            NewConfigButton1.TextMode = true;
            NewConfigButton1.ButtonImage = ButtonImage;
            NewConfigButton1.Colour = MenuStructure.RedButtonColour;

            NewConfigButton2.IconImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Menu Icons\\Choices1_2-New Config.png"));
            NewConfigButton2.HoverOverlay.Source = HoverOver;
            NewConfigButton2.Overlay1.Source = Overlay1;
            NewConfigButton2.text = Properties.Resources.NewConfigButton2;
            NewConfigButton2.TextMode = true;
            NewConfigButton2.ButtonImage = ButtonImage;
            NewConfigButton2.Colour = MenuStructure.RedButtonColour;

            NewConfigButton3.IconImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Start Buttons\\startbutton_load-project.png"));
            NewConfigButton3.HoverOverlay.Source = HoverOver;
            NewConfigButton3.Overlay1.Source = Overlay1;
            NewConfigButton3.text = Properties.Resources.NewConfigButton3;
            NewConfigButton3.TextMode = true;
            NewConfigButton3.ButtonImage = ButtonImage;
            NewConfigButton3.Colour = MenuStructure.RedButtonColour;


            // SetConfiguration runs after construction and hides EditorMenu itself.
            Form1.TheForm1.ShowHideEditMenu(Visibility.Visible);
        }

        public override void SetConfiguration(Project theProject, Configuration RequiredConfig)
        {
            TheProject = theProject;
            TheConfig = RequiredConfig;

            // The start screen uses none of the editor menu buttons. TELLERANewWizardConfigView
            // sets them up again when it is created.
            Form1.TheForm1.EditorMenu.Visibility = Visibility.Hidden;
        }

        private void NewConfigButton1_Click(object sender, MouseButtonEventArgs e)
        {
            NewConfigButton1.Selected = false;
            TELLERANewWizardConfigView Wizard = new TELLERANewWizardConfigView();
            // Going back from the wizard then calls this instance's handler, which rebuilds the
            // start page using this page's TheConfig.
            Wizard.OnPageBackwardEvent += NewConfigView_OnPageBackwardsEvent;
            TheConfig.RequestView(Wizard);
        }

        private void NewConfigButton2_Click(object sender, MouseButtonEventArgs e)
        {
            NewConfigButton2.Selected = false;

            if (TheConfig != null)
            {
                // The matrix view is sized from the configuration's maximum info and fire device
                // counts and reuses its stored matrix settings.
                TheConfig.RequestView(new TELLERAMatrixViewNew(
                    TheConfig.MAXIMUM_CONFIG_INFO_DEVICES,
                    TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES,
                    TheConfig.MatrixViewSettings
                ));
                // Raising the menu event and setting the top level after the view request keeps
                // the menu in step with the matrix view now shown.
                OnMenuEvent?.Invoke(MenuStructure.MenuEvents.SystemConfiguration);
                Form1.TheForm1.SetTopLevel(MenuStructure.MenuLevelIndex.SystemConfiguration);
            }
        }

        private void NewConfigButton3_Click(object sender, MouseButtonEventArgs e)
        {
            NewConfigButton3.Selected = false;

            // Copying a configuration is handled entirely by whoever subscribes to OnMenuEvent;
            // this page only reports the choice.
            OnMenuEvent?.Invoke(MenuStructure.MenuEvents.CopyNewConfig);
        }

        /// <summary>
        /// This function needed to go back to the wizard 
        /// </summary>
        public void NewConfigView_OnPageBackwardsEvent()
        {
            // A new page is built rather than reusing this one; the handler attached to it is
            // still this instance's, so repeated backward steps keep using the same TheConfig.
            TELLERANewConfigView BacktoWelcomePage = new TELLERANewConfigView();
            BacktoWelcomePage.OnPageBackwardEvent += NewConfigView_OnPageBackwardsEvent;
            TheConfig.RequestView(BacktoWelcomePage);
        }

        public override event MenuDelegate OnMenuEvent;


        private void BackButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Back leaves the new-configuration flow and returns to the startup view.
            TELLERAStartupView TempForm = new TELLERAStartupView();
            TheConfig.RequestView(TempForm);
        }

        private void NextButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Does the same as the first button, except that no button selection is cleared.
            TELLERANewWizardConfigView TempForm = new TELLERANewWizardConfigView();
            TempForm.OnPageBackwardEvent += NewConfigView_OnPageBackwardsEvent;
            TheConfig.RequestView(TempForm);
        }


    }
}
