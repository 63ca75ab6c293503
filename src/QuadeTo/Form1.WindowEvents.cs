/*
 * Handles the main window's events: the help browser, keyboard shortcuts, layout on resize,
 * pointer input passed on to the current view, and the overlay that shows dialogs in
 * NotificationWorkArea. Help is shown as a local HTML file, and which file depends on the current
 * view's runtime type name and its view settings. A dialog is opened by adding it to
 * NotificationWorkArea and playing the "NotificationStoryBoard" resource; when that storyboard
 * completes, the OnOpen callback runs once. If a dialog is already showing, a new one is held in
 * TheDialog and retried on a 500 ms timer. Closing plays "CloseNotificationStoryBoard" and then
 * calls HasClosedCallback, and the shared storyboard field sb is stopped and replaced on every
 * open or close.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using System.Windows.Threading;
using USBClassLibrary;
using QuadeTo.Resources;
using CaldaTia;
using Microsoft.Win32;
using QuadeTo.UIComponents.WPF;
using static QuadeTo.MenuStructure;
using SELTETIA;
using Newtonsoft.Json;
using MessageBoxResult = System.Windows.MessageBoxResult;
using Application = System.Windows.Forms.Application;
using Cursors = System.Windows.Input.Cursors;
using static QuadeTo.Configuration;
using System.Security.Policy;
using System.Reflection;
using System.Web;
using Path = System.IO.Path;
using System.Windows.Markup.Localizer;
using System.Net.NetworkInformation;
using Point = System.Windows.Point;
using System.Diagnostics.Contracts;
using System.Windows.Interop;
using System.Linq;


namespace QuadeTo
{
	/// <summary>
	/// Interaction logic for Form1.xaml
	/// </summary>
	public partial class Form1 : Window
	{
		private void HelpHomeButton_Click(object sender, RoutedEventArgs e)
		{
			String HelpIndex;
			String Filename = "";
			string filePath = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
			filePath = filePath.Replace(@"\", @"/");
			filePath = filePath.Replace(@" ", @"%20");

			HelpIndex = "file:///" + filePath + "/Help%20Files/";

			string HelpPathName = MoreTextStrings.HelpFile_Path;
			string HelpFileName = MoreTextStrings.HelpFile_MainIndex;

			Filename = HelpIndex + HelpPathName + HelpFileName;
			// Reads the WebBrowser's non-public ActiveXInstance property through reflection and
			// sets Silent on the underlying COM browser, so the hosted page does not pop up its
			// own script or error dialogs.
			object ActiveXInstance = HelpBrowser.GetType().InvokeMember("ActiveXInstance",
			BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, HelpBrowser, new object[] { });
			((dynamic)ActiveXInstance).Silent = true;

			try
			{
				Uri uri = new Uri(Filename, UriKind.RelativeOrAbsolute);
				if (uri.IsAbsoluteUri)
				{
					HelpBrowser.Navigate(uri);
					HelpBrowser.Visibility = Visibility.Visible;
					HelpGrid.Visibility = Visibility.Visible;
				}
			}
			catch (Exception ex)
			{
				// On any failure the help mode is switched off and the help panel hidden, and the
				// message box shows the exception text and the attempted path joined by "|".
				Helpers.WriteErrorLog(ex, "");
				HelpModeEnabled = false;
				HelpBrowser.Visibility = Visibility.Hidden;
				HelpGrid.Visibility = Visibility.Hidden;

				new TELLERAMessageBox(TheProject.TheConfig, ex.Message + "|" + Filename, TELLERAMessageBox.MessageBoxButtons.OK, "Help File Not Found");

			}
		}
		private void HelpCloseButton_Click(object sender, RoutedEventArgs e)
		{
			// Closing is left to ShowHelp, which this handler calls instead of hiding the panel
			// directly.
			ShowHelp();
		}
		private void Sb_ShowHelpCompleted(object sender, EventArgs e)
		{
			// Detaches itself first, so this handler runs once for each time it is attached to the
			// storyboard.
			sb_ShowHelp.Completed -= new EventHandler(Sb_ShowHelpCompleted);
			string HelpIndex;
			String Filename = "";

			string filePath = Path.GetDirectoryName(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
			filePath = filePath.Replace(@"\", @"/");
			filePath = filePath.Replace(@" ", @"%20");

			HelpIndex = "file:///" + filePath + "/Help%20Files/";

			string HelpPathName = MoreTextStrings.HelpFile_Path;
			string HelpFileName = MoreTextStrings.HelpFile_MainIndex;

			// HelpFileName already holds the main index, so any view type or sub-case not matched
			// below falls back to the main help page.
			if (HelpModeEnabled)
			{
				// Matches on the full type name as a string, so a view class renamed or moved to
				// another namespace no longer matches and falls back to the main index.
				switch (TheProject.TheConfig.CurrentView.GetType().ToString())
				{
					case "QuadeTo.TELLERAMatrixViewNew":
						// The checks run in order and the first setting that is on wins; for
						// example, with both signal and status monitors on, the signal page is
						// used.
						if (TheProject.TheConfig.ViewSettings.ShowSignalMonitor)
						{
							HelpFileName = MoreTextStrings.HelpFile_MatrixViewSignal;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowStatusMonitor)
						{
							HelpFileName = MoreTextStrings.HelpFile_MatrixViewStatus;
						}
						else
						{
							HelpFileName = MoreTextStrings.HelpFile_MatrixViewBasic;
						}
						break;
					case "QuadeTo.TELLERAPlanViewNew":
						if (TheProject.TheConfig.ViewSettings.ShowSignalMonitor)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewSignal;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowStatusMonitor)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewStatus;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowPathEstimate)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewSignalEst;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowHeatRange && TheProject.TheConfig.ViewSettings.ShowSmokeRange)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewRangeEstHeatSmoke;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowSmokeRange)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewRangeEstSmoke;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowHeatRange)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewRangeEstHeat;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowSoundRange)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewRangeEstSound;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowLightRange)
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewRangeEstLight;
						}
						else
						{
							HelpFileName = MoreTextStrings.HelpFile_PlanViewBasic;
						}
						break;

					case "QuadeTo.ConnectionCIEsWizardForm":
						HelpFileName = MoreTextStrings.HelpFile_ConnectPanel;
						break;

					case "QuadeTo.TELLERABackupPathsList":
						HelpFileName = MoreTextStrings.HelpFile_TELLERABackupPathsList;
						break;

					case "QuadeTo.TELLERAChannelScan":
						HelpFileName = MoreTextStrings.HelpFile_TELLERAChannelScan;
						break;

					case "QuadeTo.TELLERAConfigDiffTool":
						HelpFileName = MoreTextStrings.HelpFile_TELLERAConfigDiffTool;
						break;

					case "QuadeTo.TELLERAConfigTree":
						HelpFileName = MoreTextStrings.HelpFile_TELLERAConfigTree;
						break;

					case "QuadeTo.TELLERADeviceDisableEditor":
						HelpFileName = MoreTextStrings.HelpFile_TELLERADeviceDisableEditor;
						break;

					case "QuadeTo.TELLERAEstimateView":
						HelpFileName = MoreTextStrings.HelpFile_TELLERAEstimateView;
						break;

					case "QuadeTo.TELLERAEstimateViewLinkBudget":
						HelpFileName = MoreTextStrings.HelpFile_TELLERAEstimateViewLB;
						break;

					case "QuadeTo.TELLERAEventLog":
						HelpFileName = MoreTextStrings.HelpFile_EventLog;
						break;

					case "QuadeTo.TELLERANewConfigView":
						HelpFileName = MoreTextStrings.HelpFile_NewConfig;
						break;

					case "QuadeTo.TELLERANewWizardConfigView":
						HelpFileName = MoreTextStrings.HelpFile_TELLERANewWizardConfigView;
						break;

					case "QuadeTo.TELLERAPanelDisableEditor":
						HelpFileName = MoreTextStrings.HelpFile_TELLERAPanelDisableEditor;
						break;
					case "QuadeTo.TELLERAStartupView":
					case "QuadeTo.ConfigWizardDeviceSelectorNew":
						HelpFileName = MoreTextStrings.HelpFile_ConfigToolWizard;
						break;
					case "QuadeTo.TELLERAZoneDisableEditor":
						HelpFileName = MoreTextStrings.HelpFile_TELLERAZoneDisableEditor;
						break;

					case "QuadeTo.ImportPlanViewImages":
						HelpFileName = MoreTextStrings.HelpFile_ImportPlanViewImages;
						break;

					case "QuadeTo.ViewEditCIE2":
						// The page follows the name of the selected tab in the edit control; a tab
						// name not listed keeps the main index.
						ViewEditCIE2 sss = (ViewEditCIE2)TheProject.TheConfig.CurrentView;
						switch ((sss.CIEEditTabControl.SelectedItem as TabItem).Name)
						{
							case "PanelSettingsTab":
								HelpFileName = MoreTextStrings.HelpFile_PanelSettings;
								break;
							case "PanelOptionsTab":
								HelpFileName = MoreTextStrings.HelpFile_PanelOptions;
								break;
							case "SystemOptionsTab":
								HelpFileName = MoreTextStrings.HelpFile_SystemOptions;
								break;
							case "WirelessChannelsTab":
								HelpFileName = MoreTextStrings.HelpFile_WirelessChannels;
								break;
							case "ZoneOptionsTab":
								HelpFileName = MoreTextStrings.HelpFile_ZoneOptions;
								break;
							case "AccountSettingsTab":
								HelpFileName = MoreTextStrings.HelpFile_AccountSettings;
								break;
							case "UserManagementTab":
								HelpFileName = MoreTextStrings.HelpFile_UserManagement;
								break;
							case "CommunicationsTab":
								HelpFileName = MoreTextStrings.HelpFile_Communication;
								break;

						}
						break;

					case "QuadeTo.TELLERA_ProductCodeView":
						HelpFileName = MoreTextStrings.HelpFile_BOM;
						break;

					case "QuadeTo.ViewEditDevice2":
						ViewEditDevice2 kkk = (ViewEditDevice2)TheProject.TheConfig.CurrentView;
						// Picks the advanced page for the device being edited by its type; device
						// types not listed keep the main index.
						switch (kkk.TheDevice.DeviceType.Value)
						{
							case DeviceTypeSettings.Callpoint:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvCallPoint;
								break;
							case DeviceTypeSettings.Sounder:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvSounder;
								break;
							case DeviceTypeSettings.SounderBeacon:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvSounderBeacon;
								break;
							case DeviceTypeSettings.DualDetector:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvDualDetector;
								break;
							case DeviceTypeSettings.DualDetectorSounder:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvSounderDetector;
								break;
							case DeviceTypeSettings.DualDetectorSounderBeacon:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvSounderDetectorBeacon; ;
								break;
							case DeviceTypeSettings.DualIOUnit:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvDualInputOutput;
								break;
							case DeviceTypeSettings.InfoCallpoint:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvInformationCallPoint;
								break;
							case DeviceTypeSettings.InfoSingleIOUnit:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvInformationInput;
								break;
							case DeviceTypeSettings.RemoteIndicator:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvRemoteIndicator;
								break;
							case DeviceTypeSettings.SmartDoor:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvSmartDoor;
								break;
							case DeviceTypeSettings.InfoSounderBeacon:
								HelpFileName = MoreTextStrings.HelpFile_ViewEditDeviceAdvInfoSounderBeacon;
								break;
						}
						break;
					case "QuadeTo.HelpFile_UserInterfaceViewer":
						HelpFileName = MoreTextStrings.HelpFile_UserInterfaceViewer;
						break;
					case "QuadeTo.TELLERADeviceGridEditor":
						HelpFileName = MoreTextStrings.HelpFile_DeviceGridEditor;
						break;
					case "QuadeTo.TELLERAConnectionLog":
						HelpFileName = MoreTextStrings.Helpfile_ConnectionLog;
						break;
				}
				try
				{
					object ActiveXInstance = HelpBrowser.GetType().InvokeMember("ActiveXInstance",
					BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, HelpBrowser, new object[] { });
					((dynamic)ActiveXInstance).Silent = true;
					// The full path is help folder plus help subpath plus the chosen file name,
					// all appended to the file URL built above.
					Filename = HelpIndex + HelpPathName + HelpFileName;
					Uri uri = new Uri(Filename, UriKind.RelativeOrAbsolute);
					if (uri.IsAbsoluteUri)
					{
						HelpBrowser.Navigate(uri);
						HelpBrowser.Visibility = Visibility.Visible;
						HelpGrid.Visibility = Visibility.Visible;
					}

				}
				catch (Exception ex)
				{
					Helpers.WriteErrorLog(ex, "");
					HelpModeEnabled = false;
					HelpBrowser.Visibility = Visibility.Hidden;
					HelpGrid.Visibility = Visibility.Hidden;
					new TELLERAMessageBox(TheProject.TheConfig, ex.Message + "|" + Filename, TELLERAMessageBox.MessageBoxButtons.OK, "Help File Not Found");

				}
			}
			else
			{
				// With help mode off, the storyboard's completion only leaves the help panel
				// hidden.
				HelpBrowser.Visibility = Visibility.Hidden;
				HelpGrid.Visibility = Visibility.Hidden;
			}
		}
		private void Sb_UnShowHelpCompleted(object sender, EventArgs e)
		{
			HelpBrowser.Visibility = Visibility.Hidden;
			HelpGrid.Visibility = Visibility.Hidden;
		}
		private void HelpBrowser_Navigating(object sender, NavigatingCancelEventArgs e)
		{
		}

		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			//Handle basic shortcuts: deleting selected devices and saving with Ctrl+S
			if (TheProject != null)
			{
				if (TheProject.TheConfig != null)
				{
					//Handle Delete Keys
					if (e.Key == Key.Delete)
					{
						if (IsViewSystemEditPage())
						{
							//Handle deleting of the selected devices
							TheProject.TheConfig.DeleteSelectedDevices();
						}
						// Delete is marked handled whenever a project and config exist, even if
						// the view does not allow deletion, so the key goes no further.
						e.Handled = true;
					}
				}
			}

			bool isctrlpressed = ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control);

			// Marking these keys handled keeps them from reaching the default WPF handling, such
			// as focus movement or scrolling, in the window's children.
			switch (e.Key)
			{
				case Key.Escape:
					e.Handled = true;
					break;
				case Key.Up:
				case Key.PageUp:
				case Key.PageDown:
					e.Handled = true;
					break;
				case Key.Down:
				case Key.Insert:
				case Key.LeftCtrl:
				case Key.RightCtrl:
				case Key.LeftAlt:
				case Key.RightAlt:
					e.Handled = true;
					break;
				// Ctrl+S saves whatever is active, in this order: signal monitor data, then status
				// monitor data, then the event log, and otherwise the project. Only the project
				// save leaves the key unhandled.
				case Key.S:
					if (isctrlpressed && TheProject != null && TheProject.TheConfig != null)
					{
						if (TheProject.TheConfig.ViewSettings.ShowSignalMonitor)
						{
							ProcessEvent(MenuEvents.SaveSignals);
							e.Handled = true;
						}
						else if (TheProject.TheConfig.ViewSettings.ShowStatusMonitor)
						{
							ProcessEvent(MenuEvents.SaveStatus);
							e.Handled = true;
						}
						else if (CurrentView is TELLERAEventLog)
						{
							ProcessEvent(MenuEvents.SaveEventLogs);
							e.Handled = true;
						}
						else
						{
							ProcessEvent(MenuEvents.SaveProject);
						}
					}
					break;
			}

		}
		/// <summary>
		///  To determine whether the current page is allowed for new device insertion
		/// </summary>
		/// <returns></returns>
		public bool IsViewSystemEditPage()
		{
			// Compares exact types, so a subclass of the plan or matrix view does not count. It
			// returns true only when none of the seven overlay settings below is on.
			Type TheViewType = this.TheCurrentView.GetType();
			if (TheViewType == typeof(TELLERAPlanViewNew) || TheViewType == typeof(TELLERAMatrixViewNew))
			{
				if (!TheProject.TheConfig.ViewSettings.ShowPathEstimate && !TheProject.TheConfig.ViewSettings.ShowSignalMonitor &&
				!TheProject.TheConfig.ViewSettings.ShowStatusMonitor && !TheProject.TheConfig.ViewSettings.ShowLightRange && !TheProject.TheConfig.ViewSettings.ShowSoundRange &&
				!TheProject.TheConfig.ViewSettings.ShowSmokeRange && !TheProject.TheConfig.ViewSettings.ShowHeatRange)
				{
					return true;
				}
			}
			return false;
		}
		private void WorkArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Records which view the drag started in and the press position; the move handler only
			// drags while this view is still current.
			DragView = _TheCurrentView;
			WorkAreaLastPos = e.GetPosition(this);
		}
		private void WorkArea_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			DragView = null;
		}
		private void WorkArea_MouseMove(object sender, MouseEventArgs e)
		{
			double dx; double dy;
			Point WorkAreaPos = e.GetPosition(this);

			if (e.LeftButton == MouseButtonState.Pressed)
			{
				// The delta is taken from the last mouse-move position; for example, from (100,50)
				// to (104,47) gives HandleAreaDrag(4, -3). The int cast truncates, so 2.7 becomes
				// 2.
				dx = WorkAreaPos.X - WorkAreaLastPos.X;
				dy = WorkAreaPos.Y - WorkAreaLastPos.Y;
				if (_TheCurrentView != null)
				{
					// If the view changed during the drag, DragView no longer equals the current
					// view and the movement is ignored.
					if ((_TheCurrentView == DragView))
					{
						_TheCurrentView.HandleAreaDrag((int)dx, (int)dy);
					}
				}
			}
			// Updated on every move, even with no button held, so the first delta after a press is
			// small and does not jump.
			WorkAreaLastPos = WorkAreaPos;
		}

		private void WorkArea_MouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Wheel and touch manipulation are passed to the current view, if there is one; with
			// no view they do nothing.
			_TheCurrentView?.HandleMouseWheel(e);
		}

		private void Window_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			// Forces a layout pass so that the ActualWidth and ActualHeight read below reflect the
			// new window size rather than the old one.
			this.UpdateLayout();
			_workarea_width = NotificationArea.ActualWidth;
			_workarea_height = NotificationArea.ActualHeight;
			// Each logo takes a fixed share of the window width; for example, a 1400-pixel-wide
			// window gives 400 each.
			FrontScreenCityFlash.Width = this.ActualWidth / 3.5;
			FrontScreenCityBeta.Width = this.ActualWidth / 3.5;

			if (this.CurrentView is ConfigWizardDeviceSelectorNew)
			{
				ConfigWizardDeviceSelectorNew tmpcurview = (ConfigWizardDeviceSelectorNew)this.CurrentView;
				// The wizard's content box is sized to 80% of the notification area in each
				// direction.
				tmpcurview.VB1.Width = NotificationArea.ActualWidth * 0.8;
				tmpcurview.VB1.Height = NotificationArea.ActualHeight * 0.8;
				menuPanelLevel31.Visibility = Visibility.Collapsed;
				EditorMenu.Visibility = Visibility.Visible;
			}
			else if (this.CurrentView is TELLERADeviceGridEditor)
			{
				((TELLERADeviceGridEditor)this.CurrentView).Resize();
			}
			else if (this.CurrentView is TELLERAConfigTree)
			{
				((TELLERAConfigTree)this.CurrentView).Resize();
			}

			BottomMenuDock.Visibility = Visibility.Collapsed;
			BottomMenuDock.Visibility = Visibility.Visible;

			if (NotificationsViewer.IsVisible)
			{
				// The notifications panel is resized only while visible; it takes 21% of the
				// area's width and its full height.
				NotificationsViewer.Width = NotificationArea.ActualWidth * 0.21;
				NotificationsViewer.NVGrid.Width = NotificationsViewer.Width;
				NotificationsViewer.Height = NotificationArea.ActualHeight;
			}
		}

		private void About_Click(object sender, RoutedEventArgs e)
		{
		}

		/// <summary>
		/// This method shows a question's dialog
		/// </summary>
		/// <param name="UserMessage">message to be shown</param>
		/// <returns>user response</returns>
		public MessageBoxResult GetUserResponse(string UserMessage, string Heading, MessageBoxButton ButtonsToShow)
		{
			// Reset first, so a result from an earlier dialog is not returned again.
			MBResult = MessageBoxResult.None;
			// A button value not handled by the switch leaves the dialog with no buttons.
			ModalDialog.MessageBoxButtons buttons = ModalDialog.MessageBoxButtons.None;

			switch (ButtonsToShow)
			{
				case MessageBoxButton.OK:
					buttons = ModalDialog.MessageBoxButtons.OK;
					break;
				case MessageBoxButton.OKCancel:
					buttons = ModalDialog.MessageBoxButtons.OKCancel;
					break;
				case MessageBoxButton.YesNo:
					buttons = ModalDialog.MessageBoxButtons.YesNo;
					break;
				case MessageBoxButton.YesNoCancel:
					buttons = ModalDialog.MessageBoxButtons.YesNoCancel;
					break;
			}

			ModalDialog mlmd = new ModalDialog(UserMessage, buttons, Heading, Mlmd_OnClick);

			// Returns whatever Mlmd_OnClick has stored in MBResult by the time the ModalDialog
			// constructor returns; if no click has been recorded, it is still None.
			return MBResult;
		}

		void Mlmd_OnClick(ModalDialog Owner, ModalDialog.DialogResultValue Result)
		{
			switch (Result)
			{
				case ModalDialog.DialogResultValue.OK:
					MBResult = MessageBoxResult.OK;
					break;
				case ModalDialog.DialogResultValue.Yes:
					MBResult = MessageBoxResult.Yes;
					break;
				case ModalDialog.DialogResultValue.No:
					MBResult = MessageBoxResult.No;
					break;
				case ModalDialog.DialogResultValue.Cancel:
					MBResult = MessageBoxResult.Cancel;
					break;
				// Closing the dialog without choosing a button is reported as Cancel.
				case ModalDialog.DialogResultValue.Close:
					MBResult = MessageBoxResult.Cancel;
					break;
			}
		}

		private void DisplayDialogBox(System.Windows.UIElement DialogBox, OpenDialogDoneDelegate OnOpened, bool ShowOnTop)
		{
			_ShowOnTop = ShowOnTop;
			bool DoTimerStuff = _ShowOnTop;
			// Clears any earlier callback, so only the callback from this call runs when this
			// dialog finishes opening.
			OnOpen = null;
			if (OnOpened != null)
			{
				OnOpen += OnOpened;
			}
			// The licence dialog, like any call with ShowOnTop, skips the wait below and is shown
			// at once even if another dialog is already displayed.
			if (DialogBox.GetType() == typeof(GetLicenceDialog))
			{
				DoTimerStuff = true;
			}
			if (DoTimerStuff == false)
			{
				//If a dialog box is currently showing, wait then show
				if (NotificationWorkArea.Children.Count > 0)
				{
					// Only one dialog can be waiting: a second call before the timer fires
					// replaces TheDialog, and the earlier pending dialog is never shown.
					TheDialog = DialogBox;
					if (DialogTimer == null)
					{
						// A System.Timers.Timer fires on a worker thread, which is why its handler
						// goes back through the Dispatcher before touching the UI.
						DialogTimer = new Timer();
						DialogTimer.Interval = 500;
						DialogTimer.Elapsed += new ElapsedEventHandler(DialogTimer_Elapsed);
						DialogTimer.Start();
					}
					return;
				}
			}

			// Stops any opening or closing animation still running before the shared storyboard
			// field is reused.
			if (sb != null)
			{
				sb.Stop();
				sb = null;
			}

			sb = (Storyboard)this.FindResource("NotificationStoryBoard");
			sb.Begin();
			sb.Completed += new EventHandler(OnStoryboardCompleted);
			//Resize any specific dialogs
			this.NotificationWorkArea.Height = this.NotificationArea.ActualHeight * 0.75;
			this.NotificationWorkArea.Width = this.NotificationArea.ActualWidth * 0.75;
			if (this.NotificationWorkArea.Height == 0)
			{
				this.NotificationWorkArea.Height = 600;
			}
			if (this.NotificationWorkArea.Width == 0)
			{
				this.NotificationWorkArea.Width = 800;
			}

			// The dialog is added last, so it is the child that CloseNotification_Completed and
			// RemoveNotification later remove.
			NotificationWorkArea.Children.Add(DialogBox);
			if (DialogBox is ProjectBrowserNew)
			{
				ProjectBrowserNew test = (ProjectBrowserNew)DialogBox;
				// The project browser's content box is set to 80% of the dialog area just sized
				// above.
				test.VB1.Height = this.NotificationWorkArea.Height * 0.8;
				test.VB1.Width = this.NotificationWorkArea.Width * 0.8;
			}
			NotificationArea.Background = Brushes.Transparent;
		}

		/// <summary>
		/// Called when the opening Storyboard has completed
		/// </summary>
		private void OnStoryboardCompleted(Object sender, EventArgs e)
		{
			// Runs the open callback once and then clears it, so later completions of the
			// storyboard do not call it again.
			OnOpen?.Invoke();
			OnOpen = null;
		}
		private void DialogTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			if (DialogTimer != null)
			{
				// Stop the timer
				DialogTimer.Stop();
				// The timer is stopped and disposed on its first tick, so each wait is a single
				// 500 ms delay. If the area is still busy on retry, DisplayDialogBox starts a new
				// timer.
				DialogTimer.Elapsed -= new ElapsedEventHandler(DialogTimer_Elapsed);
				DialogTimer.Dispose();
				DialogTimer = null;
				if (TheDialog != null)
				{
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						// Passes on the stored OnOpen and ShowOnTop; DisplayDialogBox clears
						// OnOpen and then adds back the callback it is given.
						DisplayDialogBox(TheDialog, OnOpen, _ShowOnTop);
					}));
				}
			}
		}


		private void ClearDialogBox(Configuration.NotificationClosedDelegate HasClosed = null)
		{
			HasClosedCallback = HasClosed;
			if (sb != null)
			{
				sb.Stop();
				sb = null;
			}

			sb = (Storyboard)this.FindResource("CloseNotificationStoryBoard");
			// Both completion handlers are removed before one is added, so only
			// CloseNotification_Completed runs from these two close paths, and it runs once.
			sb.Completed -= new EventHandler(Sb_Completed);
			sb.Completed -= new EventHandler(CloseNotification_Completed);
			sb.Completed += new EventHandler(CloseNotification_Completed);
			sb.Begin();
		}

		private void CloseNotification_Completed(Object sender, EventArgs e)
		{
			if (NotificationWorkArea.Children.Count > 0)
			{
				// Removes only the topmost (last added) dialog, after the closing animation has
				// finished.
				NotificationWorkArea.Children.RemoveAt(NotificationWorkArea.Children.Count - 1);
			}
			sb = null;
			// The closed callback always receives an empty string here.
			HasClosedCallback?.Invoke("");
		}

		private void RemoveNotification(Configuration.NotificationClosedDelegate HasClosed = null)
		{
			// Unlike ClearDialogBox, this removes the dialog at once and then plays the closing
			// animation, with Sb_Completed only firing the callback at the end.
			HasClosedCallback = HasClosed;

			if (NotificationWorkArea.Children.Count > 0)
			{
				NotificationWorkArea.Children.RemoveAt(NotificationWorkArea.Children.Count - 1);
			}
			if (sb != null)
			{
				sb.Stop();
				sb = null;
			}

			sb = (Storyboard)this.FindResource("CloseNotificationStoryBoard");
			sb.Completed -= new EventHandler(CloseNotification_Completed);
			sb.Completed -= new EventHandler(Sb_Completed);
			sb.Completed += new EventHandler(Sb_Completed);
			sb.Begin();
		}
		private void Sb_Completed(Object sender, EventArgs e)
		{
			sb = null;
			HasClosedCallback?.Invoke("");
		}
		private void ConnectButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
		}

		private void WorkArea_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
		{
			_TheCurrentView?.HandleManipulationStarting(e);
		}

		private void WorkArea_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
		{
			_TheCurrentView?.HandleManipulationDelta(e);
		}

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			//Force the arrow
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				// Queued at ContextIdle so the arrow cursor is set after pending higher-priority
				// work, such as rendering and input, has run.
				this.Cursor = Cursors.Arrow;
			}), DispatcherPriority.ContextIdle);

			//Make the Group Box Size Dynamic to the largest Text Size
			if (menuPanelLevel31 != null)
			{
				if (menuPanelLevel31.Visibility == Visibility.Visible)
				{
					// Sizes the group box to column 1's width times the number of active buttons,
					// then makes it at least the header text width plus 20; for example, 60 × 4 =
					// 240, and a 260-wide header gives 280.
					menuPanelLevel31.GBMenuLevel3.Width = menuPanelLevel31.MenuGrid.ColumnDefinitions[1].ActualWidth * menuPanelLevel31.ActiveButtonCount;
					menuPanelLevel31.GBMenuLevel3.Width = Math.Max(menuPanelLevel31.GBMenuLevel3.Width, (MeasureString(menuPanelLevel31.GBMenuLevel3.Header.ToString(), menuPanelLevel31.GBMenuLevel3).Width + 20));

				}
			}
		}
	}
}
