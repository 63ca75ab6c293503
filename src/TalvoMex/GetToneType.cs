/*
 * Reads and writes the four tone numbers for fire, information, alert and info-alert signalling.
 * GetToneTypePacket sends a GET of TONETYPES with no address, then decodes a RETURN reply into a
 * Response struct holding the four numbers. SetToneTypePacket sends a SET carrying the four
 * numbers in that same order. The get packet is not acknowledged while the set packet is, and each
 * sets Finished in its response handler.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.TONETYPES)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.TONETYPES)]
    public class GetToneTypePacket : Packet
    {
        public GetToneTypePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> jobCode = VariableCodes.TONETYPES;

            OnResponse += new ResponsePacketDelegate(GetToneTypePacket_OnResponse);

            ByteString command = (ByteString)(byte[])op + (byte[])jobCode;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        /// <summary>
        /// Result handed to TriggerEvent on a successful read. Field order matches the order the
        /// numbers appear in the reply and in the set payload.
        /// </summary>
        public struct Response
        {
            public MessageElementStandard<ToneNumberType> FireToneNumber;
            public MessageElementStandard<ToneNumberType> InfoToneNumber;
            public MessageElementStandard<ToneNumberType> AlertToneNumber;
            public MessageElementStandard<ToneNumberType> InfoAlertToneNumber;
        }

        private void GetToneTypePacket_OnResponse(Packet TheResponse)
        {
            // Works on a list copy of the reply's command bytes; ptr is the offset of the next
            // element to decode.
            List<byte> workingCopy = TheResponse.Payload.GetCommand().ToList();
            int ptr = 0;

            var op = (MessageElement<OperatingCodes>)workingCopy.Skip(ptr).ToArray();
            ptr += op.Width;

            if (op == OperatingCodes.RETURN)
            {
                var jobCode = (MessageElement<VariableCodes>)workingCopy.Skip(ptr).ToArray();
                ptr += jobCode.Width;

                // The four tone numbers follow the variable code back to back with no address or
                // domain, unlike the per-device replies.
                if (jobCode == VariableCodes.TONETYPES)
                {
                    var FireToneNumber = (MessageElementStandard<ToneNumberType>)workingCopy.Skip(ptr).ToArray();
                    ptr += FireToneNumber.Width;
                    var InformationToneNumber = (MessageElementStandard<ToneNumberType>)workingCopy.Skip(ptr).ToArray();
                    ptr += InformationToneNumber.Width;
                    var AlertToneNumber = (MessageElementStandard<ToneNumberType>)workingCopy.Skip(ptr).ToArray();
                    ptr += AlertToneNumber.Width;
                    // The last number needs no ptr advance because nothing is read after it.
                    var InfoAlertToneNumber = (MessageElementStandard<ToneNumberType>)workingCopy.Skip(ptr).ToArray();

                    Response response = new Response()
                    {
                        FireToneNumber = FireToneNumber,
                        InfoToneNumber = InformationToneNumber,
                        AlertToneNumber = AlertToneNumber,
                        InfoAlertToneNumber = InfoAlertToneNumber
                    };

                    TriggerEvent(response);
                    Finished = true;
                }
            }

            // Replies other than a RETURN of TONETYPES end the request with null instead of a
            // Response.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }

    public class SetToneTypePacket : Packet
    {
        /// <summary>
        /// Each uint is converted to a ToneNumberType element before being appended. The payload is
        /// op, variable code, then the fire, information, alert and info-alert numbers.
        /// </summary>
        public SetToneTypePacket(
            uint FireToneNumber, uint InformationToneNumber, uint AlertToneNumber, uint InfoAlertToneNumber)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> jobCode = VariableCodes.TONETYPES;
            MessageElementStandard<ToneNumberType> fireToneNumber = FireToneNumber;
            MessageElementStandard<ToneNumberType> infoToneNumber = InformationToneNumber;
            MessageElementStandard<ToneNumberType> alertToneNumber = AlertToneNumber;
            MessageElementStandard<ToneNumberType> infoAlertToneNumber = InfoAlertToneNumber;

            OnResponse += new ResponsePacketDelegate(SetToneTypePacket_OnResponse);
            ByteString command =
                (ByteString)(byte[])op    + (byte[])jobCode         + (byte[])fireToneNumber +
                            (byte[])infoToneNumber + (byte[])alertToneNumber + (byte[])infoAlertToneNumber;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        /// <summary>
        /// Any reply completes the set; the whole response packet is passed on without its contents
        /// being checked.
        /// </summary>
        private void SetToneTypePacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);            
        }
    }
}
