/*
 * A WPF user control that edits a StructuredText through an inner text box, StTextBox. Each
 * dependency property has a change callback that copies its value into a plain wrapper property,
 * and the wrapper writes it through to StTextBox. The Text setter, or SetupUIComponent, fills two
 * copies: InitialText, the baseline, and EditText, the working copy. One of them must run before
 * any keystroke or focus loss, because both handlers read InitialText. TextBox_KeyDown filters
 * keys against the baseline's valid characters and length limit, and LostKeyboardFocus commits a
 * changed string and raises the change notifications.
 */
using CaldaTia;
using SELTETIA;
using System;
using System.Linq;
using System.Runtime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_StructTextBox.xaml
    /// </summary>
    public partial class TELLERA_UI_StructTextBox : UserControl
    {
        /// <summary>
        /// InitialText is the baseline for Escape and for detecting a change on focus loss, and
        /// moves on to each reported text; EditText carries the edits.
        /// </summary>
        private StructuredText InitialText;
        /// <summary>
        /// Working copy returned by the Text getter; LostKeyboardFocus and Escape write into it,
        /// and its MaxLength caps typing.
        /// </summary>
        private StructuredText EditText;
        /// <summary>
        /// Set by every accepted key, including pure navigation keys such as Left or Home, and only
        /// ever assigned true here; the string comparison in LostKeyboardFocus decides whether
        /// anything is reported.
        /// </summary>
        private bool _textchanged;
        /// <summary>
        /// Backing field for the Background wrapper only; the BackGround dependency property
        /// callback bypasses it.
        /// </summary>
        private System.Windows.Media.Brush background;
        private System.Windows.Media.Brush foreground;
        /// <summary>
        /// Filled from DeviceValue by OnDeviceChanged or through the Device property.
        /// </summary>
        private TELLERABasicDevice _device;
        /// <summary>
        /// When any handler is attached, it receives the change instead of the routed TextChanged
        /// event, which is raised only when this has no subscribers.
        /// </summary>
        public event StructuredText.TextChanged OnTextChanged;

        /// <summary>
        /// Raised after the text notification on every committed change, with this control as
        /// sender.
        /// </summary>
        public delegate void OnNodeChangedDelegate(object sender);
        public event OnNodeChangedDelegate OnNodeChanged;

        //Text changed event definition
        public static readonly System.Windows.RoutedEvent TextChangedEvent = EventManager.RegisterRoutedEvent(
    "TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TELLERA_UI_StructTextBox));

        /// <summary>
        /// Routed wrapper for TextChangedEvent; it bubbles, so an ancestor element can handle it
        /// without holding a reference to this control.
        /// </summary>
        public event RoutedEventHandler TextChanged
        {
            add { AddHandler(TextChangedEvent, value); }
            remove { RemoveHandler(TextChangedEvent, value); }
        }

        /// <summary>
        /// The args must be built with TextChangedEvent as their routed event, or handlers added
        /// through TextChanged will not see them.
        /// </summary>
        void RaiseTextChangedEvent(StructuredTextChangedEventArgs e)
        {
            RaiseEvent(e);
        }
        //End of Text Changed Event Definition

        public TELLERABasicDevice Device
        {
            get { return _device; }
            set { _device = value; }
        }

        //Properties

        #region StructText

        // Using a DependencyProperty as the backing store for StructText.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty StructTextProperty =
            DependencyProperty.Register("StructText", typeof(StructuredText), typeof(TELLERA_UI_StructTextBox),
            new FrameworkPropertyMetadata(default(StructuredText), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnTextValueChanged)));

        /// <summary>
        /// Runs only when the bound StructuredText is replaced by a different value; a null value
        /// is ignored, so the control keeps its last text.
        /// </summary>
        private static void OnTextValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_StructTextBox edit = (TELLERA_UI_StructTextBox)obj;
            if (edit.TextValue != null)
                edit.Text = edit.TextValue;
        }

        /// <summary>
        /// SetCurrentValue changes the value without removing a binding set on the property.
        /// </summary>
        public SolidColorBrush BackGroundValue
        {
            get { return (SolidColorBrush)base.GetValue(BackGroundProperty); }
            set { base.SetCurrentValue(BackGroundProperty, value); }
        }
        /// <summary>
        /// The default white is not pushed to StTextBox until the value changes, because the
        /// callback does not run for the default.
        /// </summary>
        public static readonly DependencyProperty BackGroundProperty =
    DependencyProperty.Register("BackGround", typeof(SolidColorBrush), typeof(TELLERA_UI_StructTextBox),
    new FrameworkPropertyMetadata(Brushes.White, FrameworkPropertyMetadataOptions.AffectsRender,
        new PropertyChangedCallback(OnBackGroundChanged)));

        private static void OnBackGroundChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_StructTextBox edit = (TELLERA_UI_StructTextBox)obj;
            // Writes straight to the inner box, so the Background wrapper's getter still returns
            // its own field.
            edit.StTextBox.Background = edit.BackGroundValue;
        }


        /// <summary>
        /// Assigning a new object here runs OnTextValueChanged, which resets both copies and the
        /// box via Text.
        /// </summary>
        public StructuredText TextValue
        {
            get { return (StructuredText)base.GetValue(StructTextProperty); }
            set { base.SetCurrentValue(StructTextProperty, value); }
        }
        #endregion

        #region Device

        // Using a DependencyProperty as the backing store for Device.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DeviceProperty =
            DependencyProperty.Register("Device", typeof(TELLERABasicDevice), typeof(TELLERA_UI_StructTextBox),
            new FrameworkPropertyMetadata(default(TELLERABasicDevice), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnDeviceChanged)));

        private static void OnDeviceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_StructTextBox edit = (TELLERA_UI_StructTextBox)obj;
            edit.Device = edit.DeviceValue;
        }

        public TELLERABasicDevice DeviceValue
        {
            get { return (TELLERABasicDevice)base.GetValue(DeviceProperty); }
            set { base.SetCurrentValue(DeviceProperty, value); }
        }
        #endregion

        #region IsReadOnly

        /// <summary>
        /// An action for the "Read Only" change
        /// </summary>
        private static void OnReadOnlyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_StructTextBox edit = (TELLERA_UI_StructTextBox)obj;
            // Goes through IsReadOnly, so the inner box's hit testing follows the flag as well.
            edit.IsReadOnly = edit.ReadOnlyValue;
        }

        /// <summary>
        /// Identifies the IsReadOnly dependency property
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty =
            DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(TELLERA_UI_StructTextBox),
            new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnReadOnlyChanged)));

        /// <summary>
        /// Gets or sets if the edit field is read only
        /// </summary>
        public bool ReadOnlyValue
        {
            // The property defaults to true, matching _isreadonly, so the control starts
            // read-only.
            get { return (bool)base.GetValue(IsReadOnlyProperty);}
            set { base.SetCurrentValue(IsReadOnlyProperty, value); }
        }
        #endregion


        #region DisplayWidth

        /// <summary>
        /// Identifies the DisplayWidth dependency property
        /// </summary>
        public static readonly DependencyProperty DisplayWidthProperty =
            DependencyProperty.Register("DisplayWidth", typeof(double), typeof(TELLERA_UI_StructTextBox),
            new FrameworkPropertyMetadata(default(double), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnWidthChanged)));

        /// <summary>
        /// An action for width change
        /// </summary>
        private static void OnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_StructTextBox edit = (TELLERA_UI_StructTextBox)obj;
            // The default of 0 is never applied, since the callback only runs on a change; until
            // then StTextBox keeps its own width.
            edit.DisplayWidth = edit.WidthValue;
        }

        public double WidthValue
        {
            get { return (double)base.GetValue(DisplayWidthProperty); }
            set { base.SetCurrentValue(DisplayWidthProperty, value); }
        }
        #endregion

        #region BorderWidth

        /// <summary>
        /// Identifies the BorderWidth dependency property
        /// </summary>
        public static readonly DependencyProperty BorderWidthProperty =
            DependencyProperty.Register("BorderWidth", typeof(double), typeof(TELLERA_UI_StructTextBox),
            new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(OnBorderWidthChanged)));

        /// <summary>
        /// An action for the "BorderWidth" change
        /// </summary>
        private static void OnBorderWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_StructTextBox edit = (TELLERA_UI_StructTextBox)obj;
            // A single value becomes a uniform thickness; for example, 2.0 gives 2 on all four
            // sides.
            edit.BorderThickness = new Thickness(edit.BorderWidthValue);
        }

        public double BorderWidthValue
        {
            get { return (double)base.GetValue(BorderWidthProperty); }
            set { base.SetCurrentValue(BorderWidthProperty, value); }
        }

        #endregion
        //End of Properties



        //propety wrappers
        public System.Windows.Media.Brush Background
        {
            // This Background applies to the inner text box, not to the UserControl's own
            // background, and keeps the brush for the getter.
            get { return background; }
            set
            {
                background = value;
                StTextBox.Background = value;
            }
        }

        public System.Windows.Media.Brush Foreground
        {
            get { return foreground; }
            set
            {
                foreground = value;
                StTextBox.Foreground = value;
            }
        }

        /// <summary>
        /// Reads back StTextBox.Width, so it reports the inner box's width rather than the
        /// DisplayWidth dependency property.
        /// </summary>
        public double DisplayWidth
        {
            get { return StTextBox.Width; }
            set { StTextBox.Width = value; }
        }

        /// <summary>
        /// Sets the border of the inner box, not of this UserControl.
        /// </summary>
        public System.Windows.Thickness BorderThickness
        {
            get { return StTextBox.BorderThickness; }
            set { StTextBox.BorderThickness = value; }
        }

        /// <summary>
        /// The setter builds two separate StructuredText objects from value, so later edits to
        /// EditText leave the baseline alone. It also rewrites the box, and value must be non-null
        /// because it is dereferenced.
        /// </summary>
        public StructuredText Text
        {
            get { return EditText; }
            set
            {
                InitialText = new StructuredText(value);
                EditText = new StructuredText(value);
                StTextBox.Text = value.ToString();
            }
        }

        /// <summary>
        /// The baseline moves forward after each reported change, so this restores the last
        /// committed text, not the first text loaded.
        /// </summary>
        public void RevertText()
        {
            Text = InitialText;
        }

        private bool _isreadonly = true;
        /// <summary>
        /// Turning hit testing off with read-only stops the mouse from reaching the inner box while
        /// it cannot be edited.
        /// </summary>
        public bool IsReadOnly
        {
            get { return _isreadonly; }
            set
            {
                _isreadonly = value;
                StTextBox.IsReadOnly = value;
                StTextBox.IsHitTestVisible = !value;
            }
        }
        //end of properties



        //Functions
        public TELLERA_UI_StructTextBox()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Sets both copies without touching StTextBox.Text, so the box keeps showing whatever it
        /// held; a null text is ignored.
        /// </summary>
        public void SetupUIComponent(StructuredText text)
        {
            if (text != null)
            {
                InitialText = new StructuredText(text);
                EditText = new StructuredText(text);
            }
        }
        //End of Functions



        //Event handlers
        private void LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            string text;
            text = StTextBox.Text;
            try
            {
                // Both checks are needed. For example, typing A and then Backspace sets the flag,
                // but the text equals the baseline again, so nothing is stored or reported.
                if (_textchanged && text != InitialText.ToString())
                {
                    // The edit copy takes the typed text first, so Text and the handlers below
                    // read it.
                    EditText.SetString(text);
                    // The bound StructuredText is updated in place rather than replaced, so
                    // OnTextValueChanged does not run.
                    if (TextValue != null)
                        TextValue.SetString(text);

                    // The plain event and the routed event are exclusive: with one plain
                    // subscriber, bubbling ancestors are not told.
                    if (OnTextChanged != null)
                    {
                        OnTextChanged(text, true);
                    }
                    else
                    {
                        StructuredTextChangedEventArgs args = new StructuredTextChangedEventArgs(TextChangedEvent, text);
                        RaiseTextChangedEvent(args);
                    }
                    // Runs after either notification path, whichever one was taken.
                    if (OnNodeChanged != null)
                        OnNodeChanged(this);
                    // The reported text (or the text a handler reverted to) becomes the new
                    // baseline, so a later edit back to the earlier text is reported too.
                    InitialText = new StructuredText(EditText);
                }
            }
            catch (System.SystemException Ex)
            {
                // Any SystemException from SetString or a handler ends up here, with its message
                // passed to a ModalDialog. It also skips the baseline update, so the next focus
                // loss compares against the old baseline again.
                ModalDialog Dlg = new ModalDialog(Ex.Message, "Structured Text Error");
            }
        }


        /// <summary>
        /// Keys are filtered before they reach the box: setting e.Handled to true blocks a key and
        /// false lets it through.
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // The key is mapped to a character so it can be checked against the baseline's
            // ValidCharacters; a key whose character is valid never reaches the switch below.
            String CharString = ConvertKeyToChar.GetCharFromKey(e.Key).ToString();
            if (InitialText.ValidCharacters.Contains(CharString))
            {
                // The whole box length is compared, so even typing over a selection is blocked at
                // the limit. For example, with MaxLength 4 and the box showing ABCD, a valid E is
                // blocked.
                if (StTextBox.Text.Length >= EditText.MaxLength)
                    e.Handled = true;
                else
                {
                    e.Handled = false;
                    _textchanged = true;
                }
                return;
            }
            // Editing and navigation keys pass regardless of length, so Backspace and Delete still
            // work at the limit.
            switch (e.Key)
            {
                //allow backspace, tab, and return
                case Key.Back:
                case Key.Tab:
                case Key.Return:
                case Key.End:
                case Key.Home:
                case Key.Left:
                case Key.Right:
                case Key.Delete:
                    e.Handled = false;
                    _textchanged = true;
                    break;
                case Key.Escape:
                    // Escape resets both the box and the working copy to the baseline; the flag is
                    // set, but because the text then equals the baseline, focus loss reports
                    // nothing.
                    StTextBox.Text = InitialText.ToString();
                    EditText.SetString(InitialText.ToString());
                    e.Handled = false;
                    _textchanged = true;
                    break;
                default:
                    // Everything else is blocked, including arrow keys not listed above and
                    // characters outside ValidCharacters.
                    e.Handled = true;
                    break;
            }
        }
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
        }
    }

}
