/*
 * Sets up a device with two outputs, a sounder and a beacon, and keeps its settings. Each
 * constructor creates both outputs, copies in settings from the global DeviceDefaults or from a
 * passed DefaultSettings, and then picks an SKU and an icon by beacon flash colour. The enabled
 * outputs decide the PointAllocations string. ImportDetailsFromXML and WriteXMLDetails handle four
 * extra XML attributes (rotation, flash colour, body colour, mounting) and then hand off to the
 * base class for everything else.
 */
using System;
using System.Xml;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using QuadeTo;


namespace CaldaTia
{
    /// <summary>
    /// The BasicPointElements constructor reads only the first custom attribute it finds on the
    /// type. When that attribute is this one, its point count sets the size of LocationTexts.
    /// </summary>
    [TELLERADevice("Device_Sounder_Beacon_Name", "Device_Sounder_Beacon_Location", 2, 0, 2)]
    internal class SounderBeacon : TELLERABasicDevice
    {
        /// <summary>
        /// The output slots: the sounder in Outputs[0], the beacon in Outputs[1].
        /// </summary>
        public enum Outputtypes
        {
            /// <summary>
            /// Sounder is 0 and Beacon is 1. The constructors cast these to int as indexes into
            /// Outputs and as the numeric arguments of each output's constructor.
            /// </summary>
            Sounder,
            Beacon
        }

        /// <summary>
        /// Saved to and loaded from the "RotationAngle" XML attribute. A value that fails to parse
        /// on import leaves the current angle in place.
        /// </summary>
        private double _RotationAngle = 0;
        public double RotationAngle
        {
            get { return _RotationAngle; }
            set { _RotationAngle = value; }
        }

        /// <summary>
        /// The last two characters of PointAllocations. They stay "00" because this device's
        /// allocation string marks no inputs.
        /// </summary>
        private readonly string inputpoints = "00";

        /// <summary>
        /// The first two characters of PointAllocations, one per output in Outputtypes order, with
        /// '1' meaning enabled. For example, SounderOnly gives "10".
        /// </summary>
        private string outputpoints = "00";

        /// <summary>
        /// Starts as White. Both constructors replace it from their defaults (the DefaultSettings
        /// one only when defaults is non-null), and the value then picks the SKU and icon.
        /// </summary>
        private VADSetting _VADColour = new VADSetting (VAD.White);
        public VADSetting VADColour
        {
            get { return _VADColour; }
            set { _VADColour = value; }
        }

        private ColourSetting _Colour = Colours.NA;
        public ColourSetting Colour
        {
            get { return _Colour; }
            set { _Colour = value; }
        }

        private MountingSetting _Mount = Mounting.NA;
        public MountingSetting Mount
        {
            get { return _Mount; }
            set { _Mount = value; }
        }

        /// <summary>
        /// Reads every setting from the global DeviceDefaults. The DefaultSettings overload below
        /// takes them from a caller-supplied object instead.
        /// </summary>
        public SounderBeacon() : base()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.SounderBeacon); //set as SounderBeacon

            //This is a 2 output device
            Outputs[(int)Outputtypes.Sounder] = new Output_Sounder(false, (int)Outputtypes.Sounder, (int)Outputtypes.Sounder);
            Outputs[(int)Outputtypes.Beacon] = new Output_Beacon((int)Outputtypes.Beacon, (int)Outputtypes.Beacon);

            SetupDefaultLocation();
            //Add possible zone types
            PossibleZoneTypes = new List<FireInfoType>(){CaldaTia.FireInfoType.Fire};
            InZoneID = DeviceDefaults.FireZone;
            PointAllocations = "1100";

