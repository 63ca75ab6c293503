/*
 * Shows a modal-style progress notification with two bars, one for download and one for verify,
 * plus an optional inactivity timeout and a cancel path. The constructor sizes the text area from
 * a '|'-separated message, opens the notification through the configuration, and optionally starts
 * a one-second countdown timer. Callers on other threads push progress through the setter-only
 * properties. These queue the private step and limit methods onto the dispatcher, and those
 * methods redraw the bars and reset the countdown. Cancel, close, or timeout all go through
 * Terminate, which raises OnProgressCompletion at most once. Finished closes the notification
 * without raising it.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Timers;
using QuadeTo.Properties;
using QuadeTo.UIComponents.WPF;
using static TalvoMex.CIEComms;
using Brushes = System.Windows.Media.Brushes;
using Timer = System.Timers.Timer;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for UserControlProgressBarDual.xaml
    /// </summary>
    public partial class TELLERAProgressBarDual
    {
        private readonly Configuration TheConfiguration;

        private Timer TimeoutTimer;

        private readonly string additional_text = "";
        private readonly int TimeoutTime;
        /// <summary>
        /// Seconds left before a timeout. It is reset to TimeoutTime / 1000 on every accepted
        /// progress step, so it measures inactivity rather than total time.
        /// </summary>
        private int TimeoutCounter;
        private readonly bool usetimer;

        private int _StartDownloadCount;
        private int _TotalPacketsToSend;
        private int _NumberOfPacketsSent;

        private int _StartVerifyCount;
        private int _TotalPacketsToVerify;
        private int _NumberOfPacketsVerified;
        private bool _IsTerminated;
        public event ProgressCompletionDelegate OnProgressCompletion;
        private readonly ProgressCompletionDelegate OnCompletion;
        public event Configuration.NotificationClosedDelegate OnProgressClosed;
        public delegate void ProgressCompletionDelegate(CompletionType CompletionType, string additional_text);

        public bool IsTerminated { get => _IsTerminated; }

        public Brush BackgroundColour => _BackgroundColour;

        private readonly Brush _BackgroundColour = Brushes.Transparent;
        private string _NotificationText;

        public TELLERAProgressBarDual(Configuration TargetConfiguration, string Header, bool use_timer, int timeout, ProgressCompletionDelegate oncompletion, string Message)
        {
            InitializeComponent();

            OnCompletion = oncompletion;

            // Each '|'-separated part goes on its own line. Its measured height is added to the
            // text area's 5 and the dialog's 175 base heights so the window grows to fit.
            var parts = Message.Split('|');
            TextArea.FontSize = 14D;
            TextArea.Height = 5D;
            DialogGrid.Height = 175D;
            VB1.Height = 175D;

            for (int i = 0; i < parts.Count(); i++)
            {
                var sz = MeasureString(parts[i]);
                TextArea.Height += sz.Height;
                DialogGrid.Height += sz.Height;
                VB1.Height += sz.Height;
                if (i > 0) TextArea.Text += Environment.NewLine;
                TextArea.Text += parts[i];
            }

            usetimer = use_timer;
            TimeoutTime = timeout;
            // For example, a timeout of 30000 gives 30 one-second ticks before
            // TimeoutTimer_Elapsed terminates with Timeout.
            TimeoutCounter = TimeoutTime / 1000;
            // The caller's callback is held separately so that RequestTerminate can unsubscribe
            // exactly that handler.
            if (OnCompletion != null) OnProgressCompletion += OnCompletion;

            if (usetimer)
            {
                TimeoutTimer = new Timer { Interval = 1000D };
                TimeoutTimer.Elapsed += TimeoutTimer_Elapsed;
                TimeoutTimer.Start();
            }

            HeaderBar.TheTitle = Header;
            // Cancel and close stay disabled until a step greater than 1 arrives in one of the
            // step methods.
            HeaderBar.CloseEnable(false);
            HeaderBar.OnClose += HeaderBar_OnClose;

            SetMaximumDownload(100);
            SetMaximumVerify(100);
            SetStartDownloadCount(0);
            SetStartVerifyCount(0);
            TheDownloadStepDel(0);
            TheVerifyStepDel(0);

            CancelButton.Content = Properties.Resources.CancelButton_Text;
            TheConfiguration = TargetConfiguration;
            TheConfiguration.RequestOpenNotification(this, null, false);
            // SpinWait counts spin iterations, not milliseconds.
            Thread.SpinWait(1500);
        }

        public void Dispose()
        {
            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
                TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }
        }

        private void HeaderBar_OnClose()
        {
            Terminate(CompletionType.Cancelled);
        }

        /// <summary>
        /// The timer is stopped while the counter is decremented and only restarted if the count
        /// has not reached zero, so a terminated dialog gets no further ticks.
        /// </summary>
        private void TimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (TimeoutTimer != null) TimeoutTimer.Stop();
            if (--TimeoutCounter == 0) Terminate(CompletionType.Timeout);
            else if (TimeoutTimer != null) TimeoutTimer.Start();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Terminate(CompletionType.Cancelled);
        }

        public void Close()
        {
            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
                TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }

            // OnProgressClosed receives additional_text, which is initialised to an empty string
            // and never assigned afterwards.
            TheConfiguration.RequestCloseNotification(null);
            Thread.SpinWait(1500);
            if(OnProgressClosed != null) OnProgressClosed(additional_text);
        }


        /// <summary>
        /// Removes the constructor-supplied callback first, so a termination the caller asks for
        /// does not call that callback back. Other subscribers are still notified.
        /// </summary>
        public void RequestTerminate(CompletionType CompletionType)
        {
            if (OnCompletion != null) OnProgressCompletion -= OnCompletion;
            Terminate(CompletionType);
        }

        private void Terminate(CompletionType CompletionType)
        {
            // Close runs on every call, even a repeated one. The _IsTerminated check below only
            // keeps the completion event from firing twice.
            Close();

            if (_IsTerminated) return;

            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
                TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }

            OnProgressCompletion?.Invoke(CompletionType, "");
            _IsTerminated = true;
        }

        /// <summary>
        /// Closes without raising OnProgressCompletion and without setting IsTerminated.
        /// </summary>
        public void Finished()
        {
            Close();

            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
                TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }
        }



        private void SetStartDownloadCount(int val)
        {
            // Only stores the offset. The bar width picks it up on the next step or maximum
            // change.
            _StartDownloadCount = val;
        }

        private void SetStartVerifyCount(int val)
        {
            _StartVerifyCount = val;
        }

        private void SetMaximumDownload(int val)
        {
            _TotalPacketsToSend = val;
            // The bar starts at the start-count percentage and covers the rest in proportion to
            // packets sent. With start 20, total 100, and 50 sent, it fills (80/100*50+20) = 60%
            // of the border width.
            ProgressbarDownload.Width = ((double)(100 - _StartDownloadCount) / _TotalPacketsToSend * _NumberOfPacketsSent + _StartDownloadCount) * ProgressbarDownloadBorder.Width / 100D;
        }

        private void SetMaximumVerify(int val)
        {
            _TotalPacketsToVerify = val;
            // Also scales against the download border's width, so both bars share one full-width
            // reference.
            ProgressbarVerify.Width = ((double)(100 - _StartVerifyCount) / _TotalPacketsToVerify * _NumberOfPacketsVerified + _StartVerifyCount) * ProgressbarDownloadBorder.Width / 100D;
        }

        public int CurrentStepDownload
        {
            get => _NumberOfPacketsSent;
            // Queued on the dispatcher, so the getter can return the previous count until the
            // queued update runs.
            set => Dispatcher.BeginInvoke(new ValueDelegate(TheDownloadStepDel), new object[] { value });
        }

        public int CurrentStepVerify
        {
            get => _NumberOfPacketsVerified;
            set => Dispatcher.BeginInvoke(new ValueDelegate(TheVerifyStepDel), new object[] { value });
        }

        private void TheDownloadStepDel(int val)
        {
            // A value above the current total is ignored for the bar, but it can still enable
            // cancel below.
            if (val <= _TotalPacketsToSend)
            {
                _NumberOfPacketsSent = val;
                ProgressbarDownload.Width = ((double)(100 - _StartDownloadCount) / _TotalPacketsToSend * _NumberOfPacketsSent + _StartDownloadCount) * ProgressbarDownloadBorder.Width / 100D;
                // Unlike the bar width, the percentage ignores the start offset. 50 of 100 shows
                // as 50% with no decimals, in a culture-dependent format.
                PercentDownload.Text = ((double)_NumberOfPacketsSent / _TotalPacketsToSend).ToString("P0");
                if(usetimer) TimeoutCounter = TimeoutTime / 1000;
            }
            if (val > 1)
            {
                CancelButton.IsEnabled = true;
                HeaderBar.CloseEnable(true);
            }
        }

        private void TheVerifyStepDel(int val)
        {
            if (val <= _TotalPacketsToVerify)
            {
                _NumberOfPacketsVerified = val;
                ProgressbarVerify.Width = ((double)(100 - _StartVerifyCount) / _TotalPacketsToVerify * _NumberOfPacketsVerified + _StartVerifyCount) * ProgressbarDownloadBorder.Width / 100D;
                PercentVerify.Text = ((double)_NumberOfPacketsVerified / _TotalPacketsToVerify).ToString("P0");
                if(usetimer) TimeoutCounter = TimeoutTime / 1000;
            }
            if (val > 1)
            {
                CancelButton.IsEnabled = true;
                HeaderBar.CloseEnable(true);
            }
        }

        public int DownloadStartCount
        {
            set => Dispatcher.BeginInvoke(new ValueDelegate(SetStartDownloadCount), new object[] { value });
        }

        public int VerifyStartCount
        {
            set => Dispatcher.BeginInvoke(new ValueDelegate(SetStartVerifyCount), new object[] { value });
        }

        public int StepsDownload { set => Dispatcher.BeginInvoke(new ValueDelegate(SetMaximumDownload), new object[] { value }); }
        public int StepsVerify { set => Dispatcher.BeginInvoke(new ValueDelegate(SetMaximumVerify), new object[] { value }); }

        private delegate void ValueDelegate(int val);

        private delegate void DisposeDelegate();

        private void SetNotificationText()
        {
            // Parts are joined with no separator here, and heights are not recalculated, unlike
            // the constructor's line-per-part layout.
            TextArea.Text = "";
            if (_NotificationText != null)
            {
                var parts = _NotificationText.Split('|');
                for (int i = 0; i < parts.Count(); i++)
                {
                    TextArea.Text += parts[i];
                }
            }
        }

        public string NotificationText { set { _NotificationText = value; Dispatcher.BeginInvoke(new DisposeDelegate(SetNotificationText)); } }

        private Size MeasureString(string candidate)
        {
            // Wraps at the text area's width with a pixels-per-dip value of 1.25, then rounds both
            // dimensions up so the summed heights do not clip the last line.
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(TextArea.FontFamily, TextArea.FontStyle, TextArea.FontWeight, TextArea.FontStretch),
                TextArea.FontSize,
                Brushes.Black,
                1.25D)
            {
                TextAlignment = TextArea.TextAlignment,
                Trimming = TextTrimming.None,
                MaxTextWidth = TextArea.Width
            };

            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }
    }
}
