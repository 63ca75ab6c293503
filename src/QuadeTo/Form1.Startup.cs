using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Xml;
using CaldaTia;
using TalvoMex;
using static TalvoMex.CIEComms;
using Path = System.IO.Path;

namespace QuadeTo
{
    /// <summary>
    /// The window's start-up and the members the rest of the program reaches it through: the
    /// project, the current view, the menu state, the progress dialogs and the connection display.
    /// </summary>
    public partial class Form1
    {
        /// <summary>
        /// The one main window; set first thing in the constructor.
        /// </summary>
        public static Form1 TheForm1;

        /// <summary>
        /// The open project (its configuration, comms stream and CIE comms).
        /// </summary>
        public Project TheProject;

        /// <summary>
        /// The same project as TheProject, under the name other parts use.
        /// </summary>
        public Project TheProj
        {
            get { return TheProject; }
            set { TheProject = value; }
        }

        /// <summary>
        /// The culture the resource strings are read in.
        /// </summary>
        public CultureInfo TheAppCulture;

        /// <summary>
        /// An event put off until a connection is made or the channel is free again.
        /// </summary>
        public MenuStructure.MenuEvents NextEvent = MenuStructure.MenuEvents.None;

        /// <summary>
        /// Set while a configuration write to the panel is under way.
        /// </summary>
        public bool StartToWrite;

        /// <summary>
        /// Comms diagnostics are switched on for each new connection.
        /// </summary>
        public bool OpenDebuggerOnConnect;

        public bool ShowTopLevelMenu = true;
        public bool ShowPageFileMenu = true;

        /// <summary>
        /// False while the CIE editor hides the menus.
        /// </summary>
        public bool TheCurrentMenuShow = true;

        /// <summary>
        /// The tab last shown by the device grid editor; it opens on it again.
        /// </summary>
        public int LastGridViewTabIndex;

        public MenuStructure.TELLERAMenuItem[] FileMenuItems;
        public MenuStructure.TELLERAMenuItem[] ScreenMenuItems;
        public MenuStructure.TELLERAMenuItem[] EditMenuItems;

        /// <summary>
        /// The panels found on serial ports; Connect is offered when there is exactly one.
        /// </summary>
        public List<CIECandidate> SerialCIEsList = new List<CIECandidate>();

        /// <summary>
        /// The connection history (ConnectionLog.txt).
        /// </summary>
        public ConnectionLogger ConnectionLog;

        /// <summary>
        /// The progress of the comms job that is running.
        /// </summary>
        public IProgress TheProgressBar = new IProgress { InProgress = false };

        public TELLERAProgressBarNew ProgressFormSingle;
        public TELLERAProgressBarDual ProgressFormDual;
        public TELLERAProgressBarTriple ProgressFormTriple;

        /// <summary>
        /// The default settings per device type, used when a device is added with its defaults.
        /// </summary>
        public ArrayList DeviceDefaultSettings = new ArrayList();

        /// <summary>
        /// The defaults edited with SetDeviceDefaults.
        /// </summary>
        public DefaultSettings DeviceDefaults = new DefaultSettings();

        public event OnGoHome GotoHome;
        public event OnGoNext GotoNext;
        public event OnGoPrior GotoPrior;

        /// <summary>
        /// Raised when the panel reports an event that starts the next step of a job (firmware upgrade).
        /// </summary>
        public event DoNextJobDelegate DoNextJob;

        public EnableDisableSetting CompactTree
        {
            get { return _CompactTree; }
            set { _CompactTree = value; }
        }

        /// <summary>
        /// The highest extended variable code the connected panel knows.
        /// </summary>
        public ExtendedVariableCodes MaxExtendedCode
        {
            get { return _MaxExtCode; }
            set { _MaxExtCode = value; }
        }

        public FirmwareLevelType ConnectedPanelVersion
        {
            get { return _connectedpanelversion; }
            set { _connectedpanelversion = value; }
        }

        /// <summary>
        /// The size of the work area, kept up to date by Window_SizeChanged.
        /// </summary>
        public static double Workarea_Width
        {
            get { return _workarea_width; }
        }

        public static double Workarea_Height
        {
            get { return _workarea_height; }
        }

        public static UIComponents.WPF.TELLERA_UI_BrowserHeader.SortType SortType
        {
            get { return _SortType; }
            set { _SortType = value; }
        }

