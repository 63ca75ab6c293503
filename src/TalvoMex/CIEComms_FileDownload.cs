/*
 * Holds the code tables of the CIE message protocol as nested enums of the partial CIEComms class,
 * together with two delegate types and a progress tracker for long jobs. Each public enum declared
 * directly in CIEComms carries a DataWidth attribute between 1 and 4. CIECommand reads a packet by
 * taking MessageElement<OperatingCodes>.Width bytes as the opcode. For SET/RETURN it then reads a
 * VariableCodes field, and for SETLONG/RETURNLONG an ExtendedVariableCodes field. The Flags enums
 * pack independent options into bits, so several of their names are ORed combinations of others.
 * IProgress raises a step event on each assignment to PacketCountSoFar and raises completion
 * events from ProgressComplete.
 */
using System;

namespace TalvoMex
{
    public partial class CIEComms
    {
        /// <summary>
        /// Carries its payload as a bare object, so each handler has to cast it to the type it
        /// expects before using it.
        /// </summary>
        public delegate void EventDelegate(object ReturnedData);

        /// <summary>
        /// Reports the end of a firmware download with the stream it ran on, so one listener
        /// attached to several streams can tell which finished, plus a ResultTypeCodes outcome such
        /// as OK or CRC_Failed.
        /// </summary>
        public delegate void FirmwareDownloadResultDelegate(ICommsStream CommsStream, ResultTypeCodes Result);

        /// <summary>
        /// No member has an explicit value, so each stage equals its position, from
        /// DOWNLOAD_SOFTWAREPACKAGE = 0 to DOWNLOAD_COMPLETE last. Inserting or moving a stage
        /// therefore renumbers every stage after it.
        /// </summary>
        private enum DownloadStages { DOWNLOAD_SOFTWAREPACKAGE, DOWNLOAD_CONFIGNAME, DOWNLOAD_RADIOIDENT, DOWNLOAD_RADIOCHANNELS, DOWNLOAD_ADDDEVICES, DOWNLOAD_DEVICEDISABLES, DOWNLOAD_LOCATIONTEXT, DOWNLOAD_IOBEHAVIOUR, DOWNLOAD_ENERGYSAVINGMODE, DOWNLOAD_FAULTLATCHING, DOWNLOAD_SILENCEBEFORERESET, DOWNLOAD_USERBUZZER, DOWNLOAD_POLLINGLED, DOWNLOAD_GLOBALCOINCIDENCE, DOWNLOAD_EVENTDISPLAYTEXT, DOWNLOAD_MAINTENANCEDATE, DOWNLOAD_MAINTENANCEMESSAGE, DOWNLOAD_TONETYPES, DOWNLOAD_FUNCTIONBUTTONS, DOWNLOAD_DELAYEDOUTPUTS, DOWNLOAD_INPUTTYPES, DOWNLOAD_DAYLIGHTSAVINGS, DOWNLOAD_DATEFORMAT, DOWNLOAD_TIMEDATE, DOWNLOAD_SENSORTYPE, DOWNLOAD_SMOKESETTING, DOWNLOAD_HEATSETTING, DOWNLOAD_ALERTTYPE, DOWNLOAD_FIRETONEVOLUME, DOWNLOAD_INDIVIDUALDELAYS, DOWNLOAD_STANDALONEMODE, DOWNLOAD_SILENCEDELAY, DOWNLOAD_RESOUNDMODE, DOWNLOAD_CALLPOINTOVERRIDE, DOWNLOAD_ZONEOPERATIONMODE, DOWNLOAD_ZONEALLOCATION, DOWNLOAD_GROUPALLOCATION, DOWNLOAD_ACCOUNTDATA, DOWNLOAD_PINCODEMODE, DOWNLOAD_RIMTRIGGERSADDR, DOWNLOAD_RIMTRIGGERSZONE, DOWNLOAD_RIMTRIGGERCONTROL, DOWNLOAD_SMARTDOOR, DOWNLOAD_TIMERSETTINGS, DOWNLOAD_SKUSETTINGS, DOWNLOAD_COMMSSETTINGS, DOWNLOAD_HWCOMMSSETTINGS, DOWNLOAD_ARCOPTIONS, DOWNLOAD_INPUTLATCHING, DOWNLOAD_USERDETAILS, DOWNLOAD_USERLEVEL, DOWNLOAD_USERCOUNT, DOWNLOAD_MAXUSERS, DOWNLOAD_USERFUNC, DOWNLOAD_WZMPANELMODE, DOWNLOAD_WZMPANELLEDS, DOWNLOAD_WZMAUTOSOUND, DOWNLOAD_WZMAUTOOFF, DOWNLOAD_WZMPULSEDOUTPUT, DOWNLOAD_END1, DOWNLOAD_END2, DOWNLOAD_COMPLETE };

