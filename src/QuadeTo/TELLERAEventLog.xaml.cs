using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace QuadeTo
{
    /// <summary>
    /// Shows the panel's event log: the file written by CIEComms.GetEventLog (a header line, then
    /// one '|' separated line per event) or a log saved earlier. The lines can be filtered, saved
    /// as .csv or .txt and printed.
    /// </summary>
    public partial class TELLERAEventLog : TELLERAWorkArea
    {
        private Configuration TheConfiguration;
        private List<string[]> LogLines = new List<string[]>();
        private char[] Separators = new char[] { '|' };

        /// <summary>
        /// True while a download from the panel is filling this log
        /// </summary>
        public bool InProgress { get; set; }

        /// <summary>
        /// Number of event lines shown
        /// </summary>
        public int LogLineCount { get; set; }

        /// <summary>
        /// Ident of the panel the log came from (used for the save file name)
        /// </summary>
        public string PanelIdent { get; set; } = "";

        public TELLERAEventLog()
        {
            InitializeComponent();
            RunFilterButton.Content = Properties.Resources.EventLog_RunFilter;
            ClearFilterButton.Content = Properties.Resources.EventLog_ClearFilter;
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfiguration = RequiredConfiguration;
        }

        /// <summary>
        /// Reads the log file and shows it; called from the comms thread when a download ends.
        /// </summary>
        public void ShowLog(string filename, char[] separators)
        {
            // ShowLog is called from the comms thread, but the grid and HeaderText belong to the
            // UI thread. Invoke blocks the caller until the log is shown.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new Action(() => ShowLog(filename, separators)));
                return;
            }

            Separators = separators;
            List<string> lines = new List<string>();
            // FileShare.ReadWrite lets the file open even while another stream still holds it open
            // for writing.
            using (FileStream stream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                // Blank or whitespace-only lines are dropped so they never become one-field event
                // rows.
                while ((line = reader.ReadLine()) != null)
                    if (line.Trim().Length > 0)
                        lines.Add(line);
            }

            // The header line is "<EventLog_Header>  <ident><EventLog_Header1><date>, <time>".
            string header = Properties.Resources.EventLog_Header + "  ";
            // A first line without the header prefix stays as an event row. PanelIdent and
            // HeaderText then keep their earlier values.
            if (lines.Count > 0 && lines[0].StartsWith(header))
            {
                HeaderText.Text = lines[0];
                // The search starts after the prefix. For example, with a prefix of length 10 and
                // EventLog_Header1 found at 16, the ident is the 6 characters from index 10. A
                // result of -1 (not found), or an empty ident, leaves PanelIdent unchanged.
                int end = lines[0].IndexOf(Properties.Resources.EventLog_Header1, header.Length);
                if (end > header.Length)
                    PanelIdent = lines[0].Substring(header.Length, end - header.Length).Trim();
                lines.RemoveAt(0);
            }

            // Split keeps empty fields, so rows can have different field counts.
            LogLines = lines.Select(l => l.Split(Separators)).ToList();
            LogLineCount = LogLines.Count;

            EventGridView.Columns.Clear();
            string[] headers = { Properties.Resources.EventLog_GridHeader, Properties.Resources.EventLog_GridHeader1, Properties.Resources.EventLog_GridHeader2 };
            // There is one column per field of the longest row. Columns past the three named
            // headers get an empty header, and shorter rows show nothing in their missing cells.
            int columns = LogLines.Count > 0 ? LogLines.Max(l => l.Length) : 0;
            for (int i = 0; i < columns; i++)
                EventGridView.Columns.Add(new DataGridTextColumn
                {
                    Header = i < headers.Length ? headers[i] : "",
                    Binding = new Binding("[" + i + "]")
                });
            EventGridView.ItemsSource = LogLines;
        }

        public void OpenEventLogSearch()
        {
            FilterPanel.Visibility = Visibility.Visible;
            FilterText.Focus();
        }

        private void RunFilter()
        {
            string filter = FilterText.Text.Trim();
            // An empty filter restores the full list. Otherwise a row is kept if any field
            // contains the text, ignoring case.
            EventGridView.ItemsSource = filter.Length == 0 ? LogLines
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
            RunFilter();
            FilterPanel.Visibility = Visibility.Collapsed;
        }

        public void SaveEvents()
        {
            TheConfiguration?.SaveEvents(this);
        }

        public void LoadEvents()
        {
            TheConfiguration?.LoadEvents(this);
        }

        public void PrintEvents()
        {
            TheConfiguration?.PrintEvents(this);
        }

        /// <summary>
        /// Saves the header and the events: FilterIndex 1 as comma separated values, 2 as the
        /// '|' separated text that LoadEvents reads back.
        /// </summary>
        public void SaveEvents(string filename, int FilterIndex)
        {
            // File.CreateText replaces any existing file. LogLines is written in full, whatever
            // filter is showing.
            using (StreamWriter writer = File.CreateText(filename))
            {
                if (HeaderText.Text.Length > 0)
                    writer.WriteLine(HeaderText.Text);
                foreach (string[] fields in LogLines)
                {
                    // For CSV every field is quoted and embedded quotes are doubled: a"b becomes
                    // "a""b". Any FilterIndex other than 1 writes the '|' form.
                    if (FilterIndex == 1)
                        writer.WriteLine(string.Join(",", fields.Select(f => "\"" + f.Replace("\"", "\"\"") + "\"")));
                    else
                        writer.WriteLine(string.Join("|", fields));
                }
            }
        }

        public void LoadEvents(string filename, int FilterIndex)
        {
            // Files are always split on '|' whatever FilterIndex is.
            ShowLog(filename, new char[] { '|' });
        }

        public void PrintEvents(PrinterSettings ThePrinter)
        {
            // The header, then a blank line, then one line per event with fields joined by two
            // spaces.
            List<string> lines = new List<string> { HeaderText.Text, "" };
            lines.AddRange(LogLines.Select(l => string.Join("  ", l)));
            // next is captured by the PrintPage handler, so each page carries on from the line
            // where the previous page stopped.
            int next = 0;
            System.Drawing.Font font = new System.Drawing.Font("Verdana", 8);

            PrintDocument document = new PrintDocument { PrinterSettings = ThePrinter };
            document.PrintPage += (s, e) =>
            {
                float y = e.MarginBounds.Top;
                float height = font.GetHeight(e.Graphics);
                // A line is drawn only if its full height fits above the bottom margin; the rest
                // go to the next page.
                while (next < lines.Count && y + height <= e.MarginBounds.Bottom)
                {
                    e.Graphics.DrawString(lines[next++], font, System.Drawing.Brushes.Black, e.MarginBounds.Left, y);
                    y += height;
                }
                e.HasMorePages = next < lines.Count;
            };
            document.Print();
        }
    }
}
