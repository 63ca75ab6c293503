/*
 * Asks for one zone's alarm test state and decodes the reply. The constructor stores the zone and
 * domain and sends GET, the variable code, INDIVIDUAL, the zone and the domain. The reply handler
 * reads the same elements back in order using a running byte offset. Only when the op code is
 * RETURN, the variable and type match, and the echoed zone and domain equal the sent ones does it
 * read three settings, fill a Response and raise the event. Any other reply leaves the packet
 * unfinished without an event.
 */
using System.Collections.Generic;
using System.Linq;

using SELTETIA;

using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ZONEALARMTEST)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ZONEALARMTEST)]
    public class GetZoneAlarmTestIndividualPacket : Packet
    {
        /// <summary>
        /// Every field must be assigned before rep is passed on, because rep is declared without
        /// new; a new field needs a matching assignment in the handler.
        /// </summary>
        public struct Response
        {
            public DomainCodes Domain;
            public uint ZoneId;
            public ZoneTestCodes Setting;
            public ZoneTestSounderCodes IncSounders;
            public ZoneTestCallpointCodes IncCallpoints;
        }

        /// <summary>
        /// Used only to match the reply to this request.
        /// </summary>
        private readonly DomainCodes SentDomain;
        private readonly uint SentZoneId;

        public GetZoneAlarmTestIndividualPacket(MessageElement<DomainCodes> Domain, MessageElementStandard<ZoneIdType> ZoneId)
        {
            SentDomain = Domain;
            SentZoneId = ZoneId;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.GET;
            MessageElement<VariableCodes> job_code = VariableCodes.ZONEALARMTEST;
            MessageElement<OperatingCodes> type = OperatingCodes.INDIVIDUAL;
            OnResponse += GetZoneAlarmTestIndividualPacket_OnResponse;

            ByteString command = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) type + (byte[]) ZoneId + (byte[]) Domain;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }

        private void GetZoneAlarmTestIndividualPacket_OnResponse(Packet TheResponse)
        {
            List<byte> Cmd = TheResponse.Payload.GetCommand().ToList();
            // Running byte offset; each element is read from here and then skipped by its Width.
            int point = 0;

            MessageElement<OperatingCodes> top = Cmd.Skip(point).ToArray();
            point += top.Width;

            if ((OperatingCodes)top == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> tjc = Cmd.Skip(point).ToArray();
                point += tjc.Width;

                if ((VariableCodes)tjc == VariableCodes.ZONEALARMTEST)
                {
                    MessageElement<OperatingCodes> ttype = Cmd.Skip(point).ToArray();
                    point += ttype.Width;

                    if ((OperatingCodes)ttype == OperatingCodes.INDIVIDUAL)
                    {
                        MessageElementStandard<ZoneIdType> tznid = Cmd.Skip(point).ToArray();
                        point += tznid.Width;

                        MessageElement<DomainCodes> tdom = Cmd.Skip(point).ToArray();
                        point += tdom.Width;

                        if (SentZoneId == tznid && SentDomain == tdom)
                        {
                            // Three settings follow the zone and domain, in this order: test
                            // setting, sounders, callpoints.
                            MessageElementStandard<BoolSetting> set = Cmd.Skip(point).ToArray();
                            point += set.Width;

                            MessageElementStandard<BoolSetting> sounders = Cmd.Skip(point).ToArray();
                            point += sounders.Width;

                            MessageElementStandard<BoolSetting> callpoints = Cmd.Skip(point).ToArray();
                            point += callpoints.Width;

                            Response rep;

                            rep.Domain = tdom;
                            rep.ZoneId = tznid;
                            // Only a value of exactly 1 maps to 1; 0, 2 or any other value becomes
                            // 0.
                            rep.Setting = (ZoneTestCodes)((uint)set == 1 ? 1 : 0);
                            rep.IncSounders = (ZoneTestSounderCodes)((uint)sounders == 1 ? 1 : 0);
                            rep.IncCallpoints = (ZoneTestCallpointCodes)((uint)callpoints == 1 ? 1 : 0);

                            TriggerEvent(rep);
                            Finished = true;
                        }
                    }
                }
            }
        }
    }
}