            Colour = Colours.RED;
            Mount = Mounting.Ceiling;
            ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).AudVis = new AudibleVisualTypeSetting(DeviceDefaults.AudioVisualType.Value);
            ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).Volume = new VolumeTypeSetting(DeviceDefaults.SounderVolume.Value);
            ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SelfSoundMode = new EnableDisableSetting(DeviceDefaults.SelfSoundMode.Value);
            ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).StandAloneTone = new ToneSetting(DeviceDefaults.StandAloneTone.Value);
            ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).IndividualSounderDelay = new EnableDisableSetting(DeviceDefaults.IndivSounderDelay.Value);
            VADColour = new VADSetting(DeviceDefaults.BeaconFlash.Value);
            ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).IndividualBeaconDelay = new EnableDisableSetting(DeviceDefaults.IndivBeaconDelay.Value);

            switch (VADColour.Value)
            {
                case VAD.White:
                    _SKU_Number = "SC-33-0120-0001-99";
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\sounder-with-beacon.png";
                    break;
                case VAD.Red:
                    _SKU_Number = "SC-33-0210-0001-99";
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\sounder-with-beacon-red.png";
                    break;
            }
            
            // Freezing a WPF BitmapImage makes it read-only, so it can be shared across threads
            // and binding targets.
            DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();

            //enable/disable outputs
            switch (DeviceDefaults.AudioVisualType.Value)
            {
                // Each case sets both enable flags and the matching output string together, so the
                // Outputs state and PointAllocations agree.
                case AudibleVisualType.SounderBeacon:
                    ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SounderEnabled = true;
                    ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).BeaconEnabled = true;
                    outputpoints = "11";
                    break;
                case AudibleVisualType.SounderOnly:
                    ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SounderEnabled = true;
                    ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).BeaconEnabled = false;
                    outputpoints = "10";
                    break;
                case AudibleVisualType.BeaconOnly:
                    ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SounderEnabled = false;
                    ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).BeaconEnabled = true;
                    outputpoints = "01";
                    break;
            }

            // Outputs come first, then inputs. With SounderOnly, "10" + "00" gives "1000".
            PointAllocations = (outputpoints) + (inputpoints);
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one also copies IS3218Mode. With null
        /// defaults it skips configuring the outputs and falls back to the White sounder-beacon SKU
        /// and icon.
        /// </summary>
        public SounderBeacon(DefaultSettings defaults) : base()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.SounderBeacon);
            Outputs[(int)Outputtypes.Sounder] = new Output_Sounder(false, (int)Outputtypes.Sounder, (int)Outputtypes.Sounder);
            Outputs[(int)Outputtypes.Beacon] = new Output_Beacon((int)Outputtypes.Beacon, (int)Outputtypes.Beacon);
            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType>() { CaldaTia.FireInfoType.Fire };
            InZoneID = DeviceDefaults.FireZone;
            Colour = Colours.RED;
            Mount = Mounting.Ceiling;

            // These locals are separate from the outputpoints and inputpoints fields, so this
            // constructor leaves the field outputpoints at "00".
            string OutputPoints = "00";
            string InputPoints = "00";

            if (defaults != null)
            {
                ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).AudVis = new AudibleVisualTypeSetting(defaults.AudioVisualType.Value);
                ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).Volume = new VolumeTypeSetting(defaults.SounderVolume.Value);
                ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).StandAloneTone = new ToneSetting(defaults.StandAloneTone.Value);
                ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).IndividualSounderDelay = new EnableDisableSetting(defaults.IndivSounderDelay.Value);
                ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SelfSoundMode = new EnableDisableSetting(defaults.SelfSoundMode.Value);
                ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).IS3218Mode = new EnableDisableSetting(defaults.IS3218Mode.Value);
                ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).IndividualBeaconDelay = new EnableDisableSetting(defaults.IndivBeaconDelay.Value);
                VADColour = new VADSetting(defaults.BeaconFlash.Value);
                
                switch (VADColour.Value)
                {
                    case VAD.White:
                        _SKU_Number = "SC-33-0120-0001-99";
                        DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\sounder-with-beacon.png";
                        break;
                    case VAD.Red:
                        _SKU_Number = "SC-33-0210-0001-99";
                        DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\sounder-with-beacon-red.png";
                        break;
                }

                DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
                DeviceIcon.Freeze();

                //enable/disable outputs
                switch (defaults.AudioVisualType.Value)
                {
                    case AudibleVisualType.SounderBeacon:
                        ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SounderEnabled = true;
                        ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).BeaconEnabled = true;
                        OutputPoints = "11";
                        break;
                    case AudibleVisualType.SounderOnly:
                        ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SounderEnabled = true;
                        ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).BeaconEnabled = false;
                        OutputPoints = "10";
                        break;
                    case AudibleVisualType.BeaconOnly:
                        ((Output_Sounder)Outputs[(int)Outputtypes.Sounder]).SounderEnabled = false;
                        ((Output_Beacon)Outputs[(int)Outputtypes.Beacon]).BeaconEnabled = true;
                        OutputPoints = "01";
                        break;
                }

                // Same layout as the parameterless constructor: two output flags followed by "00".
                PointAllocations = (OutputPoints) + (InputPoints);
            }
            else
            {
                //default to sounder beacon
                PointAllocations = "1100";
                // Same SKU and icon as the White case above, matching the "1100" allocation for
                // both outputs enabled.
                _SKU_Number = "SC-33-0120-0001-99";
                DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\sounder-with-beacon.png";
                DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
                DeviceIcon.Freeze();
            }
        }

        /// <summary>
        /// Changes only the AudVis setting of Outputs[0]. It does not touch SounderEnabled,
        /// BeaconEnabled or PointAllocations, and an AlertTypes value outside the three cases
        /// changes nothing.
        /// </summary>
        public void SetAlertType(AlertTypes Type)
        {
            // Exact type equality, so a subclass of Output_Sounder in slot 0 is skipped, as is any
            // other output type.
            if (Outputs[0].GetType() == typeof(Output_Sounder))
            {
                switch(Type)
                {
                    case (AlertTypes.SounderAndBeacon):
                        ((Output_Sounder)Outputs[0]).AudVis = (AudibleVisualTypeSetting)AudibleVisualType.SounderBeacon;
                        break;
                    case (AlertTypes.SounderOnly):
                        ((Output_Sounder)Outputs[0]).AudVis = (AudibleVisualTypeSetting)AudibleVisualType.SounderOnly;
                        break;
                    case (AlertTypes.BeaconOnly):
                        ((Output_Sounder)Outputs[0]).AudVis = (AudibleVisualTypeSetting)AudibleVisualType.BeaconOnly;
                        break;
                }
            }
        }

        /// <summary>
        /// Unlike SetAlertType, this casts Outputs[0] without checking its type, so a
        /// non-Output_Sounder there throws InvalidCastException.
        /// </summary>
        public void SetIS3218Mode(EnableDisableSettings setting)
        {
            ((Output_Sounder)Outputs[0]).IS3218Mode = new EnableDisableSetting(setting);
        }

        /// <summary>
        /// Enum values are written by member name through Enum.GetName, which is the form
        /// ImportDetailsFromXML passes back to Enum.Parse. This class's attributes are written
        /// before control passes to the base writer.
        /// </summary>
        protected override void WriteXMLDetails(XmlTextWriter XMLOutput, string FilePath)
        {
            XMLOutput.WriteAttributeString("RotationAngle", this.RotationAngle.ToString());
            XMLOutput.WriteAttributeString("VADFlashColour", Enum.GetName(typeof(VAD),this.VADColour.Value).ToString());
            XMLOutput.WriteAttributeString("Colour", Enum.GetName(typeof(Colours),this.Colour.Value).ToString());
            XMLOutput.WriteAttributeString("Mounting", Enum.GetName(typeof(Mounting), this.Mount.Value).ToString());
            base.WriteXMLDetails(XMLOutput, FilePath);
        }

        /// <summary>
        /// Every attribute is optional, and a missing one leaves the current value. Enum.Parse
        /// throws on a name that isn't a member of the enum, while a bad rotation value is ignored.
        /// </summary>
        public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string RAngle = XMLInput.GetAttribute("RotationAngle");
            if (RAngle != null)
            {
                if (Double.TryParse(RAngle, out double n))
                {
                    this.RotationAngle = n;
                }
            }

            string VADFlashColourString = XMLInput.GetAttribute("VADFlashColour");
            if (VADFlashColourString != null)
            {
                // The string is parsed into a VAD enum value, then converted to VADSetting through
                // that type's conversion. The same pattern is used for Colour and Mount below.
                this.VADColour = (VADSetting)(VAD)Enum.Parse(typeof(VAD), VADFlashColourString);
            }

            string ColourString = XMLInput.GetAttribute("Colour");
            if (ColourString != null)
            {
                this.Colour = (ColourSetting)(Colours)Enum.Parse(typeof(Colours), ColourString);
            }

            string MountString = XMLInput.GetAttribute("Mounting");
            if (MountString != null)
            {
                this.Mount = (MountingSetting)(Mounting)Enum.Parse(typeof(Mounting), MountString);
            }

            // Runs after this class's own attributes are read, mirroring the write order in
            // WriteXMLDetails.
            base.ImportDetailsFromXML(TheConfig, XMLInput);


        }
    }
}
