using System;
using static TalvoMex.CIEComms;
using CaldaTia;
using SELTETIA;

namespace QuadeTo
{
    public partial class Form1
    {
        /// <summary>
        /// Handler class for a DualProgressBar
        /// </summary>
        public class DualPacketProgressHandler
        {
            /// <summary>
            /// Handler class for a DualProgressBar
            /// </summary>
            /// <param name="header">The heading text</param>
            /// <param name="use_timer">Use a timer</param>
            /// <param name="timeout">The number of seconds to use for the timeout (0 == forever)</param>
            /// <param name="OnCompletion">The completion routine</param>
            public DualPacketProgressHandler(
                string header, // The heading text
                bool use_timer, // Use a timer
                int timeout, // The number of seconds to use for the timeout (0 == forever)
                TELLERAProgressBarDual.ProgressCompletionDelegate OnCompletion // The completion routine
                )
            {
                // The dual bar is shown during construction. Both ProgressHandler setters must
                // then be assigned to feed it.
                TheForm1.ShowDualProgressBar(TheForm1.TheProject.TheConfig, header, use_timer, timeout, OnCompletion);
            }

            /// <summary>
            /// Progress handler for the download
            /// </summary>
            public IProgress ProgressHandlerDownload
            {
                // Write-only. Each assignment adds handlers that are never removed, so assigning
                // the same source twice doubles every event.
                set
                {
                    value.ProgressStepEvent += PacketClass_ProgressStepEventDownload;
                    value.ProgressCompletedEvent += new IProgress.ProgressCompletedEventDelegate(PacketClass_ProgressCompletedEventDownload);
                }
            }
            /// <summary>
            /// Progress handler for the packet verification
            /// </summary>
            public IProgress ProgressHandlerVerify
            {
                set
                {
                    value.ProgressStepEvent += PacketClass_ProgressStepEventVerify;
                    value.ProgressCompletedEvent += PacketClass_ProgressCompletedEventVerify;
                }
            }
            /// <summary>
            /// handle Completion Download event
            /// </summary>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The type of completion</param>
            private void PacketClass_ProgressCompletedEventDownload(
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // The upload flag is cleared, then an error is thrown and caught at once so the
                // reset is written to the error log. The error never leaves this method.
                if (UploadAllDevicesFromCIE.InProgress)
                {
                    try
                    {
                        UploadAllDevicesFromCIE.InProgress = false;
                        throw new TELLERAError(ResultCode.ERROR_FAILED, "UploadAllDevicesFromCIE.InProgress = false", "");
                    }
                    catch (Exception ex) { Helpers.WriteErrorLog(ex); }
                }
                if (DownloadAllDevicesToCIE.InProgress)
                {
                    DownloadAllDevicesToCIE.InProgress = false;
                }
                // Only Failed or Stopped close the dual form here. On other endings it stays open
                // for the verify phase, whose completion always closes it.
                if ((HowEnded == TalvoMex.CIEComms.CompletionType.Failed) || (HowEnded == TalvoMex.CIEComms.CompletionType.Stopped))
                {
                    TheForm1.ProgressFormDual.Finished();
                }

                // The dialog is posted to the form's dispatcher, so it opens after this handler
                // returns. Failed pairs the status with Download_Aborted, and any other ending
                // pairs it with ErrorMessage_000.
                if (Status != "")
                {
                    TheForm1.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (HowEnded == TalvoMex.CIEComms.CompletionType.Failed)
                            new ModalDialog(Status, Properties.Resources.Download_Aborted);
                        else
                            new ModalDialog(Status, Properties.Resources.ErrorMessage_000);
                    }));
                }
            }
            /// <summary>
            /// handle Verify Completion event
            /// </summary>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The type of completion</param>
            private void PacketClass_ProgressCompletedEventVerify(
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // Verify completion closes the dual form whatever HowEnded is, before the flags
                // are cleared.
                TheForm1.ProgressFormDual.Finished();

                if (UploadAllDevicesFromCIE.InProgress)
                {
                    try { UploadAllDevicesFromCIE.InProgress = false; }
                    catch (Exception ex) { Helpers.WriteErrorLog(ex); }
                }
                if (DownloadAllDevicesToCIE.InProgress)
                    DownloadAllDevicesToCIE.InProgress = false;
                // The dialog is created directly rather than through the dispatcher, and it shows
                // the fixed ErrorMessage_028 text instead of the status.
                if (Status != "")
                    new ModalDialog(Properties.Resources.ErrorMessage_028, Properties.Resources.ErrorMessage_000);
            }
            /// <summary>
            /// Handle the ProgressStepEvent
            /// </summary>
            /// <param name="StartCount">The Starting count</param>
            /// <param name="ExpectedCount">The expected count</param>
            /// <param name="CurrentCount">The current count</param>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The type of completion</param>
            private void PacketClass_ProgressStepEventDownload(
                int StartCount,  // The Starting count
                int ExpectedCount, // The expected count
                int CurrentCount, // The current count
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // Step events that arrive while no dual form is open are dropped.
                if (TheForm1.ProgressFormDual != null)
                {
                    TheForm1.ProgressFormDual.DownloadStartCount = StartCount;
                    TheForm1.ProgressFormDual.StepsDownload = ExpectedCount;
                    TheForm1.ProgressFormDual.CurrentStepDownload = CurrentCount;
                    TheForm1.ProgressFormDual.NotificationText = Status;
                }
            }
            /// <summary>
            /// Feeds the verify bar's own fields. NotificationText is shared with the download bar,
            /// so the latest event from either phase sets it.
            /// </summary>
            private void PacketClass_ProgressStepEventVerify(
                int StartCount,  // The Starting count
                int ExpectedCount, // The expected count
                int CurrentCount, // The current count
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                if (TheForm1.ProgressFormDual != null)
                {
                    TheForm1.ProgressFormDual.VerifyStartCount = StartCount;
                    TheForm1.ProgressFormDual.StepsVerify = ExpectedCount;
                    TheForm1.ProgressFormDual.CurrentStepVerify = CurrentCount;
                    TheForm1.ProgressFormDual.NotificationText = Status;
                }
            }
        }
        /// <summary>
        /// Handles a Triple Packet Progress Bar
        /// </summary>
        public class TriplePacketProgressHandler
        {
            /// <summary>
            /// Handles a Triple Packet Progress Bar
            /// </summary>
            /// <param name="header">The heading text</param>
            /// <param name="use_timer">Use a timer</param>
            /// <param name="timeout">The number of seconds to use for the timeout (0 == forever)</param>
            /// <param name="OnCompletion">The completion routine</param>
            public TriplePacketProgressHandler(
                string header, // The heading text
                bool use_timer, // Use a timer
                int timeout, // The number of seconds to use for the timeout (0 == forever)
                TELLERAProgressBarTriple.ProgressCompletionDelegate OnCompletion // The completion routine
                )
            {
                // The triple bar is shown during construction. The download, verify and activate
                // setters must then be assigned to feed it.
                TheForm1.ShowTripleProgressBar(TheForm1.TheProject.TheConfig, header, use_timer, timeout, OnCompletion);
            }

            /// <summary>
            /// Progress handler for the download
            /// </summary>
            public IProgress ProgressHandlerDownload
            {
                set
                {
                    value.ProgressStepEvent += PacketClass_ProgressStepEventDownload;
                    value.ProgressCompletedEvent += new IProgress.ProgressCompletedEventDelegate(PacketClass_ProgressCompletedEventDownload);
                }
            }
            /// <summary>
            /// Progress handler for the packet verification
            /// </summary>
            public IProgress ProgressHandlerVerify
            {
                set
                {
                    value.ProgressStepEvent += PacketClass_ProgressStepEventVerify;
                    value.ProgressCompletedEvent += PacketClass_ProgressCompletedEventVerify;
                }
            }
            /// <summary>
            /// Progress handler for the packet activation
            /// </summary>
            public IProgress ProgressHandlerActivate
            {
                set
                {
                    value.ProgressStepEvent += PacketClass_ProgressStepEventActivate;
                    value.ProgressCompletedEvent += PacketClass_ProgressCompletedEventActivate;
                }
            }
            /// <summary>
            /// handle Completion Download event
            /// </summary>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The type of completion</param>
            private void PacketClass_ProgressCompletedEventDownload(
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // Same logging pattern as the dual handler: the thrown error only records the flag
                // reset in the error log.
                if (UploadAllDevicesFromCIE.InProgress)
                {
                    try
                    {
                        UploadAllDevicesFromCIE.InProgress = false;
                        throw new TELLERAError(ResultCode.ERROR_FAILED, "UploadAllDevicesFromCIE.InProgress = false", "");
                    }
                    catch (Exception ex) { Helpers.WriteErrorLog(ex); }
                }
                if (DownloadAllDevicesToCIE.InProgress)
                {
                    DownloadAllDevicesToCIE.InProgress = false;
                }
                // The triple form closes on Failed, Stopped or InFire. Aborted and other endings
                // leave it open for the next phase.
                if ((HowEnded == TalvoMex.CIEComms.CompletionType.Failed) || (HowEnded == TalvoMex.CIEComms.CompletionType.Stopped) || (HowEnded == TalvoMex.CIEComms.CompletionType.InFire))
                {
                    TheForm1.ProgressFormTriple.Finished();
                }

                if (Status != "")
                {
                    TheForm1.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // The dialog pairings differ from the close condition above. Failed,
                        // InFire and Aborted use Download_Aborted, while Stopped and other endings
                        // use ErrorMessage_000.
                        if ((HowEnded == TalvoMex.CIEComms.CompletionType.Failed) || (HowEnded == TalvoMex.CIEComms.CompletionType.InFire) || (HowEnded == TalvoMex.CIEComms.CompletionType.Aborted))
                            new ModalDialog(Status, Properties.Resources.Download_Aborted);
                        else
                            new ModalDialog(Status, Properties.Resources.ErrorMessage_000);
                    }));
                }
            }
            /// <summary>
            /// handle Verify Completion event
            /// </summary>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The type of completion</param>
            private void PacketClass_ProgressCompletedEventVerify(
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // Unlike the other completion handlers, this one clears the upload flag without
                // writing to the error log.
                if (UploadAllDevicesFromCIE.InProgress)
                {
                    UploadAllDevicesFromCIE.InProgress = false;
                }
                if (DownloadAllDevicesToCIE.InProgress)
                    DownloadAllDevicesToCIE.InProgress = false;
                // Closes on Failed, Stopped or Aborted, but not InFire. On other endings the form
                // stays open for activation.
                if ((HowEnded == TalvoMex.CIEComms.CompletionType.Failed) || (HowEnded == TalvoMex.CIEComms.CompletionType.Stopped) || (HowEnded == TalvoMex.CIEComms.CompletionType.Aborted))
                {
                    TheForm1.ProgressFormTriple.Finished();
                    TheForm1.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        if (Status == "")
                            new ModalDialog(Properties.Resources.Verify_Aborted, Properties.Resources.ErrorMessage_041);
                        else
                            new ModalDialog(Status, Properties.Resources.ErrorMessage_041);
                    }));
                }
            }
            /// <summary>
            /// handle Activation Completion event
            /// </summary>
            /// <param name="Status">The status string</param>
            /// <param name="HowEnded">The type of completion</param>
            private void PacketClass_ProgressCompletedEventActivate(
                string Status, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // Activation is the last phase, so its completion always closes the triple form.
                TheForm1.ProgressFormTriple.Finished();

                if (UploadAllDevicesFromCIE.InProgress)
                {
                    try
                    {
                        UploadAllDevicesFromCIE.InProgress = false;
                        throw new TELLERAError(ResultCode.ERROR_FAILED, "UploadAllDevicesFromCIE.InProgress = false", "");
                    }
                    catch (Exception ex) { Helpers.WriteErrorLog(ex); }
                }
                if (DownloadAllDevicesToCIE.InProgress)
                {
                    DownloadAllDevicesToCIE.InProgress = false;
                }
                // Created directly, not through the dispatcher, with the fixed ErrorMessage_028
                // text instead of the status.
                if (Status != "")
                    new ModalDialog(Properties.Resources.ErrorMessage_028, Properties.Resources.ErrorMessage_000);
            }

            /// <summary>
            /// Each phase has its own step handler writing its own bar fields. NotificationText is
            /// shared, so the latest event from any phase wins.
            /// </summary>
            private void PacketClass_ProgressStepEventDownload(
                int StartCount,  // The Starting count
                int ExpectedCount, // The expected count
                int CurrentCount, // The current count
                string StatusMessage, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                // Step events that arrive while no triple form is open are dropped.
                if (TheForm1.ProgressFormTriple != null)
                {
                    TheForm1.ProgressFormTriple.DownloadStartCount = StartCount;
                    TheForm1.ProgressFormTriple.StepsDownload = ExpectedCount;
                    TheForm1.ProgressFormTriple.CurrentStepDownload = CurrentCount;
                    TheForm1.ProgressFormTriple.NotificationText = StatusMessage;
                }
            }
            private void PacketClass_ProgressStepEventVerify(
                int StartCount,  // The Starting count
                int ExpectedCount, // The expected count
                int CurrentCount, // The current count
                string StatusMessage, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                if (TheForm1.ProgressFormTriple != null)
                {
                    TheForm1.ProgressFormTriple.VerifyStartCount = StartCount;
                    TheForm1.ProgressFormTriple.StepsVerify = ExpectedCount;
                    TheForm1.ProgressFormTriple.CurrentStepVerify = CurrentCount;
                    TheForm1.ProgressFormTriple.NotificationText = StatusMessage;
                }
            }
            private void PacketClass_ProgressStepEventActivate(
                int StartCount,  // The Starting count
                int ExpectedCount, // The expected count
                int CurrentCount, // The current count
                string StatusMessage, // The status string
                TalvoMex.CIEComms.CompletionType HowEnded // The type of completion
                )
            {
                if (TheForm1.ProgressFormTriple != null)
                {
                    TheForm1.ProgressFormTriple.ActivateStartCount = StartCount;
                    TheForm1.ProgressFormTriple.StepsActivate = ExpectedCount;
                    TheForm1.ProgressFormTriple.CurrentStepActivate = CurrentCount;
                    TheForm1.ProgressFormTriple.NotificationText = StatusMessage;
                }
            }
        }
    } // Form1
} //QuadeTo
