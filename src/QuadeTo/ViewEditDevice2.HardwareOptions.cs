/*
 * Event handlers for the hardware options of a device editing work area. They show an
 * identification help image, react to tab clicks, stamp the notes box, and turn voltage, mounting,
 * colour, flash and product code choices into a SKU on TheEditDevice. Most selection handlers
 * follow one pattern: read the new enum value from the combo's added item and return early on NA.
 * They combine it with the other attributes of the current SKU, or with NA defaults, and ask
 * Form1.TheSKUManager.GetValidSKU for a match. On a match they write the result back and set the
 * product code combo with its handler detached, so the change does not fire that handler again,
 * then refresh the image and the product code combos. The mounting angle handlers hold the text
 * box to digits up to 359 and apply it to a SounderBeacon, and the remote indicator handler
 * switches zone or address indication.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using CaldaTia;
using QuadeTo.UIComponents.WPF;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Net.NetworkInformation;
using System.Windows.Media.Effects;
using System.Media;
using Newtonsoft.Json;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ViewEditDevice2.xaml
    /// </summary>
    public partial class ViewEditDevice2 : TELLERAWorkArea
    {
        /// <summary>
        /// Picks the help image from the device type and then starts the IdentHelpDisplay
        /// storyboard. A type with no case here leaves Source as it was, which is null after a tab
        /// click has cleared it, so the animation then runs with no picture.
        /// </summary>
        private void IdentHelpButton_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Show device help image
            switch (TheEditDevice.DeviceType.Value)
            {
                case DeviceTypeSettings.Callpoint:

                    // A Callpoint device type has two variants, told apart by AlternateDeviceType,
                    // so the device is cast to Callpoint to read it. Any alternate value other
                    // than the two below leaves the image unchanged.
                    switch (((CaldaTia.Callpoint)TheEditDevice).AlternateDeviceType.Value)
                    {
                        case DeviceTypeSettings.Callpoint:
                            this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\call point Ident2.png"));
                            break;

                        case DeviceTypeSettings.CallPointBlue:
                            this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\HAUSALARM call point Ident.png"));
                            break;
                    }

                    break;

                case DeviceTypeSettings.InfoCallpoint:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\Information call point Ident.png"));
                    break;

                case DeviceTypeSettings.Sounder:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\sounder Ident.png"));
                    break;

                case DeviceTypeSettings.SounderBeacon:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\sounder Beacon Ident.png"));
                    break;

                case DeviceTypeSettings.InfoSounderBeacon:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\Information Sounder Visual Indicator Ident.png"));
                    break;

                case DeviceTypeSettings.DualDetector:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\SmartCell Detector Ident.png"));
                    break;

                // DualDetectorSounder shows the same help picture as DualDetector; only the
                // sounder beacon variant has its own image.
                case DeviceTypeSettings.DualDetectorSounder:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\SmartCell Detector Ident.png"));
                    break;

                case DeviceTypeSettings.DualDetectorSounderBeacon:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\SmartCell Detector Sounder Beacon Ident.png"));
                    break;

                case DeviceTypeSettings.DualIOUnit:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\io Ident.png"));
                    break;

                case DeviceTypeSettings.InfoSingleIOUnit:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\information device Ident.png"));
                    break;

                case DeviceTypeSettings.RemoteIndicator:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\Remote Indicator Ident.png"));
                    break;

                case DeviceTypeSettings.SmartDoor:
                    this.IdentHelpImage.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\DeviceHelpImages\SmartDoor Ident.png"));
                    break;
            }

            // The storyboard starts only after Source has been set, so the animation reveals the
            // picture chosen above. Marking the event handled keeps the mouse-up from reaching
            // parent elements.
            var storyboard = this.FindResource("IdentHelpDisplay") as Storyboard;
            storyboard.Begin();
            e.Handled = true;
        }




        // Tab control to handle tab changes mostly to do with device location index on LCD1
        private void TabControl1_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // PreviewMouseUp tunnels, so any mouse-up inside the tab control, not only on a tab
            // header, runs the remove animation. Clearing Source means the next help request
            // cannot show a picture left over from an earlier device type.
            Storyboard storyboard = this.FindResource("IdentHelpRemove") as Storyboard;
            storyboard.Begin();

            if (this.IdentHelpImage.Source != null)
                this.IdentHelpImage.Source = null;

            TabControl tabControl = sender as TabControl;
            if (tabControl != null)
            {
                int index = tabControl.SelectedIndex;
                if (index == 0)
                {
                    // Index 0 is the first tab. The change handler is detached while the LCD area
                    // is rebuilt and loaded with location text 0, so those programmatic edits do
                    // not reach Location0TextOnChange. Removing before adding also keeps exactly
                    // one subscription after repeated tab clicks.
                    LCD1WorkArea.OnChange -= Location0TextOnChange;
                    LCD1WorkArea.SetupUIComponent(_TheConfig, TheEditDevice);
                    LCD1WorkArea.EditLocationText(TheEditDevice, 0);
                    LCD1WorkArea.OnChange += Location0TextOnChange;
                }
            }
        }

        private void Timestamp_Click(object sender, RoutedEventArgs e)
        {
            // Appends the local date and time in the current culture's format, each on its own
            // line. Focus and a caret at the end let the user type straight after the stamp.
            DeviceNotesBox.Text += "\n" + DateTime.Now.ToString() + "\n";
            DeviceNotesBox.Focus();
            DeviceNotesBox.CaretIndex = DeviceNotesBox.Text.Length;
        }


        private void Voltage_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The first added item is taken as a lookup ValueClass that wraps a Voltages value.
            // Language is fixed to EN here, as in every handler below.
            var VoltageNew = (CaldaTia.Voltages)((CaldaTia.BasicDescriptionLookup<Voltages>.ValueClass)e.AddedItems[0]).Value;
            CaldaTia.Languages Language = CaldaTia.Languages.EN;

            if (VoltageNew == CaldaTia.Voltages.NA)
                return;

            // Only voltage and language are given; mounting, colour and flash are passed as NA. A
            // null result means the manager found no SKU for this device with that voltage.
            var RESult = Form1.TheSKUManager.GetValidSKU(TheEditDevice, VoltageNew, Language, CaldaTia.Mounting.NA, CaldaTia.Colours.NA, CaldaTia.VAD.NA);

            if (RESult != null)
            {
                TheEditDevice.SKU_Number = RESult.SKUNumber;
                // Product_Code_RE_SelectionChanged would otherwise run on this programmatic
                // change. It would set the SKU again and rebuild the voltage combo, which would
                // call back into this handler.
                this.Product_Code_RE.SelectionChanged -= Product_Code_RE_SelectionChanged;
                this.Product_Code_RE.SelectedItem = TheEditDevice.SKU_Number;
                this.Product_Code_RE.SelectionChanged += Product_Code_RE_SelectionChanged;
                UpdateProductCodeCombos(PossibleSKUList, RESult.SKUNumber, TheEditDevice.DeviceType.Value);
            }
            else
            {
                // No SKU was found, so the device keeps its old SKU number and the combos are not
                // touched.
                var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
            }

            // The configuration is marked changed whether or not a SKU was found.
            this.TheConfig.DirtyFlag = true;
        }


        //==========================================================================
        // Setting Colour/Voltage etc.
        //==========================================================================
        private void Mounting_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // The added item wraps a Mounting value. Only a SounderBeacon device is acted on
                // below; for any other device type nothing changes and the dirty flag stays as it
                // was.
                var SelectedMount = (CaldaTia.Mounting)((CaldaTia.BasicDescriptionLookup<Mounting>.ValueClass)e.AddedItems[0]).Value;

                var SelectedVoltage = CaldaTia.Voltages.NA;
                var SelectedLanguage = CaldaTia.Languages.EN;

                if (SelectedMount == CaldaTia.Mounting.NA)
                    return;

                if (TheEditDevice is SounderBeacon tempType)
                {
                    // Colour and flash are taken from the device's current SKU, so only the
                    // mounting changes in the search. This relies on the current SKU number being
                    // known to the manager, since oldSKU is read without a null check.
                    var oldSKU = Form1.TheSKUManager.GetValidSKUbySKU_Number(tempType.SKU_Number);
                    var SelectedColour = oldSKU.Colour.Value;
                    var SelectedFlash = oldSKU.Flash.Value;

                    // Voltage is NA, so the manager matches on mounting, colour and flash.
                    // Example: a red wall unit switched to ceiling asks for red, ceiling and the
                    // same flash.
                    var RESult = Form1.TheSKUManager.GetValidSKU(tempType, SelectedVoltage, SelectedLanguage, SelectedMount, SelectedColour, SelectedFlash);
                    if (RESult != null)
                    {
                        // Both the SKU number and the Mount setting are copied from the result, so
                        // the device and its SKU agree on the mounting.
                        tempType.SKU_Number = RESult.SKUNumber;
                        tempType.Mount = RESult.Mounting;

                        this.Product_Code_SB.SelectionChanged -= Product_Code_SB_SelectionChanged;
                        this.Product_Code_SB.SelectedItem = tempType.SKU_Number;
                        this.Product_Code_SB.SelectionChanged += Product_Code_SB_SelectionChanged;

                        // Source is cleared before the new icon is assigned, so the Image control
                        // gets a new value even when the icon object is the same.
                        DeviceImage.Source = null;
                        DeviceImage.Source = (BitmapSource)(tempType).DeviceIcon;

                        UpdateProductCodeCombos(PossibleSKUList, tempType.SKU_Number, tempType.DeviceType.Value);
                    }
                    else
                    {
                        var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }
                    this.TheConfig.DirtyFlag = true;

                    // The image is set again after the branch, so it shows the device's icon even
                    // when no SKU matched and the device kept its old settings.
                    DeviceImage.Source = null;
                    DeviceImage.Source = (BitmapSource)TheEditDevice.DeviceIcon;

                    // The angle group is visible only for a wall mount. Hidden still keeps its
                    // layout space, unlike Collapsed.
                    if (SelectedMount == Mounting.Wall)
                        MountingAngleGB.Visibility = Visibility.Visible;
                    else
                        MountingAngleGB.Visibility = Visibility.Hidden;
                }
            }
        }

        private void Colour_Setting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Same flow as the mounting handler, but for the body colour of a SounderBeacon;
                // mounting and flash come from the current SKU.
                var SelectedColour = (CaldaTia.Colours)((CaldaTia.BasicDescriptionLookup<Colours>.ValueClass)e.AddedItems[0]).Value;

                var SelectedLanguage = CaldaTia.Languages.EN;
                var SelectedVoltage = CaldaTia.Voltages.NA;

                if (SelectedColour == CaldaTia.Colours.NA)
                    return;

                if (TheEditDevice is SounderBeacon tempType)
                {
                    // As above, a current SKU number unknown to the manager leaves oldSKU null,
                    // and the next line relies on it being set.
                    var oldSKU = Form1.TheSKUManager.GetValidSKUbySKU_Number(tempType.SKU_Number);
                    var SelectedMount = oldSKU.Mounting.Value;
                    var SelectedFlash = oldSKU.Flash.Value;

                    var RESult = Form1.TheSKUManager.GetValidSKU(tempType, SelectedVoltage, SelectedLanguage, SelectedMount, SelectedColour, SelectedFlash);

                    // Ensure you got a new SKU
                    if (RESult != null)
                    {
                        // The result's Colour is written to the device together with the SKU
                        // number, so later lookups by SKU agree with the Colour setting.
                        tempType.SKU_Number = RESult.SKUNumber;
                        tempType.Colour = RESult.Colour;

                        this.Product_Code_SB.SelectionChanged -= Product_Code_SB_SelectionChanged;
                        this.Product_Code_SB.SelectedItem = tempType.SKU_Number;
                        this.Product_Code_SB.SelectionChanged += Product_Code_SB_SelectionChanged;

                        DeviceImage.Source = null;
                        DeviceImage.Source = (BitmapSource)tempType.DeviceIcon;

                        UpdateProductCodeCombos(PossibleSKUList, tempType.SKU_Number, tempType.DeviceType.Value);
                    }
                    else
                    {
                        var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }
                    this.TheConfig.DirtyFlag = true;

                    // Refreshes the icon after either branch, so a failed lookup still shows the
                    // device as it stands.
                    DeviceImage.Source = null;
                    DeviceImage.Source = (BitmapSource)TheEditDevice.DeviceIcon;
                }
            }
        }


        /// <summary>
        /// Colour handler for a Callpoint. Unlike the handlers above, it searches on colour alone,
        /// with voltage, mounting and flash all NA, and it picks the icon itself from the body
        /// colour.
        /// </summary>
        private void Colour_Setting0_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BitmapImage BMP = null;
            // The first added item is read without a count check, as a ValueClass wrapping a
            // Colours value.
            var SelectedColour = (CaldaTia.Colours)((CaldaTia.BasicDescriptionLookup<Colours>.ValueClass)e.AddedItems[0]).Value;

            if (SelectedColour == CaldaTia.Colours.NA)
                return;

            var SelectedLanguage = CaldaTia.Languages.EN;
            var SelectedVoltage = CaldaTia.Voltages.NA;
            var SelectedMount = CaldaTia.Mounting.NA;
            var SelectedFlash = CaldaTia.VAD.NA;

            if (TheEditDevice is Callpoint tempType)
            {
                var RESult = Form1.TheSKUManager.GetValidSKU(tempType, SelectedVoltage, SelectedLanguage, SelectedMount, SelectedColour, SelectedFlash);
                if (RESult != null)
                {
                    tempType.SKU_Number = RESult.SKUNumber;
                    // BodyColour is taken from the result, so the icon switch below follows the
                    // colour the manager matched, not just the one the user picked.
                    tempType.BodyColour = RESult.Colour;

                    this.Product_Code_CP.SelectionChanged -= Product_Code_Callpoint_SelectionChanged;
                    this.Product_Code_CP.SelectedItem = tempType.SKU_Number;
                    this.Product_Code_CP.SelectionChanged += Product_Code_Callpoint_SelectionChanged;

                    // Source stays null for any colour other than RED or BLUE, because no bitmap
                    // is made for it.
                    DeviceImage.Source = null;
                    switch (tempType.BodyColour.Value)
                    {
                        case Colours.RED:
                            BMP = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Device Icons\callpoint.png"));
                            break;

                        case Colours.BLUE:
                            BMP = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Device Icons\Hausalarm.png"));
                            break;
                    }
                    if (BMP != null)
                    {
                        // Freezing makes the bitmap read-only before it is given to the control.
                        BMP.Freeze();
                        DeviceImage.Source = BMP;
                    }
                    // The type text is refreshed from the device's Description after the SKU
                    // change.
                    DeviceTypeText.Text = tempType.Description;

                    // The product code combos are rebuilt from the new SKU number, which was also
                    // just placed in Product_Code_CP with its handler detached.
                    UpdateProductCodeCombos(PossibleSKUList, RESult.SKUNumber, TheEditDevice.DeviceType.Value);
                }
                else
                {
                    var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                }
            }
            else
            {
                // A device that is not a Callpoint gets the same warning as a failed lookup.
                var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
            }

            // Reached on every path past the NA check, so a failed lookup or a wrong device type
            // still marks the configuration changed.
            this.TheConfig.DirtyFlag = true;
        }

        private void Colour_Setting1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Colour handler for a Sounder. It mirrors the Callpoint handler but takes the image
            // from DeviceIcon instead of choosing a file by colour.
            var SelectedColour = (CaldaTia.Colours)((CaldaTia.BasicDescriptionLookup<Colours>.ValueClass)e.AddedItems[0]).Value;

            if (SelectedColour == CaldaTia.Colours.NA)
                return;

            var SelectedLanguage = CaldaTia.Languages.EN;
            var SelectedVoltage = CaldaTia.Voltages.NA;
            var SelectedMount = CaldaTia.Mounting.NA;
            var SelectedFlash = CaldaTia.VAD.NA;

            if (TheEditDevice is Sounder tempType)
            {
                // Only the colour is specified; the other attributes are NA.
                var RESult = Form1.TheSKUManager.GetValidSKU(tempType, SelectedVoltage, SelectedLanguage, SelectedMount, SelectedColour, SelectedFlash);
                if (RESult != null)
                {
                    tempType.SKU_Number = RESult.SKUNumber;
                    // BodyColour follows the matched SKU, as in the Callpoint handler.
                    tempType.BodyColour = RESult.Colour;

                    this.Product_Code_Sounder.SelectionChanged -= Product_Code_Sounder_SelectionChanged;
                    this.Product_Code_Sounder.SelectedItem = tempType.SKU_Number;
                    this.Product_Code_Sounder.SelectionChanged += Product_Code_Sounder_SelectionChanged;

                    DeviceImage.Source = null;
                    DeviceImage.Source = (BitmapSource)tempType.DeviceIcon;

                    UpdateProductCodeCombos(PossibleSKUList, RESult.SKUNumber, TheEditDevice.DeviceType.Value);
                }
                else
                {
                    var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                }
            }
        else
        {
                // Any device type other than Sounder gets the warning, and the dirty flag below is
                // still set.
                var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
            }

            this.TheConfig.DirtyFlag = true;
        }

        /// <summary>
        /// Colour handler for a SmartDoor. On a match only the SKU number is written back; no
        /// colour property is set and the device image is not refreshed here.
        /// </summary>
        private void Colour_Setting2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var SelectedColour = (CaldaTia.Colours)((CaldaTia.BasicDescriptionLookup<Colours>.ValueClass)e.AddedItems[0]).Value;

                if (SelectedColour == CaldaTia.Colours.NA)
                    return;

                var SelectedLanguage = CaldaTia.Languages.EN;
                var SelectedVoltage = CaldaTia.Voltages.NA;
                var SelectedMount = CaldaTia.Mounting.NA;
                var SelectedFlash = CaldaTia.VAD.NA;

                if (TheEditDevice is SmartDoor Door)
                {
                    // The search uses colour alone, with voltage, mounting and flash passed as NA.
                    var RESult = Form1.TheSKUManager.GetValidSKU(Door, SelectedVoltage, SelectedLanguage, SelectedMount, SelectedColour, SelectedFlash);

                    // Ensure you got a new SKU
                    if (RESult != null)
                    {
                        Door.SKU_Number = RESult.SKUNumber;

                        this.Product_Code_SmartDoor.SelectionChanged -= Product_Code_SmartDoor_SelectionChanged;
                        this.Product_Code_SmartDoor.SelectedItem = Door.SKU_Number;
                        this.Product_Code_SmartDoor.SelectionChanged += Product_Code_SmartDoor_SelectionChanged;

                        UpdateProductCodeCombos(PossibleSKUList, RESult.SKUNumber, Door.DeviceType.Value);
                    }
                    else
                    {
                        var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }
                    // Set after either branch, but only when the device is a SmartDoor.
                    this.TheConfig.DirtyFlag = true;
                }
            }
        }

        /// <summary>
        /// Runs when the user picks a product code directly. The SKU number is written first, and
        /// the image and voltage combo are then brought in line with it.
        /// </summary>
        private void Product_Code_RE_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no added item the value is null, and with an empty string nothing happens
            // either.
            string NewSKU = e.AddedItems.Count > 0 ? (string)e.AddedItems[0] : null;

            if (NewSKU != null && NewSKU != "")
            {
               TheEditDevice.SKU_Number = NewSKU;

                // Refresh the device image for the new SKU
                DeviceImage.Source = null;
                // Source is cleared and reassigned, then InvalidateVisual asks for a redraw, so
                // the image reflects the SKU just set.
                DeviceImage.Source = (BitmapSource)TheEditDevice.DeviceIcon;
                DeviceImage.InvalidateVisual();

                // The full SKU record is looked up by its number. If the number is unknown, the
                // voltage combo and product code combos keep their old contents.
                var OldSKU = Form1.TheSKUManager.GetValidSKUbySKU_Number(NewSKU);
                if (OldSKU != null)
                {
                    // The voltage handler is detached so that rebuilding ItemsSource and setting
                    // SelectedItem does not start a second SKU search. The selected item is the
                    // SKU voltage's ValueClass, which has to match an entry of the new list to
                    // show as selected.
                    this.Voltage_Setting.SelectionChanged -= Voltage_Setting_SelectionChanged;
                    this.Voltage_Setting.ItemsSource = CaldaTia.VoltageSetting.VoltageChoices(TheEditDevice);
                    this.Voltage_Setting.SelectedItem = OldSKU.Voltage.TheValueClass;
                    this.Voltage_Setting.SelectionChanged += Voltage_Setting_SelectionChanged;

                    UpdateProductCodeCombos(PossibleSKUList, OldSKU.SKUNumber, TheEditDevice.DeviceType.Value);
                }
            }
        }

        //==========================================================================
        // End Setting
        //==========================================================================

        private void BeaconLED1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Flash (VAD) handler for a SounderBeacon. The added item wraps a VAD value, and
                // NA is ignored.
                var TheSetting = (CaldaTia.BasicDescriptionLookup<CaldaTia.VAD>.ValueClass)e.AddedItems[0];

                var SelectedLanguage = CaldaTia.Languages.EN;
                var SelectedVoltage = CaldaTia.Voltages.NA;

                var SelectedFlash = (CaldaTia.VAD)TheSetting.Value;

                if (SelectedFlash == CaldaTia.VAD.NA)
                    return;

                if (TheEditDevice is SounderBeacon tempType)
                {
                    // Colour and mounting come from the current SKU, so only the flash changes in
                    // the search. As in the other SounderBeacon handlers, oldSKU is used without a
                    // null check.
                    var oldSKU = Form1.TheSKUManager.GetValidSKUbySKU_Number(tempType.SKU_Number);
                    var SelectedColour = oldSKU.Colour.Value;
                    var SelectedMounting = oldSKU.Mounting.Value;
                
                    var RESult = Form1.TheSKUManager.GetValidSKU(tempType, SelectedVoltage, SelectedLanguage, SelectedMounting, SelectedColour, SelectedFlash);

                    // Ensure you got a new SKU
                    if (RESult != null)
                    {
                        tempType.SKU_Number = RESult.SKUNumber;
                        // The matched flash is stored as VADColour along with the SKU number.
                        tempType.VADColour = RESult.Flash;

                        this.Product_Code_SB.SelectionChanged -= Product_Code_SB_SelectionChanged;
                        this.Product_Code_SB.SelectedItem = tempType.SKU_Number;
                        this.Product_Code_SB.SelectionChanged += Product_Code_SB_SelectionChanged;

                        DeviceImage.Source = null;
                        DeviceImage.Source = (BitmapSource)tempType.DeviceIcon;

                        UpdateProductCodeCombos(PossibleSKUList, tempType.SKU_Number, tempType.DeviceType.Value);
                    }
                    else
                    {
                        var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }

                    // Marked changed on both branches, but only for a SounderBeacon.
                    this.TheConfig.DirtyFlag = true;
                }
            }
        }

        /// <summary>
        /// Flash handler for a DualDetectorSounderBeacon. Unlike BeaconLED1, it does not return on
        /// NA, and it passes colour and mounting as NA instead of taking them from the current SKU.
        /// </summary>
        private void BeaconLED2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var TheSetting = (CaldaTia.BasicDescriptionLookup<CaldaTia.VAD>.ValueClass)e.AddedItems[0];

                var SelectedColour = CaldaTia.Colours.NA;
                var SelectedLanguage = CaldaTia.Languages.EN;
                var SelectedVoltage = CaldaTia.Voltages.NA;
                var SelectedMount = CaldaTia.Mounting.NA;
                var SelectedFlash = (CaldaTia.VAD)TheSetting.Value;

                if (TheEditDevice is DualDetectorSounderBeacon tempType)
                {
                    // The search uses flash alone.
                    var RESult = Form1.TheSKUManager.GetValidSKU(TheEditDevice, SelectedVoltage, SelectedLanguage, SelectedMount, SelectedColour, SelectedFlash);

                    // Ensure you got a new SKU
                    if (RESult != null)
                    {
                        tempType.SKU_Number = RESult.SKUNumber;
                        tempType.VADColour = RESult.Flash;

                        this.Product_Code_DDSB.SelectionChanged -= Product_Code_DDSB_SelectionChanged;
                        this.Product_Code_DDSB.SelectedItem = tempType.SKU_Number;
                        this.Product_Code_DDSB.SelectionChanged += Product_Code_DDSB_SelectionChanged;

                        // The combos are rebuilt before the image is refreshed; both read the SKU
                        // number just written.
                        UpdateProductCodeCombos(PossibleSKUList, TheEditDevice.SKU_Number, TheEditDevice.DeviceType.Value);

                        DeviceImage.Source = null;
                        DeviceImage.Source = (BitmapSource)tempType.DeviceIcon;

                        // Here the dirty flag is set only when a SKU matched, unlike the other
                        // handlers.
                        this.TheConfig.DirtyFlag = true;
                    }
                    else
                    {
                        var Dialog = new ModalDialog(Properties.Resources.WarningMessage_010, Properties.Resources.WarningMessage_000);
                    }
                }
            }
        }


        private void Product_Code_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }




        private void DeviceImage_SourceUpdated(object sender, DataTransferEventArgs e)
        {
        }


        //========================================
        // Rotation button handlers
        //========================================
        private void SounderBeaconMountingAngle_KeyUp(object sender, KeyEventArgs e)
        {
            // With three or more characters and a value over 359, the text is cut to its first two
            // characters. For example "360" becomes "36". Text that does not parse as a number is
            // left as it is.
            if (SounderBeaconMountingAngle.Text.Length >= 3)
            {
                if (Int32.TryParse(SounderBeaconMountingAngle.Text, out int currentRotation) && currentRotation > 359)
                {
                    SounderBeaconMountingAngle.Text = SounderBeaconMountingAngle.Text.Substring(0, 2);
                }
            }

            // Tab or Return commits the angle, but only for a wall beacon and only for a device
            // whose exact runtime type is SounderBeacon; subclasses are skipped by the type check.
            // For example "270" sets RotationAngle to 270, while an empty box changes nothing.
            if (e.Key == Key.Tab || e.Key == Key.Return)
            {
                if (TheEditDevice.IsaWallBeacon)
                {
                    if (Int32.TryParse(SounderBeaconMountingAngle.Text, out int currentRotation) && currentRotation <= 359)
                    {
                        if (TheEditDevice.GetType() == typeof(SounderBeacon))
                        {
                            ((SounderBeacon)TheEditDevice).RotationAngle = currentRotation;
                        }
                    }
                }
            }
        }

        private void SounderBeaconMountingAngle_KeyDown(object sender, KeyEventArgs e)
        {
            // Only top-row and keypad digit keys, Backspace and Delete get through. Every other key
            // is marked handled here; KeyUp still fires for Tab and Return because it is a
            // separate event.
            if (e.Key == Key.D0 || e.Key == Key.D1 ||
                e.Key == Key.D2 || e.Key == Key.D3 ||
                e.Key == Key.D4 || e.Key == Key.D5 ||
                e.Key == Key.D6 || e.Key == Key.D7 ||
                e.Key == Key.D8 || e.Key == Key.D9 ||
                e.Key == Key.NumPad0 || e.Key == Key.NumPad1 ||
                e.Key == Key.NumPad2 || e.Key == Key.NumPad3 ||
                e.Key == Key.NumPad4 || e.Key == Key.NumPad5 ||
                e.Key == Key.NumPad6 || e.Key == Key.NumPad7 ||
                e.Key == Key.NumPad8 || e.Key == Key.NumPad9
                )
            {
                // Once the box holds three characters that the digit would not replace, any
                // further digit is swallowed whatever the current value.
                if (SounderBeaconMountingAngle.Text.Length - SounderBeaconMountingAngle.SelectionLength >= 3)
                {
                    if (Int32.TryParse(SounderBeaconMountingAngle.Text, out int currentRotation) && currentRotation <= 359)
                        e.Handled = true;
                    else
                        e.Handled = true;
                }
                else
                    e.Handled = false;
            }
            else
                e.Handled = e.Key != Key.Back && e.Key != Key.Delete;
        }

        /// <summary>
        /// Leaving the box commits the angle under the same rules as Tab or Return in KeyUp. A
        /// value over 359 or text that does not parse leaves RotationAngle unchanged.
        /// </summary>
        private void SounderBeaconMountingAngle_LostFocus(object sender, RoutedEventArgs e)
        {
            if (TheEditDevice.IsaWallBeacon)
            {
                if (Int32.TryParse(SounderBeaconMountingAngle.Text, out int currentRotation) && currentRotation <= 359)
                    if (TheEditDevice.GetType() == typeof(SounderBeacon))
                    {
                        ((SounderBeacon)TheEditDevice).RotationAngle = currentRotation;
                    }
            }
        }



        /// <summary>
        /// Shared click handler for the remote indicator checkboxes, told apart by element name.
        /// The sender is cast to CheckBox, and a device that is not a RemoteIndicator is ignored.
        /// </summary>
        private void RIMFollow_Click(object sender, RoutedEventArgs e)
        {
            var element = (CheckBox)sender;


            if (TheEditDevice is RemoteIndicator RM)
            {
                switch (element.Name)
                {
                    case "cb_ZoneIndicator":
                        // IsChecked is nullable, so only true enables the setting; false and null
                        // both disable it. The zone selector and its label are enabled to match.
                        RM.IndicatorZonal = new EnableDisableSetting(element.IsChecked == true ? EnableDisableSettings.ENABLED : EnableDisableSettings.DISABLED);

                        this.FireZonesSelection.IsEnabled = element.IsChecked == true;
                        this.lbl_RIMZone.IsEnabled = element.IsChecked == true;

                        if (RM.IndicatorZonal.Value == EnableDisableSettings.DISABLED)
                        {
                            // Disabling zone indication clears every zone tick. The summary is
                            // then rebuilt from the count: 0 shows RIM_None, 1 shows the single
                            // ticked zone's name, and more than one shows RIM_Multi.
                            foreach (var o in RM.RIMZonesList)
                            { o.IsChecked = false; }

                            int count = RM.RIMZonesList.Count(x => x.IsChecked);

                            switch (count)
                            {
                                case 0:
                                    RimZonesText.Text = Properties.Resources.RIM_None;
                                    break;
                                case 1:
                                    var rZ = RM.RIMZonesList.FirstOrDefault(x => x.IsChecked);
                                    if (rZ != null)
                                        RimZonesText.Text = rZ.Name;
                                    break;
                                default:
                                    RimZonesText.Text = Properties.Resources.RIM_Multi;
                                    break;
                            }
                            // A new tooltip repeats the summary text each time. Enabling the
                            // checkbox leaves the zone list and summary as they were.
                            var TTZ = new ToolTip();
                            TTZ.Content = RimZonesText.Text;
                            RimZonesText.ToolTip = TTZ;
                        }

                        break;

                    case "cb_AddressIndicator":
                        // Same rules as the zone case, applied to address indication, the address
                        // selector and the address list.
                        RM.IndicatorAddress = new EnableDisableSetting(element.IsChecked == true ? EnableDisableSettings.ENABLED : EnableDisableSettings.DISABLED);
                        this.FireAddressSelection.IsEnabled = element.IsChecked == true;
                        this.lbl_RIMAddress.IsEnabled = element.IsChecked == true;

                        // Disabling clears every address tick and rebuilds the summary and tooltip
                        // using the same 0, 1 and many cases as for zones.
                        if (RM.IndicatorAddress.Value == EnableDisableSettings.DISABLED)
                        {
                            foreach (var o in RM.RIMAddressesList)
                            { o.IsChecked = false; }

                            int count = RM.RIMAddressesList.Count(x => x.IsChecked);

                            switch (count)
                            {
                                case 0:
                                    RimAddressesText.Text = Properties.Resources.RIM_None;
                                    break;
                                case 1:
                                    var rZ = RM.RIMAddressesList.FirstOrDefault(x => x.IsChecked);
                                    if (rZ != null)
                                        RimAddressesText.Text = rZ.Name;
                                    break;
                                default:
                                    RimAddressesText.Text = Properties.Resources.RIM_Multi;
                                    break;
                            }
                            var TTA = new ToolTip();
                            TTA.Content = RimAddressesText.Text;
                            RimAddressesText.ToolTip = TTA;
                        }
                        break;
                }
            }
        }

    }
}