        /// <summary>
        /// Values are explicit and run from 0 to 86 without a gap, so integer steps and comparisons
        /// between stages follow this list. StageNone, StageSuccess and StageFailed sit after every
        /// working stage. Inserting a stage mid-list means renumbering the ones after it if the run
        /// is to stay unbroken.
        /// </summary>
        private enum Stages
        {
            Stage0 = 0,
            Stage0p1 = 1,
            Stage1 = 2,
            Stage1p5 = 3,
            Stage2 = 4,
            Stage3 = 5,
            Stage4 = 6,
            Stage5 = 7,
            Stage6 = 8,
            Stage7 = 9,
            Stage7p1 = 10,
            Stage7p2 = 11,
            Stage7p3 = 12,
            Stage8 = 13,
            Stage8p1 = 14,
            Stage8p2 = 15,
            Stage8p3 = 16,
            Stage9 = 17,
            Stage10 = 18,
            StageInputs1 = 19,
            StageInputs2 = 20,
            StageInputs3 = 21,
            StageInputs4 = 22,
            StageInputs5 = 23,
            StageOutputs1 = 24,
            StageOutputs2 = 25,
            StageOutputs3 = 26,
            StageOutputs4 = 27,
            StageCIEDetail1 = 28,
            StageCIEDetail2 = 29,
            StageCIEDetail3 = 30,
            StageCIEDetail4 = 31,
            StageCIEDetail5 = 32,
            StageCIEDetail6 = 33,
            StageCIEDetail7 = 34,
            StageCIEDetail8 = 35,
            StageCIEDetail9 = 36,
            StageCIEDetail10 = 37,
            StageCIEDetail11 = 38,
            StageCIEDetail12 = 39,
            StageCIEDetail13 = 40,
            StageCIEDetail14 = 41,
            StageCIEDetail15 = 42,
            StageCIEDetail16 = 43,
            StageCIEDetail17 = 44,
            StageCIEDetail18 = 45,
            StageCIEDetail19 = 46,
            StageCIEDetail20 = 47,
            StageA16 = 48,
            StageA17 = 49,
            StageA18 = 50,
            StageA19 = 51,
            StageA20 = 52,
            StageAccount1 = 53,
            StageAccount2 = 54,
            StageAccount3 = 55,
            StageAccount4 = 56,
            StageAccount5 = 57,
            StageAccount6 = 58,
            StageAccount7 = 59,
            StageAccount8 = 60,
            StageAccount9 = 61,
            StageAccount10 = 62,
            StageAccount11 = 63,
            StageAccount12 = 64,
            StageAccount13 = 65,
            StageAccount14 = 66,
            StageAccount15 = 67,
            StageAccount16 = 68,
            StageAccount17 = 69,
            StageAccount18 = 70,
            StageAccount19 = 71,
            StageAccount20 = 72,
            StageAccount21 = 73,
            StageAccount22 = 74,
            StageAccount23 = 75,
            StageAccount24 = 76,
            StageUserPinStart = 77,
            StageUserLevel = 78,
            StageUserName = 79,
            StageUserFunc = 80,
            StageUserMax = 81,
            StageUserCount = 82,
            StageUserPin = 83,
            StageNone = 84,
            StageSuccess = 85,
            StageFailed = 86,
        }

        [DataWidth(1u)]
        public enum EnableDisable
        {
            Disabled = 0,
            Enabled = 1,
        }

        /// <summary>
        /// Keeps 0 and 1 equal to EnableDisable's Disabled and Enabled and adds Partial, Timed and
        /// Zonal after them. A byte written through EnableDisable therefore reads back with the
        /// same meaning here.
        /// </summary>
        [DataWidth(1u)]
        public enum EnableDisableCodes
        {
            Disabled = 0,
            Enabled = 1,
            Partial = 2,
            Timed = 3,
            Zonal = 4,
        }

        /// <summary>
        /// Runs contiguously from 0 to 23. CRC_failed is 0, which is also the enum's default value,
        /// so an ErrorCodes variable that was never assigned compares equal to a CRC failure.
        /// </summary>
        [DataWidth(2u)]
        public enum ErrorCodes
        {
            CRC_failed = 0,
            Connection_already_open = 1,
            Invalid_device_type = 2,
            Invalid_address = 3,
            Invalid_element_type = 4,
            Invalid_operation = 5,
            CIE_busy = 6,
            Zone_not_available = 7,
            Ident_already_in_use = 8,
            Invalid_signal_path = 9,
            Incorrect_number_of_parameters = 10,
            Command_parameters_out_of_range = 11,
            Mode_already_active = 12,
            Mode_not_active = 13,
            Mode_not_allowed = 14,
            Invalid_date_or_time = 15,
            Communications_hardware_not_available = 16,
            Invalid_user = 17,
            Invalid_pin_code = 18,
            Pin_code_in_use = 19,
            User_name_in_use = 20,
            No_spare_users = 21,
            Software_unlock_code_invalid = 22,
            Language_not_valid = 23,
        }

