/*
 * Shows a WPF progress dialog with a bar and a percentage driven by start, current and maximum
 * step counts, and reports how it ended through a completion event. Its height grows to fit a
 * '|'-separated message. The public setters CurrentStep, StartSteps, MaximumSteps and
 * NotificationText queue their work on the main form's dispatcher, so the UI changes happen on
 * that thread in the order they were queued. An optional once-per-second timer counts down the
 * timeout in seconds, and each accepted step resets it. Cancel, header close and timeout all go
 * through Terminate, which closes the dialog, releases the timer and fires the completion event;
 * Finished reports Success on its own path.
 */
using static TalvoMex.CIEComms;
using System;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static QuadeTo.Configuration;

namespace QuadeTo
{
    public partial class TELLERAProgressBarNew : UserControl
    {
        private readonly Configuration TheConfiguration;
        private Timer TimeoutTimer;
        private readonly int TimeoutTime;
        /// <summary>
        /// Seconds left before a timeout, counted down by the timer; a timeout of 30000 gives 30,
        /// and integer division makes 1500 give 1.
        /// </summary>
        private int TimeoutCounter;
        private readonly bool usetimer;
        private double _TheWidth = 0;
        public double TheWidth
        {
            get
            {
                return _TheWidth;
            }
            set
            {
                _TheWidth = value;
                Progressbar.Width = _TheWidth;
                Progressbar.InvalidateVisual();
            }
        }

        private string _TheText = "";
        public string TheText
        {
            get
            {
                return _TheText;
            }
            set
            {
                _TheText = value;
                PercentDone.Text = _TheText;
                PercentDone.InvalidateVisual();
            }
        }

        private readonly Brush _BackgroundColour = Brushes.Transparent;
        public Brush BackgroundColour
        {
            get
            {
                return _BackgroundColour;
            }
        }
        /// <summary>
        /// The header's close button starts disabled, and the dialog is opened through the
        /// configuration only when isvisible is true.
        /// </summary>
        public TELLERAProgressBarNew(Configuration TargetConfiguration, String Header, Boolean use_timer, int timeout, ProgressCompletionDelegate oncompletion, string Message, bool isvisible, Form1.OpenDialogDoneDelegate OnOpen = null)
        {
            InitializeComponent();

            OnCompletion = oncompletion;
            this.TheConfiguration = TargetConfiguration;

            // The setter only queues SetNotificationText on the dispatcher, so the text is filled
            // in later, while the heights below are computed right away.
            NotificationText = Message;
            string[] splitted = Message.Split('|');

            TextArea.FontSize = 14;

            // Heights reset to base values (5 for the text, 125 for grid and view box) and grow by
            // each segment's measured height; two segments of 19 each give a text height of 43 and
            // a grid height of 163.
            TextArea.Height = 5;
            DialogGrid.Height = 125;
            VB1.Height = 125;
            for (int count = 0; count < splitted.Count(); count++)
            {
                Size labelsize = MeasureString(splitted[count]);

                TextArea.Height += labelsize.Height;
                DialogGrid.Height += labelsize.Height;
                VB1.Height += labelsize.Height;
            }

            usetimer = use_timer;
            TimeoutTime = timeout;
            TimeoutCounter = TimeoutTime / 1000;

            if (OnCompletion != null)
            {
                // The caller's delegate joins the event here; Finished and RequestTerminate remove
                // it again.
                OnProgressCompletion += OnCompletion;
            }

            if (usetimer)
            {
                // System.Timers.Timer raises Elapsed on a thread-pool thread, so the countdown and
                // a timeout Terminate run off the UI thread.
                TimeoutTimer = new Timer();
                TimeoutTimer.Interval = 1000;
                TimeoutTimer.Elapsed += new ElapsedEventHandler(TimeoutTimer_Elapsed);
                TimeoutTimer.Start();
            }

            HeaderBar.TheTitle = Header;
            HeaderBar.CloseEnable(false);
            HeaderBar.OnClose += new UIComponents.WPF.TELLERA_UI_HeaderBar.CloseDialogDelegate(HeaderBar_OnClose);

            // These are called directly rather than queued, so the bar starts at zero width with a
            // 0 % label out of 100 steps.
            SetMaximum(100);
            TheStepDel(0);

            CancelButton.Content = Properties.Resources.CancelButton_Text;

            if (isvisible == true)
            {
                TargetConfiguration.RequestOpenNotification(this, OnOpen, false);
            }
        }

