/*
 * Requests the input behaviour settings of every zone with GETLONG, INPUT_BEHAVIOUR_SETTINGS and
 * ALL, then decodes the replies as they arrive, one zone per reply. Each RETURNLONG reply that
 * carries the INDIVIDUAL marker is decoded into InputBehaviourValues and raised through
 * TriggerEvent without setting Finished, so the handler keeps receiving zone replies. An ENDOFDATA
 * reply raises a null event and sets Finished, which ends the sequence. Replies with other codes
 * raise nothing.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TalvoMex
{
    public class GetInputBehaviourSettingsAllPacket : Packet
    {
        /// <summary>
        /// This is one zone's record: the address and domain echoed in the reply, plus its two
        /// input behaviours.
        /// </summary>
        public struct InputBehaviourValues
        {
            public AddressType SentAddress;
            public DomainCodes SentDomainCode;
            public InputBehaviour Input1;
            public InputBehaviour Input2;
        }

        public GetInputBehaviourSettingsAllPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            // Header Part of Packet
            MessageElement<OperatingCodes> CommandGetCommand = OperatingCodes.GETLONG;
            MessageElement<ExtendedVariableCodes> CommandVariable = ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS;
            // The ALL code after the variable asks for every zone instead of a single address.
            MessageElement<OperatingCodes> CommandAll = OperatingCodes.ALL;

            OnResponse += GetInputBehaviourSettingsPacket_OnResponse;

            ByteString fullCommand = CommandGetCommand + CommandVariable + CommandAll;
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
            // Starts as default and is filled in field by field. It is raised only when the
            // INDIVIDUAL marker matches.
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
                        // The address arrives as decimal text Width bytes long. For example, the
                        // bytes '0','1','2' give zoneNumber 12. Int32.Parse throws FormatException
                        // if the bytes are not digits.
                        int zoneNumber = Int32.Parse(Encoding.UTF8.GetString(receivedPacket.GetRange(position, ZoneAddress.Width).ToArray()));
                        position += ZoneAddress.Width;

                        ZoneDomain = receivedPacket.Skip(position).ToArray();
                        position += ZoneDomain.Width;

                        returnedCoordinates.SentAddress = (AddressType)zoneNumber;
                        returnedCoordinates.SentDomainCode = (DomainCodes)ZoneDomain;
                        // Two behaviour fields follow the domain code directly. Only the first
                        // advances position, because nothing is read after the second.
                        ZoneInput1Behaviour = receivedPacket.GetRange(position, ZoneInput1Behaviour.Width).ToArray();
                        position += ZoneInput1Behaviour.Width;
                        ZoneInput2Behaviour = receivedPacket.GetRange(position, ZoneInput2Behaviour.Width).ToArray();

                        // Value is cast through int to reach the InputBehaviour enum.
                        returnedCoordinates.Input1 = (InputBehaviour)(int)ZoneInput1Behaviour.Value;
                        returnedCoordinates.Input2 = (InputBehaviour)(int)ZoneInput2Behaviour.Value;

                        // Finished stays unset here, so the exchange stays open for further zone
                        // replies until ENDOFDATA arrives.
                        TriggerEvent(returnedCoordinates);
                    }
                }
            } else if ((OperatingCodes)CommandGetCommand == OperatingCodes.ENDOFDATA)
            {
                // ENDOFDATA marks the end of the zone list. The null event tells listeners that no
                // more records follow.
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
