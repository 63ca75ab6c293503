/*
 * Sends each device's configuration to the panel one packet at a time, as a chain of callbacks.
 * Each handler call builds at most one packet, gives it the handler that should continue the
 * chain, then sends it; when a step yields no packet, the next handler is called directly instead.
 * DeviceInputsMessage_OnEvent works through the current device's inputs. If the device has a
 * suitable output, it hands over to DeviceOutputsMessage_OnEvent; otherwise, and once the outputs
 * are done, control returns to NewDownloadConfigPacket_OnEvent with DeviceOffset advanced. The
 * offset and stage fields hold the position between callbacks, and EndOfData_OnEvent and
 * EndOfData2_OnEvent end the download.
 */
using CaldaTia;
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace TalvoMex
{
    public partial class CIEComms
    {
        public partial class DownloadAllDevicesToCIE : CIEComms
        {
            #region Members
            /// <summary>
            /// Stream every packet built here is sent on; it is closed when the download aborts or
            /// ends, and its OutbufferCount tells EndOfData_OnEvent whether packets are still
            /// waiting.
            /// </summary>
            readonly ICommsStream _TheComms;

            /// <summary>
            /// Index into DeviceList of the device being downloaded; both handlers advance it by
            /// one when a device is finished and compare it with DeviceList.Count to choose between
            /// Stage2 and Stage7p2.
            /// </summary>
            private int DeviceOffset;
            /// <summary>
            /// Reset to 0 when the last device is finished, just before the download moves on to
            /// Stage7p2.
            /// </summary>
            private int ZoneOffset;
            /// <summary>
            /// Position in TheDevice.Inputs; the zone-allocation steps advance it themselves as
            /// well as through the IncrementInput block, and they send the point 1 and point 2
            /// packets only when it is 0 or 1 respectively.
            /// </summary>
            private int InputOffset;
            /// <summary>
            /// Position in TheDevice.Outputs; the output handler reads the output at this index on
            /// every call, so it must stay below Outputs.Length while that handler is chained.
            /// </summary>
            private int OutputOffset;
            /// <summary>
            /// Devices to download, taken in order by DeviceOffset.
            /// </summary>
            private readonly Collection<TELLERABasicDevice> DeviceList;
            /// <summary>
            /// Device whose inputs and outputs the two handlers are working through; its address
            /// goes into every packet they build.
            /// </summary>
            TELLERABasicDevice TheDevice;
            /// <summary>
            /// Domain written into every packet; Domain1 also makes the output-only path skip both
            /// its IO behaviour and delay packets.
            /// </summary>
            DomainCodes DomainType;
            /// <summary>
            /// When this is zero, both end-of-data handlers complete the progress but do not tell
            /// the main form the download succeeded.
            /// </summary>
            private readonly int _PacketCount;
            /// <summary>
            /// Set by both end-of-data handlers once the end of data was not refused.
            /// </summary>
            private bool DownloadEnded;
            /// <summary>
            /// Sensor type chosen at StageInputs1 for a detector; StageInputs2 skips the smoke
            /// packet for Heat_Only and StageInputs3 skips the heat packet for Smoke_Only. As a
            /// field it survives between callbacks, and it keeps its previous value if the
            /// detection type matches none of the three cases.
            /// </summary>
            private SensorTypeCodes SensorTypeSetting;

            #region Stages
            /// <summary>
            /// CurrentDownloadStage drives NewDownloadConfigPacket_OnEvent. The input and output
            /// stages track progress within the current device only.
            /// </summary>
            private CIEComms.Stages CurrentDownloadStage;
            /// <summary>
            /// Step reached for the input at InputOffset; set back to StageInputs1 whenever the
            /// handler moves on to another input.
            /// </summary>
            private CIEComms.Stages CurrentInputDownloadStage;
            /// <summary>
            /// Step reached for the output at OutputOffset; set to StageOutputs1 when the outputs
            /// are entered and again after each finished output.
            /// </summary>
            private CIEComms.Stages CurrentOutputDownloadStage;
            #endregion

            #endregion

            #region Event Callbacks

            /// <summary>
            /// Handles the reply that ends the download. A plain Ack, any payload type not listed,
            /// or data that is not a Packet all lead to the success path; the listed refusals and
            /// AckFire abort instead.
            /// </summary>
            private void EndOfData_OnEvent(object ReturnedData)
            {
                if (ReturnedData is Packet RecPkt)
                {
                    switch (RecPkt.Payload.PayloadType)
                    {
                        // The expected reply; breaking here continues to the success path below.
                        case Payload.PayloadTypes.Ack:
                            break;
                        // Any of these replies means the end of data was not accepted. The main
                        // form is told the download was aborted, the port is closed, the progress
                        // is marked aborted and the method returns before the success path.
                        case Payload.PayloadTypes.EnqAck:
                        case Payload.PayloadTypes.NakBusy:
                        case Payload.PayloadTypes.Enq:
                        case Payload.PayloadTypes.Nak:
                        case Payload.PayloadTypes.Abort:
                            QuadeTo.Form1.TheForm1.DownloadEnded(QuadeTo.Form1.CompletionType.DownloadAborted);
                            _TheComms.CloseCommsPort();
                            Progress.IsAborted = true;
                            return;
                        // A fire condition on the panel ends the download the same way, but the
                        // main form is told FireCondition instead.
                        case Payload.PayloadTypes.AckFire:
                            QuadeTo.Form1.TheForm1.DownloadEnded(QuadeTo.Form1.CompletionType.FireCondition);
                            _TheComms.CloseCommsPort();
                            Progress.IsAborted = true;
                            return;
                    }
                }
                // Set for every reply that did not abort, even when completion is not reported
                // below.
                DownloadEnded = true;
                // Completion is reported only when at most one packet is left in the out buffer;
                // with more waiting, only DownloadEnded is set and the port stays open.
                if (_TheComms.OutbufferCount() <= 1)
                {
                    Progress.ProgressComplete("", CompletionType.Success);
                    // With _PacketCount at zero the progress still completes as a success, but the
                    // main form gets no success notification.
                    if (_PacketCount != 0)
                    {
                        QuadeTo.Form1.TheForm1.DownloadEnded(QuadeTo.Form1.CompletionType.DownloadSuccess);
                    }
                }
            }

            /// <summary>
            /// Ends the download as a success without looking at the reply: unlike
            /// EndOfData_OnEvent it checks neither the payload type nor the out buffer, and always
            /// closes the port.
            /// </summary>
            private void EndOfData2_OnEvent(object ReturnedData)
            {
                Progress.ProgressComplete("", CompletionType.Success);
                if (_PacketCount != 0)
                {
                    QuadeTo.Form1.TheForm1.DownloadEnded(QuadeTo.Form1.CompletionType.DownloadSuccess);
                }
                _TheComms.CloseCommsPort();
                DownloadEnded = true;
            }
            #endregion

            #region Device Input Controls
            private delegate void ShowEndofDownloadDelegate();
            private delegate void UpdateProgressTextDelegate(Stages stage);

            /// <summary>
            /// DeviceInputsMessage_OnEvent
            /// </summary>
            /// <param name="ReturnedData"></param>
            private void DeviceInputsMessage_OnEvent(object ReturnedData)
            {
                // Fixed indices, not the current offset. Detector settings are read from the first
                // input, with smoke sensitivity from the second. The zone steps compare
                // InputOffset with these values to decide which point to allocate.
                int Input1 = 0;
                int Input2 = 1;
                bool IncrementInput = false;
                Packet InputPacket = null;
                // Every entry, including the direct recursive calls, advances the shared
                // PacketCountSoFar and copies it to EventCount, so this counts handler calls
                // rather than packets sent.
                EventCount = ++Progress.PacketCountSoFar;

                // Once InputOffset is past the last input the call does nothing; moving on to
                // outputs or the next device happens in the IncrementInput block of the call that
                // passed the last input.
                if (InputOffset < TheDevice.Inputs.Count())
                {
                    switch (TheDevice.Inputs[InputOffset].Input_Type)
                    {
                        #region ConfigureInput
                        // These input types need no packet and are skipped straight to the next
                        // input.
                        case CaldaTia.Input.InputTypes.InputEnd:
                        case CaldaTia.Input.InputTypes.Input_EOL:
                        case CaldaTia.Input.InputTypes.Input_Monitor:
                        case CaldaTia.Input.InputTypes.Input_Tamper:
                        case CaldaTia.Input.InputTypes.Input_Sounder:
                        case CaldaTia.Input.InputTypes.Input_Beacon:
                            IncrementInput = true;
                            break;

                        #endregion

                        // A detector needs up to five replies: sensor type, smoke setting, heat
                        // setting, zone for point 1 and, on a two-input device, zone for point 2.
                        // Example: on a two-input smoke-and-heat device whose second input is also
                        // a detector, all five are sent; InputOffset goes from 0 to 1 at
                        // StageInputs4 and from 1 to 2 at StageInputs5, and the inputs are then
                        // finished.
                        case CaldaTia.Input.InputTypes.Input_Detector:
                            switch (CurrentInputDownloadStage)
                            {
                                #region Sensor Settings
                                case Stages.StageInputs1:
                                    {
                                        // The detection type always comes from the first input,
                                        // whatever InputOffset is.
                                        switch (((Input_Detector)TheDevice.Inputs[Input1]).InputDetectionType.Value)
                                        {
                                            case CaldaTia.DetectionTypes.HeatOnly:
                                                SensorTypeSetting = SensorTypeCodes.Heat_Only;
                                                break;
                                            case CaldaTia.DetectionTypes.SmokeOnly:
                                                SensorTypeSetting = SensorTypeCodes.Smoke_Only;
                                                break;
                                            case CaldaTia.DetectionTypes.SmokeAndHeat:
                                                SensorTypeSetting = SensorTypeCodes.Heat_Smoke;
                                                break;
                                        }
                                        // Sent even when no case matched, using whatever
                                        // SensorTypeSetting already held.
                                        InputPacket = new SetSensorTypePacket(DomainType, (uint)TheDevice.GetAddress(), SensorTypeSetting);
                                        InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                                        CurrentInputDownloadStage = Stages.StageInputs2;
                                        break;
                                    }
                                case Stages.StageInputs2:
                                    {
                                        // A heat-only sensor has no smoke setting. The stage moves
                                        // on and the handler calls itself at once, so the heat
                                        // packet is built and sent in that nested call. This call
                                        // then ends with nothing to send.
                                        if (SensorTypeSetting == SensorTypeCodes.Heat_Only)
                                        {
                                            CurrentInputDownloadStage = Stages.StageInputs3;
                                            DeviceInputsMessage_OnEvent(null);
                                        }
                                        else
                                        {
                                            SmokeSettingCodes SmokeSetting = SmokeSettingCodes.Off;

                                            if (((Input_Detector)TheDevice.Inputs[Input1]).InputDetectionType.Value != DetectionTypes.HeatOnly)
                                            {
                                                // This indexes the second input, so this path needs
                                                // the device to have at least two inputs. Normal and
                                                // any unlisted value both map to High, and NormalAVF
                                                // maps to High_AVF.
                                                switch (((Input_Detector)TheDevice.Inputs[Input2]).SmokeSenseSet.Value)
                                                {
                                                    case SmokeSettings.Normal:
                                                        SmokeSetting = SmokeSettingCodes.High;
                                                        break;
                                                    case SmokeSettings.NormalAVF:
                                                        SmokeSetting = SmokeSettingCodes.High_AVF;
                                                        break;
                                                    default:
                                                        SmokeSetting = SmokeSettingCodes.High;
                                                        break;
                                                }
                                            }
                                            InputPacket = new SetSmokeSettingPacket(DomainType, (uint)TheDevice.GetAddress(), SmokeSetting);
                                            InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                                            CurrentInputDownloadStage = Stages.StageInputs3;
                                        }
                                        break;
                                    }
                                case Stages.StageInputs3:
                                    {
                                        // A smoke-only sensor has no heat setting, so the stage
                                        // jumps to zone allocation through a nested call, in the
                                        // same way as the heat-only case at StageInputs2.
                                        if (SensorTypeSetting == SensorTypeCodes.Smoke_Only)
                                        {
                                            CurrentInputDownloadStage = Stages.StageInputs4;
                                            DeviceInputsMessage_OnEvent(null);
                                        }
                                        else
                                        {
                                            // Stays Off if the heat setting matches none of A1,
                                            // A2, B1 or B2.
                                            HeatSettingCodes HeatSetting = HeatSettingCodes.Off;

                                            if (((Input_Detector)TheDevice.Inputs[Input1]).InputDetectionType.Value != DetectionTypes.SmokeOnly)
                                            {
                                                switch (((Input_Detector)TheDevice.Inputs[Input1]).HeatSensSet.Value)
                                                {
                                                    case HeatSettings.A1:
                                                        HeatSetting = HeatSettingCodes.A1_58C_rate_of_rise;
                                                        break;
                                                    case HeatSettings.A2:
                                                        HeatSetting = HeatSettingCodes.A2_58C_fixed_temperature;
                                                        break;
                                                    case HeatSettings.B1:
                                                        HeatSetting = HeatSettingCodes.B1_72C_rate_of_rise;
                                                        break;
                                                    case HeatSettings.B2:
                                                        HeatSetting = HeatSettingCodes.B2_72C_fixed_temperature;
                                                        break;
                                                }
                                            }
                                            InputPacket = new SetHeatSettingPacket(DomainType, (uint)TheDevice.GetAddress(), HeatSetting);
                                            InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                                            CurrentInputDownloadStage = Stages.StageInputs4;
                                        }
                                        break;
                                    }
                                #endregion

                                #region ZoneAllocation
                                case Stages.StageInputs4:
                                    {
                                        PointSetting Setting = PointSetting.Input1;

                                        // Point 1 is only allocated while the first input is
                                        // current.
                                        if (InputOffset == 0)
                                        {
                                            // A device with no zone is allocated zone 0.
                                            InputPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), Setting, DomainType, TheDevice.InZoneID != null ? TheDevice.InZoneID.ID : 0);
                                            InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                                        }

                                        // With exactly two inputs, the handler stays on this
                                        // device for a StageInputs5 step at InputOffset 1.
                                        // Otherwise InputOffset is advanced here and again in the
                                        // IncrementInput block, so it moves on by two.
                                        if (TheDevice.Inputs.Length == 2)
                                        {
                                            CurrentInputDownloadStage = Stages.StageInputs5;
                                            InputOffset++;
                                        }
                                        else
                                        {
                                            IncrementInput = true;
                                            InputOffset++;
                                        }
                                        break;
                                    }
                                case Stages.StageInputs5:
                                    {
                                        PointSetting Setting = PointSetting.Input2;

                                        // Point 2 is only allocated when the second input is
                                        // current, which StageInputs4 arranges by moving
                                        // InputOffset to 1.
                                        if (InputOffset == Input2)
                                        {
                                            InputPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), Setting, DomainType, TheDevice.InZoneID != null ? TheDevice.InZoneID.ID : 0);
                                            InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                                        }
                                        IncrementInput = true;
                                        break;
                                    }
                                    #endregion
                            }
                            break;

                        // CO and O2 inputs only get zone allocation, using the same one- or
                        // two-point steps as a detector's last two stages.
                        case CaldaTia.Input.InputTypes.Input_CO:
                        case CaldaTia.Input.InputTypes.Input_O2:
                            switch (CurrentInputDownloadStage)
                            {
                                #region CIE ZoneAllocation
                                case Stages.StageInputs1:
                                    // The panel itself gets no zone packet for these inputs; they
                                    // are skipped.
                                    if (TheDevice is CaldaTia.CIE)
                                    {
                                        IncrementInput = true;
                                    }
                                    else
                                    {
                                        PointSetting Setting = PointSetting.Input1;

                                        if (InputOffset == 0)
                                        {
                                            InputPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), Setting, DomainType, TheDevice.InZoneID != null ? TheDevice.InZoneID.ID : 0);
                                            InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                                        }

                                        if (TheDevice.Inputs.Length == 2)
                                        {
                                            InputOffset++;
                                            CurrentInputDownloadStage = Stages.StageInputs2;
                                        }
                                        else
                                        {
                                            IncrementInput = true;
                                            InputOffset++;
                                        }
                                    }
                                    break;
                                case Stages.StageInputs2:
                                    {
                                        PointSetting Setting = PointSetting.Input2;

                                        if (InputOffset == Input2)
                                        {
                                            InputPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), Setting, DomainType, TheDevice.InZoneID != null ? TheDevice.InZoneID.ID : 0);
                                            InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                                        }
                                        IncrementInput = true;
                                    }
                                    break;
                                    #endregion
                            }
                            break;
                    }
                    // The current input is finished: move on to the next one or, after the last
                    // input, to the outputs or the next device.
                    if (IncrementInput)
                    {
                        InputOffset++;
                        if (InputOffset < TheDevice.Inputs.Length)
                        {
                            CurrentInputDownloadStage = Stages.StageInputs1;
                            // If this call built a packet, its reply restarts the handler for the
                            // next input. Otherwise the handler calls itself at once with the same
                            // data so that the chain continues.
                            if (InputPacket != null)
                            {
                                InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                            }
                            else
                            {
                                DeviceInputsMessage_OnEvent(ReturnedData);
                            }
                        }
                        else
                        {
                            if (TheDevice.Outputs.Length != 0)
                            {
                                // A sounder or output-only first output starts the output handler
                                // at offset 0. A beacon in second place starts it at offset 1,
                                // which skips the first output. Either way, the handler is chained
                                // to this packet or called at once when there is none.
                                if (TheDevice.Outputs[0] is CaldaTia.Output_Sounder)
                                {
                                    OutputOffset = 0;
                                    CurrentOutputDownloadStage = Stages.StageOutputs1;
                                    if (InputPacket != null)
                                    {
                                        InputPacket.SetEvent(DeviceOutputsMessage_OnEvent);
                                    }
                                    else
                                    {
                                        DeviceOutputsMessage_OnEvent(ReturnedData);
                                    }
                                }
                                else if (TheDevice.Outputs[0] is CaldaTia.Output_Output)
                                {
                                    OutputOffset = 0;
                                    CurrentOutputDownloadStage = Stages.StageOutputs1;
                                    if (InputPacket != null)
                                    {
                                        InputPacket.SetEvent(DeviceOutputsMessage_OnEvent);
                                    }
                                    else
                                    {
                                        DeviceOutputsMessage_OnEvent(ReturnedData);
                                    }
                                }
                                else if (TheDevice.Outputs.Length > 1 && TheDevice.Outputs[1] is CaldaTia.Output_Beacon)
                                {
                                    OutputOffset = 1;
                                    CurrentOutputDownloadStage = Stages.StageOutputs1;
                                    if (InputPacket != null)
                                    {
                                        InputPacket.SetEvent(DeviceOutputsMessage_OnEvent);
                                    }
                                    else
                                    {
                                        DeviceOutputsMessage_OnEvent(ReturnedData);
                                    }
                                }
                            }
                            else
                            {
                                // With no outputs the device is finished.
                                // NewDownloadConfigPacket_OnEvent resumes at Stage2 for the next
                                // device, or at Stage7p2 with ZoneOffset reset once DeviceList is
                                // exhausted.
                                DeviceOffset++;

                                if (DeviceOffset < DeviceList.Count)
                                {
                                    CurrentDownloadStage = Stages.Stage2;
                                }
                                else
                                {
                                    CurrentDownloadStage = Stages.Stage7p2;
                                    ZoneOffset = 0;
                                }
                                if (InputPacket != null)
                                {
                                    InputPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                }
                                else
                                {
                                    NewDownloadConfigPacket_OnEvent(ReturnedData);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Still on the same input: the reply to this packet brings its next stage.
                        if (InputPacket != null)
                        {
                            InputPacket.SetEvent(DeviceInputsMessage_OnEvent);
                        }
                    }

                    // Every SetEvent above runs before this send, so the packet already carries
                    // the handler that should continue the chain; PacketCount counts only packets
                    // actually sent.
                    if (InputPacket != null)
                    {
                        _TheComms.SendPacket(InputPacket, true);
                        PacketCount++;
                    }
                }
            }
            #endregion

            #region Device Output Controls

            /// <summary>
            /// Output stage machine for TheDevice, entered with OutputOffset and
            /// CurrentOutputDownloadStage set by the input handler. Each call builds at most one
            /// packet for the output at OutputOffset. When OverRide marks that output finished, the
            /// handler moves on to the next output or returns control to
            /// NewDownloadConfigPacket_OnEvent for the next device.
            /// </summary>
            private void DeviceOutputsMessage_OnEvent(object ReturnedData)
            {
                string OutputType = TheDevice.Outputs[OutputOffset].GetType().ToString();
                // Set when the output at OutputOffset needs no further packets; it triggers the
                // advance in the block at the end of the method.
                bool OverRide = false;
                Packet OutputPacket = null;
                EventCount = ++Progress.PacketCountSoFar;
                switch (TheDevice.Outputs[OutputOffset].Output_Type)
                {
                    #region SOUNDER
                    // The sounder sequence depends on the device class: SounderBeacon sends volume
                    // then alert type; DualDetectorSounderBeacon sends volume, alert type and
                    // stand-alone mode; DualDetectorSounder sends volume, stand-alone mode and
                    // delays; any other device sends volume then delays.
                    case Output.OutputType.Output_Sounder:
                        switch (CurrentOutputDownloadStage)
                        {
                            case Stages.StageOutputs1:
                                {
                                    // Any volume other than Low ends up as High.
                                    ToneVolumeCodes Volume = ToneVolumeCodes.High_Volume;

                                    switch (((Output_Sounder)TheDevice.Outputs[OutputOffset]).Volume.Value)
                                    {
                                        case VolumeType.Low:
                                            Volume = ToneVolumeCodes.Low_Volume;
                                            break;
                                        case VolumeType.High:
                                            Volume = ToneVolumeCodes.High_Volume;
                                            break;
                                    }
                                    OutputPacket = new SetToneVolumePacket(DomainType, (uint)TheDevice.GetAddress(), Volume);
                                    // DualDetectorSounderBeacon already matches this first test,
                                    // so the branch below is only reached by DualDetectorSounder.
                                    if (TheDevice is SounderBeacon || TheDevice is DualDetectorSounderBeacon)
                                    {
                                        CurrentOutputDownloadStage = Stages.StageOutputs2;
                                    }
                                    else if (TheDevice is DualDetectorSounder || TheDevice is DualDetectorSounderBeacon)
                                    {
                                        CurrentOutputDownloadStage = Stages.StageOutputs3;
                                    }
                                    else
                                    {
                                        CurrentOutputDownloadStage = Stages.StageOutputs4;
                                    }
                                }
                                break;
                            case Stages.StageOutputs2:
                                {
                                    AlertTypeCodes1 Alert = AlertTypeCodes1.Sounder_Beacon;

                                    switch (((Output_Sounder)TheDevice.Outputs[OutputOffset]).AudVis.Value)
                                    {
                                        case AudibleVisualType.BeaconOnly:
                                            Alert = AlertTypeCodes1.Beacon_Only;
                                            break;
                                        case AudibleVisualType.SounderBeacon:
                                            Alert = AlertTypeCodes1.Sounder_Beacon;
                                            break;
                                        case AudibleVisualType.SounderOnly:
                                            Alert = AlertTypeCodes1.Sounder_Only;
                                            break;
                                    }
                                    OutputPacket = new SetAlertTypePacket(DomainType, (uint)TheDevice.GetAddress(), Alert);
                                    // Other devices finish the sounder after the alert type; for a
                                    // SounderBeacon with a beacon as the next output, the beacon
                                    // step then sends one delay packet for both.
                                    if (TheDevice is DualDetectorSounder || TheDevice is DualDetectorSounderBeacon)
                                    {
                                        CurrentOutputDownloadStage = Stages.StageOutputs3;
                                    }
                                    else
                                    {
                                        OverRide = true;
                                    }
                                }
                                break;
                            case Stages.StageOutputs3:
                                {
                                    // The stand-alone tone is sent as its integer value only when
                                    // self-sound mode is enabled; otherwise 0 is sent.
                                    if (((Output_Sounder)TheDevice.Outputs[OutputOffset]).SelfSoundMode.Value == EnableDisableSettings.Enabled)
                                    {
                                        OutputPacket = new SetStandAloneModeIndividualPacket(DomainType, (uint)TheDevice.GetAddress(), (int)((Output_Sounder)TheDevice.Outputs[OutputOffset]).StandAloneTone.Value);
                                    }
                                    else
                                    {
                                        OutputPacket = new SetStandAloneModeIndividualPacket(DomainType, (uint)TheDevice.GetAddress(), 0);
                                    }

                                    // A single-output device still needs its delay packet; with
                                    // more outputs the sounder ends here and the delays are left
                                    // to the following output.
                                    if (TheDevice.Outputs.Count() == 1)
                                    {
                                        CurrentOutputDownloadStage = Stages.StageOutputs4;
                                    }
                                    else
                                    {
                                        OverRide = true;
                                    }
                                }
                                break;
                            case Stages.StageOutputs4:
                                {
                                    OutputDelayCodes SounderDelay = OutputDelayCodes.NotDelayed;
                                    OutputDelayCodes BeaconDelay = OutputDelayCodes.NotDelayed;

                                    // The beacon delay is taken from the second output only when
                                    // that output is an Output_Beacon; otherwise it stays
                                    // NotDelayed.
                                    if (((Output_Sounder)TheDevice.Outputs[OutputOffset]).IndividualSounderDelay.Value == EnableDisableSettings.Enabled)
                                    {
                                        SounderDelay = OutputDelayCodes.Delayed;
                                    }

                                    if (TheDevice.Outputs.Count() > 1)
                                    {
                                        Output_Beacon BeaconOption = TheDevice.Outputs[1] as Output_Beacon;

                                        if (BeaconOption != null)
                                        { 
                                            if (BeaconOption.IndividualBeaconDelay.Value == EnableDisableSettings.Enabled)
                                            {
                                                BeaconDelay = OutputDelayCodes.Delayed;
                                            }
                                        }
                                    }
                                    OutputPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, SounderDelay, BeaconDelay);
                                    OverRide = true;
                                }
                                break;
                        }
                        break;
                    #endregion

                    #region BEACON ONLY
                    // A beacon only acts at StageOutputs1 and always finishes in one step. If a
                    // sounder comes first and this beacon second, one delay packet carries both
                    // flags; without a sounder first, the sounder flag is NotDelayed. Example:
                    // sounder delay enabled and beacon delay disabled give Delayed, NotDelayed.
                    case Output.OutputType.Output_Beacon:
                        {
                            if (CurrentOutputDownloadStage == Stages.StageOutputs1)
                            {
                                Output_Sounder Output0 = TheDevice.Outputs[0] as Output_Sounder;
                                if (Output0 != null)
                                {
                                    // A sounder at index 0 means this beacon sits at index 1 or
                                    // later, so Outputs[1] exists.
                                    Output_Beacon Output1 = TheDevice.Outputs[1] as Output_Beacon;
                                    if (Output1 != null)
                                    {
                                        OutputDelayCodes SounderDelay = OutputDelayCodes.NotDelayed;
                                        OutputDelayCodes BeaconDelay = OutputDelayCodes.NotDelayed;

                                        if (Output0.IndividualSounderDelay.Value == EnableDisableSettings.Enabled)
                                        {
                                            SounderDelay = OutputDelayCodes.Delayed;
                                        }
                                        if (Output1.IndividualBeaconDelay.Value == EnableDisableSettings.Enabled)
                                        {
                                            BeaconDelay = OutputDelayCodes.Delayed;
                                        }
                                        OutputPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, SounderDelay, BeaconDelay);
                                    }
                                    else if (((Output_Beacon)TheDevice.Outputs[OutputOffset]).IndividualBeaconDelay.Value == EnableDisableSettings.Enabled)
                                    {
                                        OutputPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, OutputDelayCodes.NotDelayed, OutputDelayCodes.Delayed);
                                    }
                                    else
                                    {
                                        OutputPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, OutputDelayCodes.NotDelayed, OutputDelayCodes.NotDelayed);
                                    }
                                }
                                else
                                {
                                    if (((Output_Beacon)TheDevice.Outputs[OutputOffset]).IndividualBeaconDelay.Value == EnableDisableSettings.Enabled)
                                    {
                                        OutputPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, OutputDelayCodes.NotDelayed, OutputDelayCodes.Delayed);
                                    }
                                    else
                                    {
                                        OutputPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, OutputDelayCodes.NotDelayed, OutputDelayCodes.NotDelayed);
                                    }
                                }
                                OverRide = true;
                            }
                        }
                        break;
                    #endregion

                    #region OUTPUT ONLY
                    // Output-only devices send an IO behaviour packet and then a delay packet,
                    // each covering the first and second outputs together; in Domain1 neither is
                    // sent.
                    case Output.OutputType.Output_Output:
                        switch (CurrentOutputDownloadStage)
                        {
                            case Stages.StageOutputs1:
                                {
                                    // Both settings start as Silence; ResetEvent sets the Reset
                                    // flag and SilenceEvent clears it. The first output feeds
                                    // Output1 and every later output feeds Output2, so the last
                                    // later output matching a case decides Output2's Reset flag.
                                    IOSetting Output1 = IOSetting.Silence;
                                    IOSetting Output2 = IOSetting.Silence;
                                    int InputCount = 0;
                                    // The foreach casts every output to Output_Output, so all
                                    // outputs of the device must be of that type.
                                    foreach (Output_Output RelayOutputs in TheDevice.Outputs)
                                    {
                                        switch (RelayOutputs.OutputOff.Value)
                                        {
                                            case OutputOffType.ResetEvent:
                                                if (InputCount == 0)
                                                {
                                                    Output1 |= IOSetting.Reset;
                                                }
                                                else
                                                {
                                                    Output2 |= IOSetting.Reset;
                                                }
                                                break;
                                            case OutputOffType.SilenceEvent:
                                                if (InputCount == 0)
                                                {
                                                    Output1 &= ~IOSetting.Reset;
                                                }
                                                else
                                                {
                                                    Output2 &= ~IOSetting.Reset;
                                                }
                                                break;
                                        }
                                        InputCount++;
                                    }

                                    // In Domain1 no IO packet is sent; the handler calls itself
                                    // straight into StageOutputs2, which finishes the device
                                    // without a packet.
                                    if (DomainType == DomainCodes.Domain1)
                                    {
                                        CurrentOutputDownloadStage = Stages.StageOutputs2;
                                        DeviceOutputsMessage_OnEvent(null);
                                    }
                                    else
                                    {
                                        OutputPacket = new SetIOBehaviourIndividualPacket(DomainType, (uint)TheDevice.GetAddress(), Output1, Output2);
                                        CurrentOutputDownloadStage = Stages.StageOutputs2;
                                    }
                                }
                                break;
                            case Stages.StageOutputs2:
                                // Domain1 sends no delay packet; the output is finished without
                                // waiting for a reply.
                                if (DomainType == DomainCodes.Domain1)
                                {
                                    OutputOffset++;
                                    OverRide = true;
                                    CurrentOutputDownloadStage = Stages.StageNone;
                                }
                                else
                                {
                                    OutputDelayCodes OutputDelay1 = OutputDelayCodes.NotDelayed;
                                    OutputDelayCodes OutputDelay2 = OutputDelayCodes.NotDelayed;

                                    // Indices 0 and 1 are read directly, so outside Domain1 this
                                    // path needs at least two outputs.
                                    if (((Output_Output)TheDevice.Outputs[0]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
                                    {
                                        OutputDelay1 = OutputDelayCodes.Delayed;
                                    }

                                    if (((Output_Output)TheDevice.Outputs[1]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
                                    {
                                        OutputDelay2 = OutputDelayCodes.Delayed;
                                    }

                                    OutputPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, OutputDelay1, OutputDelay2);
                                    // OutputOffset is advanced here and again in the OverRide
                                    // block, so both outputs are consumed at once: for a
                                    // two-output device it goes from 0 to 2 and the device is
                                    // finished.
                                    OutputOffset++;
                                    OverRide = true;
                                    CurrentOutputDownloadStage = Stages.StageNone;
                                }
                                break;
                        }
                        break;
                        #endregion
                }

                // The output is finished: move on to the next output at StageOutputs1, or finish
                // the device and return to the main download stages.
                if (OverRide)
                {
                    OutputOffset++;

                    if (OutputOffset < TheDevice.Outputs.Length)
                    {
                        if (OutputPacket != null)
                        {
                            OutputPacket.SetEvent(DeviceOutputsMessage_OnEvent);
                        }
                        CurrentOutputDownloadStage = Stages.StageOutputs1;
                    }
                    else
                    {
                        // Last output done: the next device resumes at Stage2, or Stage7p2 with
                        // ZoneOffset reset once DeviceList is exhausted; OutputOffset goes back to
                        // 0 for the next device.
                        DeviceOffset++;
                        OutputOffset = 0;

                        if (DeviceOffset < DeviceList.Count)
                        {
                            CurrentDownloadStage = Stages.Stage2;
                        }
                        else
                        {
                            CurrentDownloadStage = Stages.Stage7p2;
                            ZoneOffset = 0;
                        }
                        if (OutputPacket != null)
                        {
                            OutputPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        }
                        else
                        {
                            // With no packet to wait for, the main handler is called directly,
                            // passing true rather than the received data.
                            NewDownloadConfigPacket_OnEvent(true);
                        }
                    }
                }
                else
                {
                    // The output is not finished: the reply to this packet brings its next stage.
                    if (OutputPacket != null)
                    {
                        OutputPacket.SetEvent(DeviceOutputsMessage_OnEvent);
                    }
                }

                if (OutputPacket != null)
                {
                    _TheComms.SendPacket(OutputPacket, true);
                    PacketCount++;
                }
            }
            #endregion
            /// <summary>
            /// Address, domain and fire info type of one device; a new instance has address 0,
            /// domain INVALID and no type until its properties are set.
            /// </summary>
            public class MissingDevice
            {
                public uint Address { get; set; }
                public DomainCodes Domain { get; set; }
                public FireInfoTypeSetting TheType { get; set; }
                public MissingDevice()
                {
                    Address = 0;
                    Domain = DomainCodes.INVALID;
                    TheType = null;
                }
            }

            /// <summary>
            /// Being a struct, copying it copies the RimAddr reference, so copies share one array,
            /// which is null until assigned.
            /// </summary>
            public struct RIMTriggersDetails
            {
                public DomainCodes DomainCode;
                public uint DeviceAddress;
                public int[] RimAddr;
            }

        }

    }
}