        public static UIComponents.WPF.TELLERA_UI_BrowserHeader.Direction SortDirection
        {
            get { return _SortDirection; }
            set { _SortDirection = value; }
        }

        public Form1()
        {
            TheForm1 = this;
            TheAppCulture = CultureInfo.CurrentUICulture;
            ConnectionLog = new ConnectionLogger();
            UserNotifications = new ObservableCollection<UserNotificationType>();
            RegistrationDetails = new SystemRegistration();
            _CompactTree = new EnableDisableSetting(EnableDisableSettings.Disabled);
            LoadStartupSettings();

            InitializeComponent();

            StandardPanel3Control = menuPanelLevel31;
            Panel3Control = StandardPanel3Control;

            // The storyboards are started without a containing element, so each gets its target here.
            Storyboard.SetTarget((Storyboard)FindResource("NotificationStoryBoard"), NotificationArea);
            Storyboard.SetTarget((Storyboard)FindResource("CloseNotificationStoryBoard"), NotificationArea);
            Storyboard.SetTarget((Storyboard)FindResource("ViewNotificationsStory"), NotificationsViewer);
            Storyboard.SetTarget((Storyboard)FindResource("UnViewNotificationsStory"), NotificationsViewer);
            Storyboard.SetTarget((Storyboard)FindResource("ShowHelpStory"), HelpGrid);
            Storyboard.SetTarget((Storyboard)FindResource("UnShowHelpStory"), HelpGrid);

            // The menus report which button was pressed; these choose the menu item's event.
            MainPageFileMenu.FileMenuSelect += MainPageFileMenu_FileMenuSelect;
            MainPageScreenMenu.ScreenMenuSelect += MainPageScreenMenu_ScreenMenuSelect;
            EditorMenu.EditMenuSelect += EditorMenu_EditMenuSelect;
            menuPanelLevel21.TopLevelSelect += index => SelectTopLevelEvent((MenuStructure.MenuLevelIndex)index);
            menuPanelLevel21.Level2Select += index => SelectLevel2Event((MenuStructure.MenuLevelIndex)index);
            menuPanelLevel31.Level3Select += index => ProcessEvent(Program.TELLERAMenu.Level3Items[index].ClickedEvent);
            NotificationsIcon.MouseLeftButtonUp += (sender, e) => OpenNotificationsViewer();
            ConnectionController.ConnectionStatus.OnCloseComms += ProcessEvent;

            TheProject = new Project();
            // The project hides the menu bars while a new configuration is set up through its wizard.
            TheProject.OnMenuBarVisibleRequest += Visible => menuPanelLevel21.Visibility = Visible ? Visibility.Visible : Visibility.Collapsed;
            // The configuration saves through its project; only New set that link, so a
            // configuration opened or imported first could not be saved.
            TheProject.TheConfig.TheProject = TheProject;
            ListenToNotifications(TheProject.TheConfig);
            // The add-device tabs count the configuration's detectors when they are set up, which
            // the Add Device section does before any panel choice has loaded a configuration into them.
            TabbedMenu.LoadConfig(TheProject.TheConfig);
            EnableView(new TELLERAStartupView());

            // The panels on the serial ports are looked for from the start, so Connect and the
            // connection wizard can offer them.
            SearchSerialPorts();
        }

        /// <summary>
        /// The view in the work area.
        /// </summary>
        public TELLERAWorkArea TheCurrentView
        {
            get { return _TheCurrentView; }
        }

        public TELLERAWorkArea CurrentView
        {
            get { return _TheCurrentView; }
        }

        /// <summary>
        /// The view shown before the current one.
        /// </summary>
        public TELLERAWorkArea PreviousView
        {
            get { return previousview; }
        }

