/*
 * Defines the enumerations and small data holders for device configuration, comms module settings,
 * fault and signal status, and diff views. Four setting classes each wrap one comms enum. Each
 * fills the inherited Descriptions table with text keys if it is still null, rejects undefined
 * values with a TELLERAError, converts implicitly from its enum (two also from int), and takes new
 * values from a WPF SelectionChanged event. HwCommsModuleSettingsStruct groups those settings per
 * module. Most enums use implicit values, so the order of their members fixes their numbers.
 */
using TalvoMex;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace CaldaTia
{
    /// <summary>
    /// Members take implicit values from NA at 0 to BELGIUM_FRENCH at 14, and LastCountry follows
    /// at 15, which equals the number of entries before it. Inserting a country anywhere moves
    /// LastCountry and every later member up by one.
    /// </summary>
    public enum Country
    {
        NA,
        UK,
        INTERNATIONAL,
        NETHERLANDS,
        GERMAN,
        NORWAY,
        SWEDEN,
        DENMARK,
        SPAIN,
        ITALY,
        BELGIUM_DUTCH,
        POLAND,
        PORTUGAL,
        FINLAND,
        BELGIUM_FRENCH,
        LastCountry
    }
    public enum DistanceUnits
    {
        Meters,
        Feet
    }
    public enum HeatSettings
    {
        A1,
        A2,
        B1,
        B2
    }
    public enum Colours
    {
        RED,
        WHITE,
        BLACK,
        BLUE,
        NA
    }
    /// <summary>
    /// The last five names are aliases that share values with the first members. ENABLED is 1, the
    /// same as Enabled. DISABLED and NotEnabled are 0, the same as Disabled. DisabledForTime is
    /// Timed (2) and ZoneDisabled is Zonal (3). Because aliases share a value, comparisons treat
    /// them as equal, and Enum.ToString on such a value may return either name.
    /// </summary>
    public enum EnableDisableSettings
    {
        Disabled,
        Enabled,
        Timed,
        Zonal,
        Partial,
        NotInUse,
        ENABLED = Enabled,
        DISABLED = Disabled,
        NotEnabled = Disabled,
        DisabledForTime = Timed,
        ZoneDisabled = Zonal
    }
    /// <summary>
    /// Disable 0, Enable 1 and Timed 2 have the same numbers as the first three members of
    /// EnableDisableSettings, so an int cast maps each one to its counterpart there.
    /// </summary>
    public enum EnableDisableControlSettings
    {
        Disable,
        Enable,
        Timed
    }
    public enum HighLowType
    {
        Low,
        High,
        Off
    }
    public enum HwCommsIsPresent
    {
        NotPresent,
        Present
    }

    public enum ButtonType
    {
        FixedFunction,
        CauseAndEffect
    }
    public enum ButtonFixedFunctionsType
    {
        LanguageSelect,
        LampBuzzerTest,
        TimerAcknowledge,
        DoorRelease,
        First_Fire
    }
    public enum InputFireInfoType
    {
        Unused,
        Fire,
        Info,
        System,
        DoorRelease,
        CommunicatorFireFaultInput,
        CommunicatorFaultFaultInput,
        CommunicatorCombinedFaultInput,
        CommunicatorACKInput,
        SoundersOnly,
        Alert,
        Evacuate
    }
    public enum InputLatchingType
    {
        Latching,
        NonLatching
    }
    public enum CommsChannelSettings
    {
        NotUsed,
        Input1,
        Input2
    }
    public enum CommsOutputSettings
    {
        NotConnected,
        Connected
    }
    public enum CommsEOLSettings
    {
        NoEOL,
        OpenCircuitEOL,
        OpenShortCircuitEOL
    }
    public enum CommsInputInvertSettings
    {
        OnClose,
        OnOpen
    }

    public enum Input_Detector_States
    {
        Clear,
        PreAlarm,
        Alarm,
        Disabled
    }
    public enum Input_Number
    {
        Input1,
        Input2,
        Switch,
        Magnet
    }
    public enum Input_Settings
    {
        Enabled,
        Disabled
    }

    /// <summary>
    /// This enum has no members, so only its default value 0 exists, and that value has no name.
    /// </summary>
    public enum HwCommsModuleSettings
    {
    }

    /// <summary>
    /// RS485 Communications port settings.
    /// This byte is different in that it determines acknowledgement timeout.
    /// Otherwise it is a straight comparison between IO Module Firmware Settings and Tool.
    /// </summary>
    public class CommsOutputSetting : BasicDescriptionLookup<CommsOutputSettings>
    {
        /// <summary>
        /// Puts one text key per member into the inherited Descriptions table, but only while that
        /// table is null, so a table that already exists is not replaced. Every constructor calls
        /// this before it sets _Value.
        /// </summary>
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { CommsOutputSettings.NotConnected, "SystemOptions_NotInUse" },
                    { CommsOutputSettings.Connected, "Communications_InUse" },
                };
            }
        }

        /// <summary>
        /// The default starts at NotConnected (0) and skips the IsDefined check, because that
        /// member is always defined.
        /// </summary>
        public CommsOutputSetting()
        {
            Setup();
            _Value = CommsOutputSettings.NotConnected;
        }

        public CommsOutputSetting(CommsOutputSettings Val)
        {
            Setup();
            // Enum.IsDefined rejects any cast integer that has no named member, for example
            // (CommsOutputSettings)2. The error is thrown before _Value is touched.
            if (!Enum.IsDefined(typeof(CommsOutputSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Lets code assign a CommsOutputSettings value straight to a CommsOutputSetting field.
        /// Each assignment builds a new instance through the validating constructor.
        /// </summary>
        public static implicit operator CommsOutputSetting(CommsOutputSettings Val)
        {
            return new CommsOutputSetting(Val);
        }

        /// <summary>
        /// Meant to be wired as a WPF SelectionChanged handler. Only the first newly added item is
        /// read, and it must be a ValueClass or the cast throws. If the selection was only cleared,
        /// AddedItems is empty and _Value keeps its old value.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (CommsOutputSettings)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// Wraps which input, if any, a comms signal uses. It follows the same Setup, validate and
    /// selection pattern as CommsOutputSetting, and it adds an int conversion.
    /// </summary>
    public class CommsChannelSetting : BasicDescriptionLookup<CommsChannelSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { CommsChannelSettings.NotUsed, "CommsChannelSetting_NotUsed" },
                    { CommsChannelSettings.Input1, "CommsChannelSetting_Input1" },
                    { CommsChannelSettings.Input2, "CommsChannelSetting_Input2" },
                };
            }
        }

        public CommsChannelSetting()
        {
            Setup();
            // The default is NotUsed (0), so a new instance assigns no input.
            _Value = CommsChannelSettings.NotUsed;
        }

        public CommsChannelSetting(CommsChannelSettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(CommsChannelSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator CommsChannelSetting(CommsChannelSettings Val)
        {
            return new CommsChannelSetting(Val);
        }

        /// <summary>
        /// Casts the int first and then lets the constructor validate it. For example, 2 gives
        /// Input2, while 3 or -1 has no named member and throws a TELLERAError.
        /// </summary>
        public static implicit operator CommsChannelSetting(int Val)
        {
            return new CommsChannelSetting((CommsChannelSettings)Val);
        }

        /// <summary>
        /// Reads the first added ValueClass in the same way as CommsOutputSetting, writing its
        /// Value straight to _Value.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (CommsChannelSettings)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// Wraps whether a comms input counts as active on close or on open. It has the same
    /// construction, validation and int conversion rules as CommsChannelSetting.
    /// </summary>
    public class CommsInputInvertSetting : BasicDescriptionLookup<CommsInputInvertSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { CommsInputInvertSettings.OnClose, "CommsInputInvert_OnClose" },
                    { CommsInputInvertSettings.OnOpen, "CommsInputInvert_OnOpen" },
                };
            }
        }

        public CommsInputInvertSetting()
        {
            Setup();
            // The default is OnClose (0).
            _Value = CommsInputInvertSettings.OnClose;
        }

        public CommsInputInvertSetting(CommsInputInvertSettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(CommsInputInvertSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator CommsInputInvertSetting(CommsInputInvertSettings Val)
        {
            return new CommsInputInvertSetting(Val);
        }

        /// <summary>
        /// 0 gives OnClose and 1 gives OnOpen, while 2 or any other value throws a TELLERAError
        /// from the constructor.
        /// </summary>
        public static implicit operator CommsInputInvertSetting(int Val)
        {
            return new CommsInputInvertSetting((CommsInputInvertSettings)Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (CommsInputInvertSettings)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// Wraps the end-of-line supervision mode of a comms input. It has three defined values (0 to
    /// 2) and no int conversion, so callers must cast to CommsEOLSettings themselves.
    /// </summary>
    public class CommsEOLSetting : BasicDescriptionLookup<CommsEOLSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { CommsEOLSettings.NoEOL, "CommsEolSetting_NoEOL" },
                    { CommsEOLSettings.OpenCircuitEOL, "CommsEolSetting_OpenCircuitEOL" },
                    { CommsEOLSettings.OpenShortCircuitEOL, "CommsEolSetting_OpenShortCircuitEOL" },
                };
            }
        }

        public CommsEOLSetting()
        {
            Setup();
            // The default is NoEOL (0).
            _Value = CommsEOLSettings.NoEOL;
        }

        public CommsEOLSetting(CommsEOLSettings Val)
        {
            Setup();
            // Any value outside 0 to 2, such as (CommsEOLSettings)3, throws a TELLERAError here.
            if (!Enum.IsDefined(typeof(CommsEOLSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator CommsEOLSetting(CommsEOLSettings Val)
        {
            return new CommsEOLSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (CommsEOLSettings)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// A default instance is NotPresent with AckTimeout 0 and no settings objects. It uses the
    /// singular-named setting classes above, which wrap CommsOutputSettings and its plural siblings.
    /// </summary>
    public struct HwCommsModuleSettingsStruct
    {
        public HwCommsIsPresent IsPresent;                      // 0 NotPresent, 1 Present
        /// <summary>
        /// The setting fields are class references, so copying the struct copies only those
        /// references. Two copies of one struct therefore share the same setting objects, and a
        /// change made through one copy shows in the other.
        /// </summary>
        public CommsOutputSetting IsFireOutConnected;           // 0 NotConnected 1 Connected
        public CommsOutputSetting IsFaultOutConnected;          // 0 NotConnected 1 Connected
        public CommsChannelSetting IsFireFaultInput;            // 0 NotUsed, 1 Input1, 2 Input2
        public CommsChannelSetting IsFaultFaultInput;           // 0 NotUsed, 1 Input1, 2 Input2
        public CommsChannelSetting IsAckInput;                  // 0 NotUsed, 1 Input1, 2 Input2
        public CommsInputInvertSetting IsFireFaultInvert;       // 0x00 On Close, 0x01 On Open..
        public CommsInputInvertSetting IsFaultFaultInvert;      // 0x00 On Close, 0x01 On Open..
        public CommsInputInvertSetting IsAckInvert;             // 0x00 On Close, 0x01 On Open..
        public CommsEOLSetting IsFireFaultInputEol;             // 0x00 No EOL, 0x01 Open Circuit EOL,0x02 Open & Short Circuit EOL
        public CommsEOLSetting IsFaultFaultInputEol;            // 0x00 No EOL, 0x01 Open Circuit EOL,0x02 Open & Short Circuit EOL
        public CommsEOLSetting IsAckInputEol;                   // 0x00 No EOL, 0x01 Open Circuit EOL,0x02 Open & Short Circuit EOL
        /// <summary>
        /// Being a ushort, the timeout can only hold values from 0 to 65535.
        /// </summary>
        public ushort AckTimeout;
    }

    /// <summary>
    /// Values are explicit and have gaps. Numbers 7, 10, 12, 17, 18 and 23 to 97 have no name, so
    /// Enum.IsDefined returns false for them. SmokeHeatDetector is an alias of DualDetector (5),
    /// VZM (98) is declared after IZM (99), and IZM_WIRED is 100.
    /// </summary>
    public enum DeviceTypeSettings
    {
        None = 0,
        CIE = 1,
        Callpoint = 2,
        Sounder = 3,
        SounderBeacon = 4,
        DualDetector = 5,
        DualDetectorSounder = 6,
        DualDetectorSounderBeacon = 8,
        DualIOUnit = 9,
        RangeExtender = 11,
        InfoSingleIOUnit = 13,
        InfoCallpoint = 14,
        InfoSounderBeacon = 15,
        SmartDoor = 16,
        RemoteIndicator = 19,
        DualDetectorSounderBeaconRed = 20,
        ThirdPartyIO = 21,
        CallPointBlue = 22,
        IZM = 99,
        VZM = 98,
        SmokeHeatDetector = DualDetector,
        IZM_WIRED = 100
    }
    public enum FireInfoType
    {	
        Fire,
        Info,
        FireDetector,
        CIE,
        Unused,
        NoDomain
    }
    /// <summary>
    /// Implicit values run from AllNormal at 0 to InfoAlert at 57, leaving LastFault at 58, the
    /// count of the entries before it. Inserting or reordering a member shifts every later value;
    /// for example, SmokeFault is 15 now and would become 16 after one insertion above it.
    /// </summary>
    public enum TELLERAFaults {
        AllNormal,
        Uncommissioned,
        Alarm,
        Prealarm,
        Disabled,
        InTest,
        BattMissing,
        BattLow,
        BattWarning,
        BattFault,
        MainsFail,
        SignalMissing,
        SignalLow,
        SignalMedium,
        CksumError,
        SmokeFault,
        HeatFault,
        CalibrationFault,
        Input1ocFault,
        Input2ocFault,
        Input1scFault,
        Input2scFault,
        Output1ocFault,
        Output2ocFault,
        Output1scFault,
        Output2scFault,
        Input1Active,           //counts number of times input1 activates
        Input2Active,           //counts number of times input2 activates
        Output1Active,          //counts number of times output1 activates
        Output2Active,          //counts number of times output2 activates
        Fault,
        SounderFault,
        BeaconFault,
        BatteryHighRes,
        _24VoltIn1Fault,
        _24voltIn2Fault,
        Contamination,
        Tamper,
        CommsFailArc,
        CommsFailSpt,
        BackupBattMissing,
        BackupBattLow,
        Input1Disabled,
        Input2Disabled,
        Output1Disabled,
        Output2Disabled,
        NotFound,
        WrongType,
        Relay1Fault,
        Relay2Fault,
        PlungerUp,
        PlungerFault,
        SuperCapFault,
        MotorUp,
        MotorJammed,
        BatteryCavityOpen,
        MotorDrivenUp,
        InfoAlert,
        LastFault
    };
    /// <summary>
    /// The connection timeout shown beside the panel number; RANGE_UNKNOWN while none is known.
    /// </summary>
    public enum StatusRanges
    {
        RANGE_UNKNOWN
    }
    public enum ChannelSelection
    {
        Auto,
        Manual,
        ChanScan,
        InUse,
        Disabled
    }
    /// <summary>
    /// Automatic is an alias of Auto, so both are 2.
    /// </summary>
    public enum DaylightSavingModeType
    {
        Off,
        On,
        Auto,
        Automatic = Auto
    }
    /// <summary>
    /// Sunday 0 through Saturday 6 follow the same numbering as System.DayOfWeek, so a direct cast
    /// maps between the two.
    /// </summary>
    public enum DoWSetting
    {
        Sunday,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday
    }
    public enum BackupPathCountType
    {
        None,
        LowCount,
        GoodCount
    }

    public enum DualAuxOutputType
    {
        SounderType,
        GeneralType
    }
    public enum IOOutputBehaviourType
    {
        ClearOnSilenceButton,
        ClearOnResetButton
    }
    public enum ARCSettings
    {
        FireFaultReporting,
        ExtendedReporting
    }
    /// <summary>
    /// Heat is an alias of HeatOnly, so both are 0.
    /// </summary>
    public enum DetectionTypes
    {
        HeatOnly,
        SmokeOnly,
        SmokeAndHeat,
        OpticalOnly,
        Heat = HeatOnly
    }
    public enum CoincidenceType
    {
        Off,
        AnyTwoDevices,
        AnyTwoInAZone,
        DelayedEither
    }
    public enum AlertTypes
    {
        SounderOnly,
        BeaconOnly,
        SounderAndBeacon
    }
    public enum AudibleVisualType
    {
        SounderBeacon,
        SounderOnly,
        BeaconOnly
    }
    public enum AlertFaultType
    {
        AnyAlert,
        AnyFault
    }
    public enum FireFaultType
    {
        AnyFire,
        AnyFault,
        AnyCallPoint,
        AnyDetector
    }
    /// <summary>
    /// The explicit Internal = 1 gives the same value as implicit numbering would. ExternalSerial
    /// is 2 and ExternalHardWired is 3.
    /// </summary>
    public enum CommsSettings
    {
        NotUsed,
        Internal = 1,
        ExternalSerial,
        ExternalHardWired
    }
    public enum InputSensorTypes
    {
        Heat,
        Smoke
    }
    /// <summary>
    /// Yes is 0, so an unset field of this type reads as Yes, not NA.
    /// </summary>
    public enum CommsCardSettings
    {
        Yes,
        No,
        NA
    }
    public enum VADsounderVolume
    {
        HIGH,
        LOW
    }
    public enum ChanSelectMode
    {
        Auto,
        Manual
    }
    /// <summary>
    /// LastBrand follows the real brands at 3.
    /// </summary>
    public enum Brand
    {
        Generic,
        TELLERA,
        TELTAVIO,
        LastBrand
    }
    public enum CommsChannel
    {
        Internal,
        External
    }
    /// <summary>
    /// DeviceType and KalmanValue are ushorts, so each holds 0 to 65535.
    /// </summary>
    public class SignalStatusModel
    {
        public ushort DeviceType;
        public ushort KalmanValue;
        public DateTime Time;
        /// <summary>
        /// This field has no access modifier, so it is private to the class.
        /// </summary>
        string RelatedId;
    }

    public class FaultStatusModel
    {
        public List<ErrorData> FaultList;
        public List<ErrorData> DisableList;

        /// <summary>
        /// Both lists start empty rather than null. They are public fields, though, so callers can
        /// still replace them.
        /// </summary>
        public FaultStatusModel()
        {
            FaultList = new List<ErrorData>();
            DisableList = new List<ErrorData>();
        }
    }
    public class ErrorData
    {
        public ushort Uc;
        public ushort SerialNum;
        public string Value;
        public ushort Count;
        public ushort Data;

        /// <summary>
        /// Every numeric field starts at 0, and Value starts as an empty string rather than null.
        /// </summary>
        public ErrorData()
        {
            Uc = 0;
            SerialNum = 0;
            Value = "";
            Count = 0;
            Data = 0;
        }
    }

    public class VisualDiffViewModel
    {
        public ushort Uc;
        public ushort SerialNumber;
        public string Value;
        /// <summary>
        /// Stores the three arguments unchanged.
        /// </summary>
        public VisualDiffViewModel(ushort uc, ushort serialNumber, string value)
        {
            Uc = uc;
            SerialNumber = serialNumber;
            Value = value;
        }
    }
    public class ConfigDiffModel
    {
        public ushort Uc;
        public ushort UcId;
        public string Value;
        /// <summary>
        /// Stores the id argument in UcId; the values are not checked.
        /// </summary>
        public ConfigDiffModel(ushort uc, ushort id, string value)
        {
            Uc = uc;
            UcId = id;
            Value = value;
        }
    }
    public enum DiffType
    {
        Configuration,
        SignalStatus,
        FaultStatus,
        BackupPaths,
        TELLERAFullView
    }
    /// <summary>
    /// Each letter's value is its position in the alphabet, with Empty at 0, so H is 8 and Z is 26.
    /// </summary>
    public enum AlphaName
    {
        Empty,	//0
        A,
        B,
        C,
        D,
        E,
        F,
        G,
        H,	//8
        I,
        J,
        K,
        L,
        M,
        N,
        O,
        P,	//16
        Q,
        R,
        S,
        T,
        U,
        V,
        W,
        X,	//24
        Y,
        Z
    }
}
