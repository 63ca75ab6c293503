/*
 * Writes the silence-before-reset flag with a SET request holding one enabled/disabled element,
 * and passes the response packet on without decoding it.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetSilenceBeforeResetPacket : Packet
    {
        #region Constructors

        public SetSilenceBeforeResetPacket(bool Enabled)
        {
            // Enabled selects Enabled or Disabled for the single value field.
            MessageElementStandard<BoolSetting> TheEnergySavingModeEnabled = Enabled ? BoolSetting.Enabled : BoolSetting.Disabled;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.SET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.SILENCEBEFORERESET;

            OnResponse += SetSilenceBeforeResetPacket_OnResponse;

            // The layout is op code, variable code, then the setting, which is what the GET
            // handler expects to find after the two codes.
            ByteString cmdPayload = serviceMode + sysConMode + TheEnergySavingModeEnabled;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void SetSilenceBeforeResetPacket_OnResponse(Packet TheResponse )
        {
            // Nothing is decoded: the packet finishes and subscribers receive the reply itself.
            Finished = true;
            TriggerEvent(TheResponse);
        }

        #endregion
    }
}
