using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Tree row with a read-only label and the system time zone list of TELLERA_UI_TimeZone.
    /// </summary>
    public class TimeZoneTreeViewItem : TreeViewItem
    {
        public delegate void OnNodeChangedDelegate(object sender, string parentname, string nodename);
        public event OnNodeChangedDelegate OnNodeChanged;
        public event TELLERA_UI_TimeZone.ChangedEventDelegate OnZoneChange;

        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private readonly TELLERA_UI_TimeZone _zone = new TELLERA_UI_TimeZone();
        private string _ParentNodeName;
        private bool _loading;

        public TimeZoneTreeViewItem(double _thewidth)
        {
            stack.Orientation = Orientation.Horizontal;
            stack.Width = _thewidth;
            _prop = new TextBox
            {
                Width = 250,
                Height = 26,
                FontFamily = new FontFamily("Verdana"),
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                IsReadOnly = true
            };
            stack.Children.Add(_prop);
            // The zone list gets the width left after the 250-wide label, so a width of 400 gives
            // 150. Math.Max keeps it at 0 when the row is narrower, because WPF rejects a negative
            // Width.
            _zone.Width = Math.Max(0, _thewidth - _prop.Width);
            _zone.VerticalAlignment = VerticalAlignment.Center;
            _zone.OnChange += _zone_OnChange;
            stack.Children.Add(_zone);
            this.Header = stack;
        }

        public TextBox Property
        {
            get { return _prop; }
            set { _prop = value; }
        }

        public string ParentNodeName
        {
            get { return _ParentNodeName; }
            set { _ParentNodeName = value; }
        }

        /// <summary>
        /// Selects the zone at this position of the system time zone list, without raising
        /// OnZoneChange. A position outside the list changes nothing.
        /// </summary>
        public void SetZone(int index)
        {
            // index is a position in the list GetSystemTimeZones returns, so it depends on the
            // zones installed on this machine.
            var zones = TimeZoneInfo.GetSystemTimeZones();
            if (index >= 0 && index < zones.Count)
            {
                // This only filters a change that _zone raises while the Value setter is still
                // running.
                _loading = true;
                _zone.Value = zones[index].Id;
                _loading = false;
            }
        }

        private void _zone_OnChange(string NewTimeZone, int index)
        {
            if (_loading)
                return;
            OnZoneChange?.Invoke(NewTimeZone, index);
            OnNodeChanged?.Invoke(this, _ParentNodeName, this.Name);
        }
    }
}
