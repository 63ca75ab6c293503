using CaldaTia;
using BrabeTra;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// Enables or disables the diagnostics, comms and system operations menu items
        /// </summary>
        /// <param name="enabled">Enable the menu items?</param>
        public void EnableBootloaderMenus(bool enabled)
        {
            foreach(var menu in Program.TELLERAMenu.DiagnosticsMenuItems)
                menu.Enabled = enabled;

            foreach(var menu in Program.TELLERAMenu.CommsMenuItems)
                menu.Enabled = enabled;

            foreach(var menu in Program.TELLERAMenu.SysOpsMenuItems)
                menu.Enabled = enabled;

            // The menu refresh is queued on the form's dispatcher, so it runs after this method
            // returns, on the form's thread.
            this.Dispatcher.BeginInvoke((Action)(() => {
                UpdateMenuDisplay(0);
            }));
        }

        /// <summary>
        /// Shows or hides the notification viewer
        /// </summary>
        public void OpenNotificationsViewer()
        {
            // Opens only when the viewer is hidden and there is at least one notification. Every
            // other case, including hidden with none, plays the close storyboard.
            if ((NotificationsViewer.Visibility != Visibility.Visible) && (UserNotifications.Count > 0))
            {
                // Any running storyboard is stopped first so the open and close animations do not
                // overlap.
                if (sb != null)
                {
                    sb.Stop();
                    sb = null;
                }
                sb = this.FindResource("ViewNotificationsStory") as Storyboard;
                // ViewNotifications runs when the open animation finishes. It clears sb, shows the
                // tooltip and focuses the viewer.
                sb.Completed += ViewNotifications;
                // The viewer takes 21% of the notification area's width and its full height; a
                // 1000-wide area gives 210.
                NotificationsViewer.Width = NotificationArea.ActualWidth * 0.21;
                NotificationsViewer.NVGrid.Width = NotificationsViewer.Width;
                NotificationsViewer.Height = NotificationArea.ActualHeight;
                sb.Begin();
            }
            else
            {
                if (sb != null)
                {
                    sb.Stop();
                    sb = null;
                }
                sb = this.FindResource("UnViewNotificationsStory") as Storyboard;
                sb.Begin();
                NotificationsIcon.SetToolTip(false);
            }
        }
        /// <summary>
        /// Shows the notifications viewer
        /// </summary>
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The event arguments</param>
        private void ViewNotifications(
            object sender,  // The sender of the event
            EventArgs e  // The event arguments
            )
        {
            sb = null;
            NotificationsIcon.SetToolTip(true);
            NotificationsViewer.SetupGrid();
            NotificationsViewer.Focus();
        }
        /// <summary>
        /// Refreshes the notifications variables that are used in data binding
        /// </summary>
        public void RefreshNotifications()
        {
            // Unread means IsRead is false. The total count below includes read and unread
            // notifications alike.
            int NotificationCount = UserNotifications.Cast<UserNotificationType>().Where<UserNotificationType>(unt => !unt.IsRead).Count();

            this.SetValue(NotificationsCountProperty, NotificationCount);
            this.SetValue(NotificationsTotalCountProperty, UserNotifications.Count);
            this.SetValue(UserNotificationsProperty, UserNotifications);
        }
    }
}
