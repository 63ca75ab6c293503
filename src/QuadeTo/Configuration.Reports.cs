using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using CaldaTia;

namespace QuadeTo
{
    /// <summary>
    /// The table reports (backup paths, device status, signal strengths, channel scan) and
    /// reading a saved signal file back.
    /// </summary>
    public partial class Configuration : DependencyObject, IDisposable
    {
        #region Firmware upgrade state

        private TalvoMex.ICommsStream TheComms;
        private TalvoMex.ICommsStream _TheComms;
        private string ThePriorFirmwareDirectory;
        private string TheFilename;
        private StreamReader TheReader;
        private int TotalCount;
        private Form1.SingleBarProgressHandler PktHandler;
        private TalvoMex.CIEComms.IProgress TheProgressBar;

        #endregion

        #region Table printing

        /// <summary>
        /// PrintPage handler of the table reports. The title lines go across the page; each body
        /// line is a row whose '`'-separated cells fill the columns of ColDefs, the header rows in
        /// bold. Pages break as OnPrintPage's do.
        /// </summary>
        public void OnPrintReportPage(object sender, PrintPageEventArgs ev_args)
        {
            float leftMargin = ev_args.MarginBounds.Left;
            float rightMargin = ev_args.MarginBounds.Right;
            float topMargin = ev_args.MarginBounds.Top;
            float bottomMargin = ev_args.MarginBounds.Bottom;
            float lineHeight = font.GetHeight(ev_args.Graphics);
            // One line fewer than fits is used. For example, a 700-unit margin height with 13-unit
            // lines fits 53 lines and uses 52.
            int linesPerPage = (int)(ev_args.MarginBounds.Height / lineHeight) - 1;
            int lines = 0;
            string s = null;
            Font aFont = font;
            bool isHeader = false;

            while (lines < linesPerPage)
            {
                // This is read before GetNextLine, so it is the stage in force when this line is
                // fetched.
                bool isRow = _stage == PrintStage.Body;
                if ((s = GetNextLine(ReportType, out aFont, out isHeader)) == null)
                    break;
                float top = topMargin + lines * lineHeight;
                // A header row that would be the last on the page starts the next page instead.
                if (isRow && isHeader && lines == linesPerPage - 1)
                {
                    // Stepping the index back lets the next page fetch this header line again.
                    _printIndex--;
                    break;
                }

                // Lines without '`', such as blank lines and titles, are drawn as plain text.
                if (isRow && s.Contains('`'))
                {
                    string[] cells = s.Split('`');
                    float left = leftMargin;
                    // Cells beyond the ColDefs count are not drawn, so each report must define one
                    // column per cell.
                    for (int i = 0; i < cells.Length && i < ColDefs.Count; i++)
                    {
                        float width = ColDefs[i].Width;
                        StringFormat format = new StringFormat();
                        if (ColDefs[i].Justification == PrintJustification.Centre_Justify)
                            format.Alignment = StringAlignment.Center;
                        ev_args.Graphics.DrawRectangle(pen, left, top, width, lineHeight);
                        ev_args.Graphics.DrawString(cells[i], aFont, Brushes.Black, new RectangleF(left, top, width, lineHeight), format);
                        left += width;
                    }
                }
                else
                {
                    // Lines outside the body stage are always bold.
                    ev_args.Graphics.DrawString(s, isRow ? aFont : fontB, Brushes.Black, leftMargin, top, new StringFormat());
                }

                // The rule is drawn under the current line only, then cleared.
                if (_drawline)
                {
                    ev_args.Graphics.DrawLine(pen, new PointF(leftMargin, top + lineHeight), new PointF(rightMargin, top + lineHeight));
                    _drawline = false;
                }
                lines++;
            }

            // Page numbers start at 1, as set in PrintTable.
            string footer = Properties.Resources.EventLog_Page + " " + _pageNumber.ToString();
            SizeF stringSize = ev_args.Graphics.MeasureString(footer, font);
            ev_args.Graphics.DrawLine(pen, new PointF(leftMargin, bottomMargin), new PointF(rightMargin, bottomMargin));
            ev_args.Graphics.DrawString(footer, font, Brushes.Black, ((leftMargin + rightMargin) / 2) - stringSize.Width / 2, bottomMargin, new StringFormat());
            _pageNumber++;

            // s is null only when GetNextLine ran out. Otherwise the page filled up or a header
            // was pushed over.
            if (s != null)
            {
                ev_args.HasMorePages = true;
                // Every new page starts again with the title lines.
                _stage = PrintStage.Header1;
            }
            else
            {
                string end = Properties.Resources.EventLog_End;
                SizeF size = ev_args.Graphics.MeasureString(end, font);
                ev_args.Graphics.DrawString(end, font, Brushes.Black, rightMargin - size.Width, bottomMargin, new StringFormat());
                ev_args.HasMorePages = false;
            }
        }