        [DataWidth(1u)]
        public enum EventDisplayTextType
        {
            ZoneText = 0,
            DeviceText = 1,
        }

        [DataWidth(1u)]
        public enum EventLogTypeCodes
        {
            All_Events = 0,
            Alarm_Events = 1,
            Fault_Events = 2,
            Disablements = 3,
            Tests = 4,
            Fire_Events = 5,
            Information_Events = 6,
            CIE_Events = 7,
        }

        [DataWidth(1u)]
        public enum EventTypeCodes
        {
            Start = 0,
            DoNext = 1,
            Retry = 2,
            Abort = 3,
            Busy = 4,
            Cancel = 5,
        }

        /// <summary>
        /// This is the only field here with a DataWidth of 3. Codes start at 100, above the highest
        /// VariableCodes value of 99, so the two tables never share a number. No member has the
        /// value 122, so casting 122 gives an unnamed value.
        /// </summary>
        [DataWidth(3u)]
        public enum ExtendedVariableCodes
        {
            NONE = 0,
            EXTENDED_VARIABLES_PRESENT = 100,
            NUMBER_OF_CONFIGURATIONS = 101,
            ACTIVE_CONFIGURATION = 102,
            SELECTED_CONFIGURATION = 103,
            CONFIG_ACTIVATION_PROGRESS = 104,
            CONFIG_LOGON_PROGRESS = 105,
            DEVICE_SKU = 106,
            EXTENDED_DEVICEDISABLEMENT = 107,
            COMPOUND_COMMAND_PACKETS = 108,
            PACKED_CONFIGURATION = 109,
            WZM_PANEL_MODE = 110,
            WZM_PANEL_LEDS = 111,
            WZM_AUTO_SOUND = 112,
            WZM_AUTO_OFF = 113,
            WZM_PULSED_OUTPUT = 114,
            EXTENDEDDELAYEDOUTPUTS = 115,
            EXTENDED_IOBEHAVIOUR = 116,
            PIN_ENTRY_MODES = 117,
            RIM_TRIGGER_LIST = 118,
            SMARTDOOR_MODES = 119,
            EXTENDED_ALERTTYPE = 120,
            TIMER_CONTROL = 121,
            HWCOMMSMODULESETTINGS = 123,
            INPUT_BEHAVIOUR_SETTINGS = 124,
            ARC_OPTIONAL_SETTINGS = 125,
            DEVICE_VERSION = 126,
        }

        [DataWidth(1u)]
        public enum FaultGroupCodes
        {
            General_Faults = 0,
            Sounder_Faults = 1,
            Device_Missing_Faults = 2,
            Power_Supply_Faults = 3,
        }

        [DataWidth(2u)]
        public enum FunctionButtonFixedFunctionCodes
        {
            Dual_Language_Switch = 0,
            Lamp_Test = 1,
            Timer_Acknowledge = 2,
            Door_Release = 3,
        }

        [DataWidth(1u)]
        public enum FunctionButtonTypeCodes
        {
            Fixed_Function = 0,
            Cause_And_Effect = 1,
        }

        [DataWidth(1u)]
        public enum GroupDelayCodes
        {
            NotDelayed = 0,
            Delayed = 1,
        }

        [DataWidth(1u)]
        public enum HeatSettingCodes
        {
            A1_58C_rate_of_rise = 0,
            A2_58C_fixed_temperature = 1,
            B1_72C_rate_of_rise = 2,
            B2_72C_fixed_temperature = 3,
            Off = 4,
        }

        [DataWidth(1u)]
        public enum HwCommsSettingFaultFaultInputEol
        {
            NoEOL = 0,
            OpenCircuitEOL = 1,
            OpenShortCircuitEOL = 2,
        }

        [DataWidth(1u)]
        public enum HwCommsSettingInputEol
        {
            NoEOL = 0,
            OpenCircuitEOL = 1,
            OpenShortCircuitEOL = 2,
        }

        [DataWidth(1u)]
        public enum HwCommsSettingInputNumber
        {
            NotConnected = 0,
            HWInput1 = 1,
            HWInput2 = 2,
        }

        [DataWidth(1u)]
        public enum HwCommsSettingInvert
        {
            OnClose = 0,
            OnOpen = 1,
        }

        [DataWidth(1u)]
        public enum HwCommsSettingOutputConnected
        {
            NotConnected = 0,
            Connected = 1,
        }

        [DataWidth(1u)]
        public enum HwCommsSettingPresent
        {
            NotPresent = 0,
            Present = 1,
        }

