using static TalvoMex.CIEComms;

namespace TalvoMex
{
    /// <summary>
    /// Ends a run of configuration SETs (ENDOFDATA). The panel answers with an Ack, and the reply
    /// packet is passed on as it came.
    /// </summary>
    public class SetEndOfDataPacket : Packet
    {
        public SetEndOfDataPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> op = OperatingCodes.ENDOFDATA;

            OnResponse += new ResponsePacketDelegate(SetEndOfDataPacket_OnResponse);
            Payload.Add(op);

            TheOp = op;
        }

        private void SetEndOfDataPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
