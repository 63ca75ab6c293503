/*
 * Models a combined heat and smoke detector with a sounder and a beacon, built either from the
 * shared DeviceDefaults values or from a supplied DefaultSettings object. Each constructor creates
 * the two detector inputs and two outputs and places the device in the fire zone. It then copies
 * per-point settings and, from them, sets which points are enabled. It also derives a
 * four-character PointAllocations string and a stock number chosen by beacon flash colour. The
 * flash colour is held on the device, not on an output, so the XML writer and importer carry it as
 * an extra VADFlashColour attribute before handing on to the base class. SetAlertType later
 * changes only the sounder's audible/visual mode.
 */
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
  [TELLERADevice("Device_Dual_Sounder_Beacon_Name", "Device_Dual_Sounder_Beacon_Location", 4, 2, 2)]
  //--------------------------------------------------------------------    
  class DualDetectorSounderBeacon : TELLERABasicDevice
  {
    /// <summary>
    /// Per-point use flags, one character per point, filled in by the parameterless constructor; a
    /// switch case that matches nothing leaves the pair as "00".
    /// </summary>
    string inputpoints = "00";
    string outputpoints = "00";
    /// <summary>
    /// Starts as White, so a device built with null defaults, or imported without a VADFlashColour
    /// attribute, still has a colour that matches the White stock number.
    /// </summary>
    private VADSetting _VADColour = new VADSetting(VAD.White);
    public VADSetting VADColour
    {
      get { return _VADColour; }
      set { _VADColour = value; }
    }
    /// <summary>
    /// DualDetectorSounderBeacon constructor when a new device is being created
    /// </summary>
    public DualDetectorSounderBeacon()
    {
      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualDetectorSounderBeacon);

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\combined-sounder-detector-with-beacon.png";
      // Freezing makes the WPF bitmap read-only, which lets it be shared across threads and used
      // without change tracking.
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      DeviceIcon.Freeze();

      // assign two input devices
      Inputs[0] = new Input_Detector(QuadeTo.Properties.Resources.Device_Heat_Name, DetectionTypes.SmokeAndHeat, 0, 0, this);
      // Index 0 is the heat detector and index 1 the smoke detector; the casts and switches below
      // rely on this order.
      Inputs[1] = new Input_Detector(QuadeTo.Properties.Resources.Device_Smoke_Name, DetectionTypes.SmokeAndHeat, 1, 1, this);

      // assign sounder device and beacon device
      Outputs[0] = new Output_Sounder(true, 0, 2);
      // Outputs[0] must stay an Output_Sounder and Outputs[1] an Output_Beacon, because every
      // later access casts them to those types.
      Outputs[1] = new Output_Beacon(1, 3);

      // setup initial device location
      SetupDefaultLocation();

      // select zone types
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.FireDetector };
      InZoneID = FireZone;

      // set defaults for this device (as in device set up)
      ((Input_Detector)Inputs[0]).InputDetectionType = new DetectionTypeSetting(DetectionType.Value);
      ((Input_Detector)Inputs[0]).HeatSensSet = new HeatSetting(DeviceDefaults.HeatSetting.Value);
      ((Input_Detector)Inputs[1]).SmokeSenseSet = new SmokeSetting(DeviceDefaults.SmokeSetting.Value);
      ((Output_Sounder)Outputs[0]).AudVis = new AudibleVisualTypeSetting(AudioVisualType.Value);
      ((Output_Sounder)Outputs[0]).Volume = new VolumeTypeSetting(SounderVolume.Value);
      ((Output_Sounder)Outputs[0]).SelfSoundMode = new EnableDisableSetting(SelfSoundMode.Value);
      ((Output_Sounder)Outputs[0]).StandAloneTone = new ToneSetting(StandAloneTone.Value);
      ((Output_Sounder)Outputs[0]).IndividualSounderDelay = new EnableDisableSetting(IndivSounderDelay.Value);
      // The colour must be set before the switch below, which picks the stock number from it.
      VADColour = BeaconFlash;
      ((Output_Beacon)Outputs[1]).IndividualBeaconDelay = new EnableDisableSetting(IndivBeaconDelay.Value);


      // Only White and Red have a stock number; any other VAD value leaves _SKU_Number unassigned
      // by this constructor.
      switch (VADColour.Value)
      {
        case VAD.White:
          _SKU_Number = "SC-23-0220-0001-99";
          break;
        case VAD.Red:
          _SKU_Number = "SC-23-0210-0001-99";
          break;
      }

      // change point allocations depending on detector type selected
      switch (DetectionType.Value)
      {
        // The first character is heat (Inputs[0]) and the second is smoke (Inputs[1]); for example
        // SmokeOnly disables heat and gives "01".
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

      // The first character is the sounder and the second the beacon, so SounderOnly gives "10"
      // and BeaconOnly gives "01".
      switch (AudioVisualType.Value)
      {
        case AudibleVisualType.SounderBeacon:
          ((Output_Sounder)Outputs[0]).SounderEnabled = true;
          ((Output_Beacon)Outputs[1]).BeaconEnabled = true;
          outputpoints = "11";
          break;
        case AudibleVisualType.SounderOnly:
          ((Output_Sounder)Outputs[0]).SounderEnabled = true;
          ((Output_Beacon)Outputs[1]).BeaconEnabled = false;
          outputpoints = "10";
          break;
        case AudibleVisualType.BeaconOnly:
          ((Output_Sounder)Outputs[0]).SounderEnabled = false;
          ((Output_Beacon)Outputs[1]).BeaconEnabled = true;
          outputpoints = "01";
          break;
      }
      // Concatenated as heat, smoke, sounder, beacon; for example SmokeOnly with SounderOnly gives
      // "01" + "10" = "0110", two points in use.
      PointAllocations = inputpoints + outputpoints;
    }

    /// <summary>
    /// DualDetectorSounderBeacon constructor for when reading in from default XML file
    /// </summary>
    /// <param name="defaults"></param>
    public DualDetectorSounderBeacon(DefaultSettings defaults)
    {
      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualDetectorSounderBeacon);
      // These start as "00", so an unmatched detection or audible/visual type leaves that half of
      // the allocation unused.
      string LocalAllocation2 = "00";
      string LocalOutput2 = "00";

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\combined-sounder-detector-with-beacon.png";
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      DeviceIcon.Freeze();

      // assign two input devices
      Inputs[0] = new Input_Detector(QuadeTo.Properties.Resources.Device_Heat_Name, DetectionTypes.SmokeAndHeat, 0, 0, this);
      Inputs[1] = new Input_Detector(QuadeTo.Properties.Resources.Device_Smoke_Name, DetectionTypes.SmokeAndHeat, 1, 1, this);

      // assign sounder device and beacon device
      Outputs[0] = new Output_Sounder(true, 0, 2);
      Outputs[1] = new Output_Beacon(1, 3);

      // setup initial device location
      SetupDefaultLocation();

      // select zone types
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.FireDetector };
      InZoneID = FireZone;
      // With null defaults, no per-point settings are copied and no points are enabled here; only
      // the fixed allocation and stock number below are set.
      if (defaults != null)
      {
        // set defaults for this device (as in device set up)
        ((Input_Detector)Inputs[0]).InputDetectionType = new DetectionTypeSetting(defaults.DetectionType.Value);
        ((Input_Detector)Inputs[1]).SmokeSenseSet = new SmokeSetting(defaults.SmokeSetting.Value);
        ((Input_Detector)Inputs[0]).HeatSensSet = new HeatSetting(defaults.HeatSetting.Value);
        ((Output_Sounder)Outputs[0]).AudVis = new AudibleVisualTypeSetting(defaults.AudioVisualType.Value);
        ((Output_Sounder)Outputs[0]).Volume = new VolumeTypeSetting(defaults.SounderVolume.Value);
        ((Output_Sounder)Outputs[0]).StandAloneTone = new ToneSetting(defaults.StandAloneTone.Value);
        ((Output_Sounder)Outputs[0]).IndividualSounderDelay = new EnableDisableSetting(defaults.IndivSounderDelay.Value);
        ((Output_Sounder)Outputs[0]).SelfSoundMode = new EnableDisableSetting(defaults.SelfSoundMode.Value);
        ((Output_Beacon)Outputs[1]).IndividualBeaconDelay = new EnableDisableSetting(defaults.IndivBeaconDelay.Value);
        // A new VADSetting is built from the supplied value rather than assigning the defaults
        // object's own setting.
        VADColour = new VADSetting(defaults.BeaconFlash.Value);


        // Same colour-to-stock-number mapping as the parameterless constructor; colours other than
        // White and Red leave _SKU_Number unassigned.
        switch (VADColour.Value)
        {
          case VAD.White:
            _SKU_Number = "SC-23-0220-0001-99";
            break;
          case VAD.Red:
            _SKU_Number = "SC-23-0210-0001-99";
            break;
        }

        // Detection type comes from the supplied defaults here, not from DeviceDefaults, so the
        // two constructors can give different allocations.
        switch (defaults.DetectionType.Value)
        {
          case DetectionTypes.SmokeAndHeat:
            ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Enabled; // smoke
            ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Enabled; // heat
            LocalAllocation2 = "11";
            break;
          case DetectionTypes.SmokeOnly:
            ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Enabled; // smoke
            ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Disabled; // heat
            LocalAllocation2 = "01";
            break;
          case DetectionTypes.HeatOnly:
            ((Input_Detector)Inputs[1]).InputEnabled = EnableDisableSettings.Disabled;// smoke
            ((Input_Detector)Inputs[0]).InputEnabled = EnableDisableSettings.Enabled; // heat
            LocalAllocation2 = "10";
            break;
        }

        // Note that the enabled flags follow defaults.AudioVisualType; the sounder's AudVis was
        // also set from the same value above, so the two agree.
        switch (defaults.AudioVisualType.Value)
        {
          case AudibleVisualType.SounderBeacon:
            ((Output_Sounder)Outputs[0]).SounderEnabled = true;
            ((Output_Beacon)Outputs[1]).BeaconEnabled = true;
            LocalOutput2 = "11";
            break;
          case AudibleVisualType.SounderOnly:
            ((Output_Sounder)Outputs[0]).SounderEnabled = true;
            ((Output_Beacon)Outputs[1]).BeaconEnabled = false;
            LocalOutput2 = "10";
            break;
          case AudibleVisualType.BeaconOnly:
            ((Output_Sounder)Outputs[0]).SounderEnabled = false;
            ((Output_Beacon)Outputs[1]).BeaconEnabled = true;
            LocalOutput2 = "01";
            break;
        }
        // Same layout as the other constructor: heat, smoke, sounder, beacon.
        PointAllocations = LocalAllocation2 + LocalOutput2;



      }
      else
      {
        // set with arbitrary settings to allow use of save auto feature - e.g. file open error no file to load defaults from
        PointAllocations = "1111";

        // White is used because VADColour still holds its initial White value in this branch.
        _SKU_Number = "SC-23-0220-0001-99";

      }
    }

    /// <summary>
    /// Only the sounder's AudVis setting is changed; SounderEnabled, BeaconEnabled and
    /// PointAllocations keep the values set at construction. AlertTypes values other than the three
    /// handled cases do nothing.
    /// </summary>
    public void SetAlertType(AlertTypes Type)
    {
      // The exact-type test means a subclass of Output_Sounder in slot 0 would be skipped rather
      // than updated.
      if (Outputs[0].GetType() == typeof(Output_Sounder))
      {
        switch(Type)
        {
          case AlertTypes.BeaconOnly:
            ((Output_Sounder)Outputs[0]).AudVis = AudibleVisualType.BeaconOnly;
            break;
          case AlertTypes.SounderOnly:
            ((Output_Sounder)Outputs[0]).AudVis = AudibleVisualType.SounderOnly;
            break;
          case AlertTypes.SounderAndBeacon:
            ((Output_Sounder)Outputs[0]).AudVis = AudibleVisualType.SounderBeacon;
            break;
        }
      }
    }

    /// <summary>
    /// Writes the device details out to the supplied XML document
    /// </summary>
    /// <param name="XMLOutput"> the XML document that the output will be written to</param>
    /// <param name="FilePath">The file path where the images and data is held</param>
    protected override void WriteXMLDetails(XmlTextWriter XMLOutput, string FilePath)
    {
      // write the VAD flash colour
      XMLOutput.WriteAttributeString(@"VADFlashColour", System.Enum.GetName(typeof(VAD), VADColour.Value).ToString());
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

      string Colour = XMLInput.GetAttribute(@"VADFlashColour");
      // A missing attribute keeps the current colour, so files written without it load as White or
      // whatever was already set.
      if (Colour != null)
      {       
        // Enum.Parse expects a VAD name as written by WriteXMLDetails through Enum.GetName and
        // throws ArgumentException on an unknown name. Only the colour is replaced here;
        // _SKU_Number is not recalculated from it.
        VADColour = new VADSetting((VAD)System.Enum.Parse(typeof(VAD), Colour));
      }

      //passed up
      base.ImportDetailsFromXML(TheConfig, XMLInput);
    }
  }
}
