/*
 * Shows the communications link state as one of three images and offers a right-click prompt to
 * close the link. ConnectedTo and Disconnected set the panel name, the status and the tooltip
 * text. The Connected setter plays a storyboard and, on disconnect, clears the text. The Text
 * getter adds a connected prefix only while the status is Connected, and the mouse handlers copy
 * that result into ToolTip. Confirming the right-click dialog with OK raises OnCloseComms with
 * DisconnectCIE.
 */
namespace QuadeTo.UIComponents.WPF
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Media.Imaging;

    public partial class TELLERA_UI_ShowConnection
    {
        public enum ConnectionStatus
        {
            NotConnected,
            Disconnected,
            Connected
        }

        #region Delegates

        public delegate void PassDownTooltipDelegate( string TheText, bool Lock );

        #endregion

        /// <summary>
        /// Defaults to NotConnected, the enum's first value, so no storyboard has run until a
        /// status is assigned.
        /// </summary>
        private ConnectionStatus _Connected;
        private string _ConnectedPanel;

        /// <summary>
        /// Starts empty so the Text getter and the tooltip check have a non-null value before any
        /// assignment.
        /// </summary>
        private string _Text = "";

        public TELLERA_UI_ShowConnection()
        {
            this.InitializeComponent();

            this.NotConnectedImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\comms_notconnected.png" ) );
            this.ConnectedImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\comms_connected.png" ) );
            this.DisconnectedImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\comms_disconnected.png" ) );
        }

        public string Text
        {
            get
            {
                // A null or empty text is returned unchanged, so no prefix ever appears on its
                // own.
                if ( this._Text == null || this._Text.Length == 0 )
                    return this._Text;
                // For example, after ConnectedTo("Panel A") this returns the connected-button
                // resource, a space and "Panel A". In any other status the stored text is returned
                // without the prefix.
                if ( this._Connected == ConnectionStatus.Connected )
                    return Properties.Resources.TopForm_ConnectedButton + " " + this._Text;
                return this._Text;
            }
            set => this._Text = value;
        }

        public event PassDownTooltipDelegate OnPassDownTooltipText;

        public delegate void OnCloseRequestDelegate( MenuStructure.MenuEvents TheEvent );

        public event OnCloseRequestDelegate OnCloseComms;

        public ConnectionStatus Connected
        {
            get => this._Connected;
            set
            {
                this._Connected = value;
                // NotConnected is stored without playing a storyboard or touching the text.
                if ( this._Connected == ConnectionStatus.Connected )
                {
                    var storyboard = this.FindResource( "SelectStoryboard" ) as System.Windows.Media.Animation.Storyboard;
                    storyboard.Begin();
                }
                else if ( this._Connected == ConnectionStatus.Disconnected )
                {
                    var storyboard = this.FindResource( "UnselectStoryboard" ) as System.Windows.Media.Animation.Storyboard;
                    storyboard.Begin();
                    // Because the text is cleared here, Disconnected has to set its message after
                    // changing the status, or the message would be erased.
                    this.Text = "";
                }
            }
        }

        public string ConnectedPanel
        {
            get => this._ConnectedPanel;
            set => this._ConnectedPanel = value;
        }

        public void ConnectedTo( string panel )
        {
            this._ConnectedPanel = panel;
            this.Connected = ConnectionStatus.Connected;
            this.Text = panel;
        }

        public void Disconnected()
        {
            this.Connected = ConnectionStatus.Disconnected;
            this._ConnectedPanel = "";
            // The status is now Disconnected, so the getter returns this connect-button text
            // without the connected prefix.
            this.Text = Properties.Resources.TopForm_ConnectButton;
        }

        private void ConnectedImage_MouseEnter( object sender, MouseEventArgs e )
        {
            if ( this.Text != null && this.Text.Length > 0 )
                this.ToolTip = this.Text;
            else
                this.ToolTip = null;
        }

        private void ConnectedImage_MouseLeave( object sender, MouseEventArgs e )
        {
            this.ToolTip = null;
        }

        private void UserControl_PreviewMouseDown( object sender, MouseButtonEventArgs e )
        {
            // PreviewMouseDown tunnels, so a right-click anywhere in the control reaches this
            // handler before child elements do. Other buttons are ignored, and the event is not
            // marked handled.
            if ( e.ChangedButton == MouseButton.Right )
            {
                // The answer arrives later through the Md_OnClick callback, not from this call.
                var md = new ModalDialog( "Do you want to close the Communications Channel now?", ModalDialog.MessageBoxButtons.OKCancel,
                                          "Close Communications", this.Md_OnClick, true, null, TextAlignment.Justify );
            }
        }

        private void Md_OnClick( ModalDialog Owner, ModalDialog.DialogResultValue Result )
        {
            // Only OK closes the link; Cancel or any other result does nothing.
            if ( Result == ModalDialog.DialogResultValue.OK )
            {
                this.OnCloseComms?.Invoke( MenuStructure.MenuEvents.DisconnectCIE );
            }
        }
    }
}
