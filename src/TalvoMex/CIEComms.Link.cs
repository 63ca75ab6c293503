using System;
using System.Collections.ObjectModel;
using CaldaTia;
using QuadeTo;

namespace TalvoMex
{
    public partial class CIEComms
    {
        /// <summary>
        /// The domain a device is addressed in: the panel, a range extender, or a fire or info
        /// device.
        /// </summary>
        private static DomainCodes DeviceDomain(TELLERABasicDevice TheDevice)
        {
            if (TheDevice is CIE)
                return DomainCodes.CIE;
            if (TheDevice is RangeExtender)
                return DomainCodes.RANGE_EXTENDER;
            if (TheDevice.FireInfoType.Value == FireInfoType.Fire)
                return DomainCodes.PHYSICAL_FIRE_DEVICE;
            return DomainCodes.PHYSICAL_INFO_DEVICE;
        }

        /// <summary>
        /// Redraws a screen from a comms thread.
        /// </summary>
        private static void RefreshWorkArea(TELLERAWorkArea TheWorkArea)
        {
            TheWorkArea?.Dispatcher.BeginInvoke(new Action(TheWorkArea.RefreshView));
        }

        #region Get Location Text Class

        /// <summary>
        /// Reads the location text of one point. OnEvent gets the LocationTextResult (or null);
        /// OnTimeout gets null when no reply came within the time.
        /// </summary>
        public class GetLocationText : IDisposable
        {
            public event Packet.EventDelegate OnEvent;
            public event Packet.EventDelegate OnTimeout;

            private System.Timers.Timer TimeoutTimer;

            public GetLocationText(ICommsStream TheComms, DomainCodes Domain, int Address, int Point, int TimeInMs)
            {
                GetLocationTextPacket ThePacket = new GetLocationTextPacket(Domain, (uint)Address, (uint)Point);
                ThePacket.SetEvent(LocationText_OnEvent);

                TimeoutTimer = new System.Timers.Timer(TimeInMs) { AutoReset = false };
                TimeoutTimer.Elapsed += TimeoutTimer_Elapsed;
                TimeoutTimer.Start();

                TheComms.SendPacket(ThePacket);
            }

            private void TimeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
            {
                OnTimeout?.Invoke(null);
            }

            private void LocationText_OnEvent(object ReturnedData)
            {
                // Once the reply is in, a late timer tick must not report a timeout as well.
                TimeoutTimer?.Stop();
                OnEvent?.Invoke(ReturnedData);
            }

            public void Dispose()
            {
                if (TimeoutTimer != null)
                {
                    TimeoutTimer.Stop();
                    TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
                    TimeoutTimer.Dispose();
                    TimeoutTimer = null;
                }
            }
        }

        #endregion Get Location Text Class

        #region Get Device Status Class

        /// <summary>
        /// Reads the status of each device in turn and stores it as the device's fault list, then
        /// redraws the screen (if any) and raises OnComplete.
        /// </summary>
        public class GetDeviceStatus : CIEComms
        {
            public event CompletionDelegate OnComplete;

            private readonly Collection<TELLERABasicDevice> Devices;
            private readonly TELLERAWorkArea _TheWorkArea;
            private int CurrentIndex;

            public GetDeviceStatus(ICommsStream TheComms, Collection<TELLERABasicDevice> SelectedDevices, TELLERAWorkArea TheWorkArea, IProgress TheProgress)
            {
                TheCommsStream = TheComms;
                Devices = SelectedDevices;
                _TheWorkArea = TheWorkArea;
                Progress = TheProgress;
                RequestNext();
            }

            private void RequestNext()
            {
                if (CurrentIndex >= Devices.Count || Progress.IsAborted)
                {
                    RefreshWorkArea(_TheWorkArea);
                    OnComplete?.Invoke();
                    return;
                }

                TELLERABasicDevice TheDevice = Devices[CurrentIndex];
                GetDeviceStatusIndividualPacket ThePacket = new GetDeviceStatusIndividualPacket(DeviceDomain(TheDevice), TheDevice.GetAddress());
                ThePacket.SetEvent(DeviceStatus_OnEvent);
                TheCommsStream.SendPacket(ThePacket);
            }

