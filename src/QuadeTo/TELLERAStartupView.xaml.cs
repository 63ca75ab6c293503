namespace QuadeTo
{
    /// <summary>
    /// The empty work area shown before a configuration is opened; the main window shows the
    /// initial screen menu over it.
    /// </summary>
    public partial class TELLERAStartupView : TELLERAWorkArea
    {
        public TELLERAStartupView()
        {
            InitializeComponent();
        }
    }
}
