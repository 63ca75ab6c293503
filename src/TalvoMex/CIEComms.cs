using System;
using QuadeTo;
using System.IO;
using SELTETIA;

namespace TalvoMex
{
    /// <summary>
    /// CIE Comms class. Sends packets to the CIE
    /// </summary>
    public partial class CIEComms
    {
        /// <summary>
        /// Port Comms class
        /// </summary>
        public ICommsStream TheCommsStream;

        /// <summary>
        /// The project
        /// </summary>
        Project TheProject;

        /// <summary>
        /// The progress
        /// </summary>
        public IProgress Progress;

        /// <summary>
        /// The highest tone number
        /// </summary>
        public const int MaxToneNumber = 32;

        /// <summary>
        /// The lowest tone number
        /// </summary>
        public const int MinToneNumber = 1;

        /// <summary>
        /// The length of a user name
        /// </summary>
        public const int UserNameLength = 18;

        /// <summary>
        /// Sets the comms stream and the project to use.
        /// </summary>
        /// <param name="TheStream">The communications stream.</param>
        /// <param name="Proj">The project.</param>
        public void Setup(ICommsStream TheStream, Project Proj)
        {
            // Must run before the other members, which use TheCommsStream and TheProject without
            // null checks.
            TheCommsStream = TheStream;
            TheProject = Proj;
        }

        /// <summary>
        /// Sends the open comms for read packet.
        /// </summary>
        public void Send_OPENCOMMSFORREAD()
        {
            OpenCommsForReadPacket OpenPacket = new OpenCommsForReadPacket
            {
                ThePacketMode = Packet.PacketMode.TransparentPacketMode
            };
            // The open reply goes to an empty handler, so success or failure is not checked here.
            OpenPacket.SetEvent(new Packet.EventDelegate(OPENCOMMS_Event));
            TheCommsStream.SendPacket(OpenPacket);
        }

        /// <summary>
        /// Gets the system configuration.
        /// </summary>
        public void Get_SystemConfiguration()
        {
            // Only this overload sets UploadAllDevicesFromCIE.InProgress, and this class never
            // clears it.
            UploadAllDevicesFromCIE.InProgress = true;
            // The request is built from the current project configuration, and a good reply
            // replaces it in GetConfig_OnEvent.
            GetSysConfigPacket GetConfigPacket = new GetSysConfigPacket(TheProject.TheConfig)
            {
                ThePacketMode = Packet.PacketMode.TransparentPacketMode
            };
            GetConfigPacket.SetEvent(new Packet.EventDelegate(GetConfig_OnEvent));
            TheCommsStream.SendPacket(GetConfigPacket);
        }

        /// <summary>
        /// Gets the system configuration of a partition.
        /// </summary>
        /// <param name="Partition">The partition.</param>
        /// <param name="PanelFirmwareLevel">The panel firmware level.</param>
        public void Get_SystemConfiguration(SystemPartitionCodes Partition, CaldaTia.FirmwareLevelType PanelFirmwareLevel)
        {
            GetSysConfigPacket GetConfigPacket = new GetSysConfigPacket(TheProject.TheConfig, Partition, PanelFirmwareLevel)
            {
                ThePacketMode = Packet.PacketMode.TransparentPacketMode
            };
            GetConfigPacket.SetEvent(new Packet.EventDelegate(GetConfig_OnEvent));
            TheCommsStream.SendPacket(GetConfigPacket);
        }

        /// <summary>
        /// Resets the acknowledge ticks.
        /// </summary>
        public void ResetAckTicks()
        {
            TheCommsStream.ResetAckTicks();
        }

        /// <summary>
        /// Sends the get configuration size packet.
        /// </summary>
        public void Send_GETCONFIGSIZE()
        {
            // Each size request starts a new progress object, dropping any earlier one. The count
            // is zeroed after the send. No reply handler is attached to the size packet here.
            Progress = new IProgress();
            GetConfigSizePacket SizePacket = new GetConfigSizePacket
            {
                ThePacketMode = Packet.PacketMode.TransparentPacketMode
            };
            TheCommsStream.SendPacket(SizePacket);
            Progress.PacketCountSoFar = 0;
        }

        /// <summary>
        /// Stores the returned configuration in the project.
        /// </summary>
        /// <param name="ReturnedData">The returned data.</param>
        private void GetConfig_OnEvent(object ReturnedData)
        {
            // An TELLERAError, or any reply that is not a Configuration, leaves
            // TheProject.TheConfig as it was.
            if (!(ReturnedData is TELLERAError))
            {
                QuadeTo.Configuration NewConfig = ReturnedData as QuadeTo.Configuration;
                if (NewConfig != null)
                {
                    TheProject.TheConfig = NewConfig;
                }
            }
        }

        /// <summary>
        /// Called when comms are opened.
        /// </summary>
        /// <param name="ReturnedData">The returned data.</param>
        private void OPENCOMMS_Event(object ReturnedData)
        {
        }

        /// <summary>
        /// Breaks a message into its operating code element.
        /// </summary>
        /// <param name="TestMessage">The message.</param>
        public void BreakMessage(string TestMessage)
        {
            Type CodeType = typeof(OperatingCodes);
            // Only the leading operating code is parsed, starting at position 0.
            int Position = 0;

            if (CodeType.IsEnum)
            {
                // The width comes from the first DataWidthAttribute on OperatingCodes. Without
                // one, Widths[0] throws IndexOutOfRangeException.
                DataWidthAttribute[] Widths = (DataWidthAttribute[])CodeType.UnderlyingSystemType.GetCustomAttributes(typeof(DataWidthAttribute), true);
                // A message shorter than that width makes Substring throw
                // ArgumentOutOfRangeException.
                string CodeText = TestMessage.Substring(Position, (int)Widths[0].NumberofCharacters);
                // Enum.Parse accepts a member name or a numeric string, and a number with no
                // matching member still parses. Any other text throws ArgumentException.
                object CodeValue = Enum.Parse(CodeType, CodeText);

                if (Enum.GetValues(CodeValue.GetType()).Length > 0)
                {
                    Activator.CreateInstance(typeof(MessageElement<>).MakeGenericType(new Type[] { CodeValue.GetType() }), new object[] { CodeValue });
                }
            }
        }

        #region Test Comms Link Class

        /// <summary>
        /// Test Comms Link class
        /// </summary>
        public class TestCommsLink : IDisposable
        {
            #region "delegates"

