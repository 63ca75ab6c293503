using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using CaldaTia;
using TalvoMex;
using IProgressType = TalvoMex.CIEComms.IProgress;

namespace QuadeTo
{
    /// <summary>
    /// The main window's side of the link and the whole-configuration transfers: finding the
    /// panels on the COM ports, writing a configuration (count, download, read back, compare,
    /// activate) and reading one from the panel.
    /// </summary>
    public partial class Form1
    {
        /// <summary>
        /// Port discovery: asks every COM port for a panel. Each port where one answers joins
        /// ValidSerialPorts and SerialCIEsList.
        /// </summary>
        public void SearchSerialPorts()
        {
            // The ports found last time are let go, except the one in use (the search skips the
            // ports it cannot open).
            if (ValidSerialPorts != null)
            {
                foreach (Serial OldPort in ValidSerialPorts)
                {
                    if (OldPort != TheProject.TheCommsStream)
                        OldPort.Close();
                }
            }
            ValidSerialPorts = new List<Serial>();
            SerialCIEsList.Clear();
            Serial.SearchForPanels(FIVE_SECONDS, SerialPanelFound);
        }

        private void SerialPanelFound(Serial ThePort)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ValidSerialPorts.Add(ThePort);
                SerialCIEsList.Add(PanelCandidate(ThePort));
                // Connect's state follows the list. Only its level is redrawn, so the menu stays as it is.
                UpdateMenuDisplay(2);
            }));
        }

        /// <summary>
        /// The entry of SerialCIEsList for the panel found on a port.
        /// </summary>
        internal static CIECandidate PanelCandidate(Serial ThePort)
        {
            return new CIECandidate
            {
                Title = ThePort.ConnectedPanelName,
                Details = ThePort.Description,
                FullName = ThePort.PortName + " " + ThePort.ConnectedPanelName,
                PortName = ThePort.PortName,
                Ident = ThePort.ConnectedPanel,
                Stream = ThePort
            };
        }

        /// <summary>
        /// Writes the configuration to the panel's inactive partition. A counting run against a
        /// stored port (a temporary file) first gives the number of packets the download
        /// announces and the progress bar expects.
        /// </summary>
        public void InitiateDownload(ICommsStream TheStream, Configuration TheConfig)
        {
            _ConfigToDownload = TheConfig;

            OutputFileStream = new FileStream(System.IO.Path.GetTempFileName(), FileMode.Create, FileAccess.Write, FileShare.None, 4096, FileOptions.DeleteOnClose);
            TheNullIOStream = new StoredCommsPort(OutputFileStream, true, false);
            NullConfigSetter = new TalvoMex.CIEComms.DownloadAllDevicesToCIE(TheNullIOStream, TheConfig, new IProgressType(), TalvoMex.CIEComms.SystemPartitionCodes.Inactive, 0);
            ((StoredCommsPort)TheNullIOStream).FlushInput();
            ThePacketCount = NullConfigSetter.PacketCount;
            // Only the file is closed: disposing the stored port's handler would stop the timer
            // the live link shares.
            OutputFileStream.Close();

            TheProgressBar = new IProgressType();
            if (DeferActivation)
            {
                TheProgressBar.ProgressType = IProgressType.ProgressDialogType.Progress_Dual;
                DualPktHandler = new DualPacketProgressHandler(Properties.Resources.ProgressBar_Download, false, 0, null);
            }
            else
            {
                TheProgressBar.ProgressType = IProgressType.ProgressDialogType.Progress_Triple;
                TriplePktHandler = new TriplePacketProgressHandler(Properties.Resources.ProgressBar_Download, false, 0, null);
            }

            ConfigSetter = new TalvoMex.CIEComms.DownloadAllDevicesToCIE(TheStream, TheConfig, TheProgressBar, TalvoMex.CIEComms.SystemPartitionCodes.Inactive, ThePacketCount);
            if (DeferActivation)
                DualPktHandler.ProgressHandlerDownload = ConfigSetter.Progress;
            else
                TriplePktHandler.ProgressHandlerDownload = ConfigSetter.Progress;
        }

        /// <summary>
        /// How a download ended, as the download reports it; the matching outcome is shown.
        /// </summary>
        public void DownloadEnded(CompletionType HowEnded, string AdditionalText = "")
        {
            HowCompleted = HowEnded;
            OnCompletion(AdditionalText);
        }

        /// <summary>
        /// Compares what was written with what the panel gave back. Every item that differs, or
        /// is on one side only, goes into DiffList. With none the new configuration is activated
        /// (or, with activation deferred, the write is done); otherwise the write has failed.
        /// </summary>
        public void VerifyConfiguration(Dictionary<string, InfoStruct> DownloadInfo, Dictionary<string, InfoStruct> VerifyInfo)
        {
            DiffList = new List<DualInfoStruct>();
            if (DownloadInfo != null && VerifyInfo != null)
            {
                foreach (KeyValuePair<string, InfoStruct> Item in DownloadInfo)
                {
                    if (!VerifyInfo.TryGetValue(Item.Key, out InfoStruct Returned))
                        DiffList.Add(new DualInfoStruct(Item.Value, new InfoStruct()));
                    else if (Item.Value.Value != Returned.Value)
                        DiffList.Add(new DualInfoStruct(Item.Value, Returned));
                }
                foreach (KeyValuePair<string, InfoStruct> Item in VerifyInfo)
                {
                    if (!DownloadInfo.ContainsKey(Item.Key))
                        DiffList.Add(new DualInfoStruct(new InfoStruct(), Item.Value));
                }
            }

            if (VerifyInfo == null || DiffList.Count > 0)
            {
                foreach (DualInfoStruct Diff in DiffList)
                    ConnectionLog?.Add(new ConnectionLogger.ConnectionLogEvent(MenuStructure.MenuEvents.WriteConfigToPanel,
                        (Diff.DownloadInfo.Property ?? Diff.VerifyInfo.Property) + ": " + Diff.DownloadInfo.Value + " / " + Diff.VerifyInfo.Value));
                DownloadFailed(TalvoMex.CIEComms.CompletionType.Failed);
                return;
            }

            if (DeferActivation)
            {
                StartToWrite = false;
                TheProject.TheCommsStream.CloseCommsPort();
                return;
            }

            PartitionToActivate = TalvoMex.CIEComms.SystemPartitionCodes.Inactive;
            InitActiveChange = new InitiateActiveConfiguration(TheProject.TheCommsStream, PartitionToActivate);
            InitActiveChange.OnActivateEvent += InitActiveChange_OnActivateEvent;
        }

        /// <summary>
        /// The panel took the partition to activate: its progress is followed to 100.
        /// </summary>
        private void InitActiveChange_OnActivateEvent(object ReturnedData)
        {
            InitActiveChange.OnActivateEvent -= InitActiveChange_OnActivateEvent;
            if (!(ReturnedData is bool Accepted) || !Accepted)
            {
                DownloadFailed(TalvoMex.CIEComms.CompletionType.Failed);
                return;
            }

            TheProgressBar = new IProgressType();
            GetConfigActivation Activation = new GetConfigActivation(TheProject.TheCommsStream, TheProgressBar, Properties.Resources.ProgressBar_Activating, true, THIRTY_SECONDS, Activation_OnTimeout);
            TriplePktHandler.ProgressHandlerActivate = Activation.Progress;
            Activation.OnComplete += Activation_OnComplete;
        }

        private void Activation_OnComplete(bool IsValid)
        {
            GetConfigActivation.InProgress = false;
            TheProgressBar.ProgressComplete("", TalvoMex.CIEComms.CompletionType.Success);
            StartToWrite = false;
            InitActiveChange.EndActivation();
        }

        private void Activation_OnTimeout()
        {
            GetConfigActivation.InProgress = false;
            DownloadFailed(TalvoMex.CIEComms.CompletionType.Timeout);
        }

        /// <summary>
        /// The panel's version is in: the configuration is read from its active partition into a
        /// new configuration.
        /// </summary>
        private void GetPanelInfo_IsVersionAvailable(bool IsValid, VersionValues Version)
        {
            if (IsValid)
            {
                ConnectedPanelVersion = new FirmwareLevelType(Version.VersionMajor, Version.VersionMinor, Version.VersionHotFix, Version.PanelType);
            }

            Dispatcher.BeginInvoke(new Action(() =>
            {
                Configuration NewConfig = new Configuration(false);
                NewConfig.New(TheProject, true, "000000");
                // The configuration is at the firmware level of the panel it is read from.
                if (IsValid)
                    NewConfig.GetCIEDevice().SetFirmwareLevel(ConnectedPanelVersion);
                NewConfig.IsUploading = true;
                ListenToNotifications(NewConfig);

                PktHandler = new SingleBarProgressHandler(Properties.Resources.ProgressBar_Upload, Properties.Resources.ProgressBar_Waiting, false);
                TheProgressBar = new IProgressType();
                ConfigGetter = new TalvoMex.CIEComms.UploadAllDevicesFromCIE(TheProject.TheCommsStream, NewConfig, TheProgressBar,
                    Properties.Resources.ProgressBar_Waiting, TalvoMex.CIEComms.SystemPartitionCodes.Active, ConnectedPanelVersion, 200, "");
                PktHandler.ProgressHandler = ConfigGetter.Progress;
                ConfigGetter.OnComplete += ReadConfigFromPanel_OnComplete;
            }));
        }

        /// <summary>
        /// A configuration read to the end becomes the project's; its disablements and status
        /// are then fetched, which ends in the upload's success.
        /// </summary>
        private void ReadConfigFromPanel_OnComplete(Configuration TheConfig, bool IsValid)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                TheConfig.IsUploading = false;
                if (!IsValid)
                {
                    UploadFailed();
                    return;
                }

                TheProject.TheConfig = TheConfig;
                Waiter = new Timer(ONE_SECOND);
                Waiter.Elapsed += OnWaitDisablementElapsed;
                Waiter.Start();
            }));
        }
    }
}
