/*
 * Reads device status from the panel and runs point and zone enablement commands in a fixed chain:
 * status, then the panel's own input and output points, then zones, then device points. The
 * constructor builds the three queues from the configuration, sets the expected packet count for
 * the progress display and starts the chain. Each step runs one command over its queue and
 * continues in that command's OnComplete handler. A step with nothing queued, or status not
 * requested, is skipped by calling the next handler directly.
 */
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using CaldaTia;
using TELLERA_System_Structure = TELLERA_System.TELLERA_System_Structure;
using QuadeTo;

namespace TalvoMex
{
    public partial class CIEComms
    {
        public partial class GetAllDeviceStatus : CIEComms
        {
            #region Members and Variables
            /// <summary>
            /// Configuration the queues are built from, also passed to every command in the chain.
            /// </summary>
            private readonly Configuration TheConfig;
            /// <summary>
            /// Device entries, run by the last step of the chain.
            /// </summary>
            private readonly ConcurrentQueue<DevicePointControl> DevicePointControlList;
            /// <summary>
            /// Editable fire and info zones that have at least one device of their kind.
            /// </summary>
            private readonly ConcurrentQueue<TELLERA_System_Structure.Zone> ZoneControlList;
            /// <summary>
            /// One entry for each input and output of the panel itself, run before zones and device
            /// points.
            /// </summary>
            private readonly ConcurrentQueue<DevicePointControl> PanelPointControlList;

            #region Device Control Stuff
            /// <summary>
            /// Holds the most recently built panel entry; it is only assigned in the constructor.
            /// </summary>
            private readonly DevicePointControl control;
            private bool DisablementsCompleted = false;
            #endregion

            #endregion

            #region Events

            public event eventdelegate OnComplete;

            #endregion
            /// <summary>
            /// GetAllDeviceStatus
            /// </summary>
            /// <param name="_TheComms"></param>
            /// <param name="_TheConfig"></param>
            /// <param name="_TheProgressBar"></param>
            /// <param name="DialogText"></param>
            /// <param name="WithStatus"></param>
            /// <param name="WithZone"></param>
            /// <param name="WithDisables"></param>
            public GetAllDeviceStatus(ICommsStream _TheComms, Configuration _TheConfig, IProgress _TheProgressBar, string DialogText, bool WithStatus = false, bool WithZone = false, bool WithDisables = true)
            {
                // With no comms stream nothing is set up: the queues stay null and no step starts.
                if (_TheComms != null)
                {
                    Progress = _TheProgressBar;
                    Progress.ProgressStatus = DialogText;

                    // If the progress is already aborted, the constructor returns before the
                    // queues are built and before any step starts.
                    if (!_TheProgressBar.IsAborted)
                    {
                        TheCommsStream = _TheComms;
                        TheConfig = _TheConfig;
                    }
                    else
                        return;

                    PanelPointControlList = new ConcurrentQueue<DevicePointControl>();
                    ZoneControlList = new ConcurrentQueue<TELLERA_System_Structure.Zone>();
                    DevicePointControlList = new ConcurrentQueue<DevicePointControl>();

                    TELLERABasicDevice MyCie = TheConfig.GetCIEDevice();

                    // Panel entries are only built when disablements are requested; each one is
                    // addressed by the panel's address and the point's Index.
                    if (WithDisables)
                    {
                        foreach (Input control_input in MyCie.Inputs)
                        {
                            control = new DevicePointControl(MyCie.GetAddress(), control_input.Index, FireInfoType.CIE);
                            PanelPointControlList.Enqueue(control);
                        }

                        foreach (Output control_output in MyCie.Outputs)
                        {
                            control = new DevicePointControl(MyCie.GetAddress(), control_output.Index, FireInfoType.CIE);
                            PanelPointControlList.Enqueue(control);
                        }
                    }


                    if (WithZone)
                    {
                        // Only editable zones are considered, and a zone is queued only if the
                        // configuration has at least one device of the matching kind in it.
                        Collection<TELLERA_System_Structure.Zone> AllFireZones = TheConfig.Zones.ListOnlyEditable(TELLERA_System_Structure.Zone.ZoneType.Fire);
                        Collection<TELLERA_System_Structure.Zone> AllInfoZones = TheConfig.Zones.ListOnlyEditable(TELLERA_System_Structure.Zone.ZoneType.Info);

                        foreach (TELLERA_System_Structure.Zone ZoneControl in AllFireZones)
                        {
                            if (TheConfig.GetAllFireDevicesByZone(ZoneControl).Count > 0)
                            {
                                ZoneControlList.Enqueue(ZoneControl);
                            }
                        }

                        foreach (TELLERA_System_Structure.Zone ZoneControl in AllInfoZones)
                        {
                            if (TheConfig.GetAllInfoDevicesByZone(ZoneControl).Count > 0)
                            {
                                ZoneControlList.Enqueue(ZoneControl);
                            }
                        }
                    }


                    if (WithDisables)
                    {
                        foreach (TELLERABasicDevice ControlledDevice in TheConfig.GetAllDevicesExcludingParents(true))
                        {
                            // When the panel reports an extended code of at least EXTENDED_DEVICEDISABLEMENT, each
                            // device gets one whole-device entry. Below that, each device gets one
                            // entry per input, one per output, and then one whole-device entry.
                            if (Form1.TheForm1.MaxExtendedCode >= CIEComms.ExtendedVariableCodes.EXTENDED_DEVICEDISABLEMENT)
                            {
                                DevicePointControlList.Enqueue(new DevicePointControl(ControlledDevice.GetAddress(), ControlledDevice.FireInfoType, true, true));
                            }
                            else
                            {
                                foreach (Input InputList in ControlledDevice.Inputs)
                                {
                                    DevicePointControlList.Enqueue(new DevicePointControl(ControlledDevice.GetAddress(), InputList.Index, ControlledDevice.FireInfoType));
                                }

                                foreach (Output OutputList in ControlledDevice.Outputs)
                                {
                                    DevicePointControlList.Enqueue(new DevicePointControl(ControlledDevice.GetAddress(), OutputList.Index, ControlledDevice.FireInfoType));
                                }

                                DevicePointControlList.Enqueue(new DevicePointControl(ControlledDevice.GetAddress(), ControlledDevice.FireInfoType, true, true));
                            }
                        }
                    }

                    // Expected packets: one per queued panel and device entry, plus one per device
                    // when status is requested, plus one per queued zone. Example: 4 panel points,
                    // 10 device entries, status over 6 devices including the panel and 2 zones
                    // give 4 + 10 + 6 + 2 = 22.
                    _TheProgressBar.ExpectedPacketCount = PanelPointControlList.Count + DevicePointControlList.Count;
                    if (WithStatus)
                    {
                        _TheProgressBar.ExpectedPacketCount += TheConfig.GetAllDevicesAndCIE(true).Count;
                    }

                    if (WithZone)
                    {
                        _TheProgressBar.ExpectedPacketCount += ZoneControlList.Count;
                    }

                    // Starts the chain: with status requested, the status query runs first and
                    // continues in DeviceStatus_OnComplete; without it, that handler is called at
                    // once.
                    if (TheCommsStream != null)
                    {
                        if (WithStatus)
                        {
                            GetDeviceStatus DeviceStatus = new GetDeviceStatus(TheCommsStream, TheConfig.GetAllDevicesAndCIE(true), null, Progress);
                            DeviceStatus.OnComplete += DeviceStatus_OnComplete;
                        }
                        else
                        {
                            DeviceStatus_OnComplete();
                        }
                    }
                }
            }           //GetAllDevicesStatus

