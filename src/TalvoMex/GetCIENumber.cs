/*
 * Holds a request/response pair for the CIE number. GetCIENumberPacket sends a GET of the
 * CIENUMBER variable and decodes the returned value, while SetCIENumberPacket sends a SET carrying
 * a new number. Both are transparent-mode packets that build one payload entry by concatenating
 * message elements and record the operating and variable codes in TheOp and TheJob.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.CIENUMBER)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.CIENUMBER)]
    public class GetCIENumberPacket : Packet
    {
        public GetCIENumberPacket(Packet thePacket)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> jobCode = VariableCodes.CIENUMBER;

            OnResponse += new ResponsePacketDelegate(GetCIENumberPacket_OnResponse);
            ByteString command = (ByteString)(byte[])op + (byte[])jobCode;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        private void GetCIENumberPacket_OnResponse(Packet TheResponse)
        {
            // The reply is read left to right: ptr advances by each element's Width so the next
            // cast starts at the following field.
            List<byte> workingCopy = TheResponse.Payload.GetCommand().ToList();
            int ptr = 0;

            var op = (MessageElement<OperatingCodes>)workingCopy.Skip(ptr).ToArray();
            ptr += op.Width;

            if (op == OperatingCodes.RETURN)
            {
                var jobCode = (MessageElement<VariableCodes>)workingCopy.Skip(ptr).ToArray();
                ptr += jobCode.Width;

                if (jobCode == VariableCodes.CIENUMBER)
                {
                    var number = (MessageElementStandard<CIENumberType>)workingCopy.Skip(ptr).ToArray();
                    // The decoded element is passed on as a plain uint.
                    TriggerEvent((uint)number);
                    Finished = true;
                }
            }

            // Any reply that is not a RETURN of CIENUMBER falls through here, so the request still
            // completes, with null instead of a number.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }

    public class SetCIENumberPacket : Packet
    {
        public SetCIENumberPacket(uint Number)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> jobCode = VariableCodes.CIENUMBER;
            MessageElementStandard<CIENumberType> number = Number;

            // The SET payload is operating code, variable code, then the number encoded as a
            // CIENumberType element.
            ByteString command = (ByteString)(byte[])op + (byte[])jobCode + (byte[])number;

            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }
    }
}
