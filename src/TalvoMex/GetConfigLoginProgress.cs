/*
 * Sends one GETLONG request for the CONFIG_LOGON_PROGRESS extended variable and unpacks the
 * RETURNLONG reply into a LoginProgress record. After the two codes, the reply holds four fields
 * in order: devices to add, devices tried, devices failed and percentage done. Each is read by its
 * own MessageElementStandard type using a running offset. The record is sent out through
 * ProgressLoginEvent, which GetConfigLogin uses to drive its poll loop, and also through
 * TriggerEvent. A mismatched reply triggers a null event, and any reply that carries a command
 * marks the packet finished.
 */
using SELTETIA;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TalvoMex
{
	public class GetConfigLoginProgress : Packet
	{
		public GetConfigLoginProgress()
		{
			ThePacketMode = Packet.PacketMode.TransparentPacketMode;
			RetryLimit = 10;

			CIEComms.MessageElement<CIEComms.OperatingCodes> Op = CIEComms.OperatingCodes.GETLONG;
			CIEComms.MessageElement<CIEComms.ExtendedVariableCodes> ExtJob = CIEComms.ExtendedVariableCodes.CONFIG_LOGON_PROGRESS;
			Ackable = false; // No acknowledgement expected. Only completion
			ByteString PS = (ByteString)Op + ExtJob;
			Payload.Add(PS);
			OnResponse += new ResponsePacketDelegate(GetConfigLoginProgress_OnResponse);
		}
		/// <summary>
		/// Holds the counts and percentage decoded from one progress reply. Any field that fails to
		/// parse stays 0.
		/// </summary>
		public struct LoginProgress
		{
			public int DevicesToAdd;
			public int DevicesTried;
			public int DevicesFailed;
			public int PercentageDone;
		}

		public delegate void ProgressLoginEventDelegate(LoginProgress loginprogress);
		public event ProgressLoginEventDelegate ProgressLoginEvent;

		private void GetConfigLoginProgress_OnResponse(Packet TheResponse)
		{
			CIEComms.MessageElement<CIEComms.OperatingCodes> Op = CIEComms.OperatingCodes.ERROR;
			CIEComms.MessageElement<CIEComms.ExtendedVariableCodes> ExtJob = CIEComms.ExtendedVariableCodes.NONE;

			if (TheResponse != null && TheResponse.Payload.NumberOfCommands > 0)
			{
				// Retrieve the command bytes and convert them to ints
				int Pos = 0;
				List<byte> Loginbytes = TheResponse.Payload.GetCommand().ToList();
				// Take limits each code read to that code's width, which keeps the offset
				// arithmetic aligned with the reply layout.
				Op = Loginbytes.Skip(Pos).Take(Op.Width).ToArray();
				Pos += Op.Width;
				if ((CIEComms.OperatingCodes)Op == CIEComms.OperatingCodes.RETURNLONG)
				{
					// Get Extended Jobs code
					ExtJob = Loginbytes.Skip(Pos).Take(ExtJob.Width).ToArray();
					Pos += ExtJob.Width;
					if ((CIEComms.ExtendedVariableCodes)ExtJob == CIEComms.ExtendedVariableCodes.CONFIG_LOGON_PROGRESS)
					{
						// Get returned progress data
						LoginProgress loginprogress = new LoginProgress { DevicesToAdd = 0, DevicesTried = 0, DevicesFailed = 0, PercentageDone = 0 };
						CIEComms.MessageElementStandard<CIEComms.ConfigurationDevicesToAdd> DevicesToAdd = Loginbytes.Skip(Pos).ToArray();
						Pos += DevicesToAdd.Width;
						CIEComms.MessageElementStandard<CIEComms.ConfigurationDevicesTried> DevicesTried = Loginbytes.Skip(Pos).ToArray();
						Pos += DevicesTried.Width;
						CIEComms.MessageElementStandard<CIEComms.ConfigurationDevicesFailed> DevicesFailed = Loginbytes.Skip(Pos).ToArray();
						Pos += DevicesFailed.Width;
						CIEComms.MessageElementStandard<CIEComms.ConfigurationActivationProgress> PercentageDone = Loginbytes.Skip(Pos).ToArray();

						// Each field is converted through its text form. int.TryParse writes 0
						// when the text is not an integer, so a bad field reads as zero instead of
						// throwing. A zero percentage makes GetConfigLogin apply its ten-step
						// fallback.
						int.TryParse(DevicesToAdd.ToString(), out loginprogress.DevicesToAdd);
						int.TryParse(DevicesTried.ToString(), out loginprogress.DevicesTried);
						int.TryParse(DevicesFailed.ToString(), out loginprogress.DevicesFailed);
						int.TryParse(PercentageDone.ToString(), out loginprogress.PercentageDone);
						ProgressLoginEvent?.Invoke(loginprogress);
						TriggerEvent(loginprogress);
						Finished = true;
					}
				}
				if (!Finished)
				{
					TriggerEvent(null);
					Finished = true;
				}
			}
		}
	}
}
