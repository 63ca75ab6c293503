/*
 * Changes a user's level inside a configuration session. SetUserLevel drives a chain of three
 * packets, each sent from the previous one's event: a start-of-configuration packet sent with
 * SendPacketWriteMode, then a SetUserLevelPacket, then an end-of-data packet. After that the port
 * is closed and OnCompleted fires with the stored level reply. SetUserLevelPacket encodes user
 * number, level and the validating PIN code and hands its reply back unparsed.
 */
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Class to set the userlevel information
    /// </summary>
    public class SetUserLevel
    {
        private readonly ICommsStream _TheComms;
        private readonly Packet ThePacket;
        /// <summary>
        /// Holds the reply to the level packet between its event and the end-of-data event, which
        /// is when OnCompleted reports it.
        /// </summary>
        private Packet _LevelReply;
        public delegate void SetUserLevelResultDelegate(Packet result);
        public event SetUserLevelResultDelegate OnCompleted;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="TheComms"></param>
        /// <param name="usernumber"></param>
        /// <param name="userlevel"></param>
        /// <param name="validatingpincode"></param>
        public SetUserLevel(ICommsStream TheComms, int usernumber, int userlevel, string validatingpincode)
        {
            _TheComms = TheComms;
            ThePacket = new SetUserLevelPacket(usernumber, userlevel, validatingpincode);

            if (ThePacket != null)
            {
                // Only the session start is sent here, for the active partition; the level packet
                // waits until this packet's event fires.
                OpenCommsStartOfConfiguration TheStart = new OpenCommsStartOfConfiguration(SystemPartitionCodes.Active, 0, 1);
                TheStart.SetEvent(StartConfig_OnEvent);
                _TheComms.SendPacketWriteMode(TheStart);
            }
        }
    
        private void StartConfig_OnEvent(object ReturnedData)
        {
            if (ThePacket != null)
            {
                ThePacket.SetEvent(ThePacket_OnEvent);
                // Sent with SendPacket, not the write-mode call used for the session start.
                _TheComms.SendPacket(ThePacket);
            }
        }

        private void ThePacket_OnEvent(object ReturnedData)
        {
            // Stored so it survives until the end-of-data event; end of data is sent whatever this
            // reply says, so a refused change still closes the session.
            _LevelReply = ReturnedData as Packet;
            var p = new SetEndOfDataPacket();
            p.SetEvent(EndOfData_OnEvent);
            _TheComms.SendPacket(p);
        }

        private void EndOfData_OnEvent(object ReturnedData)
        {
            // The port is closed before OnCompleted runs. Listeners get the level-change reply, not
            // the end-of-data reply; it is null if that reply was not a Packet.
            _TheComms.CloseCommsPort();
            OnCompleted?.Invoke(_LevelReply);
        }
    }

    /// <summary>
    /// The RETURN USERLEVEL pairing is also declared on GetUserlevelPacket.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.USERLEVEL)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.USERLEVEL)]
    public class SetUserLevelPacket : Packet
    {
        /// <summary>
        /// Sets a userlevel
        /// </summary>
        /// <param name="usernumber"></param>
        /// <param name="userlevel"></param>
        /// <param name="validatingpincode"></param>
        public SetUserLevelPacket(int usernumber, int userlevel, string validatingpincode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            RetryLimit = 3;
            MessageElement<OperatingCodes> theOP = OperatingCodes.SET;
            MessageElement<VariableCodes> theJob = VariableCodes.USERLEVEL;
            MessageElementStandard<UserNumberValue> userNumVal = (MessageElementStandard<UserNumberValue>)usernumber;
            MessageElementStandard<UserLevelValue> userLevelVal = (MessageElementStandard<UserLevelValue>)userlevel;
            // The PIN string is appended after the level as the last field of the command.
            ByteString cmdstr = theOP + theJob + userNumVal + userLevelVal + validatingpincode;
            OnResponse += SetUserLevelPacket_OnResponse;
            Payload.Add(cmdstr);
            TheOp = theOP;
            TheJob = theJob;
        }
        
        private void SetUserLevelPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(TheResponse);
            Finished = true;
        }
    }
}
