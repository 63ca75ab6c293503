/*
 * Builds an acknowledged transparent-mode request that removes the device at a given address in a
 * domain. The request finishes on whatever response arrives.
 */
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    public class DeleteDevicePacket : Packet
    {
        public DeleteDevicePacket(uint Address, DomainCodes domain)
        {
            this.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
            this.Ackable = true;

            MessageElement<OperatingCodes> op = OperatingCodes.DELETEDEVICE;
            MessageElement<DomainCodes> domainCode = domain;
            MessageElementStandard<AddressType> address = Address;

            this.OnResponse += new Packet.ResponsePacketDelegate(this.DeleteDevicePacket_OnResponse);
            // Wire order is operating code, address, domain. No variable code is sent, unlike the
            // get and set packets.
            SELTETIA.ByteString command = (SELTETIA.ByteString)(byte[])op + (byte[])address + (byte[])domainCode;
            Payload.Add((byte[])command);
        }

        private void DeleteDevicePacket_OnResponse(Packet TheResponse)
        {
            this.TriggerEvent(null);
            Finished = true;
        }
    }
}
