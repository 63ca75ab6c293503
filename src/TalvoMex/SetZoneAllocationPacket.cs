/*
 * Allocates an address, point and domain to a zone with one SET request, and passes the response
 * packet on without decoding it.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetZoneAllocationPacket : Packet
    {
        #region Constructors

        public SetZoneAllocationPacket(int Address, MessageElement<PointSetting> Point, MessageElement<DomainCodes> Domain, uint Zone)
        {
            // The int address and the uint zone are converted implicitly into their standard
            // element types before they are joined into the payload.
            MessageElementStandard<AddressType> TheAddress = Address;
            MessageElementStandard<ZoneIdType> TheZone = Zone;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.SET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.ZONEALLOCATION;

            OnResponse += SetZoneAllocationPacket_OnResponse;

            // The order is address, point, domain, zone, the same sequence GetZoneAllocationPacket
            // reads from a reply.
            ByteString cmdPayload = serviceMode + sysConMode + TheAddress + Point + Domain + TheZone;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void SetZoneAllocationPacket_OnResponse(Packet TheResponse )
        {
            // Finishes on any reply without checking it.
            Finished = true;
            TriggerEvent(TheResponse);
        }

        #endregion
    }
}
