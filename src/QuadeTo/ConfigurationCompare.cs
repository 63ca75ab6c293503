/*
 * Flattens one configuration into a dictionary of labelled display values, each keyed by a fixed
 * string name. BuildInfoStructDictionary is the only public entry point: it stores the
 * configuration in a field and then runs a set of private builders picked by the device type it is
 * given. Each builder reads the panel object through GetCIEDevice, or the zone and device lists,
 * and adds one InfoStruct per setting, holding a localised label, the value as text and the key
 * under which it is stored. Every builder shares one dictionary and adds with Dictionary.Add, so
 * every key must be unique across all the builders that run in one branch; a repeated key throws
 * ArgumentException and the build stops. Keys for device settings end in the device's
 * GetTypeAddress text, so settings of different devices stay apart.
 */
using CaldaTia;
using BrabeTra;
using TELLERA_System;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace QuadeTo
{
    /// <summary>
    /// Holds no state between calls except the configuration most recently passed to
    /// BuildInfoStructDictionary; every private builder reads that field rather than taking the
    /// configuration as a parameter.
    /// </summary>
    public class ConfigurationCompare
    {
        /// <summary>
        /// Set at the start of each BuildInfoStructDictionary call and read by every builder. A
        /// later call overwrites it, so builders always work on the configuration passed to the
        /// current call, and using one instance from two calls at once would mix their
        /// configurations.
        /// </summary>
        Configuration TheCompareConfig;

        /// <summary>
        /// Nothing is prepared here; the configuration to read arrives with each
        /// BuildInfoStructDictionary call.
        /// </summary>
        public ConfigurationCompare()
        {

        }

        /// <summary>
        /// Returns a new dictionary of label and value pairs for the given configuration. CIEType
        /// decides which groups of settings are read; IncludeSKU adds a hardware entry, with the
        /// device attached, for each device. For a device type other than CIE, IZM or IZM_WIRED the
        /// result is an empty dictionary, not null.
        /// </summary>
        public Dictionary<string, InfoStruct> BuildInfoStructDictionary(DeviceTypeSetting CIEType, Configuration _configtocompare, bool IncludeSKU)
        {
            // Must come first: the builders called below take their data only from this field, so
            // running one before this assignment would read the previous call's configuration or
            // fail on a null field.
            TheCompareConfig = _configtocompare;

            // A fresh dictionary on each call, so entries from an earlier build never carry over.
            // It is passed by ref to every builder, which only adds to it.
            Dictionary<string, InfoStruct> TheDict = new Dictionary<string, InfoStruct>();

            // Only CIEType.Value is used, so any two settings objects with the same value produce
            // the same set of groups.
            switch (CIEType.Value)
            {
                // The panel branch reads panel identity, panel options, system tones, zones with
                // their devices, wireless channels, account and comms settings, users and then
                // every device. BuildPanelOptionsDictionary and BuildZoneMonitorOptionsDictionary
                // share several keys, such as PanelOptions_Time, so they are never called in the
                // same branch.
                case DeviceTypeSettings.CIE:
                    BuildPanelSettingsDictionary(ref TheDict);
                    BuildPanelOptionsDictionary(ref TheDict);
                    BuildSystemOptionsDictionary(ref TheDict);
                    BuildZoneOptionsDictionary(ref TheDict);
                    BuildWirelessChannelsDictionary(ref TheDict);
                    // False here, so the per-side installer ID, IP-by-IP, GPRS and path entries
                    // are left out; only address, gateway, netmask and ARC name are read for each
                    // side.
                    BuildAccountSettingsDictionary(ref TheDict, false);
                    BuildCommsModuleSettingsDictionary(ref TheDict);
                    BuildUserOptionsDictionary(ref TheDict);

                    // Passing DeviceTypeSettings.CIE makes each device entry also carry its zone,
                    // which the zone monitor branch below leaves out.
                    BuildDeviceDictionary(ref TheDict, DeviceTypeSettings.CIE, IncludeSKU);
                    break;

                // Both zone monitor variants fall through to the same builders, so a wired and an
                // unwired zone monitor give entries with the same keys for the same settings.
                case DeviceTypeSettings.IZM:
                case DeviceTypeSettings.IZM_WIRED:
                    BuildPanelSettingsDictionary(ref TheDict);
                    // Used in place of the panel options, system options, zones, accounts and
                    // comms builders; it adds its own mix of time, maintenance, buzzer, relay and
                    // sounder settings.
                    BuildZoneMonitorOptionsDictionary(ref TheDict);
                    BuildWirelessChannelsDictionary(ref TheDict);
                    BuildUserOptionsDictionary(ref TheDict);

                    // The device builders get IZM even when CIEType is IZM_WIRED; inside
                    // BuildDeviceItemDictionary only the CIE test uses this value, so either
                    // variant simply drops the zone entry.
                    BuildDeviceDictionary(ref TheDict, DeviceTypeSettings.IZM, IncludeSKU);
                    break;

                // Any other device type adds nothing and leaves TheDict empty.
                default:
                    break;
            }

            return TheDict;
        }

        /// <summary>
        /// Adds the panel's system ident, software package and front screen text, under keys
        /// prefixed CIE_General_ apart from the ident. The front screen text is the first of the
        /// panel's location texts, so LocationTexts must hold at least one element.
        /// </summary>
        private void BuildPanelSettingsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            // Each builder fetches the panel object again from the stored configuration instead of
            // receiving it; GetCIEDevice must return a panel here, or the first member access
            // throws.
            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_002, Value = TheCIE.TheIdent.ToString() };
            TheNewItem.Name = "CIE_General_SystemIdent";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.CIE_General_SoftwarePack, Value = TheCIE.Software_Package.Description };
            TheNewItem.Name = "CIE_General_SoftwarePack";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.CIE_General_FrontScreen, Value = TheCIE.LocationTexts[0].ToString() };
            TheNewItem.Name = "CIE_General_FrontScreen";
            TheDict.Add(TheNewItem.Name, TheNewItem);
        }

        /// <summary>
        /// Adds the panel-wide options: clock, date format and time zone, maintenance reminder,
        /// buttons, buzzer levels, alarm and fault delays, panel inputs, energy saving, latching,
        /// zone display override and panel name. Two blocks appear only from firmware 6.0.0 on, so
        /// the entry count depends on the panel's firmware level.
        /// </summary>
        private void BuildPanelOptionsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            // The time shown is the PC's current local time shifted by the configuration's stored
            // offset, formatted by the current culture. With a clock at 14:00 and an offset of one
            // hour, the value is the short form of 15:00. Because DateTime.Now is read on each
            // build, two builds a minute apart give different values for this entry and the date
            // below.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Time, Value = DateTime.Now.Add(TheCompareConfig.SystemTimeOffset).ToShortTimeString() };
            TheNewItem.Name = "PanelOptions_Time";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // Uses the same shifted clock, so near midnight an offset can move the date shown to
            // the next or previous day.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Date, Value = DateTime.Now.Add(TheCompareConfig.SystemTimeOffset).ToShortDateString() };
            TheNewItem.Name = "PanelOptions_Date";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_DateFormat, Value = TheCIE.SysTimeDateFormat.Description };
            TheNewItem.Name = "PanelOptions_DateFormat";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // SystemTimeZone is already text and is stored as it is, while most other values use
            // the Description of a setting object.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_TimeZone, Value = TheCompareConfig.SystemTimeZone };
            TheNewItem.Name = "PanelOptions_TimeZone";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_UpdateComms, Value = TheCIE.SystimeUpdateViaCommsModule.Description };
            TheNewItem.Name = "PanelOptions_UpdateComms";

            TheDict.Add(TheNewItem.Name, TheNewItem);
            // The release-time block is included only when the panel's firmware level compares at
            // or above a level built from 6, 0, 0 and the SmartCellCIE panel type; below that none
            // of the four SmartDoor keys exist in the result.
            if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
            {
                TheNewItem = new InfoStruct { Property = Properties.Resources.SmartDoor_ReleaseRequired, Value = TheCIE.SmartDoorReleaseTimeRequired.Description };
                TheNewItem.Name = "SmartDoor_ReleaseRequired";
                TheDict.Add(TheNewItem.Name, TheNewItem);

                // ReleaseTime is formatted with a 24-hour clock, so a release at half past six in
                // the evening reads 18:30.
                TheNewItem = new InfoStruct { Property = Properties.Resources.SmartDoor_ReleaseTime, Value = TheCIE.ReleaseTime.ToString("HH:mm") };
                TheNewItem.Name = "SmartDoor_ReleaseTime";
                TheDict.Add(TheNewItem.Name, TheNewItem);

                TheNewItem = new InfoStruct { Property = Properties.Resources.SmartDoor_ReleaseTime, Value = TheCIE.SmartDoorDaysOfWeekText };
                TheNewItem.Name = "SmartDoor_ReleaseDow";
                TheDict.Add(TheNewItem.Name, TheNewItem);

                TheNewItem = new InfoStruct { Property = Properties.Resources.SmartDoor_AllReleased, Value = TheCIE.SmartDoorAllReleased.Description };
                TheNewItem.Name = "SmartDoor_AllReleased";
                TheDict.Add(TheNewItem.Name, TheNewItem);
            }

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_MaintReminder, Value = TheCIE.MaintenanceReminder.Description };
            TheNewItem.Name = "PanelOptions_MaintReminder";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_MaintDate, Value = TheCIE.MaintenanceDate.ToShortDateString() };
            TheNewItem.Name = "PanelOptions_MaintDate";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_MaintMsg, Value = TheCIE.MaintenanceMessage.ToString() };
            TheNewItem.Name = "PanelOptions_MaintMsg";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_SilBeforeReset, Value = TheCIE.ButtonSilenceBeforeReset.Description };
            TheNewItem.Name = "PanelOptions_SilBeforeReset";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The two function button entries read FunctionButtons[0] and [1], so the panel must
            // hold at least two buttons or indexing throws.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Func1, Value = TheCIE.FunctionButtons[0].Description };
            TheNewItem.Name = "PanelOptions_MaPanelOptions_Func1intDate";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Func2, Value = TheCIE.FunctionButtons[1].Description };
            TheNewItem.Name = "PanelOptions_Func2";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_BuzzFire, Value = TheCIE.Buzzer_Alarm.Description };
            TheNewItem.Name = "PanelOptions_BuzzFire";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_BuzzFault, Value = TheCIE.Buzzer_Fault.Description };
            TheNewItem.Name = "PanelOptions_BuzzFault";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_BuzzAlert, Value = TheCIE.Buzzer_Information_Alerts.Description };
            TheNewItem.Name = "PanelOptions_BuzzAlert";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_BuzzInfoFault, Value = TheCIE.Buzzer_Information_Faults.Description };
            TheNewItem.Name = "PanelOptions_BuzzInfoFault";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_KeyVol, Value = TheCIE.Buzzer_Keypad.Description };
            TheNewItem.Name = "PanelOptions_KeyVol";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The delay is shown as two-digit minutes and seconds only: a delay of one minute
            // thirty seconds reads 01:30, and any hours part is not shown.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_DelayTime1, Value = TheCIE.FireDelayTime.ToString("mm\\:ss") };
            TheNewItem.Name = "PanelOptions_DelayTime";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // A second firmware check with the same 6.0.0 level; the second fire delay entry
            // exists only on panels at or above it.
            if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
            {
                TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_2ndDelayTime1, Value = TheCIE.Fire2ndDelayTime.ToString("mm\\:ss") };
                TheNewItem.Name = "PanelOptions_2ndDelayTime";
                TheDict.Add(TheNewItem.Name, TheNewItem);
            }

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_FireRlyDelay, Value = TheCIE.DelayFireRelay.Description };
            TheNewItem.Name = "PanelOptions_FireRlyDelay";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The label is two resource strings joined by a space, while the value is the
            // Description of the global sounders and outputs delay setting.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_SoundDelay + " " + Properties.Resources.PanelOptions_SoundDelay1, Value = TheCIE.DelayGlobalSoundersAndOutputs.Description };
            TheNewItem.Name = "PanelOptions_SoundDelay";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_FaultRlyDelay, Value = TheCIE.DelayFaultRelay.Description };
            TheNewItem.Name = "PanelOptions_FaultRlyDelay";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_FaultDelay, Value = TheCIE.FaultDelayTime.ToString("mm\\:ss") };
            TheNewItem.Name = "PanelOptions_FaultDelay";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_SilenceOutputsEnable, Value = TheCIE.DelayGlobalSilence.Description };
            TheNewItem.Name = "PanelOptions_SilenceOutputsEnable";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The label again joins two resource strings; the alarm-to-silence delay uses the same
            // minutes and seconds format as the fire delay.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_DelayToSilence1 + " " + Properties.Resources.PanelOptions_DelayToSilence2, Value = TheCIE.AlarmToSilenceDelay.ToString("mm\\:ss") };
            TheNewItem.Name = "PanelOptions_DelayToSilence1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // Input type and input zone values are turned into text with ToString rather than
            // Description, so their text comes from those types' own ToString.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Input1Type, Value = TheCIE.PanelIOType1.ToString() };
            TheNewItem.Name = "PanelOptions_Input1Type";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_InputZone, Value = TheCIE.PanelIOZone1.ToString() };
            TheNewItem.Name = "PanelOptions_InputZone1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // Location indexes used by this builder: 1 for the panel name, 2 for input 1 text and
            // 3 for input 2 text, while the front screen text comes from LocationTexts[0].
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Input1Text, Value = TheCIE.GetLocation(2) };
            TheNewItem.Name = "PanelOptions_Input1Text";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Input2Type, Value = TheCIE.PanelIOType2.ToString() };
            TheNewItem.Name = "PanelOptions_Input2Type";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_InputZone, Value = TheCIE.PanelIOZone2.ToString() };
            TheNewItem.Name = "PanelOptions_InputZone2";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Input2Text, Value = TheCIE.GetLocation(3) };
            TheNewItem.Name = "PanelOptions_Input2Text";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_EnergySave, Value = TheCIE.EnergySaveMode.Description };
            TheNewItem.Name = "PanelOptions_EnergySave";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_FaultEvntLatch, Value = TheCIE.FaultsLatching.Description };
            TheNewItem.Name = "PanelOptions_FaultEvntLatch";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_ZonalOverride, Value = TheCIE.ZoneDisplayOverride.Description };
            TheNewItem.Name = "PanelOptions_ZonalOverride";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_PanelName, Value = TheCIE.GetLocation(1) };
            TheNewItem.Name = "PanelOptions_PanelName";
            TheDict.Add(TheNewItem.Name, TheNewItem);
        }

        /// <summary>
        /// Adds the panel's tone, sounder, healthy LED, coincidence, manual call point override and
        /// resound options, each under a SystemOptions_ key.
        /// </summary>
        private void BuildSystemOptionsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            int FireToneValue = BasicDescriptionLookup<ToneSettings>.Choices
                .Where(choice => choice.Value == (int)TheCIE.FireTone.Value)
                .ToArray()[0].Value;

            int TwoStageToneValue = BasicDescriptionLookup<ToneSettings>.Choices
                .Where(choice => choice.Value == (int)TheCIE.AlertTone.Value)
                .ToArray()[0].Value;

            int InfoToneValue = BasicDescriptionLookup<ToneSettings>.Choices
                .Where(choice => choice.Value == (int)TheCIE.InformationTone.Value)
                .ToArray()[0].Value;

            // Each tone entry stores the Description of the tone setting as held on the panel.
            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_FireTone, Value = TheCIE.FireTone.Description };
            TheNewItem.Name = "SystemOptions_FireTone";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_TwoStageTone, Value = TheCIE.AlertTone.Description };
            TheNewItem.Name = "SystemOptions_TwoStageTone";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_InfoTone, Value = TheCIE.InformationTone.Description };
            TheNewItem.Name = "SystemOptions_InfoTone";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_SounderDur, Value = TheCIE.ResoundSounderDuration.Description };
            TheNewItem.Name = "SystemOptions_SounderDur1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_DeviceHealthy, Value = TheCIE.DeviceHealthyLED.Description };
            TheNewItem.Name = "SystemOptions_DeviceHealthy";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_CoincOptions, Value = TheCIE.Coincidence.Description };
            TheNewItem.Name = "SystemOptions_CoincOptions1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_SounderMode1, Value = TheCIE.ResoundSounderOperation.Description };
            TheNewItem.Name = "SystemOptions_SounderMode1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_Override, Value = TheCIE.ManualCallpointOverride.Description };
            TheNewItem.Name = "SystemOptions_Override";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The two resound values go through ToString, not Description, so their text depends
            // on those members' types.
            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_ResoundSame, Value = TheCIE.ResoundInSameZone.ToString() };
            TheNewItem.Name = "SystemOptions_ResoundSame";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_ResoundOther, Value = TheCIE.ResoundInOtherZone.ToString() };
            TheNewItem.Name = "SystemOptions_ResoundOther";
            TheDict.Add(TheNewItem.Name, TheNewItem);
         }

        /// <summary>
        /// Builds the option set for a zone monitor configuration. It reuses many PanelOptions_ and
        /// SystemOptions_ keys that the panel builders also add, which is allowed only because
        /// BuildInfoStructDictionary calls this builder in the zone monitor branch and the panel
        /// builders in the other.
        /// </summary>
        private void BuildZoneMonitorOptionsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            int FireToneValue = BasicDescriptionLookup<ToneSettings>.Choices
                .Where(choice => choice.Value == (int)TheCIE.FireTone.Value)
                .ToArray()[0].Value;

            // Same shifted clock as the panel options, so these time and date values also depend
            // on the moment of the build.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Time, Value = DateTime.Now.Add(TheCompareConfig.SystemTimeOffset).ToShortTimeString() };
            TheNewItem.Name = "PanelOptions_Time";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Date, Value = DateTime.Now.Add(TheCompareConfig.SystemTimeOffset).ToShortDateString() };
            TheNewItem.Name = "PanelOptions_Date";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_DateFormat, Value = TheCIE.SysTimeDateFormat.Description };
            TheNewItem.Name = "PanelOptions_DateFormat";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_TimeZone, Value = TheCompareConfig.SystemTimeZone };
            TheNewItem.Name = "PanelOptions_TimeZone";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_MaintReminder, Value = TheCIE.MaintenanceReminder.Description };
            TheNewItem.Name = "PanelOptions_MaintReminder";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_MaintDate, Value = TheCIE.MaintenanceDate.ToShortDateString() };
            TheNewItem.Name = "PanelOptions_MaintDate";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_MaintMsg, Value = TheCIE.MaintenanceMessage.ToString() };
            TheNewItem.Name = "PanelOptions_MaintMsg";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // FunctionButtons must hold two elements here too; the keys match those of the panel
            // options builder.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Func1, Value = TheCIE.FunctionButtons[0].Description };
            TheNewItem.Name = "PanelOptions_MaPanelOptions_Func1intDate";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_Func2, Value = TheCIE.FunctionButtons[1].Description };
            TheNewItem.Name = "PanelOptions_Func2";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_BuzzFire, Value = TheCIE.Buzzer_Alarm.Description };
            TheNewItem.Name = "PanelOptions_BuzzFire";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_BuzzFault, Value = TheCIE.Buzzer_Fault.Description };
            TheNewItem.Name = "PanelOptions_BuzzFault";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_KeyVol, Value = TheCIE.Buzzer_Keypad.Description };
            TheNewItem.Name = "PanelOptions_KeyVol";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // Fire and fault relay pulse delays, host panel, automatic sounder activation and
            // switch-off, and panel LEDs come from the ZoneMonitor-specific members of the panel
            // object and appear only for zone monitors.
            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_FireRelay, Value = TheCIE.ZoneMonitorPulseDelayFire.Description };
            TheNewItem.Name = "SystemOptions_FireRelay";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_FaultRelay, Value = TheCIE.ZoneMonitorPulseDelayFault.Description };
            TheNewItem.Name = "SystemOptions_FaultRelay";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.PanelOptions_HostPanel, Value = TheCIE.ZoneMonitorHostPanel.Description };
            TheNewItem.Name = "PanelOptions_HostPanel";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.ZoneMonitor_SounderActivation, Value = TheCIE.ZoneMonitorAutoSoundActivate.Description };
            TheNewItem.Name = "ZoneMonitor_SounderActivation";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.ZoneMonitor_SounderOff, Value = TheCIE.ZoneMonitorAutoSoundOff.Description };
            TheNewItem.Name = "ZoneMonitor_SounderOff";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.ZoneMonitorPanelLEDs, Value = TheCIE.ZoneMonitorPanelLEDs.Description };
            TheNewItem.Name = "ZoneMonitorPanelLEDs";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The last three entries repeat the fire tone, sounder duration and healthy LED keys
            // used by the system options builder, which the zone monitor branch does not call.
            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_FireTone, Value = TheCIE.FireTone.Description };
            TheNewItem.Name = "SystemOptions_FireTone";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_SounderDur, Value = TheCIE.ResoundSounderDuration.Description };
            TheNewItem.Name = "SystemOptions_SounderDur1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_DeviceHealthy, Value = TheCIE.DeviceHealthyLED.Description };
            TheNewItem.Name = "SystemOptions_DeviceHealthy";
            TheDict.Add(TheNewItem.Name, TheNewItem);

        }

        /// <summary>
        /// Adds exactly five channel entries, SystemOptions_Channel1 to SystemOptions_Channel5, for
        /// channel indexes 0 to 4.
        /// </summary>
        private void BuildWirelessChannelsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            // The selection method is read once and passed to every GetChannel call, so all five
            // values are worked out under the same method.
            ChannelSelection SelChan = TheCIE.ChannelSelectMethod.Value;

            // Index 0 gives Channel1, index 4 gives Channel5; each result is turned into text with
            // ToString.
            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_Channel1, Value = TheCIE.GetChannel(0, SelChan).ToString() };
            TheNewItem.Name = "SystemOptions_Channel1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_Channel2, Value = TheCIE.GetChannel(1, SelChan).ToString() };
            TheNewItem.Name = "SystemOptions_Channel2";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_Channel3, Value = TheCIE.GetChannel(2, SelChan).ToString() };
            TheNewItem.Name = "SystemOptions_Channel3";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_Channel4, Value = TheCIE.GetChannel(3, SelChan).ToString() };
            TheNewItem.Name = "SystemOptions_Channel4";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_Channel5, Value = TheCIE.GetChannel(4, SelChan).ToString() };
            TheNewItem.Name = "SystemOptions_Channel5";
            TheDict.Add(TheNewItem.Name, TheNewItem);
        }

        /// <summary>
        /// Adds one entry per fire zone followed by one per fire or info device in that zone, then
        /// one entry per info zone, which lists no devices.
        /// </summary>
        private void BuildZoneOptionsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            // Fire zones come first, and each zone's devices are added right after that zone's
            // entry.
            foreach (var Zone in TheCompareConfig.Zones.FireList)
            {
                // The key is FZone_ and the zone ID, so zone 3 gives FZone_3, while the label is
                // the zone resource string with ZF_3 appended.
                TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_007 + "ZF_" + Zone.ID.ToString(), Value = Zone.ZoneName.ToString(), Name = "FZone_" + Zone.ID.ToString() };
                TheDict.Add(TheNewItem.Name, TheNewItem);

                // Devices are looked up by the zone's ID through the configuration, one lookup per
                // zone.
                foreach (var dev in TheCompareConfig.GetAllFireDevicesByZone(Zone.ID))
                {
                    // Starts empty, so a device whose FireInfoType is neither Fire nor Info gets a
                    // label that is just a space and its address.
                    string DevType = "";
                    switch (dev.FireInfoType.Value)
                    {
                        case FireInfoType.Fire:
                            DevType = Properties.Resources.Device_Edit_035;
                            break;
                        case FireInfoType.Info:
                            DevType = Properties.Resources.Device_Edit_036;
                            break;
                    }

                    // The label joins the type text and the device address with a space, and the
                    // value is the device's first location text.
                    TheNewItem = new InfoStruct { Property = DevType + " " + dev.GetAddress().ToString(), Value = dev.GetLocation(0) };
                    // The key uses only the address, not the zone, so two devices with the same
                    // address in different fire zones would give the same key and make Add throw.
                    TheNewItem.Name = "FZone_Dev_" + dev.GetAddress().ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
            }

            // Info zones use IZone_ keys and ZI_ in their labels; no devices are listed under
            // them.
            foreach (var Zone in TheCompareConfig.Zones.InfoList)
            {
                TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_007 + "ZI_" + Zone.ID.ToString(), Value = Zone.ZoneName.ToString() };
                TheNewItem.Name = "IZone_" + Zone.ID.ToString();
                TheDict.Add(TheNewItem.Name, TheNewItem);
            }
        }
        private void BuildGroupOptionsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            string NameType = "";

            List<FireInfoType> AllTypes = new List<FireInfoType>();
            AllTypes.Add(FireInfoType.Fire);
            AllTypes.Add(FireInfoType.Info);

            foreach (var type in AllTypes)
            {
                switch (type)
                {
                    case FireInfoType.Fire:
                        NameType = "FGroup_";
                        break;
                    case FireInfoType.Info:
                        NameType = "IGroup_";
                        break;
                }

                foreach (var group in (type == FireInfoType.Fire ? TheCompareConfig.Groups.FireList : TheCompareConfig.Groups.InfoList))
                {
                    TheNewItem = new InfoStruct { Property = Properties.Resources.PanelGroup_Name, Value = group.GroupName.ToString() };
                    TheNewItem.Name = NameType + group.ID.ToString() + "_Name";
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.SystemOptions_Enabled, Value = group.Enabled.Description };
                    TheNewItem.Name = NameType + group.ID.ToString() + "_Enabled";
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.DelayedButton_Text, Value = group.Delayed.Description };
                    TheNewItem.Name = NameType + group.ID.ToString() + "_Delayed";
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                }
            }
        }

        /// <summary>
        /// Adds the account holder's company and address lines, then a block of network and ARC
        /// entries for the internal side and again for the external side. IncludeField decides
        /// whether seven more entries per side are added.
        /// </summary>
        private void BuildAccountSettingsDictionary(ref Dictionary<string, InfoStruct> TheDict, bool IncludeField)
        {
            InfoStruct TheNewItem;

            // The two sides are listed in this order, so internal entries are always added before
            // external ones.
            List<InternalExternalType> TheList = new List<InternalExternalType>();
            TheList.Add(InternalExternalType.Int);
            TheList.Add(InternalExternalType.Ext);

            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            // Each text field is turned into a string with ToString before it is stored.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Company, Value = TheCIE.AccountSettings.Company.ToString() };
            TheNewItem.Name = "Account_Company";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Address1, Value = TheCIE.AccountSettings.AddressLine1.ToString() };
            TheNewItem.Name = "Account_Address1";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Address2, Value = TheCIE.AccountSettings.AddressLine2.ToString() };
            TheNewItem.Name = "Account_Address2";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Town, Value = TheCIE.AccountSettings.Town.ToString() };
            TheNewItem.Name = "Account_Town";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Account_PostCode, Value = TheCIE.AccountSettings.PostCode.ToString() };
            TheNewItem.Name = "Account_PostCode";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Country, Value = TheCIE.AccountSettings.Country.ToString() };
            TheNewItem.Name = "Account_Country";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // Each per-side collection is indexed by the side value, so each must hold an entry
            // for both Int and Ext.
            foreach (var intext in TheList)
            {
                TheNewItem = new InfoStruct { Property = Properties.Resources.Account_IP_Address, Value = TheCIE.AccountSettings.IP_Address_CIE[intext].ToString() };
                // The key ends in the side's enum name, so the internal address is stored under
                // Account_IP_Address_Int and the external one under Account_IP_Address_Ext.
                TheNewItem.Name = "Account_IP_Address_" + intext.ToString();
                TheDict.Add(TheNewItem.Name, TheNewItem);

                TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Gateway, Value = TheCIE.AccountSettings.Default_Gateway[intext].ToString() };
                TheNewItem.Name = "Account_Gateway_" + intext.ToString();
                TheDict.Add(TheNewItem.Name, TheNewItem);

                TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Netmask, Value = TheCIE.AccountSettings.Netmask[intext].ToString() };
                TheNewItem.Name = "Account_Netmask_" + intext.ToString();
                TheDict.Add(TheNewItem.Name, TheNewItem);

                // With IncludeField true, installer ID, IP and port via IP, GPRS access point, IP
                // and port via GPRS and path list are added for each side; these values are stored
                // without ToString.
                if (IncludeField)
                {
                    TheNewItem = new InfoStruct { Property = Properties.Resources.Account_InstallerID, Value = TheCIE.AccountSettings.InstallerID[intext] };
                    TheNewItem.Name = "Account_InstallerID_" + intext.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.Account_IP_by_IP, Value = TheCIE.AccountSettings.IP_Addresses_via_IP[intext] };
                    TheNewItem.Name = "Account_IP_by_IP_" + intext.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Port_by_IP, Value = TheCIE.AccountSettings.IP_Ports_via_IP[intext] };
                    TheNewItem.Name = "Account_Port_by_IP_" + intext.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.Account_GPRS_Accesspoint, Value = TheCIE.AccountSettings.GPRS_Accesspoint[intext] };
                    TheNewItem.Name = "Account_GPRS_Accesspoint_" + intext.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.Account_IP_by_GPRS, Value = TheCIE.AccountSettings.IP_Addresses_via_GPRS[intext] };
                    TheNewItem.Name = "Account_IP_by_GPRS" + intext.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.Account_Port_by_GPRS, Value = TheCIE.AccountSettings.IP_Ports_via_GPRS[intext] };
                    TheNewItem.Name = "Account_Port_by_GPRS_" + intext.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.Account_PathsList, Value = TheCIE.AccountSettings.PathsList[intext] };
                    TheNewItem.Name = "Account_PathsList_" + intext.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }

                // The ARC name is added for both sides whatever IncludeField is.
                TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_ARCName, Value = TheCIE.AccountSettings.ARCConfig[intext] };
                TheNewItem.Name = "Communications_ARCName_" + intext.ToString();
                TheDict.Add(TheNewItem.Name, TheNewItem);
            }
        }

        /// <summary>
        /// Adds the comms module settings: service flags, ARC connection and site selection,
        /// reporting strings chosen by reporting type, and the hardware inputs used to route fire,
        /// acknowledge and fault signals with their inversion.
        /// </summary>
        private void BuildCommsModuleSettingsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            InfoStruct TheNewItem;

            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_Services, Value = TheCIE.CommsSettings.Services.Description };
            TheNewItem.Name = "Communications_Services";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_Statistics, Value = TheCIE.CommsSettings.Statistics.Description };
            TheNewItem.Name = "Communications_Statistics";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_Remote, Value = TheCIE.CommsSettings.RemoteConfig.Description };
            TheNewItem.Name = "Communications_Remote";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_ARC, Value = TheCIE.CommsSettings.ARCConnection.Description };
            TheNewItem.Name = "Communications_ARC";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // Site selection stores the Name of the selected ARC rather than a Description.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_SiteSelection, Value = TheCIE.CommsSettings.ARCSelection.Name };
            TheNewItem.Name = "Communications_SiteSelection";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_FireFault, Value = TheCIE.CommsSettings.ReportingType.Description };
            TheNewItem.Name = "Communications_FireFault";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The reporting strings added depend on the reporting type: fire and fault reporting
            // adds one default string, extended reporting adds the into-alarm and into-fault
            // strings, and any other type adds neither.
            switch (TheCIE.CommsSettings.ReportingType.Value)
            {
                case ARCSettings.FireFaultReporting:
                    TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_DefaultReporting, Value = TheCIE.CommsSettings.ARCReportString };
                    TheNewItem.Name = "Communications_DefaultReporting";
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                    break;

                case ARCSettings.ExtendedReporting:
                    TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_IntoAlarm, Value = TheCIE.CommsSettings.ARCInAlarmString };
                    TheNewItem.Name = "Communications_IntoAlarm";
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_IntoFault, Value = TheCIE.CommsSettings.ARCInFaultString };
                    TheNewItem.Name = "Communications_IntoFault";
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                    break;
            }

            // The entry is made before its value is known; the switch below fills Value and the
            // entry is added afterwards.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_FaultInput };
            TheNewItem.Name = "Communications_FireFault_Ext";

            // Maps the routing input to a text: not used, input 1 or input 2. A value outside
            // these three cases leaves Value unset, and the entry is still added.
            switch (TheCIE.CommsSettings.HwFireRoutingInput.Value)
            {
                case CommsChannelSettings.NotUsed:
                    TheNewItem.Value = Properties.Resources.Communications_NotUsed; 
                    break;
                case CommsChannelSettings.Input1:
                    TheNewItem.Value = Properties.Resources.PanelOptions_Input1Default; 
                    break;
                case CommsChannelSettings.Input2:
                    TheNewItem.Value = Properties.Resources.PanelOptions_Input2Default; 
                    break;
            }

            
            // Added after the switch so the entry carries the mapped text; the key ends in _Ext.
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The invert entry maps on-close and on-open to their texts; any other value again
            // leaves Value unset.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_InvertInput };
            TheNewItem.Name = "Communications_FireFaultInvert_Ext";

            switch (TheCIE.CommsSettings.HwFireRoutingInvert.Value)
            {
                case CommsInputInvertSettings.OnClose:  
                    TheNewItem.Value = Properties.Resources.CommsInputInvert_OnClose;
                    break;
                case CommsInputInvertSettings.OnOpen:  
                    TheNewItem.Value = Properties.Resources.CommsInputInvert_OnOpen;
                    break;
            }
            
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The acknowledge input uses the same mapping as the fire routing input but its own
            // setting and key.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_FireAck };
            TheNewItem.Name = "Communications_Ack_Ext";

            switch (TheCIE.CommsSettings.HwAckRoutingInput.Value)
            {
                case CommsChannelSettings.NotUsed:
                    TheNewItem.Value = Properties.Resources.Communications_NotUsed;
                    break;
                case CommsChannelSettings.Input1:
                    TheNewItem.Value = Properties.Resources.PanelOptions_Input1Default;
                    break;
                case CommsChannelSettings.Input2:
                    TheNewItem.Value = Properties.Resources.PanelOptions_Input2Default;
                    break;
            }

            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The acknowledge invert key, Communications_AckInvert, has no _Ext suffix, unlike the
            // other three invert and input keys.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_InvertInput };
            TheNewItem.Name = "Communications_AckInvert";

            switch (TheCIE.CommsSettings.HwAckRoutingInvert.Value)
            {
                case CommsInputInvertSettings.OnClose:
                    TheNewItem.Value = Properties.Resources.CommsInputInvert_OnClose;
                    break;
                case CommsInputInvertSettings.OnOpen:
                    TheNewItem.Value = Properties.Resources.CommsInputInvert_OnOpen;
                    break;
            }

            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The fault routing input and its inversion follow the same pattern under the
            // FaultFault keys.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_FaultInput };
            TheNewItem.Name = "Communications_FaultFault_Ext";

            switch (TheCIE.CommsSettings.HwFaultRoutingInput.Value)
            {
                case CommsChannelSettings.NotUsed:
                    TheNewItem.Value = Properties.Resources.Communications_NotUsed;
                    break;
                case CommsChannelSettings.Input1:
                    TheNewItem.Value = Properties.Resources.PanelOptions_Input1Default;
                    break;
                case CommsChannelSettings.Input2:
                    TheNewItem.Value = Properties.Resources.PanelOptions_Input2Default;
                    break;
            }

            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Communications_InvertInput };
            TheNewItem.Name = "Communications_FaultFaultInvert_Ext";

            switch (TheCIE.CommsSettings.HwFaultRoutingInvert.Value)
            {
                case CommsInputInvertSettings.OnClose:
                    TheNewItem.Value = Properties.Resources.CommsInputInvert_OnClose;
                    break;
                case CommsInputInvertSettings.OnOpen:
                    TheNewItem.Value = Properties.Resources.CommsInputInvert_OnOpen;
                    break;
            }

            TheDict.Add(TheNewItem.Name, TheNewItem);

        }

        /// <summary>
        /// Adds the PIN mode, then for each user the name and one entry per button or permission
        /// whose visibility flag is true. Keys carry a running user number, not an ID from the user
        /// object.
        /// </summary>
        private void BuildUserOptionsDictionary(ref Dictionary<string, InfoStruct> TheDict)
        {
            // Numbers users in list order, so the keys depend on the order of TheCIE.UserList.
            int UserCount = 0;

            InfoStruct TheNewItem;

            CIE TheCIE = TheCompareConfig.GetCIEDevice();

            // PIN mode is added once, before any user entries.
            TheNewItem = new InfoStruct { Property = Properties.Resources.PinMode_Heading, Value = TheCIE.PinMode.Description };
            TheNewItem.Name = "PinMode";
            TheDict.Add(TheNewItem.Name, TheNewItem);

            foreach (User AUser in TheCIE.UserList)
            {
                // Incremented before use, so the first user's keys end in 1. For a second user
                // whose only visible permission is reset, the entries are UserName2 and
                // UserPin_Reset2.
                UserCount++;

                TheNewItem = new InfoStruct { Property = Properties.Resources.UserManagement_UserName, Value = AUser.UserName.ToString() };
                TheNewItem.Name = "UserName" + UserCount.ToString();
                TheDict.Add(TheNewItem.Name, TheNewItem);

                // Each permission entry appears only when its IsVisible flag is true, so a hidden
                // permission leaves no key at all rather than an empty value.
                if (AUser.SoundAlarmsButtonIsVisible == true)
                {
                    // Labels for the permission entries come from Resources.MoreTextStrings, not
                    // Properties.Resources as elsewhere.
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_SoundAlarms, Value = AUser.SoundAlarmsButton.ToString() };
                    TheNewItem.Name = "UserPin_SoundAlarms" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
                if (AUser.SilenceAlarmsButtonIsVisible == true)
                {
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_SilenceAlarms, Value = AUser.SilenceAlarmsButton.ToString() };
                    TheNewItem.Name = "UserPin_SilenceAlarms" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
                if (AUser.ResetButtonIsVisible == true)
                {
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_Reset, Value = AUser.ResetButton.ToString() };
                    TheNewItem.Name = "UserPin_Reset" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
                if (AUser.Function1ButtonIsVisible == true)
                {
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_F1Button, Value = AUser.Function1Button.ToString() };
                    TheNewItem.Name = "UserPin_F1Button" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
                if (AUser.Function2ButtonIsVisible == true)
                {
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_F2Button, Value = AUser.Function2Button.ToString() };
                    TheNewItem.Name = "UserPin_F2Button" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
                if (AUser.ConfigureDisablementsIsVisible == true)
                {
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_Disable, Value = AUser.ConfigureDisablements.ToString() };
                    TheNewItem.Name = "UserPin_Disable" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
                if (AUser.SetTimeDateIsVisible == true)
                {
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_TimeDate, Value = AUser.SetTimeDate.ToString() };
                    TheNewItem.Name = "UserPin_TimeDate" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
                if (AUser.ViewEventLogsIsVisible == true)
                {
                    TheNewItem = new InfoStruct { Property = Resources.MoreTextStrings.UserPin_ViewLogs, Value = AUser.ViewEventLogs.ToString() };
                    TheNewItem.Name = "UserPin_ViewLogs" + UserCount.ToString();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                }
            }
        }

        /// <summary>
        /// Adds the entries for every device: range extenders first, then fire devices, then info
        /// devices, each passed to BuildDeviceItemDictionary with the same configuration type and
        /// SKU flag.
        /// </summary>
        private void BuildDeviceDictionary(ref Dictionary<string, InfoStruct> TheDict, DeviceTypeSettings TheConfigType, bool IncludeSKU)
        {
            // Passed to both device list calls below; the same flag governs both lists.
            bool GetAll = true;

            // Range extenders are processed in ascending address order and are accepted where a
            // TELLERABasicDevice is expected.
            foreach (RangeExtender dev in TheCompareConfig.GetAllRangeExtenders().OrderBy(dev => dev.GetAddress()))
            {
                BuildDeviceItemDictionary(dev, ref TheDict, TheConfigType, IncludeSKU);
            }

            // Fire devices are processed in the order the configuration returns them.
            foreach (TELLERABasicDevice dev in TheCompareConfig.GetAllFireDevices(GetAll))
            {
                BuildDeviceItemDictionary(dev, ref TheDict, TheConfigType, IncludeSKU);
            }

            foreach (TELLERABasicDevice dev in TheCompareConfig.GetAllInfoDevices(GetAll))
            {
                BuildDeviceItemDictionary(dev, ref TheDict, TheConfigType, IncludeSKU);
            }
        }

        /// <summary>
        /// Adds one device's entries. Every key is a fixed prefix followed by dev.GetTypeAddress(),
        /// so keys of different devices stay apart as long as that text differs between devices.
        /// The common entries come first; then up to four switches on the device type add detector,
        /// sounder or beacon, input and output entries. Each switch casts Inputs or Outputs
        /// elements to the type its case expects, so a device whose lists do not hold those types
        /// throws InvalidCastException.
        /// </summary>
        private void BuildDeviceItemDictionary(TELLERABasicDevice dev, ref Dictionary<string, InfoStruct> TheDict, DeviceTypeSettings TheConfigType, bool IncludeSKU)
        {
            InfoStruct TheNewItem;

            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_002, Value = dev.TheIdent.ToString() };
            // For a device whose type address text is X, this key is Device_Edit_002X; the other
            // common keys are built the same way.
            TheNewItem.Name = "Device_Edit_002" + dev.GetTypeAddress();
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_004, Value = dev.GetAddress().ToString() };
            TheNewItem.Name = "Device_Edit_004" + dev.GetTypeAddress();
            TheDict.Add(TheNewItem.Name, TheNewItem);

            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_005, Value = dev.FireInfoType.Description };
            TheNewItem.Name = "Device_Edit_005" + dev.GetTypeAddress();
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The zone entry is only added for panel configurations, which is why the zone monitor
            // branch passes IZM.
            if (TheConfigType == DeviceTypeSettings.CIE)
            {
                // Shows the zone ID with its name in brackets: zone 3 named Stairs reads 3
                // (Stairs). The null-conditional call gives 3 () when the zone has no name, but
                // InZoneID itself must not be null.
                TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_007, Value = dev.InZoneID.ID.ToString() + " (" + dev.InZoneID.ZoneName?.ToString() + ")" };
                TheNewItem.Name = "Device_Edit_007" + dev.GetTypeAddress();
                TheDict.Add(TheNewItem.Name, TheNewItem);
            }

            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_003, Value = dev.GetLocation(0) };
            TheNewItem.Name = "Device_Edit_003" + dev.GetTypeAddress();
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // The hardware entry also keeps a reference to the device itself in Device, so whoever
            // reads the entry can reach the device object.
            if (IncludeSKU == true)
            {
                TheNewItem = new InfoStruct { Property = Properties.Resources.CIE_HardwareSettings, Value = dev.SKU_Number, Device=dev };
                TheNewItem.Name = "CIE_HardwareSettings" + dev.GetTypeAddress();
                TheDict.Add(TheNewItem.Name, TheNewItem);
            }

            // The parent's address is appended only when the parent's runtime type is exactly
            // RangeExtender, since the test uses GetType rather than is. A range extender parent
            // at address 5 reads as its description, a space and 5; any other parent reads as its
            // description followed by a space.
            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_008, Value = dev.GetParentDevice().Description + " " + ((dev.GetParentDevice().GetType() == typeof(RangeExtender)) ? dev.GetParentDevice().GetAddress().ToString() : "") };
            TheNewItem.Name = "Device_Edit_008" + dev.GetTypeAddress();
            TheDict.Add(TheNewItem.Name, TheNewItem);

            // Only the three dual detector types add detection entries; all other device types
            // skip this switch.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.DualDetector:
                case DeviceTypeSettings.DualDetectorSounder:
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                    // The detection type is read from Inputs[0], which must be an Input_Detector.
                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_016a, Value = ((Input_Detector)dev.Inputs[0]).InputDetectionType.Description };
                    TheNewItem.Name = "Device_Edit_005_I" + dev.GetTypeAddress();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    // Smoke sensitivity is read from Inputs[1] for smoke and heat, or smoke only,
                    // each under its own key. Heat only stores the not-in-use text, and any other
                    // detection type adds no smoke entry.
                    switch (((Input_Detector)dev.Inputs[0]).InputDetectionType.Value)
                    {
                        case DetectionTypes.SmokeAndHeat:
                            Input_Detector SmDet1 = (Input_Detector)dev.Inputs[1];

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_017, Value = SmDet1.SmokeSenseSet.Description };
                            TheNewItem.Name = "Device_Edit_017" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            break;

                        case DetectionTypes.SmokeOnly:
                            SmDet1 = (Input_Detector)dev.Inputs[1];

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_017, Value = SmDet1.SmokeSenseSet.Description };
                            TheNewItem.Name = "Device_Edit_017_1" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);

                            break;

                        // No input is read for heat only; the value is the fixed not-in-use
                        // resource string.
                        case DetectionTypes.HeatOnly:

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_017, Value = Properties.Resources.SystemOptions_NotInUse };
                            TheNewItem.Name = "Device_Edit_017_2" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            break;
                    }

                    // Heat sensitivity is read from Inputs[0], the same input that holds the
                    // detection type. Smoke only stores the not-in-use text.
                    switch (((Input_Detector)dev.Inputs[0]).InputDetectionType.Value)
                    {
                        case DetectionTypes.SmokeAndHeat:
                            Input_Detector SmDet2 = (Input_Detector)dev.Inputs[0];

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_018, Value = SmDet2.HeatSensSet.Description };
                            TheNewItem.Name = "Device_Edit_018" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            break;

                        case DetectionTypes.HeatOnly:
                            SmDet2 = (Input_Detector)dev.Inputs[0];

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_018, Value = SmDet2.HeatSensSet.Description };
                            TheNewItem.Name = "Device_Edit_018_1" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            break;

                        case DetectionTypes.SmokeOnly:

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_018, Value = Properties.Resources.SystemOptions_NotInUse };
                            TheNewItem.Name = "Device_Edit_018_2" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            break;
                    }
                    break;
            }

            // The five sounder types enter here; the inner switch then adds a set of entries that
            // differs by type. DualDetectorSounder and DualDetectorSounderBeacon can add entries
            // in both this switch and the detector switch above.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.Sounder:
                case DeviceTypeSettings.SounderBeacon:
                case DeviceTypeSettings.DualDetectorSounder:
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                case DeviceTypeSettings.InfoSounderBeacon:

                    switch (dev.DeviceType.Value)
                    {
                        case DeviceTypeSettings.DualDetectorSounder:

                            // The dual detector sounder adds volume, self sound mode, stand-alone
                            // tone and sounder delay, all from Outputs[0] cast to Output_Sounder.
                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_011, Value = ((Output_Sounder)dev.Outputs[0]).Volume.Description };
                            TheNewItem.Name = "Device_Edit_011" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_019, Value = ((Output_Sounder)dev.Outputs[0]).SelfSoundMode.Description };
                            TheNewItem.Name = "Device_Edit_019" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_020, Value = ((Output_Sounder)dev.Outputs[0]).StandAloneTone.Description };
                            TheNewItem.Name = "Device_Edit_020" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_012, Value = ((Output_Sounder)dev.Outputs[0]).IndividualSounderDelay.Description };
                            TheNewItem.Name = "Device_Edit_012" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            break;

                        case DeviceTypeSettings.DualDetectorSounderBeacon:

                            // The audible or visual mode is stored first, then the switch below
                            // adds the entries that fit that mode.
                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_013, Value = ((Output_Sounder)dev.Outputs[0]).AudVis.Description };
                            TheNewItem.Name = "Device_Edit_013_1" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);

                            // Beacon only adds the beacon delay; sounder and beacon adds volume,
                            // self sound mode, tone and beacon delay; sounder only adds volume,
                            // self sound mode and tone. Any other mode adds nothing more.
                            switch (((Output_Sounder)dev.Outputs[0]).AudVis.Value)
                            {
                                case AudibleVisualType.BeaconOnly:
                                    // The beacon delay comes from Outputs[1], which must be an
                                    // Output_Beacon; the sounder settings stay on Outputs[0].
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_015, Value = ((Output_Beacon)dev.Outputs[1]).IndividualBeaconDelay.Description };
                                    TheNewItem.Name = "Device_Edit_015_1" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;

                                case AudibleVisualType.SounderBeacon:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_011, Value = ((Output_Sounder)dev.Outputs[0]).Volume.Description };
                                    TheNewItem.Name = "Device_Edit_011_1" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_019, Value = ((Output_Sounder)dev.Outputs[0]).SelfSoundMode.Description };
                                    TheNewItem.Name = "Device_Edit_019_1" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_020, Value = ((Output_Sounder)dev.Outputs[0]).StandAloneTone.Description };
                                    TheNewItem.Name = "Device_Edit_020_1" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_015, Value = ((Output_Beacon)dev.Outputs[1]).IndividualBeaconDelay.Description };
                                    TheNewItem.Name = "Device_Edit_015_2" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;

                                case AudibleVisualType.SounderOnly:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_011, Value = ((Output_Sounder)dev.Outputs[0]).Volume.Description };
                                    TheNewItem.Name = "Device_Edit_011_2" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_019, Value = ((Output_Sounder)dev.Outputs[0]).SelfSoundMode.Description };
                                    TheNewItem.Name = "Device_Edit_019_2" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_020, Value = ((Output_Sounder)dev.Outputs[0]).StandAloneTone.Description };
                                    TheNewItem.Name = "Device_Edit_020_2" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;
                            }
                            break;

                        case DeviceTypeSettings.SounderBeacon:

                            // The sounder beacon follows the same pattern but stores sounder delay
                            // instead of self sound mode and tone.
                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_013, Value = ((Output_Sounder)dev.Outputs[0]).AudVis.Description };
                            TheNewItem.Name = "Device_Edit_013_2" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            switch (((Output_Sounder)dev.Outputs[0]).AudVis.Value)
                            {
                                case AudibleVisualType.BeaconOnly:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_015, Value = ((Output_Beacon)dev.Outputs[1]).IndividualBeaconDelay.Description };
                                    TheNewItem.Name = "Device_Edit_015_3" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;

                                case AudibleVisualType.SounderBeacon:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_011, Value = ((Output_Sounder)dev.Outputs[0]).Volume.Description };
                                    TheNewItem.Name = "Device_Edit_011_3" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_012, Value = ((Output_Sounder)dev.Outputs[0]).IndividualSounderDelay.Description };
                                    TheNewItem.Name = "Device_Edit_012_1" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_015, Value = ((Output_Beacon)dev.Outputs[1]).IndividualBeaconDelay.Description };
                                    TheNewItem.Name = "Device_Edit_015_4" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;

                                case AudibleVisualType.SounderOnly:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_011, Value = ((Output_Sounder)dev.Outputs[0]).Volume.Description };
                                    TheNewItem.Name = "Device_Edit_011_5" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_012, Value = ((Output_Sounder)dev.Outputs[0]).IndividualSounderDelay.Description };
                                    TheNewItem.Name = "Device_Edit_012_2" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;
                            }

                            // Added after the mode switch, so this entry appears for every sounder
                            // beacon whatever its mode.
                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_054, Value = ((Output_Sounder)dev.Outputs[0]).IS3218Mode.Description };
                            TheNewItem.Name = "Device_Edit_054_2" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);

                            break;

                        case DeviceTypeSettings.InfoSounderBeacon:

                            // The info sounder beacon is like the sounder beacon without the mode
                            // entry after the switch; its sounder only mode stores just the
                            // sounder delay.
                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_013, Value = ((Output_Sounder)dev.Outputs[0]).AudVis.Description };
                            TheNewItem.Name = "Device_Edit_013_3" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            switch (((Output_Sounder)dev.Outputs[0]).AudVis.Value)
                            {
                                case AudibleVisualType.BeaconOnly:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_015, Value = ((Output_Beacon)dev.Outputs[1]).IndividualBeaconDelay.Description };
                                    TheNewItem.Name = "Device_Edit_015_5" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;

                                case AudibleVisualType.SounderBeacon:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_011, Value = ((Output_Sounder)dev.Outputs[0]).Volume.Description };
                                    TheNewItem.Name = "Device_Edit_011_4" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_012, Value = ((Output_Sounder)dev.Outputs[0]).IndividualSounderDelay.Description };
                                    TheNewItem.Name = "Device_Edit_012_2" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);

                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_015, Value = ((Output_Beacon)dev.Outputs[1]).IndividualBeaconDelay.Description };
                                    TheNewItem.Name = "Device_Edit_015_6" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;

                                case AudibleVisualType.SounderOnly:
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_012, Value = ((Output_Sounder)dev.Outputs[0]).IndividualSounderDelay.Description };
                                    TheNewItem.Name = "Device_Edit_012_3" + dev.GetTypeAddress();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                    break;
                            }
                            break;

                        case DeviceTypeSettings.Sounder:

                            // A plain sounder always adds volume and sounder delay from
                            // Outputs[0].
                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_011, Value = ((Output_Sounder)dev.Outputs[0]).Volume.Description };
                            TheNewItem.Name = "Device_Edit_011_5" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_012, Value = ((Output_Sounder)dev.Outputs[0]).IndividualSounderDelay.Description };
                            TheNewItem.Name = "Device_Edit_012_4" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                            break;
                                
                    }
                    break;
            }

            // Input entries: a dual IO unit adds the second input's text, and an info single IO
            // unit adds two in-use flags and the second input's text. Both read Inputs[1], so
            // those devices must have at least two inputs.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.DualIOUnit:
                    // The value is the first location text of the second input, cast to
                    // Input_Input.
                    InfoStruct TheNewInput = new InfoStruct { Property = Properties.Resources.PanelOptions_Input2Text, Value = ((Input_Input)dev.Inputs[1]).LocationTexts[0].ToString() };
                    TheNewInput.Name = "PanelOptions_Input2Text" + dev.GetTypeAddress();
                    TheDict.Add(TheNewInput.Name, TheNewInput);
                    break;

                case DeviceTypeSettings.InfoSingleIOUnit:
                    TheNewInput = new InfoStruct { Property = Properties.Resources.Device_Edit_028_1, Value = ((Input_Input)dev.Inputs[0]).InputInUse.Description };
                    TheNewInput.Name = "Device_Edit_028" + dev.GetTypeAddress();
                    TheDict.Add(TheNewInput.Name, TheNewInput);

                    TheNewInput = new InfoStruct { Property = Properties.Resources.Device_Edit_028_2, Value = ((Input_Input)dev.Inputs[1]).InputInUse.Description };
                    TheNewInput.Name = "Device_Edit_028_M_" + dev.GetTypeAddress();
                    TheDict.Add(TheNewInput.Name, TheNewInput);

                    TheNewInput = new InfoStruct { Property = Properties.Resources.PanelOptions_Input2Text, Value = ((Input_Input)dev.Inputs[1]).LocationTexts[0].ToString() };
                    TheNewInput.Name = "PanelOptions_Input2Text_M_" + dev.GetTypeAddress();
                    TheDict.Add(TheNewInput.Name, TheNewInput);
                    break;
            }

            // Output entries for dual IO units, and zone and address lists for remote indicators,
            // and timed release settings for smart doors.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.DualIOUnit:
                    InfoStruct TheNewOutput;

                    // The fire or fault type of output 1 is added only from firmware 5.0.0 on;
                    // Fire devices store the fire fault type and Info devices the alert fault
                    // type, under one shared key, since a device has only one of these types.
                    if (TheCompareConfig.GetCIEDevice().FirmwareLevel >= new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        switch (dev.FireInfoType.Value)
                        {
                            case FireInfoType.Fire:
                                TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_050, Value = ((Output_Output)dev.Outputs[0]).OutputFireFaultType.Description };
                                TheNewOutput.Name = "Device_Edit_050_1_" + dev.GetTypeAddress();
                                TheDict.Add(TheNewOutput.Name, TheNewOutput);
                                break;

                            case FireInfoType.Info:
                                TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_050, Value = ((Output_Output)dev.Outputs[0]).OutputAlertFaultType.Description };
                                TheNewOutput.Name = "Device_Edit_050_1_" + dev.GetTypeAddress();
                                TheDict.Add(TheNewOutput.Name, TheNewOutput);
                                break;
                        }
                    }

                    // Output off, location text and output delay are added for output 1 at any
                    // firmware level.
                    TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_024, Value = ((Output_Output)dev.Outputs[0]).OutputOff.Description };
                    TheNewOutput.Name = "Device_Edit_024_1_" + dev.GetTypeAddress();
                    TheDict.Add(TheNewOutput.Name, TheNewOutput);

                    TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_040, Value = ((Output_Output)dev.Outputs[0]).LocationTexts[0].ToString() };
                    TheNewOutput.Name = "Device_Edit_040" + dev.GetTypeAddress();
                    TheDict.Add(TheNewOutput.Name, TheNewOutput);

                    TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_025, Value = ((Output_Output)dev.Outputs[0]).IndividualOutputDelay.Description };
                    TheNewOutput.Name = "Device_Edit_025" + dev.GetTypeAddress();
                    TheDict.Add(TheNewOutput.Name, TheNewOutput);

                    // The same firmware 5.0.0 check, now for the second output in Outputs[1].
                    if (TheCompareConfig.GetCIEDevice().FirmwareLevel >= new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        switch (dev.FireInfoType.Value)
                        {
                            case FireInfoType.Fire:
                                TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_050, Value = ((Output_Output)dev.Outputs[1]).OutputFireFaultType.Description };
                                TheNewOutput.Name = "Device_Edit_050_2_" + dev.GetTypeAddress();
                                TheDict.Add(TheNewOutput.Name, TheNewOutput);
                                break;

                            case FireInfoType.Info:
                                TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_050, Value = ((Output_Output)dev.Outputs[1]).OutputAlertFaultType.Description };
                                TheNewOutput.Name = "Device_Edit_050_2_" + dev.GetTypeAddress();
                                TheDict.Add(TheNewOutput.Name, TheNewOutput);
                                break;
                        }
                    }

                    // The second output's off entry uses its own label resource but keeps the
                    // Device_Edit_024 key pattern with _2_.
                    TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_061, Value = ((Output_Output)dev.Outputs[1]).OutputOff.Description };
                    TheNewOutput.Name = "Device_Edit_024_2_" + dev.GetTypeAddress();
                    TheDict.Add(TheNewOutput.Name, TheNewOutput);

                    TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_041, Value = ((Output_Output)dev.Outputs[1]).LocationTexts[0].ToString() };
                    TheNewOutput.Name = "Device_Edit_041" + dev.GetTypeAddress();
                    TheDict.Add(TheNewOutput.Name, TheNewOutput);

                    TheNewOutput = new InfoStruct { Property = Properties.Resources.Device_Edit_025, Value = ((Output_Output)dev.Outputs[1]).IndividualOutputDelay.Description };
                    TheNewOutput.Name = "Device_Edit_025_2" + dev.GetTypeAddress();
                    TheDict.Add(TheNewOutput.Name, TheNewOutput);
                    break;

                // A remote indicator adds its checked zones only when zonal mode is enabled, and
                // its checked device addresses in every case.
                case DeviceTypeSettings.RemoteIndicator:
                    if (((RemoteIndicator)dev).IndicatorZonal.Value == EnableDisableSettings.Enabled)
                    {
                        BindingList<RIMIndicatorData> Zones = ((RemoteIndicator)dev).RIMZonesList;

                        // Only checked entries count; the count decides which of three key forms
                        // is used below.
                        int ZonesCount = Zones.Count(x => x.IsChecked);

                        // With two or more checked zones, each gets its own key ending in the
                        // zone's Address; zones 2 and 4 checked give keys ending _2 and _4.
                        if (ZonesCount > 1)
                        {
                            foreach (RIMIndicatorData zone in Zones)
                            {
                                if (zone.IsChecked==true)
                                {
                                    TheNewItem = new InfoStruct { Property = Properties.Resources.Zone_Fire, Value = zone.Name };
                                    TheNewItem.Name = "RIMZoneFire_" + dev.GetTypeAddress() + "_" + zone.Address.ToString();
                                    TheDict.Add(TheNewItem.Name, TheNewItem);
                                }
                            }
                        }
                        else
                        {
                            // Looked up before the count test; when no zone is checked this is
                            // null but is not used in that branch.
                            RIMIndicatorData zone = Zones.FirstOrDefault(x => x.IsChecked);

                            // A single checked zone is stored under a key ending in _0, not in its
                            // address, so a lone zone at address 7 still ends in _0.
                            if (ZonesCount == 1)
                            {
                                TheNewItem = new InfoStruct { Property = Properties.Resources.Zone_Fire, Value = zone.Name };
                                TheNewItem.Name = "RIMZoneFire_" + dev.GetTypeAddress() + "_0";
                                TheDict.Add(TheNewItem.Name, TheNewItem);
                            }
                            else
                            {
                                // With no zone checked, the value is the fixed text None and the
                                // key has no suffix after the type address.
                                TheNewItem = new InfoStruct { Property = Properties.Resources.Zone_Fire, Value = "None" };
                                TheNewItem.Name = "RIMZoneFire_" + dev.GetTypeAddress();
                                TheDict.Add(TheNewItem.Name, TheNewItem);
                            }
                        }
                    }

                    // The address list is read whether or not zonal mode is enabled.
                    BindingList<RIMIndicatorData> Addresses = ((RemoteIndicator)dev).RIMAddressesList;

                    int AddressesCount = Addresses.Count(x => x.IsChecked);

                    // With two or more checked addresses, each gets a key ending in its own
                    // Address.
                    if (AddressesCount > 1)
                    {
                        foreach (RIMIndicatorData address in Addresses)
                        {
                            if (address.IsChecked == true)
                            {
                                TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_035, Value = address.Name };
                                TheNewItem.Name = "RIMFireDev_" + dev.GetTypeAddress() + "_" + address.Address.ToString();
                                TheDict.Add(TheNewItem.Name, TheNewItem);
                            }
                        }
                    }
                    else
                    {
                        if (AddressesCount == 1)
                        {
                            // Unlike the zone list, a single checked address keeps its own address
                            // in the key.
                            RIMIndicatorData address = Addresses.FirstOrDefault(x => x.IsChecked);

                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_035, Value = address.Name };
                            TheNewItem.Name = "RIMFireDev_" + dev.GetTypeAddress() + "_" + address.Address.ToString();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                        }
                        else
                        {
                            // With no address checked, the value is None and the key ends at the
                            // type address.
                            TheNewItem = new InfoStruct { Property = Properties.Resources.Device_Edit_035, Value = "None" };
                            TheNewItem.Name = "RIMFireDev_" + dev.GetTypeAddress();
                            TheDict.Add(TheNewItem.Name, TheNewItem);
                        }
                    }
                    break;

                // A smart door adds its daily timed release and plunger release monitor settings,
                // read after casting the device to SmartDoor.
                case DeviceTypeSettings.SmartDoor:
                    TheNewItem = new InfoStruct { Property = Properties.Resources.SmartDoor_IndivTimed, Value = ((SmartDoor)dev).IndividualDailyTimedRelease.Description };
                    TheNewItem.Name = "SmartDoor_IndivTimed_" + dev.GetTypeAddress();
                    TheDict.Add(TheNewItem.Name, TheNewItem);

                    TheNewItem = new InfoStruct { Property = Properties.Resources.SmartDoor_PlungerRelease, Value = ((SmartDoor)dev).PlungerReleaseMonitor.Description };
                    TheNewItem.Name = "SmartDoor_PlungerRelease_" + dev.GetTypeAddress();
                    TheDict.Add(TheNewItem.Name, TheNewItem);
                    break;
            }
        }
    }
}
