/*
 * Emulates a comms port over a stream so that a CommsHandler can run against a file. With Outgoing
 * true, each frame the handler sends is written as one payload line, and an ack frame is queued
 * and handed back through the handler's input flush. With Outgoing false, ImportStreamData reads
 * the lines back and passes a rebuilt frame for each to the handler. SendPacket sends an
 * open-for-read packet first when no access mode is set, and SendPacketWriteMode sends an
 * open-for-write packet first when the mode is not already Write.
 */
using static TalvoMex.CIEComms;
using QuadeTo;
using CaldaTia;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Timers;

namespace TalvoMex
{
    class StoredCommsPort :ICommsStream, IDisposable
    {
      /// <summary>
      /// Passed to the CommsHandler as its ack wait time, and fixed at 1.
      /// </summary>
      static readonly uint _AckWaitTime = 1;
      /// <summary>
      /// Being static, one timer is shared by every instance, and CloseCommsPort disables it.
      /// </summary>
      private static readonly Timer EventTimer = new Timer();
      private TempCommsDisplay CommsIOWindow;
      public event CompletionDelegate OnCommsClosed;
      public event MessageReceived OnMessageReceived;
      private AccessMode _CurrentMode;
      private bool _EndOfData;
      
      public AccessMode CurrentMode
      {
        get 
        { 
          return _CurrentMode; 
        }
        set
        {
          _CurrentMode = value;
        }
      }
        private readonly bool _IsOpened;
      private bool _IsClosed;
      private readonly bool _IsDebugClosed;
      private readonly bool _AllowMultipackets;
        public int MaxPacketCount { get; set; } = 5;
        private readonly object _PortType;
        private string _PinCode;

      public static uint AckWaitTime
      {
          get
          {
              return _AckWaitTime;
          }
      }
        public CommsHandler Handler;

        public object PortType
        {
          get { return this._PortType; }
        }

        /// <summary>
        /// Ack frames built by CommsSender wait here until the handler's input flush or FlushInput
        /// delivers them back to the handler.
        /// </summary>
        private readonly List<byte> DataToSend = new List<byte>();

        public string PinCode
        {
          get { return _PinCode; }
          // Null clears the code; any other value is stored trimmed, so " 1234 " becomes "1234".
          set
          {
            if (value == null)
            {
              _PinCode = null;
              return;
            }
            
            if (value != this._PinCode)
            {
              _PinCode = value.Trim();
            }
          }
        }
        
        /// <summary>
        /// Leaves an empty string, which differs from setting PinCode to null.
        /// </summary>
        public void ClearPinCode()
        {
          _PinCode = "";
        }
        
        bool _DebugOutputEnabled = false;
        private readonly Stream _DataStream;

        public string ConnectedPanel {get; set;}
        public string ConnectedPanelName {get; set;}
        public bool CommsClosing {get; set;}
        private readonly bool _outgoing;
        public FirmwareLevelType ConnectedPanelVersion {get; set;} = new FirmwareLevelType(0, 0, 0, PanelTypeSettings.SmartCellCIE);
        public bool IsOpened {get { return _IsOpened; }}
        public bool IsClosed {get { return _IsClosed; }}
        public bool IsDebugClosed { get { return _IsDebugClosed; } }
        public bool EndOfData {get { return _EndOfData; } set { _EndOfData = value; }}
        public bool IsConfirmingLogin {get; set;}
        public bool CountPackets {get; set;}
        public bool IsActivationComplete {get; set;} = true;

        public bool DebugOutputEnabled
        {
            get
            {
                return _DebugOutputEnabled;
            }
            set
            {
                // Each assignment of true opens a new debug window and attaches Handler_Debug,
                // which writes the handler's debug text into that window.
                if (value)
                {
                    CommsIOWindow = new TempCommsDisplay(this);
                    
                    if (_PortName != null && _PortName.Length > 0)
                    {
                        CommsIOWindow.WindowTitle = _PortName + " Debug output";
                    }

                    CommsIOWindow.Show();
                    Handler.Debug += Handler_Debug;
               }
                else
                {
                    // Assigning false closes and disposes an existing window and detaches
                    // Handler_Debug; with no window, it only clears the flag.
                    if (CommsIOWindow != null)
                    {
                        CommsIOWindow.Close();
                        CommsIOWindow.Dispose();
                        Handler.Debug -= Handler_Debug;
                    }
                }

                _DebugOutputEnabled = value;
            }
        }

