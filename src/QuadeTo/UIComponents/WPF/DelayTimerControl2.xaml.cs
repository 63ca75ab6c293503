using System;
using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Spinner for a delay time. The value is a TimeSpan whose minutes and seconds are shown as
    /// "mm:ss"; with TimeType HourMin the same two fields are read as hours and minutes, so callers
    /// store hours in Minutes and minutes in Seconds. The arrows step by Granularity within
    /// MinTimeValue and MaxTimeValue, and each step raises OnChange.
    /// </summary>
    public partial class DelayTimerControl2 : UserControl
    {
        public enum TimeSettingType
        {
            HourMin,
            MinSec
        }

        public delegate void TimeValueDelegate(TimeSpan NewValue);
        public event TimeValueDelegate OnChange;

        private TimeSettingType _TimeType = TimeSettingType.MinSec;
        private TimeSpan _TimeValue = TimeSpan.Zero;

        public DelayTimerControl2()
        {
            InitializeComponent();
            ShowTime();
        }

        public TimeSettingType TimeType
        {
            get { return _TimeType; }
            set
            {
                _TimeType = value;
                ShowTime();
            }
        }

        /// <summary>
        /// Setting the value shows it without raising OnChange.
        /// </summary>
        public TimeSpan TimeValue
        {
            get { return _TimeValue; }
            set
            {
                _TimeValue = value;
                ShowTime();
            }
        }

        public TimeSpan MinTimeValue { get; set; } = TimeSpan.Zero;
        public TimeSpan MaxTimeValue { get; set; } = TimeSpan.FromMinutes(60);
        public TimeSpan Granularity { get; set; } = TimeSpan.FromSeconds(1);

        public bool Enabled
        {
            get { return IsEnabled; }
            set { IsEnabled = value; }
        }

        public void SetTimeValue(TimeSpan NewValue)
        {
            TimeValue = NewValue;
        }

        private void ShowTime()
        {
            TimeText.Text = string.Format("{0:00}:{1:00}", (int)_TimeValue.TotalMinutes, _TimeValue.Seconds);
            UnitText.Text = _TimeType == TimeSettingType.HourMin ? "hh:mm" : "mm:ss";
        }

        private void Step(TimeSpan Change)
        {
            TimeSpan NewValue = _TimeValue + Change;
            if (NewValue > MaxTimeValue)
                NewValue = MaxTimeValue;
            if (NewValue < MinTimeValue)
                NewValue = MinTimeValue;
            if (NewValue != _TimeValue)
            {
                TimeValue = NewValue;
                OnChange?.Invoke(NewValue);
            }
        }

        private void UpButton_Click(object sender, RoutedEventArgs e)
        {
            Step(Granularity);
        }

        private void DownButton_Click(object sender, RoutedEventArgs e)
        {
            Step(-Granularity);
        }
    }
}
