using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SENSORTYPE)]

    public class SetSensorTypePacket : Packet
    {



        /// <summary>
        /// Creates a packet to Write the type of sensor to the device.
        /// </summary>
        /// <param name="DomainCode">The domain code for the device (e.g. CIE, Device, Zone)</param>
        /// <param name="TheAddress">The address of the device</param>
        /// <param name="SensorType">The new sensor type</param>
        public SetSensorTypePacket(DomainCodes DomainCode, MessageElementStandard<AddressType> TheAddress, SensorTypeCodes SensorType)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // Unlike the get packets, this one is sent as ackable.
            Ackable = true;


            var Domain = new MessageElement<DomainCodes>(DomainCode);
            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.SET);
            var TheJob = new MessageElement<VariableCodes>(VariableCodes.SENSORTYPE);
            var SensorInfo = new MessageElement<SensorTypeCodes>(SensorType);

            OnResponse += new ResponsePacketDelegate(SetSensorTypePacket_OnResponse);


            // Same address-then-domain order as GetSensorTypePacket, followed by the new sensor
            // type.
            ByteString TheData = TheOp + TheJob + TheAddress + Domain + SensorInfo;

            Payload.Add(TheData);


            this.TheOp = TheOp;
            this.TheJob = TheJob;
        }


        void SetSensorTypePacket_OnResponse(Packet TheResponse)
        {
            // Any reply counts as completion. Handlers of the event receive the raw reply and must
            // judge success from it.
            Finished = true;
            TriggerEvent(TheResponse);
        }


    }
}