            /// <summary>
            /// Delegate CommsLinkSuccessDelegate
            /// </summary>
            /// <param name="CommsStream">The communications stream.</param>
            /// <param name="Ident">The ident.</param>
            public delegate void CommsLinkSuccessDelegate(ICommsStream CommsStream, string Ident, string Name, CaldaTia.FirmwareLevelType FirmwareLevel);

            /// <summary>
            /// Delegate CommsLinkTimeoutDelegate
            /// </summary>
            /// <param name="CommsStream">The communications stream.</param>
            public delegate void CommsLinkTimeoutDelegate(ICommsStream CommsStream);

            /// <summary>
            /// Delegate CommsLinkPanelInfoDelegate
            /// </summary>
            /// <param name="CommsStream">The communications stream.</param>
            /// <param name="VersionValues">The version values.</param>
            public delegate void CommsLinkPanelInfoDelegate(ICommsStream CommsStream, CaldaTia.VersionValues VersionValues);

            #endregion

            #region "events"

            /// <summary>
            /// Occurs when [on result].
            /// </summary>
            public event CommsLinkSuccessDelegate OnResult;

            /// <summary>
            /// Occurs when [on time out].
            /// </summary>
            public event CommsLinkTimeoutDelegate OnTimeOut;

            #endregion

            #region "fields"

            /// <summary>
            /// The timeout timer
            /// </summary>
            private readonly System.Windows.Forms.Timer TimeoutTimer;

            // Port Comms stream

            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// The ident
            /// </summary>
            private string CIEIdent = "";

            /// <summary>
            /// The panel name
            /// </summary>
            private string PanelName = "";

            /// <summary>
            /// The firmware level
            /// </summary>
            private CaldaTia.FirmwareLevelType FirmwareLevel = new CaldaTia.FirmwareLevelType();

            /// <summary>
            /// The get text
            /// </summary>
            private GetLocationText GetText;
            #endregion

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Dispose respurces used by this class
            /// </summary>
            /// <param name="disposing"></param>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // This may run after the tick handler or the ident handler has already stopped
                    // and disposed the timer.
                    TerminateTimeout();

                    if (GetText != null)
                        GetText.Dispose();
                }
            }

            /// <summary>
            /// Terminates the timeout.
            /// </summary>
            public void TerminateTimeout()
            {
                if (TimeoutTimer != null)
                {
                    TimeoutTimer.Tick -= TimeoutTimer_Tick;
                    TimeoutTimer.Stop();
                    TimeoutTimer.Dispose();
                }
            }


            /// <summary>
            /// Initializes a new instance of the <see cref="TestCommsLink" /> class.
            /// </summary>
            /// <param name="TheComms">The stream.</param>
            public TestCommsLink(ICommsStream TheComms)
            {
                // Sequence: open comms for read, request the radio ident, read location text from
                // the CIE domain as the panel name, query the panel version, then raise OnResult
                // with ident, name and firmware level. This overload creates no timeout timer. If
                // the panel never answers, neither OnResult nor OnTimeOut is raised, and
                // TerminateTimeout and Dispose skip the null timer.
                _TheComms = TheComms;
                OpenCommsForReadPacket OpenCommsForReadPacket = new OpenCommsForReadPacket();
                OpenCommsForReadPacket.SetEvent(new Packet.EventDelegate(OnCommsReadOpened));
                _TheComms.SendPacket(OpenCommsForReadPacket);
            }

