using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Tree row with a read-only label and an LCD-style text editor. The editor's text goes to
    /// OnTextChanged when it loses focus, and the row then reports a node change.
    /// </summary>
    public class LCDTreeViewItem : TreeViewItem
    {
        public delegate void OnNodeChangedDelegate(object sender, string parentname, string nodename);
        public event OnNodeChangedDelegate OnNodeChanged;
        public event StructuredText.TextChanged OnTextChanged;

        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private readonly TELLERA_UI_LCDscreen _lcd = new TELLERA_UI_LCDscreen();
        private StructuredText _text;
        private string _ParentNodeName;

        /// <summary>
        /// Rows and row length size the editor; RowLength is set first, as Rows derives the
        /// editor's total length from it.
        /// </summary>
        public LCDTreeViewItem(double _thewidth, uint rows, uint rowlength)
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
            _lcd.RowLength = rowlength;
            _lcd.Rows = rows;
            _lcd.Width = Math.Max(0, _thewidth - _prop.Width);
            _lcd.Height = 22 * rows + 6;
            _lcd.VerticalAlignment = VerticalAlignment.Center;
            _lcd.OnTextChanged += _lcd_OnTextChanged;
            stack.Children.Add(_lcd);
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

        public StructuredText Text
        {
            get { return _text; }
            set
            {
                _text = value;
                _lcd.StructuredTextToShow = value;
            }
        }

        public int LocationIndex
        {
            get { return _lcd.LocationIndex; }
            set { _lcd.LocationIndex = value; }
        }

        public uint Rows
        {
            get { return _lcd.Rows; }
            set { _lcd.Rows = value; }
        }

        public uint RowLength
        {
            get { return _lcd.RowLength; }
            set { _lcd.RowLength = value; }
        }

        public bool CanEdit
        {
            get { return _lcd.IsEnabled; }
            set { _lcd.IsEnabled = value; }
        }

        /// <summary>
        /// Ties the editor to the device (its length limit and clipboard edits), keeping the text
        /// this row shows.
        /// </summary>
        public void SetupUIComponent(Configuration config, CIE device)
        {
            _lcd.SetupUIComponent(config, device);
            if (_text != null)
                _lcd.StructuredTextToShow = _text;
        }

        private void _lcd_OnTextChanged(string Text, bool NextField)
        {
            OnTextChanged?.Invoke(Text, NextField);
            OnNodeChanged?.Invoke(this, _ParentNodeName, this.Name);
        }
    }
}
