/*
 * Handles file input and output for a configuration and its diagnostics. SaveConfig writes the
 * whole configuration as one indented XML document. Import and Export only show a file dialog and
 * record the chosen names; the real reading and writing is done by whatever handles the
 * OnCustomLoad and OnCustomSave events. The event, status and signal methods each open a dialog in
 * a Diagnostics folder under FilePath, then either hand the chosen file to a log object or write
 * and read comma-separated rows for the selected devices. FilePath, ConfigFilename, CurrentView
 * and the dirty flags are shared by all of these methods.
 */
using System;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Collections.ObjectModel;
using System.Xml;
using SELTETIA;
using CaldaTia;
using System.Security.Cryptography;

namespace QuadeTo
{
    public partial class Configuration : DependencyObject, IDisposable
    {
        /// <summary>
        /// Writes one TELLERAConfig root element with its children in a fixed order: SystemTime,
        /// Pack, Description, zones, groups, parent devices, child devices, BackupPaths, then the
        /// matrix and plan view settings. Returns true on success. On any exception it closes the
        /// writer, logs the error, shows a dialog and returns false, leaving both dirty flags
        /// unchanged.
        /// </summary>
        public bool SaveConfig(string Filename)
        {
            XmlTextWriter TextWriter = null;
            try
            {
                // File.Delete does not throw when the file is absent, so a first save works. It
                // does throw when the folder is missing, and that case reaches the catch and
                // returns false.
                File.Delete(Filename);
                // A null encoding makes XmlTextWriter write UTF-8 with no encoding attribute. No
                // WriteStartDocument is called, so the file has no XML declaration.
                TextWriter = new XmlTextWriter(Filename, null);
                TextWriter.Formatting = Formatting.Indented;

                TextWriter.WriteStartElement("TELLERAConfig");

                TextWriter.WriteStartElement("SystemTime");
                TextWriter.WriteAttributeString("TimeZoneName", SystemTimeZone);
                TextWriter.WriteAttributeString("TimeZoneIndex", TimeZoneIndex.ToString());
                TextWriter.WriteAttributeString("SystemTimeOffset", SystemTimeOffset.ToString());
                TextWriter.WriteEndElement();

                TextWriter.WriteStartElement("Pack");
                TextWriter.WriteAttributeString("Type", SelectedPackType.ToString());
                TextWriter.WriteEndElement();

                TextWriter.WriteStartElement("Description");
                TextWriter.WriteAttributeString("UserText", ConfigurationDescription);
                TextWriter.WriteEndElement();

                // Each zone and then each group writes its own elements through WriteXMLDetails,
                // so they sit between Description and the first device.
                foreach (TELLERA_System.TELLERA_System_Structure.Zone item in Zones.List)
                {
                    item.WriteXMLDetails(TextWriter);
                }

                foreach (TELLERA_System.TELLERA_System_Structure.Group item in Groups.List)
                {
                    item.WriteXMLDetails(TextWriter);
                }

                // First save out the parent devices

                foreach (TELLERABasicDevice item in GetAllPotentialParents())
                {
                    item.ExportDetailsToXML(TextWriter, FilePath);
                }

                // Now save out the child devices

                foreach (TELLERABasicDevice item in GetAllDevicesExcludingParents())
                {
                    item.ExportDetailsToXML(TextWriter, FilePath);
                }

                // Save out the backup paths at the end of everything.
                TextWriter.WriteStartElement("BackupPaths");

                // An exception from any device stops the loop over the remaining devices but not
                // the save. The BackupPaths element is still closed, and the view settings still
                // follow it.
                if (AllDevices.Count > 0)
                {
                    try
                    {
                        foreach (TELLERABasicDevice Parent in AllDevices)
                        {
                            Parent.ExportBackupPathsToXML(TextWriter);
                        }
                    }
                    catch
                    {
                        // Carry On Regardless
                    }
                }

                // Runs even when AllDevices is empty, so BackupPaths is always present, possibly
                // with no children.
                TextWriter.WriteEndElement();

                MatrixViewSettings.WriteXMLDetails(TextWriter);
                PlanViewSettings.WriteXMLDetails(TextWriter);

                // Closes the TELLERAConfig root element. Nothing may be written after this.
                TextWriter.WriteEndElement();

                // Flush pushes the buffered XML to disk before the flags are cleared and the
                // writer closed.
                TextWriter.Flush();

                // _Updated is cleared before Close and IsDirty after it. If Close throws, _Updated
                // is already false while IsDirty stays true and the method returns false.
                _Updated = false;

                TextWriter.Close();

                IsDirty = false;

            }
            catch (Exception e)
            {
                // TextWriter is still null when File.Delete or the writer constructor failed, so
                // there is nothing to close.
                if (TextWriter != null)
                    TextWriter.Close();
                SELTETIA.Helpers.WriteErrorLog(e, "");
                // The message shown is the ErrorMessage_025 resource followed by the exception
                // text.
                new ModalDialog(Properties.Resources.ErrorMessage_025 + e.Message, Properties.Resources.ErrorMessage_000);
                return false;
            }

            return true;


        }

