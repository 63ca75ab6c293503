using QuadeTo.Properties;
using TalvoMex;
using static TalvoMex.CIEComms;
using CaldaTia;
using SELTETIA;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{

    /// <summary>
    /// The control for a CIE used to disable it's points and then re-enable them.
    /// Use Setup() after constructing to initialize the UI. Supply it with the
    /// Configuration of the project that has the CIE in it and an ICommsStream
    /// to use for communication with the CIE.
    /// </summary>
    public partial class PanelDisableControl : UserControl, IDisposable
    {

        #region Constants

        /// <summary>
        /// This is the interval for the control, update and refresh timers, in milliseconds.
        /// </summary>
        private const int HALF_SECOND = 500;

        /// <summary>
        /// This is the one-minute timer interval in milliseconds, so timed points are re-queued
        /// about once a minute.
        /// </summary>
        private const int ONE_MINUTE = 60000;

        #endregion

        #region Fields

        /// <summary>
        /// This is null until Setup runs. Every timer handler apart from the update path reads it.
        /// </summary>
        private Configuration TheConfig;
    
        /// <summary>
        /// The communications stream we'll use to communicate with the CIE
        /// </summary>
        private ICommsStream TheComms;

        /// <summary>
        /// The timer that ticks off to check comms events
        /// </summary>
        private readonly System.Timers.Timer ControlTimer;

        /// <summary>
        /// Timer used to check events that may have come in that could 
        /// change something, like if the CIE changed the state of a point.
        /// </summary>
        private readonly System.Timers.Timer UpdateTimer;

        /// <summary>
        /// Refresh timer is how we get the current CIE point status so we
        /// can show the user whether points are enabled/disabled/timed.
        /// </summary>
        private readonly System.Timers.Timer RefreshTimer;

        /// <summary>
        /// Timer used to refresh the timers if any are active.
        /// </summary>
        private readonly System.Timers.Timer OneMinuteTimer;

        /// <summary>
        /// This is the CIE looked up when a timed request arrives. Its DisableTime prefills the
        /// time prompt.
        /// </summary>
        private TELLERABasicDevice DisableDevice;

        private TELLERAMessageBox TimeDelayMessageBox;

        /// <summary>
        /// This is the timed request waiting for the time prompt. A newer timed request replaces
        /// it.
        /// </summary>
        private DevicePointControl TimedControl;

        /// <summary>
        /// The CIE points shown in the grid.
        /// </summary>
        private List<PointDisableEnable> PanelDevices;

        /// <summary>
        /// Queue of controls for the CIE points, because there are so many
        /// points we need to send them one by one.
        /// </summary>
        private readonly ConcurrentQueue<DevicePointControl> PointControlList;

        /// <summary>
        /// This is the progress handler for the status fetch. It is disposed and cleared when the
        /// fetch completes.
        /// </summary>
        private Form1.SingleBarProgressHandler PktHandler;

        private GetAllPanelStatus GetStatus;

        /// <summary>
        /// IsChannelBusy fills this in, and it is shared by all the timer handlers.
        /// </summary>
        private BusyReason busyreason;

        #endregion

        #region Constructor/Destructor

        /// <summary>
        /// Constructor
        /// </summary>
        public PanelDisableControl()
        {
            InitializeComponent();

            // A concurrent queue is used because it is filled from the UI thread and the
            // one-minute timer thread, and read on the control timer thread.
            PointControlList = new ConcurrentQueue<DevicePointControl>();

            ControlTimer = new System.Timers.Timer();
            ControlTimer.Elapsed += new ElapsedEventHandler(ControlTimer_Elapsed);
            ControlTimer.Interval = HALF_SECOND;
            ControlTimer.Enabled = false;

            UpdateTimer = new System.Timers.Timer();
            UpdateTimer.Elapsed += new ElapsedEventHandler(UpdateTimer_Elapsed);
            UpdateTimer.Interval = HALF_SECOND;
            UpdateTimer.Enabled = false;

            RefreshTimer = new System.Timers.Timer();
            RefreshTimer.Elapsed += new ElapsedEventHandler(RefreshTimer_Elapsed);
            RefreshTimer.Interval = HALF_SECOND;
            RefreshTimer.Enabled = false;

            OneMinuteTimer = new System.Timers.Timer();
            OneMinuteTimer.Elapsed += new ElapsedEventHandler(OneMinuteTimer_Elapsed);
            OneMinuteTimer.Interval = ONE_MINUTE;
            // This timer counts from construction, not from Setup. The others stay stopped until
            // something starts them.
            OneMinuteTimer.Enabled = true;
        }

        /// <summary>
        /// Disposes of the control.
        /// </summary>
        public void Dispose()
        {
            // Makes a call to Dispose(true)
            Dispose(true);

            // Prevent finalizer call since we've already handled dispose
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Setup methods

        /// <summary>
        /// To be called by the parent in order to supply this control with
        /// the config so it knows about all the available CIEs and an ICommsStream
        /// in order to do TCP communications with the CIEs.
        /// </summary>
        /// <param name="_TheConfig">The active project configuration.</param>
        /// <param name="_TheComms">Comms connection to the CIE.</param>
        /// <exception cref="TELLERAError"></exception>
        public void Setup(Configuration _TheConfig, ICommsStream _TheComms)
        {
            // Make sure we have a CommsStream
            TheComms = _TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);

            // Save a reference to the config.
            TheConfig = _TheConfig ?? throw new TELLERAError(ResultCode.ERROR_INVALID_PROJECT);

            // List of CIEs, which up to now has ended up being a project has just one CIE.
            PanelDevices = new List<PointDisableEnable>();

            // Pull out the CIE device
            TELLERABasicDevice dev = TheConfig.GetCIEDevice();

            // Remove the handler from the device to refresh the status
            dev.RemoveDisableControlHandler(new TELLERABasicDevice.OnNewControlDelegate(NewDeviceControl));

            // The point list is loaded before the handler is attached again. Removing it first
            // keeps repeated Setup calls from adding a second handler, because delegates with the
            // same target and method compare equal.
            dev.LoadPanelDisable(TheConfig);

            // Setup the handler in the device to refresh the record of the point status
            dev.SetDisableControlHandler(new TELLERABasicDevice.OnNewControlDelegate(NewDeviceControl));

            // Add to the list of CIEs (there will only ever by 1).
            foreach (PointDisableEnable pde in dev.PointDisablesList)
            {
                // The grid gets its own list, so later rebinding can swap it without touching the
                // device's list.
                PanelDevices.Add(pde);
            }

            // Bind the panel devices to our grid.
            PanelGridView.ItemsSource = PanelDevices;

            // Setup the style of the grid
            SetupDeviceGrid(PanelGridView);

            // Select the first (and probably only) CIE
            PanelGridView.SelectedIndex = 0;

            // Required to automatically start this timer since it
            // doesn't start automatically.
            RefreshTimer.Start();
        }

        #endregion

        #region Refresh status

        /// <summary>
        /// Used to refresh the UI when we know something has changed the 
        /// status of the points, from the CIE or this machine.
        /// </summary>
        public void RefreshPanelStatus()
        {
            // The fetch runs on the timer's next tick, half a second later, not in this call.
            RefreshTimer.Start();
        }

        #endregion

        #region Disposing

        /// <summary>
        /// Dispose of the object and release unmanaged resources.
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cleanup this view if we are switched to
                if (Form1.TheForm1.TheProgressBar != null && Form1.TheForm1.TheProgressBar.InProgress)
                {
                    if (TheComms != null)
                    {
                        TheComms.CloseCommsPort();
                    }
                    Form1.TheForm1.TheProgressBar.ProgressComplete("", TalvoMex.CIEComms.CompletionType.Stopped);
                }

                // Cleanup timers
                {
                    if (ControlTimer != null)
                    {
                        ControlTimer.Stop();
                        ControlTimer.Elapsed -= new ElapsedEventHandler(ControlTimer_Elapsed);
                        ControlTimer.Dispose();
                    }

                    if (UpdateTimer != null)
                    {
                        UpdateTimer.Stop();
                        UpdateTimer.Elapsed -= new ElapsedEventHandler(UpdateTimer_Elapsed);
                        UpdateTimer.Dispose();
                    }

                    if (RefreshTimer != null)
                    {
                        RefreshTimer.Stop();
                        RefreshTimer.Elapsed -= new ElapsedEventHandler(RefreshTimer_Elapsed);
                        RefreshTimer.Dispose();
                    }

                    if (OneMinuteTimer != null)
                    {
                        OneMinuteTimer.Stop();
                        OneMinuteTimer.Elapsed -= new ElapsedEventHandler(OneMinuteTimer_Elapsed);
                        OneMinuteTimer.Dispose();
                    }
                }
            }
        }

        #endregion

        #region Code that serves as the code-behind for the XAML file


        #region Timer control


        /// <summary>
        /// Update the panel's data.
        /// </summary>
        public delegate void UpdatePanelDataDelegate();

        /// <summary>
        /// Called when the _UpdateTimer goes off. This signifies that a command to
        /// change the device enable/disable or timer has just completed marking the
        /// UI as needing an update. This delegate kicks off on the UI thread the
        /// task of actually updating the UI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UpdateTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Don't let it go off again
            UpdateTimer.Stop();

            // Tell the UI to update the page. Uses BeginInvoke to sync with main UI
            // thread that will do the following.
            Dispatcher.BeginInvoke(new UpdatePanelDataDelegate(UpdatePanelData), null);
        }


        /// <summary>
        /// Called when the _ControlTimer goes off. This timer is where we check the queue of
        /// pending commands to fire and fire the next one in the queue if no commands are
        /// in process already.
        /// </summary>
        /// <param name="sender">The timer that went off</param>
        /// <param name="e"></param>
        private void ControlTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Only sending commands if the queue has some in it.

            if (PointControlList != null && PointControlList.Count > 0)
            {
                // Stop the timer so it doesn't go off again until we tell it
                // too.

                ControlTimer.Stop();

                if (TheComms != null)
                {
                    // Don't send if busy.
                    if (TheComms.IsChannelBusy(ref busyreason))
                    {
                        // The queue is left intact and checked again in half a second.
                        ControlTimer.Start();                    // We hit busy so let it go off again
                    }
                    else
                    {
                        // Ok, not busy, so send the queued commands
                        
                        PointEnablementCommand cmnd = new PointEnablementCommand(TheComms, TheConfig, PointControlList, null);

                        // And be sure to let us know when it completed, so we can
                        // let the UI change to updated.
                        cmnd.OnComplete += new PointEnablementCommand.CompletionDelegate(Cmnd_OnComplete);
                    }
                }
            }
        }


        /// <summary>
        /// Called when the _RefreshTimer goes off. Fetches the status of all the
        /// CIE points.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RefreshTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Stop the timer from going off again for a bit
            RefreshTimer.Stop();

            // Can't send if a progress bar is in progress
            if (Form1.TheForm1.TheProgressBar != null && Form1.TheForm1.TheProgressBar.InProgress)
            {
                // This returns without restarting. The refresh resumes only when
                // RefreshPanelStatus or Setup starts the timer again.
                return;
            }

            // Can't send if the channel is busy
            if (TheComms.IsChannelBusy(ref busyreason))
            {
                // When the channel is busy, the fetch is retried every half second until it is
                // free.
                RefreshTimer.Start();
                return;
            }

            // Elapsed runs on a thread-pool thread. The progress handler and the shared progress
            // bar are created on the UI thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Create a progress bar
                PktHandler = new Form1.SingleBarProgressHandler(QuadeTo.Properties.Resources.Fetching_Status_Caption, "", true);
                // This replaces the shared progress bar. Its InProgress flag is what makes the
                // other timers and Dispose hold off.
                Form1.TheForm1.TheProgressBar = new TalvoMex.CIEComms.IProgress();

                // Get the device status
                GetStatus = new GetAllPanelStatus(TheComms,
                                                  TheConfig,
                                                  Form1.TheForm1.TheProgressBar,
                                                  QuadeTo.Properties.Resources.Fetching_PanelDisable_Message);
                
                // Set the progress bar event
                PktHandler.ProgressHandler = GetStatus.Progress;

                // When it completes, start the timer to refresh the UI
                GetStatus.OnComplete += new GetAllPanelStatus.CompletionDelegate(GetStatus_OnComplete);
            }));
        }


        /// <summary>
        /// Called when _OneMinuteTimer goes off. Triggers the timer to refresh
        /// once a minute if any points are timed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OneMinuteTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Every timed point is re-sent with the setting built from this flag.
            bool newState = true;

            // Stop timer so it doesn't go off again
            OneMinuteTimer.Stop();

            // Don't interrupt a progress bar that is in progress
            if (Form1.TheForm1.TheProgressBar != null && Form1.TheForm1.TheProgressBar.InProgress)
            {
                OneMinuteTimer.Start();
                return;
            }

            // Close out the previous progress bar
            Form1.TheForm1.TheProgressBar?.ProgressComplete("", TalvoMex.CIEComms.CompletionType.Success);

            if (TheComms != null)
            {
                // Can't send if the comms channel is busy, but we can
                // do this or a specific request later.
                if (TheComms.IsChannelBusy(ref busyreason))
                {
                    OneMinuteTimer.Start();
                }
                else
                {
                    // The port is not busy so we can send this, which is why
                    // we're here in the first place
                    TELLERABasicDevice dev = TheConfig.GetCIEDevice();

                    // Create a new DevicePointControl object for each timed point
                    foreach (Input i in dev.Inputs)
                    {
                        // Only points the device currently reports as timed are re-sent. Enabled
                        // and disabled points are left alone.
                        if (i.InputEnabled.Value == EnableDisableSettings.Timed)
                        {
                            DevicePointControl dpc = new DevicePointControl(dev.GetAddress(), i.Index, (FireInfoTypeSetting)FireInfoType.CIE, (EnableDisableSetting)newState);

                            PointControlList.Enqueue(dpc);
                        }
                    }

                    foreach (Output o in dev.Outputs)
                    {
                        if (o.OutputEnabled.Value == EnableDisableSettings.Timed)
                        {
                            DevicePointControl dpc = new DevicePointControl(dev.GetAddress(), o.Index, (FireInfoTypeSetting)FireInfoType.CIE, (EnableDisableSetting)newState);

                            PointControlList.Enqueue(dpc);
                        }
                    }

                    // Send out commands if we have any in queue
                    if (PointControlList.Any())
                    {
                        // Don't send out commands until the timer ticks
                        ControlTimer.Start();
                    }

                    // Relaunch the re-started timer
                    OneMinuteTimer.Start();
                }
            }
            else
            {
                OneMinuteTimer.Start();
            }
        }


        #endregion

        #region Event handlers

        /// <summary>
        /// Handles the return from our request for the status of all CIE points. We only
        /// get one status so it is a clever way to get the status of all CIE points.
        /// </summary>
        /// <param name="completion"></param>
        private void GetStatus_OnComplete(TalvoMex.CIEComms.CompletionType completion)
        {
            // Complete the bar
            if (Form1.TheForm1.TheProgressBar != null)
            {
                Form1.TheForm1.TheProgressBar.ProgressComplete("", TalvoMex.CIEComms.CompletionType.Success);

                // Setting this caused the progress bar to close.
                Form1.TheForm1.TheProgressBar.IsCompleted = true;

                // We need to dispose of this
                if (PktHandler != null)
                {
                    // The handler is released only when a progress bar exists.
                    PktHandler.Dispose();

                    // Reset it so it isn't called again
                    PktHandler = null;
                }
            }

            // Next update the UI
            UpdateTimer.Start();
        }


        /// <summary>
        /// Called when the command is complete.
        /// </summary>
        private void Cmnd_OnComplete()
        {
            // Need to set this for the sake of the caller
            Form1.TheForm1.TheProgressBar.IsCompleted = true;

            // Now update the UI
            UpdateTimer.Start();
        }


        /// <summary>
        /// On the UI thread this function updates the data in the list of panel 
        /// device information.
        /// </summary>
        private void UpdatePanelData()
        {
            TELLERABasicDevice dev = TheConfig.GetCIEDevice();

            SELTETIA.UiServices.SetBusyState();

            // Update our UI collection
            foreach (PointDisableEnable pde in PanelDevices)
            {
                if (pde.IOType == PointDisableEnable.InputOutput.Input)
                {
                    // Rows are matched by comparing IOPoint with the Point of their parent's first
                    // two inputs. Rows that match nothing here keep their previous values.
                    if (pde.Parent.Inputs.Length > 0 && pde.Parent.Inputs[0].Point == pde.IOPoint)
                    {
                        pde.EnableStatus = pde.Parent.Inputs[0].InputEnabled;
                        pde.StatusText = pde.EnableStatus.Description;

                        if (pde.Parent.Inputs[0].InputEnabled.Value == EnableDisableSettings.Timed)
                        {
                            if (pde.Parent.Inputs[0].DisableTime == TimeSpan.Zero)
                            {
                                // This row is timed, but no remaining time is known.
                                pde.TimerValue = "--:--";
                            }
                            else
                            {
                                // The hh format shows only the hours part. 1 h 5 min shows as
                                // 01:05, and 25 h shows as 01:00 because the day is dropped.
                                pde.TimerValue = pde.Parent.Inputs[0].DisableTime.ToString(@"hh\:mm");
                            }
                        }
                        else
                        {
                            pde.TimerValue = "";
                        }
                    }
                    else if (pde.Parent.Inputs.Length > 1 && pde.Parent.Inputs[1].Point == pde.IOPoint)
                    {
                        pde.EnableStatus = pde.Parent.Inputs[1].InputEnabled;
                        pde.StatusText = pde.EnableStatus.Description;

                        if (pde.Parent.Inputs[1].InputEnabled.Value == EnableDisableSettings.Timed)
                        {
                            if (pde.Parent.Inputs[1].DisableTime == TimeSpan.Zero)
                            {
                                pde.TimerValue = "--:--";
                            }
                            else
                            {
                                pde.TimerValue = pde.Parent.Inputs[1].DisableTime.ToString(@"hh\:mm");
                            }
                        }
                        else
                        {
                            pde.TimerValue = "";
                        }
                    }
                    // If we didn't find this point in the device inputs then it
                    // is either the Internal Comms or External Comms points on 
                    // a CIE. In which case we'll just update the panel status.
                    else if (pde.IOPoint == 4)
                    {
                        pde.EnableStatus = ((CIE)pde.Parent).IntCommsEnable;
                        // No timer for these ones

                        pde.StatusText = pde.EnableStatus.Description;
                    }
                    else if (pde.IOPoint == 5)
                    {
                        pde.EnableStatus = ((CIE)pde.Parent).ExtCommsEnable;
                        // No timer for these ones

                        pde.StatusText = pde.EnableStatus.Description;
                    }
                }
                else if (pde.IOType == PointDisableEnable.InputOutput.Output)
                {
                    if (pde.Parent.Outputs.Length > 0 && pde.Parent.Outputs[0].Point == pde.IOPoint)
                    {
                        pde.EnableStatus = pde.Parent.Outputs[0].OutputEnabled;
                        pde.StatusText = pde.EnableStatus.Description;

                        if (pde.Parent.Outputs[0].OutputEnabled.Value == EnableDisableSettings.Timed)
                        {
                            if (pde.Parent.Outputs[0].DisableTime == TimeSpan.Zero)
                            {
                                pde.TimerValue = "--:--";
                            }
                            else
                            {
                                pde.TimerValue = pde.Parent.Outputs[0].DisableTime.ToString(@"hh\:mm");
                            }
                        }
                        else
                        {
                            pde.TimerValue = "";
                        }
                    }
                    else if (pde.Parent.Outputs.Length > 1 && pde.Parent.Outputs[1].Point == pde.IOPoint)
                    {
                        pde.EnableStatus = pde.Parent.Outputs[1].OutputEnabled;
                        pde.StatusText = pde.EnableStatus.Description;

                        if (pde.Parent.Outputs[1].OutputEnabled.Value == EnableDisableSettings.Timed)
                        {
                            if (pde.Parent.Outputs[1].DisableTime == TimeSpan.Zero)
                            {
                                pde.TimerValue = "--:--";
                            }
                            else
                            {
                                pde.TimerValue = pde.Parent.Outputs[1].DisableTime.ToString(@"hh\:mm");
                            }
                        }
                        else
                        {
                            pde.TimerValue = "";
                        }
                    }
                }
            }

            // Update our UI binding data with the new collection
            PanelDevices = new List<PointDisableEnable>();
            foreach (PointDisableEnable pde in dev.PointDisablesList)
            {
                PanelDevices.Add(pde);
            }

            PanelGridView.ItemsSource = PanelDevices;
            PanelGridView.Items.Refresh();
        }


        /// <summary>
        /// Called when a user manipulates something in the View that results in
        /// a point control command given to us by the file on Parent1. It has to
        /// also queue the next command which is to fetch the point state, unless
        /// this command was to change the point to TIMED in which case it must
        /// wait for the timer value to be set by the user.
        /// </summary>
        /// <param name="newcontrol"></param>
        private void NewDeviceControl(DevicePointControl newcontrol)
        {
            // A control with no Setting is ignored and nothing is queued.
            if (newcontrol.Setting != null)
            {
                // Have to set a time before we can control this point. Prompt
                // them for the time, then we'll continue. 
                if (newcontrol.Setting.Value == EnableDisableSettings.Timed)
                {
                    // A timed request is never queued from here. It waits in TimedControl until
                    // the user answers the time prompt.
                    DisableDevice = TheConfig.GetCIEDevice();
                    if (DisableDevice != null)
                    {
                        TimedControl = newcontrol;

                        // Check to see if this is a timed point that already has
                        // the timer set. If so just send the control command
                        // and not prompt them again for time.
                        if (TimedControl.Domain.Value == FireInfoType.CIE && TimedControl.Address == DisableDevice.GetAddress())
                        {
                            // Does it have a set time?
                            if (TimedControl.SetTime != default(TimeSpan))
                            {
                                // Its a CIE point, so let's check its current value
                                if (TimedControl.Point == 0)
                                {
                                    if (DisableDevice.Outputs[0].OutputEnabled.Value == EnableDisableSettings.Timed)
                                    {
                                        // This returns without queuing anything. A request for a
                                        // point the panel already reports as timed, with a time
                                        // already set, is dropped.
                                        return;     // We are already set to timed
                                    }
                                }
                                else if (TimedControl.Point == 1)
                                {
                                    if (DisableDevice.Outputs[1].OutputEnabled.Value == EnableDisableSettings.Timed)
                                    {
                                        return;     // We are already set to timed
                                    }
                                }
                                else if (TimedControl.Point == 2)
                                {
                                    if (DisableDevice.Inputs[0].InputEnabled.Value == EnableDisableSettings.Timed)
                                    {
                                        return;     // We are already set to timed
                                    }
                                }
                                else if (TimedControl.Point == 3)
                                {
                                    if (DisableDevice.Inputs[1].InputEnabled.Value == EnableDisableSettings.Timed)
                                    {
                                        return;     // We are already set to timed
                                    }
                                }
                            }
                        }

                        // Get a time delay from the user
                        if (TimeDelayMessageBox != null)
                        {
                            // Only the newest prompt is kept. TimedControl also holds only the
                            // latest timed request, so an older prompt's answer applies to the
                            // newer request.
                            TimeDelayMessageBox = null;
                        }
                        TimeDelayMessageBox = new TELLERAMessageBox(TheConfig,
                                                                QuadeTo.Properties.Resources.PointDisable_TimeSpan,
                                                                TELLERAMessageBox.MessageBoxButtons.OKCancel,
                                                                QuadeTo.Properties.Resources.PointDisable_DisableTime,
                                                                false, true);
                        TimeDelayMessageBox.DelayTimer.TimeType = DelayTimerControl2.TimeSettingType.HourMin;
                        TimeDelayMessageBox.OnClick += new TELLERAMessageBox.ResultDelegate(TimeDelayMessageBox_OnClick);
                        int days = 0;
                        // Only the hours and minutes parts of DisableTime are used, so 1 day 3 h
                        // 15 min prefills as 3 h 15 min.
                        int hours = DisableDevice.DisableTime.Hours;
                        int minutes = DisableDevice.DisableTime.Minutes;

                        // These limits use the same encoding. A cap of 24 minutes means 24 hours,
                        // and 10-second steps are 10-minute steps.
                        TimeDelayMessageBox.DelayTimer.MaxTimeValue = TimeSpan.FromMinutes(24);
                        TimeDelayMessageBox.DelayTimer.Granularity = TimeSpan.FromSeconds(10);

                        // The dialog holds hours in its minutes field and minutes in its seconds
                        // field. This is because TimeSpan(int, int, int) takes hours, minutes and
                        // seconds, and the zero in days fills the hours slot. A device DisableTime
                        // of 2 h 30 min is shown here as 00:02:30.
                        TimeDelayMessageBox.DelayTimer.TimeValue = new TimeSpan(days, hours, minutes);
                    }
                    // A timed request stops here whether or not the CIE device was found.
                    return;
                }

                // Only paths that can get here are:

                // 1) we added a new control message

                // 2) added the 'FetchOnly' control message to do a single point
                //    fetch of point status

                PointControlList.Enqueue(newcontrol);

                // Always queue up the 'Fetch Status' command to get the updated device status
                // from which we'll recreate the bound class list
                DevicePointControl c = new DevicePointControl(newcontrol);
                c.FetchOnly = true;
                c.Setting = null;
                PointControlList.Enqueue(c);

                // Start the timer; when it goes off it will commence sending out commands
                ControlTimer.Start();

                SELTETIA.UiServices.SetBusyState();

                // Only CIE-domain controls redraw the grid straight away. Others wait for the
                // status fetch.
                if (newcontrol.Domain.Value == FireInfoType.CIE && PanelGridView != null)
                {
                    PanelGridView.Items.Refresh();
                }
            }
        }


        /// <summary>
        /// Handles clicking the OK or Cancel on a time-delay dialog.
        /// </summary>
        /// <param name="Result"></param>
        private void TimeDelayMessageBox_OnClick(TELLERAMessageBox.DialogResult Result)
        {
            switch (Result)
            {
                // Change to timed state
                case TELLERAMessageBox.DialogResult.OK:

                    // See below What we do here differs whether they SET a time or click OK
                    // with time 0 which as been interpreted to mean CLEAR the time.

                    TimedControl.SetTime = new TimeSpan(TimeDelayMessageBox.DelayTimer.TimeValue.Minutes,
                                                        TimeDelayMessageBox.DelayTimer.TimeValue.Seconds,
                                                        0);

                    // A zero time queues only a status fetch, so the panel is not told to go
                    // timed. The grid then falls back to whatever state the panel reports.
                    if (TimedControl.SetTime != TimeSpan.Zero)
                    {
                        // 1) We set a time > 0. 
                        // First, queue the activate/timer message
                        PointControlList.Enqueue(TimedControl);

                        // Then the refresh/fetch status message
                        DevicePointControl c = new DevicePointControl(TimedControl);

                        // This command is fetch only and the status will indicate what we've told
                        // the CIE to do
                        c.FetchOnly = true;
                        c.Setting = null;
                        // The fetch copy carries no time, so it only reads status.
                        c.SetTime = new TimeSpan(0);

                        // Now queue it
                        PointControlList.Enqueue(c);
                    }
                    else
                    {
                        // 2) If the delta time is set to 0 interpret this as meaning to CLEAR
                        // the time only, there is no activate/timer message.

                        DevicePointControl c = new DevicePointControl(TimedControl);
                        c.FetchOnly = true;
                        c.Setting = null;
                        c.SetTime = new TimeSpan(0);
                        PointControlList.Enqueue(c);
                    }

                    // Start the timer; when it pops we'll start sending
                    ControlTimer.Start();
                    break;


                // No sweat, cancel 
                case TELLERAMessageBox.DialogResult.Cancel:
                    
                    // Reset back to what the CIE says it really is by doing a 
                    // read of the status.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // Doing this does the trick
                        DevicePointControl c = new DevicePointControl(TimedControl);
                        c.FetchOnly = true;
                        c.Setting   = null;
                        c.SetTime   = new TimeSpan(0);
                        PointControlList.Enqueue(c);

                        // Start the timer; when it pops we'll start sending
                        ControlTimer.Start();
                    }));
                    // Any result other than OK or Cancel leaves the request unsent and queues
                    // nothing.
                    break;
            }
        }

        #endregion

        #region Setup methods

        /// <summary>
        /// Called during Setup()
        /// </summary>
        /// <param name="TheDataGrid"></param>
        private void SetupDeviceGrid(DataGrid TheDataGrid)
        {
            DataGridTextColumn column;
            DataGridTemplateColumn templateColumn;
            DataTemplate dataTemplate;

            #region Styles (cell styles)

            Style centerStyle = new Style();

            centerStyle.Setters.Add(new Setter()
            {
                Property = HorizontalAlignmentProperty,
                Value = HorizontalAlignment.Stretch
            });

            centerStyle.Setters.Add(new Setter()
            {
                Property = VerticalAlignmentProperty,
                Value = VerticalAlignment.Stretch
            });

            centerStyle.Setters.Add(new Setter()
            {
                Property = HorizontalContentAlignmentProperty,
                Value = HorizontalAlignment.Center
            });

            centerStyle.TargetType = typeof(DataGridCell);

            // Make a header be bold.
            DataTrigger headerTrigger = new DataTrigger();

            Binding boundHeader = new Binding("IsHeader")
            {
                Mode = BindingMode.Default,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            headerTrigger.Binding = boundHeader;
            headerTrigger.Value = true;
            Setter h = new Setter { Property = FontWeightProperty, Value = FontWeights.Bold };
            headerTrigger.Setters.Add(h);
            centerStyle.Triggers.Add(headerTrigger);

            Style columnControlStyle = new Style() { TargetType = typeof(DataGridCell) };

            // Cause the button to show up on the lines, but not on the header line 
            // unless in header mode.
            {
                DataTrigger buttonTrigger = new DataTrigger();

                Binding buttonBinding = new Binding("ShowIndEnable")
                {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                buttonTrigger.Binding = buttonBinding;
                buttonTrigger.Value = PointDisableEnable.CellControl.Button;

                Setter buttonIsVisible = new Setter { Property = VisibilityProperty, Value = Visibility.Visible };
                buttonTrigger.Setters.Add(buttonIsVisible);
                Setter buttonIsHittestable = new Setter { Property = IsHitTestVisibleProperty, Value = true };
                buttonTrigger.Setters.Add(buttonIsHittestable);

                columnControlStyle.Triggers.Add(buttonTrigger);
            }

            {
                DataTrigger noButtonTrigger = new DataTrigger();

                Binding noButtonBinding = new Binding("ShowIndEnable")
                {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                noButtonTrigger.Binding = noButtonBinding;
                noButtonTrigger.Value = PointDisableEnable.CellControl.None;

                // Hidden, unlike Collapsed, keeps the widget's space, so rows without a button
                // keep the column layout.
                Setter notVisible = new Setter { Property = VisibilityProperty, Value = Visibility.Hidden };
                noButtonTrigger.Setters.Add(notVisible);
                Setter notHitTestable = new Setter { Property = IsHitTestVisibleProperty, Value = false };
                noButtonTrigger.Setters.Add(notHitTestable);

                columnControlStyle.Triggers.Add(noButtonTrigger);
            }

            {
                DataTrigger showHeaderTrigger = new DataTrigger();

                Binding modeBinding = new Binding("ShowIndEnable")
                {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                showHeaderTrigger.Binding = modeBinding;
                showHeaderTrigger.Value = PointDisableEnable.CellControl.Header;

                Setter headerIsVisible = new Setter { Property = VisibilityProperty, Value = Visibility.Visible };
                showHeaderTrigger.Setters.Add(headerIsVisible);
                // Header rows show the widget as a title, but it cannot be clicked.
                Setter hitTestable = new Setter { Property = IsHitTestVisibleProperty, Value = false };
                showHeaderTrigger.Setters.Add(hitTestable);

                columnControlStyle.Triggers.Add(showHeaderTrigger);
            }

            Style columnTextStyle = new Style(typeof(TextBlock));

            columnTextStyle.Setters.Add(new Setter
            {
                Property = HorizontalAlignmentProperty,
                Value = HorizontalAlignment.Left
            });

            columnTextStyle.Setters.Add(new Setter
            {
                Property = VerticalAlignmentProperty,
                Value = VerticalAlignment.Center
            });

            columnTextStyle.Setters.Add(new Setter
            {
                Property = TextBlock.TextWrappingProperty,
                Value = TextWrapping.Wrap
            });

            Style statusTextStyle = new Style(typeof(TextBlock));

            statusTextStyle.Setters.Add(new Setter
            {
                Property = HorizontalAlignmentProperty,
                Value = HorizontalAlignment.Center
            });

            statusTextStyle.Setters.Add(new Setter
            {
                Property = VerticalAlignmentProperty,
                Value = VerticalAlignment.Center
            });

            statusTextStyle.Setters.Add(new Setter
            {
                Property = TextBlock.TextWrappingProperty,
                Value = TextWrapping.Wrap
            });

            Style statusColumnStyle = new Style(typeof(TextBlock));

            statusColumnStyle.Setters.Add(new Setter
            {
                Property = HorizontalAlignmentProperty,
                Value = HorizontalAlignment.Center
            });

            statusColumnStyle.Setters.Add(new Setter
            {
                Property = VerticalAlignmentProperty,
                Value = VerticalAlignment.Center
            });

            statusColumnStyle.Setters.Add(new Setter
            {
                Property = TextBlock.TextWrappingProperty,
                Value = TextWrapping.Wrap
            });

            Style cellStyle = new Style(typeof(DataGridCell));

            SolidColorBrush brush;
            brush = new SolidColorBrush(Color.FromArgb(127, 0xff, 0xA5, 0x00));

            cellStyle.Setters.Add(new Setter
            {
                Property = HorizontalAlignmentProperty,
                Value = HorizontalAlignment.Stretch
            });
            cellStyle.Setters.Add(new Setter
            {
                Property = VerticalAlignmentProperty,
                Value = VerticalAlignment.Stretch
            });
            cellStyle.Setters.Add(new Setter
            {
                Property = TextBlock.TextWrappingProperty,
                Value = TextWrapping.Wrap
            });

            // Make a header be bold.
            headerTrigger = new DataTrigger();

            boundHeader = new Binding("IsHeader")
            {
                Mode = BindingMode.Default,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            headerTrigger.Binding = boundHeader;
            headerTrigger.Value = true;
            h = new Setter { Property = FontWeightProperty, Value = FontWeights.Bold };
            headerTrigger.Setters.Add(h);
            cellStyle.Triggers.Add(headerTrigger);

            {
                DataTrigger activeTrigger = new DataTrigger();

                Binding control = new Binding("StatusText")
                {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                activeTrigger.Binding = control;
                // The status triggers match StatusText against these resource strings exactly. A
                // status description that differs in any character gets no background colour.
                activeTrigger.Value = QuadeTo.Properties.Resources.EnabledButton_Text;

                Setter isCellGreen = new Setter { Property = BackgroundProperty, Value = Brushes.PaleGreen };
                activeTrigger.Setters.Add(isCellGreen);

                cellStyle.Triggers.Add(activeTrigger);
            }

            {
                DataTrigger inactiveTrigger = new DataTrigger();

                Binding modeBinding = new Binding("StatusText")
                {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                inactiveTrigger.Binding = modeBinding;
                inactiveTrigger.Value = QuadeTo.Properties.Resources.DisabledButton_Text;

                // Disabled and timed points share this brush. Its alpha is 127 of 255, so it is
                // about half opaque.
                Setter isCellNotGreen = new Setter { Property = BackgroundProperty, Value = brush };
                inactiveTrigger.Setters.Add(isCellNotGreen);

                cellStyle.Triggers.Add(inactiveTrigger);
            }

            {
                DataTrigger timedTrigger = new DataTrigger();

                Binding modeBinding = new Binding("StatusText")
                {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                timedTrigger.Binding = modeBinding;
                timedTrigger.Value = QuadeTo.Properties.Resources.SystemOptions_Timed;

                Setter isCellNotGreen = new Setter { Property = BackgroundProperty, Value = brush };
                timedTrigger.Setters.Add(isCellNotGreen);

                cellStyle.Triggers.Add(timedTrigger);
            }

            // Make HEADER row be transparent so it shows the color behind it.
            {
                DataTrigger headerModeTrigger = new DataTrigger();

                Binding headerModeBinding = new Binding("IsHeader")
                {
                    Mode = BindingMode.Default,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                };

                headerModeTrigger.Binding = headerModeBinding;
                headerModeTrigger.Value = true;

                Setter pinkLike = new Setter { Property = BackgroundProperty, Value = Brushes.Transparent };
                headerModeTrigger.Setters.Add(pinkLike);

                // This trigger is added after the status triggers. When several matching
                // DataTriggers set Background, WPF uses the last one, so header rows stay
                // transparent whatever their StatusText.
                cellStyle.Triggers.Add(headerModeTrigger);
            }

            #endregion

            Binding iconPathBinding = new Binding("DeviceIconPath");
            Binding nameBinding = new Binding("DataDescription");
            Binding rowHeightBinding = new Binding("RowHeight");

            // Setup the Status (0) bindings
            Binding zone1Binding = new Binding("ZoneText");
            Binding loc1Binding = new Binding("LocationText");
            Binding statusBinding = new Binding("StatusText");

            // Setup the Status (Timer) bindings
            Binding timerBinding = new Binding("TimerValue");

            // Setup the EN/DIS bindings
            Binding enableBinding = new Binding("Individual_EnDis")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,

                Converter = new EnabledDisabledTimedConverter()
            };

            Binding rowNumberBinding = new Binding("RowNumber");
            Binding headerBinding = new Binding("IsHeader")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // Without this, the grid would also add a column for every public property of the row
            // objects.
            TheDataGrid.AutoGenerateColumns = false;

            #region Icons column

            templateColumn = new DataGridTemplateColumn { IsReadOnly = true };
            dataTemplate = new DataTemplate();

            templateColumn.CellTemplate = dataTemplate;

            FrameworkElementFactory infoCell = new FrameworkElementFactory(typeof(PanelDisableIcon));

            infoCell.SetBinding(PanelDisableIcon.IconPathProperty, iconPathBinding);
            infoCell.SetBinding(PanelDisableIcon.DescriptionProperty, nameBinding);
            infoCell.SetBinding(PanelDisableIcon.RowHeightProperty, rowHeightBinding);
            infoCell.SetBinding(PanelDisableIcon.IsHeaderProperty, headerBinding);

            dataTemplate.VisualTree = infoCell;

            templateColumn.Width = 250;
            TheDataGrid.Columns.Add(templateColumn);

            #endregion


            #region Status (0)

            // Add the Zone column and bind to source
            column = new DataGridTextColumn() { IsReadOnly = true };
            column.Binding = zone1Binding;
            column.Width = new DataGridLength(100);
            column.ElementStyle = statusColumnStyle;
            column.CellStyle = centerStyle;
            column.CanUserSort = false;
            TheDataGrid.Columns.Add(column);

            // Add the Location column and bind to source
            column = new DataGridTextColumn() { IsReadOnly = true };
            column.Binding = loc1Binding;
            column.Width = new DataGridLength(300);
            column.ElementStyle = columnTextStyle;
            column.CellStyle = centerStyle;
            column.CanUserSort = false;
            TheDataGrid.Columns.Add(column);

            #endregion

            #region Status (1)

            // Add the Status column
            templateColumn = new DataGridTemplateColumn();

            FrameworkElementFactory namecell = new FrameworkElementFactory(typeof(TELLERA_UI_TextBox));
            dataTemplate = new DataTemplate();
            templateColumn.CellTemplate = dataTemplate;
            
            templateColumn.Width = new DataGridLength(90);
            templateColumn.CanUserSort = false;
            dataTemplate.VisualTree = namecell;

            // Bind it
            namecell.SetBinding(TELLERA_UI_TextBox.SetValueProperty, statusBinding);
            namecell.SetBinding(TELLERA_UI_TextBox.TitleVisibilityProperty, headerBinding);
            namecell.SetBinding(TELLERA_UI_TextBox.RowNumberProperty, rowNumberBinding);
            // The title is a fixed string, not a binding. TitleVisibility, bound to IsHeader,
            // decides where it shows.
            namecell.SetValue (TELLERA_UI_TextBox.TitleProperty, QuadeTo.Properties.Resources.Device_Status);

            // Style the cell
            templateColumn.CellStyle = cellStyle;
            TheDataGrid.Columns.Add(templateColumn);

            #endregion

            #region Status (Timer)

            column = new DataGridTextColumn() { IsReadOnly = true };
            column.Binding = timerBinding;
            column.Width = new DataGridLength(85);
            column.ElementStyle = statusTextStyle;
            column.CellStyle = centerStyle;
            column.CanUserSort = false;
            TheDataGrid.Columns.Add(column);

            #endregion

            #region Control
            /////////////  Control  ///////////////////////////
            // This adds a column for the 'EN/DIS/Timed' button
            templateColumn = new DataGridTemplateColumn();

            FrameworkElementFactory epcell = new FrameworkElementFactory(typeof(DeviceDisableWidget2));
            dataTemplate = new DataTemplate();
            templateColumn.CellTemplate = dataTemplate;

            // The column widths total 250 + 100 + 300 + 90 + 85 + 140 = 965 device-independent
            // pixels.
            templateColumn.Width = new DataGridLength(140);
            templateColumn.CanUserSort = false;
            dataTemplate.VisualTree = epcell;

            // Bind it
            epcell.SetBinding(DeviceDisableWidget2.SetValueProperty, enableBinding);
            epcell.SetValue(DeviceDisableWidget2.TextProperty, QuadeTo.Properties.Resources.GroupEditor_Enabled);
            epcell.SetValue(DeviceDisableWidget2.TitleProperty, QuadeTo.Properties.Resources.Device_Edit_042);
            epcell.SetValue(DeviceDisableWidget2.TitleVertAlignProperty, VerticalAlignment.Center);
            epcell.SetBinding(DeviceDisableWidget2.TitleVisibilityProperty, headerBinding);

            // Style the cell
            templateColumn.CellStyle = columnControlStyle;
            TheDataGrid.Columns.Add(templateColumn);
            #endregion
            /////////////////  End Control  ////////////////////////////
        }

        #region Destructor

        /// <summary>
        /// Called by the caller to kill the stuff we're not using when we
        /// aren't using it.
        /// </summary>
        public void KillTimer()
        {
            // Only the control timer and the device handler are released here. The other timers
            // keep running until Dispose.
            if (ControlTimer != null)
            {
                ControlTimer.Stop();
                ControlTimer.Elapsed -= new ElapsedEventHandler(ControlTimer_Elapsed);
            }

            // Setup must have run first, so that TheConfig is set.
            TELLERABasicDevice dev = TheConfig.GetCIEDevice();
            dev.RemoveDisableControlHandler(new TELLERABasicDevice.OnNewControlDelegate(NewDeviceControl));
        }

        #endregion

        #endregion

        #endregion

        private void PanelGridView_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            // Selection is cleared at once, so rows never stay highlighted. Clicks act only
            // through the cell widgets.
            PanelGridView.UnselectAllCells();
        }
    }
}
