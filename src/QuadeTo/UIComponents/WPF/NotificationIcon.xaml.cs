using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for NotificationIcon.xaml: the main window's notification icon with the
    /// number of unread notifications; clicking it opens or closes the notification viewer.
    /// </summary>
    public partial class NotificationIcon : UserControl
    {
        public NotificationIcon()
        {
            InitializeComponent();
            SetToolTip(false);
        }

        /// <summary>
        /// The tooltip invites a click only while the viewer is closed.
        /// </summary>
        public void SetToolTip(bool ViewerOpen)
        {
            ToolTip = ViewerOpen ? null : Properties.Resources.TopForm_ShowNotifications;
        }
    }
}
