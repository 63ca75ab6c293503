/*
 * Turns the CIE panel's configuration into a flat, ordered list of PrintLine entries that follows
 * the tool's tabs: General, Panel, System, Radio Channels, Users, Zones, Account, then Connection
 * Setup, fire devices and info devices. Each entry carries a nesting level and a text that joins a
 * resource label to the current value with a backtick. The method reads everything from the device
 * returned by GetCIEDevice, plus members of this class such as Zones, SystemTimeOffset and
 * SystemTimeZone. It also stores the print font in the shared font field. It uses the printer
 * settings to work out how many text rows fit on a page, which the device sections use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace QuadeTo
{
    public partial class Configuration : DependencyObject, IDisposable
    {
        #region Configuration Printable Docliate - Walk the Config Tools data tree display items for printing
        /// <summary>
        /// Take the object model and convert it into a list of displayable items
        /// This allows the pretty printer to layout the items in properly sized paragraphs for display and printing
        /// </summary>
        public List<PrintLine> FlattenCIEConfig(System.Drawing.Printing.PrinterSettings TheSettings)
        {
            // Every label and value pair is joined with this backtick into one string, so a single
            // PrintLine carries both halves. Label text that itself contains a backtick would add
            // an extra split point.
            string DELIM = "`";
            // This sets the class-level font field, not a local, so the object keeps this font
            // after the call returns. The row count below is derived from this font's line height,
            // so changing the face or size here changes the rows per page.
            font = new System.Drawing.Font("Verdana", 8);
            // The device is fetched once into TheCIE, and most values are read from it. A few
            // lines below call GetCIEDevice again for the description, identity and channel
            // checks.
            CaldaTia.CIE TheCIE = GetCIEDevice();
            // The PrintDocument is used only to read the page geometry that the given printer
            // settings imply. Nothing is printed through it here.
            PrintDocument pd = new PrintDocument();
            pd.PrinterSettings = TheSettings;
            var printableArea = pd.DefaultPageSettings.PrintableArea;
            // Despite its name, this is the usable vertical space on a page: the printable area
            // height minus the top and bottom margins. For example, 1100 minus 100 and 100 gives
            // 900.
            float pageBottomMargin = printableArea.Height - pd.DefaultPageSettings.Margins.Top - pd.DefaultPageSettings.Margins.Bottom;
            // This gives the text rows per page, two fewer than fit. For example, 900 divided by a
            // line height of 13 is 69.2, which truncates to 69, and 69 minus 2 is 67. The result
            // must be at least 1, because it is later used as a modulo divisor for the fire device
            // section.
            int rows = (int)(pageBottomMargin / font.GetHeight()) - 2;
            List<PrintLine> printableContent = new List<PrintLine>();

            // Only users whose CodeFeature is exactly access level 2 are collected, sorted by
            // UserNumber. Users at any other level never appear in the printout. The list is built
            // before any lines are added, and an empty list just leaves the level 2 heading with
            // nothing under it.
            List<BrabeTra.User> lvl2verylimitedUsers = TheCIE.UserList
                .Where(Usr => Usr.CodeFeature.Value == BrabeTra.AccessLevels.AccessLevel2)
                .OrderBy(Usr => Usr.UserNumber).ToList();
            // This is the same selection as the line above, for access level 3, also ordered by
            // UserNumber.
            List<BrabeTra.User> lvl3limitedUsers = TheCIE.UserList
                .Where(Usr => Usr.CodeFeature.Value == BrabeTra.AccessLevels.AccessLevel3)
                .OrderBy(Usr => Usr.UserNumber).ToList();

            // Level 0 is used only for this title line, the device description. Levels 1 to 4
            // below nest tab, group, setting and per-user detail in that order.
            printableContent.Add(new PrintLine(0, GetCIEDevice().Description, true));

            // The General tab lines follow. SKU_Number is looked up twice through the SKU manager,
            // once for the voltage and once for the fascia language.
            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.CIE_General_Tab, true));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.CIE_General_SystemIdent + DELIM + GetCIEDevice().GetIdent().ToString()));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.CIE_General_SoftwarePack + DELIM + TheCIE.Software_Package.Description));
            // The front screen text is the first entry of LocationTexts. Other location texts are
            // fetched later through GetLocation with indexes 1, 2 and 3.
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.CIE_General_FrontScreen + DELIM + TheCIE.LocationTexts[0]));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.CIE_VoltageSelection + DELIM + Form1.TheSKUManager.GetValidSKUbySKU_Number(TheCIE.SKU_Number).Voltage.Description));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.CIE_FasciaLanguage + DELIM + Form1.TheSKUManager.GetValidSKUbySKU_Number(TheCIE.SKU_Number).Language.Description));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.CIE_HardwareSettings + DELIM + TheCIE.SKU_Number));

            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.CIE_Panel_Tab, true));

            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelOptions_SystemTime, true));
            // Time and date are shown as the PC clock at the moment of building plus
            // SystemTimeOffset. Two printouts taken at different moments therefore show different
            // times. Both are formatted in the current culture's short patterns.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Time + DELIM + DateTime.Now.Add(SystemTimeOffset).ToShortTimeString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Date + DELIM + DateTime.Now.Add(SystemTimeOffset).ToShortDateString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_DateFormat + DELIM + TheCIE.SysTimeDateFormat.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_TimeZone + DELIM + SystemTimeZone));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_UpdateComms + DELIM + TheCIE.SystimeUpdateViaCommsModule.Description));

            // The SmartDoor group is printed only when the panel firmware is at least 6.0.0 for
            // the SmartCellCIE panel type. On older firmware the whole group, heading included, is
            // left out.
            if (TheCIE.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.SmartDoor_GroupBox, true));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SmartDoor_ReleaseRequired + DELIM + TheCIE.SmartDoorReleaseTimeRequired.Description));
                // ReleaseTime is printed as a short time only; any date part it carries is not
                // shown.
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SmartDoor_ReleaseTime + DELIM + TheCIE.ReleaseTime.ToShortTimeString()));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SmartDoor_DaysOfWeek + DELIM + TheCIE.SmartDoorDaysOfWeekText));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SmartDoor_AllReleased + DELIM + TheCIE.SmartDoorAllReleased.Description));
            }

            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelOptions_Maintenance, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_MaintReminder + DELIM + TheCIE.MaintenanceReminder.Description));
            // Only the date part of MaintenanceDate is printed, in the current culture's short
            // date format.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_MaintDate + DELIM + TheCIE.MaintenanceDate.ToShortDateString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_MaintMsg + DELIM + TheCIE.MaintenanceMessage.ToString()));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelOptions_ControlPanel, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_SilBeforeReset + DELIM + TheCIE.ButtonSilenceBeforeReset.Description));
            // FunctionButtons is indexed at 0 and 1 for the two function keys, so it must hold at
            // least two entries.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Func1 + DELIM + TheCIE.FunctionButtons[0].Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Func2 + DELIM + TheCIE.FunctionButtons[1].Description));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelOptions_ControlBuzzer, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_BuzzFire + DELIM + TheCIE.Buzzer_Alarm.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_BuzzFault + DELIM + TheCIE.Buzzer_Fault.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_BuzzAlert + DELIM + TheCIE.Buzzer_Information_Alerts.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_BuzzInfoFault + DELIM + TheCIE.Buzzer_Information_Faults.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_KeyVol + DELIM + TheCIE.Buzzer_Keypad.Description));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelOptions_ControlDelays, true));
            // The "mm\:ss" format prints only minutes and seconds, with the colon escaped as a
            // literal. For example, 90 seconds prints as 01:30. Any hours part is not shown, so 1
            // hour 5 minutes would print as 05:00.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_DelayTime1 + DELIM + TheCIE.FireDelayTime.ToString("mm\\:ss")));
            // The second fire delay exists only from firmware 6.0.0 on SmartCellCIE. Without this
            // check its line would be printed for panels that do not have the setting.
            if (TheCIE.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_2ndDelayTime1 + DELIM + TheCIE.Fire2ndDelayTime.ToString("mm\\:ss")));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_FireRlyDelay + DELIM + TheCIE.DelayFireRelay.Description));
            // Two resource strings are joined with a space to form one label, and only then is the
            // backtick added before the value.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_SoundDelay + " " + QuadeTo.Properties.Resources.PanelOptions_SoundDelay1 + DELIM + TheCIE.DelayGlobalSoundersAndOutputs.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_FaultRlyDelay + DELIM + TheCIE.DelayFaultRelay.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_FaultDelay + DELIM + TheCIE.FaultDelayTime.ToString("mm\\:ss")));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_SilenceOutputsEnable + DELIM + TheCIE.DelayGlobalSilence.Description));
            // This label is also built from two resource strings joined by a space. The value uses
            // the same minutes:seconds format, so hours are dropped here too.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_DelayToSilence1 + " " + QuadeTo.Properties.Resources.PanelOptions_DelayToSilence2 + DELIM + TheCIE.AlarmToSilenceDelay.ToString("mm\\:ss")));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelOptions_Hardwired, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Input1Type + DELIM + TheCIE.PanelIOType1.Description));
            // The input zone is printed by its zone name.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_InputZone + DELIM + TheCIE.PanelIOZone1.ZoneName.ToString()));
            // The non-latching option for input 1 is printed only from firmware 6.1.0 on
            // SmartCellCIE, a higher threshold than the 6.0.0 used for the other gated items.
            if (TheCIE.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 1, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_NonLatching1 + DELIM + TheCIE.PanelIOLatching1.Description));
            }
            // Input 1's text comes from location index 2, input 2's text from index 3 and the
            // panel name from index 1.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Input1Text + DELIM + TheCIE.GetLocation(2)));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Input2Type + DELIM + TheCIE.PanelIOType2.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_InputZone + DELIM + TheCIE.PanelIOZone2.ZoneName.ToString()));
            // This is the same 6.1.0 gate as for input 1, applied to input 2's non-latching line.
            if (TheCIE.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 1, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_NonLatching2 + DELIM + TheCIE.PanelIOLatching2.Description));
            }
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_Input2Text + DELIM + TheCIE.GetLocation(3)));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelOptions_OtherOpts, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_EnergySave + DELIM + TheCIE.EnergySaveMode.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_FaultEvntLatch + DELIM + TheCIE.FaultsLatching.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_ZonalOverride + DELIM + TheCIE.ZoneDisplayOverride.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PanelOptions_PanelName + DELIM + TheCIE.GetLocation(1)));

            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.CIE_System_Tab, true));

            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.SystemOptions_ToneSelect, true));
            // Each tone line is built from the tone's numeric value in three steps. The value is
            // turned into text, a resource key is formed as "ToneNames_" plus that text, and the
            // key is looked up in the current UI culture. For example, value 3 gives the key
            // "ToneNames_3" and the line "Tone 3  " followed by the localized name. If no resource
            // has that key, GetString returns null and the line ends after the number and the two
            // spaces.
            string firetone = TheCIE.FireTone.Value.ToString();
            string firetonename = "ToneNames_" + firetone;
            string firetone2 = "Tone " + firetone + "  " + QuadeTo.Properties.Resources.ResourceManager.GetString(firetonename, System.Globalization.CultureInfo.CurrentUICulture);
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_FireTone + DELIM + firetone2));
            // The two-stage (alert) tone uses the same key-building lookup as the fire tone.
            string twostagetone = TheCIE.AlertTone.Value.ToString();
            string twostagetonename = "ToneNames_" + twostagetone;
            string twostagetone2 = "Tone " + twostagetone + "  " + QuadeTo.Properties.Resources.ResourceManager.GetString(twostagetonename, System.Globalization.CultureInfo.CurrentUICulture);
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_TwoStageTone + DELIM + twostagetone2));
            // The information tone follows the same pattern, so an unknown tone value again leaves
            // only the number.
            string infotone = TheCIE.InformationTone.Value.ToString();
            string infotonename = "ToneNames_" + infotone;
            string infotone2 = "Tone " + infotone + "  " + QuadeTo.Properties.Resources.ResourceManager.GetString(infotonename, System.Globalization.CultureInfo.CurrentUICulture);
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_InfoTone + DELIM + infotone2));

            // The group heading and its single setting share the SystemOptions_SounderDur label,
            // so the same text appears at level 2 and level 3.
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.SystemOptions_SounderDur, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_SounderDur + DELIM + TheCIE.ResoundSounderDuration.Description));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.SystemOptions_DeviceLED, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_DeviceHealthy + DELIM + TheCIE.DeviceHealthyLED.Description));
            // The coincidence options group follows the same pattern: one heading and one line
            // with the same label.
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.SystemOptions_CoincOptions, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_CoincOptions + DELIM + TheCIE.Coincidence.Description));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.SystemOptions_SounderMode, true));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_SounderMode1 + DELIM + TheCIE.ResoundSounderOperation.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Override + DELIM + TheCIE.ManualCallpointOverride.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_ResoundSame + DELIM + TheCIE.ResoundInSameZone.Description));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_ResoundOther + DELIM + TheCIE.ResoundInOtherZone.Description));

            // Each of the five radio channels is printed in one of two ways. When the stored
            // ChannelUsed value is 4096, the channel number is taken from the matching ChannelAuto
            // property and followed by the localized Auto label in brackets. Otherwise ChannelUsed
            // itself is printed.
            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.SystemOptions_RadioChannels, true));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.SystemOptions_RadioChannelsInUse, true));
            // The comparison reads ChannelUsed1 from a fresh GetCIEDevice call, but the printed
            // values come from TheCIE.
            if (GetCIEDevice().ChannelUsed1 == 4096)
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel1 + DELIM + TheCIE.ChannelAuto1.ToString() + "    (" + QuadeTo.Properties.Resources.Channels_Auto + ")"));
            else
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel1 + DELIM + TheCIE.ChannelUsed1.ToString()));
            if (GetCIEDevice().ChannelUsed2 == 4096)
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel2 + DELIM + TheCIE.ChannelAuto2.ToString() + "    (" + QuadeTo.Properties.Resources.Channels_Auto + ")"));
            else
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel2 + DELIM + TheCIE.ChannelUsed2.ToString()));
            if (GetCIEDevice().ChannelUsed3 == 4096)
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel3 + DELIM + TheCIE.ChannelAuto3.ToString() + "    (" + QuadeTo.Properties.Resources.Channels_Auto + ")"));
            else
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel3 + DELIM + TheCIE.ChannelUsed3.ToString()));
            if (GetCIEDevice().ChannelUsed4 == 4096)
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel4 + DELIM + TheCIE.ChannelAuto4.ToString() + "    (" + QuadeTo.Properties.Resources.Channels_Auto + ")"));
            else
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel4 + DELIM + TheCIE.ChannelUsed4.ToString()));
            if (GetCIEDevice().ChannelUsed5 == 4096)
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel5 + DELIM + TheCIE.ChannelAuto5.ToString() + "    (" + QuadeTo.Properties.Resources.Channels_Auto + ")"));
            else
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.SystemOptions_Channel5 + DELIM + TheCIE.ChannelUsed5.ToString()));

            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.CIE_User_Tab, true));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PinMode_Heading, true));
            // The pin mode line is at setting level 3 but is passed the same true flag as the
            // headings.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.PinMode_Setting + DELIM + TheCIE.PinMode.Description, true));

            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.AccessLevels_AccessLevel2, true));
            // For each selected user, the output is a user heading line followed by eight
            // permission lines at level 4. Each permission shows the localized Enabled or Disabled
            // text according to its boolean flag.
            foreach (var user in lvl2verylimitedUsers)
            { 
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.UserManagement_User + DELIM + user.UserHeading, true));
                // A null UserName becomes an empty value after the backtick, because the
                // null-conditional call yields null and string concatenation treats null as empty.
                printableContent.Add(new PrintLine(4, QuadeTo.Properties.Resources.UserManagement_UserName + DELIM + user.UserName?.ToString(), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_SoundAlarms + DELIM + (user.SoundAlarmsButton ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_SilenceAlarms + DELIM + (user.SilenceAlarmsButton ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_Reset + DELIM + (user.ResetButton ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_F1Button + DELIM + (user.Function1Button ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_F2Button + DELIM + (user.Function2Button ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_Disable + DELIM + (user.ConfigureDisablements ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_TimeDate + DELIM + (user.SetTimeDate ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_ViewLogs + DELIM + (user.ViewEventLogs ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
            }

            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.AccessLevels_AccessLevel3, true));
            // The access level 3 users get exactly the same eight-line layout as the level 2 loop
            // above, in UserNumber order.
            foreach (var user in lvl3limitedUsers)
            {
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.UserManagement_User + DELIM + user.UserHeading, true));
                printableContent.Add(new PrintLine(4, QuadeTo.Properties.Resources.UserManagement_UserName + DELIM + user.UserName?.ToString(), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_SoundAlarms + DELIM + (user.SoundAlarmsButton ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_SilenceAlarms + DELIM + (user.SilenceAlarmsButton ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_Reset + DELIM + (user.ResetButton ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_F1Button + DELIM + (user.Function1Button ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_F2Button + DELIM + (user.Function2Button ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_Disable + DELIM + (user.ConfigureDisablements ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_TimeDate + DELIM + (user.SetTimeDate ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
                printableContent.Add(new PrintLine(4, QuadeTo.Resources.MoreTextStrings.UserPin_ViewLogs + DELIM + (user.ViewEventLogs ? QuadeTo.Properties.Resources.SystemOptions_Enabled : QuadeTo.Properties.Resources.SystemOptions_Disabled), true));
            }

            // Zones are taken from this configuration's Zones collection, not from TheCIE. Fire
            // zones come first, then info zones, each in the order of its list.
            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.CIE_Zone_Tab, true));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelZoneTabs_Fire, true));
            // Each zone line's label is built from the Device_Edit_007 resource, the zone ID and
            // the Zone_Name resource. The zone's name is the value after the backtick, and a null
            // name prints as empty.
            foreach (var zone in Zones.FireList)
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Device_Edit_007 + " " + zone.ID.ToString() + " " + QuadeTo.Properties.Resources.Zone_Name + DELIM + zone.ZoneName?.ToString()));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.PanelZoneTabs_Info, true));
            foreach (var info in Zones.InfoList)
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Device_Edit_007 + " " + info.ID.ToString() + " " + QuadeTo.Properties.Resources.Zone_Name + DELIM + info.ZoneName?.ToString()));


            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.CIE_Account_Tab, true));
            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Account_gbInstallerID, true));
            // The installer ID is printed only for the internal entry. The address, gateway and
            // connection values below are printed for both entries by the loop.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_InstallerID + DELIM + TheCIE.AccountSettings.InstallerID[CaldaTia.InternalExternalType.Int]));

            printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Account_gbLocation, true));
            // Each address field uses ?.ToString(), so a null field prints as an empty value
            // instead of failing.
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Company + DELIM + TheCIE.AccountSettings.Company?.ToString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Address1 + DELIM + TheCIE.AccountSettings.AddressLine1?.ToString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Address2 + DELIM + TheCIE.AccountSettings.AddressLine2?.ToString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Town + DELIM + TheCIE.AccountSettings.Town?.ToString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_PostCode + DELIM + TheCIE.AccountSettings.PostCode?.ToString()));
            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Country + DELIM + TheCIE.AccountSettings.Country?.ToString()));

            // The loop counts the enum from Int up to Ext inclusive. Each value in between, and
            // each of the two ends, gets its own set of groups. Each group heading carries that
            // entry's description in brackets, so the internal and external blocks can be told
            // apart on paper.
            for (CaldaTia.InternalExternalType internalorexternal = CaldaTia.InternalExternalType.Int; internalorexternal <= CaldaTia.InternalExternalType.Ext; internalorexternal++)
            {
                printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Account_gbPanelIP + " (" + new CaldaTia.InternalExternalSetting(internalorexternal).Description + ")", true));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_IP_Address + DELIM + TheCIE.AccountSettings.IP_Address_CIE[internalorexternal]?.ToString()));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Gateway + DELIM + TheCIE.AccountSettings.Default_Gateway[internalorexternal]?.ToString()));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Netmask + DELIM + TheCIE.AccountSettings.Netmask[internalorexternal]?.ToString()));

                printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Account_gbIPConn + " (" + new CaldaTia.InternalExternalSetting(internalorexternal).Description + ")", true));
                // The values in these groups are concatenated directly without ?.ToString(). A
                // null value still prints as empty, because string concatenation treats null as
                // empty.
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_IP_by_IP + DELIM + TheCIE.AccountSettings.IP_Addresses_via_IP[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Port_by_IP + DELIM + TheCIE.AccountSettings.IP_Ports_via_IP[internalorexternal]));

                printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Account_gbGPRSConn + " (" + new CaldaTia.InternalExternalSetting(internalorexternal).Description + ")", true));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_GPRS_Accesspoint + DELIM + TheCIE.AccountSettings.GPRS_Accesspoint[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_IP_by_GPRS + DELIM + TheCIE.AccountSettings.IP_Addresses_via_GPRS[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_Port_by_GPRS + DELIM + TheCIE.AccountSettings.IP_Ports_via_GPRS[internalorexternal]));

                printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Account_gbOther + " (" + new CaldaTia.InternalExternalSetting(internalorexternal).Description + ")", true));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_PathsList + DELIM + TheCIE.AccountSettings.PathsList[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_ARCName + DELIM + TheCIE.AccountSettings.ARCConfig[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_MACAddress + DELIM + TheCIE.AccountSettings.MAC_Address[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_PanelType + DELIM + TheCIE.AccountSettings.PanelType[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_SIM_GSM_Number + DELIM + TheCIE.AccountSettings.SIM_GSM_Number[internalorexternal]));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Account_ProtocolVersion + DELIM + TheCIE.AccountSettings.ProtocolVersion[internalorexternal]));
            }

            // The Connection Setup tab is printed only from firmware 6.0.0 on SmartCellCIE. It
            // covers the comms settings and the hardware routing group, and on older firmware no
            // part of it appears.
            if (TheCIE.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
            {
                printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.MainMenuItem_ConnectionSetup, true));
                printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Communications_Settings, true));

                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_Services + DELIM + TheCIE.CommsSettings.Services.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_Statistics + DELIM + TheCIE.CommsSettings.Statistics.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_Remote + DELIM + TheCIE.CommsSettings.RemoteConfig.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_ARC + DELIM + TheCIE.CommsSettings.ARCConnection.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_FireFault + DELIM + TheCIE.CommsSettings.ReportingType.Description));
                // Which report strings follow depends on the reporting type. FireFaultReporting
                // prints the default report string cut to at most 40 characters, with no
                // continuation line. ExtendedReporting prints the into-alarm and into-fault
                // strings. Any other reporting type adds no report string lines.
                switch (TheCIE.CommsSettings.ReportingType.Value)
                {
                    case CaldaTia.ARCSettings.FireFaultReporting:
                        // Math.Min keeps the substring inside the string. A 25-character string
                        // prints whole, and a 55-character string prints only its first 40
                        // characters.
                        printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_DefaultReporting + DELIM + TheCIE.CommsSettings.ARCReportString.Substring(0, Math.Min(40, TheCIE.CommsSettings.ARCReportString.Length))));
                        break;
                    case CaldaTia.ARCSettings.ExtendedReporting:

                        // Under extended reporting, a string longer than 40 characters is split
                        // across two lines. The first line holds characters 0 to 39, and a
                        // "(cont.)" line holds the rest. For example, a 55-character string gives
                        // 40 characters on the first line and 15 on the second. A string of
                        // exactly 40 characters produces no continuation line.
                        printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_IntoAlarm + DELIM + TheCIE.CommsSettings.ARCInAlarmString.Substring(0, Math.Min(40, TheCIE.CommsSettings.ARCInAlarmString.Length))));
                        if (TheCIE.CommsSettings.ARCInAlarmString.Length > 40)
                            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_IntoAlarm + " (cont.)" + DELIM + TheCIE.CommsSettings.ARCInAlarmString.Substring(40)));
                        // The into-fault string is split the same way as the into-alarm string,
                        // using the same 40-character limit.
                        printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_IntoFault + DELIM + TheCIE.CommsSettings.ARCInFaultString.Substring(0, Math.Min(40, TheCIE.CommsSettings.ARCInFaultString.Length))));
                        if (TheCIE.CommsSettings.ARCInFaultString.Length > 40)
                            printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_IntoFault + " (cont.)" + DELIM + TheCIE.CommsSettings.ARCInFaultString.Substring(40)));
                        break;
                }

                printableContent.Add(new PrintLine(2, QuadeTo.Properties.Resources.Communications_External, true));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_HwFireRouting + DELIM + TheCIE.CommsSettings.HwFireRoutingOutput.Description));
                // The Communications_FaultInput label is used here for the fire routing input and
                // again below for the fault routing input. Communications_InvertInput appears
                // three times, so on the printout these lines are told apart only by their order.
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_FaultInput + DELIM + TheCIE.CommsSettings.HwFireRoutingInput.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_InvertInput + DELIM + TheCIE.CommsSettings.HwFireRoutingInvert.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_FireAck + DELIM + TheCIE.CommsSettings.HwAckRoutingInput.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_InvertInput + DELIM + TheCIE.CommsSettings.HwAckRoutingInvert.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_HwFaultRouting + DELIM + TheCIE.CommsSettings.HwFaultRoutingOutput.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_FaultInput + DELIM + TheCIE.CommsSettings.HwFaultRoutingInput.Description));
                printableContent.Add(new PrintLine(3, QuadeTo.Properties.Resources.Communications_InvertInput + DELIM + TheCIE.CommsSettings.HwFaultRoutingInvert.Description));
            }

            // Fire devices are listed in address order, and BuildDeviceList adds each device's
            // lines at level 2. The third argument is the current list length modulo the rows per
            // page. For example, with 67 rows and 150 lines already added, it is 150 % 67 = 16.
            // This section depends on rows being at least 1.
            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.AddDevice_Fire, true));
            foreach (CaldaTia.TELLERABasicDevice current in GetDevicesByTypeExcludingParents(CaldaTia.FireInfoType.Fire).OrderBy(dev => dev.GetAddress()))
                printableContent.AddRange(BuildDeviceList(current, 2, printableContent.Count % rows,CaldaTia.DeviceTypeSettings.CIE));
            printableContent.Add(new PrintLine(1, QuadeTo.Properties.Resources.AddDevice_Info, true));

            // Info devices also come in address order, but the third argument here is the raw line
            // count, not reduced by rows. The lines BuildDeviceList returns are appended to the
            // list after each call, so each call sees a larger count.
            foreach (CaldaTia.TELLERABasicDevice current in GetDevicesByTypeExcludingParents(CaldaTia.FireInfoType.Info).OrderBy(dev => dev.GetAddress()))
                printableContent.AddRange(BuildDeviceList(current, 2, printableContent.Count,CaldaTia.DeviceTypeSettings.CIE));
            // The list is returned in the order the lines were built, so the printed layout
            // depends on the order of the Add calls above.
            return printableContent;
        }

        #endregion
    }

}
