/*
 * Changes a PIN as a three-step session on an ICommsStream: open a configuration session, send the
 * PIN packet, then send end-of-data and close the port. Each step's reply arrives through the
 * handler registered with SetEvent, and that handler starts the next step; the constructor only
 * starts the chain. OnCompleted reports Success, Failed or InFire before end-of-data is sent. The
 * opening packet is sent inside the constructor, so OnCompleted handlers attached afterwards see
 * only results that arrive after they attach.
 */
using System;
using TalvoMex.Commands;

namespace TalvoMex
{
    public class SetPinCode
    {
        public delegate void SetPinCodeResultDelegate(CIEComms.CompletionType result);
        private readonly ICommsStream _TheComms;
        private readonly Packet ThePacket;

        public event SetPinCodeResultDelegate OnCompleted;
        public SetPinCode(ICommsStream TheComms, CIEComms.UserTypeCodes Type, string newpincode, string validatingpincode, int usernumber = 0)
        {
            _TheComms = TheComms;
            // All three user types build SetPinCodeUserPacket with usernumber, which defaults to
            // 0. Any other Type leaves ThePacket null, and nothing is sent.
            switch (Type)
            {
                case CIEComms.UserTypeCodes.USER:
                case CIEComms.UserTypeCodes.SERVICE:
                case CIEComms.UserTypeCodes.FACTORY:
                    ThePacket = new SetPinCodeUserPacket(usernumber, newpincode, validatingpincode);
                    break;
            }
            if (ThePacket != null)
            {
                //Start Configuration
                OpenCommsStartOfConfiguration Node1 = new OpenCommsStartOfConfiguration(CIEComms.SystemPartitionCodes.Active, 0, 1);
                Node1.SetEvent(StartConfig_OnEvent);
                // The session opener is sent with SendPacketWriteMode. Every later packet is sent
                // with SendPacket(..., false).
                _TheComms.SendPacketWriteMode(Node1);
            }
        }
        private void StartConfig_OnEvent(object ReturnedData)
        {
            if (ReturnedData is ASCIICodes)
            {
                // Only ASCIICodes replies are acted on; any other reply object is ignored.
                switch ((ASCIICodes)ReturnedData)
                {
                    case ASCIICodes.ACK:
                        // Acknowledge, so continue
                        if (ThePacket != null)          // If Packet not null, then continue with configuration
                        {
                            ThePacket.SetEvent(ThePacket_OnEvent);
                            _TheComms.SendPacket(ThePacket, false);
                        }
                        break;
                    // In fire, InFire is reported and the session is still closed with
                    // end-of-data.
                    case ASCIICodes.ACK_FIRE:
                        OnCompleted?.Invoke(CIEComms.CompletionType.InFire);
                        Packet Node1 = new SetEndOfDataPacket();
                        Node1.SetEvent(EndOfData_OnEvent);
                        _TheComms.SendPacket(Node1, false);
                        break;
                    case ASCIICodes.NAK:
                        OnCompleted?.Invoke(CIEComms.CompletionType.Failed);
                        Node1 = new SetEndOfDataPacket();
                        Node1.SetEvent(EndOfData_OnEvent);
                        _TheComms.SendPacket(Node1, false);
                        break;
                }
            }
        }
        private void ThePacket_OnEvent(object ReturnedData)
        {
            Packet NewPacket = ReturnedData as Packet;
            // Success requires the reply to be a Packet with an Ack payload. A reply that is not a
            // Packet raises no OnCompleted, but end-of-data is still sent.
            if (NewPacket!=null)    OnCompleted?.Invoke((NewPacket.Payload.PayloadType == Payload.PayloadTypes.Ack) ? CIEComms.CompletionType.Success : CIEComms.CompletionType.Failed);
            Packet Node1 = new SetEndOfDataPacket();
            Node1.SetEvent(EndOfData_OnEvent);
            _TheComms.SendPacket(Node1, false);
        }
        private void EndOfData_OnEvent(object ReturnedData)
        {
            // The port is closed whatever the end-of-data reply contains.
            _TheComms.CloseCommsPort();
        }
    }
}
