/*
 * Writes enable, disable or timed-disable settings for a batch of devices, device points and
 * communicators, then reads enablement state back and records it on the matching devices in the
 * configuration. The constructor splits the caller's queue into a write queue and a read queue and
 * sends the first write. From then on each packet is sent from the response handler of the one
 * before, and every write goes out before any read. DeviceEnable_OnEvent serves the write queue
 * first, then the read queue, and picks the read packet and the handler its reply goes to. The
 * three read-back handlers update device, input and output states and call DeviceEnable_OnEvent
 * again while reads remain; when both queues are empty the comms port is closed and OnComplete is
 * raised.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using TalvoMex;
using CaldaTia;
using SELTETIA;
using QuadeTo;

namespace TalvoMex
{
    /// <summary>
    /// Runs one batch per instance. Work starts in the constructor and continues in packet response
    /// handlers, so the object must stay reachable until OnComplete fires. The two queues are the
    /// only progress state: an item leaves its queue when its packet is built, not when the reply
    /// arrives.
    /// </summary>
    public class PointEnablementCommand : CIEComms
    {
        // Reference to the comms that are actually doing the work
        readonly ICommsStream _TheComms;
        /// <summary>
        /// Read only by the read-back handlers, which look devices up in it by domain and address
        /// and overwrite their enablement and disable times. The write path never touches it.
        /// </summary>
        readonly Configuration _TheConfig;

        /// <summary>
        /// Set by the point and comms read-back handler and when the chain ends with nothing
        /// queued. The other handlers test it before closing the port and raising OnComplete, and
        /// a handler attached to OnComplete once it is set is called at once.
        /// </summary>
        private bool JobDone;

        // list of all devices that need their setting modified
        readonly ConcurrentQueue<DevicePointControl> _TheDeviceControlList;
        // list of all devices that need their disablement checked
        readonly ConcurrentQueue<DevicePointControl> _TheDeviceGetStateList;

        /// <summary>
        /// Optional. When present, PacketCountSoFar goes up once for each extended device reply and
        /// each point reply; comms replies and individual device replies are not counted. When
        /// null, nothing is counted.
        /// </summary>
        readonly IProgress _ProgressBar;

        // This function is called to signal that this program is complete
        public delegate void CompletionDelegate();
        // Event call when function is complete to tell the caller tha the function is done
        public event CompletionDelegate OnComplete
        {
            // A handler attached after JobDone is set runs straight away. It is also added to the
            // delegate, so if completion were raised again it would run a second time.
            add { _OnComplete += value; if (JobDone) value(); }
            remove { _OnComplete -= value; }
        }
        /// <summary>
        /// Backing delegate for OnComplete. Every completion path closes the comms port before
        /// invoking it, so handlers run with the port already closed.
        /// </summary>
        private CompletionDelegate _OnComplete;


        /// <summary>
        /// This function sets the enablement of the listed devices and points
        /// and then fetches their enablement state back from the panel
        /// </summary>
        /// <exception cref="TELLERAError"></exception>
        public PointEnablementCommand(ICommsStream TheComms, Configuration TheConfig,
            ConcurrentQueue<DevicePointControl> TheDevicePointList, IProgress ProgressBar = null)
        {
            // Holds the single write packet built below. Only one write is sent from the
            // constructor; the rest follow from DeviceEnable_OnEvent as each reply arrives.
            Packet ThePacket = null;

            // Only the comms stream is checked. The configuration is first used by the read-back
            // handlers, and the device queue in the loop below.
            if (TheComms == null) throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);

            // initialize our variables
            _TheComms = TheComms;
            // Kept for the read-back handlers only. The write packets are built from the queued
            // items alone.
            _TheConfig = TheConfig;
            _ProgressBar = ProgressBar;

            // Fresh queues owned by this instance. The loop below drains the caller's queue, so it
            // is empty once the constructor returns.
            _TheDeviceControlList = new ConcurrentQueue<DevicePointControl>();
            _TheDeviceGetStateList = new ConcurrentQueue<DevicePointControl>();

            // separate out all of the devices we need to modify and the ons we need to check (either to see if the command succeeded, or we just want to know)
            while (TheDevicePointList.TryDequeue(out var TheControl))
            {
                // Each item goes to exactly one queue, in its original order. FetchOnly items are
                // only read; all others are only written. A written item is read back only if the
                // caller also queued a FetchOnly item for it.
                if (TheControl.FetchOnly)
                    _TheDeviceGetStateList.Enqueue(TheControl);
                else
                    _TheDeviceControlList.Enqueue(TheControl);
            }

            // if we are not modifying anything, then just call the routine to get the disabled status
            if (_TheDeviceControlList.Count == 0)
            {
                // With nothing to write, the read-back chain starts straight away. If the fetch
                // queue is also empty, this closes the port and completes before the constructor
                // returns, so the caller's handler is called as it is attached.
                DeviceEnable_OnEvent(null);
                return;
            }
            
            // get the first device off the list, and build the packet
            if (_TheDeviceControlList.Count > 0)
            {
                // Takes the first write. The remaining writes stay queued for
                // DeviceEnable_OnEvent, which the reply to this packet calls.
                if (_TheDeviceControlList.TryDequeue(out var TheControl))
                {
                    // The point and comms packets carry a true or false bit plus a duration. This
                    // bit starts as true, so a Setting outside the three cases below is sent as
                    // enabled with a zero time.
                    MessageElementStandard<BoolSetting> ThePointSetting = (int) BoolSetting.SETTING_BIT_TRUE;
                    // A default TimeSpan is zero. Only the Timed case replaces it, so Disabled and
                    // Enabled are sent with no duration.
                    TimeSpan TheTime = new TimeSpan();

                    // set the type of packet based upon the setting of the device
                    switch (TheControl.Setting.Value)
                    {
                        case EnableDisableSettings.Disabled:
                            ThePointSetting = (int) BoolSetting.SETTING_BIT_FALSE;
                            break;
                        case EnableDisableSettings.Enabled:
                            ThePointSetting = (int) BoolSetting.SETTING_BIT_TRUE;
                            break;
                        // A timed disable goes out as the false bit plus a duration. For example,
                        // Timed with SetTime 00:30:00 sends false and 00:30:00, while plain
                        // Disabled sends false and zero.
                        case EnableDisableSettings.Timed:
                            ThePointSetting = (int) BoolSetting.SETTING_BIT_FALSE;
                            TheTime = TheControl.SetTime;
                            break;
                    }

                    MessageElement<DomainCodes> Domain;
                    MessageElementStandard<AddressType> Address = TheControl.Address;
                    MessageElementStandard<PointSetting> Point = TheControl.Point;

                    // The domain is chosen from the integer value: 1 selects the info domain, 3
                    // the panel itself, and any other value, for example 0 or 2, falls to the
                    // fire-device domain.
                    switch ((int) TheControl.Domain.Value)
                    {
                        case 1:
                            Domain = DomainCodes.PHYSICAL_INFO_DEVICE;
                            break;
                        case 3:
                            Domain = DomainCodes.CIE;
                            break;
                        default:
                            Domain = DomainCodes.PHYSICAL_FIRE_DEVICE;
                            break;
                    }

                    // Panel items are addressed by the text of their point number. Device items
                    // choose instead between a whole-device packet and a point packet.
                    if (Domain == DomainCodes.CIE)
                    {
                        // Points "0" to "3" are panel points and take the point packet. "4" and
                        // "5" select the internal and external communicator, whose packets carry
                        // only the bit, so a timed duration is not sent for them.
                        switch (Point.ToString())
                        {
                            case "0":
                            case "1":
                            case "2":
                            case "3":
                                // point level setting
                                ThePacket = new SetPointDisablementPacket(Domain, Address, Point, ThePointSetting, TheTime);
                                // Every write's reply goes to DeviceEnable_OnEvent. That method
                                // sends the next write, or starts the reads once the write queue
                                // is empty.
                                ThePacket.SetEvent(DeviceEnable_OnEvent);
                                break;
                            case "4":
                                // internal comms setting
                                ThePacket = new SetCommsDisablementPacket(VariableCodes.INTERNALCOMMUNICATOR,
                                    ThePointSetting);
                                ThePacket.SetEvent(DeviceEnable_OnEvent);
                                break;
                            case "5":
                                // external comms setting
                                ThePacket = new SetCommsDisablementPacket(VariableCodes.EXTERNALCOMMUNICATOR,
                                    ThePointSetting);
                                ThePacket.SetEvent(DeviceEnable_OnEvent);
                                break;
                        }
                    }
                    else
                    {
                        // device level setting
                        if (TheControl.WholeDevice == true)
                        {
                            // The whole-device packet takes the Setting value and SetTime as they
                            // stand, not the bit and time built above. SetTime is therefore passed
                            // even when Setting is not Timed.
                            ThePacket = new SetDeviceDisablementPacket(Domain, Address, TheControl.Setting.Value,
                                TheControl.SetTime);
                            ThePacket.SetEvent(DeviceEnable_OnEvent);
                        }
                        else
                        {
                            // A single point on a fire or info device uses the same point packet
                            // as panel points, with the device's own domain and address. All
                            // writes are sent in write mode, unlike the reads below.
                            ThePacket = new SetPointDisablementPacket(Domain, Address, Point, ThePointSetting, TheTime);
                            ThePacket.SetEvent(DeviceEnable_OnEvent);
                        }
                    }

                    // send the packet
                    _TheComms.SendPacketWriteMode(ThePacket);
                }
            }

        }

        /// <summary>
        /// Drives the whole chain. It is the reply handler for every write, and the read-back
        /// handlers call it with null to send the next read. ReturnedData is never looked at, so
        /// the reply to a write does not affect what is sent next. Each call sends at most one
        /// packet, or completes the job when both queues are empty.
        /// </summary>
        void DeviceEnable_OnEvent(object ReturnedData)
        {
            Packet ThePacket = null;
            DevicePointControl TheDevice = null;

            // look to see if any devices need disabling
            if (_TheDeviceControlList.Count > 0)
            {
                // get the first device off the list
                if (_TheDeviceControlList.TryDequeue(out TheDevice))
                {
                    // Builds the next write exactly as the constructor builds the first one: same
                    // bit and time rules, same domain mapping and same point-number choice.
                    MessageElementStandard<BoolSetting> ThePointSetting = (int) BoolSetting.SETTING_BIT_TRUE;
                    TimeSpan TheTime = new TimeSpan();

                    switch (TheDevice.Setting.Value)
                    {
                        case EnableDisableSettings.Disabled:
                            ThePointSetting = (int) BoolSetting.SETTING_BIT_FALSE;
                            break;
                        case EnableDisableSettings.Enabled:
                            ThePointSetting = (int) BoolSetting.SETTING_BIT_TRUE;
                            break;
                        case EnableDisableSettings.Timed:
                            ThePointSetting = (int) BoolSetting.SETTING_BIT_FALSE;
                            TheTime = TheDevice.SetTime;
                            break;
                    }

                    MessageElement<DomainCodes> Domain;
                    MessageElementStandard<AddressType> Address = TheDevice.Address;
                    MessageElementStandard<PointSetting> Point = TheDevice.Point;

                    // Same integer-to-domain rule as the constructor: 1 info, 3 panel, anything
                    // else fire device.
                    switch ((int) TheDevice.Domain.Value)
                    {
                        case 1:
                            Domain = DomainCodes.PHYSICAL_INFO_DEVICE;
                            break;
                        case 3:
                            Domain = DomainCodes.CIE;
                            break;
                        default:
                            Domain = DomainCodes.PHYSICAL_FIRE_DEVICE;
                            break;
                    }

                    if (Domain == DomainCodes.CIE)
                    {
                        switch (Point.ToString())
                        {
                            case "0":
                            case "1":
                            case "2":
                            case "3":
                                // point level setting
                                ThePacket = new SetPointDisablementPacket(Domain, Address, Point, ThePointSetting, TheTime);
                                // Chains back to this method, so writes keep going one per reply
                                // until the write queue is empty.
                                ThePacket.SetEvent(DeviceEnable_OnEvent);
                                break;
                            case "4":
                                // internal comms setting
                                ThePacket = new SetCommsDisablementPacket(VariableCodes.INTERNALCOMMUNICATOR,
                                    ThePointSetting);
                                ThePacket.SetEvent(DeviceEnable_OnEvent);
                                break;
                            case "5":
                                // external comms setting
                                ThePacket = new SetCommsDisablementPacket(VariableCodes.EXTERNALCOMMUNICATOR,
                                    ThePointSetting);
                                ThePacket.SetEvent(DeviceEnable_OnEvent);
                                break;
                        }
                    }
                    else
                    {
                        // device level setting
                        if (TheDevice.WholeDevice == true)
                        {
                            ThePacket = new SetDeviceDisablementPacket(Domain, Address, TheDevice.Setting.Value,
                                TheDevice.SetTime);
                            ThePacket.SetEvent(DeviceEnable_OnEvent);
                        }
                        else
                        {
                            ThePacket = new SetPointDisablementPacket(Domain, Address, Point, ThePointSetting, TheTime);
                            ThePacket.SetEvent(DeviceEnable_OnEvent);
                        }
                    }

                    // send the packet
                    _TheComms.SendPacketWriteMode(ThePacket);
                }
            }
            else if (_TheDeviceGetStateList.Count > 0)
            {
                // This branch runs only once the write queue is empty, so reads always reflect
                // writes that have already been acknowledged.
                if (_TheDeviceGetStateList.TryDequeue(out TheDevice))
                {
                    MessageElement<DomainCodes> Domain;
                    MessageElementStandard<AddressType> Address = TheDevice.Address;
                    MessageElementStandard<PointSetting> Point = TheDevice.Point;

                    // The read path maps domains with the same integer rule as the write path.
                    switch ((int) TheDevice.Domain.Value)
                    {
                        case 1:
                            Domain = DomainCodes.PHYSICAL_INFO_DEVICE;
                            break;
                        case 3:
                            Domain = DomainCodes.CIE;
                            break;
                        default:
                            Domain = DomainCodes.PHYSICAL_FIRE_DEVICE;
                            break;
                    }

                    if (Domain == DomainCodes.CIE)
                    {
                        switch (Point.ToString())
                        {
                            case "0":
                            case "1":
                            case "2":
                            case "3":
                                // point level check
                                ThePacket = new GetPointDisablementPacket(Domain, Address, Point);
                                // Point reads, and the comms reads below, send their replies to
                                // GetDevicePacket_OnEvent. That handler takes both reply types.
                                ThePacket.SetEvent(GetDevicePacket_OnEvent);
                                break;
                            case "4":
                                // internal comms check
                                ThePacket = new GetCommsDisablementPacket(VariableCodes.INTERNALCOMMUNICATOR);
                                ThePacket.SetEvent(GetDevicePacket_OnEvent);
                                break;
                            case "5":
                                // external comms setting
                                ThePacket = new GetCommsDisablementPacket(VariableCodes.EXTERNALCOMMUNICATOR);
                                ThePacket.SetEvent(GetDevicePacket_OnEvent);
                                break;
                        }
                    }
                    else
                    {
                        // device level setting
                        if (TheDevice.WholeDevice == true && TheDevice.FetchOnly == true)
                        {
                            // The read queue holds only FetchOnly items, so WholeDevice alone
                            // decides here. MaxExtendedCode is a value shared across the program
                            // on Form1. At 107 or above, the extended read is used and its reply
                            // goes to TheGetDeviceExtPacket_OnEvent. Below that, the individual
                            // read is used and its reply goes to TheGetDevicePacket_OnEvent. Panel
                            // items never reach this branch, so no extended read is ever requested
                            // for the panel domain.
                            if ((int) Form1.TheForm1.MaxExtendedCode >= 107)
                            {
                                ThePacket = new GetDeviceDisablementExtendedPacket(Domain, Address);
                                ThePacket.SetEvent(TheGetDeviceExtPacket_OnEvent);
                            }
                            else
                            {
                                ThePacket = new GetDeviceDisablementIndividualPacket(Domain, Address);
                                ThePacket.SetEvent(TheGetDevicePacket_OnEvent);
                            }
                        }
                        else
                        {
                            // A single device point is read with the point packet. Reads are sent
                            // with SendPacket rather than write mode.
                            ThePacket = new GetPointDisablementPacket(Domain, Address, Point);
                            ThePacket.SetEvent(GetDevicePacket_OnEvent);
                        }
                    }

                    // send the packet
                    _TheComms.SendPacket(ThePacket);
                }
            }
            else
            {
                // Reached only when both queues were already empty on entry, for example a start
                // with nothing queued.
                JobDone = true;
                // The port is closed before the completion handlers run, so a handler that needs
                // the comms must reopen them.
                _TheComms.CloseCommsPort();
                _OnComplete?.Invoke();
            }
        }

        /// <summary>
        /// Handles the individual device-disablement reply. Its reply carries one setting bit and
        /// one time for the whole device. It updates the matching device, then sends the next read
        /// or completes. This path does not touch JobDone or the progress counter.
        /// </summary>
        void TheGetDevicePacket_OnEvent(object ReturnedData)
        {
            TELLERABasicDevice TheDevice = null;

            // A null reply or a reply of another type skips the update, but the chain below still
            // continues.
            if ((ReturnedData != null) && (ReturnedData is GetDeviceDisablementIndividualPacket.DeviceDisablement))
            {
                var DevState = (GetDeviceDisablementIndividualPacket.DeviceDisablement)ReturnedData;

                // The address is compared as an integer. Text that does not parse leaves the
                // configuration untouched.
                if (int.TryParse(DevState.TheAddress.ToString(), out var addr) == true)
                {
                    // Only fire and info domains are looked up here. Any other domain leaves
                    // TheDevice null, so nothing is updated.
                    switch ((int)DevState.TheDomain)
                    {
                        // fire device
                        case (int)DomainCodes.PHYSICAL_FIRE_DEVICE:
                        {
                            // find the device in the config
                            TheDevice = _TheConfig.GetAllDevicesExcludingParents()
                                .Where((dev) => dev.FireInfoType.Value == FireInfoType.Fire &&
                                                dev.GetAddress() == addr).FirstOrDefault();
                            // The first device with the matching type and address is used, parents
                            // excluded. No match leaves TheDevice null.
                            break;
                        }
                        // info device
                        case (int)DomainCodes.PHYSICAL_INFO_DEVICE:
                        {
                            // find the device in the config
                            TheDevice = _TheConfig.GetAllDevicesExcludingParents()
                                .Where((dev) => dev.FireInfoType.Value == FireInfoType.Info &&
                                                dev.GetAddress() == addr).FirstOrDefault();
                            break;
                        }
                    }

                    // An unmatched device is skipped without error.
                    if (TheDevice != null)
                    {
                        // If the device's zone is disabled or timed, the zone state wins and the
                        // panel's reply for the device is ignored. The device, all its inputs and
                        // all its outputs become Zonal with a zero disable time.
                        if (TheDevice.InZoneID.Enabled.Value == EnableDisableSettings.Disabled ||
                            TheDevice.InZoneID.Enabled.Value == EnableDisableSettings.Timed)
                        {
                            TheDevice.Enabled = EnableDisableSettings.Zonal;
                            TheDevice.DisableTime = new TimeSpan(0);

                            foreach (var input in TheDevice.Inputs)
                            {
                                input.InputEnabled = EnableDisableSettings.Zonal;
                            }

                            foreach (var output in TheDevice.Outputs)
                            {
                                output.OutputEnabled = EnableDisableSettings.Zonal;
                            }
                        }
                        else
                        {
                            // A zero time means a plain enabled or disabled reply. Any other time
                            // is treated as a timed disable, whatever the bit says.
                            if (DevState.TheTime == new TimeSpan(0))
                            {
                                // The bit maps to Enabled when it equals the true bit and to
                                // Disabled otherwise. The value is assigned only if it differs
                                // from the current one.
                                if (TheDevice.Enabled.Value !=
                                    ((int)DevState.TheSetting == (int)BoolSetting.SETTING_BIT_TRUE ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled))
                                    TheDevice.Enabled = (int)DevState.TheSetting == (int) BoolSetting.SETTING_BIT_TRUE
                                        ? EnableDisableSettings.Enabled
                                        : EnableDisableSettings.Disabled;

                                int inputs_disabled = 0;
                                int outputs_disabled = 0;

                                foreach (var input in TheDevice.Inputs)
                                {
                                    if (input.InputEnabled.Value == EnableDisableSettings.Disabled)
                                    {
                                        inputs_disabled++;
                                        // Point states already held in the configuration can
                                        // override the panel's bit. For example, the panel reports
                                        // enabled with zero time, and one output is already
                                        // Disabled: the device ends as Partial. Point states
                                        // themselves are not changed in this branch.
                                        TheDevice.Enabled = EnableDisableSettings.Partial;
                                    }
                                }

                                foreach (var output in TheDevice.Outputs)
                                {
                                    if (output.OutputEnabled.Value == EnableDisableSettings.Disabled)
                                    {
                                        outputs_disabled++;
                                        TheDevice.Enabled = EnableDisableSettings.Partial;
                                    }
                                }
                            }
                            else // device is disabled with timer
                            {
                                // With a non-zero time, the device and every input and output
                                // become Timed.
                                TheDevice.Enabled = EnableDisableSettings.Timed;

                                foreach (var input in TheDevice.Inputs)
                                {
                                    input.InputEnabled = EnableDisableSettings.Timed;
                                }

                                foreach (var output in TheDevice.Outputs)
                                {
                                    output.OutputEnabled = EnableDisableSettings.Timed;
                                }
                            }

                            // The reply's time is stored in both non-zonal branches, so an untimed
                            // reply resets DisableTime to zero.
                            TheDevice.DisableTime = DevState.TheTime;
                        }
                    }
                }
            }

            // Sends the next read if one is queued; otherwise the chain is complete.
            if (_TheDeviceGetStateList.Count > 0)
            {
                // More reads remain, so the chain goes on; the reply to that read will come back
                // through one of the handlers.
                DeviceEnable_OnEvent(null);
            }
            else if ((JobDone == false) && (_TheDeviceControlList.Count == 0) && (_TheDeviceGetStateList.Count == 0))
            {
                // Completion happens only if it has not already been flagged and both queues are
                // empty. It closes the port and then raises OnComplete.
                _TheComms.CloseCommsPort();
                _OnComplete?.Invoke();
            }
        }

        /// <summary>
        /// Handles the extended device reply. This reply carries an overall setting plus up to four
        /// per-slot point, zone and time values. The panel device and ordinary devices are mapped
        /// differently. The rest of the chain continues the same way as in the individual handler.
        /// </summary>
        void TheGetDeviceExtPacket_OnEvent(object ReturnedData)
        {
            TELLERABasicDevice TheDevice = null;

            if (ReturnedData != null)
            {
                // Any other reply type skips the update and the progress count, but still
                // continues the chain.
                if (ReturnedData is GetDeviceDisablementExtendedPacket.DeviceDisablementExt DevState)
                {
                    if (int.TryParse(DevState.TheAddress.ToString(), out var addr) == true)
                    {
                        // Unlike the individual handler, the panel domain is handled here and
                        // resolves to the configuration's panel device. The address is still
                        // parsed first but not used for it.
                        switch ((int)DevState.TheDomain)
                        {
                            // panel
                            case (int)DomainCodes.CIE:
                            {
                                // The panel device is taken straight from the configuration,
                                // whatever the reply's address.
                                TheDevice = _TheConfig.GetCIEDevice();
                                break;
                            }
                            // fire device
                            case (int)DomainCodes.PHYSICAL_FIRE_DEVICE:
                            {
                                // find the device in the config
                                TheDevice = _TheConfig.GetAllDevicesExcludingParents()
                                    .Where((dev) => dev.FireInfoType.Value == FireInfoType.Fire &&
                                                    dev.GetAddress() == addr).FirstOrDefault();
                                break;
                            }
                            // info device
                            case (int) DomainCodes.PHYSICAL_INFO_DEVICE:
                            {
                                // find the device in the config
                                TheDevice = _TheConfig.GetAllDevicesExcludingParents()
                                    .Where((dev) => dev.FireInfoType.Value == FireInfoType.Info &&
                                                    dev.GetAddress() == addr).FirstOrDefault();
                                break;
                            }
                        }

                        // An unmatched device is skipped, but the reply still counts toward
                        // progress below.
                        if (TheDevice != null)
                        {
                            // the general device response
                            if (TheDevice == _TheConfig.GetCIEDevice())
                            {
                                // set the CIE status
                                switch (DevState.TheSetting)
                                {
                                    case DisableSetting.DISABLED:
                                        TheDevice.Enabled = EnableDisableSettings.Disabled;
                                        break;
                                    case DisableSetting.ENABLED:
                                        TheDevice.Enabled = EnableDisableSettings.Enabled;
                                        break;
                                    case DisableSetting.INDIVIDUAL:
                                        TheDevice.Enabled = EnableDisableSettings.Partial;
                                        break;
                                    case DisableSetting.TIMED:
                                        TheDevice.Enabled = EnableDisableSettings.Timed;
                                        break;
                                    case DisableSetting.ZONAL:
                                        TheDevice.Enabled = EnableDisableSettings.Zonal;
                                        break;
                                }

                                // device zero
                                if (TheDevice.Inputs.Count() > 0)
                                {
                                    if (DevState.Time1 == new TimeSpan(0))
                                    {
                                        TheDevice.Inputs[0].InputEnabled = DevState.PdZone1 == EnableDisableSettings.Zonal
                                            ? DevState.PdZone1
                                            : DevState.Point1;
                                        TheDevice.Inputs[0].DisableTime = DevState.Time1;
                                    }
                                    else
                                    {
                                        TheDevice.Inputs[0].InputEnabled = EnableDisableSettings.Timed;
                                        TheDevice.Inputs[0].DisableTime = DevState.Time1;
                                    }
                                }

                                // device one
                                if (TheDevice.Inputs.Count() > 1)
                                {
                                    if (DevState.Time2 == new TimeSpan(0))
                                    {
                                        TheDevice.Inputs[1].InputEnabled = DevState.PdZone2 == EnableDisableSettings.Zonal
                                            ? DevState.PdZone2
                                            : DevState.Point2;
                                        TheDevice.Inputs[1].DisableTime = DevState.Time2;
                                    }
                                    else
                                    {
                                        TheDevice.Inputs[1].InputEnabled = EnableDisableSettings.Timed;
                                        TheDevice.Inputs[1].DisableTime = DevState.Time2;
                                    }
                                }

                                // sounder one
                                if (TheDevice.Outputs.Count() > 0)
                                {
                                    if (DevState.Time3 == new TimeSpan(0))
                                    {
                                        TheDevice.Outputs[0].OutputEnabled = DevState.PdZone3 == EnableDisableSettings.Zonal
                                            ? DevState.PdZone3
                                            : DevState.Point3;
                                        TheDevice.Outputs[0].DisableTime = DevState.Time3;
                                    }
                                    else
                                    {
                                        TheDevice.Outputs[0].OutputEnabled = EnableDisableSettings.Timed;
                                        TheDevice.Outputs[0].DisableTime = DevState.Time3;
                                    }
                                }

                                // sounder two
                                if (TheDevice.Outputs.Count() > 1)
                                {
                                    if (DevState.Time4 == new TimeSpan(0))
                                    {
                                        TheDevice.Outputs[1].OutputEnabled = DevState.PdZone4 == EnableDisableSettings.Zonal
                                            ? DevState.PdZone4
                                            : DevState.Point4;
                                        TheDevice.Outputs[1].DisableTime = DevState.Time4;
                                    }
                                    else
                                    {
                                        TheDevice.Outputs[1].OutputEnabled = EnableDisableSettings.Timed;
                                        TheDevice.Outputs[1].DisableTime = DevState.Time4;
                                    }
                                }
                            }
                            else
                            {
                                // For devices other than the panel, DISABLED, ENABLED and ZONAL
                                // set the device, every input and every output to one value with a
                                // zero device time. Per-point times are not touched in those
                                // cases.
                                switch (DevState.TheSetting)
                                {
                                    case DisableSetting.DISABLED:
                                        TheDevice.Enabled = EnableDisableSettings.Disabled;
                                        TheDevice.DisableTime = new TimeSpan(0);

                                        foreach (var input in TheDevice.Inputs)
                                        {
                                            input.InputEnabled = EnableDisableSettings.Disabled;
                                        }

                                        foreach (var output in TheDevice.Outputs)
                                        {
                                            output.OutputEnabled = EnableDisableSettings.Disabled;
                                        }

                                        break;
                                    case DisableSetting.ENABLED:
                                        TheDevice.Enabled = EnableDisableSettings.Enabled;
                                        TheDevice.DisableTime = new TimeSpan(0);

                                        foreach (var input in TheDevice.Inputs)
                                        {
                                            input.InputEnabled = EnableDisableSettings.Enabled;
                                        }

                                        foreach (var output in TheDevice.Outputs)
                                        {
                                            output.OutputEnabled = EnableDisableSettings.Enabled;
                                        }

                                        break;
                                    // INDIVIDUAL marks the device Partial and takes each point
                                    // from its slot, with the zone value winning when it is Zonal.
                                    // Per-point times are left as they were.
                                    case DisableSetting.INDIVIDUAL:
                                        TheDevice.Enabled = EnableDisableSettings.Partial;
                                        TheDevice.DisableTime = new TimeSpan(0);

                                        // zone LEDs and buttons can't be broken outside the zone point
                                        if (TheDevice is SounderBeacon || TheDevice is InfoSounderBeacon)
                                        {
                                            if (TheDevice.Outputs.Count() > 0)
                                            {
                                                TheDevice.Outputs[0].OutputEnabled =
                                                    DevState.PdZone1 == EnableDisableSettings.Zonal
                                                        ? DevState.PdZone1
                                                        : DevState.Point1;
                                            }

                                            if (TheDevice.Outputs.Count() > 1)
                                            {
                                                TheDevice.Outputs[1].OutputEnabled =
                                                    DevState.PdZone2 == EnableDisableSettings.Zonal
                                                        ? DevState.PdZone2
                                                        : DevState.Point2;
                                            }
                                        }
                                        else
                                        {
                                            // Other devices map slots 1 and 2 to their inputs and
                                            // slots 3 and 4 to their outputs. Any slot without a
                                            // matching input or output is skipped.
                                            if (TheDevice.Inputs.Count() > 0)
                                            {
                                                TheDevice.Inputs[0].InputEnabled =
                                                    DevState.PdZone1 == EnableDisableSettings.Zonal
                                                        ? DevState.PdZone1
                                                        : DevState.Point1;
                                            }

                                            if (TheDevice.Inputs.Count() > 1)
                                            {
                                                TheDevice.Inputs[1].InputEnabled =
                                                    DevState.PdZone2 == EnableDisableSettings.Zonal
                                                        ? DevState.PdZone2
                                                        : DevState.Point2;
                                            }

                                            if (TheDevice.Outputs.Count() > 0)
                                            {
                                                TheDevice.Outputs[0].OutputEnabled =
                                                    DevState.PdZone3 == EnableDisableSettings.Zonal
                                                        ? DevState.PdZone3
                                                        : DevState.Point3;
                                            }

                                            if (TheDevice.Outputs.Count() > 1)
                                            {
                                                TheDevice.Outputs[1].OutputEnabled =
                                                    DevState.PdZone4 == EnableDisableSettings.Zonal
                                                        ? DevState.PdZone4
                                                        : DevState.Point4;
                                            }
                                        }

                                        break;
                                    // TIMED stores the device time and up to four per-point times
                                    // from slots 1 to 4. It then marks the device and every input
                                    // and output Timed, even a point whose slot time is zero.
                                    case DisableSetting.TIMED:
                                        TheDevice.Enabled = EnableDisableSettings.Timed;
                                        TheDevice.DisableTime = DevState.TheTime;

                                        if (TheDevice.Inputs.Count() > 0)
                                            TheDevice.Inputs[0].DisableTime = DevState.Time1;
                                        if (TheDevice.Inputs.Count() > 1)
                                            TheDevice.Inputs[1].DisableTime = DevState.Time2;
                                        if (TheDevice.Outputs.Count() > 0)
                                            TheDevice.Outputs[0].DisableTime = DevState.Time3;
                                        if (TheDevice.Outputs.Count() > 1)
                                            TheDevice.Outputs[1].DisableTime = DevState.Time4;

                                        foreach (var input in TheDevice.Inputs)
                                        {
                                            input.InputEnabled = EnableDisableSettings.Timed;
                                        }

                                        foreach (var output in TheDevice.Outputs)
                                        {
                                            output.OutputEnabled = EnableDisableSettings.Timed;
                                        }

                                        break;
                                    // ZONAL clears the device time and marks everything Zonal.
                                    case DisableSetting.ZONAL:
                                        TheDevice.Enabled = EnableDisableSettings.Zonal;
                                        TheDevice.DisableTime = new TimeSpan(0);

                                        foreach (var input in TheDevice.Inputs)
                                        {
                                            input.InputEnabled = EnableDisableSettings.Zonal;
                                        }

                                        foreach (var output in TheDevice.Outputs)
                                        {
                                            output.OutputEnabled = EnableDisableSettings.Zonal;
                                        }

                                        break;
                                }
                            }
                        }
                    }

                    // Counted for every extended reply of the right type, even when the address
                    // did not parse or no device matched.
                    if (_ProgressBar != null)
                        _ProgressBar.PacketCountSoFar++;
                }
            }

            // Same chain rule as the other handlers: send the next read if one is queued,
            // otherwise complete unless JobDone is already set.
            if (_TheDeviceGetStateList.Count > 0)
            {
                DeviceEnable_OnEvent(null);
            }
            else if ((JobDone == false) && (_TheDeviceControlList.Count == 0) && (_TheDeviceGetStateList.Count == 0))
            {
                _TheComms.CloseCommsPort();
                _OnComplete?.Invoke();
            }
        }

        /// <summary>
        /// Handles both point replies and communicator replies, since both kinds of read are sent
        /// with this handler. Point replies update the matching inputs and outputs. Comms replies
        /// set the panel's internal or external comms flag. This is the read-back handler that sets
        /// JobDone when the chain ends.
        /// </summary>
        void GetDevicePacket_OnEvent(object ReturnedData)
        {
            if (ReturnedData != null)
            {
                // look for the various responses that we should be getting
                if (ReturnedData is GetPointDisablementPacket.GetPointDisablement)
                {
                    // a device or point level status of disablement
                    var PointState = (GetPointDisablementPacket.GetPointDisablement) ReturnedData;

                    // Both address and point must parse as integers. Otherwise nothing is updated,
                    // though the reply still counts toward progress.
                    if (int.TryParse(PointState.Address.ToString(), out var addr) == true &&
                        int.TryParse(PointState.Point.ToString(), out var pt) == true)
                    {
                        TELLERABasicDevice TheDevice;

                        // The domain picks how the device is found: by type and address for fire
                        // and info devices, and the configuration's panel device for the panel
                        // domain. Any other domain updates nothing.
                        switch ((int) PointState.Domain)
                        {
                            // fire device
                            case (int) DomainCodes.PHYSICAL_FIRE_DEVICE:
                            {
                                // find the device in the config
                                TheDevice = _TheConfig.GetAllDevicesExcludingParents()
                                    .Where((dev) => dev.FireInfoType.Value == FireInfoType.Fire &&
                                                    dev.GetAddress() == addr).FirstOrDefault();
                                // An unmatched device is skipped. The reply is still counted
                                // below.
                                if (TheDevice == null)
                                    break;

                                // find the correct point
                                foreach (var input in TheDevice.Inputs)
                                {
                                    // The fire-device loops do not stop at the first match, so
                                    // every input and every output with this point number is
                                    // updated.
                                    if (input.Point == pt)
                                    {
                                        // Only a setting whose integer equals Enabled gives
                                        // Enabled. Every other value, a timed one included, is
                                        // stored as Disabled.
                                        EnableDisableSetting Setting = (EnableDisableSettings)(int) PointState.TheSetting == EnableDisableSettings.Enabled
                                            ? EnableDisableSettings.Enabled
                                            : EnableDisableSettings.Disabled;

                                        if (input.InputEnabled.Value != Setting.Value)
                                            input.InputEnabled = Setting;

                                        // The reply's time is stored as is. For fire and info
                                        // devices it does not turn the state into Timed.
                                        input.DisableTime = PointState.TheTime;
                                    }
                                }

                                // find the correct point
                                foreach (var output in TheDevice.Outputs)
                                {
                                    if (output.Point == pt)
                                    {
                                        EnableDisableSetting Setting = (EnableDisableSettings)(int) PointState.TheSetting == EnableDisableSettings.Enabled
                                            ? EnableDisableSettings.Enabled
                                            : EnableDisableSettings.Disabled;

                                        if (output.OutputEnabled != Setting)
                                            output.OutputEnabled = Setting;

                                        output.DisableTime = PointState.TheTime;
                                    }
                                }

                                break;
                            }

                            // info device
                            case (int) DomainCodes.PHYSICAL_INFO_DEVICE:
                            {
                                // find the device in the config
                                TheDevice = _TheConfig.GetAllDevicesExcludingParents()
                                    .Where((dev) => dev.FireInfoType.Value == FireInfoType.Info &&
                                                    dev.GetAddress() == addr).FirstOrDefault();
                                if (TheDevice == null)
                                    break;

                                // find the correct point
                                foreach (var input in TheDevice.Inputs)
                                {
                                    if (input.Point == pt)
                                    {
                                        EnableDisableSetting Setting = (EnableDisableSettings)(int) PointState.TheSetting == EnableDisableSettings.Enabled
                                            ? EnableDisableSettings.Enabled
                                            : EnableDisableSettings.Disabled;

                                        if (input.InputEnabled.Value != Setting.Value)
                                            input.InputEnabled = Setting;

                                        input.DisableTime = PointState.TheTime;
                                        // Info devices stop at the first input, and below the
                                        // first output, that matches the point number. An input
                                        // and an output with the same number are therefore both
                                        // updated.
                                        break;
                                    }
                                }

                                // find the correct point
                                foreach (var output in TheDevice.Outputs)
                                {
                                    if (output.Point == pt)
                                    {
                                        EnableDisableSetting Setting = (EnableDisableSettings)(int) PointState.TheSetting == EnableDisableSettings.Enabled
                                            ? EnableDisableSettings.Enabled
                                            : EnableDisableSettings.Disabled;

                                        if (output.OutputEnabled != Setting)
                                            output.OutputEnabled = Setting;

                                        output.DisableTime = PointState.TheTime;
                                        break;
                                    }
                                }

                                break;
                            }
                            case (int) DomainCodes.CIE:
                            {
                                // Panel points are looked up on the configuration's panel device
                                // without an address match.
                                TheDevice = _TheConfig.GetCIEDevice();

                                // find the correct point
                                foreach (var input in TheDevice.Inputs)
                                {
                                    if (input.Point == pt)
                                    {
                                        EnableDisableSetting Setting = (EnableDisableSettings)(int) PointState.TheSetting == EnableDisableSettings.Enabled
                                            ? EnableDisableSettings.Enabled
                                            : EnableDisableSettings.Disabled;

                                        if (input.InputEnabled.Value != Setting.Value)
                                            input.InputEnabled = Setting;

                                        input.DisableTime = PointState.TheTime;

                                        // Only panel points are turned into Timed by a non-zero
                                        // time. Example: setting Disabled with time 00:10:00 ends
                                        // as Timed, while the same reply for a fire device stays
                                        // Disabled.
                                        if (input.DisableTime != new TimeSpan(0))
                                            input.InputEnabled = EnableDisableSettings.Timed;
                                        break;
                                    }
                                }

                                // find the correct point
                                foreach (var output in TheDevice.Outputs)
                                {
                                    if (output.Point == pt)
                                    {
                                        EnableDisableSetting Setting = (EnableDisableSettings)(int) PointState.TheSetting == EnableDisableSettings.Enabled
                                            ? EnableDisableSettings.Enabled
                                            : EnableDisableSettings.Disabled;

                                        if (output.OutputEnabled != Setting)
                                            output.OutputEnabled = Setting;

                                        output.DisableTime = PointState.TheTime;

                                        if (output.DisableTime != new TimeSpan(0))
                                            output.OutputEnabled = EnableDisableSettings.Timed;
                                        break;
                                    }
                                }

                                break;
                            }
                        }
                    }

                    // updated the progress bar
                    if (_ProgressBar != null)
                        _ProgressBar.PacketCountSoFar++;
                }
                else if (ReturnedData is GetCommsDisablementPacket.Response)
                {
                    // Comms replies carry a boolean. False maps to Disabled and true to Enabled,
                    // and they are not counted toward progress.
                    var DevState = (GetCommsDisablementPacket.Response) ReturnedData;

                    if (DevState.Communicator == VariableCodes.INTERNALCOMMUNICATOR)
                    {
                        // The internal communicator flag is set on the panel device. A
                        // communicator other than internal or external changes nothing.
                        _TheConfig.GetCIEDevice().IntCommsEnable = DevState.Setting == false
                            ? EnableDisableSettings.Disabled
                            : EnableDisableSettings.Enabled;
                    }
                    else if (DevState.Communicator == VariableCodes.EXTERNALCOMMUNICATOR)
                    {
                        _TheConfig.GetCIEDevice().ExtCommsEnable = DevState.Setting == false
                            ? EnableDisableSettings.Disabled
                            : EnableDisableSettings.Enabled;
                    }
                }

            }

            // Continues the chain with the next read, or completes when none is left.
            if (_TheDeviceGetStateList.Count > 0)
            {
                // The next read is sent from here, so each reply triggers at most one new packet.
                DeviceEnable_OnEvent(null);
            }
            else if ((JobDone == false) && (_TheDeviceControlList.Count == 0) && (_TheDeviceGetStateList.Count == 0))
            {
                // Setting JobDone first means an OnComplete handler attached from here on runs
                // immediately. It also stops a later completion check from closing the port and
                // raising the event a second time.
                JobDone = true;
                _TheComms.CloseCommsPort();
                _OnComplete?.Invoke();
            }
        }
    }
}
