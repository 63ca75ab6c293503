/*
 * Support types for a device configuration program: static character checks for panel text, access
 * to a CIE device and the project configuration, process-wide initialisation flags, two attributes
 * that describe device classes, a radio channel value with a channel-choice calculator, and row
 * models for backup paths and for zone and group enable switches. TextValidator tests each
 * character against strings supplied by ValidCIECharacters and ValidNumericCharacters.
 * TELLERARadioChannel keeps a channel in 1 to 32 or AUTOSET, and its ChannelChoices lists the
 * channels still offered for one of five CIE channel slots. BackupDataSet gathers
 * TELLERABackupPath entries for one device and sums them up as a count string. ZoneDisableEnable
 * and GroupDisableEnable pass enable changes through to their zone or group, or to every item in a
 * list.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Windows.Documents;
using System.ComponentModel;

namespace CaldaTia
{
    /// <summary>
    /// All checking is static, so callers use the class without an instance; the public constructor
    /// does nothing.
    /// </summary>
    public class TextValidator
    {
        /// <summary>
        /// Built once when the class is first used and shared by every call; ValidCharacters reads
        /// its character set from here.
        /// </summary>
        static readonly ValidCIECharacters _VC = new ValidCIECharacters();
        /// <summary>
        /// Shared the same way as _VC and supplies the character set behind ValidNumerics.
        /// </summary>
        static readonly ValidNumericCharacters _VN = new ValidNumericCharacters();
        public TextValidator()
        {
        
        }
    
        /// <summary>
        /// Returns false at the first character not found in ValidCharacters and true otherwise, so
        /// an empty string passes. A null string makes the foreach throw a NullReferenceException.
        /// </summary>
        public static bool PanelTextValidator(string text)
        {
            foreach (char c in text)
            {
                // Each char becomes a one-character string so that string.Contains, an ordinal
                // search, can test membership in the allowed set.
                if (!ValidCharacters.Contains(c.ToString()))
                {
                    return (false);
                }
            }
            return (true);
        }
    
    
        /// <summary>
        /// Same scan as PanelTextValidator but against ValidNumerics: empty input returns true,
        /// null input throws, and the first character outside the set gives false.
        /// </summary>
        public static bool PanelNumericValidator(string text)
        {
            foreach (char c in text)
            {
                if (!ValidNumerics.Contains(c.ToString()))
                {
                    return (false);
                }
            }
            return (true);
        }
    
        /// <summary>
        /// Read through on every access, so any change in _VC.ValidChars is picked up by
        /// PanelTextValidator.
        /// </summary>
        public static string ValidCharacters
        {
            get { return _VC.ValidChars; }
        }
        
        public static string ValidNumerics
        {
            get { return _VN.ValidNumericChars; }            
        }
        
    }

    /// <summary>
    /// Gives access to the CIE device and to the project configuration reached through
    /// QuadeTo.Form1.TheForm1.
    /// </summary>
    public class DeviceInstance
    {
        /// <summary>
        /// Returns the static _CIEDeviceInstance when it is set; otherwise asks the project
        /// configuration for its CIE device and casts the result to CIE. That fallback does not
        /// check TheForm1, TheProject or TheConfig for null, so it throws if any of them is
        /// missing.
        /// </summary>
        public CIE GetInstance()
        {
            if (_CIEDeviceInstance != null)
            {
                return _CIEDeviceInstance;
            }
            else
            {
                return (CIE)QuadeTo.Form1.TheForm1.TheProject.TheConfig.GetCIEDevice();
            }
        }
        
        /// <summary>
        /// Walks TheForm1, then TheProject, then TheConfig, checking each for null, and returns the
        /// configuration only when all three exist; any missing link gives null, so callers must
        /// handle a null result.
        /// </summary>
        public QuadeTo.Configuration GetConfig()
        {
            if (QuadeTo.Form1.TheForm1 != null)
            {
                if (QuadeTo.Form1.TheForm1.TheProject != null)
                {
                    if (QuadeTo.Form1.TheForm1.TheProject.TheConfig != null)
                        return QuadeTo.Form1.TheForm1.TheProject.TheConfig;

                }
            }
            return null;
        }
        
        /// <summary>
        /// Static and readonly, so it can be set only in a static initialiser and is shared by
        /// every DeviceInstance; GetInstance tests it before falling back to the configuration.
        /// </summary>
        static readonly CIE _CIEDeviceInstance;
    
    }

    /// <summary>
    /// Two process-wide flags shared through static fields; both start false and nothing here
    /// synchronises access to them.
    /// </summary>
    public class InitialisationState
    {
        public static bool initialisationComplete;
        public static bool haveReadFromPanel;
    }

    /// <summary>
    /// Used to identify properties of each device
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Class | AttributeTargets.Class)]
    public class TELLERADeviceAttribute : Attribute
    {
        /// <summary>
        /// Fixed limit kept with the attribute as a constant, so it can be read without an
        /// attribute instance.
        /// </summary>
        public const int MAX_NUMBER_CIE_POINTS = 4;
        public string Description;
        public string DefaultLocation;
        public uint NumberOfPoints;
        public uint NumberOfInputs;
        public uint NumberOfOutputs;
    
        /// <summary>
        /// Description is stored as given, but _DefaultLocation is used as a key into the project
        /// resources and the looked-up string is stored; ResourceManager.GetString returns null for
        /// an unknown key, so DefaultLocation can be null.
        /// </summary>
        public TELLERADeviceAttribute(string _Description, string _DefaultLocation, uint _NumberOfPoints, uint _NumberOfInputs, uint _NumberOfOutputs)
        {
            this.Description = _Description;
            DefaultLocation = QuadeTo.Properties.Resources.ResourceManager.GetString(_DefaultLocation);
            NumberOfInputs = _NumberOfInputs;
            NumberOfOutputs = _NumberOfOutputs;
            NumberOfPoints = _NumberOfPoints;
        }
    
    }
    
    /// <summary>
    /// Used to identify device which have multiple I or O
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class EMSIOAttribute : Attribute
    {
        public uint NumberOfPoints;
        /// <summary>
        /// Stores the point count as given; no range check is made.
        /// </summary>
        public EMSIOAttribute(uint _NumberOfPoints)
        {
            NumberOfPoints = _NumberOfPoints;
        }
    
    }

    /// <summary>
    /// Structure for maintaining radio channel check on each radio attached
    /// </summary>
    public class TELLERARadioChannel
    {
        /// <summary>
        /// AUTOSET is 0x1000 (4096), far outside 1 to 32, so it cannot be mistaken for a real
        /// channel number.
        /// </summary>
        public enum ChannelCodes
        {
            AUTOSET = 0x1000
        }

        public const uint MIN_CHANNEL = 1;
        public const uint MAX_CHANNEL = 32;
        /// <summary>
        /// The initial 1 is overwritten by every constructor, since each calls SetRadioChannel.
        /// </summary>
        private uint ChannelNumber = 1;
        
        /// <summary>
        /// A new channel with no number starts as AUTOSET, not channel 1.
        /// </summary>
        public TELLERARadioChannel()
        {
            SetRadioChannel((uint)ChannelCodes.AUTOSET);
        }
        
        /// <summary>
        /// Throws TELLERAError with ERROR_RANGE from SetRadioChannel when the number is neither 1
        /// to 32 nor AUTOSET, so no object is created.
        /// </summary>
        public TELLERARadioChannel(uint ChannelNumber)
        {
            SetRadioChannel(ChannelNumber);
        }
        
        /// <summary>
        /// Lets a channel be used where a uint is expected; the value may be AUTOSET (4096) rather
        /// than 1 to 32. Passing null throws a NullReferenceException.
        /// </summary>
        public static implicit operator uint(TELLERARadioChannel Val)
        {
            return Val.ChannelNumber;
        }
        
        /// <summary>
        /// Example: 0 and 33 give false, 1, 32 and 4096 (AUTOSET) give true; every other value is
        /// rejected.
        /// </summary>
        public static bool ValidateChannel(uint Channel)
        {
            if ((Channel <= MAX_CHANNEL && Channel >= MIN_CHANNEL) || Channel == (uint)ChannelCodes.AUTOSET)
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Accepts 1 to 32 or AUTOSET. Anything else, such as 0 or 33, throws TELLERAError with
        /// ERROR_RANGE and leaves the current channel unchanged.
        /// </summary>
        public void SetRadioChannel(uint ChanValue)
        {
            if (ValidateChannel(ChanValue))
            {
                ChannelNumber = ChanValue;
            }
            else
            {
                throw new SELTETIA.TELLERAError(SELTETIA.ResultCode.ERROR_RANGE);
            }
        }
        
        /// <summary>
        /// Prints the raw number, so AUTOSET shows as 4096.
        /// </summary>
        public override string ToString()
        {
            return (ChannelNumber.ToString());
        }

        /// <summary>
        /// MemberwiseClone copies the single uint field, so the copy can be changed with
        /// SetRadioChannel without affecting the original.
        /// </summary>
        public TELLERARadioChannel Clone()
        {
            return (TELLERARadioChannel) MemberwiseClone();
        }
        
        /// <summary>
        /// Builds the list of channel numbers, as strings, that may be offered for slot
        /// ChannelIndex (0 to 4) of a CIE. It reads all five slots, then checks the chosen slot
        /// against the other four only. A device that is not a CIE, or an index above 4, gives an
        /// empty list. This instance's own ChannelNumber plays no part.
        /// </summary>
        public List<string> ChannelChoices(TELLERABasicDevice dev, uint ChannelIndex, ChannelSelection ChannelType)
        {
            var dummy = new List<string>();
            var NumberOfClashingChannels = 0;
            var NumberOfValidChannels = 0;

            var theCIE = dev as CIE;
            if (theCIE != null)
            {
                // All five slots are read up front for the given ChannelType; each case below
                // ignores the slot being chosen so its current value never blocks itself.
                var c0 = theCIE.GetChannel(0, ChannelType);
                var c1 = theCIE.GetChannel(1, ChannelType);
                var c2 = theCIE.GetChannel(2, ChannelType);
                var c3 = theCIE.GetChannel(3, ChannelType);
                var c4 = theCIE.GetChannel(4, ChannelType);
                // The five cases share one logic and differ only in which slot is left out of the
                // comparisons.
                switch (ChannelIndex)
                {
                    case 0:
                        // Counts the other slots at or below 16 (the low band) and, below, those
                        // above 16 (the high band); these counts gate whole bands in the loop.
                        if (c1 < 17)
                            NumberOfClashingChannels ++;
                        if (c2 < 17)
                            NumberOfClashingChannels ++;
                        if (c3 < 17)
                            NumberOfClashingChannels ++;
                        if (c4 < 17)
                            NumberOfClashingChannels ++;
                        if (c1 > 16)
                            NumberOfValidChannels++;
                        if (c2 > 16)
                            NumberOfValidChannels++;
                        if (c3 > 16)
                            NumberOfValidChannels++;
                        if (c4 > 16)
                            NumberOfValidChannels++;
                            
                        // Example for slot 0 with c1=5, c2=20, c3=21, c4=22 and ChannelType not
                        // Disabled: one low, three high. Channels 4 to 6 are next to or equal to 5
                        // and are dropped, and every channel from 17 up is dropped because three
                        // others are high, giving 1 to 3 and 7 to 16.
                        for (uint i = MIN_CHANNEL; i <= MAX_CHANNEL; i++)
                        {
                            // At 16 only 16 and 15 are checked, not 17, so a slot on 17 does not
                            // block 16; together with the 17 rule below, the two bands do not
                            // block each other across the 16/17 boundary.
                            if (i == 16 && ChannelType != ChannelSelection.Disabled && (c1 == i || c2 == i || c3 == i || c4 == i || c1 == (i-1) || c2 == (i-1) || c3 == (i-1) || c4 == (i-1)))
                                continue;
                            else if (i == 17)
                            {
                                // At 17 only 17 and 18 are checked, so a slot on 16 does not block
                                // 17.
                                if (ChannelType != ChannelSelection.Disabled && (c1 == i || c2 == i || c3 == i || c4 == i || c1 == (i+1) || c2 == (i+1) || c3 == (i+1) || c4 == (i+1)))
                                    continue;
                            }
                            else if (ChannelType != ChannelSelection.Disabled && (c1 == i || c2 == i || c3 == i || c4 == i
                                                                                  ||
                                                                                  c1 == (i - 1) || c2 == (i - 1) ||
                                                                                  c3 == (i - 1) || c4 == (i - 1)
                                                                                  ||
                                                                                  c1 == (i + 1) || c2 == (i + 1) ||
                                                                                  c3 == (i + 1) || c4 == (i + 1)))
                                continue;
                            // With three or four other slots already in the low band, no low
                            // channel is offered.
                            if (NumberOfClashingChannels >= 3 && i < 17)
                                continue;
                            // Likewise, with three or four other slots in the high band, no high
                            // channel is offered.
                            if (NumberOfValidChannels >= 3 && i > 16)
                                continue;
                            
                            // Channels are added in rising order from 1 to 32, so the list comes
                            // back sorted.
                            dummy.Add(i.ToString());
                        }
                        
                        break;
                         
                    // Same rules as case 0 with slot 1 left out of the comparisons.
                    case 1:
                        if (c0 < 17)
                            NumberOfClashingChannels ++;
                        if (c2 < 17)
                            NumberOfClashingChannels ++;
                        if (c3 < 17)
                            NumberOfClashingChannels ++;
                        if (c4 < 17)
                            NumberOfClashingChannels ++;
                        if (c0 > 16)
                            NumberOfValidChannels++;
                        if (c2 > 16)
                            NumberOfValidChannels++;
                        if (c3 > 16)
                            NumberOfValidChannels++;
                        if (c4 > 16)
                            NumberOfValidChannels++;
                            
                        for (uint i = MIN_CHANNEL; i <= MAX_CHANNEL; i++)
                        {
                            if (i == 16 && ChannelType != ChannelSelection.Disabled && (c0 == i || c2 == i || c3 == i || c4 == i || c0 == (i-1) || c2 == (i-1) || c3 == (i-1) || c4 == (i-1)))
                                continue;
                            else if (i == 17)
                            {
                                if (ChannelType != ChannelSelection.Disabled && (c0 == i || c2 == i || c3 == i || c4 == i || c0 == (i+1) || c2 == (i+1) || c3 == (i+1) || c4 == (i+1)))
                                    continue;
                            }
                            else if (ChannelType != ChannelSelection.Disabled && (c0 == i || c2 == i || c3 == i || c4 == i
                                                                                  ||
                                                                                  c0 == (i - 1) || c2 == (i - 1) ||
                                                                                  c3 == (i - 1) || c4 == (i - 1)
                                                                                  ||
                                                                                  c0 == (i + 1) || c2 == (i + 1) ||
                                                                                  c3 == (i + 1) || c4 == (i + 1)))
                                continue;
                            if (NumberOfClashingChannels >= 3 && i < 17)
                                continue;
                            if (NumberOfValidChannels >= 3 && i > 16)
                                continue;
                            
                            dummy.Add(i.ToString());
                        }
                        break;
                        
                    // Same rules as case 0 with slot 2 left out of the comparisons.
                    case 2:
                        if (c0 < 17)
                            NumberOfClashingChannels ++;
                        if (c1 < 17)
                            NumberOfClashingChannels ++;
                        if (c3 < 17)
                            NumberOfClashingChannels ++;
                        if (c4 < 17)
                            NumberOfClashingChannels ++;
                        if (c0 > 16)
                            NumberOfValidChannels++;
                        if (c1 > 16)
                            NumberOfValidChannels++;
                        if (c3 > 16)
                            NumberOfValidChannels++;
                        if (c4 > 16)
                            NumberOfValidChannels++;
                            
                        for (uint i = MIN_CHANNEL; i <= MAX_CHANNEL; i++)
                        {
                            if (i == 16 && ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c3 == i || c4 == i || c0 == (i-1) || c1 == (i-1) || c3 == (i-1) || c4 == (i-1)))
                                continue;
                            else if (i == 17)
                            {
                                if (ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c3 == i || c4 == i || c0 == (i+1) || c1 == (i+1) || c3 == (i+1) || c4 == (i+1)))
                                    continue;
                            }
                            else if (ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c3 == i || c4 == i
                                                                                  ||
                                                                                  c0 == (i - 1) || c1 == (i - 1) ||
                                                                                  c3 == (i - 1) || c4 == (i - 1)
                                                                                  ||
                                                                                  c0 == (i + 1) || c1 == (i + 1) ||
                                                                                  c3 == (i + 1) || c4 == (i + 1)))
                                continue;
                            if (NumberOfClashingChannels >= 3 && i < 17)
                                continue;
                            if (NumberOfValidChannels >= 3 && i > 16)
                                continue;
                            dummy.Add(i.ToString());
                        }
                        break;
                        
                    // Same rules as case 0 with slot 3 left out of the comparisons.
                    case 3:
                        if (c0 < 17)
                            NumberOfClashingChannels ++;
                        if (c1 < 17)
                            NumberOfClashingChannels ++;
                        if (c2 < 17)
                            NumberOfClashingChannels ++;
                        if (c4 < 17)
                            NumberOfClashingChannels ++;
                        if (c0 > 16)
                            NumberOfValidChannels++;
                        if (c1 > 16)
                            NumberOfValidChannels++;
                        if (c2 > 16)
                            NumberOfValidChannels++;
                        if (c4 > 16)
                            NumberOfValidChannels++;
                            
                        for (uint i = MIN_CHANNEL; i <= MAX_CHANNEL; i++)
                        {
                            if (i == 16 && ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c2 == i || c4 == i || c0 == (i-1) || c1 == (i-1) || c2 == (i-1) || c4 == (i-1)))
                                continue;
                            else if (i == 17)
                            {
                                if (ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c2 == i || c4 == i || c0 == (i+1) || c1 == (i+1) || c2 == (i+1) || c4 == (i+1)))
                                    continue;
                            }
                            else if (ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c2 == i || c4 == i
                                                                                  ||
                                                                                  c0 == (i - 1) || c1 == (i - 1) ||
                                                                                  c2 == (i - 1) || c4 == (i - 1)
                                                                                  ||
                                                                                  c0 == (i + 1) || c1 == (i + 1) ||
                                                                                  c2 == (i + 1) || c4 == (i + 1)))
                                continue;
                            if (NumberOfClashingChannels >= 3 && i < 17)
                                continue;
                            if (NumberOfValidChannels >= 3 && i > 16)
                                continue;
                            dummy.Add(i.ToString());
                        }
                        break;
                        
                    // Same rules as case 0 with slot 4 left out of the comparisons.
                    case 4:
                        if (c0 < 17)
                            NumberOfClashingChannels ++;
                        if (c1 < 17)
                            NumberOfClashingChannels ++;
                        if (c2 < 17)
                            NumberOfClashingChannels ++;
                        if (c3 < 17)
                            NumberOfClashingChannels ++;
                        if (c0 > 16)
                            NumberOfValidChannels++;
                        if (c1 > 16)
                            NumberOfValidChannels++;
                        if (c2 > 16)
                            NumberOfValidChannels++;
                        if (c3 > 16)
                            NumberOfValidChannels++;
                            
                        for (uint i = MIN_CHANNEL; i <= MAX_CHANNEL; i++)
                        {
                            if (i == 16 && ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c2 == i || c3 == i || c0 == (i-1) || c1 == (i-1) || c2 == (i-1) || c3 == (i-1)))
                                continue;
                            else if (i == 17)
                            {
                                if (ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c2 == i || c3 == i || c0 == (i+1) || c1 == (i+1) || c2 == (i+1) || c3 == (i+1)))
                                    continue;
                            }
                            else if (ChannelType != ChannelSelection.Disabled && (c0 == i || c1 == i || c2 == i || c3 == i
                                                                                  ||
                                                                                  c0 == (i - 1) || c1 == (i - 1) ||
                                                                                  c2 == (i - 1) || c3 == (i - 1)
                                                                                  ||
                                                                                  c0 == (i + 1) || c1 == (i + 1) ||
                                                                                  c2 == (i + 1) || c3 == (i + 1)))
                                continue;
                            if (NumberOfClashingChannels >= 3 && i < 17)
                                continue;
                            if (NumberOfValidChannels >= 3 && i > 16)
                                continue;
                            dummy.Add(i.ToString());
                        }
                        break;
                }
            }
            return (dummy);
        }
    }

    /// <summary>
    /// data structure to track backup setups
    /// </summary>
    public class TELLERABackupPath
    {
        /// <summary>
        /// Both device fields hold the results of Clone() taken in the constructor, not the
        /// instances passed in, unless a setter replaces them later.
        /// </summary>
        TELLERABasicDevice _ReportDevice;
        TELLERABasicDevice _BackupDevice;
        /// <summary>
        /// Starts as Invalid, which the display properties show as "n/a".
        /// </summary>
        SignalSetting _BackupStatus = SignalSetting.Invalid;
        int _BackupLevel = 0;
        /// <summary>
        /// Null when there is no backup device, which can happen only if the setter clears it or
        /// Clone() returned null.
        /// </summary>
        public string BackupDeviceTypeAddress
        {
            get
            {
                if (_BackupDevice != null)
                {
                    return (_BackupDevice.GetTypeAddress());
                }
                else
                {
                    return null;
                }
            }
        }
        
        public TELLERABasicDevice ReportDevice
        {
            get
            {
                return _ReportDevice;    
            }
            set
            {
                _ReportDevice = value;
            }
        }
        
        public TELLERABasicDevice BackupDevice
        {
            get
            {
                return _BackupDevice;    
            }
            set
            {
                _BackupDevice = value;
            }
        }
        
        public SignalSetting BackupStatus
        {
            get
            {
                return _BackupStatus;    
            }
            set
            {
                _BackupStatus = value;
            }
        }
        public int BackupLevel
        {
            get
            {
                return _BackupLevel;    
            }
            set
            {
                _BackupLevel = value;
            }
        }
        /// <summary>
        /// Display text for the level: Invalid gives "n/a", Unknown or NoDevice give "--", any
        /// other status gives the number with " dB", e.g. level -72 gives "-72 dB".
        /// </summary>
        public string TheBackupLevel
        {
            get
            {
                if (_BackupStatus == (SignalSetting.Invalid))
                    return ("n/a");
                else if (_BackupStatus == SignalSetting.Unknown || _BackupStatus == SignalSetting.NoDevice)
                    return ("--");
                else 
                    return ((_BackupLevel).ToString() + " dB");
           }
        }
        /// <summary>
        /// Produces exactly the same text as TheBackupLevel by the same rules.
        /// </summary>
        public string ThedBBackupLevel
        {
            get
            {
                if (_BackupStatus == (SignalSetting.Invalid))
                    return ("n/a");
                else if (_BackupStatus == (SignalSetting.Unknown) || _BackupStatus == (SignalSetting.NoDevice))
                    return ("--");
                else 
                    return ((_BackupLevel).ToString() + " dB");
           }
        }
        /// <summary>
        /// Enum name of the status, e.g. "GoodSignal", used as display text.
        /// </summary>
        public string TheBackupStatusType
        {
            get
            {
                return _BackupStatus.ToString();
            }
        }

        /// <summary>
        /// Calls Clone() on both devices, so passing null for either throws a
        /// NullReferenceException before any field is set.
        /// </summary>
        public TELLERABackupPath(TELLERABasicDevice reportdevice, TELLERABasicDevice backupdevice, SignalSetting state, int level)
        {
            _ReportDevice = reportdevice.Clone();
            _BackupDevice = backupdevice.Clone();
            _BackupStatus = state;
            _BackupLevel = level;
        }
    }
    
    /// <summary>
    /// Data structure that collects device and all its backup information so it can be displayed once radio setup has been completed
    /// </summary>
    public class BackupDataSet
    {
        /// <summary>
        /// Holds the result of device.Clone() from the constructor.
        /// </summary>
        private TELLERABasicDevice _TheDevice;
        string _TheMainSignalPath;
        List<TELLERABackupPath> _BackupPaths;
        
        public TELLERABasicDevice TheDevice
        {
            get
            {
                return _TheDevice;    
            }
            set
            {
                _TheDevice = value;
            }
        }
        public string TheMainSignalPath
        {
            get
            {
                return _TheMainSignalPath;    
            }
            set
            {
                _TheMainSignalPath = value;
            }
        }
        public List<TELLERABackupPath> BackupPaths
        {
            get
            {
                return _BackupPaths;    
            }
            set
            {
                _BackupPaths = value;
            }
        }
        /// <summary>
        /// Good paths take priority: two good paths give "2". With no good paths the number of
        /// low-signal paths is shown as a negative, e.g. three low paths give "-3". With neither,
        /// "--". Paths in any other status are not counted.
        /// </summary>
        public string BackupPathsCount
        {
            get
            {
                if (CountGoodBackupPaths() > 0)
                {
                    return CountGoodBackupPaths().ToString();
                }
                else if (CountLowBackupPaths() > 0)
                {
                    return (-1 * CountLowBackupPaths()).ToString();
                }
                else
                {
                    return "--";
                }
            }
        
        
        }
        
        /// <summary>
        /// Goes through the TELLERABackupPath constructor, so both devices are cloned and neither
        /// may be null.
        /// </summary>
        public void AddBackupPath(TELLERABasicDevice reportDevice, TELLERABasicDevice backupDevice, SignalSetting backupStatus, int backupLevel)
        {
            var newPath = new TELLERABackupPath(reportDevice, backupDevice, backupStatus, backupLevel);
            _BackupPaths.Add(newPath);
        }
        
        /// <summary>
        /// Starts with an empty path list so AddBackupPath and the counters work at once; device
        /// must not be null, because Clone and TheMainSignalPath are called on it.
        /// </summary>
        public BackupDataSet(TELLERABasicDevice device)
        {
            _TheDevice = device.Clone();
            // Read from the passed device, not from the clone.
            _TheMainSignalPath = device.TheMainSignalPath;
            _BackupPaths = new List<TELLERABackupPath>();
        }
        
        /// <summary>
        /// Counts entries whose status is exactly GoodSignal; throws if BackupPaths has been set to
        /// null.
        /// </summary>
        public int CountGoodBackupPaths()
        {
            var dummy = (from a in _BackupPaths 
                         where a.BackupStatus == SignalSetting.GoodSignal 
                         select a).ToList();
            return (dummy.Count);
        }
        
        /// <summary>
        /// Counts entries whose status is exactly LowSignal, with the same null rule as
        /// CountGoodBackupPaths.
        /// </summary>
        public int CountLowBackupPaths()
        {
            var dummy = (from a in _BackupPaths
                         where a.BackupStatus == SignalSetting.LowSignal
                         select a).ToList();
            return (dummy.Count);
        }

    }
    
    /// <summary>
    /// structre to track disables and enables for tree starts here
    /// </summary>
    public class ZoneDisableEnable
    {
        /// <summary>
        /// The zone this row controls; null for rows built with the parameterless constructor, such
        /// as headers.
        /// </summary>
        readonly TELLERA_System.TELLERA_System_Structure.Zone _Zone;
        EnableDisableSetting _ZoneEnableIndiv;
        /// <summary>
        /// Value of the "all" switch; its getter returns this stored value and does not recompute
        /// it from the zones in the list.
        /// </summary>
        EnableDisableSetting _ZoneEnableAll;
        readonly Collection<TELLERA_System.TELLERA_System_Structure.Zone> _ZoneList;

        public Collection<TELLERA_System.TELLERA_System_Structure.Zone> ZoneList
        {
            get { return _ZoneList; }
        }

        /// <summary>
        /// Row for one zone with no list, so setting ZoneEnableAll only stores the value. The
        /// individual switch starts from the zone's current value, the all switch starts Enabled,
        /// and a null zone throws.
        /// </summary>
        public ZoneDisableEnable(TELLERA_System.TELLERA_System_Structure.Zone zone)
        {
            _Zone = zone;
            _ZoneList = null;
            _ZoneEnableIndiv = new EnableDisableSetting(zone.Enabled.Value);
            _ZoneEnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
        }

        /// <summary>
        /// Row that also carries a list of zones; setting ZoneEnableAll then pushes the value to
        /// each zone in it.
        /// </summary>
        public ZoneDisableEnable(TELLERA_System.TELLERA_System_Structure.Zone zone, Collection<TELLERA_System.TELLERA_System_Structure.Zone> zonelist)
        {
            _Zone = zone;
            _ZoneList = zonelist;
            _ZoneEnableIndiv = new EnableDisableSetting(zone.Enabled.Value);
            _ZoneEnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
        }

        /// <summary>
        /// Row not tied to a zone: both switches are null and TimerValue is cleared, so bindings to
        /// these switches see null.
        /// </summary>
        public ZoneDisableEnable()
        {
            _Zone = null;
            _ZoneList = null;
            _ZoneEnableIndiv = null;
            _ZoneEnableAll = null;
            TimerValue = null;
        }

        /// <summary>
        /// Always null.
        /// </summary>
        public BitmapImage DeviceIcon
        {
            get { return (null); }
        }

        public string DeviceIconPath
        {
            get;
            set;
        }

        public int RowHeight
        {
            get;
            set;
        }
        
        public int RowNumber
        {
            get;
            set;

        }

        public string IconPath
        {
            // Always null.
            get { return ((string)null); }
        }
        
        public TELLERA_System.TELLERA_System_Structure.Zone TheZone
        {
            get { return (_Zone); }
        }

        public string DataDescription
        {
            get;
            set;
        }
    
        public string LocationText
        {
            get;
            set;
        
        }
    
        public bool ShowIndEnable
        {
            get;
            set;
        }
    
        public bool ShowAllEnable
        {
            get;
            set;
        
        }
    
        public bool IsHeader
        {
            get;
            set;
        
        }
        public string ZoneText
        {
            get;
            set;
        }
        
        public string StatusText
        {
            get;
            set;
        }
        
        public string TimerValue
        {
            get;
            set;
        }

    
        /// <summary>
        /// The getter re-reads the zone's setting on each call, so the row follows changes made to
        /// the zone elsewhere.
        /// </summary>
        public EnableDisableSetting ZoneEnableIndiv
        {
            get
            {
                if (_Zone != null)
                    _ZoneEnableIndiv = _Zone.Enabled;
                return (_ZoneEnableIndiv);
            }
            
            set
            {
                _ZoneEnableIndiv = value;
                if (_Zone != null)
                {
                    // Writes to the zone only when the value really differs; otherwise
                    // TriggerZoneChanged is still raised, so listeners refresh even when nothing
                    // changed.
                    if (_Zone.Enabled.Value != value.Value)
                        _Zone.Enabled = value;
                    else
                        _Zone.TriggerZoneChanged(_Zone);
                }
            }
        }
        
        public EnableDisableSetting ZoneEnableAll
        {
            get
            {
                return (_ZoneEnableAll);
            }
            
            // The value is stored even when there is no list. For each zone in the list, a
            // differing value is written and an equal one just raises TriggerZoneChanged, as in
            // ZoneEnableIndiv.
            set
            {
                _ZoneEnableAll = value;
                if (_ZoneList != null)
                {
                    foreach (var a in _ZoneList)
                    {
                        if (a.Enabled.Value != value.Value)
                            a.Enabled = value;
                        else
                            a.TriggerZoneChanged(a);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Row model for enabling or disabling one group or a whole list of groups, built like
    /// ZoneDisableEnable but with plain backing fields.
    /// </summary>
    public class GroupDisableEnable
    {
        readonly TELLERA_System.TELLERA_System_Structure.Group _Group;
        string _DeviceIconPath;
        int _RowHeight;
        string _DataDescription;
        string _LocationText;
        string _GroupText;
        EnableDisableSetting _GroupIndividual_EnDis;
        EnableDisableSetting _GroupEnableAll;
        bool _ShowIndEnable;
        bool _ShowAllEnable;
        bool _IsHeader;
        /// <summary>
        /// Set only by the constructor that takes a list; GroupEnableAll pushes its value to every
        /// group in it.
        /// </summary>
        readonly List<TELLERA_System.TELLERA_System_Structure.Group> _GroupList;

        public List<TELLERA_System.TELLERA_System_Structure.Group> GroupList
        {
            get { return _GroupList; }
        }

        /// <summary>
        /// Row for one group with no list; the individual switch starts from the group's value, the
        /// all switch starts Enabled, and a null group throws.
        /// </summary>
        public GroupDisableEnable(TELLERA_System.TELLERA_System_Structure.Group group)
        {
            _Group = group;
            _GroupList = null;
            _GroupIndividual_EnDis = new EnableDisableSetting(group.Enabled.Value);
            _GroupEnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
        }

        public GroupDisableEnable(TELLERA_System.TELLERA_System_Structure.Group group, List<TELLERA_System.TELLERA_System_Structure.Group> grouplist)
        {
            _Group = group;
            _GroupList = grouplist;
            _GroupIndividual_EnDis = new EnableDisableSetting(group.Enabled.Value);
            _GroupEnableAll = new EnableDisableSetting(EnableDisableSettings.Enabled);
        }

        /// <summary>
        /// Row not tied to a group; both switches start null.
        /// </summary>
        public GroupDisableEnable()
        {
            _Group = null;
            _GroupList = null;
            _GroupIndividual_EnDis = null;
            _GroupEnableAll = null;
        }

        public BitmapImage DeviceIcon
        {
            get { return (null); }
        }

        public string DeviceIconPath
        {
            get { return _DeviceIconPath; }
            set { _DeviceIconPath = value; }
        }

        public int RowHeight
        {
            get { return _RowHeight; }
            set { _RowHeight = value; }
        }

        public string IconPath
        {
            get { return ((string)null); }
        }

        public string DataDescription
        {
            get { return _DataDescription; }
            set { _DataDescription = value; }
        }

        public string LocationText
        {
            get { return _LocationText; }
            set { _LocationText = value; }
        }

        public bool ShowIndEnable
        {
            get { return _ShowIndEnable; }
            set { _ShowIndEnable = value; }
        }

        public bool ShowAllEnable
        {
            get { return _ShowAllEnable; }
            set { _ShowAllEnable = value; }
        }

        public bool IsHeader
        {
            get { return _IsHeader; }
            set { _IsHeader = value; }
        }

        public string GroupText
        {
            get { return _GroupText; }
            set { _GroupText = value; }
        }


        /// <summary>
        /// The getter refreshes the cached field from the group on each call, and the setter
        /// compares against that cached field.
        /// </summary>
        public EnableDisableSetting GroupIndividual_EnDis
        {
            get
            {
                if (_Group != null)
                    _GroupIndividual_EnDis = _Group.Enabled;
                return (_GroupIndividual_EnDis);
            }

            set
            {
                // Equal values skip the write entirely and, unlike the zone row, no change notice
                // is raised.
                if (_GroupIndividual_EnDis != value)
                {
                    _GroupIndividual_EnDis = value;
                    if (_Group != null)
                        _Group.Enabled = value;
                }
            }
        }

        public EnableDisableSetting GroupEnableAll
        {
            get
            {
                return (_GroupEnableAll);
            }

            // Stores the value and assigns it to every group in the list without comparing first;
            // with no list only the stored value changes.
            set
            {
                _GroupEnableAll = value;
                if (_GroupList != null)
                {
                    foreach (var a in _GroupList)
                        a.Enabled = value;
                }
            }
        }
    }
}
