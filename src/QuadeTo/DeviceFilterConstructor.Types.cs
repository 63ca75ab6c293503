/*
 * Declares the change event and the slot kinds used by the device filter. Each SlotType value gets
 * one visibility flag, and DeviceFilterChanged is raised with no arguments after any change to
 * that visibility.
 */
using System.Windows.Controls;
using CaldaTia;
using System.Windows.Forms;
using static QuadeTo.DeviceFilterConstructor;
using System.Timers;

namespace QuadeTo
{
    partial class DeviceFilterConstructor
    {
        public delegate void DeviceFilterChangedDelegate();

        /// <summary>
        /// Static, so one set of subscribers hears every change, whichever caller made it.
        /// </summary>
        public static event DeviceFilterChangedDelegate DeviceFilterChanged;

        public enum SlotType
        {
            /// <summary>
            /// Empty is the slot whose flag decides a null device in FilterFunction.
            /// </summary>
            Empty,
            CIE,
            RangeExtender,
            Callpoint,
            WhiteCallpoint,
            Sounder,
            SounderBeacon,
            SounderBeaconRed,
            SounderDetector,
            SounderDetectorBeacon,
            SounderDetectorRedBeacon,
            DualDetector,
            DualIOUnit,
            InformationDevice,
            InformationSounderBeacon,
            DualAuxiliaryOutputModule,
            RemoteIndicator,
            SmartDoor,
        }
    }
}
