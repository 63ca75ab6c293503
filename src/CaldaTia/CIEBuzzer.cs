/*
 * Holds a buzzer's enable setting and output level; Clone returns a shallow member-wise copy of
 * both fields.
 */
using QuadeTo;
using QuadeTo.Properties;

namespace CaldaTia
{
    public class CIEBuzzer
    {
        public EnableDisableSetting EnabledSetting = new EnableDisableSetting();
        public HighLowTypeSetting OutputLevel = new HighLowTypeSetting();

        public CIEBuzzer Clone()
        {
            return ((CIEBuzzer)MemberwiseClone());
        }
    }
}
