using QuadeTo;
using QuadeTo.UIComponents.WPF;
using TalvoMex;
using TalvoMex.Commands;
using BrabeTra;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Threading;
using System.Windows.Controls;
using Properties = QuadeTo.Properties;

namespace CaldaTia
{
    /// <summary>
    /// This is the CaldaTia.CIE class that represents a CIE device within the TELLERA
    /// Control panel structure. All of the setting and operation for the physical,
    /// PC communications, XML settings and so on are all contained within this
    /// class.
    /// </summary>
    [TELLERADevice("Device_Panel_Name", "Device_Panel_Location", 4, 2, 2)]
    public class CIE : TELLERABasicDevice
    {
        #region Class Properties and Variables

        #region Main CIE Properties
        /// <summary>
        /// Contains the communications setting to/from the CIE from the PC
        /// for updating settings, configurations and also for returning status
        /// information and so on.
        /// 
        /// The variable will always be set up but the content is referenced
        /// and the only accessor for this is in the PopupCIECommsWindow_XXX type
        /// windows.
        /// </summary>
        private CommunicationsSettings _CommsSettings;
        /// <summary>
        /// This is the number of the CIE within the system configuration
        /// </summary>
        public uint _Number;
        #endregion

        #region Private Variables and Structures
        /// <summary>
        /// Physical address of the CIE, not used at the moment
        /// </summary>
        public const byte FixedAddress = 1;
        private Configuration TheConfig;

        private VersionValues _PanelVersionNumbers = null;

        /// <summary>
        /// This is all seven DaysOfWeek bits set: 1 + 2 + 4 + 8 + 16 + 32 + 64 = 127.
        /// </summary>
        public const ushort ALL_DAYS_ON = 127;

        public bool CoincidenceWarning = false;
        /// <summary>
        /// Zone that is associated with/represented by the PanelIO input 1.
        /// </summary>
        private TELLERA_System.TELLERA_System_Structure.Zone _PanelIOZone1;
        /// <summary>
        /// Zone that is associated with/represented by the PanelIO input 2.
        /// </summary>
        private TELLERA_System.TELLERA_System_Structure.Zone _PanelIOZone2;
        /// <summary>
        /// On Time for the DST calculated from the local machine time settings (via an API)
        /// </summary>
        public DateTime DSTOnTime;
        /// <summary>
        /// Off Time for the DST calculated from the local machine time settings (via an API)
        /// </summary>
        public DateTime DSTOffTime;
        /// <summary>
        /// DST On (spring forward) Time difference to get from offline (no DST) to online (with DST) setting
        /// </summary>
        public TimeSpan DSTOnTimeAdjustment;
        /// <summary>
        /// DST Off (fall back) Time difference to get from online (with DST) to offline (no DST) setting
        /// </summary>
        public TimeSpan DSTOffTimeAdjustment;
        /// <summary>
        /// This is filled on each read of ValidCoincidenceChoices and returned again when the
        /// sounder operation matches no listed case.
        /// </summary>
        private List<BasicDescriptionLookup<CoincidenceType>.ValueClass> _ValidCoincidence;

        public static TextValidator TV = new TextValidator();

        #endregion

        #region CIE Functions and Settings
        /// <summary>
        /// Contains the communications setting to/from the CIE from the PC
        /// for updating settings, configurations and also for returning status
        /// information and so on.
        /// 
        /// The variable will always be set up but the content is referenced
        /// and the only accessor for this is in the PopupCIECommsWindow_XXX type
        /// windows.
        /// </summary>
        public CommunicationsSettings CommsSettings
        {
            get { return _CommsSettings; }
            set { _CommsSettings = value as CommunicationsSettings; }
        }
        /// <summary>
        /// Clone replaces this with a copy, so every CIE keeps its own buzzer object.
        /// </summary>
        public CIEBuzzer Buzzer = new CIEBuzzer();

        /// <summary>
        /// Indicates that the fault states should latch (so Input 1 & 2 fault should latch the
        /// zonal fault indication). This will normally be turned on by the product installer or
        /// engineer if the customer has requested that zone faults always latch (regardless of
        /// whether the area is vacated or not)
        /// </summary>
        public EnableDisableSetting FaultsLatching = (EnableDisableSetting)false;

        /// <summary>
        /// Indicates that the zone faults and reset requests will be acknowledged within the CIE
        /// (so a fault will not change the zone LEDs and a reset request will not clear the 
        /// zonal LEDS/indication until a local ACK is received)
        /// </summary>
        public EnableDisableSetting ZoneDisplayOverride = (EnableDisableSetting)false;

        /// <summary>
        /// The tone played when the SELECTED TONE value changes. If this is set to NONE
        /// when the tone is changed, the PanelIO is selected and the configuration sent
        /// to the CIE, the tone will not be played at all. It will have to be changed WHILE
        /// the PanelIO is selected for the CIE to start playing it.
        /// </summary>
        public ToneSetting SelectedTone = new ToneSetting(ToneSetting.DEFAULTFIRETONE);

        /// <summary>
        /// The current tone that will be played, this is updated when SELECTED TONE
        /// is set to a non none value
        /// </summary>
        public ToneSetting FireTone = new ToneSetting(ToneSetting.DEFAULTFIRETONE);

        /// <summary>
        /// The tone played for an information zone, can be set to none
        /// </summary>
        public ToneSetting InformationTone = new ToneSetting(ToneSetting.DEFAULTINFOTONE);

        /// <summary>
        /// The tone played for a Fire Alert Zone, this cannot be set to NONE
        /// </summary>
        public ToneSetting AlertTone = new ToneSetting(ToneSetting.DEFAULTALERTTONE);

        /// <summary>
        /// The tone played for an Information Alert Zone, can be set to NONE
        /// </summary>
        public ToneSetting InfoAlertTone = new ToneSetting(ToneSetting.DEFAULTINFOALERTTONE);

        /// <summary>
        /// The PIN mode of the system
        /// </summary>
        public PinModeTypeSetting PinMode = new PinModeTypeSetting(PinModeType.Basic);

        /// <summary>
        /// Field initialisation does not run the Software_Package setter, so Software_SKUNumber
        /// starts empty even though the package is CIE.
        /// </summary>
        private Software_Package_State _Software_Package = new Software_Package_State(SoftwarePackages.CIE);

        public string Software_SKUNumber = "";

        public Software_Package_State Software_Package
        {
            get
            {
                return _Software_Package;
            }
            set
            {
                _Software_Package = value;

                Software_SKUNumber = "";
                // The SKU number is cleared first, so Pack1 and Pack2 leave it empty. Pack3 and
                // CIE ask the SKU manager, but only once SetConfig has stored a configuration;
                // before that they also leave it empty. Packages are matched by the text of the
                // enum member name, so renaming a SoftwarePackages member stops the match.
                switch (value.Value.ToString())
                {
                    case "Pack1":
                    case "Pack2":
                        break;
                    case "Pack3":
                    case "CIE":
                        if (TheConfig != null)
                        {
                            Software_SKUNumber = Form1.TheSKUManager.GetValidSKU(this, SoftwarePackages.CIE).SKUNumber;
                        }
                        break;
                }
            }
        }
        public string PanelNotes
        {
            get
            {
                // Before SetConfig, reading gives an empty string and any written text is dropped.
                if (TheConfig != null)
                {
                    return TheConfig.ConfigurationDescription;
                }
                return "";
            }
            set
            {
                if (TheConfig != null)
                {
                    TheConfig.ConfigurationDescription = value;
                }
            }
        }
        public FirmwareLevelType FirmwareLevel
        {
            get => _FirmwareLevel;
            set => _FirmwareLevel = value;
        }
        public void SetFirmwareLevel(FirmwareLevelType thenewlevel)
        {
            _FirmwareLevel = thenewlevel;
        }
        /// <summary>
        /// A new CIE starts at firmware 6.1.0. The fallback used when loading is 6.0.0.
        /// </summary>
        private FirmwareLevelType _FirmwareLevel = new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE);

        // VersionValues - added for panel version
        public VersionValues PanelVersionNumbers
        {
            get
            {
                return _PanelVersionNumbers;
            }
            set
            {
                _PanelVersionNumbers = value;
                // Calculate the Software State from value
                SoftwarePackages tempsoftwarestate = SoftwarePackages.NA;
                // Major version 5 selects Pack3, 6 selects CIE, and any other major version
                // selects NA. Assigning Software_Package below runs its setter, so every new panel
                // version also recomputes the SKU number.
                switch (_PanelVersionNumbers.VersionMajor)
                {
                    case 5: // Pack 3
                        tempsoftwarestate = SoftwarePackages.Pack3;
                        break;
                    case 6: // Advanced
                        tempsoftwarestate = SoftwarePackages.CIE;
                        break;
                    default:
                        break;

                }
                Software_Package = tempsoftwarestate;
            }

        }

        /// <summary>
        /// Indicates that the alarm buzzer has been turned off
        /// </summary>
        public bool Buzzer_Alarm_Warning
        {
            get
            {
                // This is true when the alarm buzzer is disabled, so the UI can flag that alarms
                // will not sound on the panel.
                return (Buzzer_Alarm.Value == EnableDisableSettings.Disabled);
            }
        }
        /// <summary>
        /// Indicates that the fault buzzer has been turned off
        /// </summary>
        public bool Buzzer_Fault_Warning
        {
            get
            {
                // This is true when the fault buzzer is disabled.
                return (Buzzer_Fault.Value == EnableDisableSettings.Disabled);
            }
        }

        #region Maintenance Settings
        /// <summary>
        /// Indicates wether the maintenance reminder is to be used. If it is enabled then at the specified
        /// time the maintenance prompt will be displayed on the silent operation screen of the panel.
        /// </summary>
        public EnableDisableSetting MaintenanceReminder = EnableDisableSettings.Disabled;
        /// <summary>
        /// Contains the date that the maintenance prompt is to be displayed on, internally this will be
        /// converted to number of days since midnight on 1st January 1980 
        /// </summary>

        public DateTime MaintenanceDate = DateTime.Today.AddYears(1);
        /// <summary>
        /// Message that will be displayed on the screen when the maintenance reminder is due
        /// </summary>
        public StructuredText MaintenanceMessage { get; set; } = new StructuredText(Properties.Resources.Maintenance_Overdue, 20, new StructuredText.ValidateText(TextValidator.PanelTextValidator), TextValidator.ValidCharacters);
        #endregion

        /// <summary>
        /// Control whether the panel starts communicating with the internal/external devices on startup.
        /// The order is intcomms1, intcomms2, extcomms1 and extcomms2, which corresponds to the indexes of the enable disableArray
        /// This is largely for support in situations where there are issues with System installs
        /// </summary>
        private EnableDisableSetting _IntCommsEnable = EnableDisableSettings.Enabled;
        private EnableDisableSetting _ExtCommsEnable = EnableDisableSettings.Enabled;

