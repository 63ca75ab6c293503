using System;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;
namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.GLOBALCOINCIDENCE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.GLOBALCOINCIDENCE)]
    public class GetGlobalCoincidencePacket : Packet
    {

        /// <summary>
        /// Reads the panel-wide zone coincidence mode. No address or domain is sent.
        /// </summary>
        public GetGlobalCoincidencePacket()
        {
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the GET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.GET;
            MessageElement<VariableCodes> sent_var = VariableCodes.GLOBALCOINCIDENCE;

            OnResponse += GetGlobalCoincidencePacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        private void GetGlobalCoincidencePacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN GLOBALCOINCIDENCE<CR><LF>
            //

            //Use the common response parser [OP] [JOB] [DATA OF ANY LENGTH]
            MessageElement<OperatingCodes> o;
            MessageElement<VariableCodes> j;

            MessageElement<ZoneCoincidenceCodes> coinc;

            var RawData = TheResponse.Payload.GetCommand().ToList(); //We need this data that made this packet

            int Index = 0;

            o = RawData.Skip(Index).ToArray();
            Index += o.Width;
            if ((OperatingCodes)o == OperatingCodes.RETURN)
            {
                j = RawData.Skip(Index).ToArray();
                Index += j.Width;

                if ((VariableCodes)j == VariableCodes.GLOBALCOINCIDENCE)
                {
                    // The mode is raised as the ZoneCoincidenceCodes element, the same type that
                    // SetGlobalCoincidencePacket sends.
                    coinc = RawData.Skip(Index).ToArray();
                    this.TriggerEvent(coinc);
                    Finished = true;
                }
            }
            // Any other reply finishes the packet with a null result.
            if (!Finished)
            {
                this.TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
