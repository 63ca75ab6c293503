/*
 * Mirrors a remote panel's front on screen: its status and zone LEDs, a four-line text display,
 * and its push buttons. The constructor loads the panel images, pairs each LED position with its
 * control, and starts a one-second timer. It then asks the panel for LED and display data and
 * sends a close-comms packet. Each tick flips the flash phases, repeats those requests every tenth
 * tick, and repaints flashing LEDs. ReceiveLEDData and ReceiveLCDData store the incoming data in
 * fields and queue UpdateLEDs or UpdateLCD on the dispatcher. Button handlers send a button press
 * and then request a fresh display; sound and reset first go through a PIN dialog.
 */
using TalvoMex;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using WpfApplication1;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for UserInterfaceView.xaml
    /// </summary>
    public partial class UserInterfaceView : TELLERAWorkArea
	{
		/// <summary>
		/// A DispatcherTimer raises Tick on the UI thread, so FlashTimer_Tick can change LED images
		/// directly without marshalling.
		/// </summary>
		private readonly DispatcherTimer FlashTimer = new DispatcherTimer();

		/// <summary>
		/// Set only by SetConfiguration, so it is null until then; back navigation, the PIN dialog
		/// and the PIN check all dereference it.
		/// </summary>
		private Configuration TheConfig;
		/// <summary>
		/// Holds the button between opening the PIN dialog and its OK handler. Sound and reset
		/// share one onOK handler, so this field decides which press is sent.
		/// </summary>
		private CIEComms.ButtonTypeCodes TheButton;

		public UserInterfaceView(TalvoMex.ICommsStream TheCommsStream)
		{
			InitializeComponent();

			// With a null stream the field stays null, and every request, packet and button press
			// below and in the handlers is skipped.
			if (null != TheCommsStream)
			{
				_TheCommsStream = TheCommsStream;
			}

			// A failed image load is logged and the constructor carries on, so the LED list and
			// timer are still set up.
			try
			{
				String Filename = "";
				Filename = QuadeTo.Properties.Resources.UserInterfaceImage;
				// The file names come from resource strings and resolve as pack URIs into the
				// application's Graphics/Panel resources.
				BaseImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Panel\\" + Filename));
				Filename = Properties.Resources.UserInterfaceKeySwitch;
				KeySwitch.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Panel\\" + Filename));
				KeySwitch.Visibility = Visibility.Visible;

				Filename = "TELLERA Logo.png";
				BrandName.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Panel\\" + Filename));
				BrandName.Visibility = Visibility.Hidden;
				Filename = "SmartCell Logo.png";
				BrandLogo.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Panel\\" + Filename));
				BrandLogo.Visibility = Visibility.Hidden;
			}
			catch (Exception ex)
			{
				SELTETIA.Helpers.WriteErrorLog(ex, "");
			}

			OnPageBackwardEvent += UserInterfaceView_OnPageBackwardEvent;

			// Sizes the text area and blanks it before any display data arrives.
			PropagateDeviceInformation();

			// Each entry ties a LedPositions value to its control. UpdateLEDs uses Pos as the
			// index into the LED data, so list order does not matter, but every Pos must fall
			// inside that data.
			LEDList = new List<LedMapping>
			{
			new LedMapping(LedPositions.Fire_Zone1, this.F1_LED),
			new LedMapping(LedPositions.Fire_Zone2, this.F2_LED),
			new LedMapping(LedPositions.Fire_Zone3, this.F3_LED),
			new LedMapping(LedPositions.Fire_Zone4,this.F4_LED),
			new LedMapping(LedPositions.Fire_Zone5,this.F5_LED),
			new LedMapping(LedPositions.Fire_Zone6,this.F6_LED),
			new LedMapping(LedPositions.Fire_Zone7,this.F7_LED),
			new LedMapping(LedPositions.Fire_Zone8,this.F8_LED),
			new LedMapping(LedPositions.Fire_Zone9,this.F9_LED),
			new LedMapping(LedPositions.Fire_Zone10,this.F10_LED),
			new LedMapping(LedPositions.Fire_Zone11,this.F11_LED),
			new LedMapping(LedPositions.Fire_Zone12,this.F12_LED),
			new LedMapping(LedPositions.Fire_Zone13,this.F13_LED),
			new LedMapping(LedPositions.Fire_Zone14,this.F14_LED),
			new LedMapping(LedPositions.Fire_Zone15, this.F15_LED),
			new LedMapping(LedPositions.Fire_Zone16,this.F16_LED),
			new LedMapping(LedPositions.Info_Zone1, this.I1_LED),
			new LedMapping(LedPositions.Info_Zone2, this.I2_LED),
			new LedMapping(LedPositions.Info_Zone3, this.I3_LED),
			new LedMapping(LedPositions.Info_Zone4, this.I4_LED),
			new LedMapping(LedPositions.Info_Zone5, this.I5_LED),
			new LedMapping(LedPositions.Info_Zone6, this.I6_LED),
			new LedMapping(LedPositions.Info_Zone7, this.I7_LED),
			new LedMapping(LedPositions.Info_Zone8, this.I8_LED),
			new LedMapping(LedPositions.Info_Zone9, this.I9_LED),
			new LedMapping(LedPositions.Info_Zone10, this.I10_LED),
			new LedMapping(LedPositions.Info_Zone11, this.I11_LED),
			new LedMapping(LedPositions.Info_Zone12, this.I12_LED),
			new LedMapping(LedPositions.Info_Zone13, this.I13_LED),
			new LedMapping(LedPositions.Info_Zone14, this.I14_LED),
			new LedMapping(LedPositions.Info_Zone15, this.I15_LED),
			new LedMapping(LedPositions.Info_Zone16, this.I16_LED),

			new LedMapping(LedPositions.General_Fire, this.FireLed),
			new LedMapping(LedPositions.Information_Active, this.AlertLed),
			new LedMapping(LedPositions.Delays_Active, this.DelaysActiveLed),
			new LedMapping(LedPositions.System_Fault, this.SystemFaultLed),
			new LedMapping(LedPositions.Sounder_FaultDis, this.SounderFaultDisLed),
			new LedMapping(LedPositions.General_Fault, this.GeneralFaultLed),
			new LedMapping(LedPositions.General_Disablement, this.GeneralDisLed),
			new LedMapping(LedPositions.In_Test, this.InTestLed),
			new LedMapping(LedPositions.Power, this.PowerLed),
			new LedMapping(LedPositions.Alarm_Transmitted, this.AlarmTransLed),
			new LedMapping(LedPositions.Alarm_Routing_FaultDis, this.FaultDisLed),
			new LedMapping(LedPositions.Alarm_Routing_Health, this.HealthyLed),
			};

			// Go throug all LED's and make sure they are turned off

			foreach (LedMapping Led in LEDList)
			{
				Led.LED.Lit = LEDControl.LED_States.Off;
			}

			// Power is lit after the loop clears everything, and it stays lit until the first LED
			// data sets its real state.
			this.PowerLed.Lit = LEDControl.LED_States.On;   // And turn on the Power LED

			// One tick per second sets both flash rates: the fast phase flips every tick, the slow
			// phase every SLOW_FLASH ticks.
			FlashTimer.Interval = new TimeSpan(0, 0, 0, 1, 0);
			FlashTimer.Tick += new EventHandler(FlashTimer_Tick);
			FlashTimer.Start();

			// The flags are set and then cleared straight after sending, so the first requests go
			// out now instead of on the tenth tick.
			_fetchLEDs = true;
			_fetchLCD = true;

			// Immediately get the LED data from the panel

			if (null != _TheCommsStream)
			{
				if (_fetchLEDs)
				{
					new GetLedData(this, _TheCommsStream);
					_fetchLEDs = false;
				}
			}

			if (null != _TheCommsStream)
			{
				if (_fetchLCD)
				{
					new GetLCDDisplay(this, _TheCommsStream);
					_fetchLCD = false;
				}
			}

			// Send the Closecomms messages that causes the UCP to display the panel

			if (null != _TheCommsStream)
			{
				// As in the timer, the close packet follows the data requests and is followed by
				// ClearReadWriteMode.
				CloseCommsPacket ClosePacket = new CloseCommsPacket(_TheCommsStream);

				ClosePacket.SetEvent(ClosePacket_OnEvent);
				_TheCommsStream.SendPacket(ClosePacket, false);
				_TheCommsStream.ClearReadWriteMode();
			}
		}

		/// <summary>
		/// The close packet's reply is ignored.
		/// </summary>
		private void ClosePacket_OnEvent(object ReturnedData)
		{
		}

		/// <summary>
		/// Picks the view to return to from the type name of the previous view. The matrix view is
		/// both an explicit case and the default, so any unlisted previous view also leads there.
		/// </summary>
		private void UserInterfaceView_OnPageBackwardEvent()
		{
            string strView = Form1.TheForm1.PreviousView.GetType().ToString();
            switch (strView)
			{
				case "QuadeTo.TELLERAMatrixViewNew":
				default:
					TheConfig.RequestView(new TELLERAMatrixViewNew(TheConfig.MAXIMUM_CONFIG_INFO_DEVICES, TheConfig.MAXIMUM_CONFIG_FIRE_DEVICES, TheConfig.MatrixViewSettings));
					break;

				case "QuadeTo.TELLERAPlanViewNew":
					TheConfig.RequestView(new TELLERAPlanViewNew(TheConfig.PlanViewSettings));
					break;
			}
		}

		/// <summary>
		/// Tick counter plus the two flash phases and the two pending-fetch flags shared with the
		/// constructor.
		/// </summary>
		private Int32 _flashcount;
		private Boolean _fastflash;
		private Boolean _slowflash;
		private Boolean _fetchLEDs;
		private Boolean _fetchLCD;

		/// <summary>
		/// Trace from a fresh view: ticks 1,2,3 set _fastflash on, off, on, which gives a
		/// one-second blink. Tick 4 turns _slowflash on and tick 8 turns it off, which gives four
		/// seconds on and four off. Ticks 10, 20 and so on poll the panel.
		/// </summary>
		private void FlashTimer_Tick(object sender, System.EventArgs e)
		{
			_flashcount++;

			// Flip the flash state on every tick

			_fastflash = !_fastflash;

			// Update slow flash state every 4 ticks

			if (0 == (_flashcount % SLOW_FLASH))
			{
				_slowflash = !_slowflash;
			}

			// Update the LED state every 10 ticks

			if (0 == (_flashcount % REFRESH_LEDS))
			{
				_fetchLEDs = true;
			}

			// Update LCD's every 10 ticks

			if (0 == (_flashcount % REFRESH_LCD))
			{
				_fetchLCD = true;
			}

			// Immediately get the LED data from the panel

			if (null != _TheCommsStream)
			{
				// The flags are cleared further down in the same tick, so requests go out only on
				// ticks that are multiples of 10.
				if (_fetchLEDs)
				{
					new GetLedData(this, _TheCommsStream);
				}
			}

			if (null != _TheCommsStream)
			{
				if (_fetchLCD)
				{
					new GetLCDDisplay(this, _TheCommsStream);
				}
			}

			// If there is some data to fetch from the panel

			if ((null != _TheCommsStream) && ((true == _fetchLCD) || (true == _fetchLEDs)))
			{
				// Send the Closecomms messages that causes the UCP to display the panel

				CloseCommsPacket ClosePacket = new CloseCommsPacket(_TheCommsStream);

				ClosePacket.SetEvent(ClosePacket_OnEvent);

				_TheCommsStream.SendPacket(ClosePacket, false);

				_TheCommsStream.ClearReadWriteMode();

				_fetchLEDs = false;
				_fetchLCD = false;
			}


			// Update LEDs

			foreach (LedMapping Led in LEDList)
			{
				if (LEDControl.LED_States.Fast == Led.LED.Lit)
				{
					if (true == _fastflash)
					{
						if (Led.LED.LEDColor == Colors.Red)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.RedLED;
						}

						if (Led.LED.LEDColor == Colors.Blue)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.BlueLED;
						}

						if (Led.LED.LEDColor == Colors.Yellow)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.YellowLED;
						}

						if (Led.LED.LEDColor == Colors.Green)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.GreenLED;
						}
					}
					else
					{
						((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.BlankLED;
					}
				}

				if (LEDControl.LED_States.Slow == Led.LED.Lit)
				{
					if (true == _slowflash)
					{
						if (Led.LED.LEDColor == Colors.Red)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.RedLED;
						}

						if (Led.LED.LEDColor == Colors.Blue)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.BlueLED;
						}

						if (Led.LED.LEDColor == Colors.Yellow)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.YellowLED;
						}

						if (Led.LED.LEDColor == Colors.Green)
						{
							((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.GreenLED;
						}
					}
					else
					{
						((Image)Led.LED.TheGrid.Children[0]).Source = LEDControl.BlankLED;
					}
				}
			}// End of update LED's

		}

		/// <summary>
		/// Stops flashing and polling but leaves the port open; Dispose does both.
		/// </summary>
		public void StopTimer()
		{
			FlashTimer.Stop();
		}

		#region Panel Function Buttons

		/// <summary>
		/// Delegate types used to queue UpdateLEDs and UpdateLCD through Dispatcher.BeginInvoke.
		/// </summary>
		public delegate void UpdateLEDDelegate();

		public delegate void UpdateLCDDelegate();

		private readonly ICommsStream _TheCommsStream;
		/// <summary>
		/// One character per LedPositions index. It is written by ReceiveLEDData and read later by
		/// UpdateLEDs on the UI thread.
		/// </summary>
		private Char[] LedData;
		/// <summary>
		/// The raw display text, handed from ReceiveLCDData to UpdateLCD in the same way.
		/// </summary>
		private String LCDData;

		public class LedMapping
		{
			public LedMapping(LedPositions pos, LEDControl led)
			{
				Pos = pos;
				LED = led;
			}
			public LedPositions Pos;
			public LEDControl LED;
		}

		/// <summary>
		/// The values are indexes into the LED data: General_Fire is 0, Delays_Active 11,
		/// Fire_Zone1 12, Fire_Zone16 27, Info_Zone1 28 and Info_Zone16 43. The data therefore
		/// needs at least 44 characters.
		/// </summary>
		public enum LedPositions
		{
			General_Fire = 0,
			General_Fault,
			Sounder_FaultDis,
			General_Disablement,
			In_Test,
			System_Fault,
			Power,
			Alarm_Transmitted,
			Alarm_Routing_FaultDis,
			Alarm_Routing_Health,
			Information_Active,
			Delays_Active,
			Fire_Zone1,
			Fire_Zone2,
			Fire_Zone3,
			Fire_Zone4,
			Fire_Zone5,
			Fire_Zone6,
			Fire_Zone7,
			Fire_Zone8,
			Fire_Zone9,
			Fire_Zone10,
			Fire_Zone11,
			Fire_Zone12,
			Fire_Zone13,
			Fire_Zone14,
			Fire_Zone15,
			Fire_Zone16,
			Info_Zone1,
			Info_Zone2,
			Info_Zone3,
			Info_Zone4,
			Info_Zone5,
			Info_Zone6,
			Info_Zone7,
			Info_Zone8,
			Info_Zone9,
			Info_Zone10,
			Info_Zone11,
			Info_Zone12,
			Info_Zone13,
			Info_Zone14,
			Info_Zone15,
			Info_Zone16,
		}
		public enum LedModes
		{
			Off = 0,
			On,
			FlashSlow,
			FlashFast
		}
		private readonly List<LedMapping> LEDList;

		/// <summary>
		/// Counted in timer ticks, so at one tick per second LEDs and display refresh every 10
		/// seconds.
		/// </summary>
		private const Int32 REFRESH_LEDS = 10;
		private const Int32 REFRESH_LCD = 10;
		private const Int32 SLOW_FLASH = 4;

		#endregion

		/// <summary>
		/// The timer is stopped before the port closes, so no tick can send on a closed stream.
		/// Removing a new delegate instance works because delegate equality compares the target and
		/// the method.
		/// </summary>
		public override void Dispose(bool disposing)
		{
			FlashTimer.Stop();
			FlashTimer.Tick -= new EventHandler(FlashTimer_Tick);

			if (null != _TheCommsStream)
			{
				_TheCommsStream.CloseCommsPort();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Only the configuration is kept; the project argument is not stored.
		/// </summary>
		public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
		{
			TheConfig = RequiredConfiguration;
		}

		/// <summary>
		/// The data is stored first and UpdateLEDs is only queued, so this can be called off the UI
		/// thread. A null string throws before anything is queued.
		/// </summary>
		public void ReceiveLEDData(String TheData)
		{
			LedData = TheData.ToCharArray();
			this.Dispatcher.BeginInvoke(new UpdateLEDDelegate(UpdateLEDs), null);
		}

		/// <summary>
		/// Each byte becomes the char with the same code (0 to 255), plus a trailing '\0'; for
		/// example, 3 bytes give a 4-char string. The terminator ends up inside the last '|' field.
		/// </summary>
		public void ReceiveLCDData(Byte[] TheData)
		{
			Int32 Count;

			Char[] Message = new Char[TheData.Length + 1];

			for (Count = 0; Count < TheData.Length; Count++)
			{
				Message[Count] = (Char)TheData[Count];
			}

			Message[Count] = '\0';

			LCDData = new string(Message);

			this.Dispatcher.BeginInvoke(new UpdateLCDDelegate(UpdateLCD), null);
		}

		/// <summary>
		/// The low two bits of each character give the state. For example, '1' (0x31) &amp; 3 gives
		/// 1, and 'B' (0x42) &amp; 3 gives 2. The state is assigned only when it differs, and data
		/// shorter than the highest Pos plus one throws IndexOutOfRangeException.
		/// </summary>
		private void UpdateLEDs()
		{
			foreach (LedMapping Led in LEDList)
			{
				if ((Int32)Led.LED.Lit != (LedData[(UInt32)Led.Pos] & 0x03))
				{
					Led.LED.Lit = (LEDControl.LED_States)(LedData[(UInt32)Led.Pos] & 0x03);
				}
			}
		}

		/// <summary>
		/// Expects exactly five '|'-separated fields: a test-state number and then four display
		/// lines. Any other count leaves the display unchanged. For example, "0|A|B|C|D" gives four
		/// lines each padded to 20 characters, 80 in all.
		/// </summary>
		private void UpdateLCD()
		{
			Char[] Delimiter = { '|' };

			String[] Items = LCDData.Split(Delimiter);

			if (5 == Items.Length)
			{
				// Get the extended test state flag

				if (false == Int32.TryParse(Items[0], out Int32 TestState))
				{
					// Non-numeric text in the first field counts as state 0.
					TestState = 0;
				}

				// Note the first field is the TestState flag

				Items[1] = Items[1].PadRight(20);
				// PadRight only lengthens, so a line over 20 characters is kept whole and pushes
				// the following lines along.
				Items[2] = Items[2].PadRight(20);
				Items[3] = Items[3].PadRight(20);
				Items[4] = Items[4].PadRight(20);

				String Message = Items[1] + Items[2] + Items[3] + Items[4];

				Char[] Chars = Message.ToCharArray();

				for (Int32 Count = 0; Count < Chars.Length; Count++)
				{
					// Any character at or above 0xF0 is shown as a space.
					if (Chars[Count] >= 0xF0)
					{
						Chars[Count] = ' ';
					}
				}

				Message = new string(Chars);

				PanelTextArea.TextToShow = Message;
			}
		}

		private void PropagateDeviceInformation()
		{
			// Initialise the canvas to display the device information

			PanelTextArea.Rows = 4;
			// 4 rows of 20 characters match the 80 built in UpdateLCD.
			PanelTextArea.MaxTextLength = 80;
			PanelTextArea.CornerRadius = 2;

			// Eighty spaces, which blanks every row until display data arrives.
			PanelTextArea.TextToShow = "                                                                                ";
		}

		/// <summary>
		/// The press is not sent here. TheButton is recorded and a PIN dialog opened, and the press
		/// goes out only from the OK handler. Each click creates and subscribes a new dialog.
		/// </summary>
		private void SoundSilence_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				TheButton = CIEComms.ButtonTypeCodes.Sound_button;
				QuadeTo.UIComponents.WPF.PinCode PinCodeDialogBox = new QuadeTo.UIComponents.WPF.PinCode(TheConfig, Brushes.Transparent, "");
				PinCodeDialogBox.onOK += PinCodeDialogBox_onOK;
				PinCodeDialogBox.onCancel += PinCodeDialogBox_onCancel;
			}
		}

		private void PinCodeDialogBox_onCancel(QuadeTo.UIComponents.WPF.PinCode Sender)
		{
		}

		/// <summary>
		/// A wrong PIN does nothing: no press, no refresh. A correct one sends the remembered
		/// button and then requests the display.
		/// </summary>
		private void PinCodeDialogBox_onOK(QuadeTo.UIComponents.WPF.PinCode Sender, string PinCode)
		{
			if (TheConfig.PinCode == PinCode)
			{
				new PanelButtonPress(_TheCommsStream, TheButton);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		/// <summary>
		/// Buttons without a PIN send the press at once, then request the display so the screen
		/// changes before the next 10-tick poll.
		/// </summary>
		private void SilenceBuzzer_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Simulate the operation of the silence push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Silence_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		private void Reset_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				TheButton = CIEComms.ButtonTypeCodes.Reset_button;
				QuadeTo.UIComponents.WPF.PinCode PinCodeDialogBox = new QuadeTo.UIComponents.WPF.PinCode(TheConfig, Brushes.Transparent, "");
				PinCodeDialogBox.onOK += PinCodeDialogBox_onOK;
				PinCodeDialogBox.onCancel += PinCodeDialogBox_onCancel;
			}
		}

		/// <summary>
		/// Sends the enter button, the same press-then-refresh pattern as the other buttons.
		/// </summary>
		private void TickButton_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Push the enter key to tick the zones/devices that have changed

				// Simulate the operation of the enter push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Enter_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		/// <summary>
		/// Button1 to Button4 send up, right, down and left in that order.
		/// </summary>
		private void Button1_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Simulate the operation of the up push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Up_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		private void Button2_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Simulate the operation of the right push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Right_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		private void Button3_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Simulate the operation of the down push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Down_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		private void Button4_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Simulate the operation of the left push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Left_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		/// <summary>
		/// Function1 and Function2 send the two function buttons.
		/// </summary>
		private void Function1_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Simulate the operation of the Function_1 push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Function_1_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		private void Function2_MouseDown(object sender, MouseButtonEventArgs e)
		{
			if (null != _TheCommsStream)
			{
				// Simulate the operation of the Function_2 push button

				new PanelButtonPress(_TheCommsStream, CIEComms.ButtonTypeCodes.Function_2_button);

				// Fetch the LCD State

				new GetLCDDisplay(this, _TheCommsStream);
			}
		}

		/// <summary>
		/// Exit acts on mouse up and hands navigation to GoBack, which raises the back navigation
		/// handled above.
		/// </summary>
		private void Exit_MouseUp(object sender, MouseButtonEventArgs e)
		{
			GoBack();
		}
	}
}
