/*
 * Hosts one to three PIN entry fields plus up to three result buttons, and enables the OK button
 * only while the typed PINs pass rules that depend on the user's access level, the dialog layout
 * and the device's PIN mode. The constructor reads the user and the CIE device from the
 * configuration, then sets the buttons, visible fields, length limits and captions. After that,
 * each PIN change event stores the text and reruns CheckCodeValidity. A button click or the
 * header's close asks the configuration to close the notification, then raises OnClick or OnClose
 * with a DialogResult.
 */
using QuadeTo.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
    {
    /// <summary>
    /// Interaction logic for TELLERA_UI_PinCodeControl.xaml
    /// </summary>

    public partial class TELLERA_UI_PinCodeControl : UserControl
        {
        /// <summary>
        /// Raised with the DialogResult stored for whichever of the three buttons was pressed,
        /// after the close notification has been requested.
        /// </summary>
        public event ResultDelegate OnClick;
        /// <summary>
        /// Raised with DialogResult.Close when the header bar's own close is used rather than one
        /// of the three buttons.
        /// </summary>
        public event ResultDelegate OnClose;

        readonly Configuration TheConfiguration;
        /// <summary>
        /// Device taken from the configuration in the constructor; it supplies the PIN mode and,
        /// for the duplicate check in NewConfirm dialogs, the user list.
        /// </summary>
        readonly CaldaTia.CIE TheCIE;

        /// <summary>
        /// Inclusive numeric ranges for Basic mode, paired with an exact length: a 4-character PIN
        /// is checked against the LEVEL2 pair, a 6-character one against LEVEL3, and an 8-character
        /// one against LEVEL4. For example, "1234" parses to 1234, which lies within 1111..4444 and
        /// passes, while "5000" does not.
        /// </summary>
        readonly uint BASIC_MIN_LEVEL2 = 1111;
        readonly uint BASIC_MAX_LEVEL2 = 4444;
        readonly uint BASIC_MIN_LEVEL3 = 111111;
        readonly uint BASIC_MAX_LEVEL3 = 444444;
        readonly uint BASIC_MIN_LEVEL4 = 11111111;
        readonly uint BASIC_MAX_LEVEL4 = 44444444;

        /// <summary>
        /// Inclusive numeric ranges for Advanced mode, where the lengths are minimums rather than
        /// exact. All three pairs are the same, 1000..99999999, so "0999" (value 999) fails but
        /// "1000" passes.
        /// </summary>
        readonly uint ADVANCED_MIN_LEVEL2 = 1000;
        readonly uint ADVANCED_MAX_LEVEL2 = 99999999;
        readonly uint ADVANCED_MIN_LEVEL3 = 1000;
        readonly uint ADVANCED_MAX_LEVEL3 = 99999999;
        readonly uint ADVANCED_MIN_LEVEL4 = 1000;
        readonly uint ADVANCED_MAX_LEVEL4 = 99999999;

        /// <summary>
        /// The initializer is replaced in the constructor by the device's PIN mode, and that value
        /// selects the Basic or the Advanced rules in every check.
        /// </summary>
        readonly CaldaTia.PinModeType PinMode = CaldaTia.PinModeType.Basic;

        /// <summary>
        /// Selects which fields are shown (access, new, confirm) and which of them
        /// CheckCodeValidity actually tests; fields that are not shown are counted as passing.
        /// </summary>
        readonly DialogType _DialogType;

        /// <summary>
        /// The results raised by the three buttons, set by the button-set switch in the
        /// constructor; a button whose result is not set there raises DialogResult.None.
        /// </summary>
        readonly DialogResult Button1Result;
        readonly DialogResult Button2Result;
        readonly DialogResult Button3Result;

        /// <summary>
        /// Holds the button that shows the OK text, set only for the OK and OKCancel button sets.
        /// While it is null, CheckCodeValidity changes no button state.
        /// </summary>
        readonly Button TheOkButton;

        readonly System.Windows.Media.Brush _BackgroundColour = System.Windows.Media.Brushes.Transparent;
        public System.Windows.Media.Brush BackgroundColour
            {
            get { return _BackgroundColour; }
            }
        readonly string _UserNumber = "";
        public string UserNumber
            {
            get { return _UserNumber; }
            }

        readonly string _UserName = "";
        public string Name
            {
            get { return _UserName; }
            }

        /// <summary>
        /// Copied from the user's CodeFeature value, and the outer switch in CheckCodeValidity
        /// branches on it. Only levels 2, 3 and 4 can ever enable OK.
        /// </summary>
        readonly BrabeTra.AccessLevels _UserAccess;
        public BrabeTra.AccessLevels UserAccess
            {
            get { return _UserAccess; }
            }

        /// <summary>
        /// InitializeComponent must come first, because everything after it sets properties on the
        /// named XAML controls. The order that follows is: user data and title, close hook, device
        /// and PIN mode, character validators, open notification, buttons, layout, lengths,
        /// captions, and finally the change handlers. Because the handlers are attached last,
        /// setting up the controls does not trigger a validity check.
        /// </summary>
        public TELLERA_UI_PinCodeControl(Configuration TargetConfiguration,
            TELLERA_UI_PinCodeControl.MessageBoxButtons Buttons,
            BrabeTra.User theUser,
            string Header = "",
            DialogType dialogtype = DialogType.AccessNewConfirm)
            {
            InitializeComponent();
            Loaded += TELLERA_UI_PinCodeControl_Loaded;

            // The title is the header text, a space, the code feature's description, the word "
            // user " and the user name. With an empty Header, the title therefore starts with a
            // space.
            HeaderBar.TheTitle = Header + " " + theUser.CodeFeature.Description + " user " + theUser.UserName?.ToString();
            _UserNumber = theUser.UserNumber;
            _UserName = theUser.UserName.ToString();
            _UserAccess = theUser.CodeFeature.Value;
            _DialogType = dialogtype;

            HeaderBar.OnClose += HeaderBar_OnClose;

            TheConfiguration = TargetConfiguration;

            // The device is fetched once here and kept, so later PIN-mode and user-list lookups
            // all use this instance.
            TheCIE = TheConfiguration.GetCIEDevice();

            PinMode = TheCIE.PinMode.Value;

            // Advanced mode gives each field a ValidExtPINCharacters through its EVC property;
            // Basic mode gives a ValidPINCharacters through VC.
            if (PinMode == CaldaTia.PinModeType.Advanced)
                {
                AccessPinControl.EVC = new CaldaTia.ValidExtPINCharacters();
                NewPinControl.EVC = new CaldaTia.ValidExtPINCharacters();
                ConfirmPinControl.EVC = new CaldaTia.ValidExtPINCharacters();
                }
            else
                {
                AccessPinControl.VC = new CaldaTia.ValidPINCharacters();
                NewPinControl.VC = new CaldaTia.ValidPINCharacters();
                ConfirmPinControl.VC = new CaldaTia.ValidPINCharacters();
                }
            // Registers this control with the configuration. Each button click later pairs this
            // with RequestCloseNotification(this, null).
            TargetConfiguration.RequestOpenNotification(this);

            // Sets the text, visibility and stored result of each button for the chosen set.
            // Button1 is the leftmost role in every set, such as Cancel or No. Values not listed
            // here, including Close, leave the XAML defaults as they are.
            switch (Buttons)
                {
                case TELLERA_UI_PinCodeControl.MessageBoxButtons.None:
                    {
                    Button1.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    break;
                    }
                case TELLERA_UI_PinCodeControl.MessageBoxButtons.OK:
                    {
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    Button1.Content = QuadeTo.Properties.Resources.MessageBox_Ok;
                    // OK starts disabled and stays disabled until CheckCodeValidity finds all
                    // three fields passing.
                    Button1.IsEnabled = false;
                    Button1Result = DialogResult.OK;
                    Button1.IsDefault = true;
                    TheOkButton = Button1;
                    break;
                    }
                // In this set OK moves to Button2 and Button1 becomes Cancel, so TheOkButton
                // points at Button2 and only Button2 is gated by PIN validity.
                case TELLERA_UI_PinCodeControl.MessageBoxButtons.OKCancel:
                    {
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Content = QuadeTo.Properties.Resources.MessageBox_Ok;
                    Button2.IsEnabled = false;
                    Button1.Content = QuadeTo.Properties.Resources.MessageBox_Cancel;
                    Button2Result = DialogResult.OK;
                    Button1Result = DialogResult.Cancel;
                    TheOkButton = Button2;
                    Button2.IsDefault = true;

                    break;
                    }
                // AbortRetryIgnore, YesNoCancel, YesNo and RetryCancel leave TheOkButton null, so
                // in these sets no button is ever disabled by PIN validity.
                case TELLERA_UI_PinCodeControl.MessageBoxButtons.AbortRetryIgnore:
                    {
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button3.Content = QuadeTo.Properties.Resources.MessageBox_Abort;
                    Button2.Content = QuadeTo.Properties.Resources.MessageBox_Retry;
                    Button1.Content = QuadeTo.Properties.Resources.MessageBox_Ignore;
                    Button3Result = DialogResult.Abort;
                    Button2Result = DialogResult.Retry;
                    Button1Result = DialogResult.Ignore;
                    break;
                    }
                case TELLERA_UI_PinCodeControl.MessageBoxButtons.YesNoCancel:
                    {
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    Button3.Content = QuadeTo.Properties.Resources.MessageBox_Yes;
                    Button2.Content = QuadeTo.Properties.Resources.MessageBox_No;
                    Button1.Content = QuadeTo.Properties.Resources.MessageBox_Cancel;
                    Button3Result = DialogResult.Yes;
                    Button2Result = DialogResult.No;
                    Button1Result = DialogResult.Cancel;
                    Button3.IsDefault = true;
                    break;
                    }
                case TELLERA_UI_PinCodeControl.MessageBoxButtons.YesNo:
                    {
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Content = QuadeTo.Properties.Resources.MessageBox_Yes;
                    Button1.Content = QuadeTo.Properties.Resources.MessageBox_No;
                    Button2Result = DialogResult.Yes;
                    Button1Result = DialogResult.No;
                    Button2.IsDefault = true;

                    break;
                    }
                case TELLERA_UI_PinCodeControl.MessageBoxButtons.RetryCancel:
                    {
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Content = QuadeTo.Properties.Resources.MessageBox_Retry;
                    Button1.Content = QuadeTo.Properties.Resources.MessageBox_Cancel;
                    Button2Result = DialogResult.Retry;
                    Button1Result = DialogResult.Cancel;
                    break;
                    }
                default:
                    break;
                }

            // The grid height follows the number of visible fields: 170 for three, 140 for two and
            // 110 for one. Collapsed fields take no space.
            switch (_DialogType)
                {
                case DialogType.AccessNewConfirm:
                    {
                    AccessPinControl.Visibility = Visibility.Visible;
                    NewPinControl.Visibility = Visibility.Visible;
                    ConfirmPinControl.Visibility = Visibility.Visible;
                    DialogGrid.Height = 170;
                    break;
                    }
                case DialogType.AccessOnly:
                    {
                    AccessPinControl.Visibility = Visibility.Visible;
                    NewPinControl.Visibility = Visibility.Collapsed;
                    ConfirmPinControl.Visibility = Visibility.Collapsed;

                    DialogGrid.Height = 110;
                    break;
                    }
                case DialogType.NewConfirm:
                    {
                    AccessPinControl.Visibility = Visibility.Collapsed;
                    NewPinControl.Visibility = Visibility.Visible;
                    ConfirmPinControl.Visibility = Visibility.Visible;

                    DialogGrid.Height = 140;
                    break;
                    }
                default:
                    break;
                }

            // In both modes the access field takes exactly 8 characters. In Basic mode the new and
            // confirm fields take exactly the user's CodeLength; in Advanced mode they take from
            // CodeLength up to 8.
            if (PinMode == CaldaTia.PinModeType.Basic)
                {

                AccessPinControl.MinLength = 8;
                NewPinControl.MinLength = theUser.CodeLength;
                ConfirmPinControl.MinLength = theUser.CodeLength;
                AccessPinControl.MaxLength = 8;
                NewPinControl.MaxLength = theUser.CodeLength;
                ConfirmPinControl.MaxLength = theUser.CodeLength;

                }
            else
                {
                AccessPinControl.MinLength = 8;
                NewPinControl.MinLength = theUser.CodeLength;
                ConfirmPinControl.MinLength = theUser.CodeLength;
                AccessPinControl.MaxLength = 8;
                NewPinControl.MaxLength = 8;
                ConfirmPinControl.MaxLength = 8;
                }

            // The access caption depends on the dialog type and the user's index. AccessNewConfirm
            // uses AccessPin for index 1, AccessPin3 for index 2 and AccessPin2 for any other
            // index. AccessOnly uses AccessPin for indexes 1 to 3 and AccessPin3 otherwise.
            // NewConfirm uses AccessPin, although that field is collapsed.
            if (_DialogType == DialogType.AccessNewConfirm)
                {
                switch (theUser.UserIndex)
                    {
                    case 1:
                        {
                        AccessPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_AccessPin;
                        break;
                        }
                    case 2:
                        {
                        AccessPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_AccessPin3;
                        break;
                        }
                    default:
                        {
                        AccessPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_AccessPin2;
                        break;
                        }
                    }
                }
            else if (_DialogType == DialogType.AccessOnly)
                {
                switch (theUser.UserIndex)
                    {
                    case 1:
                    case 2:
                    case 3:
                        {
                        AccessPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_AccessPin;
                        break;
                        }
                    default:
                        {
                        AccessPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_AccessPin3;
                        break;
                        }
                    }
                }
            else
                {
                    AccessPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_AccessPin;
                }
            NewPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_NewPin;
            ConfirmPinControl.Caption = QuadeTo.Resources.MoreTextStrings.PinCode_ConfirmPin;

            // Every change in any field reruns the whole check, so the OK state always reflects
            // the current text of all three fields.
            AccessPinControl.OnPinChanged += AccessPin_OnPinChanged;
            NewPinControl.OnPinChanged += NewPin_OnPinChanged;
            ConfirmPinControl.OnPinChanged += ConfirmPin_OnPinChanged;



            }

        /// <summary>
        /// Uses the RequestCloseNotification overload that takes only the delegate, unlike the
        /// button handlers, then reports Close to the owner.
        /// </summary>
        private void HeaderBar_OnClose()
            {
            TheConfiguration.RequestCloseNotification((Configuration.NotificationClosedDelegate)null);
            OnClose?.Invoke(DialogResult.Close);
            }




        /// <summary>
        /// Focus goes to the access field's edit box once the control is loaded, whatever the
        /// dialog type.
        /// </summary>
        private void TELLERA_UI_PinCodeControl_Loaded(object sender, RoutedEventArgs e)
            {
            AccessPinControl.PinEdit.Focus();
            }

        /// <summary>
        /// Read-only views of the latest text reported by each field's OnPinChanged event; each is
        /// empty until that field reports a change.
        /// </summary>
        public string AccessPIN { get { return _AccessPIN; } }
        public string NewPIN { get { return _NewPIN; } }
        public string ConfirmPIN { get { return _ConfirmPIN; } }

        string _AccessPIN = "";
        string _NewPIN = "";
        string _ConfirmPIN = "";

        /// <summary>
        /// Each handler stores its field's text before calling the check, because CheckCodeValidity
        /// reads all three stored strings rather than the controls.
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

        private void AccessPin_OnPinChanged(string newpin)
            {
            _AccessPIN = newpin;
            CheckCodeValidity();
            }

        /// <summary>
        /// Recomputes three pass flags from the stored strings, then enables TheOkButton only if
        /// all three are true. The rules are chosen by access level, then dialog type, then PIN
        /// mode. In each branch a field passes when its length and numeric value both fit, and the
        /// confirm field must also equal the new field as a string. Fields hidden by the dialog
        /// type are set to true. Any other access level leaves all three flags false.
        /// </summary>
        private void CheckCodeValidity()
            {
            bool AccessPINOkay = false;
            bool ConfirmPINOkay = false;
            bool NewPINOkay = false;

            uint AccessPINValue;
            uint NewPINValue;
            uint ConfirmPINValue;
            // Return values are ignored. Empty or non-numeric text, or a number too large for
            // uint, leaves the value at 0, which is below every minimum, so such input never
            // passes.
            uint.TryParse(_AccessPIN, out AccessPINValue);
            uint.TryParse(_NewPIN, out NewPINValue);
            uint.TryParse(_ConfirmPIN, out ConfirmPINValue);

            switch (_UserAccess)
                {
                // Level 2 accepts the widest range of access PINs and uses the LEVEL2 limits for
                // new PINs.
                case BrabeTra.AccessLevels.AccessLevel2:
                    {
                    switch (_DialogType)
                        {
                        case DialogType.AccessNewConfirm:
                            {
                            // In Basic mode the access PIN passes with any length that matches its
                            // own range. For example, "1234", "123456" and "12345678" all pass,
                            // because each value fits its range. New and confirm PINs must be 4
                            // characters in 1111..4444.
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_AccessPIN.Length == 4 && AccessPINValue >= BASIC_MIN_LEVEL2 && AccessPINValue <= BASIC_MAX_LEVEL2) { AccessPINOkay = true; }
                                else if (_AccessPIN.Length == 6 && AccessPINValue >= BASIC_MIN_LEVEL3 && AccessPINValue <= BASIC_MAX_LEVEL3) { AccessPINOkay = true; }
                                else if (_AccessPIN.Length == 8 && AccessPINValue >= BASIC_MIN_LEVEL4 && AccessPINValue <= BASIC_MAX_LEVEL4) { AccessPINOkay = true; }

                                if (_NewPIN.Length == 4 && NewPINValue >= BASIC_MIN_LEVEL2 && NewPINValue <= BASIC_MAX_LEVEL2) { NewPINOkay = true; }

                                // The string comparison is exact, so in Advanced mode "01234" and
                                // "1234" differ even though both parse to 1234.
                                if (_ConfirmPIN.Length == 4 && ConfirmPINValue >= BASIC_MIN_LEVEL2 && ConfirmPINValue <= BASIC_MAX_LEVEL2 && _NewPIN == _ConfirmPIN) { ConfirmPINOkay = true; }
                                }
                            else
                                {
                                // Advanced mode needs at least 4 characters and a value from 1000
                                // to 99999999.
                                if (_AccessPIN.Length >= 4 && AccessPINValue >= ADVANCED_MIN_LEVEL2 && AccessPINValue <= ADVANCED_MAX_LEVEL2) { AccessPINOkay = true; }
                                else if (_AccessPIN.Length >= 6 && AccessPINValue >= ADVANCED_MIN_LEVEL3 && AccessPINValue <= ADVANCED_MAX_LEVEL3) { AccessPINOkay = true; }
                                else if (_AccessPIN.Length == 8 && AccessPINValue >= ADVANCED_MIN_LEVEL4 && AccessPINValue <= ADVANCED_MAX_LEVEL4) { AccessPINOkay = true; }

                                if (_NewPIN.Length >= 4 && NewPINValue >= ADVANCED_MIN_LEVEL2 && NewPINValue <= ADVANCED_MAX_LEVEL2) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length >= 4 && ConfirmPINValue >= ADVANCED_MIN_LEVEL2 && ConfirmPINValue <= ADVANCED_MAX_LEVEL2 && _NewPIN == _ConfirmPIN) { ConfirmPINOkay = true; }
                                }
                            break;
                            }
                        // AccessOnly for level 2: Basic mode accepts an 8-character access PIN in
                        // the LEVEL4 range or a 6-character one in the LEVEL3 range. Advanced mode
                        // requires at least 6 characters.
                        case DialogType.AccessOnly:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_AccessPIN.Length == 8 && AccessPINValue >= BASIC_MIN_LEVEL4 && AccessPINValue <= BASIC_MAX_LEVEL4) { AccessPINOkay = true; }
                                else if (_AccessPIN.Length == 6 && AccessPINValue >= BASIC_MIN_LEVEL3 && AccessPINValue <= BASIC_MAX_LEVEL3) { AccessPINOkay = true; }
                                }
                            else
                                {
                                if (_AccessPIN.Length >= 6 && AccessPINValue >= ADVANCED_MIN_LEVEL4 && AccessPINValue <= ADVANCED_MAX_LEVEL4) { AccessPINOkay = true; }
                                }
                            // The new and confirm fields are collapsed in this layout, so they
                            // count as passing and only the access PIN decides the OK state.
                            NewPINOkay = true;
                            ConfirmPINOkay = true;
                            break;
                            }
                        // NewConfirm checks only the new and confirm PINs, and the access PIN is
                        // treated as passing. After the confirm field has passed its format and
                        // match tests, the PIN is also checked against the device's users.
                        case DialogType.NewConfirm:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                
                                if (_NewPIN.Length == 4 && NewPINValue >= BASIC_MIN_LEVEL2 && NewPINValue <= BASIC_MAX_LEVEL2) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length == 4 && ConfirmPINValue >= BASIC_MIN_LEVEL2 && ConfirmPINValue <= BASIC_MAX_LEVEL2 && _NewPIN == _ConfirmPIN) 
                                    {
                                    // Looks for any user in the device's UserList whose NewPIN
                                    // equals the typed new PIN. Finding one constructs a
                                    // ModalDialog with the invalid-PIN message and title and marks
                                    // the confirm field as failing. This runs again on every
                                    // change while the confirm field still matches.
                                    List<BrabeTra.User> matchingPIN = TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList();
                                    if (matchingPIN.Count > 0)
                                        {
                                        var md=new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                        ConfirmPINOkay = false;
                                        }
                                    else
                                        {
                                        ConfirmPINOkay = true; 
                                        }
                                    }
                                }
                            else
                                {
                                if (_NewPIN.Length >= 4 && NewPINValue >= ADVANCED_MIN_LEVEL2 && NewPINValue <= ADVANCED_MAX_LEVEL2) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length >= 4 && ConfirmPINValue >= ADVANCED_MIN_LEVEL2 && ConfirmPINValue <= ADVANCED_MAX_LEVEL2 && _NewPIN == _ConfirmPIN) 
                                    {
                                    List<BrabeTra.User> matchingPIN = TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList();
                                    if (matchingPIN.Count > 0)
                                        {
                                        var md=new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                        ConfirmPINOkay = false;
                                        }
                                    else
                                        {
                                        ConfirmPINOkay = true;
                                        }
                                    }
                                }
                            // The access field is collapsed in NewConfirm, so it is counted as
                            // passing.
                            AccessPINOkay = true;
                            break;
                            }
                        default:
                            break;
                        }
                    break;
                    }
                // Level 3 raises the minimum: in Basic mode access PINs must be 6 characters in
                // the LEVEL3 range or 8 in the LEVEL4 range, and new PINs must be 6 characters in
                // LEVEL3. For example, "1234" passes at level 2 but fails here.
                case BrabeTra.AccessLevels.AccessLevel3:
                    {
                    switch (_DialogType)
                        {
                        case DialogType.AccessNewConfirm:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_AccessPIN.Length == 6 && AccessPINValue >= BASIC_MIN_LEVEL3 && AccessPINValue <= BASIC_MAX_LEVEL3) { AccessPINOkay = true; }
                                else if (_AccessPIN.Length == 8 && AccessPINValue >= BASIC_MIN_LEVEL4 && AccessPINValue <= BASIC_MAX_LEVEL4) { AccessPINOkay = true; }

                                if (_NewPIN.Length == 6 && NewPINValue >= BASIC_MIN_LEVEL3 && NewPINValue <= BASIC_MAX_LEVEL3) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length == 6 && ConfirmPINValue >= BASIC_MIN_LEVEL3 && ConfirmPINValue <= BASIC_MAX_LEVEL3 && _NewPIN == _ConfirmPIN) { ConfirmPINOkay = true; }
                                }
                            else
                                {
                                if (_AccessPIN.Length >= 4 && AccessPINValue >= ADVANCED_MIN_LEVEL3 && AccessPINValue <= ADVANCED_MAX_LEVEL3) { AccessPINOkay = true; }

                                if (_NewPIN.Length >= 4 && NewPINValue >= ADVANCED_MIN_LEVEL3 && NewPINValue <= ADVANCED_MAX_LEVEL3) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length >= 4 && ConfirmPINValue >= ADVANCED_MIN_LEVEL3 && ConfirmPINValue <= ADVANCED_MAX_LEVEL3 && _NewPIN == _ConfirmPIN) { ConfirmPINOkay = true; }
                                }
                            break;
                            }
                        // AccessOnly for level 3 in Basic mode accepts only an 8-character access
                        // PIN in the LEVEL4 range. Advanced mode needs at least 4 characters in
                        // the shared advanced range.
                        case DialogType.AccessOnly:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_AccessPIN.Length == 8 && AccessPINValue >= BASIC_MIN_LEVEL4 && AccessPINValue <= BASIC_MAX_LEVEL4) { AccessPINOkay = true; }
                                }
                            else
                                {
                                if (_AccessPIN.Length >= 4 && AccessPINValue >= ADVANCED_MIN_LEVEL4 && AccessPINValue <= ADVANCED_MAX_LEVEL4) { AccessPINOkay = true; }
                                }

                            NewPINOkay = true;
                            ConfirmPINOkay = true;
                            break;
                            }
                        case DialogType.NewConfirm:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_NewPIN.Length == 6 && NewPINValue >= BASIC_MIN_LEVEL3 && NewPINValue <= BASIC_MAX_LEVEL3) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length == 6 && ConfirmPINValue >= BASIC_MIN_LEVEL3 && ConfirmPINValue <= BASIC_MAX_LEVEL3 && _NewPIN == _ConfirmPIN) 
                                    {
                                    List<BrabeTra.User> matchingPIN = TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList();
                                    if (matchingPIN.Count > 0)
                                        {
                                        var md=new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                        ConfirmPINOkay = false;
                                        }
                                    else
                                        {
                                        ConfirmPINOkay = true;
                                        }
                                    }
                                }
                            else
                                {
                                if (_NewPIN.Length >= 4 && NewPINValue >= ADVANCED_MIN_LEVEL3 && NewPINValue <= ADVANCED_MAX_LEVEL3) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length >= 4 && ConfirmPINValue >= ADVANCED_MIN_LEVEL3 && ConfirmPINValue <= ADVANCED_MAX_LEVEL3 && _NewPIN == _ConfirmPIN) 
                                    {
                                    List<BrabeTra.User> matchingPIN = TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList();
                                    if (matchingPIN.Count > 0)
                                        {
                                        var md=new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                        ConfirmPINOkay = false;
                                        }
                                    else
                                        {
                                        ConfirmPINOkay = true;
                                        }
                                    }
                                }
                            AccessPINOkay = true;
                            break;
                            }
                        default:
                            break;
                        }
                    break;
                    }
                // Level 4 in Basic mode requires exactly 8 characters in 11111111..44444444 for
                // every shown field. Advanced mode keeps the same at-least-4, 1000..99999999 rule
                // used at the other levels.
                case BrabeTra.AccessLevels.AccessLevel4:
                    {
                    switch (_DialogType)
                        {
                        case DialogType.AccessNewConfirm:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_AccessPIN.Length == 8 && AccessPINValue >= BASIC_MIN_LEVEL4 && AccessPINValue <= BASIC_MAX_LEVEL4) { AccessPINOkay = true; }

                                if (_NewPIN.Length == 8 && NewPINValue >= BASIC_MIN_LEVEL4 && NewPINValue <= BASIC_MAX_LEVEL4) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length == 8 && ConfirmPINValue >= BASIC_MIN_LEVEL4 && ConfirmPINValue <= BASIC_MAX_LEVEL4 && _NewPIN == _ConfirmPIN) { ConfirmPINOkay = true; }
                                }
                            else
                                {
                                if (_AccessPIN.Length >= 4 && AccessPINValue >= ADVANCED_MIN_LEVEL4 && AccessPINValue <= ADVANCED_MAX_LEVEL4) { AccessPINOkay = true; }

                                if (_NewPIN.Length >= 4 && NewPINValue >= ADVANCED_MIN_LEVEL4 && NewPINValue <= ADVANCED_MAX_LEVEL4) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length >= 4 && ConfirmPINValue >= ADVANCED_MIN_LEVEL4 && ConfirmPINValue <= ADVANCED_MAX_LEVEL4 && _NewPIN == _ConfirmPIN) { ConfirmPINOkay = true; }
                                }
                            break;
                            }
                        case DialogType.AccessOnly:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_AccessPIN.Length == 8 && AccessPINValue >= BASIC_MIN_LEVEL4 && AccessPINValue <= BASIC_MAX_LEVEL4) { AccessPINOkay = true; }
                                }
                            else
                                {
                                if (_AccessPIN.Length >= 4 && AccessPINValue >= ADVANCED_MIN_LEVEL4 && AccessPINValue <= ADVANCED_MAX_LEVEL4) { AccessPINOkay = true; }
                                }

                            NewPINOkay = true;
                            ConfirmPINOkay = true;
                            break;
                            }
                        case DialogType.NewConfirm:
                            {
                            if (PinMode == CaldaTia.PinModeType.Basic)
                                {
                                if (_NewPIN.Length == 8 && NewPINValue >= BASIC_MIN_LEVEL4 && NewPINValue <= BASIC_MAX_LEVEL4) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length == 8 && ConfirmPINValue >= BASIC_MIN_LEVEL4 && ConfirmPINValue <= BASIC_MAX_LEVEL4 && _NewPIN == _ConfirmPIN) 
                                    {
                                    List<BrabeTra.User> matchingPIN = TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList();
                                    if (matchingPIN.Count > 0)
                                        {
                                        var md=new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                        ConfirmPINOkay = false;
                                        }
                                    else
                                        {
                                        ConfirmPINOkay = true;
                                        }
                                    }
                                }
                            else
                                {
                                if (_NewPIN.Length >= 4 && NewPINValue >= ADVANCED_MIN_LEVEL4 && NewPINValue <= ADVANCED_MAX_LEVEL4) { NewPINOkay = true; }

                                if (_ConfirmPIN.Length >= 4 && ConfirmPINValue >= ADVANCED_MIN_LEVEL4 && ConfirmPINValue <= ADVANCED_MAX_LEVEL4 && _NewPIN == _ConfirmPIN) 
                                    {
                                    List<BrabeTra.User> matchingPIN = TheCIE.UserList.Cast<BrabeTra.User>().Where(Usr => Usr.NewPIN == NewPIN).ToList();
                                    if (matchingPIN.Count > 0)
                                        {
                                        var md=new ModalDialog(QuadeTo.Properties.Resources.UserManagement_InvalidPINMessage, QuadeTo.Properties.Resources.UserManagement_InvalidPIN);
                                        ConfirmPINOkay = false;
                                        }
                                    else
                                        {
                                        ConfirmPINOkay = true;
                                        }
                                    }
                                }
                            AccessPINOkay = true;
                            break;
                            }
                        default:
                            break;

                        }
                    break;
                    }
                // AccessLevels other than 2, 3 and 4 match no case, so all flags stay false and OK
                // can never be enabled.
                default:
                    break;
                }
            // With no OK button, as in the AbortRetryIgnore, YesNoCancel, YesNo and RetryCancel
            // sets, the computed flags are discarded.
            if (TheOkButton == null)
                {
                return;
                }
            // OK is enabled only while all three flags are true. Otherwise it is disabled again,
            // so a later edit that breaks a rule turns it back off.
            if (AccessPINOkay && NewPINOkay && ConfirmPINOkay)
                {
                TheOkButton.IsEnabled = true;
                }
            else
                {
                TheOkButton.IsEnabled = false;
                }
            }

        /// <summary>
        /// Button layouts accepted by the constructor. Close has no case there, so choosing it
        /// leaves the buttons as the XAML defines them.
        /// </summary>
        public enum MessageBoxButtons
            {
            None,
            OK,
            OKCancel,
            AbortRetryIgnore,
            YesNoCancel,
            YesNo,
            RetryCancel,
            Close,
            }

        /// <summary>
        /// Values raised through OnClick and OnClose. None is what a button raises if its result
        /// was never assigned.
        /// </summary>
        public enum DialogResult
            {
            None,
            OK,
            Cancel,
            Abort,
            Retry,
            Ignore,
            Yes,
            No,
            Close,
            }
        /// <summary>
        /// Field layouts: all three fields, the access PIN alone, or new plus confirm without the
        /// access PIN.
        /// </summary>
        public enum DialogType
            {
            AccessNewConfirm,
            AccessOnly,
            NewConfirm
            }
        /// <summary>
        /// Each button handler first requests the close notification for this control and then
        /// raises OnClick with the result stored for that button.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
            {
            TheConfiguration.RequestCloseNotification(this, (Configuration.NotificationClosedDelegate)null);
            OnClick?.Invoke(Button1Result);
            }

        private void Button2_Click(object sender, RoutedEventArgs e)
            {
            TheConfiguration.RequestCloseNotification(this, (Configuration.NotificationClosedDelegate)null);
            OnClick?.Invoke(Button2Result);
            }

        private void Button3_Click(object sender, RoutedEventArgs e)
            {
            TheConfiguration.RequestCloseNotification(this, (Configuration.NotificationClosedDelegate)null);
            OnClick?.Invoke(Button3Result);
            }

        /// <summary>
        /// Signature shared by OnClick and OnClose; the handler receives only the DialogResult and
        /// reads the PINs through the public properties.
        /// </summary>
        public delegate void ResultDelegate(TELLERA_UI_PinCodeControl.DialogResult Result);
        }
    }
