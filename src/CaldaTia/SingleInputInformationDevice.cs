/*
 * Builds an information-only device with two enabled inputs: a switch on channel and point 0 and a
 * magnet on channel and point 1. The device's two location slots are named after these inputs.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using TELLERA_System;

/// <summary>
/// Class to represent a single input Information device.
/// </summary>
namespace CaldaTia
{
    [TELLERADevice("Device_Info_Device_Name", "Device_Info_Device_Location", 2u, 2u, 0u)]
    public class SingleInputInformationDevice : TELLERABasicDevice
    {
        #region Constructors

        /// <summary>
        /// Default constructor - handles the creation and initialisation of instance variables.
        /// </summary>
        public SingleInputInformationDevice()
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.InfoSingleIOUnit);

            // Each input's first location text is set to its own name, and the device's two
            // location slots are seeded with the same names.
            Inputs[0] = new Input_Input(Input_Number.Switch, QuadeTo.Properties.Resources.SystemOptions_SwitchInput, EnableDisableSettings.Enabled, 0, 0);
            Inputs[1] = new Input_Input(Input_Number.Magnet, QuadeTo.Properties.Resources.SystemOptions_MagnetInput, EnableDisableSettings.Enabled, 1, 1);
            Inputs[0].LocationTexts[0].SetString(Inputs[0].Name);
            Inputs[1].LocationTexts[0].SetString(Inputs[1].Name);

            LocationTexts[0].SetString(Inputs[0].Name);
            LocationTexts[1].SetString(Inputs[1].Name);

            DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\information-device.png";
            DeviceIcon = new System.Windows.Media.Imaging.BitmapImage(new Uri(DeviceIconPath));
            DeviceIcon.Freeze();
            SetupDefaultLocation();

            // After the default location setup, location 1 is set to the switch name followed by
            // an upper-cased resource text. Slot 1 of LocationTexts is then assigned the magnet
            // input's first location text.
            SetLocation(1, LocationTexts[0].ToString() + " " + QuadeTo.Properties.Resources.Device_Edit_021.ToUpper());
            LocationTexts[1] = Inputs[1].LocationTexts[0];
            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Info };
            InZoneID = DeviceDefaults.InfoZone;
            PointAllocations = "1100";
            _SKU_Number = "SC-43-0200-0001-99";
        }
        #endregion Constructors
    }
}
