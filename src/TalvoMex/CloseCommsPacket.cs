/*
 * Sends the close-communications command and holds the stream's CommsClosing flag set until the
 * panel acknowledges or ten seconds pass. Either way the packet is marked Finished and Acked, a
 * null event is raised and the timer is torn down. Dispose also releases the timer, for the case
 * where neither path has run.
 */
using System.Timers;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class CloseCommsPacket : Packet, System.IDisposable
    {
        private readonly ICommsStream theComms;
        private readonly System.Timers.Timer CloseCommsTimer;
        public void Dispose()
        {
            Dispose(true);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (CloseCommsTimer != null)
                {
                    CloseCommsTimer.Dispose();
                }
            }
        }
        public CloseCommsPacket(ICommsStream _theComms)
        {
            theComms = _theComms;
            Ackable = true;
            ThePacketMode = PacketMode.TransparentPacketMode;
            TheOp = OperatingCodes.CLOSECOMMS;
            // The flag is set before anything is sent and is cleared only by the Ack handler or
            // the timeout.
            theComms.CommsClosing = true;
            // The interval is 10000 ms. If no Ack arrives within ten seconds, the elapsed handler
            // completes the packet as if it had been acknowledged.
            CloseCommsTimer = new System.Timers.Timer(10000);
            CloseCommsTimer.Elapsed += new System.Timers.ElapsedEventHandler(CloseCommsTimer_Elapsed);
            CloseCommsTimer.Start();

            MessageElement<OperatingCodes> OpStream = TheOp;

            Payload.Add(OpStream);
            OnResponse += new ResponsePacketDelegate(CloseCommsPacket_OnResponse);
        }

        /// <summary>
        /// A System.Timers.Timer with no SynchronizingObject raises Elapsed on a thread-pool
        /// thread, so this runs apart from the response path. Unlike the Ack path, it also sets
        /// IsActivationComplete.
        /// </summary>
        private void CloseCommsTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (CloseCommsTimer != null)
            {
                CloseCommsTimer.Stop();
                CloseCommsTimer.Elapsed -= CloseCommsTimer_Elapsed;
                CloseCommsTimer.Dispose();
            }
            TriggerEvent(null);
            Finished = true;
            Acked = true;
            theComms.CommsClosing = false;
            theComms.IsActivationComplete = true;
        }

        private void CloseCommsPacket_OnResponse(Packet TheResponse)
        {
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(null);
                Finished = true;
                Acked = true;
                theComms.CommsClosing = false;
                // Stopping and unhooking the timer here keeps the timeout from completing the
                // packet a second time after the Ack.
                if (CloseCommsTimer != null)
                {
                    CloseCommsTimer.Stop();
                    CloseCommsTimer.Elapsed -= CloseCommsTimer_Elapsed;
                    CloseCommsTimer.Dispose();
                }
            }
        }
    }
}
