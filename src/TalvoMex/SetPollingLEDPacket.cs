/*
 * Writes the polling LED setting and fault flag with one SET request and passes the raw response
 * on to subscribers.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetPollingLEDPacket : Packet
    {
        #region Constructors

        public SetPollingLEDPacket(bool Setting, bool Fault)
        {
            // Each bool maps to Enabled or Disabled.
            MessageElementStandard<BoolSetting> SentSettingEnabled = Setting ? BoolSetting.Enabled : BoolSetting.Disabled;
            MessageElementStandard<BoolSetting> SentSettingFaultEnabled = Fault ? BoolSetting.Enabled : BoolSetting.Disabled;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.SET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.POLLINGLED;

            OnResponse += SetPollingLEDPacket_OnResponse;

            // The setting comes before the fault flag, the same order in which GetPollingLEDPacket
            // reads them back from a reply.
            ByteString cmdPayload = serviceMode + sysConMode + SentSettingEnabled + SentSettingFaultEnabled;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void SetPollingLEDPacket_OnResponse(Packet TheResponse )
        {
            // Any response finishes the packet and is raised as is, with no check of its op code
            // or contents.
            Finished = true;
            TriggerEvent(TheResponse);
        }

        #endregion
    }
}
