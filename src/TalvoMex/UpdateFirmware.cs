/*
 * Downloads firmware from an S-record text file to the panel. It sends one record per acknowledged
 * step and then hands over to validation. The first constructor counts the file's lines as the
 * expected total, reopens the file and sends the download request in write mode. The request's
 * reply, and each later DownloadFirmwarePacket reply, comes back into FirmwarePacket_OnEvent. On
 * DoNext, that method reads the next record and either sends its S3 bytes or skips the line. At S7
 * or end of file it sends end of data, whose Ack starts ValidateFirmware with the same result
 * callback. The second constructor resumes with an existing reader and creates a fresh Progress
 * object.
 */
using System;
using System.IO;

using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class UpdateFirmware : CIEComms, IDisposable
    {
        /// <summary>
        /// The record's length in characters, rebuilt for each S3 record in FirmwarePacket_OnEvent.
        /// </summary>
        private int length;
        public StreamReader _theReader;

        public int TotalCount {get {return(packetcount);}}
        /// <summary>
        /// The number of lines in the file, which serves as the expected packet count, because each
        /// line, sent or skipped, advances the progress count once.
        /// </summary>
        private int packetcount = 0;
        private readonly ICommsStream _TheComms;
        private readonly uint _theSecretCode;
        private readonly QuadeTo.Form1 Owner;
        /// <summary>
        /// Reused for every record. The first four characters are the record type and byte count,
        /// and the rest hold the record body.
        /// </summary>
        private char[] buffer = new char[500];
        private event CIEComms.FirmwareDownloadResultDelegate _OnResult;

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_theReader != null)
                {
                    _theReader.Dispose();
                }
            }
        }

        public UpdateFirmware(QuadeTo.Form1 owner, string filename, ICommsStream theComms, uint theSecretCode, CIEComms.FirmwareDownloadResultDelegate OnResult)
        {
            Owner = owner;
            _TheComms = theComms;
            _theSecretCode = theSecretCode;
            _OnResult = OnResult;
            try
            {
                _theReader = new StreamReader(filename);
                // The first pass only counts lines, and the reader is then closed so the second
                // pass can start from the beginning.
                while (_theReader.Peek() != -1)
                {
                    _theReader.ReadLine();
                    packetcount++;
                }
                _theReader.Close();

                _theReader = new StreamReader(filename);
                // An empty file sends no request, so no events follow and _OnResult is never
                // called.
                if (_theReader.Peek() != -1)
                {
                    var theSecretCode1 = new RequestFirmwareUpdate(theSecretCode);
                    theSecretCode1.SetEvent(FirmwarePacket_OnEvent);
                    _TheComms.SendPacketWriteMode(theSecretCode1);
                }
            }
            catch(Exception ex) 
            {
                // A failure while opening or reading is only logged. The reader is closed and set
                // to null, and no request is sent.
                Helpers.WriteErrorLog(ex, "");
                if (_theReader != null)
                {
                    _theReader.Close();
                }
                _theReader = null;
            }
        }

        /// <summary>
        /// The caller's progress reference is replaced with this object's new Progress, so the
        /// caller can watch the packet count that FirmwarePacket_OnEvent raises.
        /// </summary>
        public UpdateFirmware(QuadeTo.Form1 owner, StreamReader theStream, ICommsStream theComms, ref CIEComms.IProgress _TheProgressBar, CIEComms.FirmwareDownloadResultDelegate OnResult, CIEComms.EventTypeCodes TheEvent, int TotalCount)
        {
            Owner = owner;
            _TheComms = theComms;
            _theReader = theStream;
            Progress = new CIEComms.IProgress();
            _TheProgressBar = Progress;
            _OnResult = OnResult;

            Progress.CurrentJob = CIEComms.VariableCodes.DOWNLOAD_FIRMWARE;
            Progress.ExpectedPacketCount = TotalCount;

            // Start sends a new download request, and DoNext goes straight to the next record. Any
            // other event only sets up the fields.
            switch (TheEvent)
            {
                case CIEComms.EventTypeCodes.Start:
                    var theSecretCode1 = new RequestFirmwareUpdate(_theSecretCode);
                    theSecretCode1.SetEvent(FirmwarePacket_OnEvent);
                    _TheComms.SendPacketWriteMode(theSecretCode1);
                    break;
                case CIEComms.EventTypeCodes.DoNext:
                    FirmwarePacket_OnEvent(TheEvent);
                    break;
            }
        }

        public void FirmwarePacket_OnEvent(object ReturnedData)
        {
            // An event code whose numeric value is zero is reported to the caller as Restart, and
            // nothing more is done.
            if ((int) ((CIEComms.EventTypeCodes)ReturnedData) == 0)
            {
                if (_OnResult != null)
                {
                    _OnResult(_TheComms, CIEComms.ResultTypeCodes.Restart);
                }
                return;
            }

            if ((CIEComms.EventTypeCodes)ReturnedData == CIEComms.EventTypeCodes.DoNext)
            {

                // Without a Progress object, such as after the first constructor, no record is
                // sent here. Instead StartFirmwareDownload is queued on the owner's DoNextJob.
                if (Progress != null)
                {
                    Progress.PacketCountSoFar++;
                }
                else
                {
                    if (Owner != null)
                    {
                        // Removing the handler before adding it keeps it registered only once,
                        // however many times this branch runs.
                        Owner.DoNextJob -= Owner.TheProj.TheConfig.StartFirmwareDownload;
                        Owner.DoNextJob += Owner.TheProj.TheConfig.StartFirmwareDownload;
                    }
                    return;
                }

                try
                {
                    if (_theReader.Peek() != -1)
                    {
                        // Reads the two-character record type and the two hex digits of the byte
                        // count.
                        _theReader.Read(buffer, 0, 4);
                        string Temp = new string(buffer);
                        if (Temp.Substring(0, 2) == "S3")//Data record
                        {
                            if (int.TryParse(Temp.Substring(2, 2), System.Globalization.NumberStyles.HexNumber,
                                System.Globalization.CultureInfo.CurrentCulture, out length))
                            {
                                // The byte count is doubled to give hex characters. For example,
                                // "05" gives 5, which becomes 10. Then 12 characters are read
                                // after the header, and the length becomes 14, so 14 characters
                                // are sent and the last two read are left out.
                                length = length*2;
                                _theReader.Read(buffer, 4, length + 2);
                                length = length + 4;
                                byte[] DataToSend = new byte[length];
                                for (int i = 0; i < length; i++)
                                {
                                    // Each character is narrowed to one byte, so the record goes
                                    // out as ASCII text and not as decoded binary.
                                    DataToSend[i] = (byte) buffer[i];
                                }
                                var TheDownLoadFirmwarePacket = new DownloadFirmwarePacket(DataToSend);
                                TheDownLoadFirmwarePacket.SetEvent(FirmwarePacket_OnEvent);
                                // The Ack to this packet raises DoNext, which calls this method
                                // again for the next record.
                                _TheComms.SendPacket(TheDownLoadFirmwarePacket, false);
                            }
                            else
                            {
                                // An S3 line whose count is not hex is skipped. The method
                                // recurses with the same event, so the progress count still
                                // advances once for that line.
                                _theReader.ReadLine();
                                FirmwarePacket_OnEvent(ReturnedData);
                            }
                        }
                        else if (Temp.Substring(0, 2) == "S7")//End of data
                        {
                            // The S7 record ends the download: progress is marked successful and
                            // the end-of-data packet is sent.
                            _theReader.Close();
                            Progress.ProgressComplete("", CompletionType.Success);
                            var TheEndPacket = new DownloadEndOfDataPacket(_TheComms);
                            TheEndPacket.SetEvent(EndPacket_OnEvent);
                            _TheComms.SendPacket(TheEndPacket, false);
                        }
                        else
                        {
                            //Discard everything else!
                            _theReader.ReadLine();
                            // Non-S3 lines other than S7 are read to the end of the line and
                            // skipped in the same way as a bad S3 line.
                            FirmwarePacket_OnEvent(ReturnedData);
                        }
                    }
                    else
                    {
                        // Reaching the end of the file without an S7 record finishes the download
                        // in the same way as S7.
                        _theReader.Close();
                        Progress.ProgressComplete("", CompletionType.Success);
                        var TheEndPacket = new DownloadEndOfDataPacket(_TheComms);
                        TheEndPacket.SetEvent(EndPacket_OnEvent);
                        _TheComms.SendPacket(TheEndPacket, false);
                    }
                }
                catch (Exception ex)
                {
                    // A read or send failure is logged, shown to the user and marked as failed
                    // progress. No further packet is sent.
                    Helpers.WriteErrorLog(ex, "");
                    QuadeTo.Form1.TheForm1.ShowModalDialog(ex.Message, QuadeTo.Properties.Resources.Firmware_UpgradeError);
                    Progress.ProgressComplete("", CompletionType.Failed);
                }
            }
            else if ((CIEComms.EventTypeCodes)ReturnedData == CIEComms.EventTypeCodes.Cancel)
            {
                // Cancel closes the file and the comms port without a message. Abort and Busy
                // below do the same but show an error dialog first.
                _theReader.Close();
                _TheComms.CloseCommsPort();

            }
            else if ((CIEComms.EventTypeCodes)ReturnedData == CIEComms.EventTypeCodes.Abort)
            {
                //Abort With Error Message
                QuadeTo.Form1.TheForm1.ShowModalDialog(QuadeTo.Properties.Resources.Firmware_Unable, QuadeTo.Properties.Resources.Firmware_UpgradeError);
                _theReader.Close();
                _TheComms.CloseCommsPort();
            }
            else if ((CIEComms.EventTypeCodes)ReturnedData == CIEComms.EventTypeCodes.Busy)
            {
                //Abort With Error Message
                QuadeTo.Form1.TheForm1.ShowModalDialog(QuadeTo.Properties.Resources.Firmware_Reboot, QuadeTo.Properties.Resources.Firmware_UpgradeError);
                _theReader.Close();
                _TheComms.CloseCommsPort();
            }
            else if ((CIEComms.EventTypeCodes)ReturnedData == CIEComms.EventTypeCodes.Retry)
            {
                //Retry
                _TheComms.ClearReadWriteMode();
            }
        }

        /// <summary>
        /// This runs only after the end-of-data Ack. The result callback is passed to validation
        /// and, through it, to the reboot step.
        /// </summary>
        void EndPacket_OnEvent(object ReturnedData)
        {
            //Now validate the downloaded firmware
            new ValidateFirmware(_TheComms, _OnResult);
        }

    }
}
