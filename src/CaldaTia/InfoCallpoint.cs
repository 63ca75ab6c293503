using System.Collections.Generic;
using System.Windows.Media.Imaging;
using QuadeTo;
using System;
using System.Windows.Controls;
using static CaldaTia.DeviceDefaults;

//============================================================================================================================================================================//
namespace CaldaTia
//============================================================================================================================================================================//
{
  //--------------------------------------------------------------------
  [TELLERADevice("Device_Info_Callpoint_Name", "Device_Info_Callpoint_Location", 1, 1, 0)]
  //--------------------------------------------------------------------    
  class InfoCallpoint : TELLERABasicDevice
  {
    /// <summary>
    /// InfoCallpoint constructor for when a new device is being created
    /// </summary>
    public InfoCallpoint()
    {
      // set type
      DeviceType = new DeviceTypeSetting(DeviceTypeSettings.InfoCallpoint);

      // assign icon
      DeviceIconPath = @"pack://application:,,,/Graphics\Device Icons\callpoint-white.png";
      DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
      // Freezing makes the shared bitmap read-only and usable across threads.
      DeviceIcon.Freeze();

      // assign callpoint (there are no outputs for this device)
      Inputs[0] = new Input_Callpoint();

      // setup initial device location
      SetupDefaultLocation();

      // select zone types
      PossibleZoneTypes = new List<FireInfoType> { CaldaTia.FireInfoType.Info };

      // Only the first position is used, for the single call-point input; no output positions are
      // taken.
      PointAllocations = "1000";

      // InfoZone matches Info, the only zone type this device allows.
      InZoneID = InfoZone;
      // This is the only product code for this device.
      _SKU_Number = "SC-52-0200-0001-99";
    }
  }
}
