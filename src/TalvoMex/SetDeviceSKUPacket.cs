/*
 * Writes an SKU string to one point of a device with a SETLONG request. The text is converted to
 * the SKU element's fixed width and appended after address, point and domain. The packet is
 * ackable, and only an Ack payload completes it with a true result.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.SETLONG, ExtendedVariableCodes.DEVICE_SKU)]
    public class SetDeviceSKUPacket : Packet
    {
        public SetDeviceSKUPacket(MessageElement<DomainCodes> Domain, int Address, int Point, string DeviceSKU)
        {
            MessageElementStandard<AddressType> TheAddress = Address;
            MessageElementStandard<PointSetting> ThePoint = Point;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> Op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> Job = ExtendedVariableCodes.DEVICE_SKU;
            // This element is never sent. Its Width sets the length the SKU text is converted to,
            // which matches the width GetDeviceSKUPacket reads back.
            MessageElementStandard<SKUSettingMessage> TheSKU = 0;

            OnResponse += SetDeviceSKUPacket_OnResponse;

            var ConvertedSKU = new ConvertTextToPanel(DeviceSKU, TheSKU.Width);
            var SKUBytes = ConvertedSKU.GetArray;

            // The bytes follow the same address, point and domain order used by the SKU read
            // request, with the converted text added at the end.
            ByteString Bytes = (ByteString)(byte[])Op + (byte[])Job + (byte[])TheAddress + (byte[])ThePoint + (byte[])Domain + SKUBytes;
            Payload.Add(Bytes);

            TheOp = Op;
            TheExtJob = Job;
        }

        private void SetDeviceSKUPacket_OnResponse(Packet TheResponse)
        {
            // Payloads other than Ack raise nothing and leave the packet unfinished.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(true);
                Finished = true;
            }
        }
    }
}
