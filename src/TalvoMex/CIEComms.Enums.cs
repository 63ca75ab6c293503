using TalvoMex;
using CaldaTia;
using System;
using System.Collections.Generic;

namespace TalvoMex
{
    public partial class CIEComms
    {
        //First byte of all packets is 'Who'
        [DataWidth(1)] public enum DomainCodes { CIE = 0, RANGE_EXTENDER, PHYSICAL_FIRE_DEVICE, PHYSICAL_INFO_DEVICE, FIRE_ZONE, INFO_ZONE, VIRTUAL_FIRE_DEVICE, VIRTUAL_INFO_DEVICE, FIRE_GROUP, INFORMATION_GROUP, THIRD_PARTY_IO_DEVICE,
            Domain1 = RANGE_EXTENDER, CONTROL = CIE,
            /// <summary>
            /// Values run 0 to 10 in declaration order; INVALID is set apart at 99.
            /// </summary>
            INVALID = 99 };

        //Enum based on whether we want to change the disablement
        [DataWidth(1)] public enum BoolSetting { OFF = 0, ON, Disabled = OFF, Enabled = ON, SETTING_BIT_FALSE = OFF, SETTING_BIT_TRUE = ON };

        [DataWidth(1)]public enum DateFormatCodes { DDMMYY, MMDDYY, YYMMDD };

        /// <summary>
        /// Numbering starts at 1, so the internal items run from 1 (AddressLine1) to 25
        /// (InternalSPTAccount); 26 to 29 are not used.
        /// </summary>
        [DataWidth(2)]public enum AccountItemNumber {   AddressLine1 = 1, AddressLine2, Town, PostCode, Country, InstallerID, Company,
                                 //Internet Settings
                                 IPAddressCIE, Netmask, DefaultGateway, GPRSAccesspoint, IPAddressesIP, IPAddressesGPRS, IPPortsIP, IPPortsGPRS, PathsList, ARCConfig,
                                 //County Required
                                 County, IntSPTSerial,  ExtSPTSerial, MACAddress, PanelType, SimGSMNumber, ProtocolVersion, InternalSPTAccount,
                                  //Start Of External 
                                 InstallerIDExt = 30, IPAddressCIEExt, NetmaskExt, DefaultGatewayExt, GPRSAccesspointExt, IPAddressesIPExt, IPAddressesGPRSExt, IPPortsIPExt, IPPortsGPRSExt, PathsListExt, ARCConfigExt,
                                 /// <summary>
                                 /// Counting on from InstallerIDExt at 30, ExternalSPTAccount is 45
                                 /// and the string descriptors take 46 to 51. Inserting a member
                                 /// shifts every later number.
                                 /// </summary>
                                 MACAddressExt, PanelTypeExt, SimGSMNumberExt, ProtocolVersionExt, ExternalSPTAccount, 
                                 //String Descriptors
                                 InAlarmString1, InAlarmString2, InFaultString1, InFaultString2, OutFaultString1, OutFaultString2
            };

        //Enum based off of the Comms Port Configuration page
        [DataWidth(2)] public enum CommsPathCodes { INTERNAL_SERIAL, EXTERNAL_SERIAL, USB_HOST, USB_SLAVE};
        //Codes for OnOff
        [DataWidth(1)] public enum ASCIIOnOffCodes { OFF = 0, ON };
        //Codes for sounder type
        [DataWidth(1)] public enum ASCIISounderCodes { GLOBAL = 0, ZONAL, TWOSTAGE};
        //Codes for sounder duration
        [DataWidth(1)] public enum ASCIISounderDurationCodes { MINUTES_30 = 0, CONTINUOUS };
        [DataWidth(1)] public enum CommunicationPathCodes { Serial_comms_port_1, Serial_comms_port_2, USB_host_port, USB_slave_port }; // Path List /CommsConfig
        /// <summary>
        /// Alarm_events is 0 and Maintenance_due is 9; the declaration order sets the codes.
        /// </summary>
        [DataWidth(2)] public enum AlertTypeCodes2 { Alarm_events, Fault_events, Panel_access_level_2, Panel_access_level_3, Panel_access_level_4, Configuration_change, Test_mode_events, Disablements, Sound_alarms, Maintenance_due }; //Reports Type /TELLERA
        [DataWidth(1)] public enum AlertTypeCodes1 { Sounder_Beacon, Sounder_Only, Beacon_Only }; //Alert Type /TELLERA
        [DataWidth(1)] public enum AlertAndReportMethodTypeCodes { Email, SMS, File_server }; // Reports method
        /// <summary>
        /// Only Normal (0) and IS3218Mode (15) are named; the values in between have no name.
        /// </summary>
        [DataWidth(2)] public enum AlertTypeTimeout { Normal, IS3218Mode = 15}; //Alert Type /Timeout Period
        [DataWidth(1)] public enum DelayedOutputTypeCodes { Sounder_outputs, Fire_relay, Fault_relay };

