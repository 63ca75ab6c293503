/*
 * Queries the panel for its five radio channel values. When a RETURN/RADIOCHANNELS reply arrives,
 * it decodes the channels in order from the reply bytes, packs them into a RadioChannels struct
 * and raises that as the event data. Any other reply raises null. Either way the packet ends
 * Finished, so the caller gets exactly one event per parsed reply.
 */
using System.Linq;

using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.RADIOCHANNELS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.RADIOCHANNELS)]
    public class GetRadioChannelsPacket : Packet
    {

        /// <summary>
        /// Holds one decoded value per channel, in the order the panel sends them.
        /// </summary>
        public struct RadioChannels
        {
            public MessageElementStandard<RadioChannelType> Channel1Value;
            public MessageElementStandard<RadioChannelType> Channel2Value;
            public MessageElementStandard<RadioChannelType> Channel3Value;
            public MessageElementStandard<RadioChannelType> Channel4Value;
            public MessageElementStandard<RadioChannelType> Channel5Value;
        }

        public GetRadioChannelsPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.GET;
            MessageElement<VariableCodes> CommandStream = VariableCodes.RADIOCHANNELS;
            OnResponse += new ResponsePacketDelegate(GetRadioChannelsPacket_OnResponse);

            ByteString bs = OpStream + CommandStream;
            Payload.Add(bs);
            TheOp = OpStream;
            TheJob = CommandStream;
        }

        void GetRadioChannelsPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> OpStream = OperatingCodes.ERROR;
            MessageElement<VariableCodes> CommandStream = VariableCodes.NONE;
            MessageElementStandard<RadioChannelType> RadioChannel1Stream;
            MessageElementStandard<RadioChannelType> RadioChannel2Stream;
            MessageElementStandard<RadioChannelType> RadioChannel3Stream;
            MessageElementStandard<RadioChannelType> RadioChannel4Stream;
            MessageElementStandard<RadioChannelType> RadioChannel5Stream;
            RadioChannels Channels = new RadioChannels();

            var list = TheResponse.Payload.GetCommand().ToList();
            int arrayPosition = 0;

            // The Width of the placeholder ERROR element decides how many bytes are taken, so the
            // element's Width depends only on its type and not on its initial value.
            OpStream = list.Skip(arrayPosition).Take(OpStream.Width).ToArray();
            arrayPosition += OpStream.Width;

            if ((OperatingCodes)OpStream == OperatingCodes.RETURN)
            {
                CommandStream = list.Skip(arrayPosition).Take(CommandStream.Width).ToArray();
                arrayPosition += CommandStream.Width;

                if ((VariableCodes)CommandStream == VariableCodes.RADIOCHANNELS)
                {
                    // Each channel is converted from the remaining bytes, and the position moves
                    // on by that element's Width. For example, with a channel Width of 2, the
                    // channels start at offsets p, p+2, p+4, p+6 and p+8 after the two codes.
                    RadioChannel1Stream = list.Skip(arrayPosition).ToArray();
                    arrayPosition += RadioChannel1Stream.Width;

                    RadioChannel2Stream = list.Skip(arrayPosition).ToArray();
                    arrayPosition += RadioChannel2Stream.Width;

                    RadioChannel3Stream = list.Skip(arrayPosition).ToArray();
                    arrayPosition += RadioChannel3Stream.Width;

                    RadioChannel4Stream = list.Skip(arrayPosition).ToArray();
                    arrayPosition += RadioChannel4Stream.Width;

                    // The position is not advanced after the fifth channel because nothing further
                    // is read.
                    RadioChannel5Stream = list.Skip(arrayPosition).ToArray();

                    Channels.Channel1Value = RadioChannel1Stream;
                    Channels.Channel2Value = RadioChannel2Stream;
                    Channels.Channel3Value = RadioChannel3Stream;
                    Channels.Channel4Value = RadioChannel4Stream;
                    Channels.Channel5Value = RadioChannel5Stream;

                    TriggerEvent(Channels);
                    Finished = true;
                }
            }
            // A reply whose operating code is not RETURN, such as a SET reply, or whose command is
            // not RADIOCHANNELS, produces a null event.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
