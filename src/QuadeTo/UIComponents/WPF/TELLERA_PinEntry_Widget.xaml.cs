using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// One captioned PIN field. Only the characters of the given set (VC for basic PINs, EVC for
    /// extended ones) can be typed, at most MaxLength of them; every change goes to OnPinChanged.
    /// MinLength is for the caller's check of a complete PIN.
    /// </summary>
    public partial class TELLERA_PinEntry_Widget : UserControl
    {
        public delegate void PinChangedDelegate(string NewPin);
        public event PinChangedDelegate OnPinChanged;

        private string ValidCharacters = new ValidExtPINCharacters().ValidExtPINChars;

        public TELLERA_PinEntry_Widget()
        {
            InitializeComponent();
        }

        public string Caption
        {
            get { return CaptionText.Text; }
            set { CaptionText.Text = value; }
        }

        public int MinLength { get; set; }

        public int MaxLength
        {
            get { return PinEdit.MaxLength; }
            set { PinEdit.MaxLength = value; }
        }

        public ValidPINCharacters VC
        {
            set { ValidCharacters = value.ValidPINChars; }
        }

        public ValidExtPINCharacters EVC
        {
            set { ValidCharacters = value.ValidExtPINChars; }
        }

        private void PinEdit_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            foreach (char c in e.Text)
            {
                if (ValidCharacters.IndexOf(c) < 0)
                    e.Handled = true;
            }
        }

        private void PinEdit_PasswordChanged(object sender, RoutedEventArgs e)
        {
            OnPinChanged?.Invoke(PinEdit.Password);
        }
    }
}
