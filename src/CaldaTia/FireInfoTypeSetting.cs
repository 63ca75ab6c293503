/*
 * Wraps several panel and device option enums in BasicDescriptionLookup subclasses that pair each
 * enum value with a text key and keep the current choice in _Value. Each class fills Descriptions
 * while it is null, checks explicit values with Enum.IsDefined, and throws TELLERAError for
 * undefined ones. Each also offers an implicit conversion from its enum that goes through that
 * check. The OnSelectionChanged handlers copy the first added ValueClass of a selector into
 * _Value. InputFireInfoTypeSetting and ButtonFunctionsTypeSetting also expose static subsets of
 * the base Choices list, filtered on numeric Value.
 */
using System;
using System.Windows.Controls;
using System.Linq;
using System.Collections.Generic;

namespace CaldaTia
{
    /// <summary>
    /// Both constructors call Setup first, so Descriptions is filled whichever constructor creates
    /// the instance; the default choice is Fire.
    /// </summary>
    public class FireInfoTypeSetting : BasicDescriptionLookup<FireInfoType>
    {
        /// <summary>
        /// Assigns the FireInfoType table only when Descriptions is null, so later constructions
        /// leave an existing table unchanged.
        /// </summary>
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { FireInfoType.Fire, "PanelOptions_InputOpt1" },
                    { FireInfoType.Info, "PanelOptions_InputOpt2" },
                    { FireInfoType.FireDetector, "PanelOptions_InputOpt5" },

