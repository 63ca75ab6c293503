/*
 * Applies the chosen alarm receiving centre (ARC) connection mode to both the loaded device's
 * settings and the comms controls on this editor. A mode radio button, or the fault routing output
 * combo once hardwired mode has wired it here, calls ARC_Checked. The handler rewrites the
 * device's ARC slots, ARC selection, reporting type and hardwired routing values, then sets which
 * selectors are shown, enabled and dimmed. Selector event handlers are detached and reattached
 * around each change, so running it again never leaves a handler attached twice.
 * PropagateDeviceInformation is then called once with the updated device.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Linq;
using System.Linq.Expressions;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using CaldaTia;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ViewEditCIE2.xaml
    /// </summary>
    public partial class ViewEditCIE2 : TELLERAWorkArea, IDisposable
    {
        #region CIE Comms

        /// <summary>
        /// Handles a change of ARC connection mode in four shapes: Internal and ExternalSerial pick
        /// an ARC from a list and lock the hardwired routing; ExternalHardWired clears the ARC and
        /// opens the routing combos; NotUsed, or any other value, clears and locks everything. When
        /// the sender isn't a RadioButton the stored mode is kept and the same branch runs again.
        /// That is how a change on the fault routing output combo re-evaluates which fault input
        /// and invert combos are enabled.
        /// </summary>
        private void ARC_Checked(object sender, RoutedEventArgs e)
        {
#pragma warning disable
            // With no device loaded the handler does nothing at all, and that includes not calling
            // PropagateDeviceInformation.
            if (_TheCIEDevice != null)
            {
                    // The radio button's Tag must be a string that names a CaldaTia.CommsSettings
                    // member exactly. Enum.Parse throws for an unknown or null name, and the
                    // string cast throws if Tag holds another type. The parsed enum is then
                    // converted into the CommsSetting wrapper stored on the device.
                    if (sender is RadioButton rb)
                    {
                        _TheCIEDevice.CommsSettings.ARCConnection = (CaldaTia.CommsSetting)(CaldaTia.CommsSettings)Enum.Parse(typeof(CaldaTia.CommsSettings), (string)rb.Tag);
                    }
                    // A default-built ARCType whose Name fills each ARCConfig slot that the active
                    // connection doesn't use. Two slots exist, Int and Ext.
                    var notUsedArc = new ARCType();
                    // Branches on the connection just stored, or on the unchanged one when the
                    // sender wasn't a radio button.
                    switch (_TheCIEDevice.CommsSettings.ARCConnection.Value)
                    {
                        case CaldaTia.CommsSettings.Internal:
                        case CaldaTia.CommsSettings.ExternalSerial:
                            // The site selection handler is detached while ItemsSource and
                            // SelectedItem are set below, so those code-driven changes don't run
                            // it. It is reattached once the selection has settled.
                            this.SiteSelector.SelectionChanged -= SiteSelector_SelectionChanged;
                            this.SiteSelector.ItemsSource = _TheCIEDevice.CommsSettings.ARCList;
                            // Resolves the ARC to show in three steps: the name saved in the
                            // ARCConfig slot for this connection, then the name of the current
                            // ARCSelection, and finally null when neither is found in ARCList.
                            // Cast<string> throws if ARCList holds anything other than strings.
                            var SelectedARC = "";
                            if (_TheCIEDevice.CommsSettings.ARCConnection.Value ==
                                CaldaTia.CommsSettings.Internal)
                            {
                                // Internal mode looks up the name saved in the Int slot.
                                // FirstOrDefault gives null when that name isn't in ARCList.
                                SelectedARC = _TheCIEDevice.CommsSettings.ARCList
                                    .Cast<string>().Where(arc => 
                                        arc == _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Int])
                                    .FirstOrDefault();
                            }
                            else
                            {
                                // ExternalSerial mode looks up the name saved in the Ext slot
                                // instead.
                                SelectedARC = _TheCIEDevice.CommsSettings.ARCList
                                    .Cast<string>().Where(arc => 
                                        arc == _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Ext])
                                    .FirstOrDefault();
                            }
                            // Nothing was saved for this slot, or the saved name isn't listed, so
                            // the name of the ARC already selected on the device is used. The else
                            // branch does the opposite: a saved name wins, and ARCSelection is
                            // moved to the AvailableARCs entry with that name. For example, if the
                            // Int slot holds "X" and "X" is listed, ARCSelection becomes the
                            // ARCType named "X". It becomes null if AvailableARCs has no entry
                            // with that name.
                            if(SelectedARC == null || SelectedARC == "")
                            {
                                SelectedARC = _TheCIEDevice.CommsSettings.ARCList
                                    .Cast<string>().Where(arc => 
                                        arc == _TheCIEDevice.CommsSettings.ARCSelection.Name).FirstOrDefault();
                            }
                            else
                            {
                                _TheCIEDevice.CommsSettings.ARCSelection =
                                    _TheCIEDevice.CommsSettings.ARCs.AvailableARCs.Where(arc =>
                                        arc.Name == SelectedARC).FirstOrDefault();
                            }

                            // SelectedARC always comes from ARCList, or is null, so the combo
                            // either selects a listed item or clears its selection.
                            this.SiteSelector.SelectedItem = SelectedARC;
                            // For the "Not Used" and "Other" entries, a reporting type whose
                            // underlying value isn't 0 is reset to fire/fault reporting. The
                            // matching radio button is checked so the screen agrees with the
                            // device. A reporting type already at 0 is left alone.
                            if (SelectedARC == "Not Used" || SelectedARC == "Other")
                            {
                                if ((int)_TheCIEDevice.CommsSettings.ReportingType.Value != 0)
                                {
                                    _TheCIEDevice.CommsSettings.ReportingType = CaldaTia.ARCSettings.FireFaultReporting;
                                    this.FireFaultReporting.IsChecked = true;
                                }
                            }
                            this.SiteSelector.SelectionChanged += SiteSelector_SelectionChanged;
                            // Saves the shown ARC name into the slot for the active connection and
                            // writes the unused ARC's name into the other slot. Afterwards exactly
                            // one of Int and Ext carries a real selection. The value is read back
                            // from the combo, which at this point holds SelectedARC.
                            switch (_TheCIEDevice.CommsSettings.ARCConnection.Value)
                            {
                                case CaldaTia.CommsSettings.Internal:
                                    _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Int] = (string) SiteSelector.SelectedItem;
                                    _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Ext] = notUsedArc.Name;
                                    break;
                                case CaldaTia.CommsSettings.ExternalSerial:
                                    _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Ext] = (string) SiteSelector.SelectedItem;
                                    _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Int] = notUsedArc.Name;

                                    break;
                            }
                            // Internal and serial ARC links don't use hardwired routing. The fire,
                            // acknowledge and fault routing values are therefore reset to not
                            // connected, not used and invert on close before the combos are
                            // refreshed to match.
                            _TheCIEDevice.CommsSettings.HwFireRoutingOutput = CaldaTia.CommsOutputSettings.NotConnected;
                            _TheCIEDevice.CommsSettings.HwFireRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwFireRoutingInvert = CaldaTia.CommsInputInvertSettings.OnClose;
                            _TheCIEDevice.CommsSettings.HwAckRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwAckRoutingInvert = CaldaTia.CommsInputInvertSettings.OnClose;
                            _TheCIEDevice.CommsSettings.HwFaultRoutingOutput = CaldaTia.CommsOutputSettings.NotConnected;
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInvert = CaldaTia.CommsInputInvertSettings.OnClose;
                            // Each combo selects the lookup entry for the model value, not the raw
                            // enum, so the selected item stays one of the lookup's own choice
                            // objects.
                            this.FireRoutingOutputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingOutput.Value);
                            this.FireRoutingInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInput.Value);
                            this.FireRoutingInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFireRoutingInvert.Value);
                            this.FireAckInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInput.Value);
                            this.FireAckInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwAckRoutingInvert.Value);
                            this.FaultRoutingOutputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingOutput.Value);
                            this.FaultRoutingInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInput.Value);
                            this.FaultRoutingInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice.CommsSettings.HwFaultRoutingInvert.Value);
                            // All eight routing combos are disabled and drawn at half opacity, so
                            // the reset values show but can't be edited in these modes.
                            this.FireRoutingOutputSelector.IsEnabled = false;
                            this.FireRoutingInputSelector.IsEnabled = false;
                            this.FireRoutingInvertSelector.IsEnabled = false;
                            this.FireAckInputSelector.IsEnabled = false;
                            this.FireAckInvertSelector.IsEnabled = false;
                            this.FaultRoutingOutputSelector.IsEnabled = false;
                            this.FaultRoutingInputSelector.IsEnabled = false;
                            this.FaultRoutingInvertSelector.IsEnabled = false;
                            this.FireRoutingOutputSelector.Opacity = .5f;
                            this.FireRoutingInputSelector.Opacity = .5f;
                            this.FireRoutingInvertSelector.Opacity = .5f;
                            this.FireAckInputSelector.Opacity = .5f;
                            this.FireAckInvertSelector.Opacity = .5f;
                            this.FaultRoutingOutputSelector.Opacity = .5f;
                            this.FaultRoutingInputSelector.Opacity = .5f;
                            this.FaultRoutingInvertSelector.Opacity = .5f;
                            // The whole external routing group is disabled as well. The site
                            // selector replaces its not-used placeholder.
                            this.ExternalRoutingGroup.IsEnabled = false;
                            this.SiteSelector.Visibility = Visibility.Visible;
                            this.SiteSelectorNotUsed.Visibility = Visibility.Hidden;
                            // Numbers 2 to 998 inclusive hide the Other entry box. Number 3 then
                            // disables the reporting choices and the SIA format editor, and every
                            // other number in that range enables them. For example, Number 5
                            // enables them and Number 3 disables them. Numbers below 2, and 999 or
                            // more, fall to the else branch below.
                            if (_TheCIEDevice.CommsSettings.ARCSelection.Number >= 2 && 
                                _TheCIEDevice.CommsSettings.ARCSelection.Number < 999)
                            {
                                this.OtherSelector.Visibility = Visibility.Hidden;
                                this.OtherSelectorNotUsed.Visibility = Visibility.Visible;

                                if (_TheCIEDevice.CommsSettings.ARCSelection.Number == 3)
                                {
                                    this.FireFaultReporting.IsEnabled = false;
                                    this.EventReporting.IsEnabled = false;
                                    this.EditSIAFormat.IsEnabled = false;

                                }
                                else
                                {
                                    this.FireFaultReporting.IsEnabled = true;
                                    this.EventReporting.IsEnabled = true;
                                    this.EditSIAFormat.IsEnabled = true;
                                }

                            }
                            else
                            {
                                // Outside that range the reporting choices and the SIA format
                                // editor are always disabled. The free text Other box is shown
                                // only when the selection compares equal to an ARCType named
                                // "Other" with number 999; otherwise its placeholder is shown.
                                this.FireFaultReporting.IsEnabled = false;
                                this.EventReporting.IsEnabled = false;
                                this.EditSIAFormat.IsEnabled = false;

                                if (_TheCIEDevice.CommsSettings.ARCSelection == new ARCType("Other", 999))
                                {
                                    this.OtherSelector.Visibility = Visibility.Visible;
                                    this.OtherSelectorNotUsed.Visibility = Visibility.Hidden;
                                }
                                else
                                {
                                    this.OtherSelector.Visibility = Visibility.Hidden;
                                    this.OtherSelectorNotUsed.Visibility = Visibility.Visible;
                                }
                            }
                            // Inputs 1 and 2 are passed true here, and the NotUsed branch does the
                            // same.
                            this.InputEnable(1, true);
                            this.InputEnable(2, true);
                            break;
                        // Hardwired mode has no ARC: both ARCConfig slots get the unused name,
                        // ARCSelection becomes a default ARCType and reporting is set to
                        // fire/fault. The routing combos are then filled and linked to the
                        // device's routing settings.
                        case CaldaTia.CommsSettings.ExternalHardWired:
                            _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Int] = notUsedArc.Name;
                            _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Ext] = notUsedArc.Name;
                            _TheCIEDevice.CommsSettings.ReportingType = CaldaTia.ARCSettings.FireFaultReporting;
                            _TheCIEDevice.CommsSettings.ARCSelection = new ARCType();
                            _TheCIEDevice.CommsSettings.ReportingType = CaldaTia.ARCSettings.FireFaultReporting;
                            // Each routing combo gets its full list of lookup choices and selects
                            // the current model value. Its model handler is then removed and added
                            // again. Removing a handler that isn't attached does nothing, so after
                            // any number of runs each combo has exactly one copy of each handler.
                            this.FireRoutingOutputSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.Choices;
                            this.FireRoutingOutputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFireRoutingOutput.Value);
                            // The fire output combo is always editable in this mode. Its value
                            // decides below whether the fire input, invert and acknowledge combos
                            // are usable.
                            this.FireRoutingOutputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings
                                .HwFireRoutingOutput.OnSelectionChanged;
                                this.FireRoutingOutputSelector.SelectionChanged += _TheCIEDevice.CommsSettings
                                .HwFireRoutingOutput.OnSelectionChanged;
                            this.FireRoutingOutputSelector.IsEnabled = true;
                            this.FireRoutingOutputSelector.Opacity = 1;
                            this.FireRoutingInputSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.Choices;
                            this.FireRoutingInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFireRoutingInput.Value);
                            this.FireRoutingInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings
                                .HwFireRoutingInput_OnSelectionChanged;
                            this.FireRoutingInputSelector.SelectionChanged += _TheCIEDevice.CommsSettings
                                .HwFireRoutingInput_OnSelectionChanged;
                            this.FireRoutingInvertSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.Choices;
                            this.FireRoutingInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFireRoutingInvert.Value);
                            this.FireRoutingInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings
                                .HwFireRoutingInvert_OnSelectionChanged;
                            this.FireRoutingInvertSelector.SelectionChanged += _TheCIEDevice.CommsSettings
                                .HwFireRoutingInvert_OnSelectionChanged;
                            this.FireAckInputSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.Choices;
                            this.FireAckInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwAckRoutingInput.Value);
                            this.FireAckInputSelector.SelectionChanged -=
                                _TheCIEDevice.CommsSettings.HwAckRoutingInput_OnSelectionChanged;
                            this.FireAckInputSelector.SelectionChanged +=
                                _TheCIEDevice.CommsSettings.HwAckRoutingInput_OnSelectionChanged;
                            this.FireAckInvertSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.Choices;
                            this.FireAckInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwAckRoutingInvert.Value);
                            this.FireAckInvertSelector.SelectionChanged -=
                                _TheCIEDevice.CommsSettings.HwAckRoutingInvert_OnSelectionChanged;
                            this.FireAckInvertSelector.SelectionChanged +=
                                _TheCIEDevice.CommsSettings.HwAckRoutingInvert_OnSelectionChanged;
                            // When fire routing output is connected, the fire input, invert and
                            // acknowledge combos are enabled at full opacity. They keep whatever
                            // values they already hold.
                            if (_TheCIEDevice.CommsSettings.HwFireRoutingOutput.Value ==
                                CaldaTia.CommsOutputSettings.Connected)
                            {
                                this.FireRoutingInputSelector.IsEnabled = true;
                                this.FireRoutingInvertSelector.IsEnabled = true;
                                this.FireAckInputSelector.IsEnabled = true;
                                this.FireAckInvertSelector.IsEnabled = true;
                                this.FireAckInputSelector.Opacity = 1;
                                this.FireRoutingInvertSelector.Opacity = 1;
                                this.FireRoutingInputSelector.Opacity = 1;
                                this.FireAckInvertSelector.Opacity = 1;
                            }
                            else
                            {
                                // When fire routing output isn't connected, the four dependent
                                // model values are reset to not used and invert on close. The
                                // combos are refreshed to those values and then disabled and
                                // dimmed, so a disconnected output never leaves stale input
                                // settings behind.
                                _TheCIEDevice.CommsSettings.HwFireRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                                _TheCIEDevice.CommsSettings.HwFireRoutingInvert =
                                    CaldaTia.CommsInputInvertSettings.OnClose;
                                _TheCIEDevice.CommsSettings.HwAckRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                                _TheCIEDevice.CommsSettings.HwAckRoutingInvert =
                                    CaldaTia.CommsInputInvertSettings.OnClose;
                                this.FireRoutingInputSelector.SelectedItem =
                                    CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                        .CommsSettings.HwFireRoutingInput.Value);
                                this.FireRoutingInvertSelector.SelectedItem =
                                    CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(
                                        _TheCIEDevice
                                            .CommsSettings.HwFireRoutingInvert.Value);
                                this.FireAckInputSelector.SelectedItem =
                                    CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                        .CommsSettings.HwAckRoutingInput.Value);
                                this.FireAckInvertSelector.SelectedItem =
                                    CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice
                                        .CommsSettings.HwAckRoutingInvert.Value);
                                this.FireRoutingInputSelector.IsEnabled = false;
                                this.FireRoutingInvertSelector.IsEnabled = false;
                                this.FireAckInputSelector.IsEnabled = false;
                                this.FireAckInvertSelector.IsEnabled = false;
                                this.FireAckInputSelector.Opacity = .5;
                                this.FireRoutingInvertSelector.Opacity = .5;
                                this.FireRoutingInputSelector.Opacity = .5;
                                this.FireAckInvertSelector.Opacity = .5;
                            }
                            // The fault routing output combo follows the fire output pattern. It
                            // is also linked back to ARC_Checked, which has no RadioButton sender
                            // there, so changing the fault output re-runs this branch and
                            // re-evaluates the fault input and invert combos. Both handlers are
                            // removed and added in the same order, keeping the model handler ahead
                            // of ARC_Checked. In this method only the fault output combo is linked
                            // back this way.
                            this.FaultRoutingOutputSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.Choices;
                            this.FaultRoutingOutputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFaultRoutingOutput.Value);
                            this.FaultRoutingOutputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings
                                .HwFaultRoutingOutput.OnSelectionChanged;
                            this.FaultRoutingOutputSelector.SelectionChanged -= ARC_Checked;
                            this.FaultRoutingOutputSelector.SelectionChanged += _TheCIEDevice.CommsSettings
                                .HwFaultRoutingOutput.OnSelectionChanged;
                            this.FaultRoutingOutputSelector.SelectionChanged += ARC_Checked;
                            this.FaultRoutingOutputSelector.IsEnabled = true;
                            this.FaultRoutingOutputSelector.Opacity = 1;
                            this.FaultRoutingInputSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.Choices;
                            this.FaultRoutingInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFaultRoutingInput.Value);
                            this.FaultRoutingInputSelector.SelectionChanged -= _TheCIEDevice.CommsSettings
                                .HwFaultRoutingInput_OnSelectionChanged;
                            this.FaultRoutingInputSelector.SelectionChanged += _TheCIEDevice.CommsSettings
                                .HwFaultRoutingInput_OnSelectionChanged;
                            this.FaultRoutingInvertSelector.ItemsSource =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.Choices;
                            this.FaultRoutingInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFaultRoutingInvert.Value);
                            this.FaultRoutingInvertSelector.SelectionChanged -= _TheCIEDevice.CommsSettings
                                .HwFaultRoutingInvert_OnSelectionChanged;
                            this.FaultRoutingInvertSelector.SelectionChanged += _TheCIEDevice.CommsSettings
                                .HwFaultRoutingInvert_OnSelectionChanged;
                            // When fault routing output is connected, the fault input and invert
                            // combos are enabled; otherwise their model values are reset to not
                            // used and invert on close, and the combos are disabled and dimmed.
                            // For example, switching the fault output from connected to not
                            // connected re-runs this check through ARC_Checked. The fault input
                            // then drops to not used and its combo is greyed out.
                            if (_TheCIEDevice.CommsSettings.HwFaultRoutingOutput.Value ==
                                CaldaTia.CommsOutputSettings.Connected)
                            {
                                this.FaultRoutingInputSelector.IsEnabled = true;
                                this.FaultRoutingInvertSelector.IsEnabled = true;
                                this.FaultRoutingInputSelector.Opacity = 1;
                                this.FaultRoutingInvertSelector.Opacity = 1;
                            }
                            else
                            {
                                _TheCIEDevice.CommsSettings.HwFaultRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                                _TheCIEDevice.CommsSettings.HwFaultRoutingInvert =
                                    CaldaTia.CommsInputInvertSettings.OnClose;
                                this.FaultRoutingInputSelector.SelectedItem =
                                    CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                        .CommsSettings.HwFaultRoutingInput.Value);
                                this.FaultRoutingInvertSelector.SelectedItem =
                                    CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(
                                        _TheCIEDevice
                                            .CommsSettings.HwFaultRoutingInvert.Value);
                                this.FaultRoutingInputSelector.IsEnabled = false;
                                this.FaultRoutingInvertSelector.IsEnabled = false;
                                this.FaultRoutingInputSelector.Opacity = .5;
                                this.FaultRoutingInvertSelector.Opacity = .5;
                            }

                            // Hardwired mode opens the external routing group. It hides both the
                            // site and Other selectors in favour of their placeholders, and
                            // disables the reporting choices and the SIA format editor.
                            this.ExternalRoutingGroup.IsEnabled = true;
                            this.SiteSelector.Visibility = Visibility.Hidden;
                            this.OtherSelector.Visibility = Visibility.Hidden;
                            this.FireFaultReporting.IsEnabled = false;
                            this.EventReporting.IsEnabled = false;
                            this.EditSIAFormat.IsEnabled = false;
                            this.SiteSelectorNotUsed.Visibility = Visibility.Visible;
                            this.OtherSelectorNotUsed.Visibility = Visibility.Visible;
                            break;
                        // Any connection value other than the three handled above also lands here.
                        // The device is reset to no ARC: both slots hold the unused name, all
                        // hardwired routing is disconnected or unused, ARCSelection is a default
                        // ARCType and reporting is fire/fault.
                        case CaldaTia.CommsSettings.NotUsed:
                        default:
                            _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Int] = notUsedArc.Name;
                            _TheCIEDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Ext] = notUsedArc.Name;
                            _TheCIEDevice.CommsSettings.HwFireRoutingOutput = CaldaTia.CommsOutputSettings.NotConnected;
                            _TheCIEDevice.CommsSettings.HwFireRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwFireRoutingInvert = CaldaTia.CommsInputInvertSettings.OnClose;
                            _TheCIEDevice.CommsSettings.HwAckRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwAckRoutingInvert = CaldaTia.CommsInputInvertSettings.OnClose;
                            _TheCIEDevice.CommsSettings.HwFaultRoutingOutput = CaldaTia.CommsOutputSettings.NotConnected;
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInput = CaldaTia.CommsChannelSettings.NotUsed;
                            _TheCIEDevice.CommsSettings.HwFaultRoutingInvert = CaldaTia.CommsInputInvertSettings.OnClose;
                            _TheCIEDevice.CommsSettings.ARCSelection = new ARCType();
                            _TheCIEDevice.CommsSettings.ReportingType = CaldaTia.ARCSettings.FireFaultReporting;
                            // The combos show the reset values without getting new ItemsSource
                            // lists or handlers. They then rely on lists and handlers set by
                            // earlier runs, or set elsewhere.
                            this.FireRoutingOutputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFireRoutingOutput.Value);
                            this.FireRoutingInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFireRoutingInput.Value);
                            this.FireRoutingInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFireRoutingInvert.Value);
                            this.FireAckInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwAckRoutingInput.Value);
                            this.FireAckInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwAckRoutingInvert.Value);
                            this.FaultRoutingOutputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsOutputSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFaultRoutingOutput.Value);
                            this.FaultRoutingInputSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsChannelSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFaultRoutingInput.Value);
                            this.FaultRoutingInvertSelector.SelectedItem =
                                CaldaTia.BasicDescriptionLookup<CaldaTia.CommsInputInvertSettings>.GetChoice(_TheCIEDevice
                                    .CommsSettings.HwFaultRoutingInvert.Value);
                            // Every routing combo and the external routing group are disabled.
                            // Placeholders stand in for the site and Other selectors, and
                            // reporting and SIA editing are turned off.
                            this.FireRoutingOutputSelector.IsEnabled = false;
                            this.FireRoutingInputSelector.IsEnabled = false;
                            this.FireRoutingInvertSelector.IsEnabled = false;
                            this.FireAckInputSelector.IsEnabled = false;
                            this.FireAckInvertSelector.IsEnabled = false;
                            this.FaultRoutingOutputSelector.IsEnabled = false;
                            this.FaultRoutingInputSelector.IsEnabled = false;
                            this.FaultRoutingInvertSelector.IsEnabled = false;
                            this.FireRoutingOutputSelector.Opacity = .5;
                            this.FireRoutingInputSelector.Opacity = .5;
                            this.FireRoutingInvertSelector.Opacity = .5;
                            this.FireAckInputSelector.Opacity = .5;
                            this.FireAckInvertSelector.Opacity = .5;
                            this.FaultRoutingOutputSelector.Opacity = .5;
                            this.FaultRoutingInputSelector.Opacity = .5;
                            this.FaultRoutingInvertSelector.Opacity = .5;
                            this.ExternalRoutingGroup.IsEnabled = false;
                            this.SiteSelector.Visibility = Visibility.Hidden;
                            this.OtherSelector.Visibility = Visibility.Hidden;
                            this.SiteSelectorNotUsed.Visibility = Visibility.Visible;
                            this.OtherSelectorNotUsed.Visibility = Visibility.Visible;
                            this.FireFaultReporting.IsEnabled = false;
                            this.EventReporting.IsEnabled = false;
                            this.EditSIAFormat.IsEnabled = false;
                            this.InputEnable(1, true);
                            this.InputEnable(2, true);
                            break;
                    }

                    // Called once after the switch, whichever branch ran, so the device is passed
                    // on only after its settings and the controls agree.
                    PropagateDeviceInformation();
            }
#pragma warning restore
}
        #endregion
    }
}
