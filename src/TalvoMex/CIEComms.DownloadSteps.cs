/*
 * Runs the configuration download to the panel as a state machine driven by replies. Each reply to
 * a sent packet, or a bool or OperatingCodes value, re-enters NewDownloadConfigPacket_OnEvent. It
 * classifies the reply, checks the Progress flags, then uses DownloadStage to build at most one
 * packet itself, register itself on it with SetEvent and send it through _TheComms. Stages that
 * walk devices, zones or users keep their place in shared fields such as DeviceOffset,
 * PointOffset, InputOffset, ZoneOffset, UserIndex and UserStage, so one stage can span many
 * replies. A stage with nothing to send changes stage and calls DoNextDownloadJob instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using QuadeTo;
using static QuadeTo.MenuStructure;
using static QuadeTo.ConnectionLogger;
using TELLERA_System.TELLERA_System_Structure;
using CaldaTia;
using BrabeTra;
using TalvoMex.Commands;
using Point = System.Windows.Point;

namespace TalvoMex
{
    public partial class CIEComms
    {
        public partial class DownloadAllDevicesToCIE : CIEComms
        {
            /// <summary>
            /// ReturnedData may be null, a bool, a Packet reply or an OperatingCodes value. A null
            /// value skips reply handling and goes straight to the Progress checks and the next
            /// stage, so a call with null acts as a plain request for the next step. Every packet
            /// built below registers this same method through SetEvent, which is what carries the
            /// sequence from one reply to the next.
            /// </summary>
            private void NewDownloadConfigPacket_OnEvent(object ReturnedData)
            {
                // Holds the incoming reply while it is classified, then is reused for the next
                // outgoing packet; in a few stages it is left null when there is nothing to send.
                Packet DownloadConfigPacket;
                // Set only by an AckBusy reply.
                bool Busy = false;
                // DevicePhysicalAddress and ParentOffset are only filled in the device-adding
                // stage.
                uint DevicePhysicalAddress = 0;
                int ParentOffset = 0;
                // Fixed indexes into a device's input and output lists: SounderIndex and DauO are
                // 0, the first entry, while OutputIndex and BeaconIndex are 1, the second entry.
                // None of them is changed inside this method.
                int OutputIndex = 1, BeaconIndex = 1, DauO = 0, SounderIndex = 0;
                // Local, so every call starts with Found false; each scanning stage sets it when
                // its search loop stops on a matching device or user.
                bool Found = false;

                // Operation, DataSet1 and DataSetEx1 only carry the details of a rejected packet
                // into the connection log when an AckDis reply arrives.
                OperatingCodes Operation = OperatingCodes.NULL_JOB;
                VariableCodes DataSet1 = VariableCodes.NONE;
                ExtendedVariableCodes DataSetEx1 = ExtendedVariableCodes.NONE;

                if (ReturnedData != null)
                {
                    // Boolean
                    if (ReturnedData is bool)
                    {
                        // A true value is neither counted nor treated as a failure; it falls
                        // through to the Progress checks and the next stage.
                        bool returnedBool = (bool)ReturnedData;

                        // Abort
                        if (returnedBool == false)
                        {
                            // A false value ends the download as aborted with the rejected
                            // message, closes the port and marks Progress as aborted before
                            // returning, so no further packet is sent.
                            Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadAborted, QuadeTo.Properties.Resources.Download_AbortedRejected);
                            _TheComms.CloseCommsPort();
                            Progress.IsAborted = true;
                            return;
                        }
                    }

                    // PACKETS!
                    DownloadConfigPacket = ReturnedData as Packet;
                    if (DownloadConfigPacket != null)
                    {
                        // Payload types not listed below fall out of this switch and are treated
                        // like an ordinary reply, going on to the next stage without being
                        // counted.
                        switch (DownloadConfigPacket.Payload.PayloadType)
                        {
                            // ACK Returned - SUCCESS
                            case Payload.PayloadTypes.Ack:
                                // AddUser still refers to the user whose PIN packet this ACK
                                // answers, because the user-details stage clears AddUser only
                                // later in this same call. SetNewPIN is called with an empty
                                // string only on a real connection; with a StoredCommsPort the
                                // user's PIN data is left as it was.
                                if (DownloadStage == DownloadStages.DOWNLOAD_USERDETAILS && UserStage == Stages.StageUserPin && AddUser != null)
                                {
                                    if (_TheComms.GetType() != typeof(StoredCommsPort))
                                    {
                                        AddUser.SetNewPIN("");
                                    }
                                }

                                // Progress.PacketCountSoFar counts acknowledged replies, while
                                // PacketCount further down counts packets sent; EventCount is kept
                                // equal to the acknowledged count.
                                Progress.PacketCountSoFar = Progress.PacketCountSoFar + 1;
                                EventCount = Progress.PacketCountSoFar;
                                break;

                            //ACK Busy Returned
                            case Payload.PayloadTypes.AckBusy:
                                // Busy stops this call after the end-state checks and before any
                                // stage runs, so the stage and offsets stay where they are and the
                                // step waits for a later reply.
                                Busy = true;
                                break;

                            //ACK Disabled Returned
                            case Payload.PayloadTypes.AckDis:
                                // A disabled-acknowledge is logged as a rejection when a
                                // connection log exists, but it is not a failure: the method
                                // carries on and sends the next step either way.
                                if (Form1.TheForm1.ConnectionLog != null)
                                {
                                    // The rejected item is identified from
                                    // _TheComms.LastPacketSent: SET packets report their
                                    // VariableCodes job, SETLONG packets their
                                    // ExtendedVariableCodes job, and any other operation is reset
                                    // to NULL_JOB so nothing is logged.
                                    switch (_TheComms.LastPacketSent.TheOp)
                                    {
                                        case OperatingCodes.SET:
                                            Operation = OperatingCodes.SET;
                                            DataSet1 = _TheComms.LastPacketSent.TheJob;
                                            break;

                                        case OperatingCodes.SETLONG:
                                            Operation = OperatingCodes.SETLONG;
                                            DataSetEx1 = _TheComms.LastPacketSent.TheExtJob;
                                            break;

                                        default:
                                            Operation = OperatingCodes.NULL_JOB;
                                            DataSet1 = VariableCodes.NONE;
                                            DataSetEx1 = ExtendedVariableCodes.NONE;
                                            break;
                                    }

                                    if (Operation != OperatingCodes.NULL_JOB)
                                    {
                                        // The entry reads "Message Rejected: SET" or "SETLONG"
                                        // followed by the job code name; the SET test picks which
                                        // of the two job fields is printed.
                                        Form1.TheForm1.ConnectionLog.Add(new ConnectionLogEvent(MenuEvents.WriteConfigToPanel, "Message Rejected: " + Operation + " " + (Operation == OperatingCodes.SET ? DataSet1.ToString() : DataSetEx1.ToString())));
                                    }
                                }
                                break;

                            // NACK, ENQ returned, And anything else - FAILURE
                            case Payload.PayloadTypes.Nak:
                            // These reply types end the download as aborted with an empty message,
                            // close the port and set IsAborted, returning before any next packet
                            // is built.
                            case Payload.PayloadTypes.Enq:
                            case Payload.PayloadTypes.EnqAck:
                            case Payload.PayloadTypes.NakBusy:
                            case Payload.PayloadTypes.Abort:
                                Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadAborted, "");
                                _TheComms.CloseCommsPort();
                                Progress.IsAborted = true;
                                return;

                            // ACK fire condition
                            case Payload.PayloadTypes.AckFire:
                                // A fire condition reported in the reply ends the download with
                                // its own completion type but otherwise follows the same
                                // close-and-abort path.
                                Form1.TheForm1.DownloadEnded(Form1.CompletionType.FireCondition, "");
                                _TheComms.CloseCommsPort();
                                Progress.IsAborted = true;
                                return;
                        }
                    }
                    else
                    {
                        // In this case, it must be a null job, which doesn't generate a response by the comms types...
                        // USUALLY! Unless it's the first packet in a download procedure....
                        if (ReturnedData is OperatingCodes)
                        {
                            // A NULL_JOB value counts as one acknowledged packet, the same as an
                            // Ack; any other OperatingCodes value is not counted and the method
                            // just moves on.
                            if ((OperatingCodes)ReturnedData == OperatingCodes.NULL_JOB)
                            {
                                Progress.PacketCountSoFar = Progress.PacketCountSoFar + 1;
                                EventCount = Progress.PacketCountSoFar;
                            }
                        }
                    }
                }

                // The three end states are checked in this order, so when more than one flag is
                // set, stopped wins over completed and completed over timeout. Each path reports
                // to Form1 and closes the port; unlike the abort paths they leave IsAborted
                // untouched.
                if (Progress.IsStopped)
                {
                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadStopped, "");
                    _TheComms.CloseCommsPort();
                    return;
                }
                // This method never sets IsCompleted itself; success is only reported when the
                // flag is already set on Progress.
                if (Progress.IsCompleted)
                {
                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadSuccess, "");
                    _TheComms.CloseCommsPort();
                    return;
                }
                if (Progress.IsTimeout)
                {
                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.Timeout, "");
                    _TheComms.CloseCommsPort();
                    return;
                }

                // ACK busy - wait for that beautiful sunset...
                if (Busy)
                {
                    // Returning here also skips the connection check and the DownloadEnded test
                    // below.
                    return;
                }

                // If our connection closes, then we need to tidy things up...
                if (!Form1.TheForm1.ConnectionController.ChannelIsConnected)
                {
                    // UpdateConnection is queued on the UI thread through BeginInvoke and not
                    // waited for; the method does not return here, so the next packet is still
                    // built and handed to _TheComms even with the channel down.
                    Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() => {
                         Form1.TheForm1.UpdateConnection();
                    }));
                }

                // Get out of here if we're already dealt with....
                if (DownloadEnded == true)
                {
                    // This is the DownloadEnded member of this object, not the Form1 method of the
                    // same name; once it is true, no further step is built.
                    return;
                }

                // Check our current progress - Send out the next batch
                switch (DownloadStage)
                {
                    // Convert the "current config" back into the desired setup...
                    case DownloadStages.DOWNLOAD_SOFTWAREPACKAGE:
                        // The first stage points both TheDevice and TheCIE at the configuration's
                        // CIE device before any later stage reads them.
                        TheDevice = TheConfiguration.TheCIEDevice;
                        TheCIE = TheConfiguration.TheCIEDevice;

                        // Progress text is updated asynchronously through the UI dispatcher, here
                        // to Stage1, which the configuration-name stage also shows.
                        Form1.TheForm1.Dispatcher.BeginInvoke(new UpdateProgressTextDelegate(this.UpdateProgressText), Stages.Stage1);

                        // The stage is advanced before SendPacket, so the reply that re-enters
                        // this method already finds DOWNLOAD_CONFIGNAME; the single-packet stages
                        // below keep the same set-stage-then-send order.
                        DownloadConfigPacket = new SetSoftwarePackagePacket(3, "");
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_CONFIGNAME;

                        // PacketCount counts packets handed to _TheComms, separately from the
                        // acknowledged count kept on Progress.
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);

                        break;

                    case DownloadStages.DOWNLOAD_CONFIGNAME:
                        Form1.TheForm1.Dispatcher.BeginInvoke(new UpdateProgressTextDelegate(this.UpdateProgressText), Stages.Stage1);

                        TheCIE = TheConfiguration.TheCIEDevice;
                        TheDevice = TheConfiguration.TheCIEDevice;

                        // The configuration name is sent without directory or extension, so a file
                        // named site.cfg is sent as site, together with the configuration's
                        // FileTimeStamp.
                        DownloadConfigPacket = new ConfigurationFilenamePacket(TheConfiguration.FileTimeStamp, System.IO.Path.GetFileNameWithoutExtension(TheConfiguration.ConfigFilename));
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_RADIOIDENT;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, false);
                        break;

                    case DownloadStages.DOWNLOAD_RADIOIDENT:
                        // The ident's text form is parsed as hexadecimal, so an ident printed as
                        // 1A2B becomes 0x1A2B, that is 6699; text that is not valid hex makes
                        // uint.Parse throw before anything is sent.
                        DownloadConfigPacket = new SetCIERadioIdentPacket(uint.Parse(TheCIE.GetIdent().ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_RADIOCHANNELS;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_RADIOCHANNELS:
                        // TheDevice and TheCIE are set to the CIE again here, so the path and
                        // channel choices below read the CIE device.
                        TheCIE = TheConfiguration.TheCIEDevice;
                        TheDevice = TheConfiguration.TheCIEDevice;

                        if (TheDevice is CIE)
                        {
                            ThePath = SignalPathCodes.CIE;
                        }
                        else
                        {
                            // Range extenders at addresses 1 to 4 get their own path code; any
                            // other address leaves ThePath as it was from an earlier call.
                            switch (TheDevice.GetAddress())
                            {
                                case 1:
                                    ThePath = SignalPathCodes.EXTENDER1;
                                    break;
                                case 2:
                                    ThePath = SignalPathCodes.EXTENDER2;
                                    break;
                                case 3:
                                    ThePath = SignalPathCodes.EXTENDER3;
                                    break;
                                case 4:
                                    ThePath = SignalPathCodes.EXTENDER4;
                                    break;
                            }
                        }
                        DownloadConfigPacket = null;
                        // One of four sets of five channel fields is sent, chosen by the device's
                        // channel selection method; for example Manual sends ChannelManual1 to
                        // ChannelManual5.
                        switch (TheDevice.ChannelSelectMethod.Value)
                        {
                            case ChannelSelection.InUse:
                                DownloadConfigPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelUsed1, TheDevice.ChannelUsed2, TheDevice.ChannelUsed3, TheDevice.ChannelUsed4, TheDevice.ChannelUsed5);
                                break;

                            case ChannelSelection.Auto:
                                DownloadConfigPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelAuto1, TheDevice.ChannelAuto2, TheDevice.ChannelAuto3, TheDevice.ChannelAuto4, TheDevice.ChannelAuto5);
                                break;

                            case ChannelSelection.Manual:
                                DownloadConfigPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelManual1, TheDevice.ChannelManual2, TheDevice.ChannelManual3, TheDevice.ChannelManual4, TheDevice.ChannelManual5);
                                break;

                            case ChannelSelection.ChanScan:
                                DownloadConfigPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelScan1, TheDevice.ChannelScan2, TheDevice.ChannelScan3, TheDevice.ChannelScan4, TheDevice.ChannelScan5);
                                break;
                        }
                        // The stage only moves on to adding devices when the channels belong to a
                        // CIE; otherwise the stage stays here.
                        if (TheDevice is CIE)
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_ADDDEVICES;
                        }

                        // Reset our pointer used for editing the points and other device going endpoint allocations.
                        PointOffset = 0;
                        // If the selection method matched none of the four cases, the method
                        // returns without sending, even though the stage may already have moved on
                        // above.
                        if (DownloadConfigPacket != null)
                        {
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        else
                        {
                            return;
                        }
                        break;

                    case DownloadStages.DOWNLOAD_ADDDEVICES:
                        // Once every device has been added a further call returns without sending;
                        // the stage change happens earlier, when the last device is taken.
                        if (DeviceOffset >= DeviceList.Count)
                        {
                            return;
                        }
                        else
                        {
                            // DeviceOffset is advanced as the device is taken, so after this line
                            // it already points at the next device.
                            TheDevice = DeviceList[DeviceOffset++];
                        }
                        // The domain code comes from the device kind: CIE, range extender, or for
                        // any other device its fire or info type; a FireInfoType outside those two
                        // keeps the previous DomainType.
                        if (TheDevice is CIE)
                        {
                            DomainType = DomainCodes.CIE;
                        }
                        else if (TheDevice is RangeExtender)
                        {
                            DomainType = DomainCodes.RANGE_EXTENDER;
                        }
                        else
                        {
                            switch (TheDevice.FireInfoType.Value)
                            {
                                case FireInfoType.Fire:
                                    DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                    break;

                                case FireInfoType.Info:
                                    DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                    break;
                            }
                        }
                        // The zone ID goes into the packet's physical-address argument; a device
                        // with no zone sends 0.
                        if (TheDevice.InZoneID != null)
                        {
                            DevicePhysicalAddress = TheDevice.InZoneID.ID;
                        }
                        else
                        {
                            DevicePhysicalAddress = 0;
                        }
                        // Only a range extender parent contributes an offset, its own address; a
                        // CIE parent, no parent or any other parent gives 0.
                        if (TheDevice.GetParentDevice() != null)
                        {
                            if (TheDevice.GetParentDevice() is CIE)
                            {
                                ParentOffset = 0;
                            }
                            else if (TheDevice.GetParentDevice() is RangeExtender)
                            {
                                ParentOffset = TheDevice.GetParentDevice().GetAddress();
                            }
                            else
                            {
                                ParentOffset = 0;
                            }
                        }
                        else
                        {
                            ParentOffset = 0;
                        }
                        // Each device is added with its translated type, address, domain, zone ID,
                        // ident text, parent offset and PointAllocations.
                        DownloadConfigPacket = new AddDevicePacket(TranslateDeviceType(TheDevice), TheDevice.GetAddress(), DomainType, DevicePhysicalAddress, TheDevice.GetIdent().ToString(), ParentOffset, TheDevice.PointAllocations);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);

                        // When the device just taken was the last one, the offsets are reset and
                        // the next stage is chosen now, before this final AddDevice packet is
                        // sent, so its reply lands in the next stage. With three devices the calls
                        // send devices 0, 1 and 2, and taking device 2 sets DeviceOffset to 3,
                        // which triggers the change.
                        if (DeviceOffset == DeviceList.Count)
                        {
                            DeviceOffset = 0;
                            PointOffset = 0;

                            // For 6.x only, we need to send the input types next
                            if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6,0,0,PanelTypeSettings.SmartCellCIE))
                            {
                                DownloadStage = DownloadStages.DOWNLOAD_INPUTTYPES;
                            }
                            else
                            {
                                DownloadStage = DownloadStages.DOWNLOAD_DEVICEDISABLES;
                            }
                        }
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, false);
                        break;
                        
                    case DownloadStages.DOWNLOAD_INPUTTYPES:
                        // Input types are only sent to SmartCellCIE firmware 6.0 or later; older
                        // firmware moves straight on to device disablements.
                        if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            // This stage reads the device at DeviceOffset without advancing it,
                            // the first device after the reset above; only a CIE there gets
                            // input-type packets.
                            if (DeviceOffset < DeviceList.Count)
                            {
                                TheDevice = DeviceList[DeviceOffset];
                                if (TheDevice is CIE)
                                {
                                    var CIE = TheDevice as CIE;
                                    if (CIE != null)
                                    {
                                        // InputOffset selects which of the two panel inputs this
                                        // call sends: 0 sends PanelIOType1 and 1 sends
                                        // PanelIOType2, each with its own point number, while any
                                        // higher value leaves no packet and the stage moves on.
                                        // InputOffset is not reset on entry, so both inputs are
                                        // only sent when it is 0 as the stage begins.
                                        switch (InputOffset)
                                        {
                                            case 0:
                                                DownloadConfigPacket = new SetInputTypePacket(DomainCodes.CIE, CIE.GetAddress(), 2, (int)CIE.PanelIOType1.Value);
                                                InputOffset++;
                                                break;

                                            case 1:
                                                DownloadConfigPacket = new SetInputTypePacket(DomainCodes.CIE, CIE.GetAddress(), 3, (int)CIE.PanelIOType2.Value);
                                                InputOffset++;
                                                break;

                                            default:
                                                DownloadConfigPacket = null;
                                                break;
                                        }
                                        if (DownloadConfigPacket != null)
                                        {
                                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                            PacketCount++;
                                            _TheComms.SendPacket(DownloadConfigPacket, true);
                                            // This break leaves the stage switch with
                                            // DownloadStage unchanged, so the next reply comes
                                            // back here for the second input.
                                            break;
                                        }
                                    }
                                }
                            }
                        } else
                        {
                            // Older firmware resets the offsets and goes straight to device
                            // disablements without sending anything in this call.
                            DownloadStage = DownloadStages.DOWNLOAD_DEVICEDISABLES;
                            DeviceOffset = 0;
                            PointOffset = 0;
                            DoNextDownloadJob();
                            return;
                        }
                        // Reached once both inputs were sent, or when the first device is not a
                        // CIE: the offsets are reset and the disablement stage starts through
                        // DoNextDownloadJob.
                        DownloadStage = DownloadStages.DOWNLOAD_DEVICEDISABLES;
                        DeviceOffset = 0;
                        PointOffset = 0;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_DEVICEDISABLES:
                        // Disablements are sent one device per reply; the scan skips CIE and range
                        // extender entries and advances DeviceOffset past each entry it examines.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)))
                                {
                                    Found = true;
                                    break;
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                // Found is only true for a physical device, so its FireInfoType
                                // picks the domain.
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }

                                // The packet carries the device's Enabled value and DisableTime.
                                DownloadConfigPacket = new SetDeviceDisablementPacket(DomainType, (uint)TheDevice.GetAddress(), TheDevice.Enabled.Value, TheDevice.DisableTime);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                            }
                        }
                        // While devices remain the method waits for the reply. Once the scan has
                        // reached the end of the list, in this call or an earlier one, the offsets
                        // are reset and the location-text stage starts through DoNextDownloadJob.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        else
                        {
                            DeviceOffset = 0;
                            PointOffset = 0;
                            DownloadStage = DownloadStages.DOWNLOAD_LOCATIONTEXT;
                            DoNextDownloadJob();
                            return;
                        }

                    case DownloadStages.DOWNLOAD_LOCATIONTEXT:
                        // Location text is sent in two phases: first one packet per location point
                        // of every device, then one packet per fire zone and per info zone.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            // DomainType is worked out only at a device's first point and kept in
                            // the member for its later points, since DeviceOffset stays on the
                            // same device until all its points are sent.
                            if (PointOffset == 0)
                            {
                                TheDevice = DeviceList[DeviceOffset];
                                if (TheDevice is CIE)
                                {
                                    DomainType = DomainCodes.CIE;

                                }
                                else if (TheDevice is RangeExtender)
                                {
                                    DomainType = DomainCodes.RANGE_EXTENDER;
                                }
                                else
                                {
                                    if (TheDevice.FireInfoType.Value == FireInfoType.Fire)
                                    {
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;

                                    }
                                    else
                                    {
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                    }
                                }
                            }
                            // The CIE's text is read through TheCIE and every other device's
                            // through itself, both by the running PointOffset.
                            if (TheDevice is CIE)
                            {
                                // The line number in the packet is PointOffset modulo 4, so a
                                // device with 8 points sends line numbers 0, 1, 2, 3, 0, 1, 2, 3
                                // while GetLocation still receives 0 to 7.
                                DownloadConfigPacket = new SetLocationTextPacket(DomainType, (uint)TheDevice.GetAddress(), PointOffset % 4, TheCIE.GetLocation(PointOffset));
                            }
                            else
                            {
                                DownloadConfigPacket = new SetLocationTextPacket(DomainType, (uint)TheDevice.GetAddress(), PointOffset % 4, TheDevice.GetLocation(PointOffset));
                            }
                            PointOffset++;
                            // After a device's last point the point counter restarts and
                            // DeviceOffset moves to the next device; a device reporting 0 points
                            // still sends one packet, for point 0, before moving on.
                            if (PointOffset >= TheDevice.NumberOfLocationPoints)
                            {
                                PointOffset = 0;
                                DeviceOffset++;
                            }
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);

                        }
                        else
                        {
                            // DomainType doubles as the zone-phase marker: after the device phase
                            // it still holds a device domain, so the first zone call resets
                            // ZoneOffset and starts on fire zones. Each zone list is indexed
                            // before its count is checked, so each must hold at least one zone.
                            if ((DomainType != DomainCodes.FIRE_ZONE) && (DomainType != DomainCodes.INFO_ZONE))
                            {
                                ZoneOffset = 0;
                                DomainType = DomainCodes.FIRE_ZONE;
                            }
                            switch (DomainType)
                            {
                                case DomainCodes.FIRE_ZONE:
                                    // The zone's list position is sent as its address, with line
                                    // number 0 and the zone name.
                                    DownloadConfigPacket = new SetLocationTextPacket(DomainType, (uint)ZoneOffset, 0, TheConfiguration.Zones.FireList[ZoneOffset].ZoneName.ToString());
                                    DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                    ZoneOffset++;
                                    // After the last fire zone the marker switches to INFO_ZONE
                                    // with ZoneOffset back at 0, so the next call starts on the
                                    // info list.
                                    if (ZoneOffset >= (TheConfiguration.Zones.FireList.Count()))
                                    {
                                        ZoneOffset = 0;
                                        DomainType = DomainCodes.INFO_ZONE;
                                    }
                                    PacketCount++;
                                    _TheComms.SendPacket(DownloadConfigPacket, true);
                                    break;

                                case DomainCodes.INFO_ZONE:
                                    DownloadConfigPacket = new SetLocationTextPacket(DomainType, (uint)ZoneOffset, 0, TheConfiguration.Zones.InfoList[ZoneOffset].ZoneName.ToString());
                                    DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                    ZoneOffset++;
                                    // After the last info zone DeviceOffset is reset and the stage
                                    // moves to IO behaviour; this final packet is still sent and
                                    // its reply starts the next stage.
                                    if (ZoneOffset >= (TheConfiguration.Zones.InfoList.Count()))
                                    {
                                        DeviceOffset = 0;
                                        DownloadStage = DownloadStages.DOWNLOAD_IOBEHAVIOUR;
                                    }
                                    PacketCount++;
                                    _TheComms.SendPacket(DownloadConfigPacket, true);
                                    break;
                            }
                        }
                        break;

                    case DownloadStages.DOWNLOAD_IOBEHAVIOUR:
                        // IO behaviour goes to physical devices with at least two outputs where
                        // the first or second output is a plain output; the loop passes over other
                        // devices one DeviceOffset step at a time.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset];
                                // These type checks use exact GetType comparison, unlike the is
                                // tests in other stages, so only objects whose runtime type is
                                // exactly CIE or RangeExtender are skipped here.
                                if ((TheDevice.GetType() != typeof(CIE)) && (TheDevice.GetType() != typeof(RangeExtender)) && (TheDevice.Outputs.Count() >= 2))
                                {
                                    if ((TheDevice.Outputs[0].Output_Type == Output.OutputType.Output_Output)
                                        || (TheDevice.Outputs[1].Output_Type == Output.OutputType.Output_Output))
                                    {
                                        switch (TheDevice.FireInfoType.Value)
                                        {
                                            case FireInfoType.Fire:
                                                DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                break;

                                            case FireInfoType.Info:
                                                DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                break;
                                        }

                                        // Both outputs start with the Silence bit set; a
                                        // SilenceEvent switch-off clears it and a ResetEvent
                                        // switch-off adds Reset.
                                        var Output1Setting = IOSetting.Silence;
                                        var Output2Setting = IOSetting.Silence;
                                        // TempVar counts outputs as they are visited: the first
                                        // output updates Output1Setting and every later output
                                        // updates Output2Setting.
                                        int TempVar = 0;
                                        // A local CIE taken from the configuration drives the
                                        // firmware test, hiding the TheCIE member for the rest of
                                        // this block.
                                        var TheCIE = TheConfiguration.GetCIEDevice();

                                        // Setting is actually on a per device basis - so the electronically isolated outputs can be programmed differently!
                                        // Including legacy panel settings, but only for some options like fault and silence
                                        if (TheCIE.FirmwareLevel >= new FirmwareLevelType(5, 0, 0, PanelTypeSettings.SmartCellCIE))
                                        {

                                            // Firmware 5.0 or later also encodes fault, call point
                                            // and detector triggers per output. Every output in
                                            // the list is cast to Output_Output, so each must be
                                            // of that type.
                                            foreach (Output TheOutput in TheDevice.Outputs)
                                            {
                                                // Do the global options first...
                                                switch (((Output_Output)TheOutput).OutputOff.Value)
                                                {
                                                    case OutputOffType.ResetEvent:
                                                        if (TempVar == 0)
                                                        {
                                                            Output1Setting |= IOSetting.Reset;
                                                        }
                                                        else
                                                        {
                                                            Output2Setting |= IOSetting.Reset;
                                                        }
                                                        break;
                                                    // Clearing uses a bitwise AND with the complement,
                                                    // so only the Silence bit is removed and any bits
                                                    // already set stay.
                                                    case OutputOffType.SilenceEvent:
                                                        if (TempVar == 0)
                                                        {
                                                            Output1Setting &= ~IOSetting.Silence;
                                                        }
                                                        else
                                                        {
                                                            Output2Setting &= ~IOSetting.Silence;
                                                        }
                                                        break;

                                                }

                                                // Across both locations, if the "fire condition applies to all" selected - setices to start now...
                                                switch (DomainType)
                                                {
                                                    // For fire devices, add fault and MCP - and fault?
                                                    case DomainCodes.PHYSICAL_FIRE_DEVICE:

                                                        // For fire devices each output adds at most one
                                                        // trigger bit: Fault for AnyFault, MCP for
                                                        // AnyCallPoint, Detector for AnyDetector. A first
                                                        // output set to ResetEvent and AnyFault and a second
                                                        // set to SilenceEvent and AnyCallPoint give
                                                        // Silence|Reset|Fault and MCP.
                                                        switch (((Output_Output)TheOutput).OutputFireFaultType.Value)
                                                        {
                                                            case FireFaultType.AnyFault:
                                                                if (TempVar == 0)
                                                                {
                                                                    Output1Setting |= IOSetting.Fault;
                                                                }
                                                                else
                                                                {
                                                                    Output2Setting |= IOSetting.Fault;
                                                                }
                                                                break;
                                                            case FireFaultType.AnyCallPoint:
                                                                if (TempVar == 0)
                                                                {
                                                                    Output1Setting |= IOSetting.MCP;
                                                                }
                                                                else
                                                                {
                                                                    Output2Setting |= IOSetting.MCP;
                                                                }
                                                                break;
                                                            case FireFaultType.AnyDetector:
                                                                if (TempVar == 0)
                                                                {
                                                                    Output1Setting |= IOSetting.Detector;
                                                                }
                                                                else
                                                                {
                                                                    Output2Setting |= IOSetting.Detector;
                                                                }
                                                                break;
                                                        }
                                                        break;

                                                    // For info - add in fault for info devices
                                                    case DomainCodes.PHYSICAL_INFO_DEVICE:
                                                        // Info devices can only add the Fault bit, and only
                                                        // when the output's alert fault type is AnyFault.
                                                        if (((Output_Output)TheOutput).OutputAlertFaultType.Value == AlertFaultType.AnyFault)
                                                        {
                                                            if (TempVar == 0)
                                                            {
                                                                Output1Setting |= IOSetting.Fault;
                                                            }
                                                            else
                                                            {
                                                                Output2Setting |= IOSetting.Fault;
                                                            }
                                                        }
                                                        break;
                                                }
                                                TempVar++;

                                            }

                                            // 5.0 and up allows individual electronically isolated output options
                                            DownloadConfigPacket = new SetExtIOBehaviourIndividualPacket(DomainType, (uint)TheDevice.GetAddress(), Output1Setting, Output2Setting);
                                            // DeviceOffset moves past this device before sending,
                                            // so the next reply continues the scan from the
                                            // following device.
                                            DeviceOffset++;
                                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                            PacketCount++;
                                            _TheComms.SendPacket(DownloadConfigPacket, true);
                                            // This break leaves the do loop, not a switch, so
                                            // after one packet the code drops to the
                                            // remaining-devices check below.
                                            break;
                                        }
                                        
                                        // For legacy panels ...
                                        foreach (Output TheOutput in TheDevice.Outputs)
                                        {
                                            // Do the global options first...
                                            switch (((Output_Output)TheOutput).OutputOff.Value)
                                            {
                                                // Older firmware only gets the reset and silence
                                                // bits; fault and trigger options are not encoded.
                                                case OutputOffType.ResetEvent:
                                                    if (TempVar == 0)
                                                    {
                                                        Output1Setting |= IOSetting.Reset;
                                                    }
                                                    else
                                                    {
                                                        Output2Setting |= IOSetting.Reset;
                                                    }
                                                    break;
                                                case OutputOffType.SilenceEvent:
                                                    if (TempVar == 0)
                                                    {
                                                        Output1Setting &= ~IOSetting.Silence;
                                                    }
                                                    else
                                                    {
                                                        Output2Setting &= ~IOSetting.Silence;
                                                    }
                                                    break;
                                            }
                                            TempVar++;
                                        }
                                        // Older firmware receives the two settings through the
                                        // non-extended packet type.
                                        DownloadConfigPacket = new SetIOBehaviourIndividualPacket(DomainType, (uint)TheDevice.GetAddress(), Output1Setting, Output2Setting);
                                        DeviceOffset++;
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                        break;
                                    }
                                }
                                // Devices that did not qualify are passed over here without a
                                // packet, and the loop tries the next one.
                                DeviceOffset++;
                            } while (DeviceOffset < (DeviceList.Count));
                        }
                        // If devices remain, the method waits for the reply to the packet just
                        // sent; otherwise the stage moves to energy saving and DoNextDownloadJob
                        // is called.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DownloadStage = DownloadStages.DOWNLOAD_ENERGYSAVINGMODE;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_ENERGYSAVINGMODE:
                        // From here on, panel enable settings become booleans by comparison with
                        // EnableDisableSettings.Enabled, so any other value counts as false.
                        DownloadConfigPacket = new SetEnergySavingModePacket(TheCIE.EnergySaveMode.Value == EnableDisableSettings.Enabled);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_FAULTLATCHING;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_FAULTLATCHING:
                        DownloadConfigPacket = new SetFaultLatchingPacket(TheCIE.FaultsLatching.Value == EnableDisableSettings.Enabled);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_SILENCEBEFORERESET;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_SILENCEBEFORERESET:
                        DownloadConfigPacket = new SetSilenceBeforeResetPacket(TheCIE.ButtonSilenceBeforeReset.Value == EnableDisableSettings.Enabled);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_USERBUZZER;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_USERBUZZER:
                        bool Buzzer = false, TonePitch = false;
                        // The keypad buzzer setting maps to two flags: High gives buzzer on with
                        // the high pitch, Low gives buzzer on with the low pitch, and Off gives
                        // both false.
                        switch (TheCIE.Buzzer_Keypad.Value)
                        {
                            case HighLowType.High:
                                Buzzer = true;
                                TonePitch = true;
                                break;
                            case HighLowType.Low:
                                Buzzer = true;
                                TonePitch = false;
                                break;
                            case HighLowType.Off:
                                Buzzer = false;
                                TonePitch = false;
                                break;
                        }
                        // The alarm, fault, information alert and information fault buzzers follow
                        // as four separate enabled flags.
                        DownloadConfigPacket = new SetUserBuzzerPacket(Buzzer, TonePitch
                            , TheCIE.Buzzer_Alarm.Value == EnableDisableSettings.Enabled, TheCIE.Buzzer_Fault.Value == EnableDisableSettings.Enabled, TheCIE.Buzzer_Information_Alerts.Value == EnableDisableSettings.Enabled, TheCIE.Buzzer_Information_Faults.Value == EnableDisableSettings.Enabled);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_POLLINGLED;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_POLLINGLED:
                        DownloadConfigPacket = new SetPollingLEDPacket(TheCIE.DeviceHealthyLED.Value == EnableDisableSettings.Enabled, TheCIE.DeviceFaultLED.Value == EnableDisableSettings.Enabled);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_GLOBALCOINCIDENCE;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);


                        break;
                    case DownloadStages.DOWNLOAD_GLOBALCOINCIDENCE:
                        ZoneCoincidenceCodes Coincidence = ZoneCoincidenceCodes.Off;

                        // Panel coincidence maps name to name, AnyTwoInAZone to AnyTwo and
                        // AnyTwoDevices to TwoDevices; any other value stays Off.
                        switch (TheCIE.Coincidence.Value)
                        {
                            case CoincidenceType.Off:
                                Coincidence = ZoneCoincidenceCodes.Off;
                                break;
                            case CoincidenceType.AnyTwoInAZone:
                                Coincidence = ZoneCoincidenceCodes.AnyTwo;
                                break;
                            case CoincidenceType.AnyTwoDevices:
                                Coincidence = ZoneCoincidenceCodes.TwoDevices;
                                break;


                        }

                        DownloadConfigPacket = new SetGlobalCoincidencePacket(Coincidence);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_EVENTDISPLAYTEXT;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);


                        break;

                    case DownloadStages.DOWNLOAD_EVENTDISPLAYTEXT:
                        // The event display text stage sends the CIE's zone display override flag.
                        DownloadConfigPacket = new SetZoneDisplayOverridePacket(TheCIE.ZoneDisplayOverride.Value == EnableDisableSettings.Enabled);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_MAINTENANCEDATE;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_MAINTENANCEDATE:
                        DownloadConfigPacket = new SetMaintenanceDatePacket(TheCIE.MaintenanceDate, TheCIE.MaintenanceReminder);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_MAINTENANCEMESSAGE;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_MAINTENANCEMESSAGE:
                        DownloadConfigPacket = new SetMaintenanceMessagePacket(TheCIE.MaintenanceMessage.ToString());
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_TONETYPES;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_TONETYPES:
                        // The four tones are sent as the raw numeric values of their enums, in
                        // fire, information, alert and info-alert order.
                        DownloadConfigPacket = new SetToneTypePacket(
                            (uint)TheCIE.FireTone.Value,
                            (uint)TheCIE.InformationTone.Value,
                            (uint)TheCIE.AlertTone.Value,
                            (uint)TheCIE.InfoAlertTone.Value
                            );
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_FUNCTIONBUTTONS;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_FUNCTIONBUTTONS:
                        FunctionButtonFixedFunctionCodes OneType = FunctionButtonFixedFunctionCodes.Lamp_Test, TwoType = FunctionButtonFixedFunctionCodes.Lamp_Test;
                        // Only the first two entries of FunctionButtons are read, so the CIE must
                        // hold at least two; a value outside the four known functions is sent as
                        // Lamp_Test, the starting value.
                        switch (TheCIE.FunctionButtons[0].Value)
                        {
                            case ButtonFixedFunctionsType.LampBuzzerTest:
                                OneType = FunctionButtonFixedFunctionCodes.Lamp_Test;
                                break;
                            case ButtonFixedFunctionsType.LanguageSelect:
                                OneType = FunctionButtonFixedFunctionCodes.Dual_Language_Switch;
                                break;
                            case ButtonFixedFunctionsType.TimerAcknowledge:
                                OneType = FunctionButtonFixedFunctionCodes.Timer_Acknowledge;
                                break;
                            case ButtonFixedFunctionsType.DoorRelease:
                                OneType = FunctionButtonFixedFunctionCodes.Door_Release;
                                break;
                        }
                        switch (TheCIE.FunctionButtons[1].Value)
                        {
                            case ButtonFixedFunctionsType.LampBuzzerTest:
                                TwoType = FunctionButtonFixedFunctionCodes.Lamp_Test;
                                break;
                            case ButtonFixedFunctionsType.LanguageSelect:
                                TwoType = FunctionButtonFixedFunctionCodes.Dual_Language_Switch;
                                break;
                            case ButtonFixedFunctionsType.TimerAcknowledge:
                                TwoType = FunctionButtonFixedFunctionCodes.Timer_Acknowledge;
                                break;
                            case ButtonFixedFunctionsType.DoorRelease:
                                TwoType = FunctionButtonFixedFunctionCodes.Door_Release;
                                break;
                        }
                        // Both buttons are sent as fixed-function buttons.
                        DownloadConfigPacket = new SetFunctionButtonsPacket(FunctionButtonTypeCodes.Fixed_Function, OneType,
                                                                            FunctionButtonTypeCodes.Fixed_Function, TwoType);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_DELAYEDOUTPUTS;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_DELAYEDOUTPUTS:
                        // The secondary packet, which adds Fire2ndDelayTime, needs firmware 6.0 or
                        // later and a Form1 MaxExtendedCode of at least 115; otherwise the
                        // seven-value packet is sent.
                        if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE) && (int)Form1.TheForm1.MaxExtendedCode >= 115)
                        {
                            // 6.x next firmware allows the 2nd part of the calculation
                            DownloadConfigPacket = new SetSecondaryDelayedOutputsPacket(
                            TheCIE.DelayFireRelay.Value == EnableDisableSettings.Enabled,
                            TheCIE.DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.Enabled,
                            TheCIE.DelayFaultRelay.Value == EnableDisableSettings.Enabled,
                            TheCIE.DelayGlobalSilence.Value == EnableDisableSettings.Enabled,
                            TheCIE.FireDelayTime,
                            TheCIE.FaultDelayTime,
                            TheCIE.AlarmToSilenceDelay,
                            TheCIE.Fire2ndDelayTime
                            );
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            // Only this branch resets DeviceOffset and InputOffset; both branches
                            // go on to daylight savings.
                            DeviceOffset = 0;
                            InputOffset = 0;
                            DownloadStage = DownloadStages.DOWNLOAD_DAYLIGHTSAVINGS;
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                            // Move over into the time control to save turning around for network transactions
                        }
                        else
                        {
                            DownloadConfigPacket = new SetDelayedOutputsPacket(
                            TheCIE.DelayFireRelay.Value == EnableDisableSettings.Enabled,
                            TheCIE.DelayGlobalSoundersAndOutputs.Value == EnableDisableSettings.Enabled,
                            TheCIE.DelayFaultRelay.Value == EnableDisableSettings.Enabled,
                            TheCIE.DelayGlobalSilence.Value == EnableDisableSettings.Enabled,
                            TheCIE.FireDelayTime,
                            TheCIE.FaultDelayTime,
                            TheCIE.AlarmToSilenceDelay
                            );
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            // Move over into the time control to save turning around for network transactions
                            DownloadStage = DownloadStages.DOWNLOAD_DAYLIGHTSAVINGS;
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_DAYLIGHTSAVINGS:
                        // The configuration's time zone index is sent for the daylight savings
                        // setting.
                        DownloadConfigPacket = new SetDaylightSavingsPacket(TheConfiguration.TimeZoneIndex);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_DATEFORMAT;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_DATEFORMAT:
                        DateFormatCodes DateFormat = DateFormatCodes.DDMMYY;
                        // The panel date format maps name to name, with DDMMYY for any unlisted
                        // value.
                        switch (TheCIE.SysTimeDateFormat.Value)
                        {
                            case PanelDateFormatType.DDMMYY:
                                DateFormat = DateFormatCodes.DDMMYY;
                                break;
                            case PanelDateFormatType.MMDDYY:
                                DateFormat = DateFormatCodes.MMDDYY;
                                break;
                            case PanelDateFormatType.YYMMDD:
                                DateFormat = DateFormatCodes.YYMMDD;
                                break;
                        }
                        // The flag for updating system time through the comms module travels with
                        // the format.
                        DownloadConfigPacket = new SetDateFormatPacket(DateFormat, TheCIE.SystimeUpdateViaCommsModule);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_TIMEDATE;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_TIMEDATE:
                        // The panel clock is only set when the configuration asks for it and the
                        // port is not a StoredCommsPort; otherwise nothing is sent and the stage
                        // goes straight to sensor types.
                        if ((TheConfiguration.UpdateCIETime == true) && (_TheComms.GetType() != typeof(StoredCommsPort)))
                        {
                            bool WasDeleted = false;
                            // SystemTimeOffset on the configuration is overwritten with zero
                            // before it is sent, so TheConfiguration keeps the zero offset after
                            // the download.
                            TheConfiguration.SystemTimeOffset = new TimeSpan(0);

                            // WasDeleted is false on every call.
                            DownloadConfigPacket = new SetTimeDatePacket(TheConfiguration.TimeZoneIndex, TheConfiguration.SystemTimeOffset, WasDeleted);
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            // Both branches reset DeviceOffset, PointOffset and InputOffset and
                            // set a fire domain, since the sensor stages that follow scan devices
                            // from the start and read the input at InputOffset.
                            DownloadStage = DownloadStages.DOWNLOAD_SENSORTYPE;
                            DeviceOffset = 0;
                            PointOffset = 0;
                            InputOffset = 0;
                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        else
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_SENSORTYPE;
                            DeviceOffset = 0;
                            PointOffset = 0;
                            InputOffset = 0;
                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                            DoNextDownloadJob();
                            return;
                        }
                        break;

                    case DownloadStages.DOWNLOAD_SENSORTYPE:
                        // Sensor type, smoke setting and heat setting share one pattern: scan from
                        // DeviceOffset for the next physical device whose input at InputOffset, 0
                        // here, is a detector, send one packet for it, and wait for its reply
                        // while devices remain.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                // A device is skipped if it is a CIE, a range extender or has no
                                // inputs.
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)) && (TheDevice.Inputs.Count() != 0))
                                {
                                    if (TheDevice.Inputs[InputOffset].Input_Type == Input.InputTypes.Input_Detector)
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }
                                if (TheDevice.Inputs[InputOffset].Input_Type == Input.InputTypes.Input_Detector)
                                {
                                    // HeatOnly and SmokeOnly map to their own codes; every other
                                    // detection type is sent as Heat_Smoke.
                                    switch (((Input_Detector)TheDevice.Inputs[DauO]).InputDetectionType.Value)
                                    {
                                        case DetectionTypes.HeatOnly:
                                            SensorTypeSetting = SensorTypeCodes.Heat_Only;
                                            break;
                                        case DetectionTypes.SmokeOnly:
                                            SensorTypeSetting = SensorTypeCodes.Smoke_Only;
                                            break;
                                        default:
                                            SensorTypeSetting = SensorTypeCodes.Heat_Smoke;
                                            break;
                                    }
                                    DownloadConfigPacket = new SetSensorTypePacket(DomainType, (uint)TheDevice.GetAddress(), SensorTypeSetting);
                                    DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                    PacketCount++;
                                    _TheComms.SendPacket(DownloadConfigPacket, true);
                                }
                                else
                                {
                                    DoNextDownloadJob();
                                }
                            }
                        }
                        // If the scan found nothing, DeviceOffset is already at the end and the
                        // stage moves on at once; the smoke, heat, alert, tone volume and delay
                        // stages end with the same test.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_SMOKESETTING;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_SMOKESETTING:
                        // Smoke settings pass over heat-only detectors, so only detectors that
                        // sense smoke receive a packet.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)) && (TheDevice.Inputs.Count() != 0))
                                {
                                    if (TheDevice.Inputs[InputOffset].Input_Type == Input.InputTypes.Input_Detector)
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }
                                // A found device that is heat-only gets no packet;
                                // DoNextDownloadJob is called instead, with DeviceOffset already
                                // past it.
                                if ((TheDevice.Inputs[InputOffset].Input_Type == Input.InputTypes.Input_Detector)
                                    && (((Input_Detector)TheDevice.Inputs[DauO]).InputDetectionType.Value != DetectionTypes.HeatOnly))
                                {
                                    // Off is only the starting value; the switch below replaces it
                                    // on every path, with High_AVF for NormalAVF and High for
                                    // anything else.
                                    SmokeSettingCodes SmokeSetting = SmokeSettingCodes.Off;
                                    switch (((Input_Detector)TheDevice.Inputs[OutputIndex]).SmokeSenseSet.Value)
                                    {
                                        case SmokeSettings.NormalAVF:
                                            SmokeSetting = SmokeSettingCodes.High_AVF;
                                            break;
                                        case SmokeSettings.Normal:
                                        default:
                                            SmokeSetting = SmokeSettingCodes.High;
                                            break;
                                    }
                                    DownloadConfigPacket = new SetSmokeSettingPacket(DomainType, (uint)TheDevice.GetAddress(), SmokeSetting);
                                    DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                    PacketCount++;
                                    _TheComms.SendPacket(DownloadConfigPacket, true);
                                }
                                else
                                {
                                    DoNextDownloadJob();
                                }
                            }
                        }
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_HEATSETTING;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_HEATSETTING:
                        // Heat settings follow the smoke stage but pass over smoke-only detectors.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)) && (TheDevice.Inputs.Count() != 0))
                                {
                                    if (TheDevice.Inputs[InputOffset].Input_Type == Input.InputTypes.Input_Detector)
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }
                                if ((TheDevice.Inputs[InputOffset].Input_Type == Input.InputTypes.Input_Detector)
                                    && (((Input_Detector)TheDevice.Inputs[DauO]).InputDetectionType.Value != DetectionTypes.SmokeOnly))
                                {
                                    // A heat sensitivity outside A1, A2, B1 and B2 is sent as Off.
                                    HeatSettingCodes HeatSetting = HeatSettingCodes.Off;
                                    switch (((Input_Detector)TheDevice.Inputs[DauO]).HeatSensSet.Value)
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
                                    DownloadConfigPacket = new SetHeatSettingPacket(DomainType, (uint)TheDevice.GetAddress(), HeatSetting);
                                    DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                    PacketCount++;
                                    _TheComms.SendPacket(DownloadConfigPacket, true);
                                }
                                else
                                {
                                    DoNextDownloadJob();
                                }
                            }
                        }
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_ALERTTYPE;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_ALERTTYPE:
                        // Alert types are scanned over physical devices with at least one output;
                        // a packet is only built when the first output is an Output_Sounder and
                        // the device's exact runtime type is one of the three sounder-beacon
                        // classes tested below.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)) && (TheDevice.Outputs.Count() != 0))
                                {
                                    Found = true;
                                    break;
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                if ((TheDevice.Outputs[SounderIndex].GetType() == typeof(Output_Sounder))
                                    && ((TheDevice.GetType() == typeof(DualDetectorSounderBeacon))
                                        || (TheDevice.GetType() == typeof(SounderBeacon))
                                        || (TheDevice.GetType() == typeof(InfoSounderBeacon))))
                                {
                                    switch (TheDevice.FireInfoType.Value)
                                    {
                                        case FireInfoType.Fire:
                                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                            break;

                                        case FireInfoType.Info:
                                            DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                            break;
                                    }
                                    // BeaconOnly, SounderBeacon and SounderOnly map to their own
                                    // codes; any other value is sent as Sounder_Beacon.
                                    AlertTypeCodes1 AlertSetting = AlertTypeCodes1.Sounder_Beacon;
                                    switch (((Output_Sounder)TheDevice.Outputs[SounderIndex]).AudVis.Value)
                                    {
                                        case AudibleVisualType.BeaconOnly:
                                            AlertSetting = AlertTypeCodes1.Beacon_Only;
                                            break;
                                        case AudibleVisualType.SounderBeacon:
                                            AlertSetting = AlertTypeCodes1.Sounder_Beacon;
                                            break;
                                        case AudibleVisualType.SounderOnly:
                                            AlertSetting = AlertTypeCodes1.Sounder_Only;
                                            break;
                                    }

                                    // A local TheCIE from the configuration drives the firmware
                                    // test here.
                                    var TheCIE = TheConfiguration.GetCIEDevice();
                                    if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                                    {
                                        // The extended alert packet, which adds the IS3218Mode
                                        // flag, is only used with firmware 6.0 or later, a
                                        // MaxExtendedCode of at least 120 and a device whose exact
                                        // type is SounderBeacon; every other case sends the plain
                                        // alert packet.
                                        if (((int)Form1.TheForm1.MaxExtendedCode >= 120) && (TheDevice.GetType() == typeof(SounderBeacon)))
                                        {
                                            // Then we need to turn on the IS3218 mode if required....
                                            EnableDisableCodes IS3218Mode = EnableDisableCodes.Disabled;
                                            IS3218Mode = (((Output_Sounder)TheDevice.Outputs[SounderIndex]).IS3218Mode.Value == EnableDisableSettings.Enabled) ? EnableDisableCodes.Enabled : EnableDisableCodes.Disabled;


                                            DownloadConfigPacket = new SetExtendedAlertTypePacket(DomainType, (uint)TheDevice.GetAddress(), AlertSetting, IS3218Mode);
                                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                            PacketCount++;
                                            _TheComms.SendPacket(DownloadConfigPacket, true);
                                        }
                                        else
                                        {
                                            DownloadConfigPacket = new SetAlertTypePacket(DomainType, (uint)TheDevice.GetAddress(), AlertSetting);
                                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                            PacketCount++;
                                            _TheComms.SendPacket(DownloadConfigPacket, true);
                                        }
                                    }
                                    else
                                    {
                                        DownloadConfigPacket = new SetAlertTypePacket(DomainType, (uint)TheDevice.GetAddress(), AlertSetting);
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                    }
                                }
                                else
                                {
                                    // A found device without a sounder first output, or of another
                                    // type, gets no packet and DoNextDownloadJob is called.
                                    DoNextDownloadJob();
                                }
                            }
                        }
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_FIRETONEVOLUME;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_FIRETONEVOLUME:
                        // Tone volume goes to devices whose output at OutputOffset is a sounder
                        // and whose first output is not beacon-only.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)) && (TheDevice.Outputs.Count() != 0))
                                {
                                    Found = true;
                                    break;
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                if (TheDevice.Outputs[OutputOffset].Output_Type == Output.OutputType.Output_Sounder)
                                {
                                    switch (TheDevice.FireInfoType.Value)
                                    {
                                        case FireInfoType.Fire:
                                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                            break;

                                        case FireInfoType.Info:
                                            DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                            break;
                                    }
                                    if (((Output_Sounder)TheDevice.Outputs[SounderIndex]).AudVis.Value != AudibleVisualType.BeaconOnly)
                                    {
                                        // Low maps to Low_Volume; High and any other value are
                                        // sent as High_Volume.
                                        ToneVolumeCodes ToneVolSetting = ToneVolumeCodes.High_Volume;
                                        switch (((Output_Sounder)TheDevice.Outputs[OutputOffset]).Volume.Value)
                                        {
                                            case VolumeType.Low:
                                                ToneVolSetting = ToneVolumeCodes.Low_Volume;
                                                break;
                                            case VolumeType.High:
                                                ToneVolSetting = ToneVolumeCodes.High_Volume;
                                                break;
                                        }
                                        DownloadConfigPacket = new SetToneVolumePacket(DomainType, (uint)TheDevice.GetAddress(), ToneVolSetting);
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                    }
                                    else
                                    {
                                        // Beacon-only sounders have no tone volume, so no packet
                                        // is sent and DoNextDownloadJob is called.
                                        DoNextDownloadJob();
                                    }
                                }
                                else
                                {
                                    DoNextDownloadJob();
                                }
                            }
                        }
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_INDIVIDUALDELAYS;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_INDIVIDUALDELAYS:
                        // Individual delays are only sent for fire devices of two output shapes: a
                        // sounder first output, optionally followed by a beacon, or a plain output
                        // first, optionally followed by a second plain output.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)) && (TheDevice.Outputs.Count() != 0))
                                {
                                    Found = true;
                                    break;
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                if (TheDevice.Outputs[SounderIndex].Output_Type == Output.OutputType.Output_Sounder)
                                {
                                    switch (TheDevice.FireInfoType.Value)
                                    {
                                        case FireInfoType.Fire:
                                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                            break;

                                        case FireInfoType.Info:
                                            DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                            break;
                                    }
                                    // Info devices take the else branch below and get no packet.
                                    if (DomainType == DomainCodes.PHYSICAL_FIRE_DEVICE)
                                    {
                                        OutputDelayCodes Output1Setting = OutputDelayCodes.NotDelayed;
                                        OutputDelayCodes Output2Setting = OutputDelayCodes.NotDelayed;
                                        // Output1Setting follows the first output's own delay
                                        // flag; Output2Setting stays NotDelayed unless a second
                                        // output of the matching type has its delay enabled. A
                                        // fire sounder-beacon with only the sounder delay enabled
                                        // sends Delayed, NotDelayed.
                                        if (((Output_Sounder)TheDevice.Outputs[SounderIndex]).IndividualSounderDelay.Value == EnableDisableSettings.Enabled)
                                        {
                                            Output1Setting = OutputDelayCodes.Delayed;
                                        }
                                        // The as test keeps a second output of another type from
                                        // being cast, leaving Output2Setting at NotDelayed.
                                        if (TheDevice.Outputs.Count() > 1)
                                        {
                                            if ((TheDevice.Outputs[BeaconIndex] as Output_Beacon) != null)
                                            {
                                                if (((Output_Beacon)TheDevice.Outputs[BeaconIndex]).IndividualBeaconDelay.Value == EnableDisableSettings.Enabled)
                                                {
                                                    Output2Setting = OutputDelayCodes.Delayed;
                                                }
                                            }
                                        }
                                        // Unlike the other device packets, this one takes the
                                        // address before the domain.
                                        DownloadConfigPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, Output1Setting, Output2Setting);
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                    }
                                    else
                                    {
                                        DoNextDownloadJob();
                                    }
                                }
                                else if (TheDevice.Outputs[SounderIndex].Output_Type == Output.OutputType.Output_Output)
                                {
                                    switch (TheDevice.FireInfoType.Value)
                                    {
                                        case FireInfoType.Fire:
                                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                            break;

                                        case FireInfoType.Info:
                                            DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                            break;
                                    }
                                    if (DomainType == DomainCodes.PHYSICAL_FIRE_DEVICE)
                                    {
                                        OutputDelayCodes Output1Setting = OutputDelayCodes.NotDelayed;
                                        OutputDelayCodes Output2Setting = OutputDelayCodes.NotDelayed;
                                        if (((Output_Output)TheDevice.Outputs[SounderIndex]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
                                        {
                                            Output1Setting = OutputDelayCodes.Delayed;
                                        }
                                        if (TheDevice.Outputs.Count() > 1)
                                        {
                                            if ((TheDevice.Outputs[OutputIndex] as Output_Output) != null)
                                            {
                                                if (((Output_Output)TheDevice.Outputs[OutputIndex]).IndividualOutputDelay.Value == EnableDisableSettings.Enabled)
                                                {
                                                    Output2Setting = OutputDelayCodes.Delayed;
                                                }
                                            }
                                        }
                                        DownloadConfigPacket = new SetIndividualDelayPacket((uint)TheDevice.GetAddress(), DomainType, Output1Setting, Output2Setting);
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                    }
                                    else
                                    {
                                        DoNextDownloadJob();
                                    }
                                }
                                else
                                {
                                    // A first output that is neither sounder nor plain output gets
                                    // no packet.
                                    DoNextDownloadJob();
                                }
                            }
                        }
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_STANDALONEMODE;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_STANDALONEMODE:
                        // Standalone mode goes to fire devices with at least one output that are
                        // DualDetectorSounder or DualDetectorSounderBeacon; since these tests use
                        // is, subclasses of those types also match.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if ((!(TheDevice is CIE)) && (!(TheDevice is RangeExtender)) && (TheDevice.Outputs.Count() != 0) && (TheDevice.FireInfoType.Value == FireInfoType.Fire))
                                {
                                    if ((TheDevice is DualDetectorSounder) || (TheDevice is DualDetectorSounderBeacon))
                                    {
                                        Found = true;
                                        break;
                                    }
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            if (Found)
                            {
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }
                                if ((TheDevice is DualDetectorSounder) || (TheDevice is DualDetectorSounderBeacon))
                                {
                                    // With SelfSoundMode on, the first output's StandAloneTone is
                                    // sent as its numeric enum value; with it off the tone is sent
                                    // as 0.
                                    if ((bool)((Output_Sounder)TheDevice.Outputs[SounderIndex]).SelfSoundMode)
                                    {
                                        DownloadConfigPacket = new SetStandAloneModeIndividualPacket(DomainType, (uint)TheDevice.GetAddress(), (int)((Output_Sounder)TheDevice.Outputs[SounderIndex]).StandAloneTone.Value);
                                    }
                                    else
                                    {
                                        DownloadConfigPacket = new SetStandAloneModeIndividualPacket(DomainType, (uint)TheDevice.GetAddress(), 0);
                                    }
                                    DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                    PacketCount++;
                                    _TheComms.SendPacket(DownloadConfigPacket, true);
                                    // This break leaves the stage switch with the stage unchanged,
                                    // so the next reply resumes the scan from DeviceOffset.
                                    break;
                                }
                                DoNextDownloadJob();
                                break;
                            }
                        }
                        // Reached when a scan ends without a match, including the call after the
                        // last matching device was sent: DeviceOffset is reset and the
                        // silence-delay stage starts.
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_SILENCEDELAY;
                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_SILENCEDELAY:
                        // Silence delay, resound mode and call point override each read the device
                        // at DeviceOffset, 0 after the reset, and send only when it is a CIE;
                        // otherwise the method returns with nothing sent and the stage unchanged.
                        if (DeviceOffset >= DeviceList.Count)
                        {
                            return;
                        }
                        TheDevice = DeviceList[DeviceOffset];
                        var PanelCIE = TheDevice as CIE;
                        if (PanelCIE == null)
                        {
                            return;
                        }
                        // The delay is read from the CIE in the device list rather than from
                        // TheCIE.
                        DownloadConfigPacket = new SetSilenceDelayPacket(PanelCIE.AlarmToSilenceDelay);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_RESOUNDMODE;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_RESOUNDMODE:
                        if (DeviceOffset >= DeviceList.Count)
                        {
                            return;
                        }
                        TheDevice = DeviceList[DeviceOffset];
                        if (!(TheDevice is CIE))
                        {
                            return;
                        }
                        // These codes are built as 1 for enabled and 0 otherwise; the sounder
                        // duration is 1 for Continuous and 0 for any other duration.
                        ASCIIOnOffCodes ResoundSame = (ASCIIOnOffCodes)(TheCIE.ResoundInSameZone.Value == EnableDisableSettings.Enabled ? 1 : 0);
                        ASCIIOnOffCodes ResoundOther = (ASCIIOnOffCodes)(TheCIE.ResoundInOtherZone.Value == EnableDisableSettings.Enabled ? 1 : 0);
                        ASCIISounderDurationCodes ResoundSounders = (ASCIISounderDurationCodes)(TheCIE.ResoundSounderDuration.Value == SounderDurationType.Continuous ? 1 : 0);
                        // Sounder operation maps Global, TwoStage and Zonal to their codes, with
                        // GLOBAL for any other value.
                        ASCIISounderCodes SounderOperation = ASCIISounderCodes.GLOBAL;
                        switch (TheCIE.ResoundSounderOperation.Value)
                        {
                            case SounderOperationType.Global:
                                SounderOperation = ASCIISounderCodes.GLOBAL;
                                break;
                            case SounderOperationType.TwoStage:
                                SounderOperation = ASCIISounderCodes.TWOSTAGE;
                                break;
                            case SounderOperationType.Zonal:
                                SounderOperation = ASCIISounderCodes.ZONAL;
                                break;
                        }

                        DownloadConfigPacket = new SetResoundModePacket(ResoundSame, ResoundOther, ResoundSounders, SounderOperation);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_CALLPOINTOVERRIDE;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_CALLPOINTOVERRIDE:
                        if (DeviceOffset >= DeviceList.Count)
                        {
                            return;
                        }
                        TheDevice = DeviceList[DeviceOffset];
                        if (!(TheDevice is CIE))
                        {
                            return;
                        }

                        // The ManualCallpointOverride boolean is sent as 1 when true and 0 when
                        // false.
                        DownloadConfigPacket = new SetCallPointOverridePacket((ASCIIOnOffCodes)(TheCIE.ManualCallpointOverride ? 1 : 0));
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        // ZoneOffset and DeviceOffset are reset because the zone operation stage
                        // walks zones from 0.
                        ZoneOffset = 0;
                        DeviceOffset = 0;
                        DownloadStage = DownloadStages.DOWNLOAD_ZONEOPERATIONMODE;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_ZONEOPERATIONMODE:
                        // Zone operation modes walk one combined counter, ZoneOffset, over the
                        // fire zones and then the info zones, one zone per reply.
                        ZoneSounderModeCodes SounderModeSetting;
                        ZoneCoincidenceCodes CoincidenceSetting;

                        // FIRE ZONES
                        if (ZoneOffset < TheConfiguration.Zones.FireList.Count())
                        {

                            // The sounder mode and coincidence are mapped name to name from the
                            // zone's defaults, with Global and Off as the fallbacks.
                            SounderModeSetting = ZoneSounderModeCodes.Global;
                            switch (TheConfiguration.Zones.FireList[ZoneOffset].DefaultSounderMode.Value)
                            {
                                case SounderOperationType.Global:
                                    SounderModeSetting = ZoneSounderModeCodes.Global;
                                    break;
                                case SounderOperationType.TwoStage:
                                    SounderModeSetting = ZoneSounderModeCodes.TwoStage;
                                    break;
                                case SounderOperationType.Zonal:
                                    SounderModeSetting = ZoneSounderModeCodes.Zonal;
                                    break;
                            }

                            CoincidenceSetting = ZoneCoincidenceCodes.Off;
                            switch (TheConfiguration.Zones.FireList[ZoneOffset].Coincidence.Value)
                            {
                                case CoincidenceType.Off:
                                    CoincidenceSetting = ZoneCoincidenceCodes.Off;
                                    break;
                                case CoincidenceType.AnyTwoDevices:
                                    CoincidenceSetting = ZoneCoincidenceCodes.TwoDevices;
                                    break;
                                case CoincidenceType.AnyTwoInAZone:
                                    CoincidenceSetting = ZoneCoincidenceCodes.AnyTwo;
                                    break;
                            }

                            // The fire zone's list position is sent as its number, and the
                            // post-increment then advances ZoneOffset.
                            DownloadConfigPacket = new SetZoneOperationModePacket((uint)ZoneOffset++,
                                DomainCodes.FIRE_ZONE, SounderModeSetting, CoincidenceSetting);
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);

                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }

                        // INFORMATION ZONES
                        else
                        {
                            // Info zones are numbered from 0 by subtracting the fire zone count:
                            // with 3 fire zones and 2 info zones, ZoneOffset 3 and 4 send info
                            // zones 0 and 1, and ZoneOffset 5 gives 2, which ends the stage.
                            int InfoZoneNum = ZoneOffset - TheConfiguration.Zones.FireList.Count();
                            if (InfoZoneNum < TheConfiguration.Zones.InfoList.Count())
                            {
                                ZoneSounderModeCodes InfoSounderSetting = ZoneSounderModeCodes.Global;
                                switch (TheConfiguration.Zones.InfoList[InfoZoneNum].DefaultSounderMode.Value)
                                {
                                    case SounderOperationType.Global:
                                        InfoSounderSetting = ZoneSounderModeCodes.Global;
                                        break;
                                    case SounderOperationType.TwoStage:
                                        InfoSounderSetting = ZoneSounderModeCodes.TwoStage;
                                        break;
                                    case SounderOperationType.Zonal:
                                        InfoSounderSetting = ZoneSounderModeCodes.Zonal;
                                        break;
                                }

                                ZoneCoincidenceCodes InfoCoincidenceSetting = ZoneCoincidenceCodes.Off;
                                switch (TheConfiguration.Zones.InfoList[InfoZoneNum].Coincidence.Value)
                                {
                                    case CoincidenceType.Off:
                                        InfoCoincidenceSetting = ZoneCoincidenceCodes.Off;
                                        break;
                                    case CoincidenceType.AnyTwoDevices:
                                        InfoCoincidenceSetting = ZoneCoincidenceCodes.TwoDevices;
                                        break;
                                    case CoincidenceType.AnyTwoInAZone:
                                        InfoCoincidenceSetting = ZoneCoincidenceCodes.AnyTwo;
                                        break;
                                }

                                DownloadConfigPacket = new SetZoneOperationModePacket((uint)InfoZoneNum,
                                DomainCodes.INFO_ZONE, InfoSounderSetting, InfoCoincidenceSetting);

                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                ZoneOffset++;
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                            }
                            else
                            {
                                // Both counters are reset because zone allocation starts with the
                                // CIE at DeviceOffset 0 and ZoneOffset 0.
                                ZoneOffset = 0;
                                DeviceOffset = 0;
                                DownloadStage = DownloadStages.DOWNLOAD_ZONEALLOCATION;
                                DoNextDownloadJob();
                                return;
                            }
                        }
                        break;

                    case DownloadStages.DOWNLOAD_ZONEALLOCATION:

                        // The first entry of the device list must be the CIE: if it is not, the
                        // method returns without sending and the stage stays. Its two panel
                        // outputs take two replies, chosen by ZoneOffset.
                        if (DeviceOffset == 0) // Do the CIE Allocations...
                        {
                            TheDevice = DeviceList[DeviceOffset];
                            if (!(TheDevice is CIE))
                            {
                                return;
                            }
                            DomainType = DomainCodes.CIE;
                            uint ZoneID;
                            // ZoneOffset 0 allocates panel output 1 to PanelIOZone1 and moves
                            // ZoneOffset to 1; the next call allocates output 2 to PanelIOZone2,
                            // moves on to device 1 and clears ZoneOffset and InputOffset.
                            if (ZoneOffset == 0)
                            {

                                ZoneID = TheCIE.PanelIOZone1.ID;
                                DownloadConfigPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), PointSetting.Output1, DomainType, ZoneID);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                ZoneOffset++;
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                                return;
                            }
                            else
                            {
                                ZoneID = TheCIE.PanelIOZone2.ID;
                                DownloadConfigPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), PointSetting.Output2, DomainType, ZoneID);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                DeviceOffset++;
                                ZoneOffset = 0;
                                InputOffset = 0;
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                                return;
                            }
                        }  // End of CIE allocations

                        // Do Everything Else ...
                        if (DeviceOffset < DeviceList.Count) // Have we done everything?
                        {
                            // Other devices are allocated one input per reply, with InputOffset
                            // walking the device's inputs and DeviceOffset only advancing after
                            // its last input.
                            TheDevice = DeviceList[DeviceOffset];
                            // Range extenders have nothing to allocate and are passed over through
                            // DoNextDownloadJob.
                            if (TheDevice is RangeExtender)
                            {
                                DeviceOffset++;
                                DoNextDownloadJob();
                                return;
                            }
                            switch (TheDevice.FireInfoType.Value)
                            {
                                case FireInfoType.Fire:
                                    DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                    break;

                                case FireInfoType.Info:
                                    DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                    break;
                            }
                            // A device with no inputs is passed over in the else branch below.
                            if (InputOffset < TheDevice.Inputs.Count())
                            {
                                switch (TheDevice.Inputs[InputOffset].Input_Type)
                                {
                                    case Input.InputTypes.Input_Detector:
                                    case Input.InputTypes.Input_CallPoint:
                                    case Input.InputTypes.Input_Input:
                                        // Detector, call point and plain inputs at positions 0 and
                                        // 1 map to Input1 and Input2; both use the device's single
                                        // InZoneID, or 0 when it has none.
                                        switch (InputOffset)
                                        {
                                            case 0:
                                                DownloadConfigPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), PointSetting.Input1, DomainType, TheDevice.InZoneID != null ? TheDevice.InZoneID.ID : 0);
                                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                                // The offset is incremented before the test: a
                                                // device with one input moves on after Input1, while
                                                // a device with two inputs leaves InputOffset at 1
                                                // and sends Input2 on the next reply.
                                                if ((++InputOffset) >= TheDevice.Inputs.Count())
                                                {
                                                    DeviceOffset++;
                                                    InputOffset = 0;
                                                }
                                                PacketCount++;
                                                _TheComms.SendPacket(DownloadConfigPacket, true);
                                                break;
                                            case 1:
                                                DownloadConfigPacket = new SetZoneAllocationPacket(TheDevice.GetAddress(), PointSetting.Input2, DomainType, TheDevice.InZoneID != null ? TheDevice.InZoneID.ID : 0);
                                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                                if ((++InputOffset) >= TheDevice.Inputs.Count())
                                                {
                                                    DeviceOffset++;
                                                    InputOffset = 0;
                                                }
                                                PacketCount++;
                                                _TheComms.SendPacket(DownloadConfigPacket, true);
                                                break;
                                        }
                                        return;
                                    default:
                                        // Any other input type is passed over without a packet;
                                        // after the device's last input DeviceOffset advances and
                                        // InputOffset returns to 0.
                                        if (((++InputOffset) >= TheDevice.Inputs.Count()))
                                        {
                                            DeviceOffset++;
                                            InputOffset = 0;
                                        }
                                        DoNextDownloadJob();
                                        return;
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                InputOffset = 0;
                                DoNextDownloadJob();
                                return;
                            }
                        }

                        // All finished doing the allocations...
                        DeviceOffset = 0;
                        // Account data starts by looking up key 1; the stage changes here without
                        // a packet, once the device loop has passed the last device.
                        AccountSettingKey = 1;
                        DownloadStage = DownloadStages.DOWNLOAD_ACCOUNTDATA;
                        DoNextDownloadJob();
                        break;

                    case DownloadStages.DOWNLOAD_ACCOUNTDATA:
                        string TheContent = "";
                        // Account settings are sent one per reply in key order while consecutive
                        // keys exist, and each is removed from AccountSettingsDict once sent, so
                        // the dictionary is emptied by the download. For keys 1, 2 and 5 the calls
                        // send 1 and 2, find no 3, then jump to 5.
                        if ((AccountSettingsDict.Count > 0) && (AccountSettingsDict.TryGetValue(AccountSettingKey, out TheContent)))
                        {
                            DownloadConfigPacket = new SetAccountSettingPacket((AccountItemNumber)AccountSettingKey, TheContent);
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            AccountSettingsDict.Remove(AccountSettingKey);
                            AccountSettingKey++;
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        } // Still data to sent
                        else
                        {
                            if (AccountSettingsDict.Count > 0)
                            {
                                // After a gap the next key is the first one the dictionary
                                // enumerates, and counting resumes from that key plus 1.
                                AccountSettingKey = AccountSettingsDict.Keys.First();
                                if (!AccountSettingsDict.TryGetValue(AccountSettingKey, out TheContent))
                                {
                                    return;
                                }
                                DownloadConfigPacket = new SetAccountSettingPacket((AccountItemNumber)AccountSettingKey, TheContent);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                AccountSettingsDict.Remove(AccountSettingKey);
                                AccountSettingKey++;
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                            } // No more account data left....
                            else
                            {
                                // With no account data left, firmware 6.0 or later goes to a RIM
                                // trigger stage when BuildRIMTriggersAddress or
                                // BuildRIMTriggersZone returns a positive value, else to smart
                                // doors; older firmware goes to user details starting at
                                // StageUserLevel.
                                var TheCIE = TheConfiguration.GetCIEDevice();
                                if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                                {
                                    if (BuildRIMTriggersAddress() > 0)
                                    {
                                        DownloadStage = DownloadStages.DOWNLOAD_RIMTRIGGERSADDR;
                                    }
                                    else if (BuildRIMTriggersZone() > 0)
                                    {
                                        DownloadStage = DownloadStages.DOWNLOAD_RIMTRIGGERSZONE;
                                    }
                                    else
                                    {
                                        DeviceOffset = 0;
                                        DownloadStage = DownloadStages.DOWNLOAD_SMARTDOOR;
                                    }
                                    DoNextDownloadJob();
                                    return;
                                }
                                else
                                {
                                    DownloadStage = DownloadStages.DOWNLOAD_USERDETAILS;
                                    UserIndex = 0;
                                    UserStage = Stages.StageUserLevel;
                                    DoNextDownloadJob();
                                    break;
                                }
                            }
                        }
                        break;

                    case DownloadStages.DOWNLOAD_RIMTRIGGERSADDR:
                        // RIM triggers are taken from the front of RIMDevList, one per reply; each
                        // trigger's RimAddr must hold at least four entries.
                        if (RIMDevList.Any())
                        {
                            RIMTriggersDetails TheTrigger = RIMDevList[0];
                            RIMDevList.Remove(TheTrigger);

                            DownloadConfigPacket = new SetRIMTriggerListPacket(TheTrigger.DomainCode, TheTrigger.DeviceAddress, TheTrigger.RimAddr[0], TheTrigger.RimAddr[1], TheTrigger.RimAddr[2], TheTrigger.RimAddr[3]);
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        else
                        {
                            // When the address list is empty, zone triggers are built and sent the
                            // same way, or the stage moves on to smart doors with DeviceOffset
                            // reset.
                            if (BuildRIMTriggersZone() > 0)
                            {
                                DownloadStage = DownloadStages.DOWNLOAD_RIMTRIGGERSZONE;
                                DoNextDownloadJob();
                                return;
                            }
                            else
                            {
                                DeviceOffset = 0;
                                DownloadStage = DownloadStages.DOWNLOAD_SMARTDOOR;
                                DoNextDownloadJob();
                                return;
                            }
                        }
                        break;

                    case DownloadStages.DOWNLOAD_RIMTRIGGERSZONE:
                        // Zone-based triggers follow the same pattern from RIMZonList; when it is
                        // empty the stage moves to smart doors.
                        if (RIMZonList.Any())
                        {
                            RIMTriggersDetails TheTrigger = RIMZonList[0];
                            RIMZonList.Remove(TheTrigger);

                            DownloadConfigPacket = new SetRIMTriggerListPacket(TheTrigger.DomainCode, TheTrigger.DeviceAddress, TheTrigger.RimAddr[0], TheTrigger.RimAddr[1], TheTrigger.RimAddr[2], TheTrigger.RimAddr[3]);
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        else
                        {
                            DeviceOffset = 0;
                            DownloadStage = DownloadStages.DOWNLOAD_SMARTDOOR;
                            DoNextDownloadJob();
                            return;
                        }
                        break;


                    case DownloadStages.DOWNLOAD_SMARTDOOR:
                        // Smart door modes go to each SmartDoor in the device list, one per reply,
                        // with other devices passed over during the scan.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            do
                            {
                                TheDevice = DeviceList[DeviceOffset++];
                                if (TheDevice is SmartDoor)
                                {
                                    Found = true;
                                    break;
                                }
                            } while (DeviceOffset < (DeviceList.Count));
                            SmartDoor TheSmartDoor = null;
                            if (Found)
                            {
                                TheSmartDoor = TheDevice as SmartDoor;
                            }
                            if (TheSmartDoor != null)
                            {
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }
                                // The mode word combines one daily-release flag and one
                                // release-monitor flag ORed onto DailyTimedReleaseOff, and is sent
                                // as a ushort.
                                SmartDoorModes SDMode = SmartDoorModes.DailyTimedReleaseOff;
                                SDMode |= (TheSmartDoor.IndividualDailyTimedRelease.Value == EnableDisableSettings.Enabled ? SmartDoorModes.DailyTimedReleaseOn : SmartDoorModes.DailyTimedReleaseOff);
                                SDMode |= (TheSmartDoor.PlungerReleaseMonitor.Value == EnableDisableSettings.Enabled ? SmartDoorModes.PlungerReleaseMonitor : SmartDoorModes.DisableReleaseMonitor);
                                DownloadConfigPacket = new SetSmartDoorModesPacket(DomainType, (uint)TheDevice.GetAddress(), (ushort)SDMode);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                            }
                            else
                            {
                                DoNextDownloadJob();
                            }
                        }
                        if (DeviceOffset < DeviceList.Count)
                        {
                            return;
                        }
                        DownloadStage = DownloadStages.DOWNLOAD_TIMERSETTINGS;

                        DoNextDownloadJob();
                        return;

                    case DownloadStages.DOWNLOAD_TIMERSETTINGS:
                        // The timer takes the hour and minute of the CIE's ReleaseTime, so a
                        // release time of 18:30 sends 18 and 30.
                        int Hours = TheCIE.ReleaseTime.Hour;
                        int Minutes = TheCIE.ReleaseTime.Minute;
                        // RelOptions holds two bits: 2 when all smart doors are released and 1
                        // when a release time is required, so both enabled gives 3.
                        int RelOptions = 0;

                        if (TheCIE.SmartDoorAllReleased.Value == EnableDisableSettings.Enabled)
                        {
                            RelOptions |= 2;
                        }
                        if (TheCIE.SmartDoorReleaseTimeRequired.Value == EnableDisableSettings.Enabled)
                        {
                            RelOptions |= 1;
                        }

                        // Timer 0 is written with the CIE's smart door days of week; DeviceOffset
                        // is reset for the SKU stage that follows.
                        DownloadConfigPacket = new SetTimerControlPacket(0, TheCIE.SmartDoorDaysOfWeek, Hours, Minutes, RelOptions);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_SKUSETTINGS;
                        DeviceOffset = 0;
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_SKUSETTINGS:
                        // SKU numbers go to every device in the list, including the CIE and range
                        // extenders, one per reply; the call after the last one moves to PIN code
                        // mode.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset++];
                            if (TheDevice is CIE)
                            {
                                DomainType = DomainCodes.CIE;
                            }
                            else if (TheDevice is RangeExtender)
                            {
                                DomainType = DomainCodes.RANGE_EXTENDER;
                            }
                            else
                            {
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }
                            }
                            // The third argument is 0 for every device.
                            DownloadConfigPacket = new SetDeviceSKUPacket(DomainType, TheDevice.GetAddress(), 0, TheDevice.SKU_Number);
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        else
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_PINCODEMODE;
                            UserIndex = 0;
                            DoNextDownloadJob();
                        }
                        break;

                    case DownloadStages.DOWNLOAD_PINCODEMODE:
                        PINEntryModes PinMode;
                        // Basic and any unlisted mode send the single basic-user PIN mode;
                        // Advanced sends the multiple-user mode.
                        switch (TheCIE.PinMode.Value)
                        {
                            case PinModeType.Basic:
                                PinMode = PINEntryModes.Only_one_basic_mode_user_pin_required;
                                break;
                            case PinModeType.Advanced:
                                PinMode = PINEntryModes.Multiple_user_pin_codes_required;
                                break;
                            default:
                                PinMode = PINEntryModes.Only_one_basic_mode_user_pin_required;
                                break;

                        }

                        DownloadConfigPacket = new SetPinEntryModes(PinMode);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        // Firmware 6.0 or later continues with the comms module settings, starting
                        // on the internal channel; older firmware goes to user details, starting
                        // with the user count.
                        if (TheConfiguration.GetCIEDevice().FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_COMMSSETTINGS;
                            Channel = CommsChannel.Internal;
                        }
                        else
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_USERDETAILS;
                            UserIndex = 0;
                            UserStage = Stages.StageUserCount;
                        }
                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_COMMSSETTINGS:
                        // DND and DDT are sent as true on both channels; the other five flags
                        // start false and are set per channel.
                        bool Service = false, ARC = false, RCS = false, RRS = false, DND = true, DDT = true, DSD = false;
                        switch (Channel)
                        {
                            case CommsChannel.Internal:
                                // For each channel, Service is set when any of the four settings
                                // routes to it, and RCS, DSD, RRS and ARC follow Services,
                                // Statistics, RemoteConfig and ARCConnection. With Services on
                                // Internal and ARCConnection on ExternalSerial, the internal
                                // packet sets Service and RCS and the external one sets Service
                                // and ARC.
                                if ((TheCIE.CommsSettings.Services.Value == CommsSettings.Internal)
                                   || (TheCIE.CommsSettings.Statistics.Value == CommsSettings.Internal)
                                   || (TheCIE.CommsSettings.RemoteConfig.Value == CommsSettings.Internal)
                                   || (TheCIE.CommsSettings.ARCConnection.Value == CommsSettings.Internal))
                                {
                                    Service = true;
                                }
                                if (TheCIE.CommsSettings.Services.Value == CommsSettings.Internal)
                                {
                                    RCS = true;
                                }
                                if (TheCIE.CommsSettings.Statistics.Value == CommsSettings.Internal)
                                {
                                    DSD = true;
                                }
                                if (TheCIE.CommsSettings.RemoteConfig.Value == CommsSettings.Internal)
                                {
                                    RRS = true;
                                }
                                if (TheCIE.CommsSettings.ARCConnection.Value == CommsSettings.Internal)
                                {
                                    ARC = true;
                                }
                                DownloadConfigPacket = new SetCommsModuleSettingsPacket(Channel, Service, ARC, RCS, RRS, DND, DDT, DSD);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                // The stage stays on comms settings after the internal packet;
                                // switching Channel to External makes the next reply send the
                                // external one.
                                Channel = CommsChannel.External;
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                                break;

                            case CommsChannel.External:
                                if ((TheCIE.CommsSettings.Services.Value == CommsSettings.ExternalSerial)
                                   || (TheCIE.CommsSettings.Statistics.Value == CommsSettings.ExternalSerial)
                                   || (TheCIE.CommsSettings.RemoteConfig.Value == CommsSettings.ExternalSerial)
                                   || (TheCIE.CommsSettings.ARCConnection.Value == CommsSettings.ExternalSerial))
                                {
                                    Service = true;
                                }
                                if (TheCIE.CommsSettings.Services.Value == CommsSettings.ExternalSerial)
                                {
                                    RCS = true;
                                }
                                if (TheCIE.CommsSettings.Statistics.Value == CommsSettings.ExternalSerial)
                                {
                                    DSD = true;
                                }
                                if (TheCIE.CommsSettings.RemoteConfig.Value == CommsSettings.ExternalSerial)
                                {
                                    RRS = true;
                                }
                                if (TheCIE.CommsSettings.ARCConnection.Value == CommsSettings.ExternalSerial)
                                {
                                    ARC = true;
                                }
                                DownloadConfigPacket = new SetCommsModuleSettingsPacket(Channel, Service, ARC, RCS, RRS, DND, DDT, DSD);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                // Only after the external packet does the stage move on.
                                DownloadStage = DownloadStages.DOWNLOAD_HWCOMMSSETTINGS;
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, true);
                                break;
                        }
                        break;

                    case DownloadStages.DOWNLOAD_HWCOMMSSETTINGS:
                        // The hardware comms settings are passed on as the CIE holds them.
                        DownloadConfigPacket = new SetHwCommsModuleSettingsPacket(TheCIE.CommsSettings.HwCommsSettings.Settings);
                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                        
                        // Branch out if 6.1 or later
                        if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6,1,0, PanelTypeSettings.SmartCellCIE))
                        {
                            // Firmware 6.1 or later goes on to ARC options and input latching;
                            // earlier firmware goes to user details.
                            DeviceOffset = 0;
                            DownloadStage = DownloadStages.DOWNLOAD_ARCOPTIONS;
                        }
                        // Skip to just before USERS if previous to 6.1
                        else
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_USERDETAILS;
                            UserIndex = 0;
                            UserStage = Stages.StageUserCount;
                        }

                        PacketCount++;
                        _TheComms.SendPacket(DownloadConfigPacket, true);
                        break;

                    case DownloadStages.DOWNLOAD_ARCOPTIONS:
                        // Event reporting is true only for extended reporting, and only when
                        // ARCSelection.Number is from 2 to 999; any other number sends false. Both
                        // ranges build the same packet.
                        if ((TheCIE.CommsSettings.ARCSelection.Number >= 2) && (TheCIE.CommsSettings.ARCSelection.Number < 999))
                        {
                            DownloadConfigPacket = new SetARCOptionalSettings(new GetARCOptionalSettings.ARCOptionalValues
                            {
                                EventReporting = TheCIE.CommsSettings.ReportingType.Value == ARCSettings.ExtendedReporting
                            });
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            DownloadStage = DownloadStages.DOWNLOAD_INPUTLATCHING;
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        else if (TheCIE.CommsSettings.ARCSelection.Number == 999)
                        {
                            DownloadConfigPacket = new SetARCOptionalSettings(new GetARCOptionalSettings.ARCOptionalValues
                            {
                                EventReporting = TheCIE.CommsSettings.ReportingType.Value == ARCSettings.ExtendedReporting
                            });
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            DownloadStage = DownloadStages.DOWNLOAD_INPUTLATCHING;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                            PacketCount++;
                        }
                        // Just in case
                        else
                        {
                            DownloadConfigPacket = new SetARCOptionalSettings(new GetARCOptionalSettings.ARCOptionalValues
                            {
                                EventReporting = false
                            });
                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                            DownloadStage = DownloadStages.DOWNLOAD_INPUTLATCHING;
                            PacketCount++;
                            _TheComms.SendPacket(DownloadConfigPacket, true);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_INPUTLATCHING:
                        // Input latching is sent to the CIE and to each fire DualIOUnit, one
                        // device per reply; other devices are passed over during the scan.
                        if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 1, 0, PanelTypeSettings.SmartCellCIE))
                        {
                            // 6.1 and later gets a new packet telling it which type of "touch" makes it to go active, exclusive of the other listening modes otherwise.....
                            if (DeviceOffset < DeviceList.Count)
                            {
                                // The scan stops on the first match or at the end of the list,
                                // with DeviceOffset already past the matched device.
                                do
                                {
                                    // Do up until we get into something that has inputs to allocate
                                    TheDevice = DeviceList[DeviceOffset++];
                                    if (TheDevice is CIE)
                                    {
                                        Found = true;
                                    }
                                    else if (TheDevice is DualIOUnit)
                                    {
                                        if (((DualIOUnit)TheDevice).FireInfoType.Value == FireInfoType.Fire)
                                        {
                                            Found = true;
                                        }
                                    }
                                } while ((DeviceOffset < DeviceList.Count) && (!Found));

                                if (Found)
                                {
                                    DownloadConfigPacket = null;

                                    if (TheDevice is CIE)
                                    {
                                        CIE TheCIE = TheDevice as CIE;
                                        // Each input's latching value is cast straight into
                                        // InputBehaviour, and an input whose type is SoundersOnly
                                        // also gets LatchingSounders. The CIE's values come from
                                        // its panel IO settings; a DualIOUnit's come from its
                                        // first two inputs, which must both be Input_Input.
                                        InputBehaviour Input1 = (InputBehaviour)TheCIE.PanelIOLatching1.Value;
                                        if (TheCIE.PanelIOType1.Value == InputFireInfoType.SoundersOnly)
                                        {
                                            Input1 |= InputBehaviour.LatchingSounders;
                                        }
                                        InputBehaviour Input2 = (InputBehaviour)TheCIE.PanelIOLatching2.Value;
                                        if (TheCIE.PanelIOType2.Value == InputFireInfoType.SoundersOnly)
                                        {
                                            Input2 |= InputBehaviour.LatchingSounders;
                                        }
                                        DownloadConfigPacket = new SetInputBehaviourSettingsIndividualPacket(DomainCodes.CIE, TheCIE.Address, Input1, Input2);
                                    }
                                    else if (TheDevice is DualIOUnit)
                                    {
                                        DualIOUnit TheDual = TheDevice as DualIOUnit;
                                        if (TheDual.FireInfoType.Value == FireInfoType.Fire)
                                        {
                                            InputBehaviour Input1 = (InputBehaviour)((Input_Input)TheDual.Inputs[0]).InputLatching.Value;
                                            if (((Input_Input)TheDual.Inputs[0]).InputActivationType.Value == InputFireInfoType.SoundersOnly)
                                            {
                                                Input1 |= InputBehaviour.LatchingSounders;
                                            }
                                            InputBehaviour Input2 = (InputBehaviour)((Input_Input)TheDual.Inputs[1]).InputLatching.Value;
                                            if (((Input_Input)TheDual.Inputs[1]).InputActivationType.Value == InputFireInfoType.SoundersOnly)
                                            {
                                                Input2 |= InputBehaviour.LatchingSounders;
                                            }
                                            DownloadConfigPacket = new SetInputBehaviourSettingsIndividualPacket(DomainCodes.PHYSICAL_FIRE_DEVICE, TheDual.Address, Input1, Input2);
                                        }
                                    }
                                    // If the matched device produced no packet, DoNextDownloadJob
                                    // is called instead of sending.
                                    if (DownloadConfigPacket != null)
                                    {
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                    }
                                    else
                                    {
                                        // seriously - this should never happen, but just in case...
                                        DoNextDownloadJob();
                                    }
                                }
                            }
                            // While devices remain the method waits for the reply; after the end
                            // it moves to user details, starting with the user count.
                            if (DeviceOffset < DeviceList.Count) // Have we done everything?
                            {
                                return;
                            }
                            DownloadStage = DownloadStages.DOWNLOAD_USERDETAILS;
                            UserIndex = 0;
                            UserStage = Stages.StageUserCount;
                            DoNextDownloadJob();
                        }
                        else
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_USERDETAILS;
                            UserIndex = 0;
                            DoNextDownloadJob();
                        }

                        break;

                    case DownloadStages.DOWNLOAD_USERDETAILS:

                        // AddUser is cleared at the start of every user-details call, after the
                        // ACK handling at the top of the method has already used it.
                        AddUser = null;
                        switch (UserStage)
                        {
                            // An unknown UserStage sends nothing and stops here.
                            default:
                                return;

                            // User details run through sub-stages held in UserStage: user count,
                            // maximum users, access levels, names, PINs and functionality, then
                            // the end-of-data step.
                            case Stages.StageUserCount:
                                UserStage = Stages.StageUserMax;
                                DownloadConfigPacket = new SetUserCountPacket(TheCIE.UserCount);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, false);
                                break;

                            // UserIndex and UserIndex2 are reset here so the level stage walks
                            // TheUserList and TheUnusedUserList from the start.
                            case Stages.StageUserMax:
                                UserStage = Stages.StageUserLevel;
                                UserIndex = 0;
                                UserIndex2 = 0;
                                DownloadConfigPacket = new SetUserMaxPacket(TheCIE.MaxUsers);
                                DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                PacketCount++;
                                _TheComms.SendPacket(DownloadConfigPacket, false);
                                break;

                            case Stages.StageUserLevel:
                                // Access levels are sent one user per reply for entries of
                                // TheUserList with a UserIndex above 4 and a level of AccessLevel2
                                // or higher; other entries are passed over within the same call.
                                if (UserIndex < NumberOfUsers)
                                {
                                    do
                                    {
                                        AddUser = TheUserList[UserIndex++];
                                        if ((AddUser.UserIndex > 4) && (AddUser.CodeFeature.Value >= AccessLevels.AccessLevel2))
                                        {
                                            Found = true;

                                        }
                                    } while ((UserIndex < NumberOfUsers) && (Found == false));
                                    if (Found)
                                    {
                                        // Both firmware branches build the same packet; only the
                                        // authorising PIN differs, by port type.
                                        if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                                        {
                                            if (_TheComms.GetType() == typeof(StoredCommsPort))
                                            {
                                                // A StoredCommsPort is given the fixed eight-zero
                                                // PIN, while a live connection sends its PinCode
                                                // padded on the left with zeros to eight characters,
                                                // so 1234 becomes 00001234.
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, "00000000");
                                            }
                                            else
                                            {
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, _TheComms.PinCode.PadLeft(8, '0'));
                                            }
                                        }
                                        else
                                        {
                                            if (_TheComms.GetType() == typeof(StoredCommsPort))
                                            {
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, "00000000");
                                            }
                                            else
                                            {
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, _TheComms.PinCode.PadLeft(8, '0'));
                                            }
                                        }
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                        break;
                                    }
                                    // If the scan reaches the end without a match, nothing is sent
                                    // and DoNextDownloadJob is called; on the next pass UserIndex
                                    // is no longer below NumberOfUsers, so the unused list is
                                    // taken.
                                    DoNextDownloadJob();
                                    break;
                                }
                                // TheUnusedUserList is then walked with its own index, UserIndex2,
                                // sending only entries at AccessLevel0.
                                if (UserIndex2 < TheUnusedUserList.Count)
                                {
                                    do
                                    {
                                        AddUser = TheUnusedUserList[UserIndex2++];
                                        if (AddUser.CodeFeature.Value == AccessLevels.AccessLevel0)
                                        {
                                            Found = true;
                                        }
                                    } while ((UserIndex2 < TheUnusedUserList.Count) && (Found == false));
                                    if (Found)
                                    {
                                        if (TheCIE.FirmwareLevel >= new FirmwareLevelType(6, 0, 0, PanelTypeSettings.SmartCellCIE))
                                        {
                                            if (_TheComms.GetType() == typeof(StoredCommsPort))
                                            {
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, "00000000");
                                            }
                                            else
                                            {
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, _TheComms.PinCode.PadLeft(8, '0'));
                                            }
                                        }
                                        else
                                        {
                                            if (_TheComms.GetType() == typeof(StoredCommsPort))
                                            {
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, "00000000");
                                            }
                                            else
                                            {
                                                DownloadConfigPacket = new SetUserLevelPacket(AddUser.UserIndex, (int)AddUser.CodeFeature.Value, _TheComms.PinCode.PadLeft(8, '0'));
                                            }
                                        }
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                        break;
                                    }
                                    DoNextDownloadJob();
                                    break;
                                }
                                if (UserIndex2 < TheUnusedUserList.Count)
                                {
                                    return;
                                }
                                UserIndex = 0;
                                AddUser = null;
                                UserStage = Stages.StageUserName;
                                // NumberOfUsers is set from the CIE's UserCount before the name,
                                // PIN and functionality stages, which all stop at it.
                                NumberOfUsers = TheCIE.UserCount;
                                DoNextDownloadJob();
                                break;

                            case Stages.StageUserName:
                                // The loop sends at most one name per call: the first index below
                                // NumberOfUsers is sent and the loop breaks.
                                do
                                {
                                    if (UserIndex < NumberOfUsers)
                                    {
                                        AddUser = TheUserList[UserIndex++];
                                        DownloadConfigPacket = new SetUsernamePacket(AddUser.UserIndex, AddUser.UserName.ToString());
                                        DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                        PacketCount++;
                                        _TheComms.SendPacket(DownloadConfigPacket, true);
                                        break;
                                    }
                                } while (UserIndex < NumberOfUsers);
                                if (UserIndex < NumberOfUsers)
                                {
                                    return;
                                }
                                UserIndex = 0;
                                AddUser = null;
                                UserStage = Stages.StageUserPin;
                                DoNextDownloadJob();
                                break;

                            case Stages.StageUserPin:
                                // PINs are sent only for users with a UserIndex above 4, SetPIN
                                // true, and an access level not above the current operator's,
                                // compared by enum value; other users are passed over in the same
                                // call.
                                do
                                {
                                    if (UserIndex < NumberOfUsers)
                                    {
                                        AddUser = TheUserList[UserIndex++];
                                        if ((AddUser.UserIndex > 4) && (AddUser.SetPIN) && !(QuadeTo.Form1.CurrentUser.CodeFeature.Value < AddUser.CodeFeature.Value))
                                        {
                                            if (_TheComms.GetType() == typeof(StoredCommsPort))
                                            {
                                                // The user's NewPIN is padded to eight characters in
                                                // the same way as the authorising PIN.
                                                DownloadConfigPacket = new SetPinCodeUserPacket(AddUser.UserIndex, AddUser.NewPIN.PadLeft(8, '0'), "00000000");
                                            }
                                            else
                                            {
                                                DownloadConfigPacket = new SetPinCodeUserPacket(AddUser.UserIndex, AddUser.NewPIN.PadLeft(8, '0'), _TheComms.PinCode.PadLeft(8, '0'));
                                            }
                                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                            PacketCount++;
                                            _TheComms.SendPacket(DownloadConfigPacket, true);
                                            break;
                                        }
                                    }
                                } while (UserIndex < NumberOfUsers);
                                if (UserIndex < NumberOfUsers)
                                {
                                    return;
                                }
                                // UserIndex starts at 4, so the functionality stage begins at the
                                // fifth entry of TheUserList and the first four entries are not
                                // sent.
                                UserIndex = 4;
                                AddUser = null;
                                UserStage = Stages.StageUserFunc;
                                DoNextDownloadJob();
                                break;

                            case Stages.StageUserFunc:

                                // One AllowedFunctionStruct is refilled for each user from that
                                // user's button and permission flags.
                                GetUserFunctionalityPacket.AllowedFunctionStruct Function = new GetUserFunctionalityPacket.AllowedFunctionStruct();
                                do
                                {
                                    if (UserIndex < NumberOfUsers)
                                    {
                                        AddUser = TheUserList[UserIndex++];
                                        Function.UserNumber = AddUser.UserIndex;
                                        Function.SoundAlarmsButton = AddUser.SoundAlarmsButton;
                                        Function.SilenceAlarmsButton = AddUser.SilenceAlarmsButton;
                                        Function.ResetButton = AddUser.ResetButton;
                                        Function.Function1Button = AddUser.Function1Button;
                                        Function.Function2Button = AddUser.Function2Button;
                                        Function.ConfigureDisablements = AddUser.ConfigureDisablements;
                                        Function.SetTimeDate = AddUser.SetTimeDate;
                                        Function.ViewEventLogs = AddUser.ViewEventLogs;
                                        Function.KeyUser = AddUser.KeyUser;
                                        Function.MasterUser = AddUser.MasterUser;
                                        // Because UserIndex starts at 4 and is incremented before
                                        // this test, the UserIndex > 4 part holds for every user
                                        // reached here; the access-level comparison with the
                                        // current operator decides.
                                        if (!(QuadeTo.Form1.CurrentUser.CodeFeature.Value < AddUser.CodeFeature.Value) && (UserIndex > 4))
                                        {
                                            if (_TheComms.GetType() == typeof(StoredCommsPort))
                                            {
                                                DownloadConfigPacket = new SetUserFunctionalityPacket(Function, "00000000");
                                            }
                                            else
                                            {
                                                DownloadConfigPacket = new SetUserFunctionalityPacket(Function, _TheComms.PinCode.PadLeft(8, '0'));
                                            }
                                            DownloadConfigPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                            PacketCount++;
                                            _TheComms.SendPacket(DownloadConfigPacket, true);
                                            break;
                                        }
                                    }
                                } while (UserIndex < NumberOfUsers);
                                if (UserIndex < NumberOfUsers)
                                {
                                    return;
                                }
                                // The end step is chosen from the full runtime type name of
                                // _TheComms: Serial and WebWayOneCommsPort go to END1,
                                // StoredCommsPort to END2. Any other type leaves the stage
                                // unchanged before DoNextDownloadJob.
                                switch (_TheComms.GetType().ToString())
                                {
                                    // Need to close comms and open new connection for serial...
                                    case "TalvoMex.Serial":
                                        if ((DownloadStage != DownloadStages.DOWNLOAD_END1) && (DownloadStage != DownloadStages.DOWNLOAD_COMPLETE))
                                            DownloadStage = DownloadStages.DOWNLOAD_END1;
                                        else
                                            return;
                                        break;

                                    // Don't need to close comms and open new connection for webway...
                                    case "TalvoMex.WebWayOneCommsPort":
                                        if ((DownloadStage == DownloadStages.DOWNLOAD_END1) || (DownloadStage == DownloadStages.DOWNLOAD_COMPLETE))
                                            return;
                                        DownloadStage = DownloadStages.DOWNLOAD_END1;
                                        break;

                                    // stored commport if no device connected/selected
                                    case "TalvoMex.StoredCommsPort":
                                        if (DownloadStage == DownloadStages.DOWNLOAD_END2)
                                            return;
                                        DownloadStage = DownloadStages.DOWNLOAD_END2;
                                        break;
                                }

                                DoNextDownloadJob();
                                break;
                        }
                        break;

                    case DownloadStages.DOWNLOAD_END1:
                        // The end-of-data packet registers EndOfData_OnEvent rather than this
                        // method, so its reply is handled there; DOWNLOAD_COMPLETE matches no case
                        // in this switch, so a later call here sends nothing.
                        Packet EODP = new SetEndOfDataPacket();
                        DownloadStage = DownloadStages.DOWNLOAD_COMPLETE;
                        EODP.SetEvent(EndOfData_OnEvent);
                        _TheComms.SendPacket(EODP, false);
                        break;

                    case DownloadStages.DOWNLOAD_END2:
                        // END2 sends the same end-of-data packet, but its reply goes to
                        // EndOfData2_OnEvent.
                        Packet EODP2 = new SetEndOfDataPacket();
                        DownloadStage = DownloadStages.DOWNLOAD_COMPLETE;       // Last step....
                        EODP2.SetEvent(EndOfData2_OnEvent);
                        _TheComms.SendPacket(EODP2, false);
                        break;
                }
            }
        }
    }
}
