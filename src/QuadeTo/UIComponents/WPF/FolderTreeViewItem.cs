using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Folder row of the project browser: shows TheText and stands for the folder TheFolder.
    /// </summary>
    public class FolderTreeViewItem : TreeViewItem
    {
        private string _TheText;

        /// <summary>
        /// The caption, also the key the browser sorts folders by name with.
        /// </summary>
        public string TheText
        {
            get { return _TheText; }
            set
            {
                _TheText = value;
                this.Header = value;
            }
        }

        /// <summary>
        /// Full path of the folder.
        /// </summary>
        public string TheFolder { get; set; }

        /// <summary>
        /// The tree view that holds this row.
        /// </summary>
        public TreeView TheTree { get; set; }
    }
}
