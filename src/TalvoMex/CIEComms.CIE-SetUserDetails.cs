/*
 * Writes an existing user's name, level, functionality and PIN to the panel in a fixed order. Each
 * step starts when the one before it is acknowledged. The constructor opens a write-mode
 * configuration session. StartConfig_OnEvent then sends the name packet built in the constructor,
 * and each later handler builds and sends the next packet. A step that is not acknowledged reports
 * Failed and sends end-of-data, as the PIN step does on either result. EndOfData_OnEvent closes
 * the port.
 */
using CaldaTia;
using TalvoMex.Commands;

namespace TalvoMex
{
    public partial class CIEComms
    {
        public class SetUserDetails : CIEComms
        {
            readonly ICommsStream _TheComms;
            Packet ThePacket;
            readonly BrabeTra.User _TheUser;
            /// <summary>
            /// Both PINs are stored left-padded with '0' to eight characters, so "987" becomes
            /// "00000987".
            /// </summary>
            readonly string _NewPin;
            /// <summary>
            /// Sent with the level, functionality and PIN packets; the name packet carries no PIN.
            /// </summary>
            readonly string _ValidatingPin;

            public delegate void SetUserDelegate(CompletionType result);
            public event SetUserDelegate OnCompleted;

            /// <summary>
            /// Builds the name packet up front but does not send it until the configuration session
            /// is acknowledged.
            /// </summary>
            public SetUserDetails(ICommsStream TheComms, BrabeTra.User user, string newpin, string validatingpin)
            {

                if (TheComms == null)
                {
                    OnCompleted?.Invoke(CompletionType.Failed);
                    return;
                }

                _TheComms = TheComms;
                // user, newpin and validatingpin are dereferenced here, so none of them may be
                // null.
                _TheUser = user;
                _NewPin = newpin.PadLeft(8, '0');
                _ValidatingPin = validatingpin.PadLeft(8, '0');

                ThePacket = new SetUsernamePacket(user.UserIndex, user.UserName.ToString());

                if (ThePacket != null)
                {
                    // The session request goes through SendPacketWriteMode, unlike the later
                    // packets, which use SendPacket.
                    OpenCommsStartOfConfiguration _TheDataPacket = new OpenCommsStartOfConfiguration(CIEComms.SystemPartitionCodes.Active, 0, 1);

                    _TheDataPacket.SetEvent(StartConfig_OnEvent);

                    _TheComms.SendPacketWriteMode(_TheDataPacket);
                }
            }

            private void StartConfig_OnEvent(object ReturnedData)
            {
                // Any reply that is not an ASCIICodes value is ignored here, which leaves the
                // sequence waiting.
                if (ReturnedData is ASCIICodes code)
                {
                    if (code == ASCIICodes.ACK)
                    {
                        if (ThePacket != null)
                        {
                            ThePacket.SetEvent(SetUserName_Event);

                            _TheComms.SendPacket(ThePacket, false);
                        }
                    }
                    else
                    {
                        // Any code other than ACK reports Failed before end-of-data is sent.
                        OnCompleted?.Invoke(CompletionType.Failed);
                        Packet _TheDataPacket = new SetEndOfDataPacket();

                        _TheDataPacket.SetEvent(EndOfData_OnEvent);
                        _TheComms.SendPacket(_TheDataPacket, false);
                    }
                }
            }

            private void SetUserName_Event(object ReturnedData)
            {

                // The name step succeeds only on a Packet whose payload is Ack. Anything else,
                // including a null reply, falls through to the failure path.
                Packet ReturnedPacket = ReturnedData as Packet;
                if (ReturnedPacket != null)
                {
                    if (ReturnedPacket.Payload.PayloadType == Payload.PayloadTypes.Ack)
                    {
                        ThePacket = new SetUserLevelPacket(_TheUser.UserIndex, (int)_TheUser.CodeFeature.Value, _ValidatingPin);
                        ThePacket.SetEvent(SetUserLevel_Event);

                        _TheComms.SendPacket(ThePacket, false);

                        return;
                    }
                }

                // The failure is reported before end-of-data is sent, so subscribers hear of it
                // before the port closes.
                OnCompleted?.Invoke(CompletionType.Failed);

                Packet _TheDataPacket = new SetEndOfDataPacket();

                _TheDataPacket.SetEvent(EndOfData_OnEvent);
                _TheComms.SendPacket(_TheDataPacket, false);
            }

            private void SetUserLevel_Event(object ReturnedData)
            {
                Packet ReturnedPacket = ReturnedData as Packet;

                if (ReturnedPacket != null)
                {
                    if (ReturnedPacket.Payload.PayloadType == Payload.PayloadTypes.Ack)
                    {
                        // Copies the user's function flags into the record that the functionality
                        // packet is built from.
                        GetUserFunctionalityPacket.AllowedFunctionStruct Funcs = new GetUserFunctionalityPacket.AllowedFunctionStruct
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
                            MasterUser = _TheUser.MasterUser,
                        };

                        ThePacket = new SetUserFunctionalityPacket(Funcs, _ValidatingPin);
                        ThePacket.SetEvent(SetUserFuncs_OnEvent);

                        _TheComms.SendPacket(ThePacket, false);

                        return;
                    }
                }

                OnCompleted?.Invoke(CompletionType.Failed);

                Packet _TheDataPacket = new SetEndOfDataPacket();

                _TheDataPacket.SetEvent(EndOfData_OnEvent);
                _TheComms.SendPacket(_TheDataPacket, false);
            }

            private void SetUserFuncs_OnEvent(object ReturnedData)
            {
                Packet ReturnedPacket = ReturnedData as Packet;

                if (ReturnedPacket != null)
                {
                    if (ReturnedPacket.Payload.PayloadType == Payload.PayloadTypes.Ack)
                    {
                        ThePacket = new SetPinCodeUserPacket(_TheUser.UserIndex, _NewPin, _ValidatingPin);
                        ThePacket.SetEvent(SetUserPin_OnEvent);

                        _TheComms.SendPacket(ThePacket, false);

                        return;
                    }
                }

                OnCompleted?.Invoke(CompletionType.Failed);

                Packet _TheDataPacket = new SetEndOfDataPacket();

                _TheDataPacket.SetEvent(EndOfData_OnEvent);
                _TheComms.SendPacket(_TheDataPacket, false);
            }

            private void SetUserPin_OnEvent(object ReturnedData)
            {
                // This local shadows the ThePacket field, so the field still holds the PIN packet.
                Packet ThePacket = ReturnedData as Packet;

                if (ThePacket != null && ThePacket.Payload.PayloadType == Payload.PayloadTypes.Ack)
                {
                    OnCompleted?.Invoke(CompletionType.Success);
                }
                else
                {
                    OnCompleted?.Invoke(CompletionType.Failed);
                }


                // End-of-data is sent on success and failure alike, and its reply closes the port.
                Packet _TheDataPacket = new SetEndOfDataPacket();

                _TheDataPacket.SetEvent(EndOfData_OnEvent);
                _TheComms.SendPacket(_TheDataPacket, false);
            }

            /// <summary>
            /// Closes the port on any reply to an end-of-data packet.
            /// </summary>
            private void EndOfData_OnEvent(object ReturnedData)
            {
                _TheComms.CloseCommsPort();
            }
        }
    }
}
