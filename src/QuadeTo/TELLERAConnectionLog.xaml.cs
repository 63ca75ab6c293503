using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace QuadeTo
{
    /// <summary>
    /// Shows the connection history that ConnectionLogger appends to ConnectionLog.txt (time,
    /// event and details, tab separated), newest first, with a text filter.
    /// </summary>
    public partial class TELLERAConnectionLog : TELLERAWorkArea
    {
        private List<string[]> LogLines = new List<string[]>();

        public TELLERAConnectionLog()
        {
            InitializeComponent();
            RunFilterButton.Content = Properties.Resources.EventLog_RunFilter;
            ClearFilterButton.Content = Properties.Resources.EventLog_ClearFilter;

            if (File.Exists("ConnectionLog.txt"))
            {
                // Blank and whitespace-only lines are dropped. Reverse puts the most recently
                // appended line first. A line without tabs becomes a one-element array. The
                // relative path resolves against the current working directory.
                LogLines = File.ReadAllLines("ConnectionLog.txt")
                    .Where(l => l.Trim().Length > 0)
                    .Reverse()
                    .Select(l => l.Split('\t'))
                    .ToList();
            }
            ConnectionGridView.ItemsSource = LogLines;
        }

        public void OpenEventLogSearch()
        {
            FilterPanel.Visibility = Visibility.Visible;
            // Focus lets typing go straight into the box, and Enter runs the filter.
            FilterText.Focus();
        }

        private void RunFilter()
        {
            string filter = FilterText.Text.Trim();
            // An empty filter restores the full list. Otherwise a row is kept if any field
            // contains the text, ignoring case, so "conn" matches "Connected".
            ConnectionGridView.ItemsSource = filter.Length == 0 ? LogLines
                : LogLines.Where(l => l.Any(f => f.IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)).ToList();
        }

        private void FilterText_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
                RunFilter();
        }

        private void RunFilterButton_Click(object sender, RoutedEventArgs e)
        {
            RunFilter();
        }

        private void ClearFilterButton_Click(object sender, RoutedEventArgs e)
        {
            FilterText.Text = "";
            // Rerunning with empty text restores the full list before the panel is hidden.
            RunFilter();
            FilterPanel.Visibility = Visibility.Collapsed;
        }
    }
}
