using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using TalvoMex;
using TalvoMex.Commands;
using Xunit;
using static TalvoMex.CIEComms;

namespace QuadeTo.Tests
{
    /// <summary>
    /// The panel link through the program's own Packet and CommsHandler: frames as the panel sees
    /// them, and the handler's answers to what comes back.
    /// </summary>
    public class ProtocolTests
    {
        // Frame bytes as text, with the control bytes shown as <hex>.
        static string Text(byte[] frame) => string.Concat(frame.Select(b => b < 0x20 ? $"<{b:X2}>" : ((char)b).ToString()));

        // A frame from the panel carrying one command.
        static byte[] PanelFrame(string command)
        {
            var reply = new Packet { ThePacketMode = Packet.PacketMode.TransparentPacketMode };
            reply.Payload.Add(Encoding.ASCII.GetBytes(command));
            return reply.RawPacketData;
        }

        static CommsHandler Link(List<byte[]> sent, uint ackWaitSeconds = 5, bool timer = false)
        {
            var handler = new CommsHandler(ackWaitSeconds, null, timer);
            handler.DataOutEvent += data => sent.Add(data);
            handler.Enabled = true;
            return handler;
        }

        [Fact]
        public void GetAndSetPacketsFrameOpVariableFieldsAndCrc()
        {
            // SOT, mode '8', payload length, STX, GET(02) HEATSETTING(07) address 005 domain 2,
            // ETX, CRC-16/CCITT-FALSE as four hex digits, EOT.
            var get = new GetHeatSettingPacket(DomainCodes.PHYSICAL_FIRE_DEVICE, 5);
            Assert.Equal("<01>80010<02>02070052<03>7F4A<04>", Text(get.RawPacketData));

            var set = new SetHeatSettingPacket(DomainCodes.PHYSICAL_FIRE_DEVICE, 5, HeatSettingCodes.B2_72C_fixed_temperature);
            Assert.Equal("<01>80011<02>030700523<03>18D8<04>", Text(set.RawPacketData));
        }

        [Fact]
        public void ReturnFrameReachesTheWaitingGetAndIsAcked()
        {
            var sent = new List<byte[]>();
            var link = Link(sent);
            object result = null;
            var get = new GetHeatSettingPacket(DomainCodes.PHYSICAL_FIRE_DEVICE, 5);
            get.SetEvent(data => result = data);
            link.SendPacket(get);

            link.ReceiveData(PanelFrame("040700523"));

            Assert.Equal(HeatSettingCodes.B2_72C_fixed_temperature, result);
            Assert.Equal(0, link.OutBufferCount());
            Assert.Equal("<01>80001<06>9F1E<04>", Text(sent.Last()));
        }

        [Fact]
        public void AckFrameRemovesTheSentSetAndStartsTheNext()
        {
            var sent = new List<byte[]>();
            var link = Link(sent);
            link.SendPacket(new SetHeatSettingPacket(DomainCodes.PHYSICAL_FIRE_DEVICE, 5, HeatSettingCodes.Off));
            link.SendPacket(new SetEndOfDataPacket());
            Assert.Single(sent);

            var ack = new Packet { ThePacketMode = Packet.PacketMode.TransparentPacketMode };
            ack.Payload.PayloadType = Payload.PayloadTypes.Ack;
            link.ReceiveData(ack.RawPacketData);

            Assert.Equal(1, link.OutBufferCount());
            Assert.Equal("<01>80004<02>06<03>C727<04>", Text(sent.Last()));
        }

        [Fact]
        public void FrameWithBadCrcIsAnsweredWithNak()
        {
            var sent = new List<byte[]>();
            var link = Link(sent);
            byte[] frame = PanelFrame("040700523");
            frame[frame.Length - 2] ^= 1;

            link.ReceiveData(frame);
            // The NAK waits for the next transmission and goes out ahead of it.
            link.SendPacket(new SetEndOfDataPacket());

            Assert.Equal(0x08, sent.Single()[0]);
            Assert.Equal(0x01, sent.Single()[1]);
        }

