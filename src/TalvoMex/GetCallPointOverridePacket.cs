using System;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;
namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.CALLPOINTOVERRIDE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.CALLPOINTOVERRIDE)]
    public class GetCallPointOverridePacket : Packet
    {

        /// <summary>
        /// Reads the panel-wide call point override mode. No address or domain is sent.
        /// </summary>
        public GetCallPointOverridePacket()
        {
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the GET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.GET;
            MessageElement<VariableCodes> sent_var = VariableCodes.CALLPOINTOVERRIDE;

            OnResponse += GetCallPointOverridePacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        private void GetCallPointOverridePacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN CALLPOINTOVERRIDE <MODE>
            //

            //Use the common response parser [OP] [JOB] [DATA OF ANY LENGTH]
            MessageElement<OperatingCodes> o;
            MessageElement<VariableCodes> j;

            MessageElement<BoolSetting> mode;

            var RawData = TheResponse.Payload.GetCommand().ToList(); //We need this data that made this packet

            int Index = 0;

            o = RawData.Skip(Index).ToArray();
            Index += o.Width;
            if ((OperatingCodes)o == OperatingCodes.RETURN)
            {
                j = RawData.Skip(Index).ToArray();
                Index += j.Width;

                if ((VariableCodes)j == VariableCodes.CALLPOINTOVERRIDE)
                {
                    // The mode is raised as the BoolSetting element itself, not a plain bool, so
                    // handlers must convert it.
                    mode = RawData.Skip(Index).ToArray();
                    this.TriggerEvent(mode);
                    Finished = true;
                }
            }
            // Any reply other than RETURN CALLPOINTOVERRIDE finishes the packet with a null
            // result.
            if (!Finished)
            {
                this.TriggerEvent(null);
                Finished = true;
            }
        }
    }
    /// <summary>
    /// Sets the call point override. The mode is sent as an ASCIIOnOffCodes element, while
    /// GetCallPointOverridePacket reads the reply as a BoolSetting.
    /// </summary>
    public class SetCallPointOverridePacket : Packet
    {

        public SetCallPointOverridePacket(MessageElement<ASCIIOnOffCodes> Mode)
        {
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the SET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.SET;
            MessageElement<VariableCodes> sent_var = VariableCodes.CALLPOINTOVERRIDE;

            OnResponse += SetCallPointOverridePacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var + Mode;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        /// <summary>
        /// The reply carries no data. The whole response packet is raised so the caller can inspect
        /// it.
        /// </summary>
        private void SetCallPointOverridePacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN CALLPOINTOVERRIDE<CR><LF>
            //
            Finished = true;
            this.TriggerEvent(TheResponse);
        }
    }
    /// <summary>
    /// Sets the global zone coincidence mode. GetGlobalCoincidencePacket reads the same variable
    /// back as a ZoneCoincidenceCodes element.
    /// </summary>
    public class SetGlobalCoincidencePacket : Packet
    {

        public SetGlobalCoincidencePacket(MessageElement<ZoneCoincidenceCodes> Mode)
        {
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the SET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.SET;
            MessageElement<VariableCodes> sent_var = VariableCodes.GLOBALCOINCIDENCE;

            OnResponse += SetGlobalCoincidencePacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var + Mode;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        /// <summary>
        /// The reply carries no data, so the whole response packet is raised.
        /// </summary>
        private void SetGlobalCoincidencePacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN GLOBALCOINCIDENCE<CR><LF>
            //
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
