using System.Drawing;
using System.Windows.Controls;

namespace QuadeTo
{
    public enum PrintType
    {
        Config,
        BOMList,
        BackupPaths,
        ChanScan,
        ConfigDifferences,
        Signals,
        Status
    }

    public enum PrintJustification
    {
        Left_Justify,
        Centre_Justify
    }

    /// <summary>
    /// One line of a printed report: Indent leading tabs, then Text. Header lines print bold and
    /// are not left alone at the foot of a page.
    /// </summary>
    public class PrintLine
    {
        private static readonly Font NormalFont = new Font("Verdana", 8);
        private static readonly Font HeaderFont = new Font("Verdana", 8, FontStyle.Bold);

        public int Indent;
        public string Text;
        public bool IsHeader;
        public Font Font;
        /// <summary>
        /// The picture printed beside the line, if any.
        /// </summary>
        public System.Uri Image;

        public PrintLine() : this(0, "")
        {
        }

        public PrintLine(System.Uri image, int indent, string text) : this(indent, text)
        {
            Image = image;
        }

        public PrintLine(int indent, string text, bool isHeader = false)
        {
            Indent = indent;
            Text = text;
            IsHeader = isHeader;
            Font = isHeader ? HeaderFont : NormalFont;
        }
    }

    /// <summary>
    /// A column of a printed table report: its width in hundredths of an inch and where its text
    /// sits.
    /// </summary>
    public class ColumnDef
    {
        public int Width;
        public PrintJustification Justification;

        public ColumnDef(int width, PrintJustification justification)
        {
            Width = width;
            Justification = justification;
        }
    }

    /// <summary>
    /// One side of a difference between two configurations: the tree row that shows the setting.
    /// </summary>
    public class ConfigStruct
    {
        public TreeViewItem Node;
    }

    /// <summary>
    /// A setting that differs between two configurations; a side is empty where the setting is
    /// missing from that configuration.
    /// </summary>
    public class ConfigDifferences
    {
        public ConfigStruct LeftConfig = new ConfigStruct();
        public ConfigStruct RightConfig = new ConfigStruct();
    }
}
