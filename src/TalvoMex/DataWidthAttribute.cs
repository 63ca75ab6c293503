using System;

namespace TalvoMex
{
    /// <summary>
    /// The number of characters a value of the enum takes in a wire command.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class DataWidthAttribute : Attribute
    {
        public uint NumberofCharacters { get; }

        public DataWidthAttribute(uint numberofCharacters)
        {
            NumberofCharacters = numberofCharacters;
        }
    }

    /// <summary>
    /// The range of values the enum's field carries. Such a field is written in hex digits, so
    /// 0-15 fits one character and 0-255 two.
    /// </summary>
    [AttributeUsage(AttributeTargets.Enum)]
    public class DataRangeAttribute : Attribute
    {
        public int Minimum { get; }
        public int Maximum { get; }

        public DataRangeAttribute(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }
    }
}
