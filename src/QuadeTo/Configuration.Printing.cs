/*
 * Prints and exports configuration reports. Each print entry point shows a WinForms print dialog,
 * builds a flat list of PrintLine rows with a Flatten method and passes it to an overload. That
 * overload sets the fonts, brush, pen, the report's list field, ReportType and, for the tabular
 * reports, the column widths. It then resets _printIndex, _pageNumber and _stage before
 * PrintDocument.Print raises PrintPage events on OnPrintReportPage or OnPrintPage. Backup paths
 * can also be saved to and loaded from a comma-separated file whose layout both methods share: a
 * title line per panel, a header row of five fixed columns plus one column per device, then one
 * row per device. The bill of materials is saved the same way from '`'-separated lines, and
 * Headers is one field that the save, load and channel-scan code each reset before use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Xml.Serialization;
using System.IO;
using CaldaTia;
using System.Drawing;
using System.Windows.Controls;
using System.Drawing.Printing;
using System.Windows.Forms;
using SELTETIA;
using System.Collections.ObjectModel;
using System.Linq;
using System.Diagnostics;
using System.Data.SqlTypes;
using QuadeTo.Properties;
using System.Windows.Media;
using Newtonsoft.Json;
using static QuadeTo.Project;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.StartPanel;

namespace QuadeTo
{
    public partial class Configuration : DependencyObject, IDisposable
    {
        #region Backup Paths

        //****************************************************************************************************
        //
        // This is for printing the Backup Paths
        //
        //****************************************************************************************************
        private enum PrintStage { Header1, Header2, Header3, Body, Footer, Info, Page };

        /// <summary>
        /// Shows the print dialog and prints the backup paths, flattened with the argument 38, on
        /// the printer the user picked; a cancelled dialog prints nothing.
        /// </summary>
        public void PrintBackupPaths()
        {
            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
                PrintBackupPaths(dialog.PrinterSettings, FlattenBackupPaths(38));
        }

        /// <summary>
        /// Prints an already flattened list of backup-path lines; TheBackupPathsList is set to the
        /// caller's list itself, not a copy of it.
        /// </summary>
        public void PrintBackupPaths(PrinterSettings ThePrinter, List<PrintLine> BackupPathList)
        {
            // These drawing fields are created anew on every print call; fontB and fontSB are
            // built here with the same family, size and style.
            font = new Font("Verdana", 8);
            fontB = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            fontSB = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            brush = new SolidBrush(System.Drawing.Color.Black);
            pen = new System.Drawing.Pen(brush);
            TheBackupPathsList = new List<PrintLine>();
            TheBackupPathsList = BackupPathList;

            PrintDocument pd = new PrintDocument();
            // Printed landscape, like the channel scan, BOM and differences reports; only the
            // configuration report keeps the default orientation.
            pd.DefaultPageSettings.Landscape = true;
            ReportType = PrintType.BackupPaths;

            // Four fixed columns of differing widths come first, all centred.
            ColDefs = new List<ColumnDef>()
            {
                    new ColumnDef(60, PrintJustification.Centre_Justify),
                    new ColumnDef(70, PrintJustification.Centre_Justify),
                    new ColumnDef(75, PrintJustification.Centre_Justify),
                    new ColumnDef(100, PrintJustification.Centre_Justify)
            };

            // Adds 60-wide columns until there are 15: starting from 4, the count reaches 15 on
            // the 11th addition and the check breaks out, so the twelfth pass never runs.
            for (int i = 0; i < 12; i++)
            {
                ColDefs.Add(new ColumnDef(60, PrintJustification.Centre_Justify));
                if (ColDefs.Count >= 15)
                    break;
            }

            // Only the printer name is taken from the dialog's settings; other choices made there,
            // such as copies or page range, are not carried over to pd.
            pd.PrintPage += new PrintPageEventHandler(OnPrintReportPage);
            pd.PrinterSettings.PrinterName = ThePrinter.PrinterName;
            pd.DocumentName = "SmartCell Backup Paths Status " + Path.GetFileNameWithoutExtension(ConfigFilename);
            // IsValid is checked after the name is set, so it tests the printer the user chose.
            if (pd.PrinterSettings.IsValid)
            {
                // Reset for each job: these are fields of the Configuration, so values left by an
                // earlier print would otherwise carry over into this one.
                _printIndex = 0;
                _pageNumber = 1;
                _stage = PrintStage.Header1;
                pd.Print();
            }
            else
            {
                // An invalid printer is reported through a ModalDialog and nothing is printed.
                ModalDialog mdg = new ModalDialog(Properties.Resources.EventLog_Invalid, "");
            }
        }


        /// <summary>
        /// Save the Backup Paths to a MS Excel CSV file.
        /// </summary>
        public void SaveBackupPaths()
        {

            SaveFileDialog dialog = new SaveFileDialog
            {
                Title = "Save Backup Paths As"
            };
            string separator = "";
            string startText = "";
            string endText = "";
            TextWriter theFile;
            string TheData;

            // With no configuration path, the dialog starts in the working directory.
            if (FilePath == null || FilePath.Length == 0)
                dialog.InitialDirectory = ".";
            else
                dialog.InitialDirectory = FilePath;
            // Filter 1 is .csv and filter 2 is .txt; the FilterIndex read after the dialog closes
            // chooses the field wrapping below.
            dialog.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";
            dialog.FileName = "";
            dialog.FilterIndex = 0;
            dialog.DefaultExt = "*.csv";
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The file is created before any data is built; if that fails, the error is
                    // logged and shown and the method returns without writing.
                    theFile = File.CreateText(dialog.FileName);
                }
                catch (Exception ex)
                {
                    ex.WriteErrorLog();
                    ModalDialog mdg = new ModalDialog(Properties.Resources.ErrorMessage_016 + ex.Message, Properties.Resources.ErrorMessage_000);

                    return;
                }

                // FilterIndex counts filters from 1. The .csv choice writes bare fields, while the
                // .txt choice wraps each field as "=""value""", so an address 1 is written as
                // "=""1""", the form LoadBackupPaths trims off again.
                switch (dialog.FilterIndex)
                {
                    case 1:
                        separator = ",";
                        startText = "";
                        endText = "";
                        break;
                    case 2:
                        separator = ",";
                        startText = "\"=\"\"";
                        endText = "\"\"\"";
                        break;
                }

                List<string> outTextList = new List<string>();
                List<TELLERABasicDevice> PanelList = new List<TELLERABasicDevice>();

                bool PanelRemoved = true;
                // DeviceList is fetched once and scanned again for every panel in the loop below.
                Collection<TELLERABasicDevice> DeviceList = GetAllDevicesExcludingCIE(PanelRemoved);
                int indexCol = 0;

                // Headers is rebuilt for each panel, so after the loop it holds only the last
                // panel's columns.
                Headers = new List<HeaderType>();

                // Create all columns - a row needs to be created for each device group
                foreach (var panel in GetAllParents(PanelRemoved))
                {
                    // Per-panel state is cleared so each section's header row and column indexes
                    // start afresh.
                    PanelList.Clear();
                    Headers.Clear();
                    indexCol = 0;

                    // Five fixed columns, with no separator after the fifth, because each device
                    // column below adds its own leading separator; LoadBackupPaths reads device
                    // columns from index 5 on.
                    TheData = startText + Properties.Resources.BackupPaths_Address + endText + separator;
                    TheData = TheData + startText + Properties.Resources.Device_Edit_034 + endText + separator;
                    TheData = TheData + startText + Properties.Resources.BackupPaths_Ident + endText + separator;
                    TheData = TheData + startText + Properties.Resources.BackupPaths_MainPath + endText + separator;
                    TheData = TheData + startText + Properties.Resources.BackupPaths_BackupPaths + endText;

                    foreach (var device in DeviceList)
                    {
                        // Only devices whose parent is this panel get a column here. Example: a
                        // panel with devices A and B gives header columns for A and B with indexes
                        // 0 and 1.
                        if (device.GetParentDevice() == panel)
                        {
                            PanelList.Add(device);
                            // Index here is the position among this panel's devices; the
                            // column holds each device's path to this header's device.
                            var header = new HeaderType(device.TheAddress, indexCol++, device.GetIdent().ToString());
                            Headers.Add(header);

                            TheData = TheData + separator + startText + header.Header + endText;
                        }
                    }

                    // LoadBackupPaths requires the first line to contain "Control Panel: "
                    // followed by this configuration's panel ident, and finds sections by the
                    // literal words "Control Panel" or "Range Extender", not by these resource
                    // strings.
                    if (panel.GetType() == typeof(CIE))
                        outTextList.Add(Properties.Resources.Device_Panel_Name + ": " + panel.GetIdent()?.ToString());
                    else
                    {
                        // The blank line written before each range extender title is what ends the
                        // previous section when the file is loaded.
                        outTextList.Add("");
                        outTextList.Add(Properties.Resources.Device_Range_Extender_Name + ": " + panel.GetAddress());
                    }
                    outTextList.Add(TheData);

                    // One row per device of this panel; the row's first and third fields, address
                    // and ident, are what LoadBackupPaths matches a row on.
                    foreach (var tableitem in PanelList)
                    {
                        TheData = startText + tableitem.TheAddress + endText;
                        TheData = TheData + separator + startText + tableitem.DeviceType.Value.ToString() + endText;
                        TheData = TheData + separator + startText + tableitem.TheIdent?.ToString() + endText;
                        TheData = TheData + separator + startText + tableitem.TheMainSignalPath + endText;
                        // BackupPathsCountAdj fills the fifth fixed column, after the main signal
                        // path.
                        TheData = TheData + separator + startText + tableitem.BackupPathsCountAdj + endText;

                        // The level of the path to each header's device, as the refresh keeps
                        // them; empty where the device has no path to it
                        foreach (var header in Headers)
                        {
                            TheData = TheData + separator + startText + tableitem.BackupPaths.Find(path => path.BackupDeviceTypeAddress == header.Header)?.TheBackupLevel + endText;
                        }
                        outTextList.Add(TheData);
                    }
                }
                // All lines are buffered and written only after every section is built, then
                // flushed and closed.
                foreach (var item in outTextList)
                {
                    theFile.WriteLine(item);
                }
                theFile.Flush();
                theFile.Close();
            }
        }

        /// <summary>
        /// Load the Backup Paths from a MS Excel CSV file.
        /// </summary>
        public void LoadBackupPaths()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            string line;
            // Fields are split on plain commas, matching how SaveBackupPaths joins them.
            char[] listDelimiter = new char[1] { ',' };
            string[] segments;
            int i;
            bool PanelRemoved = true;

            dialog.Title = Properties.Resources.OpenFile_BackupPaths;

            if (FilePath == null || FilePath.Length == 0)
                dialog.InitialDirectory = ".";
            else
                dialog.InitialDirectory = FilePath;
            dialog.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";
            dialog.FileName = "";
            dialog.FilterIndex = 0;
            dialog.DefaultExt = "*.csv";
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamReader file = new StreamReader(dialog.FileName);

                // Headers may still hold columns from an earlier save or load, so it is emptied or
                // created first.
                if (Headers != null)
                    Headers.Clear();
                else
                    Headers = new List<HeaderType>();

                Collection<TELLERABasicDevice> DeviceList = GetAllDevicesExcludingCIE(PanelRemoved);

                // Load all backup path values from above list - match address and ident for the devices
                // Process the entire file and add whatever matches (for whatever configuration was specified)
                // This is the first line
                try
                {
                    // An empty file gives a null line here, which throws when tested and is caught
                    // and logged below.
                    line = file.ReadLine();
                    // The first line must name this configuration's panel; a file from another
                    // configuration is refused with a warning, and the reader is closed before
                    // returning.
                    if (!line.Contains("Control Panel: " + GetCIEDevice().GetIdent()?.ToString()))
                    {
                        ModalDialog mdg = new ModalDialog(Properties.Resources.ErrorMessage_017, Properties.Resources.WarningMessage_000);
                        file.Close();
                        return;
                    }

                    // Outer loop: skips lines until one holds a section marker, then lets the
                    // inner loop consume that section.
                    do
                    {
                        if (line.Contains("Control Panel") || line.Contains("Range Extender"))
                        {
                            // Inner loop: reads the section's lines up to a blank line or the end
                            // of the file.
                            do
                            {
                                line = file.ReadLine();
                                // A blank line ends the section. The next line, the following
                                // section's title, is read so the outer loop's test sees its
                                // marker; at the end of the file the loop just stops.
                                if (line == "")
                                {
                                    if (file.Peek() == -1)
                                        break;
                                    else
                                    {
                                        line = file.ReadLine();
                                        break;
                                    }
                                }
                                // Separate out the data fields using list from line, without the
                                // "=""...""" a .txt save wraps each of them in
                                segments = line.Split(listDelimiter).Select(field => field.Trim('"', '=')).ToArray();
                                // The header row is recognised by "Address" in its first field;
                                // each section has its own, so Headers is rebuilt per section.
                                if (segments[0].Contains("Address"))
                                {
                                    Headers.Clear();
                                    // Fields from index 5 on are device columns. Each one whose
                                    // address matches a device becomes a header whose Index is its
                                    // position in the row, not a device count as in the save:
                                    // column 7 stores Index 7 and rows are read at segments[7].
                                    // Unmatched columns are left out and their cells ignored.
                                    for (i = 5; i < segments.Count(); i++)
                                    {
                                        foreach (var device in DeviceList)
                                        {
                                            // Only the first device with that address is used for
                                            // the column.
                                            if (device.TheAddress == segments[i])
                                            {
                                                var header = new HeaderType(segments[i], i, device.GetIdent().ToString());
                                                Headers.Add(header);
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // A data row applies to the first device whose address and
                                    // ident text match fields 0 and 2; a row that matches no
                                    // device changes nothing.
                                    foreach (var device in DeviceList)
                                    {
                                        if (device.TheAddress == segments[0] && device.TheIdent.ToString() == segments[2])
                                        {
                                            // The row gives the device its paths afresh, as a
                                            // refresh does: one to each column's device that has a
                                            // level (as saved, "25 dB"), strongest first.
                                            device.BackupPaths.Clear();
                                            foreach (var header in Headers)
                                            {
                                                // An empty cell means no path to that column's
                                                // device, so none is added.
                                                if (segments[header.Index] == "")
                                                    continue;
                                                // Added with Unknown status and 0, then filled in
                                                // below; i is reused to index the new entry.
                                                device.BackupPaths.Add(new TELLERABackupPath(device, GetDeviceByIdent(header.Ident), SignalSetting.Unknown, 0));
                                                i = device.BackupPaths.Count - 1;
                                                // Worked levels: "25 dB" parses to 25, which is at
                                                // least 20 and gives GoodSignal; "12 dB" gives 12
                                                // and LowSignal; "0 dB" or a negative level gives
                                                // Offline.
                                                if (int.TryParse(segments[header.Index].Replace(" dB", ""), out int level))
                                                {
                                                    device.BackupPaths[i].BackupLevel = level;
                                                    device.BackupPaths[i].BackupDevice = GetDeviceByIdent(header.Ident);
                                                    if (level >= 20)
                                                        device.BackupPaths[i].BackupStatus = SignalSetting.GoodSignal;
                                                    else if (level > 0)
                                                        device.BackupPaths[i].BackupStatus = SignalSetting.LowSignal;
                                                    else
                                                        device.BackupPaths[i].BackupStatus = SignalSetting.Offline;
                                                }
                                                else
                                                {
                                                    // Text that does not parse, for example "n/a", still
                                                    // leaves a path, at level 0 and Offline.
                                                    device.BackupPaths[i].BackupLevel = 0;
                                                    device.BackupPaths[i].BackupStatus = SignalSetting.Offline;
                                                    device.BackupPaths[i].BackupDevice = GetDeviceByIdent(header.Ident);
                                                }
                                            }
                                            // Paths were added in column order; SortBackupPaths
                                            // reorders them once the whole row is applied.
                                            device.SortBackupPaths();
                                            // Stops at the first matching device, so a row is
                                            // applied only once.
                                            break;
                                        }
                                    }
                                }
                            } while (file.Peek() != -1);
                        }
                        else
                            line = file.ReadLine();
                    }
                    while (file.Peek() != -1);
                }
                catch (Exception e)
                {
                    // Any exception, such as a row with fewer fields than a header's Index, ends
                    // the whole load; it is logged, and rows already applied keep their new paths.
                    e.WriteErrorLog();
                }
                file.Close();

                // The current view, if there is one, is refreshed so it shows the loaded paths.
                if (CurrentView != null)
                    CurrentView.RefreshView();
            }
        }

        #endregion

        #region Channel Scan
        /// <summary>
        /// Builds the channel scan report from the current view: one heading line and one line per
        /// channel, with fields joined by '`'. When the current view is not a TELLERAChannelScan,
        /// the list comes back empty.
        /// </summary>
        public List<PrintLine> FlattenChanScan(int lines_per_page)
        {
            List<PrintLine> RetVal = new List<PrintLine>();
            string TheText;
            string Separator = "`";

            // fontSB is set here as well as in PrintChanScan.
            fontSB = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Bold);

            // Headers is left empty for this report.
            Headers = new List<HeaderType>();

            TELLERAChannelScan TELLERAChanScanCurrentView;
            TELLERAChanScanCurrentView = CurrentView as TELLERAChannelScan;
            if (TELLERAChanScanCurrentView != null)
            {
                TheText = Properties.Resources.ChanScan_Channel + Separator +
                        Properties.Resources.ChanScan_Min + Separator +
                        Properties.Resources.ChanScan_Max + Separator +
                        Properties.Resources.ChanScan_Avg + Separator +
                        Properties.Resources.ChanScan_Assign;

                // The heading line is built with true as its third argument and channel lines with
                // false.
                RetVal.Add(new PrintLine(1, TheText, true));

                foreach (var cs in TELLERAChanScanCurrentView.Channels)
                {
                    // "N4" gives four decimals with group separators, so 1234.5 prints as
                    // 1,234.5000 in an en-US culture. The Max column shows SignalStrength, and the
                    // last column holds "*" only for channels marked OneOfBestChannel.
                    TheText = cs.Channel.ToString() + Separator +
                    cs.MinValue.ToString("N4") + Separator +
                    cs.SignalStrength.ToString("N4") + Separator +
                    cs.AverageValue.ToString("N4") + Separator +
                    (cs.OneOfBestChannel ? "*" : "");

                    RetVal.Add(new PrintLine(1, TheText, false));
                }
            }

            return (RetVal);
        }

        /// <summary>
        /// Shows the print dialog and prints the channel scan lines, flattened with the argument
        /// 38.
        /// </summary>
        public void PrintChanScan()
        {
            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
                PrintChanScan(dialog.PrinterSettings, FlattenChanScan(38));
        }

        /// <summary>
        /// Prints channel scan lines on the printer named in ThePrinter.
        /// </summary>
        public void PrintChanScan(PrinterSettings ThePrinter, List<PrintLine> ChanScanList)
        {
            font = new Font("Verdana", 8);
            fontB = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            fontSB = new Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            brush = new SolidBrush(System.Drawing.Color.Black);
            pen = new System.Drawing.Pen(brush);
            TheChanScanList = new List<PrintLine>();
            TheChanScanList = ChanScanList;

            PrintDocument pd = new PrintDocument();
            pd.DefaultPageSettings.Landscape = true;
            ReportType = PrintType.ChanScan;

            // Five columns, one per '`'-separated field of a FlattenChanScan line: channel, min,
            // max, average and the best-channel mark.
            ColDefs = new List<ColumnDef>()
            {
                    new ColumnDef(60, PrintJustification.Centre_Justify),
                    new ColumnDef(150, PrintJustification.Centre_Justify),
                    new ColumnDef(150, PrintJustification.Centre_Justify),
                    new ColumnDef(150, PrintJustification.Centre_Justify),
                    new ColumnDef(50, PrintJustification.Centre_Justify)
            };

            pd.PrintPage += new PrintPageEventHandler(OnPrintReportPage);
            pd.PrinterSettings.PrinterName = ThePrinter.PrinterName;
            pd.DocumentName = "SmartCell Channel Scan Values " + Path.GetFileNameWithoutExtension(ConfigFilename);
            if (pd.PrinterSettings.IsValid)
            {
                _printIndex = 0;
                _pageNumber = 1;
                _stage = PrintStage.Header1;
                // Unlike the backup paths and BOM reports, a failure while printing is caught here
                // and shown with its message.
                try
                {
                    pd.Print();
                }
                catch (Exception e)
                {
                    ModalDialog mdDg = new ModalDialog("Unable to print: " + e.Message, Properties.Resources.ErrorMessage_000);
                }
            }
            else
            {
                ModalDialog mdg = new ModalDialog(Properties.Resources.EventLog_Invalid, "");
            }
        }
        #endregion

        #region General Methods

        // Used by outside class to the configuration
        public delegate void FileLoadedCallback(object data);
        /// <summary>
        /// Holds the callback given through AddBrowserCallback.
        /// </summary>
        private event FileLoadedCallback OnBrowserCallback;

        /// <summary>
        /// Passes the optional callback on to Load, with true as its first argument.
        /// </summary>
        public bool LoadConfig(FileLoadedCallback onBrowserCallback = null)
        {
            return Load(true, onBrowserCallback);
        }

        public void AddBrowserCallback(FileLoadedCallback callback)
        {
            // Clearing before adding replaces any earlier callback instead of chaining them, so
            // only the last one passed is kept; a null callback leaves none.
            OnBrowserCallback = null;
            OnBrowserCallback += callback;
        }

        /// <summary>
        /// Notification used for event dispatching from the Configuration Object
        /// </summary>
        public delegate void OnNotifyChange();

        /// <summary>
        /// This signal is used for outside dispatch notification
        /// </summary>
        public event OnNotifyChange onChangeEvent;
        #endregion

        /// <summary>
        /// This shall set the configuration description that is shown on the 
        /// Configuration Details window.
        /// 
        /// It will NOT cause the Configuration file to be saved.  That will result 
        /// in the Configuration file to be marked as modified and will require the 
        /// user to save the Configuration file.
        /// </summary>
        /// <param name="TheDescription">Description to save in the Configuration File</param>
        public void SetConfigurationDescription(String TheDescription)
        {
            // Set the description 
            ConfigurationDescription = TheDescription;

            // Mark as undated so there is no warning
            _Updated = true;
        }

        /// <summary>
        /// Called to print the current view out.
        /// </summary>
        public void PrintConfig()
        {
            // After OK, the pack type's name picks the flattener: Pack2, Pack3 and CIE use
            // FlattenCIEConfig, IZM and VZM use FlattenIZMConfig, and any other name prints
            // nothing. Both flatteners receive the chosen printer settings.
            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
                switch (SelectedPackType.ToString())
                {
                    case "Pack2":
                    case "Pack3":
                    case "CIE":
                        PrintConfig(dialog.PrinterSettings, FlattenCIEConfig(dialog.PrinterSettings));
                        break;
                    case "IZM":
                    case "VZM":
                        PrintConfig(dialog.PrinterSettings, FlattenIZMConfig(dialog.PrinterSettings));
                        break;
                }
        }

        #region BOM

        /// <summary>
        /// Saves the bill of materials: a title line, a column heading row, the panel row and its
        /// software row, then device lines from BOM_Devices, each written as four fields.
        /// </summary>
        public void SaveBOMReport()
        {
            SaveFileDialog dialog = new SaveFileDialog
            {
                Title = Properties.Resources.SaveFile_BOMReport
            };
            Collection<TELLERABasicDevice> dev = new Collection<TELLERABasicDevice>();
            string TheData;
            string separator = "";
            string startText = "";
            string endText = "";
            // Lines are built with '`' between fields and split on it again to write them out.
            char[] listDelimiter = new char[1] { '`' };

            // With a configuration path, the dialog opens in its Diagnostics subfolder, which is
            // created if missing; if that fails, the error is logged and shown and no dialog
            // appears.
            if (FilePath == null || FilePath.Length == 0)
                dialog.InitialDirectory = ".";
            else
            {
                try
                {
                    // Make sure a Diagnostics directory exists.
                    if (!System.IO.Directory.Exists(FilePath + "\\Diagnostics"))
                        System.IO.Directory.CreateDirectory(FilePath + "\\Diagnostics");
                }
                catch (Exception ex)
                {
                    ex.WriteErrorLog();
                    ModalDialog mdg = new ModalDialog(Properties.Resources.ErrorMessage_016 + ex.Message, Properties.Resources.ErrorMessage_000);
                    return;
                }

                dialog.InitialDirectory = FilePath + "\\Diagnostics";
            }
            dialog.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";
            // The default file name is the BOM menu text.
            dialog.FileName = Properties.Resources.SubMenuItem_BOM;
            dialog.FilterIndex = 0;
            dialog.DefaultExt = "*.csv";
            dialog.RestoreDirectory = true;

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TextWriter theFile;

                try
                {
                    theFile = File.CreateText(dialog.FileName);
                }
                catch (Exception ex)
                {
                    ex.WriteErrorLog();
                    ModalDialog mdg = new ModalDialog(Properties.Resources.ErrorMessage_016 + ex.Message, Properties.Resources.ErrorMessage_000);
                    return;
                }

                // Same wrapping as SaveBackupPaths: 1 writes bare fields, 2 (.txt) wraps each as
                // "=""value""". The title line below is written without wrapping.
                switch (dialog.FilterIndex)
                {
                    case 1:
                        separator = ",";
                        startText = "";
                        endText = "";
                        break;
                    case 2:
                        separator = ",";
                        startText = "\"=\"\"";
                        endText = "\"\"\"";
                        break;
                }

                // Insert a header
                TheData = Properties.Resources.SubMenuItem_BOM + " for " + ProjectName + ": " + Path.GetFileNameWithoutExtension(ConfigFilename) + " on " + DateTime.Now.ToShortDateString() + " at " + DateTime.Now.ToLongTimeString();

                // The title line names the project, the configuration file without its extension,
                // and the current date and time in the machine's short date and long time formats.
                theFile.WriteLine(TheData);

                // Four heading columns, matching the four fields of every data line below.
                TheData = startText + Properties.Resources.Device_Edit_034 + endText + separator;
                TheData = TheData + startText + Properties.Resources.BOM_Report_Variation + endText + separator;
                TheData = TheData + startText + Properties.Resources.BOM_Report_Qty + endText + separator;
                TheData = TheData + startText + Properties.Resources.CIE_HardwareSettings + endText;

                theFile.WriteLine(TheData);

                string[] TheSegmentedText;

                // Output the panel data - separated by '`' which is converted into ','

                PrintLine TheArray = new PrintLine(0, GetCIEDevice().Description + listDelimiter[0] + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().SKU_Number).Voltage.Description + " " + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().SKU_Number).Language.Description + listDelimiter[0] + "1" + listDelimiter[0] + GetCIEDevice().SKU_Number);
                TheSegmentedText = TheArray.Text.Split(listDelimiter);
                // Only lines with at least four fields are written, and any fields past the fourth
                // are dropped.
                if (TheSegmentedText.Count() >= 4)
                {
                    TheData = startText + TheSegmentedText[0] + endText;
                    TheData = TheData + separator + startText + TheSegmentedText[1] + endText;
                    TheData = TheData + separator + startText + TheSegmentedText[2] + endText;
                    TheData = TheData + separator + startText + TheSegmentedText[3] + endText;
                    theFile.WriteLine(TheData);
                }
                // A software row is added only when the panel's software SKU number is not empty.
                if (GetCIEDevice().Software_SKUNumber != "")
                {
                    TheArray = new PrintLine(0, GetCIEDevice().Description + " Software" + listDelimiter[0] + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().Software_SKUNumber).SW_Pack.Description + listDelimiter[0] + "1" + listDelimiter[0] + GetCIEDevice().Software_SKUNumber);
                    TheSegmentedText = TheArray.Text.Split(listDelimiter);
                    if (TheSegmentedText.Count() >= 4)
                    {
                        TheData = startText + TheSegmentedText[0] + endText;
                        TheData = TheData + separator + startText + TheSegmentedText[1] + endText;
                        TheData = TheData + separator + startText + TheSegmentedText[2] + endText;
                        TheData = TheData + separator + startText + TheSegmentedText[3] + endText;
                        theFile.WriteLine(TheData);
                    }
                }

                // Devices are gathered by kind in a fixed order: range extenders, call points,
                // detectors, audio-visual, information and auxiliary devices. BOM_Devices receives
                // them in that order.
                foreach (var theDevice in GetAllRangeExtenders())
                    dev.Add(theDevice);
                foreach (var theDevice in GetAllCallPoints(true))
                    dev.Add(theDevice);
                foreach (var theDevice in GetAllDetectorDevices(true))
                    dev.Add(theDevice);
                foreach (var theDevice in GetAllAudioVisualDevices(true))
                    dev.Add(theDevice);
                foreach (var theDevice in GetAllInformationDevices(true))
                    dev.Add(theDevice);
                foreach (var theDevice in GetAllAuxiliaryDevices(true))
                    dev.Add(theDevice);

                if (dev != null)
                {
                    List<PrintLine> devices = new List<PrintLine>();

                    // BOM_Devices fills devices through the ref argument; each of its lines is
                    // then split on '`', like the panel rows.
                    BOM_Devices(dev, ref devices);


                    foreach (var device in devices)
                    {
                        TheSegmentedText = device.Text.Split(listDelimiter);
                        if (TheSegmentedText.Count() >= 4)
                        {
                            TheData = startText + TheSegmentedText[0] + endText;
                            TheData = TheData + separator + startText + TheSegmentedText[1] + endText;
                            TheData = TheData + separator + startText + TheSegmentedText[2] + endText;
                            TheData = TheData + separator + startText + TheSegmentedText[3] + endText;
                            theFile.WriteLine(TheData);
                        }
                    }
                    // The file is closed once every line is written.
                    theFile.Close();
                }
            }
        }

        /// <summary>
        /// Shows the print dialog and prints the lines built by FlattenBOM.
        /// </summary>
        public void PrintBOMReport()
        {
            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
                PrintBOMReport(dialog.PrinterSettings, FlattenBOM());
        }

        /// <summary>
        /// Unlike the backup paths and channel scan reports, fontSB is not set here.
        /// </summary>
        public void PrintBOMReport(PrinterSettings ThePrinter, List<PrintLine> BOMList)
        {
            font = new Font("Verdana", 8);
            fontB = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            brush = new SolidBrush(System.Drawing.Color.Black);
            pen = new System.Drawing.Pen(brush);
            TheBOMList = new List<PrintLine>();
            TheBOMList = BOMList;
            // Two wide left-justified columns for the text fields, then centred quantity and SKU
            // columns.
            ColDefs = new List<ColumnDef>()
                {
                        new ColumnDef(350, PrintJustification.Left_Justify),
                        new ColumnDef(350, PrintJustification.Left_Justify),
                        new ColumnDef(70, PrintJustification.Centre_Justify),
                    new ColumnDef(150, PrintJustification.Centre_Justify),
                };

            PrintDocument pd = new PrintDocument();
            pd.DefaultPageSettings.Landscape = true;
            ReportType = PrintType.BOMList;
            pd.PrintPage += new PrintPageEventHandler(OnPrintReportPage);
            pd.PrinterSettings.PrinterName = ThePrinter.PrinterName;
            pd.DocumentName = "SmartCell Bill of Materials " + Path.GetFileNameWithoutExtension(ConfigFilename);
            if (pd.PrinterSettings.IsValid)
            {
                _printIndex = 0;
                _pageNumber = 1;
                _stage = PrintStage.Header1;
                pd.Print();
            }
            else
            {
                ModalDialog mdg = new ModalDialog(Properties.Resources.EventLog_Invalid, "");
            }
        }
        #endregion

        #region Configuration

        /// <summary>
        /// Prints configuration lines through OnPrintPage, not OnPrintReportPage, in the default
        /// orientation, and leaves ColDefs as they are.
        /// </summary>
        public void PrintConfig(PrinterSettings ThePrinter, List<PrintLine> PrintList)
        {
            font = new Font("Verdana", 8);
            fontB = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            brush = new SolidBrush(System.Drawing.Color.Black);
            pen = new System.Drawing.Pen(brush);
            TheConfigList = new List<PrintLine>();
            TheConfigList = PrintList;
            ReportType = PrintType.Config;

            PrintDocument pd = new PrintDocument();
            // Right margin of 67 hundredths of an inch, the unit PrintDocument margins use; the
            // other margins keep their defaults.
            pd.DefaultPageSettings.Margins.Right = 67;
            pd.PrintPage += new PrintPageEventHandler(OnPrintPage);
            pd.PrinterSettings.PrinterName = ThePrinter.PrinterName;
            pd.DocumentName = "SmartCell Configuration " + Path.GetFileNameWithoutExtension(ConfigFilename);
            if (pd.PrinterSettings.IsValid)
            {
                // A failure in Print is caught and its message shown under the error title.
                try
                {
                    _printIndex = 0;
                    _pageNumber = 1;
                    _stage = PrintStage.Header1;
                    pd.Print();
                }
                catch (Exception e)
                { new ModalDialog(e.Message, Properties.Resources.EventLog_Error); }
            }
            else
            {
                ModalDialog mdg = new ModalDialog(Properties.Resources.EventLog_Invalid, "");
            }
        }
        #endregion

        #region Configuration Differences

        /// <summary>
        /// Returns without showing the dialog when ConfigDiff is null; an empty dictionary is still
        /// flattened and printed.
        /// </summary>
        public void PrintConfigDifferences(Dictionary<String, ConfigDifferences> ConfigDiff, string LeftConfig, string RightConfig, string Ident)
        {
            if (ConfigDiff == null)
                return;

            System.Windows.Forms.PrintDialog dialog = new System.Windows.Forms.PrintDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
                PrintConfigDifferences(dialog.PrinterSettings, FlattenConfigDifferences(ConfigDiff), LeftConfig, RightConfig, Ident);
        }

        /// <summary>
        /// Prints the flattened difference lines landscape through OnPrintPage. The two
        /// configuration names are stored in LeftConfigName and RightConfigName, and Ident only
        /// forms the document name.
        /// </summary>
        public void PrintConfigDifferences(PrinterSettings ThePrinter, List<PrintLine> DiffList, string LeftConfig, string RightConfig, string Ident)
        {
            font = new Font("Verdana", 8);
            fontB = new System.Drawing.Font("Verdana", 8, System.Drawing.FontStyle.Bold);
            brush = new SolidBrush(System.Drawing.Color.Black);
            pen = new System.Drawing.Pen(brush);
            TheDiffList = new List<PrintLine>();
            TheDiffList = DiffList;
            LeftConfigName = LeftConfig;
            RightConfigName = RightConfig;

            PrintDocument pd = new PrintDocument();
            pd.DefaultPageSettings.Landscape = true;
            ReportType = PrintType.ConfigDifferences;
            pd.PrintPage += new PrintPageEventHandler(OnPrintPage);
            pd.PrinterSettings.PrinterName = ThePrinter.PrinterName;
            pd.DocumentName = "SmartCell Configuration Differences " + Ident;
            if (pd.PrinterSettings.IsValid)
            {
                _printIndex = 0;
                _pageNumber = 1;
                _stage = PrintStage.Header1;
                pd.Print();
            }
            else
            {
                ModalDialog mdg = new ModalDialog(Properties.Resources.EventLog_Invalid, "");
            }
        }
        #endregion
    }
}
