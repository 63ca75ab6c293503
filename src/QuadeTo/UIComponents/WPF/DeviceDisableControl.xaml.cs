/*
 * Shows the configuration's fire and info devices in two grids with their enable, disable or
 * timed-disable state, and turns the operator's changes into enablement commands for the panel.
 * Setup fills the row lists, subscribes NewDeviceControl to each device and starts RefreshTimer.
 * RefreshTimer waits until the comms channel and the shared progress bar are idle, then builds a
 * GetAllDeviceStatus request whose completion redraws the grids through UpdateDeviceData on the
 * dispatcher. Changes wait in DevicePointControlList (zones in ZoneControlList), and ControlTimer
 * drains them into commands, retrying every half second while the channel is busy. OneMinuteTimer
 * queues a control each minute for every device in the Timed state. Setup must run before the
 * timers can do any work, and Dispose detaches the handlers and releases the timers.
 */
using TalvoMex;
using static TalvoMex.CIEComms;
using CaldaTia;
using TELLERA_System_Structure = TELLERA_System.TELLERA_System_Structure;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using SELTETIA;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for DeviceDisableControl.xaml
    /// </summary>
    public partial class DeviceDisableControl : UserControl, IDisposable  
    {
        /// <summary>
        /// These pixel widths are used twice: MeasureString wraps text to them when sizing rows in
        /// Setup, and SetupDeviceGrid uses them as the zone and location column widths. Keeping
        /// them shared makes the measured row height match the wrapped text in the column.
        /// </summary>
        private const int LOCATIONTEXTWIDTH = 250;
        private const int ZONETEXTWIDTH = 100;

        /// <summary>
        /// Both values are in milliseconds, the unit System.Timers.Timer.Interval expects.
        /// </summary>
        private const int HALF_SECOND = 500;
        private const int ONE_MINUTE  = 60000;

        private Configuration TheConfig;
        private ICommsStream TheComms;

        /// <summary>
        /// These are System.Timers.Timer instances, so Elapsed runs on a thread-pool thread and not
        /// the UI thread. Handlers therefore reach the grids only through Dispatcher.BeginInvoke.
        /// Each handler stops its own timer on entry and starts it again only when it wants another
        /// tick, so ticks of the same timer do not overlap.
        /// </summary>
        private readonly System.Timers.Timer ControlTimer;
        private readonly System.Timers.Timer RefreshTimer;
        private readonly System.Timers.Timer OneMinuteTimer;

        /// <summary>
        /// These three fields carry one timed-disable request from NewDeviceControl to
        /// TimeDelayMessageBox_OnClick. Only one request is held at a time: a second Timed request
        /// that arrives before the dialog is answered replaces the first.
        /// </summary>
        private TELLERABasicDevice DisableDevice;
        private TELLERAMessageBox TimeDelayMessageBox;
        private DevicePointControl TimedControl;

        /// <summary>
        /// Flat lists of grid rows, one entry per PointDisablesList item of every device, in device
        /// order. Each list is the ItemsSource of its grid, Setup rebuilds it, and UpdateDeviceData
        /// rewrites the status fields of its entries.
        /// </summary>
        private List<PointDisableEnable> FireDevices;
        private List<PointDisableEnable> InfoDevices;

        /// <summary>
        /// Page titles that DeviceTabControl_SelectionChanged switches between; both are empty
        /// until Setup loads them from resources.
        /// </summary>
        private string FireTitle = "";
        private string InfoTitle = "";

        /// <summary>
        /// Concurrent queues, because entries are added from timer threads as well as from device
        /// and dialog callbacks. Each queue is passed whole to the command that
        /// ControlTimer_Elapsed creates.
        /// </summary>
        private readonly ConcurrentQueue<DevicePointControl> DevicePointControlList;
        private readonly ConcurrentQueue<TELLERA_System_Structure.Zone> ZoneControlList;

        /// <summary>
        /// GetStatus holds the current status request. IsChannelBusy fills busyreason by reference.
        /// PktHandler is the progress display created for each status fetch and disposed when that
        /// fetch completes.
        /// </summary>
        private GetAllDeviceStatus GetStatus;
        private BusyReason busyreason;
        private Form1.SingleBarProgressHandler PktHandler;
        

        /// <summary>
        /// Creates the queues and the three timers. Only OneMinuteTimer starts enabled.
        /// ControlTimer waits for queued work, and RefreshTimer waits for Setup or
        /// RefreshDeviceStatus.
        /// </summary>
        public DeviceDisableControl()
        {
            this.InitializeComponent();

            this.ZoneControlList = new ConcurrentQueue<TELLERA_System_Structure.Zone>();
            this.DevicePointControlList = new ConcurrentQueue<DevicePointControl>();

            // ControlTimer is started by NewDeviceControl, the time dialog, OneMinuteTimer and
            // ZoneCmnd_OnComplete whenever they queue work.
            this.ControlTimer = new System.Timers.Timer();
            this.ControlTimer.Elapsed += this.ControlTimer_Elapsed;
            this.ControlTimer.Interval = HALF_SECOND; // tick every half second - to allow enough time to get a reply
            this.ControlTimer.Enabled = false;

            this.RefreshTimer = new System.Timers.Timer();
            this.RefreshTimer.Elapsed += this.RefreshTimer_Elapsed;
            this.RefreshTimer.Interval = HALF_SECOND; // tick every half second - to allow enough time to get a reply
            this.RefreshTimer.Enabled = false;

            this.OneMinuteTimer = new System.Timers.Timer();
            this.OneMinuteTimer.Elapsed += this.OneMinuteTimer_Elapsed;
            this.OneMinuteTimer.Interval = ONE_MINUTE; // tick every minute
            this.OneMinuteTimer.Enabled = true;
        }
        /// <summary>
        /// Zones take priority. When both queues hold entries, only a zone command is created, and
        /// the point queue waits until ZoneCmnd_OnComplete restarts the timer. A busy channel
        /// reschedules the same check 500 ms later. Without comms the method returns without
        /// restarting, so queued entries stay where they are.
        /// </summary>
        private void ControlTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.ControlTimer.Stop();
            
            if (this.ZoneControlList != null && this.ZoneControlList.Count > 0)
            {
                if (this.TheComms != null)
                {
                    // IsChannelBusy writes its reason into busyreason; only the true or false
                    // result is used here.
                    if (TheComms.IsChannelBusy(ref this.busyreason))
                    {
                        this.ControlTimer.Start();
                        return;
                    }
                    
                    ZoneOrGroupEnablementCommand ZC = new ZoneOrGroupEnablementCommand(this.TheComms, this.TheConfig, this.ZoneControlList, true);

                    ZC.OnComplete += ZoneCmnd_OnComplete;                    
                }
            }
            else if (this.DevicePointControlList != null && this.DevicePointControlList.Count > 0)
            {
                if (this.TheComms != null)
                {
                    if (TheComms.IsChannelBusy(ref this.busyreason))
                    {
                        this.ControlTimer.Start();
                        return;
                    }
                    
                    // Cmnd_OnComplete only refreshes the grids and does not restart ControlTimer,
                    // so later entries wait for the next caller that starts it.
                    PointEnablementCommand PE = new PointEnablementCommand(this.TheComms, this.TheConfig, this.DevicePointControlList);

                    PE.OnComplete += Cmnd_OnComplete;
                }
            }
        }

        /// <summary>
        /// Called after a zone command has finished sending
        /// </summary>
        private void ZoneCmnd_OnComplete()
        {
            // Restarts ControlTimer only when point controls are waiting and comms exist;
            // otherwise the control cycle stays idle until something new is queued.
            if (this.DevicePointControlList != null && this.DevicePointControlList.Count > 0)
            {
                if (this.TheComms != null)
                {
                    this.ControlTimer.Start();
                }
            }
        }

        /// <summary>
        /// Must be called before any timer can act, because every handler checks TheComms and the
        /// row lists are built here. TheConfig is assigned before the comms check, so a null stream
        /// throws TELLERAError with the configuration already stored.
        /// </summary>
        public void Setup(Configuration _TheConfig, ICommsStream _TheComms)
        {

            this.TheConfig = _TheConfig ?? throw new TELLERAError(ResultCode.ERROR_INVALID_PROJECT);
            this.TheComms = _TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);

            this.FireTitle = QuadeTo.Properties.Resources.PanelFireDeviceDisablement_Title;
            this.InfoTitle = QuadeTo.Properties.Resources.PanelInfoDeviceDisablement_Title;

            var tmpFireDevices = this.TheConfig.GetAllFireDevices(true);
            this.FireDevices = new List<PointDisableEnable>();  // clear any disable data

            foreach (TELLERABasicDevice disableDevice in tmpFireDevices)
            {
                // Removing before adding keeps a repeated Setup from leaving NewDeviceControl
                // attached twice to the same device. LoadDeviceDisable runs in between, so
                // PointDisablesList is current before it is read below.
                disableDevice.RemoveDisableControlHandler(NewDeviceControl);
                disableDevice.LoadDeviceDisable();
                disableDevice.SetDisableControlHandler(NewDeviceControl);

                foreach (PointDisableEnable input in disableDevice.PointDisablesList)
                {
                    // Only rows with RowNumber 2 are measured. RowHeight can only grow to fit the
                    // wrapped text. Example: RowHeight 30, location measuring 48 and zone
                    // measuring 32 gives 48 after the first check, and the second check leaves it
                    // at 48.
                    if (input.RowNumber == 2)
                    {
                        if (input.LocationText != null)
                        {
                            Size tmpSize = this.MeasureString(input.LocationText, LOCATIONTEXTWIDTH, TextAlignment.Left);
                            input.RowHeight = (int)tmpSize.Height > input.RowHeight ? (int)tmpSize.Height : input.RowHeight;
                        }

                        if (input.ZoneText != null)
                        {
                            Size tmpSize2 = this.MeasureString(input.ZoneText, ZONETEXTWIDTH, TextAlignment.Center);
                            input.RowHeight = (int)tmpSize2.Height > input.RowHeight ? (int)tmpSize2.Height : input.RowHeight;
                        }  
                    }
                   
                    // Every row is added, measured or not, so the grid keeps the device's
                    // PointDisablesList order.
                    this.FireDevices.Add(input);
                }
            }
            
            // ItemsSource is set before SetupDeviceGrid replaces the columns. SelectedIndex -1
            // starts the grid with no row selected.
            this.FireDeviceGridView.ItemsSource = this.FireDevices;
            this.SetupDeviceGrid(this.FireDeviceGridView);
            this.FireDeviceGridView.SelectedIndex = -1; // no selected entry

            var tmpInfoDevices = this.TheConfig.GetAllInfoDevices(true);
            this.InfoDevices = new List<PointDisableEnable>();  // clear any disable data

            foreach (TELLERABasicDevice disableDevice in tmpInfoDevices)
            {
                disableDevice.RemoveDisableControlHandler(NewDeviceControl);
                disableDevice.LoadDeviceDisable();
                disableDevice.SetDisableControlHandler(NewDeviceControl);

                foreach (PointDisableEnable input in disableDevice.PointDisablesList)
                {
                    if (input.RowNumber == 2)
                    {
                        if (input.LocationText != null)
                        {
                            Size tmpSize = this.MeasureString(input.LocationText, LOCATIONTEXTWIDTH, TextAlignment.Left);
                            input.RowHeight = (int)tmpSize.Height > input.RowHeight ? (int)tmpSize.Height : input.RowHeight;
                        }

                        if (input.ZoneText != null)
                        {
                            Size tmpSize = this.MeasureString(input.ZoneText, ZONETEXTWIDTH, TextAlignment.Center);
                            input.RowHeight = (int)tmpSize.Height > input.RowHeight ? (int)tmpSize.Height : input.RowHeight;
                        }
                    }

                    this.InfoDevices.Add(input);
                }
            }

            this.InfoDeviceGridView.ItemsSource = this.InfoDevices;
            this.SetupDeviceGrid(this.InfoDeviceGridView);
            this.InfoDeviceGridView.SelectedIndex = -1; // no selected entry

            // The first status fetch follows about 500 ms after Setup, once RefreshTimer_Elapsed
            // finds the channel idle.
            this.RefreshTimer.Start();
        }
        /// <summary>
        /// Callback that occurs when the panel status request has finished, or if the user cancelled it.
        /// </summary>
        /// <param name="CompletionType">the reason why the request finished</param>
        private void GetStatus_OnComplete(CIEComms.CompletionType CompletionType)
        {
          

            if (Form1.TheForm1.TheProgressBar != null)
            {
                Form1.TheForm1.TheProgressBar.ProgressComplete("", CIEComms.CompletionType.Success);
                Form1.TheForm1.TheProgressBar.IsCompleted = true;
                if (this.PktHandler != null)
                {
                    this.PktHandler.Dispose();
                    this.PktHandler = null;
                }

            }

            // This callback can arrive off the UI thread, so the grid update and the cursor reset
            // are queued to the control's dispatcher.
            this.Dispatcher.BeginInvoke((new Action(delegate ()
            {
                this.UpdateDeviceData();
                Cursor = Cursors.Arrow;
            })));
        }

        /// <summary>
        /// Standard dispose pattern. All the work is in Dispose(true), and the finalizer call is
        /// suppressed because nothing is left for a finalizer to do.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The device collections are fetched from the configuration again so that the
                // handlers are removed from the same devices Setup subscribed to. This reads
                // TheConfig, so it expects Setup to have run.
                Collection<TELLERABasicDevice> FireDevices = this.TheConfig.GetAllFireDevices(true);
                Collection<TELLERABasicDevice> InfoDevices = this.TheConfig.GetAllInfoDevices(true);

                if (Form1.TheForm1.TheProgressBar != null)
                {
                    // A status fetch that is still running is ended by closing the comms port and
                    // reporting Stopped, so the shared progress bar does not stay open after the
                    // control has gone.
                    if (Form1.TheForm1.TheProgressBar.InProgress)
                    {
                        if (this.TheComms != null)
                        {
                            this.TheComms.CloseCommsPort();
                        }

                        Form1.TheForm1.TheProgressBar.ProgressComplete("", CIEComms.CompletionType.Stopped);
                    }
                }

                    
                foreach (TELLERABasicDevice disableDevice in FireDevices)
                {
                    disableDevice.RemoveDisableControlHandler(NewDeviceControl);
                }

                foreach (TELLERABasicDevice disableDevice in InfoDevices)
                {
                    disableDevice.RemoveDisableControlHandler(NewDeviceControl);
                }

                // Each timer is stopped, unhooked and then disposed, so its handler cannot run on
                // the disposed control.
                if (this.ControlTimer != null)
                {
                    this.ControlTimer.Stop();
                    this.ControlTimer.Elapsed -= this.ControlTimer_Elapsed;
                    this.ControlTimer.Dispose();
                }

                if (this.RefreshTimer != null)
                {
                    this.RefreshTimer.Stop();
                    this.RefreshTimer.Elapsed -= this.RefreshTimer_Elapsed;
                    this.RefreshTimer.Dispose();
                }

                if (this.OneMinuteTimer != null)
                {
                    this.OneMinuteTimer.Stop();
                    this.OneMinuteTimer.Elapsed -= this.OneMinuteTimer_Elapsed;
                    this.OneMinuteTimer.Dispose();
                }
            }
        }

        /// <summary>
        /// Public entry point for an immediate refresh. It resets the interval to half a second and
        /// starts RefreshTimer, and RefreshTimer_Elapsed then does the fetch once the channel and
        /// progress bar are idle.
        /// </summary>
        public void RefreshDeviceStatus()
        {
            this.RefreshTimer.Interval = HALF_SECOND;
            this.RefreshTimer.Start();
        }

        /// <summary>
        /// Runs when a point command completes. The wait cursor is set and cleared inside the same
        /// dispatcher call, so it only covers the grid rebuild.
        /// </summary>
        private void Cmnd_OnComplete()
        {
            this.Dispatcher.BeginInvoke((new Action(delegate ()
            {
                Cursor = Cursors.Wait;
                this.UpdateDeviceData();
                Cursor = Cursors.Arrow;
            })));
        }

        /// <summary>
        /// When the shared progress bar is busy, this returns without restarting RefreshTimer, so
        /// that refresh is dropped; OneMinuteTimer_Elapsed retries instead. When the channel is
        /// busy, the refresh is retried after another 500 ms.
        /// </summary>
        private void RefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            this.RefreshTimer.Stop();

            if (Form1.TheForm1.TheProgressBar != null)
            {
                if (Form1.TheForm1.TheProgressBar.InProgress)
                {
                    return;
                }
            }

            // Closes any earlier, finished progress display as Success before a new one replaces
            // it below.
            Form1.TheForm1.TheProgressBar?.ProgressComplete("", CIEComms.CompletionType.Success);

            if (this.TheComms != null)
            {
                if (TheComms.IsChannelBusy(ref this.busyreason))
                {
                    this.RefreshTimer.Start();
                    return;
                }

                // The progress handler, the new shared IProgress on Form1.TheForm1 and the status
                // request are all built on the UI thread. GetStatus_OnComplete then disposes
                // PktHandler and redraws the grids.
                this.Dispatcher.BeginInvoke((new Action(delegate ()
                {
                    this.PktHandler = new Form1.SingleBarProgressHandler(QuadeTo.Properties.Resources.Fetching_Status_Caption, "", true, 30000, null, null);
                    Form1.TheForm1.TheProgressBar = new CIEComms.IProgress();
                    this.GetStatus = new GetAllDeviceStatus(this.TheComms, this.TheConfig, Form1.TheForm1.TheProgressBar, QuadeTo.Properties.Resources.Fetching_DeviceDisable_Message);
                    this.PktHandler.ProgressHandler = this.GetStatus.Progress;
                    this.GetStatus.OnComplete += new GetAllDeviceStatus.eventdelegate(GetStatus_OnComplete);
                })));       
            }               
        }
        /// <summary>
        /// Every minute, while comms exist and nothing is in progress, a control is queued for each
        /// fire and info device whose Enabled setting is Timed. Example: two timed fire devices and
        /// one timed info device queue three entries, and ControlTimer is started once.
        /// </summary>
        private void OneMinuteTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            bool tmpQueueBusy = false;
            this.OneMinuteTimer.Stop();

            if (Form1.TheForm1.TheProgressBar != null)
            {
                // An operation in progress skips this minute, and the timer is restarted for the
                // next one.
                if (Form1.TheForm1.TheProgressBar.InProgress)
                {
                    this.OneMinuteTimer.Start();
                    return;
                }
            }

            Form1.TheForm1.TheProgressBar?.ProgressComplete("", CIEComms.CompletionType.Success);

            // OneMinuteTimer is restarted only inside this branch or on an early return. If
            // TheComms is still null when a tick arrives, the minute cycle does not run again.
            if (this.TheComms != null)
            {
                if (TheComms.IsChannelBusy(ref this.busyreason))
                {
                    this.OneMinuteTimer.Start();
                    return;
                }
                
                Collection<TELLERABasicDevice> FireDevices = this.TheConfig.GetAllFireDevices(true);
                Collection<TELLERABasicDevice> InfoDevices = this.TheConfig.GetAllInfoDevices(true);

                foreach (TELLERABasicDevice disableDevice in FireDevices)
                {
                    if (disableDevice.Enabled.Value == EnableDisableSettings.Timed)
                    {
                        DevicePointControl Control = new DevicePointControl(disableDevice.Address, FireInfoType.Fire, true, true);
                        this.DevicePointControlList.Enqueue(Control);                       
                        tmpQueueBusy = true;
                    }
                }

                foreach (TELLERABasicDevice disableDevice in InfoDevices)
                {
                    if (disableDevice.Enabled.Value == EnableDisableSettings.Timed)
                    {
                        DevicePointControl Control = new DevicePointControl(disableDevice.Address, FireInfoType.Info, true, true);
                        this.DevicePointControlList.Enqueue(Control);
                        tmpQueueBusy = true;
                    }

                }

                if (tmpQueueBusy)
                {
                    this.ControlTimer.Start();
                }

                this.OneMinuteTimer.Start();
            }
        }
        /// <summary>
        /// Handler that each device calls when the operator changes its setting. A Timed request
        /// opens the time dialog and is held until it is answered. Any other request is queued at
        /// once, and ControlTimer sends it.
        /// </summary>
        private void NewDeviceControl(DevicePointControl newcontrol)
        {
            if (newcontrol.Setting != null && newcontrol.Setting.Value == EnableDisableSettings.Timed)
            {
                // The device is looked up by domain and address so its DisableTime can pre-fill
                // the dialog and receive the entered time later.
                this.DisableDevice = this.TheConfig.GetDeviceByAddress(newcontrol.Domain.Value, newcontrol.Address);
                this.TimedControl = newcontrol;

                if (this.TimeDelayMessageBox != null)
                {
                    this.TimeDelayMessageBox = null;
                }

                // The dialog answers through TimeDelayMessageBox_OnClick, which reads
                // DisableDevice and TimedControl set just above.
                this.TimeDelayMessageBox = new TELLERAMessageBox(this.TheConfig, QuadeTo.Properties.Resources.DeviceDisable_TimeSpan, TELLERAMessageBox.MessageBoxButtons.OKCancel, QuadeTo.Properties.Resources.PointDisable_DisableTime, false, true);
                this.TimeDelayMessageBox.DelayTimer.TimeType = DelayTimerControl2.TimeSettingType.HourMin;
                this.TimeDelayMessageBox.OnClick += this.TimeDelayMessageBox_OnClick;

                int tmpSecs = 0;
                int tmpHours = this.DisableDevice.DisableTime.Hours;
                int tmpMins = this.DisableDevice.DisableTime.Minutes;
                this.TimeDelayMessageBox.DelayTimer.MaxTimeValue = TimeSpan.FromMinutes(24);
                this.TimeDelayMessageBox.DelayTimer.Granularity = TimeSpan.FromSeconds(10);
                // The picker value holds hours in its minutes field and minutes in its seconds
                // field. Example: DisableTime 02:30:00 becomes 00:02:30, and
                // TimeDelayMessageBox_OnClick reverses the mapping. In this form the 24-minute
                // maximum stands for 24 hours and the 10-second granularity for 10 minutes.
                this.TimeDelayMessageBox.DelayTimer.TimeValue = new TimeSpan(tmpSecs, tmpHours, tmpMins);
              
            }
            else
            {
                if (this.TheComms != null)
                {
                    this.DevicePointControlList.Enqueue(newcontrol);
                    this.ControlTimer.Start();
                    Cursor = Cursors.Wait;
                }
            }
        }
        /// <summary>
        /// Turns the dialog answer into queued controls for the held TimedControl. Any result other
        /// than OK or Cancel queues nothing. Nothing is queued without comms.
        /// </summary>
        private void TimeDelayMessageBox_OnClick(TELLERAMessageBox.DialogResult Result)
        {
            // message returns with OK
            if (Result == TELLERAMessageBox.DialogResult.OK)
            {
                if (this.TheComms != null)
                {
                    // Reverses the picker mapping set up in NewDeviceControl. Example: a TimeValue
                    // of 00:02:30 gives DisableTime 02:30:00, which UpdateDeviceData later shows
                    // as 02:30.
                    this.DisableDevice.DisableTime = new TimeSpan(this.TimeDelayMessageBox.DelayTimer.TimeValue.Minutes, this.TimeDelayMessageBox.DelayTimer.TimeValue.Seconds, 0);

                    if (this.DisableDevice.DisableTime > TimeSpan.Zero)
                    {
                        // A positive time queues two entries in order: the timed request carrying
                        // the time for the whole device, then a plain control for the same address
                        // and domain.
                        this.TimedControl.SetTime = this.DisableDevice.DisableTime;
                        this.TimedControl.WholeDevice = true;
                        this.DevicePointControlList.Enqueue(this.TimedControl);
                        
                        DevicePointControl Control = new DevicePointControl(this.TimedControl.Address, this.TimedControl.Domain, true, true);
                        this.DevicePointControlList.Enqueue(Control);
                    }
                    else
                    {
                        // if the time entered is 0!, then make sure we don't open a device whose timer has just expired 
                        DevicePointControl Control = new DevicePointControl(this.TimedControl.Address, this.TimedControl.Domain, true, true);
                        this.DevicePointControlList.Enqueue(Control);
                    }

                    this.ControlTimer.Start();
                    Cursor = Cursors.Wait;
                }
            }
            // message returns with cancel - return to Enabled setting
            else if (Result == TELLERAMessageBox.DialogResult.Cancel)
            {
                if (this.TheComms != null)
                {
                    DevicePointControl Control = new DevicePointControl(this.TimedControl.Address, this.TimedControl.Domain, true, true);
                    this.DevicePointControlList.Enqueue(Control);
                    this.ControlTimer.Start();
                    Cursor = Cursors.Wait;
                }
            }
        }

        /// <summary>
        /// Builds the cell and text styles in code, removes any existing columns and adds seven
        /// columns in a fixed order. The order is device icon and description (210), zone (100),
        /// location (250), status (90), timer (80), the enable-all widget (140) and the individual
        /// enable widget (140). Setup calls it once for each grid.
        /// </summary>
        private void SetupDeviceGrid(DataGrid TheDataGrid)
        {
            // Style for plain text cells: stretched, centred content and not hit-testable, with
            // header rows shown in bold.
            Style CellStyle = new Style();
            CellStyle.Setters.Add(new Setter() { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            CellStyle.Setters.Add(new Setter() { Property = FrameworkElement.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch });
            CellStyle.Setters.Add(new Setter() { Property = Control.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
            CellStyle.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = false });
            CellStyle.TargetType = typeof(DataGridCell);
            DataTrigger HeaderTrigger = new DataTrigger();
            Binding HeaderTriggerBinding = new Binding("IsHeader") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            HeaderTrigger.Binding = HeaderTriggerBinding;
            HeaderTrigger.Value = true;
            HeaderTrigger.Setters.Add(new Setter() { Property = Control.FontWeightProperty, Value = FontWeights.Bold });
            HeaderTrigger.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = false });

            CellStyle.Triggers.Add(HeaderTrigger);

            // HEADER = Non-Editable Text
            Style CellStyle2 = new Style(typeof(DataGridCell));

            DataTrigger HeaderTrigger1 = new DataTrigger();
            Binding HeaderTriggerBinding1 = new Binding("ShowIndEnable") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            HeaderTrigger1.Binding = HeaderTriggerBinding1;
            HeaderTrigger1.Value = PointDisableEnable.CellControl.Button;
            HeaderTrigger1.Setters.Add(new Setter() { Property = UIElement.VisibilityProperty, Value = Visibility.Visible });
            HeaderTrigger1.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = true });
            CellStyle2.Triggers.Add(HeaderTrigger1);

            DataTrigger EnabledTrigger1 = new DataTrigger();
            Binding EnabledTriggerBinding1 = new Binding("ShowIndEnable") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            EnabledTrigger1.Binding = EnabledTriggerBinding1;
            EnabledTrigger1.Value = PointDisableEnable.CellControl.None;
            EnabledTrigger1.Setters.Add(new Setter() { Property = UIElement.VisibilityProperty, Value = Visibility.Hidden });
            EnabledTrigger1.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = false });
            CellStyle2.Triggers.Add(EnabledTrigger1);

            DataTrigger HeadTrigger2 = new DataTrigger();
            Binding HeadTriggerBinding2 = new Binding("ShowIndEnable") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            HeadTrigger2.Binding = HeadTriggerBinding2;
            HeadTrigger2.Value = PointDisableEnable.CellControl.Header;
            HeadTrigger2.Setters.Add(new Setter() { Property = UIElement.VisibilityProperty, Value = Visibility.Visible });
            HeadTrigger2.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = false });
            CellStyle2.Triggers.Add(HeadTrigger2);

            Style CellStyle3 = new Style(typeof(DataGridCell));

            DataTrigger HeaderTrigger3 = new DataTrigger();
            Binding HeaderTriggerBinding3 = new Binding("ShowAllEnable") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            HeaderTrigger3.Binding = HeaderTriggerBinding3;
            HeaderTrigger3.Value = PointDisableEnable.CellControl.Button;
            HeaderTrigger3.Setters.Add(new Setter() { Property = UIElement.VisibilityProperty, Value = Visibility.Visible });
            HeaderTrigger3.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = true });
            CellStyle3.Triggers.Add(HeaderTrigger3);

            DataTrigger EnabledTrigger3 = new DataTrigger();
            EnabledTrigger3.Binding = HeaderTriggerBinding3;
            EnabledTrigger3.Value = PointDisableEnable.CellControl.None;
            EnabledTrigger3.Setters.Add(new Setter() { Property = UIElement.VisibilityProperty, Value = Visibility.Hidden });
            EnabledTrigger3.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = false });
            CellStyle3.Triggers.Add(EnabledTrigger3);

            DataTrigger HeadTrigger3 = new DataTrigger();
            HeadTrigger3.Binding = HeaderTriggerBinding3;
            HeadTrigger3.Value = PointDisableEnable.CellControl.Header;
            HeadTrigger3.Setters.Add(new Setter() { Property = UIElement.VisibilityProperty, Value = Visibility.Visible });
            HeadTrigger3.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = false });
            CellStyle3.Triggers.Add(HeadTrigger3);

            Style ElementStyle1 = new Style(typeof(TextBlock));
            ElementStyle1.Setters.Add(new Setter() { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Left });
            ElementStyle1.Setters.Add(new Setter() { Property = FrameworkElement.VerticalAlignmentProperty, Value = VerticalAlignment.Center });
            ElementStyle1.Setters.Add(new Setter() { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            Style ElementStyle2 = new Style(typeof(TextBlock));
            ElementStyle2.Setters.Add(new Setter() { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            ElementStyle2.Setters.Add(new Setter() { Property = FrameworkElement.VerticalAlignmentProperty, Value = VerticalAlignment.Center });
            ElementStyle2.Setters.Add(new Setter() { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            Style CellStyle4 = new Style(typeof(DataGridCell));
            // Semi-transparent orange, shared by every state other than enabled so that they stand
            // out from the pale green of an enabled device.
            SolidColorBrush tmpBrush = new SolidColorBrush(new Color() { A = 127, R = 255, G = 165, B = 0 });

            CellStyle4.Setters.Add(new Setter() { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            CellStyle4.Setters.Add(new Setter() { Property = FrameworkElement.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch });
            CellStyle4.Setters.Add(new Setter() { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            DataTrigger HeaderTrigger4 = new DataTrigger();
            Binding HeaderTriggerBinding4 = new Binding("IsHeader") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            HeaderTrigger4.Binding = HeaderTriggerBinding4;
            HeaderTrigger4.Value = true;
            HeaderTrigger4.Setters.Add(new Setter() { Property = Control.FontWeightProperty, Value = FontWeights.Bold });
            CellStyle4.Triggers.Add(HeaderTrigger4);

            DataTrigger HeaderTrigger5 = new DataTrigger();
            Binding HeaderTriggerBinding5 = new Binding("ShowCell") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            HeaderTrigger5.Binding = HeaderTriggerBinding5;
            HeaderTrigger5.Value = PointDisableEnable.CellControl.None;
            HeaderTrigger5.Setters.Add(new Setter() { Property = UIElement.VisibilityProperty, Value = Visibility.Hidden });
            CellStyle4.Triggers.Add(HeaderTrigger5);

            // Status colouring compares StatusText with the localised resource strings, so it only
            // applies when UpdateDeviceData sets StatusText from a description that matches one of
            // those strings exactly.
            DataTrigger EnabledTrigger4 = new DataTrigger();
            Binding EnabledTriggerBinding4 = new Binding("StatusText") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            EnabledTrigger4.Binding = EnabledTriggerBinding4;
            EnabledTrigger4.Value = QuadeTo.Properties.Resources.EnabledButton_Text;
            EnabledTrigger4.Setters.Add(new Setter() { Property = Control.BackgroundProperty, Value = Brushes.PaleGreen });
            CellStyle4.Triggers.Add(EnabledTrigger4);

            DataTrigger DisabledTrigger4 = new DataTrigger();
            DisabledTrigger4.Binding = EnabledTriggerBinding4;
            DisabledTrigger4.Value = QuadeTo.Properties.Resources.DisabledButton_Text;
            DisabledTrigger4.Setters.Add(new Setter() { Property = Control.BackgroundProperty, Value = tmpBrush });
            CellStyle4.Triggers.Add(DisabledTrigger4);

            DataTrigger TimedTrigger4 = new DataTrigger();
            TimedTrigger4.Binding = EnabledTriggerBinding4;
            TimedTrigger4.Value = QuadeTo.Properties.Resources.SystemOptions_Timed;
            TimedTrigger4.Setters.Add(new Setter() { Property = Control.BackgroundProperty, Value = tmpBrush });
            CellStyle4.Triggers.Add(TimedTrigger4);

            DataTrigger PartialTrigger4 = new DataTrigger();
            PartialTrigger4.Binding = EnabledTriggerBinding4;
            PartialTrigger4.Value = QuadeTo.Properties.Resources.SystemOptions_Partial;
            PartialTrigger4.Setters.Add(new Setter() { Property = Control.BackgroundProperty, Value = tmpBrush });
            CellStyle4.Triggers.Add(PartialTrigger4);

            DataTrigger ZonalTrigger4 = new DataTrigger();
            ZonalTrigger4.Binding = EnabledTriggerBinding4;
            ZonalTrigger4.Value = QuadeTo.Properties.Resources.SystemOptions_Zonal;
            ZonalTrigger4.Setters.Add(new Setter() { Property = Control.BackgroundProperty, Value = tmpBrush });
            CellStyle4.Triggers.Add(ZonalTrigger4);

            // This trigger is added last, so in a header row its WhiteSmoke background wins over
            // any status colour triggered above it.
            DataTrigger HeaderTrigger6 = new DataTrigger();
            Binding HeaderTriggerBinding6 = new Binding("IsHeader") { Mode = BindingMode.Default, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            HeaderTrigger6.Binding = HeaderTriggerBinding6;
            HeaderTrigger6.Value = true;
            HeaderTrigger6.Setters.Add(new Setter() { Property = Control.BackgroundProperty, Value = Brushes.WhiteSmoke });
            CellStyle4.Triggers.Add(HeaderTrigger6);

            Style HeaderElementStyle = new Style(typeof(TextBlock));
            HeaderElementStyle.Setters.Add(new Setter() { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            HeaderElementStyle.Setters.Add(new Setter() { Property = FrameworkElement.VerticalAlignmentProperty, Value = VerticalAlignment.Bottom });
            HeaderElementStyle.Setters.Add(new Setter() { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });
            HeaderElementStyle.Setters.Add(new Setter() { Property = Control.FontWeightProperty, Value = FontWeights.Bold });

            Style CellStyle5 = new Style(typeof(DataGridCell));
            CellStyle5.Setters.Add(new Setter() { Property = FrameworkElement.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            CellStyle5.Setters.Add(new Setter() { Property = Control.FontWeightProperty, Value = FontWeights.SemiBold });

            Style CellStyle6 = new Style(typeof(DataGridCell));
            CellStyle6.Setters.Add(new Setter() { Property = UIElement.IsHitTestVisibleProperty, Value = false });
            
            // remove any old columns first
            while (TheDataGrid.Columns.Count > 0)
            {
                // Columns are removed so that calling this again on the same grid does not append
                // a second set.
                TheDataGrid.Columns.RemoveAt(0);
            }

            // this turns off the automatically generate first columns        
            TheDataGrid.AutoGenerateColumns = false;

            Binding DeviceIconBinding = new Binding("DeviceIconPath") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };
            Binding DescriptionBinding = new Binding("DataDescription") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };

            Binding RowHeightBinding = new Binding("RowHeight");
            Binding RowNumberBinding = new Binding("RowNumber");
            Binding DeviceSuperZoneBinding = new Binding("LocationText");
            Binding DeviceZoneBinding = new Binding("ZoneText");

            Binding StatusBinding = new Binding("StatusText");
            Binding TimerBinding = new Binding("TimerValue");
            // Both widget columns pass their values through EnabledDisabledTimedConverter in both
            // directions, so a change made in a widget is written back to the row's
            // Individual_EnDis or EnableAll.
            Binding EnableSegRadBinding = new Binding("Individual_EnDis") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new EnabledDisabledTimedConverter()};
            Binding EnableDisSegRadBinding = new Binding("EnableAll") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new EnabledDisabledTimedConverter() };

            Binding HeaderRowBinding = new Binding("IsHeader") { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged };


            // The icon cell is read-only. Its height follows the row's RowHeight, which Setup may
            // have enlarged to fit wrapped text.
            DataGridTemplateColumn DeviceColumnDevice = new DataGridTemplateColumn() { CellStyle = CellStyle5, IsReadOnly = true };
            DataTemplate TemplateDevice = new DataTemplate();
            DeviceColumnDevice.CellTemplate = TemplateDevice;
            DescriptionBinding.Mode = BindingMode.TwoWay;
            DescriptionBinding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            FrameworkElementFactory DisplayTextDevice = new FrameworkElementFactory(typeof(PanelDisableIcon));
            DisplayTextDevice.SetBinding(PanelDisableIcon.IconPathProperty, DeviceIconBinding);
            DisplayTextDevice.SetValue(PanelDisableIcon.DescriptionProperty, DescriptionBinding);
            DisplayTextDevice.SetBinding(PanelDisableIcon.RowHeightProperty, RowHeightBinding);   
            TemplateDevice.VisualTree = DisplayTextDevice;          
            DeviceColumnDevice.Width = 210;
            TheDataGrid.Columns.Add(DeviceColumnDevice);

            DataGridTextColumn DeviceColumnSuper = new DataGridTextColumn() { IsReadOnly = true };
            DeviceColumnSuper.Binding = DeviceZoneBinding;
            DeviceColumnSuper.Width = new DataGridLength(ZONETEXTWIDTH);
            DeviceColumnSuper.ElementStyle = ElementStyle2;
            DeviceColumnSuper.CellStyle = CellStyle;
            DeviceColumnSuper.CanUserSort = false;
            TheDataGrid.Columns.Add(DeviceColumnSuper);

            DataGridTextColumn DeviceColumnLoop1 = new DataGridTextColumn() { IsReadOnly = true };
            DeviceColumnLoop1.Binding = DeviceSuperZoneBinding;
            DeviceColumnLoop1.Width = new DataGridLength(LOCATIONTEXTWIDTH);
            DeviceColumnLoop1.ElementStyle = ElementStyle1;
            DeviceColumnLoop1.CellStyle = CellStyle;
            DeviceColumnLoop1.CanUserSort = false;
            TheDataGrid.Columns.Add(DeviceColumnLoop1);
            
            DataGridTemplateColumn DeviceColumn2 = new DataGridTemplateColumn();
            FrameworkElementFactory DisplayText2 = new FrameworkElementFactory(typeof(TELLERA_UI_TextBox));
            DataTemplate Template2 = new DataTemplate();
            DeviceColumn2.CellTemplate = Template2;
            DeviceColumn2.Width = new DataGridLength(90d);
            DeviceColumn2.CanUserSort = false;
            Template2.VisualTree = DisplayText2;

            // HeaderRowBinding drives the title visibility of the status box, so header rows show
            // the Device_Status title.
            DisplayText2.SetBinding(TELLERA_UI_TextBox.SetValueProperty, StatusBinding);
            DisplayText2.SetBinding(TELLERA_UI_TextBox.TitleVisibilityProperty, HeaderRowBinding);
            DisplayText2.SetBinding(TELLERA_UI_TextBox.RowNumberProperty, RowNumberBinding);
            DisplayText2.SetValue(TELLERA_UI_TextBox.TitleProperty, QuadeTo.Properties.Resources.Device_Status);
           
            DeviceColumn2.CellStyle = CellStyle4;

            TheDataGrid.Columns.Add(DeviceColumn2);

            DataGridTextColumn DeviceColumn3 = new DataGridTextColumn() { IsReadOnly = true };
            DeviceColumn3.Binding = TimerBinding;
            DeviceColumn3.Width = new DataGridLength(80);
            DeviceColumn3.ElementStyle = ElementStyle2;
            DeviceColumn3.CellStyle = CellStyle;
            DeviceColumn3.CanUserSort = false;
            TheDataGrid.Columns.Add(DeviceColumn3);

            DataGridTemplateColumn DeviceColumn4 = new DataGridTemplateColumn();
            FrameworkElementFactory DisplayText4 = new FrameworkElementFactory(typeof(DeviceDisableWidget2));
            DataTemplate Template4 = new DataTemplate();
            DeviceColumn4.CellTemplate = Template4;
            DeviceColumn4.Width = new DataGridLength(140d);
            DeviceColumn4.CanUserSort = false;
            Template4.VisualTree = DisplayText4;

            DisplayText4.SetBinding(DeviceDisableWidget2.SetValueProperty, EnableDisSegRadBinding);
            DisplayText4.SetValue(DeviceDisableWidget2.TextProperty, QuadeTo.Properties.Resources.GroupEditor_Enable);
            DisplayText4.SetValue(DeviceDisableWidget2.TitleProperty, QuadeTo.Properties.Resources.SystemOptions_DeviceDisable);
            DisplayText4.SetValue(DeviceDisableWidget2.TitleVertAlignProperty, VerticalAlignment.Center);
            DisplayText4.SetBinding(DeviceDisableWidget2.TitleVisibilityProperty, HeaderRowBinding);           
            DeviceColumn4.CellStyle = CellStyle3;

            TheDataGrid.Columns.Add(DeviceColumn4);

            DataGridTemplateColumn DeviceColumn5 = new DataGridTemplateColumn();
            FrameworkElementFactory DisplayText5 = new FrameworkElementFactory(typeof(DeviceDisableWidget2));
            DataTemplate Template5 = new DataTemplate();
            DeviceColumn5.CellTemplate = Template5;
            DeviceColumn5.Width = new DataGridLength(140d);
            DeviceColumn5.CanUserSort = false;
            Template5.VisualTree = DisplayText5;

            DisplayText5.SetBinding(DeviceDisableWidget2.SetValueProperty, EnableSegRadBinding);
            DisplayText5.SetValue(DeviceDisableWidget2.TextProperty, QuadeTo.Properties.Resources.GroupEditor_Enable);
            DisplayText5.SetValue(DeviceDisableWidget2.TitleProperty, QuadeTo.Properties.Resources.Device_Edit_042);
            DisplayText5.SetValue(DeviceDisableWidget2.TitleVertAlignProperty, VerticalAlignment.Center);
            DisplayText5.SetBinding(DeviceDisableWidget2.TitleVisibilityProperty, HeaderRowBinding);
            DeviceColumn5.CellStyle = CellStyle2;

            TheDataGrid.Columns.Add(DeviceColumn5);
        }

        /// <summary>
        /// Tab index 1 shows the info title. Any other index, including -1 with no tab selected,
        /// shows the fire title.
        /// </summary>
        private void DeviceTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (((TabControl)sender).SelectedIndex != 1)
            {
                this.DevicePageTitle.Content = this.FireTitle;
            }
            else
            {
                this.DevicePageTitle.Content = this.InfoTitle;
            }
        }

        /// <summary>
        /// Stops only the control timer and detaches device handlers; the refresh and one-minute
        /// timers keep running until Dispose. It walks GetAllDevicesExcludingParents, which is a
        /// different call from the fire and info lists that Setup subscribed.
        /// </summary>
        public void KillTimer()
        {
            if (this.ControlTimer != null)
            {
                this.ControlTimer.Stop();
                this.ControlTimer.Elapsed -= this.ControlTimer_Elapsed;
            }
            

            var AllDevices = this.TheConfig.GetAllDevicesExcludingParents();

            foreach(TELLERABasicDevice disableDevice in AllDevices)
            {
                disableDevice.RemoveDisableControlHandler(NewDeviceControl);
            }
        }

        /// <summary>
        /// Delegate to update the device display when new device details have been collected
        /// </summary>
        public delegate void UpdateDeviceDataDelegate();
        /// <summary>
        /// Copies the current enablement from each row's parent device into the row, then rebinds
        /// both grids. Because it touches the grids it must run on the UI thread; both callers
        /// reach it through the dispatcher.
        /// </summary>
        public void UpdateDeviceData()
        {
            //update Fire Devices
            foreach (PointDisableEnable device in FireDevices)
            {//update the status of the device
                // RowNumber 2 rows carry the device-level state. In the Timed state with no time
                // set the timer shows "--:--". Otherwise it shows hours and minutes, for example
                // DisableTime 01:05:00 as "01:05". In any other state the timer cell is empty.
                if (device.RowNumber == 2)
                {
                    if (device.EnableStatus != device.Parent.Enabled)
                    {
                        device.EnableStatus = device.Parent.Enabled;
                    }
                    device.StatusText = device.EnableStatus.Description;

                    if (device.EnableStatus.Value == EnableDisableSettings.Timed)
                    {
                        if (device.Parent.DisableTime == TimeSpan.Zero)
                        {
                            device.TimerValue = "--:--";
                        }
                        else
                        {
                            device.TimerValue = device.Parent.DisableTime.ToString("hh\\:mm");
                        }
                    }
                    else
                    {
                        device.TimerValue = "";
                    }
                }
                //if it is an input or an output, update the status of that input/output
                switch (device.IOType)
                {
                    case PointDisableEnable.InputOutput.Input:
                        if (device.Parent.Inputs.Length != 0 && device.Parent.Inputs[0].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Inputs[0].InputEnabled)
                            {
                                device.EnableStatus = device.Parent.Inputs[0].InputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        if (device.Parent.Inputs.Length > 1 && device.Parent.Inputs[1].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Inputs[1].InputEnabled)
                            {
                                device.EnableStatus = device.Parent.Inputs[1].InputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        break;

                    case PointDisableEnable.InputOutput.Output:
                        if (device.Parent.Outputs.Length != 0 && device.Parent.Outputs[0].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Outputs[0].OutputEnabled)
                            {
                                device.EnableStatus = device.Parent.Outputs[0].OutputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        if (device.Parent.Outputs.Length > 1 && device.Parent.Outputs[1].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Outputs[1].OutputEnabled)
                            {
                                device.EnableStatus = device.Parent.Outputs[1].OutputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        break;
                }
            }

            //update Info Devices
            foreach (PointDisableEnable device in InfoDevices)
            {//update the status of the device
                if (device.RowNumber == 2)
                {
                    if (device.EnableStatus != device.Parent.Enabled)
                    {
                        device.EnableStatus = device.Parent.Enabled;
                    }
                    device.StatusText = device.EnableStatus.Description;

                    if (device.EnableStatus.Value == EnableDisableSettings.Timed)
                    {
                        if (device.Parent.DisableTime == TimeSpan.Zero)
                        {
                            device.TimerValue = "--:--";
                        }
                        else
                        {
                            device.TimerValue = device.Parent.DisableTime.ToString("hh\\:mm");
                        }
                    }
                    else
                    {
                        device.TimerValue = "";
                    }
                }
                //if it is an input or an output, update the status of that input/output
                switch (device.IOType)
                {
                    case PointDisableEnable.InputOutput.Input:
                        if (device.Parent.Inputs.Length != 0 && device.Parent.Inputs[0].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Inputs[0].InputEnabled)
                            {
                                device.EnableStatus = device.Parent.Inputs[0].InputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        if (device.Parent.Inputs.Length > 1 && device.Parent.Inputs[1].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Inputs[1].InputEnabled)
                            {
                                device.EnableStatus = device.Parent.Inputs[1].InputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        break;

                    case PointDisableEnable.InputOutput.Output:
                        if (device.Parent.Outputs.Length != 0 && device.Parent.Outputs[0].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Outputs[0].OutputEnabled)
                            {
                                device.EnableStatus = device.Parent.Outputs[0].OutputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        if (device.Parent.Outputs.Length > 1 && device.Parent.Outputs[1].Point == device.IOPoint)
                        {
                            if (device.EnableStatus != device.Parent.Outputs[1].OutputEnabled)
                            {
                                device.EnableStatus = device.Parent.Outputs[1].OutputEnabled;
                            }
                            device.StatusText = device.EnableStatus.Description;
                        }
                        break;
                }
            }
            
            // Clearing ItemsSource and setting it again makes the grid regenerate its rows, so
            // DeviceGridView_LoadingRow runs again and row colours are reapplied along with the
            // new values.
            this.FireDeviceGridView.ItemsSource = null;
            this.FireDeviceGridView.ItemsSource = FireDevices;
            this.FireDeviceGridView.Items.Refresh();
            this.InfoDeviceGridView.ItemsSource = null;
            this.InfoDeviceGridView.ItemsSource = InfoDevices;
            this.InfoDeviceGridView.Items.Refresh();            
        }

        /// <summary>
        /// Gets called every time a new row is displayed in the Device grid and sets the device row colour
        /// </summary>
        private void DeviceGridView_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Each generated row gets a new brush made from the row's RowColour. Items that are
            // not PointDisableEnable keep the default background.
            if (e.Row.Item is PointDisableEnable tbdata)
            {
                e.Row.Background = new SolidColorBrush(tbdata.RowColour);
            }
        }

        /// <summary>
        /// Measures and string given a certain string, field width and text alignment
        /// </summary>
        private Size MeasureString(string candidate, int fieldwidth, TextAlignment textalignment)
        {
            // Empty text is replaced with sample text, so it measures as a line of text instead of
            // zero height and a row is never sized to nothing.
            if (candidate.Length == 0)
            {
                candidate = "Hello World";
            }

            // Both grids are measured with the fire grid's font settings, so the two grids are
            // expected to share a font. The last argument is the pixels-per-DIP scale used for
            // layout.
            System.Windows.Media.FormattedText formattedText = new System.Windows.Media.FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                System.Windows.FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface(this.FireDeviceGridView.FontFamily, this.FireDeviceGridView.FontStyle, this.FireDeviceGridView.FontWeight, this.FireDeviceGridView.FontStretch),
                this.FireDeviceGridView.FontSize,
                Brushes.Black,
                1.25);

            // Setting Text wrapping properties
            formattedText.TextAlignment = textalignment;
            formattedText.Trimming = System.Windows.TextTrimming.None;
            formattedText.MaxTextWidth = fieldwidth;

            // Setting MaxTextWidth to the column width makes the text wrap, so Height includes
            // every wrapped line. Ceiling rounds up, for example 47.3 to 48, so the integer
            // RowHeight in Setup is never smaller than the text.
            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }

        /// <summary>
        /// Clears any selection as soon as it is made, so clicking a cell never leaves it
        /// highlighted; both grids behave the same way.
        /// </summary>
        private void FireDeviceGridView_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            this.FireDeviceGridView.UnselectAllCells();
        }

        private void InfoDeviceGridView_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            this.InfoDeviceGridView.UnselectAllCells();
        }
    }
}
