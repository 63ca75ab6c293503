/*
 * Keeps the device edit view in step with the device being edited, covering dual I/O input
 * latching, detector sensitivity controls, remote indicator zone and address pickers, the sounder
 * IS3218 option, product code choice and range extender status lamps. Handlers write the user's
 * choice into TheEditDevice and then refresh the controls that depend on it, often by reading the
 * value back from the device rather than from the event. Where a combo is refilled from code, its
 * SelectionChanged handlers are detached first and reattached afterwards, so the refill is not
 * treated as a user edit. Some handlers defer their work with Dispatcher.BeginInvoke so it runs
 * after the current input or notification has finished. Product code handlers look up the chosen
 * SKU through Form1.TheSKUManager, apply it to the device, and finish by calling
 * UpdateProductCodeCombos to rebind the combo for the device type.
 */
using CaldaTia;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CP = CaldaTia.Callpoint;
using IC = CaldaTia.InfoCallpoint;
using DD = CaldaTia.DualDetector;
using DDS = CaldaTia.DualDetectorSounder;
using SD = CaldaTia.Sounder;
using DIO = CaldaTia.DualIOUnit;
using RI = CaldaTia.RemoteIndicator;
using SU = CaldaTia.SounderBeacon;
using RE = CaldaTia.RangeExtender;
using DDSU = CaldaTia.DualDetectorSounderBeacon;

namespace QuadeTo
{
    /// <summary>
    /// View / Edit Overhaul VersionX
    /// </summary>
    public partial class ViewEditDevice2 : TELLERAWorkArea
    {
        #region Part1

        /// <summary>
        /// Shared Click handler for NLcbInput1 and NLcbInput2. A ticked box means NonLatching and
        /// an unticked box means Latching, written to Inputs[0] or Inputs[1] of the dual I/O unit.
        /// The casts assume TheEditDevice is a DualIOUnit whose first two inputs are Input_Input;
        /// any other device fails the cast. The work is deferred with BeginInvoke, so IsChecked is
        /// read after the click has been fully processed.
        /// </summary>
        private void NL_CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var senderCheckBox = sender as CheckBox;

