using static TalvoMex.CIEComms;
using CaldaTia;
using SELTETIA;
using TalvoMex.Commands;
using System.Collections.Generic;
using System.Linq;

namespace TalvoMex
{
    public partial class GetSysConfigPacket : Packet
    {
        /// <summary>
        /// The panel returns the configuration one record per command, in the form the download
        /// wrote it (optionally behind RETURN SYSTEMCONFIGURATION), and ends with ENDOFDATA. Each
        /// record steps the progress. Each record the download writes (SET, or SETLONG for the
        /// extended ones) is put back where the download took it from: the devices (ADDDEVICE)
        /// and their settings, the panel's options, zones, account, communications and users.
        /// Records of no setting (the software package, file name, time) are passed over. At the
        /// end the configuration is raised as the result.
        /// </summary>
        private void GetSysConfigPacket_OnResponse(Packet TheResponse)
        {
            // A reply with no command is dropped without a progress step and without finishing the
            // packet.
            if (TheResponse.Payload.NumberOfCommands == 0)
            {
                return;
            }

            List<byte> Command = TheResponse.Payload.GetCommand().ToList();
            int Position = 0;

            MessageElement<OperatingCodes> Op = Command.Skip(Position).ToArray();
            Position += Op.Width;

            // This peeks at the next code without advancing. Only SYSTEMCONFIGURATION after RETURN
            // or SET is stepped over, so a plain SET record leaves Position on its own variable
            // code. The Count check keeps the peek inside the command when the op is its last
            // element.
            if (((OperatingCodes)Op == OperatingCodes.RETURN || (OperatingCodes)Op == OperatingCodes.SET) && Command.Count > Position)
            {
                MessageElement<VariableCodes> Wrapper = Command.Skip(Position).ToArray();
                if ((VariableCodes)Wrapper == VariableCodes.SYSTEMCONFIGURATION)
                {
                    Position += Wrapper.Width;
                    // A wrapper with nothing after it carries no record. It is dropped, also
                    // without a progress step.
                    if (Command.Count == Position)
                    {
                        return;
                    }
                    // The wrapped op replaces the outer one, so the switch below sees the record's
                    // own op.
                    Op = Command.Skip(Position).ToArray();
                    Position += Op.Width;
                }
            }

            // Progress steps once for every record that gets this far, including ENDOFDATA and
            // records with no case. The count follows records received, not settings applied.
            ProgressStepEvent?.Invoke();

            switch ((OperatingCodes)Op)
            {
                case OperatingCodes.ENDOFDATA:
                    // TheConfig is raised as built up to here. Only records that came before
                    // ENDOFDATA are in it.
                    TriggerEvent(TheConfig);
                    Finished = true;
                    break;

                case OperatingCodes.ADDDEVICE:
                    AddReturnedDevice(Command.Skip(Position).ToList());
                    break;

                // The extended records, one case per extended code.
                case OperatingCodes.SETLONG:
                // RETURNLONG is handled as SETLONG. An extended code with no case below is dropped
                // after its progress step.
                case OperatingCodes.RETURNLONG:
                    MessageElement<ExtendedVariableCodes> LongJob = Command.Skip(Position).ToArray();
                    Position += LongJob.Width;
                    switch ((ExtendedVariableCodes)LongJob)
                    {
                        // The delayed outputs with the second fire delay (tens of seconds) after them.
                        case ExtendedVariableCodes.EXTENDEDDELAYEDOUTPUTS:
                            // The rest is taken as ASCII: the ten characters of DELAYEDOUTPUTS
                            // plus the second fire delay's two.
                            SetReturnedDelayedOutputs(System.Text.Encoding.ASCII.GetString(Command.Skip(Position).ToArray()));
                            break;

                        // The relay outputs' behaviour with the fire or fault condition (firmware 5 on).
                        case ExtendedVariableCodes.EXTENDED_IOBEHAVIOUR:
                            SetReturnedIOBehaviour(Command.Skip(Position).ToList(), true);
                            break;

                        // Address, domain, alert type, timeout (IS3218 mode).
                        case ExtendedVariableCodes.EXTENDED_ALERTTYPE:
                            // ReturnedDevice moves Position past address and domain, so the
                            // setting list and the alert element below both start at the alert
                            // type.
                            TELLERABasicDevice AlertDevice = ReturnedDevice(Command, ref Position);
                            SetReturnedDeviceSetting(VariableCodes.ALERTTYPE, AlertDevice, Command.Skip(Position).ToList());
                            // The alert is read again only for its width, to find the timeout
                            // after it.
                            MessageElement<AlertTypeCodes1> Alert = Command.Skip(Position).ToArray();
                            // The timeout is not read when the device is missing or its output 0
                            // is not a sounder.
                            if (AlertDevice?.Outputs[0] is Output_Sounder IS3218)
                            {
                                IS3218.IS3218Mode = (EnableDisableSetting)((AlertTypeTimeout)(MessageElement<AlertTypeTimeout>)Command.Skip(Position + Alert.Width).ToArray() == AlertTypeTimeout.IS3218Mode);
                            }
                            break;

                        // Address and domain of a fire device or zone (its ID), then four remote
                        // indicator addresses, 0xff where unused.
                        case ExtendedVariableCodes.RIM_TRIGGER_LIST:
                            MessageElementStandard<AddressType> TriggerAddress = Command.Skip(Position).ToArray();
                            Position += TriggerAddress.Width;
                            MessageElement<DomainCodes> TriggerDomain = Command.Skip(Position).ToArray();
                            Position += TriggerDomain.Width;
                            List<uint> Triggers = new List<uint>();
                            for (int Slot = 0; Slot < 4; Slot++)
                            {
                                MessageElementStandard<AddressType> Rim = Command.Skip(Position).ToArray();
                                Position += Rim.Width;
                                // Both 0 and 0xff mark an empty slot. Slots 5, 0, 0xff, 12 give
                                // the triggers {5, 12}.
                                if ((int)Rim > 0 && (int)Rim != 0xff)
                                {
                                    Triggers.Add((uint)(int)Rim);
                                }
                            }
                            // FIRE_ZONE looks up a fire zone by its ID; every other domain looks
                            // up a device by address and domain. When nothing is found, no
                            // triggers are stored, but the indicators below are still enabled.
                            if ((DomainCodes)TriggerDomain == DomainCodes.FIRE_ZONE)
                            {
                                TELLERA_System.TELLERA_System_Structure.Zone TriggerZone = TheConfig.Zones.ParticularZone(TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire, (uint)(int)TriggerAddress);
                                if (TriggerZone != null)
                                {
                                    TriggerZone.RIMTriggers = Triggers.Select(t => (int)t).ToList();
                                }
                            }
                            else
                            {
                                TELLERABasicDevice TriggerDevice = TheConfig.GetAllDevices().FirstOrDefault(d => d.GetAddress() == (int)TriggerAddress && CIEComms.DeviceDomain(d) == (DomainCodes)TriggerDomain);
                                if (TriggerDevice != null)
                                {
                                    TriggerDevice.RIMTriggers = Triggers;
                                }
                            }
                            // Each indicator among the triggers follows this zone or device: it is
                            // chosen in that indicator's lists, which are brought up to date first.
                            bool ByZone = (DomainCodes)TriggerDomain == DomainCodes.FIRE_ZONE;
                            TheConfig.AddRemoveRIMZonesAddresses();
                            // Indicators are matched on address alone, whatever their domain.
                            foreach (RemoteIndicator Indicator in TheConfig.GetAllDevices().OfType<RemoteIndicator>().Where(r => Triggers.Contains((uint)r.GetAddress())))
                            {
                                if (ByZone)
                                    Indicator.IndicatorZonal = EnableDisableSettings.Enabled;
                                else
                                    Indicator.IndicatorAddress = EnableDisableSettings.Enabled;
                                // When the indicator's list has no entry for this address, the
                                // zonal or address flag above is still set but nothing is checked.
                                RIMIndicatorData Choice = (ByZone ? Indicator.RIMZonesList : Indicator.RIMAddressesList).FirstOrDefault(c => c.Address == (int)TriggerAddress);
                                if (Choice != null)
                                    Choice.IsChecked = true;
                            }
                            break;

                        // The comms module's wiring, one digit each: present, fire output, fire
                        // input, EOL, invert, ack input, EOL, invert, ack timeout (two hex
                        // digits), fault output, fault input, EOL, invert. Stored as they are.
                        case ExtendedVariableCodes.HWCOMMSMODULESETTINGS:
                            SetReturnedHwComms(System.Text.Encoding.ASCII.GetString(Command.Skip(Position).ToArray()));
                            break;

                        // Extended event reporting to the ARC.
                        case ExtendedVariableCodes.ARC_OPTIONAL_SETTINGS:
                            // Only the character '1' selects extended reporting.
                            TheConfig.TheCIEDevice.CommsSettings.ReportingType.Value = Command[Position] == '1' ? ARCSettings.ExtendedReporting : ARCSettings.FireFaultReporting;
                            break;

                        // Individual scope, address, domain, the two inputs' behaviour: bit 0 non
                        // latching, bit 1 sounders only.
                        case ExtendedVariableCodes.INPUT_BEHAVIOUR_SETTINGS:
                            MessageElement<OperatingCodes> BehaviourScope = Command.Skip(Position).ToArray();
                            Position += BehaviourScope.Width;
                            TELLERABasicDevice BehaviourDevice = ReturnedDevice(Command, ref Position);
                            MessageElement<InputBehaviour> Behaviour1 = Command.Skip(Position).ToArray();
                            // The second behaviour is read at the first one's width; Position is
                            // not moved.
                            MessageElement<InputBehaviour> Behaviour2 = Command.Skip(Position + Behaviour1.Width).ToArray();
                            InputBehaviour[] Behaviours = { Behaviour1, Behaviour2 };
                            if (BehaviourDevice is CIE BehaviourCIE)
                            {
                                // The panel takes only bit 0 of each input. The sounders-only bit
                                // is not used for it.
                                BehaviourCIE.PanelIOLatching1.Value = (InputLatchingType)((int)Behaviours[0] & 1);
                                BehaviourCIE.PanelIOLatching2.Value = (InputLatchingType)((int)Behaviours[1] & 1);
                            }
                            else if (BehaviourDevice is DualIOUnit)
                            {
                                // Bit 0 goes to the latching value. Bit 1 can set SoundersOnly,
                                // but a clear bit leaves the activation type as it was. A value of
                                // 3 gives latching 1 and SoundersOnly. Device types other than the
                                // panel and DualIOUnit take nothing.
                                for (int Input = 0; Input < 2; Input++)
                                {
                                    ((Input_Input)BehaviourDevice.Inputs[Input]).InputLatching.Value = (InputLatchingType)((int)Behaviours[Input] & 1);
                                    if ((Behaviours[Input] & InputBehaviour.LatchingSounders) != 0)
                                    {
                                        ((Input_Input)BehaviourDevice.Inputs[Input]).InputActivationType.Value = InputFireInfoType.SoundersOnly;
                                    }
                                }
                            }
                            break;

                        // Address, domain, modes: daily timed release, plunger release monitor.
                        case ExtendedVariableCodes.SMARTDOOR_MODES:
                            // The pattern fails for a missing device or any other device type, and
                            // then the modes are not read.
                            if (ReturnedDevice(Command, ref Position) is SmartDoor Door)
                            {
                                SmartDoorModes Modes = (MessageElement<SmartDoorModes>)Command.Skip(Position).ToArray();
                                Door.IndividualDailyTimedRelease = (EnableDisableSetting)((Modes & SmartDoorModes.DailyTimedReleaseOn) != 0);
                                Door.PlungerReleaseMonitor = (EnableDisableSetting)((Modes & SmartDoorModes.PlungerReleaseMonitor) != 0);
                            }
                            break;

                        // Timer (two digits), days, hour, minute, release options (two hex
                        // digits: 1 release time required, 2 all released).
                        case ExtendedVariableCodes.TIMER_CONTROL:
                            CIE TimerCIE = TheConfig.TheCIEDevice;
                            // The timer number's two digits are skipped. Every TIMER_CONTROL
                            // record writes the same panel fields, so with several records the
                            // last one wins.
                            Position += 2;
                            MessageElement<DaysOfWeek> Days = Command.Skip(Position).ToArray();
                            Position += Days.Width;
                            MessageElementStandard<HourSetting> Hour = Command.Skip(Position).ToArray();
                            Position += Hour.Width;
                            MessageElementStandard<MinuteSetting> Minute = Command.Skip(Position).ToArray();
                            Position += Minute.Width;
                            // Two hex digits: "03" sets both options and "01" only release time
                            // required. int.Parse throws FormatException on anything that is not
                            // hex.
                            int ReleaseOptions = int.Parse(System.Text.Encoding.ASCII.GetString(Command.Skip(Position).Take(2).ToArray()), System.Globalization.NumberStyles.HexNumber);
                            TimerCIE.SmartDoorDaysOfWeek = (ushort)(DaysOfWeek)Days;
                            // The date part of ReleaseTime is kept and its time replaced, so hour
                            // 7 and minute 30 give 07:30 on that same date.
                            TimerCIE.ReleaseTime = TimerCIE.ReleaseTime.Date.AddHours((int)Hour).AddMinutes((int)Minute);
                            TimerCIE.SmartDoorReleaseTimeRequired = (EnableDisableSetting)((ReleaseOptions & 1) != 0);
                            TimerCIE.SmartDoorAllReleased = (EnableDisableSetting)((ReleaseOptions & 2) != 0);
                            break;

                        // Address, point, domain, SKU text.
                        case ExtendedVariableCodes.DEVICE_SKU:
                            // Address, point and domain are read by offsets from Position, which
                            // is not moved.
                            MessageElementStandard<AddressType> SKUAddress = Command.Skip(Position).ToArray();
                            MessageElementStandard<PointSetting> SKUPoint = Command.Skip(Position + SKUAddress.Width).ToArray();
                            MessageElement<DomainCodes> SKUDomain = Command.Skip(Position + SKUAddress.Width + SKUPoint.Width).ToArray();
                            // The search includes the panel itself.
                            TELLERABasicDevice SKUDevice = TheConfig.GetAllDevicesAndCIE(false).FirstOrDefault(d => d.GetAddress() == (int)SKUAddress && CIEComms.DeviceDomain(d) == (DomainCodes)SKUDomain);
                            if (SKUDevice != null)
                            {
                                // The zero element is built only for its width. Tone, Channel,
                                // FunctionField and IdentField are used the same way.
                                MessageElementStandard<SKUSettingMessage> SKU = 0;
                                SKUDevice.SKU_Number = new ConvertPanelToText(Command.Skip(Position + SKUAddress.Width + SKUPoint.Width + SKUDomain.Width).Take(SKU.Width).ToArray()).UTF8String.TrimEnd(' ');
                            }
                            break;

                        // The zone monitor's options, one code each (panel mode, LEDs, auto
                        // sound, auto off), and its fire and fault output pulse times.
                        case ExtendedVariableCodes.WZM_PANEL_MODE:
                            // The value carries over by number. WZMPanelMode and
                            // ZoneMonitorPanelType must keep matching values, as must WZMPulseTime
                            // and ZMPulseDelayType, and PINEntryModes and PinModeType.
                            TheConfig.TheCIEDevice.ZoneMonitorHostPanel.Value = (ZoneMonitorPanelType)(int)(WZMPanelMode)(MessageElement<WZMPanelMode>)Command.Skip(Position).ToArray();
                            break;

                        case ExtendedVariableCodes.WZM_PANEL_LEDS:
                            // The character '1' means on; any other character means off.
                            TheConfig.TheCIEDevice.ZoneMonitorPanelLEDs.Value = Command[Position] == '1' ? ZoneMonitorPanelLEDType.On : ZoneMonitorPanelLEDType.Off;
                            break;

                        case ExtendedVariableCodes.WZM_AUTO_SOUND:
                            TheConfig.TheCIEDevice.ZoneMonitorAutoSoundActivate.Value = Command[Position] == '1' ? ZoneMonitorAutoSoundType.FireAndWireless : ZoneMonitorAutoSoundType.FireInputOnly;
                            break;

                        case ExtendedVariableCodes.WZM_AUTO_OFF:
                            TheConfig.TheCIEDevice.ZoneMonitorAutoSoundOff.Value = Command[Position] == '1' ? ZoneMonitorAutoOffType.OnFireClear : ZoneMonitorAutoOffType.OnReset;
                            break;

                        case ExtendedVariableCodes.WZM_PULSED_OUTPUT:
                            MessageElement<WZMPulseTime> FirePulse = Command.Skip(Position).ToArray();
                            TheConfig.TheCIEDevice.ZoneMonitorPulseDelayFire.Value = (ZMPulseDelayType)(int)(WZMPulseTime)FirePulse;
                            TheConfig.TheCIEDevice.ZoneMonitorPulseDelayFault.Value = (ZMPulseDelayType)(int)(WZMPulseTime)(MessageElement<WZMPulseTime>)Command.Skip(Position + FirePulse.Width).ToArray();
                            break;

                        // Basic (one PIN) or advanced (a PIN per user).
                        case ExtendedVariableCodes.PIN_ENTRY_MODES:
                            TheConfig.TheCIEDevice.PinMode = new PinModeTypeSetting((PinModeType)(int)(PINEntryModes)(MessageElement<PINEntryModes>)Command.Skip(Position).ToArray());
                            break;
                    }
                    break;

                case OperatingCodes.SET:
                case OperatingCodes.RETURN:
                    MessageElement<VariableCodes> Job = Command.Skip(Position).ToArray();
                    Position += Job.Width;
                    switch ((VariableCodes)Job)
                    {
                        case VariableCodes.RADIOIDENT:
                            // The whole rest of the command is the ident, trimmed at both ends.
                            TheConfig.TheCIEDevice.SetIdent(new ConvertPanelToText(Command.Skip(Position).ToArray()).UTF8String.Trim());
                            break;

                        case VariableCodes.LOCATIONTEXT:
                            SetReturnedLocationText(Command.Skip(Position).ToList());
                            break;

                        case VariableCodes.ZONEALLOCATION:
                            SetReturnedZoneAllocation(Command.Skip(Position).ToList());
                            break;

                        // The panel options that are one on/off digit.
                        case VariableCodes.ENERGYSAVINGMODE:
                            // As for every one-digit option here, only '1' counts as on.
                            TheConfig.TheCIEDevice.EnergySaveMode = (EnableDisableSetting)(Command[Position] == '1');
                            break;

                        case VariableCodes.FAULTLATCHING:
                            TheConfig.TheCIEDevice.FaultsLatching = (EnableDisableSetting)(Command[Position] == '1');
                            break;

                        case VariableCodes.SILENCEBEFORERESET:
                            TheConfig.TheCIEDevice.ButtonSilenceBeforeReset = (EnableDisableSetting)(Command[Position] == '1');
                            break;

                        case VariableCodes.EVENTDISPLAYTEXT:
                            TheConfig.TheCIEDevice.ZoneDisplayOverride = (EnableDisableSetting)(Command[Position] == '1');
                            break;

                        case VariableCodes.POLLINGLED:
                            TheConfig.TheCIEDevice.DeviceHealthyLED = (EnableDisableSetting)(Command[Position] == '1');
                            // The fault LED is the second digit, straight after the healthy LED's.
                            TheConfig.TheCIEDevice.DeviceFaultLED = (EnableDisableSetting)(Command[Position + 1] == '1');
                            break;

                        // Keypad buzzer on, high pitch, then the alarm, fault, information alert
                        // and information fault buzzers, one digit each.
                        case VariableCodes.USERBUZZER:
                            // The keypad is Off unless the first digit is '1', and then the pitch
                            // digit decides. "11" gives High and "10" gives Low; "01" gives Off
                            // and the pitch is ignored.
                            TheConfig.TheCIEDevice.Buzzer_Keypad = Command[Position] != '1' ? HighLowType.Off : (Command[Position + 1] == '1' ? HighLowType.High : HighLowType.Low);
                            TheConfig.TheCIEDevice.Buzzer_Alarm = (EnableDisableSetting)(Command[Position + 2] == '1');
                            TheConfig.TheCIEDevice.Buzzer_Fault = (EnableDisableSetting)(Command[Position + 3] == '1');
                            TheConfig.TheCIEDevice.Buzzer_Information_Alerts = (EnableDisableSetting)(Command[Position + 4] == '1');
                            TheConfig.TheCIEDevice.Buzzer_Information_Faults = (EnableDisableSetting)(Command[Position + 5] == '1');
                            break;

                        case VariableCodes.MAINTENANCEMESSAGE:
                            TheConfig.TheCIEDevice.MaintenanceMessage.SetString(new ConvertPanelToText(Command.Skip(Position).ToArray()).UTF8String.TrimEnd(' '));
                            break;

                        // Fire, information, alert and information alert tone numbers.
                        case VariableCodes.TONETYPES:
                            // Tone k is at k × the tone width after the variable code.
                            MessageElementStandard<ToneNumberType> Tone = 0;
                            TheConfig.TheCIEDevice.FireTone = new ToneSetting((ToneSettings)(int)(MessageElementStandard<ToneNumberType>)Command.Skip(Position).ToArray());
                            TheConfig.TheCIEDevice.InformationTone = new ToneSetting((ToneSettings)(int)(MessageElementStandard<ToneNumberType>)Command.Skip(Position + Tone.Width).ToArray());
                            TheConfig.TheCIEDevice.AlertTone = new ToneSetting((ToneSettings)(int)(MessageElementStandard<ToneNumberType>)Command.Skip(Position + 2 * Tone.Width).ToArray());
                            TheConfig.TheCIEDevice.InfoAlertTone = new ToneSetting((ToneSettings)(int)(MessageElementStandard<ToneNumberType>)Command.Skip(Position + 3 * Tone.Width).ToArray());
                            break;

                        // Fire relay, sounders and outputs, fault relay and silence delayed, then
                        // the fire (tens of seconds), fault (tens) and silence (fives) delays.
                        case VariableCodes.DELAYEDOUTPUTS:
                            SetReturnedDelayedOutputs(System.Text.Encoding.ASCII.GetString(Command.Skip(Position).ToArray()));
                            break;

                        // The alarm to silence delay in seconds.
                        case VariableCodes.SILENCEDELAY:
                            // DELAYEDOUTPUTS also sets AlarmToSilenceDelay, in fives of seconds.
                            // Whichever of the two records arrives later sets the value.
                            TheConfig.TheCIEDevice.AlarmToSilenceDelay = System.TimeSpan.FromSeconds((int)(MessageElementStandard<SilenceDelayTimeType>)Command.Skip(Position).ToArray());
                            break;

                        // Resound in the same zone, in other zones, continuous, sounder operation.
                        case VariableCodes.RESOUNDMODE:
                            TheConfig.TheCIEDevice.ResoundInSameZone = (EnableDisableSetting)(Command[Position] == '1');
                            TheConfig.TheCIEDevice.ResoundInOtherZone = (EnableDisableSetting)(Command[Position + 1] == '1');
                            // '1' means continuous; anything else means 30 minutes.
                            TheConfig.TheCIEDevice.ResoundSounderDuration = Command[Position + 2] == '1' ? SounderDurationType.Continuous : SounderDurationType.Mins30;
                            // The sounder operation at offset 3 is an ASCIISounderCodes element,
                            // matched to SounderOperationType by number.
                            TheConfig.TheCIEDevice.ResoundSounderOperation = (SounderOperationType)(int)(ASCIISounderCodes)(MessageElement<ASCIISounderCodes>)Command.Skip(Position + 3).ToArray();
                            break;

                        case VariableCodes.CALLPOINTOVERRIDE:
                            TheConfig.TheCIEDevice.ManualCallpointOverride = (EnableDisableSetting)(Command[Position] == '1');
                            break;

                        case VariableCodes.GLOBALCOINCIDENCE:
                            // Codes other than AnyTwo and TwoDevices give Off.
                            switch ((ZoneCoincidenceCodes)(MessageElement<ZoneCoincidenceCodes>)Command.Skip(Position).ToArray())
                            {
                                case ZoneCoincidenceCodes.AnyTwo: TheConfig.TheCIEDevice.Coincidence = CoincidenceType.AnyTwoInAZone; break;
                                case ZoneCoincidenceCodes.TwoDevices: TheConfig.TheCIEDevice.Coincidence = CoincidenceType.AnyTwoDevices; break;
                                default: TheConfig.TheCIEDevice.Coincidence = CoincidenceType.Off; break;
                            }
                            break;

                        // Type and fixed function of each button; the functions are in the order
                        // of ButtonFixedFunctionsType.
                        case VariableCodes.FUNCTIONBUTTONS:
                            // These values are set only to get the widths. The type elements
                            // themselves are skipped.
                            MessageElement<FunctionButtonTypeCodes> ButtonType = FunctionButtonTypeCodes.Fixed_Function;
                            MessageElement<FunctionButtonFixedFunctionCodes> ButtonFunction = FunctionButtonFixedFunctionCodes.Lamp_Test;
                            for (int Button = 0; Button < 2; Button++)
                            {
                                // With type width t and function width f, button 0's function is
                                // at Position + t and button 1's at Position + 2t + f.
                                int Offset = Position + Button * (ButtonType.Width + ButtonFunction.Width) + ButtonType.Width;
                                TheConfig.TheCIEDevice.FunctionButtons[Button] = (ButtonFunctionsTypeSetting)(ButtonFixedFunctionsType)(int)(FunctionButtonFixedFunctionCodes)(MessageElement<FunctionButtonFixedFunctionCodes>)Command.Skip(Offset).ToArray();
                            }
                            break;

                        // Day, month, two-digit year, reminder.
                        case VariableCodes.MAINTENANCEDATE:
                            MessageElementStandard<DaySetting> Day = Command.Skip(Position).ToArray();
                            MessageElementStandard<MonthSetting> Month = Command.Skip(Position + Day.Width).ToArray();
                            MessageElementStandard<ShortYearSetting> Year = Command.Skip(Position + Day.Width + Month.Width).ToArray();
                            // The year comes back as 2000 plus the two digits. A day or month that
                            // does not form a valid date makes the DateTime constructor throw
                            // ArgumentOutOfRangeException.
                            TheConfig.TheCIEDevice.MaintenanceDate = new System.DateTime(2000 + (int)Year, (int)Month, (int)Day);
                            TheConfig.TheCIEDevice.MaintenanceReminder = (EnableDisableSetting)(Command[Position + Day.Width + Month.Width + Year.Width] == '1');
                            break;

                        // Date format (in the order of PanelDateFormatType), time set by the comms module.
                        case VariableCodes.DATEFORMAT:
                            MessageElement<DateFormatCodes> DateFormat = Command.Skip(Position).ToArray();
                            // The format matches PanelDateFormatType by number.
                            TheConfig.TheCIEDevice.SysTimeDateFormat = (PanelDateFormatType)(int)(DateFormatCodes)DateFormat;
                            TheConfig.TheCIEDevice.SystimeUpdateViaCommsModule = (EnableDisableSetting)(Command[Position + DateFormat.Width] == '1');
                            break;

                        // The daylight flag and two dates (25 digits), then the time zone's place in the system list.
                        case VariableCodes.DAYLIGHTSAVINGS:
                            // The first 25 characters are skipped, and four decimal digits follow.
                            // They index GetSystemTimeZones, whose contents and order belong to
                            // this machine. The daylight flag and dates are not stored. An index
                            // past the end of the list is ignored.
                            int ZoneIndex = int.Parse(System.Text.Encoding.ASCII.GetString(Command.Skip(Position + 25).Take(4).ToArray()));
                            var TimeZones = System.TimeZoneInfo.GetSystemTimeZones();
                            if (ZoneIndex < TimeZones.Count)
                            {
                                TheConfig.OnTimeZoneChange(TimeZones[ZoneIndex].Id, ZoneIndex);
                            }
                            break;

                        // Address, point, domain, type: the panel's own inputs are points 2 and 3.
                        case VariableCodes.INPUTTYPE:
                            MessageElementStandard<AddressType> InputAddress = Command.Skip(Position).ToArray();
                            MessageElementStandard<PointSetting> InputPoint = Command.Skip(Position + InputAddress.Width).ToArray();
                            MessageElement<DomainCodes> InputDomain = Command.Skip(Position + InputAddress.Width + InputPoint.Width).ToArray();
                            InputFireInfoTypeSetting InputType = (InputFireInfoType)(int)(MessageElementStandard<InputTypeCodes>)Command.Skip(Position + InputAddress.Width + InputPoint.Width + InputDomain.Width).ToArray();
                            // Only the panel's points 2 and 3 are stored. This case keeps no other
                            // input's type.
                            if ((DomainCodes)InputDomain == DomainCodes.CIE && (int)InputPoint == 2)
                            {
                                TheConfig.TheCIEDevice.PanelIOType1 = InputType;
                            }
                            else if ((DomainCodes)InputDomain == DomainCodes.CIE && (int)InputPoint == 3)
                            {
                                TheConfig.TheCIEDevice.PanelIOType2 = InputType;
                            }
                            break;

                        // Signal path (the panel or range extender 1 to 4), five channels: the
                        // set the panel's channel selection names.
                        case VariableCodes.RADIOCHANNELS:
                            MessageElement<SignalPathCodes> ThePath = Command.Skip(Position).ToArray();
                            // The CIE path means the panel. Any other path code, taken as a
                            // number, is the address of a range extender. When there is no such
                            // extender, no channel is read.
                            TELLERABasicDevice PathDevice = (SignalPathCodes)ThePath == SignalPathCodes.CIE ? TheConfig.TheCIEDevice : TheConfig.GetAllDevices().FirstOrDefault(d => d is RangeExtender && d.GetAddress() == (int)(SignalPathCodes)ThePath);
                            MessageElementStandard<RadioChannelType> Channel = 0;
                            for (int Index = 0; PathDevice != null && Index < 5; Index++)
                            {
                                // Channel k is at the path width plus k × the channel width. The
                                // device's current selection method is kept.
                                Channel = Command.Skip(Position + ThePath.Width + Index * Channel.Width).ToArray();
                                PathDevice.SetRadioChannel((uint)Index, (uint)Channel, PathDevice.ChannelSelectMethod.Value);
                            }
                            break;

                        // Address, domain, enabled, minutes (disabled for a time where not 0).
                        case VariableCodes.DEVICEDISABLEMENT:
                            TELLERABasicDevice Disabled = ReturnedDevice(Command, ref Position);
                            if (Disabled != null)
                            {
                                MessageElement<EnableDisableCodes> Enabled = Command.Skip(Position).ToArray();
                                Disabled.DisableTime = System.TimeSpan.FromMinutes((int)(MessageElementStandard<DeviceDisablementTimeType>)Command.Skip(Position + Enabled.Width).ToArray());
                                // The Enabled code gives Enabled. Otherwise the time decides: 30
                                // minutes gives DisabledForTime and 0 gives Disabled. DisableTime
                                // is stored even for an enabled device.
                                Disabled.Enabled = (EnableDisableCodes)Enabled == EnableDisableCodes.Enabled ? EnableDisableSettings.Enabled : (Disabled.DisableTime.Ticks != 0 ? EnableDisableSettings.DisabledForTime : EnableDisableSettings.Disabled);
                            }
                            break;

                        // Zone (its place in the fire or info list), domain, sounder mode, coincidence.
                        case VariableCodes.ZONEOPERATIONMODE:
                            MessageElementStandard<ZoneIdType> ZoneNumber = Command.Skip(Position).ToArray();
                            MessageElement<DomainCodes> ZoneDomain = Command.Skip(Position + ZoneNumber.Width).ToArray();
                            MessageElement<ZoneSounderModeCodes> SounderMode = Command.Skip(Position + ZoneNumber.Width + ZoneDomain.Width).ToArray();
                            // INFO_ZONE selects the info list; every other domain selects the fire
                            // list. The zone number is a place in that list.
                            var ModeZones = (DomainCodes)ZoneDomain == DomainCodes.INFO_ZONE ? TheConfig.Zones.InfoList : TheConfig.Zones.FireList;
                            // A zone number past the end of the list is ignored.
                            if ((int)ZoneNumber < ModeZones.Count)
                            {
                                ModeZones[(int)ZoneNumber].DefaultSounderMode = (SounderOperationType)(int)(ZoneSounderModeCodes)SounderMode;
                                switch ((ZoneCoincidenceCodes)(MessageElement<ZoneCoincidenceCodes>)Command.Skip(Position + ZoneNumber.Width + ZoneDomain.Width + SounderMode.Width).ToArray())
                                {
                                    case ZoneCoincidenceCodes.AnyTwo: ModeZones[(int)ZoneNumber].Coincidence = CoincidenceType.AnyTwoInAZone; break;
                                    case ZoneCoincidenceCodes.TwoDevices: ModeZones[(int)ZoneNumber].Coincidence = CoincidenceType.AnyTwoDevices; break;
                                    default: ModeZones[(int)ZoneNumber].Coincidence = CoincidenceType.Off; break;
                                }
                            }
                            break;

                        // Individual scope, address, domain, the two relay outputs' behaviour.
                        case VariableCodes.IOBEHAVIOUR:
                            SetReturnedIOBehaviour(Command.Skip(Position).ToList(), false);
                            break;

                        // Item number, text padded to the message width.
                        case VariableCodes.ACCOUNTDATA:
                            SetReturnedAccountItem(Command.Skip(Position).ToList());
                            break;

                        case VariableCodes.COUNTUSERS:
                            TheConfig.TheCIEDevice.UserCount = (int)(MessageElementStandard<UserNumberValue>)Command.Skip(Position).ToArray();
                            break;

                        case VariableCodes.MAXUSERS:
                            TheConfig.TheCIEDevice.MaxUsers = (int)(MessageElementStandard<UserNumberValue>)Command.Skip(Position).ToArray();
                            break;

                        // User number, access level, validating PIN. Level 0 goes out only for
                        // the users not in use, which stay where they are.
                        case VariableCodes.USERLEVEL:
                            MessageElementStandard<UserNumberValue> LevelUser = Command.Skip(Position).ToArray();
                            int Level = (int)(MessageElementStandard<UserLevelValue>)Command.Skip(Position + LevelUser.Width).ToArray();
                            // Level 0 leaves the user's stored level as it is.
                            if (Level != 0)
                            {
                                TheConfig.TheCIEDevice.UpdateUserLevel((int)LevelUser, Level);
                            }
                            break;

                        // User number, name (18 characters).
                        case VariableCodes.USERNAME:
                            MessageElementStandard<UserNumberValue> NameUser = Command.Skip(Position).ToArray();
                            TheConfig.TheCIEDevice.UpdateUserName((int)NameUser, new ConvertPanelToText(Command.Skip(Position + NameUser.Width).Take(UserNameLength).ToArray()).UTF8String.TrimEnd(' '));
                            break;

                        // User number, the allowed functions as eight hex digits (the bits of
                        // AllowedFunctionMapping), validating PIN.
                        case VariableCodes.USERFUNCTIONALITY:
                            MessageElementStandard<UserNumberValue> FunctionUser = Command.Skip(Position).ToArray();
                            MessageElementStandard<UserFunctionValue> FunctionField = 0;
                            // The hex value is tested against each AllowedFunctionMapping mask,
                            // and bits with no mask are dropped. A value that is not hex throws
                            // FormatException.
                            uint Functions = uint.Parse(System.Text.Encoding.ASCII.GetString(Command.Skip(Position + FunctionUser.Width).Take(FunctionField.Width).ToArray()), System.Globalization.NumberStyles.HexNumber);
                            TheConfig.TheCIEDevice.UpdateUserFunction(new GetUserFunctionalityPacket.AllowedFunctionStruct
                            {
                                UserNumber = (int)FunctionUser,
                                SoundAlarmsButton = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.SoundAlarmsButtonMap) != 0,
                                SilenceAlarmsButton = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.SilenceAlarmsButtonMap) != 0,
                                ResetButton = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.ResetButtonMap) != 0,
                                Function1Button = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.Function1ButtonMap) != 0,
                                Function2Button = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.Function2ButtonMap) != 0,
                                ConfigureDisablements = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.ConfigureDisablementsMap) != 0,
                                SetTimeDate = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.SetTimeDateMap) != 0,
                                ViewEventLogs = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.ViewEventLogsMap) != 0,
                                KeyUser = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.KeyUser) != 0,
                                MasterUser = (Functions & (uint)GetUserFunctionalityPacket.AllowedFunctionMapping.MasterUser) != 0,
                            });
                            break;

                        // Internal or external communicator, then service, ARC, remote control
                        // services, remote reconfiguration, two fixed flags and statistics, one
                        // digit each: the connections that use this communicator.
                        case VariableCodes.COMMSMODULESETTINGS:
                            MessageElement<VariableCodes> Module = Command.Skip(Position).ToArray();
                            Position += Module.Width;
                            // These settings depend on order. When the internal record comes
                            // first, it sets every connection, to itself or NotUsed, and a later
                            // external record only claims the connections it uses. A connection
                            // the external record does not use keeps what the internal record set.
                            // If the external record came first, the internal one would overwrite
                            // it.
                            CommsSettings Communicator = (VariableCodes)Module == VariableCodes.INTERNALCOMMUNICATOR ? CommsSettings.Internal : CommsSettings.ExternalSerial;
                            // Offsets 0, 4 and 5 (service and the two fixed flags) are not read.
                            CommunicationsSettings Comms = TheConfig.TheCIEDevice.CommsSettings;
                            // The internal communicator comes first: what it does not use is not used
                            // unless the external one uses it.
                            if (Communicator == CommsSettings.Internal || Command[Position + 1] == '1')
                            {
                                Comms.ARCConnection.Value = Command[Position + 1] == '1' ? Communicator : CommsSettings.NotUsed;
                            }
                            if (Communicator == CommsSettings.Internal || Command[Position + 2] == '1')
                            {
                                Comms.Services.Value = Command[Position + 2] == '1' ? Communicator : CommsSettings.NotUsed;
                            }
                            if (Communicator == CommsSettings.Internal || Command[Position + 3] == '1')
                            {
                                Comms.RemoteConfig.Value = Command[Position + 3] == '1' ? Communicator : CommsSettings.NotUsed;
                            }
                            if (Communicator == CommsSettings.Internal || Command[Position + 6] == '1')
                            {
                                Comms.Statistics.Value = Command[Position + 6] == '1' ? Communicator : CommsSettings.NotUsed;
                            }
                            break;

                        // The device records: address, domain, then the setting (the layouts of
                        // the Set*Packet the download sends for each).
                        case VariableCodes.SENSORTYPE:
                        case VariableCodes.SMOKESETTING:
                        case VariableCodes.HEATSETTING:
                        case VariableCodes.FIRETONEVOLUME:
                        case VariableCodes.ALERTTYPE:
                        case VariableCodes.INDIVIDUALDELAYS:
                            // Argument order matters here. ReturnedDevice runs before
                            // Command.Skip(Position) is evaluated, so the setting list starts
                            // after address and domain. Swapping those arguments would hand the
                            // address over as the setting.
                            SetReturnedDeviceSetting((VariableCodes)Job, ReturnedDevice(Command, ref Position), Command.Skip(Position).ToList());
                            break;

                        // Individual scope, address, domain, tone (0: self sound off).
                        case VariableCodes.STANDALONEMODE:
                            MessageElement<OperatingCodes> Scope = Command.Skip(Position).ToArray();
                            Position += Scope.Width;
                            // The scope code is skipped. A missing device, or an output 0 that is
                            // not a sounder, leaves the tone unread.
                            if (ReturnedDevice(Command, ref Position)?.Outputs[0] is Output_Sounder StandAlone)
                            {
                                int StandAloneTone = (int)(MessageElementStandard<ToneNumberType>)Command.Skip(Position).ToArray();
                                // Tone 0 turns self sound off and keeps the stored tone.
                                StandAlone.SelfSoundMode = (EnableDisableSetting)(StandAloneTone != 0);
                                if (StandAloneTone != 0)
                                {
                                    StandAlone.StandAloneTone = new ToneSetting((ToneSettings)StandAloneTone);
                                }
                            }
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Type, address, domain, ident, parent path, zone, point allocations (the layout of
        /// AddDevicePacket). The panel's own record sets its ident; any other makes the device.
        /// </summary>
        private void AddReturnedDevice(List<byte> Record)
        {
            int Position = 0;
            MessageElement<DeviceTypeCodes> Type = Record.Skip(Position).ToArray();
            Position += Type.Width;
            MessageElementStandard<AddressType> Address = Record.Skip(Position).ToArray();
            Position += Address.Width;
            MessageElement<DomainCodes> Domain = Record.Skip(Position).ToArray();
            Position += Domain.Width;
            // The zero element is built only for the ident's width.
            MessageElementStandard<DeviceIdent> IdentField = 0;
            string Ident = new ConvertPanelToText(Record.Skip(Position).Take(IdentField.Width).ToArray()).UTF8String;
            Position += IdentField.Width;
            // The parent path goes out as two decimal digits (Path).
            int Parent = int.Parse(System.Text.Encoding.ASCII.GetString(Record.Skip(Position).Take(2).ToArray()));
            // int.Parse throws FormatException when the two characters are not digits.
            Position += 2;
            MessageElementStandard<ZoneIdType> ZoneId = Record.Skip(Position).ToArray();
            Position += ZoneId.Width;
            // Everything after the zone is the point allocations, stored as text.
            string PointAllocations = new ConvertPanelToText(Record.Skip(Position).ToArray()).UTF8String;

            // The panel's own record gives only its ident; its type, zone, parent and allocations
            // are ignored.
            if ((DomainCodes)Domain == DomainCodes.CIE)
            {
                TheConfig.TheCIEDevice.SetIdent(Ident);
                return;
            }

            bool Info = (DomainCodes)Domain == DomainCodes.PHYSICAL_INFO_DEVICE;
            TELLERABasicDevice TheDevice;
            switch ((DeviceTypeCodes)Type)
            {
                case DeviceTypeCodes.Callpoint: TheDevice = new Callpoint(); break;
                case DeviceTypeCodes.Sounder: TheDevice = new Sounder(); break;
                case DeviceTypeCodes.SounderBeacon: TheDevice = new SounderBeacon(); break;
                case DeviceTypeCodes.DualDetector: TheDevice = new DualDetector(); break;
                case DeviceTypeCodes.DualDetectorSounder: TheDevice = new DualDetectorSounder(); break;
                case DeviceTypeCodes.DualDetectorSounderBeacon: TheDevice = new DualDetectorSounderBeacon(); break;
                // Whether the unit is fire or info comes from the domain, not the type code.
                case DeviceTypeCodes.DualIOUnit: TheDevice = new DualIOUnit(Info ? FireInfoType.Info : FireInfoType.Fire); break;
                case DeviceTypeCodes.RangeExtender: TheDevice = new RangeExtender(); break;
                case DeviceTypeCodes.InfoSingleInputUnit: TheDevice = new SingleInputInformationDevice(); break;
                case DeviceTypeCodes.InfoCallpoint: TheDevice = new InfoCallpoint(); break;
                case DeviceTypeCodes.InfoSounderBeacon: TheDevice = new InfoSounderBeacon(); break;
                case DeviceTypeCodes.SmartDoor: TheDevice = new SmartDoor(); break;
                case DeviceTypeCodes.RemoteIndicator: TheDevice = new RemoteIndicator(); break;
                // No device is added for an unknown type code, so later records naming that
                // address find nothing and are skipped.
                default: return;
            }

            TheDevice.SetIdent(Ident);
            TheDevice.PointAllocations = PointAllocations;
            // The path is the address of the range extender the device hangs off (0: the panel).
            TELLERABasicDevice ParentDevice = TheConfig.GetAllDevices().FirstOrDefault(d => d is RangeExtender && d.GetAddress() == Parent);
            if (ParentDevice != null)
            {
                TheDevice.SetParentDevice(ParentDevice);
            }
            TheDevice.InZoneID = TheConfig.Zones.ParticularZone(Info ? TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info : TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire, (uint)ZoneId);
            TheConfig.AddDevice(TheDevice, (int)Address);
        }

        /// <summary>
        /// Address, point, domain, zone: the layout of SetZoneAllocationPacket. The first input's
        /// zone is the device's zone.
        /// </summary>
        private void SetReturnedZoneAllocation(List<byte> Record)
        {
            int Position = 0;
            MessageElementStandard<AddressType> Address = Record.Skip(Position).ToArray();
            Position += Address.Width;
            MessageElement<PointSetting> Point = Record.Skip(Position).ToArray();
            Position += Point.Width;
            MessageElement<DomainCodes> Domain = Record.Skip(Position).ToArray();
            Position += Domain.Width;
            MessageElementStandard<ZoneIdType> ZoneId = Record.Skip(Position).ToArray();

            // The panel's own inputs go out as its outputs 1 and 2, in a zone of their input type.
            if ((DomainCodes)Domain == DomainCodes.CIE)
            {
                CIE TheCIE = TheConfig.TheCIEDevice;
                // Output1 is the first panel input; any other point counts as the second.
                bool First = (int)(PointSetting)Point == (int)PointSetting.Output1;
                // The zone list depends on the PanelIOType at this moment. The panel's INPUTTYPE
                // records must come before its ZONEALLOCATION records for the zone to land in the
                // right list.
                TELLERA_System.TELLERA_System_Structure.Zone PanelZone = TheConfig.Zones.ParticularZone((First ? TheCIE.PanelIOType1 : TheCIE.PanelIOType2).Value == InputFireInfoType.Info ? TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info : TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire, (uint)ZoneId);
                if (First)
                {
                    TheCIE.PanelIOZone1 = PanelZone;
                }
                else
                {
                    TheCIE.PanelIOZone2 = PanelZone;
                }
                return;
            }

            TELLERABasicDevice TheDevice = TheConfig.GetAllDevices().FirstOrDefault(d => d.GetAddress() == (int)Address && CIEComms.DeviceDomain(d) == (DomainCodes)Domain);
            // Only Input1 sets the device's zone. Other points, and devices not found, are
            // ignored.
            if (TheDevice != null && (PointSetting)Point == PointSetting.Input1)
            {
                TheDevice.InZoneID = TheConfig.Zones.ParticularZone((DomainCodes)Domain == DomainCodes.PHYSICAL_INFO_DEVICE ? TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info : TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire, (uint)ZoneId);
            }
        }

        /// <summary>
        /// Domain (one hex digit), address, point (one digit), text: the layout of
        /// SetLocationTextPacket. A zone's text is its name, the zone counted by its place in the
        /// fire or info list.
        /// </summary>
        private void SetReturnedLocationText(List<byte> Record)
        {
            // The domain is one hex character, so 'A' gives 10. A character that is not hex throws
            // FormatException.
            int Domain = int.Parse(((char)Record[0]).ToString(), System.Globalization.NumberStyles.HexNumber);
            MessageElementStandard<AddressType> Address = Record.Skip(1).ToArray();
            int Position = 1 + Address.Width;
            // The point is one digit: '2' gives 2.
            uint Point = (uint)(Record[Position] - '0');
            string Text = new ConvertPanelToText(Record.Skip(Position + 1).ToArray()).UTF8String;

            // A zone is found by its place in the list. Its trailing spaces are trimmed, while
            // device text is stored with its padding.
            if ((DomainCodes)Domain == DomainCodes.FIRE_ZONE || (DomainCodes)Domain == DomainCodes.INFO_ZONE)
            {
                var Zones = (DomainCodes)Domain == DomainCodes.FIRE_ZONE ? TheConfig.Zones.FireList : TheConfig.Zones.InfoList;
                if ((int)Address < Zones.Count)
                {
                    Zones[(int)Address].ZoneName.SetString(Text.TrimEnd(' '));
                }
                return;
            }

            TELLERABasicDevice TheDevice = TheConfig.GetAllDevicesAndCIE(false).FirstOrDefault(d => d.GetAddress() == (int)Address && CIEComms.DeviceDomain(d) == (DomainCodes)Domain);
            // A point at or past NumberOfLocationPoints is dropped.
            if (TheDevice != null && Point < TheDevice.NumberOfLocationPoints)
            {
                TheDevice.SetLocation(Point, Text);
            }
        }

        /// <summary>
        /// Address then domain, the start of most device records: the device they name, or null.
        /// </summary>
        private TELLERABasicDevice ReturnedDevice(List<byte> Command, ref int Position)
        {
            // Position moves past both fields even when no device matches, so callers can still
            // read what follows.
            MessageElementStandard<AddressType> Address = Command.Skip(Position).ToArray();
            Position += Address.Width;
            MessageElement<DomainCodes> Domain = Command.Skip(Position).ToArray();
            Position += Domain.Width;
            return TheConfig.GetAllDevicesAndCIE(false).FirstOrDefault(d => d.GetAddress() == (int)Address && CIEComms.DeviceDomain(d) == (DomainCodes)Domain);
        }

        /// <summary>
        /// The setting after a device record's address and domain, put back where the download
        /// took it from: detection type and heat setting on the heat input, smoke setting on the
        /// smoke input, volume and alert type on the sounder (output 0), the two delays on
        /// outputs 0 and 1.
        /// </summary>
        private void SetReturnedDeviceSetting(VariableCodes Job, TELLERABasicDevice TheDevice, List<byte> Setting)
        {
            // The setting of a device that is not in the configuration is discarded. Callers pass
            // ReturnedDevice's result here unchecked.
            if (TheDevice == null)
            {
                return;
            }
            switch (Job)
            {
                case VariableCodes.SENSORTYPE:
                    // The sensor type goes on the HeatPoint input. Codes other than Heat_Only and
                    // Smoke_Only give SmokeAndHeat.
                    switch ((SensorTypeCodes)(MessageElement<SensorTypeCodes>)Setting.ToArray())
                    {
                        case SensorTypeCodes.Heat_Only: ((Input_Detector)TheDevice.Inputs[HeatPoint]).InputDetectionType = new DetectionTypeSetting(DetectionTypes.HeatOnly); break;
                        case SensorTypeCodes.Smoke_Only: ((Input_Detector)TheDevice.Inputs[HeatPoint]).InputDetectionType = new DetectionTypeSetting(DetectionTypes.SmokeOnly); break;
                        default: ((Input_Detector)TheDevice.Inputs[HeatPoint]).InputDetectionType = new DetectionTypeSetting(DetectionTypes.SmokeAndHeat); break;
                    }
                    break;

                case VariableCodes.SMOKESETTING:
                    ((Input_Detector)TheDevice.Inputs[SmokePoint]).SmokeSenseSet = (SmokeSetting)((SmokeSettingCodes)(MessageElement<SmokeSettingCodes>)Setting.ToArray() == SmokeSettingCodes.High_AVF ? SmokeSettings.NormalAVF : SmokeSettings.Normal);
                    break;

                case VariableCodes.HEATSETTING:
                    HeatSettingCodes Heat = (MessageElement<HeatSettingCodes>)Setting.ToArray();
                    // Off leaves the heat sensitivity as it was. Other codes match HeatSettings by
                    // number.
                    if (Heat != HeatSettingCodes.Off)
                    {
                        ((Input_Detector)TheDevice.Inputs[HeatPoint]).HeatSensSet = (HeatSetting)(HeatSettings)(int)Heat;
                    }
                    break;

                case VariableCodes.FIRETONEVOLUME:
                    ((Output_Sounder)TheDevice.Outputs[0]).Volume = (ToneVolumeCodes)(MessageElement<ToneVolumeCodes>)Setting.ToArray() == ToneVolumeCodes.Low_Volume ? VolumeType.Low : VolumeType.High;
                    break;

                case VariableCodes.ALERTTYPE:
                    ((Output_Sounder)TheDevice.Outputs[0]).AudVis = (AudibleVisualType)(int)(AlertTypeCodes1)(MessageElement<AlertTypeCodes1>)Setting.ToArray();
                    break;

                case VariableCodes.INDIVIDUALDELAYS:
                    MessageElement<OutputDelayCodes> Delay = OutputDelayCodes.NotDelayed;
                    // At most two outputs are read, fewer if the device has fewer. Element k is at
                    // k × the delay width, and only the Delayed code counts as on.
                    for (int Output = 0; Output < 2 && Output < TheDevice.Outputs.Length; Output++)
                    {
                        EnableDisableSetting Delayed = (EnableDisableSetting)((OutputDelayCodes)(MessageElement<OutputDelayCodes>)Setting.Skip(Output * Delay.Width).ToArray() == OutputDelayCodes.Delayed);
                        // Output kinds other than sounder, beacon and relay take nothing.
                        switch (TheDevice.Outputs[Output])
                        {
                            case Output_Sounder Sounder: Sounder.IndividualSounderDelay = Delayed; break;
                            case Output_Beacon Beacon: Beacon.IndividualBeaconDelay = Delayed; break;
                            case Output_Output Relay: Relay.IndividualOutputDelay = Delayed; break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The layout of SetDelayedOutputsPacket.DelayedOutputs, with the second fire delay of
        /// the extended record after it where there is one. The global sounder and output delay
        /// is stored as is (the devices' own delays are records of their own).
        /// </summary>
        private void SetReturnedDelayedOutputs(string Record)
        {
            CIE TheCIE = TheConfig.TheCIEDevice;
            // The record "1010061206" means: fire relay delayed, global sounders not, fault relay
            // delayed, silence not, then 60 s fire, 120 s fault and 30 s silence.
            TheCIE.DelayFireRelay = (EnableDisableSetting)(Record[0] == '1');
            TheCIE.SetGlobalSounderOutputsDelays(Record[1] == '1' ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
            TheCIE.DelayFaultRelay = (EnableDisableSetting)(Record[2] == '1');
            TheCIE.DelayGlobalSilence = (EnableDisableSetting)(Record[3] == '1');
            // A record shorter than ten characters makes Substring throw
            // ArgumentOutOfRangeException; int.Parse throws on a field that is not digits.
            TheCIE.FireDelayTime = System.TimeSpan.FromSeconds(int.Parse(Record.Substring(4, 2)) * 10);
            TheCIE.FaultDelayTime = System.TimeSpan.FromSeconds(int.Parse(Record.Substring(6, 2)) * 10);
            TheCIE.AlarmToSilenceDelay = System.TimeSpan.FromSeconds(int.Parse(Record.Substring(8, 2)) * 5);
            // Only the extended record reaches twelve characters.
            if (Record.Length >= 12)
            {
                TheCIE.Fire2ndDelayTime = System.TimeSpan.FromSeconds(int.Parse(Record.Substring(10, 2)) * 10);
            }
        }

        /// <summary>
        /// Individual scope, address, domain, then one setting for each of the first two relay
        /// outputs: the Reset bit for an output that goes off on reset (else on silence) and, in
        /// the extended record, the fire condition (Fault, MCP, both for Detector) of a fire
        /// device or the Fault bit of an info device.
        /// </summary>
        private void SetReturnedIOBehaviour(List<byte> Record, bool Extended)
        {
            int Position = 0;
            MessageElement<OperatingCodes> Scope = Record.Skip(Position).ToArray();
            Position += Scope.Width;
            TELLERABasicDevice TheDevice = ReturnedDevice(Record, ref Position);
            // A null device reads no setting, and settings past the device's output count are not
            // read. Position moves on for each setting whatever the output's type.
            for (int Output = 0; TheDevice != null && Output < 2 && Output < TheDevice.Outputs.Length; Output++)
            {
                MessageElement<IOSetting> Setting = Record.Skip(Position).ToArray();
                Position += Setting.Width;
                if (TheDevice.Outputs[Output] is Output_Output Relay)
                {
                    IOSetting Bits = Setting;
                    // The Reset bit means off on reset; without it the output goes off on silence.
                    Relay.OutputOff = (OutputOffTypeSetting)((Bits & IOSetting.Reset) != 0 ? OutputOffType.ResetEvent : OutputOffType.SilenceEvent);
                    // An info device takes only the Fault bit, and the non-extended record sets
                    // only OutputOff.
                    if (Extended && TheDevice.FireInfoType.Value == FireInfoType.Info)
                    {
                        Relay.OutputAlertFaultType = (AlertFaultTypeSetting)((Bits & IOSetting.Fault) != 0 ? AlertFaultType.AnyFault : AlertFaultType.AnyAlert);
                    }
                    else if (Extended)
                    {
                        // Masking with Detector keeps only the MCP and Fault bits, which Detector
                        // combines as the cases assume. Both bits give AnyDetector, MCP alone
                        // gives AnyCallPoint, Fault alone gives AnyFault, and neither gives
                        // AnyFire.
                        switch (Bits & IOSetting.Detector)
                        {
                            case IOSetting.Detector: Relay.OutputFireFaultType = (FireFaultTypeSetting)FireFaultType.AnyDetector; break;
                            case IOSetting.MCP: Relay.OutputFireFaultType = (FireFaultTypeSetting)FireFaultType.AnyCallPoint; break;
                            case IOSetting.Fault: Relay.OutputFireFaultType = (FireFaultTypeSetting)FireFaultType.AnyFault; break;
                            default: Relay.OutputFireFaultType = (FireFaultTypeSetting)FireFaultType.AnyFire; break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The account items the download sends (the layout of SetAccountSettingPacket).
        /// </summary>
        private void SetReturnedAccountItem(List<byte> Record)
        {
            MessageElement<AccountItemNumber> Item = Record.ToArray();
            // This text is decoded as UTF-8, not through ConvertPanelToText as the other texts
            // are. Its trailing spaces are trimmed.
            string Text = System.Text.Encoding.UTF8.GetString(Record.Skip(Item.Width).ToArray()).TrimEnd(' ');
            AccountDetails Account = TheConfig.TheCIEDevice.AccountSettings;
            // Items not listed here are ignored.
            switch ((AccountItemNumber)Item)
            {
                case AccountItemNumber.AddressLine1: Account.AddressLine1.SetString(Text); break;
                case AccountItemNumber.AddressLine2: Account.AddressLine2.SetString(Text); break;
                case AccountItemNumber.Town: Account.Town.SetString(Text); break;
                case AccountItemNumber.PostCode: Account.PostCode.SetString(Text); break;
                case AccountItemNumber.Country: Account.Country.SetString(Text); break;
                case AccountItemNumber.Company: Account.Company.SetString(Text); break;
                case AccountItemNumber.IPAddressCIE: Account.IP_Address_CIE[InternalExternalType.Int].SetString(Text); break;
                case AccountItemNumber.Netmask: Account.Netmask[InternalExternalType.Int].SetString(Text); break;
                case AccountItemNumber.DefaultGateway: Account.Default_Gateway[InternalExternalType.Int].SetString(Text); break;
                case AccountItemNumber.ARCConfig: Account.ARCConfig[InternalExternalType.Int] = Text; break;
                case AccountItemNumber.IPAddressCIEExt: Account.IP_Address_CIE[InternalExternalType.Ext].SetString(Text); break;
                case AccountItemNumber.NetmaskExt: Account.Netmask[InternalExternalType.Ext].SetString(Text); break;
                case AccountItemNumber.DefaultGatewayExt: Account.Default_Gateway[InternalExternalType.Ext].SetString(Text); break;
                case AccountItemNumber.ARCConfigExt: Account.ARCConfig[InternalExternalType.Ext] = Text; break;
                case AccountItemNumber.County: Account.County.SetString(Text); break;
                case AccountItemNumber.IntSPTSerial: Account.IntSPTSerial = Text; break;
                case AccountItemNumber.ExtSPTSerial: Account.ExtSPTSerial = Text; break;
                case AccountItemNumber.InternalSPTAccount: Account.IntSPTAccount = Text; break;
                case AccountItemNumber.ExternalSPTAccount: Account.ExtSPTAccount = Text; break;
            }
            // The ARC named for a path (the other is "Not Used") is the ARC chosen, found by its
            // name as the panel editor finds it.
            if (((AccountItemNumber)Item == AccountItemNumber.ARCConfig || (AccountItemNumber)Item == AccountItemNumber.ARCConfigExt) && Text != new QuadeTo.ARCType().Name)
                TheConfig.TheCIEDevice.CommsSettings.ARCSelection = TheConfig.TheCIEDevice.CommsSettings.ARCs?.AvailableARCs.FirstOrDefault(arc => arc.Name == Text) ?? TheConfig.TheCIEDevice.CommsSettings.ARCSelection;
        }

        /// <summary>
        /// The layout of SetHwCommsModuleSettingsPacket. A module that is present is the hard
        /// wired ARC connection.
        /// </summary>
        private void SetReturnedHwComms(string Record)
        {
            CommunicationsSettings Comms = TheConfig.TheCIEDevice.CommsSettings;
            // Only '1' sets the connection. Any other character leaves ARCConnection as
            // COMMSMODULESETTINGS left it.
            if (Record[0] == '1')
            {
                Comms.ARCConnection.Value = CommsSettings.ExternalHardWired;
            }
            // Each digit minus '0' gives the setting by number.
            Comms.HwFireRoutingOutput.Value = (CommsOutputSettings)(Record[1] - '0');
            Comms.HwFireRoutingInput.Value = (CommsChannelSettings)(Record[2] - '0');
            Comms.HwFireRoutingEol.Value = (CommsEOLSettings)(Record[3] - '0');
            Comms.HwFireRoutingInvert.Value = (CommsInputInvertSettings)(Record[4] - '0');
            Comms.HwAckRoutingInput.Value = (CommsChannelSettings)(Record[5] - '0');
            Comms.HwAckRoutingEol.Value = (CommsEOLSettings)(Record[6] - '0');
            Comms.HwAckRoutingInvert.Value = (CommsInputInvertSettings)(Record[7] - '0');
            // Offsets 8 and 9, the ack timeout, are not stored, and the fault routing starts at
            // 10. A record shorter than fourteen characters throws IndexOutOfRangeException.
            Comms.HwFaultRoutingOutput.Value = (CommsOutputSettings)(Record[10] - '0');
            Comms.HwFaultRoutingInput.Value = (CommsChannelSettings)(Record[11] - '0');
            Comms.HwFaultRoutingEol.Value = (CommsEOLSettings)(Record[12] - '0');
            Comms.HwFaultRoutingInvert.Value = (CommsInputInvertSettings)(Record[13] - '0');
        }
    }
}
