/*
 * Sends a LED data request as soon as it is constructed, then passes the reply bytes, decoded as
 * ASCII text, to the requesting view.
 */
using System;
using System.Text;

namespace TalvoMex
{
    public class GetLedData
    {
        public QuadeTo.UserInterfaceView Requester;
        public GetLedData(QuadeTo.UserInterfaceView _Requester,ICommsStream TheComms)
        { 
            Requester = _Requester;
            GetLedDataPacket GetLEDData = new GetLedDataPacket { ThePacketMode = Packet.PacketMode.TransparentPacketMode };
            GetLEDData.SetEvent(EventHandler);
            TheComms.SendPacket(GetLEDData, false);
        }
        private void EventHandler(object ReturnedData)
        {
            // The packet raises null on an AckDis reply, so that case is dropped and the view gets
            // nothing.
            if (ReturnedData != null && Requester != null)
            {
                byte[] Data = (byte[])ReturnedData;
                Requester.ReceiveLEDData(new string(Encoding.ASCII.GetString(Data).ToCharArray()));
            }
        }
    }
}
