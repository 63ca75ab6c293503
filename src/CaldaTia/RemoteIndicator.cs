/*
 * Models a remote indicator device whose extra configuration is two enable flags and two lists of
 * zone and address entries chosen for display. Both constructors set the device type, a frozen
 * icon, a beacon on output 0, a fire zone and two empty lists. WriteXMLDetails flattens each list
 * into indexed attributes on the device element, each list preceded by a count.
 * ImportDetailsFromXML reads those counts back and rebuilds the entries, skipping any that the
 * list already contains. Each method handles its own attributes first and then calls the base
 * class, which handles the shared device settings on the same element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TELLERA_System;



/// <summary>
/// Class to represent a Zonex RIM
/// </summary>
namespace CaldaTia
{
    [TELLERADevice("Device_RemoteIndicator_Name", "Device_RemoteIndicator_Location", 1u, 0u, 1u)]
    class RemoteIndicator : TELLERABasicDevice, IDisposable
    {

        #region Properties

        /// <summary>
        /// Whether zonal indication is on; it starts Disabled and is saved as the enum member name
        /// under the IndicatorZonal attribute.
        /// </summary>
        EnableDisableSetting _IndicatorZonal = new EnableDisableSetting(EnableDisableSettings.Disabled);
        public EnableDisableSetting IndicatorZonal
        {
            get
            {
                return _IndicatorZonal;
            }
            set
            {
                _IndicatorZonal = value;
            }
        }

        /// <summary>
        /// Whether address indication is on; it starts Disabled and is saved under the
        /// IndicatorAddress attribute.
        /// </summary>
        EnableDisableSetting _IndicatorAddress = new EnableDisableSetting(EnableDisableSettings.Disabled);
        public EnableDisableSetting IndicatorAddress
        {
            get
            {
                return _IndicatorAddress;
            }
            set
            {
                _IndicatorAddress = value;
            }
        }
        /// <summary>
        /// The field has no initializer, so it is null until a constructor runs. WriteXMLDetails
        /// and ImportDetailsFromXML use Count, Contains and Add on it directly, so it must stay
        /// non-null.
        /// </summary>
        BindingList<RIMIndicatorData> _RIMZonesList;

        /// <summary>
        /// List of Zones selected for display on the RIM addressable.
        /// </summary>
        public BindingList<RIMIndicatorData> RIMZonesList
        {
            get
            {
                return _RIMZonesList;
            }
            set
            {
                _RIMZonesList = value;
            }
        }

        /// <summary>
        /// Address entries follow the same rule as the zone list: they are created empty by the
        /// constructors and must stay non-null for saving and loading.
        /// </summary>
        BindingList<RIMIndicatorData> _RIMAddressesList;

        /// <summary>
        /// List of Addresses selected for display on the RIM addressable.
        /// </summary>
        public BindingList<RIMIndicatorData> RIMAddressesList
        {
            get
            {
                return _RIMAddressesList;
            }
            set
            {
                _RIMAddressesList = value;
            }
        }

        /// <summary>
        /// Windows Forms binding source created with the instance; the setter replaces the object
        /// itself.
        /// </summary>
        System.Windows.Forms.BindingSource _RIMZonesBindingSource = new System.Windows.Forms.BindingSource();
        public System.Windows.Forms.BindingSource RIMZonesBindingSource
        {
            get
            {
                return _RIMZonesBindingSource;
            }
            set
            {
                _RIMZonesBindingSource = value;
            }
        }

        System.Windows.Forms.BindingSource _RIMAddrBindingSource = new System.Windows.Forms.BindingSource();

        public System.Windows.Forms.BindingSource RIMAddrBindingSource
        {
            get
            {
                return _RIMAddrBindingSource;
            }
            set
            {
                _RIMAddrBindingSource = value;
            }
        }

        #endregion Properties

        #region Constructors



        /// <summary>
        /// Default Ctor
        /// </summary>
        public RemoteIndicator()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.RemoteIndicator);
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\rim_white_render.png";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            // Freezing makes the BitmapImage read-only, which lets WPF share it across threads and
            // skip change tracking.
            DeviceIcon.Freeze();
            // Slot 0 of Outputs holds a beacon on channel 0, point 0.
            Outputs[0] = new Output_Beacon(0, 0);
            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire};
            InZoneID = DeviceDefaults.FireZone;
            PointAllocations = "1000";
            _SKU_Number = "SC-62-0210-0001-99";
            // Both lists start empty rather than null, so a new device saves counts of 0 and can
            // be loaded into without further setup.
            _RIMZonesList = new BindingList<RIMIndicatorData>();
            _RIMAddressesList = new BindingList<RIMIndicatorData>();
        }

        /// <summary>
        /// Sets up the same device type, icon, beacon output, fire zone, SKU and empty lists as the
        /// parameterless constructor.
        /// </summary>
        public RemoteIndicator(CaldaTia.DefaultSettings defaults) //v1.2.122.12895 OT2794
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.RemoteIndicator);
            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\rim_white_render.png";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();
            Outputs[0] = new Output_Beacon(0, 0);
            SetupDefaultLocation();
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire };
            InZoneID = DeviceDefaults.FireZone;
            PointAllocations = "1000";
            _SKU_Number = "SC-62-0210-0001-99";
            _RIMZonesList = new BindingList<RIMIndicatorData>();
            _RIMAddressesList = new BindingList<RIMIndicatorData>();
        }



        #endregion Constructors

        #region Overrides

        /// <summary>
        /// Outputs the current RIM Zone lists.
        /// </summary>
        /// <param name="XMLOutput"></param>
        protected override void WriteXMLDetails(System.Xml.XmlTextWriter XMLOutput, string FilePath)
        {
            // Write Zonal indication properties
            XMLOutput.WriteAttributeString("IndicatorZonal", (this.IndicatorZonal.Value).ToString());
            // Both flags are written with the enum's ToString, which yields the member name that
            // ImportDetailsFromXML hands to Enum.Parse.
            XMLOutput.WriteAttributeString("IndicatorAddress", (this.IndicatorAddress.Value).ToString());

            // Write Indicate Zone or Address List
            if (this._RIMZonesList.Count > 0)
            {
                Int32 iLoop = 0;
                // Items are flattened into attributes of the same element and numbered by
                // position. With two zones the output is RIMZoneCount="2", then RIMZoneName_0,
                // RIMZoneNumber_0 and RIMZoneChecked_0, followed by the same three names ending in
                // _1.
                XMLOutput.WriteAttributeString("RIMZoneCount", this._RIMZonesList.Count.ToString());
                foreach (RIMIndicatorData TheItem in this._RIMZonesList)
                {
                    XMLOutput.WriteAttributeString("RIMZoneName_" + iLoop.ToString(), TheItem.Name);
                    XMLOutput.WriteAttributeString("RIMZoneNumber_" + iLoop.ToString(), TheItem.Address.ToString());
                    // bool.ToString writes True or False, and Boolean.TryParse on import accepts
                    // these without regard to case.
                    XMLOutput.WriteAttributeString("RIMZoneChecked_" + iLoop.ToString(), TheItem.IsChecked.ToString());
                    iLoop++;
                }
            }
            else
            {
                // An empty list still writes RIMZoneCount as 0, so the count attribute is present
                // on every save.
                XMLOutput.WriteAttributeString("RIMZoneCount", this._RIMZonesList.Count.ToString());
            }

            if (this._RIMAddressesList.Count > 0)
            {
                Int32 iLoop = 0;
                // The address list uses the same scheme with the RIMAddr prefix and its own count,
                // so zone and address indices each start at 0 independently.
                XMLOutput.WriteAttributeString("RIMAddrCount", this._RIMAddressesList.Count.ToString());
                foreach (RIMIndicatorData TheAddrItem in this._RIMAddressesList)
                {
                    XMLOutput.WriteAttributeString("RIMAddrName_" + iLoop.ToString(), TheAddrItem.Name);
                    XMLOutput.WriteAttributeString("RIMAddrNumber_" + iLoop.ToString(), TheAddrItem.Address.ToString());
                    XMLOutput.WriteAttributeString("RIMAddrChecked_" + iLoop.ToString(), TheAddrItem.IsChecked.ToString());
                    iLoop++;
                }
            }
            else
            {
                XMLOutput.WriteAttributeString("RIMAddrCount", this._RIMAddressesList.Count.ToString());
            }

            // The base class writes its attributes after the indicator ones, on the same element.
            base.WriteXMLDetails(XMLOutput, FilePath);
        }

        /// <summary>
        /// Overide of the DetailsFromXMLElement method - will get relevant
        /// RIM specific information and assign to the necessary properties.
        /// </summary>
        /// <param name="XMLInput">input stream of the information.</param>
        public override void ImportDetailsFromXML(QuadeTo.Configuration TheConfig, System.Xml.XmlTextReader XMLInput)
        {
            String AttribString;
            // Read the attribute values
            Int32 RIMZoneCount = 0;
            // Both counts default to 0, so a file without count attributes adds no list entries.
            Int32 RIMAddrCount = 0;

            AttribString = XMLInput.GetAttribute("IndicatorZonal");
            if (AttribString != null)
            {
                // Enum.Parse throws on a name that is not a member of EnableDisableSettings, so an
                // unknown flag value aborts the import rather than being ignored.
                this.IndicatorZonal = (EnableDisableSetting)((EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), AttribString));
            }

            AttribString = XMLInput.GetAttribute("IndicatorAddress");
            if (AttribString != null)
            {
                this.IndicatorAddress = (EnableDisableSetting)((EnableDisableSettings)Enum.Parse(typeof(EnableDisableSettings), AttribString));
            }

            // Get Zones List Item Count
            AttribString = XMLInput.GetAttribute("RIMZoneCount");
            if (AttribString != null)
            {
                // TryParse leaves 0 when the text is not a number, so a damaged count skips the
                // whole zone list instead of throwing.
                Int32.TryParse(AttribString, out RIMZoneCount);
            }
            // Get Addresses List Count
            AttribString = XMLInput.GetAttribute("RIMAddrCount");
            if (AttribString != null)
            {
                Int32.TryParse(AttribString, out RIMAddrCount);
            }


            if (RIMZoneCount > 0)
            {
                // Indices are probed from 0 to count - 1. An index with no RIMZoneName_ attribute
                // is skipped, so a gap does not stop later entries from loading.
                for (int index = 0; index < RIMZoneCount; index++)
                {
                    AttribString = XMLInput.GetAttribute("RIMZoneName_" + index.ToString());
                    if (AttribString != null)
                    {
                        String RIM_Zone_name = AttribString;
                        Int32 RIM_Zone_addr = 0;
                        Boolean RIM_Zone_checked = false;
                        AttribString = XMLInput.GetAttribute("RIMZoneNumber_" + index.ToString());
                        if (AttribString != null)
                        {
                            // A missing or non-numeric number leaves the address at 0, and a
                            // missing or unreadable checked flag leaves false.
                            Int32.TryParse(AttribString, out RIM_Zone_addr);
                        }
                        AttribString = XMLInput.GetAttribute("RIMZoneChecked_" + index.ToString());
                        if (AttribString != null)
                        {
                            Boolean.TryParse(AttribString, out RIM_Zone_checked);
                        }

                        // Entries are appended to the existing list, which is not cleared first.
                        // Contains uses RIMIndicatorData's equality, so a repeat is dropped only
                        // if that type treats the two entries as equal.
                        RIMIndicatorData RIMZoneInfoData = new RIMIndicatorData(RIM_Zone_name, RIM_Zone_addr, RIM_Zone_checked, RIMIndicatorData.RIMIndicationType.Zone_Type);
                        if (!_RIMZonesList.Contains(RIMZoneInfoData))
                        {
                            _RIMZonesList.Add(RIMZoneInfoData);
                        }
                    }
                }
            }

            if (RIMAddrCount > 0)
            {
                // Address entries are read under the same rules as zones and are tagged Addr_Type
                // instead of Zone_Type.
                for (int index = 0; index < RIMAddrCount; index++)
                {
                    AttribString = XMLInput.GetAttribute("RIMAddrName_" + index.ToString());
                    if (AttribString != null)
                    {
                        String RIM_Addr_name = AttribString;
                        Int32 RIM_Addr_addr = 0;
                        Boolean RIM_Addr_checked = false;
                        AttribString = XMLInput.GetAttribute("RIMAddrNumber_" + index.ToString());
                        if (AttribString != null)
                        {
                            Int32.TryParse(AttribString, out RIM_Addr_addr);
                        }
                        AttribString = XMLInput.GetAttribute("RIMAddrChecked_" + index.ToString());
                        if (AttribString != null)
                        {
                            Boolean.TryParse(AttribString, out RIM_Addr_checked);
                        }
                        AttribString = XMLInput.GetAttribute("RIMAddrIdent_" + index.ToString());

                        RIMIndicatorData RIMDisplayInfoData = new RIMIndicatorData(RIM_Addr_name, RIM_Addr_addr, RIM_Addr_checked, RIMIndicatorData.RIMIndicationType.Addr_Type);
                        if (!_RIMAddressesList.Contains(RIMDisplayInfoData))
                        {
                            _RIMAddressesList.Add(RIMDisplayInfoData);
                        }
                    }
                }
            }

            // The base class reads its own attributes from the same element after the indicator
            // fields are set.
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }


        #endregion Overrides
    }

}
