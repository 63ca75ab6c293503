using System.Windows.Controls;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Pulse duration of a zone monitor relay: Latched, or 5 to 60 seconds.
    /// </summary>
    public partial class TELLERA_UI_ZoneMonPulseDuration : UserControl
    {
        public delegate void OnChangeDelegate(ZMPulseDelayType NewSetting);
        public event OnChangeDelegate OnChange;

        private bool Loading;

        public TELLERA_UI_ZoneMonPulseDuration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the setting without raising OnChange.
        /// </summary>
        public void SetupUIComponent(ZMPulseDelayTypeSetting Setting)
        {
            // Setting ItemsSource and setting SelectedItem both raise SelectionChanged. Loading
            // makes the handler ignore those events.
            Loading = true;
            comboBox1.ItemsSource = BasicDescriptionLookup<ZMPulseDelayType>.Choices;
            comboBox1.SelectedItem = BasicDescriptionLookup<ZMPulseDelayType>.GetChoice(Setting.Value);
            Loading = false;
        }

        private void comboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The type test also drops a null selection, so clearing the box raises nothing.
            if (!Loading && comboBox1.SelectedItem is BasicDescriptionLookup<ZMPulseDelayType>.ValueClass item)
            {
                OnChange?.Invoke((ZMPulseDelayType)item.Value);
            }
        }
    }
}
