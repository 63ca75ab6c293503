/*
 * Shows a notification-style dialog with three progress bars (download, verify and activate) and
 * an optional inactivity timeout. Each bar is the ratio of a current count to a total. Callers on
 * other threads set the public properties, and these queue the actual work on the UI thread
 * through Dispatcher.BeginInvoke. When the timer is on, it counts down once per second, and each
 * accepted progress update restarts the count; reaching zero ends the dialog with Timeout. Cancel
 * and the header close button end it with Cancelled. Termination closes the notification through
 * the Configuration and raises OnProgressCompletion once.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuadeTo.Properties;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAProgressBarTriple.xaml
    /// </summary>
    public partial class TELLERAProgressBarTriple : UserControl
    {
        /// <summary>
        /// Opens and closes the notification that hosts this control.
        /// </summary>
        readonly Configuration TheConfiguration;
        /// <summary>
        /// Null when use_timer is false, and again after Dispose, Close, Terminate or Finished has
        /// released it; every access checks for null.
        /// </summary>
        Timer TimeoutTimer;
        readonly int TimeoutTime;
        /// <summary>
        /// Seconds left before timeout, reloaded from TimeoutTime / 1000; for example, 30000 ms
        /// gives 30 one-second ticks.
        /// </summary>
        int TimeoutCounter;
        readonly bool usetimer;
        private int _StartDownloadCount;
        private int _TotalPacketsToSend;
        private int _NumberOfPacketsSent;
        /// <summary>
        /// Treated as a percentage already done by SetMaximumPacketsToReceive; the same applies to
        /// _StartActivateCount in SetMaximumActivation.
        /// </summary>
        private int _StartVerifyCount;
        private int _TotalPacketsToVerify;
        private int _NumberOfPacketsVerified;
        private int _StartActivateCount;
        private int _TotalActivationCount;
        private int _ActivationCount;
        /// <summary>
        /// Set only after completion has been raised, so Terminate raises OnProgressCompletion at
        /// most once.
        /// </summary>
        private bool _IsTerminated;
        private readonly string _additional_text = "";
        private readonly Brush _BackgroundColour = Brushes.Transparent;

        public delegate void ProgressCompletionDelegate(TalvoMex.CIEComms.CompletionType CompletionType, string additional_text);
        /// <summary>
        /// Kept so that RequestTerminate can detach this callback before terminating.
        /// </summary>
        readonly ProgressCompletionDelegate OnCompletion;
        public event ProgressCompletionDelegate OnProgressCompletion;
        public event Configuration.NotificationClosedDelegate OnProgressClosed;
        private string _NotificationText;

        public bool IsTerminated
        {
            get { return _IsTerminated; }
        }

        public Brush BackgroundColour
        {
            get
            {
                return _BackgroundColour;
            }
        }

        /// <summary>
        /// Splits Message on '|' into lines, joins them with newlines, and grows TextArea,
        /// DialogGrid and VB1 by each line's measured height from bases of 5, 220 and 220. For
        /// example, two lines each 19 px tall give a TextArea of 43 and a grid of 258.
        /// </summary>
        public TELLERAProgressBarTriple(Configuration TargetConfiguration, string Header, bool use_timer, int timeout, ProgressCompletionDelegate oncompletion,
            string Message)
        {
            InitializeComponent();
            OnCompletion = oncompletion;
            //add carriage returns to message based on '|'

            string[] input = Message.Split('|');
            // Set before the loop because MeasureString reads TextArea.FontSize.
            TextArea.FontSize = 14;
            TextArea.Height = 5;
            DialogGrid.Height = 220;
            VB1.Height = 220;

            for (int i = 0; i < input.Count(); i++)
            {
                Size stringSize = MeasureString(input[i]);
                TextArea.Height += stringSize.Height;
                DialogGrid.Height += stringSize.Height;
                VB1.Height += stringSize.Height;
                if (i > 0)
                {
                    TextArea.Text += Environment.NewLine;
                }
                TextArea.Text += input[i];
            }

            usetimer = use_timer;
            TimeoutTime = timeout;
            TimeoutCounter = TimeoutTime / 1000;
            if (OnCompletion != null)
            {
                // The caller's callback becomes one subscriber of the public event, which others
                // may also join.
                OnProgressCompletion += OnCompletion;
            }

            if (usetimer)
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the timeout path
                // runs off the UI thread.
                TimeoutTimer = new Timer
                {
                    Interval = 1000
                };
                TimeoutTimer.Elapsed += TimeoutTimer_Elapsed;
                TimeoutTimer.Start();
            }

            HeaderBar.TheTitle = Header;
            // Close stays disabled until a progress value above 1 arrives in one of the step
            // delegates.
            HeaderBar.CloseEnable(false);
            HeaderBar.OnClose += HeaderBar_OnClose;

            // The totals are set before the zero counts because the step delegates divide by them
            // and reject values above them; 250 is only the starting total until the Steps
            // properties change it.
            SetMaximumPacketsToSend(250);
            SetMaximumPacketsToReceive(250);
	            SetMaximumActivation(250);
            SetStartDownloadCount(0);
            SetStartVerifyCount(0);
            SetStartActivateCount(0);
            TheDownloadStepDel(0);
            TheVerifyStepDel(0);
            TheActivateStepDel(0);
            CancelButton.Content = QuadeTo.Properties.Resources.CancelButton_Text;
            TheConfiguration = TargetConfiguration;
            TheConfiguration.RequestOpenNotification(this, null, false);
            System.Threading.Thread.SpinWait(1500);   // wait for notification to appear
        }

        /// <summary>
        /// Releases the timer only; the notification stays open. Nulling the field makes the same
        /// block in Close, Terminate and Finished skip.
        /// </summary>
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

        /// <summary>
        /// Asks the configuration to open this control's notification again.
        /// </summary>
        public void Show()
        {
            TheConfiguration.RequestOpenNotification(this, null, false);
            System.Threading.Thread.SpinWait(1500);   // wait for notification to appear
        }

        private void HeaderBar_OnClose()
        {
            Terminate(TalvoMex.CIEComms.CompletionType.Cancelled);
        }

        /// <summary>
        /// Stops the timer while handling a tick and restarts it only if time remains. For example,
        /// 3000 ms gives a counter of 3, so the third tick without progress terminates with
        /// Timeout.
        /// </summary>
        private void TimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
            }
            if (--TimeoutCounter == 0)
            {
                Terminate(TalvoMex.CIEComms.CompletionType.Timeout);
            }
            else
            {
                if (TimeoutTimer != null)
                {
                    TimeoutTimer.Start();
                }
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            //stop whatever thread(s) are running, with cancelled status.
            Terminate(TalvoMex.CIEComms.CompletionType.Cancelled);
        }

        /// <summary>
        /// Stops the timer, asks the configuration to close the notification, then raises
        /// OnProgressClosed. It does not raise the completion event.
        /// </summary>
        public void Close()
        {
            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
                TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }
            TheConfiguration.RequestCloseNotification(null);
            System.Threading.Thread.SpinWait(1500);       // wait till notification is done closing
            OnProgressClosed?.Invoke(_additional_text);
        }

        /// <summary>
        /// Detaches the constructor's callback first, so the requesting caller gets no completion
        /// call while other subscribers still do.
        /// </summary>
        public void RequestTerminate(TalvoMex.CIEComms.CompletionType CompletionType)
        {
            if (OnCompletion != null)
            {
                OnProgressCompletion -= OnCompletion;
            }
            Terminate(CompletionType);
        }

        /// <summary>
        /// Close runs on every call, before the terminated check; only the completion event is
        /// guarded.
        /// </summary>
        private void Terminate(TalvoMex.CIEComms.CompletionType CompletionType)
        {
            Close();
            if (_IsTerminated)      // don't do if already terminated!
            {
                return;
            }
            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
                TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }
            // The flag is set only after handlers return, with an empty additional text.
            OnProgressCompletion?.Invoke(CompletionType, "");
            _IsTerminated = true;
        }

        /// <summary>
        /// The normal end: it closes the notification without raising completion or setting
        /// IsTerminated.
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
            _StartDownloadCount = val;
        }

        private void SetStartVerifyCount(int val)
        {
            _StartVerifyCount = val;
        }

        private void SetStartActivateCount(int val)
        {
            _StartActivateCount = val;
        }

        private void SetMaximumPacketsToSend(int val)
        {
            _TotalPacketsToSend = val;
            // For example, 50 sent of 250 with a 400 px border gives 80 px and a 20 % label; P0
            // formatting follows the current culture.
            ProgressbarDownload.Width = (((double)_NumberOfPacketsSent / (double)_TotalPacketsToSend) * ProgressbarDownloadBorder.Width);
            PercentDownload.Text = ((double)_NumberOfPacketsSent / (double)_TotalPacketsToSend).ToString("P0");
        }

        private void SetMaximumPacketsToReceive(int val)
        {
            _TotalPacketsToVerify = val;
            // The start count is a percentage already done, and the remaining (100 - start)
            // percent is spread over the total. For example, start 20, total 250 and 125 verified
            // give 80/250*125+20 = 60 percent of the border width.
            ProgressbarVerify.Width = ((((((double)(100 - _StartVerifyCount) / (double)_TotalPacketsToVerify) * (double)_NumberOfPacketsVerified) + _StartVerifyCount)) * ProgressbarVerifyBorder.Width / 100.0);
        }

        private void SetMaximumActivation(int val)
        {
            _TotalActivationCount = val;
            ProgressbarActivate.Width = ((((((double)(100 - _StartActivateCount) / (double)_TotalActivationCount) * (double)_ActivationCount) + _StartActivateCount)) * ProgressbarActivateBorder.Width / 100.0);
        }

        /// <summary>
        /// The setter only queues the update, so the getter may return the previous value until the
        /// dispatcher has run it.
        /// </summary>
        public int CurrentStepDownload
        {
            get { return _NumberOfPacketsSent; }
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(TheDownloadStepDel), value);
            }
        }

        public int CurrentStepVerify
        {
            get { return _NumberOfPacketsVerified; }
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(TheVerifyStepDel), value);
            }
        }

        public int CurrentStepActivate
        {
            get { return _ActivationCount; }
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(TheActivateStepDel), value);
            }
        }

        /// <summary>
        /// Values above the total are ignored for the bar and the label, but a value above 1 still
        /// enables Cancel and Close. An accepted value also restarts the timeout countdown.
        /// </summary>
        private void TheDownloadStepDel(int val)
        {
            if (val <= _TotalPacketsToSend)
            {
                _NumberOfPacketsSent = val;
                ProgressbarDownload.Width = (((double)_NumberOfPacketsSent / (double)_TotalPacketsToSend) * ProgressbarDownloadBorder.Width);
                PercentDownload.Text = ((double)_NumberOfPacketsSent / (double)_TotalPacketsToSend).ToString("P0");
                if (usetimer)
                {
                    TimeoutCounter = TimeoutTime / 1000;
                }
            }
            if (val > 1)
            {
                CancelButton.IsEnabled = true;
                HeaderBar.CloseEnable(true);
            }
        }

        /// <summary>
        /// Works the same way as TheDownloadStepDel, for the verify bar and label against
        /// _TotalPacketsToVerify.
        /// </summary>
        private void TheVerifyStepDel(int val)
        {
            if (val <= _TotalPacketsToVerify)
            {
                _NumberOfPacketsVerified = val;
                ProgressbarVerify.Width = (((double)_NumberOfPacketsVerified / (double)_TotalPacketsToVerify) * ProgressbarVerifyBorder.Width);
                PercentVerify.Text = ((double)_NumberOfPacketsVerified / (double)_TotalPacketsToVerify).ToString("P0");
                if (usetimer)
                {
                    TimeoutCounter = TimeoutTime / 1000;
                }
            }
            if (val > 1)
            {
                CancelButton.IsEnabled = true;
                HeaderBar.CloseEnable(true);
            }

        }

        /// <summary>
        /// Works the same way as TheDownloadStepDel, for the activate bar and label against
        /// _TotalActivationCount.
        /// </summary>
        private void TheActivateStepDel(int val)
        {
            if (val <= _TotalActivationCount)
            {
                _ActivationCount = val;
                ProgressbarActivate.Width = (((double)_ActivationCount / (double)_TotalActivationCount) * ProgressbarActivateBorder.Width);
                PercentActivate.Text = ((double)_ActivationCount / (double)_TotalActivationCount).ToString("P0");
                if (usetimer)
                {
                    TimeoutCounter = TimeoutTime / 1000;
                }
            }
            if (val > 1)
            {
                CancelButton.IsEnabled = true;
                HeaderBar.CloseEnable(true);
            }

        }

        /// <summary>
        /// All these setters queue work on the dispatcher at the same priority, so it runs in call
        /// order. Setting VerifyStartCount before StepsVerify lets the width recomputation see the
        /// new start.
        /// </summary>
        public int DownloadStartCount
        {
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(SetStartDownloadCount), value);
            }
        }

        public int StepsDownload
        {
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(SetMaximumPacketsToSend), value);
            }
        }

        public int VerifyStartCount
        {
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(SetStartVerifyCount), value);
            }
        }

        public int StepsVerify
        {
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(SetMaximumPacketsToReceive), value);
            }
        }

        public int StepsActivate
        {
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(SetMaximumActivation), value);
            }
        }

        public int ActivateStartCount
        {
            set
            {
                Dispatcher.BeginInvoke(new ValueDelegate(SetStartActivateCount), value);
            }
        }

        /// <summary>
        /// Joins the '|' pieces with no separator, unlike the constructor, and does not resize the
        /// dialog. A null text leaves the area empty.
        /// </summary>
        private void SetNotificationText()
        {
            TextArea.Text = "";
            if (_NotificationText != null)
            {
                string[] input = _NotificationText.Split('|');

                for (int i = 0; i < input.Count(); i++)
                {
                    TextArea.Text += input[i];
                }
            }
        }

        private delegate void DisposeDelegate();

        private delegate void ValueDelegate(int val);

        public string NotificationText
        {
            set
            {
                // Stored at once, but shown only when the queued SetNotificationText runs.
                _NotificationText = value;
                Dispatcher.BeginInvoke(new DisposeDelegate(SetNotificationText));
            }
        }

        /// <summary>
        /// Lays out the text with TextArea's font, alignment and width so that long lines wrap and
        /// add height. It passes 1.25 as pixels-per-dip and rounds both sizes up, so 100.2 becomes
        /// 101.
        /// </summary>
        private Size MeasureString(string candidate)
        {
            var formattedText = new FormattedText(
                candidate,
                CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(TextArea.FontFamily, TextArea.FontStyle, TextArea.FontWeight, TextArea.FontStretch),
                TextArea.FontSize,
                Brushes.Black,
                1.25)
            {
                TextAlignment = TextArea.TextAlignment,
                Trimming = TextTrimming.None,
                MaxTextWidth = TextArea.Width
            };

            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }
    }
}
