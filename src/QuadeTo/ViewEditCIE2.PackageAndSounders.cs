/*
 * Event handlers for the CIE edit view. Each handler copies a control's new state into
 * _TheCIEDevice and sets DirtyFlag on _TheConfiguration, and many also show or hide warning icons
 * with red tooltips. Paired plain and ZM-prefixed controls write the same device properties.
 * Choosing a software package rebuilds the product code, voltage, language and comms combo boxes
 * from the SKU manager. While each combo is refilled, its own SelectionChanged handler is
 * detached. The sounder handlers share the soundPlayer, ToneTimer and LastButtonPressed fields for
 * a five-second tone preview. They also swap in a tone selector view, and they keep the operation,
 * coincidence and resound options consistent by calling each other's handlers directly.
 */
using System;
using System.Collections.Generic;
using CaldaTia;
using SELTETIA;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using QuadeTo.UIComponents;

using System.Media;

using QuadeTo.Properties;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ViewEditCIE2.xaml
    /// </summary>
    public partial class ViewEditCIE2 : TELLERAWorkArea
    {
        /// <summary>
        /// Applies a newly chosen software package to the device and configuration, then
        /// repopulates the dependent combos, and last reloads the whole view if the package
        /// actually changed.
        /// </summary>
        private void SoftwarePackage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            // AddedItems is empty when the selection is cleared rather than changed, and then
            // there is no package to apply.
            if (e.AddedItems.Count == 0) return;
            BasicDescriptionLookup<CaldaTia.SoftwarePackages>.ValueClass thepack = (BasicDescriptionLookup<CaldaTia.SoftwarePackages>.ValueClass)e.AddedItems[0];
            // The reload flag is raised only when the chosen value differs from the device's
            // current package, so reselecting the same package refreshes the combos without a full
            // reload.
            if ((int)this._TheCIEDevice.Software_Package.Value != thepack.Value)
            {
                this.needtoreload = true;
            }
            // The lookup's integer value is cast to SoftwarePackages first and then to the
            // device's Software_Package_State type.
            this._TheCIEDevice.Software_Package = (CaldaTia.Software_Package_State)((CaldaTia.SoftwarePackages)thepack.Value);
            _TheConfiguration.ConfigurePack((SoftwarePackages)thepack.Value);
            
            _TheConfiguration.DirtyFlag = true;

            // The candidate SKUs are then filtered. A SKU is kept only if its Phase does not
            // exceed ReleasePhase and its brand equals SystemBrand or is brand 0, which matches
            // any brand.
            List<SKU_NumberType> PossibleSKUs = Form1.TheSKUManager.GetValidSKUnumberByDevice(_TheCIEDevice);
            PossibleSKUList = new List<Object>();
            foreach (SKU_NumberType si in PossibleSKUs)
            {
                if (si.Phase <= ReleasePhase)
                    if(si.Brand.Value == SystemBrand.Value || (int)si.Brand.Value == 0)
                    PossibleSKUList.Add(si.SKUNumber);
            }
            if (PossibleSKUList.Count > 0)
            {
                // Detaching the handler keeps the programmatic ItemsSource and SelectedItem
                // changes below from running Product_Code_SelectionChanged. It is reattached once
                // the selection is settled.
                Product_Code.SelectionChanged -= Product_Code_SelectionChanged;
                Product_Code.ItemsSource = PossibleSKUList;
                // The device keeps its current SKU if that SKU survived the filter. Otherwise the
                // first filtered SKU is selected and written back to the device. For example, with
                // a filtered list of "A" and "B" and a device SKU of "C", "A" becomes the device
                // SKU.
                foreach (String si in PossibleSKUList)
                {
                    
                    if (si == _TheCIEDevice.SKU_Number) 
                    {
                        Product_Code.SelectedItem = si;
                        break;
                    }
                }
                if (Product_Code.SelectedItem == null)
                {
                    Product_Code.SelectedItem = PossibleSKUList[0];
                    _TheCIEDevice.SKU_Number = PossibleSKUList[0].ToString();
                }
                Product_Code.SelectionChanged += Product_Code_SelectionChanged;
                ToolTip new_tooltip = new ToolTip();
                // The tooltip is looked up by the device SKU as it stands after the step above. If
                // the filtered list was empty, this whole block is skipped, and the product combo
                // and device SKU stay unchanged.
                new_tooltip.Content = Form1.TheSKUManager.GetValidSKUbySKU_Number(_TheCIEDevice.SKU_Number).Description;
                Product_Code.ToolTip = new_tooltip;
                
            }
            
            // The voltage, language and comms options are built from the unfiltered PossibleSKUs,
            // not from the filtered product code list.
            PossibleVoltageList = new List<Object>();
            PossibleVoltageList.AddRange(
                BuildPossibleVoltageList(PossibleSKUs));
            Voltage_Setting.SelectionChanged -= Voltage_Setting_SelectionChanged;
            Voltage_Setting.ItemsSource = PossibleVoltageList;
            

            // The matching uses ==, which is reference equality on Object. An option is selected
            // only if it is the very object held by the device SKU's voltage. The break leaves
            // only the inner loop, so the outer loop still visits the remaining SKUs.
            foreach (SKU_NumberType si in PossibleSKUs)
                if (si.SKUNumber == _TheCIEDevice.SKU_Number)
                    foreach (Object so in PossibleVoltageList)
                        if ((Object)si.Voltage.TheValueClass == so)
                            {
                            Voltage_Setting.SelectedItem = so;
                                break;
                        }



            Voltage_Setting.SelectionChanged += Voltage_Setting_SelectionChanged;

            // Fascia Language
            PossibleLangList = new List<Object>();
            PossibleLangList.AddRange(
                BuildPossibleLanguageList(PossibleSKUs));
            // This follows the same detach, refill, select and reattach pattern as voltage, using
            // the SKU's Language value.
            Fascia_Language.SelectionChanged -= Fascia_Language_SelectionChanged;
            Fascia_Language.ItemsSource = PossibleLangList;

            foreach (SKU_NumberType si in PossibleSKUs)
                if (si.SKUNumber == _TheCIEDevice.SKU_Number)
                    foreach (Object so in PossibleLangList)
                        if ((Object)si.Language.TheValueClass == so)
                            {
                            Fascia_Language.SelectedItem = so;
                                break;
                        }



            Fascia_Language.SelectionChanged += Fascia_Language_SelectionChanged;

            PossibleCommsList = new List<Object>();
            PossibleCommsList.AddRange(
                BuildPossibleCommsList(PossibleSKUs));
            // The same pattern applies to the comms card, using the SKU's HasCommsCard value.
            Comms_Card.SelectionChanged -= Comms_Card_SelectionChanged;
            Comms_Card.ItemsSource = PossibleCommsList;

            foreach (SKU_NumberType si in PossibleSKUs)
                if (si.SKUNumber == _TheCIEDevice.SKU_Number)
                    foreach (Object so in PossibleCommsList)
                        if ((Object)si.HasCommsCard.TheValueClass == so)
                        {
                            Comms_Card.SelectedItem = so;
                            break;
                        }



            Comms_Card.SelectionChanged += Comms_Card_SelectionChanged;

            // The reload runs last, after every combo is filled and every handler is reattached.
            // The flag is cleared first, so the reload does not see it still set.
            if (this.needtoreload)
            {
                needtoreload = false;
                this._TheConfiguration.ViewAndEditCIE(this._TheCIEDevice);
            }
        }

        /// <summary>
        /// IsChecked.Value requires a two-state checkbox, because a null IsChecked would throw. The
        /// same Value, as a bool, drives the maintenance controls in both the plain and ZM layouts.
        /// </summary>
        private void MaintenanceReminder_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.MaintenanceReminder = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            if (((System.Windows.Controls.CheckBox)sender).IsChecked.Value)
            {
                // Hidden, unlike Collapsed, keeps the space of these controls in the layout, so
                // nothing shifts when they appear.
                MaintenanceMessageDateLabel.Visibility = Visibility.Visible;
                MaintenanceDate.Visibility = Visibility.Visible;
                MaintenanceMessageLabel.Visibility = Visibility.Visible;
                LCD3WorkArea.Visibility = Visibility.Visible;
                MaintenanceHint.Visibility = Visibility.Visible;
                
                ZMMaintenanceMessageDateLabel.Visibility = Visibility.Visible;
                ZMMaintenanceDate.Visibility = Visibility.Visible;
                ZMMaintenanceMessageLabel.Visibility = Visibility.Visible;
                ZMLCD3WorkArea.Visibility = Visibility.Visible;
                ZMMaintenanceHint.Visibility = Visibility.Visible;
            }
            else
            {
                MaintenanceMessageDateLabel.Visibility = Visibility.Hidden;
                MaintenanceDate.Visibility = Visibility.Hidden;
                MaintenanceMessageLabel.Visibility = Visibility.Hidden;
                LCD3WorkArea.Visibility = Visibility.Hidden;
                MaintenanceHint.Visibility = Visibility.Hidden;
                
                ZMMaintenanceMessageDateLabel.Visibility = Visibility.Hidden;
                ZMMaintenanceDate.Visibility = Visibility.Hidden;
                ZMMaintenanceMessageLabel.Visibility = Visibility.Hidden;
                ZMLCD3WorkArea.Visibility = Visibility.Hidden;
                ZMMaintenanceHint.Visibility = Visibility.Hidden;
            }
            this._TheConfiguration.DirtyFlag = true;
        }
        private void EnergySaveMode_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.EnergySaveMode = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            // The leaf icon follows the device setting just stored, not the checkbox directly. It
            // uses the green image when energy saving is enabled and the black one otherwise.
            if (this._TheCIEDevice.EnergySaveMode.Value == EnableDisableSettings.Enabled)
            {
                EnergyImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\GreenLeafNew.png"));
            }
            else
            {
                EnergyImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\BlackLeafNew.png"));
            }
            this._TheConfiguration.DirtyFlag = true;
        }
        private void FaultsLatching_Changed(object sender, RoutedEventArgs e)
        {
            // Only the device flag and the dirty mark change, and there is no visual feedback.
            this._TheCIEDevice.FaultsLatching = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            this._TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Unticking the alarm buzzer shows both plain-layout warning icons with the EN54 conflict
        /// tooltip, and ticking it hides them again.
        /// </summary>
        private void PanelBuzzer_Alarm_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.Buzzer_Alarm = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            if (((System.Windows.Controls.CheckBox)sender).IsChecked.Value == false)
            {
                EN54_Exclaim2.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim2, global::QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
                EN54_Exclaim2_1.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim2_1, global::QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
            }
            else
            {
                EN54_Exclaim2.Visibility = Visibility.Hidden;
                EN54_Exclaim2_1.Visibility = Visibility.Hidden;
            }
            this._TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// This handler writes the same Buzzer_Alarm property as the plain handler, but toggles
        /// only the single ZM warning icon.
        /// </summary>
        private void ZMPanelBuzzer_Alarm_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.Buzzer_Alarm = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            if (((System.Windows.Controls.CheckBox)sender).IsChecked.Value == false)
            {
                ZMEN54_Exclaim2.Visibility = Visibility.Visible;
                Helpers.RedToolTip(ZMEN54_Exclaim2, global::QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
            }
            else
            {
                ZMEN54_Exclaim2.Visibility = Visibility.Hidden;
            }
            this._TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// This mirrors the alarm buzzer handler for Buzzer_Fault, with its own pair of warning
        /// icons.
        /// </summary>
        private void PanelBuzzer_Fault_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.Buzzer_Fault = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            if (((System.Windows.Controls.CheckBox)sender).IsChecked.Value == false)
            {
                EN54_Exclaim3.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim3, global::QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
                EN54_Exclaim3_1.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim3_1, global::QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
            }
            else
            {
                EN54_Exclaim3.Visibility = Visibility.Hidden;
                EN54_Exclaim3_1.Visibility = Visibility.Hidden;
            }
            this._TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// This is the ZM counterpart of the fault buzzer handler and writes the same Buzzer_Fault
        /// property.
        /// </summary>
        private void ZMPanelBuzzer_Fault_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.Buzzer_Fault = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            if (((System.Windows.Controls.CheckBox)sender).IsChecked.Value == false)
            {
                ZMEN54_Exclaim3.Visibility = Visibility.Visible;
                Helpers.RedToolTip(ZMEN54_Exclaim3, global::QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
            }
            else
            {
                ZMEN54_Exclaim3.Visibility = Visibility.Hidden;
            }
            this._TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// The information buzzers carry no warning icons and only store the setting.
        /// </summary>
        private void PanelBuzzer_Information_Alerts_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.Buzzer_Information_Alerts = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            this._TheConfiguration.DirtyFlag = true;
        }
        private void PanelBuzzer_Information_Faults_Changed(object sender, RoutedEventArgs e)
        {
            this._TheCIEDevice.Buzzer_Information_Faults = (EnableDisableSetting)(((System.Windows.Controls.CheckBox)sender).IsChecked.Value);
            this._TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Runs before the tab collection's current item changes. Clearing keyboard focus lets the
        /// focused element give it up.
        /// </summary>
        private void Items_CurrentChanging(object sender, System.ComponentModel.CurrentChangingEventArgs e)
        {
           System.Windows.Input.Keyboard.ClearFocus();
            // If an element still holds focus afterwards, the move is cancelled and the tab
            // control is set back to the current item, so the user stays on the present tab.
            if (Keyboard.FocusedElement != null)
            {
                object tag = ((System.ComponentModel.ICollectionView)sender).CurrentItem;
                e.Cancel = true;
                this.CIEEditTabControl.SelectedItem = tag;
            }
        }

        /// <summary>
        /// Previews a sounder tone for five seconds.
        /// </summary>
        private void PlayTone(uint ToneNumber)
        {
            // Any earlier player and timer are stopped and discarded first, so only one tone and
            // one timer run at a time.
            if (soundPlayer != null)
            {
                soundPlayer.Stop();
                soundPlayer.Dispose();
                soundPlayer = null;
            }
            if (ToneTimer != null)
            {
                ToneTimer.Stop();
                ToneTimer.Dispose();
                ToneTimer = null;
            }
            // Tone_Tick runs when the 5000 ms interval elapses. It ends the sound and clears the
            // pressed button. A ToneNumber of 0 starts only this timer and plays nothing.
            ToneTimer = new System.Windows.Forms.Timer();
            ToneTimer.Tick += new EventHandler(Tone_Tick);
            ToneTimer.Interval = 5000;
            ToneTimer.Start();

            if (ToneNumber > 0)
            {
                // The file name is built from the tone number, so tone 3 gives
                // "sounds\Sounder-tone 3b.wav", relative to the working directory.
                soundPlayer = new System.Media.SoundPlayer("sounds\\Sounder-tone " + ToneNumber.ToString() + "b.wav");

                if (soundPlayer != null)
                {
                    soundPlayer.LoadTimeout = 5000;
                    // SoundPlayer.Play returns at once and plays on another thread, so the timer,
                    // not this method, decides when the preview ends.
                    soundPlayer.Play();
                }
            }
        }
        /// <summary>
        /// Stops and disposes the current player if there is one, and leaves the field itself set.
        /// </summary>
        public void StopSounds()
        {
            if (soundPlayer != null)
            {
                this.soundPlayer.Stop();
                this.soundPlayer.Dispose();
            }
        }
        /// <summary>
        /// Ends a preview. It is called by the timer and also directly, with null arguments, from
        /// Show_All_Button_Click.
        /// </summary>
        private void Tone_Tick(object sender, EventArgs e)
        {
            this.StopSounds();
            ToneTimer.Stop();
            if (this.LastButtonPressed != null)
            {
                this.LastButtonPressed.Selected = false;
                this.LastButtonPressed = null;
            }
            // ToneTimer is set to null so that PlayTone and Show_All_Button_Click can tell no
            // preview is running.
            ToneTimer.Dispose();
            ToneTimer = null;
        }
        private void Show_All_Button_Click(System.Object sender,
    System.Windows.RoutedEventArgs e)
        {
            // A preview that is still playing is ended before the view is replaced.
            if (ToneTimer != null)
                this.Tone_Tick(null, null);

            // The current view is saved so that Selector_onClose can return to it.
            CurrentView = _TheConfiguration.CurrentView;
            // A new tone selector is created on each click, and handlers are attached to that
            // instance only.
            TheToneSelector = new QuadeTo.UIComponents.TELLERA_UI_ToneSelector2();
            Form1.TheForm1.TheCurrentMenuShow = false;
            _TheConfiguration.RequestLastView(TheToneSelector);
            
            TheToneSelector.onSelect += new TELLERA_UI_ToneSelector2.SelectToneDelegate(Selector_onSelect);
            TheToneSelector.onClose += new TELLERA_UI_ToneSelector2.CloseEventDelegate(Selector_onClose);
        }
        void Selector_onSelect(uint ToneNumber)
        {
        }
        /// <summary>
        /// Restores the menu and the saved view, then refreshes the device information shown in
        /// this view.
        /// </summary>
        public void Selector_onClose()
        {
            Form1.TheForm1.TheCurrentMenuShow = true;
            _TheConfiguration.RequestLastView(CurrentView);
            PropagateDeviceInformation();
        }

        private void SounderDuration_Click(System.Object sender,
            System.Windows.RoutedEventArgs e)
        {
            // The value is chosen by the RadioButton's name. Plain and ZM buttons share one
            // handler and map to the same value. An unknown name changes nothing, but the
            // configuration is still marked dirty.
            string name_of_event = (sender as RadioButton).Name;
            switch (name_of_event)
            {
                case "rb_Duration30Mins":
                case "rb_ZMDuration30Mins":
                    this._TheCIEDevice.ResoundSounderDuration = (SounderDurationTypeSetting)SounderDurationType.Mins30;
                    break;
                case "rb_DurationContinuous":
                case "rb_ZMDurationContinuous":
                    this._TheCIEDevice.ResoundSounderDuration = (SounderDurationTypeSetting)SounderDurationType.Continuous;
                    break;
            };
            this._TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// Sets the sounder operation mode and enables only the options that apply to it. Global
        /// allows any-two coincidence and resound in another zone. Zonal allows neither. Two-stage
        /// allows the alert tone and resound in another zone, but not any-two coincidence.
        /// </summary>
        private void SounderOperation_Click(System.Object sender,
    System.Windows.RoutedEventArgs e)
        {
            string name_Of_Event = (sender as RadioButton).Name;
            switch (name_Of_Event)
            {
                case "rb_GlobalSounder":
                    this._TheCIEDevice.ResoundSounderOperation = (SounderOperationTypeSetting)SounderOperationType.Global;
                    TwoStageLabel.IsEnabled = false;
                    cb_AlertTone.IsEnabled = false;
                    AlertPlayButton.IsEnabled = false;
                    lbl_GlobalAnyTwo.IsEnabled = true;
                    rb_CoincidenceAnyTwo.IsEnabled = true;
                    cb_ResoundNewFireOther.IsEnabled = true;
                    lab_ResoundNewFireOther.IsEnabled = true;
                    break;
                case "rb_ZonalSounder":
                    this._TheCIEDevice.ResoundSounderOperation = (SounderOperationTypeSetting)SounderOperationType.Zonal;
                    TwoStageLabel.IsEnabled = false;
                    cb_AlertTone.IsEnabled = false;
                    AlertPlayButton.IsEnabled = false;
                    lbl_GlobalAnyTwo.IsEnabled = false;
                    rb_CoincidenceAnyTwo.IsEnabled = false;
                    // Any-two-devices coincidence is offered only with global operation. Leaving
                    // global moves the radio selection, and the configuration with it, to Off.
                    if (rb_CoincidenceAnyTwo.IsChecked == true)
                    {
                        // Setting IsChecked in code does not raise a RadioButton's Click event, so
                        // the handler is called directly to store the change on the device.
                        rb_CoincidenceOff.IsChecked = true;
                        Coincidence_Click(rb_CoincidenceOff, null);
                    }
                    // Resound in another zone is not available with zonal operation, so it is
                    // unticked, in the configuration too, and greyed out.
                    if (cb_ResoundNewFireOther.IsChecked == true)
                    {
                        // The handler is called directly for the same reason, because setting
                        // IsChecked in code does not raise Click.
                        cb_ResoundNewFireOther.IsChecked = false;
                        cb_ResoundNewFireOther_Click(cb_ResoundNewFireOther, null);
                    }
                    cb_ResoundNewFireOther.IsEnabled = false;
                    lab_ResoundNewFireOther.IsEnabled = false;
                    break;
                case "rb_TwoStageSounder":
                    this._TheCIEDevice.ResoundSounderOperation = (SounderOperationTypeSetting)SounderOperationType.TwoStage;
                    TwoStageLabel.IsEnabled = true;
                    cb_AlertTone.IsEnabled = true;
                    AlertPlayButton.IsEnabled = true;
                    lbl_GlobalAnyTwo.IsEnabled = false;
                    rb_CoincidenceAnyTwo.IsEnabled = false;
                    cb_ResoundNewFireOther.IsEnabled = true;
                    lab_ResoundNewFireOther.IsEnabled = true;
                    // Two-stage also excludes any-two coincidence, so a checked any-two option is
                    // moved to Off in the same way as for zonal.
                    if (rb_CoincidenceAnyTwo.IsChecked == true)
                    {
                        rb_CoincidenceOff.IsChecked = true;
                        Coincidence_Click(rb_CoincidenceOff, null);
                    }
                    break;
            };
            this._TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// Stores the chosen coincidence mode. The event args are not used, so callers may pass
        /// null.
        /// </summary>
        private void Coincidence_Click(System.Object sender,
    System.Windows.RoutedEventArgs e)
        {
            string name_Of_Event = (sender as RadioButton).Name;
            switch (name_Of_Event)
            {
                case "rb_CoincidenceOff":
                    this._TheCIEDevice.Coincidence = (CoincidenceTypeSetting)CoincidenceType.Off;
                    break;
                case "rb_CoincidenceAnyTwo":
                    this._TheCIEDevice.Coincidence = (CoincidenceTypeSetting)CoincidenceType.AnyTwoDevices;
                    break;
                case "rb_CoincidenceSameZone":
                    this._TheCIEDevice.Coincidence = (CoincidenceTypeSetting)CoincidenceType.AnyTwoInAZone;
                    break;
            };
            // For same-zone coincidence, the warning icon is shown if any fire zone other than ID
            // 0 holds exactly one fire detector. For example, zones holding 3 and 1 detectors show
            // the warning, and the scan stops at the first such zone.
            if (this._TheCIEDevice.Coincidence.Value == CoincidenceType.AnyTwoInAZone)
            {
                EN54_Exclaim16.Visibility = Visibility.Hidden;
                foreach (var TheZone in this._TheConfiguration.Zones.FireList)
                {
                    if ((TheZone.ID != 0) && (this._TheConfiguration.GetAllFireDetectorsZone(TheZone).Count == 1))
                    {
                        EN54_Exclaim16.Visibility = Visibility.Visible;
                        Helpers.RedToolTip(EN54_Exclaim16, global::QuadeTo.Properties.Resources.CoincidenceInZoneWarning);
                        break;
                    }
                }
            }
            else
                EN54_Exclaim16.Visibility = Visibility.Hidden;
            this._TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// A null IsChecked is stored as Disabled, but it matches neither branch of the icon check,
        /// so it leaves the warning icon unchanged.
        /// </summary>
        private void cb_CallpointOverride_Click(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            this._TheCIEDevice.ManualCallpointOverride = (EnableDisableSetting)((this.cb_CallpointOverride.IsChecked == true) ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
            if (this.cb_CallpointOverride.IsChecked == false)
            {
                EN54_Exclaim4.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim4, global::QuadeTo.Properties.Resources.EN54_ConflictTextSelected);
            }
            else
            {
                EN54_Exclaim4.Visibility = Visibility.Hidden;
            }
            this._TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// Here the warning is inverted: ticking shows the icon with the "unselect" conflict text,
        /// and unticking hides it.
        /// </summary>
        private void cb_ResoundNewFireSame_Click(System.Object sender,
    System.Windows.RoutedEventArgs e)
        {
            this._TheCIEDevice.ResoundInSameZone = (EnableDisableSetting)((this.cb_ResoundNewFireSame.IsChecked == true) ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
            if (this.cb_ResoundNewFireSame.IsChecked == true)
            {
                EN54_Exclaim14.Visibility = Visibility.Visible;
                Helpers.RedToolTip(EN54_Exclaim14, global::QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
            }
            else
            {
                EN54_Exclaim14.Visibility = Visibility.Hidden;
            }
            this._TheConfiguration.DirtyFlag = true;
        }
        /// <summary>
        /// Stores the option and hides its warning icon in every case. SounderOperation_Click also
        /// calls this handler with null event args.
        /// </summary>
        private void cb_ResoundNewFireOther_Click(System.Object sender,
    System.Windows.RoutedEventArgs e)
        {
            this._TheCIEDevice.ResoundInOtherZone = (EnableDisableSetting)((this.cb_ResoundNewFireOther.IsChecked == true) ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);

            EN54_Exclaim15.Visibility = Visibility.Hidden;
            this._TheConfiguration.DirtyFlag = true;
        }
    }
}
