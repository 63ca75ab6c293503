using static TalvoMex.CIEComms;
namespace TalvoMex
{
    public class SetAccountSettingPacket : Packet
    {

        public SetAccountSettingPacket(MessageElement<AccountItemNumber> item_number, string message)
        {
            // The message field has a fixed width, read from a zero-valued AccountSettingMessage
            // element.
            uint msg_width = (uint)((MessageElementStandard<AccountSettingMessage>)0).Width;
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the SET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.SET;
            MessageElement<VariableCodes> sent_var = VariableCodes.ACCOUNTDATA;

            OnResponse += SetAccountSettingPacket_OnResponse;

            var msg = message;
            // The text is cut or space-padded to exactly msg_width characters. For example, with a
            // width of 20, "Main Panel" becomes its ten characters plus ten spaces.
            if (msg.Length > msg_width)
            {
                msg = msg.Substring(0, (int)msg_width);
            }
            else
            {
                msg = msg.PadRight((int)msg_width);
            }

            //Create the packet
            var PayloadPacket = sent_op + sent_var + item_number + (msg);

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        /// <summary>
        /// This reply carries no data, so the whole response packet is passed on.
        /// </summary>
        private void SetAccountSettingPacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN ACCOUNTDATA<CRLF>
            //
            Finished = true;
            this.TriggerEvent(TheResponse);
        }
    }
}
