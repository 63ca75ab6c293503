/*
 * Wraps an int path, built from an int or a uint by implicit conversion, that converts to a string
 * padded to two digits, so 5 gives "05".
 */
namespace TalvoMex
{
    public class Path
    {
        protected int _Path;
        
        public Path(int Val)
        {
            _Path = Val;
        }

        public static implicit operator string(Path Val)
        {
            return Val._Path.ToString("D2");
        }

        public static implicit operator Path(int Val)
        {
            return new Path(Val);
        }
        
        public static implicit operator Path(uint Val)
        {
            return new Path((int)Val);
        }
    }
}