        /// <summary>
        /// Signature shared by OnCustomSave and OnCustomLoad: a file extension and a full file name
        /// in, success out.
        /// </summary>
        public delegate bool SaveCustomFmtDelegate(string Extension, string filename);

        /// <summary>
        /// Raises OnCustomSave for Export. With no subscriber it returns false. With several
        /// subscribers, the multicast call returns only the last handler's result.
        /// </summary>
        public bool SaveCustomFormat(string Extension, string Filename)
        {
            if (OnCustomSave != null)
                return (OnCustomSave.Invoke(Extension, Filename));
            return false;

        }

        /// <summary>
        /// Raises OnCustomLoad for Import. It has the same rules as SaveCustomFormat: false with no
        /// subscriber, and the last handler's result with several.
        /// </summary>
        public bool LoadCustomFormat(string Extension, string Filename)
        {
            if (OnCustomLoad != null)
                return (OnCustomLoad.Invoke(Extension, Filename));
            return false;
        }

        public event SaveCustomFmtDelegate OnCustomSave;
        public event SaveCustomFmtDelegate OnCustomLoad;

        /// <summary>
        /// Lets the user pick an .SCR file, then records its name and folder and derives a project
        /// name from that folder. It then calls New to start a fresh project and has the
        /// OnCustomLoad handler read the file into it. Returns true only when the dialog is
        /// confirmed, a project name is found, New succeeds and the loader succeeds, and only then
        /// are _Updated cleared and onNewProject raised.
        /// </summary>
        public bool Import(string Filename)
        {
            bool isOk = false;

            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            // Without a FilePath the dialog starts in the process's current directory.
            if ((FilePath == null) || (FilePath.Length == 0)) 
                openFileDialog1.InitialDirectory = @".";
            else 
                openFileDialog1.InitialDirectory = FilePath;

            openFileDialog1.Filter = "Raw files (*.SCR)|*.SCR";
            
            openFileDialog1.FilterIndex = 0;
            // RestoreDirectory puts the process's current directory back after the dialog closes,
            // so later relative paths are not moved to the picked folder.
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // ConfigFilename and the import fields are set as soon as the dialog is confirmed.
                // They keep the new values even when the later steps fail.
                ConfigFilename = Path.GetFileName(openFileDialog1.FileName);
                string FileExtension = Path.GetExtension(openFileDialog1.FileName);

                NewFilePath = Path.GetDirectoryName(openFileDialog1.FileName);

                _importfilename = openFileDialog1.FileName;

                // The project name is the last folder segment. For example, a folder of
                // C:\Projects\SiteA splits into C:, Projects and SiteA, giving SiteA. A file at a
                // drive root gives C:\, which splits into C: and an empty string, so the name is
                // empty.
                var NewParts = NewFilePath.Split('\\');
                NewProjectName = NewParts[NewParts.Count() - 1];

                // An empty name falls back to the current ProjectName when one exists. If both are
                // empty, the import stops with a prompt below.
                if ((NewProjectName == "") && (ProjectName != "")) NewProjectName = ProjectName;

                if (NewProjectName == "")
                {
                    new ModalDialog("Select a Project you wish to import this configuration into", "Select Project Name");
                    return false;
                }

                // The loader runs only when New reports success. The extension passed is always
                // SmartcellConfigurationExtension, not the extension of the picked file.
                if (New(TheProject, true, "000000"))
                {
                    isOk = LoadCustomFormat(SmartcellConfigurationExtension, openFileDialog1.FileName);
                }

                if (isOk)
                {
                    _Updated = false;

                    // Listeners learn of the new project only after a successful load.
                    onNewProject?.Invoke();

                    return true;
                }
            }

              

