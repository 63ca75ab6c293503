using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Xml;
using CaldaTia;
using SELTETIA;
using TELLERA_System.TELLERA_System_Structure;

namespace QuadeTo
{
    /// <summary>
    /// The data of a configuration: the devices, zones and groups, the panel's time and package,
    /// the file it lives in, the view settings and the events the views listen to.
    /// </summary>
    public partial class Configuration : DependencyObject, IDisposable
    {
        #region Types

        public enum ProjectTypes { SmartCell }

        public delegate TELLERAError DeviceAddedDelegate(TELLERABasicDevice Device);
        public delegate TELLERAError DeviceRemovedDelegate(TELLERABasicDevice Device);
        public delegate void OnUpdateDelegate(TELLERABasicDevice OldDevice, TELLERABasicDevice NewDevice);
        public delegate TELLERAError DeleteSelectedDevicesDelegate();
        public delegate void NewProjectDelegate();
        public delegate void NotificationClosedDelegate(string AdditionalText);
        public delegate void ShowMessageDelegate(string Message);

        /// <summary>
        /// One slot of the panel's address map: its position, the address of the device in it, the
        /// type of that device (Unused when empty) and the type the slot may take.
        /// </summary>
        public class SlotType
        {
            public int Index;
            public int Address;
            public FireInfoType ActualType;
            public FireInfoType PossibleType;

            public SlotType(int index, int address, FireInfoType actual, FireInfoType possible)
            {
                Index = index;
                Address = address;
                ActualType = actual;
                PossibleType = possible;
            }
        }

        public partial class TELLERAPlanViewSettings
        {
            public delegate void BGChangeDelegate();
        }

        /// <summary>
        /// Where a floor's background image sits and how far it is zoomed.
        /// </summary>
        public class BGSettings
        {
            public double BG_XOffset;
            public double BG_YOffset;
            public double ZoomFactor = 1.0;
            public double ZoomRatio = 1.0;
            public double PixelHeight;
            public double PixelWidth;

            public void SetFactors(double XOffset, double YOffset, double Zoom, double Ratio, double Height, double Width)
            {
                BG_XOffset = XOffset;
                BG_YOffset = YOffset;
                ZoomFactor = Zoom;
                ZoomRatio = Ratio;
                PixelHeight = Height;
                PixelWidth = Width;
            }

            /// <summary>
            /// Back to no image: no offset, no zoom.
            /// </summary>
            public void Reset()
            {
                SetFactors(0.0, 0.0, 1.0, 1.0, 0, 0);
            }
        }

        #endregion

        #region Events

        public event DeviceAddedDelegate onDeviceAdded;
        public event DeviceRemovedDelegate onDeviceRemoved;
        public event OnUpdateDelegate onDeviceUpdateRequired;
        public event DeleteSelectedDevicesDelegate onDeleteSelectedDevicesRequested;
        public event NewProjectDelegate onNewProject;

        #endregion

        #region Data

        public const string SmartcellConfigurationExtension = "SCR";
        public const int MAXIMUM_DEVICES = 64;

        public Project TheProject;
        public List<TELLERABasicDevice> AllDevices = new List<TELLERABasicDevice>();
        public CIE TheCIEDevice;
        public ZoneCollection Zones;
        public GroupCollection Groups;

        public int MAXIMUM_CONFIG_FIRE_DEVICES = Project.SYSTEM_MAX_FIRE_DEVICES;
        public int MAXIMUM_CONFIG_INFO_DEVICES = Project.SYSTEM_MAX_INFO_DEVICES;

        public string ConfigFilename;
        public string FilePath = "";
        public string ProjectName = "";
        public string OriginalProjectName;
        public string OriginalConfigFilename;
        public string NewFilePath;
        public string NewProjectName;
        public string ConfigurationDescription = "";
        public string PinCode = "";
        private string _exportfilename;
        private string _importfilename;

