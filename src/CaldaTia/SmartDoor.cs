/*
 * Models a door device with a body colour, a daily timed release flag and a plunger release
 * monitor flag, driving one general output on slot 0. The body colour selects both the SKU and the
 * icon. The parameterless constructor fixes black, the defaults constructor follows the configured
 * colour, and ImportDetailsFromXML matches the SKU and icon to whatever colour it ends up with.
 * WriteXMLDetails and ImportDetailsFromXML handle the three door attributes, then pass the same
 * element to the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TELLERA_System;

/// <summary>
/// Class to represent a Zonex TELLERA Smartdoor device
/// </summary>
namespace CaldaTia
{
    [TELLERADevice("Device_SmartDoor_Name", "Device_SmartDoor_Location", 1u, 0u, 1u)]
    class SmartDoor : TELLERABasicDevice
    {
        #region Properties

        /// <summary>
        /// Body Colour of the Smartdoor (Black or White)
        /// </summary>
        ColourSetting _BodyColour = (ColourSetting)Colours.NA;
        /// <summary>
        /// Starts as NA from the field initializer. Both constructors overwrite it with white or
        /// black, except the defaults constructor when the configured colour is neither.
        /// </summary>
        public ColourSetting BodyColour
        {
            get
            {
                return _BodyColour;
            }
            set
            {
                _BodyColour = value;
            }
        }
        /// <summary>
        /// Daily timed release.
        /// </summary>
        EnableDisableSetting _IndividualDailyTimedRelease = new EnableDisableSetting(EnableDisableSettings.Disabled);
        /// <summary>
        /// Starts Disabled; it is saved under the attribute name DailyTimedRelease, not the
        /// property name.
        /// </summary>
        public EnableDisableSetting IndividualDailyTimedRelease
        {
            get
            {
                return _IndividualDailyTimedRelease;
            }
            set
            {
                _IndividualDailyTimedRelease = value;
            }
        }

        /// <summary>
        /// Plunger release monitor
        /// </summary>
        EnableDisableSetting _PlungerReleaseMonitor = new EnableDisableSetting(EnableDisableSettings.Enabled);
        /// <summary>
        /// Starts Enabled; it is saved under the attribute name PlungerRelease.
        /// </summary>
        public EnableDisableSetting PlungerReleaseMonitor
        {
            get
            {
                return _PlungerReleaseMonitor;
            }
            set
            {
                _PlungerReleaseMonitor = value;
            }
        }
        #endregion Properties

        #region Public_Methods

        #region Ctors
        /// <summary>
        /// Default Ctor
        /// </summary>
        public SmartDoor()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.SmartDoor);
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\smartdoor_black_render.png";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();
            // Slot 0 is a plain Output_Output on channel 0, point 0, which carries that class's
            // own defaults for reset behaviour, off event and fault types.
            Outputs[0] = new Output_Output(0, 0);
            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire };
            InZoneID = DeviceDefaults.FireZone;
            PointAllocations = "1000";
            _SKU_Number = "SC-44-0300-0001-99"; // v1.2.87.12363 OT2164
            // Black is the default body colour here, matching the black icon and SKU set above.
            BodyColour = (ColourSetting)Colours.BLACK;
        }


        /// <summary>
        /// defaults is dereferenced without a null check, so it must be supplied; the colour, timed
        /// release and release monitor all come from it.
        /// </summary>
        public SmartDoor(CaldaTia.DefaultSettings defaults) //v1.2.122.12895 OT2794
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.SmartDoor);
            Outputs[0] = new Output_Output(0, 0);
            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire };
            InZoneID = DeviceDefaults.FireZone;
            PointAllocations = "1000";
            // For WHITE or BLACK, the colour, SKU and icon path are set together. For any other
            // value no branch runs, so BodyColour stays NA and the SKU and icon path keep whatever
            // they held before.
            switch (defaults.BodyColour.Value)
            {
                case Colours.WHITE:
                    BodyColour = (ColourSetting)Colours.WHITE;
                    _SKU_Number = "SC-44-0200-0001-99"; // v1.2.87.12363 OT2164
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\smartdoor_white_render.png";
                    break;
                case Colours.BLACK:
                    BodyColour = (ColourSetting)Colours.BLACK;
                    _SKU_Number = "SC-44-0300-0001-99"; // v1.2.87.12363 OT2164
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\smartdoor_black_render.png";
                    break;
            }

            // The icon is loaded only after the switch, because the path it uses is chosen there.
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();

            // New EnableDisableSetting objects are built from the defaults' values, so this door
            // does not hold the defaults' own setting objects.
            IndividualDailyTimedRelease = new EnableDisableSetting(defaults.TimedRelease.Value); // v1.2.122.12933 164d
            PlungerReleaseMonitor = new EnableDisableSetting(defaults.ReleaseMonitor.Value); // v1.2.122.12933 164d
        }
        #endregion Ctors

        #endregion Public_Methods
        #region Overrides

  
        /// <summary>
        /// Method to write Device Properties to xml file. Outputs Smart Door specific information.
        /// Inherited from base class.
        /// </summary>
        /// <param name="XMLOutput"></param>
        protected override void WriteXMLDetails(System.Xml.XmlTextWriter XMLOutput, string FilePath)
        {
            // Write Colour Properties
            XMLOutput.WriteAttributeString("BodyColour", Enum.GetName(typeof(Colours), BodyColour.Value).ToString());
            // write release mode properties
            XMLOutput.WriteAttributeString("DailyTimedRelease", (IndividualDailyTimedRelease.Value).ToString());
            // Both flags are written with the enum's ToString, which gives the member name that
            // Enum.Parse reads back.
            XMLOutput.WriteAttributeString("PlungerRelease", (PlungerReleaseMonitor.Value).ToString());

            // The base class writes its attributes after the door ones, on the same element.
            base.WriteXMLDetails(XMLOutput, FilePath);

        }

        /// <summary>
        /// Overide of the DetailsFromXMLElement method - will get relevant
        /// SmartDoor specific information and assign to the necessary properties.
        /// </summary>
        /// <param name="XMLInput">input stream of the information.</param>
        public override void ImportDetailsFromXML(QuadeTo.Configuration TheConfig, System.Xml.XmlTextReader XMLInput)
        {
            String AttribString;
            // Read the attribute values
            AttribString = XMLInput.GetAttribute("BodyColour");
            if (AttribString != null)
            {
                // Enum.Parse throws on a name outside Colours. When the attribute is absent, the
                // colour set by the constructor is kept.
                BodyColour = (ColourSetting)(Colours)Enum.Parse(typeof(Colours), AttribString);
            }

            AttribString = XMLInput.GetAttribute("DailyTimedRelease");
            if (AttribString != null)
            {
                this.IndividualDailyTimedRelease = (EnableDisableSetting)((EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), AttribString));
            }

            AttribString = XMLInput.GetAttribute("PlungerRelease");
            if (AttribString != null)
            {
                this.PlungerReleaseMonitor = (EnableDisableSetting)((EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), AttribString));
            }

            // v1.2.87.12363 OT2164, Match body colour and SKU number (0200 = White, 0300 = Black)
            switch (BodyColour.Value)
            {
                // This runs after the colour is read, so the SKU and icon agree with the loaded
                // colour. For example, a file holding WHITE gets the white SKU and icon even
                // though the constructor chose black. NA or any other value leaves both unchanged.
                case Colours.WHITE:
                    SKU_Number = "SC-44-0200-0001-99";
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\smartdoor_white_render.png";
                    DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
                    DeviceIcon.Freeze();
                    break;
                case Colours.BLACK:
                    SKU_Number = "SC-44-0300-0001-99";
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\smartdoor_black_render.png";
                    DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
                    DeviceIcon.Freeze();
                    break;
            }

            // The base class reads its own attributes from the same element after the door fields
            // are settled.
            base.ImportDetailsFromXML(TheConfig, XMLInput);
            
        }
        #endregion Overrides
    }
}
