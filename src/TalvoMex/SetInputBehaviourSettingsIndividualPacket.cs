/*
 * Builds a SETLONG write of the two input behaviour values for one zone. The layout is op,
 * variable code, INDIVIDUAL marker, address, domain, Input1 and Input2, which is the individual
 * get request followed by the two values. The reply packet is raised unchanged through
 * TriggerEvent, and Finished is then set.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.SETLONG, ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS)]
    public class SetInputBehaviourSettingsIndividualPacket : Packet
    {
        public SetInputBehaviourSettingsIndividualPacket(DomainCodes DomainCode, int Address, InputBehaviour Input1, InputBehaviour Input2)
        {
            MessageElement<OperatingCodes> CommandSetCommand = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> CommandVariable = ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS;
            MessageElement<OperatingCodes> CommandIndividual = OperatingCodes.INDIVIDUAL;
            // The int address is wrapped in the same MessageElementStandard<AddressType> element
            // the get handlers use to size the address in replies.
            MessageElementStandard<AddressType> ZoneAddress = Address;
            MessageElement<DomainCodes> ZoneDomain = DomainCode;
            MessageElement<InputBehaviour> ZoneInput1Behaviour = Input1;
            MessageElement<InputBehaviour> ZoneInput2Behaviour = Input2;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            OnResponse += SetInputBehaviourSettingsPacket_OnResponse;

            ByteString fullCommand = CommandSetCommand + CommandVariable + CommandIndividual + ZoneAddress + ZoneDomain + ZoneInput1Behaviour + ZoneInput2Behaviour;
            Payload.Add(fullCommand);

            TheOp = CommandSetCommand;
            TheExtJob = CommandVariable;
        }

        private void SetInputBehaviourSettingsPacket_OnResponse(Packet TheResponse)
        {
            // Any reply is forwarded as is, so callers must check it for success themselves.
            TriggerEvent(TheResponse);
            Finished = true;
        }
    }
}
