/*
 * Writes the energy-saving mode with a SET request carrying one enabled/disabled setting, and
 * passes the response back to subscribers without decoding it.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetEnergySavingModePacket : Packet
    {
        #region Constructors

        public SetEnergySavingModePacket(bool Enabled)
        {
            // true maps to Enabled and false to Disabled; GetEnergySavingModePacket reports true
            // only for Enabled.
            MessageElementStandard<BoolSetting> TheEnergySavingModeEnabled = Enabled ? BoolSetting.Enabled : BoolSetting.Disabled;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.SET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.ENERGYSAVINGMODE;

            OnResponse += SetEnergySavingModePacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode + TheEnergySavingModeEnabled;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void SetEnergySavingModePacket_OnResponse(Packet TheResponse)
        {
            // The response is not decoded here; the raw packet is passed on after this packet is
            // marked finished.
            Finished = true;
            TriggerEvent(TheResponse);
        }

        #endregion
    }
}
