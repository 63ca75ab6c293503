using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Tree row with a read-only label and a delay time spinner. A change is passed to
    /// OnTimerChanged with this row as sender, so the handler can read the row's Name and limits.
    /// </summary>
    public class DelayTimerTreeViewItem : TreeViewItem
    {
        public delegate void OnNodeChangedDelegate(object sender, string parentname, string nodename);
        public event OnNodeChangedDelegate OnNodeChanged;
        public delegate void OnTimerChangedDelegate(object sender, TimeSpan newvalue);
        public event OnTimerChangedDelegate OnTimerChanged;

        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private readonly DelayTimerControl2 _timer = new DelayTimerControl2();
        private string _ParentNodeName;

        public DelayTimerTreeViewItem(double _thewidth)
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
            _timer.VerticalAlignment = VerticalAlignment.Center;
            _timer.OnChange += _timer_OnChange;
            stack.Children.Add(_timer);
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

        public DelayTimerControl2.TimeSettingType TimeType
        {
            get { return _timer.TimeType; }
            set { _timer.TimeType = value; }
        }

        public TimeSpan TimeValue
        {
            get { return _timer.TimeValue; }
            set { _timer.TimeValue = value; }
        }

        public TimeSpan MinTimeValue
        {
            get { return _timer.MinTimeValue; }
            set { _timer.MinTimeValue = value; }
        }

        public TimeSpan MaxTimeValue
        {
            get { return _timer.MaxTimeValue; }
            set { _timer.MaxTimeValue = value; }
        }

        public TimeSpan Granularity
        {
            get { return _timer.Granularity; }
            set { _timer.Granularity = value; }
        }

        /// <summary>
        /// Colours the spinner's value box.
        /// </summary>
        public new Brush Background
        {
            get { return _timer.TimeText.Background; }
            set { _timer.TimeText.Background = value; }
        }

        /// <summary>
        /// Asks the tree to rebuild this row's branch, so a value the handler changed is shown.
        /// </summary>
        public void UpdateNode()
        {
            OnNodeChanged?.Invoke(this, _ParentNodeName, this.Name);
        }

        private void _timer_OnChange(TimeSpan NewValue)
        {
            OnTimerChanged?.Invoke(this, NewValue);
        }
    }
}
