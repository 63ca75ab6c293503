/*
 * Requests the extended disablement record for one device, identified by domain and address, and
 * decodes the reply into a DeviceDisablementExt. The constructor records the domain and address it
 * sends, builds the GETLONG request bytes and subscribes the response handler. The handler walks
 * the reply with a byte cursor. It parses the record only when the reply echoes the same address
 * and domain. It then raises the result through TriggerEvent and marks the packet Finished. A
 * non-normal payload or a mismatched device ends the packet with a null result.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURNLONG, ExtendedVariableCodes.EXTENDED_DEVICEDISABLEMENT)]
    [HandlesResponse(OperatingCodes.GETLONG, ExtendedVariableCodes.EXTENDED_DEVICEDISABLEMENT)]
    public class GetDeviceDisablementExtendedPacket : Packet
    {
        /// <summary>
        /// Holds one decoded reply. The wire order is not the field order: the reply carries the
        /// setting, PdZone1 to PdZone4, TheTime, Point1 to Point4, then Time1 to Time4.
        /// </summary>
        public class DeviceDisablementExt
        {
            public DomainCodes TheDomain;
            public UInt32 TheAddress;
            public DisableSetting TheSetting;
            public TimeSpan TheTime;
            public CaldaTia.EnableDisableSettings Point1;
            public CaldaTia.EnableDisableSettings Point2;
            public CaldaTia.EnableDisableSettings Point3;
            public CaldaTia.EnableDisableSettings Point4;
            public CaldaTia.EnableDisableSettings PdZone1;
            public CaldaTia.EnableDisableSettings PdZone2;
            public CaldaTia.EnableDisableSettings PdZone3;
            public CaldaTia.EnableDisableSettings PdZone4;
            public TimeSpan Time1;
            public TimeSpan Time2;
            public TimeSpan Time3;
            public TimeSpan Time4;

            /// <summary>
            /// These defaults are what the caller sees for any field the handler cannot parse.
            /// Flags start as Enabled, times as zero, the domain as INVALID and the address as 0.
            /// </summary>
            public DeviceDisablementExt()
            {
                TheDomain = DomainCodes.INVALID;
                TheAddress = 0;
                TheSetting = DisableSetting.ENABLED;
                TheTime = new TimeSpan();
                Point1 = CaldaTia.EnableDisableSettings.Enabled;
                Point2 = CaldaTia.EnableDisableSettings.Enabled;
                Point3 = CaldaTia.EnableDisableSettings.Enabled;
                Point4 = CaldaTia.EnableDisableSettings.Enabled;
                PdZone1 = CaldaTia.EnableDisableSettings.Enabled;
                PdZone2 = CaldaTia.EnableDisableSettings.Enabled;
                PdZone3 = CaldaTia.EnableDisableSettings.Enabled;
                PdZone4 = CaldaTia.EnableDisableSettings.Enabled;
                Time1 = new TimeSpan();
                Time2 = new TimeSpan();
                Time3 = new TimeSpan();
                Time4 = new TimeSpan();

            }
        }

        /// <summary>
        /// Kept from the request so the handler can reject a reply that belongs to a different
        /// device.
        /// </summary>
        DomainCodes SentDomain;
        UInt32 SentAddress;

        /// <summary>
        /// The implicit conversions store the plain domain code and address, which the handler
        /// compares against each reply.
        /// </summary>
        public GetDeviceDisablementExtendedPacket(MessageElement<DomainCodes> Domain, MessageElementStandard<AddressType> Address)
        {
            SentDomain = Domain;
            SentAddress = Address;

            ThePacketMode = PacketMode.TransparentPacketMode;

            Ackable = false;

            MessageElement<OperatingCodes> Op = OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> Job = ExtendedVariableCodes.EXTENDED_DEVICEDISABLEMENT;

            // The request bytes run opcode, extended variable, address, then domain. The reply
            // echoes address and domain in the same order after its own opcode and variable.
            OnResponse += GetDeviceDisablementExtendedIndividualPacket_OnResponse;
            ByteString Bytes = (ByteString)(byte[])Op + (byte[])Job + (byte[])Address + (byte[])Domain;

            Payload.Add(Bytes);
            TheOp = Op;
        }

        private void GetDeviceDisablementExtendedIndividualPacket_OnResponse(Packet TheResponse)
        {
            // Anything other than a normal payload ends the request at once with a null result.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
            {
                List<byte> Command = TheResponse.Payload.GetCommand().ToList();

                // BytesUsed is the read cursor. Each element is built from the bytes left after
                // the cursor, and the cursor then advances by that element's Width, so the
                // elements must be read in wire order.
                int BytesUsed = 0;
                MessageElement<OperatingCodes> Op = Command.Skip(BytesUsed).ToArray();
                BytesUsed += Op.Width;

                // Only RETURNLONG is decoded. Any other opcode leaves the switch without raising
                // an event or setting Finished.
                switch ((OperatingCodes)Op)
                {
                    case OperatingCodes.RETURNLONG:

                        MessageElement<ExtendedVariableCodes> Variable = Command.Skip(BytesUsed).ToArray();
                        BytesUsed += Variable.Width;
                        if (Variable == ExtendedVariableCodes.EXTENDED_DEVICEDISABLEMENT)
                        {
                            MessageElementStandard<AddressType> TheAddress = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += TheAddress.Width;

                            MessageElement<DomainCodes> TheDomain = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += TheDomain.Width;

                            // A reply for another address or domain is not parsed. It goes to the
                            // else branch and yields null.
                            if (TheAddress == SentAddress &&
                                TheDomain == SentDomain)
                            {
                                DeviceDisablementExt DisablementResult = new DeviceDisablementExt();


                                DisablementResult.TheDomain = TheDomain;
                                DisablementResult.TheAddress = TheAddress;
                                // This stays ENABLED unless the setting element's text parses as
                                // an integer. When it does, that integer is cast directly to
                                // DisableSetting.
                                DisablementResult.TheSetting = DisableSetting.ENABLED;

                                MessageElementStandard<DisableSetting> TheSetting = Command.Skip(BytesUsed).ToArray();
                                BytesUsed += TheSetting.Width;

                                int ParsedValue;
                                if (Int32.TryParse(TheSetting.ToString(), out ParsedValue))
                                {
                                    DisablementResult.TheSetting = (DisableSetting)ParsedValue;
                                }

                                // These zero-valued elements are never sent. They exist only to
                                // supply the fixed Width of each flag slice.
                                MessageElementStandard<BoolSetting> PdZone1 = 0;
                                MessageElementStandard<BoolSetting> PdZone2 = 0;
                                MessageElementStandard<BoolSetting> PdZone3 = 0;
                                MessageElementStandard<BoolSetting> PdZone4 = 0;

                                // Each zone flag is the UTF-8 text of its slice. Exactly "0" maps
                                // to ZoneDisabled, and any other text, such as "1", maps to
                                // Enabled. GetRange throws if the command ends before the slice
                                // does.
                                DisablementResult.PdZone1 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, PdZone1.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.ZoneDisabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += PdZone1.Width;
                                DisablementResult.PdZone2 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, PdZone2.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.ZoneDisabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += PdZone2.Width;
                                DisablementResult.PdZone3 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, PdZone3.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.ZoneDisabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += PdZone3.Width;
                                DisablementResult.PdZone4 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, PdZone4.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.ZoneDisabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += PdZone4.Width;

                                // TheTime is read from the slice that lies between the zone flags
                                // and the point flags. Its text is taken as whole minutes, so "30"
                                // gives 30 minutes. Unparsable text leaves the zero default, but
                                // the cursor still advances.
                                MessageElementStandard<DeviceDisablementTimeType> TheTime = 0;

                                if (Int32.TryParse(Encoding.UTF8.GetString(Command.GetRange(BytesUsed, TheTime.Width).ToArray()), out ParsedValue))
                                {
                                    DisablementResult.TheTime = TimeSpan.FromMinutes(ParsedValue);
                                }
                                BytesUsed += TheTime.Width;

                                MessageElementStandard<BoolSetting> Point1 = 0;
                                MessageElementStandard<BoolSetting> Point2 = 0;
                                MessageElementStandard<BoolSetting> Point3 = 0;
                                MessageElementStandard<BoolSetting> Point4 = 0;

                                // Point flags use the same "0" test as the zone flags but map to
                                // Disabled rather than ZoneDisabled. This keeps the two kinds of
                                // disablement distinguishable in the result.
                                DisablementResult.Point1 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Point1.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.Disabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += Point1.Width;
                                DisablementResult.Point2 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Point2.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.Disabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += Point2.Width;
                                DisablementResult.Point3 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Point3.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.Disabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += Point3.Width;
                                DisablementResult.Point4 = Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Point4.Width).ToArray()) == "0" ? CaldaTia.EnableDisableSettings.Disabled : CaldaTia.EnableDisableSettings.Enabled;
                                BytesUsed += Point4.Width;

                                // As with the flags, these elements only provide the width of each
                                // minute-count slice.
                                MessageElementStandard<DeviceDisablementTimeType> Time1 = 0;
                                MessageElementStandard<DeviceDisablementTimeType> Time2 = 0;
                                MessageElementStandard<DeviceDisablementTimeType> Time3 = 0;
                                MessageElementStandard<DeviceDisablementTimeType> Time4 = 0;

                                // Each time slot parses independently. A slot whose text is not an
                                // integer keeps its zero TimeSpan and does not affect the other
                                // slots.
                                if (Int32.TryParse(Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Time1.Width).ToArray()), out ParsedValue))
                                {
                                    DisablementResult.Time1 = TimeSpan.FromMinutes(ParsedValue);
                                }
                                BytesUsed += Time1.Width;

                                if (Int32.TryParse(Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Time2.Width).ToArray()), out ParsedValue))
                                {
                                    DisablementResult.Time2 = TimeSpan.FromMinutes(ParsedValue);
                                }
                                BytesUsed += Time2.Width;

                                if (Int32.TryParse(Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Time3.Width).ToArray()), out ParsedValue))
                                {
                                    DisablementResult.Time3 = TimeSpan.FromMinutes(ParsedValue);
                                }
                                BytesUsed += Time3.Width;

                                if (Int32.TryParse(Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Time4.Width).ToArray()), out ParsedValue))
                                {
                                    DisablementResult.Time4 = TimeSpan.FromMinutes(ParsedValue);
                                }

                                // The return skips the shared break path once the record has been
                                // delivered.
                                TriggerEvent(DisablementResult);
                                Finished = true;
                                return;
                            }
                            else
                            {
                                // The opcode and variable matched but the device did not, so the
                                // caller gets null and the packet ends.
                                TriggerEvent(null);
                                Finished = true;
                            }
                        }
                        break;
                }
            }
            else
            {
                // This path is reached only for non-normal payloads.
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
