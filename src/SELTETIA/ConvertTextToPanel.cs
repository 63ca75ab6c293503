using System.Linq;
using CaldaTia;

namespace SELTETIA
{
    /// <summary>
    /// Text to the panel's character codes, cut or space-padded to the field width.
    /// </summary>
    public class ConvertTextToPanel
    {
        public byte[] GetArray { get; }

        public ConvertTextToPanel(string Text, int Width)
        {
            string PanelText = TELLERABasicDevice.ConvertStringToLCDstring(Text ?? "");
            PanelText = PanelText.Length > Width ? PanelText.Substring(0, Width) : PanelText.PadRight(Width);
            GetArray = PanelText.Select(c => (byte)c).ToArray();
        }
    }

    /// <summary>
    /// Panel character codes (all of them, or the first Length) back to display text.
    /// </summary>
    public class ConvertPanelToText
    {
        public string UTF8String { get; }

        public ConvertPanelToText(byte[] Data) : this(Data, Data.Length)
        {
        }

        public ConvertPanelToText(byte[] Data, int Length)
        {
            UTF8String = TELLERABasicDevice.ConvertLCDStringToString(new string(Data.Take(Length).Select(b => (char)b).ToArray()));
        }
    }
}
