/*
 * Builds request packets for a panel link and decodes the replies. The constructors compose an
 * operator code and a variable code, plus extra fields for some requests, into one ByteString
 * payload. They record the operator and variable in TheOp and TheJob and subscribe a handler to
 * OnResponse. Handlers that read a reply parse its first command in send order (operator, then
 * variable, then data), moving a byte offset forward by each element's Width, and report through
 * TriggerEvent and Finished. Daylight-saving setup derives its next transition window from the
 * host's time-zone rules. Event log retrieval writes DATA records into a writer, file stream or
 * queue until ENDOFDATA arrives or StopEventLog is called.
 */
using SELTETIA;

using QuadeTo;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace TalvoMex
{
#pragma warning disable IDE1006 // Naming Styles
    /// <summary>
    /// Sends a SET DAYLIGHTSAVINGS request whose fields are computed from the host's time-zone
    /// rules at construction time, so the packet reflects the moment it was built, not the moment
    /// it is sent.
    /// </summary>
    public class SetDaylightSavingsPacket : Packet
#pragma warning restore IDE1006 // Naming Styles
    {
        /// <summary>
        /// tz_index selects an entry of TimeZoneInfo.GetSystemTimeZones() on this machine. A value
        /// outside that list makes the indexer throw ArgumentOutOfRangeException before any payload
        /// exists. The same index is also sent as four digits at the end of the payload.
        /// </summary>
        public SetDaylightSavingsPacket(int tz_index)
        {
            DateTime localTime = DateTime.UtcNow;

            CIEComms.MessageElementStandard<CIEComms.DSTHourSetting> startdayhr_1;
            CIEComms.MessageElementStandard<CIEComms.DSTHourSetting> enddayhr_1;
            // Zero-padded to four characters, so an index of 7 is sent as "0007" and 123 as
            // "0123".
            var index = tz_index.ToString("D4");
            var zone = TimeZoneInfo.GetSystemTimeZones()[tz_index];
            // The flag is a single character added to the payload as text: "0" when the zone has
            // no daylight saving, "1" for the zone with Id "GMT Standard Time", and "2" for any
            // other zone that has it.
            var dst = 0.ToString();
            if (zone.SupportsDaylightSavingTime)
            {
                if (zone.Id == "GMT Standard Time")
                    dst = 1.ToString();
                else
                    dst = 2.ToString();
            }
            // The rule in force today is placed first, and only the first adjustment rule is ever
            // read below.
            var rules = zone.GetAdjustmentRules()
                .OrderByDescending(r => r.DateStart <= DateTime.Today && r.DateEnd >= DateTime.Today)
                .ThenByDescending(r => r.DateStart)
                .ToArray();
            DateTime TimeFrom;
            DateTime TimeTo;
            // A zone with no adjustment rules goes to the else branch, which sends the current
            // local time for both ends and zero for both hour fields.
            if (rules.Length != 0)
            {
                // Outside daylight time the window runs from the next start to the end that follows
                // it. Inside it, the window runs from the next end to the start that follows it, so
                // the end year can be one higher than the start year.
                var zoneNow = TimeZoneInfo.ConvertTimeFromUtc(DateTime.UtcNow, zone);
                // Whether daylight time is in force right now decides which transition comes
                // first. Inside daylight time the window begins at the end transition; outside it,
                // at the start transition. The second line takes the other transition, so the pair
                // is always one start and one end.
                var firstTransition = zone.IsDaylightSavingTime(DateTime.UtcNow) ? rules[0].DaylightTransitionEnd : rules[0].DaylightTransitionStart;
                var secondTransition = zone.IsDaylightSavingTime(DateTime.UtcNow) ? rules[0].DaylightTransitionStart : rules[0].DaylightTransitionEnd;
                // Worked case: outside daylight time, with a start rule in March and an end rule
                // in October, TimeFrom is this year's March date. If that moment has already
                // passed in zone-local time, it moves to next year's March. TimeTo then takes
                // October of the same year as TimeFrom.
                TimeFrom = DisplayTransitionInfo(firstTransition, zoneNow.Year);
                if (TimeFrom < zoneNow)
                    TimeFrom = DisplayTransitionInfo(firstTransition, zoneNow.Year + 1);
                TimeTo = DisplayTransitionInfo(secondTransition, TimeFrom.Year);
                // The end lands before the start when its month is earlier in the year than the
                // start's month, for example an October start with an April end. It then moves to
                // the following year so that TimeTo always comes after TimeFrom.
                if (TimeTo < TimeFrom)
                    TimeTo = DisplayTransitionInfo(secondTransition, TimeFrom.Year + 1);
                // Only the whole hours of DaylightDelta enter these fields; minutes are dropped.
                // With a one-hour delta and no daylight time in force, the start field is 2 and
                // the end field is 18. Inside daylight time the two values are swapped.
                if (!zone.IsDaylightSavingTime(DateTime.UtcNow))
                {
                    startdayhr_1 = rules[0].DaylightDelta.Hours * 2;
                    enddayhr_1 = 16 + rules[0].DaylightDelta.Hours * 2;
                }
                else
                {
                    startdayhr_1 = 16 + rules[0].DaylightDelta.Hours * 2;
                    enddayhr_1 = rules[0].DaylightDelta.Hours * 2;
                }
            }
            else
            {
                // DateTime.Now is the host's local time, not the selected zone's, so this fallback
                // window is the same for every zone without rules.
                TimeFrom = TimeTo = DateTime.Now;
                startdayhr_1 = 0;
                enddayhr_1 = 0;
            }

            ThePacketMode = PacketMode.TransparentPacketMode;

            var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.SET);
            var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.DAYLIGHTSAVINGS);
            var startday_1 = new CIEComms.MessageElementStandard<CIEComms.DaySetting>(TimeFrom.Day);
            var startmonth_1 = new CIEComms.MessageElementStandard<CIEComms.MonthSetting>(TimeFrom.Month);
            // Only the last two digits of the year are sent, so Year % 100 turns a year ending in
            // 07 into 7.
            var startyr_1 = new CIEComms.MessageElementStandard<CIEComms.ShortYearSetting>(TimeFrom.Year % 100);
            var starthr_1 = new CIEComms.MessageElementStandard<CIEComms.HourSetting>(TimeFrom.Hour);
            var startmin_1 = new CIEComms.MessageElementStandard<CIEComms.MinuteSetting>(TimeFrom.Minute);
            var endday_2 = new CIEComms.MessageElementStandard<CIEComms.DaySetting>(TimeTo.Day);
            var endmonth_2 = new CIEComms.MessageElementStandard<CIEComms.MonthSetting>(TimeTo.Month);
            var endyr_2 = new CIEComms.MessageElementStandard<CIEComms.ShortYearSetting>(TimeTo.Year % 100);
            var endhr_2 = new CIEComms.MessageElementStandard<CIEComms.HourSetting>(TimeTo.Hour);
            var endmin_2 = new CIEComms.MessageElementStandard<CIEComms.MinuteSetting>(TimeTo.Minute);

            // Any reply at all completes this packet. The handler does not inspect the response's
            // content.
            OnResponse += SetDaylightSavingsPacket_OnResponse;

            // Field order is fixed: operator, variable, the daylight flag text, the five start
            // fields, the start hour field, the five end fields, the end hour field, and the
            // four-digit zone index text.
            ByteString theData =
                    (ByteString)(byte[])TheOperator
                    + (byte[])TheVariable
                    + dst +
                    (byte[])startday_1
                    + (byte[])startmonth_1
                    + (byte[])startyr_1
                    + (byte[])starthr_1
                    + (byte[])startmin_1
                    + (byte[])startdayhr_1
                    + (byte[])endday_2
                    + (byte[])endmonth_2
                    + (byte[])endyr_2
                    + (byte[])endhr_2
                    + (byte[])endmin_2
                    + (byte[])enddayhr_1
                    + index
                ;
            Payload.Add(theData);
            // TheOp and TheJob hold the same operator and variable elements that begin the
            // payload.
            TheOp = TheOperator;
            TheJob = TheVariable;
        }
        private void SetDaylightSavingsPacket_OnResponse(Packet TheResponse)
        {
            // Finished is set before TriggerEvent, so listeners see the packet already marked
            // complete when they receive the response packet.
            Finished = true;
            TriggerEvent(TheResponse);
        }
        /// <summary>
        /// Turns a TimeZoneInfo transition rule into a concrete date and time in the given year.
        /// Fixed rules use their Month and Day directly. Floating rules ("week N, weekday D") are
        /// resolved against CultureInfo.CurrentCulture.Calendar. Seconds are always zero.
        /// </summary>
        private DateTime DisplayTransitionInfo(TimeZoneInfo.TransitionTime transition, int year)
        {
            if (transition.IsFixedDateRule)
                return new DateTime(year, transition.Month, transition.Day,
                                    transition.TimeOfDay.Hour, transition.TimeOfDay.Minute, 0);
            Calendar cal = CultureInfo.CurrentCulture.Calendar;
            // A non-fixed date rule. Get the date of the first transition.
            int delta = transition.Week * 7 - 6;
            // Weekday of the 1st of the month as 0 (Sunday) to 6 (Saturday), the same numbering
            // that the DayOfWeek cast gives shift.
            int dayOfWeek = (int)cal.GetDayOfWeek(new DateTime(year, transition.Month, 1));
            int tDay;
            int shift = (int)transition.DayOfWeek;
            // When the target weekday falls on or after the weekday of the 1st, it is reached
            // within the first seven days. Otherwise the count wraps into the next week by adding
            // 7.
            if (dayOfWeek <= shift)
            {
                tDay = delta + (shift - dayOfWeek);
            }
            else
            {
                // Worked case: the 1st is a Saturday (6) and the rule asks for the week-5 Sunday
                // (0). This gives tDay = 29 + 7 - 6 + 0 = 30, which fits a 31-day month.
                tDay = delta + 7 - dayOfWeek + shift;
            }
            // Week 5 can overshoot the month. If the 1st is a Wednesday (3), the week-5 Sunday
            // computes to 29 + 7 - 3 = 33. In a 31-day month that becomes 26, the last Sunday, so
            // week 5 acts as "last occurrence".
            if (tDay > cal.GetDaysInMonth(year, transition.Month))
            {
                tDay = tDay - 7;
            }
            return new DateTime(year, transition.Month, tDay, transition.TimeOfDay.Hour, transition.TimeOfDay.Minute, 0);
        }
    }

    // These attributes list the operator and variable pairs this class declares it handles: a
    // RETURN or GET of CONFIGSIZE.
    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.CONFIGSIZE)]
    [HandlesResponse(CIEComms.OperatingCodes.GET, CIEComms.VariableCodes.CONFIGSIZE)]
