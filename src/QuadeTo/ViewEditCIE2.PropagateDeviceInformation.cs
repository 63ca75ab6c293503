/*
 * Loads one CIE panel's stored settings into the editor screen's controls, then attaches the
 * handlers that carry user edits back to the device model. PropagateDeviceInformation reads
 * _TheCIEDevice and _TheConfiguration. For each control it fills the items and the selection first
 * and attaches handlers afterwards, and many subscriptions are preceded by a matching -=. It also
 * writes to the model as it goes: regenerated auto radio channels, latching forced by input type,
 * smart door defaults, cleared hardware routing, the time zone name and the input types used by
 * comms routing. Firmware level decides which option groups appear.
 */
using CaldaTia;
using static QuadeTo.MenuStructure;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
    public partial class ViewEditCIE2 : TELLERAWorkArea, IDisposable
    {

        #region Show panel data and device details
        // if individual items need to be visible based on the panel firmware, this is the place to tackle it.

        private void PropagateDeviceInformation()
        {
            {
                // Expects _TheCIEDevice and _TheConfiguration to be set before the call. Many
                // settings appear on several controls at once: a plain control, a copy with a 1
                // suffix and a copy with a ZM prefix. Each copy is filled from the same device
                // value and is mostly wired to the same handler, so an edit in any copy writes the
                // one shared setting.
                _TheCIEDevice.GetType();
                // The ident editor is filled from GetIdent before the radio channel code below,
                // which reads the same ident to derive channels. Its OnChange and OnValidate
                // handlers are subscribed only much later in this method, after the other fields
                // are loaded.
                DevIdentEditor.SetupUIComponent(_TheCIEDevice.GetIdent());
                DevIdentEditor.IdentTextBox.HorizontalContentAlignment = HorizontalAlignment.Left;

                // Records Software_Package as it is on entry, before any control on this screen
                // can change it, in the Backup_Software_Package member.
                Backup_Software_Package = _TheCIEDevice.Software_Package.Value;

                DeviceImage.Source = _TheCIEDevice.DeviceIcon;

                // Fifteen channel controls, five per selection mode (Auto A1-A5, Manual M1-M5,
                // ChanScan S1-S5), each get a zero-based channel index 0-4 and their mode, and all
                // report edits through ChannelChanged. The auto set shows here whatever channels
                // the device already holds. It is set up again further down once channels have
                // been regenerated from the ident.
                TELLERA_UI_RadioChannelA1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.Auto);
                TELLERA_UI_RadioChannelA1.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelA2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1, ChannelSelection.Auto);
                TELLERA_UI_RadioChannelA2.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelA3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.Auto);
                TELLERA_UI_RadioChannelA3.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelA4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.Auto);
                TELLERA_UI_RadioChannelA4.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelA5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.Auto);
                TELLERA_UI_RadioChannelA5.OnChange += ChannelChanged;

                // The manual group uses the same indices 0-4 with ChannelSelection.Manual, so
                // manual slot 2 and auto slot 2 address the same channel position in different
                // modes.
                TELLERA_UI_RadioChannelM1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.Manual);
                TELLERA_UI_RadioChannelM1.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelM2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1, ChannelSelection.Manual);
                TELLERA_UI_RadioChannelM2.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelM3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.Manual);
                TELLERA_UI_RadioChannelM3.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelM4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.Manual);
                TELLERA_UI_RadioChannelM4.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelM5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.Manual);
                TELLERA_UI_RadioChannelM5.OnChange += ChannelChanged;

                // The scan group repeats the pattern with ChannelSelection.ChanScan, and its
                // controls also share the single ChannelChanged handler.
                TELLERA_UI_RadioChannelS1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.ChanScan);
                TELLERA_UI_RadioChannelS1.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelS2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1, ChannelSelection.ChanScan);
                TELLERA_UI_RadioChannelS2.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelS3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.ChanScan);
                TELLERA_UI_RadioChannelS3.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelS4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.ChanScan);
                TELLERA_UI_RadioChannelS4.OnChange += ChannelChanged;
                TELLERA_UI_RadioChannelS5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.ChanScan);
                TELLERA_UI_RadioChannelS5.OnChange += ChannelChanged;

                // The ident text drives channel generation, and it must be a hexadecimal number
                // for the parse below to succeed.
                string DeviceIdent = _TheCIEDevice.GetIdent().ToString();

                // Channel generation is skipped for the exact string "00000" and for "FFFFF" in
                // any letter case, since ToUpper folds "fffff" onto it. Any other non-null ident
                // goes on to the parse. When generation is skipped, the auto controls keep showing
                // the channels already held by the device.
                if (DeviceIdent != null && DeviceIdent != "00000" && DeviceIdent.ToUpper() != "FFFFF")
                {
                    try
                    {
                        // The ident is read as hexadecimal, so "1A2B3" becomes 0x1A2B3 = 107187,
                        // and GenerateChannels turns that number into five user channels. A string
                        // with a non-hex character, or with more than eight hex digits (too large
                        // for uint), makes uint.Parse throw. The catch below then logs it, and no
                        // channel is changed.
                        Helpers.ChannelCalc2.RfChannelsType RFChannels =
                            Helpers.ChannelCalc2.GenerateChannels(
                                uint.Parse(DeviceIdent, System.Globalization.NumberStyles.HexNumber));
                        // The five generated channels overwrite the device's auto channels 0-4 in
                        // order. Every load therefore recomputes the auto channels from the
                        // current ident rather than keeping whatever auto values were stored.
                        _TheCIEDevice.SetRadioChannel(0, RFChannels.UserRandomChannel1, ChannelSelection.Auto);
                        _TheCIEDevice.SetRadioChannel(1, RFChannels.UserRandomChannel2, ChannelSelection.Auto);
                        _TheCIEDevice.SetRadioChannel(2, RFChannels.UserRandomChannel3, ChannelSelection.Auto);
                        _TheCIEDevice.SetRadioChannel(3, RFChannels.UserRandomChannel4, ChannelSelection.Auto);
                        _TheCIEDevice.SetRadioChannel(4, RFChannels.UserRandomChannel5, ChannelSelection.Auto);

                        // The auto controls were set up at the top of the method from the values
                        // held before regeneration, so they are set up again here to show the
                        // channels just written. OnChange is not added again here; the
                        // subscription made in the first block still applies.
                        TELLERA_UI_RadioChannelA1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.Auto);
                        TELLERA_UI_RadioChannelA2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1, ChannelSelection.Auto);
                        TELLERA_UI_RadioChannelA3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.Auto);
                        TELLERA_UI_RadioChannelA4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.Auto);
                        TELLERA_UI_RadioChannelA5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.Auto);

                    }
                    catch (Exception ex)
                    {
                        // Any exception from parsing, generating or applying the channels is
                        // logged with an empty message, and loading carries on with the rest of
                        // the screen. SetRadioChannel calls that ran before the exception keep
                        // their effect.
                        Helpers.WriteErrorLog(ex,"");
                    }
                }


                // ReSharper disable HeuristicUnreachableCode
                ChannelInUse1.Text = (_TheCIEDevice.ChannelUsed1 != 4096
                    ? _TheCIEDevice.ChannelUsed1.ToString()
                    : _TheCIEDevice.ChannelAuto1.ToString());
                // Each in-use box shows ChannelUsedN unless that value equals 4096, in which case
                // ChannelAutoN is shown instead. For example, ChannelUsed2 = 4096 with
                // ChannelAuto2 = 17 makes ChannelInUse2 display "17".
                ChannelInUse2.Text = (_TheCIEDevice.ChannelUsed2 != 4096
                    ? _TheCIEDevice.ChannelUsed2.ToString()
                    : _TheCIEDevice.ChannelAuto2.ToString());
                ChannelInUse3.Text = (_TheCIEDevice.ChannelUsed3 != 4096
                    ? _TheCIEDevice.ChannelUsed3.ToString()
                    : _TheCIEDevice.ChannelAuto3.ToString());
                ChannelInUse4.Text = (_TheCIEDevice.ChannelUsed4 != 4096
                    ? _TheCIEDevice.ChannelUsed4.ToString()
                    : _TheCIEDevice.ChannelAuto4.ToString());
                ChannelInUse5.Text = (_TheCIEDevice.ChannelUsed5 != 4096
                    ? _TheCIEDevice.ChannelUsed5.ToString()
                    : _TheCIEDevice.ChannelAuto5.ToString());

                // The same 4096 test picks the colour: red marks that the number shown came from
                // ChannelAutoN, black that it is ChannelUsedN itself. In the example above, box 2
                // shows "17" in red.
                ChannelInUse1.Foreground = (_TheCIEDevice.ChannelUsed1 == 4096 ? Brushes.Red : Brushes.Black);
                ChannelInUse2.Foreground = (_TheCIEDevice.ChannelUsed2 == 4096 ? Brushes.Red : Brushes.Black);
                ChannelInUse3.Foreground = (_TheCIEDevice.ChannelUsed3 == 4096 ? Brushes.Red : Brushes.Black);
                ChannelInUse4.Foreground = (_TheCIEDevice.ChannelUsed4 == 4096 ? Brushes.Red : Brushes.Black);
                ChannelInUse5.Foreground = (_TheCIEDevice.ChannelUsed5 == 4096 ? Brushes.Red : Brushes.Black);



                // All five boxes share ChannelInUse_MouseEnter, so the sender argument is the only
                // thing that tells the handler which box raised the event.
                ChannelInUse1.MouseEnter += ChannelInUse_MouseEnter;
                ChannelInUse2.MouseEnter += ChannelInUse_MouseEnter;
                ChannelInUse3.MouseEnter += ChannelInUse_MouseEnter;
                ChannelInUse4.MouseEnter += ChannelInUse_MouseEnter;
                ChannelInUse5.MouseEnter += ChannelInUse_MouseEnter;

                // EditLocationText takes a zero-based text slot. Slot 0 goes with
                // FrontScreenTextOnChange, 1 with PanelNameOnChange, and 2 and 3 with
                // IOInput1OnChange and IOInput2OnChange, so slot numbers and handlers must stay
                // paired if either is changed.
                LCD1WorkArea.EditLocationText(TheCIEDevice, 0);
                LCD1WorkArea.OnChange += FrontScreenTextOnChange;

                LCD2WorkArea.EditLocationText(TheCIEDevice,1);
                // LCD2 and LCD3 are limited to one row after their text is given. LCD1, LCD5 and
                // LCD6 keep whatever row count their controls already have.
                LCD2WorkArea.Rows = 1;
                LCD2WorkArea.OnChange += PanelNameOnChange;

                // The maintenance message appears in two areas, LCD3 and ZMLCD3. Both are given
                // _TheCIEDevice.MaintenanceMessage and both report to MaintenanceMessageOnChange.
                // Nothing in this method copies an edit made in one area into the other.
                LCD3WorkArea.StructuredTextToShow = _TheCIEDevice.MaintenanceMessage;
                LCD3WorkArea.Rows = 1;
                LCD3WorkArea.OnChange += MaintenanceMessageOnChange;

                ZMLCD3WorkArea.StructuredTextToShow = _TheCIEDevice.MaintenanceMessage;
                ZMLCD3WorkArea.OnChange += MaintenanceMessageOnChange;

                LCD5WorkArea.EditLocationText(TheCIEDevice, 2);
                LCD5WorkArea.OnChange += IOInput1OnChange;

                LCD6WorkArea.EditLocationText(TheCIEDevice, 3);
                LCD6WorkArea.OnChange += IOInput2OnChange;

                // The two input warning markers get their tooltips up front. Whether each marker
                // is shown is decided by the input type switches below.
                Helpers.RedToolTip(EN54_Exclaim3_2, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                Helpers.RedToolTip(EN54_Exclaim3_3, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);

                // Firmware at or above 6.1.0 for SmartCellCIE, as FirmwareLevelType's >= compares
                // it, shows the non-latching and sounders-only options. Below that, the
                // non-latching controls are Hidden and still take up layout space, while the
                // sounders-only controls are Collapsed and take none.
                if (_TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                {
                    NonLatchingInput1.Visibility = Visibility.Visible;
                    NonLatchingInput2.Visibility = Visibility.Visible;
                    SoundersOnlyCB1.Visibility = Visibility.Visible;
                    SoundersOnlyCB2.Visibility = Visibility.Visible;
                }
                else
                {
                    NonLatchingInput1.Visibility = Visibility.Hidden;
                    NonLatchingInput2.Visibility = Visibility.Hidden;
                    SoundersOnlyCB1.Visibility = Visibility.Collapsed;
                    SoundersOnlyCB2.Visibility = Visibility.Collapsed;

                }
                // Input 1's stored type ticks its radio button and sets the non-latching checkbox
                // state. Fire and SoundersOnly enable the checkbox, and Info and DoorRelease
                // disable it. Only Fire combined with a NonLatching setting shows the warning
                // marker. Every other type, including unknown ones reaching default, hides the
                // marker.
                switch (_TheCIEDevice.PanelIOType1.Value)
                {
                    case InputFireInfoType.Fire:
                        rb_Input1_1.IsChecked = true;
                        NLcbInput1.IsEnabled = true;
                        NLcbInput1.Opacity = 1.0;
                        EN54_Exclaim3_2.Opacity = 1.0;
                        if (_TheCIEDevice.PanelIOLatching1.Value == InputLatchingType.NonLatching)
                        {
                            EN54_Exclaim3_2.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                        }

                        break;
                    case InputFireInfoType.Info:
                        rb_Input1_2.IsChecked = true;
                        NLcbInput1.IsEnabled = false;
                        NLcbInput1.Opacity = 0.5;
                        EN54_Exclaim3_2.Opacity = 0.5;
                        // Info and DoorRelease force the model's latching to NonLatching, not just
                        // the screen, so merely loading a configuration can change it. The
                        // latching switch further down then shows the checkbox ticked.
                        _TheCIEDevice.PanelIOLatching1 = InputLatchingType.NonLatching;
                        EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                        break;
                    case InputFireInfoType.DoorRelease:
                        rb_Input1_3.IsChecked = true;
                        NLcbInput1.IsEnabled = false;
                        _TheCIEDevice.PanelIOLatching1 = InputLatchingType.NonLatching;
                        EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                        break;
                    case InputFireInfoType.SoundersOnly:
                        rb_Input1_4.IsChecked = true;
                        NLcbInput1.IsEnabled = true;
                        NLcbInput1.Opacity = 1.0;
                        EN54_Exclaim3_2.Opacity = 1.0;
                        EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                        break;

                    default:
                        // An unrecognised type clears all four radio buttons and leaves the
                        // non-latching checkbox's enabled state and opacity as they already were.
                        rb_Input1_1.IsChecked = false;
                        rb_Input1_2.IsChecked = false;
                        rb_Input1_3.IsChecked = false;
                        rb_Input1_4.IsChecked = false;
                        EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                        break;
                }
                // Input 2 follows the same rules as input 1. It writes PanelIOLatching2 for Info
                // and DoorRelease and uses EN54_Exclaim3_3 as its marker.
                switch (_TheCIEDevice.PanelIOType2.Value)
                {
                    case InputFireInfoType.Fire:
                        rb_Input2_1.IsChecked = true;
                        NLcbInput2.IsEnabled = true;
                        NLcbInput2.Opacity = 1.0;
                        EN54_Exclaim3_3.Opacity = 1.0;
                        if (_TheCIEDevice.PanelIOLatching2.Value == InputLatchingType.NonLatching)
                        {
                            EN54_Exclaim3_3.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                        }
                        break;
                    case InputFireInfoType.Info:
                        rb_Input2_2.IsChecked = true;
                        NLcbInput2.IsEnabled = false;
                        NLcbInput2.Opacity = 0.5;
                        EN54_Exclaim3_3.Opacity = 0.5;
                        _TheCIEDevice.PanelIOLatching2 = InputLatchingType.NonLatching;
                        EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                        break;
                    case InputFireInfoType.DoorRelease:
                        rb_Input2_3.IsChecked = true;
                        NLcbInput2.IsEnabled = false;
                        NLcbInput2.Opacity = 0.5;
                        EN54_Exclaim3_3.Opacity = 0.5;
                        _TheCIEDevice.PanelIOLatching2 = InputLatchingType.NonLatching;
                        EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                        break;
                    case InputFireInfoType.SoundersOnly:
                        rb_Input2_4.IsChecked = true;
                        NLcbInput2.IsEnabled = true;
                        NLcbInput2.Opacity = 1.0;
                        EN54_Exclaim3_3.Opacity = 1.0;
                        EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                        break;

                    default:
                        rb_Input2_1.IsChecked = false;
                        rb_Input2_2.IsChecked = false;
                        rb_Input2_3.IsChecked = false;
                        rb_Input2_4.IsChecked = false;
                        EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                        break;
                }

                // The checkbox mirrors the latching value only after both type switches have run,
                // so a value forced there is the one displayed. A latching value other than the
                // two listed leaves the checkbox unchanged.
                switch (_TheCIEDevice.PanelIOLatching1.Value)
                {
                    case InputLatchingType.Latching:
                        NLcbInput1.IsChecked = false;
                        break;
                    case InputLatchingType.NonLatching:
                        NLcbInput1.IsChecked = true;
                        break;
                }


                switch (_TheCIEDevice.PanelIOLatching2.Value)
                {
                    case InputLatchingType.Latching:
                        NLcbInput2.IsChecked = false;
                        break;
                    case InputLatchingType.NonLatching:
                        NLcbInput2.IsChecked = true;
                        break;
                }



                // The handler is detached while the date and the display range are set, so loading
                // the stored date does not run MaintenanceDate_SelectedDateChanged. Detaching
                // first also keeps a repeated call from leaving two subscriptions. The calendar
                // offers dates from today through one year and one day later.
                MaintenanceDate.SelectedDateChanged -= MaintenanceDate_SelectedDateChanged;
                MaintenanceDate.SelectedDate = _TheCIEDevice.MaintenanceDate;
                MaintenanceDate.DisplayDateStart = DateTime.Today;
                MaintenanceDate.DisplayDateEnd = DateTime.Today.AddYears(1).AddDays(1);
                MaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;
                
                // The ZM picker shows the same stored date and range and reports to the same
                // handler as the main picker.
                ZMMaintenanceDate.SelectedDateChanged -= MaintenanceDate_SelectedDateChanged;
                ZMMaintenanceDate.SelectedDate = _TheCIEDevice.MaintenanceDate;
                ZMMaintenanceDate.DisplayDateStart = DateTime.Today;
                ZMMaintenanceDate.DisplayDateEnd = DateTime.Today.AddYears(1).AddDays(1);
                ZMMaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;
                
                // Selections throughout this method use BasicDescriptionLookup.GetChoice, which
                // maps a stored enum value to the description entry the combo box lists. The
                // selection shows only if that entry equals an item in ItemsSource; otherwise the
                // box is left with no selection.
                SoftwarePackageSelector.ItemsSource = BuildRevisedPackList();
                SoftwarePackageSelector.SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.SoftwarePackages>.GetChoice(_TheCIEDevice.Software_Package.Value);

                var ChosenPack = _TheCIEDevice.Software_Package.Value;
                List<string> packskus = new List<string>();
                var paneltype = PanelTypeSettings.SmartCellCIE;
                // Collects the ShortVersion of every configured firmware entry whose Panel_type
                // equals paneltype (SmartCellCIE). Entries keep their configuration order, and
                // duplicates are kept.
                foreach (var variable in _TheConfiguration.FirmwareVersions)
                {
                    if (ChosenPack == SoftwarePackages.CIE)
                    {
                        paneltype = PanelTypeSettings.SmartCellCIE;
                    }

                    if (variable.Panel_type == paneltype)
                    {
                        packskus.Add(variable.ShortVersion);
                    }
                }

                // The firmware list is swapped in with its handler detached, so neither the new
                // ItemsSource nor the preselection runs PanelFirmwareCB_SelectionChanged. The
                // current version is read from the configuration's CIE device. If that short
                // version is not among the collected strings, the box ends up with no selection.
                PanelFirmwareCB.SelectionChanged -= PanelFirmwareCB_SelectionChanged;
                PanelFirmwareCB.ItemsSource = packskus;
                var firmwareTest = _TheConfiguration.GetCIEDevice().FirmwareLevel.ShortVersion;
                PanelFirmwareCB.SelectedItem = firmwareTest;
                PanelFirmwareCB.SelectionChanged += PanelFirmwareCB_SelectionChanged;

                // The SKU list for this device, looked up with Brand.Generic, feeds the voltage,
                // comms card, language and product code boxes that follow.
                List<SKU_NumberType> possibleSKUs =
                    Form1.TheSKUManager.GetValidSKUnumberByDevice(
                        _TheCIEDevice, null, Brand.Generic);

                // Each option list is rebuilt from possibleSKUs into a new collection and attached
                // while its handler is detached. The preselection is the matching field of the SKU
                // record for the device's current SKU_Number.
                PossibleVoltageList = [.. BuildPossibleVoltageList(possibleSKUs)];
                Voltage_Setting.SelectionChanged -= Voltage_Setting_SelectionChanged;
                Voltage_Setting.ItemsSource = PossibleVoltageList;
                // GetValidSKUbySKU_Number is called again for each box rather than once, so every
                // box reads the same record only as long as SKU_Number does not change in between.
                Voltage_Setting.SelectedItem = 
                    Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Voltage.TheValueClass;
                Voltage_Setting.SelectionChanged += Voltage_Setting_SelectionChanged;
                        
                PossibleCommsList = [.. BuildPossibleCommsList(possibleSKUs)];
                Comms_Card.SelectionChanged -= Comms_Card_SelectionChanged;
                Comms_Card.ItemsSource = PossibleCommsList;
                Comms_Card.SelectedItem = 
                    Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).HasCommsCard.TheValueClass;
                Comms_Card.SelectionChanged += Comms_Card_SelectionChanged;
 
                PossibleLangList = [.. BuildPossibleLanguageList(possibleSKUs)];
                Fascia_Language.SelectionChanged -= Fascia_Language_SelectionChanged;
                Fascia_Language.ItemsSource = PossibleLangList;
                Fascia_Language.SelectedItem = 
                    Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Language.TheValueClass;
                Fascia_Language.SelectionChanged += Fascia_Language_SelectionChanged;
                
                // Product codes offered are the SKUs of the same device type whose Phase is no
                // later than ReleasePhase and whose brand is the system brand or Generic. For
                // example, a Generic SKU of this device type at a phase beyond ReleasePhase is
                // left out. Duplicate entries in possibleSKUs are not removed.
                PossibleSKUList = [];
                foreach (SKU_NumberType choice in possibleSKUs)
                {
                    if (choice.DeviceType.Value == _TheCIEDevice.DeviceType.Value
                        && choice.Phase <= ReleasePhase)
                    {
                        if (choice.Brand.Value == SystemBrand.Value || choice.Brand.Value == Brand.Generic)
                        {
                            PossibleSKUList.Add(choice.SKUNumber);
                        }
                    }
                }
                // The product code selection is set with its handler detached, so loading the
                // current SKU does not run Product_Code_SelectionChanged.
                Product_Code.SelectionChanged -= Product_Code_SelectionChanged;
                Product_Code.ItemsSource = PossibleSKUList;
                Product_Code.SelectedItem = 
                    Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).SKUNumber;
                Product_Code.SelectionChanged += Product_Code_SelectionChanged;
                // The product code tooltip shows the description of the device's current SKU. It
                // is built once here, and this method does not update it when the selection
                // changes.
                ToolTip TestTip = new ToolTip()
                {
                    Content = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Description
                };
                Product_Code.ToolTip = TestTip;

                // The three keypad buzzer boxes all write through Buzzer_Keypad.OnSelectionChanged
                // on the setting object itself, so this view adds no handler of its own. The two
                // date format boxes work the same way with SysTimeDateFormat.
                Keypad.ItemsSource = BasicDescriptionLookup<HighLowType>.Choices;
                Keypad.SelectedItem = BasicDescriptionLookup<HighLowType>.GetChoice(_TheCIEDevice.Buzzer_Keypad.Value);
                Keypad.SelectionChanged += _TheCIEDevice.Buzzer_Keypad.OnSelectionChanged;
                Keypad1.ItemsSource = BasicDescriptionLookup<HighLowType>.Choices;
                Keypad1.SelectedItem = BasicDescriptionLookup<HighLowType>.GetChoice(_TheCIEDevice.Buzzer_Keypad.Value);
                Keypad1.SelectionChanged += _TheCIEDevice.Buzzer_Keypad.OnSelectionChanged;
                ZMKeypad.ItemsSource = BasicDescriptionLookup<HighLowType>.Choices;
                ZMKeypad.SelectedItem = BasicDescriptionLookup<HighLowType>.GetChoice(_TheCIEDevice.Buzzer_Keypad.Value);
                ZMKeypad.SelectionChanged += _TheCIEDevice.Buzzer_Keypad.OnSelectionChanged;
                SysTimeDateFormat.ItemsSource = BasicDescriptionLookup<PanelDateFormatType>.Choices;
                SysTimeDateFormat.SelectedItem = BasicDescriptionLookup<PanelDateFormatType>.GetChoice(_TheCIEDevice.SysTimeDateFormat.Value);
                SysTimeDateFormat.SelectionChanged += _TheCIEDevice.SysTimeDateFormat.OnSelectionChanged;
                ZMSysTimeDateFormat.ItemsSource = BasicDescriptionLookup<PanelDateFormatType>.Choices;
                ZMSysTimeDateFormat.SelectedItem = BasicDescriptionLookup<PanelDateFormatType>.GetChoice(_TheCIEDevice.SysTimeDateFormat.Value);
                ZMSysTimeDateFormat.SelectionChanged += _TheCIEDevice.SysTimeDateFormat.OnSelectionChanged;

                // The ZM relay pulse delay controls are handed the setting objects directly and
                // report edits to this view's own OnChange handlers.
                ZMFireRelayPD.SetupUIComponent(_TheCIEDevice.ZoneMonitorPulseDelayFire);
                ZMFireRelayPD.OnChange += ZMFireRelayPD_OnChange;

                ZMFaultRelayPD.SetupUIComponent(_TheCIEDevice.ZoneMonitorPulseDelayFault);
                ZMFaultRelayPD.OnChange += ZMFaultRelayPD_OnChange;
                // The main function button boxes offer the separate lists F1Choices and F2Choices,
                // while the ZM copies offer every ButtonFixedFunctionsType choice. If a stored
                // value is missing from F1Choices, the main box shows no selection while
                // ZMFunctionButton1 still shows it. FunctionButtons[0] backs button 1 and
                // FunctionButtons[1] backs button 2.
                FunctionButton1.ItemsSource = ButtonFunctionsTypeSetting.F1Choices;
                FunctionButton2.ItemsSource = ButtonFunctionsTypeSetting.F2Choices;
                FunctionButton1.SelectedItem = BasicDescriptionLookup<ButtonFixedFunctionsType>.GetChoice(_TheCIEDevice.FunctionButtons[0].Value);
                FunctionButton2.SelectedItem = BasicDescriptionLookup<ButtonFixedFunctionsType>.GetChoice(_TheCIEDevice.FunctionButtons[1].Value);
                FunctionButton1.SelectionChanged += FunctionButton1_SelectionChanged;
                FunctionButton2.SelectionChanged += FunctionButton2_SelectionChanged;
                ZMFunctionButton1.ItemsSource = BasicDescriptionLookup<ButtonFixedFunctionsType>.Choices;
                ZMFunctionButton2.ItemsSource = BasicDescriptionLookup<ButtonFixedFunctionsType>.Choices;
                ZMFunctionButton1.SelectedItem = BasicDescriptionLookup<ButtonFixedFunctionsType>.GetChoice(_TheCIEDevice.FunctionButtons[0].Value);
                ZMFunctionButton2.SelectedItem = BasicDescriptionLookup<ButtonFixedFunctionsType>.GetChoice(_TheCIEDevice.FunctionButtons[1].Value);
                ZMFunctionButton1.SelectionChanged += FunctionButton1_SelectionChanged;
                ZMFunctionButton2.SelectionChanged += FunctionButton2_SelectionChanged;
                // A function button set to TimerAcknowledge shows its warning marker with the
                // unselect tooltip. For any other value the marker is hidden, and its tooltip is
                // left as it was.
                if (_TheCIEDevice.FunctionButtons[0].Value == ButtonFixedFunctionsType.TimerAcknowledge)
                {
                    EN54_Exclaim5.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim5, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                }
                else
                {
                    EN54_Exclaim5.Visibility = Visibility.Hidden;
                }

                if (_TheCIEDevice.FunctionButtons[1].Value == ButtonFixedFunctionsType.TimerAcknowledge)
                {
                    EN54_Exclaim6.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim6, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                }
                else
                {
                    EN54_Exclaim6.Visibility = Visibility.Hidden;
                }


                // The buzzer and callpoint settings are tested here through their boolean
                // conversion, while the checkboxes further down compare .Value with Enabled. A
                // disabled alarm buzzer shows both alarm markers with the selected-text tooltip,
                // and a disabled fault buzzer does the same for both fault markers.
                if (!_TheCIEDevice.Buzzer_Alarm)
                {
                    EN54_Exclaim2.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim2, QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
                    EN54_Exclaim2_1.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim2_1, QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
                }
                else
                {
                    EN54_Exclaim2.Visibility = Visibility.Hidden;
                    EN54_Exclaim2_1.Visibility = Visibility.Hidden;
                }
                if (!_TheCIEDevice.Buzzer_Fault)
                {
                    EN54_Exclaim3.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim3, QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
                    EN54_Exclaim3_1.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim3_1, QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
                }
                else
                {
                    EN54_Exclaim3.Visibility = Visibility.Hidden;
                    EN54_Exclaim3_1.Visibility = Visibility.Hidden;
                }
                // A disabled manual callpoint override shows its marker. For resound in the same
                // zone and for zone display override below, the marker appears when the setting is
                // on, and it uses the unselect tooltip instead.
                if (!_TheCIEDevice.ManualCallpointOverride)
                {
                    EN54_Exclaim4.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim4, QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
                }
                else
                {
                    EN54_Exclaim4.Visibility = Visibility.Hidden;
                }

                if (_TheCIEDevice.ResoundInSameZone)
                {
                    EN54_Exclaim14.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim14, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                }
                else
                {
                    EN54_Exclaim14.Visibility = Visibility.Hidden;
                }

                // EN54_Exclaim15 is hidden on every load, whatever the device state.
                EN54_Exclaim15.Visibility = Visibility.Hidden;


                if (_TheCIEDevice.ZoneDisplayOverride)
                {
                    EN54_Exclaim8.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim8, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                }
                else
                {
                    EN54_Exclaim8.Visibility = Visibility.Hidden;
                }


                // The identity editor's handlers are attached only now, after everything above is
                // loaded. Validation is handled by the configuration's Ident_OnValidate rather
                // than by this view.
                DevIdentEditor.IdentTextBox.HorizontalContentAlignment = HorizontalAlignment.Left;
                DevIdentEditor.OnChange += DevIdentEditor_OnUpdate;
                DevIdentEditor.OnValidate += TheConfiguration.Ident_OnValidate;

                // Each delay control gets a Granularity step, the stored value, its minimum and
                // maximum from the device, a handler and the MinSec display mode. Fire and fault
                // delays use a 10 second step, and silence delays use 5 seconds.
                FireOutputDelayTime.Granularity = TimeSpan.FromSeconds(10);
                FireOutputDelayTime.TimeValue = _TheCIEDevice.FireDelayTime;
                FireOutputDelayTime.MinTimeValue = _TheCIEDevice.MinDelayTime;
                FireOutputDelayTime.MaxTimeValue = _TheCIEDevice.MaxDelayTime;
                FireOutputDelayTime.OnChange += new DelayTimerControl2.TimeValueDelegate(FireOutputDelayTime_OnChange);
                FireOutputDelayTime.TimeType = DelayTimerControl2.TimeSettingType.MinSec;

                // FireOutputDelayTime1 shows the same FireDelayTime but reports to its own
                // FireOutputDelayTime1_OnChange. The fault pair and the silence pair each share
                // one handler across both controls.
                FireOutputDelayTime1.Granularity= TimeSpan.FromSeconds(10);
                FireOutputDelayTime1.TimeValue = _TheCIEDevice.FireDelayTime;
                FireOutputDelayTime1.MinTimeValue = _TheCIEDevice.MinDelayTime;
                FireOutputDelayTime1.MaxTimeValue = _TheCIEDevice.MaxDelayTime;
                FireOutputDelayTime1.OnChange += FireOutputDelayTime1_OnChange;
                FireOutputDelayTime1.TimeType = DelayTimerControl2.TimeSettingType.MinSec;

                // The second-stage delay has its own minimum, MinDelayTime2, but shares
                // MaxDelayTime with the first stage.
                FireOutput2ndDelayTime.Granularity = TimeSpan.FromSeconds(10);
                FireOutput2ndDelayTime.TimeValue = _TheCIEDevice.Fire2ndDelayTime;
                FireOutput2ndDelayTime.MinTimeValue = _TheCIEDevice.MinDelayTime2;
                FireOutput2ndDelayTime.MaxTimeValue = _TheCIEDevice.MaxDelayTime;
                FireOutput2ndDelayTime.OnChange += FireOutput2ndDelayTime_OnChange;
                FireOutput2ndDelayTime.TimeType = DelayTimerControl2.TimeSettingType.MinSec;

                // Both silence delay controls use the device's alarm-to-silence limits and the
                // same 5 second step.
                DelayToSilenceTime.Granularity = TimeSpan.FromSeconds(5);
                DelayToSilenceTime.TimeValue = _TheCIEDevice.AlarmToSilenceDelay;
                DelayToSilenceTime.MinTimeValue = _TheCIEDevice.MinAlarmToSilenceDelay;
                DelayToSilenceTime.MaxTimeValue = _TheCIEDevice.MaxAlarmToSilenceDelay;
                DelayToSilenceTime.OnChange += DelayToSilenceTime_OnChange;
                DelayToSilenceTime.TimeType = DelayTimerControl2.TimeSettingType.MinSec;

                DelayToSilenceTime1.Granularity = TimeSpan.FromSeconds(5);
                DelayToSilenceTime1.TimeValue = _TheCIEDevice.AlarmToSilenceDelay;
                DelayToSilenceTime1.MinTimeValue = _TheCIEDevice.MinAlarmToSilenceDelay;
                DelayToSilenceTime1.MaxTimeValue = _TheCIEDevice.MaxAlarmToSilenceDelay;
                DelayToSilenceTime1.OnChange += DelayToSilenceTime_OnChange;
                DelayToSilenceTime1.TimeType = DelayTimerControl2.TimeSettingType.MinSec;

                // The silence delay warnings show only when the global silence delay is enabled
                // and AlarmToSilenceDelay is non-zero. An enabled delay of 0:00 shows no warning.
                TimeSpan NullSpan = new TimeSpan(0);
                if (_TheCIEDevice.DelayGlobalSilence.Value == EnableDisableSettings.Enabled && _TheCIEDevice.AlarmToSilenceDelay != NullSpan)
                {
                    EN54_Exclaim7.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim7, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                    EN54_Exclaim7_1.Visibility = Visibility.Visible;
                    Helpers.RedToolTip(EN54_Exclaim7_1, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                }
                else
                {
                    EN54_Exclaim7.Visibility = Visibility.Hidden;
                    EN54_Exclaim7_1.Visibility = Visibility.Hidden;
                }


                // Both fault delay controls take their limits from MinFaultRelayDelayTime and
                // MaxFaultRelayDelayTime and their step of 10 seconds.
                FaultOutputDelayTime.Granularity= TimeSpan.FromSeconds(10);
                FaultOutputDelayTime.TimeValue = _TheCIEDevice.FaultDelayTime;
                FaultOutputDelayTime.MinTimeValue = _TheCIEDevice.MinFaultRelayDelayTime;
                FaultOutputDelayTime.MaxTimeValue = _TheCIEDevice.MaxFaultRelayDelayTime;
                FaultOutputDelayTime.OnChange += new DelayTimerControl2.TimeValueDelegate(FaultOutputDelayTime_OnChange);
                FaultOutputDelayTime.TimeType = DelayTimerControl2.TimeSettingType.MinSec;
                
                FaultOutputDelayTime1.Granularity = TimeSpan.FromSeconds(10);
                FaultOutputDelayTime1.TimeValue = _TheCIEDevice.FaultDelayTime;
                FaultOutputDelayTime1.MinTimeValue = _TheCIEDevice.MinFaultRelayDelayTime;
                FaultOutputDelayTime1.MaxTimeValue = _TheCIEDevice.MaxFaultRelayDelayTime;
                FaultOutputDelayTime1.OnChange += FaultOutputDelayTime_OnChange;
                FaultOutputDelayTime1.TimeType = DelayTimerControl2.TimeSettingType.MinSec;

                _TheCIEDevice.GetType();
                DeviceTypeText.Content = _TheCIEDevice.Description;

                // Tabs are chosen from the configuration's SelectedPackType, not from the device's
                // Software_Package loaded above.
                SetScreenTabs(_TheConfiguration.SelectedPackType);

                // The four channel mode radio buttons get hint tooltips. In the switch below,
                // rbChannels0 to rbChannels3 are ticked for InUse, Auto, Manual and ChanScan
                // respectively.
                Helpers.RbToolTip(rbChannels0, QuadeTo.Properties.Resources.WirelessChan_Hint0);
                Helpers.RbToolTip(rbChannels1, QuadeTo.Properties.Resources.WirelessChan_Hint1);
                Helpers.RbToolTip(rbChannels2, QuadeTo.Properties.Resources.WirelessChan_Hint2);
                Helpers.RbToolTip(rbChannels3, QuadeTo.Properties.Resources.WirelessChan_Hint3);


                DeviceTypeText.Content = _TheCIEDevice.Description;

                // The stored selection method ticks its radio button and sets the enabled state of
                // one channel group. InUse and Auto disable the auto controls, Manual enables the
                // manual ones, and ChanScan disables the scan ones. Groups not named for the
                // stored mode keep their current enabled state, and an unlisted method ticks
                // nothing.
                switch (_TheCIEDevice.ChannelSelectMethod.Value)
                {
                    case ChannelSelection.InUse:
                        rbChannels0.IsChecked = true;
                        TELLERA_UI_RadioChannelA1.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA2.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA3.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA4.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA5.IsEnabled = (false);

                        break;
                    case ChannelSelection.Auto:
                        rbChannels1.IsChecked = true;
                        TELLERA_UI_RadioChannelA1.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA2.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA3.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA4.IsEnabled = (false);
                        TELLERA_UI_RadioChannelA5.IsEnabled = (false);

                        break;
                    case ChannelSelection.Manual:
                        rbChannels2.IsChecked = true;
                        TELLERA_UI_RadioChannelM1.IsEnabled = true;
                        TELLERA_UI_RadioChannelM2.IsEnabled = true;
                        TELLERA_UI_RadioChannelM3.IsEnabled = true;
                        TELLERA_UI_RadioChannelM4.IsEnabled = true;
                        TELLERA_UI_RadioChannelM5.IsEnabled = true;

                        break;
                    case ChannelSelection.ChanScan:
                        rbChannels3.IsChecked = true;
                        TELLERA_UI_RadioChannelS1.IsEnabled = (false);
                        TELLERA_UI_RadioChannelS2.IsEnabled = (false);
                        TELLERA_UI_RadioChannelS3.IsEnabled = (false);
                        TELLERA_UI_RadioChannelS4.IsEnabled = (false);
                        TELLERA_UI_RadioChannelS5.IsEnabled = (false);

                        break;
                }

                // Setting DataContext to the device makes any XAML bindings on this view resolve
                // against it. This happens after the code-driven setup above.
                this.DataContext = _TheCIEDevice;

                // Scrolls the notes to the end and places the caret at Length - 1. For example,
                // ten-character notes put the caret at index 9, just before the final character.
                // The null and empty check keeps the index from going negative.
                DeviceNotesBox.ScrollToEnd();
                if(_TheCIEDevice.DeviceNotes != null && _TheCIEDevice.DeviceNotes.Length > 0)
                {
                    DeviceNotesBox.CaretIndex = _TheCIEDevice.DeviceNotes.Length - 1;
                }
                
                //TimeZoneControl implementation
                var TZ = TimeZoneInfo.GetSystemTimeZones()[_TheConfiguration.TimeZoneIndex];
                // TimeZoneIndex is a position in the system time zone list returned by
                // GetSystemTimeZones, and an index outside that list throws. The zone's
                // StandardName is written back into the configuration, while the control is given
                // the zone's Id.
                _TheConfiguration.SystemTimeZone = TZ.StandardName;

                TimeZoneControl.Value = TZ.Id;
                TimeZoneControl.OnChange += TELLERA_UI_TimeZone1_OnChange;

                // The main and ZM duration radio pairs reflect the same stored value, and an
                // unlisted value ticks neither pair.
                switch (_TheCIEDevice.ResoundSounderDuration.Value)
                {
                    case SounderDurationType.Mins30:
                        rb_Duration30Mins.IsChecked = true;
                        rb_ZMDuration30Mins.IsChecked = true;
                        break;
                    case SounderDurationType.Continuous:
                        rb_DurationContinuous.IsChecked = true;
                        rb_ZMDurationContinuous.IsChecked = true;
                        break;
                }

                // Each sounder mode ticks its radio button and then calls SounderOperation_Click
                // with that button and null event args, running the same code as a user click.
                // Here only Zonal disables and clears the resound-in-other-zone checkbox. That
                // checkbox is decided again after the coincidence rule below.
                switch (_TheCIEDevice.ResoundSounderOperation.Value)
                {
                    case SounderOperationType.Global:
                        rb_GlobalSounder.IsChecked = true;

                        SounderOperation_Click(rb_GlobalSounder, null);
                        cb_ResoundNewFireOther.IsEnabled = true;

                        break;
                    case SounderOperationType.Zonal:
                        rb_ZonalSounder.IsChecked = true;
                        SounderOperation_Click(rb_ZonalSounder, null);
                        cb_ResoundNewFireOther.IsEnabled = false;
                        cb_ResoundNewFireOther.IsChecked = false;
                        break;
                    case SounderOperationType.TwoStage:
                        rb_TwoStageSounder.IsChecked = true;
                        SounderOperation_Click(rb_TwoStageSounder, null);
                        cb_ResoundNewFireOther.IsEnabled = true;

                        break;
                }

                // Coincidence is loaded the same way, calling Coincidence_Click with null args for
                // the stored mode. An unlisted mode ticks nothing and makes no call.
                switch (_TheCIEDevice.Coincidence.Value)
                {
                    case CoincidenceType.Off:
                        rb_CoincidenceOff.IsChecked = true;
                        Coincidence_Click(rb_CoincidenceOff, null);
                        break;
                    case CoincidenceType.AnyTwoDevices:
                        rb_CoincidenceAnyTwo.IsChecked = true;
                        Coincidence_Click(rb_CoincidenceAnyTwo, null);
                        break;
                    case CoincidenceType.AnyTwoInAZone:
                        rb_CoincidenceSameZone.IsChecked = true;
                        Coincidence_Click(rb_CoincidenceSameZone, null);
                        break;
                }


                //ZoneMonitorAutoSoundActivate
                switch (_TheCIEDevice.ZoneMonitorAutoSoundActivate.Value)
                {
                    // The zone monitor radio groups from here on only tick the stored choice. No
                    // handlers are attached to them in this method, and an unlisted value ticks
                    // nothing.
                    case ZoneMonitorAutoSoundType.FireInputOnly:
                        rb_ZMActivationPanel.IsChecked = true;

                        break;
                    case ZoneMonitorAutoSoundType.FireAndWireless:
                        rb_ZMActivationImmediate.IsChecked = true;
                        break;
                }
                //ZoneMonitorAutoSoundOff

                switch (_TheCIEDevice.ZoneMonitorAutoSoundOff.Value)
                {
                    case ZoneMonitorAutoOffType.OnReset:
                        rb_ZMSounderOffReset.IsChecked = true;
                        break;
                    case ZoneMonitorAutoOffType.OnFireClear:
                        rb_ZMSounderOffFire.IsChecked = true;
                        break;
                }
                //ZoneMonitorHostPanel
                switch (_TheCIEDevice.ZoneMonitorHostPanel.Value)
                {
                    case ZoneMonitorPanelType.Conventional:
                        ZMConventionalButton.IsChecked = true;
                        break;
                    case ZoneMonitorPanelType.Addressable:
                        ZMAddressableButton.IsChecked = true;
                        break;
                }

                //ZoneMonitorPanelLEDs
                switch (_TheCIEDevice.ZoneMonitorPanelLEDs.Value)
                {
                    case ZoneMonitorPanelLEDType.LEDsOff:
                        ZMPanelLEDOff.IsChecked = true;
                        break;
                    case ZoneMonitorPanelLEDType.LEDsOn:
                        ZMPanelLEDOn.IsChecked = true;
                        break;
                }


                // Two-stage sounders and any-two-devices coincidence are not left together. If
                // both radios are ticked, the sounder mode becomes Global in the model and on
                // screen, and the any-two radio is cleared. Any-two is disabled whenever two-stage
                // was ticked at this check. The coincidence setting itself is not written here.
                if (rb_TwoStageSounder.IsChecked == true)
                {
                    if (rb_CoincidenceAnyTwo.IsChecked == true)
                    {
                        _TheCIEDevice.ResoundSounderOperation = SounderOperationType.Global;
                        rb_GlobalSounder.IsChecked = true;
                        rb_CoincidenceAnyTwo.IsChecked = false;
                    }
                    rb_CoincidenceAnyTwo.IsEnabled = false;
                }


                // Resound in another zone is decided again from the model, because the rule above
                // may have moved the mode from TwoStage to Global. Zonal still forces it off and
                // disabled; any other mode loads the stored value and enables the checkbox.
                cb_ResoundNewFireSame.IsChecked =
                    _TheCIEDevice.ResoundInSameZone.Value == EnableDisableSettings.Enabled;

                if (_TheCIEDevice.ResoundSounderOperation.Value == SounderOperationType.Zonal)
                {
                    cb_ResoundNewFireOther.IsChecked = false;
                    cb_ResoundNewFireOther.IsEnabled = false;
                }
                else
                {
                    cb_ResoundNewFireOther.IsChecked =
                        _TheCIEDevice.ResoundInOtherZone.Value == EnableDisableSettings.Enabled;
                    cb_ResoundNewFireOther.IsEnabled = true;
                }

                cb_CallpointOverride.IsChecked = _TheCIEDevice.ManualCallpointOverride;

                // Synchronising the tab control with its current item makes a tab change move the
                // items view's current position. That lets Items_CurrentChanging hear each switch
                // before the switch completes.
                CIEEditTabControl.IsSynchronizedWithCurrentItem = true;
                CIEEditTabControl.Items.CurrentChanging += Items_CurrentChanging;

                // One tone icon image is shared by all four play buttons. Each button gets three
                // images composed from the same base and overlay: grey for normal and pressed,
                // blue for highlight.
                BitmapImage TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\ToneSelectUnit\\tone_on.png"));
                FirePlayButton.IconImage = TheImage;
                FirePlayButton.TextMode = false;
                FirePlayButton.ButtonImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                FirePlayButton.HighLiteImage = TELLERAButton.CreateImage(
                    MenuStructure.BlueButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                FirePlayButton.DepressedImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                FirePlayButton.Cursor = System.Windows.Input.Cursors.Hand;
                // Double clicks on each play button go to the same handler as single clicks.
                FirePlayButton.OnSingleClick += FirePlayButton_OnSingleClick;
                FirePlayButton.OnDoubleClick += FirePlayButton_OnSingleClick;

                AlertPlayButton.IconImage = TheImage;
                AlertPlayButton.TextMode = false;
                AlertPlayButton.ButtonImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                AlertPlayButton.HighLiteImage = TELLERAButton.CreateImage(
                    MenuStructure.BlueButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                AlertPlayButton.DepressedImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                AlertPlayButton.Cursor = System.Windows.Input.Cursors.Hand;
                AlertPlayButton.OnSingleClick += AlertPlayButton_OnSingleClick;
                AlertPlayButton.OnDoubleClick += AlertPlayButton_OnSingleClick;

                InfoPlayButton.IconImage = TheImage;
                InfoPlayButton.TextMode = false;
                InfoPlayButton.ButtonImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                InfoPlayButton.HighLiteImage = TELLERAButton.CreateImage(
                    MenuStructure.BlueButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                InfoPlayButton.DepressedImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                InfoPlayButton.Cursor = System.Windows.Input.Cursors.Hand;
                InfoPlayButton.OnSingleClick += InfoPlayButton_OnSingleClick;
                InfoPlayButton.OnDoubleClick += InfoPlayButton_OnSingleClick;

                DefaultPlayButton.IconImage = TheImage;
                DefaultPlayButton.TextMode = false;
                DefaultPlayButton.ButtonImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                DefaultPlayButton.HighLiteImage = TELLERAButton.CreateImage(
                    MenuStructure.BlueButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                DefaultPlayButton.DepressedImage = TELLERAButton.CreateImage(
                    MenuStructure.GreyButtonColour, MenuStructure.TELLERAMenuItem.Img_Button2.GetImage(),
                    MenuStructure.TELLERAMenuItem.Img_Button2_overlay1.GetImage(), TheImage);
                DefaultPlayButton.Cursor = System.Windows.Input.Cursors.Hand;
                // DefaultPlayButton reacts to OnClick, which the button raises for single and double
                // clicks alike (its own MouseLeftButtonUp handler marks that event handled).
                DefaultPlayButton.OnClick += DefaultPlayButton_MouseLeftButtonUp;

                // The zone editor's fire and info titles come from string resources.
                TheZoneEditorControl.FireTitle = QuadeTo.Properties.Resources.CWizPanelFireZone_Title;

                TheZoneEditorControl.InfoTitle = QuadeTo.Properties.Resources.CWizPanelInfoZone_Title;

                IdentHelpButton.IconImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\help_questionmark.png"));

                // The tone boxes write through the settings' own OnSelectionChanged handlers.
                // cb_DefaultTone is loaded from and writes to FireTone, the same setting that
                // cb_FireTone uses.
                cb_FireTone.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                cb_FireTone.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(_TheCIEDevice.FireTone.Value);
                cb_FireTone.SelectionChanged += _TheCIEDevice.FireTone.OnSelectionChanged;
                
                cb_DefaultTone.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                cb_DefaultTone.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(_TheCIEDevice.FireTone.Value);
                cb_DefaultTone.SelectionChanged += _TheCIEDevice.FireTone.OnSelectionChanged;

                cb_InformationTone.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                cb_InformationTone.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(_TheCIEDevice.InformationTone.Value);
                cb_InformationTone.SelectionChanged += _TheCIEDevice.InformationTone.OnSelectionChanged;
                
                cb_AlertTone.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
                cb_AlertTone.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(_TheCIEDevice.AlertTone.Value);
                cb_AlertTone.SelectionChanged += _TheCIEDevice.AlertTone.OnSelectionChanged;

                // The checkbox state comes from the model. Setting IsChecked in code raises
                // Checked or Unchecked but not Click, so loading does not run
                // DeviceHealthyLED_Click.
                cb_DeviceHealthyLED.IsChecked = _TheCIEDevice.DeviceHealthyLED.Value == EnableDisableSettings.Enabled;
                cb_DeviceHealthyLED.Click += DeviceHealthyLED_Click;
                cb_ZMDeviceHealthyLED.IsChecked = _TheCIEDevice.DeviceHealthyLED.Value == EnableDisableSettings.Enabled;
                cb_ZMDeviceHealthyLED.Click += DeviceHealthyLED_Click;
                
                UpdateViaCommsModule.IsChecked = _TheCIEDevice.SystimeUpdateViaCommsModule.Value == EnableDisableSettings.Enabled;
                UpdateViaCommsModule.Click += UpdateViaCommsModule_Click;


                // If either release-required or all-released is enabled, the day selector shows
                // the stored SmartDoorDaysOfWeek and can be edited. Otherwise the model's mask is
                // reset to 0b01111111 (the low seven bits set), and the selector shows that mask
                // but is disabled. The DayOfWeekSelect handler stays detached throughout, so
                // SetDaySelection does not feed back into it.
                cb_ReleaseRequired.IsChecked = _TheCIEDevice.SmartDoorReleaseTimeRequired.Value == EnableDisableSettings.Enabled;
                cb_AllRelease.IsChecked = _TheCIEDevice.SmartDoorAllReleased.Value == EnableDisableSettings.Enabled;
                DayOfWeekSelector.DayOfWeekSelect -= DayOfWeekSelector_DayOfWeekSelect;
                if (cb_ReleaseRequired.IsChecked == true || cb_AllRelease.IsChecked == true)
                {
                    DayOfWeekSelector.SetDaySelection(_TheCIEDevice.SmartDoorDaysOfWeek);
                    DayOfWeekSelector.IsEnabled = true;
                }
                else
                {
                    _TheCIEDevice.SmartDoorDaysOfWeek = 0b01111111;
                    DayOfWeekSelector.SetDaySelection(_TheCIEDevice.SmartDoorDaysOfWeek);
                    DayOfWeekSelector.IsEnabled = false;
                }
                DayOfWeekSelector.DayOfWeekSelect += DayOfWeekSelector_DayOfWeekSelect;

                // The release time follows the same two checkboxes. When neither is ticked,
                // ReleaseTime is reset to today's local midnight and displayed as "00:00". SetTime
                // receives HH:mm text, so a stored 07:05:30 appears as "07:05" and the seconds are
                // dropped.
                SmartDoorReleaseTime.OnChange -= SmartDoorReleaseTime_OnChange;
                if (cb_ReleaseRequired.IsChecked == true || cb_AllRelease.IsChecked == true)
                {
                    SmartDoorReleaseTime.SetTime(_TheCIEDevice.ReleaseTime.ToString("HH:mm"));
                    SmartDoorReleaseTime.IsEnabled = true;
                }
                else
                {
                    _TheCIEDevice.ReleaseTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 0, 0, 0, DateTimeKind.Local);
                    SmartDoorReleaseTime.SetTime(_TheCIEDevice.ReleaseTime.ToString("HH:mm"));
                    SmartDoorReleaseTime.IsEnabled = false;
                }
                SmartDoorReleaseTime.OnChange += SmartDoorReleaseTime_OnChange;



                // The alarm and fault buzzers each have three checkboxes (plain, 1 and ZM) sharing
                // one handler, and the information alert and fault buzzers have two each. Loading
                // them here does not raise Click.
                PanelBuzzer_Alarm.IsChecked = _TheCIEDevice.Buzzer_Alarm.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Alarm.Click += PanelBuzzer_Alarm_Click;
                PanelBuzzer_Alarm1.IsChecked = _TheCIEDevice.Buzzer_Alarm.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Alarm1.Click += PanelBuzzer_Alarm_Click;
                PanelBuzzer_Fault.IsChecked = _TheCIEDevice.Buzzer_Fault.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Fault.Click += PanelBuzzer_Fault_Click;
                PanelBuzzer_Fault1.IsChecked = _TheCIEDevice.Buzzer_Fault.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Fault1.Click += PanelBuzzer_Fault_Click;
                ZMPanelBuzzer_Alarm.IsChecked = _TheCIEDevice.Buzzer_Alarm.Value == EnableDisableSettings.Enabled;
                ZMPanelBuzzer_Alarm.Click += PanelBuzzer_Alarm_Click;
                ZMPanelBuzzer_Fault.IsChecked = _TheCIEDevice.Buzzer_Fault.Value == EnableDisableSettings.Enabled;
                ZMPanelBuzzer_Fault.Click += PanelBuzzer_Fault_Click;
                PanelBuzzer_Information_Alerts.IsChecked = _TheCIEDevice.Buzzer_Information_Alerts.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Information_Alerts.Click += PanelBuzzer_Information_Alerts_Click;

                PanelBuzzer_Information_Faults.IsChecked = _TheCIEDevice.Buzzer_Information_Faults.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Information_Faults.Click +=PanelBuzzer_Information_Faults_Click;

                PanelBuzzer_Information_Alerts1.IsChecked = _TheCIEDevice.Buzzer_Information_Alerts.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Information_Alerts1.Click += PanelBuzzer_Information_Alerts_Click;

                PanelBuzzer_Information_Faults1.IsChecked = _TheCIEDevice.Buzzer_Information_Faults.Value == EnableDisableSettings.Enabled;
                PanelBuzzer_Information_Faults1.Click += PanelBuzzer_Information_Faults_Click;

                // Click is attached before IsChecked is set, but setting IsChecked does not raise
                // Click, so no handler runs. MaintenanceReminder_Changed is then called directly
                // with null args to apply its dependent state. Only the main checkbox is passed to
                // it; the ZM copy only mirrors the value.
                MaintenanceReminder.Click += MaintenanceReminder_Click;
                MaintenanceReminder.IsChecked = _TheCIEDevice.MaintenanceReminder.Value == EnableDisableSettings.Enabled;
                MaintenanceReminder_Changed(MaintenanceReminder, null);

                ZMMaintenanceReminder.Click += MaintenanceReminder_Click;
                ZMMaintenanceReminder.IsChecked = _TheCIEDevice.MaintenanceReminder.Value == EnableDisableSettings.Enabled;

                MaintenanceDate.SelectedDateChanged -= MaintenanceDate_SelectedDateChanged;
                MaintenanceDate.SelectedDate = _TheCIEDevice.MaintenanceDate;
                MaintenanceDate.DisplayDateStart = DateTime.Today;
                MaintenanceDate.DisplayDateEnd = DateTime.Today.AddYears(1).AddDays(1);
                MaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;
                ZMMaintenanceDate.SelectedDateChanged -= MaintenanceDate_SelectedDateChanged;
                ZMMaintenanceDate.SelectedDate = _TheCIEDevice.MaintenanceDate;
                ZMMaintenanceDate.DisplayDateStart = DateTime.Today;
                ZMMaintenanceDate.DisplayDateEnd = DateTime.Today.AddYears(1).AddDays(1);
                ZMMaintenanceDate.SelectedDateChanged += MaintenanceDate_SelectedDateChanged;

                // The displayed system date and time are the PC's current local time plus the
                // configuration's SystemTimeOffset. For example, an offset of +1:30 at 14:10 shows
                // "15:40", and an offset that crosses midnight also moves the displayed date.
                DateTime objDateTime = DateTime.Now;
                objDateTime = objDateTime + _TheConfiguration.SystemTimeOffset;
                SystemDate.SelectedDate = objDateTime;
                SystemTime.Text = string.Format("{0:HH:mm}", objDateTime);
                ZMSystemDate.SelectedDate = objDateTime;
                ZMSystemTime.Text = string.Format("{0:HH:mm}", objDateTime);   


                // EnergySaveMode, FaultsLatching and ZonalOverride each load from the model and
                // report user clicks to their own handler.
                EnergySaveMode.IsChecked = _TheCIEDevice.EnergySaveMode.Value == EnableDisableSettings.Enabled;

                EnergySaveMode.Click += EnergySaveMode_Click;

                FaultsLatching.IsChecked = _TheCIEDevice.FaultsLatching.Value == EnableDisableSettings.Enabled;
                FaultsLatching.Click += FaultsLatching_Click;

                ZonalOverride.IsChecked = _TheCIEDevice.ZoneDisplayOverride.Value == EnableDisableSettings.Enabled;
                ZonalOverride.Click += ZonalOverride_Click;

                // since this is the CIE and the only device having this, we can take the liberty here
                Form1.TheForm1.ShowHideEditMenu(Visibility.Visible);

                // Goto handlers are cleared on the main form first. Each CIE handler is then
                // removed before it is added, so a repeated call does not add a second copy to
                // Home, Prior or Next.
                Form1.TheForm1.ClearAllGotos();
                Form1.TheForm1.GotoHome -= CIEHome_Button_Click;
                Form1.TheForm1.GotoPrior -= CIEPrior_Button_Click;
                Form1.TheForm1.GotoNext -= CIENext_Button_Click;
                Form1.TheForm1.GotoHome += CIEHome_Button_Click;
                Form1.TheForm1.GotoPrior += CIEPrior_Button_Click;
                Form1.TheForm1.GotoNext += CIENext_Button_Click;

                // Each delay setting has two checkboxes sharing one handler. The fault relay pair
                // reacts to Click through DelayFaultRelay_Checked.
                DelayFireRelay.IsChecked = _TheCIEDevice.DelayFireRelay.Value == EnableDisableSettings.Enabled;
                DelayFireRelay.Click += DelayFireRelay_Click;
                DelayFireRelay1.IsChecked = _TheCIEDevice.DelayFireRelay.Value == EnableDisableSettings.Enabled;
                DelayFireRelay1.Click += DelayFireRelay_Click;
                DelayFaultRelay.IsChecked = _TheCIEDevice.DelayFaultRelay.Value == EnableDisableSettings.Enabled;
                DelayFaultRelay.Click += DelayFaultRelay_Checked;
                DelayFaultRelay1.IsChecked = _TheCIEDevice.DelayFaultRelay.Value == EnableDisableSettings.Enabled;
                DelayFaultRelay1.Click += DelayFaultRelay_Checked;
                SilenceDelay.IsChecked = _TheCIEDevice.DelayGlobalSilence.Value == EnableDisableSettings.Enabled;
                SilenceDelay.Click += SilenceDelay_Click;
                SilenceDelay1.IsChecked = _TheCIEDevice.DelayGlobalSilence.Value == EnableDisableSettings.Enabled;
                SilenceDelay1.Click += SilenceDelay_Click;

                // All three fire delay timers are enabled if any one of three holds: fire relay
                // delay enabled, global sounders and outputs delay enabled, or at least one device
                // returned by GetAllDelayedDevices(true). For example, both delays off with one
                // delayed device still enables all three timers.
                if ((_TheCIEDevice.DelayFireRelay.Value == EnableDisableSettings.NotEnabled) &&
                    (_TheCIEDevice.DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.NotEnabled) &&
                    (_TheConfiguration.GetAllDelayedDevices(true).Count == 0) )


                {
                    FireOutputDelayTime.Enabled = false;
                    FireOutputDelayTime1.Enabled = false;
                    FireOutput2ndDelayTime.Enabled = false;
                }
                else
                {
                    FireOutputDelayTime.Enabled = true;
                    FireOutputDelayTime1.Enabled = true;
                    FireOutput2ndDelayTime.Enabled = true;
                }

                // The fault timers follow only DelayFaultRelay, and the silence timers follow only
                // DelayGlobalSilence.
                FaultOutputDelayTime.Enabled = _TheCIEDevice.DelayFaultRelay.Value == EnableDisableSettings.Enabled;
                FaultOutputDelayTime1.Enabled = _TheCIEDevice.DelayFaultRelay.Value == EnableDisableSettings.Enabled;
                DelayToSilenceTime.Enabled = _TheCIEDevice.DelayGlobalSilence.Value == EnableDisableSettings.Enabled;
                DelayToSilenceTime1.Enabled = _TheCIEDevice.DelayGlobalSilence.Value == EnableDisableSettings.Enabled;

                DelayGlobalSoundAndOutput.IsChecked = _TheCIEDevice.DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.Enabled;
                DelayGlobalSoundAndOutput.Click += DelayGlobalSoundAndOutput_Click;
                DelayGlobalSoundAndOutput1.IsChecked = _TheCIEDevice.DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.Enabled;
                DelayGlobalSoundAndOutput1.Click += DelayGlobalSoundAndOutput_Click;

                ButtonSilenceBeforeReset.IsChecked = _TheCIEDevice.ButtonSilenceBeforeReset.Value == EnableDisableSettings.Enabled;
                ButtonSilenceBeforeReset.Click += ButtonSilenceBeforeReset_Click;

                // Input 1's zone selector is shown for Fire, SoundersOnly, Info and the four
                // communicator types. Each time it is shown, it is disposed and set up again
                // against PanelIOZone1 under its control name. Any other type, such as
                // DoorRelease, hides both the selector and its label.
                switch (_TheCIEDevice.PanelIOType1.Value)
                {
                    case InputFireInfoType.Fire:
                    case InputFireInfoType.CommunicatorFireFaultInput:
                    case InputFireInfoType.CommunicatorFaultFaultInput:
                    case InputFireInfoType.CommunicatorCombinedFaultInput:
                    case InputFireInfoType.CommunicatorACKInput:
                    case InputFireInfoType.SoundersOnly:
                        Input1ZoneLabel.Visibility = Visibility.Visible;
                        cb_PanelIOZone1.Dispose();
                        cb_PanelIOZone1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone1, "cb_PanelIOZone1");
                        cb_PanelIOZone1.Visibility = Visibility.Visible;
                        break;
                    case InputFireInfoType.Info:
                        Input1ZoneLabel.Visibility = Visibility.Visible;
                        cb_PanelIOZone1.Dispose();
                        cb_PanelIOZone1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone1, "cb_PanelIOZone1");
                        cb_PanelIOZone1.Visibility = Visibility.Visible;
                        break;
                    default:
                        cb_PanelIOZone1.Visibility = Visibility.Hidden;
                        Input1ZoneLabel.Visibility = Visibility.Hidden;
                        break;
                }

                // Input 2 uses the same rule with PanelIOZone2 and its own label.
                switch (_TheCIEDevice.PanelIOType2.Value)
                {
                    case InputFireInfoType.Fire:
                    case InputFireInfoType.CommunicatorFireFaultInput:
                    case InputFireInfoType.CommunicatorFaultFaultInput:
                    case InputFireInfoType.CommunicatorCombinedFaultInput:
                    case InputFireInfoType.CommunicatorACKInput:
                    case InputFireInfoType.SoundersOnly:
                        Input2ZoneLabel.Visibility = Visibility.Visible;
                        cb_PanelIOZone2.Dispose();
                        cb_PanelIOZone2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone2, "cb_PanelIOZone2");
                        cb_PanelIOZone2.Visibility = Visibility.Visible;
                        break;
                    case InputFireInfoType.Info:
                        Input2ZoneLabel.Visibility = Visibility.Visible;
                        cb_PanelIOZone2.Dispose();
                        cb_PanelIOZone2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone2,"cb_PanelIOZone2");
                        cb_PanelIOZone2.Visibility = Visibility.Visible;
                        break;
                    default:
                        cb_PanelIOZone2.Visibility = Visibility.Hidden;
                        Input2ZoneLabel.Visibility = Visibility.Hidden;
                        break;
                }


                // The account settings control is set up from the configuration alone, not from
                // the device.
                TheAccountSettingsControl.SetupUIComponent(_TheConfiguration);

                // Firmware at or above 6.0.0 switches to the dual fire timer panel, shows the
                // smart door and door release options, resizes the side groups and loads every
                // communications setting. Older firmware takes the else branch at the end, where
                // neither the comms controls nor the queued input step are touched.
                if(_TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6,0,0, PanelTypeSettings.SmartCellCIE))
                {
                    SingleFireTimerPanel.Visibility = Visibility.Hidden;
                    DualFireTimerPanel.Visibility = Visibility.Visible;
                    SmartDoorOptions.Visibility = Visibility.Visible;
                    SystemTimeGroup.Height = 170;
                    MaintenanceGroup.Height = 165;
                    ControlButtonGroup.Height = 116;

                    DoorReleaseCB1.Visibility = Visibility.Visible;
                    rb_Input1_3_Label.Content = QuadeTo.Properties.Resources.PanelOptions_InputOpt3;
                    DoorReleaseCB2.Visibility = Visibility.Visible;
                    rb_Input2_3_Label.Content = QuadeTo.Properties.Resources.PanelOptions_InputOpt3;

                    //CommsInit
                    ServiceInternal.IsEnabled = true;
                    // The comms radios other than the NotUsed ones are enabled before the stored
                    // choices are ticked. A stored value outside the listed cases ticks nothing in
                    // its group. Remote config offers only NotUsed and Internal, and only the ARC
                    // connection offers ExternalHardWired.
                    ServiceExternal.IsEnabled = true;
                    StatisticsInternal.IsEnabled = true;
                    StatisticsExternal.IsEnabled = true;
                    RemoteInternal.IsEnabled = true;
                    ARCInternal.IsEnabled = true; 
                    ARCExternal.IsEnabled = true;

                    switch(_TheCIEDevice.CommsSettings.Services.Value)
                    {
                        case CommsSettings.NotUsed: ServiceNotUsed.IsChecked = true;  break;
                        case CommsSettings.Internal: ServiceInternal.IsChecked = true; break;
                        case CommsSettings.ExternalSerial: ServiceExternal.IsChecked = true; break;
                    }

                    switch (_TheCIEDevice.CommsSettings.Statistics.Value)
                    {
                        case CommsSettings.NotUsed: StatisticsNotUsed.IsChecked = true; break;
                        case CommsSettings.Internal: StatisticsInternal.IsChecked = true; break;
                        case CommsSettings.ExternalSerial: StatisticsExternal.IsChecked = true; break;
                    }
                    switch (_TheCIEDevice.CommsSettings.RemoteConfig.Value)
                    {
                        case CommsSettings.NotUsed: RemoteNotUsed.IsChecked = true; break;
                        case CommsSettings.Internal: RemoteInternal.IsChecked = true; break;
                    }
                    switch (_TheCIEDevice.CommsSettings.ARCConnection.Value)
                    {
                        case CommsSettings.NotUsed: ARCNotUsed.IsChecked = true; break;
                        case CommsSettings.Internal: ARCInternal.IsChecked = true; break;
                        case CommsSettings.ExternalSerial: ARCExternal.IsChecked = true; break;
                        case CommsSettings.ExternalHardWired: ARCExternalHW.IsChecked = true; break;
                    }

                    //External Routing
                    FireRoutingOutputSelector.ItemsSource = BasicDescriptionLookup<CommsOutputSettings>.Choices;
                    // Each routing selector receives its choices and stored value first, and its
                    // handlers are then removed and added again so a repeated call keeps one
                    // subscription each. The fire output also notifies ARC_Checked. The input and
                    // invert selectors also notify CommsSetting_SelectionChanged, and the ack
                    // invert selector has only the setting's own handler.
                    FireRoutingOutputSelector.SelectedItem = BasicDescriptionLookup<CommsOutputSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingOutput.Value);
                    FireRoutingOutputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFireRoutingOutput.OnSelectionChanged;
                    FireRoutingOutputSelector.SelectionChanged -= ARC_Checked;
                    FireRoutingOutputSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwFireRoutingOutput.OnSelectionChanged;
                    FireRoutingOutputSelector.SelectionChanged += ARC_Checked;

                    FireRoutingInputSelector.ItemsSource = BasicDescriptionLookup<CommsChannelSettings>.Choices;
                    FireRoutingInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value);
                    FireRoutingInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFireRoutingInput_OnSelectionChanged;
                    FireRoutingInputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
                    FireRoutingInputSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwFireRoutingInput_OnSelectionChanged;
                    FireRoutingInputSelector.SelectionChanged += CommsSetting_SelectionChanged;

                    FireRoutingInvertSelector.ItemsSource = BasicDescriptionLookup<CommsInputInvertSettings>.Choices;
                    FireRoutingInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInvert.Value);
                    FireRoutingInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFireRoutingInvert_OnSelectionChanged;
                    FireRoutingInvertSelector.SelectionChanged -= CommsSetting_SelectionChanged;
                    FireRoutingInvertSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwFireRoutingInvert_OnSelectionChanged;
                    FireRoutingInvertSelector.SelectionChanged += CommsSetting_SelectionChanged;


                    FireAckInputSelector.ItemsSource = BasicDescriptionLookup<CommsChannelSettings>.Choices;
                    FireAckInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInput.Value);
                    FireAckInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwAckRoutingInput_OnSelectionChanged;
                    FireAckInputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
                    FireAckInputSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwAckRoutingInput_OnSelectionChanged;
                    FireAckInputSelector.SelectionChanged += CommsSetting_SelectionChanged;

                    FireAckInvertSelector.ItemsSource = BasicDescriptionLookup<CommsInputInvertSettings>.Choices;
                    FireAckInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInvert.Value);
                    FireAckInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwAckRoutingInvert_OnSelectionChanged;
                    FireAckInvertSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwAckRoutingInvert_OnSelectionChanged;

                    FaultRoutingOutputSelector.ItemsSource = BasicDescriptionLookup<CommsOutputSettings>.Choices;
                    FaultRoutingOutputSelector.SelectedItem = BasicDescriptionLookup<CommsOutputSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingOutput.Value);
                    FaultRoutingOutputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFaultRoutingOutput.OnSelectionChanged;
                    FaultRoutingOutputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
                    FaultRoutingOutputSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwFaultRoutingOutput.OnSelectionChanged;
                    FaultRoutingOutputSelector.SelectionChanged += CommsSetting_SelectionChanged;

                    FaultRoutingInputSelector.ItemsSource = BasicDescriptionLookup<CommsChannelSettings>.Choices;
                    FaultRoutingInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value);
                    FaultRoutingInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFaultRoutingInput_OnSelectionChanged;
                    FaultRoutingInputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
                    FaultRoutingInputSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwFaultRoutingInput_OnSelectionChanged;
                    FaultRoutingInputSelector.SelectionChanged += CommsSetting_SelectionChanged;

                    FaultRoutingInvertSelector.ItemsSource = BasicDescriptionLookup<CommsInputInvertSettings>.Choices;
                    FaultRoutingInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInvert.Value);
                    FaultRoutingInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFaultRoutingInvert_OnSelectionChanged;
                    FaultRoutingInvertSelector.SelectionChanged -= CommsSetting_SelectionChanged;
                    FaultRoutingInvertSelector.SelectionChanged += _TheCIEDevice.CommsSettings.HwFaultRoutingInvert_OnSelectionChanged;
                    FaultRoutingInvertSelector.SelectionChanged += CommsSetting_SelectionChanged;

                    // Routing can be edited only when the ARC connection is hardwired. In that
                    // case both output selectors are enabled, and each side's input and invert
                    // selectors are enabled only when that side's output is Connected. Otherwise
                    // that side is reset in the model to NotUsed and OnClose and shown greyed at
                    // half opacity. The handlers attached above are live, so these selection
                    // changes reach them.
                    if (ARCExternalHW.IsChecked == true)
                    {
                        FireRoutingOutputSelector.IsEnabled = true;
                        FireRoutingOutputSelector.Opacity = 1.0;
                        FaultRoutingOutputSelector.IsEnabled = true;
                        FaultRoutingOutputSelector.Opacity = 1.0;

                        if (_TheCIEDevice.CommsSettings.HwFireRoutingOutput.Value == CommsOutputSettings.Connected)
                        {
                            FireRoutingInputSelector.IsEnabled = true;
                            FireRoutingInvertSelector.IsEnabled = true;
                            FireAckInputSelector.IsEnabled = true;
                            FireAckInvertSelector.IsEnabled = true;
                            FireRoutingInputSelector.Opacity = 1.0;
                            FireRoutingInvertSelector.Opacity = 1.0;
                            FireAckInputSelector.Opacity = 1.0;
                            FireAckInvertSelector.Opacity = 1.0;
                        }
                        else
                        {
                            _TheCIEDevice.CommsSettings.HwFireRoutingInput = CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwFireRoutingInvert = CommsInputInvertSettings.OnClose;
                            _TheCIEDevice.CommsSettings.HwAckRoutingInput = CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwAckRoutingInvert = CommsInputInvertSettings.OnClose;
                            FireRoutingInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value);
                            FireRoutingInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInvert.Value);
                            FireAckInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInput.Value);
                            FireAckInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInvert.Value);


                            FireRoutingInputSelector.IsEnabled = false;
                            FireRoutingInvertSelector.IsEnabled = false;
                            FireAckInputSelector.IsEnabled = false;
                            FireAckInvertSelector.IsEnabled = false;
                            FireRoutingInputSelector.Opacity = 0.5;
                            FireRoutingInvertSelector.Opacity = 0.5;
                            FireAckInputSelector.Opacity = 0.5;
                            FireAckInvertSelector.Opacity = 0.5;
                        }

                        // The fault side follows the fire side's rule but has no ack pair, so only
                        // its input and invert are reset when its output is not Connected.
                        if (_TheCIEDevice.CommsSettings.HwFaultRoutingOutput.Value == CommsOutputSettings.Connected)
                        {
                            FaultRoutingInputSelector.IsEnabled = true;
                            FaultRoutingInvertSelector.IsEnabled = true;
                            FaultRoutingInputSelector.Opacity = 1.0;
                            FaultRoutingInvertSelector.Opacity = 1.0;
                        }
                        else
                        {
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInput = CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInvert = CommsInputInvertSettings.OnClose;
                            FaultRoutingInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value);
                            FaultRoutingInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInvert.Value);
                            FaultRoutingInputSelector.IsEnabled = false;
                            FaultRoutingInvertSelector.IsEnabled = false;
                            FaultRoutingInputSelector.Opacity = 0.5;
                            FaultRoutingInvertSelector.Opacity = 0.5;
                        }

                        // The group stays enabled here, and the individual selectors carry the
                        // finer enabled state set above.
                        ExternalRoutingGroup.IsEnabled = true;

                    }
                    else
                    {
                        // Without a hardwired ARC connection, every routing value is reset in the
                        // model: outputs to NotConnected, inputs to NotUsed and inverts to
                        // OnClose. The selectors are resynced, greyed and disabled, and the whole
                        // group is disabled. Loading a file with hardwired routing under another
                        // ARC connection therefore clears that routing.
                        _TheCIEDevice.CommsSettings.HwFireRoutingOutput = CommsOutputSettings.NotConnected;
                        _TheCIEDevice.CommsSettings.HwFireRoutingInput = CommsChannelSettings.NotUsed;
                        _TheCIEDevice.CommsSettings.HwFireRoutingInvert = CommsInputInvertSettings.OnClose;
                        _TheCIEDevice.CommsSettings.HwAckRoutingInput = CommsChannelSettings.NotUsed;
                        _TheCIEDevice.CommsSettings.HwAckRoutingInvert = CommsInputInvertSettings.OnClose;
                        FireRoutingOutputSelector.SelectedItem = BasicDescriptionLookup<CommsOutputSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingOutput.Value);
                        FireRoutingInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value);
                        FireRoutingInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInvert.Value);
                        FireAckInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInput.Value);
                        FireAckInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInvert.Value);
                        _TheCIEDevice.CommsSettings.HwFaultRoutingOutput = CommsOutputSettings.NotConnected;
                        _TheCIEDevice.CommsSettings.HwFaultRoutingInput = CommsChannelSettings.NotUsed;
                        _TheCIEDevice.CommsSettings.HwFaultRoutingInvert = CommsInputInvertSettings.OnClose;
                        FaultRoutingOutputSelector.SelectedItem = BasicDescriptionLookup<CommsOutputSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingOutput.Value);
                        FaultRoutingInputSelector.SelectedItem = BasicDescriptionLookup<CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value);
                        FaultRoutingInvertSelector.SelectedItem = BasicDescriptionLookup<CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInvert.Value);;
                        FireRoutingOutputSelector.IsEnabled = false;
                        FireRoutingInputSelector.IsEnabled = false;
                        FireRoutingInvertSelector.IsEnabled = false;
                        FireAckInputSelector.IsEnabled = false;
                        FireAckInvertSelector.IsEnabled = false;
                        FaultRoutingOutputSelector.IsEnabled = false;
                        FaultRoutingInputSelector.IsEnabled = false;
                        FaultRoutingInvertSelector.IsEnabled = false;
                        FireRoutingOutputSelector.Opacity = 0.5;
                        FireRoutingInputSelector.Opacity = 0.5;
                        FireRoutingInvertSelector.Opacity = 0.5;
                        FireAckInputSelector.Opacity = 0.5;
                        FireAckInvertSelector.Opacity = 0.5;
                        FaultRoutingOutputSelector.Opacity = 0.5;
                        FaultRoutingInputSelector.Opacity = 0.5;
                        FaultRoutingInvertSelector.Opacity = 0.5;
                        ExternalRoutingGroup.IsEnabled = false;
                    }

                    //ARC Connection
                    //This only applies to SCCIE firmware Version 6.1 or higher
                    if (_TheCIEDevice.FirmwareLevel >= new FirmwareLevelType(6,1,0,PanelTypeSettings.SmartCellCIE))
                    {
                        // The ARC group appears only from firmware 6.1.0. For NotUsed and
                        // ExternalHardWired, both selectors are replaced by their NotUsed
                        // placeholders. For Internal and ExternalSerial the site selector is
                        // shown, and the other selector appears only when ARCSelection equals a
                        // new ARCType("Other", 999) under that type's equality. Both cases disable
                        // the reporting radios, but the ARCSelection.Number check further down
                        // sets their final state.
                        gbARCConfig.Visibility = Visibility.Visible;
                        switch (_TheCIEDevice.CommsSettings.ARCConnection.Value)
                        {
                            case CommsSettings.NotUsed:
                            case CommsSettings.ExternalHardWired:
                                SiteSelector.Visibility = Visibility.Hidden;
                                OtherSelector.Visibility = Visibility.Hidden;
                                SiteSelectorNotUsed.Visibility = Visibility.Visible;
                                OtherSelectorNotUsed.Visibility = Visibility.Visible;
                                FireFaultReporting.IsEnabled = false;
                                EventReporting.IsEnabled = false;
                                FireFaultLabel.Opacity = 0.5;
                                EventReportLabel.Opacity = 0.5;
                                break;
                            case CommsSettings.Internal:
                            case CommsSettings.ExternalSerial:
                                SiteSelector.Visibility = Visibility.Visible;
                                SiteSelectorNotUsed.Visibility = Visibility.Hidden;
                                FireFaultReporting.IsEnabled = false;
                                EventReporting.IsEnabled = false;
                                FireFaultLabel.Opacity = 0.5;
                                EventReportLabel.Opacity = 0.5;
                                if (_TheCIEDevice.CommsSettings.ARCSelection == new ARCType("Other",999))
                                {
                                    OtherSelector.Visibility = Visibility.Visible;
                                    OtherSelectorNotUsed.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    OtherSelector.Visibility = Visibility.Hidden;
                                    OtherSelectorNotUsed.Visibility = Visibility.Visible;
                                }
                                break;
                        }

                        // The site list is ARCList, and the preselection is matched by
                        // ARCSelection.Name. For the selection to show, ARCList has to contain an
                        // item equal to that name.
                        SiteSelector.ItemsSource = _TheCIEDevice.CommsSettings.ARCList;
                        SiteSelector.SelectedItem = _TheCIEDevice.CommsSettings.ARCSelection.Name;
                        SiteSelector.SelectionChanged -= SiteSelector_SelectionChanged;
                        SiteSelector.SelectionChanged += SiteSelector_SelectionChanged;

                        // Reporting and SIA handlers are removed before being added, so a repeated
                        // call keeps one subscription each.
                        FireFaultReporting.Checked -= ReportingType_Checked;
                        FireFaultReporting.Checked += ReportingType_Checked;

                        EventReporting.Checked -= ReportingType_Checked;
                        EventReporting.Checked += ReportingType_Checked;

                        EditSIAFormat.Click -= EditSIAFormat_Click;
                        EditSIAFormat.Click += EditSIAFormat_Click;

                        // The alarm and fault strings are loaded as text, and edits reach their
                        // handlers only when a box loses focus.
                        AlarmStringBox.Text = _TheCIEDevice.CommsSettings.ARCInAlarmString;
                        FaultStringBox.Text = _TheCIEDevice.CommsSettings.ARCInFaultString;

                        AlarmStringBox.LostFocus += AlarmStringBox_LostFocus;
                        FaultStringBox.LostFocus += FaultStringBox_LostFocus;
                        // The reporting type sizes the ARC group. FireFaultReporting sets the
                        // height to 155 and collapses star rows 5 to 7 to zero. ExtendedReporting
                        // gives rows 5 to 7 weights of 50, 100 and 100. With the SIA edit box
                        // ticked the group is 348 high and the strings can be edited; otherwise it
                        // is 315 high, the strings are read-only and row 8 is zero pixels. The SIA
                        // edit box's current on-screen state is read, not a model value.
                        switch (_TheCIEDevice.CommsSettings.ReportingType.Value)
                        {
                            case ARCSettings.FireFaultReporting:
                                FireFaultReporting.IsChecked = true;
                                gbARCConfig.Height = 155;
                                Row5.Height = new GridLength(0, GridUnitType.Star);
                                Row6.Height = new GridLength(0, GridUnitType.Star);
                                Row7.Height = new GridLength(0, GridUnitType.Star);
                                break;
                            case ARCSettings.ExtendedReporting:
                                EventReporting.IsChecked = true;
                                Row5.Height = new GridLength(50, GridUnitType.Star);
                                Row6.Height = new GridLength(100, GridUnitType.Star);
                                Row7.Height = new GridLength(100, GridUnitType.Star);
                                if (EditSIAFormat.IsChecked == true)
                                {
                                    gbARCConfig.Height = 348;
                                    AlarmStringBox.IsEnabled = true;
                                    FaultStringBox.IsEnabled = true;
                                    AlarmStringBox.IsReadOnly = false;
                                    FaultStringBox.IsReadOnly = false;
                                    AlarmStringBox.IsHitTestVisible = true;
                                    FaultStringBox.IsHitTestVisible = true;
                                    IntoAlarmLabel.Opacity = 1.0;
                                    IntoFaultLabel.Opacity = 1.0;
                                    EN54_Exclaim8_1.Visibility = Visibility.Visible;
                                    Row8.Height = new GridLength(50, GridUnitType.Star);
                                }
                                else
                                {
                                    gbARCConfig.Height = 315;
                                    AlarmStringBox.IsEnabled = false;
                                    FaultStringBox.IsEnabled = false;
                                    AlarmStringBox.IsReadOnly = true;
                                    FaultStringBox.IsReadOnly = true;
                                    AlarmStringBox.IsHitTestVisible = false;
                                    FaultStringBox.IsHitTestVisible = false;
                                    IntoAlarmLabel.Opacity = 0.5;
                                    IntoFaultLabel.Opacity = 0.5;
                                    EN54_Exclaim8_1.Visibility = Visibility.Hidden;
                                    Row8.Height = new GridLength(0);

                                }
                                break;
                        }
                        // An ARC selection numbered 3 locks the reporting radios and the SIA edit
                        // box, and any other number enables them. This overrides the enabled state
                        // set in the connection switch above.
                        if (_TheCIEDevice.CommsSettings.ARCSelection.Number == 3)
                        {
                            FireFaultReporting.IsEnabled = false;
                            EventReporting.IsEnabled = false;
                            EditSIAFormat.IsEnabled = false;
                            FireFaultLabel.Opacity = 0.5;
                            EventReportLabel.Opacity = 0.5;
                        }
                        else
                        {
                            FireFaultReporting.IsEnabled = true;
                            EventReporting.IsEnabled = true;
                            EditSIAFormat.IsEnabled = true;
                            FireFaultLabel.Opacity = 1.0;
                            EventReportLabel.Opacity = 1.0;
                        }
                        // If the stored other-ARC number is not in PossibleOtherARCs, the model's
                        // value is replaced by the list's first entry, which needs the list to
                        // hold at least one entry. The selection is set before
                        // OtherSelector_SelectionChanged is attached, so loading it does not run
                        // that handler.
                        OtherSelector.ItemsSource = _TheCIEDevice.CommsSettings.PossibleOtherARCs;
                        if (!_TheCIEDevice.CommsSettings.PossibleOtherARCs.Contains(_TheCIEDevice.CommsSettings.ARCOtherNumber))
                        {
                            _TheCIEDevice.CommsSettings.ARCOtherNumber = _TheCIEDevice.CommsSettings.PossibleOtherARCs[0];
                        }

                        OtherSelector.SelectedItem = _TheCIEDevice.CommsSettings.ARCOtherNumber;
                        OtherSelector.SelectionChanged += OtherSelector_SelectionChanged;
                    }
                    else
                    {
                        gbARCConfig.Visibility = Visibility.Hidden;
                    }

                    //As this run order is not definite, when the input is requested to be used as the comms card,
                    //it might not be disabled by the time the other input has already determined the state of the settings.
                    //This is a timed method to ensure it happens afterwards (asynchronous) and by then the input has been determined.

                    Dispatcher.BeginInvoke((Action)(() =>
                    {
                        // Inside the queued callback, an input used by any fire, fault or ack
                        // routing is disabled and its type set from that routing, always as
                        // latching. The priority is fire and fault together
                        // (CommunicatorCombinedFaultInput), then fire alone, fault alone and ack
                        // alone. For example, fire and ack both on Input1 give
                        // CommunicatorFireFaultInput. An input used by no routing is enabled
                        // again.
                        if (_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value == CommsChannelSettings.Input1 ||
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value == CommsChannelSettings.Input1 ||
                            _TheCIEDevice.CommsSettings.HwAckRoutingInput.Value == CommsChannelSettings.Input1)
                        {
                            InputEnable(1, false);

                            // for CIE firmware newer than 6.2 there are more configuration items
                            // and they of course must be re-integrated into the loaded data
                            // because the basic assignment as read from the file disables all lines
                            // with the very same change
                            if (_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value == CommsChannelSettings.Input1 && 
                                _TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value == CommsChannelSettings.Input1)
                            {
                                _TheCIEDevice.PanelIOType1 =
                                    InputFireInfoType.CommunicatorCombinedFaultInput;
                                _TheCIEDevice.PanelIOLatching1 = InputLatchingType.Latching;
                            }                                
                            else if (_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value == CommsChannelSettings.Input1)
                            {
                                _TheCIEDevice.PanelIOType1 =
                                    InputFireInfoType.CommunicatorFireFaultInput;
                                _TheCIEDevice.PanelIOLatching1 = InputLatchingType.Latching;
                            }
                            else if (_TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value == CommsChannelSettings.Input1)
                            {
                                _TheCIEDevice.PanelIOType1 =
                                    InputFireInfoType.CommunicatorFaultFaultInput;
                                _TheCIEDevice.PanelIOLatching1 = InputLatchingType.Latching;
                            }                                
                            else if (_TheCIEDevice.CommsSettings.HwAckRoutingInput.Value == CommsChannelSettings.Input1)
                            {
                                _TheCIEDevice.PanelIOType1 = InputFireInfoType.CommunicatorACKInput;
                                _TheCIEDevice.PanelIOLatching1 = InputLatchingType.Latching;
                            }
                        }
                        else
                        {
                            InputEnable(1, true);
                        }
                        if (_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value == CommsChannelSettings.Input2 ||
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value == CommsChannelSettings.Input2 ||
                            _TheCIEDevice.CommsSettings.HwAckRoutingInput.Value == CommsChannelSettings.Input2)
                        {
                            // Input 2 follows the same priority as input 1. Each return below
                            // leaves only this callback, and since input 2 is the callback's last
                            // step, nothing after it is skipped.
                            InputEnable(2, false);

                            // for CIE firmware newer than 6.2 there are more configuration items
                            // and they of course must be re-integrated into the loaded data
                            // because the basic assignment as read from the file disables all lines
                            // with the very same change
                            if (_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value == CommsChannelSettings.Input2 &&
                                _TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value == CommsChannelSettings.Input2)
                            {
                                _TheCIEDevice.PanelIOType2 =
                                    InputFireInfoType.CommunicatorCombinedFaultInput;
                                _TheCIEDevice.PanelIOLatching2 = InputLatchingType.Latching;
                                return;
                            }
                            if (_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value == CommsChannelSettings.Input2)
                            {
                                _TheCIEDevice.PanelIOType2 =
                                    InputFireInfoType.CommunicatorFireFaultInput;
                                _TheCIEDevice.PanelIOLatching2 = InputLatchingType.Latching;
                                return;
                            }
                            if (_TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value == CommsChannelSettings.Input2)
                            {
                                _TheCIEDevice.PanelIOType2 =
                                    InputFireInfoType.CommunicatorFaultFaultInput;
                                _TheCIEDevice.PanelIOLatching2 = InputLatchingType.Latching;
                                return;
                            }
                            if (_TheCIEDevice.CommsSettings.HwAckRoutingInput.Value == CommsChannelSettings.Input2)
                            {
                                _TheCIEDevice.PanelIOType2 =
                                    InputFireInfoType.CommunicatorACKInput;
                                _TheCIEDevice.PanelIOLatching2 = InputLatchingType.Latching;
                                return;
                            }
                        }
                        else
                        {
                            InputEnable(2, true);
                        }
                    }));
                }
                else
                {
                    // Firmware below 6.0.0 shows the single fire timer panel, collapses the smart
                    // door options and hides the door release options. It also makes the system
                    // time, maintenance and control button groups taller: 218, 240 and 152 against
                    // 170, 165 and 116. The comms and routing values in the model are left as
                    // loaded.
                    DualFireTimerPanel.Visibility = Visibility.Hidden;
                    SingleFireTimerPanel.Visibility = Visibility.Visible;
                    SmartDoorOptions.Visibility = Visibility.Collapsed;
                    SystemTimeGroup.Height = 218;
                    MaintenanceGroup.Height = 240;
                    ControlButtonGroup.Height = 152;

                    DoorReleaseCB1.Visibility = Visibility.Hidden;
                    DoorReleaseCB2.Visibility = Visibility.Hidden;
                }
            }
        }
        #endregion
    }
}
