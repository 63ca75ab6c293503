using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using CaldaTia;
using TalvoMex;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Grid view of the configuration's devices, fire devices on one tab and information devices
    /// on the other, in address order. A double click opens the device in the device editor.
    /// </summary>
    public partial class DeviceEditControl : UserControl, IDisposable
    {
        private Configuration TheConfig;
        private ICommsStream TheComms;
        private readonly ObservableCollection<TELLERABasicDevice> FireDevices = new ObservableCollection<TELLERABasicDevice>();
        private readonly ObservableCollection<TELLERABasicDevice> InfoDevices = new ObservableCollection<TELLERABasicDevice>();

        public DeviceEditControl()
        {
            InitializeComponent();
            FireTab.Header = Properties.Resources.AddDevice_Fire;
            InfoTab.Header = Properties.Resources.AddDevice_Info;
            foreach (DataGrid grid in new[] { FireGrid, InfoGrid })
            {
                grid.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.BackupPaths_Address, Binding = new Binding("TheAddress") });
                grid.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.Device_Edit_034, Binding = new Binding("Description") });
                grid.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.Device_Edit_002, Binding = new Binding("TheIdent") });
                grid.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.Device_Edit_007, Binding = new Binding("InZoneID.ID") });
            }
            FireGrid.ItemsSource = FireDevices;
            InfoGrid.ItemsSource = InfoDevices;
        }

        public void Setup(Configuration TargetConfiguration, ICommsStream TargetComms)
        {
            TheConfig = TargetConfiguration;
            TheComms = TargetComms;
            FireDevices.Clear();
            InfoDevices.Clear();
            foreach (TELLERABasicDevice device in TheConfig.GetDevicesByTypeExcludingParents(FireInfoType.Fire).OrderBy(dev => dev.GetAddress()))
                FireDevices.Add(device);
            foreach (TELLERABasicDevice device in TheConfig.GetDevicesByTypeExcludingParents(FireInfoType.Info).OrderBy(dev => dev.GetAddress()))
                InfoDevices.Add(device);
        }

        /// <summary>
        /// Adds a newly created device to its tab and selects it.
        /// </summary>
        public void AddDevice(TELLERABasicDevice Device)
        {
            bool fire = Device.FireInfoType.Value == FireInfoType.Fire;
            (fire ? FireDevices : InfoDevices).Add(Device);
            TheTabControl.SelectedIndex = fire ? 0 : 1;
            DataGrid grid = fire ? FireGrid : InfoGrid;
            grid.SelectedItem = Device;
            grid.ScrollIntoView(Device);
        }

        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (((DataGrid)sender).SelectedItem is TELLERABasicDevice device)
            {
                TheConfig.ViewAndEditDevice(device);
            }
        }

        public void Dispose()
        {
            FireDevices.Clear();
            InfoDevices.Clear();
            TheConfig = null;
            TheComms = null;
        }
    }
}
