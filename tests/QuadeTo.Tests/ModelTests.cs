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
            // "123456789" is the usual CRC check string; 0x31C3 is the CCITT result from a zero
            // start, 0x29B1 from 0xFFFF.
            Assert.Equal(0x31C3, crc.CalculateCRC(data, data.Length));
            Assert.Equal(0x29B1, new CRC(CRC.CRC_CCITT, 0xFFFF).CalculateCRC(data, data.Length));

            byte[] framed = new byte[11];
            data.CopyTo(framed, 0);
            // The CRC goes in high byte first, so the remainder over all 11 bytes comes to zero.
            framed[9] = 0x31; framed[10] = 0xC3;
            Assert.True(crc.TestCRC(framed, framed.Length));
            // A single flipped bit must make the check fail.
            framed[3] ^= 1;
            Assert.False(crc.TestCRC(framed, framed.Length));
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
            // An undefined enum value is refused, not shown by its key.
            Assert.Throws<TELLERAError>(() => new HeatSetting((HeatSettings)9));
        }

        [Fact]
        public void OutputAlertTypeTakesEveryFireOutputTypeAsANamedValue()
        {
            // the I/O unit's fire output handlers store the fire type as the alert type too
            AlertFaultTypeSetting detector = (AlertFaultType)FireFaultType.AnyDetector;
            // AnyDetector shares its number with AnyAlert, so the cast yields that named value.
            Assert.Equal(AlertFaultType.AnyAlert, detector.Value);
            Assert.Equal(AlertFaultType.AnyFault, ((AlertFaultTypeSetting)(AlertFaultType)FireFaultType.AnyFault).Value);
            Assert.Throws<TELLERAError>(() => new AlertFaultTypeSetting((AlertFaultType)4));
        }

        [Fact]
        public void PanelTextValidatorTakesOnlyThePanelsCharacters()
        {
            Assert.True(TextValidator.PanelTextValidator(""));
            // The panel set includes these non-ASCII letters but not the euro sign; empty text
            // passes.
            Assert.True(TextValidator.PanelTextValidator("Zone 1: ~Ñ¿ø"));
            Assert.False(TextValidator.PanelTextValidator("Zone 1€"));
            Assert.True(TextValidator.PanelNumericValidator("0123456789"));
            Assert.False(TextValidator.PanelNumericValidator("12a"));
        }

        [Fact]
        public void StructuredTextChecksItsRuleAndLimitOnEveryChange()
        {
            StructuredText name = new StructuredText("ZONE 1", 8, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            Assert.Equal(ResultCode.ERROR_INVALID_SIZE, Assert.Throws<TELLERAError>(() => new StructuredText("TOO LONG!", 8)).ErrorCode);
            Assert.Equal(ResultCode.ERROR_INVALID_OPTION, Assert.Throws<TELLERAError>(() => new StructuredText("€", 8, TextValidator.PanelTextValidator)).ErrorCode);
            // typed text is cut to the limit; a rejected text leaves the earlier one
            name.OnTextChanged("FIRE ZONE 12", true);
            // Twelve typed characters are cut to the first eight.
            Assert.Equal("FIRE ZON", name.ToString());
            Assert.Equal(ResultCode.ERROR_INVALID_OPTION, Assert.Throws<TELLERAError>(() => name.OnTextChanged("€", false)).ErrorCode);
            Assert.Equal("FIRE ZON", name.ToString());
        }

        [Fact]
        public void StructuredTextTrimsInPlaceAndKeepsTheCutTextPastALoweredLimit()
        {
            StructuredText text = new StructuredText("ABCDEF  ", 8, TextValidator.PanelTextValidator);
            StructuredText trimmed = text.StructTrimEnd(' ');
            Assert.Equal("ABCDEF", text.ToString());
            // == compares text and limit, so this shows equal values, not the same object.
            Assert.True(trimmed == text);
            // Lowering the limit alone does not throw; the trim below reports the size error but
            // still leaves the text cut to four.
            text.SetMaxLength(4);
            Assert.Equal(ResultCode.ERROR_INVALID_SIZE, Assert.Throws<TELLERAError>(() => text.StructTrimEnd()).ErrorCode);
            Assert.Equal("ABCD", text.ToString());
        }

        [Fact]
        public void StructuredTextsAreEqualByTextAndLimitWhateverTheirRule()
        {
            StructuredText a = new StructuredText("AB", 4, TextValidator.PanelTextValidator);
            StructuredText b = new StructuredText("AB", 4);
            // The validator takes no part in equality.
            Assert.True(a == b);
            Assert.False(a != b);
            b.SetMaxLength(5);
            Assert.False(a == b);
            Assert.True(a != b);
            // Comparing with null gives false instead of throwing.
            Assert.False(a == null);
            Assert.True(a != null);
        }
    }
}
