/*
 * Provides a text box for entering a six-digit hexadecimal identifier held as a StructuredText.
 * Ident_KeyDown filters keystrokes and flags an edit. When the box loses focus, the typed text
 * goes to OnValidate through SetIdent(string) and SetIdent(uint), or, with no validator attached,
 * out through the bubbling IdentChanged routed event. The accepted value is kept three ways:
 * TheIdent for display, CurrentIdent with CurrentIdentSet as the number, and InitialIdent as the
 * text to compare against and restore on rejection. SetupUIComponent fills all three from one
 * value.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media;
using CaldaTia;
using System.Globalization;
using SELTETIA;
using System.Windows.Input;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_IdentStruct.xaml
    /// </summary>
    public partial class TELLERA_UI_IdentStruct : UserControl
    {
        /// <summary>
        /// Receives the committed identifier after a value is accepted, or an empty StructuredText
        /// when a held identifier is cleared.
        /// </summary>
        public delegate void OnChangeDelegate(StructuredText Ident);
        /// <summary>
        /// Receives six uppercase hex digits and returns true to accept them; with no subscriber
        /// SetIdent(uint) rejects every value.
        /// </summary>
        public delegate bool OnValidateDelegate(string Ident);

        /// <summary>
        /// Set by Ident_KeyDown on each key it lets through and cleared only after a validated
        /// commit in LostKeyboardFocus; while false, losing focus does nothing.
        /// </summary>
        private bool IdentHasChanged = false;
        /// <summary>
        /// Numeric form of the last accepted identifier, written back to the box as six hex digits
        /// whenever an entry is rejected.
        /// </summary>
        private UInt32 CurrentIdent;
        /// <summary>
        /// False means no identifier is held; SetIdent(string) checks it so clearing an already
        /// empty box does not raise OnChange again.
        /// </summary>
        private bool CurrentIdentSet = false;
        /// <summary>
        /// Text the box is compared against on focus loss and restored to when validation fails.
        /// </summary>
        private StructuredText InitialIdent;
        public event OnChangeDelegate OnChange;
        public event OnValidateDelegate OnValidate;
        public event RoutedEventHandler IdentChanged
        { add { AddHandler(IdentChangedEvent, value); } remove { RemoveHandler(IdentChangedEvent, value); } }
        /// <summary>
        /// Carries the typed text to ancestors, but LostKeyboardFocus raises it only when no
        /// OnValidate handler is attached.
        /// </summary>
        public static readonly RoutedEvent IdentChangedEvent = EventManager.RegisterRoutedEvent("IdentChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TELLERA_UI_IdentStruct));
        private void RaiseIdentChangedEvent(StructuredTextChangedEventArgs e) { RaiseEvent(e); }
        public static DependencyProperty TheIdentProperty = DependencyProperty.Register("TheIdent", typeof(StructuredText), typeof(TELLERA_UI_IdentStruct), new PropertyMetadata(null, OnIdentPropertyChanged));
        /// <summary>
        /// Runs whenever TheIdent is assigned, including from ClearIdent, InitialiseIdent and
        /// SetIdent(StructuredText), so each of those also resets InitialIdent and rewrites the box
        /// text.
        /// </summary>
        private static void OnIdentPropertyChanged(DependencyObject ident, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_IdentStruct _this = ident as TELLERA_UI_IdentStruct;

            _this.TheIdent = e.NewValue as StructuredText;
            // InitialIdent shares the reference here, so a later SetString on TheIdent would
            // change it too; SetupUIComponent and SetIdent(uint) replace it with a copy
            // afterwards.
            _this.InitialIdent = _this.TheIdent;
            _this.IdentTextBox.Text = _this.TheIdent.ToString();
        }
        public StructuredText TheIdent
        {
            get { return GetValue(TheIdentProperty) as StructuredText; }
            set { SetValue(TheIdentProperty, value); }
        }
        /// <summary>
        /// White by default; the callback copies the brush onto the inner text box.
        /// </summary>
        public static readonly DependencyProperty BackGroundProperty = DependencyProperty.Register("BackGround", typeof(SolidColorBrush), typeof(TELLERA_UI_IdentStruct), new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender, OnBackGroundChanged));
        private static void OnBackGroundChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_IdentStruct TELLERA_UI_IdentStruct = (TELLERA_UI_IdentStruct)obj;
            TELLERA_UI_IdentStruct.IdentTextBox.Background = TELLERA_UI_IdentStruct.BackGroundValue;
        }
        public SolidColorBrush BackGroundValue
        {
            get { return (SolidColorBrush)GetValue(BackGroundProperty); }
            // SetCurrentValue changes the value without replacing a binding or style setter on the
            // property.
            set { SetCurrentValue(BackGroundProperty, value); }
        }
        public TELLERA_UI_IdentStruct()
        {
            InitializeComponent();
            // Caps typing at six characters, matching the six hex digits the rest of the control
            // formats.
            IdentTextBox.MaxLength = 6;
        }

        public void SetupUIComponent(StructuredText Ident)
        {
            InitialiseIdent(Ident);
            // InitialiseIdent's TheIdent assignment left InitialIdent sharing that object; this
            // copy keeps later SetString calls from changing the comparison text.
            InitialIdent = new StructuredText(Ident);
        }
        public void ClearIdent()
        {
            CurrentIdent = 0;
            CurrentIdentSet = false;
            TheIdent = new StructuredText("", 6);
        }
        /// <summary>
        /// A null argument changes nothing, blank text clears the set flag, and any other text is
        /// parsed as hex.
        /// </summary>
        private void InitialiseIdent(StructuredText Ident)
        {
            try
            {
                if (Ident != null)
                {
                    if (Ident.ToString().Trim() != "")
                    {
                        uint i;
                        // The TryParse result is ignored: text that isn't valid hex leaves i at 0,
                        // yet the ident still counts as set, so "ZZ" gives CurrentIdent 0 with
                        // CurrentIdentSet true.
                        uint.TryParse(Ident.ToString(), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture, out i);
                        CurrentIdent = i;
                        CurrentIdentSet = true;
                        TheIdent = new StructuredText(Ident);
                    }
                    else
                    {
                        CurrentIdentSet = false;
                        TheIdent = new StructuredText("", 6);
                    }
                    // Shows the argument's text as given, not the parsed number, so "00ab" stays
                    // lowercase.
                    IdentTextBox.Text = Ident.ToString();
                }
            }
            catch (SystemException) { }
        }
        public bool SetIdent(uint Ident)
        {
            bool isValid = false;
            try
            {
                // X6 pads to at least six digits but never truncates, so Substring keeps the
                // leading six: 0x1A2B gives "001A2B", while 0x1234567 formats as "1234567" and
                // becomes "123456".
                string NumberAsString = Ident.ToString("X" + 6u.ToString()).Substring(0, 6);
                if (OnValidate != null)
                {
                    isValid = OnValidate(NumberAsString);
                }
                if (isValid)
                {
                    // Mutates the existing object in place without assigning the property, so the
                    // property callback does not run and the box text is left to the caller.
                    TheIdent.SetString(NumberAsString);
                    CurrentIdent = Ident;
                    CurrentIdentSet = true;
                    // A fresh snapshot, so later edits are compared against the value just
                    // accepted.
                    InitialIdent = new StructuredText(TheIdent);
                    if (OnChange != null)
                        OnChange(TheIdent);
                }
                else
                {
                    IdentTextBox.Text = CurrentIdent.ToString("X6");
                    InvalidateVisual();
                }
            }
            catch (TELLERAError e)
            {
                IdentTextBox.Text = CurrentIdent.ToString("X6");
                isValid = false;
                new ModalDialog(e.Message, e.Title);
            }
            return isValid;
        }
        /// <summary>
        /// Assigns a copy so the caller's object is not shared; the property callback updates
        /// InitialIdent and the box, but CurrentIdent and CurrentIdentSet stay as they were.
        /// </summary>
        public void SetIdent(StructuredText ident)
        {
            TheIdent = new StructuredText(ident);
        }
        /// <summary>
        /// Returns true for an accepted value and for blank input; text that isn't a hex number
        /// fitting in a uint shows a dialog and then throws.
        /// </summary>
        public bool SetIdent(string Ident)
        {
            uint ident;
            bool isValid = true;
            try
            {
                if (Ident.Trim().Length != 0)
                {
                    try
                    {
                        // HexNumber allows surrounding spaces but no 0x prefix; "G12" throws
                        // FormatException and "123456789" throws OverflowException, both shown in
                        // the dialog below.
                        ident = uint.Parse(Ident, System.Globalization.NumberStyles.HexNumber);
                    }
                    catch (SystemException)
                    {
                        new ModalDialog("Value should be a 6 digit hex number", "Format error");
                        throw;
                    }
                    isValid = SetIdent(ident);
                }
                else
                {
                    // Clearing notifies OnChange only on the change from set to unset.
                    if (CurrentIdentSet)
                    {
                        CurrentIdent = 0;
                        CurrentIdentSet = false;
                        InitialIdent = new StructuredText();
                        if (OnChange != null)
                            OnChange(new StructuredText());
                    }
                }

            }
            catch (SystemException)
            {
                // This false is never returned because the exception is rethrown to the caller.
                isValid = false;
                throw;
            }
            return isValid;
        }
        /// <summary>
        /// Restores the box to the last accepted number, or empties it when none is held.
        /// </summary>
        private void ResetDisplayedIdent()
        {
            if (CurrentIdentSet)
                IdentTextBox.Text = CurrentIdent.ToString("X6");
            else
                IdentTextBox.Text = "";
        }
        private void LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            string IdentAsString = IdentTextBox.Text;

            try
            {
                // The compare is case-sensitive: typing "abc123" over "ABC123" counts as a change
                // and is validated again.
                if (IdentHasChanged && IdentAsString != InitialIdent.ToString())
                {

                    // Without a validator, nothing is committed and IdentHasChanged stays true;
                    // handlers of IdentChanged decide what to do with the text.
                    if (OnValidate == null)
                    {
                        StructuredTextChangedEventArgs newArgs = new StructuredTextChangedEventArgs(IdentChangedEvent, IdentAsString);
                        RaiseIdentChangedEvent(newArgs);
                    }
                    else
                    {
                        //OnValidate returns true if new value is OK
                        if (SetIdent(IdentAsString))
                        {
                            IdentHasChanged = false;
                            IdentTextBox.Foreground = Brushes.Black;
                            // Uppercased so the box matches the X6 form written into TheIdent.
                            IdentTextBox.Text = IdentAsString.ToUpper();
                        }
                        else
                        {
                            IdentHasChanged = false;
                            IdentTextBox.Foreground = Brushes.Black;
                            // Rejection restores the last accepted text rather than keeping the
                            // typed value.
                            IdentTextBox.Text = InitialIdent.ToString();
                        }
                    }
                }
            }
            catch (SystemException sysEx)
            {
                // Only an exception of exactly type TELLERAError keeps the typed text, shown in red.
                // Any other, including the format error rethrown from SetIdent(string), restores
                // the last accepted value. Both cases return focus to the box.
                if (sysEx.GetType() == typeof(TELLERAError))
                {
                    IdentTextBox.Focus();
                    IdentTextBox.Foreground = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    ResetDisplayedIdent();
                    IdentTextBox.Focus();
                }
            }
        }//IdentTextBoxLostKeyboardFocus

        /// <summary>
        /// When TheIdent has ValidCharacters, keys producing one of those characters pass;
        /// otherwise only hex digits from the main row or number pad pass. Editing and navigation
        /// keys pass in both cases, and each passing key sets IdentHasChanged even without an edit,
        /// such as Tab; the text compare in LostKeyboardFocus keeps that from forcing a commit.
        /// </summary>
        private void Ident_KeyDown(object sender, KeyEventArgs e)
        {
            if (TheIdent != null && TheIdent.ValidCharacters != null)
            {
                string Char = ConvertKeyToChar.GetCharFromKey(e.Key).ToString();

                if (TheIdent.ValidCharacters.Contains(Char))
                {
                    e.Handled = false;
                    IdentHasChanged = true;
                }
                else
                {
                    // If the character is not a 'control' character, then discard it
                    switch (e.Key)
                    {
                        case Key.Back:
                        case Key.Tab:
                        case Key.Return:
                        case Key.End:
                        case Key.Home:
                        case Key.Left:
                        case Key.Right:
                        case Key.Delete:
                            {
                                e.Handled = false;
                                IdentHasChanged = true;
                                break;
                            }
                        default:
                            {
                                e.Handled = true;
                                break;
                            }
                    }//switch
                }
            }
            else // We do not have a specified valid characters set
            {
                // If the character is not a 'control' character, then discard it
                switch (e.Key)
                {
                    case Key.Back:
                    case Key.Tab:
                    case Key.Return:
                    case Key.End:
                    case Key.Home:
                    case Key.Left:
                    case Key.Right:
                    case Key.Delete:
                    case Key.D0:
                    case Key.D1:
                    case Key.D2:
                    case Key.D3:
                    case Key.D4:
                    case Key.D5:
                    case Key.D6:
                    case Key.D7:
                    case Key.D8:
                    case Key.D9:
                    // Letter keys A to F pass regardless of Shift, so lowercase hex can be typed;
                    // a successful commit uppercases it.
                    case Key.A:
                    case Key.B:
                    case Key.C:
                    case Key.D:
                    case Key.E:
                    case Key.F:
                    case Key.NumPad0:
                    case Key.NumPad1:
                    case Key.NumPad2:
                    case Key.NumPad3:
                    case Key.NumPad4:
                    case Key.NumPad5:
                    case Key.NumPad6:
                    case Key.NumPad7:
                    case Key.NumPad8:
                    case Key.NumPad9:
                        {
                            e.Handled = false;
                            IdentHasChanged = true;
                            break;
                        }
                    default:
                        {
                            e.Handled = true;
                            break;
                        }
                }//switch
            }
        }
        private void UserControl_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Disable this event - if not, it also fires the parent context menu!
            e.Handled = true;
        }

        private void IdentTextBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // "000000" is what a rejected entry shows when CurrentIdent is 0; selecting it all
            // lets the next keystrokes replace it rather than insert into it.
            if (sender is TextBox tb && tb.Text == "000000")
            {
                // Delay until after the default mouse handler does the caret placement
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    tb.SelectAll();
                }));
            }
        }

    }//class
}