            /// <summary>
            /// DeviceStatus_OnComplete
            /// </summary>
            private void DeviceStatus_OnComplete()
            {
                // Second step: panel points; it is skipped straight to zones when none were
                // queued, which is always the case without WithDisables.
                if (PanelPointControlList.Count > 0)
                {
                    PointEnablementCommand PanelPointControl = new PointEnablementCommand(TheCommsStream, TheConfig, PanelPointControlList, Progress);
                    PanelPointControl.OnComplete += PanelCmnd_OnComplete;
                }
                else
                {
                    PanelCmnd_OnComplete();
                }
            }

            /// <summary>
            /// PanelCmnd_OnComplete
            /// </summary>
            private void PanelCmnd_OnComplete()
            {
                // Third step: zones, with true passed to the zone command; it is skipped when no
                // zone qualified or WithZone was off.
                if (ZoneControlList.Count > 0)
                {
                    ZoneOrGroupEnablementCommand ZoneControl = new ZoneOrGroupEnablementCommand(TheCommsStream, TheConfig, ZoneControlList, true, Progress);
                    ZoneControl.OnComplete += ZnCmnd_OnComplete;
                }
                else
                {
                    ZnCmnd_OnComplete();
                }
            }

            /// <summary>
            /// ZnCmnd_OnComplete
            /// </summary>
            private void ZnCmnd_OnComplete()
            {
                // Last step: device points, ending in DevCmnd_OnComplete; the queue is empty
                // unless WithDisables was set.
                if (DevicePointControlList.Count > 0)
                {
                    PointEnablementCommand DeviceControl = new PointEnablementCommand(TheCommsStream, TheConfig, DevicePointControlList, Progress);
                    DeviceControl.OnComplete += DevCmnd_OnComplete;
                }
                else
                {
                    DevCmnd_OnComplete();
                }
            }


        }
    }
}
