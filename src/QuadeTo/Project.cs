/*
 * Manages one Configuration as a project on disk: creating a project folder, naming and saving the
 * configuration file, and copying its images when it moves to another folder. New opens a project
 * browser, and the browser's callbacks carry the rest of the work. They build the folder with its
 * Image Files and Diagnostics subfolders, reset the configuration and queue SaveAs on the form's
 * dispatcher. SaveAs and the copy loop read fields (NewFilename, CanCopy, CopyAll) right after
 * building a dialog, so they depend on the dialog's callback having run before its constructor
 * returns. Static package limits and a shared list of legal device types let the add-device
 * screens filter SKUs by package and by CIE firmware.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml;
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using SELTETIA;


namespace QuadeTo
{
    /// <summary>
    /// Summary description for Project.
    /// </summary>
    public class Project : IDisposable
    {
        #region Members
        private const string ProjectFileExtention = "SCP";
        /// <summary>
        /// Extension, without its dot, that Save(string) swaps in for a filename ending in .SCR, so
        /// that ConfigFilename still names a configuration file. The SaveAs paths append ".SCZ" as
        /// a literal instead.
        /// </summary>
        private const string ConfigFileExtention = "SCZ";
        /// <summary>
        /// When null, the parameterless Save goes to SaveAs instead of saving in place. New resets
        /// it to null.
        /// </summary>
        private string ProjectFilename = null;
        /// <summary>
        /// Replaced by a new CIEComms each time TheCommsStream is assigned.
        /// </summary>
        public TalvoMex.CIEComms TheCIEComms = null;
        private TalvoMex.ICommsStream _TheCommsStream = null;
        /// <summary>
        /// LastPortUsed and LastPinCode are both cleared to empty strings by New.
        /// </summary>
        public string LastPortUsed = "";
        public string LastPinCode = "";
        public Type SelectedViewType;
        /// <summary>
        /// Cleared after Save(string) writes its file, and by ProjectBrowseProject_OnOk when
        /// SaveConfig reports success. While it is true, CheckIfSaveRequired asks the user before
        /// changes are lost.
        /// </summary>
        private bool _Updated = false;
        /// <summary>
        /// Starts true. It changes only through MenuBarsVisible, which also raises
        /// OnMenuBarVisibleRequest.
        /// </summary>
        private bool _MenuBarsVisible = true;
        // the maximum number of devices, zones, horns, beacons are a function of the SCT feature package
        private const int _SYSTEM_MAX_FIRE_DEVICES = 64;
        /// <summary>
        /// These constants are also the starting values of every PackageLimits field, so a
        /// PackageLimits built with no arguments carries exactly these limits.
        /// </summary>
        private const int _SYSTEM_MAX_INFO_DEVICES = 32;
        private const int _SYSTEM_MAX_FIRE_ZONES = 48;
        private const int _SYSTEM_MAX_INFO_ZONES = 48;
        private const int _SYSTEM_MAX_DETECTORS = 32;
        /// <summary>
        /// Set by New and read by NewBrowseProject_onNew. When a new folder is created from the
        /// startup view, it hides the menu bars and switches to the new-configuration view.
        /// </summary>
        private TELLERAWorkArea LastWorkingArea;
        public GenericViewSettings ViewSettings = new GenericViewSettings();

        #endregion  //Members



        #region Public Methods

        //--------------------------------------------------------------------------------------
        // Lifetime & Properties
        //--------------------------------------------------------------------------------------

        #region Project(), Dispose(), TheConfig

        public Project()
        {

        }//end Project

        /// <summary>
        /// Every assignment creates a fresh CIEComms and calls Setup with the new stream and this
        /// project, even when the same stream is assigned again. Dispose closes whatever stream is
        /// held here.
        /// </summary>
        public TalvoMex.ICommsStream TheCommsStream
        {
            get { return _TheCommsStream; }
            set
            {
                _TheCommsStream = value;
                TheCIEComms = new TalvoMex.CIEComms();
                TheCIEComms.Setup(value,this);
            }
        }

        /// <summary>
        /// Read-only from outside. CheckIfSaveRequired uses it to decide whether to prompt before
        /// changes are lost.
        /// </summary>
        public bool Updated
        {
            get { return _Updated; }
        }

        #region System Maximums
        /// <summary>
        /// These System Maximums are built based on the chosen Software Package
        /// These properties should be the first stop when trying to determine
        /// limits, but there are other spots throughout the code that still 
        /// contain hard-coded values normally based on these properties.
        /// They should be refactored out at a later date.
        /// </summary>
        public static int SYSTEM_MAX_FIRE_DEVICES { get { return _SYSTEM_MAX_FIRE_DEVICES; } }
        public static int SYSTEM_MAX_INFO_DEVICES { get { return _SYSTEM_MAX_INFO_DEVICES; } }
        public static int SYSTEM_MAX_FIRE_ZONES { get { return _SYSTEM_MAX_FIRE_ZONES; } }
        public static int SYSTEM_MAX_INFO_ZONES { get { return _SYSTEM_MAX_INFO_ZONES; } }
        public static int SYSTEM_MAX_DETECTORS { get { return _SYSTEM_MAX_DETECTORS; } }
        #endregion

        #region Legal Software Packages
        /// <summary>
        /// Static member containing the software packages (feature sets)
        /// legally permitted, and their related system maximum configurations
        /// </summary>
        private static List<PackageLimits> _LegalSCTPackages = new List<PackageLimits>();
        
        /// <summary>
        /// Static, so all Project instances share one list. The setter replaces the reference, and
        /// anyone holding the old list keeps seeing the old contents.
        /// </summary>
        public static List<PackageLimits> LegalSCTPackages
        {
            get { return _LegalSCTPackages; }
            set { _LegalSCTPackages = value; }
        }

        /// <summary>
        /// Static member used to store the current package loaded
        /// regardless of saved package.
        /// </summary>
        private static PackageLimits _CurrentPackage = new PackageLimits();

        /// <summary>
        /// Static and shared. Its default is a PackageLimits for the CIE package with the system
        /// maximums above.
        /// </summary>
        public static PackageLimits CurrentPackage
        {
            get { return _CurrentPackage; }
            set { _CurrentPackage = value; }
        }
        #endregion

        //This variable holds the valid device-type listings
        private static List<SKUNumberPackage> _LegalDeviceTypes = new List<SKUNumberPackage>();

        /// <summary>
        /// Static and shared. Both GetValidDevices and GetUniqueValidDevices sort this list in
        /// place when asked for sorted output, which changes its order for every other reader.
        /// </summary>
        public static List<SKUNumberPackage> LegalDeviceTypes
        {
            get { return _LegalDeviceTypes; }
            set { _LegalDeviceTypes = value; }
        }

        /// <summary>
        /// Returns the SKU of each legal device type whose package value equals pack.Value, keeping
        /// duplicates and list order. With sorting, entries for the package at DisplayOrder 3, 1
        /// and 2 come back in the order 1, 2, 3. With sorted false, the list keeps whatever order
        /// the last sort or assignment left.
        /// </summary>
        public List<SKU_NumberType> GetValidDevices(Software_Package_State pack, bool sorted = true)
        {
            var skuList = new List<SKU_NumberType>();

            if (sorted)
            {
                // List.Sort is not stable, so entries with equal DisplayOrder can come back in
                // either relative order.
                LegalDeviceTypes.Sort(SortByDisplayOrder);
            }

            // The Where is deferred and only runs when ToList enumerates it below.
            var filteredDeviceTypes = LegalDeviceTypes.Where(x => x.Package.Value == pack.Value);

            //select the SKU number of each filtered device type & return as list
            skuList = (from s in filteredDeviceTypes select s.SKUNumber).ToList();

            return skuList;
        }

        /// <summary>
        /// valid device types are derived from valid packages
        /// validation occurs in the add device screens where this is invoked
        /// </summary>
        /// <param name="pack"></param>
        /// <param name="sorted"></param>
        /// <returns></returns>
        public List<SKU_NumberType> GetUniqueValidDevices(Software_Package_State pack, bool sorted = true)
        {
            // Applies the same package filter as GetValidDevices and adds a firmware filter: only
            // SKUs whose FirmwareLevel is at most the CIE device's are kept. It then keeps one SKU
            // per device type, the first one met. With sorting, two SKUs of the same type at
            // DisplayOrder 1 and 5 give only the one at 1.
            List<SKU_NumberType> skuList = new List<SKU_NumberType>();
            
            // The CIE device comes from the project held by Form1.TheForm1, not from this
            // instance's TheConfig.
            var theCie = Form1.TheForm1.TheProject.TheConfig.GetCIEDevice();

            Dictionary<String, SKU_NumberType> map = new Dictionary<string, SKU_NumberType>();
            if (sorted)
            {
                LegalDeviceTypes.Sort(SortByDisplayOrder);
            }

            // If the configuration has no CIE device, the empty list from above is returned and no
            // filtering is done.
            if (theCie != null)
            {
                skuList =
                (from s in
                    (from SKUNumberPackage legalDeviceType in LegalDeviceTypes
                     where legalDeviceType.Package.Value == pack.Value // package filter
                            && legalDeviceType.SKUNumber.FirmwareLevel <= theCie.FirmwareLevel // firmware filter
                     select legalDeviceType)
                select s.SKUNumber).ToList();

                foreach (SKU_NumberType legalDeviceType in skuList)
                {
                    // The key is the device type value as text, so SKUs whose DeviceType.Value
                    // prints the same are treated as one type.
                    var deviceValue = legalDeviceType.DeviceType.Value.ToString();
                    if (!map.ContainsKey(deviceValue))
                    {
                        map.Add(deviceValue, legalDeviceType);
                    }
                }

                // The filtered list is emptied and refilled with one SKU per device type from the
                // map.
                skuList.Clear();
                skuList.AddRange(map.Values);
            }

            return skuList;
        }

        /// <summary>
        /// Null entries sort before non-null ones, and two nulls are equal. Otherwise it compares
        /// the inner SKUNumber values with their own CompareTo.
        /// </summary>
        private static int SortBySKUNumber(SKUNumberPackage sku1, SKUNumberPackage sku2)
        {
            if (sku1 == null && sku2 == null)
            {
                return 0;
            }
            else if (sku1 == null)
            {
                return -1;
            }
            else if (sku2 == null)
            {
                return 1;
            }

            return sku1.SKUNumber.SKUNumber.CompareTo(sku2.SKUNumber.SKUNumber);
        }

        /// <summary>
        /// Same null ordering as SortBySKUNumber, but it compares DisplayOrder. Lower values come
        /// first.
        /// </summary>
        private static int SortByDisplayOrder(SKUNumberPackage sku1, SKUNumberPackage sku2)
        {
            if (sku1 == null && sku2 == null)
            {
                return 0;
            }
            else if (sku1 == null)
            {
                return -1;
            }
            else if (sku2 == null)
            {
                return 1;
            }

            return sku1.DisplayOrder.CompareTo(sku2.DisplayOrder);
        }

        //------------------------------------------------------------------------------------------
        // UI
        //------------------------------------------------------------------------------------------

        #region MenuBarsVisible

        public delegate void MenuBarVisibilityDele(bool Value);

        /// <summary>
        /// Raised with the new value each time MenuBarsVisible is assigned.
        /// </summary>
        public event MenuBarVisibilityDele OnMenuBarVisibleRequest;

        /// <summary>
        /// The setter raises OnMenuBarVisibleRequest on every assignment, even when the value does
        /// not change, so subscribers should tolerate repeats.
        /// </summary>
        public bool MenuBarsVisible
        {
            get { return _MenuBarsVisible; }
            set
            {
                _MenuBarsVisible = value;
                if (OnMenuBarVisibleRequest != null)
                {
                    OnMenuBarVisibleRequest(value);
                }
            }
        }

        #endregion


        #endregion

        //------------------------------------------------------------------------------------------
        // Commands - Top level recipes that affect multi-models.
        // -------------------------------------------------------------------------------------------

        #region Commands

        #region New
        
        /// <summary>
        /// Creates a new project (used by the Browse Project Screen, maybe only)
        /// </summary>
        public void New(TELLERAWorkArea FromWhere)
        {
            //kind of a weird function in that if we want to create a new project
            //we really need to know what work area we came from            
            LastWorkingArea = FromWhere;

            // Clears the saved filename, port and PIN. From then on the parameterless Save goes to
            // SaveAs.
            ProjectFilename = null;
            LastPortUsed = "";
            LastPinCode = "";

            // The current name is kept in OriginalProjectName so that cancelling the browser can
            // restore it. The name is then blanked while the browser is open.
            this.TheConfig.OriginalProjectName = this.TheConfig.ProjectName;
            this.TheConfig.ProjectName = "";

            // Use Browse Project for everything

            ProjectBrowserNew pb = new ProjectBrowserNew(TheConfig, null, ProjectBrowserNew.BrowserMode.Create);

            // New returns as soon as the browser is set up. Creating the folder and resetting the
            // configuration happen in these callbacks, after the user answers.
            pb.onNew += NewBrowseProject_onNew;
            pb.onCancel += BrowseProject_onCancel;
        }

        /// <summary>
        /// Undoes the name blanking done by New, so a cancelled New leaves the project name as it
        /// was.
        /// </summary>
        private void BrowseProject_onCancel(ProjectBrowserNew Sender)
        {
            TheConfig.ProjectName = TheConfig.OriginalProjectName;
        }

        /// <summary>
        /// Turns the path chosen in the browser into a project folder. It is first checked for
        /// invalid characters, then placed under the projects root, then used to name the project.
        /// A new folder is created and the configuration reset; an existing folder is reused.
        /// Either way, SaveAs is queued to name the configuration file.
        /// </summary>
        private void NewBrowseProject_onNew(ProjectBrowserNew Sender, string FullPathName)
        {
            // Trim removes backslashes at both ends, so "C:\Work\Site1\" becomes "C:\Work\Site1"
            // and the last segment is the folder name.
            NewProjectFilePath = FullPathName.Trim('\\');
            this.TheConfig.ProjectName = NewProjectFilePath;

            // ProjectName already holds the raw path at this point, so an invalid path returns
            // with that text still in ProjectName.
            if(NewProjectFilePath.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
            {
                new ModalDialog("\"" + NewProjectFilePath + "\" " + Properties.Resources.InvalidFileName_Text,
               Properties.Resources.InvalidFileName_Header);
                return;
            }

            // A path outside the projects root gets the root folder and its Projects subfolder
            // inserted before the last segment. "C:\Work\Site1" becomes "C:\Work\", then the root
            // folder, then "\Projects\Site1". A path with no backslash is left unchanged.
            if (!NewProjectFilePath.Contains("SmartCell Projects"))
            {
                string[] ProjectFileNameTemp = NewProjectFilePath.Split('\\');
                if (ProjectFileNameTemp.Count() > 1)
                {
                    NewProjectFilePath = "";
                    // Rebuilds every segment except the last, each followed by a backslash, before
                    // the inserted folders and the final segment are appended.
                    for (int x = 0; x < ProjectFileNameTemp.Count() - 1; x++)
                    {
                        NewProjectFilePath += ProjectFileNameTemp[x];
                        NewProjectFilePath += "\\";
                    }
                    NewProjectFilePath += "SmartCell Projects\\Projects\\" + ProjectFileNameTemp[ProjectFileNameTemp.Count() - 1];
                }
            }
            
            // The last segment becomes the project name. For a path with a single segment, the
            // name set from the whole path above stays.
            string[] ProjectFileName = NewProjectFilePath.Split('\\');
            if (ProjectFileName.Count() > 1)
            {
                //save the prject folder name name as the project name
                TheConfig.ProjectName = ProjectFileName[ProjectFileName.Count() - 1];
            }
            
            // A folder that does not exist yet means a brand-new project. The configuration is
            // emptied and reset before any directory is created.
            if (!Directory.Exists(NewProjectFilePath))
            {
                //remove all values from the configuration and set it to new
                TheConfig.DeleteAll();
                // New is called twice in this branch, here and again after FilePath is set below.
                // The second call works on a configuration that already points at the created
                // folder.
                TheConfig.New(this, true, "000000");

                try
                {
                    Directory.CreateDirectory(NewProjectFilePath);

                    // The subfolders are created only if missing, so a folder that CreateDirectory
                    // left in place keeps its contents.
                    if (!Directory.Exists(NewProjectFilePath + "\\Image Files"))
                        Directory.CreateDirectory(NewProjectFilePath + "\\Image Files");

                    if (!Directory.Exists(NewProjectFilePath + "\\Diagnostics"))
                        Directory.CreateDirectory(NewProjectFilePath + "\\Diagnostics");

                    //HACK: Set the configuration to have the filepath, so that we don't
                    //get the filepath-directory-doesn't-exinst message on Config screen
                    //because the path didn't exist when we created it above
                    TheConfig.FilePath = NewProjectFilePath;
                    //reinitialize the configuration to reset its data, clear all counts & flags
                    TheConfig.New(this, true, "000000");
                    //switch view to the Configuration page & pop the save as dialog
                    Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() => { SaveAs(); }));

                    // The menu bars are hidden and the new-configuration view shown only when New
                    // was called from the startup view. From any other work area, SaveAs is still
                    // queued but the view stays as it is.
                    if (LastWorkingArea.GetType() == typeof(TELLERAStartupView))
                    {
                        MenuBarsVisible                 = false;
						//HACK: moved the SaveAs to after switching the screen
						//      the save as dialog gets trapped within the rest of the RC- code                        
                        Form1.TheForm1.EnableView(new TELLERANewConfigView());
                    }
                }
                catch (Exception exception)
                {
                    // A failure is logged and shown. Directories made before the failure stay on
                    // disk, and the configuration has already been reset.
                    SELTETIA.Helpers.WriteErrorLog(exception, "");
                    new ModalDialog(exception.Message, Properties.Resources.ErrorMessage_000);
                }
            }
            else
            {
                // An existing folder is reused. FilePath switches to it and missing subfolders are
                // added before the user is asked anything.
                TheConfig.FilePath = NewProjectFilePath;

                if (!Directory.Exists(NewProjectFilePath + "\\Image Files"))
                    Directory.CreateDirectory(NewProjectFilePath + "\\Image Files");

                if (!Directory.Exists(NewProjectFilePath + "\\Diagnostics"))
                    Directory.CreateDirectory(NewProjectFilePath + "\\Diagnostics");

                // This asks the configuration's own IsOKToLoseChanges, not this class's property.
                // When it returns false, FilePath has already moved to the folder but the
                // configuration content is kept.
                if (TheConfig.IsOKToLoseChanges == true)
                {
                    TheConfig.New(this, true, "000000");
                    //HACK: moved the SaveAs to after switching the screen
					//      the save as dialog gets trapped within the rest of the RC- code
                    Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() => { SaveAs(); }));

                    MenuBarsVisible = false;
                    Form1.TheForm1.EnableView(new TELLERANewConfigView());
                }
            }
        }

        /// <summary>
        /// Same steps as the existing-folder branch of NewBrowseProject_onNew, but only after a
        /// Yes. It uses the NewProjectFilePath stored by that handler.
        /// </summary>
        private void NewConfig_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
        {
            if (Result != ModalDialog.DialogResultValue.Yes)
            {
                return;
            }

            TheConfig.FilePath = NewProjectFilePath;

            if (!Directory.Exists(NewProjectFilePath + "\\Image Files"))
                Directory.CreateDirectory(NewProjectFilePath + "\\Image Files");

            if (!Directory.Exists(NewProjectFilePath + "\\Diagnostics"))
                Directory.CreateDirectory(NewProjectFilePath + "\\Diagnostics");

            if (TheConfig.IsOKToLoseChanges == true)
            {
                TheConfig.New(this, true, "000000");
                //switch view to the Configuration page & pop the save as dialog
                //HACK: moved the SaveAs to after switching the screen
                //      the save as dialog gets trapped within the rest of the RC- code
                Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() => { SaveAs(); }));

                MenuBarsVisible = false;
                Form1.TheForm1.EnableView(new TELLERANewConfigView());
            }
        }
        #endregion

        #region Save()
        /// <summary>
        /// Save ambiguously chooses a save path & filename, and saves the project
        /// </summary>
        public void Save()
        {
            // Once a filename has been recorded, saving goes straight to that file. Otherwise the
            // user is asked for a name first.
            if (ProjectFilename != null)
            {
                Save(ProjectFilename);
            }
            else
            {
                this.SaveAs();
            }
        }
        #endregion
        
        #region SaveAs()

        /// <summary>
        /// Full path of the configuration file when SaveAs began. The image copy and the No answer
        /// to the overwrite prompt in ProjectBrowseProject_onNew both depend on it.
        /// </summary>
        string OldFilePath;
        /// <summary>
        /// Holds the last answer from the filename dialog: the text typed with OK, or the word
        /// "Cancel" when cancelled. Readers reset it to empty after seeing "Cancel".
        /// </summary>
        string NewFilename;
        
        public bool SaveAs()
        {
            // Keeps asking while the configuration still has the default new-project name. Each
            // pass reads NewFilename straight after building the dialog, so it relies on OnClick
            // having stored the answer before the constructor returns.
            while (Path.GetFileNameWithoutExtension(this.TheConfig.ConfigFilename) == Properties.Resources.PageLabel_NewProject)
            {
                string FileName = "";

                TELLERANewFilenameDialog md = new TELLERANewFilenameDialog(Properties.Resources.NewFileName_Text,
                                              TELLERANewFilenameDialog.DialogButtons.OKCancel,
                                              OnClick, 
                                              FileName, 
                                              Properties.Resources.SubMenuItem_SaveConfiguration,
                                              true);


                // The marker is reset to empty so that the next SaveAs does not read an old
                // Cancel.
                if (this.NewFilename != null && this.NewFilename == "Cancel")
                {
                    this.NewFilename = "";
                    return false;
                }

                // An empty or missing answer ends SaveAs with false. A name with characters Path
                // rejects in file names shows a message and also ends it.
                if (this.NewFilename != null && this.NewFilename != "")
                {
                    if(this.NewFilename.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
                    {
                        new ModalDialog("\"" + this.NewFilename + "\" " + Properties.Resources.InvalidFileName_Text,
                       Properties.Resources.InvalidFileName_Header);
                        return false;
                    }

                    // ".SCZ" is appended to the typed text, so "Site A" becomes "Site A.SCZ".
                    this.TheConfig.ConfigFilename = this.NewFilename + ".SCZ";
                }
                else
                {
                    return false;
                }

                // Typing the default label again only shows a message. The while condition still
                // matches, so the dialog appears once more.
                if (Path.GetFileNameWithoutExtension(this.TheConfig.ConfigFilename) == Properties.Resources.PageLabel_NewProject)
                {
                    new ModalDialog("\"" + Properties.Resources.PageLabel_NewProject + "\" " + Properties.Resources.InvalidFileName_Text,
                               Properties.Resources.InvalidFileName_Header);
                }
            }

            // A null ConfigFilename gets a single prompt instead of the loop. The dialog starts
            // with the null that GetFileNameWithoutExtension returns for a null path.
            if (this.TheConfig.ConfigFilename == null)
            {
                string FileName = Path.GetFileNameWithoutExtension(this.TheConfig.ConfigFilename);
                TELLERANewFilenameDialog md = new TELLERANewFilenameDialog(Properties.Resources.NewFileName_Text,
                                              TELLERANewFilenameDialog.DialogButtons.OKCancel,
                                              OnClick,
                                              FileName,
                                              "",
                                              true);

                // Cancel ends the save as it does in the loop above.
                if (this.NewFilename != null && this.NewFilename == "Cancel")
                {
                    this.NewFilename = "";
                    return false;
                }

                if (this.NewFilename != null)
                {
                    this.TheConfig.ConfigFilename = this.NewFilename + ".SCZ";
                }
                else
                {
                    return false;
                }
            }

            // This path is kept so that the images can be copied from its folder and a No answer
            // to the overwrite prompt can put the folder back.
            this.OldFilePath = Path.Combine(this.TheConfig.FilePath, this.TheConfig.ConfigFilename);
            
            // With no project name, the browser picks a folder and its onOK or onNew callback
            // writes the file later. With a name, the file is saved at once into the current
            // FilePath.
            if (this.TheConfig.ProjectName == null || this.TheConfig.ProjectName == "")
            {
                ProjectBrowserNew pb = new ProjectBrowserNew(this.TheConfig, null, ProjectBrowserNew.BrowserMode.Create);
                pb.onOK += this.ProjectBrowseProject_OnOk;
                pb.onNew += this.ProjectBrowseProject_onNew;
            }
            else
            {
                this.Save(Path.Combine(this.TheConfig.FilePath, this.TheConfig.ConfigFilename));
            }

            // True means a filename was settled, not that anything was written. In the browser
            // case the write has not happened yet.
            return true;
        }

        /// <summary>
        /// OK stores the typed text and Cancel stores the marker. Any other result leaves
        /// NewFilename as it was.
        /// </summary>
        private void OnClick(TELLERANewFilenameDialog.NewFilenameDialogResult Result, string newfilename)
        {
            switch (Result)
            {
                case TELLERANewFilenameDialog.NewFilenameDialogResult.OK:
                    this.NewFilename = newfilename;
                    break;
                case TELLERANewFilenameDialog.NewFilenameDialogResult.Cancel:
                    this.NewFilename = "Cancel";
                    break;
            }
            return;
        }

        /// <summary>
        /// Saves the configuration into a folder chosen in the browser, bringing its images along.
        /// An empty path does nothing. An invalid path shows a message and opens a new browser with
        /// the same two handlers, so the user can try again.
        /// </summary>
        private void ProjectBrowseProject_onNew(ProjectBrowserNew Sender, string _fullpathname)
        {
            if (_fullpathname != "")
            {
                if(_fullpathname.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    new ModalDialog("\"" + _fullpathname + "\" " + Properties.Resources.InvalidFileName_Text,
                   Properties.Resources.InvalidFileName_Header);
                    ProjectBrowserNew pb1 = new ProjectBrowserNew(this.TheConfig, null, ProjectBrowserNew.BrowserMode.Create);
                    pb1.onOK += this.ProjectBrowseProject_OnOk;
                    pb1.onNew += this.ProjectBrowseProject_onNew;
                    return;
                }

                // The browser passes the new project folder; the configuration keeps the file
                // name chosen when SaveAs began.
                _fullpathname = Path.Combine(_fullpathname, Path.GetFileName(this.OldFilePath));
                // The combined path ends in the file name, so this recovers the chosen folder.
                // "D:\Jobs\Site1" plus "Site1.SCZ" gives "D:\Jobs\Site1\Site1.SCZ", whose folder
                // is "D:\Jobs\Site1".
                string projectfolder = System.IO.Path.GetDirectoryName(_fullpathname);

                if (!Directory.Exists(projectfolder))
                {
                    Directory.CreateDirectory(projectfolder);
                    Directory.CreateDirectory(projectfolder + @"\Diagnostics");
                    Directory.CreateDirectory(projectfolder + @"\Image Files");
                }
                // An existing folder gets the Image Files subfolder the images are copied into,
                // where it has none.
                else
                    Directory.CreateDirectory(projectfolder + @"\Image Files");

                // FilePath points at the new folder before the copy, and is set again from the
                // full path further down.
                this.TheConfig.FilePath = projectfolder;

                if (this.TheConfig.FilePath != null)
                {
                    string[] files;

                    try
                    {
                        // The images come from the folder that was current when SaveAs began.
                        files = Directory.GetFiles(System.IO.Path.GetDirectoryName(this.OldFilePath) + @"\Image Files", "*.*");
                    }
                    catch (Exception)
                    {
                        // A configuration not yet saved in a project folder has no images to
                        // copy, and the configuration file is still written.
                        files = new string[0];
                    }

                    // Reset for each run, so a Cancel in an earlier copy does not stop this one.
                    this.CopyAll = true;
                    // Each image is copied without overwriting. Copying an image onto itself is
                    // skipped, which happens when the folder has not changed.
                    foreach (string curFile in files)
                    {
                        string newFile = projectfolder + @"\Image Files\" + Path.GetFileName(curFile);
                        try
                        {
                            if (curFile != newFile)
                            {
                                File.Copy(curFile, newFile, false);
                            }
                        }
                        catch (System.IO.IOException ex)
                        {
                            SELTETIA.Helpers.WriteErrorLog(ex, "");
                            // An IOException, such as a file already present in the target, asks
                            // Yes/No/Cancel. CanCopy is read straight after, so this relies on
                            // md_OnClick having run. Yes overwrites the file and No skips it.
                            // CanCopy keeps its last value from one file to the next.
                            new ModalDialog(Resources.MoreTextStrings.FileCopy_Error1 + " " + Path.GetFileName(curFile) + " " + Resources.MoreTextStrings.FileCopy_Error2,
                                ModalDialog.MessageBoxButtons.YesNoCancel, 
                                Resources.MoreTextStrings.FileCopy_Header, 
                                new ModalDialog.ResultDelegate(md_OnClick));
                            
                            try
                            {
                                if (this.CanCopy == true)
                                {
                                    File.Copy(curFile, newFile, true);
                                }
                            }
                            catch (Exception fex)
                            {
                                SELTETIA.Helpers.WriteErrorLog(fex, "");
                            }
                        }
                        catch (System.Exception ex)
                        {
                            SELTETIA.Helpers.WriteErrorLog(ex, "");
                        }

                        // Only a Cancel in the copy-error dialog clears CopyAll. It ends the loop
                        // after the current file.
                        if (!this.CopyAll)
                        {
                            break;
                        }
                    }
                }


                // The project name is the last folder segment, so "D:\Jobs\Site1" gives "Site1".
                this.TheConfig.ConfigFilename = System.IO.Path.GetFileName(_fullpathname);
                this.TheConfig.FilePath = System.IO.Path.GetDirectoryName(_fullpathname);
                string[] name = this.TheConfig.FilePath.Split('\\');
                this.TheConfig.ProjectName = name[name.Count() - 1];

                // A new file is written, the window title is updated and OnConfigSaved is raised.
                // An existing file gets the same steps only after a Yes.
                if (!File.Exists(Path.Combine(this.TheConfig.FilePath, this.TheConfig.ConfigFilename)))
                {
                    this.TheConfig.SaveConfig(_fullpathname);
                    Form1.TheForm1.SetTitle(
                        this.TheConfig.ProjectName, 
                        this.TheConfig.ConfigFilename, 
                        this.TheConfig.IsDirty);

                    if(this.OnConfigSaved != null)
                        this.OnConfigSaved();
                }
                else
                {
                    switch (Form1.TheForm1.GetUserResponse(
                        Properties.Resources.Configuration_File 
                        + " " + this.TheConfig.ProjectName + ": " 
                        + this.TheConfig.ConfigFilename 
                        + Properties.Resources.ErrorMessage_024, 
                        Properties.Resources.WarningMessage_000, 
                        MessageBoxButton.YesNo))
                    {
                        case MessageBoxResult.Yes:
                            this.TheConfig.SaveConfig(_fullpathname);
                            Form1.TheForm1.SetTitle(
                                this.TheConfig.ProjectName,
                                this.TheConfig.ConfigFilename,
                                this.TheConfig.IsDirty);

                            if(this.OnConfigSaved != null)
                                this.OnConfigSaved();
                            break;
                        case MessageBoxResult.No:
                            // On No, only FilePath is put back to the folder SaveAs started from.
                            // ConfigFilename, ProjectName and any images already copied stay as
                            // they are.
                            this.TheConfig.FilePath = System.IO.Path.GetDirectoryName(this.OldFilePath);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Yes and No set CanCopy for the overwrite attempt in the copy loop. Cancel clears CopyAll
        /// so the loop stops; it leaves CanCopy unchanged.
        /// </summary>
        private void md_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
        {
            switch (Result)
            {
                case ModalDialog.DialogResultValue.Yes:
                    this.CanCopy = true;
                    break;
                case ModalDialog.DialogResultValue.No:
                    this.CanCopy = false;
                    break;
                case ModalDialog.DialogResultValue.Cancel:
                    this.CopyAll = false;
                    break;
            }
        }

        private void ProjectBrowseProject_OnOk(ProjectBrowserNew Sender, string FullPathName)
        {
            // Holds what SaveConfig returned. It stays false when the path is empty or the user
            // declines to overwrite.
            bool result = false;

            if (FullPathName != "")
            {
                // The previous file name is kept so that a No to the overwrite prompt can restore
                // it.
                string SaveFile = this.TheConfig.ConfigFilename;
                
                this.TheConfig.ConfigFilename = System.IO.Path.GetFileName(FullPathName);
                this.TheConfig.FilePath = System.IO.Path.GetDirectoryName(FullPathName);
                // The project name becomes the last segment of the chosen folder.
                string[] name = this.TheConfig.FilePath.Split('\\');
                this.TheConfig.ProjectName = name[name.Count() - 1];

                // A file that does not exist yet is written at once. An existing one is
                // overwritten only after the user answers Yes.
                if (!File.Exists(this.TheConfig.FilePath + "\\" + this.TheConfig.ConfigFilename))
                {
                    result = this.TheConfig.SaveConfig(FullPathName);
                    Form1.TheForm1.SetTitle(this.TheConfig.ProjectName, this.TheConfig.ConfigFilename, this.TheConfig.IsDirty);
                }
                else
                {
                    switch (Form1.TheForm1.GetUserResponse(Properties.Resources.Configuration_File + " " + this.TheConfig.ProjectName + ": " + this.TheConfig.ConfigFilename + Properties.Resources.ErrorMessage_024, Properties.Resources.WarningMessage_000, MessageBoxButton.YesNo))
                    {
                        case MessageBoxResult.Yes:
                            result = this.TheConfig.SaveConfig(FullPathName);
                            Form1.TheForm1.SetTitle(this.TheConfig.ProjectName, this.TheConfig.ConfigFilename, this.TheConfig.IsDirty);
                            break;
                        case MessageBoxResult.No:
                            this.TheConfig.ConfigFilename = SaveFile;
                            break;
                    }
                }
            }

            // The Updated flag is cleared only when the save reported success.
            if (result)
                this._Updated = false;
        }

        /// <summary>
        /// Uses the same prompt loop as SaveAs(). An invalid name is thrown as a TELLERAError and
        /// caught right away, so it is logged and shown in a TELLERAMessageBox. The browser is
        /// never opened: the file goes into the current FilePath. An existing file raises an
        /// overwrite question that FileExists_OnClick answers later.
        /// </summary>
        public bool SaveAs(bool isdefaultfilename)
        {
            while (Path.GetFileNameWithoutExtension(TheConfig.ConfigFilename) == Properties.Resources.PageLabel_NewProject)
            {
                string FileName = "";

                TELLERANewFilenameDialog md = new TELLERANewFilenameDialog(Properties.Resources.NewFileName_Text, TELLERANewFilenameDialog.DialogButtons.OKCancel,
                                              OnClick, FileName, Properties.Resources.SubMenuItem_SaveConfiguration, true);
                if (NewFilename != null && NewFilename == "Cancel")
                {
                    NewFilename = "";
                    return false;
                }
                if (NewFilename != null && NewFilename != "")
                {
                    try
                    {
                        // The check runs on the name with ".SCZ" appended, against the characters
                        // Path rejects in file names.
                        if ((NewFilename + ".SCZ").IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0)
                        {
                            throw new TELLERAError(ResultCode.ERROR_INVALID_CHARACTER, Resources.MoreTextStrings.ErrorMessage_InvalidName, "");
                        }
                    }
                    catch (Exception ee)
                    {
                        SELTETIA.Helpers.WriteErrorLog(ee, "");
                        new TELLERAMessageBox(TheConfig, Properties.Resources.ErrorMessage_025 + ": " + ee.Message, Properties.Resources.ErrorMessage_000);
                        return false;
                    }
                    TheConfig.ConfigFilename = this.NewFilename + ".SCZ";
                }
                else
                {
                    return false;
                }

                if (System.IO.Path.GetFileNameWithoutExtension(TheConfig.ConfigFilename) == Properties.Resources.PageLabel_NewProject)
                {
                    new ModalDialog("\"" + Properties.Resources.PageLabel_NewProject + "\" " + Properties.Resources.InvalidFileName_Text, Properties.Resources.InvalidFileName_Header);
                }
            }
            // True is returned before the overwrite question is answered, so the caller cannot
            // tell whether the file will be written.
            if (File.Exists(TheConfig.FilePath + "\\" + TheConfig.ConfigFilename))
            {
                new ModalDialog(Resources.MoreTextStrings.ErrorMessage_Config + " \"" + TheConfig.ConfigFilename + "\" " + Resources.MoreTextStrings.ErrorMessage_Config2,
                           ModalDialog.MessageBoxButtons.YesNo, Resources.MoreTextStrings.ErrorMessage_FileExists, new ModalDialog.ResultDelegate(FileExists_OnClick));
            }
            else
            {
                Save(TheConfig.FilePath + "\\" + TheConfig.ConfigFilename);
            }
            return true;
        }

        /// <summary>
        /// The busy state is set for any answer. Only Yes saves, to the path that existed when the
        /// question was asked.
        /// </summary>
        private void FileExists_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
        {
            SELTETIA.UiServices.SetBusyState();
            if (Result == ModalDialog.DialogResultValue.Yes)
            {
                Save(TheConfig.FilePath + "\\" + TheConfig.ConfigFilename);
            }
        }

        #endregion

        #region Save(filename)

        public delegate void ConfigSavedDelegate();

        /// <summary>
        /// Raised by Save(string) and by ProjectBrowseProject_onNew once a configuration has been
        /// written. ProjectBrowseProject_OnOk does not raise it.
        /// </summary>
        public event ConfigSavedDelegate OnConfigSaved;
        /// <summary>
        /// Writes the project file and then the configuration. Any old .BAK is removed, an existing
        /// file is moved to .BAK, and an XML file with an empty BlankProject element is written.
        /// The configuration then saves through its parameterless SaveConfig, and OnConfigSaved is
        /// raised. "C:\P\Site1.SCZ" backs up to "C:\P\Site1.BAK". Any exception after the backup
        /// step is logged and shown, and the event is not raised.
        /// </summary>
        public void Save(string Filename)
        {
            try
            {
                //BAK
                String BackupFilename = System.IO.Path.ChangeExtension(Filename, "BAK");
                try
                {
                    // File.Delete does not fail for a missing file. Other errors are logged and
                    // the save goes on.
                    File.Delete(BackupFilename);
                }
                catch (System.Exception e)
                {
                    SELTETIA.Helpers.WriteErrorLog(e, "");
                }

                //save project as a .SCR file
                if (System.IO.Path.GetExtension(Filename) == ".SCR")
                {
                    //overwrite the extension saved in db, so the save continues as a normal project .SCZ
                    Filename = System.IO.Path.ChangeExtension(Filename, ConfigFileExtention);
                    //overwrite, so reference to ConfigFilename, always points to an .SCZ file
                    TheConfig.ConfigFilename = System.IO.Path.GetFileName(Filename);
                }

                //Move the old file to the backup folder
                if (File.Exists(Filename))
                {
                    // File.Copy does not overwrite here, so it depends on the old backup having
                    // been deleted above. If that delete failed, this copy throws and the outer
                    // catch ends the save before the original is touched.
                    System.IO.File.Copy(Filename, BackupFilename);
                    File.Delete(Filename);
                }

                // A null encoding makes XmlTextWriter use UTF-8. _Updated is cleared only once the
                // element has been written and flushed.
                XmlWriter writer = new XmlTextWriter(Filename, null);
                writer.WriteStartElement("BlankProject");
                writer.WriteEndElement();
                writer.Flush();
                _Updated = false;
                writer.Close();

                TheConfig.SaveConfig();

                if( this.OnConfigSaved != null )
                    this.OnConfigSaved();
            }
            catch (System.Exception ee)
            {
                SELTETIA.Helpers.WriteErrorLog(ee, "");
                new TELLERAMessageBox(TheConfig, Properties.Resources.ErrorMessage_025 + ": " + ee.Message, Properties.Resources.ErrorMessage_000);
            }
        }

        #endregion

        #region IsOKToLoseChanges

        /// <summary>
        /// Reading this property can prompt the user and save. With a default name the save goes
        /// through SaveAs, which may only open dialogs; otherwise it saves in place. Yes and No
        /// both return true, and only Cancel returns false.
        /// </summary>
        public bool IsOKToLoseChanges
        {
            get
            {
                // Both Yes and No allow the caller to continue, and only Cancel blocks. A Yes
                // saves first.
                DialogResult Result = CheckIfSaveRequired();
                if (Result == DialogResult.Yes)
                {
                    if (TheConfig.IsDefaultName)
                        SaveAs();
                    else
                        Save(Path.Combine(TheConfig.FilePath, TheConfig.ConfigFilename));
                }
                if (Result != DialogResult.Cancel)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// With no pending changes it answers No without prompting. The cast works because WPF
        /// MessageBoxResult and WinForms DialogResult share numeric values for Yes, No and Cancel.
        /// </summary>
        private DialogResult CheckIfSaveRequired()
        {
            if (Updated)
            {
                return (DialogResult)Form1.TheForm1.GetUserResponse(Properties.Resources.WantToSaveChanges, Properties.Resources.WarningMessage_000, MessageBoxButton.YesNoCancel);
            }
            return DialogResult.No;
        }

        #endregion

        #region AutoSavePeriod

        private uint _AutoSavePeriod = 0;

        public uint AutoSavePeriod
        {
            get { return _AutoSavePeriod; }
            set { _AutoSavePeriod = value; }
        }

        #endregion

        #endregion

        //------------------------------------------------------------------------------------
        // Events
        //------------------------------------------------------------------------------------

        #region SetDirtyFlag Delegate

        public delegate void SetDirtyFlagDele(bool Value);

        #endregion

        #region OnNewProject

        public delegate void NewProjectDelegate();

        #endregion

        #region Dispose


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, the configuration is disposed and the comms stream closed. The
        /// finalizer path (false) does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (TheConfig != null)
                {
                    TheConfig.Dispose();
                }

                // Dispose of Comm Port.
                if (TheCommsStream != null)
                {
                    TheCommsStream.Close();
                }
            }
        }

        #endregion
        #endregion

        #region Private Variables
        /// <summary>
        /// Each Project owns one Configuration, built with false when the Project is constructed
        /// and disposed by Dispose.
        /// </summary>
        public Configuration TheConfig = new Configuration(false);
        /// <summary>
        /// Set by NewBrowseProject_onNew to the adjusted project folder. NewConfig_OnClick reads it
        /// later.
        /// </summary>
        private string NewProjectFilePath = "";
        /// <summary>
        /// CopyAll and CanCopy are written by md_OnClick and read by the image copy loop in
        /// ProjectBrowseProject_onNew.
        /// </summary>
        private bool CopyAll = true;
        private bool CanCopy = true;
        #endregion

        #region Package Classes
        public class HeaderType
        {
            public HeaderType(string header, int index, string ident)
            {
                Header = header;
                Index = index;
                Ident = ident;
            }
            public string Header;
            public int Index;
            public string Ident;
        }

        #region PackageLimits
        /// <summary>
        /// Has a direct 1-1 relation to the ssps in the spec file
        /// </summary>
        public class PackageLimits
        {
            /// <summary>
            /// Defaults to the CIE package. The limit fields below default to the system maximums.
            /// </summary>
            private CaldaTia.Software_Package_State _package = new CaldaTia.Software_Package_State(CaldaTia.SoftwarePackages.CIE);
            public CaldaTia.Software_Package_State Package { get { return _package; } set { _package = value; } }
            /// <summary>
            /// The package value cast to int.
            /// </summary>
            public int PackNumber { get { return (int)_package.Value; } }
            
            private int _MAXIMUM_FIRE_DEVICES = Project.SYSTEM_MAX_FIRE_DEVICES;
            public int MAXIMUM_FIRE_DEVICES { get { return _MAXIMUM_FIRE_DEVICES; } set { _MAXIMUM_FIRE_DEVICES = value; } }

            private int _MAXIMUM_INFO_DEVICES = Project.SYSTEM_MAX_INFO_DEVICES;
            public int MAXIMUM_INFO_DEVICES { get { return _MAXIMUM_INFO_DEVICES; } set { _MAXIMUM_INFO_DEVICES = value; } }

            private int _MAXIMUM_FIRE_ZONES = Project.SYSTEM_MAX_FIRE_ZONES;
            public int MAXIMUM_FIRE_ZONES { get { return _MAXIMUM_FIRE_ZONES; } set { _MAXIMUM_FIRE_ZONES = value; } }

            private int _MAXIMUM_INFO_ZONES = Project.SYSTEM_MAX_INFO_ZONES;
            public int MAXIMUM_INFO_ZONES { get { return _MAXIMUM_INFO_ZONES; } set { _MAXIMUM_INFO_ZONES = value; } }

            private int _MAXIMUM_DETECTORS = Project.SYSTEM_MAX_DETECTORS;
            public int MAXIMUM_DETECTORS { get { return _MAXIMUM_DETECTORS; } set { _MAXIMUM_DETECTORS = value; } }
            /// <summary>
            /// Computed on each read, not stored. With the defaults it is 64 + 32 = 96.
            /// </summary>
            public int MAXIMUM_DEVICES { get { return (_MAXIMUM_FIRE_DEVICES + _MAXIMUM_INFO_DEVICES); } }

            public PackageLimits() { }
            /// <summary>
            /// The arguments go detectors first, then fire zones, then info zones. So (pack, 64,
            /// 32, 32, 48, 48) sets 32 detectors, 48 fire zones and 48 info zones.
            /// </summary>
            public PackageLimits(CaldaTia.Software_Package_State packsize,
                int max_fire, int max_info, int max_detectors, int max_fire_zones, int max_info_zones)
            {
                this._package = packsize;
                this._MAXIMUM_FIRE_DEVICES = max_fire;
                this._MAXIMUM_INFO_DEVICES = max_info;
                this._MAXIMUM_DETECTORS = max_detectors;
                this._MAXIMUM_FIRE_ZONES = max_fire_zones;
                this._MAXIMUM_INFO_ZONES = max_info_zones;
            }
        }        
        #endregion
        #endregion  //Private Variables

        #region Private Methods


        #endregion  //Private Methods
    }
}