            private void DeviceStatus_OnEvent(object ReturnedData)
            {
                TELLERABasicDevice TheDevice = Devices[CurrentIndex++];
                Progress.PacketCountSoFar++;

                // Null means the panel knows no such device: its faults stay empty.
                if (ReturnedData is GetDeviceStatusIndividualPacket.DeviceStatus TheStatus)
                {
                    // The panel's status codes run in the same order as the fault list.
                    TheDevice.FaultStatus.Clear();
                    foreach (DeviceStatusTypeCodes code in TheStatus.TheStatus)
                    {
                        TheDevice.FaultStatus.Add((TELLERAFaults)(int)code);
                    }
                    TheDevice.StatusDate = TheStatus.TheTimeStamp;
                }
                RequestNext();
            }
        }

        #endregion Get Device Status Class

        #region Get Device Daily Max Class

        /// <summary>
        /// Reads the day's highest near and far signal levels of each device in turn, then
        /// redraws the screen.
        /// </summary>
        public class GetDeviceDailyMax : CIEComms
        {
            private readonly Collection<TELLERABasicDevice> Devices;
            private readonly TELLERAWorkArea _TheWorkArea;
            private int CurrentIndex;

            public GetDeviceDailyMax(ICommsStream TheComms, Collection<TELLERABasicDevice> SelectedDevices, TELLERAWorkArea TheWorkArea)
            {
                TheCommsStream = TheComms;
                Devices = SelectedDevices;
                _TheWorkArea = TheWorkArea;
                RequestNext();
            }

            private void RequestNext()
            {
                if (CurrentIndex >= Devices.Count)
                {
                    RefreshWorkArea(_TheWorkArea);
                    return;
                }

                TELLERABasicDevice TheDevice = Devices[CurrentIndex];
                GetDeviceDailyMaxPacket ThePacket = new GetDeviceDailyMaxPacket(TheDevice.GetAddress(), DeviceDomain(TheDevice));
                ThePacket.SetEvent(DailyMax_OnEvent);
                TheCommsStream.SendPacket(ThePacket);
            }

            private void DailyMax_OnEvent(object ReturnedData)
            {
                TELLERABasicDevice TheDevice = Devices[CurrentIndex++];

                if (ReturnedData is GetDeviceDailyMaxPacket.Response TheResponse)
                {
                    TheDevice.DailyMaxSignalNear = TheResponse.LevelNear;
                    TheDevice.DailyMaxSignalFar = TheResponse.LevelFar;
                    TheDevice.DailySignalDate = TheResponse.TimeStamp;
                }
                RequestNext();
            }
        }

        #endregion Get Device Daily Max Class

        #region Lamp Test Class

        /// <summary>
        /// Asks the panel to run its lamp test. OnSent is raised when the panel has answered.
        /// </summary>
        public class LampTest : CIEComms
        {
            public event Packet.EventDelegate OnSent;

            public LampTest(ICommsStream TheComms)
            {
                TheCommsStream = TheComms;
                LampTestPacket ThePacket = new LampTestPacket();
                ThePacket.SetEvent(LampTest_OnEvent);
                TheCommsStream.SendPacket(ThePacket);
            }

            private void LampTest_OnEvent(object ReturnedData)
            {
                OnSent?.Invoke(ReturnedData);
            }
        }

        #endregion Lamp Test Class

        #region Get Devices Online Class

        public partial class GetDevicesOnline : CIEComms
        {
            public delegate void CompletionDelegate(CompletionType CompletionType);

