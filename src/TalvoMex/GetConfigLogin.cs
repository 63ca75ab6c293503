/*
 * Polls the panel for config login progress every two seconds until it reports 100 percent or the
 * progress bar is stopped. It then clears the static InProgress flag and raises OnComplete(true)
 * with the last reply. Each GetConfigLoginProgress reply comes back through
 * GetLogin_ProgressLoginEvent, which updates PercentageDone and the bar and then decides whether
 * to arm the next poll.
 */
using System;

namespace TalvoMex
{
	public class GetConfigLogin : CIEComms, IDisposable
	{
		public static bool InProgress;
		private readonly System.Timers.Timer GetCompletion = new System.Timers.Timer(2000f);
		public GetConfigLogin(ICommsStream TheComms, CIEComms.IProgress _TheProgressBar, string DialogText)
		{
			Progress = _TheProgressBar;
			Progress.ProgressStatus = DialogText;
			InProgress = true;

			// Comms stream is needed to send packets of data
			_TheComms = TheComms ?? throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_NO_COMMS_STREAM);

			// Request config login progress
			var GetLogin = new GetConfigLoginProgress();
			GetLogin.ProgressLoginEvent += new GetConfigLoginProgress.ProgressLoginEventDelegate(GetLogin_ProgressLoginEvent);
			_TheComms.SendPacket(GetLogin, false);

			Progress.PacketCountSoFar = 0;
			Progress.ExpectedPacketCount = 100;
		}

		public delegate void LoginDelegate(bool IsValid, GetConfigLoginProgress.LoginProgress LoginProgress);
		public delegate void ProgressTerminateCallback();
		public event LoginDelegate OnComplete;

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
			}
		}
		private void GetLogin_ProgressLoginEvent(GetConfigLoginProgress.LoginProgress loginprogress)
		{
			// A reading of zero still advances the bar by ten. For example, three zero replies
			// give 30, and a later reply of 55 replaces that with 55.
			if (loginprogress.PercentageDone == 0)
				PercentageDone += 10;
			else
				PercentageDone = loginprogress.PercentageDone;

			Progress.PacketCountSoFar = PercentageDone;
			if (PercentageDone < 100 && !Progress.IsStopped)
			{
				// Removing the handler before adding it keeps exactly one handler on the timer,
				// even if two replies arrive before it fires.
				GetCompletion.Elapsed -= GetCompletion_Elapsed;
				GetCompletion.Elapsed += GetCompletion_Elapsed;
				GetCompletion.Start();
			}
			else
			{
				GetCompletion.Elapsed -= GetCompletion_Elapsed;
				InProgress = false;
				OnComplete?.Invoke(true, loginprogress);
			}
		}
		private void GetCompletion_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			GetCompletion.Stop();
			GetCompletion.Elapsed -= GetCompletion_Elapsed;
			// The conditions are checked again because the bar may have been stopped, or the flag
			// cleared, during the two-second wait.
			if (PercentageDone < 100 && !Progress.IsStopped && InProgress)
			{
				// Request config login progress
				var GetLogin = new GetConfigLoginProgress();
				GetLogin.ProgressLoginEvent += new GetConfigLoginProgress.ProgressLoginEventDelegate(GetLogin_ProgressLoginEvent);
				_TheComms.SendPacket(GetLogin, false);
			}
		}
		private readonly ICommsStream _TheComms;
		private int PercentageDone;

	}
}
