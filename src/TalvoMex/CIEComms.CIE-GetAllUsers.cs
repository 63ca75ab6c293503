/*
 * Downloads every user from the panel into the CIE model, driven by replies. It asks for the user
 * count, then fetches each user's level, then each name, then each functionality record, numbering
 * users from 1 to the count. GetUserData_OnEvent re-enters on every reply and uses UserStage to
 * decide what the reply must be. It stores the reply and sends the next request. CurrentUser is
 * the next user to ask for and is reset to 1 between passes. A reply of the wrong type closes the
 * port and reports Failed, and finishing the last pass closes the port and reports Success.
 */
using QuadeTo;
using TalvoMex;
using CaldaTia;
using TalvoMex.Commands;

namespace TalvoMex
{
    public partial class CIEComms
    {
        public class GetAllUsers : CIEComms
        {
            readonly ICommsStream _TheComms;
            readonly CaldaTia.CIE _TheCIE;
            /// <summary>
            /// Number of users reported by the panel; requests stop after this user number.
            /// </summary>
            int UserCount;

            /// <summary>
            /// Next user number to request. It is post-incremented at each send, so after the last
            /// request it is UserCount + 1.
            /// </summary>
            int CurrentUser = 1;

            Packet ThePacket;

            /// <summary>
            /// Which reply the handler expects next; it starts at the count request sent by the
            /// constructor.
            /// </summary>
            DownloadStages UserStage = DownloadStages.DOWNLOAD_USERCOUNT;

            public delegate void GetAllUsersDelegate(CompletionType result);
            public event GetAllUsersDelegate OnCompleted;

            /// <summary>
            /// Sends the count request at once; every later step happens in GetUserData_OnEvent as
            /// replies arrive.
            /// </summary>
            public GetAllUsers(ICommsStream TheComms, CaldaTia.CIE TheCIE)
            {
                if (TheComms == null || TheCIE == null)
                {
                    OnCompleted?.Invoke(CompletionType.Failed);
                    return;
                }

                _TheComms = TheComms;
                _TheCIE = TheCIE;

                ThePacket =  new GetCountUsersPacket();
                ThePacket.SetEvent(GetUserData_OnEvent);

                _TheComms.SendPacket(ThePacket, false);
            }

            /// <summary>
            /// Dispatches on UserStage, not on the reply's type, so a reply is accepted only if it
            /// matches the pass in progress.
            /// </summary>
            private void GetUserData_OnEvent(object ReturnedData)
            {
                switch (UserStage)
                {
                    case DownloadStages.DOWNLOAD_USERCOUNT:
                        if (ReturnedData is int CountUsers)
                        {
                            //we got the count
                            UserCount = CountUsers;

                            // A count below 1 sends nothing further, closes the port and
                            // reports Success.
                            if (CurrentUser > UserCount)
                            {
                                //no users to retrieve??
                                _TheComms.CloseCommsPort();

                                OnCompleted?.Invoke(CompletionType.Success);
                                break;
                            }

                            // Example: a count of 3 sends level requests for users 1, 2 and 3,
                            // which leaves CurrentUser at 4.
                            UserStage = DownloadStages.DOWNLOAD_USERLEVEL;

                            ThePacket = new GetUserlevelPacket(CurrentUser++);
                            ThePacket.SetEvent(GetUserData_OnEvent);

                            _TheComms.SendPacket(ThePacket, false);
                        }
                        else
                        {
                            _TheComms.CloseCommsPort();

                            OnCompleted?.Invoke(CompletionType.Failed);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_USERLEVEL:
                        if (ReturnedData is GetUserlevelPacket.UserLevelStruct UserLevel)
                        {
                            //got the userlevel(s)
                            _TheCIE.UpdateUserLevel(UserLevel.UserNumber, UserLevel.UserLevel, 0);

                            // More users remain while CurrentUser has not passed the count.
                            // Otherwise the level pass ends and the name pass restarts at user 1.
                            if (CurrentUser <= UserCount)
                            {
                                UserStage = DownloadStages.DOWNLOAD_USERLEVEL;

                                ThePacket = new GetUserlevelPacket(CurrentUser++);
                                ThePacket.SetEvent(GetUserData_OnEvent);

                                _TheComms.SendPacket(ThePacket, false);
                            }
                            else
                            {
                                // Reset so the name pass starts again from user 1; the
                                // post-increment then leaves CurrentUser at 2.
                                CurrentUser = 1;

                                UserStage = DownloadStages.DOWNLOAD_USERDETAILS;

                                ThePacket = new GetUsernamePacket(CurrentUser++);
                                ThePacket.SetEvent(GetUserData_OnEvent);

                                _TheComms.SendPacket(ThePacket, false);

                            }
                        }
                        else
                        {
                            _TheComms.CloseCommsPort();

                            OnCompleted?.Invoke(CompletionType.Failed);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_USERDETAILS:
                        if (ReturnedData is GetUsernamePacket.UserNameStruct UserName)
                        {
                            //got the username(s)
                            _TheCIE.UpdateUserName(UserName.UserNumber, UserName.Name);

                            if (CurrentUser <= UserCount)
                            {
                                UserStage = DownloadStages.DOWNLOAD_USERDETAILS;

                                ThePacket = new GetUsernamePacket(CurrentUser++);
                                ThePacket.SetEvent(GetUserData_OnEvent);

                                _TheComms.SendPacket(ThePacket, false);
                            }
                            else
                            {
                                // The name pass ends the same way, and the functionality pass
                                // restarts at user 1.
                                CurrentUser = 1;

                                UserStage = DownloadStages.DOWNLOAD_USERFUNC;

                                ThePacket = new GetUserFunctionalityPacket(CurrentUser++);
                                ThePacket.SetEvent(GetUserData_OnEvent);

                                _TheComms.SendPacket(ThePacket, false);
                            }
                        }
                        else
                        {
                            _TheComms.CloseCommsPort();

                            OnCompleted?.Invoke(CompletionType.Failed);
                        }
                        break;

                    case DownloadStages.DOWNLOAD_USERFUNC:
                        if(ReturnedData is GetUserFunctionalityPacket.AllowedFunctionStruct UserFunction)
                        {
                            //got the userfunctionality(ies)
                            _TheCIE.UpdateUserFunction(UserFunction);

                            if (CurrentUser <= UserCount)
                            {
                                // Unlike the earlier passes, this branch leaves UserStage as it
                                // is, because it is already DOWNLOAD_USERFUNC.
                                ThePacket = new GetUserFunctionalityPacket(CurrentUser++);
                                ThePacket.SetEvent(GetUserData_OnEvent);

                                _TheComms.SendPacket(ThePacket, false);
                            }
                            else
                            {
                                // After the last functionality record, the port is closed and then
                                // Success is reported.
                                _TheComms.CloseCommsPort();

                                OnCompleted?.Invoke(CompletionType.Success);
                            }
                        }
                        else
                        {
                            // A reply of the wrong type at any pass stops the whole download.
                            // Nothing stored in the CIE model so far is undone here.
                            _TheComms.CloseCommsPort();

                            OnCompleted?.Invoke(CompletionType.Failed);
                        }
                        break;


                    // Any other stage value ignores the reply.
                    default:
                        break;
                }

                
            }

        }
    }
}
