/*
 * Event handlers for a work area that edits a CIE device: radio channel selection, the four linked
 * SKU combo boxes (voltage, fascia language, comms card, product code), zone monitor options, a
 * notes timestamp and LCD redraws. Almost every handler writes a setting onto _TheCIEDevice and
 * then sets _TheConfiguration.DirtyFlag so the configuration is known to need saving. A change to
 * any SKU combo resolves an SKU through Form1.TheSKUManager, stores its number on the device, then
 * rebuilds and reselects the other combos from that stored SKU. While it sets another combo's
 * ItemsSource or SelectedItem, it detaches that combo's SelectionChanged handler, because those
 * assignments raise SelectionChanged and would otherwise re-enter the handlers. The channel
 * handler works the same way: it detaches ChannelChanged from the channel controls while reloading
 * them and reattaches it afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SELTETIA;
using CaldaTia;
using QuadeTo.UIComponents.WPF;
using static QuadeTo.Properties.Resources;
using static CaldaTia.TELLERABasicDevice;
using System.Globalization;
using static SELTETIA.Helpers;
using System.Windows.Input;

namespace QuadeTo
{
    /// <summary>
    /// This class allows editing of an CIE device.
    /// 
    /// </summary> 
    public partial class ViewEditCIE2 : TELLERAWorkArea
    {

        /// <summary>
        /// Chooses the channel mode from the Name of the clicked radio button. rbChannels1 selects
        /// Auto, rbChannels2 Manual, rbChannels3 ChanScan, and rbChannels0 or any unrecognised name
        /// falls to InUse. Only Auto computes channel values; the other branches just set the mode
        /// and, for Manual and ChanScan, reload their own five controls.
        /// </summary>
        private void ChannelSelectMethodClick(object sender, RoutedEventArgs e)
        {
            string vSender = ((RadioButton)sender).Name;
            switch (vSender)
            {
                case "rbChannels0":
                default:

                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.InUse;
                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.InUse;

                    break;
                case "rbChannels1":

                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.Auto;
                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.Auto;


                    // Generation is skipped when the ident text is exactly "00000" or "FFFFF"
                    // (compared case-insensitively through ToUpper). In that case only the mode
                    // becomes Auto and the existing channel values stay as they are.
                    string strIdent = _TheCIEDevice.GetIdent().ToString();
                    if (strIdent != null && strIdent != "00000" && strIdent.ToUpper() != "FFFFF") // WARNING HARD CODED
                    {
                        try
                        {
                            SELTETIA.Helpers.ChannelCalc2.RfChannelsType rfChannels;
                            // The ident is read as hexadecimal, so "1A2B3" becomes 0x1A2B3 =
                            // 107187, and that number seeds GenerateChannels. Text that is not
                            // valid hex throws a FormatException here, before any channel is
                            // written. The catch below logs it, leaving the mode at Auto with the
                            // old channels.
                            rfChannels = SELTETIA.Helpers.ChannelCalc2.GenerateChannels(uint.Parse(strIdent, System.Globalization.NumberStyles.HexNumber));

                            // The five generated channels go into device slots 0 to 4 in order,
                            // each tagged with Auto so it belongs to the automatic channel set.
                            _TheCIEDevice.SetRadioChannel(0, rfChannels.UserRandomChannel1, ChannelSelection.Auto);
                            _TheCIEDevice.SetRadioChannel(1, rfChannels.UserRandomChannel2, ChannelSelection.Auto);
                            _TheCIEDevice.SetRadioChannel(2, rfChannels.UserRandomChannel3, ChannelSelection.Auto);
                            _TheCIEDevice.SetRadioChannel(3, rfChannels.UserRandomChannel4, ChannelSelection.Auto);
                            _TheCIEDevice.SetRadioChannel(4, rfChannels.UserRandomChannel5, ChannelSelection.Auto);


                            // ChannelChanged is unhooked before the A controls are reloaded so
                            // SetupUIComponent cannot fire it with values that are only being
                            // displayed. Pairing each -= with a later += also keeps the handler
                            // from being attached twice when Auto is clicked repeatedly.
                            TELLERA_UI_RadioChannelA1.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA2.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA3.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA4.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA5.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);


                            // Each A control is bound to the same slot index it was just written
                            // to (0 to 4), so it shows the generated values.
                            TELLERA_UI_RadioChannelA1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.Auto);
                            TELLERA_UI_RadioChannelA2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1, ChannelSelection.Auto);
                            TELLERA_UI_RadioChannelA3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.Auto);
                            TELLERA_UI_RadioChannelA4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.Auto);
                            TELLERA_UI_RadioChannelA5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.Auto);


                            // Reattached only after all five controls are set up, so later user
                            // edits flow to ChannelChanged again.
                            TELLERA_UI_RadioChannelA1.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA2.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA3.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA4.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                            TELLERA_UI_RadioChannelA5.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);


                            _TheConfiguration.DirtyFlag = true;
                        }
                        catch (Exception ex)
                        {
                            // A failure anywhere in generation or setup is logged rather than
                            // shown. The device stays in Auto mode, and every channel written
                            // before the failure remains.
                            Helpers.WriteErrorLog(ex);
                        }
                    }
                    break;
                case "rbChannels2":

                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.Manual;
                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.Manual;


                    // Manual mode computes nothing. It reloads the M controls for slots 0 to 4 so
                    // they show the device's manual channel values.
                    TELLERA_UI_RadioChannelM1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.Manual);
                    TELLERA_UI_RadioChannelM2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1, ChannelSelection.Manual);
                    TELLERA_UI_RadioChannelM3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.Manual);
                    TELLERA_UI_RadioChannelM4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.Manual);
                    TELLERA_UI_RadioChannelM5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.Manual);

                    break;
                case "rbChannels3":

                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.ChanScan;
                    _TheCIEDevice.ChannelSelectMethod = ChannelSelection.ChanScan;


                    // Same unhook, reload and rehook order as the Auto branch, applied to the scan
                    // controls S1 to S5.
                    TELLERA_UI_RadioChannelS1.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS2.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS3.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS4.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS5.OnChange -= new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);


                    TELLERA_UI_RadioChannelS1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.ChanScan);
                    TELLERA_UI_RadioChannelS2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1, ChannelSelection.ChanScan);
                    TELLERA_UI_RadioChannelS3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.ChanScan);
                    TELLERA_UI_RadioChannelS4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.ChanScan);
                    TELLERA_UI_RadioChannelS5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.ChanScan);


                    TELLERA_UI_RadioChannelS1.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS2.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS3.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS4.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    TELLERA_UI_RadioChannelS5.OnChange += new TELLERA_UI_RadioChannel.OnChangeDelegate(ChannelChanged);
                    break;
            }

            // Reached by every branch, including the default one, so any click on a channel-mode
            // button marks the configuration as changed.
            _TheConfiguration.DirtyFlag = true;
        }


        /// <summary>
        /// Each LCD work area is redrawn when it loses focus, so edits made in it show on screen
        /// once the user moves away.
        /// </summary>
        private void LCD6WorkArea_LostFocus(object sender, RoutedEventArgs e)
        {
            LCD6WorkArea.InvalidateVisual();
        }
        private void LCD5WorkArea_LostFocus(object sender, RoutedEventArgs e)
        {
            LCD5WorkArea.InvalidateVisual();
        }
        private void LCD3WorkArea_LostFocus(object sender, RoutedEventArgs e)
        {
            LCD3WorkArea.InvalidateVisual();
        }
        private void LCD2WorkArea_LostFocus(object sender, RoutedEventArgs e)
        {
            LCD2WorkArea.InvalidateVisual();
        }
        private void LCD1WorkArea_LostFocus(object sender, RoutedEventArgs e)
        {
            LCD1WorkArea.InvalidateVisual();
        }

        /// <summary>
        /// Reacts to a new voltage. The voltage comes from the newly added item. Language and comms
        /// card come from the current selections of their combos, defaulting to EN and NA when
        /// nothing is selected. That combination is resolved to an SKU, after which the language,
        /// comms and product code combos are rebuilt around the device's stored SKU.
        /// </summary>
        private void Voltage_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Deselection alone (no added item) changes nothing.
                if (e.AddedItems.Count > 0)
                {
                    Voltages SelectedVoltage = (Voltages)((BasicDescriptionLookup<Voltages>.ValueClass)e.AddedItems[0]).Value;

                    var SelectedComms = CommsCardSettings.NA;
                    var SelectedLanguage = Languages.EN;

                    if (Fascia_Language.SelectedItem != null)
                    {
                        // The selected index is looked up in PossibleLangList, which relies on
                        // that list being the combo's current ItemsSource. An index of -1 or one
                        // past the list's end throws, and the empty catch at the end silently
                        // drops the rest of the handler.
                        SelectedLanguage = (Languages)((BasicDescriptionLookup<Languages>.ValueClass)PossibleLangList[Fascia_Language.SelectedIndex]).Value;
                    }
                    if (Comms_Card.SelectedItem != null)
                    {
                        SelectedComms = (CommsCardSettings)((BasicDescriptionLookup<CommsCardSettings>.ValueClass)PossibleCommsList[Comms_Card.SelectedIndex]).Value;
                    }

                    // GetValidSKU gives null when no SKU matches this voltage, language and comms
                    // combination for Brand.TELLERA.
                    var SelectedSKU = Form1.TheSKUManager.GetValidSKU(_TheCIEDevice, SelectedVoltage, SelectedLanguage, SelectedComms, Brand.TELLERA);
                    if (SelectedSKU != null)
                    {
                        _TheCIEDevice.SKU_Number = SelectedSKU.SKUNumber;
                    }
                    else
                    {
                        // No match leaves SKU_Number untouched, so the rebuild below reselects the
                        // language, comms and product code of the previous SKU.
                        new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }

                    _TheConfiguration.DirtyFlag = true;

                    // These valid SKUs for the device, with no filter and Brand.Generic, are the
                    // source for the choices offered in the rebuilt combos.
                    var ValidSKUs = Form1.TheSKUManager.GetValidSKUnumberByDevice(_TheCIEDevice, null, Brand.Generic);

                    PossibleLangList = new List<object>();
                    PossibleLangList.AddRange(BuildPossibleLanguageList(ValidSKUs));
                    // Detached because assigning ItemsSource and SelectedItem raises
                    // SelectionChanged, which would run the language handler and pick an SKU
                    // again.
                    Fascia_Language.SelectionChanged -= new SelectionChangedEventHandler(Fascia_Language_SelectionChanged);
                    Fascia_Language.ItemsSource = PossibleLangList;
                    // The selection is taken from the SKU now stored on the device, not from the
                    // user's pick, so the combo always agrees with SKU_Number.
                    Fascia_Language.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Language.TheValueClass;
                    Fascia_Language.SelectionChanged += new SelectionChangedEventHandler(Fascia_Language_SelectionChanged);

                    PossibleCommsList = new List<object>();
                    PossibleCommsList.AddRange(BuildPossibleCommsList(ValidSKUs));
                    Comms_Card.SelectionChanged -= new SelectionChangedEventHandler(Comms_Card_SelectionChanged);
                    Comms_Card.ItemsSource = PossibleCommsList;
                    Comms_Card.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).HasCommsCard.TheValueClass;
                    Comms_Card.SelectionChanged += new SelectionChangedEventHandler(Comms_Card_SelectionChanged);

                    // The product code combo is only reselected, not repopulated, and is also kept
                    // quiet while it changes.
                    Product_Code.SelectionChanged -= new SelectionChangedEventHandler(Product_Code_SelectionChanged);
                    Product_Code.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).SKUNumber;
                    Product_Code.SelectionChanged += new SelectionChangedEventHandler(Product_Code_SelectionChanged);

                    // The tooltip shows the description of the stored SKU and is replaced on every
                    // change.
                    ToolTip ttDynamic = new ToolTip
                    {
                        Content = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Description
                    };
                    Product_Code.ToolTip = ttDynamic;
                }
            }
            catch (Exception) { }  // There is a condition when the index is out of range.
        }

        /// <summary>
        /// Reacts to a new comms card setting, working the same way as the voltage handler. Voltage
        /// and language default to NA and EN when their combos have no selection, and the voltage
        /// and language combos are rebuilt. It ends with PropagateDeviceInformation.
        /// </summary>
        private void Comms_Card_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    var SelectedComms = (CommsCardSettings)((BasicDescriptionLookup<CommsCardSettings>.ValueClass)e.AddedItems[0]).Value;

                    var SelectedLanguage = Languages.EN;
                    var SelectedVoltage = Voltages.NA;

                    if (Fascia_Language.SelectedItem != null)
                    {
                        // Read through PossibleLangList by index. An out-of-range index throws,
                        // and the empty catch below drops the rest of the handler.
                        SelectedLanguage = (Languages)((BasicDescriptionLookup<Languages>.ValueClass)PossibleLangList[Fascia_Language.SelectedIndex]).Value;
                    }
                    if (Voltage_Setting.SelectedItem != null)
                    {
                        SelectedVoltage = (Voltages)((BasicDescriptionLookup<Voltages>.ValueClass)PossibleVoltageList[Voltage_Setting.SelectedIndex]).Value;
                    }

                    var SelectedSKU = Form1.TheSKUManager.GetValidSKU(_TheCIEDevice, SelectedVoltage, SelectedLanguage, SelectedComms, Brand.TELLERA);
                    if (SelectedSKU != null)
                    {
                        _TheCIEDevice.SKU_Number = SelectedSKU.SKUNumber;
                    }
                    else
                    {
                        // The previous SKU is kept when the combination has no SKU, and the
                        // rebuild below snaps the other combos back to it.
                        new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }

                    _TheConfiguration.DirtyFlag = true;

                    var ValidSKUs = Form1.TheSKUManager.GetValidSKUnumberByDevice(_TheCIEDevice, null, Brand.Generic);

                    PossibleVoltageList = new List<object>();
                    PossibleVoltageList.AddRange(BuildPossibleVoltageList(ValidSKUs));
                    Voltage_Setting.SelectionChanged -= new SelectionChangedEventHandler(Voltage_Setting_SelectionChanged);
                    Voltage_Setting.ItemsSource = PossibleVoltageList;
                    // Reselected from the stored SKU with the handler detached, so no voltage
                    // handler runs.
                    Voltage_Setting.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Voltage.TheValueClass;
                    Voltage_Setting.SelectionChanged += new SelectionChangedEventHandler(Voltage_Setting_SelectionChanged);

                    PossibleLangList = new List<object>();
                    PossibleLangList.AddRange(BuildPossibleLanguageList(ValidSKUs));
                    Fascia_Language.SelectionChanged -= new SelectionChangedEventHandler(Fascia_Language_SelectionChanged);
                    Fascia_Language.ItemsSource = PossibleLangList;
                    Fascia_Language.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Language.TheValueClass;
                    Fascia_Language.SelectionChanged += new SelectionChangedEventHandler(Fascia_Language_SelectionChanged);

                    Product_Code.SelectionChanged -= new SelectionChangedEventHandler(Product_Code_SelectionChanged);
                    Product_Code.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).SKUNumber;
                    Product_Code.SelectionChanged += new SelectionChangedEventHandler(Product_Code_SelectionChanged);

                    ToolTip ttDynamic = new ToolTip
                    {
                        Content = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Description
                    };
                    Product_Code.ToolTip = ttDynamic;

                    // Called only after every combo and the tooltip reflect the stored SKU.
                    PropagateDeviceInformation();
                }
            }
            catch (Exception) { }  // There is a condition when the index is out of range.
        }

        /// <summary>
        /// Reacts to a new fascia language. The voltage and comms card come from their combos,
        /// defaulting to NA when nothing is selected. After the SKU is resolved, the voltage and
        /// comms combos are rebuilt, and the handler finishes with PropagateDeviceInformation.
        /// </summary>
        private void Fascia_Language_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    Languages SelectedLanguage = (Languages)((BasicDescriptionLookup<Languages>.ValueClass)e.AddedItems[0]).Value;

                    var SelectedVoltage = Voltages.NA;
                    var SelectedComms = CommsCardSettings.NA;

                    if (Voltage_Setting.SelectedItem != null)
                    {
                        SelectedVoltage = (Voltages)((BasicDescriptionLookup<Voltages>.ValueClass)PossibleVoltageList[Voltage_Setting.SelectedIndex]).Value;
                    }
                    if (Comms_Card.SelectedItem != null)
                    {
                        // Read through PossibleCommsList by index. An index outside the list
                        // throws into the empty catch below.
                        SelectedComms = (CommsCardSettings)((BasicDescriptionLookup<CommsCardSettings>.ValueClass)PossibleCommsList[Comms_Card.SelectedIndex]).Value;
                    }

                    var SelectedSKU = Form1.TheSKUManager.GetValidSKU(_TheCIEDevice, SelectedVoltage, SelectedLanguage, SelectedComms, Brand.TELLERA);
                    if (SelectedSKU != null)
                    {
                        _TheCIEDevice.SKU_Number = SelectedSKU.SKUNumber;
                    }
                    else
                    {
                        // Shows the resource warning and keeps the old SKU number.
                        new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }

                    _TheConfiguration.DirtyFlag = true;

                    var ValidSKUs = Form1.TheSKUManager.GetValidSKUnumberByDevice(_TheCIEDevice, null, Brand.Generic);

                    PossibleVoltageList = new List<object>();
                    PossibleVoltageList.AddRange(BuildPossibleVoltageList(ValidSKUs));
                    Voltage_Setting.SelectionChanged -= new SelectionChangedEventHandler(Voltage_Setting_SelectionChanged);
                    Voltage_Setting.ItemsSource = PossibleVoltageList;
                    Voltage_Setting.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Voltage.TheValueClass;
                    Voltage_Setting.SelectionChanged += new SelectionChangedEventHandler(Voltage_Setting_SelectionChanged);

                    PossibleCommsList = new List<object>();
                    PossibleCommsList.AddRange(BuildPossibleCommsList(ValidSKUs));
                    Comms_Card.SelectionChanged -= new SelectionChangedEventHandler(Comms_Card_SelectionChanged);
                    Comms_Card.ItemsSource = PossibleCommsList;
                    // HasCommsCard.TheValueClass is the lookup entry matching the stored SKU, and
                    // it is used as the combo's selected item.
                    Comms_Card.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).HasCommsCard.TheValueClass;
                    Comms_Card.SelectionChanged += new SelectionChangedEventHandler(Comms_Card_SelectionChanged);

                    Product_Code.SelectionChanged -= new SelectionChangedEventHandler(Product_Code_SelectionChanged);
                    Product_Code.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).SKUNumber;
                    Product_Code.SelectionChanged += new SelectionChangedEventHandler(Product_Code_SelectionChanged);

                    ToolTip ttDynamic = new ToolTip
                    {
                        Content = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Description
                    };
                    Product_Code.ToolTip = ttDynamic;

                    PropagateDeviceInformation();
                }
            }
            catch (Exception) { }  // There is a condition when the index is out of range.
        }

        /// <summary>
        /// Reacts to a product code chosen directly. The code is stored as the device's SKU without
        /// going through GetValidSKU. All three option combos are rebuilt and reselected from it,
        /// with each combo's handler detached. Unlike the other three SKU handlers, this one logs
        /// failures instead of ignoring them.
        /// </summary>
        private void Product_Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0)
                {

                    // The combo's items are SKU number strings, so a non-string item would throw
                    // an InvalidCastException here and be logged.
                    var sku = (string)e.AddedItems[0];

                    if (sku != null)
                    { 
                        // A null or empty code changes nothing, so clearing the box leaves the
                        // previous SKU in place.
                        if (sku != "")
                        {

                            _TheCIEDevice.SKU_Number = sku;

                            ToolTip ttDynamic = new ToolTip
                            {
                                Content = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Description
                            };
                            Product_Code.ToolTip = ttDynamic;

                            var ValidSKUs = Form1.TheSKUManager.GetValidSKUnumberByDevice(_TheCIEDevice, null, Brand.Generic);

                            PossibleVoltageList = new List<object>();
                            PossibleVoltageList.AddRange(BuildPossibleVoltageList(ValidSKUs));
                            Voltage_Setting.SelectionChanged -= new SelectionChangedEventHandler(Voltage_Setting_SelectionChanged);
                            Voltage_Setting.ItemsSource = PossibleVoltageList;
                            // The selection is looked up by the chosen code, which is the same
                            // value just written to SKU_Number.
                            Voltage_Setting.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(sku).Voltage.TheValueClass;
                            Voltage_Setting.SelectionChanged += new SelectionChangedEventHandler(Voltage_Setting_SelectionChanged);

                            PossibleLangList = new List<object>();
                            PossibleLangList.AddRange(BuildPossibleLanguageList(ValidSKUs));
                            Fascia_Language.SelectionChanged -= new SelectionChangedEventHandler(Fascia_Language_SelectionChanged);
                            Fascia_Language.ItemsSource = PossibleLangList;
                            Fascia_Language.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(sku).Language.TheValueClass;
                            Fascia_Language.SelectionChanged += new SelectionChangedEventHandler(Fascia_Language_SelectionChanged);

                            PossibleCommsList = new List<object>();
                            PossibleCommsList.AddRange(BuildPossibleCommsList(ValidSKUs));
                            Comms_Card.SelectionChanged -= new SelectionChangedEventHandler(Comms_Card_SelectionChanged);
                            Comms_Card.ItemsSource = PossibleCommsList;
                            Comms_Card.SelectedItem = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).HasCommsCard.TheValueClass;
                            Comms_Card.SelectionChanged += new SelectionChangedEventHandler(Comms_Card_SelectionChanged);

                            PropagateDeviceInformation();
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                Helpers.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// Appends the current local date and time in the current culture's format, framed by
        /// newlines. Focus and the caret then move to the end of the text so typing continues after
        /// the stamp.
        /// </summary>
        private void timestamp_Click(object sender, RoutedEventArgs e)
        {
            DeviceNotesBox.Text += "\n" + DateTime.Now.ToString() + "\n";
            DeviceNotesBox.Focus();
            DeviceNotesBox.CaretIndex = DeviceNotesBox.Text.Length;
        }

        private void ZoneOverride_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked is a nullable bool. Casting it to bool throws if the box is ever
            // indeterminate, and the enum then gets the underlying value 0 for false or 1 for
            // true.
            _TheCIEDevice.ZoneDisplayOverride = (EnableDisableSetting)(bool)((CheckBox)sender).IsChecked;
            _TheConfiguration.DirtyFlag = true;

            // We only display the red exclaim if the zone override is checked
            // AND at least one device has TCZ set to anything other than None

            if (_TheCIEDevice.ZoneDisplayOverride == true)
            {
                // Counts the devices returned by GetDevicesInHighZones for FireInfoType.Fire. The
                // warning icon appears only when there is at least one.
                if (_TheConfiguration.GetDevicesInHighZones(FireInfoType.Fire).Count() > 0)
                {
                    EN54_Exclaim8.Visibility = Visibility.Visible;
                    // Both the icon and its red tooltip are set, so hovering explains the
                    // conflict.
                    RedToolTip(EN54_Exclaim8, Properties.Resources.EN54_ConflictTextUnselect);
                }
                else
                {
                    // No conflicting devices means no warning, even with the override enabled.
                    EN54_Exclaim8.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                EN54_Exclaim8.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Closes the warning's tooltip as soon as the pointer leaves the icon. It only does so
        /// when the ToolTip property holds a ToolTip object, such as those set through RedToolTip;
        /// any other tooltip content is left to WPF.
        /// </summary>
        private void EN54_Exclaim_MouseLeave(object sender, MouseEventArgs e)
        {
            System.Windows.Controls.Image exclaim = sender as System.Windows.Controls.Image;
            if (exclaim.ToolTip as ToolTip != null)
            {
                (exclaim.ToolTip as ToolTip).IsOpen = false;
            }
        }

        /// <summary>
        /// Handles two radio groups in one switch. The first two names set when sounders activate,
        /// the last two set what turns them off. An unrecognised name falls to the default, which
        /// changes the activation setting, not the off setting.
        /// </summary>
        private void SounderActivation_Click(object sender, RoutedEventArgs e)
        {
            string vSender = ((RadioButton)sender).Name;
            switch (vSender)
            {
                case "rb_ZMActivationPanel":
                default:
                    _TheCIEDevice.ZoneMonitorAutoSoundActivate = ZoneMonitorAutoSoundType.FireInputOnly;
                    break;
                case "rb_ZMActivationImmediate":
                    _TheCIEDevice.ZoneMonitorAutoSoundActivate = ZoneMonitorAutoSoundType.FireAndWireless;
                    break;
                case "rb_ZMSounderOffReset":
                    _TheCIEDevice.ZoneMonitorAutoSoundOff = ZoneMonitorAutoOffType.OnReset;
                    break;
                case "rb_ZMSounderOffFire":
                    _TheCIEDevice.ZoneMonitorAutoSoundOff = ZoneMonitorAutoOffType.OnFireClear;
                    break;

            }
            _TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// Sets the zone monitor panel LEDs. ZMPanelLEDOff and any unrecognised name give Off; only
        /// ZMPanelLEDOn gives On.
        /// </summary>
        private void ZMOffButton_Click(object sender, RoutedEventArgs e)
        {
            string vSender = ((RadioButton)sender).Name;
            switch (vSender)
            {
                case "ZMPanelLEDOff":
                default:
                    _TheCIEDevice.ZoneMonitorPanelLEDs = ZoneMonitorPanelLEDType.Off;
                    break;
                case "ZMPanelLEDOn":
                    _TheCIEDevice.ZoneMonitorPanelLEDs = ZoneMonitorPanelLEDType.On;
                    break;
            }
            _TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Sets the host panel type. ZMConventionalButton selects Conventional, and every other
        /// name, including ZMAddressableButton, selects Addressable.
        /// </summary>
        private void ZMHostPanelButton_Click(object sender, RoutedEventArgs e)
        {
            string vSender = ((RadioButton)sender).Name;
            switch (vSender)
            {
                case "ZMAddressableButton":
                default:
                    _TheCIEDevice.ZoneMonitorHostPanel = ZoneMonitorPanelType.Addressable;
                    break;
                case "ZMConventionalButton":
                    _TheCIEDevice.ZoneMonitorHostPanel = ZoneMonitorPanelType.Conventional;
                    break;
            }
            _TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Left empty: loading this control changes neither the device nor the dirty flag.
        /// </summary>
        private void TheUserManagementControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Also empty, so loading the account settings control has no effect on the device.
        /// </summary>
        private void TheAccountSettingsControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
