/*
 * Sends SET RADIOIDENT with the given ident written as fixed-width hex text. Any reply finishes
 * the packet and is passed on unchanged as the event data.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetCIERadioIdentPacket : Packet
    {
        public SetCIERadioIdentPacket(uint ident)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.SET;
            MessageElement<VariableCodes> CommandStream = VariableCodes.RADIOIDENT;
            MessageElementStandard<DeviceIdent> NumBytes = 0;

            OnResponse += new Packet.ResponsePacketDelegate(SetCIEIdentPacket_OnResponse);

            // The ident is padded with leading zeros to the DeviceIdent Width. With a Width of 4,
            // 0x1A becomes "001A". A longer value keeps only its last Width digits, so 0x12345
            // becomes "2345".
            string Temp = string.Format("{0:X" + NumBytes.Width.ToString() + "}", ident);
            if (Temp.Length > NumBytes.Width)
            {
                Temp = Temp.Substring(Temp.Length - NumBytes.Width, NumBytes.Width);
            }

            ByteString bs = OpStream + CommandStream + Temp;
            Payload.Add(bs);
            TheOp = OpStream;
            TheJob = CommandStream;
        }

        void SetCIEIdentPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
