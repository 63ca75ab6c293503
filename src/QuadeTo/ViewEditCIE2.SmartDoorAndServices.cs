/*
 * Event handlers that copy the user's smart door and communications choices into _TheCIEDevice.
 * The smart door checkboxes set the release-time-required and all-released flags, and the
 * all-released flag is also copied to every SmartDoor the configuration returns for
 * FireInfoType.Fire. After each checkbox click, the release time and day selectors stay enabled
 * while at least one flag is enabled. Each radio-button group parses the button's Tag into a
 * CommsSettings value for one communications field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Diagnostics.CodeAnalysis;
using CaldaTia;

namespace QuadeTo
{
    public partial class ViewEditCIE2 : TELLERAWorkArea
    {
        private void SmartDoor_Option_Click(object sender, RoutedEventArgs e)
        {
            // Only checkbox senders are handled, and the checkbox Name picks the setting; any
            // other name just refreshes the selector state below.
            if (sender.GetType() == typeof(CheckBox))
            {
                string ctrl = ((CheckBox)sender).Name;

                switch (ctrl)
                {
                    case "cb_ReleaseRequired":
                        // A ticked box maps to enum value 1; unticked or null IsChecked maps to 0.
                        _TheCIEDevice.SmartDoorReleaseTimeRequired = new EnableDisableSetting((EnableDisableSettings)(cb_ReleaseRequired.IsChecked == true ? 1 : 0));
                        break;
                    case "cb_AllRelease":
                        _TheCIEDevice.SmartDoorAllReleased = new EnableDisableSetting((EnableDisableSettings)(cb_AllRelease.IsChecked == true ? 1 : 0));
                        // The same setting object is assigned to every SmartDoor found, so each
                        // door mirrors the panel-wide choice.
                        foreach (TELLERABasicDevice device in _TheConfiguration.GetAllDevicesByDeviceType(typeof(CaldaTia.SmartDoor), FireInfoType.Fire, true))
                        {
                            ((CaldaTia.SmartDoor)device).IndividualDailyTimedRelease = _TheCIEDevice.SmartDoorAllReleased;
                        }
                        break;
                    default:
                        break;
                }
                // disable the selectors if no release is needed
                if ((_TheCIEDevice.SmartDoorReleaseTimeRequired.Value == EnableDisableSettings.Disabled) && (_TheCIEDevice.SmartDoorAllReleased.Value == EnableDisableSettings.Disabled))
                {
                    // The time and day selection are reset before disabling, so no schedule stays
                    // shown while no release is needed.
                    SmartDoorReleaseTime.SetTime("00:00");
                    DayOfWeekSelector.SetDaySelection(0); // none selected
                    SmartDoorReleaseTime.IsEnabled = false;
                    DayOfWeekSelector.IsEnabled = false;
                }
                else
                {
                    SmartDoorReleaseTime.IsEnabled = true;
                    DayOfWeekSelector.IsEnabled = true;
                }
            }
        }

        private void SmartDoorReleaseTime_OnChange(DateTime TimeValue)
        {
            _TheCIEDevice.ReleaseTime = TimeValue;
        }
        private void TELLERAWorkArea_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void Services_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton _rb = sender as RadioButton;
            if (_TheCIEDevice != null)
            {
                // Tag must hold a CommsSettings member name, since Enum.Parse throws on any other
                // string; the null check skips the write while no device is loaded.
                _TheCIEDevice.CommsSettings.Services = (CommsSetting)(CommsSettings)Enum.Parse(typeof(CommsSettings), (string)_rb.Tag);
            }
        }

        private void Statistics_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton _rb = sender as RadioButton;
            if (_TheCIEDevice != null)
            {
                _TheCIEDevice.CommsSettings.Statistics = (CommsSetting)(CommsSettings)Enum.Parse(typeof(CommsSettings), (string)_rb.Tag);
            }
        }

        private void RemoteConf_Checked(object sender, RoutedEventArgs e)
        {
            RadioButton _rb = sender as RadioButton;
            if (_TheCIEDevice != null)
            {
                _TheCIEDevice.CommsSettings.RemoteConfig = (CommsSetting)(CommsSettings)Enum.Parse(typeof(CommsSettings), (string)_rb.Tag);
            }
        }
    }
}