#pragma warning disable IDE1006 // Naming Styles
    public class GetConfigSizePacket : Packet
#pragma warning restore IDE1006 // Naming Styles
    {
        /// <summary>
        /// Requests the configuration size with just the operator and variable and no partition
        /// field. Unlike the partition overload, Waitable is not set here.
        /// </summary>
        public GetConfigSizePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.GET);
            var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.CONFIGSIZE);

            OnResponse += GetConfigSizePacket_OnResponse;

            ByteString theData =
                (ByteString)(byte[])TheOperator
                + (byte[])TheVariable
                ;
            Payload.Add(theData);
            TheOp = TheOperator;
            TheJob = TheVariable;
        }

        /// <summary>
        /// Same request with a partition code appended after the variable. This overload also sets
        /// Waitable.
        /// </summary>
        public GetConfigSizePacket(CIEComms.SystemPartitionCodes partition)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            Waitable = true;

            var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.GET);
            var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.CONFIGSIZE);
            var TheSystem = new CIEComms.MessageElement<CIEComms.SystemPartitionCodes>(partition);

            OnResponse += GetConfigSizePacket_OnResponse;

            ByteString theData =
                (ByteString)(byte[])TheOperator
                + (byte[])TheVariable
                + (byte[])TheSystem
                ;
            Payload.Add(theData);
            TheOp = TheOperator;
            TheJob = TheVariable;
        }

        /// <summary>
        /// Reads a RETURN CONFIGSIZE reply and raises TriggerEvent with the parsed integer. Any
        /// other decodable reply ends with TriggerEvent(null). An AckBusy reply raises the AckBusy
        /// payload type instead and leaves the packet unfinished.
        /// </summary>
        private void GetConfigSizePacket_OnResponse(Packet TheResponse)
        {
            CIEComms.MessageElement<CIEComms.OperatingCodes> theOperator;
            CIEComms.MessageElement<CIEComms.VariableCodes> theVariable;
            List<byte> buffer = new List<byte>();
            string payload;
            Int32 start = 0;
            // Only a Normal payload fills the buffer. For a payload type that is neither Normal
            // nor AckBusy, the buffer stays empty.
            if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
            {
                buffer = TheResponse.Payload.GetCommand().ToList();
            }
            else
            {
                if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.AckBusy)
                {
                    // The method returns before Finished is touched, so a busy acknowledgement
                    // leaves the packet open.
                    TriggerEvent(Payload.PayloadTypes.AckBusy);
                    return;
                }
            }

            theOperator = buffer.Skip(start).ToArray();
            start += theOperator.Width;
            if ((CIEComms.OperatingCodes)theOperator == CIEComms.OperatingCodes.RETURN)
            {
                theVariable = buffer.Skip(start).ToArray();
                start += theVariable.Width;
                switch ((CIEComms.VariableCodes)theVariable)
                {
                    case CIEComms.VariableCodes.CONFIGSIZE:
                        // The size is taken as all remaining bytes after the variable, decoded as
                        // UTF-8 text, so its digit count is not fixed.
                        payload = Encoding.UTF8.GetString(buffer.Skip(start).Take(buffer.Count - start).ToArray());
                        // Int32.Parse throws on text that is not a whole number. The exception
                        // then leaves this handler before Finished is set, and the null event
                        // below is skipped.
                        TriggerEvent(Int32.Parse(payload));
                        Finished = true;
                        break; // END OF CONFIGSIZE
                }
            }
            // This catches every reply that is not RETURN CONFIGSIZE, so the caller still gets
            // exactly one completion event, carrying null.
            if (Finished == false)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
    