      /// <summary>
      /// Snapshot and clear before delivering, as the handler's input flush does, so the flush
      /// that ReceiveData raises does not deliver the same bytes again.
      /// </summary>
      public void FlushInput()
      {
        if (DataToSend.Count > 0)
        {
          var bytestosend = DataToSend.ToArray();
          DataToSend.Clear();
          Handler.ReceiveData(bytestosend, "");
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

      public bool IsChannelBusy(ref BusyReason reason)
      {
        reason = BusyReason.NotBusy;
        return false;
      }

      public void ResetAckTicks()
      {
        Handler.ResetAckTicks();
      }

      public void EndCurrentJob()
      {
        Handler.EndCurrentJob();
      }

        public string Description
        {
          get { return "File I/O"; }
        }

        bool _Multimode;
        public bool Multimode
        {
          get { return _Multimode; }
          set { _Multimode = value; }
        }

        Packet _PacketToSend;
        public Packet PacketToSend
        {
          get { return _PacketToSend; }
          set { this._PacketToSend = value; }
        }
        
        Packet _LastPacketSent;
        public Packet LastPacketSent
        {
          get { return _LastPacketSent; }
          set { this._LastPacketSent = value; }
        }

        public int OutbufferCount()
        {
          return Handler.OutBufferCount();
        }

        int _ChannelTimeout;
        public int ChannelTimeout
        {
          get { return _ChannelTimeout; }
          set { _ChannelTimeout = value; }
        }

        readonly bool _WriteToStream = true;
        readonly String _PortName;
        public String PortName
        {
          get { return _PortName; }
        }

        /// <summary>
        /// IsOpened reports whether Setup succeeded, because Setup catches its own exceptions.
        /// </summary>
        public StoredCommsPort(Stream DataStream, bool Outgoing, bool WriteToStream = true, bool AllowMultipackets = false)
        {
          _outgoing = Outgoing;
          _DataStream = DataStream;
          _PortType = this;
          _WriteToStream = WriteToStream;
          _AllowMultipackets = AllowMultipackets;
          _IsOpened = Setup(DataStream, _outgoing);
        }

        /// <summary>
        /// Creates the handler and sends its outgoing data to CommsSender before setting up either
        /// side. In write mode the stream is cast to FileStream, so any other stream type throws;
        /// the exception is logged, IsOpened stays false and Handler.Enabled is never set. Only
        /// write mode hooks the input flush, because only that mode queues acks.
        /// </summary>
        private bool Setup(Stream DataStream, bool WriteMode)
        {
          try
          {
              Handler = new CommsHandler(AckWaitTime,  this, false);
              Handler.DataOutEvent += CommsSender;

              if (WriteMode)
              {
                OutputFileStream = (FileStream)DataStream;
                Handler.InputFlushEvent += Handler_InputFlushEvent;
              }
              else
              {
                // Read mode wraps the stream so that ImportStreamData can read it line by line.
                InputFileStream = new StreamReader(DataStream);
              }
              Handler.Enabled = true;
          }
          catch (Exception ex)
          {
            Helpers.WriteErrorLog(ex, "");
            return false;
          }

          return true;
        }


        #region Stream IO

        /// <summary>
        /// Runs on the handler's input flush; when the queue is empty, nothing is delivered.
        /// </summary>
        private void Handler_InputFlushEvent()
      {

        var bytestosend = DataToSend.ToArray();
        DataToSend.Clear();

        if (bytestosend.Count() > 0)
        {
          Handler.ReceiveData(bytestosend, "");
        }
      }

        private FileStream OutputFileStream;
        private StreamReader InputFileStream;

        /// <summary>
        /// Requires a port built with Outgoing false, since only then is InputFileStream set. The
        /// first line is skipped as a header. Each later line, such as ABC, becomes the payload
        /// 0x02 'A' 'B' 'C' 0x03, is framed by a new Packet with mode None and passed to the
        /// handler as received data. A file holding only a header line delivers nothing.
        /// </summary>
        public void ImportStreamData()
        {
          var headerline = InputFileStream.ReadLine();

          while (!InputFileStream.EndOfStream)
          {
            var IncomingPacketData = new List<byte>(System.Text.Encoding.ASCII.GetBytes(InputFileStream.ReadLine()));
            IncomingPacketData.Insert(0, 0x02);
            IncomingPacketData.Add(0x03);
            var DummyPacket = new TalvoMex.Packet();
            DummyPacket.Payload.RawPayloadDataToSend = IncomingPacketData.ToArray();

            Handler.ReceiveData(DummyPacket.RawPacketData, "");
          }
        }

      void EventTimer_Elapsed(object sender, ElapsedEventArgs e)
      {
      }

      #endregion

      /// <summary>
      /// Resets the access mode so that the next SendPacket opens for read again. It always clears
      /// InProgress on the CIEComms download-all and upload-all jobs, even when no mode was set.
      /// </summary>
      public void CloseCommsPort()
      {
          if ( CurrentMode != AccessMode.NotSet )
          {
            EventTimer.Elapsed -= new ElapsedEventHandler(EventTimer_Elapsed);
            EventTimer.Enabled = false;
            CurrentMode = AccessMode.NotSet;
          }

        CIEComms.DownloadAllDevicesToCIE.InProgress = false;
        CIEComms.UploadAllDevicesFromCIE.InProgress = false;
      }

      /// <summary>
      /// Unhooks the handler events before disposing the handler, then closes the output or input
      /// stream and any debug window. It marks the port closed before raising OnCommsClosed, so
      /// subscribers see IsClosed as true.
      /// </summary>
      public void Dispose()
      {
        Handler.DataOutEvent -= CommsSender;
        Handler.InputFlushEvent -= Handler_InputFlushEvent;
        Handler.Dispose();

        if (OutputFileStream != null)
        {
          OutputFileStream.Close();
        }
        if (InputFileStream != null)
        {
          InputFileStream.Close();
        }     
        
        if (CommsIOWindow != null)
        {
          CommsIOWindow.Close();
          CommsIOWindow.Dispose();
        }

        _IsClosed = true;

        if (OnCommsClosed != null)
        {
            OnCommsClosed();
        }
      }

      /// <summary>
      /// Turns debug output off before Dispose, and always returns ERROR_OK.
      /// </summary>
      public ResultCode Close()
      {
        SetDebugOutputEnabled(false);
        Dispose();
        return ResultCode.ERROR_OK;
      }

    private bool _Abort;
    /// <summary>
    /// Each assignment also sets Handler.Abort, so the handler holds the same value.
    /// </summary>
    public bool Abort
    {
      get { return _Abort; }
      set
      {
        _Abort = value;
        Handler.Abort = _Abort;
      }
    }

    private void Handler_Debug(string OutText)
    {
        CommsIOWindow.OutText = OutText;
    }

    /// <summary>
    /// Runs for each frame the handler sends. In write mode the frame is parsed back into a Packet,
    /// and its payload, without its first and last byte, is written as one CRLF-ended line;
    /// ImportStreamData puts 0x02 and 0x03 back around each line.
    /// </summary>
    private void CommsSender(byte[] Data)
      {
        if (_DebugOutputEnabled)
        {
            CommsIOWindow.OutText = "out : " + Helpers.HexDump(Data, Helpers.MessageType.CIEComms).Replace("\n", "\r\nout : ");
        }

        // Any exception from parsing or writing is caught and ignored, so the ack below is queued
        // even when nothing was written.
        try
        {
          if (OutputFileStream != null)
          {
            if (_WriteToStream)
            {
              Packet TheBuffer = new Packet((ByteString)Data);
              OutputFileStream.Write(TheBuffer.Payload.RawPayloadDataToSend, 1, TheBuffer.Payload.RawPayloadDataToSend.Length-2);

              var nextlinearray = new byte[2] { 0x0D, 0x0A};

              OutputFileStream.Write(nextlinearray, 0, nextlinearray.Length);
            }
          }
        }
        catch (Exception)
        {
        }

        // An ack frame in TransparentPacketMode is queued whenever an output stream exists, even
        // when WriteToStream is false; the handler receives it at the next input flush.
        if (OutputFileStream != null)
        {
          var AckPacket = new Packet();
          AckPacket.Payload.PayloadType = Payload.PayloadTypes.Ack;
          AckPacket.ThePacketMode = Packet.PacketMode.TransparentPacketMode;
          DataToSend.AddRange(AckPacket.RawPacketData);
        }

      }

      /// <summary>
      /// Raises OnMessageReceived without passing on any of the serial event data.
      /// </summary>
      private void ReceivedDataEventHandler(object sender, SerialDataReceivedEventArgs e)
      {
        
        if (OnMessageReceived != null)
        {
          OnMessageReceived();
        }
      }

      /// <summary>
      /// On the first send with no access mode set, an OpenCommsForReadPacket is sent ahead of the
      /// packet and the mode becomes Read. The packet is marked as transmitted. A NULL_JOB packet
      /// is not sent; instead its response callback runs at once with a null response.
      /// </summary>
      public ResultCode SendPacket(Packet PacketToSend, bool AddJob = false)
      {
          if (CurrentMode == AccessMode.NotSet)
          {
            Handler.SendPacket(new OpenCommsForReadPacket());
            CurrentMode = AccessMode.Read;
          }

        PacketToSend.IsTransmitted = true;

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

      public void ClearReadWriteMode()
      {
        CurrentMode = AccessMode.NotSet;
      }

      /// <summary>
      /// Any mode other than Write, including Read, causes an OpenCommsForWritePacket to be sent
      /// first; a null packet only switches to write mode.
      /// </summary>
      public ResultCode SendPacketWriteMode(Packet PacketToSend)
      {
        if (CurrentMode != AccessMode.Write)
        {
          Handler.SendPacket(new OpenCommsForWritePacket());
          CurrentMode = AccessMode.Write;
        }

        if (PacketToSend != null)
        {
          Handler.SendPacket(PacketToSend);
        }

        return ResultCode.ERROR_OK;
      }

      /// <summary>
      /// Returns the machine's serial port names, which do not depend on this stream.
      /// </summary>
      public static string[] DiscoverAvailablePorts()
      {
        return SerialPort.GetPortNames();
      }
    }
}
