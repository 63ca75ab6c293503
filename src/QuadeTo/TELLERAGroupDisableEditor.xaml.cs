namespace QuadeTo
{
    /// <summary>
    /// Live disablement of groups (the group counterpart of TELLERAZoneDisableEditor); a
    /// refresh re-reads the group status.
    /// </summary>
    public partial class TELLERAGroupDisableEditor : TELLERAWorkArea
    {
        private Configuration TheConfiguration;

        public TELLERAGroupDisableEditor(Configuration TheConfig)
        {
            InitializeComponent();
            TheConfiguration = TheConfig;
            TheGroupDisableControl.Setup(TheConfig);
            OnRefreshViewEvent += TheGroupDisableControl.RefreshGroupStatus;
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfiguration = RequiredConfiguration;
        }

        public override void Dispose(bool disposing)
        {
            if (disposing)
            {
                TheGroupDisableControl.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