            /// <summary>
            /// Reads the online state and the near and far signal levels of each selected device
            /// in turn, then redraws the screen and raises OnComplete.
            /// </summary>
            public GetDevicesOnline(ICommsStream TheComms, Configuration TheConfig, Collection<TELLERABasicDevice> SelectedDevices, TELLERAWorkArea TheWorkArea, IProgress TheProgress, string DialogText)
            {
                theComms = TheComms;
                TheCommsStream = TheComms;
                _SelectedDevices = SelectedDevices;
                _TheWorkArea = TheWorkArea;
                Progress = TheProgress;
                Progress.ProgressStatus = DialogText;
                Progress.ExpectedPacketCount = _SelectedDevices.Count;
                Progress.PacketCountSoFar = 0;
                CurrentIndex = 0;
                RequestNext();
            }

            private void RequestNext()
            {
                if (Progress.IsAborted)
                {
                    OnComplete?.Invoke(CompletionType.Aborted);
                    return;
                }
                if (CurrentIndex >= _SelectedDevices.Count)
                {
                    RefreshWorkArea(_TheWorkArea);
                    OnComplete?.Invoke(CompletionType.Success);
                    return;
                }

                TheDevice = _SelectedDevices[CurrentIndex];
                GetDeviceOnlineSettingPacket ThePacket = new GetDeviceOnlineSettingPacket(TheDevice.GetAddress(), DeviceDomain(TheDevice));
                ThePacket.SetEvent(DeviceOnline_OnEvent);
                theComms.SendPacket(ThePacket);
            }

            private void DeviceOnline_OnEvent(object ReturnedData)
            {
                CurrentIndex++;
                Progress.PacketCountSoFar++;

                // Null (refused or no such device) leaves the device's readings as they were.
                if (ReturnedData is GetDeviceOnlineSettingPacket.Response TheResponse)
                {
                    // The panel's online states have the values of the signal settings.
                    TheDevice.SignalStatus = (SignalState)(SignalSetting)TheResponse.State;
                    TheDevice.SignalLevelIn = TheResponse.LevelNear;
                    TheDevice.SignalLevelOut = TheResponse.LevelFar;
                    TheDevice.SignalLevelDate = TheResponse.TimeStamp;
                }
                RequestNext();
            }
        }

        #endregion Get Devices Online Class

        public partial class GetWZMPulsedOutput : CIEComms
        {
            /// <summary>
            /// The reply carries the fire and the fault pulse times; null (no reply) raises nothing.
            /// </summary>
            public void ThePacket_Event(object ReturnData)
            {
                if (ReturnData is WZMPulseTime[] Times)
                {
                    ReturnMode?.Invoke(Times[0], Times[1]);
                }
            }
        }

        public partial class AddNewUser : CIEComms
        {
            public event SetPinCodeResultDelegate OnCompleted;

            private readonly ICommsStream _TheComms;
            private readonly BrabeTra.User _AddUser;
            private Packet ThePacket;
            private FailureStage FailStage;
            private Stages UserStage;

            /// <summary>
            /// Adds one user to the panel: start of configuration, then level, name, functions and
            /// PIN, each after the panel has acknowledged the one before, then end-of-data.
            /// </summary>
            public AddNewUser(ICommsStream TheComms, BrabeTra.User NewUser)
            {
                _TheComms = TheComms;
                _AddUser = NewUser;
                FailStage = FailureStage.None;
                UserStage = Stages.StageUserLevel;

                OpenCommsStartOfConfiguration StartPacket = new OpenCommsStartOfConfiguration(SystemPartitionCodes.Active, 0, 4);
                StartPacket.SetEvent(AddNewUser_OnEvent);
                _TheComms.SendPacketWriteMode(StartPacket);
            }
        }
    }

    /// <summary>
    /// Reads the panel's user buzzer settings. OnEvent gets the UserBuzzerSettings, or null.
    /// </summary>
    public class GetUserBuzzer
    {
        public event Packet.EventDelegate OnEvent;

        public GetUserBuzzer(ICommsStream TheComms)
        {
            GetUserBuzzerPacket ThePacket = new GetUserBuzzerPacket();
            ThePacket.SetEvent(UserBuzzer_OnEvent);
            TheComms.SendPacket(ThePacket);
        }

        private void UserBuzzer_OnEvent(object ReturnedData)
        {
            OnEvent?.Invoke(ReturnedData);
        }
    }
}
