using System.Windows.Controls;
using System.Windows.Data;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// The backup path table: one row per device (address, description, ident, main path and the
    /// number of backup paths, the columns of the saved backup path file); a selected row shows
    /// its backup paths with their level and status.
    /// </summary>
    public partial class TELLERA_BackupPathControl : UserControl
    {
        public TELLERA_BackupPathControl()
        {
            InitializeComponent();
            AddColumn(Properties.Resources.BackupPaths_Address, "TheAddress");
            AddColumn(Properties.Resources.Device_Edit_034, "Description");
            AddColumn(Properties.Resources.BackupPaths_Ident, "TheIdent");
            AddColumn(Properties.Resources.BackupPaths_MainPath, "TheMainSignalPath");
            AddColumn(Properties.Resources.BackupPaths_BackupPaths, "BackupPathsCountAdj");
        }

        private void AddColumn(string header, string path)
        {
            DeviceGrid.Columns.Add(new DataGridTextColumn { Header = header, Binding = new Binding(path) });
        }

        /// <summary>
        /// Lists the configuration's devices, the panel left out.
        /// </summary>
        public void Setup(Configuration TheConfiguration)
        {
            DeviceGrid.ItemsSource = TheConfiguration.GetAllDevicesExcludingCIE(true);
        }

        /// <summary>
        /// Shows the devices again after their backup paths were fetched.
        /// </summary>
        public void RefreshSetup(Configuration TheConfiguration)
        {
            Setup(TheConfiguration);
            DeviceGrid.Items.Refresh();
        }
    }
}
