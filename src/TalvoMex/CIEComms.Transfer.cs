using System;
using System.Collections.Generic;
using CaldaTia;
using BrabeTra;
using QuadeTo;

namespace TalvoMex
{
    public partial class CIEComms
    {
        public partial class DownloadAllDevicesToCIE : CIEComms
        {
            /// <summary>
            /// Set while a download runs; cleared when its port is closed.
            /// </summary>
            public static bool InProgress;

            private DownloadStages DownloadStage;
            /// <summary>
            /// Packets sent so far. A counting run (with _PacketCount 0) gives the total the real
            /// download announces and expects.
            /// </summary>
            public int PacketCount;
            private int EventCount;
            private int UserIndex;
            private int UserIndex2;
            private uint PointOffset;
            private int NumberOfUsers;
            private int AccountSettingKey;
            private CIE TheCIE;
            private readonly Configuration TheConfiguration;
            private User AddUser;
            private Stages UserStage;
            private SignalPathCodes ThePath;
            private readonly Dictionary<int, string> AccountSettingsDict = new Dictionary<int, string>();
            private readonly List<User> TheUserList;
            private readonly List<User> TheUnusedUserList;
            private List<RIMTriggersDetails> RIMDevList;
            private List<RIMTriggersDetails> RIMZonList;
            private CommsChannel Channel;

            /// <summary>
            /// Writes the configuration to the panel's partition: opens the link for write, starts
            /// the configuration with the device and packet counts, then runs the download state
            /// machine (the zone monitor one for a zone monitor panel) from the panel's replies.
            /// ExpectedPackets is the count from a counting run; 0 makes this the counting run.
            /// </summary>
            public DownloadAllDevicesToCIE(ICommsStream TheComms, Configuration TheConfig, IProgress TheProgress, SystemPartitionCodes Partition, int ExpectedPackets)
            {
                _TheComms = TheComms;
                TheCommsStream = TheComms;
                TheConfiguration = TheConfig;
                Progress = TheProgress;
                _PacketCount = ExpectedPackets;

                TheCIE = TheConfig.TheCIEDevice;
                TheDevice = TheCIE;
                DeviceList = TheConfig.GetAllDevicesAndCIE(true);
                TheUserList = TheCIE.UserList;
                TheUnusedUserList = TheCIE.AvailableUserList;
                NumberOfUsers = TheUserList.Count;

                AccountDetails Account = TheCIE.AccountSettings;
                AccountSettingsDict.Add((int)AccountItemNumber.AddressLine1, Account.AddressLine1.ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.AddressLine2, Account.AddressLine2.ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.Town, Account.Town.ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.PostCode, Account.PostCode.ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.Country, Account.Country.ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.Company, Account.Company.ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.IPAddressCIE, Account.IP_Address_CIE[InternalExternalType.Int].ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.Netmask, Account.Netmask[InternalExternalType.Int].ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.DefaultGateway, Account.Default_Gateway[InternalExternalType.Int].ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.ARCConfig, Account.ARCConfig[InternalExternalType.Int]);
                AccountSettingsDict.Add((int)AccountItemNumber.IPAddressCIEExt, Account.IP_Address_CIE[InternalExternalType.Ext].ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.NetmaskExt, Account.Netmask[InternalExternalType.Ext].ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.DefaultGatewayExt, Account.Default_Gateway[InternalExternalType.Ext].ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.ARCConfigExt, Account.ARCConfig[InternalExternalType.Ext]);
                AccountSettingsDict.Add((int)AccountItemNumber.County, Account.County.ToString());
                AccountSettingsDict.Add((int)AccountItemNumber.IntSPTSerial, Account.IntSPTSerial);
                AccountSettingsDict.Add((int)AccountItemNumber.ExtSPTSerial, Account.ExtSPTSerial);
                AccountSettingsDict.Add((int)AccountItemNumber.InternalSPTAccount, Account.IntSPTAccount);
                AccountSettingsDict.Add((int)AccountItemNumber.ExternalSPTAccount, Account.ExtSPTAccount);

                Progress.ExpectedPacketCount = ExpectedPackets;
                Progress.PacketCountSoFar = 0;
                InProgress = true;

                bool ZoneMonitor = (TheCIE.DeviceType.Value == DeviceTypeSettings.IZM) || (TheCIE.DeviceType.Value == DeviceTypeSettings.IZM_WIRED);
                DownloadStage = ZoneMonitor ? DownloadStages.DOWNLOAD_RADIOIDENT : DownloadStages.DOWNLOAD_SOFTWAREPACKAGE;
                StageHandler = ZoneMonitor ? new Packet.EventDelegate(WZMDownloadConfigPacket_OnEvent) : new Packet.EventDelegate(NewDownloadConfigPacket_OnEvent);

                // A null packet only switches the link to write mode (the open for write).
                _TheComms.SendPacketWriteMode(null);
                OpenCommsStartOfConfiguration StartPacket = new OpenCommsStartOfConfiguration(Partition, DeviceList.Count, ExpectedPackets);
                StartPacket.SetEvent(StartOfConfiguration_OnEvent);
                _TheComms.SendPacket(StartPacket, false);
            }

