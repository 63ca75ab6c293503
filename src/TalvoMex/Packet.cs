/*
 * Represents one framed message: a payload plus a mode, an optional header byte and an optional
 * sequence number, with flags and callbacks that track sending and response. The RawPacketData
 * getter builds the frame, and its setter parses the same layout back and checks the CRC.
 * AddPacket merges packets of the same mode up to a command-count and length limit. Owners raise
 * the event, completion and response callbacks through the public methods.
 */
using static TalvoMex.CIEComms;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    public class Packet
    {
        /// <summary>
        /// Each mode is sent as the single byte after 0x01; the values 0x30 to 0x39 are the ASCII
        /// digits '0' to '9', and None is the byte 0x00.
        /// </summary>
        public enum PacketMode
        {
            None = 0x00,
            ReservedCode = 0x30,
            SIAMandatoryPacketMode = 0x31,
            SIASupplementaryPacketMode = 0x32,
            MaintenancePacketMode = 0x33,
            RemoteAccessPacketMode = 0x34,
            WebWayOneCommsModuleCommands = 0x35,
            WebWayOneSlave232Mode = 0x36,
            WebWayOneAuxiliary485Mode = 0x37,
            TransparentPacketMode = 0x38,
            LocalMode = 0x39
        }
        /// <summary>
        /// These tags open the optional sections between the length field and the payload: 'H' is
        /// followed by one byte, and 'S' by four ASCII digits.
        /// </summary>
        private enum OptionalSectionType
        {
            Sequence = (int)'S',
            Header = (int)'H'
        }

        /// <summary>
        /// Holds one localized description for each of the eleven PacketMode values.
        /// </summary>
        static readonly Dictionary<PacketMode, string> PacketTypeDescriptions = new Dictionary<PacketMode, string>()
        {
            {PacketMode.None, QuadeTo.Properties.Resources.PacketMode_None },
            {PacketMode.ReservedCode, QuadeTo.Properties.Resources.PacketMode_Reserved },
            {PacketMode.SIAMandatoryPacketMode, QuadeTo.Properties.Resources.PacketMode_SIAMandatory },
            {PacketMode.SIASupplementaryPacketMode, QuadeTo.Properties.Resources.PacketMode_SIASupplementary },
            {PacketMode.MaintenancePacketMode, QuadeTo.Properties.Resources.PacketMode_Maintenance },
            {PacketMode.RemoteAccessPacketMode, QuadeTo.Properties.Resources.PacketMode_RemoteAccess },
            {PacketMode.WebWayOneCommsModuleCommands, QuadeTo.Properties.Resources.PacketMode_WebWayOneComms },
            {PacketMode.WebWayOneSlave232Mode, QuadeTo.Properties.Resources.PacketMode_WebWayOneSlave },
            {PacketMode.WebWayOneAuxiliary485Mode, QuadeTo.Properties.Resources.PacketMode_WebWayOneAux },
            {PacketMode.TransparentPacketMode, QuadeTo.Properties.Resources.PacketMode_Transparent },
            {PacketMode.LocalMode, QuadeTo.Properties.Resources.PacketMode_Local }
        };


        public delegate void EventDelegate(object ReturnedData);
        public delegate void MessageReceivedDelegate();
        public delegate void CompletionDelegate(object ReturnedData);
        public delegate void ResponsePacketDelegate(Packet TheResponse);
        public delegate void OnGoingToSendDelegate();

        public bool Acked;
        public bool Ackable = true;
        public bool Finished;
        public bool InProgress;
        public bool Waitable;
        OperatingCodes _TheOp;
        public OperatingCodes TheOp
        {
            get { return _TheOp; }
            set { _TheOp = value; }
        }

        VariableCodes _TheJob;
        public VariableCodes TheJob
        {
            get { return _TheJob; }
            set { _TheJob = value; }
        }

        ExtendedVariableCodes _TheExtJob;
        public ExtendedVariableCodes TheExtJob
        {
            get { return _TheExtJob; }
            set { _TheExtJob = value; }
        }

        /// <summary>
        /// Every read rebuilds the whole frame and its CRC, so the count includes the start,
        /// length, optional sections, CRC and end bytes as well as the payload.
        /// </summary>
        public int Size { get { return RawPacketData.Count(); } }
        public int PayloadLength { get { return Payload.PayloadSize; } }
        public int PayloadCount { get { return Payload.NumberOfCommands; } }
        private int _RetryLimit = 1;
        public int RetryLimit
        {
          get { return _RetryLimit; }
          set { _RetryLimit = value; }
        }
        /// <summary>
        /// Depends only on Age being non-zero, not on the IsTransmitted flag that
        /// StoredCommsPort.SendPacket sets.
        /// </summary>
        public bool Transmitted { get { return Age != 0; } }

        bool _istransmitted;
        public bool IsTransmitted
        {
            get { return _istransmitted; }
            set { _istransmitted = value; }
        }
        public PacketMode ThePacketMode;

        public Payload Payload = new Payload();
        public ushort Age;

        event EventDelegate OnEvent;
        public event CompletionDelegate OnComplete;
        public event OnGoingToSendDelegate OnAboutToSend;

        /// <summary>
        /// Raises the private OnEvent only when a handler is attached; outside code reaches it
        /// through CallEventHandler, or replaces it with SetEvent.
        /// </summary>
        protected void TriggerEvent(object ReturnedData = null)
        {
            if (OnEvent != null) OnEvent(ReturnedData);
        }

        protected void TriggerComplete(object ReturnedData)
        {
            if (OnComplete != null) OnComplete(ReturnedData);
        }

        /// <summary>
        /// Raises OnEvent with null at most once per packet; the event fires before Finished is
        /// set, so a handler still reads Finished as false.
        /// </summary>
        protected void CheckIfFinished()
        {
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }

        /// <summary>
        /// Leaves the given delegate as the only OnEvent handler, because every delegate in the
        /// current invocation list is removed first; passing null leaves no handler.
        /// </summary>
        public void SetEvent(EventDelegate eventhandler)
        {
            if (OnEvent == null)
            {
                OnEvent += eventhandler;
            }
            else
              {
                foreach (Delegate d in OnEvent.GetInvocationList())
                {
                    OnEvent -= (EventDelegate)d;
                }
                OnEvent += eventhandler;
            }
        }

        /// <summary>
        /// Applies the same replacement as SetEvent to OnResponse; AddPacket uses both methods to
        /// take over the handlers of the packet it merges.
        /// </summary>
        public void SetResponse(ResponsePacketDelegate responsehandler)
        {
            if (OnResponse == null)
            {
                OnResponse += responsehandler;
            }
            else
              {
                foreach (Delegate d in OnResponse.GetInvocationList())
                {
                    OnResponse -= (ResponsePacketDelegate)d;
                }
                OnResponse += responsehandler;
            }
        }

        public void CallEventHandler(Object ReturnedData)
        {
            TriggerEvent(ReturnedData);
        }

        public void AboutToSendPacket()
        {
            if (OnAboutToSend != null) OnAboutToSend();
        }

        public event ResponsePacketDelegate OnResponse;

        /// <summary>
        /// Copies payload commands, mode, flags and retry limit, and adds the source's OnEvent and
        /// OnResponse handlers. TheOp, TheJob, TheExtJob, Age, the optional header and sequence
        /// settings, OnComplete and OnAboutToSend are not copied, so they keep their defaults.
        /// </summary>
        public Packet(Packet thePacket)
        {
            if (thePacket.Payload.NumberOfCommands > 0)
            {
                Payload.CopyRange(thePacket.Payload);
            }

            ThePacketMode = thePacket.ThePacketMode;
            Ackable = thePacket.Ackable;
            Waitable = thePacket.Waitable;
            Acked = thePacket.Acked;
            Finished = thePacket.Finished;
            InProgress = thePacket.InProgress;
            RetryLimit = thePacket.RetryLimit;
          OnEvent += thePacket.OnEvent;
            OnResponse += thePacket.OnResponse;
        }

        public Packet()
        {
        }

        /// <summary>
        /// Parsing goes through the RawPacketData setter, so a frame with a bad CRC or malformed
        /// fields throws TELLERAError from this constructor.
        /// </summary>
        public Packet(ByteString PacketData)
        {
            RawPacketData = (byte[])PacketData;
        }

        public Packet(PacketMode _packetmode)
        {
            ThePacketMode = _packetmode;
        }

        public Packet(PacketMode _packetmode, ByteString PacketData)
        {
            ThePacketMode = _packetmode;
            RawPacketData = (byte[])PacketData;
        }

        /// <summary>
        /// Returns false when the other packet was merged into this one. It returns true, with
        /// nothing merged, when the modes differ, when this packet already holds MaxAllowedPackets
        /// commands, or when the two payloads together would exceed MESSAGE_MAX_PACKET_LENGTH. For
        /// example, with a limit of 5 and PayloadCount already 5, it returns true without checking
        /// sizes.
        /// </summary>
        public bool AddPacket(Packet PacketToAdd, int MaxAllowedPackets)
        {
            if (PacketToAdd.ThePacketMode == ThePacketMode)
            {
                if (PayloadCount >= MaxAllowedPackets)
                {
                    return true;
                }

    

                if (Payload.PayloadSize + PacketToAdd.Payload.PayloadSize <= Payload.MESSAGE_MAX_PACKET_LENGTH)
                {
                    // Takes commands from the other payload until GetCommand returns null, and
                    // adds each one to this payload.
                    var CurrentCommand = PacketToAdd.Payload.GetCommand();
                  for (;CurrentCommand != null;)
                    {
                        Payload.AddCommand(CurrentCommand);
                        CurrentCommand = PacketToAdd.Payload.GetCommand();
                    }

                    // After a merge, this packet's OnEvent and OnResponse are replaced by the
                    // merged packet's handlers, so only the handlers of the most recently merged
                    // packet stay attached.
                    SetEvent(PacketToAdd.OnEvent);
                    SetResponse(PacketToAdd.OnResponse);
                    return false;
                }
              
            }
            return true;
        }

        public void ReceivedResponse(Packet TheResponse)
        {
            if (OnResponse != null) OnResponse(TheResponse);
        }
      
       const uint CRC_POLYNOMIAL = 0x1021;

        /// <summary>
        /// Computes a CRC-16 with polynomial 0x1021 and initial value 0xFFFF, taking the most
        /// significant bit first and applying no final XOR; the ASCII text 123456789 gives 0x29B1.
        /// The getter and the setter both apply it to the bytes between the 0x01 start byte and the
        /// CRC field.
        /// </summary>
        ushort CalculateCRC(byte[] Data)
       {
         ushort CRC = 0xFFFF;

         foreach (byte b in Data)
           {
             // Each byte is XORed into the top eight bits, then eight shift steps run; a step also
             // XORs in the polynomial when bit 15 was set before the shift.
             CRC ^= (ushort)(((ushort)b) << 8);
             for (int i = 0; i < 8; i++)
             {
                 if ((CRC & 0x8000) != 0)
                 {
                   CRC = (ushort)((CRC << 1) ^ CRC_POLYNOMIAL);
                 }
                 else
                 {
                   CRC <<= 1;
                 }
             }
           }
         return CRC;
       }

       public byte[] RawPacketData
        {
            // Builds the frame in this order: 0x01, the mode byte, the payload length as four
            // ASCII digits, optionally 'H' and the header byte, optionally 'S' and four ASCII
            // digits, the payload, the CRC as four uppercase hex characters, and 0x04. A
            // three-byte payload in TransparentPacketMode with no options starts 0x01 '8' '0' '0'
            // '0' '3'.
            get
            {
                byte[] PayloadData = Payload.RawPayloadDataToSend;
                ByteString TheData = new ByteString();

                TheData += new byte[] { 0x01, (byte)ThePacketMode };

                // D4 gives exactly four digits only for lengths 0 to 9999, which is the width the
                // setter reads back.
                TheData += System.Text.Encoding.ASCII.GetBytes(PayloadData.Length.ToString("D4"));

                if (OptHeaderUsed)
                {
                    TheData += new byte[] { (byte)OptionalSectionType.Header, _OptionalHeaderValue };
                }
              if (SeqNumberUsed)
              {
                TheData += (byte)OptionalSectionType.Sequence;
                // This field has the same four-digit width as the length field, so sequence
                // numbers from 0 to 9999 round-trip.
                TheData += System.Text.Encoding.ASCII.GetBytes(_SequenceNumber.ToString("D4"));
              }

              TheData += PayloadData;

                // Skip(1) leaves out only the 0x01 start byte, so the CRC covers the mode, length,
                // optional sections and payload.
                var crc = CalculateCRC(TheData.Skip(1).ToArray());
              TheData += crc.ToString("X4");

                TheData += (byte)0x04;

                return TheData.ToArray();
            }
            set
            {
                // A value is parsed only if it starts with 0x01 and its last byte is 0x04.
                // Otherwise it is ignored without error and the packet keeps its state.
                var vals = new List<byte>(value);
                try
                {
                    int PacketStart = vals.IndexOf((byte)0x01);
                    int PacketEnd = vals.LastIndexOf((byte)0x04);
                    if ((PacketStart == 0) && (PacketEnd == (vals.Count - 1)))
                    {
                        // The CRC text is the four bytes before the final 0x04. In a 12-byte frame
                        // CRCLoc is 7, the CRC sits at indexes 7 to 10, and 0x04 is at index 11.
                        int CRCLoc = value.Length - 5;

                        string CRCStr = ((char)value[CRCLoc]).ToString() + ((char)value[CRCLoc + 1]).ToString() + ((char)value[CRCLoc + 2]).ToString() + ((char)value[CRCLoc + 3]).ToString();
                        var _2toEnd = vals.ToList();

                        _2toEnd.RemoveAt(0);  // Remove the packet start indicator.
                        // After RemoveAt(0) every index is one lower, hence CRCLoc - 1. In the
                        // 12-byte example this removes indexes 6 to 10 and leaves the seven bytes
                        // that the getter's CRC covered.
                        _2toEnd.RemoveRange(CRCLoc - 1, 5);    // Remove 4 bytes of CRC and packet end indicator.
                        var crc = CalculateCRC(_2toEnd.ToArray());

                        // Hex digits parse in either case; a non-hex CRC field throws
                        // FormatException, which the outer catch turns into ERROR_UNKNOWN.
                        if (ushort.Parse(CRCStr, System.Globalization.NumberStyles.HexNumber) != crc)
                        {
                            throw new TELLERAError(ResultCode.ERROR_CRC);
                        }

                        ThePacketMode = (PacketMode)_2toEnd[0];

                        // The length field is the four ASCII digits after the mode byte, so pl = 5
                        // points at the first byte after it, where an optional section or the
                        // payload begins.
                        string pl1 = ((char)_2toEnd[1]).ToString() + ((char)_2toEnd[2]).ToString() + ((char)_2toEnd[3]).ToString() + ((char)_2toEnd[4]).ToString();
                        int pl = 5;
                        var PayloadLen = ushort.Parse(pl1);

                        SeqNumberUsed = false;

                      int i;
                      // At most two sections are read, one per OptionalSectionType value. The
                      // first byte that is neither 'S' nor 'H' starts the payload, and no section
                      // is read once only the payload length given by the length field remains.
                      for (i = 0; i < Enum.GetValues(typeof(OptionalSectionType)).Length && _2toEnd.Count - pl > PayloadLen; i++)
                      {
                        try
                        {
                          // For example, with length field 0003 and 13 bytes left, pl 5 points at
                          // 'S'. After sequence 0012 is read, pl is 10, 13 - 10 equals 3, and the
                          // loop stops with three payload bytes.
                          var optioncode = (OptionalSectionType)_2toEnd[pl];
                          if ( Enum.IsDefined(typeof(OptionalSectionType), optioncode))
                          {
                            pl++;
                            switch (optioncode)
                            {
                              case OptionalSectionType.Header:
                                SetOptionalHeaderCode(_2toEnd[pl]);
                                pl++;
                                break;
                              case OptionalSectionType.Sequence:
                                // Reads four ASCII digits. Non-digits make int.Parse throw, and a
                                // frame that is too short raises an index error; the inner catch
                                // logs either one and stops reading sections.
                                var seqcodestr = System.Text.Encoding.ASCII.GetString(new[] {_2toEnd[pl], _2toEnd[pl+1], _2toEnd[pl+2], _2toEnd[pl+3]});
                                SetOptionalSequenceNumber(int.Parse(seqcodestr));
                                pl = pl + 4;
                                break;
                            }
                          }
                          else{
                            break;
                          }
                        }
                        catch (Exception ex)
                        {
                          Helpers.WriteErrorLog(ex, "");
                          break;
                        }
                      }
                      // Everything from pl to the end becomes the payload; it is not cut to the
                      // value of the length field.
                      Payload.RawPayloadDataToSend = _2toEnd.Skip(pl).ToArray();
                    }
                }
                catch
                (SystemException ex)
                {
                    // Any SystemException from parsing, such as a bad length field or a frame too
                    // short to hold the CRC field, is logged and rethrown as TELLERAError
                    // ERROR_UNKNOWN with the original stack trace and message.
                    Helpers.WriteErrorLog(ex, "");
                    TELLERAError ee = ResultCode.ERROR_UNKNOWN;
                    ee.StackTrace = ex.StackTrace;
                    ee.Message = "Untrapped Exception : " + ex.Message;
                    throw ee;
                }
            }
        }

        private byte _OptionalHeaderValue;
        private bool OptHeaderUsed = false;

        public void SetOptionalHeaderCode(byte Code)
        {
            _OptionalHeaderValue = Code;
            OptHeaderUsed = true;
        }

        /// <summary>
        /// Keeps the stored value but stops the 'H' section from being written into the frame.
        /// </summary>
        public void ClearOptionalHeaderCode()
        {
            OptHeaderUsed = false;
        }

        private int _SequenceNumber;
        private bool SeqNumberUsed = false;

        public void SetOptionalSequenceNumber(int Number)
        {
            _SequenceNumber = Number;
            SeqNumberUsed = true;
        }

        public void ClearOptionalSequenceNumber()
        {
            SeqNumberUsed = false;
        }

        public string HexDump
        {
            get
            {
                return Helpers.HexDump(RawPacketData, Helpers.MessageType.CIEComms);
            }
        }

        /// <summary>
        /// The base version always throws ERROR_PACKET_CREATION_ERROR, so message processing exists
        /// only in overrides.
        /// </summary>
        public virtual void ProcessMessage(string val)
        {
            throw new TELLERAError(ResultCode.ERROR_PACKET_CREATION_ERROR);
        }
    }
}
