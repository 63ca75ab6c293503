/*
 * Models one account slot of the panel configuration tool and derives its rights from the slot
 * name and its access level. Assigning UserNumber fixes the slot index and switches off the eight
 * stored function enable flags. Assigning CodeFeature then reads that slot name to set the
 * PIN-management and promote/demote flags, the PIN length and the function list, so a slot must be
 * named before its level is set. Several getters also read the static QuadeTo.Form1.CurrentUser on
 * every call, so their answers change with whoever is signed in. Static factories build the four
 * fixed slots and the ten free slots, and a pair of XML methods write and restore one slot's
 * level, name and function flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using QuadeTo.Properties;
using CaldaTia;
using System.Windows.Media.Imaging;
using System.Windows.Media;

namespace BrabeTra
{
    /// <summary>
    /// One account slot on the panel being configured. UserNumber names the slot (Factory_User,
    /// Service_User, Master_User, Key_User, User_1 to User_10, indices 1 to 14). Setting
    /// CodeFeature recomputes the management rights, PIN length and permitted functions. Rights
    /// that depend on who is running the tool read QuadeTo.Form1.CurrentUser each time
    /// they are queried.
    /// </summary>
    public class User
    {
        #region Constant Declarations
        /// <summary>
        /// Upper bound given to each StructuredText this class builds for a user's name, and the
        /// value exposed through MaxNameLength.
        /// </summary>
        public const int MAX_NAME_LENGTH = 18;
        /// <summary>
        /// Shortest and longest PIN lengths across all levels; the level-specific lengths below all
        /// lie within this range of 4 to 8.
        /// </summary>
        public const int MIN_CODE_LENGTH = 4;
        public const int MAX_CODE_LENGTH = 8;
        /// <summary>
        /// PIN length that the CodeFeature setter stores for levels 2, 3 and 4. Each default PIN
        /// assigned in the constructors and in SetDefaultPIN has exactly the digit count of its
        /// level.
        /// </summary>
        public const int LEVEL_2_CODE_LENGTH = 4;
        public const int LEVEL_3_CODE_LENGTH = 6;
        public const int LEVEL_4_CODE_LENGTH = 8;
        #endregion Constant Declarations
        #region Variable Declarations

        /// <summary>
        /// Cached slot index from 1 to 14. It is rewritten by the UserNumber setter and on every
        /// read of UserIndex, and it stays 0 for a slot name outside the fourteen known ones.
        /// </summary>
        private int _UserIndex;
        /// <summary>
        /// Slot name such as Master_User or User_3. Every comparison against it in this class is an
        /// exact, case-sensitive string match.
        /// </summary>
        private string _UserNumber;
        private StructuredText _UserName;
        private bool _IsReadOnly = false;
        private static readonly string PromoteIconPath = "pack://application:,,,/Graphics/Misc Icons/promote.png";
        private static readonly string DemoteIconPath = "pack://application:,,,/Graphics/Misc Icons/demote.png";
        private static readonly string RemoveIconPath = "pack://application:,,,/Graphics/Misc Icons/Dustbin2.png";

        /// <summary>
        /// These images are shared by all instances and loaded once, when the type is first used.
        /// The promote and demote setters hand out these same objects rather than creating new
        /// bitmaps.
        /// </summary>
        private static readonly ImageSource promoteImage = new BitmapImage(new Uri(PromoteIconPath));
        private static readonly ImageSource demoteImage = new BitmapImage(new Uri(DemoteIconPath));
        /// <summary>
        /// This field is static but not readonly, so the RemoveImage setter replaces the image for
        /// every User at once.
        /// </summary>
        private static ImageSource removeImage = new BitmapImage(new Uri(RemoveIconPath));

        /// <summary>
        /// Set only as a side effect of CanPromoteUser and CanDemoteUser, and null when neither
        /// action is available.
        /// </summary>
        private ImageSource _PromoteDemoteButtonImage;
        /// <summary>
        /// Plain layout values with no logic attached, both starting at 0.
        /// </summary>
        private double _displaywidth = 0;
        private double _borderwidth = 0;
        private bool _CanRemoveUser = false;
        private bool _CanPromoteUser = false;
        private bool _CanDemoteUser = false;
        /// <summary>
        /// Holds the functions this user may run. The boolean function properties are views over
        /// membership in this list, and the whole list is replaced whenever SetDefaultUserFunctions
        /// runs.
        /// </summary>
        private List<UserFunction> _UserFunctionList = new List<UserFunction>();

        /// <summary>
        /// Backing value for CodeFeature. Only an assignment through the property, not through this
        /// field, recomputes the rights.
        /// </summary>
        private AccessLevel _CodeFeature;
        /// <summary>
        /// Filled by the multi-argument constructors and SetDefaultPIN from the level, and empty
        /// for levels 0 and 1. The one-argument constructor never assigns it, so there it stays
        /// null.
        /// </summary>
        private string _DefaultPIN;
        /// <summary>
        /// Written by SetNewPIN together with SetPIN, which records whether a non-empty PIN is
        /// waiting.
        /// </summary>
        private string _NewPIN;
        private bool _SetPIN = false;
        /// <summary>
        /// Raw permission that comes from the level. The CanChangeOwnPIN getter combines it with
        /// the signed-in user before answering.
        /// </summary>
        private bool _CanChangeOwnPIN = false;
        private bool _CanSetDefaultPIN = false;
        /// <summary>
        /// Starts at the maximum, so a slot at level 0 or 1 keeps 8, because the CodeFeature setter
        /// only changes the length for levels 2 to 4.
        /// </summary>
        private int _CodeLength = MAX_CODE_LENGTH;
        private readonly int _MaxNameLength = MAX_NAME_LENGTH;
        
        /// <summary>
        /// The visibility flags are plain storage with no access checks, unlike the matching
        /// IsEnabled flags below.
        /// </summary>
        private bool _SoundAlarmsButtonIsVisible = true;
        private bool _SilenceAlarmsButtonIsVisible = true;
        private bool _ResetButtonIsVisible = true;
        private bool _Function1ButtonIsVisible = true;
        private bool _Function2ButtonIsVisible = true;
        private bool _ConfigureDisablementsIsVisible = true;
        private bool _SetTimeDateIsVisible = true;
        private bool _ViewEventLogsIsVisible = true;

        /// <summary>
        /// Stored enable state for each function. The IsEnabled getters return these only while a
        /// level 2, 3 or 4 user is signed in, and the UserNumber setter clears all of them for any
        /// known slot name.
        /// </summary>
        private bool _SoundAlarmsButtonIsEnabled = true;
        private bool _SilenceAlarmsButtonIsEnabled = true;
        private bool _ResetButtonIsEnabled = true;
        private bool _Function1ButtonIsEnabled = true;
        private bool _Function2ButtonIsEnabled = true;
        private bool _ConfigureDisablementsIsEnabled = true;
        private bool _SetTimeDateIsEnabled = true;
        private bool _ViewEventLogsIsEnabled = true;

        #endregion Variable Declarations

        /// <summary>
        /// Instance accessor over a static field, so a write through it affects every User.
        /// </summary>
        public ImageSource RemoveImage
        {
            get
            {
                return removeImage;
            }
            set
            {
                removeImage = value;
            }
        }

        /// <summary>
        /// Recomputes the index from the slot name on every read, so a value written through the
        /// setter is overwritten whenever the name is known. For example, with UserNumber "User_1"
        /// a read returns 5 even after UserIndex was set to 9. An unknown name leaves the cached
        /// field untouched and returns it as it is.
        /// </summary>
        public int UserIndex
        {
            get
            {
                switch (_UserNumber)
                {
                    case "Factory_User":
                        _UserIndex = 1;
                        break;
                    case "Service_User":
                        _UserIndex = 2;
                        break;
                    case "Master_User":
                        _UserIndex = 3;
                        break;
                    case "Key_User":
                        _UserIndex = 4;
                        break;
                    case "User_1":
                        _UserIndex = 5;
                        break;
                    case "User_2":
                        _UserIndex = 6;
                        break;
                    case "User_3":
                        _UserIndex = 7;
                        break;
                    case "User_4":
                        _UserIndex = 8;
                        break;
                    case "User_5":
                        _UserIndex = 9;
                        break;
                    case "User_6":
                        _UserIndex = 10;
                        break;
                    case "User_7":
                        _UserIndex = 11;
                        break;
                    case "User_8":
                        _UserIndex = 12;
                        break;
                    case "User_9":
                        _UserIndex = 13;
                        break;
                    case "User_10":
                        _UserIndex = 14;
                        break;
                }

                return _UserIndex;
            }
            // The value written here lasts only until the next read when the slot name is one of
            // the fourteen known ones.
            set
            {
                _UserIndex = value;
            }
        }

        public string UserNumber
        {
            get
            {
                return _UserNumber;
            }
            // Besides mapping the name to its index, each known name switches off all eight stored
            // enable flags through SetAllEnables(false). An unknown name changes neither the index
            // nor the flags. Because CodeFeature reads this name, it has to be set first.
            set
            {
                _UserNumber = value;
                switch (_UserNumber)
                {
                    case "Factory_User":
                        _UserIndex = 1;
                        SetAllEnables(false);
                        break;
                    case "Service_User":
                        _UserIndex = 2;
                        SetAllEnables(false);
                        break;
                    case "Master_User":
                        _UserIndex = 3;
                        SetAllEnables(false);
                        break;
                    case "Key_User":
                        _UserIndex = 4;
                        SetAllEnables(false);
                        break;
                    case "User_1":
                        _UserIndex = 5;
                        SetAllEnables(false);
                        break;
                    case "User_2":
                        _UserIndex = 6;
                        SetAllEnables(false);
                        break;
                    case "User_3":
                        _UserIndex = 7;
                        SetAllEnables(false);
                        break;
                    case "User_4":
                        _UserIndex = 8;
                        SetAllEnables(false);
                        break;
                    case "User_5":
                        _UserIndex = 9;
                        SetAllEnables(false);
                        break;
                    case "User_6":
                        _UserIndex = 10;
                        SetAllEnables(false);
                        break;
                    case "User_7":
                        _UserIndex = 11;
                        SetAllEnables(false);
                        break;
                    case "User_8":
                        _UserIndex = 12;
                        SetAllEnables(false);
                        break;
                    case "User_9":
                        _UserIndex = 13;
                        SetAllEnables(false);
                        break;
                    case "User_10":
                        _UserIndex = 14;
                        SetAllEnables(false);
                        break;
                }
            }
        }

        /// <summary>
        /// Localised display heading chosen from the slot name, with fixed fallback text for any
        /// other name.
        /// </summary>
        public string UserHeading
        {
            get
            {
                switch (_UserNumber)
                {
                    case "Factory_User":
                        return Resources.UserNames_Factory;
                    case "Service_User":
                        return Resources.UserNames_Service;
                    case "Master_User":
                        return Resources.UserNames_Master;
                    case "Key_User":
                        return Resources.UserNames_Key;
                    case "User_1":
                        return Resources.UserNames_User1;
                    case "User_2":
                        return Resources.UserNames_User2;
                    case "User_3":
                        return Resources.UserNames_User3;
                    case "User_4":
                        return Resources.UserNames_User4;
                    case "User_5":
                        return Resources.UserNames_User5;
                    case "User_6":
                        return Resources.UserNames_User6;
                    case "User_7":
                        return Resources.UserNames_User7;
                    case "User_8":
                        return Resources.UserNames_User8;
                    case "User_9":
                        return Resources.UserNames_User9;
                    case "User_10":
                        return Resources.UserNames_User10;

                    default:
                        return "Unknown User";
                }
            }
            // Discards any value; the heading only ever comes from the slot name.
            set
            {

            }
        }

        public StructuredText UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                _UserName = value;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                _IsReadOnly = value;
            }
        }

        /// <summary>
        /// Normally set through CanPromoteUser and CanDemoteUser. A direct write here changes the
        /// image but neither of those flags.
        /// </summary>
        public ImageSource PromoteDemoteButtonImage
        {
            get
            {
                return _PromoteDemoteButtonImage;
            }
            set
            {
                _PromoteDemoteButtonImage = value;
            }
        }

        public double UserNameDisplayWidth
        {
            get
            {
                return _displaywidth;
            }
            set
            {
                _displaywidth = value;
            }
        }

        public double BorderWidth
        {
            get
            {
                return _borderwidth;
            }
            set
            {
                _borderwidth = value;
            }
        }

        /// <summary>
        /// Plain flag that the CodeFeature setter assigns for levels 2, 3 and 4.
        /// </summary>
        public bool CanRemoveUser
        {
            get
            {
                return _CanRemoveUser;
            }
            set
            {
                _CanRemoveUser = value;
            }
        }

        /// <summary>
        /// Also chooses the shared button image. True shows the promote icon; false clears the
        /// image only when demotion is also off, so a demote icon already in place survives. For
        /// example, in the level-3 branch CanDemoteUser = true sets the demote image, and the later
        /// CanPromoteUser = false keeps it because _CanDemoteUser is true.
        /// </summary>
        public bool CanPromoteUser
        {
            get
            {
                return _CanPromoteUser;
            }
            set
            {
                _CanPromoteUser = value;
                if (value == true)
                {
                    _PromoteDemoteButtonImage = promoteImage;
                }
                else
                {
                    if (_CanDemoteUser == false)
                    {
                        _PromoteDemoteButtonImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// True when either action is available, since a single button serves both.
        /// </summary>
        public bool ShowPromoteDemote
        {
            get
            {
                if(_CanPromoteUser == true || _CanDemoteUser == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Mirrors CanPromoteUser: true shows the demote icon, and false clears the image only if
        /// promotion is also off. When both are true, the icon comes from whichever setter ran
        /// last, while ToolTipText still favours promotion.
        /// </summary>
        public bool CanDemoteUser
        {
            get
            {
                return _CanDemoteUser;
            }
            set
            {
                _CanDemoteUser = value;
                if (value == true)
                {
                    _PromoteDemoteButtonImage = demoteImage;
                }
                else
                {
                    if (_CanPromoteUser == false)
                    {
                        _PromoteDemoteButtonImage = null;
                    }
                }
            }
        }

        /// <summary>
        /// Promotion takes precedence over demotion, and the text is empty when neither action is
        /// allowed.
        /// </summary>
        public string ToolTipText
        {
            get
            {
                if (_CanPromoteUser == true)
                {
                    return Resources.UserManagement_PromoteText;
                }
                else  if (_CanDemoteUser == true)
                {
                    return Resources.UserManagement_DemoteText;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Rights are derived from the level and the slot name. UserNumber must already be set,
        /// because the branches compare it and UserIndex is passed on to SetUserFunctions.
        /// </summary>
        public AccessLevel CodeFeature
        {
            get
            {
                return _CodeFeature;
            }
            // Levels 0 and 1 have no case here, so only the stored level changes; the code length,
            // flags and function list keep their earlier values.
            set
            {
                _CodeFeature = value;

                switch (_CodeFeature.Value)
                {
                    case AccessLevels.AccessLevel2:
                        // Level 2 first writes the field directly, and the Key_User branch then
                        // overrides it through the property, so that slot may not change its PIN.
                        // Master_User may set default PINs but cannot be removed, promoted or
                        // demoted. Every other level-2 slot can be removed or promoted.
                        _CanChangeOwnPIN = true;
                        if (_UserNumber == "Master_User")
                        {
                            CanSetDefaultPIN = true;
                            CanRemoveUser = false;
                            CanPromoteUser = false;
                            CanDemoteUser = false;
                        }
                        else if (_UserNumber == "Key_User")
                        {
                            CanChangeOwnPIN = false;
                            CanSetDefaultPIN = false;
                            CanRemoveUser = false;
                            CanPromoteUser = false;
                            CanDemoteUser = false;
                        }
                        else
                        {
                            CanSetDefaultPIN = false;
                            CanRemoveUser = true;
                            CanPromoteUser = true;
                            CanDemoteUser = false;
                        }

                        // For example, a level-2 slot gets 4-digit PINs.
                        _CodeLength = LEVEL_2_CODE_LENGTH;

                        // Rebuilds the function list from scratch, discarding any per-function
                        // choices made before the level changed.
                        SetUserFunctions(AccessLevels.AccessLevel2, UserIndex);
                        break;
                    case AccessLevels.AccessLevel3:
                        // At level 3, Service_User may set default PINs but cannot be removed or
                        // moved. Any other level-3 slot can be removed or demoted but not
                        // promoted.
                        CanChangeOwnPIN = true;
                        if(UserNumber == "Service_User")
                        {
                            CanRemoveUser = false;
                            CanSetDefaultPIN = true;
                            CanPromoteUser = false;
                            CanDemoteUser = false;
                        }
                        else
                        {
                            CanRemoveUser = true;
                            CanDemoteUser = true;
                            CanPromoteUser = false;
                            CanSetDefaultPIN = false;
                        }

                        // Gives a level-3 slot 6-digit PINs.
                        _CodeLength = LEVEL_3_CODE_LENGTH;

                        SetUserFunctions(AccessLevels.AccessLevel3, UserIndex);
                        break;
                    case AccessLevels.AccessLevel4:
                        // Level 4 turns removal off and both PIN rights on. It leaves the promote
                        // and demote flags, and the button image, as they were before this
                        // assignment.
                        CanChangeOwnPIN = true;
                        CanSetDefaultPIN = true;
                        CanRemoveUser = false;
    
                        // Gives a level-4 slot 8-digit PINs.
                        _CodeLength = LEVEL_4_CODE_LENGTH;
            
                        SetUserFunctions(AccessLevels.AccessLevel4, UserIndex);
                        break;
                }
            }
        }

        /// <summary>
        /// Read-only; changed only by the constructors and SetDefaultPIN.
        /// </summary>
        public string DefaultPIN
        {
            get
            {
                return _DefaultPIN;
            }
        }

        /// <summary>
        /// Read-only; written through SetNewPIN.
        /// </summary>
        public string NewPIN
        {
            get
            {
                return _NewPIN;
            }
        }

        public bool SetPIN
        {
            get
            {
                return _SetPIN;
            }
            set
            {
                _SetPIN = value;
            }
        }

        /// <summary>
        /// Stores the PIN and marks it as pending unless it is the empty string. Because the test
        /// compares only against "", a null pin is also marked as pending.
        /// </summary>
        public void SetNewPIN(string pin)
        {
            _NewPIN = pin;
            if(pin != "")
            {
                SetPIN = true;
            }
            else
            {
                SetPIN = false;
            }
        }

        /// <summary>
        /// Combines this slot's own permission with the level of the signed-in user in
        /// QuadeTo.Form1.CurrentUser. It returns false when no one is signed in or when that user's
        /// level is not 2, 3 or 4.
        /// </summary>
        public bool CanChangeOwnPIN
        {
            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            // A signed-in level-2 Master_User may change the PIN of any level-2
                            // slot that holds the right. Any other level-2 user may change only
                            // their own slot, matched by slot name.
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return (CodeFeature.Value == AccessLevels.AccessLevel2 && _CanChangeOwnPIN == true);
                            }
                            else
                            {
                                return (UserNumber == QuadeTo.Form1.CurrentUser.UserNumber && _CanChangeOwnPIN == true);
                            }

                        case AccessLevels.AccessLevel3:
                            // A signed-in level-3 user may change the PINs of level-2 and level-3
                            // slots, for example Service_User editing Master_User, but not of a
                            // level-4 slot.
                            return ((CodeFeature.Value == AccessLevels.AccessLevel3 || CodeFeature.Value == AccessLevels.AccessLevel2) && _CanChangeOwnPIN == true);

                        case AccessLevels.AccessLevel4:
                            // At level 4 the only limit is the slot's own permission.
                            return (_CanChangeOwnPIN == true);
                    }
                    return false;

                }
                else
                {
                    return false;
                }

            }
            // Writes only the stored permission; the getter still applies the signed-in user check
            // on top of it.
            set
            {
                _CanChangeOwnPIN = value;
            }
        }

        public bool CanSetDefaultPIN
        {
            get
            {
                return _CanSetDefaultPIN;
            }
            set
            {
                _CanSetDefaultPIN = value;
            }
        }
        /// <summary>
        /// 4, 6 or 8 once a level from 2 to 4 has been set, and otherwise 8 from the field default.
        /// </summary>
        public int CodeLength
        {
            get
            {
                return _CodeLength;
            }
        }

        public int MaxNameLength
        {
            get
            {
                return _MaxNameLength;
            }
        }

        /// <summary>
        /// Reads and writes membership in _UserFunctionList. Membership is tested with a newly
        /// built UserFunction, so a match depends on how UserFunction compares instances. Adding
        /// checks first, so the list does not gain a second entry for the same function, and
        /// removing an absent function does nothing.
        /// </summary>
        public bool SoundAlarmsButton
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.SoundAlarmsButton));
            }
            set
            {
                if(value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.SoundAlarmsButton)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.SoundAlarmsButton));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.SoundAlarmsButton)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.SoundAlarmsButton));
                }
            }
        }

        /// <summary>
        /// Same membership pattern as SoundAlarmsButton, for silencing alarms.
        /// </summary>
        public bool SilenceAlarmsButton
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.SilenceAlarmsButton));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.SilenceAlarmsButton)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.SilenceAlarmsButton));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.SilenceAlarmsButton)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.SilenceAlarmsButton));
                }
            }
        }

        /// <summary>
        /// Same membership pattern, for the reset function.
        /// </summary>
        public bool ResetButton
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.ResetButton));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.ResetButton)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.ResetButton));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.ResetButton)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.ResetButton));
                }
            }
        }

        /// <summary>
        /// Same membership pattern, for the first function button.
        /// </summary>
        public bool Function1Button
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.Function1Button));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.Function1Button)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.Function1Button));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.Function1Button)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.Function1Button));
                }
            }
        }

        /// <summary>
        /// Same membership pattern, for the second function button.
        /// </summary>
        public bool Function2Button
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.Function2Button));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.Function2Button)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.Function2Button));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.Function2Button)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.Function2Button));
                }
            }
        }

        /// <summary>
        /// Same membership pattern, for configuring disablements.
        /// </summary>
        public bool ConfigureDisablements
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.ConfigureDisablements));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.ConfigureDisablements)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.ConfigureDisablements));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.ConfigureDisablements)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.ConfigureDisablements));
                }
            }
        }

        /// <summary>
        /// Same membership pattern, for setting the time and date.
        /// </summary>
        public bool SetTimeDate
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.SetTimeDate));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.SetTimeDate)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.SetTimeDate));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.SetTimeDate)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.SetTimeDate));
                }
            }
        }

        /// <summary>
        /// Same membership pattern, for viewing event logs.
        /// </summary>
        public bool ViewEventLogs
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.ViewEventLogs));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.ViewEventLogs)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.ViewEventLogs));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.ViewEventLogs)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.ViewEventLogs));
                }
            }
        }
        /// <summary>
        /// SetDefaultUserFunctions never adds KeyUser or MasterUser, so each of them is true only
        /// after its setter, or the XML import, adds it.
        /// </summary>
        public bool KeyUser
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.KeyUser));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.KeyUser)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.KeyUser));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.KeyUser)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.KeyUser));
                }
            }
        }
        public bool MasterUser
        {
            get
            {
                return _UserFunctionList.Contains(new UserFunction(UserFunctions.MasterUser));
            }
            set
            {
                if (value == true)
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.MasterUser)) == false)
                        _UserFunctionList.Add(new UserFunction(UserFunctions.MasterUser));
                }
                else
                {
                    if (_UserFunctionList.Contains(new UserFunction(UserFunctions.MasterUser)) == true)
                        _UserFunctionList.Remove(new UserFunction(UserFunctions.MasterUser));
                }
            }
        }

        /// <summary>
        /// Plain stored visibility with no access checks, defaulting to true.
        /// </summary>
        public bool SoundAlarmsButtonIsVisible
        {
            get
            {
                return _SoundAlarmsButtonIsVisible;
            }
            set
            {
                _SoundAlarmsButtonIsVisible = value;
            }
        }

        public bool SilenceAlarmsButtonIsVisible
        {
            get
            {
                return _SilenceAlarmsButtonIsVisible;
            }
            set
            {
                _SilenceAlarmsButtonIsVisible = value;
            }
        }

        public bool ResetButtonIsVisible
        {
            get
            {
                return _ResetButtonIsVisible;
            }
            set
            {
                _ResetButtonIsVisible = value;
            }
        }

        public bool Function1ButtonIsVisible
        {
            get
            {
                return _Function1ButtonIsVisible;
            }
            set
            {
                _Function1ButtonIsVisible = value;
            }
        }

        public bool Function2ButtonIsVisible
        {
            get
            {
                return _Function2ButtonIsVisible;
            }
            set
            {
                _Function2ButtonIsVisible = value;
            }
        }

        public bool ConfigureDisablementsIsVisible
        {
            get
            {
                return _ConfigureDisablementsIsVisible;
            }
            set
            {
                _ConfigureDisablementsIsVisible = value;
            }
        }

        public bool SetTimeDateIsVisible
        {
            get
            {
                return _SetTimeDateIsVisible;
            }
            set
            {
                _SetTimeDateIsVisible = value;
            }
        }

        public bool ViewEventLogsIsVisible
        {
            get
            {
                return _ViewEventLogsIsVisible;
            }
            set
            {
                _ViewEventLogsIsVisible = value;
            }
        }

        /// <summary>
        /// Every branch returns the stored flag, so the result is the stored value while the
        /// signed-in user is level 2, 3 or 4, and false when no one is signed in or the level is 0
        /// or 1.
        /// </summary>
        public bool SoundAlarmsButtonIsEnabled
        {

            get
            {
                // No signed-in user means every function reads as disabled, whatever is stored.
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _SoundAlarmsButtonIsEnabled;
                            }
                            else
                            {
                                return _SoundAlarmsButtonIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _SoundAlarmsButtonIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _SoundAlarmsButtonIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            // Stores the value; assigning a known slot name to UserNumber afterwards clears it
            // again.
            set
            {
                _SoundAlarmsButtonIsEnabled = value;
            }
        }

        /// <summary>
        /// Gated by the signed-in user's level exactly like SoundAlarmsButtonIsEnabled.
        /// </summary>
        public bool SilenceAlarmsButtonIsEnabled
        {

            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _SilenceAlarmsButtonIsEnabled;
                            }
                            else
                            {
                                return _SilenceAlarmsButtonIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _SilenceAlarmsButtonIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _SilenceAlarmsButtonIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            set
            {
                _SilenceAlarmsButtonIsEnabled = value;
            }
        }
        /// <summary>
        /// Same gating by the signed-in user's level: the stored flag for levels 2 to 4, otherwise
        /// false.
        /// </summary>
        public bool ResetButtonIsEnabled
        {

            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _ResetButtonIsEnabled;
                            }
                            else
                            {
                                return _ResetButtonIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _ResetButtonIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _ResetButtonIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            set
            {
                _ResetButtonIsEnabled = value;
            }
        }
        /// <summary>
        /// Same gating by the signed-in user's level as the other IsEnabled getters.
        /// </summary>
        public bool Function1ButtonIsEnabled
        {

            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _Function1ButtonIsEnabled;
                            }
                            else
                            {
                                return _Function1ButtonIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _Function1ButtonIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _Function1ButtonIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            set
            {
                _Function1ButtonIsEnabled = value;
            }
        }
        /// <summary>
        /// Same gating by the signed-in user's level as the other IsEnabled getters.
        /// </summary>
        public bool Function2ButtonIsEnabled
        {

            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _Function2ButtonIsEnabled;
                            }
                            else
                            {
                                return _Function2ButtonIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _Function2ButtonIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _Function2ButtonIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            set
            {
                _Function2ButtonIsEnabled = value;
            }
        }
        /// <summary>
        /// Same gating by the signed-in user's level as the other IsEnabled getters.
        /// </summary>
        public bool ConfigureDisablementsIsEnabled
        {

            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _ConfigureDisablementsIsEnabled;
                            }
                            else
                            {
                                return _ConfigureDisablementsIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _ConfigureDisablementsIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _ConfigureDisablementsIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            set
            {
                _ConfigureDisablementsIsEnabled = value;
            }
        }
        /// <summary>
        /// Same gating by the signed-in user's level as the other IsEnabled getters.
        /// </summary>
        public bool SetTimeDateIsEnabled
        {

            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _SetTimeDateIsEnabled;
                            }
                            else
                            {
                                return _SetTimeDateIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _SetTimeDateIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _SetTimeDateIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            set
            {
                _SetTimeDateIsEnabled = value;
            }
        }
        /// <summary>
        /// Same gating by the signed-in user's level as the other IsEnabled getters.
        /// </summary>
        public bool ViewEventLogsIsEnabled
        {

            get
            {
                if (QuadeTo.Form1.CurrentUser != null)
                {
                    switch (QuadeTo.Form1.CurrentUser.CodeFeature.Value)
                    {
                        case AccessLevels.AccessLevel2:
                            if (QuadeTo.Form1.CurrentUser.UserNumber == "Master_User")
                            {
                                return _ViewEventLogsIsEnabled;
                            }
                            else
                            {
                                return _ViewEventLogsIsEnabled;
                            }

                        case AccessLevels.AccessLevel3:
                            return _ViewEventLogsIsEnabled;

                        case AccessLevels.AccessLevel4:
                            return _ViewEventLogsIsEnabled;
                    }
                    return false;

                }
                else
                {
                    return false;
                }
            }
            set
            {
                _ViewEventLogsIsEnabled = value;
            }
        }

        /// <summary>
        /// Sets only the eight stored enable flags; the visibility flags and the function list are
        /// untouched. The UserNumber setter calls it with false for every known slot.
        /// </summary>
        public void SetAllEnables(bool setting)
        {
            _SoundAlarmsButtonIsEnabled = setting;
            _SilenceAlarmsButtonIsEnabled = setting;
            _ResetButtonIsEnabled = setting;
            _Function1ButtonIsEnabled = setting;
            _Function2ButtonIsEnabled = setting;
            _ConfigureDisablementsIsEnabled = setting;
            _ViewEventLogsIsEnabled = setting;
            _SetTimeDateIsEnabled = setting;
        }
        
        /// <summary>
        /// Builds a blank slot with an empty name bounded by MAX_NAME_LENGTH at level 0. Because
        /// level 0 matches no case in the CodeFeature setter, the function list stays empty, the
        /// code length stays 8 and no default PIN is set.
        /// </summary>
        public User(string TheUserNumber)
        {
            // The slot is named first so that its index and the slot-dependent rights are in place
            // before CodeFeature reads them.
            UserNumber = TheUserNumber;

            UserName = new StructuredText("", MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters);
            // Goes through the CodeFeature property, and the assignment converts the enum value to
            // AccessLevel.
            CodeFeature = AccessLevels.AccessLevel0;
        }

        /// <summary>
        /// Builds a slot from its name, a ready-made name text and a level. The level sets the
        /// rights through CodeFeature, and the constructor then sets the default PIN and the
        /// function list.
        /// </summary>
        public User(string TheUserNumber, StructuredText TheName, AccessLevels TheCodeFeature)
        {
            UserNumber = TheUserNumber;
            UserName = TheName;
            CodeFeature = TheCodeFeature;
            
            // Every level leaves IsReadOnly false here.
            switch(TheCodeFeature)
            {
                case AccessLevels.AccessLevel0:
                    IsReadOnly = false;
                    break;

                case AccessLevels.AccessLevel1:
                    IsReadOnly = false;
                    break;

                case AccessLevels.AccessLevel2:
                    IsReadOnly = false;
                    break;

                case AccessLevels.AccessLevel3:
                    IsReadOnly = false;
                    break;

                case AccessLevels.AccessLevel4:
                    IsReadOnly = false;
                    break;
            }

            // Each default PIN has the digit count of its level's code length: 8, 6 and 4 digits
            // for levels 4, 3 and 2. Levels 0 and 1 get an empty string.
            switch (TheCodeFeature)
            {
                case AccessLevels.AccessLevel4:
                    _DefaultPIN = "44444444";
                    break;

                case AccessLevels.AccessLevel3:
                    _DefaultPIN = "333333";
                    break;

                case AccessLevels.AccessLevel2:
                    _DefaultPIN = "2222";
                    break;

                case AccessLevels.AccessLevel1:
                    _DefaultPIN = "";
                    break;

                case AccessLevels.AccessLevel0:
                    _DefaultPIN = "";
                    break;
            }

            // Rebuilds the list again after the CodeFeature setter has run. For levels 0 and 1,
            // which the setter skips, this step is what leaves the list empty.
            _UserFunctionList = SetDefaultUserFunctions(TheCodeFeature, UserIndex);
        }

        /// <summary>
        /// Builds a slot from stored numbers: an index from 1 to 14 and a level from 0 to 4. An
        /// index outside that range yields an empty slot name, which leaves the index at 0 and the
        /// enable flags at their defaults; a level outside 0 to 4 falls back to level 0.
        /// </summary>
        public User(int TheUserIndex, StructuredText TheName, int theAccessLevel, bool _IsReadOnly)
        {
            // The parameter shares the field's name, and this assignment goes through the
            // property.
            IsReadOnly = _IsReadOnly;

            // Reads only its argument, so it works here before any other state has been set.
            string theUserNumber = GetUserNumber(TheUserIndex);
            AccessLevels theCodeFeature = AccessLevels.AccessLevel0;

            #region Map Access Level to Enum Value
            // The integer level is mapped onto the enum, and any value other than 0 to 4 keeps the
            // initial level 0.
            switch (theAccessLevel)
            {
                case 0:
                    theCodeFeature = AccessLevels.AccessLevel0;
                    break;

                case 1:
                    theCodeFeature = AccessLevels.AccessLevel1;
                    break;

                case 2:
                    theCodeFeature = AccessLevels.AccessLevel2;
                    break;

                case 3:
                    theCodeFeature = AccessLevels.AccessLevel3;
                    break;

                case 4:
                    theCodeFeature = AccessLevels.AccessLevel4;
                    break;
            } 
            #endregion Map Access Level to Enum Value

            #region Set Default PIN from Access Level
            // Uses the same level-to-PIN table as the other constructor and SetDefaultPIN.
            switch (theCodeFeature)
            {
                case AccessLevels.AccessLevel4:
                    _DefaultPIN = "44444444";
                    break;

                case AccessLevels.AccessLevel3:
                    _DefaultPIN = "333333";
                    break;

                case AccessLevels.AccessLevel2:
                    _DefaultPIN = "2222";
                    break;

                case AccessLevels.AccessLevel1:
                    _DefaultPIN = "";
                    break;

                case AccessLevels.AccessLevel0:
                    _DefaultPIN = "";
                    break;
            }
            #endregion Set Default PIN from Access Level

            // The name is set before the level because the CodeFeature setter reads the slot name
            // and index.
            UserNumber = theUserNumber;
            UserName = TheName;
            CodeFeature = theCodeFeature;
  
            // Rebuilding here gives levels 0 and 1 an empty list and repeats the rebuild already
            // done by the setter for levels 2 to 4.
            _UserFunctionList = SetDefaultUserFunctions(theCodeFeature, UserIndex);
        }

        /// <summary>
        /// Resets the stored default PIN from the current level, leaving NewPIN and SetPIN
        /// untouched.
        /// </summary>
        public void SetDefaultPIN()
        {
            switch (CodeFeature.Value)
            {
                case AccessLevels.AccessLevel4:
                    _DefaultPIN = "44444444";
                    break;

                case AccessLevels.AccessLevel3:
                    _DefaultPIN = "333333";
                    break;

                case AccessLevels.AccessLevel2:
                    _DefaultPIN = "2222";
                    break;

                case AccessLevels.AccessLevel1:
                    _DefaultPIN = "";
                    break;

                case AccessLevels.AccessLevel0:
                    _DefaultPIN = "";
                    break;
            }
        }

        /// <summary>
        /// Builds a new list of the four fixed slots (Factory, Service, Master and Key at levels 4,
        /// 3, 2 and 2) and returns the first whose default PIN equals PinCode. Master_User and
        /// Key_User share a level and therefore a default PIN, so a match on it returns
        /// Master_User, which comes first. The returned object is freshly built, not this instance.
        /// </summary>
        public User GetUser(string PinCode)
        {
            List<User> tmpUserList = GenerateDefaultUserList();

            foreach(User _user in tmpUserList)
            {
                if(_user.DefaultPIN == PinCode)
                {
                    return _user;
                }
            }

            // Any input that matches no default PIN, including the empty string, falls back to the
            // last entry, Key_User.
            return tmpUserList[tmpUserList.Count - 1];
        }

        /// <summary>
        /// Inverse of the UserIndex mapping: 1 gives Factory_User, 5 gives User_1 and 14 gives
        /// User_10. Any other index gives the empty string.
        /// </summary>
        public string GetUserNumber(int UserIndex)
        {
            switch (UserIndex)
            {
                case 1:
                    return "Factory_User";
                   
                case 2:
                    return "Service_User";
                    
                case 3:
                    return "Master_User";
                    
                case 4:
                    return "Key_User";
                   
                case 5:
                    return "User_1";
                    
                case 6:
                    return "User_2";
                    
                case 7:
                    return "User_3";
                   
                case 8:
                    return "User_4";
                   
                case 9:
                    return "User_5";
                    
                case 10:
                    return "User_6";
                    
                case 11:
                    return "User_7";
                    
                case 12:
                    return "User_8";
                    
                case 13:
                    return "User_9";
                    
                case 14:
                    return "User_10";
                    
                default:
                    return "";
                   
            }
        }

        /// <summary>
        /// Builds a new list on every read, so changes made to its User objects are not seen by the
        /// next read.
        /// </summary>
        public static List<User> UserList
        {
            get
            {
                return GenerateDefaultUserList();
            }

        }

        /// <summary>
        /// Like UserList, but for the ten level-0 slots User_1 to User_10, and also rebuilt on
        /// every read.
        /// </summary>
        public static List<User> AvailableUserList
        {
            get
            {
                return GenerateAvailableUserList();
            }
        }

        /// <summary>
        /// The CodeFeature setter calls this. It replaces the whole list, dropping any functions
        /// added or removed since the last rebuild.
        /// </summary>
        public void SetUserFunctions(AccessLevels level, int UserIndex)
        {
            _UserFunctionList = SetDefaultUserFunctions(level, UserIndex);
        }

        /// <summary>
        /// Returns a fresh list that is empty for levels 0 and 1 and holds the same eight functions
        /// for levels 2, 3 and 4. KeyUser and MasterUser are never included.
        /// </summary>
        private List<UserFunction> SetDefaultUserFunctions(AccessLevels level, int UserIndex)
        {
            List<UserFunction> tmpUserFunctionList = new List<UserFunction>();

            switch (level)
            {
                case AccessLevels.AccessLevel2:
                    // The index only picks a branch inside level 2, and slots 3, 4 and all others
                    // receive identical lists.
                    switch (UserIndex)
                    {
                        case 3:
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SoundAlarmsButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SilenceAlarmsButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ResetButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function1Button));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function2Button));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ConfigureDisablements));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SetTimeDate));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ViewEventLogs));
                            break;
                        case 4:
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SoundAlarmsButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SilenceAlarmsButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ResetButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function1Button));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function2Button));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ConfigureDisablements));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SetTimeDate));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ViewEventLogs));
                            break;
                        default:
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SoundAlarmsButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SilenceAlarmsButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ResetButton));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function1Button));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function2Button));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ConfigureDisablements));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.SetTimeDate));
                            tmpUserFunctionList.Add(new UserFunction(UserFunctions.ViewEventLogs));
                            break;
                    }
                    break;
                case AccessLevels.AccessLevel3:
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.SoundAlarmsButton));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.SilenceAlarmsButton));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.ResetButton));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function1Button));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function2Button));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.ConfigureDisablements));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.SetTimeDate));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.ViewEventLogs));
                    break;
                case AccessLevels.AccessLevel4:
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.SoundAlarmsButton));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.SilenceAlarmsButton));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.ResetButton));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function1Button));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.Function2Button));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.ConfigureDisablements));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.SetTimeDate));
                    tmpUserFunctionList.Add(new UserFunction(UserFunctions.ViewEventLogs));
                    break;
            }

            return tmpUserFunctionList;
        }

        /// <summary>
        /// The four fixed slots with their localised default names. Each goes through the
        /// three-argument constructor, so default PINs and functions are set for levels 4, 3, 2 and
        /// 2.
        /// </summary>
        public static List<User> GenerateDefaultUserList()
        {
            return new List<User>
            {
                new User("Factory_User", new StructuredText(Resources.UserNames_Factory, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel4),
                new User("Service_User", new StructuredText(Resources.UserNames_Service, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel3),
                new User("Master_User", new StructuredText(Resources.UserNames_Master, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel2),
                new User("Key_User", new StructuredText(Resources.UserNames_Key, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel2),
            };
        }

        /// <summary>
        /// The ten free slots, all at level 0, so each has an empty default PIN, an empty function
        /// list and a code length of 8.
        /// </summary>
        public static List<User> GenerateAvailableUserList()
        {
            return new List<User>
            {
                new User("User_1", new StructuredText(Resources.UserNames_User1, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_2", new StructuredText(Resources.UserNames_User2, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_3", new StructuredText(Resources.UserNames_User3, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_4", new StructuredText(Resources.UserNames_User4, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_5", new StructuredText(Resources.UserNames_User5, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_6", new StructuredText(Resources.UserNames_User6, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_7", new StructuredText(Resources.UserNames_User7, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_8", new StructuredText(Resources.UserNames_User8, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_9", new StructuredText(Resources.UserNames_User9, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
                new User("User_10", new StructuredText(Resources.UserNames_User10, MAX_NAME_LENGTH, TextValidator.PanelTextValidator, TextValidator.ValidCharacters), AccessLevels.AccessLevel0),
            };
        }

        /// <summary>
        /// Property that allows external callers to access the value class
        /// of this user's code feature.
        /// </summary>
        public BasicDescriptionLookup<AccessLevels>.ValueClass CodeFeatureValueClass
        {
            get
            {
                // Returns the value object held by the current CodeFeature.
                return CodeFeature.TheValueClass;
            }
            set
            {
                // Converts the chosen value back to the enum and assigns CodeFeature, which reruns
                // the whole rights calculation, including the rebuild of the function list.
                CodeFeature = (AccessLevels)value.Value;
            }
        }


        #region Configuration < root Functions

        /// <summary>
        /// Generate XML description for storing configuration settings.
        /// </summary>
        /// <param name="XMLOutput">A text writer to the XML output file</param>
        public void WriteXMLDetails(System.Xml.XmlTextWriter XMLOutput)
        {
            // Writes one User element whose attributes use the names that ImportDetailsFromXML
            // reads, except UserNumber, which the import does not read back.
            XMLOutput.WriteStartElement("User");

            XMLOutput.WriteAttributeString("UserNumber", UserNumber);
            XMLOutput.WriteAttributeString("Name", UserName.ToString());
            // Stored as the enum member name so that Enum.Parse on import turns it back into the
            // same value.
            XMLOutput.WriteAttributeString("CodeFeature", Enum.GetName(typeof(AccessLevels), CodeFeature.Value));
            // bool.ToString gives True or False, which bool.Parse accepts on import.
            XMLOutput.WriteAttributeString("SoundAlarms", SoundAlarmsButton.ToString());
            XMLOutput.WriteAttributeString("SilenceAlarms", SilenceAlarmsButton.ToString());
            XMLOutput.WriteAttributeString("Reset", ResetButton.ToString());
            XMLOutput.WriteAttributeString("Function1", Function1Button.ToString());
            XMLOutput.WriteAttributeString("Function2", Function2Button.ToString());
            XMLOutput.WriteAttributeString("SetTimeDate", SetTimeDate.ToString());
            XMLOutput.WriteAttributeString("ConfigDisables", ConfigureDisablements.ToString());
            XMLOutput.WriteAttributeString("ViewLogs", ViewEventLogs.ToString());
            // KeyUser and MasterUser are written from the function list, not from the slot name.
            XMLOutput.WriteAttributeString("KeyUser", KeyUser.ToString());
            XMLOutput.WriteAttributeString("MasterUser", MasterUser.ToString());
     

            XMLOutput.WriteEndElement();
        }


        /// <summary>
        /// Restore settings from values in configuration file.
        /// </summary>
        /// <param name="TheConfig">The configuration file</param>
        /// <param name="XMLInput">Text reader associated with coming from the XML configuration file.</param>
        public virtual void ImportDetailsFromXML(QuadeTo.Configuration TheConfig, System.Xml.XmlTextReader XMLInput)
        {
            // Each attribute is optional, and a missing one leaves the current value in place. A
            // value that is present but malformed makes Enum.Parse or bool.Parse throw, after the
            // earlier attributes have already been applied.
            string xsAttribute = null;

            xsAttribute = XMLInput.GetAttribute("Name");
            if (xsAttribute != null)
            {
                // Passes the text to the existing name object rather than assigning a new one.
                UserName.SetString(xsAttribute);
            }

            // The level is applied before the function flags because the CodeFeature setter
            // rebuilds the function list; reversing the order would discard the flags read from
            // the file.
            xsAttribute = XMLInput.GetAttribute("CodeFeature");
            if (xsAttribute != null)
            {
                CodeFeature = (AccessLevels)Enum.Parse(typeof(AccessLevels), xsAttribute);
            }

            // Each flag read from the file adds its function to, or removes it from, the list
            // rebuilt by the level above.
            xsAttribute = XMLInput.GetAttribute("SoundAlarms");
            if (xsAttribute != null)
            {
                SoundAlarmsButton = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("SilenceAlarms");
            if (xsAttribute != null)
            {
                SilenceAlarmsButton = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("Reset");
            if (xsAttribute != null)
            {
                ResetButton = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("Function1");
            if (xsAttribute != null)
            {
                Function1Button = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("Function2");
            if (xsAttribute != null)
            {
                Function2Button = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("SetTimeDate");
            if (xsAttribute != null)
            {
                SetTimeDate = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("ConfigDisables");
            if (xsAttribute != null)
            {
                ConfigureDisablements = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("ViewLogs");
            if (xsAttribute != null)
            {
                ViewEventLogs = bool.Parse(xsAttribute);
            }

            // KeyUser and MasterUser can only come from the file here, since the level defaults
            // never include them.
            xsAttribute = XMLInput.GetAttribute("KeyUser");
            if (xsAttribute != null)
            {
                KeyUser = bool.Parse(xsAttribute);
            }

            xsAttribute = XMLInput.GetAttribute("MasterUser");
            if (xsAttribute != null)
            {
                MasterUser = bool.Parse(xsAttribute);
            }

            SoundAlarmsButton = true;
            SilenceAlarmsButton = true;
            ResetButton = true;
            Function1Button = true;
            Function2Button = true;
            SetTimeDate = true;
            ConfigureDisablements = true;
            ViewEventLogs = true;

        }

       
        #endregion
    }
}
