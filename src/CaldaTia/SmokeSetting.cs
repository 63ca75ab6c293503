using System;
using System.Windows.Controls;

namespace CaldaTia
{
    /// <summary>
    /// Smoke setting. Only Normal and NormalAVF have description keys.
    /// </summary>
    public class SmokeSetting : BasicDescriptionLookup<SmokeSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { SmokeSettings.Normal, "SmokeSettings_3" },
                    { SmokeSettings.NormalAVF, "SmokeSettings_6" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public SmokeSetting(SmokeSettings Val)
        {
            Setup();
            // IsDefined checks the enum, not the Descriptions table, so a declared member without
            // a description still passes.
            if (Enum.IsDefined(typeof(SmokeSettings), Val) == true)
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
        public SmokeSetting()
        {
            Setup();
            _Value = SmokeSettings.Normal;
        }

        /// <summary>
        /// The implicit conversion runs the checking constructor, so assigning an undefined
        /// SmokeSettings value throws TELLERAError.
        /// </summary>
        public static implicit operator SmokeSetting(SmokeSettings Val)
        {
            return new SmokeSetting(Val);
        }

        public static explicit operator SmokeSetting(int Val)
        {
            return new SmokeSetting((SmokeSettings)Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Because this uses as, a non-ValueClass item leaves _Value unchanged.
                var item = e.AddedItems[0] as BasicDescriptionLookup<SmokeSettings>.ValueClass;
                if(item != null)
                {
                    var selection = (BasicDescriptionLookup<SmokeSettings>.ValueClass)item;
                    _Value = (SmokeSettings)selection.Value;
                }            
            }
        }
    }
}
