/*
 * Writes a smoke setting to one device with an acknowledged SET of SMOKESETTING. The payload is
 * op, variable code, address, domain, then the SmokeSettingCodes value. The handler completes on a
 * response and forwards the whole packet.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SMOKESETTING)]
    public class SetSmokeSettingPacket : Packet
    {
        public SetSmokeSettingPacket(MessageElement<DomainCodes> DomainCode, uint Address, SmokeSettingCodes Setting)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElementStandard<AddressType> address = Address;

            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> jobCode = VariableCodes.SMOKESETTING;
            MessageElement<SmokeSettingCodes> setting = Setting;

            OnResponse += new ResponsePacketDelegate(SetSmokeSettingPacket_OnResponse);
            // Same layout as the heat setting write, so the two differ only in variable code and
            // setting type.
            ByteString command = (ByteString)(byte[])op + (byte[])jobCode + (byte[])address + (byte[])DomainCode + (byte[])setting;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        private void SetSmokeSettingPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);            
        }
    }
}
