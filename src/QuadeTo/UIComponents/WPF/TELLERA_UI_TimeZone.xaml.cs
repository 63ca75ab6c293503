/*
 * Lets the user pick a system time zone. The list from TimeZoneInfo.GetSystemTimeZones is bound to
 * domainUpDown1, TimeZoneIndex mirrors the selection, and the up and down buttons step it one
 * place at a time. Changes are reported through OnChange with the zone Id and its index, and Value
 * reads or selects a zone by Id.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using SELTETIA;
using System.Windows;


namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    ///     Interaction logic for TELLERA_UI_TimeZone.xaml
    /// </summary>
    public partial class TELLERA_UI_TimeZone
    {
        public delegate void ChangedEventDelegate(string NewTimeZone, int index);

        private ReadOnlyCollection<TimeZoneInfo> tz;
        private int TimeZoneIndex;


        public string Value
        {
            get
            {
                // Re-reads the system list on each get and indexes it with TimeZoneIndex, the
                // position last taken from the bound list.
                tz = TimeZoneInfo.GetSystemTimeZones();
                return tz[TimeZoneIndex].Id;
            }

            set
            {
                var tzi = TimeZoneInfo.GetSystemTimeZones();

                try
                {
                    // Linear search by Id; an unknown Id leaves the index and the selection
                    // unchanged.
                    foreach (var z in tzi)
                        if (z.Id == value)
                        {
                            TimeZoneIndex = tzi.IndexOf(z);
                            domainUpDown1.SelectedIndex = TimeZoneIndex;
                            break;
                        }
                }
                catch (Exception e)
                {
                    Helpers.WriteErrorLog(e, "");
                }
            }
        }

        public TELLERA_UI_TimeZone()
        {
            InitializeComponent();
            tz = TimeZoneInfo.GetSystemTimeZones();
            domainUpDown1.ItemsSource = tz;

            // Zone Ids are compared with the local standard name; when none is equal, nothing is
            // selected and TimeZoneIndex stays 0.
            foreach (var z in tz)
                if (z.Id == TimeZone.CurrentTimeZone.StandardName)
                {
                    TimeZoneIndex = tz.IndexOf(z);
                    domainUpDown1.SelectedIndex = TimeZoneIndex;
                    break;
                }
        }


        private void TELLERA_UI_TimeZone_Resize(object sender, EventArgs e)
        {
            domainUpDown1.Width = Width;
        }


        /// <summary>
        /// Declared with new, so the forwarding to domainUpDown1 happens only when set through a
        /// TELLERA_UI_TimeZone reference, not a base-type one.
        /// </summary>
        public new double Width
        {
            get
            {
                return base.Width;
            }

            set
            {
                base.Width = value;
                domainUpDown1.Width = value;
            }
        }

        public new double Height
        {
            get
            {
                return base.Height;
            }

            set
            {
                base.Height = value;
                domainUpDown1.Height = value;
            }
        }


        public event ChangedEventDelegate OnChange;

        private void domainUpDown1_SelectedItemChanged()
        {
            if (OnChange != null) OnChange(tz[TimeZoneIndex].Id, TimeZoneIndex);
        }

        private void cmdUp_Click(object sender, RoutedEventArgs e)
        {
            // Clamps at the last zone; when the selection does not move the control raises
            // nothing, so OnChange is raised directly. With 10 zones at index 9, a click keeps 9
            // and still reports it.
            if (TimeZoneIndex < tz.Count - 1) TimeZoneIndex++;
            if (domainUpDown1.SelectedIndex != TimeZoneIndex) domainUpDown1.SelectedIndex = TimeZoneIndex;
            else domainUpDown1_SelectedItemChanged();
        }

        private void cmdDown_Click(object sender, RoutedEventArgs e)
        {
            if (TimeZoneIndex > 0) TimeZoneIndex--;
            if (domainUpDown1.SelectedIndex != TimeZoneIndex) domainUpDown1.SelectedIndex = TimeZoneIndex;
            else domainUpDown1_SelectedItemChanged();
        }

        private void domainUpDown1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (domainUpDown1.SelectedIndex >= 0) TimeZoneIndex = domainUpDown1.SelectedIndex;
            if (OnChange != null) OnChange(tz[domainUpDown1.SelectedIndex].Id, domainUpDown1.SelectedIndex);
        }
    }
}
