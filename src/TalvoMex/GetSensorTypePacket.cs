/*
 * Sends a GET for one device's sensor type and decodes the RETURN reply. The constructor records
 * the address and domain it asked about. The response handler then walks the reply field by field,
 * advancing pos by each element's width. It reports a sensor type only when the echoed address and
 * domain match the recorded values; otherwise it raises the event with null.
 */
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SENSORTYPE)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.SENSORTYPE)]
    public class GetSensorTypePacket : Packet
    {
        /// <summary>
        /// Kept with SentDomainCode so that a reply about another device or domain is not taken as
        /// the answer to this request.
        /// </summary>
        private readonly uint SentAddress;
        private readonly DomainCodes SentDomainCode;
        /// <summary>
        /// Creates a packet to get the sensor type for a device
        /// </summary>
        /// <param name="DomainCode">The domain code for the device (e.g. CIE, Device, Zone)</param>
        /// <param name="TheAddress">The address of the device</param>
        public GetSensorTypePacket(DomainCodes DomainCode, MessageElementStandard<AddressType> TheAddress)
        {
            var Domain = new MessageElement<DomainCodes>(DomainCode);

            SentAddress = (uint)TheAddress;
            SentDomainCode = DomainCode;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.GET);
            var TheJob = new MessageElement<VariableCodes>(VariableCodes.SENSORTYPE);

            OnResponse += new ResponsePacketDelegate(GetSensorTypePacket_OnResponse);


            // The field order is op, variable, address, domain, and the reply handler expects
            // address then domain in the same order after the RETURN and SENSORTYPE codes.
            ByteString TheData = TheOp + TheJob + TheAddress + Domain;

            Payload.Add(TheData);


            this.TheOp = TheOp;
            this.TheJob = TheJob;
        }

        private void GetSensorTypePacket_OnResponse(Packet TheResponse)
        {


            MessageElement<OperatingCodes> TheOp;
            MessageElement<VariableCodes> TheVariable;
            MessageElementStandard<AddressType> TheAddress;
            MessageElement<DomainCodes> TheDomain;
            MessageElement<SensorTypeCodes> ReturnVal;


            // Each element is filled by implicit conversion from the remaining bytes, and pos adds
            // up the widths already read, so each Skip starts at the next field.
            List<byte> TheBytesList = TheResponse.Payload.GetCommand().ToList();
            int pos = 0;

            TheOp = TheBytesList.Skip(pos).ToArray();
            pos += TheOp.Width;

            if (TheOp == OperatingCodes.RETURN)
            {
                TheVariable = TheBytesList.Skip(pos).ToArray();
                pos += TheVariable.Width;

                if (TheVariable == VariableCodes.SENSORTYPE)
                {
                    TheAddress = TheBytesList.Skip(pos).ToArray();
                    pos += TheAddress.Width;
                    TheDomain = TheBytesList.Skip(pos).ToArray();
                    pos += TheDomain.Width;

                    // If either value differs, Finished stays false and the sensor type bytes are
                    // not read, so control drops into the null fallback below.
                    if ((uint)TheAddress == SentAddress && (DomainCodes)TheDomain == SentDomainCode)
                    {

                        ReturnVal = TheBytesList.Skip(pos).ToArray();
                        TriggerEvent((SensorTypeCodes)ReturnVal);

                        Finished = true;

                    }

                }
            }
            // Reached for a non-RETURN opcode, another variable, or a mismatched address or
            // domain; the null event tells the subscriber that no sensor type was obtained.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }


        }
    }
}
