using QuadeTo;
using TELLERA_System;
using TELLERA_System.TELLERA_System_Structure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Xml;

namespace CaldaTia
{
    /// <summary>
    /// Overview of all setting around bus communications inducing ARCs and TA comms
    /// </summary>
    public class CommunicationsSettings
    {
        /// <summary>
        /// Null until the settings belong to a panel. While it is null, routing changes update only
        /// these settings and no panel inputs.
        /// </summary>
        private CIE _TheCIE;
        /// <summary>
        /// Maximum acknowledgement time
        /// </summary>
        public const int MaxAckTime = 255;
        /// <summary>
        /// A pointer back to the parent device
        /// </summary>
        public CIE TheCIE
        {
            get
            {
                return _TheCIE;
            }
            set
            {
                _TheCIE = value;
            }
        }
        /// <summary>
        /// The overview details about the ARC's
        /// </summary>
        private ARCNames _ARCs;
        /// <summary>
        /// The last generated legacy hardware comms settings
        /// </summary>
        private HWCommsSettings _HwCommsSettings;
        /// <summary>
        /// Overview list of ARCs
        /// </summary>
        public ARCNames ARCs
        {
            get
            {
                return _ARCs;
            }
            set
            {
                _ARCs = value;
            }
        }
        /// <summary>
        /// A list of possible ARCs that can be added to the custom list,
        /// disallow multiple custom ARCs with the same number
        /// </summary>
        private List<int> _PossibleOtherARCs = new List<int>();

        /// <summary>
        /// A list of possible ARCs that can be added to the custom list
        /// </summary>
        public List<int> PossibleOtherARCs
        {
            get
            {
                return _PossibleOtherARCs;
            }
            set
            {
                _PossibleOtherARCs = value;
            }
        }
        /// <summary>
        /// If we have a valid service connection type
        /// </summary>
        private CommsSetting _Services = CommsSettings.NotUsed;
        /// <summary>
        /// If we have a valid service connection type
        /// </summary>
        public CommsSetting Services
        {
            get
            {
                return _Services;
            }
            set
            {
                _Services = value;
            }
        }
        /// <summary>
        /// If we have a valid statistics connection type
        /// </summary>
        private CommsSetting _Statistics = CommsSettings.NotUsed;
        /// <summary>
        /// If we have a valid statistics connection type
        /// </summary>
        public CommsSetting Statistics
        {
            get
            {
                return _Statistics;
            }
            set
            {
                _Statistics = value;
            }
        }
        /// <summary>
        /// If we have a valid RemoteConfig connection type
        /// </summary>
        private CommsSetting _RemoteConfig = CommsSettings.NotUsed;
        /// <summary>
        /// If we have a valid RemoteConfig connection type
        /// </summary>
        public CommsSetting RemoteConfig
        {
            get
            {
                return _RemoteConfig;
            }
            set
            {
                _RemoteConfig = value;
            }
        }
        /// <summary>
        /// What (external) device we should be routing ARC comms through
        /// </summary>
        private CommsSetting _ARCConnection = CommsSettings.NotUsed;
        /// <summary>
        /// What (external) device we should be routing ARC comms through
        /// </summary>
        public CommsSetting ARCConnection
        {
            get
            {
                return _ARCConnection;
            }
            set
            {
                _ARCConnection = value;
            }
        }

        /// <summary>
        /// Set up the default settings and the list of numbers free for custom ARCs
        /// </summary>
        public CommunicationsSettings()
        {
            // Every connection starts as NotUsed. XML import overwrites only the settings present
            // in the file.
            _Services = new CommsSetting(CommsSettings.NotUsed);
            _Statistics = new CommsSetting(CommsSettings.NotUsed);
            _RemoteConfig = new CommsSetting(CommsSettings.NotUsed);
            _ARCConnection = new CommsSetting(CommsSettings.NotUsed);
            // Three numeric characters are enough for values up to MaxAckTime, 255.
            _Input1AckTimeout = new StructuredText("0", 3, TextValidator.PanelNumericValidator, TextValidator.ValidNumerics);
            _Input2AckTimeout = new StructuredText("0", 3, TextValidator.PanelNumericValidator, TextValidator.ValidNumerics);
            PossibleOtherARCs = new List<int>();
            // custom ARC numbers start above the highest known ARC number (999 is excluded)
            int HighestARCNumber = Form1.ValidARCNames.AvailableARCs.Cast<ARCType>()
                .Where(arc => arc.Number != 999)
                .Select(arc => arc.Number)
                .ToList()
                .OrderByDescending(i => i)
                .FirstOrDefault();
            // Custom ARC numbers run from one above the highest known ARC number (999 left out) up
            // to 99. If the highest is 42, the list is 43 to 99. If no ARC is known,
            // FirstOrDefault gives 0 and the list is 1 to 99. If the highest is 99 or more, the
            // list stays empty.
            for (int ARCNumber = HighestARCNumber + 1; ARCNumber < 100; ARCNumber++)
            {
                PossibleOtherARCs.Add(ARCNumber);
            }
        }