        /// <summary>
        /// Bit 0 picks Reset over Silence, bit 1 picks FailSafe over NotFailSafe, and bits 2–3 pick
        /// the input kind (0 Fire, 4 Fault, 8 MCP, 12 Detector). DataRange(0, 15) covers all four
        /// bits. Combined names are sums, e.g. MCP_FS_Reset = 8 + 2 + 1 = 11.
        /// </summary>
        [Flags]
        [DataWidth(1u)]
        [DataRange(0, 15)]
        public enum IOSetting
        {
            /// <summary>
            /// Silence, NotFailSafe and Fire all equal 0, so a zero setting means all three at
            /// once. Converting a value back to a name cannot tell these aliases apart.
            /// </summary>
            Silence = 0,
            Reset = 1,
            NotFailSafe = 0,
            FailSafe = 2,
            Fire = 0,
            Fault = 4,
            MCP = 8,
            /// <summary>
            /// Detector is 8 | 4, so HasFlag(Fault) and HasFlag(MCP) are both true for a Detector
            /// setting. Telling the input kinds apart needs the masked value (setting &amp;
            /// Detector) compared with ==.
            /// </summary>
            Detector = 12,
            FS_Reset = 3,
            Fault_Reset = 5,
            Fault_FS = 6,
            Fault_FS_Reset = 7,
            MCP_Reset = 9,
            MCP_FS = 10,
            MCP_FS_Reset = 11,
            Det_Reset = 13,
            Det_FS = 14,
            Det_FS_Reset = 15,
        }

        /// <summary>
        /// Bit 0 selects non-latching and bit 1 limits the behaviour to sounders, so
        /// NonLatchingSounders = 1 | 2 = 3. LatchingAll is the zero value, with neither bit set.
        /// </summary>
        [Flags]
        [DataWidth(2u)]
        [DataRange(0, 255)]
        public enum InputBehaviour
        {
            LatchingAll = 0,
            NonLatchingAll = 1,
            LatchingSounders = 2,
            NonLatchingSounders = 3,
        }

        [DataWidth(2u)]
        public enum InputTypeCodes
        {
            Unused = 0,
            Fire_Input = 1,
            Information_Input = 2,
            System_Input = 3,
            Door_Release = 4,
            CommFireFaultInput = 5,
            CommFaultFaultInput = 6,
            CommCombinedFaultInput = 7,
            CommACKInput = 8,
            Sounders_Only = 9,
        }

        /// <summary>
        /// Zone is 4 and no member has the value 3, so a received 3 casts to an unnamed value.
        /// </summary>
        [DataWidth(1u)]
        public enum LocationTextElementTypes
        {
            CIE = 0,
            Device = 1,
            RangeExtender = 2,
            Zone = 4,
        }

        /// <summary>
        /// The values are sizes rather than a sequence, and several names share one value:
        /// CIE_FRONTSCREEN, CIE_INPUT1, CIE_INPUT2, PHYSICAL_DEVICE, RANGE_EXTENDER and
        /// CONFIG_FILENAME are all 40, FIRE_ZONE and INFO_ZONE are 16, and CIE_PANELNAME is 13.
        /// Converting a value back to a name therefore cannot say which field it came from.
        /// </summary>
        [DataWidth(1u)]
        public enum LocationTextLengths
        {
            CIE_FRONTSCREEN = 40,
            CIE_PANELNAME = 13,
            CIE_INPUT1 = 40,
            CIE_INPUT2 = 40,
            PHYSICAL_DEVICE = 40,
            RANGE_EXTENDER = 40,
            FIRE_ZONE = 16,
            INFO_ZONE = 16,
            CONFIG_FILENAME = 40,
        }

