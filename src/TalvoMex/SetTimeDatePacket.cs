using System;
using System.Linq;
using static TalvoMex.CIEComms;
using SELTETIA;

namespace TalvoMex
{
    public class SetTimeDatePacket : Packet
    {
        private readonly int _tz_index;
        private TimeSpan _SystemTimeOffset;

        /// <summary>
        /// Creates a packet to set the time and date on the panel
        /// </summary>
        /// <param name="tz_index">The index in the time zone collection for the panel time</param>
        /// <param name="SystemTimeOffset">The timespan offset difference from the pc's system time zone to the panel time.</param>
        public SetTimeDatePacket(int tz_index, TimeSpan SystemTimeOffset)
        {
            _tz_index = tz_index;
            _SystemTimeOffset = SystemTimeOffset;
            ThePacketMode = PacketMode.TransparentPacketMode;

            OnResponse += new ResponsePacketDelegate(SetDateTimePacket_OnResponse);
            // The payload is built in the send hook, so the clock is read at send time rather than
            // when the packet was created.
            OnAboutToSend += new OnGoingToSendDelegate(SetTimeDatePacket_OnAboutToSend);



        }



        private void SetTimeDatePacket_OnAboutToSend()
        {
            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.SET);
            var TheJob = new MessageElement<VariableCodes>(VariableCodes.TIMEDATE);
            // Time zone index as four digits; 7 becomes "0007".
            string TheTimeZoneStr = _tz_index.ToString("D4");
            // Cleared first so that each send carries exactly one freshly timed command.
            Payload.ClearAllCommands();

            var TimezoneCollect = TimeZoneInfo.GetSystemTimeZones();

            var panelTimeZone = TimezoneCollect[_tz_index];
            // Adding the stored offset shifts the PC's UTC clock by the panel's difference. The
            // conversion then gives the time in the panel's chosen zone.
            var panelDateTime = DateTime.UtcNow + _SystemTimeOffset;
            panelDateTime = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(panelDateTime, panelTimeZone.Id);
            // Seconds are not sent, so this rounds to the nearest minute: 10:14:30 goes out as
            // 10:15, and 10:14:29 as 10:14.
            if (panelDateTime.Second >= 30) panelDateTime = panelDateTime.AddMinutes(1);
            string Hour = panelDateTime.Hour.ToString("D2");
            string Minute = panelDateTime.Minute.ToString("D2");
            string Day = panelDateTime.Day.ToString("D2");
            string Month = panelDateTime.Month.ToString("D2");
            // Two-digit year, the reverse of the +2000 in GetTimeDatePacket.
            string Year = (panelDateTime.Year % 100).ToString("D2");
            // DayOfWeek as one digit, from Sunday = 0 to Saturday = 6.
            string DoW = ((int)panelDateTime.DayOfWeek).ToString("D1");

            ByteString TheData = TheOp + TheJob + Hour + Minute + Day + Month + Year + DoW + TheTimeZoneStr;
            Payload.Add(TheData);

            this.TheOp = TheOp;
            this.TheJob = TheJob;
        }

        /// <summary>
        /// Creates a packet to set the time and date on the panel, building the payload straight away instead of just before sending.
        /// </summary>
        /// <param name="tz_index">The index in the time zone collection for the panel time</param>
        /// <param name="SystemTimeOffset">The timespan offset difference from the pc's system time zone to the panel time.</param>
        /// <param name="Now">do it now</param>
        public SetTimeDatePacket(int tz_index, TimeSpan SystemTimeOffset, bool Now)
        {
            _tz_index = tz_index;
            _SystemTimeOffset = SystemTimeOffset;
            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.SET);
            var TheJob = new MessageElement<VariableCodes>(VariableCodes.TIMEDATE);
            string TheTimeZoneStr = _tz_index.ToString("D4");

            var TimezoneCollect = TimeZoneInfo.GetSystemTimeZones();

            var panelTimeZone = TimezoneCollect[_tz_index];
            var panelDateTime = DateTime.UtcNow + SystemTimeOffset;
            panelDateTime = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(panelDateTime, panelTimeZone.Id);
            if (panelDateTime.Second >= 30) panelDateTime = panelDateTime.AddMinutes(1);
            string Hour = panelDateTime.Hour.ToString("D2");
            string Minute = panelDateTime.Minute.ToString("D2");
            string Day = panelDateTime.Day.ToString("D2");
            string Month = panelDateTime.Month.ToString("D2");
            string Year = (panelDateTime.Year % 100).ToString("D2");
            string DoW = ((int)panelDateTime.DayOfWeek).ToString("D");

            ByteString TheData = TheOp + TheJob + Hour + Minute + Day + Month + Year + DoW + TheTimeZoneStr;
            Payload.Add(TheData);

            this.TheOp = TheOp;
            this.TheJob = TheJob;
            ThePacketMode = PacketMode.TransparentPacketMode;
            OnResponse += new ResponsePacketDelegate(SetDateTimePacket_OnResponse);
        }

        void SetDateTimePacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
