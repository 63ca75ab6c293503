namespace QuadeTo
{
    /// <summary>
    /// A view to edit group names (the group counterpart of TELLERAZoneNameEditorNew).
    /// </summary>
    public partial class TELLERAGroupNameEditorNew : TELLERAWorkArea
    {
        private Configuration TheConfiguration;

        /// <param name="TheConfig">The configuration containing all the groups</param>
        /// <param name="showdisable">Show the disable flags as an option</param>
        /// <param name="showdelayed">Show the delay flags as an option</param>
        /// <param name="showbuttons">No page buttons are shown by this view</param>
        public TELLERAGroupNameEditorNew(Configuration TheConfig, bool showdisable, bool showdelayed, bool showbuttons = false)
        {
            InitializeComponent();
            TheConfiguration = TheConfig;
            TheGroupEditorControl.Setup(TheConfig, showdisable, showdelayed);
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfiguration = RequiredConfiguration;
        }

        public override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TheGroupEditorControl.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
