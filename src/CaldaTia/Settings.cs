/*
 * Wraps enum-valued settings (colour, distance unit, software package) in lookup types that map
 * each value to a description key, and models a firmware version that can be parsed, formatted and
 * compared. The colour and distance types also serve as combo-box selection handlers. The colour
 * handler reads the chosen item as a colour and asks the shared SKU manager for a matching SKU for
 * the bound device. It then writes back the SKU number and the colour that SKU reports.
 * FirmwareLevelType turns "major.minor" or "major.minor.build" text into numbers and a panel type,
 * and its operators compare versions only when both sides are valid and share a panel type.
 */
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Linq;
using QuadeTo;

namespace CaldaTia
{
	/// <summary>
	/// Holds one Colours value plus description keys for each colour; construction rejects any
	/// value that is not a defined Colours member.
	/// </summary>
	public class ColourSetting : BasicDescriptionLookup<Colours>
	{
		// Implicit conversion from Colours to ColourSetting.
		// Type wrapping direct update of values.
		public static implicit operator ColourSetting(Colours Val)
		{
			return new ColourSetting(Val);
		}

		/// <summary>
		/// The int is cast without a range check here, so an int that is not a defined Colours
		/// value reaches the constructor and throws TELLERAError there.
		/// </summary>
		public static implicit operator ColourSetting(int Val)
		{
			return new ColourSetting((Colours)Val);
		}

		// Explicit lookup based on Val.
		public ColourSetting(Colours Val)
		{
			// The dictionary is filled only while it is still null, so whichever instance is built
			// first supplies the keys and later constructions leave an existing dictionary as it
			// is.
			if (Descriptions == null)
			{
				Descriptions = new Dictionary<Colours, string>
				{
					{ Colours.NA, "Colours_NA" },
					{ Colours.RED, "Colours_Red" },
					{ Colours.WHITE, "Colours_White" },
					{ Colours.BLACK, "Colours_Black" },
					{ Colours.BLUE, "Colours_Blue" }
				};
			}

			// Enum.IsDefined needs an exact member, so an out-of-range or combined cast value
			// throws ERROR_INVALID_OPTION instead of being stored.
			if (Enum.IsDefined(typeof(Colours), Val))
			{
				this._Value = Val;
			}
			else
			{
				throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
			}

			this._Value = Val;
		}

