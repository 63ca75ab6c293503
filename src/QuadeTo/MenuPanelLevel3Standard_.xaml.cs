using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for MenuPanelLevel3Standard .xaml
    /// </summary>
    public partial class MenuPanelLevel3Standard : UserControl
    {
        /// <summary>
        /// All content comes from the XAML, and the constructor only loads it.
        /// </summary>
        public MenuPanelLevel3Standard()
        {
            InitializeComponent();

            for (int i = 0; i < 9; i++)
            {
                int index = i;
                GetLevel3Button(i).OnSingleClick += (sender, e) => Level3Select?.Invoke(index);
            }
        }

        /// <summary>
        /// Raised with the 0-based number of the pressed button, the numbering GetLevel3Button takes.
        /// </summary>
        public delegate void ButtonClickDelegate(int Index);
        public event ButtonClickDelegate Level3Select;

        /// <summary>
        /// True while the panel holds the actions of a section (set by ButtonsToShow).
        /// </summary>
        public bool IsMenuLoaded { get; set; }

        /// <summary>
        /// The number of buttons in use, from the last ButtonsToShow.
        /// </summary>
        public int ActiveButtonCount { get; private set; }

        /// <summary>
        /// Index 0 to 8; any other value returns null.
        /// </summary>
        public TELLERAButton GetLevel3Button(int Index)
        {
            if ((Index < 0) || (Index >= MenuGrid.Children.Count))
            {
                return null;
            }
            return (TELLERAButton)MenuGrid.Children[Index];
        }

        /// <summary>
        /// Shows the first Count buttons and collapses the rest; the panel counts as loaded when
        /// there is at least one.
        /// </summary>
        public void ButtonsToShow(int Count)
        {
            ActiveButtonCount = Count;
            IsMenuLoaded = (Count > 0);
            for (int i = 0; i < MenuGrid.Children.Count; i++)
            {
                MenuGrid.Children[i].Visibility = (i < Count) ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Fits the group box to the buttons in use; Form1 also calls it directly (with nulls)
        /// after loading new buttons.
        /// </summary>
        public void MenuPanelLevel3_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (ActiveButtonCount > 0)
            {
                GBMenuLevel3.Width = MenuGrid.ColumnDefinitions[1].ActualWidth * ActiveButtonCount;
            }
        }

    }
}
