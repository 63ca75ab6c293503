using System.Windows.Controls;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// The function of one control panel function button, picked from
    /// CIEFunctionButton.PossibleFunctionList.
    /// </summary>
    public partial class TELLERA_UI_CIEButtonFunction : UserControl
    {
        public delegate void OnChangeDelegate(CIEFunctionButton.ValueClass NewValue);
        public event OnChangeDelegate OnChange;

        private bool Loading;

        public TELLERA_UI_CIEButtonFunction()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the button's function without raising OnChange.
        /// </summary>
        public void SetupUIComponent(CIEFunctionButton InitialValue)
        {
            Loading = true;
            comboBox1.ItemsSource = CIEFunctionButton.PossibleFunctionList;
            comboBox1.SelectedItem = InitialValue.value;
            Loading = false;
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!Loading && comboBox1.SelectedItem is CIEFunctionButton.ValueClass NewValue)
            {
                OnChange?.Invoke(NewValue);
            }
        }
    }
}
