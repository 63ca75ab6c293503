/*
 * Requests the user level for one user number and decodes the RETURN USERLEVEL reply into a
 * UserLevelStruct. The handler reads the op, job, user number and level in that order, advancing
 * an index by each element's width. It raises null for any other op or job, or for values that do
 * not parse as integers.
 */
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.USERLEVEL)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.USERLEVEL)]
    public class GetUserlevelPacket : Packet
    {
        /// <summary>
        /// A UserLevel info (user number and userlevel)
        /// </summary>
        public struct UserLevelStruct
        {
            public int UserNumber;
            public int UserLevel;
        }
        public GetUserlevelPacket(int usernumber)
        {
            // The user number is encoded as a UserNumberValue element and is the only argument
            // after op and job.
            MessageElementStandard<UserNumberValue> usernumVal = (MessageElementStandard<UserNumberValue>)usernumber;

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            RetryLimit = 1;

            MessageElement<OperatingCodes> theOP = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.USERLEVEL;

            OnResponse += GetUserlevelPacket_OnResponse;
            this.Payload.Add(theOP + theJob + usernumVal);
            TheOp = theOP;
            TheJob = theJob;

        }

        private void GetUserlevelPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> TheOP;
            MessageElement<VariableCodes> TheJob;
            var ret = new UserLevelStruct();
            List<byte> cmd = TheResponse.Payload.GetCommand().ToList();
            int index = 0;
            TheOP = cmd.Skip(index).ToArray();
            index += TheOP.Width;

            // A wrong op or job raises null and finishes at once, so no later field is read.
            if ((OperatingCodes)TheOP != OperatingCodes.RETURN)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            TheJob = cmd.Skip(index).ToArray();
            index += TheJob.Width;

            if ((VariableCodes)TheJob != VariableCodes.USERLEVEL)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            MessageElementStandard<UserNumberValue> usernum = cmd.Skip(index).ToArray();
            index += usernum.Width;
            MessageElementStandard<UserLevelValue> userLevel = cmd.Skip(index).ToArray();
            // Both values are converted through their ToString text; if either fails to parse, the
            // partly filled struct is dropped and null is raised.
            if (!int.TryParse(usernum.ToString(), out ret.UserNumber) ||
                !int.TryParse(userLevel.ToString(), out ret.UserLevel))
            {
                TriggerEvent(null);
            }
            else
            {
                TriggerEvent(ret);
            };
            // Finished is set after both the success event and the parse-failure event.
            Finished = true;
        }
    }
}
