using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Drive row of the project browser; the caller sets the Header, TheDrive is the drive's root
    /// path such as "C:\".
    /// </summary>
    public class DriveTreeViewItem : TreeViewItem
    {
        public string TheDrive { get; set; }

        /// <summary>
        /// The tree view that holds this row.
        /// </summary>
        public TreeView TheTree { get; set; }
    }
}
