/*
 * Writes a whole user record to the panel in one configuration session by chaining four SET
 * packets: access level, user name, functionality mask, then PIN. Each reply handler checks that
 * the reply is a Packet with an Ack payload before building the next packet into ThePacket and
 * sending it. Any other reply reports Failed and goes straight to end-of-data, which closes the
 * port. Success is reported only after the PIN step is acknowledged. Both PINs are padded once in
 * the constructor and reused by later steps.
 */
using TalvoMex.Commands;
using BrabeTra;

namespace TalvoMex
{
    public class SetUserDetails
    {
        public delegate void SetUserDelegate(CIEComms.CompletionType result);

        private readonly ICommsStream _TheComms;
        private Packet ThePacket;
        private readonly User _TheUser;
        private readonly string _NewPin;
        private readonly string _ValidatingPin;

        public event SetUserDelegate OnCompleted;

        public SetUserDetails(ICommsStream TheComms,User user, string newpin, string validatingpin)
        {
            // Without a stream, the constructor returns before setting any field or sending
            // anything.
            if (TheComms == null)
            {
                OnCompleted?.Invoke(CIEComms.CompletionType.Failed);
                return;
            }
            _TheComms = TheComms;
            _TheUser = user;
            // Left-padding to eight characters turns "1234" into "00001234".
            _NewPin = newpin.PadLeft(8,'0');        // We need to pad these with leading zeroes for the update to work properly
            _ValidatingPin = validatingpin.PadLeft(8,'0');
            // CodeFeature.Value is sent as the access level. UserIndex is the user number in all
            // four packets.
            ThePacket = new SetUserLevelPacket(_TheUser.UserIndex, (int)_TheUser.CodeFeature.Value, _ValidatingPin);    // Start with Access Level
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
                        if (ThePacket != null)          // If user level not null, then continue with configuration
                        {
                            ThePacket.SetEvent(SetUserLevel_Event);
                            _TheComms.SendPacket(ThePacket, false);
                        }
                        break;
                    // Every reply other than ACK, including ACK_FIRE, is reported as Failed here,
                    // with no separate InFire result.
                    default:
                        OnCompleted?.Invoke(CIEComms.CompletionType.Failed);
                        Packet Node1 = new SetEndOfDataPacket();
                        Node1.SetEvent(EndOfData_OnEvent);
                        _TheComms.SendPacket(Node1, false);
                        break;
                }
            }
        }
        /// <summary>
        /// Handles the access-level reply. An Ack moves on to the user name, sent as
        /// UserName.ToString().
        /// </summary>
        private void SetUserLevel_Event(object ReturnedData)
        {
            // Set Level Response
            if (ReturnedData is Packet && (ReturnedData as Packet).Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                // all good, so send username
                ThePacket = new SetUsernamePacket(_TheUser.UserIndex, _TheUser.UserName.ToString());
                ThePacket.SetEvent(SetUserName_Event);
                _TheComms.SendPacket(ThePacket, false);
            }
            else
            {                
                OnCompleted?.Invoke(CIEComms.CompletionType.Failed);
                Packet Node1 = new SetEndOfDataPacket();
                Node1.SetEvent(EndOfData_OnEvent);
                _TheComms.SendPacket(Node1, false);
            }
        }
        /// <summary>
        /// Handles the user-name reply. An Ack builds the functionality struct from the user's
        /// flags.
        /// </summary>
        private void SetUserName_Event(object ReturnedData)
        {
            // Set Username Response
            if (ReturnedData is Packet && (ReturnedData as Packet).Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                // all ok - so continue on with sending functionality and then the Pin
                GetUserFunctionalityPacket.AllowedFunctionStruct userfunc = new GetUserFunctionalityPacket.AllowedFunctionStruct
                {
                    UserNumber = _TheUser.UserIndex,
                    SoundAlarmsButton = _TheUser.SoundAlarmsButton,
                    SilenceAlarmsButton = _TheUser.SilenceAlarmsButton,
                    ResetButton = _TheUser.ResetButton,
                    Function1Button = _TheUser.Function1Button,
                    Function2Button = _TheUser.Function2Button,
                    ConfigureDisablements = _TheUser.ConfigureDisablements,
                    SetTimeDate = _TheUser.SetTimeDate,
                    ViewEventLogs = _TheUser.ViewEventLogs,
                    KeyUser = _TheUser.KeyUser,
                    MasterUser = _TheUser.MasterUser
                };
                // Passing the validating PIN appends it to the functionality payload.
                ThePacket = new SetUserFunctionalityPacket(userfunc, _ValidatingPin);
                ThePacket.SetEvent(SetUserFuncs_OnEvent);
                _TheComms.SendPacket(ThePacket, false);
            }
            else
            {                
                OnCompleted?.Invoke(CIEComms.CompletionType.Failed);
                Packet Node1 = new SetEndOfDataPacket();
                Node1.SetEvent(EndOfData_OnEvent);
                _TheComms.SendPacket(Node1, false);
            }
        }
        /// <summary>
        /// Handles the functionality reply. An Ack sends the PIN packet with both padded PINs.
        /// </summary>
        private void SetUserFuncs_OnEvent(object ReturnedData)
        {
            // Set Functionality Response
            if (ReturnedData is Packet && (ReturnedData as Packet).Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                // all ok - so continue on with sending the Pin
                ThePacket = new SetPinCodeUserPacket(_TheUser.UserIndex, _NewPin, _ValidatingPin);
                ThePacket.SetEvent(SetUserPin_OnEvent);
                _TheComms.SendPacket(ThePacket, false);
            }
            else
            {                
                OnCompleted?.Invoke(CIEComms.CompletionType.Failed);
                Packet Node1 = new SetEndOfDataPacket();
                Node1.SetEvent(EndOfData_OnEvent);
                _TheComms.SendPacket(Node1, false);
            }
        }
        private void SetUserPin_OnEvent(object ReturnedData)
        {
            // Set Pin Response
            if (ReturnedData is Packet && (ReturnedData as Packet).Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                // all v good
                OnCompleted?.Invoke(CIEComms.CompletionType.Success);                
            }
            else
            {
                OnCompleted?.Invoke(CIEComms.CompletionType.Failed);
            }
            // End-of-data is sent whether the PIN step succeeded or failed.
            Packet Node1 = new SetEndOfDataPacket();
            Node1.SetEvent(EndOfData_OnEvent);
            _TheComms.SendPacket(Node1, false);
        }
        private void EndOfData_OnEvent(object ReturnedData)
        {
            // Closing the port ends the session; nothing else is sent after this.
            _TheComms.CloseCommsPort();
        }
    }
}
