/*
 * Requests the disablement setting of every zone with one GET ALL, and reports each zone's reply
 * separately. Each RETURN for ZONEDISABLEMENT with INDIVIDUAL scope is decoded into a Response and
 * raised. That RETURN path does not set Finished. A NAK sets Finished and raises null.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ZONEDISABLEMENT)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ZONEDISABLEMENT)]
    public class GetZoneDisablementAllPacket : Packet
    {
        public struct Response
        {
            public DomainCodes Domain;
            public uint ZoneId;
            /// <summary>
            /// This is true only when the setting element equals 1. Every other value reads as
            /// false.
            /// </summary>
            public bool Setting;
        }
        public GetZoneDisablementAllPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            MessageElement<OperatingCodes> Op = OperatingCodes.GET;
            MessageElement<VariableCodes> Job = VariableCodes.ZONEDISABLEMENT;
            MessageElement<OperatingCodes> Scope = OperatingCodes.ALL;
            OnResponse += GetZoneDisablementAllPacket_OnResponse;
            // The request has no address or domain, only opcode, variable and ALL scope.
            ByteString Bytes = (ByteString)(byte[])Op + (byte[])Job + (byte[])Scope;
            Payload.Add(Bytes);
        }

        private void GetZoneDisablementAllPacket_OnResponse(Packet TheResponse)
        {
            // The payload type is not checked here, so every response is parsed as a command.
            List<byte> Command = TheResponse.Payload.GetCommand().ToList();

            int BytesUsed = 0;
            MessageElement<OperatingCodes> Op = Command.Skip(BytesUsed).ToArray();
            BytesUsed += Op.Width;

            switch ((OperatingCodes)Op)
            {
                case OperatingCodes.RETURN:

                    MessageElement<VariableCodes> Variable = Command.Skip(BytesUsed).ToArray();
                    BytesUsed += Variable.Width;
                    if (Variable == VariableCodes.ZONEDISABLEMENT)
                    {
                        MessageElement<OperatingCodes> Scope = Command.Skip(BytesUsed).ToArray();
                        BytesUsed += Scope.Width;
                        // A per-zone reply carries INDIVIDUAL scope even though the request asked
                        // for ALL.
                        if (Scope == OperatingCodes.INDIVIDUAL)
                        {
                            Response TheResponseObj = new Response();

                            // In this reply the zone id comes before the domain, and the setting
                            // follows.
                            MessageElementStandard<ZoneIdType> ZoneId = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += ZoneId.Width;
                            TheResponseObj.ZoneId = ZoneId;
                            
                            MessageElement<DomainCodes> Domain = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += Domain.Width;
                            TheResponseObj.Domain = Domain;

                            MessageElementStandard<BoolSetting> Setting = Command.Skip(BytesUsed).ToArray();
                            TheResponseObj.Setting = Setting == 1;

                            TriggerEvent(TheResponseObj);
                        }
                    }

                    break;

                // A NAK is the only path in this handler that sets Finished.
                case OperatingCodes.NAK:
                    Finished = true;
                    TriggerEvent(null);
                    break;
            }
        }
    }
}
