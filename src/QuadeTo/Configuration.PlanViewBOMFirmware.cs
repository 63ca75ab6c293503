/*
 * Holds plan-view display settings for four floor slots and writes them as attributes of one
 * PlanView XML element. Flattens a bill of materials and a configuration comparison into indented
 * PrintLine rows for printing, drives a CIE firmware upgrade, and saves the project file with a
 * backup. The firmware path runs in order: UpgradeCIEFirmware picks a .mot file and asks for
 * confirmation. StartDownload_OnClick then prepares an UpdateFirmware reader and hooks
 * StartFirmwareDownload onto the form's DoNextJob event, and StartFirmwareDownload unhooks itself
 * and runs the transfer under a progress handler. OnCompletion or the download callback end in
 * OnFirmwareDownloadResult, which shows the outcome; state shared along that path lives in the
 * TheComms, _TheComms, TheFilename, TheReader, TotalCount and PktHandler fields.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.Contracts;
using System.Xml;
using System.IO;  // Required for StreamReader
using Path = System.IO.Path;
using System.Threading;

using TalvoMex;
using CaldaTia;
using SELTETIA;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

using QuadeTo.Resources;


using QuadeTo.UIComponents.WPF;


namespace QuadeTo
{
    public partial class Configuration : DependencyObject, IDisposable
    {
        public partial class TELLERAPlanViewSettings
        {
            /// <summary>
            /// Raised when background state changes or a redraw is requested; the null-conditional
            /// invocations mean nothing happens while no handler is attached.
            /// </summary>
            public event BGChangeDelegate OnBackgroundChanged;
            /// <summary>
            /// Each of these arrays has one slot per floor, index 0 to 3, and is written to XML
            /// with a 1-based suffix, so XOffset[0] becomes the XOff1 attribute.
            /// </summary>
            public double[] XOffset = new double[4];
            public double[] YOffset = new double[4];
            public double[] ZoomFactor = new double[4];
            public BGSettings[] BackgroundSetting = new BGSettings[4];
            public string[] FloorName = new string[4];
            public double[] FloorScale = new double[4];
            public double[] PixelScale = new double[4];
            public double[] ScaleXPos = new double[4];
            public bool[] IsDefaultScale = new bool[4];
            private bool _SetScaleFactor;
            /// <summary>
            /// Device moving and background locking start enabled; both flags are persisted by
            /// WriteXMLDetails.
            /// </summary>
            private bool _CanMoveDevices = true;
            private bool _BackGroundLocked = true;
            private bool _BackgroundImageEnabled;
            /// <summary>
            /// The BackgroundImageEnabled setter only takes effect while this array is non-null.
            /// </summary>
            private string[] _BackgroundImageNames = new string[4];

            /// <summary>
            /// Fills every slot with defaults: a fresh BGSettings, a name built from the area
            /// resource plus the 1-based slot number, floor scale 10, pixel scale 300 and the
            /// default-scale flag set.
            /// </summary>
            public TELLERAPlanViewSettings()
            {
                for (int i = 0; i < BackgroundSetting.Length; i++)
                    BackgroundSetting[i] = new BGSettings();
                for (int i = 0; i < FloorName.Length; i++)
                    FloorName[i] = QuadeTo.Properties.Resources.PlanView_AreaHash + (i + 1).ToString();
                for (int i = 0; i < 4; i++)
                {
                    FloorScale[i] = 10.0;
                    PixelScale[i] = 300.0;
                    // ScaleXPos is half the notification area's width minus 150; a width of 1000
                    // gives 350, the same value used when no main form exists yet.
                    if (Form1.TheForm1 != null)
                        ScaleXPos[i] = (Form1.TheForm1.NotificationArea.ActualWidth / 2) - 150;
                    else
                        ScaleXPos[i] = 350;
                    IsDefaultScale[i] = true;
                }
            }

            public bool SetScaleFactor
            {
                get { return _SetScaleFactor; }
                set { _SetScaleFactor = value; }
            }
            public bool CanMoveDevices
            {
                get { return _CanMoveDevices; }
                set { _CanMoveDevices = value; }
            }
            public bool BackGroundLocked
            {
                get { return _BackGroundLocked; }
                set { _BackGroundLocked = value; }
            }
            public bool BackgroundImageEnabled
            {
                get { return _BackgroundImageEnabled; }
                set
                {
                    // When the names array is null the assignment is dropped and no event is
                    // raised, so reading the property back still returns the old value.
                    if (_BackgroundImageNames != null)
                    {
                        _BackgroundImageEnabled = value;
                        OnBackgroundChanged?.Invoke();
                    }
                }
            }
            public string[] BackgroundImageNames
            {
                get { return _BackgroundImageNames; }
                set
                {
                    // Every assignment raises the change event, including null or the same array
                    // reassigned, so listeners can redraw after the array was edited in place.
                    _BackgroundImageNames = value;
                    OnBackgroundChanged?.Invoke();
                }
            }

            /// <summary>
            /// Makes listeners redraw without changing any state.
            /// </summary>
            public void RedoBackground()
            {
                OnBackgroundChanged?.Invoke();
            }

            /// <summary>
            /// Goes through the property setter, so the null-array guard applies and toggling has
            /// no effect while the names array is null.
            /// </summary>
            public void ToggleBackground()
            {
                if (!BackgroundImageEnabled)
                    BackgroundImageEnabled = true;
                else
                    BackgroundImageEnabled = false;
            }

            /// <summary>
            /// Writes all settings as attributes of a single PlanView element with no child
            /// elements; the writer must be at a point where an element may start.
            /// </summary>
            public void WriteXMLDetails(XmlTextWriter XMLOutput)
            {
                XMLOutput.WriteStartElement("PlanView");
                XMLOutput.WriteAttributeString("BackGroundLocked", BackGroundLocked.ToString());
                XMLOutput.WriteAttributeString("CanMoveDevices", CanMoveDevices.ToString());
                // Offsets and zoom are written only when the names array exists. The loop runs
                // over that array's length while indexing the four-slot offset arrays, so the
                // names array must hold no more than four entries.
                if(BackgroundImageNames != null)
                {
                    for (int i = 0; i < BackgroundImageNames.Length; i++)
                    {
                        XMLOutput.WriteAttributeString("XOff" + (i + 1).ToString(), XOffset[i].ToString());
                        XMLOutput.WriteAttributeString("YOff" + (i + 1).ToString(), YOffset[i].ToString());
                        XMLOutput.WriteAttributeString("ZoomFactor" + (i + 1).ToString(), ZoomFactor[i].ToString());
                        // Only the bare file name goes into the attribute. Before that, the Image
                        // Files folder under the project path is created if absent, and a copy
                        // under that name is made unless a file of that name already exists.
                        if (BackgroundImageNames[i] != null)
                        {
                            string fileName = Path.GetFileName(BackgroundImageNames[i]);
                            // Folder or copy failures are logged and swallowed, so the
                            // BackgroundImage attribute is still written even when the copy did
                            // not happen.
                            try
                            {
                                if (!Directory.Exists(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files\"))
                                        Directory.CreateDirectory(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files\");
                                if (!File.Exists(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files\" + fileName))
                                    File.Copy(Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files\" + BackgroundImageNames[i], Form1.TheForm1.TheProj.TheConfig.FilePath + @"\Image Files\" + fileName, false);

                            }
                            catch (Exception ex)
                            {
                                ex.WriteErrorLog();
                            }
                            XMLOutput.WriteAttributeString("BackgroundImage" + (i + 1).ToString(), fileName);
                        }
                    }
                }
                // Numbers use fixed two-decimal formatting, so 10.0 is written as 10.00; FloorName
                // is skipped when null, but the other four attributes are written for every slot.
                for (int i = 0; i < FloorName.Length; i++)
                {
                    if (FloorName[i] != null)
                        XMLOutput.WriteAttributeString("FloorName" + (i + 1).ToString(), FloorName[i]);
                    XMLOutput.WriteAttributeString("FloorScale" + (i + 1).ToString(), FloorScale[i].ToString("F2"));
                    XMLOutput.WriteAttributeString("PixelScale" + (i + 1).ToString(), PixelScale[i].ToString("F2"));
                    XMLOutput.WriteAttributeString("ScaleXPos" + (i + 1).ToString(), ScaleXPos[i].ToString("F2"));
                    XMLOutput.WriteAttributeString("IsDefault" + (i + 1).ToString(), IsDefaultScale[i].ToString());

                }
                XMLOutput.WriteAttributeString("BackgroundImageEnabled", BackgroundImageEnabled.ToString());
                // Starting at 1 makes the four background settings produce XPos1 to XPos4 and so
                // on, matching the numbering of the other slot attributes.
                int index = 1;
                foreach (BGSettings TheSettings in BackgroundSetting)
                {
                    XMLOutput.WriteAttributeString("XPos" + index.ToString(), TheSettings.BG_XOffset.ToString());
                    XMLOutput.WriteAttributeString("YPos" + index.ToString(), TheSettings.BG_YOffset.ToString());
                    XMLOutput.WriteAttributeString("ZoomBG" + index.ToString(), TheSettings.ZoomFactor.ToString());
                    XMLOutput.WriteAttributeString("ZoomRatio" + index.ToString(), TheSettings.ZoomRatio.ToString());
                    ++index;
                }

                XMLOutput.WriteEndElement();
            }

            /// <summary>
            /// Maps a Yes button to a true dialog result and every other button to false.
            /// </summary>
            private void md_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
            {
                if (Result == ModalDialog.DialogResultValue.Yes)
                    Owner.DialogResult = true;
                else
                    Owner.DialogResult = false;
            }
        }

        /// <summary>
        /// Registered on Configuration with a default of false.
        /// </summary>
        public static DependencyProperty IsDirtyProperty = DependencyProperty.Register("IsDirty", typeof(bool), typeof(Configuration), new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Builds the bill of materials as PrintLine rows whose columns are joined by a backtick
        /// delimiter. The CIE panel comes first, then its software pack when one is set, then one
        /// section for each device category that has devices.
        /// </summary>
        public List<PrintLine> FlattenBOM()
        {
            string Dlim = "`";
            List<PrintLine> Lines = new List<PrintLine>();
            Collection<TELLERABasicDevice> TheDevices;
            // Column headings shared by every section: description, variation, quantity and
            // hardware setting, in the same order as the data columns built below.
            string LegendText = QuadeTo.Properties.Resources.Device_Edit_034 + Dlim + QuadeTo.Properties.Resources.BOM_Report_Variation + Dlim + QuadeTo.Properties.Resources.BOM_Report_Qty + Dlim + QuadeTo.Properties.Resources.CIE_HardwareSettings;

            // Rows created with true are titles and legends; rows with empty text separate
            // sections.
            Lines.Add(new PrintLine(0, ""));
            Lines.Add(new PrintLine(0, GetCIEDevice().Description, true));

            Lines.Add(new PrintLine(0, LegendText, true));
            // In the panel row, the variation column combines the SKU's voltage and language
            // descriptions separated by two spaces, and the quantity is always 1.
            Lines.Add(new PrintLine(0, GetCIEDevice().Description + Dlim + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().SKU_Number).Voltage.Description + "  " + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().SKU_Number).Language.Description + Dlim + "1" + Dlim + GetCIEDevice().SKU_Number));
            // The software section appears whenever the software SKU differs from the empty
            // string; a null value also passes this test.
            if (GetCIEDevice().Software_SKUNumber != "")
            {
                Lines.Add(new PrintLine(0, ""));
                Lines.Add(new PrintLine(0, QuadeTo.Properties.Resources.SubMenu_BOM_Software, true));
                Lines.Add(new PrintLine(0, LegendText, true));
                Lines.Add(new PrintLine(0, GetCIEDevice().Description + " Software " + Dlim + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().Software_SKUNumber).SW_Pack.Description + Dlim + "1" + Dlim + GetCIEDevice().Software_SKUNumber));
            }


            // Each category follows the same pattern: skip it when empty, else add a blank line, a
            // title, the legend, and the rows that BOM_Devices appends through the ref list. Range
            // extenders take their title from the first device's description rather than from a
            // resource string.
            TheDevices = GetAllRangeExtenders();
            if (TheDevices.Count > 0)
            {
                Lines.Add(new PrintLine(0, ""));
                Lines.Add(new PrintLine(0, TheDevices[0].Description, true));
                Lines.Add(new PrintLine(0, LegendText, true));
                BOM_Devices(TheDevices, ref Lines);
            }
            TheDevices = GetAllCallPoints(true);
            if (TheDevices.Count > 0)
            {
                Lines.Add(new PrintLine(0, ""));
                Lines.Add(new PrintLine(0, QuadeTo.Properties.Resources.SubMenuItem_BOM_Callpoints, true));
                Lines.Add(new PrintLine(0, LegendText, true));
                BOM_Devices(TheDevices, ref Lines);
            }
            TheDevices = GetAllDetectorDevices(true);
            if (TheDevices.Count > 0)
            {
                Lines.Add(new PrintLine(0, ""));
                Lines.Add(new PrintLine(0, QuadeTo.Properties.Resources.SubMenuItem_BOM_Detectors, true));
                Lines.Add(new PrintLine(0, LegendText, true));
                BOM_Devices(TheDevices, ref Lines);
            }
            TheDevices = GetAllAudioVisualDevices(true);
            if (TheDevices.Count > 0)
            {
                Lines.Add(new PrintLine(0, ""));
                Lines.Add(new PrintLine(0, QuadeTo.Properties.Resources.SubMenuItem_BOM_AudioVisual, true));
                Lines.Add(new PrintLine(0, LegendText, true));
                BOM_Devices(TheDevices, ref Lines);
            }
            TheDevices = GetAllInformationDevices(true);
            if (TheDevices.Count > 0)
            {
                Lines.Add(new PrintLine(0, ""));
                Lines.Add(new PrintLine(0, QuadeTo.Properties.Resources.SubMenuItem_BOM_Information, true));
                Lines.Add(new PrintLine(0, LegendText, true));
                BOM_Devices(TheDevices, ref Lines);
            }
            TheDevices = GetAllAuxiliaryDevices(true);
            if (TheDevices.Count > 0)
            {
                Lines.Add(new PrintLine(0, ""));
                Lines.Add(new PrintLine(0, QuadeTo.Properties.Resources.SubMenuItem_BOM_Auxiliary, true));
                Lines.Add(new PrintLine(0, LegendText, true));
                BOM_Devices(TheDevices, ref Lines);
            }
            return Lines;
        }

        /// <summary>
        /// Appends one row for a tree node, choosing by the node's exact runtime type name;
        /// subclasses of these three types and any other type add nothing.
        /// </summary>
        private void AddDiffText(List<PrintLine> TheList, int Indent, TreeViewItem TheNode, string left = "", string right = "")
        {

            switch (TheNode.GetType().ToString())
            {
                case "QuadeTo.UIComponents.WPF.HeaderTreeViewItem":
                    // Left and right labels are appended with pipe separators only when both are
                    // non-empty; image and info nodes ignore them.
                    if(left!="" && right!="")
                        TheList.Add(new PrintLine(Indent, ((HeaderTreeViewItem)TheNode).Text + "|" + left + "|" + right));
                    else
                        TheList.Add(new PrintLine(Indent, ((HeaderTreeViewItem)TheNode).Text));
                    break;
                case "QuadeTo.UIComponents.WPF.ImageTreeViewItem":
                    TheList.Add(new PrintLine(Indent, ((ImageTreeViewItem)TheNode).Text));
                    break;
                case "QuadeTo.UIComponents.WPF.InfoTreeViewItem":
                    // Info nodes print their value text, not their property text.
                    TheList.Add(new PrintLine(Indent, ((InfoTreeViewItem)TheNode).Value.Text));
                    break;

            }
        }
        /// <summary>
        /// Turns a comparison result into printable rows. For each entry it prints the chain of
        /// header nodes above the differing info node, outermost first with rising indent, then a
        /// three-column row of property, left value and right value. Headers are printed again for
        /// every entry, even when consecutive entries share them.
        /// </summary>
        public List<PrintLine> FlattenConfigDifferences(Dictionary<string, ConfigDifferences> ConfigDiff)
        {
            string Dlim = "`";

            List<PrintLine> Lines = new List<PrintLine>();


            if (ConfigDiff.Count > 0)
            {

                foreach (KeyValuePair<string, ConfigDifferences> config in ConfigDiff)
                {
                    ConfigStruct left = config.Value.LeftConfig;
                    ConfigStruct right = config.Value.RightConfig;

                    // Both nodes are cast to InfoTreeViewItem; a null node is treated as absent on
                    // that side.
                    InfoTreeViewItem LefttheNode = ((InfoTreeViewItem)left.Node);
                    InfoTreeViewItem RighttheNode = ((InfoTreeViewItem)right.Node);

                    int Indent = 0;

                    PrintLine TheLine = new PrintLine();
                    TheLine.Indent = 0;
                    // The header chain is taken from the left node; the right node is used only
                    // when the left one is null.
                    if (LefttheNode != null)
                    {
                        if (LefttheNode.Parent != null)
                        {
                            TreeViewItem HeaderParent = (TreeViewItem)LefttheNode.Parent;
                            // Climbs at most five more levels, stopping at a null parent or at the
                            // TreeView root. Example: info node under A, A under B, B directly in
                            // the TreeView; B prints at indent 0, A at indent 1 with the Left and
                            // Right labels, and the difference row at indent 2.
                            if (HeaderParent.Parent != null && HeaderParent.Parent.GetType() != typeof(TreeView))
                            {

                                TreeViewItem HeaderParent2 = (TreeViewItem)HeaderParent.Parent;
                                if (HeaderParent2.Parent != null && HeaderParent2.Parent.GetType() != typeof(TreeView))
                                {
                                    TreeViewItem HeaderParent3 = (TreeViewItem)HeaderParent2.Parent;
                                    if (HeaderParent3.Parent != null && HeaderParent3.Parent.GetType() != typeof(TreeView))
                                    {
                                        TreeViewItem HeaderParent4 = (TreeViewItem)HeaderParent3.Parent;
                                        if (HeaderParent4.Parent != null && HeaderParent4.Parent.GetType() != typeof(TreeView))
                                        {
                                            TreeViewItem HeaderParent5 = (TreeViewItem)HeaderParent4.Parent;
                                            if (HeaderParent5.Parent != null && HeaderParent5.Parent.GetType() != typeof(TreeView))
                                            {
                                                TreeViewItem HeaderParent6 = (TreeViewItem)HeaderParent5.Parent;
                                                AddDiffText(Lines, Indent++, HeaderParent6);                                                
                                            }

                                            AddDiffText(Lines, Indent++, HeaderParent5);
                                        }

                                        AddDiffText(Lines, Indent++, HeaderParent4);
                                    }

                                    AddDiffText(Lines, Indent++, HeaderParent3);
                                }

                                AddDiffText(Lines, Indent++, HeaderParent2);
                            }

                            // The immediate parent header always carries the Left and Right column
                            // labels.
                            AddDiffText(Lines, Indent++, HeaderParent, QuadeTo.Properties.Resources.Config_Diff_Left, QuadeTo.Properties.Resources.Config_Diff_Right);
                        }
                        // The property and left value are each followed by the delimiter, then the
                        // right value or Not present is appended.
                        TheLine = new PrintLine(Indent++, LefttheNode.Property.Text + Dlim + LefttheNode.Value.Text + Dlim);

                        if (RighttheNode != null)
                            TheLine.Text += RighttheNode.Value.Text;
                        else
                            TheLine.Text += "Not present";
                    }
                    else if (RighttheNode != null)
                    {
                        // Same climb as the left branch, but starting from the right node; the
                        // left column is reported as Not present.
                        if (RighttheNode.Parent != null)
                        {
                            TreeViewItem HeaderParent = (TreeViewItem)RighttheNode.Parent;
                            if (HeaderParent.Parent != null && HeaderParent.Parent.GetType() != typeof(TreeView))
                            {

                                TreeViewItem HeaderParent2 = (TreeViewItem)HeaderParent.Parent;
                                if (HeaderParent2.Parent != null && HeaderParent2.Parent.GetType() != typeof(TreeView))
                                {
                                    TreeViewItem HeaderParent3 = (TreeViewItem)HeaderParent2.Parent;
                                    if (HeaderParent3.Parent != null && HeaderParent3.Parent.GetType() != typeof(TreeView))
                                    {
                                        TreeViewItem HeaderParent4 = (TreeViewItem)HeaderParent3.Parent;
                                        if (HeaderParent4.Parent != null && HeaderParent4.Parent.GetType() != typeof(TreeView))
                                        {
                                            TreeViewItem HeaderParent5 = (TreeViewItem)HeaderParent4.Parent;
                                            if (HeaderParent5.Parent != null && HeaderParent5.Parent.GetType() != typeof(TreeView))
                                            {
                                                TreeViewItem HeaderParent6 = (TreeViewItem)HeaderParent5.Parent;
                                                AddDiffText(Lines, Indent++, HeaderParent6);
                                            }

                                            AddDiffText(Lines, Indent++, HeaderParent5);
                                        }

                                        AddDiffText(Lines, Indent++, HeaderParent4);
                                    }

                                    AddDiffText(Lines, Indent++, HeaderParent3);
                                }

                                AddDiffText(Lines, Indent++, HeaderParent2);
                            }

                            AddDiffText(Lines, Indent++, HeaderParent, QuadeTo.Properties.Resources.Config_Diff_Left, QuadeTo.Properties.Resources.Config_Diff_Right);
                        }
                        TheLine = new PrintLine(Indent++, RighttheNode.Property.Text + Dlim + "Not present" + Dlim + RighttheNode.Value.Text);

                    }
                   
                    // If both nodes are null, the default PrintLine created above is added as an
                    // empty row.
                    Lines.Add(TheLine);
                    
                    

                }

            }
            else
            {
                // An empty dictionary yields a blank row followed by an identical-files message at
                // indent 1.
                PrintLine TheLine = new PrintLine(0, "");

                Lines.Add(TheLine);
                TheLine = new PrintLine(1, "The two files compared are identical");

                Lines.Add(TheLine);

            }

            return Lines;
        }

        /// <summary>
        /// Stores the stream in the TheComms field, lets the user pick a .mot firmware file and
        /// asks for confirmation; the download starts only from StartDownload_OnClick.
        /// </summary>
        public void UpgradeCIEFirmware(ICommsStream _TheComms)
        {
            System.Windows.Forms.OpenFileDialog TheDialog = new System.Windows.Forms.OpenFileDialog();
            TheComms = _TheComms;
            TheDialog.Title = QuadeTo.Properties.Resources.UpgradeFirmware_LoadFile;

            // The dialog opens in the last folder a firmware file came from, else the project
            // path, else the current directory.
            if (ThePriorFirmwareDirectory == null)
            {
                if (FilePath == null || FilePath.Length == 0)
                    TheDialog.InitialDirectory = ".";
                else
                    TheDialog.InitialDirectory = FilePath;
            }
            else TheDialog.InitialDirectory = ThePriorFirmwareDirectory;
            TheDialog.Filter = "Firmware Files(*.mot)|*.mot";
            TheDialog.FileName = "";
            TheDialog.FilterIndex = 0;
            TheDialog.DefaultExt = "*.mot";
            if (TheDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Cancelling, or a file that does not exist, ends here with no prompt and no state
                // change.
                if (File.Exists(TheDialog.FileName))
                {

                    // Remembering the folder makes the next upgrade dialog open where this one
                    // did.
                    ThePriorFirmwareDirectory = Path.GetDirectoryName(TheDialog.FileName);
                    TheFilename = TheDialog.FileName;

                    // The prompt text differs when the connected panel reports the name
                    // BOOTLOADER; both prompts lead to the same callback.
                    if (TheComms.ConnectedPanelName == "BOOTLOADER")
                        new ModalDialog(MoreTextStrings.FirmwareUpgrade_Message1, ModalDialog.MessageBoxButtons.OKCancel, MoreTextStrings.FirmwareUpgrade_Title, StartDownload_OnClick, true);
                    else
                        new ModalDialog(MoreTextStrings.FirmwareUpgrade_Message2, ModalDialog.MessageBoxButtons.OKCancel, MoreTextStrings.FirmwareUpgrade_Title, StartDownload_OnClick, true);
                }
            }
        }

        /// <summary>
        /// On OK, builds an UpdateFirmware from the chosen file and keeps its reader and total
        /// count for StartFirmwareDownload, then hooks that method to the form's DoNextJob event.
        /// Removing the handler before adding it keeps exactly one subscription if the user
        /// confirms again. Any other button does nothing.
        /// </summary>
        void StartDownload_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
        {
            if (Result == ModalDialog.DialogResultValue.OK)
            {
                UpdateFirmware TheFirmware = new UpdateFirmware(Form1.TheForm1, TheFilename, TheComms, 0, OnFirmwareDownloadResult);
                TheReader = TheFirmware._theReader;
                TotalCount = TheFirmware.TotalCount;
                Form1.TheForm1.DoNextJob -= StartFirmwareDownload;
                Form1.TheForm1.DoNextJob += StartFirmwareDownload;
            }
        }

        /// <summary>
        /// Runs from DoNextJob or from a Restart result. It creates the progress handler only when
        /// none exists, so a restart reuses it, and starts a second UpdateFirmware over the saved
        /// reader and count, wiring its progress into the handler.
        /// </summary>
        public void StartFirmwareDownload(ICommsStream TheComms, CIEComms.EventTypeCodes TheEvent)
        {
            // The parameter hides the TheComms field, so this writes _TheComms for OnCompletion;
            // UpgradeCIEFirmware does the reverse with its _TheComms parameter.
            _TheComms = TheComms;
            // Unhooking here means one DoNextJob event starts one download.
            Form1.TheForm1.DoNextJob -= StartFirmwareDownload;

            if (PktHandler == null)
                PktHandler = new Form1.SingleBarProgressHandler(QuadeTo.Properties.Resources.Firmware_UploadInProgress, QuadeTo.Properties.Resources.Firmware_UploadMessage, true, 30000, OnCompletion, null, true);
            UpdateFirmware TheFirmware = new UpdateFirmware(Form1.TheForm1, TheReader, TheComms, ref TheProgressBar, OnFirmwareDownloadResult, TheEvent, TotalCount);
            PktHandler.ProgressHandler = TheFirmware.Progress;
            TheProgressBar.ProgressStatus = QuadeTo.Properties.Resources.Firmware_UploadMessage;
        }
        /// <summary>
        /// Each handled completion ends the job, closes the port and reports a result: Cancelled as
        /// Cancelled, Success as OK, Timeout as Failed. With no stored stream, or any other
        /// completion value, nothing is reported and the progress handler stays open.
        /// </summary>
        void OnCompletion(CIEComms.CompletionType Completion)
        {
            switch (Completion)
            {
                case CIEComms.CompletionType.Cancelled:
                    if (_TheComms != null)
                    {
                        _TheComms.EndCurrentJob();
                        _TheComms.CloseCommsPort();

                        OnFirmwareDownloadResult(_TheComms, CIEComms.ResultTypeCodes.Cancelled);
                    }
                    break;
                case CIEComms.CompletionType.Success:
                    if (_TheComms != null)
                    {
                        _TheComms.EndCurrentJob();
                        _TheComms.CloseCommsPort();

                        OnFirmwareDownloadResult(_TheComms, CIEComms.ResultTypeCodes.OK);
                    }
                    break;
                case CIEComms.CompletionType.Timeout:
                    if (_TheComms != null)
                    {
                        _TheComms.EndCurrentJob();
                        _TheComms.CloseCommsPort();

                        OnFirmwareDownloadResult(_TheComms, CIEComms.ResultTypeCodes.Failed);
                    }
                    break;
            }
        }

        /// <summary>
        /// OK, Failed and Cancelled queue Show_Firmware_Message through BeginInvoke, which runs it
        /// on this object's dispatcher thread and returns without waiting. Restart calls
        /// StartFirmwareDownload directly with a DoNext event.
        /// </summary>
        public void OnFirmwareDownloadResult(ICommsStream TheComms, CIEComms.ResultTypeCodes Result)
        {
            switch (Result)
            {
                case CIEComms.ResultTypeCodes.OK:
                    Dispatcher.BeginInvoke(new ShowMessageDelegate(Show_Firmware_Message), MoreTextStrings.FirmwareDownload_OK);
                    break;
                case CIEComms.ResultTypeCodes.Failed:
                    Dispatcher.BeginInvoke(new ShowMessageDelegate(Show_Firmware_Message), MoreTextStrings.FirmwareDownload_Failed);
                    break;
                case CIEComms.ResultTypeCodes.Cancelled:
                    Dispatcher.BeginInvoke(new ShowMessageDelegate(Show_Firmware_Message), MoreTextStrings.FirmwareDownload_Cancelled);
                    break;
                case CIEComms.ResultTypeCodes.Restart:
                    StartFirmwareDownload(TheComms, CIEComms.EventTypeCodes.DoNext);
                    break;
                // These results are ignored here: no message is shown and the progress handler is
                // left in place.
                case CIEComms.ResultTypeCodes.CRC_Failed:
                case CIEComms.ResultTypeCodes.Abort:
                case CIEComms.ResultTypeCodes.Retry:
                    break;
            }
        }

        /// <summary>
        /// Disposes and clears the progress handler first, so a later download creates a new one,
        /// then shows the result.
        /// </summary>
        public void Show_Firmware_Message(string message)
        {
            if (PktHandler != null)
            {
                PktHandler.Dispose();
                PktHandler = null;
            }

            new ModalDialog(message, ModalDialog.MessageBoxButtons.OK, MoreTextStrings.FirmwareDownload_Caption);
        }
        /// <summary>
        /// Keeps a backup of the previous file, writes the project file, then calls SaveConfig. The
        /// backup name is derived before any rename, so plant.SCR saves as plant.SCZ with the
        /// backup plant.BAK.
        /// </summary>
        public void Save(string Filename)
        {
            try
            {
                string backup = Path.ChangeExtension(Filename, "BAK");

                try
                {
                    // A failure to delete the old backup is only logged, and the save continues.
                    File.Delete(backup);
                }
                catch (Exception ex)
                {
                    ex.WriteErrorLog();
                }
                // The extension test is case-sensitive, so only an upper-case .SCR becomes .SCZ;
                // ConfigFilename then records the new bare name.
                if (Path.GetExtension(Filename) == ".SCR")
                {
                    Filename = Path.ChangeExtension(Filename, "SCZ");
                    ConfigFilename = Path.GetFileName(Filename);
                }
                // The existing file is copied to the backup before deletion. If the copy throws,
                // for example because the old backup still exists, the outer handler reports the
                // error and the existing file is left in place.
                if (File.Exists(Filename))
                {
                    File.Copy(Filename, backup);
                    File.Delete(Filename);
                }
                // The element is written and the writer closed before SaveConfig runs.
                var XMLOutput = new XmlTextWriter(Filename, null);

                XMLOutput.WriteStartElement("TELLERAProject");
                XMLOutput.WriteEndElement();
                XMLOutput.Flush();

                // Completed updating configuration
                _Updated = false;
                XMLOutput.Close();
                SaveConfig();
            }
            catch (Exception ex)
            {
                // Any failure in this sequence is logged and reported in a message box; _Updated
                // changes only if execution reached its assignment.
                ex.WriteErrorLog();
                new UIComponents.WPF.TELLERAMessageBox(this, QuadeTo.Properties.Resources.ErrorMessage_025 + ": " + ex.Message, QuadeTo.Properties.Resources.ErrorMessage_000);
            }
        }

        #region Methods


        /// <summary>
        /// Drops every subscriber of the four device callbacks at once by setting the delegate
        /// fields to null.
        /// </summary>
        public void ClearDeviceAddCallbacks()
        {
            onDeviceUpdateRequired = null;
            onChangeEvent = null;
            onDeviceAdded = null;
            onDeviceRemoved = null;
        }

        #endregion
    }
}