        /// <summary>
        /// CIECommand keeps TheOpCode only for RETURN, SET, RETURNLONG and SETLONG, and reads a
        /// variable code only after those four. For ACK or any other opcode, TheOpCode, TheVarCode
        /// and TheExtVarCode all stay at their defaults, so TheOpCode reads as ERROR. Values 46 to
        /// 49 have no member.
        /// </summary>
        [DataWidth(2u)]
        public enum OperatingCodes
        {
            ERROR = 0,
            ACK = 1,
            GET = 2,
            SET = 3,
            RETURN = 4,
            DELETE = 5,
            ENDOFDATA = 6,
            OPENCOMMSREAD = 7,
            CLOSECOMMS = 8,
            ADDDEVICE = 9,
            DELETEDEVICE = 10,
            INDIVIDUAL = 11,
            ALL = 12,
            CLEARCONFIGURATION = 13,
            FIRMWARE = 14,
            LAMPTEST = 15,
            COMMISSIONSYSTEM = 16,
            MANUALLOGON = 17,
            AUTOMATICLOGON = 18,
            LOGONREQUEST = 19,
            DEVICESIGNALREPORT = 20,
            EXTENDERSIGNALREPORT = 21,
            SIGNALQUALITYMODE = 22,
            DEVICEIDENTIFICATIONMODE = 23,
            LIVESTATUS = 24,
            LIVESIGNALS = 25,
            CHANNELSSCAN = 26,
            DIAGNOSTICS = 27,
            USBLOGGING = 28,
            EVENTLOG = 29,
            PING = 30,
            REMOTEVIEWER = 31,
            CONFIGUREALERT = 32,
            CONFIGUREREPORT = 33,
            EVENT = 34,
            IPCREQUEST = 35,
            BUTTONPRESS = 36,
            GET_LCDDISPLAY = 37,
            LCD_LINE1_TEXT = 38,
            LCD_LINE2_TEXT = 39,
            LCD_LINE3_TEXT = 40,
            LCD_LINE4_TEXT = 41,
            SIGNALLING_STATUS = 42,
            GETLONG = 43,
            SETLONG = 44,
            RETURNLONG = 45,
            OPENCOMMSWRITE = 50,
            STARTOFCONFIGURATION = 51,
            BACKUPPATHSTEST = 52,
            GETBACKUPPATHS = 53,
            ABORT = 54,
            LOGINREQUEST = 55,
            TARGET_FIRMWARE_VERSION = 56,
            CONFIG_CRC = 57,
            CONFIGURATION_FILENAME = 58,
            NULL_JOB = 99,
            // Names the older callers use for the same codes.
            DATA = RETURN,
            END = ENDOFDATA,
            /// <summary>
            /// NAK and INVALID share ERROR's value of 0, which is also the enum's default. An
            /// unassigned opcode, a parsed ERROR packet and a NAK therefore all compare equal.
            /// </summary>
            NAK = ERROR,
            INVALID = ERROR,
            BACKUPPATHSRCV = GETBACKUPPATHS,
        }

        [DataWidth(1u)]
        public enum OutputDelayCodes
        {
            NotDelayed = 0,
            Delayed = 1,
        }

        [DataWidth(1u)]
        public enum OutputTypeCodes
        {
            SounderType = 0,
            GeneralType = 1,
            Sounder = SounderType,
        }

        /// <summary>
        /// Bit 0 is normal mode and bit 1 is advanced mode, so AdvNormMode = 1 | 2 = 3 means both.
        /// The two long descriptive names are aliases of NormalMode and AdvancedMode, not extra
        /// bits.
        /// </summary>
        [Flags]
        [DataWidth(4u)]
        [DataRange(0, 65535)]
        public enum PINEntryModes
        {
            NoMode = 0,
            NormalMode = 1,
            AdvancedMode = 2,
            AdvNormMode = 3,
            Only_one_basic_mode_user_pin_required = NormalMode,
            Multiple_user_pin_codes_required = AdvancedMode,
        }

        [DataWidth(2u)]
        public enum PanelBrand
        {
            SmartCell = 0,
            Nexus = 1,
        }

        [DataWidth(2u)]
        public enum PanelCompatibility
        {
            SmartCellStandard = 0,
        }

        [DataWidth(2u)]
        public enum PanelType
        {
            SmartCellCIE = 0,
            WirelessZoneMonitor = 1,
            ValueZoneMonitor = 2,
        }

        /// <summary>
        /// Two name sets overlap on 0–3: Input1/FireInput = 0, Input2/FaultInput = 1,
        /// Output1/HW_Input1 = 2 and Output2/HW_Input2 = 3. The numeric value alone does not say
        /// which reading was meant; Device stands apart at 9.
        /// </summary>
        [DataWidth(1u)]
        public enum PointSetting
        {
            Input1 = 0,
            Input2 = 1,
            Output1 = 2,
            Output2 = 3,
            FireInput = 0,
            FaultInput = 1,
            HW_Input1 = 2,
            HW_Input2 = 3,
            Device = 9,
        }

        [DataWidth(2u)]
        public enum ReportTypeCodes
        {
            Walk_test_report = 0,
            Software_versions = 1,
            Alarm_events = 2,
            Fault_events = 3,
            Access_events = 4,
            Battery_life_expectancy = 5,
            Signal_quality = 6,
            Disablements = 7,
        }

        /// <summary>
        /// OK is 0, the enum's default, so a result variable that was never assigned compares equal
        /// to OK.
        /// </summary>
        [DataWidth(1u)]
        public enum ResultTypeCodes
        {
            OK = 0,
            CRC_Failed = 1,
            Failed = 2,
            Abort = 3,
            Retry = 4,
            Restart = 5,
            Cancelled = 6,
        }

