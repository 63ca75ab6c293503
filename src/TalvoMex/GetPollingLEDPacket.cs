/*
 * Requests the polling LED variable with a GET and decodes the reply into a Response holding two
 * boolean settings. The constructor writes the op code and the variable code into the payload. The
 * response handler reads the op code, the variable code, the setting and then the fault flag,
 * moving an offset forward by each element's width. A matching reply raises the Response and
 * anything else raises null. In both cases the packet is marked finished.
 */
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.POLLINGLED)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.POLLINGLED)]
    public class GetPollingLEDPacket : Packet
    {
        #region Types

        /// <summary>
        /// Holds the two decoded flags in the order the reply carries them, setting first and fault
        /// second; SetPollingLEDPacket sends them in that same order.
        /// </summary>
        public struct Response
        {
            public MessageElementStandard<BoolSetting> TheSetting;
            public MessageElementStandard<BoolSetting> TheFault;
        }

        #endregion

        #region Constructors

        public GetPollingLEDPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.GET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.POLLINGLED;

            OnResponse += GetPollingLEDPacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void GetPollingLEDPacket_OnResponse(Packet TheResponse )
        {
            int Idx = 0;
            List<byte> Payload = TheResponse.Payload.GetCommand().ToList();

            MessageElement<OperatingCodes> ReturnedOpCode = Payload.Skip(Idx).ToArray();
            Idx += ReturnedOpCode.Width;

            if ((OperatingCodes)ReturnedOpCode == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> ReturnedSysConCode = Payload.Skip(Idx).ToArray();
                Idx += ReturnedSysConCode.Width;

                if ((VariableCodes)ReturnedSysConCode == VariableCodes.POLLINGLED)
                {
                    MessageElementStandard<BoolSetting> ReturnedEnergySavingModeEnabled = Payload.Skip(Idx).ToArray();
                    // Moving the offset here makes the second flag come from the next bytes
                    // instead of rereading the first.
                    Idx += ReturnedEnergySavingModeEnabled.Width;

                    MessageElementStandard<BoolSetting> ReturnedEnergySavingModeEnabledFault = Payload.Skip(Idx).ToArray();
                    
                    Response TheResult = new Response() { TheFault = ReturnedEnergySavingModeEnabledFault, TheSetting = ReturnedEnergySavingModeEnabled };
                    TriggerEvent(TheResult);
                    
                    Finished = true;
                }
            }
            // Any mismatch in the op code or variable code ends here with a null event.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        #endregion
    }
}
