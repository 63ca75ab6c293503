/*
 * Requests the LED data variable with a payload holding only the op and job codes, and returns
 * everything after those codes in the reply as raw bytes. The handler reads the op and then the
 * job, advancing a pointer by each element's width. Only a RETURN/LEDDATA reply raises the event
 * and finishes the packet. An AckDis reply raises the event with null instead.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.LEDDATA)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.LEDDATA)]
    public class GetLedDataPacket : Packet
    {
        public GetLedDataPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            Waitable = true;

            MessageElement<OperatingCodes> theOp = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.LEDDATA;

            OnResponse += GetLedDataPacket_OnResponse;

            ByteString theCommand = theOp + theJob;
            Payload.Add(theCommand);
            TheOp = theOp;
            TheJob = theJob;
        }

        private void GetLedDataPacket_OnResponse(Packet TheResponse)
        {
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
            {
                TriggerEvent(null);
                Acked = true;
                Finished = true;
                return;
            }

            MessageElement<OperatingCodes> theOp;
            MessageElement<VariableCodes> theJob;
            
            List<byte> TheData = TheResponse.Payload.GetCommand().ToList();

            int Pointer = 0;

            theOp = TheData.Skip(Pointer).ToArray();
            Pointer += theOp.Width;
            if ((OperatingCodes)theOp == OperatingCodes.RETURN)
            {
                theJob = TheData.Skip(Pointer).ToArray();
                Pointer += theJob.Width;
                if ((VariableCodes)theJob == VariableCodes.LEDDATA)
                {
                        // For example, if op and job together take 4 bytes of a 20-byte reply,
                        // bytes 4 to 19 (16 bytes) are passed on; a reply with nothing after the
                        // job yields an empty array, not null.
                        TriggerEvent(TheData.GetRange(Pointer, TheData.Count - Pointer).ToArray());
                        Acked = true;
                        Finished = true;
                }
            }
        }
    }
}
