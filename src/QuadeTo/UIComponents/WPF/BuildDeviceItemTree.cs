using System.Linq;
using System.Windows.Controls;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Builds the tree row of one device: an ImageTreeViewItem with read-only rows - for the signal
    /// and status comparisons the device's signal readings or faults, for the backup paths its
    /// paths, else its ident, address, zone and location - followed by the rows of the devices it
    /// is parent of, each one level deeper.
    /// </summary>
    public class BuildDeviceItemTree
    {
        private readonly ImageTreeViewItem _item;

        /// <summary>
        /// The row is width - depth * indent wide; depth goes into Tag like the other builders.
        /// </summary>
        public BuildDeviceItemTree(Configuration config, TreeView tree, TELLERABasicDevice device, int depth, double indent, double width,
            DiffType difftype, DeviceTypeSettings configtype, bool canedit, BuildTree buildtree)
        {
            _item = new ImageTreeViewItem(width - depth * indent)
            {
                Tag = depth,
                Device = device,
                Text = device.Description + " " + device.GetAddress(),
                Name = device.FireInfoType.Value + "Device_" + device.GetAddress()
            };

            int rowdepth = depth + 1;
            double rowwidth = width - rowdepth * indent;
            switch (difftype)
            {
                // The readings the panel reported, labelled as the signal and status reports label them.
                case DiffType.SignalStatus:
                    AddRow(Properties.Resources.SignalStatus, device.SignalStatus.Description, rowwidth, rowdepth);
                    AddRow(Properties.Resources.SignalNear, device.SignalLevelIn.ToString(), rowwidth, rowdepth);
                    AddRow(Properties.Resources.SignalFar, device.SignalLevelOut.ToString(), rowwidth, rowdepth);
                    break;
                case DiffType.FaultStatus:
                    AddRow(Properties.Resources.Device_Status, string.Join(", ", device.FaultStatus.Select(f => new Fault(f).Description)), rowwidth, rowdepth);
                    break;
                // A row per path, named by the device it goes to; the level as a configuration file keeps it.
                case DiffType.BackupPaths:
                    foreach (TELLERABackupPath path in device.BackupPaths)
                        AddRow(path.BackupDeviceTypeAddress, path.BackupLevel + " dB", rowwidth, rowdepth);
                    break;
                default:
                    // The same rows, in the same order, as the device summary of the printed configuration.
                    AddRow(Properties.Resources.Device_Edit_002, device.GetIdent()?.ToString(), rowwidth, rowdepth);
                    AddRow(Properties.Resources.Device_Edit_004, device.GetAddress().ToString(), rowwidth, rowdepth);
                    if (configtype == DeviceTypeSettings.CIE)
                        AddRow(Properties.Resources.Device_Edit_007, device.InZoneID.ID + " (" + device.InZoneID.ZoneName + ")", rowwidth, rowdepth);
                    AddRow(Properties.Resources.Device_Edit_003, device.GetLocation(), rowwidth, rowdepth);
                    break;
            }

            foreach (TELLERABasicDevice child in config.GetDevicesByParent(device, true))
            {
                _item.Items.Add(new BuildDeviceItemTree(config, tree, child, rowdepth, indent, width, difftype, configtype, canedit, buildtree).GetImageTreeViewItem());
            }
        }

        private void AddRow(string property, string value, double width, int depth)
        {
            InfoTreeViewItem row = new InfoTreeViewItem(width) { Tag = depth };
            row.Property.Text = property;
            row.Value.Text = value ?? "";
            _item.Items.Add(row);
        }

        public ImageTreeViewItem GetImageTreeViewItem()
        {
            return _item;
        }
    }
}
