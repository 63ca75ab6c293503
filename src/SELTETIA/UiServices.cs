/*
 * Shows the wait cursor while the UI thread is busy and clears it once the dispatcher next goes
 * idle; the two routed event argument types carry changed text, or a flag with an id.
 */
using CaldaTia;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace SELTETIA
{
    public class StructuredTextChangedEventArgs : RoutedEventArgs
    {
        public string Value { get; set; }

        public StructuredTextChangedEventArgs(RoutedEvent e, string value)
            : base(e)
        {
            Value = value;
        }
    }

    public class BoolSettingChangedEventArgs : RoutedEventArgs
    {
        public bool Value { get; set; }
        public int Id { get; set; }

        public BoolSettingChangedEventArgs(RoutedEvent e, bool value, int id)
            : base(e)
        {
            Value = value;
            Id = id;
        }
    }

    public static class UiServices
    {
        static bool IsBusy = false;
        public static void SetBusyState()
        {
            SetBusyState(true);
        }

        /// <summary>
        /// Acts only on an actual change of state.
        /// </summary>
        static void SetBusyState(bool busy)
        {
            if (busy != IsBusy)
            {
                IsBusy = busy;
                Mouse.OverrideCursor = busy ? Cursors.Wait : null;

                if (IsBusy)
                {
                    // This constructor starts a zero-interval timer at ApplicationIdle priority,
                    // so its tick runs after pending higher-priority work; the tick then resets
                    // the cursor and stops the timer, and IsBusy keeps repeated calls from adding
                    // timers.
                    new DispatcherTimer(TimeSpan.FromSeconds(0),
                        DispatcherPriority.ApplicationIdle, dispatcherTimer_Tick,
                        Application.Current.Dispatcher);
                }
            }
        }

        static void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            var dispatcherTimer = sender as DispatcherTimer;
            if (dispatcherTimer != null)
            {
                SetBusyState(false);
                dispatcherTimer.Stop();
            }
        }
    }
}