        [DataWidth(1)] public enum CIEElementCodes { FIRERELAY, FAULTRELAY };

        /// <summary>
        /// Up_button is 0 and Function_2_button is 9, in declaration order.
        /// </summary>
        [DataWidth(2)] public enum ButtonTypeCodes { Up_button, Down_button, Left_button, Right_button, Enter_button, Silence_button,
            Sound_button, Reset_button, Function_1_button, Function_2_button };

        /// <summary>
        /// Each day is one bit, combined with |. Monday and Friday give 0b00010001, which is 17.
        /// All seven give 127, within the 0 to 255 range, with the top bit unused.
        /// </summary>
        [Flags][DataWidth(2)][DataRange(0,255)] public enum DaysOfWeek { Monday = 0b00000001, Tuesday = 0b00000010, Wednesday = 0b00000100, Thursday = 0b00001000, Friday = 0b00010000, Saturday = 0b00100000, Sunday = 0b01000000};
        /*Axxx = address 1. (Reported as 1-16, but xxx values defined as 0-15)
        Sxxx = State
        Szzz = Zone number           
        Ixxx xxxx = input 1/2. (Reported as 1/2, but xxx values defined as 0/1)
        Bxxx xxxx = output 1/2/3/4/5. (Reported as 1/2/3/4/5, but xxx values defined as 0/1/2/3/4)
        C = Call Point input
        Dxxx xxxx = detector input. (Reported as 1/2, but xxx values defined as 0/1)
        Fxxx = function 1/2 buttons. (Reported as 1/2, but xxx values defined as 0/1)
       Csss = silence/sound/reset button.
        E = event (Come/Going)
        Mmmm mmmm = minute of the hour. N.B. a wildcard character „-‟ must be used when selecting this command.  
        Hhh hhhh = hour of the day. N.B. a wildcard character „-‟ must be used when selecting this command.*/

        [DataWidth(2)]public enum CauseAndEffectsCommandCodes
        {
            /// <summary>
            /// The command codes run 1 to 6, then jump.
            /// </summary>
            CAUSE = 1, ELSECAUSE, EFFECT, ENDCAUSE, EVENT, STATE, 
            /// <summary>
            /// 0x1E is 30 and the codes after it count on, so CIERESETBUTTON is 45 and ALLZONES is
            /// 54.
            /// </summary>
            ZONE_ZONE = 0x1E, INPUT1, INPUT2, OUTPUT1_OUTPUT1, OUTPUT2_OUTPUT2, OUTPUT3_OUTPUT3, OUTPUT4_OUTPUT4,
            OUTPUT5_OUTPUT5, CALLPOINTINPUT, DETECTORINPUT, ADDRESS_ADDRESS, FUNCTION1BUTTON, FUNCTION2BUTTON,
            CIESOUNDBUTTON, CIESILENCEBUTTON, CIERESETBUTTON, TIMEREXPIRED, TIMERRUNNING,
            HOUROFDAY, MINUTEOFHOUR, DAYOFWEEK, ALLSOUNDERS, FIRERELAY, FAULTRELAY, ALLZONES
        };


        //Enum of device status types
        [DataWidth(2)] public enum DeviceStatusTypeCodes { ALLNORMAL, NOTCOMMISSIONED, ALARM, PREALARM, DISABLED, INTEST, BATTMISSING, BATTLOW, BATTWARNING, BATTFAULT, MAINSFAIL, SIGNALMISSING, SIGNALLOW, SIGNALMEDIUM,
                                                              CKSUMERROR, SMOKEFAULT, HEATFAULT, CALIBRATIONFAULT, INPUT1OCFAULT, INPUT2OCFAULT, INPUT1SCFAULT, INPUT2SCFAULT, OUTPUT1OCFAULT, OUTPUT2OCFAULT, OUTPUT1SCFAULT, OUTPUT2SCFAULT,
                                                              INPUT1ACTIVE, INPUT2ACTIVE, OUTPUT1ACTIVE, OUTPUT2ACTIVE, FAULT, SOUNDERFAULT, BEACONFAULT, BATTERYHIGHRES,
                                                              _24VOLTIN1FAULT, _24VOLTIN2FAULT, CONTAMINATION, TAMPER, COMMS_FAIL_ARC, COMMS_FAIL_SPT, BACKUPBATT_MISS, BACKUPBATT_LOW, INPUT1_DISABLED,
                                                              INPUT2_DISABLED, OUTPUT1_DISABLED, OUTPUT2_DISABLED, NOT_FOUND, WRONG_TYPE, RELAY1FAULT, RELAY2FAULT, PLUNGERUP, PLUNGERFAULT, SUPERCAPFAULT, MOTORUP, MOTORJAMMED,
                                                              BATTERYCAVITYOPEN, MOTORDRIVENUP, INFOALERT
        };

