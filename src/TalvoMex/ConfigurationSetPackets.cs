using System;
using System.Collections.Generic;
using System.Linq;
using CaldaTia;
using SELTETIA;
using static TalvoMex.CIEComms;

namespace TalvoMex
{
    // The SETs of a configuration download that have no file of their own. Each is one Ackable
    // command laid out as Helpers.DecodePacket reads it back; the reply packet is passed on as it
    // came, as the other Set packets do.

    /// <summary>
    /// SET DATEFORMAT: the date format, then whether the comms module may update the clock.
    /// </summary>
    public class SetDateFormatPacket : Packet
    {
        /// <summary>
        /// The fields go out in the order GetSysConfigPacket reads them for DATEFORMAT: the format
        /// code, then the flag at the format's width. The format travels as its code number, and
        /// the reader casts that number straight to PanelDateFormatType, so the two enums must keep
        /// matching numbers.
        /// </summary>
        public SetDateFormatPacket(DateFormatCodes DateFormat, bool RemoteUpdate)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.DATEFORMAT;
            MessageElement<DateFormatCodes> format = DateFormat;
            // This flag uses BoolSetting's ON and OFF. FAULTLATCHING, MAINTENANCEDATE and the
            // others use Enabled and Disabled. On reading back, only the character '1' counts as
            // on.
            MessageElementStandard<BoolSetting> remote = RemoteUpdate ? BoolSetting.ON : BoolSetting.OFF;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + format + remote);
            // TheOp and TheJob keep the op and variable code that were sent. The SETLONG packets
            // set TheExtJob in place of TheJob.
            TheOp = op;
            TheJob = job;
        }

        /// <summary>
        /// Any reply finishes the packet and is raised unchanged, and nothing here tells an
        /// acknowledgement from any other answer, so the listener must. Finished is set before the
        /// event so that a handler already sees the packet as done.
        /// </summary>
        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET FAULTLATCHING: one flag.
    /// </summary>
    public class SetFaultLatchingPacket : Packet
    {
        /// <summary>
        /// The flag is one BoolSetting element after the variable code. FAULTLATCHING reads back as
        /// on only for the character '1'.
        /// </summary>
        public SetFaultLatchingPacket(bool Enabled)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.FAULTLATCHING;
            MessageElementStandard<BoolSetting> setting = Enabled ? BoolSetting.Enabled : BoolSetting.Disabled;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + setting);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET USERBUZZER: keypad buzzer on, high pitch, then buzzing for alarms, faults,
    /// information alerts and information faults, one digit each.
    /// </summary>
    public class SetUserBuzzerPacket : Packet
    {
        public SetUserBuzzerPacket(bool Buzzer, bool TonePitch, bool Alarms, bool Faults, bool InfoAlerts, bool InfoFaults)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.USERBUZZER;

            ByteString command = op + job;
            // The array order is the wire order. GetUserBuzzerPacket and the USERBUZZER case of
            // GetSysConfigPacket both read positions 0 to 5 in this order: keypad, pitch, alarms,
            // faults, information alerts, information faults. Moving an entry here swaps two
            // settings on read-back.
            foreach (bool flag in new[] { Buzzer, TonePitch, Alarms, Faults, InfoAlerts, InfoFaults })
            {
                // Each flag is appended as its own BoolSetting element, so the command grows by
                // one element per flag.
                command += (MessageElementStandard<BoolSetting>)(flag ? BoolSetting.ON : BoolSetting.OFF);
            }

            OnResponse += SetPacket_OnResponse;
            Payload.Add(command);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// GET USERBUZZER. The RETURN is raised as UserBuzzerSettings, anything else as null.
    /// </summary>
    [HandlesResponse(OperatingCodes.RETURN, VariableCodes.USERBUZZER)]
    public class GetUserBuzzerPacket : Packet
    {
        public struct UserBuzzerSettings
        {
            public EnableDisableSettings Setting;
            public HighLowType Volume;
            public EnableDisableSettings Alarms;
            public EnableDisableSettings Faults;
            public EnableDisableSettings IAlerts;
            public EnableDisableSettings IFaults;
        }

        public GetUserBuzzerPacket()
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // Not Ackable, unlike the SET packets. What this packet waits for is the RETURN
            // USERBUZZER handled below.
            Ackable = false;
            MessageElement<OperatingCodes> op = OperatingCodes.GET;
            MessageElement<VariableCodes> job = VariableCodes.USERBUZZER;

            OnResponse += GetUserBuzzerPacket_OnResponse;
            Payload.Add(op + job);
            TheOp = op;
            TheJob = job;
        }

        /// <summary>
        /// The reply is read from its start. First comes the op, then, only after RETURN, the
        /// variable code. Each read moves ptr on by the element's width.
        /// </summary>
        private void GetUserBuzzerPacket_OnResponse(Packet TheResponse)
        {
            List<byte> command = TheResponse.Payload.GetCommand().ToList();
            int ptr = 0;
            MessageElement<OperatingCodes> op = command.Skip(ptr).ToArray();
            ptr += op.Width;
            if (op == OperatingCodes.RETURN)
            {
                MessageElement<VariableCodes> job = command.Skip(ptr).ToArray();
                ptr += job.Width;
                if (job == VariableCodes.USERBUZZER)
                {
                    // Six one-digit values follow, in the order SetUserBuzzerPacket writes them.
                    int[] values = command.Skip(ptr).Take(6).Select(b => b - '0').ToArray();
                    // Each value is its byte minus '0', and each enum takes that number as it is.
                    // The digits "110100" give {1,1,0,1,0,0}: Setting, Volume and Faults are 1 and
                    // the rest are 0. On a shorter reply Take(6) yields fewer entries, while the
                    // indexing here reads all six.
                    TriggerEvent(new UserBuzzerSettings
                    {
                        Setting = (EnableDisableSettings)values[0],
                        Volume = (HighLowType)values[1],
                        Alarms = (EnableDisableSettings)values[2],
                        Faults = (EnableDisableSettings)values[3],
                        IAlerts = (EnableDisableSettings)values[4],
                        IFaults = (EnableDisableSettings)values[5]
                    });
                    // Finished is set only for a RETURN USERBUZZER. That keeps the null below from
                    // being raised for the same reply.
                    Finished = true;
                }
            }
            // Any other reply, whether a different op or a different variable code, is raised as
            // null, once. Listeners must take null as "no settings".
            if (!Finished)
            {
                TriggerEvent(null);
                Finished = true;
            }
        }
    }

    /// <summary>
    /// SET MAINTENANCEDATE: day, month and two-digit year, then the reminder flag.
    /// </summary>
    public class SetMaintenanceDatePacket : Packet
    {
        /// <summary>
        /// Day, month and year go out as separate elements in this order. The MAINTENANCEDATE
        /// read-back takes them at the same widths and adds 2000 to the year.
        /// </summary>
        public SetMaintenanceDatePacket(DateTime Date, bool Reminder)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.MAINTENANCEDATE;
            MessageElementStandard<DaySetting> day = Date.Day;
            MessageElementStandard<MonthSetting> month = Date.Month;
            // Only the last two digits of the year are sent, and the read-back adds 2000. A date
            // outside 2000 to 2099 therefore comes back in another century.
            MessageElementStandard<ShortYearSetting> year = Date.Year % 100;
            MessageElementStandard<BoolSetting> reminder = Reminder ? BoolSetting.Enabled : BoolSetting.Disabled;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + day + month + year + reminder);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET MAINTENANCEMESSAGE: the text in the panel's characters, to the end of the command.
    /// </summary>
    public class SetMaintenanceMessagePacket : Packet
    {
        /// <summary>
        /// A null Message throws at Message.Length before anything is added to the payload.
        /// </summary>
        public SetMaintenanceMessagePacket(string Message)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.MAINTENANCEMESSAGE;

            OnResponse += SetPacket_OnResponse;
            // The converted length is the message's own length, so the text is neither padded nor
            // cut to a fixed size. It runs to the end of the command. GetSysConfigPacket reads
            // everything after the variable code as the message and trims trailing spaces.
            Payload.Add(op + job + new ConvertTextToPanel(Message, Message.Length).GetArray);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET FUNCTIONBUTTONS: type and function of button 1, then of button 2.
    /// </summary>
    public class SetFunctionButtonsPacket : Packet
    {
        public SetFunctionButtonsPacket(FunctionButtonTypeCodes Type1, FunctionButtonFixedFunctionCodes Function1, FunctionButtonTypeCodes Type2, FunctionButtonFixedFunctionCodes Function2)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.FUNCTIONBUTTONS;
            MessageElement<FunctionButtonTypeCodes> type1 = Type1;
            MessageElement<FunctionButtonFixedFunctionCodes> function1 = Function1;
            MessageElement<FunctionButtonTypeCodes> type2 = Type2;
            MessageElement<FunctionButtonFixedFunctionCodes> function2 = Function2;

            OnResponse += SetPacket_OnResponse;
            // The read-back depends on the order type 1, function 1, type 2, function 2. With type
            // width t and function width f, it finds button n's function at n × (t + f) + t after
            // the variable code. It keeps only the functions, matched to ButtonFixedFunctionsType
            // by number.
            Payload.Add(op + job + type1 + function1 + type2 + function2);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET DELAYEDOUTPUTS: which of fire relay, sounders, fault relay and silence are delayed, then
    /// the fire and fault delays in 10-second steps and the silence delay in 5-second steps, two
    /// digits each.
    /// </summary>
    public class SetDelayedOutputsPacket : Packet
    {
        public SetDelayedOutputsPacket(bool FireRelay, bool Sounders, bool FaultRelay, bool Silence, TimeSpan FireDelay, TimeSpan FaultDelay, TimeSpan SilenceDelay)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.DELAYEDOUTPUTS;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + DelayedOutputs(FireRelay, Sounders, FaultRelay, Silence, FireDelay, FaultDelay, SilenceDelay));
            TheOp = op;
            TheJob = job;
        }

        /// <summary>
        /// Shared with SetSecondaryDelayedOutputsPacket so that both records start with the same
        /// ten characters. SetReturnedDelayedOutputs reads those characters at the fixed offsets 0
        /// to 9.
        /// </summary>
        internal static string DelayedOutputs(bool FireRelay, bool Sounders, bool FaultRelay, bool Silence, TimeSpan FireDelay, TimeSpan FaultDelay, TimeSpan SilenceDelay)
        {
            // Four '1'/'0' characters come first, then three two-digit counts. Integer division
            // truncates: a 95-second fire delay goes out as "09" and reads back as 90 seconds, and
            // a 42-second silence delay goes out as "08", which is 40 seconds. A count stays two
            // characters only from 0 to 99, which is up to 990 seconds for fire and fault and 495
            // for silence. A larger count shifts every later field. Example: true, false, true,
            // false, 60 s, 120 s, 30 s gives "1010061206".
            return string.Concat(new[] { FireRelay, Sounders, FaultRelay, Silence }.Select(b => b ? "1" : "0"))
                + ((int)FireDelay.TotalSeconds / 10).ToString("D2")
                + ((int)FaultDelay.TotalSeconds / 10).ToString("D2")
                + ((int)SilenceDelay.TotalSeconds / 5).ToString("D2");
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SETLONG EXTENDEDDELAYEDOUTPUTS: the DELAYEDOUTPUTS fields plus the second fire delay.
    /// </summary>
    public class SetSecondaryDelayedOutputsPacket : Packet
    {
        public SetSecondaryDelayedOutputsPacket(bool FireRelay, bool Sounders, bool FaultRelay, bool Silence, TimeSpan FireDelay, TimeSpan FaultDelay, TimeSpan SilenceDelay, TimeSpan FireDelay2)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.EXTENDEDDELAYEDOUTPUTS;

            OnResponse += SetPacket_OnResponse;
            // The second fire delay is appended as another two-digit count of tens, making twelve
            // characters. SetReturnedDelayedOutputs takes a second fire delay only from a record
            // of at least twelve characters, and that length is what sets this record apart from
            // DELAYEDOUTPUTS.
            Payload.Add(op + job + SetDelayedOutputsPacket.DelayedOutputs(FireRelay, Sounders, FaultRelay, Silence, FireDelay, FaultDelay, SilenceDelay)
                + ((int)FireDelay2.TotalSeconds / 10).ToString("D2"));
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET ALERTTYPE: address, domain, alert type.
    /// </summary>
    public class SetAlertTypePacket : Packet
    {
        public SetAlertTypePacket(DomainCodes Domain, uint Address, AlertTypeCodes1 AlertType)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.ALERTTYPE;
            MessageElementStandard<AddressType> address = Address;
            MessageElement<DomainCodes> domain = Domain;
            MessageElement<AlertTypeCodes1> alert = AlertType;

            OnResponse += SetPacket_OnResponse;
            // Address comes before domain, the order ReturnedDevice reads them in. The alert type
            // follows and is read back into the sounder on output 0 by number.
            Payload.Add(op + job + address + domain + alert);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SETLONG EXTENDED_ALERTTYPE: address, domain, alert type and the sounder timeout, which is
    /// the IS3218 period when that mode is enabled.
    /// </summary>
    public class SetExtendedAlertTypePacket : Packet
    {
        public SetExtendedAlertTypePacket(DomainCodes Domain, uint Address, AlertTypeCodes1 AlertType, EnableDisableCodes IS3218Mode)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.EXTENDED_ALERTTYPE;
            MessageElementStandard<AddressType> address = Address;
            MessageElement<DomainCodes> domain = Domain;
            MessageElement<AlertTypeCodes1> alert = AlertType;
            // Only EnableDisableCodes.Enabled selects the IS3218 timeout; every other value sends
            // Normal. The EXTENDED_ALERTTYPE read-back turns IS3218Mode on only for that timeout.
            MessageElement<AlertTypeTimeout> timeout = IS3218Mode == EnableDisableCodes.Enabled ? AlertTypeTimeout.IS3218Mode : AlertTypeTimeout.Normal;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + address + domain + alert + timeout);
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET STANDALONEMODE INDIVIDUAL: address, domain and the stand-alone tone (0 is off).
    /// </summary>
    public class SetStandAloneModeIndividualPacket : Packet
    {
        public SetStandAloneModeIndividualPacket(DomainCodes Domain, uint Address, int Tone)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.STANDALONEMODE;
            // The INDIVIDUAL scope code sits between the variable code and the address. The
            // STANDALONEMODE read-back steps over it by its width before looking up the device.
            MessageElement<OperatingCodes> scope = OperatingCodes.INDIVIDUAL;
            MessageElementStandard<AddressType> address = Address;
            MessageElement<DomainCodes> domain = Domain;
            // A tone of 0 reads back as self-sound off and leaves the sounder's stored tone as it
            // was. Any other number becomes the stand-alone tone by number.
            MessageElementStandard<ToneNumberType> tone = Tone;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + scope + address + domain + tone);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET IOBEHAVIOUR INDIVIDUAL: address, domain and the behaviour of outputs 1 and 2.
    /// </summary>
    public class SetIOBehaviourIndividualPacket : Packet
    {
        public SetIOBehaviourIndividualPacket(DomainCodes Domain, uint Address, IOSetting Output1, IOSetting Output2)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.IOBEHAVIOUR;
            MessageElement<OperatingCodes> scope = OperatingCodes.INDIVIDUAL;
            MessageElementStandard<AddressType> address = Address;
            MessageElement<DomainCodes> domain = Domain;
            MessageElement<IOSetting> output1 = Output1;
            MessageElement<IOSetting> output2 = Output2;

            OnResponse += SetPacket_OnResponse;
            // There are two IOSetting elements, one for each of the device's first two outputs.
            // The read-back stops at the device's output count, so the second setting is not read
            // for a device with one output.
            Payload.Add(op + job + scope + address + domain + output1 + output2);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SETLONG EXTENDED_IOBEHAVIOUR INDIVIDUAL: as IOBEHAVIOUR, for panels that take separate
    /// output options.
    /// </summary>
    public class SetExtIOBehaviourIndividualPacket : Packet
    {
        public SetExtIOBehaviourIndividualPacket(DomainCodes Domain, uint Address, IOSetting Output1, IOSetting Output2)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.EXTENDED_IOBEHAVIOUR;
            MessageElement<OperatingCodes> scope = OperatingCodes.INDIVIDUAL;
            MessageElementStandard<AddressType> address = Address;
            MessageElement<DomainCodes> domain = Domain;
            MessageElement<IOSetting> output1 = Output1;
            MessageElement<IOSetting> output2 = Output2;

            OnResponse += SetPacket_OnResponse;
            // Same layout as SetIOBehaviourIndividualPacket, under SETLONG. GetSysConfigPacket
            // reads it with the extended flag, which also takes the fire or fault condition bits
            // from each setting.
            Payload.Add(op + job + scope + address + domain + output1 + output2);
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SETLONG SMARTDOOR_MODES: address, domain and the SmartDoorModes flags.
    /// </summary>
    public class SetSmartDoorModesPacket : Packet
    {
        public SetSmartDoorModesPacket(DomainCodes Domain, uint Address, ushort Modes)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.SMARTDOOR_MODES;
            MessageElementStandard<AddressType> address = Address;
            MessageElement<DomainCodes> domain = Domain;
            // The ushort is cast to SmartDoorModes without checking its bits. The read-back uses
            // only DailyTimedReleaseOn and PlungerReleaseMonitor.
            MessageElement<SmartDoorModes> modes = (SmartDoorModes)Modes;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + address + domain + modes);
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SETLONG TIMER_CONTROL: timer number, days of week, hour, minute and the TimerFunctions.
    /// </summary>
    public class SetTimerControlPacket : Packet
    {
        public SetTimerControlPacket(int Timer, ushort Days, int Hours, int Minutes, int Functions)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.TIMER_CONTROL;
            MessageElement<DaysOfWeek> days = (DaysOfWeek)Days;
            MessageElementStandard<HourSetting> hour = Hours;
            MessageElementStandard<MinuteSetting> minute = Minutes;

            OnResponse += SetPacket_OnResponse;
            // Timer goes out as two decimal digits and Functions as two upper-case hex digits, so
            // timer 3 gives "03" and functions 10 give "0A". A timer above 99 or functions above
            // 255 take more characters and shift what follows. The TIMER_CONTROL read-back steps
            // over the timer number without keeping it.
            Payload.Add(op + job + Timer.ToString("D2") + days + hour + minute + Functions.ToString("X2"));
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SETLONG PIN_ENTRY_MODES.
    /// </summary>
    public class SetPinEntryModes : Packet
    {
        public SetPinEntryModes(PINEntryModes Modes)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.PIN_ENTRY_MODES;
            MessageElement<PINEntryModes> modes = Modes;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + modes);
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SET COMMSMODULESETTINGS: the communicator (internal or external), then the in-use, ARC,
    /// services, remote configuration, IP, GPRS and statistics flags.
    /// </summary>
    public class SetCommsModuleSettingsPacket : Packet
    {
        public SetCommsModuleSettingsPacket(CommsChannel Channel, bool Service, bool ARC, bool RCS, bool RRS, bool DND, bool DDT, bool DSD)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SET;
            MessageElement<VariableCodes> job = VariableCodes.COMMSMODULESETTINGS;
            // Any channel other than Internal selects the external communicator.
            MessageElement<VariableCodes> module = Channel == CommsChannel.Internal ? VariableCodes.INTERNALCOMMUNICATOR : VariableCodes.EXTERNALCOMMUNICATOR;

            ByteString command = op + job + module;
            // The seven flags go out in wire order. GetSysConfigPacket reads single characters
            // after the communicator code: offset 1 (ARC), 2 (RCS, services), 3 (RRS, remote
            // configuration) and 6 (DSD, statistics). Service, DND and DDT, at offsets 0, 4 and 5,
            // are not read back. These offsets hold only while each BoolSetting element is one
            // byte.
            foreach (bool flag in new[] { Service, ARC, RCS, RRS, DND, DDT, DSD })
            {
                command += (MessageElementStandard<BoolSetting>)(flag ? BoolSetting.ON : BoolSetting.OFF);
            }

            OnResponse += SetPacket_OnResponse;
            Payload.Add(command);
            TheOp = op;
            TheJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// The optional ARC settings as SetARCOptionalSettings sends them.
    /// </summary>
    public class GetARCOptionalSettings
    {
        /// <summary>
        /// This type only holds the value struct that SetARCOptionalSettings takes.
        /// </summary>
        public struct ARCOptionalValues
        {
            public bool EventReporting;
        }
    }

    /// <summary>
    /// SETLONG ARC_OPTIONAL_SETTINGS: the event reporting (extended) flag.
    /// </summary>
    public class SetARCOptionalSettings : Packet
    {
        public SetARCOptionalSettings(GetARCOptionalSettings.ARCOptionalValues Values)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.ARC_OPTIONAL_SETTINGS;
            // The ARC_OPTIONAL_SETTINGS read-back takes '1' as extended reporting and anything
            // else as fire and fault reporting.
            MessageElementStandard<BoolSetting> reporting = Values.EventReporting ? BoolSetting.ON : BoolSetting.OFF;

            OnResponse += SetPacket_OnResponse;
            Payload.Add(op + job + reporting);
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// SETLONG WZM_PULSED_OUTPUT: the pulse times of the fire and the fault output.
    /// </summary>
    public class SetWZMPulsedOutputPacket : Packet
    {
        public SetWZMPulsedOutputPacket(WZMPulseTime Fire, WZMPulseTime Fault)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            MessageElement<OperatingCodes> op = OperatingCodes.SETLONG;
            MessageElement<ExtendedVariableCodes> job = ExtendedVariableCodes.WZM_PULSED_OUTPUT;
            MessageElement<WZMPulseTime> fire = Fire;
            MessageElement<WZMPulseTime> fault = Fault;

            OnResponse += SetPacket_OnResponse;
            // Fire comes before fault. The read-back takes the fault time at the fire element's
            // width and maps both times to ZMPulseDelayType by number.
            Payload.Add(op + job + fire + fault);
            TheOp = op;
            TheExtJob = job;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }

    /// <summary>
    /// CONFIGURATION_FILENAME: the configuration's time stamp, then its file name in the
    /// panel's characters (CONFIG_FILENAME long).
    /// </summary>
    public class ConfigurationFilenamePacket : Packet
    {
        public ConfigurationFilenamePacket(DateTime TimeStamp, string FileName)
        {
            ThePacketMode = PacketMode.TransparentPacketMode;
            // CONFIGURATION_FILENAME is an op with no variable code, so only TheOp is set.
            // GetSysConfigPacket has no case for this op: such a record only steps the progress.
            MessageElement<OperatingCodes> op = OperatingCodes.CONFIGURATION_FILENAME;

            OnResponse += SetPacket_OnResponse;
            // The time stamp is ten digits with no separators: day, month, two-digit year, hour,
            // minute. The file name is converted at the CONFIG_FILENAME length.
            Payload.Add((ByteString)op + TimeStamp.ToString("ddMMyyHHmm") + new ConvertTextToPanel(FileName, (int)CIEComms.LocationTextLengths.CONFIG_FILENAME).GetArray);
            TheOp = op;
        }

        private void SetPacket_OnResponse(Packet TheResponse)
        {
            Finished = true;
            TriggerEvent(TheResponse);
        }
    }
}