        /// <summary>
        /// Prints a table report on the printer chosen, landscape.
        /// </summary>
        private void PrintTable(PrinterSettings ThePrinter, PrintType Type, string DocumentName)
        {
            font = new Font("Verdana", 8);
            fontB = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            fontSB = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            brush = new SolidBrush(Color.Black);
            pen = new Pen(brush);
            ReportType = Type;

            PrintDocument pd = new PrintDocument();
            pd.DefaultPageSettings.Landscape = true;
            // A new PrintDocument each time keeps handlers from stacking up over repeated prints.
            pd.PrintPage += new PrintPageEventHandler(OnPrintReportPage);
            pd.PrinterSettings.PrinterName = ThePrinter.PrinterName;
            // For example, ConfigFilename "C:\Sites\North.cfg" gives "SmartCell Device Status
            // North".
            pd.DocumentName = DocumentName + " " + System.IO.Path.GetFileNameWithoutExtension(ConfigFilename);
            // An invalid printer name only shows a message, and nothing is printed.
            if (pd.PrinterSettings.IsValid)
            {
                // The print cursor and page count must be reset before Print. Otherwise a second
                // report would resume where the last one stopped.
                _printIndex = 0;
                _pageNumber = 1;
                _stage = PrintStage.Header1;
                pd.Print();
            }
            else
            {
                new ModalDialog(Properties.Resources.EventLog_Invalid, "");
            }
        }

        #endregion

        #region Backup paths

        /// <summary>
        /// The backup paths as table rows, one table per panel and range extender: address, ident,
        /// main path, number of paths and then the level to each device of the same parent, at
        /// most eleven devices a table. The column headings come again every lines_per_page rows.
        /// </summary>
        public List<PrintLine> FlattenBackupPaths(int lines_per_page)
        {
            const int DeviceColumns = 11;
            List<PrintLine> Lines = new List<PrintLine>();
            Collection<TELLERABasicDevice> DeviceList = GetAllDevicesExcludingCIE(true);

            foreach (TELLERABasicDevice panel in GetAllParents(true))
            {
                List<TELLERABasicDevice> Children = DeviceList.Where(d => d.GetParentDevice() == panel).ToList();
                // A panel is titled by its ident and a range extender by its address.
                string Title = (panel is CIE) ? Properties.Resources.Device_Panel_Name + ": " + panel.GetIdent()?.ToString()
                                              : Properties.Resources.Device_Range_Extender_Name + ": " + panel.GetAddress();

                // The loop runs once even with no children, so an empty parent still gets its
                // title and headings; the break below then ends it. With 25 children the tables
                // take columns 0-10, 11-21 and 22-24. Every table lists all children as rows.
                for (int first = 0; first == 0 || first < Children.Count; first += DeviceColumns)
                {
                    List<TELLERABasicDevice> Columns = Children.Skip(first).Take(DeviceColumns).ToList();
                    string Heading = Properties.Resources.BackupPaths_Address + "`" + Properties.Resources.BackupPaths_Ident + "`"
                                   + Properties.Resources.BackupPaths_MainPath + "`" + Properties.Resources.BackupPaths_BackupPaths;
                    foreach (TELLERABasicDevice column in Columns)
                        Heading += "`" + column.TheAddress;

                    // The blank line keeps successive tables apart.
                    Lines.Add(new PrintLine(0, ""));
                    Lines.Add(new PrintLine(0, Title, true));
                    int rows = 0;
                    foreach (TELLERABasicDevice device in Children)
                    {
                        // lines_per_page must be above zero, since the modulo throws on zero.
                        if (rows++ % lines_per_page == 0)
                            Lines.Add(new PrintLine(0, Heading, true));
                        string Row = device.TheAddress + "`" + device.TheIdent?.ToString() + "`" + device.TheMainSignalPath + "`" + device.BackupPathsCountAdj;
                        foreach (TELLERABasicDevice column in Columns)
                        {
                            // A cell stays blank when the device has no backup path through that
                            // column's device. If there are several, the first one wins.
                            TELLERABackupPath path = device.BackupPaths.FirstOrDefault(p => p.BackupDevice != null && p.BackupDevice.GetTypeAddress() == column.GetTypeAddress());
                            Row += "`" + (path == null ? "" : path.TheBackupLevel);
                        }
                        Lines.Add(new PrintLine(0, Row));
                    }
                    if (Children.Count == 0)
                        break;
                }
            }
            return Lines;
        }

