using System;
using System.Globalization;
using System.Linq;
using SELTETIA;

namespace TalvoMex
{
    public partial class CIEComms
    {
        /// <summary>
        /// One field of a wire command: fixed-width text whose width is the [DataWidth] of the enum
        /// type. Numbers are zero-padded decimal, or hex digits where the enum also has [DataRange].
        /// Text fields keep the string they were given.
        /// </summary>
        public abstract class MessageElementBase
        {
            protected string Text = "";

            public int Width { get; }

            readonly bool IsHex;

            protected MessageElementBase(Type EnumType)
            {
                // With several DataWidth attributes, the last one read wins. With none, Width
                // stays 0 and numbers get no padding.
                foreach (DataWidthAttribute a in EnumType.GetCustomAttributes(typeof(DataWidthAttribute), true))
                {
                    Width = (int)a.NumberofCharacters;
                }
                // Only the presence of DataRange counts, not its values.
                IsHex = EnumType.GetCustomAttributes(typeof(DataRangeAttribute), true).Length > 0;
            }

            protected void SetNumber(long Number)
            {
                // Width is a minimum, not a limit. With width 4, 7 becomes "0007" and hex 255
                // becomes "00FF", but 12345 stays "12345". A negative number gives "-0007" in
                // decimal and sixteen digits in hex.
                Text = IsHex ? Number.ToString("X" + Width) : Number.ToString("D" + Width);
            }

            protected long GetNumber()
            {
                // Parsing uses the invariant culture. Text that is empty, or is not a number in
                // the expected base, throws FormatException.
                return IsHex ? long.Parse(Text, NumberStyles.HexNumber, CultureInfo.InvariantCulture) : long.Parse(Text, CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Takes the first Width bytes of a longer command.
            /// </summary>
            protected void SetBytes(byte[] Data)
            {
                // Each byte becomes the char with the same code. Fewer than Width bytes give a
                // shorter Text.
                Text = new string(Data.Take(Width).Select(b => (char)b).ToArray());
            }

            public override string ToString()
            {
                return Text;
            }

            public static implicit operator byte[](MessageElementBase Element)
            {
                return Element.Text.Select(c => (byte)c).ToArray();
            }

            public static implicit operator ByteString(MessageElementBase Element)
            {
                return new ByteString(Element.Text);
            }

            public static explicit operator string(MessageElementBase Element)
            {
                return Element.Text;
            }

            public static ByteString operator +(MessageElementBase a, MessageElementBase b)
            {
                return new ByteString(a.Text + b.Text);
            }

            public static ByteString operator +(ByteString a, MessageElementBase b)
            {
                return a + b.Text;
            }
        }

        /// <summary>
        /// A field holding a code of the enum T.
        /// </summary>
        public class MessageElement<T> : MessageElementBase where T : struct, Enum
        {
            public MessageElement(T Value) : base(typeof(T))
            {
                SetNumber(Convert.ToInt64(Value));
            }

            public MessageElement(byte[] Data) : base(typeof(T))
            {
                SetBytes(Data);
            }

            /// <summary>
            /// Used by the string conversion, which stores the text as given with no padding or
            /// width check, so "7" stays "7".
            /// </summary>
            MessageElement() : base(typeof(T))
            {
            }

            public static implicit operator MessageElement<T>(T Value)
            {
                return new MessageElement<T>(Value);
            }

            public static implicit operator MessageElement<T>(byte[] Data)
            {
                return new MessageElement<T>(Data);
            }

            public static implicit operator MessageElement<T>(string Text)
            {
                return new MessageElement<T>() { Text = Text };
            }

            public static implicit operator T(MessageElement<T> Element)
            {
                // Enum.ToObject accepts a number that no member of T defines.
                return (T)Enum.ToObject(typeof(T), Element.GetNumber());
            }

            public static implicit operator int(MessageElement<T> Element)
            {
                // The long is cut to int without a range check.
                return (int)Element.GetNumber();
            }

            public static bool operator ==(MessageElement<T> a, T b)
            {
                // Compares decoded values, so "7" and "0007" both equal the same enum member.
                return ((T)a).Equals(b);
            }

            public static bool operator !=(MessageElement<T> a, T b)
            {
                return !(a == b);
            }

            public override bool Equals(object obj)
            {
                // Equals and GetHashCode keep reference identity. Two elements with the same text
                // can be equal under == with a T but not under Equals.
                return base.Equals(obj);
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// A field holding a plain number (an address, a count, a time) whose width comes from the
        /// marker enum T.
        /// </summary>
        public class MessageElementStandard<T> : MessageElementBase where T : struct, Enum
        {
            public MessageElementStandard(int Value) : base(typeof(T))
            {
                SetNumber(Value);
            }

            public MessageElementStandard(uint Value) : base(typeof(T))
            {
                SetNumber(Value);
            }

            public MessageElementStandard(T Value) : base(typeof(T))
            {
                SetNumber(Convert.ToInt64(Value));
            }

            public MessageElementStandard(byte[] Data) : base(typeof(T))
            {
                SetBytes(Data);
            }

            MessageElementStandard() : base(typeof(T))
            {
            }

            public uint Value
            {
                // A negative number wraps when it is cast to uint.
                get { return (uint)GetNumber(); }
            }

            public static implicit operator MessageElementStandard<T>(uint Value)
            {
                return new MessageElementStandard<T>(Value);
            }

            public static implicit operator MessageElementStandard<T>(int Value)
            {
                return new MessageElementStandard<T>(Value);
            }

            public static implicit operator MessageElementStandard<T>(T Value)
            {
                return new MessageElementStandard<T>(Value);
            }

            public static implicit operator MessageElementStandard<T>(byte[] Data)
            {
                return new MessageElementStandard<T>(Data);
            }

            public static implicit operator MessageElementStandard<T>(string Text)
            {
                return new MessageElementStandard<T>() { Text = Text };
            }

            public static implicit operator uint(MessageElementStandard<T> Element)
            {
                return (uint)Element.GetNumber();
            }

            public static implicit operator int(MessageElementStandard<T> Element)
            {
                return (int)Element.GetNumber();
            }

            public static explicit operator T(MessageElementStandard<T> Element)
            {
                return (T)Enum.ToObject(typeof(T), Element.GetNumber());
            }
        }
    }
}
