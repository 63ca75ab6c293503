using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CaldaTia;
using SELTETIA;
using TalvoMex;
using Xunit;

namespace QuadeTo.Tests
{
    /// <summary>
    /// Test stand-in for the panel on a loopback socket: it takes the link's frames, answers a
    /// GET it knows with its RETURN command and anything else (open, SET) with an Ack frame.
    /// </summary>
    sealed class StandInPanel : IDisposable
    {
        private readonly TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
        private readonly Dictionary<string, string> Returns;
        public readonly List<string> Received = new List<string>();

        public int Port { get { return ((IPEndPoint)Listener.LocalEndpoint).Port; } }

        public StandInPanel(Dictionary<string, string> returns)
        {
            Returns = returns;
            Listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            using (TcpClient Client = Listener.AcceptTcpClient())
            {
                NetworkStream Wire = Client.GetStream();
                List<byte> Frame = new List<byte>();
                int b;
                while ((b = Wire.ReadByte()) >= 0)
                {
                    if (b == Helpers.SOT) Frame.Clear();
                    Frame.Add((byte)b);
                    if (b != Helpers.EOT) continue;

                    Packet In = new Packet(new ByteString(Frame));
                    if (In.Payload.PayloadType != Payload.PayloadTypes.Normal) continue;
                    string Command = Encoding.ASCII.GetString(In.Payload.GetCommand());
                    lock (Received) Received.Add(Command);

                    Packet Answer = new Packet { ThePacketMode = Packet.PacketMode.TransparentPacketMode };
                    string Reply = Returns.Where(r => Command.StartsWith(r.Key)).Select(r => r.Value).FirstOrDefault();
                    if (Reply == null)
                        Answer.Payload.PayloadType = Payload.PayloadTypes.Ack;
                    else
                        Answer.Payload.AddCommand(Encoding.ASCII.GetBytes(Reply));
                    byte[] Out = Answer.RawPacketData;
                    Wire.Write(Out, 0, Out.Length);
                }
            }
        }

        public void Dispose()
        {
            Listener.Stop();
        }
    }

    public class LinkTests
    {
        [Fact]
        public void UserBuzzerIsReadFromThePanelOverTheLink()
        {
            // GET USERBUZZER (02 14) is answered with RETURN USERBUZZER (04 14) and six values.
            using (StandInPanel Panel = new StandInPanel(new Dictionary<string, string> { { "0214", "0414" + "110100" } }))
            {
                WebWayOneCommsPort Link = new WebWayOneCommsPort("localhost", Panel.Port);
                Assert.True(Link.IsOpened);

                object Result = null;
                ManualResetEvent Done = new ManualResetEvent(false);
                GetUserBuzzer Job = new GetUserBuzzer(Link);
                Job.OnEvent += data => { Result = data; Done.Set(); };

                Assert.True(Done.WaitOne(10000));
                GetUserBuzzerPacket.UserBuzzerSettings Settings = Assert.IsType<GetUserBuzzerPacket.UserBuzzerSettings>(Result);
                Assert.Equal(EnableDisableSettings.Enabled, Settings.Setting);
                Assert.Equal(EnableDisableSettings.Disabled, Settings.Alarms);
                Assert.Equal(EnableDisableSettings.Enabled, Settings.Faults);
                // The link opened the panel for reading (07) before the GET.
                Assert.StartsWith("07", Panel.Received[0]);
                Link.Dispose();
            }
        }

        [Fact]
        public void DateFormatIsWrittenToThePanelOverTheLink()
        {
            // A write session: open for write (50), start of configuration (51), SET DATEFORMAT
            // (03 48, MMDDYY, remote update on), end of data (06), then the session is closed (08).
            using (StandInPanel Panel = new StandInPanel(new Dictionary<string, string>()))
            {
                WebWayOneCommsPort Link = new WebWayOneCommsPort("localhost", Panel.Port);
                ManualResetEvent Done = new ManualResetEvent(false);
                CIEComms.SetDateFormat Job = new CIEComms.SetDateFormat(Link, new PanelDateFormatTypeSetting(PanelDateFormatType.MMDDYY), true);
                Job.OnCompleted += data => Done.Set();

                Assert.True(Done.WaitOne(10000));
                SpinWait.SpinUntil(() => { lock (Panel.Received) return Panel.Received.Count == 5; }, 5000);
                lock (Panel.Received)
                {
                    Assert.Equal(new[] { "50", "034811", "06", "08" }, Panel.Received.Where((c, i) => i != 1));
                    Assert.StartsWith("51", Panel.Received[1]);
                }
                Link.Dispose();
            }
        }

        [Fact]
        public void ZoneIsPutIntoWalkTestOverTheLink()
        {
            // SET SYSTEMWALKTEST (03 44), zone 05, fire zone domain (4), on (1); the panel acks it.
            using (StandInPanel Panel = new StandInPanel(new Dictionary<string, string>()))
            {
                WebWayOneCommsPort Link = new WebWayOneCommsPort("localhost", Panel.Port);
                bool? Result = null;
                ManualResetEvent Done = new ManualResetEvent(false);
                SetSystemWalkTest Job = new SetSystemWalkTest(Link, 5, CIEComms.DomainCodes.FIRE_ZONE, true);
                Job.OnCompleted += result => { Result = result; Done.Set(); };

                Assert.True(Done.WaitOne(10000));
                Assert.True(Result);
                lock (Panel.Received) Assert.Equal("03440541", Panel.Received[1]);
                Link.Dispose();
            }
        }

