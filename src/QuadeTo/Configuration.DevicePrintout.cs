/*
 * Builds the text lines for a printed configuration report: a full settings listing for one device
 * and a bill-of-materials summary grouped by SKU. BuildDeviceList reads one device and returns a
 * new list of PrintLine entries. Each entry carries an indent level and a label joined to its
 * value by a backtick. The sections it prints depend on the device's DeviceType, its FireInfoType
 * and, for dual I/O units, the panel firmware level. It moves indent_level up before a section and
 * back down after it, so each section must leave the level where it found it. BOM_Devices counts
 * devices per SKU_Number and adds one summary row per distinct SKU to a list the caller supplies,
 * reading hardware details from Form1.TheSKUManager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Collections.ObjectModel;
using System.ComponentModel;
using CaldaTia;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace QuadeTo
{ 
    public partial class Configuration: DependencyObject, IDisposable
    {

        /// <summary>
        /// Returns a new list each call and does not change the device. indent_level is the depth
        /// of the device header. For example, starting at 0 gives the header at 0, the general
        /// heading at 1, its rows at 2, and every later section heading at 2 with its rows at 3.
        /// configtype only decides whether the zone row is printed, and the default CIE includes
        /// it.
        /// </summary>
        private List<PrintLine> BuildDeviceList(TELLERABasicDevice dev, Int32 indent_level, Int32 countsofar, DeviceTypeSettings configtype = DeviceTypeSettings.CIE)
        {
            List<PrintLine> OutputList = new List<PrintLine>();
            // The backtick separates the label from the value inside a row's text. BOM_Devices
            // uses the same character between its columns.
            string delimit = "`";
            string devType = "";
            // The CIE is fetched once here for the firmware checks on dual I/O inputs. The output
            // section further down calls GetCIEDevice again.
            CIE cie = GetCIEDevice();

            // Indent 0
            if (dev.GetType() == typeof(RangeExtender)) { devType = QuadeTo.Properties.Resources.AddDevice_RangeExt; }
            else
            {
                // A FireInfoType other than Fire or Info leaves devType empty, so the header then
                // starts with a space before the address.
                switch (dev.FireInfoType.Value)
                {
                    case FireInfoType.Fire: { devType = QuadeTo.Properties.Resources.Device_Edit_035; break; }// Fire Mode
                    case FireInfoType.Info: { devType = QuadeTo.Properties.Resources.Device_Edit_036; break; }// Info Mode
                    default: break;
                }
            }

            // The header names the mode, address and description at the caller's indent. Rows
            // passed true act as section titles in this method, and rows without it are
            // label/value pairs.
            OutputList.Add(new PrintLine(indent_level, devType + " " + dev.GetAddress().ToString() + "  : " + dev.Description, true));
            indent_level++;
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_031, true));

            // Indent 1
            indent_level++;
            // These general rows sit two levels below the header.
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_002 + delimit + dev.GetIdent().ToString()));
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_004 + delimit + dev.GetAddress().ToString()));
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_005 + delimit + dev.FireInfoType.Description));
            // The zone row is printed only for the CIE configuration type, so other callers get
            // the general block without it.
            if (configtype == DeviceTypeSettings.CIE)
                OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_007 + delimit + dev.InZoneID.ID.ToString() + " (" + dev.InZoneID.ZoneName + ")"));
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_006 + delimit + dev.Enabled.Description));
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_003 + delimit + dev.GetLocation()));
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.CIE_HardwareSettings + delimit + dev.SKU_Number));


            // Steps back one level so the next section title lines up with the general heading
            // before indent goes two levels deeper for the parent row.
            indent_level--;
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_032, true));
            indent_level++;
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_008, true));
            indent_level++;
            // Prints the parent's description, and adds the parent's address only when the parent
            // is exactly a RangeExtender. Otherwise an empty string is appended after the space.
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_008 + delimit + dev.GetParentDevice().Description + " " + ((dev.GetParentDevice().GetType() == typeof(RangeExtender)) ? dev.GetParentDevice().GetAddress().ToString() : "" ) ));
            // This is an exact type comparison, so a subclass of RangeExtender would not get the
            // status-lamp row.
            if (dev.GetType() == typeof(RangeExtender))
                OutputList.Add(new PrintLine(indent_level, Properties.Resources.DeviceEdit_StatusLamps + delimit + ((RangeExtender)dev).StatusLamps.Description));
            // The indent now stays two levels below the header for every later section title, and
            // each section steps in one level for its rows.
            indent_level--; 
            // The audible/visual type is printed for the three sounder-beacon types. It is read
            // from Outputs[0], which these types must hold as an Output_Sounder.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.SounderBeacon:
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                case DeviceTypeSettings.InfoSounderBeacon:
                    {
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_013, true));
                        indent_level++;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_013 + delimit + ((Output_Sounder)dev.Outputs[0]).AudVis.Description));
                        indent_level--;
                        break;
                    }
                default: break;
            }

            // Detector settings come from Inputs[0], which must be an Input_Detector for the
            // dual-detector types.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.DualDetector:
                case DeviceTypeSettings.DualDetectorSounder:
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                    {
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_016, true));
                        indent_level++;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_016a + delimit + ((Input_Detector)dev.Inputs[0]).InputDetectionType.Description));
                        // Smoke sensitivity is printed for SmokeOnly and SmokeAndHeat. HeatOnly
                        // prints the not-in-use text instead, and any other detection type leaves
                        // the row out.
                        switch ( ((Input_Detector)dev.Inputs[0]).InputDetectionType.Value)
                        {
                            case DetectionTypes.SmokeOnly:
                            case DetectionTypes.SmokeAndHeat:
                                {
                                    OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_017 + delimit + ((Input_Detector)dev.Inputs[0]).SmokeSenseSet.Description));
                                    break;
                                }
                            case DetectionTypes.HeatOnly:
                                {
                                    OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_017 + delimit + Properties.Resources.SystemOptions_NotInUse));
                                    break;
                                }
                            default: break;
                        }
                        // This mirrors the smoke switch: heat sensitivity is printed for HeatOnly
                        // and SmokeAndHeat, and SmokeOnly prints not in use.
                        switch (((Input_Detector)dev.Inputs[0]).InputDetectionType.Value)
                        {
                            case DetectionTypes.HeatOnly:
                            case DetectionTypes.SmokeAndHeat:
                                {
                                    OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_018 + delimit + ((Input_Detector)dev.Inputs[0]).HeatSensSet.Description));
                                    break;
                                }
                            case DetectionTypes.SmokeOnly:
                                {
                                    OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_018 + delimit + Properties.Resources.SystemOptions_NotInUse));
                                    break;
                                }
                            default: break;
                        }
                        indent_level--;
                        break;
                    }
                default: break;
            }

            // The sounder section is skipped entirely when the output is set to BeaconOnly. In
            // that case no heading is printed and indent_level is left unchanged.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.Sounder:
                case DeviceTypeSettings.SounderBeacon:
                case DeviceTypeSettings.DualDetectorSounder:
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                case DeviceTypeSettings.InfoSounderBeacon:
                    {
                        // The decrement below sits inside this if, matching the increment, so the
                        // skipped branch does not unbalance the indent.
                        if (((Output_Sounder)dev.Outputs[0]).AudVis.Value != AudibleVisualType.BeaconOnly)
                        {
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_009, true));
                            indent_level++;
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_011 + delimit + ((Output_Sounder)dev.Outputs[0]).Volume.Description));
                            
                            // Self-sound mode and standalone tone apply only to the dual-detector
                            // sounder variants.
                            switch (dev.DeviceType.Value)
                            {
                                case DeviceTypeSettings.DualDetectorSounder:
                                case DeviceTypeSettings.DualDetectorSounderBeacon:
                                    {
                                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_019 + delimit + ((Output_Sounder)dev.Outputs[0]).SelfSoundMode.Description));
                                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_020 + delimit + ((Output_Sounder)dev.Outputs[0]).StandAloneTone.Description));
                                        break;
                                    }
                                default: break;
                            }
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_012 + delimit + ((Output_Sounder)dev.Outputs[0]).IndividualSounderDelay.Description));
                            
                            // The IS3218 mode row appears only for the plain SounderBeacon type,
                            // not the dual-detector or info variants.
                            if (dev.DeviceType.Value == DeviceTypeSettings.SounderBeacon)
                            {
                                OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_054 + delimit + ((Output_Sounder)dev.Outputs[0]).IS3218Mode.Description));
                            }

                            indent_level--;
                        }
                        break;
                    }
                default: break;
            }

            // The beacon section is skipped when the output is SounderOnly. Beacon delay is read
            // from Outputs[1], so these types need at least two outputs with the second being an
            // Output_Beacon.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.SounderBeacon:
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                case DeviceTypeSettings.InfoSounderBeacon:
                    {
                        if (((Output_Sounder)dev.Outputs[0]).AudVis.Value != AudibleVisualType.SounderOnly)
                        {
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_014, true));
                            indent_level++;
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_015 + delimit + ((Output_Beacon)dev.Outputs[1]).IndividualBeaconDelay.Description));
                            // VADColour is read through a cast to each concrete class, because the
                            // device is held as TELLERABasicDevice here.
                            switch (dev.DeviceType.Value)
                            {
                                case DeviceTypeSettings.SounderBeacon:
                                    {
                                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_053 + delimit + ((SounderBeacon)dev).VADColour.Description));
                                        break;
                                    }
                                case DeviceTypeSettings.DualDetectorSounderBeacon:
                                    {
                                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_053 + delimit + ((DualDetectorSounderBeacon)dev).VADColour.Description));
                                        break;
                                    }
                                case DeviceTypeSettings.InfoSounderBeacon:
                                    {
                                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_053 + delimit + ((InfoSounderBeacon)dev).VADColour.Description));
                                        break;
                                    }
                                default: break;
                            }
                            indent_level--;
                        }
                        break;
                    }
                default: break;
            }

            // On a dual I/O unit, Input 1's heading and rows appear only at firmware 6.1.0 or
            // later on a SmartCellCIE. Input 2's heading and its text row always appear, but its
            // type and latching rows use the same firmware check.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.DualIOUnit:
                    {
                        // This uses the cie fetched at the top of the method. The comparison
                        // relies on FirmwareLevelType's >= operator.
                        if (cie.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.SystemOptions_Input1, true));
                            indent_level++;
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.PanelOptions_Input1Type + delimit + ((Input_Input)dev.Inputs[0]).InputActivationType.Description));
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.PanelOptions_NonLatching1 + delimit + ((Input_Input)dev.Inputs[0]).InputLatching.Description));
                            indent_level--;
                        }
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.SystemOptions_Input2, true));
                        indent_level++;
                        if (cie.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.PanelOptions_Input2Type + delimit + ((Input_Input)dev.Inputs[1]).InputActivationType.Description));
                            OutputList.Add(new PrintLine(indent_level, Properties.Resources.PanelOptions_NonLatching2 + delimit + ((Input_Input)dev.Inputs[1]).InputLatching.Description));
                        }
                        // The null-conditional means a null first location text turns into an
                        // empty value, because concatenating null with a string adds nothing.
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.PanelOptions_Input2Text  + delimit + ((Input_Input)dev.Inputs[1]).LocationTexts[0]?.ToString()));
                        indent_level--;
                        break;
                    }
                // A single info I/O unit prints the in-use state for both inputs. The second
                // input's section gets its own Device_Edit_027 title and its location text.
                case DeviceTypeSettings.InfoSingleIOUnit:
                    {
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.SystemOptions_Input1, true));
                        indent_level++;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_028_1 + delimit + ((Input_Input)dev.Inputs[0]).InputInUse.Description));
                        indent_level--;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_027, true));
                        indent_level++;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_028_2 + delimit + ((Input_Input)dev.Inputs[1]).InputInUse.Description));
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.PanelOptions_Input2Text + delimit + ((Input_Input)dev.Inputs[1]).LocationTexts[0]?.ToString()));
                        indent_level--;
                        break;
                    }
                default: break;
            }

            // Both outputs of a dual I/O unit follow the same pattern: an optional fault-type row,
            // then off state, text and delay. Output 2 uses the 061 and 041 labels where output 1
            // uses 024 and 040.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.DualIOUnit:
                    {
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.SystemOptions_Output1, true));
                        indent_level++;
                        // The fault-type row needs firmware 5.0.0 or later. A Fire device prints
                        // OutputFireFaultType, an Info device prints OutputAlertFaultType, and any
                        // other mode prints nothing.
                        if ( GetCIEDevice().FirmwareLevel >= new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            switch (dev.FireInfoType.Value)
                            {
                                case FireInfoType.Fire: { OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_050 + delimit + ((Output_Output)dev.Outputs[0]).OutputFireFaultType.Description)); break; }
                                case FireInfoType.Info: { OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_050 + delimit + ((Output_Output)dev.Outputs[0]).OutputAlertFaultType.Description)); break; }
                                default: break;
                            }
                        }
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_024 + delimit + ((Output_Output)dev.Outputs[0]).OutputOff.Description));
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_040 + delimit + ((Output_Output)dev.Outputs[0]).LocationTexts[0]?.ToString()));
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_025 + delimit + ((Output_Output)dev.Outputs[0]).IndividualOutputDelay.Description));
                        indent_level--;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.SystemOptions_Output2, true));
                        indent_level++;
                        if (GetCIEDevice().FirmwareLevel >= new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            switch (dev.FireInfoType.Value)
                            {
                                case FireInfoType.Fire: { OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_050 + delimit + ((Output_Output)dev.Outputs[1]).OutputFireFaultType.Description)); break; }
                                case FireInfoType.Info: { OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_050 + delimit + ((Output_Output)dev.Outputs[1]).OutputAlertFaultType.Description)); break; }
                                default: break;
                            }
                        }
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_061 + delimit + ((Output_Output)dev.Outputs[1]).OutputOff.Description));
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_041 + delimit + ((Output_Output)dev.Outputs[1]).LocationTexts[0]?.ToString()));
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_025 + delimit + ((Output_Output)dev.Outputs[1]).IndividualOutputDelay.Description));
                        indent_level--;
                        break;
                    }
                // Both remote-indicator titles are always printed. Their rows appear only when the
                // matching zonal or address option is enabled.
                case DeviceTypeSettings.RemoteIndicator:
                    {
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.RIM_ByZones, true));
                        indent_level++;
                        if (((RemoteIndicator)dev).IndicatorZonal.Value == EnableDisableSettings.Enabled)
                        {
                            BindingList<RIMIndicatorData> rimzoneslist = ((RemoteIndicator)dev).RIMZonesList;
                            // The checked count picks the output. With more than one, each checked
                            // zone is printed in list order. With exactly one, that single zone is
                            // printed. With zero, a single row reads None. For example, zones A
                            // (checked), B and C (checked) print A then C.
                            int checkedCount = rimzoneslist.Count(x => x.IsChecked);
                            if (checkedCount > 1)
                            {
                                foreach (var item in rimzoneslist)
                                {
                                    if (item.IsChecked)
                                    {
                                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Zone_Fire + delimit + item.Name));
                                    }
                                }
                            }
                            else if (checkedCount == 1)
                            {
                                // FirstOrDefault cannot return null here, because checkedCount of
                                // 1 guarantees a match.
                                var item = rimzoneslist.FirstOrDefault(x => x.IsChecked);
                                OutputList.Add(new PrintLine(indent_level, Properties.Resources.Zone_Fire + delimit + item.Name));
                            }
                            else
                            {
                                OutputList.Add(new PrintLine(indent_level, Properties.Resources.Zone_Fire + delimit + "None"));
                            }

                        }
                        indent_level--;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.RIM_ByAddresses, true));
                        indent_level++;
                        // The address list follows the same count rules as the zone list. Its rows
                        // reuse the Device_Edit_035 label instead of the zone label.
                        if (((RemoteIndicator)dev).IndicatorAddress.Value == EnableDisableSettings.Enabled)
                        {
                            BindingList<RIMIndicatorData> rimaddresseslist = ((RemoteIndicator)dev).RIMAddressesList;
                            int checkedCount = rimaddresseslist.Count(x => x.IsChecked);
                            if (checkedCount > 1)
                            {
                                foreach (var item in rimaddresseslist)
                                {
                                    if (item.IsChecked)
                                    {
                                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_035 + delimit + item.Name));
                                    }
                                }
                            }
                            else if (checkedCount == 1)
                            {
                                var item = rimaddresseslist.FirstOrDefault(x => x.IsChecked);
                                OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_035 + delimit + item.Name));
                            }
                            else
                            {
                                OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_035 + delimit + "None"));
                            }
                        }
                        indent_level--;
                        break;
                    }
                // A SmartDoor prints its daily timed release and plunger release monitor settings
                // under its own group title.
                case DeviceTypeSettings.SmartDoor:
                    {
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.SmartDoor_GroupBox, true));
                        indent_level++;
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.SmartDoor_IndivTimed + delimit + ((SmartDoor)dev).IndividualDailyTimedRelease.Description));
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.SmartDoor_PlungerRelease + delimit + ((SmartDoor)dev).PlungerReleaseMonitor.Description));
                        indent_level--;
                        break;
                    }
                default: break;
            }
            // The hardware section is printed for every device type, with its title at the same
            // level as the other section titles.
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.CIE_HardwareSettings, true));
            indent_level++;
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.SounderBeacon:
                case DeviceTypeSettings.InfoSounderBeacon:
                    {
                        // Mounting and colour come from the SKU record that the SKU manager
                        // returns for this device's SKU_Number, not from the device object.
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_048 + delimit + Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Mounting.Description));
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.Device_Edit_049 + delimit + Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Colour.Description));
                        break;
                    }
                case DeviceTypeSettings.RangeExtender:
                    {
                        // For a range extender, the voltage also comes from the SKU record.
                        OutputList.Add(new PrintLine(indent_level, Properties.Resources.CIE_VoltageSelection + delimit + Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Voltage.Description));
                        break;
                    }
                default: break;
            }

            // The SKU number ends the hardware section. It also appears earlier in the general
            // rows under the same label.
            OutputList.Add(new PrintLine(indent_level, Properties.Resources.CIE_HardwareSettings + delimit + dev.SKU_Number ));
            indent_level--;
            // After the decrement, the indent is back at the section-title level. The empty row
            // that follows separates this device from the next device's listing.
            OutputList.Add(new PrintLine(indent_level, ""));


            return OutputList;
        }

        /// <summary>
        /// Appends rows to BOMList, which must already exist. Distinct SKUs are collected first in
        /// first-seen order. For each SKU the matching devices are counted, then the first matching
        /// device supplies the description, details and icon. For example, SKUs A, B, A give two
        /// rows: A with count 2 and B with count 1.
        /// </summary>
        public void BOM_Devices(Collection<TELLERABasicDevice> DevList, ref List<PrintLine> BOMList )
        {
            string delimit = "`";
            // done holds each distinct SKU once and keeps the order in which devices first show
            // it. That order becomes the row order of the BOM.
            List<string> done = new List<string>();
            int count = 0;
            foreach (var dev in DevList)
            {
                if (!done.Contains(dev.SKU_Number))
                {
                    done.Add(dev.SKU_Number);
                }
            }
            foreach (var item in done)
            {
                // count is reset for each SKU, so it holds only the number of devices carrying the
                // current SKU.
                count = 0;
                foreach (var dev in DevList)
                {
                    if (dev.SKU_Number == item)
                    {
                        count++;
                    }
                }
                // Add to BOM
                foreach (var dev in DevList)
                {
                    if (dev.SKU_Number == item)
                    {
                        // The row text is description, details, count and SKU, joined by
                        // backticks. A device type not handled below leaves the details column
                        // empty.
                        string desc = dev.Description + delimit;
                        switch (dev.DeviceType.Value)
                        {
                            // The details come from the SKU record where the hardware varies:
                            // voltage for range extenders, and colour and flash for indicators and
                            // beacons. Fixed-mounting types print the not-applicable mounting
                            // description instead.
                            case DeviceTypeSettings.RangeExtender: 
                                {
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Voltage.Description;
                                    break;
                                }
                            case DeviceTypeSettings.Callpoint:
                                {
                                    CaldaTia.MountingSetting ms = new CaldaTia.MountingSetting(CaldaTia.Mounting.NA);
                                    desc += ms.Description;
                                    break;
                                }
                            case DeviceTypeSettings.DualDetector:
                            case DeviceTypeSettings.DualDetectorSounder:
                                {
                                    CaldaTia.MountingSetting ms = new CaldaTia.MountingSetting(CaldaTia.Mounting.NA);
                                    desc += ms.Description;
                                    break;
                                }
                            case DeviceTypeSettings.DualDetectorSounderBeacon:
                                {
                                    CaldaTia.MountingSetting ms = new CaldaTia.MountingSetting(CaldaTia.Mounting.NA);
                                    desc += ms.Description + ", ";
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Flash.Description;
                                    break;
                                }
                            case DeviceTypeSettings.SounderBeacon:
                                {
                                    // Mounting, colour and flash are joined with commas for a
                                    // plain sounder beacon. The separator after mounting has two
                                    // spaces.
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Mounting.Description + ",  ";
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Colour.Description + ", ";
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Flash.Description;
                                    break;
                                }
                            case DeviceTypeSettings.Sounder:
                                {
                                    desc += new CaldaTia.MountingSetting(CaldaTia.Mounting.NA).Description;
                                    break;
                                }
                            case DeviceTypeSettings.InfoSounderBeacon:
                                {
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Flash.Description;
                                    break;
                                }
                            case DeviceTypeSettings.InfoSingleIOUnit: 
                            case DeviceTypeSettings.InfoCallpoint:
                                {
                                    CaldaTia.MountingSetting ms = new CaldaTia.MountingSetting(CaldaTia.Mounting.NA);
                                    desc += ms.Description;
                                    break;
                                }
                            case DeviceTypeSettings.DualIOUnit:
                                {
                                    CaldaTia.MountingSetting ms = new CaldaTia.MountingSetting(CaldaTia.Mounting.NA);
                                    desc += ms.Description;
                                    break;
                                }
                            case DeviceTypeSettings.RemoteIndicator:
                                {
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Colour.Description + ", ";
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Flash.Description;
                                    break;
                                }
                            case DeviceTypeSettings.SmartDoor:
                                {
                                    desc += Form1.TheSKUManager.GetValidSKUbySKU_Number(dev.SKU_Number).Colour.Description;
                                    break;
                                }
                            default: break;
                        }
                        // The icon variant of PrintLine is used when the device has an icon path.
                        // new Uri throws UriFormatException if that path is not a valid absolute
                        // URI.
                        if (dev.DeviceIconPath != null)
                        {
                            BOMList.Add(new PrintLine( new Uri(dev.DeviceIconPath), 0, desc+ delimit + count.ToString()+ delimit + dev.SKU_Number ) );
                        }
                        else BOMList.Add(new PrintLine(0, desc + delimit + count.ToString() + delimit + dev.SKU_Number ) );
                        // Stops after the first device with this SKU, so each distinct SKU adds
                        // exactly one row that carries the total count.
                        break;
                    }
                }
            }
        }
    }
}
