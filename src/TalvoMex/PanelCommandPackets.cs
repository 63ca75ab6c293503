using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// Asks the panel to scan every radio channel the given number of times. The reply is the
    /// CHANNELSSCAN code followed by one signal level per channel, raised as a List of int; any
    /// other reply is raised as null.
    /// </summary>
    public class ChannelScanAllPacket : Packet
    {
        public ChannelScanAllPacket(ChannelScanIterations Iterations)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            MessageElement<OperatingCodes> TheOp = OperatingCodes.CHANNELSSCAN;
            MessageElement<OperatingCodes> TheScope = OperatingCodes.ALL;
            MessageElement<ChannelScanIterations> TheCount = Iterations;

            OnResponse += new ResponsePacketDelegate(ChannelScanAllPacket_OnResponse);
            Payload.Add(TheOp + TheScope + TheCount);

            this.TheOp = TheOp;
        }

        private void ChannelScanAllPacket_OnResponse(Packet TheResponse)
        {
            List<int> Levels = null;
            List<byte> Command = TheResponse.Payload.GetCommand()?.ToList();
            if (Command != null)
            {
                int Position = 0;
                MessageElement<OperatingCodes> Op = Command.Skip(Position).ToArray();
                Position += Op.Width;
                if (Op == OperatingCodes.CHANNELSSCAN)
                {
                    Levels = new List<int>();
                    MessageElementStandard<SignalLevel> Level = 0;
                    for (; Position + Level.Width <= Command.Count; Position += Level.Width)
                    {
                        Level = Command.Skip(Position).ToArray();
                        Levels.Add(Level);
                    }
                }
            }
            Finished = true;
            TriggerEvent(Levels);
        }
    }

    /// <summary>
    /// TARGET_FIRMWARE_VERSION command. The panel acknowledges it.
    /// </summary>
    public class TargetFirmwareVersion : Packet
    {
        public TargetFirmwareVersion()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> TheOp = OperatingCodes.TARGET_FIRMWARE_VERSION;
            Payload.Add(TheOp);
            this.TheOp = TheOp;
        }
    }

    /// <summary>
    /// CONFIG_CRC command. The panel acknowledges it.
    /// </summary>
    public class CommandConfigCRC : Packet
    {
        public CommandConfigCRC()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> TheOp = OperatingCodes.CONFIG_CRC;
            Payload.Add(TheOp);
            this.TheOp = TheOp;
        }
    }
}
