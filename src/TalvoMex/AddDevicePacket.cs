/*
 * Builds a transparent-mode request that adds a device to a zone. It joins the operation code,
 * device type, address, domain, fixed-width ident, path, zone and point allocations into one
 * payload command, and passes any response straight on through TriggerEvent.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Add an existing Physical Device to a zone
    /// </summary>
    public class AddDevicePacket : Packet
    {


        public AddDevicePacket(MessageElement<DeviceTypeCodes> TheDeviceType, Address TheAddress, DomainCodes Domain, uint ZoneId, string TheIdent, Path ThePath, string PointAllocations)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.ADDDEVICE);
            var TheDomain = new MessageElement<DomainCodes>(Domain);
            var TheZone = new MessageElementStandard<ZoneIdType>(ZoneId);
            var Ident = new MessageElementStandard<DeviceIdent>(0);
            RetryLimit = 3;


            // The ident is forced to exactly Ident.Width characters: short values are left-padded
            // with '0' and long values keep only their rightmost characters. With a width of 4,
            // "7" becomes "0007" and "123456" becomes "3456".
            TheIdent = TheIdent.PadLeft(Ident.Width, '0');
            if (TheIdent.Length > Ident.Width) TheIdent = TheIdent.Substring(TheIdent.Length - Ident.Width, Ident.Width);

            ByteString TheData = TheOp + TheDeviceType + (string)TheAddress + TheDomain + TheIdent + (string)ThePath + TheZone + PointAllocations;

            Payload.Add(TheData);

            this.TheOp = TheOp;
            OnResponse += new ResponsePacketDelegate(AddDevicePacket_OnResponse);
        }

        void AddDevicePacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(TheResponse);
        }
    }
}
