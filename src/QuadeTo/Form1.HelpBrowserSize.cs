using System;
using System.Linq;
using System.Windows.Controls;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// Size changed on the canvas that control the help browser size
        /// </summary>
        /// <param name="sender">The object that sent this event</param>
        /// <param name="e">The arguments for the event</param>
        private void HelpCanvas_SizeChanged(
            object sender, // The object that sent this event
            System.Windows.SizeChangedEventArgs e // The arguments for the event
            )
        {
            // Do the browser size change at a later time.
            this.Dispatcher.BeginInvoke(
                (UpdateBrowserWidth)UpdateBrowser,
                System.Windows.Threading.DispatcherPriority.ContextIdle,
                null
                );
        }

        /// <summary>
        /// Queued from HelpCanvas_SizeChanged at ContextIdle, which runs after layout, so the
        /// ActualWidth and ActualHeight values read here are the settled sizes.
        /// </summary>
        private void UpdateBrowser()
        {
            // The help column may shrink to a quarter of the notification area's width and grow to
            // 90% of it less 15. On a 1000-wide area that is 250 to 885.
            HelpBackground.MinWidth = TheForm1.NotificationArea.ActualWidth * 0.25;
            HelpBackground.MaxWidth = Math.Max((TheForm1.NotificationArea.ActualWidth * 0.9) - 15, 0);
            // Math.Max keeps the browser size from going negative when the canvas or area is
            // smaller than the margin taken off.
            HelpBrowser.Width = Math.Max(HelpCanvas.ActualWidth - 25, 0);
            HelpStack.Height = TheForm1.NotificationArea.ActualHeight;
            HelpBrowser.Height = Math.Max(TheForm1.NotificationArea.ActualHeight - 37, 0);
            HelpCloseButton.Content = QuadeTo.Properties.Resources.MessageBox_Close;
            HelpHomeButton.Content = QuadeTo.Properties.Resources.ButtonHome_Text;
        }
    }
}
