/*
 * Supplies starting settings for devices placed in a design and defines the manual callpoint
 * device. DefaultSettings keeps one DefaultValues struct and exposes each of its fields through a
 * pass-through property, with row height, description, icon path, location text and label strings
 * held directly. Its constructors differ in where zones come from: the parameterless one builds
 * fire and info zones with ID 0 by reflection, while the device-type ones look those zones up in
 * the configuration from DeviceInstance.GetConfig and then adjust beacon colour, body colour, icon
 * and location text per type. Callpoint takes its zone and colour from inherited defaults. Its
 * BodyColour setter switches icon, alternate device type and _SKU_Number between the standard and
 * blue variants, and XML export and import carry that colour as an enum member name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using QuadeTo;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Reflection;

namespace CaldaTia
{
    public class DefaultSettings
    {
        /// <summary>
        /// Passed to the StructuredText below as its maximum length, together with the panel
        /// validator and allowed character set.
        /// </summary>
        private const int LOCATIONTEXT_MAXLENGTH = 40;

        /// <summary>
        /// Starts at 65 in every constructor; the copy constructor carries the source's value over.
        /// </summary>
        private int _RowHeight = 65;
        /// <summary>
        /// Starts empty and is filled only by the device-type constructor through SetString; the
        /// copy constructor replaces it with a new StructuredText built from the source's.
        /// </summary>
        private StructuredText _LocationText = new StructuredText("", LOCATIONTEXT_MAXLENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
        /// <summary>
        /// Readonly and assigned only in the two constructors that take a device type, so it stays
        /// null in the parameterless and copy constructors.
        /// </summary>
        private readonly QuadeTo.Configuration TheConfig;

        /// <summary>
        /// A struct, so the forwarding property setters below write straight into this field, while
        /// anything read through the Defaults getter is a separate copy.
        /// </summary>
        private DefaultValues _defaults;
        private string _DataDescription;
        private string _DeviceIconPath;
        private string _InputLabel1;
        private string _InputLabel2;
        private string _InputLabel3;
        private string _OutputLabel1;
        private string _OutputLabel2;
        private string _OutputLabel3;

        /// <summary>
        /// Returns a copy of the struct, so changing a field on the returned value leaves this
        /// object unchanged; use the single-value properties or assign a whole DefaultValues to
        /// change settings.
        /// </summary>
        public DefaultValues Defaults
        {
            get { return _defaults; }
            set { _defaults = value; }
        }

        /// <summary>
        /// This and every property down to Output2Delay reads and writes the matching field of
        /// _defaults, with no checks or side effects.
        /// </summary>
        public DeviceTypeSetting DeviceType
        {
            get { return _defaults.DeviceType; }
            set { _defaults.DeviceType = value; }
        }

        public DetectionTypeSetting DetectionType
        {
            get { return _defaults.DetectionType; }
            set { _defaults.DetectionType = value; }
        }
        
        public TELLERA_System.TELLERA_System_Structure.Zone FireZone
        {
            get { return _defaults.FireZone; }
            set { _defaults.FireZone = value; }
        }

        public TELLERA_System.TELLERA_System_Structure.Zone InfoZone
        {
            get { return _defaults.InfoZone; }
            set { _defaults.InfoZone = value; }
        }

        public SmokeSetting SmokeSetting
        {
            get { return _defaults.SmokeSetting; }
            set { _defaults.SmokeSetting = value; }
        }

        public HeatSetting HeatSetting
        {
            get { return _defaults.HeatSetting; }
            set { _defaults.HeatSetting = value; }
        }

        public Output.OutputType OutputType
        {
            get { return _defaults.OutputType; }
            set { _defaults.OutputType = value; }
        }

        public AudibleVisualTypeSetting AudioVisualType
        {
            get { return _defaults.AudioVisualType; }
            set { _defaults.AudioVisualType = value; }
        }

        public VolumeTypeSetting SounderVolume
        {
            get { return _defaults.SounderVolume; }
            set { _defaults.SounderVolume = value; }
        }

        public EnableDisableSetting SelfSoundMode
        {
            get { return _defaults.SelfSoundMode; }
            set { _defaults.SelfSoundMode = value; }
        }

        public ToneSetting StandAloneTone
        {
            get { return _defaults.StandAloneTone; }
            set { _defaults.StandAloneTone = value; }
        }

        public EnableDisableSetting IndivSounderDelay
        {
            get { return _defaults.IndivSounderDelay; }
            set { _defaults.IndivSounderDelay = value; }
        }

        public EnableDisableSetting IndivBeaconDelay
        {
            get { return _defaults.IndivBeaconDelay; }
            set { _defaults.IndivBeaconDelay = value; }
        }

        public VADSetting BeaconFlash
        {
            get { return _defaults.BeaconFlash; }
            set { _defaults.BeaconFlash = value; }
        }

        public EnableDisableSetting IS3218Mode
        {
            get { return _defaults.IS3218Mode; }
            set { _defaults.IS3218Mode = value; }
        }

        public ColourSetting BodyColour
        {
            get { return _defaults.BodyColour; }
            set { _defaults.BodyColour = value; }
        }

        public ColourSetting MCPBodyColour
        {
            get { return _defaults.MCPBodyColour; }
            set { _defaults.MCPBodyColour = value; }
        }

        public EnableDisableSetting TimedRelease
        {
            get { return _defaults.TimedRelease; }
            set { _defaults.TimedRelease = value; }
        }

        public EnableDisableSetting ReleaseMonitor
        {
            get { return _defaults.ReleaseMonitor; }
            set { _defaults.ReleaseMonitor = value; }
        }

        public InputFireInfoTypeSetting Input1Type
        {
            get { return _defaults.Input1Type; }
            set { _defaults.Input1Type = value; }
        }

        public InputFireInfoTypeSetting Input2Type
        {
            get { return _defaults.Input2Type; }
            set { _defaults.Input2Type = value; }
        }

        public InputLatchingTypeSetting Input1Latching
        {
            get { return _defaults.Input1Latching; }
            set { _defaults.Input1Latching = value; }
        }

        public InputLatchingTypeSetting Input2Latching
        {
            get { return _defaults.Input2Latching; }
            set { _defaults.Input2Latching = value; }
        }

        public FireFaultTypeSetting Output1Type
        {
            get { return _defaults.Output1Type; }
            set { _defaults.Output1Type = value; }
        }

        public FireFaultTypeSetting Output2Type
        {
            get { return _defaults.Output2Type; }
            set { _defaults.Output2Type = value; }
        }

        public OutputOffTypeSetting Output1Off
        {
            get { return _defaults.Output1Off; }
            set { _defaults.Output1Off = value; }
        }

        public OutputOffTypeSetting Output2Off
        {
            get { return _defaults.Output2Off; }
            set { _defaults.Output2Off = value; }
        }

        public EnableDisableSetting Output1Delay
        {
            get { return _defaults.Output1Delay; }
            set { _defaults.Output1Delay = value; }
        }

        public EnableDisableSetting Output2Delay
        {
            get { return _defaults.Output2Delay; }
            set { _defaults.Output2Delay = value; }
        }

        /// <summary>
        /// The properties from here on hold their own backing fields rather than forwarding into
        /// _defaults.
        /// </summary>
        public int RowHeight
        {
            get { return _RowHeight; }
            set { _RowHeight = value; }
        }

        public string DataDescription
        {
            get { return _DataDescription; }
            set { _DataDescription = value; }
        }

        public string DeviceIconPath
        {
            get { return _DeviceIconPath; }
            set { _DeviceIconPath = value; }
        }

        public StructuredText LocationText
        {
            get { return _LocationText; }
            set { _LocationText = value; }
        }

        /// <summary>
        /// No constructor assigns the six label strings and the copy constructor does not copy
        /// them, so they stay null until a caller sets them.
        /// </summary>
        public string InputLabel1 { get => _InputLabel1; set => _InputLabel1 = value; }
        public string InputLabel2 { get => _InputLabel2; set => _InputLabel2 = value; }
        public string InputLabel3 { get => _InputLabel3; set => _InputLabel3 = value; }
        public string OutputLabel1 { get => _OutputLabel1; set => _OutputLabel1 = value; }
        public string OutputLabel2 { get => _OutputLabel2; set => _OutputLabel2 = value; }
        public string OutputLabel3 { get => _OutputLabel3; set => _OutputLabel3 = value; }

        //Constructors

        public DefaultSettings()
        {
            // Looks up a non-public instance constructor of Zone taking (ZoneType, uint), so zones
            // can be built without a configuration; if Zone declares no such constructor,
            // GetConstructor returns null and the Invoke calls below would throw.
            var zoneConstructor = typeof(TELLERA_System.TELLERA_System_Structure.Zone).GetConstructor(
                System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, new Type[]
                {
                    typeof(TELLERA_System.TELLERA_System_Structure.Zone.ZoneType),
                    typeof(uint)
                }, null);

            // Builds a fire zone with ID 0. Invoke takes boxed arguments and returns object, hence
            // the cast, and the (uint) cast is needed because a bare 0 would box as int, which
            // reflection does not accept for a uint parameter.
            var fireZoneProto = (TELLERA_System.TELLERA_System_Structure.Zone)zoneConstructor.Invoke(
                new object[] { TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire, (uint)0 });

            // Same construction as the fire zone, with the Info zone type.
            var infoZoneProto = (TELLERA_System.TELLERA_System_Structure.Zone)zoneConstructor.Invoke(
                new object[] { TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info, (uint)0 });

            if (TheConfig != null)
            {
                fireZoneProto = TheConfig.Zones.List.Where(zone => zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire && zone.ID == 0).FirstOrDefault();
                infoZoneProto = TheConfig.Zones.List.Where(zone => zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info && zone.ID == 0).FirstOrDefault();
            }

            // Baseline with no device type: unlike the device-type constructors, BeaconFlash
            // starts as White rather than NA, and no icon path or location text is set.
            _defaults = new DefaultValues()
            {
                DeviceType = DeviceTypeSettings.None,
                FireZone = fireZoneProto,
                InfoZone = infoZoneProto,
                DetectionType = DetectionTypes.SmokeAndHeat,
                SmokeSetting = SmokeSettings.Normal,
                HeatSetting = HeatSettings.A2,
                OutputType = Output.OutputType.Output_Sounder,
                AudioVisualType = AudibleVisualType.SounderBeacon,
                SounderVolume = VolumeType.High,
                SelfSoundMode = EnableDisableSettings.Disabled,
                StandAloneTone = new ToneSetting(ToneSettings.Tone5),
                IndivSounderDelay = EnableDisableSettings.Disabled,
                IndivBeaconDelay = EnableDisableSettings.Disabled,
                BeaconFlash = VAD.White,
                IS3218Mode = EnableDisableSettings.Disabled,
                BodyColour = Colours.BLACK,
                MCPBodyColour = Colours.RED,
                TimedRelease = EnableDisableSettings.Disabled,
                ReleaseMonitor = EnableDisableSettings.Disabled,
                Input1Type = InputFireInfoType.Fire,
                Input2Type = InputFireInfoType.Fire,
                Input1Latching = InputLatchingType.Latching,
                Input2Latching = InputLatchingType.Latching,
                Output1Type = FireFaultType.AnyFire,
                Output2Type = FireFaultType.AnyFire,
                Output1Off = OutputOffType.ResetEvent,
                Output2Off = OutputOffType.ResetEvent,
                Output1Delay = EnableDisableSettings.Disabled,
                Output2Delay = EnableDisableSettings.Disabled
            };
        }

        /// <summary>
        /// Builds defaults for one device type with zones taken from the current configuration, and
        /// also fills icon path and location text, which the four-argument constructor leaves
        /// unset.
        /// </summary>
        public DefaultSettings(DeviceTypeSettings dev)
        {
            DeviceInstance instance = new DeviceInstance();
            // Zones is dereferenced on the next line without a check, so GetConfig must return a
            // configuration here or construction throws.
            TheConfig = instance.GetConfig();

            // First fire zone whose ID is 0; FirstOrDefault gives the type's default value when
            // none exists, and that value goes straight into FireZone.
            TELLERA_System.TELLERA_System_Structure.Zone fireZoneProto = TheConfig.Zones.List.Where(zone => zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire && zone.ID == 0).FirstOrDefault();

            TELLERA_System.TELLERA_System_Structure.Zone infoZoneProto = TheConfig.Zones.List.Where(zone => zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info && zone.ID == 0).FirstOrDefault();

            // Every type starts with BeaconFlash NA; only the two types tested below switch to
            // White, so InfoSounderBeacon keeps NA in this constructor.
            _defaults = new DefaultValues()
            {
                DeviceType = dev,
                FireZone = fireZoneProto,
                InfoZone = infoZoneProto,
                DetectionType = DetectionTypes.SmokeAndHeat,
                SmokeSetting = SmokeSettings.Normal,
                HeatSetting = HeatSettings.A2,
                OutputType = Output.OutputType.Output_Sounder,
                AudioVisualType = AudibleVisualType.SounderBeacon,
                SounderVolume = VolumeType.High,
                SelfSoundMode = EnableDisableSettings.Disabled,
                StandAloneTone = new ToneSetting(ToneSettings.Tone5),
                IndivSounderDelay = EnableDisableSettings.Disabled,
                IndivBeaconDelay = EnableDisableSettings.Disabled,
                BeaconFlash = VAD.NA,
                IS3218Mode = EnableDisableSettings.Disabled,
                BodyColour = Colours.BLACK,
                MCPBodyColour = Colours.RED,
                TimedRelease = EnableDisableSettings.Disabled,
                ReleaseMonitor = EnableDisableSettings.Disabled,
                Input1Type = InputFireInfoType.Fire,
                Input2Type = InputFireInfoType.Fire,
                Input1Latching = InputLatchingType.Latching,
                Input2Latching = InputLatchingType.Latching,
                Output1Type = FireFaultType.AnyFire,
                Output2Type = FireFaultType.AnyFire,
                Output1Off = OutputOffType.ResetEvent,
                Output2Off = OutputOffType.ResetEvent,
                Output1Delay = EnableDisableSettings.Disabled,
                Output2Delay = EnableDisableSettings.Disabled
            };
            
            if (dev == DeviceTypeSettings.SounderBeacon || dev == DeviceTypeSettings.DualDetectorSounderBeacon)
            {
                _defaults.BeaconFlash = VAD.White;
            }

            // Maps the device type to a WPF pack URI for its icon and a resource string for its
            // location text; types not listed, such as None, leave DeviceIconPath null and
            // LocationText empty.
            switch (dev)
            {
                default:
                    break;
                case DeviceTypeSettings.Callpoint:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\callpoint.png";
                    // The resource text goes through the StructuredText created in the field
                    // initializer, under the length limit and validators given there.
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Callpoint_Location);
                    break;
                case DeviceTypeSettings.Sounder:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\red-sounder.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Sounder_Location);
                    break;
                case DeviceTypeSettings.SounderBeacon:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\sounder-with-beacon.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Sounder_Beacon_Location);
                    break;
                case DeviceTypeSettings.DualDetector:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\detector.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Dual_Detector_Location);
                    break;
                case DeviceTypeSettings.DualDetectorSounder:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\combined-sounder-detector.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Dual_Sounder_Location);
                    break;
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\combined-sounder-detector-with-beacon.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Dual_Sounder_Beacon_Location);
                    break;
                case DeviceTypeSettings.DualIOUnit:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\io-unit with arrows.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_IO_Unit_Location);
                    break;
                case DeviceTypeSettings.InfoSingleIOUnit:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\information-device.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Info_Device_Location);
                    break;
                case DeviceTypeSettings.InfoCallpoint:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\callpoint-white.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Info_Callpoint_Location);
                    break;
                case DeviceTypeSettings.InfoSounderBeacon:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\info-sounder-with-beacon-blue.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_Info_Sounder_Beacon_Location);
                    break;
                case DeviceTypeSettings.SmartDoor:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\smartdoor_black_render.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_SmartDoor_Location);
                    break;
                case DeviceTypeSettings.RemoteIndicator:
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\rim_white_render.png";
                    LocationText.SetString(QuadeTo.Properties.Resources.Device_RemoteIndicator_Location);
                    break;
            }
        }

        /// <summary>
        /// Copies another instance's state; the DefaultValues struct is copied by value, so later
        /// property sets on either object do not reach the other's fields. A null argument throws,
        /// and TheConfig stays null.
        /// </summary>
        public DefaultSettings(DefaultSettings _settings)
        {
            _defaults = _settings.Defaults;
            _RowHeight = _settings._RowHeight;
            _DataDescription = _settings._DataDescription;
            _DeviceIconPath = _settings._DeviceIconPath;
            // Built as a new object so the two settings instances never hold the same
            // StructuredText.
            _LocationText = new StructuredText(_settings._LocationText);
        }

        /// <summary>
        /// Like the device-type constructor but with caller-chosen detection, smoke and heat
        /// values; it sets no icon path or location text.
        /// </summary>
        public DefaultSettings(DeviceTypeSettings _dev, DetectionTypes _det, SmokeSettings _smoke, HeatSettings _heat)
        {
            DeviceInstance instance = new DeviceInstance();
            TheConfig = instance.GetConfig();

            TELLERA_System.TELLERA_System_Structure.Zone fireZoneProto = TheConfig.Zones.List.Where(zone => zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire && zone.ID == 0).FirstOrDefault();

            TELLERA_System.TELLERA_System_Structure.Zone infoZoneProto = TheConfig.Zones.List.Where(zone => zone.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info && zone.ID == 0).FirstOrDefault();

            // Only detection, smoke and heat come from the arguments; every other value matches
            // the device-type constructor's start, including BeaconFlash NA.
            _defaults = new DefaultValues()
            {
                DeviceType = _dev,
                DetectionType = _det,
                FireZone = fireZoneProto,
                InfoZone = infoZoneProto,
                SmokeSetting = _smoke,
                HeatSetting = _heat,
                OutputType = Output.OutputType.Output_Sounder,
                AudioVisualType = AudibleVisualType.SounderBeacon,
                SounderVolume = VolumeType.High,
                SelfSoundMode = EnableDisableSettings.Disabled,
                StandAloneTone = new ToneSetting(ToneSettings.Tone5),
                IndivSounderDelay = EnableDisableSettings.Disabled,
                IndivBeaconDelay = EnableDisableSettings.Disabled,
                BeaconFlash = VAD.NA,
                IS3218Mode = EnableDisableSettings.Disabled,
                BodyColour = Colours.BLACK,
                MCPBodyColour = Colours.RED,
                TimedRelease = EnableDisableSettings.Disabled,
                ReleaseMonitor = EnableDisableSettings.Disabled,
                Input1Type = InputFireInfoType.Fire,
                Input2Type = InputFireInfoType.Fire,
                Input1Latching = InputLatchingType.Latching,
                Input2Latching = InputLatchingType.Latching,
                Output1Type = FireFaultType.AnyFire,
                Output2Type = FireFaultType.AnyFire,
                Output1Off = OutputOffType.ResetEvent,
                Output2Off = OutputOffType.ResetEvent,
                Output1Delay = EnableDisableSettings.Disabled,
                Output2Delay = EnableDisableSettings.Disabled
            };

            // Per-type adjustments: both white-beacon types get White, InfoSounderBeacon gets
            // Blue, Callpoint gets a RED BodyColour and SmartDoor is set to BLACK, the value it
            // already holds. MCPBodyColour stays RED for every type.
            switch(_dev)
            {
                case DeviceTypeSettings.SounderBeacon:
                    _defaults.BeaconFlash = VAD.White;
                    break;
                case DeviceTypeSettings.InfoSounderBeacon:
                    _defaults.BeaconFlash = VAD.Blue;
                    break;
                case DeviceTypeSettings.DualDetectorSounderBeacon:
                    _defaults.BeaconFlash = VAD.White;
                    break;
                case DeviceTypeSettings.Callpoint:
                    _defaults.BodyColour = Colours.RED;
                    break;
                case DeviceTypeSettings.SmartDoor:
                    _defaults.BodyColour = Colours.BLACK;
                    break;
                default:
                    break;
            }
        }

        //Structs

        public struct DefaultValues
        {
            /// <summary>
            /// Plain data holder for every per-device default; as a struct it is copied whenever it
            /// is assigned, passed or returned from the Defaults property.
            /// </summary>
            public DeviceTypeSetting DeviceType;
            public DetectionTypeSetting DetectionType;
            /// <summary>
            /// Either a zone built by reflection or the configuration's zone with ID 0, and the
            /// default value when the configuration has no such zone.
            /// </summary>
            public TELLERA_System.TELLERA_System_Structure.Zone FireZone;
            public TELLERA_System.TELLERA_System_Structure.Zone InfoZone;
            public SmokeSetting SmokeSetting;
            public HeatSetting HeatSetting;
            public Output.OutputType OutputType;
            public AudibleVisualTypeSetting AudioVisualType;
            public VolumeTypeSetting SounderVolume;
            public EnableDisableSetting SelfSoundMode;
            public ToneSetting StandAloneTone;
            public EnableDisableSetting IndivSounderDelay;
            public EnableDisableSetting IndivBeaconDelay;
            public VADSetting BeaconFlash;
            public EnableDisableSetting IS3218Mode;
            public ColourSetting BodyColour;
            public ColourSetting MCPBodyColour;
            public EnableDisableSetting TimedRelease;
            public EnableDisableSetting ReleaseMonitor;
            public InputFireInfoTypeSetting Input1Type;
            public InputFireInfoTypeSetting Input2Type;
            public InputLatchingTypeSetting Input1Latching;
            public InputLatchingTypeSetting Input2Latching;
            public FireFaultTypeSetting Output1Type;
            public FireFaultTypeSetting Output2Type;
            public OutputOffTypeSetting Output1Off;
            public OutputOffTypeSetting Output2Off;
            public EnableDisableSetting Output1Delay;
            public EnableDisableSetting Output2Delay;
        }
    }

    /// <summary>
    /// Registers the class with resource keys for its display name and default location text; the
    /// numeric arguments are read by the attribute's own code.
    /// </summary>
    [TELLERADevice("Device_Callpoint_Name", "Device_Callpoint_Location", 1, 1, 0)]
    class Callpoint : TELLERABasicDevice
    {

        /// <summary>
        /// Set through the field, bypassing the setter, so icon, alternate type and _SKU_Number are
        /// only filled once a constructor assigns BodyColour through the property, which each
        /// constructor here does.
        /// </summary>
        private ColourSetting _BodyColour = Colours.RED;

        public ColourSetting BodyColour
        {
            get { return _BodyColour; }
            set
            {
                _BodyColour = value;
                // Every colour other than BLUE, including RED and BLACK, selects the standard
                // callpoint icon, the Callpoint alternate type and the first _SKU_Number; only
                // BLUE selects the other icon, CallPointBlue and the second _SKU_Number.
                if (_BodyColour.Value != Colours.BLUE)
                {
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\callpoint.png";
                    DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
                    AlternateDeviceType = DeviceTypeSettings.Callpoint;
                    _SKU_Number = "SC-51-0100-0001-99";
                }
                else
                {
                    DeviceIconPath = "pack://application:,,,/Graphics\\Device Icons\\Hausalarm.png";
                    DeviceIcon = new BitmapImage(new Uri(DeviceIconPath));
                    AlternateDeviceType = DeviceTypeSettings.CallPointBlue;
                    _SKU_Number = "SC-51-0300-0001-04";
                }
                // Freeze makes the WPF bitmap read-only so it can be shared across threads; it
                // runs after either branch because both create a new DeviceIcon.
                DeviceIcon.Freeze();
            }
        }

        /// <summary>
        /// Records which callpoint variant the body colour selected, while DeviceType stays
        /// Callpoint in every constructor; each BodyColour assignment overwrites it.
        /// </summary>
        private DeviceTypeSetting _AlternateDeviceType = DeviceTypeSettings.Callpoint;

        public DeviceTypeSetting AlternateDeviceType
        {
            get { return _AlternateDeviceType; }
            set { _AlternateDeviceType = value; }
        }
        

        /// <summary>
        /// Takes zone and colour from the inherited DeviceDefaults; the colour is wrapped in a new
        /// ColourSetting and assigned last so the setter picks icon, alternate type and
        /// _SKU_Number.
        /// </summary>
        public Callpoint() : base()
        {
            this.DeviceType = new DeviceTypeSetting(DeviceTypeSettings.Callpoint);
            // Replaces the base device's first input slot with the callpoint input type, so Inputs
            // must already have a slot at index 0.
            Inputs[0] = new Input_Callpoint();
            this.SetupDefaultLocation();

            // Callpoints can only be placed in fire zones.
            this.PossibleZoneTypes = new List<FireInfoType>
            {
                CaldaTia.FireInfoType.Fire
            };

            this.InZoneID = DeviceDefaults.FireZone;

            this.PointAllocations = "1000";
            this.BodyColour = new ColourSetting(DeviceDefaults.MCPBodyColour.Value);

        }

        /// <summary>
        /// Same setup as the parameterless constructor except for the colour; the zone still comes
        /// from DeviceDefaults, not from the settings passed in.
        /// </summary>
        public Callpoint(DefaultSettings defaults)
        {
            this.DeviceType = new DeviceTypeSetting(DeviceTypeSettings.Callpoint);
            Inputs[0] = new Input_Callpoint();
            this.SetupDefaultLocation();
            
            this.PossibleZoneTypes = new List<FireInfoType>
            {
                CaldaTia.FireInfoType.Fire
            };

            this.InZoneID = DeviceDefaults.FireZone;

            this.PointAllocations = "1000";

            // Uses the given settings' MCPBodyColour, so a settings object whose MCPBodyColour is
            // BLUE yields the blue variant; null settings fall back to RED and the standard
            // variant.
            if(defaults != null)
            {
                BodyColour = defaults.MCPBodyColour;
            }
            else
            {
                BodyColour = Colours.RED;
            }
        }

        /// <summary>
        /// Picks the variant from a device-type value: CallPointBlue gives a BLUE body and, through
        /// the setter, the blue icon and CallPointBlue alternate type; Callpoint and every other
        /// value give RED.
        /// </summary>
        public Callpoint(DeviceTypeSettings devtype) : base()
        {
            this.DeviceType = new DeviceTypeSetting(DeviceTypeSettings.Callpoint);
            Inputs[0] = new Input_Callpoint();
            this.SetupDefaultLocation();

            this.PossibleZoneTypes = new List<FireInfoType>
            {
                CaldaTia.FireInfoType.Fire
            };

            this.InZoneID = DeviceDefaults.FireZone;

            this.PointAllocations = "1000";

            switch (devtype)
            {
                case DeviceTypeSettings.Callpoint:
                    BodyColour = Colours.RED;
                    break;
                case DeviceTypeSettings.CallPointBlue:
                    BodyColour = Colours.BLUE;
                    break;
                default:
                    BodyColour = Colours.RED;
                    break;
            }
        }

        protected override void WriteXMLDetails(XmlTextWriter XMLOutput, string FilePath)
        {
            // Saves the body colour as its Colours member name, which ImportDetailsFromXML parses
            // back; if Value is not a named Colours member, GetName returns null and the ToString
            // call throws.
            XMLOutput.WriteAttributeString("Colour", System.Enum.GetName(typeof(Colours), BodyColour.Value).ToString());
            //base - only clear way to insert into middle of these
            base.WriteXMLDetails(XMLOutput, FilePath);
        }

        public override void ImportDetailsFromXML(QuadeTo.Configuration TheConfig, System.Xml.XmlTextReader XMLInput)
        {
            // Read from the reader's current position before base receives the reader.
            String stringvalue = XMLInput.GetAttribute("Colour");
            // A missing attribute keeps the colour set by the constructor. A present one goes
            // through Enum.Parse, which is case-sensitive and throws on unknown names, then
            // through the BodyColour setter, so "BLUE" switches icon, alternate type and
            // _SKU_Number to the blue variant.
            if (stringvalue != null)
                this.BodyColour = (Colours)Enum.Parse(typeof(Colours), stringvalue);
            //base - only clear way to insert into middle of these
            base.ImportDetailsFromXML(TheConfig, XMLInput);
        }
    }
}
