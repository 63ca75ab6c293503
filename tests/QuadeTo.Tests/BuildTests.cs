using TalvoMex;
using Xunit;

namespace QuadeTo.Tests
{
    public class BuildTests
    {
        [Fact]
        public void AddressAndPathGiveThePanelsFixedWidthDigits()
        {
            Address address = 7;
            Path path = 3u;
            // Addresses pad to three digits and paths to two: 7 gives "007", 3 gives "03".
            Assert.Equal("007", (string)address);
            Assert.Equal("03", (string)path);
        }
    }
}
