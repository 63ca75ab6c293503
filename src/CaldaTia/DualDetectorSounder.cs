using System.Xml;
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using QuadeTo;
using System;
using static CaldaTia.DeviceDefaults;

//============================================================================================================================================================================//
namespace CaldaTia
//============================================================================================================================================================================//
{
  //--------------------------------------------------------------------
  [TELLERADevice("Device_Dual_Sounder_Name", "Device_Dual_Sounder_Location", 3, 2, 1)]
  //--------------------------------------------------------------------    
  class DualDetectorSounder : TELLERABasicDevice
  {
    /// <summary>
    /// The first character flags the heat input (Inputs[0]) and the second the smoke input
    /// (Inputs[1]). It stays "00" if no detection-type case matches.
    /// </summary>
    string inputpoints = "00";
    /// <summary>
    /// This holds one character per output position; this device only uses the first one, for the
    /// sounder.
    /// </summary>
    string outputpoints = "00";

    /// <summary>
    /// DualDetectorSounder constructor when a new device is being created
    /// </summary>
    public DualDetectorSounder()
    {
      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualDetectorSounder);

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\combined-sounder-detector.png";
      // Freeze makes the bitmap read-only, so it can be shared across threads and WPF does not
      // track changes to it.
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      DeviceIcon.Freeze();

      // assign two input devices
      Inputs[0] = new Input_Detector(QuadeTo.Properties.Resources.Device_Heat_Name, DetectionTypes.SmokeAndHeat, 0, 0, this);
      // Index order matters: Inputs[0] is the heat detector and Inputs[1] the smoke detector, and
      // the point strings and the heat and smoke settings below rely on that.
      Inputs[1] = new Input_Detector(QuadeTo.Properties.Resources.Device_Smoke_Name, DetectionTypes.SmokeAndHeat, 1, 1, this);

      // assign sounder device
      Outputs[0] = new Output_Sounder(true, 0, 2);

      // setup initial device location
      SetupDefaultLocation();

      // select zone types
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.FireDetector };
      // Both constructors put the device in FireZone, whatever detection type is chosen.
      InZoneID = FireZone;

      // set defaults for this device (as in device set up)
      ((Input_Detector)Inputs[0]).InputDetectionType = new DetectionTypeSetting(DetectionType.Value);
      ((Input_Detector)Inputs[0]).HeatSensSet = new HeatSetting(DeviceDefaults.HeatSetting.Value);
      ((Input_Detector)Inputs[1]).SmokeSenseSet = new SmokeSetting(DeviceDefaults.SmokeSetting.Value);
      ((Output_Sounder)Outputs[0]).Volume = new VolumeTypeSetting(SounderVolume.Value);
      ((Output_Sounder)Outputs[0]).SelfSoundMode = new EnableDisableSetting(SelfSoundMode.Value);
      ((Output_Sounder)Outputs[0]).StandAloneTone = new ToneSetting(StandAloneTone.Value);
      ((Output_Sounder)Outputs[0]).IndividualSounderDelay = new EnableDisableSetting(IndivSounderDelay.Value);

      // change point allocations depending on detector type selected
      switch (DetectionType.Value)
      {
        // A detection type outside these three cases sets neither input's InputEnabled flag and
        // leaves inputpoints at "00".
        case DetectionTypes.SmokeAndHeat:
          ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Enabled; // smoke
          ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Enabled; // heat
          inputpoints = "11";
          break;
        case DetectionTypes.SmokeOnly:
          ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Enabled; // smoke
          ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Disabled; // heat
          inputpoints = "01";
          break;
        case DetectionTypes.HeatOnly:
          ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Disabled;// smoke
          ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Enabled; // heat
          inputpoints = "10";
          break;
      }

      ((Output_Sounder)Outputs[0]).SounderEnabled = true;
      // The sounder is enabled for every detection type, so the output half is always "10".
      outputpoints = "10"; // 1 output point for a sounder

      // Four characters, inputs first and outputs second; SmokeOnly gives "01" + "10" = "0110".
      PointAllocations = inputpoints + outputpoints;
      // The product code is the same for every detection type.
      _SKU_Number = "SC-22-0200-0001-99";
    }

    /// <summary>
    /// DualDetectorSounder constructor for when reading in from default XML file
    /// </summary>
    /// <param name="defaults"></param>
    public DualDetectorSounder(DefaultSettings defaults)
    {
      // Input flags, heat first and smoke second. This stays "00" if the detection type matches no
      // case below.
      string LocalAllocation = "00";  // 2 spaces - 1 detector
      // The output half is fixed because the sounder is the only output and is always counted.
      string LocalOutput = "10";      // 2 spaces - 1 sounder

      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualDetectorSounder);

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\combined-sounder-detector.png";
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      DeviceIcon.Freeze();

      // assign two input devices

      Inputs[0] = new Input_Detector(QuadeTo.Properties.Resources.Device_Heat_Name, DetectionTypes.SmokeAndHeat, 0, 0, this);
      Inputs[1] = new Input_Detector(QuadeTo.Properties.Resources.Device_Smoke_Name, DetectionTypes.SmokeAndHeat, 1, 1, this);

      // assign sounder device
      Outputs[0] = new Output_Sounder(true, 0, 2);

      // setup initial device location
      SetupDefaultLocation();

      // select zone types
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.FireDetector };
      InZoneID = FireZone;

      // With null defaults none of the settings below are applied and neither input's enabled flag
      // is set. The fallback "1110" counts both detectors and the sounder, the same as
      // SmokeAndHeat.
      if (defaults != null)
      {
        // set defaults for this device (as in device set up)
        ((Input_Detector)Inputs[0]).InputDetectionType = new DetectionTypeSetting(defaults.DetectionType.Value);
        ((Input_Detector)Inputs[1]).SmokeSenseSet = new SmokeSetting(defaults.SmokeSetting.Value);
        ((Input_Detector)Inputs[0]).HeatSensSet = new HeatSetting(defaults.HeatSetting.Value);
        ((Output_Sounder)Outputs[0]).Volume = new VolumeTypeSetting(defaults.SounderVolume.Value);
        ((Output_Sounder)Outputs[0]).StandAloneTone = new ToneSetting(defaults.StandAloneTone.Value);
        ((Output_Sounder)Outputs[0]).IndividualSounderDelay = new EnableDisableSetting(defaults.IndivSounderDelay.Value);
        ((Output_Sounder)Outputs[0]).SelfSoundMode = new EnableDisableSetting(defaults.SelfSoundMode.Value);

        // The detection type here comes from the supplied defaults, not from DeviceDefaults as in
        // the parameterless constructor.
        switch (defaults.DetectionType.Value)
        {
          case DetectionTypes.SmokeAndHeat:
            ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Enabled; // smoke
            ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Enabled; // heat
            LocalAllocation = "11";
            break;
          case DetectionTypes.SmokeOnly:
            ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Enabled; // smoke
            ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Disabled; // heat
            LocalAllocation = "01";
            break;
          case DetectionTypes.HeatOnly:
            ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Disabled;// smoke
            ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Enabled; // heat
            LocalAllocation = "10";
            break;
        }

        // HeatOnly gives "10" + "10" = "1010"; an unmatched detection type gives "0010".
        PointAllocations = LocalAllocation + LocalOutput;
      }
      else
      {
        // set with arbitrary settings to allow use of save auto feature - e.g. file open error no file to load defaults from
        PointAllocations = "1110";
      }

      // This is set on both the defaults path and the null path.
      _SKU_Number = "SC-22-0200-0001-99";
    }

    /// <summary>
    /// Writes the device details out to the supplied XML document
    /// </summary>
    /// <param name="XMLOutput"> the XML document that the output will be written to</param>
    /// <param name="FilePath">The file path where the images and data is held</param>
    protected override void WriteXMLDetails(XmlTextWriter XMLOutput, string FilePath)
    {
      //// device specific items passed up
      base.WriteXMLDetails(XMLOutput, FilePath);
    }

    /// <summary>
    /// Import device specific settings from the XML file
    /// </summary>
    /// <param name="XMLInput">The XML file to import from</param>
    public override void ImportDetailsFromXML(Configuration TheConfig, XmlTextReader XMLInput)
    {
      // specific stuff for this type first
      //passed up
      base.ImportDetailsFromXML(TheConfig, XMLInput);
    }
  }
}
