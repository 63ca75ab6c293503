/*
 * Requests and changes the system walk test state. The Get packets send GET with INDIVIDUAL plus
 * zone and domain, or with ALL only. SetSystemWalkTestPacket sends SET with zone, domain and a 0
 * or 1 setting, and SetSystemWalkTestAllPacket sends SET with ALL. Each packet raises its event
 * with null on any reply. SetSystemWalkTest wraps the set packet: its constructor sends at once on
 * the given comms stream, and its reply handler closes the port and reports true only for an Ack.
 */
using SELTETIA;

using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SYSTEMWALKTEST)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SYSTEMWALKTEST)]
    public class GetSystemWalkTestIndividualPacket : Packet
    {
        public GetSystemWalkTestIndividualPacket(int Zone, MessageElement<DomainCodes> Domain)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.GET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMWALKTEST;
            MessageElement<OperatingCodes> type = OperatingCodes.INDIVIDUAL;
            // Zone is cast to uint without a range check; in the default unchecked context, -1
            // would become 4294967295.
            MessageElementStandard<ZoneIdType> zone = (uint)Zone;
            OnResponse += GetSystemWalkTestIndividualPacket_OnResponse;

            // The order is op, variable, INDIVIDUAL, zone, domain.
            ByteString command = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) type + (byte[]) zone + (byte[]) Domain;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void GetSystemWalkTestIndividualPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SYSTEMWALKTEST)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SYSTEMWALKTEST)]
    public class GetSystemWalkTestAllPacket : Packet
    {
        public GetSystemWalkTestAllPacket(MessageElement<DomainCodes> Domain, bool setting)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.GET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMWALKTEST;
            MessageElement<OperatingCodes> type = OperatingCodes.ALL;
            OnResponse += GetSystemWalkTestAllPacket_OnResponse;

            // Only the op code, the variable code and ALL are sent.
            ByteString command = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) type;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void GetSystemWalkTestAllPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    /// <summary>
    /// Sends one set packet during construction and reports the outcome through OnCompleted.
    /// </summary>
    public class SetSystemWalkTest : CIEComms
    {
        public delegate void SetWalkTestResultDelegate(bool result);
        public event SetWalkTestResultDelegate OnCompleted;

        private readonly ICommsStream _TheComms;
        public SetSystemWalkTest(ICommsStream TheComms, uint zone, DomainCodes Domain, bool setting)
        {
            // A null stream throws before any packet is built or sent.
            _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);

            SetSystemWalkTestPacket packet = new SetSystemWalkTestPacket(zone, Domain, setting);
            packet.OnResponse += Test_OnResponse;
            _TheComms.SendPacket(packet, false);
        }

        private void Test_OnResponse(Packet TheResponse)
        {
            // The port is closed on every reply, whether it is an Ack or not.
            _TheComms.CloseCommsPort();

            // Only an Ack payload counts as success; any other payload type reports false.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
                OnCompleted?.Invoke(true);
            else
                OnCompleted?.Invoke(false);
        }
    }

    public class SetSystemWalkTestPacket : Packet
    {
        public SetSystemWalkTestPacket(uint zone, DomainCodes Domain, bool setting)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // Ackable is true here, while the get packets set it to false.
            Ackable = true;

            MessageElement<OperatingCodes> op_code = OperatingCodes.SET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMWALKTEST;
            MessageElementStandard<ZoneIdType> Zone = zone;
            MessageElement<DomainCodes> domain = Domain;
            // true is sent as 1 and false as 0.
            MessageElementStandard<BoolSetting> set = setting ? (uint)1 : 0;
            OnResponse += SetSystemWalkTestPacket_OnResponse;
 
            // The order is op, variable, zone, domain, setting, with no INDIVIDUAL element.
            ByteString command = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) Zone + (byte[]) domain + (byte[]) set;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void SetSystemWalkTestPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }

    public class SetSystemWalkTestAllPacket : Packet
    {
        public SetSystemWalkTestAllPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.SET;
            MessageElement<VariableCodes> job_code = VariableCodes.SYSTEMWALKTEST;
            MessageElement<OperatingCodes> type = OperatingCodes.ALL;
            OnResponse += SetSystemWalkTestAllPacket_OnResponse;

            // Carries no zone, domain or setting; only the op code, the variable code and ALL.
            ByteString command = (ByteString)(byte[])op_code + (byte[])job_code + (byte[])type;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void SetSystemWalkTestAllPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }
}
