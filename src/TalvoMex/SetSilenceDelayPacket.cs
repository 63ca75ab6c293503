/*
 * Writes the silence delay with a SET request that encodes a TimeSpan as whole seconds, and passes
 * the response packet on without decoding it.
 */
using System;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetSilenceDelayPacket : Packet
    {
        #region Constructors

        public SetSilenceDelayPacket(TimeSpan DelayTime)
        {
            // TotalSeconds is cast to uint, which drops fractions: a delay of 1 minute 30.9
            // seconds gives 90.9 and is sent as 90.
            MessageElementStandard<SilenceDelayTimeType> ReturnCode = (uint)DelayTime.TotalSeconds;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.SET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.SILENCEDELAY;

            OnResponse += SetSilenceDelayPacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode + ReturnCode;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void SetSilenceDelayPacket_OnResponse(Packet TheResponse )
        {
            // Finishes on any reply and passes it on without examining it.
            Finished = true;
            TriggerEvent(TheResponse);
        }

        #endregion
    }
}