        /// <summary>
        /// Update the communications setting, based on what was selected in the UI drop-down
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void ARCConnection_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Only the first added item is read, so the drop-down must report the new choice first
            // in AddedItems.
            BasicDescriptionLookup<CommsSettings>.ValueClass NewSelection = (BasicDescriptionLookup<CommsSettings>.ValueClass)e.AddedItems[0];
            ARCConnection = NewSelection.Value;
            // if the comms isn't external hardwired, we should not have a valid input that the CIE can react to for the ARC connection
            // so ensure the CIE input is set to fire, sets the UI and updates the display
            if (ARCConnection.Value != CommsSettings.ExternalHardWired && TheCIE != null)
            {
                // Both panel inputs are forced to Fire before the routings are cleared. Each of
                // the next three setters reruns UpdatePanelInputType. By the last one all routings
                // are NotUsed, so both inputs end as Fire and latching, even ones that were Alert,
                // Evacuate, DoorRelease or SoundersOnly.
                TheCIE.PanelIOType1.Value = InputFireInfoType.Fire;
                TheCIE.PanelIOType2.Value = InputFireInfoType.Fire;
                HwFireRoutingInput = CommsChannelSettings.NotUsed;
                HwFaultRoutingInput = CommsChannelSettings.NotUsed;
                HwAckRoutingInput = CommsChannelSettings.NotUsed;
            }
            // Runs for every connection type, so choosing ExternalHardWired also brings the panel
            // inputs back in line with the current routing.
            UpdatePanelInputType();
        }

        //
        // Hardware communications
        //
        private CommsOutputSetting _HwFireRoutingOutput = CommsOutputSettings.NotConnected;
        private CommsChannelSetting _HwFireRoutingInput = CommsChannelSettings.NotUsed;
        private CommsInputInvertSetting _HwFireRoutingInvert = CommsInputInvertSettings.OnClose;
        private CommsChannelSetting _HwAckRoutingInput = CommsChannelSettings.NotUsed;
        private CommsInputInvertSetting _HwAckRoutingInvert = CommsInputInvertSettings.OnClose;
        private CommsOutputSetting _HwFaultRoutingOutput = CommsOutputSettings.NotConnected;
        private CommsChannelSetting _HwFaultRoutingInput = CommsChannelSettings.NotUsed;
        private CommsInputInvertSetting _HwFaultRoutingInvert = CommsInputInvertSettings.OnClose;
        private CommsEOLSetting _HwFireRoutingEol = CommsEOLSettings.NoEOL;
        private CommsEOLSetting _HwFaultRoutingEol = CommsEOLSettings.NoEOL;
        private CommsEOLSetting _HwAckRoutingEol = CommsEOLSettings.NoEOL;
        private StructuredText _Input1AckTimeout = new StructuredText("0", 3, TextValidator.PanelNumericValidator, TextValidator.ValidNumerics);
        private StructuredText _Input2AckTimeout = new StructuredText("0", 3, TextValidator.PanelNumericValidator, TextValidator.ValidNumerics);
        /// <summary>
        /// The output relay can be toggled to on, by external fire command input
        /// </summary>
        public CommsOutputSetting HwFireRoutingOutput
        {
            get
            {
                return _HwFireRoutingOutput;
            }
            set
            {
                _HwFireRoutingOutput = value;
            }
        }

        /// <summary>
        /// The output relay can be toggled to on, by external fault command input
        /// </summary>
        public CommsOutputSetting HwFaultRoutingOutput
        {
            get
            {
                return _HwFaultRoutingOutput;
            }
            set
            {
                _HwFaultRoutingOutput = value;
            }
        }

        /// <summary>
        /// input1 acknowledgement time
        /// </summary>
        public StructuredText Input1AckTimeout
        {
            get
            {
                return _Input1AckTimeout;
            }
            set
            {
                _Input1AckTimeout = value;
            }
        }

        /// <summary>
        /// input2 acknowledgement time
        /// </summary>
        public StructuredText Input2AckTimeout
        {
            get
            {
                return _Input2AckTimeout;
            }
            set
            {
                _Input2AckTimeout = value;
            }
        }