        /// <summary>
        /// Puts the view in the work area (the configuration's current view), redraws the menus
        /// when the start view comes or goes, then hands the view the project and its
        /// configuration and takes its menu events.
        /// </summary>
        public TELLERAWorkArea EnableView(TELLERAWorkArea NewView)
        {
            previousview = _TheCurrentView;
            _TheCurrentView = NewView;
            _TheWorkArea = NewView;
            WorkArea.Child = NewView;
            // The start view has a screen menu of its own, so the menus are redrawn when it comes
            // or goes; any other view has already set up the edit menu (its Prior/Home/Next) when
            // it was made, which a full redraw would undo.
            if ((previousview == null) || (previousview is TELLERAStartupView) || (NewView is TELLERAStartupView))
            {
                UpdateMenuDisplay(0);
            }
            NewView.SetConfiguration(TheProject, TheProject.TheConfig);
            // Laid out at once, so a view that builds its contents on its first size (the plan
            // view's devices) has them before the caller goes on, as Range Estimation's select-all
            // expects.
            NewView.UpdateLayout();
            NewView.OnMenuEvent -= ProcessEvent;
            NewView.OnMenuEvent += ProcessEvent;
            return NewView;
        }

        /// <summary>
        /// Redraws the current view; the reason is written to the debug output.
        /// </summary>
        public void RefreshView(string Reason)
        {
            System.Diagnostics.Debug.WriteLine("RefreshView: " + Reason);
            _TheCurrentView?.RefreshView();
        }

        /// <summary>
        /// The title bar names the project and configuration file; a star marks unsaved changes.
        /// </summary>
        public void SetTitle(string ProjectName, string FileName, bool IsDirty)
        {
            Title = Properties.Resources.Splash_SoftwareTitle + " - " + ProjectName + " : " + FileName + (IsDirty ? " *" : "");
        }

        /// <summary>
        /// Marks the screen menu button of the given event as the selected one.
        /// </summary>
        public void SetScreenMenuSelection(MenuStructure.MenuEvents TheEvent)
        {
            if (ScreenMenuItems == null)
            {
                return;
            }
            for (int i = 0; i < ScreenMenuItems.Length; i++)
            {
                TELLERAButton2 TheButton = MainPageScreenMenu.GetButton(i);
                if (TheButton != null)
                {
                    TheButton.Selected = (ScreenMenuItems[i].ClickedEvent == TheEvent);
                }
            }
        }

        public void ShowHideEditMenu(Visibility TheVisibility)
        {
            EditorMenu.Visibility = TheVisibility;
        }

        public void ShowHideTabbedMenu(Visibility TheVisibility)
        {
            TabbedMenu.Visibility = TheVisibility;
        }

        /// <summary>
        /// Removes the prior/home/next handlers of the last editor.
        /// </summary>
        public void ClearAllGotos()
        {
            GotoHome = null;
            GotoNext = null;
            GotoPrior = null;
        }

        /// <summary>
        /// Shows or hides the help panel beside the work area.
        /// </summary>
        public void ShowHelp()
        {
            HelpModeEnabled = !HelpModeEnabled;
            if (HelpModeEnabled)
            {
                sb_ShowHelp = (Storyboard)FindResource("ShowHelpStory");
                sb_ShowHelp.Completed += new EventHandler(Sb_ShowHelpCompleted);
                HelpGrid.Visibility = Visibility.Visible;
                sb_ShowHelp.Begin();
            }
            else
            {
                sb_UnShowHelp = (Storyboard)FindResource("UnShowHelpStory");
                sb_UnShowHelp.Completed -= new EventHandler(Sb_UnShowHelpCompleted);
                sb_UnShowHelp.Completed += new EventHandler(Sb_UnShowHelpCompleted);
                sb_UnShowHelp.Begin();
            }
        }

        /// <summary>
        /// The configuration asks the window to show and take away the dialogs in its
        /// notification area; the requests may come from comms threads. A configuration read
        /// from the panel becomes the project's, so it is listened to as well.
        /// </summary>
        private void ListenToNotifications(Configuration TheConfig)
        {
            TheConfig.onOpenNotificationRequest += (DialogBox, OnOpened, ShowOnTop) => Dispatcher.Invoke(new Action(() => DisplayDialogBox(DialogBox, OnOpened, ShowOnTop)));
            TheConfig.onCloseNotificationRequest += HasClosed => Dispatcher.Invoke(new Action(() => ClearDialogBox(HasClosed)));
            TheConfig.onRemoveNotificationRequest += HasClosed => Dispatcher.Invoke(new Action(() => RemoveNotification(HasClosed)));
        }

        /// <summary>
        /// Closes the comms channel and shows the window as not connected. The closed port is
        /// let go, so the ports are searched again for Connect and the connection wizard.
        /// </summary>
        public void DisconnectComms()
        {
            CloseComms();
            SearchSerialPorts();
        }

