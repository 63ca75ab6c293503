/*
 * Fills a combo box with every potential parent device from the configuration, keyed by a display
 * string, preselects the target device's current parent, and raises OnChange with the device the
 * user picks. SetupUIComponent must run first: it sets a flag at the end, so selections made while
 * filling the list do not raise OnChange.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_SignalPath.xaml
    /// </summary>
    public partial class TELLERA_UI_SignalPath : UserControl
    {
        private Configuration TheConfiguration;
        private CaldaTia.TELLERABasicDevice TheDevice;
        /// <summary>
        /// Maps display string to device. When two devices produce the same string, only the first
        /// is kept.
        /// </summary>
        private readonly Dictionary<string, CaldaTia.TELLERABasicDevice> DeviceIDs = new Dictionary<string, CaldaTia.TELLERABasicDevice>();
        private bool CurrentlySelectedIndexDefined = false;

        public delegate void OnChangeDelegate(CaldaTia.TELLERABasicDevice ParentDevice);
        public event OnChangeDelegate OnChange;

        public TELLERA_UI_SignalPath()
        {
            InitializeComponent();
        }

        public void SetupUIComponent(ref Configuration TargetConfiguration, CaldaTia.TELLERABasicDevice TargetDevice)
        {
            TheConfiguration = TargetConfiguration;
            TheDevice = TargetDevice;
            // i counts entries actually added, so SelectedIndex is the combo position the matching
            // parent gets when its display string is new.
            int i = 0, SelectedIndex = 0;
            int InternalID = 1;
            foreach (CaldaTia.TELLERABasicDevice TheParentDevice in TheConfiguration.GetAllPotentialParents())
            {
                if (TheDevice.GetParentDevice().IsEqualTo(TargetDevice: TheParentDevice))
                {
                    SelectedIndex = i;
                }
                string DisplayID = "";
                if (TheParentDevice.Description.Length > 0)
                {
                    DisplayID = TheParentDevice.Description;
                }
                // Range extenders get their address appended to the description, so extenders that
                // share a description still get separate entries.
                if (TheParentDevice.GetType() == typeof(CaldaTia.RangeExtender))
                {
                    DisplayID += TheParentDevice.GetAddress().ToString();
                    InternalID++;
                }
                if (!DeviceIDs.ContainsKey(key: DisplayID))
                {
                    DeviceIDs.Add(key: DisplayID, value: TheParentDevice);
                    i++;
                }
            }
            comboBox1.ItemsSource = DeviceIDs.Keys.ToArray();
            // An empty list leaves the combo box with no selection.
            if (i > 0)
            {
                comboBox1.SelectedIndex = SelectedIndex;
            }
            CurrentlySelectedIndexDefined = true;
        }

        private void comboBox1_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (CurrentlySelectedIndexDefined == true)
            {
                // The selected key maps back to its device. The flag check blocks the selection
                // events raised while SetupUIComponent fills the list.
                CaldaTia.TELLERABasicDevice SelectedDevice = DeviceIDs[key: (string)e.AddedItems[0]];
                {
                    OnChange?.Invoke(ParentDevice: SelectedDevice);
                }
            }
        }
    }
}
