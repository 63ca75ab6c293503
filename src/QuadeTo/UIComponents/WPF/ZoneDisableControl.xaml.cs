/*
 * Shows the editable fire and info zones of a panel configuration in two data grids and lets the
 * user enable, disable or time-disable each one over a comms stream. Setup attaches a handler to
 * each zone that has devices, builds the row lists and grids, and starts RefreshTimer, which reads
 * all zone status behind a progress bar and rebuilds the view when that completes. A zone change
 * arrives through zn_ZoneEnableEvent, sometimes by way of a time-delay dialog, and is queued in
 * ZoneControlList. ControlTimer drains that queue and ZoneFetchList whenever the channel is free,
 * and each finished command reloads the grids. OneMinuteTimer queues every timed zone for a status
 * fetch once a minute, and timer callbacks post their grid and cursor changes through the
 * Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

using TELLERA_System.TELLERA_System_Structure;
using Zone = TELLERA_System.TELLERA_System_Structure.Zone;
using TalvoMex;
using static TalvoMex.CIEComms;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF {
    public partial class ZoneDisableControl : UserControl, IDisposable {
        /// <summary>
        /// Interval in milliseconds for ControlTimer and RefreshTimer; a tick that finds the
        /// channel busy restarts its timer, so retries come twice a second.
        /// </summary>
        private const int HALF_SECOND = 500;
        /// <summary>
        /// Interval in milliseconds (60 s) of OneMinuteTimer, which queues timed zones for a status
        /// re-read.
        /// </summary>
        private const int ONE_MINUTE = 60000;

        /// <summary>
        /// Assigned by Setup, which throws if it is null; zone collections and per-zone device
        /// counts are read from it throughout.
        /// </summary>
        private Configuration TheConfig;
        /// <summary>
        /// Assigned by Setup; every timer handler checks IsChannelBusy on it before starting work,
        /// and Dispose closes its port if a progress bar is still running.
        /// </summary>
        private ICommsStream TheComms;

        private readonly System.Timers.Timer ControlTimer;                  // timer for command timeout management
        /// <summary>
        /// One-shot trigger for a full zone status read; started by Setup and RefreshZoneStatus and
        /// stopped at the start of each tick.
        /// </summary>
        private readonly System.Timers.Timer RefreshTimer;
        /// <summary>
        /// Ticks from construction with a one-minute interval; it stops itself on each tick and
        /// restarts on every exit that gets past the TheComms null check.
        /// </summary>
        private readonly System.Timers.Timer OneMinuteTimer;

        /// <summary>
        /// Row lists bound as ItemsSource of the two grids; the first entry is a header row built
        /// by LoadZoneDisables, followed by one row per zone that has devices.
        /// </summary>
        private List<ZoneDisableEnable> FireZoneData;
        private List<ZoneDisableEnable> InfoZoneData;

        /// <summary>
        /// Editable zones of each type as read from TheConfig; reloaded by Setup, UpdateView and
        /// KillTimer, and walked by OneMinuteTimer and UpdateZoneData.
        /// </summary>
        private Collection<Zone> FireZones;
        private Collection<Zone> InfoZones;

        /// <summary>
        /// Filled by IsChannelBusy through ref; only the returned bool is used here.
        /// </summary>
        private BusyReason busyreason;
        /// <summary>
        /// Zones whose enable state the user changed, waiting for ControlTimer to hand them to a
        /// command; a concurrent queue because it is filled from zone events and the dialog
        /// callback and read on a timer thread.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentQueue<Zone> ZoneControlList;
        /// <summary>
        /// Timed zones queued by OneMinuteTimer, handed to a command with the fetch flag set to
        /// true.
        /// </summary>
        private readonly System.Collections.Concurrent.ConcurrentQueue<Zone> ZoneFetchList;
        /// <summary>
        /// The current full status read; replaced on each RefreshTimer tick that gets past its
        /// checks.
        /// </summary>
        private GetAllZoneStatus GetZoneStatus;
        /// <summary>
        /// Progress handler for the status read; disposed and cleared in GetZoneStatus_OnComplete.
        /// </summary>
        private Form1.SingleBarProgressHandler PktHandler;
        /// <summary>
        /// Zone that raised the latest timed-disable request; TimeDelayMessageBox_OnClick writes
        /// the chosen time to it, so a second request before the dialog closes replaces it.
        /// </summary>
        private Zone DisableZone;

        /// <summary>
        /// Dialog for entering a disable time; a new one is built for every timed request.
        /// </summary>
        private TELLERAMessageBox TimeDelayMessageBox;

        public delegate void OnNewControlDelegate(DevicePointControl newcontrol);
        public event OnNewControlDelegate OnNewControl;

        /// <summary>
        /// Creates both queues and the three timers. ControlTimer and RefreshTimer wait disabled
        /// until Setup or a zone change starts them, while OneMinuteTimer starts counting at once,
        /// so its first tick comes one minute after construction.
        /// </summary>
        public ZoneDisableControl() {
            InitializeComponent();
            ZoneControlList = new System.Collections.Concurrent.ConcurrentQueue<Zone>();
            ZoneFetchList = new System.Collections.Concurrent.ConcurrentQueue<Zone>();

            ControlTimer = new System.Timers.Timer();
            ControlTimer.Elapsed += ControlTimer_Elapsed;
            ControlTimer.Interval = HALF_SECOND;              // time out at half a second either way
            ControlTimer.Enabled = false;

            RefreshTimer = new System.Timers.Timer();
            RefreshTimer.Elapsed += RefreshTimer_Elapsed;
            RefreshTimer.Interval = HALF_SECOND;              // time out at half a second either way
            RefreshTimer.Enabled = false;

            OneMinuteTimer = new System.Timers.Timer();
            OneMinuteTimer.Elapsed += OneMinuteTimer_Elapsed;
            OneMinuteTimer.Interval = ONE_MINUTE;
            OneMinuteTimer.Enabled = true;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Aborts an in-progress operation first by closing the comms port and marking the shared
        /// progress bar Stopped, then stops each timer and detaches its handler so no tick runs
        /// after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if(disposing) {
                if(Form1.TheForm1.TheProgressBar != null && Form1.TheForm1.TheProgressBar.InProgress) {
                    if(TheComms != null) {
                        TheComms.CloseCommsPort();
                    }
                    Form1.TheForm1.TheProgressBar.ProgressComplete("", TalvoMex.CIEComms.CompletionType.Stopped);
                }
                if(ControlTimer != null) {
                    ControlTimer.Stop();
                    ControlTimer.Elapsed -= ControlTimer_Elapsed;
                    ControlTimer.Dispose();
                }
                if(RefreshTimer != null) {
                    RefreshTimer.Stop();
                    RefreshTimer.Elapsed -= RefreshTimer_Elapsed;
                    RefreshTimer.Dispose();
                }
                if(OneMinuteTimer != null) {
                    OneMinuteTimer.Stop();
                    OneMinuteTimer.Elapsed -= OneMinuteTimer_Elapsed;
                    OneMinuteTimer.Dispose();
                }
            }
        }

        /// <summary>
        /// Shows the busy state and arms the one-shot ControlTimer, so queued zones go out half a
        /// second later, or later still while the channel is busy.
        /// </summary>
        private void StartControlTimer() {
            SELTETIA.UiServices.SetBusyState();
            ControlTimer.Start();
        }

        /// <summary>
        /// Handles both queues in one tick, pending control changes first and then pending status
        /// fetches. Each non-empty queue goes to its own ZoneOrGroupEnablementCommand, whose
        /// OnComplete reloads the grids through Cmnd_OnComplete. The timer is started again only
        /// when the channel is busy.
        /// </summary>
        private void ControlTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            // Flag passed for control commands; the fetch branch below passes true instead.
            bool prog = false;
            // Stopped first because the timer would otherwise keep firing every half second while
            // this tick works.
            ControlTimer.Stop();

            // if the control list still has entries and the control channel is free, send a command for them
            if(ZoneControlList != null && ZoneControlList.Count > 0 && TheComms != null) {
                if(TheComms.IsChannelBusy(ref busyreason)) {
                    ControlTimer.Start();                   // requeue
                    return;
                }

                ZoneOrGroupEnablementCommand cmnd = new ZoneOrGroupEnablementCommand(TheComms, TheConfig, ZoneControlList, prog);
                cmnd.OnComplete += Cmnd_OnComplete;
            }

            // Checked in the same tick even after a control command was created; if the channel
            // reports busy at this point, the timer is restarted and the fetch is retried half a
            // second later.
            if(ZoneFetchList != null && ZoneFetchList.Any() && TheComms != null) {
                if(TheComms.IsChannelBusy(ref busyreason)) {
                    ControlTimer.Start();                   // requeue
                    return;
                }

                // Passes true where the control branch passes prog, which is false.
                ZoneOrGroupEnablementCommand cmnd = new ZoneOrGroupEnablementCommand(TheComms, TheConfig, ZoneFetchList, true);
                cmnd.OnComplete += Cmnd_OnComplete;
            }
        }

        /// <summary>
        /// Starts a full zone status read. If a progress bar is already running it returns without
        /// restarting, so the refresh is dropped rather than retried; a busy channel restarts the
        /// timer instead.
        /// </summary>
        private void RefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            RefreshTimer.Stop();

            if(Form1.TheForm1.TheProgressBar != null && Form1.TheForm1.TheProgressBar.InProgress) {    // ignore if a progress bar is active
                return;
            }

            if(TheComms.IsChannelBusy(ref busyreason)) {
                RefreshTimer.Start();                                    // requeue
                return;
            }

            // Run on the UI thread because it creates the progress handler and replaces the shared
            // Form1 progress bar, which the other handlers check through InProgress before
            // starting work.
            Dispatcher?.BeginInvoke(new Action(() => {
                PktHandler = new Form1.SingleBarProgressHandler(Properties.Resources.Fetching_Status_Caption, "", true);
                Form1.TheForm1.TheProgressBar = new TalvoMex.CIEComms.IProgress();
                GetZoneStatus = new GetAllZoneStatus(TheComms, TheConfig, Form1.TheForm1.TheProgressBar, Properties.Resources.Fetching_ZoneDisable_Message);
                // Routes progress from the status read to the single-bar handler; completion
                // arrives in GetZoneStatus_OnComplete.
                PktHandler.ProgressHandler = GetZoneStatus.Progress;
                GetZoneStatus.OnComplete += GetZoneStatus_OnComplete;
            }));
        }

        /// <summary>
        /// Once a minute, queues every timed zone that has devices for a status fetch and starts
        /// ControlTimer to send it.
        /// </summary>
        private void OneMinuteTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e) {
            OneMinuteTimer.Stop();
            // While another operation holds the progress bar, the whole check is pushed back a
            // minute.
            if(Form1.TheForm1.TheProgressBar != null && Form1.TheForm1.TheProgressBar.InProgress) {    // ignore if a progress bar is active
                OneMinuteTimer.Start();
                return;
            }
            // Reached only when no progress bar is in progress; the bar, if any, is marked
            // complete with Success before new work is queued.
            Form1.TheForm1.TheProgressBar?.ProgressComplete("", TalvoMex.CIEComms.CompletionType.Success);

            // TheComms and the zone collections are assigned in Setup, so before Setup this tick
            // does nothing and leaves the timer stopped.
            if(TheComms != null) {
                if(TheComms.IsChannelBusy(ref busyreason)) {
                    OneMinuteTimer.Start();                                    // requeue
                    return;
                }

                foreach(Zone z in FireZones) {
                    // Only zones that have devices and are in the Timed state are queued, matching
                    // the rows that LoadZoneDisables shows with a time.
                    if(TheConfig.GetAllFireDevicesByZone(z).Count > 0 && z.Enabled.Value == EnableDisableSettings.Timed) {
                        ZoneFetchList.Enqueue(z);
                    }
                }

                foreach(Zone z in InfoZones) {
                    if(TheConfig.GetAllInfoDevicesByZone(z).Count > 0 && z.Enabled.Value == EnableDisableSettings.Timed) {
                        ZoneFetchList.Enqueue(z);
                    }
                }

                // ControlTimer is started only if there is something to fetch; OneMinuteTimer is
                // restarted either way.
                if(ZoneFetchList.Any()) {
                    ControlTimer.Start();
                }
                OneMinuteTimer.Start();
            }
        }

        /// <summary>
        /// Runs when the full status read finishes: closes the progress bar with the reported
        /// result, marks it completed, frees the progress handler and then rebuilds the grids on
        /// the UI thread.
        /// </summary>
        private void GetZoneStatus_OnComplete(TalvoMex.CIEComms.CompletionType CompletionType) {
            if(Form1.TheForm1.TheProgressBar != null) {
                Form1.TheForm1.TheProgressBar.ProgressComplete("", CompletionType);
                Form1.TheForm1.TheProgressBar.IsCompleted = true;
                if(PktHandler != null) {
                    PktHandler.Dispose();
                    PktHandler = null;
                }
            }

            Dispatcher?.BeginInvoke(new Action(() => UpdateView()));
        }

        /// <summary>
        /// Both arguments are required; a null raises TELLERAError. TheConfig must be assigned
        /// before KillTimer, which reads the zone list from it. KillTimer also detaches
        /// ControlTimer_Elapsed, which the constructor attached. Re-attaching it here leaves
        /// exactly one subscription, however often Setup is called.
        /// </summary>
        public void Setup(Configuration _TheConfig, ICommsStream _TheComms) {
            TheConfig = _TheConfig ?? throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_PROJECT);

            TheComms = _TheComms ?? throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_NO_COMMS_STREAM);

            KillTimer();

            ControlTimer.Elapsed += ControlTimer_Elapsed;

            FireZones = TheConfig.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
            InfoZones = TheConfig.Zones.ListOnlyEditable(Zone.ZoneType.Info);

            // Only zones with at least one fire device get the handler; removing before adding
            // keeps one subscription per zone across repeated Setup calls.
            foreach(var zone in FireZones) {
                if(TheConfig.GetAllFireDevicesByZone(zone).Count > 0) {
                    zone.RemoveDisableControlHandler(zn_ZoneEnableEvent);
                    zone.SetDisableControlHandler(zn_ZoneEnableEvent);
                }
            }

            // Same for info zones, counted by info devices.
            foreach(var zone in InfoZones) {
                if(TheConfig.GetAllInfoDevicesByZone(zone).Count > 0) {
                    zone.RemoveDisableControlHandler(zn_ZoneEnableEvent);
                    zone.SetDisableControlHandler(zn_ZoneEnableEvent);
                }
            }

            // Fresh lists are created here and then filled in place by LoadZoneDisables before
            // being bound.
            FireZoneData = new List<ZoneDisableEnable>();
            InfoZoneData = new List<ZoneDisableEnable>();

            LoadZoneDisables(FireZones, FireZoneData, Zone.ZoneType.Fire);
            FireZoneGridView.ItemsSource = FireZoneData;
            SetupZoneGrid(FireZoneGridView);
            // Index 0 is the header row that LoadZoneDisables adds first.
            FireZoneGridView.SelectedIndex = 0;

            LoadZoneDisables(InfoZones, InfoZoneData, Zone.ZoneType.Info);
            InfoZoneGridView.ItemsSource = InfoZoneData;
            SetupZoneGrid(InfoZoneGridView);
            InfoZoneGridView.SelectedIndex = 0;

            // Starts the first status read from the panel; until it completes, the grids show what
            // TheConfig holds.
            RefreshTimer.Start();
        }

        /// <summary>
        /// Called after a full status read: re-reads the zone collections, builds new row lists and
        /// rebuilds both grids, columns included. Unlike UpdateZoneData it leaves the cursor and
        /// busy state alone.
        /// </summary>
        private void UpdateView() {
            FireZones = TheConfig.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
            InfoZones = TheConfig.Zones.ListOnlyEditable(Zone.ZoneType.Info);
            FireZoneData = new List<ZoneDisableEnable>();
            InfoZoneData = new List<ZoneDisableEnable>();

            LoadZoneDisables(FireZones, FireZoneData, Zone.ZoneType.Fire);
            FireZoneGridView.ItemsSource = FireZoneData;
            SetupZoneGrid(FireZoneGridView);

            LoadZoneDisables(InfoZones, InfoZoneData, Zone.ZoneType.Info);
            InfoZoneGridView.ItemsSource = InfoZoneData;
            SetupZoneGrid(InfoZoneGridView);
        }

        /// <summary>
        /// Fills ZoneListData with a header row followed by one row per zone in ZoneList that has
        /// devices of ZoneType; zones without devices are left out, so row numbers stay
        /// consecutive. Example: zones A with 3 devices, B with 0 and C with 1 give row 1 header,
        /// row 2 A, row 3 C.
        /// </summary>
        private void LoadZoneDisables(Collection<Zone> ZoneList, List<ZoneDisableEnable> ZoneListData, Zone.ZoneType ZoneType) {
            ZoneDisableEnable dItem;
            int rownum = 1;
            // Cleared in place because the callers bind this same list object as ItemsSource after
            // the call.
            if(ZoneListData != null) {
                ZoneListData.Clear();
            }
            else {
                ZoneListData = new List<ZoneDisableEnable>();
            }

            //add header object
            dItem = new ZoneDisableEnable {
                ZoneText = Properties.Resources.ZoneDisableEdit_Zone,
                LocationText = Properties.Resources.ZoneDisableEdit_ZoneName,
                StatusText = Properties.Resources.Zone_Status,
                TimerValue = Properties.Resources.Time_Delay,
                RowNumber = rownum++,
                IsHeader = true,
                RowHeight = 25,
                ShowIndEnable = true,
                ShowAllEnable = true
            };
            // The header row takes row number 1 and shows both enable columns; the cell widgets
            // show their titles on rows where IsHeader is true.
            ZoneListData.Add(dItem);

            foreach(Zone z in ZoneList) {
                // Set from the device count for the zone's type; for any ZoneType other than Fire
                // or Info it stays false and the zone is skipped.
                bool AllAssigned = false;
                switch(ZoneType) {
                    case Zone.ZoneType.Fire:
                        if(TheConfig.GetAllFireDevicesByZone(z).Count > 0) {
                            AllAssigned = true;
                        }
                        else {
                            AllAssigned = false;
                        }
                        break;
                    case Zone.ZoneType.Info:
                        if(TheConfig.GetAllInfoDevicesByZone(z).Count > 0) {
                            AllAssigned = true;
                        }
                        else {
                            AllAssigned = false;
                        }
                        break;
                }
                if(AllAssigned) {
                    // Count is 1 only while just the header is in the list, so only the first zone
                    // row gets the whole ZoneList and shows the enable-all control; later rows get
                    // only their own zone and hide it.
                    if(ZoneListData.Count == 1) {
                        dItem = new ZoneDisableEnable(z, ZoneList) {
                            RowNumber = rownum++,
                            ShowAllEnable = true
                        };
                    }
                    else {
                        dItem = new ZoneDisableEnable(z) {
                            RowNumber = rownum++,
                            ShowAllEnable = false
                        };
                    }

                    dItem.ZoneText = z.ID.ToString();
                    dItem.LocationText = z.ZoneName.ToString();
                    dItem.StatusText = z.Enabled.Description;
                    // Only Timed zones show a time: "--:--" when no time is set, otherwise hours
                    // and minutes, so 1 h 30 min shows as 01:30. Enabled and disabled zones show
                    // an empty cell.
                    if(z.Enabled.Value == EnableDisableSettings.Timed) {
                        if(z.DisableTime == TimeSpan.Zero) {
                            dItem.TimerValue = "--:--";
                        }
                        else {
                            dItem.TimerValue = z.DisableTime.ToString(@"hh\:mm");
                        }
                    }
                    else {
                        dItem.TimerValue = "";
                    }
                    dItem.IsHeader = false;
                    dItem.RowHeight = 25;
                    dItem.ShowIndEnable = true;
                    ZoneListData.Add(dItem);
                }
            }
        }

        /// <summary>
        /// Called by a zone when its disable control changes. A Timed request opens a dialog to
        /// choose the time, and the zone is queued only once that is confirmed; any other state is
        /// queued at once and sent by ControlTimer. The wait cursor set here is put back by
        /// UpdateZoneData or by the dialog's cancel and zero-time paths.
        /// </summary>
        private void zn_ZoneEnableEvent(Zone TheZone) {
            Dispatcher?.BeginInvoke(new Action(() => {
                Cursor = Cursors.Wait;
            }));

            if(ZoneControlList != null) {
                DisableZone = TheZone;
                if(TheZone.Enabled.Value == EnableDisableSettings.Timed) {
                    if(TimeDelayMessageBox != null) {
                        TimeDelayMessageBox = null;
                    }
                    TimeDelayMessageBox = new TELLERAMessageBox(TheConfig,
                                    Properties.Resources.ZoneDisable_TimeSpan,
                                    TELLERAMessageBox.MessageBoxButtons.OKCancel,
                                    Properties.Resources.PointDisable_DisableTime,
                                    false, true, null, null, false, true);
                    // In HourMin mode the dialog value carries hours in its minutes field and
                    // minutes in its seconds field, as loaded below and read back in
                    // TimeDelayMessageBox_OnClick.
                    TimeDelayMessageBox.DelayTimer.TimeType = DelayTimerControl2.TimeSettingType.HourMin;
                    TimeDelayMessageBox.OnClick += TimeDelayMessageBox_OnClick;

                    // With that encoding, a maximum of 24 minutes caps the entry at 24 hours, and
                    // a granularity of 10 seconds steps the entry by 10 minutes.
                    TimeDelayMessageBox.DelayTimer.MaxTimeValue = TimeSpan.FromMinutes(24);
                    TimeDelayMessageBox.DelayTimer.Granularity = TimeSpan.FromSeconds(10);
                    // Preloads the zone's current time shifted down one unit, so a DisableTime of
                    // 02:30 becomes a dialog value of 0:02:30.
                    TimeDelayMessageBox.DelayTimer.TimeValue = new TimeSpan(0, DisableZone.DisableTime.Hours, DisableZone.DisableTime.Minutes);
                }
                else {
                    ZoneControlList.Enqueue(TheZone);
                    StartControlTimer();
                }
            }
        }

        /// <summary>
        /// Handles the time dialog for DisableZone. OK with a non-zero time queues the zone; OK
        /// with zero time, or Cancel, leaves the zone unsent and sets its grid row back to Enabled
        /// on the UI thread.
        /// </summary>
        private void TimeDelayMessageBox_OnClick(TELLERAMessageBox.DialogResult Result) {
            switch(Result) {
                case TELLERAMessageBox.DialogResult.OK:
                    // Shifts the dialog value back up one unit, so a value of 0:02:30 gives a
                    // DisableTime of 02:30:00.
                    DisableZone.DisableTime = new TimeSpan(TimeDelayMessageBox.DelayTimer.TimeValue.Minutes, TimeDelayMessageBox.DelayTimer.TimeValue.Seconds, 0);
                    if(DisableZone.DisableTime > TimeSpan.Zero) {
                        ZoneControlList.Enqueue(DisableZone);
                        StartControlTimer();
                    }
                    else {  // reset the zone to enabled if no time is specified and OK pressed
                        Dispatcher?.BeginInvoke(new Action(() => {
                            Cursor = Cursors.Arrow;
                            // Finds the row by ShortName in the list for the zone's type; rows
                            // without a zone are skipped.
                            ZoneDisableEnable zred = (DisableZone.TheType == Zone.ZoneType.Fire ? FireZoneData : InfoZoneData).Cast<ZoneDisableEnable>().Where(zde => zde.TheZone != null && zde.TheZone.ShortName == DisableZone.ShortName).FirstOrDefault();
                            if(zred != null) {
                                zred.ZoneEnableIndiv = EnableDisableSettings.Enabled;
                            }
                        }));
                    }
                    break;

                case TELLERAMessageBox.DialogResult.Cancel:
                    Dispatcher?.BeginInvoke(new Action(() => {
                        Cursor = Cursors.Arrow;
                        ZoneDisableEnable zred = (DisableZone.TheType == Zone.ZoneType.Fire ? FireZoneData : InfoZoneData).Cast<ZoneDisableEnable>().Where(zde => zde.TheZone != null && zde.TheZone.ShortName == DisableZone.ShortName).FirstOrDefault();
                        if(zred != null) {
                            zred.ZoneEnableIndiv = EnableDisableSettings.Enabled;
                        }
                    }));
                    break;
            }
        }

        /// <summary>
        /// Public way to request a full status read; it runs on the next RefreshTimer tick, half a
        /// second later, subject to the same progress and busy checks.
        /// </summary>
        public void RefreshZoneStatus() {
            RefreshTimer.Start();
        }

        /// <summary>
        /// Raised when an enablement command completes, which may be off the UI thread, so the grid
        /// reload is posted to the Dispatcher.
        /// </summary>
        private void Cmnd_OnComplete() {
            Dispatcher?.BeginInvoke(new UpdateZoneDataDelegate(UpdateZoneData));
        }

        public delegate void UpdateZoneDataDelegate();
        /// <summary>
        /// Reloads both grids from the zone collections already held, clearing the lists in place
        /// and forcing a refresh, then restores the arrow cursor set by zn_ZoneEnableEvent. Unlike
        /// UpdateView it keeps the existing columns, and it touches controls directly, so it must
        /// run on the UI thread.
        /// </summary>
        public void UpdateZoneData() {
            SELTETIA.UiServices.SetBusyState();

            FireZoneData.Clear();
            LoadZoneDisables(FireZones, FireZoneData, Zone.ZoneType.Fire);
            FireZoneGridView.ItemsSource = FireZoneData;
            FireZoneGridView.Items.Refresh();

            InfoZoneData.Clear();
            LoadZoneDisables(InfoZones, InfoZoneData, Zone.ZoneType.Info);
            InfoZoneGridView.ItemsSource = InfoZoneData;
            InfoZoneGridView.Items.Refresh();

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Builds cell styles and columns in code and applies them to one grid; called for each
        /// grid by Setup and UpdateView. Columns, left to right: icon, zone number, zone name,
        /// status, time delay, individual enable, enable all.
        /// </summary>
        private void SetupZoneGrid(DataGrid TheDataGrid) {
            //style rows
            Style RowStyle = new Style();
            RowStyle.Setters.Add(new Setter(HorizontalAlignmentProperty, HorizontalAlignment.Stretch));       // align the column horizontally
            RowStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));       // align the column contents horizontally
            RowStyle.TargetType = typeof(DataGridCell);

            //Styles for header row
            DataTrigger dt_ishdr1 = new DataTrigger {
                Binding = new Binding("IsHeader") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = true
            };

            // Header cells in the text columns are bold and stretched vertically.
            Setter setHeaderFontWeight1 = new Setter {
                Property = Control.FontWeightProperty,
                Value = FontWeights.Bold
            };
            dt_ishdr1.Setters.Add(setHeaderFontWeight1);

            Setter setvrtaln = new Setter() {
                Property = DataGridCell.VerticalAlignmentProperty,
                Value = VerticalAlignment.Stretch
            };
            dt_ishdr1.Setters.Add(setvrtaln);

            RowStyle.Triggers.Add(dt_ishdr1);

            // Shows the individual enable widget only on rows with ShowIndEnable; Hidden keeps the
            // cell's space so the layout doesn't shift.
            Style dgtIndivEnableStyle = new Style {
                TargetType = typeof(DataGridCell)
            };
            DataTrigger dtie1 = new DataTrigger {
                Binding = new Binding("ShowIndEnable") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = true
            };
            Setter setvisible1 = new Setter {
                Property = Control.VisibilityProperty,
                Value = Visibility.Visible
            };
            dtie1.Setters.Add(setvisible1);
            dgtIndivEnableStyle.Triggers.Add(dtie1);

            DataTrigger dtie2 = new DataTrigger {
                Binding = new Binding("ShowIndEnable") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = false
            };
            Setter setvisible2 = new Setter {
                Property = Control.VisibilityProperty,
                Value = Visibility.Hidden
            };
            dtie2.Setters.Add(setvisible2);
            dgtIndivEnableStyle.Triggers.Add(dtie2);

            // Same for the enable-all widget, which LoadZoneDisables turns on only for the header
            // and the first zone row.
            Style dgtAllEnableStyle = new Style {
                TargetType = typeof(DataGridCell)
            };
            DataTrigger dtae1 = new DataTrigger {
                Binding = new Binding("ShowAllEnable") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = true
            };
            Setter setvisible3 = new Setter {
                Property = Control.VisibilityProperty,
                Value = Visibility.Visible
            };
            dtae1.Setters.Add(setvisible3);
            dgtAllEnableStyle.Triggers.Add(dtae1);

            DataTrigger dtae2 = new DataTrigger {
                Binding = new Binding("ShowAllEnable") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = false
            };
            Setter setvisible4 = new Setter {
                Property = Control.VisibilityProperty,
                Value = Visibility.Hidden
            };
            dtae2.Setters.Add(setvisible4);
            dgtAllEnableStyle.Triggers.Add(dtae2);

            //styles for textblocks
            Style RightAlignTBStyle = new Style(typeof(TextBlock));
            // Left-aligned, wrapping text for the zone name column.
            RightAlignTBStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left));
            RightAlignTBStyle.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            RightAlignTBStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));

            Style TimeTBStyle = new Style(typeof(TextBlock));
            // Centred, wrapping text for the zone number and time delay columns.
            TimeTBStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center));
            TimeTBStyle.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            TimeTBStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));

            //styles for cells
            Style CenterCellStyle = new Style(typeof(DataGridCell));
            // Half-opaque (alpha 127 of 255) orange used for both disabled and timed status cells.
            SolidColorBrush scb01 = new SolidColorBrush(new Color {
                A = 127,
                R = 255,
                G = 165,
                B = 0
            });

            CenterCellStyle.Setters.Add(new Setter(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch));
            CenterCellStyle.Setters.Add(new Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Stretch));
            CenterCellStyle.Setters.Add(new Setter(TextBlock.TextWrappingProperty, TextWrapping.Wrap));

            DataTrigger dtIsHeaderTC = new DataTrigger {
                Binding = new Binding("IsHeader") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = true
            };
            dtIsHeaderTC.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
            CenterCellStyle.Triggers.Add(dtIsHeaderTC);

            // The status cell colour is chosen by matching StatusText against localized resource
            // strings, so a zone's Enabled.Description must equal one of these texts for a colour
            // to apply.
            DataTrigger dt_TCe1 = new DataTrigger {
                Binding = new Binding("StatusText") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = Properties.Resources.EnabledButton_Text
            };
            dt_TCe1.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.PaleGreen));
            CenterCellStyle.Triggers.Add(dt_TCe1);

            DataTrigger dt_TCd1 = new DataTrigger {
                Binding = new Binding("StatusText") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = Properties.Resources.DisabledButton_Text
            };
            dt_TCd1.Setters.Add(new Setter(Control.BackgroundProperty, scb01));
            CenterCellStyle.Triggers.Add(dt_TCd1);

            DataTrigger dt_TCt1 = new DataTrigger {
                Binding = new Binding("StatusText") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = Properties.Resources.SystemOptions_Timed
            };
            dt_TCt1.Setters.Add(new Setter(Control.BackgroundProperty, scb01));
            CenterCellStyle.Triggers.Add(dt_TCt1);

            // Added last so that, where a status trigger also matches, the header's WhiteSmoke
            // background wins: when two triggers set the same property, WPF applies the later one.
            DataTrigger dt_hdrcell = new DataTrigger {
                Binding = new Binding("IsHeader") {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                },
                Value = true
            };
            dt_hdrcell.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.WhiteSmoke));
            CenterCellStyle.Triggers.Add(dt_hdrcell);

            //configure grid
            TheDataGrid.AutoGenerateColumns = false;

            // Clears the columns from earlier calls so repeated setup doesn't stack duplicates.
            while(TheDataGrid.Columns.Count > 0) {
                TheDataGrid.Columns.RemoveAt(0);
            }

            Binding ZoneTextB = new Binding("ZoneText");
            Binding LocationTextB = new Binding("LocationText");
            Binding StatusTextB = new Binding("StatusText");
            Binding TimerValueB = new Binding("TimerValue");
            Binding RowNShowB = new Binding("RowNumber");
            Binding ShowHeaderB = new Binding("IsHeader") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            // Two-way, so a change in the widget is written back to ZoneEnableIndiv on the row
            // through EnabledDisabledTimedConverter.
            Binding ZoneEnableIndivB = new Binding("ZoneEnableIndiv") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new EnabledDisabledTimedConverter()
            };
            Binding ZoneEnableAllB = new Binding("ZoneEnableAll") {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new EnabledDisabledTimedConverter()
            };

            DataGridTextColumn tcol;
            DataGridTemplateColumn tempcol;
            DataTemplate TheDataTemplate;

            //icon column
            tempcol = new DataGridTemplateColumn();
            TheDataTemplate = new DataTemplate();
            tempcol.CellTemplate = TheDataTemplate;

            // Icon column bound to DeviceIconPath, DataDescription, RowHeight and IsHeader on the
            // row object.
            FrameworkElementFactory ProgressHeader = new FrameworkElementFactory(typeof(PanelDisableIcon));
            ProgressHeader.SetBinding(PanelDisableIcon.IconPathProperty, new Binding("DeviceIconPath"));
            ProgressHeader.SetBinding(PanelDisableIcon.DescriptionProperty, new Binding("DataDescription"));
            ProgressHeader.SetBinding(PanelDisableIcon.RowHeightProperty, new Binding("RowHeight"));
            ProgressHeader.SetBinding(PanelDisableIcon.IsHeaderProperty, new Binding("IsHeader"));
            TheDataTemplate.VisualTree = ProgressHeader;

            tempcol.Width = 10;
            TheDataGrid.Columns.Add(tempcol);

            //zone number
            tcol = new DataGridTextColumn {
                IsReadOnly = true
            };
            tcol.Binding = ZoneTextB;
            tcol.Width = 100;
            tcol.ElementStyle = TimeTBStyle;
            tcol.CellStyle = RowStyle;
            tcol.CanUserSort = false;                                  // disable sorting
            TheDataGrid.Columns.Add(tcol);

            //zonename
            tcol = new DataGridTextColumn {
                IsReadOnly = true
            };
            tcol.Binding = LocationTextB;
            tcol.Width = 300;
            tcol.ElementStyle = RightAlignTBStyle;
            tcol.CellStyle = RowStyle;
            tcol.CanUserSort = false;
            TheDataGrid.Columns.Add(tcol);

            //status label
            tempcol = new DataGridTemplateColumn();
            // Status cell shows StatusText, with its title visible on the header row.
            FrameworkElementFactory SetLabelText = new FrameworkElementFactory(typeof(TELLERA_UI_TextBox));
            TheDataTemplate = new DataTemplate();
            tempcol.CellTemplate = TheDataTemplate;
            tempcol.Width = 90;
            tempcol.CanUserSort = false;
            TheDataTemplate.VisualTree = SetLabelText;
            SetLabelText.SetBinding(TELLERA_UI_TextBox.SetValueProperty, StatusTextB);
            SetLabelText.SetBinding(TELLERA_UI_TextBox.TitleVisibilityProperty, ShowHeaderB);
            SetLabelText.SetBinding(TELLERA_UI_TextBox.RowNumberProperty, RowNShowB);
            SetLabelText.SetValue(TELLERA_UI_TextBox.TitleProperty, Properties.Resources.Device_Status);
            tempcol.CellStyle = CenterCellStyle;
            TheDataGrid.Columns.Add(tempcol);

            //Time Delay Column
            tcol = new DataGridTextColumn {
                IsReadOnly = true
            };
            tcol.Binding = TimerValueB;
            tcol.Width = 85;
            tcol.ElementStyle = TimeTBStyle;
            tcol.CellStyle = RowStyle;
            tcol.CanUserSort = false;
            TheDataGrid.Columns.Add(tcol);

            //Controls
            tempcol = new DataGridTemplateColumn();
            // Individual enable widget, bound two-way to ZoneEnableIndiv on the row.
            FrameworkElementFactory SetZoneEnableIndivButton = new FrameworkElementFactory(typeof(DeviceDisableWidget2));
            TheDataTemplate = new DataTemplate();
            tempcol.CellTemplate = TheDataTemplate;
            tempcol.Width = 140;
            tempcol.CanUserSort = false;
            TheDataTemplate.VisualTree = SetZoneEnableIndivButton;
            SetZoneEnableIndivButton.SetBinding(DeviceDisableWidget2.SetValueProperty, ZoneEnableIndivB);
            SetZoneEnableIndivButton.SetValue(DeviceDisableWidget2.TextProperty, Properties.Resources.GroupEditor_Enabled);
            SetZoneEnableIndivButton.SetValue(DeviceDisableWidget2.TitleProperty, Properties.Resources.Device_Edit_042);
            SetZoneEnableIndivButton.SetBinding(DeviceDisableWidget2.TitleVisibilityProperty, ShowHeaderB);
            tempcol.CellStyle = dgtIndivEnableStyle;
            TheDataGrid.Columns.Add(tempcol);

            tempcol = new DataGridTemplateColumn();
            // Enable-all widget, bound two-way to ZoneEnableAll on the row.
            FrameworkElementFactory SetZoneEnableAllButton = new FrameworkElementFactory(typeof(DeviceDisableWidget));
            TheDataTemplate = new DataTemplate();
            tempcol.CellTemplate = TheDataTemplate;
            tempcol.Width = 140;
            tempcol.CanUserSort = false;
            TheDataTemplate.VisualTree = SetZoneEnableAllButton;
            SetZoneEnableAllButton.SetBinding(DeviceDisableWidget.SetValueProperty, ZoneEnableAllB);
            SetZoneEnableAllButton.SetValue(DeviceDisableWidget.TextProperty, Properties.Resources.GroupEditor_Enabled);
            SetZoneEnableAllButton.SetValue(DeviceDisableWidget.TitleProperty, Properties.Resources.Device_Edit_043);
            SetZoneEnableAllButton.SetBinding(DeviceDisableWidget.TitleVisibilityProperty, ShowHeaderB);
            tempcol.CellStyle = dgtAllEnableStyle;
            TheDataGrid.Columns.Add(tempcol);
        }

        /// <summary>
        /// Stops ControlTimer and detaches its handler, then detaches zn_ZoneEnableEvent from every
        /// editable zone, whether or not it has devices. RefreshTimer and OneMinuteTimer keep
        /// running.
        /// </summary>
        public void KillTimer() {
            if(ControlTimer != null) {
                ControlTimer.Stop();
                ControlTimer.Elapsed -= ControlTimer_Elapsed;
            }
            FireZones = TheConfig.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
            InfoZones = TheConfig.Zones.ListOnlyEditable(Zone.ZoneType.Info);
            foreach(var zone in FireZones) {
                zone.RemoveDisableControlHandler(zn_ZoneEnableEvent);
            }
            foreach(var zone in InfoZones) {
                zone.RemoveDisableControlHandler(zn_ZoneEnableEvent);
            }
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            // Index 1 shows the info title; 0 and any other index show the fire title.
            switch(((TabControl)sender).SelectedIndex) {
                case 0:
                default:
                    ZonePageTitle.Content = Properties.Resources.PanelFireZoneDisable_Title;
                    break;
                case 1:
                    ZonePageTitle.Content= Properties.Resources.PanelInfoZoneDisable_Title;
                    break;
            }
        }

        /// <summary>
        /// Clears each selection as soon as it is made, so grid cells don't stay highlighted.
        /// </summary>
        private void FireZoneGridView_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            FireZoneGridView.UnselectAllCells();
        }

        /// <summary>
        /// Same as the fire grid: selections are cleared as soon as they are made.
        /// </summary>
        private void InfoZoneGridView_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e) {
            InfoZoneGridView.UnselectAllCells();
        }
    }
}
