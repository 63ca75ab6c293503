using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml;
using QuadeTo;
using SELTETIA;
using TELLERA_System.TELLERA_System_Structure;

namespace CaldaTia
{
    /// <summary>
    /// The base of every radio device and of the panel (CIE). It holds what all devices share:
    /// address, ident, zone, inputs and outputs, radio channels, signal and fault status, backup
    /// paths, view positions and the XML form of these. The number of inputs, outputs and
    /// location texts comes from the class's TELLERADevice attribute.
    /// </summary>
    public class TELLERABasicDevice : BasicPointElements, IDisposable
    {
        #region Types

        public delegate void DeviceLocationChangedEvent(uint point, TELLERABasicDevice dev, string oldText);
        public delegate void OnNewControlDelegate(DevicePointControl control);
        public delegate void FireInfoTypeChangedDelegate(TELLERABasicDevice device);
        public delegate void IdentChangedDelegate(TELLERABasicDevice device, uint oldident);

        /// <summary>
        /// The five channel slots of one channel set; the channel editor asks them which channels
        /// a slot may take.
        /// </summary>
        public class EMSRadioChannels
        {
            public TELLERARadioChannel _Channel1 = new TELLERARadioChannel();
            public TELLERARadioChannel _Channel2 = new TELLERARadioChannel();
            public TELLERARadioChannel _Channel3 = new TELLERARadioChannel();
            public TELLERARadioChannel _Channel4 = new TELLERARadioChannel();
            public TELLERARadioChannel _Channel5 = new TELLERARadioChannel();
        }

        /// <summary>
        /// Position of the device on the estimate view, one per possible parent.
        /// </summary>
        public class EstimateCoordinates
        {
            public double Xposition;
            public double Yposition;
            public bool x_initialised;
            public bool y_initialised;
            public bool PointInitialized;
            public double PathLength;
        }

        /// <summary>
        /// Position of the device on the plan view.
        /// </summary>
        public class PlanCoordinates
        {
            // Floor is 1-based, as the plan view's floor masks take it, so a device not yet placed
            // is on floor 1. Setting the floor or a coordinate marks it as chosen, which tells the
            // plan view to keep it rather than pick one itself.
            private int _Floor = 1;
            private double _Xposition;
            private double _Yposition;
            public int Floor { get { return _Floor; } set { _Floor = value; FloorInitialised = true; } }
            public double Xposition { get { return _Xposition; } set { _Xposition = value; PointInitialized = true; } }
            public double Yposition { get { return _Yposition; } set { _Yposition = value; PointInitialized = true; } }
            public bool FloorInitialised;
            public bool PointInitialized;
        }

        /// <summary>
        /// The obstructing materials on the path to one possible parent: eight slots, each an index
        /// into the path view's material list.
        /// </summary>
        public class PathLoss
        {
            public int[] _materials = new int[8];
        }

        #endregion

        #region Constants

        public const int MAX_PARENTS = 8;
        private const uint IDENT_LENGTH = 6;
        private const uint MAX_IDENT = 0xFFFFFF;
        private const int NOTES_MAXLENGTH = 1000;

        /// <summary>
        /// Panel (LCD) character codes above 127, in the same order as LCDTranslateChars.
        /// </summary>
        public static byte[] PanelTranslateCharValues = new byte[]
        {
            0x80, 0x81, 0x82, 0x83, 0x84, 0x85, 0x86, 0x87, 0x88, 0x89, 0x8A, 0x8B, 0x8C, 0x8D, 0x8E, 0x8F,
            0x90, 0x91, 0x92, 0x93, 0x94, 0x95, 0x96, 0x97, 0x98, 0x99, 0x9A, 0xA4, 0xA5, 0xA8, 0xA0, 0xA1,
            0xA2, 0xA3, 0xC7, 0xC6, 0xE5, 0xE4, 0x9D, 0x9B
        };
        private const string LCDTranslateChars = "ÇüéâäàåçêëèïîìÄÅÉæÆôöòûùÿÖÜñÑ¿áíóúÃãÕõØø";

        #endregion

        #region Fields

        private int _Address;
        private StructuredText _Ident = new StructuredText("", IDENT_LENGTH, null, "0123456789ABCDEF");
        private FireInfoTypeSetting _FireInfoType = CaldaTia.FireInfoType.Fire;
        private TELLERABasicDevice _ParentDevice;
        private readonly List<DevicePointControl> _DeviceControls = new List<DevicePointControl>();
        private List<PointDisableEnable> _PointDisablesList = new List<PointDisableEnable>();
        protected string _SKU_Number = "";
        public List<FireInfoType> _PossibleZoneTypes = new List<FireInfoType>();

