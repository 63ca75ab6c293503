/*
 * Three packets change a PIN code with a SET PINCODE request, each sending the new PIN and then a
 * validating PIN. The user variant identifies its target by user number and appends both PINs as
 * plain strings. The engineer and factory variants send a user-type code, SERVICE or FACTORY, and
 * wrap each PIN in a UserPINCodeValue element. All three are ackable with one retry.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex.Commands
{
    public class SetPinCodeUserPacket : Packet
    {
        public SetPinCodeUserPacket(int usernumber, string newpincode, string validatingpincode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            // A single retry, as in the other two PIN packets.
            RetryLimit = 1;
            MessageElement<OperatingCodes> theop = OperatingCodes.SET;
            MessageElement<VariableCodes> thejob = VariableCodes.PINCODE;
            MessageElementStandard<UserNumberValue> theusernumber = usernumber;
            string thepin = newpincode;
            string thevalidationpin = validatingpincode;

            OnResponse += SetPinCodeUserPacket_OnResponse;
            // Unlike the other two classes, the PINs are appended as raw strings, so the caller
            // must format them. SetUserDetails pads both to eight digits first.
            ByteString tp = (byte[])theop + thejob + theusernumber + thepin + thevalidationpin;
            this.Payload.Add((byte[])tp);
            TheOp = theop;
            TheJob = thejob;
        }

        private void SetPinCodeUserPacket_OnResponse(Packet TheResponse)
        {
            // Every reply is passed on unfiltered, and the listener decides success by checking
            // for an Ack payload.
            TriggerEvent(TheResponse);
            Finished = true;
        }
    }

    public class SetPinCodeEngineerPacket : Packet
    {
        public SetPinCodeEngineerPacket(string newpincode, string validatingpincode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            RetryLimit = 1;
            MessageElement<OperatingCodes> theop = OperatingCodes.SET;
            MessageElement<VariableCodes> thejob = VariableCodes.PINCODE;
            MessageElement<UserTypeCodes> theusertype = UserTypeCodes.SERVICE;
            MessageElementStandard<UserPINCodeValue> thepin = newpincode;
            MessageElementStandard<UserPINCodeValue> thevalidationpin = validatingpincode;

            OnResponse += SetPinCodeEngineerPacket_OnResponse;
            ByteString tp = (byte[])theop + thejob + theusertype + thepin + thevalidationpin;
            this.Payload.Add((byte[])tp);
            TheOp = theop;
            TheJob = thejob;
        }

        private void SetPinCodeEngineerPacket_OnResponse(Packet TheResponse)
        {

            // Only an Ack payload completes the packet, raising null. Any other reply is ignored
            // and leaves the packet unfinished.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }

    public class SetPinCodeFactoryPacket : Packet
    {
        public SetPinCodeFactoryPacket(string newpincode, string validatingpincode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            RetryLimit = 1;
            MessageElement<OperatingCodes> theop = OperatingCodes.SET;
            MessageElement<VariableCodes> thejob = VariableCodes.PINCODE;
            MessageElement<UserTypeCodes> theusertype = UserTypeCodes.FACTORY;
            MessageElementStandard<UserPINCodeValue> thepin = newpincode;
            MessageElementStandard<UserPINCodeValue> thevalidationpin = validatingpincode;

            OnResponse += SetPinCodeFactoryPacket_OnResponse;
            ByteString tp = (byte[])theop + thejob + theusertype + thepin + thevalidationpin;
            this.Payload.Add((byte[])tp);
            TheOp = theop;
            TheJob = thejob;
        }

        private void SetPinCodeFactoryPacket_OnResponse(Packet TheResponse)
        {

            // Same rule as the engineer variant: only an Ack raises null and finishes the packet.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
