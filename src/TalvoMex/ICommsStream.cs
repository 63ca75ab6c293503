/*
 * Declares the contract for a packet-based comms port, along with the callback delegates and
 * status enums it uses. Callers send Packets with SendPacket or SendPacketWriteMode and learn of
 * incoming data and closure through the OnMessageReceived and OnCommsClosed events. IsChannelBusy
 * reports whether the channel is busy and, through a BusyReason argument, why. Session details
 * such as the PIN code, the connected panel and its firmware level are settable properties that
 * implementations hold between calls.
 */
using System;
using CaldaTia;
using SELTETIA;

namespace TalvoMex
{
    public delegate void MessageReceived();
    public delegate void NewPacketAvailableDelegate(Packet Data);
    public delegate void CompletionDelegate();
    public delegate void VersionDataReady(bool IsValid, VersionValues Version);
    /// <summary>
    /// Members take implicit values from NEW_MESSAGE at 0 to ACK_FIRE at 20, and then ESC at 39 and
    /// ABORT at 54 are explicit. Being internal, the enum is visible only within this assembly.
    /// </summary>
    internal enum ASCIICodes
    {
        NEW_MESSAGE,
        SOT,
        STX,
        ETX,
        EOT,
        ENQ,
        ACK,
        ENQACK,
        NAK,
        NAK_LENGTHERROR,
        NAK_UNKNOWNPACKETTYPE,
        NAK_INVALIDHEADER,
        NAK_BUSY,
        TAK,
        ACKBUSY,
        ACK_DISALLOWED,
        TNAK,
        TIMEOUT,
        NORMAL,
        ENABLED,
        ACK_FIRE,
        ESC = 39,
        ABORT = 54
    }
    public enum BusyReason
    {
        NotBusy,
        UploadBusy,
        DownloadBusy,
        ChanScan,
        EventLog,
        Login,
        CommsClosing,
        EndOfData,
        Activation,
        BackupPaths,
        AccessMode
    }
    public enum AccessMode
    {
        NotSet,
        Read,
        Write
    }
    /// <summary>
    /// Extends IDisposable, so every implementation must provide Dispose and can be used in a using
    /// block.
    /// </summary>
    public interface ICommsStream : IDisposable
    {
        object PortType { get; }
        string PortName { get; }
        string Description { get; }
        /// <summary>
        /// When a call goes through this interface, the AddJob default of false comes from this
        /// declaration, whatever default the implementing class declares.
        /// </summary>
        ResultCode SendPacket(Packet PacketToSend, bool AddJob = false);
        ResultCode SendPacketWriteMode(Packet PacketToSend);
        ResultCode Close();
        void ClearReadWriteMode();
        void ResetAckTicks();
        void SetDebugOutputEnabled(bool value);
        bool GetDebugOutputEnabled();
        bool Abort { get; set; }
        void CloseCommsPort();
        string PinCode { get; set; }
        string ConnectedPanel { get; set; }
        string ConnectedPanelName { get; set; }
        FirmwareLevelType ConnectedPanelVersion { get; set; }
        /// <summary>
        /// Returns whether the channel is busy and writes the reason into the caller's variable.
        /// Because the parameter is ref, the caller must initialise that variable first, for
        /// example with BusyReason.NotBusy.
        /// </summary>
        bool IsChannelBusy(ref BusyReason reason);
        void EndCurrentJob();
        bool Multimode { get; set; }
        bool CommsClosing { get; set; }
        bool EndOfData { get; set; }
        int ChannelTimeout { get; set; }
        bool IsConfirmingLogin { get; set; }
        bool IsActivationComplete { get; set; }
        bool CountPackets { get; set; }
        Packet PacketToSend { get; set; }
        Packet LastPacketSent { get; set; }
        int OutbufferCount();
        int MaxPacketCount { get; set; }
        bool IsOpened { get; }
        bool IsClosed { get; }
        void ClearPinCode();
        event CompletionDelegate OnCommsClosed;
        event MessageReceived OnMessageReceived;
        bool IsDebugClosed { get; }
    }
}
