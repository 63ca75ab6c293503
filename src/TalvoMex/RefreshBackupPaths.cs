/*
 * The constructor sends one GetBackupPaths request, guarded by a 30-second watchdog, and each
 * decoded reply arrives at BackupPath_OnEvent. Accepted paths are rated by comparing the RSSI
 * against a fixed link budget, published through OnUpdateData, and used to restart the watchdog;
 * the devices they cover are removed from ResponseDevices. On end of data, the progress count is
 * increased by the devices still listed, the request is marked finished, OnComplete fires and the
 * comms port is closed. If the watchdog expires first, the progress bar is instead completed with
 * a Timeout result.
 */
using QuadeTo;
using CaldaTia;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TalvoMex
{
	/// <summary>
	/// Requests the backup radio paths of one device and turns each reply into a rated
	/// TELLERABackupPath for OnUpdateData. OnComplete gets the progress count once the panel signals
	/// end of data.
	/// </summary>
	public class RefreshBackupPaths : CIEComms, IDisposable
	{
		private readonly Configuration _TheConfig;
		private readonly ICommsStream _TheComms;
		private readonly TELLERABasicDevice TheDevice;
		private TELLERABackupPath BackupPath;
		private readonly GetBackupPaths BackupPathRequest;
		public delegate void CompletionDelegate(object data);
		public delegate void DoNextDelegate();
		private System.Timers.Timer TimeoutTimer;

		public CompletionDelegate OnComplete;
		public CompletionDelegate OnUpdateData;
		public DoNextDelegate DoNext;
		private static bool _InProgress;
		public static bool InProgress
		{
			get { return _InProgress; }
		}
		/// <summary>
		/// Defaults to INVALID. The constructor chooses the actual value from the device kind:
		/// range extender, fire device or info device.
		/// </summary>
		private readonly DomainCodes DomainType = DomainCodes.INVALID;

		/// <summary>
		/// Lists the devices, plus the CIE, that are still waiting for a path. Accepted replies
		/// remove entries, and at end of data the count of whatever remains is added to progress.
		/// </summary>
		private readonly System.Collections.ObjectModel.Collection<TELLERABasicDevice> ResponseDevices;
		private const int GOOD_SIGNAL = 20;
		/// <summary>
		/// The signal margin is LINK_BUDGET minus the reported RSSI. A margin at or above
		/// GOOD_SIGNAL is rated good.
		/// </summary>
		private const int LINK_BUDGET = 120;

		public RefreshBackupPaths(ICommsStream _theComms, Configuration _theConfig, CaldaTia.TELLERABasicDevice _theDevice, ref IProgress _TheProgressBar, int ProgressSoFar)
		{
			TimeoutTimer = new System.Timers.Timer();
			// The caller's progress reference is replaced with this new instance through the ref
			// parameter, so the caller watches the same object this class updates.
			Progress = new IProgress();
			_TheProgressBar = Progress;
			_TheConfig = _theConfig;
			_TheComms = _theComms ?? throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_NO_COMMS_STREAM);
			TheDevice = _theDevice;

			bool WantCIE = true;
			ResponseDevices = _TheConfig.GetAllDevicesAndCIE(WantCIE);
			// The expected step count is the square of the list size minus one. For example, five
			// devices plus the CIE give (6 - 1)^2 = 25.
			Progress.ExpectedPacketCount = (int)Math.Pow(ResponseDevices.Count - 1, 2);
			Progress.ProgressCompletedCallback += new IProgress.ProgressCompleteCallback(Progress_ProgressCallback);

			Progress.PacketCountSoFar = ProgressSoFar;

			// With no device, nothing is sent and the watchdog never starts, so neither OnComplete
			// nor a timeout will fire.
			if (TheDevice != null)
			{
				if (TheDevice is CaldaTia.RangeExtender)
					DomainType = DomainCodes.RANGE_EXTENDER;
				else if (TheDevice.FireInfoType.Value == CaldaTia.FireInfoType.Fire)
					DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
				else
					DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;

				// The device's path list is emptied before the request goes out, so it starts this
				// refresh empty.
				_theDevice.BackupPaths.Clear();
				SELTETIA.Helpers.DebugLog("Backup Paths requesting address " + TheDevice.GetAddress().ToString());
				BackupPathRequest = new GetBackupPaths(TheDevice.GetAddress(), DomainType)
				{
					ThePacketMode = Packet.PacketMode.TransparentPacketMode
				};

				BackupPathRequest.SetEvent(new Packet.EventDelegate(BackupPath_OnEvent));

				_InProgress = true;

				TimeoutTimer.Interval = 30000;
				TimeoutTimer.Elapsed += TimeoutTimer_Elapsed;
				TimeoutTimer.Start();

				BackupPathRequest.ProgressStepEvent += Test_ProgressStepEvent;
				_TheComms.SendPacket(BackupPathRequest, false);
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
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
		/// <summary>
		/// Fires after 30 seconds without an accepted path. It does not cancel the request; it only
		/// clears InProgress and completes the bar with a Timeout result.
		/// </summary>
		private void TimeoutTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			TimeoutTimer.Stop();
			TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
			_InProgress = false;
			Progress.ProgressComplete("", CompletionType.Timeout);
		}
		/// <summary>
		/// Restarting the timer opens a fresh 30-second window. The handler is removed before being
		/// added again, so only one stays attached.
		/// </summary>
		private void RefreshTimer()
		{
			if (TimeoutTimer != null)
			{
				TimeoutTimer.Stop();
				TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
				TimeoutTimer.Interval = 30000;
				TimeoutTimer.Elapsed += new System.Timers.ElapsedEventHandler(TimeoutTimer_Elapsed);
				TimeoutTimer.Start();
			}
			else
			{
				SELTETIA.Helpers.DebugLog("TimeoutTimer has gone!");
			}
		}
		private void Progress_ProgressCallback()
		{
		}
		/// <summary>
		/// GetBackupPaths raises this for every reply that carries a command, so the bar moves one
		/// step per reply.
		/// </summary>
		private void Test_ProgressStepEvent()
		{
			Progress.PacketCountSoFar++;
		}
		private void BackupPath_OnEvent(object ReturnedData)
		{
			CaldaTia.TELLERABasicDevice DeviceA = null;
			CaldaTia.TELLERABasicDevice DeviceB = null;

			if (ReturnedData != null && ReturnedData is GetBackupPaths.BackupPath BP)
			{
				if (BP.IsValid)
				{
					// Push back first response to spreadsheet
					DeviceA = _TheConfig.GetDevice(BP.DevAddress, BP.DevDomain);
					DeviceB = _TheConfig.GetDevice(BP.RxAddress, BP.RxDomain);
					// A receiver in the CONTROL domain is resolved to the CIE rather than looked
					// up by address.
					if (BP.RxDomain == CIEComms.DomainCodes.CONTROL)
						DeviceB = _TheConfig.GetCIEDevice();
					SELTETIA.Helpers.DebugLog("Backup path received from address " + DeviceA?.GetTypeAddress() + " for address " + DeviceB?.GetTypeAddress());
					if (DeviceA != null && DeviceB != null)
					{

						// Paths reported from the CIE itself are ignored. Because such a reply is
						// valid, it cannot also carry end of data.
						if (DeviceA is CaldaTia.CIE)
							return;
						// A direct path to the CIE stores the margin on the device as both its in
						// and out levels, and is published as a self path with an Invalid rating.
						if (DeviceB is CaldaTia.CIE)
						{
							ResponseDevices.Remove(DeviceA);
							ResponseDevices.Remove(DeviceB);
							int Signal = LINK_BUDGET - (int)BP.RssiLevel;
							DeviceA.SignalLevelOut = Signal;
							DeviceA.SignalLevelIn = Signal;
							BackupPath = new TELLERABackupPath(DeviceA, DeviceA, SignalSetting.Invalid, 0);
							OnUpdateData?.Invoke(BackupPath);
							RefreshTimer();
						}
						else if (DeviceA.GetParentDevice() == DeviceB.GetParentDevice())
						{
							// Only devices under the same parent are compared. Pairs with
							// different parents are not published and do not restart the watchdog.
							if (DeviceA.GetTypeAddress() != DeviceB.GetTypeAddress())
							{
								ResponseDevices.Remove(DeviceA);
								ResponseDevices.Remove(DeviceB);
								int Signal = LINK_BUDGET - (int)BP.RssiLevel;
								// Worked examples of the rating: RSSI 90 gives a margin of 30,
								// rated GoodSignal; 110 gives 10, rated LowSignal; 125 gives -5,
								// rated Offline.
								if (Signal >= GOOD_SIGNAL)
								{
									BackupPath = new TELLERABackupPath(DeviceA, DeviceB, SignalSetting.GoodSignal, Signal);
								}
								else if (Signal > 0)
								{
									BackupPath = new TELLERABackupPath(DeviceA, DeviceB, SignalSetting.LowSignal, Signal);
								}
								else
								{
									BackupPath = new TELLERABackupPath(DeviceA, DeviceB, SignalSetting.Offline, Signal);
								}
								OnUpdateData?.Invoke(BackupPath);
								RefreshTimer();
							}
							else
							{
								ResponseDevices.Remove(DeviceA);
								ResponseDevices.Remove(DeviceB);
								// When both ends have the same type address, the path is published
								// as Invalid with a signal of 0.
								BackupPath = new TELLERABackupPath(DeviceA, DeviceB, SignalSetting.Invalid, 0);
								OnUpdateData?.Invoke(BackupPath);
								RefreshTimer();
							}
						}
					}
				}
				else if (BP.EndOfData)    // Still get Endofdata even when invalid path (so don't move progress bar up then
				{
					// An INVALID reply ends the run. Devices that never produced a path are
					// counted as done in one step, and the list is emptied.
					Progress.PacketCountSoFar += ResponseDevices.Count;
					ResponseDevices.Clear();
				}
				if (BP.EndOfData)
				{
					// Any end-of-data reply marks the request finished and gives OnComplete the
					// final progress count. It then stops the watchdog and closes the comms port.
					BackupPathRequest.Finished = true;
					_InProgress = false;
					OnComplete?.Invoke(Progress.PacketCountSoFar);
					if (TimeoutTimer != null)
					{
						TimeoutTimer.Stop();
						TimeoutTimer.Elapsed -= TimeoutTimer_Elapsed;
					}
					_TheComms.CloseCommsPort();
				}
			}
		}
	}
}
