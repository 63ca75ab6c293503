/*
 * Asks the panel for its time and date and works out the panel's time zone and its offset from
 * this PC's clock. The request carries only the op and variable codes, and the constructor stores
 * a caller-supplied time-zone index. The handler parses fixed-width digit fields for hour, minute,
 * day, month, two-digit year and day of week. It then reads an optional zone index and checks it
 * against the system time-zone list. Finally it converts the panel time to local time and raises
 * the event with a Response. Time-zone lookup failures are logged and shown in a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using static TalvoMex.CIEComms;
using SELTETIA;
namespace TalvoMex
{

    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.TIMEDATE)]
    [HandlesResponse(OperatingCodes.SET, VariableCodes.TIMEDATE)]
    public class GetTimeDatePacket : Packet
    {
        /// <summary>
        /// PanelTimeOffset is the panel's time converted to local time minus DateTime.Now, so
        /// adding it to the current local time gives the panel's clock.
        /// </summary>
        public struct Response
        {
            public TimeZoneInfo PanelTimeZone;
            public int PanelTimeZoneIndex;
            public TimeSpan PanelTimeOffset;
        }
       

        /// <summary>
        /// Holds the caller's index until a reply arrives; it is kept when the reply has no
        /// time-zone field, and otherwise replaced by the parsed or fallback index.
        /// </summary>
        private int _paneltimezoneindex;
        public GetTimeDatePacket(int PanelTimeZoneIndex)
        {
            _paneltimezoneindex = PanelTimeZoneIndex;
            ThePacketMode = PacketMode.TransparentPacketMode;
            Ackable = false;

            var TheOp = new MessageElement<OperatingCodes>(OperatingCodes.GET);
            var TheJob = new MessageElement<VariableCodes>(VariableCodes.TIMEDATE);

            OnResponse += new ResponsePacketDelegate(GetDateTimePacket_OnResponse);


            ByteString TheData = TheOp + TheJob;

            Payload.Add(TheData);

            this.TheOp = TheOp;
            this.TheJob = TheJob;
        }

        void GetDateTimePacket_OnResponse(Packet TheResponse)
        {
            MessageElement<OperatingCodes> TheOp;
            MessageElement<VariableCodes> TheVariable;

            // Only the Width of these elements is used below; the digits are parsed directly from
            // the bytes as UTF-8 text, so the initial values never reach the result.
            MessageElementStandard<HourSetting> TheHour = new MessageElementStandard<HourSetting>(0);
            MessageElementStandard<MinuteSetting> TheMinute = new MessageElementStandard<MinuteSetting>(0);
            MessageElementStandard<DaySetting> TheDay = new MessageElementStandard<DaySetting>(1);
            MessageElementStandard<MonthSetting> TheMonth = new MessageElementStandard<MonthSetting>(1);
            MessageElementStandard<ShortYearSetting> TheYear = new MessageElementStandard<ShortYearSetting>(1);
            MessageElementStandard<DoWSetting> TheDoW = new MessageElementStandard<DoWSetting>(0);
            MessageElementStandard<TimeZoneType> TheTimeZone = new MessageElementStandard<TimeZoneType>(0);

            Response TheTimeDate;

            ReadOnlyCollection<TimeZoneInfo> tzCollection = TimeZoneInfo.GetSystemTimeZones();
            var LocalTimeZone = TimeZoneInfo.Local;


            List<byte> TheBytesList = TheResponse.Payload.GetCommand().ToList();
            int pos = 0;

            TheOp = TheBytesList.Skip(pos).ToArray();
            pos += TheOp.Width;

            if (TheOp == OperatingCodes.RETURN)
            {
                TheVariable = TheBytesList.Skip(pos).ToArray();
                pos += TheVariable.Width;

                if (TheVariable == VariableCodes.TIMEDATE)
                {
                    // Set before parsing, so once the variable matches, the null event at the end
                    // is not raised, even when a time-zone exception below is caught and no
                    // Response is sent.
                    Finished = true;
                    int iTheHour = (int.Parse(Encoding.UTF8.GetString(TheBytesList.Skip(pos).Take(TheHour.Width).ToArray())));
                    pos += TheHour.Width;
                    int iTheMinute = (int.Parse(Encoding.UTF8.GetString(TheBytesList.Skip(pos).Take(TheMinute.Width).ToArray())));
                    pos += TheMinute.Width;

                    int iTheDay = (int.Parse(Encoding.UTF8.GetString(TheBytesList.Skip(pos).Take(TheDay.Width).ToArray())));
                    pos += TheDay.Width;

                    int iTheMonth = (int.Parse(Encoding.UTF8.GetString(TheBytesList.Skip(pos).Take(TheMonth.Width).ToArray())));
                    pos += TheMonth.Width;

                    // The panel sends a two-digit year counted from 2000, so "24" becomes 2024.
                    int iTheYear = (int.Parse(Encoding.UTF8.GetString(TheBytesList.Skip(pos).Take(TheYear.Width).ToArray()))) + 2000;
                    pos += TheYear.Width;

                    int iTheDoW = (int.Parse(Encoding.UTF8.GetString(TheBytesList.Skip(pos).Take(TheDoW.Width).ToArray())));
                    pos += TheDoW.Width;
                    // The time-zone field is optional and is read only when bytes remain after the
                    // day-of-week field.
                    if (pos < TheBytesList.Count)
                    {
                        // GetRange needs at least TheTimeZone.Width bytes left at pos, otherwise
                        // it throws.
                        if (int.TryParse(Encoding.UTF8.GetString((TheBytesList.GetRange(pos, TheTimeZone.Width)).ToArray()),
                            out var RespVal))
                        {
                            _paneltimezoneindex = RespVal;
                        }
                        else _paneltimezoneindex = 9999;
                        // The value 9999 marks an unparsable field. It, and any index outside 0 to
                        // Count-1, falls back to the local zone's position in the system list, or
                        // to 36 when the local zone is not found there.
                        if (_paneltimezoneindex == 9999 || _paneltimezoneindex < 0 || _paneltimezoneindex >= tzCollection.Count)
                        {
                            if (tzCollection.Contains(LocalTimeZone))
                            {
                                _paneltimezoneindex = tzCollection.IndexOf(LocalTimeZone);
                            }
                            else
                            {
                                _paneltimezoneindex = 36;
                            }
                        }


                    }




                    // Seconds are fixed at 0; out-of-range parsed values such as month 13 make
                    // this constructor throw.
                    DateTime theDateTime = new DateTime(iTheYear, iTheMonth, iTheDay, iTheHour, iTheMinute, 0);

                    TimeZoneInfo PanelTimeZone = tzCollection[_paneltimezoneindex];


                    try
                    {
                        // If the panel reads 10:05 in a zone one hour ahead of local time and the
                        // PC shows 09:04:30, the panel time converts to 09:05 local and the offset
                        // is +30 seconds.
                        var offset = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(theDateTime, PanelTimeZone.Id, LocalTimeZone.Id)
                                     - DateTime.Now;

                        TheTimeDate.PanelTimeZone = PanelTimeZone;
                        TheTimeDate.PanelTimeOffset = offset;
                        TheTimeDate.PanelTimeZoneIndex = _paneltimezoneindex;
                        TriggerEvent(TheTimeDate);

                    }
                    catch (TimeZoneNotFoundException e)
                    {
                        Helpers.WriteErrorLog(e);
                        Helpers.WriteErrorLog($"Panel Time Zone: {PanelTimeZone.Id} Local Time Zone: {LocalTimeZone.Id}");
                        string strMess = PanelTimeZone.StandardName + QuadeTo.Properties.Resources.ErrorMessage_020;
                        QuadeTo.Form1.TheForm1.ShowModalDialog(strMess, QuadeTo.Properties.Resources.ErrorMessage_000);
                    }
                    catch (InvalidTimeZoneException e)
                    {
                        Helpers.WriteErrorLog(e);
                        string strMess = PanelTimeZone.StandardName + QuadeTo.Properties.Resources.ErrorMessage_021;
                        QuadeTo.Form1.TheForm1.ShowModalDialog(strMess, QuadeTo.Properties.Resources.ErrorMessage_000);
                    }

                }
            }
            // Reached only when the reply is not RETURN with TIMEDATE, since the TIMEDATE branch
            // has already set Finished.
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }
}