        #endregion

        #region Status and signals

        /// <summary>
        /// The devices a status or signal report covers: those selected in the matrix or plan
        /// view, else all devices but the panel.
        /// </summary>
        private Collection<TELLERABasicDevice> ReportDevices()
        {
            Collection<TELLERABasicDevice> Selected = null;
            if (CurrentView is TELLERAPlanViewNew PlanView)
                Selected = PlanView.SelectedDevices;
            else if (CurrentView is TELLERAMatrixViewNew MatrixView)
                Selected = MatrixView.SelectedDevices;
            // An empty selection, or a view of another kind, reports on every device but the
            // panel.
            if (Selected == null || Selected.Count == 0)
                Selected = GetAllDevicesExcludingCIE(true);
            return Selected;
        }

        private string SignalPath(TELLERABasicDevice device)
        {
            TELLERABasicDevice ParentDevice = device.GetParentDevice();
            if (ParentDevice is CIE)
                return Properties.Resources.SignalPath_Panel;
            if (ParentDevice is RangeExtender)
                return Properties.Resources.SignalPath_RE + ParentDevice.GetAddress();
            // This is used for devices whose parent is neither the panel nor a range extender.
            return "---";
        }

        public void PrintStatus()
        {
            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            TheStatusList = new List<PrintLine>
            {
                new PrintLine(0, Properties.Resources.EventLog_Addr + "`" + Properties.Resources.Device_Ident + "`" + Properties.Resources.Device_Path + "`"
                               + Properties.Resources.EventLog_Date + "`" + Properties.Resources.EventLog_Time + "`" + Properties.Resources.Device_Status, true)
            };
            foreach (TELLERABasicDevice device in ReportDevices())
            {
                // A device with no faults gets an empty status cell.
                string Faults = string.Join(", ", device.FaultStatus.Select(f => new Fault(f).Description));
                TheStatusList.Add(new PrintLine(0, device.GetTypeAddress() + "`" + device.GetIdent()?.ToString() + "`" + SignalPath(device) + "`"
                                                + device.StatusDate.ToShortDateString() + "`" + device.StatusDate.ToLongTimeString() + "`" + Faults));
            }
            // There are six columns for the six cells of the heading and each row.
            ColDefs = new List<ColumnDef>
            {
                new ColumnDef(60, PrintJustification.Centre_Justify),
                new ColumnDef(70, PrintJustification.Centre_Justify),
                new ColumnDef(75, PrintJustification.Centre_Justify),
                new ColumnDef(90, PrintJustification.Centre_Justify),
                new ColumnDef(90, PrintJustification.Centre_Justify),
                new ColumnDef(600, PrintJustification.Left_Justify)
            };
            PrintTable(dialog.PrinterSettings, PrintType.Status, "SmartCell Device Status");
        }

        public void PrintSignals()
        {
            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            TheSignalList = new List<PrintLine>
            {
                new PrintLine(0, Properties.Resources.EventLog_Addr + "`" + Properties.Resources.Device_Ident + "`" + Properties.Resources.Device_Path + "`"
                               + Properties.Resources.EventLog_Date + "`" + Properties.Resources.EventLog_Time + "`" + Properties.Resources.SignalStatus + "`"
                               + Properties.Resources.SignalNear + "`" + Properties.Resources.SignalFar + "`" + Properties.Resources.EventLog_Date + "`"
                               + Properties.Resources.EventLog_Time + "`" + Properties.Resources.SignalMaxNear + "`" + Properties.Resources.SignalMaxFar, true)
            };
            foreach (TELLERABasicDevice device in ReportDevices())
            {
                TheSignalList.Add(new PrintLine(0, device.GetTypeAddress() + "`" + device.GetIdent()?.ToString() + "`" + SignalPath(device) + "`"
                                                + device.SignalLevelDate.ToShortDateString() + "`" + device.SignalLevelDate.ToLongTimeString() + "`"
                                                + device.SignalStatus.Description + "`" + device.SignalLevelIn + "`" + device.SignalLevelOut + "`"
                                                + device.DailySignalDate.ToShortDateString() + "`" + device.DailySignalDate.ToLongTimeString() + "`"
                                                + device.DailyMaxSignalNear + "`" + device.DailyMaxSignalFar));
            }
            ColDefs = new List<ColumnDef> { new ColumnDef(60, PrintJustification.Centre_Justify), new ColumnDef(70, PrintJustification.Centre_Justify),
                                            new ColumnDef(75, PrintJustification.Centre_Justify) };
            // There are 3 + 9 = 12 columns, one per cell of the twelve-field heading and rows.
            for (int i = 0; i < 9; i++)
                ColDefs.Add(new ColumnDef(85, PrintJustification.Centre_Justify));
            PrintTable(dialog.PrinterSettings, PrintType.Signals, "SmartCell Signal Strengths");
        }

