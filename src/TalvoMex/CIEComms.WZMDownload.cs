/*
 * Drives the download of a panel configuration to a CIE as a stage machine that sends one packet
 * per step. Most packets it sends register this same handler, so their reply, a Packet or a bool,
 * comes back into it. The reply and the Progress flags are checked first, and then DownloadStage
 * picks the next packet. The fields DownloadStage, DeviceOffset, PointOffset, InputOffset,
 * TheDevice, DomainType, UserIndex and UserStage carry the cursor from one call to the next, and
 * each stage updates them before sending. When a stage has nothing to send for the current item,
 * it moves the cursor and calls itself with null rather than waiting for a reply.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using QuadeTo;
using TalvoMex.Commands;

namespace TalvoMex
{
  public partial class CIEComms
  {

        public partial class DownloadAllDevicesToCIE : CIEComms
        {
            /// <summary>
            /// Handles one step of the download. Stages run in this order: radio ident, radio
            /// channels, adding devices, device disablements, location text and IO behaviour. Then
            /// come the single-packet CIE settings from energy saving through time and date, and
            /// the per-device sensor, smoke, heat, alert, volume, delay and standalone stages.
            /// After those come resound mode, the zone monitor settings, the two user passes and
            /// end of data. A null argument means a self-call for a skipped item, and it bypasses
            /// the reply checks below.
            /// </summary>
            void WZMDownloadConfigPacket_OnEvent(object ReturnedData)
            {
                Packet newPacket;
                uint locationZone = 0;
                // Apart from deviceOffset, which the add-devices stage recomputes, these locals
                // keep their starting values for the whole call and act as fixed list indices.
                // outputOffset and outOffset select the first output, and outBeaconOutputOffset
                // and outBeaconSounderOffset select the second.
                int deviceOffset = 0, inputOffset = 1, outputOffset = 0, outBeaconSounderOffset = 1;
                int inOutOffset = 0, outOffset = 0, outBeaconOutputOffset = 1;
                bool javaResult;
                Packet returningData;

                // Check if the download is aborting
                if (ReturnedData != null)
                {
                    if (ReturnedData is Packet)
                    {
                        returningData = ReturnedData as Packet;

                        if (returningData != null)
                        {
                            // A Packet reply is judged by its payload type. Ack, and any type not
                            // listed here, falls through to building the next packet.
                            switch (returningData.Payload.PayloadType)
                            {
                                case Payload.PayloadTypes.Ack:
                                    // Do nothing 
                                    break;

                                // Any of these replies ends the download as aborted: the form is
                                // told, the port is closed and IsAborted is set. Any later entry
                                // then also stops at the IsAborted check below, without sending.
                                case Payload.PayloadTypes.Nak:
                                case Payload.PayloadTypes.Enq:
                                case Payload.PayloadTypes.EnqAck:
                                case Payload.PayloadTypes.NakBusy:
                                case Payload.PayloadTypes.Abort:
                                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadAborted, "");
                                    _TheComms.CloseCommsPort();
                                    Progress.IsAborted = true;
                                    return;

                                // A fire acknowledgement ends the download with the fire-condition
                                // result rather than the aborted one. IsAborted is still set so
                                // that a later entry stops at the flag checks.
                                case Payload.PayloadTypes.AckFire:
                                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.FireCondition, "");
                                    _TheComms.CloseCommsPort();
                                    Progress.IsAborted = true;
                                    return;
                            }
                        }
                    }
                    else if (ReturnedData is bool)
                    {
                        // A bool reply of false means the CIE rejected the download, and it is
                        // reported with the rejected-download resource text. True carries on to
                        // the next packet, the same as an Ack.
                        javaResult = (bool)ReturnedData;

                        if (javaResult == false)
                        {
                            Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadAborted, QuadeTo.Properties.Resources.Download_AbortedRejected);
                            _TheComms.CloseCommsPort();
                            Progress.IsAborted = true;
                            return;
                        }
                    }
                }

                // The Progress flags are tested in this order, so when more than one is set the
                // first wins: aborted over stopped, stopped over completed, completed over
                // timeout. Each flag reports its own completion type, closes the port and returns
                // without building a packet.
                if ((Progress.IsAborted == true))
                {
                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadAborted, "");
                    _TheComms.CloseCommsPort();
                    return;
                }

                if ((Progress.IsStopped == true))
                {
                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadStopped, "");
                    _TheComms.CloseCommsPort();
                    return;
                }

                if ((Progress.IsCompleted == true))
                {
                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.DownloadSuccess, "");
                    _TheComms.CloseCommsPort();
                    return;
                }

                if ((Progress.IsTimeout == true))
                {
                    Form1.TheForm1.DownloadEnded(Form1.CompletionType.Timeout, "");
                    _TheComms.CloseCommsPort();
                    return;
                }

                // Update progress indication
                EventCount = ++Progress.PacketCountSoFar;

                // The progress counter above grows on every entry, including the null self-calls
                // for skipped items, so it counts handler passes rather than packets. PacketCount
                // is the one bumped per send. A lost connection only queues a form refresh on the
                // UI dispatcher through BeginInvoke, and this pass still goes on to build and send
                // the next packet.
                if (!Form1.TheForm1.ConnectionController.ChannelIsConnected)
                {
                    // We've been disconnected, update form accordingly
                    Form1.TheForm1.Dispatcher.BeginInvoke((Action)(() =>
                    {
                        Form1.TheForm1.UpdateConnection();
                    }));
                }

                // According to the download stage, generate a packet to be sent to the CIE
                switch (DownloadStage)
                {
                    case DownloadStages.DOWNLOAD_RADIOIDENT:
                        // The CIE ident's text is parsed as hexadecimal with the invariant
                        // culture, so an ident printed as 1A2B becomes 0x1A2B, that is 6699. Text
                        // that is not valid hex makes UInt32.Parse throw a FormatException.
                        newPacket = new SetCIERadioIdentPacket(UInt32.Parse(this.TheCIE.GetIdent().ToString(), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture));

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        // The stage is moved on before sending so that the reply to this packet
                        // builds the radio-channels packet.
                        DownloadStage = DownloadStages.DOWNLOAD_RADIOCHANNELS;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    // The signal path is CIE for the panel itself, and EXTENDER1 to EXTENDER4 for
                    // a device at address 1 to 4. Any other address leaves ThePath as an earlier
                    // pass set it.
                    case DownloadStages.DOWNLOAD_RADIOCHANNELS:
                        // Which device is this likely to be? 

                        if (TheDevice is CaldaTia.CIE)
                        {
                            ThePath = SignalPathCodes.CIE;
                        }
                        else
                        {
                            switch (TheDevice.GetAddress())
                            {
                                case (1):
                                    ThePath = SignalPathCodes.EXTENDER1;
                                    break;

                                case (2):
                                    ThePath = SignalPathCodes.EXTENDER2;
                                    break;

                                case (3):
                                    ThePath = SignalPathCodes.EXTENDER3;
                                    break;

                                case (4):
                                    ThePath = SignalPathCodes.EXTENDER4;
                                    break;
                            }
                        }

                        newPacket = null;
                        // The channel selection method picks which of the device's four sets of
                        // five channel numbers is sent: in-use, auto, manual or scan. The path
                        // chosen above goes in the same packet.
                        switch (TheDevice.ChannelSelectMethod.Value)
                        {
                            case CaldaTia.ChannelSelection.InUse:
                                newPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelUsed1, TheDevice.ChannelUsed2, TheDevice.ChannelUsed3, TheDevice.ChannelUsed4, TheDevice.ChannelUsed5);
                                break;
                            case CaldaTia.ChannelSelection.Auto:
                                newPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelAuto1, TheDevice.ChannelAuto2, TheDevice.ChannelAuto3, TheDevice.ChannelAuto4, TheDevice.ChannelAuto5);
                                break;
                            case CaldaTia.ChannelSelection.Manual:
                                newPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelManual1, TheDevice.ChannelManual2, TheDevice.ChannelManual3, TheDevice.ChannelManual4, TheDevice.ChannelManual5);
                                break;
                            case CaldaTia.ChannelSelection.ChanScan:
                                newPacket = new SetRadioChannelsPacket(ThePath, TheDevice.ChannelScan1, TheDevice.ChannelScan2, TheDevice.ChannelScan3, TheDevice.ChannelScan4, TheDevice.ChannelScan5);
                                break;
                        }

                        // When TheDevice is the CIE, the reply to this packet starts the
                        // add-devices stage. PointOffset is cleared here for the per-point stages
                        // that follow.
                        if (TheDevice is CaldaTia.CIE)
                        {
                            DownloadStage = DownloadStages.DOWNLOAD_ADDDEVICES;
                        }
                        PointOffset = 0;
                        if (newPacket != null)
                        {
                            newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                            this._TheComms.SendPacket(newPacket, true);
                            PacketCount++;
                        }
                        break;

                    // Sends one AddDevicePacket per entry, for the device at DeviceOffset.
                    // DeviceOffset walks DeviceList and is incremented before the send, so the
                    // reply handles the next device.
                    case DownloadStages.DOWNLOAD_ADDDEVICES:

                        deviceOffset = 0;
                        if (DeviceOffset < DeviceList.Count)
                        {
                            // TheDevice is reassigned here, so the later stages that read
                            // TheDevice always see the device at the current cursor, not the one
                            // the radio stages used.
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice is CaldaTia.CIE)
                            {
                                DomainType = DomainCodes.CIE;
                            }
                            else if (TheDevice is CaldaTia.RangeExtender)
                            {
                                DomainType = DomainCodes.RANGE_EXTENDER;
                            }
                            else
                            {
                                // Any other device takes its domain from FireInfoType. A value
                                // other than Fire or Info leaves DomainType as the previous device
                                // set it.
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case CaldaTia.FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;
                                    case CaldaTia.FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }
                            }

                            // A device without a zone is sent with location zone 0.
                            if (TheDevice.InZoneID != null)
                            {
                                locationZone = TheDevice.InZoneID.ID;
                            }
                            else
                            {
                                locationZone = 0;
                            }

                            // The path field carries the parent's address only when the parent is
                            // a range extender. Devices under the CIE, under any other kind of
                            // parent, or with no parent get path 0. For example, a device whose
                            // parent is the extender at address 3 is sent with path 3.
                            if (TheDevice.GetParentDevice() != null)
                            {
                                if (TheDevice.GetParentDevice() is CaldaTia.CIE)
                                {
                                    deviceOffset = 0;
                                }
                                else if (TheDevice.GetParentDevice() is CaldaTia.RangeExtender)
                                {
                                    deviceOffset = TheDevice.GetParentDevice().GetAddress();
                                }
                                else
                                {
                                    deviceOffset = 0;
                                }
                            }
                            else
                            {
                                deviceOffset = 0;
                            }

                            // The device type goes through TranslateDeviceType, and the ident is
                            // sent as its plain string form, not hex-parsed as for the CIE radio
                            // ident. PointAllocations is passed through unchanged.
                            newPacket = new AddDevicePacket(TranslateDeviceType(TheDevice), (Address)TheDevice.GetAddress(), DomainType, locationZone, TheDevice.GetIdent().ToString(), (Path)deviceOffset, TheDevice.PointAllocations);

                            newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);

                            // The prefix increment makes the last device switch stage in the same
                            // entry that sends it. With three devices, sending index 2 raises
                            // DeviceOffset to 3, which equals the count, so both offsets are
                            // reset. The reply to that final packet then starts the disablement
                            // stage.
                            if (++DeviceOffset == DeviceList.Count)
                            {
                                DeviceOffset = 0;
                                PointOffset = 0;

                                DownloadStage = DownloadStages.DOWNLOAD_DEVICEDISABLES;
                            }
                            this._TheComms.SendPacket(newPacket, true);
                            PacketCount++;
                        }
                        break;

                    // Disablement state is sent only for physical devices. The CIE and range
                    // extenders are stepped over with a null self-call, using the same end-of-list
                    // test as the send path, so a list that ends on one of them still reaches the
                    // location-text stage.
                    case DownloadStages.DOWNLOAD_DEVICEDISABLES:
                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice is CaldaTia.CIE)
                            {
                                DomainType = DomainCodes.CIE;
                                if (++DeviceOffset == DeviceList.Count)
                                {
                                    DeviceOffset = 0;
                                    PointOffset = 0;

                                    DownloadStage = DownloadStages.DOWNLOAD_LOCATIONTEXT;
                                }
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                            else if (TheDevice is CaldaTia.RangeExtender)
                            {
                                DomainType = DomainCodes.RANGE_EXTENDER;
                                if (++DeviceOffset == DeviceList.Count)
                                {
                                    DeviceOffset = 0;
                                    PointOffset = 0;

                                    DownloadStage = DownloadStages.DOWNLOAD_LOCATIONTEXT;
                                }
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                            else
                            {
                                switch (TheDevice.FireInfoType.Value)
                                {
                                    case CaldaTia.FireInfoType.Fire:
                                        DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                        break;

                                    case CaldaTia.FireInfoType.Info:
                                        DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                        break;
                                }

                                // The packet carries the device's domain, its address, its Enabled
                                // flag and its DisableTime.
                                newPacket = new SetDeviceDisablementPacket(DomainType, (UInt32)TheDevice.GetAddress(), TheDevice.Enabled.Value, TheDevice.DisableTime);

                                newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);

                                if (++DeviceOffset == DeviceList.Count)
                                {
                                    DeviceOffset = 0;
                                    PointOffset = 0;

                                    DownloadStage = DownloadStages.DOWNLOAD_LOCATIONTEXT;
                                }
                                this._TheComms.SendPacket(newPacket, true);
                                PacketCount++;
                            }
                        }
                        else
                        {
                            // If DeviceOffset is already past the list on entry, both offsets are
                            // reset and the stage is left at once with a self-call.
                            DeviceOffset = 0;
                            PointOffset = 0;

                            DownloadStage = DownloadStages.DOWNLOAD_LOCATIONTEXT;

                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    // Location text is sent one packet per point. PointOffset counts points within
                    // the device at DeviceOffset. TheDevice and DomainType are looked up only on a
                    // device's first point and reused for its other points, so they must not
                    // change between points.
                    case DownloadStages.DOWNLOAD_LOCATIONTEXT:
                        if (DeviceOffset < DeviceList.Count)
                        {
                            if (PointOffset == 0)
                            {
                                TheDevice = DeviceList[DeviceOffset];

                                // Work out what type device this is 

                                if (TheDevice is CaldaTia.CIE)
                                {
                                    DomainType = DomainCodes.CIE;
                                }
                                else if (TheDevice is CaldaTia.RangeExtender)
                                {
                                    DomainType = DomainCodes.RANGE_EXTENDER;
                                }
                                else if (TheDevice.FireInfoType.Value == CaldaTia.FireInfoType.Fire)
                                {
                                    DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                }
                                else
                                {
                                    DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                }
                            }

                            // GetLocation returns the text for the point at PointOffset, sent with
                            // the device's domain and address.
                            newPacket = new SetLocationTextPacket(DomainType, (UInt32)TheDevice.GetAddress(), PointOffset, TheDevice.GetLocation(PointOffset));

                            // After the last point, the cursor moves to the next device. A device
                            // with 3 location points sends points 0, 1 and 2 and then advances. A
                            // device whose point count is 0 or 1 still sends one packet, for point
                            // 0, because the test runs after the packet is built.
                            if (++PointOffset >= TheDevice.NumberOfLocationPoints)
                            {
                                PointOffset = 0;
                                DeviceOffset++;
                            }

                            newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                            this._TheComms.SendPacket(newPacket, true);
                            PacketCount++;
                        }
                        else
                        {
                            // Here the stage changes only on the entry after the last device,
                            // through this branch and a self-call. PointOffset is already 0,
                            // because the last device reset it.
                            DeviceOffset = 0;

                            DownloadStage = DownloadStages.DOWNLOAD_IOBEHAVIOUR;

                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    // IO behaviour goes only to physical devices with at least two outputs where
                    // either of the first two is a plain output. Every other device is stepped
                    // over with a self-call, and DeviceOffset advances on every path.
                    case DownloadStages.DOWNLOAD_IOBEHAVIOUR:
                        if (DeviceOffset < DeviceList.Count)
                        {
                            // These tests compare exact runtime types with GetType, so only
                            // objects whose class is exactly CIE or RangeExtender are skipped, not
                            // subclasses of them. This differs from the is checks used in the
                            // earlier stages.
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) && TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                if (TheDevice.Outputs.Count() >= 2)
                                {
                                    if (TheDevice.Outputs[0].Output_Type == CaldaTia.Output.OutputType.Output_Output ||
                                        TheDevice.Outputs[1].Output_Type == CaldaTia.Output.OutputType.Output_Output)
                                    {
                                        // This is a 'SmartCellAD-OP' / 'SmartCellBG-OP' - add the IO Behaviour 

                                        switch (TheDevice.FireInfoType.Value)
                                        {
                                            case CaldaTia.FireInfoType.Fire:
                                                DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                break;

                                            case CaldaTia.FireInfoType.Info:
                                                DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                break;
                                        }

                                        // Both outputs start as Silence. A ResetEvent off-type
                                        // adds the Reset flag and a SilenceEvent off-type clears
                                        // it, so an output whose off-type is neither stays at
                                        // plain Silence.
                                        IOSetting output1Setting = IOSetting.Silence, output2Setting = IOSetting.Silence;
                                        int outputIndex = 0;

                                        // outputIndex 0 writes the first setting. Every later
                                        // output, including any beyond the second, writes the
                                        // second setting in list order, so a later output can
                                        // overturn an earlier one's Reset flag.
                                        foreach (CaldaTia.Output_Output outp in TheDevice.Outputs)
                                        {
                                            switch (outp.OutputOff.Value)
                                            {
                                                case CaldaTia.OutputOffType.ResetEvent:
                                                    if (outputIndex == 0)
                                                    {
                                                        output1Setting = (output1Setting | IOSetting.Reset);
                                                    }
                                                    else
                                                    {
                                                        output2Setting = (output2Setting | IOSetting.Reset);
                                                    }
                                                    break;

                                                case CaldaTia.OutputOffType.SilenceEvent:
                                                    if (outputIndex == 0)
                                                    {
                                                        output1Setting = (output1Setting & (~IOSetting.Reset));
                                                    }
                                                    else
                                                    {
                                                        output2Setting = (output2Setting & (~IOSetting.Reset));
                                                    }
                                                    break;
                                            }
                                            outputIndex++;
                                        }

                                        // Example: a first output with ResetEvent and a second
                                        // with SilenceEvent send Silence with Reset for output 1
                                        // and plain Silence for output 2.
                                        newPacket = new SetIOBehaviourIndividualPacket(DomainType, (UInt32)TheDevice.GetAddress(), output1Setting, output2Setting);

                                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                        DeviceOffset++;
                                        this._TheComms.SendPacket(newPacket, true);
                                        PacketCount++;
                                    }
                                    else
                                    {
                                        DeviceOffset++;
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            // After the last device, the CIE-wide settings follow. DeviceOffset is
                            // not reset here; the time/date stage resets it before the next
                            // per-device pass.
                            DownloadStage = DownloadStages.DOWNLOAD_ENERGYSAVINGMODE;

                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_ENERGYSAVINGMODE:
                        // From energy saving through date format, each stage sends one panel-wide
                        // setting and moves to the next stage before sending. An Enabled setting
                        // becomes true and anything else false. Most values come from TheCIE and
                        // the time zone from TheConfiguration.
                        newPacket = new SetEnergySavingModePacket(TheCIE.EnergySaveMode.Value == CaldaTia.EnableDisableSettings.Enabled);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                       
                        DownloadStage = DownloadStages.DOWNLOAD_FAULTLATCHING;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_FAULTLATCHING:
                        // Fault latching is sent as true only when the CIE's FaultsLatching
                        // setting is Enabled.
                        newPacket = new SetFaultLatchingPacket(TheCIE.FaultsLatching.Value == CaldaTia.EnableDisableSettings.Enabled);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_USERBUZZER;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_USERBUZZER:
                        // Both flags start false, so a Buzzer_Keypad value outside the three cases
                        // below is sent the same as Off.
                        bool buzzer = false, tonePitch = false;

                        // High turns both buzzer flags on, Low only buzzer, and Off neither.
                        switch (this.TheCIE.Buzzer_Keypad.Value)
                        {
                            case CaldaTia.HighLowType.High:
                                buzzer = true;
                                tonePitch = true;
                                break;
                            case CaldaTia.HighLowType.Low:
                                buzzer = true;
                                tonePitch = false;
                                break;
                            case CaldaTia.HighLowType.Off:
                                buzzer = false;
                                tonePitch = false;
                                break;
                        }

                        // After the two keypad flags come four per-event buzzer flags: alarm,
                        // fault, information alerts and information faults. Each is true only when
                        // its setting is Enabled.
                        newPacket = new SetUserBuzzerPacket(buzzer,
                                                            tonePitch,
                                                            this.TheCIE.Buzzer_Alarm.Value == CaldaTia.EnableDisableSettings.Enabled,
                                                            this.TheCIE.Buzzer_Fault.Value == CaldaTia.EnableDisableSettings.Enabled,
                                                            this.TheCIE.Buzzer_Information_Alerts.Value == CaldaTia.EnableDisableSettings.Enabled,
                                                            this.TheCIE.Buzzer_Information_Faults.Value == CaldaTia.EnableDisableSettings.Enabled);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_POLLINGLED;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_POLLINGLED:
                        // The healthy-device and fault-device LED options are sent as two flags in
                        // that order.
                        newPacket = new SetPollingLEDPacket(this.TheCIE.DeviceHealthyLED.Value == CaldaTia.EnableDisableSettings.Enabled,
                                                           this.TheCIE.DeviceFaultLED.Value == CaldaTia.EnableDisableSettings.Enabled);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_EVENTDISPLAYTEXT;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_EVENTDISPLAYTEXT:
                        // The event display text stage sends the zone display override setting as
                        // one flag.
                        newPacket = new SetZoneDisplayOverridePacket(this.TheCIE.ZoneDisplayOverride.Value == CaldaTia.EnableDisableSettings.Enabled);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);

                        DownloadStage = DownloadStages.DOWNLOAD_MAINTENANCEDATE;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_MAINTENANCEDATE:
                        // The maintenance date is sent together with the reminder flag, and
                        // MaintenanceReminder is cast to bool explicitly.
                        newPacket = new SetMaintenanceDatePacket(this.TheCIE.MaintenanceDate, (bool)this.TheCIE.MaintenanceReminder);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);

                        DownloadStage = DownloadStages.DOWNLOAD_MAINTENANCEMESSAGE;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_MAINTENANCEMESSAGE:
                        // The maintenance message is sent as its string form.
                        newPacket = new SetMaintenanceMessagePacket(this.TheCIE.MaintenanceMessage.ToString());

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_FUNCTIONBUTTONS;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_FUNCTIONBUTTONS:
                        // Button 1

                        FunctionButtonFixedFunctionCodes Button1 = FunctionButtonFixedFunctionCodes.Lamp_Test;
                        FunctionButtonFixedFunctionCodes Button2 = FunctionButtonFixedFunctionCodes.Lamp_Test;

                        // Both buttons default to Lamp_Test, so a FunctionButtons value outside
                        // the four mapped cases is sent as lamp test. FunctionButtons has to hold
                        // at least two entries, because indices 0 and 1 are read without a length
                        // check.
                        switch (this.TheCIE.FunctionButtons[0].Value)
                        {
                            case CaldaTia.ButtonFixedFunctionsType.LampBuzzerTest:
                                Button1 = FunctionButtonFixedFunctionCodes.Lamp_Test;
                                break;
                            case CaldaTia.ButtonFixedFunctionsType.LanguageSelect:
                                Button1 = FunctionButtonFixedFunctionCodes.Dual_Language_Switch;
                                break;
                            case CaldaTia.ButtonFixedFunctionsType.TimerAcknowledge:
                                Button1 = FunctionButtonFixedFunctionCodes.Timer_Acknowledge;
                                break;
                            case CaldaTia.ButtonFixedFunctionsType.DoorRelease:
                                Button1 = FunctionButtonFixedFunctionCodes.Door_Release;
                                break;
                        }

                        switch (this.TheCIE.FunctionButtons[1].Value)
                        {
                            case CaldaTia.ButtonFixedFunctionsType.LampBuzzerTest:
                                Button2 = FunctionButtonFixedFunctionCodes.Lamp_Test;
                                break;
                            case CaldaTia.ButtonFixedFunctionsType.LanguageSelect:
                                Button2 = FunctionButtonFixedFunctionCodes.Dual_Language_Switch;
                                break;
                            case CaldaTia.ButtonFixedFunctionsType.TimerAcknowledge:
                                Button2 = FunctionButtonFixedFunctionCodes.Timer_Acknowledge;
                                break;
                            case CaldaTia.ButtonFixedFunctionsType.DoorRelease:
                                Button2 = FunctionButtonFixedFunctionCodes.Door_Release;
                                break;
                        }

                        // Within this code both buttons are sent with the Fixed_Function type
                        // code, each paired with its mapped function.
                        newPacket = new SetFunctionButtonsPacket(FunctionButtonTypeCodes.Fixed_Function,
                                                                 Button1,
                                                                 FunctionButtonTypeCodes.Fixed_Function,
                                                                 Button2);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_DAYLIGHTSAVINGS;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_DAYLIGHTSAVINGS:
                        // Daylight savings is sent as the configuration's time zone index rather
                        // than as a TheCIE setting.
                        newPacket = new SetDaylightSavingsPacket(TheConfiguration.TimeZoneIndex);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);

                        DownloadStage = DownloadStages.DOWNLOAD_DATEFORMAT;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_DATEFORMAT:
                        // DDMMYY is the default, so an unmapped panel date format is sent as
                        // DDMMYY.
                        DateFormatCodes dateFormat = DateFormatCodes.DDMMYY;

                        switch(TheCIE.SysTimeDateFormat.Value)
                        {
                            case(CaldaTia.PanelDateFormatType.DDMMYY):
                                dateFormat = DateFormatCodes.DDMMYY;
                                break;

                            case(CaldaTia.PanelDateFormatType.MMDDYY):
                                dateFormat = DateFormatCodes.MMDDYY;
                                break;

                            case(CaldaTia.PanelDateFormatType.YYMMDD):
                                dateFormat = DateFormatCodes.YYMMDD;
                                break;
                        }

                        // The chosen format is sent with SystimeUpdateViaCommsModule, cast to
                        // bool.
                        newPacket = new SetDateFormatPacket(dateFormat, (bool)this.TheCIE.SystimeUpdateViaCommsModule);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_TIMEDATE;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_TIMEDATE:

                        // Time and date are sent only when the configuration asks for it. On both
                        // paths this stage resets the cursors for the per-device stages that
                        // follow: DeviceOffset, PointOffset and InputOffset go to 0, and
                        // DomainType goes to fire.
                        if (TheConfiguration.UpdateCIETime == true)
                        {
                            // useTimeIso is passed as false. The configuration's SystemTimeOffset
                            // is set to zero before the packet is built, and that change stays on
                            // TheConfiguration after the download.
                            bool useTimeIso = false;

                            // Set the CIE's date and time
                            TheConfiguration.SystemTimeOffset = new TimeSpan(0,0,0);

                            SetTimeDatePacket setTimeDateCommand = new SetTimeDatePacket(TheConfiguration.TimeZoneIndex, TheConfiguration.SystemTimeOffset, useTimeIso);

                            setTimeDateCommand.SetEvent(WZMDownloadConfigPacket_OnEvent);

                            DownloadStage = DownloadStages.DOWNLOAD_SENSORTYPE;
                            DeviceOffset = 0;
                            PointOffset = 0;
                            InputOffset = 0;
                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                            this._TheComms.SendPacket(setTimeDateCommand, true);
                            PacketCount++;
                        }
                        else
                        {
                            // Without a time update, no packet is sent and the next stage is
                            // entered straight away through a self-call.
                            DownloadStage = DownloadStages.DOWNLOAD_SENSORTYPE;
                            DeviceOffset = 0;
                            PointOffset = 0;
                            InputOffset = 0;
                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    // Sensor type goes to physical devices whose input at InputOffset is a
                    // detector. The time/date stage left InputOffset at 0 and nothing in these
                    // stages changes it, so the first input decides. Each device gets at most one
                    // packet, and DeviceOffset advances on every path.
                    case DownloadStages.DOWNLOAD_SENSORTYPE:

                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) &&
                                TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                // Devices with no inputs, or with fewer inputs than InputOffset,
                                // are stepped over with a self-call.
                                if (TheDevice.Inputs.Count() > 0)
                                {
                                    if (InputOffset < TheDevice.Inputs.Count())
                                    {
                                        switch (TheDevice.FireInfoType.Value)
                                        {
                                            case CaldaTia.FireInfoType.Fire:
                                                DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                break;

                                            case CaldaTia.FireInfoType.Info:
                                                DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                break;
                                        }

                                        // Only detector inputs carry a detection type; any other
                                        // kind of input is stepped over.
                                        if (TheDevice.Inputs[InputOffset].Input_Type == CaldaTia.Input.InputTypes.Input_Detector)
                                        {
                                            // SmokeCell / heat cell etc

                                            SensorTypeCodes sensorType;

                                            // HeatOnly and SmokeOnly map directly, and every other
                                            // detection type is sent as Heat_Smoke.
                                            switch (((CaldaTia.Input_Detector)TheDevice.Inputs[inOutOffset]).InputDetectionType.Value)
                                            {
                                                case CaldaTia.DetectionTypes.HeatOnly:
                                                    sensorType = SensorTypeCodes.Heat_Only;
                                                    break;
                                                case CaldaTia.DetectionTypes.SmokeOnly:
                                                    sensorType = SensorTypeCodes.Smoke_Only;
                                                    break;
                                                default:
                                                    sensorType = SensorTypeCodes.Heat_Smoke;
                                                    break;
                                            }
                                            newPacket = new SetSensorTypePacket(DomainType, (UInt32)TheDevice.GetAddress(), sensorType);

                                            newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                            DeviceOffset++;
                                            this._TheComms.SendPacket(newPacket, true);
                                            PacketCount++;
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                    else
                                    {
                                        DeviceOffset++;
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            // After the last device, DeviceOffset goes back to 0 for the
                            // smoke-setting pass.
                            DeviceOffset = 0;
                            DownloadStage = DownloadStages.DOWNLOAD_SMOKESETTING;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    // Smoke setting goes to detector devices that sense smoke, meaning every
                    // detection type except HeatOnly. The gates on class, inputs and InputOffset
                    // are the same as in the sensor-type stage.
                    case DownloadStages.DOWNLOAD_SMOKESETTING:

                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];
                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) &&
                                TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                if (TheDevice.Inputs.Count() > 0)
                                {
                                    if (InputOffset < TheDevice.Inputs.Count())
                                    {
                                        switch (TheDevice.FireInfoType.Value)
                                        {
                                            case CaldaTia.FireInfoType.Fire:
                                                DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                break;

                                            case CaldaTia.FireInfoType.Info:
                                                DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                break;
                                        }

                                        if (TheDevice.Inputs[InputOffset].Input_Type == CaldaTia.Input.InputTypes.Input_Detector)
                                        {
                                            if (((CaldaTia.Input_Detector)TheDevice.Inputs[inOutOffset]).InputDetectionType.Value != CaldaTia.DetectionTypes.HeatOnly)
                                            {
                                                // SmokeCell

                                                SmokeSettingCodes smokeSetting = SmokeSettingCodes.Off;

                                                // NormalAVF is sent as High_AVF, and Normal or any
                                                // other value as High, so the Off starting value is
                                                // never what gets sent.
                                                switch (((CaldaTia.Input_Detector)this.TheDevice.Inputs[inputOffset]).SmokeSenseSet.Value)
                                                {
                                                    case CaldaTia.SmokeSettings.NormalAVF:
                                                        smokeSetting = SmokeSettingCodes.High_AVF;
                                                        break;
                                                    case CaldaTia.SmokeSettings.Normal:
                                                    default:
                                                        smokeSetting = SmokeSettingCodes.High;
                                                        break;
                                                }

                                                newPacket = new SetSmokeSettingPacket(DomainType, (UInt32)TheDevice.GetAddress(), smokeSetting);

                                                newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                                DeviceOffset++;
                                                this._TheComms.SendPacket(newPacket, true);
                                                PacketCount++;
                                            }
                                            else
                                            {
                                                DeviceOffset++;
                                                WZMDownloadConfigPacket_OnEvent(null);
                                            }
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                    else
                                    {
                                        DeviceOffset++;
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            DeviceOffset = 0;
                            // After the last device, DeviceOffset goes back to 0 for the
                            // heat-setting pass.
                            DownloadStage = DownloadStages.DOWNLOAD_HEATSETTING;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    // Heat setting goes to detector devices that sense heat, meaning every
                    // detection type except SmokeOnly. The other gates match the two stages before
                    // it.
                    case DownloadStages.DOWNLOAD_HEATSETTING:

                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];
                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) &&
                                TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                if (TheDevice.Inputs.Count() > 0)
                                {
                                    if (InputOffset < TheDevice.Inputs.Count())
                                    {
                                        switch (TheDevice.FireInfoType.Value)
                                        {
                                            case CaldaTia.FireInfoType.Fire:
                                                DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                break;

                                            case CaldaTia.FireInfoType.Info:
                                                DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                break;
                                        }

                                        if (TheDevice.Inputs[InputOffset].Input_Type == CaldaTia.Input.InputTypes.Input_Detector)
                                        {
                                            if (((CaldaTia.Input_Detector)TheDevice.Inputs[inOutOffset]).InputDetectionType.Value != CaldaTia.DetectionTypes.SmokeOnly)
                                            {
                                                // heatCell

                                                HeatSettingCodes heatSetting = HeatSettingCodes.Off;
                                                // A1, A2, B1 and B2 each map to the packet code of
                                                // the same letter and digit. Any other value leaves
                                                // the Off default.
                                                switch (((CaldaTia.Input_Detector)this.TheDevice.Inputs[inOutOffset]).HeatSensSet.Value)
                                                {
                                                    case CaldaTia.HeatSettings.A1:
                                                        heatSetting = HeatSettingCodes.A1_58C_rate_of_rise;
                                                        break;
                                                    case CaldaTia.HeatSettings.A2:
                                                        heatSetting = HeatSettingCodes.A2_58C_fixed_temperature;
                                                        break;
                                                    case CaldaTia.HeatSettings.B1:
                                                        heatSetting = HeatSettingCodes.B1_72C_rate_of_rise;
                                                        break;
                                                    case CaldaTia.HeatSettings.B2:
                                                        heatSetting = HeatSettingCodes.B2_72C_fixed_temperature;
                                                        break;
                                                }

                                                newPacket = new SetHeatSettingPacket(DomainType, (UInt32)TheDevice.GetAddress(), heatSetting);

                                                newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                                DeviceOffset++;
                                                this._TheComms.SendPacket(newPacket, true);
                                                PacketCount++;
                                            }
                                            else
                                            {
                                                DeviceOffset++;
                                                WZMDownloadConfigPacket_OnEvent(null);
                                            }
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                    else
                                    {
                                        DeviceOffset++;
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            DeviceOffset = 0;
                            DownloadStage = DownloadStages.DOWNLOAD_ALERTTYPE;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_ALERTTYPE:
                        // Only need to send this selection if it's a sounder beacon device

                        if (DeviceOffset < DeviceList.Count)
                        {
                            // Alert type is sent only when the device is one of the three sounder
                            // beacon classes and its first output is an Output_Sounder.
                            // outputOffset is 0 for the whole call.
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) &&
                                TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                if (TheDevice.Outputs.Count() > 0)
                                {
                                    if (outputOffset < TheDevice.Outputs.Count())
                                    {
                                        // The as-cast gives null when the first output is not an
                                        // Output_Sounder, which routes the device to the skip
                                        // branch.
                                        CaldaTia.Output_Sounder sounder = TheDevice.Outputs[outputOffset] as CaldaTia.Output_Sounder;

                                        if ((sounder != null) && ((TheDevice is CaldaTia.SounderBeacon) || (TheDevice is CaldaTia.DualDetectorSounderBeacon) || (TheDevice is CaldaTia.InfoSounderBeacon)))
                                        {
                                            switch (TheDevice.FireInfoType.Value)
                                            {
                                                case CaldaTia.FireInfoType.Fire:
                                                    DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                    break;

                                                case CaldaTia.FireInfoType.Info:
                                                    DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                    break;
                                            }

                                            // Sounder_Beacon is the default for an AudVis value
                                            // outside the three cases.
                                            AlertTypeCodes1 alertType = AlertTypeCodes1.Sounder_Beacon;
                                            switch (((CaldaTia.Output_Sounder)this.TheDevice.Outputs[outputOffset]).AudVis.Value)
                                            {
                                                case CaldaTia.AudibleVisualType.BeaconOnly:
                                                    alertType = AlertTypeCodes1.Beacon_Only;
                                                    break;

                                                case CaldaTia.AudibleVisualType.SounderBeacon:
                                                    alertType = AlertTypeCodes1.Sounder_Beacon;
                                                    break;

                                                case CaldaTia.AudibleVisualType.SounderOnly:
                                                    alertType = AlertTypeCodes1.Sounder_Only;
                                                    break;
                                            }

                                            // The extended alert-type packet is chosen when the
                                            // CIE firmware level is at least 6.0.0 for this panel
                                            // type and the form's MaxExtendedCode is 120 or more.
                                            // Otherwise the plain alert-type packet, which has no
                                            // IS3218 field, is sent.
                                            if ((TheConfiguration.GetCIEDevice().FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 0, 0, CaldaTia.PanelTypeSettings.SmartCellCIE)))
                                            {
                                                if ((int)Form1.TheForm1.MaxExtendedCode >= 120)
                                                {
                                                    // The IS-3218 setting is only sent for a sounder beacon unit 

                                                    EnableDisableCodes iS3218Setting = EnableDisableCodes.Disabled;

                                                    // Only an object whose class is exactly
                                                    // SounderBeacon reads IS3218Mode; the other two
                                                    // classes send Disabled. An Enabled setting becomes
                                                    // 1 and anything else 0 before the cast to
                                                    // EnableDisableCodes.
                                                    if (TheDevice.GetType() == typeof(CaldaTia.SounderBeacon))
                                                    {
                                                        iS3218Setting = (EnableDisableCodes)(((CaldaTia.Output_Sounder)this.TheDevice.Outputs[outputOffset]).IS3218Mode.Value == CaldaTia.EnableDisableSettings.Enabled ? 1 : 0);
                                                    }

                                                    newPacket = new SetExtendedAlertTypePacket(DomainType, (UInt32)TheDevice.GetAddress(), alertType, iS3218Setting);

                                                    newPacket.SetEvent(NewDownloadConfigPacket_OnEvent);
                                                    this._TheComms.SendPacket(newPacket, false);
                                                    PacketCount++;
                                                }
                                                else
                                                {
                                                    newPacket = new SetAlertTypePacket(DomainType, (UInt32)TheDevice.GetAddress(), alertType);

                                                    newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                                    this._TheComms.SendPacket(newPacket, true);
                                                    PacketCount++;
                                                }
                                            }
                                            else
                                            {
                                                // Send device it is a sounderbeacon

                                                newPacket = new SetAlertTypePacket(DomainType, (UInt32)TheDevice.GetAddress(), alertType);

                                                newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                                this._TheComms.SendPacket(newPacket, true);
                                                PacketCount++;
                                            }
                                            DeviceOffset++;
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                    else
                                    {
                                        DeviceOffset++;
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            DeviceOffset = 0;
                            // After the last device, DeviceOffset goes back to 0 for the
                            // tone-volume pass.
                            DownloadStage = DownloadStages.DOWNLOAD_FIRETONEVOLUME;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_FIRETONEVOLUME:
                        // Tone volume goes to physical devices whose first output is a sounder,
                        // and sounders set to BeaconOnly are skipped. Every other device is
                        // stepped over with a self-call.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) &&
                                TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                if (TheDevice.Outputs.Count() > 0)
                                {
                                    if (outputOffset < TheDevice.Outputs.Count())
                                    {
                                        if (TheDevice.Outputs[OutputOffset].Output_Type == CaldaTia.Output.OutputType.Output_Sounder)
                                        {
                                            switch (TheDevice.FireInfoType.Value)
                                            {
                                                case CaldaTia.FireInfoType.Fire:
                                                    DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                    break;

                                                case CaldaTia.FireInfoType.Info:
                                                    DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                    break;
                                            }

                                            if (((CaldaTia.Output_Sounder)this.TheDevice.Outputs[outputOffset]).AudVis.Value != CaldaTia.AudibleVisualType.BeaconOnly)
                                            {
                                                // Send to the device
                                                ToneVolumeCodes toneVolume = ToneVolumeCodes.High_Volume;
                                                // Low and High map directly, and any other volume
                                                // value keeps High_Volume.
                                                switch (((CaldaTia.Output_Sounder)this.TheDevice.Outputs[OutputOffset]).Volume.Value)
                                                {
                                                    case CaldaTia.VolumeType.Low:
                                                        toneVolume = ToneVolumeCodes.Low_Volume;
                                                        break;
                                                    case CaldaTia.VolumeType.High:
                                                        toneVolume = ToneVolumeCodes.High_Volume;
                                                        break;
                                                }

                                                newPacket = new SetToneVolumePacket(DomainType, (UInt32)TheDevice.GetAddress(), toneVolume);

                                                newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                                DeviceOffset++;
                                                this._TheComms.SendPacket(newPacket, true);
                                                PacketCount++;
                                            }
                                            else
                                            {
                                                // Do nothing ! This is a beacononly
                                                DeviceOffset++;
                                                WZMDownloadConfigPacket_OnEvent(null);
                                            }
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                    else
                                    {
                                        DeviceOffset++;
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            DeviceOffset = 0;
                            // After the last device, DeviceOffset goes back to 0 for the
                            // individual-delay pass.
                            DownloadStage = DownloadStages.DOWNLOAD_INDIVIDUALDELAYS;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_INDIVIDUALDELAYS:
                        // Individual delays are sent only for fire-domain devices and are built
                        // from the first output. A sounder reports a sounder delay and a beacon
                        // delay, while a plain output reports two output delays. Any other first
                        // output, and any info device, is skipped.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) &&
                                TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                if (TheDevice.Outputs.Length > 0 && outputOffset < TheDevice.Outputs.Count())
                                {
                                    if (TheDevice.Outputs[outOffset].Output_Type == CaldaTia.Output.OutputType.Output_Sounder)
                                    {
                                        switch (TheDevice.FireInfoType.Value)
                                        {
                                            case CaldaTia.FireInfoType.Fire:
                                                DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                break;

                                            case CaldaTia.FireInfoType.Info:
                                                DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                break;
                                        }

                                        if (DomainType == DomainCodes.PHYSICAL_FIRE_DEVICE)
                                        {
                                            OutputDelayCodes sounderDelay = OutputDelayCodes.NotDelayed, beaconDelay = OutputDelayCodes.NotDelayed;

                                            // The sounder delay comes from the first output's
                                            // IndividualSounderDelay, and the beacon delay from
                                            // the second output only when it is an Output_Beacon.
                                            // A device with one output, or whose second output is
                                            // another class, sends NotDelayed. A sounder without a
                                            // delay plus a beacon with IndividualBeaconDelay
                                            // enabled sends NotDelayed, then Delayed.
                                            if (((CaldaTia.Output_Sounder)this.TheDevice.Outputs[outOffset]).IndividualSounderDelay.Value == CaldaTia.EnableDisableSettings.Enabled)
                                            {
                                                sounderDelay = OutputDelayCodes.Delayed;
                                            }
                                            if (TheDevice.Outputs.Count() > 1)
                                            {
                                                CaldaTia.Output_Beacon beacon = TheDevice.Outputs[outBeaconOutputOffset] as CaldaTia.Output_Beacon;
                                                if (beacon != null)
                                                {
                                                    if (beacon.IndividualBeaconDelay.Value == CaldaTia.EnableDisableSettings.Enabled)
                                                    {
                                                        beaconDelay = OutputDelayCodes.Delayed;
                                                    }
                                                }
                                            }

                                            // SetIndividualDelayPacket takes the address before
                                            // the domain, the reverse of the order used by the
                                            // other per-device packets here.
                                            newPacket = new SetIndividualDelayPacket((UInt32)TheDevice.GetAddress(), DomainType, sounderDelay, beaconDelay);

                                            newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                            DeviceOffset++;
                                            this._TheComms.SendPacket(newPacket, true);
                                            PacketCount++;
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                    else
                                    {
                                        // When the first output is not a sounder, a plain
                                        // Output_Output first output gets the two-output form of
                                        // the same packet.
                                        if (TheDevice.Outputs[outputOffset].Output_Type == CaldaTia.Output.OutputType.Output_Output)
                                        {
                                            // Output

                                            switch (TheDevice.FireInfoType.Value)
                                            {
                                                case CaldaTia.FireInfoType.Fire:
                                                    DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                                    break;

                                                case CaldaTia.FireInfoType.Info:
                                                    DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                                    break;
                                            }

                                            if (DomainType == DomainCodes.PHYSICAL_FIRE_DEVICE)
                                            {
                                                OutputDelayCodes out1Delay = OutputDelayCodes.NotDelayed, out2Delay = OutputDelayCodes.NotDelayed;

                                                // Output 1's delay comes from the first output and
                                                // output 2's from the second, but only when that
                                                // second output is an Output_Output. Otherwise
                                                // output 2 stays NotDelayed.
                                                if (((CaldaTia.Output_Output)this.TheDevice.Outputs[outputOffset]).IndividualOutputDelay.Value == CaldaTia.EnableDisableSettings.Enabled)
                                                {
                                                    out1Delay = OutputDelayCodes.Delayed;
                                                }
                                                if (TheDevice.Outputs.Count() > 1)
                                                {
                                                    CaldaTia.Output_Output out2 = TheDevice.Outputs[outBeaconSounderOffset] as CaldaTia.Output_Output;
                                                    if (out2 != null)
                                                    {
                                                        if (out2.IndividualOutputDelay.Value == CaldaTia.EnableDisableSettings.Enabled)
                                                        {
                                                            out2Delay = OutputDelayCodes.Delayed;
                                                        }
                                                    }
                                                }

                                                newPacket = new SetIndividualDelayPacket((UInt32)TheDevice.GetAddress(), DomainType, out1Delay, out2Delay);

                                                newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                                DeviceOffset++;
                                                PacketCount++;
                                                this._TheComms.SendPacket(newPacket, true);
                                            }
                                            else
                                            {
                                                DeviceOffset++;
                                                WZMDownloadConfigPacket_OnEvent(null);
                                            }
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            DeviceOffset = 0;
                            // After the last device, DeviceOffset goes back to 0 for the
                            // stand-alone pass.
                            DownloadStage = DownloadStages.DOWNLOAD_STANDALONEMODE;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_STANDALONEMODE:

                        // Stand-alone mode is sent only for fire-domain DualDetectorSounder and
                        // DualDetectorSounderBeacon devices that have outputs. Other devices are
                        // stepped over with a self-call.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];

                            // Work out what type device this is 

                            if (TheDevice.GetType() != typeof(CaldaTia.CIE) &&
                                TheDevice.GetType() != typeof(CaldaTia.RangeExtender))
                            {
                                if (TheDevice.Outputs.Length > 0 && outputOffset < TheDevice.Outputs.Count())
                                {
                                    switch (TheDevice.FireInfoType.Value)
                                    {
                                        case CaldaTia.FireInfoType.Fire:
                                            DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
                                            break;

                                        case CaldaTia.FireInfoType.Info:
                                            DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
                                            break;
                                    }

                                    if (DomainType == DomainCodes.PHYSICAL_FIRE_DEVICE)
                                    {
                                        // With the first output's SelfSoundMode on, its
                                        // StandAloneTone is sent as its integer value. With it
                                        // off, a tone of 0 is sent, so each qualifying device
                                        // always gets a packet.
                                        if ((TheDevice is CaldaTia.DualDetectorSounder) || (TheDevice is CaldaTia.DualDetectorSounderBeacon))
                                        {
                                            // This is a type that can operate in standalone mode

                                            if (((bool)((CaldaTia.Output_Sounder)this.TheDevice.Outputs[outOffset]).SelfSoundMode == true))
                                            {
                                                newPacket = new SetStandAloneModeIndividualPacket(DomainType, (UInt32)TheDevice.GetAddress(), (int)((CaldaTia.Output_Sounder)this.TheDevice.Outputs[outOffset]).StandAloneTone.Value);
                                            }
                                            else
                                            {
                                                newPacket = new SetStandAloneModeIndividualPacket(DomainType, (UInt32)TheDevice.GetAddress(), 0);
                                            }

                                            newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                            PacketCount++;
                                            DeviceOffset++;
                                            this._TheComms.SendPacket(newPacket, true);
                                        }
                                        else
                                        {
                                            DeviceOffset++;
                                            WZMDownloadConfigPacket_OnEvent(null);
                                        }
                                    }
                                    else
                                    {
                                        DeviceOffset++;
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    DeviceOffset++;
                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                            }
                            else
                            {
                                DeviceOffset++;
                                WZMDownloadConfigPacket_OnEvent(null);
                            }
                        }
                        else
                        {
                            DeviceOffset = 0;
                            DownloadStage = DownloadStages.DOWNLOAD_RESOUNDMODE;
                            WZMDownloadConfigPacket_OnEvent(null);
                        }
                        break;


                    case DownloadStages.DOWNLOAD_RESOUNDMODE:

                        // Resound mode reads the CIE's own settings. The stage moves on only from
                        // an entry where the device at DeviceOffset is a CIE. That leaves
                        // TheDevice pointing at the CIE, which the zone monitor stages that follow
                        // depend on when they cast TheDevice to CIE.
                        if (DeviceOffset < DeviceList.Count)
                        {
                            TheDevice = DeviceList[DeviceOffset];

                            // Is this a CIE

                            CaldaTia.CIE cie = TheDevice as CaldaTia.CIE;

                            if (cie != null)
                            {
                                // Both emergency operation modes are sent as OFF here.
                                ASCIIOnOffCodes EmergencyOperationMode1 = ASCIIOnOffCodes.OFF;
                                ASCIIOnOffCodes EmergencyOperationMode2 = ASCIIOnOffCodes.OFF;
                                // A Continuous resound duration is sent as code 1, and any other
                                // duration as 0.
                                ASCIISounderDurationCodes ResoundSounderDuration = (ASCIISounderDurationCodes)(cie.ResoundSounderDuration.Value == CaldaTia.SounderDurationType.Continuous ? 1 : 0);
                                // GLOBAL is the default for a sounder operation outside the three
                                // mapped cases.
                                ASCIISounderCodes ReactionToAlarms = ASCIISounderCodes.GLOBAL;

                                switch (cie.ResoundSounderOperation.Value)
                                {
                                    case CaldaTia.SounderOperationType.Global:
                                        ReactionToAlarms = ASCIISounderCodes.GLOBAL;
                                        break;

                                    case CaldaTia.SounderOperationType.TwoStage:
                                        ReactionToAlarms = ASCIISounderCodes.TWOSTAGE;
                                        break;

                                    case CaldaTia.SounderOperationType.Zonal:
                                        ReactionToAlarms = ASCIISounderCodes.ZONAL;
                                        break;
                                }

                                newPacket = new SetResoundModePacket(EmergencyOperationMode1,
                                                       EmergencyOperationMode2,
                                                       ResoundSounderDuration,
                                                       ReactionToAlarms);

                                newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);

                                DeviceOffset = 0;
                                DownloadStage = DownloadStages.DOWNLOAD_WZMPANELMODE;
                                this._TheComms.SendPacket(newPacket, true);
                                PacketCount++;
                            }
                        }
                        break;

                    case DownloadStages.DOWNLOAD_WZMPANELMODE:
                        // Each zone monitor stage sends one setting read from TheDevice, cast to
                        // CIE, and moves to the next stage before sending.
                        newPacket = new SetWZMPanelModePacket(((CaldaTia.CIE)TheDevice).ZoneMonitorHostPanel);

                        newPacket.SetEvent(this.WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_WZMPANELLEDS;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_WZMPANELLEDS:
                        newPacket = new SetWZMPanelLedsPacket(((CaldaTia.CIE)TheDevice).ZoneMonitorPanelLEDs);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_WZMAUTOSOUND;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_WZMAUTOSOUND:
                        newPacket = new SetWZMAutoSoundPacket(((CaldaTia.CIE)TheDevice).ZoneMonitorAutoSoundActivate);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_WZMAUTOOFF;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_WZMAUTOOFF:
                        newPacket = new SetWZMAutoOffPacket(((CaldaTia.CIE)TheDevice).ZoneMonitorAutoSoundOff);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_WZMPULSEDOUTPUT;
                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;

                    case DownloadStages.DOWNLOAD_WZMPULSEDOUTPUT:
                        // The fire delay is read as its ZMPulseDelayType and the fault delay is
                        // cast straight away. Both reach the packet as WZMPulseTime through an
                        // enum cast, which keeps the underlying number, so each value's meaning
                        // depends on the two enums matching numerically.
                        CaldaTia.ZMPulseDelayType fireDelay = ((CaldaTia.CIE)TheDevice).ZoneMonitorPulseDelayFire.Value;
                        WZMPulseTime faultDelay = (WZMPulseTime)((CaldaTia.CIE)TheDevice).ZoneMonitorPulseDelayFault.Value;

                        newPacket = new SetWZMPulsedOutputPacket((WZMPulseTime)fireDelay, faultDelay);

                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_USERDETAILS;
                        // UserIndex and UserStage are set here so that the reply to this packet
                        // begins the user-name pass.
                        UserIndex = 0;
                        UserStage = Stages.StageUserName;

                        this._TheComms.SendPacket(newPacket, true);
                        PacketCount++;
                        break;


                    case DownloadStages.DOWNLOAD_USERDETAILS:
                        // Users are sent in two passes over TheUserList, names first and then
                        // functionality. Each pass sends a packet only for a non-null user at
                        // AccessLevel2, and any other slot is stepped over with a self-call.
                        // UserIndex is post-incremented, so with NumberOfUsers at 3 a pass reads
                        // slots 0, 1 and 2.
                        AddUser = null;

                        switch (UserStage)
                        {
                            case Stages.StageUserName:

                                if (UserIndex < NumberOfUsers)
                                {
                                    // Get the next user
                                    AddUser = TheUserList[UserIndex++];

                                    if ((AddUser != null) && (AddUser.CodeFeature.Value == BrabeTra.AccessLevels.AccessLevel2))
                                    {
                                        // The name is sent under the user's own UserIndex, not
                                        // under its position in the list.
                                        newPacket = new SetUsernamePacket(AddUser.UserIndex, AddUser.UserName.ToString());

                                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                        this._TheComms.SendPacket(newPacket, true);
                                        PacketCount++;
                                    }
                                    else
                                    {
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    // After the name pass, UserIndex is reset so that the
                                    // functionality pass starts again at slot 0.
                                    UserIndex = 0;
                                    AddUser = null;
                                    UserStage = Stages.StageUserFunc;

                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                                break;

                            case Stages.StageUserFunc:
                                GetUserFunctionalityPacket.AllowedFunctionStruct newUserWarrantiesStruct = new GetUserFunctionalityPacket.AllowedFunctionStruct();

                                if (UserIndex < NumberOfUsers)
                                {
                                    // Get the next user
                                    AddUser = TheUserList[UserIndex++];

                                    if ((AddUser != null) && (AddUser.CodeFeature.Value == BrabeTra.AccessLevels.AccessLevel2))
                                    {
                                        // The struct copies the user's number and all eight of its
                                        // button and permission flags.
                                        newUserWarrantiesStruct.UserNumber = AddUser.UserIndex;
                                        newUserWarrantiesStruct.SoundAlarmsButton = AddUser.SoundAlarmsButton;
                                        newUserWarrantiesStruct.SilenceAlarmsButton = AddUser.SilenceAlarmsButton;
                                        newUserWarrantiesStruct.ResetButton = AddUser.ResetButton;
                                        newUserWarrantiesStruct.Function1Button = AddUser.Function1Button;
                                        newUserWarrantiesStruct.Function2Button = AddUser.Function2Button;
                                        newUserWarrantiesStruct.ConfigureDisablements = AddUser.ConfigureDisablements;
                                        newUserWarrantiesStruct.SetTimeDate = AddUser.SetTimeDate;
                                        newUserWarrantiesStruct.ViewEventLogs = AddUser.ViewEventLogs;

                                        // The comms PIN is left-padded with zeros to eight
                                        // characters, so 1234 is sent as 00001234. PadLeft leaves
                                        // a PIN of eight or more characters unchanged.
                                        newPacket = new SetUserFunctionalityPacket(newUserWarrantiesStruct, this._TheComms.PinCode.PadLeft(8, '0'));

                                        newPacket.SetEvent(WZMDownloadConfigPacket_OnEvent);
                                        this._TheComms.SendPacket(newPacket, true);
                                        PacketCount++;
                                    }
                                    else
                                    {
                                        WZMDownloadConfigPacket_OnEvent(null);
                                    }
                                }
                                else
                                {
                                    // The end stage is chosen by the comms object's
                                    // namespace-qualified type name: Serial and WebWayOneCommsPort
                                    // end with END1, and StoredCommsPort with END2. Renaming those
                                    // classes, or moving them to another namespace, changes the
                                    // string and so which case matches.
                                    switch (this._TheComms.GetType().ToString())
                                    {
                                        case ("TalvoMex.Serial"):
                                            DownloadStage = DownloadStages.DOWNLOAD_END1;
                                            break;

                                        case ("TalvoMex.WebWayOneCommsPort"):
                                            DownloadStage = DownloadStages.DOWNLOAD_END1;
                                            break;
                                        case ("TalvoMex.StoredCommsPort"):
                                            DownloadStage = DownloadStages.DOWNLOAD_END2;
                                            break;
                                    }

                                    WZMDownloadConfigPacket_OnEvent(null);
                                }
                                break;
                        }
                        break;



                    case DownloadStages.DOWNLOAD_END1:
                        // The end-of-data reply goes to EndOfData_OnEvent rather than to this
                        // handler. The stage is set to COMPLETE, and PacketCount is not
                        // incremented for this packet.
                        newPacket = new SetEndOfDataPacket();

                        newPacket.SetEvent(EndOfData_OnEvent);
                        DownloadStage = DownloadStages.DOWNLOAD_COMPLETE;
                        this._TheComms.SendPacket(newPacket, false);
                        break;

                    case DownloadStages.DOWNLOAD_END2:
                        newPacket = new SetEndOfDataPacket();

                        // This end packet's reply goes to EndOfData2_OnEvent, so it does not come
                        // back into this method.
                        newPacket.SetEvent(EndOfData2_OnEvent);

                        this._TheComms.SendPacket(newPacket, false);
                        break;

                }
            }
        }

    }
}
