using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Tree row with a read-only label and an "HH:mm" time box.
    /// </summary>
    public class TimeBoxTreeViewItem : TreeViewItem
    {
        public delegate void OnNodeChangedDelegate(object sender, string parentname, string nodename);
        public event OnNodeChangedDelegate OnNodeChanged;
        public event TELLERA_UI_TimeBox.OnChangeDelegate OnTimeChange;

        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private readonly TELLERA_UI_TimeBox _time = new TELLERA_UI_TimeBox();
        private string _ParentNodeName;

        public TimeBoxTreeViewItem(double _thewidth)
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
            _time.Width = 60;
            _time.Height = 26;
            _time.VerticalAlignment = VerticalAlignment.Center;
            _time.OnChange += _time_OnChange;
            stack.Children.Add(_time);
            this.Header = stack;
        }

        public TextBox Property
        {
            get { return _prop; }
            // Assigning replaces only this reference. The header keeps showing the TextBox added
            // in the constructor.
            set { _prop = value; }
        }

        public string ParentNodeName
        {
            get { return _ParentNodeName; }
            set { _ParentNodeName = value; }
        }

        public bool CanEdit
        {
            get { return _time.IsEnabled; }
            // Only the time box is enabled or disabled. The label is read-only either way.
            set { _time.IsEnabled = value; }
        }

        public void SetTime(DateTime time)
        {
            // Uses 24-hour hours and minutes, so 2:05 pm becomes "14:05". Seconds are dropped.
            _time.SetTime(time.ToString("HH:mm"));
        }

        private void _time_OnChange(DateTime TimeValue)
        {
            OnTimeChange?.Invoke(TimeValue);
            // The time subscribers run before the node subscribers. The node event passes this
            // item's WPF Name.
            OnNodeChanged?.Invoke(this, _ParentNodeName, this.Name);
        }
    }
}
