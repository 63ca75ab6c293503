using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System;
using static CaldaTia.DeviceDefaults;

namespace CaldaTia
{
    /// <summary>
    /// The combined heat and smoke detector: DualDetectorSounder without the sounder. Inputs[0] is
    /// the heat detector and Inputs[1] the smoke detector.
    /// </summary>
    [TELLERADevice("Device_Dual_Detector_Name", "Device_Dual_Detector_Location", 2, 2, 0)]
    class DualDetector : TELLERABasicDevice
    {
        public DualDetector() : this(DeviceDefaults.Current)
        {
        }

        /// <summary>
        /// With null defaults both detectors are counted, as for SmokeAndHeat.
        /// </summary>
        public DualDetector(DefaultSettings defaults)
        {
            DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualDetector);
            DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\detector.png";
            DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
            // Freezing makes the bitmap read-only, which WPF needs before it can be used from
            // other threads.
            DeviceIcon.Freeze();

            Inputs[0] = new Input_Detector(QuadeTo.Properties.Resources.Device_Heat_Name, DetectionTypes.SmokeAndHeat, 0, 0, this);
            Inputs[1] = new Input_Detector(QuadeTo.Properties.Resources.Device_Smoke_Name, DetectionTypes.SmokeAndHeat, 1, 1, this);

            SetupDefaultLocation();

            PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.FireDetector };
            // FireZone comes from DeviceDefaults.Current through the static import, not from the
            // defaults passed in.
            InZoneID = FireZone;

            // The first digit is the heat input and the second the smoke input. SmokeOnly gives
            // "01" and HeatOnly "10"; other detection types keep "11".
            string LocalAllocation = "11";
            if (defaults != null)
            {
                ((Input_Detector)Inputs[0]).InputDetectionType = new DetectionTypeSetting(defaults.DetectionType.Value);
                ((Input_Detector)Inputs[1]).SmokeSenseSet = new SmokeSetting(defaults.SmokeSetting.Value);
                ((Input_Detector)Inputs[0]).HeatSensSet = new HeatSetting(defaults.HeatSetting.Value);

                switch (defaults.DetectionType.Value)
                {
                    case DetectionTypes.SmokeOnly:
                        ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Enabled; // smoke
                        ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Disabled; // heat
                        LocalAllocation = "01";
                        break;
                    case DetectionTypes.HeatOnly:
                        ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Disabled; // smoke
                        ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Enabled; // heat
                        LocalAllocation = "10";
                        break;
                }
            }
            // The result is always four digits; SmokeOnly gives "0100".
            PointAllocations = LocalAllocation + "00";
            _SKU_Number = "SC-21-0200-0001-99";
        }
    }
}
