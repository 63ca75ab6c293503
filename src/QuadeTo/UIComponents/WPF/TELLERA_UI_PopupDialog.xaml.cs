/*
 * Builds the text and bubble image for a small WPF popup that describes a device: its identity,
 * location, signal levels, per-type settings and current faults, or a free-form notice. The main
 * constructor picks a branch by popup type and assembles one newline-separated string. Lines of
 * the form "label|value" are padded so that their values line up in a column, using MeasureString
 * with the font of PopupText. The number of lines, or for notices the measured width, chooses a
 * small, medium or large bubble image. DoFaults supplies the fault section for the Fault and Info
 * branches.
 */
using CaldaTia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;

namespace QuadeTo.UIComponents.WPF
{
	public partial class TELLERA_UI_PopupDialog : UserControl
	{
		/// <summary>
		/// Selects the constructor branch. Fire has no case in the switch, so a Fire popup keeps
		/// only what InitializeComponent sets up.
		/// </summary>
		public enum PopupDialogType
		{
			Fault,
			Fire,
			Signal,
			Info,
			Notice
		}

		/// <summary>
		/// Only loads the XAML. No text, image or effect is set.
		/// </summary>
		public TELLERA_UI_PopupDialog()
		{
			InitializeComponent();
		}

		public void Dispose()
		{
		}
		/// <summary>
		/// Returns the disabled or delayed outputs, delays and inputs of a panel, followed by a
		/// "Faults:" list. Returns "" for a null device. Each part ends in "\n" so the caller can
		/// split it into lines, and delay lines carry one "|" so the caller aligns them as label
		/// and value.
		/// </summary>
		private string DoFaults(TELLERABasicDevice thedevice)
		{
			if (thedevice != null)
			{
				// One-based counter for the numbered fault entries. It also limits how many
				// entries are written.
				int num = 1;
				string text = "";
				List<TELLERAFaults> list = new List<TELLERAFaults>();
				// Only a panel (CIE) has these relay, delay and input settings. Other device types
				// go straight to the fault list.
				if (thedevice.DeviceType.Value == DeviceTypeSettings.CIE)
				{
					// For each output, the checks are exclusive: disabled, then timed-disabled,
					// then the relay delay. A delay is only reported when the output is enabled.
					if (((CIE)thedevice).Outputs[0].OutputEnabled.Value == EnableDisableSettings.Disabled)
					{
						text = text + thedevice.GetOutputDisabled(0) + "\n";
					}
					else if (((CIE)thedevice).Outputs[0].OutputEnabled.Value == EnableDisableSettings.Timed)
					{
						// The escaped colon lets TimeSpan print a literal ":". A disable time of 1
						// h 5 min prints as "1:05".
						text = text + thedevice.GetOutputDisabled(0) + " (Timed " + ((CIE)thedevice).Outputs[0].DisableTime.ToString("h\\:mm") + ")\n";
					}
					else if (((CIE)thedevice).DelayFireRelay.Value == EnableDisableSettings.Enabled)
					{
						// The "m\:ss" format shows minutes and seconds, so a 90-second delay
						// prints as "1:30".
						text = text + QuadeTo.Properties.Resources.PanelOptions_FireRlyDelay + "|" + ((CIE)thedevice).FireDelayTime.ToString("m\\:ss") + "\n";
						// The second fire-relay delay is listed only when the panel firmware
						// compares at or above level 6.0.0 of this panel type.
						if (((CIE)thedevice).FirmwareLevel >= new FirmwareLevelType(6u, 0u, 0u, PanelTypeSettings.SmartCellCIE))
						{
							text = text + QuadeTo.Properties.Resources.PanelOptions_FireRly2ndDelay + "|" + ((CIE)thedevice).Fire2ndDelayTime.ToString("m\\:ss") + "\n";
						}
					}
					if (((CIE)thedevice).Outputs[1].OutputEnabled.Value == EnableDisableSettings.Disabled)
					{
						text = text + thedevice.GetOutputDisabled(1) + "\n";
					}
					else if (((CIE)thedevice).Outputs[1].OutputEnabled.Value == EnableDisableSettings.Timed)
					{
						text = text + thedevice.GetOutputDisabled(1) + " (Timed " + ((CIE)thedevice).Outputs[1].DisableTime.ToString("h\\:mm") + ")\n";
					}
					else if (((CIE)thedevice).DelayFaultRelay.Value == EnableDisableSettings.Enabled)
					{
						text = text + QuadeTo.Properties.Resources.PanelOptions_FaultRlyDelay + "|" + ((CIE)thedevice).FaultDelayTime.ToString("m\\:ss") + "\n";
					}
					if (((CIE)thedevice).DelayGlobalSilence.Value == EnableDisableSettings.Enabled)
					{
						text = text + QuadeTo.Properties.Resources.PanelOptions_SilenceOutputsEnable + "\n";
					}
					if (((CIE)thedevice).DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.Enabled)
					{
						text = text + QuadeTo.Properties.Resources.PanelOptions_SoundDelay + "\n";
					}
					if (((CIE)thedevice).Inputs[0].InputEnabled.Value == EnableDisableSettings.Disabled)
					{
						text = text + thedevice.GetInputDisabled(0) + "\n";
					}
					else if (((CIE)thedevice).Inputs[0].InputEnabled.Value == EnableDisableSettings.Timed)
					{
						text = text + thedevice.GetInputDisabled(0) + " (Timed " + ((CIE)thedevice).Inputs[0].DisableTime.ToString("h\\:mm") + ")\n";
					}
					if (((CIE)thedevice).Inputs[1].InputEnabled.Value == EnableDisableSettings.Disabled)
					{
						text = text + thedevice.GetInputDisabled(1) + "\n";
					}
					else if (((CIE)thedevice).Inputs[1].InputEnabled.Value == EnableDisableSettings.Timed)
					{
						text = text + thedevice.GetInputDisabled(1) + " (Timed " + ((CIE)thedevice).Inputs[1].DisableTime.ToString("h\\:mm") + ")\n";
					}
				}
				// A null FaultStatus adds no fault section. An empty one adds a single "unknown"
				// entry instead of a list.
				if (thedevice.FaultStatus != null)
				{
					if (thedevice.FaultStatus.Count() > 0)
					{
						// Copies the faults so the removals below leave the device's own
						// FaultStatus untouched.
						list.AddRange(thedevice.FaultStatus);
						// Disabled states are dropped here because the disabled inputs and outputs
						// are already listed above. List.Remove takes out only the first matching
						// entry.
						list.Remove(TELLERAFaults.Disabled);
						list.Remove(TELLERAFaults.Input1Disabled);
						list.Remove(TELLERAFaults.Input2Disabled);
						list.Remove(TELLERAFaults.Output1Disabled);
						list.Remove(TELLERAFaults.Output2Disabled);
						text += "Faults:\n";
						// If every fault was one of the removed disabled states, the list is
						// reported as all normal, not as empty.
						if (list.Count() == 0)
						{
							list.Add(TELLERAFaults.AllNormal);
						}
						foreach (Fault item in list)
						{
							text = text + num++ + ") " + item.Description + "\n";
							// num is incremented after each entry is appended. After the fifth
							// entry it reaches 6, "..." is added and the loop ends, so at most
							// five faults are listed.
							if (num > 5)
							{
								text += "...";
								break;
							}
						}
					}
					else
					{
						text += "Faults:\n";
						text = text + num++ + ") " + QuadeTo.Properties.Resources.FaultStateUnknown + "\n";
					}
				}
				return text;
			}
			return "";
		}