#pragma warning disable IDE1006 // Naming Styles
    /// <summary>
    /// Sends DELETE EVENTLOG. The reply is not examined.
    /// </summary>
    public class ClearEventLogPacket : Packet
#pragma warning restore IDE1006 // Naming Styles
    {
        public ClearEventLogPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.DELETE);
            var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.EVENTLOG);
            
            OnResponse += ClearEventLogPacket_OnResponse;

            ByteString theData =
                (ByteString)(byte[])TheOperator
                + (byte[])TheVariable
                ;
            Payload.Add(theData);
            TheOp = TheOperator;
            TheJob = TheVariable;
        }

        private void ClearEventLogPacket_OnResponse(Packet TheResponse)
        {
            // Completion is reported with null whatever the reply contains.
            TriggerEvent(null);
            Finished = true;
        }
    }

    /// <summary>
    /// GET,LOGSIZE
    /// 
    /// LOGSIZE,0050
    /// </summary>
    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.LOGSIZE)]
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.LOGSIZE)]
#pragma warning disable IDE1006 // Naming Styles
    public class GetLogSizePacket : Packet
#pragma warning restore IDE1006 // Naming Styles
    {
        public GetLogSizePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.GET);
            var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.LOGSIZE);

            OnResponse += GetLogSizePacket_OnResponse;

            ByteString theData =
                (ByteString)(byte[])TheOperator
                + (byte[])TheVariable
                ;
            Payload.Add(theData);
            TheOp = TheOperator;
            TheJob = TheVariable;
        }

        /// <summary>
        /// Unlike the config size handler, this one reads exactly four bytes after the variable,
        /// and it does not check the payload type.
        /// </summary>
        private void GetLogSizePacket_OnResponse(Packet TheResponse)
        {
            // GET,LOGSIZE
            //LOGSIZE,0050

            CIEComms.MessageElement<CIEComms.OperatingCodes> theOperator;
            CIEComms.MessageElement<CIEComms.VariableCodes> theVariable;
            // GetCommand is called without first checking NumberOfCommands.
            List<byte> buffer = TheResponse.Payload.GetCommand().ToList();
            string payload;

            Int32 start = 0;

            theOperator = buffer.Skip(start).ToArray();
            start += theOperator.Width;
            if ((CIEComms.OperatingCodes)theOperator == CIEComms.OperatingCodes.RETURN)
            {
                theVariable = buffer.Skip(start).ToArray();
                start += theVariable.Width;
                switch ((CIEComms.VariableCodes)theVariable)
                {
                    case CIEComms.VariableCodes.LOGSIZE:
                        // Take(4) reads a fixed four-character field, so the text "0050" parses to
                        // 50. Any bytes after the fourth are ignored.
                        payload = Encoding.UTF8.GetString(buffer.Skip(start).Take(4).ToArray());
                        TriggerEvent(Int32.Parse(payload));
                        Finished = true;
                        break; // END OF LOGSIZE
                }
            }
            // When the operator is not RETURN or the variable is not LOGSIZE, the caller receives
            // null and the packet is still marked finished.
            if (Finished == false)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }

    // These attributes list the operator and variable pairs this class declares it handles: a
    // RETURN or SET of RADIOIDENT.
    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.RADIOIDENT)]
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.RADIOIDENT)]
#pragma warning disable IDE1006 // Naming Styles
    public class GetCIERadioIdentPacket : Packet