        [Fact]
        public void FailedFirmwareValidationIsReportedToTheCaller()
        {
            // GET VALIDATE_FIRMWARE (02 95) is answered with RETURN VALIDATE_FIRMWARE (04 95) and
            // the result 0000, a failed validation.
            using (StandInPanel Panel = new StandInPanel(new Dictionary<string, string> { { "0295", "0495" + "0000" } }))
            {
                WebWayOneCommsPort Link = new WebWayOneCommsPort("localhost", Panel.Port);
                CIEComms.ResultTypeCodes? Result = null;
                ManualResetEvent Done = new ManualResetEvent(false);
                new ValidateFirmware(Link, (comms, result) => { Result = result; Done.Set(); });

                Assert.True(Done.WaitOne(10000));
                Assert.Equal(CIEComms.ResultTypeCodes.Failed, Result);
                Link.Dispose();
            }
        }

        [Fact]
        public void ZoneMonitorPanelModeSetIsReportedWhenThePanelAcks()
        {
            // SETLONG WZM_PANEL_MODE is acked by the panel, so the mode is reported as set. The
            // panel answers nothing until the handler is attached.
            using (StandInPanel Panel = new StandInPanel(new Dictionary<string, string>()))
            {
                WebWayOneCommsPort Link = new WebWayOneCommsPort("localhost", Panel.Port);
                bool? Result = null;
                ManualResetEvent Done = new ManualResetEvent(false);
                lock (Panel.Received)
                {
                    CIEComms.SetWZMPanelMode Job = new CIEComms.SetWZMPanelMode(Link, new ZoneMonitorPanelTypeSetting(ZoneMonitorPanelType.Addressable));
                    Job.IsModeSet += result => { Result = result; Done.Set(); };
                }

                Assert.True(Done.WaitOne(10000));
                Assert.True(Result);
                Link.Dispose();
            }
        }

        [Fact]
        public void ZoneDisabledOnItsRowIsHandedToTheDisableEditor()
        {
            // The disable editor sends a zone to the panel when the zone tells it of a new state.
            TELLERA_System.TELLERA_System_Structure.Zone Zone = new TELLERA_System.TELLERA_System_Structure.ZoneCollection(2, 0).List[1];
            List<TELLERA_System.TELLERA_System_Structure.Zone> Sent = new List<TELLERA_System.TELLERA_System_Structure.Zone>();
            Zone.SetDisableControlHandler(Sent.Add);

            new ZoneDisableEnable(Zone).ZoneEnableIndiv = EnableDisableSettings.Disabled;

            Assert.Equal(new[] { Zone }, Sent);
            Assert.Equal(EnableDisableSettings.Disabled, Zone.Enabled.Value);
        }

        [Fact]
        public void GroupDisabledOnItsRowIsSetOnThePanelAndTheJobCompletes()
        {
            // The disable editor queues the group its row disables and hands the queue to the
            // command: SET ZONEDISABLEMENT INDIVIDUAL (03 39 11) for group 01 in the fire group
            // domain (8), off (0), no time (0000); once it is acked, the read-back GET (02 39 11).
            using (StandInPanel Panel = new StandInPanel(new Dictionary<string, string>()))
            {
                WebWayOneCommsPort Link = new WebWayOneCommsPort("localhost", Panel.Port);
                TELLERA_System.TELLERA_System_Structure.Group Group = new TELLERA_System.TELLERA_System_Structure.GroupCollection(2, 0).List[1];
                ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Group> Queue = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Group>();
                Group.GroupChangedEvent += Queue.Enqueue;
                new GroupDisableEnable(Group).GroupIndividual_EnDis = EnableDisableSettings.Disabled;

                ManualResetEvent Done = new ManualResetEvent(false);
                ZoneOrGroupEnablementCommand Job = new ZoneOrGroupEnablementCommand(Link, null, Queue, false);
                Job.OnComplete += () => Done.Set();

                Assert.True(Done.WaitOne(10000));
                SpinWait.SpinUntil(() => { lock (Panel.Received) return Panel.Received.Count == 3; }, 5000);
                lock (Panel.Received) Assert.Equal(new[] { "50", "03391101800000", "023911018" }, Panel.Received);
                Link.Dispose();
            }
        }

        [Fact]
        public void ZoneFetchWithNothingQueuedTellsItsCallerItIsDone()
        {
            // Nothing to read: the job is done inside its constructor, before the caller attaches
            // to OnComplete.
            using (StandInPanel Panel = new StandInPanel(new Dictionary<string, string>()))
            {
                WebWayOneCommsPort Link = new WebWayOneCommsPort("localhost", Panel.Port);
                bool Completed = false;
                ZoneOrGroupEnablementCommand Job = new ZoneOrGroupEnablementCommand(Link, null, new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>(), true);
                Job.OnComplete += () => Completed = true;

                Assert.True(Completed);
                Link.Dispose();
            }
        }
    }
}
