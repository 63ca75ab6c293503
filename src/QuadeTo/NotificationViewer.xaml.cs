using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for NotificationViewer.xaml: the panel that slides in over the right of
    /// the work area and lists the user's notifications.
    /// </summary>
    public partial class NotificationViewer : UserControl
    {
        public NotificationViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Fills the list from the main window's notifications; once shown they count as read.
        /// </summary>
        public void SetupGrid()
        {
            var notifications = (ObservableCollection<UserNotificationType>)Form1.TheForm1.GetValue(Form1.UserNotificationsProperty);
            NotificationList.ItemsSource = notifications;
            foreach (UserNotificationType notification in notifications)
            {
                notification.IsRead = true;
            }
            Form1.TheForm1.RefreshNotifications();
        }
    }
}
