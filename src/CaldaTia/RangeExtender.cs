using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TELLERA_System;

/// <summary>
/// Class to represent a Zonex TELLERA output device - used to extend the range of the radio transmission.
/// </summary>
namespace CaldaTia
{
    [TELLERADevice("Device_Range_Extender_Name", "Device_Range_Extender_Location", 1u, 0u, 0u)]
    class RangeExtender : TELLERABasicDevice
    {
        #region Properties

        /// <summary>
        /// True if on board status lamps required
        /// </summary>
        public EnableDisableSetting StatusLamps = new EnableDisableSetting(EnableDisableSettings.Enabled);
        #endregion Properties

        #region Public_Methods

        /// <summary>
        /// Default Ctor
        /// </summary>
        public RangeExtender()
        {
            // The device accepts both Fire and Info zones and comes with a fixed part number and
            // icon.
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.RangeExtender);
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\range-extender with waves.png";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            // Freezing makes the BitmapImage read-only, so WPF can share it across threads.
            DeviceIcon.Freeze();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire ,CaldaTia.FireInfoType.Info};
            PointAllocations = "1000";
            SKU_Number = "SC-12-1100-0001-99";
        }

        /// <summary>
        /// used internally when reading Range Extender from file
        /// </summary>
        /// <param name="Channel1"></param>
        /// <param name="Channel2"></param>
        private RangeExtender(byte Channel1, byte Channel2)
        {
            // Unlike the public constructor, this one leaves DeviceIconPath, PossibleZoneTypes and
            // SKU_Number at the base class values.
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.RangeExtender);
            SetRadioChannels(Channel1, Channel2);
            PointAllocations = "1000";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Graphics\\Device Icons\\range-extender with waves.png"));
            DeviceIcon.Freeze();
        }

        private void SetRadioChannels(byte Channel1, byte Channel2)
        {
        }


        public void SetStatusLamps(Boolean value)
        {
            // Relies on the explicit Boolean-to-EnableDisableSetting conversion.
            StatusLamps = (EnableDisableSetting)value;
        }

        protected override void WriteXMLDetails(System.Xml.XmlTextWriter XMLOutput, string FilePath)
        {
            // Stored by enum name. ImportDetailsFromXML parses the name back, so renaming the enum
            // breaks older files.
            XMLOutput.WriteAttributeString("StatusLamps", Enum.GetName(typeof(EnableDisableSettings), this.StatusLamps.Value));

            base.WriteXMLDetails(XMLOutput, FilePath);

        }

        /// <summary>
        /// Overide of the DetailsFromXMLElement method - will get relevant
        /// Range Extender specific information and assign to the necessary properties.
        /// </summary>
        /// <param name="XMLInput">input stream of the information.</param>
        public override void ImportDetailsFromXML(QuadeTo.Configuration TheConfig, System.Xml.XmlTextReader XMLInput)
        {
            String AttribString;
            // Read the attribute values
            AttribString = XMLInput.GetAttribute("StatusLamps");
            // A file without StatusLamps keeps the default, Enabled.
            if (AttribString != null)
            {
                this.StatusLamps = (EnableDisableSetting)((EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), AttribString));
            }

            base.ImportDetailsFromXML(TheConfig, XMLInput);
            
        }
        #endregion Public_Methods
    }

}