        public ProjectTypes TheProjectType = ProjectTypes.SmartCell;
        public string[] FileExtensions = { "SCZ" };

        public string SystemTimeZone = TimeZoneInfo.Local.StandardName;
        public int TimeZoneIndex = LocalTimeZoneIndex();
        public TimeSpan SystemTimeOffset = TimeSpan.Zero;
        // The panel's "update via comms module" setting, saved and sent with the panel; false with no panel.
        public bool UpdateCIETime { get { return TheCIEDevice != null && TheCIEDevice.SystimeUpdateViaCommsModule; } set { TheCIEDevice.SystimeUpdateViaCommsModule = (EnableDisableSetting)value; } }

        public SoftwarePackages SelectedPackType = SoftwarePackages.CIE;

        private bool _Updated;
        public bool IsWizardMode;
        public bool IsUploading;

        public GenericViewSettings ViewSettings = new GenericViewSettings();
        public TELLERAPlanViewSettings PlanViewSettings = new TELLERAPlanViewSettings();
        public MatrixViewSettings MatrixViewSettings = new MatrixViewSettings();

        // The devices picked for deletion, removed together by DeleteSelectedDevices.
        private readonly List<TELLERABasicDevice> DeleteList = new List<TELLERABasicDevice>();

        // Print state shared by the report printers.
        private Font font, fontB, fontSB;
        private Brush brush = Brushes.Black;
        private Pen pen = new Pen(Color.Black);
        private int _printIndex;
        private int _pageNumber;
        private PrintStage _stage;
        private bool _drawline;
        private PrintType ReportType;
        private List<ColumnDef> ColDefs;
        private List<Project.HeaderType> Headers;
        private List<PrintLine> TheBOMList, TheBackupPathsList, TheChanScanList, TheConfigList, TheDiffList, TheSignalList, TheStatusList;
        private string LeftConfigName, RightConfigName;

        #endregion

        /// <summary>
        /// A configuration with its zones and groups and no devices; New adds the panel.
        /// </summary>
        public Configuration(bool WizardMode)
        {
            IsWizardMode = WizardMode;
            Zones = new ZoneCollection(Project.CurrentPackage.MAXIMUM_FIRE_ZONES, Project.CurrentPackage.MAXIMUM_INFO_ZONES);
            Groups = new GroupCollection(Project.CurrentPackage.MAXIMUM_FIRE_ZONES, Project.CurrentPackage.MAXIMUM_INFO_ZONES);
            OnCustomSave += SaveRawFormat;
            OnCustomLoad += LoadRawFormat;
        }

        #region Files and names

        /// <summary>
        /// The name is still the placeholder a new configuration gets.
        /// </summary>
        public bool IsDefaultName
        {
            get { return ConfigFilename == null || Path.GetFileNameWithoutExtension(ConfigFilename) == Properties.Resources.PageLabel_NewProject; }
        }

