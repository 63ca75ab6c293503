/*
 * Sends one GETLONG request for the CONFIG_ACTIVATION_PROGRESS extended variable and decodes the
 * reply into a percentage. A RETURNLONG reply for that variable whose value parses as an int
 * raises both ProgressStepEvent and TriggerEvent with the number. Up to ten retries are allowed.
 */
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace TalvoMex
{
	public class GetConfigActivationProgress : Packet
	{
		public delegate void ProgressStepEventDelegate(int percentage);
		public event ProgressStepEventDelegate ProgressStepEvent;

		public GetConfigActivationProgress()
		{
			ThePacketMode = Packet.PacketMode.TransparentPacketMode;
			RetryLimit = 10;

			CIEComms.MessageElement<CIEComms.OperatingCodes> Op = CIEComms.OperatingCodes.GETLONG;
			CIEComms.MessageElement<CIEComms.ExtendedVariableCodes> ExtJob = CIEComms.ExtendedVariableCodes.CONFIG_ACTIVATION_PROGRESS;
			Ackable = false; // No acknowledgement expected. Only completion
			ByteString PS = (ByteString)Op + ExtJob;
			Payload.Add(PS);
			OnResponse += new ResponsePacketDelegate(GetConfigActivationProgress_OnResponse);
		}

		private void GetConfigActivationProgress_OnResponse(Packet TheResponse)
		{
			CIEComms.MessageElement<CIEComms.OperatingCodes> Op = CIEComms.OperatingCodes.ERROR;
			CIEComms.MessageElement<CIEComms.ExtendedVariableCodes> ExtJob = CIEComms.ExtendedVariableCodes.NONE;

			if (TheResponse != null && TheResponse.Payload.NumberOfCommands > 0)
			{
				// Retrieve the command bytes and convert them to a string
				List<byte> ProgressBytes = TheResponse.Payload.GetCommand().ToList();
				int Pos = 0;
				Op = ProgressBytes.Skip(Pos).Take(Op.Width).ToArray();
				Pos += Op.Width;
				if ((CIEComms.OperatingCodes)Op == CIEComms.OperatingCodes.RETURNLONG)
				{
					// Получили ответ
					// Get Extended Jobs code
					ExtJob = ProgressBytes.Skip(Pos).Take(ExtJob.Width).ToArray();
					Pos += ExtJob.Width;
					if ((CIEComms.ExtendedVariableCodes)ExtJob == CIEComms.ExtendedVariableCodes.CONFIG_ACTIVATION_PROGRESS)
					{
						CIEComms.MessageElementStandard<CIEComms.ConfigurationActivationProgress> Progress = ProgressBytes.Skip(Pos).ToArray();

						// Get returned progress data
						if (int.TryParse(Progress.ToString(), out int PercentDone))
						{
							ProgressStepEvent?.Invoke(PercentDone);
							TriggerEvent(PercentDone);
						}
						Finished = true;
					}
				}
				// This is reached when the operating code or the variable code does not match.
				// Callers then receive null instead of a percentage.
				if (!Finished)
				{
					TriggerEvent(null);
					Finished = true;
				}
			}
		}
	}
}
