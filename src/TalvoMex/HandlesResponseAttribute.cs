/*
 * Turns one or two enum codes into the ASCII byte string that starts a response, so that packet
 * classes can declare which replies they handle. Each code becomes its decimal value, zero-padded
 * to the character count given by the DataWidthAttribute on its enum type. The two-code form joins
 * the two strings.
 */
using static TalvoMex.CIEComms;
using System;
using System.Text;

namespace TalvoMex
{
    /// <summary>
    /// AllowMultiple lets one packet class list several replies, such as both RETURN and SET.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class HandlesResponseAttribute : System.Attribute
    {
        public byte[] DataString;

        /// <summary>
        /// Reads attributes from the argument's type, which is the enum type, not the individual
        /// value.
        /// </summary>
        private object[] GetAttribs(object FirstByte)
        {
            return FirstByte.GetType().GetCustomAttributes(true);
        }
        public HandlesResponseAttribute(object FirstByte)
        {
            UInt32 WidthA = 0;

            // If the type carries more than one DataWidthAttribute, the last one found sets the
            // width.
            foreach (var a in GetAttribs(FirstByte))
            {
                if (a is DataWidthAttribute attribute1)
                {
                    WidthA = attribute1.NumberofCharacters;
                }
            }

            // For example, a width of 2 and a value of 5 give "D2" and the text "05". With no
            // width attribute, WidthA stays 0 and "D0" prints the value without padding.
            DataString = Encoding.ASCII.GetBytes(
                $"{int.Parse(Enum.Format(FirstByte.GetType(), (int)FirstByte, "D")).ToString("D" + WidthA)}");
        }

        public HandlesResponseAttribute(object FirstByte, object SecondByte)
        {
            UInt32 WidthA = 0;
            UInt32 WidthB = 0;

            foreach (var a in GetAttribs(FirstByte))
            {
                if (a is DataWidthAttribute attribute1)
                {
                    WidthA = attribute1.NumberofCharacters;
                }
            }

            foreach (var a in GetAttribs(SecondByte))
            {
                if (a is DataWidthAttribute attribute1)
                {
                    WidthB = attribute1.NumberofCharacters;
                }
            }

            DataString = Encoding.ASCII.GetBytes(
                $"{int.Parse(Enum.Format(FirstByte.GetType(), (int)FirstByte, "D")).ToString("D" + WidthA)}" +
                $"{int.Parse(Enum.Format(SecondByte.GetType(), (int)SecondByte, "D")).ToString("D" + WidthB)}" );
        }
    }
}
