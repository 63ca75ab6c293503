using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Read-only row of the configuration trees: a 250-wide label box (Property) and a value box
    /// (Value) filling the rest of the row.
    /// </summary>
    public class InfoTreeViewItem : TreeViewItem
    {
        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private TextBox _value;

        public InfoTreeViewItem(double _thewidth)
        {
            stack.Orientation = Orientation.Horizontal;
            stack.Width = _thewidth;
            _prop = CreateBox(250);
            stack.Children.Add(_prop);
            // Example: a 600 row leaves 350 for the value.
            _value = CreateBox(_thewidth - _prop.Width);
            stack.Children.Add(_value);
            this.Header = stack;
        }

        private static TextBox CreateBox(double width)
        {
            return new TextBox
            {
                Width = width > 0 ? width : 0,
                Height = 26,
                FontFamily = new FontFamily("Verdana"),
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                IsReadOnly = true
            };
        }

        public TextBox Property
        {
            get { return _prop; }
            set { _prop = value; }
        }

        public TextBox Value
        {
            get { return _value; }
            set { _value = value; }
        }
    }
}