        /// <summary>
        /// Shows the connected panel, or that there is none, on the connection indicator.
        /// </summary>
        public void UpdateCIENumber(string TheText, bool IsConnected, int Timeout)
        {
            ConnectionController.ChannelIsConnected = IsConnected;
            if (IsConnected)
            {
                ConnectionController.ConnectionStatus.ConnectedTo(TheText);
            }
            else
            {
                ConnectionController.ConnectionStatus.Disconnected();
            }
            UpdateCIETimeout(IsConnected, Timeout);
            UpdateMenuDisplay(0);
        }

        /// <summary>
        /// Shows the channel timeout clock while connected.
        /// </summary>
        public void UpdateCIETimeout(bool IsConnected, int Timeout)
        {
            ConnectionController.TimeoutStatus.Connected = IsConnected;
            ConnectionController.TimeoutStatus.SetActiveTime(Timeout);
        }

        /// <summary>
        /// Brings the connection display in line with the comms stream, after the link was lost.
        /// </summary>
        public void UpdateConnection()
        {
            if ((TheProject.TheCommsStream != null) && TheProject.TheCommsStream.IsOpened)
            {
                UpdateCIENumber(TheProject.TheCommsStream.ConnectedPanel, true, TheProject.TheCommsStream.ChannelTimeout);
            }
            else
            {
                UpdateCIENumber("", false, 0);
            }
        }

        /// <summary>
        /// Each message from the panel restarts the keep-alive countdown, when one runs, and the
        /// link's timeout count; the clock is redrawn on the window's thread when the count was not
        /// already 0, so a stream of messages does not queue a redraw each.
        /// </summary>
        public void ResetKeepAliveTimer()
        {
            if (KeepAliveTimer != null)
            {
                KeepAliveTimer.Stop();
                if (TheProject.TheCommsStream.ChannelTimeout != 0)
                {
                    TheProject.TheCommsStream.ChannelTimeout = 0;
                    Dispatcher.BeginInvoke(new UpdateConnectionTimeout(UpdateCIETimeout),
                        new object[] {true, TheProject.TheCommsStream.ChannelTimeout});
                }
                KeepAliveTimer.Start();
            }
        }

