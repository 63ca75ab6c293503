/*
 * Collects panel and zone status by queuing CIE points or editable zones into enablement commands.
 * It also reads and writes four WZM settings, and reads the WZM pulsed-output times, through
 * transparent-mode GETLONG and SETLONG packets. The panel and zone status classes build their
 * queue in the constructor and hand it to a PointEnablementCommand or a
 * ZoneOrGroupEnablementCommand. They then turn that command's completion into their own OnComplete
 * event. Each WZM wrapper builds its packet, registers a callback with SetEvent and sends the
 * packet at once from its constructor; the packet parses the reply in its OnResponse handler and
 * calls TriggerEvent. Get packets check for a RETURNLONG opcode and their own variable code before
 * reading a value, and raise null on any mismatch; Set packets pass the whole reply packet back so
 * the wrapper can test it for an Ack.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using CaldaTia;

namespace TalvoMex
{
    public partial class CIEComms
    {
        // ================================================================================================
        // ================================================================================================
        public partial class GetAllDeviceStatus : CIEComms
        {
            public delegate void CompletionDelegate(bool result);

            public delegate void eventdelegate(CompletionType Completion);

            /// <summary>
            /// Turns the device command's completion into a single Success on OnComplete. The flag
            /// is set after the invoke, and once it is true every later call does nothing.
            /// </summary>
            private void DevCmnd_OnComplete()
            {
                if (DisablementsCompleted == false)
                {
                    OnComplete?.Invoke(CompletionType.Success);
                    DisablementsCompleted = true;
                }
            }
        }

        // ================================================================================================
        // ================================================================================================
        public class GetAllPanelStatus : CIEComms
        {
            public delegate void CompletionDelegate(CompletionType CompletionType);

            /// <summary>
            /// Builds one DevicePointControl for each CIE input and then for each output, all at
            /// the CIE's address and keyed by the item's Index, and passes the queue to a
            /// PointEnablementCommand. A null comms stream or an already aborted progress object
            /// ends construction early, leaving the config and queue unset; then no command is
            /// created and OnComplete is never raised.
            /// </summary>
            public GetAllPanelStatus(ICommsStream _TheComms, QuadeTo.Configuration _TheConfig, IProgress _TheProgressBar, string DialogText)
            {
                if (_TheComms == null)
                    return;

                Progress = _TheProgressBar;

                // The dialog text is shown before the abort check, so it appears even when
                // construction stops at the next step.
                Progress.ProgressStatus = DialogText;

                if (_TheProgressBar.IsAborted == false)
                {
                    TheCommsStream = _TheComms;
                    TheConfig = _TheConfig;
                }
                else
                    return;

                // Build array of points to turn on
                PanelControlList = new ConcurrentQueue<DevicePointControl>();

                // Inputs are enqueued before outputs, so a CIE with 3 inputs and 2 outputs gives a
                // queue of 5 with the inputs at the front.
                var TheCIE = TheConfig.GetCIEDevice();

                foreach (var item in TheCIE.Inputs)
                {
                    var PointControl = new DevicePointControl(TheCIE.GetAddress(), item.Index, FireInfoType.CIE);
                    PanelControlList.Enqueue(PointControl);
                }
                foreach (var item in TheCIE.Outputs)
                {
                    var PointControl = new DevicePointControl(TheCIE.GetAddress(), item.Index, FireInfoType.CIE);
                    PanelControlList.Enqueue(PointControl);
                }

                // With no inputs and no outputs nothing is sent and OnComplete is not raised by
                // this class.
                if (PanelControlList != null && PanelControlList.Count > 0)
                {
                    // The progress object is told to expect one packet per queued point, which is
                    // 5 in the example above.
                    _TheProgressBar.ExpectedPacketCount = PanelControlList.Count;

                    // The command is held only by a local here; completion reaches this instance
                    // through the handler attached on the next line.
                    PointEnablementCommand TheCommand = new PointEnablementCommand(TheCommsStream, TheConfig, PanelControlList, Progress);

                    TheCommand.OnComplete += new PointEnablementCommand.CompletionDelegate(Cmnd_OnComplete);
                }
            }

            /// <summary>
            /// Builds the same queue as the progress constructor, but without a dialog or an abort
            /// check; a null config also ends construction early. Progress is not assigned here, so
            /// the command gets whatever the inherited Progress already holds, and no expected
            /// packet count is set.
            /// </summary>
            public GetAllPanelStatus(ICommsStream _TheComms, QuadeTo.Configuration _TheConfig)
            {
                if (_TheComms == null)
                    return;

                if (_TheConfig == null)
                    return;

                TheCommsStream = _TheComms;
                TheConfig = _TheConfig;

                // Build array of points to turn on
                PanelControlList = new ConcurrentQueue<DevicePointControl>();

                var TheCIE = TheConfig.GetCIEDevice();

                foreach (var item in TheCIE.Inputs)
                {
                    var PointControl = new DevicePointControl(TheCIE.GetAddress(), item.Index, FireInfoType.CIE);
                    PanelControlList.Enqueue(PointControl);
                }
                foreach (var item in TheCIE.Outputs)
                {
                    var PointControl = new DevicePointControl(TheCIE.GetAddress(), item.Index, FireInfoType.CIE);
                    PanelControlList.Enqueue(PointControl);
                }

                if (PanelControlList != null && PanelControlList.Count > 0)
                {
                    PointEnablementCommand TheCommand = new PointEnablementCommand(TheCommsStream, TheConfig, PanelControlList, Progress);

                    TheCommand.OnComplete += new PointEnablementCommand.CompletionDelegate(Cmnd_OnComplete);
                }
            }

            public event CompletionDelegate OnComplete;

            private readonly QuadeTo.Configuration TheConfig;

            private readonly ConcurrentQueue<DevicePointControl> PanelControlList;

            private bool DisablementsCompleted;

            /// <summary>
            /// Raises Success once and ignores any repeat completion. OnComplete is a plain event
            /// here, so a handler attached after this has run is not called, unlike in
            /// GetAllZoneStatus.
            /// </summary>
            private void Cmnd_OnComplete()
            {
                if (DisablementsCompleted == false)
                {
                    OnComplete?.Invoke(CompletionType.Success);
                    DisablementsCompleted = true;
                }
            }
        }

        // ================================================================================================
        // ================================================================================================
        public class GetAllZoneStatus : CIEComms
        {
            public delegate void CompletionDelegate(CompletionType CompletionType);

            private readonly ICommsStream LocalComms;

            private readonly QuadeTo.Configuration TheConfig;

            /// <summary>
            /// Also serves as the completed state that the OnComplete add accessor checks when it
            /// replays Success to handlers that attach late.
            /// </summary>
            private bool DisablementsCompleted;

            private readonly ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone> ZoneControlList;

            /// <summary>
            /// Queues every editable Fire zone that has at least one fire device, then every
            /// editable Info zone that has at least one info device, and passes them to a
            /// ZoneOrGroupEnablementCommand. A null comms stream or an aborted progress object ends
            /// construction before any command or completion, so OnComplete then never fires.
            /// </summary>
            public GetAllZoneStatus(ICommsStream _TheComms, QuadeTo.Configuration _TheConfig, IProgress _TheProgressBar, string DialogText)
            {
                if (_TheComms == null)
                    return;

                Progress = _TheProgressBar;

                Progress.ProgressStatus = DialogText;

                if (_TheProgressBar.IsAborted == false)
                {
                    LocalComms = _TheComms;
                    TheConfig = _TheConfig;
                }
                else
                    return;

                // Build array of points to turn on
                ZoneControlList = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>();

                var fire = TheConfig.Zones.ListOnlyEditable(TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Fire);
                var info = TheConfig.Zones.ListOnlyEditable(TELLERA_System.TELLERA_System_Structure.Zone.ZoneType.Info);
                // Example: editable Fire zones A with 2 devices and B with none, plus Info zone C
                // with 1 device, queue A then C. B is dropped because it has no fire devices.
                foreach (TELLERA_System.TELLERA_System_Structure.Zone TheZone in fire)
                {
                    if (TheConfig.GetAllFireDevicesByZone(TheZone).Count > 0)
                    {
                        ZoneControlList.Enqueue(TheZone);
                    }
                }

                foreach (TELLERA_System.TELLERA_System_Structure.Zone TheZone in info)
                {
                    if (TheConfig.GetAllInfoDevicesByZone(TheZone).Count > 0)
                    {
                        ZoneControlList.Enqueue(TheZone);
                    }
                }

                // This is set even when the queue is empty, in which case the progress object
                // expects zero packets; the example above gives 2.
                _TheProgressBar.ExpectedPacketCount = ZoneControlList.Count;

                if (ZoneControlList.Count > 0)
                {
                    ZoneOrGroupEnablementCommand TheCommand = new ZoneOrGroupEnablementCommand(LocalComms, TheConfig, ZoneControlList, true, Progress);

                    TheCommand.OnComplete += new ZoneOrGroupEnablementCommand.CompletionDelegate(ZnCmnd_OnComplete);
                }
                else
                {
                    // This runs inside the constructor, before any caller can attach to
                    // OnComplete. DisablementsCompleted is set, so a handler attached afterwards
                    // is given the Success completion as it is attached.
                    ZnCmnd_OnComplete();
                }
            }

            /// <summary>
            /// Runs either from the command or directly from the constructor. The flag lets it
            /// raise Success to the handlers attached so far only once, and after that the add
            /// accessor serves new handlers.
            /// </summary>
            private void ZnCmnd_OnComplete()
            {
                if (DisablementsCompleted == false)
                {
                    _OnComplete?.Invoke(CompletionType.Success);
                    DisablementsCompleted = true;
                }
            }

            /// <summary>
            /// Handlers added before completion wait in _OnComplete. A handler added after
            /// completion is called at once with Success and is still stored, but ZnCmnd_OnComplete
            /// will not raise again, so it hears Success only that once.
            /// </summary>
            public event CompletionDelegate OnComplete
            {
                add { _OnComplete += value; if (DisablementsCompleted) value(CompletionType.Success); }
                remove { _OnComplete -= value; }
            }
            private CompletionDelegate _OnComplete;
        }

        // ================================================================================================
        // ================================================================================================
        public class GetIndZoneStatus : CIEComms
        {
            public delegate void CompletionDelegate(bool result);

            private readonly ICommsStream LocalComms;

            private readonly QuadeTo.Configuration TheConfig;

            private readonly ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone> ZoneControlList;

            public delegate void eventdelegate();

            /// <summary>
            /// Wraps the single given zone in a queue and hands it to a
            /// ZoneOrGroupEnablementCommand without a progress object. A null comms stream ends
            /// construction before any command is made.
            /// </summary>
            public GetIndZoneStatus(ICommsStream _TheComms, QuadeTo.Configuration _TheConfig, TELLERA_System.TELLERA_System_Structure.Zone _TheZone)
            {
                if (_TheComms == null)
                    return;
                LocalComms = _TheComms;
                TheConfig = _TheConfig;

                // Build array of points to turn on
                ZoneControlList = new ConcurrentQueue<TELLERA_System.TELLERA_System_Structure.Zone>();

                ZoneControlList.Enqueue(_TheZone);

                if (ZoneControlList.Count > 0)
                {
                    ZoneOrGroupEnablementCommand TheCommand = new ZoneOrGroupEnablementCommand(LocalComms, TheConfig, ZoneControlList, true);

                    TheCommand.OnComplete += new ZoneOrGroupEnablementCommand.CompletionDelegate(ZnCmnd_OnComplete);
                }
                else
                {
                    ZnCmnd_OnComplete();
                }
            }

            /// <summary>
            /// Unlike the other status classes there is no once-only flag, so every completion from
            /// the command raises OnComplete again. The event also carries no completion type.
            /// </summary>
            private void ZnCmnd_OnComplete()
            {
                OnComplete?.Invoke();
            }

            public event eventdelegate
                OnComplete;
        }

		// ================================================================================================
		// ================================================================================================
		public class GetWZMPanelMode : CIEComms
		{
			private readonly ICommsStream _TheComms;

			public delegate void GetWZMPanelModeDelegate(int mode);
			public event GetWZMPanelModeDelegate ReturnMode;

			/// <summary>
			/// Sends the GETLONG request from inside the constructor, with ThePacket_Event
			/// registered first. ReturnMode reaches only the handlers attached by the time the
			/// reply is processed.
			/// </summary>
			public GetWZMPanelMode(ICommsStream TheComms)
			{
				_TheComms = TheComms;

				GetWZMPanelModePacket ThePacket = new GetWZMPanelModePacket();
				ThePacket.SetEvent(ThePacket_Event);
				_TheComms.SendPacket(ThePacket, false);
			}

			/// <summary>
			/// Called by the packet with the decoded mode or with null. Null means the reply did
			/// not match, and then ReturnMode is not raised at all, so a caller hears nothing
			/// rather than a default value.
			/// </summary>
			public void ThePacket_Event(object ReturnData)
			{
				if (ReturnData != null)
				{
					var TheType = (WZMPanelMode)ReturnData;
					// The mode is raised as its underlying integer value.
					ReturnMode?.Invoke((int)TheType);
				}
			}
		}

		public class GetWZMPanelModePacket : Packet
		{
			/// <summary>
			/// The request holds two elements and no value: the GETLONG opcode, then the
			/// WZM_PANEL_MODE variable code, joined as bytes into one payload entry.
			/// </summary>
			public GetWZMPanelModePacket()
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.GETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_PANEL_MODE;

				OnResponse += GetWZMPanelModePacket_OnResponse;

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;

				MessageBytes = MessageBytes + (byte[])TheVarCode;

				Payload.Add((byte[])MessageBytes);
			}

			/// <summary>
			/// Walks the reply element by element: each element is read from the current offset,
			/// and the offset then advances by its Width. If the opcode element were 1 byte and the
			/// variable code 2, the mode would be read from offset 3. The mode is raised only when
			/// the payload is Normal, the opcode is RETURNLONG and the variable code is
			/// WZM_PANEL_MODE.
			/// </summary>
			public void GetWZMPanelModePacket_OnResponse(Packet TheResponse)
			{
				if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
				{
					var message = TheResponse.Payload.GetCommand().ToList();

					int MessageIndex = 0;

					MessageElement<OperatingCodes> MyOpsCode1 = message.Skip(MessageIndex).ToArray();

					MessageIndex += MyOpsCode1.Width;

					if ((OperatingCodes)MyOpsCode1 == OperatingCodes.RETURNLONG)
					{
						MessageElement<ExtendedVariableCodes> VarCode = message.Skip(MessageIndex).ToArray();

						MessageIndex += VarCode.Width;

						if ((ExtendedVariableCodes)VarCode == ExtendedVariableCodes.WZM_PANEL_MODE)
						{
							MessageElementStandard<WZMPanelMode> Result = message.Skip(MessageIndex).ToArray();

							TriggerEvent(Result);

							Finished = true;
						}
					}
				}
				// A reply that fails any check above leaves Finished false, so it is closed here
				// with null. This test depends on Finished still being false when the reply
				// arrives.
				if (!Finished)
				{
					TriggerEvent(null);
					Finished = true;
				}
			}
		}

		// ================================================================================================
		// ================================================================================================
		public class SetWZMPanelMode
		{
			private readonly ICommsStream _TheComms;


			public delegate void SetWZMPanelModeDelegate(bool result);
			public event SetWZMPanelModeDelegate IsModeSet;

			/// <summary>
			/// Sends the SETLONG request from the constructor, with SetWZMMode_Event registered
			/// first. Unlike the other wrappers, this class does not derive from CIEComms.
			/// </summary>
			public SetWZMPanelMode(ICommsStream TheComms, ZoneMonitorPanelTypeSetting paneltype)
			{
				_TheComms = TheComms;

				SetWZMPanelModePacket ThePacket = new SetWZMPanelModePacket(paneltype);
				ThePacket.SetEvent(SetWZMMode_Event);
				_TheComms.SendPacket(ThePacket, false);
			}

			/// <summary>
			/// ReturnData is cast straight to Packet, which matches what SetWZMPanelModePacket
			/// passes to TriggerEvent.
			/// </summary>
			public void SetWZMMode_Event(object ReturnData)
			{
				// The packet passes on the panel's reply; only an Ack counts as set.
				IsModeSet?.Invoke(((Packet)ReturnData).Payload.PayloadType == Payload.PayloadTypes.Ack);
			}
		}

		public class SetWZMPanelModePacket : Packet
		{
			/// <summary>
			/// Builds SETLONG, WZM_PANEL_MODE and the mode value as one payload entry.
			/// </summary>
			public SetWZMPanelModePacket(ZoneMonitorPanelTypeSetting paneltype)
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.SETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_PANEL_MODE;

				// The panel type collapses to two values: an underlying value of 0 sends 0 and any
				// other value sends 1, so types 1 and 2 both send 1.
				MessageElement<WZMPanelMode> TheSetting = (WZMPanelMode)(((int)paneltype.Value) == 0 ? 0 : 1);

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;
				MessageBytes = MessageBytes + (byte[])TheVarCode;
				MessageBytes = MessageBytes + (byte[])TheSetting;

				Payload.Add((byte[])MessageBytes);

				OnResponse += SetWZMPanelMode_OnResponse;
			}

			/// <summary>
			/// Every reply finishes the exchange, whatever its payload type. Finished is set before
			/// the reply packet is passed on for the Ack test.
			/// </summary>
			private void SetWZMPanelMode_OnResponse(Packet TheResponse)
			{
				Finished = true;
				TriggerEvent(TheResponse);
			}
		}
		// ================================================================================================
		// ================================================================================================
		public class GetWZMPanelLeds : CIEComms
		{
			private readonly ICommsStream _TheComms;

			public delegate void GetWZMPanelLedsDelegate(bool mode);
			public event GetWZMPanelLedsDelegate ReturnMode;

			/// <summary>
			/// Follows the same request flow as GetWZMPanelMode, for the WZM_PANEL_LEDS variable.
			/// </summary>
			public GetWZMPanelLeds(ICommsStream TheComms)
			{
				_TheComms = TheComms;

				GetWZMPanelLedsPacket ThePacket = new GetWZMPanelLedsPacket();
				ThePacket.SetEvent(ThePacket_Event);
				_TheComms.SendPacket(ThePacket, false);
			}

			/// <summary>
			/// A null result means the reply did not match and raises nothing. Otherwise the result
			/// is true only for BoolSetting.ON, so any other value, including unexpected ones,
			/// reads as false.
			/// </summary>
			public void ThePacket_Event(object ReturnData)
			{
				if (ReturnData != null)
				{
					var TheType = (BoolSetting)ReturnData;
					ReturnMode?.Invoke(TheType == BoolSetting.ON);
				}
			}
		}

		public class GetWZMPanelLedsPacket : Packet
		{
			public GetWZMPanelLedsPacket()
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.GETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_PANEL_LEDS;

				OnResponse += GetWZMPanelLedPacket_OnResponse;

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;

				MessageBytes = MessageBytes + (byte[])TheVarCode;

				Payload.Add((byte[])MessageBytes);
			}

			/// <summary>
			/// Makes the same checks as the mode reply, but a match returns early after raising the
			/// value. Falling through to the end therefore always means a mismatch, and null is
			/// raised.
			/// </summary>
			public void GetWZMPanelLedPacket_OnResponse(Packet TheResponse)
			{
				if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
				{
					var message = TheResponse.Payload.GetCommand().ToList();

					int MessageIndex = 0;
					MessageElement<OperatingCodes> MyOpsCode1 = message.Skip(MessageIndex).ToArray();

					MessageIndex += MyOpsCode1.Width;

					if ((OperatingCodes)MyOpsCode1 == OperatingCodes.RETURNLONG)
					{
						MessageElement<ExtendedVariableCodes> VarCode = message.Skip(MessageIndex).ToArray();

						MessageIndex += VarCode.Width;

						if ((ExtendedVariableCodes)VarCode == ExtendedVariableCodes.WZM_PANEL_LEDS)
						{
							MessageElementStandard<BoolSetting> Result = message.Skip(MessageIndex).ToArray();

							TriggerEvent(Result);

							Finished = true;
							return;
						}
					}
				}
                TriggerEvent(null);
                Finished = true;
            }
		}

		// ================================================================================================
		// ================================================================================================
		public class SetWZMPanelLeds : CIEComms
		{
			private readonly ICommsStream _TheComms;


			public delegate void SetWZMPanelModeDelegate(bool result);
			public event SetWZMPanelModeDelegate IsModeSet;

			/// <summary>
			/// Sends SETLONG WZM_PANEL_LEDS from the constructor; the reply reaches IsModeSet
			/// through SetWZMMode_Event.
			/// </summary>
			public SetWZMPanelLeds(ICommsStream TheComms, ZoneMonitorPanelLEDTypeSetting mode)
			{
				_TheComms = TheComms;

				SetWZMPanelLedsPacket ThePacket = new SetWZMPanelLedsPacket(mode);
				ThePacket.SetEvent(SetWZMMode_Event);
				_TheComms.SendPacket(ThePacket, false);
			}

			public void SetWZMMode_Event(object ReturnData)
			{
				// The packet passes on the panel's reply; only an Ack counts as set.
				IsModeSet?.Invoke(((Packet)ReturnData).Payload.PayloadType == Payload.PayloadTypes.Ack);
			}
		}

		public class SetWZMPanelLedsPacket : Packet
		{
			public SetWZMPanelLedsPacket(ZoneMonitorPanelLEDTypeSetting mode)
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.SETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_PANEL_LEDS;

				// Only ZoneMonitorPanelLEDType.On sends 1, and every other LED type sends 0. This
				// tests the named value, whereas the mode, auto-sound and auto-off packets test
				// for zero.
				MessageElement<BoolSetting> TheSetting = (BoolSetting)(mode.Value == ZoneMonitorPanelLEDType.On ? 1 : 0);

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;
				MessageBytes = MessageBytes + (byte[])TheVarCode;
				MessageBytes = MessageBytes + (byte[])TheSetting;

				Payload.Add((byte[])MessageBytes);

				OnResponse += SetWZMPanelLeds_OnResponse;
			}

			/// <summary>
			/// Finishes on any reply and hands the whole packet on for the Ack test.
			/// </summary>
			private void SetWZMPanelLeds_OnResponse(Packet TheResponse)
			{
				Finished = true;
				TriggerEvent(TheResponse);
			}
		}
		// ================================================================================================
		// ================================================================================================
		public class GetWZMAutoSound : CIEComms
		{
			private readonly ICommsStream _TheComms;

			public delegate void GetWZMAutoSoundDelegate(bool mode);
			public event GetWZMAutoSoundDelegate ReturnMode;

			/// <summary>
			/// Follows the same request flow as the other WZM getters, for the WZM_AUTO_SOUND
			/// variable.
			/// </summary>
			public GetWZMAutoSound(ICommsStream TheComms)
			{
				_TheComms = TheComms;

				GetWZMAutoSoundPacket ThePacket = new GetWZMAutoSoundPacket();
				ThePacket.SetEvent(ThePacket_Event);

				_TheComms.SendPacket(ThePacket, false);
			}

			/// <summary>
			/// Null means a mismatched reply and raises nothing; a non-null result reads as true
			/// only when it equals ON.
			/// </summary>
			public void ThePacket_Event(object ReturnData)
			{
				if (ReturnData != null)
				{
					var TheType = (BoolSetting)ReturnData;
					ReturnMode?.Invoke(TheType == BoolSetting.ON);
				}
			}
		}

		public class GetWZMAutoSoundPacket : Packet
		{
			public GetWZMAutoSoundPacket()
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.GETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_AUTO_SOUND;

				OnResponse += GetWZMAutoSoundPacket_OnResponse;

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;

				MessageBytes = MessageBytes + (byte[])TheVarCode;

				Payload.Add((byte[])MessageBytes);
			}

			/// <summary>
			/// A match returns early after raising the value, so the null at the end is raised only
			/// when a check fails.
			/// </summary>
			public void GetWZMAutoSoundPacket_OnResponse(Packet TheResponse)
			{
				if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
				{
					var message = TheResponse.Payload.GetCommand().ToList();

					int MessageIndex = 0;
					MessageElement<OperatingCodes> MyOpsCode1 = message.Skip(MessageIndex).ToArray();

					MessageIndex += MyOpsCode1.Width;

					if ((OperatingCodes)MyOpsCode1 == OperatingCodes.RETURNLONG)
					{
						MessageElement<ExtendedVariableCodes> VarCode = message.Skip(MessageIndex).ToArray();

						MessageIndex += VarCode.Width;

						if ((ExtendedVariableCodes)VarCode == ExtendedVariableCodes.WZM_AUTO_SOUND)
						{
							MessageElementStandard<BoolSetting> Result = message.Skip(MessageIndex).ToArray();

							TriggerEvent(Result);

							Finished = true;
							return;
						}
					}
				}
                TriggerEvent(null);
                Finished = true;
            }
		}

		// ================================================================================================
		// ================================================================================================
		public class SetWZMAutoSound : CIEComms
		{
			private readonly ICommsStream _TheComms;

			public delegate void SetWZMPanelModeDelegate(bool result);
			public event SetWZMPanelModeDelegate IsModeSet;

			/// <summary>
			/// Sends SETLONG WZM_AUTO_SOUND from the constructor; the reply reaches IsModeSet
			/// through SetWZMMode_Event.
			/// </summary>
			public SetWZMAutoSound(ICommsStream TheComms, ZoneMonitorAutoSoundTypeSetting mode)
			{
				_TheComms = TheComms;

				SetWZMAutoSoundPacket ThePacket = new SetWZMAutoSoundPacket(mode);

				ThePacket.SetEvent(SetWZMMode_Event);

				_TheComms.SendPacket(ThePacket, false);
			}

			public void SetWZMMode_Event(object ReturnData)
			{
				// The packet passes on the panel's reply; only an Ack counts as set.
				IsModeSet?.Invoke(((Packet)ReturnData).Payload.PayloadType == Payload.PayloadTypes.Ack);
			}
		}

		public class SetWZMAutoSoundPacket : Packet
		{
			public SetWZMAutoSoundPacket(ZoneMonitorAutoSoundTypeSetting mode)
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.SETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_AUTO_SOUND;

				// An underlying value of 0 sends 0, and any other value sends 1.
				MessageElement<BoolSetting> TheSetting = (BoolSetting)(((int)mode.Value) == 0 ? 0 : 1);

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;

				MessageBytes = MessageBytes + (byte[])TheVarCode;

				MessageBytes = MessageBytes + (byte[])TheSetting;

				Payload.Add((byte[])MessageBytes);

				OnResponse += SetWZMAutoSound_OnResponse;
			}

			/// <summary>
			/// Finishes on any reply and passes the whole packet on for the Ack test.
			/// </summary>
			private void SetWZMAutoSound_OnResponse(Packet TheResponse)
			{
				Finished = true;

				TriggerEvent(TheResponse);
			}
		}
		// ================================================================================================
		// ================================================================================================
		public class GetWZMAutoOff : CIEComms
		{
			private readonly ICommsStream _TheComms;


			public delegate void GetWZMAutoOffDelegate(bool mode);
			public event GetWZMAutoOffDelegate ReturnMode;

			/// <summary>
			/// Follows the same request flow as the other WZM getters, for the WZM_AUTO_OFF
			/// variable.
			/// </summary>
			public GetWZMAutoOff(ICommsStream TheComms)
			{
				_TheComms = TheComms;

				GetWZMAutoOffPacket ThePacket = new GetWZMAutoOffPacket();
				ThePacket.SetEvent(ThePacket_Event);

				_TheComms.SendPacket(ThePacket, false);
			}

			public void ThePacket_Event(object ReturnData)
			{
				if (ReturnData != null)
				{
					var TheType = (BoolSetting)ReturnData;
					ReturnMode?.Invoke(TheType == BoolSetting.ON);
				}
			}
		}
		public class GetWZMAutoOffPacket : Packet
		{
			public GetWZMAutoOffPacket()
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.GETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_AUTO_OFF;

				OnResponse += GetWZMAutoOffPacket_OnResponse;

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;

				MessageBytes = MessageBytes + (byte[])TheVarCode;

				Payload.Add((byte[])MessageBytes);
			}

			/// <summary>
			/// Unlike the other get packets, this one translates the raw value before raising it. A
			/// value of 0 becomes ZoneMonitorAutoOffType.OnReset, BoolSetting.ON becomes
			/// OnFireClear, and any other value raises null while still finishing the exchange.
			/// </summary>
			public void GetWZMAutoOffPacket_OnResponse(Packet TheResponse)
			{
				if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
				{
					var message = TheResponse.Payload.GetCommand().ToList();

					int MessageIndex = 0;

					MessageElement<OperatingCodes> MyOpsCode1 = message.Skip(MessageIndex).ToArray();

					MessageIndex += MyOpsCode1.Width;

					if ((OperatingCodes)MyOpsCode1 == OperatingCodes.RETURNLONG)
					{
						MessageElement<ExtendedVariableCodes> VarCode = message.Skip(MessageIndex).ToArray();

						MessageIndex += VarCode.Width;

						if ((ExtendedVariableCodes)VarCode == ExtendedVariableCodes.WZM_AUTO_OFF)
						{
							MessageElement<BoolSetting> Result = message.Skip(MessageIndex).ToArray();

							// The value is compared through its integer form, so a raw 0 is taken
							// as OnReset.
							if ((int)(BoolSetting)Result == 0)
							{
								TriggerEvent(ZoneMonitorAutoOffType.OnReset);
							}
							else if ((BoolSetting)Result == BoolSetting.ON)
							{
								TriggerEvent(ZoneMonitorAutoOffType.OnFireClear);
							}
							else
							{
								TriggerEvent(null);
							}

							Finished = true;
							return;
						}
					}
				}
				// Reached only when a check above failed, because a match returns early.
				TriggerEvent(null);
				Finished = true;
			}
		}

		// ================================================================================================
		// ================================================================================================
		public class SetWZMAutoOff : CIEComms
		{
			private readonly ICommsStream _TheComms;

			public delegate void SetWZMPanelModeDelegate(bool result);
			public event SetWZMPanelModeDelegate IsModeSet;

			/// <summary>
			/// Sends SETLONG WZM_AUTO_OFF from the constructor; the reply reaches IsModeSet through
			/// SetWZMMode_Event.
			/// </summary>
			public SetWZMAutoOff(ICommsStream TheComms, ZoneMonitorAutoOffTypeSetting mode)
			{
				_TheComms = TheComms;

				SetWZMAutoOffPacket ThePacket = new SetWZMAutoOffPacket(mode);

				ThePacket.SetEvent(SetWZMMode_Event);

				_TheComms.SendPacket(ThePacket, false);
			}

			public void SetWZMMode_Event(object ReturnData)
			{
				// The packet passes on the panel's reply; only an Ack counts as set.
				IsModeSet?.Invoke(((Packet)ReturnData).Payload.PayloadType == Payload.PayloadTypes.Ack);
			}
		}

		public class SetWZMAutoOffPacket : Packet
		{
			public SetWZMAutoOffPacket(ZoneMonitorAutoOffTypeSetting mode)
			{
				ThePacketMode = PacketMode.TransparentPacketMode;

				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.SETLONG;

				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_AUTO_OFF;

				// An underlying value of 0 sends 0 and any other value sends 1. On reading,
				// GetWZMAutoOffPacket maps a 0 back to OnReset and ON to OnFireClear.
				MessageElement<BoolSetting> TheSetting = (BoolSetting)(((int)mode.Value) == 0 ? 0 : 1);

				SELTETIA.ByteString MessageBytes = (SELTETIA.ByteString)(byte[])TheOperatingCodes;

				MessageBytes = MessageBytes + (byte[])TheVarCode;

				MessageBytes = MessageBytes + (byte[])TheSetting;

				Payload.Add((byte[])MessageBytes);



				OnResponse += SetWZMAutoOff_OnResponse;
			}

			/// <summary>
			/// Finishes on any reply and passes the whole packet on for the Ack test.
			/// </summary>
			private void SetWZMAutoOff_OnResponse(Packet TheResponse)
			{
				Finished = true;
				TriggerEvent(TheResponse);
			}
		}
		// ================================================================================================
		// ================================================================================================
		public partial class GetWZMPulsedOutput : CIEComms
		{
			private readonly ICommsStream _TheComms;

			public event GetWZMPulsedOutputDelegate ReturnMode;

			/// <summary>
			/// Sends GETLONG WZM_PULSED_OUTPUT from the constructor, with ThePacket_Event
			/// registered first.
			/// </summary>
			public GetWZMPulsedOutput(ICommsStream TheComms)
			{
				_TheComms = TheComms;

				GetWZMPulsedOutputPacket ThePacket = new GetWZMPulsedOutputPacket();
				ThePacket.SetEvent(ThePacket_Event);

				_TheComms.SendPacket(ThePacket, false);
			}

			/// <summary>
			/// Handlers receive the fire pulse time first and the fault pulse time second.
			/// </summary>
			public delegate void GetWZMPulsedOutputDelegate(WZMPulseTime Fire, WZMPulseTime Fault);
		}

		/// <summary>
		/// GETLONG WZM_PULSED_OUTPUT. The reply is raised as the fire and fault pulse times, or
		/// null on any mismatch.
		/// </summary>
		public class GetWZMPulsedOutputPacket : Packet
		{
			public GetWZMPulsedOutputPacket()
			{
				ThePacketMode = PacketMode.TransparentPacketMode;
				MessageElement<OperatingCodes> TheOperatingCodes = OperatingCodes.GETLONG;
				MessageElement<ExtendedVariableCodes> TheVarCode = ExtendedVariableCodes.WZM_PULSED_OUTPUT;

				OnResponse += GetWZMPulsedOutputPacket_OnResponse;
				// The opcode and the variable code are joined with MessageElement's + operator
				// into a single payload entry.
				Payload.Add(TheOperatingCodes + TheVarCode);
			}

			public void GetWZMPulsedOutputPacket_OnResponse(Packet TheResponse)
			{
				if (TheResponse.Payload.PayloadType == Payload.PayloadTypes.Normal)
				{
					var message = TheResponse.Payload.GetCommand().ToList();
					int MessageIndex = 0;
					MessageElement<OperatingCodes> MyOpsCode1 = message.Skip(MessageIndex).ToArray();
					MessageIndex += MyOpsCode1.Width;
					if ((OperatingCodes)MyOpsCode1 == OperatingCodes.RETURNLONG)
					{
						MessageElement<ExtendedVariableCodes> VarCode = message.Skip(MessageIndex).ToArray();
						MessageIndex += VarCode.Width;
						if ((ExtendedVariableCodes)VarCode == ExtendedVariableCodes.WZM_PULSED_OUTPUT)
						{
							// Fire is read straight after the variable code, and the offset moves
							// by its Width so that Fault is read from the next element. The raised
							// array keeps fire at index 0 and fault at index 1.
							MessageElement<WZMPulseTime> Fire = message.Skip(MessageIndex).ToArray();
							MessageIndex += Fire.Width;
							MessageElement<WZMPulseTime> Fault = message.Skip(MessageIndex).ToArray();
							TriggerEvent(new WZMPulseTime[] { Fire, Fault });
							Finished = true;
						}
					}
				}
				// A matched reply sets Finished above, so only a mismatch reaches this null
				// result.
				if (!Finished)
				{
					TriggerEvent(null);
					Finished = true;
				}
			}
		}
	}
}
