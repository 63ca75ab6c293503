/*
 * Wraps a check box with a fixed label and keeps its checked state in step with a bool dependency
 * property that starts as true and binds two-way by default. A property change goes through
 * OnValueChanged into UpdateView, which sets IsChecked, and the checked and unchecked handlers
 * write the user's choice back to SettingValue.
 */
using System.Windows;
using System.Windows.Controls;


namespace QuadeTo.UIComponents.WPF {
    /// <summary>
    /// Interaction logic for TELLERA_UI_CheckBox.xaml
    /// </summary>
    public partial class TELLERA_UI_CheckBox : UserControl {

        // bool checkbox value
        public static readonly
        DependencyProperty SetValueProperty = DependencyProperty.Register(nameof(SetValue), 
                                                                          typeof(bool), 
                                                                          typeof(TELLERA_UI_CheckBox),
                                                                          new FrameworkPropertyMetadata(true, 
                                                                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                                                        OnValueChanged));

        public bool SettingValue {
            get { return (bool)GetValue(SetValueProperty); }
            // SetCurrentValue keeps any binding on the property, so a two-way binding still
            // carries a click out to its source.
            set { SetCurrentValue(SetValueProperty, value); }
        }

        private readonly string theContent = "Enabled";

        public TELLERA_UI_CheckBox() {
            InitializeComponent();
            theCheckBox.Content = theContent;
            // The change callback does not fire for a default value, so this call is what first
            // shows the default true.
            UpdateView();
        }

        private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            TELLERA_UI_CheckBox instance = (TELLERA_UI_CheckBox)obj;
            instance.UpdateView();
        }

        private void UpdateView() {
            if (SettingValue) {
                theCheckBox.IsChecked = true;
            } else {
                theCheckBox.IsChecked = false;
            }
        }

        #region Event code
        /// <summary>
        /// Writing back fires OnValueChanged only when the value actually changes, and the
        /// IsChecked it sets already matches, so the round trip does not loop.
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