            private readonly Packet.EventDelegate StageHandler;

            /// <summary>
            /// The panel's answer to the start of configuration: ACK starts the state machine, a
            /// fire condition ends the download, anything else is a refusal.
            /// </summary>
            private void StartOfConfiguration_OnEvent(object ReturnedData)
            {
                switch ((ASCIICodes)ReturnedData)
                {
                    case ASCIICodes.ACK:
                        StageHandler(true);
                        break;
                    case ASCIICodes.ACK_FIRE:
                        Form1.TheForm1.DownloadEnded(Form1.CompletionType.FireCondition, "");
                        _TheComms.CloseCommsPort();
                        Progress.IsAborted = true;
                        break;
                    default:
                        StageHandler(false);
                        break;
                }
            }

            private void UpdateProgressText(Stages stage)
            {
                Progress.ProgressStatus = QuadeTo.Properties.Resources.ProgressBar_Download;
            }

            /// <summary>
            /// The panel's device type codes have the values of the device types.
            /// </summary>
            private static DeviceTypeCodes TranslateDeviceType(TELLERABasicDevice TheDevice)
            {
                return (DeviceTypeCodes)(int)TheDevice.DeviceType.Value;
            }
        }

        /// <summary>
        /// Reads a whole configuration partition from the panel into a configuration. OnComplete
        /// gets the configuration and whether it was read to the end.
        /// </summary>
        public class UploadAllDevicesFromCIE : CIEComms
        {
            /// <summary>
            /// Set while an upload runs; cleared when it ends or its port is closed.
            /// </summary>
            public static bool InProgress;

            public delegate void UploadCompleteDelegate(Configuration TheConfig, bool IsValid);
            public event UploadCompleteDelegate OnComplete;

            private readonly Configuration TheConfig;
            private readonly string CompletionText;

            /// <summary>
            /// ExpectedPackets is the number of configuration records the progress bar expects;
            /// CompletionText goes with the completion to the progress bar.
            /// </summary>
            public UploadAllDevicesFromCIE(ICommsStream TheComms, Configuration TargetConfig, IProgress TheProgress, string DialogText,
                SystemPartitionCodes Partition, FirmwareLevelType PanelFirmwareLevel, int ExpectedPackets, string CompletionText)
            {
                TheCommsStream = TheComms;
                TheConfig = TargetConfig;
                this.CompletionText = CompletionText;
                Progress = TheProgress;
                Progress.ProgressStatus = DialogText;
                Progress.ExpectedPacketCount = ExpectedPackets;
                Progress.PacketCountSoFar = 0;
                InProgress = true;

                GetSysConfigPacket ConfigPacket = new GetSysConfigPacket(TheConfig, Partition, PanelFirmwareLevel);
                ConfigPacket.ProgressStepEvent += ConfigPacket_ProgressStepEvent;
                ConfigPacket.SetEvent(ConfigPacket_OnEvent);
                TheCommsStream.SendPacket(ConfigPacket);
            }

            private void ConfigPacket_ProgressStepEvent()
            {
                Progress.PacketCountSoFar++;
            }

            private void ConfigPacket_OnEvent(object ReturnedData)
            {
                InProgress = false;
                bool IsValid = ReturnedData is Configuration;
                Progress.ProgressComplete(CompletionText, IsValid ? CompletionType.Success : CompletionType.Failed);
                OnComplete?.Invoke(TheConfig, IsValid);
            }
        }
    }
}
