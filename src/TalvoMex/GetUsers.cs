/*
 * User-count, panel-level and configuration-user packets built on the same op-plus-job command
 * pattern. The two SET packets encode a single number as a UserNumberValue element, are ackable
 * with a retry limit of 3, and pass their reply on undecoded. The four GET packets send only op
 * and job, then decode the reply command: the op must be RETURN and the job must echo the one
 * sent, otherwise the event carries null. GetPanelLevelPacket, GetCountUsersPacket and
 * GetConfigUserNumberPacket raise a boxed int, and GetConfigUserPacket raises a ConfigUserStruct
 * with number, level and a fixed-length name. Every handler sets Finished on each path.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.COUNTUSERS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.COUNTUSERS)]
    public class SetUserCountPacket : Packet
    {
        /// <summary>
        /// Set user count Packet
        /// </summary>
        /// <param name="usercount"></param>
        public SetUserCountPacket(int usercount)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            RetryLimit = 3;
            MessageElement<OperatingCodes> theOP = OperatingCodes.SET;
            MessageElement<VariableCodes> theJob = VariableCodes.COUNTUSERS;
            // The count uses the UserNumberValue element type, so it is encoded the same way as a
            // user number.
            MessageElementStandard<UserNumberValue> userNumVal = (MessageElementStandard<UserNumberValue>)usercount;
            OnResponse += SetUserCountPacket_OnResponse;
            Payload.Add(theOP + theJob + userNumVal);
            TheOp = theOP;
            TheJob = theJob;
        }
        /// <summary>
        /// Any reply, including null, is forwarded as is.
        /// </summary>
        private void SetUserCountPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(TheResponse);
            Finished = true;
        }
    }
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.MAXUSERS)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.MAXUSERS)]
    public class SetUserMaxPacket : Packet
    {
        /// <summary>
        /// Set max users Packet
        /// </summary>
        /// <param name="maxusers"></param>
        public SetUserMaxPacket(int maxusers)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
            RetryLimit = 3;
            MessageElement<OperatingCodes> theOP = OperatingCodes.SET;
            MessageElement<VariableCodes> theJob = VariableCodes.MAXUSERS;
            // As with the user count, the maximum is encoded as a UserNumberValue.
            MessageElementStandard<UserNumberValue> userNumVal = (MessageElementStandard<UserNumberValue>)maxusers;
            OnResponse += SetUserMaxPacket_OnResponse;
            Payload.Add(theOP + theJob + userNumVal);
            TheOp = theOP;
            TheJob = theJob;
        }
        private void SetUserMaxPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(TheResponse);
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.PANELLEVEL)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.PANELLEVEL)]
    public class GetPanelLevelPacket : Packet
    {
        /// <summary>
        /// GET panel user level code
        /// </summary>
        public GetPanelLevelPacket()
        {
            // The GETs in this file are not ackable and have a retry limit of 1.
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            RetryLimit = 1;

            MessageElement<OperatingCodes> theOP = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.PANELLEVEL;

            OnResponse += GetPanelLevelPacket_OnResponse;
            // The request has no arguments after op and job.
            this.Payload.Add(theOP + theJob);
            TheOp = theOP;
            TheJob = theJob;

        }

        private void GetPanelLevelPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> TheOP;
            MessageElement<VariableCodes> TheJob;
            // The reply's command is decoded from index 0; the op and job widths move index on to
            // the value.
            List<byte> cmd = TheResponse.Payload.GetCommand().ToList();
            int index = 0;
            TheOP = cmd.Skip(index).ToArray();
            index += TheOP.Width;

            // A reply that is not RETURN raises null and stops before the job is read.
            if ((OperatingCodes)TheOP != OperatingCodes.RETURN)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            TheJob = cmd.Skip(index).ToArray();
            index += TheJob.Width;

            // The job must echo PANELLEVEL; a reply for another variable raises null.
            if ((VariableCodes)TheJob != VariableCodes.PANELLEVEL)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            // The level is decoded as a UserLevelValue element and only its text form is used.
            MessageElementStandard<UserLevelValue> userLevel = cmd.Skip(index).ToArray();
            // The element's ToString text must parse as an int; if it does, for example "3",
            // listeners receive the boxed int 3, otherwise null.
            if (!int.TryParse(userLevel.ToString(), out int val))
            {
                TriggerEvent(null);
            }
            else
            {
                // Listeners get an int rather than a struct, so they must unbox it.
                TriggerEvent(val);
            };
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.COUNTUSERS)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.COUNTUSERS)]
    public class GetCountUsersPacket : Packet
    {
        /// <summary>
        /// GET user count result
        /// </summary>
        public GetCountUsersPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            RetryLimit = 1;

            MessageElement<OperatingCodes> theOP = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.COUNTUSERS;

            OnResponse += GetCountUsersPacket_OnResponse;
            // Like the panel level, this GET sends only op and job.
            this.Payload.Add(theOP + theJob);
            TheOp = theOP;
            TheJob = theJob;

        }

        private void GetCountUsersPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> TheOP;
            MessageElement<VariableCodes> TheJob;
            List<byte> cmd = TheResponse.Payload.GetCommand().ToList();
            int index = 0;
            TheOP = cmd.Skip(index).ToArray();
            index += TheOP.Width;

            if ((OperatingCodes)TheOP != OperatingCodes.RETURN)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            TheJob = cmd.Skip(index).ToArray();
            index += TheJob.Width;

            if ((VariableCodes)TheJob != VariableCodes.COUNTUSERS)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            // The count is decoded with the UserNumberValue element type, the same type
            // SetUserCountPacket uses to encode it.
            MessageElementStandard<UserNumberValue> maxusers = cmd.Skip(index).ToArray();
            // A parse failure raises null; success raises the count as a boxed int.
            if (!int.TryParse(maxusers.ToString(), out int val))
            {
                TriggerEvent(null);
            }
            else
            {
                TriggerEvent(val);
            };
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.CONFIGUSERNUMBER)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.CONFIGUSERNUMBER)]
    public class GetConfigUserNumberPacket : Packet
    {
        /// <summary>
        /// GET config user number result
        /// </summary>
        public GetConfigUserNumberPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            RetryLimit = 1;

            MessageElement<OperatingCodes> theOP = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.CONFIGUSERNUMBER;

            OnResponse += GetConfigUserNumberPacket_OnResponse;
            this.Payload.Add(theOP + theJob);
            TheOp = theOP;
            TheJob = theJob;

        }

        private void GetConfigUserNumberPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> TheOP;
            MessageElement<VariableCodes> TheJob;
            List<byte> cmd = TheResponse.Payload.GetCommand().ToList();
            int index = 0;
            TheOP = cmd.Skip(index).ToArray();
            index += TheOP.Width;

            if ((OperatingCodes)TheOP != OperatingCodes.RETURN)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            TheJob = cmd.Skip(index).ToArray();
            index += TheJob.Width;

            if ((VariableCodes)TheJob != VariableCodes.CONFIGUSERNUMBER)
            {
                TriggerEvent(null);
                Finished = true;
                return;
            }
            // The config user number is decoded as a UserNumberValue and raised as an int on
            // success.
            MessageElementStandard<UserNumberValue> cfgpinnumber = cmd.Skip(index).ToArray();
            if (!int.TryParse(cfgpinnumber.ToString(), out int val))
            {
                TriggerEvent(null);
            }
            else
            {
                TriggerEvent(val);
            };
            Finished = true;
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.CONFIGUSER)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.CONFIGUSER)]
    public class GetConfigUserPacket : Packet
    {
        /// <summary>
        /// Decoded form of a CONFIGUSER reply; UserName keeps the trimmed name as validated panel
        /// text.
        /// </summary>
        public struct ConfigUserStruct
        {
            public int UserNumber;
            public int UserLevel;
            public CaldaTia.StructuredText UserName;

        }
        /// <summary>
        /// GET config user info result
        /// </summary>
        public GetConfigUserPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            RetryLimit = 1;

            MessageElement<OperatingCodes> theOP = OperatingCodes.GET;
            MessageElement<VariableCodes> theJob = VariableCodes.CONFIGUSER;

            OnResponse += GetConfigUserPacket_OnResponse;
            this.Payload.Add(theOP + theJob);
            TheOp = theOP;
            TheJob = theJob;

        }

        private void GetConfigUserPacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> TheOP;
            MessageElement<VariableCodes> TheJob;
            // Filled field by field as the reply is read, and only raised once both numbers parse.
            ConfigUserStruct ret = new ConfigUserStruct();

            // A null response, missing payload or empty payload skips all decoding and falls
            // through to the null event at the end.
            if (TheResponse != null && TheResponse.Payload != null && TheResponse.Payload.NumberOfCommands >= 1)
            {

                List<byte> cmd = TheResponse.Payload.GetCommand().ToList();
                int index = 0;
                TheOP = cmd.Skip(index).ToArray();
                index += TheOP.Width;

                if ((OperatingCodes)TheOP == OperatingCodes.RETURN)
                {
                    TheJob = cmd.Skip(index).ToArray();
                    index += TheJob.Width;

                    if ((VariableCodes)TheJob == VariableCodes.CONFIGUSER)
                    {
                        MessageElementStandard<UserNumberValue> cfgpinnumber = (MessageElementStandard<UserNumberValue>)1;
                        MessageElementStandard<UserLevelValue> cfgpinlevel = (MessageElementStandard<UserLevelValue>)1;
                        // Number and level are read in that order, each advancing index by its
                        // width, so index ends at the first name byte.
                        cfgpinnumber = cmd.Skip(index).ToArray();
                        index += cfgpinnumber.Width;
                        cfgpinlevel = cmd.Skip(index).ToArray();
                        index += cfgpinlevel.Width;

                        // The name occupies exactly UserNameLength bytes after the level;
                        // List.GetRange throws ArgumentException if fewer bytes remain.
                        string text = new ConvertPanelToText(cmd.GetRange(index, UserNameLength).ToArray(), UserNameLength).UTF8String;
                        // Trailing spaces are removed, so "ANNA" followed by padding spaces
                        // becomes "ANNA"; leading spaces stay.
                        text = text.TrimEnd(' ');
                        // The trimmed text is wrapped with the same maximum length and the panel
                        // text validators.
                        ret.UserName = new CaldaTia.StructuredText(text, UserNameLength, CaldaTia.TextValidator.PanelTextValidator, CaldaTia.TextValidator.ValidCharacters);
                        // The name is built before the numbers are checked; if either number fails
                        // to parse, nothing is raised here and the null event below runs.
                        if (int.TryParse(cfgpinnumber.ToString(), out ret.UserNumber) && int.TryParse(cfgpinlevel.ToString(), out ret.UserLevel))
                        {
                            TriggerEvent(ret);
                            Finished = true;
                        }
                    }
                }
            }
            // Finished doubles as the success flag: it is only true here if the struct was raised,
            // so every other path, from null input to a parse failure, gets a single null event.
            // This relies on Finished being unset when the handler starts.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }

}
