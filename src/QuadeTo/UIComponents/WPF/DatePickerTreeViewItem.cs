using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Tree row with a read-only label and a date picker limited to Startdate..Enddate. A picked
    /// date goes to OnDateChanged.
    /// </summary>
    public class DatePickerTreeViewItem : TreeViewItem
    {
        public event EventHandler<SelectionChangedEventArgs> OnDateChanged;

        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private readonly DatePicker _picker = new DatePicker();
        private bool _loading;

        public DatePickerTreeViewItem(double _thewidth)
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
            _picker.VerticalAlignment = VerticalAlignment.Center;
            _picker.SelectedDateChanged += _picker_SelectedDateChanged;
            stack.Children.Add(_picker);
            this.Header = stack;
        }

        public TextBox Property
        {
            get { return _prop; }
            set { _prop = value; }
        }

        public DateTime Startdate
        {
            get { return _picker.DisplayDateStart ?? DateTime.MinValue; }
            set { _picker.DisplayDateStart = value; }
        }

        public DateTime Enddate
        {
            get { return _picker.DisplayDateEnd ?? DateTime.MaxValue; }
            set { _picker.DisplayDateEnd = value; }
        }

        public bool CanEdit
        {
            get { return _picker.IsEnabled; }
            set { _picker.IsEnabled = value; }
        }

        /// <summary>
        /// Shows the date without raising OnDateChanged.
        /// </summary>
        public void SetDate(DateTime date)
        {
            _loading = true;
            _picker.SelectedDate = date;
            _loading = false;
        }

        private void _picker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!_loading && e.AddedItems.Count > 0)
                OnDateChanged?.Invoke(this, e);
        }
    }
}