#pragma warning restore IDE1006 // Naming Styles
    {
        public GetCIERadioIdentPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            
            // TheJob and TheOp are assigned from enum values and then read back to build the
            // payload elements. The payload is therefore always GET followed by RADIOIDENT.
            TheJob = CIEComms.VariableCodes.RADIOIDENT;
            TheOp = CIEComms.OperatingCodes.GET;

            var _TheOp = new CIEComms.MessageElement<CIEComms.OperatingCodes>(TheOp);
            var _TheJob = new CIEComms.MessageElement<CIEComms.VariableCodes>(TheJob);

            OnResponse += GetCIEIdentPacket_OnResponse;

            ByteString theData =
                (ByteString)(byte[])_TheOp
                + (byte[])_TheJob
                ;

            Payload.Add(theData);
        }
        /// <summary>
        /// Builds the same GET RADIOIDENT request, but first passes an existing packet to the base
        /// constructor.
        /// </summary>
        public GetCIERadioIdentPacket(Packet thePacket) : base(thePacket)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            
            TheJob = CIEComms.VariableCodes.RADIOIDENT;
            TheOp = CIEComms.OperatingCodes.GET;

            var _TheOp = new CIEComms.MessageElement<CIEComms.OperatingCodes>(TheOp);
            var _TheJob = new CIEComms.MessageElement<CIEComms.VariableCodes>(TheJob);

            OnResponse += GetCIEIdentPacket_OnResponse;

            ByteString theData =
                (ByteString)(byte[])_TheOp
                + (byte[])_TheJob
                ;

            Payload.Add(theData);
        }
        /// <summary>
        /// Returns the identifier text through TriggerEvent only for a RETURN RADIOIDENT reply. A
        /// reply with no commands finishes the packet without raising any event. Any other reply
        /// sets nothing and raises nothing.
        /// </summary>
        private void GetCIEIdentPacket_OnResponse(Packet TheResponse)
        {
            CIEComms.MessageElement<CIEComms.OperatingCodes> theOperator;
            // Starting from NONE gives theVariable a valid Width before any bytes are read. The
            // Take on the variable read relies on that width.
            CIEComms.MessageElement<CIEComms.VariableCodes> theVariable = CIEComms.VariableCodes.NONE;
            if (TheResponse.Payload.NumberOfCommands > 0)
            {
                List<byte> buffer = TheResponse.Payload.GetCommand().ToList();
                string payload;

                Int32 start = 0;

                theOperator = buffer.Skip(start).ToArray();
                start += theOperator.Width;
                if ((CIEComms.OperatingCodes)theOperator == CIEComms.OperatingCodes.RETURN)
                {
                    // Only Width bytes are taken for the variable, which keeps the following
                    // identifier bytes out of the conversion.
                    theVariable = buffer.Skip(start).Take(theVariable.Width).ToArray();
                    start += theVariable.Width;
                    switch ((CIEComms.VariableCodes)theVariable)
                    {
                        case CIEComms.VariableCodes.RADIOIDENT:
                            // The element is built with 0 only to learn its Width. That width is
                            // the number of identifier bytes decoded.
                            var mes = new CIEComms.MessageElementStandard<CIEComms.DeviceIdent>(0);
                            payload = Encoding.UTF8.GetString(buffer.Skip(start).Take(mes.Width).ToArray());

                            TriggerEvent(payload);
                            Finished = true;
                            // Returning here skips the else branch. Replies that match neither the
                            // operator nor the variable fall out of the method with Finished
                            // unchanged.
                            return; // END OF IDENT
                    }
                }
            }
            else
            {
                // An empty reply completes the packet silently. No TriggerEvent is raised, unlike
                // the size packets, which report null.
                Finished = true;
            }
        }
    }

    [HandlesResponse(CIEComms.OperatingCodes.RETURN, CIEComms.VariableCodes.EVENTLOG)]
    [HandlesResponse(CIEComms.OperatingCodes.SET, CIEComms.VariableCodes.EVENTLOG)]
