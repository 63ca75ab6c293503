/*
 * Builds request packets that read or write panel settings: communicator status, resound mode,
 * default zone, rules and user names. Each packet constructor joins an operating code and a
 * variable code, plus any arguments, into its payload and subscribes its own response handler.
 * Handlers that decode the reply walk the returned command bytes with a moving offset, advancing
 * by each element's Width. Every handler reports through TriggerEvent and sets Finished.
 * SetUserName chains three sends (start of configuration in write mode, the username packet, end
 * of data), then closes the port and raises OnCompleted with whether the username packet came back
 * as an Ack.
 */
using System;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;
using QuadeTo;


namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.EXTERNALCOMMUNICATOR)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.EXTERNALCOMMUNICATOR)]

    public class GetExternalCommunicatorPacket : Packet
    {
        /// <summary>
        /// Sends GET EXTERNALCOMMUNICATOR with no arguments and Ackable off. TheOp and TheJob keep
        /// the two codes alongside the payload.
        /// </summary>
        public GetExternalCommunicatorPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> _op = OperatingCodes.GET;
            MessageElement<VariableCodes> _job = VariableCodes.EXTERNALCOMMUNICATOR;			

			OnResponse += GetExternalCommunicatorPacket_OnResponse;

            // The + operator joins the elements in order, so the operating code precedes the
            // variable code in the payload bytes.
            var TheData = _op + _job;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;
        }

        /// <summary>
        /// Decodes the reply positionally: the operating code, then the variable code, then six
        /// fixed fields. Each element is built from the bytes past ptr, and ptr then advances by
        /// that element's Width, so a wrong width on any field shifts every field read after it.
        /// </summary>
        private void GetExternalCommunicatorPacket_OnResponse(Packet TheResponse)
        {
            var data = TheResponse.Payload.GetCommand().ToList();

            int ptr = 0;

            var op = new MessageElement<OperatingCodes>
                (data.Skip(ptr).ToArray());

            ptr += op.Width;

            // Only a RETURN for EXTERNALCOMMUNICATOR is decoded. Any other reply skips the dialog
            // but still reaches TriggerEvent and Finished below.
            if (op == OperatingCodes.RETURN)
            {
                var job = new MessageElement<VariableCodes>
                    (data.Skip(ptr).ToArray());

                ptr += job.Width;

                if (job == VariableCodes.EXTERNALCOMMUNICATOR)
                {
                    // Four BoolSetting flags come first, then a GSMSignalStrength, then a final
                    // BoolSetting. ptr is not advanced after the last field because nothing
                    // follows it.
                    var InUse = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += InUse.Width;
                    var ARC = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += ARC.Width;
                    var Services = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += Services.Width;
                    var Configuration = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += Configuration.Width;
                    var Signal = new MessageElementStandard<GSMSignalStrength>(data.Skip(ptr).ToArray()); ptr += Signal.Width;
                    var disabled = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray());

                    // The decoded values appear only in this modal dialog as one comma-separated
                    // key=value line. The event fired afterwards carries no data.
                    Form1.TheForm1.ShowModalDialog("inuse=" + InUse + ",arc=" + ARC + ",services=" + Services + ",configuration=" + Configuration + ",signal=" + Signal + ",disabled=" + disabled + ",");
                }
            }

            // Runs on every path, so the caller learns the request ended even when nothing was
            // decoded.
            TriggerEvent();
            Finished = true;			
			
        }

    }


    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.INTERNALCOMMUNICATOR)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.INTERNALCOMMUNICATOR)]

    public class GetInternalCommunicatorPacket : Packet
    {
        public GetInternalCommunicatorPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> _op = OperatingCodes.GET;
            MessageElement<VariableCodes> _job = VariableCodes.INTERNALCOMMUNICATOR;			

			OnResponse += GetInternalCommunicatorPacket_OnResponse;

            var TheData = _op + _job;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;


        }

        /// <summary>
        /// Same positional decode as the external communicator handler, but it matches
        /// INTERNALCOMMUNICATOR in the variable code before reading the six fields.
        /// </summary>
        private void GetInternalCommunicatorPacket_OnResponse(Packet TheResponse)
        {
            var data = TheResponse.Payload.GetCommand().ToList();

            int ptr = 0;

            var op = new MessageElement<OperatingCodes>
                (data.Skip(ptr).ToArray());

            ptr += op.Width;

            if (op == OperatingCodes.RETURN)
            {
                var job = new MessageElement<VariableCodes>
                    (data.Skip(ptr).ToArray());

                ptr += job.Width;

                if (job == VariableCodes.INTERNALCOMMUNICATOR)
                {
                    var InUse = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += InUse.Width;
                    var ARC = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += ARC.Width;
                    var Services = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += Services.Width;
                    var Configuration = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray()); ptr += Configuration.Width;
                    var Signal = new MessageElementStandard<GSMSignalStrength>(data.Skip(ptr).ToArray()); ptr += Signal.Width;
                    var disabled = new MessageElementStandard<BoolSetting>(data.Skip(ptr).ToArray());

                    Form1.TheForm1.ShowModalDialog("inuse=" + InUse + ",arc=" + ARC + ",services=" + Services + ",configuration=" + Configuration + ",signal=" + Signal + ",disabled=" + disabled + ",");
                }
            }

            // Fires with no data whether or not the reply matched, mirroring the external handler.
            TriggerEvent();
            Finished = true;			
			
        }

    }


    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.RESOUNDMODE)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.RESOUNDMODE)]
    public class GetResoundModePacket : Packet
    {
        /// <summary>
        /// Requests the resound mode with GET RESOUNDMODE and nothing else in the payload.
        /// </summary>
        public GetResoundModePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> _op = OperatingCodes.GET;
            MessageElement<VariableCodes> _job = VariableCodes.RESOUNDMODE;			

			OnResponse += GetResoundModePacket_OnResponse;

            var TheData = _op + _job;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;
        }

        /// <summary>
        /// Hands the whole response packet to listeners undecoded, so the caller must parse the
        /// resound fields itself.
        /// </summary>
        private void GetResoundModePacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(TheResponse);
            Finished = true;
        }


    }

    public class SetResoundModePacket : Packet
    {
        /// <summary>
        /// The four arguments follow SET RESOUNDMODE in exactly this order. The argument order
        /// therefore fixes their byte positions in the payload.
        /// </summary>
        public SetResoundModePacket(MessageElement<ASCIIOnOffCodes> SounderOn,
                                       MessageElement<ASCIIOnOffCodes> ReBroadcastOn, 
                                       MessageElement<ASCIISounderDurationCodes> SounderDuration,
                                       MessageElement<ASCIISounderCodes> SounderOnOff)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // Unlike the GET packets, this one is marked Ackable.
            Ackable = true;

            MessageElement<OperatingCodes> _op = OperatingCodes.SET;
            MessageElement<VariableCodes> _job = VariableCodes.RESOUNDMODE;
			
			OnResponse += SetResoundModePacket_OnResponse;

            var TheData = _op + _job + SounderOn + ReBroadcastOn + SounderDuration + SounderOnOff;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;

        }
		
		/// <summary>
		/// Finished is set before TriggerEvent here, the reverse of the GET handlers, so listeners
		/// run with the packet already marked finished.
		/// </summary>
		private void SetResoundModePacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
			TriggerEvent(TheResponse);
        }


    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.DEFAULTZONE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.DEFAULTZONE)]

    public class GetDefaultZonePacket : Packet
    {
        public GetDefaultZonePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> _op = OperatingCodes.GET;
            MessageElement<VariableCodes> _job = VariableCodes.DEFAULTZONE;			

			OnResponse += GetDefaultZonePacket_OnResponse;

            var TheData = _op + _job;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;
        }

        /// <summary>
        /// Decodes a single ZoneIdType after a matching RETURN DEFAULTZONE header and reports it.
        /// Any other reply gets a data-less event instead.
        /// </summary>
        private void GetDefaultZonePacket_OnResponse(Packet TheResponse)
        {
            var data = TheResponse.Payload.GetCommand().ToList();

            int ptr = 0;

            var op = new MessageElement<OperatingCodes>
                (data.Skip(ptr).ToArray());

            ptr += op.Width;

            if (op == OperatingCodes.RETURN)
            {
                var job = new MessageElement<VariableCodes>
                    (data.Skip(ptr).ToArray());

                ptr += job.Width;

                if (job == VariableCodes.DEFAULTZONE)
                {
                    var ZoneId = new MessageElementStandard<ZoneIdType>
                        (data.Skip(ptr).ToArray());

					// Listeners receive the zone as a uint through the element's explicit
					// conversion, not the element itself.
					TriggerEvent((uint)ZoneId);
                    Finished = true;					
                }
            }

            // Finished doubles as a flag here. When the reply was not a matching RETURN, this
            // branch fires the empty event, so exactly one event is raised on either path.
            if (!Finished)
            {
                TriggerEvent();
                Finished = true;
            }
        }


    }

    public class SetDefaultZonePacket : Packet
    {
        /// <summary>
        /// The zone id is the only argument, appended after SET DEFAULTZONE.
        /// </summary>
        public SetDefaultZonePacket(MessageElementStandard<ZoneIdType> ZoneId)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;

            MessageElement<OperatingCodes> _op = OperatingCodes.SET;
            MessageElement<VariableCodes> _job = VariableCodes.DEFAULTZONE;
			
			OnResponse += SetDefaultZonePacket_OnResponse;

            var TheData = _op + _job + ZoneId;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;

        }
		
		/// <summary>
		/// The event carries no result, so listeners learn only that a reply arrived.
		/// </summary>
		private void SetDefaultZonePacket_OnResponse(Packet TheResponse)
        {
         	TriggerEvent();
            Finished = true;
        }


    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.ALLRULES)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.ALLRULES)]

    public class GetAllRulesPacket : Packet
    {
        /// <summary>
        /// Sends GET ALLRULES. The handler reads nothing from the reply and fires an empty event.
        /// </summary>
        public GetAllRulesPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> _op = OperatingCodes.GET;
            MessageElement<VariableCodes> _job = VariableCodes.ALLRULES;			

			OnResponse += GetAllRulesPacket_OnResponse;

            var TheData = _op + _job;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;
        }

        private void GetAllRulesPacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent();
            Finished = true;
        }


    }

    public class SetRulePacket : Packet
    {
        /// <summary>
        /// The payload holds only the SET and RULE codes, and Ackable is off.
        /// </summary>
        public SetRulePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> _op = OperatingCodes.SET;
            MessageElement<VariableCodes> _job = VariableCodes.RULE;
			
			OnResponse += SetRulePacket_OnResponse;

            var TheData = _op + _job;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;

        }
		
		private void SetRulePacket_OnResponse(Packet TheResponse)
        {
         	TriggerEvent();
            Finished = true;
        }


    }

    public class DeleteRulePacket : Packet
    {
        /// <summary>
        /// Same shape as SetRulePacket, but with the DELETE operating code.
        /// </summary>
        public DeleteRulePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> _op = OperatingCodes.DELETE;
            MessageElement<VariableCodes> _job = VariableCodes.RULE;			

			OnResponse += DeleteRulePacket_OnResponse;

            var TheData = _op + _job;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;
        }

        private void DeleteRulePacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent();
            Finished = true;
        }


    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.USERNAME)]
    [HandlesResponse(OperatingCodes.GET, VariableCodes.USERNAME)]

    public class GetUsernamePacket : Packet
    {
        /// <summary>
        /// The user number is encoded as a UserNumberValue and appended after GET USERNAME.
        /// RetryLimit is 1 here, against 3 for SetUsernamePacket.
        /// </summary>
        public GetUsernamePacket(int usernumber)
        {
			var un = new MessageElementStandard<UserNumberValue>(usernumber);
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
			RetryLimit = 1;

            MessageElement<OperatingCodes> _op = OperatingCodes.GET;
            MessageElement<VariableCodes> _job = VariableCodes.USERNAME;			

			OnResponse += GetUsernamePacket_OnResponse;

            var TheData = _op + _job + un;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;
        }


        /// <summary>
        /// Result handed to listeners on a successful decode: the parsed user number and the name
        /// with trailing spaces removed.
        /// </summary>
        public struct UserNameStruct
        {
            public int UserNumber;
            public string Name;
        }

        /// <summary>
        /// Reads the op and variable codes, then the user number and an 18-byte name. It raises the
        /// struct on success and a data-less event otherwise.
        /// </summary>
        private void GetUsernamePacket_OnResponse(Packet TheResponse)
        {
            var data = TheResponse.Payload.GetCommand().ToList();

            int ptr = 0;
            var op = new MessageElement<OperatingCodes>
                (data.Skip(ptr).ToArray());

            ptr += op.Width;


            UserNameStruct returnData = new UserNameStruct();

            if (op == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> job = new MessageElement<VariableCodes>
                    (data.Skip(ptr).ToArray());

                ptr += job.Width;

                if (job == VariableCodes.USERNAME)
                {
                    // This element, built from the value 1, is used only for its Width. GetRange
                    // below then takes exactly as many bytes as a user number occupies.
                    var usernumber = new MessageElementStandard<UserNumberValue>(1);
                    usernumber = new MessageElementStandard<UserNumberValue>(data.GetRange(ptr, usernumber.Width).ToArray());
                    ptr += usernumber.Width;
                    // The name is a fixed 18-byte field right after the user number. GetRange
                    // throws if fewer than 18 bytes remain.
                    byte[] namebytes = data.GetRange(ptr, 18).ToArray();

                    // TrimEnd removes the space padding that SetUsernamePacket adds. For example,
                    // "ABC" sent with 15 trailing spaces comes back as "ABC".
                    returnData.Name = new ConvertPanelToText(namebytes).UTF8String.TrimEnd(' ');
                    // Success also requires the user number's string form to parse as an int. If
                    // it does not, control falls to the empty event below.
                    if (int.TryParse(usernumber.ToString(), out returnData.UserNumber))
                    {
                        TriggerEvent(returnData);
                        Finished = true;
                        return;
                    }
                }
            }

            // Fallback for a non-RETURN reply, a different variable code, or an unparsable user
            // number.
            TriggerEvent();
            Finished = true;
        }
    }



    /// <summary>
    /// Runs one user-name write session. Each step is sent from the previous step's event handler,
    /// so the three packets go out strictly in sequence.
    /// </summary>
    public class SetUserName
    {
        readonly ICommsStream _TheComms;

        public delegate void SetUserNameResultDelegate(bool result);

        public event SetUserNameResultDelegate OnCompleted;

        readonly Packet ThePacket;
        /// <summary>
        /// Holds the username packet's outcome until the end-of-data reply arrives. It stays false
        /// unless an Ack payload was seen.
        /// </summary>
        bool retval;

		/// <summary>
		/// The exchange starts inside the constructor. It sends the start-of-configuration packet
		/// (Active, 0, 1) through the write-mode send before the username packet goes out.
		/// </summary>
		public SetUserName(ICommsStream TheComms, int usernumber, string username)
        {
            _TheComms = TheComms;

            ThePacket = new SetUsernamePacket(usernumber, username);

            if (ThePacket != null)
            {
                var p = new OpenCommsStartOfConfiguration(SystemPartitionCodes.Active, 0, 1);
                p.SetEvent(StartConfig_OnEvent);
                _TheComms.SendPacketWriteMode(p);
            }
        }

        /// <summary>
        /// Runs when the start-of-configuration packet raises its event. ReturnedData is ignored,
        /// and the username packet is then sent with the ordinary SendPacket.
        /// </summary>
        private void StartConfig_OnEvent(object ReturnedData)
        {
            if (ThePacket != null)
            {
                ThePacket.SetEvent(ThePacket_OnEvent);
                _TheComms.SendPacket(ThePacket);
            }
        }

        /// <summary>
        /// retval becomes true only for an Ack payload. A returned object that is not a Packet
        /// leaves retval as it was.
        /// </summary>
        private void ThePacket_OnEvent(object ReturnedData)
        {
            var response = ReturnedData as Packet;
            if (response != null)
            {
                if (response.Payload.PayloadType == Payload.PayloadTypes.Ack)
                {
                    retval = true;
                }
                else
                {
                    retval = false;
                }
            }
            // End of data is sent whatever the username result was, so the session moves on to
            // closing in every case.
            var p = new SetEndOfDataPacket();
            p.SetEvent(EndOfData_OnEvent);
            _TheComms.SendPacket(p);
        }

        /// <summary>
        /// The port is closed before reporting, so OnCompleted handlers run after the close. The
        /// null-conditional call skips raising the event when nobody subscribed.
        /// </summary>
        private void EndOfData_OnEvent(object ReturnedData)
        {
			_TheComms.CloseCommsPort();
            OnCompleted?.Invoke(retval);
        }

    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.USERNAME)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.USERNAME)]

    public class SetUsernamePacket : Packet
    {
        /// <summary>
        /// Builds SET USERNAME followed by the user number and a fixed 18-character, panel-encoded
        /// name, with Ackable on and three retries.
        /// </summary>
        public SetUsernamePacket(int usernumber, string username)
        {							  

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = true;
			RetryLimit = 3;

            MessageElement<OperatingCodes> _op = OperatingCodes.SET;
            MessageElement<VariableCodes> _job = VariableCodes.USERNAME;
			var un = new MessageElementStandard<UserNumberValue>(usernumber);			
			
			string n;
            // Forces the name to exactly 18 characters: longer names are cut and shorter ones
            // space-padded. For example, "ABC" becomes "ABC" plus 15 spaces.
            if (username.Length > 18)
            {
                n = username.Substring(0, 18);				
            }
            else
            {
                n = username.PadRight(18, ' ');
            }

            // Encodes the padded name at width 18, matching the 18-byte field that
            // GetUsernamePacket reads back.
            var name = new ConvertTextToPanel(n, 18).GetArray;			

			OnResponse += SetUsernamePacket_OnResponse;			

            var TheData = _op + _job + un + name;

            Payload.Add(TheData);

            TheOp = _op;
            TheJob = _job;
        }

		/// <summary>
		/// Passes the response whole to listeners. SetUserName checks its payload type for Ack to
		/// decide the result.
		/// </summary>
		private void SetUsernamePacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
			TriggerEvent(TheResponse);
        }

    }

}
