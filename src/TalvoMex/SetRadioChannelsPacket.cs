/*
 * Sends SET RADIOCHANNELS for one signal path with five channel values. Whatever the panel replies
 * finishes the packet, and the reply is passed to the event handler unchanged.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetRadioChannelsPacket : Packet
    {
        public SetRadioChannelsPacket(SignalPathCodes ThePath, uint Channel1, uint Channel2, uint Channel3, uint Channel4, uint Channel5)
        {
            MessageElement<SignalPathCodes> ThePathElement = ThePath;

            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.SET;
            MessageElement<VariableCodes> CommandStream = VariableCodes.RADIOCHANNELS;

            MessageElementStandard<RadioChannelType> RadioChannel1Stream = Channel1;
            MessageElementStandard<RadioChannelType> RadioChannel2Stream = Channel2;
            MessageElementStandard<RadioChannelType> RadioChannel3Stream = Channel3;
            MessageElementStandard<RadioChannelType> RadioChannel4Stream = Channel4;
            MessageElementStandard<RadioChannelType> RadioChannel5Stream = Channel5;

            // The wire order is the operating code, the command, the signal path, then channels
            // one to five. Each channel is encoded at the RadioChannelType width.
            ByteString bs = OpStream + CommandStream + ThePathElement + RadioChannel1Stream + RadioChannel2Stream + RadioChannel3Stream + RadioChannel4Stream + RadioChannel5Stream;
            Payload.Add(bs);
            TheOp = OpStream;
            TheJob = CommandStream;
            OnResponse += new Packet.ResponsePacketDelegate(SetRadioChannelsPacket_OnResponse);
        }

        void SetRadioChannelsPacket_OnResponse(Packet TheResponse)
        {
            // No payload type is checked here. Acks and rejections both reach the caller as the
            // raw response packet.
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
