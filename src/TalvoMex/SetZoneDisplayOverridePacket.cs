/*
 * Sends a SET for the event display text variable carrying one enabled/disabled element, and
 * passes the reply packet on without decoding it.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetZoneDisplayOverridePacket : Packet
    {
        #region Constructors

        public SetZoneDisplayOverridePacket(bool Enabled)
        {
            // true maps to BoolSetting.Enabled and false to Disabled.
            MessageElementStandard<BoolSetting> TheEnergySavingModeEnabled = Enabled ? BoolSetting.Enabled : BoolSetting.Disabled;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.SET;
            // The variable code sent is EVENTDISPLAYTEXT, and TheJob records this same code below.
            MessageElement<VariableCodes> sysConMode = VariableCodes.EVENTDISPLAYTEXT;

            OnResponse += SetZoneDisplayOverridePacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode + TheEnergySavingModeEnabled;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void SetZoneDisplayOverridePacket_OnResponse(Packet TheResponse )
        {
            // Any response finishes the packet and is raised unchanged.
            Finished = true;
            TriggerEvent(TheResponse);
        }

        #endregion
    }
}
