using System;
using System.Windows.Controls;

namespace CaldaTia
{
    /// <summary>
    /// Input sensor type setting: Heat or Smoke, each with a localized description key.
    /// </summary>
    public class InputSensorTypeSetting : BasicDescriptionLookup<InputSensorTypes>
    {
        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public InputSensorTypeSetting(InputSensorTypes Val)
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {         
                    { InputSensorTypes.Heat, "Device_Heat_Name" },
                    { InputSensorTypes.Smoke, "Device_Smoke_Name" },
                };
            }

            // Values that are not declared members of InputSensorTypes are rejected with
            // ERROR_INVALID_OPTION.
            if (Enum.IsDefined(typeof(InputSensorTypes), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public InputSensorTypeSetting()
        {
            // This only sets _Value and does not fill Descriptions.
            _Value = InputSensorTypes.Heat;
        }

        public static implicit operator InputSensorTypeSetting(InputSensorTypes Val)
        {
            return new InputSensorTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Items must be ValueClass entries, and any other item type throws
                // InvalidCastException.
                var item = (BasicDescriptionLookup<InputSensorTypes>.ValueClass)e.AddedItems[0];
                _Value = (InputSensorTypes)item.Value;
            }
        }
    }
}
