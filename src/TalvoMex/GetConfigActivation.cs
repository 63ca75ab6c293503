/*
 * Runs a config activation poll loop. It sends a GetConfigActivationProgress request, and each
 * progress reply updates the shared progress bar. At 100 the loop raises OnComplete(true); below
 * 100 it schedules the next request one second later through GetCompletion. An optional watchdog
 * counts down once per second and calls OnTimeout when it reaches zero, and every progress reply
 * rewinds it to its starting value. The static InProgress flag is set on construction.
 */
using System;

namespace TalvoMex
{
	public class GetConfigActivation : CIEComms, IDisposable
	{

		public static bool InProgress;
		private readonly System.Timers.Timer GetCompletion = new System.Timers.Timer(1000f);
		public GetConfigActivation(ICommsStream TheComms, CIEComms.IProgress _TheProgressBar, string DialogText, bool UseTimer, int TimeoutInterval, ProgressTerminateCallback _OnTimeout)
		{
			Progress = _TheProgressBar;
			Progress.ProgressStatus = DialogText;
			InProgress = true;

			// Comms stream is needed to send packets of data
			_TheComms = TheComms;
			if (_TheComms == null)
				throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_NO_COMMS_STREAM);

			if (UseTimer)
			{
				TimeoutTimer = new System.Timers.Timer(1000f);
				TimeoutTimer.Elapsed += TimeoutTimer_Elapsed;
				TimeoutTimer.Start();
				// The timeout is held as whole one-second ticks, so 30000 ms gives 30 ticks. Any
				// interval below 1000 ms gives 0, and the countdown then never fires.
				TimeoutCounter = TimeoutInterval / 1000;
				TimeoutReset = TimeoutCounter;
				OnTimeout = _OnTimeout;
			}

			// Request config activation
			GetProgress = new GetConfigActivationProgress();
			GetProgress.ProgressStepEvent += new GetConfigActivationProgress.ProgressStepEventDelegate(GetProgress_ProgressStepEvent);
			_TheComms.SendPacket(GetProgress, false);

			Progress.PacketCountSoFar = 0;
			// Progress is reported as a percentage, so the bar expects 100 steps.
			Progress.ExpectedPacketCount = 100;
		}

		public delegate void Activationdelegate(bool IsValid);
		public event Activationdelegate OnComplete;

		public void Dispose()
		{
			Dispose(true);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (GetCompletion != null)
					GetCompletion.Dispose();

				if (TimeoutTimer != null)
					TimeoutTimer.Dispose();

			}
		}

		private void TimeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			if (TimeoutCounter > 0)
			{
				TimeoutCounter--;
				if (TimeoutCounter == 0)
				{
					TimeoutTimer.Stop();
					TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
					TimeoutTimer.Dispose();
					OnTimeout?.Invoke();
				}
			}
		}

		/// <summary>
		/// count is the percentage taken from the reply. TimeoutReset stays 0 when no watchdog was
		/// created, so the countdown is rewound only when a watchdog exists.
		/// </summary>
		private void GetProgress_ProgressStepEvent(int count)
		{
			Progress.PacketCountSoFar = count;
			if (TimeoutReset > 0)
			{
				TimeoutCounter = TimeoutReset;
			}
			if (count >= 100)
			{
				if (this.OnTimeout != null)
				{
					TimeoutTimer.Stop();
					TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
					TimeoutTimer.Dispose();
				}
				OnComplete?.Invoke(true);
			}
			else
			{
				// The handler is added here and removed in GetCompletion_Elapsed. As a result,
				// each reply below 100 attaches exactly one handler for a single delayed poll.
				GetCompletion.Elapsed += GetCompletion_Elapsed;
				GetCompletion.Start();
			}
		}

		/// <summary>
		/// The timer is stopped and its handler detached first, so it fires only once per reply. A
		/// fresh progress request is then sent, and its reply comes back into
		/// GetProgress_ProgressStepEvent.
		/// </summary>
		private void GetCompletion_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			GetCompletion.Stop();
			GetCompletion.Elapsed -= GetCompletion_Elapsed;
			if (GetProgress != null)
			{
				// Request config activation
				GetProgress = new GetConfigActivationProgress();
				GetProgress.ProgressStepEvent += new GetConfigActivationProgress.ProgressStepEventDelegate(GetProgress_ProgressStepEvent);
				_TheComms.SendPacket(GetProgress, false);
			}
		}

		private readonly ICommsStream _TheComms;
		private readonly System.Timers.Timer TimeoutTimer;

		private int TimeoutCounter;
		private readonly int TimeoutReset;
		public delegate void ProgressTerminateCallback();
		public event ProgressTerminateCallback OnTimeout;
		private GetConfigActivationProgress GetProgress;
	}
}
