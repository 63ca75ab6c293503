using System;
using System.IO;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// File row of the project browser: the name in a column NameWidth wide, then the date. The
    /// browser sorts these rows by TheText or AccessDate, and fills _Ident and _PanelName from the
    /// configuration file.
    /// </summary>
    public class FileTreeViewItem : TreeViewItem
    {
        public string _Ident = "";
        public string _PanelName = "";

        private readonly StackPanel stack = new StackPanel();
        private readonly TextBlock _name = new TextBlock();
        private readonly TextBlock _date = new TextBlock();
        private FileInfo _TheFile;

        /// <summary>
        /// A width of 0 keeps the starting name column width of 325.
        /// </summary>
        public FileTreeViewItem(double _thewidth)
        {
            stack.Orientation = Orientation.Horizontal;
            _name.Width = _thewidth > 0 ? _thewidth : 325;
            stack.Children.Add(_name);
            stack.Children.Add(_date);
            this.Header = stack;
        }

        public FileInfo TheFile
        {
            get { return _TheFile; }
            set { _TheFile = value; }
        }

        /// <summary>
        /// The time the file was last written, the date shown in the row.
        /// </summary>
        public DateTime AccessDate
        {
            get { return _TheFile != null ? _TheFile.LastWriteTime : DateTime.MinValue; }
        }

        public string TheText
        {
            get { return _name.Text; }
            set { _name.Text = value; }
        }

        public string TheDate
        {
            get { return _date.Text; }
            set { _date.Text = value; }
        }

        public double NameWidth
        {
            get { return _name.Width; }
            set { _name.Width = value; }
        }

        public string Ident
        {
            get { return _Ident; }
            set { _Ident = value; }
        }

        public string PanelName
        {
            get { return _PanelName; }
            set { _PanelName = value; }
        }
    }
}
