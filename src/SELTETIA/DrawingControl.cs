/*
 * Wraps the Win32 WM_SETREDRAW message so a control stops painting while it is changed and starts
 * again afterwards. The two calls are meant to be paired. Only ResumeDrawing calls Refresh,
 * because re-enabling redraw does not repaint the window by itself.
 */
using System;

using System.Windows.Forms;

namespace SELTETIA
{
	/// <summary>
	/// Control Form Updating
	/// </summary>
	internal class DrawingControl
    {
        // Stop the painting within a UIControl until PrintWindow is ready for it
        internal class NativeMethods
        {
            private const Int32 WM_SETREDRAW = 0x000B;
            private const Int32 FALSE = 0;
            private const Int32 TRUE = 1;

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            public static extern IntPtr SendMessage(IntPtr hWnd, Int32 wMsg, IntPtr wParam, IntPtr lParam);
            public static void SuspendDrawing(Control parent)
            {
                // wParam 0 turns redraw off. Reading Handle creates the control's window if it has
                // none yet.
                SendMessage(parent.Handle, WM_SETREDRAW, new IntPtr(FALSE), new IntPtr(0));
            }

            public static void ResumeDrawing(Control parent)
            {
                SendMessage(parent.Handle, WM_SETREDRAW, new IntPtr(TRUE), new IntPtr(0));
               
                // Forces an immediate repaint of the control and its children so changes made
                // while suspended appear.
                parent.Refresh();
            }
        }
    }
}
