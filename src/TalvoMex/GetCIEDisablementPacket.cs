/*
 * Builds two one-shot command packets for the CIE disablement variable. One carries the GET
 * operating code and the other the SET code, and each is followed by the variable code and nothing
 * else. Each constructor writes the joined bytes as the payload and records the op and job codes.
 * Each response handler raises the packet's event with no data and marks the packet finished, so
 * callers learn only that a reply arrived, not what it held.
 */
using SELTETIA;
using TalvoMex;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    /// <summary>
    /// These attributes mark this class for responses whose op code is RETURN or SET and whose
    /// variable is CIEDISABLEMENT.
    /// </summary>
    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.CIEDISABLEMENT)]
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.CIEDISABLEMENT)]
    public class GetCIEDisablementPacket : Packet
    {

        public GetCIEDisablementPacket()
        {
            //This packet is a command packet
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> operatingCode = OperatingCodes.GET;
            MessageElement<VariableCodes> variableCode = VariableCodes.CIEDISABLEMENT;

            OnResponse += GetCIEDisablementPacket_OnResponse;
            // The payload is the op code bytes followed by the variable code bytes, with no value
            // after them.
            SELTETIA.ByteString PacketPayload = (SELTETIA.ByteString)(byte[])operatingCode + (byte[])variableCode;

            //Clean, and build a new transmission packet into the message packet
            Payload.Add((byte[])PacketPayload);
            TheOp = operatingCode;
            TheJob = variableCode;
        }

        private void GetCIEDisablementPacket_OnResponse(Packet TheResponse)
        {
            // The event gets null because the response content is not parsed here.
            TriggerEvent(null);

            Finished = true;
        }

    }

    public class SetCIEDisablementPacket : Packet
    {

        public SetCIEDisablementPacket()
        {
            //This packet is a command packet
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> operatingCode = OperatingCodes.SET;
            MessageElement<VariableCodes> variableCode = VariableCodes.CIEDISABLEMENT;

            OnResponse += SetCIEDisablementPacket_OnResponse;
            SELTETIA.ByteString PacketPayload = (SELTETIA.ByteString)(byte[])operatingCode + (byte[])variableCode;

            //Clean, and build a new transmission packet into the message packet
            Payload.Add((byte[])PacketPayload);
            TheOp = operatingCode;
            TheJob = variableCode;
        }

        /// <summary>
        /// Works like the GET handler above: the reply is not read, and the event carries null.
        /// </summary>
        private void SetCIEDisablementPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);

            Finished = true;
        }

    }
}
