/*
 * Runs one end of a framed link. Packets queued by SendPacket go out one at a time from the head
 * of OutBuffer. Bytes passed to ReceiveData are decoded either as single control bytes or as
 * SOT…EOT frames, and these settle the head packet or feed responses to queued requests.
 * GenerateRequiredTxData alone decides whether the head may be sent; it runs after enabling,
 * queuing, each settled reply and each timeout. A shared one-second timer counts AckTicks down and
 * forces a TIMEOUT retry at zero. Outgoing bytes collect in RawOutData and leave only through
 * SendData, which raises DataOutEvent. Nothing is sent until Enabled is set true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Consumers subscribe to DataOutEvent to carry bytes to the wire and to Debug for error,
    /// warning and RX hex-dump text. InputFlushEvent fires once per ReceiveData call, after its
    /// bytes have been decoded.
    /// </summary>
    public class CommsHandler
    {

        public delegate void DebugOutputDelegate(string OutText);
        /// <summary>
        /// Receives text that starts with "Error : " or "Warning : ", or an RX hex dump whose lines
        /// each start with the caller's header and "RX : ".
        /// </summary>
        public event DebugOutputDelegate Debug;

        /// <summary>
        /// Gate checked by GenerateRequiredTxData and TimerEvent. While it is false, packets still
        /// queue, but nothing is transmitted and timeouts cause no retry.
        /// </summary>
        bool _Enabled = false;
        /// <summary>
        /// When set, the next reply to an inbound Normal frame is an Abort packet instead of an
        /// Ack. The flag clears itself once that Abort has been sent.
        /// </summary>
        public bool Abort { get => _Abort; set => _Abort = value; }

        public bool Enabled
        {
            get { return _Enabled; }
            set
            {
                // Setting true immediately tries to send the head of OutBuffer, so packets queued
                // while disabled start going out. Setting false does not recall a packet already
                // in flight; it only blocks later sends and timeout retries.
                _Enabled = value;
                if (value == true)
                {
                    GenerateRequiredTxData(ASCIICodes.ENABLED);
                }
            }
        }
        /// <summary>
        /// Bytes of the frame being collected, from SOT through EOT. The field outlives a single
        /// ReceiveData call, so a frame may arrive split over several chunks.
        /// </summary>
        private ByteString InputDataString = new ByteString();
        /// <summary>
        /// Only read in this class: ReadPacket and FindPacketType look at it without removing
        /// anything.
        /// </summary>
        protected List<Packet> InBuffer = new List<Packet>();
        /// <summary>
        /// Send queue. Index 0 is the packet being sent or retried. Single-byte ACK-style replies
        /// remove index 0, while parsed reply frames remove the first queued packet whose packet
        /// mode matches the reply's.
        /// </summary>
        protected List<Packet> OutBuffer = new List<Packet>();

        /// <summary>
        /// Number of one-second timer ticks to wait for a reply before a TIMEOUT. A value of 5, for
        /// example, gives roughly five seconds.
        /// </summary>
        private readonly uint AckWaitTime;
        /// <summary>
        /// Undecoded bytes from ReceiveData. ProcessRawDataIn empties this on every call.
        /// </summary>
        private ByteString RawInData = new ByteString();
        /// <summary>
        /// Bytes waiting for SendData. Several steps may append here, such as a packet, a ping
        /// reply or a NAK, and a single flush sends them all together in order.
        /// </summary>
        private ByteString RawOutData = new ByteString();

        /// <summary>
        /// The count includes the packet currently in flight.
        /// </summary>
        public int OutBufferCount()
        {
            return OutBuffer.Count;
        }

        /// <summary>
        /// Static, so one timer is shared by all instances. Each two-way instance adds its own
        /// TimerEvent handler, and Dispose on any instance stops and discards the timer for all of
        /// them.
        /// </summary>
        static System.Timers.Timer EventTimer = new System.Timers.Timer();
        private const int ONE_SECOND = 1000;

        bool _Abort = false;

        /// <summary>
        /// Persists between ReceiveData calls so that a frame split across chunks continues
        /// decoding where it left off.
        /// </summary>
        private DecodeStage CurrentDecodeStage = new DecodeStage();
        /// <summary>
        /// Becomes PacketTx when the head is sent and returns to None on a reply or timeout.
        /// GenerateRequiredTxData sends only in None, which keeps at most one packet outstanding.
        /// </summary>
        private TxMode TxState = new TxMode();
        /// <summary>
        /// Remaining seconds before a timeout. Zero means the countdown is stopped, because
        /// TimerEvent decrements and fires only while the value is above zero.
        /// </summary>
        protected uint AckTicks = new uint();

        /// <summary>
        /// Set each time the head packet is transmitted.
        /// </summary>
        protected DateTime LastPacketTxTime = DateTime.Now;
        /// <summary>
        /// Set when a reply to a ping, an Enq or a frame is queued, or when finished requests are
        /// removed.
        /// </summary>
        protected DateTime LastPacketRxTime = DateTime.Now;

        /// <summary>
        /// Filled by a cast in the constructor, so an owner that does not implement ICommsStream
        /// throws InvalidCastException there. It is used only to record the packet answered by an
        /// AckDis frame.
        /// </summary>
        private readonly ICommsStream Owner;
        /// <summary>
        /// True while ProcessRawDataIn decodes, so GenerateRequiredTxData only appends to
        /// RawOutData without flushing. Frame handlers clear it first when their follow-up send
        /// should go out at once.
        /// </summary>
        private bool BlockTX = false;
        /// <summary>
        /// Serialises TimerEvent, which runs on a timer thread, with ReceiveData so that a retry
        /// cannot interleave with decoding.
        /// </summary>
        private readonly object SyncRoot = new object();

        /// <summary>
        /// AckTicks starts full, so the countdown runs from construction onward. With TwoWayComms
        /// false the instance never hooks the timer, and gets no timeouts or retries.
        /// </summary>
        public CommsHandler(uint ackWaitTime, Object owner, bool TwoWayComms = true)
        {
            AckWaitTime = ackWaitTime;
            AckTicks = AckWaitTime;
            Owner = (ICommsStream)owner;

            if (TwoWayComms)
            {
                // Recreates the shared timer after a Dispose has set it to null.
                if (EventTimer == null)
                {
                    EventTimer = new System.Timers.Timer();
                }
                // Every two-way instance adds one more handler to the same timer, and each resets
                // its Interval and Enabled.
                EventTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimerEvent);
                EventTimer.Interval = ONE_SECOND;
                EventTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Reloads the full wait. If AckTicks was 0, this also restarts a stopped countdown.
        /// </summary>
        public void ResetAckTicks()
        {
            AckTicks = AckWaitTime;
        }

        /// <summary>
        /// Marks every queued packet Finished. Only the Normal-frame handler removes Finished
        /// packets, and only those already transmitted and not Ackable, so other marked packets
        /// stay queued. Exceptions are swallowed.
        /// </summary>
        public void EndCurrentJob()
        {
            try
            {
                foreach (Packet theElement in OutBuffer)
                {
                    theElement.Finished = true;
                }
            }
            catch (Exception) { }
        }

        private void RaiseError(string ErrorText)
        {
            if (Debug != null)
            {
                Debug("Error : " + ErrorText);
            }
        }
        /// <summary>
        /// Public so that callers can route warnings through the same Debug event with the "Warning
        /// : " prefix.
        /// </summary>
        public void RaiseWarning(string WarningText)
        {
            if (Debug != null)
            {
                Debug("Warning : " + WarningText);
            }
        }
        public void RaiseNotification(string NotificationText)
        {
        }

        /// <summary>
        /// Counts down once per second. With AckWaitTime 3, the ticks go 3→2→1→0, and at 0 the
        /// handler reloads to 3 and issues TIMEOUT. When nothing is queued, GenerateRequiredTxData
        /// leaves the reload in place, so an idle enabled handler issues a TIMEOUT every
        /// AckWaitTime seconds.
        /// </summary>
        private void TimerEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            lock (SyncRoot)
            {
                if (AckTicks > 0)
                {
                    AckTicks--;
                    if ((Enabled == true) && (AckTicks == 0) && ((TxState == TxMode.None) || (TxState == TxMode.PacketTx)))
                    {
                        // The reload happens before GenerateRequiredTxData, so a send made there
                        // can overwrite it, and the expired-packet path sets it to 0.
                        AckTicks = AckWaitTime;
                        // Needed because GenerateRequiredTxData acts only when TxState is None.
                        TxState = TxMode.None;
                        RaiseNotification("TIMEOUT Event raised");
                        GenerateRequiredTxData(ASCIICodes.TIMEOUT);
                    }
                }
            }
        }

        /// <summary>
        /// The packet joins the tail. It is sent right away only if the handler is enabled and
        /// idle; otherwise it waits until a reply or timeout frees the link. The op and job
        /// arguments only shape the notification text.
        /// </summary>
        public void SendPacket(Packet Data)
        {
            OutBuffer.Add(Data);
            GenerateRequiredTxData(ASCIICodes.NEW_MESSAGE, Data.TheOp, Data.TheJob, Data.TheExtJob);
        }

        /// <summary>
        /// Peeks at the head without removing it. The method returns ERROR_OK even when the buffer
        /// is empty, leaving Data null, so callers must test Data.
        /// </summary>
        public SELTETIA.ResultCode ReadPacket(out Packet Data)
        {
            Data = null;
            if (InBuffer.Count > 0)
            {
                Data = InBuffer[0];
            }
            return ResultCode.ERROR_OK;
        }
        /// <summary>
        /// Matches exact runtime types only, so subclasses of PacketType are not returned. A new
        /// list is built on each call, in buffer order.
        /// </summary>
        public List<Packet> FindPacketType(Type PacketType)
        {
            List<Packet> TempPackets = new List<Packet>();
            foreach (Packet theElement in InBuffer)
            {
                if (theElement.GetType() == PacketType)
                {
                    TempPackets.Add(theElement);
                }
            }
            return TempPackets;
        }

        public delegate void SendHandlerDelegate(Byte[] Data);
        public event SendHandlerDelegate DataOutEvent;
        /// <summary>
        /// Sends everything accumulated in RawOutData as one DataOutEvent call.
        /// </summary>
        private void SendData()
        {
            if (RawOutData.Length > 0)
            {
                if (DataOutEvent != null)
                {
                    DataOutEvent(RawOutData);
                }
            }
            // Cleared even when no handler is subscribed, so pending bytes are dropped in that
            // case.
            RawOutData.Length = 0;
        }

        public void ReceiveData(byte[] Data, string header = "")
        {
            lock (SyncRoot)
            {
                RawInData += Data;
                if (RawInData.Length > 0)
                {
                    // Each newline in the dump gains the header and "RX : " again. With header "P1
                    // ", for example, every dump line reads "P1 RX : …".
                    Debug?.Invoke(header + "RX : " + Helpers.HexDump(RawInData, Helpers.MessageType.CIEComms).Replace("\n", "\r\n" + header + "RX : "));
                }
                // Decoding runs inside the lock so the timer cannot retry in the middle of a
                // frame.
                ProcessRawDataIn();
            }
        }


        public delegate void InputFlushDelegate();
        public event InputFlushDelegate InputFlushEvent;


        /// <summary>
        /// Acts on the static timer, so every instance loses its timeouts, not just this one.
        /// </summary>
        public void Dispose()
        {
            if (EventTimer != null)
            {
                // Removal works with a new delegate instance because delegate equality compares
                // target and method.
                EventTimer.Elapsed -= new System.Timers.ElapsedEventHandler(TimerEvent);
                EventTimer.Enabled = false;
                EventTimer.Dispose();
            }
            EventTimer = null;
        }


        /// <summary>
        /// Acts only when Enabled is true and TxState is None. TIMEOUT is the only LastResult that
        /// changes the head: it clears InProgress and drops the head once Age reaches RetryLimit.
        /// The head is sent only while InProgress is false. After a NAK it therefore stays unsent
        /// until the timer's TIMEOUT releases it. The method always returns ERROR_OK.
        /// </summary>
        private SELTETIA.TELLERAError GenerateRequiredTxData(ASCIICodes LastResult,
            CIEComms.OperatingCodes op = OperatingCodes.ERROR,
            CIEComms.VariableCodes code = VariableCodes.NONE,
            CIEComms.ExtendedVariableCodes extcode = ExtendedVariableCodes.NONE)
        {
            // The notification names the variable code, the extended code or neither, in that
            // order of preference.
            if (code != VariableCodes.NONE)
            {
                RaiseNotification("GenerateRequiredTxData : " + LastResult.ToString() + " (" + code.ToString() + "),  Count = " + OutBuffer.Count.ToString());
            }
            else if (extcode != ExtendedVariableCodes.NONE)
            {
                RaiseNotification("GenerateRequiredTxData : " + LastResult.ToString() + " (" + extcode.ToString() + "),  Count = " + OutBuffer.Count.ToString());
            }
            else
            {
                RaiseNotification("GenerateRequiredTxData : " + LastResult.ToString() + ", Count = " + OutBuffer.Count.ToString());
            }

            if ((Enabled == true) && (TxState == TxMode.None))
            {
                if ((OutBuffer.Count > 0) && (OutBuffer[0] != null))
                {
                    if (LastResult == ASCIICodes.TIMEOUT)
                    {
                        // Releasing InProgress is what lets the check below resend the same
                        // packet.
                        OutBuffer[0].InProgress = false;
                        // Age rises by one per transmission. With RetryLimit 3 and Age starting at
                        // 0, sends make Age 1, 2 and 3, and the third timeout finds 3 ≥ 3 and
                        // drops the packet, so it goes out three times.
                        if (OutBuffer[0].Age >= OutBuffer[0].RetryLimit)
                        {
                            OutBuffer.RemoveAt(0);
                            // Stops the countdown. It is reloaded below if another packet is sent.
                            AckTicks = 0;
                            RaiseNotification("TIMEOUT - oldest message has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                        }
                    }
                    // The count is checked again because the removal may have emptied the queue.
                    // InProgress false means the head is new or was released by a timeout.
                    if ((OutBuffer.Count > 0) && (OutBuffer[0].InProgress == false))
                    {
                        // Called before RawPacketData is read, so anything it changes is reflected
                        // in the bytes sent.
                        OutBuffer[0].AboutToSendPacket();
                        OutBuffer[0].InProgress = true;
                        // Appended, not assigned, so replies already waiting in RawOutData go out
                        // ahead of the packet in the same flush.
                        RawOutData += OutBuffer[0].RawPacketData;
                        OutBuffer[0].Age++;
                        TxState = TxMode.PacketTx;
                        LastPacketTxTime = DateTime.Now;
                        // Only packets that expect a reply keep a countdown. Others get 0 and are
                        // never retried, though TxState stays PacketTx until some reply arrives.
                        if ((OutBuffer[0].Ackable == true) || (OutBuffer[0].Waitable == true))
                        {
                            AckTicks = AckWaitTime;
                        }
                        else
                        {
                            AckTicks = 0;
                        }
                        // During decoding, BlockTX defers the flush and the bytes stay in
                        // RawOutData.
                        if (BlockTX == false) SendData();
                    }
                }
            }
            return (TELLERAError)ResultCode.ERROR_OK;
        }

        /// <summary>
        /// Makes two passes over the chunk. The first only reports EOT followed directly by SOT.
        /// The second feeds each byte through the DecodeStage state machine. Between frames, single
        /// control bytes are handled at once; inside a frame, bytes collect until EOT, and then the
        /// frame is parsed and dispatched by payload type. BlockTX is held for the whole call.
        /// </summary>
        private void ProcessRawDataIn()
        {
            // The loops below read TempBuffer; RawInData is reset so the next ReceiveData starts
            // empty.
            Byte[] TempBuffer = RawInData;
            RawInData.Length = 0;
            BlockTX = true;
            bool IsLastByteEOT = false;
            // Diagnostic only. Any byte other than EOT or SOT resets the flag, so only an adjacent
            // EOT–SOT pair in this chunk is reported.
            foreach (var aByte in TempBuffer)
            {
                if (aByte == Helpers.EOT)
                {
                    IsLastByteEOT = true;
                }
                else if (IsLastByteEOT && (aByte == Helpers.SOT))
                {
                    RaiseNotification("Successive EOT-SOT received in same message: " + string.Format("{0}", System.Text.Encoding.ASCII.GetString(TempBuffer).Replace("\n", "\r\nRX : ")));
                }
                else
                    IsLastByteEOT = false;

            }

            // The state carries over between chunks through CurrentDecodeStage and
            // InputDataString.
            foreach (var aByte in TempBuffer)
            {
                switch (CurrentDecodeStage)
                {

                    case DecodeStage.WaitingForPacket:

                        {
                            var ControlByte = aByte;
                            // ETX, EOT and 2 arriving between frames are ignored.
                            if (ControlByte == Helpers.ETX)
                            {
                            }
                            else if (ControlByte == Helpers.EOT)
                            {
                            }
                            else if (ControlByte == 2)
                            {
                            }
                            else if (ControlByte == Helpers.SOT)
                            {
                                // SOT is kept as the first byte of the frame handed to the Packet
                                // constructor.
                                CurrentDecodeStage = DecodeStage.ProcessingPacket;
                                InputDataString += aByte;
                            }
                            else if (ControlByte == Helpers.ACK_DIS)
                            {
                                // A single ACK_DIS, like ACK and ACK_FIRE below, removes the head
                                // whatever it was. BlockTX is still true here, so any next packet
                                // started by GenerateRequiredTxData stays in RawOutData until a
                                // later SendData.
                                if (TxState == TxMode.PacketTx)
                                {
                                    OutBuffer.RemoveAt(0);
                                    RaiseNotification("ACK-DIS received - oldest message has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                    TxState = TxMode.None;
                                    GenerateRequiredTxData(ASCIICodes.ACK_DISALLOWED);
                                }
                                else
                                {
                                    RaiseNotification("Received an Ack Disallowed when no packet has been transmitted.");
                                }
                            }
                            else if (ControlByte == Helpers.ACK)
                            {
                                if (TxState == TxMode.PacketTx)
                                {
                                    OutBuffer.RemoveAt(0);
                                    RaiseNotification("ACK received - oldest message has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                    TxState = TxMode.None;
                                    GenerateRequiredTxData(ASCIICodes.ACK);
                                }
                                else
                                {
                                    RaiseWarning("Received an Ack when no packet has been transmitted.");
                                }
                            }

                            else if (ControlByte == Helpers.ACK_FIRE)
                            {
                                if (TxState == TxMode.PacketTx)
                                {
                                    OutBuffer.RemoveAt(0);
                                    RaiseNotification("ACK_FIRE received - oldest message has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                    TxState = TxMode.None;
                                    GenerateRequiredTxData(ASCIICodes.ACK_FIRE);
                                }
                                else
                                {
                                    RaiseWarning("Received an ACK_FIRE when no packet has been transmitted.");
                                }
                            }
                            else if (ControlByte == Helpers.NAK_DAT)
                            {
                                // The head stays queued with InProgress still true, so
                                // GenerateRequiredTxData does not resend it now. The resend comes
                                // from the timer's TIMEOUT, provided AckTicks is still counting.
                                if (TxState == TxMode.PacketTx)
                                {
                                    TxState = TxMode.None;
                                    GenerateRequiredTxData(ASCIICodes.NAK);
                                }
                                else
                                {
                                    RaiseWarning("Received a NAK when no packet has been transmitted.");
                                }
                            }
                            else if (ControlByte == Helpers.PING)
                            {
                                // The ping reply is only appended. It leaves with the next
                                // SendData call.
                                Packet TempPacket = new Packet();
                                TempPacket.Payload.PayloadType = Payload.PayloadTypes.EnqAck;
                                TempPacket.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
                                RawOutData += TempPacket.RawPacketData;
                                LastPacketRxTime = DateTime.Now;
                            }
                            else if (ControlByte == Helpers.PING_ACK)
                            {
                                RaiseWarning("Received an ENQACK when no packet has been transmitted.");
                            }
                        }
                        break;
                    case DecodeStage.ProcessingPacket:
                        // Appended before the checks, so the EOT byte is included in the bytes
                        // parsed.
                        InputDataString += aByte;
                        var PacketByte = aByte;
                        if (PacketByte == Helpers.SOT)
                        {
                            // A second SOT throws away the partial frame and restarts collection.
                            InputDataString.Clear();
                        }
                        else if (PacketByte == Helpers.EOT)
                        {
                            // The stage is reset before parsing, so a parse failure still leaves
                            // the decoder waiting for the next frame.
                            CurrentDecodeStage = DecodeStage.WaitingForPacket;

                            try
                            {
                                // The constructor may throw TELLERAError, which is handled by the
                                // catch below.
                                Packet TheInPacket = new Packet(InputDataString);

                                switch (TheInPacket.Payload.PayloadType)
                                {
                                    case Payload.PayloadTypes.Abort:
                                        {
                                            // Settles the first queued packet with the same packet
                                            // mode. The packet is removed even if ReceivedResponse
                                            // throws. The break right after Remove stops the
                                            // foreach before its enumerator sees the changed list,
                                            // which List<T> would reject.
                                            foreach (Packet theElement in OutBuffer)
                                            {
                                                if (theElement.ThePacketMode == TheInPacket.ThePacketMode)
                                                {
                                                    try
                                                    {
                                                        theElement.ReceivedResponse(TheInPacket);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Helpers.WriteErrorLog(ex);
                                                        RaiseWarning(ex.Message);
                                                    }
                                                    OutBuffer.Remove(theElement);
                                                    RaiseNotification("ABORT received - sent message has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                                    TxState = TxMode.None;
                                                    // Cleared so that the next packet, if any, is
                                                    // flushed at once.
                                                    BlockTX = false;
                                                    GenerateRequiredTxData(ASCIICodes.ABORT);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    case Payload.PayloadTypes.AckDis:
                                        {
                                            foreach (Packet theElement in OutBuffer)
                                            {
                                                if (theElement.ThePacketMode == TheInPacket.ThePacketMode)
                                                {
                                                    try
                                                    {
                                                        // Recorded before ReceivedResponse, so the owner
                                                        // already knows which packet was answered if the
                                                        // response handling throws.
                                                        Owner.LastPacketSent = theElement;

                                                        theElement.ReceivedResponse(TheInPacket);
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        Helpers.WriteErrorLog(ex);
                                                        RaiseWarning(ex.Message);
                                                    }
                                                    OutBuffer.Remove(theElement);
                                                    RaiseNotification("ACK-DIS received - sent message has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                                    TxState = TxMode.None;
                                                    BlockTX = false;
                                                    GenerateRequiredTxData(ASCIICodes.ACK_DISALLOWED);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    case Payload.PayloadTypes.Ack:
                                        {
                                            // Only an Ackable packet is removed and has its
                                            // countdown stopped. A matching non-Ackable packet
                                            // stays queued and TxState unchanged, so the send
                                            // attempt below does nothing while TxState is
                                            // PacketTx.
                                            foreach (Packet theElement in OutBuffer)
                                            {
                                                if (theElement.ThePacketMode == TheInPacket.ThePacketMode)
                                                {
                                                    if (theElement.Ackable == true)
                                                    {
                                                        try
                                                        {
                                                            theElement.ReceivedResponse(TheInPacket);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Helpers.WriteErrorLog(ex);
                                                            RaiseWarning(ex.Message);
                                                        }
                                                        OutBuffer.Remove(theElement);
                                                        RaiseNotification("ACK received - Job with " + theElement.PayloadCount.ToString() + " message(s) has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                                        TxState = TxMode.None;
                                                        AckTicks = 0;
                                                    }
                                                    BlockTX = false;
                                                    GenerateRequiredTxData(ASCIICodes.ACK);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    case Payload.PayloadTypes.AckFire:
                                        {
                                            // Handled the same way as Ack, with ACK_FIRE passed
                                            // on.
                                            foreach (Packet theElement in OutBuffer)
                                            {
                                                if (theElement.ThePacketMode == TheInPacket.ThePacketMode)
                                                {
                                                    if (theElement.Ackable == true)
                                                    {
                                                        try
                                                        {
                                                            theElement.ReceivedResponse(TheInPacket);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Helpers.WriteErrorLog(ex);
                                                            RaiseWarning(ex.Message);
                                                        }
                                                        OutBuffer.Remove(theElement);
                                                        RaiseNotification("ACK_FIRE received - Job with " + theElement.PayloadCount.ToString() + " message(s) has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                                        TxState = TxMode.None;
                                                        AckTicks = 0;
                                                    }
                                                    BlockTX = false;
                                                    GenerateRequiredTxData(ASCIICodes.ACK_FIRE);
                                                    break;
                                                }
                                            }
                                        }
                                        break;
                                    case Payload.PayloadTypes.AckBusy:
                                        //Received acknowledgement
                                        //Wait a bit longer for the packet to arrive...
                                        AckTicks = AckWaitTime;
                                        // Nothing is removed and TxState is unchanged; the first
                                        // matching Ackable or Waitable packet only sees the busy
                                        // response.
                                        foreach (Packet theElement in OutBuffer)
                                        {
                                            if ((theElement.ThePacketMode == TheInPacket.ThePacketMode) && ((theElement.Ackable == true) || (theElement.Waitable == true)))
                                            {
                                                theElement.ReceivedResponse(TheInPacket);
                                                break;
                                            }
                                        }
                                        break;
                                    case Payload.PayloadTypes.NakBusy:
                                        // Like Abort, the matching packet is removed without a
                                        // resend, and the next one is tried.
                                        foreach (Packet theElement in OutBuffer)
                                        {
                                            if (theElement.ThePacketMode == TheInPacket.ThePacketMode)
                                            {
                                                try
                                                {
                                                    theElement.ReceivedResponse(TheInPacket);
                                                }
                                                catch (Exception ex)
                                                {
                                                    Helpers.WriteErrorLog(ex);
                                                    RaiseWarning(ex.Message);
                                                }
                                                OutBuffer.Remove(theElement);
                                                RaiseNotification("NACK-BUSY received - sent message has been removed from the queue, " + OutBuffer.Count.ToString() + " messages left in the queue");
                                                TxState = TxMode.None;
                                                BlockTX = false;
                                                GenerateRequiredTxData(ASCIICodes.NAK_BUSY);
                                                break;
                                            }
                                        }
                                        break;
                                    case Payload.PayloadTypes.Enq:
                                        // Answers in LocalMode with a single command of six ASCII
                                        // '0' characters. Because BlockTX is cleared first, a
                                        // packet sent by GenerateRequiredTxData flushes this reply
                                        // with it; otherwise the reply waits in RawOutData.
                                        Packet EnqAckResponse = new Packet();
                                        EnqAckResponse.Payload.PayloadType = Payload.PayloadTypes.EnqAck;
                                        EnqAckResponse.ThePacketMode = Packet.PacketMode.LocalMode;
                                        EnqAckResponse.Payload.AddCommand(Encoding.ASCII.GetBytes("000000"));
                                        RawOutData += EnqAckResponse.RawPacketData;
                                        LastPacketRxTime = DateTime.Now;
                                        BlockTX = false;
                                        GenerateRequiredTxData(ASCIICodes.ENQ);
                                        break;
                                    case Payload.PayloadTypes.Nak:
                                        // Handled like a single NAK_DAT byte: the head stays
                                        // queued and is resent only after a timeout.
                                        if (TxState == TxMode.PacketTx)
                                        {
                                            TxState = TxMode.None;
                                            BlockTX = false;
                                            GenerateRequiredTxData(ASCIICodes.NAK);
                                        }
                                        else
                                        {
                                            RaiseWarning("Received a Nak when no packet has been transmitted.");
                                        }
                                        break;
                                    case Payload.PayloadTypes.Normal:
                                        //Received a valid packet, send acknowledgement

                                        List<Packet> PacketsToRemove = new List<Packet>();
                                        // An index loop is used, and removal is deferred to
                                        // PacketsToRemove, so OutBuffer is not altered while it is
                                        // being walked.
                                        for (int iBuffer = 0; iBuffer < OutBuffer.Count; iBuffer++)
                                        {
                                            try
                                            {
                                                Packet theElement = OutBuffer[iBuffer];

                                                // Only sent, non-Ackable packets receive the frame's
                                                // commands.
                                                if ((theElement.Transmitted == true) || (theElement.IsTransmitted == true))
                                                {
                                                    if (theElement.Ackable == false)
                                                    {
                                                        try
                                                        {
                                                            // GetCommand dequeues, so the first qualifying
                                                            // packet consumes every command. Later ones see
                                                            // NumberOfCommands as 0 but still trigger a reply
                                                            // and the Finished check.
                                                            if (TheInPacket.Payload.NumberOfCommands > 0)
                                                            {
                                                                MessageElement<OperatingCodes> op;
                                                                MessageElement<VariableCodes> va;
                                                                MessageElement<ExtendedVariableCodes> vx;
                                                                Byte[] TempCommand = TheInPacket.Payload.GetCommand();
                                                                while (TempCommand != null)
                                                                {
                                                                    int index = 0;
                                                                    // Compare operating codes
                                                                    var TempList = TempCommand.ToList();
                                                                    // Each command is wrapped in its own one-command
                                                                    // packet, carrying the inbound packet mode.
                                                                    Packet TempPack = new Packet();
                                                                    TempPack.Payload.AddCommand(TempCommand);
                                                                    TempPack.ThePacketMode = TheInPacket.ThePacketMode;

                                                                    // The operating code is read from the start, and
                                                                    // index moves past its Width so the variable code is
                                                                    // read from the bytes right after it.
                                                                    op = (MessageElement<OperatingCodes>)TempList.Skip(index).ToArray();
                                                                    index += op.Width;

                                                                    // Other operating codes leave TheJob and TheExtJob
                                                                    // at the Packet defaults.
                                                                    if (((OperatingCodes)op == OperatingCodes.RETURN) || ((OperatingCodes)op == OperatingCodes.SET))
                                                                    {
                                                                        va = (MessageElement<VariableCodes>)TempList.Skip(index).ToArray();
                                                                        TempPack.TheJob = (VariableCodes)va;
                                                                    }
                                                                    else if (((OperatingCodes)op == OperatingCodes.RETURNLONG) || ((OperatingCodes)op == OperatingCodes.SETLONG))
                                                                    {
                                                                        vx = (MessageElement<ExtendedVariableCodes>)TempList.Skip(index).ToArray();
                                                                        TempPack.TheExtJob = (ExtendedVariableCodes)vx;
                                                                    }
                                                                    theElement.ReceivedResponse(TempPack);
                                                                    TempCommand = TheInPacket.Payload.GetCommand();
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            Helpers.WriteErrorLog(ex);
                                                            RaiseWarning(ex.Message);
                                                            // A parse or dispatch failure marks the packet
                                                            // Finished, so it is removed after the loop.
                                                            theElement.Finished = true;
                                                        }
                                                        // A packet reporting Acked gets no Ack sent; the
                                                        // countdown is reloaded and the flag is cleared for
                                                        // the next frame.
                                                        if (theElement.Acked == true)
                                                        {
                                                            AckTicks = AckWaitTime;
                                                            theElement.Acked = false;
                                                        }
                                                        else if (Abort == true)
                                                        {
                                                            // An Abort replaces the Ack and is flushed at once,
                                                            // together with anything else pending.
                                                            Packet TempPacket = new Packet();
                                                            TempPacket.Payload.PayloadType = Payload.PayloadTypes.Abort;
                                                            TempPacket.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
                                                            RawOutData += TempPacket.RawPacketData;
                                                            LastPacketRxTime = DateTime.Now;
                                                            AckTicks = AckWaitTime;
                                                            Abort = false;
                                                            BlockTX = false;
                                                            SendData();
                                                        }
                                                        else if (theElement.Acked == false)
                                                        {
                                                            // One Ack is built per qualifying packet, so two
                                                            // such packets produce two Acks for one inbound
                                                            // frame.
                                                            Packet TempPacket = new Packet();
                                                            TempPacket.Payload.PayloadType = Payload.PayloadTypes.Ack;
                                                            TempPacket.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
                                                            RawOutData += TempPacket.RawPacketData;
                                                            LastPacketRxTime = DateTime.Now;
                                                            AckTicks = AckWaitTime;
                                                            BlockTX = false;
                                                            SendData();
                                                        }
                                                        if (theElement.Finished == true)
                                                        {
                                                            // Collected here and removed after the loop.
                                                            PacketsToRemove.Add(theElement);
                                                        }
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                Helpers.WriteErrorLog(e);
                                                RaiseWarning(e.Message);
                                            }

                                        }
                                        // TxState returns to None only when at least one packet
                                        // finished.
                                        if (PacketsToRemove.Count > 0)
                                        {
                                            int XX = PacketsToRemove.Count;
                                            foreach (Packet pk in PacketsToRemove)
                                            {
                                                OutBuffer.Remove(pk);
                                            }
                                            // With one removed and two left, this reads "1 message
                                            // removed from the queue, 2 messages left."
                                            RaiseNotification(XX.ToString() + " message" + (XX > 1 ? "s " : " ") + "removed from the queue, " + OutBuffer.Count.ToString() + " message" + (OutBuffer.Count > 1 ? "s " : " ") + "left.");
                                            LastPacketRxTime = DateTime.Now;
                                            TxState = TxMode.None;
                                        }
                                        BlockTX = false;
                                        // The countdown stops here unless a packet is still in
                                        // flight. GenerateRequiredTxData reloads it if it sends.
                                        if (TxState == TxMode.None) AckTicks = 0;
                                        // Tries the next send now that BlockTX is clear.
                                        GenerateRequiredTxData(ASCIICodes.NORMAL);
                                        break;
                                }
                            }
                            catch (TELLERAError e)
                            {
                                Helpers.WriteErrorLog(e);
                                switch (e.ErrorCode)
                                {
                                    case ResultCode.ERROR_CRC:
                                        {
                                            // The NAK bytes are only appended; they go out with
                                            // the next SendData.
                                            RawOutData += Handshake.NAK;
                                        }
                                        break;
                                    // Not warned about, but already written to the error log
                                    // above.
                                    case ResultCode.ERROR_UNKNOWN:
                                        break;

                                    default:
                                        {
                                            if (e.Message != null)
                                            {
                                                RaiseWarning(e.ErrorCode.ToString() + " Exception - " + e.Message);

                                            }
                                            else
                                            {
                                                RaiseWarning(e.ErrorCode.ToString() + " Exception");
                                            }
                                        }
                                        break;
                                }
                            }
                            // Cleared whether parsing succeeded or threw an TELLERAError.
                            InputDataString.Clear();
                        }
                        break;
                }
            }
            // Bytes appended while BlockTX was true and never flushed stay in RawOutData for the
            // next SendData.
            BlockTX = false;
            // Raised after every chunk, even when no frame completed.
            if (InputFlushEvent != null)
            {
                InputFlushEvent();
            }
        }

        /// <summary>
        /// Tells the decoder whether it is between frames or inside one started by SOT.
        /// </summary>
        private enum DecodeStage
        {
            WaitingForPacket,
            ProcessingPacket
        };
        /// <summary>
        /// Tracks whether a packet is awaiting its reply; only None allows GenerateRequiredTxData
        /// to send.
        /// </summary>
        private enum TxMode
        {
            None,
            PingTx,
            PacketTx
        };
    }

}
