/*
 * Builds the WPF tree used to edit one device's default settings. The tree has a root header for
 * the device, then one category header for each feature the device type has, then one row per
 * setting under each category. Editable rows are drop-downs that call the matching setting's own
 * OnSelectionChanged on the passed DefaultSettings, so a pick writes into that object. Fixed rows
 * are read-only info items. When nodename names a category that applies, only that category node
 * is built and returned instead of the root. Each drop-down stores its category's Name in
 * ParentNodeName, and those names are the same strings nodename accepts.
 */
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
	public partial class Form1 : System.Windows.Window
	{
		/// <summary>
		/// Returns the root when nodename is empty, or the category node whose Name equals nodename
		/// when the device type has that feature. A non-empty nodename that matches no applicable
		/// category skips every section and returns a root with no children. Each call creates new
		/// controls. Building the input categories can also write latching values into
		/// _defsettings.
		/// </summary>
		private System.Windows.Controls.TreeViewItem BuildDefaultDeviceEditTree(CaldaTia.DefaultSettings _defsettings, string nodename = "")
		{
			// Rows collected for one category before they are turned into nodes. The order of this
			// list is the order the rows appear under the category.
			System.Collections.Generic.List<InfoStruct> infovalues = null;
			InfoStruct info = null;
			// tvi_main is the root. tvi_cat is the category being filled: each row node is added
			// to whatever tvi_cat refers to when that row is processed.
			HeaderTreeViewItem tvi_main = null;
			HeaderTreeViewItem tvi_cat = null;
			QuadeTo.UIComponents.WPF.InfoTreeViewItem tvi_info = null;
			QuadeTo.UIComponents.WPF.DropDownTreeViewItem tvi_ddi = null;
			// Set only by the device-type switch below. Each flag gates one category section,
			// except hasinput and hasoutput, which each gate two (Input1/Input2 and
			// Output1/Output2).
			bool hassounder = false;
			bool hasbeacon = false;
			bool hasdetection = false;
			bool hasinput = false;
			bool hasoutput = false;
			bool hassmartdoor = false;
			bool hasmcp = false;
			// Widths shrink by perItem pixels per level. A category header at level 2 gets 650 -
			// 2*20 = 610, and a row at level 3 gets 650 - 3*20 = 590. The root uses a fixed 600
			// instead.
			double mainWidth = 650;
			// Depth stored in each node's Tag: 1 for the root, 2 for categories, 3 for rows in the
			// first sections and 5 for smart-door and call-point rows.
			int currentlevel = 1;
			int perItem = 20;
			double newSize;
			// Only FirmwareLevel is read from this, to decide whether the input rows are offered.
			CaldaTia.CIE cie = TheProject.TheConfig.TheCIEDevice;

			// Maps the device type to feature flags. For example, DualDetectorSounderBeacon sets
			// three flags, so a full build can give up to three categories. A type with no case
			// sets no flags, and the full build returns the root alone.
			switch (_defsettings.DeviceType.Value)
			{
				case CaldaTia.DeviceTypeSettings.DualDetector:
					hasdetection = true;
					break;

				case CaldaTia.DeviceTypeSettings.DualDetectorSounder:
					hasdetection = true;
					hassounder = true;
					break;

				case CaldaTia.DeviceTypeSettings.Sounder:
					hassounder = true;
					break;

				case CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon:
					hasdetection = true;
					hassounder = true;
					hasbeacon = true;
					break;

				case CaldaTia.DeviceTypeSettings.SounderBeacon:
					hassounder = true;
					hasbeacon = true;
					break;

				case CaldaTia.DeviceTypeSettings.DualIOUnit:
					hasinput = true;
					hasoutput = true;
					break;

				case CaldaTia.DeviceTypeSettings.SmartDoor:
					hassmartdoor = true;
					break;

				case CaldaTia.DeviceTypeSettings.Callpoint:
					hasmcp = true;
					break;

				default:
					break;
			}
			// Root node. Its Text comes from MenuItemToAddorRemove, a Form1 member, and its
			// DataContext is the settings being edited.
			tvi_main = new HeaderTreeViewItem(600) { Tag = currentlevel, Text = MenuItemToAddorRemove.Description, Name = "DeviceName", DataContext = _defsettings };
			// The detection section fills this list.
			infovalues = new System.Collections.Generic.List<InfoStruct>();

			currentlevel = 2;
			newSize = currentlevel * perItem; //level one will be 2 * 20, so 40 pixels
			// The gate used by every section: it runs for a full build (empty nodename) or when
			// nodename names this section, and only if the device has the feature. The
			// non-short-circuit & evaluates both sides but gives the same result as && here.
			if ((nodename == "" || nodename == "Detection_Options") & (hasdetection))
			{
				tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = currentlevel, Text = QuadeTo.Properties.Resources.Device_Edit_016, Name = "Detection_Options", DataContext = _defsettings };
				// First row is the detection type itself. Its choices are every DetectionTypes
				// description, and GetChoice picks the entry matching the stored value. OnChange
				// is the setting's own handler, so choosing a new type updates
				// _defsettings.DetectionType.
				info = new InfoStruct() { Name = "Detection_Type", Property = QuadeTo.Properties.Resources.Device_Edit_016a, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.DetectionTypes>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.DetectionTypes>.GetChoice(_defsettings.DetectionType.Value) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.DetectionType.OnSelectionChanged);
				infovalues.Add(info);

				// Two switches run one after the other so the rows come out in the order type,
				// smoke, heat. OpticalOnly gets only an editable smoke row. SmokeOnly adds a
				// read-only heat row marked not in use. SmokeAndHeat gets an editable smoke row.
				switch (_defsettings.DetectionType.Value)
				{
					case CaldaTia.DetectionTypes.OpticalOnly:
					case CaldaTia.DetectionTypes.SmokeOnly:
					case CaldaTia.DetectionTypes.SmokeAndHeat:
						// The smoke row is editable for these three types. Its choices come from
						// SmokeSettings and are bound to _defsettings.SmokeSetting.
						info = new InfoStruct() { Name = "Smoke_Sensitivity", Property = QuadeTo.Properties.Resources.Device_Edit_017, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.SmokeSettings>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.SmokeSettings>.GetChoice(_defsettings.SmokeSetting.Value) };
						info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.SmokeSetting.OnSelectionChanged);
						infovalues.Add(info);

						// Only SmokeOnly gets the read-only heat row here. SmokeAndHeat gets its
						// editable heat row from the next switch.
						if (_defsettings.DetectionType.Value == CaldaTia.DetectionTypes.SmokeOnly)
						{
							info = new InfoStruct() { Name = "Heat_Sensitivity", Property = QuadeTo.Properties.Resources.Device_Edit_018, Value = QuadeTo.Properties.Resources.SystemOptions_NotInUse, CanEdit = false };
							infovalues.Add(info);
						}
						break;

					default:
						break;
				}
				// HeatOnly adds a read-only smoke row first and then an editable heat row, so it
				// still has three rows. SmokeAndHeat adds only the editable heat row, giving type,
				// smoke and heat, all editable. Any other detection type ends with just the type
				// row.
				switch (_defsettings.DetectionType.Value)
				{
					case CaldaTia.DetectionTypes.HeatOnly:
					case CaldaTia.DetectionTypes.SmokeAndHeat:
						if (_defsettings.DetectionType.Value == CaldaTia.DetectionTypes.HeatOnly)
						{
							info = new InfoStruct() { Name = "Smoke_Sensitivity", Property = QuadeTo.Properties.Resources.Device_Edit_017, Value = QuadeTo.Properties.Resources.SystemOptions_NotInUse, CanEdit = false };
							infovalues.Add(info);
						}
						info = new InfoStruct() { Name = "Heat_Sensitivity", Property = QuadeTo.Properties.Resources.Device_Edit_018, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.HeatSettings>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.HeatSettings>.GetChoice(_defsettings.HeatSetting.Value) };
						info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.HeatSetting.OnSelectionChanged);
						infovalues.Add(info);
						break;

					default:
						break;
				}
				// Rows sit one level deeper: Tag 3, width 650 - 60 = 590.
				currentlevel = 3;
				newSize = currentlevel * perItem; //level two will be 3 * 20, so 60 pixels
				// Turns each collected row into a node. CanEdit rows become drop-downs with
				// choices; the rest become info items showing their fixed Value text.
				foreach (InfoStruct infovalue in infovalues)
				{
					if (infovalue.CanEdit)
					{
						// Each drop-down gets a new DefaultSettings constructed from _defsettings,
						// plus its level in Tag.
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel, Defaults = new CaldaTia.DefaultSettings(_defsettings) };
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						// A pick in the drop-down runs the row's OnChange, which is the bound
						// setting's handler. Node changes from every drop-down in this method go
						// to the one shared DDItem_OnNodeChanged.
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						// The category's Name, here "Detection_Options", is the same value this
						// method accepts as nodename to build just this category.
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// A targeted build returns the category alone and skips all later sections.
				// Otherwise the category is attached to the root and building continues.
				if (nodename == "Detection_Options")
				{
					return tvi_cat;
				}
				else if (tvi_cat != null)
				{
					tvi_main.Items.Add(tvi_cat);
				}
			}
			// The detection section left newSize at 60, so it is set back to 40 before the next
			// category header is sized.
			currentlevel = 2;
			newSize = currentlevel * perItem; //level one will be 2 * 20, so 40 pixels
			if ((nodename == "" || nodename == "Sounder_Options") & (hassounder))
			{
				tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = currentlevel, Text = QuadeTo.Properties.Resources.Device_Edit_009, Name = "Sounder_Options", DataContext = _defsettings };
				// A new list, so rows from the detection section are not built again under the
				// sounder category.
				infovalues = new System.Collections.Generic.List<InfoStruct>();
				// Only beacon-capable sounders get the audible/visual type row. It comes first,
				// and its value decides which of the following rows appear.
				switch (_defsettings.DeviceType.Value)
				{
					case CaldaTia.DeviceTypeSettings.SounderBeacon:
					case CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon:
						info = new InfoStruct() { Name = "Device_Edit_013", Property = QuadeTo.Properties.Resources.Device_Edit_013, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.AudibleVisualType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.AudibleVisualType>.GetChoice(_defsettings.AudioVisualType.Value) };
						info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.AudioVisualType.OnSelectionChanged);
						infovalues.Add(info);
						break;

					default:
						break;
				}
				// Chooses sounder rows by device type. Example: DualDetectorSounder with
				// AudioVisualType SounderOnly gives four rows: volume, self sound, stand-alone
				// tone, individual delay.
				switch (_defsettings.DeviceType.Value)
				{
					case CaldaTia.DeviceTypeSettings.DualDetectorSounder:
					case CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon:
						// Combined detector sounders get sounder rows only when the audible/visual
						// type includes the sounder. With BeaconOnly, DualDetectorSounderBeacon
						// keeps just its type row and DualDetectorSounder gets an empty category.
						switch (_defsettings.AudioVisualType.Value)
						{
							case CaldaTia.AudibleVisualType.SounderOnly:
							case CaldaTia.AudibleVisualType.SounderBeacon:
								info = new InfoStruct() { Name = "Device_Edit_011", Property = QuadeTo.Properties.Resources.Device_Edit_011, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.VolumeType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.VolumeType>.GetChoice(_defsettings.SounderVolume.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.SounderVolume.OnSelectionChanged);
								infovalues.Add(info);

								// The items come from the shared enable/disable choice list, and
								// the selection is looked up through EnableDisableSettings from
								// SelfSoundMode.
								info = new InfoStruct() { Name = "Device_Edit_019", Property = QuadeTo.Properties.Resources.Device_Edit_019, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.SelfSoundMode.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.SelfSoundMode.OnSelectionChanged);
								infovalues.Add(info);

								info = new InfoStruct() { Name = "Device_Edit_020", Property = QuadeTo.Properties.Resources.Device_Edit_020, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.ToneSettings>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.ToneSettings>.GetChoice(_defsettings.StandAloneTone.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.StandAloneTone.OnSelectionChanged);
								infovalues.Add(info);

								info = new InfoStruct() { Name = "Device_Edit_012", Property = QuadeTo.Properties.Resources.Device_Edit_012, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.IndivSounderDelay.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.IndivSounderDelay.OnSelectionChanged);
								infovalues.Add(info);
								break;

							default:
								break;
						}
						break;

					// A plain sounder has no audible/visual type row, so volume and individual
					// delay are always added.
					case CaldaTia.DeviceTypeSettings.Sounder:
						info = new InfoStruct() { Name = "Device_Edit_011", Property = QuadeTo.Properties.Resources.Device_Edit_011, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.VolumeType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.VolumeType>.GetChoice(_defsettings.SounderVolume.Value) };
						info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.SounderVolume.OnSelectionChanged);
						infovalues.Add(info);

						info = new InfoStruct() { Name = "Device_Edit_012", Property = QuadeTo.Properties.Resources.Device_Edit_012, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.IndivSounderDelay.Value) };
						info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.IndivSounderDelay.OnSelectionChanged);
						infovalues.Add(info);
						break;

					// A sounder beacon gets volume, individual delay and IS3218Mode whenever its
					// audible/visual type includes the sounder, and none of them for BeaconOnly.
					case CaldaTia.DeviceTypeSettings.SounderBeacon:
						switch (_defsettings.AudioVisualType.Value)
						{
							case CaldaTia.AudibleVisualType.SounderOnly:
							case CaldaTia.AudibleVisualType.SounderBeacon:
								info = new InfoStruct() { Name = "Device_Edit_011", Property = QuadeTo.Properties.Resources.Device_Edit_011, CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.VolumeType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.VolumeType>.GetChoice(_defsettings.SounderVolume.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.SounderVolume.OnSelectionChanged);
								infovalues.Add(info);

								info = new InfoStruct() { Name = "Device_Edit_012", Property = QuadeTo.Properties.Resources.Device_Edit_012, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.IndivSounderDelay.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.IndivSounderDelay.OnSelectionChanged);
								infovalues.Add(info);

								info = new InfoStruct() { Name = "Device_Edit_054", Property = QuadeTo.Properties.Resources.Device_Edit_054, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.IS3218Mode.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.IS3218Mode.OnSelectionChanged);
								infovalues.Add(info);
								break;

							default:
								break;
						}
						break;

					default:
						break;
				}
				// Same row building as the detection section: level 3, width 590.
				currentlevel = 3;
				newSize = currentlevel * perItem; //level two will be 3 * 20, so 60 pixels
				foreach (InfoStruct infovalue in infovalues)
				{
					if (infovalue.CanEdit)
					{
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel, Defaults = new CaldaTia.DefaultSettings(_defsettings) };
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// Same return-or-attach rule, keyed on "Sounder_Options".
				if (nodename == "Sounder_Options")
				{
					return tvi_cat;
				}
				else if (tvi_cat != null)
				{
					tvi_main.Items.Add(tvi_cat);
				}

				// Restores level 2 and 40 pixels for the beacon header. When the sounder section
				// is skipped, newSize already holds 40 from the reset before it.
				currentlevel = 2;
				newSize = currentlevel * perItem; //level one will be 2 * 20, so 40 pixels
			}
			// Beacon rows need SounderBeacon or DualDetectorSounderBeacon with an audible/visual
			// type of SounderBeacon or BeaconOnly. With SounderOnly the beacon category is still
			// created and attached, but it has no rows.
			if ((nodename == "" || nodename == "Beacon_Options") & (hasbeacon))
			{
				tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = currentlevel, Text = QuadeTo.Properties.Resources.Device_Edit_014, Name = "Beacon_Options", DataContext = _defsettings };
				infovalues = new System.Collections.Generic.List<InfoStruct>();
				switch (_defsettings.DeviceType.Value)
				{
					case CaldaTia.DeviceTypeSettings.SounderBeacon:
					case CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon:
						switch (_defsettings.AudioVisualType.Value)
						{
							case CaldaTia.AudibleVisualType.SounderBeacon:
							case CaldaTia.AudibleVisualType.BeaconOnly:
								info = new InfoStruct() { Name = "Device_Edit_015", Property = QuadeTo.Properties.Resources.Device_Edit_015, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.IndivBeaconDelay.Value) };
								info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.IndivBeaconDelay.OnSelectionChanged);
								infovalues.Add(info);

								// The flash row is built in steps because its choices depend on
								// the device type through VADChoices.
								info = new InfoStruct() { Name = "Device_Edit_053", Property = QuadeTo.Properties.Resources.Device_Edit_053, CanEdit = true };
								info.ItemsSource = CaldaTia.VADSetting.VADChoices(_defsettings.DeviceType.Value);
								// For the two types admitted above, the row shows and binds
								// BeaconFlash.
								switch (_defsettings.DeviceType.Value)
								{
									case CaldaTia.DeviceTypeSettings.SounderBeacon:
									case CaldaTia.DeviceTypeSettings.DualDetectorSounderBeacon:
										info.SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.VAD>.GetChoice(_defsettings.BeaconFlash.Value);
										info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.BeaconFlash.OnSelectionChanged);
										break;

									case CaldaTia.DeviceTypeSettings.InfoSounderBeacon:
										break;

									default:
										break;
								}
								infovalues.Add(info);
								break;

							default:
								break;
						}
						break;

					default:
						break;
				}
				currentlevel = 3;
				newSize = currentlevel * perItem; //level two will be 3 * 20, so 60 pixels
				foreach (InfoStruct infovalue in infovalues)
				{
					if (infovalue.CanEdit)
					{
						// Defaults is assigned after construction here, which has the same effect
						// as setting it in the initializer as the earlier sections do.
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_ddi.Defaults = new CaldaTia.DefaultSettings(_defsettings);
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// tvi_cat was just created above, so it is attached without a null check.
				if (nodename == "Beacon_Options")
				{
					return tvi_cat;
				}
				else
				{
					tvi_main.Items.Add(tvi_cat);
				}
			}
			// From here on, each row carries a Target type. The loop turns a row whose Target is
			// HeaderTreeViewItem into the category node itself, so that header row must come
			// before its child rows in the list.
			if ((nodename == "" || nodename == "SystemOptions_Input1") & (hasinput))
			{
				infovalues = new System.Collections.Generic.List<InfoStruct>();
				currentlevel = 2;
				// The input rows are added only when the panel's FirmwareLevel compares greater
				// than or equal to FirmwareLevelType(6, 1, 0, SmartCellCIE).
				if (cie.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 1, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
				{
					info = new InfoStruct() { Tag = currentlevel, Name = "SystemOptions_Input1", Value = QuadeTo.Properties.Resources.SystemOptions_Input1, Target = typeof(HeaderTreeViewItem) };
					infovalues.Add(info);

					currentlevel = 3;
					// The input type choices come from DualIOInputChoices called with
					// FireInfoType.Fire, and the selection is bound to Input1Type.
					info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_Input1Type, Name = "PanelOptions_Input1Type", CanEdit = true, ItemsSource = CaldaTia.InputFireInfoTypeSetting.DualIOInputChoices(CaldaTia.FireInfoType.Fire), SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.InputFireInfoType>.GetChoice(_defsettings.Input1Type.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
					info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Input1Type.OnSelectionChanged);
					infovalues.Add(info);
					// Latching depends on the input type. Fire forces Latching and DoorRelease
					// forces NonLatching, and both are written into _defsettings while the tree is
					// built, then shown as read-only text. Any other type gets an editable
					// latching drop-down.
					if (_defsettings.Input1Type.Value == CaldaTia.InputFireInfoType.Fire)
					{
						_defsettings.Input1Latching.Value = CaldaTia.InputLatchingType.Latching;
						info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_NonLatching1, Name = "PanelOptions_NonLatching1", Value = _defsettings.Input1Latching.Description };
						infovalues.Add(info);
					}
					else if (_defsettings.Input1Type.Value == CaldaTia.InputFireInfoType.DoorRelease)
					{
						_defsettings.Input1Latching.Value = CaldaTia.InputLatchingType.NonLatching;
						info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_NonLatching1, Name = "PanelOptions_NonLatching1", Value = _defsettings.Input1Latching.Description };
						infovalues.Add(info);
					}
					else
					{
						info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_NonLatching1, Name = "PanelOptions_NonLatching1", CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.InputLatchingType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.InputLatchingType>.GetChoice(_defsettings.Input1Latching.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
						info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Input1Latching.OnSelectionChanged);
						infovalues.Add(info);
					}
					// The loop below tags the drop-downs and info items it creates with
					// currentlevel, which is now 2.
					currentlevel = 2;
				}
				foreach (InfoStruct infovalue in infovalues)
				{
					// Matches on the type's simple name, so any row whose Target is
					// typeof(HeaderTreeViewItem) starts a new category.
					if (infovalue.Target.Name == "HeaderTreeViewItem")
					{
						// Tag holds the boxed level stored when the row was created, and it is
						// unboxed back to int here.
						int tag = (int)infovalue.Tag;
						tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = tag, Text = infovalue.Value, Name = infovalue.Name };
					}
					else if (infovalue.CanEdit)
					{
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_ddi.Defaults = new CaldaTia.DefaultSettings(_defsettings);
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						// tvi_cat here is the header created earlier in this same loop from the
						// list's first row.
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// Same return-or-attach rule, keyed on "SystemOptions_Input1".
				if (nodename == "SystemOptions_Input1")
				{
					return tvi_cat;
				}
				else if (tvi_cat != null)
				{
					tvi_main.Items.Add(tvi_cat);
				}
			}

			// The inner hasinput test repeats the gate's condition, so it is always true inside
			// this block.
			if ((nodename == "" || nodename == "SystemOptions_Input2") & (hasinput))
			{
				if (hasinput)
				{
					// Same firmware test and row layout as Input1, bound to the Input2Type and
					// Input2Latching settings.
					if (cie.FirmwareLevel >= new CaldaTia.FirmwareLevelType(6, 1, 0, CaldaTia.PanelTypeSettings.SmartCellCIE))
					{
						info = new InfoStruct() { Tag = currentlevel, Name = "SystemOptions_Input2", Value = QuadeTo.Properties.Resources.SystemOptions_Input2, Target = typeof(HeaderTreeViewItem) };
						infovalues.Add(info);

						currentlevel = 3;
						info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_Input2Type, Name = "PanelOptions_Input2Type", CanEdit = true, ItemsSource = CaldaTia.InputFireInfoTypeSetting.DualIOInputChoices(CaldaTia.FireInfoType.Fire), SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.InputFireInfoType>.GetChoice(_defsettings.Input2Type.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
						info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Input2Type.OnSelectionChanged);
						infovalues.Add(info);
						// Same latching rule as Input1: Fire forces Latching, DoorRelease forces
						// NonLatching, and other types get an editable drop-down.
						if (_defsettings.Input2Type.Value == CaldaTia.InputFireInfoType.Fire)
						{
							_defsettings.Input2Latching.Value = CaldaTia.InputLatchingType.Latching;
							info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_NonLatching2, Name = "PanelOptions_NonLatching2", Value = _defsettings.Input2Latching.Description };
							infovalues.Add(info);
						}
						else if (_defsettings.Input2Type.Value == CaldaTia.InputFireInfoType.DoorRelease)
						{
							_defsettings.Input2Latching.Value = CaldaTia.InputLatchingType.NonLatching;
							info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_NonLatching2, Name = "PanelOptions_NonLatching2", Value = _defsettings.Input2Latching.Description };
							infovalues.Add(info);
						}
						else
						{
							info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.PanelOptions_NonLatching2, Name = "PanelOptions_NonLatching2", CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.InputLatchingType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.InputLatchingType>.GetChoice(_defsettings.Input2Latching.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
							info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Input2Latching.OnSelectionChanged);
							infovalues.Add(info);
						}
					}
					currentlevel = 2;
					foreach (InfoStruct infovalue in infovalues)
					{
						if (infovalue.Target.Name == "HeaderTreeViewItem")
						{
							int tag = (int)infovalue.Tag;
							tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = tag, Text = infovalue.Value, Name = infovalue.Name };
						}
						else if (infovalue.CanEdit)
						{
							tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
							tvi_ddi.Defaults = new CaldaTia.DefaultSettings(_defsettings);
							tvi_ddi.Property.Text = infovalue.Property;
							tvi_ddi.Name = infovalue.Name;
							tvi_ddi.ItemsSource = infovalue.ItemsSource;
							tvi_ddi.SelectedItem = infovalue.SelectedItem;
							tvi_ddi.OnSelectionChanged += infovalue.OnChange;
							tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
							tvi_ddi.ParentNodeName = tvi_cat.Name;
							tvi_cat.Items.Add(tvi_ddi);
						}
						else
						{
							tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
							tvi_info.Property.Text = infovalue.Property;
							tvi_info.Value.Text = infovalue.Value;
							tvi_info.Name = infovalue.Name;
							tvi_cat.Items.Add(tvi_info);
						}
					}
					if (nodename == "SystemOptions_Input2")
					{
						return tvi_cat;
					}
					else if (tvi_cat != null)
					{
						tvi_main.Items.Add(tvi_cat);
					}
				}
			}
			// Output1 has no firmware test. It gets a header row and then three editable rows:
			// output type (FireFaultType), off behaviour (OutputOffType) and delay
			// (enable/disable).
			if ((nodename == "" || nodename == "SystemOptions_Output1") & (hasoutput))
			{
				infovalues = new System.Collections.Generic.List<InfoStruct>();
				currentlevel = 2;
				info = new InfoStruct() { Tag = currentlevel, Name = "SystemOptions_Output1", Value = QuadeTo.Properties.Resources.SystemOptions_Output1, Target = typeof(HeaderTreeViewItem) };
				infovalues.Add(info);

				currentlevel = 3;
				info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.Device_Edit_050, Name = "PanelOptions_Output1Type", CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.FireFaultType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.FireFaultType>.GetChoice(_defsettings.Output1Type.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Output1Type.OnSelectionChanged);
				infovalues.Add(info);
				info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.Device_Edit_024, Name = "PanelOptions_OuputOff1", CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.OutputOffType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.OutputOffType>.GetChoice(_defsettings.Output1Off.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Output1Off.OnSelectionChanged);
				infovalues.Add(info);
				info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.Device_Edit_025, Name = "PanelOptions_OuputDelay1", CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.Output1Delay.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Output1Delay.OnSelectionChanged);
				infovalues.Add(info);

				// The rows built by the loop below get Tag 2 from currentlevel. The header takes
				// its Tag from the row.
				currentlevel = 2;
				foreach (InfoStruct infovalue in infovalues)
				{
					if (infovalue.Target.Name == "HeaderTreeViewItem")
					{
						int tag = (int)infovalue.Tag;
						tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = tag, Text = infovalue.Value, Name = infovalue.Name };
					}
					else if (infovalue.CanEdit)
					{
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_ddi.Defaults = new CaldaTia.DefaultSettings(_defsettings);
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// Same return-or-attach rule, keyed on "SystemOptions_Output1".
				if (nodename == "SystemOptions_Output1")
				{
					return tvi_cat;
				}
				else
				{
					tvi_main.Items.Add(tvi_cat);
				}
			}

			// Output2 mirrors Output1 with the Output2 settings. The off row uses the
			// Device_Edit_061 label.
			if ((nodename == "" || nodename == "SystemOptions_Output2") & (hasoutput))
			{
				infovalues = new System.Collections.Generic.List<InfoStruct>();
				currentlevel = 2;
				info = new InfoStruct() { Tag = currentlevel, Name = "SystemOptions_Output2", Value = QuadeTo.Properties.Resources.SystemOptions_Output2, Target = typeof(HeaderTreeViewItem) };
				infovalues.Add(info);

				currentlevel = 3;
				info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.Device_Edit_050, Name = "PanelOptions_Output2Type", CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.FireFaultType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.FireFaultType>.GetChoice(_defsettings.Output2Type.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Output2Type.OnSelectionChanged);
				infovalues.Add(info);
				info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.Device_Edit_061, Name = "PanelOptions_OuputOff2", CanEdit = true, ItemsSource = CaldaTia.BasicDescriptionLookup<CaldaTia.OutputOffType>.Choices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.OutputOffType>.GetChoice(_defsettings.Output2Off.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Output2Off.OnSelectionChanged);
				infovalues.Add(info);
				info = new InfoStruct() { Tag = currentlevel, Property = QuadeTo.Properties.Resources.Device_Edit_025, Name = "PanelOptions_OuputDelay2", CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.Output2Delay.Value), Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.Output2Delay.OnSelectionChanged);
				infovalues.Add(info);

				// currentlevel is still 3 from the row definitions, so the drop-downs built here
				// get Tag 3.
				foreach (InfoStruct infovalue in infovalues)
				{
					if (infovalue.Target.Name == "HeaderTreeViewItem")
					{
						int tag = (int)infovalue.Tag;
						tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = tag, Text = infovalue.Value, Name = infovalue.Name };
					}
					else if (infovalue.CanEdit)
					{
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_ddi.Defaults = new CaldaTia.DefaultSettings(_defsettings);
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// Same return-or-attach rule, keyed on "SystemOptions_Output2".
				if (nodename == "SystemOptions_Output2")
				{
					return tvi_cat;
				}
				else
				{
					tvi_main.Items.Add(tvi_cat);
				}
			}

			// A smart door gets a header row and then three level-5 rows: body colour, individual
			// timed release and plunger release monitor.
			if ((nodename == "" || nodename == "SmartDoor_GroupBox") & (hassmartdoor))
			{
				info = new InfoStruct() { Tag = currentlevel, Name = "SmartDoor_GroupBox", Value = QuadeTo.Properties.Resources.SmartDoor_GroupBox, Target = typeof(HeaderTreeViewItem) };
				infovalues.Add(info);
				currentlevel = 5;
				// Colour choices come from ColourChoices for a new SmartDoor. Changes go to the
				// form's BodyColourChanged instead of a setting's own handler. Value is also
				// filled, but the drop-down branch of the loop does not read it.
				info = new InfoStruct() { Tag = currentlevel, Name = "Device_Edit_049", Property = QuadeTo.Properties.Resources.Device_Edit_049, CanEdit = true, ItemsSource = CaldaTia.ColourSetting.ColourChoices(new CaldaTia.SmartDoor()), SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.Colours>.GetChoice(_defsettings.BodyColour.Value), Value = _defsettings.BodyColour.Description, Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(BodyColourChanged);
				infovalues.Add(info);
				info = new InfoStruct() { Tag = currentlevel, Name = "SmartDoor_IndivTimed", Property = QuadeTo.Properties.Resources.SmartDoor_IndivTimed, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.TimedRelease.Value), Value = _defsettings.TimedRelease.Description, Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.TimedRelease.OnSelectionChanged);
				infovalues.Add(info);
				info = new InfoStruct() { Tag = currentlevel, Name = "SmartDoor_PlungerRelease", Property = QuadeTo.Properties.Resources.SmartDoor_PlungerRelease, CanEdit = true, ItemsSource = CaldaTia.EnableDisableSetting.EnableOrDisableChoices, SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.EnableDisableSettings>.GetChoice(_defsettings.ReleaseMonitor.Value), Value = _defsettings.ReleaseMonitor.Description, Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(_defsettings.ReleaseMonitor.OnSelectionChanged);
				infovalues.Add(info);
				foreach (InfoStruct infovalue in infovalues)
				{
					if (infovalue.Target.Name == "HeaderTreeViewItem")
					{
						int tag = (int)infovalue.Tag;
						tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = tag, Text = infovalue.Value, Name = infovalue.Name };
					}
					else if (infovalue.CanEdit)
					{
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_ddi.Defaults = new CaldaTia.DefaultSettings(_defsettings);
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// Same return-or-attach rule, keyed on "SmartDoor_GroupBox".
				if (nodename == "SmartDoor_GroupBox")
				{
					return tvi_cat;
				}
				else
				{
					tvi_main.Items.Add(tvi_cat);
				}
			}
			// A call point gets a header labelled from Device_Edit_062 and a single level-5 colour
			// row.
			if ((nodename == "" || nodename == "ManualCallPoint_Options") & (hasmcp))
			{
				info = new InfoStruct() { Tag = currentlevel, Name = "ManualCallPoint_Options", Value = QuadeTo.Properties.Resources.Device_Edit_062, Target = typeof(HeaderTreeViewItem) };
				infovalues.Add(info);
				currentlevel = 5;
				// Colour choices are those ColourChoices gives for a new Callpoint. The row is
				// bound to MCPBodyColour, and changes go to BodyColourChanged like the smart-door
				// colour.
				info = new InfoStruct() { Tag = currentlevel, Name = "Device_Edit_049", Property = QuadeTo.Properties.Resources.Device_Edit_049, CanEdit = true, ItemsSource = CaldaTia.ColourSetting.ColourChoices(new CaldaTia.Callpoint()), SelectedItem = CaldaTia.BasicDescriptionLookup<CaldaTia.Colours>.GetChoice(_defsettings.MCPBodyColour.Value), Value = _defsettings.MCPBodyColour.Description, Target = typeof(QuadeTo.UIComponents.WPF.DropDownTreeViewItem) };
				info.OnChange += new System.Windows.Controls.SelectionChangedEventHandler(BodyColourChanged);
				infovalues.Add(info);
				foreach (InfoStruct infovalue in infovalues)
				{
					if (infovalue.Target.Name == "HeaderTreeViewItem")
					{
						int tag = (int)infovalue.Tag;
						tvi_cat = new HeaderTreeViewItem(mainWidth - newSize) { Tag = tag, Text = infovalue.Value, Name = infovalue.Name };
					}
					else if (infovalue.CanEdit)
					{
						tvi_ddi = new QuadeTo.UIComponents.WPF.DropDownTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_ddi.Defaults = new CaldaTia.DefaultSettings(_defsettings);
						tvi_ddi.Property.Text = infovalue.Property;
						tvi_ddi.Name = infovalue.Name;
						tvi_ddi.ItemsSource = infovalue.ItemsSource;
						tvi_ddi.SelectedItem = infovalue.SelectedItem;
						tvi_ddi.OnSelectionChanged += infovalue.OnChange;
						tvi_ddi.OnNodeChanged += DDItem_OnNodeChanged;
						tvi_ddi.ParentNodeName = tvi_cat.Name;
						tvi_cat.Items.Add(tvi_ddi);
					}
					else
					{
						tvi_info = new QuadeTo.UIComponents.WPF.InfoTreeViewItem(mainWidth - newSize) { Tag = currentlevel };
						tvi_info.Property.Text = infovalue.Property;
						tvi_info.Value.Text = infovalue.Value;
						tvi_info.Name = infovalue.Name;
						tvi_cat.Items.Add(tvi_info);
					}
				}
				// Same return-or-attach rule, keyed on "ManualCallPoint_Options".
				if (nodename == "ManualCallPoint_Options")
				{
					return tvi_cat;
				}
				else
				{
					tvi_main.Items.Add(tvi_cat);
				}
			}

			// Reached on a full build, or when nodename matched no applicable section. Categories
			// sit under the root in the fixed order the sections run: detection, sounder, beacon,
			// input 1, input 2, output 1, output 2, smart door, call point.
			return tvi_main;
		}
	}
}
