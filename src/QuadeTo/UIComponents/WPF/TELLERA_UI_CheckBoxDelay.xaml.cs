/*
 * Behaves like the plain check box, with an added string Text property that also binds two-way and
 * feeds the same change callback. UpdateView therefore refreshes both IsChecked and the check
 * box's content whenever either property changes, and the checked and unchecked handlers write the
 * user's choice back into SettingValue.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF {
    /// <summary>
    /// Simple Checkbox with accompany Lable to support user interaction
    /// </summary>
    public partial class TELLERA_UI_CheckBoxDelay : UserControl {
        // bool checkbox value
        public static readonly
        DependencyProperty SetValueProperty = DependencyProperty.Register(nameof(SetValue),
                                                                          typeof(bool),
                                                                          typeof(TELLERA_UI_CheckBoxDelay),
                                                                          new FrameworkPropertyMetadata(true,
                                                                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, 
                                                                                                        OnValueChanged));

        public bool SettingValue {
            get { return (bool)GetValue(SetValueProperty); }
            set { SetCurrentValue(SetValueProperty, value); }
        }

        // Text
        public static readonly
            DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), 
                                                                          typeof(string), 
                                                                          typeof(TELLERA_UI_CheckBoxDelay),
                                                                          new FrameworkPropertyMetadata("", 
                                                                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, 
                                                                                                        OnValueChanged));

        private readonly string theContent = "Delayed";

        public TELLERA_UI_CheckBoxDelay() {
            InitializeComponent();
            // UpdateView, called on the next line, overwrites Content with Text, so the shown
            // label is whatever Text holds.
            theCheckBox.Content = theContent;
            UpdateView();
        }

        /// <summary>
        /// Shared by SettingValue and Text, so a change to either redraws both the check state and
        /// the label.
        /// </summary>
        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            TELLERA_UI_CheckBoxDelay instance = (TELLERA_UI_CheckBoxDelay)obj;
            instance.UpdateView();
        }

        private void UpdateView() {
            if (SettingValue) {
                theCheckBox.IsChecked = true;
            } else {
                theCheckBox.IsChecked = false;
            }
            // Content follows Text on every update, including updates caused only by a check-state
            // change.
            theCheckBox.Content = Text;
        }

        public string Text {
            get { return (string)GetValue(TextProperty); }
            // Unlike SettingValue, this uses SetValue, so a local assignment replaces a one-way
            // binding on Text, whereas SetCurrentValue would keep it.
            set { SetValue(TextProperty, value); }
        }

        #region Event code
        /// <summary>
        /// Fires OnValueChanged only when the value changes, so the IsChecked update it causes does
        /// not loop back.
        /// </summary>
        private void OnChecked(object Sender, RoutedEventArgs e) {
            SettingValue = true;
        }

        private void OffChecked(object Sender, RoutedEventArgs e) {
            SettingValue = false;
        }
        #endregion
    }
}
