using System.Linq;
using System.Text;
using CaldaTia;
using SELTETIA;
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

        [Fact]
        public void SettingDescribesItsValueFromTheResourcesOrByItsKey()
        {
            HeatSetting heat = HeatSettings.A2;
            Assert.Equal("Rate Of Rise:", heat.Description);
            Assert.Equal(4, HeatSetting.Choices.Count);
            Assert.Equal("Rate Of Rise:", HeatSetting.GetChoice(HeatSettings.A2).Description);
            Assert.Equal((int)HeatSettings.A2, HeatSetting.GetChoice("Rate Of Rise:").Value);
            // a key no resource has is shown as written
            Assert.Equal("No Device", new DeviceTypeSetting(DeviceTypeSettings.None).Description);
            Assert.Throws<TELLERAError>(() => new HeatSetting((HeatSettings)9));
        }

        [Fact]
        public void EnableDisableSettingConvertsFromAndToBool()
        {
            Assert.Equal(EnableDisableSettings.Enabled, ((EnableDisableSetting)true).Value);
            Assert.Equal(EnableDisableSettings.Disabled, ((EnableDisableSetting)false).Value);
            Assert.True(new EnableDisableSetting(EnableDisableSettings.Enabled));
            Assert.False(new EnableDisableSetting(EnableDisableSettings.Timed));
            EnableDisableSetting fromInt = 1;
            Assert.Equal(EnableDisableSettings.Enabled, fromInt.Value);
            Assert.Equal(new[] { 0, 1 }, EnableDisableSetting.EnableOrDisableChoices.Select(c => c.Value).ToArray());
        }
    }
}
