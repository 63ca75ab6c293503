/*
 * Backs one row of an enable/disable grid, either for a whole device or for a single input or
 * output of it. Reading Individual_EnDis pulls the current state from the parent device model;
 * writing Individual_EnDis or EnableAll updates that model and, when the value changes, queues
 * requests through Parent.AddNewDeviceControl, usually a write followed by a fetch of the same
 * target. StatusText works the other way, turning a display string into the cached settings
 * without queuing anything. One constructor builds a device-level row, the other a point row whose
 * IOIndex must be set before the point properties are used.
 */
using System;
using System.Linq;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CaldaTia
{
    public class PointDisableEnable
    {
        /// <summary>
        /// Device model that every read and write goes through; the constructors dereference it, so
        /// it must not be null.
        /// </summary>
        private TELLERABasicDevice _Parent;
        private DevicePointControl _RefDevice;
        private BitmapImage _DeviceIcon;
        private string _DeviceIconPath;
        private int _RowHeight;
        private Color _RowColour;
        private string _IconPath;
        private string _DataDescription;
        private string _Zone;
        private string _LocationText;
        private string _StatusText;
        private string _TimerValue;

        /// <summary>
        /// Cached per-point setting; stays null on a device row or when no input or output has the
        /// requested point, which is why StatusText checks it before use.
        /// </summary>
        private EnableDisableSetting _Individual_EnDis;
        /// <summary>
        /// Device-wide setting; both constructors set it, and StatusText and the EnableAll setter
        /// read its Value without a null check.
        /// </summary>
        private EnableDisableSetting _EnableAll;

        private CellControl _ShowIndEnable;
        private CellControl _ShowAllEnable;

        private bool _IsHeader;

        private InputOutput _IOType;
        private int _IOPoint;
        private int _IOIndex;
        private EnableDisableSetting _EnableState;
        private int _RowNumber;

        public enum CellControl
        {
            None,
            Header,
            Button
        }
        public enum InputOutput
        {
            Input,
            Output
        }

        /// <summary>
        /// Replaces the cached per-point setting only, unlike the Individual_EnDis setter, which
        /// also updates the parent and queues requests.
        /// </summary>
        public void UpdateIndividualEnDis(EnableDisableSetting value)
        {
            _Individual_EnDis = value;
        }

        /// <summary>
        /// Replacing Parent later redirects all reads and writes; the cached settings are not
        /// refreshed from the new device.
        /// </summary>
        public TELLERABasicDevice Parent
        {
            get { return (_Parent); }
            set { _Parent = value; }
        }
        public DevicePointControl RefDevice
        {
            get { return (_RefDevice); }
            set { _RefDevice = value; }
        }
        public BitmapImage DeviceIcon
        {
            get { return (_DeviceIcon); }
            set { _DeviceIcon = value; }
        }
        public string DeviceIconPath
        {
            get { return (_DeviceIconPath); }
            set { _DeviceIconPath = value; }
        }
        public int RowHeight
        {
            get { return (_RowHeight); }
            set { _RowHeight = value; }
        }
        public Color RowColour
        {
            get { return (_RowColour); }
            set { _RowColour = value; }
        }
        public string IconPath
        {
            get { return (_IconPath); }
            set { _IconPath = value; }
        }
        public string DataDescription
        {
            get { return (_DataDescription); }
            set { _DataDescription = value; }
        }
        public string ZoneText
        {
            get { return (_Zone); }
            set { _Zone = value; }
        }
        public string LocationText
        {
            get { return (_LocationText); }
            set { _LocationText = value; }
        }
        public string StatusText
        {
            get { return (_StatusText); }
            // Stores the text and, unless it is the Device_Status header text, mirrors it into the
            // cached settings: Enabled sets both to Enabled; Timed sets EnableAll to Timed and the
            // point to Disabled; Disabled or Zonal sets both to Disabled; Partial changes only
            // EnableAll. Any other text leaves the settings alone, and no requests are queued.
            set
            {
                _StatusText = value;
                if (_StatusText != QuadeTo.Properties.Resources.Device_Status)
                {
                    if (value == QuadeTo.Properties.Resources.SystemOptions_Enabled)
                    {
                        // A new object is made only when the value differs, so an unchanged
                        // setting keeps its instance.
                        if (_EnableAll.Value != EnableDisableSettings.Enabled)
                        {
                            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
                        }                        
                        if (_Individual_EnDis != null)
                        {
                            if (_Individual_EnDis.Value != EnableDisableSettings.Enabled)
                            {
                                _Individual_EnDis = new EnableDisableSetting(EnableDisableSettings.Enabled);
                            }
                        }
                    }
                    else if (value == QuadeTo.Properties.Resources.SystemOptions_Timed)
                    {
                        if (_EnableAll.Value != EnableDisableSettings.Timed)
                        {
                            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Timed);
                        }
                        if (_Individual_EnDis != null)
                        {
                            // The per-point setting is set to Disabled here, not Timed.
                            if (_Individual_EnDis.Value != EnableDisableSettings.Disabled)
                            {
                                _Individual_EnDis = new EnableDisableSetting(EnableDisableSettings.Disabled);
                            }
                        }
                    }
                    else if ((value == QuadeTo.Properties.Resources.SystemOptions_Disabled) || (value == QuadeTo.Properties.Resources.SystemOptions_Zonal))
                    {
                        // Zonal text is handled the same way as Disabled.
                        if (_EnableAll.Value != EnableDisableSettings.Disabled)
                        {
                            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Disabled);
                        }
                        if (_Individual_EnDis != null)
                        {
                            if (_Individual_EnDis.Value != EnableDisableSettings.Disabled)
                            {
                                _Individual_EnDis = new EnableDisableSetting(EnableDisableSettings.Disabled);
                            }
                        }
                    }
                    else if (value == QuadeTo.Properties.Resources.SystemOptions_Partial)
                    {
                        // Partial leaves the per-point setting as it was.
                        if (_EnableAll.Value != EnableDisableSettings.Partial)
                        {
                            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Partial);
                        }
                    }
                }
            }
        }
        public string TimerValue
        {
            get { return (_TimerValue); }
            set { _TimerValue = value; }
        }
        public CellControl ShowIndEnable
        {
            get { return (_ShowIndEnable); }
            set { _ShowIndEnable = value; }
        }
        public CellControl ShowAllEnable
        {
            get { return (_ShowAllEnable); }
            set { _ShowAllEnable = value; }
        }
        /// <summary>
        /// Merges the two cell flags with Header taking priority over Button: Button and Header
        /// gives Header, Button and None gives Button, and two Nones give None.
        /// </summary>
        public CellControl ShowCell
        {
            get
            {
                if ((_ShowIndEnable == CellControl.None) && (_ShowAllEnable == CellControl.None))
                {
                    return (CellControl.None);
                }
                else if ((_ShowAllEnable == CellControl.Header) || (_ShowIndEnable == CellControl.Header))
                {
                    return (CellControl.Header);
                }
                else if ((_ShowAllEnable == CellControl.Button) || (_ShowIndEnable == CellControl.Button))
                {
                    return (CellControl.Button);
                }
                else
                {
                    return (CellControl.None);
                }
            }
        }
        public bool IsHeader
        {
            get { return (_IsHeader); }
            set { _IsHeader = value; }
        }
        /// <summary>
        /// Point number of the input or output this row edits, matched against Input.Point or
        /// Output.Point; also sent as the point in CIE requests for inputs 2 to 5 and outputs 0 and
        /// 1.
        /// </summary>
        public int IOPoint
        {
            get { return (_IOPoint); }
            set { _IOPoint = value; }
        }
        /// <summary>
        /// Position in the parent's Inputs or Outputs list, and the case key for input rows and for
        /// the output getter.
        /// </summary>
        public int IOIndex
        {
            get { return (_IOIndex); }
            set { _IOIndex = value; }
        }
        public InputOutput IOType
        {
            get { return (_IOType); }
            set { _IOType = value; }
        }
        public EnableDisableSetting Individual_EnDis
        {
            // Refreshes the cache from the parent before returning it: inputs 0 and 1 and outputs
            // 0 and 1 from the entry at that index when it exists, inputs 4 and 5 from the CIE's
            // internal and external comms settings. Other indexes, and a parent that is not
            // exactly a CIE for 4 and 5, return the cached value unchanged.
            get
            {
                switch (_IOType)
                {
                    case InputOutput.Input:
                        switch (_IOIndex)
                        {
                            case 0:
                            case 1:
                                // Count guard: a device with only one input keeps the cached value
                                // for index 1.
                                if (Parent.Inputs.Count() > _IOIndex)
                                {
                                    _Individual_EnDis = Parent.Inputs[_IOIndex].InputEnabled;
                                }
                                break;
                            case 4:
                                // GetType() equality matches only the CIE type itself, not types
                                // derived from it.
                                if (Parent.GetType() == typeof(CIE))
                                {
                                    _Individual_EnDis = ((CIE)Parent).IntCommsEnable;
                                }
                                break;
                            case 5:
                                if (Parent.GetType() == typeof(CIE))
                                {
                                    _Individual_EnDis = ((CIE)Parent).ExtCommsEnable;
                                }
                                break;
                        }
                        break;
                    case InputOutput.Output:
                        switch (_IOIndex)
                        {
                            case 0:
                            case 1:
                                if (Parent.Outputs.Count() > _IOIndex)
                                {
                                    _Individual_EnDis = Parent.Outputs[_IOIndex].OutputEnabled;
                                }
                                break;
                        }
                        break;
                }
                return (_Individual_EnDis);
            }
            // Always caches the value first, then writes to the parent only when its stored Value
            // differs, queuing a write request and then a fetch for the same point.
            set
            {
                _Individual_EnDis = value;
                switch (_IOType)
                {
                    case InputOutput.Input:
                        switch (_IOIndex)
                        {
                            case 0:
                            case 1:
                                if (Parent.Inputs.Count() > _IOIndex)
                                {
                                    if (Parent.Inputs[_IOIndex].InputEnabled.Value != value.Value)
                                    {
                                        Parent.Inputs[_IOIndex].InputEnabled = value;
                                        // A CIE parent uses the CIE domain for both requests;
                                        // other devices use their own FireInfoType.
                                        if (Parent.GetType() == typeof(CIE))
                                        {
                                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Inputs[_IOIndex].Point, (FireInfoTypeSetting)FireInfoType.CIE, value));
                                            // This second request has FetchOnly set and no
                                            // setting, so it reads the point after the write
                                            // queued above.
                                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Inputs[_IOIndex].Point, (FireInfoTypeSetting)FireInfoType.CIE));
                                        }
                                        else
                                        {
                                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Inputs[_IOIndex].Point, Parent.FireInfoType, value));
                                            // When MaxExtendedCode is at least 107, one
                                            // whole-device fetch (point 9, FetchOnly) replaces the
                                            // single-point fetch.
                                            if ((int)QuadeTo.Form1.TheForm1.MaxExtendedCode >= 107)
                                            {
                                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.FireInfoType, true, true));
                                            }
                                            else
                                            {
                                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Inputs[_IOIndex].Point, Parent.FireInfoType));
                                            }
                                        }
                                    }
                                }
                                break;
                            // Inputs 2 and 3 are handled only for a CIE and index Inputs without a
                            // Count check, so the entry must exist; the requests use _IOPoint
                            // rather than the input's Point.
                            case 2:
                            case 3:
                                if (Parent.GetType() == typeof(CIE))
                                {
                                    if (Parent.Inputs[_IOIndex].InputEnabled.Value != value.Value)
                                    {
                                        Parent.Inputs[_IOIndex].InputEnabled = value;
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE, value));
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE));
                                    }
                                }
                                break;
                            // Indexes 4 and 5 write the CIE's internal and external comms settings
                            // instead of an input entry.
                            case 4:
                                if (Parent.GetType() == typeof(CIE))
                                {
                                    if (((CIE)Parent).IntCommsEnable.Value != value.Value)
                                    {
                                        ((CIE)Parent).IntCommsEnable = value;
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE, value));
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE));
                                    }
                                }
                                break;
                            case 5:
                                if (Parent.GetType() == typeof(CIE))
                                {
                                    if (((CIE)Parent).ExtCommsEnable.Value != value.Value)
                                    {
                                        ((CIE)Parent).ExtCommsEnable = value;
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE, value));
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE));
                                    }
                                }
                                break;
                        }
                        break;

                    case InputOutput.Output:
                        // Here the case is picked by _IOPoint, while _IOIndex still selects the
                        // entry in Outputs.
                        switch (_IOPoint)
                        {
                            case 0:
                            case 1:
                                // Points 0 and 1 are written for a CIE or one of the three sounder
                                // types; for any other parent only the cached value changes.
                                if (Parent.GetType() == typeof(CIE))
                                {
                                    if (Parent.Outputs[_IOIndex].OutputEnabled.Value != value.Value)
                                    {
                                        Parent.Outputs[_IOIndex].OutputEnabled = value;
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE, value));
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), _IOPoint, (FireInfoTypeSetting)FireInfoType.CIE));
                                    }
                                }
                                else if ((Parent is Sounder) || (Parent is SounderBeacon) ||
                                    (Parent is InfoSounderBeacon))
                                {
                                    // The sounder path checks the Count before indexing Outputs;
                                    // the CIE path above does not.
                                    if (Parent.Outputs.Count() > _IOIndex)
                                    {
                                        if (Parent.Outputs[_IOIndex].OutputEnabled.Value != value.Value)
                                        {
                                            Parent.Outputs[_IOIndex].OutputEnabled = value;
                                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Outputs[_IOIndex].Point, Parent.FireInfoType, value));
                                            if ((int)QuadeTo.Form1.TheForm1.MaxExtendedCode >= 107)
                                            {
                                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.FireInfoType, true, true));
                                            }
                                            else
                                            {
                                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Outputs[_IOIndex].Point, Parent.FireInfoType));
                                            }
                                        }
                                    }
                                }
                                break;
                            case 2:
                            case 3:
                                // Points 2 and 3 apply to any parent, with the same CIE domain and
                                // extended-code choice as the input branch.
                                if (Parent.Outputs.Count() > _IOIndex)
                                {
                                    if (Parent.Outputs[_IOIndex].OutputEnabled.Value != value.Value)
                                    {
                                        Parent.Outputs[_IOIndex].OutputEnabled = value;
                                        if (Parent.GetType() == typeof(CIE))
                                        {
                                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Outputs[_IOIndex].Point, (FireInfoTypeSetting)FireInfoType.CIE, value));
                                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Outputs[_IOIndex].Point, (FireInfoTypeSetting)FireInfoType.CIE));
                                        }
                                        else
                                        {
                                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Outputs[_IOIndex].Point, Parent.FireInfoType, value));
                                            if ((int)QuadeTo.Form1.TheForm1.MaxExtendedCode >= 107)
                                            {
                                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.FireInfoType, true, true));
                                            }
                                            else
                                            {
                                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.Outputs[_IOIndex].Point, Parent.FireInfoType));
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                        break;
                }
            }
        }
        public EnableDisableSetting EnableAll
        {
            // For NoDomain or Info devices whose overall Enabled is Partial, reports Disabled and
            // stores that in the field; otherwise returns the field as it is.
            get 
            {
                if ((Parent.FireInfoType.Value == FireInfoType.NoDomain) || (Parent.FireInfoType.Value == FireInfoType.Info))
                {
                    if (Parent.Enabled.Value == EnableDisableSettings.Partial)
                    {
                        if (_EnableAll.Value != EnableDisableSettings.Disabled)
                        {
                            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Disabled);
                        }
                    }
                }
                return (_EnableAll); 
            }
            set
            {
                if (_EnableAll.Value != value.Value)
                {
                    // Enabled and Disabled queue a whole-device write with zero SetTime, store the
                    // value, then read back: with MaxExtendedCode at least 107 one whole-device
                    // fetch, otherwise a fetch for each input and output point on non-CIE devices
                    // followed by a whole-device fetch. Timed queues the same write without a
                    // read-back. Partial and Zonal queue nothing and are stored as Disabled and
                    // Enabled respectively.
                    switch (value.Value)
                    {
                        case EnableDisableSettings.Enabled:
                        case EnableDisableSettings.Disabled:
                            Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.FireInfoType, true, value, TimeSpan.Zero));
                            _EnableAll = value;
                            if ((int)QuadeTo.Form1.TheForm1.MaxExtendedCode >= 107)
                            {
                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.FireInfoType, true, true));
                            }
                            else
                            {
                                // CIE devices skip the per-point fetches and get only the
                                // whole-device fetch below.
                                if (Parent.GetType() != typeof(CIE))
                                {
                                    foreach (Input tInput in _Parent.Inputs)
                                    {
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), tInput.Point, Parent.FireInfoType));
                                    }
                                    foreach (Output tOutput in _Parent.Outputs)
                                    {
                                        Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), tOutput.Point, Parent.FireInfoType));
                                    }
                                }
                                // The whole-device fetch is queued on this path for every parent
                                // type.
                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.FireInfoType, true, true));
                            }
                            break;
                        case EnableDisableSettings.Timed:
                            if (_EnableAll.Value != EnableDisableSettings.Timed)
                            {
                                Parent.AddNewDeviceControl(new DevicePointControl(Parent.GetAddress(), Parent.FireInfoType, true, value, TimeSpan.Zero));
                                _EnableAll = value;
                            }
                            break;
                        case EnableDisableSettings.Partial:
                            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Disabled);
                            break;
                        case EnableDisableSettings.Zonal:
                            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
                            break;
                    }
                }

            }
        }
        public EnableDisableSetting EnableStatus
        {
            get { return (_EnableState); }
            set { _EnableState = value; }
        }
        public int RowNumber
        {
            get { return (_RowNumber); }
            set { _RowNumber = value; }
        }

        /// <summary>
        /// Device-level row: RefDevice targets point -1, _EnableState and the per-point cache stay
        /// null, and IOType and IOIndex keep their defaults of Input and 0.
        /// </summary>
        public PointDisableEnable(TELLERABasicDevice parent)
        {
            _Parent = parent;
            _RefDevice = new DevicePointControl(parent.GetAddress(), -1, parent.FireInfoType);
            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
            _RowColour = System.Windows.Media.Colors.WhiteSmoke;
        }

        /// <summary>
        /// Point row: seeds the per-point cache with a new setting built from the first input or
        /// output whose Point equals point. IOIndex is not set here and stays 0, so callers assign
        /// it before using Individual_EnDis.
        /// </summary>
        public PointDisableEnable(TELLERABasicDevice parent, int point, InputOutput type)
        {
            Parent = parent;
            RefDevice = new DevicePointControl(parent.GetAddress(), point, parent.FireInfoType);
            _EnableState = new EnableDisableSetting(EnableDisableSettings.Enabled);
            _EnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
            _IOType = type;
            _IOPoint = point;
            RowColour = System.Windows.Media.Colors.WhiteSmoke;

            if (_IOType == InputOutput.Input)
            {
                foreach (Input tInput in _Parent.Inputs)
                {
                    if (tInput.Point == _IOPoint)
                    {
                        // A new object built from the input's Value, so later replacement of the
                        // device's setting object does not show in the cache until the getter
                        // refreshes it.
                        _Individual_EnDis = new EnableDisableSetting(tInput.InputEnabled.Value);
                        break;
                    }
                }
            }
            if (_IOType == InputOutput.Output)
            {
                foreach (Output tOutput in _Parent.Outputs)
                {
                    if (tOutput.Point == _IOPoint)
                    {
                        _Individual_EnDis = new EnableDisableSetting(tOutput.OutputEnabled.Value);
                        break;
                    }
                }
            }
        }
    }
}