        /// <summary>
        /// What option the fire input is connected to on the CIE
        /// </summary>
        public CommsChannelSetting HwFireRoutingInput
        {
            get
            {
                return _HwFireRoutingInput;
            }
            set
            {
                _HwFireRoutingInput = value;
                // do not allow them to end up being the same
                if (_HwAckRoutingInput.Value == _HwFireRoutingInput.Value)
                {
                    // Fire and ack may not share a channel. The input set most recently keeps it,
                    // so here ack drops to NotUsed. Fire and fault may share a channel, which
                    // gives the combined input type.
                    _HwAckRoutingInput.Value = CommsChannelSettings.NotUsed;
                }
                // sync the invert setting
                // note that this is all overly convoluted, permit switching control of fire and fault input to/from the CIE's
                // but then have it automatically double-route that input between to stop weird stuff - routing OIP1 to OIP2 with different ARC messages, when it should be one or the other (don't give the ARC mixed messages!)
                if (_HwFireRoutingInput.Value == _HwFaultRoutingInput.Value && _HwFaultRoutingInvert.Value != _HwFireRoutingInvert.Value)
                {
                    // Fire and fault on the same channel must invert the same way. Here fire takes
                    // fault's existing invert, while the fault setter does the reverse, so the
                    // input that was already set wins. Two inputs that are both NotUsed also count
                    // as equal and get synced.
                    _HwFireRoutingInvert.Value = _HwFaultRoutingInvert.Value;
                }

                // Every routing change rebuilds the panel inputs. This needs the loaded project to
                // hold a Fire zone with ID 0, even when TheCIE is null. The zone lookup runs first
                // and throws IndexOutOfRangeException if that zone is missing.
                UpdatePanelInputType();
            }
        }

        /// <summary>
        /// What option the fault input is connected to on the CIE
        /// </summary>
        public CommsChannelSetting HwFaultRoutingInput
        {
            get
            {
                return _HwFaultRoutingInput;
            }
            set
            {
                _HwFaultRoutingInput = value;
                // do not allow them to end up being the same
                if (_HwAckRoutingInput.Value == _HwFaultRoutingInput.Value)
                {
                    // Same rule as for fire: the fault input, set last, keeps the channel and ack
                    // is cleared.
                    _HwAckRoutingInput.Value = CommsChannelSettings.NotUsed;
                }
                // sync the invert setting
                // note that this is all overly convoluted, permit switching control of fire and fault input to/from the CIE's
                // but then have it automatically double-route that input between to stop weird stuff - routing OIP1 to OIP2 with different ARC messages, when it should be one or the other (don't give the ARC mixed messages!)
                if (_HwFaultRoutingInput.Value == _HwFireRoutingInput.Value && _HwFaultRoutingInvert.Value != _HwFireRoutingInvert.Value)
                {
                    // Here fault takes fire's existing invert. This is the mirror of the fire
                    // setter, so the earlier-set input's invert survives.
                    _HwFaultRoutingInvert.Value = _HwFireRoutingInvert.Value;
                }
                UpdatePanelInputType();
            }
        }

        /// <summary>
        /// Do we invert the external fire input signal
        /// </summary>
        public CommsInputInvertSetting HwFireRoutingInvert
        {
            get
            {
                return _HwFireRoutingInvert;
            }
            set
            {
                _HwFireRoutingInvert = value;
                // link the setting, we can't allow different settings for each input
                if (_HwFireRoutingInput.Value == _HwFaultRoutingInput.Value)
                {
                    // Fire and fault on the same channel, including both NotUsed, always hold the
                    // same invert, whichever one is written. Invert changes do not touch the panel
                    // inputs, so UpdatePanelInputType is not called.
                    _HwFaultRoutingInvert = value;
                }
            }
        }

        /// <summary>
        /// Do we invert the external fault input signal
        /// </summary>
        public CommsInputInvertSetting HwFaultRoutingInvert
        {
            get
            {
                return _HwFaultRoutingInvert;
            }
            set
            {
                _HwFaultRoutingInvert = value;
                // link the setting, we can't allow different settings for each input
                if (_HwFireRoutingInput.Value == _HwFaultRoutingInput.Value)
                {
                    // Mirror of the fire invert link. Whichever invert is written last applies to
                    // both while they share a channel.
                    _HwFireRoutingInvert = value;
                }
            }
        }

