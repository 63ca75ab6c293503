/*
 * Builds and decodes the input-type commands for an address and point in a domain.
 * GetInputTypePacket sends a GET, keeps the domain, address and point it asked for, and on the
 * reply decodes a RETURN INPUTTYPE command. It raises an InputTypeResponse only when the echoed
 * address, point and domain match what was sent. SetInputTypePacket sends a SET with the new type
 * and passes whatever reply arrives straight to its listeners. Both build a single command as a
 * concatenation of message elements, so the order of the + operands is the field order on the
 * wire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.INPUTTYPE)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.INPUTTYPE)]
    public class GetInputTypePacket : Packet
    {
        /// <summary>
        /// Copies of the request arguments, kept so the reply handler can reject a reply that
        /// echoes a different address, point or domain.
        /// </summary>
        private readonly int SentAddress;
        private readonly int SentPoint;
        private readonly DomainCodes SentDomain;


        /// <summary>
        /// Result raised to listeners on a matched reply; Type holds the input type code as a plain
        /// int.
        /// </summary>
        public struct InputTypeResponse
        {
            public DomainCodes Domain;
            public int Address;
            public int Point;
            public int Type;
        }

        /// <summary>
        /// GET Input Type at Address, Point
        /// </summary>
        /// <param name="Domain"></param>
        /// <param name="Address"></param>
        /// <param name="Point"></param>
        public GetInputTypePacket(MessageElement<DomainCodes> Domain, int Address, int Point)
        {
            // Converts the integer arguments to their message element types; the raw ints are
            // still kept below for the echo check.
            MessageElementStandard<AddressType> address = (MessageElementStandard<AddressType>)Address;
            MessageElementStandard<PointSetting> point = (MessageElementStandard<PointSetting>)Point;
            SentAddress = Address;
            SentPoint = Point;
            SentDomain = (DomainCodes)Domain;
            // A GET is not acknowledged and has a retry limit of 1, while the SET below is ackable
            // with a limit of 3.
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            RetryLimit = 1;

            MessageElement<OperatingCodes> theOP = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.INPUTTYPE;

            OnResponse += GetInputTypePacket_OnResponse;
            // Request layout is op, job, domain, address, point.
            Payload.Add(theOP + theJob + Domain + address + point);
            TheOp = theOP;
            TheJob = theJob;
        }
        private void GetInputTypePacket_OnResponse(Packet TheResponse)
        {

            // A null response, a missing or empty payload, a reply that is not RETURN, or a job
            // other than INPUTTYPE raises no event at all; only Finished is set at the end.
            if (TheResponse != null && TheResponse.Payload != null && TheResponse.Payload.NumberOfCommands >= 1)
            {
                MessageElement<OperatingCodes> TheOP;
                MessageElement<VariableCodes> TheJob;
                MessageElement<DomainCodes> DeviceType;
                MessageElementStandard<AddressType> Address;
                MessageElementStandard<PointSetting> Point;
                MessageElementStandard<InputTypeCodes> InputType;

                // Each element is decoded from the bytes starting at index, and its Width moves
                // index past it, so the reads must stay in wire order; with a one-byte op, the job
                // is read from index 1.
                List<byte> cmd = TheResponse.Payload.GetCommand().ToList();
                int index = 0;
                TheOP = cmd.Skip(index).ToArray();
                index += TheOP.Width;

                if ((OperatingCodes)TheOP == OperatingCodes.RETURN)
                {
                    TheJob = cmd.Skip(index).ToArray();
                    index += TheJob.Width;

                    if ((VariableCodes)TheJob == VariableCodes.INPUTTYPE)
                    {
                        // The reply carries address and point before the domain, then the input
                        // type.
                        Address = cmd.Skip(index).ToArray();
                        index += Address.Width;
                        Point = cmd.Skip(index).ToArray();
                        index += Point.Width;
                        DeviceType = cmd.Skip(index).ToArray();
                        index += DeviceType.Width;
                        InputType = cmd.Skip(index).ToArray();

                        // A reply for another address, point or domain still finishes the packet
                        // but raises a null event.
                        if (SentAddress == (int)Address && SentPoint == (int)Point && SentDomain == (DomainCodes)DeviceType)
                        {
                            var theResponse = new InputTypeResponse
                            {
                                Address = (int)Address,
                                Domain = (DomainCodes)DeviceType,
                                Point = (int)Point,
                                Type = (int)InputType
                            };

                            TriggerEvent(theResponse);
                        }
                        else
                        {
                            TriggerEvent(null);
                        }
                    }
                }
            }
            // Set on every path, including replies that were ignored.
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.SET, VariableCodes.INPUTTYPE)]
    public class SetInputTypePacket : Packet
    {

        /// <summary>
        /// SET Input Type at Address, Point
        /// </summary>
        /// <param name="Domain"></param>
        /// <param name="Address"></param>
        /// <param name="Point"></param>
        /// <param name="Type"></param>
        public SetInputTypePacket(MessageElement<DomainCodes> Domain, int Address, int Point, int Type)
        {
            // Ackable with a retry limit of 3, like the other SET packets.
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            RetryLimit = 3;
            MessageElement<OperatingCodes> theOP = OperatingCodes.SET;
            MessageElement<VariableCodes> theJob = VariableCodes.INPUTTYPE;
            MessageElementStandard<AddressType> address = (MessageElementStandard<AddressType>)Address;
            MessageElementStandard<PointSetting> point = (MessageElementStandard<PointSetting>)Point;
            MessageElementStandard<InputTypeCodes> InputType = (MessageElementStandard<InputTypeCodes>)Type;
            // Layout here is op, job, address, point, domain, type.
            ByteString cmdstr = theOP + theJob + address + point + Domain + InputType;
            Payload.Add(cmdstr);
            OnResponse += SetInputTypePacket_OnResponse;
            TheOp = theOP;
            TheJob = theJob;
        }
        private void SetInputTypePacket_OnResponse(Packet TheResponse)
        {

            // The reply is passed on undecoded, so listeners must inspect it themselves.
            TriggerEvent(TheResponse);
            Finished = true;
        }
    }

}
