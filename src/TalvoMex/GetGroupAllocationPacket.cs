/*
 * Builds a GET GROUPALLOCATION request for one address, point and domain, and parses the matching
 * RETURN reply into a Response holding those three values plus a group id. The constructor keeps
 * the sent values, builds the payload in the order opcode, variable, address, point, domain, and
 * subscribes the handler to OnResponse. The handler walks the reply bytes with a running index. It
 * raises the result only when the opcode, the variable and all three keys match the request. Any
 * other reply raises a null event, and both paths leave the packet Finished.
 */
using System;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;
namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.GROUPALLOCATION)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.GROUPALLOCATION)]
    public class GetGroupAllocationPacket : Packet
    {
        /// <summary>
        /// Kept so the handler can reject a reply whose address, point or domain differ from this
        /// request's.
        /// </summary>
        private readonly MessageElement<AddressType> SentAddress;
        private readonly MessageElement<DomainCodes> SentDomain;
        private readonly MessageElement<PointSetting> SentPoint;
        public GetGroupAllocationPacket(MessageElement<AddressType> Address,
            MessageElement<PointSetting> Point, MessageElement<DomainCodes> Domain)
        {
            SentDomain = Domain;
            SentAddress = Address;
            SentPoint = Point;
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the GET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.GET;
            MessageElement<VariableCodes> sent_var = VariableCodes.GROUPALLOCATION;

            OnResponse += GetGroupAllocationPacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var + Address + Point + Domain;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        private void GetGroupAllocationPacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN GROUPALLOCATION <ADDRESS><POINT><DOMAIN><GROUPID>
            //

            // Response structure
            Response result;
            //Use the common response parser [OP] [JOB] [DATA OF ANY LENGTH]
            MessageElement<OperatingCodes> o;
            MessageElement<VariableCodes> j;

            MessageElementStandard<AddressType> address;
            MessageElement<DomainCodes> domain;
            MessageElement<GroupIdType> group_id;
            MessageElement<PointSetting> point;

            var RawData = TheResponse.Payload.GetCommand().ToList(); //We need all of the data that made this packet

            int Index = 0; //index within the RawData

            // Each element is read from the bytes left after Index, and Index then moves on by
            // that element's Width, so the next element starts right after it.
            o = RawData.Skip(Index).ToArray();
            Index += o.Width;
            if ((OperatingCodes)o == OperatingCodes.RETURN)
            {
                j = RawData.Skip(Index).ToArray();
                Index += j.Width;

                if ((VariableCodes)j == VariableCodes.GROUPALLOCATION)
                {
                    address = RawData.Skip(Index).ToArray();
                    Index += address.Width;

                    // Fields come back in the same order the constructor sent them: address, then
                    // point, then domain.
                    point = RawData.Skip(Index).ToArray();
                    Index += point.Width;

                    domain = RawData.Skip(Index).ToArray();
                    Index += domain.Width;

                    // Each key is compared as an int; a reply for another address, point or domain
                    // skips this block and falls through to the null event below.
                    if (
                        (int)address == (int)this.SentAddress &&
                        (int)domain == (int)this.SentDomain &&
                        (int)point == (int)this.SentPoint
                        )
                    {
                        //
                        // This is our packet!
                        //
                        group_id = RawData.Skip(Index).ToArray();

                        result.Address = address;
                        result.Domain = domain;
                        result.Point = point;
                        result.GroupID = group_id;

                        this.TriggerEvent(result);
                        Finished = true;
                    }
                }
            }
            // Reached with Finished still false when the opcode, variable or keys did not match,
            // so the caller still gets an event, carrying null.
            if (!Finished) //Nothing suitable received
            {
                this.TriggerEvent(null);
                Finished = true;
            }
        }
        public struct Response
        {
            public int Address;
            public int Domain;
            public int Point;
            public int GroupID;
        }
    }
}
