/*
 * Reads the heat setting of one device, identified by address and domain. The request is GET,
 * HEATSETTING, address, domain. The constructor stores the address and domain so the handler can
 * confirm the reply echoes both before it decodes the HeatSettingCodes value placed after them.
 * Replies with another operating code, variable code, address or domain end the packet with a null
 * result.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.HEATSETTING)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.HEATSETTING)]
    public class GetHeatSettingPacket : Packet
    {
        /// <summary>
        /// Set once in the constructor and compared against the address and domain echoed in the
        /// reply.
        /// </summary>
        readonly uint SentAddress;
        readonly DomainCodes SentDomainCode;

        public GetHeatSettingPacket(DomainCodes DomainCode, MessageElementStandard<AddressType> TheAddress)
        {
            MessageElement<DomainCodes> domainCode = DomainCode;
            // The implicit conversion of the address element to uint gives the number later
            // compared with the received address.
            SentAddress = TheAddress;
            SentDomainCode = DomainCode;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> jobCode = VariableCodes.HEATSETTING;

            OnResponse += new ResponsePacketDelegate(GetHeatSettingPacket_OnResponse);
            ByteString command = (ByteString)(byte[])op + (byte[])jobCode + (byte[])TheAddress + (byte[])domainCode;
            Payload.Add((byte[])command);

            TheOp = op;
            TheJob = jobCode;
        }

        private void GetHeatSettingPacket_OnResponse(Packet TheResponse)
        {
            List<byte> workingCopy = TheResponse.Payload.GetCommand().ToList();
            int ptr = 0;

            var op = (MessageElement<OperatingCodes>)workingCopy.Skip(ptr).ToArray();
            ptr += op.Width;

            if (op == OperatingCodes.RETURN)
            {
                var jobCode = (MessageElement<VariableCodes>)workingCopy.Skip(ptr).ToArray();
                ptr += jobCode.Width;

                if (jobCode == VariableCodes.HEATSETTING)
                {
                    var receivedAddress = (MessageElementStandard<AddressType>)workingCopy.Skip(ptr).ToArray();
                    ptr += receivedAddress.Width;
                    var receivedDomainCode = (MessageElement<DomainCodes>)workingCopy.Skip(ptr).ToArray();
                    // After this, ptr points at the first byte after the domain code, where the
                    // heat setting starts.
                    ptr += receivedDomainCode.Width;

                    if ((uint)receivedAddress == SentAddress &&
                        (DomainCodes)receivedDomainCode == SentDomainCode)
                    {
                        var heatSetting = (MessageElement<HeatSettingCodes>)workingCopy.Skip(ptr).ToArray();
                        TriggerEvent((HeatSettingCodes)heatSetting);
                        Finished = true;
                    }
                }
            }

            // Reached when no matching reply was decoded, so a non-matching reply still ends the
            // request, with a null result.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
