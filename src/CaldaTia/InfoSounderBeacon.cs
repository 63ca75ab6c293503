/*
 * Models an info-zone device with a sounder in output slot 0 and a beacon in output slot 1, plus
 * VAD flash colour, body colour and mounting settings. The constructor fixes the device type,
 * icon, outputs, zone type, point allocations, zone, sounder volume and SKU. The three extra
 * settings are saved and loaded as XML attributes before control passes to the base device class.
 * SetAlertType changes the sounder's audible/visual mode, and it only does so while slot 0 still
 * holds an Output_Sounder.
 */
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Xml;
using QuadeTo;

namespace CaldaTia
{
    // Info Sounder/Beacon, SC-33
    [TELLERADevice("Device_Info_Sounder_Beacon_Name", "Device_Info_Sounder_Beacon_Location", 2, 0, 2)]
    class InfoSounderBeacon : TELLERABasicDevice
    {
        /// <summary>
        /// The VAD flash colour defaults to blue. It is stored under the XML attribute name
        /// VADFlashColour rather than VADColour.
        /// </summary>
        private VADSetting _VADColour = new VADSetting(VAD.Blue);
        private ColourSetting _Colour = Colours.NA;
        private MountingSetting _Mount = Mounting.NA;

        public VADSetting VADColour
        {
            get { return _VADColour; }
            set { _VADColour = value; }
        }
        public ColourSetting Colour
        {
            get { return _Colour; }
            set { _Colour = value; }
        }
        public MountingSetting Mount
        {
            get { return _Mount; }
            set { _Mount = value; }
        }

        public InfoSounderBeacon()
            : base()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.InfoSounderBeacon);

            // A WPF pack URI loads the icon from the application's resources. Freezing the bitmap
            // makes it immutable, so it can be shared across threads.
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\info-sounder-with-beacon-blue.png";
            DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();

            // Slot 0 must hold an Output_Sounder, because the volume assignment below and
            // SetAlertType both cast or check it as one.
            Outputs[0] = new Output_Sounder(false, 0, 0);
            Outputs[1] = new Output_Beacon(1, 1);

            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Info };

            // This is a four-character allocation string. Input_Detector rewrites its first two
            // characters and keeps the last two.
            PointAllocations = "1100";

            InZoneID = DeviceDefaults.InfoZone;
            ((Output_Sounder)Outputs[0]).Volume = DeviceDefaults.SounderVolume;
            _SKU_Number = "SC-33-0230-0001-99";
        }
        public void SetAlertType(AlertTypes Type)
        {
            // The check is an exact type match, so a subclass of Output_Sounder in slot 0 is left
            // alone. Any AlertTypes value not listed below leaves AudVis unchanged.
            if (Outputs[0].GetType() == typeof(Output_Sounder))
            {
                switch (Type)
                {
                    case AlertTypes.SounderAndBeacon:
                        ((Output_Sounder)Outputs[0]).AudVis = AudibleVisualType.SounderBeacon;
                        break;
                    case AlertTypes.SounderOnly:
                        ((Output_Sounder)Outputs[0]).AudVis = AudibleVisualType.SounderOnly;
                        break;
                    case AlertTypes.BeaconOnly:
                        ((Output_Sounder)Outputs[0]).AudVis = AudibleVisualType.BeaconOnly;
                        break;
                }
            }
        }
        protected override void WriteXMLDetails(XmlTextWriter XMLOutput, string FilePath)
        {
            // Enum names are written rather than numbers, so ImportDetailsFromXML can read them
            // back with Enum.Parse.
            XMLOutput.WriteAttributeString("VADFlashColour", Enum.GetName(typeof(VAD), VADColour.Value).ToString());
            XMLOutput.WriteAttributeString("Colour", Enum.GetName(typeof(Colours), Colour.Value).ToString());
            XMLOutput.WriteAttributeString("Mounting", Enum.GetName(typeof(Mounting), Mount.Value).ToString());

            base.WriteXMLDetails(XMLOutput, FilePath);
        }
        public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
        {
            string Attribute;
            // A missing attribute keeps the current value or default. An unrecognised name makes
            // Enum.Parse throw, which stops the import.
            if ((Attribute = XMLInput.GetAttribute("VADFlashColour")) != null) { VADColour = (VAD)Enum.Parse(typeof(VAD), Attribute); }
            if ((Attribute = XMLInput.GetAttribute("Colour")) != null) { Colour = (Colours)Enum.Parse(typeof(Colours), Attribute); }
            if ((Attribute = XMLInput.GetAttribute("Mounting")) != null) { Mount = (Mounting)Enum.Parse(typeof(Mounting), Attribute); }

            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }
    }
}
