using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Basic User login screen.  Collects a username and password and passes them on to
    /// waiting listeners.
    /// </summary>
    public partial class EMSUserLogin : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The configuration which handles the notification queue for this message box.
        /// </summary>
        private readonly Configuration TargetConfiguration = null;
        /// <summary>
        /// Returns the brush given to the constructor. The field's White initializer is always
        /// replaced there.
        /// </summary>
        public System.Windows.Media.Brush BackgroundColour { get { return _BackgroundColour; } }
        /// <summary>
        /// Temporary button pane config.
        /// </summary>
        public MenuStructure.TELLERAMenuItem[] loginMenuItems;
        /// <summary>
        /// Function which is fired on the close notification triggers.  Closes the form and informs
        /// waiting listeners that the box was cancelled.
        /// </summary>
        private void HeaderBar_OnClose()
        {
            // Closing from the header bar counts as a cancel, so onCancel listeners run just as
            // for the Cancel button.
            TargetConfiguration.RequestCloseNotification();
            onCancel?.Invoke();
        }
        /// <summary>
        /// The constructor for the class.  Initializes components and starts up the notification backend.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration element which tracks notification 
        /// queues (usually mainwindow.Config1).</param>
        public EMSUserLogin(Configuration TargetConfiguration, string username, string password, Brush backgroundcolour)
        {
            InitializeComponent();
            // Focus is set on Loaded because a control not yet in the visual tree cannot take
            // keyboard focus.
            Loaded += new RoutedEventHandler(this.EMSUserLogin_Loaded);
            _BackgroundColour = backgroundcolour;
            this.TargetConfiguration = TargetConfiguration;
            TargetConfiguration.RequestOpenNotification(this);
            UserName.Text = username;
            Password.Password = "";
            // The password box was just emptied, so Login always starts disabled. The change
            // handlers repeat this check on every edit.
            if (UserName.Text != null && UserName.Text != "" && Password.Password != null && Password.Password != "")
                Login_Button.IsEnabled = true;
            else
                Login_Button.IsEnabled = false;
            HeaderBar.OnClose += new TELLERA_UI_HeaderBar.CloseDialogDelegate(this.HeaderBar_OnClose); //React to the header bar close message.
        }

        private void EMSUserLogin_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus goes to the first empty field: the username if blank, otherwise the password.
            // With both filled nothing is focused.
            if (UserName.Text == "")
            {
                FocusManager.SetIsFocusScope(UserName, true);
                Keyboard.Focus(UserName);
                UserName.Focus();
            }
            else if (Password.Password == "")
            {
                FocusManager.SetIsFocusScope(Password, true);
                Keyboard.Focus(Password);
                Password.Focus();
            }
        }

        private readonly Brush _BackgroundColour = Brushes.White;

        /// <summary>
        /// This is a delegate which declares how the login function will be defined.
        /// </summary>
        /// <param name="Username">The username box text for logging in.</param>
        /// <param name="Password">The password box text for logging in.</param>
        public delegate void LoginDele(string Username, string Password);
        /// <summary>
        /// This is a delegate which declares how the cancel function will be defined.
        /// </summary>
        public delegate void CancelDele();
        /// <summary>
        /// This is the event which should be triggered on user login pressing.
        /// </summary>
        public event LoginDele onLogin;
        /// <summary>
        /// This is the event which should be triggered on user cancel pressing.
        /// </summary>
        public event CancelDele onCancel;
        /// <summary>
        /// Function which is fired whenever the password box content is updated.  Validates
        /// that there is text before allowing the login button to be clicked.
        /// </summary>
        /// <param name="sender">ThecComponent which triggered the event.</param>
        /// <param name="e">The event arguements.</param>
        private void Password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Login is enabled only when both the username and the password are non-empty.
            if (UserName.Text != null && UserName.Text != "" && Password.Password != null && Password.Password != "")
                Login_Button.IsEnabled = true;
            else
                Login_Button.IsEnabled = false;
        }
        /// <summary>
        /// Function which is fired whenever the username box content is updated.  Validates
        /// that there is text before allowing the login button to be clicked.
        /// </summary>
        /// <param name="sender">The component which triggered the event.</param>
        /// <param name="e">The event arguements.</param>
        private void UserName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (UserName.Text != null && UserName.Text != "" && Password.Password != null && Password.Password != "")
                Login_Button.IsEnabled = true;
            else
                Login_Button.IsEnabled = false;
        }
        /// <summary>
        /// Function which is fired on the 'press enter key on box' event.  Treats the enter key
        /// as a login button press when login is allowed.
        /// </summary>
        /// <param name="sender">The component which triggered the event.</param>
        /// <param name="e">The event arguements</param>
        private void Enter_KeyDown(object sender, KeyEventArgs e)
        {
            // Shared by both input boxes. Key.Return is the same value as Key.Enter, and the
            // enabled check means Enter logs in only when both fields hold text.
            if (e.Key == Key.Return && Login_Button.IsEnabled)
            {
                // Same order as the Login button: the notification is closed before onLogin
                // listeners receive the credentials.
                TargetConfiguration.RequestCloseNotification();
                onLogin?.Invoke(UserName.Text, Password.Password);
            }
        }
        /// <summary>
        /// Function which is fired on login button click.  Closes form and
        /// informs waiting listeners.
        /// </summary>
        /// <param name="sender">Ihe component which triggered the event.</param>
        /// <param name="e">The event arguements</param>
        private void LoginButton_Pressed(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(); //Close the notification.
            onLogin?.Invoke(UserName.Text, Password.Password);
        }
        /// <summary>
        /// Function which is fired on cancel button click.  Closes form and informs
        /// waiting listeners.
        /// </summary>
        /// <param name="sender">The component which triggered the event.</param>
        /// <param name="e">The event arguements.</param>
        private void CancelButton_Pressed(object sender, RoutedEventArgs e)
        {
            // Cancel raises only onCancel, and no credentials are passed.
            TargetConfiguration.RequestCloseNotification(); //Close the notification.
            onCancel?.Invoke();
        }
    }
}
