/*
 * A log window for a comms stream. Text given to OutText is split into lines, stamped, and put on
 * two concurrent queues: one for the screen and one for a log file shared by all windows. A 250 ms
 * System.Timers timer starts a background worker for each non-empty queue whose worker is idle.
 * The screen worker keeps up to MaximumLines lines and rewrites the whole text box through Invoke;
 * the file worker writes and flushes each line. Closing the window stops the timer, closes the
 * shared file if this was the last window open, and raises OnClose.
 */
using TalvoMex;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using SELTETIA;
using System.Threading;
using System.Timers;
using Timer = System.Timers.Timer;
using CaldaTia;
using WpfToolTip = System.Windows.Controls.ToolTip;
using System.Collections.Generic;
using Button = System.Windows.Controls.Button;
using System.Linq;
using Panel = System.Windows.Controls.Panel;
using System.Drawing.Drawing2D;
using System.Windows.Controls;
using UserControl = System.Windows.Controls.UserControl;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using Label = System.Windows.Controls.Label;
using static QuadeTo.DeviceFilterConstructor;

namespace QuadeTo
{
    public partial class TempCommsDisplay: Form
    {
        /// <summary>
        /// Read when the window handle is created; OR-ing in the class style keeps every other base
        /// style bit.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                int cp_NOCLOSE_BUTTON = 0x200; //no close button
                CreateParams myCp = base.CreateParams;
                myCp.ClassStyle = myCp.ClassStyle | cp_NOCLOSE_BUTTON;
                return myCp;
            }
        }

        /// <summary>
        /// Static, so every window shares one log file: the first window opens it and the last
        /// window to close closes it for all.
        /// </summary>
        private static System.IO.TextWriter TheTextWriter = null;
        /// <summary>
        /// Changed only through Interlocked. Reaching zero in FormClosing is what closes the shared
        /// writer.
        /// </summary>
        private static int OpenWindowCount = 0;

        private readonly int MaximumLines;
        private const int MILLISECS_250 = 250;
        private readonly BackgroundWorker UpdateScreenWorker; 
        private readonly BackgroundWorker UpdateFileWorker;
        /// <summary>
        /// OutText puts every line on both queues; the two workers each empty their own.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentQueue<string> TextQueue;
        private readonly System.Collections.Concurrent.ConcurrentQueue<string> FileQueue;

        /// <summary>
        /// Read and written only in UpdateScreenWorker_DoWork; it holds the lines currently shown.
        /// </summary>
        private readonly List<string> DisplayTexts = new List<string>();

        public event FormClosingEventHandler OnClose;
        private readonly ICommsStream WhoCalledMe;

        public TempCommsDisplay(ICommsStream Owner)
        {
            InitializeComponent();
            WhoCalledMe = Owner;
            TextQueue = new System.Collections.Concurrent.ConcurrentQueue<string>();
            UpdateScreenWorker = new BackgroundWorker();
            UpdateScreenWorker.DoWork += UpdateScreenWorker_DoWork;
            UpdateScreenWorker.RunWorkerCompleted += UpdateScreenWorker_RunWorkerCompleted;

            FileQueue = new System.Collections.Concurrent.ConcurrentQueue<string>();
            UpdateFileWorker = new BackgroundWorker();
            UpdateFileWorker.DoWork += UpdateFileWorker_DoWork;
            UpdateFileWorker.RunWorkerCompleted += UpdateFileWorker_RunWorkerCompleted;

            MaximumLines = 1000;
            // The timer starts before the log file is opened, but the file worker checks for a
            // null writer and any queued lines stay queued until it runs.
            textBox2.ScrollBars = ScrollBars.Vertical;

            UpdateTimer = new System.Timers.Timer();
            UpdateTimer.Elapsed += UpdateTimer_Elapsed;
            UpdateTimer.Interval = MILLISECS_250;
            UpdateTimer.Start();

            // Only the first window opens the file; later windows reuse the same writer.
            if (TheTextWriter == null)
            {
                // The relative path resolves against the process's working directory. An existing
                // log is appended to, so sessions build up in one file.
                if (!System.IO.File.Exists("CommsLog.txt"))
                {
                    TheTextWriter = System.IO.File.CreateText("CommsLog.txt");
                }
                else
                {
                    TheTextWriter = System.IO.File.AppendText("CommsLog.txt");
                }
            }
            Interlocked.Increment(ref OpenWindowCount);
           
            // Each window queues its own session header, so the shared file gets one header per
            // window opened.
            FileQueue.Enqueue("");
            FileQueue.Enqueue("New Session Start");
            FileQueue.Enqueue("********************************* " + DateTime.Now.ToString() + " *********************************");
            FileQueue.Enqueue("");

            FormClosing += TempCommsDisplay_FormClosing;
        }

        private readonly System.Timers.Timer UpdateTimer;
        /// <summary>
        /// Runs on a thread-pool thread. RunWorkerAsync throws if the worker is already running, so
        /// each start is guarded by IsBusy, and any exception is logged rather than allowed to
        /// escape the timer.
        /// </summary>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (this.TextQueue.Count > 0)
            {
                try
                {
                    if (UpdateScreenWorker != null)
                    {
                        if (!UpdateScreenWorker.IsBusy)
                        {
                            UpdateScreenWorker.RunWorkerAsync();
                        }
                    }
                }
                catch (Exception ex)
                {
                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                }
            }

            if (this.FileQueue.Count > 0)
            {
                try
                {
                    if (!UpdateFileWorker.IsBusy)
                    {
                        UpdateFileWorker.RunWorkerAsync();
                    }
                }
                catch (Exception ex)
                {
                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                }
            }
        }

        /// <summary>
        /// The timer is stopped first so no new worker starts. When the last window closes, the writer
        /// is then nulled, so a file worker still running skips its writes. OnClose receives null event args.
        /// </summary>
        private void TempCommsDisplay_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (UpdateTimer != null)
            {
                UpdateTimer.Elapsed -= UpdateTimer_Elapsed;
                UpdateTimer.Stop();
                UpdateTimer.Dispose();
            }

            // Decrement returns the new count. With two windows open, closing the first leaves 1
            // and the file stays open.
            if (Interlocked.Decrement(ref OpenWindowCount) == 0 && TheTextWriter != null)
            {
                TheTextWriter.Close();
                TheTextWriter.Dispose();
                TheTextWriter = null;
            }

            if (OnClose != null)
            {
                OnClose(this, null);
            }
        }

      

        private void UpdateScreenWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }

        private void UpdateFileWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
           
        }

        /// <summary>
        /// Empties the queue into DisplayTexts, trims it, rebuilds the full text with CRLF after
        /// every line, and replaces the box's contents. textBox2_TextChanged then scrolls to the
        /// end.
        /// </summary>
        private void UpdateScreenWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            string Line = "";

            if (this.TextQueue.Count > 0)
            {
                try
                {
                    while (true)
                    {
                        if (this.TextQueue.TryDequeue(out string o) == false) break;
                        this.DisplayTexts.Add(o);
                    }
                }
                catch (Exception ex)
                {
                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                }

                // For example, 990 lines held plus 20 arrivals gives 1010; RemoveRange(0, 10)
                // keeps the newest 1000. At exactly 1000 it removes nothing.
                if (DisplayTexts.Count >= MaximumLines)
                {
                    // too many lines, so remove older history so window doesn't freeze
                    DisplayTexts.RemoveRange(0, DisplayTexts.Count - MaximumLines);
                }

                try
                {
                    foreach (string s in DisplayTexts)
                    {
                        Line += s + "\r\n";
                    }
                }
                catch (Exception ex)
                {
                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                }

                try
                {
                    // DoWork runs off the UI thread, so this normally takes the Invoke branch,
                    // which blocks the worker until the UI thread has set the text.
                    if (textBox2.InvokeRequired)
                    {
                        textBox2.Invoke(new SetTextCallback(OutputTextToLogWindow), new object[] { Line });
                    }
                    else
                    {
                        textBox2.Text = Line;
                    }
                }
                catch (Exception ex)
                {
                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                }
            }
        }

        /// <summary>
        /// Flushing after every line keeps the file up to date while the window stays open.
        /// </summary>
        private void UpdateFileWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            if (this.FileQueue.Count > 0)
            {
                try
                {
                    while (true)
                    {
                        if (this.FileQueue.TryDequeue(out string o) == false) break;

                        if (TheTextWriter != null)
                        {
                            TheTextWriter.WriteLine(o);
                            TheTextWriter.Flush();
                        }
                    }
                }
                catch (Exception ex)
                {
                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                }
            }
        }

      

        /// <summary>
        /// Set-only; it just forwards to the form's caption.
        /// </summary>
        public string WindowTitle
        {
            set
            {
                Text = value;
            }
        }

        /// <summary>
        /// Static, so the line count runs across every window and never resets by itself.
        /// </summary>
        private static int _line_count = 0;
        public static int Line_count { get => _line_count; set => _line_count = value; }

        /// <summary>
        /// Reads the clock and increments the shared counter under one static lock, so each call
        /// pairs its timestamp with a count that no other call gets.
        /// </summary>
        public class MyLock
        {
            private string _TimeStamp;
            public string TimeStamp { get => _TimeStamp; }

            public int line_count
            {
                get
                {
                    return Line_count;
                }
                set
                {
                    Line_count = value;
                }
            }

            private static readonly object LockingVar = new object();

            public void GetTheTime_and_LineCount()
            {
                lock (LockingVar)
                {
                    // The format ends in a space so the stamp can be prefixed straight onto the
                    // text.
                    _TimeStamp = DateTime.Now.ToString("dd/MM/yy HH:mm:ss.fff ");
                    line_count++;
                }
            }
        }

        private delegate void OutTextDelegate(string val);
        /// <summary>
        /// Runs on the UI thread, either directly or through BeginInvoke. The counter goes up once
        /// per call, not once per line, and still goes up when the window is already disposed and
        /// nothing is queued.
        /// </summary>
        private void _OutTextQueue(string val)
        {
            MyLock OutTextTimeStamp = new MyLock();
            OutTextTimeStamp.GetTheTime_and_LineCount();

            string TimeStamp = "";
            string LineCount = "";

            if (Form1.ShowTimeDateOnDebug == true)
            {
                TimeStamp = OutTextTimeStamp.TimeStamp;
            }

            if (Form1.ShowLineNumberOnDebug == true)
            {
                LineCount = "(" + OutTextTimeStamp.line_count.ToString() + ") ";
            }

            if (!this.IsDisposed)
            {
                // Turning CRLF into LF before splitting lets both line endings split the text.
                // Text ending in a newline produces an empty last line.
                foreach (string v in val.Replace("\r\n", "\n").Split('\n'))
                {
                    this.TextQueue.Enqueue(TimeStamp + LineCount + v);
                    this.FileQueue.Enqueue(TimeStamp + LineCount + v);
                    // From the second line on, blank padding replaces the stamp and count, even
                    // when the first line carried neither. For count 42, "(42) " is five
                    // characters and the padding is 1 + 2 + 2 = 5 spaces, so continuation text
                    // lines up.
                    TimeStamp = "                      ";
                    LineCount = " ";
                    for ( int i = 0; i < OutTextTimeStamp.line_count.ToString().Count(); i++)
                    {
                        LineCount += " ";
                    }
                    LineCount += "  ";
                }
            }
        }

        /// <summary>
        /// BeginInvoke queues the work and returns without waiting, so a caller on another thread
        /// is never blocked by the window. The getter always returns an empty string.
        /// </summary>
        public string OutText
        {
            set
            {
                if (textBox2.InvokeRequired)
                {
                    textBox2.BeginInvoke(new OutTextDelegate(_OutTextQueue), new object[] { value });
                }
                else
                {
                    _OutTextQueue(value);
                }
            }
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Target of the Invoke in UpdateScreenWorker_DoWork.
        /// </summary>
        private void OutputTextToLogWindow(string text)
        {
            textBox2.Text = text;
        }

        private void TempCommsDisplay_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the text box filling the client area as the form is resized.
            textBox2.Size = this.DisplayRectangle.Size;
            var height_ = this.DisplayRectangle.Size.Height;
        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            // Runs after every full replacement of the text, moving the caret to the end so the
            // newest lines stay in view.
            textBox2.SelectionStart = textBox2.Text.Length;
            textBox2.ScrollToCaret();
        }
    }
}