        /// <summary>
        /// Stops and detaches the tick handler but keeps the timer object, which Terminate or
        /// Finished still disposes later through their null checks.
        /// </summary>
        public void RemoveTimeout()
        {
            TimeoutTimer.Stop();
            TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
        }

        public void StopTimeout()
        {
            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
            }
        }

        private void HeaderBar_OnClose()
        {
            Terminate(CompletionType.Cancelled);
        }

        /// <summary>
        /// The timer is stopped while a tick is handled so ticks cannot overlap. The counter is
        /// decremented before the test, so a counter of 30 times out on the thirtieth tick;
        /// otherwise the timer restarts.
        /// </summary>
        private void TimeoutTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            TimeoutTimer.Stop();
            if (--TimeoutCounter == 0)
            {
                Terminate(CompletionType.Timeout);
            }
            else
            {
                TimeoutTimer.Start();
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Terminate(CompletionType.Cancelled);
        }

        public void Close()
        {
            TheConfiguration.RequestCloseNotification(null);
        }
        /// <summary>
        /// IsTerminated is set only after the handlers run, so the early return blocks later calls,
        /// not ones made from inside a handler.
        /// </summary>
        private void Terminate(CompletionType CompletionType)
        {
            //This subroutine terminates with the given completion type except when it has already terminated
            if (IsTerminated)
            {
                return;
            }

            Close();

            if (TimeoutTimer != null)
            {
                TimeoutTimer.Stop();
                TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                TimeoutTimer.Dispose();
                TimeoutTimer = null;
            }

            // Clears the step counts and the stored text so a later queued update starts from
            // zero.
            _TotalNumberOfPackets = 0;
            _CurrentNumberOfPackets = 0;
            _NotificationText = "";

            OnProgressCompletion?.Invoke(CompletionType);
            IsTerminated = true;
        }

        /// <summary>
        /// Does not check or set IsTerminated. The caller's delegate is removed only after the
        /// Success call, so a later Terminate skips it but still reaches any other subscribers.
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
            OnProgressCompletion?.Invoke(CompletionType.Success);

