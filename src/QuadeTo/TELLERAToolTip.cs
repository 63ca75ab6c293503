/*
 * A ToolTip subclass that decides for itself when to show captions. It is driven by the global
 * mouse catcher rather than by each control's own hover handling. Captions are stored by window
 * handle. On each global move, a three-stage machine does one of three things: it looks for a
 * trigger under the cursor, cancels a pending show if the cursor drifts more than 4 pixels, or
 * hides a tip already shown. One WinForms timer moves the stages on: after AutomaticDelay it shows
 * the caption above the trigger, and after AutoPopDelay it hides it. isInDesignMode must be set
 * false before instances are built; otherwise no timer or mouse subscription is made and
 * SetToolTip stores nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace QuadeTo
{
    /// <summary>
    /// This class encapsulates VS2005's ToolTip component.
    /// The base component is not derived from the Skinned controls to allow
    /// the VS2005 Designer to continue to interact with it properly.  But the
    /// constructor and properties and methods provide the same interface with
    /// the SetToolTip method derived from WinForms version, only providing
    /// an additional common variant that doesn't need a unique positioner for
    /// each trigger.
    /// </summary>
    public class TELLERAToolTip : ToolTip
    {
        #region Static Entry Point Toggle
        /// <summary>
        /// Read in the constructor, so changing it later does not affect instances that already
        /// exist.
        /// </summary>
        public static Boolean isInDesignMode = true;
        #endregion

        /// <summary>
        /// Created only outside design mode; in design mode it stays null.
        /// </summary>
        private readonly System.Windows.Forms.Timer timer;
        private readonly MouseEventHandler mouseeventhandler;
        /// <summary>
        /// One positioner is held for all triggers, so whichever SetToolTip call came last decides
        /// the width used to centre every tip.
        /// </summary>
        private Control positionerControl;
        private Stage stage;
        /// <summary>
        /// Entries whose handle no longer maps to a live control are removed during the next hover
        /// scan.
        /// </summary>
        private readonly Dictionary<IntPtr, String> tooltipstrings;
        private Control triggerControl;
        /// <summary>
        /// Screen point where the wait began; later moves are measured against it.
        /// </summary>
        private Point sensePoint;
        
        public TELLERAToolTip()
            : base()
        {
            tooltipstrings = new Dictionary<IntPtr, string>();
            if (!isInDesignMode)
            {
                timer = new System.Windows.Forms.Timer();
                timer.Tick += timer_Tick;

                mouseeventhandler = new MouseEventHandler(MouseCatcher_MouseMove);
                Program.MouseCatcher.MouseMove += mouseeventhandler;
            }
            UseFading = false;
            stage = Stage.WaitingForMouseHover;
        }

        #region Dispose
        /// <summary>
        /// IDisposable implementation
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Standard C# Pattern for disposalz.
        /// </summary>
        /// <param name="disposing">whether it is coming from Dispose or GC Finalization</param>
        protected override void Dispose(bool disposing)
        {
            // Removing a handler that is not attached does nothing, so the second removal inside
            // the timer branch is harmless.
            if (!isInDesignMode)
            {
                Program.MouseCatcher.MouseMove -= mouseeventhandler;
            }
            // The timer exists only when the constructor ran outside design mode.
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= timer_Tick;
                timer.Dispose();
                Program.MouseCatcher.MouseMove -= mouseeventhandler;
            }
            positionerControl = null;
            base.Dispose(disposing);
        }
        #endregion


        /// <summary>
        /// Does nothing in design mode or for a disposed trigger. Reading Handle creates the
        /// trigger's window if it has none yet. Calling again for the same control replaces its
        /// caption.
        /// </summary>
        public void SetToolTip(Control trigger, Control positioner, String caption)
        {
            if (!isInDesignMode)
            {
                if (trigger.IsDisposed == false)
                {
                    this.positionerControl = positioner;
                    IntPtr key = trigger.Handle;
                    if (tooltipstrings.ContainsKey(key))
                    {
                        tooltipstrings[key] = caption;
                    }
                    else
                    {
                        tooltipstrings.Add(key, caption);
                    }
                }
            }
        }

        /// <summary>
        /// The trigger also serves as its own positioner.
        /// </summary>
        public void SetToolTip(Control owner, String caption)
        {
            SetToolTip(owner, owner, caption);
        }

        /// <summary>
        /// Flow is WaitingForMouseHover to WaitingToPop on entering a trigger, then to Popped when
        /// the timer ticks. Any move while Popped, or too large a move while WaitingToPop, goes
        /// back to waiting.
        /// </summary>
        private enum Stage
        {
            WaitingForMouseHover,
            WaitingToPop,
            Popped,
        }

       
        private void MouseCatcher_MouseMove(object sender, MouseEventArgs e)
        {
            //this is called by the global mouse catcher
            switch (stage)
            {
                // Any global move at all hides a shown tip at once and stops its pop timer.
                case Stage.Popped:
                    timer.Stop();
                    if (triggerControl != null)
                    {
                        this.Hide(triggerControl);
                        triggerControl = null;
                    }
                    stage = Stage.WaitingForMouseHover;
                    break;
                    
                case Stage.WaitingToPop:
                    Int16 delta = 4;
                    // The test is per axis in screen pixels. Starting from (100,100), a move to
                    // (104,96) keeps waiting, while (105,100) cancels.
                    if ((Math.Abs(e.Location.X - sensePoint.X) > delta) || (Math.Abs(e.Location.Y - sensePoint.Y) > delta))
                    {
                        timer.Stop();
                        triggerControl = null;
                        stage = Stage.WaitingForMouseHover;
                    }
                    break;
                    
                case Stage.WaitingForMouseHover:
                    // Dead handles are gathered first and removed after the loop, because changing
                    // a Dictionary while enumerating it throws. If several trigger rectangles
                    // contain the cursor, the last one enumerated wins, since each match
                    // overwrites triggerControl and restarts the timer.
                    timer.Stop();
                    // check for trigger controls
                    List<IntPtr> unknownhandles = new List<IntPtr>();
                    foreach (IntPtr handle in tooltipstrings.Keys)
                    {
                        Control c = Control.FromHandle(handle);
                        if (c == null)
                        {
                            unknownhandles.Add(handle);
                            continue;
                        }
                        Rectangle r = c.RectangleToScreen(c.ClientRectangle);
                        if (r.Contains(e.Location) == true)
                        {
                            triggerControl = c;
                            stage = Stage.WaitingToPop;
                            sensePoint = e.Location;
                            timer.Interval = AutomaticDelay;                            
                            timer.Start();
                        }
                    }
                    foreach (IntPtr handle in unknownhandles)
                    {
                        tooltipstrings.Remove(handle);
                    }
                    break;
                    
                default:
                    break;
            }
        }

       
        private void timer_Tick(object sender, EventArgs e)
        {
            // Stopped first so each delay fires once; the Popped branch or the next hover restarts
            // it as needed.
            timer.Stop();
            switch (stage)
            {
                case Stage.Popped:
                    this.Hide(triggerControl);
                    triggerControl = null;
                    stage = Stage.WaitingForMouseHover;
                    break;
                    
                case Stage.WaitingToPop:
                    Point ss = positionerControl.Location;
                    Size sss = positionerControl.Size;
                    Font ff = Control.DefaultFont;
                    Size sz = TextRenderer.MeasureText(tooltipstrings[triggerControl.Handle], ff);
                    // The point is relative to the trigger: centred on the positioner's width and
                    // placed above by the text height plus 4. For example, a width of 100 with
                    // text measuring 40×13 gives (30,-17).
                    Point newLocation = new Point((sss.Width / 2) - (sz.Width / 2), 0 - (sz.Height /1) - 4);
                    this.Show(tooltipstrings[triggerControl.Handle], triggerControl, newLocation, AutoPopDelay);
                    // AutoPopDelay is used both as the Show duration and as the timer interval, so
                    // the Popped tick also hides the tip and resets the stage.
                    timer.Interval = AutoPopDelay;
                    timer.Start();
                    stage = Stage.Popped;
                    break;
                    
                case Stage.WaitingForMouseHover:
                    break;
            }
        }
    }
}
