/*
 * A page with back and forward arrow buttons that keeps the configuration it is given and hands it
 * to an embedded account-setting control. Clicking the buttons calls GoForward or GoBack.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using static QuadeTo.MenuStructure;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAConfigureSiteData.xaml
    /// </summary>
    public partial class TELLERAConfigureSiteData : TELLERAWorkArea
    {
        /// <summary>
        /// Stays null until SetConfiguration runs.
        /// </summary>
        private Configuration TheConfiguration = null;


        public TELLERAConfigureSiteData()
        {
            // Must come first, because the named buttons are created when the XAML loads and the
            // styling below would otherwise hit null fields.
            InitializeComponent();

            // Both buttons get the same base image, hover overlay, first overlay and grey colour,
            // and differ only in their arrow icon.
            Back_Button.IconImage = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Misc Icons\back-arrow.png"));
            Back_Button.ButtonImage = TELLERAMenuItem.Img_Button1.GetImage();
            Back_Button.HoverOverlay.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Back_Button.Overlay1.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Back_Button.TextMode = false;
            Back_Button.Colour = GreyButtonColour;

            Forward_Button.IconImage = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Misc Icons\next-arrow.png"));
            Forward_Button.ButtonImage = TELLERAMenuItem.Img_Button1.GetImage();
            Forward_Button.HoverOverlay.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Forward_Button.Overlay1.Source = TELLERAMenuItem.Img_Button1_overlay1.GetImage();
            Forward_Button.TextMode = false;
            Forward_Button.Colour = GreyButtonColour;
        }


        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            this.TheConfiguration = RequiredConfiguration;
            // The project argument is ignored, so only the configuration reaches the
            // account-setting control.
            TheAccountSettingControl.SetupUIComponent(RequiredConfiguration);
        }

        /// <summary>
        /// Hooked up from the XAML OnClick attribute; TELLERAButton's OnClick event supplies
        /// MouseButtonEventArgs.
        /// </summary>
        private void Forward_Button_Click(object sender, MouseButtonEventArgs e)
        {
            GoForward();
        }

        private void Back_Button_Click(object sender, MouseButtonEventArgs e)
        {
            GoBack();
        }
    }
}