		/// <summary>
		/// Fills the popup for one device or notice. thedevice may be null for Notice. configtype
		/// decides whether a device line carries a "/Z" zone suffix. Notification is used only by
		/// the Notice branch.
		/// </summary>
		public TELLERA_UI_PopupDialog(TELLERABasicDevice thedevice, PopupDialogType type, DeviceTypeSettings configtype, string Notification = "")
		{
			InitializeComponent();
			// The same shadow is applied to the bubble image in every branch that finishes.
			DropShadowEffect effect = new DropShadowEffect
			{
				BlurRadius = 10.0,
				Direction = 315.0,
				Color = Colors.LightGray
			};
			// separator splits the built text into lines. separator2 splits a line into a label
			// and a value for column alignment.
			char[] separator = new char[1] { '\n' };
			char[] separator2 = new char[1] { '|' };
			switch (type)
			{
			case PopupDialogType.Signal:
			{
				string text3 = "";
				// text4 and text5 hold the formatted up and down levels. They are reused for the
				// daily maximum figures further down.
				string text4 = "---";
				string text5 = "---";
				if (thedevice != null)
				{
					switch (thedevice.DeviceType.Value)
					{
					case DeviceTypeSettings.CIE:
						text3 = text3 + QuadeTo.Properties.Resources.SignalPath_Panel + " ID:" + thedevice.GetIdent() + "\n";
						break;
					case DeviceTypeSettings.RangeExtender:
						text3 = text3 + QuadeTo.Properties.Resources.SignalPath_RE + thedevice.GetAddress() + " ID:" + thedevice.GetIdent() + "\n";
						break;
					default:
						text3 += thedevice.GetTypeAddress();
						// The zone id is shown only when the configuration is a panel (CIE)
						// configuration.
						if (configtype == DeviceTypeSettings.CIE)
						{
							text3 = text3 + "/Z" + thedevice.InZoneID.ID + " ID:" + thedevice.GetIdent() + "\n";
						}
						else
						{
							text3 = text3 + " ID:" + thedevice.GetIdent() + "\n";
						}
						break;
					}
					text3 = text3 + thedevice.GetLocation() + "\n";
					// A negative level counts as no reading and is shown as "---", as in "--- dB".
					text4 = ((thedevice.SignalLevelIn >= 0) ? thedevice.SignalLevelIn.ToString() : "---") + " dB\n";
					text5 = ((thedevice.SignalLevelOut >= 0) ? thedevice.SignalLevelOut.ToString() : "---") + " dB\n";
					text3 = text3 + QuadeTo.Properties.Resources.SignalStrength_Signal + " : " + thedevice.SignalStatus.Description + "\n";
					text3 = text3 + QuadeTo.Properties.Resources.SignalStrength_Level_Up_P + " : " + text4;
					text3 = text3 + QuadeTo.Properties.Resources.SignalStrength_Level_Down_P + " : " + text5;
					text3 = text3 + QuadeTo.Properties.Resources.SignalStrength_DailyMax + "\n";
					text4 = ((thedevice.DailyMaxSignalNear >= 0) ? thedevice.DailyMaxSignalNear.ToString() : "---") + " dB\n";
					text5 = ((thedevice.DailyMaxSignalFar >= 0) ? thedevice.DailyMaxSignalFar.ToString() : "---") + " dB\n";
					text3 = text3 + QuadeTo.Properties.Resources.SignalStrength_Level_Up_P + " : " + text4;
					text3 = text3 + QuadeTo.Properties.Resources.SignalStrength_Level_Down_P + " : " + text5;
				}
				else
				{
					// With no device, the switch is left before any image or text is set.
					break;
				}
				string[] array = text3.Split(separator);
				// Every line ends in "\n", so Split yields one more element than there are lines.
				// For example, 4 lines give 5 elements, which is more than 4 and selects the
				// larger bubble.
				if (array.Count() > 4)
				{
					PopupImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons/PopupBubble.png"));
				}
				else
				{
					PopupImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons/PopupBubbleSmall.png"));
				}
				// Signal lines carry no "|" markers, so they are shown as built, unwrapped.
				PopupText.TextWrapping = TextWrapping.NoWrap;
				PopupText.Text = text3;
				PopupImage.Effect = effect;
				break;
			}
			// Info and Fault popups share one layout. Both include the DoFaults section.
			case PopupDialogType.Info:
			case PopupDialogType.Fault:
			{
				string text = "";
				if (thedevice != null)
				{
					switch (thedevice.DeviceType.Value)
					{
					case DeviceTypeSettings.CIE:
						text = text + QuadeTo.Properties.Resources.SignalPath_Panel + " ID:" + thedevice.GetIdent() + "\n";
						break;
					case DeviceTypeSettings.RangeExtender:
						text = text + QuadeTo.Properties.Resources.SignalPath_RE + thedevice.GetAddress() + " ID: " + thedevice.GetIdent() + "\n";
						break;
					default:
						text += thedevice.GetTypeAddress();
						if (configtype == DeviceTypeSettings.CIE)
						{
							text = text + "/Z" + thedevice.InZoneID.ID + "  ID:" + thedevice.GetIdent() + "\n";
						}
						else
						{
							text = text + "  ID:" + thedevice.GetIdent() + "\n";
						}
						break;
					}
					text = text + thedevice.GetLocation() + "\n";
					// This is an exact type test, so the enable line is skipped only for objects
					// whose runtime type is CIE itself.
					if (thedevice.GetType() != typeof(CIE))
					{
						text = text + QuadeTo.Properties.Resources.SystemOptions_DeviceDisable + "|" + thedevice.Enabled.Description + "\n";
					}
					switch (thedevice.DeviceType.Value)
					{
					// Detector types always get a heat line. A smoke line is added only when the
					// device has a second input.
					case DeviceTypeSettings.SmokeHeatDetector:
					case DeviceTypeSettings.DualDetectorSounder:
					case DeviceTypeSettings.DualDetectorSounderBeacon:
						text = text + QuadeTo.Properties.Resources.Device_Heat_Name + "|";
						// A smoke-only detector reports its heat sensor as not in use, whatever
						// its enable setting is.
						if (((Input_Detector)thedevice.Inputs[0]).InputDetectionType.Value == DetectionTypes.SmokeOnly)
						{
							text += QuadeTo.Properties.Resources.SystemOptions_NotInUse;
						}
						else if (((Input_Detector)thedevice.Inputs[0]).InputEnabled.Value == EnableDisableSettings.Enabled)
						{
							text += ((Input_Detector)thedevice.Inputs[0]).HeatSensSet.Description;
						}
						else
						{
							text += QuadeTo.Properties.Resources.SystemOptions_Disabled;
						}
						text += "\n";
						if (thedevice.Inputs.Count() > 1)
						{
							text = text + QuadeTo.Properties.Resources.Device_Smoke_Name + "|";
							if (((Input_Detector)thedevice.Inputs[0]).InputDetectionType.Value == DetectionTypes.HeatOnly)
							{
								text += QuadeTo.Properties.Resources.SystemOptions_NotInUse;
							}
							else if (((Input_Detector)thedevice.Inputs[1]).InputEnabled.Value == EnableDisableSettings.Enabled)
							{
								text += ((Input_Detector)thedevice.Inputs[1]).SmokeSenseSet.Description;
							}
							else
							{
								text += QuadeTo.Properties.Resources.SystemOptions_Disabled;
							}
							text += "\n";
						}
						break;
					}
					switch (thedevice.DeviceType.Value)
					{
					case DeviceTypeSettings.Sounder:
					case DeviceTypeSettings.SounderBeacon:
					case DeviceTypeSettings.DualDetectorSounder:
					case DeviceTypeSettings.DualDetectorSounderBeacon:
					case DeviceTypeSettings.InfoSounderBeacon:
						// The sounder and beacon lines are added only when the output slot exists
						// and is not null. A device with one output gets only the sounder line.
						if (thedevice.Outputs.Count() > 0 && thedevice.Outputs[0] != null)
						{
							text = text + QuadeTo.Properties.Resources.Device_Sounder_Name + "|";
							if (((Output_Sounder)thedevice.Outputs[0]).AudVis.Value == CaldaTia.AudibleVisualType.BeaconOnly)
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_NotInUse + "\n";
							}
							else if (((Output_Sounder)thedevice.Outputs[0]).SounderEnabled)
							{
								if (((Output_Sounder)thedevice.Outputs[0]).OutputEnabled.Value == EnableDisableSettings.Enabled)
								{
									text += QuadeTo.Properties.Resources.SystemOptions_Enabled;
								}
								else
								{
									text += QuadeTo.Properties.Resources.SystemOptions_Disabled;
								}
								if (((Output_Sounder)thedevice.Outputs[0]).IndividualSounderDelay)
								{
									text = text + "   (" + QuadeTo.Properties.Resources.Device_Sounder_Delayed + ")\n";
								}
								else
								{
									text += "\n";
								}
							}
							else
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_NotInUse + "\n";
							}
						}
						if (thedevice.Outputs.Count() > 1 && thedevice.Outputs[1] != null)
						{
							text = text + QuadeTo.Properties.Resources.Device_Beacon_Name + "|";
							if (((Output_Sounder)thedevice.Outputs[0]).AudVis.Value == CaldaTia.AudibleVisualType.SounderOnly)
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_NotInUse + "\n";
							}
							else if (((Output_Beacon)thedevice.Outputs[1]).BeaconEnabled)
							{
								if (((Output_Beacon)thedevice.Outputs[1]).OutputEnabled.Value == EnableDisableSettings.Enabled)
								{
									text += QuadeTo.Properties.Resources.SystemOptions_Enabled;
								}
								else
								{
									text += QuadeTo.Properties.Resources.SystemOptions_Disabled;
								}
								if (((Output_Beacon)thedevice.Outputs[1]).IndividualBeaconDelay.Value == EnableDisableSettings.Enabled)
								{
									text = text + "   (" + QuadeTo.Properties.Resources.Device_Beacon_Delayed + ")\n";
								}
								else
								{
									text += "\n";
								}
							}
							else
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_NotInUse + "\n";
							}
						}
						break;
					case DeviceTypeSettings.InfoSingleIOUnit:
						// Input 0 is reported as the switch input and input 1 as the magnet input.
						// A line shows "not in use" unless InputInUse is enabled, and otherwise
						// shows the enable state.
						if (((Input_Input)thedevice.Inputs[0]).InputInUse.Value == EnableDisableSettings.Enabled)
						{
							if (((Input_Input)thedevice.Inputs[0]).InputEnabled.Value == EnableDisableSettings.Enabled)
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_SwitchInput + "| " + QuadeTo.Properties.Resources.SystemOptions_Enabled + "\n";
							}
							else
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_SwitchInput + "| " + QuadeTo.Properties.Resources.SystemOptions_Disabled + "\n";
							}
						}
						else
						{
							text = text + QuadeTo.Properties.Resources.SystemOptions_SwitchInput + "| " + QuadeTo.Properties.Resources.SystemOptions_NotInUse + "\n";
						}
						if (((Input_Input)thedevice.Inputs[1]).InputInUse.Value == EnableDisableSettings.Enabled)
						{
							if (((Input_Input)thedevice.Inputs[1]).InputEnabled.Value == EnableDisableSettings.Enabled)
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_MagnetInput + "| " + QuadeTo.Properties.Resources.SystemOptions_Enabled + "\n";
							}
							else
							{
								text = text + QuadeTo.Properties.Resources.SystemOptions_MagnetInput + "| " + QuadeTo.Properties.Resources.SystemOptions_Disabled + "\n";
							}
						}
						else
						{
							text = text + QuadeTo.Properties.Resources.SystemOptions_MagnetInput + "| " + QuadeTo.Properties.Resources.SystemOptions_NotInUse + "\n";
						}
						break;
					case DeviceTypeSettings.DualIOUnit:
						// Both branches append the delay marker in the same way. Only the Enabled
						// or Disabled word differs.
						if (thedevice.Outputs[0].OutputEnabled.Value == EnableDisableSettings.Enabled)
						{
							text = text + QuadeTo.Properties.Resources.SystemOptions_Output1 + "| " + QuadeTo.Properties.Resources.SystemOptions_Enabled;
							if (((Output_Output)thedevice.Outputs[0]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
							{
								text = text + "   (" + QuadeTo.Properties.Resources.Device_Sounder_Delayed + ")\n";
							}
							else
							{
								text += "\n";
							}
						}
						else
						{
							text = text + QuadeTo.Properties.Resources.SystemOptions_Output1 + "| " + QuadeTo.Properties.Resources.SystemOptions_Disabled;
							if (((Output_Output)thedevice.Outputs[0]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
							{
								text = text + "   (" + QuadeTo.Properties.Resources.Device_Sounder_Delayed + ")\n";
							}
							else
							{
								text += "\n";
							}
						}
						if (thedevice.Outputs[1].OutputEnabled.Value == EnableDisableSettings.Enabled)
						{
							text = text + QuadeTo.Properties.Resources.SystemOptions_Output2 + "| " + QuadeTo.Properties.Resources.SystemOptions_Enabled;
							if (((Output_Output)thedevice.Outputs[1]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
							{
								text = text + "   (" + QuadeTo.Properties.Resources.Device_Sounder_Delayed + ")\n";
							}
							else
							{
								text += "\n";
							}
						}
						else
						{
							text = text + QuadeTo.Properties.Resources.SystemOptions_Output2 + "| " + QuadeTo.Properties.Resources.SystemOptions_Disabled;
							if (((Output_Output)thedevice.Outputs[1]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
							{
								text = text + "   (" + QuadeTo.Properties.Resources.Device_Sounder_Delayed + ")\n";
							}
							else
							{
								text += "\n";
							}
						}
						break;
					case DeviceTypeSettings.RemoteIndicator:
						// Counts the checked zones. More than one shows the multi text, exactly
						// one shows that zone's name, and none shows the none text.
						if (((RemoteIndicator)thedevice).IndicatorZonal.Value == EnableDisableSettings.Enabled)
						{
							text = text + QuadeTo.Properties.Resources.RIM_ByZones + "| " + QuadeTo.Properties.Resources.SystemOptions_Enabled + "\n";
							BindingList<RIMIndicatorData> obj = ((RemoteIndicator)thedevice).RIMZonesList;
							int num2 = obj.Count((RIMIndicatorData x) => x.IsChecked);
							if (num2 > 1)
							{
								text = text + QuadeTo.Properties.Resources.PanelZoneTabs_Fire + "| " + QuadeTo.Properties.Resources.RIM_Multi + "\n";
							}
							else if (num2 == 1)
							{
								RIMIndicatorData rIMIndicatorData = obj.FirstOrDefault((RIMIndicatorData x) => x.IsChecked);
								text = text + QuadeTo.Properties.Resources.PanelZoneTabs_Fire + "| " + rIMIndicatorData.Name + "\n";
							}
							else
							{
								text = text + QuadeTo.Properties.Resources.PanelZoneTabs_Fire + "| " + QuadeTo.Properties.Resources.RIM_None + "\n";
							}
						}
						// This uses the same rule as the zone list, applied to checked device
						// addresses.
						if (((RemoteIndicator)thedevice).IndicatorAddress.Value == EnableDisableSettings.Enabled)
						{
							BindingList<RIMIndicatorData> obj2 = ((RemoteIndicator)thedevice).RIMAddressesList;
							int num3 = obj2.Count((RIMIndicatorData x) => x.IsChecked);
							if (num3 > 1)
							{
								text += QuadeTo.Properties.Resources.Fire_Devices + "| Multi\n";
							}
							else if (num3 == 1)
							{
								RIMIndicatorData rIMIndicatorData2 = obj2.FirstOrDefault((RIMIndicatorData x) => x.IsChecked);
								text = text + QuadeTo.Properties.Resources.Fire_Devices + "| " + rIMIndicatorData2.Name + "\n";
							}
							else
							{
								text += QuadeTo.Properties.Resources.Fire_Devices + "| None\n";
							}
						}
						break;
					case DeviceTypeSettings.SmartDoor:
						text = text + QuadeTo.Properties.Resources.SystemOptions_DoorRelease + "| " + thedevice.Outputs[0].OutputEnabled.Description + "\n";
						text = text + QuadeTo.Properties.Resources.SmartDoor_IndivTimed + "| " + ((SmartDoor)thedevice).IndividualDailyTimedRelease.Description + "\n";
						text = text + QuadeTo.Properties.Resources.SmartDoor_PlungerRelease + "| " + ((SmartDoor)thedevice).PlungerReleaseMonitor.Description + "\n";
						// The extra newline leaves a blank line between the door settings and the
						// fault section.
						text += "\n";
						break;
					}
					text += DoFaults(thedevice);
					// Only a marker line is added when notes exist. The note text itself is not
					// shown.
					if (thedevice.DeviceNotes != null && thedevice.DeviceNotes.Length > 0)
					{
						text = text + QuadeTo.Properties.Resources.Device_Edit_047 + "\n";
					}
				}
				else
				{
					break;
				}
				// Counted with the same rule as the Signal branch. More than 10 elements, meaning
				// more than 9 lines ending in "\n", gives the large bubble, and more than 4 gives
				// the medium one.
				string[] array = text.Split(separator);
				if (array.Count() > 10)
				{
					PopupImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons/PopupBubbleLarge.png"));
				}
				else if (array.Count() > 4)
				{
					PopupImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons/PopupBubble.png"));
				}
				else
				{
					PopupImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons/PopupBubbleSmall.png"));
				}
				PopupText.Text = "";
				PopupText.TextWrapping = TextWrapping.NoWrap;
				foreach (string text2 in array)
				{
					// Only lines with exactly one "|" are aligned. Lines with none or with several
					// are copied unchanged, including the trailing empty element, which becomes a
					// final "\n".
					string[] array3 = text2.Split(separator2);
					if (array3.Count() == 2)
					{
						array3[0] = ExpandToLength(array3[0]);
						// Removes the space that some values carry after "|" so that every value
						// starts at the padded column.
						array3[1] = array3[1].TrimStart(Array.Empty<char>());
						PopupText.Text = PopupText.Text + array3[0] + array3[1] + "\n";
					}
					else
					{
						PopupText.Text = PopupText.Text + text2 + "\n";
					}
				}
				PopupImage.Effect = effect;
				break;
			}
			// A notice is shown as-is with wrapping on. Its bubble size depends on measured width
			// instead of line count.
			case PopupDialogType.Notice:
				PopupText.Text = "";
				PopupText.TextWrapping = TextWrapping.Wrap;
				{
					Size size = MeasureString(Notification);
					// A measured width above 400 units, which is 4 × 100, selects the medium
					// bubble. Anything narrower gets the small one.
					if (size.Width / 100.0 > 4.0)
					{
						PopupImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons/PopupBubble.png"));
					}
					else
					{
						PopupImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons/PopupBubbleSmall.png"));
					}
					PopupText.Text += Notification;
					PopupImage.Effect = effect;
					break;
				}
			}
		}

		/// <summary>
		/// Pads a label to at least 100 units of width by appending dots and then turning them into
		/// spaces, so that values after it start at about the same place. For example, "Zone"
		/// becomes "Zone:" and then "Zone:" followed by enough spaces to reach 100.
		/// </summary>
		private string ExpandToLength(string word)
		{
			word += ":";
			// Dots are used while measuring, and the loop ends at the first length whose
			// rounded-up width is 100 or more. An already long label gets only the ":".
			while (MeasureString(word).Width < 100.0)
			{
				word += ".";
			}
			// Replace also turns any dots that were already in the label into spaces.
			return word.Replace('.', ' ');
		}

		/// <summary>
		/// Measures text with PopupText's font, size, alignment and width limit. The result is
		/// rounded up to whole units.
		/// </summary>
		private Size MeasureString(string candidate)
		{
			// An empty string is measured as a sample phrase, so the result is never a zero-size
			// box.
			if (candidate.Length == 0)
			{
				candidate = "Hello World";
			}
			// pixelsPerDip is fixed at 1.25 here, so it does not follow the monitor's actual DPI.
			FormattedText formattedText = new FormattedText(candidate, System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface(PopupText.FontFamily, PopupText.FontStyle, PopupText.FontWeight, PopupText.FontStretch), PopupText.FontSize, Brushes.Black, 1.25)
			{
				TextAlignment = PopupText.TextAlignment,
				Trimming = TextTrimming.None,
				MaxTextWidth = PopupText.Width
			};
			return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
		}
	}
}