        /// <summary>
        /// What option the acknowledgement input is connected to on the CIE
        /// </summary>
        public CommsChannelSetting HwAckRoutingInput
        {
            get
            {
                return _HwAckRoutingInput;
            }
            set
            {
                _HwAckRoutingInput = value;
                // do not allow them to end up being the same
                if (_HwFireRoutingInput.Value == _HwAckRoutingInput.Value)
                {
                    // Ack wins any clash here and can clear fire, fault or both when they sit on
                    // its channel. Because ack is never left sharing with fire or fault, the ack
                    // branches in UpdatePanelInputType are only reached when neither is on that
                    // input.
                    _HwFireRoutingInput.Value = CommsChannelSettings.NotUsed;
                }
                if (_HwFaultRoutingInput.Value == _HwAckRoutingInput.Value)
                {
                    _HwFaultRoutingInput.Value = CommsChannelSettings.NotUsed;
                }
                UpdatePanelInputType();
            }
        }

        /// <summary>
        /// Do we invert the external acknowledgement input signal
        /// </summary>
        public CommsInputInvertSetting HwAckRoutingInvert
        {
            get
            {
                return _HwAckRoutingInvert;
            }
            set
            {
                // Ack invert is independent. Ack never shares a channel with fire or fault, so no
                // link is needed.
                _HwAckRoutingInvert = value;
            }
        }

        /// <summary>
        /// Do we enabled EOL for the fire input
        /// </summary>
        public CommsEOLSetting HwFireRoutingEol
        {
            get
            {
                return _HwFireRoutingEol;
            }
            set
            {
                _HwFireRoutingEol = value;
            }
        }

        /// <summary>
        /// Do we enabled EOL for the fault input
        /// </summary>
        public CommsEOLSetting HwFaultRoutingEol
        {
            get
            {
                return _HwFaultRoutingEol;
            }
            set
            {
                _HwFaultRoutingEol = value;
            }
        }

        /// <summary>
        /// Do we enabled EOL for the acknowledgement input
        /// </summary>
        public CommsEOLSetting HwAckRoutingEol
        {
            get
            {
                return _HwAckRoutingEol;
            }
            set
            {
                _HwAckRoutingEol = value;
            }
        }

        //
        // ARC reporting functionality
        //

        /// <summary>
        /// A list of all the selectable ARC options
        /// </summary>
        /// <remarks>Easier binding than just the arc names object on its own</remarks>
        public List<string> ARCList
        {
            get
            {
                // With no ARC list, bindings get an empty list rather than null. Items are ordered
                // by Sorting, not by name or number.
                if (ARCs != null)
                {
                    // order based on the connection type
                    return ARCs.AvailableARCs.Cast<ARCType>().OrderBy(arc => arc.Sorting).Select(arc => arc.Name).ToList();
                }
                else
                {
                    return new List<string>();
                }
            }
        }

        /// <summary>
        /// Stays the default ARC when a loaded file lacks ARCName or ARCIndex.
        /// </summary>
        private ARCType _ARCSelection = Form1.DefaultARC;
        private int _ARCOtherNumber = 1;

        /// <summary>
        /// Currently selected ARC
        /// </summary>
        public ARCType ARCSelection
        {
            get
            {
                return _ARCSelection;
            }
            set
            {
                _ARCSelection = value;
            }
        }

        /// <summary>
        /// Custom ARC number
        /// </summary>
        public int ARCOtherNumber
        {
            get
            {
                return _ARCOtherNumber;
            }
            set
            {
                _ARCOtherNumber = value;
            }
        }

        private ARCSetting _ReportingType = ARCSettings.FireFaultReporting;
        private string _ARCReportString = "N{T}/{D}/{e}|A{E}";
        private string _ARCInAlarmString = "";
        private string _ARCInFaultString = "";

        /// <summary>
        /// What we should be reporting to the ARC
        /// </summary>
        public ARCSetting ReportingType
        {
            get
            {
                return _ReportingType;
            }
            set
            {
                _ReportingType = value;
            }
        }

        /// <summary>
        /// Report string to be sent to the ARC
        /// </summary>
        public string ARCReportString
        {
            get
            {
                return _ARCReportString;
            }
            set
            {
                _ARCReportString = value;
            }
        }

        /// <summary>
        /// Report string to be sent to the ARC
        /// </summary>
        public string ARCInAlarmString
        {
            get
            {
                return _ARCInAlarmString;
            }
            set
            {
                _ARCInAlarmString = value;
            }
        }

        /// <summary>
        /// Report string to be sent to the ARC
        /// </summary>
        public string ARCInFaultString
        {
            get
            {
                return _ARCInFaultString;
            }
            set
            {
                _ARCInFaultString = value;
            }
        }

