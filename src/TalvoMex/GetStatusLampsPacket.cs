using System;
using System.Linq;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.STATUSLAMPS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.STATUSLAMPS)]
    public class GetStatusLampsPacket : Packet
    {
        /// <summary>
        /// The request's domain and address are kept so that replies for other devices are ignored.
        /// </summary>
        private readonly MessageElement<DomainCodes> SentDomain;
        private readonly MessageElementStandard<AddressType> SentAddress;

        /// <summary>
        /// Reads the status lamp setting for one device, picked by address and domain.
        /// </summary>
        public GetStatusLampsPacket(MessageElementStandard<AddressType> Address, MessageElement<DomainCodes> Domain)
        {
            SentAddress = Address;
            SentDomain = Domain;
            //Populate the basic requirements of every packet
            ThePacketMode = PacketMode.TransparentPacketMode;


            Ackable = true;

            //This packet sends the GET command
            MessageElement<OperatingCodes> sent_op = OperatingCodes.GET;
            MessageElement<VariableCodes> sent_var = VariableCodes.STATUSLAMPS;

            OnResponse += GetStatusLampsPacket_OnResponse;

            //Create the packet
            var PayloadPacket = sent_op + sent_var + Address + Domain;

            //Add the packet to the command.
            this.Payload.Add(PayloadPacket);

            //Set out internal commands also incase we need to refer to them later
            this.TheOp = sent_op;
            this.TheJob = sent_var;
        }

        private void GetStatusLampsPacket_OnResponse(Packet TheResponse)
        {
            //
            // On RETURN STATUSLAMPS
            //

            //Use the common response parser [OP] [JOB] [DATA OF ANY LENGTH]
            MessageElement<OperatingCodes> o;
            MessageElement<VariableCodes> j;

            MessageElementStandard<AddressType> address;
            MessageElement<DomainCodes> domain;
            MessageElementStandard<BoolSetting> status_lamps;

            var RawData = TheResponse.Payload.GetCommand().ToList(); //We need this data that made this packet

            int Index = 0; //index within the RawData

            o = RawData.Skip(Index).ToArray();
            Index += o.Width;
            if ((OperatingCodes)o == OperatingCodes.RETURN)
            {
                j = RawData.Skip(Index).ToArray();
                Index += j.Width;

                if ((VariableCodes)j == VariableCodes.STATUSLAMPS)
                {
                    address = RawData.Skip(Index).ToArray();
                    Index += address.Width;
                    domain = RawData.Skip(Index).ToArray();
                    Index += domain.Width;
                    // Only a reply echoing the requested address and domain is accepted. Any other
                    // reply ends the request with null below.
                    if ((int)address == (int)SentAddress && (int)domain == (int)SentDomain)
                    {
                        //
                        // This is our packet!
                        //
                        status_lamps = RawData.Skip(Index).ToArray();
                        // The setting is raised as the BoolSetting element itself, not a plain
                        // bool.
                        this.TriggerEvent(status_lamps);
                        Finished = true;
                    }
                }
            }
            if (!Finished) //Nothing suitable received
            {
                this.TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
