/*
 * Builds a GET request for the DEVICEDAILYMAX variable aimed at one address and domain, and turns
 * the matching reply into a Response value. The constructor remembers the address and domain it
 * sent, encodes op, job, address and domain into the payload, and subscribes the reply handler.
 * The handler walks the reply bytes with a running pointer and checks op, job, address and domain
 * in that order. Only when all four match does it read the near and far levels, raise the event
 * and mark the packet acked and finished. An AckDis reply instead raises the event with null and
 * also finishes the packet.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.DEVICEDAILYMAX)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.DEVICEDAILYMAX)]
    public class GetDeviceDailyMaxPacket : Packet
    {
        /// <summary>
        /// Kept so that a reply for another device can be told apart; it is compared with the
        /// address decoded from the reply.
        /// </summary>
        private readonly UInt32 SentAddress;
        private readonly DomainCodes SentDomainCode;

        /// <summary>
        /// Value handed to TriggerEvent; TimeStamp is the local time the reply was parsed, not a
        /// time read from the reply bytes.
        /// </summary>
        public struct Response
        {
            public int Domain;
            public int Address;
            public DateTime TimeStamp;
            public int LevelNear;
            public int LevelFar;
        }

        public GetDeviceDailyMaxPacket(MessageElementStandard<AddressType> Address, MessageElement<DomainCodes> Domain)
        {
            SentAddress = Address;
            SentDomainCode = Domain;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> theOp = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.DEVICEDAILYMAX;

            OnResponse += GetDeviceDailyMaxPacket_OnResponse;

            // The fields go in the same order (op, job, address, domain) that the handler reads
            // them back from a RETURN reply.
            ByteString theCommand = theOp + theJob + Address + Domain;
            Payload.Add(theCommand);
            TheOp = theOp;
            TheJob = theJob;
        }

        private void GetDeviceDailyMaxPacket_OnResponse(Packet TheResponse)
        {
            Response theResponse = new Response();
            MessageElement<OperatingCodes> theOp;
            MessageElement<VariableCodes> theJob;
            MessageElementStandard<AddressType> Address;
            MessageElement<DomainCodes> Domain;
            // These start at 0 so their Width is known before GetRange reads exactly that many
            // bytes into them.
            MessageElementStandard<SignalLevel> ProximityNear = 0;
            MessageElementStandard<SignalLevel> ProximityFar = 0;

            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
            {
                TriggerEvent(null);
                Acked = true;
                Finished = true;
                return;
            }

            List<byte> TheData = TheResponse.Payload.GetCommand().ToList();
            int Pointer = 0;

            // Each element reads from Pointer onward and takes only its own Width of bytes, so
            // Pointer must advance by that Width before the next read.
            theOp = TheData.Skip(Pointer).ToArray();
            Pointer += theOp.Width;
            if ((OperatingCodes)theOp == OperatingCodes.RETURN)
            {
                theJob = TheData.Skip(Pointer).ToArray();
                Pointer += theJob.Width;
                if ((VariableCodes)theJob == VariableCodes.DEVICEDAILYMAX)
                {
                    Address = TheData.Skip(Pointer).ToArray();
                    Pointer += Address.Width;
                    Domain = TheData.Skip(Pointer).ToArray();
                    Pointer += Domain.Width;
                    // If any check fails, Acked and Finished are left as they were and no event is
                    // raised for this reply.
                    if (Address == SentAddress && (DomainCodes)Domain == SentDomainCode)
                    {
                        // GetRange throws if fewer than Width bytes remain after Pointer.
                        ProximityNear = TheData.GetRange(Pointer, ProximityNear.Width).ToArray();
                        Pointer += ProximityNear.Width;
                        ProximityFar = TheData.GetRange(Pointer, ProximityFar.Width).ToArray();
                        theResponse.Domain = Domain;
                        theResponse.Address = Address;
                        theResponse.TimeStamp = DateTime.Now;
                        theResponse.LevelNear = ProximityNear;
                        theResponse.LevelFar = ProximityFar;
                        TriggerEvent(theResponse);
                        Acked = true;
                        Finished = true;
                    }
                }
            }
        }
    }
}
