/*
 * Defines a call-point input, which uses the call-point disable text and reports Input_Callpoint
 * as its type from either constructor.
 */
using SELTETIA;
using CaldaTia;

namespace CaldaTia
{
    [EMSIO(1)]
    public class Input_Callpoint : Input
    {
        /// <summary>
        /// The call point's input index is 0.
        /// </summary>
        public const int CallpointInput = 0;

        public Input_Callpoint()
            : base("CallPoint", 0, 0)
        {
            DisableText = QuadeTo.Properties.Resources.FaultStateCallDis;
            _Input_Type = InputTypes.Input_Callpoint;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one uses the caller's name, index and point
        /// instead of "CallPoint", 0 and 0.
        /// </summary>
        public Input_Callpoint(string NewName, int index, int point)
            : base(NewName, index, point)
        {
            DisableText = QuadeTo.Properties.Resources.FaultStateCallDis;
            _Input_Type = InputTypes.Input_Callpoint;
        }
    }
}
