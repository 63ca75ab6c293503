/*
 * Maps a fixed set of device kinds to three things: display names, new device objects and cached
 * bitmap icons. The IconType enum is the key for all three lookups. LoadIcons must run before
 * GetIcon, because GetIcon indexes a static dictionary that stays null until LoadIcons fills it.
 * CIE has an icon but no name or device, so asking for either of those throws. For the three
 * detector kinds, device creation can take its starting values from the main form's default
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using CaldaTia;
using SELTETIA;
using System.Drawing;
using System.Drawing.Imaging;

namespace QuadeTo
{
    public class TELLERADeviceIcons
    {
        /// <summary>
        /// Filled only by LoadIcons. Each call to LoadIcons replaces the whole dictionary with
        /// freshly loaded images, and every caller of GetIcon shares the instances stored here.
        /// </summary>
        private static Dictionary<IconType, BitmapImage> IconDictionary;

        /// <summary>
        /// Every use of these values goes through a switch or a dictionary key, so this class does
        /// not depend on their numeric values or their declared order.
        /// </summary>
        public enum IconType
        {
            Callpoint,
            Sounder,
            SounderWithBeacon,
            DualDetector,
            CombinedSounderDetector,
            CombinedSounderDetectorBeacon,
            DualIOUnit,
            RemoteIndicator,
            SmartDoor,
            InformationCallpoint,
            SingleInputInformationDevice,
            InformationSounderWithBeacon,
            InfoDualIOUnit,
            RangeExtender,
            CIE,
        }

        /// <summary>
        /// CIE and any value that is not a named member fall through to a TELLERAError with
        /// ERROR_INVALID_OPTION. DualIOUnit maps to "IO Unit" and InfoDualIOUnit to "Information IO
        /// Unit", so these names do not repeat the enum names word for word.
        /// </summary>
        public static string GetDeviceTypeStringFromIconType(IconType type)
        {
            switch(type)
            {
                case IconType.CIE:
                    throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
                case IconType.Callpoint:
                    return "Callpoint";
                case IconType.CombinedSounderDetector:
                    return "Combined Sounder Detector";
                case IconType.CombinedSounderDetectorBeacon:
                    return "Combined Sounder Detector Beacon";
                case IconType.DualDetector:
                    return "Dual Detector";
                case IconType.DualIOUnit:
                    return "IO Unit";
                case IconType.RangeExtender:
                    return "Range Extender";
                case IconType.Sounder:
                    return "Sounder";
                case IconType.SounderWithBeacon:
                    return "Sounder With Beacon";
                case IconType.RemoteIndicator:
                    return "Remote Indicator";
                case IconType.SmartDoor:
                    return "SmartDoor";
                case IconType.SingleInputInformationDevice:
                    return "Single Input Information Device";

                case IconType.InformationCallpoint:
                    return "Information Callpoint";
                case IconType.InformationSounderWithBeacon:
                    return "Information Sounder With Beacon";
                case IconType.InfoDualIOUnit:
                    return "Information IO Unit";

                default:
                    throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
        }

        /// <summary>
        /// Returns a new device object on every call. The usedefaults flag only matters for
        /// DualDetector, CombinedSounderDetector and CombinedSounderDetectorBeacon; every other
        /// kind ignores it.
        /// </summary>
        public static TELLERABasicDevice CreateDeviceFromIconType(IconType type, bool usedefaults)
        {
            // This is read before the switch on every call, even for kinds that never use it, so
            // Form1.TheForm1 must be set or any call fails with a NullReferenceException.
            var _defaultsettings = Form1.TheForm1.DeviceDefaultSettings;
            switch (type)
            {
                case IconType.CIE:
                    throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);

                case IconType.Callpoint:
                    return new Callpoint();
                case IconType.InformationCallpoint:
                    return new InfoCallpoint();

                case IconType.DualIOUnit:
                    // Fire and information IO units share one class and differ only by the
                    // FireInfoType passed in.
                    return new DualIOUnit(FireInfoType.Fire);
                case IconType.InfoDualIOUnit:
                    return new DualIOUnit(FireInfoType.Info);

                case IconType.RangeExtender:
                    return new RangeExtender();

                case IconType.Sounder:
                    return new Sounder();
                case IconType.SounderWithBeacon:
                    return new SounderBeacon();

                case IconType.RemoteIndicator:
                    return new RemoteIndicator();

                case IconType.SmartDoor:
                    return new SmartDoor();

                case IconType.InformationSounderWithBeacon:
                    return new InfoSounderBeacon();

                case IconType.SingleInputInformationDevice:
                    return new SingleInputInformationDevice();

                case IconType.DualDetector:
                    if (usedefaults)
                    {
                        // Takes the first settings entry whose DeviceType.Value is DualDetector
                        // and ignores any later matches. First throws InvalidOperationException
                        // when nothing matches, and Cast throws when any entry the query reaches
                        // is not a DefaultSettings.
                        return new DualDetector(_defaultsettings.Cast<DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == DeviceTypeSettings.DualDetector).First());
                    }
                    else
                    {
                        return new DualDetector();
                    }

                case IconType.CombinedSounderDetector:
                    if (usedefaults)
                    {
                        // Same lookup rule as for the dual detector, here keyed on
                        // DualDetectorSounder: the first match wins, and an empty match throws.
                        return new DualDetectorSounder(_defaultsettings.Cast<DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == DeviceTypeSettings.DualDetectorSounder).First());
                    }
                    else
                    {
                        return new DualDetectorSounder();
                    }
                case IconType.CombinedSounderDetectorBeacon:
                    if (usedefaults)
                    {
                        // Same lookup rule again, keyed on DualDetectorSounderBeacon.
                        return new DualDetectorSounderBeacon(_defaultsettings.Cast<DefaultSettings>().Where(_defaults => _defaults.DeviceType.Value == DeviceTypeSettings.DualDetectorSounderBeacon).First());
                    }
                    else
                    {
                        return new DualDetectorSounderBeacon();
                    }

                default:
                    throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
        }

        /// <summary>
        /// Builds the image from a WPF pack URI that points at a resource inside the application.
        /// </summary>
        static BitmapImage LoadIconImage(string InputImageName)
        {
            return new BitmapImage(new Uri(InputImageName));
        }

        public static void LoadIcons()
        {
            // Every enum member gets an entry, CIE included, so once this has run GetIcon succeeds
            // for all named values. DualIOUnit and InfoDualIOUnit load the same file, but each
            // gets its own BitmapImage object.
            IconDictionary = new Dictionary<IconType, BitmapImage>()
            {
                {IconType.Callpoint,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\callpoint.png") },
                {IconType.InformationCallpoint,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\callpoint-white.png") },

                {IconType.Sounder,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\red-sounder.png") },
                {IconType.SounderWithBeacon,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\sounder-with-beacon.png") },
                {IconType.InformationSounderWithBeacon,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\info-sounder-with-beacon-blue.png") },

                {IconType.DualDetector,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\detector.png") },
                {IconType.CombinedSounderDetector,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\combined-sounder-detector.png") },
                {IconType.CombinedSounderDetectorBeacon,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\combined-sounder-detector-with-beacon.png") },

                {IconType.DualIOUnit,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\io-unit with arrows.png") },
                {IconType.InfoDualIOUnit,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\io-unit with arrows.png") },

                {IconType.RemoteIndicator,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\rim_white_render.png") },

                {IconType.SmartDoor,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\smartdoor_white_render.png") },

                {IconType.SingleInputInformationDevice,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\information-device.png") },

                {IconType.RangeExtender,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\range-extender with waves.png") },

                {IconType.CIE,LoadIconImage("pack://application:,,,/Graphics\\Device Icons\\CIE.png") },
            };
        }

        public static BitmapImage GetIcon(IconType type)
        {
            // Before LoadIcons has run, the dictionary is null and this throws a
            // NullReferenceException. A value that is not a named member throws
            // KeyNotFoundException. Repeated calls return the same cached instance.
            return IconDictionary[type];
        }
    }
}
