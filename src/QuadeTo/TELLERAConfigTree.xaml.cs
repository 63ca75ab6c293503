using System.Collections.Generic;

namespace QuadeTo
{
    /// <summary>
    /// The whole configuration shown as a tree (panel settings, zones, groups and devices).
    /// </summary>
    public partial class TELLERAConfigTree : TELLERAWorkArea
    {
        private Configuration TheConfiguration;
        /// <summary>
        /// Passed by ref on every SetConfiguration, so the same list carries over between calls.
        /// </summary>
        private List<string> ExpandedNodes = new List<string>();

        public TELLERAConfigTree()
        {
            InitializeComponent();
            // Width must be set before SetConfiguration, which passes it to PopulateTree.
            Resize();
        }

        public void Resize()
        {
            Width = Form1.Workarea_Width;
            Height = Form1.Workarea_Height;
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfiguration = RequiredConfiguration;
            ConfigTreeView.PopulateTree(TheConfiguration, Width, CaldaTia.DiffType.TELLERAFullView, 1, ref ExpandedNodes, true, true);
        }
    }
}
