/*
 * Declares the integer-backed setting enums for panels, zones, sounders, outputs, signal states,
 * languages and tones. Many members have explicit values. Where a member has none, C# gives it the
 * previous member's value plus one. Several names are aliases that share a value with another
 * member, so turning a number back into a name cannot tell the aliases apart.
 */
using Newtonsoft.Json;

namespace CaldaTia
{
    public enum VAD
    {
        NA = 0,
        White = 1,
        Red = 2,
        Blue = 3
    }

    public enum Voltages
    {
        V230 = 0,
        V24 = 1,
        NA = 2
    }

    public enum PanelBrandSettings
    {
        SmartCell = 0,
        Nexus = 1,
        /// <summary>
        /// MaxVal is 2, which equals the number of brand members declared before it.
        /// </summary>
        MaxVal = 2,
    }

    public enum PanelTypeSettings
    {
        SmartCellCIE = 0,
        WirelessZoneMonitor = 1,
        ValueZoneMonitor = 2,

        /// <summary>
        /// MaxVal is 3, which equals the number of panel types declared before it.
        /// </summary>
        MaxVal = 3,
    }

    public enum SignalSetting
    {
        Invalid = -2,
        Unknown = -1,
        Offline = 0,
        LowSignal = 1,
        GoodSignal = 2,
        /// <summary>
        /// NoDevice has no explicit value, so it follows GoodSignal and gets 3.
        /// </summary>
        NoDevice
    }

    public enum Mounting
    {
        Wall = 0,
        Ceiling = 1,
        NA = 2,
    }

    public enum SounderOperationType
    {
        Global = 0,
        Zonal = 1,
        TwoStage = 2,
        /// <summary>
        /// This member has no explicit value, so it follows TwoStage and gets 3. OneStage and
        /// ThisZone below reuse 0 and 1, so Enum.ToString may print either alias.
        /// </summary>
        ThisZoneAndOtherServiceZones,
        OneStage = Global,
        ThisZone = Zonal
    }

    public enum SounderDurationType
    {
        Mins30 = 0,
        Continuous = 1,
    }

    public enum OutputOffType
    {
        ResetEvent = 0,
        SilenceEvent = 1,
        /// <summary>
        /// Latching is 2 and FirstTime is 3, counting on from SilenceEvent.
        /// </summary>
        Latching,
        FirstTime
    }

    public enum ZoneEnableDisableSettings
    {
        Disabled = 0,
        Enabled = 1
    }

    public enum YesNoSetting
    {
        No = 0,
        Yes = 1
    }

    public enum LEDInfoFlashSettings
    {
        BlueFlash = 0,
        WhiteFlash = 1
    }

    public enum PanelActivationType
    {
        PanelMode = 0,
        ImmediateMode = 1,
    }

    public enum OnOffSetting
    {
        Off = 0,
        On = 1
    }

    public enum LocationTextLengths
    {
        /// <summary>
        /// These values are text lengths. Seven members share 40, so these enum values cannot be
        /// told apart once cast to int.
        /// </summary>
        CIE_FRONTSCREEN = 40,
        CIE_PANELNAME = 13,
        CIE_INPUT1 = 40,
        CIE_INPUT2 = 40,
        PHYSICAL_DEVICE = 40,
        RANGE_EXTENDER = 40,
        FIRE_ZONE = 16,
        INFO_ZONE = 16,
        CONFIG_FILENAME = 40
    };

    public enum ZoneMonitorAutoOffType
    {
        OnReset = 0,
        OnFireClear = 1
    }

    public enum ZoneMonitorAutoSoundType
    {
        FireInputOnly = 0,
        FireAndWireless = 1
    }

    public enum ZoneMonitorPanelLEDType
    {
        Off = 0,
        On = 1,
        LEDsOff = Off,
        LEDsOn = On
    }

    public enum Output_Number
    {
        Output1 = 0,
        Output2 = 1
    }

    public enum PanelDateFormatType
    {
        DDMMYY = 0,
        MMDDYY = 1,
        YYMMDD = 2
    }

    public enum ZMPulseDelayType
    {
        /// <summary>
        /// The values count up from Latched at 0, so Seconds_5 is 1, Seconds_30 is 6 and Seconds_60
        /// is 12.
        /// </summary>
        Latched = 0,
        Seconds_5,
        Seconds_10,
        Seconds_15,
        Seconds_20,
        Seconds_25,
        Seconds_30,
        Seconds_35,
        Seconds_40,
        Seconds_45,
        Seconds_50,
        Seconds_55,
        Seconds_60
    }

    public enum ZoneMonitorPanelType
    {
        Conventional = 0,
        Addressable = 1
    }

    public enum Languages
    {
        EN = 0,
        ES = 1,
        SV = 2,
        NL = 3,
        DE = 4,
        NN = 5,
        DA = 6,
        IT = 7,
        PL = 8,
        PT = 9,
        FI = 10,
        FR_BE = 11
    };

    public enum ToneSettings
    {
        /// <summary>
        /// The implicit values start at 0, so each tone's number matches its suffix; Tone32 is 32,
        /// making 33 members.
        /// </summary>
        Tone0,
        Tone1,
        Tone2,
        Tone3,
        Tone4,
        Tone5,
        Tone6,
        Tone7,
        Tone8,
        Tone9,
        Tone10,
        Tone11,
        Tone12,
        Tone13,
        Tone14,
        Tone15,
        Tone16,

        Tone17,
        Tone18,
        Tone19,
        Tone20,
        Tone21,
        Tone22,
        Tone23,
        Tone24,
        Tone25,
        Tone26,
        Tone27,
        Tone28,
        Tone29,
        Tone30,
        Tone31,
        Tone32,
    };

    public enum InternalExternalType
    {
        Int = 0,
        Ext = 1,
    }

    public enum PanelCompatibilitySettings
    {
        SmartCellStandard,
        MaxVal
    }

    public enum SoftwarePackages
    {
        /// <summary>
        /// The values skip 1 and 5, so casting either number gives a value that Enum.IsDefined
        /// reports as undefined.
        /// </summary>
        NA = 0,
        Pack3 = 2,
        CIE = 3,
        IZM = 4,
        MAX = 6
    }

    public enum SmokeSettings
    {
        Normal = 0,
        NormalAVF = 1,
    }

    public enum PinModeType
    {
        NoMode = 0,
        /// <summary>
        /// Basic and Normal are aliases, both 1. AdvNorm's 3 also equals Normal and Advanced
        /// combined by bitwise OR.
        /// </summary>
        Basic = 1,
        Normal = 1,
        Advanced = 2,
        AdvNorm = 3,
    }

    public enum VolumeType
    {
        Low = 0,
        /// <summary>
        /// High follows Low, so it is 1.
        /// </summary>
        High
    }

    public enum OutputTypeSettings
    {
        SounderType = 0,
        GeneralType = 1
    }
}
