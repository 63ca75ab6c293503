/*
 * Produces printed reports for the configuration, one page per PrintPage event. GetNextLine is a
 * pull-style line source: a state machine kept in _stage emits up to three header lines for the
 * chosen report type, then body lines from one of several PrintLine lists read at _printIndex, and
 * returns null when nothing is left. OnPrintPage pulls lines until the page is full or the source
 * returns null. It lays tab- and backtick-separated text out as indented columns and boxed cells,
 * draws a numbered footer, then either asks for another page or prints an end marker. When it asks
 * for another page it resets _stage to Header1 so the headers repeat. _stage, _printIndex,
 * _drawline and _pageNumber carry state between calls and pages.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;

namespace QuadeTo
{
    public partial class Configuration : DependencyObject, IDisposable
    {
        /// <summary>
        /// Returns the next line of the report chosen by printtype and moves _stage on one step per
        /// header line. The out values start as the shared font and false, so every header line
        /// uses that font and never counts as a header. A null result means the report is
        /// exhausted: the body list ran out, the stage is Footer, or the current stage has no case
        /// for printtype. Each call consumes exactly one line, so a Config report yields Header1,
        /// Header2, Header3 and then its body entries in order.
        /// </summary>
        private string GetNextLine(PrintType printtype, out Font aFont, out bool isHeader)
        {
            // Any path that assigns nothing leaves s null, and OnPrintPage reads null as the end
            // of the report.
            string s = null;
            // Each indent level adds one tab. OnPrintPage splits on tabs and moves every following
            // piece 20 units right, so the tab count becomes the visible indent.
            string indentTab = "\t";
            aFont = font;
            isHeader = false;
            // _stage lives across calls and pages, so each call continues where the previous one
            // stopped rather than starting over.
            switch (_stage)
            {
                // First header line is a report title. Every type except BOMList adds the device
                // description and ident; BOMList prints its title alone.
                case PrintStage.Header1:
                    switch (printtype)
                    {
                        case PrintType.Config:
                            s = QuadeTo.Properties.Resources.Config_Log_Header
                                + " " + GetCIEDevice().Description
                                + " " + QuadeTo.Properties.Resources.Device_Ident
                                + " " + GetCIEDevice().GetIdent();
                            _stage = PrintStage.Header2;
                            break;
                        case PrintType.Signals:
                            s = QuadeTo.Properties.Resources.SignalPrintHeader
                                + ": " + GetCIEDevice().Description
                                + " " + QuadeTo.Properties.Resources.Device_Ident
                                + " " + GetCIEDevice().GetIdent();
                            _stage = PrintStage.Header2;
                            break;
                        case PrintType.Status:
                            s = QuadeTo.Properties.Resources.StatusPrintHeader
                                + ": " + GetCIEDevice().Description
                                + " " + QuadeTo.Properties.Resources.Device_Ident
                                + " " + GetCIEDevice().GetIdent();
                            _stage = PrintStage.Header2;
                            break;
                        case PrintType.BackupPaths:
                            s = QuadeTo.Properties.Resources.BackupPaths_PrintHeader
                                + ": " + GetCIEDevice().Description
                                + " " + QuadeTo.Properties.Resources.Device_Ident
                                + " " + GetCIEDevice().GetIdent();
                            _stage = PrintStage.Header2;
                            break;
                        case PrintType.BOMList:
                            s = QuadeTo.Properties.Resources.SubMenuItem_BOM_Report;
                            _stage = PrintStage.Header2;
                            break;
                        case PrintType.ConfigDifferences:
                            // The differences report keeps the device details and puts the
                            // differences title after them, all on one line.
                            s = QuadeTo.Properties.Resources.Config_Log_Header + " " + GetCIEDevice().Description + " " + QuadeTo.Properties.Resources.Device_Ident + " " + GetCIEDevice().GetIdent() + ": " + QuadeTo.Properties.Resources.Config_Diff_Log_Header;
                            _stage = PrintStage.Header2;
                            break;
                        case PrintType.ChanScan:
                            s = QuadeTo.Properties.Resources.Channels_ScanReport + ": " + GetCIEDevice().Description + " " + QuadeTo.Properties.Resources.Device_Ident + " " + GetCIEDevice().GetIdent();
                            _stage = PrintStage.Header2;
                            break;

                    }
                    break;

                // Second header line. Config and BOMList show the project name and the config file
                // name without its extension, and ConfigDifferences names both compared
                // configurations. The other types show the print time and set _drawline so a rule
                // is drawn under this line.
                case PrintStage.Header2:
                    switch (printtype)
                    {
                        case PrintType.Config:
                            s = QuadeTo.Properties.Resources.Project_Name + "  "
                                + ProjectName
                                + "         "
                                + QuadeTo.Properties.Resources.Config_FileName + "  "
                                + Path.GetFileNameWithoutExtension(ConfigFilename);
                            _stage = PrintStage.Header3;
                            break;
                        case PrintType.Signals:
                            s = QuadeTo.Properties.Resources.Config_Log_PrintedAt
                                + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            // The flag is consumed by OnPrintPage right after this line is drawn,
                            // which ties the rule to this header line only.
                            _drawline = true;
                            _stage = PrintStage.Header3;
                            break;
                        case PrintType.Status:
                            s = QuadeTo.Properties.Resources.Config_Log_PrintedAt +
                                                " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            _drawline = true;
                            _stage = PrintStage.Header3;
                            break;
                        case PrintType.BackupPaths:
                            s = QuadeTo.Properties.Resources.Config_Log_PrintedAt +
                                                " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            _drawline = true;
                            _stage = PrintStage.Header3;
                            break;
                        case PrintType.BOMList:
                            s = QuadeTo.Properties.Resources.Project_Name + "  "
                                + ProjectName
                                + "         "
                                + QuadeTo.Properties.Resources.Config_FileName + "  "
                                + Path.GetFileNameWithoutExtension(ConfigFilename);
                            _stage = PrintStage.Header3;
                            break;
                        case PrintType.ConfigDifferences:
                            s = QuadeTo.Properties.Resources.Config_Diff_Left + " " + LeftConfigName + "   " + QuadeTo.Properties.Resources.Config_Diff_Right + " " + RightConfigName;
                            _stage = PrintStage.Header3;
                            break;
                        case PrintType.ChanScan:
                            s = QuadeTo.Properties.Resources.Config_Log_PrintedAt + " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            _drawline = true;
                            _stage = PrintStage.Header3;
                            break;
                    }
                    break;

                // Third header line. Config, BOMList and ConfigDifferences print the time here
                // with a rule under it. The other types already showed the time in the second
                // header, so they emit a spacer instead.
                case PrintStage.Header3:
                    switch (printtype)
                    {
                        case PrintType.Config:
                            s = QuadeTo.Properties.Resources.Config_Log_PrintedAt +
                                                "  " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            _drawline = true;
                            _stage = PrintStage.Body;
                            break;
                        case PrintType.Signals:
                        case PrintType.Status:
                        case PrintType.BackupPaths:
                        case PrintType.ChanScan:

                            // A single space rather than null keeps the page loop running, and
                            // OnPrintPage draws it as an empty row.
                            s = " ";
                            _stage = PrintStage.Body;
                            break;
                        case PrintType.BOMList:
                            s = QuadeTo.Properties.Resources.Config_Log_PrintedAt +
                                                " " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            _drawline = true;
                            _stage = PrintStage.Body;
                            break;
                        case PrintType.ConfigDifferences:
                            s = QuadeTo.Properties.Resources.Config_Log_PrintedAt +
                                                "  " + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
                            _drawline = true;
                            _stage = PrintStage.Body;
                            break;
                    }
                    break;

                // Each body call reads the entry at _printIndex and post-increments it. This lets
                // OnPrintPage step back by one to hand an entry back for the next page. Once the
                // index reaches Count, s stays null and the report ends.
                case PrintStage.Body:
                    switch (printtype)
                    {
                        case PrintType.Config:
                            // Config entries may be null. A null entry gives an empty string,
                            // which prints as a blank row instead of ending the report.
                            if (_printIndex < TheConfigList.Count)
                            {
                                try
                                {
                                    PrintLine item = TheConfigList[_printIndex++];
                                    s = "";

                                    if (item != null)
                                    {
                                        // Example: Indent 2 with Text "Name`Value" becomes
                                        // "\t\tName`Value". OnPrintPage skips two empty pieces and
                                        // draws the pair as a boxed cell starting 40 units in from
                                        // the left margin.
                                        for (int i = 0; i < item.Indent; i++)
                                        {
                                            s += indentTab;
                                        }
                                        s += item.Text;
                                        aFont = item.Font;
                                        isHeader = item.IsHeader;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // If reading the entry throws, the error is logged and the
                                    // method returns whatever s held at that point, which is null
                                    // if the failure came before s was set. _printIndex was
                                    // already advanced, so the failing entry is not read again.
                                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                                }
                            }
                            break;

                        case PrintType.Signals:
                            if (_printIndex < TheSignalList.Count)
                            {
                                try
                                {
                                    PrintLine item = TheSignalList[_printIndex++];
                                    // Signals, BOMList, Status, BackupPaths and ChanScan take Text
                                    // as stored, with no indent tabs added. Any column tabs must
                                    // already be inside the text.
                                    s = item.Text;
                                    aFont = item.Font;
                                    isHeader = item.IsHeader;
                                }
                                catch (Exception ex)
                                {
                                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                                }
                            }
                            break;
                        case PrintType.BOMList:
                            if (_printIndex < TheBOMList.Count)
                            {
                                try
                                {
                                    PrintLine item = TheBOMList[_printIndex++];
                                    s = item.Text;
                                    aFont = item.Font;
                                    isHeader = item.IsHeader;
                                }
                                catch (Exception ex)
                                {
                                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                                }
                            }
                            break;
                        case PrintType.Status:
                            if (_printIndex < TheStatusList.Count)
                            {
                                try
                                {
                                    PrintLine item = TheStatusList[_printIndex++];
                                    s = item.Text;
                                    aFont = item.Font;
                                    isHeader = item.IsHeader;
                                }
                                catch (Exception ex)
                                {
                                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                                }
                            }
                            break;

                        case PrintType.BackupPaths:
                            if (_printIndex < TheBackupPathsList.Count)
                            {
                                try
                                {
                                    PrintLine item = TheBackupPathsList[_printIndex++];
                                    s = item.Text;
                                    aFont = item.Font;
                                    isHeader = item.IsHeader;
                                }
                                catch (Exception ex)
                                {
                                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                                }
                            }
                            break;

                        case PrintType.ChanScan:
                            if (_printIndex < TheChanScanList.Count)
                            {
                                try
                                {
                                    PrintLine item = TheChanScanList[_printIndex++];
                                    s = item.Text;
                                    aFont = item.Font;
                                    isHeader = item.IsHeader;
                                }
                                catch (Exception ex)
                                {
                                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                                }
                            }
                            break;
                        case PrintType.ConfigDifferences:
                            // Differences entries are handled like Config entries: null gives a
                            // blank row and Indent becomes leading tabs.
                            if (_printIndex < TheDiffList.Count)
                            {
                                try
                                {
                                    PrintLine item = TheDiffList[_printIndex++];
                                    s = "";

                                    if (item != null)
                                    {
                                        for (int i = 0; i < item.Indent; i++)
                                        {
                                            s += indentTab;
                                        }
                                        s += item.Text;
                                        aFont = item.Font;
                                        isHeader = item.IsHeader;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    SELTETIA.Helpers.WriteErrorLog(ex, "");
                                }
                            }
                            break;
                    }
                    break;

                // Every branch of the footer stage leaves s null, so reaching this stage ends the
                // report.
                case PrintStage.Footer:
                    switch (printtype)
                    {
                        case PrintType.Config:
                            break;
                        case PrintType.Signals:
                            break;
                        case PrintType.Status:
                            break;
                        case PrintType.BackupPaths:
                            break;
                        case PrintType.BOMList:
                            break;
                        case PrintType.ConfigDifferences:
                            break;
                    }
                    break;
            }
            return s;
        }
        /// <summary>
        /// PrintPage handler that draws one page per call. It fills up to linesPerPage rows from
        /// GetNextLine, then draws the footer, and sets HasMorePages from whether lines remain.
        /// Before the first page, _stage must be Header1, _printIndex must be zero and _pageNumber
        /// must hold the first page number. This method resets only _stage, and only between pages
        /// of the same run.
        /// </summary>
        public void OnPrintPage(Object sender, PrintPageEventArgs ev_args)
        {
            int linesPerPage = 0;
            float publicHeight = 0;
            int lines = 0;
            float leftMargin = ev_args.MarginBounds.Left;
            float rightMargin = ev_args.MarginBounds.Right;
            float topMargin = ev_args.MarginBounds.Top;
            float bottomMargin = ev_args.MarginBounds.Bottom;
            string s = null;
            Font aFont = font;
            bool isHeader = false;

            // A backtick splits a tab piece into columns. The char array form feeds Split and the
            // string form feeds Contains.
            char[] firstColumnSeparator = new char[] { '`' };
            string columnSplitter = "`";
            // Example: a margin height of 1000 and a line height of 20 give 1000 / 20 = 50, minus
            // 1 = 49 rows. The integer cast drops any partial row.
            linesPerPage = (int)(ev_args.MarginBounds.Height / (font.GetHeight(ev_args.Graphics))) - 1;
            // Because of the assignment inside the condition, s keeps the last line fetched. After
            // the loop, s is null only when GetNextLine ran out.
            while ((lines < linesPerPage) && ((s = GetNextLine(ReportType, out aFont, out isHeader)) != null))
            {
                // Row position uses the base font height for every row, whatever font the row
                // itself is drawn in. With a top margin of 100 and height 20, row 3 starts at 160.
                publicHeight = topMargin + (lines * font.GetHeight(ev_args.Graphics));
                // A header that would land in the last row is handed back so it starts the next
                // page with its content below it. Only body entries can carry isHeader true, and
                // only they advance _printIndex, so stepping back by one re-queues exactly this
                // line.
                if (isHeader && lines == (linesPerPage - 1))
                {
                    _printIndex--;
                    break;
                }

                if (s.Contains('\t'))  //Булевая переменная. Содержит ли строка эту последовательность знаков. Если да - то делим строку. 
                {
                    // Example: "\tA`B\tC" splits into "", "A`B" and "C". The empty piece is drawn
                    // at leftMargin, A and B at leftMargin+20 and leftMargin+270, and C at
                    // leftMargin+40.
                    string[] elements = s.Split('\t');
                    float leftPos = leftMargin;

                    // Split returns at least one element, so this block runs for every tabbed
                    // line.
                    if (elements.Any())
                    {
                        // The first two pieces draw a backtick pair as two unboxed columns 250
                        // units apart in the line's font. A piece with no backtick is drawn in
                        // fontB.
                        if (elements[0].Contains(columnSplitter))
                        {
                            // lineElements[1] exists because Contains guaranteed at least one
                            // backtick. Parts after the second are not drawn for these pieces.
                            string[] lineElements = elements[0].Split(firstColumnSeparator);
                            ev_args.Graphics.DrawString(lineElements[0], aFont, Brushes.Black, leftPos, publicHeight, new StringFormat());
                            ev_args.Graphics.DrawString(lineElements[1], aFont, Brushes.Black, leftPos + 250, publicHeight, new StringFormat());
                        }
                        else
                        {
                            ev_args.Graphics.DrawString(elements[0], fontB, Brushes.Black, leftPos, publicHeight, new StringFormat());
                        }

                        // Every piece, drawn or empty, moves the next one 20 units right. This is
                        // how leading tabs turn into indentation.
                        leftPos += 20;

                    }
                    if (elements.Count() > 1)
                    {
                        if (elements[1].Contains(columnSplitter))
                        {
                            string[] lineElements = elements[1].Split(firstColumnSeparator);
                            ev_args.Graphics.DrawString(lineElements[0], aFont, Brushes.Black, leftPos, publicHeight, new StringFormat());
                            ev_args.Graphics.DrawString(lineElements[1], aFont, Brushes.Black, leftPos + 250, publicHeight, new StringFormat());
                        }
                        else
                        {
                            ev_args.Graphics.DrawString(elements[1], fontB, Brushes.Black, leftPos, publicHeight, new StringFormat());
                        }

                        leftPos += 20;
                    }
                    // From the third piece on, a backtick piece becomes a table cell. The box runs
                    // from leftPos to 760 with a divider at 425, the first part sits at leftPos
                    // and the second at 425. 425, 760 and 1000 are fixed page positions, not
                    // offset by leftMargin, so the columns line up on every row whatever the
                    // indent.
                    if (elements.Count() > 2)
                    {
                        if (elements[2].Contains(columnSplitter))
                        {
                            string[] lineElements = elements[2].Split(firstColumnSeparator);
                            // Vertical edges span one base-font row, from the row top to the row
                            // bottom, at leftPos, 425 and 760.
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(leftPos, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(425, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(425, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight));


                            // Bottom and top edges of the box. Each row's top is the previous
                            // row's bottom, so stacked cells share an edge and read as one table.
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)));
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight), new PointF(760, publicHeight));



                            ev_args.Graphics.DrawString(lineElements[0], aFont, Brushes.Black, leftPos, publicHeight, new StringFormat());
                            ev_args.Graphics.DrawString(lineElements[1], aFont, Brushes.Black, 425, publicHeight, new StringFormat());
                            // A third part adds a further cell from 760 to 1000. Only three sides
                            // are drawn because the edge at 760 already exists, and the text
                            // starts at 765, 5 units inside it.
                            if (lineElements.Count() > 2)
                            {
                                ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight), new PointF(760, publicHeight));
                                ev_args.Graphics.DrawString(lineElements[2], aFont, Brushes.Black, 765, publicHeight, new StringFormat());
                            }
                        }
                        else
                        {
                            ev_args.Graphics.DrawString(elements[2], fontB, Brushes.Black, leftPos, publicHeight, new StringFormat());
                        }
                        leftPos += 20;
                    }
                    // The fourth to seventh pieces repeat the same cell drawing, each at its own
                    // leftPos after 20 units per preceding piece.
                    if (elements.Count() > 3)
                    {
                        if (elements[3].Contains(columnSplitter))
                        {
                            string[] lineElements = elements[3].Split(firstColumnSeparator);
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(leftPos, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(425, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(425, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight));


                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)));
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight), new PointF(760, publicHeight));
                            ev_args.Graphics.DrawString(lineElements[0], aFont, Brushes.Black, leftPos, publicHeight, new StringFormat());
                            ev_args.Graphics.DrawString(lineElements[1], aFont, Brushes.Black, 425, publicHeight, new StringFormat());
                            if (lineElements.Count() > 2)
                            {
                                ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight), new PointF(760, publicHeight));
                                ev_args.Graphics.DrawString(lineElements[2], aFont, Brushes.Black, 765, publicHeight, new StringFormat());
                            }
                        }
                        else
                        {
                            ev_args.Graphics.DrawString(elements[3], fontB, Brushes.Black, leftPos, publicHeight, new StringFormat());
                        }
                        leftPos += 20;
                    }
                    if (elements.Count() > 4)
                    {
                        if (elements[4].Contains(columnSplitter))
                        {
                            string[] lineElements = elements[4].Split(firstColumnSeparator);
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(leftPos, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(425, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(425, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight));


                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)));
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight), new PointF(760, publicHeight));



                            ev_args.Graphics.DrawString(lineElements[0], aFont, Brushes.Black, leftPos, publicHeight, new StringFormat());
                            ev_args.Graphics.DrawString(lineElements[1], aFont, Brushes.Black, 425, publicHeight, new StringFormat());
                            if (lineElements.Count() > 2)
                            {
                                ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight), new PointF(760, publicHeight));
                                ev_args.Graphics.DrawString(lineElements[2], aFont, Brushes.Black, 765, publicHeight, new StringFormat());
                            }
                        }
                        else
                        {
                            ev_args.Graphics.DrawString(elements[4], fontB, Brushes.Black, leftPos, publicHeight, new StringFormat());
                        }
                        leftPos += 20;
                    }
                    if (elements.Count() > 5)
                    {
                        if (elements[5].Contains(columnSplitter))
                        {
                            string[] lineElements = elements[5].Split(firstColumnSeparator);
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(leftPos, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(425, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(425, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight));


                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)));
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight), new PointF(760, publicHeight));



                            ev_args.Graphics.DrawString(lineElements[0], aFont, Brushes.Black, leftPos, publicHeight, new StringFormat());
                            ev_args.Graphics.DrawString(lineElements[1], aFont, Brushes.Black, 425, publicHeight, new StringFormat());
                            if (lineElements.Count() > 2)
                            {
                                ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight), new PointF(760, publicHeight));
                                ev_args.Graphics.DrawString(lineElements[2], aFont, Brushes.Black, 765, publicHeight, new StringFormat());
                            }
                        }
                        else
                        {
                            ev_args.Graphics.DrawString(elements[5], fontB, Brushes.Black, leftPos, publicHeight, new StringFormat());
                        }
                        leftPos += 20;
                    }
                    // The seventh piece is the last one drawn; tab pieces after it are not
                    // rendered.
                    if (elements.Count() > 6)
                    {
                        if (elements[6].Contains(columnSplitter))
                        {
                            string[] lineElements = elements[6].Split(firstColumnSeparator);
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(leftPos, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(425, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(425, publicHeight));
                            ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight));


                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)));
                            ev_args.Graphics.DrawLine(pen, new PointF(leftPos, publicHeight), new PointF(760, publicHeight));



                            ev_args.Graphics.DrawString(lineElements[0], aFont, Brushes.Black, leftPos, publicHeight, new StringFormat());
                            ev_args.Graphics.DrawString(lineElements[1], aFont, Brushes.Black, 425, publicHeight, new StringFormat());
                            if (lineElements.Count() > 2)
                            {
                                ev_args.Graphics.DrawLine(pen, new PointF(760, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight + font.GetHeight(ev_args.Graphics)), new PointF(1000, publicHeight));
                                ev_args.Graphics.DrawLine(pen, new PointF(1000, publicHeight), new PointF(760, publicHeight));
                                ev_args.Graphics.DrawString(lineElements[2], aFont, Brushes.Black, 765, publicHeight, new StringFormat());
                            }
                        }
                        else
                        {
                            ev_args.Graphics.DrawString(elements[6], fontB, Brushes.Black, leftPos, publicHeight, new StringFormat());
                        }
                        leftPos += 20;
                    }
                }
                else
                {
                    // An untabbed line is drawn whole at the left margin in fontB. Backticks are
                    // not treated as column marks here, and the line's own font is not used.
                    ev_args.Graphics.DrawString(s, fontB, Brushes.Black,
                       leftMargin, publicHeight, new StringFormat());
                }

                // A header stage set _drawline for this line. The rule runs along the row bottom
                // from margin to margin and is then cleared, so no other row gets one.
                if (_drawline)
                {
                    ev_args.Graphics.DrawLine(pen,
                        new PointF(leftMargin, publicHeight + font.GetHeight(ev_args.Graphics)),
                            new PointF(rightMargin, publicHeight + font.GetHeight(ev_args.Graphics)));
                    _drawline = false;
                }

                lines++;
            }
            // The footer is drawn on every page, including the last, after the rows are done.
            string footer = QuadeTo.Properties.Resources.EventLog_Page + " " + _pageNumber.ToString();

            SizeF stringSize = new SizeF();

            // aFont holds the font from the last GetNextLine call. When the report has ended this
            // is the base font, because GetNextLine resets it before returning null.
            stringSize = ev_args.Graphics.MeasureString(footer, aFont);
            ev_args.Graphics.DrawLine(pen,
                   new PointF(leftMargin, bottomMargin),
                        new PointF(rightMargin, bottomMargin));

            // Centred on the margin midpoint. With margins 100 and 750 and a text width of 60, x =
            // 425 - 30 = 395. The text top sits on bottomMargin, so the footer prints just below
            // the rule.
            ev_args.Graphics.DrawString(footer, aFont, Brushes.Black, ((leftMargin + rightMargin) / 2) - stringSize.Width / 2, bottomMargin, new StringFormat());

            // Incremented after drawing, so the number printed is the value this call started
            // with.
            _pageNumber++;
            // A non-null s means the loop stopped on the row limit or on the header hand-back, so
            // another page is requested. Resetting _stage makes that page begin with the full
            // header block, while _printIndex continues from where this page stopped.
            if (s != null)
            {
                ev_args.HasMorePages = true;
                _stage = PrintStage.Header1;
                return;
            }
            else
            {
                {
                    // The end marker is right-aligned at the same height as the page number.
                    // Setting HasMorePages to false ends the job, and _stage and _printIndex are
                    // left as they are, so a new print run needs them reset first.
                    string end = QuadeTo.Properties.Resources.EventLog_End;
                    SizeF size = ev_args.Graphics.MeasureString(end, aFont);

                    ev_args.Graphics.DrawString(end, aFont, Brushes.Black, rightMargin - size.Width, bottomMargin, new StringFormat());
                    ev_args.HasMorePages = false;
                }
            }
        }
    }
}
