using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// A time of day typed as "HH:mm". Enter or leaving the box takes the text; a valid time
    /// raises OnChange with today's date at that time, an invalid one puts the last time back.
    /// </summary>
    public partial class TELLERA_UI_TimeBox : UserControl
    {
        public delegate void OnChangeDelegate(DateTime TimeValue);
        public event OnChangeDelegate OnChange;

        private string LastTime = "00:00";

        public TELLERA_UI_TimeBox()
        {
            InitializeComponent();
            TimeText.Text = LastTime;
        }

        /// <summary>
        /// Shows the time without raising OnChange.
        /// </summary>
        public void SetTime(string Time)
        {
            LastTime = Time;
            TimeText.Text = Time;
        }

        private void TakeTime()
        {
            if (TimeText.Text == LastTime)
                return;
            if (DateTime.TryParseExact(TimeText.Text, "H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime Typed))
            {
                DateTime Now = DateTime.Now;
                SetTime(Typed.ToString("HH:mm"));
                OnChange?.Invoke(new DateTime(Now.Year, Now.Month, Now.Day, Typed.Hour, Typed.Minute, 0, DateTimeKind.Local));
            }
            else
            {
                SetTime(LastTime);
            }
        }

        private void TimeText_LostFocus(object sender, RoutedEventArgs e)
        {
            TakeTime();
        }

        private void TimeText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                TakeTime();
            }
        }
    }
}
