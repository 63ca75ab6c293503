using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using SELTETIA;
using System.Windows;
using TELLERA_System.TELLERA_System_Structure;

namespace CaldaTia
{
    /// <summary>
    /// The settings new devices start with (the "Set device defaults" dialog, kept as
    /// Form1.DeviceDefaults). Device classes read them through the static properties, most with
    /// `using static CaldaTia.DeviceDefaults`.
    /// </summary>
    public static class DeviceDefaults
    {
        /// <summary>
        /// This is made on the first read of Current while no main form defaults exist, then kept.
        /// Edits made to it are not carried over to the main form's defaults.
        /// </summary>
        private static DefaultSettings _BuiltIn;

        /// <summary>
        /// The main form's defaults; the built-in ones while there is no main form.
        /// </summary>
        public static DefaultSettings Current
        {
            // A main form whose DeviceDefaults is null also falls back to the built-in settings.
            get { return QuadeTo.Form1.TheForm1?.DeviceDefaults ?? (_BuiltIn ??= new DefaultSettings()); }
        }

        /// <summary>
        /// Each property reads Current afresh, so a device built after the defaults change sees the
        /// new values.
        /// </summary>
        public static Zone FireZone { get { return Current.FireZone; } }
        public static Zone InfoZone { get { return Current.InfoZone; } }
        public static DetectionTypeSetting DetectionType { get { return Current.DetectionType; } }
        public static SmokeSetting SmokeSetting { get { return Current.SmokeSetting; } }
        public static HeatSetting HeatSetting { get { return Current.HeatSetting; } }
        public static AudibleVisualTypeSetting AudioVisualType { get { return Current.AudioVisualType; } }
        public static VolumeTypeSetting SounderVolume { get { return Current.SounderVolume; } }
        public static EnableDisableSetting SelfSoundMode { get { return Current.SelfSoundMode; } }
        public static ToneSetting StandAloneTone { get { return Current.StandAloneTone; } }
        public static EnableDisableSetting IndivSounderDelay { get { return Current.IndivSounderDelay; } }
        public static EnableDisableSetting IndivBeaconDelay { get { return Current.IndivBeaconDelay; } }
        public static VADSetting BeaconFlash { get { return Current.BeaconFlash; } }
        public static ColourSetting MCPBodyColour { get { return Current.MCPBodyColour; } }
        public static FireFaultTypeSetting Output1Type { get { return Current.Output1Type; } }
        public static FireFaultTypeSetting Output2Type { get { return Current.Output2Type; } }
    }

