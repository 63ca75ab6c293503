/*
 * Sets a zone's sounder mode and coincidence mode with a SET request, and passes the reply packet
 * on without decoding it.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetZoneOperationModePacket : Packet
    {
        #region Constructors

        /// <summary>
        /// All four arguments already arrive as message elements, so they are appended without
        /// conversion.
        /// </summary>
        public SetZoneOperationModePacket(MessageElementStandard<ZoneIdType> ZoneId, MessageElement<DomainCodes> Domain, MessageElement<ZoneSounderModeCodes> SounderMode, MessageElement<ZoneCoincidenceCodes> CoincidenceMode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.SET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.ZONEOPERATIONMODE;

            OnResponse += SetZoneOperationModePacket_OnResponse;

            // The payload order is op code, variable code, zone id, domain, sounder mode,
            // coincidence mode.
            ByteString cmdPayload = serviceMode + sysConMode + ZoneId + Domain + SounderMode + CoincidenceMode;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void SetZoneOperationModePacket_OnResponse(Packet TheResponse )
        {
            // Finished is set before the raw reply is raised to subscribers.
            Finished = true;
            TriggerEvent(TheResponse);
        }

        #endregion
    }
}
