/*
 * Reads the SKU text stored for one point on one device. The request carries the address, point
 * and domain. The reply must echo all three before the SKU is read as a fixed-width UTF-8 field
 * with trailing spaces removed. Every path that does not deliver an SKUResponse falls through to a
 * single null result and finishes the packet.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURNLONG, ExtendedVariableCodes.DEVICE_SKU)]
    [HandlesResponse(OperatingCodes.GETLONG, ExtendedVariableCodes.DEVICE_SKU)]
    public class GetDeviceSKUPacket : Packet
    {
        public struct SKUResponse {
            public DomainCodes TheDomain;

            public UInt32 TheAddress;
            public UInt32 Point;

            public string DeviceSKU;
        }

        DomainCodes SentDomain;
        UInt32 SentAddress;
        UInt32 SentPoint;

        public GetDeviceSKUPacket(MessageElement<DomainCodes> Domain, UInt32 Address, UInt32 Point)
        {
            SentDomain = Domain;
            SentAddress = Address;
            SentPoint = Point;

            // These conversions produce the wire-width address and point elements, while the plain
            // values are kept for matching.
            MessageElementStandard<AddressType> TheAddress = Address;
            MessageElementStandard<PointSetting> ThePoint = Point;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> Op = OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> Job = ExtendedVariableCodes.DEVICE_SKU;

            OnResponse += GetDeviceSKUPacket_OnResponse;
            ByteString Bytes = (ByteString)(byte[])Op + (byte[])Job + (byte[])TheAddress + (byte[])ThePoint + (byte[])Domain;

            Payload.Add(Bytes);

            TheOp = Op;
            TheExtJob = Job;
        }

        private void GetDeviceSKUPacket_OnResponse(Packet TheResponse)
        {
            // This empty element supplies the fixed Width used to slice the SKU from the reply.
            MessageElementStandard<SKUSettingMessage> TheSKU = "";
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
            {
                List<byte> Command = TheResponse.Payload.GetCommand().ToList();

                int BytesUsed = 0;
                MessageElement<OperatingCodes> Op = Command.Skip(BytesUsed).ToArray();
                BytesUsed += Op.Width;

                switch ((OperatingCodes)Op)
                {
                    case OperatingCodes.RETURNLONG:

                        MessageElement<ExtendedVariableCodes> Variable = Command.Skip(BytesUsed).ToArray();
                        BytesUsed += Variable.Width;
                        if (Variable == ExtendedVariableCodes.DEVICE_SKU)
                        {
                            MessageElementStandard<AddressType> TheAddress = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += TheAddress.Width;

                            MessageElementStandard<PointSetting> ThePoint = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += ThePoint.Width;

                            MessageElement<DomainCodes> TheDomain = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += TheDomain.Width;

                            // All three of address, domain and point must match. Otherwise control
                            // leaves the switch and reaches the null result below.
                            if (TheAddress == SentAddress &&
                                TheDomain == SentDomain &&
                                ThePoint == SentPoint)
                            {
                                // The slice has the element's full width, and only trailing spaces
                                // are trimmed. GetRange throws if the reply is shorter than the
                                // cursor plus that width.
                                TheSKU = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, TheSKU.Width).ToArray()).TrimEnd(' ');
                                SKUResponse Res = new SKUResponse() { TheDomain = TheDomain, TheAddress = TheAddress, Point = ThePoint, DeviceSKU = TheSKU.ToString() };
                                TriggerEvent(Res);
                                Finished = true;
                                return;
                            }
                        }
                        break;
                }
            }

            // This is reached for a non-normal payload, any opcode other than RETURNLONG, a
            // different variable, or a device mismatch.
            TriggerEvent(null);
            Finished = true;
        }
    }
}
