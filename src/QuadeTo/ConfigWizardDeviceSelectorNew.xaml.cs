using CaldaTia;
using QuadeTo.UIComponents;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace QuadeTo
{
	/// <summary>
	/// Logic to Create Device from Config Wizard part
	/// </summary>
	public partial class ConfigWizardDeviceSelectorNew : TELLERAWorkArea
	{
		#region Public Attributes
		/// <summary>
		/// List of All Resizeable Display items
		/// </summary>
		public List<Object> AllResizableDisplayObjects = new List<Object>();

		/// <summary>
		///Remaining DetectName and total number of detectors.
		/// </summary>
		public int RemainingDetectCount;

		/// <summary>
		/// Remaining device count and total number of devices.
		/// </summary>
		public int RemainingDeviceCount;

		/// <summary>
		/// Remaining fire count and total number of fire devices.
		/// </summary>
		public int RemainingFireCount;

		/// <summary>
		/// Remaining information and total number of info devices.
		/// </summary>
		public int RemainingInfoCount;
		#endregion

		#region Private Attributes
		/// <summary>
		/// Current Configuration
		/// </summary>
		private Configuration TheConfiguration;

		/// <summary>
		/// List of all Counters for adding devices
		/// </summary>
		private readonly List<TELLERAWizardAddDeviceNew> Counters = new List<TELLERAWizardAddDeviceNew>();

		/// <summary>
		/// List of Created Devices, to set parent device and add to configuration later.
		/// </summary>
		readonly List<TELLERABasicDevice> CreatedDevices = new List<TELLERABasicDevice>();

		/// <summary>
		/// List of Parent Devices created from list
		/// </summary>
		readonly List<TELLERABasicDevice> ParentDevices = new List<TELLERABasicDevice>();
		#endregion

		#region Constructor
		/// <summary>
		/// Default Contructor
		/// sets size of workarea to sixe of notificationarea multiplied by a certain factor.
		/// Show list of spaces available for current package, based on the package selected
		/// </summary>
		public ConfigWizardDeviceSelectorNew()
		{
			InitializeComponent();
			// Counters start at offset (50,100) and step 480 by 300, and each is drawn 480 by 300.
			// Five fit per row, at left 5, 485, 965, 1445 and 1925, with rows at top 5, 305 and
			// 605.
			RedoDisplay(50, 100, 480, 300, 480, 300);
			VB1.Width = Form1.TheForm1.NotificationArea.ActualWidth * 0.8;
			VB1.Height = Form1.TheForm1.NotificationArea.ActualHeight * 0.8;
			// Only CIE and IZM set these labels. For any other package the boxes stay empty.
			switch (Project.CurrentPackage.Package.Value)
			{
				case SoftwarePackages.CIE:
				{
					AvailableDetect.Text = Properties.Resources.ConfigWizard_DetectText;
					AvailableDevice.Text = Properties.Resources.ConfigWizard_DeviceText;
					break;
				}
				case SoftwarePackages.IZM:
				{
					AvailableDetect.Text = Properties.Resources.ConfigWizard_FireText;
					AvailableDevice.Text = Properties.Resources.ConfigWizard_InfoText;
					break;
				}
			}
		}
		#endregion

		#region Event Handling
		/// <summary>
		/// Event Handling for "Add Devices" button.
		/// Creates the device and adds it to current configuration.
		/// If an exception occurs, eay size message will be shown.
		/// </summary>
		/// <param name="Owner">MOdal Dialog for the OnClick event</param>
		/// <param name="Result">Result received from Modal Dialog OnClick</param>
		private void AddDevices_OnClick(Object Owner, ModalDialog.DialogResultValue Result)
		{
			switch (Result)
			{
				case ModalDialog.DialogResultValue.OK:
				{
					try
					{
						//Initialize remaining counters for all the device types
						RemainingFireCount = Project.CurrentPackage.MAXIMUM_FIRE_DEVICES;
						RemainingInfoCount = Project.CurrentPackage.MAXIMUM_INFO_DEVICES;
						RemainingDetectCount = Project.CurrentPackage.MAXIMUM_DETECTORS;
						RemainingDeviceCount = Project.CurrentPackage.MAXIMUM_DEVICES;

						int CurrentPackSize = RemainingDeviceCount;
						//Check if enough space to accomodate it.
						if (CreatedDevices.Count - ParentDevices.Count > (ParentDevices.Count + 1) * CurrentPackSize - ParentDevices.Count)
						{
							throw new TELLERAError(ResultCode.ERROR_NOT_ENOUGH_SLOTS);
						}
						// Each extender occupies one direct slot. So only the first N − P
						// non-extender devices stay without a parent.
						int LimitForNonRangeExtenderDevice = CurrentPackSize - ParentDevices.Count;

						//Int counter to set Parent Device
						int Counter = NumericConstant.NUMERIC_ZERO;
						//loop throuhg all data in created list
						for (int TempCounter = 0; TempCounter < CreatedDevices.Count; TempCounter++)
						{
							//Check if current object is not range extender.
							if (CreatedDevices[TempCounter].GetType() != typeof(RangeExtender))
							{
								//if current object is to be added under a range extender
								if (Counter >= LimitForNonRangeExtenderDevice)
								{
									//set the parent in accordance to new attached radio devices limit
									CreatedDevices[TempCounter].SetParentDevice(ParentDevices[(Counter - LimitForNonRangeExtenderDevice) / 32]);
								}
								//increment counter
								Counter++;
							}
							//Add Device to configuration
							TheConfiguration.AddDevice(CreatedDevices[TempCounter], NumericConstant.NUMERIC_ZERO);
						}
					}
					//Catch clause for Numbers exceeding
					catch (TELLERAError ex)
					{
						// On a range error, every created device is deleted, whether or not
						// AddDevice reached it. A slot shortage only warns, and other TELLERAError
						// codes are dropped silently.
						if (ex.ErrorCode == ResultCode.ERROR_RANGE)
						{
							new ModalDialog(Properties.Resources.Packsize_Error1 + " "+ ex.Message, Properties.Resources.Error_Text);
							//remove all created devices.
							foreach (TELLERABasicDevice TheNewDevice in CreatedDevices)
							{
								TheConfiguration.DeleteDevice(TheNewDevice, false, false);
							}
						}
						else if (ex.ErrorCode == ResultCode.ERROR_NOT_ENOUGH_SLOTS)
						{
							new ModalDialog(Properties.Resources.NoSpareRadioSlotsAddRange, Properties.Resources.WarningMessage_000);
						}
					}
				}
				break;
				default:
				// Cancel and every other result do nothing.
				case ModalDialog.DialogResultValue.Cancel:
				{
				}
				break;
			}
		}

		/// <summary>
		/// Event Handling when Forward button is clicked.
		/// Unsubscribe the button clicks for using them later with current screen.
		/// </summary>
		/// <param name="sender">Button which generates click</param>
		/// <param name="e">Mouse Value</param>
		private void Forward_Button_Click(Object sender, MouseButtonEventArgs e)
		{
			//go to forwards using existing code.
			int i = 0;
			int z = 0;
			// Both lists are rebuilt from the counters on every Forward click, so earlier clicks
			// leave no duplicates.
			CreatedDevices.Clear();
			ParentDevices.Clear();
			try
			{
				for (i = 0; i < Counters.Count; i++)
				{
					for (z = 0; z < Counters[i].DeviceCount; z++)
					{
						// Any creation failure ends the loop at the empty catch. Devices built
						// before it are kept and still get added.
						TELLERABasicDevice TheNewDevice = TELLERADeviceIcons.CreateDeviceFromIconType(Counters[i].DeviceTypeIcon, false);
						CreatedDevices.Add(TheNewDevice);
						if (TheNewDevice.GetType() == typeof(RangeExtender))
						{
							ParentDevices.Add(TheNewDevice);
						}
					}
				}
			}
			catch (Exception)
			{
			}

			// BeginInvoke queues the adding step to run after this handler returns, so it runs
			// after GoForward below. Errors from adding devices are handled inside
			// AddDevices_OnClick, not by the catch here.
			Dispatcher.BeginInvoke(new Action(() => { AddDevices_OnClick(this, ModalDialog.DialogResultValue.OK); }));
			try
			{
				// SetConfiguration subscribes these handlers. Each page visit must leave through
				// Forward or Back, or the handlers would also fire on the next page.
				Form1.TheForm1.EditorMenu.NextButton.OnSingleClick -= Forward_Button_Click;
				Form1.TheForm1.EditorMenu.HomeButton.OnSingleClick -= Forward_Button_Click;
				Form1.TheForm1.EditorMenu.PriorButton.OnSingleClick -= Back_Button_Click;
				Form1.TheForm1.UpdateEditorMenuDisplay();
				GoForward();
			}
			catch (TELLERAError ex)
			{
				if (ex.ErrorCode == ResultCode.ERROR_RANGE)
				{
					new ModalDialog(Properties.Resources.Packsize_Error1 + " " + ex.Message, Properties.Resources.Error_Text);
					//remove all created devices
					foreach (TELLERABasicDevice TheNewDevice in CreatedDevices)
					{
						TheConfiguration.DeleteDevice(TheNewDevice, false, false);
					}
				}
				else if (ex.ErrorCode == ResultCode.ERROR_NOT_ENOUGH_SLOTS)
				{
					new ModalDialog(Properties.Resources.NoSpareRadioSlotsAddRange, Properties.Resources.WarningMessage_000);
				}
			}
		}

		/// <summary>
		/// Event Handling when Back button is clicked.
		/// Unsubscribe the button clicks for using them later with current screen.
		/// </summary>
		/// <param name="sender">Button which generates click</param>
		/// <param name="e">Mouse Value</param>
		private void Back_Button_Click(Object sender, MouseButtonEventArgs e)
		{
			Form1.TheForm1.EditorMenu.NextButton.OnSingleClick -= Forward_Button_Click;
			Form1.TheForm1.EditorMenu.HomeButton.OnSingleClick -= Forward_Button_Click;
			Form1.TheForm1.EditorMenu.PriorButton.OnSingleClick -= Back_Button_Click;
			GoBack();
		}
		#endregion

		#region public Helper methods
		/// <summary>
		/// Redo by new resolution.
		/// </summary>
		/// <param name="offset_x">OFFSET X position</param>
		/// <param name="offset_y">OFFSET Y Position</param>
		/// <param name="inc_x">Increment in X information</param>
		/// <param name="inc_y">Increment in Y Information</param>
		/// <param name="rend_x">Size/2 for X coordinates</param>
		/// <param name="rend_y">Size/2 for Y coordinates</param>
		private void RedoDisplay(int offset_x, int offset_y, int inc_x, int inc_y, int rend_x, int rend_y)
		{
			List<TELLERADeviceIcons.IconType> TempList = new List<TELLERADeviceIcons.IconType>();

			int TempPosX = offset_x;
			int TempPosY = offset_y;

			// DualIOUnit yields two counters, one fire and one info, so it is chosen separately in
			// each category.
			foreach (SKU_NumberType TempSKUNumber in Form1.TheForm1.TheProject.GetUniqueValidDevices(Project.CurrentPackage.Package, true))
			{
				switch (TempSKUNumber.DeviceType.Value)
				{
				
					case DeviceTypeSettings.Callpoint:
						TempList.Add(TELLERADeviceIcons.IconType.Callpoint);
						break;
					case DeviceTypeSettings.Sounder:
						TempList.Add(TELLERADeviceIcons.IconType.Sounder);
						break;
					case DeviceTypeSettings.SounderBeacon:
						TempList.Add(TELLERADeviceIcons.IconType.SounderWithBeacon);
						break;
					case DeviceTypeSettings.DualDetector:
						TempList.Add(TELLERADeviceIcons.IconType.DualDetector);
						break;
					case DeviceTypeSettings.DualDetectorSounder:
						TempList.Add(TELLERADeviceIcons.IconType.CombinedSounderDetector);
						break;
					case DeviceTypeSettings.DualDetectorSounderBeacon:
						TempList.Add(TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon);
						break;
					case DeviceTypeSettings.DualIOUnit:
						TempList.Add(TELLERADeviceIcons.IconType.DualIOUnit);
						TempList.Add(TELLERADeviceIcons.IconType.InfoDualIOUnit);
						break;
					case DeviceTypeSettings.RangeExtender:
						TempList.Add(TELLERADeviceIcons.IconType.RangeExtender);
						break;
					case DeviceTypeSettings.InfoSingleIOUnit:
						TempList.Add(TELLERADeviceIcons.IconType.SingleInputInformationDevice);
						break;
					case DeviceTypeSettings.InfoCallpoint:
						TempList.Add(TELLERADeviceIcons.IconType.InformationCallpoint);
						break;
					case DeviceTypeSettings.InfoSounderBeacon:
						TempList.Add(TELLERADeviceIcons.IconType.InformationSounderWithBeacon);
						break;
					case DeviceTypeSettings.SmartDoor:
						TempList.Add(TELLERADeviceIcons.IconType.SmartDoor);
						break;
					case DeviceTypeSettings.RemoteIndicator:
						TempList.Add(TELLERADeviceIcons.IconType.RemoteIndicator);
						break;

				}
			}
		
			// Counters are ordered by the enum value, not by the order GetUniqueValidDevices
			// returns.
			TempList.Sort(SortByIconType);
			Form1.TheForm1.ShowHideEditMenu(Visibility.Visible);

			//remove all items from canvas
			TheCanvas.Children.RemoveRange(0, TheCanvas.Children.Count);
			//go through all the possibilities
			foreach (TELLERADeviceIcons.IconType IconTypeValue in TempList)
			{
				//Don't show CIE or RangeExtender counters.
				if ((IconTypeValue != TELLERADeviceIcons.IconType.CIE) && (IconTypeValue != TELLERADeviceIcons.IconType.RangeExtender))
				{
					//Create Counter for currently selected device
					TELLERAWizardAddDeviceNew tempAD = new TELLERAWizardAddDeviceNew(this, IconTypeValue);
					//set the left positon to stagger them
					Canvas.SetLeft(tempAD, TempPosX - offset_x + 5);
					//set the top positon to stagger them
					Canvas.SetTop(tempAD, TempPosY - offset_y + 5);

					//Adjust Resizer
					tempAD.VB1.Width = rend_x;
					tempAD.VB1.Height = rend_y;

					//Add this displyaible objects to all resizeable list
					AllResizableDisplayObjects.Add(tempAD);

					TheCanvas.Children.Add(tempAD);

					// The wrap happens after the counter placed at x 1970, the fifth in the row.
					if (TempPosX >= 1600)
					{
						TempPosX = offset_x;
						TempPosY = TempPosY + inc_y;
					}
					else
					{
						TempPosX = TempPosX + inc_x;
					}
					Counters.Add(tempAD);
				}
			}
		}

		/// <summary>
		/// Set the current configuration and hook up the menu buttons
		/// </summary>
		/// <param name="RequiredProject">Required Project to set</param>
		/// <param name="RequiredConfiguration">Configuration to set</param>
		public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
		{
			TheConfiguration = RequiredConfiguration;
			UpdateCounts();
			Form1.TheForm1.EditorMenu.HomeButton.IsEnabled = true;
			Form1.TheForm1.EditorMenu.HomeButton.Colour = MenuStructure.RedButtonColour;
			Form1.TheForm1.EditorMenu.PriorButton.text = Properties.Resources.Page_PanelGeneral;
			Form1.TheForm1.EditorMenu.NextButton.text = Properties.Resources.DeviceEdit_Current;
			Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.Page_PanelGeneral;
			Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.DeviceEdit_Current;
			// The panel page's prior/home/next would also run on these buttons.
			Form1.TheForm1.ClearAllGotos();
			Form1.TheForm1.EditorMenu.NextButton.OnSingleClick += Forward_Button_Click;
			Form1.TheForm1.EditorMenu.HomeButton.OnSingleClick += Forward_Button_Click;
			Form1.TheForm1.EditorMenu.PriorButton.OnSingleClick += Back_Button_Click;
		}

		/// <summary>
		/// Event for setting menu display
		/// </summary>
		public override event MenuDelegate OnMenuEvent;
		#endregion

		#region Other Helper Methods
		/// <summary>
		/// Update the total remaining count watcher for all types of devices.
		/// </summary>
		public void UpdateCounts()
		{
			//Set the package details for the device type
			RemainingDetectCount = Project.CurrentPackage.MAXIMUM_DETECTORS;
			RemainingDeviceCount = Project.CurrentPackage.MAXIMUM_DEVICES;
			RemainingFireCount = Project.CurrentPackage.MAXIMUM_FIRE_DEVICES;
			RemainingInfoCount = Project.CurrentPackage.MAXIMUM_INFO_DEVICES;
			// Every counter draws from the device pool and from its category: fire, detector plus
			// fire, or info. A pool is reduced only while it is still positive and is clamped to
			// zero afterwards. For example, a maximum of 10 with counts 6 and 7 goes 10 → 4 → −3 →
			// 0.
			for (int TempCount = NumericConstant.NUMERIC_ZERO; TempCount < Counters.Count; TempCount++)
			{
				switch (Counters[TempCount].DeviceTypeIcon)
				{
					default:
						break;
					case TELLERADeviceIcons.IconType.Callpoint:
					case TELLERADeviceIcons.IconType.Sounder:
					case TELLERADeviceIcons.IconType.SounderWithBeacon:
					case TELLERADeviceIcons.IconType.DualIOUnit:
					case TELLERADeviceIcons.IconType.RemoteIndicator:
					case TELLERADeviceIcons.IconType.SmartDoor:
					{
						if (RemainingDeviceCount > NumericConstant.NUMERIC_ZERO)
							RemainingDeviceCount -= Counters[TempCount].DeviceCount;
						if (RemainingFireCount > NumericConstant.NUMERIC_ZERO)
							RemainingFireCount -= Counters[TempCount].DeviceCount;
					}
					break;
					case TELLERADeviceIcons.IconType.DualDetector:
					case TELLERADeviceIcons.IconType.CombinedSounderDetector:
					case TELLERADeviceIcons.IconType.CombinedSounderDetectorBeacon:
					{
						if (RemainingDeviceCount > NumericConstant.NUMERIC_ZERO)
							RemainingDeviceCount -= Counters[TempCount].DeviceCount;
						if (RemainingDetectCount > NumericConstant.NUMERIC_ZERO)
							RemainingDetectCount -= Counters[TempCount].DeviceCount;
						if (RemainingFireCount > NumericConstant.NUMERIC_ZERO)
							RemainingFireCount -= Counters[TempCount].DeviceCount;
					}
					break;
					case TELLERADeviceIcons.IconType.InformationCallpoint:
					case TELLERADeviceIcons.IconType.SingleInputInformationDevice:
					case TELLERADeviceIcons.IconType.InformationSounderWithBeacon:
					case TELLERADeviceIcons.IconType.InfoDualIOUnit:
					{
						if (RemainingDeviceCount > NumericConstant.NUMERIC_ZERO)
							RemainingDeviceCount -= Counters[TempCount].DeviceCount;
						if (RemainingInfoCount > NumericConstant.NUMERIC_ZERO)
							RemainingInfoCount -= Counters[TempCount].DeviceCount;
					}
					break;
				}
			}
			//Make sure none of values is less than zero.
			if (RemainingDeviceCount < NumericConstant.NUMERIC_ZERO)
				RemainingDeviceCount = NumericConstant.NUMERIC_ZERO;
			if (RemainingDetectCount < NumericConstant.NUMERIC_ZERO)
				RemainingDetectCount = NumericConstant.NUMERIC_ZERO;
			if (RemainingFireCount < NumericConstant.NUMERIC_ZERO)
				RemainingFireCount = NumericConstant.NUMERIC_ZERO;
			if (RemainingInfoCount < NumericConstant.NUMERIC_ZERO)
				RemainingInfoCount = NumericConstant.NUMERIC_ZERO;
			switch (Project.CurrentPackage.Package.Value)
			{
				case SoftwarePackages.CIE:
				{
					AvailableDetect.Text = Properties.Resources.ConfigWizard_DetectText + " " + RemainingDetectCount.ToString() + " / " + Project.CurrentPackage.MAXIMUM_DETECTORS.ToString();
					AvailableDevice.Text = Properties.Resources.ConfigWizard_DeviceText + " " + RemainingDeviceCount.ToString() + " / " + Project.CurrentPackage.MAXIMUM_DEVICES.ToString();
					break;
				}
				case SoftwarePackages.IZM:
				{
					AvailableDetect.Text = Properties.Resources.ConfigWizard_FireText + " " + RemainingFireCount.ToString() + " / " + Project.CurrentPackage.MAXIMUM_DEVICES.ToString();
					AvailableDevice.Text = Properties.Resources.ConfigWizard_InfoText + " " + RemainingInfoCount.ToString() + " / " + Project.CurrentPackage.MAXIMUM_INFO_DEVICES.ToString();
					break;
				}
			}
		}

		/// <summary>
		/// Sort Icons by ICon Type
		/// </summary>
		/// <param name="it1">First Icon</param>
		/// <param name="it2">Second Icon</param>
		/// <returns>Comparison Between the two Icons</returns>
		private int SortByIconType(TELLERADeviceIcons.IconType it1, TELLERADeviceIcons.IconType it2)
		{
			return it1.CompareTo(it2);
		}
		#endregion
	}
}
