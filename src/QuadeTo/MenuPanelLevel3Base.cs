using System.Windows.Controls;

namespace QuadeTo
{
    /// <summary>
    /// Base of the special action panels that Form1 puts in place of the standard level 3 panel;
    /// a panel raises its menu choices through EventHandler, which Form1 connects to ProcessEvent.
    /// </summary>
    public class MenuPanelLevel3Base : UserControl
    {
        public delegate void MenuEventDelegate(MenuStructure.MenuEvents TheEvent);
        public event MenuEventDelegate EventHandler;

        public delegate void PassDownTooltipDelegate(string TheText, bool Lock);
        public virtual event PassDownTooltipDelegate OnPassDownTooltipText;

        protected void CallEventHandler(MenuStructure.MenuEvents TheEvent)
        {
            EventHandler?.Invoke(TheEvent);
        }
    }
}
