/*
 * Builds an acknowledged SET request that disables or enables one point for a given time. It
 * writes the fields in the order address, point, domain, setting, time, which is the order
 * GetPointDisablementPacket reads back. Any reply finishes it and raises the event with null.
 */
using System;

using SELTETIA;

using static TalvoMex.CIEComms;

namespace TalvoMex
{
    public class SetPointDisablementPacket : Packet
    {
        public SetPointDisablementPacket(MessageElement<DomainCodes> Domain, MessageElementStandard<AddressType> Address,
            MessageElementStandard<PointSetting> Point, MessageElementStandard<BoolSetting> Setting, TimeSpan DisablementTime)
        {
            // Fractional minutes are dropped: 90.5 minutes is sent as 90.
            MessageElementStandard<DeviceDisablementTimeType> time = (uint)DisablementTime.TotalMinutes;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> op_code = OperatingCodes.SET;
            MessageElement<VariableCodes> job_code = VariableCodes.POINTDISABLEMENT;
            OnResponse += SetPointDisablementPacket_OnResponse;

            ByteString command = (ByteString)(byte[])op_code + (byte[])job_code + (byte[])Address + (byte[])Point + (byte[])Domain + (byte[])Setting + (byte[])time;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void SetPointDisablementPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(null);
        }
    }
}