        /// <summary>
        /// Generates and updates the panel input type if we have to
        /// </summary>
        private void UpdatePanelInputType()
        {
            // use zone 0, it exists in all configurations
            TELLERA_System.TELLERA_System_Structure.Zone TheZone = Form1.TheForm1.TheProject.TheConfig.Zones.List.Where(ZoneIteration => ZoneIteration.ID == 0 && ZoneIteration.TheType == TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire).ToArray()[0];
            // there has to be a device in the device list to set anything
            if (TheCIE != null)
            {
                // fire and fault routing are the same on the CIE, set that
                if (HwFireRoutingInput.Value == CommsChannelSettings.Input1 && HwFaultRoutingInput.Value == CommsChannelSettings.Input1)
                {
                    // Priority per input is combined, then fire, then fault, then ack, then reset.
                    // Combined must be tested first, or a shared channel would be typed as fire
                    // only.
                    TheCIE.PanelIOType1 = InputFireInfoType.CommunicatorCombinedFaultInput;
                    // Communicator inputs are tied to zone 0. The reset branch leaves the zone as
                    // it was.
                    TheCIE.PanelIOZone1 = TheZone;
                }
                // routing to fire input
                else if (HwFireRoutingInput.Value == CommsChannelSettings.Input1)
                {
                    TheCIE.PanelIOType1 = InputFireInfoType.CommunicatorFireFaultInput;
                    TheCIE.PanelIOZone1 = TheZone;
                }
                // routing to fault input
                else if (HwFaultRoutingInput.Value == CommsChannelSettings.Input1)
                {
                    TheCIE.PanelIOType1 = InputFireInfoType.CommunicatorFaultFaultInput;
                    TheCIE.PanelIOZone1 = TheZone;
                }
                // routing to ACK input
                else if (HwAckRoutingInput.Value == CommsChannelSettings.Input1)
                {
                    TheCIE.PanelIOType1 = InputFireInfoType.CommunicatorACKInput;
                    TheCIE.PanelIOZone1 = TheZone;
                }
                // this input is not used for the comms routing
                // reset it to default values, unless its type is one that is kept
                else if (TheCIE.PanelIOType1.Value != InputFireInfoType.Alert &&
                    TheCIE.PanelIOType1.Value != InputFireInfoType.Evacuate &&
                    TheCIE.PanelIOType1.Value != InputFireInfoType.DoorRelease &&
                    TheCIE.PanelIOType1.Value != InputFireInfoType.SoundersOnly)
                {
                    // An input freed from comms routing, including one that still holds a
                    // Communicator type, goes back to Fire and latching. Alert, Evacuate,
                    // DoorRelease and SoundersOnly inputs keep both their type and their latching.
                    TheCIE.PanelIOType1 = InputFireInfoType.Fire;
                    // Latching is only written in this reset branch. The routing branches leave it
                    // unchanged.
                    TheCIE.PanelIOLatching1 = InputLatchingType.Latching;
                }

                // fire and fault routing are the same on the CIE
                if (HwFireRoutingInput.Value == CommsChannelSettings.Input2 && HwFaultRoutingInput.Value == CommsChannelSettings.Input2)
                {
                    // Input2 follows exactly the same priority and reset rules as Input1.
                    TheCIE.PanelIOType2 = InputFireInfoType.CommunicatorCombinedFaultInput;
                    TheCIE.PanelIOZone2 = TheZone;
                }
                // routing to fire input
                else if (HwFireRoutingInput.Value == CommsChannelSettings.Input2)
                {
                    TheCIE.PanelIOType2 = InputFireInfoType.CommunicatorFireFaultInput;
                    TheCIE.PanelIOZone2 = TheZone;
                }
                // routing to fault input
                else if (HwFaultRoutingInput.Value == CommsChannelSettings.Input2)
                {
                    TheCIE.PanelIOType2 = InputFireInfoType.CommunicatorFaultFaultInput;
                    TheCIE.PanelIOZone2 = TheZone;
                }
                // routing to ACK input
                else if (HwAckRoutingInput.Value == CommsChannelSettings.Input2)
                {
                    TheCIE.PanelIOType2 = InputFireInfoType.CommunicatorACKInput;
                    TheCIE.PanelIOZone2 = TheZone;
                }
                // this input is not used for the comms routing
                // reset it to default values, unless its type is one that is kept
                else if (TheCIE.PanelIOType2.Value != InputFireInfoType.Alert &&
                    TheCIE.PanelIOType2.Value != InputFireInfoType.Evacuate &&
                    TheCIE.PanelIOType2.Value != InputFireInfoType.DoorRelease &&
                    TheCIE.PanelIOType2.Value != InputFireInfoType.SoundersOnly)
                {
                    TheCIE.PanelIOType2 = InputFireInfoType.Fire;
                    TheCIE.PanelIOLatching2 = InputLatchingType.Latching;
                }
            }
        }

