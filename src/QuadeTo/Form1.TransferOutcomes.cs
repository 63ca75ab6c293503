/*
 * Turns the end of a panel upload, download or status fetch into what the user sees. The upload
 * and download setters record the outcome in HowCompleted, and OnCompletion posts the matching
 * Show method to the window's thread. A download that fails, times out, aborts, meets a fire
 * condition, stops or is cancelled ends the active dual or triple progress form.
 * ProgressForm_ProgressClosed then starts a delay timer whose handler closes the comms port and
 * picks a dialog from HowCompleted again. A successful download can read the configuration back
 * from the panel, and VerifyConfigFromPanel_OnComplete builds dictionaries that a one-tick timer
 * passes to VerifyConfiguration.
 */
using SELTETIA;
using System;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using static QuadeTo.UIComponents.WPF.TELLERAMessageBox;
using IProgressType = TalvoMex.CIEComms.IProgress;


namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for Form1.xaml
    /// </summary>
    public partial class Form1 : Window
    {
        /// <summary>
        /// Handles the Waiter tick on a pool thread. The timer is stopped, unhooked, disposed and
        /// cleared before anything else, and the fetch is posted through the Dispatcher so it runs
        /// on the window's thread after this handler returns.
        /// </summary>
        private void OnWaitDisablementElapsed(object? sender, ElapsedEventArgs? e)
        {
            if (Waiter != null)
            {
                Waiter.Stop();
                Waiter.Elapsed -= OnWaitDisablementElapsed;
                Waiter.Dispose();
                Waiter = null;
            }
            _ = Dispatcher.BeginInvoke(() =>
            {
                bool WithStatus = true;
                bool WithZones = true;
                // Both flags true makes GetAllDeviceStatus read device status and zones; the
                // result arrives in GetStatus_OnComplete.
                FetchAllDisablementData(TheProject.TheConfig, TheProject.TheCommsStream, WithStatus, WithZones);
            }
            );
        }
        /// <summary>
        /// Each setter records the outcome before OnCompletion reads it. CloseDelay_Elapsed reads
        /// HowCompleted again later, so the last outcome set is the one it acts on.
        /// </summary>
        private void UploadFailed()
        {
            HowCompleted = CompletionType.UploadFailed;
            OnCompletion();
        }
        private void UploadCancelled()
        {
            HowCompleted = CompletionType.UploadCancelled;
            OnCompletion();
        }
        private void UploadAborted()
        {
            HowCompleted = CompletionType.UploadAborted;
            OnCompletion();
        }
        private void DownloadSuccess()
        {
            HowCompleted = CompletionType.DownloadSuccess;
            OnCompletion();
        }
        /// <summary>
        /// Maps the comms library's code onto this window's outcome: Cancelled becomes
        /// UserCancelled, InFire becomes FireCondition, and the others keep their meaning. A code
        /// with no case here, such as Success, leaves HowCompleted as it was, so OnCompletion acts
        /// on the earlier value. additional_text is passed through, but among the dialogs only the
        /// abort one shows it.
        /// </summary>
        public void DownloadFailed(TalvoMex.CIEComms.CompletionType completion, string additional_text = "")
        {
            StartToWrite = false;

            switch (completion)
            {
                case TalvoMex.CIEComms.CompletionType.Aborted: HowCompleted = CompletionType.DownloadAborted; break;
                case TalvoMex.CIEComms.CompletionType.Cancelled: HowCompleted = CompletionType.UserCancelled; break;
                case TalvoMex.CIEComms.CompletionType.Failed: HowCompleted = CompletionType.DownloadFailed; break;
                case TalvoMex.CIEComms.CompletionType.InFire: HowCompleted = CompletionType.FireCondition; break;
                case TalvoMex.CIEComms.CompletionType.Timeout: HowCompleted = CompletionType.Timeout; break;
                case TalvoMex.CIEComms.CompletionType.Stopped: HowCompleted = CompletionType.DownloadStopped; break;
            }
            OnCompletion(additional_text);
        }
        /// <summary>
        /// Posts the matching Show method with BeginInvoke, so the caller returns at once and the
        /// UI work runs later on the window's thread. An outcome with no case here shows nothing.
        /// </summary>
        private void OnCompletion(string additional_text = "")
        {
            switch (HowCompleted)
            {
                case CompletionType.UploadSuccess:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowUploadSuccess), additional_text);
                    break;

                case CompletionType.UploadFailed:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowUploadFailure), additional_text);
                    break;

                case CompletionType.UploadCancelled:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowUploadCancelled), additional_text);
                    break;

                case CompletionType.UploadAborted:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowUploadAborted), additional_text);
                    break;

                case CompletionType.DownloadSuccess:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowDownloadSuccess), additional_text);
                    break;

                case CompletionType.DownloadFailed:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowDownloadFailure), additional_text);
                    break;

                case CompletionType.DownloadAborted:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowDownloadAborted), additional_text);
                    break;
                case CompletionType.DownloadStopped:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowDownloadStopped), additional_text);
                    break;

                case CompletionType.UserCancelled:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowDownloadCancelled), additional_text);
                    break;

                case CompletionType.Timeout:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowDownloadTimeout), additional_text);
                    break;

                case CompletionType.FireCondition:
                    Dispatcher.BeginInvoke(new RefreshCurrentView(ShowDownloadInFire), additional_text);
                    break;
            }
        }
        /// <summary>
        /// Logs the success against the read-from-panel menu event and opens a notification box.
        /// The project's file name is settled only when the user clicks it, in
        /// UploadSuccessMB_OnClick.
        /// </summary>
        private void ShowUploadSuccess(string? additional_text = "")
        {
            ConnectionLog?.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.ReadConfigFromPanel, new CompletionTypeSetting(CompletionType.UploadSuccess).Description));

            QuadeTo.UIComponents.WPF.TELLERAMessageBox MessageBox = new(TheProject.TheConfig, QuadeTo.Resources.MoreTextStrings.MessageBox_001, Properties.Resources.MessageBox_Notification_Title);
            MessageBox.OnClick += UploadSuccessMB_OnClick;
        }
        /// <summary>
        /// Gives an uploaded configuration a numbered default name while it still has the
        /// new-project placeholder name, whatever the dialog result. Existing files named after the
        /// panel ident, with or without a dash and number, decide the next number: one past the
        /// highest found, or 1 when none carries a number.
        /// </summary>
        private void UploadSuccessMB_OnClick(DialogResult Result)
        {
            if (System.IO.Path.GetFileNameWithoutExtension(TheProject.TheConfig.ConfigFilename) == Properties.Resources.PageLabel_NewProject)
            {
                string DefaultFilenameStart = "Panel " + TheProject.TheConfig.GetCIEDevice().GetIdent()?.ToString();
                string ResultingPath = TheProject.TheConfig.UserDocumentsPath + "\\SmartCell Projects\\Projects\\" + TheProject.TheConfig.ProjectName;
                string SearchString = "*" + new TorraRel.FileType(TorraRel.FileTypes.Configurationdata).ExtensionLabel.ToUpper();
                // GetFiles needs ResultingPath to exist. The pattern matches both the bare default
                // name and the numbered ones with the configuration extension, through every
                // subfolder.
                string[] Files = System.IO.Directory.GetFiles(ResultingPath, DefaultFilenameStart + SearchString, System.IO.SearchOption.AllDirectories);
                int Sequence = 1;

                if (Enumerable.Count(Files) > 0)
                {
                    foreach (var File in Files)
                    {
                        //file matches the default or default plus sequence id
                        string[] FilenameAndSeq = System.IO.Path.GetFileNameWithoutExtension(File).Split('-');

                        // Only names with exactly one dash count: a name ending in -004 splits
                        // into the default start and 004, while the bare default gives one part
                        // and is skipped. An ident containing a dash yields more parts, so those
                        // files never raise the number.
                        if (Enumerable.Count(FilenameAndSeq) == 2)
                        {
                            if (int.TryParse(FilenameAndSeq[1], out int Seqid))
                            {
                                // Keeps Sequence one past the largest number seen, whatever order
                                // the files come in: with 001 and 004 present it ends at 5.
                                // Suffixes that aren't numbers are ignored.
                                if (Seqid >= Sequence)
                                    Sequence = Seqid + 1;
                            }
                        }
                    }
                }

                // D3 pads to three digits, so 5 is written as 005 before the upper-case extension;
                // numbers of 1000 and above print in full.
                TheProject.TheConfig.ConfigFilename = DefaultFilenameStart + '-' + Sequence.ToString("D3") + new TorraRel.FileType(TorraRel.FileTypes.Configurationdata).ExtensionLabel.ToUpper();
            }
            // The title is refreshed with the true flag whether or not the name was changed above.
            SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, true);
        }

        private void ShowUploadFailure(string? additional_text = "")
        {
            // Any exception from ending the single progress form, including a missing form, goes
            // to the error log and doesn't stop the rest of the failure handling.
            try { ProgressFormSingle.RequestTerminate(TalvoMex.CIEComms.CompletionType.Failed); }
            catch (Exception Ex) { SELTETIA.Helpers.WriteErrorLog(Ex); }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.ReadConfigFromPanel,
                    new CompletionTypeSetting(CompletionType.UploadFailed).Description));

            _ = new ModalDialog(QuadeTo.Resources.MoreTextStrings.WarningMessage_011,
                ModalDialog.MessageBoxButtons.OK, Properties.Resources.WarningMessage_000);
        }
        /// <summary>
        /// Follows ShowUploadFailure, also ending the form with the Failed code, but closes the
        /// comms port before showing the same upload warning.
        /// </summary>
        private void ShowUploadCancelled(string? additional_text = "")
        {
            try { ProgressFormSingle.RequestTerminate(TalvoMex.CIEComms.CompletionType.Failed); }
            catch (Exception Ex) { SELTETIA.Helpers.WriteErrorLog(Ex); }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.ReadConfigFromPanel,
                        new CompletionTypeSetting(CompletionType.UploadCancelled).Description));

            TheProject.TheCommsStream.CloseCommsPort();

            _ = new ModalDialog(QuadeTo.Resources.MoreTextStrings.WarningMessage_011,
                ModalDialog.MessageBoxButtons.OK, Properties.Resources.WarningMessage_000);
        }
        /// <summary>
        /// Ends the single progress form with the Aborted code, skipping that when no form exists.
        /// It then logs, closes the comms port and shows the same warning as the failure and cancel
        /// cases.
        /// </summary>
        private void ShowUploadAborted(string? additional_text = "")
        {
            try { ProgressFormSingle?.RequestTerminate(TalvoMex.CIEComms.CompletionType.Aborted); }
            catch (Exception Ex) { SELTETIA.Helpers.WriteErrorLog(Ex); }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.ReadConfigFromPanel,
                            new CompletionTypeSetting(CompletionType.UploadAborted).Description));

            TheProject.TheCommsStream.CloseCommsPort();

            _ = new ModalDialog(QuadeTo.Resources.MoreTextStrings.WarningMessage_011,
            ModalDialog.MessageBoxButtons.OK, Properties.Resources.WarningMessage_000);
        }
        /// <summary>
        /// After a successful write, reads the whole configuration back from the panel for
        /// comparison. VerifyConfig is disposed and replaced by a new instance prepared with New,
        /// and the title is set with the false flag. DeferActivation selects the dual-bar handler,
        /// otherwise the triple-bar one. When that handler is null no read-back starts and
        /// VerifyConfigFromPanel_OnComplete is never reached.
        /// </summary>
        private void ShowDownloadSuccess(string? additional_text = "")
        {
            VerifyConfig?.Dispose();
            VerifyConfig = new(false);
            VerifyConfig.New(VerifyConfig.TheProject, true, "000000");

            SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, false);

            if (DeferActivation)
            {
                if (DualPktHandler != null)
                {
                    // Each read-back gets a new progress object; the read-back's Progress callback
                    // is wired into the handler's verify slot so the handler receives its
                    // progress.
                    TheProgressBar = new IProgressType();

                    TalvoMex.CIEComms.UploadAllDevicesFromCIE VerifyUpload = new(TheProject.TheCommsStream, VerifyConfig, TheProgressBar,
                        Properties.Resources.ProgressBar_Waiting, TalvoMex.CIEComms.SystemPartitionCodes.Inactive, ConnectedPanelVersion, 200, "");
                    TheProgressBar.ProgressType = IProgressType.ProgressDialogType.Progress_Dual;
                    VerifyConfig.IsUploading = true;
                    DualPktHandler.ProgressHandlerVerify = VerifyUpload.Progress;

                    // Attached after construction. On completion the read-back configuration and a
                    // validity flag go to VerifyConfigFromPanel_OnComplete.
                    VerifyUpload.OnComplete += VerifyConfigFromPanel_OnComplete;
                }
            }
            else if (TriplePktHandler != null)
            {
                TheProgressBar = new IProgressType();

                TalvoMex.CIEComms.UploadAllDevicesFromCIE VerifyUpload = new(TheProject.TheCommsStream, VerifyConfig, TheProgressBar,
                    Properties.Resources.ProgressBar_Waiting, TalvoMex.CIEComms.SystemPartitionCodes.Inactive, ConnectedPanelVersion, 200, "");
                TheProgressBar.ProgressType = IProgressType.ProgressDialogType.Progress_Triple;
                VerifyConfig.IsUploading = true;
                TriplePktHandler.ProgressHandlerVerify = VerifyUpload.Progress;

                VerifyUpload.OnComplete += VerifyConfigFromPanel_OnComplete;
            }
        }
        /// <summary>
        /// Ends the dual progress form under DeferActivation, otherwise the triple one, with the
        /// Failed code. If the form is still running, ProgressForm_ProgressClosed waits for its
        /// close event; if it has already ended, it is called at once. The chosen form must exist,
        /// since IsTerminated is read without a null check here.
        /// </summary>
        private void ShowDownloadFailure(string additional_text = "")
        {
            StartToWrite = false;
            if (DeferActivation)
            {
                if (!ProgressFormDual.IsTerminated)
                {
                    // Removing before adding keeps at most one subscription, so repeated outcomes
                    // can't run ProgressForm_ProgressClosed twice for one close.
                    ProgressFormDual.OnProgressClosed -= ProgressForm_ProgressClosed;
                    ProgressFormDual.OnProgressClosed += ProgressForm_ProgressClosed;
                    ProgressFormDual.RequestTerminate(TalvoMex.CIEComms.CompletionType.Failed);
                }
                else
                {
                    // On this direct path the caller's additional_text is passed on; when the form
                    // closes later, the text comes from the event instead.
                    ProgressForm_ProgressClosed(additional_text);
                }
            }
            else if (!ProgressFormTriple.IsTerminated)
            {
                ProgressFormTriple.OnProgressClosed -= ProgressForm_ProgressClosed;
                ProgressFormTriple.OnProgressClosed += ProgressForm_ProgressClosed;
                ProgressFormTriple.RequestTerminate(TalvoMex.CIEComms.CompletionType.Failed);
            }
            else
            {
                ProgressForm_ProgressClosed(additional_text);
            }

            // Logged against the write-to-panel event right after termination is requested, well
            // before the delayed dialog appears.
            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.WriteConfigToPanel,
                    new CompletionTypeSetting(CompletionType.DownloadFailed).Description));
        }
        /// <summary>
        /// Same flow as ShowDownloadFailure with the Timeout code, except that a missing form is
        /// treated like an ended one and the close handler runs directly.
        /// </summary>
        private void ShowDownloadTimeout(string additional_text = "")
        {
            StartToWrite = false;
            if (DeferActivation)
            {
                if (ProgressFormDual != null && !ProgressFormDual.IsTerminated)
                {
                    ProgressFormDual.OnProgressClosed -= ProgressForm_ProgressClosed;
                    ProgressFormDual.OnProgressClosed += ProgressForm_ProgressClosed;
                    ProgressFormDual.RequestTerminate(TalvoMex.CIEComms.CompletionType.Timeout);
                }
                else
                {
                    ProgressForm_ProgressClosed(additional_text);
                }
            }
            else if (ProgressFormTriple != null && !ProgressFormTriple.IsTerminated)
            {
                ProgressFormTriple.OnProgressClosed -= ProgressForm_ProgressClosed;
                ProgressFormTriple.OnProgressClosed += ProgressForm_ProgressClosed;
                ProgressFormTriple.RequestTerminate(TalvoMex.CIEComms.CompletionType.Timeout);
            }
            else
            {
                ProgressForm_ProgressClosed(additional_text);
            }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.WriteConfigToPanel,
                    new CompletionTypeSetting(CompletionType.Timeout).Description));
        }
        /// <summary>
        /// Abort variant: text passed on here reaches ProgressClosedAdditionalText and is appended
        /// to the abort dialog's message.
        /// </summary>
        private void ShowDownloadAborted(string additional_text = "")
        {
            StartToWrite = false;
            if (DeferActivation)
            {
                if (ProgressFormDual != null && !ProgressFormDual.IsTerminated)
                {
                    ProgressFormDual.OnProgressClosed -= ProgressForm_ProgressClosed;
                    ProgressFormDual.OnProgressClosed += ProgressForm_ProgressClosed;
                    ProgressFormDual.RequestTerminate(TalvoMex.CIEComms.CompletionType.Aborted);
                }
                else
                {
                    ProgressForm_ProgressClosed(additional_text);
                }
            }
            else if (ProgressFormTriple != null && !ProgressFormTriple.IsTerminated)
            {
                ProgressFormTriple.OnProgressClosed -= ProgressForm_ProgressClosed;
                ProgressFormTriple.OnProgressClosed += ProgressForm_ProgressClosed;
                ProgressFormTriple.RequestTerminate(TalvoMex.CIEComms.CompletionType.Aborted);
            }
            else
            {
                ProgressForm_ProgressClosed(additional_text);
            }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.WriteConfigToPanel,
                    new CompletionTypeSetting(CompletionType.DownloadAborted).Description));
        }
        /// <summary>
        /// Fire variant of the same flow, ending the form with InFire; the delayed dialog reports
        /// the download aborted for a fire condition.
        /// </summary>
        private void ShowDownloadInFire(string? additional_text = "")
        {
            StartToWrite = false;
            if (DeferActivation)
            {
                if (ProgressFormDual != null && !ProgressFormDual.IsTerminated)
                {
                    ProgressFormDual.OnProgressClosed -= ProgressForm_ProgressClosed;
                    ProgressFormDual.OnProgressClosed += ProgressForm_ProgressClosed;
                    ProgressFormDual.RequestTerminate(TalvoMex.CIEComms.CompletionType.InFire);
                }
                else
                {
                    ProgressForm_ProgressClosed(additional_text);
                }
            }
            else if (ProgressFormTriple != null && !ProgressFormTriple.IsTerminated)
            {
                ProgressFormTriple.OnProgressClosed -= ProgressForm_ProgressClosed;
                ProgressFormTriple.OnProgressClosed += ProgressForm_ProgressClosed;
                ProgressFormTriple.RequestTerminate(TalvoMex.CIEComms.CompletionType.InFire);
            }
            else
            {
                ProgressForm_ProgressClosed(additional_text);
            }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.WriteConfigToPanel,
                    new CompletionTypeSetting(CompletionType.FireCondition).Description));
        }
        /// <summary>
        /// Stop variant of the same flow, ending the form with the Stopped code.
        /// </summary>
        private void ShowDownloadStopped(string? additional_text = "")
        {
            StartToWrite = false;
            if (DeferActivation)
            {
                if (ProgressFormDual != null && !ProgressFormDual.IsTerminated)
                {
                    ProgressFormDual.OnProgressClosed -= ProgressForm_ProgressClosed;
                    ProgressFormDual.OnProgressClosed += ProgressForm_ProgressClosed;
                    ProgressFormDual.RequestTerminate(TalvoMex.CIEComms.CompletionType.Stopped);
                }
                else
                {
                    ProgressForm_ProgressClosed(additional_text);
                }
            }
            else if (ProgressFormTriple != null && !ProgressFormTriple.IsTerminated)
            {
                ProgressFormTriple.OnProgressClosed -= ProgressForm_ProgressClosed;
                ProgressFormTriple.OnProgressClosed += ProgressForm_ProgressClosed;
                ProgressFormTriple.RequestTerminate(TalvoMex.CIEComms.CompletionType.Stopped);
            }
            else
            {
                ProgressForm_ProgressClosed(additional_text);
            }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.WriteConfigToPanel,
                    new CompletionTypeSetting(CompletionType.DownloadStopped).Description));
        }
        /// <summary>
        /// Cancel variant, reached from the comms Cancelled code through UserCancelled; the form is
        /// ended with Cancelled.
        /// </summary>
        private void ShowDownloadCancelled(string? additional_text = "")
        {
            StartToWrite = false;
            if (DeferActivation)
            {
                if (ProgressFormDual != null && !ProgressFormDual.IsTerminated)
                {
                    ProgressFormDual.OnProgressClosed -= ProgressForm_ProgressClosed;
                    ProgressFormDual.OnProgressClosed += ProgressForm_ProgressClosed;
                    ProgressFormDual.RequestTerminate(TalvoMex.CIEComms.CompletionType.Cancelled);
                }
                else
                {
                    ProgressForm_ProgressClosed(additional_text);
                }
            }
            else if (ProgressFormTriple != null && !ProgressFormTriple.IsTerminated)
            {
                ProgressFormTriple.OnProgressClosed -= ProgressForm_ProgressClosed;
                ProgressFormTriple.OnProgressClosed += ProgressForm_ProgressClosed;
                ProgressFormTriple.RequestTerminate(TalvoMex.CIEComms.CompletionType.Cancelled);
            }
            else
            {
                ProgressForm_ProgressClosed(additional_text);
            }

            if (ConnectionLog != null)
                ConnectionLog.Add(new ConnectionLogger.ConnectionLogEvent(QuadeTo.MenuStructure.MenuEvents.WriteConfigToPanel,
                    new CompletionTypeSetting(CompletionType.DownloadStopped).Description));
        }
        /// <summary>
        /// Only constructs the dialog; no instance or result is kept here.
        /// </summary>
        private void ShowModalDialog(string Message, ModalDialog.MessageBoxButtons Buttons, string Header)
        {
            _ = new ModalDialog(Message, Buttons, Header);
        }
        /// <summary>
        /// Saves the text for CloseDelay_Elapsed and starts a new TWO_SECONDS delay. Any delay
        /// still pending is stopped and disposed first, so closes in quick succession produce one
        /// dialog, after the last.
        /// </summary>
        private void ProgressForm_ProgressClosed(string? additional_text)
        {
            ProgressClosedAdditionalText = additional_text;

            if (CloseDelay != null)
            {
                CloseDelay.Stop();
                CloseDelay.Elapsed -= CloseDelay_Elapsed;
                CloseDelay.Dispose();
                CloseDelay = null;
            }
            // System.Timers.Timer repeats by default; CloseDelay_Elapsed stops it on its first
            // tick.
            CloseDelay = new System.Timers.Timer(TWO_SECONDS);
            CloseDelay.Elapsed += CloseDelay_Elapsed;
            CloseDelay.Start();
        }
        /// <summary>
        /// Runs on a pool thread, since the timer is created without a synchronizing object, so
        /// dialogs are posted through the Dispatcher. The port is closed before any dialog, and the
        /// dialog follows HowCompleted as it is at this moment.
        /// </summary>
        private void CloseDelay_Elapsed(object sender, EventArgs? e)
        {
            if (CloseDelay != null)
            {
                CloseDelay.Stop();
                CloseDelay.Elapsed -= CloseDelay_Elapsed;
                CloseDelay.Dispose();
            }

            TheProject.TheCommsStream?.CloseCommsPort();

            switch (HowCompleted)
            {
                case CompletionType.FireCondition:
                    Dispatcher.BeginInvoke(() =>
                    {
                        ShowModalDialog(Properties.Resources.Download_AbortedFire,
                            ModalDialog.MessageBoxButtons.OK, Properties.Resources.Download_Aborted);
                    });
                    break;

                case CompletionType.DownloadAborted:
                    // Of all the outcomes, only the abort dialog appends the saved additional text
                    // to its message.
                    Dispatcher.BeginInvoke(() => { ShowModalDialog(Properties.Resources.Download_AbortedMessage + ProgressClosedAdditionalText,
                        ModalDialog.MessageBoxButtons.OK, Properties.Resources.Download_Aborted); });
                    break;

                case CompletionType.DownloadFailed:
                    Dispatcher.BeginInvoke(() => { ShowModalDialog(QuadeTo.Resources.MoreTextStrings.WarningMessage_012,
                        ModalDialog.MessageBoxButtons.OK, Properties.Resources.WarningMessage_000); });
                    break;

                case CompletionType.DownloadStopped:
                    Dispatcher.BeginInvoke(() => { ShowModalDialog(Properties.Resources.Download_AbortedMessage,
                        ModalDialog.MessageBoxButtons.OK, Properties.Resources.Download_Aborted); });
                    break;

                case CompletionType.UserCancelled:
                    Dispatcher.BeginInvoke(() => { ShowModalDialog(Properties.Resources.Download_CancelledMessage,
                        ModalDialog.MessageBoxButtons.OK, Properties.Resources.Download_Aborted); });
                    break;

                case CompletionType.Timeout:
                    Dispatcher.BeginInvoke(() =>
                    {
                        ShowModalDialog(QuadeTo.Resources.MoreTextStrings.WarningMessage_015,
                            ModalDialog.MessageBoxButtons.OK, Properties.Resources.WarningMessage_000);
                    });
                    break;

                // Any other outcome, such as an upload value left in HowCompleted, calls
                // OnConfigSetterCompletion with Failed on this timer thread, then posts the
                // generic download warning.
                default:
                    OnConfigSetterCompletion(TalvoMex.CIEComms.CompletionType.Failed, "");
                    Dispatcher.BeginInvoke(() =>
                    {
                        ShowModalDialog(QuadeTo.Resources.MoreTextStrings.WarningMessage_012,
                            ModalDialog.MessageBoxButtons.OK, Properties.Resources.WarningMessage_000);
                    });
                    break;
            }
        }

        #region DialogOutcomes
        /// <summary>
        /// Starts reading device data from the panel into TargetConfiguration behind a single-bar
        /// progress handler; with null comms nothing starts. The flags choose whether status and
        /// zones are read, and completion arrives in GetStatus_OnComplete. PktHandler,
        /// TheProgressBar and GetStatus are replaced on each call, so only the latest fetch's
        /// objects are held.
        /// </summary>
        public void FetchAllDisablementData(Configuration TargetConfiguration, TalvoMex.ICommsStream TheComms, bool WithStatus = false, bool WithZones = false)
        {
            if (TheComms != null)
            {
                PktHandler = new SingleBarProgressHandler(Properties.Resources.Fetching_Status_Caption, "", false, 0, null, null, true);

                TheProgressBar = new IProgressType();

                GetStatus = new TalvoMex.CIEComms.GetAllDeviceStatus(TheComms, TargetConfiguration, TheProgressBar,
                    Properties.Resources.Fetching_Status_Message, WithStatus, WithZones, true);
                PktHandler.ProgressHandler = GetStatus.Progress;

                GetStatus.OnComplete += GetStatus_OnComplete;
            }
        }
        /// <summary>
        /// Marks the progress bar finished with the completion code and calls UploadSuccess(true)
        /// only on Success. The view is refreshed on the window's thread for every outcome.
        /// </summary>
        private void GetStatus_OnComplete(TalvoMex.CIEComms.CompletionType Completion)
        {
            if (TheProgressBar != null)
            {
                TheProgressBar.ProgressComplete("", Completion);
                TheProgressBar.IsCompleted = true;
            }

            if (Completion == TalvoMex.CIEComms.CompletionType.Success)
                UploadSuccess(true);

            Dispatcher.BeginInvoke(new RefreshCurrentView(RefreshView), "");
        }
        /// <summary>
        /// Same as GetStatus_OnComplete without the success step: only the progress bar and the
        /// view are updated.
        /// </summary>
        private void GetStatus_StatusComplete(TalvoMex.CIEComms.CompletionType Completion)
        {
            if (TheProgressBar != null)
            {
                TheProgressBar.ProgressComplete("", Completion);
                TheProgressBar.IsCompleted = true;
            }

            Dispatcher.BeginInvoke(new RefreshCurrentView(RefreshView), "");
        }
        private void OnStatusCancel()
        {
        }
        private void OnStatusTimeout()
        {
        }
        /// <summary>
        /// Prepares both sides of the download check. A non-null read-back gets a name if it has
        /// none, the connected panel's version numbers, the written configuration's firmware level
        /// and a software package chosen by major version. Dictionaries are then built and handed
        /// to VerifyConfiguration after ONE_SECOND.
        /// </summary>
        public void VerifyConfigFromPanel_OnComplete(Configuration? VerifyConfig, bool IsValid)
        {
            bool WithZones = false;

            if (VerifyConfig != null)
            {
                // The name is the diff tool's upload label followed by the panel ident, or the
                // label alone when the ident is null.
                if (VerifyConfig.ConfigFilename == null)
                    VerifyConfig.ConfigFilename = Properties.Resources.DiffTool_Upload + VerifyConfig.GetCIEDevice().GetIdent()?.ToString();

                CaldaTia.CIE PanelDevice = VerifyConfig.GetCIEDevice();
                // The read-back holds no panel version: it gets the connected panel's, which the search read from it.
                CaldaTia.FirmwareLevelType Connected = TheProject.TheCommsStream.ConnectedPanelVersion;
                PanelDevice.PanelVersionNumbers = new CaldaTia.VersionValues { VersionMajor = Connected.Major_version, VersionMinor = Connected.Minor_version,
                    VersionHotFix = Connected.Revision, PanelType = Connected.Panel_type, FirmwareLevel = Connected };
                // Its firmware level is the written configuration's, which chose what the download sent.
                PanelDevice.SetFirmwareLevel(_ConfigToDownload.GetCIEDevice().FirmwareLevel);
                // Only the major version decides the package: 5 gives Pack3, 6 gives CIE, and
                // anything else stays NA. The inner switches hold only a default, so the minor
                // number changes nothing; a panel reporting 6.3 gets CIE.
                CaldaTia.SoftwarePackages SwPackage = CaldaTia.SoftwarePackages.NA;

                switch (PanelDevice.PanelVersionNumbers.VersionMajor)
                {
                    case 5:
                        switch (PanelDevice.PanelVersionNumbers.VersionMinor)
                        {
                            default: SwPackage = CaldaTia.SoftwarePackages.Pack3; break;
                        }
                        break;

                    case 6:
                        switch (PanelDevice.PanelVersionNumbers.VersionMinor)
                        {
                            default: SwPackage = CaldaTia.SoftwarePackages.CIE; break;
                        }
                        break;
                }
                // The enum is cast by its underlying number to Software_Package_State and set both
                // on what GetCIEDevice returns now and on PanelDevice, taken from the same call
                // earlier.
                VerifyConfig.GetCIEDevice().Software_Package = (CaldaTia.Software_Package_State)SwPackage;
                PanelDevice.Software_Package = (CaldaTia.Software_Package_State)SwPackage;
            }

            ConfigurationCompare Compare = new();
            CaldaTia.DeviceTypeSetting DownloadDeviceType = (CaldaTia.DeviceTypeSetting)_ConfigToDownload.GetCIEDevice().DeviceType.Value;
            // The expected side is always rebuilt from _ConfigToDownload. VerifyDict is rebuilt
            // only when a read-back configuration arrives; otherwise it keeps its previous value.
            // Its remote indicators' entries first take the current zone and device names, as the
            // read-back's do, on the window's thread (editors may be bound to them).
            Dispatcher.Invoke(new Action(_ConfigToDownload.AddRemoveRIMZonesAddresses));
            // WithZones is fixed false above, so neither dictionary includes zone data.
            DownloadDict = Compare.BuildInfoStructDictionary(DownloadDeviceType, _ConfigToDownload, WithZones);

            if (VerifyConfig != null)
            {
                // The read-back's remote indicator entries are updated only when it has any, and
                // on the calling thread, unlike the written configuration's.
                if (VerifyConfig.GetAllRIMDevices().Count > 0)
                    VerifyConfig.AddRemoveRIMZonesAddresses();

                CaldaTia.DeviceTypeSetting VerifyDeviceType = (CaldaTia.DeviceTypeSetting)VerifyConfig.GetCIEDevice().DeviceType.Value;
                VerifyDict = Compare.BuildInfoStructDictionary(VerifyDeviceType, VerifyConfig, WithZones);
            }

            // A new timer for each read-back; DeferVerifyTimer_Elapsed unhooks it after one tick,
            // so the comparison runs once.
            DeferVerifyTimer = new System.Timers.Timer(ONE_SECOND);
            DeferVerifyTimer.Elapsed += DeferVerifyTimer_Elapsed;
            DeferVerifyTimer.Start();
        }
        /// <summary>
        /// Stops and unhooks the one-shot timer, then posts the comparison to the window's thread.
        /// The lambda reads DownloadDict and VerifyDict when it runs, so it compares whatever those
        /// fields hold at that point.
        /// </summary>
        private void DeferVerifyTimer_Elapsed(object? sender, ElapsedEventArgs? e)
        {
            DeferVerifyTimer.Stop();
            DeferVerifyTimer.Elapsed -= DeferVerifyTimer_Elapsed;

            Dispatcher.BeginInvoke(() =>
            {
                VerifyConfiguration(DownloadDict, VerifyDict);
            });
        }
        #endregion
    }
}
