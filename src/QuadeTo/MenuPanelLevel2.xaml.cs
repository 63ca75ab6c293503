using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for MenuPanelLevel2.xaml: the eight top level buttons and, in the group
    /// box below them, the fourteen section buttons of the chosen top level item.
    /// </summary>
    public partial class MenuPanelLevel2 : UserControl
    {
        /// <summary>
        /// Raised with the 0-based number of the pressed button, the same numbering GetTopLevButton
        /// and GetLevel2Button take.
        /// </summary>
        public delegate void ButtonClickDelegate(int Index);
        public event ButtonClickDelegate TopLevelSelect;
        public event ButtonClickDelegate Level2Select;

        public MenuPanelLevel2()
        {
            InitializeComponent();

            for (int i = 0; i < 8; i++)
            {
                int index = i;
                GetTopLevButton(i).OnSingleClick += (sender, e) => TopLevelSelect?.Invoke(index);
            }
            for (int i = 0; i < 14; i++)
            {
                int index = i;
                GetLevel2Button(i).OnSingleClick += (sender, e) => Level2Select?.Invoke(index);
            }
        }

        /// <summary>
        /// Index 0 to 7; any other value returns null.
        /// </summary>
        public TELLERAButton GetTopLevButton(int Index)
        {
            switch (Index)
            {
                case 0: return TopLevButton1;
                case 1: return TopLevButton2;
                case 2: return TopLevButton3;
                case 3: return TopLevButton4;
                case 4: return TopLevButton5;
                case 5: return TopLevButton6;
                case 6: return TopLevButton7;
                case 7: return TopLevButton8;
                default: return null;
            }
        }

        /// <summary>
        /// Index 0 to 13; any other value returns null.
        /// </summary>
        public TELLERAButton GetLevel2Button(int Index)
        {
            if ((Index < 0) || (Index >= Level2Grid.Children.Count))
            {
                return null;
            }
            return (TELLERAButton)Level2Grid.Children[Index];
        }

        /// <summary>
        /// Shows the first Count section buttons and collapses the rest.
        /// </summary>
        public void Level2ButtonsToShow(int Count)
        {
            for (int i = 0; i < Level2Grid.Children.Count; i++)
            {
                Level2Grid.Children[i].Visibility = (i < Count) ? Visibility.Visible : Visibility.Collapsed;
            }
        }
    }
}
