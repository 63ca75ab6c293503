/*
 * Builds one BACKUPPATHSTEST request for a device address and domain, and turns each reply into a
 * BackupPath passed out through TriggerEvent. The request is sent in transparent mode with no
 * acknowledgement expected, and it may be retried three times. Each reply that carries a command
 * first raises ProgressStepEvent. The reply is then parsed field by field using a running byte
 * offset. An INVALID operating code produces an end-of-data marker, and a BACKUPPATHSRCV code
 * produces a path record, but only when the receiver fields are also present.
 */
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace TalvoMex
{
	public class GetBackupPaths : Packet
	{
		public delegate void ProgressStepEventDelegate();
		public event ProgressStepEventDelegate ProgressStepEvent;

		/// <summary>
		/// Holds one decoded reply. An INVALID reply sets EndOfData and leaves IsValid false. A
		/// complete receiver record sets IsValid and leaves EndOfData false.
		/// </summary>
		public struct BackupPath
		{
			public bool IsValid;
			public CIEComms.DomainCodes DevDomain;
			public int DevAddress;
			public CIEComms.DomainCodes RxDomain;
			public int RxAddress;
			public CIEComms.RSSILevelValue RssiLevel;
			public bool EndOfData;
		}

		public GetBackupPaths(int Address, CIEComms.DomainCodes Domain)
		{
			CIEComms.MessageElement<CIEComms.DomainCodes> TheDomain = Domain;
			CIEComms.MessageElementStandard<CIEComms.AddressType> PalmNetAddress = Address;

			ThePacketMode = Packet.PacketMode.TransparentPacketMode;
			OnResponse += new ResponsePacketDelegate(BackupPaths_OnResponse);
			Ackable = false;	// No acknowledgement expected. Only completion
			RetryLimit = 3;
			// The request is the operating code, then the device address, then the domain. Each is
			// serialised by its MessageElement type and joined in that order.
			ByteString PS = (ByteString)(CIEComms.MessageElement<CIEComms.OperatingCodes>)CIEComms.OperatingCodes.BACKUPPATHSTEST + PalmNetAddress + TheDomain;
			Payload.Add(PS);
			SELTETIA.Helpers.DebugLog("BACKUPPATHSTEST: requesting " + Domain.ToString() + " address " + Address.ToString());
		}

		private void BackupPaths_OnResponse(Packet TheResponse)
		{
			CIEComms.MessageElement<CIEComms.OperatingCodes> Op;
			CIEComms.MessageElement<CIEComms.DomainCodes> TheDevDomain;
			CIEComms.MessageElementStandard<CIEComms.AddressType> PalmNetDevAddress;
			CIEComms.MessageElement<CIEComms.DomainCodes> TheRxDomain;
			CIEComms.MessageElementStandard<CIEComms.AddressType> PalmNetRxAddress;
			CIEComms.MessageElementStandard<CIEComms.RSSILevelValue> Rssi = 0;

			if (TheResponse.Payload.NumberOfCommands > 0)
			{
				// Retrieve the command bytes and convert them to ints
				List<byte> BPBytes = TheResponse.Payload.GetCommand().ToList();
				int Pos = 0;

				ProgressStepEvent?.Invoke();

				// Each field is read from the bytes at Pos, and Pos then moves on by that field's
				// Width. Fields must therefore be read in wire order, or every later field is
				// misaligned.
				Op = BPBytes.Skip(Pos).ToArray();
				Pos += Op.Width;
				string OpName = Encoding.Default.GetString(Op);

				CIEComms.OperatingCodes opCode = (CIEComms.OperatingCodes)Enum.Parse(typeof(CIEComms.OperatingCodes), OpName);

				BackupPath BP = new BackupPath();
				switch ((int)Op)
				{
					case int val when val == (int)CIEComms.OperatingCodes.INVALID:
						BP.IsValid = false;
						BP.EndOfData = true;

						SELTETIA.Helpers.DebugLog("Received message: " + opCode.ToString());
						TriggerEvent(BP);
						break;

					case int val when val == (int)CIEComms.OperatingCodes.BACKUPPATHSRCV:
						PalmNetDevAddress = BPBytes.Skip(Pos).ToArray();
						Pos += PalmNetDevAddress.Width;
						TheDevDomain = BPBytes.Skip(Pos).ToArray();
						Pos += TheDevDomain.Width;
						BP.DevAddress = PalmNetDevAddress;
						BP.DevDomain = TheDevDomain;
						// The receiver address, receiver domain and RSSI are read only when more
						// than two bytes remain after the device fields. A shorter BACKUPPATHSRCV
						// reply raises no event at all.
						if (BPBytes.Count > Pos+2)
						{
							PalmNetRxAddress = BPBytes.Skip(Pos).ToArray();
							Pos += PalmNetRxAddress.Width;
							BP.RxAddress = PalmNetRxAddress;
							TheRxDomain = BPBytes.Skip(Pos).ToArray();
							Pos += TheRxDomain.Width;
							BP.RxDomain = TheRxDomain;
							Rssi = BPBytes.Skip(Pos).ToArray();
							// The RSSI is converted to int and stored as an RSSILevelValue.
							// RefreshBackupPaths later subtracts this value from its link budget.
							BP.RssiLevel = (CIEComms.RSSILevelValue)(int)Rssi;
							BP.IsValid = true;
							BP.EndOfData = false;

							SELTETIA.Helpers.DebugLog("Received message: " + opCode.ToString() + ": " + ((CIEComms.DomainCodes)TheRxDomain).ToString() + " " + PalmNetRxAddress.ToString() +
													" Rssi: " + ((int)Rssi).ToString());
							TriggerEvent(BP);
						}
						break;
				}
			}
		}
	}
}
