using static TalvoMex.CIEComms;
using CaldaTia;
using SELTETIA;
using System;
using System.Timers;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// Handler class for a single progress bar package
        /// </summary>
        public class SingleBarProgressHandler
        {
            /// <summary>
            /// Set to null once it has fired, so a later completion's ?.Start does nothing.
            /// </summary>
            private Timer _FinishTimer;
            
            /// <summary>
            /// Progress handler for a single progress bar
            /// </summary>
            public IProgress ProgressHandler
            {
                // Write-only. Each assignment adds handlers to the source's events and nothing
                // removes them, so assigning the same source twice delivers each event twice.
                set
                {
                    value.ProgressStepEvent += PacketClass_ProgressStepEvent;
                    value.ProgressCompletedEvent += new IProgress.ProgressCompletedEventDelegate(PacketClass_ProgressCompletedEvent);
                }
            }
            /// <summary>
            /// Handler class for a single progress bar package
            /// </summary>
            /// <param name="header">The heading text</param>
            /// <param name="message">The message text</param>
            /// <param name="use_timer">Use a timer</param>
            /// <param name="timeouttime">The number of seconds to use for the timeout (0 == forever)</param>
            /// <param name="OnCompletion">The completion routine</param>
            /// <param name="OnOpenDialog">The Open Dialog completion routine</param>
            /// <param name="isvisible">Visible on the display</param>
            public SingleBarProgressHandler(
                string header,          // The heading text
                string message,         // The message text
                bool use_timer,         // Use a timer
                int timeouttime = 0,    // The number of seconds to use for the timeout (0 == forever)
                TELLERAProgressBarNew.ProgressCompletionDelegate OnCompletion = null,  // The completion routine
                OpenDialogDoneDelegate OnOpenDialog = null,                 // the Open Dialog completion 
                bool isvisible = true                                       // Visible on the display
                )
            {
                // The bar is shown during construction, so creating the handler is enough to put
                // it on screen.
                TheForm1.ShowProgressBar(Form1.TheForm1.TheProject.TheConfig, header, message, use_timer, timeouttime, OnCompletion, OnOpenDialog, isvisible);

                // Created but not started; only the completion event starts it, and Finished
                // follows 2000 ms later.
                _FinishTimer = new Timer { Interval = TWO_SECONDS };
                _FinishTimer.Elapsed += _FinishTimer_Elapsed;
            }
            /// <summary>
            /// Handle dual progress timer elapsed
            /// </summary>
            /// <param name="sender"> The sender of the event</param>
            /// <param name="e">The event arguments</param>
            private void _FinishTimer_Elapsed(
                object sender,      // The sender of the event
                ElapsedEventArgs e  // The event arguments
                )
            {
                // Runs once: the timer is stopped, unhooked, disposed and cleared before the form
                // is told to finish.
                _FinishTimer.Stop();
                _FinishTimer.Elapsed -= _FinishTimer_Elapsed;
                _FinishTimer.Dispose();
                _FinishTimer = null;
                // System.Timers.Timer raises Elapsed on a thread-pool thread when no
                // SynchronizingObject is set, so Finished is posted to the form's dispatcher.
                if (TheForm1.ProgressFormSingle != null)
                    TheForm1.Dispatcher.BeginInvoke((Action)(() => { TheForm1.ProgressFormSingle.Finished(); }));
            }
            /// <summary>
            /// Handle completion event
            /// </summary>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The type of completion</param>
            public void PacketClass_ProgressCompletedEvent(
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // Stops the timeout so it cannot fire during the two seconds before Finished is
                // called.
                TheForm1.ProgressFormSingle?.StopTimeout();
                // The two-second delay leaves the final progress on screen before the form closes.
                _FinishTimer?.Start();

                // Both in-progress flags are cleared whichever transfer this handler was tracking.
                if (UploadAllDevicesFromCIE.InProgress)
                {
                    try { UploadAllDevicesFromCIE.InProgress = false; }
                    catch (Exception ex) { Helpers.WriteErrorLog(ex); }
                }
                if (DownloadAllDevicesToCIE.InProgress)
                    DownloadAllDevicesToCIE.InProgress = false;
                // Any status other than the empty string, null included, shows the same fixed
                // ErrorMessage_028 dialog; the status text itself is not displayed.
                if (Status != "")
                    new ModalDialog(Properties.Resources.ErrorMessage_028, Properties.Resources.ErrorMessage_000);
            }
            /// <summary>
            /// Handle packet progress event
            /// </summary>
            /// <param name="StartCount">The Starting count</param>
            /// <param name="ExpectedCount">The expected count</param>
            /// <param name="CurrentCount">The current count</param>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The completion type</param>
            private void PacketClass_ProgressStepEvent(
                int StartCount,  // The Starting count
                int ExpectedCount, // The expected count
                int CurrentCount, // The current count
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The completion type
                )
            {
                // Step events that arrive while no single progress form is open are dropped.
                if (TheForm1.ProgressFormSingle != null)
                {
                    TheForm1.ProgressFormSingle.StartSteps = StartCount;
                    TheForm1.ProgressFormSingle.MaximumSteps = ExpectedCount;
                    TheForm1.ProgressFormSingle.CurrentStep = CurrentCount;
                    TheForm1.ProgressFormSingle.NotificationText = Status;
                }
            }
            /// <summary>
            /// Handle destroying the object
            /// </summary>
            public void Dispose() { }
        }
    }
}