        /// <summary>
        /// This indicates that the energy saving mode of operation should be used. In this mode of operation the display will
        /// shut down after 1 minute of operation. To turn it back on one of the control buttons on the panel must be pressed.
        /// </summary>
        public EnableDisableSetting EnergySaveMode = (EnableDisableSetting)false;

        /// <summary>
        /// The buzzer settings for alarms, faults, information alerts and information faults
        /// </summary>
        public EnableDisableSetting Buzzer_Alarm = (EnableDisableSetting)true;
        public EnableDisableSetting Buzzer_Fault = (EnableDisableSetting)true;
        public EnableDisableSetting Buzzer_Information_Alerts = (EnableDisableSetting)true;
        public EnableDisableSetting Buzzer_Information_Faults = (EnableDisableSetting)true;

        /// <summary>
        /// Indicates whether or not the keypad beep will be a high pitch or low pitch. This is a global setting so will apply to all
        /// Smart Devices as well as the CIE.
        /// </summary>
        public HighLowTypeSetting Buzzer_Keypad = HighLowType.High;

        public EnableDisableSetting SystimeUpdateViaCommsModule = (EnableDisableSetting)true;

        /// <summary>
        /// There are always exactly two buttons. Index 0 and index 1 are saved as FunctionButtons0
        /// and FunctionButtons1.
        /// </summary>
        public ButtonFunctionsTypeSetting[] FunctionButtons = new ButtonFunctionsTypeSetting[2];

        #region Smart Door Access Settings
        /// <summary>
        /// Indicates that the release time is required as a parameter for smart door access
        /// </summary>
        private EnableDisableSetting _SmartDoorReleaseTimeRequired = EnableDisableSettings.Disabled;
        /// <summary>
        /// Indicates that all the Smart Doors should be released when one is released (global smart door releases). this is for future consideration
        /// </summary>
        private EnableDisableSetting _SmartDoorAllReleased = EnableDisableSettings.Disabled;
        /// <summary>
        /// The release time to be used when the CIE links to a Smart door access control. This is the release time for the lock
        /// The time (and date) will be set via the Timer Functions of the CIE.
        /// </summary>
        private DateTime _ReleaseTime = new DateTime(1, 1, 1, 0, 0, 0);
        /// <summary>
        /// The days of the week when the release is active (bit field)
        /// </summary>
        private ushort _SmartDoorDaysOfWeek = ALL_DAYS_ON;
        public enum DaysOfWeek
        {
            /// <summary>
            /// Each day is one bit, from Mon in bit 0 to Sun in bit 6. All seven together are 0x7F,
            /// which is 127 and equals ALL_DAYS_ON. The combined value is saved to XML as a decimal
            /// number.
            /// </summary>
            Mon = 0x0001,
            Tue = 0x0002,
            Wed = 0x0004,
            Thu = 0x0008,
            Fri = 0x0010,
            Sat = 0x0020,
            Sun = 0x0040
        }
        #endregion
        /// <summary>
        /// The date format used by the panel when showing the system time/date
        /// </summary>
        public PanelDateFormatTypeSetting SysTimeDateFormat = PanelDateFormatType.DDMMYY;
        /// <summary>
        /// The way that the panels works with regard to seasonal adjustmnet to the time/date
        /// Off indicates that the time/date will not be adjusted at all
        /// On indicates that the time/date will be adjusted automatically according to the switch over dates configured
        /// Programmable uses a list of time/date that can be controlled by the installer or engineer (upto 10 can be specified)
        /// </summary>
        public DaylightSavingModeTypeSetting PanelDaylightSavingMode = DaylightSavingModeType.On;

        /// <summary>
        /// This indicates that the CIE should control a healthy device indicator
        /// </summary>
        public EnableDisableSetting DeviceHealthyLED = (EnableDisableSetting)true;
        /// <summary>
        /// This indicates that the CIE should control a servce required device indicator
        /// </summary>
        public EnableDisableSetting DeviceFaultLED = (EnableDisableSetting)true;
        #region Alarm/Fault Alert Delay Settings
        /// <summary>
        /// Indicates that a second alert is to be raised after the first alert is displayed on the CIE
        /// </summary>
        private EnableDisableSetting _ResoundInSameZone = (EnableDisableSetting)false;
        /// <summary>
        /// Indicates that the resound request should come from zones other than the zone that is requesting the resound
        /// </summary>
        private EnableDisableSetting _ResoundInOtherZone = (EnableDisableSetting)true;
        /// <summary>
        /// The timer duration in minutes to wait before raising the repeat alert
        /// </summary>
        public SounderDurationTypeSetting ResoundSounderDuration = SounderDurationType.Mins30;
        /// <summary>
        /// Defines the sounders that will operate when the resound is raised
        /// </summary>
        public SounderOperationTypeSetting ResoundSounderOperation = SounderOperationType.Global;
        /// <summary>
        /// The time that the zone monitor pulse should be held for when from when the zone monitor is driven to show fire
        /// </summary>
        public ZMPulseDelayTypeSetting ZoneMonitorPulseDelayFire = ZMPulseDelayType.Latched;
        /// <summary>
        /// The  time that the zone monitor pulse should be held for  from when the zone monitor is driven to show fault
        /// </summary>
        public ZMPulseDelayTypeSetting ZoneMonitorPulseDelayFault = ZMPulseDelayType.Latched;
        /// <summary>
        /// The As the CIE does not know what the application is, this value is to be used
        /// 
        /// Conventional panels work from zones and so the zone monitor pulse will need to be ORed would need
        /// to be disabled to say that it only covers the current state
        /// 
        /// Addressable panels work with devices and so the zone monitor pulse should OR the alarm earlier
        /// </summary>
        public ZoneMonitorPanelTypeSetting ZoneMonitorHostPanel = ZoneMonitorPanelType.Addressable;
        /// <summary>
        /// Defines when the sounder	will turn on from
        /// </summary>
        public ZoneMonitorAutoSoundTypeSetting ZoneMonitorAutoSoundActivate = ZoneMonitorAutoSoundType.FireInputOnly;
        /// <summary>
        /// Defines when the sounder will turn off
        /// </summary>
        public ZoneMonitorAutoOffTypeSetting ZoneMonitorAutoSoundOff = ZoneMonitorAutoOffType.OnReset;
        /// <summary>
        /// When set to yes this means that the CIE LEDs follow the zone monitor outputs, when set to No the CIE LEDs are free to
        /// follow their own logic.
        /// </summary>
        public ZoneMonitorPanelLEDTypeSetting ZoneMonitorPanelLEDs = ZoneMonitorPanelLEDType.On;


        /// <summary>
        /// When turned on this option causes any audio alert that is playing to be silenced before the reset is processed. If this is not set then the zone with the fire alert will not be silenced (the overall buzzer) although the sounders will be. So the buzzer in the hallway will keep ringing until the zone is silenced at the call point.
        /// </summary>
        public EnableDisableSetting ButtonSilenceBeforeReset = (EnableDisableSetting)false;
        #endregion

        #region Alarm/Fault Alert Delay Settings
        /// <summary>
        /// Indicates that the first alert is to be immediate (to Fire Alerts only, this does not normally include fire 2 zones)
        /// This is a global settings and takes priority over delays not being enabled individually.
        /// </summary>
        public EnableDisableSetting ManualCallpointOverride = (EnableDisableSetting)true;