                if (senderCheckBox != null)
                {
                    switch (senderCheckBox.Name)
                    {
                        case "NLcbInput1":
                            ((Input_Input)((DIO)TheEditDevice).Inputs[0]).InputLatching = senderCheckBox.IsChecked == true ? InputLatchingType.NonLatching : InputLatchingType.Latching;

                            // The warning only concerns Fire inputs. DoorRelease and SoundersOnly
                            // always hide it, and any other activation type leaves its visibility
                            // as it was.
                            switch (((Input_Input)((DIO)TheEditDevice).Inputs[0]).InputActivationType.Value)
                            {
                                case InputFireInfoType.Fire:
                                    // For example, with a Fire input, ticking the box stores
                                    // NonLatching and shows EN54_Exclaim3_2. Unticking it stores
                                    // Latching and hides the warning again.
                                    if (((Input_Input)((DIO)TheEditDevice).Inputs[0]).InputLatching.Value == InputLatchingType.NonLatching)
                                    {
                                        EN54_Exclaim3_2.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                    }
                                    break;
                                case InputFireInfoType.DoorRelease:
                                    EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                    break;
                                case InputFireInfoType.SoundersOnly:
                                    EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                    break;
                            }
                            break;
                        // This case mirrors the first one, using Inputs[1] and its own warning,
                        // EN54_Exclaim3_3.
                        case "NLcbInput2":
                            ((Input_Input)((DIO)TheEditDevice).Inputs[1]).InputLatching = senderCheckBox.IsChecked == true ? InputLatchingType.NonLatching : InputLatchingType.Latching;

                            switch (((Input_Input)((DIO)TheEditDevice).Inputs[1]).InputActivationType.Value)
                            {
                                case InputFireInfoType.Fire:
                                    if (((Input_Input)((DIO)TheEditDevice).Inputs[1]).InputLatching.Value == InputLatchingType.NonLatching)
                                    {
                                        EN54_Exclaim3_3.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                    }
                                    break;
                                case InputFireInfoType.DoorRelease:
                                    EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                    break;
                                case InputFireInfoType.SoundersOnly:
                                    EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }

            }));
        }


        /// <summary>
        /// Re-applies the latching rules after an input's activation type changes. The new type is
        /// read from the device model rather than from e, and the deferral through BeginInvoke lets
        /// the selection change complete before that read. Each combo drives only its own input,
        /// its own non-latching checkbox and its own warning.
        /// </summary>
        private void CbDualIOType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                var senderCombobox = sender as ComboBox;

                if (senderCombobox != null)
                {
                    switch (senderCombobox.Name)
                    {
                        case "cbDualIOType1":
                            switch (((Input_Input)((DIO)TheEditDevice).Inputs[0]).InputActivationType.Value)
                            {
                                // Fire unlocks the checkbox and re-checks the warning against the
                                // latching value already stored, so switching back to Fire can
                                // bring the warning straight back.
                                case InputFireInfoType.Fire:
                                    NLcbInput1.IsEnabled = true;
                                    NLcbInput1.Opacity = 1;
                                    if (((Input_Input)((DIO)TheEditDevice).Inputs[0]).InputLatching.Value == InputLatchingType.NonLatching)
                                    {
                                        EN54_Exclaim3_2.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                    }
                                    break;
                                // DoorRelease forces NonLatching and locks the checkbox at half
                                // opacity. The model is written before the box is ticked, so both
                                // end up agreeing whatever the box showed before.
                                case InputFireInfoType.DoorRelease:
                                    NLcbInput1.IsEnabled = false;
                                    NLcbInput1.Opacity = 0.5;
                                    EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                    ((Input_Input)((DIO)TheEditDevice).Inputs[0]).InputLatching = InputLatchingType.NonLatching;
                                    NLcbInput1.IsChecked = true;
                                    break;
                                // SoundersOnly unlocks the box but does not touch latching, so a
                                // NonLatching value forced by an earlier DoorRelease stays in
                                // place until the user changes it.
                                case InputFireInfoType.SoundersOnly:
                                    EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                    NLcbInput1.IsEnabled = true;
                                    NLcbInput1.Opacity = 1;
                                    break;
                            }
                            break;
                        case "cbDualIOType2":
                            // This case matches the cbDualIOType1 case, using Inputs[1],
                            // NLcbInput2 and EN54_Exclaim3_3.
                            switch (((Input_Input)((DIO)TheEditDevice).Inputs[1]).InputActivationType.Value)
                            {
                                case InputFireInfoType.Fire:
                                    NLcbInput2.IsEnabled = true;
                                    NLcbInput2.Opacity = 1;
                                    if (((Input_Input)((DIO)TheEditDevice).Inputs[1]).InputLatching.Value == InputLatchingType.NonLatching)
                                    {
                                        EN54_Exclaim3_3.Visibility = Visibility.Visible;
                                    }
                                    else
                                    {
                                        EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                    }
                                    break;
                                case InputFireInfoType.DoorRelease:
                                    NLcbInput2.IsEnabled = false;
                                    NLcbInput2.Opacity = 0.5;
                                    EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                    ((Input_Input)((DIO)TheEditDevice).Inputs[1]).InputLatching = InputLatchingType.NonLatching;
                                    NLcbInput2.IsChecked = true;
                                    break;
                                case InputFireInfoType.SoundersOnly:
                                    EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                    NLcbInput2.IsEnabled = true;
                                    NLcbInput2.Opacity = 1;
                                    break;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }));
        }
        
        #endregion

        #region Part2

        /// <summary>
        /// Shows or hides the smoke and heat sensitivity controls for all three sensitivity sets
        /// together, according to the detection type. A disabled control is also collapsed. A type
        /// not handled by the switch leaves the controls as they were.
        /// </summary>
        private void UpdateScreen_DetectionType(DetectionTypes detectiontype)
        {
            switch (detectiontype)
            {
                case DetectionTypes.SmokeAndHeat:
                    SmokeSensitivity1.IsEnabled = true;
                    HeatSensitivity1.IsEnabled = true;
                    SmokeSensitivity1.Visibility = Visibility.Visible;
                    HeatSensitivity1.Visibility = Visibility.Visible;

                    SmokeSensitivity2.IsEnabled = true;
                    HeatSensitivity2.IsEnabled = true;
                    SmokeSensitivity2.Visibility = Visibility.Visible;
                    HeatSensitivity2.Visibility = Visibility.Visible;

                    SmokeSensitivity3.IsEnabled = true;
                    HeatSensitivity3.IsEnabled = true;
                    SmokeSensitivity3.Visibility = Visibility.Visible;
                    HeatSensitivity3.Visibility = Visibility.Visible;
                    break;
                case DetectionTypes.HeatOnly:
                    SmokeSensitivity1.IsEnabled = false;
                    HeatSensitivity1.IsEnabled = true;
                    SmokeSensitivity1.Visibility = Visibility.Collapsed;
                    HeatSensitivity1.Visibility = Visibility.Visible;

                    SmokeSensitivity2.IsEnabled = false;
                    HeatSensitivity2.IsEnabled = true;
                    SmokeSensitivity2.Visibility = Visibility.Collapsed;
                    HeatSensitivity2.Visibility = Visibility.Visible;

                    SmokeSensitivity3.IsEnabled = false;
                    HeatSensitivity3.IsEnabled = true;
                    SmokeSensitivity3.Visibility = Visibility.Collapsed;
                    HeatSensitivity3.Visibility = Visibility.Visible;
                    break;
                case DetectionTypes.SmokeOnly:
                    SmokeSensitivity1.IsEnabled = true;
                    HeatSensitivity1.IsEnabled = false;
                    SmokeSensitivity1.Visibility = Visibility.Visible;
                    HeatSensitivity1.Visibility = Visibility.Collapsed;

                    SmokeSensitivity2.IsEnabled = true;
                    HeatSensitivity2.IsEnabled = false;
                    SmokeSensitivity2.Visibility = Visibility.Visible;
                    HeatSensitivity2.Visibility = Visibility.Collapsed;

                    SmokeSensitivity3.IsEnabled = true;
                    HeatSensitivity3.IsEnabled = false;
                    SmokeSensitivity3.Visibility = Visibility.Visible;
                    HeatSensitivity3.Visibility = Visibility.Collapsed;
                    break;
            }

            // The labels copy the enabled state after the switch, so they follow their controls
            // even when the switch matched no case.
            SmokeLabel1.IsEnabled = SmokeSensitivity1.IsEnabled;
            SmokeLabel2.IsEnabled = SmokeSensitivity2.IsEnabled;
            SmokeLabel3.IsEnabled = SmokeSensitivity3.IsEnabled;
            HeatLabel1.IsEnabled = HeatSensitivity1.IsEnabled;
            HeatLabel2.IsEnabled = HeatSensitivity2.IsEnabled;
            HeatLabel3.IsEnabled = HeatSensitivity3.IsEnabled;
        }
        
        /// <summary>
        /// The zones combo only serves as a drop-down for the check-box list, so any selection is
        /// cleared straight away. Setting SelectedIndex raises SelectionChanged again, which is why
        /// the handler is detached around the reset; without that it would call itself.
        /// </summary>
        private void RimZonesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox s = sender as ComboBox;
            if (s != null)
            {
                s.SelectionChanged -= RimZonesComboBox_SelectionChanged;
                s.SelectedIndex = -1;
                s.SelectionChanged += RimZonesComboBox_SelectionChanged;
            }
        }
        /// <summary>
        /// Does the same for the addresses combo: the selection is cleared with the handler
        /// detached, so the reset does not re-enter it.
        /// </summary>
        private void RimAddressesComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox s = sender as ComboBox;
            if (s != null)
            {
                s.SelectionChanged -= RimAddressesComboBox_SelectionChanged;
                s.SelectedIndex = -1;
                s.SelectionChanged += RimAddressesComboBox_SelectionChanged;
            }
        }
        
        /// <summary>
        /// Runs when a zone or address entry of the remote indicator raises PropertyChanged. It
        /// counts the checked entries in the matching list and sets the summary text: none checked
        /// gives RIM_None, exactly one gives that entry's Name, and more gives RIM_Multi. For
        /// example, two checked zones show RIM_Multi. The cast assumes TheEditDevice is a
        /// RemoteIndicator.
        /// </summary>
        private void RIMData_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RIMIndicatorData TheRIMData = sender as RIMIndicatorData;
            if (TheRIMData != null)
            {
                RemoteIndicator AffectedRIM = (RemoteIndicator)TheEditDevice;
                int index1 = AffectedRIM.GetAddress();
                int index2 = AffectedRIM.GetAddress();


                var RimZonesList = AffectedRIM.RIMZonesList;
                var RimAddressList = AffectedRIM.RIMAddressesList;
                var RimIndicatorZonal = AffectedRIM.IndicatorZonal;
                var RimIndicatorAddress = AffectedRIM.IndicatorAddress;

                // Both counts are taken from the lists held by the device, before the switch picks
                // which one to use.
                int ZonesCount = RimZonesList.Count(x => x.IsChecked);
                int AddressesCount = RimAddressList.Count(x => x.IsChecked);
                
                switch (TheRIMData.Type)
                {
                    case RIMIndicatorData.RIMIndicationType.Zone_Type:
                        TheConfig.UpdateRIMZones();
                        switch (ZonesCount)
                        {
                            case 0:
                                RimZonesText.Text = Properties.Resources.RIM_None;
                                break;
                            case 1:
                                var TheZones = RimZonesList.FirstOrDefault(x => x.IsChecked);
                                if (TheZones != null)
                                {
                                    RimZonesText.Text = TheZones.Name;
                                }
                                break;
                            default:
                                RimZonesText.Text = Properties.Resources.RIM_Multi;
                                break;
                        }
                        // The tooltip repeats the summary text, so a long single entry name can
                        // still be read in full.
                        ToolTip ZonesTip = new ToolTip
                        {
                            Content = RimZonesText.Text
                        };
                        RimZonesText.ToolTip = ZonesTip;

                        // The rebind is deferred until after this notification has finished.
                        // ItemsSource is first set to null because assigning the same list again
                        // would not count as a change, so the items would not be redrawn. The
                        // selection handler is detached meanwhile, because a rebind can raise
                        // SelectionChanged.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RimZonesComboBox.SelectionChanged -= RimZonesComboBox_SelectionChanged;
                            RimZonesComboBox.ItemsSource = null;
                            RimZonesComboBox.ItemsSource = AffectedRIM.RIMZonesList;
                            RimZonesComboBox.SelectionChanged += RimZonesComboBox_SelectionChanged;
                        }));
                        break;
                    case RIMIndicatorData.RIMIndicationType.Addr_Type:
                        // Address entries get the same treatment as zones: the config is updated,
                        // then the summary text, its tooltip and a deferred rebind of the address
                        // combo.
                        TheConfig.UpdateRIMAddresses();
                        switch (AddressesCount)
                        {
                            case 0:
                                RimAddressesText.Text = Properties.Resources.RIM_None;
                                break;
                            case 1:
                                var CheckedAddress = RimAddressList.FirstOrDefault(x => x.IsChecked);
                                if (CheckedAddress != null)
                                {
                                    RimAddressesText.Text = CheckedAddress.Name;
                                }
                                break;
                            default:
                                RimAddressesText.Text = Properties.Resources.RIM_Multi;
                                break;
                        }
                        ToolTip AddressTip = new ToolTip
                        {
                            Content = RimAddressesText.Text
                        };
                        RimAddressesText.ToolTip = AddressTip;

                        // This mirrors the zone rebind, refreshing the address combo from
                        // RIMAddressesList with its handler detached.
                        this.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            RimAddressesComboBox.SelectionChanged -= RimAddressesComboBox_SelectionChanged;
                            RimAddressesComboBox.ItemsSource = null;
                            RimAddressesComboBox.ItemsSource = AffectedRIM.RIMAddressesList;
                            RimAddressesComboBox.SelectionChanged += RimAddressesComboBox_SelectionChanged;
                        }));
                        break;
                    default:
                        break;
                }

                // The config is marked changed only when IsChecked changed. Other property
                // changes, or a null e, refresh the display without setting the dirty flag.
                if (e != null && e.PropertyName == "IsChecked")
                {
                    TheConfig.SetDirtyFlag(true);
                }
            }
        }            
        /// <summary>
        /// Clicking the address summary text opens the hidden combo's list. Marking the event
        /// handled stops it being routed any further.
        /// </summary>
        private void RimAddressesText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            RimAddressesComboBox.IsDropDownOpen = true;
            e.Handled = true;            
        }        
        /// <summary>
        /// Does the same for zones, but through the tunnelling PreviewMouseDown, so the zone combo
        /// opens before child elements see the press.
        /// </summary>
        private void RimZonesText_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            RimZonesComboBox.IsDropDownOpen = true;
            e.Handled = true;
        }
        
        /// <summary>
        /// The label's enabled state follows the checkbox. The tick is then stored on the sounder
        /// output at SounderOutputIndex as an Enabled or Disabled setting, and the config is marked
        /// changed.
        /// </summary>
        private void Cb_IS3218Mode_Click(object sender, RoutedEventArgs e)
        {
            if (cb_IS3218Mode.IsChecked == true)
            {
                ISModeLabel.IsEnabled = true;
            }
            else
            {
                ISModeLabel.IsEnabled = false;
            }

           ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IS3218Mode = (bool)((CheckBox)sender).IsChecked ? new EnableDisableSetting(EnableDisableSettings.Enabled) : new EnableDisableSetting(EnableDisableSettings.Disabled);
            TheConfig.DirtyFlag = true;
        }
        
        #endregion

        #region Part3

        /// <summary>
        /// Finds the product code combo for the device type in ProductCodeList, binds SourceList to
        /// it and selects Selector. It stops at the first match. A device type not handled by the
        /// switch, or no combo with the expected name, leaves every combo unchanged. SounderBeacon
        /// and InfoSounderBeacon share Product_Code_SB, and DualDetectorSounder uses
        /// Product_Code_SD. The product code handlers below call this from inside their own
        /// SelectionChanged, and no handler is detached here.
        /// </summary>
        private void UpdateProductCodeCombos(List<string> SourceList, string Selector, DeviceTypeSettings DeviceType)
        {
            foreach (ComboBox s in ProductCodeList)
            {
                bool found = false;
                switch (DeviceType)
                {
                    case DeviceTypeSettings.Callpoint:
                        if (s.Name == "Product_Code_CP")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.Sounder:
                        if (s.Name == "Product_Code_Sounder")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.DualDetector:
                        if (s.Name == "Product_Code_DD")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.DualDetectorSounder:
                        if (s.Name == "Product_Code_SD")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.DualIOUnit:
                        if (s.Name == "Product_Code_DIO")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.InfoCallpoint:
                        if (s.Name == "Product_Code_ICP")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.InfoSingleIOUnit:
                        if (s.Name == "Product_Code_IIP")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.RemoteIndicator:
                        if (s.Name == "Product_Code_RI")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.SmartDoor:
                        if (s.Name == "Product_Code_SmartDoor")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.SounderBeacon:
                        if (s.Name == "Product_Code_SB")
                        {
                            found = true;
                        }
                        break;

                    case DeviceTypeSettings.InfoSounderBeacon:
                        if (s.Name == "Product_Code_SB")
                        {
                            found = true;
                        }
                        break;
                    case DeviceTypeSettings.DualDetectorSounderBeacon:
                        if (s.Name == "Product_Code_DDSB")
                        {
                            found = true;
                        }
                        break;
                }

                // The tooltip description comes from TheEditDevice.SKU_Number, not from Selector.
                // Callers therefore store the SKU on the device before calling, so the tooltip
                // matches the selection.
                if (found)
                {
                    s.ItemsSource = SourceList;
                    s.SelectedItem = Selector;
                    ToolTip PCCTip = new ToolTip
                    {
                        Content = Form1.TheSKUManager.GetValidSKUbySKU_Number(TheEditDevice.SKU_Number).Description
                    };
                    s.ToolTip = PCCTip;
                    return;
                }
            }
        }

        /// <summary>
        /// Handles a product code choice for sounder beacons, and for plain sounders that share the
        /// same combo. The first added item is taken as the SKU number; no item or an empty string
        /// does nothing. A SounderBeacon takes the SKU, mounting, colour and flash and has its
        /// three dependent combos refilled. A Sounder only takes the SKU and icon.
        /// </summary>
        private void Product_Code_SB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String s = e.AddedItems.Count > 0 ? (String)e.AddedItems[0] : null;
            Mounting RequiredMounting = Mounting.NA;

            if (s != null && s != "")
            {
                CaldaTia.SKU_NumberType Selection = Form1.TheSKUManager.GetValidSKUbySKU_Number(s);

                SounderBeacon dev1 = this.TheEditDevice as SounderBeacon;
                if (dev1 != null)
                {
                    if (Selection != null)
                    {
                        dev1.SKU_Number = Selection.SKUNumber;
                        // Mounting, colour and beacon flash come from the chosen SKU (the device keeps
                        // its own mounting and colour where the SKU leaves them open), so each
                        // dependent combo is refilled below.
                        dev1.Mount = Selection.Mounting.Value == Mounting.NA ? dev1.Mount : Selection.Mounting;
                        dev1.Colour = Selection.Colour.Value == Colours.NA ? dev1.Colour : Selection.Colour;
                        // Unlike mounting and colour, the flash setting is taken from the SKU
                        // every time, even when the SKU leaves it open.
                        dev1.VADColour = Selection.Flash;

                        //Mount_Setting 
                        Mounting_Setting.SelectionChanged -= Mounting_Setting_SelectionChanged;
                        // The handler is detached while the combo is refilled from the device.
                        // This way, setting ItemsSource and SelectedItem does not run
                        // Mounting_Setting_SelectionChanged and write back to the device. The
                        // colour and beacon combos below follow the same pattern.
                        Mounting_Setting.ItemsSource = MountingSetting.MountingChoices(this.TheEditDevice);
                        Mounting_Setting.SelectedItem = dev1.Mount.TheValueClass;
                        Mounting_Setting.SelectionChanged += Mounting_Setting_SelectionChanged;

                        //Colour_Setting 
                        Colour_Setting.SelectionChanged -= Colour_Setting_SelectionChanged;
                        Colour_Setting.ItemsSource = ColourSetting.ColourChoices(this.TheEditDevice);
                        Colour_Setting.SelectedItem = dev1.Colour.TheValueClass;
                        Colour_Setting.SelectionChanged += Colour_Setting_SelectionChanged;

                        BeaconLED1.SelectionChanged -= BeaconLED1_SelectionChanged;
                        BeaconLED1.ItemsSource = VADSetting.VADChoices(this.TheEditDevice.DeviceType);
                        BeaconLED1.SelectedItem = dev1.VADColour.TheValueClass;
                        BeaconLED1.SelectionChanged += BeaconLED1_SelectionChanged;

                        // The image source is cleared before the icon is assigned, so the image is
                        // redrawn even when DeviceIcon returns the same object as before.
                        DeviceImage.Source = null;
                        DeviceImage.Source = dev1.DeviceIcon;
                    }
                }
                else
                {
                    Sounder dev2 = this.TheEditDevice as Sounder;
                    if (dev2 != null && Selection != null)
                    {
                        dev2.SKU_Number = Selection.SKUNumber;
                        DeviceImage.Source = null;
                        DeviceImage.Source = dev2.DeviceIcon;
                    }
                }

                // The selected index is mapped through a freshly built MountingChoices list, which
                // assumes it has the same order as the list bound to the combo. With nothing
                // selected, RequiredMounting stays NA and the angle group is hidden.
                if (Mounting_Setting.SelectedItem != null)
                {
                    RequiredMounting = (Mounting)MountingSetting.MountingChoices(this.TheEditDevice)[Mounting_Setting.SelectedIndex].Value;
                }

                //Change visibility of AngleMounting
                if (RequiredMounting == Mounting.Wall)
                {
                    MountingAngleGB.Visibility = Visibility.Visible;
                }
                else
                {
                    MountingAngleGB.Visibility = Visibility.Collapsed;
                }

                // The SKU is read back from the device, so the combo shows what was actually
                // applied. If the device was neither a SounderBeacon nor a Sounder, this is the
                // SKU it already had.
                this.UpdateProductCodeCombos(this.PossibleSKUList, Form1.TheSKUManager.GetValidSKUbySKU_Number(TheEditDevice.SKU_Number).SKUNumber, TheEditDevice.DeviceType.Value);
            }
        }

        /// <summary>
        /// Only the flash colour follows the SKU here, and BeaconLED2 is refilled with its handler
        /// detached. UpdateProductCodeCombos runs even when the lookup returns null. In that case
        /// the device keeps its old SKU and the combo is set back to it.
        /// </summary>
        private void Product_Code_DDSB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String s = e.AddedItems.Count > 0 ? (String)e.AddedItems[0] : null;
            if (s != null && s != "")
            {
                CaldaTia.SKU_NumberType Selection = Form1.TheSKUManager.GetValidSKUbySKU_Number(s);
                if (Selection != null)
                {
                    DualDetectorSounderBeacon dev1 = this.TheEditDevice as DualDetectorSounderBeacon;

                    if (dev1 != null)
                    {
                        dev1.SKU_Number = Selection.SKUNumber;
                        dev1.VADColour = Selection.Flash;

                        //This bit changes what is in the drop down box
                        BeaconLED2.SelectionChanged -= BeaconLED2_SelectionChanged;
                        BeaconLED2.ItemsSource = VADSetting.VADChoices(this.TheEditDevice.DeviceType);
                        BeaconLED2.SelectedItem = dev1.VADColour.TheValueClass;
                        BeaconLED2.SelectionChanged += BeaconLED2_SelectionChanged;
                    }
                }

                UpdateProductCodeCombos(this.PossibleSKUList, TheEditDevice.SKU_Number, TheEditDevice.DeviceType.Value);
            }
        }

        /// <summary>
        /// A plain sounder takes the SKU and its body colour, keeping the current colour when the
        /// SKU's colour is NA. Colour_Setting1 has two handlers, the colour setting's own
        /// OnSelectionChanged and the view's handler. Both are detached during the refill and
        /// reattached on dev1.BodyColour as it is after the assignment.
        /// </summary>
        private void Product_Code_Sounder_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String s = e.AddedItems.Count > 0 ? (String)e.AddedItems[0] : null;
            if (s != null && s != "")
            {
                CaldaTia.SKU_NumberType Selection = Form1.TheSKUManager.GetValidSKUbySKU_Number(s);
                if (Selection != null)
                {
                    Sounder dev1 = this.TheEditDevice as Sounder;

                    if (dev1 != null)
                    {
                        dev1.SKU_Number = Selection.SKUNumber;
                        dev1.BodyColour = Selection.Colour.Value == Colours.NA ? dev1.BodyColour : Selection.Colour;

                        Colour_Setting1.SelectionChanged -= dev1.BodyColour.OnSelectionChanged;
                        Colour_Setting1.SelectionChanged -= Colour_Setting1_SelectionChanged;
                        Colour_Setting1.ItemsSource = ColourSetting.ColourChoices(this.TheEditDevice);
                        Colour_Setting1.SelectedItem = dev1.BodyColour.TheValueClass;
                        Colour_Setting1.SelectionChanged += dev1.BodyColour.OnSelectionChanged;
                        Colour_Setting1.SelectionChanged += Colour_Setting1_SelectionChanged;

                        DeviceImage.Source = null;
                        DeviceImage.Source = dev1.DeviceIcon;

                        this.UpdateProductCodeCombos(this.PossibleSKUList, Selection.SKUNumber, TheEditDevice.DeviceType.Value);
                    }
                }

            }
        }

        /// <summary>
        /// A SmartDoor takes its body colour straight from the SKU, NA included, unlike the sounder
        /// handler, which keeps the old colour in that case. Colour_Setting2 is refilled with both
        /// handlers detached.
        /// </summary>
        private void Product_Code_SmartDoor_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String s = e.AddedItems.Count > 0 ? (String)e.AddedItems[0] : null;
            if (s != null && s != "")
            {
                CaldaTia.SKU_NumberType Selection = Form1.TheSKUManager.GetValidSKUbySKU_Number(s);
                if (Selection != null)
                {
                    SmartDoor dev1 = this.TheEditDevice as SmartDoor;

                    if (dev1 != null)
                    {
                        dev1.SKU_Number = Selection.SKUNumber;
                        dev1.BodyColour = Selection.Colour;

                        Colour_Setting2.SelectionChanged -= Colour_Setting2_SelectionChanged;
                        Colour_Setting2.SelectionChanged -= dev1.BodyColour.OnSelectionChanged;
                        Colour_Setting2.ItemsSource = ColourSetting.ColourChoices(this.TheEditDevice);
                        Colour_Setting2.SelectedItem = dev1.BodyColour.TheValueClass;
                        Colour_Setting2.SelectionChanged += dev1.BodyColour.OnSelectionChanged;
                        Colour_Setting2.SelectionChanged += Colour_Setting2_SelectionChanged;

                        DeviceImage.Source = null;
                        DeviceImage.Source = dev1.DeviceIcon;

                        this.UpdateProductCodeCombos(this.PossibleSKUList, Selection.SKUNumber, TheEditDevice.DeviceType.Value);
                    }
                }

            }
        }
        /// <summary>
        /// A call point follows the SmartDoor pattern, using Colour_Setting0, and also refreshes
        /// DeviceTypeText from the device description after the SKU has been applied.
        /// </summary>
        private void Product_Code_Callpoint_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            String s = e.AddedItems.Count > 0 ? (String)e.AddedItems[0] : null;
            if (s != null && s != "")
            {
                CaldaTia.SKU_NumberType Selection = Form1.TheSKUManager.GetValidSKUbySKU_Number(s);
                if (Selection != null)
                {
                    Callpoint dev1 = this.TheEditDevice as Callpoint;

                    if (dev1 != null)
                    {
                        dev1.SKU_Number = Selection.SKUNumber;
                        dev1.BodyColour = Selection.Colour;

                        Colour_Setting0.SelectionChanged -= Colour_Setting0_SelectionChanged;
                        Colour_Setting0.SelectionChanged -= dev1.BodyColour.OnSelectionChanged;
                        Colour_Setting0.ItemsSource = ColourSetting.ColourChoices(this.TheEditDevice);
                        Colour_Setting0.SelectedItem = dev1.BodyColour.TheValueClass;
                        Colour_Setting0.SelectionChanged += dev1.BodyColour.OnSelectionChanged;
                        Colour_Setting0.SelectionChanged += Colour_Setting0_SelectionChanged;

                        DeviceImage.Source = null;
                        DeviceImage.Source = dev1.DeviceIcon;

                        DeviceTypeText.Text = dev1.Description;

                        this.UpdateProductCodeCombos(this.PossibleSKUList, Selection.SKUNumber, TheEditDevice.DeviceType.Value);
                    }
                }
            }
        }

        /// <summary>
        /// The checkbox state is turned into an EnableDisableSetting through that type's explicit
        /// conversion from bool. Enabled lamps show the black leaf image and disabled lamps the
        /// green one, both loaded as application pack resources. The config is then marked changed.
        /// </summary>
        private void RangeExtender_StatusLamps_Click(object sender, RoutedEventArgs e)
        {
            ((RangeExtender)TheEditDevice).StatusLamps = (EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            if (((RangeExtender)TheEditDevice).StatusLamps.Value == EnableDisableSettings.Enabled)
            {
                EnergyImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\BlackLeafNew.png"));
            }
            else
            {
                EnergyImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\GreenLeafNew.png"));
            }
            TheConfig.DirtyFlag = true;
        }

        #endregion
    }
}
