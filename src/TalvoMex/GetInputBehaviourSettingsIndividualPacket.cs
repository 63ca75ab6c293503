/*
 * Requests the input behaviour settings of a single zone, chosen by domain code and address, and
 * decodes the reply into InputBehaviourValues. The constructor keeps the address and domain in
 * readonly fields and encodes GETLONG, the variable code, INDIVIDUAL, the address and the domain.
 * The handler checks the op code, the variable code and the INDIVIDUAL marker, then compares the
 * returned domain and address with the stored ones. Only a matching reply is decoded and raised.
 * Every other reply raises null, and both paths set Finished.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURNLONG, ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS)]
    [HandlesResponse(OperatingCodes.GETLONG, ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS)]
    public class GetInputBehaviourSettingsIndividualPacket : Packet
    {
        public struct InputBehaviourValues
        {
            public AddressType SentAddress;
            public DomainCodes SentDomainCode;
            public InputBehaviour Input1;
            public InputBehaviour Input2;
        }

        /// <summary>
        /// These are kept so the handler can accept only a reply for the zone that was asked for.
        /// </summary>
        private readonly AddressType SentAddress;
        private readonly DomainCodes SentDomainCode;

        public GetInputBehaviourSettingsIndividualPacket(DomainCodes DomainCode, AddressType Address)
        {
            SentAddress = Address;
            SentDomainCode = DomainCode;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            // Header Part of Packet
            MessageElement<OperatingCodes> CommandGetCommand = OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> CommandVariable = ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS;
            MessageElement<OperatingCodes> CommandIndividual = OperatingCodes.INDIVIDUAL;
            MessageElement<AddressType> ZoneAddress = Address;
            MessageElement<DomainCodes> ZoneDomain = DomainCode;

            OnResponse += GetInputBehaviourSettingsPacket_OnResponse;

            // The request layout is op, variable, INDIVIDUAL marker, address, then domain. The
            // reply is read back in that same order.
            ByteString fullCommand = CommandGetCommand + CommandVariable + CommandIndividual + ZoneAddress + ZoneDomain;
            Payload.Add(fullCommand);

            TheOp = CommandGetCommand;
            TheExtJob = CommandVariable;
        }

        private void GetInputBehaviourSettingsPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> CommandGetCommand, CommandIndividual;
            MessageElement<ExtendedVariableCodes> CommandVariable;
            MessageElementStandard<AddressType> ZoneAddress = 0;
            MessageElement<DomainCodes> ZoneDomain;
            MessageElementStandard<InputBehaviour> ZoneInput1Behaviour = 0, ZoneInput2Behaviour = 0;
            InputBehaviourValues returnedCoordinates = default;

            List<byte> receivedPacket = TheResponse.Payload.GetCommand().ToList();
            int position = 0;

            CommandGetCommand = receivedPacket.Skip(position).ToArray();
            position += CommandGetCommand.Width;

            if ((OperatingCodes)CommandGetCommand == OperatingCodes.RETURNLONG)
            {
                CommandVariable = receivedPacket.Skip(position).ToArray();
                position += CommandVariable.Width;
                if ((ExtendedVariableCodes)CommandVariable == ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS)
                {
                    CommandIndividual = receivedPacket.Skip(position).ToArray();
                    position += CommandIndividual.Width;

                    if ((OperatingCodes)CommandIndividual == OperatingCodes.INDIVIDUAL)
                    {
                        // The returned address is decimal text of ZoneAddress.Width bytes.
                        // Int32.Parse throws FormatException if those bytes are not digits.
                        int zoneNumber = Int32.Parse(Encoding.UTF8.GetString(receivedPacket.GetRange(position, ZoneAddress.Width).ToArray()));
                        position += ZoneAddress.Width;

                        ZoneDomain = receivedPacket.Skip(position).ToArray();
                        position += ZoneDomain.Width;

                        // Both the domain and the numeric address must equal the requested ones.
                        // For example, a request for address 5 matches a reply whose address text
                        // is "005", because it parses to 5. A mismatch leaves Finished unset.
                        if (SentDomainCode == (DomainCodes)ZoneDomain && (int)SentAddress == zoneNumber)
                        {
                            // SentAddress equals zoneNumber at this point, so the stored value is
                            // used instead of casting the parsed number.
                            returnedCoordinates.SentAddress = SentAddress;
                            returnedCoordinates.SentDomainCode = (DomainCodes)ZoneDomain;
                            ZoneInput1Behaviour = receivedPacket.GetRange(position, ZoneInput1Behaviour.Width).ToArray();
                            position += ZoneInput1Behaviour.Width;
                            ZoneInput2Behaviour = receivedPacket.GetRange(position, ZoneInput2Behaviour.Width).ToArray();

                            returnedCoordinates.Input1 = (InputBehaviour)(int)ZoneInput1Behaviour.Value;
                            returnedCoordinates.Input2 = (InputBehaviour)(int)ZoneInput2Behaviour.Value;
                            // Finished is set before the event so that the fallback below is
                            // skipped for a matching reply.
                            Finished = true;
                            TriggerEvent(returnedCoordinates);
                        }
                    }
                }
            }

            // Reached when any check failed: a wrong op, a wrong variable, a missing INDIVIDUAL
            // marker or another zone. Listeners then receive null.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