        [DataWidth(2u)]
        public enum RuleStateCodes
        {
            ALARM = 0,
            PREALARM = 1,
            TRUE = 2,
            FALSE = 3,
            SHORT = 4,
            OPEN = 5,
            RESET = 6,
            HUSH = 7,
            TIMERSTART = 8,
            TIMERSTOP = 9,
            TIMERRESTART = 10,
            TIMERSET = 11,
            MONDAY = 12,
            TUESDAY = 13,
            WEDNESDAY = 14,
            THURSDAY = 15,
            FRIDAY = 16,
            SATURDAY = 17,
            SUNDAY = 18,
            EVERYDAY = 19,
        }

        [DataWidth(1u)]
        public enum RuleTypeCodes
        {
            CUSTOMRULE = 0,
            GLOBALALLOUTRULE = 1,
            ZONALRULE = 2,
            GLOBALTIMEDRULE = 3,
            ZONALTIMEDRULE = 4,
            GLOBALCOINCIDENCERULE = 5,
            ZONALCOINCIDENCERULE = 6,
        }

        [DataWidth(1u)]
        public enum SensorTypeCodes
        {
            Heat_Smoke = 0,
            Heat_Only = 1,
            Smoke_Only = 2,
        }

        /// <summary>
        /// AUTOMATIC = 99 sits apart from CIE and the extender numbers 0–4, so a range check over
        /// 0–4 excludes it.
        /// </summary>
        [DataWidth(2u)]
        public enum SignalPathCodes
        {
            CIE = 0,
            EXTENDER1 = 1,
            EXTENDER2 = 2,
            EXTENDER3 = 3,
            EXTENDER4 = 4,
            AUTOMATIC = 99,
        }

        /// <summary>
        /// Bit 0 turns on the daily timed release and bit 1 the plunger release monitor, so 3 means
        /// both are on. DailyTimedReleaseOff and DisableReleaseMonitor are both 0, and
        /// PlungerReleaseMonitor is an alias of PlungerReleaseMonitorOn.
        /// </summary>
        [Flags]
        [DataWidth(4u)]
        [DataRange(0, 65535)]
        public enum SmartDoorModes
        {
            DailyTimedReleaseOff = 0,
            DailyTimedReleaseOn = 1,
            PlungerReleaseMonitorOn = 2,
            PlungerReleaseMonitor = PlungerReleaseMonitorOn,
            DisableReleaseMonitor = 0,
        }

        [DataWidth(1u)]
        public enum SmokeSettingCodes
        {
            High = 0,
            Medium = 1,
            Low = 2,
            High_AVF = 3,
            Medium_AVF = 4,
            Low_AVF = 5,
            Off = 6,
        }

        [DataWidth(1u)]
        public enum SoftwareVersionElementCodes
        {
            CIE = 0,
            Device = 1,
            Range_Extender = 2,
        }

        [DataWidth(1u)]
        public enum StateSetting
        {
            Offline = 0,
            LowSignal = 1,
            GoodSignal = 2,
        }

        /// <summary>
        /// Invalid = 99 leaves a gap after Inactive, so any value from 2 to 98 casts to an unnamed
        /// member.
        /// </summary>
        [DataWidth(2u)]
        public enum SystemPartitionCodes
        {
            Active = 0,
            Inactive = 1,
            Invalid = 99,
        }

        /// <summary>
        /// Both = On | Global = 3, so HasFlag(On) is true for Both as well as for On.
        /// </summary>
        [Flags]
        [DataWidth(2u)]
        public enum TimerFunctions
        {
            Off = 0,
            On = 1,
            Global = 2,
            Both = 3,
        }

        [DataWidth(2u)]
        public enum TimerNumber
        {
            SmartDoor_Release = 0,
        }

        /// <summary>
        /// Members start at 1, so a default-initialised field holds 0, which matches no tone.
        /// </summary>
        [DataWidth(1u)]
        public enum ToneSelectionCodes
        {
            TONEA = 1,
            TONEB = 2,
            TONEC = 3,
        }

        /// <summary>
        /// As with ToneSelectionCodes, no member is 0, so the default value has no name.
        /// </summary>
        [DataWidth(1u)]
        public enum ToneVolumeCodes
        {
            Low_Volume = 1,
            High_Volume = 2,
        }

        [DataWidth(1u)]
        public enum UserTypeCodes
        {
            USER = 0,
            SERVICE = 1,
            FACTORY = 2,
        }