            if (OnCompletion != null)
            {
                OnProgressCompletion -= OnCompletion;
            }
        }

        /// <summary>
        /// Removes the caller's own delegate first, so the requester is not called back about a
        /// termination it asked for; other subscribers are still called.
        /// </summary>
        public void RequestTerminate(CompletionType CompletionType)
        {
            if (OnCompletion != null)
            {
                OnProgressCompletion -= OnCompletion;
            }

            Terminate(CompletionType);
        }

        private void SetStartCount(Int32 val)
        {
            _StartPacketCount = val;
        }

        private void SetMaximum(Int32 val)
        {
            _TotalNumberOfPackets = val;
            // The bar spans from the start percentage to 100 % of the border. With start 20, total
            // 50, current 25 and a border width of 200: (80/50*25+20)=60, times 200/100 gives 120.
            // The label uses current/total only, so it shows 50 %.
            TheWidth = (((double)(100 - _StartPacketCount) / (double)_TotalNumberOfPackets) * _CurrentNumberOfPackets + (double)_StartPacketCount) * ProgressbarBorder.Width / 100;
            TheText = ((double)_CurrentNumberOfPackets / (double)_TotalNumberOfPackets).ToString("P0");
        }

        private delegate void ValueDelegate(Int32 val);

        /// <summary>
        /// The getter reads the field directly, but the setter is queued, so reading right after a
        /// set can still return the old value.
        /// </summary>
        public int CurrentStep
        {
            get
            {
                return _CurrentNumberOfPackets;
            }
            set
            {
                Form1.TheForm1.Dispatcher.BeginInvoke(new ValueDelegate(TheStepDel), value);
            }
        }

        private void TheStepDel(Int32 val)
        {
            // Steps above the maximum leave the bar, the label and the countdown unchanged.
            if (val <= _TotalNumberOfPackets)
            {
                _CurrentNumberOfPackets = val;
                TheWidth = (((double)(100 - _StartPacketCount) / (double)_TotalNumberOfPackets) * _CurrentNumberOfPackets + (double)_StartPacketCount) * ProgressbarBorder.Width / 100;
                TheText = ((double)_CurrentNumberOfPackets / (double)_TotalNumberOfPackets).ToString("P0");
                if (usetimer)
                {
                    // Any accepted progress restarts the timeout countdown from the full number of
                    // seconds.
                    TimeoutCounter = TimeoutTime / 1000;
                }
            }

            // This runs even for steps above the maximum, so Cancel turns on once any step greater
            // than 1 is reported.
            if (val > 1)
            {
                CancelButton.IsEnabled = true;
            }
        }

        /// <summary>
        /// SetStartCount only stores the value, so the bar reflects a new start only on the next
        /// maximum or step update.
        /// </summary>
        public Int32 StartSteps
        {
            set
            {
                Form1.TheForm1.Dispatcher.BeginInvoke(new ValueDelegate(SetStartCount), value);
            }
        }

        public Int32 MaximumSteps
        {
            set
            {
                Form1.TheForm1.Dispatcher.BeginInvoke(new ValueDelegate(SetMaximum), value);
            }
        }

        /// <summary>
        /// Repeats the constructor's height sizing, then puts the segments into the text joined
        /// with no separator, so the '|' marks only count toward the height.
        /// </summary>
        private void SetNotificationText()
        {
            var splitter = new char[] { '|' };
            TextArea.Text = "";

            string[] splitted = _NotificationText.Split(splitter);

            TextArea.FontSize = 14;

            TextArea.Height = 5;
            DialogGrid.Height = 125;
            VB1.Height = 125;
            for (int count = 0; count < splitted.Count(); count++)
            {
                Size labelsize = MeasureString(splitted[count]);

                TextArea.Height += labelsize.Height;
                DialogGrid.Height += labelsize.Height;
                VB1.Height += labelsize.Height;
            }

            if (_NotificationText != null && _NotificationText != "")
            {
                for (int count = 0; count < splitted.Count(); count++)
                {
                    TextArea.Text += splitted[count];
                }
            }
        }

        private delegate void DisposeDelegate();

        private string _NotificationText;
        public string NotificationText
        {
            set
            {
                _NotificationText = value;
                Form1.TheForm1.Dispatcher.BeginInvoke(new DisposeDelegate(SetNotificationText));
            }
        }

        /// <summary>
        /// MaxTextWidth makes long segments wrap at the text area's width, so a wrapped segment
        /// adds several lines of height. The size is rounded up to whole units at a fixed 1.25
        /// pixels per DIP.
        /// </summary>
        private Size MeasureString(string candidate)
        {
            var formattedText = new FormattedText(candidate, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
               new Typeface(TextArea.FontFamily, TextArea.FontStyle, TextArea.FontWeight, TextArea.FontStretch),
               TextArea.FontSize, Brushes.Black, 1.25)
            {
                TextAlignment = TextArea.TextAlignment,
                Trimming = TextTrimming.None,
                MaxTextWidth = TextArea.Width
            };

            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }

        private Int32 _StartPacketCount = 0;
        private Int32 _TotalNumberOfPackets = 0;
        private Int32 _CurrentNumberOfPackets = 0;

        public ProgressCompletionDelegate OnCompletion;
        public delegate void ProgressCancelDelegate();
        public delegate void ProgressCompletionDelegate(CompletionType CompletionType);
        public event ProgressCompletionDelegate OnProgressCompletion;
        /// <summary>
        /// Set once Terminate has run, so later cancel, close or timeout events do nothing.
        /// </summary>
        private Boolean IsTerminated = false;
    }
}
