using System;
using System.Windows.Controls;
using System.Windows.Threading;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Obstruction editor of one radio path: eight material slots, each picked from the path
    /// view's material list and stored in the device's PathLosses entry for its parent. Every
    /// change makes the path view recalculate its loss.
    /// </summary>
    public partial class TELLERA_UI_PathLossWidget : UserControl
    {
        public delegate void CloseRequestDelegate();
        public event CloseRequestDelegate OnCloseRequest;

        private const int MaterialSlots = 8;
        private readonly TELLERA_UI_PathView ThePathView;
        private readonly int[] TheMaterials;

        public TELLERA_UI_PathLossWidget(TELLERA_UI_PathView PathView)
        {
            InitializeComponent();
            ThePathView = PathView;
            TheMaterials = PathView.TheDevice.PathLosses[PathView.TheDevice.GetParentIndex()]._materials;
            TitleText.Text = Properties.Resources.PathLossTitle;
            for (int i = 0; i < MaterialSlots; i++)
            {
                ComboBox slot = new ComboBox
                {
                    ItemsSource = PathView.MaterialTypesList,
                    SelectedIndex = TheMaterials[i],
                    Tag = i,
                    Margin = new System.Windows.Thickness(0, 1, 0, 1)
                };
                slot.SelectionChanged += Material_SelectionChanged;
                MaterialPanel.Children.Add(slot);
            }
            ShowTotals();
        }

        /// <summary>
        /// Asks the owner to close the popup holding this widget.
        /// </summary>
        public void CloseRequest()
        {
            OnCloseRequest?.Invoke();
        }

        private void ShowTotals()
        {
            PathLengthText.Text = Properties.Resources.PathLossPathLength + " " + ThePathView.PathLength.ToString("0.0");
            ObstructionText.Text = Properties.Resources.PathLossTotalObstruction + " " + ThePathView.ObscurationLoss.ToString("0.0") + " dB";
            LinkBudgetText.Text = Properties.Resources.PathLossTotalLinkBudget + " " + ThePathView.PathLoss.ToString("0.0") + " dB";
        }

        private void Material_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox slot = (ComboBox)sender;
            if (slot.SelectedIndex >= 0)
            {
                TheMaterials[(int)slot.Tag] = slot.SelectedIndex;
                ThePathView.RecalulateLoss();
                // The recalculation is queued on the dispatcher, so the totals are read after it.
                Dispatcher.BeginInvoke(new Action(ShowTotals), DispatcherPriority.Background);
            }
        }

        private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            CloseRequest();
        }
    }
}
