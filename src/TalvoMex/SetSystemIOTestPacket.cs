/*
 * Three requests that only report that a reply came back: a SET for the system IO test with no
 * further fields, a SET with ALL, and an acknowledged lamp test that is only an op code. Each adds
 * one command in transparent mode. On any reply, each raises its event with null and marks itself
 * finished.
 */
using SELTETIA;

using static TalvoMex.CIEComms;

namespace TalvoMex
{
    public class SetSystemIOTestPacket : Packet
    {
        public SetSystemIOTestPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.SET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMIOTEST;
            OnResponse += SetSystemIOTestPacket_OnResponse;

            // Only the op code and variable code are sent; unlike SetSystemIOTestAllPacket, no
            // type element follows.
            ByteString data = (ByteString)(byte[]) op_code + (byte[]) job_code;
            Payload.Add(data);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void SetSystemIOTestPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    public class SetSystemIOTestAllPacket : Packet
    {
        public SetSystemIOTestAllPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.SET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMIOTEST;
            MessageElement<OperatingCodes> type = OperatingCodes.ALL;
            OnResponse += SetSystemIOTestAllPacket_OnResponse;

            ByteString data = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) type;
            Payload.Add(data);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void SetSystemIOTestAllPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    public class LampTestPacket : Packet
    {
        public LampTestPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            // LAMPTEST is the op code itself, and no variable code is built, so TheJob is not
            // assigned in this class.
            MessageElement<OperatingCodes> op_code = OperatingCodes.LAMPTEST;
            OnResponse += LampTestPacket_OnResponse;

            // The whole command is the single op code element.
            ByteString data = (byte[]) op_code;
            Payload.Add(data);

            this.TheOp = op_code;
        }

        private void LampTestPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }
}
