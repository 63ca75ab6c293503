/*
 * Defines the packets used in a firmware download. They are a request that carries an
 * eight-character code, one data packet per record, an end-of-data marker, a validation query, a
 * reboot command and an abort. Each constructor builds the payload from an operating code, usually
 * followed by a sub-command and data, and records them in TheOp and TheJob where it sets them.
 * Each response handler turns the reply's payload type into an EventTypeCodes value, or a number
 * for validation, and passes it to the handler set through SetEvent. That handler decides what to
 * send next.
 */
using System.Linq;
using System.Text;

using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class RequestFirmwareUpdate : Packet
    {
        public RequestFirmwareUpdate(uint TheSecretCode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;

            MessageElement<OperatingCodes> OpStream = OperatingCodes.FIRMWARE;
            MessageElement<VariableCodes> CommandStream = VariableCodes.REQUEST_DOWNLOAD;
            // The "X8" format always gives eight uppercase hex digits with leading zeros. For
            // example, 0x1A2B becomes "00001A2B", so the loop below always has exactly eight
            // characters to copy.
            string Temp = TheSecretCode.ToString("X8");
            byte[] DataBytes;
            DataBytes = new byte[8];
            for (int i = 0; i < 8; i++)
            {
                // Each hex character is sent as its character code, not as a parsed nibble. For
                // example, '1' is sent as byte 0x31.
                DataBytes[i] = (byte)Temp[i];
            }

            // The wire order is the operating code, then the sub-command, then the eight code
            // bytes.
            ByteString bs = OpStream + CommandStream + DataBytes;
            Payload.Add(bs);
            TheOp = OpStream;
            TheJob = CommandStream;
            OnResponse += new ResponsePacketDelegate(RequestFirmwareUpdate_OnResponse);
        }

        void RequestFirmwareUpdate_OnResponse(Packet TheResponse)
        {
            // A reply that arrives after the packet has already finished is reported as Cancel,
            // whatever its type.
            if (Finished)
            {
                TriggerEvent(EventTypeCodes.Cancel);
                return;
            }

            switch (TheResponse.Payload.PayloadType)
            {
                case Payload.PayloadTypes.Ack:
                    { 
                        TriggerEvent(EventTypeCodes.Start);
                        break;
                    }
                case Payload.PayloadTypes.AckDis:
                    {
                        TriggerEvent(EventTypeCodes.Abort);
                        break;
                    }
                // AckBusy and NakBusy both map to Retry. Any reply type not listed falls to
                // Cancel.
                case Payload.PayloadTypes.AckBusy:
                    { 
                        TriggerEvent(EventTypeCodes.Retry);
                        break;
                    }
                case Payload.PayloadTypes.NakBusy:
                    {
                    TriggerEvent(EventTypeCodes.Retry);
                    break;
                    }
               
                default:
                    {
                        TriggerEvent(EventTypeCodes.Cancel);
                        break;
                    }
            }
        }
    }

    public class DownloadFirmwarePacket : Packet
    {
        public DownloadFirmwarePacket(byte[] buffer)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.FIRMWARE;
            MessageElement<VariableCodes> CommandStream = VariableCodes.DOWNLOAD_FIRMWARE;

            // The caller's buffer is appended as it stands after the two codes. The caller decides
            // its length and content.
            ByteString bs = OpStream + CommandStream + new ByteString(buffer);
            Payload.Add(bs);
            TheOp = OpStream;
            TheJob = CommandStream;
            OnResponse += new ResponsePacketDelegate(DownloadFirmwarePacket_OnResponse);
        }

        void DownloadFirmwarePacket_OnResponse(Packet TheResponse)
        {
            if (Finished)
            {
                TriggerEvent(EventTypeCodes.Cancel);
                return;
            }

            // Ack asks the caller for the next record and AckDis aborts. Other reply types raise
            // no event, so the sequence waits.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(EventTypeCodes.DoNext);
            }
            else if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
            {
                TriggerEvent(EventTypeCodes.Abort);
            }
        }
    }

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.VALIDATE_FIRMWARE)]
    public class ValidateFirmwarePacket : Packet
    {
        public ValidateFirmwarePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // This packet is a query. Its answer comes back as a RETURN/VALIDATE_FIRMWARE reply
            // that is parsed below.
            Ackable = false;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.GET;
            MessageElement<VariableCodes> CommandStream = VariableCodes.VALIDATE_FIRMWARE;
            OnResponse += new ResponsePacketDelegate(ValidateFirmwarePacket_OnResponse);

            ByteString bs = OpStream + CommandStream;
            TheOp = OpStream;
            TheJob = CommandStream;
            Payload.Add(bs);
        }

        void ValidateFirmwarePacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> OpStream = OperatingCodes.ERROR;
            MessageElement<VariableCodes> CommandStream = VariableCodes.NONE;
            MessageElementStandard<ValidateResult> ePublish = 0;
            // If the reply carries no command, no event is raised and Finished stays false.
            if (TheResponse.Payload.NumberOfCommands > 0)
            {
                uint theresult;
                var list = TheResponse.Payload.GetCommand().ToList();
                int arrayPosition = 0;

                OpStream = list.Skip(arrayPosition).ToArray();
                arrayPosition += OpStream.Width;

                if ((OperatingCodes)OpStream == OperatingCodes.RETURN)
                {
                    CommandStream = list.Skip(arrayPosition).ToArray();
                    arrayPosition += CommandStream.Width;

                    if ((VariableCodes)CommandStream == VariableCodes.VALIDATE_FIRMWARE)
                    {
                        // The result is read as ePublish.Width bytes of UTF-8 text after the two
                        // codes and parsed as a decimal uint. uint.Parse throws if those bytes are
                        // not digits.
                        theresult = uint.Parse(Encoding.UTF8.GetString(list.GetRange(arrayPosition, ePublish.Width).ToArray()));

                        TriggerEvent(theresult);
                        Finished = true;
                    }
                }
                // Any reply that is not RETURN followed by VALIDATE_FIRMWARE is reported as 0, the
                // same value a failed validation gives.
                if (!Finished)
                {
                    TriggerEvent(0u);
                    Finished = true;
                }
            }
        }
    }

    public class FirmwareRebootPacket : Packet
    {
        public FirmwareRebootPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.FIRMWARE;
            MessageElement<VariableCodes> CommandStream = VariableCodes.REBOOT_TARGET_CIE;

            ByteString bs = OpStream + CommandStream;
            Payload.Add(bs);
            TheOp = OpStream;
            TheJob = CommandStream;
            OnResponse += new ResponsePacketDelegate(FirmwareRebootPacket_OnResponse);
        }

        void FirmwareRebootPacket_OnResponse(Packet TheResponse)
        {
            // An Ack to the reboot command is reported as Busy, because the panel is about to
            // restart. AckDis is reported as Abort.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(EventTypeCodes.Busy);
            }
            else if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
            {
                TriggerEvent(EventTypeCodes.Abort);
            }
        }
    }

    public class DownloadAbortPacket : Packet
    {
        public DownloadAbortPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.FIRMWARE;
            MessageElement<VariableCodes> CommandStream = VariableCodes.DOWNLOAD_ABORT;

            ByteString bs = OpStream + CommandStream;
            Payload.Add(bs);
            TheOp = OpStream;
            TheJob = CommandStream;
            OnResponse += new ResponsePacketDelegate(DownloadAbortPacket_OnResponse);
        }

        void DownloadAbortPacket_OnResponse(Packet TheResponse)
        {
            // Unlike the other handlers, any reply that is not an Ack, including an unknown type,
            // is reported as Abort.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                TriggerEvent(EventTypeCodes.DoNext);
            }
            else
            {
                TriggerEvent(EventTypeCodes.Abort);
            }
        }
    }

    public class DownloadEndOfDataPacket : Packet
    {
        private readonly ICommsStream theComms;

        public DownloadEndOfDataPacket(ICommsStream _theComms)
        {
            theComms = _theComms;
            // EndOfData on the shared stream stays true from construction until this packet's Ack
            // arrives.
            theComms.EndOfData = true;
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> OpStream = OperatingCodes.ENDOFDATA;

            // The payload is only the ENDOFDATA operating code, and no TheOp or TheJob is
            // recorded.
            ByteString bs = OpStream;
            Payload.Add(bs);
            OnResponse += new ResponsePacketDelegate(DownloadEndOfDataPacket_OnResponse);
        }

        void DownloadEndOfDataPacket_OnResponse(Packet TheResponse)
        {
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Ack)
            {
                // Only an Ack completes the packet and clears EndOfData. Any other reply leaves
                // both unchanged and raises no event.
                TriggerEvent(null);
                Finished = true;
                Acked = true;
                theComms.EndOfData = false;
            }
        }
    }
}