        #endregion

        #region Events

        public event FireInfoTypeChangedDelegate FireInfoTypeChangedEvent;
        public event IdentChangedDelegate IdentChangedEvent;
        private event OnNewControlDelegate NewControlEvent;

        #endregion

        #region Properties

        public DeviceTypeSetting DeviceType { get; set; }
        public string DeviceIconPath { get; set; }
        public string OtherDeviceIconPath { get; set; }
        public BitmapImage DeviceIcon { get; set; }

        public virtual string SKU_Number
        {
            get { return _SKU_Number; }
            set { _SKU_Number = value; }
        }

        /// <summary>
        /// Four characters, one per point slot, "1" where the device takes the slot.
        /// </summary>
        public string PointAllocations { get; set; } = "1000";

        public List<FireInfoType> PossibleZoneTypes
        {
            get { return _PossibleZoneTypes; }
            set { _PossibleZoneTypes = value; }
        }

        public Zone InZoneID { get; set; }

        public Input[] Inputs;
        public Output[] Outputs;

        /// <summary>
        /// Fire or information device. Setting it tells the FireInfoTypeChangedEvent listeners.
        /// </summary>
        public FireInfoTypeSetting FireInfoType
        {
            get { return _FireInfoType; }
            set
            {
                _FireInfoType = value;
                FireInfoTypeChangedEvent?.Invoke(this);
            }
        }

        public EnableDisableSetting Enabled { get; set; } = EnableDisableSettings.Enabled;
        public TimeSpan DisableTime { get; set; }
        public string DeviceNotes { get; set; } = "";

        /// <summary>
        /// The device's name from its TELLERADevice attribute, in the current language.
        /// </summary>
        public string Description
        {
            get
            {
                TELLERADeviceAttribute attr = GetAttributes() as TELLERADeviceAttribute;
                if (attr == null)
                    return DeviceType?.Description ?? "";
                return QuadeTo.Properties.Resources.ResourceManager.GetString(attr.Description) ?? attr.Description;
            }
        }

        public int MaxLocationSize
        {
            get { return (int)MaxLocationTextLength; }
        }

        public uint NumberOfLocationPoints
        {
            get { return (uint)LocationTexts.Length; }
        }

        public int Address { get { return _Address; } }
        public string TheAddress { get { return GetTypeAddress(); } }
        public StructuredText TheIdent { get { return _Ident; } }

        public bool IsAParentDeviceType
        {
            get { return this is CIE || this is RangeExtender; }
        }

        public IEnumerable<PointDisableEnable> PointDisablesList { get { return _PointDisablesList; } }

        // Radio channels: the automatic set worked out from the ident, the manual set, the set
        // found by a channel scan and the set the device uses.
        public ChannelSelect ChannelSelectMethod { get; set; } = ChannelSelection.Auto;
        public uint ChannelAuto1, ChannelAuto2, ChannelAuto3, ChannelAuto4, ChannelAuto5;
        public uint ChannelManual1, ChannelManual2, ChannelManual3, ChannelManual4, ChannelManual5;
        public uint ChannelScan1, ChannelScan2, ChannelScan3, ChannelScan4, ChannelScan5;
        public uint ChannelUsed1, ChannelUsed2, ChannelUsed3, ChannelUsed4, ChannelUsed5;

        /// <summary>
        /// One set of channel slots per ChannelSelection, indexed by its number.
        /// </summary>
        public EMSRadioChannels[] RadioChannels;

        /// <summary>
        /// The serial number entered for the device.
        /// </summary>
        public string SerialNumber { get; private set; } = "";

        // Status read from the panel.
        public SignalState SignalStatus { get; set; } = SignalSetting.Unknown;
        public int SignalLevelIn { get; set; }
        public int SignalLevelOut { get; set; }
        public int DailyMaxSignalNear { get; set; }
        public int DailyMaxSignalFar { get; set; }
        public DateTime SignalLevelDate { get; set; }
        public DateTime DailySignalDate { get; set; }
        public DateTime StatusDate { get; set; }
        public List<TELLERAFaults> FaultStatus { get; set; } = new List<TELLERAFaults>();
        public List<TELLERABackupPath> BackupPaths { get; set; } = new List<TELLERABackupPath>();
        public VersionValues DeviceVersion { get; set; } = new VersionValues();
        public List<uint> RIMTriggers { get; set; } = new List<uint>();

