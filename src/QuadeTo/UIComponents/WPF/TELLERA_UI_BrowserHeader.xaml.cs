using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Column header of the project browser file list: a name and a date column. Clicking a column
    /// sorts by it, a second click on the same column reverses the direction. Dragging the splitter
    /// reports the name column width as a percentage of its starting width of 325.
    /// </summary>
    public partial class TELLERA_UI_BrowserHeader : UserControl
    {
        public enum SortType
        {
            ByName,
            ByDate
        }

        public enum Direction
        {
            Ascending,
            Descending
        }

        public delegate void WidthChangedDelegate(double width);
        public event WidthChangedDelegate OnWidthChanged;
        public delegate void SortDelegate(Direction direction);
        public event SortDelegate SortByName;
        public event SortDelegate SortByDate;

        private const double StartNameWidth = 325;
        private SortType _SortType = SortType.ByName;
        private Direction _Direction = Direction.Ascending;

        public TELLERA_UI_BrowserHeader()
        {
            InitializeComponent();
            ShowSort();
        }

        /// <summary>
        /// Shows the given sort without raising an event.
        /// </summary>
        public void SetSortTypeAndDirection(SortType sorttype, Direction direction)
        {
            _SortType = sorttype;
            _Direction = direction;
            ShowSort();
        }

        private void ShowSort()
        {
            string arrow = _Direction == Direction.Ascending ? " ▲" : " ▼";
            NameButton.Content = "Name" + (_SortType == SortType.ByName ? arrow : "");
            DateButton.Content = "Date" + (_SortType == SortType.ByDate ? arrow : "");
        }

        private Direction NextDirection(SortType sorttype)
        {
            if (_SortType == sorttype)
                return _Direction == Direction.Ascending ? Direction.Descending : Direction.Ascending;
            return Direction.Ascending;
        }

        private void NameButton_Click(object sender, RoutedEventArgs e)
        {
            SetSortTypeAndDirection(SortType.ByName, NextDirection(SortType.ByName));
            SortByName?.Invoke(_Direction);
        }

        private void DateButton_Click(object sender, RoutedEventArgs e)
        {
            SetSortTypeAndDirection(SortType.ByDate, NextDirection(SortType.ByDate));
            SortByDate?.Invoke(_Direction);
        }

        private void NameButton_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnWidthChanged?.Invoke(NameColumn.ActualWidth * 100 / StartNameWidth);
        }
    }
}
