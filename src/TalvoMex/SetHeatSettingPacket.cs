/*
 * Writes a heat setting to one device with an acknowledged transparent-mode SET of HEATSETTING.
 * The payload carries address, domain and the new HeatSettingCodes value in that order. Any
 * response finishes the packet and is passed to TriggerEvent unparsed.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.SET, VariableCodes.HEATSETTING)]
    public class SetHeatSettingPacket : Packet
    {
        public SetHeatSettingPacket(MessageElement<DomainCodes> DomainCode, uint Address, HeatSettingCodes Setting)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            // The address is wrapped as an AddressType element so it is encoded in the same format
            // the get packets send.
            MessageElementStandard<AddressType> address = Address;

            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> jobCode = VariableCodes.HEATSETTING;
            MessageElement<HeatSettingCodes> setting = Setting;

            OnResponse += new ResponsePacketDelegate(SetHeatSettingPacket_OnResponse);
            ByteString command = (ByteString)(byte[])op + (byte[])jobCode + (byte[])address + (byte[])DomainCode + (byte[])setting;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        private void SetHeatSettingPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);            
        }
    }
}
