/*
 * Adds a user to the panel as a state machine driven by replies. Each reply from the comms stream
 * re-enters AddNewUser_OnEvent. The handler first screens the reply for NAK, fire or failure
 * codes, then acts on UserStage. The steps run user level, user name, functionality, PIN and then
 * end-of-data. Each send moves UserStage to the next step and sets FailStage to the step just
 * sent. The reply to the end-of-data packet arrives with UserStage at StageNone, and that reply
 * closes the port.
 */
using QuadeTo;
using TalvoMex;
using System;
using CaldaTia;
using TalvoMex.Commands;

namespace TalvoMex
{
    public partial class CIEComms
    {
        public partial class AddNewUser : CIEComms
        {
            /// <summary>
            /// Signature of the completion report: the overall result, the step that failed (None
            /// on success) and an online flag, which every report in this handler sets to true.
            /// </summary>
            public delegate void SetPinCodeResultDelegate(CompletionType result, FailureStage failstage, bool IsOnline);

            /// <summary>
            /// Names the step that was being sent when an add failed. The handler stores it in
            /// FailStage before each send so the StageFailed case can report it. Permissions marks
            /// a refused level check, Other a NAK or error reply, and InFire a fire reply.
            /// </summary>
            public enum FailureStage
            {
                None = 0,
                UserLevel,
                UserName,
                UserPin,
                UserFunc,
                Permissions,
                Other,
                InFire,
            }

            /// <summary>
            /// Handles every reply for this sequence, and also its own recursive call after a
            /// refused permission check. A null argument does nothing at all, so the sequence keeps
            /// waiting.
            /// </summary>
            private void AddNewUser_OnEvent(object ReturnedData)
            {
                bool InProgress = false;

                if (ReturnedData != null)
                {
                    if (ReturnedData is ASCIICodes code)
                    {
                        switch (code)
                        {
                            // A plain ACK breaks out of the switch. An ASCIICodes value is not a
                            // Packet, so the payload checks below are skipped and the current
                            // stage is carried out.
                            case ASCIICodes.ACK:
                                break;

                            // A NAK reports failure at once and then sends end-of-data rather than
                            // closing the port directly.
                            case ASCIICodes.NAK:
                                //failed
                                OnCompleted?.Invoke(CompletionType.Failed, FailureStage.Other, true);

                                // UserStage is set to StageNone so the reply to this packet
                                // closes the port.
                                Packet _TheDataPacket = new SetEndOfDataPacket();

                                _TheDataPacket.SetEvent(AddNewUser_OnEvent);

                                FailStage = FailureStage.Other;
                                UserStage = Stages.StageNone;

                                _TheComms.SendPacket(_TheDataPacket, false);

                                return;

                            default:
                                break;
                        }

                        // ACK_FIRE is handled like NAK but reported as InFire.
                        if (code == ASCIICodes.ACK_FIRE)
                        {
                            //in fire
                            OnCompleted?.Invoke(CompletionType.InFire, FailureStage.InFire, true);

                            Packet _TheDataPacket = new SetEndOfDataPacket();

                            _TheDataPacket.SetEvent(AddNewUser_OnEvent);

                            FailStage = FailureStage.InFire;
                            UserStage = Stages.StageNone;

                            _TheComms.SendPacket(_TheDataPacket, false);

                            return;
                        }
                    }

                    Packet ReturnedPacket = ReturnedData as Packet;

                    if (ReturnedPacket != null)
                    {
                        switch (ReturnedPacket.Payload.PayloadType)
                        {
                            case Payload.PayloadTypes.Ack:
                                //good..
                                break;

                            case Payload.PayloadTypes.AckBusy:
                                //we are still running...
                                InProgress = true;
                                break;

                            // A refused step. StageFailed makes the stage switch below send
                            // end-of-data and report Failed with the FailStage set when that step
                            // was sent, for example UserPin if the PIN packet was refused.
                            case Payload.PayloadTypes.AckDis:
                                //wrongpin
                                UserStage = Stages.StageFailed;

                                break;

                            // These replies close the port directly, send no end-of-data packet
                            // and leave UserStage unchanged.
                            case Payload.PayloadTypes.Nak:
                            case Payload.PayloadTypes.Enq:
                            case Payload.PayloadTypes.EnqAck:
                            case Payload.PayloadTypes.NakBusy:
                            case Payload.PayloadTypes.Abort:
                                _TheComms.CloseCommsPort();
                                //failed
                                OnCompleted?.Invoke(CompletionType.Failed, FailureStage.Other, true);
                                return;

                            case Payload.PayloadTypes.AckFire:
                                //we are in FIRE
                                _TheComms.CloseCommsPort();

                                OnCompleted?.Invoke(CompletionType.InFire, FailureStage.InFire, true);

                                return;

                            default:
                                break;
                        }
                    }

                    // Busy: wait for the next reply, which re-enters this handler with the stage
                    // unchanged.
                    if (InProgress)
                    {
                        return;
                    }

                    // BeginInvoke only queues the connection refresh on the UI thread, so the
                    // stage switch below still runs on this thread.
                    if (Form1.TheForm1.ConnectionController.ChannelIsConnected == false) {
                        Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() => {
                            Form1.TheForm1.UpdateConnection();
                        }));
                    }