#pragma warning disable IDE1006 // Naming Styles
    public class GetEventLogPacket : Packet
#pragma warning restore IDE1006 // Naming Styles
    {
        /// <summary>
        /// Both progress events use this delegate. They are raised with the packet as sender and
        /// null arguments.
        /// </summary>
        public delegate void ProgressStepEventDele(object sender, EventArgs e);
        /// <summary>
        /// Raised once for every DATA reply, before its variable is checked.
        /// </summary>
        public event ProgressStepEventDele ProgressStepEvent;
        /// <summary>
        /// Raised on ENDOFDATA and by StopEventLog.
        /// </summary>
        public event ProgressStepEventDele ProgressCompletedEvent;
        /// <summary>
        /// Called with (false, InProgress) after each record that is written by the stream handler
        /// or queued by the queue handler. The writer handler never calls it.
        /// </summary>
        public event CIEComms.GetEventLog.ShowLogFile LogCallback;

        /// <summary>
        /// Only one of these three sinks is set, depending on which constructor built the packet.
        /// The response handler bound by that constructor writes to that sink only.
        /// </summary>
        readonly StreamWriter TextOut;
        readonly FileStream StreamOut;
        readonly ConcurrentQueue<string> TheQueue;

        /// <summary>
        /// Writes a localized header line to the writer and then builds the GET EVENTLOG request.
        /// When TheAppCulture is null, the whole body is skipped: no header, payload, mode or
        /// response handler is set up.
        /// </summary>
        public GetEventLogPacket(StreamWriter textfile, string ident, DateTime timestamp)
        {
            TextOut = textfile;
            if (Form1.TheForm1.TheAppCulture != null)
            {
                var EventLog_Header = QuadeTo.Properties.Resources.ResourceManager.GetString("EventLog_Header", Form1.TheForm1.TheAppCulture);
                var EventLog_Header1 = QuadeTo.Properties.Resources.ResourceManager.GetString("EventLog_Header1", Form1.TheForm1.TheAppCulture);
                // Header layout: the first resource string, two spaces, the ident, the second
                // resource string, then the short date and short time of timestamp, separated by
                // ", ".
                string theText = EventLog_Header + "  " + ident + EventLog_Header1 + timestamp.ToShortDateString() + ", " + timestamp.ToShortTimeString();
                TextOut.WriteLine(theText);

                ThePacketMode = PacketMode.TransparentPacketMode;
                Ackable = false;

                var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.GET);
                var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.EVENTLOG);
                var EventLogType = new CIEComms.MessageElement<CIEComms.EventLogTypeCodes>(CIEComms.EventLogTypeCodes.All_Events);
                var CommsPath = new CIEComms.MessageElement<CIEComms.CommunicationPathCodes>(CIEComms.CommunicationPathCodes.Serial_comms_port_1);

                OnResponse += GetEventLogPacket_OnResponse;

                ByteString theData =
                (ByteString)(byte[])TheOperator
                    + (byte[])TheVariable
                ;
                Payload.Add(theData);
                TheOp = TheOperator;
                TheJob = TheVariable;
            }
        }
        /// <summary>
        /// The file-stream variant writes the same header as UTF-8 bytes ending in "\n". As with
        /// the writer variant, everything after registering the callback depends on TheAppCulture
        /// being non-null.
        /// </summary>
        public GetEventLogPacket(FileStream stream, string ident, DateTime timestamp, CIEComms.GetEventLog.ShowLogFile oncallback)
        {
            StreamOut = stream;
            if (oncallback != null)
            {
                LogCallback += oncallback;
            }
            if (Form1.TheForm1.TheAppCulture != null)
            {
                var EventLog_Header = QuadeTo.Properties.Resources.ResourceManager.GetString("EventLog_Header", Form1.TheForm1.TheAppCulture);
                var EventLog_Header1 = QuadeTo.Properties.Resources.ResourceManager.GetString("EventLog_Header1", Form1.TheForm1.TheAppCulture);
                string theText = EventLog_Header + "  " + ident + EventLog_Header1 + timestamp.ToShortDateString() + ", " + timestamp.ToShortTimeString() + "\n";
                byte[] textBytes = Encoding.UTF8.GetBytes(theText);
                StreamOut.Write(textBytes, 0, textBytes.Length);

                ThePacketMode = PacketMode.TransparentPacketMode;
                Ackable = false;

                var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.GET);
                var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.EVENTLOG);
                var EventLogType = new CIEComms.MessageElement<CIEComms.EventLogTypeCodes>(CIEComms.EventLogTypeCodes.All_Events);
                var CommsPath = new CIEComms.MessageElement<CIEComms.CommunicationPathCodes>(CIEComms.CommunicationPathCodes.Serial_comms_port_1);

                OnResponse += GetEventLogPacket_OnResponseStream;

                ByteString theData =
                (ByteString)(byte[])TheOperator
                    + (byte[])TheVariable
                ;
                Payload.Add(theData);
                TheOp = TheOperator;
                TheJob = TheVariable;
            }
        }
        /// <summary>
        /// The queue variant writes no header, does not depend on TheAppCulture, and always builds
        /// the request.
        /// </summary>
        public GetEventLogPacket(ConcurrentQueue<string> thequeue, string ident, DateTime timestamp, CIEComms.GetEventLog.ShowLogFile oncallback)
        {
            TheQueue = thequeue;
            if (oncallback != null)
            {
                LogCallback += oncallback;
            }

            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.GET);
            var TheVariable = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.EVENTLOG);
            var EventLogType = new CIEComms.MessageElement<CIEComms.EventLogTypeCodes>(CIEComms.EventLogTypeCodes.All_Events);
            var CommsPath = new CIEComms.MessageElement<CIEComms.CommunicationPathCodes>(CIEComms.CommunicationPathCodes.Serial_comms_port_1);

            OnResponse += GetEventLogPacket_OnResponseQueue;

            ByteString theData =
            (ByteString)(byte[])TheOperator
            + (byte[])TheVariable
                ;
            Payload.Add(theData);
            TheOp = TheOperator;
            TheJob = TheVariable;
        }
        /// <summary>
        /// Ends retrieval from the caller's side with the same steps and events as an ENDOFDATA
        /// reply, so listeners cannot tell the two apart.
        /// </summary>
        public void StopEventLog()
        {
            Finished = true;
            Acked = false;
            ProgressCompletedEvent?.Invoke(this, null);
            TriggerEvent(CIEComms.OperatingCodes.ENDOFDATA);
        }
        /// <summary>
        /// Handles replies for the StreamWriter sink. Each DATA EVENTLOG record is converted to
        /// text and written as one line. ENDOFDATA completes the packet. Replies with no commands,
        /// or with any other operator, change nothing.
        /// </summary>
        private void GetEventLogPacket_OnResponse(Packet TheResponse)
        {
            CIEComms.MessageElement<CIEComms.OperatingCodes> theOperator;
            CIEComms.MessageElement<CIEComms.VariableCodes> theVariable;
            List<byte> buffer;
            string payload;
            Int32 start = 0;

            if (TheResponse.Payload.NumberOfCommands > 0)
            {
                buffer = TheResponse.Payload.GetCommand().ToList();

                theOperator = buffer.Skip(start).ToArray();
                start += theOperator.Width;
                switch ((CIEComms.OperatingCodes)theOperator)
                {
                    case CIEComms.OperatingCodes.DATA:
                        ProgressStepEvent?.Invoke(this, null);
                        theVariable = buffer.Skip(start).ToArray();
                        start += theVariable.Width;
                        switch ((CIEComms.VariableCodes)theVariable)
                        {
                            case CIEComms.VariableCodes.EVENTLOG:
                                //finished true when the file has been closed in the eventlogform class.
                                payload = new SELTETIA.ConvertPanelToText(buffer.Skip(start).ToArray()).UTF8String;
                                // A null BaseStream means the writer is no longer usable. The
                                // record is then dropped and the packet is marked finished rather
                                // than written.
                                if (TextOut.BaseStream != null)
                                {
                                    TextOut.WriteLine(payload);
                                }
                                else
                                {
                                    Finished = true;
                                }
                                // After every DATA EVENTLOG record, written or dropped, Acked is
                                // cleared and InProgress is set. Finished is set only when the
                                // sink is gone or the transfer ends.
                                Acked = false;
                                InProgress = true;
                                break; // END OF EVENTLOG
                        }
                        break; // END OF DATA
                    // ENDOFDATA reports completion through ProgressCompletedEvent and then
                    // TriggerEvent, with the ENDOFDATA code as the event value.
                    case CIEComms.OperatingCodes.ENDOFDATA:
                        Finished = true;
                        Acked = false;
                        ProgressCompletedEvent?.Invoke(this, null);
                        TriggerEvent(CIEComms.OperatingCodes.ENDOFDATA);
                        break; // END OF ENDOFDATA
                }
            }
        }
        /// <summary>
        /// Same flow as the writer handler, but each record goes to the FileStream as UTF-8 bytes
        /// followed by a separate "\n" write, and LogCallback is notified after every written
        /// record.
        /// </summary>
        private void GetEventLogPacket_OnResponseStream(Packet TheResponse)
        {
            CIEComms.MessageElement<CIEComms.OperatingCodes> theOperator;
            CIEComms.MessageElement<CIEComms.VariableCodes> theVariable;
            List<byte> buffer;
            string payload;
            Int32 start = 0;

            if (TheResponse.Payload.NumberOfCommands > 0)
            {
                buffer = TheResponse.Payload.GetCommand().ToList();

                theOperator = buffer.Skip(start).ToArray();
                start += theOperator.Width;
                switch ((CIEComms.OperatingCodes)theOperator)
                {
                    case CIEComms.OperatingCodes.DATA:
                        ProgressStepEvent?.Invoke(this, null);
                        theVariable = buffer.Skip(start).ToArray();
                        start += theVariable.Width;
                        switch ((CIEComms.VariableCodes)theVariable)
                        {
                            case CIEComms.VariableCodes.EVENTLOG:
                                //finished true when the file has been closed in the eventlogform class.
                                payload = new SELTETIA.ConvertPanelToText(buffer.Skip(start).ToArray()).UTF8String;
                                byte[] textBytes = Encoding.UTF8.GetBytes(payload);
                                byte[] newLine = Encoding.UTF8.GetBytes("\n");
                                // A null StreamOut drops the record and finishes the packet.
                                // LogCallback is called only when something was actually written.
                                if (StreamOut != null)
                                {
                                    StreamOut.Write(textBytes, 0, textBytes.Length);
                                    StreamOut.Write(newLine, 0, newLine.Length);

                                    LogCallback?.Invoke(false, CIEComms.CompletionType.InProgress);
                                }
                                else
                                {
                                    Finished = true;
                                }
                                Acked = false;
                                InProgress = true;
                                break; // END OF EVENTLOG
                        }
                        break; // END OF DATA
                    case CIEComms.OperatingCodes.ENDOFDATA:
                        Finished = true;
                        Acked = false;
                        ProgressCompletedEvent?.Invoke(this, null);
                        TriggerEvent(CIEComms.OperatingCodes.ENDOFDATA);
                        break; // END OF ENDOFDATA
                }
            }
        }
        /// <summary>
        /// Same flow again, but each record has "\n" appended and is enqueued as one string, so
        /// whoever drains the queue receives whole lines in arrival order.
        /// </summary>
        private void GetEventLogPacket_OnResponseQueue(Packet TheResponse)
        {
            CIEComms.MessageElement<CIEComms.OperatingCodes> theOperator;
            CIEComms.MessageElement<CIEComms.VariableCodes> theVariable;
            List<byte> buffer;
            string payload;
            Int32 start = 0;

            if (TheResponse.Payload.NumberOfCommands > 0)
            {
                buffer = TheResponse.Payload.GetCommand().ToList();

                theOperator = buffer.Skip(start).ToArray();
                start += theOperator.Width;
                switch ((CIEComms.OperatingCodes)theOperator)
                {
                    case CIEComms.OperatingCodes.DATA:
                        ProgressStepEvent?.Invoke(this, null);
                        theVariable = buffer.Skip(start).ToArray();
                        start += theVariable.Width;
                        switch ((CIEComms.VariableCodes)theVariable)
                        {
                            case CIEComms.VariableCodes.EVENTLOG:
                                //finished true when the file has been closed in the eventlogform class.
                                payload = new SELTETIA.ConvertPanelToText(buffer.Skip(start).ToArray()).UTF8String + "\n";
                                // A null queue drops the record and finishes the packet. Otherwise
                                // LogCallback follows every enqueue.
                                if (TheQueue != null)
                                {
                                    TheQueue.Enqueue(payload);
                                    LogCallback?.Invoke(false, CIEComms.CompletionType.InProgress);
                                }
                                else
                                {
                                    Finished = true;
                                }
                                Acked = false;
                                InProgress = true;
                                break; // END OF EVENTLOG
                        }
                        break; // END OF DATA
                    case CIEComms.OperatingCodes.ENDOFDATA:
                        Finished = true;
                        Acked = false;
                        ProgressCompletedEvent?.Invoke(this, null);
                        TriggerEvent(CIEComms.OperatingCodes.ENDOFDATA);
                        break; // END OF ENDOFDATA
                }
            }
        }
    }