        /// <summary>
        /// Runs contiguously from 0 to 99. CIECommand reads this field after a SET or RETURN
        /// opcode. Reserved1, Reserved2 and reserved fill 73, 74 and 94, so every number in the
        /// range has a name.
        /// </summary>
        [DataWidth(2u)]
        public enum VariableCodes
        {
            NONE = 0,
            CONFIGSIZE = 1,
            CIENUMBER = 2,
            RADIOCHANNELS = 3,
            TONETYPES = 4,
            FIRETONEVOLUME = 5,
            SENSORTYPE = 6,
            HEATSETTING = 7,
            SMOKESETTING = 8,
            LOCATIONTEXT = 9,
            ALERTTYPE = 10,
            STANDALONEMODE = 11,
            IOBEHAVIOUR = 12,
            EVENTBUZZER = 13,
            USERBUZZER = 14,
            FAULTLATCHING = 15,
            MAINTENANCEDATE = 16,
            FUNCTIONBUTTONS = 17,
            DELAYEDOUTPUTS = 18,
            COMMSMODULESETTINGS = 19,
            RESOUNDMODE = 20,
            RADIOIDENT = 21,
            DEFAULTZONE = 22,
            SYSTEMCONFIGURATION = 23,
            RULE = 24,
            ALLRULES = 25,
            USERNAME = 26,
            PINCODE = 27,
            USERFUNCTIONALITY = 28,
            LANGUAGEPACKS = 29,
            SOFTWAREVERSION = 30,
            SOFTWAREPACKAGE = 31,
            EVENTLOG = 32,
            SYSTEMSTATUS = 33,
            DEVICESTATUS = 34,
            EXTENDERSTATUS = 35,
            CIESTATUS = 36,
            ZONALSTATUS = 37,
            CIEDISABLEMENT = 38,
            ZONEDISABLEMENT = 39,
            DEVICEDISABLEMENT = 40,
            SOUNDERIODISABLEMENT = 41,
            COMMSDISABLEMENT = 42,
            SYSTEMIOTEST = 43,
            SYSTEMWALKTEST = 44,
            ZONEALARMTEST = 45,
            CURRENTLANGUAGES = 46,
            TIMEDATE = 47,
            DATEFORMAT = 48,
            DAYLIGHTSAVINGS = 49,
            LCDDISPLAY = 50,
            PANELINFORMATION = 51,
            COUNTUSERS = 52,
            PANELLEVEL = 53,
            CONFIGUSERNUMBER = 54,
            CONFIGUSER = 55,
            USERTODEFAULT = 56,
            MAXUSERS = 57,
            INPUTTYPE = 58,
            INTERNALCOMMUNICATOR = 59,
            EXTERNALCOMMUNICATOR = 60,
            LOGSIZE = 61,
            DEVICETYPE = 62,
            GLOBALRULETYPE = 63,
            ZONALRULE = 64,
            ZONESQUANTITY = 65,
            PCBIDENT = 66,
            POLLINGLED = 67,
            SILENCEBEFORERESET = 68,
            SILENCEDELAY = 69,
            MAINTENANCEMESSAGE = 70,
            AUXFAULTTYPE = 71,
            ENERGYSAVINGMODE = 72,
            Reserved1 = 73,
            Reserved2 = 74,
            ZONEALLOCATION = 75,
            ZONEOPERATIONMODE = 76,
            ZONECOINCIDENCE = 77,
            GROUPDELAY = 78,
            STATUSLAMPS = 79,
            INDIVIDUALDELAYS = 80,
            GROUPALLOCATION = 81,
            OUTPUTTYPE = 82,
            GLOBALCOINCIDENCE = 83,
            CALLPOINTOVERRIDE = 84,
            POINTDISABLEMENT = 85,
            ACCOUNTDATA = 86,
            DEVICEONLINE = 87,
            DEVICEDAILYMAX = 88,
            LEDDATA = 89,
            REQUEST_DOWNLOAD = 90,
            DOWNLOAD_FIRMWARE = 91,
            DOWNLOAD_LANGUAGEPACK = 92,
            DOWNLOAD_ABORT = 93,
            reserved = 94,
            VALIDATE_FIRMWARE = 95,
            VALIDATE_LANGUAGEPACK = 96,
            REBOOT_TARGET_CIE = 97,
            USERLEVEL = 98,
            EVENTDISPLAYTEXT = 99,
        }

        [DataWidth(1u)]
        public enum WZMPanelMode
        {
            Conventional = 0,
            Addressable = 1,
        }

        /// <summary>
        /// Each code n above 0 has a name ending in 5 × n, e.g. PulseTime_30 = 6 and PulseTime_60 =
        /// 12. Latched takes 0.
        /// </summary>
        [DataWidth(2u)]
        public enum WZMPulseTime
        {
            Latched = 0,
            PulseTime_5 = 1,
            PulseTime_10 = 2,
            PulseTime_15 = 3,
            PulseTime_20 = 4,
            PulseTime_25 = 5,
            PulseTime_30 = 6,
            PulseTime_35 = 7,
            PulseTime_40 = 8,
            PulseTime_45 = 9,
            PulseTime_50 = 10,
            PulseTime_55 = 11,
            PulseTime_60 = 12,
        }

        [DataWidth(1u)]
        public enum ZoneCoincidenceCodes
        {
            Off = 0,
            AnyTwo = 1,
            TwoDevices = 2,
        }