        /// <summary>
        /// Reads back a signal file SaveSignals wrote for this panel into the devices it names.
        /// </summary>
        public void LoadSignals()
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            openFileDialog1.Title = Properties.Resources.ResourceManager.GetString("OpenFile_SignalStrength", Properties.Resources.Culture);
            // With no FilePath the dialog opens in the current directory.
            if ((FilePath == null) || (FilePath.Length == 0))
                openFileDialog1.InitialDirectory = @".";
            else
                openFileDialog1.InitialDirectory = FilePath + @"\Diagnostics";
            openFileDialog1.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";
            openFileDialog1.FileName = "";
            openFileDialog1.FilterIndex = 0;
            openFileDialog1.DefaultExt = "*.csv";
            // RestoreDirectory puts the working directory back after the dialog.
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                return;

            // The .csv form wraps each field as "=""value""", as SaveSignals writes it.
            string StrChar = openFileDialog1.FilterIndex == 1 ? "\"=\"\"" : "";
            string EndStrChar = openFileDialog1.FilterIndex == 1 ? "\"\"\"" : "";
            StreamReader sr;
            try
            {
                sr = new StreamReader(openFileDialog1.FileName);
            }
            catch (Exception e)
            {
                // If the file cannot be opened, the error is logged and shown, and no device
                // changes.
                SELTETIA.Helpers.WriteErrorLog(e, "");
                new ModalDialog(e.Message, Properties.Resources.ErrorMessage_000);
                return;
            }
            try
            {
                // An empty file makes ReadLine return null, and the exception that follows is
                // logged by the catch below. Returning here still closes the reader in finally but
                // skips the view refresh.
                if (!sr.ReadLine().Contains("Signal Data Panel: " + GetCIEDevice().GetIdent()?.ToString()))
                {
                    new ModalDialog(Properties.Resources.ErrorMessage_017, Properties.Resources.WarningMessage_000);
                    return;
                }
                // The column headings.
                sr.ReadLine();
                while (sr.Peek() != -1)
                {
                    // The split is on bare commas, so a field holding a comma shifts every later
                    // field. Lines with fewer than twelve fields are skipped.
                    string[] lineparts = sr.ReadLine().Split(',');
                    if (lineparts.Length < 12)
                        continue;
                    for (int i = 0; i < lineparts.Length; i++)
                        lineparts[i] = lineparts[i].TrimStart(StrChar.ToCharArray()).TrimEnd(EndStrChar.ToCharArray());

                    // Devices are matched by ident in field 1. The address in field 0 is not used,
                    // and unknown idents are skipped. Fields 0 to 11 follow the signal report's
                    // column order.
                    TELLERABasicDevice device = GetDeviceByIdent(lineparts[1]);
                    if (device == null)
                        continue;
                    DateTime TheDate;
                    // Date and time are parsed as one string in the current culture. If parsing
                    // fails, the device keeps its previous value; the same holds for each field
                    // below.
                    if (DateTime.TryParse(lineparts[3] + " " + lineparts[4], out TheDate))
                        device.SignalLevelDate = TheDate;
                    foreach (SignalSetting setting in Enum.GetValues(typeof(SignalSetting)))
                    {
                        // The status is matched on its description text. If nothing matches, the
                        // old status stays.
                        if (((SignalState)setting).Description == lineparts[5])
                        {
                            device.SignalStatus = setting;
                            break;
                        }
                    }
                    int value;
                    if (int.TryParse(lineparts[6], out value)) device.SignalLevelIn = value;
                    if (int.TryParse(lineparts[7], out value)) device.SignalLevelOut = value;
                    if (DateTime.TryParse(lineparts[8] + " " + lineparts[9], out TheDate))
                        device.DailySignalDate = TheDate;
                    if (int.TryParse(lineparts[10], out value)) device.DailyMaxSignalNear = value;
                    if (int.TryParse(lineparts[11], out value)) device.DailyMaxSignalFar = value;
                }
            }
            catch (Exception e)
            {
                SELTETIA.Helpers.WriteErrorLog(e, "");
            }
            finally
            {
                sr.Close();
            }
            CurrentView?.RefreshView();
        }

        #endregion
    }
}