        [Fact]
        public void UnansweredPacketIsDroppedAfterItsRetryLimit()
        {
            var sent = new List<byte[]>();
            var link = Link(sent, 1, true);
            var set = new SetHeatSettingPacket(DomainCodes.PHYSICAL_FIRE_DEVICE, 5, HeatSettingCodes.Off) { RetryLimit = 2 };
            link.SendPacket(set);

            for (int i = 0; i < 50 && link.OutBufferCount() > 0; i++)
            {
                Thread.Sleep(100);
            }
            // Stopped, not disposed: the handlers share one timer.
            link.Enabled = false;

            Assert.Equal(0, link.OutBufferCount());
            Assert.Equal(2, sent.Count);
        }

        [Fact]
        public void UserFunctionReplyKeepsKeyAndMasterUserRights()
        {
            var sent = new List<byte[]>();
            var link = Link(sent);
            object result = null;
            var get = new GetUserFunctionalityPacket(1);
            get.SetEvent(data => result = data);
            link.SendPacket(get);

            // RETURN(04) USERFUNCTIONALITY(28) user 001, function word with MasterUser, KeyUser and
            // the sound-alarms button set.
            link.ReceiveData(PanelFrame("0428001C0000001"));

            var rights = (GetUserFunctionalityPacket.AllowedFunctionStruct)result;
            Assert.True(rights.SoundAlarmsButton);
            Assert.True(rights.KeyUser);
            Assert.True(rights.MasterUser);
        }

        [Fact]
        public void OnlineReplyWithoutNearLevelIsReported()
        {
            var sent = new List<byte[]>();
            var link = Link(sent);
            object result = null;
            var get = new GetDeviceOnlineSettingPacket(5, DomainCodes.PHYSICAL_FIRE_DEVICE);
            get.SetEvent(data => result = data);
            link.SendPacket(get);

            // RETURN(04) DEVICEONLINE(87) address 005 domain 2, state 1 and the far level 045 only.
            link.ReceiveData(PanelFrame("048700521045"));

            var state = Assert.IsType<GetDeviceOnlineSettingPacket.Response>(result);
            Assert.Equal(1, state.State);
            Assert.Equal(45, state.LevelFar);
        }

        [Fact]
        public void TimedZoneAfterTheFirstKeepsItsTimeOnThePanel()
        {
            // SET ZONEDISABLEMENT INDIVIDUAL (03 39 11), zone, fire zone domain (4), off (0) and
            // minutes: fire zone 01 off, then fire zone 02 off for 30 minutes.
            using (var panel = new StandInPanel(new Dictionary<string, string>()))
            {
                var link = new WebWayOneCommsPort("localhost", panel.Port);
                var zones = new TELLERA_System.TELLERA_System_Structure.ZoneCollection(2, 0).List;
                zones[1].Enabled = CaldaTia.EnableDisableSettings.Disabled;
                zones[2].Enabled = CaldaTia.EnableDisableSettings.Timed;
                zones[2].DisableTime = System.TimeSpan.FromMinutes(30);
                var queue = new System.Collections.Concurrent.ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>(new[] { zones[1], zones[2] });

                new ZoneOrGroupEnablementCommand(link, null, queue, false, null);

                SpinWait.SpinUntil(() => { lock (panel.Received) return panel.Received.Count(c => c.StartsWith("033911")) == 2; }, 10000);
                lock (panel.Received) Assert.Equal(new[] { "03391101400000", "03391102400030" }, panel.Received.Where(c => c.StartsWith("033911")));
                link.Dispose();
            }
        }

        [Fact]
        public void ReplyThatLeavesTheRequestOpenStillTimesOut()
        {
            var sent = new List<byte[]>();
            var link = Link(sent, 1, true);
            link.SendPacket(new GetDeviceDailyMaxPacket(5, DomainCodes.PHYSICAL_FIRE_DEVICE));

            // A daily-max RETURN(04 88) for device 006 is acknowledged, but the request for 005
            // stays open.
            link.ReceiveData(PanelFrame("048800620030045"));

            for (int i = 0; i < 50 && link.OutBufferCount() > 0; i++)
            {
                Thread.Sleep(100);
            }
            link.Enabled = false;

            Assert.Equal(0, link.OutBufferCount());
        }
    }
}
