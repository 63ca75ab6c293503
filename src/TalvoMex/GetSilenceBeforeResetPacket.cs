/*
 * Sends a GET for the silence-before-reset variable and turns the reply into a nullable boolean
 * event. The constructor writes the op code and then the variable code. The handler reads them
 * back in that order. When both match, it decodes one setting element and raises the result;
 * otherwise it raises null. The packet is marked finished on every path.
 */
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SILENCEBEFORERESET)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SILENCEBEFORERESET)]
    public class GetSilenceBeforeResetPacket : Packet
    {
        #region Constructors

        public GetSilenceBeforeResetPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.GET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.SILENCEBEFORERESET;

            OnResponse += GetSilenceBeforeResetPacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void GetSilenceBeforeResetPacket_OnResponse(Packet TheResponse )
        {
            int Idx = 0;
            List<byte> Payload = TheResponse.Payload.GetCommand().ToList();

            MessageElement<OperatingCodes> ReturnedOpCode = Payload.Skip(Idx).ToArray();
            Idx += ReturnedOpCode.Width;

            if ((OperatingCodes)ReturnedOpCode == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> ReturnedSysConCode = Payload.Skip(Idx).ToArray();
                Idx += ReturnedSysConCode.Width;

                if ((VariableCodes)ReturnedSysConCode == VariableCodes.SILENCEBEFORERESET)
                {
                    MessageElementStandard<BoolSetting> TheResponseBool = Payload.Skip(Idx).ToArray();
                    
                    // The setting is cast to int and compared with the character literal '1'. The
                    // event is true only when the setting's numeric value equals that character's
                    // code.
                    TriggerEvent((int)(BoolSetting)TheResponseBool == '1');
                    Finished = true;
                }
            }
            // Covers a reply whose op code is not RETURN or whose variable code is different.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        #endregion
    }
}
