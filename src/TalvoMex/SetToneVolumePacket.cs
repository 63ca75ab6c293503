/*
 * Sets the fire tone volume of one device by sending an acknowledged SET of FIRETONEVOLUME, with
 * address, domain and volume appended in that order. The volume arrives already as a
 * ToneVolumeCodes element and is appended as is. Any response marks the packet finished and is
 * forwarded whole.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.FIRETONEVOLUME)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.FIRETONEVOLUME)]
    public class SetToneVolumePacket : Packet
    {
        public SetToneVolumePacket(
            MessageElement<DomainCodes> DomainCode, uint Address, MessageElement<ToneVolumeCodes> Volume)
        {
            MessageElementStandard<AddressType> address = Address;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> jobCode = VariableCodes.FIRETONEVOLUME;

            OnResponse += new ResponsePacketDelegate(SetToneVolumePacket_OnResponse);
            // Field order mirrors the get request, with the volume added at the end.
            ByteString command = (ByteString)(byte[])op + (byte[])jobCode + (byte[])address + (byte[])DomainCode + (byte[])Volume;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        private void SetToneVolumePacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);            
        }
    }
}
