using System;
using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Seven day boxes, Monday to Sunday, over a day bit mask (bit 0 Monday ... bit 6 Sunday, as
    /// CIE.DaysOfWeek). Ticking or clearing a box raises DayOfWeekSelect with that day's bit.
    /// </summary>
    public partial class TELLERA_UI_DaySelector : UserControl
    {
        public delegate void DayOfWeekSelectDelegate(int DayOfWeek, bool IsSet);
        public event DayOfWeekSelectDelegate DayOfWeekSelect;

        private readonly CheckBox[] DayBoxes = new CheckBox[7];
        private bool Loading;

        public TELLERA_UI_DaySelector()
        {
            InitializeComponent();
            // 5 October 2020 was a Monday, so the names run Monday to Sunday in the UI culture.
            DateTime day = new DateTime(2020, 10, 5);
            for (int i = 0; i < 7; i++)
            {
                DayBoxes[i] = new CheckBox
                {
                    Content = day.AddDays(i).ToString("ddd", System.Threading.Thread.CurrentThread.CurrentUICulture),
                    Tag = 1 << i,
                    Margin = new Thickness(0, 0, 6, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };
                DayBoxes[i].Checked += DayBox_Changed;
                DayBoxes[i].Unchecked += DayBox_Changed;
                DayPanel.Children.Add(DayBoxes[i]);
            }
        }

        /// <summary>
        /// Ticks the boxes of the days set in the mask without raising DayOfWeekSelect.
        /// </summary>
        public void SetDaySelection(int Days)
        {
            Loading = true;
            for (int i = 0; i < 7; i++)
            {
                DayBoxes[i].IsChecked = (Days & (1 << i)) != 0;
            }
            Loading = false;
        }

        private void DayBox_Changed(object sender, RoutedEventArgs e)
        {
            if (!Loading && sender is CheckBox box)
            {
                DayOfWeekSelect?.Invoke((int)box.Tag, box.IsChecked == true);
            }
        }
    }
}