                    switch (UserStage)
                    {
                        case Stages.StageNone:
                            _TheComms.CloseCommsPort();
                            break;

                        case Stages.StageUserLevel:
                            // A logged-in user may only grant a level up to their own.
                            if (Form1.CurrentUser.CodeFeature.Value < _AddUser.CodeFeature.Value)
                            {
                                // Example: a current level of 2 and a new level of 3 fail here,
                                // while equal levels pass.
                                UserStage = Stages.StageFailed;

                                FailStage = FailureStage.Permissions;

                                // The argument is neither an ASCIICodes nor a Packet, so only its
                                // non-null test matters. The call lands in the StageFailed case
                                // and reports Failed with Permissions.
                                AddNewUser_OnEvent(Payload.PayloadTypes.AckDis);
                                return;
                            }

                            // PINs are left-padded with '0' to eight characters, so "1234" becomes
                            // "00001234". A longer PIN is passed unchanged.
                            ThePacket = new SetUserLevelPacket(_AddUser.UserIndex,(int) _AddUser.CodeFeature.Value, _TheComms.PinCode.PadLeft(8, '0'));
                            ThePacket.SetEvent(AddNewUser_OnEvent);

                            FailStage = FailureStage.UserLevel;
                            // FailStage names the step being sent, and UserStage the step to run
                            // when its acknowledgement arrives.
                            UserStage = Stages.StageUserName;

                            _TheComms.SendPacket(ThePacket, false);

                            break;

                        case Stages.StageUserName:
                            ThePacket = new SetUsernamePacket(_AddUser.UserIndex, _AddUser.UserName.ToString());
                            ThePacket.SetEvent(AddNewUser_OnEvent);

                            FailStage = FailureStage.UserName;
                            UserStage = Stages.StageUserFunc;

                            _TheComms.SendPacket(ThePacket, false);

                            break;

                        case Stages.StageUserFunc:
                            GetUserFunctionalityPacket.AllowedFunctionStruct Funcs = new GetUserFunctionalityPacket.AllowedFunctionStruct
                            {
                                UserNumber = _AddUser.UserIndex,
                                SoundAlarmsButton = _AddUser.SoundAlarmsButton,
                                SilenceAlarmsButton = _AddUser.SilenceAlarmsButton,
                                ResetButton = _AddUser.ResetButton,
                                Function1Button = _AddUser.Function1Button,
                                Function2Button = _AddUser.Function2Button,
                                ConfigureDisablements = _AddUser.ConfigureDisablements,
                                SetTimeDate = _AddUser.SetTimeDate,
                                ViewEventLogs = _AddUser.ViewEventLogs,
                                KeyUser = _AddUser.KeyUser,
                                MasterUser = _AddUser.MasterUser,
                            };

                            // The level check is repeated here and before the PIN, so each of
                            // these steps refuses on its own if the levels do not allow it.
                            if ((Form1.CurrentUser.CodeFeature.Value < _AddUser.CodeFeature.Value))
                            {
                                UserStage = Stages.StageFailed;

                                FailStage = FailureStage.Permissions;

                                AddNewUser_OnEvent(Payload.PayloadTypes.AckDis);
                                return;
                            }

                            ThePacket = new SetUserFunctionalityPacket(Funcs, _TheComms.PinCode.PadLeft(8, '0'));
                            ThePacket.SetEvent(AddNewUser_OnEvent);

                            FailStage = FailureStage.UserFunc;
                            UserStage = Stages.StageUserPin;

                            _TheComms.SendPacket(ThePacket, false);

                            break;

                        case Stages.StageUserPin:
                            if (Form1.CurrentUser.CodeFeature.Value < _AddUser.CodeFeature.Value)
                            {
                                UserStage = Stages.StageFailed;

                                FailStage = FailureStage.Permissions;

                                AddNewUser_OnEvent(Payload.PayloadTypes.AckDis);
                                return;
                            }

                            // The new user's PIN and the session PIN are both padded as at the
                            // level step.
                            ThePacket = new SetPinCodeUserPacket(_AddUser.UserIndex, _AddUser.NewPIN.PadLeft(8, '0'), _TheComms.PinCode.PadLeft(8, '0'));
                            ThePacket.SetEvent(AddNewUser_OnEvent);

                            FailStage = FailureStage.UserPin;
                            UserStage = Stages.StageSuccess;

                            _TheComms.SendPacket(ThePacket, false);

                            break;

                        // Reached on the reply to the PIN packet. StageNone is set before
                        // end-of-data is sent so that packet's reply closes the port. Success is
                        // reported right after the send, before that reply arrives.
                        case Stages.StageSuccess:
                            UserStage = Stages.StageNone;

                            Packet _TheDataPacket = new SetEndOfDataPacket();

                            _TheDataPacket.SetEvent(AddNewUser_OnEvent);

                            _TheComms.SendPacket(_TheDataPacket, false);

                            OnCompleted?.Invoke(CompletionType.Success, FailureStage.None, true);

                            break;

                        // Reports the FailStage kept from the step that failed, or Permissions
                        // from a refused level check.
                        case Stages.StageFailed:
                            UserStage = Stages.StageNone;

                            _TheDataPacket = new SetEndOfDataPacket();

                            _TheDataPacket.SetEvent(AddNewUser_OnEvent);

                            _TheComms.SendPacket(_TheDataPacket, false);

                            OnCompleted?.Invoke(CompletionType.Failed, FailStage, true);

                            break;
                    }
                }
            }
        }
    }
}
