/*
 * Builds a non-acknowledged, transparent-mode request that asks the panel for its system
 * configuration, optionally for one partition. Each constructor stores the caller's Configuration,
 * then calls one Setup overload, which encodes the GET opcode and the SYSTEMCONFIGURATION code
 * into one payload entry and subscribes GetSysConfigPacket_OnResponse to OnResponse. The
 * attributes tie RETURN and SET replies for the system configuration to this class.
 */
using static TalvoMex.CIEComms;
using QuadeTo;
using CaldaTia;
using SELTETIA;
using System.Collections.Concurrent;

namespace TalvoMex
{
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.SYSTEMCONFIGURATION)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.SYSTEMCONFIGURATION)]
    public partial class GetSysConfigPacket : Packet
    {
        public event ProgressStepEventDelegate ProgressStepEvent;
        private readonly Configuration TheConfig;
        private const int HeatPoint = 0;
        private const int SmokePoint = 1;
        /// <summary>
        /// Default firmware level, used only when the partition constructor does not supply one.
        /// </summary>
        private readonly FirmwareLevelType ConnectedPanelFirmware = new FirmwareLevelType(4, 0, 0, PanelTypeSettings.SmartCellCIE);

        private void Setup()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> NewOp = OperatingCodes.GET;
            MessageElement<VariableCodes> NewJob = VariableCodes.SYSTEMCONFIGURATION;

            Ackable = false;
            // Payload bytes are the opcode bytes followed by the variable-code bytes, in that
            // order.
            ByteString Message = (ByteString)(byte[])NewOp + (byte[])NewJob;

            Payload.Add((byte[])Message);

            // The recorded operation and job come from the same elements that were encoded, so
            // they match the bytes sent.
            TheOp = (OperatingCodes)NewOp;
            TheJob = (VariableCodes)NewJob;

            OnResponse += GetSysConfigPacket_OnResponse;
        }

        private void Setup(SystemPartitionCodes partition)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> NewOp = OperatingCodes.GET;
            MessageElement<VariableCodes> NewJob = VariableCodes.SYSTEMCONFIGURATION;
            MessageElement<SystemPartitionCodes> Partition = partition;

            Ackable = false;
            // Same layout as the plain request, with the partition code bytes added at the end.
            ByteString Message = (ByteString)(byte[])NewOp + (byte[])NewJob + (byte[])Partition;

            Payload.Add((byte[])Message);

            TheOp = (OperatingCodes)NewOp;
            TheJob = (VariableCodes)NewJob;

            OnResponse += GetSysConfigPacket_OnResponse;
        }

        public GetSysConfigPacket(Configuration ExistingConfig)
        {
            TheConfig = ExistingConfig;
            Setup();
        }

        public GetSysConfigPacket(Configuration ExistingConfig, CIEComms.SystemPartitionCodes Partition, 
            CaldaTia.FirmwareLevelType ConnectedPanelVersion)
        {
            TheConfig = ExistingConfig;
            // Replaces the default firmware level before Setup runs.
            ConnectedPanelFirmware = ConnectedPanelVersion;

            Setup(Partition);
        }


    }
}
