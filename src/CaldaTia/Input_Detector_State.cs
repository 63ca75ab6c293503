/*
 * Wraps an Input_Detector_States value and maps each state to a description resource key. The
 * lookup table is built only when Descriptions is still null. A new state defaults to Clear, and
 * undefined values are rejected.
 */
using System.Collections.Generic;
using SELTETIA;

namespace CaldaTia
{
    public class Input_Detector_State : BasicDescriptionLookup<Input_Detector_States>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new Dictionary<Input_Detector_States, string>
                    {
                        {Input_Detector_States.Clear,"SystemOptions_InputState_1"},
                        {Input_Detector_States.PreAlarm,"SystemOptions_InputState_2"},
                        {Input_Detector_States.Alarm,"SystemOptions_InputState_3"},
                        {Input_Detector_States.Disabled,"SystemOptions_InputState_4"}
                    };
            }
        }
        public Input_Detector_State()
        {
            Setup();
            _Value = Input_Detector_States.Clear;
        }
        public Input_Detector_State(Input_Detector_States Val)
        {
            Setup();
            // A value cast from an integer outside the enum fails this check and throws
            // ERROR_INVALID_OPTION.
            if (System.Enum.IsDefined(typeof(Input_Detector_States), Val))
            {
                _Value = Val;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
        }


        /// <summary>
        /// This lets callers assign a plain enum value, as Input_Detector's import does, and gets
        /// the same validation.
        /// </summary>
        public static implicit operator Input_Detector_State(Input_Detector_States Val)
        {
            return new Input_Detector_State(Val);
        }
    }
}