            return false;

        }

        /// <summary>
        /// Holds the full path last confirmed in Export. ImportFilename holds the one last
        /// confirmed in Import.
        /// </summary>
        public string ExportFilename
        {
            get
            {
                return _exportfilename;
            }
        }
        public string ImportFilename
        {
            get { return _importfilename; }
        }

        /// <summary>
        /// Refuses to export while the configuration reached through
        /// Form1.TheForm1.TheProject.TheConfig has unsaved changes. Otherwise it asks for a target
        /// .SCR file and passes it to the OnCustomSave handler. Returns that handler's result, or
        /// false if the dialog is cancelled or there is no handler.
        /// </summary>
        public bool Export()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

            if (Form1.TheForm1.TheProject.TheConfig.IsDirty)
            {
                new ModalDialog(Properties.Resources.Error_ExportFile, Properties.Resources.Error_ExportFileHeader);
                return false;
            }

            if ((FilePath == null) || (FilePath.Length == 0)) saveFileDialog1.InitialDirectory = @".";
            else saveFileDialog1.InitialDirectory = FilePath;

            
            saveFileDialog1.Filter = "Raw files (*.SCR)|*.SCR|All files (*.*)|*.*";

            // The suggested name keeps the current configuration's base name. For example,
            // ConfigFilename Site.xml gives Site.SCR, and a null ConfigFilename falls back to the
            // new-project label.
            if (ConfigFilename != null)
                saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(ConfigFilename) + ".SCR";
            else
                saveFileDialog1.FileName = Properties.Resources.PageLabel_NewProject + ".SCR";

            saveFileDialog1.FilterIndex = 0;
            // DefaultExt is added only when the user types a name with no extension.
            saveFileDialog1.DefaultExt = SmartcellConfigurationExtension;
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ConfigFilename = Path.GetFileName(saveFileDialog1.FileName);
                string FileExtension = Path.GetExtension(saveFileDialog1.FileName);

                _exportfilename = saveFileDialog1.FileName;

