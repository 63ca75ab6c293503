/*
 * Describes one read or write request for a device point: its address, point, domain and, for
 * writes, the enable setting and optional timer. Constructors that take a setting clear FetchOnly;
 * the point-only constructor builds a fetch-only request, and the whole-device fetch form takes
 * FetchOnly as an argument.
 */
using System;

namespace CaldaTia
{
    public class DevicePointControl
    {
        public int Address { get; set; }
        public int Point { get; set; }
        public FireInfoTypeSetting Domain { get; set; }
        public EnableDisableSetting Setting { get; set; }
        public bool FetchOnly { get; set; }
        public TimeSpan SetTime { get; set; }
        public bool WholeDevice { get; set; }

        public DevicePointControl()
        {
        }

        /// <summary>
        /// Copies all seven properties from Source.
        /// </summary>
        public DevicePointControl(DevicePointControl Source)
        {
            Address = Source.Address;
            Point = Source.Point;
            Domain = Source.Domain;
            Setting = Source.Setting;
            FetchOnly = Source.FetchOnly;
            WholeDevice = Source.WholeDevice;
            SetTime = Source.SetTime;
        }
        /// <summary>
        /// Fetch request for a single point; Setting and SetTime keep their defaults.
        /// </summary>
        public DevicePointControl(int address, int point, FireInfoTypeSetting domain)
        {
            Address = address;
            Point = point;
            Domain = domain;
            FetchOnly = true;
            WholeDevice = false;
        }
        /// <summary>
        /// Device-wide form: Point is fixed at 9, and Setting and SetTime keep their defaults.
        /// </summary>
        public DevicePointControl(int address, FireInfoTypeSetting domain, bool wholedevice, bool fetchonly)
        {
            Address = address;
            Point = 9;
            Domain = domain;
            FetchOnly = fetchonly;
            WholeDevice = wholedevice;
        }
        /// <summary>
        /// Write request for a single point; SetTime stays zero.
        /// </summary>
        public DevicePointControl(int address, int point, FireInfoTypeSetting domain, EnableDisableSetting setting)
        {
            Address = address;
            Point = point;
            Domain = domain;
            Setting = setting;
            FetchOnly = false;
            WholeDevice = false;
        }
        /// <summary>
        /// Device-wide write with Point fixed at 9, carrying settime as the timer value.
        /// </summary>
        public DevicePointControl(int address, FireInfoTypeSetting domain, bool wholedevice, EnableDisableSetting setting, TimeSpan settime)
        {
            Address = address;
            Point = 9;
            Domain = domain;
            Setting = setting;
            SetTime = settime;
            FetchOnly = false;
            WholeDevice = wholedevice;
        }
    }
}
