using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Reads the location text of a device point, in the layout SetLocationTextPacket writes:
    /// domain as one hex digit, address, point, then the text. The text is raised as a
    /// LocationTextResult, or null when the reply is not a RETURN of LOCATIONTEXT.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.LOCATIONTEXT)]
    public class GetLocationTextPacket : Packet
    {
        public struct LocationTextResult
        {
            public string Message;
        }

        public GetLocationTextPacket(DomainCodes DomainType, uint TheAddress, uint Point)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> TheOp = OperatingCodes.GET;
            MessageElement<VariableCodes> TheJob = VariableCodes.LOCATIONTEXT;
            MessageElementStandard<AddressType> TheType = TheAddress;

            OnResponse += new ResponsePacketDelegate(GetLocationTextPacket_OnResponse);
            ByteString TheData = TheOp + TheJob + ((int)DomainType).ToString("X1") + (string)TheType + string.Format("{0:D1}", Point);
            Payload.Add(TheData);

            this.TheOp = TheOp;
            this.TheJob = TheJob;
        }

        private void GetLocationTextPacket_OnResponse(Packet TheResponse)
        {
            List<byte> Command = TheResponse.Payload.GetCommand().ToList();
            int Position = 0;

            MessageElement<OperatingCodes> Op = Command.Skip(Position).ToArray();
            Position += Op.Width;
            if (Op == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> Job = Command.Skip(Position).ToArray();
                Position += Job.Width;
                if (Job == VariableCodes.LOCATIONTEXT)
                {
                    // Domain digit, address and point digit come before the text.
                    Position += 1 + new MessageElementStandard<AddressType>(0).Width + 1;
                    TriggerEvent(new LocationTextResult { Message = new ConvertPanelToText(Command.Skip(Position).ToArray()).UTF8String.TrimEnd(' ') });
                    Finished = true;
                }
            }
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
