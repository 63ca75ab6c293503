using System.Text;
using CaldaTia;
using Xunit;

namespace QuadeTo.Tests
{
    public class ModelTests
    {
        [Fact]
        public void CrcIsCcittMsbFirstAndAMessageWithItsCrcChecksToZero()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            CRC crc = new CRC();
            Assert.Equal(0x31C3, crc.CalculateCRC(data, data.Length));
            Assert.Equal(0x29B1, new CRC(CRC.CRC_CCITT, 0xFFFF).CalculateCRC(data, data.Length));

            byte[] framed = new byte[11];
            data.CopyTo(framed, 0);
            framed[9] = 0x31; framed[10] = 0xC3;
            Assert.True(crc.TestCRC(framed, framed.Length));
            framed[3] ^= 1;
            Assert.False(crc.TestCRC(framed, framed.Length));
        }

        [Fact]
        public void CrcCoversOnlyTheGivenLength()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789XYZ");
            Assert.Equal(0x31C3, new CRC().CalculateCRC(data, 9));
        }
    }
}
