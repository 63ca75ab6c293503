/*
 * Reads the fire tone volume of one device. The constructor converts the address into an
 * AddressType element, sends GET, FIRETONEVOLUME, address, domain, and keeps the address and
 * domain for matching. The handler accepts only a RETURN of the same variable whose echoed address
 * and domain equal the stored pair, then decodes the ToneVolumeCodes value after them. Anything
 * else ends the request with null.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.FIRETONEVOLUME)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.FIRETONEVOLUME)]
    public class GetToneVolumePacket : Packet
    {
        readonly uint SentAddress;
        readonly DomainCodes SentDomainCode;

        public GetToneVolumePacket(MessageElement<DomainCodes> DomainCode, uint Address)
        {
            // The same element supplies both the stored address and the bytes sent, so the later
            // comparison uses exactly the sent value.
            MessageElementStandard<AddressType> address = Address;
            SentAddress = address;
            // Stored as the plain enum so it can be compared directly with the decoded reply
            // domain.
            SentDomainCode = DomainCode;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> jobCode = VariableCodes.FIRETONEVOLUME;

            OnResponse += new ResponsePacketDelegate(GetToneVolumePacket_OnResponse);
            ByteString command = (ByteString)(byte[])op + (byte[])jobCode + (byte[])address + (byte[])DomainCode;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        private void GetToneVolumePacket_OnResponse(Packet TheResponse)
        {
            List<byte> workingCopy = TheResponse.Payload.GetCommand().ToList();
            int ptr = 0;

            var op = (MessageElement<OperatingCodes>)workingCopy.Skip(ptr).ToArray();
            ptr += op.Width;

            if (op == OperatingCodes.RETURN)
            {
                var jobCode = (MessageElement<VariableCodes>)workingCopy.Skip(ptr).ToArray();
                ptr += jobCode.Width;

                if (jobCode == VariableCodes.FIRETONEVOLUME)
                {
                    var receivedAddress = (MessageElementStandard<AddressType>)workingCopy.Skip(ptr).ToArray();
                    ptr += receivedAddress.Width;
                    var receivedDomainCode = (MessageElement<DomainCodes>)workingCopy.Skip(ptr).ToArray();
                    ptr += receivedDomainCode.Width;

                    // Both fields must match. A reply about another device leaves Finished unset
                    // and falls through to the null result below.
                    if ((uint)receivedAddress == SentAddress &&
                        (DomainCodes)receivedDomainCode == SentDomainCode)
                    {
                        var volume = (MessageElement<ToneVolumeCodes>)workingCopy.Skip(ptr).ToArray();
                        TriggerEvent((ToneVolumeCodes)volume);
                        Finished = true;
                    }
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
