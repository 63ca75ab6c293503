/*
 * Asks the panel, with one GETLONG request, for the EXTENDED_VARIABLES_PRESENT value. The answer
 * goes to TriggerEvent as an int, or as null when no usable answer arrives. TheOp and TheExtJob
 * store the request codes on the packet itself.
 */
using SELTETIA;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace TalvoMex
{
	public class GetExtendedVariablesPresent : Packet
	{
		public GetExtendedVariablesPresent()
		{
			ThePacketMode = Packet.PacketMode.TransparentPacketMode;
			Ackable = false; // No acknowledgement expected. Only completion

			CIEComms.MessageElement<CIEComms.OperatingCodes> Op = CIEComms.OperatingCodes.GETLONG;
			CIEComms.MessageElement<CIEComms.ExtendedVariableCodes> ExtJob = CIEComms.ExtendedVariableCodes.EXTENDED_VARIABLES_PRESENT;
			ByteString PS = (ByteString)Op + ExtJob;
			Payload.Add(PS);

			// Set the Response Callback and params
			OnResponse += new ResponsePacketDelegate(GetExtendedVariablesPresent_OnResponse);
			TheOp = Op;
			TheExtJob = ExtJob;
			Ackable = false;
		}

		private void GetExtendedVariablesPresent_OnResponse(Packet TheResponse)
		{
			CIEComms.MessageElement<CIEComms.OperatingCodes> Op = CIEComms.OperatingCodes.ERROR;
			CIEComms.MessageElement<CIEComms.ExtendedVariableCodes> ExtJob = CIEComms.ExtendedVariableCodes.NONE;
			// An AckDis reply is treated as no answer, before any command bytes are examined.
			if (TheResponse != null && TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckDis)
			{
				TriggerEvent(null); // Didn't get a response
				Finished = true;
				return;
			}
			if (TheResponse != null && TheResponse.Payload.NumberOfCommands > 0)
			{
				// Retrieve the command bytes and convert them to a string
				List<byte> CmdBytes = TheResponse.Payload.GetCommand().ToList();
				int Pos = 0;
				Op = CmdBytes.Skip(Pos).Take(Op.Width).ToArray();
				Pos += Op.Width;
				if ((CIEComms.OperatingCodes)Op == CIEComms.OperatingCodes.RETURNLONG)
				{
					// Get Extended Jobs code
					ExtJob = CmdBytes.Skip(Pos).Take(ExtJob.Width).ToArray();
					Pos += ExtJob.Width;
					if ((CIEComms.ExtendedVariableCodes)ExtJob == CIEComms.ExtendedVariableCodes.EXTENDED_VARIABLES_PRESENT)
					{
						// Get returned value
						int Percentage = int.Parse(Encoding.UTF8.GetString(CmdBytes.GetRange(Pos, 3).ToArray()));
						TriggerEvent(Percentage);
						Finished = true;
					}
				}
			}
			// This also covers a null response or one with no commands, so every call that reaches
			// here leaves Finished set.
			if (!Finished)
			{
				TriggerEvent(null); // Didn't get a response
				Finished = true;
			}
		}
	}
}
