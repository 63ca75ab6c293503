/*
 * Builds an acknowledged SET packet that enables, disables or time-disables one zone or group
 * address. The chosen setting decides the code and time that are sent. Enabled and Disabled send
 * zero minutes, Timed sends the Disabled code plus the requested minutes, and any other value
 * falls back to Enabled with zero. The payload order is SET, ZONEDISABLEMENT, INDIVIDUAL, address,
 * domain, setting code, minutes. The packet finishes only when an Ack payload comes back.
 */
using System;
using SELTETIA;
using TalvoMex;
using static TalvoMex.CIEComms;
using CaldaTia;

namespace TalvoMex
{
    public class SetZoneDisablementPacket : Packet
    {
        //Send - Set Disablement, Type, Zone Address, Domain, Enable/Disable, Time

        public SetZoneDisablementPacket(
            MessageElement<DomainCodes> Domain, 
            MessageElementStandard<ZoneIdType> AddressId,
            EnableDisableSettings TheSetting, 
            TimeSpan ZoneTime
            )
        {
            // The cast drops any fraction of a minute; for example, 1 h 30 min 40 s sends 90.
            MessageElementStandard<ZoneDisablementTimeType> ZoneTimeMins = (uint)ZoneTime.TotalMinutes;
            MessageElement<EnableDisableCodes> TheSettingMessage;

            switch (TheSetting)
            {
                case EnableDisableSettings.Enabled:
                    TheSettingMessage = EnableDisableCodes.Enabled;
                    ZoneTimeMins = 0;
                    break;
                case EnableDisableSettings.Disabled:
                    TheSettingMessage = EnableDisableCodes.Disabled;
                    ZoneTimeMins = 0;
                    break;
                case EnableDisableSettings.Timed:
                    // Timed has no code of its own, so it goes out as Disabled with the given
                    // minutes kept.
                    TheSettingMessage = EnableDisableCodes.Disabled;
                    break;
                default:
                    TheSettingMessage = EnableDisableCodes.Enabled;
                    ZoneTimeMins = 0;
                    break;
            }

            //This packet is a command packet
            ThePacketMode = PacketMode.TransparentPacketMode;
			// Acknowledged, unlike the GET packets, because completion here depends on an Ack
			// payload.
			Ackable = true;

			MessageElement<OperatingCodes> operatingCode = OperatingCodes.SET;
            MessageElement<OperatingCodes> operatingCodeSecond = OperatingCodes.INDIVIDUAL;
            MessageElement<VariableCodes> variableCode = VariableCodes.ZONEDISABLEMENT;

            OnResponse += SetZoneDisablementPacket_OnResponse;
            // The address is written before the domain, matching the order that
            // GetZoneDisablementIndividualPacket reads back.
            SELTETIA.ByteString PacketPayload = (SELTETIA.ByteString)(byte[])operatingCode + (byte[])variableCode + (byte[])operatingCodeSecond + (byte[])AddressId + (byte[])Domain
                + (byte[])TheSettingMessage + (byte[])ZoneTimeMins;

            //Clean, and build a new transmission packet into the message packet
            Payload.Add((byte[])PacketPayload);
            TheOp = operatingCode;
            TheJob = variableCode;
        }

        private void SetZoneDisablementPacket_OnResponse(Packet TheResponse)
        {
			// Any response that is not an Ack is ignored and leaves the packet unfinished.
			if(TheResponse.Payload.PayloadType == TalvoMex.Payload.PayloadTypes.Ack)
			{
				TriggerEvent(null);
			
				Finished = true;
			}
        }
    }
}