        /// <summary>
        /// The number of backup paths beside the main path.
        /// </summary>
        public string BackupPathsCountAdj
        {
            get { return (BackupPaths.Count > 0 ? BackupPaths.Count - 1 : 0).ToString(); }
        }

        /// <summary>
        /// The type address of the device the main path goes to.
        /// </summary>
        public string TheMainSignalPath
        {
            get { return BackupPaths.Count > 0 ? BackupPaths[0].BackupDeviceTypeAddress : (_ParentDevice?.GetTypeAddress() ?? ""); }
        }

        // Views.
        public EstimateCoordinates[] EstCoords;
        public PlanCoordinates PlanCoords = new PlanCoordinates();
        public PathLoss[] PathLosses;
        public bool Selected { get; set; }
        /// <summary>
        /// A sounder beacon mounted on a wall: its light is aimed, so it has a mounting angle.
        /// </summary>
        public bool IsaWallBeacon
        {
            get { return (this as SounderBeacon)?.Mount.Value == Mounting.Wall; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Makes the Inputs and Outputs arrays as long as the TELLERADevice attribute says; the
        /// derived constructor fills them.
        /// </summary>
        public TELLERABasicDevice() : base()
        {
            TELLERADeviceAttribute attr = GetAttributes() as TELLERADeviceAttribute;
            Inputs = new Input[attr == null ? 0 : attr.NumberOfInputs];
            Outputs = new Output[attr == null ? 0 : attr.NumberOfOutputs];
            RadioChannels = new EMSRadioChannels[Enum.GetValues(typeof(ChannelSelection)).Length];
            for (int i = 0; i < RadioChannels.Length; i++)
                RadioChannels[i] = new EMSRadioChannels();
            EstCoords = new EstimateCoordinates[MAX_PARENTS];
            PathLosses = new PathLoss[MAX_PARENTS];
            for (int i = 0; i < MAX_PARENTS; i++)
            {
                EstCoords[i] = new EstimateCoordinates();
                PathLosses[i] = new PathLoss();
            }
        }

        #endregion

        #region Identity

        public int GetAddress()
        {
            return _Address;
        }

        public void SetAddress(int NewAddress)
        {
            _Address = NewAddress;
        }

        /// <summary>
        /// Moves the device to another address while it is being dragged between slots.
        /// </summary>
        public void SecretSetAddress(int NewAddress)
        {
            _Address = NewAddress;
        }

        /// <summary>
        /// "F" and the address for a fire device, "I" for an information device, "C" for the panel
        /// and "R" for a range extender; e.g. "F12".
        /// </summary>
        public string GetTypeAddress()
        {
            string prefix;
            if (this is CIE)
                prefix = "C";
            else if (this is RangeExtender)
                prefix = "R";
            else if (_FireInfoType != null && _FireInfoType.Value == CaldaTia.FireInfoType.Info)
                prefix = "I";
            else
                prefix = "F";
            return prefix + _Address.ToString();
        }

        public StructuredText GetIdent()
        {
            return _Ident;
        }

        /// <summary>
        /// Takes a new ident and tells the IdentChangedEvent listeners with the old one.
        /// </summary>
        public void SetIdent(StructuredText NewIdent)
        {
            SetIdent(NewIdent.ToString());
        }

        public void SetIdent(string NewIdent)
        {
            uint oldident;
            uint.TryParse(_Ident.ToString(), System.Globalization.NumberStyles.HexNumber, null, out oldident);
            _Ident.SetString(NewIdent);
            IdentChangedEvent?.Invoke(this, oldident);
        }

        /// <summary>
        /// An ident is a number of at most six hex digits other than 0.
        /// </summary>
        public static bool ValidateIdent(uint Ident)
        {
            return Ident > 0 && Ident <= MAX_IDENT;
        }

        #endregion

        #region Location texts

        /// <summary>
        /// The location text of point 0.
        /// </summary>
        public string GetLocation()
        {
            return GetLocation(0);
        }

        public string GetLocation(uint PointNumber)
        {
            return GetStructuredLocation(PointNumber)?.ToString() ?? "";
        }

        /// <summary>
        /// A DualIOUnit's points 1 to 3 are its second input's and its outputs' own texts.
        /// </summary>
        public StructuredText GetStructuredLocation(uint PointNumber)
        {
            if (this is DualIOUnit && PointNumber >= 1 && PointNumber <= 3)
                return PointNumber == 1 ? Inputs[1].LocationTexts[0] : Outputs[PointNumber - 2].LocationTexts[0];
            if (PointNumber < LocationTexts.Length)
                return LocationTexts[PointNumber];
            return null;
        }

        public void SetLocation(uint PointNumber, string TheText)
        {
            if (PointNumber >= LocationTexts.Length)
                throw new TELLERAError(ResultCode.ERROR_INVALID_POINTNUMBER, QuadeTo.Properties.Resources.ErrorMessage_013 + PointNumber.ToString() + QuadeTo.Properties.Resources.ErrorMessage_014 + NumberOfLocationPoints.ToString());
            GetStructuredLocation(PointNumber).SetString(TheText.TrimEnd(' '));
        }

        /// <summary>
        /// Gives every location point the default location text of the device's attribute.
        /// </summary>
        protected void SetupDefaultLocation()
        {
            TELLERADeviceAttribute attr = GetAttributes() as TELLERADeviceAttribute;
            if (attr == null || attr.DefaultLocation == null)
                return;
            for (uint i = 0; i < LocationTexts.Length; i++)
                LocationTexts[i].SetString(attr.DefaultLocation);
        }

        /// <summary>
        /// Text in the panel's character codes (as read from the panel) to display text.
        /// </summary>
        public static string ConvertLCDStringToString(string LCDText)
        {
            char[] chars = LCDText.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] > 127 && chars[i] < 256)
                {
                    int index = Array.IndexOf(PanelTranslateCharValues, (byte)chars[i]);
                    if (index >= 0)
                        chars[i] = LCDTranslateChars[index];
                }
            }
            return new string(chars);
        }