        [DataWidth(1u)]
        public enum ZoneSounderModeCodes
        {
            Global = 0,
            Zonal = 1,
            TwoStage = 2,
        }

        [DataWidth(1u)]
        public enum ZoneTestCallpointCodes
        {
            NotInclude = 0,
            Include = 1,
        }

        [DataWidth(1u)]
        public enum ZoneTestCodes
        {
            Normal = 0,
            InTest = 1,
        }

        [DataWidth(1u)]
        public enum ZoneTestSounderCodes
        {
            NotSound = 0,
            WillSound = 1,
        }

        /// <summary>
        /// The state of one long job (download, upload, status reads) as the progress bars see
        /// it. Setting PacketCountSoFar raises ProgressStepEvent; ProgressComplete ends the job,
        /// marks how it ended and raises the completion events.
        /// </summary>
        public class IProgress
        {
            /// <summary>
            /// Nothing inside IProgress reads ProgressType; it only records which layout was
            /// chosen.
            /// </summary>
            public enum ProgressDialogType { Progress_Single, Progress_Dual, Progress_Triple }

            public delegate void ProgressCompleteCallback();
            public delegate void ProgressCompletedEventDelegate(string Status, CompletionType HowEnded);
            /// <summary>
            /// PacketCountSoFar always passes 0 as StartCount. A listener therefore gets
            /// CurrentCount out of ExpectedCount, e.g. (0, 40, 10, ...) when a quarter of 40
            /// packets has arrived.
            /// </summary>
            public delegate void ProgressStepEventDelegate(int StartCount, int ExpectedCount, int CurrentCount, string Status, CompletionType HowEnded);

            /// <summary>
            /// ProgressComplete raises this last, after ProgressCompletedEvent, for listeners that
            /// need neither the status text nor the outcome.
            /// </summary>
            public event ProgressCompleteCallback ProgressCompletedCallback;
            public event ProgressCompletedEventDelegate ProgressCompletedEvent;
            public event ProgressStepEventDelegate ProgressStepEvent;

            public ProgressDialogType ProgressType;
            public VariableCodes CurrentJob;
            /// <summary>
            /// Every step event passes this as its Status argument, so text assigned before
            /// PacketCountSoFar appears with that step.
            /// </summary>
            public string ProgressStatus = "";
            /// <summary>
            /// Each PacketCountSoFar assignment reads this value, so it has to be set before the
            /// first count to give listeners a true total. Nothing here checks it against the
            /// count, so CurrentCount can exceed it.
            /// </summary>
            public int ExpectedPacketCount;
            /// <summary>
            /// Starts true on construction and only ProgressComplete clears it. No member sets it
            /// back, so an instance that has finished stays false even if reused.
            /// </summary>
            public bool InProgress = true;
            /// <summary>
            /// ProgressComplete sets these four outcome flags and nothing clears them. An instance
            /// completed more than once can therefore show several of them true at the same time.
            /// </summary>
            public bool IsAborted;
            public bool IsCompleted;
            public bool IsStopped;
            public bool IsTimeout;

            int _PacketCountSoFar;
            public int PacketCountSoFar
            {
                get { return _PacketCountSoFar; }
                // Every assignment raises a step event, even when the value is unchanged, passing
                // StartCount 0 and CompletionType.InProgress. Handlers run synchronously before
                // the setter returns.
                set
                {
                    // The value is stored before the event is raised, so a handler that reads
                    // PacketCountSoFar sees the new count.
                    _PacketCountSoFar = value;
                    ProgressStepEvent?.Invoke(0, ExpectedPacketCount, value, ProgressStatus, CompletionType.InProgress);
                }
            }

            /// <summary>
            /// Clears InProgress, sets the flag matching HowEnded, then raises
            /// ProgressCompletedEvent and ProgressCompletedCallback in that order. Calling it a
            /// second time raises both again.
            /// </summary>
            public void ProgressComplete(string Status, CompletionType HowEnded)
            {
                InProgress = false;
                // Success and Completed both set IsCompleted. Any other CompletionType, including
                // InProgress, sets no flag but still reaches the events below.
                switch (HowEnded)
                {
                    case CompletionType.Success:
                    case CompletionType.Completed:
                        IsCompleted = true;
                        break;
                    case CompletionType.Stopped:
                        IsStopped = true;
                        break;
                    case CompletionType.Timeout:
                        IsTimeout = true;
                        break;
                    case CompletionType.Aborted:
                        IsAborted = true;
                        break;
                }
                // The null-conditional calls skip events that have no subscribers. An exception
                // thrown by a ProgressCompletedEvent handler propagates out and stops
                // ProgressCompletedCallback from running.
                ProgressCompletedEvent?.Invoke(Status, HowEnded);
                ProgressCompletedCallback?.Invoke();
            }
        }
    }
}
