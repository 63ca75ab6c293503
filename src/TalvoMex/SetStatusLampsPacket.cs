using static TalvoMex.CIEComms;
namespace TalvoMex
{
    public class SetStatusLampsPacket : Packet
    {
        /// <summary>
        /// The payload puts the address before the domain, as GetStatusLampsPacket does, whatever
        /// the parameter order.
        /// </summary>
        public SetStatusLampsPacket(MessageElement<DomainCodes> Domain,
            MessageElementStandard<AddressType> Address,
            MessageElementStandard<BoolSetting> Mode)
        {

            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the SET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.SET;
            MessageElement<VariableCodes> sent_var = VariableCodes.STATUSLAMPS;

            OnResponse += SetStatusLampsPacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var + Address + Domain + Mode;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        /// <summary>
        /// The reply's content is not read. Completion is signalled with a null result.
        /// </summary>
        private void SetStatusLampsPacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN STATUSLAMPS
            //
            this.TriggerEvent(null);
            Finished = true;
        }
    }
}
