/*
 * Wraps enum-valued device settings so each value can be shown as localized text and picked from a
 * list. The generic base keeps, for each closed enum type, a static table from enum member to a
 * resource key or literal text. Derived classes fill that table once in their constructors,
 * validate the value they are given, and accept implicit conversion from the raw enum. The Choices
 * getter turns the table into integer/text pairs for binding and rebuilds them when the resolved
 * texts change; GetChoice and Description read from that list and table. A selection handler on
 * most derived classes writes the picked pair's number back into the held value.
 */
using SELTETIA;
using QuadeTo.Properties;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CaldaTia
{
    /// <summary>
    /// Base for a setting holding one value of EnumDef. The static fields live on the generic type,
    /// so each closed type such as BasicDescriptionLookup&lt;ToneSettings&gt; has its own table and
    /// choice list, shared by all its instances and by every derived class built on the same type
    /// argument.
    /// </summary>
    public class BasicDescriptionLookup<EnumDef> : IEquatable<EnumDef>
    {
        /// <summary>
        /// The held value; derived constructors and selection handlers assign it directly.
        /// </summary>
        protected EnumDef _Value;

        /// <summary>
        /// Maps each value to a resource key or literal text. It stays null until a derived class
        /// fills it, and Description and Choices read it without a null check, so a derived
        /// constructor must run first.
        /// </summary>
        private static Dictionary<EnumDef, string> _Descriptions;

        /// <summary>
        /// Cache built by Choices; GetChoice depends on it and returns null while it is still null.
        /// </summary>
        private static List<ValueClass> _Choices = null;

        public static Dictionary<EnumDef, string> Descriptions { get => _Descriptions; set => _Descriptions = value; }

        /// <summary>
        /// Builds the binding list lazily and checks it again on every read, so reading it after
        /// the UI culture changes gives texts for the new culture.
        /// </summary>
        public static List<ValueClass> Choices
        {
            get
            {
                bool Changed = false;

                if (_Choices != null)
                {
                    // Resolves every key again with the ResourceManager and compares the results
                    // position by position with the cached texts; the first difference marks the
                    // cache stale. For example, if a key resolved to one text when cached and
                    // resolves to another now, Changed becomes true and the list is rebuilt below.
                    List<ValueClass> test = new List<ValueClass>();
                    foreach (KeyValuePair<EnumDef, string> pair in _Descriptions)
                    {
                        string resourceRead1 = QuadeTo.Properties.Resources.ResourceManager.GetString(pair.Value);

                        // Enum.Format with "D" writes the member's underlying number as decimal
                        // text, which int.Parse turns back into an int: a member with underlying
                        // value 3 gives "3" and then 3.
                        test.Add(new BasicDescriptionLookup<EnumDef>.ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), resourceRead1));
                    }

                    int CheckI = 0;
                    foreach (ValueClass vc in _Choices)
                    {
                        if (test[CheckI++].Description != vc.Description)
                        {
                            Changed = true;
                            break;
                        }
                    }
                }

                // The list is rebuilt from scratch, in the table's enumeration order.
                if (Changed || _Choices == null)
                {
                    _Choices = new List<ValueClass>();

                    foreach (KeyValuePair<EnumDef, string> pair in _Descriptions)
                    {
                        // Entries with empty text are left out, so they never appear as choices.
                        if (pair.Value != "")
                        {
                            string resourceRead = QuadeTo.Properties.Resources.ResourceManager.GetString(pair.Value);
                            // A key found in the resources gives its text for the current UI
                            // culture.
                            if (resourceRead != null)
                            {
                                _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), resourceRead));
                            }

                            else
                            {
                                // When the resources lack the key, the language keys are resolved
                                // from LanguageResource instead; any other key is shown as its own
                                // text, so a table entry "No Device" with no matching resource
                                // appears as No Device.
                                switch (pair.Value)
                                {
                                    case "Languages_EN":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_EN));
                                            break;
                                        }
                                    case "Languages_FR":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_FR));
                                            break;
                                        }
                                    case "Languages_ES":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_ES));
                                            break;
                                        }
                                    case "Languages_SV":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_SV));
                                            break;
                                        }
                                    case "Languages_NL":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_NL));
                                            break;
                                        }
                                    case "Languages_DE":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_DE));
                                            break;
                                        }
                                    case "Languages_NN":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_NN));
                                            break;
                                        }
                                    case "Languages_DA":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_DA));
                                            break;
                                        }
                                    case "Languages_IT":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_IT));
                                            break;
                                        }
                                    case "Languages_NL_BE":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_NL_BE));
                                            break;
                                        }
                                    case "Languages_PL":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_PL));
                                            break;
                                        }
                                    case "Languages_PT":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_PT));
                                            break;
                                        }
                                    case "Languages_FI":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_FI));
                                            break;
                                        }
                                    case "Languages_FR_BE":
                                        {
                                            _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), QuadeTo.Properties.LanguageResource.Languages_FR_BE));
                                            break;
                                        }
                                    default:
                                        _Choices.Add(new ValueClass(int.Parse(Enum.Format(typeof(EnumDef), pair.Key, "D")), pair.Value));
                                        break;
                                }
                            }
                        }
                    }
                }

                return _Choices;
            }
        }

        public static List<ValueClass> PossibleFunctionList;

        /// <summary>
        /// Finds the cached pair whose number equals Val's underlying value. It reads the cache
        /// without building it, so it returns null until Choices has been read; once the cache
        /// exists, a value missing from it leaves an empty array and indexing it throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static ValueClass GetChoice(EnumDef Val)
        {
            if (_Choices != null)
            {
                return _Choices.Where(ccc => ccc.Value == int.Parse(Enum.Format(typeof(EnumDef), Val, "D"))).ToArray()[0];
            }

            return null;
        }

        /// <summary>
        /// Reverse lookup by displayed text. Choices must have been read first, and the text must
        /// match one entry exactly, in the current culture's wording, or indexing the empty result
        /// throws.
        /// </summary>
        public static ValueClass GetChoice(string description)
        {
            return _Choices.Where(ccc => ccc.Description == description).ToArray()[0];
        }

        /// <summary>
        /// Compares the held value with other using the default equality comparer. For enum or int
        /// type arguments the null test is always true, so only reference-type arguments can reach
        /// the false branch.
        /// </summary>
        public bool Equals(EnumDef other)
        {
            if (other != null)
            {
                return EqualityComparer<EnumDef>.Default.Equals(_Value, other);
            }

            return false;
        }

        /// <summary>
        /// One entry of the choice list: the enum's underlying number plus its display text.
        /// ToString returns the text, so a WPF list that shows these items without a template
        /// displays the description.
        /// </summary>
        public class ValueClass
        {
            public int Value;
            public string Description;

            public ValueClass(int TheValue, string TheDescription)
            {
                Value = TheValue;
                Description = TheDescription;
            }

            public override string ToString()
            {
                return Description;
            }
        }

        /// <summary>
        /// Chains to the parameterless constructor, then stores the value without validation; the
        /// derived classes do their own checks.
        /// </summary>
        public BasicDescriptionLookup(EnumDef Val)
            : this()
        {
            _Value = Val;
        }

        public BasicDescriptionLookup()
        {
        }

        /// <summary>
        /// Treats the table entry for the held value as a resource key for the current UI culture.
        /// If that key is absent from the resources, the raw entry is returned; if the value has no
        /// entry, the result is null. For example, DeviceTypeSettings.None maps to "No Device", so
        /// unless a resource of that name exists the result is the text No Device.
        /// </summary>
        public string Description
        {
            get
            {
                string ret;
                Descriptions.TryGetValue(_Value, out ret);
                if (ret != null)
                {
                    ret = QuadeTo.Properties.Resources.ResourceManager.GetString(ret, System.Globalization.CultureInfo.CurrentUICulture);
                    if (ret == null)
                    {
                        // Reads the raw entry again because the failed resource lookup overwrote
                        // ret with null.
                        Descriptions.TryGetValue(_Value, out ret);
                    }
                }
                return ret;
            }
        }

        /// <summary>
        /// Resolves the held value through GetChoice, so it is null until Choices has been read.
        /// </summary>
        public ValueClass TheValueClass
        {
            get { return GetChoice(_Value); }
            set
            {
            }
        }

        /// <summary>
        /// Unlike the derived constructors, this setter stores any value without checking that it
        /// is defined.
        /// </summary>
        public EnumDef Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }
    }

    /// <summary>
    /// Beacon flash colour setting with two choices; the parameterless constructor defaults to
    /// BlueFlash.
    /// </summary>
    public class LEDInfoFlashSetting : BasicDescriptionLookup<LEDInfoFlashSettings>
    {
        /// <summary>
        /// Fills the shared table only when it is still null, so the first instance sets it for all
        /// later ones.
        /// </summary>
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new Dictionary<LEDInfoFlashSettings, string>()
                {
                    { LEDInfoFlashSettings.WhiteFlash, "Device_Beacon_White" },
                    { LEDInfoFlashSettings.BlueFlash, "Device_Beacon_Blue" },
                };
            }
        }

        /// <summary>
        /// Values not defined in the enum, such as an out-of-range cast integer, throw TELLERAError
        /// with ERROR_INVALID_OPTION.
        /// </summary>
        public LEDInfoFlashSetting(LEDInfoFlashSettings Val)
        {
            Setup();

            if (Enum.IsDefined(typeof(LEDInfoFlashSettings), Val))
            {
                _Value = Val;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        public LEDInfoFlashSetting()
        {
            Setup();
            _Value = LEDInfoFlashSettings.BlueFlash;
        }

        /// <summary>
        /// Lets an LEDInfoFlashSettings value be assigned where this type is expected. The
        /// conversion runs the validating constructor, so an undefined value throws during the
        /// assignment.
        /// </summary>
        public static implicit operator LEDInfoFlashSetting(LEDInfoFlashSettings Val)
        {
            return new LEDInfoFlashSetting(Val);
        }

        /// <summary>
        /// Selection handler for a list bound to Choices. The first newly selected item must be a
        /// ValueClass, or the cast throws; its number is cast back to the enum. A selection change
        /// that only removes items leaves the value as it was.
        /// </summary>
        public void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (LEDInfoFlashSettings)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// Device type setting. Most table entries are resource keys, but None maps to literal text,
    /// which is shown as-is when no resource has that name. The parameterless constructor defaults
    /// to None.
    /// </summary>
    public class DeviceTypeSetting : BasicDescriptionLookup<DeviceTypeSettings>
    {
        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new Dictionary<DeviceTypeSettings, string>()
                {
                    { DeviceTypeSettings.None, "No Device" },
                    { DeviceTypeSettings.CIE, "Device_Panel_Name" },
                    { DeviceTypeSettings.Callpoint, "Device_Callpoint_Name" },
                    { DeviceTypeSettings.Sounder, "Device_Sounder_Name" },
                    { DeviceTypeSettings.SounderBeacon, "Device_Sounder_Beacon_Name" },
                    { DeviceTypeSettings.DualDetector, "Device_Dual_Detector_Name" },
                    { DeviceTypeSettings.DualDetectorSounder, "Device_Dual_Sounder_Name" },
                    { DeviceTypeSettings.DualDetectorSounderBeacon, "Device_Dual_Sounder_Beacon_Name" },

                    { DeviceTypeSettings.DualIOUnit, "Device_IO_Unit_Name" },
                    { DeviceTypeSettings.RangeExtender, "Device_Range_Extender_Name" },

                    { DeviceTypeSettings.InfoCallpoint, "Device_Info_Callpoint_Name" },
                    { DeviceTypeSettings.InfoSounderBeacon, "Device_Info_Sounder_Beacon_Name" },

                    { DeviceTypeSettings.InfoSingleIOUnit, "Device_Info_Device_Name" },

                    { DeviceTypeSettings.SmartDoor, "Device_SmartDoor_Name" },

                    { DeviceTypeSettings.RemoteIndicator, "Device_RemoteIndicator_Name" },

                    { DeviceTypeSettings.DualDetectorSounderBeaconRed, "Device_DualDetectorSounderBeaconRed_Name" },

                    { DeviceTypeSettings.ThirdPartyIO, "Device_ThirdPartyIO_Name" },

                    { DeviceTypeSettings.CallPointBlue, "Device_CallPointHaus_Name" },

                    { DeviceTypeSettings.IZM, "Device_IZM_Name" },

                    { DeviceTypeSettings.VZM, "Device_VZM_Name" },

                };
            }
        }

        /// <summary>
        /// Undefined enum values throw TELLERAError with ERROR_INVALID_OPTION.
        /// </summary>
        public DeviceTypeSetting(DeviceTypeSettings Val)
        {
            Setup();

            if (Enum.IsDefined(typeof(DeviceTypeSettings), Val))
            {
                _Value = Val;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        public DeviceTypeSetting()
        {
            Setup();
            _Value = DeviceTypeSettings.None;
        }

        /// <summary>
        /// Runs the same validation as the constructor taking a value, so an undefined value throws
        /// during the assignment.
        /// </summary>
        public static implicit operator DeviceTypeSetting(DeviceTypeSettings Val)
        {
            return new DeviceTypeSetting(Val);
        }

        /// <summary>
        /// Stores the first newly selected pair's number as a DeviceTypeSettings value.
        /// </summary>
        public void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (DeviceTypeSettings)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// Internal or external choice. It has only the constructor taking a value, so each instance
    /// needs one, and that constructor fills the table on first use.
    /// </summary>
    public class InternalExternalSetting : BasicDescriptionLookup<InternalExternalType>
    {
        public InternalExternalSetting(InternalExternalType Val)
        {
            if (Descriptions == null)
            {
                Descriptions = new Dictionary<InternalExternalType, string>()
                {
                    { InternalExternalType.Int, "InternalExternal_Internal" },
                    { InternalExternalType.Ext, "InternalExternal_External" },
                };
            }

            // Enum.IsDefined rejects numbers that no member of the enum has, such as an integer
            // cast to the enum type.
            if (Enum.IsDefined(typeof(InternalExternalType), Val))
            {
                _Value = Val;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        public static implicit operator InternalExternalSetting(InternalExternalType Val)
        {
            return new InternalExternalSetting(Val);
        }

        /// <summary>
        /// Same handler pattern as the other settings: the first added ValueClass sets the value.
        /// </summary>
        public void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (InternalExternalType)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// Tone setting covering Tone0 to Tone32. Each construction rebuilds the description table and
    /// resets the shared default tone fields.
    /// </summary>
    public class ToneSetting : BasicDescriptionLookup<ToneSettings>
    {
        private const ToneSettings TONE_1 = ToneSettings.Tone1;
        private const ToneSettings TONE_4 = ToneSettings.Tone4;
        private const ToneSettings TONE_5 = ToneSettings.Tone5;
        private const ToneSettings TONE_26 = ToneSettings.Tone26;

        /// <summary>
        /// Public defaults that Setup copies from the private constants below. They hold
        /// default(ToneSettings) until the first ToneSetting is built, and any change made to them
        /// is overwritten at the next construction.
        /// </summary>
        public static ToneSettings DEFAULTFIRETONE;
        public static ToneSettings DEFAULTINFOTONE;
        public static ToneSettings DEFAULTALERTTONE;
        public static ToneSettings DEFAULTINFOALERTTONE;

        public static ToneSettings TONE_A_DEFAULT;
        public static ToneSettings TONE_B_DEFAULT;
        public static ToneSettings TONE_C_DEFAULT;

        private const ToneSettings System_Default_Fire_Tone = ToneSettings.Tone5;
        private const ToneSettings System_Default_Info_Tone = ToneSettings.Tone26;

        private const ToneSettings System_Default_Alert_Tone = ToneSettings.Tone4;
        private const ToneSettings System_Default_InfoAlert_Tone = ToneSettings.Tone26;

        private const ToneSettings System_Default_Tone_a = ToneSettings.Tone5;
        private const ToneSettings System_Default_Tone_b = ToneSettings.Tone1;
        private const ToneSettings System_Default_Tone_c = ToneSettings.Tone5;

        private const ToneSettings MIN_TONE = ToneSettings.Tone0;
        private const ToneSettings MAX_TONE = ToneSettings.Tone32;

        /// <summary>
        /// Discards and rebuilds the table on every call, unlike the other settings, so the texts
        /// come from the resources at the time of construction. Clear empties the old dictionary
        /// object itself, so any other reference to it also sees an empty table.
        /// </summary>
        private void Setup()
        {
            if (Descriptions != null)
            {
                Descriptions.Clear();
                Descriptions = null;
            }

            // Each entry is composed text rather than a resource key: tone word, number, colon,
            // two spaces, then the tone's name. With tone word T and ToneNames_5 resolving to N,
            // Tone5 maps to "T 5:  N"; a missing ToneNames_ resource gives null, which
            // concatenates as empty and leaves "T 5:  ".
            string tone = QuadeTo.Properties.Resources.ToneSetting_Tone;
            if (Descriptions == null)
            {
                Dictionary<ToneSettings, string> temp = new Dictionary<ToneSettings, string>();

                temp.Add(ToneSettings.Tone0, tone + " " + 0 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 0));
                temp.Add(ToneSettings.Tone1, tone + " " + 1 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 1));
                temp.Add(ToneSettings.Tone2, tone + " " + 2 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 2));
                temp.Add(ToneSettings.Tone3, tone + " " + 3 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 3));
                temp.Add(ToneSettings.Tone4, tone + " " + 4 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 4));
                temp.Add(ToneSettings.Tone5, tone + " " + 5 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 5));
                temp.Add(ToneSettings.Tone6, tone + " " + 6 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 6));
                temp.Add(ToneSettings.Tone7, tone + " " + 7 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 7));
                temp.Add(ToneSettings.Tone8, tone + " " + 8 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 8));
                temp.Add(ToneSettings.Tone9, tone + " " + 9 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 9));
                temp.Add(ToneSettings.Tone10, tone + " " + 10 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 10));
                temp.Add(ToneSettings.Tone11, tone + " " + 11 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 11));
                temp.Add(ToneSettings.Tone12, tone + " " + 12 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 12));
                temp.Add(ToneSettings.Tone13, tone + " " + 13 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 13));
                temp.Add(ToneSettings.Tone14, tone + " " + 14 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 14));
                temp.Add(ToneSettings.Tone15, tone + " " + 15 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 15));
                temp.Add(ToneSettings.Tone16, tone + " " + 16 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 16));
                temp.Add(ToneSettings.Tone17, tone + " " + 17 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 17));
                temp.Add(ToneSettings.Tone18, tone + " " + 18 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 18));
                temp.Add(ToneSettings.Tone19, tone + " " + 19 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 19));
                temp.Add(ToneSettings.Tone20, tone + " " + 20 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 20));
                temp.Add(ToneSettings.Tone21, tone + " " + 21 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 21));
                temp.Add(ToneSettings.Tone22, tone + " " + 22 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 22));
                temp.Add(ToneSettings.Tone23, tone + " " + 23 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 23));
                temp.Add(ToneSettings.Tone24, tone + " " + 24 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 24));
                temp.Add(ToneSettings.Tone25, tone + " " + 25 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 25));
                temp.Add(ToneSettings.Tone26, tone + " " + 26 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 26));
                temp.Add(ToneSettings.Tone27, tone + " " + 27 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 27));
                temp.Add(ToneSettings.Tone28, tone + " " + 28 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 28));
                temp.Add(ToneSettings.Tone29, tone + " " + 29 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 29));
                temp.Add(ToneSettings.Tone30, tone + " " + 30 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 30));
                temp.Add(ToneSettings.Tone31, tone + " " + 31 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 31));
                temp.Add(ToneSettings.Tone32, tone + " " + 32 + ":  " + QuadeTo.Properties.Resources.ResourceManager.GetString("ToneNames_" + 32));

                Descriptions = temp;
            }

            DEFAULTFIRETONE = System_Default_Fire_Tone;
            DEFAULTINFOTONE = System_Default_Info_Tone;

            DEFAULTALERTTONE = System_Default_Alert_Tone;
            DEFAULTINFOALERTTONE = System_Default_InfoAlert_Tone;

            TONE_A_DEFAULT = System_Default_Tone_a;
            TONE_B_DEFAULT = System_Default_Tone_b;
            TONE_C_DEFAULT = System_Default_Tone_c;
        }

        public ToneSetting()
        {
            Setup();
        }

        public ToneSetting(ToneSettings Val)
        {
            Setup();

            // Checks a range of underlying values instead of calling Enum.IsDefined, so any number
            // between the values of Tone0 and Tone32 passes even if no member has it; anything
            // outside that range throws TELLERAError.
            if (Val >= MIN_TONE && Val <= MAX_TONE)
            {
                _Value = Val;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        /// <summary>
        /// Casts any int to ToneSettings without a check and leaves the range test to the
        /// constructor, so an int outside the Tone0 to Tone32 values throws.
        /// </summary>
        public static implicit operator ToneSetting(int Val)
        {
            return new ToneSetting((ToneSettings)Val);
        }

        public static implicit operator ToneSetting(ToneSettings Val)
        {
            return new ToneSetting(Val);
        }

        public void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (ToneSettings)valueClass.Value;
            }
        }
    }

    /// <summary>
    /// Group number setting that uses plain int as the type argument: 0 means not grouped, and 1 to
    /// 98 are groups.
    /// </summary>
    public class GroupSetting : BasicDescriptionLookup<int>
    {
        private const int MAX_GROUPS = 99;

        /// <summary>
        /// Hides the base class's table. Setup fills this one and then assigns the same dictionary
        /// to the base field, so the inherited Description can see it.
        /// </summary>
        public static Dictionary<int, string> Descriptions;

        private void Setup()
        {
            if (Descriptions == null)
            {
                Descriptions = new Dictionary<int, string>();

                string temp = "GroupSetting_Not_Grouped";
                Descriptions.Add(0, temp);

                // The loop stops before MAX_GROUPS, so keys run from 0 to 98, 99 entries in all,
                // each mapped to a resource name; for example, 7 maps to GroupSetting_Group7.
                for (int ChoicesIndex = 1; ChoicesIndex < MAX_GROUPS; ChoicesIndex++)
                {
                    temp = "GroupSetting_Group" + ChoicesIndex;
                    Descriptions.Add(ChoicesIndex, temp);
                }

                // Choices2 receives the resource keys themselves, not resolved text. It is filled
                // only once because the null check guards the whole block.
                foreach (KeyValuePair<int, string> descr in Descriptions)
                {
                    Choices2.Add(new ValueClass(descr.Key, descr.Value));
                }

                BasicDescriptionLookup<int>.Descriptions = Descriptions;
            }
        }

        public GroupSetting()
        {
            Setup();
        }

        public GroupSetting(int Val)
        {
            Setup();

            // Only the upper bound is checked: 99 or more throws TELLERAError.
            if (Val < MAX_GROUPS)
            {
                _Value = Val;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        public static implicit operator GroupSetting(int Val)
        {
            return new GroupSetting(Val);
        }

        /// <summary>
        /// Initialized when the type is first used, before any Setup call adds to it, and shared by
        /// all instances.
        /// </summary>
        public static List<ValueClass> Choices2 = new List<ValueClass>();
    }

    /// <summary>
    /// Volume level setting with Low and High choices; it has no parameterless constructor.
    /// </summary>
    public class VolumeTypeSetting : BasicDescriptionLookup<VolumeType>
    {
        /// <summary>
        /// The shared table is filled by the first instance only. Undefined enum values throw
        /// TELLERAError with ERROR_INVALID_OPTION.
        /// </summary>
        public VolumeTypeSetting(VolumeType Val)
        {
            if (Descriptions == null)
            {
                Descriptions = new Dictionary<VolumeType, string>()
                {
                    { VolumeType.Low, "VolumeType_Low" },
                    { VolumeType.High, "VolumeType_High" },
                };
            }

            if (Enum.IsDefined(typeof(VolumeType), Val))
            {
                _Value = Val;
            }
            else
            {
                throw new TELLERAError(ResultCode.ERROR_INVALID_OPTION);
            }

            _Value = Val;
        }

        public static implicit operator VolumeTypeSetting(VolumeType Val)
        {
            return new VolumeTypeSetting(Val);
        }

        /// <summary>
        /// Stores the first newly selected pair's number as a VolumeType value; a change that only
        /// removes items changes nothing.
        /// </summary>
        public void OnSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                ValueClass valueClass = (ValueClass)e.AddedItems[0];
                _Value = (VolumeType)valueClass.Value;
            }
        }
    }
}
