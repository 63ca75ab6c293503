using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Read-only text cell of the disable grids. A header row (TitleVisibility) shows Title in
    /// bold, every other row shows SettingValue.
    /// </summary>
    public partial class TELLERA_UI_TextBox : UserControl
    {
        public TELLERA_UI_TextBox()
        {
            InitializeComponent();
            // The change callbacks fire only when a value actually changes, so without this call a
            // cell left at its defaults would never be drawn by UpdateView.
            UpdateView();
        }

        /// <summary>
        /// Binds two-way by default, so a plain binding on SetValue writes back to its source
        /// without setting Mode=TwoWay.
        /// </summary>
        public static readonly DependencyProperty SetValueProperty =
            DependencyProperty.Register(nameof(SetValue), typeof(string), typeof(TELLERA_UI_TextBox),
                new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register(nameof(Title), typeof(string), typeof(TELLERA_UI_TextBox),
                new FrameworkPropertyMetadata("", OnValueChanged));
        public static readonly DependencyProperty TitleVisibilityProperty =
            DependencyProperty.Register(nameof(TitleVisibility), typeof(bool), typeof(TELLERA_UI_TextBox),
                new FrameworkPropertyMetadata(false, OnValueChanged));
        /// <summary>
        /// RowNumber has no change callback and UpdateView does not read it, so setting it never
        /// redraws the cell.
        /// </summary>
        public static readonly DependencyProperty RowNumberProperty =
            DependencyProperty.Register(nameof(RowNumber), typeof(int), typeof(TELLERA_UI_TextBox),
                new FrameworkPropertyMetadata(0));

        /// <summary>
        /// Registered under the name "SetValue", like the other grid cells.
        /// </summary>
        public string SettingValue
        {
            get { return (string)GetValue(SetValueProperty); }
            // SetCurrentValue changes the value without replacing a binding on SetValue, so
            // setting SettingValue from code keeps any binding on the property in place.
            set { SetCurrentValue(SetValueProperty, value); }
        }
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public bool TitleVisibility
        {
            get { return (bool)GetValue(TitleVisibilityProperty); }
            set { SetValue(TitleVisibilityProperty, value); }
        }
        public int RowNumber
        {
            get { return (int)GetValue(RowNumberProperty); }
            set { SetValue(RowNumberProperty, value); }
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((TELLERA_UI_TextBox)obj).UpdateView();
        }

        private void UpdateView()
        {
            // Title, SettingValue and TitleVisibility all route here, so a change to any one of
            // them redraws both the text and the weight.
            TheText.Text = TitleVisibility ? Title : SettingValue;
            TheText.FontWeight = TitleVisibility ? FontWeights.Bold : FontWeights.Normal;
        }
    }
}
