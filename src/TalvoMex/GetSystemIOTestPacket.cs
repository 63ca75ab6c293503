/*
 * Two GET requests for the system IO test: one carries INDIVIDUAL after the op and variable codes,
 * and the other carries ALL. Both send without acknowledgement in transparent mode. On any reply,
 * each raises its event with null and marks itself finished, so neither one decodes the reply
 * content.
 */
using SELTETIA;

using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SYSTEMIOTEST)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SYSTEMIOTEST)]
    public class GetSystemIOTestIndividualPacket : Packet
    {
        public GetSystemIOTestIndividualPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.GET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMIOTEST;
            MessageElement<OperatingCodes> type = OperatingCodes.INDIVIDUAL;
            OnResponse += GetSystemIOTestIndividualPacket_OnResponse;

            // The command is the op code, the variable code, then INDIVIDUAL; no further fields
            // follow.
            ByteString command = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) type;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        /// <summary>
        /// The reply content is not read; listeners only learn that some reply arrived.
        /// </summary>
        private void GetSystemIOTestIndividualPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SYSTEMIOTEST)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SYSTEMIOTEST)]
    public class GetSystemIOTestAllPacket : Packet
    {
        public GetSystemIOTestAllPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.GET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMIOTEST;
            MessageElement<OperatingCodes> type = OperatingCodes.ALL;
            OnResponse += GetSystemIOTestAllPacket_OnResponse;

            // Same as the individual request, except that the final element is ALL.
            ByteString command = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) type;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void GetSystemIOTestAllPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }
}