                    { FireInfoType.CIE, "PanelOptions_InputOpt4" },       
                    { FireInfoType.Unused, "PanelOptions_InputOpt0" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public FireInfoTypeSetting(FireInfoType Val)
        {
            // Setup runs before the check, so Descriptions is filled even when the value is then
            // rejected and the constructor throws.
            Setup();

            // A value with no named FireInfoType member, such as an int cast into the enum, fails
            // this check, and the constructor throws TELLERAError with ERROR_INVALID_OPTION.
            if (Enum.IsDefined(typeof(FireInfoType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public FireInfoTypeSetting()
        {
            Setup();
            _Value = FireInfoType.Fire;
        }

        /// <summary>
        /// Return Value from Setting
        /// </summary>
        public FireInfoType GetSetting()
        {
            return _Value;
        }

        /// <summary>
        /// The implicit conversion runs the checking constructor, so assigning an undefined
        /// FireInfoType throws TELLERAError.
        /// </summary>
        public static implicit operator FireInfoTypeSetting(FireInfoType Val)
        {
            return new FireInfoTypeSetting(Val);
        }

        /// <summary>
        /// Only the first entry of AddedItems is used; an empty AddedItems leaves _Value unchanged,
        /// and the direct cast throws InvalidCastException if that entry is not a
        /// BasicDescriptionLookup&lt;FireInfoType&gt;.ValueClass.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<FireInfoType>.ValueClass)e.AddedItems[0];
                // item.Value is converted back to FireInfoType without Enum.IsDefined, so the
                // constructor's check does not apply on this path.
                _Value = (FireInfoType)item.Value;
            }
        }
    }

    /// <summary>
    /// Input function setting that defaults to Fire; besides the full Choices list it offers
    /// filtered lists for panel inputs and for dual IO inputs.
    /// </summary>
    public class InputFireInfoTypeSetting : BasicDescriptionLookup<InputFireInfoType>
    {
        /// <summary>
        /// Static fields shared by all instances: the three panel list getters all overwrite
        /// _PanelInputChoices, and DualIOInputChoices overwrites _DualIOInputChoices, so each holds
        /// only the last list built.
        /// </summary>
        private static List<ValueClass> _PanelInputChoices;
        private static List<ValueClass> _DualIOInputChoices;
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { InputFireInfoType.Unused, "PanelOptions_InputOpt0" },
                    { InputFireInfoType.Fire, "PanelOptions_InputOpt1" },
                    { InputFireInfoType.Info, "PanelOptions_InputOpt2" },
                    { InputFireInfoType.DoorRelease, "PanelOptions_InputOpt3" },
                    { InputFireInfoType.CommunicatorFireFaultInput, "PanelOptions_InputOpt6" },
                    { InputFireInfoType.CommunicatorFaultFaultInput, "PanelOptions_InputOpt7" },
                    { InputFireInfoType.CommunicatorCombinedFaultInput, "PanelOptions_InputOpt8" },
                    { InputFireInfoType.CommunicatorACKInput, "PanelOptions_InputOpt9" },
                    { InputFireInfoType.SoundersOnly, "PanelOptions_InputOpt10" },
                    { InputFireInfoType.Alert, "PanelOptions_InputOpt11" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public InputFireInfoTypeSetting(InputFireInfoType Val)
        {
            Setup();

            if (Enum.IsDefined(typeof(InputFireInfoType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public InputFireInfoTypeSetting()
        {
            Setup();
            // Fire is chosen as the default rather than Unused, which is listed first in Setup.
            _Value = InputFireInfoType.Fire;
        }

        /// <summary>
        /// Return Value from Setting
        /// </summary>
        public InputFireInfoType GetSetting()
        {
            return _Value;
        }

        public static implicit operator InputFireInfoTypeSetting(InputFireInfoType Val)
        {
            return new InputFireInfoTypeSetting(Val);
        }

        /// <summary>
        /// Same pattern as the FireInfoTypeSetting handler: first added item only, direct cast, and
        /// no enum check on item.Value.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<InputFireInfoType>.ValueClass)e.AddedItems[0];
                _Value = (InputFireInfoType)item.Value;
            }
        }

        /// <summary>
        /// Rebuilt from Choices on every read, so the caller gets a new list each time while the
        /// same list is also stored in _PanelInputChoices.
        /// </summary>
        public static List<ValueClass> PanelInputChoicesV600
        {
            get
            {
                // Keeps entries whose Value is 1, 2 or 4, in the order Choices yields them.
                _PanelInputChoices = Choices.Where(selection => selection.Value == 1 || selection.Value == 2 || selection.Value == 4).ToList();
                return _PanelInputChoices;
            }
        }

        public static List<ValueClass> PanelInputChoicesV601
        {
            get
            {
                // The same filter as PanelInputChoicesV600 with Value 9 added, so its result is a
                // superset of that list.
                _PanelInputChoices = Choices.Where(selection => selection.Value == 1 || selection.Value == 2 || selection.Value == 4 || selection.Value == 9).ToList();
                return _PanelInputChoices;
            }
        }

        public static List<ValueClass> PanelInputChoicesV530
        {
            get
            {
                // The narrowest of the three panel lists, with only Value 1 and 2, so it is a
                // subset of both V600 and V601.
                _PanelInputChoices = Choices.Where(selection => selection.Value == 1 || selection.Value == 2).ToList();
                return _PanelInputChoices;
            }
        }


        /// <summary>
        /// Returns the inputs allowed for a dual IO channel of the given FireInfoType. Fire yields
        /// entries with Value 1 and 9, and Info yields Value 10. Any other type, such as CIE or
        /// Unused, returns the empty list created before the switch.
        /// </summary>
        public static List<ValueClass> DualIOInputChoices(FireInfoType type)
        {
            _DualIOInputChoices = new();
            switch (type)
            {
                case FireInfoType.Fire:
                    _DualIOInputChoices = Choices.Where(selection => selection.Value == 1 || selection.Value == 9).ToList();
                    break;
                case FireInfoType.Info:
                    _DualIOInputChoices = Choices.Where(selection => selection.Value == 10).ToList();
                    break;
            }
            return _DualIOInputChoices;
        }
    }

    /// <summary>
    /// A two-choice setting that defaults to Latching; its constructors, conversion and handler
    /// follow the same check-then-store pattern as FireInfoTypeSetting.
    /// </summary>
    public class InputLatchingTypeSetting : BasicDescriptionLookup<InputLatchingType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { InputLatchingType.Latching, "PanelOptions_InputLatching" },
                    { InputLatchingType.NonLatching, "PanelOptions_InputNonLatching" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public InputLatchingTypeSetting(InputLatchingType Val)
        {
            Setup();

            if (Enum.IsDefined(typeof(InputLatchingType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public InputLatchingTypeSetting()
        {
            Setup();
            _Value = InputLatchingType.Latching;
        }

        /// <summary>
        /// Return Value from Setting
        /// </summary>
        public InputLatchingType GetSetting()
        {
            return _Value;
        }

        public static implicit operator InputLatchingTypeSetting(InputLatchingType Val)
        {
            return new InputLatchingTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<InputLatchingType>.ValueClass)e.AddedItems[0];
                _Value = (InputLatchingType)item.Value;
            }
        }
    }

    /// <summary>
    /// Thirteen entries from Latched to Seconds_60, with Latched as the default; Setup runs in both
    /// constructors, as in the other classes here.
    /// </summary>
    public class ZMPulseDelayTypeSetting : BasicDescriptionLookup<ZMPulseDelayType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { ZMPulseDelayType.Latched, "ZoneMonitorOptions_Pulse0" },
                    { ZMPulseDelayType.Seconds_5, "ZoneMonitorOptions_Pulse1" },
                    { ZMPulseDelayType.Seconds_10, "ZoneMonitorOptions_Pulse2" },
                    { ZMPulseDelayType.Seconds_15, "ZoneMonitorOptions_Pulse3" },
                    { ZMPulseDelayType.Seconds_20, "ZoneMonitorOptions_Pulse4" },
                    { ZMPulseDelayType.Seconds_25, "ZoneMonitorOptions_Pulse5" },
                    { ZMPulseDelayType.Seconds_30, "ZoneMonitorOptions_Pulse6" },
                    { ZMPulseDelayType.Seconds_35, "ZoneMonitorOptions_Pulse7" },
                    { ZMPulseDelayType.Seconds_40, "ZoneMonitorOptions_Pulse8" },
                    { ZMPulseDelayType.Seconds_45, "ZoneMonitorOptions_Pulse9" },
                    { ZMPulseDelayType.Seconds_50, "ZoneMonitorOptions_Pulse10" },
                    { ZMPulseDelayType.Seconds_55, "ZoneMonitorOptions_Pulse11" },
                    { ZMPulseDelayType.Seconds_60, "ZoneMonitorOptions_Pulse12" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public ZMPulseDelayTypeSetting(ZMPulseDelayType Val)
        {
            Setup();

            if (Enum.IsDefined(typeof(ZMPulseDelayType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public ZMPulseDelayTypeSetting()
        {
            Setup();
            _Value = ZMPulseDelayType.Latched;
        }

        /// <summary>
        /// Return Value from Setting
        /// </summary>
        public ZMPulseDelayType GetSetting()
        {
            return _Value;
        }

        /// <summary>
        /// The implicit conversion runs the checking constructor, so assigning an undefined
        /// ZMPulseDelayType throws TELLERAError.
        /// </summary>
        public static implicit operator ZMPulseDelayTypeSetting(ZMPulseDelayType Val)
        {
            return new ZMPulseDelayTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<ZMPulseDelayType>.ValueClass)e.AddedItems[0];
                _Value = (ZMPulseDelayType)item.Value;
            }
        }
    }

    /// <summary>
    /// Has no Setup and no parameterless constructor, so Descriptions is filled only by the value
    /// constructor and every instance starts from a checked value.
    /// </summary>
    public class IOOutputBehaviourTypeSetting : BasicDescriptionLookup<IOOutputBehaviourType>
    {
        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public IOOutputBehaviourTypeSetting(IOOutputBehaviourType Val)
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { IOOutputBehaviourType.ClearOnSilenceButton, "IOOutputBehaviourType_ClearOnSilenceButton" },
                    { IOOutputBehaviourType.ClearOnResetButton, "IOOutputBehaviourType_ClearOnResetButton" },
                };
            }

            if (Enum.IsDefined(typeof(IOOutputBehaviourType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        /// <summary>
        /// Like every implicit conversion here, this builds a new instance through the checking
        /// constructor, so an undefined value throws TELLERAError where the assignment is made.
        /// </summary>
        public static implicit operator IOOutputBehaviourTypeSetting(IOOutputBehaviourType Val)
        {
            return new IOOutputBehaviourTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<IOOutputBehaviourType>.ValueClass)e.AddedItems[0];
                _Value = (IOOutputBehaviourType)item.Value;
            }
        }
    }

    /// <summary>
    /// Internal, so it is usable only inside this assembly; the default is SounderAndBeacon, the
    /// last entry listed in Setup.
    /// </summary>
    internal class AlertTypeSetting : BasicDescriptionLookup<AlertTypes>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { AlertTypes.SounderOnly, "AlertTypes_SounderOnly" },
                    { AlertTypes.BeaconOnly, "AlertTypes_BeaconOnly" },
                    { AlertTypes.SounderAndBeacon, "AlertTypes_SounderAndBeacon" },
                };
            }
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public AlertTypeSetting()
        {
            Setup();
            _Value = AlertTypes.SounderAndBeacon;
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public AlertTypeSetting(AlertTypes Val)
        {
            Setup();
            if (Enum.IsDefined(typeof(AlertTypes), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        public static implicit operator AlertTypeSetting(AlertTypes Val)
        {
            return new AlertTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<AlertTypes>.ValueClass)e.AddedItems[0];
                _Value = (AlertTypes)item.Value;
            }
        }
    }

    /// <summary>
    /// Date order choice that defaults to DDMMYY; its implicit conversion sits after the handler
    /// but behaves like the others.
    /// </summary>
    public class PanelDateFormatTypeSetting : BasicDescriptionLookup<PanelDateFormatType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { PanelDateFormatType.DDMMYY, "PanelDateFormatType_DDMMYY" },
                    { PanelDateFormatType.MMDDYY, "PanelDateFormatType_MMDDYY" },
                    { PanelDateFormatType.YYMMDD, "PanelDateFormatType_YYMMDD" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public PanelDateFormatTypeSetting(PanelDateFormatType Val)
        {
            Setup();
            if (Enum.IsDefined(typeof(PanelDateFormatType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public PanelDateFormatTypeSetting()
        {
            Setup();
            _Value = PanelDateFormatType.DDMMYY;
        }



        /// <summary>
        /// An empty AddedItems is ignored, and an entry that is not a ValueClass throws on the
        /// direct cast.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<PanelDateFormatType>.ValueClass)e.AddedItems[0];
                _Value = (PanelDateFormatType)item.Value;
            }
        }

        public static implicit operator PanelDateFormatTypeSetting(PanelDateFormatType Val)
        {
            return new PanelDateFormatTypeSetting(Val);
        }
    }

    /// <summary>
    /// Function button choices that default to LanguageSelect; F1Choices and F2Choices filter the
    /// static Choices list by numeric Value.
    /// </summary>
    public class ButtonFunctionsTypeSetting : BasicDescriptionLookup<ButtonFixedFunctionsType>
    {
        /// <summary>
        /// Static backing fields shared by all instances and replaced on every read of F1Choices or
        /// F2Choices.
        /// </summary>
        private static List<ValueClass> _F1Choices;

        private static List<ValueClass> _F2Choices;

        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { ButtonFixedFunctionsType.LanguageSelect, "PanelOptions_FuncOpt1" },
                    { ButtonFixedFunctionsType.LampBuzzerTest, "PanelOptions_FuncOpt2" },
                    { ButtonFixedFunctionsType.TimerAcknowledge, "PanelOptions_FuncOpt3" },
                    { ButtonFixedFunctionsType.DoorRelease, "PanelOptions_FuncOpt4" },
                };
            }
        }

        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public ButtonFunctionsTypeSetting(ButtonFixedFunctionsType Val)
        {
            Setup();

            if (Enum.IsDefined(typeof(ButtonFixedFunctionsType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public ButtonFunctionsTypeSetting()
        {
            Setup();
            _Value = ButtonFixedFunctionsType.LanguageSelect;
        }

        public static implicit operator ButtonFunctionsTypeSetting(ButtonFixedFunctionsType Val)
        {
            return new ButtonFunctionsTypeSetting(Val);
        }

        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<ButtonFixedFunctionsType>.ValueClass)e.AddedItems[0];
                _Value = (ButtonFixedFunctionsType)item.Value;
            }
        }

        public static List<ValueClass> F1Choices
        {
            get
            {
                // Keeps entries with Value 0, 1 or 2, so an entry whose Value is 3 is left out of
                // the F1 list.
                _F1Choices = Choices.Where(setting => setting.Value == 0 || setting.Value == 1 || setting.Value == 2).ToList();
                return _F1Choices;
            }
        }

        public static List<ValueClass> F2Choices
        {
            get
            {
                // Adds Value 3 to the F1 filter; whether an entry appears depends on its Value,
                // not on its position in Descriptions.
                _F2Choices = Choices.Where(setting => setting.Value == 0 || setting.Value == 1 || setting.Value == 2 || setting.Value == 3).ToList();
                return _F2Choices;
            }
        }
    }

    /// <summary>
    /// Sounder and beacon combination choice that defaults to SounderBeacon, with Setup run by both
    /// constructors.
    /// </summary>
    public class AudibleVisualTypeSetting : BasicDescriptionLookup<AudibleVisualType>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new()
                {
                    { AudibleVisualType.SounderBeacon, "AudibleVisualType_SounderBeacon" },
                    { AudibleVisualType.SounderOnly, "AudibleVisualType_SounderOnly" },
                    { AudibleVisualType.BeaconOnly, "AudibleVisualType_BeaconOnly" },
                };
            }
        }
            
        /// <summary>
        /// Constructor for when setting the optional setting
        /// </summary>
        /// <param name="Val">Manual value entry will attempt to be checked by the extender methods inside of Device.cs</param>
        public AudibleVisualTypeSetting(AudibleVisualType Val)
        {
            Setup();

            if (Enum.IsDefined(typeof(AudibleVisualType), Val) == true)
            {
                _Value = Val;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_INVALID_OPTION);
            }
            _Value = Val;
        }

        /// <summary>
        /// Constructor that sets the first valid value from setup. 
        /// </summary>
        public AudibleVisualTypeSetting()
        {
            Setup();
            _Value = AudibleVisualType.SounderBeacon;
        }

        public static implicit operator AudibleVisualTypeSetting(AudibleVisualType Val)
        {
            return new AudibleVisualTypeSetting(Val);
        }

        /// <summary>
        /// Same pattern as the other handlers: an empty AddedItems is ignored, and an entry that is
        /// not a ValueClass throws on the cast.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                var item = (BasicDescriptionLookup<AudibleVisualType>.ValueClass)e.AddedItems[0];
                _Value = (AudibleVisualType)item.Value;
            }
        }
    
    }
}
