using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetLocationTextPacket : Packet
    {


        /// <summary>
        /// Maximum location text length for a domain and point. CIE points other than 0 to 3, and
        /// any domain not listed, give 0.
        /// </summary>
        public uint MaxTextLength(DomainCodes DomainType, uint Point)
        {
            switch (DomainType)
            {
                case DomainCodes.CIE:
                    switch (Point)
                    {
                        case 0: return 40;
                        case 1: return 13;
                        case 2: return 40;
                        case 3: return 40;
                    }
                    break;
                case DomainCodes.PHYSICAL_FIRE_DEVICE:
                case DomainCodes.PHYSICAL_INFO_DEVICE:
                    return 40;
                case DomainCodes.RANGE_EXTENDER:
                    return 40;
                case DomainCodes.FIRE_ZONE:
                case DomainCodes.INFO_ZONE:
                    return 16;
                default:
                    return 0;
            }

            return 0;
        }



        /// <summary>
        /// Creates a packet to set the location text for a device
        /// </summary>
        /// <param name="DomainType">The type (Domain) of the device (e.g. if its a CIE board, Fire Zone, Phsyical Device etc.</param>
        /// <param name="TheAddress">The address of the device</param>
        /// <param name="Point">The point on the device that we want to set the text for</param>
        /// <param name="LocationText">The lcoation text to be set</param>
        public SetLocationTextPacket(DomainCodes DomainType, uint TheAddress, uint Point, string LocationText)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

          

           

            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.SET);
            var TheJob = new MessageElement<VariableCodes>(VariableCodes.LOCATIONTEXT);
            var TheDomain = new MessageElement<DomainCodes>(DomainType);

            var TheType = new MessageElementStandard<AddressType>(TheAddress);

            // The text is converted and bounded by the limit above, e.g. 13 characters for CIE
            // point 1 and 16 for a fire or info zone.
            var LocationTextStr = new ConvertTextToPanel(LocationText,(int)MaxTextLength(DomainType, Point)).GetArray;


            // The domain goes out as hex text of at least one digit (10 becomes "A"), and the
            // point in decimal with no padding (3 becomes "3").
            ByteString TheData = TheOp + TheJob + ((int)DomainType).ToString("X1") + (string)TheType + string.Format("{0:D1}",Point) + LocationTextStr;

            Payload.Add(TheData);

            this.TheOp = TheOp;
            this.TheJob = TheJob;
            OnResponse += new ResponsePacketDelegate(SetLocationTextPacket_OnResponse);
        }

        void SetLocationTextPacket_OnResponse(Packet TheResponse)
        {
            // Any reply completes the request, and the reply is passed on unparsed.
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
