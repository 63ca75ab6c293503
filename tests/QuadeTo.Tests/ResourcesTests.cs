using System.Globalization;
using Xunit;

namespace QuadeTo.Tests
{
    public class ResourcesTests
    {
        [Fact]
        public void TextFromTheDesignerCommentComesBackWithItsEntitiesDecoded()
        {
            Assert.Equal("Error communicating with Control & Indicating Equipment. Please check the connection and comm port settings.",
                Properties.Resources.ErrorMessage_007);
        }

        [Fact]
        public void DelayLimitsOfTheLostPieceParseAsTheCIEReadsThem()
        {
            // CIE's field initialisers run uint.Parse on these; a text here would stop every CIE being built.
            Assert.True(uint.Parse(Properties.Resources.MinDelayTimeSecs) <= uint.Parse(Properties.Resources.MaxDelayTimeSecs));
            Assert.True(uint.Parse(Properties.Resources.MinDelayTime2Secs) <= uint.Parse(Properties.Resources.MaxDelayTimeSecs));
            Assert.True(uint.Parse(Properties.Resources.MinFaultRelayDelayTimeSecs) <= uint.Parse(Properties.Resources.MaxFaultRelayDelayTimeSecs));
            Assert.True(uint.Parse(Properties.Resources.MinAlarmToSilenceDelaySecs) <= uint.Parse(Properties.Resources.MaxAlarmToSilenceDelaySecs));
        }

        [Fact]
        public void KeyListedOnlyByTestStringsIsFoundInTheEnglishLookup()
        {
            // TestStrings asks for the "EN" culture; with no satellite the neutral .resx must answer.
            Assert.Equal("ConnectButton_Text", Properties.Resources.ResourceManager.GetString("ConnectButton_Text", new CultureInfo("EN")));
        }
    }
}
