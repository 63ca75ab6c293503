using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Sends the reboot command and turns its event into a firmware result for subscribers.
    /// </summary>
    public class TestRebootFirmware : CIEComms
    {
        private readonly ICommsStream _TheComms;
        public event CIEComms.FirmwareDownloadResultDelegate OnFirmwareResult;

        public TestRebootFirmware(ICommsStream theComms)
        {
            _TheComms = theComms;

            FirmwareRebootPacket Temp = new FirmwareRebootPacket();
            Temp.SetEvent(new Packet.EventDelegate(RebootFirmware_OnEvent));
            _TheComms.SendPacket(Temp, false);
        }

        void RebootFirmware_OnEvent(object ReturnedData)
        {
            // The packet looks for an Ack+ which means the reboot was successful – this should normally be the case and an OK event can then be sent.
            // The packet looks for an AckDis response which means the reboot was not possible – this should not normally be the case and a Failed event can be sent
            if((CIEComms.EventTypeCodes)ReturnedData == CIEComms.EventTypeCodes.Busy)
            {
                if (OnFirmwareResult != null)
                {
                    OnFirmwareResult(_TheComms, ResultTypeCodes.OK);
                }
            }
            else if((CIEComms.EventTypeCodes)ReturnedData == CIEComms.EventTypeCodes.Abort)
            {
                if (OnFirmwareResult != null)
                {
                    OnFirmwareResult(_TheComms, ResultTypeCodes.Failed);
                }
            }
        }
    }
}
