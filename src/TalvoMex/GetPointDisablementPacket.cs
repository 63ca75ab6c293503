/*
 * Builds a GET request for one point's disablement state and decodes the matching RETURN reply
 * into a GetPointDisablement result. The constructor records the address, point and domain it
 * sends, then writes the op code, variable code, address, point and domain into one command. When
 * a reply arrives, the handler walks the reply bytes with a running offset. It checks the op code,
 * the variable code and the echoed address, point and domain against the sent values, and only
 * then reads the setting and remaining time and raises the event. An empty reply raises the event
 * with null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using SELTETIA;

using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.POINTDISABLEMENT)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.POINTDISABLEMENT)]
    public class GetPointDisablementPacket : Packet
    {
        /// <summary>
        /// Decoded reply; TheTime stays at zero when the time field does not parse as a whole
        /// number of minutes.
        /// </summary>
        public struct GetPointDisablement
        {
            public MessageElement<DomainCodes> Domain;
            public MessageElementStandard<AddressType> Address;
            public MessageElementStandard<PointSetting> Point;
            public MessageElementStandard<BoolSetting> TheSetting;
            public TimeSpan TheTime;
        }

        /// <summary>
        /// Kept so the reply handler can ignore replies for another address, point or domain;
        /// filled through the elements' implicit conversions.
        /// </summary>
        private readonly DomainCodes SentDomain;
        private readonly uint SentAddress;
        private readonly uint SentPoint;

        public GetPointDisablementPacket(MessageElement<DomainCodes> Domain, MessageElementStandard<AddressType> Address, MessageElementStandard<PointSetting> Point)
        {
            SentDomain = Domain;
            SentAddress = Address;
            SentPoint = Point;

            ThePacketMode = PacketMode.TransparentPacketMode;
            RetryLimit = 3;
            Ackable = false;

            MessageElement<OperatingCodes> op_code = OperatingCodes.GET;
            MessageElement<VariableCodes> job_code = VariableCodes.POINTDISABLEMENT;
            OnResponse += GetPointDisablementPacket_OnResponse;

            // The field order here (address, point, domain) is the order the handler expects back
            // in the reply.
            ByteString command = (ByteString)(byte[]) op_code + (byte[]) job_code + (byte[]) Address + (byte[]) Point + (byte[]) Domain;
            Payload.Add(command);

            this.TheOp = op_code;
            this.TheJob = job_code;
        }


        private void GetPointDisablementPacket_OnResponse(Packet TheResponse)
        {
            // No commands means no reply arrived after retries; null tells listeners there is no
            // result.
            if (TheResponse.Payload.NumberOfCommands == 0)
            {
                // return null for time outs + retries
                TriggerEvent(null);
                Finished = true;
                return;
            }

            GetPointDisablement Result = new GetPointDisablement();
            List<byte> Cmd = TheResponse.Payload.GetCommand().ToList();
            // Byte offset into Cmd; each element is read from the bytes at the offset, and then
            // the offset moves past its Width.
            int point = 0;

            MessageElement<OperatingCodes> top = Cmd.Skip(point).ToArray();
            point += top.Width;

            if ((OperatingCodes)top == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> tjc = Cmd.Skip(point).ToArray();
                point += tjc.Width;

                if ((VariableCodes)tjc == VariableCodes.POINTDISABLEMENT)
                {
                    MessageElementStandard<AddressType> ta = Cmd.Skip(point).ToArray();
                    point += ta.Width;

                    MessageElementStandard<PointSetting> tp = Cmd.Skip(point).ToArray();
                    point += tp.Width;

                    MessageElement<DomainCodes> td = Cmd.Skip(point).ToArray();
                    point += td.Width;

                    // Any mismatch here or in the codes above leaves the packet unfinished with no
                    // event raised.
                    if (ta == SentAddress && td == SentDomain && tp == SentPoint)
                    {
                        MessageElementStandard<BoolSetting> s = Cmd.Skip(point).ToArray();
                        point += s.Width;

                        Result.TheTime = new TimeSpan(0, 0, 0);
                        // Used only for its Width, the length of the time field.
                        MessageElementStandard<DeviceDisablementTimeType> time_t = 0;
                        int timeInMin;

                        // The time field is text digits: if it holds 15, TheTime is 15 minutes.
                        // List.GetRange throws when fewer than Width bytes remain.
                        if (Int32.TryParse(Encoding.UTF8.GetString(Cmd.GetRange(point, time_t.Width).ToArray()), out timeInMin))
                            Result.TheTime = TimeSpan.FromMinutes(timeInMin);

                        Result.Domain = td;
                        Result.Address = ta;
                        Result.Point = tp;
                        Result.TheSetting = s;
                        TriggerEvent(Result);
                        Finished = true;
                    }
                }
            }
        }
    }
}
