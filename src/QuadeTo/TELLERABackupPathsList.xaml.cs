/*
 * Refreshes the backup path data of a configuration's devices, one device at a time, with a shared
 * progress bar. RefreshBackupPaths resets every path, queues the devices and starts a
 * RefreshBackupPaths worker for the head of the queue. The worker reports each path through
 * UpdateData and signals OnComplete when done. That handler removes the finished device, sorts its
 * paths, redraws the control and arms a two-second timer that starts a worker for the next device.
 * _InProgress blocks overlapping runs, and OnBackupPathsCompletion ends the comms job, closes the
 * port and empties the queue.
 */
using TalvoMex;
using CaldaTia;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace QuadeTo
{
	/// <summary>
	/// Interaction logic for TELLERABackupPathsList.xaml
	/// </summary>
	public partial class TELLERABackupPathsList : TELLERAWorkArea, IDisposable
	{
		private Configuration TheConfiguration;
		private ICommsStream _TheComms;
		/// <summary>
		/// Durations in milliseconds; the timer and progress handler below take values in this
		/// unit.
		/// </summary>
		public const int ONE_SECOND = 1000;
		public const int TWO_SECONDS = 2000;
		public const int SIX_SECONDS = 6000;
		public const int TEN_SECONDS = 10000;
		public const int THIRTY_SECONDS = 30000;
		public const int SIXTY_SECONDS = 60000;
		public const int TWO_MINUTES = 120000;
		private System.Timers.Timer DoNextTimer;
		private bool _InProgress = false;
		readonly String ProgressBar_BackupPaths1;
		readonly String ProgressBar_BackupPaths2;
		/// <summary>
		/// Running progress count; each worker starts from it and hands an updated value back
		/// through OnComplete.
		/// </summary>
		private int ProgressSoFar = 0;
		public TELLERAProgressBarNew ProgressFormNew;
		/// <summary>
		/// Work queue; index 0 is always the device whose worker is currently running.
		/// </summary>
		private Collection<CaldaTia.TELLERABasicDevice> DevicesToDo;

		public bool InProgress
		{
			get { return _InProgress; }
		}


		public TalvoMex.CIEComms.IProgress TheProgressBar;
		private Form1.SingleBarProgressHandler PktHandler;
		
		private RefreshBackupPaths GetBackupPaths;

		
		public TELLERABackupPathsList(ICommsStream TheCommsStream)
			: base()
		{
			InitializeComponent();
			if (TheCommsStream != null)
			{
				_TheComms = TheCommsStream;
			}
			ProgressBar_BackupPaths1 = Properties.Resources.ProgressBar_BackupPaths1;
			ProgressBar_BackupPaths2 = Properties.Resources.ProgressBar_BackupPaths2;

			// Redraws the control from the current configuration, so SetConfiguration must have
			// supplied one first.
			OnRefreshViewEvent += new RefreshViewDelegate(UpdateView);
		}

		/// <summary>
		/// Must be called before RefreshBackupPaths, which reads the device list from the stored
		/// configuration.
		/// </summary>
		public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
		{
			TheConfiguration = RequiredConfiguration;
			BackupPathControl.Setup(TheConfiguration);
		}

		private void Forward_Button_Click(object sender, MouseButtonEventArgs e)
		{
			GoForward();
		}

		private void Back_Button_Click(object sender, MouseButtonEventArgs e)
		{
			GoBack();
		}

		private void UpdateView()
		{
			BackupPathControl.Setup(TheConfiguration);
			return;
		}

		public void RefreshBackupPaths(ICommsStream _theComms)
		{
			if (_InProgress)
			{
				return;
			}
			_InProgress = true;
			_TheComms = _theComms;

			bool include_cie = true;
			ProgressSoFar = 0;
			// The boolean is passed to the configuration's device query as given.
			DevicesToDo = TheConfiguration.GetAllDevicesExcludingCIE(include_cie);

			foreach (TELLERABasicDevice dev in DevicesToDo)
			{
				foreach (TELLERABackupPath path in dev.BackupPaths)
				{
					// Clears results from any earlier run so that only data reported in this run
					// remains.
					path.BackupLevel = 0;
					path.BackupStatus = SignalSetting.Unknown;
				}
			}


			// Needs at least two devices; with zero or one an error dialog is shown and the flag
			// is cleared so a later call can start.
			if (DevicesToDo.Count() >= 2)
			{
				PktHandler = new Form1.SingleBarProgressHandler(Properties.Resources.ProgressBar_BackupPaths, "", true, TWO_MINUTES, OnBackupPathsCompletion, null, true);
				// TheProgressBar is passed by ref, so whatever value the worker assigns to it is
				// the object the status line below writes to.
				GetBackupPaths = new RefreshBackupPaths(_TheComms, TheConfiguration, DevicesToDo[0], ref TheProgressBar, ProgressSoFar);
				PktHandler.ProgressHandler = GetBackupPaths.Progress;

				TheProgressBar.ProgressStatus = ProgressBar_BackupPaths1 + " " + DevicesToDo[0].FireInfoType.Description + " " +  ProgressBar_BackupPaths2 + " " + DevicesToDo[0].GetAddress().ToString();
				GetBackupPaths.OnComplete += OnComplete_RefreshBackupPaths;
				GetBackupPaths.OnUpdateData += UpdateData;
			}
			else
			{
				new ModalDialog(Properties.Resources.ErrorMessage_032, Properties.Resources.ErrorMessage_000);
				_InProgress = false;
			}
		}

		public void OnBackupPathsCompletion(CIEComms.CompletionType completion)
		{
			if (_TheComms != null)
			{
				_TheComms.EndCurrentJob();
				_TheComms.CloseCommsPort();
			}

			// Emptying the queue makes any later OnComplete or timer tick find nothing left to
			// start.
			DevicesToDo.Clear();
			_InProgress = false;
		}

		public void OnBackupPathsCancel()
		{
			OnBackupPathsCompletion(CIEComms.CompletionType.Cancelled);
		}

		private void OnComplete_RefreshBackupPaths(Object ReturnedData)
		{
			if (ReturnedData != null)
			{
				// The returned object is unboxed as an int and becomes the start value for the
				// next worker.
				ProgressSoFar = (int)ReturnedData;
				
			}

			// The queue advances only while this page type is the current view; otherwise it is
			// left as it is and no next device starts.
			if (Form1.TheForm1.CurrentView.GetType() == typeof(TELLERABackupPathsList))
			{
				if (DevicesToDo.Count > 0)
				{
					CaldaTia.TELLERABasicDevice last_device = DevicesToDo[0];
					SELTETIA.Helpers.DebugLog("Removing " + last_device.GetTypeAddress());
					DevicesToDo.RemoveAt(0);
					last_device.SortBackupPaths();
					// The control is redrawn asynchronously on this page's dispatcher, and any
					// exception from the cast or refresh is ignored.
					this.Dispatcher.BeginInvoke(new Action(delegate
					{
						try
						{
							((TELLERABackupPathsList)(object)Form1.TheForm1.CurrentView).BackupPathControl.RefreshSetup(TheConfiguration);
						}
						catch (Exception){}
					}));
					if (DevicesToDo.Count() > 0)
					{
						// Example: with three devices queued, the first completion leaves two, so
						// the next worker starts two seconds later.
						DoNextTimer = new System.Timers.Timer(TWO_SECONDS);
						DoNextTimer.Elapsed += DoNextTimer_Elapsed;
						DoNextTimer.Start();
					}
					else
					{
						// Ends the comms job and closes the port before the progress bar is marked
						// as successful.
						OnBackupPathsCompletion(CIEComms.CompletionType.Success);
						TheProgressBar.ProgressComplete(System.String.Empty, TalvoMex.CIEComms.CompletionType.Success);
						if (GetBackupPaths != null)
							GetBackupPaths.Dispose();
					}
				}
			}
		}
				
		private void UpdateData(Object ReturnedData)
		{

			TELLERABackupPath path = null;
			if (ReturnedData != null)
			{
				path = (TELLERABackupPath)ReturnedData;
				// The path goes to the device whose ident matches the path's reporting device,
				// which need not be the device being processed.
				TheConfiguration.GetDeviceByIdent(path.ReportDevice.GetIdent().ToString()).BackupPaths.Add(path);
			}
		}


		private void DoNextTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{

			// The timer is stopped, unhooked and disposed on its first tick, so it fires once per
			// device.
			DoNextTimer.Stop();
			DoNextTimer.Elapsed -= DoNextTimer_Elapsed;
			DoNextTimer.Dispose();
			// Elapsed runs on a pool thread, so the app culture is applied there before any
			// resource text is built.
			if (Form1.TheForm1.TheAppCulture != null)
			{
				System.Threading.Thread.CurrentThread.CurrentUICulture =
						Form1.TheForm1.TheAppCulture;
			}
			if (DevicesToDo.Count() > 0)
			{
				GetBackupPaths = new RefreshBackupPaths(_TheComms, TheConfiguration, DevicesToDo[0], ref TheProgressBar, ProgressSoFar);
				// The single progress handler is kept and pointed at the new worker's progress.
				PktHandler.ProgressHandler = GetBackupPaths.Progress;
				if (DevicesToDo.Count() > 0)
				{
					TheProgressBar.ProgressStatus = ProgressBar_BackupPaths1 + " " + DevicesToDo[0].FireInfoType.Description + " " +  ProgressBar_BackupPaths2 + " " + DevicesToDo[0].GetAddress().ToString();
				}
				GetBackupPaths.OnComplete += OnComplete_RefreshBackupPaths;
				GetBackupPaths.OnUpdateData += UpdateData;
			}

		}

		public delegate void ShowProgressBarDelegate(Configuration TheConfig, string header, bool use_timer, int timeout, TELLERAProgressBarNew.ProgressCompletionDelegate OnCompletion);

		public void ShowProgressBar(Configuration TheConfig, string Header, bool use_timer, int timeout, TELLERAProgressBarNew.ProgressCompletionDelegate OnCompletion)
		{
			// Asynchronous, so ProgressFormNew is set only after the dispatcher runs
			// _ShowProgressBar; a TerminateProgress call before then does nothing.
			this.Dispatcher.BeginInvoke(new ShowProgressBarDelegate(_ShowProgressBar),
			new object[] { TheConfig, Header, use_timer, timeout, OnCompletion });
		}


		private void _ShowProgressBar(Configuration TheConfig, String header, bool use_timer, int timeout, TELLERAProgressBarNew.ProgressCompletionDelegate OnCompletion)
		{
			ProgressFormNew = new TELLERAProgressBarNew(TheConfig, header, use_timer, timeout, OnCompletion, Properties.Resources.MessageBox_Waiting, true, null);

		}

		public void TerminateProgress()
		{

			if (ProgressFormNew != null)
			{
				ProgressFormNew.Finished();
			}
		}

		/// <summary>
		/// Hides the base Dispose and routes to the override below.
		/// </summary>
		new public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		public override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Releases the current worker and any pending timer, so no next device starts
				// after disposal.
				if (GetBackupPaths != null)
					GetBackupPaths.Dispose();

				if (DoNextTimer != null)
				{
					DoNextTimer.Stop();
					DoNextTimer.Elapsed -= DoNextTimer_Elapsed;
					DoNextTimer.Dispose();
				}
			}
			base.Dispose(disposing);
		}

	}
}
