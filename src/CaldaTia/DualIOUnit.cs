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
  [TELLERADevice("Device_IO_Unit_Name", "Device_IO_Unit_Location", 4, 2, 2)]
  //--------------------------------------------------------------------    
  class DualIOUnit : TELLERABasicDevice
  {
    /// <summary>
    /// DualIOUnit constructor when a new device is being created
    /// </summary>
    public DualIOUnit()
    {
      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualIOUnit);

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\io-unit with arrows.png";
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      DeviceIcon.Freeze();

      // assign two input devices
      Inputs[0] = new Input_Input(Input_Number.Input1, QuadeTo.Properties.Resources.SystemOptions_Input1, 0, 0);
      // Inputs[0] is Input1 and Inputs[1] is Input2. The Input_Input casts below rely on both
      // being that type.
      Inputs[1] = new Input_Input(Input_Number.Input2, QuadeTo.Properties.Resources.SystemOptions_Input2, 1, 1);

      // assign two output devices
      Outputs[0] = new Output_Output(Output_Number.Output1, QuadeTo.Properties.Resources.SystemOptions_Output1, 0, 2);
      Outputs[1] = new Output_Output(Output_Number.Output2, QuadeTo.Properties.Resources.SystemOptions_Output2, 1, 3);

      // setup initial device location
      SetupDefaultLocation();
      // do another setting of the Input 2's label - appears the setdefault overwrote it!
      Inputs[1].LocationTexts[0].SetString(GetLocation(0) + @" " +Inputs[1].Name);
      // do another setting of the Outputs 1 & 2 labels - appears the setdefault overwrote it!
      Outputs[0].LocationTexts[0].SetString(GetLocation(0) + @" " + Outputs[0].Name);
      // These labels must stay after SetupDefaultLocation. Each label is the location, a space,
      // then the point name, so location "Hall" with name "Output 2" gives "Hall Output 2".
      Outputs[1].LocationTexts[0].SetString(GetLocation(0) + @" " + Outputs[1].Name);

      // select zone types - DualIOUnit can be both fire and info so start as fire
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.Info };

      // All four points are always counted, because both inputs and both outputs exist whatever
      // the zone type.
      PointAllocations = "1111";

      // default to FIRE type, with default zone, as most likely use for this device
      FireInfoType = (FireInfoTypeSetting)CaldaTia.FireInfoType.Fire;
      // Fire is the starting type, so the switch below sets both inputs to Fire activation.
      InZoneID = FireZone;

      // and set to default
      switch (FireInfoType.Value)
      {
        // FireInfoType was set to Fire just above, so this is the branch this constructor takes.
        case CaldaTia.FireInfoType.Fire:
          // monitored
          ((Input_Input)Inputs[0]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Fire;
          ((Input_Input)Inputs[1]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Fire;
          break;
        case CaldaTia.FireInfoType.Info:
          // alert
          ((Input_Input)Inputs[0]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Alert;
          ((Input_Input)Inputs[1]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Alert;
          break;
      }


      // set output defaults


      ((Output_Output)Outputs[0]).OutputFireFaultType = new FireFaultTypeSetting(Output1Type.Value);
      ((Output_Output)Outputs[0]).OutputOff = (OutputOffTypeSetting)OutputOffType.ResetEvent;

      ((Output_Output)Outputs[1]).OutputFireFaultType = new FireFaultTypeSetting(Output2Type.Value);
      ((Output_Output)Outputs[1]).OutputOff = (OutputOffTypeSetting)OutputOffType.ResetEvent;

      // Every constructor sets the same product code, whatever the fire/info type.
      _SKU_Number = "SC-41-0200-0001-99";
    }

    /// <summary>
    /// This builds the unit for a given fire/info type, with output types taken from DeviceDefaults
    /// and no DefaultSettings object.
    /// </summary>
    public DualIOUnit(FireInfoType type)
    {

      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualIOUnit);

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\io-unit with arrows.png";
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      DeviceIcon.Freeze();

      // assign two input devices
      Inputs[0] = new Input_Input(Input_Number.Input1, QuadeTo.Properties.Resources.SystemOptions_Input1, 0, 0);
      Inputs[1] = new Input_Input(Input_Number.Input2, QuadeTo.Properties.Resources.SystemOptions_Input2, 1, 1);
      Inputs[1].LocationTexts[0].SetString(Inputs[1].Name);

      // assign two output devices
      Outputs[0] = new Output_Output(Output_Number.Output1, QuadeTo.Properties.Resources.SystemOptions_Output1, 0, 2);
      Outputs[1] = new Output_Output(Output_Number.Output2, QuadeTo.Properties.Resources.SystemOptions_Output2, 1, 3);

      // setup initial device location
      SetupDefaultLocation();
      // do another setting of the Input 2's label - appears the setdefault overwrote it!
      Inputs[1].LocationTexts[0].SetString(GetLocation(0) + @" " + Inputs[1].Name);
      // do another setting of the Outputs 1 & 2 labels - appears the setdefault overwrote it!
      Outputs[0].LocationTexts[0].SetString(GetLocation(0) + @" " + Outputs[0].Name);
      Outputs[1].LocationTexts[0].SetString(GetLocation(0) + @" " + Outputs[1].Name);

      // select zone types - DualIOUnit can be both fire and info so start as fire
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.Info };

      // This must be set before the switch below, which picks the zone and the input activation
      // from it.
      FireInfoType = (FireInfoTypeSetting)type;

      PointAllocations = "1111";

      // For a type other than Fire or Info, neither InZoneID nor the input activation types are
      // set here.
      switch (FireInfoType.Value)
      {
        case CaldaTia.FireInfoType.Fire:
          // The zone follows the type: fire devices go to FireZone and info devices to InfoZone.
          InZoneID = FireZone;
          // monitored
          ((Input_Input)Inputs[0]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Fire;
          ((Input_Input)Inputs[1]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Fire;
          break;
        case CaldaTia.FireInfoType.Info:
          InZoneID = InfoZone;
          // alert
          ((Input_Input)Inputs[0]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Alert;
          ((Input_Input)Inputs[1]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Alert;
          break;
      }
      // set output defaults
      ((Output_Output)Outputs[0]).OutputFireFaultType = (FireFaultTypeSetting)Output1Type;
      ((Output_Output)Outputs[0]).OutputOff = (OutputOffTypeSetting)OutputOffType.ResetEvent;

      ((Output_Output)Outputs[1]).OutputFireFaultType = (FireFaultTypeSetting)Output2Type;
      ((Output_Output)Outputs[1]).OutputOff = (OutputOffTypeSetting)OutputOffType.ResetEvent;
      _SKU_Number = "SC-41-0200-0001-99";
    }

    /// <summary>
    /// defaults is read only in the Fire branch, so it is not used when type is Info.
    /// </summary>
    public DualIOUnit(DefaultSettings defaults, FireInfoType type)
    {
      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.DualIOUnit);

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\io-unit with arrows.png";
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      DeviceIcon.Freeze();

      // assign two input devices
      Inputs[0] = new Input_Input(Input_Number.Input1, QuadeTo.Properties.Resources.SystemOptions_Input1, 0, 0);
      Inputs[1] = new Input_Input(Input_Number.Input2, QuadeTo.Properties.Resources.SystemOptions_Input2, 1, 1);

      // assign two output devices
      Outputs[0] = new Output_Output(Output_Number.Output1, QuadeTo.Properties.Resources.SystemOptions_Output1, 0, 2);
      Outputs[1] = new Output_Output(Output_Number.Output2, QuadeTo.Properties.Resources.SystemOptions_Output2, 1, 3);

      // setup initial device location
      SetupDefaultLocation();
      // do another setting of the Input 2's label - appears the setdefault overwrote it!
      Inputs[1].LocationTexts[0].SetString(GetLocation(0) + @" " + Inputs[1].Name);
      // do another setting of the Outputs 1 & 2 labels - appears the setdefault overwrote it!
      Outputs[0].LocationTexts[0].SetString(GetLocation(0) + @" " + Outputs[0].Name);
      Outputs[1].LocationTexts[0].SetString(GetLocation(0) + @" " + Outputs[1].Name);

      // select zone types - DualIOUnit can be both fire and info so start as fire
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Fire, CaldaTia.FireInfoType.Info };

      // This is fixed at all four points, independent of the type and the defaults.
      PointAllocations = "1111";

      FireInfoType = (FireInfoTypeSetting)type;
      switch (FireInfoType.Value)
      {
        case CaldaTia.FireInfoType.Fire:
          // Only this branch applies the defaults' input types, latching, output types, output-off
          // and delay settings.
          InZoneID = FireZone;
          // set this device to defaults
          ((Input_Input)Inputs[0]).InputActivationType = new InputFireInfoTypeSetting(defaults.Input1Type.Value);
          ((Input_Input)Inputs[1]).InputActivationType = new InputFireInfoTypeSetting(defaults.Input2Type.Value);
          ((Input_Input)Inputs[0]).InputLatching = new InputLatchingTypeSetting(defaults.Input1Latching.Value);
          ((Input_Input)Inputs[1]).InputLatching = new InputLatchingTypeSetting(defaults.Input2Latching.Value);
          ((Output_Output)Outputs[0]).OutputFireFaultType = new FireFaultTypeSetting(defaults.Output1Type.Value);
          ((Output_Output)Outputs[1]).OutputFireFaultType = new FireFaultTypeSetting(defaults.Output2Type.Value);
          ((Output_Output)Outputs[0]).OutputOff = new OutputOffTypeSetting(defaults.Output1Off.Value);
          ((Output_Output)Outputs[1]).OutputOff = new OutputOffTypeSetting(defaults.Output2Off.Value);
          ((Output_Output)Outputs[0]).IndividualOutputDelay = new EnableDisableSetting(defaults.Output1Delay.Value);
          ((Output_Output)Outputs[1]).IndividualOutputDelay = new EnableDisableSetting(defaults.Output2Delay.Value);
          break;
        // Info sets the zone, the Alert activation types and, as the other constructors do, the
        // DeviceDefaults output types with reset-event off. Latching and delay keep their initial values.
        case CaldaTia.FireInfoType.Info:
          InZoneID = InfoZone;
          // we don't support latching on info so they can stay as alert at the mo
          ((Input_Input)Inputs[0]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Alert;
          ((Input_Input)Inputs[1]).InputActivationType = (InputFireInfoTypeSetting)InputFireInfoType.Alert;
          ((Output_Output)Outputs[0]).OutputFireFaultType = (FireFaultTypeSetting)Output1Type;
          ((Output_Output)Outputs[0]).OutputOff = (OutputOffTypeSetting)OutputOffType.ResetEvent;
          ((Output_Output)Outputs[1]).OutputFireFaultType = (FireFaultTypeSetting)Output2Type;
          ((Output_Output)Outputs[1]).OutputOff = (OutputOffTypeSetting)OutputOffType.ResetEvent;
          break;
      }

      _SKU_Number = "SC-41-0200-0001-99";

    }
  }
}
