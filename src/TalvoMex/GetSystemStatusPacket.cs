/*
 * Builds a command packet that asks for system status by sending the GET code followed by the
 * SYSTEMSTATUS variable code. Its response handler raises the event with null data and sets
 * Finished, so the content of the reply is not read here.
 */
using TalvoMex;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SYSTEMSTATUS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SYSTEMSTATUS)]
    public class GetSystemStatusPacket : Packet
    {

        public GetSystemStatusPacket()
        {
            //This packet is a command packet
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> operatingCode = OperatingCodes.GET;
            MessageElement<VariableCodes> variableCode = VariableCodes.SYSTEMSTATUS;

            OnResponse += GetSystemStatusPacket_OnResponse;
            // Only two elements are sent; no index or value follows them.
            SELTETIA.ByteString PacketPayload = (SELTETIA.ByteString)(byte[])operatingCode + (byte[])variableCode;

            //Clean, and build a new transmission packet into the message packet
            Payload.Add((byte[])PacketPayload);
            TheOp = operatingCode;
            TheJob = variableCode;
        }

        private void GetSystemStatusPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);

            Finished = true;
        }
    }
}
