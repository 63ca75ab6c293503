/*
 * Computes a 16-bit CRC bit by bit, most significant bit first, with a settable polynomial (0x1021
 * unless given) and start value (0 unless given).
 */
namespace CaldaTia
{
    public class CRC
    {
        public ushort CRC_INIT;
        public ushort CRC_POLYNOMIAL = 0x1021;    // CRC-CCITT
        public const int CRC_OKAY = 0;
        public const ushort CRC_CCITT = 0x1021;

        public CRC()
        {
        }

        /// <summary>
        /// The seed argument sets the polynomial, not the start value.
        /// </summary>
        public CRC(ushort seed)
        {
            CRC_POLYNOMIAL = seed;
        }

        public CRC(ushort seed, ushort initial)
        {
            CRC_POLYNOMIAL = seed;
            CRC_INIT = initial;
        }

        /// <summary>
        /// Returns true when the CRC over data that already ends with its checksum comes out as
        /// zero.
        /// </summary>
        public bool TestCRC(byte[] data, int length)
        {
            if (CalculateCRC(data, length) == 0)
            {
                return (true);
            }
            return (false);
        }

        public ushort CalculateCRC(byte[] Data, int length)
        {
            ushort wCRCWord = CRC_INIT;

            foreach (byte b in Data)
            {
                wCRCWord ^= (ushort)(b << 8);
                for (int j = 0; j < 8; j++)
                {
                    if ((wCRCWord & 0x8000) != 0)
                        wCRCWord = (ushort)((wCRCWord << 1) ^ CRC_POLYNOMIAL);
                    else
                        wCRCWord <<= 1;
                }
                // Stops after length bytes; a length of zero or less never reaches zero here, so
                // the whole array is processed.
                if (--length == 0) break;
            }
            return wCRCWord;
        }
    }
}
