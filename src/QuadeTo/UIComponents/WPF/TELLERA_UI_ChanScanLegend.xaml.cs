using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Legend of the channel scan graph: the red line is the maximum level of a channel, the blue
    /// line its average.
    /// </summary>
    public partial class TELLERA_UI_ChanScanLegend : UserControl
    {
        public TELLERA_UI_ChanScanLegend()
        {
            InitializeComponent();
            LegendTitle.Text = Properties.Resources.ChanScan_Legend;
            MaxText.Text = Properties.Resources.ChanScan_Max;
            AvgText.Text = Properties.Resources.ChanScan_Avg;
        }
    }
}
