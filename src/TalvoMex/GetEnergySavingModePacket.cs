/*
 * Sends a GET request for the energy-saving-mode variable and turns the reply into a nullable
 * boolean event. The constructor writes the op code and then the variable code into the payload,
 * and subscribes the response handler. The handler reads the reply in the same order. If both
 * codes match, it raises true or false; otherwise it raises null. The packet is marked finished
 * either way.
 */
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Declared as handling RETURN and SET responses for this variable, but the handler decodes a
    /// value only when the op code is RETURN.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ENERGYSAVINGMODE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ENERGYSAVINGMODE)]
    public class GetEnergySavingModePacket : Packet
    {
        #region Constructors

        public GetEnergySavingModePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.GET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.ENERGYSAVINGMODE;

            OnResponse += GetEnergySavingModePacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void GetEnergySavingModePacket_OnResponse(Packet TheResponse )
        {
            int Idx = 0;
            // The bytes are copied into a list so each field can be read with Skip from a running
            // offset.
            List<byte> Payload = TheResponse.Payload.GetCommand().ToList();

            MessageElement<OperatingCodes> ReturnedOpCode = Payload.Skip(Idx).ToArray();
            // Idx moves forward by the width the element reports, so the next field is read from
            // the bytes right after it.
            Idx += ReturnedOpCode.Width;

            if ((OperatingCodes)ReturnedOpCode == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> ReturnedSysConCode = Payload.Skip(Idx).ToArray();
                Idx += ReturnedSysConCode.Width;

                if ((VariableCodes)ReturnedSysConCode == VariableCodes.ENERGYSAVINGMODE)
                {
                    MessageElementStandard<BoolSetting> ReturnedEnergySavingModeEnabled = Payload.Skip(Idx).ToArray();

                    // The event is true only for Enabled; any other decoded setting gives false.
                    TriggerEvent((BoolSetting)ReturnedEnergySavingModeEnabled == BoolSetting.Enabled);
                    Finished = true;
                }
            }
            // Reached on a wrong op code or variable code; the null event tells subscribers that
            // no value was decoded.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        #endregion
    }
}