        /// <summary>
        /// Display text to the panel's character codes; the reverse of ConvertLCDStringToString.
        /// </summary>
        public static string ConvertStringToLCDstring(string Text)
        {
            char[] chars = Text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                int index = LCDTranslateChars.IndexOf(chars[i]);
                if (index >= 0)
                    chars[i] = (char)PanelTranslateCharValues[index];
            }
            return new string(chars);
        }

        #endregion

        #region Parent

        public TELLERABasicDevice GetParentDevice()
        {
            return _ParentDevice;
        }

        public void SetParentDevice(TELLERABasicDevice Parent)
        {
            _ParentDevice = Parent;
        }

        /// <summary>
        /// 0 for a device under the panel (or with no parent), otherwise the range extender's
        /// address; the index into EstCoords and PathLosses.
        /// </summary>
        public int GetParentIndex()
        {
            if (_ParentDevice == null || _ParentDevice is CIE)
                return 0;
            return _ParentDevice.GetAddress() % MAX_PARENTS;
        }

        /// <summary>
        /// Same class, address and ident.
        /// </summary>
        public bool IsEqualTo(TELLERABasicDevice TargetDevice)
        {
            return TargetDevice != null && TargetDevice.GetType() == GetType() && TargetDevice.GetAddress() == GetAddress() && TargetDevice.GetIdent().ToString() == GetIdent().ToString();
        }

        #endregion

        #region Inputs and outputs

        /// <summary>
        /// Whether the device has inputs (for an Input type) or outputs (otherwise) of the given
        /// type; index is the first one, count how many there are.
        /// </summary>
        public bool FindDeviceIOType(Type IOType, out int index, out int count)
        {
            object[] points = typeof(Input).IsAssignableFrom(IOType) ? (object[])Inputs : Outputs;
            index = -1;
            count = 0;
            for (int i = 0; i < points.Length; i++)
            {
                if (points[i] != null && IOType.IsInstanceOfType(points[i]))
                {
                    if (index < 0)
                        index = i;
                    count++;
                }
            }
            return count > 0;
        }

        public string GetInputDisabled(int index)
        {
            return Inputs[index].DisableText;
        }

        public string GetOutputDisabled(int index)
        {
            return Outputs[index].DisableText;
        }

        #endregion

        #region Radio channels

        /// <summary>
        /// A user channel (1 to 32) or AUTOSET, as TELLERARadioChannel accepts.
        /// </summary>
        public static bool ValidateChannel(uint Channel)
        {
            return (Channel >= TELLERARadioChannel.MIN_CHANNEL && Channel <= TELLERARadioChannel.MAX_CHANNEL) || Channel == (uint)TELLERARadioChannel.ChannelCodes.AUTOSET;
        }

        public uint GetChannel(int index, ChannelSelection Selection)
        {
            uint[] channels;
            switch (Selection)
            {
                case ChannelSelection.Manual:
                    channels = new uint[] { ChannelManual1, ChannelManual2, ChannelManual3, ChannelManual4, ChannelManual5 };
                    break;
                case ChannelSelection.ChanScan:
                    channels = new uint[] { ChannelScan1, ChannelScan2, ChannelScan3, ChannelScan4, ChannelScan5 };
                    break;
                case ChannelSelection.InUse:
                    channels = new uint[] { ChannelUsed1, ChannelUsed2, ChannelUsed3, ChannelUsed4, ChannelUsed5 };
                    break;
                default:
                    channels = new uint[] { ChannelAuto1, ChannelAuto2, ChannelAuto3, ChannelAuto4, ChannelAuto5 };
                    break;
            }
            return channels[index];
        }

        public void SetRadioChannel(uint index, uint Channel, ChannelSelection Selection)
        {
            switch (Selection)
            {
                case ChannelSelection.Manual:
                    switch (index) { case 0: ChannelManual1 = Channel; break; case 1: ChannelManual2 = Channel; break; case 2: ChannelManual3 = Channel; break; case 3: ChannelManual4 = Channel; break; case 4: ChannelManual5 = Channel; break; }
                    break;
                case ChannelSelection.ChanScan:
                    switch (index) { case 0: ChannelScan1 = Channel; break; case 1: ChannelScan2 = Channel; break; case 2: ChannelScan3 = Channel; break; case 3: ChannelScan4 = Channel; break; case 4: ChannelScan5 = Channel; break; }
                    break;
                case ChannelSelection.InUse:
                    switch (index) { case 0: ChannelUsed1 = Channel; break; case 1: ChannelUsed2 = Channel; break; case 2: ChannelUsed3 = Channel; break; case 3: ChannelUsed4 = Channel; break; case 4: ChannelUsed5 = Channel; break; }
                    break;
                default:
                    switch (index) { case 0: ChannelAuto1 = Channel; break; case 1: ChannelAuto2 = Channel; break; case 2: ChannelAuto3 = Channel; break; case 3: ChannelAuto4 = Channel; break; case 4: ChannelAuto5 = Channel; break; }
                    break;
            }
        }

        public void SetSerial(string Serial)
        {
            SerialNumber = Serial;
        }

        /// <summary>
        /// Works out the automatic channels from the (hex) ident; an ident that is not valid
        /// keeps the channels as they are.
        /// </summary>
        public void SetAutoChannels()
        {
            uint ident;
            if (!uint.TryParse(_Ident.ToString(), System.Globalization.NumberStyles.HexNumber, null, out ident) || !ValidateIdent(ident))
                return;
            Helpers.ChannelCalc2.RfChannelsType channels = Helpers.ChannelCalc2.GenerateChannels(ident);
            SetRadioChannel(0, channels.UserRandomChannel1, ChannelSelection.Auto);
            SetRadioChannel(1, channels.UserRandomChannel2, ChannelSelection.Auto);
            SetRadioChannel(2, channels.UserRandomChannel3, ChannelSelection.Auto);
            SetRadioChannel(3, channels.UserRandomChannel4, ChannelSelection.Auto);
            SetRadioChannel(4, channels.UserRandomChannel5, ChannelSelection.Auto);
        }

        #endregion

        #region Disablement

        public void SetDisableControlHandler(OnNewControlDelegate Handler)
        {
            NewControlEvent += Handler;
        }

        public void RemoveDisableControlHandler(OnNewControlDelegate Handler)
        {
            NewControlEvent -= Handler;
        }

        /// <summary>
        /// Queues an enable/disable command for the device and tells the handlers.
        /// </summary>
        public void AddNewDeviceControl(DevicePointControl Control)
        {
            _DeviceControls.Add(Control);
            NewControlEvent?.Invoke(Control);
        }

        /// <summary>
        /// Builds the rows of the device disablement grid: the device's own row (row 2) and one
        /// row per input and output.
        /// </summary>
        public void LoadDeviceDisable()
        {
            _PointDisablesList = new List<PointDisableEnable>();
            PointDisableEnable deviceRow = new PointDisableEnable(this)
            {
                RowNumber = 2,
                IsHeader = true,
                DeviceIcon = DeviceIcon,
                DeviceIconPath = DeviceIconPath,
                DataDescription = Description,
                LocationText = GetLocation(),
                ZoneText = InZoneID?.ZoneName?.ToString(),
                ShowAllEnable = PointDisableEnable.CellControl.Button,
                ShowIndEnable = PointDisableEnable.CellControl.None
            };
            _PointDisablesList.Add(deviceRow);
            AddPointRows(3);
        }

        /// <summary>
        /// Builds the rows of the panel disablement grid: the panel's row and one row per input
        /// and output.
        /// </summary>
        public void LoadPanelDisable(Configuration TheConfig)
        {
            _PointDisablesList = new List<PointDisableEnable>();
            PointDisableEnable panelRow = new PointDisableEnable(this)
            {
                RowNumber = 2,
                IsHeader = true,
                DeviceIcon = DeviceIcon,
                DeviceIconPath = DeviceIconPath,
                DataDescription = Description,
                LocationText = GetLocation(),
                ShowAllEnable = PointDisableEnable.CellControl.Button,
                ShowIndEnable = PointDisableEnable.CellControl.None
            };
            _PointDisablesList.Add(panelRow);
            AddPointRows(3);
        }

        private void AddPointRows(int RowNumber)
        {
            for (int i = 0; i < Inputs.Length; i++)
            {
                if (Inputs[i] == null) continue;
                _PointDisablesList.Add(new PointDisableEnable(this, Inputs[i].Point, PointDisableEnable.InputOutput.Input)
                {
                    RowNumber = RowNumber++,
                    IOIndex = i,
                    DataDescription = Inputs[i].Name,
                    LocationText = Inputs[i].DisableText,
                    ShowIndEnable = PointDisableEnable.CellControl.Button,
                    ShowAllEnable = PointDisableEnable.CellControl.None
                });
            }
            for (int i = 0; i < Outputs.Length; i++)
            {
                if (Outputs[i] == null) continue;
                _PointDisablesList.Add(new PointDisableEnable(this, Outputs[i].Point, PointDisableEnable.InputOutput.Output)
                {
                    RowNumber = RowNumber++,
                    IOIndex = i,
                    DataDescription = Outputs[i].Name,
                    LocationText = Outputs[i].DisableText,
                    ShowIndEnable = PointDisableEnable.CellControl.Button,
                    ShowAllEnable = PointDisableEnable.CellControl.None
                });
            }
        }

        #endregion

        #region Backup paths

        /// <summary>
        /// Strongest path first.
        /// </summary>
        public void SortBackupPaths()
        {
            BackupPaths = BackupPaths.OrderByDescending(path => path.BackupLevel).ToList();
        }

        public void ExportBackupPathsToXML(XmlTextWriter XMLOutput)
        {
            foreach (TELLERABackupPath path in BackupPaths)
            {
                XMLOutput.WriteStartElement("BackupPath");
                XMLOutput.WriteAttributeString("Device", GetTypeAddress());
                XMLOutput.WriteAttributeString("BackupDevice", path.BackupDeviceTypeAddress);
                XMLOutput.WriteAttributeString("SignalLevel", path.BackupLevel.ToString());
                XMLOutput.WriteEndElement();
            }
        }

        #endregion

        #region XML

        /// <summary>
        /// Writes the device as a Device element: its class, its attributes (WriteXMLDetails) and
        /// an element per location text, input and output.
        /// </summary>
        public void ExportDetailsToXML(XmlTextWriter XMLOutput, string FilePath)
        {
            XMLOutput.WriteStartElement("Device");
            XMLOutput.WriteAttributeString("Class", GetType().Name);
            WriteXMLDetails(XMLOutput, FilePath);
            for (int i = 0; i < LocationTexts.Length; i++)
            {
                XMLOutput.WriteStartElement("Location");
                XMLOutput.WriteAttributeString("Point", i.ToString());
                XMLOutput.WriteAttributeString("Text", LocationTexts[i].ToString());
                XMLOutput.WriteEndElement();
            }
            for (int i = 0; i < Inputs.Length; i++)
                Inputs[i]?.ExportDetailsToXML(XMLOutput, i);
            for (int i = 0; i < Outputs.Length; i++)
                Outputs[i]?.ExportDetailsToXML(XMLOutput, i);
            XMLOutput.WriteEndElement();
        }

        /// <summary>
        /// The attributes of the Device element. Derived classes write theirs first and then call
        /// this; attributes must all come before any child element.
        /// </summary>
        protected virtual void WriteXMLDetails(XmlTextWriter XMLOutput, string FilePath)
        {
            XMLOutput.WriteAttributeString("Address", _Address.ToString());
            XMLOutput.WriteAttributeString("Ident", _Ident.ToString());
            XMLOutput.WriteAttributeString("DeviceType", DeviceType.Value.ToString());
            XMLOutput.WriteAttributeString("FireInfoType", _FireInfoType.Value.ToString());
            XMLOutput.WriteAttributeString("ZoneType", InZoneID?.TheType.ToString() ?? "");
            XMLOutput.WriteAttributeString("Zone", InZoneID?.ID.ToString() ?? "");
            XMLOutput.WriteAttributeString("Parent", _ParentDevice?.GetTypeAddress() ?? "");
            XMLOutput.WriteAttributeString("SKU", _SKU_Number);
            XMLOutput.WriteAttributeString("PointAllocations", PointAllocations);
            XMLOutput.WriteAttributeString("Enabled", Enabled.Value.ToString());
            XMLOutput.WriteAttributeString("Notes", DeviceNotes);
            XMLOutput.WriteAttributeString("ChannelSelect", ChannelSelectMethod.Value.ToString());
            XMLOutput.WriteAttributeString("ChannelsManual", string.Join(",", ChannelManual1, ChannelManual2, ChannelManual3, ChannelManual4, ChannelManual5));
            XMLOutput.WriteAttributeString("ChannelsScan", string.Join(",", ChannelScan1, ChannelScan2, ChannelScan3, ChannelScan4, ChannelScan5));
            XMLOutput.WriteAttributeString("PlanFloor", PlanCoords.Floor.ToString());
            XMLOutput.WriteAttributeString("PlanX", PlanCoords.Xposition.ToString(System.Globalization.CultureInfo.InvariantCulture));
            XMLOutput.WriteAttributeString("PlanY", PlanCoords.Yposition.ToString(System.Globalization.CultureInfo.InvariantCulture));
            XMLOutput.WriteAttributeString("PlanSet", PlanCoords.PointInitialized.ToString());
            XMLOutput.WriteAttributeString("RIMTriggers", string.Join(",", RIMTriggers));
        }

        /// <summary>
        /// Reads the attributes WriteXMLDetails wrote, with the reader on the Device element.
        /// The Location, Input and Output elements are read by ImportPointFromXML.
        /// </summary>
        public virtual void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string Attribute = XMLInput.GetAttribute("Address");
            if (Attribute != null) int.TryParse(Attribute, out _Address);
            Attribute = XMLInput.GetAttribute("Ident");
            if (Attribute != null) _Ident.SetString(Attribute);
            Attribute = XMLInput.GetAttribute("FireInfoType");
            if (Attribute != null) _FireInfoType = (FireInfoType)Enum.Parse(typeof(FireInfoType), Attribute);
            string zoneType = XMLInput.GetAttribute("ZoneType");
            Attribute = XMLInput.GetAttribute("Zone");
            if (!string.IsNullOrEmpty(zoneType) && !string.IsNullOrEmpty(Attribute) && TheConfig != null)
                InZoneID = TheConfig.Zones.ParticularZone((Zone.ZoneType)Enum.Parse(typeof(Zone.ZoneType), zoneType), uint.Parse(Attribute));
            Attribute = XMLInput.GetAttribute("SKU");
            if (!string.IsNullOrEmpty(Attribute)) _SKU_Number = Attribute;
            Attribute = XMLInput.GetAttribute("PointAllocations");
            if (Attribute != null) PointAllocations = Attribute;
            Attribute = XMLInput.GetAttribute("Enabled");
            if (Attribute != null) Enabled = (EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), Attribute);
            Attribute = XMLInput.GetAttribute("Notes");
            if (Attribute != null) DeviceNotes = Attribute;
            Attribute = XMLInput.GetAttribute("ChannelSelect");
            if (Attribute != null) ChannelSelectMethod = (ChannelSelection)Enum.Parse(typeof(ChannelSelection), Attribute);
            Attribute = XMLInput.GetAttribute("ChannelsManual");
            if (Attribute != null) ReadChannels(Attribute, ChannelSelection.Manual);
            Attribute = XMLInput.GetAttribute("ChannelsScan");
            if (Attribute != null) ReadChannels(Attribute, ChannelSelection.ChanScan);
            Attribute = XMLInput.GetAttribute("PlanFloor");
            if (Attribute != null) { int.TryParse(Attribute, out int Floor); PlanCoords.Floor = Floor; }
            Attribute = XMLInput.GetAttribute("PlanX");
            if (Attribute != null) { double.TryParse(Attribute, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double X); PlanCoords.Xposition = X; }
            Attribute = XMLInput.GetAttribute("PlanY");
            if (Attribute != null) { double.TryParse(Attribute, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double Y); PlanCoords.Yposition = Y; }
            Attribute = XMLInput.GetAttribute("PlanSet");
            if (Attribute != null) PlanCoords.PointInitialized = PlanCoords.FloorInitialised = bool.Parse(Attribute);
            Attribute = XMLInput.GetAttribute("RIMTriggers");
            if (!string.IsNullOrEmpty(Attribute)) RIMTriggers = Attribute.Split(',').Select(uint.Parse).ToList();
            SetAutoChannels();
        }

        /// <summary>
        /// Reads one Location, Input or Output element of the device, with the reader on it.
        /// </summary>
        public void ImportPointFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            switch (XMLInput.Name)
            {
                case "Location":
                    uint point = uint.Parse(XMLInput.GetAttribute("Point"));
                    if (point < LocationTexts.Length)
                        LocationTexts[point].SetString(XMLInput.GetAttribute("Text") ?? "");
                    break;
                case "Input":
                    int input = int.Parse(XMLInput.GetAttribute("Index"));
                    // A detector input's type rewrites PointAllocations as it is read; the saved
                    // allocation stands.
                    string Allocations = PointAllocations;
                    if (input < Inputs.Length && Inputs[input] != null)
                        Inputs[input].ImportDetailsFromXML(TheConfig, XMLInput);
                    PointAllocations = Allocations;
                    break;
                case "Output":
                    int output = int.Parse(XMLInput.GetAttribute("Index"));
                    if (output < Outputs.Length && Outputs[output] != null)
                        Outputs[output].ImportDetailsFromXML(TheConfig, XMLInput);
                    break;
            }
        }

        private void ReadChannels(string Text, ChannelSelection Selection)
        {
            string[] parts = Text.Split(',');
            for (int i = 0; i < parts.Length && i < 5; i++)
            {
                uint channel;
                if (uint.TryParse(parts[i], out channel))
                    SetRadioChannel((uint)i, channel, Selection);
            }
        }

        #endregion

        #region Copy and dispose

        /// <summary>
        /// A copy with its own inputs, outputs, location texts and status lists.
        /// </summary>
        public virtual TELLERABasicDevice Clone()
        {
            TELLERABasicDevice clone = (TELLERABasicDevice)MemberwiseClone();
            CopyInto(clone);
            for (int i = 0; i < LocationTexts.Length; i++)
                clone.LocationTexts[i] = new StructuredText(LocationTexts[i]);
            clone._Ident = new StructuredText(_Ident);
            clone.Inputs = Inputs.Select(input => input?.Clone()).ToArray();
            clone.Outputs = Outputs.Select(output => output?.Clone()).ToArray();
            clone.FaultStatus = new List<TELLERAFaults>(FaultStatus);
            clone.BackupPaths = new List<TELLERABackupPath>(BackupPaths);
            clone.RIMTriggers = new List<uint>(RIMTriggers);
            clone._PossibleZoneTypes = new List<FireInfoType>(_PossibleZoneTypes);
            clone.PlanCoords = new PlanCoordinates { Floor = PlanCoords.Floor, Xposition = PlanCoords.Xposition, Yposition = PlanCoords.Yposition, FloorInitialised = PlanCoords.FloorInitialised, PointInitialized = PlanCoords.PointInitialized };
            clone.FireInfoTypeChangedEvent = null;
            clone.IdentChangedEvent = null;
            clone.NewControlEvent = null;
            return clone;
        }

        public virtual void Dispose()
        {
            FireInfoTypeChangedEvent = null;
            IdentChangedEvent = null;
            NewControlEvent = null;
        }

        #endregion
    }
}
