/*
 * Handles the events of the CIE device editing page. Checkbox, time and text handlers write the
 * edited value into _TheCIEDevice and set _TheConfiguration.DirtyFlag. Some settings also enable
 * or disable dependent controls, or show conflict warning icons. The navigation methods stop
 * sounds and, if the configuration is dirty, pass the device to OnUpdate. They then dispose the
 * device, restore the main menu and change page. Dispose(bool) detaches the handlers wired to the
 * page's controls and disposes the timers, player and tone selector before calling the base class.
 */
using QuadeTo.Properties;
using TELLERA_System.TELLERA_System_Structure;
using SELTETIA;
using Newtonsoft.Json;
using System;
using System.CodeDom;
using System.ComponentModel;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.Media;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace QuadeTo
{
    public partial class ViewEditCIE2 : TELLERAWorkArea
	{
        #region Event Handlers


        /// <summary>
        /// BeginInvoke queues UpdateAutoChannels onto the page's dispatcher, so the channel
        /// controls are touched only from the UI thread whichever thread raises the ident change.
        /// The call returns before the update runs.
        /// </summary>
        void TheCIEDevice_IdentChangedEvent(CaldaTia.TELLERABasicDevice device, uint oldident)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                UpdateAutoChannels();
            }));

        }

        private void TheZoneEditorControl_OnFireSelectedCellsChanged()
        {
        }


        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a pool thread unless a synchronizing object is
        /// set, so the clock refresh is queued on the dispatcher instead of run here.
        /// </summary>
        private void RTC_Update_Elapsed(object sender, ElapsedEventArgs e)
        {
            this.Dispatcher.BeginInvoke(new UpdateVisualsDelegate(RefreshTimeAndDate));

        }

        private void PanelIOZone1_SelectionChanged(Zone NewZone)
        {
            // A null selection is ignored, leaving the previous zone and the dirty flag as they
            // were.
            if (NewZone != null)
            {
                _TheCIEDevice.PanelIOZone1 = NewZone;
                _TheConfiguration.DirtyFlag = true;
            }
        }

        #endregion

        #region Toggles

            private void ButtonSilenceBeforeReset_Click(object sender, RoutedEventArgs e)
            {
                // IsChecked.Value assumes a two-state checkbox; an indeterminate (null) state
                // would throw here. The bool is converted to the device's enable/disable setting
                // by cast, the same pattern every toggle below uses.
                _TheCIEDevice.ButtonSilenceBeforeReset = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
                _TheConfiguration.DirtyFlag = true;
            }
            private void DelayGlobalSoundAndOutput_Click(object sender, System.Windows.RoutedEventArgs e)
            {
                // Two checkboxes, DelayGlobalSoundAndOutput and DelayGlobalSoundAndOutput1, mirror
                // this one setting. Whichever was clicked supplies the value, and both are then
                // set from the stored value.
                _TheCIEDevice.DelayGlobalSoundersAndOutputs = (CaldaTia.EnableDisableSetting)((System.Windows.Controls.CheckBox)sender).IsChecked.Value;
                // The handler is removed from both boxes while their IsChecked is synced and
                // re-added afterwards, so the sync cannot call back into this method.
                DelayGlobalSoundAndOutput.Click -= new System.Windows.RoutedEventHandler(DelayGlobalSoundAndOutput_Click);
                DelayGlobalSoundAndOutput1.Click -= new System.Windows.RoutedEventHandler(DelayGlobalSoundAndOutput_Click);
                DelayGlobalSoundAndOutput.IsChecked = _TheCIEDevice.DelayGlobalSoundersAndOutputs.Value == CaldaTia.EnableDisableSettings.Enabled;
                DelayGlobalSoundAndOutput1.IsChecked = _TheCIEDevice.DelayGlobalSoundersAndOutputs.Value == CaldaTia.EnableDisableSettings.Enabled;
                DelayGlobalSoundAndOutput.Click += new System.Windows.RoutedEventHandler(DelayGlobalSoundAndOutput_Click);
                DelayGlobalSoundAndOutput1.Click += new System.Windows.RoutedEventHandler(DelayGlobalSoundAndOutput_Click);

                // The delay time editors stay enabled if anything is delayed. For example, fire
                // relay delay and global delay both disabled but one delayed device gives a count
                // of 1, so the editors stay enabled. Only when all three conditions hold are they
                // disabled. DelayFireRelay_Click repeats this test, so the two must be changed
                // together.
                if ((_TheCIEDevice.DelayFireRelay.Value == CaldaTia.EnableDisableSettings.Disabled)
                    && (_TheCIEDevice.DelayGlobalSoundersAndOutputs.Value == CaldaTia.EnableDisableSettings.Disabled)
                    && (_TheConfiguration.GetAllDelayedDevices(true).Count == 0))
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
                _TheConfiguration.DirtyFlag = true;
            }
        /// <summary>
        /// Both FaultOutputDelayTime and FaultOutputDelayTime1 raise this handler, so either editor
        /// updates the one stored fault delay.
        /// </summary>
        private void FaultOutputDelayTime_OnChange(TimeSpan NewValue)
        {
            _TheCIEDevice.FaultDelayTime = NewValue;
            _TheConfiguration.DirtyFlag = true;
        }
        private void DelayFireRelay_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The same enable rule as DelayGlobalSoundAndOutput_Click follows, so toggling either
            // delay setting re-evaluates all three delay time editors. Unlike that handler, this
            // one does not resync a second checkbox's IsChecked.
            _TheCIEDevice.DelayFireRelay = (CaldaTia.EnableDisableSetting)((System.Windows.Controls.CheckBox)sender).IsChecked.Value;
            if ((_TheCIEDevice.DelayFireRelay.Value == CaldaTia.EnableDisableSettings.Disabled)
                && (_TheCIEDevice.DelayGlobalSoundersAndOutputs.Value == CaldaTia.EnableDisableSettings.Disabled)
                && (_TheConfiguration.GetAllDelayedDevices(true).Count == 0))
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
            _TheConfiguration.DirtyFlag = true;
        }

        private void DelayFaultRelay_Checked(object sender, RoutedEventArgs e)
        {
            // Despite its name this handler is attached to Click on DelayFaultRelay and
            // DelayFaultRelay1. Both fault delay time editors are enabled exactly when the stored
            // setting converts to true.
            _TheCIEDevice.DelayFaultRelay = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            FaultOutputDelayTime.Enabled = (bool)_TheCIEDevice.DelayFaultRelay;
            FaultOutputDelayTime1.Enabled = (bool)_TheCIEDevice.DelayFaultRelay;
            _TheConfiguration.DirtyFlag = true;
        }

        private void SilenceDelay_Click(object sender, RoutedEventArgs e)
        {
            // Both silence delay time editors follow the stored setting, which is read back after
            // the cast rather than taken from the checkbox directly.
            _TheCIEDevice.DelayGlobalSilence = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            DelayToSilenceTime.Enabled = (bool)_TheCIEDevice.DelayGlobalSilence;
            DelayToSilenceTime1.Enabled = (bool)_TheCIEDevice.DelayGlobalSilence;
            // The two warning icons appear only when silence delay is enabled and a non-zero
            // alarm-to-silence delay is already stored. For example, enabled with a 30 second
            // delay shows both icons with a red tooltip, while enabled with TimeSpan.Zero hides
            // them. Hidden keeps the icons' layout space.
            if (((_TheCIEDevice.DelayGlobalSilence.Value == CaldaTia.EnableDisableSettings.Enabled) && (_TheCIEDevice.AlarmToSilenceDelay!=TimeSpan.Zero)))
            {
                ((System.Windows.Controls.Image)EN54_Exclaim7).Visibility = Visibility.Visible;
                SELTETIA.Helpers.RedToolTip((System.Windows.Controls.Image)EN54_Exclaim7, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
                ((System.Windows.Controls.Image)EN54_Exclaim7_1).Visibility = Visibility.Visible;
                SELTETIA.Helpers.RedToolTip((System.Windows.Controls.Image)EN54_Exclaim7_1, QuadeTo.Properties.Resources.EN54_ConflictTextUnselect);
            }
            else
            {
                ((System.Windows.Controls.Image)EN54_Exclaim7).Visibility = System.Windows.Visibility.Hidden;
                ((System.Windows.Controls.Image)EN54_Exclaim7_1).Visibility = System.Windows.Visibility.Hidden;
            }
            _TheConfiguration.DirtyFlag = true;
        }


        private void FaultsLatching_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.FaultsLatching = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }

        private void ZonalOverride_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.ZoneDisplayOverride = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }

        private void EnergySaveMode_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.EnergySaveMode = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }
        private void MaintenanceReminder_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.MaintenanceReminder = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }
        private void MaintenanceDate_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // The newly chosen date is the first added item; a cleared picker carries none and
            // leaves the stored date as it is.
            if (e.AddedItems.Count == 0)
            {
                return;
            }
            // The chosen date is clamped to the range from today to one year and one day ahead.
            // Picking yesterday stores today, and picking two years ahead stores today plus one
            // year and one day. DateTime.Today is midnight, so the bounds carry no time of day.
            DateTime newValue = (System.DateTime)e.AddedItems[0];
            var maxDate = DateTime.Today;
            maxDate = maxDate.AddYears(1);
            maxDate = maxDate.AddDays(1);
            if (DateTime.Compare(newValue, DateTime.Today) < 0)
            {
                newValue = DateTime.Today;
            }
            if (DateTime.Compare(newValue, maxDate) > 0)
            {
                newValue = maxDate;
            }
            _TheCIEDevice.MaintenanceDate = newValue;
            // The clamped value is written back so the picker shows what was stored. If this
            // changes the selection the event fires again, but the clamped date passes both checks
            // unchanged, so the second pass stores the same value.
            MaintenanceDate.SelectedDate = _TheCIEDevice.MaintenanceDate;
            _TheConfiguration.DirtyFlag = true;
        }


        private void PanelBuzzer_Information_Faults_Click(object sender, RoutedEventArgs e)
        {
            // The information, fault and alarm buzzer handlers are each shared by several checkbox
            // copies on different tabs, as the detach list in Dispose shows.
            _TheCIEDevice.Buzzer_Information_Faults = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }

        private void PanelBuzzer_Information_Alerts_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.Buzzer_Information_Alerts = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }

        private void PanelBuzzer_Fault_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.Buzzer_Fault = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }

        private void PanelBuzzer_Alarm_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.Buzzer_Alarm = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }

        private void UpdateViaCommsModule_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.SystimeUpdateViaCommsModule = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }
        private void DeviceHealthyLED_Click(object sender, RoutedEventArgs e)
        {
            _TheCIEDevice.DeviceHealthyLED = (CaldaTia.EnableDisableSetting)((CheckBox)sender).IsChecked.Value;
            _TheConfiguration.DirtyFlag = true;
        }

        #endregion 

        #region Edit Boxes

        private void DevIdentEditor_OnUpdate(CaldaTia.StructuredText Ident)
        {
            // A new ident resets channel selection to Auto. SetIdent runs before SetAutoChannels
            // so the device holds the new ident when its auto channels are set.
            _TheCIEDevice.SetIdent(Ident);
            _TheCIEDevice.SetAutoChannels();
            _TheCIEDevice.ChannelSelectMethod = (CaldaTia.ChannelSelect)CaldaTia.ChannelSelection.Auto;
            // Checking rbChannels1 in code is followed by a direct call to
            // ChannelSelectMethodClick with null event args, so the rest of the page reflects Auto
            // selection. That handler must therefore accept a null e.
            rbChannels1.IsChecked = true;
            ChannelSelectMethodClick(rbChannels1, null);
            _TheConfiguration.DirtyFlag = true;
        }

        private void Serial_OnUpdate(string Serial)
        {
            _TheCIEDevice.SetSerial(Serial);
            _TheConfiguration.DirtyFlag = true;
        }

        #endregion


        #region Page Navigation
        /// <summary>
        /// ClearFocus makes any focused editor lose focus first, so edits committed on LostFocus
        /// reach the device before the dirty check. If focus is still held afterwards the method
        /// does nothing and the page stays.
        /// </summary>
        public void CIEHome_Button_Click()
        {
            System.Windows.Input.Keyboard.ClearFocus();
            if (System.Windows.Input.Keyboard.FocusedElement == null)
            {


                StopSounds();
                // When dirty, OnUpdate receives the device as both arguments before it is
                // disposed. The device is disposed on both branches, so nothing after this point
                // may use it.
                if (_TheConfiguration.DirtyFlag)
                {

                    OnUpdate?.Invoke(_TheCIEDevice, _TheCIEDevice);
                    _TheCIEDevice.Dispose();
                }
                else
                {
                    _TheCIEDevice.Dispose();
                }

                // Menu buttons 2, 3 and 5 are re-enabled and the edit menu hidden before leaving
                // the page. CIENext_Button_Click and the wizard branch of CIEPrior_Button_Click
                // repeat these calls.
                Form1.TheForm1.MainPageScreenMenu.EnableButton(2);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(3);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(5);
                Form1.TheForm1.ShowHideEditMenu(Visibility.Hidden);

                GoBack();
            }
        }

        /// <summary>
        /// Mirrors CIEHome_Button_Click step for step, differing only in calling GoForward instead
        /// of GoBack, so changes to one usually belong in both.
        /// </summary>
        public void CIENext_Button_Click()
        {
            Keyboard.ClearFocus();
            if (System.Windows.Input.Keyboard.FocusedElement == null)
            {


                StopSounds();
                if (_TheConfiguration.DirtyFlag)
                {
                    OnUpdate?.Invoke(_TheCIEDevice, _TheCIEDevice);
                    _TheCIEDevice.Dispose();
                }
                else
                {
                    _TheCIEDevice.Dispose();
                }

                Form1.TheForm1.MainPageScreenMenu.EnableButton(2);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(3);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(5);
                Form1.TheForm1.ShowHideEditMenu(Visibility.Hidden);

                GoForward();
            }
        }
        public void ViewEditCIE_OnPageBackwardsEvent()
        {
            // Raised by the wizard view opened in CIEPrior_Button_Click when it pages backwards;
            // it asks the configuration to show a new configuration view.
            TELLERANewConfigView NewView = new TELLERANewConfigView();
            _TheConfiguration.RequestView(NewView);
        }

        public void CIEPrior_Button_Click()
        {
            // In wizard mode the page asks for the wizard view directly. This branch does not
            // clear focus, stop sounds, raise OnUpdate or dispose the device. Outside wizard mode
            // the full home sequence runs instead.
            if (_TheConfiguration.IsWizardMode)
            {
                TELLERANewWizardConfigView NewView = new TELLERANewWizardConfigView();
                NewView.OnPageBackwardEvent += ViewEditCIE_OnPageBackwardsEvent;
                Form1.TheForm1.MainPageScreenMenu.EnableButton(2);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(3);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(5);
                _TheConfiguration.RequestView(NewView);
            }
            else
            {
                CIEHome_Button_Click();
            }
        }
        #endregion 




        /// <summary>
        /// Every handler attached to the page's controls, including handlers owned by _TheCIEDevice
        /// and its CommsSettings, is detached here. _TheCIEDevice must therefore still be non-null
        /// when this runs, even though the navigation methods have already disposed it.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            // Set all event handlers back to null
            Voltage_Setting.SelectionChanged -= Voltage_Setting_SelectionChanged;
            Fascia_Language.SelectionChanged -= Fascia_Language_SelectionChanged;
            Product_Code.SelectionChanged -= Product_Code_SelectionChanged;
            PanelFirmwareCB.SelectionChanged -= PanelFirmwareCB_SelectionChanged;
            LCD1WorkArea.OnChange -= FrontScreenTextOnChange;
            LCD2WorkArea.OnChange -= PanelNameOnChange;
            LCD3WorkArea.OnChange -= MaintenanceMessageOnChange;
            LCD5WorkArea.OnChange -= IOInput1OnChange;
            LCD6WorkArea.OnChange -= IOInput2OnChange;
            ZMLCD3WorkArea.OnChange -= MaintenanceMessageOnChange;
            Keypad.SelectionChanged -= _TheCIEDevice.Buzzer_Keypad.OnSelectionChanged;
            Keypad1.SelectionChanged -= _TheCIEDevice.Buzzer_Keypad.OnSelectionChanged;
            ZMKeypad.SelectionChanged -= _TheCIEDevice.Buzzer_Keypad.OnSelectionChanged;
            SiteSelector.SelectionChanged -= SiteSelector_SelectionChanged;
            FireFaultReporting.Checked -= ReportingType_Checked;
            EventReporting.Checked -= ReportingType_Checked;
            EditSIAFormat.Click -= EditSIAFormat_Click;
            AlarmStringBox.LostFocus -= AlarmStringBox_LostFocus;
            FaultStringBox.LostFocus -= FaultStringBox_LostFocus;

            // Each owned resource is checked for null before disposal because it may never have
            // been created for this page.
            if (soundPlayer != null)
            {
                soundPlayer.Dispose();
            }

            if (ToneTimer != null)
            {
                ToneTimer.Dispose();
            }

            if (RTC_Update != null)
            {
                RTC_Update.Dispose();
            }

            if (TheToneSelector != null)
            {
                TheToneSelector.Dispose();
            }
            SysTimeDateFormat.SelectionChanged -= _TheCIEDevice.SysTimeDateFormat.OnSelectionChanged;
            ZMSysTimeDateFormat.SelectionChanged -= _TheCIEDevice.SysTimeDateFormat.OnSelectionChanged;
            FunctionButton1.SelectionChanged -= FunctionButton1_SelectionChanged;
            FunctionButton2.SelectionChanged -= FunctionButton2_SelectionChanged;

            // Clear all center page "Go To" handlers.
       
            Form1.TheForm1.ClearAllGotos();
            // RTC_Update is tested again here because its Elapsed handler is detached in a
            // separate step after the timer's disposal above.
            if (RTC_Update != null)
            {
                RTC_Update.Elapsed -= RTC_Update_Elapsed;
            }
            OnUpdateClock -= RefreshTimeAndDate;

            TheZoneEditorControl.Dispose();

            // The tone selector's onSelect and onClose handlers are only detached when ToneTimer
            // also exists.
            if (ToneTimer != null)
            {
                ToneTimer.Tick -= Tone_Tick;
                if (TheToneSelector != null)
                {
                    TheToneSelector.onSelect -= Selector_onSelect;
                    TheToneSelector.onClose -= Selector_onClose;
                }
            }

            #region Users Gets

            // Radio Channels 
            TELLERA_UI_RadioChannelA1.OnChange -= ChannelChanged;
            // All ten radio channel controls, A1 to A5 and S1 to S5, share the single
            // ChannelChanged handler.
            TELLERA_UI_RadioChannelA2.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelA3.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelA4.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelA5.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelS1.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelS2.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelS3.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelS4.OnChange -= ChannelChanged;
            TELLERA_UI_RadioChannelS5.OnChange -= ChannelChanged;



            //DevIdent
            DevIdentEditor.OnChange -= DevIdentEditor_OnUpdate;
            DevIdentEditor.OnValidate -= TheConfiguration.Ident_OnValidate;

            //Delay Timers
            FireOutputDelayTime.OnChange -= FireOutputDelayTime_OnChange;
            // Each delay editor copy is detached separately. FireOutputDelayTime1 has its own
            // handler, while both silence and both fault editors share one.
            FireOutputDelayTime1.OnChange -= FireOutputDelayTime1_OnChange;
            FireOutput2ndDelayTime.OnChange -= FireOutput2ndDelayTime_OnChange;
            DelayToSilenceTime.OnChange -= DelayToSilenceTime_OnChange;
            DelayToSilenceTime1.OnChange -= DelayToSilenceTime_OnChange;
            FaultOutputDelayTime.OnChange -= FaultOutputDelayTime_OnChange;
            FaultOutputDelayTime1.OnChange -= FaultOutputDelayTime_OnChange;

            //Timzezone control
            TimeZoneControl.OnChange -= TELLERA_UI_TimeZone1_OnChange;

            //Play buttons
            FirePlayButton.OnSingleClick -= FirePlayButton_OnSingleClick;
            // Double clicks are routed to the single-click handler, so both subscriptions of each
            // play button are removed.
            FirePlayButton.OnDoubleClick -= FirePlayButton_OnSingleClick;
            AlertPlayButton.OnSingleClick -= AlertPlayButton_OnSingleClick;
            AlertPlayButton.OnDoubleClick -= AlertPlayButton_OnSingleClick;
            InfoPlayButton.OnSingleClick -= InfoPlayButton_OnSingleClick;
            InfoPlayButton.OnDoubleClick -= InfoPlayButton_OnSingleClick;

            //Zone Editor control
            TheZoneEditorControl.OnFireSelectedCellsChanged -= TheZoneEditorControl_OnFireSelectedCellsChanged;
            CIEEditTabControl.Items.CurrentChanging -= Items_CurrentChanging;

            #endregion


            // Checkbox copies with "1" and "ZM" names share the handlers of their primary
            // checkbox, so each copy needs its own detach.
            cb_DeviceHealthyLED.Click -= DeviceHealthyLED_Click;
            cb_ZMDeviceHealthyLED.Click -= DeviceHealthyLED_Click;
            UpdateViaCommsModule.Click -= UpdateViaCommsModule_Click;
            PanelBuzzer_Alarm.Click -= PanelBuzzer_Alarm_Click;
            PanelBuzzer_Fault.Click -= PanelBuzzer_Fault_Click;
            PanelBuzzer_Alarm1.Click -= PanelBuzzer_Alarm_Click;
            PanelBuzzer_Fault1.Click -= PanelBuzzer_Fault_Click;
            ZMPanelBuzzer_Alarm.Click -= PanelBuzzer_Alarm_Click;
            ZMPanelBuzzer_Fault.Click -= PanelBuzzer_Fault_Click;
            PanelBuzzer_Information_Alerts.Click -= PanelBuzzer_Information_Alerts_Click;
            PanelBuzzer_Information_Faults.Click -= PanelBuzzer_Information_Faults_Click;
            PanelBuzzer_Information_Alerts1.Click -= PanelBuzzer_Information_Alerts_Click;
            PanelBuzzer_Information_Faults1.Click -= PanelBuzzer_Information_Faults_Click;
            MaintenanceReminder.Click -= MaintenanceReminder_Click;
            ZMMaintenanceReminder.Click -= MaintenanceReminder_Click;
            EnergySaveMode.Click -= EnergySaveMode_Click;
            FaultsLatching.Click -= FaultsLatching_Click;
            ZonalOverride.Click -= ZonalOverride_Click;
            DelayFireRelay.Click -= DelayFireRelay_Click;
            DelayFaultRelay.Click -= DelayFaultRelay_Checked;
            SilenceDelay.Click -= SilenceDelay_Click;
            SilenceDelay1.Click -= SilenceDelay_Click;
            DelayFireRelay1.Click -= DelayFireRelay_Click;
            DelayFaultRelay1.Click -= DelayFaultRelay_Checked;
            DelayGlobalSoundAndOutput.Click -= DelayGlobalSoundAndOutput_Click;
            DelayGlobalSoundAndOutput1.Click -= DelayGlobalSoundAndOutput_Click;
            ButtonSilenceBeforeReset.Click -= ButtonSilenceBeforeReset_Click;


            FireRoutingOutputSelector.SelectionChanged -= ARC_Checked;
            // Several routing selectors carry two SelectionChanged handlers, one on the device's
            // CommsSettings and CommsSetting_SelectionChanged, and both are removed.
            FireRoutingInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFireRoutingInput_OnSelectionChanged;
            FireRoutingInputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
            FireRoutingInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFireRoutingInvert_OnSelectionChanged;
            FireRoutingInvertSelector.SelectionChanged -= CommsSetting_SelectionChanged;
            FireAckInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwAckRoutingInput_OnSelectionChanged;
            FireAckInputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
            FireAckInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwAckRoutingInvert_OnSelectionChanged;

            FaultRoutingOutputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFaultRoutingOutput.OnSelectionChanged;
            FaultRoutingOutputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
            FaultRoutingInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFaultRoutingInput_OnSelectionChanged;
            FaultRoutingInputSelector.SelectionChanged -= CommsSetting_SelectionChanged;
            FaultRoutingInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings.HwFaultRoutingInvert_OnSelectionChanged;
            FaultRoutingInvertSelector.SelectionChanged -= CommsSetting_SelectionChanged;

            // The base class is disposed only after all page handlers and resources above have
            // been released.
            base.Dispose(disposing);
        }

        private void AutoGenerateChannels_Click_1(object sender, EventArgs e)
        {
            // The ident text is read as a hexadecimal number. For example, "1A2B3" parses to
            // 107187, which seeds GenerateChannels.
            string SQL_Identity = _TheCIEDevice.GetIdent().ToString();
            if (SQL_Identity != null)
            {
                // Idents "00000" and "FFFFF" (case-insensitive) generate nothing; the page is left
                // unchanged and not marked dirty.
                if ((SQL_Identity != "00000") && (SQL_Identity.ToUpper() != "FFFFF"))
                {
                    try
                    {
                        SELTETIA.Helpers.ChannelCalc2.RfChannelsType TempChannels;
                        TempChannels = SELTETIA.Helpers.ChannelCalc2.GenerateChannels(uint.Parse(SQL_Identity, System.Globalization.NumberStyles.HexNumber));
                        // Only the five user channels A1 to A5 are filled from the generated set;
                        // the S channels are left as they were.
                        TELLERA_UI_RadioChannelA1.SetChannel(TempChannels.UserRandomChannel1);
                        TELLERA_UI_RadioChannelA2.SetChannel(TempChannels.UserRandomChannel2);
                        TELLERA_UI_RadioChannelA3.SetChannel(TempChannels.UserRandomChannel3);
                        TELLERA_UI_RadioChannelA4.SetChannel(TempChannels.UserRandomChannel4);
                        TELLERA_UI_RadioChannelA5.SetChannel(TempChannels.UserRandomChannel5);
                        _TheConfiguration.DirtyFlag = true;
                    }
                    catch(Exception ex) {
                        SELTETIA.Helpers.WriteErrorLog(ex,"");
                    }
                }
            }
        }

        private void TimeUpdateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // This handler only marks the configuration dirty; no device setting is written here.
            _TheConfiguration.DirtyFlag = true;
        }

    }
}