        /// <summary>
        /// A immediate delay time
        /// </summary>
        public TimeSpan ZeroDelayTime = TimeSpan.FromSeconds(0);
        /// <summary>
        /// Minimum value for delay timers 1
        /// </summary>
        public TimeSpan MinDelayTime = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MinDelayTimeSecs));
        /// <summary>
        /// Minimum value for delay timer 2
        /// </summary>
        public TimeSpan MinDelayTime2 = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MinDelayTime2Secs));
        /// <summary>
        /// Minimum value for fault relay delay timers
        /// </summary>
        public TimeSpan MinFaultRelayDelayTime = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MinFaultRelayDelayTimeSecs));
        /// <summary>
        /// Minimum value for alarm to silence delay timers
        /// </summary>
        public TimeSpan MinAlarmToSilenceDelay = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MinAlarmToSilenceDelaySecs));
        /// <summary>
        /// Maximum value for delay timers 1 and 2
        /// </summary>
        public TimeSpan MaxDelayTime = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MaxDelayTimeSecs));
        /// <summary>
        /// Maximum value for fault relay delay timers 
        /// </summary>
        public TimeSpan MaxFaultRelayDelayTime = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MaxFaultRelayDelayTimeSecs));
        /// <summary>
        /// Maximum value for alarm to silence delay timers
        /// </summary>
        public TimeSpan MaxAlarmToSilenceDelay = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MaxAlarmToSilenceDelaySecs));


        /// <summary>
        /// First (single) or the only alarm delay time. If there is only one delay time in force on the panel then this is the value it
        /// will have. The CIE will perform the dealyed call point munging and set the timer accordingly.
        /// </summary>
        private TimeSpan _FireDelayTime = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MinDelayTimeSecs));
        /// <summary>
        /// Fault relay timers, this value has a no timer equivalent value which is set in the settings.
        /// This only works if the application is using an external controller. For these applications
        /// the fault time will be sent to the CIE using a serial command.
        /// </summary>
        private TimeSpan _FaultDelayTime = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MinFaultRelayDelayTimeSecs));
        /// <summary>
        /// value of the alarm to silence value of time.
        /// </summary>
        private TimeSpan _AlarmToSilenceDelay = TimeSpan.FromSeconds(uint.Parse(Properties.Resources.MinAlarmToSilenceDelaySecs));
        /// <summary>
        /// Second stage alarm delay time if there is more than one delay time in force. This is optional usage and so
        /// can be left as zero. The CIE would do a bit of coding magic on our to make this work properly with 2 delays
        /// The 2 combined delays are calculated as
        /// 
        ///		FireDelayTime + Fire2NdDelayTime
        ///		
        ///	Which allows the times to be set independently
        /// </summary>
        private TimeSpan _Fire2ndDelayTime = TimeSpan.FromSeconds(0);

        /// <summary>
        /// Indicates if the fire relay delay to be operating in first and second stage alarm global delay mode
        /// If set on this will active this mode
        /// </summary>
        public EnableDisableSetting DelayFireRelay = (EnableDisableSetting)false;

        /// <summary>
        /// Indicates if the fault relay delay to be operating in first stage alarm global delay mode
        /// If set on this will active this mode
        /// </summary>
        public EnableDisableSetting DelayFaultRelay = (EnableDisableSetting)false;

        /// <summary>
        /// Indicates if global or local delayed silence operation is required
        /// </summary>
        public EnableDisableSetting DelayGlobalSilence = (EnableDisableSetting)false;

        /// <summary>
        /// Indicates if the global sounders and outputs are going to operate with a delay if the individual components (the delays for these are set in the device configurations)
        /// </summary>
        private EnableDisableSetting _DelayGlobalSoundersAndOutputs = (EnableDisableSetting)false;
        /// <summary>
        /// If panel needs to send a fire to external app RIM or CI then this is the account details
        /// that are going to be used when recording events at that RIM or CI
        /// 
        /// NOTE: At the moment this information is ignored but available for future use.
        /// </summary>
        public AccountDetails AccountSettings = new AccountDetails();

        /// <summary>
        /// Defines what the CIE is expecting the sounders to be doing.
        /// </summary>
        public SounderOperationTypeSetting GlobalSounderMode = SounderOperationType.Global;
        #endregion

        #region Coincidence Settings
        /// <summary>
        /// Indicates the type of coincidence that will be implemented within the CIE
        /// </summary>
        private CoincidenceTypeSetting _Coincidence = CoincidenceType.Off;
        #endregion

        #region Panel IO Input Settings
        /// <summary>
        /// Zone that the Panel Input 1 is part of
        /// </summary>
        public TELLERA_System.TELLERA_System_Structure.Zone PanelIOZone1
        {
            get
            {
                return _PanelIOZone1;
            }
            set
            {
                _PanelIOZone1 = value;
            }
        }
        /// <summary>
        /// Zone that the Panel Input 2 is part of
        /// </summary>
        public TELLERA_System.TELLERA_System_Structure.Zone PanelIOZone2
        {
            get
            {
                return _PanelIOZone2;
            }
            set
            {
                _PanelIOZone2 = value;
            }
        }
        /// <summary>
        /// Indicates what it is that the Panel Input 1 is monitoring
        /// </summary>
        public InputFireInfoTypeSetting PanelIOType1
        {
            get
            {
                return _PanelIOType1;
            }
            set
            {
                _PanelIOType1 = value;
            }
        }
        private InputFireInfoTypeSetting _PanelIOType1 = new InputFireInfoTypeSetting(InputFireInfoType.Fire);
        /// <summary>
        /// Indicates what it is that the Panel Input 2 is monitoring
        /// </summary>
        public InputFireInfoTypeSetting PanelIOType2
        {
            get
            {
                return _PanelIOType2;
            }
            set
            {
                _PanelIOType2 = value;
            }
        }
        private InputFireInfoTypeSetting _PanelIOType2 = new InputFireInfoTypeSetting(InputFireInfoType.Fire);
        /// <summary>
        /// For PanelIO1, this indicates if the zone to which it is assigned along with the type of information required above
        /// should latch when the PanelOutput 1 is active.
        /// </summary>
        public InputLatchingTypeSetting PanelIOLatching1
        {
            get
            {
                return _PanelIOLatching1;
            }
            set
            {
                _PanelIOLatching1 = value;
            }
        }
        private InputLatchingTypeSetting _PanelIOLatching1 = new InputLatchingTypeSetting(InputLatchingType.Latching);
        /// <summary>
        /// For PanelIO2, this indicates if the zone to which it is assigned along with the type of information required above
        /// should latch when the PanelOutput 2 is active.
        /// </summary>
        public InputLatchingTypeSetting PanelIOLatching2
        {
            get
            {
                return _PanelIOLatching2;
            }
            set
            {
                _PanelIOLatching2 = value;
            }
        }
        private InputLatchingTypeSetting _PanelIOLatching2 = new InputLatchingTypeSetting(InputLatchingType.Latching);
        #endregion

        /// <summary>
        /// This is the hardcoded list of users created when the panel is created from TELLERAStructures.c (so available when the panel is first set to be a CIE panel
        /// </summary>
        public List<User> UserList = User.UserList;
        public List<User> AvailableUserList = User.AvailableUserList;

        public List<string> AvailableUsersChoices
        {
            get
            {
                // A new list is built on every read, holding names in the order of the available
                // list.
                List<string> AvailableUsersChoices = new List<string>();
                foreach (User theuser in AvailableUserList)
                {
                    AvailableUsersChoices.Add(theuser.UserName.ToString());
                }
                return AvailableUsersChoices;
            }
        }

        /// <summary>
        /// The highest number of users available to be defined for this panel
        /// </summary>
        private int _MaxUsers = 14;
        /// <summary>
        /// The number of user the customer wishes to have on the system in 
        /// this configuration
        /// 
        /// This should always reflect the number of users in the UserList 
        /// variable, the _UserCount value is just whilst the system is 
        /// loading from XML file.
        /// </summary>
        private int _UserCount = 4;
        /// <summary>
        /// The highest number of users available to be defined for this panel
        /// </summary>
        public int MaxUsers
        {
            get
            {
                return _MaxUsers;
            }
            set
            {
                _MaxUsers = value;
            }
        }
        public int UserCount
        {
            get
            {
                // The getter reports the size of the active list, while the setter only stores
                // _UserCount for loading. Reading right after setting does not return the value
                // that was set.
                return UserList.Count;
            }
            set
            {
                _UserCount = value;
            }
        }
        public int InactiveUserCount
        {
            get
            {
                // The inactive count, are (or should be) 
                // anyone at user level 0 and then any users of a higher level than the UserCount
                // so 1...UserCount will be active and all of the rest are available/inactive
                return AvailableUserList.Count;
            }
        }

        public void UpdateUserName(int usernumber, string username)
        {
            // Active users are searched first. A user found only in the available list is renamed
            // and moved into the active list, which raises UserCount by one. A number found in
            // neither list is ignored.
            User theusr = UserList.Where(usr => usr.UserIndex == usernumber).FirstOrDefault();
            if (theusr != null)
            {
                theusr.UserName.SetString(username);
            }
            else
            {
                User avu = AvailableUserList.Where(usr => usr.UserIndex == usernumber).FirstOrDefault();
                if (avu != null)
                {
                    AvailableUserList.Remove(avu);
                    avu.UserName.SetString(username);
                    UserList.Add(avu);
                }
            }
        }
        public void UpdateUserFunction(GetUserFunctionalityPacket.AllowedFunctionStruct userfunc)
        {
            // Only active users are updated. A user number still in the available list, or
            // unknown, is ignored.
            User theusr = UserList.Where(usr => usr.UserIndex == userfunc.UserNumber).FirstOrDefault();
            if (theusr != null)
            {
                theusr.SoundAlarmsButton = userfunc.SoundAlarmsButton;
                theusr.SilenceAlarmsButton = userfunc.SilenceAlarmsButton;
                theusr.ResetButton = userfunc.ResetButton;
                theusr.Function1Button = userfunc.Function1Button;
                theusr.Function2Button = userfunc.Function2Button;
                theusr.ConfigureDisablements = userfunc.ConfigureDisablements;
                theusr.SetTimeDate = userfunc.SetTimeDate;
                theusr.ViewEventLogs = userfunc.ViewEventLogs;
                theusr.KeyUser = userfunc.KeyUser;
                theusr.MasterUser = userfunc.MasterUser;
            }
        }
        public void UpdateUserLevel(int UserIndex, int UserLevel, int ValidatingPIN = 0)
        {
            if (ValidatingPIN == 0)
            {
                // Enum.Parse accepts any integer text, so a level that is not defined in
                // AccessLevels passes through as its number. Changes only apply when ValidatingPIN
                // is 0; any other PIN leaves every user untouched.
                AccessLevels acclev = (AccessLevels)Enum.Parse(typeof(AccessLevels), UserLevel.ToString());
                User theusr = UserList.Where(usr => usr.UserIndex == UserIndex).FirstOrDefault();
                if (theusr != null)
                {
                    theusr.CodeFeature = (AccessLevel)acclev;
                }
                else
                {
                    User avu = AvailableUserList.Where(usr => usr.UserIndex == UserIndex).FirstOrDefault();
                    // As in UpdateUserName, an available user is moved to the active list once a
                    // level is given.
                    if (avu != null)
                    {
                        AvailableUserList.Remove(avu);
                        avu.CodeFeature = (AccessLevel)acclev;
                        UserList.Add(avu);
                    }
                }
            }
        }


        #endregion
        #region Mains Connection

        public bool MaintenanceValidator(string text)
        {
            return true;
        }

        #endregion

        #region TELLERA Device Event Handling
        public event TELLERABasicDevice.DeviceLocationChangedEvent LocationChangedEvent;
        #endregion

        /// <summary>
        /// Creates the CIE with its inputs, relays, function buttons, location texts and the SKU
        /// for the language the application is running in
        /// </summary>
        public CIE()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.CIE);
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\CIE.png";
            OtherDeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\SmartCell Panel.png";
            DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
            // Freezing makes the bitmap read-only and lets WPF use it from threads other than the
            // one that created it.
            DeviceIcon.Freeze();

            Inputs[0] = new Input_Input(Input_Number.Input1, Properties.Resources.SystemOptions_Input1, 2, 2);
            Inputs[1] = new Input_Input(Input_Number.Input2, Properties.Resources.SystemOptions_Input2, 3, 3);
            Outputs[0] = new Output_Output(Output_Number.Output1, Properties.Resources.SystemOptions_FireRelay, 0, 0);
            Outputs[1] = new Output_Output(Output_Number.Output1, Properties.Resources.SystemOptions_FaultRelay, 1, 1);
            Outputs[0].DisableText = Properties.Resources.SystemOptions_FireRelay + " " + Properties.Resources.FaultStateDisabled;
            Outputs[1].DisableText = Properties.Resources.SystemOptions_FaultRelay + " " + Properties.Resources.FaultStateDisabled;

            // These are the defaults for a new CIE. On load, only ButtonFixedFunctionsType names
            // are accepted for either button.
            FunctionButtons[0] = (ButtonFunctionsTypeSetting)ButtonFixedFunctionsType.LanguageSelect;
            FunctionButtons[1] = (ButtonFunctionsTypeSetting)ButtonFixedFunctionsType.LampBuzzerTest;

            PossibleZoneTypes = new List<FireInfoType>() { CaldaTia.FireInfoType.Fire };
            PointAllocations = "1111";

            // The second line of text is limited to the LCD width on the CIE
            LocationTexts[0].SetMaxLength(40);
            LocationTexts[1].SetMaxLength(13);
            LocationTexts[2].SetMaxLength(40);
            LocationTexts[3].SetMaxLength(40);
            // The description is cut to the 13 characters allowed on location 1. For example, a 20
            // character description keeps its first 13. The length limits above are set before
            // these SetLocation calls, so the calls are checked against them.
            if (Description.Length > 13)
            {
                SetLocation(1, Description.Substring(0, 13));
            }
            else
            {
                SetLocation(1, Description);
            }
            // Location points 2 and 3 hold the texts of inputs 1 and 2. They are saved as
            // IOInput1Text and IOInput2Text and loaded back into the same points.
            SetLocation(2, Properties.Resources.PanelOptions_Input1Default);
            SetLocation(3, Properties.Resources.PanelOptions_Input2Default);

            // Set the SKU based on the language the application is running in
            if (Form1.TheForm1 == null || Form1.TheForm1.TheAppCulture == null || Form1.TheForm1.TheAppCulture.Name == null)
            {
                // Without a main form or culture the default code is used, so building a CIE does
                // not depend on the form.
                SKU_Number = "SC-11-1200-0001-99";
            }
            else
            {
                // Culture names are matched exactly. A specific culture such as "de-DE", or
                // "en-GB", falls to the default code, and only the names listed here select a
                // language code. SetConfig later replaces this with the code from the SKU manager
                // when one is found.
                switch (Form1.TheForm1.TheAppCulture.Name)
                {
                    case "fr-FR":
                    case "fr-BE":
                        SKU_Number = "SC-11-1201-0001-32";
                        break;
                    case "nl-BE":
                    case "nl-NL":
                        SKU_Number = "SC-11-1201-0001-11";
                        break;
                    case "pt-PT":
                        SKU_Number = "SC-11-1201-0001-21";
                        break;
                    case "es":
                        SKU_Number = "SC-11-1201-0001-09";
                        break;
                    case "sv":
                        SKU_Number = "SC-11-1201-0001-06";
                        break;
                    case "de":
                        SKU_Number = "SC-11-1201-0001-04";
                        break;
                    case "nn":
                        SKU_Number = "SC-11-1201-0001-05";
                        break;
                    case "da":
                        SKU_Number = "SC-11-1201-0001-07";
                        break;
                    case "it":
                        SKU_Number = "SC-11-1201-0001-10";
                        break;
                    case "pl":
                        SKU_Number = "SC-11-1201-0001-18";
                        break;
                    case "fi":
                        SKU_Number = "SC-11-1201-0001-28";
                        break;
                    default:
                        SKU_Number = "SC-11-1200-0001-99";
                        break;
                }
            }
            // The comms settings are created last. SetConfig and the XML writer rely on them being
            // set.
            CommsSettings = new CommunicationsSettings() { ARCs = Form1.ValidARCNames };
        }

        /// <summary>
        /// Gets the location text from the CIE
        /// </summary>
        /// <param name="PointNumber">Which location is  to be returned</param>
        public new string GetLocation(uint PointNumber)
        {
            // A point outside the array, or one never set, gives an empty string. Stored text is
            // converted from the panel's LCD form before it is returned.
            if (PointNumber < LocationTexts.Length)
            {
                if (LocationTexts[PointNumber] != null)
                    return TELLERABasicDevice.ConvertLCDStringToString(LocationTexts[PointNumber].ToString());
                else
                    return "";
            }
            else
                return "";
        }
        /// <summary>
        /// Sets the location information for the point (input/output) on the Panel
        /// 
        /// In basic panel mode the CIE only has 4 possible text values (the LCD) and so
        /// the setting of the location becomes a little more complicated. The PointNumber
        /// value defines which point LCD is being set, this is why there is a check in
        /// this routine against the number of location points.
        /// </summary>
        /// <param name="PointNumber">Value to define which LCD is being set</param>
        /// <param name="TheText">The text to set the panel to</param>
        public void SetLocation(uint PointNumber, string TheText)
        {
            // get the description fro it 
            uint index = PointNumber;
            bool changed = false;
            string oldtext = null;

            // Trim the end of the text entered
            TheText = TheText.TrimEnd(' ');

            // Get the attribute of the device so we know what we are dealing with - and whether we can Get the Text (might need Get and Set
            // to reduce confusion, for now because there is only one type of output but many inputs
            TELLERADeviceAttribute tmpAttribute = (TELLERADeviceAttribute)GetAttributes();

            // Check the point nunmber is not out of bounds
            if (index >= 6)
                throw new TELLERAError(ResultCode.ERROR_INVALID_POINTNUMBER, Properties.Resources.ErrorMessage_013 + index.ToString() + Properties.Resources.ErrorMessage_014 + NumberOfLocationPoints.ToString());

            // Indexes 0 to 5 pass the bound check above, but only those inside LocationTexts are
            // stored. Any other index changes nothing and raises no event.
            if (index < LocationTexts.Length)
            {
                // Get the current value of the location (for future comparison)
                oldtext = LocationTexts[index].ToString();
                // TheText was trimmed of trailing spaces before this comparison, so a text that
                // differs only in trailing spaces does not count as a change.
                if (oldtext != TheText)
                    changed = true;
                // this is the CIE, so call the SELTETIA to do the check on the text, create it all nice etc
                try
                {
                    LocationTexts[index].SetString(TheText);
                }
                catch (TELLERAError ne)
                {
                    // A text rejected by SetString is shown in a dialog rather than passed to the
                    // caller.
                    new QuadeTo.ModalDialog(ne.Message, ne.Title);
                }
            }

            // if we raised an event when changed then do it here along with the global changed status
            // event.
            if (changed && LocationChangedEvent != null)
                LocationChangedEvent(PointNumber, this, oldtext);
        }
        /// <summary>
        /// Sets the configuration the CIE belongs to and updates the SKU for the application language
        /// </summary>
        /// <param name="_theConfig"></param>
        public void SetConfig(Configuration _theConfig)
        {
            TheConfig = _theConfig;
            // CommsSettings is created in the constructor, so it is always present here to take
            // the back reference to this CIE.
            CommsSettings.TheCIE = this;

            // Set the SKU based on what the device is
            Languages lang = Languages.EN;
            // Cultures not listed keep EN. Both French cultures map to FR_BE and both Dutch
            // cultures map to NL. When the SKU manager returns null, the SKU chosen in the
            // constructor stays.
            switch (Form1.TheForm1.TheAppCulture.Name)
            {
                case "de":
                    lang = Languages.DE;
                    break;
                case "da":
                    lang = Languages.DA;
                    break;
                case "it":
                    lang = Languages.IT;
                    break;
                case "fi":
                    lang = Languages.FI;
                    break;
                case "fr-BE":
                    lang = Languages.FR_BE;
                    break;
                case "fr-FR":
                    lang = Languages.FR_BE;
                    break;
                case "nl-BE":
                    lang = Languages.NL;
                    break;
                case "nl-NL":
                    lang = Languages.NL;
                    break;
                case "en-GB":
                    lang = Languages.EN;
                    break;
                case "pl":
                    lang = Languages.PL;
                    break;
                case "es":
                    lang = Languages.ES;
                    break;
                case "pt-PT":
                    lang = Languages.PT;
                    break;
                case "sv":
                    lang = Languages.SV;
                    break;
                case "nn":
                    lang = Languages.NN;
                    break;
            }
            SKU_NumberType sku = Form1.TheSKUManager.GetValidSKU(this as TELLERABasicDevice, Voltages.V230, lang);
            if (sku != null)
            {
                SKU_Number = sku.SKUNumber;
            }
        }

        /// <summary>
        /// Specifies the CIE number within SELTETIA
        /// 
        /// Set and Get methods to make people happy
        /// </summary>
        public uint CIENumber
        {
            get
            {
                return _Number;
            }
            set
            {
                // Only 1 to 99 are accepted through this property. For example, 0 or 100 raise
                // TELLERAError and leave the number unchanged.
                if (value < 1 || value > 99)
                    throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
                _Number = value;
            }
        }
        /// <summary>
        /// Overriden as the XML settings for a CIE are different so
        /// need to create different XML to what the basic device
        /// would do. The CIE specific settings are written as attributes
        /// followed by the base device details, the account, the comms
        /// settings and the users.
        /// </summary>
        /// <param name="XMLOutput">The XML writer to write the output to</param>
        /// <param name="FilePath">The path of the file being written</param>
        protected override void WriteXMLDetails(XmlTextWriter XMLOutput, String FilePath)
        {
            // en-GB is only used for the maintenance date. The other values are written with their
            // default ToString forms and read back by the matching Parse calls.
            CultureInfo english_culture = new CultureInfo("en-GB");
            // For the basic device these are not needed/set, but for Intermediate and Standard they are so they get written 
            // out here for all devices (for consistency!)
            XMLOutput.WriteAttributeString("ResoundInSameZone", Enum.GetName(typeof(EnableDisableSettings), ResoundInSameZone.Value));
            XMLOutput.WriteAttributeString("ResoundInOtherZone", Enum.GetName(typeof(EnableDisableSettings), ResoundInOtherZone.Value));

            // The "ToneSetting" attribute holds SelectedTone, not FireTone. All tones are saved as
            // the integer value of the tone, not as a name.
            XMLOutput.WriteAttributeString("ToneSetting", ((int)SelectedTone.Value).ToString());

            XMLOutput.WriteAttributeString("Software_Package", Software_Package.Value.ToString());

            XMLOutput.WriteAttributeString("FirmwareLevel", FirmwareLevel.ToString());

            XMLOutput.WriteAttributeString("MaintenanceReminder", MaintenanceReminder.Value.ToString());
            // The maintenance date is written with the en-GB culture and read back with the same
            // culture in ImportDetailsFromXML. This keeps the day-first text round-tripping
            // whatever the machine culture is, so both sides must change together.
            XMLOutput.WriteAttributeString("MaintenanceDate", MaintenanceDate.ToString(english_culture));
            XMLOutput.WriteAttributeString("MaintenanceMessage", MaintenanceMessage.ToString());

            XMLOutput.WriteAttributeString("EnergySaveMode", EnergySaveMode.Value.ToString());
            XMLOutput.WriteAttributeString("FaultsLatching", FaultsLatching.Value.ToString());

            XMLOutput.WriteAttributeString("ZonalOverride", ZoneDisplayOverride.Value.ToString());

            XMLOutput.WriteAttributeString("FireDelayTime", FireDelayTime.ToString());
            XMLOutput.WriteAttributeString("DelayFireRelay", DelayFireRelay.Value.ToString());
            XMLOutput.WriteAttributeString("DelayFaultRelay", DelayFaultRelay.Value.ToString());
            XMLOutput.WriteAttributeString("SilenceDelay", DelayGlobalSilence.Value.ToString());
            XMLOutput.WriteAttributeString("FaultRelayDelayTime", FaultDelayTime.ToString());
            XMLOutput.WriteAttributeString("DelayGlobalSoundAndOutput", DelayGlobalSoundersAndOutputs.Value.ToString());
            XMLOutput.WriteAttributeString("AlarmToSilenceDelay", AlarmToSilenceDelay.ToString());
            XMLOutput.WriteAttributeString("Fire2ndDelayTime", Fire2ndDelayTime.ToString());

            XMLOutput.WriteAttributeString("SysTimeDateFormat", SysTimeDateFormat.Value.ToString());

            XMLOutput.WriteAttributeString("PanelDaylightSavingMode", PanelDaylightSavingMode.Value.ToString());
            XMLOutput.WriteAttributeString("SystimeUpdateViaCommsModule", SystimeUpdateViaCommsModule.Value.ToString());

            XMLOutput.WriteAttributeString("DSTOnTime", DSTOnTime.ToString());
            XMLOutput.WriteAttributeString("DSTOffTime", DSTOffTime.ToString());

            XMLOutput.WriteAttributeString("DSTOnTimeAdjustment", DSTOnTimeAdjustment.ToString());
            XMLOutput.WriteAttributeString("DSTOffTimeAdjustment", DSTOffTimeAdjustment.ToString());

            XMLOutput.WriteAttributeString("SmartDoorReleaseTimeRequired", SmartDoorReleaseTimeRequired.Value.ToString());
            XMLOutput.WriteAttributeString("SmartDoorAllReleased", SmartDoorAllReleased.Value.ToString());
            // Only hours and minutes are saved. The date and seconds are dropped, so 07:30:45
            // saves as "07:30".
            XMLOutput.WriteAttributeString("ReleaseTime", ReleaseTime.ToString("HH:mm"));
            XMLOutput.WriteAttributeString("DaysOfWeek", SmartDoorDaysOfWeek.ToString());

            XMLOutput.WriteAttributeString("Buzzer_Alarm", Buzzer_Alarm.Value.ToString());
            XMLOutput.WriteAttributeString("Buzzer_Fault", Buzzer_Fault.Value.ToString());
            XMLOutput.WriteAttributeString("Buzzer_Information_Alerts", Buzzer_Information_Alerts.Value.ToString());
            XMLOutput.WriteAttributeString("Buzzer_Information_Faults", Buzzer_Information_Faults.Value.ToString());
            XMLOutput.WriteAttributeString("Buzzer_Keypad", Buzzer_Keypad.Value.ToString());

            // The input texts come from location points 2 and 3. Point 1 is the 13 character panel
            // line.
            XMLOutput.WriteAttributeString("IOInput1Text", GetLocation(2));
            // PanelIOZone1 and PanelIOZone2 must hold a zone before saving, since their IDs are
            // written here. On load, the ID is read back as an index into the fire or information
            // zone list, depending on the input type.
            XMLOutput.WriteAttributeString("PanelIOZone1", PanelIOZone1.ID.ToString());
            XMLOutput.WriteAttributeString("PanelIOType1", PanelIOType1.Value.ToString());
            XMLOutput.WriteAttributeString("PanelIOLatching1", PanelIOLatching1.Value.ToString());
            XMLOutput.WriteAttributeString("IOInput2Text", GetLocation(3));
            XMLOutput.WriteAttributeString("PanelIOZone2", PanelIOZone2.ID.ToString());
            XMLOutput.WriteAttributeString("PanelIOType2", PanelIOType2.Value.ToString());
            XMLOutput.WriteAttributeString("PanelIOLatching2", PanelIOLatching2.Value.ToString());
            XMLOutput.WriteAttributeString("ButtonSilenceBeforeReset", ButtonSilenceBeforeReset.Value.ToString());

            XMLOutput.WriteAttributeString("FunctionButtons0", FunctionButtons[0].Value.ToString());
            XMLOutput.WriteAttributeString("FunctionButtons1", FunctionButtons[1].Value.ToString());

            XMLOutput.WriteAttributeString("DeviceHealthyLED", DeviceHealthyLED.Value.ToString());
            XMLOutput.WriteAttributeString("DeviceFaultLED", DeviceFaultLED.Value.ToString());

            XMLOutput.WriteAttributeString("FireTone", ((int)FireTone.Value).ToString());
            XMLOutput.WriteAttributeString("InformationTone", ((int)InformationTone.Value).ToString());
            XMLOutput.WriteAttributeString("AlertTone", ((int)AlertTone.Value).ToString());
            XMLOutput.WriteAttributeString("InfoAlertTone", ((int)InfoAlertTone.Value).ToString());

            XMLOutput.WriteAttributeString("PinMode", PinMode.Value.ToString());

            XMLOutput.WriteAttributeString("ResoundSounderDuration", ResoundSounderDuration.Value.ToString());
            XMLOutput.WriteAttributeString("ResoundSounderOperation", ResoundSounderOperation.Value.ToString());

            XMLOutput.WriteAttributeString("Coincidence", Coincidence.Value.ToString());
            XMLOutput.WriteAttributeString("SounderMode", GlobalSounderMode.Value.ToString());

            XMLOutput.WriteAttributeString("CallpointOverride", ManualCallpointOverride.Value.ToString());
            XMLOutput.WriteAttributeString("ZoneMonitorPulseDelayFire", ZoneMonitorPulseDelayFire.Value.ToString());
            XMLOutput.WriteAttributeString("ZoneMonitorPulseDelayFault", ZoneMonitorPulseDelayFault.Value.ToString());
            XMLOutput.WriteAttributeString("ZoneMonitorHostPanel", ZoneMonitorHostPanel.Value.ToString());
            XMLOutput.WriteAttributeString("ZoneMonitorSounderActivate", ZoneMonitorAutoSoundActivate.Value.ToString());
            XMLOutput.WriteAttributeString("ZoneMonitorSounderOff", ZoneMonitorAutoSoundOff.Value.ToString());

            // Do the version numbers
            if (PanelVersionNumbers != null)
            {
                // The version attributes are only written when a panel version is held. Panel
                // type, brand and compatibility are written as description texts rather than raw
                // values.
                XMLOutput.WriteAttributeString("PanelVersionNumbersPanelName", PanelVersionNumbers.PanelName);
                XMLOutput.WriteAttributeString("PanelVersionNumbersPanelIdent", PanelVersionNumbers.PanelIdent);
                // The description of the setting is written here, not its numeric value.
                XMLOutput.WriteAttributeString("PanelVersionNumbersPanelType", new PanelTypeSetting(PanelVersionNumbers.PanelType).Description);
                XMLOutput.WriteAttributeString("PanelVersionNumbersPanelBrand", new PanelBrandSetting(PanelVersionNumbers.PanelBrand).Description);
                XMLOutput.WriteAttributeString("PanelVersionNumbersCompatibility", new PanelCompatibilitySetting(PanelVersionNumbers.Compatibility).Description);
                XMLOutput.WriteAttributeString("PanelVersionNumbersVersionMajor", PanelVersionNumbers.VersionMajor.ToString());
                XMLOutput.WriteAttributeString("PanelVersionNumbersVersionMinor", PanelVersionNumbers.VersionMinor.ToString());
                XMLOutput.WriteAttributeString("PanelVersionNumbersVersionHotFix", PanelVersionNumbers.VersionHotFix.ToString());
                XMLOutput.WriteAttributeString("PanelVersionNumbersVersionBuildNumber", PanelVersionNumbers.VersionBuildNumber.ToString());
                XMLOutput.WriteAttributeString("PanelVersionNumbersIntSPTVersionMajor", PanelVersionNumbers.IntSPTVersionMajor.ToString());
                XMLOutput.WriteAttributeString("PanelVersionNumbersIntSPTVersionMinor", PanelVersionNumbers.IntSPTVersionMinor.ToString());
                XMLOutput.WriteAttributeString("PanelVersionNumbersExtSPTVersionMajor", PanelVersionNumbers.ExtSPTVersionMajor.ToString());
                XMLOutput.WriteAttributeString("PanelVersionNumbersExtSPTVersionMinor", PanelVersionNumbers.ExtSPTVersionMinor.ToString());
            }

            // Write out the user option allowed (max count) and active users
            XMLOutput.WriteAttributeString("MaximumUsers", MaxUsers.ToString());
            // UserCount is the size of the active user list, not the count kept while loading.
            // This is the last attribute written here. XmlTextWriter only accepts attributes while
            // the element has no content, so any new CIE attribute belongs above the calls that
            // follow.
            XMLOutput.WriteAttributeString("UserCount", UserCount.ToString());
            // Write out all of the base device details
            base.WriteXMLDetails(XMLOutput, FilePath);

            // Write out the Account details for the panel
            AccountSettings.WriteXMLDetails(XMLOutput);

            // Write out the CommsDetails for the CIE
            if (CommsSettings != null)
                CommsSettings.WriteXMLDetails(XMLOutput);

            // Write out the User details for the CIE
            foreach (User user in UserList)
            {
                user.WriteXMLDetails(XMLOutput);
            }
        }

        /// <summary>
        /// Provides the ability to override and read the XML on a per device basis, add ones own details
        /// neede to support the device and so on.
        /// 
        /// For example, the RIM driver sets it own fire and fault input staes according the inputs and controls
        /// the voltage monitoring from the flash on there
        /// </summary>
        /// <param name="TheConfig">The configuration to add this detail too</param>
        /// <param name="XMLInput">The XML reader to let us get hold of the information</param>
        public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            // Attributes are read in a set order. Software_Package comes before FirmwareLevel,
            // each input type comes before its zone, and the base device details are read last.
            CultureInfo english_culture = new CultureInfo("en-GB");
            // The active user list is emptied before any attribute is read. An attribute that is
            // missing from the file keeps the current value, so older files load with defaults for
            // settings they do not contain.
            UserList.Clear();

            // Sort the device specific variables
            string CIEXMLText = XMLInput.GetAttribute("ResoundInSameZone");
            // A missing attribute leaves the setting untouched. A present but unknown name makes
            // Enum.Parse throw, which ends the import.
            if (CIEXMLText != null)
            {
                ResoundInSameZone = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ResoundInOtherZone");
            if (CIEXMLText != null)
            {
                ResoundInOtherZone = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("ToneSetting");
            if (CIEXMLText != null)
            {
                // Tones are read back as integers, so non-numeric text throws and stops the load.
                SelectedTone = int.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("Software_Package");
            if (CIEXMLText != null)
            {
                try
                {
                    // The package is read before FirmwareLevel because the firmware level below is
                    // built from this package value. An unknown package name falls back to the CIE
                    // package instead of ending the load. Every other Enum.Parse in this method
                    // throws on an unknown name, and that stops the import at that attribute.
                    Software_Package = (CaldaTia.Software_Package_State)(SoftwarePackages)Enum.Parse(typeof(SoftwarePackages), CIEXMLText);
                }
                catch (Exception e1)
                {
                    Software_Package = (SoftwarePackages)SoftwarePackages.CIE;
                }
            }
            CIEXMLText = XMLInput.GetAttribute("FirmwareLevel");
            if (CIEXMLText != null)
            {
                // A level that is not valid for the package is replaced by the level reported by
                // the panel, or by 6.0.0 when no panel version is held. The same fallback applies
                // when the attribute is missing. A newly created CIE starts at 6.1.0, so a file
                // without this attribute loads with a different level than a fresh device.
                FirmwareLevel = new FirmwareLevelType(CIEXMLText, Software_Package.Value);
                if (!FirmwareLevel.IsValid)
                {
                    // we have a problem! we have a version level that is not valid. We need to set it to the 
                    // current panel level instead.
                    if (PanelVersionNumbers != null)
                    {
                        FirmwareLevel = PanelVersionNumbers.FirmwareLevel;
                    }
                    else
                    {
                        FirmwareLevel = new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE);
                    }
                }
            }
            else
            {
                // we could have a version number held in the device info
                if (PanelVersionNumbers != null)
                {
                    FirmwareLevel = PanelVersionNumbers.FirmwareLevel;
                }
                else
                {
                    FirmwareLevel = new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE);
                }
            }

            // Mainenance Reminder Settinge
            CIEXMLText = XMLInput.GetAttribute("MaintenanceReminder");
            if (CIEXMLText != null)
            {
                MaintenanceReminder = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("MaintenanceDate");
            if (CIEXMLText != null)
            {
                // This must use the same en-GB culture as the writer, or day and month can swap on
                // machines with a month-first culture.
                MaintenanceDate = DateTime.Parse(CIEXMLText, english_culture);
            }
            CIEXMLText = XMLInput.GetAttribute("MaintenanceMessage");
            if (CIEXMLText != null)
            {
                // The loaded message is recreated with the same 20 character limit and panel text
                // validator as the default message.
                MaintenanceMessage = new StructuredText(CIEXMLText, 20, new StructuredText.ValidateText(TextValidator.PanelTextValidator), TextValidator.ValidCharacters);
            }

            CIEXMLText = XMLInput.GetAttribute("EnergySaveMode");
            if (CIEXMLText != null)
            {
                EnergySaveMode = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("FaultsLatching");
            if (CIEXMLText != null)
            {
                FaultsLatching = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("ZonalOverride");
            if (CIEXMLText != null)
            {
                ZoneDisplayOverride = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("FireDelayTime");
            if (CIEXMLText != null)
            {
                FireDelayTime = TimeSpan.Parse(CIEXMLText);
                // The stored first delay is clamped into MinDelayTime to MaxDelayTime, so a file
                // value below the minimum loads as the minimum. TimeSpan.Parse reads the form
                // written by TimeSpan.ToString, for example "00:01:30" for 90 seconds.
                if (FireDelayTime < MinDelayTime)
                    FireDelayTime = MinDelayTime;
                if (FireDelayTime > MaxDelayTime)
                    FireDelayTime = MaxDelayTime;
            }
            CIEXMLText = XMLInput.GetAttribute("Fire2ndDelayTime");
            if (CIEXMLText != null)
            {
                // The second delay is clamped to at least MinDelayTime2 when loaded, although a
                // newly created CIE starts it at zero.
                Fire2ndDelayTime = TimeSpan.Parse(CIEXMLText);
                if (Fire2ndDelayTime < MinDelayTime2)
                    Fire2ndDelayTime = MinDelayTime2;
                if (Fire2ndDelayTime > MaxDelayTime)
                    Fire2ndDelayTime = MaxDelayTime;
            }
            CIEXMLText = XMLInput.GetAttribute("DelayFireRelay");
            if (CIEXMLText != null)
            {
                DelayFireRelay = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("DelayFaultRelay");
            if (CIEXMLText != null)
            {
                DelayFaultRelay = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("SilenceDelay");
            if (CIEXMLText != null)
            {
                DelayGlobalSilence = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("FaultRelayDelayTime");
            if (CIEXMLText != null)
            {
                FaultDelayTime = TimeSpan.Parse(CIEXMLText);
                if (FaultDelayTime < MinFaultRelayDelayTime)
                    FaultDelayTime = MinFaultRelayDelayTime;
                if (FaultDelayTime > MaxFaultRelayDelayTime)
                    FaultDelayTime = MaxFaultRelayDelayTime;
            }
            CIEXMLText = XMLInput.GetAttribute("DelayGlobalSoundAndOutput");
            if (CIEXMLText != null)
            {
                // This assigns the field, not the DelayGlobalSoundersAndOutputs property. Loading
                // therefore stores the global setting without overwriting the individual delays of
                // any sounder, beacon or output.
                _DelayGlobalSoundersAndOutputs = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("AlarmToSilenceDelay");
            if (CIEXMLText != null)
            {
                // The alarm to silence delay is clamped into its own MinAlarmToSilenceDelay to
                // MaxAlarmToSilenceDelay range.
                AlarmToSilenceDelay = TimeSpan.Parse(CIEXMLText);
                if (AlarmToSilenceDelay < MinAlarmToSilenceDelay)
                    AlarmToSilenceDelay = MinAlarmToSilenceDelay;
                if (AlarmToSilenceDelay > MaxAlarmToSilenceDelay)
                    AlarmToSilenceDelay = MaxAlarmToSilenceDelay;
            }

            CIEXMLText = XMLInput.GetAttribute("SysTimeDateFormat");
            if (CIEXMLText != null)
            {
                SysTimeDateFormat = (PanelDateFormatTypeSetting)(PanelDateFormatType)Enum.Parse(typeof(PanelDateFormatType), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("PanelDaylightSavingMode");
            if (CIEXMLText != null)
            {
                PanelDaylightSavingMode = (DaylightSavingModeTypeSetting)(DaylightSavingModeType)Enum.Parse(typeof(DaylightSavingModeType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("SystimeUpdateViaCommsModule");
            if (CIEXMLText != null)
            {
                SystimeUpdateViaCommsModule = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("DSTOnTime");
            if (CIEXMLText != null)
            {
                DSTOnTime = DateTime.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("DSTOffTime");
            if (CIEXMLText != null)
            {
                DSTOffTime = DateTime.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("DSTOnTimeAdjustment");
            if (CIEXMLText != null)
            {
                DSTOnTimeAdjustment = TimeSpan.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("DSTOffTimeAdjustment");
            if (CIEXMLText != null)
            {
                DSTOffTimeAdjustment = TimeSpan.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("SmartDoorReleaseTimeRequired");
            if (CIEXMLText != null)
            {
                SmartDoorReleaseTimeRequired = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("SmartDoorAllReleased");
            if (CIEXMLText != null)
            {
                SmartDoorAllReleased = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ReleaseTime");
            if (CIEXMLText != null)
            {
                // Only "HH:mm" is saved, so loading "07:30" gives today's date at 07:30, and only
                // the time part carries meaning. When parsing fails, TryParse sets the field to
                // DateTime.MinValue, which is midnight and matches the initial value.
                DateTime.TryParse(CIEXMLText, out _ReleaseTime);
            }
            CIEXMLText = XMLInput.GetAttribute("DaysOfWeek");
            ushort DaysOfWeek;
            // Only text that parses as a ushort replaces the days, so unreadable text keeps the
            // current days. No mask is applied, so bits above Sun are stored as they are read.
            if (CIEXMLText != null && ushort.TryParse(CIEXMLText, out DaysOfWeek))
            {
                SmartDoorDaysOfWeek = DaysOfWeek;
            }

            CIEXMLText = XMLInput.GetAttribute("Buzzer_Alarm");
            if (CIEXMLText != null)
            {
                Buzzer_Alarm = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("Buzzer_Fault");
            if (CIEXMLText != null)
            {
                Buzzer_Fault = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("Buzzer_Information_Alerts");
            if (CIEXMLText != null)
            {
                Buzzer_Information_Alerts = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("Buzzer_Information_Faults");
            if (CIEXMLText != null)
            {
                Buzzer_Information_Faults = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("Buzzer_Keypad");
            if (CIEXMLText != null)
            {
                // The keypad pitch is stored as a HighLowType name.
                Buzzer_Keypad = (HighLowTypeSetting)(HighLowType)Enum.Parse(typeof(HighLowType), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("IOInput1Text");
            if (CIEXMLText != null)
            {
                SetLocation(2, CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelIOType1");
            if (CIEXMLText != null)
            {
                PanelIOType1 = new InputFireInfoTypeSetting((InputFireInfoType)Enum.Parse(typeof(InputFireInfoType), CIEXMLText));
            }
            CIEXMLText = XMLInput.GetAttribute("PanelIOLatching1");
            if (CIEXMLText != null)
            {
                PanelIOLatching1 = new InputLatchingTypeSetting((InputLatchingType)Enum.Parse(typeof(InputLatchingType), CIEXMLText));
            }

            CIEXMLText = XMLInput.GetAttribute("PanelIOZone1");
            if (CIEXMLText != null)
            {
                uint value;
                if (uint.TryParse(CIEXMLText, out value))
                {
                    // PanelIOType1 has to be read before this block, because the stored zone ID is
                    // looked up in a list picked by the input type. Fire and SoundersOnly inputs
                    // index the fire zone list and Info inputs index the information zone list.
                    // Any other type ignores the stored ID and takes the first fire zone. If the
                    // type read were moved below this block, the ID would be looked up in the list
                    // of the type held before loading.
                    switch (PanelIOType1.Value)
                    {
                        case InputFireInfoType.Fire:
                        case InputFireInfoType.SoundersOnly:
                            PanelIOZone1 = TheConfig.Zones.FireList[(int)value];
                            break;
                        case InputFireInfoType.Info:
                            PanelIOZone1 = TheConfig.Zones.InfoList[(int)value];
                            break;
                        default:
                            // Any other input type uses the first zone
                            PanelIOZone1 = TheConfig.Zones.FireList[0];
                            break;
                    }
                }
            }
            CIEXMLText = XMLInput.GetAttribute("IOInput2Text");
            if (CIEXMLText != null)
            {
                SetLocation(3, CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelIOType2");
            if (CIEXMLText != null)
            {
                PanelIOType2 = new InputFireInfoTypeSetting((InputFireInfoType)Enum.Parse(typeof(InputFireInfoType), CIEXMLText));
            }
            CIEXMLText = XMLInput.GetAttribute("PanelIOLatching2");
            if (CIEXMLText != null)
            {
                PanelIOLatching2 = new InputLatchingTypeSetting((InputLatchingType)Enum.Parse(typeof(InputLatchingType), CIEXMLText));
            }
            CIEXMLText = XMLInput.GetAttribute("PanelIOZone2");
            if (CIEXMLText != null)
            {
                uint value;
                if (uint.TryParse(CIEXMLText, out value))
                {
                    // Same rule as input 1: PanelIOType2 is read first, so the stored ID indexes
                    // the fire list for Fire and SoundersOnly and the information list for Info.
                    // Every other type takes the first fire zone whatever ID was saved.
                    switch (PanelIOType2.Value)
                    {
                        case InputFireInfoType.Fire:
                        case InputFireInfoType.SoundersOnly:
                            PanelIOZone2 = TheConfig.Zones.FireList[(int)value];
                            break;
                        case InputFireInfoType.Info:
                            PanelIOZone2 = TheConfig.Zones.InfoList[(int)value];
                            break;
                        default:
                            // Any other input type uses the first zone
                            PanelIOZone2 = TheConfig.Zones.FireList[0];
                            break;
                    }
                }
            }
            CIEXMLText = XMLInput.GetAttribute("ButtonSilenceBeforeReset");
            if (CIEXMLText != null)
            {
                ButtonSilenceBeforeReset = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            // Loading the Function buttons now (old style file will still work)
            CIEXMLText = XMLInput.GetAttribute("FunctionButtons0");
            if (CIEXMLText != null)
            {
                // Only a ButtonFixedFunctionsType name is accepted here, and any other text throws
                // and stops the load.
                FunctionButtons[0] = (ButtonFunctionsTypeSetting)(ButtonFixedFunctionsType)Enum.Parse(typeof(ButtonFixedFunctionsType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("FunctionButtons1");
            if (CIEXMLText != null)
            {
                FunctionButtons[1] = (ButtonFunctionsTypeSetting)(ButtonFixedFunctionsType)Enum.Parse(typeof(ButtonFixedFunctionsType), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("DeviceHealthyLED");
            if (CIEXMLText != null)
            {
                DeviceHealthyLED = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("DeviceFaultLED");
            if (CIEXMLText != null)
            {
                DeviceFaultLED = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("FireTone");
            if (CIEXMLText != null)
            {
                // Like the selected tone, these are stored as integers, and int.Parse throws on
                // anything else.
                FireTone = int.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("InformationTone");
            if (CIEXMLText != null)
            {
                InformationTone = int.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("AlertTone");
            if (CIEXMLText != null)
            {
                AlertTone = int.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("InfoAlertTone");
            if (CIEXMLText != null)
            {
                InfoAlertTone = int.Parse(CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("PinMode");
            if (CIEXMLText != null)
            {
                PinMode = (PinModeTypeSetting)(PinModeType)Enum.Parse(typeof(PinModeType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ResoundSounderDuration");
            if (CIEXMLText != null)
            {
                ResoundSounderDuration = (SounderDurationTypeSetting)(SounderDurationType)Enum.Parse(typeof(SounderDurationType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ResoundSounderOperation");
            if (CIEXMLText != null)
            {
                ResoundSounderOperation = (SounderOperationTypeSetting)(SounderOperationType)Enum.Parse(typeof(SounderOperationType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ZoneMonitorPulseDelayFire");
            if (CIEXMLText != null)
            {
                ZoneMonitorPulseDelayFire = (ZMPulseDelayTypeSetting)(ZMPulseDelayType)Enum.Parse(typeof(ZMPulseDelayType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ZoneMonitorPulseDelayFault");
            if (CIEXMLText != null)
            {
                ZoneMonitorPulseDelayFault = (ZMPulseDelayTypeSetting)(ZMPulseDelayType)Enum.Parse(typeof(ZMPulseDelayType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ZoneMonitorHostPanel");
            if (CIEXMLText != null)
            {
                ZoneMonitorHostPanel = (ZoneMonitorPanelTypeSetting)(ZoneMonitorPanelType)Enum.Parse(typeof(ZoneMonitorPanelType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ZoneMonitorSounderActivate");
            if (CIEXMLText != null)
            {
                ZoneMonitorAutoSoundActivate = (ZoneMonitorAutoSoundTypeSetting)(ZoneMonitorAutoSoundType)Enum.Parse(typeof(ZoneMonitorAutoSoundType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("ZoneMonitorSounderOff");
            if (CIEXMLText != null)
            {
                ZoneMonitorAutoSoundOff = (ZoneMonitorAutoOffTypeSetting)(ZoneMonitorAutoOffType)Enum.Parse(typeof(ZoneMonitorAutoOffType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("Coincidence");
            if (CIEXMLText != null)
            {
                // This goes through the Coincidence property, whose zone check reads the
                // configuration stored by SetConfig, not the TheConfig parameter passed to this
                // method.
                Coincidence = (CoincidenceTypeSetting)(CoincidenceType)Enum.Parse(typeof(CoincidenceType), CIEXMLText);
            }

            CIEXMLText = XMLInput.GetAttribute("SounderMode");
            if (CIEXMLText != null)
            {
                GlobalSounderMode = (SounderOperationTypeSetting)(SounderOperationType)Enum.Parse(typeof(SounderOperationType), CIEXMLText);
            }
            CIEXMLText = XMLInput.GetAttribute("CallpointOverride");
            if (CIEXMLText != null)
            {
                ManualCallpointOverride = (EnableDisableSetting)(EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), CIEXMLText);
            }
            // Account details start from a new AccountDetails before reading, rather than building
            // on the previous account object.
            AccountSettings = new AccountDetails();
            AccountSettings.ImportDetailsFromXML(XMLInput);

            // Panel version numbers
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersPanelName");
            if (CIEXMLText != null)
            {
                _PanelVersionNumbers = new VersionValues();
                PanelVersionNumbers.PanelName = CIEXMLText;
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersPanelIdent");
            if (CIEXMLText != null)
            {
                PanelVersionNumbers.PanelIdent = CIEXMLText;
            }

            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersPanelType");
            if (CIEXMLText != null)
            {
                PanelVersionNumbers.PanelType = new PanelTypeSetting(CIEXMLText).Value;
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersPanelBrand");
            if (CIEXMLText != null)
            {
                PanelVersionNumbers.PanelBrand = new PanelBrandSetting(CIEXMLText).Value;
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersCompatibility");
            if (CIEXMLText != null)
            {
                PanelVersionNumbers.Compatibility = new PanelCompatibilitySetting(CIEXMLText).Value;
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersVersionMajor");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.VersionMajor);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersVersionMinor");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.VersionMinor);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersVersionHotFix");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.VersionHotFix);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersVersionBuildNumber");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.VersionBuildNumber);
            }

            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersIntSPTVersionMajor");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.IntSPTVersionMajor);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersIntSPTVersionMinor");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.IntSPTVersionMinor);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersExtSPTVersionMajor");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.ExtSPTVersionMajor);
            }
            CIEXMLText = XMLInput.GetAttribute("PanelVersionNumbersExtSPTVersionMinor");
            if (CIEXMLText != null)
            {
                uint.TryParse(CIEXMLText, out PanelVersionNumbers.ExtSPTVersionMinor);
            }

            // User settings
            CIEXMLText = XMLInput.GetAttribute("MaximumUsers");
            if (CIEXMLText != null)
            {
                // int.TryParse writes 0 into _MaxUsers when the text is not a number. A malformed
                // MaximumUsers therefore loads as zero instead of keeping 14.
                int.TryParse(CIEXMLText, out _MaxUsers);
            }
            CIEXMLText = XMLInput.GetAttribute("UserCount");
            if (CIEXMLText != null)
            {
                // _UserCount only keeps the value read from the file. The UserCount getter still
                // reports the size of the active list.
                int.TryParse(CIEXMLText, out _UserCount);
            }
            // Do the base class one
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }
        /// <summary>
        /// Overridden to support the duplication of extended object data, in this case
        /// the buzzer data must be duplicated
        /// </summary>
        /// <returns></returns>
        public override TELLERABasicDevice Clone()
        {
            // The copy gets its own Buzzer, so changing the buzzer settings of the clone leaves
            // the original untouched.
            CIE temp = (CIE)base.Clone();
            temp.Buzzer = Buzzer.Clone();
            return temp;
        }

        #region Timer Methods
        /// <summary>
        /// On mauanls call point setting to indicate that the manual call points will activate regardless
        /// of the global setting
        /// </summary>
        public bool ManualCallpointOverride_Warning
        {
            get
            {
                // This is true when the manual call point override is disabled.
                return (ManualCallpointOverride.Value == EnableDisableSettings.Disabled);
            }
        }
        /// <summary>
        /// First (single) or the only alarm delay time.
        /// </summary>
        public TimeSpan FireDelayTime
        {
            get { return _FireDelayTime; }
            set { _FireDelayTime = value; }
        }
        /// <summary>
        /// Fault relay delay time.
        /// </summary>
        public TimeSpan FaultDelayTime
        {
            get { return _FaultDelayTime; }
            set { _FaultDelayTime = value; }
        }
        /// <summary>
        /// Alarm to Buzzer Silence delay time.
        /// </summary>
        public TimeSpan AlarmToSilenceDelay
        {
            get { return _AlarmToSilenceDelay; }
            set { _AlarmToSilenceDelay = value; }
        }
        /// <summary>
        /// Second stage alarm delay time
        /// </summary>
        public TimeSpan Fire2ndDelayTime
        {
            get { return _Fire2ndDelayTime; }
            set { _Fire2ndDelayTime = value; }
        }
        #endregion Timer Methods

        #region Delayed Outputs Event Handlers

        /// <summary>
        /// Called from Action Device An_DelayedOutputs_App to set the global delayed sounder and output states and indicator string
        /// </summary>
        /// <param name="setting">indicates if we are to delay all sounders and outputs</param>
        /// <returns></returns>
        public EnableDisableSetting SetGlobalSounderOutputsDelays(EnableDisableSettings setting)
        {
            // This assigns the field directly, so unlike the property setter it does not change
            // the individual delay of any device. The returned setting is the value just stored.
            _DelayGlobalSoundersAndOutputs = setting;
            return DelayGlobalSoundersAndOutputs;
        }

        public EnableDisableSetting DelayGlobalSoundersAndOutputs
        {
            get { return _DelayGlobalSoundersAndOutputs; }

            // note: besides storing the value, for every sounder and output now set the individual enable/disable delays appropriately
            set
            {
                // Besides storing the value, every sounder, beacon and output on every sounder or
                // output device gets its individual delay set to this global value. Other output
                // types are left as they are. The devices are only changed once SetConfig has
                // supplied a configuration; before that only the value is kept.
                _DelayGlobalSoundersAndOutputs = value;
                if (TheConfig != null)
                {
                    foreach (TELLERABasicDevice TheDevice in TheConfig.GetAllSounderAndOutputDevices())
                    {
                        foreach (var theOutput in TheDevice.Outputs)
                        {
                            switch (theOutput.Output_Type)
                            {
                                case Output.OutputType.Output_Sounder:
                                    ((Output_Sounder)theOutput).IndividualSounderDelay = value.Value;
                                    break;
                                case Output.OutputType.Output_Beacon:
                                    ((Output_Beacon)theOutput).IndividualBeaconDelay = value.Value;
                                    break;
                                case Output.OutputType.Output_Output:
                                    ((Output_Output)theOutput).IndividualOutputDelay = value.Value;
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                }
            }
        }

        public void OnDelayGlobalSoundersAndOutputsChanged(object sender, SelectionChangedEventArgs e)
        {
            var NewValue = (BasicDescriptionLookup<EnableDisableSettings>.ValueClass)e.AddedItems[0];
            // Only the first newly selected item is used. The assignment goes through the
            // property, so the new global value is also copied into every sounder, beacon and
            // output.
            DelayGlobalSoundersAndOutputs = NewValue.Value;
        }


        public bool DelayGlobalSilence_Warning
        {
            get
            {
                // This is true when delayed global silence is enabled.
                return (DelayGlobalSilence.Value == EnableDisableSettings.Enabled);
            }
        }


        /// <summary>
        /// Called when a delay timer has been updated by one of the delay timer UI controls in the upper delay window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="newvalue"></param>
        public void OnChangeDelayTime(object sender, TimeSpan newvalue)
        {
            // Only DelayTimerTreeViewItem senders are handled, since the maximum used for clamping
            // comes from the item. Any other sender changes nothing.
            var theitem = sender as DelayTimerTreeViewItem;
            if (theitem != null)
            {
                // Controls are told apart by their Name. A control whose name is not listed here
                // is ignored, so renaming one in the UI silently stops its updates reaching these
                // settings.
                switch (theitem.Name)
                {
                    case "PanelOptions_DelayTime1":
                        // The first and second delays together may not exceed the control's
                        // maximum. For example, with a 10 minute maximum and a 3 minute second
                        // delay, a request for 8 minutes stores 7 minutes. UpdateNode is only
                        // called in this clamped case, so the control shows the reduced value.
                        if (newvalue + Fire2ndDelayTime > theitem.MaxTimeValue)
                        {
                            newvalue = theitem.MaxTimeValue - Fire2ndDelayTime;
                            // set new value in SELTETIA and UI
                            FireDelayTime = newvalue;
                            theitem.UpdateNode();
                        }
                        else if (FireDelayTime != newvalue)
                        {
                            FireDelayTime = newvalue;
                        }
                        break;
                    case "PanelOptions_2ndDelayTime":
                        // This is the mirror of the first delay check. For example, with a 4
                        // minute first delay and a 10 minute maximum, a request for 9 minutes
                        // stores 6 minutes and refreshes the control.
                        if (newvalue + FireDelayTime > theitem.MaxTimeValue)
                        {
                            newvalue = theitem.MaxTimeValue - FireDelayTime;
                            // set new value in SELTETIA and UI
                            Fire2ndDelayTime = newvalue;
                            theitem.UpdateNode();
                        }
                        else if (Fire2ndDelayTime != newvalue)
                        {
                            Fire2ndDelayTime = newvalue;
                        }
                        break;

                    case "PanelOptions_FaultDelay":
                        // The fault and silence delays are stored as given. Their limits are not
                        // checked in this handler.
                        if (FaultDelayTime != newvalue)
                        {
                            FaultDelayTime = newvalue;
                        }
                        break;
                    case "PanelOptions_DelayToSilence1":
                        if (AlarmToSilenceDelay != newvalue)
                        {
                            AlarmToSilenceDelay = newvalue;
                        }
                        break;
                }
            }
        }
        #endregion  // delayed outputs

        #region Events supporting the panel sounders and coincidence window

        public BasicDescriptionLookup<SounderOperationType>.ValueClass GlobalSounderModeValueClass
        {
            get
            {
                return GlobalSounderMode.TheValueClass;
            }
            set
            {
                // This is a binding adapter. The value goes through the GlobalSounderMode field,
                // replacing the whole setting.
                GlobalSounderMode = (SounderOperationType)value.Value;
            }
        }
        /// <summary>
        /// Indicates the type of coincidence that will be implemented within the CIE
        /// </summary>
        public CoincidenceTypeSetting Coincidence
        {
            get
            {
                return _Coincidence;
            }
            set
            {
                _Coincidence = value;
                // The warning is cleared on every assignment, and only AnyTwoInAZone can set it
                // again. Zone ID 0 is skipped. A fire zone with exactly one fire detector raises
                // the warning, while a zone with no detectors does not. The check walks the
                // configuration held from SetConfig, so that must be set before AnyTwoInAZone is
                // assigned.
                CoincidenceWarning = false;
                if (_Coincidence.Value == CoincidenceType.AnyTwoInAZone)
                {
                    // Need to add a check here to confirm that there are at least two zones in a zone
                    // If not then set the CoincidenceWarning variable
                    foreach (TELLERA_System.TELLERA_System_Structure.Zone TheZone in TheConfig.Zones.FireList)
                    {
                        if (TheZone.ID != 0)
                        {
                            if (TheConfig.GetAllFireDetectorsZone(TheZone).Count == 1)
                            {
                                CoincidenceWarning = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        public void Coincidence_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var NewValue = (BasicDescriptionLookup<CoincidenceType>.ValueClass)e.AddedItems[0];
            // Only the first newly selected item is used, and it is assigned through the
            // Coincidence property so the warning is updated.
            Coincidence = NewValue.Value;
        }

        public BasicDescriptionLookup<CoincidenceType>.ValueClass CoincidenceValueClass
        {
            get
            {
                return Coincidence.TheValueClass;
            }
            set
            {
                // The value goes through the Coincidence property, so the single-detector zone
                // check runs on every selection.
                Coincidence = (CoincidenceType)value.Value;
            }
        }

        /// <summary>
        /// Provide a user defined check for mainteance date
        /// </summary>
        public void OnMaintenanceDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // The chosen date is clamped between today and one year plus one day from today. A
            // past date stores today, and a date two years ahead stores today plus one year and
            // one day. A new CIE starts at today plus one year, inside this range.
            DateTime temp = (DateTime)e.AddedItems[0];
            var latestdate = DateTime.Today;
            latestdate = latestdate.AddYears(1);
            var upperlimit = latestdate.AddDays(1);
            // Two tests, ensure that the new date is not earlier than today
            // or later than 1 year in the future
            if (DateTime.Compare(temp, DateTime.Today) < 0)
                temp = DateTime.Today;
            if (DateTime.Compare(temp, upperlimit) > 0)
                temp = upperlimit;
            MaintenanceDate = temp;
        }
        // need the setter and getters for IntComms and ExtComms
        public EnableDisableSetting IntCommsEnable
        {
            get => _IntCommsEnable;
            set => _IntCommsEnable = value;
        }
        public EnableDisableSetting ExtCommsEnable
        {
            get => _ExtCommsEnable;
            set => _ExtCommsEnable = value;
        }

        #region Smart Door Access Methods
        public EnableDisableSetting SmartDoorReleaseTimeRequired
        {
            get
            {
                return _SmartDoorReleaseTimeRequired;
            }
            set
            {
                _SmartDoorReleaseTimeRequired = value;
            }
        }
        public EnableDisableSetting SmartDoorAllReleased
        {
            get
            {
                return _SmartDoorAllReleased;
            }
            set
            {
                _SmartDoorAllReleased = value;
            }
        }
        /// <summary>
        /// Called by UI when release time needs setting, updates the settings time and forces
        /// and update to the UI
        /// </summary>
        /// <param name="newtime">New time for release time</param>
        public void OnReleaseTime_Changed(DateTime newtime)
        {
            ReleaseTime = newtime;
        }
        public DateTime ReleaseTime
        {
            get
            {
                return _ReleaseTime;
            }
            set
            {
                _ReleaseTime = value;
            }
        }
        /// <summary>
        /// This indicates the days that the smart door access is operating
        /// </summary>
        public ushort SmartDoorDaysOfWeek
        {
            get
            {
                return _SmartDoorDaysOfWeek;
            }
            set
            {
                _SmartDoorDaysOfWeek = value;
            }
        }
        /// <summary>
        /// Sets the bit for the day of week on and off when the check boxes are interacted with
        /// </summary>
        /// <param name="DayOfWeek"></param>
        /// <param name="IsSet"></param>
        public void DayOfWeekSelect(int DayOfWeek, bool IsSet)
        {
            // DayOfWeek is expected to be a single DaysOfWeek bit. For example, clearing Wed (4)
            // from ALL_DAYS_ON: ~4 is -5 as an int, the ushort cast keeps 0xFFFB, and 127 & 0xFFFB
            // gives 123. Setting Wed again gives 123 | 4 = 127.
            if (IsSet)
                SmartDoorDaysOfWeek |= (ushort)DayOfWeek;
            else
                SmartDoorDaysOfWeek &= (ushort)~DayOfWeek;
        }
        /// <summary>
        /// The text for the Litst view on the CIE tab
        /// </summary>
        public string SmartDoorDaysOfWeekText
        {
            get
            {

                DateTime day = new DateTime(2020, 10, 5); // we know that 05-10-20 was a Monday
                List<string> days_list = new List<string> { };
                for (int i = 0; i < 7; i++)
                {
                    // The "ddd " format gives the abbreviated day name followed by a space, in the
                    // current UI culture. The names are built starting on a Monday, so list index
                    // 0 to 6 lines up with the Mon to Sun bits.
                    days_list.Add(day.ToString("ddd ", System.Threading.Thread.CurrentThread.CurrentUICulture));
                    day = day.AddDays(1);
                }
                if (SmartDoorDaysOfWeek == 0)
                {
                    return Properties.Resources.RIM_None;
                }
                // Days are always listed Monday to Sunday, whatever order they were ticked in. For
                // example, 0x11 (Mon | Fri) gives "Mon Fri " in English, with a trailing space. A
                // value of zero returns the RIM_None text rather than an empty string.
                return (((SmartDoorDaysOfWeek & (ushort)DaysOfWeek.Mon) == (ushort)DaysOfWeek.Mon) ? days_list[0] : "") +
                    (((SmartDoorDaysOfWeek & (ushort)DaysOfWeek.Tue) == (ushort)DaysOfWeek.Tue) ? days_list[1] : "") +
                    (((SmartDoorDaysOfWeek & (ushort)DaysOfWeek.Wed) == (ushort)DaysOfWeek.Wed) ? days_list[2] : "") +
                    (((SmartDoorDaysOfWeek & (ushort)DaysOfWeek.Thu) == (ushort)DaysOfWeek.Thu) ? days_list[3] : "") +
                    (((SmartDoorDaysOfWeek & (ushort)DaysOfWeek.Fri) == (ushort)DaysOfWeek.Fri) ? days_list[4] : "") +
                    (((SmartDoorDaysOfWeek & (ushort)DaysOfWeek.Sat) == (ushort)DaysOfWeek.Sat) ? days_list[5] : "") +
                    (((SmartDoorDaysOfWeek & (ushort)DaysOfWeek.Sun) == (ushort)DaysOfWeek.Sun) ? days_list[6] : "");
            }
        }

        #endregion

        public EnableDisableSetting ResoundInSameZone
        {
            get => _ResoundInSameZone;
            set => _ResoundInSameZone = value;
        }
        public bool ResoundInSameZone_Warning
        {
            get
            {
                // This is true when a resound in the same zone is enabled.
                return (ResoundInSameZone.Value == EnableDisableSettings.Enabled);
            }
        }

        public EnableDisableSetting ResoundInOtherZone
        {
            get => _ResoundInOtherZone;
            set => _ResoundInOtherZone = value;
        }
        public List<BasicDescriptionLookup<CoincidenceType>.ValueClass> ValidCoincidenceChoices
        {
            get
            {
                // The offered choices depend on ResoundSounderOperation. Global allows Off,
                // DelayedEither and AnyTwoInAZone, while the two ThisZone modes allow only Off and
                // AnyTwoInAZone. The list is rebuilt on every read. For any other operation value
                // the list from the previous read is returned, or null if none was built yet.
                switch (ResoundSounderOperation.Value)
                {
                    case SounderOperationType.Global:
                        _ValidCoincidence = BasicDescriptionLookup<CoincidenceType>.Choices.Where(choice => (CoincidenceType)choice.Value == CoincidenceType.Off || (CoincidenceType)choice.Value == CoincidenceType.DelayedEither || (CoincidenceType)choice.Value == CoincidenceType.AnyTwoInAZone).ToList();
                        break;
                    case SounderOperationType.ThisZone:
                    case SounderOperationType.ThisZoneAndOtherServiceZones:
                        _ValidCoincidence = BasicDescriptionLookup<CoincidenceType>.Choices.Where(choice => (CoincidenceType)choice.Value == CoincidenceType.Off || (CoincidenceType)choice.Value == CoincidenceType.AnyTwoInAZone).ToList();
                        break;
                }
                return _ValidCoincidence;
            }
        }

        #endregion
        #endregion
    }
}