        public string UserDocumentsPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments); }
        }

        public string PublicDocumentsPath
        {
            get { return Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments); }
        }

        /// <summary>
        /// When the configuration file was last written; now for a file not yet saved.
        /// </summary>
        public DateTime FileTimeStamp
        {
            get
            {
                string file = (FilePath == null || ConfigFilename == null) ? null : Path.Combine(FilePath, ConfigFilename);
                return (file != null && File.Exists(file)) ? File.GetLastWriteTime(file) : DateTime.Now;
            }
        }

        /// <summary>
        /// Points FilePath at the project's folder in the user's SmartCell projects.
        /// </summary>
        public void SetFullFilePath(string TheProjectName)
        {
            FilePath = Path.Combine(UserDocumentsPath, "SmartCell Projects", "Projects", TheProjectName);
        }

        #endregion

        #region Time

        private static int LocalTimeZoneIndex()
        {
            return TimeZoneInfo.GetSystemTimeZones().ToList().FindIndex(z => z.Id == TimeZoneInfo.Local.Id);
        }

        public string TimeZoneDisplayName
        {
            get
            {
                ReadOnlyCollection<TimeZoneInfo> zones = TimeZoneInfo.GetSystemTimeZones();
                if (TimeZoneIndex >= 0 && TimeZoneIndex < zones.Count)
                    return zones[TimeZoneIndex].DisplayName;
                return SystemTimeZone;
            }
        }

        /// <summary>
        /// Takes the time zone picked in the panel options by its place in the system list; callers pass its
        /// Id or its display name as the text.
        /// </summary>
        public void OnTimeZoneChange(string NewTimeZone, int index)
        {
            TimeZoneIndex = index;
            try
            {
                SystemTimeZone = TimeZoneInfo.GetSystemTimeZones()[index].StandardName;
            }
            catch (Exception e)
            {
                Helpers.WriteErrorLog(e, "");
                SystemTimeZone = NewTimeZone;
            }
            MarkAsUpdated();
        }

        #endregion

        #region Package

        /// <summary>
        /// The limits of a software package, from the legal package list, else the current package.
        /// Fire devices may also take the information slots.
        /// </summary>
        public void GetPackDimensions(SoftwarePackages Pack, ref int MaxFireDevices, ref int MaxInfoSlots, ref int MaxInfoDevices, ref int MaxFireZones, ref int MaxInfoZones)
        {
            Project.PackageLimits limits = Project.LegalSCTPackages.FirstOrDefault(p => p.Package.Value == Pack) ?? Project.CurrentPackage;
            MaxFireDevices = limits.MAXIMUM_FIRE_DEVICES;
            MaxInfoSlots = limits.MAXIMUM_INFO_DEVICES;
            MaxInfoDevices = limits.MAXIMUM_INFO_DEVICES;
            MaxFireZones = limits.MAXIMUM_FIRE_ZONES;
            MaxInfoZones = limits.MAXIMUM_INFO_ZONES;
        }

        /// <summary>
        /// Makes the package the configuration's own and sizes the device limits to it.
        /// </summary>
        public void ConfigurePack(SoftwarePackages Pack)
        {
            int fire = 0, infoSlots = 0, info = 0, fireZones = 0, infoZones = 0;
            GetPackDimensions(Pack, ref fire, ref infoSlots, ref info, ref fireZones, ref infoZones);
            SelectedPackType = Pack;
            MAXIMUM_CONFIG_FIRE_DEVICES = fire;
            MAXIMUM_CONFIG_INFO_DEVICES = info;
            MarkAsUpdated();
        }

        /// <summary>
        /// The panel firmware levels the tool knows apart: 5.00 and 5.01 (package 3), 6.00 and
        /// 6.01 (CIE package).
        /// </summary>
        public List<FirmwareLevelType> FirmwareVersions = new List<FirmwareLevelType>
        {
            new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE),
            new FirmwareLevelType(5, 1, 0, PanelTypeSettings.SmartCellCIE),
            new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE),
            new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE)
        };

        #endregion

        #region Dirty state

        /// <summary>
        /// Marks a change that needs saving without raising the dirty display.
        /// </summary>
        public void MarkAsUpdated()
        {
            _Updated = true;
        }

        #endregion

        #region Lifetime

        /// <summary>
        /// Starts a new configuration: no devices but a new panel, fresh zones, groups, time and
        /// views. The names of the project, its folder and the file stay.
        /// </summary>
        public bool New(Project project, bool WithPanel, string NewPinCode)
        {
            TheProject = project;
            DeleteAll();
            Zones = new ZoneCollection(Project.CurrentPackage.MAXIMUM_FIRE_ZONES, Project.CurrentPackage.MAXIMUM_INFO_ZONES);
            Groups = new GroupCollection(Project.CurrentPackage.MAXIMUM_FIRE_ZONES, Project.CurrentPackage.MAXIMUM_INFO_ZONES);
            SystemTimeZone = TimeZoneInfo.Local.StandardName;
            TimeZoneIndex = LocalTimeZoneIndex();
            SystemTimeOffset = TimeSpan.Zero;
            ConfigurationDescription = "";
            PinCode = NewPinCode;
            SelectedPackType = SoftwarePackages.CIE;
            MAXIMUM_CONFIG_FIRE_DEVICES = Project.CurrentPackage.MAXIMUM_FIRE_DEVICES;
            MAXIMUM_CONFIG_INFO_DEVICES = Project.CurrentPackage.MAXIMUM_INFO_DEVICES;
            ViewSettings = new GenericViewSettings();
            PlanViewSettings = new TELLERAPlanViewSettings();
            MatrixViewSettings = new MatrixViewSettings();
            if (WithPanel)
                AddDevice(new CIE());
            _Updated = false;
            return true;
        }

        /// <summary>
        /// Removes every device, telling the views about each one.
        /// </summary>
        public void DeleteAll()
        {
            foreach (TELLERABasicDevice Device in AllDevices.ToList())
            {
                AllDevices.Remove(Device);
                onDeviceRemoved?.Invoke(Device);
                Device.Dispose();
            }
            DeleteList.Clear();
            TheCIEDevice = null;
        }

        public void Dispose()
        {
            ClearDeviceAddCallbacks();
            onDeleteSelectedDevicesRequested = null;
            onNewProject = null;
            DeleteAll();
            font?.Dispose();
            fontB?.Dispose();
            fontSB?.Dispose();
            pen?.Dispose();
        }

        #endregion

        #region Devices

        public CIE GetCIEDevice()
        {
            return TheCIEDevice;
        }

        public int AllDevicesCount
        {
            get { return AllDevices.Count; }
        }

        public int NumberOfFireDevices
        {
            get { return AllDevices.Count(d => !(d is CIE) && !(d is RangeExtender) && d.FireInfoType.Value == FireInfoType.Fire); }
        }

        public int NumberOfInfoDevices
        {
            get { return AllDevices.Count(d => !(d is CIE) && !(d is RangeExtender) && d.FireInfoType.Value == FireInfoType.Info); }
        }

        public int NumberOfFireDetectors
        {
            get { return AllDevices.Count(d => !(d is CIE) && !(d is RangeExtender) && d.FireInfoType.Value == FireInfoType.Fire && d.PossibleZoneTypes.Contains(FireInfoType.FireDetector)); }
        }

        /// <summary>
        /// Orders by domain (fire before information) and then by address.
        /// </summary>
        public static int SortByDeviceTypeAddress(TELLERABasicDevice First, TELLERABasicDevice Second)
        {
            int result = First.FireInfoType.Value.CompareTo(Second.FireInfoType.Value);
            if (result == 0)
                result = First.GetAddress().CompareTo(Second.GetAddress());
            return result;
        }

        /// <summary>
        /// Orders by the type-and-address text in natural order, so F2 comes before F10.
        /// </summary>
        public static int SortByDeviceTypeAddressNat(TELLERABasicDevice First, TELLERABasicDevice Second)
        {
            return new NaturalStringComparer().Compare(First.GetTypeAddress(), Second.GetTypeAddress());
        }

        /// <summary>
        /// Adds a device at Address, or at the first free address of its kind when Address is 0,
        /// and tells the views. The panel takes address 0 and this configuration.
        /// </summary>
        public ResultCode AddDevice(TELLERABasicDevice TheDevice, int Address = 0)
        {
            if (TheDevice is CIE TheCIE)
            {
                TheCIE.SetAddress(0);
                TheCIEDevice = TheCIE;
                TheCIE.SetConfig(this);
                // The panel's inputs start as fire inputs, so both take this configuration's fire
                // zone 0, the zone the loader picks for a fire input saved in zone 0.
                TheCIE.PanelIOZone1 = TheCIE.PanelIOZone2 = Zones.FireList[0];
            }
            else
            {
                if (Address == 0)
                {
                    Address = (TheDevice is RangeExtender) ? GetFirstFreeParentAddress() : GetFirstFreeDeviceAddress(TheDevice.FireInfoType.Value);
                    if (Address < 0)
                        throw new TELLERAError(ResultCode.ERROR_RANGE);
                    if (Address == 0)
                        throw new TELLERAError(ResultCode.ERROR_NOT_ENOUGH_SLOTS);
                }
                TheDevice.SetAddress(Address);
                if (TheDevice.GetParentDevice() == null)
                    TheDevice.SetParentDevice(TheCIEDevice);
                // The device joins this configuration's zone of the number it has, zone 0 when none.
                if (TheDevice.InZoneID == null)
                    TheDevice.InZoneID = Zones.ParticularZone(TheDevice.FireInfoType.Value == FireInfoType.Info ? Zone.ZoneType.Info : Zone.ZoneType.Fire, 0);
                else
                    TheDevice.InZoneID = Zones.ParticularZone(TheDevice.InZoneID.TheType, TheDevice.InZoneID.ID) ?? TheDevice.InZoneID;
            }
            AllDevices.Add(TheDevice);
            MarkAsUpdated();
            onDeviceAdded?.Invoke(TheDevice);
            return ResultCode.NOERROR;
        }

        /// <summary>
        /// Removes a device. With Ask the user is asked first; with KeepChildren the devices that
        /// hang off a removed range extender move to the panel, else they go too.
        /// </summary>
        public bool DeleteDevice(TELLERABasicDevice TheDevice, bool Ask, bool KeepChildren)
        {
            if (TheDevice == null || TheDevice is CIE || !AllDevices.Contains(TheDevice))
                return false;
            if (Ask && !ConfirmDelete())
                return false;
            foreach (TELLERABasicDevice Child in AllDevices.Where(d => d.GetParentDevice() == TheDevice).ToList())
            {
                if (KeepChildren)
                    Child.SetParentDevice(TheCIEDevice);
                else
                    DeleteDevice(Child, false, false);
            }
            AllDevices.Remove(TheDevice);
            DeleteList.Remove(TheDevice);
            AddRemoveRIMZonesAddresses();
            MarkAsUpdated();
            onDeviceRemoved?.Invoke(TheDevice);
            return true;
        }

        public void AddToDeleteList(TELLERABasicDevice TheDevice)
        {
            if (!DeleteList.Contains(TheDevice))
                DeleteList.Add(TheDevice);
        }

        /// <summary>
        /// Drops the views' delete-selected handlers; a view calls it before it hooks its own, so
        /// only the view shown deletes what is selected in it.
        /// </summary>
        public void RemoveDeleteSelectedDevices()
        {
            onDeleteSelectedDevicesRequested = null;
        }

        /// <summary>
        /// Asks the view to delete what is selected there, then removes the devices picked here.
        /// </summary>
        public void DeleteSelectedDevices()
        {
            onDeleteSelectedDevicesRequested?.Invoke();
            foreach (TELLERABasicDevice Device in DeleteList.ToList())
                DeleteDevice(Device, false, false);
            DeleteList.Clear();
        }

        /// <summary>
        /// The device at a panel address in a domain, or null.
        /// </summary>
        public TELLERABasicDevice GetDevice(int Address, TalvoMex.CIEComms.DomainCodes Domain)
        {
            return AllDevices.FirstOrDefault(d => DomainOf(d) == Domain && d.GetAddress() == Address);
        }

        private static TalvoMex.CIEComms.DomainCodes DomainOf(TELLERABasicDevice Device)
        {
            if (Device is CIE)
                return TalvoMex.CIEComms.DomainCodes.CIE;
            if (Device is RangeExtender)
                return TalvoMex.CIEComms.DomainCodes.RANGE_EXTENDER;
            return Device.FireInfoType.Value == FireInfoType.Info ? TalvoMex.CIEComms.DomainCodes.PHYSICAL_INFO_DEVICE : TalvoMex.CIEComms.DomainCodes.PHYSICAL_FIRE_DEVICE;
        }

        public TELLERABasicDevice GetRangeExtenderDeviceAtAddress(int Address)
        {
            return AllDevices.FirstOrDefault(d => d is RangeExtender && d.GetAddress() == Address);
        }

        /// <summary>
        /// The highest address in use by the devices of a domain; with IncludeParents the range
        /// extenders count too. 0 when there are none.
        /// </summary>
        public int GetHighestUsedAddress(FireInfoType Type, bool IncludeParents)
        {
            return AllDevices.Where(d => !(d is CIE) && (IncludeParents || !(d is RangeExtender)) && d.FireInfoType.Value == Type)
                             .Select(d => d.GetAddress()).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// The device of a domain with the lowest address above Address, or null.
        /// </summary>
        public TELLERABasicDevice GetNextDevice(int Address, FireInfoType Type)
        {
            return GetDevicesByTypeExcludingParents(Type, true).FirstOrDefault(d => d.GetAddress() > Address);
        }

        public bool IsFirstDevice(TELLERABasicDevice TheDevice)
        {
            return GetAllDevices(true).FirstOrDefault() == TheDevice;
        }

        public bool IsLastDevice(TELLERABasicDevice TheDevice)
        {
            return GetAllDevices(true).LastOrDefault() == TheDevice;
        }

        /// <summary>
        /// Finds the first input or output of the given type on a device.
        /// </summary>
        public bool FindDeviceIOType(TELLERABasicDevice TheDevice, Type IOType, out int Index)
        {
            return TheDevice.FindDeviceIOType(IOType, out Index, out int count);
        }

        /// <summary>
        /// No other range extender uses the radio channel.
        /// </summary>
        public bool CheckRadioChannelisUnique(TELLERABasicDevice TheDevice, uint Channel)
        {
            foreach (TELLERABasicDevice Device in AllDevices.Where(d => d != TheDevice && d is RangeExtender))
            {
                for (int i = 0; i < 5; i++)
                {
                    if (Device.GetChannel(i, Device.ChannelSelectMethod.Value) == Channel)
                        return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks an ident typed for a device: a valid ident that no device has yet.
        /// </summary>
        public bool Ident_OnValidate(string Ident)
        {
            uint value;
            return uint.TryParse(Ident, System.Globalization.NumberStyles.HexNumber, null, out value) && TELLERABasicDevice.ValidateIdent(value)
                && !AllDevices.Any(d => d.GetIdent()?.ToString() == Ident);
        }

        #endregion

        #region Device lists

        public Collection<TELLERABasicDevice> GetAllInfoDevices(bool Sorted)
        {
            return GetDevicesByTypeExcludingParents(FireInfoType.Info, Sorted);
        }

        public Collection<TELLERABasicDevice> GetAllInfoDevicesByZone(Zone TheZone)
        {
            return new Collection<TELLERABasicDevice>(GetAllInfoDevices(true).Where(d => d.InZoneID == TheZone).ToList());
        }

        public Collection<TELLERABasicDevice> GetAllInfoDevicesByZone(uint ZoneID)
        {
            return new Collection<TELLERABasicDevice>(GetAllInfoDevices(true).Where(d => d.InZoneID != null && d.InZoneID.ID == ZoneID).ToList());
        }

        public Collection<TELLERABasicDevice> GetAllSounderAndOutputDevices()
        {
            return new Collection<TELLERABasicDevice>(GetAllDevicesExcludingParents(true).Where(d => d.Outputs.Length > 0).ToList());
        }

        public Collection<TELLERABasicDevice> GetAllSounderAndOutputDevices(FireInfoType Type)
        {
            return new Collection<TELLERABasicDevice>(GetAllSounderAndOutputDevices().Where(d => d.FireInfoType.Value == Type).ToList());
        }

        public Collection<TELLERABasicDevice> GetAllCallPoints(bool Sorted)
        {
            return DevicesWith<Input_Callpoint>(Sorted);
        }

        public Collection<TELLERABasicDevice> GetAllDetectorDevices(bool Sorted)
        {
            return DevicesWith<Input_Detector>(Sorted);
        }

        public Collection<TELLERABasicDevice> GetAllAudioVisualDevices(bool Sorted)
        {
            return new Collection<TELLERABasicDevice>(GetAllDevicesExcludingParents(Sorted)
                .Where(d => d.FireInfoType.Value == FireInfoType.Fire && d.Outputs.Any(o => o is Output_Sounder || o is Output_Beacon)).ToList());
        }

        public Collection<TELLERABasicDevice> GetAllAuxiliaryDevices(bool Sorted)
        {
            return new Collection<TELLERABasicDevice>(GetAllDevicesExcludingParents(Sorted)
                .Where(d => d.FireInfoType.Value == FireInfoType.Fire && (d.Inputs.Any(i => i is Input_Input) || d.Outputs.Any(o => o is Output_Output))).ToList());
        }

        public Collection<TELLERABasicDevice> GetAllInformationDevices(bool Sorted)
        {
            return GetAllInfoDevices(Sorted);
        }

        /// <summary>
        /// The devices with a sounder, beacon or output whose individual delay is on.
        /// </summary>
        public Collection<TELLERABasicDevice> GetAllDelayedDevices(bool Sorted)
        {
            return new Collection<TELLERABasicDevice>(GetAllDevicesExcludingParents(Sorted)
                .Where(d => d.Outputs.Any(o => (o is Output_Sounder TheSounder && TheSounder.IndividualSounderDelay.Value == EnableDisableSettings.Enabled)
                                            || (o is Output_Beacon TheBeacon && TheBeacon.IndividualBeaconDelay.Value == EnableDisableSettings.Enabled)
                                            || (o is Output_Output TheOutput && TheOutput.IndividualOutputDelay.Value == EnableDisableSettings.Enabled))).ToList());
        }

        private Collection<TELLERABasicDevice> DevicesWith<TInput>(bool Sorted)
        {
            return new Collection<TELLERABasicDevice>(GetAllDevicesExcludingParents(Sorted)
                .Where(d => d.FireInfoType.Value == FireInfoType.Fire && d.Inputs.Any(i => i is TInput)).ToList());
        }

        #endregion

        #region Remote indicators

        // The zones and device addresses a remote indicator can show.
        private List<RIMIndicatorData> RIMZoneSource = new List<RIMIndicatorData>();
        private List<RIMIndicatorData> RIMAddressSource = new List<RIMIndicatorData>();

        /// <summary>
        /// Builds the lists of fire zones and fire device addresses a remote indicator can show;
        /// the devices are of the types whose triggers the download sends (BuildRIMTriggersAddress).
        /// </summary>
        public void LoadRIMSourceLists()
        {
            RIMZoneSource = Zones.ListOnlyEditable(Zone.ZoneType.Fire)
                .Select(z => new RIMIndicatorData(z.ToString(), (int)z.ID, false, RIMIndicatorData.RIMIndicationType.Zone_Type)).ToList();
            RIMAddressSource = GetAllFireDevices(true).Where(d => d is Callpoint or DualDetector or DualDetectorSounder or DualDetectorSounderBeacon or DualIOUnit)
                .Select(d => new RIMIndicatorData(d.GetTypeAddress() + " " + d.GetLocation(), d.GetAddress(), false, RIMIndicatorData.RIMIndicationType.Addr_Type)).ToList();
        }

        /// <summary>
        /// Gives a new remote indicator every zone and address to choose from, none chosen.
        /// </summary>
        public void AddRIMZonesAddresses(TELLERABasicDevice TheDevice)
        {
            if (TheDevice is RemoteIndicator RIM)
            {
                LoadRIMSourceLists();
                RIM.RIMZonesList.Clear();
                foreach (RIMIndicatorData item in RIMZoneSource)
                    RIM.RIMZonesList.Add(item);
                RIM.RIMAddressesList.Clear();
                foreach (RIMIndicatorData item in RIMAddressSource)
                    RIM.RIMAddressesList.Add(item);
            }
        }

        /// <summary>
        /// Brings every remote indicator's lists in line with the zones and devices there are now,
        /// keeping the choices made for the ones that stay.
        /// </summary>
        public void AddRemoveRIMZonesAddresses()
        {
            LoadRIMSourceLists();
            foreach (RemoteIndicator RIM in AllDevices.OfType<RemoteIndicator>())
            {
                Merge(RIM.RIMZonesList, RIMZoneSource);
                Merge(RIM.RIMAddressesList, RIMAddressSource);
            }
        }

        private static void Merge(System.ComponentModel.BindingList<RIMIndicatorData> Target, List<RIMIndicatorData> Source)
        {
            foreach (RIMIndicatorData old in Target.Where(t => !Source.Any(s => s.Address == t.Address)).ToList())
                Target.Remove(old);
            foreach (RIMIndicatorData item in Source)
            {
                RIMIndicatorData existing = Target.FirstOrDefault(t => t.Address == item.Address);
                if (existing == null)
                    Target.Add(item);
                else if (existing.Name != item.Name)
                    existing.Name = item.Name;
            }
        }

        /// <summary>
        /// A remote indicator shows zones or addresses, not both: the choices of the kind it does
        /// not show are cleared.
        /// </summary>
        internal void AdjustRIMSelections(RemoteIndicator RIM)
        {
            if (RIM == null)
                return;
            if (RIM.IndicatorZonal.Value != EnableDisableSettings.Enabled)
                foreach (RIMIndicatorData item in RIM.RIMZonesList)
                    item.IsChecked = false;
            if (RIM.IndicatorAddress.Value != EnableDisableSettings.Enabled)
                foreach (RIMIndicatorData item in RIM.RIMAddressesList)
                    item.IsChecked = false;
        }

        /// <summary>
        /// Renames the zone entries of every remote indicator after a zone name changed, and gives
        /// each fire zone the indicators that tick it as its triggers (which the download sends).
        /// </summary>
        public void UpdateRIMZones()
        {
            LoadRIMSourceLists();
            foreach (RemoteIndicator RIM in AllDevices.OfType<RemoteIndicator>())
                Merge(RIM.RIMZonesList, RIMZoneSource);
            foreach (Zone FireZone in Zones.FireList)
                FireZone.RIMTriggers = AllDevices.OfType<RemoteIndicator>().Where(r => r.RIMZonesList.Any(c => c.IsChecked && c.Address == FireZone.ID)).Select(r => r.GetAddress()).ToList();
        }

        /// <summary>
        /// Brings the address entries of every remote indicator in line with the devices, and gives
        /// each fire device the indicators that tick it as its triggers.
        /// </summary>
        public void UpdateRIMAddresses()
        {
            LoadRIMSourceLists();
            foreach (RemoteIndicator RIM in AllDevices.OfType<RemoteIndicator>())
                Merge(RIM.RIMAddressesList, RIMAddressSource);
            foreach (TELLERABasicDevice FireDevice in GetAllFireDevices(false))
                FireDevice.RIMTriggers = AllDevices.OfType<RemoteIndicator>().Where(r => r.RIMAddressesList.Any(c => c.IsChecked && c.Address == FireDevice.GetAddress())).Select(r => (uint)r.GetAddress()).ToList();
        }

        #endregion
    }

    /// <summary>
    /// The matrix view's part of the configuration file.
    /// </summary>
    public class MatrixViewSettings
    {
        public void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            XMLOutput.WriteStartElement("MatrixView");
            XMLOutput.WriteEndElement();
        }
    }
}
