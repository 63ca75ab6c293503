/*
 * Builds a GET request for the panel's language packs and decodes each RETURN reply into a pack
 * number and a name, which it raises through TriggerEvent. The constructor writes the operating
 * code and then the variable code into the payload and records both as TheOp and TheJob. The
 * response handler reads those same fields back in the same order, moving a cursor past each
 * element by its width. An ACK reply marks the packet finished and raises a null event.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex.Commands

{
    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.LANGUAGEPACKS)]
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.LANGUAGEPACKS)]
    public class GetLanguagePacksPacket : Packet
    {
        // Language pack returned by the panel
        public struct Response
        {
            public uint LanguagePackNumber;
            public string Name;
        }
        public GetLanguagePacksPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            MessageElement<OperatingCodes> theop = OperatingCodes.GET;
            MessageElement<VariableCodes> thejob = VariableCodes.LANGUAGEPACKS;

            OnResponse += GetLanguagePacksPacket_OnResponse;
            ByteString tp = (byte[])theop + thejob;
            this.Payload.Add((byte[])tp);
            TheOp = theop;
            TheJob = thejob;
        }

        private void GetLanguagePacksPacket_OnResponse(Packet TheResponse)
        {
            List<byte> rp = TheResponse.Payload.GetCommand().ToList();
            int p = 0;
            // The operating code is read first, and p moves past its width so that each later
            // element is read from the right offset.
            MessageElement<OperatingCodes> op = rp.Skip(p).ToArray(); p += op.Width;
            switch ((OperatingCodes)op)
            {
                case OperatingCodes.RETURN:
                    MessageElement<VariableCodes> job = rp.Skip(p).ToArray(); p += job.Width;
                    if ((VariableCodes)job == VariableCodes.LANGUAGEPACKS)
                    {
                        MessageElementStandard<LanguagePackNumber> packno = rp.Skip(p).ToArray(); p += packno.Width;
                        // The name has no fixed width: every byte after the pack number is decoded
                        // as UTF-8 text.
                        Response thisresponse = new Response()
                        {
                            LanguagePackNumber = packno, 
                            Name = System.Text.Encoding.UTF8.GetString(rp.Skip(p).ToArray())
                        };
                        TriggerEvent(thisresponse);
                        // Only Acked is set here. Finished is set only in the ACK branch, so a
                        // RETURN reply does not end the packet.
                        Acked = true;
                    }
                    break;
                case OperatingCodes.ACK:
                    Finished = true;
                    // A null event, rather than a Response, tells listeners that the ACK arrived.
                    TriggerEvent(null);
                    break;
            }
        }
    }
}
