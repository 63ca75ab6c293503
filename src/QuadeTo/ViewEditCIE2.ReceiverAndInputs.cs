/*
 * Lets the user pick an alarm receiving centre (ARC) and configure two panel inputs, writing each
 * choice into _TheCIEDevice's CommsSettings, AccountSettings and panel input settings, and keeping
 * the visibility and enabled state of the related controls in step with them. Picking a site finds
 * the matching ARCType by name and records it as the internal or external receiver according to
 * the radio buttons. It then refreshes the account settings control, sets the reporting options
 * and default alarm and fault strings for that receiver, and finally calls
 * PropagateDeviceInformation. InputEnable syncs each input's controls from its PanelIOType and
 * PanelIOLatching values. Key handlers filter typing in the acknowledge-time, string and SIA
 * boxes, and the test buttons format the current ARC strings against the fire device at address 1
 * and show the result in a message box.
 */
using System;
using System.Linq;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuadeTo.Properties;
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using SELTETIA;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ViewEditCIE2.xaml
    /// </summary>
    public partial class ViewEditCIE2
    {
        /// <summary>
        /// Only the first added item is used, and only when it is a string.
        /// PropagateDeviceInformation still runs after any non-empty selection, even when no
        /// receiver matches the chosen name.
        /// </summary>
        private void SiteSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                string NewARC    = (e.AddedItems[0] as string);
                if (NewARC != null)
                {
                    // FirstOrDefault yields null when no receiver has this name, and then every
                    // settings and visibility change below is skipped. If two receivers share a
                    // name, the first one in AvailableARCs wins.
                    var SelectedARC = TheCIEDevice.CommsSettings.ARCs.AvailableARCs.Cast<ARCType>().Where(arc => arc.Name == NewARC).FirstOrDefault();

                    // A default-constructed ARCType whose Name is written into the unused internal
                    // or external slot, so that only one of the two slots holds the selected
                    // receiver.
                    var NoARC = new ARCType();

                    if (SelectedARC != null)
                    {      
                        this._TheCIEDevice.CommsSettings.ARCSelection = SelectedARC;
                        // IsChecked is a nullable bool, so the comparison with true treats null as
                        // unchecked. If neither radio button is checked, ARCConfig is left as it
                        // was and only ARCSelection changes.
                        if (ARCInternal.IsChecked == true)
                        {
                            this._TheCIEDevice.AccountSettings.ARCConfig[InternalExternalType.Int] = SelectedARC.Name;
                            this._TheCIEDevice.AccountSettings.ARCConfig[InternalExternalType.Ext] = NoARC.Name;
                        }
                        else if (ARCExternal.IsChecked == true)
                        {
                            this._TheCIEDevice.AccountSettings.ARCConfig[InternalExternalType.Ext] = SelectedARC.Name;
                            this._TheCIEDevice.AccountSettings.ARCConfig[InternalExternalType.Int] = NoARC.Name;
                        }

                        // The account settings control is rebuilt from the configuration so that
                        // it shows the ARCConfig just written. When the control is null, this step
                        // is skipped.
                        if (TheAccountSettingsControl != null)
                        {
                            TheAccountSettingsControl.SetupUIComponent(_TheConfiguration);
                        }

                        // Receiver choice only matters for Internal and ExternalSerial
                        // connections. Any other connection value takes the else branch, which
                        // hides the selectors and locks reporting to FireFaultReporting.
                        if (this._TheCIEDevice.CommsSettings.ARCConnection.Value == CommsSettings.Internal || this._TheCIEDevice.CommsSettings.ARCConnection.Value == CommsSettings.ExternalSerial)
                        {
                            // This first pass sets the Other selector's visibility from an
                            // equality test against an ARCType built as "Other", 999. The number
                            // range check below can then override it.
                            if (this._TheCIEDevice.CommsSettings.ARCSelection == new ARCType("Other", 999))
                            {
                                OtherSelector.Visibility        = Visibility.Visible;
                                OtherSelectorNotUsed.Visibility = Visibility.Hidden;
                            }
                            else
                            {
                                OtherSelector.Visibility        = Visibility.Hidden;
                                OtherSelectorNotUsed.Visibility = Visibility.Visible;
                            }

                            // Numbers 2 to 998 are treated as named receivers, so the Other
                            // selector is hidden. For example, Number 3 disables all three
                            // reporting controls, while Number 5 enables them and loads that
                            // receiver's default strings. A Number below 2 that is not the Other
                            // receiver matches neither branch, so the strings and reporting
                            // controls stay unchanged.
                            if ((this._TheCIEDevice.CommsSettings.ARCSelection.Number >= 2) && (this._TheCIEDevice.CommsSettings.ARCSelection.Number < 999))
                            {
                                OtherSelector.Visibility = Visibility.Hidden;
                                OtherSelectorNotUsed.Visibility = Visibility.Visible;

                                if (this._TheCIEDevice.CommsSettings.ARCSelection.Number == 3)      // Just Fire/Fault Reporting
                                {
                                    FireFaultReporting.IsEnabled        = false;
                                    EventReporting.IsEnabled            = false;
                                    EditSIAFormat.IsEnabled             = false;
                                    // In this branch the alarm and fault strings are not reloaded,
                                    // so switching to receiver 3 keeps whatever strings were
                                    // already set.
                                    this._TheCIEDevice.CommsSettings.ReportingType = ARCSettings.FireFaultReporting;
                                }
                                else
                                {
                                    FireFaultReporting.IsEnabled        = true;
                                    EventReporting.IsEnabled            = true;
                                    EditSIAFormat.IsEnabled             = true;

                                    // Selecting a receiver overwrites any hand-edited alarm and
                                    // fault strings with that receiver's defaults.
                                    this._TheCIEDevice.CommsSettings.ARCInAlarmString = SelectedARC.DefaultIntoFire;
                                    this._TheCIEDevice.CommsSettings.ARCInFaultString = SelectedARC.DefaultIntoFault;
                                }
                            }
                            else if (this._TheCIEDevice.CommsSettings.ARCSelection == new ARCType("Other", 999))
                            {
                                // The Other receiver gets editable reporting controls, but its
                                // reporting type is still reset to FireFaultReporting and its
                                // default strings are loaded.
                                OtherSelector.Visibility = Visibility.Visible;
                                OtherSelectorNotUsed.Visibility = Visibility.Hidden;

                                FireFaultReporting.IsEnabled = true;
                                EventReporting.IsEnabled = true;
                                EditSIAFormat.IsEnabled = true;
                                this._TheCIEDevice.CommsSettings.ReportingType = ARCSettings.FireFaultReporting;

                                this._TheCIEDevice.CommsSettings.ARCInAlarmString = SelectedARC.DefaultIntoFire;
                                this._TheCIEDevice.CommsSettings.ARCInFaultString = SelectedARC.DefaultIntoFault;
                            }
                        }
                        else
                        {
                            // SiteSelector, the control that raised this event, is hidden too, and
                            // the NotUsed placeholders are shown in place of both selectors.
                            SiteSelector.Visibility = Visibility.Hidden;
                            OtherSelector.Visibility = Visibility.Hidden;
                            SiteSelectorNotUsed.Visibility = Visibility.Visible;
                            OtherSelectorNotUsed.Visibility = Visibility.Visible;
                            FireFaultReporting.IsEnabled = false;
                            EventReporting.IsEnabled = false;
                            EditSIAFormat.IsEnabled = false;
                            this._TheCIEDevice.CommsSettings.ReportingType = ARCSettings.FireFaultReporting;

                            this._TheCIEDevice.CommsSettings.ARCInAlarmString = SelectedARC.DefaultIntoFire;
                            this._TheCIEDevice.CommsSettings.ARCInFaultString = SelectedARC.DefaultIntoFault;
                        }
                    }
                }

                PropagateDeviceInformation();
            }
        }

        /// <summary>
        /// inputnumber selects input 1 or 2, and any other value does nothing. When state is true,
        /// the controls are enabled and the radio buttons and warning are synced from the device.
        /// When state is false, everything is dimmed to 0.5 opacity, disabled, and given the in-use
        /// tooltip. Disabling leaves the radio buttons and the warning's visibility as they were.
        /// </summary>
        private void InputEnable(int inputnumber, bool state)
        {
            // A new tooltip is built on every call, but it is only attached when the input is
            // being disabled. Enabling clears the tooltip to null.
            ToolTip tt = new ToolTip();
            tt.Content = Properties.Resources.Communications_InUse;

            switch (inputnumber)
            {
                case 1:
                    if (state)
                    {
                        Input1Settings.Opacity = 1.0;
                        groupBox1.IsEnabled = true;
                        LCD5WorkArea.IsEnabled = true;
                        cb_PanelIOZone1.IsEnabled = true;
                        Input1Settings.ToolTip = null;

                        // Fire enables the latching checkbox and shows EN54_Exclaim3_2 only while
                        // the input is NonLatching. Info and DoorRelease disable the checkbox and
                        // write NonLatching back to the device. SoundersOnly enables the checkbox
                        // but hides the warning. Any other value clears all four radio buttons.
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
                                // Enabling the view this way changes the device model itself, not
                                // just the UI: an Info input is always stored as NonLatching.
                                _TheCIEDevice.PanelIOLatching1 = InputLatchingType.NonLatching;
                                EN54_Exclaim3_2.Visibility = Visibility.Hidden;

                                break;
                            case InputFireInfoType.DoorRelease:
                                rb_Input1_3.IsChecked = true;
                                NLcbInput1.IsEnabled = false;
                                NLcbInput1.Opacity = 0.5;
                                EN54_Exclaim3_2.Opacity = 0.5;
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
                                rb_Input1_1.IsChecked = false;
                                rb_Input1_2.IsChecked = false;
                                rb_Input1_3.IsChecked = false;
                                rb_Input1_4.IsChecked = false;

                                EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                                break;
                        }
                    }
                    else
                    {
                        Input1Settings.Opacity = 0.5;
                        groupBox1.IsEnabled = false;
                        LCD5WorkArea.IsEnabled = false;
                        cb_PanelIOZone1.IsEnabled = false;
                        Input1Settings.ToolTip = tt;
                        NLcbInput1.IsEnabled = false;
                        NLcbInput1.Opacity = 0.5;
                        EN54_Exclaim3_2.Opacity = 0.5;
                    }
                    break;
                // Input 2 mirrors input 1 using Input2Settings, groupBox2, LCD6WorkArea,
                // PanelIOType2, PanelIOLatching2 and EN54_Exclaim3_3.
                case 2:
                    if (state)
                    {
                        Input2Settings.Opacity = 1.0;
                        groupBox2.IsEnabled = true;
                        LCD6WorkArea        .IsEnabled = true;
                        cb_PanelIOZone2     .IsEnabled = true;
                        Input2Settings.ToolTip = null;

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
                    }
                    else
                    {
                        Input2Settings.Opacity = 0.5;
                        groupBox2.IsEnabled     = false;
                        LCD6WorkArea.IsEnabled  = false;
                        cb_PanelIOZone2.IsEnabled = false;
                        Input2Settings.ToolTip = tt;
                        NLcbInput2.IsEnabled = false;
                        NLcbInput2.Opacity = 0.5;
                        EN54_Exclaim3_3.Opacity = 0.5;
                    }
                    break;
            }
        }


        /// <summary>
        /// Back, Tab, Return and Delete always pass through. For the two acknowledge-time boxes,
        /// setting Handled to true swallows the key. Keys in text boxes with other names are not
        /// filtered here.
        /// </summary>
        private void InputAckTime_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Back:
                case Key.Tab:
                case Key.Return:
                case Key.Delete:
                    e.Handled = false;
                    break;
                default:
                    TextBox tb = (sender as TextBox);
                    if(tb != null)
                    {
                        switch (tb.Name)
                        {
                            case "Input1AckTime":
                                // An empty ValidCharacters string turns off both the character
                                // check and the length check for this box.
                                if(_TheCIEDevice.CommsSettings.Input1AckTimeout.ValidCharacters != "")
                                {
                                    // The key is converted to a character and looked up in the
                                    // setting's ValidCharacters. A key whose character is not in
                                    // that string is swallowed.
                                    if(!_TheCIEDevice.CommsSettings.Input1AckTimeout.ValidCharacters.Contains(ConvertKeyToChar.GetCharFromKey(e.Key)))
                                    {
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        // The length limit is checked against the setting's Length
                                        // and MaxLength. For example, with MaxLength 3 and Length
                                        // 3, every further valid key is rejected until the value
                                        // gets shorter.
                                        if (_TheCIEDevice.CommsSettings.Input1AckTimeout.Length >= _TheCIEDevice.CommsSettings.Input1AckTimeout.MaxLength)
                                        {
                                            e.Handled = true;
                                        }
                                    }
                                }
                                break;
                            // Same filtering for the Input2AckTime box, with the length checked
                            // against Input2AckTimeout.
                            case "Input2AckTime":
                                if (_TheCIEDevice.CommsSettings.Input2AckTimeout.ValidCharacters != "")
                                {
                                    if (!_TheCIEDevice.CommsSettings.Input1AckTimeout.ValidCharacters.Contains(ConvertKeyToChar.GetCharFromKey(e.Key)))
                                    {
                                        e.Handled = true;
                                    }
                                    else
                                    {
                                        if (_TheCIEDevice.CommsSettings.Input2AckTimeout.Length >= _TheCIEDevice.CommsSettings.Input2AckTimeout.MaxLength)
                                        {
                                            e.Handled = true;
                                        }
                                    }
                                }

                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles both the checked and unchecked states by reading IsChecked, and picks the input
        /// by the checkbox's Name. Checking the box stores NonLatching and shows the warning only
        /// for a Fire input. Unchecking it stores Latching and always hides the warning.
        /// </summary>
        private void NL_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = (sender as CheckBox);

            if (cb != null)
            {
                switch (cb.Name)
                {
                    case "NLcbInput1":
                        if (((CheckBox)e.Source).IsChecked == true)
                        {
                            // Only a Fire input that is NonLatching shows EN54_Exclaim3_2, which
                            // matches the rule InputEnable applies.
                            switch (_TheCIEDevice.PanelIOType1.Value)
                            {
                                case CaldaTia.InputFireInfoType.Fire:
                                    EN54_Exclaim3_2.Visibility = Visibility.Visible;
                                    break;
                                case CaldaTia.InputFireInfoType.Info:
                                case CaldaTia.InputFireInfoType.DoorRelease:
                                    EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                                    break;
                                case CaldaTia.InputFireInfoType.SoundersOnly:
                                    EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                                    break;
                            }

                            // NonLatching is stored for every input type once the box is checked,
                            // not just for Fire.
                            TheCIEDevice.PanelIOLatching1 = InputLatchingType.NonLatching;
                        }
                        else if (((CheckBox)e.Source).IsChecked == false)
                        {
                            TheCIEDevice.PanelIOLatching1 = InputLatchingType.Latching;
                            EN54_Exclaim3_2.Visibility = Visibility.Hidden;
                        }
                        break;
                    case "NLcbInput2":
                        // Input 2 follows the same rule, using PanelIOType2, PanelIOLatching2 and
                        // EN54_Exclaim3_3.
                        if (((CheckBox)e.Source).IsChecked == true)
                        {
                            switch (_TheCIEDevice.PanelIOType2.Value)
                            {
                                case CaldaTia.InputFireInfoType.Fire:
                                    EN54_Exclaim3_3.Visibility = Visibility.Visible;
                                    break;
                                case CaldaTia.InputFireInfoType.Info:
                                case CaldaTia.InputFireInfoType.DoorRelease:
                                    EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                                    break;
                                case CaldaTia.InputFireInfoType.SoundersOnly:
                                    EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                                    break;
                            }

                            TheCIEDevice.PanelIOLatching2 = InputLatchingType.NonLatching;
                        }
                        else if (((CheckBox)e.Source).IsChecked == false)
                        {
                            EN54_Exclaim3_3.Visibility = Visibility.Hidden;
                            TheCIEDevice.PanelIOLatching2 = InputLatchingType.Latching;
                        }
                        break;
                }
            }
        }


        /// <summary>
        /// Editing and navigation keys always pass through. Any other key is accepted only while
        /// the text is shorter than 80 characters, and is otherwise swallowed with a beep. For
        /// example, at 79 characters one more key is accepted, and at 80 the next one is rejected.
        /// Only the length is checked, so typing over a selection is also blocked once the text
        /// reaches 80 characters.
        /// </summary>
        private void StringBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            TextBox _textBox = sender as TextBox;
            if (_textBox != null)
            {
                switch (e.Key)
                {
                    case Key.Back:
                    case Key.Tab:
                    case Key.Return:
                    case Key.Left:
                    case Key.Up:
                    case Key.Right:
                    case Key.Down:
                    case Key.Delete:
                        e.Handled = false;
                        break;
                    default:
                        if (_textBox.Text.Length < 80)
                        {
                            e.Handled = false;
                        }
                        else
                        {
                            e.Handled = true;
                            SystemSounds.Beep.Play();
                        }
                        break;
                }
            }
        }

        private void RestoreDefaults_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The receiver is looked up by the text of SiteSelector's current item, not by the
            // stored ARCSelection.
            var SelectedARC = TheCIEDevice.CommsSettings.ARCs.AvailableARCs.Cast<ARCType>().Where(arc => arc.Name == SiteSelector.SelectedItem.ToString()).FirstOrDefault();

            // When no receiver matches, nothing changes. Otherwise the defaults are written to the
            // settings first and then copied into both text boxes, so the UI shows what was
            // stored.
            if (SelectedARC != default(ARCType))
            {
                TheCIEDevice.CommsSettings.ARCInAlarmString = SelectedARC.DefaultIntoFire;
                TheCIEDevice.CommsSettings.ARCInFaultString = SelectedARC.DefaultIntoFault;

                AlarmStringBox.Text = this._TheCIEDevice.CommsSettings.ARCInAlarmString;
                FaultStringBox.Text = this._TheCIEDevice.CommsSettings.ARCInFaultString;
            }
        }

        private void TestAlarm_Click(object sender, RoutedEventArgs e)
        {
            // Formats the stored alarm string against the fire device at address 1 and shows
            // TestData.Result in a message box. The first argument is 1 here, 2 in the fault test,
            // and 1 again in the report-string test.
            var TestData = new TestFormatString(1, _TheCIEDevice.CommsSettings.ARCInAlarmString, this.TheConfiguration.GetDeviceByAddress(FireInfoType.Fire, 1));

            new QuadeTo.UIComponents.WPF.TELLERAMessageBox(_TheConfiguration, TestData.Result, Properties.Resources.ARC_InAlarmTest, false);
        }

        private void TestFault_Click(object sender, RoutedEventArgs e)
        {
            // Same as the alarm test, but with ARCInFaultString, first argument 2, and the fault
            // test title.
            var TestData = new TestFormatString(2,  _TheCIEDevice.CommsSettings.ARCInFaultString, this.TheConfiguration.GetDeviceByAddress(FireInfoType.Fire, 1));
            new QuadeTo.UIComponents.WPF.TELLERAMessageBox(_TheConfiguration, TestData.Result, Properties.Resources.ARC_InFaultTest, false);
        }

        private void TestDefault_Click(object sender, RoutedEventArgs e)
        {
            // Tests ARCReportString, passing the same first argument and device as the alarm test.
            var TestData = new TestFormatString(1,  _TheCIEDevice.CommsSettings.ARCReportString, this.TheConfiguration.GetDeviceByAddress(FireInfoType.Fire, 1));
            new QuadeTo.UIComponents.WPF.TELLERAMessageBox(_TheConfiguration, TestData.Result, Properties.Resources.ARC_DefaultTest, false);
        }

        /// <summary>
        /// Every key is swallowed, so the keyboard can never change this control's text.
        /// </summary>
        private void EditSIAFormat_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
    }
}
