using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SELTETIA
{
    /// <summary>
    /// A growable run of bytes that reads like a string: the wire commands are ASCII text, so each
    /// byte stands for the character with the same code.
    /// </summary>
    public class ByteString : IEnumerable<byte>
    {
        private List<byte> _Data;

        public ByteString()
        {
            _Data = new List<byte>();
        }

        public ByteString(IEnumerable<byte> Data)
        {
            _Data = new List<byte>(Data);
        }

        public ByteString(string Text)
        {
            // Each char is cut to its low 8 bits: 'A' becomes 0x41, and a char above 0xFF loses
            // its high byte, so 0x141 becomes 0x41.
            _Data = Text.Select(c => (byte)c).ToList();
        }

        /// <summary>
        /// Setting a smaller value cuts the bytes after it, so 0 empties the string.
        /// </summary>
        public int Length
        {
            get { return _Data.Count; }
            // Only shortening works. A value above Length or below 0 makes RemoveRange throw.
            set { _Data.RemoveRange(value, _Data.Count - value); }
        }

        public void Clear()
        {
            _Data.Clear();
        }

        public byte[] ToArray()
        {
            return _Data.ToArray();
        }

        public ByteString SubString(int Start)
        {
            // A Start equal to Length gives an empty ByteString. A Start beyond it makes GetRange
            // throw.
            return new ByteString(_Data.GetRange(Start, _Data.Count - Start));
        }

        public ByteString SubString(int Start, int Count)
        {
            return new ByteString(_Data.GetRange(Start, Count));
        }

        /// <summary>
        /// As string.Split: the pieces between separators, empty ones included.
        /// </summary>
        public ByteString[] Split(char[] Separators)
        {
            // For example, "A,,B" split on ',' gives "A", "" and "B". An empty ByteString gives
            // one empty piece.
            List<ByteString> Pieces = new List<ByteString>();
            ByteString Piece = new ByteString();
            foreach (byte b in _Data)
            {
                if (Separators.Contains((char)b))
                {
                    Pieces.Add(Piece);
                    Piece = new ByteString();
                }
                else
                {
                    Piece._Data.Add(b);
                }
            }
            Pieces.Add(Piece);
            return Pieces.ToArray();
        }

        /// <summary>
        /// Splits Data, not this instance.
        /// </summary>
        public ByteString[] Split(ByteString Data, char[] Separators)
        {
            return Data.Split(Separators);
        }

        public override string ToString()
        {
            return new string(_Data.Select(b => (char)b).ToArray());
        }

        public IEnumerator<byte> GetEnumerator()
        {
            return _Data.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Data.GetEnumerator();
        }

        public static implicit operator byte[](ByteString Data)
        {
            return Data.ToArray();
        }

        /// <summary>
        /// A null array throws, because the list constructor needs a source.
        /// </summary>
        public static implicit operator ByteString(byte[] Data)
        {
            return new ByteString(Data);
        }

        public static ByteString operator +(ByteString a, ByteString b)
        {
            // The operators build a new ByteString and leave both operands unchanged.
            ByteString Result = new ByteString(a._Data);
            Result._Data.AddRange(b._Data);
            return Result;
        }

        public static ByteString operator +(ByteString a, byte[] b)
        {
            ByteString Result = new ByteString(a._Data);
            Result._Data.AddRange(b);
            return Result;
        }

        public static ByteString operator +(ByteString a, byte b)
        {
            ByteString Result = new ByteString(a._Data);
            Result._Data.Add(b);
            return Result;
        }

        public static ByteString operator +(ByteString a, string b)
        {
            return a + new ByteString(b);
        }
    }
}
