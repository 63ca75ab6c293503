/*
 * Models a sounder device with a body colour and one Output_Sounder on slot 0. The parameterless
 * constructor copies volume, self-sound mode, stand-alone tone and individual delay from the
 * shared DeviceDefaults. The other constructor copies the same four values from the
 * DefaultSettings it is given, or leaves the output's own values when that argument is null. Only
 * the colour is saved and loaded here, under the attribute name Colour; everything else goes
 * through the base class.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TELLERA_System;

/// <summary>
/// Class to represent a Zonex Sounder
/// </summary>
namespace CaldaTia
{
    [TELLERADevice("Device_Sounder_Name", "Device_Sounder_Location", 1u, 0u, 1u)]
    class Sounder : TELLERABasicDevice
    {
        #region Properties
        /// <summary>
        /// Body Colour of the sounder (Red, blue, white)
        /// </summary>
        ColourSetting _BodyColour = (ColourSetting)Colours.NA;
        /// <summary>
        /// Starts as NA from the field initializer; both constructors set it to RED.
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
        #endregion Properties
        #region Constructors

        /// <summary>
        /// Default Ctor
        /// </summary>
        public Sounder()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.Sounder);
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\red-sounder.png";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();
            // The output must be created before the lines below cast Outputs[0] to Output_Sounder;
            // the cast succeeds because this slot was just filled with one.
            Outputs[0] = new Output_Sounder(false, 0, 0);
            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire };
            InZoneID = DeviceDefaults.FireZone;
            PointAllocations = "1000";
            _SKU_Number = "SC-31-0100-0001-99";
            // The four sounder settings below are wrapped in new setting objects built from
            // DeviceDefaults values, so the output holds its own objects rather than the defaults'
            // ones.
            BodyColour = (ColourSetting)Colours.RED;
            ((Output_Sounder)Outputs[0]).Volume = new VolumeTypeSetting(DeviceDefaults.SounderVolume.Value);
            ((Output_Sounder)Outputs[0]).SelfSoundMode = new EnableDisableSetting(DeviceDefaults.SelfSoundMode.Value);
            ((Output_Sounder)Outputs[0]).StandAloneTone = new ToneSetting(DeviceDefaults.StandAloneTone.Value);
            ((Output_Sounder)Outputs[0]).IndividualSounderDelay = new EnableDisableSetting(DeviceDefaults.IndivSounderDelay.Value); // v1.1p1 20/4/16 - defaults fix
        }

        /// <summary>
        /// This constructor reads the sounder settings from its argument instead of from
        /// DeviceDefaults, though the zone still comes from DeviceDefaults.FireZone.
        /// </summary>
        public Sounder(CaldaTia.DefaultSettings defaults) //v1.2.122.12933 164e
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.Sounder);
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\red-sounder.png";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();
            Outputs[0] = new Output_Sounder(false, 0, 0);
            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire };
            InZoneID = DeviceDefaults.FireZone;
            PointAllocations = "1000";
            // With a null defaults argument the four sounder settings are skipped, leaving
            // whatever Output_Sounder(false, 0, 0) set them to.
            if (defaults != null)
            {
                ((Output_Sounder)Outputs[0]).Volume = new VolumeTypeSetting(defaults.SounderVolume.Value);
                ((Output_Sounder)Outputs[0]).IndividualSounderDelay = new EnableDisableSetting(defaults.IndivSounderDelay.Value); // v1.1p1 20/4/16 - defaults fix
                ((Output_Sounder)Outputs[0]).SelfSoundMode = new EnableDisableSetting(defaults.SelfSoundMode.Value);
                ((Output_Sounder)Outputs[0]).StandAloneTone = new ToneSetting(defaults.StandAloneTone.Value);
            }
            _SKU_Number = "SC-31-0100-0001-99";
            // The colour is fixed to RED whatever the defaults argument holds.
            BodyColour = (ColourSetting)Colours.RED;
        }

        #endregion Constructors
        #region Public_Methods

        /// <summary>
        /// Method to write Device Properties to xml file. Outputs sounder specific information.
        /// Inherited from base class.
        /// </summary>
        /// <param name="XMLOutput"></param>
        protected override void WriteXMLDetails(System.Xml.XmlTextWriter XMLOutput, string FilePath)
        {
            // Write Sounder Colour Properties
            XMLOutput.WriteAttributeString("Colour", Enum.GetName(typeof(Colours), BodyColour.Value).ToString());

            // The base class writes its attributes after Colour, on the same element.
            base.WriteXMLDetails(XMLOutput, FilePath);

        }

        /// <summary>
        /// Overide of the DetailsFromXMLElement method - will get relevant
        /// sounder specific information and assign to the necessary properties.
        /// </summary>
        /// <param name="XMLInput">input stream of the information.</param>
        public override void ImportDetailsFromXML(QuadeTo.Configuration TheConfig, System.Xml.XmlTextReader XMLInput)
        {
            String AttribString;
            // Read the attribute values
            AttribString = XMLInput.GetAttribute("Colour");
            if (AttribString != null)
            {
                // Enum.Parse throws on a name outside Colours. An absent attribute keeps the
                // constructor's RED.
                BodyColour = (ColourSetting)(Colours)Enum.Parse(typeof(Colours), AttribString);
            }

            // The base class reads its own attributes from the same element after the colour is
            // set.
            base.ImportDetailsFromXML(TheConfig, XMLInput);
            
        }
        #endregion Public_Methods
    }

}
