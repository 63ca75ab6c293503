/*
 * Keeps the CIE edit view's controls and the device and configuration objects in step for several
 * settings. These are the two panel inputs' type, zone and latching, the options tabs, the ident
 * help popup, the system clock fields and the automatic radio channels. Most handlers write
 * straight into _TheCIEDevice or _TheConfiguration and then adjust the related controls. The
 * system clock is never stored as an absolute time, only as SystemTimeOffset added to the PC's
 * local clock. The flags SystemTimeBeingEdited, SystemDateBeingEdited, SystemTimeChanged and
 * TimeError stop the periodic refresh from overwriting text the user is typing, and stop a bad
 * time from losing focus.
 */
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using TELLERA_System.TELLERA_System_Structure;
using SELTETIA;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using QuadeTo.Properties;

namespace QuadeTo
{
	public partial class ViewEditCIE2 : TELLERAWorkArea
	{
		#region Private classes

		/// <summary>
		/// Shared click handler for the eight input-type radio buttons, told apart by control name.
		/// rb_InputN_1 to _4 select Fire, Info, DoorRelease and SoundersOnly for panel input N,
		/// where N is 1 or 2. Each case sets the type, re-points the zone, rebuilds the zone combo
		/// and sets latching and the non-latching checkbox state.
		/// </summary>
		void rb_Input_Click( object sender, RoutedEventArgs e )
		{
			string name = ( (RadioButton)sender ).Name;
			switch( name )
			{
			case "rb_Input1_1":
			{
				// Clicking the type already set leaves the zone and latching as they are. The
				// break only leaves this case, so the checkbox sync after the switch still runs.
				if( _TheCIEDevice.PanelIOType1.Value == InputFireInfoType.Fire )
					break;
				_TheCIEDevice.PanelIOType1 = ( InputFireInfoType.Fire );
				// Keeps the same zone number but takes it from the zone list of the new type, so
				// zone 3 as Info becomes zone 3 as Fire. ToArray()[0] throws
				// IndexOutOfRangeException if no zone of that ID and type exists.
				_TheCIEDevice.PanelIOZone1 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == _TheCIEDevice.PanelIOZone1.ID && zn.TheType == Zone.ZoneType.Fire ).ToArray()[0];
				// The combo is disposed and set up again so that it binds to the newly chosen zone
				// object rather than the old one.
				cb_PanelIOZone1.Dispose();
				cb_PanelIOZone1.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone1, "cb_PanelIOZone1" );
				cb_PanelIOZone1.Visibility = Visibility.Visible;
				Input1ZoneLabel.Visibility = Visibility.Visible;
				NLcbInput1.IsEnabled = true;
				NLcbInput1.Opacity = 1;
				EN54_Exclaim3_2.Opacity = 1;
				// A fire input is forced to latching, and its non-latching checkbox stays enabled
				// at full opacity so the user can change it.
				_TheCIEDevice.PanelIOLatching1.Value = ( InputLatchingType.Latching );
				if( _TheCIEDevice.PanelIOLatching1.Value == InputLatchingType.NonLatching )
				{
					EN54_Exclaim3_2.Visibility = Visibility.Visible;
				}
				else
				{
					EN54_Exclaim3_2.Visibility = Visibility.Hidden;
				}
			}
				break;
			case "rb_Input1_2":
			{
				if( _TheCIEDevice.PanelIOType1.Value == InputFireInfoType.Info )
					break;
				_TheCIEDevice.PanelIOType1 = ( InputFireInfoType.Info );
				_TheCIEDevice.PanelIOZone1 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == _TheCIEDevice.PanelIOZone1.ID && zn.TheType == Zone.ZoneType.Info ).ToArray()[0];
				cb_PanelIOZone1.Dispose();
				cb_PanelIOZone1.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone1, "cb_PanelIOZone1" );
				cb_PanelIOZone1.Visibility = Visibility.Visible;
				Input1ZoneLabel.Visibility = Visibility.Visible;
				// Info inputs are forced to non-latching, and the checkbox is disabled and dimmed
				// to half opacity so the choice cannot be changed.
				_TheCIEDevice.PanelIOLatching1 = ( InputLatchingType.NonLatching );
				NLcbInput1.IsEnabled = false;
				NLcbInput1.Opacity = ( 0.5 );
				EN54_Exclaim3_2.Opacity = ( 0.5 );
				NLcbInput1.IsChecked = ( _TheCIEDevice.PanelIOLatching1.Value == InputLatchingType.NonLatching );
				EN54_Exclaim3_2.Visibility = Visibility.Hidden;
			}
				break;
			case "rb_Input1_3":
			{
				if( _TheCIEDevice.PanelIOType1.Value == InputFireInfoType.DoorRelease )
					break;
				_TheCIEDevice.PanelIOType1 = ( InputFireInfoType.DoorRelease );
				// Door release always uses fire zone 0 whatever zone was set before, and the zone
				// combo and label are hidden because no zone choice applies.
				_TheCIEDevice.PanelIOZone1 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == 0 && zn.TheType == Zone.ZoneType.Fire ).ToArray()[0];
				cb_PanelIOZone1.Dispose();
				cb_PanelIOZone1.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone1, "cb_PanelIOZone1" );
				cb_PanelIOZone1.Visibility = Visibility.Hidden;
				Input1ZoneLabel.Visibility = Visibility.Hidden;
				_TheCIEDevice.PanelIOLatching1 = ( InputLatchingType.NonLatching );
				NLcbInput1.IsEnabled = false;
				NLcbInput1.Opacity = ( 0.5 );
				EN54_Exclaim3_2.Opacity = ( 0.5 );
				NLcbInput1.IsChecked = ( _TheCIEDevice.PanelIOLatching1.Value == InputLatchingType.NonLatching );
				EN54_Exclaim3_2.Visibility = Visibility.Hidden;
			}
				break;
			case "rb_Input1_4":
			{
				if( _TheCIEDevice.PanelIOType1.Value == InputFireInfoType.SoundersOnly )
					break;
				_TheCIEDevice.PanelIOType1 = ( InputFireInfoType.SoundersOnly );
				_TheCIEDevice.PanelIOZone1 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == _TheCIEDevice.PanelIOZone1.ID && zn.TheType == Zone.ZoneType.Fire ).ToArray()[0];
				cb_PanelIOZone1.Dispose();
				cb_PanelIOZone1.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone1, "cb_PanelIOZone1" );
				cb_PanelIOZone1.Visibility = Visibility.Visible;
				Input1ZoneLabel.Visibility = Visibility.Visible;
				// Sounders-only also defaults to non-latching, but unlike Info and DoorRelease it
				// leaves the checkbox enabled and opaque.
				_TheCIEDevice.PanelIOLatching1 = ( InputLatchingType.NonLatching );
				NLcbInput1.IsEnabled = true;
				NLcbInput1.Opacity = ( 1 );
				EN54_Exclaim3_2.Opacity = ( 1 );
				NLcbInput1.IsChecked = ( _TheCIEDevice.PanelIOLatching1.Value == InputLatchingType.NonLatching );
				EN54_Exclaim3_2.Visibility = Visibility.Hidden;
			}
				break;
			// The four rb_Input2 cases repeat the input 1 logic using PanelIOType2, PanelIOZone2,
			// cb_PanelIOZone2, NLcbInput2 and EN54_Exclaim3_3.
			case "rb_Input2_1":
			{
				if( _TheCIEDevice.PanelIOType2.Value == InputFireInfoType.Fire )
					break;
				_TheCIEDevice.PanelIOType2 = ( InputFireInfoType.Fire );
				_TheCIEDevice.PanelIOZone2 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == _TheCIEDevice.PanelIOZone2.ID && zn.TheType == Zone.ZoneType.Fire ).ToArray()[0];
				cb_PanelIOZone2.Dispose();
				cb_PanelIOZone2.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone2, "cb_PanelIOZone2" );
				cb_PanelIOZone2.Visibility = Visibility.Visible;
				Input2ZoneLabel.Visibility = Visibility.Visible;
				NLcbInput2.IsEnabled = true;
				NLcbInput2.Opacity = ( 1 );
				EN54_Exclaim3_3.Opacity = ( 1 );
				_TheCIEDevice.PanelIOLatching2.Value = InputLatchingType.Latching;
				if( _TheCIEDevice.PanelIOLatching2.Value == InputLatchingType.NonLatching )
				{
					EN54_Exclaim3_3.Visibility = Visibility.Visible;
				}
				else
				{
					EN54_Exclaim3_3.Visibility = Visibility.Hidden;
				}
			}
				break;
			case "rb_Input2_2":
			{
				if( _TheCIEDevice.PanelIOType2.Value == InputFireInfoType.Info )
					break;
				_TheCIEDevice.PanelIOType2 = ( InputFireInfoType.Info );
				_TheCIEDevice.PanelIOZone2 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == _TheCIEDevice.PanelIOZone2.ID && zn.TheType == Zone.ZoneType.Info ).ToArray()[0];
				cb_PanelIOZone2.Dispose();
				cb_PanelIOZone2.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone2, "cb_PanelIOZone2" );
				cb_PanelIOZone2.Visibility = Visibility.Visible;
				Input2ZoneLabel.Visibility = Visibility.Visible;
				_TheCIEDevice.PanelIOLatching2 = ( InputLatchingType.NonLatching );
				NLcbInput2.IsEnabled = false;
				NLcbInput2.Opacity = ( 0.5 );
				EN54_Exclaim3_3.Opacity = ( 0.5 );
				NLcbInput2.IsChecked = ( _TheCIEDevice.PanelIOLatching2.Value == InputLatchingType.NonLatching );
				EN54_Exclaim3_3.Visibility = Visibility.Hidden;
			}
				break;
			case "rb_Input2_3":
			{
				if( _TheCIEDevice.PanelIOType2.Value == InputFireInfoType.DoorRelease )
					break;
				_TheCIEDevice.PanelIOType2 = ( InputFireInfoType.DoorRelease );
				_TheCIEDevice.PanelIOZone2 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == 0 && zn.TheType == Zone.ZoneType.Fire ).ToArray()[0];
				cb_PanelIOZone2.Dispose();
				cb_PanelIOZone2.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone2, "cb_PanelIOZone2" );
				cb_PanelIOZone2.Visibility = Visibility.Hidden;
				Input2ZoneLabel.Visibility = Visibility.Hidden;
				_TheCIEDevice.PanelIOLatching2 = ( InputLatchingType.NonLatching );
				NLcbInput2.IsEnabled = false;
				NLcbInput2.Opacity = ( 0.5 );
				EN54_Exclaim3_3.Opacity = ( 0.5 );
				NLcbInput2.IsChecked = ( _TheCIEDevice.PanelIOLatching2.Value == InputLatchingType.NonLatching );
				EN54_Exclaim3_3.Visibility = Visibility.Hidden;
			}
				break;
			case "rb_Input2_4":
			{
				if( _TheCIEDevice.PanelIOType2.Value == InputFireInfoType.SoundersOnly )
					break;
				_TheCIEDevice.PanelIOType2 = ( InputFireInfoType.SoundersOnly );
				_TheCIEDevice.PanelIOZone2 = _TheConfiguration.Zones.List
					.Where( zn => zn.ID == _TheCIEDevice.PanelIOZone2.ID && zn.TheType == Zone.ZoneType.Fire ).ToArray()[0];
				cb_PanelIOZone2.Dispose();
				cb_PanelIOZone2.SetupUIComponent( _TheConfiguration, _TheCIEDevice, _TheCIEDevice.PanelIOZone2, "cb_PanelIOZone2" );
				cb_PanelIOZone2.Visibility = Visibility.Visible;
				Input2ZoneLabel.Visibility = Visibility.Visible;
				_TheCIEDevice.PanelIOLatching2 = ( InputLatchingType.NonLatching );
				NLcbInput2.IsEnabled = true;
				NLcbInput2.Opacity = ( 1 );
				EN54_Exclaim3_3.Opacity = ( 1 );
				NLcbInput2.IsChecked = ( _TheCIEDevice.PanelIOLatching2.Value == InputLatchingType.NonLatching );
				EN54_Exclaim3_3.Visibility = Visibility.Hidden;
			}
				break;
			}
			// Re-syncs both checkboxes from the device whichever button was clicked: checked means
			// non-latching. Any other latching value leaves the checkbox unchanged.
			switch( _TheCIEDevice.PanelIOLatching1.Value )
			{
			case InputLatchingType.Latching:
				NLcbInput1.IsChecked = false;
				break;
			case InputLatchingType.NonLatching:
				NLcbInput1.IsChecked = true;
				break;
			}
			switch( _TheCIEDevice.PanelIOLatching2.Value )
			{
			case InputLatchingType.Latching:
				NLcbInput2.IsChecked = false;
				break;
			case InputLatchingType.NonLatching:
				NLcbInput2.IsChecked = true;
				break;
			}
		}

		/// <summary>
		/// Runs when the main tab changes and does nothing if no tab is selected. On the system
		/// options tab, it enables the alert-tone and coincidence controls according to the resound
		/// sounder mode. On the zone options tab, it focuses the grid of the active zone sub-tab.
		/// </summary>
		void CIEEditTabControl_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			var tc = (TabControl)sender;
			if( tc.SelectedItem != null )
				{
				var selectedtab = ((TabItem)tc.SelectedItem).Name;
				switch( selectedtab )
				{
				case "SystemOptionsTab":
					// Zonal and TwoStage both disable "any two" coincidence. If it was selected,
					// same-zone is checked instead. Only Global and any unlisted mode enable it.
					switch( _TheCIEDevice.ResoundSounderOperation.Value )
					{
					case SounderOperationType.Zonal:
						TwoStageLabel.IsEnabled = false;
						cb_AlertTone.IsEnabled = false;
						AlertPlayButton.IsEnabled = false;
						lbl_GlobalAnyTwo.IsEnabled = false;
						if( rb_CoincidenceAnyTwo.IsChecked == true )
						{
							rb_CoincidenceSameZone.IsChecked = true;
						}
						rb_CoincidenceAnyTwo.IsEnabled = false;
						break;
					// Two-stage also enables the alert tone selector and its play button.
					case SounderOperationType.TwoStage:
						TwoStageLabel.IsEnabled = true;
						cb_AlertTone.IsEnabled = true;
						AlertPlayButton.IsEnabled = true;
						lbl_GlobalAnyTwo.IsEnabled = false;
						if( rb_CoincidenceAnyTwo.IsChecked == true )
						{
							rb_CoincidenceSameZone.IsChecked = true;
							// With AnyTwoInAZone coincidence, the warning is shown if any fire
							// zone other than zone 0 has exactly one fire detector. The loop stops
							// at the first such zone. For example, zones 1 and 2 with 3 and 1
							// detectors show the warning when zone 2 is reached.
							if( _TheCIEDevice.Coincidence.Value == CoincidenceType.AnyTwoInAZone )
							{
									EN54_Exclaim16.Visibility = Visibility.Hidden;
								foreach( var zone in _TheConfiguration.Zones.FireList )
								{
									if( zone.ID != 0 && _TheConfiguration.GetAllFireDetectorsZone( zone ).Count == 1 )
									{
											EN54_Exclaim16.Visibility = Visibility.Visible;

											Helpers.RedToolTip(EN54_Exclaim16, Properties.Resources.CoincidenceInZoneWarning );
										break;
									}
								}
							}
							else
							{
								EN54_Exclaim16.Visibility = Visibility.Hidden;
							}
						}
						else
						{
							EN54_Exclaim16.Visibility = Visibility.Hidden;
						}
						rb_CoincidenceAnyTwo.IsEnabled = false;
						break;
					// In Global mode the warning is only cleared when coincidence is not
					// AnyTwoInAZone; otherwise its visibility is left as it was.
					case SounderOperationType.Global:
					default:
						TwoStageLabel.IsEnabled = false;
						cb_AlertTone.IsEnabled = false;
						AlertPlayButton.IsEnabled = false;
						lbl_GlobalAnyTwo.IsEnabled = true;
						rb_CoincidenceAnyTwo.IsEnabled = true;
						if( _TheCIEDevice.Coincidence.Value != CoincidenceType.AnyTwoInAZone )
						{
							EN54_Exclaim16.Visibility = Visibility.Hidden;
						}
						break;
					}
					break;
				case "ZoneOptionsTab":
					switch( TheZoneEditorControl.ZoneEditorTabset.SelectedIndex )
					{
					// Sub-tab index 1 focuses the info zone grid. Index 0 and every other index
					// focus the fire zone grid.
					case 0:
					default:
						TheZoneEditorControl.FireZoneGridView.Focus();
						break;
					case 1:
						TheZoneEditorControl.InfoZoneGridView.Focus();
						break;
					}
					break;
				}
			}
		}

		/// <summary>
		/// Chooses the ident help picture for the device type and plays the IdentHelpDisplay
		/// storyboard. IZM and VZM share one image. Any other type keeps whatever Source was
		/// already set. Marking the event handled stops the mouse-up from bubbling further.
		/// </summary>
		private void IdentHelpButton_MouseUp( object sender, MouseButtonEventArgs e )
		{
			switch( _TheCIEDevice.DeviceType.Value )
			{
				case DeviceTypeSettings.CIE:
					IdentHelpImage.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( @"pack://application:,,,/Graphics\DeviceHelpImages\SmartCell Panel Ident.png", UriKind.RelativeOrAbsolute ) );
					break;
				case DeviceTypeSettings.IZM:
					IdentHelpImage.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( @"pack://application:,,,/Graphics\DeviceHelpImages\Generic WZM Ident.png", UriKind.RelativeOrAbsolute ) );
					break;
				case DeviceTypeSettings.VZM:
					IdentHelpImage.Source = new System.Windows.Media.Imaging.BitmapImage( new Uri( @"pack://application:,,,/Graphics\DeviceHelpImages\Generic WZM Ident.png", UriKind.RelativeOrAbsolute ) );
					break;
			}
			( FindResource( "IdentHelpDisplay" ) as Storyboard ).Begin();
			e.Handled = true;
		}

		/// <summary>
		/// Any mouse-up over the tab control plays IdentHelpRemove and clears the help image.
		/// Because it is a Preview (tunnelling) event, it runs before child controls get the click.
		/// </summary>
		private void CIEEditTabControl_PreviewMouseUp( object sender, MouseButtonEventArgs e )
		{
			( FindResource( "IdentHelpRemove" ) as Storyboard ).Begin();
			if( IdentHelpImage.Source != null )
			{
				IdentHelpImage.Source = null;
			}
		}

		/// <summary>
		/// Dismisses the help popup the same way as a tab click. The null arguments are fine
		/// because the called handler reads neither.
		/// </summary>
		private void lcdLocation_MouseUp( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			CIEEditTabControl_PreviewMouseUp( null, null );
		}

		/// <summary>
		/// Refreshes the clock display only while tab index 1 is selected and a configuration is
		/// loaded. The date and time boxes are each skipped while the user is editing them, so a
		/// refresh does not replace typed input.
		/// </summary>
		void RefreshTimeAndDate()
		{
			if( ( CIEEditTabControl.SelectedIndex == 1 ) && ( _TheConfiguration != null ) )
			{
				// Shown time is the PC clock plus the stored offset. For example, 10:00 local with
				// a +1h offset displays 11:00 in both the CIE and ZM boxes.
				var currentTime = DateTime.Now + _TheConfiguration.SystemTimeOffset;
				if( SystemDateBeingEdited == false )
				{
					SystemDate.SelectedDate = currentTime;
					ZMSystemDate.SelectedDate = currentTime;
				}
				if( SystemTimeBeingEdited == false )
				{
					SystemTime.Text = String.Format( "{0:HH:mm}", currentTime );
					ZMSystemTime.Text = String.Format( "{0:HH:mm}", currentTime );
				}
			}
		}

		/// <summary>
		/// Marks the time box as being edited, which keeps RefreshTimeAndDate away from its text
		/// until the edit is committed.
		/// </summary>
		private void SystemTime_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			SystemTimeBeingEdited = true;
		}

		/// <summary>
		/// Commits the typed time when focus leaves. If parsing fails, the error is logged, the
		/// text turns red, TimeError is set and focus is pulled back to the box.
		/// SystemTimeBeingEdited stays true in that case.
		/// </summary>
		private void SystemTime_LostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			var tb = (TextBox)sender;
			try
			{
				SystemTime_Updated( tb );
				SystemTimeBeingEdited = false;
				tb.Foreground = Brushes.Black;
				TimeError = false;
			}
			catch( Exception ex )
			{
				Helpers.WriteErrorLog( ex, "");
				tb.Foreground = Brushes.Red;
				TimeError = true;
				tb.Focus();
			}
		}

		/// <summary>
		/// Applies the typed time only if a key other than Return was pressed since the last
		/// commit, so leaving the box unedited does not re-parse it. The new offset keeps the
		/// displayed date and replaces the time of day. For example, at local 10:00 with offset 0,
		/// typing 12:30 gives 12:30 − 10:00 = +2h30.
		/// </summary>
		void SystemTime_Updated( TextBox tb )
		{
			if( SystemTimeChanged == true )
			{
				var currentTime = DateTime.Now + _TheConfiguration.SystemTimeOffset;
				// DateTime.Parse throws on text it cannot read. SystemTimeChanged is then left
				// true, and both callers catch the exception.
				_TheConfiguration.SystemTimeOffset = currentTime.Date + DateTime.Parse( tb.Text ).TimeOfDay - DateTime.Now;
				SystemTimeChanged = false;
			}
		}

		/// <summary>
		/// Return commits the time the same way as losing focus, but without refocusing. Any other
		/// key only records that the text has changed.
		/// </summary>
		private void SystemTime_KeyDown( object sender, KeyEventArgs e )
		{
			var tb = (TextBox)sender;
			if( e.Key == Key.Return )
			{
				try
				{
					SystemTime_Updated( tb );
					SystemTimeBeingEdited = false;
					tb.Foreground = Brushes.Black;
					TimeError = false;
				}
				catch( Exception ex )
				{
					Helpers.WriteErrorLog( ex, "");
					tb.Foreground = Brushes.Red;
					TimeError = true;
				}
			}
			else
			{
				SystemTimeChanged = true;
			}
		}

		/// <summary>
		/// The date flags work like the time flags, but there is no error state because the
		/// DatePicker supplies the value directly.
		/// </summary>
		private void SystemDate_GotKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			SystemDateBeingEdited = true;
		}

		private void SystemDate_LostKeyboardFocus( object sender, KeyboardFocusChangedEventArgs e )
		{
			SystemDateBeingEdited = false;
		}

		/// <summary>
		/// Replaces the date part of the system clock and keeps its current time of day. For
		/// example, with offset 0 at 10:00 on the 1st, choosing the 3rd gives an offset of +2 days.
		/// A cleared (null) date leaves the offset unchanged.
		/// </summary>
		private void SystemDate_SelectedDateChanged( object sender, SelectionChangedEventArgs e )
		{
			var update = (DatePicker)sender;
			if( update.SelectedDate != null )
			{
				var currentTime = DateTime.Now + _TheConfiguration.SystemTimeOffset;
				_TheConfiguration.SystemTimeOffset = update.SelectedDate.Value.Date + currentTime.TimeOfDay - DateTime.Now;
			}
		}

		/// <summary>
		/// Both checkbox handlers record whether the CIE time is to be updated and mark the
		/// configuration as modified.
		/// </summary>
		private void UpdateViaCommsModule_Checked( object sender, System.Windows.RoutedEventArgs e )
		{
			_TheConfiguration.UpdateCIETime = true;
			_TheConfiguration.DirtyFlag = true;
		}

		private void UpdateViaCommsModule_Unchecked( object sender, System.Windows.RoutedEventArgs e )
		{
			_TheConfiguration.UpdateCIETime = false;
			_TheConfiguration.DirtyFlag = true;
		}

		#endregion

		/// <summary>
		/// While the typed time is invalid, the focus-loss event is marked handled so the error
		/// state set by the keyboard-focus handler stays in place.
		/// </summary>
		private void SystemTime_LostFocus( object sender, RoutedEventArgs e )
			{
				if( TimeError )
					e.Handled = true;
			}

		/// <summary>
		/// Regenerates the five automatic radio channels from the device ident, stores them on the
		/// device and rebuilds the five auto channel controls, then marks the configuration as
		/// modified.
		/// </summary>
		public void UpdateAutoChannels()
		{

			try
			{
				SELTETIA.Helpers.ChannelCalc2.RfChannelsType rc;
				// The ident's text form is parsed as hexadecimal into a 32-bit value, which is the
				// seed for channel generation. Text that is not hex or is too large throws and
				// ends up in the catch.
				rc = SELTETIA.Helpers.ChannelCalc2.GenerateChannels(UInt32.Parse(_TheCIEDevice.GetIdent().ToString(), System.Globalization.NumberStyles.HexNumber));
				_TheCIEDevice.SetRadioChannel(0, rc.UserRandomChannel1, ChannelSelection.Auto);
				_TheCIEDevice.SetRadioChannel(1, rc.UserRandomChannel2, ChannelSelection.Auto);
				_TheCIEDevice.SetRadioChannel(2, rc.UserRandomChannel3, ChannelSelection.Auto);
				_TheCIEDevice.SetRadioChannel(3, rc.UserRandomChannel4, ChannelSelection.Auto);
				_TheCIEDevice.SetRadioChannel(4, rc.UserRandomChannel5, ChannelSelection.Auto);

								// ChannelChanged is detached while the controls are set up again,
								// so any OnChange raised during setup does not reach it. It is
								// reattached afterwards.
								TELLERA_UI_RadioChannelA1.OnChange -= ChannelChanged;
								TELLERA_UI_RadioChannelA2.OnChange -= ChannelChanged;
								TELLERA_UI_RadioChannelA3.OnChange -= ChannelChanged;
								TELLERA_UI_RadioChannelA4.OnChange -= ChannelChanged;
								TELLERA_UI_RadioChannelA5.OnChange -= ChannelChanged;

				TELLERA_UI_RadioChannelA1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 0, ChannelSelection.Auto);
				TELLERA_UI_RadioChannelA2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 1 ,ChannelSelection.Auto);
				TELLERA_UI_RadioChannelA3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 2, ChannelSelection.Auto);
				TELLERA_UI_RadioChannelA4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 3, ChannelSelection.Auto);
				TELLERA_UI_RadioChannelA5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, 4, ChannelSelection.Auto);

				TELLERA_UI_RadioChannelA1.OnChange += ChannelChanged;
				TELLERA_UI_RadioChannelA2.OnChange += ChannelChanged;
				TELLERA_UI_RadioChannelA3.OnChange += ChannelChanged;
				TELLERA_UI_RadioChannelA4.OnChange += ChannelChanged;
				TELLERA_UI_RadioChannelA5.OnChange += ChannelChanged;

				_TheConfiguration.DirtyFlag = true;

			}
			catch (Exception ex)
			{
				// Errors are only logged. Channels already stored before the failure stay set, and
				// DirtyFlag is not raised.
				Helpers.WriteErrorLog( ex, "");
			}
		}
	}
}
