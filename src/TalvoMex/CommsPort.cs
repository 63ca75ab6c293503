using static TalvoMex.CIEComms;
using QuadeTo;
using CaldaTia;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace TalvoMex
{
    /// <summary>
    /// Comms channel to the panel over a byte stream (the COM port of Serial, the network stream
    /// of WebWayOneCommsPort). Outgoing frames from the handler are written to the stream, and a
    /// reader thread hands whatever arrives to the handler, which keeps its decode state between
    /// reads.
    /// </summary>
    public abstract class CommsPort : ICommsStream, IDisposable
    {
        static readonly uint _AckWaitTime = 5;
        private Stream Wire;
        private Thread Reader;
        private TempCommsDisplay CommsIOWindow;
        public event CompletionDelegate OnCommsClosed;
        public event MessageReceived OnMessageReceived;
        public CommsHandler Handler;
        public AccessMode CurrentMode { get; set; }
        private bool _IsOpened;
        private bool _IsClosed;
        private string _PinCode;
        bool _DebugOutputEnabled = false;

        public static uint AckWaitTime
        {
            get { return _AckWaitTime; }
        }

        public object PortType { get { return this; } }
        public abstract string PortName { get; }
        public abstract string Description { get; }

        public string PinCode
        {
            get { return _PinCode; }
            // Null clears the code. Other values are stored trimmed.
            set { _PinCode = value?.Trim(); }
        }

        public void ClearPinCode()
        {
            _PinCode = "";
        }

        public string ConnectedPanel { get; set; }
        public string ConnectedPanelName { get; set; }
        public FirmwareLevelType ConnectedPanelVersion { get; set; } = new FirmwareLevelType(0, 0, 0, PanelTypeSettings.SmartCellCIE);
        public bool Multimode { get; set; }
        public bool CommsClosing { get; set; }
        public bool EndOfData { get; set; }
        public int ChannelTimeout { get; set; }
        public bool IsConfirmingLogin { get; set; }
        public bool IsActivationComplete { get; set; } = true;
        public bool CountPackets { get; set; }
        public Packet PacketToSend { get; set; }
        public Packet LastPacketSent { get; set; }
        public int MaxPacketCount { get; set; } = 5;
        public bool IsOpened { get { return _IsOpened; } }
        public bool IsClosed { get { return _IsClosed; } }
        public bool IsDebugClosed { get { return CommsIOWindow == null || CommsIOWindow.IsDisposed; } }

        protected CommsPort()
        {
            Handler = new CommsHandler(AckWaitTime, this, true);
            Handler.DataOutEvent += CommsSender;
        }

        /// <summary>
        /// Starts the link over an opened stream. Without one the port stays not opened.
        /// </summary>
        protected void Start(Stream TheWire)
        {
            Wire = TheWire;
            _IsOpened = true;
            Reader = new Thread(ReadLoop) { IsBackground = true, Name = PortName };
            Reader.Start();
            Handler.Enabled = true;
        }

        public bool DebugOutputEnabled
        {
            get { return _DebugOutputEnabled; }
            set
            {
                if (value)
                {
                    CommsIOWindow = new TempCommsDisplay(this);
                    CommsIOWindow.WindowTitle = PortName + " Debug output";
                    CommsIOWindow.Show();
                    Handler.Debug += Handler_Debug;
                }
                else if (CommsIOWindow != null)
                {
                    CommsIOWindow.Close();
                    CommsIOWindow.Dispose();
                    Handler.Debug -= Handler_Debug;
                }
                _DebugOutputEnabled = value;
            }
        }

        public void SetDebugOutputEnabled(bool value)
        {
            DebugOutputEnabled = value;
        }

        public bool GetDebugOutputEnabled()
        {
            return DebugOutputEnabled;
        }

        private void Handler_Debug(string OutText)
        {
            CommsIOWindow.OutText = OutText;
        }

        /// <summary>
        /// Busy while the link closes or a whole-configuration transfer runs.
        /// </summary>
        public bool IsChannelBusy(ref BusyReason reason)
        {
            if (CommsClosing)
                reason = BusyReason.CommsClosing;
            else if (DownloadAllDevicesToCIE.InProgress)
                reason = BusyReason.DownloadBusy;
            else if (UploadAllDevicesFromCIE.InProgress)
                reason = BusyReason.UploadBusy;
            else
                reason = BusyReason.NotBusy;
            return reason != BusyReason.NotBusy;
        }

        public void ResetAckTicks()
        {
            Handler.ResetAckTicks();
        }

        public void EndCurrentJob()
        {
            Handler.EndCurrentJob();
        }

        public int OutbufferCount()
        {
            return Handler.OutBufferCount();
        }

        private bool _Abort;
        public bool Abort
        {
            get { return _Abort; }
            set
            {
                _Abort = value;
                Handler.Abort = _Abort;
            }
        }

        private void CommsSender(byte[] Data)
        {
            if (_DebugOutputEnabled)
            {
                CommsIOWindow.OutText = "out : " + Helpers.HexDump(Data, Helpers.MessageType.CIEComms).Replace("\n", "\r\nout : ");
            }
            try
            {
                Wire?.Write(Data, 0, Data.Length);
            }
            catch (Exception ex)
            {
                // A write on a port that has gone (cable pulled) is logged; the packet then times
                // out in the handler.
                Helpers.WriteErrorLog(ex, PortName);
            }
        }

        /// <summary>
        /// Runs until the stream ends or is closed.
        /// </summary>
        private void ReadLoop()
        {
            byte[] data = new byte[1024];
            try
            {
                int count;
                while ((count = Wire.Read(data, 0, data.Length)) > 0)
                {
                    byte[] received = new byte[count];
                    Array.Copy(data, received, count);
                    Handler.ReceiveData(received, PortName + " ");
                    OnMessageReceived?.Invoke();
                }
            }
            catch (Exception ex)
            {
                if (!_IsClosed)
                {
                    Helpers.WriteErrorLog(ex, PortName);
                }
            }
        }

        /// <summary>
        /// The first send after NotSet queues the open for read, with the PIN when one is known.
        /// In Write mode packets go out without switching back.
        /// </summary>
        public ResultCode SendPacket(Packet PacketToSend, bool AddJob = false)
        {
            if (CurrentMode == AccessMode.NotSet)
            {
                Handler.SendPacket(string.IsNullOrEmpty(PinCode) ? new OpenCommsForReadPacket() : new OpenCommsForReadPacket(PinCode));
                CurrentMode = AccessMode.Read;
            }

            PacketToSend.IsTransmitted = true;
            LastPacketSent = PacketToSend;

            // NULL_JOB packets never reach the panel. Their response handlers run at once with null.
            if (PacketToSend.TheOp == OperatingCodes.NULL_JOB)
            {
                PacketToSend.ReceivedResponse(null);
            }
            else
            {
                Handler.SendPacket(PacketToSend);
            }

            return ResultCode.ERROR_OK;
        }

        /// <summary>
        /// Any mode other than Write queues the open for write first. A null packet only switches
        /// the mode.
        /// </summary>
        public ResultCode SendPacketWriteMode(Packet PacketToSend)
        {
            if (CurrentMode != AccessMode.Write)
            {
                Handler.SendPacket(string.IsNullOrEmpty(PinCode) ? new OpenCommsForWritePacket() : new OpenCommsForWritePacket(PinCode));
                CurrentMode = AccessMode.Write;
            }

            if (PacketToSend != null)
            {
                LastPacketSent = PacketToSend;
                Handler.SendPacket(PacketToSend);
            }

            return ResultCode.ERROR_OK;
        }

        /// <summary>
        /// The next send queues an open packet again.
        /// </summary>
        public void ClearReadWriteMode()
        {
            CurrentMode = AccessMode.NotSet;
        }

        /// <summary>
        /// Ends the panel session (the port stays open): an open session is closed with
        /// CLOSECOMMS, and the next send opens a new one.
        /// </summary>
        public void CloseCommsPort()
        {
            if (CurrentMode != AccessMode.NotSet)
            {
                Handler.SendPacket(new CloseCommsPacket(this));
                CurrentMode = AccessMode.NotSet;
            }

            DownloadAllDevicesToCIE.InProgress = false;
            UploadAllDevicesFromCIE.InProgress = false;
        }

        /// <summary>
        /// Closes the device under the stream.
        /// </summary>
        protected abstract void CloseWire();

        public void Dispose()
        {
            _IsClosed = true;
            Handler.DataOutEvent -= CommsSender;
            Handler.Dispose();
            CloseWire();

            if (CommsIOWindow != null)
            {
                CommsIOWindow.Close();
                CommsIOWindow.Dispose();
            }

            _IsOpened = false;

            OnCommsClosed?.Invoke();
        }

        public ResultCode Close()
        {
            SetDebugOutputEnabled(false);
            Dispose();
            return ResultCode.ERROR_OK;
        }
    }
}
