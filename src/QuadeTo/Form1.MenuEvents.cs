/*
 * Routes each menu event of the main window to its handler through one large switch. The handlers
 * cover adding devices to the configuration, changing views and overlays, project and
 * configuration files, and panel communications. Every call first hides the legend and clears the
 * controls area. It then either handles a disconnect at once, turns the event away when the comms
 * channel reports busy, or logs the event and runs the matching case. Panel actions that find no
 * open connection start a connection wizard or EstablishNewConnection and record the request in
 * NextEvent; StartToWrite, the transfer-in-progress flags, UIWaitTimer and the view settings are
 * other state shared across calls. After the switch, the signal and status monitor flags are reset
 * from the current level-2 menu item.
 */
using QuadeTo.Resources;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using static SELTETIA.Helpers;
using static SELTETIA.UiServices;

namespace QuadeTo
{
    public partial class Form1 : Window, IDisposable
    {
        /// <summary>
        /// Central dispatcher for every menu event. It touches WPF controls directly, so it must
        /// run on the UI thread. Several cases call ProcessEvent again for another event. Each
        /// nested call goes through the same prologue, busy check, logging and closing monitor-flag
        /// update as a top-level call. Only SELTETIA.TELLERAError is caught at the bottom; any other
        /// exception leaves this method.
        /// </summary>
        public void ProcessEvent(MenuStructure.MenuEvents TheEvent)
        {
            // Assigned only by the add-device cases; every other case leaves it null.
            CaldaTia.TELLERABasicDevice TheDevice = null;
            // Counter for the two debug-close wait loops in the comms diagnostics cases; no other
            // path assigns or reads it.
            int i;

            // These three steps run on every call, nested ones included, before any check. An
            // event that is then turned away as busy still leaves the legend hidden and the
            // controls area empty and hidden.
            this.HideLegendText();
            ControlsArea.Children.Clear();
            ControlsArea.Visibility = Visibility.Hidden;

            // A disconnect is handled here, ahead of the busy check, so it goes through even while
            // the channel is busy. It returns before LogUserAction, the try block and the closing
            // monitor-flag update, so it is neither logged nor covered by the TELLERAError catch.
            if (TheEvent == MenuStructure.MenuEvents.DisconnectCIE)
            {
                // The same four steps appear in the switch case for DisconnectGPRS; a change to
                // one needs matching in the other, or the two disconnect routes will leave
                // different user and menu states.
                SetBusyState();
                DisconnectComms();
                CurrentUser = new BrabeTra.User("Service_User", new CaldaTia.StructuredText("SERVICE", 18u, CaldaTia.TextValidator.PanelTextValidator, CaldaTia.TextValidator.ValidCharacters), BrabeTra.AccessLevels.AccessLevel3);
                EnableBootloaderMenus(true);
                return;
            }

            // busyreason is a field passed by ref, so IsChannelBusy can write into it. With no
            // comms stream nothing is checked and every event proceeds. While the channel is busy
            // only StartStopChanScan gets past this point: a ShowPlanView click, for example, is
            // logged with the comms-busy note and dropped, not queued for later.
            if ((TheProject.TheCommsStream != null) && TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
            {
                // StartStopChanScan is exempt so that a channel scan can still be started or
                // stopped while the channel reports busy.
                if (TheEvent != MenuStructure.MenuEvents.StartStopChanScan)
                {
                    // The busy note is a fixed string rather than a resource. The return skips the
                    // try block, so neither the catch nor the monitor-flag update runs for this
                    // event.
                    this.LogUserAction(TheEvent, "User action - Comms Busy");
                    return;
                }
            }

            // A known event is logged as the localized label, a colon and the menu text from
            // MenuDictionary. An event missing from the dictionary is still logged, with the bare
            // label, and still processed.
            if (MenuStructure.MenuDictionary.TryGetValue(TheEvent, out string action))
            {
                this.LogUserAction(TheEvent, Properties.Resources.User_Action + ": " + action);
            }
            else
            {
                this.LogUserAction(TheEvent, Properties.Resources.User_Action);
            }

            // Everything from here to the monitor-flag update is covered by the TELLERAError catch
            // at the end. Any other exception type, such as one thrown by First or by a failed
            // cast, leaves the method.
            try
            {
                // Each case ends with break. Some cases also break early from inside an if to skip
                // the rest of the case, as EditDevice does for a null selection.
                switch (TheEvent)
                {

                    //TEST

                    case MenuStructure.MenuEvents.TestLoginResults:

                        // A fixed progress object with 10 devices to add and 3 failed, built only
                        // to drive ShowLoginResults.
                        TalvoMex.GetConfigLoginProgress.LoginProgress devicesProgress = new TalvoMex.GetConfigLoginProgress.LoginProgress()
                        {
                            DevicesToAdd = 10,
                            DevicesFailed = 3,
                        };

                        // BeginInvoke queues ShowLoginResults on the window's dispatcher at Normal
                        // priority, so it runs after this call has returned rather than inside it.
                        this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new LoginCompletionDelegate(ShowLoginResults), devicesProgress);

                        break;

                    // The add-device cases share one shape. Each builds the device, sets the wait
                    // cursor, adds the device inside a try, and sets IsDirty only when AddDevice
                    // returns NOERROR. Any other return code leaves IsDirty as it was, and
                    // failures that arrive as TELLERAError go to the catch.
                    case MenuStructure.MenuEvents.AddRemoteIndicator:
                        {
                            TheDevice = new CaldaTia.RemoteIndicator();
                            try
                            {
                                // The cursor is set inside the try, and the catch puts it back to
                                // Arrow before any dialog is opened.
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }

                                // Runs after AddDevice whatever code AddDevice returned, as long
                                // as AddDevice did not throw. A TELLERAError from this call is
                                // handled by the same catch. No other add case has this extra
                                // zone-address step.
                                TheProject.TheConfig.AddRIMZonesAddresses(TheDevice);

                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                // Only ERROR_RANGE and ERROR_NOT_ENOUGH_SLOTS are shown here,
                                // using the error's own message and title. Every other TELLERAError
                                // is rethrown to the catch at the end of this method, which logs
                                // it a second time and shows its error code. The same handling
                                // repeats in every add case below.
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            // Reached after a handled range or slot error as well as after
                            // success, so the method carries on to the monitor-flag update in both
                            // cases.
                            break;
                        }

                    // The two SmartDoor events share one body. Only the Default event seeds the
                    // device from DeviceDefaultSettings; the plain event uses the parameterless
                    // constructor.
                    case MenuStructure.MenuEvents.AddSmartDoor:
                    case MenuStructure.MenuEvents.AddSmartDoorDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddSmartDoorDefault)
                            {
                                // FirstOrDefault, unlike the First used by most Default cases,
                                // yields null when no SmartDoor entry exists. No
                                // InvalidOperationException is raised here, and the constructor
                                // receives null instead.
                                TheDevice = new CaldaTia.SmartDoor(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.SmartDoor).FirstOrDefault());
                            }
                            else
                            {
                                TheDevice = new CaldaTia.SmartDoor();
                            }
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }
                            }

