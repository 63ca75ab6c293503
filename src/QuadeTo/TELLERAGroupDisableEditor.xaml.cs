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

        /// <summary>
        /// The GroupDisablement event sets the wait cursor; it goes back to the arrow once the
        /// page is laid out and drawn (ContextIdle), as on the zone and panel pages.
        /// </summary>
        private void TELLERAWorkArea_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(new System.Action(() =>
            {
                Form1.TheForm1.Cursor = System.Windows.Input.Cursors.Arrow;
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
