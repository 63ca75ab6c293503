using System;
using System.Windows.Controls;

namespace CaldaTia
{
    /// <summary>
    /// Heat setting with values A1 to B2, each mapped to a localized description key.
    /// </summary>
    public class HeatSetting : BasicDescriptionLookup<HeatSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { HeatSettings.A1, "HeatSettings_1" },
                    { HeatSettings.A2, "HeatSettings_2" },
                    { HeatSettings.B1, "HeatSettings_3" },
                    { HeatSettings.B2, "HeatSettings_4" },
                };
            }
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public HeatSetting()
        {
            Setup();
            _Value = HeatSettings.A1;
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public HeatSetting(HeatSettings Val)
        {
            Setup();
            // IsDefined checks the enum, not Descriptions, so an undefined cast number throws
            // ERROR_INVALID_OPTION.
            if (Enum.IsDefined(typeof(HeatSettings), Val) == true)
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
        /// The implicit conversion runs the checking constructor, so assigning an undefined
        /// HeatSettings value throws TELLERAError.
        /// </summary>
        public static implicit operator HeatSetting(HeatSettings Val)
        {
            return new HeatSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Items must be ValueClass entries, and any other item type throws
                // InvalidCastException.
                var item = (BasicDescriptionLookup<HeatSettings>.ValueClass)e.AddedItems[0];
                _Value = (HeatSettings)item.Value;
            }
        }
    }
}
