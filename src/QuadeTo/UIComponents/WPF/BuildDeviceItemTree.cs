using System.Windows.Controls;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Builds the tree row of one device: an ImageTreeViewItem with the device's ident, address,
    /// zone and location as read-only rows, followed by the rows of the devices it is parent of,
    /// each one level deeper.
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
            // The same rows, in the same order, as the device summary of the printed configuration.
            AddRow(Properties.Resources.Device_Edit_002, device.GetIdent()?.ToString(), rowwidth, rowdepth);
            AddRow(Properties.Resources.Device_Edit_004, device.GetAddress().ToString(), rowwidth, rowdepth);
            if (configtype == DeviceTypeSettings.CIE)
                AddRow(Properties.Resources.Device_Edit_007, device.InZoneID.ID + " (" + device.InZoneID.ZoneName + ")", rowwidth, rowdepth);
            AddRow(Properties.Resources.Device_Edit_003, device.GetLocation(), rowwidth, rowdepth);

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
