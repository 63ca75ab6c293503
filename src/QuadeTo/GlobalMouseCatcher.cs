/*
 * Watches the application's message loop for mouse moves and left or right button presses. It
 * raises them again as MouseMove and MouseDown, with screen coordinates read from
 * Control.MousePosition. PreFilterMessage always returns false, so every message still reaches its
 * own control. lastMousePos is shared by both cases, so a move reported at the same point as the
 * last move or click is dropped.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace QuadeTo
{
    public class GlobalMouseCatcher : IMessageFilter
    {
        public event MouseEventHandler MouseMove;
        public event MouseEventHandler MouseDown;

        const Int32 WM_MOUSEMOVE = 0x0200;
        const Int32 WM_LBUTTONDOWN = 0x0201;
        const Int32 WM_RBUTTONDOWN = 0x0204;
        /// <summary>
        /// Starts at (0,0), so a first move exactly at the screen origin is not raised.
        /// </summary>
        private Point lastMousePos = Point.Empty;

        public bool PreFilterMessage(ref Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEMOVE:
                    if (this.MouseMove != null)
                    {
                        Point ptm = Control.MousePosition;
                        // For example, after a click at (10,20), a move message that still reads
                        // (10,20) raises nothing.
                        if ((lastMousePos.X != ptm.X) || (lastMousePos.Y != ptm.Y))
                        {
                            lastMousePos = ptm;
                            // Sender is null and the click count is 0. The button state is
                            // whatever is held at the time the message is handled.
                            this.MouseMove(null, new MouseEventArgs(Control.MouseButtons, 0, ptm.X, ptm.Y, 0));
                        }
                    }
                    break;

                case WM_LBUTTONDOWN:
                case WM_RBUTTONDOWN:
                    if (this.MouseDown != null)
                    {
                        // Every click is raised, also one at the position of the last move or click.
                        Point ptm = Control.MousePosition;
                        lastMousePos = ptm;
                        this.MouseDown(null, new MouseEventArgs(Control.MouseButtons, 1, ptm.X, ptm.Y, 0));
                    }
                    break;
            }
            // False lets the message carry on to its target, so this class only observes input.
            return false;
        }

        /// <summary>
        /// Drops every subscriber, including handlers added by other objects.
        /// </summary>
        public void RemoveAllCatchers()
        {
            this.MouseMove = null;
            this.MouseDown = null;
        }
    }
}
