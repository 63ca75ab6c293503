/*
 * Wraps an int, made only by implicit conversion from int, that converts to a zero-padded string
 * of three digits, so 7 gives "007".
 */
namespace TalvoMex
{
    public class Address
    {
        protected int _Address;
        
        Address(int Val)
        {
            _Address = Val;
        }

        public static implicit operator string(Address Val)
        {
            return Val._Address.ToString("D3");
        }

        public static implicit operator Address(int Val)
        {
            return new Address(Val);
        }
    }
}
