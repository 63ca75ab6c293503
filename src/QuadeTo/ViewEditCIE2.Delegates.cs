/*
 * Declares the callback signatures nested in ViewEditCIE2: a device replacement that passes the
 * old and new device, a time-zone change with a flag, and two notifications that take no
 * arguments.
 */
using CaldaTia;
using System;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ViewEditCIE2.xaml
    /// </summary>
    public partial class ViewEditCIE2 : TELLERAWorkArea, IDisposable
    {
        #region Callback Code

        public delegate void OnUpdateDelegate(TELLERABasicDevice OldDevice, TELLERABasicDevice NewDevice);
        public delegate void OnTimeZoneUpdateDelegate(string TimeZone, Boolean CIEUpdateTime);
        public delegate void OnUpdateClockDelegate();
        public delegate void UpdateVisualsDelegate();
        #endregion
    }
}
