using System;
using System.Windows.Controls;

namespace CaldaTia
{
    /// <summary>
    /// Wraps a HighLowType and maps each value to a localized description key for drop-down lists.
    /// </summary>
    public class HighLowTypeSetting : BasicDescriptionLookup<HighLowType>
    {
        private void Setup()
        {
            // Descriptions is only filled while it is still null, so a table that is already
            // present is kept.
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { HighLowType.Low, "SystemOptions_HighLow_1" },
                    { HighLowType.High, "SystemOptions_HighLow_2" },
                    { HighLowType.Off, "SystemOptions_HighLow_3" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public HighLowTypeSetting(HighLowType Val)
        {
            Setup();

            // IsDefined checks the enum's declared members, so a cast number that is not a member
            // throws ERROR_INVALID_OPTION and is not stored.
            if (Enum.IsDefined(typeof(HighLowType), Val) == true)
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
        public HighLowTypeSetting()
        {
            // This only fills Descriptions, and _Value keeps whatever the base class set.
            Setup();
        }

        public static implicit operator HighLowTypeSetting(HighLowType Val)
        {
            return new HighLowTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Items must be ValueClass entries, and any other item type throws
                // InvalidCastException.
                var item = (BasicDescriptionLookup<HighLowType>.ValueClass)e.AddedItems[0];
                _Value = (HighLowType)item.Value;
            }
        }
    }
}