        /// <summary>
        /// Three minutes without a message from the panel: one more step on the timeout clock,
        /// whose ten steps of three minutes are the link's limit. One step before it the
        /// near-timeout warning is raised, at it the link is timed out.
        /// </summary>
        private void KeepAliveTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // A tick queued just before the link closed finds no stream.
                if (TheProject.TheCommsStream == null)
                    return;
                int Steps = ++TheProject.TheCommsStream.ChannelTimeout;
                UpdateCIETimeout(true, Steps);
                if (Steps == 9)
                    ProcessEvent(MenuStructure.MenuEvents.TimeoutCIEin1);
                else if (Steps == 10)
                {
                    // The timed-out port is let go, as on a disconnect, so the ports are searched again.
                    ProcessEvent(MenuStructure.MenuEvents.TimeoutCIE);
                    SearchSerialPorts();
                }
            }));
        }

        /// <summary>
        /// Opens the single bar progress dialog; callers on comms threads are passed to the window's thread.
        /// </summary>
        public void ShowProgressBar(Configuration TheConfig, string Header, string Message, bool use_timer, int timeout,
            TELLERAProgressBarNew.ProgressCompletionDelegate OnCompletion, OpenDialogDoneDelegate OnOpen, bool isvisible)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ProgressFormSingle = new TELLERAProgressBarNew(TheConfig, Header, use_timer, timeout, OnCompletion, Message, isvisible, OnOpen);
            }));
        }

        public void ShowDualProgressBar(Configuration TheConfig, string Header, bool use_timer, int timeout,
            TELLERAProgressBarDual.ProgressCompletionDelegate OnCompletion)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ProgressFormDual = new TELLERAProgressBarDual(TheConfig, Header, use_timer, timeout, OnCompletion, Properties.Resources.MessageBox_Waiting);
            }));
        }

        public void ShowTripleProgressBar(Configuration TheConfig, string Header, bool use_timer, int timeout,
            TELLERAProgressBarTriple.ProgressCompletionDelegate OnCompletion)
        {
            Dispatcher.Invoke(new Action(() =>
            {
                ProgressFormTriple = new TELLERAProgressBarTriple(TheConfig, Header, use_timer, timeout, OnCompletion, Properties.Resources.MessageBox_Waiting);
            }));
        }

        /// <summary>
        /// A message with an OK button; the comms code calls this from its own threads, so the
        /// dialog is opened on the window's thread.
        /// </summary>
        public void ShowModalDialog(string Message, string Header)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowModalDialog(Message, ModalDialog.MessageBoxButtons.OK, Header);
            }));
        }

        /// <summary>
        /// A message from the comms code, with the program's name as its heading.
        /// </summary>
        public void ShowModalDialog(string Message)
        {
            ShowModalDialog(Message, Properties.Resources.Splash_SoftwareTitle);
        }

        /// <summary>
        /// The licence check of an upload: the panel's package matches no licensed package, so 5 s
        /// after the size message the panel is disconnected, as the Disconnect menu item does.
        /// </summary>
        private void CloseNow_Elapsed(object sender, ElapsedEventArgs e)
        {
            CloseNow.Stop();
            CloseNow.Elapsed -= CloseNow_Elapsed;
            CloseNow.Dispose();
            CloseNow = null;
            Dispatcher.BeginInvoke(new Action(() =>
            {
                ProcessEvent(MenuStructure.MenuEvents.DisconnectCIE);
            }));
        }

        /// <summary>
        /// A click outside a dialog ends the help text lock.
        /// </summary>
        private void NewView_MouseDown(object sender, MouseButtonEventArgs e)
        {
            LockedHelpText = null;
        }

        private static void OnNotificationsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as Form1)?.NotificationsIcon?.SetToolTip(false);
        }

        /// <summary>
        /// Goes on with the event log fetch once the panel has sent its ident.
        /// </summary>
        private void GetEventLogFromCIE(Configuration config, ICommsStream CommsStream, string Ident, DateTime Timestamp)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                SingleBarProgressHandler Handler = new SingleBarProgressHandler(Properties.Resources.ProgressBar_EventLog, Properties.Resources.MessageBox_Waiting, true, THIRTY_SECONDS, null);
                TheProgressBar = new IProgress();
                Handler.ProgressHandler = TheProgressBar;
                string filename = Path.Combine(Path.GetTempPath(), Ident + "_EventLog.txt");
                EventLogGetter = new GetEventLog(CommsStream, NewEventLog, filename, Ident, Timestamp, TheProgressBar);
            }));
        }

        /// <summary>
        /// Shows the device login figures the panel reported.
        /// </summary>
        private void ShowLoginResults(GetConfigLoginProgress.LoginProgress LoginProgress)
        {
            TheLoginResults = LoginProgress;
            new ModalDialog("Devices to add: " + LoginProgress.DevicesToAdd + "|Devices tried: " + LoginProgress.DevicesTried +
                "|Devices failed: " + LoginProgress.DevicesFailed + "|" + LoginProgress.PercentageDone + "%",
                Properties.Resources.CIEWizardLogInToPanel);
        }

        /// <summary>
        /// Shows who this installation is registered to.
        /// </summary>
        private void ShowAllRegistrations()
        {
            new ModalDialog(Properties.Resources.UserRegistration_UserName + " " + RegistrationDetails.UserName +
                "|" + Properties.Resources.UserRegistration_Company + " " + RegistrationDetails.UserCompany +
                "|" + Properties.Resources.UserRegistration_UserEmail + " " + RegistrationDetails.UserEmail,
                Properties.Resources.UserRegistration_Registered);
        }

        /// <summary>
        /// The project has been read: the title names it.
        /// </summary>
        private void OnProjectLoaded(object data)
        {
            SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, TheProject.TheConfig.IsDirty);
        }

        /// <summary>
        /// Another configuration has been loaded or imported: title and menus follow it, and it
        /// is shown in the matrix view, as a copied configuration is.
        /// </summary>
        private void TheConfig_onNewProject()
        {
            SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, TheProject.TheConfig.IsDirty);
            EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
            TheProject.MenuBarsVisible = true;
            UpdateMenuDisplay(0);
        }

        /// <summary>
        /// The PIN for the one panel found on a serial port: its stream becomes the project's
        /// comms channel.
        /// </summary>
        private void NewPinCodeDialogBox_onOK(UIComponents.WPF.PinCode Sender, string PinCode)
        {
            CIECandidate TheCIE = SerialCIEsList[0];
            TheCIE.Stream.PinCode = PinCode;
            TheProject.LastPinCode = PinCode;
            TheProject.LastPortUsed = TheCIE.PortName;
            OpenConnection(TheCIE.Stream, TheCIE.Title);
        }

        /// <summary>
        /// The connection wizard has connected a panel: the view shown before the wizard comes
        /// back and an event that waited for the connection runs.
        /// </summary>
        private void SearchForCIEs_OnCommPortConnected(ICommsStream ThePort)
        {
            TheProject.LastPortUsed = ThePort.PortName;
            OpenConnection(ThePort, ThePort.ConnectedPanel);
            Cursor = Cursors.Arrow;
            if (previousview != null)
            {
                EnableView(previousview);
            }
            else
            {
                EnableView(new TELLERAMatrixViewNew(TheProject.TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheProject.TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheProject.TheConfig.MatrixViewSettings));
            }
            if (NextEvent != MenuStructure.MenuEvents.None)
            {
                MenuStructure.MenuEvents TheEvent = NextEvent;
                NextEvent = MenuStructure.MenuEvents.None;
                ProcessEvent(TheEvent);
            }
        }

        /// <summary>
        /// Makes the stream the project's comms channel and shows it as connected; its timeout
        /// count starts.
        /// </summary>
        private void OpenConnection(ICommsStream TheStream, string PanelName)
        {
            TheProject.TheCommsStream = TheStream;
            TheStream.OnMessageReceived -= TheCommsStream_OnMessageReceived;
            TheStream.OnMessageReceived += TheCommsStream_OnMessageReceived;
            TheStream.OnCommsClosed -= TheCommsStream_OnCommsClosed;
            TheStream.OnCommsClosed += TheCommsStream_OnCommsClosed;
            TheStream.SetDebugOutputEnabled(OpenDebuggerOnConnect);
            UpdateCIENumber(PanelName, true, TheStream.ChannelTimeout);
            KeepAliveTimer = new Timer(THREE_MINUTES);
            KeepAliveTimer.Elapsed += KeepAliveTimer_Elapsed;
            KeepAliveTimer.Start();
            // The panel's highest extended variable code (none without an answer), in a session
            // of its own as the search's exchanges are.
            GetExtendedVariablesPresent ExtendedQuery = new GetExtendedVariablesPresent();
            ExtendedQuery.SetEvent(ReturnedData => MaxExtendedCode = ReturnedData is int MaxCode ? (ExtendedVariableCodes)MaxCode : ExtendedVariableCodes.NONE);
            TheStream.SendPacket(ExtendedQuery);
            TheStream.CloseCommsPort();
            LogUserAction(MenuStructure.MenuEvents.ConnectCIE, PanelName);
        }

        /// <summary>
        /// The connected stream has been closed (disconnect, link timeout): the project has no
        /// comms channel any more, so a panel can be connected again. Its timeout count stops.
        /// </summary>
        private void TheCommsStream_OnCommsClosed()
        {
            KeepAliveTimer.Dispose();
            KeepAliveTimer = null;
            TheProject.TheCommsStream.OnCommsClosed -= TheCommsStream_OnCommsClosed;
            TheProject.TheCommsStream = null;
        }

        /// <summary>
        /// No PIN, no connection: an event waiting for one is dropped.
        /// </summary>
        private void NewPinCodeDialogBox_onCancel(UIComponents.WPF.PinCode Sender)
        {
            NextEvent = MenuStructure.MenuEvents.None;
        }

        /// <summary>
        /// The tool's own settings, kept between runs: the automatic save time, the distance
        /// units, the compact tree, the device defaults and the user's registration.
        /// </summary>
        private static readonly string StartupSettingsFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QuadeTo", "StartupSettings.xml");

        public void SaveStartupSettings()
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(StartupSettingsFile));
                XmlTextWriter Writer = new XmlTextWriter(StartupSettingsFile, null);
                Writer.Formatting = Formatting.Indented;
                Writer.WriteStartDocument();
                Writer.WriteStartElement("StartupSettings");
                Writer.WriteAttributeString("AutoSaveTime", AutoSaveTime.ToString());
                Writer.WriteAttributeString("DistanceUnits", DistanceUnits.ToString());
                Writer.WriteAttributeString("CompactTree", CompactTree.Value.ToString());
                // The device defaults, as the Set device defaults dialog edits them
                Writer.WriteAttributeString("FireZone", DeviceDefaults.FireZone.ID.ToString());
                Writer.WriteAttributeString("InfoZone", DeviceDefaults.InfoZone.ID.ToString());
                Writer.WriteAttributeString("DetectionType", DeviceDefaults.DetectionType.Value.ToString());
                Writer.WriteAttributeString("SmokeSetting", DeviceDefaults.SmokeSetting.Value.ToString());
                Writer.WriteAttributeString("HeatSetting", DeviceDefaults.HeatSetting.Value.ToString());
                Writer.WriteAttributeString("AudioVisualType", DeviceDefaults.AudioVisualType.Value.ToString());
                Writer.WriteAttributeString("SounderVolume", DeviceDefaults.SounderVolume.Value.ToString());
                Writer.WriteAttributeString("StandAloneTone", DeviceDefaults.StandAloneTone.Value.ToString());
                Writer.WriteAttributeString("BeaconFlash", DeviceDefaults.BeaconFlash.Value.ToString());
                Writer.WriteAttributeString("Output1Type", DeviceDefaults.Output1Type.Value.ToString());
                Writer.WriteAttributeString("Output2Type", DeviceDefaults.Output2Type.Value.ToString());
                Writer.WriteAttributeString("SelfSoundMode", DeviceDefaults.SelfSoundMode.Value.ToString());
                Writer.WriteAttributeString("IndivSounderDelay", DeviceDefaults.IndivSounderDelay.Value.ToString());
                Writer.WriteAttributeString("IndivBeaconDelay", DeviceDefaults.IndivBeaconDelay.Value.ToString());
                Writer.WriteAttributeString("MCPBodyColour", DeviceDefaults.MCPBodyColour.Value.ToString());
                RegistrationDetails.WriteXML(Writer);
                Writer.WriteEndElement();
                Writer.WriteEndDocument();
                Writer.Close();
            }
            catch (Exception ex)
            {
                SELTETIA.Helpers.WriteErrorLog(ex, "");
            }
        }

        /// <summary>
        /// Reads the settings SaveStartupSettings kept; with no file the defaults stand.
        /// </summary>
        private void LoadStartupSettings()
        {
            if (!File.Exists(StartupSettingsFile))
            {
                return;
            }
            try
            {
                XmlTextReader Reader = new XmlTextReader(StartupSettingsFile);
                Reader.XmlResolver = null;
                while (Reader.Read())
                {
                    if (Reader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    if (Reader.Name == "StartupSettings")
                    {
                        int.TryParse(Reader.GetAttribute("AutoSaveTime"), out AutoSaveTime);
                        Enum.TryParse(Reader.GetAttribute("DistanceUnits"), out DistanceUnits);
                        if (Enum.TryParse(Reader.GetAttribute("CompactTree"), out EnableDisableSettings Compact))
                        {
                            _CompactTree = new EnableDisableSetting(Compact);
                        }
                        if (uint.TryParse(Reader.GetAttribute("FireZone"), out uint FireZone)) DeviceDefaults.FireZone = new TELLERA_System.TELLERA_System_Structure.Zone(TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire, FireZone);
                        if (uint.TryParse(Reader.GetAttribute("InfoZone"), out uint InfoZone)) DeviceDefaults.InfoZone = new TELLERA_System.TELLERA_System_Structure.Zone(TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info, InfoZone);
                        if (Enum.TryParse(Reader.GetAttribute("DetectionType"), out DetectionTypes Detection)) DeviceDefaults.DetectionType = Detection;
                        if (Enum.TryParse(Reader.GetAttribute("SmokeSetting"), out SmokeSettings Smoke)) DeviceDefaults.SmokeSetting = Smoke;
                        if (Enum.TryParse(Reader.GetAttribute("HeatSetting"), out HeatSettings Heat)) DeviceDefaults.HeatSetting = Heat;
                        if (Enum.TryParse(Reader.GetAttribute("AudioVisualType"), out AudibleVisualType AudVis)) DeviceDefaults.AudioVisualType = AudVis;
                        if (Enum.TryParse(Reader.GetAttribute("SounderVolume"), out VolumeType Volume)) DeviceDefaults.SounderVolume = Volume;
                        if (Enum.TryParse(Reader.GetAttribute("StandAloneTone"), out ToneSettings Tone)) DeviceDefaults.StandAloneTone = Tone;
                        if (Enum.TryParse(Reader.GetAttribute("BeaconFlash"), out VAD Flash)) DeviceDefaults.BeaconFlash = Flash;
                        if (Enum.TryParse(Reader.GetAttribute("Output1Type"), out FireFaultType Output1)) DeviceDefaults.Output1Type = Output1;
                        if (Enum.TryParse(Reader.GetAttribute("Output2Type"), out FireFaultType Output2)) DeviceDefaults.Output2Type = Output2;
                        if (Enum.TryParse(Reader.GetAttribute("SelfSoundMode"), out EnableDisableSettings SelfSound)) DeviceDefaults.SelfSoundMode = SelfSound;
                        if (Enum.TryParse(Reader.GetAttribute("IndivSounderDelay"), out EnableDisableSettings SounderDelay)) DeviceDefaults.IndivSounderDelay = SounderDelay;
                        if (Enum.TryParse(Reader.GetAttribute("IndivBeaconDelay"), out EnableDisableSettings BeaconDelay)) DeviceDefaults.IndivBeaconDelay = BeaconDelay;
                        if (Enum.TryParse(Reader.GetAttribute("MCPBodyColour"), out Colours Colour)) DeviceDefaults.MCPBodyColour = Colour;
                    }
                    else if (Reader.Name == "UserRegistration")
                    {
                        RegistrationDetails.ReadXML(Reader);
                    }
                }
                Reader.Close();
            }
            catch (Exception ex)
            {
                SELTETIA.Helpers.WriteErrorLog(ex, "");
            }
            StartAutoSaveTimer();
        }

        /// <summary>
        /// Saves the configuration every AutoSaveTime minutes; 0 turns the automatic save off.
        /// </summary>
        public void StartAutoSaveTimer()
        {
            AutoSaveTimer?.Dispose();
            if (AutoSaveTime > 0)
            {
                AutoSaveTimer = new Timer(AutoSaveTime * SIXTY_SECONDS);
                AutoSaveTimer.Elapsed += (sender, e) => Dispatcher.BeginInvoke(new AutoSaveDelegate(AutoSave));
                AutoSaveTimer.Start();
            }
        }

        /// <summary>
        /// Unsaved changes to a configuration with a file name of its own are written back to
        /// that file, as Save Project does.
        /// </summary>
        private void AutoSave()
        {
            if (TheProject.TheConfig.IsDirty && !TheProject.TheConfig.IsDefaultName)
            {
                TheProject.Save(TheProject.TheConfig.FilePath + "\\" + TheProject.TheConfig.ConfigFilename);
                SetTitle(TheProject.TheConfig.ProjectName, TheProject.TheConfig.ConfigFilename, TheProject.TheConfig.IsDirty);
            }
        }

        /// <summary>
        /// The registration dialog has closed: its details are kept.
        /// </summary>
        private void Ur_OnClose()
        {
            SaveStartupSettings();
        }

        /// <summary>
        /// The panel has taken the lamp test request.
        /// </summary>
        private void LampTestPacket_OnSent(object ReturnedData)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                new ModalDialog(Properties.Resources.SubMenuItem_SystemTesting, Properties.Resources.MessageBox_Notification_Title);
            }));
        }

        /// <summary>
        /// The read from the panel has ended, with its disablement data fetched: the outcome goes
        /// the way of the other upload outcomes.
        /// </summary>
        private void UploadSuccess(bool Success)
        {
            HowCompleted = Success ? CompletionType.UploadSuccess : CompletionType.UploadFailed;
            OnCompletion();
        }

        /// <summary>
        /// The end of a write to the panel: success or the failure's own outcome.
        /// </summary>
        private void OnConfigSetterCompletion(TalvoMex.CIEComms.CompletionType Completion, string additional_text)
        {
            if (Completion == TalvoMex.CIEComms.CompletionType.Success)
            {
                DownloadSuccess();
            }
            else
            {
                DownloadFailed(Completion, additional_text);
            }
        }

        public void Dispose()
        {
            ConnectionLog = null;
            TheProject?.Dispose();
        }
    }
}
