/*
 * Wraps an int zone, created from an int or a uint by implicit conversion, that converts to a
 * string padded to two digits, so 3 gives "03".
 */
namespace TalvoMex
{
    public class Zone
    {
        protected int _Zone;

        public Zone(int Val)
        {
            _Zone = Val;
        }

        public static implicit operator string(Zone Val)
        {
            return Val._Zone.ToString("D2");
        }

        public static implicit operator Zone(int Val)
        {
            return new Zone(Val);
        }

      public static implicit operator Zone(uint Val)
      {
        return new Zone((int)Val);
      }
    }
}
