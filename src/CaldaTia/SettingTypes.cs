using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SELTETIA;

namespace CaldaTia
{
    public class EnableDisableSetting : BasicDescriptionLookup<EnableDisableSettings>
    {
        /// <summary>
        /// The two plain choices, Disabled and Enabled, as the same items Choices holds.
        /// </summary>
        public static List<ValueClass> EnableOrDisableChoices
        {
            get
            {
                // This is made only for its Setup call, so the descriptions exist before the
                // static Choices is read.
                new EnableDisableSetting();
                // Timed, Zonal, Partial and NotInUse are left out. ToList gives a new list, so
                // callers may add or remove items without changing Choices.
                return Choices.Where(choice => choice.Value == (int)EnableDisableSettings.Disabled || choice.Value == (int)EnableDisableSettings.Enabled).ToList();
            }
        }

        /// <summary>
        /// True gives Enabled and false gives Disabled. No bool yields the other four values.
        /// </summary>
        public static explicit operator EnableDisableSetting(bool Val)
        {
            return new EnableDisableSetting(Val ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
        }

        /// <summary>
        /// True only for Enabled.
        /// </summary>
        public static implicit operator bool(EnableDisableSetting Val)
        {
            // Timed, Zonal, Partial and NotInUse all read as false. A null setting throws
            // NullReferenceException rather than giving false.
            return Val.Value == EnableDisableSettings.Enabled;
        }

        /// <summary>
        /// For a CheckBox: checked is Enabled.
        /// </summary>
        public void OnClick(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, so an indeterminate (null) box counts as Disabled. The sender
            // must be a CheckBox or the cast throws.
            _Value = ((CheckBox)sender).IsChecked == true ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled;
        }

        public override string ToString()
        {
            // This gives the member name, such as "Enabled", not the localized description.
            return _Value.ToString();
        }

        /// <summary>
        /// Entries are added only while Descriptions is null, so later calls keep the entries
        /// already there.
        /// </summary>
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { EnableDisableSettings.Disabled, "SystemOptions_Disabled" },
                    { EnableDisableSettings.Enabled, "SystemOptions_Enabled" },
                    { EnableDisableSettings.Timed, "SystemOptions_Timed" },
                    { EnableDisableSettings.Zonal, "SystemOptions_Zonal" },
                    { EnableDisableSettings.Partial, "SystemOptions_Partial" },
                    { EnableDisableSettings.NotInUse, "SystemOptions_NotInUse" },
                };
            }
        }

        public EnableDisableSetting()
        {
            Setup();
            _Value = EnableDisableSettings.Disabled;
        }

        public EnableDisableSetting(EnableDisableSettings Val)
        {
            Setup();
            // Enum.IsDefined rejects any number cast to the enum that names no member. Every enum
            // constructor here except AlertFaultTypeSetting's and Fault's has the same check.
            if (!Enum.IsDefined(typeof(EnableDisableSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator EnableDisableSetting(EnableDisableSettings Val)
        {
            return new EnableDisableSetting(Val);
        }

        /// <summary>
        /// The cast alone accepts any int. The constructor then throws TELLERAError for numbers
        /// that name no member, so an out-of-range int is never stored.
        /// </summary>
        public static implicit operator EnableDisableSetting(int Val)
        {
            return new EnableDisableSetting((EnableDisableSettings)Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty AddedItems, as when the selection is cleared, leaves the value unchanged.
            if (e.AddedItems.Count > 0)
            {
                // Items must be ValueClass; anything else in the list makes the cast throw.
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (EnableDisableSettings)valueClass.Value;
            }
        }
    }

    public class VADSetting : BasicDescriptionLookup<VAD>
    {
        /// <summary>
        /// The beacon colours a device type offers: blue for the information sounder beacon,
        /// white and red for the others.
        /// </summary>
        public static List<ValueClass> VADChoices(DeviceTypeSetting DeviceType)
        {
            // This is made only for its Setup call, as in EnableOrDisableChoices.
            new VADSetting();
            // Only the information sounder beacon gets Blue. Every other type, beacon or not, gets
            // White and Red, and no type is offered NA.
            if (DeviceType.Value == DeviceTypeSettings.InfoSounderBeacon)
                return Choices.Where(choice => choice.Value == (int)VAD.Blue).ToList();
            return Choices.Where(choice => choice.Value == (int)VAD.White || choice.Value == (int)VAD.Red).ToList();
        }

        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { VAD.NA, "VAD_NA" },
                    { VAD.White, "VAD_White" },
                    { VAD.Red, "VAD_Red" },
                    { VAD.Blue, "VAD_Blue" },
                };
            }
        }

        public VADSetting()
        {
            Setup();
            // New settings start at NA, which VADChoices never offers.
            _Value = VAD.NA;
        }

        public VADSetting(VAD Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(VAD), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator VADSetting(VAD Val)
        {
            return new VADSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (VAD)valueClass.Value;
            }
        }
    }

    public class CommsSetting : BasicDescriptionLookup<CommsSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { CommsSettings.NotUsed, "Communications_NotUsed" },
                    { CommsSettings.Internal, "Communications_Internal" },
                    { CommsSettings.ExternalSerial, "Communications_ExternalSerial" },
                    { CommsSettings.ExternalHardWired, "Communications_ExternalHardwired" },
                };
            }
        }

        public CommsSetting()
        {
            Setup();
            _Value = CommsSettings.NotUsed;
        }

        public CommsSetting(CommsSettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(CommsSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator CommsSetting(CommsSettings Val)
        {
            return new CommsSetting(Val);
        }

        /// <summary>
        /// As with the EnableDisableSetting int conversion, numbers that name no member throw.
        /// </summary>
        public static implicit operator CommsSetting(int Val)
        {
            return new CommsSetting((CommsSettings)Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (CommsSettings)valueClass.Value;
            }
        }
    }

    public class OutputOffTypeSetting : BasicDescriptionLookup<OutputOffType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { OutputOffType.ResetEvent, "Reset" },
                    { OutputOffType.SilenceEvent, "Silence" },
                };
            }
        }

        public OutputOffTypeSetting()
        {
            Setup();
            _Value = OutputOffType.ResetEvent;
        }

        public OutputOffTypeSetting(OutputOffType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(OutputOffType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator OutputOffTypeSetting(OutputOffType Val)
        {
            return new OutputOffTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (OutputOffType)valueClass.Value;
            }
        }
    }

    public class FireFaultTypeSetting : BasicDescriptionLookup<FireFaultType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { FireFaultType.AnyFire, "Any Fire" },
                    { FireFaultType.AnyFault, "Any Fault" },
                    { FireFaultType.AnyCallPoint, "Any Call Point" },
                    { FireFaultType.AnyDetector, "Any Detector" },
                };
            }
        }

        public FireFaultTypeSetting()
        {
            Setup();
            _Value = FireFaultType.AnyFire;
        }

        public FireFaultTypeSetting(FireFaultType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(FireFaultType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator FireFaultTypeSetting(FireFaultType Val)
        {
            return new FireFaultTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (FireFaultType)valueClass.Value;
            }
        }
    }

    public class AlertFaultTypeSetting : BasicDescriptionLookup<AlertFaultType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { AlertFaultType.AnyAlert, "Any Alert" },
                    { AlertFaultType.AnyFault, "Any Fault" },
                };
            }
        }

        public AlertFaultTypeSetting()
        {
            Setup();
            // AnyAlert is both the default and the fallback in the constructor below.
            _Value = AlertFaultType.AnyAlert;
        }

        public AlertFaultTypeSetting(AlertFaultType Val)
        {
            Setup();
            // The fire output handlers pass every FireFaultType here; Any Call Point and Any
            // Detector have no alert counterpart and become the default, Any Alert.
            if (!Enum.IsDefined(typeof(FireFaultType), (FireFaultType)Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            // A number that AlertFaultType defines keeps that alert meaning; any other becomes
            // AnyAlert. The check above is against FireFaultType, so an AlertFaultType member
            // whose number FireFaultType does not define throws instead.
            _Value = Enum.IsDefined(typeof(AlertFaultType), Val) ? Val : AlertFaultType.AnyAlert;
        }

        public static implicit operator AlertFaultTypeSetting(AlertFaultType Val)
        {
            return new AlertFaultTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (AlertFaultType)valueClass.Value;
            }
        }
    }

    public class SounderOperationTypeSetting : BasicDescriptionLookup<SounderOperationType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { SounderOperationType.Global, "SystemOptions_Global" },
                    { SounderOperationType.Zonal, "SystemOptions_Zonal" },
                    { SounderOperationType.TwoStage, "SystemOptions_TwoStage" },
                };
            }
        }

        public SounderOperationTypeSetting()
        {
            Setup();
            _Value = SounderOperationType.Global;
        }

        public SounderOperationTypeSetting(SounderOperationType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(SounderOperationType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator SounderOperationTypeSetting(SounderOperationType Val)
        {
            return new SounderOperationTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (SounderOperationType)valueClass.Value;
            }
        }
    }

    public class SounderDurationTypeSetting : BasicDescriptionLookup<SounderDurationType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { SounderDurationType.Mins30, "SystemOptions_30Min" },
                    { SounderDurationType.Continuous, "SystemOptions_Continuous" },
                };
            }
        }

        public SounderDurationTypeSetting()
        {
            Setup();
            _Value = SounderDurationType.Mins30;
        }

        public SounderDurationTypeSetting(SounderDurationType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(SounderDurationType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator SounderDurationTypeSetting(SounderDurationType Val)
        {
            return new SounderDurationTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (SounderDurationType)valueClass.Value;
            }
        }
    }

    public class PinModeTypeSetting : BasicDescriptionLookup<PinModeType>
    {
        /// <summary>
        /// The modes a user can pick; Normal and AdvNorm are other names for the wire values.
        /// </summary>
        public static List<ValueClass> ValidChoices
        {
            get
            {
                // This is made only for its Setup call, as in EnableOrDisableChoices.
                new PinModeTypeSetting();
                // Unlike the other choice lists here, Choices is returned unfiltered.
                return Choices;
            }
        }

        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { PinModeType.NoMode, "PinMode_NoMode" },
                    { PinModeType.Basic, "PinMode_Basic" },
                    { PinModeType.Advanced, "PinMode_Advanced" },
                };
            }
        }

        public PinModeTypeSetting()
        {
            Setup();
            _Value = PinModeType.NoMode;
        }

        public PinModeTypeSetting(PinModeType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(PinModeType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator PinModeTypeSetting(PinModeType Val)
        {
            return new PinModeTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (PinModeType)valueClass.Value;
            }
        }
    }

    public class CoincidenceTypeSetting : BasicDescriptionLookup<CoincidenceType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { CoincidenceType.Off, "SystemOptions_CoincOff" },
                    { CoincidenceType.AnyTwoDevices, "SystemOptions_CoincAnyTwo" },
                    { CoincidenceType.AnyTwoInAZone, "SystemOptions_CoincTwoZone" },
                };
            }
        }

        public CoincidenceTypeSetting()
        {
            Setup();
            _Value = CoincidenceType.Off;
        }

        public CoincidenceTypeSetting(CoincidenceType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(CoincidenceType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator CoincidenceTypeSetting(CoincidenceType Val)
        {
            return new CoincidenceTypeSetting(Val);
        }

        /// <summary>
        /// As with the EnableDisableSetting int conversion, numbers that name no member throw.
        /// </summary>
        public static implicit operator CoincidenceTypeSetting(int Val)
        {
            return new CoincidenceTypeSetting((CoincidenceType)Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (CoincidenceType)valueClass.Value;
            }
        }
    }

    public class ZoneMonitorPanelTypeSetting : BasicDescriptionLookup<ZoneMonitorPanelType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { ZoneMonitorPanelType.Conventional, "SystemOptions_Conventional" },
                    { ZoneMonitorPanelType.Addressable, "SystemOptions_Addressable" },
                };
            }
        }

        public ZoneMonitorPanelTypeSetting()
        {
            Setup();
            _Value = ZoneMonitorPanelType.Conventional;
        }

        public ZoneMonitorPanelTypeSetting(ZoneMonitorPanelType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(ZoneMonitorPanelType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator ZoneMonitorPanelTypeSetting(ZoneMonitorPanelType Val)
        {
            return new ZoneMonitorPanelTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (ZoneMonitorPanelType)valueClass.Value;
            }
        }
    }

    public class ZoneMonitorAutoSoundTypeSetting : BasicDescriptionLookup<ZoneMonitorAutoSoundType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { ZoneMonitorAutoSoundType.FireInputOnly, "SystemOptions_FireOnly" },
                    { ZoneMonitorAutoSoundType.FireAndWireless, "SystemOptions_FireDevices" },
                };
            }
        }

        public ZoneMonitorAutoSoundTypeSetting()
        {
            Setup();
            _Value = ZoneMonitorAutoSoundType.FireInputOnly;
        }

        public ZoneMonitorAutoSoundTypeSetting(ZoneMonitorAutoSoundType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(ZoneMonitorAutoSoundType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator ZoneMonitorAutoSoundTypeSetting(ZoneMonitorAutoSoundType Val)
        {
            return new ZoneMonitorAutoSoundTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (ZoneMonitorAutoSoundType)valueClass.Value;
            }
        }
    }

    public class ZoneMonitorAutoOffTypeSetting : BasicDescriptionLookup<ZoneMonitorAutoOffType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { ZoneMonitorAutoOffType.OnReset, "SystemOptions_OnReset" },
                    { ZoneMonitorAutoOffType.OnFireClear, "SystemOptions_OnFireClear" },
                };
            }
        }

        public ZoneMonitorAutoOffTypeSetting()
        {
            Setup();
            _Value = ZoneMonitorAutoOffType.OnReset;
        }

        public ZoneMonitorAutoOffTypeSetting(ZoneMonitorAutoOffType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(ZoneMonitorAutoOffType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator ZoneMonitorAutoOffTypeSetting(ZoneMonitorAutoOffType Val)
        {
            return new ZoneMonitorAutoOffTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (ZoneMonitorAutoOffType)valueClass.Value;
            }
        }
    }

    public class ZoneMonitorPanelLEDTypeSetting : BasicDescriptionLookup<ZoneMonitorPanelLEDType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                // Off and On share the Disabled and Enabled description keys of
                // EnableDisableSetting.
                Descriptions = new()
                {
                    { ZoneMonitorPanelLEDType.Off, "SystemOptions_Disabled" },
                    { ZoneMonitorPanelLEDType.On, "SystemOptions_Enabled" },
                };
            }
        }

        public ZoneMonitorPanelLEDTypeSetting()
        {
            Setup();
            _Value = ZoneMonitorPanelLEDType.Off;
        }

        public ZoneMonitorPanelLEDTypeSetting(ZoneMonitorPanelLEDType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(ZoneMonitorPanelLEDType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator ZoneMonitorPanelLEDTypeSetting(ZoneMonitorPanelLEDType Val)
        {
            return new ZoneMonitorPanelLEDTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (ZoneMonitorPanelLEDType)valueClass.Value;
            }
        }
    }

    public class DaylightSavingModeTypeSetting : BasicDescriptionLookup<DaylightSavingModeType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { DaylightSavingModeType.Off, "Off" },
                    { DaylightSavingModeType.On, "On" },
                    { DaylightSavingModeType.Auto, "Auto" },
                };
            }
        }

        public DaylightSavingModeTypeSetting()
        {
            Setup();
            _Value = DaylightSavingModeType.Off;
        }

        public DaylightSavingModeTypeSetting(DaylightSavingModeType Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(DaylightSavingModeType), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator DaylightSavingModeTypeSetting(DaylightSavingModeType Val)
        {
            return new DaylightSavingModeTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (DaylightSavingModeType)valueClass.Value;
            }
        }
    }

    public class PanelTypeSetting : BasicDescriptionLookup<PanelTypeSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { PanelTypeSettings.SmartCellCIE, "PanelTypeSettingsSmartCellCIE" },
                    { PanelTypeSettings.WirelessZoneMonitor, "PanelTypeSettingsWirelessZoneMonitor" },
                    { PanelTypeSettings.ValueZoneMonitor, "PanelTypeSettingsValueZoneMonitor" },
                };
            }
        }

        public PanelTypeSetting()
        {
            Setup();
            _Value = PanelTypeSettings.SmartCellCIE;
        }

        public PanelTypeSetting(PanelTypeSettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(PanelTypeSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// From the text a file holds: the description (as written by CIE.WriteXMLDetails) or
        /// the member name.
        /// </summary>
        public PanelTypeSetting(string Text)
        {
            Setup();
            PanelTypeSettings found;
            // Enum.TryParse here is case-sensitive and also accepts a number such as "1".
            // IsDefined rejects numbers that name no member, and these fall through to the
            // description search.
            if (Enum.TryParse(Text, out found) && Enum.IsDefined(typeof(PanelTypeSettings), found))
            {
                _Value = found;
                return;
            }
            // Each key is tried by setting _Value and reading Description, which follows _Value.
            // The first match wins.
            foreach (PanelTypeSettings key in Descriptions.Keys)
            {
                _Value = key;
                // The test uses string ==, so it is exact and case-sensitive.
                if (Description == Text) return;
            }
            // This is reached when neither a member name nor a description matched. _Value then
            // holds the last key tried, but the throw leaves no object.
            throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
        }

        public static implicit operator PanelTypeSetting(PanelTypeSettings Val)
        {
            return new PanelTypeSetting(Val);
        }
    }

    public class PanelBrandSetting : BasicDescriptionLookup<PanelBrandSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { PanelBrandSettings.SmartCell, "PanelBrandSettingsSmartCell" },
                    { PanelBrandSettings.Nexus, "PanelBrandSettingsNexus" },
                };
            }
        }

        public PanelBrandSetting()
        {
            Setup();
            _Value = PanelBrandSettings.SmartCell;
        }

        public PanelBrandSetting(PanelBrandSettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(PanelBrandSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// From the text a file holds: the description (as written by CIE.WriteXMLDetails) or
        /// the member name.
        /// </summary>
        public PanelBrandSetting(string Text)
        {
            Setup();
            PanelBrandSettings found;
            // This parses as in PanelTypeSetting(string): a member name or number first, then the
            // descriptions.
            if (Enum.TryParse(Text, out found) && Enum.IsDefined(typeof(PanelBrandSettings), found))
            {
                _Value = found;
                return;
            }
            foreach (PanelBrandSettings key in Descriptions.Keys)
            {
                _Value = key;
                if (Description == Text) return;
            }
            throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
        }

        public static implicit operator PanelBrandSetting(PanelBrandSettings Val)
        {
            return new PanelBrandSetting(Val);
        }
    }

    public class PanelCompatibilitySetting : BasicDescriptionLookup<PanelCompatibilitySettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { PanelCompatibilitySettings.SmartCellStandard, "PanelCompatibilitySettingsSmartCellStandard" },
                };
            }
        }

        public PanelCompatibilitySetting()
        {
            Setup();
            _Value = PanelCompatibilitySettings.SmartCellStandard;
        }

        public PanelCompatibilitySetting(PanelCompatibilitySettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(PanelCompatibilitySettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// From the text a file holds: the description (as written by CIE.WriteXMLDetails) or
        /// the member name.
        /// </summary>
        public PanelCompatibilitySetting(string Text)
        {
            Setup();
            PanelCompatibilitySettings found;
            // This parses as in PanelTypeSetting(string): a member name or number first, then the
            // descriptions.
            if (Enum.TryParse(Text, out found) && Enum.IsDefined(typeof(PanelCompatibilitySettings), found))
            {
                _Value = found;
                return;
            }
            // Only SmartCellStandard has a description, so it is the only text this search can
            // match.
            foreach (PanelCompatibilitySettings key in Descriptions.Keys)
            {
                _Value = key;
                if (Description == Text) return;
            }
            throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
        }

        public static implicit operator PanelCompatibilitySetting(PanelCompatibilitySettings Val)
        {
            return new PanelCompatibilitySetting(Val);
        }
    }

    public class LanguageSetting : BasicDescriptionLookup<Languages>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { Languages.EN, "Languages_EN" },
                    { Languages.ES, "Languages_ES" },
                    { Languages.SV, "Languages_SV" },
                    { Languages.NL, "Languages_NL" },
                    { Languages.DE, "Languages_DE" },
                    { Languages.NN, "Languages_NN" },
                    { Languages.DA, "Languages_DA" },
                    { Languages.IT, "Languages_IT" },
                    { Languages.PL, "Languages_PL" },
                    { Languages.PT, "Languages_PT" },
                    { Languages.FI, "Languages_FI" },
                    { Languages.FR_BE, "Languages_FR_BE" },
                };
            }
        }

        public LanguageSetting()
        {
            Setup();
            _Value = Languages.EN;
        }

        public LanguageSetting(Languages Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(Languages), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator LanguageSetting(Languages Val)
        {
            return new LanguageSetting(Val);
        }
    }

    public class ARCSetting : BasicDescriptionLookup<ARCSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { ARCSettings.FireFaultReporting, "Communications_DefaultReporting" },
                    { ARCSettings.ExtendedReporting, "Communications_EventReporting" },
                };
            }
        }

        public ARCSetting()
        {
            Setup();
            _Value = ARCSettings.FireFaultReporting;
        }

        public ARCSetting(ARCSettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(ARCSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator ARCSetting(ARCSettings Val)
        {
            return new ARCSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (ARCSettings)valueClass.Value;
            }
        }
    }

    public class ChannelSelect : BasicDescriptionLookup<ChannelSelection>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { ChannelSelection.Auto, "Channels_Auto" },
                    { ChannelSelection.Manual, "Channels_Manual" },
                    { ChannelSelection.ChanScan, "Channels_Scan" },
                    { ChannelSelection.InUse, "Channels_In_Use" },
                };
            }
        }

        public ChannelSelect()
        {
            Setup();
            _Value = ChannelSelection.Auto;
        }

        public ChannelSelect(ChannelSelection Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(ChannelSelection), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator ChannelSelect(ChannelSelection Val)
        {
            return new ChannelSelect(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (ChannelSelection)valueClass.Value;
            }
        }
    }

    public class SignalState : BasicDescriptionLookup<SignalSetting>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { SignalSetting.Invalid, "SignalStrength_NoReading" },
                    { SignalSetting.Unknown, "SignalStrength_Unknown" },
                    { SignalSetting.Offline, "SignalStrength_Offline" },
                    { SignalSetting.LowSignal, "SignalStrength_Low" },
                    { SignalSetting.GoodSignal, "SignalStrength_Good" },
                };
            }
        }

        public SignalState()
        {
            Setup();
            // Unknown is the default, not Invalid.
            _Value = SignalSetting.Unknown;
        }

        public SignalState(SignalSetting Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(SignalSetting), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator SignalState(SignalSetting Val)
        {
            return new SignalState(Val);
        }
    }

    /// <summary>
    /// This uses its own enum with its own member names (Disable, Enable, Timed) and has none of
    /// EnableDisableSetting's bool conversions.
    /// </summary>
    public class EnableDisableControlSetting : BasicDescriptionLookup<EnableDisableControlSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { EnableDisableControlSettings.Disable, "SystemOptions_Disabled" },
                    { EnableDisableControlSettings.Enable, "SystemOptions_Enabled" },
                    { EnableDisableControlSettings.Timed, "SystemOptions_Timed" },
                };
            }
        }

        public EnableDisableControlSetting()
        {
            Setup();
            _Value = EnableDisableControlSettings.Disable;
        }

        public EnableDisableControlSetting(EnableDisableControlSettings Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(EnableDisableControlSettings), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator EnableDisableControlSetting(EnableDisableControlSettings Val)
        {
            return new EnableDisableControlSetting(Val);
        }
    }

    public class BrandSetting : BasicDescriptionLookup<Brand>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { Brand.Generic, "Generic" },
                    { Brand.TELLERA, "TELLERA" },
                    { Brand.TELTAVIO, "TELTAVIO" },
                };
            }
        }

        public BrandSetting()
        {
            Setup();
            _Value = Brand.Generic;
        }

        public BrandSetting(Brand Val)
        {
            Setup();
            if (!Enum.IsDefined(typeof(Brand), Val))
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator BrandSetting(Brand Val)
        {
            return new BrandSetting(Val);
        }
    }

    /// <summary>
    /// A device fault or state as the panel reports it, with its localized text.
    /// </summary>
    public class Fault : BasicDescriptionLookup<TELLERAFaults>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { TELLERAFaults.AllNormal, "FaultStateAllNormal" },
                    { TELLERAFaults.Uncommissioned, "FaultStateUnCommissioned" },
                    { TELLERAFaults.Alarm, "FaultStateAlarm" },
                    { TELLERAFaults.Prealarm, "FaultStatePreAlarm" },
                    { TELLERAFaults.Disabled, "FaultStateDisabled" },
                    { TELLERAFaults.InTest, "FaultStateInTest" },
                    { TELLERAFaults.BattMissing, "FaultStateBattMissing" },
                    { TELLERAFaults.BattLow, "FaultStateBattLow" },
                    { TELLERAFaults.BattWarning, "FaultStateBattWarning" },
                    { TELLERAFaults.BattFault, "FaultStateBattFault" },
                    { TELLERAFaults.MainsFail, "FaultStateMainsFail" },
                    { TELLERAFaults.SignalMissing, "FaultStateSignalMissing" },
                    { TELLERAFaults.SignalLow, "FaultStateSignalLow" },
                    { TELLERAFaults.SignalMedium, "FaultStateSignalMedium" },
                    { TELLERAFaults.CksumError, "FaultStateCKSumError" },
                    { TELLERAFaults.SmokeFault, "FaultStateSmokeFault" },
                    { TELLERAFaults.HeatFault, "FaultStateHeatFault" },
                    { TELLERAFaults.CalibrationFault, "FaultStateCalFault" },
                    { TELLERAFaults.Input1ocFault, "FaultStateIn1OCFault" },
                    { TELLERAFaults.Input2ocFault, "FaultStateIn2OCFault" },
                    { TELLERAFaults.Input1scFault, "FaultStateIn1SCFault" },
                    { TELLERAFaults.Input2scFault, "FaultStateIn2SCFault" },
                    { TELLERAFaults.Output1ocFault, "FaultStateOut1OCFault" },
                    { TELLERAFaults.Output2ocFault, "FaultStateOut2OCFault" },
                    { TELLERAFaults.Output1scFault, "FaultStateOut1SCFault" },
                    { TELLERAFaults.Output2scFault, "FaultStateOut2SCFault" },
                    { TELLERAFaults.Input1Active, "FaultStateIn1Active" },
                    { TELLERAFaults.Input2Active, "FaultStateIn2Active" },
                    { TELLERAFaults.Output1Active, "FaultStateOut1Active" },
                    { TELLERAFaults.Output2Active, "FaultStateOut2Active" },
                    { TELLERAFaults.Fault, "FaultStateFault" },
                    { TELLERAFaults.SounderFault, "FaultStateSounderFault" },
                    { TELLERAFaults.BeaconFault, "FaultStateBeaconFault" },
                    { TELLERAFaults.BatteryHighRes, "FaultStateBattHighRes" },
                    { TELLERAFaults._24VoltIn1Fault, "FaultState24Vin1Fault" },
                    { TELLERAFaults._24voltIn2Fault, "FaultState24Vin2Fault" },
                    { TELLERAFaults.Contamination, "FaultStateContamination" },
                    { TELLERAFaults.Tamper, "FaultStateTamper" },
                    { TELLERAFaults.CommsFailArc, "FaultStateCommsFailARC" },
                    { TELLERAFaults.CommsFailSpt, "FaultStateCommsFailSPT" },
                    { TELLERAFaults.BackupBattMissing, "FaultStateBackupBattMissing" },
                    { TELLERAFaults.BackupBattLow, "FaultStateBackupBattLow" },
                    { TELLERAFaults.Input1Disabled, "FaultStateIn1Dis" },
                    { TELLERAFaults.Input2Disabled, "FaultStateIn2Dis" },
                    { TELLERAFaults.Output1Disabled, "FaultStateOut1Dis" },
                    { TELLERAFaults.Output2Disabled, "FaultStateOut2Dis" },
                    { TELLERAFaults.NotFound, "FaultNotFound" },
                    { TELLERAFaults.WrongType, "FaultStateWrongType" },
                    { TELLERAFaults.Relay1Fault, "FaultStateRelay1" },
                    { TELLERAFaults.Relay2Fault, "FaultStateRelay2" },
                    { TELLERAFaults.PlungerUp, "Plunger Up" },
                    { TELLERAFaults.PlungerFault, "Plunger Fault" },
                    { TELLERAFaults.SuperCapFault, "Super Capacitor Fault" },
                    { TELLERAFaults.MotorUp, "Motor Up" },
                    { TELLERAFaults.MotorJammed, "Motor Jammed" },
                    { TELLERAFaults.BatteryCavityOpen, "Battery Cavity Open" },
                    { TELLERAFaults.MotorDrivenUp, "Motor Driven Up" },
                    { TELLERAFaults.InfoAlert, "FaultStateAlert" },
                };
            }
        }

        public Fault(TELLERAFaults Val)
        {
            Setup();
            // There is no Enum.IsDefined check here. Any number is stored as given, including one
            // TELLERAFaults does not define.
            _Value = Val;
        }

        public static implicit operator Fault(TELLERAFaults Val)
        {
            return new Fault(Val);
        }
    }

    /// <summary>
    /// The wiring of the hardware comms module, as the panel reports it.
    /// </summary>
    public class HWCommsSettings
    {
        public HwCommsIsPresent IsPresent;
        public CommsOutputSetting IsFireOutConnected;
        public CommsOutputSetting IsFaultOutConnected;
        public CommsChannelSetting IsFireFaultInput;
        public CommsChannelSetting IsFaultFaultInput;
        public CommsChannelSetting IsAckInput;
        public CommsInputInvertSetting IsFireFaultInvert;
        public CommsInputInvertSetting IsFaultFaultInvert;
        public CommsInputInvertSetting IsAckInvert;
        public CommsEOLSetting IsFireFaultInputEol;
        public CommsEOLSetting IsFaultFaultInputEol;
        public CommsEOLSetting IsAckInputEol;
        public ushort AckTimeout;

        /// <summary>
        /// The same wiring in the form the comms module packet sends.
        /// </summary>
        public HwCommsModuleSettingsStruct Settings
        {
            get
            {
                // This is a new object on every read, copied field by field, so changes made to it
                // do not reach these fields.
                return new HwCommsModuleSettingsStruct
                {
                    IsPresent = IsPresent, IsFireOutConnected = IsFireOutConnected, IsFaultOutConnected = IsFaultOutConnected,
                    IsFireFaultInput = IsFireFaultInput, IsFaultFaultInput = IsFaultFaultInput, IsAckInput = IsAckInput,
                    IsFireFaultInvert = IsFireFaultInvert, IsFaultFaultInvert = IsFaultFaultInvert, IsAckInvert = IsAckInvert,
                    IsFireFaultInputEol = IsFireFaultInputEol, IsFaultFaultInputEol = IsFaultFaultInputEol, IsAckInputEol = IsAckInputEol,
                    AckTimeout = AckTimeout
                };
            }
        }
    }
}