        /// <summary>
        /// Assign hardware values 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HwFireRoutingInput_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Assigns through the property so the clash rules and the panel input update run.
            // Writing the field directly would skip both.
            BasicDescriptionLookup<CommsChannelSettings>.ValueClass NewSelection = (BasicDescriptionLookup<CommsChannelSettings>.ValueClass)e.AddedItems[0];
            HwFireRoutingInput = NewSelection.Value;
        }
        /// <summary>
        /// Assign hardware values 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HwAckRoutingInput_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            BasicDescriptionLookup<CommsChannelSettings>.ValueClass NewSelection = (BasicDescriptionLookup<CommsChannelSettings>.ValueClass)e.AddedItems[0];
            HwAckRoutingInput = NewSelection.Value;
        }
        /// <summary>
        /// Assign hardware values 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HwFaultRoutingInput_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            BasicDescriptionLookup<CommsChannelSettings>.ValueClass NewSelection = (BasicDescriptionLookup<CommsChannelSettings>.ValueClass)e.AddedItems[0];
            HwFaultRoutingInput = NewSelection.Value;
        }
        /// <summary>
        /// Assign hardware values 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HwFireRoutingInvert_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            // Goes through the property so the fire and fault invert link is kept when they share
            // a channel.
            BasicDescriptionLookup<CommsInputInvertSettings>.ValueClass NewSelection = (BasicDescriptionLookup<CommsInputInvertSettings>.ValueClass)e.AddedItems[0];
            HwFireRoutingInvert = NewSelection.Value;
        }
        /// <summary>
        /// Assign hardware values 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HwAckRoutingInvert_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            BasicDescriptionLookup<CommsInputInvertSettings>.ValueClass NewSelection = (BasicDescriptionLookup<CommsInputInvertSettings>.ValueClass)e.AddedItems[0];
            HwAckRoutingInvert = NewSelection.Value;
        }
        /// <summary>
        /// Assign hardware values 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void HwFaultRoutingInvert_OnSelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            BasicDescriptionLookup<CommsInputInvertSettings>.ValueClass NewSelection = (BasicDescriptionLookup<CommsInputInvertSettings>.ValueClass)e.AddedItems[0];
            HwFaultRoutingInvert = NewSelection.Value;
        }

        /// <summary>
        /// Output a HWCommsSettings for legacy exports
        /// </summary>
        public HWCommsSettings HwCommsSettings
        {
            get
            {
                // A new snapshot is built on every read and overwrites the stored one. Later
                // changes are not reflected in an object already returned.
                _HwCommsSettings = new HWCommsSettings
                {
                    IsPresent = ARCConnection.Value == CommsSettings.ExternalHardWired ? HwCommsIsPresent.Present : HwCommsIsPresent.NotPresent,
                    IsFireOutConnected = HwFireRoutingOutput.Value, IsFaultOutConnected = HwFaultRoutingOutput.Value,
                    IsFireFaultInput = HwFireRoutingInput.Value, IsFaultFaultInput = HwFaultRoutingInput.Value, IsAckInput = HwAckRoutingInput.Value,
                    IsFireFaultInputEol = HwFireRoutingEol.Value, IsFaultFaultInputEol = HwFaultRoutingEol.Value, IsAckInputEol = HwAckRoutingEol.Value,
                    IsFireFaultInvert = HwFireRoutingInvert.Value, IsFaultFaultInvert = HwFaultRoutingInvert.Value, IsAckInvert = HwAckRoutingInvert.Value,
                    AckTimeout = 0
                };
                // AckTimeout is always exported as 0, so Input1AckTimeout and Input2AckTimeout are
                // not carried in this format. IsPresent is Present only for ExternalHardWired.
                return _HwCommsSettings;
            }
            set
            {
                // The value is stored as given, then applied field by field through the setters,
                // so their linking rules apply to the imported data.
                _HwCommsSettings = value;
                // run some checks - as this is a fallback import, there could be combinations of settings we currently don't support
                if (_HwCommsSettings.IsPresent == HwCommsIsPresent.Present)
                {
                    // Only switches the connection on. NotPresent leaves the current ARCConnection
                    // as it is and does not force the panel inputs to Fire the way the drop-down
                    // handler does.
                    ARCConnection = CommsSettings.ExternalHardWired;
                }
                HwFireRoutingOutput = _HwCommsSettings.IsFireOutConnected;
                HwFaultRoutingOutput = _HwCommsSettings.IsFaultOutConnected;
                // Order matters. Fire, then fault, then ack go through their setters, so ack wins
                // any clash with fire or fault, and each assignment rebuilds the panel inputs.
                HwFireRoutingInput = _HwCommsSettings.IsFireFaultInput;
                HwFaultRoutingInput = _HwCommsSettings.IsFaultFaultInput;
                HwAckRoutingInput = _HwCommsSettings.IsAckInput;
                HwFireRoutingEol = _HwCommsSettings.IsFireFaultInputEol;
                HwFaultRoutingEol = _HwCommsSettings.IsFaultFaultInputEol;
                HwAckRoutingEol = _HwCommsSettings.IsAckInputEol;
                // Inverts are applied after the inputs so the channel sharing is already known.
                // Fault is written last, so its invert applies to both when fire and fault share a
                // channel.
                HwFireRoutingInvert = _HwCommsSettings.IsFireFaultInvert;
                HwFaultRoutingInvert = _HwCommsSettings.IsFaultFaultInvert;
                HwAckRoutingInvert = _HwCommsSettings.IsAckInvert;
            }
        }

        /// <summary>
        /// Output the CIE data to an XML stream
        /// </summary>
        /// <param name="XMLOutput">Output XML data stream</param>
        public void WriteXMLDetails(XmlTextWriter XMLOutput)
        {
            // open tag
            XMLOutput.WriteStartElement("CommsSettings");

            // data
            XMLOutput.WriteAttributeString("CommsSettingsServices", Services.Value.ToString());
            // Enum values are stored by member name and read back with Enum.Parse. Renaming a
            // member stops older project files from loading.
            XMLOutput.WriteAttributeString("CommsSettingsStatistics", Statistics.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsRemoteConfig", RemoteConfig.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsARC", ARCConnection.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsInput1AckTime", Input1AckTimeout.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsInput2AckTime", Input2AckTimeout.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwFireRoutingOutput", HwFireRoutingOutput.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwFireRoutingInput", HwFireRoutingInput.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwFireInputInvert", HwFireRoutingInvert.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwAckRoutingInput", HwAckRoutingInput.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwAckInputInvert", HwAckRoutingInvert.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwFaultRoutingOutput", HwFaultRoutingOutput.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwFaultRoutingInput", HwFaultRoutingInput.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwFaultInputInvert", HwFaultRoutingInvert.Value.ToString());

            // These attribute names, spelling included, are the file format. Changing them makes
            // saved EOL settings unreadable.
            XMLOutput.WriteAttributeString("CommsSettingsHwFireRountingEol", HwFireRoutingEol.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwFaultRountingEol", HwFaultRoutingEol.Value.ToString());
            XMLOutput.WriteAttributeString("CommsSettingsHwAckRountingEol", HwAckRoutingEol.Value.ToString());

            // ARCNumber holds the custom ARC number, while ARCIndex holds the selected ARC's
            // Number. The reader matches them by these names.
            XMLOutput.WriteAttributeString("ARCNumber", ARCOtherNumber.ToString());
            XMLOutput.WriteAttributeString("ARCName", ARCSelection.Name);
            XMLOutput.WriteAttributeString("ARCIndex", ARCSelection.Number.ToString());
            XMLOutput.WriteAttributeString("ARCReporting", ReportingType.Value.ToString());
            XMLOutput.WriteAttributeString("ARCReportString", ARCReportString.ToString());
            XMLOutput.WriteAttributeString("ARCInAlarmString", ARCInAlarmString.ToString());
            XMLOutput.WriteAttributeString("ARCInFaultString", ARCInFaultString.ToString());

            // End the CIE section
            XMLOutput.WriteEndElement();
        }

        /// <summary>
        /// Import the CIE's characteristics from an XML file
        /// </summary>
        /// <param name="XMLInput">Input stream</param>
        public void ImportDetailsFromXML(XmlTextReader XMLInput)
        {
            string AttributeData;
            string ARCName = "";
            // -1 means no ARCIndex was found in the file. ARCSelection is then left alone.
            int ARCIndex = -1;

            AttributeData = XMLInput.GetAttribute("CommsSettingsServices");
            if (AttributeData != null)
            {
                // Each attribute missing from the file leaves the current value in place. A name
                // that matches no enum member makes Enum.Parse throw ArgumentException and ends
                // the import partway through.
                Services = (CommsSettings)Enum.Parse(typeof(CommsSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsStatistics");
            if (AttributeData != null)
            {
                Statistics = (CommsSettings)Enum.Parse(typeof(CommsSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsRemoteConfig");
            if (AttributeData != null)
            {
                RemoteConfig = (CommsSettings)Enum.Parse(typeof(CommsSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsARC");
            if (AttributeData != null)
            {
                ARCConnection = (CommsSettings)Enum.Parse(typeof(CommsSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsInput1AckTime");
            if (AttributeData != null)
            {
                Input1AckTimeout.SetString(AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsInput2AckTime");
            if (AttributeData != null)
            {
                Input2AckTimeout.SetString(AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFireRoutingOutput");
            if (AttributeData != null)
            {
                HwFireRoutingOutput = (CommsOutputSettings)Enum.Parse(typeof(CommsOutputSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFaultRoutingOutput");
            if (AttributeData != null)
            {
                HwFaultRoutingOutput = (CommsOutputSettings)Enum.Parse(typeof(CommsOutputSettings), AttributeData);
            }

            // The read order differs from the write order on purpose. Fire and fault inputs come
            // first, then their inverts, then ack, so the setters settle clashes in the same way
            // as the legacy import.
            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFireRoutingInput");
            if (AttributeData != null)
            {
                HwFireRoutingInput = (CommsChannelSettings)Enum.Parse(typeof(CommsChannelSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFaultRoutingInput");
            if (AttributeData != null)
            {
                HwFaultRoutingInput = (CommsChannelSettings)Enum.Parse(typeof(CommsChannelSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFireInputInvert");
            if (AttributeData != null)
            {
                HwFireRoutingInvert = (CommsInputInvertSettings)Enum.Parse(typeof(CommsInputInvertSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFaultInputInvert");
            if (AttributeData != null)
            {
                // Read after the fire invert, so when fire and fault share a channel the saved
                // fault invert ends up on both.
                HwFaultRoutingInvert = (CommsInputInvertSettings)Enum.Parse(typeof(CommsInputInvertSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwAckRoutingInput");
            if (AttributeData != null)
            {
                // Read after fire and fault, so a saved ack channel clears either one that holds
                // the same channel.
                HwAckRoutingInput = (CommsChannelSettings)Enum.Parse(typeof(CommsChannelSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwAckInputInvert");
            if (AttributeData != null)
            {
                HwAckRoutingInvert = (CommsInputInvertSettings)Enum.Parse(typeof(CommsInputInvertSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFireRountingEol");
            if (AttributeData != null)
            {
                HwFireRoutingEol = (CommsEOLSettings)Enum.Parse(typeof(CommsEOLSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwFaultRountingEol");
            if (AttributeData != null)
            {
                HwFaultRoutingEol = (CommsEOLSettings)Enum.Parse(typeof(CommsEOLSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("CommsSettingsHwAckRountingEol");
            if (AttributeData != null)
            {
                HwAckRoutingEol = (CommsEOLSettings)Enum.Parse(typeof(CommsEOLSettings), AttributeData);
            }

            // import the ARC selection, hope the data block contains both of these things (if one doesn't, we'll waste time importing the other)
            AttributeData = XMLInput.GetAttribute("ARCNumber");
            if (AttributeData != null)
            {
                // Writes the field directly and skips the property. A value that fails to parse
                // becomes 0, because TryParse sets its out value to 0 on failure.
                int.TryParse(AttributeData, out _ARCOtherNumber);
            }

            AttributeData = XMLInput.GetAttribute("ARCName");
            if (AttributeData != null)
            {
                ARCName = AttributeData;
            }

            AttributeData = XMLInput.GetAttribute("ARCIndex");
            if (AttributeData != null)
            {
                // A value that fails to parse becomes 0, not -1, so with a name present the
                // selection below is still built, with number 0.
                int.TryParse(AttributeData, out ARCIndex);
            }

            AttributeData = XMLInput.GetAttribute("ARCReporting");
            if (AttributeData != null)
            {
                ReportingType = (ARCSettings)Enum.Parse(typeof(ARCSettings), AttributeData);
            }

            AttributeData = XMLInput.GetAttribute("ARCReportString");
            if (AttributeData != null)
            {
                ARCReportString = AttributeData;
            }

            AttributeData = XMLInput.GetAttribute("ARCInAlarmString");
            if (AttributeData != null)
            {
                ARCInAlarmString = AttributeData;
            }

            AttributeData = XMLInput.GetAttribute("ARCInFaultString");
            if (AttributeData != null)
            {
                ARCInFaultString = AttributeData;
            }

            // create the ARC selection
            if (ARCName != "" && ARCIndex != -1)
            {
                // The selection is only replaced when both name and index were read. It is built
                // from the saved pair rather than looked up in the known ARC list. Otherwise the
                // default selection stays.
                ARCSelection = new ARCType(ARCName, ARCIndex);
            }
        }
    }
}
