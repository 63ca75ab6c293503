/*
 * Shows an icon for the logged-in user's access level and a hover tooltip describing it.
 * SetActiveUser picks the icon and builds the tooltip text for three access levels, then sets
 * Connected, whose setter plays a select or unselect storyboard. UnsetActiveUSer clears that state
 * again. The mouse handlers copy the stored text into ToolTip on entry and clear it on exit.
 */
namespace QuadeTo.UIComponents.WPF
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    public partial class TELLERA_UI_ShowActiveUser
    {
        public delegate void PassDownTooltipDelegate( string TheText, bool Lock );


        private string _Text;
        private bool _Connected;

        public TELLERA_UI_ShowActiveUser()
        {
            this.InitializeComponent();
        }


        public string Text
        {
            get => this._Text;
            set => this._Text = value;
        }

        /// <summary>
        /// Every assignment plays a storyboard looked up by key in the control's resources, even
        /// when the value is unchanged.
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

        private void ActiveUserImage_MouseEnter( object sender, MouseEventArgs e )
        {
            // A null or empty text gives no tooltip at all rather than an empty one.
            if ( this.Text != null && this.Text.Length > 0 )
                this.ToolTip = this.Text;
            else
                this.ToolTip = null;
        }

        private void ActiveUserImage_MouseLeave( object sender, MouseEventArgs e )
        {
            this.ToolTip = null;
        }

        public void SetActiveUser( BrabeTra.AccessLevel ActiveUser, string username )
        {
            // Only levels 2, 3 and 4 show a user. For example, AccessLevel3 with username "op"
            // sets the level3 icon, and the text becomes the level's Description, then ": op ",
            // then the logged-in resource string.
            switch ( ActiveUser.Value )
            {
                case BrabeTra.AccessLevels.AccessLevel2:
                    this.ActiveUserImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\level2_user.png" ) );
                    this._Text = ActiveUser.Description + ": " + username + " " + Properties.Resources.AccessLevel_LoggedIn;
                    break;
                case BrabeTra.AccessLevels.AccessLevel3:
                    this.ActiveUserImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\level3_user.png" ) );
                    this._Text = ActiveUser.Description + ": " + username + " " + Properties.Resources.AccessLevel_LoggedIn;
                    break;
                case BrabeTra.AccessLevels.AccessLevel4:
                    this.ActiveUserImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\level4_user.png" ) );
                    this._Text = ActiveUser.Description + ": " + username + " " + Properties.Resources.AccessLevel_LoggedIn;
                    break;
                // Any other level clears the text and marks the control disconnected, returning
                // before the final Connected = true; the icon keeps whatever was shown before.
                default:
                    this._Text = "";
                    this.Connected = false;
                    return;
            }

            this.Connected = true;
        }

        public void UnsetActiveUSer()
        {
            // As in the default case of SetActiveUser, the icon is left unchanged; only the
            // storyboard state and the tooltip text are reset.
            this.Connected = false;
            this._Text = "";
        }
    }
}
