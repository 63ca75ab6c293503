/*
 * Queries the silence delay with a GET and reports the returned delay as an unsigned number
 * through the response event. The constructor places the op code and then the variable code in the
 * payload. The handler decodes those two fields in order. If both match, it reads a delay element
 * and raises it as a uint; otherwise it raises null. The packet is finished in both cases.
 */
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SILENCEDELAY)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SILENCEDELAY)]
    public class GetSilenceDelayPacket : Packet
    {
        #region Constructors

        public GetSilenceDelayPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> serviceMode = OperatingCodes.GET;
            MessageElement<VariableCodes> sysConMode = VariableCodes.SILENCEDELAY;

            OnResponse += GetSilenceDelayPacket_OnResponse;

            ByteString cmdPayload = serviceMode + sysConMode;
            Payload.Add(cmdPayload);

            TheOp = serviceMode;
            TheJob = sysConMode;
        }

        #endregion

        #region Event Handlers

        private void GetSilenceDelayPacket_OnResponse(Packet TheResponse )
        {
            int Idx = 0;
            List<byte> Payload = TheResponse.Payload.GetCommand().ToList();

            MessageElement<OperatingCodes> ReturnedOpCode = Payload.Skip(Idx).ToArray();
            Idx += ReturnedOpCode.Width;

            if ((OperatingCodes)ReturnedOpCode == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> ReturnedSysConCode = Payload.Skip(Idx).ToArray();
                Idx += ReturnedSysConCode.Width;

                if ((VariableCodes)ReturnedSysConCode == VariableCodes.SILENCEDELAY)
                {
                    // The delay element is converted to uint for the event value;
                    // SetSilenceDelayPacket sends this same element type holding whole seconds.
                    MessageElementStandard<SilenceDelayTimeType> ResponseDelay = Payload.Skip(Idx).ToArray();
                    TriggerEvent((uint)ResponseDelay);
                    Finished = true;
                }
            }
            // Reached when the reply is not a RETURN for this variable.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        #endregion
    }
}
