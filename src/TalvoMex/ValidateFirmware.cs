using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Asks the panel to validate the downloaded firmware. A nonzero result starts the reboot step,
    /// and the caller's result handler is passed on to it; a zero result reports Failed to it.
    /// </summary>
    public class ValidateFirmware : CIEComms
    {
        private readonly ICommsStream _TheComms;
        private event CIEComms.FirmwareDownloadResultDelegate _OnResult;

        public ValidateFirmware(ICommsStream theComms, CIEComms.FirmwareDownloadResultDelegate OnResult)
        {
            _TheComms = theComms;
            _OnResult = OnResult;
            ValidateFirmwarePacket Temp = new ValidateFirmwarePacket();
            Temp.SetEvent(new Packet.EventDelegate(ValidateFirmware_OnEvent));
            _TheComms.SendPacket(Temp, false);
        }

        void ValidateFirmware_OnEvent(object ReturnedData)
        {
            uint TheValidateResult = (uint)ReturnedData;

            // Zero, which the packet also reports for an unrecognised reply, is a failed
            // validation and is reported as Failed.
            if (TheValidateResult != 0u)
            {
                TestRebootFirmware Temp = new TestRebootFirmware(_TheComms);
                Temp.OnFirmwareResult += _OnResult;
            }
            else
            {
                _OnResult?.Invoke(_TheComms, ResultTypeCodes.Failed);
            }
        }
    }
}