		/// <summary>
		/// Reacts to only the first added item, which must be a ValueClass or the cast throws. It
		/// routes on the combo box's DataContext: a device object, a DeviceEditorData wrapper, or
		/// DefaultSettings.
		/// </summary>
		public void OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
		{
			// A cleared selection adds no items, so nothing changes.
			if (e.AddedItems.Count > 0)
			{
				ValueClass pattern = (ValueClass)e.AddedItems[0];
				// When the sender is not a ComboBox, the as-cast yields null and the handler does
				// nothing.
				ComboBox combobox = sender as ComboBox;
				if (combobox != null)
				{
					if (combobox.DataContext is TELLERABasicDevice)
					{
						// The type tests run in order and the first match wins, so a context that
						// matches more than one branch takes the earliest one.
						if (combobox.DataContext is SounderBeacon)
						{
							// Only the sounder-beacon branch takes mounting and VAD colour from
							// the device itself; language is fixed to EN and voltage to NA in
							// every branch.
							Colours chosen = (Colours)pattern.Value;
							Languages language = Languages.EN;
							Voltages voltage = Voltages.NA;
							Mounting mount = (combobox.DataContext as SounderBeacon).Mount.Value;
							VAD vad = (combobox.DataContext as SounderBeacon).VADColour.Value;

							// When no SKU matches, the result is null and the device keeps its old
							// SKU and colour. Otherwise both are set from the SKU, so the stored
							// colour is the SKU's colour rather than the raw selection.
							var valid = Form1.TheSKUManager.GetValidSKU(combobox.DataContext as SounderBeacon, voltage, language, mount, chosen, vad);
							if (valid != null)
							{
								(combobox.DataContext as SounderBeacon).SKU_Number = valid.SKUNumber;
								(combobox.DataContext as SounderBeacon).Colour = valid.Colour;
							}
						}
						else if (combobox.DataContext is Sounder)
						{
							// Sounder, SmartDoor and Callpoint pass NA for mounting and VAD, so
							// only the chosen colour narrows the SKU search.
							Colours chosen = (Colours)pattern.Value;
							Languages language = Languages.EN;
							Voltages voltage = Voltages.NA;
							Mounting mount = Mounting.NA;
							VAD vad = VAD.NA;

							var valid = Form1.TheSKUManager.GetValidSKU(combobox.DataContext as Sounder, voltage, language, mount, chosen, vad);
							if (valid != null)
							{
								(combobox.DataContext as Sounder).SKU_Number = valid.SKUNumber;
								(combobox.DataContext as Sounder).BodyColour = valid.Colour;
							}
						}
						else if (combobox.DataContext is SmartDoor)
						{
							Colours chosen = (Colours)pattern.Value;
							Languages language = Languages.EN;
							Voltages voltage = Voltages.NA;
							Mounting mount = Mounting.NA;
							VAD vad = VAD.NA;

							var valid = Form1.TheSKUManager.GetValidSKU(combobox.DataContext as SmartDoor, voltage, language, mount, chosen, vad);
							if (valid != null)
							{
								(combobox.DataContext as SmartDoor).SKU_Number = valid.SKUNumber;
								(combobox.DataContext as SmartDoor).BodyColour = valid.Colour;
							}
						}
						else if (combobox.DataContext is Callpoint)
						{
							Colours chosen = (Colours)pattern.Value;
							Languages language = Languages.EN;
							Voltages voltage = Voltages.NA;
							Mounting mount = Mounting.NA;
							VAD vad = VAD.NA;

							var valid = Form1.TheSKUManager.GetValidSKU(combobox.DataContext as Callpoint, voltage, language, mount, chosen, vad);
							if (valid != null)
							{
								(combobox.DataContext as Callpoint).SKU_Number = valid.SKUNumber;
								(combobox.DataContext as Callpoint).BodyColour = valid.Colour;
							}
						}
					}
					else if (combobox.DataContext is DeviceEditorData)
					{
						// For the editor wrapper, the branch is chosen by the device's DeviceType
						// value, not its runtime type; any device type other than the three cases
						// changes nothing.
						var deveditdata = combobox.DataContext as DeviceEditorData;

						switch (deveditdata.Device.DeviceType.Value)
						{
							case DeviceTypeSettings.SounderBeacon:
								{
									Colours chosen = (Colours)pattern.Value;
									Languages language = Languages.EN;
									Voltages voltage = Voltages.NA;
									Mounting mount = (deveditdata.Device as SounderBeacon).Mount.Value;
									VAD vad = (deveditdata.Device as SounderBeacon).VADColour.Value;

									// The lookup is given the wrapped device as is; the as-cast
									// and null check below guard only the write-back.
									var valid = Form1.TheSKUManager.GetValidSKU(deveditdata.Device, voltage, language, mount, chosen, vad);
									if (valid != null)
									{
										SounderBeacon snb = deveditdata.Device as SounderBeacon;
										// A null here means the device's runtime type disagrees
										// with its DeviceType, and the found SKU is then
										// discarded.
										if (snb != null)
										{
											snb.SKU_Number = valid.SKUNumber;
											snb.Colour = valid.Colour;

										}
									}
								}
								break;

							case DeviceTypeSettings.Sounder:
								{
									Colours chosen = (Colours)pattern.Value;
									Languages language = Languages.EN;
									Voltages voltage = Voltages.NA;
									Mounting mount = Mounting.NA;
									VAD vad = VAD.NA;

									var valid = Form1.TheSKUManager.GetValidSKU(deveditdata.Device, voltage, language, mount, chosen, vad);
									if (valid != null)
									{
										Sounder snb = deveditdata.Device as Sounder;
										if (snb != null)
										{
											snb.SKU_Number = valid.SKUNumber;
											snb.BodyColour = valid.Colour;

										}
									}
								}
								break;

							case DeviceTypeSettings.SmartDoor:
								{
									Colours chosen = (Colours)pattern.Value;
									Languages language = Languages.EN;
									Voltages voltage = Voltages.NA;
									Mounting mount = Mounting.NA;
									VAD vad = VAD.NA;

									var valid = Form1.TheSKUManager.GetValidSKU(deveditdata.Device, voltage, language, mount, chosen, vad);
									if (valid != null)
									{
										SmartDoor snb = deveditdata.Device as SmartDoor;
										if (snb != null)
										{
											snb.SKU_Number = valid.SKUNumber;
											snb.BodyColour = valid.Colour;
										}
									}
								}
								break;
						}
					}
					else if (combobox.DataContext is DefaultSettings)
					{
						// Defaults take the chosen colour directly, with no SKU lookup. Callpoints
						// store it as MCPBodyColour, SmartDoor as BodyColour, and other device
						// types ignore the selection.
						var deveditdata = combobox.DataContext as DefaultSettings;

						switch (deveditdata.DeviceType.Value)
						{
							case DeviceTypeSettings.Callpoint:
								{
									Colours chosen = (Colours)pattern.Value;
									deveditdata.MCPBodyColour = chosen;
								}
								break;

							case DeviceTypeSettings.SmartDoor:
								{
									Colours chosen = (Colours)pattern.Value;
									deveditdata.BodyColour = chosen;
								}
								break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Filters the full choice list down to the two colours each device family may take: red or
		/// white for sounders, black or white for SmartDoor, red or blue for callpoints. The
		/// entries keep their order from Choices. Device types not listed get an empty list.
		/// </summary>
		public static List<ValueClass> ColourChoices(TELLERABasicDevice dev)
		{
			List<ValueClass> retval = new List<ValueClass>();
			switch (dev.DeviceType.Value)
			{
				case DeviceTypeSettings.Sounder:
				case DeviceTypeSettings.SounderBeacon:
					retval = BasicDescriptionLookup<Colours>.Choices.Where(choice => (choice.Value == (int)Colours.RED || choice.Value == (int)Colours.WHITE)).ToList();
					break;

				case DeviceTypeSettings.SmartDoor:
					retval = BasicDescriptionLookup<Colours>.Choices.Where(choice => (choice.Value == (int)Colours.BLACK || choice.Value == (int)Colours.WHITE)).ToList();
					break;

				case DeviceTypeSettings.Callpoint:
				case DeviceTypeSettings.CallPointBlue:
					retval = BasicDescriptionLookup<Colours>.Choices.Where(choice => (choice.Value == (int)Colours.RED || choice.Value == (int)Colours.BLUE)).ToList();
					break;
			}
			return retval;
		}

		/// <summary>
		/// Same filtering as ColourChoices except that both callpoint types are offered only RED.
		/// Example: a Callpoint device yields a one-entry list.
		/// </summary>
		public static List<ValueClass> ColourChoicesPrior(TELLERABasicDevice dev)
		{
			List<ValueClass> retval = new List<ValueClass>();
			switch (dev.DeviceType.Value)
			{
				case DeviceTypeSettings.Sounder:
				case DeviceTypeSettings.SounderBeacon:
					retval = BasicDescriptionLookup<Colours>.Choices.Where(choice => (choice.Value == (int)Colours.RED || choice.Value == (int)Colours.WHITE)).ToList();
					break;

				case DeviceTypeSettings.SmartDoor:
					retval = BasicDescriptionLookup<Colours>.Choices.Where(choice => (choice.Value == (int)Colours.BLACK || choice.Value == (int)Colours.WHITE)).ToList();
					break;

				case DeviceTypeSettings.Callpoint:
				case DeviceTypeSettings.CallPointBlue:
					retval = BasicDescriptionLookup<Colours>.Choices.Where(choice => (choice.Value == (int)Colours.RED)).ToList();
					break;
			}
			return retval;
		}
	}

	/// <summary>
	/// Holds a metres-or-feet choice with description keys; undefined values are rejected at
	/// construction.
	/// </summary>
	public class DistanceUnitsSetting : BasicDescriptionLookup<DistanceUnits>
	{
		// Implicit conversion from DistanceUnits to DistanceUnitsSetting.
		// Type wrapping direct update of values.
		public static implicit operator DistanceUnitsSetting(DistanceUnits Val)
		{
			return new DistanceUnitsSetting(Val);
		}

		// Explicit lookup based on Val.
		public DistanceUnitsSetting(DistanceUnits Val)
		{
			if (Descriptions == null)
			{
				Descriptions = new Dictionary<DistanceUnits, string>
				{
					{ DistanceUnits.Meters, "Units_Meters" },
					{ DistanceUnits.Feet, "Units_Feet" }
				};
			}

			if (Enum.IsDefined(typeof(DistanceUnits), Val))
			{
				this._Value = Val;
			}
			else
			{
				throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
			}

			this._Value = Val;
		}

		/// <summary>
		/// Stores the value of the first added item directly on this instance; a cleared selection
		/// leaves the current unit unchanged.
		/// </summary>
		public void OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
		{
			if (e.AddedItems.Count > 0)
			{
				ValueClass pattern = (ValueClass)e.AddedItems[0];
				this._Value = (DistanceUnits)pattern.Value;
			}
		}
	}

	// This class holds the current firmware version of each of the different destination types.
	// It is used for two purposes:
	// 
	// 1) Depending on the exact version, this will change what messages we send to this device via the comms layer.  
	// Typically, the lower the version, the reduced number of possible settings.
	// 2) It is used to tag the registry settings for each device to allow users to keep the current active settings
	// from whilst using older versions of the software (and more importantly, their corresponding firmwares).
	public class FirmwareLevelType
	{
		/// <summary>
		/// Panel type is the only field that can change after construction, and every comparison
		/// operator requires it to match on both sides.
		/// </summary>
		private PanelTypeSettings _panel_type;
		public PanelTypeSettings Panel_type
		{
			get { return _panel_type; }
			set { _panel_type = value; }
		}

		private readonly uint _major_version;
		public uint Major_version
		{
			get { return _major_version; }
		}

		private readonly uint _minor_version;
		public uint Minor_version
		{
			get { return _minor_version; }
		}

		private readonly uint _revision;
		public uint Revision
		{
			get { return _revision; }
		}

		/// <summary>
		/// Set only by the constructors: true when the major number is at least 1. Every comparison
		/// returns false if either side is false.
		/// </summary>
		public bool IsValid;

		/// <summary>
		/// Yields version 0.0.0 marked invalid, with the panel type left at its enum default.
		/// </summary>
		public FirmwareLevelType()
		{
			IsValid = false;
			_major_version = 0;
			_minor_version = 0;
			_revision = 0;
		}

		/// <summary>
		/// Valid only when major is at least 1; minor and revision are unsigned, so they can never
		/// be negative. Example: (0, 5) stays invalid, while (1, 0) gives a valid 1.00.00 on
		/// SmartCellCIE.
		/// </summary>
		public FirmwareLevelType(uint major, uint minor, uint release = 0, PanelTypeSettings paneltype = PanelTypeSettings.SmartCellCIE)
		{
			IsValid = false;
			_panel_type = paneltype;

			_major_version = major; ;
			_minor_version = minor;
			_revision = release;

			if ((_major_version > 0) && (_minor_version >= 0) && (_revision >= 0))
			{
				if (_major_version >= 1u)
				{
					IsValid = true;
				}
			}
		}

		//*************************************************************************//
		// Constructor. Uses a version number within a string, typically from
		// registry.
		//*************************************************************************//
        public FirmwareLevelType(string firmware, SoftwarePackages _pack)
        {
            // A null string leaves the object invalid, with version 0.0.0 and the default panel
            // type.
            IsValid = false;

            if (firmware != null)
            {
                // Only two or three dot-separated parts are parsed; any other count leaves the
                // numbers at zero and the object invalid. A part that fails TryParse becomes 0, so
                // "x.5" gives major 0 and stays invalid.
                string[] version_split = firmware.Split('.');

                if (version_split.Count() == 2) // Major.Minor
                {
                    // Example: "5.3" gives major 5, minor 3 and revision 0, and is valid.
                    uint.TryParse(version_split[0], out _major_version);
                    uint.TryParse(version_split[1], out _minor_version);
                    _revision = 0;

                    if ((_major_version >= 1) && (_minor_version >= 0) && (_revision >= 0))
                    {
                        if (_major_version >= 1u)
                        {
                            IsValid = true;
                        }
                    }
                }
                else if (version_split.Count() == 3) // Major.Minor.Build
                {
                    uint.TryParse(version_split[0], out _major_version);
                    uint.TryParse(version_split[1], out _minor_version);
                    uint.TryParse(version_split[2], out _revision);

                    if ((_major_version >= 1) && (_minor_version >= 0) && (_revision >= 0))
                    {
                        IsValid = true;
                    }
                }


                // Majors 5 and 6 override the package passed in (5 means Pack3, 6 means CIE); any
                // other major keeps the caller's package. This step runs even when parsing left
                // the object invalid.
                switch (_major_version)
                {
                    case 5:
                        _pack = SoftwarePackages.Pack3;
                        break;
                    case 6:
                        _pack = SoftwarePackages.CIE;
                        break;
                }

                // Pack3 and CIE both map to SmartCellCIE and IZM maps to WirelessZoneMonitor; any
                // other package leaves the panel type at its default.
                switch (_pack)
                {
                    case SoftwarePackages.Pack3:
                        _panel_type = PanelTypeSettings.SmartCellCIE;
                        break;
                    case SoftwarePackages.CIE:
                        _panel_type = PanelTypeSettings.SmartCellCIE;
                        break;
                    case SoftwarePackages.IZM:
                        _panel_type = PanelTypeSettings.WirelessZoneMonitor;
                        break;
                }
            }
        }
        
		public string Version
		{

			get
			{
				// Minor and revision are padded to two digits: 5, 3, 7 gives "5.03.07".
				return Major_version.ToString() + "." + Minor_version.ToString("D2") + "." + Revision.ToString("D2");
			}
		}

		public string ShortVersion
		{
			get
			{
				// Drops the revision: 5, 3, 7 gives "5.03".
				return Major_version.ToString() + "." + Minor_version.ToString("D2");
			}
		}


		public override string ToString()
		{
			return Version;
		}

		public string TargetVersion
		{
			get
			{
				// Each part is padded to three digits: 5, 3, 7 gives "005.003.007".
				return Major_version.ToString("D3") + "." + Minor_version.ToString("D3") + "." + Revision.ToString("D3");
			}
		}

		// Required operator overloads so can use >, <, ==, etc on objects directly
		public static bool operator >(FirmwareLevelType lhs, FirmwareLevelType rhs)
		{
			// Each side is packed as major*10000 + minor*100 + revision, so 5.3.7 becomes 50307
			// and 5.4.0 becomes 50400, which makes 5.4.0 > 5.3.7 true. An invalid side or a
			// differing panel type gives false.
			bool retval = false;

			if (lhs.IsValid && rhs.IsValid)
			{
				// Can only compare like-with-like....CIE vs CIE, and vs Weave
				if (lhs._panel_type == rhs._panel_type)
				{
					uint lhs_version = ((lhs.Major_version * 10000) + (lhs.Minor_version * 100) + lhs.Revision);
					uint rhs_version = ((rhs.Major_version * 10000) + (rhs.Minor_version * 100) + rhs.Revision);

					retval = (lhs_version > rhs_version);
				}
			}

			return retval;
		}

		public static bool operator <(FirmwareLevelType lhs, FirmwareLevelType rhs)
		{
			// Uses the same packing and guards as the greater-than operator, so it is false rather
			// than true whenever the two versions cannot be compared.
			bool retval = false;

			if (lhs.IsValid && rhs.IsValid)
			{
				// Can only compare like-with-like....CIE vs CIE, and vs Weave
				if (lhs._panel_type == rhs._panel_type)
				{
					uint lhs_version = ((lhs.Major_version * 10000) + (lhs.Minor_version * 100) + lhs.Revision);
					uint rhs_version = ((rhs.Major_version * 10000) + (rhs.Minor_version * 100) + rhs.Revision);

					retval = (lhs_version < rhs_version);
				}
			}

			return retval;
		}

		public static bool operator >=(FirmwareLevelType lhs, FirmwareLevelType rhs)
		{
			// An invalid side or a panel-type mismatch gives false here too, so neither >= nor <=
			// holds for such a pair.
			bool retval = false;

			if (lhs.IsValid && rhs.IsValid)
			{
				// Can only compare like-with-like....CIE vs CIE, and vs Weave
				if (lhs._panel_type == rhs._panel_type)
				{
					uint lhs_version = ((lhs.Major_version * 10000) + (lhs.Minor_version * 100) + lhs.Revision);
					uint rhs_version = ((rhs.Major_version * 10000) + (rhs.Minor_version * 100) + rhs.Revision);

					retval = (lhs_version >= rhs_version);
				}
			}

			return retval;
		}

		public static bool operator <=(FirmwareLevelType lhs, FirmwareLevelType rhs)
		{
			bool retval = false;

			if (lhs.IsValid && rhs.IsValid)
			{
				// Can only compare like-with-like....CIE vs CIE, and vs Weave
				if (lhs._panel_type == rhs._panel_type)
				{
					uint lhs_version = ((lhs.Major_version * 10000) + (lhs.Minor_version * 100) + lhs.Revision);
					uint rhs_version = ((rhs.Major_version * 10000) + (rhs.Minor_version * 100) + rhs.Revision);

					retval = (lhs_version <= rhs_version);
				}
			}

			return retval;
		}

		public static bool operator ==(FirmwareLevelType lhs, FirmwareLevelType rhs)
		{
			// Compares packed numbers, not object identity; two invalid versions are never equal,
			// even when both are 0.0.0.
			bool retval = false;

			if (lhs.IsValid && rhs.IsValid)
			{
				// Can only compare like-with-like....CIE vs CIE, and vs Weave
				if (lhs._panel_type == rhs._panel_type)
				{
					uint lhs_version = ((lhs.Major_version * 10000) + (lhs.Minor_version * 100) + lhs.Revision);
					uint rhs_version = ((rhs.Major_version * 10000) + (rhs.Minor_version * 100) + rhs.Revision);

					retval = (lhs_version == rhs_version);
				}
			}

			return retval;
		}

		public static bool operator !=(FirmwareLevelType lhs, FirmwareLevelType rhs)
		{
			// Shares the same guards, so when either side is invalid or the panel types differ,
			// both == and != return false for the same pair.
			bool retval = false;

			if (lhs.IsValid && rhs.IsValid)
			{
				// Can only compare like-with-like....CIE vs CIE, and vs Weave
				if (lhs._panel_type == rhs._panel_type)
				{
					uint lhs_version = ((lhs.Major_version * 10000) + (lhs.Minor_version * 100) + lhs.Revision);
					uint rhs_version = ((rhs.Major_version * 10000) + (rhs.Minor_version * 100) + rhs.Revision);

					retval = (lhs_version != rhs_version);
				}
			}

			return retval;
		}

		public override int GetHashCode()
		{
			// Comes from object, so the hash reflects the instance rather than its version
			// numbers.
			return base.GetHashCode();
		}

		public override bool Equals(Object obj)
		{
			// Equals keeps reference equality, so it can disagree with the == operator, which
			// compares version numbers.
			return base.Equals(obj);
		}

	}

	/// <summary>
	/// Pairs a language with a description and the phase number it belongs to.
	/// </summary>
	public class SupportedLanguage
	{
		public LanguageSetting Language;
		public string Description;
		public bool IsValid; //Only true if the object has been fully initialised.;
		public int Phase; //Indicates if language comes from phase1, phase2, etc.

		public SupportedLanguage()
		{
			// An instance built this way stays invalid until its fields are set by other code.
			IsValid = false;
		}

		public SupportedLanguage(Languages _language, int _phase, string _description)
		{
			try
			{
				// The Languages value is converted into a LanguageSetting. Any exception from that
				// conversion or the later assignments is logged, sets IsValid to false, and keeps
				// whatever fields were set before the failure.
				Language = _language;
				Description = _description;
				Phase = _phase;
				IsValid = true;
			}
			catch (Exception ecp)
			{
				Helpers.WriteErrorLog(ecp, "");
				IsValid = false;
			}
		}
	}

	/// <summary>
	/// Holds the selected software package with description keys; every constructor runs Setup
	/// first so the descriptions exist before a value is assigned.
	/// </summary>
	public class Software_Package_State : BasicDescriptionLookup<SoftwarePackages>
	{
		private void Setup()
		{
			if (Descriptions == null)
			{
				Descriptions = new Dictionary<SoftwarePackages, string>
				{
					{SoftwarePackages.NA, "Package_NA"},
					{SoftwarePackages.Pack3, "Package2_Name"},
					{SoftwarePackages.CIE, "Package3_Name"},
                    {SoftwarePackages.MAX, ""}
				};
			}
		}

		public Software_Package_State() // Default constructor
		{
			Setup();
			// With no argument, the package defaults to CIE.
			this._Value = SoftwarePackages.CIE;
		}

		public Software_Package_State(SoftwarePackages Val)
		{
			Setup();

			if (Enum.IsDefined(typeof(SoftwarePackages), Val))
			{
				_Value = Val;
			}
			else
			{
				throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
			}
		}

		public Software_Package_State(string pack)
		{
			Setup();

			// Names must match exactly, including case. "IZM" and "VZM" both map to NA. Any other
			// text, including null, falls to the default case and throws ERROR_INVALID_OPTION.
			switch (pack)
			{
				case "Pack3":
					this._Value = SoftwarePackages.Pack3;
					break;

				case "CIE":
					this._Value = SoftwarePackages.CIE;
					break;

				case "IZM":
					this._Value = SoftwarePackages.NA;
					break;
                case "VZM":
                    this._Value = SoftwarePackages.NA;
                    break;
				default:
					throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
			}
		}

		public Software_Package_State(int softwarepack)
		{
			Setup();

			// The cast accepts any int, so the Enum.IsDefined check decides: an integer that is
			// not a defined package value throws instead of being stored.
			var enumval = (SoftwarePackages)softwarepack;
			if (Enum.IsDefined(typeof(SoftwarePackages), enumval))
			{
				_Value = enumval;
			}
			else
			{
				throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
			}
		}               

		public static implicit operator Software_Package_State(SoftwarePackages Val)
		{
			return new Software_Package_State(Val);
		}
	}
}