    public class MountingSetting : BasicDescriptionLookup<Mounting>
    {
        /// <summary>
        /// Wall and ceiling for the sounder beacons; none for other devices.
        /// </summary>
        public static List<ValueClass> MountingChoices(TELLERABasicDevice dev)
        {
            // The instance is made only for its Setup call, so the descriptions are in place
            // before the static Choices is read.
            new MountingSetting();
            List<ValueClass> retval = new List<ValueClass>();
            // Every other device type gets an empty list, and N/A is never offered.
            switch (dev.DeviceType.Value)
            {
                case DeviceTypeSettings.SounderBeacon:
                case DeviceTypeSettings.InfoSounderBeacon:
                    retval = Choices.Where(choice => choice.Value == (int)Mounting.Wall || choice.Value == (int)Mounting.Ceiling).ToList();
                    break;
            }
            return retval;
        }

        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { Mounting.Wall, "Wall" },
                    { Mounting.Ceiling, "Ceiling" },
                    { Mounting.NA, "N/A" },
                };
            }
        }

        public MountingSetting()
        {
            Setup();
            _Value = Mounting.Wall;
        }

        public MountingSetting(Mounting Val)
        {
            Setup();
            // Enum.IsDefined catches numbers cast to Mounting that name no member, which throw
            // instead of being stored.
            if (!Enum.IsDefined(typeof(Mounting), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Through this conversion an undefined value throws at the assignment.
        /// </summary>
        public static implicit operator MountingSetting(Mounting Val)
        {
            return new MountingSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // AddedItems is empty when the selection is cleared, and the value then stays as it
            // was.
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (Mounting)valueClass.Value;
            }
        }
    }


    public class VoltageSetting : BasicDescriptionLookup<Voltages>
    {
        /// <summary>
        /// 230 V and 24 V for the range extender; none for other devices.
        /// </summary>
        public static List<ValueClass> VoltageChoices(TELLERABasicDevice dev)
        {
            new VoltageSetting();
            // This tests the runtime type, so any class derived from RangeExtender gets the same
            // choices.
            if (dev is RangeExtender)
                return Choices.Where(choice => choice.Value == (int)Voltages.V230 || choice.Value == (int)Voltages.V24).ToList();
            return new List<ValueClass>();
        }

        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { Voltages.V230, "Voltages_V230" },
                    { Voltages.V24, "Voltages_V24" },
                    { Voltages.NA, "Voltages_NA" },
                };
            }
        }

        public VoltageSetting()
        {
            Setup();
            _Value = Voltages.V230;
        }

        public VoltageSetting(Voltages Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(Voltages), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator VoltageSetting(Voltages Val)
        {
            return new VoltageSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (Voltages)valueClass.Value;
            }
        }
    }


    /// <summary>
    /// Firmware version and identity of the panel or of a device, as read from it.
    /// </summary>
    public class VersionValues
    {
        public uint VersionMajor;
        public uint VersionMinor;
        public uint VersionHotFix;
        public uint VersionBuildNumber;
        public uint IntSPTVersionMajor;
        public uint IntSPTVersionMinor;
        public uint ExtSPTVersionMajor;
        public uint ExtSPTVersionMinor;
        /// <summary>
        /// PanelName and PanelIdent start empty, not null.
        /// </summary>
        public string PanelName = "";
        public string PanelIdent = "";
        public PanelTypeSettings PanelType;
        public PanelBrandSettings PanelBrand;
        public PanelCompatibilitySettings Compatibility;
        public FirmwareLevelType FirmwareLevel;

        /// <summary>
        /// "major.minor.hotfix.build", e.g. "6.1.0.123".
        /// </summary>
        public string VersionNumber
        {
            get { return VersionMajor + "." + VersionMinor + "." + VersionHotFix + "." + VersionBuildNumber; }
        }
    }

    /// <summary>
    /// A device's version reply: the version and the device it came from.
    /// </summary>
    public class DeviceVersionValues : VersionValues
    {
        public uint TheAddress;
        public TalvoMex.CIEComms.DomainCodes TheDomain;
    }

    /// <summary>
    /// One zone or device a remote indicator can follow, as a row of its check list.
    /// </summary>
    public class RIMIndicatorData : INotifyPropertyChanged
    {
        public enum RIMIndicationType
        {
            Zone_Type,
            Addr_Type
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private string _Name;
        private int _Address;
        private bool _IsChecked;
        private bool _IsEnabled = true;
        private bool _HasChanged;
        private Visibility _IsVisible = Visibility.Visible;
        private RIMIndicationType _Type;

        /// <summary>
        /// Fields are set directly, so construction raises no PropertyChanged and leaves HasChanged
        /// false.
        /// </summary>
        public RIMIndicatorData(string name, int address, bool isChecked, RIMIndicationType type)
        {
            _Name = name;
            _Address = address;
            _IsChecked = isChecked;
            _Type = type;
        }

        /// <summary>
        /// These setters raise PropertyChanged on every assignment, whether or not the value is
        /// equal.
        /// </summary>
        public string Name { get { return _Name; } set { _Name = value; OnPropertyChanged(nameof(Name)); } }
        public int Address { get { return _Address; } set { _Address = value; OnPropertyChanged(nameof(Address)); } }

        /// <summary>
        /// Changing it marks the row as changed.
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                // Only a real change sets HasChanged. Setting the old value back does not clear
                // it; only assigning HasChanged does.
                if (_IsChecked != value)
                    HasChanged = true;
                _IsChecked = value;
                OnPropertyChanged(nameof(IsChecked));
            }
        }

        public bool IsEnabled { get { return _IsEnabled; } set { _IsEnabled = value; OnPropertyChanged(nameof(IsEnabled)); } }
        public bool HasChanged { get { return _HasChanged; } set { _HasChanged = value; OnPropertyChanged(nameof(HasChanged)); } }
        public Visibility IsVisible { get { return _IsVisible; } set { _IsVisible = value; OnPropertyChanged(nameof(IsVisible)); } }
        public RIMIndicationType Type { get { return _Type; } set { _Type = value; OnPropertyChanged(nameof(Type)); } }

        private void OnPropertyChanged(string name)
        {
            // With no subscriber the event is null and nothing is raised.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }

    /// <summary>
    /// The data context of the device editor's controls: the device being edited.
    /// </summary>
    public class DeviceEditorData
    {
        public TELLERABasicDevice Device { get; set; }
    }
}