        //Enum of device types
        [DataWidth(2)] public enum DeviceTypeCodes { EMPTYDEVICE, CIE, Callpoint, Sounder, SounderBeacon, DualDetector, DualDetectorSounder, DualDetectorBeacon, DualDetectorSounderBeacon, 
                                                     DualIOUnit, SounderInterface, RangeExtender, HushButton, InfoSingleInputUnit, InfoCallpoint, InfoSounderBeacon, SmartDoor,
                                                     /// <summary>
                                                     /// RFIDDevice is 17 and RemoteIndicator is fixed at
                                                     /// 19, leaving 18 unnamed; the next three take 20 to
                                                     /// 22. IZM sits apart at 99.
                                                     /// </summary>
                                                     RFIDDevice,  RemoteIndicator = 19, DualDetectorSounderBeaconRed, ThirdPartyIO, CallpointBlue,  IZM = 99 };

        [DataWidth(1)] public enum DeviceTypes { RANGE_EXTENDERS, OTHER_TYPES };

        /// <summary>
        /// DISABLED is 0, then ENABLED 1 up to INDIVIDUAL 4.
        /// </summary>
        [DataWidth(1)] public enum DisableSetting { DISABLED = 0, ENABLED, TIMED, ZONAL, INDIVIDUAL};

        // Field widths of the numbers and texts that have no code list of their own. A
        // MessageElementStandard of one of these carries the number (or the space-padded text).
        [DataWidth(3)] public enum AddressType { };
        [DataWidth(2)] public enum ZoneIdType { };
        [DataWidth(2)] public enum GroupIdType { };
        [DataWidth(3)] public enum UserNumberValue { };
        [DataWidth(2)] public enum UserLevelValue { };
        [DataWidth(8)] public enum UserFunctionValue { };
        [DataWidth(8)] public enum UserPINCodeValue { };
        [DataWidth(6)] public enum DeviceIdent { };
        [DataWidth(2)] public enum RadioChannelType { };
        [DataWidth(3)] public enum SignalLevel { };
        [DataWidth(3)] public enum RSSILevelValue { };
        [DataWidth(4)] public enum DeviceDisablementTimeType { };
        [DataWidth(4)] public enum ZoneDisablementTimeType { };
        [DataWidth(2)] public enum VersionMajor { };
        [DataWidth(2)] public enum VersionMinor { };
        [DataWidth(2)] public enum VersionHotfix { };
        [DataWidth(2)] public enum VersionHotFix { };
        [DataWidth(6)] public enum VersionBuildNumber { };
        [DataWidth(2)] public enum ToneNumberType { };
        [DataWidth(2)] public enum HourSetting { };
        [DataWidth(2)] public enum MinuteSetting { };
        [DataWidth(2)] public enum DaySetting { };
        [DataWidth(2)] public enum MonthSetting { };
        [DataWidth(2)] public enum ShortYearSetting { };
        [DataWidth(2)] public enum DSTHourSetting { };
        [DataWidth(1)] public enum DoWSetting { };
        [DataWidth(4)] public enum TimeZoneType { };
        [DataWidth(3)] public enum SilenceDelayTimeType { };
        [DataWidth(2)] public enum CIENumberType { };
        [DataWidth(2)] public enum ConfigurationsCount { };
        [DataWidth(3)] public enum ConfigurationActivationProgress { };
        [DataWidth(2)] public enum ConfigurationDevicesToAdd { };
        [DataWidth(2)] public enum ConfigurationDevicesTried { };
        [DataWidth(2)] public enum ConfigurationDevicesFailed { };
        [DataWidth(3)] public enum DevicesCount { };
        [DataWidth(4)] public enum CommandsCount { };
        [DataWidth(8)] public enum PCBNumber { };
        [DataWidth(2)] public enum PackageNumber { };
        [DataWidth(2)] public enum SoftwarePackageType { };
        [DataWidth(2)] public enum LanguagePackNumber { };
        [DataWidth(4)] public enum ValidateResult { };
        [DataWidth(2)] public enum CIEFireZones { };
        [DataWidth(2)] public enum CIEInfoZones { };
        [DataWidth(3)] public enum FireDevices { };
        [DataWidth(3)] public enum InfoDevices { };
        [DataWidth(2)] public enum GSMSignalStrength { };
        [DataWidth(2)] public enum HwCommsSettingAckTimeout { };
        [DataWidth(40)] public enum AccountSettingMessage { };
        [DataWidth(18)] public enum SKUSettingMessage { };

        // Scans per CHANNELSSCAN request; the channel scan screen averages the replies itself.
        [DataWidth(2)] public enum ChannelScanIterations { TELLERA_IFACE_CHANSCAN_COUNT = 1 };
    }
}
