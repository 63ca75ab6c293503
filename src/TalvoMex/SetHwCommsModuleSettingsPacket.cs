/*
 * Encodes a CaldaTia.HwCommsModuleSettingsStruct into a SETLONG write of the hardware comms module
 * settings and reports the reply. Each struct member is converted to int and wrapped in its wire
 * element. The elements are joined in the same order GetHwCommsModuleSettingsPacket reads them,
 * with the ack timeout placed between the ack invert field and the fault output field. The
 * response handler passes the reply packet on through TriggerEvent and sets Finished.
 */
using System.Text;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.SETLONG, ExtendedVariableCodes.HWCOMMSMODULESETTINGS)]
    public class SetHwCommsModuleSettingsPacket : Packet
    {
        public SetHwCommsModuleSettingsPacket(CaldaTia.HwCommsModuleSettingsStruct HWSettings)
        {
            // IsPresent is a plain enum cast to int. The other members are read through their
            // Value property first.
            MessageElementStandard<HwCommsSettingPresent> HWIsPresent = (int)HWSettings.IsPresent;
            MessageElementStandard<HwCommsSettingOutputConnected> HWIsFireOutputConnected = (int)HWSettings.IsFireOutConnected.Value;
            MessageElementStandard<HwCommsSettingInputNumber> HWIsFireFaultInput = (int)HWSettings.IsFireFaultInput.Value;
            MessageElementStandard<HwCommsSettingInputEol> HWIsFireFaultInputEol = (int)HWSettings.IsFireFaultInputEol.Value;

            MessageElementStandard<HwCommsSettingInputNumber> HWIsAckInput = (int)HWSettings.IsAckInput.Value;
            MessageElementStandard<HwCommsSettingInputEol> HWIsAckInputEol = (int)HWSettings.IsAckInputEol.Value;

            MessageElementStandard<HwCommsSettingOutputConnected> HWIsFaultOutputConnected = (int)HWSettings.IsFaultOutConnected.Value;
            MessageElementStandard<HwCommsSettingInputNumber> HWIsFaultFaultInput = (int)HWSettings.IsFaultFaultInput.Value;
            MessageElementStandard<HwCommsSettingInputEol> HWIsFaultFaultInputEol = (int)HWSettings.IsFaultFaultInputEol.Value;

            MessageElementStandard<HwCommsSettingInvert> HWIsFireFaultInvert = (int)HWSettings.IsFireFaultInvert.Value;
            MessageElementStandard<HwCommsSettingInvert> HWIsFaultFaultInvert = (int)HWSettings.IsFaultFaultInvert.Value;
            MessageElementStandard<HwCommsSettingInvert> HWIsAckInvert = (int)HWSettings.IsAckInvert.Value;

            // The ack timeout field is sent as the UTF-8 bytes of the two-character hex text "00".
            // This is the same hex-text form the Get packet reads for this field.
            string filterHex = 0.ToString("X2");
            MessageElementStandard<HwCommsSettingAckTimeout> HWAckTimeout = Encoding.UTF8.GetBytes(filterHex);

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> CommandSetCommand = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> CommandVariable = ExtendedVariableCodes.HWCOMMSMODULESETTINGS;

            OnResponse += SetHwCommsModuleSettingsPacket_OnResponse;

            // The wire order is set here, not by the order of the declarations above. The present
            // flag, the fire group, the ack group and the timeout come first, and the fault group
            // comes last.
            ByteString fullCommand = CommandSetCommand + CommandVariable + HWIsPresent + HWIsFireOutputConnected + HWIsFireFaultInput + HWIsFireFaultInputEol + HWIsFireFaultInvert + HWIsAckInput + HWIsAckInputEol+ HWIsAckInvert + HWAckTimeout+ HWIsFaultOutputConnected + HWIsFaultFaultInput + HWIsFaultFaultInputEol + HWIsFaultFaultInvert;
            Payload.Add(fullCommand);

            TheOp = CommandSetCommand;
            TheExtJob = CommandVariable;

        }

        private void SetHwCommsModuleSettingsPacket_OnResponse(Packet TheResponse)
        {
            // The reply is raised as it arrived, without checking its codes, and Finished is then
            // set.
            TriggerEvent(TheResponse);
            Finished = true;
        }
    }
}
