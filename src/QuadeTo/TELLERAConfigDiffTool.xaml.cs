using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CaldaTia;
using QuadeTo.UIComponents.WPF;
using TalvoMex;
using Path = System.IO.Path;

namespace QuadeTo
{
    /// <summary>
    /// Compares configurations as trees. For a configuration comparison the project's
    /// configuration (left) is set against a configuration file the user opens (right): every
    /// setting whose value differs, or that only one side has, is marked and kept for printing.
    /// The signal, status and backup path comparisons do the same with the devices' own readings:
    /// signal state and levels, faults, or each backup path's device and level.
    /// </summary>
    public partial class TELLERAConfigDiffTool : TELLERAWorkArea
    {
        private readonly DiffType TheDiffType;
        private Configuration TheConfiguration;
        private Configuration OtherConfiguration;
        private List<string> LeftExpanded = new List<string>();
        private List<string> RightExpanded = new List<string>();
        private readonly Dictionary<string, ConfigDifferences> Differences = new Dictionary<string, ConfigDifferences>();

        public TELLERAConfigDiffTool(ICommsStream Comms, DiffType TheType)
        {
            InitializeComponent();
            TheDiffType = TheType;
            OpenButton.Content = Properties.Resources.SubMenuItem_OpenConfiguration;
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfiguration = RequiredConfiguration;
            LeftName.Text = TheConfiguration.ConfigFilename;
            LeftTree.PopulateTree(TheConfiguration, TreeWidth, TreeType, 1, ref LeftExpanded, true);
        }

        /// <summary>
        /// Two trees side by side.
        /// </summary>
        private double TreeWidth
        {
            get { return Form1.Workarea_Width / 2; }
        }

        /// <summary>
        /// The tree view builds the full settings and devices view for the configuration, and the
        /// devices under the panel with their readings or paths for the others.
        /// </summary>
        private DiffType TreeType
        {
            get { return TheDiffType == DiffType.Configuration ? DiffType.TELLERAFullView : TheDiffType; }
        }

        private void OpenButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog
            {
                Filter = "Configuration Files(*.SCZ)|*.SCZ",
                InitialDirectory = TheConfiguration?.FilePath ?? "",
                RestoreDirectory = true
            };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            Configuration Other = new Configuration(false);
            if (!Other.LoadStandard(dialog.FileName))
            {
                new ModalDialog(Properties.Resources.FileError + " " + dialog.FileName, Properties.Resources.ErrorMessage_000);
                return;
            }
            OtherConfiguration = Other;
            RightName.Text = Path.GetFileName(dialog.FileName);
            RightTree.PopulateTree(OtherConfiguration, TreeWidth, TreeType, 1, ref RightExpanded, true);
            Compare();
        }

        /// <summary>
        /// Pairs the settings of both trees by their place in the tree (the header texts above
        /// them and the setting's name) and marks those that differ.
        /// </summary>
        private void Compare()
        {
            Differences.Clear();
            Dictionary<string, InfoTreeViewItem> Left = new Dictionary<string, InfoTreeViewItem>();
            Dictionary<string, InfoTreeViewItem> Right = new Dictionary<string, InfoTreeViewItem>();
            Collect(LeftTree.TheTree.Items, "", Left);
            Collect(RightTree.TheTree.Items, "", Right);

            foreach (KeyValuePair<string, InfoTreeViewItem> Item in Left)
            {
                Right.TryGetValue(Item.Key, out InfoTreeViewItem Other);
                if (Other == null || Other.Value.Text != Item.Value.Value.Text)
                    AddDifference(Item.Key, Item.Value, Other);
            }
            foreach (KeyValuePair<string, InfoTreeViewItem> Item in Right)
            {
                if (!Left.ContainsKey(Item.Key))
                    AddDifference(Item.Key, null, Item.Value);
            }
        }

        private void AddDifference(string Key, InfoTreeViewItem LeftNode, InfoTreeViewItem RightNode)
        {
            ConfigDifferences Difference = new ConfigDifferences();
            Difference.LeftConfig.Node = LeftNode;
            Difference.RightConfig.Node = RightNode;
            Differences.Add(Key, Difference);
            if (LeftNode != null)
                LeftNode.Background = Brushes.LightPink;
            if (RightNode != null)
                RightNode.Background = Brushes.LightPink;
        }

        private static void Collect(ItemCollection Items, string Path, Dictionary<string, InfoTreeViewItem> Found)
        {
            foreach (object Item in Items)
            {
                if (Item is InfoTreeViewItem Info)
                {
                    string Key = Path + "/" + Info.Property.Text;
                    if (!Found.ContainsKey(Key))
                        Found.Add(Key, Info);
                    Collect(Info.Items, Key, Found);
                }
                else if (Item is TreeViewItem Node)
                {
                    string Text = Node is HeaderTreeViewItem Header ? Header.Text : Node is ImageTreeViewItem Image ? Image.Text : Node.Header?.ToString();
                    Collect(Node.Items, Path + "/" + Text, Found);
                }
            }
        }

        public void PrintDifferences()
        {
            if (OtherConfiguration == null)
                return;
            TheConfiguration.PrintConfigDifferences(Differences, LeftName.Text, RightName.Text, TheConfiguration.GetCIEDevice().GetIdent()?.ToString());
        }
    }
}
