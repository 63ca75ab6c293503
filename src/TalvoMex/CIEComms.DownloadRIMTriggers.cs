/*
 * Builds the RIM trigger entries that are downloaded to the CIE, one list for devices and one for
 * fire zones. Each builder packs an item's positive trigger values into a four-slot array padded
 * with 0xff, adds an entry only when at least one trigger is positive, and returns the list's
 * count. DoNextDownloadJob moves the download on by invoking the config-packet event handler.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
	public partial class CIEComms
	{
		public partial class DownloadAllDevicesToCIE : CIEComms
		{
			/// <summary>
			/// Calls the config-packet event handler directly with a null argument to start the
			/// next download step.
			/// </summary>
			private void DoNextDownloadJob()
			{
				NewDownloadConfigPacket_OnEvent(null);
			}

			/// <summary>
			/// Build CIE device access data struct
			/// </summary>
			/// <returns>Number of devices with config to download</returns>
			private int BuildRIMTriggersAddress()
			{
				// The list is rebuilt from scratch on each call, so entries from an earlier build
				// are dropped.
				RIMDevList = new List<RIMTriggersDetails>();
				foreach (CaldaTia.TELLERABasicDevice device in DeviceList)
				{
					if (device.GetType() == typeof(CaldaTia.CIE) || device.GetType() == typeof(CaldaTia.RangeExtender))
					{
						continue;
					}
					// DomainType is a shared field, so a device whose FireInfoType is neither Fire
					// nor Info keeps the value set for the previous device.
					switch (device.FireInfoType.Value)
					{
						case CaldaTia.FireInfoType.Fire:
							DomainType = DomainCodes.PHYSICAL_FIRE_DEVICE;
							break;
						case CaldaTia.FireInfoType.Info:
							DomainType = DomainCodes.PHYSICAL_INFO_DEVICE;
							break;
					}
					switch (device.DeviceType.Value)
					{
						case CaldaTia.DeviceTypeSettings.Callpoint:
						case CaldaTia.DeviceTypeSettings.DualDetector:
						case CaldaTia.DeviceTypeSettings.DualDetectorSounder:
						case CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon:
						case CaldaTia.DeviceTypeSettings.DualIOUnit:
							// Info devices and devices with more than four triggers are skipped,
							// because the entry has only four slots.
							if (DomainType != DomainCodes.PHYSICAL_INFO_DEVICE && device.RIMTriggers.Count <= 4)
							{
								var dataPresent = false;
								// Positive triggers are packed to the front and unused slots stay
								// 0xff, so triggers {0, 3} give {3, 0xff, 0xff, 0xff}.
								int[] addresses = {
													  0xff,
													  0xff,
													  0xff,
													  0xff,
												  };
								var i = 0;
								foreach (var address in device.RIMTriggers)
								{
									if (address > 0)
									{
										addresses[i++] = (int)address;
										dataPresent = true;
									}
								}

								// A device with no positive trigger gets no entry, so the returned
								// count covers only devices with data.
								if (dataPresent)
								{
									var newRIM = new RIMTriggersDetails
									{
										DomainCode = DomainType,
										DeviceAddress = (uint)device.GetAddress(),
										RimAddr = addresses
									};
									RIMDevList.Add(newRIM);
								}
							}
							break;
					}
				}

				return RIMDevList.Count;
			}

			/// <summary>
			/// Build CIE zone access data struct
			/// </summary>
			/// <returns>Number of zones with config to download</returns>
			private int BuildRIMTriggersZone()
			{
				RIMZonList = new List<RIMTriggersDetails>();
				foreach (var device in TheConfiguration.Zones.FireList)
				{
					// Uses the same packing as for devices, but every fire zone is considered and
					// its ID serves as the address.
					if (device.RIMTriggers.Count <= 4)
					{
						var dataPresent = false;
						int[] addresses = {
													  0xff,
													  0xff,
													  0xff,
													  0xff,
												  };
						var i = 0;
						foreach (var addr in device.RIMTriggers)
						{
							if (addr > 0)
							{
								addresses[i++] = addr;
								dataPresent = true;
							}
						}

						if (dataPresent)
						{
							var newRIM = new RIMTriggersDetails
							{
								DomainCode = DomainCodes.FIRE_ZONE,
								DeviceAddress = device.ID,
								RimAddr = addresses
							};
							RIMZonList.Add(newRIM);
						}
					}
				}

				return RIMZonList.Count;
			}
		}
	}
}
