/*
 * Builds a SETLONG write of the RIM trigger list for one device. The layout is the device address,
 * its domain code, and then four RIM addresses in argument order. The response handler sets
 * Finished and then raises the reply packet through TriggerEvent.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.SETLONG, ExtendedVariableCodes.RIM_TRIGGER_LIST)]
    public class SetRIMTriggerListPacket : Packet
    {
        public SetRIMTriggerListPacket(DomainCodes DomainCode, UInt32 Address, int rimaddr1, int rimaddr2, int rimaddr3, int rimaddr4)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> CommandSetCommand = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> CommandVariable = ExtendedVariableCodes.RIM_TRIGGER_LIST;
            // The UInt32 device address and the four int RIM addresses all use the same address
            // element type, so each takes the same width on the wire.
            MessageElementStandard<AddressType> SetAddress = Address;
            MessageElement<DomainCodes> SetDomain = DomainCode;

            MessageElementStandard<AddressType> Rim1Address = rimaddr1;
            MessageElementStandard<AddressType> Rim2Address = rimaddr2;
            MessageElementStandard<AddressType> Rim3Address = rimaddr3;
            MessageElementStandard<AddressType> Rim4Address = rimaddr4;

            OnResponse += SetRIMTriggerListPacket_OnResponse;

            // The device address comes before its domain code here, then the four RIM addresses
            // follow in the order they were passed.
            ByteString fullCommand = CommandSetCommand + CommandVariable + SetAddress + SetDomain + Rim1Address + Rim2Address + Rim3Address + Rim4Address; 
            Payload.Add(fullCommand);

            TheOp = CommandSetCommand;
            TheExtJob = CommandVariable;
        }

        private void SetRIMTriggerListPacket_OnResponse(Packet TheResponse)
        {
            // Finished is set before the event is raised, so listeners already see the packet as
            // finished when they receive the reply.
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
