using System;
using System.Collections;
using CaldaTia;
using System.Windows.Controls;
using System.Windows.Threading;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Obstruction editor of one radio path (of the plan view or the estimate view): eight
    /// material slots, each picked from the path view's material list and stored in the device's PathLosses entry for its parent. Every
    /// change makes the path view recalculate its loss.
    /// </summary>
    public partial class TELLERA_UI_PathLossWidget : UserControl
    {
        public delegate void CloseRequestDelegate();
        public event CloseRequestDelegate OnCloseRequest;

        private const int MaterialSlots = 8;
        private readonly int[] TheMaterials;
        private readonly Action Recalculate;
        private readonly Func<double> PathLength;
        private readonly Func<double> ObstructionLoss;
        private readonly Func<double> PathLoss;

        public TELLERA_UI_PathLossWidget(TELLERA_UI_PathView PathView)
            : this(PathView.TheDevice, PathView.MaterialTypesList, PathView.RecalculateLoss, () => PathView.PathLength, () => PathView.ObscurationLoss, () => PathView.PathLoss)
        {
        }

        public TELLERA_UI_PathLossWidget(TELLERA_UI_PathView2 PathView)
            : this(PathView.TheDevice, PathView.MaterialTypesList, PathView.RecalculateLoss, () => PathView.PV2PathLength, () => PathView.ObscurationLoss, () => PathView.PathLoss)
        {
        }

        private TELLERA_UI_PathLossWidget(TELLERABasicDevice Device, IEnumerable MaterialNames, Action Recalculate,
            Func<double> PathLength, Func<double> ObstructionLoss, Func<double> PathLoss)
        {
            InitializeComponent();
            this.Recalculate = Recalculate;
            this.PathLength = PathLength;
            this.ObstructionLoss = ObstructionLoss;
            this.PathLoss = PathLoss;
            TheMaterials = Device.PathLosses[Device.GetParentIndex()]._materials;
            TitleText.Text = Properties.Resources.PathLossTitle;
            for (int i = 0; i < MaterialSlots; i++)
            {
                ComboBox slot = new ComboBox
                {
                    ItemsSource = MaterialNames,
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
            PathLengthText.Text = Properties.Resources.PathLossPathLength + " " + PathLength().ToString("0.0");
            ObstructionText.Text = Properties.Resources.PathLossTotalObstruction + " " + ObstructionLoss().ToString("0.0") + " dB";
            LinkBudgetText.Text = Properties.Resources.PathLossTotalLinkBudget + " " + PathLoss().ToString("0.0") + " dB";
        }

        private void Material_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox slot = (ComboBox)sender;
            if (slot.SelectedIndex >= 0)
            {
                TheMaterials[(int)slot.Tag] = slot.SelectedIndex;
                Recalculate();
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
