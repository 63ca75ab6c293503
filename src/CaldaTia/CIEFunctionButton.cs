/*
 * Models a selectable function for a panel button, backed by a shared list of value/description
 * pairs built once from PossibleFunctions. Each instance points its value at the list entry whose
 * number matches the requested function, so all instances picking the same function share one
 * ValueClass object.
 */
using System.Collections.Generic;
using System.Linq;
using QuadeTo;
using QuadeTo.Properties;

namespace CaldaTia
{
    public class CIEFunctionButton
    {
        /// <summary>
        /// Filled by the first Setup call and reused by every later instance.
        /// </summary>
        public static List<ValueClass> PossibleFunctionList;
        public ValueClass value;

        public enum ButtonFunctions
        {
            DualLanguageSupport,
            IndicatorTest
        }

        public CIEFunctionButton(int InitialValue)
        {
            Setup((ButtonFunctions)InitialValue);
        }
        public CIEFunctionButton(ButtonFunctions InitialValue)
        {
            Setup(InitialValue);
        }
        /// <summary>
        /// If no entry matches, for example an int outside the enum's two values, value stays null.
        /// </summary>
        private void Setup(ButtonFunctions InitialValue)
        {
            if (PossibleFunctionList == null)
            {
                PossibleFunctionList = new List<ValueClass>();
                foreach (var atype in PossibleFunctions)
                {
                    PossibleFunctionList.Add(new ValueClass((int)atype.Key, atype.Value));
                }
            }
            var Found = PossibleFunctionList.Where(rr => rr.value == (int)InitialValue).ToList();
            if (Found.Count > 0)
            {
                value = Found[0];
            }
        }
        /// <summary>
        /// Builds a new instance from the numeric value, so the copy points at the same shared list
        /// entry as the original.
        /// </summary>
        public CIEFunctionButton Clone()
        {
            return (new CIEFunctionButton(value.value));
        }
        public static Dictionary<ButtonFunctions, string> PossibleFunctions = new Dictionary<ButtonFunctions, string>()
        {{
            ButtonFunctions.DualLanguageSupport, Resources.SystemOptions_Button1}, {
            ButtonFunctions.IndicatorTest, Resources.SystemOptions_Button2}};

        public class ValueClass
        {
            public int value;
            private readonly string Description;

            public ValueClass(int TheValue, string TheDescription)
            {
                value = TheValue;
                Description = TheDescription;
            }

            /// <summary>
            /// Returns the description, so list controls show the resource text rather than the
            /// number.
            /// </summary>
            public override string ToString()
            {
                return (Description);
            }
        }
    }
}
