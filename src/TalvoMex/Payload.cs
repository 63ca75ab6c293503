/*
 * Holds a packet payload as a FIFO queue of command byte arrays plus a PayloadType, and converts
 * between that and wire bytes. The RawPayloadDataToSend getter frames the commands according to
 * the type, and its setter classifies received bytes and splits frames into commands. GetCommand
 * removes as it reads, so AddRange and ClearAllCommands empty their source, while CopyRange and
 * the getter leave the queue intact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Newtonsoft.Json.Linq;
using SELTETIA;
using System.Collections.Concurrent;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    public class Payload
    {
        public enum PayloadTypes
        {
            Unknown,
            Normal,
            Ack,
            Nak,
            AckBusy,
            Enq,
            EnqAck,
            AckDis,
            NakBusy,
            AckFire,
            Abort
        }

        /// <summary>
        /// Caps only Normal serialisation; the Enq and EnqAck framing ignores it.
        /// </summary>
        const int _MESSAGE_MAX_PACKET_LENGTH = 1200;
        public static int MESSAGE_MAX_PACKET_LENGTH { get => _MESSAGE_MAX_PACKET_LENGTH; }

        /// <summary>
        /// Commands keep insertion order, which is the order they are framed and read back.
        /// </summary>
        protected ConcurrentQueue<Byte[]> _Commands = new ConcurrentQueue<byte[]>();
        public int NumberOfCommands
        {
            get
            {
                return _Commands.Count;
            }
        }
        /// <summary>
        /// Drains by repeated dequeue until GetCommand returns null.
        /// </summary>
        public void ClearAllCommands()
        {
            while (GetCommand() != null) { };
        }
        /// <summary>
        /// TryDequeue is retried while the count is positive, in case another thread empties the
        /// queue between the check and the dequeue. Null marks an empty queue and ends callers'
        /// read loops.
        /// </summary>
        public Byte[] GetCommand()
        {
            while (_Commands.Count > 0)
            {
                if (_Commands.TryDequeue(out Byte[] ToReturn))
                {
                    return ToReturn;
                }
            }
            return null;
        }
        /// <summary>
        /// Empty arrays are skipped; a null array throws NullReferenceException on Length.
        /// </summary>
        public void AddCommand(Byte[] CommandToAdd)
        {
            if (CommandToAdd.Length > 0)
                _Commands.Enqueue(CommandToAdd);
        }

        /// <summary>
        /// Moves commands in order and leaves thePayLoad empty.
        /// </summary>
        public void AddRange(Payload thePayLoad)
        {
            Byte[] tempCommand = thePayLoad.GetCommand();
            while (tempCommand != null)
            {
                AddCommand(tempCommand);
                tempCommand = thePayLoad.GetCommand();
            }
        }

        /// <summary>
        /// Enumerating a ConcurrentQueue reads a snapshot without dequeuing, so the source keeps
        /// its commands. Both payloads then refer to the same arrays.
        /// </summary>
        public void CopyRange(Payload thePayLoad)
        {
            foreach (Byte[] command in thePayLoad._Commands)
            {
                AddCommand(command);
            }
        }

        /// <summary>
        /// Rebuilds the whole serialised array on every read.
        /// </summary>
        public int PayloadSize { get => RawPayloadDataToSend.Count(); }

        public Payload.PayloadTypes PayloadType = Payload.PayloadTypes.Normal;
        public Byte[] RawPayloadDataToSend
        {
            get
            {
                List<Byte> MessageString = new List<Byte>();

                switch (PayloadType)
                {
                    // Each command is preceded by byte 2. For commands "AB" and "CDE" the output
                    // is 2,A,B,2,C,D,E followed by ETX.
                    case Payload.PayloadTypes.Normal:
                        {
                            if (NumberOfCommands > 0)
                            {
                                foreach (Byte[] theElement in _Commands)
                                {
                                    if (theElement != null)
                                    {
                                        // A 10-byte command is added only while the output holds
                                        // fewer than 1188 bytes, so the frame never exceeds 1199
                                        // bytes. The first command that does not fit stops the
                                        // loop: it and all later ones are left out of this frame
                                        // but stay queued.
                                        if (MessageString.Count() >= (MESSAGE_MAX_PACKET_LENGTH - (theElement.Count() + 1 + 1)))
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            MessageString.Add(2);
                                            MessageString.AddRange(theElement);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // An empty payload still produces the two-byte frame 2, ETX.
                                MessageString.Add(2);
                            }
                            MessageString.Add(Helpers.ETX);
                        }
                        break;
                    case Payload.PayloadTypes.Ack:
                        {
                            MessageString.Add(Helpers.ACK);
                        }
                        break;
                    case Payload.PayloadTypes.EnqAck:
                        // PING_ACK precedes each command, and byte 3 closes the frame. No length
                        // cap applies.
                        if (NumberOfCommands > 0)
                        {
                            foreach (Byte[] theElement in _Commands)
                            {
                                MessageString.Add(Helpers.PING_ACK);
                                MessageString.AddRange(theElement);
                            }
                        }
                        else
                        {
                            MessageString.Add(Helpers.PING_ACK);
                        }
                        MessageString.Add(3);
                        break;
                    case Payload.PayloadTypes.Enq:
                        // Same layout as EnqAck, with PING as the prefix.
                        if (NumberOfCommands > 0)
                        {
                            foreach (Byte[] theElement in _Commands)
                            {
                                MessageString.Add(Helpers.PING);
                                MessageString.AddRange(theElement);
                            }
                        }
                        else
                        {
                            MessageString.Add(Helpers.PING);
                        }
                        MessageString.Add(3);
                        break;
                    case Payload.PayloadTypes.AckBusy:
                    // Both busy types write the ACK_BUSY byte.
                    case Payload.PayloadTypes.NakBusy:
                        {
                            MessageString.Add(Helpers.ACK_BUSY);
                        }
                        break;
                    case Payload.PayloadTypes.Nak:
                        {
                            MessageString.Add(Helpers.NAK_DAT);
                        }
                        break;
                    case Payload.PayloadTypes.Abort:
                        {
                            MessageString.Add((Byte)0x36);
                        }
                        break;
                }
                // Types without a case here, namely Unknown, AckDis and AckFire, serialise to an
                // empty array.
                return MessageString.ToArray<Byte>();
            }
            // Parsed commands are appended to any already queued; existing commands are not
            // cleared.
            set
            {
                try
                {
                    List<Byte> TempBuffer = value.ToList<Byte>();
                    // Single bytes are compared in the order below and the first match wins; an
                    // unmatched byte gives Unknown.
                    if (TempBuffer.Count == 1)
                    {
                        var SingleByte = TempBuffer[0];
                        if (SingleByte == Helpers.ACK)
                        {
                            PayloadType = Payload.PayloadTypes.Ack;
                        }
                        else if (SingleByte == Helpers.ACK_DIS)
                        {
                            PayloadType = Payload.PayloadTypes.AckDis;
                        }
                        else if (SingleByte == Helpers.ACK_BUSY)
                        {
                            PayloadType = Payload.PayloadTypes.AckBusy;
                        }
                        else if (SingleByte == Helpers.NAK_BUSY)
                        {
                            PayloadType = Payload.PayloadTypes.NakBusy;
                        }
                        else if (SingleByte == Helpers.NAK)
                        {
                            PayloadType = Payload.PayloadTypes.Nak;
                        }
                        else if (SingleByte == Helpers.ACK_FIRE)
                        {
                            PayloadType = Payload.PayloadTypes.AckFire;
                        }
                        else if (SingleByte == Helpers.ABORT)
                        {
                            PayloadType = Payload.PayloadTypes.Abort;
                        }
                        else
                        {
                            PayloadType = Payload.PayloadTypes.Unknown;
                        }
                    }
                    else
                    {
                        // Index of the first ETX, or -1 when there is none.
                        int numberOfSpaces = TempBuffer.IndexOf(Helpers.ETX);

                        // Multi-byte input defaults to Normal even when the check below rejects
                        // it, and in that case no commands are added.
                        PayloadType = Payload.PayloadTypes.Normal;


                        // Accepts a frame that starts with 2, or one that starts with PING and
                        // whose first ETX is its last byte. A four-byte PING frame with ETX at
                        // index 3 passes; one with ETX at index 1 does not.
                        if ((TempBuffer.IndexOf(2) == 0) ||
                            (((TempBuffer.IndexOf(Helpers.PING) == 0) && (numberOfSpaces == (TempBuffer.Count) - 1)))
                            )
                        {
                            {
                                var FirstByte = TempBuffer[0];
                                if (FirstByte == 2)
                                {
                                    PayloadType = Payload.PayloadTypes.Normal;
                                }
                                else if (FirstByte == Helpers.PING)
                                {
                                    PayloadType = Payload.PayloadTypes.Enq;
                                }
                            }
                            ByteString TempByteString = new ByteString(TempBuffer);
                            // Bytes 2 and 3 act as separators, and each non-empty piece becomes
                            // one command.
                            ByteString[] TempCommands = TempByteString.Split(new char[] { '\u0002', '\u0003' });
                            int emptyCommandCount = 0;
                            foreach (var command in TempCommands)
                            {
                                if (command.Length > 0)
                                {
                                    _Commands.Enqueue(command);
                                }
                                else
                                {
                                    emptyCommandCount++;
                                }
                            }
                            // Up to two empty pieces pass silently; more are written to the error
                            // log.
                            if (emptyCommandCount > 2)
                            {
                                Helpers.WriteErrorLog("Received " + TempCommands.Count().ToString() + " commands, with " + emptyCommandCount.ToString() + " empty commands");
                            }
                        }
                    }


                }
                catch (Exception e)
                {
                    // Not rethrown, so PayloadType may already be changed and some commands queued
                    // when parsing fails.
                    Helpers.WriteErrorLog(e, "RawPayloadDataToSend set method");
                }
            }
        }

        /// <summary>
        /// Same rule as AddCommand: empty arrays are skipped.
        /// </summary>
        public void Add(Byte[] Command)
        {
            if (Command.Length > 0)
                _Commands.Enqueue(Command);
        }

    }

}
