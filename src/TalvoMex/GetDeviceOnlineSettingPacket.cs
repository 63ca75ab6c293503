using System;
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.DEVICEONLINE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.DEVICEONLINE)]
    public class GetDeviceOnlineSettingPacket : Packet
    {
        /// <summary>
        /// The request's address and domain are kept so that replies for other devices are ignored.
        /// </summary>
        private readonly UInt32 SentAddress;
        private readonly DomainCodes SentDomainCode;

        /// <summary>
        /// Asks for one device's online state and its near and far signal levels.
        /// </summary>
        public GetDeviceOnlineSettingPacket(MessageElementStandard<AddressType> Address, MessageElement<DomainCodes> Domain)
        {
            SentAddress = Address;
            SentDomainCode = Domain;
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            // Unlike the other requests here, this one is not ackable. An AckDis reply is handled
            // at the top of the response handler.
            Ackable = false;

            //This packet sends the GET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.GET;
            MessageElement<VariableCodes> sent_var = VariableCodes.DEVICEONLINE;

            OnResponse += GetDeviceOnlineSettingPacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var + Address + Domain;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        private void GetDeviceOnlineSettingPacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN DEVICEONLINE <ADDRESS><DOMAIN><STATE>[<LEVELNEAR>]<LEVELFAR>
            //

            // Response structure
            Response result;
            //Use the common response parser [OP] [JOB] [DATA OF ANY LENGTH]
            MessageElement<OperatingCodes> o;
            MessageElement<VariableCodes> j;

            MessageElementStandard<AddressType> address;
            MessageElement<DomainCodes> domain;
            MessageElement<StateSetting> state;
            MessageElementStandard<SignalLevel> level_near = 0;
            MessageElementStandard<SignalLevel> level_far = 0;

            // Check for ack

            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
            {
                this.TriggerEvent(null);
                Acked = true;
                Finished = true;
                return;
            }

            //We need to parse the entire payload for this
            List<byte> RawData = TheResponse.Payload.GetCommand().ToList();

            //Start from the first byte
            int ByteIndex = 0;

            o = RawData.Skip(ByteIndex).ToArray();
            ByteIndex += o.Width;
            if ((OperatingCodes)o == OperatingCodes.RETURN)
            {
                j = RawData.Skip(ByteIndex).ToArray();
                ByteIndex += j.Width;

                if ((VariableCodes)j == VariableCodes.DEVICEONLINE)
                {
                    address = RawData.Skip(ByteIndex).ToArray();
                    ByteIndex += address.Width;
                    domain = RawData.Skip(ByteIndex).ToArray();
                    ByteIndex += domain.Width;
                    // A reply counts as ours only if it echoes the same address and domain. A
                    // reply for another device falls through and ends the request with null.
                    if ((uint)address == SentAddress && (DomainCodes)domain == SentDomainCode)
                    {
                        state = RawData.Skip(ByteIndex).ToArray();
                        ByteIndex += state.Width;
                        // The optional near level is read only when both levels fit. Levels are
                        // read at their fixed width with GetRange, so a reply cut short throws
                        // instead of giving partial levels.
                        if (RawData.Count - ByteIndex >= level_near.Width + level_far.Width)
                        {
                            level_near = RawData.GetRange(ByteIndex, level_near.Width).ToArray();
                            ByteIndex += level_near.Width;
                        }
                        level_far = RawData.GetRange(ByteIndex, level_far.Width).ToArray();

                        result.Domain = domain;
                        result.Address = address;
                        result.State = state;
                        result.LevelNear = level_near;
                        result.LevelFar = level_far;
                        // This is the local time at parse, not a time sent by the panel.
                        result.TimeStamp = DateTime.Now;

                        this.TriggerEvent(result);
                        Acked = true;
                        Finished = true;
                    }
                }
            }
            if (!Finished)
            {
                this.TriggerEvent(null);
                Finished = true;
            }
        }
        /// <summary>
        /// Every field except TimeStamp is an int converted from the matching message element.
        /// </summary>
        public struct Response
        {
            public int Domain;
            public int Address;
            public DateTime TimeStamp;
            public int State;
            public int LevelNear;
            public int LevelFar;
        }
    }
}
