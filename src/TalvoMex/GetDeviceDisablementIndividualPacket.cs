/*
 * Asks for the basic disablement state of a single device by domain and address, using a GET with
 * INDIVIDUAL scope. The response handler checks the opcode, variable, scope, address and domain in
 * turn. It then reads the setting element and treats all remaining bytes as a minute count. A
 * matched reply always finishes the packet, with a DeviceDisablement if the minutes parse and null
 * otherwise.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.DEVICEDISABLEMENT)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.DEVICEDISABLEMENT)]
    public class GetDeviceDisablementIndividualPacket : Packet
    {
        /// <summary>
        /// TheSetting keeps the raw setting element rather than an enum value, so callers do their
        /// own conversion.
        /// </summary>
        public struct DeviceDisablement {
            public DomainCodes TheDomain;
            public UInt32 TheAddress;
            public MessageElementStandard<BoolSetting> TheSetting;
            public TimeSpan TheTime;
        }

        DomainCodes SentDomain;
        UInt32 SentAddress;

        public GetDeviceDisablementIndividualPacket(MessageElement<DomainCodes> Domain, MessageElementStandard<AddressType> Address)
        {
            SentDomain = Domain;
            SentAddress = Address;

            ThePacketMode = PacketMode.TransparentPacketMode;

            Ackable = false;

            MessageElement<OperatingCodes> Op = OperatingCodes.GET;
            MessageElement<VariableCodes> Job = VariableCodes.DEVICEDISABLEMENT;
            MessageElement<OperatingCodes> Scope = OperatingCodes.INDIVIDUAL;

            OnResponse += GetDeviceDisablementIndividualPacket_OnResponse;
            // The request bytes run opcode, variable, scope, address, then domain. The handler
            // expects the same layout after RETURN.
            ByteString Bytes = (ByteString)(byte[])Op + (byte[])Job + (byte[])Scope + (byte[])Address + (byte[])Domain;

            Payload.Add(Bytes);

            TheOp = Op;
            TheJob = Job;
        }

        private void GetDeviceDisablementIndividualPacket_OnResponse(Packet TheResponse)
        {
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
            {
                List<byte> Command = TheResponse.Payload.GetCommand().ToList();

                int BytesUsed = 0;
                MessageElement<OperatingCodes> Op = Command.Skip(BytesUsed).ToArray();
                BytesUsed += Op.Width;

                switch ((OperatingCodes)Op)
                {
                    case OperatingCodes.RETURN:

                        MessageElement<VariableCodes> Variable = Command.Skip(BytesUsed).ToArray();
                        BytesUsed += Variable.Width;
                        if (Variable == VariableCodes.DEVICEDISABLEMENT)
                        {
                            MessageElement<OperatingCodes> Scope = Command.Skip(BytesUsed).ToArray();
                            BytesUsed += Scope.Width;
                            // Replies with a different scope, variable, address or domain drop
                            // through to break with no event and without finishing.
                            if (Scope == OperatingCodes.INDIVIDUAL)
                            {
                                MessageElementStandard<AddressType> TheAddress = Command.Skip(BytesUsed).ToArray();
                                BytesUsed += TheAddress.Width;

                                MessageElement<DomainCodes> TheDomain = Command.Skip(BytesUsed).ToArray();
                                BytesUsed += TheDomain.Width;

                                if (TheAddress == SentAddress &&
                                    TheDomain == SentDomain)
                                {
                                    MessageElementStandard<BoolSetting> TheSetting = Command.Skip(BytesUsed).ToArray();
                                    BytesUsed += TheSetting.Width;

                                    int ParsedValue;
                                    // Unlike the extended packet, the time has no fixed width
                                    // here. It is every byte from the cursor to the end of the
                                    // command, for example a trailing "45" giving 45 minutes. An
                                    // empty or non-numeric tail makes the result null.
                                    if (Int32.TryParse(Encoding.UTF8.GetString(Command.GetRange(BytesUsed, Command.Count - BytesUsed).ToArray()), out ParsedValue))
                                    {
                                        DeviceDisablement DisablementResult = new DeviceDisablement();
                                        DisablementResult.TheDomain = TheDomain;
                                        DisablementResult.TheAddress = TheAddress;
                                        DisablementResult.TheSetting = TheSetting;
                                        DisablementResult.TheTime = TimeSpan.FromMinutes(ParsedValue);
                                        TriggerEvent(DisablementResult);
                                    } else
                                    {
                                        TriggerEvent(null);
                                    }

                                    // Finished is set whether or not the minutes parsed.
                                    Finished = true;
                                    return;
                                }
                               
                            }
                        }
                        break;
                }
            } else {
                // A non-normal payload ends the request with null.
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
