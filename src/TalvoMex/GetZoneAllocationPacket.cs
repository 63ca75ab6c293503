/*
 * Asks which zone a given address, point and domain are allocated to, and decodes the answer into
 * a Response. The constructor keeps the sent address, point and domain in fields, then writes the
 * op code, variable code, address, point and domain into the payload. The handler reads the same
 * fields back from the reply and accepts it only if the echoed address, point and domain equal the
 * ones sent. Only then does it read the zone and raise the Response. A mismatch in any code or
 * echoed field raises null instead, and the packet ends finished either way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ZONEALLOCATION)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ZONEALLOCATION)]
    public class GetZoneAllocationPacket : Packet
    {
        #region Types

        /// <summary>
        /// The decoded reply: the echoed address, point and domain, plus the zone that follows them
        /// in the payload.
        /// </summary>
        public struct Response
        {
            public CIEComms.MessageElementStandard<CIEComms.AddressType> Address;
            public CIEComms.MessageElement<CIEComms.DomainCodes> Domain;
            public CIEComms.MessageElementStandard<CIEComms.PointSetting> Point;
            public CIEComms.MessageElementStandard<CIEComms.ZoneIdType> Zone;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Kept so the handler can check that a reply belongs to this request; address and point
        /// are compared byte for byte.
        /// </summary>
        private readonly MessageElementStandard<AddressType> SentAddress;
        private readonly MessageElementStandard<PointSetting> SentPoint;
        /// <summary>
        /// Stored as the enum value, so the domain is checked by equality of codes rather than by
        /// bytes.
        /// </summary>
        private readonly DomainCodes SentDomain;

        #endregion

        #region Constructors

        public GetZoneAllocationPacket(MessageElementStandard<AddressType> Address, MessageElementStandard<PointSetting> Point, MessageElement<DomainCodes> Domain)
        {
            SentAddress = Address;
            SentPoint = Point;
            SentDomain = (DomainCodes)Domain;

            ThePacketMode = PacketMode.TransparentPacketMode;
            // Unlike the other GET packets in these files, this one is marked ackable.
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.GET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.ZONEALLOCATION;

            OnResponse += GetZoneAllocationPacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode + Address + Point + Domain;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void GetZoneAllocationPacket_OnResponse(Packet TheResponse )
        {
            int Idx = 0;
            List<byte> Payload = TheResponse.Payload.GetCommand().ToList();

            MessageElement<OperatingCodes> ReturnedOpCode = Payload.Skip(Idx).ToArray();
            Idx += ReturnedOpCode.Width;

            if ((OperatingCodes)ReturnedOpCode == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> ReturnedSysConCode = Payload.Skip(Idx).ToArray();
                Idx += ReturnedSysConCode.Width;

                if ((VariableCodes)ReturnedSysConCode == VariableCodes.ZONEALLOCATION)
                {
                    MessageElementStandard<AddressType> ReturnedAddress = Payload.Skip(Idx).ToArray();
                    Idx += ReturnedAddress.Width;

                    MessageElementStandard<PointSetting> ReturnedPoint = Payload.Skip(Idx).ToArray();
                    Idx += ReturnedPoint.Width;

                    MessageElement<DomainCodes> ReturnedDomain = Payload.Skip(Idx).ToArray();
                    Idx += ReturnedDomain.Width;

                    // A match needs identical address bytes, identical point bytes and an equal
                    // domain code. Otherwise Finished stays false and null is raised below.
                    if (((byte[])ReturnedAddress).SequenceEqual((byte[])SentAddress) && ((byte[])ReturnedPoint).SequenceEqual((byte[])SentPoint) && ((DomainCodes)ReturnedDomain == SentDomain))
                    {
                        MessageElementStandard<ZoneIdType> ReturnedZone = Payload.Skip(Idx).ToArray();

                        Response TheResult = new Response() { Address = ReturnedAddress, Domain = ReturnedDomain, Point = ReturnedPoint, Zone = ReturnedZone };
                        TriggerEvent(TheResult);
                        Finished = true;
                    }
                }
            }
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        #endregion
    }
}
