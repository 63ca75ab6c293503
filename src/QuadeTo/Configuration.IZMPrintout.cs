/*
 * Builds a flat, ordered list of print lines that describe a zone monitor panel's configuration.
 * FlattenIZMConfig sets the shared font, measures how many lines fit on a page of the given
 * printer, and then appends headings and label/value rows in a fixed order. That order is general
 * identity, panel options, sounder, relay and LED settings, radio channels, and finally each fire
 * device sorted by address. Value rows join a localized resource label and a value with a
 * backtick. Device rows come from BuildDeviceList, which is told how far into the current page the
 * list already runs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Linq;
using System.Security;
using System.Text;
using System.Resources;
using System.Xml.Serialization;
using QuadeTo.Properties;
using CaldaTia;
using Newtonsoft.Json;
using System.Drawing;
using System.Drawing.Printing;


namespace QuadeTo
{
	public partial class Configuration : DependencyObject, IDisposable
	{
		/// <summary>
		/// Returns rows in print order. The first PrintLine argument rises from 0 for the panel
		/// title, through 1 for sections and 2 for groups, to 3 for value rows. Rows passed true
		/// carry only a title text, with no separator.
		/// </summary>
		public List<PrintLine> FlattenIZMConfig(PrinterSettings TheSettings)
		{
			// Placed between label and value so that both travel in a single string for each row.
			const string separator = "`";

			// Assigns the class-level font field rather than a local, so other members using font
			// see Verdana 8 after this call; its height also sets the page size below.
			font = new Font("Verdana", 8f);
			
			PrintDocument doc = new PrintDocument() { PrinterSettings = TheSettings };
			// Usable height divided by one line's height, truncated by the cast, minus two spare
			// lines. For example, a printable height of 1100, margins of 100 each and a font
			// height of 13 give 900 / 13 = 69, and 69 - 2 = 67 lines.
			int LinesPerpage = (int)((doc.DefaultPageSettings.PrintableArea.Height - doc.DefaultPageSettings.Margins.Top - doc.DefaultPageSettings.Margins.Bottom) / font.GetHeight()) - 2;

			List<PrintLine> PrintLines = new List<PrintLine>();

			// GetCIEDevice() is called again for every row, so each value is read from whatever it
			// returns at that moment.
			PrintLines.Add(new PrintLine(0, GetCIEDevice().Description, true));
			PrintLines.Add(new PrintLine(1, Properties.Resources.CIE_General_Tab, true));
			PrintLines.Add(new PrintLine(2, Properties.Resources.CIE_General_SystemIdent + separator + GetCIEDevice().GetIdent()));
			PrintLines.Add(new PrintLine(2, Properties.Resources.CIE_General_SoftwarePack + separator + GetCIEDevice().Software_Package.Description));
			// Only the first entry of LocationTexts is printed as the front screen text.
			PrintLines.Add(new PrintLine(2, Properties.Resources.CIE_General_FrontScreen + separator + GetCIEDevice().LocationTexts[0]));
			// This line and the next each look up the SKU by the device's SKU_Number, printing its
			// Voltage and then its Language description.
			PrintLines.Add(new PrintLine(2, Properties.Resources.CIE_VoltageSelection + separator + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().SKU_Number).Voltage.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.CIE_FasciaLanguage + separator + Form1.TheSKUManager.GetValidSKUbySKU_Number(GetCIEDevice().SKU_Number).Language.Description));
			PrintLines.Add(new PrintLine(1, Properties.Resources.CIE_ZoneMonitor_Tab, true));
			PrintLines.Add(new PrintLine(2, Properties.Resources.PanelOptions_SystemTime, true));
			// The time and date are the local clock plus SystemTimeOffset at the moment of
			// building, formatted with the current culture. For example, 10:00 with an offset of
			// one hour prints 11:00.
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_Time + separator + DateTime.Now.Add(SystemTimeOffset).ToShortTimeString()));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_Date + separator + DateTime.Now.Add(SystemTimeOffset).ToShortDateString()));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_DateFormat + separator + GetCIEDevice().SysTimeDateFormat.Description));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_TimeZone + separator + SystemTimeZone));
			PrintLines.Add(new PrintLine(2, Properties.Resources.PanelOptions_Maintenance, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_MaintReminder + separator + GetCIEDevice().MaintenanceReminder.Description));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_MaintDate + separator + GetCIEDevice().MaintenanceDate.ToShortDateString()));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_MaintMsg + separator + GetCIEDevice().MaintenanceMessage));
			PrintLines.Add(new PrintLine(2, Properties.Resources.PanelOptions_ControlPanel, true));
			// Only the first two FunctionButtons are printed.
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_Func1 + separator + GetCIEDevice().FunctionButtons[0].Description));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_Func2 + separator + GetCIEDevice().FunctionButtons[1].Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.PanelOptions_ControlBuzzer, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_BuzzFire + separator + GetCIEDevice().Buzzer_Alarm.Description));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_BuzzFault + separator + GetCIEDevice().Buzzer_Fault.Description));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_KeyVol + separator + GetCIEDevice().Buzzer_Keypad.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.PanelOptions_HostPanel, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.PanelOptions_HostPanel + separator + GetCIEDevice().ZoneMonitorHostPanel.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.Device_Edit_009, true)); // Sounders
			// For example, FireTone.Value 3 builds the key "ToneNames_3", looked up in the current
			// UI culture, giving "Tone 3  " plus the name. A missing key makes GetString return
			// null, and the concatenation then leaves just "Tone 3  ".
			string DefaultToneNum = GetCIEDevice().FireTone.Value.ToString();
			string DefaultSoundName = "ToneNames_" + DefaultToneNum;
			string FinalName = "Tone " + DefaultToneNum + "  " + Properties.Resources.ResourceManager.GetString(DefaultSoundName, System.Globalization.CultureInfo.CurrentUICulture);
			PrintLines.Add(new PrintLine(3, Properties.Resources.ZoneMonitor_DefaultTone + separator + FinalName));
			PrintLines.Add(new PrintLine(2, Properties.Resources.SystemOptions_SounderDur, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_SounderDur + separator + GetCIEDevice().ResoundSounderDuration.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.ZoneMonitor_SounderActivation, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.ZoneMonitor_SounderActivation + separator + GetCIEDevice().ZoneMonitorAutoSoundActivate.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.ZoneMonitor_SounderOff, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.ZoneMonitor_SounderOff + separator + GetCIEDevice().ZoneMonitorAutoSoundOff.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.ZoneMonitor_PulsedOutput, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_FireRelay + separator + GetCIEDevice().ZoneMonitorPulseDelayFire.Description));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_FaultRelay + separator + GetCIEDevice().ZoneMonitorPulseDelayFault.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.SystemOptions_DeviceLED, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_DeviceHealthy + separator + GetCIEDevice().DeviceHealthyLED.Description));
			PrintLines.Add(new PrintLine(2, Properties.Resources.ZoneMonitorPanelLEDs, true));
			PrintLines.Add(new PrintLine(3, Properties.Resources.ZoneMonitorPanelLEDs + separator + GetCIEDevice().ZoneMonitorPanelLEDs.Description));
			PrintLines.Add(new PrintLine(1, Properties.Resources.SystemOptions_RadioChannels, true)); // Radio Channel
			PrintLines.Add(new PrintLine(2, Properties.Resources.SystemOptions_RadioChannelsInUse, true));
			// There is one row for each of the five ChannelUsed properties, printed with ToString.
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_Channel1 + separator + GetCIEDevice().ChannelUsed1.ToString()));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_Channel2 + separator + GetCIEDevice().ChannelUsed2.ToString()));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_Channel3 + separator + GetCIEDevice().ChannelUsed3.ToString()));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_Channel4 + separator + GetCIEDevice().ChannelUsed4.ToString()));
			PrintLines.Add(new PrintLine(3, Properties.Resources.SystemOptions_Channel5 + separator + GetCIEDevice().ChannelUsed5.ToString()));
			// The User heading gets no rows beneath it and is directly followed by the Fire
			// heading.
			PrintLines.Add(new PrintLine(1, Properties.Resources.CIE_User_Tab, true));
			PrintLines.Add(new PrintLine(1, Properties.Resources.AddDevice_Fire, true));
			// Parent devices are left out, and the rest are sorted by GetAddress() ascending. The
			// modulo gives the position within the current page, recomputed after each device's
			// rows are added. For example, with 67 lines per page and 150 rows so far, it passes
			// 16.
			foreach (TELLERABasicDevice CurDev in GetDevicesByTypeExcludingParents(FireInfoType.Fire).OrderBy(dev => dev.GetAddress()))
			{
				// When adding devices, need to keep track of number of lines added and if bigger than page size, make a new page.
				PrintLines.AddRange(BuildDeviceList(CurDev, 2, PrintLines.Count % LinesPerpage, DeviceTypeSettings.IZM));
			}
			// Section and group rows above take no account of LinesPerpage; only the device rows
			// receive a page position.
			return PrintLines;
		}
	}
}
