/*
 * Fills the device editor page from the device being edited and connects each control back to that
 * device's settings. It sets the menus and navigation labels, hides every device-type tab, and
 * reveals the tab that matches the device type. It then loads the sections that apply to what the
 * device contains: location text, signal paths, address, zone, detector, sounder, beacon, outputs
 * and inputs. Most controls get their selection before their change handlers are attached, so
 * loading does not write back. The panel firmware level on TheCIEDevice gates several choices, and
 * the I/O index and count fields set partway through feed later sections.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using CaldaTia;
using SELTETIA;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using System.Security.Cryptography;
using QuadeTo.Properties;
using QuadeTo.UIComponents;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ViewEditDevice2.xaml
    /// </summary>
    public partial class ViewEditDevice2 : TELLERAWorkArea
    {
        /// <summary>
        /// Expects TheEditDevice, TheDevice, TheCIEDevice and _TheConfig to be set before it runs.
        /// The switch reads the type from TheDevice, but the casts inside each case act on
        /// TheEditDevice. The two must therefore describe the same kind of device, or a cast throws
        /// InvalidCastException. Opening the page can also change the device: a sounder with
        /// self-sound off has its stand-alone tone reset to Tone0. Below panel firmware 5.1.0, the
        /// output fault types are forced to their AnyFire or AnyAlert values.
        /// </summary>
        public void PropagateAllSettings()
        {
            // Main page menu buttons at indices 2 to 5 are disabled while this page is filled;
            // nothing in this method enables them again.
            Form1.TheForm1.MainPageScreenMenu.DisableButton(2);
            Form1.TheForm1.MainPageScreenMenu.DisableButton(3);
            Form1.TheForm1.MainPageScreenMenu.DisableButton(4);
            Form1.TheForm1.MainPageScreenMenu.DisableButton(5);

            // The list is cleared before it is refilled, so repeated calls leave exactly these
            // eleven combo boxes in this order rather than piling up copies. Product_Code_RE is
            // not among them and is set up separately near the end.
            ProductCodeList.Clear();
            ProductCodeList.Add(Product_Code_CP);
            ProductCodeList.Add(Product_Code_Sounder);
            ProductCodeList.Add(Product_Code_DD);
            ProductCodeList.Add(Product_Code_SD);
            ProductCodeList.Add(Product_Code_DIO);
            ProductCodeList.Add(Product_Code_ICP);
            ProductCodeList.Add(Product_Code_IIP);
            ProductCodeList.Add(Product_Code_RI);
            ProductCodeList.Add(Product_Code_SmartDoor);
            ProductCodeList.Add(Product_Code_SB);
            ProductCodeList.Add(Product_Code_DDSB);

            // The editor menu is refreshed and made visible before its Home button and page labels
            // are set. The assignments that follow therefore come after, and replace, anything the
            // refresh put there.
            Form1.TheForm1.UpdateEditorMenuDisplay();
            Form1.TheForm1.ShowHideEditMenu(Visibility.Visible);

            Form1.TheForm1.EditorMenu.HomeButton.IsEnabled = true;
            Form1.TheForm1.EditorMenu.HomeButton.Colour = MenuStructure.RedButtonColour;

            // For the first device, the back label names a page instead of the generic
            // prior-device text. The tests run in order: the home view's exact type wins first,
            // and the RangeExtender test only matters when the home view is neither view type.
            // Example: a first device whose home view is a TELLERAPlanViewNew gets Page_PlanView
            // even if it is a RangeExtender. GetType equality means subclasses of these view types
            // do not match.
            if (TheConfig.IsFirstDevice(TheEditDevice))
            {
                if (_TheConfig.GetHomeView.GetType() == typeof(TELLERAMatrixViewNew))
                {
                    Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.Page_MatrixView;
                }
                else if (_TheConfig.GetHomeView.GetType() == typeof(TELLERAPlanViewNew))
                {
                    Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.Page_PlanView;
                }
                else if (TheEditDevice.GetType() == typeof(CaldaTia.RangeExtender))
                {
                    Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.Page_MatrixView;
                }
                else
                {
                    Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.DeviceEdit_Prior;
                }
            }
            else
            {
                Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.DeviceEdit_Prior;
            }

            // Mirrors the back-label logic for the forward label of the last device. The third
            // test here is whether the device is an Info device rather than whether it is a
            // RangeExtender. Example: a last Info device under a home view of some other type gets
            // Page_MatrixView; a last Fire device in that case gets DeviceEdit_Next.
            if (TheConfig.IsLastDevice(TheEditDevice))
            {
                if (_TheConfig.GetHomeView.GetType() == typeof(TELLERAMatrixViewNew))
                {
                    Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.Page_MatrixView;
                }
                else if (_TheConfig.GetHomeView.GetType() == typeof(TELLERAPlanViewNew))
                {
                    Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.Page_PlanView;
                }
                else if (TheEditDevice.FireInfoType.Value == FireInfoType.Info)
                {
                    Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.Page_MatrixView;
                }
                else
                {
                    Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.DeviceEdit_Next;
                }
            }
            else
            {
                Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.DeviceEdit_Next;
            }

            // The icon is read from TheEditDevice while the description text is read from
            // TheDevice.
            DeviceImage.Source = TheEditDevice.DeviceIcon;
            DeviceTypeText.Text = TheDevice.Description;

            // All thirteen type-specific tabs are collapsed before the switch below. This way only
            // the tab chosen for the current device type ends up visible, rather than one left
            // over from a device shown earlier.
            CallpointTab.Visibility = Visibility.Collapsed;
            SounderTab.Visibility = Visibility.Collapsed;
            SounderBeaconTab.Visibility = Visibility.Collapsed;
            DualDetectorTab.Visibility = Visibility.Collapsed;
            SounderDetectorTab.Visibility = Visibility.Collapsed;
            SounderDetectorBeaconTab.Visibility = Visibility.Collapsed;
            DualInputOutputTab.Visibility = Visibility.Collapsed;
            DualAuxiliaryTab.Visibility = Visibility.Collapsed;
            InformationCallPointTab.Visibility = Visibility.Collapsed;
            InformationInputTab.Visibility = Visibility.Collapsed;
            RangeExtenderTab.Visibility = Visibility.Collapsed;
            RemoteIndicatorTab.Visibility = Visibility.Collapsed;
            SmartDoorTab.Visibility = Visibility.Collapsed;


            // These three mounting-angle handlers are attached whatever the device type, even
            // though the angle text is only filled for a SounderBeacon.
            SounderBeaconMountingAngle.KeyUp += SounderBeaconMountingAngle_KeyUp;
            SounderBeaconMountingAngle.KeyDown += SounderBeaconMountingAngle_KeyDown;
            SounderBeaconMountingAngle.LostFocus += SounderBeaconMountingAngle_LostFocus;

            Form1.TheForm1.ShowHideEditMenu(Visibility.Visible);

            // ClearAllGotos runs first, then this page's three handlers are removed and added
            // again. The explicit removal keeps exactly one subscription of each, whether or not
            // ClearAllGotos already dropped them.
            Form1.TheForm1.ClearAllGotos();
            Form1.TheForm1.GotoHome -= Device_Home_Button_Click;
            Form1.TheForm1.GotoPrior -= Device_Backward_Button_Click;
            Form1.TheForm1.GotoNext -= Device_Forward_Button_Click;

            Form1.TheForm1.GotoHome += Device_Home_Button_Click;
            Form1.TheForm1.GotoPrior += Device_Backward_Button_Click;
            Form1.TheForm1.GotoNext += Device_Forward_Button_Click;

            // The fire/info description is shown from TheDevice, the same object whose type drives
            // the switch below.
            DeviceFireInfoType.Text = TheDevice.FireInfoType.Description;

            // The candidate product codes start from every SKU valid for this device under
            // Brand.Generic. The null second argument is passed as it stands.
            List<SKU_NumberType> possibleSKUs = Form1.TheSKUManager.GetValidSKUnumberByDevice(TheEditDevice, null, Brand.Generic);

            // Only SKUs whose required firmware is at or below the panel's firmware are kept.
            // Example: with the panel at 6.0.0, a SKU needing 6.1.0 is dropped while one needing
            // 5.1.0 stays. The Cast passes each item through unchanged because the list is already
            // of SKU_NumberType. This list feeds UpdateProductCodeCombos at the end unless a
            // RangeExtender replaces it.
            PossibleSKUList = possibleSKUs.Cast<SKU_NumberType>()
                .Where(sku => sku.FirmwareLevel <= TheCIEDevice.FirmwareLevel)
                .Select(sku => sku.SKUNumber)
                .ToList();

            // Each case reveals one tab and fills controls specific to that type. Types with no
            // case here only get the shared sections after the switch, and all their tabs stay
            // collapsed.
            switch (TheDevice.DeviceType.Value)
            {
                case DeviceTypeSettings.Callpoint:
                case DeviceTypeSettings.CallPointBlue:
                    CallpointTab.Visibility = Visibility.Visible;

                    // Nothing for CPs yet
                    break;

                // The nested block casts TheEditDevice to SmartDoor. Each checkbox is checked only
                // when its setting equals Enabled; any other value leaves it unchecked.
                case DeviceTypeSettings.SmartDoor:
                    SmartDoorTab.Visibility = Visibility.Visible;

                    {
                        cb_IndivRelease.IsChecked = ((SmartDoor)TheEditDevice).IndividualDailyTimedRelease.Value ==
                              EnableDisableSettings.Enabled;
                        cb_PlungeRel.IsChecked = ((SmartDoor)TheEditDevice).PlungerReleaseMonitor.Value ==
                              EnableDisableSettings.Enabled;
                    }

                    break;

                case DeviceTypeSettings.RemoteIndicator:
                    RemoteIndicatorTab.Visibility = Visibility.Visible;

                    // The two config calls run before anything reads RIMZonesList or
                    // RIMAddressesList, because the loops and combo sources below take their
                    // entries from those lists.
                    _TheConfig.LoadRIMSourceLists();
                    _TheConfig.AddRemoveRIMZonesAddresses();


                    cb_ZoneIndicator.IsChecked = ((RemoteIndicator)TheEditDevice).IndicatorZonal.Value ==
                          EnableDisableSettings.Enabled;

                    // Comparing with true is needed because IsChecked is a nullable bool. An
                    // indeterminate (null) state therefore counts as unchecked and disables the
                    // zone label and selection.
                    lbl_RIMZone.IsEnabled = cb_ZoneIndicator.IsChecked == true;
                    FireZonesSelection.IsEnabled = cb_ZoneIndicator.IsChecked == true;


                    cb_AddressIndicator.IsChecked = ((RemoteIndicator)TheEditDevice).IndicatorAddress.Value ==
                          EnableDisableSettings.Enabled;

                    lbl_RIMAddress.IsEnabled = cb_AddressIndicator.IsChecked == true;
                    FireAddressSelection.IsEnabled = cb_AddressIndicator.IsChecked == true;



                    // Both selection handlers are detached while entry flags and ItemsSource
                    // change, because replacing ItemsSource can raise SelectionChanged. They are
                    // reattached once the combos hold the device's lists.
                    RimZonesComboBox.SelectionChanged -= RimZonesComboBox_SelectionChanged;
                    RimAddressesComboBox.SelectionChanged -= RimAddressesComboBox_SelectionChanged;


                    {
                        // A checked zone entry is always enabled. An unchecked one is enabled only
                        // when the matching fire zone has fewer than four RIM triggers. Example: a
                        // fire zone that already has 4 triggers makes its unchecked entry
                        // disabled, while an entry already checked for that zone stays enabled.
                        foreach (var rid in ((CaldaTia.RemoteIndicator)TheEditDevice).RIMZonesList)
                        {
                            if (rid.IsChecked == true)
                            {
                                rid.IsEnabled = true;
                            }
                            else
                            {
                                // When no fire zone in the config matches this entry, IsEnabled
                                // is left as it was rather than being set either way.
                                var zones = _TheConfig.Zones.List.Where(
                                          zone =>
                                             zone.ID == rid.Address
                                          && zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire
                                       )
                                       .ToList();

                                // Only the first fire zone with a matching ID is consulted. If
                                // several fire zones share that ID, the later ones do not affect
                                // the entry.
                                if (zones.Count > 0 && zones[0] != null)
                                {
                                    if (zones[0].RIMTriggers.Count >= 4)
                                    {
                                        rid.IsEnabled = false;
                                    }
                                    else
                                    {
                                        rid.IsEnabled = true;
                                    }
                                }
                            }

                        }
                        // Address entries follow the same rule as zone entries, but the limit is
                        // read from the fire device found at the entry's address. When no such
                        // device is found, the entry's IsEnabled is left as it was.
                        foreach (var rid in ((CaldaTia.RemoteIndicator)TheEditDevice).RIMAddressesList)
                        {
                            if (rid.IsChecked == true)
                            {
                                rid.IsEnabled = true;
                            }
                            else
                            {
                                var device = _TheConfig.GetDeviceByAddress(FireInfoType.Fire, rid.Address);

                                if (device != null)
                                {
                                    if (device.RIMTriggers.Count >= 4)
                                    {
                                        rid.IsEnabled = false;
                                    }
                                    else
                                    {
                                        rid.IsEnabled = true;
                                    }
                                }
                            }
                        }
                    }

                    // Both combos display the device's own RIM lists, so their items are the same
                    // objects whose flags were set by the loops above.
                    RimZonesComboBox.ItemsSource = ((RemoteIndicator)TheEditDevice).RIMZonesList;
                    RimAddressesComboBox.ItemsSource = ((RemoteIndicator)TheEditDevice).RIMAddressesList;

                    RimZonesComboBox.SelectionChanged += RimZonesComboBox_SelectionChanged;
                    RimAddressesComboBox.SelectionChanged += RimAddressesComboBox_SelectionChanged;


                    // Each entry's handler is removed before being added, so every entry carries
                    // exactly one subscription no matter how many times the page is filled.
                    foreach (var rid in ((CaldaTia.RemoteIndicator)TheEditDevice).RIMZonesList)
                    {
                        rid.PropertyChanged -= RIMData_PropertyChanged;
                        rid.PropertyChanged += RIMData_PropertyChanged;
                    }

                    foreach (var rid in ((CaldaTia.RemoteIndicator)TheEditDevice).RIMAddressesList)
                    {
                        rid.PropertyChanged -= RIMData_PropertyChanged;
                        rid.PropertyChanged += RIMData_PropertyChanged;
                    }

                    // The handler is called directly, once for each indication type, with a
                    // freshly made entry as sender and null event args. This makes its work for
                    // the zone list and for the address list run at load time without any real
                    // property change.
                    RIMData_PropertyChanged(
                          new RIMIndicatorData(
                             "",
                             0,
                             false,
                             RIMIndicatorData.RIMIndicationType.Zone_Type
                          ),
                          null
                       );
                    RIMData_PropertyChanged(
                          new RIMIndicatorData(
                             "",
                             0,
                             false,
                             RIMIndicatorData.RIMIndicationType.Addr_Type
                          ),
                          null
                       );

                    break;

                case DeviceTypeSettings.Sounder:
                    SounderTab.Visibility = Visibility.Visible;
                    break;

                case DeviceTypeSettings.SounderBeacon:
                    // The mounting angle box shows RotationAngle as text. The group holding it is
                    // shown only when TheDevice reports a wall beacon and is collapsed otherwise.
                    SounderBeaconMountingAngle.Text = ((SounderBeacon)TheEditDevice).RotationAngle.ToString();

                    if (TheDevice.IsaWallBeacon)
                    {
                        MountingAngleGB.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        MountingAngleGB.Visibility = Visibility.Collapsed;
                    }

                    SounderBeaconTab.Visibility = Visibility.Visible;

                    // The handler is detached while DataContext, choices and selection are set, so
                    // the initial selection does not reach BeaconLED1_SelectionChanged, and it is
                    // reattached afterwards. The choices depend on the device type. If VADColour's
                    // value is not one of those choices, the combo shows no selection.
                    if (TheEditDevice is SounderBeacon sounderBeacon)
                    {
                        BeaconLED1.SelectionChanged -= BeaconLED1_SelectionChanged;
                        BeaconLED1.DataContext = sounderBeacon;
                        BeaconLED1.ItemsSource = VADSetting.VADChoices(TheEditDevice.DeviceType);
                        BeaconLED1.SelectedItem = sounderBeacon.VADColour.TheValueClass;
                        BeaconLED1.SelectionChanged += BeaconLED1_SelectionChanged;
                    }

                    break;

                // An InfoSounderBeacon shares the SounderBeacon tab and the wall-beacon rule for
                // the angle group, but no angle text or LED colour is loaded for it in this case.
                case DeviceTypeSettings.InfoSounderBeacon:
                    SounderBeaconTab.Visibility = Visibility.Visible;

                    if (TheDevice.IsaWallBeacon)
                    {
                        MountingAngleGB.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        MountingAngleGB.Visibility = Visibility.Collapsed;
                    }
                    break;

                case DeviceTypeSettings.DualDetector:
                    DualDetectorTab.Visibility = Visibility.Visible;
                    break;


                case DeviceTypeSettings.DualDetectorSounder:
                    SounderDetectorTab.Visibility = Visibility.Visible;
                    break;


                case DeviceTypeSettings.DualDetectorSounderBeacon:
                    SounderDetectorBeaconTab.Visibility = Visibility.Visible;

                    // Same detach, fill, reattach order as the sounder beacon LED combo, applied
                    // to BeaconLED2 with the DualDetectorSounderBeacon's VAD colour.
                    if (TheEditDevice is DualDetectorSounderBeacon ddsb)
                    {
                        BeaconLED2.SelectionChanged -= BeaconLED2_SelectionChanged;
                        BeaconLED2.DataContext = ddsb;
                        BeaconLED2.ItemsSource = VADSetting.VADChoices(TheEditDevice.DeviceType);
                        BeaconLED2.SelectedItem = ddsb.VADColour.TheValueClass;
                        BeaconLED2.SelectionChanged += BeaconLED2_SelectionChanged;
                    }
                    break;

                case DeviceTypeSettings.DualIOUnit:
                    DualInputOutputTab.Visibility = Visibility.Visible;

                    // At panel firmware 6.1.0 or later, both input type selectors are shown. The
                    // latching boxes are shown only for non-Info devices, which also get red
                    // tooltips on the two EN54 warning icons. Below 6.1.0, all four rows are
                    // collapsed, yet the combos and checkboxes below are still filled and wired.
                    if(TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        if( TheEditDevice.FireInfoType.Value == FireInfoType.Info)
                        {
                            Input1TypeSelector.Visibility= Visibility.Visible;
                            Input2TypeSelector.Visibility= Visibility.Visible;
                            Input1Latching.Visibility= Visibility.Collapsed;
                            Input2Latching.Visibility= Visibility.Collapsed;
                        }
                        else {
                            {
                                SELTETIA.Helpers.RedToolTip(EN54_Exclaim3_2, Properties.Resources.EN54_ConflictTextUnselect);
                                SELTETIA.Helpers.RedToolTip(EN54_Exclaim3_3, Properties.Resources.EN54_ConflictTextUnselect);
                            }
                            Input1TypeSelector.Visibility = Visibility.Visible;
                            Input2TypeSelector.Visibility = Visibility.Visible;
                            Input1Latching.Visibility = Visibility.Visible;
                            Input2Latching.Visibility = Visibility.Visible;
                        }
                    } else {
                        {
                            Input1TypeSelector.Visibility = Visibility.Collapsed;
                            Input2TypeSelector.Visibility = Visibility.Collapsed;
                            Input1Latching.Visibility = Visibility.Collapsed;
                            Input2Latching.Visibility = Visibility.Collapsed;
                        }
                    }

                    // Inputs
                    cbDualIOType1.ItemsSource = InputFireInfoTypeSetting.DualIOInputChoices(TheEditDevice.FireInfoType.Value); 
                    // The choices depend on whether the device is Fire or Info, and the selection
                    // comes from input 0's activation type. The selection is set before the
                    // handlers are added, so loading does not trigger them. The model setting's
                    // handler is added before the page's handler, and handlers run in the order
                    // added.
                    cbDualIOType1.SelectedItem = (BasicDescriptionLookup<InputFireInfoType>.GetChoice(((Input_Input)((DualIOUnit)TheEditDevice).Inputs[0]).InputActivationType.Value));
                    cbDualIOType1.SelectionChanged +=
                        ((Input_Input)((DualIOUnit)TheEditDevice).Inputs[0]).InputActivationType.OnSelectionChanged;
                    cbDualIOType1.SelectionChanged += 
                        CbDualIOType_SelectionChanged; 

                    // Same pattern as the first input combo, bound to input 1's activation type.
                    cbDualIOType2.ItemsSource = InputFireInfoTypeSetting.DualIOInputChoices(TheEditDevice.FireInfoType.Value); 
                    cbDualIOType2.SelectedItem =(BasicDescriptionLookup<InputFireInfoType>.GetChoice(((Input_Input)((DualIOUnit)TheEditDevice).Inputs[1]).InputActivationType.Value));
                    cbDualIOType2.SelectionChanged +=
                        ((Input_Input)((DualIOUnit)TheEditDevice).Inputs[1]).InputActivationType.OnSelectionChanged;
                    cbDualIOType2.SelectionChanged += 
                        CbDualIOType_SelectionChanged; 


                    // Each non-latching box is checked when its input's latching value equals
                    // NonLatching; the state of these boxes is adjusted further below for newer
                    // firmware.
                    NLcbInput1.IsChecked = ((Input_Input)((DualIOUnit)TheEditDevice).Inputs[0]).InputLatching.Value ==
                          InputLatchingType.NonLatching;

                    NLcbInput2.IsChecked = ((Input_Input)((DualIOUnit)TheEditDevice).Inputs[1]).InputLatching.Value ==
                          InputLatchingType.NonLatching;

                    // For Fire devices at firmware 6.1.0 or later, each input's activation type
                    // decides its non-latching box and warning icon. DoorRelease checks the box,
                    // disables it and dims it to half opacity. Fire enables the box and shows the
                    // icon only when the input is non-latching. SoundersOnly enables the box and
                    // hides the icon. Any other activation value leaves both untouched. Example:
                    // input 0 at Fire with NonLatching leaves NLcbInput1 enabled and
                    // EN54_Exclaim3_2 visible.
                    if (TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        if (TheEditDevice is DualIOUnit dio)
                        {
                            if (dio.FireInfoType.Value == FireInfoType.Fire)
                            {
                                switch (((Input_Input)((DualIOUnit)TheEditDevice).Inputs[0]).InputActivationType.Value)
                                {
                                    case InputFireInfoType.Fire:
                                        {
                                            NLcbInput1.IsEnabled = true;
                                            NLcbInput1.Opacity = 1.0;
                                            if (((Input_Input)((DualIOUnit)TheEditDevice).Inputs[0]).InputLatching.Value == InputLatchingType.NonLatching)
                                            {
                                                EN54_Exclaim3_2.Visibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                            }
                                        }
                                        break;
                                    // Only the checkbox is forced on here; no statement in this
                                    // method writes InputLatching, so the model keeps whatever
                                    // latching value it had.
                                    case InputFireInfoType.DoorRelease:
                                        NLcbInput1.IsEnabled = false;
                                        NLcbInput1.Opacity = 0.5;
                                        EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                        NLcbInput1.IsChecked = true;
                                        break;
                                    case InputFireInfoType.SoundersOnly:
                                        EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                        NLcbInput1.IsEnabled = true;
                                        NLcbInput1.Opacity = 1.0;
                                        break;
                                }

                                // Same rules as for input 0, applied to input 1's checkbox and the
                                // EN54_Exclaim3_3 icon.
                                switch (((Input_Input)((DualIOUnit)TheEditDevice).Inputs[1]).InputActivationType.Value)
                                {
                                    case InputFireInfoType.Fire:
                                        {
                                            NLcbInput2.IsEnabled = true;
                                            NLcbInput2.Opacity = 1.0;
                                            if (((Input_Input)((DualIOUnit)TheEditDevice).Inputs[1]).InputLatching.Value == InputLatchingType.NonLatching)
                                            {
                                                EN54_Exclaim3_3.Visibility = Visibility.Visible;
                                            }
                                            else
                                            {
                                                EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                            }
                                        }
                                        break;
                                    case InputFireInfoType.DoorRelease:
                                        NLcbInput2.IsEnabled = false;
                                        NLcbInput2.Opacity = 0.5;
                                        EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                        NLcbInput2.IsChecked = true;
                                        break;
                                    case InputFireInfoType.SoundersOnly:
                                        EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                                        NLcbInput2.IsEnabled = true;
                                        NLcbInput2.Opacity = 1.0;
                                        break;
                                }
                            }
                            else
                            {
                                // Info devices never show either warning icon at this firmware
                                // level.
                                EN54_Exclaim3_2.Visibility = Visibility.Collapsed;
                                EN54_Exclaim3_3.Visibility = Visibility.Collapsed;
                            }

                        }
                    }


                    // LCD
                    LCDOutput0Texta.StructuredTextToShow =
                        ((Output_Output)((DualIOUnit)TheEditDevice).Outputs[0]).LocationTexts[0];
                    // Each output text editor shows the first location text of its own output. Its
                    // OnChange goes straight to that text's OnTextChanged, so edits land on the
                    // device without a page handler in between.
                    LCDOutput0Texta.OnChange +=
                        ((Output_Output)((DualIOUnit)TheEditDevice).Outputs[0]).LocationTexts[0]
                            .OnTextChanged;

                    LCDOutput1Texta.StructuredTextToShow =
                        ((Output_Output)((DualIOUnit)TheEditDevice).Outputs[1]).LocationTexts[0];
                    LCDOutput1Texta.OnChange +=
                        ((Output_Output)((DualIOUnit)TheEditDevice).Outputs[1]).LocationTexts[0]
                            .OnTextChanged;

                    // Input 0's text editor is set up from the config and device, while input 1's
                    // editor is wired directly to the first location text of input 1.
                    LCDInput0Text.SetupUIComponent(_TheConfig, TheEditDevice);
                    
                    LCDInput1Text.StructuredTextToShow =
                        ((Input_Input)((DualIOUnit)TheEditDevice).Inputs[1]).LocationTexts[0];
                    LCDInput1Text.OnChange +=
                        ((Input_Input)((DualIOUnit)TheEditDevice).Inputs[1]).LocationTexts[0]
                            .OnTextChanged;
                    break;

                case DeviceTypeSettings.InfoCallpoint:
                    InformationCallPointTab.Visibility = Visibility.Visible;
                    break;

                case DeviceTypeSettings.InfoSingleIOUnit:
                    InformationInputTab.Visibility = Visibility.Visible;

                    // For a single-input information device, the magnet text editor displays the
                    // device's second location text. Its OnChange feeds two targets, that text and
                    // input 1's first location text, so one edit updates both.
                    LCDInputText.SetupUIComponent(_TheConfig, TheEditDevice);
                    if (TheEditDevice is SingleInputInformationDevice sid)
                    {
                        LCDMagnetText.StructuredTextToShow =
                            sid.LocationTexts[1];
                        LCDMagnetText.OnChange +=
                            sid.LocationTexts[1]
                                .OnTextChanged;

                        LCDMagnetText.OnChange +=
                            sid.Inputs[1].LocationTexts[0]
                                .OnTextChanged;
                    }
                    break;
            }


            // From here on, the setup runs for every device type. The main location editor works
            // on location text index 0, and its changes go to Location0TextOnChange.
            LCD1WorkArea.SetupUIComponent(_TheConfig, TheEditDevice);
            LCD1WorkArea.EditLocationText(TheEditDevice, 0);
            LCD1WorkArea.OnChange += Location0TextOnChange;

            // All twelve signal path controls receive the config by ref, which lets each call
            // reassign the _TheConfig field, together with the device. Their changes all funnel
            // into the single SignalPathUpdate handler attached below.
            TELLERA_UI_SignalPath1.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath2.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath3.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath4.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath5.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath6.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath7.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath8.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath9.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath10.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath11.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_SignalPath12.SetupUIComponent(ref _TheConfig, TheEditDevice);


            TELLERA_UI_SignalPath1.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath2.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath3.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath4.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath5.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath6.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath7.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath8.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath9.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath10.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath11.OnChange += SignalPathUpdate;
            TELLERA_UI_SignalPath12.OnChange += SignalPathUpdate;


            // The fire/info type control reports through two events: DeviceTypeUpdateRequested
            // before a change and DeviceTypeUpdate after it.
            TELLERA_UI_FireInfoType1.SetupUIComponent(ref _TheConfig, TheEditDevice);
            TELLERA_UI_FireInfoType1.OnChange += DeviceTypeUpdate;
            TELLERA_UI_FireInfoType1.OnBeforeChange += DeviceTypeUpdateRequested;

            // The address control is seeded with the device's current address, and changes go to
            // TELLERA_UI_DeviceAddress1_OnChange.
            TELLERA_UI_DeviceAddress1.SetupUIComponent(
                ref _TheConfig,
                TheEditDevice,
                TheEditDevice.GetAddress()
            );
            TELLERA_UI_DeviceAddress1.OnChange += TELLERA_UI_DeviceAddress1_OnChange;

            // The zone control is disposed and then set up again on the same instance, with the
            // device's current zone ID and the control's own name as a string.
            TELLERA_UI_Zone1.Dispose();
            TELLERA_UI_Zone1.SetupUIComponent(
                _TheConfig,
                TheEditDevice,
                TheEditDevice.InZoneID,
                    "TELLERA_UI_Zone1"
            );


            // FindDeviceIOType fills the class fields for detector inputs, sounder outputs and
            // beacon outputs. It sets a found flag, an index and a count for each. The detector,
            // sounder and beacon sections below read only these fields, so this call must come
            // before them.
            HasDetectorInput = TheEditDevice.FindDeviceIOType(
                    typeof(CaldaTia.Input_Detector),
                    out DetectorInputIndex,
                             out DetectorInputCount
                    );
            HasSounderOutput = TheEditDevice.FindDeviceIOType(
                    typeof(CaldaTia.Output_Sounder),
                    out SounderOutputIndex,
                             out SounderOutputCount
                    );
            HasBeaconOutput = TheEditDevice.FindDeviceIOType(
                    typeof(CaldaTia.Output_Beacon),
                    out BeaconOutputIndex,
                             out BeaconOutputCount
                    );

            // Heat settings are read from input 0 and smoke settings from input 1. A count of 1
            // therefore fills only the heat combos, and a count of 2 fills both. Each of the three
            // heat combos displays and writes the same HeatSensSet. Each change runs the model
            // handler and then SetDirty.
            if (HasDetectorInput)
            {
                if (DetectorInputCount > 0)
                {
                    HeatSensitivity1.ItemsSource = BasicDescriptionLookup<HeatSettings>.Choices;
                    HeatSensitivity1.SelectedItem = BasicDescriptionLookup<HeatSettings>.GetChoice(((Input_Detector)TheEditDevice.Inputs[0]).HeatSensSet.Value);
                    HeatSensitivity1.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[0]).HeatSensSet.OnSelectionChanged;
                    HeatSensitivity1.SelectionChanged += SetDirty;

                    HeatSensitivity2.ItemsSource = BasicDescriptionLookup<HeatSettings>.Choices;
                    HeatSensitivity2.SelectedItem = BasicDescriptionLookup<HeatSettings>.GetChoice(((Input_Detector)TheEditDevice.Inputs[0]).HeatSensSet.Value);
                    HeatSensitivity2.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[0]).HeatSensSet.OnSelectionChanged;
                    HeatSensitivity2.SelectionChanged += SetDirty;

                    HeatSensitivity3.ItemsSource = BasicDescriptionLookup<HeatSettings>.Choices;
                    HeatSensitivity3.SelectedItem = BasicDescriptionLookup<HeatSettings>.GetChoice(((Input_Detector)TheEditDevice.Inputs[0]).HeatSensSet.Value);
                    HeatSensitivity3.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[0]).HeatSensSet.OnSelectionChanged;
                    HeatSensitivity3.SelectionChanged += SetDirty;

                    // The detection-type screen update is driven by input 0's detection type, both
                    // here and in the smoke block below.
                    UpdateScreen_DetectionType(((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.Value);
                }

                if (DetectorInputCount > 1)
                {
                    SmokeSensitivity1.ItemsSource = BasicDescriptionLookup<SmokeSettings>.Choices;
                    SmokeSensitivity1.SelectedItem = BasicDescriptionLookup<SmokeSettings>.GetChoice(((Input_Detector)TheEditDevice.Inputs[1]).SmokeSenseSet.Value);
                    SmokeSensitivity1.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[1]).SmokeSenseSet.OnSelectionChanged;
                    SmokeSensitivity1.SelectionChanged += SetDirty;

                    SmokeSensitivity2.ItemsSource = BasicDescriptionLookup<SmokeSettings>.Choices;
                    SmokeSensitivity2.SelectedItem = BasicDescriptionLookup<SmokeSettings>.GetChoice(((Input_Detector)TheEditDevice.Inputs[1]).SmokeSenseSet.Value);
                    SmokeSensitivity2.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[1]).SmokeSenseSet.OnSelectionChanged;
                    SmokeSensitivity2.SelectionChanged += SetDirty;

                    SmokeSensitivity3.ItemsSource = BasicDescriptionLookup<SmokeSettings>.Choices;
                    SmokeSensitivity3.SelectedItem = BasicDescriptionLookup<SmokeSettings>.GetChoice(((Input_Detector)TheEditDevice.Inputs[1]).SmokeSenseSet.Value);
                    SmokeSensitivity3.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[1]).SmokeSenseSet.OnSelectionChanged;
                    SmokeSensitivity3.SelectionChanged += SetDirty;

                    UpdateScreen_DetectionType(((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.Value);
                }

                // Detection-type combos are filled only for the three dual detector types. Each
                // has the device as DataContext and three handlers in order: the model setting,
                // SetDirty, then DetectorType_SelectionChanged.
                switch (TheEditDevice.DeviceType.Value)
                {
                    case DeviceTypeSettings.DualDetector:
                    case DeviceTypeSettings.DualDetectorSounder:
                    case DeviceTypeSettings.DualDetectorSounderBeacon:

                        DetectorType1.DataContext = TheEditDevice;
                        DetectorType1.ItemsSource = BasicDescriptionLookup<DetectionTypes>.Choices;
                        DetectorType1.SelectedItem = BasicDescriptionLookup<DetectionTypes>.GetChoice(((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.Value);
                        DetectorType1.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.OnSelectionChanged;
                        DetectorType1.SelectionChanged += SetDirty;
                        DetectorType1.SelectionChanged += DetectorType_SelectionChanged;

                        DetectorType2.DataContext = TheEditDevice;
                        DetectorType2.ItemsSource = BasicDescriptionLookup<DetectionTypes>.Choices;
                        DetectorType2.SelectedItem = BasicDescriptionLookup<DetectionTypes>.GetChoice(((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.Value);
                        DetectorType2.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.OnSelectionChanged;
                        DetectorType2.SelectionChanged += SetDirty;
                        DetectorType2.SelectionChanged += DetectorType_SelectionChanged;

                        DetectorType3.DataContext = TheEditDevice;
                        DetectorType3.ItemsSource = BasicDescriptionLookup<DetectionTypes>.Choices;
                        DetectorType3.SelectedItem = BasicDescriptionLookup<DetectionTypes>.GetChoice(((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.Value);
                        DetectorType3.SelectionChanged += ((Input_Detector)TheEditDevice.Inputs[0]).InputDetectionType.OnSelectionChanged;
                        DetectorType3.SelectionChanged += SetDirty;
                        DetectorType3.SelectionChanged += DetectorType_SelectionChanged;

                        break;
                }
            }

            // Every sounder setting below reads the output at SounderOutputIndex found earlier.
            // The four volume combos all display and write the same Volume setting.
            if (HasSounderOutput)
            {
                SounderVolume.ItemsSource = BasicDescriptionLookup<VolumeType>.Choices;
                SounderVolume.SelectedItem = BasicDescriptionLookup<VolumeType>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.Value);
                SounderVolume.SelectionChanged += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.OnSelectionChanged;
                SounderVolume.SelectionChanged += SetDirty;

                SounderVolume1.ItemsSource = BasicDescriptionLookup<VolumeType>.Choices;
                SounderVolume1.SelectedItem = BasicDescriptionLookup<VolumeType>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.Value);
                SounderVolume1.SelectionChanged += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.OnSelectionChanged;
                SounderVolume1.SelectionChanged += SetDirty;

                SounderVolume2.ItemsSource = BasicDescriptionLookup<VolumeType>.Choices;
                SounderVolume2.SelectedItem = BasicDescriptionLookup<VolumeType>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.Value);
                SounderVolume2.SelectionChanged += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.OnSelectionChanged;
                SounderVolume2.SelectionChanged += SetDirty;

                SounderVolume3.ItemsSource = BasicDescriptionLookup<VolumeType>.Choices;
                SounderVolume3.SelectedItem = BasicDescriptionLookup<VolumeType>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.Value);
                SounderVolume3.SelectionChanged += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).Volume.OnSelectionChanged;
                SounderVolume3.SelectionChanged += SetDirty;


                // Version 6.0.0.0 and greater and with Sounder Beacon


                if (TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))  // 6.0 CIE
                {

                    if (TheEditDevice.GetType() == typeof(SounderBeacon) )
                    {

                        IS3218Row1.Height = new GridLength(30.0, GridUnitType.Star);
                        IS3218Row2.Height = new GridLength(35.0, GridUnitType.Star);


                        ISModeLabel.Visibility = Visibility.Visible;
                        IS3218Mode.Visibility = Visibility.Visible;

                        // The IS3218 box is checked only when the setting is Enabled. The label's
                        // enabled state follows the box at load time, and clicks go to
                        // Cb_IS3218Mode_Click.
                        cb_IS3218Mode.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IS3218Mode.Value ==
                            EnableDisableSettings.Enabled;

                        cb_IS3218Mode.Click += Cb_IS3218Mode_Click;

                        if (cb_IS3218Mode.IsChecked == true)
                        {
                            ISModeLabel.IsEnabled = true;
                        }
                        else
                        {
                            ISModeLabel.IsEnabled = false;
                        }
                    }
                    else
                    {
                        IS3218Row1.Height = new GridLength(0.0, GridUnitType.Star);
                        IS3218Row2.Height = new GridLength(0.0, GridUnitType.Star);

                        ISModeLabel.Visibility = Visibility.Collapsed;
                        IS3218Mode.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    IS3218Mode.Visibility = Visibility.Collapsed;
                    ISModeLabel.Visibility = Visibility.Collapsed;
                }

                // Each of the four delay boxes reflects the same IndividualSounderDelay setting. A
                // click runs the setting's OnClick first and then IndiviSounderDelay_Click.
                IndiviSounderDelay.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value ==
                      EnableDisableSettings.Enabled;

                IndiviSounderDelay.Click += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.OnClick;
                IndiviSounderDelay.Click += IndiviSounderDelay_Click;


                IndiviSounderDelay1.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value ==
                      EnableDisableSettings.Enabled;

                IndiviSounderDelay1.Click += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.OnClick;
                IndiviSounderDelay1.Click += IndiviSounderDelay_Click;


                IndiviSounderDelay2.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value ==
                      EnableDisableSettings.Enabled;

                IndiviSounderDelay2.Click += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.OnClick;
                IndiviSounderDelay2.Click += IndiviSounderDelay_Click;


                IndiviSounderDelay3.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value ==
                       EnableDisableSettings.Enabled;

                IndiviSounderDelay3.Click += ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.OnClick;
                IndiviSounderDelay3.Click += IndiviSounderDelay_Click;


                // The audible/visual combos get only the page handler, with no model handler. The
                // sounder and beacon option panels are set once from the current AudVis value:
                // SounderOptions1 with BeaconOptions1, and SounderOptions with BeaconOptions2.
                SounderBeaconAudVis3.ItemsSource = BasicDescriptionLookup<AudibleVisualType>.Choices;
                SounderBeaconAudVis3.SelectedItem = BasicDescriptionLookup<AudibleVisualType>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).AudVis.Value);
                SounderBeaconAudVis3.SelectionChanged += SounderBeaconAudVis3_SelectionChanged;

                SetSounderBeaconOptions(SounderOptions1, BeaconOptions1, ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).AudVis.Value);


                SounderBeaconAudVis2.ItemsSource = BasicDescriptionLookup<AudibleVisualType>.Choices;
                SounderBeaconAudVis2.SelectedItem = BasicDescriptionLookup<AudibleVisualType>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).AudVis.Value);
                SounderBeaconAudVis2.SelectionChanged += SounderBeaconAudVis2_SelectionChanged;

                SetSounderBeaconOptions(SounderOptions, BeaconOptions2, ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).AudVis.Value);


                SelfSoundTone1.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                SelfSoundTone2.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;

                // The tone index is taken as the integer value of StandAloneTone, so this relies
                // on tone values matching their positions in the Choices list. Example: a stored
                // value of 2 selects the third choice.
                SelfSoundMode1.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).SelfSoundMode.Value == EnableDisableSettings.Enabled;

                // When self-sound is off, the device's stand-alone tone is replaced with Tone0
                // before the combo is disabled. Just opening the page therefore overwrites any
                // tone previously stored while self-sound was off.
                if (SelfSoundMode1.IsChecked == true)
                {
                    SelfSoundTone1.IsEnabled = true;
                    SelfSoundTone1.SelectedIndex = (int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value;
                }
                else
                {
                    ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone = new ToneSetting(ToneSettings.Tone0);
                    SelfSoundTone1.SelectedIndex = (int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value;
                    SelfSoundTone1.IsEnabled = false;
                }
                SelfSoundMode1.Click += SelfSoundMode_Click;
                SelfSoundTone1.SelectionChanged += SelfSoundTone1_SelectionChanged;


                // The second self-sound pair repeats the first against the same output, so both
                // boxes and both tone combos load from the same settings.
                SelfSoundMode2.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).SelfSoundMode.Value == EnableDisableSettings.Enabled;

                if (SelfSoundMode2.IsChecked == true)
                {
                    SelfSoundTone2.SelectedIndex = (int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value;
                    SelfSoundTone2.IsEnabled = true;
                }
                else
                {
                    ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone = new ToneSetting(ToneSettings.Tone0);
                    SelfSoundTone2.SelectedIndex = (int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value;
                    SelfSoundTone2.IsEnabled = false;
                }
                SelfSoundMode2.Click += SelfSoundMode_Click;
                SelfSoundTone2.SelectionChanged += SelfSoundTone2_SelectionChanged;
            }


            // Fire devices show the sounder, beacon and individual output delay groups and the
            // beacon options. Non-Fire devices hide them all. All ten all-outputs-delayed groups
            // are collapsed in both branches. This runs for every device type, not only ones with
            // sounders.
            if (TheEditDevice.FireInfoType.Value == FireInfoType.Fire)
            {
                SounderDelayGroup1.Visibility = Visibility.Visible;
                SounderDelayGroup2.Visibility = Visibility.Visible;
                SounderDelayGroup3.Visibility = Visibility.Visible;
                SounderDelayGroup4.Visibility = Visibility.Visible;

                BeaconDelayGroup1.Visibility = Visibility.Visible;
                BeaconDelayGroup2.Visibility = Visibility.Visible;

                BeaconOptions1.Visibility = Visibility.Visible;
                BeaconOptions2.Visibility = Visibility.Visible;

                IndiviOutputDelayGroup1.Visibility = Visibility.Visible;
                IndiviOutputDelayGroup2.Visibility = Visibility.Visible;
                IndiviOutputDelayGroup3.Visibility = Visibility.Visible;
                IndiviOutputDelayGroup4.Visibility = Visibility.Visible;

                AllOutputsDelayed1.Visibility = Visibility.Collapsed;
                AllOutputsDelayed2.Visibility = Visibility.Collapsed;
                AllOutputsDelayed3.Visibility = Visibility.Collapsed;
                AllOutputsDelayed4.Visibility = Visibility.Collapsed;
                AllOutputsDelayed5.Visibility = Visibility.Collapsed;
                AllOutputsDelayed6.Visibility = Visibility.Collapsed;
                AllOutputsDelayed7.Visibility = Visibility.Collapsed;
                AllOutputsDelayed8.Visibility = Visibility.Collapsed;
                AllOutputsDelayed9.Visibility = Visibility.Collapsed;
                AllOutputsDelayed10.Visibility = Visibility.Collapsed;


                // The is test also accepts subclasses of SounderBeacon, unlike the exact-type test
                // used for the IS3218 rows. Mounting and colour panels are live only for a Fire
                // sounder beacon, and dimmed to half opacity otherwise.
                if (TheEditDevice is SounderBeacon)
                {
                    MountingPanel.IsEnabled = true;
                    MountingPanel.Opacity = 1.0;
                    ColourPanel.IsEnabled = true;
                    ColourPanel.Opacity = 1.0;
                }
                else
                {
                    MountingPanel.IsEnabled = false;
                    MountingPanel.Opacity = 0.5;
                    ColourPanel.IsEnabled = false;
                    ColourPanel.Opacity = 0.5;
                }
            }
            else
            {
                {
                    SounderDelayGroup1.Visibility = Visibility.Collapsed;
                    SounderDelayGroup2.Visibility = Visibility.Collapsed;
                    SounderDelayGroup3.Visibility = Visibility.Collapsed;
                    SounderDelayGroup4.Visibility = Visibility.Collapsed;

                    BeaconDelayGroup1.Visibility = Visibility.Collapsed;
                    BeaconDelayGroup2.Visibility = Visibility.Collapsed;

                    BeaconOptions1.Visibility = Visibility.Collapsed;
                    BeaconOptions2.Visibility = Visibility.Collapsed;

                    IndiviOutputDelayGroup1.Visibility = Visibility.Collapsed;
                    IndiviOutputDelayGroup2.Visibility = Visibility.Collapsed;
                    IndiviOutputDelayGroup3.Visibility = Visibility.Collapsed;
                    IndiviOutputDelayGroup4.Visibility = Visibility.Collapsed;

                    AllOutputsDelayed1.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed2.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed3.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed4.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed5.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed6.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed7.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed8.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed9.Visibility = Visibility.Collapsed;
                    AllOutputsDelayed10.Visibility = Visibility.Collapsed;
                }

                MountingPanel.IsEnabled = false;
                MountingPanel.Opacity = 0.5;
                ColourPanel.IsEnabled = false;
                ColourPanel.Opacity = 0.5;
            }

            // Both beacon delay boxes reflect the beacon output found earlier. A click runs the
            // setting's OnClick, then IndiviBeaconDelay_Click.
            if (HasBeaconOutput)
            {
                IndiviBeaconDelay1.IsChecked = ((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay.Value ==
                      EnableDisableSettings.Enabled;

                IndiviBeaconDelay1.Click += ((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay.OnClick;
                IndiviBeaconDelay1.Click += IndiviBeaconDelay_Click;


                IndiviBeaconDelay2.IsChecked = ((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay.Value ==
                      EnableDisableSettings.Enabled;

                IndiviBeaconDelay2.Click += ((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay.OnClick;
                IndiviBeaconDelay2.Click += IndiviBeaconDelay_Click;

            }

            // The ident editor starts with the device's current ident. Validation is handed to the
            // config's Ident_OnValidate, and accepted changes go to DevIdent_OnUpdate.
            DevIdentEditor.SetupUIComponent(TheEditDevice.GetIdent());
            DevIdentEditor.IdentTextBox.HorizontalContentAlignment = HorizontalAlignment.Left;
            DevIdentEditor.OnChange += DevIdent_OnUpdate;
            DevIdentEditor.OnValidate += TheConfig.Ident_OnValidate;

            // This block runs only when output 0 is exactly Output_Output. OutputOff1 and
            // OutputOff3 both display and write output 0's OutputOff setting.
            if (TheEditDevice.Outputs.Length > 0)
            {
                if (TheEditDevice.Outputs[0].GetType() == typeof(Output_Output))
                {
                    OutputOff1.ItemsSource = BasicDescriptionLookup<OutputOffType>.Choices;
                    OutputOff1.SelectedItem =
                        BasicDescriptionLookup<OutputOffType>.GetChoice(
                            ((Output_Output)TheEditDevice.Outputs[0]).OutputOff.Value
                        );
                    OutputOff1.SelectionChanged += ((Output_Output)TheEditDevice.Outputs[0]).OutputOff.OnSelectionChanged;
                    OutputOff1.SelectionChanged += SetDirty;

                    OutputOff3.ItemsSource = BasicDescriptionLookup<OutputOffType>.Choices;
                    OutputOff3.SelectedItem =
                        BasicDescriptionLookup<OutputOffType>.GetChoice(
                            ((Output_Output)TheEditDevice.Outputs[0]).OutputOff.Value
                        );
                    OutputOff3.SelectionChanged += ((Output_Output)TheEditDevice.Outputs[0]).OutputOff.OnSelectionChanged;
                    OutputOff3.SelectionChanged += SetDirty;

                    // At firmware 5.1.0 or later, the output type rows are shown. Fire devices
                    // pick from FireFaultType choices and Info devices from AlertFaultType
                    // choices. Any other fire/info value leaves the output type combos unfilled.
                    if (TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(5, 1, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        Output_Type1.Visibility = Visibility.Visible;
                        Output_Type2.Visibility = Visibility.Visible;
                        Output_Type3.Visibility = Visibility.Visible;
                        Output_Type4.Visibility = Visibility.Visible;
                        if (TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(5, 1, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            if (TheEditDevice.FireInfoType.Value == FireInfoType.Fire)
                            {
                                OutputType1.ItemsSource = BasicDescriptionLookup<FireFaultType>.Choices;
                                OutputType1.SelectedItem =
                                    BasicDescriptionLookup<FireFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[0]).OutputFireFaultType.Value
                                    );
                                OutputType1.SelectionChanged += OutputType1_Fire_SelectionChanged;

                                OutputType3.ItemsSource = BasicDescriptionLookup<FireFaultType>.Choices;
                                OutputType3.SelectedItem =
                                    BasicDescriptionLookup<FireFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[0]).OutputFireFaultType.Value
                                    );
                                OutputType3.SelectionChanged += OutputType1_Fire_SelectionChanged;
                            }
                            else if (TheEditDevice.FireInfoType.Value == FireInfoType.Info)
                            {
                                OutputType1.ItemsSource = BasicDescriptionLookup<AlertFaultType>.Choices;
                                OutputType1.SelectedItem =
                                    BasicDescriptionLookup<AlertFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[0]).OutputAlertFaultType.Value
                                    );
                                OutputType1.SelectionChanged += OutputType1_Info_SelectionChanged;

                                OutputType3.ItemsSource = BasicDescriptionLookup<AlertFaultType>.Choices;
                                OutputType3.SelectedItem =
                                    BasicDescriptionLookup<AlertFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[0]).OutputAlertFaultType.Value
                                    );
                                OutputType3.SelectionChanged += OutputType1_Info_SelectionChanged;
                            }
                        }
                    }
                    else
                    {
                        // Below 5.1.0, the rows are hidden and the device's first two outputs are
                        // forced to AnyFire for Fire devices or AnyAlert for any other type.
                        // Example: a Fire unit with two outputs on a 5.0 panel has both outputs
                        // set to AnyFire on load. Each assignment is guarded by the output count.
                        Output_Type1.Visibility = Visibility.Collapsed;
                        Output_Type2.Visibility = Visibility.Collapsed;
                        Output_Type3.Visibility = Visibility.Collapsed;
                        Output_Type4.Visibility = Visibility.Collapsed;
                        if (TheEditDevice.FireInfoType.Value == FireInfoType.Fire)
                        {
                            if (TheEditDevice.Outputs.Length > 0)
                                ((Output_Output)TheEditDevice.Outputs[0]).OutputFireFaultType =
                                    (FireFaultTypeSetting)FireFaultType.AnyFire;
                            if (TheEditDevice.Outputs.Length > 1)
                                ((Output_Output)TheEditDevice.Outputs[1]).OutputFireFaultType =
                                    (FireFaultTypeSetting)FireFaultType.AnyFire;
                            if (TheEditDevice.Outputs.Length > 0)
                                ((Output_Output)TheEditDevice.Outputs[0]).OutputFireFaultType =
                                    (FireFaultTypeSetting)FireFaultType.AnyFire;
                            if (TheEditDevice.Outputs.Length > 1)
                                ((Output_Output)TheEditDevice.Outputs[1]).OutputFireFaultType =
                                    (FireFaultTypeSetting)FireFaultType.AnyFire;
                        }
                        else
                        {
                            if (TheEditDevice.Outputs.Length > 0)
                                ((Output_Output)TheEditDevice.Outputs[0]).OutputAlertFaultType =
                                    (AlertFaultTypeSetting)AlertFaultType.AnyAlert;
                            if (TheEditDevice.Outputs.Length > 1)
                                ((Output_Output)TheEditDevice.Outputs[1]).OutputAlertFaultType =
                                    (AlertFaultTypeSetting)AlertFaultType.AnyAlert;
                            if (TheEditDevice.Outputs.Length > 0)
                                ((Output_Output)TheEditDevice.Outputs[0]).OutputAlertFaultType =
                                    (AlertFaultTypeSetting)AlertFaultType.AnyAlert;
                            if (TheEditDevice.Outputs.Length > 1)
                                ((Output_Output)TheEditDevice.Outputs[1]).OutputAlertFaultType =
                                    (AlertFaultTypeSetting)AlertFaultType.AnyAlert;
                        }
                    }

                    // Both individual output delay boxes reflect output 0's setting. A click runs
                    // the setting's OnClick before IndividualOutputDelay1_Click.
                    DualInputOutput_IndividualOutputDelay1.IsChecked =
                        ((Output_Output)TheEditDevice.Outputs[0]).IndividualOutputDelay.Value ==
                        EnableDisableSettings.Enabled;
                    DualInputOutput_IndividualOutputDelay1.Click +=
                        ((Output_Output)TheEditDevice.Outputs[0]).IndividualOutputDelay.OnClick;
                    DualInputOutput_IndividualOutputDelay1.Click += IndividualOutputDelay1_Click;

                    DualAuxiliary_IndividualOutputDelay1.IsChecked =
                        ((Output_Output)TheEditDevice.Outputs[0]).IndividualOutputDelay.Value ==
                        EnableDisableSettings.Enabled;
                    DualAuxiliary_IndividualOutputDelay1.Click +=
                        ((Output_Output)TheEditDevice.Outputs[0]).IndividualOutputDelay.OnClick;
                    DualAuxiliary_IndividualOutputDelay1.Click += IndividualOutputDelay1_Click;
                }
            }

            // Fills the second output's controls when the device has more than one output.
            // OutputOff2 and OutputOff4 both display and write output 1's OutputOff setting.
            if (TheEditDevice.Outputs.Length > 1)
            {
                if (TheEditDevice.Outputs[0].GetType() == typeof(Output_Output))
                {
                    OutputOff2.ItemsSource = BasicDescriptionLookup<OutputOffType>.Choices;
                    OutputOff2.SelectedItem = BasicDescriptionLookup<OutputOffType>.GetChoice(((Output_Output)TheEditDevice.Outputs[1]).OutputOff.Value);
                    OutputOff2.SelectionChanged += ((Output_Output)TheEditDevice.Outputs[1]).OutputOff.OnSelectionChanged;
                    OutputOff2.SelectionChanged += SetDirty;

                    OutputOff4.ItemsSource = BasicDescriptionLookup<OutputOffType>.Choices;
                    OutputOff4.SelectedItem = BasicDescriptionLookup<OutputOffType>.GetChoice(((Output_Output)TheEditDevice.Outputs[1]).OutputOff.Value);
                    OutputOff4.SelectionChanged += ((Output_Output)TheEditDevice.Outputs[1]).OutputOff.OnSelectionChanged;
                    OutputOff4.SelectionChanged += SetDirty;

                    // The second output has three firmware bands: full choices at 5.1.0 or later,
                    // reduced Fire choices from 5.0.0 up to 5.1.0, and no output type choices
                    // below 5.0.0. The delay boxes further down are wired in every band.
                    if (TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE))
                    {
                        if (TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(5, 1, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            if (TheEditDevice.FireInfoType.Value == FireInfoType.Fire)
                            {
                                OutputType2.ItemsSource = BasicDescriptionLookup<FireFaultType>.Choices;
                                OutputType2.SelectedItem =
                                    BasicDescriptionLookup<FireFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputFireFaultType.Value
                                    );
                                OutputType2.SelectionChanged += OutputType2_Fire_SelectionChanged;

                                OutputType4.ItemsSource = BasicDescriptionLookup<FireFaultType>.Choices;
                                OutputType4.SelectedItem =
                                    BasicDescriptionLookup<FireFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputFireFaultType.Value
                                    );
                                OutputType4.SelectionChanged += OutputType2_Fire_SelectionChanged;
                            }
                            else if (TheEditDevice.FireInfoType.Value == FireInfoType.Info)
                            {
                                OutputType2.ItemsSource = BasicDescriptionLookup<AlertFaultType>.Choices;
                                OutputType2.SelectedItem =
                                    BasicDescriptionLookup<AlertFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputAlertFaultType.Value
                                    );
                                OutputType2.SelectionChanged += OutputType2_Info_SelectionChanged;

                                OutputType4.ItemsSource = BasicDescriptionLookup<AlertFaultType>.Choices;
                                OutputType4.SelectedItem =
                                    BasicDescriptionLookup<AlertFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputAlertFaultType.Value
                                    );
                                OutputType4.SelectionChanged += OutputType2_Info_SelectionChanged;
                            }
                        }
                        else
                        {
                            if (TheEditDevice.FireInfoType.Value == FireInfoType.Fire)
                            {
                                // In the 5.0 band, Fire devices see only fault choices whose Value
                                // is below 2. The same filtered array serves both combos. If the
                                // stored value is not among these choices, the combos show no
                                // selection.
                                var fireChoices = BasicDescriptionLookup<FireFaultType>.Choices
                                    .Where(choice => choice.Value < 2)
                                    .ToArray();

                                OutputType2.ItemsSource = fireChoices;
                                OutputType2.SelectedItem =
                                    BasicDescriptionLookup<FireFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputFireFaultType.Value
                                    );
                                OutputType2.SelectionChanged += OutputType2_Fire_SelectionChanged;

                                OutputType4.ItemsSource = fireChoices;
                                OutputType4.SelectedItem =
                                    BasicDescriptionLookup<FireFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputFireFaultType.Value
                                    );
                                OutputType4.SelectionChanged += OutputType2_Fire_SelectionChanged;
                            }
                            else if (TheEditDevice.FireInfoType.Value == FireInfoType.Info)
                            {
                                OutputType2.ItemsSource = BasicDescriptionLookup<AlertFaultType>.Choices;
                                OutputType2.SelectedItem =
                                    BasicDescriptionLookup<AlertFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputAlertFaultType.Value
                                    );
                                OutputType2.SelectionChanged += OutputType2_Info_SelectionChanged;

                                OutputType4.ItemsSource = BasicDescriptionLookup<AlertFaultType>.Choices;
                                OutputType4.SelectedItem =
                                    BasicDescriptionLookup<AlertFaultType>.GetChoice(
                                        ((Output_Output)TheEditDevice.Outputs[1]).OutputAlertFaultType.Value
                                    );
                                OutputType4.SelectionChanged += OutputType2_Info_SelectionChanged;
                            }
                        }
                    }

                    // Both delay boxes for the second output reflect its IndividualOutputDelay. A
                    // click runs the setting's OnClick before IndividualOutputDelay2_Click.
                    DualInputOutput_IndividualOutputDelay2.IsChecked =
                        ((Output_Output)TheEditDevice.Outputs[1]).IndividualOutputDelay.Value ==
                        EnableDisableSettings.Enabled;
                    DualInputOutput_IndividualOutputDelay2.Click +=
                        ((Output_Output)TheEditDevice.Outputs[1]).IndividualOutputDelay.OnClick;
                    DualInputOutput_IndividualOutputDelay2.Click +=
                        IndividualOutputDelay2_Click;

                    DualAuxiliary_IndividualOutputDelay2.IsChecked =
                        ((Output_Output)TheEditDevice.Outputs[1]).IndividualOutputDelay.Value ==
                        EnableDisableSettings.Enabled;
                    DualAuxiliary_IndividualOutputDelay2.Click +=
                        ((Output_Output)TheEditDevice.Outputs[1]).IndividualOutputDelay.OnClick;
                    DualAuxiliary_IndividualOutputDelay2.Click +=
                        IndividualOutputDelay2_Click;
                }
            }

            // Input 0's in-use box is filled only when that input is exactly Input_Input; clicks
            // go to InformationInput_InputInUse_Click.
            if (TheEditDevice.Inputs.Length > 0)
            {
                if (TheEditDevice.Inputs[0].GetType() == typeof(Input_Input))
                {
                    InformationInput_InputInUse.IsChecked =
                        ((Input_Input)TheEditDevice.Inputs[0]).InputInUse.Value ==
                        EnableDisableSettings.Enabled;

                    InformationInput_InputInUse.Click += InformationInput_InputInUse_Click;
                }
            }

            // Input 1's in-use box follows the same exact-type rule and drives the magnet input
            // checkbox.
            if (TheEditDevice.Inputs.Length > 1)
            {
                if (TheEditDevice.Inputs[1].GetType() == typeof(Input_Input))
                {
                    MagnetInput_InputInUse.IsChecked =
                        ((Input_Input)TheEditDevice.Inputs[1]).InputInUse.Value ==
                        EnableDisableSettings.Enabled;

                    MagnetInput_InputInUse.Click += MagnetInput_InputInUse_Click;
                }
            }

            // The status lamps box is filled only when the device's exact type is RangeExtender,
            // and is checked only when the setting is Enabled.
            if (TheEditDevice.GetType() == typeof(RangeExtender))
            {
                RangeExtender_StatusLamps.IsChecked =
                    ((RangeExtender)TheEditDevice).StatusLamps.Value ==
                    EnableDisableSettings.Enabled;

                RangeExtender_StatusLamps.Click += RangeExtender_StatusLamps_Click;
            }

                SetZoneType(TheEditDevice.FireInfoType);


                // Keeping the tab control synchronized with its current item makes its Items view
                // raise CurrentChanging. Items_CurrentChanging therefore hears about a tab switch
                // before the switch happens.
                GeneralAdvanceTabControl.IsSynchronizedWithCurrentItem = true;
                GeneralAdvanceTabControl.Items.CurrentChanging += Items_CurrentChanging;

                // The page DataContext is the device, so the notes box binds to its notes.
                this.DataContext = TheEditDevice;
                // After scrolling to the end, the caret goes just before the last character.
                // Example: notes "abc" give CaretIndex 2. Null notes make the null-conditional
                // comparison false, so the caret is left alone.
                DeviceNotesBox.ScrollToEnd();
                if (TheEditDevice.DeviceNotes?.Length > 0)
                {
                    DeviceNotesBox.CaretIndex = TheEditDevice.DeviceNotes.Length - 1;
                }

                // The voltage combo follows the detach, fill, reattach pattern, with its selection
                // from the SKU record for the device's current SKU number. For a range extender,
                // PossibleSKUList is rebuilt without the firmware filter, and the final product
                // code update receives that unfiltered list.
                if (TheEditDevice is RangeExtender re)
                {
                    Voltage_Setting.SelectionChanged -= Voltage_Setting_SelectionChanged;
                    Voltage_Setting.ItemsSource = VoltageSetting.VoltageChoices(re);
                    Voltage_Setting.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(re.SKU_Number).Voltage.TheValueClass;
                    Voltage_Setting.SelectionChanged += Voltage_Setting_SelectionChanged;

                    possibleSKUs = Form1.TheSKUManager.GetValidSKUnumberByDevice(TheEditDevice, null, Brand.Generic);

                    PossibleSKUList = possibleSKUs.Cast<SKU_NumberType>().Select(sku => sku.SKUNumber).ToList();

                    // The range extender product code combo lists the SKUs just computed and
                    // selects the current SKU's number, with its handler detached while it is
                    // filled.
                    Product_Code_RE.SelectionChanged -= Product_Code_RE_SelectionChanged;
                    Product_Code_RE.ItemsSource = PossibleSKUList;
                    Product_Code_RE.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(re.SKU_Number).SKUNumber;
                    Product_Code_RE.SelectionChanged += Product_Code_RE_SelectionChanged;
                }

            // Mounting and colour combos for a sounder beacon are filled from device-specific
            // choice lists with handlers detached. Their selections come from the device's current
            // Mount and Colour values.
            if (TheEditDevice is SounderBeacon sb)
            {
                Mounting_Setting.SelectionChanged -= Mounting_Setting_SelectionChanged;
                Mounting_Setting.DataContext = sb;
                Mounting_Setting.ItemsSource = MountingSetting.MountingChoices(TheEditDevice);
                Mounting_Setting.SelectedItem = sb.Mount.TheValueClass;
                Mounting_Setting.SelectionChanged += Mounting_Setting_SelectionChanged;

                Colour_Setting.SelectionChanged -= Colour_Setting_SelectionChanged;
                Colour_Setting.DataContext = sb;
                Colour_Setting.ItemsSource = ColourSetting.ColourChoices(TheEditDevice);
                Colour_Setting.SelectedItem = sb.Colour.TheValueClass;
                Colour_Setting.SelectionChanged += Colour_Setting_SelectionChanged;
            }

            // Both the model handler and the page handler are removed before filling, then added
            // back in that order. The body colour setting is therefore updated before
            // Colour_Setting1_SelectionChanged runs.
            if (TheEditDevice is Sounder s)
            {
                Colour_Setting1.SelectionChanged -= s.BodyColour.OnSelectionChanged;
                Colour_Setting1.SelectionChanged -= Colour_Setting1_SelectionChanged;
                Colour_Setting1.DataContext = s;
                Colour_Setting1.ItemsSource = ColourSetting.ColourChoices(TheEditDevice);
                Colour_Setting1.SelectedItem = s.BodyColour.TheValueClass;
                Colour_Setting1.SelectionChanged += s.BodyColour.OnSelectionChanged;
                Colour_Setting1.SelectionChanged += Colour_Setting1_SelectionChanged;
            }

            // Same as the sounder colour combo. The two handlers are removed in the opposite
            // order, but they are added back with the model handler first.
            if (TheEditDevice is SmartDoor sd)
            {
                Colour_Setting2.SelectionChanged -= Colour_Setting2_SelectionChanged;
                Colour_Setting2.SelectionChanged -= sd.BodyColour.OnSelectionChanged;
                Colour_Setting2.DataContext = sd;
                Colour_Setting2.ItemsSource = ColourSetting.ColourChoices(TheEditDevice);
                Colour_Setting2.SelectedItem = sd.BodyColour.TheValueClass;
                Colour_Setting2.SelectionChanged += sd.BodyColour.OnSelectionChanged;
                Colour_Setting2.SelectionChanged += Colour_Setting2_SelectionChanged;
            }

            if (TheEditDevice is Callpoint cp)
            {
                Colour_Setting0.SelectionChanged -= cp.BodyColour.OnSelectionChanged;
                Colour_Setting0.SelectionChanged -= Colour_Setting0_SelectionChanged;
                Colour_Setting0.DataContext = cp;
                // At firmware 6.1.0 or later, a callpoint gets the full colour list; older panels
                // get the list from ColourChoicesPrior.
                if(TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                {
                    Colour_Setting0.ItemsSource = CaldaTia.ColourSetting.ColourChoices(TheEditDevice);
                } else {
                    Colour_Setting0.ItemsSource = CaldaTia.ColourSetting.ColourChoicesPrior(TheEditDevice);
                }
                Colour_Setting0.SelectedItem = cp.BodyColour.TheValueClass;
                Colour_Setting0.SelectionChanged += cp.BodyColour.OnSelectionChanged;
                Colour_Setting0.SelectionChanged += Colour_Setting0_SelectionChanged;
            }

            // Product code combos are filled from PossibleSKUList before their handlers are
            // attached below, so filling them does not trigger the handlers.
            UpdateProductCodeCombos(PossibleSKUList, Form1.TheSKUManager.GetValidSKUbySKU_Number(TheEditDevice.SKU_Number).SKUNumber, TheEditDevice.DeviceType.Value);

            // Five product code handlers are removed and then added, leaving one subscription each
            // across repeated calls. The other six combos in ProductCodeList (DD, SD, DIO, ICP,
            // IIP and RI) get no handler here.
            Product_Code_SB.SelectionChanged -= Product_Code_SB_SelectionChanged;
            Product_Code_DDSB.SelectionChanged -= Product_Code_DDSB_SelectionChanged;
            Product_Code_Sounder.SelectionChanged -= Product_Code_Sounder_SelectionChanged;
            Product_Code_SmartDoor.SelectionChanged -= Product_Code_SmartDoor_SelectionChanged;
            Product_Code_CP.SelectionChanged -= Product_Code_Callpoint_SelectionChanged;

            Product_Code_SB.SelectionChanged += Product_Code_SB_SelectionChanged;
            Product_Code_DDSB.SelectionChanged += Product_Code_DDSB_SelectionChanged;
            Product_Code_Sounder.SelectionChanged += Product_Code_Sounder_SelectionChanged;
            Product_Code_SmartDoor.SelectionChanged += Product_Code_SmartDoor_SelectionChanged;
            Product_Code_CP.SelectionChanged += Product_Code_Callpoint_SelectionChanged;

        }



    }
}