                // Passes the extension actually chosen, such as .SCR with its leading dot, as
                // returned by Path.GetExtension. Import passes SmartcellConfigurationExtension
                // instead.
                return SaveCustomFormat(FileExtension, saveFileDialog1.FileName);
            }


            return false;

        }

        /// <summary>
        /// Lets the user choose where to save an event log and leaves the writing to
        /// log.SaveEvents. A Diagnostics folder under FilePath is created if needed and used as the
        /// starting folder. If the folder cannot be created, an error is shown and nothing is
        /// saved.
        /// </summary>
        public void SaveEvents(TELLERAEventLog log)
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog1.Title = Properties.Resources.SaveFile_EventLog;

            // The Diagnostics folder is only created when FilePath is set. Otherwise the dialog
            // simply starts in the current directory.
            if ((FilePath == null) || (FilePath.Length == 0))
                saveFileDialog1.InitialDirectory = @".";
            else
            {
                try
                {
                    if (!Directory.Exists(FilePath + @"\Diagnostics"))
                    {
                        Directory.CreateDirectory(FilePath + @"\Diagnostics");
                    }

                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    return;

                }


                saveFileDialog1.InitialDirectory = FilePath + @"\Diagnostics";
            }



            saveFileDialog1.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";

            // The suggested name includes the log's panel ident, so logs from different panels do
            // not share a default name.
            saveFileDialog1.FileName = "EventLog_" + log.PanelIdent + ".csv";

            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.DefaultExt = "*.csv";
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // FilterIndex is read after the dialog closes and is one-based: 1 means the CSV
                // entry and 2 the text entry. log.SaveEvents chooses its format from this.
                log.SaveEvents(saveFileDialog1.FileName, saveFileDialog1.FilterIndex);
            }

        }

        /// <summary>
        /// Picks an event log file from the Diagnostics folder and leaves the parsing to
        /// log.LoadEvents. The folder rules are the same as in SaveEvents.
        /// </summary>
        public void LoadEvents(TELLERAEventLog log)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.Title = Properties.Resources.OpenFile_EventLog;

            if ((FilePath == null) || (FilePath.Length == 0))
                openFileDialog1.InitialDirectory = @".";
            else
            {
                try
                {
                    if (!Directory.Exists(FilePath + @"\Diagnostics"))
                    {
                        Directory.CreateDirectory(FilePath + @"\Diagnostics");
                    }

                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    return;

                }


                openFileDialog1.InitialDirectory = FilePath + @"\Diagnostics";
            }




            // With this single text filter, the index handed to log.LoadEvents is 1, meaning text
            // here. In SaveEvents, index 1 means CSV.
            openFileDialog1.Filter = "Text Files(*.txt)|*.txt";

            openFileDialog1.FileName = "";

            openFileDialog1.FilterIndex = 0;
            openFileDialog1.DefaultExt = "*.txt";
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                log.LoadEvents(openFileDialog1.FileName, openFileDialog1.FilterIndex);
            }
        }

        /// <summary>
        /// Passes the printer and its options from the dialog to the log. A cancelled dialog prints
        /// nothing.
        /// </summary>
        public void PrintEvents(TELLERAEventLog log)
        {
            System.Windows.Forms.PrintDialog printDialog1 = new System.Windows.Forms.PrintDialog();

            if (printDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                log.PrintEvents(printDialog1.PrinterSettings);
            }
        }

        public void SaveEvents(TELLERAConnectionLog log)
        {
        }

        public void LoadEvents(TELLERAConnectionLog log)
        {
        }

        public void PrintEvents(TELLERAConnectionLog log)
        {
        }

        /// <summary>
        /// Writes a status report for the devices selected in the current plan or matrix view. It
        /// writes a title line naming the panel, then one row per selected device that has at least
        /// one fault. Each row holds the address, ident, signal path, status date, status time and
        /// then one column per fault description. LoadStatus reads this exact layout back, so the
        /// column order and title text must stay in step with it.
        /// </summary>
        public void SaveStatus()
        {
            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog1.Title = Properties.Resources.SaveFile_StatusLog;

            Collection<TELLERABasicDevice> SelectedDevices = null;
            string textToSave, DataSep, StrChar, EndStrChar;
            DataSep = ""; StrChar = ""; EndStrChar = "";

            if ((FilePath == null) || (FilePath.Length == 0))
                saveFileDialog1.InitialDirectory = @".";
            else
            {
                try
                {
                    // Same Diagnostics folder rule as the event log dialogs: create it when
                    // missing, or abort with an error.
                    if (!Directory.Exists(FilePath + @"\Diagnostics"))
                    {
                        Directory.CreateDirectory(FilePath + @"\Diagnostics");
                    }

                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    return;

                }


                saveFileDialog1.InitialDirectory = FilePath + @"\Diagnostics";
            }




            saveFileDialog1.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";


            // The suggested name is the configuration base name, _DeviceStatus_, then DDMMYY_HHMM
            // from the local clock. Year % 2000 gives two digits up to 2099. D2 only sets a
            // minimum width, so later years give three. A null ConfigFilename makes the name start
            // with _DeviceStatus_.
            saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(ConfigFilename) + "_DeviceStatus_" +
                                            DateTime.Now.Day.ToString("D2") +
                                            DateTime.Now.Month.ToString("D2") +
                                            (DateTime.Now.Year % 2000).ToString("D2") +
                                            "_" +
                                            DateTime.Now.Hour.ToString("D2") +
                                            DateTime.Now.Minute.ToString("D2");

            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.DefaultExt = "*.csv";
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TextWriter tw;

                try
                {
                    // CreateText overwrites any existing file. If it fails, the error is shown and
                    // nothing is written.
                    tw = File.CreateText(saveFileDialog1.FileName);
                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    return;
                }


                // Index 1 (CSV) wraps each field so Excel keeps it as text. For example, C12 is
                // written as "=""C12""", which Excel reads as the formula ="C12". Index 2 (text)
                // uses bare comma-separated fields. Any other index leaves the separator empty, so
                // the fields run together.
                switch (saveFileDialog1.FilterIndex)
                {
                    case 1:
                        DataSep = ",";
                        StrChar = "\"=\"\"";
                        EndStrChar = "\"\"\"";
                        break;

                    case 2:
                        DataSep = ",";
                        StrChar = "";
                        EndStrChar = "";
                        break;


                }

                // The view is matched by its full runtime type name, so renaming or moving either
                // view class stops the match. Any other view leaves SelectedDevices null, and the
                // file is created but left empty.
                if (CurrentView != null)
                    switch (CurrentView.GetType().ToString())
                    {
                        case "QuadeTo.TELLERAPlanViewNew":
                            SelectedDevices = ((TELLERAPlanViewNew)CurrentView).SelectedDevices;
                            break;

                        case "QuadeTo.TELLERAMatrixViewNew":
                            SelectedDevices = ((TELLERAMatrixViewNew)CurrentView).SelectedDevices;
                            break;
                    }



                if (SelectedDevices != null)
                {
                    // LoadStatus only accepts files whose first line contains this prefix with the
                    // same panel ident. If GetIdent returns null, nothing follows the prefix.
                    textToSave =
                       "Status Data Panel: " + GetCIEDevice().GetIdent()?.ToString() +
                        " on " + DateTime.Now.ToShortDateString() +
                        " at " + DateTime.Now.ToShortTimeString();


                    tw.WriteLine(textToSave);

                    foreach (TELLERABasicDevice device in SelectedDevices)
                    {
                        textToSave = "";

                        // Devices with no faults get no row. Every row therefore has at least six
                        // columns, which LoadStatus requires.
                        if (device.FaultStatus.Count > 0)
                        {
                            TELLERABasicDevice ParentDevice = device.GetParentDevice();


                            // The address column uses C plus the address for the panel and R plus
                            // the address for a range extender. SaveSignals uses RE for range
                            // extenders.
                            if (device.DeviceType.Value == DeviceTypeSettings.CIE)
                                textToSave += StrChar + "C" + device.GetAddress() + EndStrChar + DataSep;
                            else if (device.DeviceType.Value == DeviceTypeSettings.RangeExtender)
                                textToSave += StrChar + "R" + device.GetAddress() + EndStrChar + DataSep;
                            else
                                textToSave += StrChar + device.GetTypeAddress() + EndStrChar + DataSep;

                            textToSave += StrChar + device.GetIdent().ToString() + EndStrChar + DataSep;



                            // The path column shows the panel label, the range-extender label plus
                            // its address, or --- for any other parent or none.
                            if (ParentDevice != null)
                                switch (ParentDevice.DeviceType.Value)
                                {
                                    case DeviceTypeSettings.CIE:
                                        textToSave += StrChar + Properties.Resources.SignalPath_Panel + EndStrChar + DataSep;
                                        break;

                                    case DeviceTypeSettings.RangeExtender:
                                        textToSave += StrChar + Properties.Resources.SignalPath_RE + ParentDevice.GetAddress() + EndStrChar + DataSep;
                                        break;

                                    default:
                                        textToSave += StrChar + "---" + EndStrChar + DataSep;
                                        break;

                                }
                            else
                                textToSave += StrChar + "---" + EndStrChar + DataSep;

                            // Date and time go in separate columns (indices 3 and 4). LoadStatus
                            // joins them with a space before parsing. Both use the current
                            // culture's formats.
                            textToSave += StrChar + device.StatusDate.ToShortDateString() + EndStrChar + DataSep;
                            textToSave += StrChar + device.StatusDate.ToLongTimeString() + EndStrChar;

                            // Each fault becomes its own trailing column, written as its
                            // Description text. LoadStatus maps that text back to a TELLERAFaults
                            // value.
                            foreach (TELLERAFaults fltmask in device.FaultStatus)
                            {
                                Fault CurFault = new Fault(fltmask);

                                textToSave += DataSep + StrChar + CurFault.Description + EndStrChar;
                            }


                            tw.WriteLine(textToSave);
                        }
                    }

                }


                tw.Close();
            }

        }

        /// <summary>
        /// Reads a file written by SaveStatus and restores each listed device's status date and
        /// fault list. Devices are matched by the ident in column 1. Rows for unknown idents are
        /// ignored. Afterwards the current view is refreshed so the restored faults appear.
        /// </summary>
        public void LoadStatus()
        {

            System.Windows.Forms.OpenFileDialog openFileDialog1 = new System.Windows.Forms.OpenFileDialog();

            openFileDialog1.Title = Properties.Resources.OpenFile_StatusLog;

            if ((FilePath == null) || (FilePath.Length == 0))
                openFileDialog1.InitialDirectory = @".";
            else
            {
                try
                {
                    if (!Directory.Exists(FilePath + @"\Diagnostics"))
                    {
                        Directory.CreateDirectory(FilePath + @"\Diagnostics");
                    }

                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    return;

                }


                openFileDialog1.InitialDirectory = FilePath + @"\Diagnostics";
            }



            openFileDialog1.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";

            openFileDialog1.FileName = "";

            openFileDialog1.FilterIndex = 0;
            openFileDialog1.DefaultExt = "*.txt";
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TELLERABasicDevice device;
                string[] lineparts;

                // The separator defaults to a space and becomes a comma for either filter entry.
                // The quoting to strip depends on the filter the user picked, not on how the file
                // was actually written.
                char[] DataSep = { ' ' };
                string StrChar = "";
                string EndStrChar = "";

                switch (openFileDialog1.FilterIndex)
                {
                    case 1:
                        DataSep[0] = ',';
                        StrChar = "\"=\"\"";
                        EndStrChar = "\"\"\"";
                        break;

                    case 2:
                        DataSep[0] = ',';
                        StrChar = "";
                        EndStrChar = "";
                        break;

                }

                StreamReader sr;

                try
                {
                    sr = new StreamReader(openFileDialog1.FileName);
                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(e.Message, Properties.Resources.ErrorMessage_000);
                    return;
                }

                try
                {

                    // The title line must belong to this panel
                    if (sr.ReadLine().Contains("Status Data Panel: " + GetCIEDevice().GetIdent()?.ToString()))
                    {

                        // The body runs before Peek is checked, so a file holding only the title
                        // line gives a null ReadLine. That exception is also caught and logged.
                        do
                        {
                            lineparts = sr.ReadLine().Split(DataSep);

                            // Shorter lines, such as a blank line or a header, are skipped.
                            if (lineparts.Count() >= 6)
                            {
                                for (int i = 0; i < lineparts.Count(); i++)
                                {
                                    // TrimStart and TrimEnd remove any run of the given
                                    // characters, not the exact wrapper strings. For example,
                                    // "=""C12""" loses its leading quotes and equals sign and its
                                    // trailing quotes, leaving C12. Split does not respect CSV
                                    // quoting, so a field containing a comma is split into extra
                                    // columns.
                                    lineparts[i] = lineparts[i].TrimStart(StrChar.ToCharArray());
                                    lineparts[i] = lineparts[i].TrimEnd(EndStrChar.ToCharArray());
                                }

                                device = GetDeviceByIdent(lineparts[1]);

                                if (device != null)
                                {
                                    DateTime TheDate;

                                    // If the joined date does not parse, StatusDate keeps its old
                                    // value, but the faults are still replaced.
                                    if (DateTime.TryParse(lineparts[3] + " " + lineparts[4], out TheDate))
                                    {
                                        device.StatusDate = TheDate;
                                    }

                                    // The device's faults are replaced by exactly those in the
                                    // row. A description that matches no known fault is dropped.
                                    device.FaultStatus.Clear();

                                    for (int i = 5; i < lineparts.Count(); i++)
                                    {
                                        // Tries enum values 0 through 58 in turn and stops at the
                                        // first one whose Description equals the column text.
                                        for (int j = 0; j <= 58; j++)
                                        {
                                            Fault CurFault = new Fault((TELLERAFaults)j);

                                            if (CurFault.Description == lineparts[i])
                                            {
                                                device.FaultStatus.Add((TELLERAFaults)j);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        } while (sr.Peek() != -1);
                    }
                    else
                    {
                        // A file from another panel is rejected with a warning, and the method
                        // returns before the view refresh.
                        new ModalDialog(Properties.Resources.ErrorMessage_017, Properties.Resources.WarningMessage_000);
                        return;
                    }

                }
                catch (Exception e)
                {
                    // Some issue has probably occured in the data, so just discard everything.
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                }

                // Devices updated before any exception keep their new status, and the view is
                // refreshed either way.
                sr.Close();

                CurrentView.RefreshView();

            }
        }

        /// <summary>
        /// Writes a signal-strength report: a title line, a header row and one row per device,
        /// whether or not it has faults. The devices are the current plan or matrix selection. For
        /// the diff tool view, or when there is no view, all range extenders are listed first,
        /// followed by every device that is not a parent. Errors while writing rows are shown, and
        /// the file keeps the rows written so far.
        /// </summary>
        public void SaveSignals()
        {

            System.Windows.Forms.SaveFileDialog saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();

            saveFileDialog1.Title = Properties.Resources.SaveFile_SignalStrength;

            Collection<TELLERABasicDevice> SelectedDevices = null;
            string textToSave, DataSep, StrChar, EndStrChar;
            DataSep = ""; StrChar = ""; EndStrChar = "";

            if ((FilePath == null) || (FilePath.Length == 0))
                saveFileDialog1.InitialDirectory = @".";
            else
            {
                try
                {
                    if (!Directory.Exists(FilePath + @"\Diagnostics"))
                    {
                        Directory.CreateDirectory(FilePath + @"\Diagnostics");
                    }

                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    return;

                }

                saveFileDialog1.InitialDirectory = FilePath + @"\Diagnostics";
            }




            saveFileDialog1.Filter = "Excel Files(*.csv)|*.csv|Text Files(*.txt)|*.txt";


            // The suggested name has the same DDMMYY_HHMM pattern as SaveStatus, with
            // _SignalStatus_ in place of _DeviceStatus_.
            saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(ConfigFilename) + "_SignalStatus_" +
                                            DateTime.Now.Day.ToString("D2") +
                                            DateTime.Now.Month.ToString("D2") +
                                            (DateTime.Now.Year % 2000).ToString("D2") +
                                            "_" +
                                            DateTime.Now.Hour.ToString("D2") +
                                            DateTime.Now.Minute.ToString("D2");

            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.DefaultExt = "*.csv";
            saveFileDialog1.RestoreDirectory = true;

            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                TextWriter tw;

                try
                {
                    tw = File.CreateText(saveFileDialog1.FileName);
                }
                catch (Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                    new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    return;
                }


                // The CSV quoting and separator rules are the same as in SaveStatus.
                switch (saveFileDialog1.FilterIndex)
                {
                    case 1:
                        DataSep = ",";
                        StrChar = "\"=\"\"";
                        EndStrChar = "\"\"\"";
                        break;

                    case 2:
                        DataSep = ",";
                        StrChar = "";
                        EndStrChar = "";
                        break;


                }

                // Any other known view type leaves SelectedDevices null, so the file is created
                // but left empty.
                if (CurrentView != null)
                    switch (CurrentView.GetType().ToString())
                    {
                        case "QuadeTo.TELLERAPlanViewNew":
                            SelectedDevices = ((TELLERAPlanViewNew)CurrentView).SelectedDevices;
                            break;

                        case "QuadeTo.TELLERAMatrixViewNew":
                            SelectedDevices = ((TELLERAMatrixViewNew)CurrentView).SelectedDevices;
                            break;

                        case "QuadeTo.TELLERAConfigDiffTool":
                            SelectedDevices = GetAllRangeExtenders();
                            foreach (TELLERABasicDevice item in GetAllDevicesExcludingParents())
                            {
                                SelectedDevices.Add(item);
                            }
                            break;
                    }
                else
                {
                    SelectedDevices = GetAllRangeExtenders();
                    foreach (TELLERABasicDevice item in GetAllDevicesExcludingParents())
                    {
                        SelectedDevices.Add(item);
                    }
                }

                if ((SelectedDevices != null) && (tw != null))
                {
                    try
                    {
                        textToSave =
                                         "Signal Data Panel: " + GetCIEDevice().GetIdent()?.ToString() +
                                        " on " + DateTime.Now.ToShortDateString() +
                                        " at " + DateTime.Now.ToLongTimeString();

                        tw.WriteLine(textToSave);

                        // The header has twelve columns in the same order as each row below. The
                        // near and far columns hold SignalLevelIn and SignalLevelOut, and the last
                        // four hold the daily date, time and maxima.
                        textToSave = StrChar + Properties.Resources.EventLog_Addr + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.Device_Ident + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.Device_Path + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.EventLog_Date + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.EventLog_Time + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.SignalStatus + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.SignalNear + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.SignalFar + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.EventLog_Date + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.EventLog_Time + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.SignalMaxNear + EndStrChar + DataSep +
                                        StrChar + Properties.Resources.SignalMaxFar + EndStrChar;


                        tw.WriteLine(textToSave);

                        foreach (TELLERABasicDevice device in SelectedDevices)
                        {
                            textToSave = "";

                            // Null entries in the selection are skipped without writing a row.
                            if (device != null)
                            {
                                SignalSetting TheStrength = device.SignalStatus.Value;

                                TELLERABasicDevice ParentDevice = device.GetParentDevice();

                                // The panel gets no special prefix here and uses GetTypeAddress.
                                // Range extenders get RE plus their address.
                                if (device.DeviceType.Value == DeviceTypeSettings.RangeExtender)
                                {
                                    textToSave += StrChar + "RE" + device.GetAddress() + EndStrChar;
                                }
                                else
                                    textToSave += StrChar + device.GetTypeAddress() + EndStrChar;

                                // Here each later field is preceded by the separator. The row
                                // therefore has no trailing separator, the same as a status row.
                                textToSave += DataSep + StrChar + device.GetIdent().ToString() + EndStrChar;



                                // The path column follows the same rules as in SaveStatus: the
                                // panel label, the range-extender label plus its address, or ---.
                                if (ParentDevice != null)
                                    switch (ParentDevice.DeviceType.Value)
                                    {
                                        case DeviceTypeSettings.CIE:
                                            textToSave += DataSep + StrChar + Properties.Resources.SignalPath_Panel + EndStrChar;
                                            break;

                                        case DeviceTypeSettings.RangeExtender:
                                            textToSave += DataSep + StrChar + Properties.Resources.SignalPath_RE + ParentDevice.GetAddress() + EndStrChar;
                                            break;

                                        default:
                                            textToSave += DataSep + StrChar + "---" + EndStrChar;
                                            break;

                                    }
                                else
                                    textToSave += DataSep + StrChar + "---" + EndStrChar;

                                // Signal and daily timestamps use the short date and long time
                                // formats of the current culture.
                                textToSave += DataSep + StrChar + device.SignalLevelDate.ToShortDateString() + EndStrChar;
                                textToSave += DataSep + StrChar + device.SignalLevelDate.ToLongTimeString() + EndStrChar;
                                textToSave += DataSep + StrChar + device.SignalStatus.Description + EndStrChar;
                                textToSave += DataSep + StrChar + device.SignalLevelIn + EndStrChar;
                                textToSave += DataSep + StrChar + device.SignalLevelOut + EndStrChar;
                                textToSave += DataSep + StrChar + device.DailySignalDate.ToShortDateString() + EndStrChar;
                                textToSave += DataSep + StrChar + device.DailySignalDate.ToLongTimeString() + EndStrChar;
                                textToSave += DataSep + StrChar + device.DailyMaxSignalNear.ToString() + EndStrChar;
                                textToSave += DataSep + StrChar + device.DailyMaxSignalFar.ToString() + EndStrChar;

                                tw.WriteLine(textToSave);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        SELTETIA.Helpers.WriteErrorLog(e, "");
                        new ModalDialog(Properties.Resources.ErrorMessage_016 + e.Message, Properties.Resources.ErrorMessage_000);
                    }

                    // Runs after both a full write and a reported failure, so the file is always
                    // closed once it has been created.
                    tw.Close();
                }
            }

        }
    }
}
