/*
 * Partial code-behind for the CIE editing screen that handles the Communications, Panel Options
 * and related tabs. Each handler copies a control's new value into `_TheCIEDevice` or
 * `_TheConfiguration`, marks the configuration as changed, and adjusts visibility, heights and
 * EN54 warning markers to match. Changing the firmware level is the most far-reaching path. It
 * sets the device firmware, then queues a block that forces the software package, switches
 * firmware-dependent panels, and rebuilds the package selector before choosing which tabs to show.
 * The voltage, language and comms list builders are chained: the language and comms lists read the
 * current voltage selection, and the comms list also reads the language selection. The four tone
 * play buttons share `LastButtonPressed`, so only one of them is selected at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELTETIA;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using QuadeTo.UIComponents.WPF;
using QuadeTo.Properties;


namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ViewEditCIE.xaml
    /// </summary>
    public partial class ViewEditCIE2 : TELLERAWorkArea
    {
        // Communications Tab Events & Functions
        private void EditSIAFormat_Click(object sender, RoutedEventArgs e)
        {
            // The `as` cast makes the handler ignore any sender that is not a CheckBox.
            CheckBox Sender = sender as CheckBox;
            if (Sender != null)
            {
                // `IsChecked` is a nullable bool, so an indeterminate (null) state takes the
                // unchecked branch.
                if (Sender.IsChecked == true)
                {
                    // When checked, the alarm and fault strings become editable, row 8 and its
                    // EN54 marker are shown, and the group box grows from 315 to 348. The
                    // "EventReporting" branch of `ReportingType_Checked` applies the same two
                    // states, so any change here has to be repeated there.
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
                    // When unchecked, the boxes are disabled, read-only and not hit-testable, and
                    // their labels are dimmed to half opacity. Row 8 collapses to a zero star
                    // height.
                    AlarmStringBox.IsEnabled = false;
                    FaultStringBox.IsEnabled = false;
                    AlarmStringBox.IsReadOnly = true;
                    FaultStringBox.IsReadOnly = true;
                    AlarmStringBox.IsHitTestVisible = false;
                    FaultStringBox.IsHitTestVisible = false;
                    IntoAlarmLabel.Opacity = 0.5;
                    IntoFaultLabel.Opacity = 0.5;
                    EN54_Exclaim8_1.Visibility = Visibility.Hidden;
                    Row8.Height = new GridLength(0, GridUnitType.Star);
                    gbARCConfig.Height = 315;
                }
            }
        }

        private void FaultStringBox_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox Sender = sender as System.Windows.Controls.TextBox;
            if (Sender != null)
            {
                // The text is saved when focus leaves the box, not on each keystroke. The
                // configuration is marked dirty even when the text did not change.
                _TheCIEDevice.CommsSettings.ARCInFaultString = Sender.Text;
                TheConfiguration.IsDirty = true;
            }
        }

        private void AlarmStringBox_LostFocus(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TextBox Sender = sender as System.Windows.Controls.TextBox;
            if (Sender != null)
            {
                // Same focus-loss commit as the fault string, writing the alarm string instead.
                _TheCIEDevice.CommsSettings.ARCInAlarmString = Sender.Text;
                TheConfiguration.IsDirty = true;
            }

        }

        private void ReportingType_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton Sender = sender as RadioButton;
            if (Sender != null)
            {
                // The branch depends on the radio button's XAML `Name`, so renaming either button
                // in markup silently stops this handler from doing anything.
                string SenderName = Sender.Name;
                if (SenderName == "FireFaultReporting")
                {
                    // Fire/fault reporting shrinks the group to 155 and zeroes rows 5 to 8. It
                    // also clears the edit-format box. Setting `IsChecked` from code does not
                    // raise a `Click` event, so `EditSIAFormat_Click` does not run, and the
                    // disabled state is applied here directly.
                    _TheCIEDevice.CommsSettings.ReportingType = CaldaTia.ARCSettings.FireFaultReporting;
                    gbARCConfig.Height = 155;
                    Row5.Height = new GridLength(0);
                    Row6.Height = new GridLength(0);
                    Row7.Height = new GridLength(0);
                    Row8.Height = new GridLength(0);
                    EditSIAFormat.IsChecked = false;
                    AlarmStringBox.IsEnabled = false;
                    FaultStringBox.IsEnabled = false;
                    AlarmStringBox.IsReadOnly = true;
                    FaultStringBox.IsReadOnly = true;
                    AlarmStringBox.IsHitTestVisible = false;
                    FaultStringBox.IsHitTestVisible = false;
                    IntoAlarmLabel.Opacity = 0.5;
                    IntoFaultLabel.Opacity = 0.5;
                    EN54_Exclaim8_1.Visibility = Visibility.Hidden;
                }
                else if (SenderName == "EventReporting")
                {
                    // Event reporting restores rows 5 to 7 as star rows. Row 8 and the editable
                    // strings then follow the current state of the edit-format box.
                    _TheCIEDevice.CommsSettings.ReportingType = CaldaTia.ARCSettings.ExtendedReporting;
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
                }

            }
        }

        private void OtherSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is read. It is stored only when it is a boxed int, so any
            // other item type is ignored.
            if (e.AddedItems.Count > 0)
            {
                if (e.AddedItems[0] is int)
                {
                    int number = (int)e.AddedItems[0];
                    _TheCIEDevice.CommsSettings.ARCOtherNumber = number;
                }
            }
        }

        private void CommsSetting_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // The work is queued on the dispatcher instead of run inline, so it runs after this
            // selection-change event has finished. The refresh then sees the new selection before
            // the tab is redrawn.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                PropagateDeviceInformation();
                CommunicationsTab.InvalidateVisual();
            }
            ));
        }
        private void SetScreenTabs(CaldaTia.SoftwarePackages Package)
        {
            // A package value without a case here leaves every tab's visibility as it was.
            switch (Package)
            {
                // Pack3 shows the option tabs but hides Communications and Zone Monitor.
                case CaldaTia.SoftwarePackages.Pack3:
                    ZoneMonitorTab.Visibility = Visibility.Collapsed;
                    PanelOptionsTab.Visibility = Visibility.Visible;
                    SystemOptionsTab.Visibility = Visibility.Visible;
                    ZoneOptionsTab.Visibility = Visibility.Visible;
                    AccountSettingsTab.Visibility = Visibility.Visible;
                    CommunicationsTab.Visibility = Visibility.Collapsed;
                    break;
                case CaldaTia.SoftwarePackages.CIE:
                    ZoneMonitorTab.Visibility = Visibility.Collapsed;
                    PanelOptionsTab.Visibility = Visibility.Visible;
                    SystemOptionsTab.Visibility = Visibility.Visible;
                    ZoneOptionsTab.Visibility = Visibility.Visible;
                    AccountSettingsTab.Visibility = Visibility.Visible;
                    CommunicationsTab.Visibility = Visibility.Visible;
                    break;
                // IZM is the reverse of the other two cases: only the Zone Monitor tab is visible.
                case CaldaTia.SoftwarePackages.IZM:
                    ZoneMonitorTab.Visibility = Visibility.Visible;
                    PanelOptionsTab.Visibility = Visibility.Collapsed;
                    SystemOptionsTab.Visibility = Visibility.Collapsed;
                    ZoneOptionsTab.Visibility = Visibility.Collapsed;
                    AccountSettingsTab.Visibility = Visibility.Collapsed;
                    CommunicationsTab.Visibility = Visibility.Collapsed;
                    break;
            }

        }
        private List<object> BuildRevisedPackList()
        {
            List<object> choices = new List<object>();
            // Each choice is filtered by firmware level, then by whether the pack's dimensions can
            // hold the addresses already in use.
            foreach (CaldaTia.BasicDescriptionLookup<CaldaTia.SoftwarePackages>.ValueClass entry in CaldaTia.BasicDescriptionLookup<CaldaTia.SoftwarePackages>.Choices)
            {
                // These locals are filled by `GetPackDimensions` through `ref`. They start at 0 so
                // each entry is tested only with values that call writes.
                int f2 = 0;
                int f3 = 0;
                int v1 = 0;
                int v2 = 0;
                int v3 = 0;
                if (entry.Value == 0)
                {
                    //Never show IZM
                    continue;
                }
                // At firmware 6.0.0 or above (SmartCellCIE), only package values of 3 or more are
                // offered. Below that, only values 1 and 2 are offered, because value 0 was
                // already skipped.
                if (_TheCIEDevice.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
                {
                    if (entry.Value < 3)
                        continue;
                }
                else
                {
                    if (entry.Value > 2)
                        continue;
                }
                _TheConfiguration.GetPackDimensions(((CaldaTia.SoftwarePackages)entry.Value), ref f3, ref v2, ref f2, ref v1, ref v3);
                // A pack is kept only if `f3 + v2` reaches the highest used Fire address and `f2`
                // reaches the highest used Info address. For example, with `f3` = 16, `v2` = 16
                // and a highest Fire address of 40, 32 < 40, so the pack is dropped.
                if ((f3 + v2) >= _TheConfiguration.GetHighestUsedAddress(CaldaTia.FireInfoType.Fire, false) && f2 >= _TheConfiguration.GetHighestUsedAddress(CaldaTia.FireInfoType.Info, false))
                    choices.Add(entry);
            }
            // The list may be empty if no pack fits the current addresses.
            return choices;
        }
        private void PanelFirmwareCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.AddedItems.Count > 0)
                {
                    // A non-string item throws `InvalidCastException` here, and the catch below
                    // logs it. The firmware level is built from the string together with the
                    // current software package.
                    string firmwareLevel = (string)e.AddedItems[0];
                    _TheCIEDevice.SetFirmwareLevel(new CaldaTia.FirmwareLevelType(firmwareLevel, _TheCIEDevice.Software_Package.Value));
                    // The queued block runs after this handler returns. Exceptions thrown inside
                    // it are therefore not caught by the surrounding try.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Firmware 6.0.0 or above forces the CIE package and shows the dual fire
                        // timer, smart door options and door-release boxes, using the smaller
                        // group heights.
                        if (_TheCIEDevice.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
                        {
                            _TheCIEDevice.Software_Package.Value = CaldaTia.SoftwarePackages.CIE;
                            SingleFireTimerPanel.Visibility = Visibility.Hidden;
                            DualFireTimerPanel.Visibility = Visibility.Visible;
                            SmartDoorOptions.Visibility = Visibility.Visible;
                            SystemTimeGroup.Height = 170;
                            MaintenanceGroup.Height = 165;
                            ControlButtonGroup.Height = 116;
                            DoorReleaseCB1.Visibility = Visibility.Visible;
                            DoorReleaseCB2.Visibility = Visibility.Visible;
                            // From 6.1.0, the non-latching inputs and sounders-only boxes are also
                            // shown. Between 6.0.0 and 6.1.0, the sounders-only boxes collapse
                            // while the inputs are only hidden and keep their layout space.
                            if (_TheCIEDevice.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 1, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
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
                        }
                        else
                        {
                            // Below 6.0.0, the package is forced to Pack3 and the single fire
                            // timer layout with taller groups is used.
                            _TheCIEDevice.Software_Package.Value = CaldaTia.SoftwarePackages.Pack3;
                            DualFireTimerPanel.Visibility = Visibility.Hidden;
                            SingleFireTimerPanel.Visibility = Visibility.Visible;
                            SmartDoorOptions.Visibility = Visibility.Collapsed;
                            SystemTimeGroup.Height = 218;
                            MaintenanceGroup.Height = 240;
                            ControlButtonGroup.Height = 152;
                            DoorReleaseCB1.Visibility = Visibility.Hidden;
                            DoorReleaseCB2.Visibility = Visibility.Hidden;
                        }
                        // The selector is rebuilt after the package has been forced. That way
                        // `BuildRevisedPackList` applies the new firmware rule and the selection
                        // below can find the forced package.
                        SoftwarePackageSelector.ItemsSource = BuildRevisedPackList();
                        SoftwarePackageSelector.SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.SoftwarePackages>.GetChoice(_TheCIEDevice.Software_Package.Value);
                        // Tabs follow the configuration's selected pack type, not the device
                        // package set above.
                        SetScreenTabs(_TheConfiguration.SelectedPackType);
                    }));
                }
            }
            catch (Exception excpt)
            {
                Helpers.WriteErrorLog(excpt);
            }
        }



        private List<object> BuildPossibleVoltageList(List<CaldaTia.SKU_NumberType> ValidSKU)
        {
            List<object> list = new List<object>();
            // The outer loop runs over `Choices`, so the result keeps the lookup's order, not the
            // SKU order.
            foreach (CaldaTia.BasicDescriptionLookup<CaldaTia.Voltages>.ValueClass entry in CaldaTia.BasicDescriptionLookup<CaldaTia.Voltages>.Choices)
            {
                foreach (CaldaTia.SKU_NumberType sku in ValidSKU)
                {
                    if (sku.Voltage.TheValueClass == entry)
                    {
                        // A SKU brand value of 0 matches any system brand.
                        if (sku.Brand.Value == SystemBrand.Value || (int)sku.Brand.Value == 0)
                        {
                            // A voltage is offered only if at least one qualifying SKU is at or
                            // below `ReleasePhase` and has a comms-card setting other than NA. The
                            // `Contains` check keeps each voltage in the list once.
                            if (sku.Phase <= ReleasePhase)
                                if (sku.HasCommsCard.Value != CaldaTia.CommsCardSettings.NA)
                                    if (!list.Contains(entry))
                                        list.Add(entry);
                        }
                    }
                }
            }
            return list;
        }

        private List<object> BuildPossibleLanguageList(List<CaldaTia.SKU_NumberType> ValidSKU)
        {
            List<object> list = new List<object>();
            foreach (CaldaTia.BasicDescriptionLookup<CaldaTia.Languages>.ValueClass entry in CaldaTia.BasicDescriptionLookup<CaldaTia.Languages>.Choices)
            {
                foreach (CaldaTia.SKU_NumberType sku in ValidSKU)
                {
                    // Languages are limited to SKUs whose voltage matches the current voltage
                    // selection. The voltage list must therefore be set before this one is built,
                    // or a null selection matches no SKU.
                    if ((sku.Language.TheValueClass == entry) && (sku.Voltage.TheValueClass == Voltage_Setting.SelectedItem))
                    {
                        if (sku.Brand.Value == SystemBrand.Value || (int)sku.Brand.Value == 0)
                        {
                            // Unlike the voltage list, this step has no comms-card condition.
                            if (sku.Phase <= ReleasePhase)
                                if (!list.Contains(entry))
                                    list.Add(entry);
                        }
                    }
                }
            }
            return list;
        }

        private List<object> BuildPossibleCommsList(List<CaldaTia.SKU_NumberType> ValidSKU)
        {
            List<object> list = new List<object>();
            foreach (CaldaTia.BasicDescriptionLookup<CaldaTia.CommsCardSettings>.ValueClass CommsCardEntry in CaldaTia.BasicDescriptionLookup<CaldaTia.CommsCardSettings>.Choices)
            {
                List<CaldaTia.SKU_NumberType> qualifiedSKUs;
                // Language is part of the filter only when one is selected. With no language
                // chosen, any language counts, so the comms list can still be built right after
                // the voltage list.
                if (Fascia_Language.SelectedItem != null)
                {
                    qualifiedSKUs = ValidSKU.
                    Where(sku =>
                    (sku.HasCommsCard.TheValueClass == CommsCardEntry) &&
                    (sku.Language.TheValueClass == Fascia_Language.SelectedItem) &&
                    (sku.Voltage.TheValueClass == Voltage_Setting.SelectedItem)
                    && ((sku.Brand.Value == SystemBrand.Value) || (int)sku.Brand.Value == 0) && (sku.Phase <= ReleasePhase)).ToList<CaldaTia.SKU_NumberType>();
                }
                else
                {
                    qualifiedSKUs = ValidSKU.
                    Where(sku =>
                    ((sku.HasCommsCard.TheValueClass == CommsCardEntry) &&
                    (sku.Voltage.TheValueClass == Voltage_Setting.SelectedItem)
                    && ((sku.Brand.Value == SystemBrand.Value) || (int)sku.Brand.Value == 0) && (sku.Phase <= ReleasePhase))).ToList<CaldaTia.SKU_NumberType>();
                }

                // The loop adds the comms entry once if at least one SKU qualified. An empty
                // `qualifiedSKUs` adds nothing.
                foreach (CaldaTia.SKU_NumberType qualSKU in qualifiedSKUs)
                {
                    if (!list.Contains(CommsCardEntry))
                        list.Add(CommsCardEntry);
                }
            }
            return list;
        }

        private void InfoPlayButton_OnSingleClick(object sender, MouseButtonEventArgs e)
        {
            // Any playing tone is stopped first, whether this click starts a new tone or ends the
            // current one.
            StopSounds();
            // Clicking a different button, or clicking when none is recorded, plays that button's
            // tone and moves the selection to it. Clicking the same button again leaves silence
            // and clears the record, which makes the button act as a toggle.
            if ((LastButtonPressed == null) || (LastButtonPressed != InfoPlayButton))
            {
                // The combo box's `SelectedIndex` is cast directly to `ToneSetting`, so the combo
                // items must be in the same order as that type's values.
                CaldaTia.ToneSetting ToneSetting = (CaldaTia.ToneSetting)(this.cb_InformationTone.SelectedIndex);
                PlayTone((uint)ToneSetting.Value);
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = InfoPlayButton;
            }
            else
            {
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = null;
            }

        }
        private void AlertPlayButton_OnSingleClick(object sender, MouseButtonEventArgs e)
        {
            StopSounds();
            // Same toggle as the information button, using the alert tone's combo box.
            if ((LastButtonPressed == null) || (LastButtonPressed != AlertPlayButton))
            {
                CaldaTia.ToneSetting ToneSetting = (CaldaTia.ToneSetting)(this.cb_AlertTone.SelectedIndex);
                PlayTone((uint)ToneSetting.Value);
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = AlertPlayButton;
            }
            else
            {
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = null;
            }

        }
        private void FirePlayButton_OnSingleClick(object sender, MouseButtonEventArgs e)
        {
            StopSounds();
            // Same toggle again, using the fire tone's combo box.
            if ((LastButtonPressed == null) || (LastButtonPressed != FirePlayButton))
            {
                CaldaTia.ToneSetting ToneSetting = (CaldaTia.ToneSetting)(this.cb_FireTone.SelectedIndex);
                PlayTone((uint)ToneSetting.Value);
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = FirePlayButton;
            }
            else
            {
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = null;
            }

        }
        /// <summary>
        /// Same toggle as the other play buttons, wired to OnClick rather than OnSingleClick.
        /// </summary>
        private void DefaultPlayButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            StopSounds();
            if ((LastButtonPressed == null) || (LastButtonPressed != DefaultPlayButton))
            {
                // Reads the default tone's combo box by index in the same way as the other play
                // buttons.
                CaldaTia.ToneSetting ToneSetting = (CaldaTia.ToneSetting)(this.cb_DefaultTone.SelectedIndex);
                PlayTone((uint)ToneSetting.Value);
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = DefaultPlayButton;
            }
            else
            {
                if (LastButtonPressed != null)
                    LastButtonPressed.Selected = false;
                LastButtonPressed = null;
            }

        }

        private void ZMFaultRelayPD_OnChange(CaldaTia.ZMPulseDelayType Setting)
        {
            // The picker's value is converted to the setting type stored on the device.
            _TheCIEDevice.ZoneMonitorPulseDelayFault = (CaldaTia.ZMPulseDelayTypeSetting)Setting;
            TheConfiguration.IsDirty = true;
        }

        private void ZMFireRelayPD_OnChange(CaldaTia.ZMPulseDelayType Setting)
        {
            // Same conversion as the fault relay, stored as the fire pulse delay.
            _TheCIEDevice.ZoneMonitorPulseDelayFire = (CaldaTia.ZMPulseDelayTypeSetting)Setting;
            TheConfiguration.IsDirty = true;
        }

        private void ChannelInUse_MouseEnter(object sender, MouseEventArgs e)
        {
            try
            {
                // The direct cast throws if the sender is not a TextBox, and the catch logs that
                // case.
                TextBox Sender = (TextBox)sender;
                // This is a reference comparison with the shared `Brushes.Red` instance. A text
                // box coloured with a different red brush object does not get the tooltip.
                if (Sender.Foreground == Brushes.Red)
                {
                    Helpers.RedToolTip(Sender, QuadeTo.Resources.MoreTextStrings.WarningMessage_014);
                }
            }
            catch (Exception ex)
            {
                SELTETIA.Helpers.WriteErrorLog(ex);
            }
        }


        // Panel Options Events & Functions
        private void DelayToSilenceTime_OnChange(TimeSpan NewValue)
        {
            // `new TimeSpan(0)` is zero duration. Only a nonzero delay counts as a conflict.
            TimeSpan minvalue = new TimeSpan(0);
            // The delay is stored before the checks, so it is saved whether or not a warning is
            // shown.
            _TheCIEDevice.AlarmToSilenceDelay = NewValue;
            // Both EN54 markers show only when delayed global silence is enabled and the delay is
            // nonzero. Every other combination hides them.
            if (_TheCIEDevice.DelayGlobalSilence.Value == CaldaTia.EnableDisableSettings.Enabled)
            {
                if (NewValue != minvalue)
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
            }
            else
            {
                EN54_Exclaim7.Visibility = Visibility.Hidden;
                EN54_Exclaim7_1.Visibility = Visibility.Hidden;
            }
            _TheConfiguration.DirtyFlag = true;
        }

        private void FireOutputDelayTime_OnChange(TimeSpan NewValue)
        {
            // The value is clamped to the control's maximum. The handler is detached while the
            // clamped value is written back and reattached afterwards, so the write-back cannot
            // run this handler again.
            if (NewValue > FireOutputDelayTime.MaxTimeValue)
            {
                NewValue = FireOutputDelayTime.MaxTimeValue;
                FireOutputDelayTime.OnChange -= new DelayTimerControl2.TimeValueDelegate(FireOutputDelayTime_OnChange);
                FireOutputDelayTime.SetTimeValue(NewValue);
                FireOutputDelayTime.OnChange += new DelayTimerControl2.TimeValueDelegate(FireOutputDelayTime_OnChange);
            }
            _TheCIEDevice.FireDelayTime = NewValue;
            // This single-delay path always resets the second delay to zero.
            _TheCIEDevice.Fire2ndDelayTime = new TimeSpan(0);
            _TheConfiguration.DirtyFlag = true;
        }

        private void FireOutputDelayTime1_OnChange(TimeSpan NewValue)
        {
            // The first and second delays together may not exceed
            // `FireOutput2ndDelayTime.MaxTimeValue`. For example, with a 10-minute maximum and a
            // 4-minute second delay, a first delay of 8 minutes is cut to 6.
            if ((NewValue + _TheCIEDevice.Fire2ndDelayTime) > FireOutput2ndDelayTime.MaxTimeValue)
            {
                NewValue = FireOutput2ndDelayTime.MaxTimeValue - _TheCIEDevice.Fire2ndDelayTime;
                FireOutputDelayTime1.OnChange -= new DelayTimerControl2.TimeValueDelegate(FireOutputDelayTime1_OnChange);
                FireOutputDelayTime1.SetTimeValue(NewValue);
                FireOutputDelayTime1.OnChange += new DelayTimerControl2.TimeValueDelegate(FireOutputDelayTime1_OnChange);
            }
            _TheCIEDevice.FireDelayTime = NewValue;
            _TheConfiguration.DirtyFlag = true;
        }

        private void FireOutput2ndDelayTime_OnChange(TimeSpan NewValue)
        {
            // Mirror of the first-delay rule. The second delay is cut so that the sum with the
            // stored first delay stays within the same maximum.
            if ((NewValue + _TheCIEDevice.FireDelayTime) > FireOutput2ndDelayTime.MaxTimeValue)
            {
                NewValue = FireOutput2ndDelayTime.MaxTimeValue - _TheCIEDevice.FireDelayTime;
                FireOutput2ndDelayTime.OnChange -= new DelayTimerControl2.TimeValueDelegate(FireOutput2ndDelayTime_OnChange);
                FireOutput2ndDelayTime.SetTimeValue(NewValue);
                FireOutput2ndDelayTime.OnChange += new DelayTimerControl2.TimeValueDelegate(FireOutput2ndDelayTime_OnChange);
            }
            _TheCIEDevice.Fire2ndDelayTime = NewValue;
            _TheConfiguration.DirtyFlag = true;
        }
        private void DaylightSavingMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            // `TheSetting` is a field, not a local, because the warning dialog calls `md_OnClick`
            // later and that method reads it. It must be assigned before any path below runs.
            TheSetting = (CaldaTia.BasicDescriptionLookup<CaldaTia.DaylightSavingModeType>.ValueClass)(e.AddedItems[0]);
            // `TimeZoneIndex` is used as an index into the system's time-zone list. An index
            // outside that list throws.
            TimeZoneInfo tst1 = TimeZoneInfo.GetSystemTimeZones()[_TheConfiguration.TimeZoneIndex];

            // The mode is stored only through md_OnClick with Yes or OK. Choices that match the
            // zone's daylight-saving support, and Automatic, pass Yes directly. A mismatch shows
            // the warning first and leaves the outcome to the dialog's result.
            switch (TheSetting.Value)
            {
                case (int)CaldaTia.DaylightSavingModeType.Off:
               
                    if (tst1.SupportsDaylightSavingTime) new ModalDialog("The Daylight Savings setting is not the expected setting for the selected Time Zone.", ModalDialog.MessageBoxButtons.OK, "Warning!", md_OnClick, true);
                    else md_OnClick(null, ModalDialog.DialogResultValue.Yes);
                    break;

                case (int)CaldaTia.DaylightSavingModeType.On:
                
                    if (!tst1.SupportsDaylightSavingTime) new ModalDialog("The Daylight Savings setting is not the expected setting for the selected Time Zone.", ModalDialog.MessageBoxButtons.OK, "Warning!", md_OnClick, true);
                    else md_OnClick(null, ModalDialog.DialogResultValue.Yes);
                    break;
            

                // A mode without a case here stores nothing.
                case (int)CaldaTia.DaylightSavingModeType.Automatic:
                    md_OnClick(null, ModalDialog.DialogResultValue.Yes);
                    break;

            }
            
        }
        void md_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
        {
            // Yes comes from a direct call, OK from the warning's only button. Any other result
            // (the header's Close) leaves the panel's daylight-saving mode unchanged.
            if (Result == ModalDialog.DialogResultValue.Yes || Result == ModalDialog.DialogResultValue.OK)
            {
                // The stored lookup value is converted to the enum and then to the setting type
                // held by the device.
                _TheCIEDevice.PanelDaylightSavingMode = (CaldaTia.DaylightSavingModeTypeSetting)(CaldaTia.DaylightSavingModeType)TheSetting.Value;
                _TheConfiguration.DirtyFlag = true;
                
            }
        }
        private void IOInput2OnChange(string Location, bool next)
        {
            try
            {
                // Location slot 3 is set from `LCD6WorkArea.TextToShow`, not from the `Location`
                // argument. A `TELLERAError` is shown to the user in a dialog instead of being
                // rethrown.
                TheCIEDevice.SetLocation(3, LCD6WorkArea.TextToShow);
                _TheConfiguration.DirtyFlag = true;
            }
            catch (SELTETIA.TELLERAError ex)
            {
                ModalDialog md = new ModalDialog(ex.Message, ex.Title);
            }
        }

        private void IOInput1OnChange(string Location, bool next)
        {
            try
            {
                // Input 1 writes its `Location` text into location slot 2. Errors are reported the
                // same way.
                TheCIEDevice.SetLocation(2, Location);
                _TheConfiguration.DirtyFlag = true;
            }
            catch (SELTETIA.TELLERAError ex)
            {
                ModalDialog md = new ModalDialog(ex.Message, ex.Title);
            }
        }

        private void MaintenanceMessageOnChange(string Location, bool next)
        {
            try
            {
                // The existing message is notified of the new text first. It is then replaced with
                // a new 20-character structured text converted from the LCD string form.
                _TheCIEDevice.MaintenanceMessage.OnTextChanged(Location, next);
                _TheCIEDevice.MaintenanceMessage = new CaldaTia.StructuredText(CaldaTia.TELLERABasicDevice.ConvertLCDStringToString(Location), 20, null);
                _TheConfiguration.DirtyFlag = true;
            }
            catch (SELTETIA.TELLERAError ex)
            {
                ModalDialog md = new ModalDialog(ex.Message, ex.Title);
            }
        }
        private void FunctionButton2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            CaldaTia.BasicDescriptionLookup<CaldaTia.ButtonFixedFunctionsType>.ValueClass so = (CaldaTia.BasicDescriptionLookup<CaldaTia.ButtonFixedFunctionsType>.ValueClass)e.AddedItems[0];
            // Button 2 is stored at index 1 of `FunctionButtons`, so the index is one less than
            // the button number.
            _TheCIEDevice.FunctionButtons[1] = (CaldaTia.ButtonFixedFunctionsType)(so).Value;
            // TimerAcknowledge raises the EN54 warning on both the panel marker and the zone-monitor
            // marker.
            if (so.Value == (int)CaldaTia.ButtonFixedFunctionsType.TimerAcknowledge)
            {
                EN54_Exclaim6.Visibility = Visibility.Visible;
                ZMEN54_Exclaim6.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim6, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                Helpers.RedToolTip(ZMEN54_Exclaim6, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
            }
            else
            {
                EN54_Exclaim6.Visibility = Visibility.Hidden;
                ZMEN54_Exclaim6.Visibility = Visibility.Hidden;
            }
            _TheConfiguration.DirtyFlag = true;
        }

        private void FunctionButton1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count == 0) return;
            CaldaTia.BasicDescriptionLookup<CaldaTia.ButtonFixedFunctionsType>.ValueClass eo = (CaldaTia.BasicDescriptionLookup<CaldaTia.ButtonFixedFunctionsType>.ValueClass)e.AddedItems[0];
            // Button 1 is stored at index 0. Its EN54 markers follow the same TimerAcknowledge
            // rule as button 2.
            _TheCIEDevice.FunctionButtons[0] = (CaldaTia.ButtonFixedFunctionsType)(eo).Value;

            if (eo.Value == (int)CaldaTia.ButtonFixedFunctionsType.TimerAcknowledge)
            {
                EN54_Exclaim5.Visibility = Visibility.Visible;
                ZMEN54_Exclaim5.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim5, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                Helpers.RedToolTip(ZMEN54_Exclaim5, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
            }
            else
            {
                EN54_Exclaim5.Visibility = Visibility.Hidden;
                ZMEN54_Exclaim5.Visibility = Visibility.Hidden;
            }
            _TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Update panel's timezone.
        /// </summary>
        private void TELLERA_UI_TimeZone1_OnChange(string NewTimeZone, int index)
        {
            // Nothing is stored or shown if the zone name is unchanged. The index is saved
            // together with the name because the daylight-saving handler looks up the zone by that
            // index.
            if (NewTimeZone != _TheConfiguration.SystemTimeZone)
            {
                _TheConfiguration.SystemTimeZone = NewTimeZone;
                _TheConfiguration.TimeZoneIndex = index;
                _TheConfiguration.DirtyFlag = true;
                // The message box only tells the user how to push the new zone to the panel. It
                // does not update the panel itself.
                TELLERAMessageBox ms = new TELLERAMessageBox(_TheConfiguration , "To update the Panel Time Zone, select the \"Update Time/Date\" function in Maintenance & Test menu");
            }
        }
    }
}
