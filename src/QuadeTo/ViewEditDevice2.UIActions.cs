/*
 * Handles the control events of the device edit screen. Each handler copies the chosen value from
 * a checkbox, combo box or group picker onto the matching input or output of TheEditDevice, then
 * sets TheConfig.DirtyFlag so the change counts as unsaved. Several handlers also rebuild
 * TheEditDevice.PointAllocations, a string of '1' and '0' characters that records which inputs,
 * sounder and beacon are in use, and enable or grey out related controls. The delay checkboxes
 * share one check that switches the panel-wide delay on TheCIEDevice to Enabled only when every
 * fire sounder, beacon and output has its own delay on. Type changes go through
 * DeviceTypeUpdateRequested, which may move the device to the nearest free address, and
 * Device_Home_Button_Click ends editing by reporting changes through OnUpdate, disposing
 * TheEditDevice and navigating back.
 */
using CaldaTia;
using TELLERA_System;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.ObjectModel;
using static CaldaTia.TELLERABasicDevice;
using System.Windows.Media;
using TELLERA_System.TELLERA_System_Structure;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{

    public partial class ViewEditDevice2 : TELLERAWorkArea
    {
        //UI actions and events
        private void Location0TextOnChange(string Location, bool next)
        {
            // Location slot 0 is written to the device, and the same text goes into both LCD
            // preview fields so they match the stored value.
            TheEditDevice.SetLocation(0, Location);
            LCDInputText.TextToShow = Location;
            LCDInput0Text.TextToShow = Location;
            TheConfig.DirtyFlag = true;
        }

        private void DualAuxiliary_OutputType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when clicked the Magnet Input Enable box
        private void MagnetInput_InputInUse_Click(object sender, RoutedEventArgs e)
        {
            {
                ((Input_Input)TheEditDevice.Inputs[1]).InputInUse = ((CheckBox)sender).IsChecked.Value == true ? (EnableDisableSetting)EnableDisableSettings.Enabled : (EnableDisableSetting)EnableDisableSettings.Disabled;
                // Rebuilds the four-character allocation string from both inputs, input 0 first,
                // then input 1, then a fixed "00". For example, information input enabled and
                // magnet input disabled gives "1000". It is built after the assignment above, so
                // it already reflects the click.
                TheEditDevice.PointAllocations = (((Input_Input)TheEditDevice.Inputs[0]).InputInUse.Value == EnableDisableSettings.Enabled ? "1" : "0") +
                    (((Input_Input)TheEditDevice.Inputs[1]).InputInUse.Value == EnableDisableSettings.Enabled ? "1" : "0") + "00";
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when clicked the Information Input Enable box
        private void InformationInput_InputInUse_Click(object sender, RoutedEventArgs e)
        {
            {
                ((Input_Input)TheEditDevice.Inputs[0]).InputInUse = ((CheckBox)sender).IsChecked.Value == true ? (EnableDisableSetting)EnableDisableSettings.Enabled : (EnableDisableSetting)EnableDisableSettings.Disabled;
                // The same rebuild as the magnet handler, so the string stays the same whichever
                // checkbox was clicked last; with both inputs enabled it becomes "1100".
                TheEditDevice.PointAllocations = (((Input_Input)TheEditDevice.Inputs[0]).InputInUse.Value == EnableDisableSettings.Enabled ? "1" : "0") +
                    (((Input_Input)TheEditDevice.Inputs[1]).InputInUse.Value == EnableDisableSettings.Enabled ? "1" : "0") + "00";
                TheConfig.DirtyFlag = true;

            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void OutputOff1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // AddedItems[0] is the newly selected lookup entry, and its Value is cast to the
                // stored enum for output 0. These selection handlers need at least one added item;
                // a change that only removes the selection would make this index fail.
                BasicDescriptionLookup<OutputOffType>.ValueClass NewChoice = (BasicDescriptionLookup<OutputOffType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[0] as Output_Output).OutputOff = (OutputOffType)NewChoice.Value;
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void OutputType1_Fire_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // Fire and information fault types are stored from the same number; the alert
                // setting takes Any Call Point and Any Detector, which it lacks, as Any Alert.
                BasicDescriptionLookup<FireFaultType>.ValueClass NewChoice = (BasicDescriptionLookup<FireFaultType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[0] as Output_Output).OutputFireFaultType = (FireFaultType)NewChoice.Value;
                (TheEditDevice.Outputs[0] as Output_Output).OutputAlertFaultType = (AlertFaultType)(AlertFaultType)NewChoice.Value;
                // Both fault-type fields of output 0 now hold the same underlying number.
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void OutputType1_Info_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // Mirror of the fire handler for output 0: the alert choice's number is also
                // written as the fire fault type, so both fields keep one value whichever list the
                // user changed.
                BasicDescriptionLookup<AlertFaultType>.ValueClass NewChoice = (BasicDescriptionLookup<AlertFaultType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[0] as Output_Output).OutputFireFaultType = (FireFaultType)(FireFaultType)NewChoice.Value;
                (TheEditDevice.Outputs[0] as Output_Output).OutputAlertFaultType = (AlertFaultType)NewChoice.Value;
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void OutputOff2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // Output 1 counterpart of OutputOff1: only the off setting of the second output
                // changes.
                BasicDescriptionLookup<OutputOffType>.ValueClass NewChoice = (BasicDescriptionLookup<OutputOffType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[1] as Output_Output).OutputOff = (OutputOffType)NewChoice.Value;
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void OutputType2_Fire_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // Output 1 counterpart of OutputType1_Fire: one number is stored into both the
                // fire and alert fault-type fields.
                BasicDescriptionLookup<FireFaultType>.ValueClass NewChoice = (BasicDescriptionLookup<FireFaultType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[1] as Output_Output).OutputFireFaultType = (FireFaultType)NewChoice.Value;
                (TheEditDevice.Outputs[1] as Output_Output).OutputAlertFaultType = (AlertFaultType)NewChoice.Value;
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void OutputType2_Info_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // Output 1 counterpart of OutputType1_Info, again writing the chosen number into
                // both fault-type fields.
                BasicDescriptionLookup<AlertFaultType>.ValueClass NewChoice = (BasicDescriptionLookup<AlertFaultType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[1] as Output_Output).OutputFireFaultType = (FireFaultType)(FireFaultType)NewChoice.Value;
                (TheEditDevice.Outputs[1] as Output_Output).OutputAlertFaultType = (AlertFaultType)NewChoice.Value;
                TheConfig.DirtyFlag = true;
            }
        }

        private void UpdateTypeChanges()
        {
        }

        /// <summary>
        /// Assigns the picked group to the output in slot 1. The as-cast gives null if that slot is
        /// not an Output_Output, and the assignment would then throw.
        /// </summary>
        private void OutputOutput1_OnChange(Group NewGroup)
        {
            (TheEditDevice.Outputs[1] as Output_Output).InGroupID = NewGroup;
            TheConfig.DirtyFlag = true;
        }
        /// <summary>
        /// Same as above for the output in slot 0.
        /// </summary>
        private void OutputOutput0_OnChange(Group NewGroup)
        {
            (TheEditDevice.Outputs[0] as Output_Output).InGroupID = NewGroup;
            TheConfig.DirtyFlag = true;
        }
        /// <summary>
        /// The beacon is found through BeaconOutputIndex rather than a fixed slot, so the same
        /// handler works wherever the beacon sits in Outputs.
        /// </summary>
        private void SounderBeaconGroup1_OnChange(Group NewGroup)
        {
            (TheEditDevice.Outputs[BeaconOutputIndex] as Output_Beacon).InGroupID = NewGroup;
            TheConfig.DirtyFlag = true;
        }
        /// <summary>
        /// The sounder is found through SounderOutputIndex, the same index the tone, volume and
        /// delay handlers use.
        /// </summary>
        private void SounderGroup1_OnChange(Group NewGroup)
        {
            (TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).InGroupID = NewGroup;
            TheConfig.DirtyFlag = true;
        }
        /// <summary>
        /// Decides whether a fire/info type change may go ahead and returns false to reject it. If
        /// the type is unchanged it returns true at once. Otherwise it needs at least one free
        /// address of the new type. It keeps the current address if that address is free, or if it
        /// is the device's original address under its original type. In any other case it asks the
        /// user whether to move to the nearest free address.
        /// </summary>
        private bool DeviceTypeUpdateRequested(FireInfoType OldSetting, FireInfoType NewSetting)
        {
            bool ret = true;
            if (OldSetting != NewSetting)
            {
                List<int> AvailableAddresses;
                int NewAddress = 0;

                //Check to see if there are any addresses of the new type available
                AvailableAddresses = TheConfig.GetAvailableDeviceAddressList(NewSetting);
                // No free address of the new type: the method warns and refuses the change without
                // touching the address.
                if (AvailableAddresses.Count == 0)
                {
                    new ModalDialog(Properties.Resources.WarningMessage_003, Properties.Resources.WarningMessage_000);
                    return false;
                }
                // The address currently held by the edit device is the starting point for the
                // checks below.
                NewAddress = TheEditDevice.GetAddress();

                // The second test accepts a return to the original type and original address even
                // when that address is absent from the available list.
                if (AvailableAddresses.IndexOf(NewAddress) >= 0 || (NewSetting == TheDevice.FireInfoType.Value && NewAddress == TheDevice.GetAddress()))
                {
                    TheEditDevice.SetAddress(NewAddress);
                }
                else
                {
                    MessageBoxResult answer = MessageBox.Show(Properties.Resources.WarningMessage_003, Properties.Resources.WarningMessage_000, MessageBoxButton.YesNo);
                    switch (answer)
                    {
                        case MessageBoxResult.Yes:
                            {
                                // Find the closest address by numerical order
                                int minimum = int.MaxValue;
                                int minimumindex = 0;
                                // Linear scan for the smallest absolute distance. Ties keep the
                                // earlier entry because of the strict less-than. For example,
                                // address 7 with free addresses [3, 5, 9] gives distances 4, 2 and
                                // 2, so 5 is chosen.
                                for (int j = 0; j < AvailableAddresses.Count; j++)
                                {
                                    int difference = Math.Abs(AvailableAddresses[j] - NewAddress);
                                    if (difference < minimum)
                                    {
                                        minimum = difference;
                                        minimumindex = j;
                                    }
                                }
                                TheEditDevice.SetAddress(AvailableAddresses[minimumindex]);
                                break;
                            }
                        // Declining keeps the old type: the caller gets false and the address is
                        // left as it was.
                        case MessageBoxResult.No:
                            ret = false;
                            break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Maps the device's fire/info setting onto the zone picker's ZoneType. Any other value
        /// leaves the picker's current type unchanged.
        /// </summary>
        private void SetZoneType(FireInfoTypeSetting TheSetting)
        {
            switch (TheSetting.Value)
            {
                case FireInfoType.Fire:
                    TELLERA_UI_Zone1.ZoneType = Zone.ZoneType.Fire;
                    break;
                case FireInfoType.Info:
                    TELLERA_UI_Zone1.ZoneType = Zone.ZoneType.Info;
                    break;
            }
        }
        
        /// <summary>
        /// Run after a type change: refreshes the address picker's choices, aligns the zone picker
        /// with TheEditDevice.FireInfoType, and marks the configuration changed.
        /// </summary>
        private void DeviceTypeUpdate()
        {
            TELLERA_UI_DeviceAddress1.UpdateChoices();
            SetZoneType(TheEditDevice.FireInfoType);
            TheConfig.DirtyFlag = true;
        }
        /// <summary>
        /// Shared handler that only records an unsaved change, without reading the new selection.
        /// </summary>
        private void SetDirty(object sender, SelectionChangedEventArgs e) 
        {
            TheConfig.DirtyFlag = true;
        }
        private void HeatSensitivity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The heat setting goes to the detector input at DetectorInputIndex through two casts:
            // the lookup value to HeatSettings, then to the HeatSetting wrapper.
            BasicDescriptionLookup<HeatSettings>.ValueClass NewChoice = (BasicDescriptionLookup<HeatSettings>.ValueClass)e.AddedItems[0];
            (TheEditDevice.Inputs[DetectorInputIndex] as Input_Detector).HeatSensSet = (HeatSetting)(HeatSettings)NewChoice.Value;
            TheConfig.DirtyFlag = true;
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void SmokeSensitivity_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            BasicDescriptionLookup<SmokeSettings>.ValueClass NewChoice = (BasicDescriptionLookup<SmokeSettings>.ValueClass)e.AddedItems[0];
            // The foreach casts every input to Input_Detector, so every input must be a detector.
            // The loop sets the first smoke-type input and stops. The line after the loop also
            // sets the input at DetectorInputIndex, so that input gets the value whatever its
            // sensor type.
            foreach (Input_Detector input in TheEditDevice.Inputs)
            {
                if (input.InputSensorType.Value == InputSensorTypes.Smoke)
                {
                    input.SmokeSenseSet = (SmokeSetting)(SmokeSettings)NewChoice.Value;
                    break;
                }
            }
            (TheEditDevice.Inputs[DetectorInputIndex] as Input_Detector).SmokeSenseSet = (SmokeSetting)(SmokeSettings)NewChoice.Value;
            TheConfig.DirtyFlag = true;
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void DetectorType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                BasicDescriptionLookup<DetectionTypes>.ValueClass NewChoice = (BasicDescriptionLookup<DetectionTypes>.ValueClass)e.AddedItems[0];
                // Applying the detection type is left to UpdateScreen_DetectionType; this handler
                // only passes the enum value and marks the change.
                UpdateScreen_DetectionType((DetectionTypes)NewChoice.Value);
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void SelfSoundTone1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                BasicDescriptionLookup<ToneSettings>.ValueClass NewChoice = (BasicDescriptionLookup<ToneSettings>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).StandAloneTone = (ToneSetting)NewChoice.Value;
                // A tone whose numeric value is 0 turns self-sound off on screen by clearing the
                // checkbox and disabling the tone list. Setting IsChecked from code raises
                // Checked/Unchecked but not Click, so SelfSoundMode_Click does not run here and
                // the sounder's SelfSoundMode field is not touched.
                if ((int)(TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).StandAloneTone.Value == 0)
                {
                    SelfSoundMode1.IsChecked = false;
                    SelfSoundTone1.IsEnabled = false;
                }
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void SelfSoundTone2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // Same as SelfSoundTone1 for the second set of controls; both write the same
                // sounder output.
                BasicDescriptionLookup<ToneSettings>.ValueClass NewChoice = (BasicDescriptionLookup<ToneSettings>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).StandAloneTone = (ToneSetting)NewChoice.Value;
                if ((int)(TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).StandAloneTone.Value == 0)
                {
                    SelfSoundMode2.IsChecked = false;
                    SelfSoundTone2.IsEnabled = false;
                }
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void SounderBeaconAudVis2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                BasicDescriptionLookup<AudibleVisualType>.ValueClass NewChoice = (BasicDescriptionLookup<AudibleVisualType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).AudVis = (AudibleVisualType)(AudibleVisualType)NewChoice.Value;

                // The first two allocation characters come from the detector-type list index: 0
                // gives "11", 1 gives "01" and 2 gives "10". The switch below appends two more for
                // the sounder and beacon, so index 1 with SounderOnly gives "01" + "10" = "0110".
                switch (DetectorType3.SelectedIndex)
                {
                    case 0:
                        TheEditDevice.PointAllocations = "11";
                        break;
                    case 1:
                        TheEditDevice.PointAllocations = "01";
                        break;
                    case 2:
                        TheEditDevice.PointAllocations = "10";
                        break;
                }
                // Enables or greys the sounder and beacon boxes before the suffix is appended. For
                // a single-output mode it also switches off the individual delay of the unused
                // output.
                SetSounderBeaconOptions(SounderOptions, BeaconOptions2, (AudibleVisualType)NewChoice.Value);
                switch ((AudibleVisualType)NewChoice.Value)
                {
                    case AudibleVisualType.SounderBeacon:
                        TheEditDevice.PointAllocations += "11";
                        break;
                    case AudibleVisualType.SounderOnly:
                        TheEditDevice.PointAllocations += "10";
                        break;
                    case AudibleVisualType.BeaconOnly:
                        TheEditDevice.PointAllocations += "01";
                        break;
                }
                TheConfig.DirtyFlag = true;
            }
        }
        /// <summary>
        /// Enables and colours the sounder and beacon group boxes for the chosen mode: active boxes
        /// are black, inactive ones disabled and dim grey. When one half is dropped, its individual
        /// delay is set to Disabled on TheEditDevice, and every checkbox showing that delay is
        /// refreshed from the stored value so the screen matches. Other AudVis values change
        /// nothing.
        /// </summary>
        private void SetSounderBeaconOptions(GroupBox SounderBox, GroupBox BeaconBox, AudibleVisualType AudVis)
        {
            switch (AudVis)
            {
                case AudibleVisualType.SounderBeacon:
                    SounderBox.IsEnabled = true;
                    BeaconBox.IsEnabled = true;
                    BeaconBox.BorderBrush = Brushes.Black;
                    BeaconBox.Foreground = Brushes.Black;
                    SounderBox.BorderBrush = Brushes.Black;
                    SounderBox.Foreground = Brushes.Black;
                    break;

                case AudibleVisualType.SounderOnly:
                    ((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay = (EnableDisableSetting)EnableDisableSettings.Disabled;
                    IndiviBeaconDelay1.IsChecked = ((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay.Value == EnableDisableSettings.Enabled;
                    IndiviBeaconDelay2.IsChecked = ((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay.Value == EnableDisableSettings.Enabled;
                    SounderBox.IsEnabled = true;
                    BeaconBox.IsEnabled = false;
                    BeaconBox.BorderBrush = Brushes.DimGray;
                    BeaconBox.Foreground = Brushes.DimGray;
                    SounderBox.BorderBrush = Brushes.Black;
                    SounderBox.Foreground = Brushes.Black;
                    break;

                case AudibleVisualType.BeaconOnly:
                    ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay = (EnableDisableSetting)EnableDisableSettings.Disabled;
                    IndiviSounderDelay.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value == EnableDisableSettings.Enabled;
                    IndiviSounderDelay1.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value == EnableDisableSettings.Enabled;
                    IndiviSounderDelay2.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value == EnableDisableSettings.Enabled;
                    IndiviSounderDelay3.IsChecked = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value == EnableDisableSettings.Enabled;
                    SounderBox.IsEnabled = false;
                    BeaconBox.IsEnabled = true;
                    BeaconBox.BorderBrush = Brushes.Black;
                    BeaconBox.Foreground = Brushes.Black;
                    SounderBox.BorderBrush = Brushes.DimGray;
                    SounderBox.Foreground = Brushes.DimGray;
                    break;
            }
        }
        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void SounderBeaconAudVis3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                BasicDescriptionLookup<AudibleVisualType>.ValueClass NewChoice = (BasicDescriptionLookup<AudibleVisualType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).AudVis = (AudibleVisualType)(AudibleVisualType)NewChoice.Value;
                // Unlike the AudVis2 handler, no detector index is read. The allocation is
                // replaced as a whole, with the sounder bit then the beacon bit, padded with "00".
                // For example, BeaconOnly gives "0100".
                SetSounderBeaconOptions(SounderOptions1, BeaconOptions1, (AudibleVisualType)NewChoice.Value);
                switch ((AudibleVisualType)NewChoice.Value)
                {
                    case AudibleVisualType.SounderBeacon:
                        TheEditDevice.PointAllocations = "1100";
                        break;
                    case AudibleVisualType.SounderOnly:
                        TheEditDevice.PointAllocations = "1000";
                        break;
                    case AudibleVisualType.BeaconOnly:
                        TheEditDevice.PointAllocations = "0100";
                        break;
                }
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when clicked the SelfSoundMode toggle button
        private void SelfSoundMode_Click(object sender, RoutedEventArgs e)
        {
            // Shared by both SelfSoundMode checkboxes; the sender's Name picks which tone list to
            // update.
            var TheCheckbox = (CheckBox)sender;
            var TheSounder = (Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex];
            TheSounder.SelfSoundMode = ((CheckBox)sender).IsChecked == true ? (EnableDisableSetting)EnableDisableSettings.Enabled : (EnableDisableSetting)EnableDisableSettings.Disabled;
            // Turning the mode off saves the current tone in PreviousSounderTone and stores tone
            // 0. The list then shows index 0 and is locked, which treats a list index as equal to
            // a tone's numeric value.
            if ((int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).SelfSoundMode.Value == 0)
            {
                ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).PreviousSounderTone = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone;
                ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone = (ToneSetting)0;
                switch (TheCheckbox.Name)
                {
                    case "SelfSoundMode1":
                        SelfSoundTone1.SelectedIndex = (int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value;
                        SelfSoundTone1.IsEnabled = false;
                        break;
                    case "SelfSoundMode2":
                        SelfSoundTone2.SelectedIndex = (int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value;
                        SelfSoundTone2.IsEnabled = false;
                        break;
                }
            }
            else
            {
                // Turning the mode on copies the saved tone's value back and selects the matching
                // lookup entry by value rather than by index, then re-enables the list. A checkbox
                // with any other Name changes only the stored mode.
                switch (TheCheckbox.Name)
                {
                    case "SelfSoundMode1":
                        ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).PreviousSounderTone.Value;
                        SelfSoundTone1.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value);
                        SelfSoundTone1.IsEnabled = true;
                        break;
                    case "SelfSoundMode2":
                        ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value = ((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).PreviousSounderTone.Value;
                        SelfSoundTone2.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).StandAloneTone.Value);
                        SelfSoundTone2.IsEnabled = true;
                        break;
                }
            }
            TheConfig.DirtyFlag = true;
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when scrolled the LocationOutput option
        private void SounderVolume_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            {
                // The volume goes through two casts: the lookup value to VolumeType, then to the
                // VolumeTypeSetting wrapper stored on the sounder.
                BasicDescriptionLookup<VolumeType>.ValueClass NewChoice = (BasicDescriptionLookup<VolumeType>.ValueClass)e.AddedItems[0];
                (TheEditDevice.Outputs[SounderOutputIndex] as Output_Sounder).Volume = (VolumeTypeSetting)(VolumeType)NewChoice.Value;
                TheConfig.DirtyFlag = true;
            }
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when clicked the IndiviSounderDelay toggle button
        private void IndiviSounderDelay_Click(object sender, RoutedEventArgs e)
        {
            // Checks the delay already stored on the sounder output, not the checkbox state. If
            // its numeric value is 0, the panel-wide delay is set to Disabled at once. Otherwise
            // it is set to Enabled only if AreAllDelaysEnabled finds every other delay on as well.
            if ((int)((Output_Sounder)TheEditDevice.Outputs[SounderOutputIndex]).IndividualSounderDelay.Value == 0)
            {
                TheCIEDevice.SetGlobalSounderOutputsDelays(EnableDisableSettings.Disabled);
            }
            else
            {
                AreAllDelaysEnabled();
            }
            TheConfig.DirtyFlag = true;
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when clicked the IndiviBeaconDelay toggle button
        private void IndiviBeaconDelay_Click(object sender, RoutedEventArgs e)
        {
            // The same rule for the beacon output's individual delay.
            if ((int)((Output_Beacon)TheEditDevice.Outputs[BeaconOutputIndex]).IndividualBeaconDelay.Value == 0)
            {
                TheCIEDevice.SetGlobalSounderOutputsDelays(EnableDisableSettings.Disabled);
            }
            else
            {
                AreAllDelaysEnabled();
            }
            TheConfig.DirtyFlag = true;
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when clicked the IndividualOutputDelay toggle button
        private void IndividualOutputDelay1_Click(object sender, RoutedEventArgs e)
        {
            // The same rule for the individual delay of the output in slot 0.
            if ((int)((Output_Output)TheEditDevice.Outputs[0]).IndividualOutputDelay.Value == 0)
            {
                TheCIEDevice.SetGlobalSounderOutputsDelays(EnableDisableSettings.Disabled);
            }
            else
            {
                AreAllDelaysEnabled();
            }
            TheConfig.DirtyFlag = true;
        }

        //Updates TheEditDevice and TheConfig.DirtyFlag when clicked the IndividualOutputDelay toggle button
        private void IndividualOutputDelay2_Click(object sender, RoutedEventArgs e)
        {
            // The same rule for the individual delay of the output in slot 1.
            if ((int)((Output_Output)TheEditDevice.Outputs[1]).IndividualOutputDelay.Value == 0)
            {
                TheCIEDevice.SetGlobalSounderOutputsDelays(EnableDisableSettings.Disabled);
            }
            else
            {
                AreAllDelaysEnabled();
            }
            TheConfig.DirtyFlag = true;
        }

        /// <summary>
        /// Scans every device returned by GetAllSounderAndOutputDevices for Fire, and each of its
        /// outputs. Any sounder, beacon or output delay whose numeric value is 0 clears AllEnabled,
        /// and other output types are ignored. The panel-wide delay is only ever set to Enabled
        /// here, never to Disabled; the callers handle that case. An empty collection leaves
        /// AllEnabled true, so it sets Enabled.
        /// </summary>
        private void AreAllDelaysEnabled()
        {
            Collection<TELLERABasicDevice> AllSounders = TheConfig.GetAllSounderAndOutputDevices(FireInfoType.Fire);
            bool AllEnabled = true;
            foreach (TELLERABasicDevice device in AllSounders)
            {
                foreach (Output output in device.Outputs)
                {
                    switch (output.Output_Type)
                    {
                        case Output.OutputType.Output_Sounder:
                            if ((int)(output as Output_Sounder).IndividualSounderDelay.Value == 0)
                            {
                                AllEnabled = false;
                            }
                            break;
                        case Output.OutputType.Output_Beacon:
                            if ((int)((output as Output_Beacon).IndividualBeaconDelay.Value) == 0)
                            {
                                AllEnabled = false;
                            }
                            break;
                        case Output.OutputType.Output_Output:
                            if ((int)(output as Output_Output).IndividualOutputDelay.Value == 0)
                            {
                                AllEnabled = false;
                            }
                            break;
                    }
                }
                // The scan stops after the first device with a zero delay, though that device's
                // remaining outputs have already been checked.
                if (AllEnabled == false)
                {
                    break;
                }
            }
            if (AllEnabled)
            {
                TheCIEDevice.SetGlobalSounderOutputsDelays(EnableDisableSettings.Enabled);
            }
        }

        /// <summary>
        /// Redraws the LCD preview area when it loses focus.
        /// </summary>
        private void LCD1WorkArea_LostFocus(object sender, RoutedEventArgs e)
        {
            LCD1WorkArea.InvalidateVisual();
        }

        //UI actions and events
        private void TELLERA_UI_DeviceAddress1_OnChange(int NewAddress)
        {
            // The new address from the picker is stored directly. The type-change check in
            // DeviceTypeUpdateRequested is not involved here.
            TheEditDevice.SetAddress(NewAddress);
            TheConfig.DirtyFlag = true;
        }
        private void LocationUpdated(string Location, bool next)
        {
            TheEditDevice.SetLocation(0, Location);
            TheConfig.DirtyFlag = true;
            // Unlike Location0TextOnChange, this path updates no preview fields but tells
            // listeners at once, passing the original and the edited device.
            OnUpdate?.Invoke(TheDevice, TheEditDevice);
        }
        private void ForceClose()
        {
        }
        private void Forward_Button_Click(object sender, MouseButtonEventArgs e)
        {
        }
        public void Device_Home_Button_Click()
        {
            // Clearing focus raises LostFocus on the active field, so its handling runs before the
            // device is reported. Everything below runs only if no element still holds keyboard
            // focus afterwards.
            Keyboard.ClearFocus();              // Deletes the focus from the component that currently has it
            if (Keyboard.FocusedElement == null)
            {
                // Listeners hear about the edit only if something set the dirty flag.
                if (TheConfig.DirtyFlag)
                {
                    OnUpdate?.Invoke(TheDevice, TheEditDevice);
                }
                if (TheEditDevice != null)
                {
                    // For a remote indicator, the configuration's RIM zone and address data are
                    // refreshed before the edit device is disposed.
                    if (TheEditDevice is RemoteIndicator)
                    {
                        TheConfig.UpdateRIMZones();
                        TheConfig.UpdateRIMAddresses();
                    }
                    TheEditDevice.Dispose();
                }
                // Teardown order: leave wizard mode, dispose this view, re-enable main menu
                // buttons 2, 3 and 5, hide the edit menu, then navigate back.
                TheConfig.IsWizardMode = false;
                Dispose(true);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(2);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(3);
                Form1.TheForm1.MainPageScreenMenu.EnableButton(5);
                Form1.TheForm1.ShowHideEditMenu(Visibility.Collapsed);
                GoBack();
            }
        }
    }
}