                            break;
                        }

                    case MenuStructure.MenuEvents.AddSounder:
                    case MenuStructure.MenuEvents.AddSounderDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddSounderDefault)
                            {
                                // DeviceDefaultSettings must hold a Sounder entry: First throws
                                // InvalidOperationException when none matches. That is not an
                                // TELLERAError, so no catch in this method handles it. The same
                                // holds for every Default case below that uses First. Cast throws
                                // InvalidCastException if any element is not a DefaultSettings.
                                TheDevice = new CaldaTia.Sounder(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.Sounder).First());
                            }
                            else
                                TheDevice = new CaldaTia.Sounder();
                            // The device is built before this try, so this catch does not see an
                            // exception from the constructor or the defaults lookup. A
                            // TELLERAError raised there goes straight to the outer catch, without
                            // the range and slot handling.
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // The lambda compares DeviceType.Value with Callpoint. If
                    // DeviceDefaultSettings holds two Callpoint entries, First takes the earlier
                    // one in enumeration order and ignores the other.
                    case MenuStructure.MenuEvents.AddCallPoint:
                    case MenuStructure.MenuEvents.AddCallPointDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddCallPointDefault)
                            {
                                TheDevice = new CaldaTia.Callpoint(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.Callpoint).First());
                            }
                            else
                            {
                                TheDevice = new CaldaTia.Callpoint();
                            }
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // InfoCallpoint has no Default event and is always built with its
                    // parameterless constructor.
                    case MenuStructure.MenuEvents.AddCallPointInfo:
                        {
                            TheDevice = new CaldaTia.InfoCallpoint();
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // Matching is on DeviceType.Value alone, so a defaults entry for DualDetector
                    // or DualDetectorSounderBeacon does not match here even though the names are
                    // close.
                    case MenuStructure.MenuEvents.AddCombinedSounderDetector:
                    case MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddCombinedSounderDetectorDefault)
                            {
                                TheDevice = new CaldaTia.DualDetectorSounder(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.DualDetectorSounder).First());
                            }
                            else
                            {
                                TheDevice = new CaldaTia.DualDetectorSounder();
                            }
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            break;
                        }

                    // The lookup key here is DualDetectorSounderBeacon, a different key from the
                    // plain DualDetectorSounder case above, so each combined device needs its own
                    // defaults entry.
                    case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeacon:
                    case MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddCombinedSounderDetectorWithBeaconDefault)
                            {
                                TheDevice = new CaldaTia.DualDetectorSounderBeacon(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon).First());
                            }
                            else
                            {
                                TheDevice = new CaldaTia.DualDetectorSounderBeacon();
                            }
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            break;
                        }

                    case MenuStructure.MenuEvents.AddDualDetector:
                    case MenuStructure.MenuEvents.AddDualDetectorDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddDualDetectorDefault)
                            {
                                TheDevice = new CaldaTia.DualDetector(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.DualDetector).First());
                            }
                            else
                            {
                                TheDevice = new CaldaTia.DualDetector();
                            }
                            // If AddDevice throws ERROR_NOT_ENOUGH_SLOTS, the new device object is
                            // dropped after the dialog and IsDirty is not set by this case.
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // Both I/O unit events build the unit with FireInfoType.Fire. The Info variant
                    // is a separate event further down with no Default form.
                    case MenuStructure.MenuEvents.AddDualIOUnit:
                    case MenuStructure.MenuEvents.AddDualIOUnitDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddDualIOUnitDefault)
                            {
                                // FirstOrDefault again: with no DualIOUnit defaults entry, null
                                // goes to the constructor together with FireInfoType.Fire.
                                TheDevice = new CaldaTia.DualIOUnit(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.DualIOUnit).FirstOrDefault(), CaldaTia.FireInfoType.Fire);
                            }
                            else
                            {
                                TheDevice = new CaldaTia.DualIOUnit(CaldaTia.FireInfoType.Fire);
                            }
                            try
                            {
                                // Besides the constructor argument, FireInfoType is set again
                                // through the property, after an explicit conversion from
                                // FireInfoType to FireInfoTypeSetting. Because the setter runs
                                // inside the try, a TELLERAError it raises is handled by this
                                // catch.
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                ((CaldaTia.DualIOUnit)TheDevice).FireInfoType = (CaldaTia.FireInfoTypeSetting)CaldaTia.FireInfoType.Fire;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);

                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            break;
                        }

                    // The same unit built for the Info type: both the constructor argument and the
                    // property set below use FireInfoType.Info.
                    case MenuStructure.MenuEvents.AddDualIOUnitInfo:
                        {
                            TheDevice = new CaldaTia.DualIOUnit(CaldaTia.FireInfoType.Info);
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                ((CaldaTia.DualIOUnit)TheDevice).FireInfoType = (CaldaTia.FireInfoTypeSetting)CaldaTia.FireInfoType.Info;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // RangeExtender has no Default event and no extra zone step; it follows the
                    // plain add pattern.
                    case MenuStructure.MenuEvents.AddRangeExtender:
                        {
                            TheDevice = new CaldaTia.RangeExtender();
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;

                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }
                            }
                            break;
                        }

                    // As in the other paired add events, the plain and Default variants differ
                    // only in the constructor used. The add, the dirty flag and the error handling
                    // are identical.
                    case MenuStructure.MenuEvents.AddSounderWithBeacon:
                    case MenuStructure.MenuEvents.AddSounderWithBeaconDefault:
                        {
                            if (TheEvent == MenuStructure.MenuEvents.AddSounderWithBeaconDefault)
                            {
                                TheDevice = new CaldaTia.SounderBeacon(DeviceDefaultSettings.Cast<CaldaTia.DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == CaldaTia.DeviceTypeSettings.SounderBeacon).First());
                            }
                            else
                            {
                                TheDevice = new CaldaTia.SounderBeacon();
                            }
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);

                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // InfoSounderBeacon is built with its parameterless constructor and has no
                    // defaults lookup.
                    case MenuStructure.MenuEvents.AddInfoSounderWithBeacon:
                        {
                            TheDevice = new CaldaTia.InfoSounderBeacon();
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);
                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // The information device is a SingleInputInformationDevice. It follows the
                    // same add pattern with no defaults.
                    case MenuStructure.MenuEvents.AddInformationDevice:
                        {
                            TheDevice = new CaldaTia.SingleInputInformationDevice();
                            try
                            {
                                this.Cursor = System.Windows.Input.Cursors.Wait;
                                if (TheProject.TheConfig.AddDevice(TheDevice) == SELTETIA.ResultCode.NOERROR)
                                {
                                    TheProject.TheConfig.IsDirty = true;
                                }
                            }
                            catch (SELTETIA.TELLERAError Ex)
                            {
                                this.Cursor = System.Windows.Input.Cursors.Arrow;
                                SELTETIA.Helpers.WriteErrorLog(Ex);

                                if ((Ex.ErrorCode == SELTETIA.ResultCode.ERROR_RANGE) ||
                                    (Ex.ErrorCode == SELTETIA.ResultCode.ERROR_NOT_ENOUGH_SLOTS))
                                {
                                    string DisplayMessage = Ex.Message;
                                    new ModalDialog(DisplayMessage, Ex.Title);
                                }
                                else
                                {
                                    throw;
                                }

                            }
                            break;
                        }

                    // Switches to system configuration mode: SystemConfigEnabled is set true and
                    // every monitor, estimate and range overlay flag false, so no overlay from an
                    // earlier mode stays on.
                    case MenuStructure.MenuEvents.AddDevices:
                        {
                            TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = true;
                            TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                            TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;

                            // A matrix view or the grid editor is kept as it is; any other view is
                            // replaced by a new matrix view sized by the two MAXIMUM_CONFIG
                            // limits. The recycle-bin call after this does nothing when the grid
                            // editor is current, because the as-cast then yields null.
                            if (!(CurrentView is TELLERAMatrixViewNew) && !(CurrentView is TELLERADeviceGridEditor))
                            {
                                EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                            }

                            (CurrentView as TELLERAMatrixViewNew)?.ShowOrHideRecycleBin();

                            break;
                        }

                    // RangeEstimation shows smoke and heat ranges together, the same flags as
                    // ShowDetectionRange. Unlike that case, it always builds a new plan view
                    // instead of reusing an open one.
                    case MenuStructure.MenuEvents.RangeEstimation:
                        {
                            TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                            TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSmokeRange = true;
                            TheProject.TheConfig.ViewSettings.ShowHeatRange = true;
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;

                            EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                            // The nested call runs the whole prologue again, including the busy
                            // check, logging and a second monitor-flag update. It then selects all
                            // devices in whichever plan or matrix view _TheWorkArea holds
                            // afterwards.
                            ProcessEvent(MenuStructure.MenuEvents.SelectDevices);
                            break;
                        }

                    // Each range overlay case sets all eight view flags with only its own overlay
                    // true, so switching from one overlay to another never leaves two showing.
                    case MenuStructure.MenuEvents.SoundPressureLevel:
                        {
                            TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                            TheProject.TheConfig.ViewSettings.ShowSoundRange = true;
                            TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                            TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                            TheProject.TheConfig.ViewSettings.ShowHeatRange = false;

                            // The view is identified by comparing _TheWorkArea.ToString() with the
                            // full type name, an exact string match. An existing plan view is
                            // refreshed in place, and anything else is replaced by a new plan
                            // view.
                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                            else
                            {
                                EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                            }

                            break;
                        }

                    // Beacon luminosity turns on the light range overlay alone and refreshes or
                    // builds the plan view the same way.
                    case MenuStructure.MenuEvents.BeaconLuminosity:
                        {
                            TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                            TheProject.TheConfig.ViewSettings.ShowLightRange = true;
                            TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                            TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                            else
                            {
                                EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                            }

                            break;
                        }
                    // ShowDetectionRange turns on both smoke and heat overlays; ShowSmokeRange and
                    // ShowHeatRange below each turn on just one.
                    case MenuStructure.MenuEvents.ShowDetectionRange:
                        {
                            TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                            TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSmokeRange = true;
                            TheProject.TheConfig.ViewSettings.ShowHeatRange = true;
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                            else
                            {
                                EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                            }

                            break;
                        }

                    case MenuStructure.MenuEvents.ShowSmokeRange:
                        {
                            TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                            TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSmokeRange = true;
                            TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                            else
                            {
                                EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                            }

                            break;
                        }

                    case MenuStructure.MenuEvents.ShowHeatRange:
                        {
                            TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                            TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                            TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                            TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                            TheProject.TheConfig.ViewSettings.ShowHeatRange = true;
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                            else
                            {
                                EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                            }

                            break;
                        }



                    // Each filter case flips one slot type: it reads IsVisibleType and writes the
                    // opposite value. A visible type becomes hidden, and a second click shows it
                    // again.
                    case MenuStructure.MenuEvents.FilterWhiteCallPoint:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.WhiteCallpoint, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.WhiteCallpoint));

                            // Only a plan view is redrawn after the toggle. No refresh is
                            // requested here for a matrix view or any other view.
                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterCallPoint:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.Callpoint, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.Callpoint));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterSounder:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.Sounder, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.Sounder));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterSounderWithBeacon:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.SounderBeacon, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderBeacon));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    // SounderBeaconRed is a separate slot type from SounderBeacon, so red and
                    // plain beacon sounders are shown or hidden independently.
                    case MenuStructure.MenuEvents.FilterSounderWithRedBeacon:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.SounderBeaconRed, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderBeaconRed));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterInfoSounderWithBeacon:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.InformationSounderBeacon, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.InformationSounderBeacon));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterDualDetector:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.DualDetector, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.DualDetector));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterCombinedSounderDetector:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.SounderDetector, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderDetector));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterCombinedSounderDetectorWithBeacon:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.SounderDetectorBeacon, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderDetectorBeacon));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    // SounderDetectorRedBeacon is likewise kept apart from SounderDetectorBeacon,
                    // each with its own visibility.
                    case MenuStructure.MenuEvents.FilterCombinedSounderDetectorWithRedBeacon:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.SounderDetectorRedBeacon, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SounderDetectorRedBeacon));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterIOUnit:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.DualIOUnit, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.DualIOUnit));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterDualAuxiliaryOutputModule:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.DualAuxiliaryOutputModule, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.DualAuxiliaryOutputModule));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterInformationDevice:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.InformationDevice, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.InformationDevice));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterRangeExtender:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.RangeExtender, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.RangeExtender));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterRemoteIndicator:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.RemoteIndicator, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.RemoteIndicator));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterSmartDoor:
                        {
                            DeviceFilterConstructor.SetSlotTypeVisibility(DeviceFilterConstructor.SlotType.SmartDoor, !DeviceFilterConstructor.IsVisibleType(DeviceFilterConstructor.SlotType.SmartDoor));

                            if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                            {
                                _TheWorkArea.RefreshView();
                            }
                        }
                        break;


                    // Deletion acts on whatever devices the configuration marks as selected. No
                    // confirmation is asked here, and this case does not touch IsDirty.
                    case MenuStructure.MenuEvents.DeleteDevice:
                        TheProject.TheConfig.DeleteSelectedDevices();
                        break;

                    case MenuStructure.MenuEvents.NewProject:
                        // The checks short-circuit, so IsOKToLoseChanges is read only when both
                        // TheProject and TheConfig exist. When it is false the project is left
                        // unchanged.
                        if (TheProject != null && TheProject.TheConfig != null && TheProject.TheConfig.IsOKToLoseChanges)
                        {
                            TheProject.New(_TheWorkArea);
                        }
                        break;

                    case MenuStructure.MenuEvents.LoadProject:
                        if (TheProject != null && TheProject.TheConfig != null && TheProject.TheConfig.IsOKToLoseChanges)
                        {
                            // When system configuration mode is on, it is switched off and the
                            // ConnectionSetup top-level menu is selected before the load starts.
                            if (TheProject.TheConfig.ViewSettings.SystemConfigEnabled)
                            {
                                TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                                SelectTopLevelEvent(MenuStructure.MenuLevelIndex.ConnectionSetup);
                            }

                            bool toView = true;

                            // Removing the handler before adding it keeps a single subscription
                            // however many loads are started. With one already attached, -= takes
                            // it off and += puts it back, so onNewProject still calls it once.
                            TheProject.TheConfig.onNewProject -= TheConfig_onNewProject;
                            TheProject.TheConfig.onNewProject += TheConfig_onNewProject;
                            // ProjectName is emptied before Load. Load receives true for toView
                            // and OnProjectLoaded as its completion callback.
                            TheProject.TheConfig.ProjectName = "";
                            TheProject.TheConfig.Load(toView, OnProjectLoaded);
                        }
                        break;

                    case MenuStructure.MenuEvents.SaveProject:
                        // SaveAs is used when there is no file name yet, when the file name
                        // without folder and extension equals the new-project label, or when
                        // ProjectName is null. Only a named, previously saved project is written
                        // straight back.
                        if (TheProject.TheConfig.ConfigFilename == null || Path.GetFileNameWithoutExtension(TheProject.TheConfig.ConfigFilename) == Properties.Resources.PageLabel_NewProject || TheProject.TheConfig.ProjectName == null)
                        {
                            TheProject.SaveAs();
                        }
                        else
                        {
                            // The full path joins FilePath and ConfigFilename with one backslash;
                            // for example, Projects and Site1.cfg give Projects\Site1.cfg.
                            TheProject.Save(TheProject.TheConfig.FilePath + "\\" + TheProject.TheConfig.ConfigFilename);
                        }

                        // The title is refreshed after either path with the current project name,
                        // file name and dirty state.
                        SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, TheProject.TheConfig.IsDirty);
                        break;

                    case MenuStructure.MenuEvents.SaveProjectAs:
                        TheProject.SaveAs();
                        break;

                    case MenuStructure.MenuEvents.NewConfig:
                        if (TheProject.TheConfig.IsOKToLoseChanges)
                        {
                            // The new configuration gets the new-project label plus the extension
                            // for the current project type. That extension comes from
                            // FileExtensions, indexed by the enum's integer value.
                            TheProject.TheConfig.New(TheProject, true, "000000");
                            TheProject.TheConfig.ConfigFilename = Properties.Resources.PageLabel_NewProject + "." + TheProject.TheConfig.FileExtensions[(int)TheProject.TheConfig.TheProjectType];
                            TheProject.TheConfig.IsDirty = true;
                            // The configuration is marked dirty so it counts as unsaved, and the
                            // menu bars are hidden while the new-configuration view is shown.
                            TheProject.MenuBarsVisible = false;
                            EnableView(new TELLERANewConfigView());
                        }
                        break;

                    // The print and bill-of-materials cases delegate straight to the configuration
                    // with no checks.
                    case MenuStructure.MenuEvents.PrintConfig:
                        TheProject.TheConfig.PrintConfig();
                        break;

                    case MenuStructure.MenuEvents.PrintBOMReport:
                        TheProject.TheConfig.PrintBOMReport();
                        break;

                    case MenuStructure.MenuEvents.SaveBOMReport:
                        TheProject.TheConfig.SaveBOMReport();
                        break;

                    // SaveConfigAs runs first, and the wizard view is shown only after it returns.
                    case MenuStructure.MenuEvents.EmptyNewConfig:
                        TheProject.TheConfig.SaveConfigAs();
                        EnableView(new TELLERANewWizardConfigView());
                        break;

                    case MenuStructure.MenuEvents.CopyNewConfig:
                        // The current file and project names are copied into the Original
                        // properties before Load runs, so they keep the values from before the
                        // load.
                        TheProject.TheConfig.OriginalConfigFilename = TheProject.TheConfig.ConfigFilename;
                        TheProject.TheConfig.OriginalProjectName = TheProject.TheConfig.ProjectName;
                        // Only TheConfig_onCopyProject is removed and re-added here. A
                        // TheConfig_onNewProject handler attached by an earlier load stays on
                        // onNewProject as well. Load gets no completion callback on this path.
                        TheProject.TheConfig.onNewProject -= TheConfig_onCopyProject;
                        TheProject.TheConfig.onNewProject += TheConfig_onCopyProject;
                        TheProject.TheConfig.Load(true, null);
                        break;


                    case MenuStructure.MenuEvents.ImportConfig:
                        if (TheProject.TheConfig.IsOKToLoseChanges)
                        {
                            // The limit is set before the import is attempted and stays at 1
                            // whether or not the import succeeds.
                            NumberOfConfigsSupported = 1; //limit importing to a single CIE for now

                            // Import is given the fixed name project.xml. On false nothing is
                            // shown here. On true the title, a new matrix view, the menu bars and
                            // a cleared NextEvent follow, and the success dialog names
                            // ImportFilename.
                            if (TheProject.TheConfig.Import("project.xml"))
                            {
                                SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, TheProject.TheConfig.IsDirty);
                                EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));

                                TheProject.MenuBarsVisible = true;

                                NextEvent = MenuStructure.MenuEvents.None;

                                new ModalDialog(Properties.Resources.MessageBox_ImportMessage + TheProject.TheConfig.ImportFilename, Properties.Resources.MessageBox_ImportSuccess);
                            }
                        }

                        break;

                    case MenuStructure.MenuEvents.ExportConfig:
                        // Export is also gated on IsOKToLoseChanges; when that check refuses,
                        // neither dialog is shown.
                        if (TheProject.TheConfig.IsOKToLoseChanges)
                        {
                            if (TheProject.TheConfig.Export())
                            {
                                new ModalDialog(Properties.Resources.MessageBox_ExportMessage + TheProject.TheConfig.ExportFilename, Properties.Resources.MessageBox_ExportSuccess);
                            }
                            else
                            {
                                new ModalDialog(Properties.Resources.MessageBox_ExportFailMessage, Properties.Resources.MessageBox_ExportFail);
                            }
                        }

                        break;

                    // System diagnostics clears all eight view flags. The view is refreshed in
                    // place when _TheWorkArea.ToString() names the matrix or plan view, and
                    // replaced by a new matrix view otherwise.
                    case MenuStructure.MenuEvents.SystemDiagnostics:
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        switch (_TheWorkArea.ToString())
                        {
                            case "QuadeTo.TELLERAMatrixViewNew":
                            case "QuadeTo.TELLERAPlanViewNew":
                                _TheWorkArea.RefreshView();
                                break;
                            default:
                                EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                                break;
                        }
                        break;

                    case MenuStructure.MenuEvents.LoadConfig:
                        if (TheProject.TheConfig.IsOKToLoseChanges)
                        {
                            // The same remove-then-add pattern keeps one TheConfig_onNewProject
                            // subscription. Only when LoadConfig(null) returns true are the title
                            // and a new matrix view set.
                            TheProject.TheConfig.onNewProject -= TheConfig_onNewProject;
                            TheProject.TheConfig.onNewProject += TheConfig_onNewProject;

                            if (TheProject.TheConfig.LoadConfig(null))
                            {
                                SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, TheProject.TheConfig.IsDirty);
                                EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.SaveConfig:
                        // SaveAs receives IsDefaultName as its argument; this case makes no other
                        // checks.
                        TheProject.SaveAs(TheProject.TheConfig.IsDefaultName);
                        break;

                    case MenuStructure.MenuEvents.SaveConfigAs:
                        TheProject.TheConfig.SaveConfigAs();
                        break;

                    case MenuStructure.MenuEvents.ImportGraphicsImage:
                        // Importing and toggling the background image act on the configuration and
                        // its plan view settings, not on the current view object.
                        TheProject.TheConfig.ShowPage(new ImportPlanViewImages());
                        break;

                    case MenuStructure.MenuEvents.ToggleGraphicsImage:
                        TheProject.TheConfig.PlanViewSettings.ToggleBackground();
                        break;

                    // The as-cast with ?. makes ConfigureFloors, and SavePlanView below, do
                    // nothing unless TheConfig.CurrentView is a plan view. No message is shown in
                    // that case.
                    case MenuStructure.MenuEvents.ConfigureFloors:
                        (TheProject.TheConfig.CurrentView as TELLERAPlanViewNew)?.ConfigureFloors();
                        break;

                    case MenuStructure.MenuEvents.SavePlanView:
                        (TheProject.TheConfig.CurrentView as TELLERAPlanViewNew)?.SavePlanView();
                        break;

                    case MenuStructure.MenuEvents.ShowMatrixView:
                        // SetBusyState runs before the view is built. SystemConfigEnabled is
                        // cleared after EnableView, so a caller that wants it on, such as
                        // SystemConfiguration, must set it after this case has run.
                        SetBusyState();
                        EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        SetScreenMenuSelection(MenuStructure.MenuEvents.ShowMatrixView);
                        TheProject.MenuBarsVisible = true;
                        break;

                    case MenuStructure.MenuEvents.ShowPlanView:
                        SetBusyState();
                        // All overlay and monitor flags except SystemConfigEnabled are cleared
                        // before the new plan view is built. SystemConfigEnabled is cleared after
                        // it, and then the Views menu level is redrawn.
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        SetScreenMenuSelection(MenuStructure.MenuEvents.ShowPlanView);
                        TheProject.MenuBarsVisible = true;

                        UpdateMenuDisplay((int)MenuStructure.MenuLevelIndex.Views);
                        break;

                    case MenuStructure.MenuEvents.ShowIsometricView:
                        // Only the menu selection changes; no view is built for the isometric
                        // event.
                        SetScreenMenuSelection(MenuStructure.MenuEvents.ShowIsometricView);
                        break;

                    case MenuStructure.MenuEvents.ShowGridView:
                        SetBusyState();
                        // The grid editor is shown through ShowPage rather than EnableView. It
                        // receives the comms stream, which is null when no panel is connected.
                        TheProject.TheConfig.ShowPage(new TELLERADeviceGridEditor(TheProject.TheConfig, TheProject.TheCommsStream));
                        SetScreenMenuSelection(MenuStructure.MenuEvents.ShowGridView);
                        break;

                    case MenuStructure.MenuEvents.ShowTreeView:
                        SetBusyState();
                        // The tree view gets the same Views-level menu redraw as the plan view
                        // after its selection is set.
                        EnableView(new TELLERAConfigTree());
                        SetScreenMenuSelection(MenuStructure.MenuEvents.ShowTreeView);
                        UpdateMenuDisplay((int)MenuStructure.MenuLevelIndex.Views);
                        break;

                    case MenuStructure.MenuEvents.EditDevice:
                        // With exactly one selection, that device is edited, or the CIE editor
                        // opens when the device is a CIE. With none or several selected, for
                        // example three, the CIE editor opens. A view that is neither plan nor
                        // matrix gets only the menu selection.
                        if (_TheWorkArea is TELLERAPlanViewNew theWorkArea)
                        {
                            if (theWorkArea.SelectedDevices != null && theWorkArea.SelectedDevices.Count == 1)
                            {
                                // This break leaves the whole switch, so a null entry skips
                                // SetScreenMenuSelection as well.
                                if(theWorkArea.SelectedDevices[0] is null)
                                {
                                    break;
                                }

                                // For a selected CIE the editor is opened on GetCIEDevice(), not
                                // on the selected object itself.
                                if (theWorkArea.SelectedDevices[0] is CaldaTia.CIE)
                                {
                                    TheProject.TheConfig.ViewAndEditCIE(TheProject.TheConfig.GetCIEDevice());
                                }
                                else
                                {
                                    // In the plan view only the device path shows the menu bars;
                                    // the matrix branch below shows them for the CIE path too.
                                    TheProject.TheConfig.ViewAndEditDevice(theWorkArea.SelectedDevices[0]);
                                    TheProject.MenuBarsVisible = true;
                                }
                            }
                            else
                            {
                                TheProject.TheConfig.ViewAndEditCIE(TheProject.TheConfig.GetCIEDevice());
                            }
                        }
                        else if (_TheWorkArea is TELLERAMatrixViewNew areaNew)
                        {
                            if (areaNew.SelectedDevices != null && areaNew.SelectedDevices.Count == 1)
                            {
                                if (areaNew.SelectedDevices[0] is null)
                                {
                                    break;
                                }

                                if (areaNew.SelectedDevices[0] is CaldaTia.CIE)
                                {
                                    // The matrix view shows the menu bars after the CIE editor,
                                    // which the plan view branch above does not do.
                                    TheProject.TheConfig.ViewAndEditCIE(TheProject.TheConfig.GetCIEDevice());
                                    TheProject.MenuBarsVisible = true;
                                }
                                else
                                {
                                    TheProject.TheConfig.ViewAndEditDevice(areaNew.SelectedDevices[0]);
                                    TheProject.MenuBarsVisible = true;
                                }
                            }
                            else
                            {
                                TheProject.TheConfig.ViewAndEditCIE(TheProject.TheConfig.GetCIEDevice());
                            }
                        }

                        // Runs for every EditDevice outcome except a null selected entry,
                        // including when the view is neither plan nor matrix.
                        SetScreenMenuSelection(MenuStructure.MenuEvents.EditDevice);
                        break;

                    case MenuStructure.MenuEvents.PathEstimation:
                        // Sets ShowPathEstimate and clears the other seven flags. A new plan view
                        // is always built, its background redrawn through RedoBackground, the
                        // screen menu selection cleared and _TheWorkArea refreshed.
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = true;
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        EnableView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                        TheProject.MenuBarsVisible = true;
                        TheProject.TheConfig.PlanViewSettings.RedoBackground();
                        SetScreenMenuSelection(MenuStructure.MenuEvents.None);
                        _TheWorkArea.RefreshView();
                        break;

                    case MenuStructure.MenuEvents.ShowBOM:

                        EnableView(new TELLERA_ProductCodeView());

                        break;

                    case MenuStructure.MenuEvents.PathEstimationNew:
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = true;
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        // GetType compares exact types, so an existing TELLERAEstimateView is
                        // reused and only refreshed. TheCurrentView must be set here: GetType on
                        // null throws NullReferenceException, which the outer catch does not
                        // handle.
                        if (TheCurrentView.GetType() != typeof(TELLERAEstimateView))
                        {
                            EnableView(new TELLERAEstimateView());
                            TheProject.MenuBarsVisible = true;
                        }
                        SetScreenMenuSelection(MenuStructure.MenuEvents.None);
                        _TheWorkArea.RefreshView();
                        break;

                    case MenuStructure.MenuEvents.PathEstimationLinkBudget:
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = true;
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        // Same reuse test for the link-budget estimate view. A TELLERAEstimateView
                        // left open from the case above counts as a different type and is
                        // replaced.
                        if (TheCurrentView.GetType() != typeof(TELLERAEstimateViewLinkBudget))
                        {
                            EnableView(new TELLERAEstimateViewLinkBudget());
                            TheProject.MenuBarsVisible = true;
                        }
                        SetScreenMenuSelection(MenuStructure.MenuEvents.None);
                        _TheWorkArea.RefreshView();
                        break;


                    case MenuStructure.MenuEvents.SearchForCIEs:
                        // A search starts only when no comms stream is open. Otherwise a warning
                        // is shown and the existing connection is left as it is.
                        if (TheProject.TheCommsStream == null)
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;
                            // The wizard receives the current view and ValidSerialPorts and
                            // becomes the current view.
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);
                            // On a newly created form the -= removes nothing. This is the same
                            // remove-then-add pattern used wherever a wizard is wired to
                            // SearchForCIEs_OnCommPortConnected.
                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;

                        }
                        else
                        {
                            new ModalDialog(Properties.Resources.WarningMessage_007, Properties.Resources.WarningMessage_000);
                        }

                        break;

                    case MenuStructure.MenuEvents.ConnectToCIEWizard:
                        if (TheProject.TheCommsStream == null)
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;
                            // Unlike the plain search, this path first resets TheConfig to a new
                            // configuration and passes null as the wizard's view. The warning for
                            // an open stream uses the notification title instead of
                            // WarningMessage_000.
                            TheProject.TheConfig.New(TheProject, true, "000000");
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(null, ValidSerialPorts);
                            EnableView(SearchCIEForm);

                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else
                        {
                            new ModalDialog(Properties.Resources.WarningMessage_007, Properties.Resources.MessageBox_Notification_Title);
                        }

                        break;

                    case MenuStructure.MenuEvents.SystemSettings:
                        // The project settings editor is given the configuration together with
                        // AutoSaveTime, DistanceUnits and CompactTree.
                        TheProject.TheConfig.ConfigProjectSettings(TheProject.TheConfig, AutoSaveTime, DistanceUnits, CompactTree);
                        break;


                    case MenuStructure.MenuEvents.EditArcOptions:
                        // The ARC options editor gets the configuration and ValidARCNames;
                        // EditARCOptions_OnOK is attached after construction.
                        UIComponents.WPF.ARCOptionsEditor ArcNameEditor = new UIComponents.WPF.ARCOptionsEditor(TheProject.TheConfig, ValidARCNames);
                        ArcNameEditor.onOK += EditARCOptions_OnOK;
                        break;

                    case MenuStructure.MenuEvents.ConnectCIE:
                        if (TheProject.TheCommsStream == null)
                        {
                            //Only connect if exactly one is listed. Each entry is a panel that answered on a port the
                            //search could open, so with several the user picks one in the search wizard; the menu
                            //greys Connect out then.
                            if (SerialCIEsList.Count() == 1)
                            {
                                // The pin-code dialog is titled with the single entry's Title, and
                                // the connection carries on from its onOK or onCancel handler.
                                // With a count other than 1 this case does nothing.
                                UIComponents.WPF.PinCode NewPinCodeDialogBox = new UIComponents.WPF.PinCode(TheProject.TheConfig, SerialCIEsList[0].Title);
                                NewPinCodeDialogBox.onOK += NewPinCodeDialogBox_onOK;
                                NewPinCodeDialogBox.onCancel += NewPinCodeDialogBox_onCancel;
                            }
                        }
                        else
                        {
                            new ModalDialog(Properties.Resources.WarningMessage_007, Properties.Resources.WarningMessage_000);
                        }

                        break;

                    case MenuStructure.MenuEvents.DisconnectCIE:
                    // DisconnectGPRS takes these steps inside the try. Unlike the early disconnect
                    // at the top, it is turned away while the channel is busy, is logged, and is
                    // followed by the monitor-flag update.
                    case MenuStructure.MenuEvents.DisconnectGPRS:
                        SetBusyState();
                        DisconnectComms();
                        CurrentUser = new BrabeTra.User("Service_User", new CaldaTia.StructuredText("SERVICE", 18u, CaldaTia.TextValidator.PanelTextValidator, CaldaTia.TextValidator.ValidCharacters), BrabeTra.AccessLevels.AccessLevel3);
                        EnableBootloaderMenus(true);
                        break;

                    case MenuStructure.MenuEvents.TimeoutCIE:
                        if (TheProject.TheCommsStream != null)
                        {
                            // The panel name is read before Close, so the message can still name
                            // it. With no stream, the timeout event does nothing.
                            string DisplayMessage = " " + TheProject.TheCommsStream.ConnectedPanel + " ";
                            TheProject.TheCommsStream.Close();
                            // UpdateCIENumber is queued on the dispatcher with an empty name,
                            // false and RANGE_UNKNOWN, so it runs after this call returns.
                            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new UpdateConnectButton(UpdateCIENumber), "", false, (int)CaldaTia.StatusRanges.RANGE_UNKNOWN);
                            // The near-timeout box from TimeoutCIEin1 and the single progress form
                            // are closed if they exist, so neither stays on screen after the link
                            // is closed.
                            if (mb_NearTimeout != null)
                            {
                                mb_NearTimeout.Close();
                            }
                            if (ProgressFormSingle != null)
                            {
                                ProgressFormSingle.Finished();
                            }

                            // Both transfer flags and StartToWrite are cleared because read,
                            // write and signal updates refuse to start while one is set. Left set
                            // after a timeout, they would block every later transfer.
                            StartToWrite = false;
                            // The download flag is cleared without a log entry, unlike the upload
                            // flag below.
                            if (TalvoMex.CIEComms.DownloadAllDevicesToCIE.InProgress)
                                TalvoMex.CIEComms.DownloadAllDevicesToCIE.InProgress = false;

                            if (TalvoMex.CIEComms.UploadAllDevicesFromCIE.InProgress)
                            {
                                try
                                {
                                    TalvoMex.CIEComms.UploadAllDevicesFromCIE.InProgress = false;
                                    // The exception is thrown and caught on the spot only so that
                                    // WriteErrorLog records that the upload flag was reset; it
                                    // never leaves this block.
                                    throw new Exception("UploadAllDevicesFromCIE.InProgress = false");
                                }
                                catch (Exception ex)
                                {
                                    SELTETIA.Helpers.WriteErrorLog(ex);
                                }
                            }

                            // The timeout message is built from two resources around the panel
                            // name, which has a space on each side.
                            new UIComponents.WPF.TELLERAMessageBox(TheProj.TheConfig, Properties.Resources.MessageBox_Connected + DisplayMessage + Properties.Resources.MessageBox_Timeout, Properties.Resources.MessageBox_ConnectionTimeout);
                        }

                        break;

                    case MenuStructure.MenuEvents.TimeoutCIEin1:
                        if (TheProject.TheCommsStream != null)
                        {
                            string DisplayMessage = " " + TheProject.TheCommsStream.ConnectedPanel + " ";
                            // The warning box is kept in mb_NearTimeout so that a later TimeoutCIE
                            // can close it; Mb_NearTimeout_OnClick is attached to its OnClick.
                            mb_NearTimeout = new UIComponents.WPF.TELLERAMessageBox(TheProj.TheConfig, Properties.Resources.MessageBox_Connected + DisplayMessage + Properties.Resources.MessageBox_Timeout1, QuadeTo.UIComponents.WPF.TELLERAMessageBox.MessageBoxButtons.OK, Properties.Resources.MessageBox_ConnectionTimeout1, false, false, null, null, false, true);
                            mb_NearTimeout.OnClick += Mb_NearTimeout_OnClick;
                        }
                        break;

                    case MenuStructure.MenuEvents.ReadConfigFromPanel:
                        // The wizard path sets NextEvent to this event. Clearing it on entry means
                        // a deferred request does not stay pending once the case runs.
                        if (NextEvent == MenuStructure.MenuEvents.ReadConfigFromPanel)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        // The connection test and the bootloader name use
                        // TheCIEComms.TheCommsStream, while GetSoftwarePackage is given
                        // TheProject.TheCommsStream.
                        if (TheProject.TheCIEComms != null && TheProject.TheCIEComms.TheCommsStream != null)
                        {
                            // A panel that reports the name BOOTLOADER is not read.
                            // EnableBootloaderMenus(false) is called and a warning is shown
                            // instead.
                            if (TheProject.TheCIEComms.TheCommsStream.ConnectedPanelName == "BOOTLOADER")
                            {
                                EnableBootloaderMenus(false);
                                new ModalDialog(Properties.Resources.WarningMessage_011, Properties.Resources.WarningMessage_012);
                            }
                            else
                            {
                                EnableBootloaderMenus(true);
                                // A read starts only when no download or upload is running and
                                // IsOKToLoseChanges allows it. The follow-up runs in
                                // GetPackage_OnResult_Upload when GetSoftwarePackage raises
                                // OnResult.
                                if (!TalvoMex.CIEComms.DownloadAllDevicesToCIE.InProgress && !TalvoMex.CIEComms.UploadAllDevicesFromCIE.InProgress)
                                {
                                    if (TheProject.TheConfig.IsOKToLoseChanges)
                                    {
                                        this.Cursor = System.Windows.Input.Cursors.Wait;

                                        TalvoMex.CIEComms.GetSoftwarePackage newGetPackage = new TalvoMex.CIEComms.GetSoftwarePackage(TheProject.TheCommsStream);
                                        newGetPackage.OnResult += GetPackage_OnResult_Upload;
                                    }
                                }
                                else if (TalvoMex.CIEComms.DownloadAllDevicesToCIE.InProgress)
                                {
                                    ShowModalDialog(MoreTextStrings.Error_DownloadBusy, Properties.Resources.ErrorMessage_000);
                                }
                                else if (TalvoMex.CIEComms.UploadAllDevicesFromCIE.InProgress)
                                {
                                    ShowModalDialog(MoreTextStrings.Error_UploadBusy, Properties.Resources.ErrorMessage_000);
                                }
                            }
                        }
                        else
                        {
                            // With no connection, the wizard is built, NextEvent is set and the
                            // handler is wired before the view is shown, the reverse of the order
                            // used by SearchForCIEs.
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);

                            NextEvent = MenuStructure.MenuEvents.ReadConfigFromPanel;

                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;

                            EnableView(SearchCIEForm);
                        }

                        break;

                    case MenuStructure.MenuEvents.WriteConfigToPanel:
                        if (NextEvent == MenuStructure.MenuEvents.WriteConfigToPanel)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        // StartToWrite keeps a second write from starting while one is under way.
                        // It is set before any other check. It is reset to false on the paths that
                        // do not start a download: the wizard path, the bootloader path and the two
                        // transfer-busy paths. After InitiateDownload it stays true. A repeat
                        // request while it is true shows the download-busy message.
                        if (!StartToWrite)
                        {
                            StartToWrite = true;
                            if (!TalvoMex.CIEComms.DownloadAllDevicesToCIE.InProgress && !TalvoMex.CIEComms.UploadAllDevicesFromCIE.InProgress)
                            {
                                // With no stream, the wizard opens, NextEvent records the write
                                // request, and the handler is wired.
                                if (TheProject.TheCommsStream == null)
                                {
                                    ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                                    EnableView(SearchCIEForm);
                                    NextEvent = MenuStructure.MenuEvents.WriteConfigToPanel;
                                    StartToWrite = false;
                                    SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                                    SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;

                                }
                                else if (TheProject.TheCommsStream.ConnectedPanelName == "BOOTLOADER")
                                {
                                    // A panel in bootloader mode is not written to;
                                    // EnableBootloaderMenus(false) and a warning replace the
                                    // download.
                                    EnableBootloaderMenus(false);
                                    new ModalDialog(Properties.Resources.WarningMessage_011, Properties.Resources.WarningMessage_012);
                                    StartToWrite = false;
                                }
                                else
                                {
                                    EnableBootloaderMenus(true);
                                    // InitiateDownload receives the stream and the configuration.
                                    // StartToWrite is not cleared here, so later write requests
                                    // show the busy message until something resets it, as
                                    // TimeoutCIE does.
                                    InitiateDownload(TheProject.TheCommsStream, TheProject.TheConfig);
                                }
                            }
                            else if (TalvoMex.CIEComms.DownloadAllDevicesToCIE.InProgress)
                            {
                                ShowModalDialog(MoreTextStrings.Error_DownloadBusy, Properties.Resources.ErrorMessage_000);
                                StartToWrite = false;
                            }
                            else if (TalvoMex.CIEComms.UploadAllDevicesFromCIE.InProgress)
                            {
                                ShowModalDialog(MoreTextStrings.Error_UploadBusy, Properties.Resources.ErrorMessage_000);
                                StartToWrite = false;
                            }
                        }
                        else
                        {
                            ShowModalDialog(MoreTextStrings.Error_DownloadBusy, Properties.Resources.ErrorMessage_000);
                        }

                        break;

                    case MenuStructure.MenuEvents.ViewEventLog:
                        // An event log view still InProgress is kept and no view change happens.
                        // Otherwise a fresh log view replaces any earlier one.
                        if (NewEventLog == null || !NewEventLog.InProgress)
                        {
                            NewEventLog = new TELLERAEventLog();
                            EnableView(NewEventLog);
                            TheProject.MenuBarsVisible = true;
                        }
                        break;

                    case MenuStructure.MenuEvents.ShowConnectionHistory:
                        // Each connection-history request builds a new log view and keeps it in
                        // NewConnectionLog for the filter event.
                        NewConnectionLog = new TELLERAConnectionLog();
                        EnableView(NewConnectionLog);
                        TheProject.MenuBarsVisible = true;
                        break;
                    case MenuStructure.MenuEvents.FetchEventLogs:
                        if (NewEventLog == null || !NewEventLog.InProgress)
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;

                            if (NextEvent == MenuStructure.MenuEvents.FetchEventLogs)
                            {
                                NextEvent = MenuStructure.MenuEvents.None;
                            }

                            // An empty log view with LogLineCount 0 is shown before the connection
                            // is checked. With no stream, the wizard then replaces it as the
                            // current view.
                            NewEventLog = new TELLERAEventLog() { LogLineCount = 0 };
                            EnableView(NewEventLog);
                            TheProject.MenuBarsVisible = true;

                            if (TheProject.TheCommsStream == null)
                            {
                                ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                                EnableView(SearchCIEForm);
                                NextEvent = MenuStructure.MenuEvents.FetchEventLogs;
                                SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                                SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                            }
                            else if (!TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                            {
                                // Fetching starts with GetCIEIdent; the follow-up runs in
                                // GetEventLogFromCIE, attached to its OnResult.
                                TalvoMex.CIEComms.GetCIEIdent GetIdent = new TalvoMex.CIEComms.GetCIEIdent(TheProject.TheCommsStream, TheProject.TheConfig);
                                GetIdent.OnResult += GetEventLogFromCIE;
                            }
                            else
                            {
                                // A busy channel only records the request in NextEvent; no message
                                // is shown.
                                NextEvent = MenuStructure.MenuEvents.FetchEventLogs;
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.FilterEventLogs:
                        // Filter, save and print do nothing through the ?. calls when no event log
                        // or connection log view has been created.
                        NewEventLog?.OpenEventLogSearch();
                        break;

                    case MenuStructure.MenuEvents.FilterConnectionEvents:
                        NewConnectionLog?.OpenEventLogSearch();
                        break;

                    case MenuStructure.MenuEvents.SaveEventLogs:
                        NewEventLog?.SaveEvents();
                        break;

                    case MenuStructure.MenuEvents.LoadEventLogs:
                        // Loading always builds and shows a new log view and then loads into it,
                        // replacing NewEventLog even if a fetch was still InProgress.
                        NewEventLog = new TELLERAEventLog();
                        EnableView(NewEventLog);
                        NewEventLog.LoadEvents();
                        break;

                    case MenuStructure.MenuEvents.PrintEventLogs:
                        NewEventLog?.PrintEvents();
                        break;

                    case MenuStructure.MenuEvents.CompareConfig:
                        // Each compare case builds a new diff tool from the comms stream, which
                        // may be null, and the kind of comparison; NewDiff holds only the latest
                        // one.
                        NewDiff = new TELLERAConfigDiffTool(TheProject.TheCommsStream, CaldaTia.DiffType.Configuration);
                        EnableView(NewDiff);
                        break;

                    case MenuStructure.MenuEvents.CompareSignals:
                        NewDiff = new TELLERAConfigDiffTool(TheProject.TheCommsStream, CaldaTia.DiffType.SignalStatus);
                        EnableView(NewDiff);
                        break;

                    case MenuStructure.MenuEvents.CompareStatus:
                        NewDiff = new TELLERAConfigDiffTool(TheProject.TheCommsStream, CaldaTia.DiffType.FaultStatus);
                        EnableView(NewDiff);
                        break;

                    case MenuStructure.MenuEvents.CompareBackupPaths:
                        NewDiff = new TELLERAConfigDiffTool(TheProject.TheCommsStream, CaldaTia.DiffType.BackupPaths);
                        EnableView(NewDiff);
                        break;

                    case MenuStructure.MenuEvents.SelectDevices:

                        // Only plan and matrix views support select-all. For any other ToString
                        // result this event does nothing.
                        switch (_TheWorkArea.ToString())
                        {
                            case "QuadeTo.TELLERAPlanViewNew":
                                ((TELLERAPlanViewNew)_TheWorkArea).SelectAllDevices();
                                break;
                            case "QuadeTo.TELLERAMatrixViewNew":
                                ((TELLERAMatrixViewNew)_TheWorkArea).SelectAllDevices();
                                break;
                        }
                        break;

                    case MenuStructure.MenuEvents.DeselectAllDevices:
                        // Selected is cleared on every device and the CIE in the configuration
                        // first. Then the current plan or matrix view clears its own selection.
                        foreach (CaldaTia.TELLERABasicDevice Device in TheProject.TheConfig.GetAllDevicesAndCIE())
                        {
                            Device.Selected = false;
                        }

                        switch (_TheWorkArea.ToString())
                        {
                            case "QuadeTo.TELLERAPlanViewNew":
                                ((TELLERAPlanViewNew)_TheWorkArea).DeselectAllDevices();
                                break;
                            case "QuadeTo.TELLERAMatrixViewNew":
                                ((TELLERAMatrixViewNew)_TheWorkArea).DeselectAllDevices();
                                break;
                        }
                        break;

                    case MenuStructure.MenuEvents.UpdateSignals:

                        // The wait cursor is set before any check, so it is already showing on the
                        // wizard, busy and transfer-busy paths too.
                        this.Cursor = System.Windows.Input.Cursors.Wait;

                        if (NextEvent == MenuStructure.MenuEvents.UpdateSignals)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);
                            NextEvent = MenuStructure.MenuEvents.UpdateSignals;
                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TalvoMex.CIEComms.DownloadAllDevicesToCIE.InProgress)
                        {
                            ShowModalDialog(MoreTextStrings.Error_DownloadBusy, Properties.Resources.ErrorMessage_000);
                        }
                        else if (TalvoMex.CIEComms.UploadAllDevicesFromCIE.InProgress)
                        {
                            ShowModalDialog(MoreTextStrings.Error_UploadBusy, Properties.Resources.ErrorMessage_000);
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.UpdateSignals;
                        }
                        else
                        {
                            // Every device's signal levels are zeroed and its status set to
                            // Unknown before the view is redrawn, so readings from an earlier
                            // update do not show while new ones are fetched.
                            foreach (CaldaTia.TELLERABasicDevice Device in TheProject.TheConfig.GetAllDevices())
                            {
                                Device.SignalLevelIn = 0;
                                Device.SignalLevelOut = 0;
                                Device.SignalStatus = (CaldaTia.SignalState)CaldaTia.SignalSetting.Unknown;
                            }
                            TheProject.TheConfig.CurrentView.RefreshView();

                            // UIWaitTimer is a System.Timers.Timer with an interval of ONE_SECOND.
                            // Its Elapsed handler runs on a thread-pool thread, not the UI thread,
                            // and with the default AutoReset it fires every interval until
                            // stopped.
                            UIWaitTimer = new System.Timers.Timer(ONE_SECOND);
                            UIWaitTimer.Elapsed += UIWaitTimer_UpdateSignals;
                            UIWaitTimer.Start();
                        }
                        break;

                    case MenuStructure.MenuEvents.UpdateDailyMax:

                        if (NextEvent == MenuStructure.MenuEvents.UpdateDailyMax)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);

                            EnableView(SearchCIEForm);

                            NextEvent = MenuStructure.MenuEvents.UpdateDailyMax;

                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.UpdateDailyMax;
                        }
                        else
                        {
                            // Daily maxima are requested only for the devices selected in the plan
                            // or matrix view, with the work area passed along. With no selection,
                            // a warning is shown and the view refocused and refreshed, and the
                            // plan view also redraws its links. Other views do nothing.
                            switch (_TheWorkArea.ToString())
                            {
                                case "QuadeTo.TELLERAPlanViewNew":
                                    if (((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices != null && ((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                                    {
                                        new TalvoMex.CIEComms.GetDeviceDailyMax(TheProject.TheCommsStream, ((TELLERAPlanViewNew)_TheWorkArea).SelectedDevices, _TheWorkArea);
                                    }
                                    else
                                    {
                                        if (_TheWorkArea != null)
                                        {
                                            new ModalDialog(Properties.Resources.WarningMessage_008, Properties.Resources.WarningMessage_000);
                                            ((TELLERAPlanViewNew)_TheWorkArea).Focus();
                                            ((TELLERAPlanViewNew)_TheWorkArea).RefreshView();
                                            ((TELLERAPlanViewNew)_TheWorkArea).RefreshLinks();
                                        }
                                    }
                                    break;
                                case "QuadeTo.TELLERAMatrixViewNew":
                                    if (((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices != null && ((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices.Count > 0)
                                    {
                                        new TalvoMex.CIEComms.GetDeviceDailyMax(TheProject.TheCommsStream, ((TELLERAMatrixViewNew)_TheWorkArea).SelectedDevices, _TheWorkArea);
                                    }
                                    else
                                    {
                                        new ModalDialog(Properties.Resources.WarningMessage_008, Properties.Resources.WarningMessage_000);
                                        ((TELLERAMatrixViewNew)_TheWorkArea).Focus();
                                        ((TELLERAMatrixViewNew)_TheWorkArea).RefreshView();
                                    }
                                    break;
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.UpdateDeviceStatus:

                        this.Cursor = System.Windows.Input.Cursors.Wait;

                        if (NextEvent == MenuStructure.MenuEvents.UpdateDeviceStatus)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);
                            NextEvent = MenuStructure.MenuEvents.UpdateDeviceStatus;
                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.UpdateDeviceStatus;
                        }
                        else
                        {
                            // Fault status is cleared on every device and the view is redrawn
                            // before the one-second timer starts UIWaitTimer_UpdateStatus.
                            foreach (CaldaTia.TELLERABasicDevice Device in TheProject.TheConfig.GetAllDevices())
                            {
                                Device.FaultStatus.Clear();
                            }
                            TheProject.TheConfig.CurrentView.RefreshView();
                            UIWaitTimer = new System.Timers.Timer(ONE_SECOND);
                            UIWaitTimer.Elapsed += UIWaitTimer_UpdateStatus;
                            UIWaitTimer.Start();
                        }
                        break;

                    case MenuStructure.MenuEvents.EditZones:
                        // Zone, group and site editors are shown through ShowPage; the three false
                        // arguments are passed as they stand.
                        TheProject.TheConfig.ShowPage(new TELLERAZoneNameEditorNew(TheProject.TheConfig, false, false, false));
                        break;

                    case MenuStructure.MenuEvents.EditGroups:
                        TheProject.TheConfig.ShowPage(new TELLERAGroupNameEditorNew(TheProject.TheConfig, false, false, false));
                        break;

                    case MenuStructure.MenuEvents.ConfigureSiteData:
                        TheProject.TheConfig.ShowPage(new TELLERAConfigureSiteData());
                        break;

                    case MenuStructure.MenuEvents.PanelTest:

                        if (NextEvent == MenuStructure.MenuEvents.PanelTest)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);

                            NextEvent = MenuStructure.MenuEvents.PanelTest;

                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.PanelTest;
                        }
                        else
                        {
                            // The lamp test is sent through the open stream; LampTestPacket_OnSent
                            // is attached to its OnSent event.
                            TalvoMex.CIEComms.LampTest test = new TalvoMex.CIEComms.LampTest(TheProject.TheCommsStream);
                            test.OnSent += LampTestPacket_OnSent;
                        }

                        break;

                    case MenuStructure.MenuEvents.UserInterfaceViewer:

                        if (NextEvent == MenuStructure.MenuEvents.UserInterfaceViewer)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        this.Cursor = System.Windows.Input.Cursors.Wait;
                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);
                            NextEvent = MenuStructure.MenuEvents.UserInterfaceViewer;
                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.UserInterfaceViewer;
                        }
                        else
                        {
                            // Only on this connected path is the cursor set back to Arrow, after
                            // the panel view has been shown.
                            NewPanelView = new UserInterfaceView(TheProject.TheCommsStream);
                            EnableView(NewPanelView);
                            this.Cursor = System.Windows.Input.Cursors.Arrow;
                        }

                        break;

                    case MenuStructure.MenuEvents.SetTimeDate:

                        if (NextEvent == MenuStructure.MenuEvents.SetTimeDate)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);

                            NextEvent = MenuStructure.MenuEvents.SetTimeDate;

                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.SetTimeDate;
                        }
                        else
                        {
                            bool add = true;
                            // SystemTimeOffset is reset to a zero TimeSpan before it is passed to
                            // SetTimeDate together with TimeZoneIndex and add set to true.
                            TheProject.TheConfig.SystemTimeOffset = new TimeSpan(0);
                            TalvoMex.CIEComms.SetTimeDate newTime = new TalvoMex.CIEComms.SetTimeDate(TheProject.TheCommsStream, TheProject.TheConfig.TimeZoneIndex, TheProject.TheConfig.SystemTimeOffset, add);
                            newTime.OnEvent += SetTime_OnEvent;

                            // The message box opens straight away and does not wait for
                            // SetTime_OnEvent.
                            new UIComponents.WPF.TELLERAMessageBox(TheProject.TheConfig, MoreTextStrings.MessageBox_TimeSetting, MoreTextStrings.MessageBox_TimeSetTitle);
                        }

                        break;

                    case MenuStructure.MenuEvents.SetDateFormat:
                        if (NextEvent == MenuStructure.MenuEvents.SetDateFormat)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        this.Cursor = System.Windows.Input.Cursors.Wait;
                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);
                            NextEvent = MenuStructure.MenuEvents.SetDateFormat;
                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.SetDateFormat;
                        }
                        else if (TheProject.TheConfig.UpdateCIETime)
                        {
                            // Only when UpdateCIETime is true is the CIE device's own
                            // SysTimeDateFormat sent; otherwise WarningMessage_006 is shown.
                            bool add = true;

                            TalvoMex.CIEComms.SetDateFormat newFormat = new TalvoMex.CIEComms.SetDateFormat(TheProject.TheCommsStream, TheProject.TheConfig.GetCIEDevice().SysTimeDateFormat, add);
                            newFormat.OnCompleted += SetDateFormat_OnCompleted;

                        }
                        else
                        {
                            new ModalDialog(Properties.Resources.WarningMessage_006, Properties.Resources.WarningMessage_000);
                        }

                        break;

                    case MenuStructure.MenuEvents.SetDST:
                        if (NextEvent == MenuStructure.MenuEvents.SetDST)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            ConnectionCIEsWizardForm SearchCIEForm = new ConnectionCIEsWizardForm(TheProject.TheConfig.CurrentView, ValidSerialPorts);
                            EnableView(SearchCIEForm);

                            NextEvent = MenuStructure.MenuEvents.SetDST;

                            SearchCIEForm.OnCommPortConnected -= SearchForCIEs_OnCommPortConnected;
                            SearchCIEForm.OnCommPortConnected += SearchForCIEs_OnCommPortConnected;
                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            // Unlike the other deferred cases, a busy channel here shows the busy
                            // dialog as well as recording NextEvent.
                            NextEvent = MenuStructure.MenuEvents.SetDST;
                            ShowModalDialog(Properties.Resources.CommsChannel_BusyMessage, Properties.Resources.CommsChannel_Busy);
                        }
                        else
                        {
                            bool add = true;
                            TheProject.TheConfig.SystemTimeOffset = new TimeSpan(0);
                            TalvoMex.CIEComms.SetTimeDate newTime = new TalvoMex.CIEComms.SetTimeDate(TheProject.TheCommsStream, TheProject.TheConfig.TimeZoneIndex, TheProject.TheConfig.SystemTimeOffset, add);
                            // The same time-set command as SetTimeDate, but completion goes to
                            // SetDSTTime_OnEvent and the message uses the time-zone text.
                            newTime.OnEvent += SetDSTTime_OnEvent;

                            new UIComponents.WPF.TELLERAMessageBox(TheProject.TheConfig, MoreTextStrings.MessageBox_TimeZoneSet, MoreTextStrings.MessageBox_TimeSetTitle);
                        }

                        break;

                    case MenuStructure.MenuEvents.SaveStatus:
                        // Status and signal files are saved, loaded and printed by the
                        // configuration with no checks here.
                        TheProject.TheConfig.SaveStatus();
                        break;

                    case MenuStructure.MenuEvents.LoadStatus:
                        TheProject.TheConfig.LoadStatus();
                        break;

                    case MenuStructure.MenuEvents.PrintStatus:
                        TheProject.TheConfig.PrintStatus();
                        break;

                    case MenuStructure.MenuEvents.SaveSignals:
                        TheProject.TheConfig.SaveSignals();
                        break;

                    case MenuStructure.MenuEvents.PrintSignals:
                        TheProject.TheConfig.PrintSignals();
                        break;

                    case MenuStructure.MenuEvents.LoadSignals:
                        TheProject.TheConfig.LoadSignals();
                        break;

                    case MenuStructure.MenuEvents.SystemConfiguration:
                        // The nested DeselectAllDevices runs first, with its own prologue, logging
                        // and monitor-flag update.
                        ProcessEvent(MenuStructure.MenuEvents.DeselectAllDevices);
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        // A view that is neither a matrix view nor the grid editor is replaced
                        // through a nested ShowMatrixView. If that leaves CurrentView as a matrix
                        // view, the next test is also true and ShowMatrixView runs again. A matrix
                        // view that was already current gets one ShowMatrixView call.
                        if (!(CurrentView is TELLERAMatrixViewNew) && !(CurrentView is TELLERADeviceGridEditor))
                        {
                            ProcessEvent(MenuStructure.MenuEvents.ShowMatrixView);
                        }
                        if (CurrentView is TELLERAMatrixViewNew)
                        {
                            ProcessEvent(MenuStructure.MenuEvents.ShowMatrixView);
                        }
                        // The menu levels are set before UpdateMenuDisplay. SystemConfigEnabled is
                        // set true last, after the nested ShowMatrixView calls have cleared it.
                        // The test sees ConnectionSetup unless UpdateMenuDisplay changes
                        // Current_Level2.
                        Program.TELLERAMenu.Current_Level1 = MenuStructure.MenuLevelIndex.SystemConfiguration;
                        Program.TELLERAMenu.Current_Level2 = MenuStructure.MenuLevelIndex.ConnectionSetup;
                        UpdateMenuDisplay((int)MenuStructure.MenuLevelIndex.SystemConfiguration);
                        if (Program.TELLERAMenu.Current_Level2 == MenuStructure.MenuLevelIndex.ConnectionSetup)
                        {
                            TheProject.TheConfig.ViewSettings.SystemConfigEnabled = true;
                        }
                        break;

                    case MenuStructure.MenuEvents.SystemOperation:
                        // SystemOperation, and ConnectionSetup below, clear all eight view flags
                        // and then refresh or replace the view exactly as SystemDiagnostics does.
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        switch (_TheWorkArea.ToString())
                        {
                            case "QuadeTo.TELLERAMatrixViewNew":
                                _TheWorkArea.RefreshView();
                                break;
                            case "QuadeTo.TELLERAPlanViewNew":
                                _TheWorkArea.RefreshView();
                                break;
                            default:
                                EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                                break;
                        }
                        break;

                    case MenuStructure.MenuEvents.ConnectionSetup:
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        switch (_TheWorkArea.ToString())
                        {
                            case "QuadeTo.TELLERAMatrixViewNew":
                                _TheWorkArea.RefreshView();
                                break;
                            case "QuadeTo.TELLERAPlanViewNew":
                                _TheWorkArea.RefreshView();
                                break;
                            default:
                                EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                                break;
                        }
                        break;

                    case MenuStructure.MenuEvents.SignalMonitor:
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = true;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        // Signal readings are reset before monitoring starts. This case sets
                        // ShowSignalMonitor, but the update after the switch overwrites it from
                        // the current level-2 menu item.
                        foreach (CaldaTia.TELLERABasicDevice Device in TheProject.TheConfig.GetAllDevices())
                        {
                            Device.SignalLevelIn = 0;
                            Device.SignalLevelOut = 0;
                            Device.SignalStatus = (CaldaTia.SignalState)CaldaTia.SignalSetting.Unknown;
                        }

                        // In a matrix or plan view, all devices are selected when none are. For
                        // any other view, a new matrix view is built, and the select call casts
                        // _TheWorkArea on the assumption that EnableView has made it that matrix
                        // view; otherwise the cast throws InvalidCastException.
                        if (_TheWorkArea.ToString() == "QuadeTo.TELLERAMatrixViewNew")
                        {
                            ((TELLERAMatrixViewNew)_TheWorkArea).SelectAllIfNoneSelected();
                            _TheWorkArea.RefreshView();
                        }
                        else if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                        {
                            ((TELLERAPlanViewNew)_TheWorkArea).SelectAllIfNoneSelected();
                            _TheWorkArea.RefreshView();
                        }
                        else
                        {
                            EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                            ((TELLERAMatrixViewNew)_TheWorkArea).SelectAllIfNoneSelected();
                        }
                        break;

                    case MenuStructure.MenuEvents.StatusMonitor:
                        TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                        TheProject.TheConfig.ViewSettings.ShowStatusMonitor = true;
                        TheProject.TheConfig.ViewSettings.SystemConfigEnabled = false;
                        TheProject.TheConfig.ViewSettings.ShowPathEstimate = false;
                        TheProject.TheConfig.ViewSettings.ShowLightRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSoundRange = false;
                        TheProject.TheConfig.ViewSettings.ShowHeatRange = false;
                        TheProject.TheConfig.ViewSettings.ShowSmokeRange = false;
                        // Status monitoring clears each device's FaultStatus instead of its signal
                        // readings; otherwise it matches the signal monitor case.
                        foreach (CaldaTia.TELLERABasicDevice Device in TheProject.TheConfig.GetAllDevices())
                        {
                            Device.FaultStatus.Clear();
                        }

                        if (_TheWorkArea.ToString() == "QuadeTo.TELLERAMatrixViewNew")
                        {
                            ((TELLERAMatrixViewNew)_TheWorkArea).SelectAllIfNoneSelected();
                            _TheWorkArea.RefreshView();
                        }
                        else if (_TheWorkArea.ToString() == "QuadeTo.TELLERAPlanViewNew")
                        {
                            ((TELLERAPlanViewNew)_TheWorkArea).SelectAllIfNoneSelected();
                            _TheWorkArea.RefreshView();
                        }
                        else
                        {
                            EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                            ((TELLERAMatrixViewNew)_TheWorkArea).SelectAllIfNoneSelected();
                        }
                        break;

                    case MenuStructure.MenuEvents.ToggleCommsDiagnosticsEnable:
                        // Diagnostics output is switched on only while a stream exists; with no
                        // stream, OpenDebuggerOnConnect is left unchanged.
                        if (TheProject.TheCommsStream != null)
                        {
                            OpenDebuggerOnConnect = true;
                            TheProject.TheCommsStream.SetDebugOutputEnabled(OpenDebuggerOnConnect);
                        }

                        break;

                    case MenuStructure.MenuEvents.ToggleCommsDiagnosticsDisable:
                        if (TheProject.TheCommsStream != null)
                        {
                            if (OpenDebuggerOnConnect)
                            {
                                OpenDebuggerOnConnect = false;
                                TheProject.TheCommsStream.SetDebugOutputEnabled(OpenDebuggerOnConnect);
                                // After output is switched off, the loop polls IsDebugClosed every
                                // 100 ms at most 20 times. i starts at 20 and the test i-- > 0
                                // passes for 20 down to 1, so the wait lasts at most 2 seconds and
                                // blocks the UI thread meanwhile.
                                i = 20;
                                while (!TheProject.TheCommsStream.IsDebugClosed && i-- > 0)
                                {
                                    Thread.Sleep(100);
                                }
                            }
                        }

                        break;

                    case MenuStructure.MenuEvents.ToggleCommsDiagnosticsClearLog:

                        // When output is on, it is switched off and the same wait runs before the
                        // delete, and output is switched back on afterwards even if the delete
                        // failed. When it is off, the file is only deleted.
                        if (OpenDebuggerOnConnect)
                        {
                            OpenDebuggerOnConnect = false;

                            if (TheProject != null)
                            {
                                if (TheProject.TheCommsStream != null)
                                {
                                    TheProject.TheCommsStream.SetDebugOutputEnabled(OpenDebuggerOnConnect);
                                    i = 20;
                                    while (!TheProject.TheCommsStream.IsDebugClosed && i-- > 0)
                                    {
                                        Thread.Sleep(100);
                                    }
                                }
                            }

                            try
                            {
                                // CommsLog.txt is a relative path, resolved against the process's
                                // current directory. Any exception from Exists or Delete, such as
                                // IOException while the file is open, is caught and reported with
                                // a fixed message.
                                if (File.Exists("CommsLog.txt"))
                                {
                                    File.Delete("CommsLog.txt");
                                }
                            }
                            catch (Exception)
                            {
                                new ModalDialog("Unable to delete the Comms Log at present", "Comms Log Not Deleted");
                            }

                            // Set true even when there is no project or stream, and whether or not
                            // the delete succeeded.
                            OpenDebuggerOnConnect = true;

                            if (TheProject != null)
                            {
                                if (TheProject.TheCommsStream != null)
                                {
                                    TheProject.TheCommsStream.SetDebugOutputEnabled(OpenDebuggerOnConnect);
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                if (File.Exists("CommsLog.txt"))
                                {
                                    File.Delete("CommsLog.txt");
                                }
                            }
                            catch (Exception)
                            {
                                new ModalDialog("Unable to delete the Comms Log at present", "Comms Log Not Deleted");
                            }
                        }
                        break;

                    case MenuStructure.MenuEvents.ChannelScan:

                        if (NextEvent == MenuStructure.MenuEvents.ChannelScan)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            // With no stream, EstablishNewConnection is called with this event
                            // instead of opening the wizard directly.
                            EstablishNewConnection(MenuStructure.MenuEvents.ChannelScan);

                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.ChannelScan;
                        }
                        else
                        {
                            // The scan view is built on the open stream and the menu bars are
                            // shown.
                            EnableView(new TELLERAChannelScan(TheProject.TheCommsStream));
                            TheProject.MenuBarsVisible = true;
                        }

                        break;
                    case MenuStructure.MenuEvents.StartStopChanScan:

                        // Scanning is read from the TELLERAChannelScan type, not from the
                        // instance, and the start or stop handler is called with null sender and
                        // arguments. Outside a channel scan view this event does nothing.
                        if (CurrentView is TELLERAChannelScan)
                        {
                            if (!TELLERAChannelScan.Scanning)
                            {
                                (CurrentView as TELLERAChannelScan).StartButton_Click(null, null);
                            }
                            else
                            {
                                (CurrentView as TELLERAChannelScan).StopButton_Click(null, null);
                            }
                        }

                        break;

                    case MenuStructure.MenuEvents.PrintChanScan:

                        // Printing needs the channel scan view to be current and a project
                        // configuration to exist.
                        if (CurrentView is TELLERAChannelScan && TheProject != null && TheProject.TheConfig != null)
                        {
                            TheProject.TheConfig.PrintChanScan();
                        }

                        break;
                    case MenuStructure.MenuEvents.GetBackupPaths:

                        if (NextEvent == MenuStructure.MenuEvents.GetBackupPaths)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.GetBackupPaths);

                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.GetBackupPaths;
                        }
                        else
                        {
                            // EnableView returns the view it enabled, which is cast back to
                            // TELLERABackupPathsList. NextEvent is cleared again and the menu bars
                            // are shown.
                            TELLERABackupPathsList NewScan = (TELLERABackupPathsList)EnableView(new TELLERABackupPathsList(TheProject.TheCommsStream));
                            NextEvent = MenuStructure.MenuEvents.None;
                            TheProject.MenuBarsVisible = true;
                        }

                        break;
                    case MenuStructure.MenuEvents.RefreshBackupPaths:

                        if (NextEvent == MenuStructure.MenuEvents.RefreshBackupPaths)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            // With no connection the request is passed on as GetBackupPaths, not
                            // RefreshBackupPaths. When connected, only a backup path list that is
                            // the current view is refreshed.
                            EstablishNewConnection(MenuStructure.MenuEvents.GetBackupPaths);

                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.RefreshBackupPaths;
                        }
                        else
                        {
                            (CurrentView as TELLERABackupPathsList)?.RefreshBackupPaths(TheProject.TheCommsStream);
                        }

                        break;

                    case MenuStructure.MenuEvents.PrintBackupPaths:
                        TheProject.TheConfig.PrintBackupPaths();
                        break;

                    case MenuStructure.MenuEvents.LoadBackupPaths:
                        TheProject.TheConfig.LoadBackupPaths();
                        break;

                    case MenuStructure.MenuEvents.SaveBackupPaths:
                        TheProject.TheConfig.SaveBackupPaths();
                        break;

                    case MenuStructure.MenuEvents.PanelDisablement:

                        // The disablement cases neither clear NextEvent nor test for a busy
                        // channel. With a stream, they set the wait cursor and show the editor
                        // through ShowPage.
                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.PanelDisablement);

                        }
                        else
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;
                            TheProject.TheConfig.ShowPage(new TELLERAPanelDisableEditor(TheProject.TheConfig, TheProject.TheCommsStream));
                        }

                        break;

                    case MenuStructure.MenuEvents.ZoneDisablement:

                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.ZoneDisablement);
                        }
                        else
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;
                            TheProject.TheConfig.ShowPage(new TELLERAZoneDisableEditor(TheProject.TheConfig, TheProject.TheCommsStream));
                        }

                        break;

                    case MenuStructure.MenuEvents.DeviceDisablement:

                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.DeviceDisablement);

                        }
                        else
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;
                            TheProject.TheConfig.ShowPage(new TELLERADeviceDisableEditor(TheProject.TheConfig, TheProject.TheCommsStream));
                        }

                        break;

                    case MenuStructure.MenuEvents.GroupDisablement:

                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.GroupDisablement);

                        }
                        else
                        {
                            this.Cursor = System.Windows.Input.Cursors.Wait;
                            // The group editor receives only the configuration, not the comms
                            // stream.
                            TheProject.TheConfig.ShowPage(new TELLERAGroupDisableEditor(TheProject.TheConfig));
                        }

                        break;

                    case MenuStructure.MenuEvents.RefreshDisablementStatus:

                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.RefreshDisablementStatus);
                        }
                        else
                        {
                            // The refresh goes to whichever of the panel, zone or device editors
                            // is current. The current view is then redrawn in every case,
                            // including a group editor or any other view.
                            SetBusyState();

                            if (TheProject.TheConfig.CurrentView is TELLERAPanelDisableEditor view)
                            {
                                view.ThePanelDisableControl.RefreshPanelStatus();
                            }
                            else if (TheProject.TheConfig.CurrentView is TELLERAZoneDisableEditor editor)
                            {
                                editor.TheZoneDisableControl.RefreshZoneStatus();
                            }
                            else if (TheProject.TheConfig.CurrentView is TELLERADeviceDisableEditor disableEditor)
                            {
                                disableEditor.TheDeviceDisableControl.RefreshDeviceStatus();
                            }

                            TheProject.TheConfig.CurrentView.RefreshView();
                        }

                        break;

                    case MenuStructure.MenuEvents.ShowHelp:
                        ShowHelp();
                        break;

                    case MenuStructure.MenuEvents.ShowNotifications:
                        OpenNotificationsViewer();
                        break;

                    case MenuStructure.MenuEvents.GotoNext:
                        // Next and prior are optional delegates; when one is unset the event does
                        // nothing.
                        GotoNext?.Invoke();
                        break;

                    case MenuStructure.MenuEvents.GotoPrior:
                        GotoPrior?.Invoke();
                        break;

                    case MenuStructure.MenuEvents.GotoHome:
                        // With no GotoHome delegate, home falls back to a new matrix view with its
                        // menu selection and the menu bars.
                        if (GotoHome != null)
                        {
                            GotoHome();
                        }
                        else
                        {
                            EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                            SetScreenMenuSelection(MenuStructure.MenuEvents.ShowMatrixView);
                            TheProject.MenuBarsVisible = true;
                        }
                        break;

                    case MenuStructure.MenuEvents.UpgradeCIEFirmware:

                        if (NextEvent == MenuStructure.MenuEvents.UpgradeCIEFirmware)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.UpgradeCIEFirmware);

                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.UpgradeCIEFirmware;
                        }
                        else
                        {
                            // The firmware upgrade runs through the configuration with the open
                            // stream once the channel is free.
                            TheProject.TheConfig.UpgradeCIEFirmware(TheProject.TheCommsStream);
                        }

                        break;

                    case MenuStructure.MenuEvents.ViewCurrentFirmware:

                        if (NextEvent == MenuStructure.MenuEvents.ViewCurrentFirmware)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        this.Cursor = System.Windows.Input.Cursors.Wait;
                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.ViewCurrentFirmware);

                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.ViewCurrentFirmware;
                        }
                        else
                        {
                            // Panel information is requested with the running tool version;
                            // GetInfo_IsVersionAvailable is attached to IsVersionAvailable.
                            TalvoMex.GetPanelInformation task = new TalvoMex.GetPanelInformation(TheProject.TheCommsStream, SELTETIA.Helpers.GetRunningVersion());
                            task.IsVersionAvailable += GetInfo_IsVersionAvailable;
                        }

                        break;

                    case MenuStructure.MenuEvents.WalkTest:

                        if (NextEvent == MenuStructure.MenuEvents.WalkTest)
                        {
                            NextEvent = MenuStructure.MenuEvents.None;
                        }

                        if (TheProject.TheCommsStream == null)
                        {
                            EstablishNewConnection(MenuStructure.MenuEvents.WalkTest);

                        }
                        else if (TheProject.TheCommsStream.IsChannelBusy(ref busyreason))
                        {
                            NextEvent = MenuStructure.MenuEvents.WalkTest;
                        }
                        else
                        {
                            // The walk test control is constructed and not stored;
                            // OnWalkTestTimeOut is passed in as its callback.
                            new QuadeTo.UIComponents.WPF.TELLERA_UI_WalkTestControl(TheProject.TheConfig, TheProject.TheCommsStream, QuadeTo.Resources.MoreTextStrings.WalkTest_Title, false, 0, OnWalkTestTimeOut, QuadeTo.Resources.MoreTextStrings.WalkTest_Message);
                        }

                        break;

                    case MenuStructure.MenuEvents.PrintDifferences:

                        // The diff printout is made only when the configuration's current view is
                        // a TELLERAConfigDiffTool.
                        if (TheProject.TheConfig.CurrentView is TELLERAConfigDiffTool diffTool && diffTool != null)
                        {
                            diffTool.PrintDifferences();
                        }

                        break;

                    case MenuStructure.MenuEvents.ShowUserRegistration:
                        // The registration form is built with the confirm text, and Ur_OnClose
                        // handles its close.
                        UIComponents.WPF.UserRegistration ThisUserReg = new UIComponents.WPF.UserRegistration(TheProject.TheConfig, Properties.Resources.UserRegistration_Confirm);
                        ThisUserReg.OnClose += Ur_OnClose;
                        break;

                    case MenuStructure.MenuEvents.ShowAllUserRegistrations:
                        ShowAllRegistrations();
                        break;

                    case MenuStructure.MenuEvents.SetDeviceDefaults:
                        // ModalDialogDefaults edits DeviceDefaults, and Mdd_OnClick handles its
                        // button.
                        new ModalDialogDefaults(DeviceDefaults, ModalDialogDefaults.MessageBoxButtons.OK, Properties.Resources.WarningMessage_017, Mdd_OnClick);
                        break;

                    case MenuStructure.MenuEvents.AboutTool:
                        // The about box is given the configuration, the running version and
                        // RegistrationDetails.
                        var about = new UIComponents.WPF.AboutBox(TheProject.TheConfig, GetRunningVersion(), RegistrationDetails);
                        break;

                    case MenuStructure.MenuEvents.TestCommand:
                        // A GetUserBuzzer request is sent only when connected, and
                        // GetBuzzer_OnEvent receives its result.
                        if (TheProject.TheCommsStream != null)
                        {
                            TalvoMex.GetUserBuzzer GetBuzzer = new TalvoMex.GetUserBuzzer(TheProject.TheCommsStream);
                            GetBuzzer.OnEvent += GetBuzzer_OnEvent;
                        }

                        break;

                    case MenuStructure.MenuEvents.ExitDiffTool:
                        // GetType().ToString() always gives the full type name, so this match does
                        // not depend on a ToString override. A previous plan view is rebuilt as a
                        // plan view, and a matrix view or any other type gives a new matrix view.
                        // PreviousView must not be null.
                        switch (PreviousView.GetType().ToString())
                        {
                            case "QuadeTo.TELLERAPlanViewNew":
                                TheProject.TheConfig.RequestView(new TELLERAPlanViewNew(TheProject.TheConfig.PlanViewSettings));
                                break;
                            case "QuadeTo.TELLERAMatrixViewNew":
                            default:
                                TheProject.TheConfig.RequestView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
                                break;
                        }

                        break;

                    case MenuStructure.MenuEvents.ViewCurrentResourceStrings:
                        {
                            // Each string-list case passes its own constructor argument to
                            // TestStrings and stores the new log in NewTranslationLog, which
                            // PrintCurrentResourceStrings uses later.
                            TestStrings.TestStrings StringList = new TestStrings.TestStrings(0);
                            // Each string-list case builds a fresh TELLERATranslationStringLog,
                            // shows it, and only then loads the list into it.
                            NewTranslationLog = new TELLERATranslationStringLog();
                            EnableView(NewTranslationLog);
                            TheProject.MenuBarsVisible = true;
                            NewTranslationLog.LoadStringList(StringList);
                        }
                        break;

                    case MenuStructure.MenuEvents.ViewCurrentMoreTextStrings:
                        {
                            TestStrings.TestStrings StringList = new TestStrings.TestStrings(1);
                            NewTranslationLog = new TELLERATranslationStringLog();
                            EnableView(NewTranslationLog);
                            TheProject.MenuBarsVisible = true;
                            NewTranslationLog.LoadStringList(StringList);
                        }
                        break;

                    case MenuStructure.MenuEvents.ViewCurrentEventStrings:
                        {
                            TestStrings.TestStrings StringList = new TestStrings.TestStrings(2);
                            NewTranslationLog = new TELLERATranslationStringLog();
                            EnableView(NewTranslationLog);
                            TheProject.MenuBarsVisible = true;
                            NewTranslationLog.LoadStringList(StringList);
                        }
                        break;

                    case MenuStructure.MenuEvents.PrintCurrentResourceStrings:
                        // Printing does nothing until one of the string-list views has been
                        // created.
                        NewTranslationLog?.PrintResourceStrings();
                        break;

                    // None runs no case code but still goes through the prologue, logging and the
                    // monitor-flag update below.
                    case MenuStructure.MenuEvents.None:
                        break;

                }

                // After every handled event, nested ones included, ShowSignalMonitor and
                // ShowStatusMonitor follow the level-2 menu item at index Current_Level2 and
                // override whatever the case set. For example, after a SignalMonitor event while
                // that item's ClickedEvent is StatusMonitor, ShowSignalMonitor ends false and
                // ShowStatusMonitor true. An index outside Level2Items throws an exception that
                // the catch below does not handle.
                if (Program.TELLERAMenu.Level2Items[(int)Program.TELLERAMenu.Current_Level2].ClickedEvent == MenuStructure.MenuEvents.SignalMonitor)
                {
                    TheProject.TheConfig.ViewSettings.ShowSignalMonitor = true;
                }
                else
                {
                    TheProject.TheConfig.ViewSettings.ShowSignalMonitor = false;
                }

                if (Program.TELLERAMenu.Level2Items[(int)Program.TELLERAMenu.Current_Level2].ClickedEvent == MenuStructure.MenuEvents.StatusMonitor)
                {
                    TheProject.TheConfig.ViewSettings.ShowStatusMonitor = true;
                }
                else
                {
                    TheProject.TheConfig.ViewSettings.ShowStatusMonitor = false;
                }
            }
            catch (SELTETIA.TELLERAError Ex)
            {
                // Only TELLERAError lands here. It is logged and shown with its error code and an
                // empty title. Events turned away before the try skip this catch and the
                // monitor-flag update.
                SELTETIA.Helpers.WriteErrorLog(Ex);
                new ModalDialog("Error exception raised : " + Ex.ErrorCode.ToString(), "");
            }
        }
    }
}