#pragma warning disable IDE1006 // Naming Styles
    /// <summary>
    /// Sends the same GET RADIOIDENT request as GetCIERadioIdentPacket, but treats any reply only
    /// as a completion signal.
    /// </summary>
    public class AddEmptyDevicePacket : Packet
#pragma warning restore IDE1006 // Naming Styles
    {
        public AddEmptyDevicePacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;
            
            var TheOperator = new CIEComms.MessageElement<CIEComms.OperatingCodes>(CIEComms.OperatingCodes.GET);
            // This local TheJob hides the inherited member of the same name, which is why the
            // assignments below use this. to reach the packet's own properties.
            var TheJob = new CIEComms.MessageElement<CIEComms.VariableCodes>(CIEComms.VariableCodes.RADIOIDENT);

            OnResponse += AddEmptyDevicePacket_OnResponse;

            ByteString theData =
                (ByteString)(byte[])TheOperator
                + (byte[])TheJob
                ;
            Payload.Add(theData);
            this.TheOp = TheOperator;
            this.TheJob = TheJob;
        }

        /// <summary>
        /// The reply's content is ignored. Every response raises TriggerEvent(null) and finishes
        /// the packet.
        /// </summary>
        private void AddEmptyDevicePacket_OnResponse(Packet TheResponse)
        {
            TriggerEvent(null);
            Finished = true;
        }
    }
}
