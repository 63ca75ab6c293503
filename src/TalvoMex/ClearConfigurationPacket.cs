/*
 * Builds the packet that asks the panel to clear its configuration, optionally for one partition.
 * The response handler passes Ack or AckBusy to whoever registered through SetEvent. Both
 * constructors send in transparent mode.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class ClearConfigurationPacket : Packet
    {
        public ClearConfigurationPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> Temp = OperatingCodes.CLEARCONFIGURATION;
            Payload.Add(Temp);

            OnResponse += new Packet.ResponsePacketDelegate(ClearConfigurationPacket_OnResponse);
        }

        public ClearConfigurationPacket(SystemPartitionCodes partition)
        {
            MessageElement<SystemPartitionCodes> PartitionStream = partition;
            MessageElement<OperatingCodes> CommandStream = OperatingCodes.CLEARCONFIGURATION;
            TheOp = CommandStream;

            ThePacketMode = PacketMode.TransparentPacketMode;

            // The operating code and the partition code are joined into one byte string, so the
            // panel receives the operating code and then the partition code.
            ByteString bs = CommandStream + PartitionStream;
            Payload.Add(bs);
            
            OnResponse += new Packet.ResponsePacketDelegate(ClearConfigurationPacket_OnResponse);
        }

        void ClearConfigurationPacket_OnResponse(Packet TheResponse)
        {
            // Only Ack and AckBusy are passed on to the event handler. Any other reply type raises
            // no event.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(Payload.PayloadTypes.Ack);
            }
            else if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckBusy)
            {
                TriggerEvent(Payload.PayloadTypes.AckBusy);
            }
        }
    }
}
