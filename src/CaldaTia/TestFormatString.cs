using System;

namespace CaldaTia
{
    /// <summary>
    /// The text an ARC report format gives for one sample event, for the format previews of the
    /// communications editor: {T} the time, {D} the date, {e} the event code (1 alarm, 2 fault, as
    /// the previews pass it) and {E} the sample device's address and location text.
    /// </summary>
    public class TestFormatString
    {
        public string Result { get; private set; }

        public TestFormatString(int EventCode, string Format, TELLERABasicDevice Device)
        {
            DateTime Now = DateTime.Now;
            string Event = (Device == null) ? "" : Device.TheAddress + " " + Device.LocationTexts?[0];
            Result = Format.Replace("{T}", Now.ToString("HH:mm")).Replace("{D}", Now.ToString("dd/MM/yy"))
                           .Replace("{e}", EventCode.ToString()).Replace("{E}", Event.Trim());
        }
    }
}
