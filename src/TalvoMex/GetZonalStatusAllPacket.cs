/*
 * Builds a command packet that requests zonal status for all zones by sending GET, then
 * ZONALSTATUS, then the ALL operating code as a qualifier. The response handler only raises the
 * event with null and marks the packet finished.
 */
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ZONALSTATUS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ZONALSTATUS)]
    public class GetZonalStatusAllPacket : Packet
    {

        public GetZonalStatusAllPacket()
        {
            //This packet is a command packet
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> operatingCode = OperatingCodes.GET;
            MessageElement<VariableCodes> variableCode = VariableCodes.ZONALSTATUS;
            // This second operating code goes after the variable code as a qualifier, but only the
            // first op code is stored in TheOp.
            MessageElement<OperatingCodes> operatingCodeSecond = OperatingCodes.ALL;

            OnResponse += GetZonalStatusAllPacket_OnResponse;
            SELTETIA.ByteString PacketPayload = (SELTETIA.ByteString)(byte[])operatingCode + (byte[])variableCode + (byte[])operatingCodeSecond;

            //Clean, and build a new transmission packet into the message packet
            Payload.Add((byte[])PacketPayload);
            TheOp = operatingCode;
            TheJob = variableCode;
        }

        private void GetZonalStatusAllPacket_OnResponse(Packet TheResponse)
        {
            // The reply's zone data is not parsed, so listeners receive null.
            TriggerEvent(null);

            Finished = true;
        }
    }
}
