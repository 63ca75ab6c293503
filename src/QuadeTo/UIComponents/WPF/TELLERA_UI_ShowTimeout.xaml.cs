/*
 * Shows a clock icon for the remaining link time and a hover tooltip stating it. SetActiveTime
 * picks one of eleven icons for counts 0 to 10 and builds the tooltip text from the count,
 * multiplied by three and capped at ten counts. The Connected setter separately plays a select or
 * unselect storyboard. The mouse handlers copy the text into ToolTip on entry and clear it on
 * exit.
 */
namespace QuadeTo.UIComponents.WPF
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    public partial class TELLERA_UI_ShowTimeout
    {
        private string _Text;
        private bool _Connected;

        public TELLERA_UI_ShowTimeout()
        {
            this.InitializeComponent();
        }


        public string Text
        {
            get => this._Text;
            set => this._Text = value;
        }

        /// <summary>
        /// Each assignment plays a storyboard even when the value is unchanged, and SetActiveTime
        /// never changes this property.
        /// </summary>
        public bool Connected
        {
            get => this._Connected;
            set
            {
                this._Connected = value;
                if ( this._Connected )
                {
                    var storyboard = this.FindResource( "SelectStoryboard" ) as System.Windows.Media.Animation.Storyboard;
                    storyboard.Begin();
                }
                else
                {
                    var storyboard = this.FindResource( "UnselectStoryboard" ) as System.Windows.Media.Animation.Storyboard;
                    storyboard.Begin();
                }
            }
        }

        private void ClockImage_MouseEnter( object sender, MouseEventArgs e )
        {
            // The text is null until SetActiveTime or the Text setter assigns it, so no tooltip
            // appears before then.
            if ( this.Text != null && this.Text.Length > 0 )
                this.ToolTip = this.Text;
            else
                this.ToolTip = null;
        }

        private void ClockImage_MouseLeave( object sender, MouseEventArgs e )
        {
            this.ToolTip = null;
        }

        public void SetActiveTime( int TimeValue )
        {
            // Only counts 0 to 10 change the icon. Any other value, such as 15 or -1, leaves the
            // previous icon in place, though the text below is still rewritten.
            switch ( TimeValue )
            {
                case 10:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout10.png" ) );
                    break;
                case 9:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout9.png" ) );
                    break;
                case 8:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout8.png" ) );
                    break;
                case 7:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout7.png" ) );
                    break;
                case 6:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout6.png" ) );
                    break;
                case 5:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout5.png" ) );
                    break;
                case 4:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout4.png" ) );
                    break;
                case 3:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout3.png" ) );
                    break;
                case 2:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout2.png" ) );
                    break;
                case 1:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout1.png" ) );
                    break;
                case 0:
                    this.ClockImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Timout0.png" ) );
                    break;
            }

            // The number shown is the count times three, capped at ten counts: 4 gives 12 and 15
            // gives 30. A count of 0 or below shows the timed-out message instead.
            if ( TimeValue > 0 )
                this._Text = Properties.Resources.LinkTimeout + " " + ( Math.Min( 10, TimeValue ) * 3 ) + " " + Properties.Resources.LinkTimeoutMinutes;
            else
                this._Text = Properties.Resources.LinkTimedOut;
        }
    }
}
