using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Tree row with a read-only label and the seven day boxes of TELLERA_UI_DaySelector.
    /// </summary>
    public class DaySelectorTreeViewItem : TreeViewItem
    {
        public delegate void OnNodeChangedDelegate(object sender, string parentname, string nodename);
        public event OnNodeChangedDelegate OnNodeChanged;
        public event TELLERA_UI_DaySelector.DayOfWeekSelectDelegate OnDayOfWeekSelect;

        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private readonly TELLERA_UI_DaySelector _days = new TELLERA_UI_DaySelector();
        private string _ParentNodeName;

        public DaySelectorTreeViewItem(double _thewidth)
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
            _days.VerticalAlignment = VerticalAlignment.Center;
            _days.DayOfWeekSelect += _days_DayOfWeekSelect;
            stack.Children.Add(_days);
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

        public void SetDaySelection(ushort days)
        {
            _days.SetDaySelection(days);
        }

        private void _days_DayOfWeekSelect(int DayOfWeek, bool IsSet)
        {
            OnDayOfWeekSelect?.Invoke(DayOfWeek, IsSet);
            OnNodeChanged?.Invoke(this, _ParentNodeName, this.Name);
        }
    }
}
