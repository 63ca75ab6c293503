/*
 * Resets one user to defaults as a three-step session: open configuration, send
 * SetUserDefaultPacket, then send end-of-data and close the port. Each step's reply handler starts
 * the next step. ACK continues, ACK_FIRE reports InFire and NAK reports Failed, and both of those
 * go straight to end-of-data. Any other ASCIICodes value takes no action.
 */
using TalvoMex.Commands;

namespace TalvoMex
{
    public class SetUserDefault
    {
        public delegate void SetUserDefaultResultDelegate(CIEComms.CompletionType result);
        private readonly ICommsStream _TheComms;
        private readonly Packet ThePacket;
        public event SetUserDefaultResultDelegate OnCompleted;
        public SetUserDefault(ICommsStream TheComms, int usernumber,string validatingpincode)
        {
            _TheComms = TheComms;
            // new never yields null, so the null checks that follow always pass.
            ThePacket = new SetUserDefaultPacket(usernumber, validatingpincode);
            if (ThePacket != null)
            {
                //Start Configuration
                OpenCommsStartOfConfiguration Node1 = new OpenCommsStartOfConfiguration(CIEComms.SystemPartitionCodes.Active, 0, 1);
                Node1.SetEvent(StartConfig_OnEvent);
                _TheComms.SendPacketWriteMode(Node1);
            }
        }
        private void StartConfig_OnEvent(object ReturnedData)
        {
            if (ReturnedData is ASCIICodes)
            {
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
            // ReturnedData is the bool raised by SetUserDefaultPacket: true, meaning an Ack, maps
            // to Success.
            OnCompleted?.Invoke(((bool)ReturnedData) ? CIEComms.CompletionType.Success : CIEComms.CompletionType.Failed);
            Packet Node1 = new SetEndOfDataPacket();
            Node1.SetEvent(EndOfData_OnEvent);
            _TheComms.SendPacket(Node1, false);
        }
        private void EndOfData_OnEvent(object ReturnedData)
        {
            // The port is closed after end-of-data, whatever the reply.
            _TheComms.CloseCommsPort();
        }
    }
}