            /// <summary>
            /// Called when [comms read opened].
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void OnCommsReadOpened(object ReturnedData)
            {
                // A reply that is not a bool, or is false, ends the sequence here. Only the timer
                // overload then reports anything, through OnTimeOut.
                if (ReturnedData is bool)
                {
                    if ((bool)ReturnedData)
                    {
                        GetCIERadioIdentPacket RequestCieIdent = new GetCIERadioIdentPacket(new Packet())
                        {
                            ThePacketMode = Packet.PacketMode.TransparentPacketMode
                        };
                        RequestCieIdent.SetEvent(new Packet.EventDelegate(GetCIERadioIdentEvent));
                        _TheComms.SendPacket(RequestCieIdent);
                    }
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="TestCommsLink" /> class.
            /// </summary>
            /// <param name="TheStream">Port Comms Stream class.</param>
            /// <param name="TimeInMs">The time in ms.</param>
            public TestCommsLink(ICommsStream TheComms, int TimeInMs)
            {
                // The timer is assigned and started before the open packet is sent, so the ident
                // handler always finds it set. It times only the wait up to the ident reply. The
                // name and version stages that follow are not covered by it.
                _TheComms = TheComms;
                OpenCommsForReadPacket OpenCommsForReadPacket = new OpenCommsForReadPacket(_TheComms.PinCode, 0);
                OpenCommsForReadPacket.SetEvent(new Packet.EventDelegate(OnCommsReadOpened));

                TimeoutTimer = new System.Windows.Forms.Timer
                {
                    Interval = TimeInMs
                };
                TimeoutTimer.Tick += TimeoutTimer_Tick;
                TimeoutTimer.Enabled = true;
                _TheComms.SendPacket(OpenCommsForReadPacket);
            }

            /// <summary>
            /// Called when [timeout timer tick].
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
            private void TimeoutTimer_Tick(object sender, EventArgs e)
            {
                // The timer stops, detaches and disposes itself before OnTimeOut runs, so a
                // timeout is reported at most once.
                TimeoutTimer.Enabled = false;
                TimeoutTimer.Tick -= TimeoutTimer_Tick;
                TimeoutTimer.Dispose();
                OnTimeOut?.Invoke(_TheComms);
            }

            /// <summary>
            /// Gets the CIE radio ident event.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void GetCIERadioIdentEvent(object ReturnedData)
            {
                // Stopping the link timer here means a slow name or version read cannot raise
                // OnTimeOut once the ident has arrived.
                if (TimeoutTimer != null)
                {
                    TimeoutTimer.Enabled = false;
                    TimeoutTimer.Tick -= TimeoutTimer_Tick;
                    TimeoutTimer.Dispose();
                }

                // The ident reply is cast straight to string. A null reply gives a null ident, and
                // any other type throws InvalidCastException.
                CIEIdent = (string)ReturnedData;
                PanelName = "";
                GetText = new GetLocationText(_TheComms, DomainCodes.CIE, 1, 0, 10000);
                GetText.OnEvent += GetLocationEvent;
                GetText.OnTimeout += GetLocationTimeout;
            }

            /// <summary>
            /// Gets the location event.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void GetLocationEvent(object ReturnedData)
            {
                // The timeout handler is removed first, so a late timeout cannot start a second
                // version query.
                GetText.OnTimeout -= GetLocationTimeout;

                if (ReturnedData != null)
                {
                    // A non-null reply must be a LocationTextResult; any other type throws
                    // InvalidCastException.
                    GetLocationTextPacket.LocationTextResult result = (GetLocationTextPacket.LocationTextResult)ReturnedData;
                    PanelName = result.Message;
                }
                else
                {
                    PanelName = "";
                }

                GetPanelInformation TheGetter = new GetPanelInformation(_TheComms, Helpers.GetRunningVersion());
                TheGetter.IsVersionAvailable += GetInfo_IsVersionAvailable;
            }

            /// <summary>
            /// Gets the information is version available.
            /// </summary>
            /// <param name="IsValid">if set to <c>true</c> [is valid].</param>
            /// <param name="versionvalues">The version values.</param>
            private void GetInfo_IsVersionAvailable(bool IsValid, CaldaTia.VersionValues versionvalues)
            {
                // An invalid version leaves the default-constructed level from the field
                // initializer, and OnResult is still raised. The panel type is always
                // SmartCellCIE.
                if (IsValid)
                {
                    FirmwareLevel = new CaldaTia.FirmwareLevelType(versionvalues.VersionMajor, versionvalues.VersionMinor, versionvalues.VersionHotFix, CaldaTia.PanelTypeSettings.SmartCellCIE);
                }

                OnResult?.Invoke(_TheComms, CIEIdent, PanelName, FirmwareLevel);
            }

            /// <summary>
            /// Gets the location timeout.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void GetLocationTimeout(object ReturnedData)
            {
                // The timeout path still goes on to the version query, so OnResult is raised even
                // when no name was read. A null result gives an empty name.
                GetText.OnTimeout -= GetLocationTimeout;

                if (ReturnedData != null)
                {
                    GetLocationTextPacket.LocationTextResult result = (GetLocationTextPacket.LocationTextResult)ReturnedData;
                    PanelName = result.Message;
                }
                else
                {
                    PanelName = "";
                }

                GetPanelInformation TheGetter = new GetPanelInformation(_TheComms, Helpers.GetRunningVersion());
                TheGetter.IsVersionAvailable += GetInfo_IsVersionAvailable;
            }
        }
        #endregion

        #region Get Time and Date
        /// <summary>
        /// Get Time Date class - Sends to DateTime packet
        /// </summary>
        public class GetTimeDate : Packet
        {
            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// The configuration
            /// </summary>
            private readonly QuadeTo.Configuration _TheConfig;

            /// <summary>
            /// Initializes a new instance of the <see cref="GetTimeDate" /> class.<param name="TheStream">Port Comms Stream class.</param>
            /// </summary>
            public GetTimeDate(ICommsStream TheComms, QuadeTo.Configuration TheConfig)
            {
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                _TheConfig = TheConfig;
                // The request carries the configuration's current time zone index, and the reply
                // overwrites it. A null stream throws before anything is sent.
                GetTimeDatePacket GetTDPacket = new GetTimeDatePacket(_TheConfig.TimeZoneIndex)
                {
                    ThePacketMode = PacketMode.TransparentPacketMode
                };
                GetTDPacket.SetEvent(new EventDelegate(GetTDEventHandler));
                _TheComms.SendPacket(GetTDPacket);
            }

            /// <summary>
            /// Gets the Time Date packet event.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void GetTDEventHandler(object ReturnedData)
            {
                // A null reply leaves the configuration unchanged and reports false.
                if (ReturnedData != null)
                {
                    GetTimeDatePacket.Response Resp = (GetTimeDatePacket.Response)ReturnedData;

                    try
                    {
                        // Fields are written in order. If a later one throws, for example on a
                        // null PanelTimeZone, the earlier ones keep their new values while the
                        // event reports false.
                        _TheConfig.SystemTimeOffset = Resp.PanelTimeOffset;
                        _TheConfig.TimeZoneIndex = Resp.PanelTimeZoneIndex;
                        _TheConfig.SystemTimeZone = Resp.PanelTimeZone.StandardName;

                        TriggerEvent(true);
                    }
                    catch (Exception ex)
                    {
                        Helpers.WriteErrorLog(ex, "");
                        TriggerEvent(false);
                    }
                }
                else
                {
                    TriggerEvent(false);
                }
            }
        }
        #endregion

        #region Set Tone Type

        /// <summary>
        /// Set tone type - sends packet to panel
        /// </summary>
        public class SetToneType
        {
            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// Initializes a new instance of the <see cref="SetToneType"/> class.
            /// </summary>
            public SetToneType(ICommsStream TheComms, uint Tone1, uint Tone2, uint Tone3, uint Tone4)
            {
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                // Callers pass zero-based tone indexes and the packet carries one-based numbers.
                // So 0 is sent as 1 and 31 as 32, the MinToneNumber to MaxToneNumber range. Values
                // are not range-checked here, and uint.MaxValue wraps to 0 in the default
                // unchecked context.
                SetToneTypePacket SRTP = new SetToneTypePacket(Tone1 + 1, Tone2 + 1, Tone3 + 1, Tone4 + 1)
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };
                
                // The reply is ignored and this class raises no event.
                SRTP.SetEvent(new Packet.EventDelegate(EventHandler));
                _TheComms.SendPacket(SRTP);
            }

            /// <summary>
            /// Handles the set tone type response.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void EventHandler(object ReturnedData)
            {
                
            }
        }
        #endregion Set Tone Type

        #region "get CIE ident"

        /// <summary>
        /// Get the CIE Ident - sends packet to panel
        /// </summary>
        public class GetCIEIdent
        {
            /// <summary>
            /// The configuration
            /// </summary>
            private readonly QuadeTo.Configuration _TheConfig;

            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            #region "delegates"       

            /// <summary>
            /// Gets the cie delegate.
            /// </summary>
            /// <param name="config">The configuration.</param>
            /// <param name="CommsStream">The communications stream.</param>
            /// <param name="Ident">The ident.</param>
            /// <param name="Timestamp">The timestamp.</param>
            public delegate void GetCIEDelegate(QuadeTo.Configuration config, ICommsStream CommsStream, string Ident, DateTime Timestamp);

