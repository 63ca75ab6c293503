/*
 * Runs a dialog for editing a user: pick an entry in AvailableUsers, optionally rename it and,
 * when opened while connected, enter a new PIN twice. Choosing an entry sets TheSelectedUser, and
 * later edits are written straight into that object. Renames are checked against the CIE user list
 * for clashing names. Each PIN change reruns CheckCodeValidity, which checks length, numeric range
 * and uniqueness, stores an accepted PIN and toggles the OK button. The constructor wires all
 * handlers and registers with the configuration's open notification. Each button click releases
 * that notification before OnClick reports the result.
 */
using CaldaTia;
using QuadeTo.Properties;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System;
using BrabeTra;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_AddUserControl.xaml
    /// </summary>
    public partial class TELLERA_UI_AddUserControl : UserControl
    {
        // get current configuration
        private readonly Configuration TheConfiguration;
        // get CIE
        private readonly CIE TheCIE;

        /// <summary>
        /// Readonly and given no value in the constructor, so BackgroundColour always returns the
        /// transparent brush.
        /// </summary>
        private readonly System.Windows.Media.Brush _BackgroundColour = System.Windows.Media.Brushes.Transparent;
        public System.Windows.Media.Brush BackgroundColour { get { return _BackgroundColour; } }

        // max length of the user's name
        // if changed needs a corresponding mods in StructuredText class
        public const int MAX_NAME_LENGTH = 18;

        /// <summary>
        /// The user selected in the combo box by the user
        /// </summary>
        private BrabeTra.User _TheSelectedUser;
        /// <summary>
        /// The user being edited. It is set when an entry is chosen in AvailableUsers, and stays
        /// null until then or when no match is found. Renames, accepted PINs and CodeFeature are
        /// written into this object as they happen.
        /// </summary>
        public BrabeTra.User TheSelectedUser
        {
            get { return _TheSelectedUser; }
            set { _TheSelectedUser = value; }
        }

        // dialog buttons' calls, set depending on type of chosen
        private readonly DialogResult Button1Result;
        /// <summary>
        /// These results are assigned only for the button sets the constructor's switch handles; a
        /// result that is never assigned stays at DialogResult.None.
        /// </summary>
        private readonly DialogResult Button2Result;
        private readonly DialogResult Button3Result;
        // set which ok button should be default
        private readonly System.Windows.Controls.Button TheOkButton;

        // tells if the dialog was opened when connected or not
        private readonly bool IsOnline;

        /// <summary>
        /// Basic mode bounds, inclusive, checked together with an exact digit count: "1234" is
        /// accepted for level 2, while "5000" (above 4444) and "0999" (parses to 999, below 1111)
        /// are rejected.
        /// </summary>
        private readonly uint BASIC_MIN_LEVEL2 = 1111;
        private readonly uint BASIC_MAX_LEVEL2 = 4444;
        private readonly uint BASIC_MIN_LEVEL3 = 111111;
        private readonly uint BASIC_MAX_LEVEL3 = 444444;

        /// <summary>
        /// Advanced mode bounds, the same for both levels and inclusive; with at least 4 characters
        /// required, "0100" fails because it parses to 100, below 1000, while "1000" and "12345678"
        /// pass.
        /// </summary>
        private readonly uint ADVANCED_MIN_LEVEL2 = 1000;
        private readonly uint ADVANCED_MAX_LEVEL2 = 99999999;
        private readonly uint ADVANCED_MIN_LEVEL3 = 1000;
        private readonly uint ADVANCED_MAX_LEVEL3 = 99999999;

        // pin mode
        private readonly PinModeType PinMode = PinModeType.Basic;

        // read-only property of the selected user number
        private readonly string _UserNumber = "";
        /// <summary>
        /// Reads a readonly field that the shown constructor does not assign, so it keeps its
        /// initial value.
        /// </summary>
        public string UserNumber { get { return _UserNumber; } }

        // read-only property of the selected user name
        private readonly string _UserName = "";
        /// <summary>
        /// Declared with the same name as FrameworkElement.Name, so it hides the inherited property
        /// only when accessed through this type.
        /// </summary>
        public string Name { get { return _UserName; } }

        /// <summary>
        /// Holds the raw text last reported by NewPinControl, which can include characters that do
        /// not parse as a number; CheckCodeValidity reads it together with _ConfirmPIN.
        /// </summary>
        private string _NewPIN = "";
        public string NewPIN { get { return _NewPIN; } }
        private string _ConfirmPIN = "";
        public string ConfirmPIN { get { return _ConfirmPIN; } }

        /// <summary>
        /// Set once by the constructor; it picks the basic PIN lengths, the range branch in
        /// CheckCodeValidity and the CodeFeature written on each button click.
        /// </summary>
        private readonly AccessLevels _UserAccess = AccessLevels.Level1Unit;
        public AccessLevels UserAccess { get { return _UserAccess; } }

        // type of the dialog
        public enum MessageBoxButtons : int
        {
            // There are no buttons on the dialog
            None = 0,

            // The dialog displays OK.
            OK = 1,

            // The dialog displays OK and Cancel buttons.
            OKCancel = 2,

            // The dialog displays Abort, Retry, and Ignore buttons.
            AbortRetryIgnore = 3,

            // The dialog displays Yes, No, and Cancel buttons.
            YesNoCancel = 4,

            // The dialog displays Yes and No buttons.
            YesNo = 5,

            // The dialog displays Retry and Cancel buttons.
            RetryCancel = 6,

            // Close
            Close = 7,
        }

        // possible dialog replies returned by the delegate
        public enum DialogResult : int
        {
            // Nothing is selected.
            None = 0,

            // The dialog return value is OK (usually sent from a button labeled OK).
            OK = 1,

            // The dialog return value is Cancel (usually sent from a button labeled Cancel).
            Cancel = 2,

            // The dialog return value is Abort (usually sent from a button labeled Abort).
            Abort = 3,

            // The dialog return value is Retry (usually sent from a button labeled Retry).
            Retry = 4,

            // The dialog return value is Ignore (usually sent from a button labeled Ignore).
            Ignore = 5,

            // The dialog return value is Yes (usually sent from a button labeled Yes).
            Yes = 6,

            // The dialog return value is No (usually sent from a button labeled No).
            No = 7,

            // Close
            Close = 8,
        }

        /// <summary>
        /// OnClick receives the result mapped to the pressed button plus the selected user, which
        /// may be null; OnClose always receives DialogResult.Close and a null user. OnLine repeats
        /// the constructor's IsConnected flag.
        /// </summary>
        public delegate void ResultDelegate(DialogResult Result, BrabeTra.User user, bool OnLine);
        public event ResultDelegate OnClick;
        public event ResultDelegate OnClose;

        public TELLERA_UI_AddUserControl(Configuration TargetConfiguration, MessageBoxButtons Buttons, BrabeTra.AccessLevels accesslevel, PinModeType pintype, string Header = "", bool IsConnected = false)
        {
            // Must come first: HeaderBar, UserName, the PIN controls, the buttons and DialogGrid
            // are created here and are used by every following line.
            InitializeComponent();
            Loaded += TELLERA_UI_AddUserControl_Loaded;
            IsVisibleChanged += TELLERA_UI_AddUserControl_IsVisibleChanged;
            IsOnline = IsConnected;
            HeaderBar.TheTitle = Header;
            _UserAccess = accesslevel;
            // The header's close raises this control's OnClose rather than OnClick.
            HeaderBar.OnClose += HeaderBar_OnClose;

            // get the configuration
            TheConfiguration = TargetConfiguration;
            // get the CIE, with UserList
            TheCIE = TheConfiguration.GetCIEDevice();
            // Assigned before the validator choice below, which reads PinMode.
            PinMode = pintype;

            // set name textbox
            UserName.SetupUIComponent(new StructuredText("", (uint)MAX_NAME_LENGTH, new StructuredText.ValidateText(TextValidator.PanelTextValidator), TextValidator.ValidCharacters));
            // Makes the inner text box accept mouse input so the name can be edited directly.
            UserName.StTextBox.IsHitTestVisible = true;
            UserName.OnTextChanged += UserName_OnTextChanged;

            // set the PIN validator
            if (this.PinMode == PinModeType.Advanced)
            {
                // Advanced mode gives both PIN controls the extended character set through EVC;
                // basic mode below uses VC instead.
                NewPinControl.EVC = new ValidExtPINCharacters();
                ConfirmPinControl.EVC = new ValidExtPINCharacters();
            }
            else
            {
                NewPinControl.VC = new ValidPINCharacters();
                ConfirmPinControl.VC = new ValidPINCharacters();
            }

            // set the configuration close notifier
            TargetConfiguration.RequestOpenNotification(this);

            // assign the proper buttons to the dialog
            switch (Buttons)
            {
                // With no buttons TheOkButton stays null, so CheckCodeValidity returns without
                // enabling anything.
                case MessageBoxButtons.None:
                    {
                        Button1.Visibility = Visibility.Hidden;
                        Button2.Visibility = Visibility.Hidden;
                        Button3.Visibility = Visibility.Hidden;
                        break;
                    }

                case MessageBoxButtons.OK:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Hidden;
                        Button3.Visibility = Visibility.Hidden;
                        Button1.Content = Properties.Resources.MessageBox_Ok;
                        // OK starts disabled; it is enabled by CheckCodeValidity once a user and
                        // matching valid PINs exist, or at once at the end of the constructor when
                        // offline.
                        Button1.IsEnabled = false;
                        Button1Result = DialogResult.OK;
                        Button1.IsDefault = true;
                        TheOkButton = Button1;
                        break;
                    }

                case MessageBoxButtons.OKCancel:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Hidden;
                        // In this set Cancel sits on Button1 and OK on Button2, so Button2 becomes
                        // the OK button that validation controls.
                        Button2.Content = Properties.Resources.MessageBox_Ok;
                        Button2.IsEnabled = false;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                        Button2Result = DialogResult.OK;
                        Button1Result = DialogResult.Cancel;
                        TheOkButton = Button2;
                        Button2.IsDefault = true;
                        break;
                    }

                // No button is marked default here and TheOkButton remains null, so PIN validation
                // never enables or disables any of these buttons.
                case MessageBoxButtons.AbortRetryIgnore:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Visible;
                        Button3.Content = Properties.Resources.MessageBox_Abort;
                        Button2.Content = Properties.Resources.MessageBox_Retry;
                        Button1.Content = Properties.Resources.MessageBox_Ignore;
                        Button3Result = DialogResult.Abort;
                        Button2Result = DialogResult.Retry;
                        Button1Result = DialogResult.Ignore;
                        break;
                    }

                // Yes is on Button3 and is the default, so Enter chooses Yes; TheOkButton stays
                // null as in the remaining sets.
                case MessageBoxButtons.YesNoCancel:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Visible;
                        Button3.Content = Properties.Resources.MessageBox_Yes;
                        Button2.Content = Properties.Resources.MessageBox_No;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                        Button3Result = DialogResult.Yes;
                        Button2Result = DialogResult.No;
                        Button1Result = DialogResult.Cancel;
                        Button3.IsDefault = true;
                        break;
                    }

                case MessageBoxButtons.YesNo:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Hidden;
                        Button2.Content = Properties.Resources.MessageBox_Yes;
                        Button1.Content = Properties.Resources.MessageBox_No;
                        Button2Result = DialogResult.Yes;
                        Button1Result = DialogResult.No;
                        Button2.IsDefault = true;
                        break;
                    }
            }

            // set the pin validator
            if (PinMode == PinModeType.Basic)
            {
                // Basic PINs have a fixed length per level, matching the exact Length checks in
                // CheckCodeValidity: 4 digits for level 2, 6 for level 3. Any other access level
                // sets no limits here and never passes validation.
                switch (accesslevel)
                {
                    case AccessLevels.AccessLevel2:
                        NewPinControl.MinLength = 4;
                        NewPinControl.MaxLength = 4;
                        ConfirmPinControl.MinLength = 4;
                        ConfirmPinControl.MaxLength = 4;
                        break;

                    case AccessLevels.AccessLevel3:

                        NewPinControl.MinLength = 6;
                        NewPinControl.MaxLength = 6;
                        ConfirmPinControl.MinLength = 6;
                        ConfirmPinControl.MaxLength = 6;
                        break;
                }
            }
            else
            {
                // Advanced mode allows 4 to 8 characters for every access level; 8 digits can
                // reach at most 99999999, the advanced upper bound.
                NewPinControl.MinLength = 4;
                NewPinControl.MaxLength = 8;
                ConfirmPinControl.MinLength = 4;
                ConfirmPinControl.MaxLength = 8;
            }

            // Both controls report every change, and each handler stores its text and reruns the
            // whole check, so the order in which the two PINs are typed does not matter.
            NewPinControl.OnPinChanged += NewPin_OnPinChanged;
            ConfirmPinControl.OnPinChanged += ConfirmPin_OnPinChanged;

            // adjust heights
            if (IsConnected)
            {
                // Online the PIN fields are shown and the grid is 200 high; offline they are
                // collapsed and the grid shrinks to 130.
                DialogGrid.Height = 200;
                NewPinControl.Visibility = Visibility.Visible;
                ConfirmPinControl.Visibility = Visibility.Visible;
            }
            else
            {
                NewPinControl.Visibility = Visibility.Collapsed;
                ConfirmPinControl.Visibility = Visibility.Collapsed;
                DialogGrid.Height = 130;

                // Offline there is no PIN to check, so OK is enabled straight away; TheOkButton is
                // null unless the set was OK or OKCancel.
                if (TheOkButton != null)
                {
                    TheOkButton.IsEnabled = true;
                }
            }
        }

        /// <summary>
        /// Raised on both show and hide; only becoming visible moves keyboard focus here, so Tab
        /// and the default button act on this dialog.
        /// </summary>
        private void TELLERA_UI_AddUserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // fires for both visible and non visible
            if ((bool)e.NewValue)
            {
                // Keyboard.Focus only succeeds on a focusable element, so this is set first.
                Focusable = true;
                Keyboard.Focus(this);
            }
        }

        /// <summary>
        /// Edits made before a user is selected are ignored. A name held by some other user number
        /// is rejected: for example, renaming user 3 to a name that user 5 already has shows the
        /// duplicate dialog and restores the previous text. Keeping a user's own current name is
        /// allowed.
        /// </summary>
        private void UserName_OnTextChanged(string newname, bool nextfield)
        {
            if (TheSelectedUser != null)
            {
                var duplicateusers = TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.UserName.ToString() == newname).ToList();

                // The second test excludes the selected user itself, so matching only your own
                // name does not count as a duplicate.
                if ((duplicateusers.Count > 0) && (duplicateusers.Where(Usr => Usr.UserNumber != TheSelectedUser.UserNumber).FirstOrDefault() != null))
                {
                    new ModalDialog(QuadeTo.Properties.Resources.UserManagement_DuplicateName, QuadeTo.Properties.Resources.UserManagement_DuplicateNameTitle);
                    UserName.RevertText();
                }
                else
                {
                    // The new name goes straight into the selected user object, with no separate
                    // confirm step.
                    TheSelectedUser.UserName.SetString(newname);
                }
            }
        }

        private void HeaderBar_OnClose()
        {
            // sets the close notification, must be called
            TheConfiguration.RequestCloseNotification();

            // Reports Close with a null user, so a handler cannot take a selection from this path.
            OnClose?.Invoke(DialogResult.Close, null, IsOnline);
        }

        /// <summary>
        /// Puts focus on the user list when the control first loads, so typing or arrow keys pick a
        /// user at once.
        /// </summary>
        private void TELLERA_UI_AddUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AvailableUsers.Focus();
        }

        private void SelectedUserChanged(object sender, SelectionChangedEventArgs e)
        {
            // A selection event with nothing added, such as a cleared selection, leaves
            // TheSelectedUser unchanged. Otherwise the chosen string is copied into the name box,
            // and the matching user is looked up in AvailableUserList by comparing with that text;
            // no match yields null and keeps OK disabled online.
            if (e.AddedItems.Count > 0)
            {
                // get the new element
                string newuserselected = (string)e.AddedItems[0];

                // pass it to the structured text
                UserName.Text = new StructuredText(newuserselected, (uint)MAX_NAME_LENGTH, new StructuredText.ValidateText(TextValidator.PanelTextValidator), TextValidator.ValidCharacters);
                
                // get the user from the user list
                TheSelectedUser = TheCIE.AvailableUserList.Where(usr => usr.UserName == UserName.Text).FirstOrDefault();

                // PINs may have been typed before a user was chosen
                if (IsOnline)
                {
                    CheckCodeValidity();
                }
            }
        }

        /// <summary>
        /// Stores the confirmation text before validating, since CheckCodeValidity reads the fields
        /// and not the argument.
        /// </summary>
        private void ConfirmPin_OnPinChanged(string newpin)
        {
            _ConfirmPIN = newpin;
            CheckCodeValidity();
        }

        private void NewPin_OnPinChanged(string newpin)
        {
            _NewPIN = newpin;
            CheckCodeValidity();
        }

        /// <summary>
        /// The OK button is enabled only when a user is selected, the new PIN passes the length and
        /// range test for the access level and mode, the confirmation passes the same test and is
        /// identical text, and no user in UserList already has that NewPIN. On that success path
        /// the PIN and CodeFeature are written into the selected user at once, before any button is
        /// pressed.
        /// </summary>
        private void CheckCodeValidity()
        {
            var validname = TheSelectedUser != null;
            var matchingcodes = false;
            var validnewpin = false;

            // A failed parse leaves 0, which is below every minimum, so non-numeric or empty text
            // is always rejected; the Length checks are still made on the raw string.
            uint.TryParse(_NewPIN, out var newpin);
            uint.TryParse(_ConfirmPIN, out var confirmpin);

            // Only levels 2 and 3 have a case; any other level leaves all flags false, so OK stays
            // disabled whenever a TheOkButton exists.
            switch (UserAccess)
            {
                case AccessLevels.AccessLevel2:
                    {
                        if (PinMode == PinModeType.Basic)
                        {
                            if ((_NewPIN.Length == 4 && newpin >= BASIC_MIN_LEVEL2 && newpin <= BASIC_MAX_LEVEL2))
                            {
                                validnewpin = true;
                            }

                            // The confirmation must pass the same test and also equal the new PIN
                            // as text; for example "1234" and "1234" match, while "1234" and
                            // "1243" leave OK disabled.
                            if ((_ConfirmPIN.Length == 4 && confirmpin >= BASIC_MIN_LEVEL2 && confirmpin <= BASIC_MAX_LEVEL2) && (_NewPIN == _ConfirmPIN))
                            {
                                matchingcodes = true;
                            }

                            if (validname && validnewpin && matchingcodes)
                            {
                                // The PIN must not already be the NewPIN of any user in the list.
                                // A clash shows the invalid PIN dialog and clears matchingcodes,
                                // so OK stays disabled and nothing is stored.
                                if (TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList().Count() > 0)
                                {
                                    new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                    matchingcodes = false;
                                }
                                else
                                {
                                    TheSelectedUser.SetNewPIN(NewPIN);
                                    // Code feature follows the branch: level 2 here, level 3 in
                                    // the level 3 branches below.
                                    TheSelectedUser.CodeFeature = (AccessLevel)AccessLevels.AccessLevel2;
                                }
                            }
                        }

                        else if (PinMode == PinModeType.Advanced)
                        {
                            // Advanced mode takes 4 or more characters within 1000 to 99999999;
                            // for example "45678" passes.
                            if ((_NewPIN.Length >= 4 && newpin >= ADVANCED_MIN_LEVEL2 && newpin <= ADVANCED_MAX_LEVEL2))
                            {
                                validnewpin = true;
                            }

                            if ((_ConfirmPIN.Length >= 4 && confirmpin >= ADVANCED_MIN_LEVEL2 && confirmpin <= ADVANCED_MAX_LEVEL2) && (_NewPIN == _ConfirmPIN))
                            {
                                matchingcodes = true;
                            }

                            if (validname && validnewpin && matchingcodes)
                            {
                                if (TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList().Count() > 0)
                                {
                                    new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                    matchingcodes = false;
                                }
                                else
                                {
                                    TheSelectedUser.SetNewPIN(NewPIN);
                                    TheSelectedUser.CodeFeature = (AccessLevel)AccessLevels.AccessLevel2;
                                }
                            }
                        }
                        break;
                    }

                case AccessLevels.AccessLevel3:
                    {
                        // Level 3 basic needs exactly six characters within 111111 to 444444:
                        // "123444" passes, "500000" and "12345" fail.
                        if (PinMode == PinModeType.Basic)
                        {
                            if ((_NewPIN.Length == 6 && newpin >= BASIC_MIN_LEVEL3 && newpin <= BASIC_MAX_LEVEL3))
                            {
                                validnewpin = true;
                            }

                            if ((_ConfirmPIN.Length == 6 && confirmpin >= BASIC_MIN_LEVEL3 && confirmpin <= BASIC_MAX_LEVEL3) && (_NewPIN == _ConfirmPIN))
                            {
                                matchingcodes = true;
                            }

                            if (validname && validnewpin && matchingcodes)
                            {
                                // check for matching codes
                                if (TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList().Count() > 0)
                                {
                                    new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                    matchingcodes = false;
                                }
                                else
                                {
                                    TheSelectedUser.SetNewPIN(NewPIN);
                                    TheSelectedUser.CodeFeature = (AccessLevel)AccessLevels.AccessLevel3;
                                }
                            }
                        }
                        else if (PinMode == PinModeType.Advanced)
                        {
                            // Same bounds as advanced level 2; only the CodeFeature written on
                            // success differs.
                            if ((_NewPIN.Length >= 4 && newpin >= ADVANCED_MIN_LEVEL3 && newpin <= ADVANCED_MAX_LEVEL3))
                            {
                                validnewpin = true;
                            }

                            if ((_ConfirmPIN.Length >= 4 && confirmpin >= ADVANCED_MIN_LEVEL3 && confirmpin <= ADVANCED_MAX_LEVEL3) && (_NewPIN == _ConfirmPIN))
                            {
                                matchingcodes = true;
                            }

                            if (validname && validnewpin && matchingcodes)
                            {
                                // check for matching codes
                                if (TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList().Count() > 0)
                                {
                                    new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                    matchingcodes = false;
                                }
                                else
                                {
                                    TheSelectedUser.SetNewPIN(NewPIN);
                                    TheSelectedUser.CodeFeature = (AccessLevel)AccessLevels.AccessLevel3;
                                }
                            }
                        }
                        break;
                    }
            }

            // Only the OK and OKCancel sets assign an OK button; for the others the checks above
            // still run and may store a PIN, but no button state changes.
            if (TheOkButton == null)
            {
                return;
            }

            // Recomputed on every call, so editing either PIN after a valid pair disables OK
            // again.
            if (validname && validnewpin && matchingcodes)
            {
                TheOkButton.IsEnabled = true;
            }
            else
            {
                TheOkButton.IsEnabled = false;
            }
        }

        /// <summary>
        /// Releases the registration made with RequestOpenNotification in the constructor, then
        /// sets the user's CodeFeature to the dialog's access level whatever the button means
        /// (Cancel included) before reporting the mapped result. Button2_Click and Button3_Click
        /// follow the same steps with their own result.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // releases the close notification
            TheConfiguration.RequestCloseNotification(this);
            if (TheSelectedUser != null)
            {
                TheSelectedUser.CodeFeature = (AccessLevel)UserAccess;
            }
            OnClick?.Invoke(Button1Result, TheSelectedUser, IsOnline);
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            // releases the close notification
            TheConfiguration.RequestCloseNotification(this);
            if (TheSelectedUser != null)
            {
                TheSelectedUser.CodeFeature = (AccessLevel)UserAccess;
            }
            OnClick?.Invoke(Button2Result, TheSelectedUser, IsOnline);
        }

        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            // releases the close notification
            TheConfiguration.RequestCloseNotification(this);
            if (TheSelectedUser != null)
            {
                TheSelectedUser.CodeFeature = (AccessLevel)UserAccess;
            }
            OnClick?.Invoke(Button3Result, TheSelectedUser, IsOnline);
        }

        #region Event Handlers

        /// <summary>
        /// Keeps Tab inside the dialog as a loop: Shift+Tab from the combo box jumps to Button1,
        /// and Tab from Button1 returns to the user list. Every other Tab moves one step in the
        /// requested direction, and the key is always marked handled.
        /// </summary>
        private void AvailableUsers_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var element = e.OriginalSource as FrameworkElement;

            if (e.Key == Key.Tab)
            {
                // Shift held means backward traversal.
                if ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    // if the combo is focussed then set focus onto the button
                    if (e.OriginalSource is System.Windows.Controls.ComboBox)
                    {
                        Button1.Focus();
                    }
                    else
                    {
                        element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Previous));
                    }
                }
                else
                {
                    // if OK button, move focus to the combo box
                    if (e.OriginalSource is Button but)
                    {
                        // Matches the button by its name text, so Button1 is the wrap point
                        // whichever label the chosen button set gives it.
                        if (but.Name == "Button1")
                        {
                            AvailableUsers.UserList.Focus();
                        }
                        else
                        {
                            // move the focus back to the control
                            element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                        }
                    }
                    else
                    {
                        // move the focus back to the control
                        element.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }

                // mark key as handled so it doesn't move any further in the tree
                e.Handled = true;
            }
        }

        #endregion
    }
}
