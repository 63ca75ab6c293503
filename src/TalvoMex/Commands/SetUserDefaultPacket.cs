/*
 * Sends SET USERTODEFAULT for one user number, authorised by a validating PIN, and reports the
 * outcome as a bool. The packet is ackable, with up to three retries. It finishes on the first
 * reply it handles: true if the payload is an Ack, false for any other reply.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex.Commands
{
    /// <summary>
    /// Set user number to default
    /// </summary>
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.USERTODEFAULT)]
    public class SetUserDefaultPacket : Packet
    {
        public SetUserDefaultPacket(int usernumber, string validatingpincode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            RetryLimit = 3;
            MessageElement<OperatingCodes> theop = OperatingCodes.SET;
            MessageElement<VariableCodes> thejob = VariableCodes.USERTODEFAULT;
            MessageElementStandard<UserNumberValue> theusernumber = usernumber;
            MessageElementStandard<UserPINCodeValue> thepin = validatingpincode;

            OnResponse += SetUserDefaultPacket_OnResponse;
            ByteString tp = (byte[])theop + thejob + theusernumber + thepin;
            this.Payload.Add((byte[])tp);
            TheOp = theop;
            TheJob = thejob;
        }
        private void SetUserDefaultPacket_OnResponse(Packet TheResponse)
        {
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                // SetUserDefault unboxes this argument as a bool, so both branches raise a bool.
                TriggerEvent(true);
            }
            else
            {
                TriggerEvent(false);
            }
            Finished = true;
        }
    }
}