            #endregion

            #region "event"

            /// <summary>
            /// Occurs when on result is known
            /// </summary>
            public event GetCIEDelegate OnResult;


            #endregion



            #region Get Ident Methods
            /// <summary>
            /// Initializes a new instance of the <see cref="GetCIEIdent"/> class.
            /// </summary>
            public GetCIEIdent(ICommsStream TheComms, QuadeTo.Configuration TheConfig)
            {
                // The request goes out during construction, so OnResult must be attached before
                // the reply is handled.
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                _TheConfig = TheConfig;
                GetCIERadioIdentPacket GetSRIPacket = new GetCIERadioIdentPacket
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };
                GetSRIPacket.SetEvent(new Packet.EventDelegate(EventHandler));
                _TheComms.SendPacket(GetSRIPacket);

            }

            /// <summary>
            /// Gets the CIE radio ident event.
            /// </summary>
            /// <param name="ReturnedData">The returned data. Or the ident</param>
            private void EventHandler(object ReturnedData)
            {
                // If nothing is attached to OnResult when the ident arrives, the link is shut down
                // instead: a close packet is sent and read/write mode is cleared. The close reply
                // is ignored.
                if (OnResult != null)
                {
                    OnResult(_TheConfig, _TheComms, (string)ReturnedData, DateTime.Now);
                }
                else
                {
                    CloseCommsPacket NewPacket = new CloseCommsPacket
                        (_TheComms);
                    NewPacket.SetEvent(ClosePacket_OnEvent);
                    _TheComms.SendPacket(NewPacket);
                    _TheComms.ClearReadWriteMode();
                }
            }
            /// <summary>
            /// Closes the packets the event.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            public void ClosePacket_OnEvent(object ReturnedData)
            {
            }

