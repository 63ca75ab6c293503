/*
 * Binds a zone combo box to a Configuration. SetupUIComponent stores the configuration and zone,
 * uses the device as DataContext, fills the box with the fire or info list for the zone's type and
 * selects the zone by using its ID as the list index. The ZoneType setter swaps between those
 * lists while trying to keep the chosen zone. Selection changes go to the zone's
 * OnSelectionChanged and mark the configuration dirty, and Dispose detaches the zone's handler.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using TELLERA_System.TELLERA_System_Structure;
using CaldaTia;
using static TELLERA_System.TELLERA_System_Structure.Zone;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_Zone.xaml
    /// </summary>
    public partial class TELLERA_UI_Zone : UserControl
    {
        private Configuration _TheConfiguration;
        private Zone _ZoneSetting;
        private ZoneType _ZoneType;

        public ZoneType ZoneType
        {
            get
            {
                return _ZoneType;
            }

            set
            {
                System.Collections.Generic.IList<Zone> zonelist = null;
                var previousZoneType = _ZoneType;
                // The selection is read before ItemsSource is cleared, since clearing the source
                // drops it.
                var SelectedItem = (Zone)ZoneComboBox.SelectedItem;

                var selecteditemtemp = (Zone)ZoneComboBox.SelectedItem;
                ZoneComboBox.ItemsSource = null;
                _ZoneType = value;
                switch (value)
                {
                    case ZoneType.Fire:
                        if (_TheConfiguration != null)
                            zonelist = _TheConfiguration.Zones.FireList;
                        break;

                    case ZoneType.Info:
                        if (_TheConfiguration != null)
                            zonelist = _TheConfiguration.Zones.InfoList;
                        break;

                    // Any type other than Fire or Info leaves the box with no items.
                    default:
                        zonelist = null;
                        break;
                }

                // Between Fire and Info the zone with the same ID is kept, selected by using that
                // ID as the index: a fire zone with ID 3 becomes InfoList[3] if InfoList holds ID
                // 3. Coming from another type, the old item is kept only if that same object is in
                // the new list.
                if (_ZoneType == ZoneType.Fire || _ZoneType == ZoneType.Info)
                    if (zonelist != null)
                        if (previousZoneType == ZoneType.Fire || previousZoneType == ZoneType.Info)
                        {
                            ZoneComboBox.ItemsSource = zonelist;
                            if (SelectedItem != null)
                            {
                                var newzone = zonelist.Where(Zone => Zone.ID == SelectedItem.ID).ToList();
                                if (newzone.Count > 0)
                                    ZoneComboBox.SelectedItem = zonelist[(int)newzone[0].ID];
                            }
                        }
                        else
                        {
                            ZoneComboBox.ItemsSource = zonelist;
                            if (zonelist.Contains(selecteditemtemp))
                                ZoneComboBox.SelectedItem = zonelist[(int)selecteditemtemp.ID];
                        }
            }
        }

        public TELLERA_UI_Zone()
        {
            InitializeComponent();
        }

        public void SetupUIComponent(Configuration TargetConfiguration, TELLERABasicDevice EditDev, Zone EditZone,
            string Name)
        {
            _TheConfiguration = TargetConfiguration;
            _ZoneSetting = EditZone;
            ZoneComboBox.Name = Name;
            ZoneComboBox.DataContext = EditDev;
            // The setter fills the list first; the switch below then selects the edited zone by
            // its ID.
            ZoneType = EditZone.TheType;
            switch (EditZone.TheType)
            {
                case ZoneType.Fire:
                    ZoneComboBox.ItemsSource = _TheConfiguration.Zones.FireList;
                    ZoneComboBox.SelectedItem = _TheConfiguration.Zones.FireList[(int)_ZoneSetting.ID];
                    break;

                case ZoneType.Info:
                    ZoneComboBox.ItemsSource = _TheConfiguration.Zones.InfoList;
                    ZoneComboBox.SelectedItem = _TheConfiguration.Zones.InfoList[(int)_ZoneSetting.ID];
                    break;
            }

            // Removing before adding leaves one subscription of each handler when setup runs
            // again; removing an absent handler does nothing.
            ZoneComboBox.SelectionChanged -= _ZoneSetting.OnSelectionChanged;
            ZoneComboBox.SelectionChanged += _ZoneSetting.OnSelectionChanged;
            ZoneComboBox.SelectionChanged -= ZoneComboBox_SelectionChanged;
            ZoneComboBox.SelectionChanged += ZoneComboBox_SelectionChanged;
        }

        private void ZoneComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any selection change marks the configuration as modified; _TheConfiguration is set
            // before this handler is attached.
            _TheConfiguration.SetDirtyFlag(true);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the zone's handler is detached, and only when a zone was set up.
            if (disposing && _ZoneSetting != null)
                ZoneComboBox.SelectionChanged -= _ZoneSetting.OnSelectionChanged;
        }
    }
}
