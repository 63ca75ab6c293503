using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static TalvoMex.CIEComms;
namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ACCOUNTDATA)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ACCOUNTDATA)]
    public class GetAccountSettingPacket : Packet
    {
        /// <summary>
        /// Requests one account text setting by item number. The reply is raised as an
        /// AccountMessageResponse, or as null if it is not a RETURN ACCOUNTDATA.
        /// </summary>
        public GetAccountSettingPacket(MessageElement<AccountItemNumber> item_number)
        {
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the GET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.GET;
            MessageElement<VariableCodes> sent_var = VariableCodes.ACCOUNTDATA;

            OnResponse += GetAccountSettingPacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var + item_number;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        private void GetAccountSettingPacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN ACCOUNTDATA <INDEX><STRING>
            //

            // Response structure
            AccountMessageResponse result;
            //Use the common response parser [OP] [JOB] [DATA OF ANY LENGTH]
            MessageElement<OperatingCodes> o;
            MessageElement<VariableCodes> j;

            //To assume the worst
            MessageElement<AccountSettingMessage> blank = "";

            //We need to parse the entire payload for this
            List<byte> RawData = TheResponse.Payload.GetCommand().ToList();

            //Start from the first byte
            int ByteIndex = 0;

            o = RawData.Skip(ByteIndex).ToArray();
            ByteIndex += o.Width;
            if ((OperatingCodes)o == OperatingCodes.RETURN)
            {
                j = RawData.Skip(ByteIndex).ToArray();
                ByteIndex += j.Width;

                if ((VariableCodes)j == VariableCodes.ACCOUNTDATA)
                {
                    MessageElement<AccountItemNumber> item_num = RawData.Skip(ByteIndex).ToArray();
                    ByteIndex += item_num.Width;
                    // The text is read at the fixed width of an AccountSettingMessage element, so
                    // GetRange throws if the reply is shorter than that. Trailing spaces match the
                    // PadRight padding used when setting.
                    blank = Encoding.UTF8.GetString(RawData.GetRange(ByteIndex, blank.Width).ToArray()).TrimEnd(' ');
                    // ItemIndex comes from the element's text form, so uint.Parse throws if that
                    // text is not a plain non-negative number.
                    result.ItemIndex = uint.Parse(item_num.ToString());
                    result.SettingString = blank.ToString();

                    this.TriggerEvent(result);
                    Finished = true;
                }
            }
            // Any reply that did not parse as RETURN ACCOUNTDATA still finishes the packet, with a
            // null result.
            if (!Finished)
            {
                this.TriggerEvent(null);
                Finished = true;
            }
        }
        public struct AccountMessageResponse
        {
            public uint ItemIndex;
            public string SettingString;
        }
    }
}