            #endregion
        }
        #endregion "get CIE ident"

        #region CProperty Classes

        #region Set CIE Ident Class

        /// <summary>
        /// Set the CIE Ident - sends packet to panel
        /// </summary>
        public class SetCIEIdent
        {
            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// Initializes a new instance of the <see cref="SetCIEIdent"/> class.
            /// </summary>
            public SetCIEIdent(ICommsStream TheComms, uint Ident)
            {
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                // The reply is ignored and this class raises no event, so callers cannot tell from
                // it when the ident has been written.
                SetCIERadioIdentPacket SRIP = new SetCIERadioIdentPacket(Ident)
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };
                SRIP.SetEvent(new Packet.EventDelegate(EventHandler));
                _TheComms.SendPacket(SRIP);
            }

            /// <summary>
            /// Gets the CIE radio ident event.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void EventHandler(object ReturnedData)
            {
            }
        }
        #endregion Set CIE Ident Class

        #region Get Software Package Class
        /// <summary>
        /// Get the software package - sends packet to panel
        /// </summary>
        public class GetSoftwarePackage
        {
            #region "delegates"

            /// <summary>
            /// Pack delegate
            /// </summary>
            /// <param name="CommsStream"></param>
            /// <param name="Package"></param>
            public delegate void PackDelegate(ICommsStream CommsStream, GetSoftwarePackagePacket.Response Package);

            #endregion

            #region "events"

            /// <summary>
            /// Occurs when [on result].
            /// </summary>
            public event PackDelegate OnResult;

            #endregion

            #region "fields"

            /// <summary>
            /// The comms
            /// </summary>
            private readonly ICommsStream _TheComms;

            #endregion
            /// <summary>
            /// Initializes a new instance of the <see cref="GetSoftwarePackage" /> class.
            /// </summary>
            /// <param name="TheComms">The communications.</param>
            public GetSoftwarePackage(ICommsStream TheComms)
            {
                // The request goes out during construction. The reply reaches OnResult only if a
                // handler is attached by the time it arrives; otherwise it is dropped.
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                GetSoftwarePackagePacket GetSSPacket = new GetSoftwarePackagePacket
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };
                GetSSPacket.SetEvent(new Packet.EventDelegate(EventHandler));
                _TheComms.SendPacket(GetSSPacket);
            }

            /// <summary>
            /// Gets the CIE software package event.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void EventHandler(object ReturnedData)
            {
                OnResult?.Invoke(_TheComms, (GetSoftwarePackagePacket.Response)ReturnedData);
            }
        }
        #endregion Get Software Package Class

        #region Set DST Class

        /// <summary>
        /// Set daylight savings - sends packet to panel
        /// </summary>
        public class SetDST
        {
            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// The time zone index
            /// </summary>
            private readonly int _TimeZoneIndex;

            /// <summary>
            /// Set Standalone packet to the cie
            /// </summary>
            private readonly bool _standalone;


            /// <summary>
            /// Initializes a new instance of the <see cref="SetDST" /> class.
            /// </summary>
            /// <param name="TheComms">The communications.</param>
            /// <param name="TimeZoneIndex">Index of the time zone.</param>
            /// <param name="StandAloneCommand">First or last packet in multi-packet time setting operation.</param>
            public SetDST(ICommsStream TheComms, int TimeZoneIndex, bool StandAloneCommand)
            {

                // Time Setting Part 1
                _standalone = StandAloneCommand;

                // Standalone: open a configuration session in write mode, set daylight saving,
                // send end of data, close the port. Otherwise only the daylight saving packet is
                // sent and the session is left to the caller. This class raises no event.
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                _TimeZoneIndex = TimeZoneIndex;
                

                // Time Setting
                if (_standalone)
                {
                    OpenCommsStartOfConfiguration OCSOC = new OpenCommsStartOfConfiguration(SystemPartitionCodes.Active, 0, 1);
                    OCSOC.SetEvent(new Packet.EventDelegate(StartConfig_OnEvent));
                    // The opening packet is sent in write mode. The later packets of the same
                    // session go through SendPacket.
                    _TheComms.SendPacketWriteMode(OCSOC);
                }
                else
                {
                    SetDaylightSavingsPacket SDSP = new SetDaylightSavingsPacket(_TimeZoneIndex)
                    {
                        ThePacketMode = Packet.PacketMode.TransparentPacketMode
                    };
                    SDSP.SetEvent(new Packet.EventDelegate(DayLightSavings_OnEvent));
                    _TheComms.SendPacket(SDSP);
                }
            }


            /// <summary>
            /// Run when data is returned
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void StartConfig_OnEvent(object ReturnedData)
            {
                SetDaylightSavingsPacket SDSP = new SetDaylightSavingsPacket(_TimeZoneIndex)
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };
                SDSP.SetEvent(new Packet.EventDelegate(DayLightSavings_OnEvent));
                _TheComms.SendPacket(SDSP);
            }

            /// <summary>
            /// Run when it gets events. Bytes in.
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void DayLightSavings_OnEvent(object ReturnedData)
            {
                // Without standalone nothing follows the daylight saving reply, so the port stays
                // open for the caller's next packet.
                if (_standalone)
                {
                    Packet SSDP = new SetEndOfDataPacket();
                    SSDP.SetEvent(new Packet.EventDelegate(EndOfData_OnEvent));
                    _TheComms.SendPacket(SSDP);
                }

            }

            /// <summary>
            /// Closes the port
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void EndOfData_OnEvent(object ReturnedData)
            {
                _TheComms.CloseCommsPort();
            }
        }
        #endregion Set DST

        #region Set Time Date

        /// <summary>
        /// Set the time and date - sends packet to panel
        /// </summary>
        public class SetTimeDate : IDisposable
        {
            #region "event"

            /// <summary>
            /// Occurs when [on event].
            /// </summary>
            public event EventDelegate OnEvent;

            #endregion

            #region "fields"

            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// The time zone index
            /// </summary>
            private readonly int _TimeZoneIndex;

            /// <summary>
            /// The system time offset
            /// </summary>
            private readonly TimeSpan _SystemTimeOffset;

            /// <summary>
            /// The time timer
            /// </summary>
            private System.Windows.Forms.Timer _TimeTimer = new System.Windows.Forms.Timer();

            /// <summary>
            /// Set Standalone packet to the cie
            /// </summary>
            private bool _standalone;

            #endregion

            /// <summary>
            /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
            /// </summary>
            public void Dispose()
            {
                Dispose(true);
            }

            /// <summary>
            /// Dispose resources used by this class
            /// </summary>
            /// <param name="disposing"></param>
            protected virtual void Dispose(bool disposing)
            {
                if (disposing && _TimeTimer != null)
                {
                    _TimeTimer.Dispose();
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="SetTimeDate"/> class.<param name="TheStream">Stream.</param>
            /// </summary>
            /// <param name="TimeZoneIndex">Index of the time zone.</param>
            /// <param name="SystemTimeOffset">The system time offset.</param>
            /// <param name="StandAloneCommand">First or last packet in multi-packet time setting operation.</param>
            public SetTimeDate(ICommsStream TheComms, int TimeZoneIndex, TimeSpan SystemTimeOffset, bool StandAloneCommand)
            {
                // Time Setting Part 1
                _standalone = StandAloneCommand;

                // Standalone sequence: wait for the next minute, open a configuration session in
                // write mode, set daylight saving, set time and date, send end of data, close the
                // port, then raise OnEvent. Otherwise the caller owns the session. Daylight saving
                // and time are sent and OnEvent is raised, with no end of data and no port close.
                // A null stream throws before anything is sent.
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                _TimeZoneIndex = TimeZoneIndex;
                _SystemTimeOffset = SystemTimeOffset;

                // Time Setting
                if (_standalone)
                {
                    // Waits for the start of the next minute before the write sequence begins. At
                    // 10:15:42 the interval is (60 - 42) * 1000 = 18000 ms. At second 0 it is a
                    // full 60000 ms, and at second 59 it is 1000 ms, so the interval is never
                    // zero.
                    _TimeTimer.Interval = (60 - DateTime.Now.Second) * 1000;

                    _TimeTimer.Tick += TimeTimer_Tick;
                    _TimeTimer.Start();
                }
                else
                {
                    SetDaylightSavingsPacket SDSP = new SetDaylightSavingsPacket(_TimeZoneIndex)
                    {
                        ThePacketMode = Packet.PacketMode.TransparentPacketMode
                    };

                    // For a StoredCommsPort the daylight saving reply goes straight to
                    // TimeDate_OnEvent. On that stream only daylight saving is sent, and no
                    // SetTimeDatePacket follows.
                    if (_TheComms is StoredCommsPort)
                    {
                        SDSP.SetEvent(new Packet.EventDelegate(TimeDate_OnEvent));
                    }
                    else
                    {
                        SDSP.SetEvent(new Packet.EventDelegate(DayLightSavings_OnEvent));
                    }
                    
                    _TheComms.SendPacketWriteMode(SDSP);
                }
            }

            /// <summary>
            /// Run on receipt of packet data bytes
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void DayLightSavings_OnEvent(object ReturnedData)
            {
                // The daylight saving reply is not inspected. Time and date always follow it.
                SetTimeDatePacket STDP = new SetTimeDatePacket(_TimeZoneIndex, _SystemTimeOffset)
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };

                STDP.SetEvent(new Packet.EventDelegate(TimeDate_OnEvent));
                _TheComms.SendPacket(STDP);
            }

            /// <summary>
            /// TimeDates the on event.
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void TimeDate_OnEvent(object ReturnedData)
            {
                if(_standalone)
                {
                    Packet SSTDP = new SetEndOfDataPacket();
                    SSTDP.SetEvent(new Packet.EventDelegate(SetTimeDateEndHandler));
                    _TheComms.SendPacket(SSTDP);
                }
                else
                {
                    // In a multi-packet operation the port stays open for the caller's next
                    // packet. OnEvent is raised with null on both paths.
                    OnEvent?.Invoke(null);
                }
            }

            /// <summary>
            /// Handles the event.
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void SetTimeDateEndHandler(object ReturnedData)
            {
                // Only standalone runs reach here. The port is closed before OnEvent, so a
                // listener sees the session already finished.
                if (_standalone)
                {
                    _TheComms.CloseCommsPort();
                    OnEvent?.Invoke(null);
                }

            }


            /// <summary>
            /// Times the timer tick. Gets Date Time
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
            private void TimeTimer_Tick(object sender, EventArgs e)
            {
                _TimeTimer.Stop();
                _TimeTimer.Tick -= TimeTimer_Tick;
                // The one-shot timer is detached and the field cleared before the session opens,
                // so the start-of-configuration packet goes out only once. With the field null,
                // Dispose no longer touches this timer.
                _TimeTimer = null;
                OpenCommsStartOfConfiguration OCSOC = new OpenCommsStartOfConfiguration(SystemPartitionCodes.Active, 0, 1);
                OCSOC.SetEvent(new Packet.EventDelegate(StartConfig_OnEvent));
                _TheComms.SendPacketWriteMode(OCSOC);
            }

            /// <summary>
            /// Starts the configuration event.
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void StartConfig_OnEvent(object ReturnedData)
            {
                SetDaylightSavingsPacket SDSP = new SetDaylightSavingsPacket(_TimeZoneIndex)
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };
                SDSP.SetEvent(new Packet.EventDelegate(DayLightSavings_OnEvent));
                _TheComms.SendPacket(SDSP);
            }
        }
        #endregion Set Time Date

        #region Set Date Format
        /// <summary>
        /// Set the Date Format - sends packet to panel
        /// </summary>
        public class SetDateFormat
        {
            #region "local data"

            /// <summary>
            /// The communications
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// The date format code
            /// </summary>
            private readonly MessageElement<DateFormatCodes> _DateFormatCode = DateFormatCodes.DDMMYY;

            #endregion

            #region "event"

            /// <summary>
            /// Occurs when [on completed].
            /// </summary>
            public event EventDelegate OnCompleted;

            #endregion

            #region "standalone"

            /// <summary>
            /// Set Standalone packet to the cie
            /// </summary>
            private readonly bool _standalone;

            #endregion
            /// <summary>
            /// Initializes a new instance of the <see cref="SetDateFormat" /> class.
            /// </summary>
            /// <param name="TheComms">The communications.</param>
            /// <param name="DateFormat">The date format.</param>
            /// <param name="StandAloneCommand">First or last packet in multi-packet time setting operation.</param>
            public SetDateFormat(ICommsStream TheComms, CaldaTia.PanelDateFormatTypeSetting DateFormat, bool StandAloneCommand)
            {
                // Time Setting Part 1
                _standalone = StandAloneCommand;

                // Same session shape as SetDST. OnCompleted is raised only on the standalone path,
                // after the port is closed. A multi-packet caller gets no completion event from
                // this class.
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                // Values not matched below keep the DDMMYY default from the field initializer.
                switch (DateFormat.Value)
                {
                    case CaldaTia.PanelDateFormatType.DDMMYY:
                        _DateFormatCode = DateFormatCodes.DDMMYY;
                        break;
                    case CaldaTia.PanelDateFormatType.MMDDYY:
                        _DateFormatCode = DateFormatCodes.MMDDYY;
                        break;
                    case CaldaTia.PanelDateFormatType.YYMMDD:
                        _DateFormatCode = DateFormatCodes.YYMMDD;
                        break;
                }

                // Date Format Time Setting
                if (_standalone)
                {
                    OpenCommsStartOfConfiguration OCSOC = new OpenCommsStartOfConfiguration(SystemPartitionCodes.Active, 0, 1);
                    OCSOC.SetEvent(new Packet.EventDelegate(StartConfig_OnEvent));
                    _TheComms.SendPacketWriteMode(OCSOC);
                }
                else
                {
                    SetDateFormatPacket SSDTP = new SetDateFormatPacket(_DateFormatCode, true)
                    {
                        ThePacketMode = Packet.PacketMode.TransparentPacketMode
                    };
                    SSDTP.SetEvent(new Packet.EventDelegate(SetDateFormat_OnEvent));
                    _TheComms.SendPacket(SSDTP);
                }
            }

            /// <summary>
            /// Starts the configuration event.
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void StartConfig_OnEvent(object ReturnedData)
            {
                Packet SSDTP = new SetDateFormatPacket(_DateFormatCode, true)
                {
                    ThePacketMode = Packet.PacketMode.TransparentPacketMode
                };
                SSDTP.SetEvent(new Packet.EventDelegate(SetDateFormat_OnEvent));
                _TheComms.SendPacket(SSDTP);
            }

            /// <summary>
            /// Run on receipt of packet data bytes
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void SetDateFormat_OnEvent(object ReturnedData)
            {
                if (_standalone)
                {
                    Packet SSDP = new SetEndOfDataPacket();
                    SSDP.SetEvent(new Packet.EventDelegate(EndOfData_EventHandler));
                    _TheComms.SendPacket(SSDP);
                }
            }

            /// <summary>
            /// Event handles End of Data: 
            /// Second Level comand
            /// On completed event.
            /// </summary>
            /// <param name="ReturnedData">The data.</param>
            private void EndOfData_EventHandler(object ReturnedData)
            {
                if (_standalone)
                {
                    // The port is closed before OnCompleted, so a listener sees the session
                    // finished.
                    _TheComms.CloseCommsPort();
                    OnCompleted?.Invoke(null);
                }
            }
        }
        #endregion Set Date Format

        #endregion

        #region Get Event Log Class
        /// <summary>
        /// Get the log
        /// </summary>
        public class GetEventLog : CIEComms
        {
            #region delegates

            /// <summary>
            /// Raised with whether the download completed and how it ended. The stream and queue
            /// overloads pass it on to GetEventLogPacket.
            /// </summary>
            public delegate void ShowLogFile(bool Completed, CIEComms.CompletionType HowEnded);

            #endregion delegates

            #region "events"

            /// <summary>
            /// Occurs when there is a progress update
            /// </summary>
            public event ShowLogFile LogCallback;

            # endregion events

            #region local data

            /// <summary>
            /// Current communications port
            /// </summary>
            private readonly ICommsStream _TheComms;

            /// <summary>
            /// The log
            /// </summary>
            private readonly TELLERAEventLog TheLog;

            /// <summary>
            /// The get event log packet
            /// </summary>
            public GetEventLogPacket GetEventLogPacket;

            /// <summary>
            /// The text out
            /// </summary>
            private readonly StreamWriter _TextOut;

            /// <summary>
            /// The stream out
            /// </summary>
            private readonly FileStream _StreamOut;

            /// <summary>
            /// The queue
            /// </summary>
            private readonly System.Collections.Concurrent.ConcurrentQueue<string> _TheQueue;

            /// <summary>
            /// Get event log in progress
            /// </summary>
            public static bool InProgress = false;

            /// <summary>
            /// Current stage
            /// </summary>
            private Stages CurrentStage = Stages.Stage1;

            /// <summary>
            /// Name of the file
            /// </summary>
            private readonly string _FileName;

            /// <summary>
            /// CIE Radio ident
            /// </summary>
            private readonly string _ident;

            /// <summary>
            /// The timestamp
            /// </summary>
            private readonly DateTime _timestamp;

            #endregion


            // Save Log to file
            /// <summary>
            /// Initializes a new instance of the <see cref="GetEventLog"/> class.<param name="TheStream">Port Comms Stream class.</param>
            /// </summary>
            /// <param name="TheLog">The log.</param>
            /// <param name="filename">The filename.</param>
            /// <param name="ident">The ident.</param>
            /// <param name="timestamp">The timestamp.</param>
            /// <param name="_TheProgressBar">The progress bar.</param>
            /// <exception cref="TELLERAError"></exception>
            public GetEventLog(ICommsStream TheComms, TELLERAEventLog log, string filename, string ident, DateTime timestamp, IProgress _TheProgressBar)
            {
                // File.CreateText creates the file or overwrites an existing one. A null stream
                // throws to the caller before the try. Any failure inside the try, such as an
                // unwritable path or a null progress object, is logged and swallowed. In that case
                // no request is sent and the caller is not told.
                Progress = _TheProgressBar;
                _FileName = filename;
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                _ident = ident;
                _timestamp = timestamp;

                try
                {
                    _TextOut = File.CreateText(_FileName);

                    if (log != null)
                        TheLog = log;

                    Progress.ProgressStatus = QuadeTo.Properties.Resources.ProgressBar_Text5;

                    // InProgress is static, so it is shared by every GetEventLog. It is set just
                    // before the size request and cleared in stage 2 or by ForceCloseLogFile.
                    InProgress = true;
                    if (TheLog != null)
                        TheLog.InProgress = true;

                    GetLogSizePacket GetLogSize = new GetLogSizePacket
                    {
                        ThePacketMode = Packet.PacketMode.TransparentPacketMode
                    };
                    GetLogSize.SetEvent(new Packet.EventDelegate(FileEventHandler));
                    _TheComms.SendPacket(GetLogSize);
                }
                catch (Exception Ex)
                {
                    Helpers.WriteErrorLog(Ex, "");
                }
            }

            // Save Log to stream
            /// <summary>
            /// Initializes a new instance of the <see cref="GetEventLog"/> class to stream text.<param name="TheStream">Port stream class.</param>
            /// </summary>
            /// <param name="TheLog">The log.</param>
            /// <param name="savefile">The log file.</param>
            /// <param name="ident">The ident.</param>
            /// <param name="timestamp">The timestamp.</param>
            /// <param name="_TheProgressBar">The progress bar.</param>
            /// <param name="oncallback">The Callback.</param>
            /// <exception cref="TELLERAError"></exception>
            public GetEventLog(ICommsStream TheComms, TELLERAEventLog log, FileStream savefile, string ident, DateTime timestamp, IProgress _TheProgressBar, ShowLogFile oncallback)
            {
                // A null stream throws to the caller. Failures inside the try are logged and
                // swallowed, and then no request is sent.
                Progress = _TheProgressBar;

                if (oncallback != null)
                    LogCallback += oncallback;

                // This class never closes the FileStream it is given.
                _StreamOut = savefile;
                _FileName = savefile?.Name;
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                _ident = ident;
                _timestamp = timestamp;

                try
                {
                    if (log != null)
                        TheLog = log;

                    Progress.ProgressStatus = QuadeTo.Properties.Resources.ProgressBar_Text5;

                    InProgress = true;
                    GetLogSizePacket GetLogSize = new GetLogSizePacket
                    {
                        ThePacketMode = Packet.PacketMode.TransparentPacketMode
                    };
                    GetLogSize.SetEvent(new Packet.EventDelegate(StreamEventHandler));
                    _TheComms.SendPacket(GetLogSize);
                }
                catch (Exception Ex)
                {
                    Helpers.WriteErrorLog(Ex, "");
                }
            }

            // Save Log to queue

            /// <summary>
            /// Initializes a new instance of the <see cref="GetEventLog"/> class to stream text to queue.<param name="TheStream">Port Stream class.</param>
            /// </summary>
            /// <param name="TheLog">The log.</param>
            /// <param name="thequeue">The queue.</param>
            /// <param name="ident">The ident.</param>
            /// <param name="timestamp">The timestamp.</param>
            /// <param name="_TheProgressBar">The progress bar.</param>
            /// <param name="oncallback">The Callback.</param>
            /// <exception cref="TELLERAError"></exception>
            public GetEventLog(ICommsStream TheComms, TELLERAEventLog log, System.Collections.Concurrent.ConcurrentQueue<string> thequeue, string ident, DateTime timestamp, IProgress _TheProgressBar, ShowLogFile oncallback)
            {
                // A null stream throws to the caller. Failures inside the try are logged and
                // swallowed, and then no request is sent.
                Progress = _TheProgressBar;

                if (oncallback != null)
                    LogCallback += oncallback;

                // Log lines go to the caller's queue. Completion is reported only through
                // LogCallback.
                _TheQueue = thequeue;
                _TheComms = TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);
                _ident = ident;
                _timestamp = timestamp;

                try
                {
                    if (log != null)
                        TheLog = log;

                    Progress.ProgressStatus = QuadeTo.Properties.Resources.ProgressBar_Text5;

                    InProgress = true;
                    GetLogSizePacket GetLogSize = new GetLogSizePacket
                    {
                        ThePacketMode = Packet.PacketMode.TransparentPacketMode
                    };
                    GetLogSize.SetEvent(new Packet.EventDelegate(QueueEventHandler));
                    _TheComms.SendPacket(GetLogSize);
                }
                catch (Exception Ex)
                {
                    Helpers.WriteErrorLog(Ex, "");
                }
            }

            /// <summary>
            /// Send the Log bytes to the text stream.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void FileEventHandler(object ReturnedData)
            {
                // Two-stage exchange driven by one handler. Stage 1 receives the log size and
                // starts the log download, with this same handler taking the final reply. Stage 2
                // receives the final operating code. Each instance runs the exchange once.
                switch (CurrentStage)
                {
                    case Stages.Stage1:
                        GetEventLogPacket = new GetEventLogPacket(_TextOut, _ident, _timestamp)
                        {
                            ThePacketMode = Packet.PacketMode.TransparentPacketMode
                        };
                        // The size reply must be a boxed int. It becomes the expected packet
                        // count, and each received log packet adds one step toward it.
                        Progress.ExpectedPacketCount = (int)ReturnedData;
                        Progress.ProgressCompletedCallback += Progress_ProgressCallback;
                        GetEventLogPacket.ProgressStepEvent += Test_ProgressStepEvent;
                        GetEventLogPacket.ProgressCompletedEvent += Test_ProgressCompletedEvent;
                        GetEventLogPacket.SetEvent(new Packet.EventDelegate(FileEventHandler));
                        _TheComms.SendPacket(GetEventLogPacket);
                        CurrentStage = Stages.Stage2;
                        break;

                    case Stages.Stage2:
                        // The port is closed and InProgress cleared whatever final code arrives.
                        // Only ENDOFDATA marks the log finished and shows it.
                        _TheComms.CloseCommsPort();
                        if ((OperatingCodes)ReturnedData == OperatingCodes.ENDOFDATA)
                        {
                            if (TheLog != null)
                            {
                                TheLog.InProgress = false;
                                TheLog.ShowLog(_FileName, new char[] { '|' });
                            }
                        }

                        InProgress = false;
                        break;
                }
            }

            /// <summary>
            /// Streams the event handler.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void StreamEventHandler(object ReturnedData)
            {
                switch (CurrentStage)
                {
                    case Stages.Stage1:
                        GetEventLogPacket = new GetEventLogPacket(_StreamOut, _ident, _timestamp, LogCallback)
                        {
                            ThePacketMode = Packet.PacketMode.TransparentPacketMode
                        };
                        Progress.ExpectedPacketCount = (int)ReturnedData;
                        Progress.ProgressCompletedCallback += Progress_ProgressCallback;
                        GetEventLogPacket.ProgressStepEvent += Test_ProgressStepEvent;
                        GetEventLogPacket.ProgressCompletedEvent += Test_ProgressCompletedEvent;
                        GetEventLogPacket.SetEvent(new Packet.EventDelegate(StreamEventHandler));
                        _TheComms.SendPacket(GetEventLogPacket);
                        CurrentStage = Stages.Stage2;
                        break;
                    case Stages.Stage2:
                        // The port is closed and InProgress cleared on any final code. Only
                        // ENDOFDATA hands the log to ShowLog.
                        _TheComms.CloseCommsPort();
                        if ((OperatingCodes)ReturnedData == OperatingCodes.ENDOFDATA)
                        {
                            if (TheLog != null)
                            {
                                TheLog.InProgress = false;
                                TheLog.ShowLog(_FileName, new char[] { '|' });
                            }
                        }

                        InProgress = false;
                        break;
                }
            }

            /// <summary>
            /// Queues the event handler.
            /// </summary>
            /// <param name="ReturnedData">The returned data.</param>
            private void QueueEventHandler(object ReturnedData)
            {
                switch (CurrentStage)
                {
                    case Stages.Stage1:
                        GetEventLogPacket = new GetEventLogPacket(_TheQueue, _ident, _timestamp, LogCallback)
                        {
                            ThePacketMode = Packet.PacketMode.TransparentPacketMode
                        };
                        Progress.ExpectedPacketCount = (int)ReturnedData;
                        Progress.ProgressCompletedCallback += Progress_ProgressCallback;
                        GetEventLogPacket.ProgressStepEvent += Test_ProgressStepEvent;
                        GetEventLogPacket.ProgressCompletedEvent += Test_ProgressCompletedEvent;
                        GetEventLogPacket.SetEvent(new Packet.EventDelegate(QueueEventHandler));
                        _TheComms.SendPacket(GetEventLogPacket);
                        CurrentStage = Stages.Stage2;
                        break;

                    case Stages.Stage2:
                        // The port is closed and InProgress cleared on any final code.
                        _TheComms.CloseCommsPort();
                        if ((OperatingCodes)ReturnedData == OperatingCodes.ENDOFDATA)
                        {
                            // Only ENDOFDATA raises LogCallback. Any other final code ends the
                            // download without notifying the listener.
                            LogCallback?.Invoke(true, CompletionType.Success);
                        }

                        InProgress = false;
                        break;
                }

            }

            /// <summary>
            /// Progress callback
            /// </summary>
            private void Progress_ProgressCallback()
            {
                // The text writer is closed when progress completes, not in stage 2. The stream
                // and queue overloads have no writer here.
                if (_TextOut != null)
                    _TextOut.Close();
            }

            /// <summary>
            /// Tests the event
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
            private void Test_ProgressStepEvent(object sender, EventArgs e)
            {
                Progress.PacketCountSoFar++;
            }

            /// <summary>
            /// Tests the progress completed event
            /// </summary>
            /// <param name="sender">The source of the event.</param>
            /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
            private void Test_ProgressCompletedEvent(object sender, EventArgs e)
            {
                // Completion is always reported as Success from this path.
                Progress.ProgressComplete("", CompletionType.Success);
            }

            /// <summary>
            /// Forces the close log file.
            /// </summary>
            /// <param name="HowEnded">The how ended.</param>
            public void ForceCloseLogFile(CompletionType HowEnded)
            {
                // Clears the shared flag and notifies the listener with Completed set to true. It
                // does not close the port or the text writer.
                InProgress = false;
                LogCallback?.Invoke(true, HowEnded);
            }
        }

        #endregion Get Event Log Class

        #region Get Devices Online Class

        /// <summary>
        /// Get the devices online (Radio list)
        /// </summary>
        public partial class GetDevicesOnline : CIEComms
        {
            #region "events"

            /// <summary>
            /// Occurs when [on complete].
            /// </summary>
            public event CompletionDelegate OnComplete;

            #endregion

            #region "fields"

            /// <summary>
            /// The communications stream (HID or com port)
            /// </summary>
            private readonly ICommsStream theComms;

            /// <summary>
            /// The selected devices
            /// </summary>
            private readonly System.Collections.ObjectModel.Collection<CaldaTia.TELLERABasicDevice> _SelectedDevices;

            /// <summary>
            /// The current device being acted upon
            /// </summary>
            private CaldaTia.TELLERABasicDevice TheDevice;

            /// <summary>
            /// The current index
            /// </summary>
            private int CurrentIndex;

            private readonly TELLERAWorkArea _TheWorkArea;

            #endregion
        }
        #endregion Get Devices Online Class
    }

}
