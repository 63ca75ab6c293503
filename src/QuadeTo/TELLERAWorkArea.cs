using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadeTo
{
    public delegate void MenuDelegate(MenuStructure.MenuEvents MenuEvent);
    public delegate void ChangePageDelegate();
    public delegate void RefreshViewDelegate();

    /// <summary>
    /// Base of every screen shown in the main window's work area. The screen tells its owner to
    /// move to the next or prior page, or asks for a menu event; the owner asks it to refresh.
    /// </summary>
    public class TELLERAWorkArea : UserControl, IDisposable
    {
        public virtual event MenuDelegate OnMenuEvent;
        public event ChangePageDelegate OnPageForwardEvent;
        public event ChangePageDelegate OnPageBackwardEvent;
        public event RefreshViewDelegate OnRefreshViewEvent;

        public virtual void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
        }

        public void GoForward()
        {
            OnPageForwardEvent?.Invoke();
        }

        public void GoBack()
        {
            OnPageBackwardEvent?.Invoke();
        }

        public void RefreshView()
        {
            OnRefreshViewEvent?.Invoke();
        }

        public virtual void HandleAreaDrag(int X, int Y)
        {
        }

        public virtual void HandleMouseWheel(MouseWheelEventArgs e)
        {
        }

        public virtual void HandleManipulationStarting(ManipulationStartingEventArgs e)
        {
        }

        public virtual void HandleManipulationDelta(ManipulationDeltaEventArgs e)
        {
        }

        /// <summary>
        /// The view's type name, which the main window compares to tell which view is shown (a
        /// UserControl would add its content).
        /// </summary>
        public override string ToString()
        {
            return GetType().ToString();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public virtual void Dispose(bool disposing)
        {
        }
    }
}
