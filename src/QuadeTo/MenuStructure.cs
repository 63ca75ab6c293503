using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QuadeTo
{
    /// <summary>
    /// The menus of the main window: the top bar (level 1), the section panel (level 2, the
    /// sections of the current top item), the left action panel (level 3, the actions of the
    /// current section), the file, edit and screen menus and the device lists of the tabbed menu.
    /// Captions are the resource strings named beside each item.
    /// </summary>
    public partial class MenuStructure
    {
        /// <summary>
        /// Positions in Level1Items and Level2Items. UpdateMenuDisplay also takes a value as the
        /// menu level to redraw: SystemConfiguration the section panel, Views the action panel.
        /// </summary>
        public enum MenuLevelIndex
        {
            /// <summary>
            /// Level1Items must keep its first four entries in this order. Current_Level2 uses the
            /// same values as section positions. Every top item has at least four sections (the
            /// smallest has four), so any of these values is a valid section index.
            /// </summary>
            ConnectionSetup = 0,
            PanelConfiguration = 1,
            SystemConfiguration = 2,
            Views = 3
        }

        /// <summary>
        /// None is used by heading items that only group actions and raise nothing themselves. Its
        /// caption in MenuDictionary comes from the first such heading that is built.
        /// </summary>
        public enum MenuEvents
        {
            None, AboutTool, AddCallPoint, AddCallPointDefault, AddCallPointInfo, AddCombinedSounderDetector,
            AddCombinedSounderDetectorDefault, AddCombinedSounderDetectorWithBeacon, AddCombinedSounderDetectorWithBeaconDefault, AddDevices, AddDualDetector, AddDualDetectorDefault,
            AddDualIOUnit, AddDualIOUnitDefault, AddDualIOUnitInfo, AddInfoSounderWithBeacon, AddInformationDevice, AddRangeExtender,
            AddRemoteIndicator, AddSmartDoor, AddSmartDoorDefault, AddSounder, AddSounderDefault, AddSounderWithBeacon,
            AddSounderWithBeaconDefault, BeaconLuminosity, ChannelScan, CompareBackupPaths, CompareConfig, CompareSignals,
            CompareStatus, ConfigureFloors, ConfigureSiteData, ConnectCIE, ConnectToCIEWizard, ConnectionSetup,
            CopyNewConfig, DeleteDevice, DeselectAllDevices, DeviceDisablement, DisconnectCIE, DisconnectGPRS,
            EditArcOptions, EditDevice, EditGroups, EditZones, EmptyNewConfig, ExitDiffTool,
            ExportConfig, FetchEventLogs, FilterCallPoint, FilterCombinedSounderDetector, FilterCombinedSounderDetectorWithBeacon, FilterCombinedSounderDetectorWithRedBeacon,
            FilterConnectionEvents, FilterDualAuxiliaryOutputModule, FilterDualDetector, FilterEventLogs, FilterIOUnit, FilterInfoSounderWithBeacon,
            FilterInformationDevice, FilterRangeExtender, FilterRemoteIndicator, FilterSmartDoor, FilterSounder, FilterSounderWithBeacon,
            FilterSounderWithRedBeacon, FilterWhiteCallPoint, GetBackupPaths, GotoHome, GotoNext, GotoPrior,
            GroupDisablement, ImportConfig, ImportGraphicsImage, LoadBackupPaths, LoadConfig, LoadEventLogs,
            LoadProject, LoadSignals, LoadStatus, NewConfig, NewProject, PanelDisablement,
            PanelTest, PathEstimation, PathEstimationLinkBudget, PathEstimationNew, PrintBOMReport, PrintBackupPaths,
            PrintChanScan, PrintConfig, PrintCurrentResourceStrings, PrintDifferences, PrintEventLogs, PrintSignals,
            PrintStatus, RangeEstimation, ReadConfigFromPanel, RefreshBackupPaths, RefreshDisablementStatus, SaveBOMReport,
            SaveBackupPaths, SaveConfig, SaveConfigAs, SaveEventLogs, SavePlanView, SaveProject,
            SaveProjectAs, SaveSignals, SaveStatus, SearchForCIEs, SelectDevices, SetDST,
            SetDateFormat, SetDeviceDefaults, SetTimeDate, ShowAllUserRegistrations, ShowBOM, ShowConnectionHistory,
            ShowDetectionRange, ShowGridView, ShowHeatRange, ShowHelp, ShowIsometricView, ShowMatrixView,
            ShowMenu, ShowNotifications, ShowPlanView, ShowSmokeRange, ShowTreeView, ShowUserRegistration,
            SignalMonitor, SoundPressureLevel, StartStopChanScan, StatusMonitor, SystemConfiguration, SystemDiagnostics,
            SystemOperation, SystemSettings, TestCommand, TestLoginResults, TimeoutCIE, TimeoutCIEin1,
            ToggleCommsDiagnosticsClearLog, ToggleCommsDiagnosticsDisable, ToggleCommsDiagnosticsEnable, ToggleGraphicsImage, UpdateDailyMax, UpdateDeviceStatus,
            UpdateSignals, UpgradeCIEFirmware, UserInterfaceViewer, ViewCurrentEventStrings, ViewCurrentFirmware, ViewCurrentMoreTextStrings,
            ViewCurrentResourceStrings, ViewEventLog, WalkTest, WriteConfigToPanel, ZoneDisablement
        }

        /// <summary>
        /// Fixed RGB faces for the button states, for example 0, 90, 170 for the highlighted and
        /// selected faces.
        /// </summary>
        public static Color BlueButtonColour = Color.FromRgb(0, 90, 170);
        /// <summary>
        /// This initializer reads BlueButtonColour, so it must stay below that field. Static fields
        /// are initialised in textual order, and moved above it this would take the default Color.
        /// </summary>
        public static Color CurrentBlueButtonColour = BlueButtonColour;
        public static Color GreyButtonColour = Color.FromRgb(100, 100, 100);
        public static Color RedButtonColour = Color.FromRgb(200, 16, 46);
        public static Color LightGreyButtonColour = Color.FromRgb(200, 200, 200);

        /// <summary>
        /// The caption of each event, from the first menu item built for it.
        /// </summary>
        public static Dictionary<MenuEvents, string> MenuDictionary = new Dictionary<MenuEvents, string>();

        public partial class TELLERAMenuItem
        {
            /// <summary>
            /// Set only by the constructor in this class. Clicked returns it unchanged.
            /// </summary>
            public MenuEvents ClickedEvent { get; set; }
            public string Description;
            /// <summary>
            /// Items start enabled; the diagnostics items are greyed out by clearing this.
            /// </summary>
            public bool Enabled { get; set; } = true;
            public BitmapImage Image;
            /// <summary>
            /// The panel that shows the actions of a section: MenuPanelLevel3Standard or the
            /// tabbed menu.
            /// </summary>
            public Type MenuType;
            /// <summary>
            /// Null, never an empty array, when the item has no children. Item and the direct
            /// constructor calls both leave it null.
            /// </summary>
            internal TELLERAMenuItem[] SubItems;

            // The button faces are drawn on first use, once the application's resources exist.
            public BitmapImage TheButton { get { if (_TheButton == null) Draw(GreyButtonColour, ref _TheButton); return _TheButton; } }
            /// <summary>
            /// CurrentBlueButtonColour is read only when this face is first drawn. Changing it
            /// later leaves faces already cached on existing items as they were.
            /// </summary>
            public BitmapImage TheSelectedButton { get { if (_TheSelectedButton == null) Draw(CurrentBlueButtonColour, ref _TheSelectedButton); return _TheSelectedButton; } }
            public BitmapImage TheDepressedButton { get { if (_TheDepressedButton == null) Draw(GreyButtonColour, ref _TheDepressedButton); return _TheDepressedButton; } }
            public BitmapImage TheHighLiteButton { get { if (_TheHighLiteButton == null) Draw(BlueButtonColour, ref _TheHighLiteButton); return _TheHighLiteButton; } }
            public BitmapImage TheHighLitedSelectedButton { get { if (_TheHighLitedSelectedButton == null) Draw(BlueButtonColour, ref _TheHighLitedSelectedButton); return _TheHighLitedSelectedButton; } }
            public BitmapImage TheGreyedOutButton { get { if (_TheGreyedOutButton == null) Draw(LightGreyButtonColour, ref _TheGreyedOutButton); return _TheGreyedOutButton; } }
            /// <summary>
            /// Each face is drawn at most once per item and then reused, even where two faces share
            /// a colour.
            /// </summary>
            private BitmapImage _TheButton, _TheSelectedButton, _TheDepressedButton, _TheHighLiteButton, _TheHighLitedSelectedButton, _TheGreyedOutButton;

            /// <summary>
            /// Receives the field by reference so the drawn face is stored in the item's own cache.
            /// </summary>
            partial void Draw(Color Colour, ref BitmapImage Face);

            /// <summary>
            /// Only the first item built for an event puts its caption into MenuDictionary. Later
            /// items keep their own Description, but the dictionary entry stays. The dictionary is
            /// static, so a second MenuStructure or a later culture change does not replace
            /// captions already recorded.
            /// </summary>
            public TELLERAMenuItem(MenuEvents clickedEvent, string description, Type menuType = null, TELLERAMenuItem[] subItems = null)
            {
                ClickedEvent = clickedEvent;
                Description = description;
                MenuType = menuType;
                SubItems = subItems;
                if (!MenuDictionary.ContainsKey(clickedEvent))
                    MenuDictionary.Add(clickedEvent, description);
            }

            /// <summary>
            /// Returns the event fixed at construction. Nothing in this class changes it
            /// afterwards.
            /// </summary>
            public MenuEvents Clicked()
            {
                return ClickedEvent;
            }

            /// <summary>
            /// One image for all items. It is loaded from the application's pack resources on the
            /// first GetImage call and cached in the static field from then on.
            /// </summary>
            public static class Img_Button1
            {
                public static BitmapImage TheImage;

                public static BitmapImage GetImage()
                {
                    if (TheImage == null)
                        TheImage = new BitmapImage(new Uri("pack://application:,,,/graphics\\Buttons\\button1.png"));
                    return TheImage;
                }
            }

            public static class Img_Button1_overlay1
            {
                public static BitmapImage TheImage;

                public static BitmapImage GetImage()
                {
                    if (TheImage == null)
                        TheImage = new BitmapImage(new Uri("pack://application:,,,/graphics\\Buttons\\button1_overlay1.png"));
                    return TheImage;
                }
            }

            public static class Img_Button2
            {
                public static BitmapImage TheImage;

                public static BitmapImage GetImage()
                {
                    if (TheImage == null)
                        TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2.png"));
                    return TheImage;
                }
            }

            public static class Img_Button2_overlay1
            {
                public static BitmapImage TheImage;

                public static BitmapImage GetImage()
                {
                    if (TheImage == null)
                        TheImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Buttons/button2_overlay1.png"));
                    return TheImage;
                }
            }
        }

        /// <summary>
        /// ResourceManager returns null for an unknown key, so a missing key gives a null caption
        /// rather than an exception. When Culture is null the current UI culture is used.
        /// </summary>
        private static string Text(string key)
        {
            return Properties.Resources.ResourceManager.GetString(key, Properties.Resources.Culture);
        }

        /// <summary>
        /// With no sub-items this passes null rather than an empty array, so callers test SubItems
        /// and Level3Items for null.
        /// </summary>
        private static TELLERAMenuItem Item(MenuEvents ev, string key, params TELLERAMenuItem[] subItems)
        {
            return new TELLERAMenuItem(ev, Text(key), null, subItems.Length > 0 ? subItems : null);
        }

        /// <summary>
        /// Sets which panel shows the actions of each section.
        /// </summary>
        partial void SetPanelTypes();

        // The device lists of the tabbed menu, one per tab, made anew for each setup: adding a favourite
        // rewrites the item it is given to its Default event, which the device tab must not keep.
        // Then the favourites tab.
        public static List<TELLERAMenuItem> AllFireDevicesMenuItems => new List<TELLERAMenuItem>
        {
            Item(MenuEvents.AddCallPoint, "MenuItem_Callpoint"),
            Item(MenuEvents.AddSounder, "MenuItem_Sounder"),
            Item(MenuEvents.AddSounderWithBeacon, "MenuItem_SounderWithBeacon"),
            Item(MenuEvents.AddDualDetector, "MenuItem_DualDetector"),
            Item(MenuEvents.AddCombinedSounderDetector, "MenuItem_CombinedSounderDetector"),
            Item(MenuEvents.AddCombinedSounderDetectorWithBeacon, "MenuItem_CombinedSounderDetectorBeacon"),
            Item(MenuEvents.AddDualIOUnit, "MenuItem_IOunit"),
            Item(MenuEvents.AddSmartDoor, "Device_SmartDoor_Name"),
            Item(MenuEvents.AddRemoteIndicator, "Device_RemoteIndicator_Name"),
            Item(MenuEvents.AddRangeExtender, "MenuItem_RangeExtender")
        };
        /// <summary>
        /// Like the lists above, each read builds new items. A caller that changes an item only
        /// changes its own copy.
        /// </summary>
        public static List<TELLERAMenuItem> CallPointMenuItems => new List<TELLERAMenuItem>
        {
            Item(MenuEvents.AddCallPoint, "MenuItem_Callpoint"),
            Item(MenuEvents.AddCallPointInfo, "MenuItem_CallpointInput")
        };
        public static List<TELLERAMenuItem> DetectorMenuItems => new List<TELLERAMenuItem>
        {
            Item(MenuEvents.AddDualDetector, "MenuItem_DualDetector"),
            Item(MenuEvents.AddCombinedSounderDetector, "MenuItem_CombinedSounderDetector"),
            Item(MenuEvents.AddCombinedSounderDetectorWithBeacon, "MenuItem_CombinedSounderDetectorBeacon")
        };
        public static List<TELLERAMenuItem> AudioVisualMenuItems => new List<TELLERAMenuItem>
        {
            Item(MenuEvents.AddSounder, "MenuItem_Sounder"),
            Item(MenuEvents.AddSounderWithBeacon, "MenuItem_SounderWithBeacon"),
            Item(MenuEvents.AddInfoSounderWithBeacon, "MenuItem_InfoSounderWithBeacon")
        };
        public static List<TELLERAMenuItem> IOMenuItems => new List<TELLERAMenuItem>
        {
            Item(MenuEvents.AddDualIOUnit, "MenuItem_IOunit"),
            Item(MenuEvents.AddDualIOUnitInfo, "MenuItem_DualAuxiliaryOutputModule"),
            Item(MenuEvents.AddSmartDoor, "Device_SmartDoor_Name"),
            Item(MenuEvents.AddRemoteIndicator, "Device_RemoteIndicator_Name")
        };
        public static List<TELLERAMenuItem> InfoMenuItems => new List<TELLERAMenuItem>
        {
            Item(MenuEvents.AddInformationDevice, "MenuItem_InformationDevice"),
            Item(MenuEvents.AddCallPointInfo, "MenuItem_CallpointInput"),
            Item(MenuEvents.AddInfoSounderWithBeacon, "MenuItem_InfoSounderWithBeacon"),
            Item(MenuEvents.AddDualIOUnitInfo, "MenuItem_DualAuxiliaryOutputModule")
        };
        /// <summary>
        /// Unlike the device lists, this is one shared list that lasts for the life of the
        /// application.
        /// </summary>
        public static List<TELLERAMenuItem> FavoriteMenuItems = new List<TELLERAMenuItem>();

        /// <summary>
        /// The device filter buttons, in the order of the filter panel's buttons.
        /// </summary>
        public static List<TELLERAMenuItem> DeviceFilterMenuItems()
        {
            // New items on every call. The order must match the filter panel's buttons, which are
            // matched to these items by position.
            return new List<TELLERAMenuItem>
            {
                Item(MenuEvents.FilterCallPoint, "MenuItem_Callpoint"),
                Item(MenuEvents.FilterSounder, "MenuItem_Sounder"),
                Item(MenuEvents.FilterSounderWithBeacon, "MenuItem_SounderWithBeacon"),
                Item(MenuEvents.FilterDualDetector, "MenuItem_DualDetector"),
                Item(MenuEvents.FilterCombinedSounderDetector, "MenuItem_CombinedSounderDetector"),
                Item(MenuEvents.FilterCombinedSounderDetectorWithBeacon, "MenuItem_CombinedSounderDetectorBeacon"),
                Item(MenuEvents.FilterIOUnit, "MenuItem_IOunit"),
                Item(MenuEvents.FilterDualAuxiliaryOutputModule, "MenuItem_DualAuxiliaryOutputModule"),
                Item(MenuEvents.FilterWhiteCallPoint, "MenuItem_CallpointInput"),
                Item(MenuEvents.FilterInformationDevice, "MenuItem_InformationDevice"),
                Item(MenuEvents.FilterInfoSounderWithBeacon, "MenuItem_InfoSounderWithBeacon"),
                Item(MenuEvents.FilterRangeExtender, "MenuItem_RangeExtender")
            };
        }

        public TELLERAMenuItem[] Level1Items;
        public TELLERAMenuItem[] FileMenuItems;
        public TELLERAMenuItem[] EditMenuItems;
        public TELLERAMenuItem[] InitialScreenMenuItems;
        public TELLERAMenuItem[] ScreenMenuItems;
        // The items that need the panel's application running; they are greyed out while the
        // panel is in its boot loader.
        public TELLERAMenuItem[] DiagnosticsMenuItems;
        public TELLERAMenuItem[] CommsMenuItems;
        public TELLERAMenuItem[] SysOpsMenuItems;

        /// <summary>
        /// Both levels start at position 0, the first top item and its first section.
        /// </summary>
        private MenuLevelIndex _Current_Level1 = MenuLevelIndex.ConnectionSetup;
        /// <summary>
        /// Choosing another top item starts its sections at the first one.
        /// </summary>
        public MenuLevelIndex Current_Level1
        {
            get { return _Current_Level1; }
            set
            {
                // Setting the current value again keeps the chosen section; only a real change
                // resets it.
                if (value != _Current_Level1)
                    Current_Level2 = MenuLevelIndex.ConnectionSetup;
                _Current_Level1 = value;
            }
        }
        public MenuLevelIndex Current_Level2 { get; set; } = MenuLevelIndex.ConnectionSetup;

        /// <summary>
        /// The sections of the current top item.
        /// </summary>
        public TELLERAMenuItem[] Level2Items
        {
            // Level1Items has eight entries, so Current_Level1 must be within 0 to 7. The enum
            // names only the first four.
            get { return Level1Items[(int)Current_Level1].SubItems; }
        }

        /// <summary>
        /// The actions of the current section, or null where the section has none.
        /// </summary>
        public TELLERAMenuItem[] Level3Items
        {
            // Throws when Current_Level2 is beyond the current top item's sections. No top item
            // here has fewer than four, so every MenuLevelIndex value is in range.
            get { return Level2Items[(int)Current_Level2].SubItems; }
        }

        /// <summary>
        /// Build order matters twice over. Arrays reused inside Level1Items must exist before it is
        /// built. MenuDictionary keeps the caption of whichever item for an event is built first.
        /// </summary>
        public MenuStructure()
        {
            // Built first because Level1Items places these two instances directly in the
            // Connection Setup sections. Enabling or disabling one affects both uses.
            CommsMenuItems = new TELLERAMenuItem[]
            {
                Item(MenuEvents.ReadConfigFromPanel, "SubMenuItem_UploadFromPanel"),
                Item(MenuEvents.WriteConfigToPanel, "SubMenuItem_DownloadToPanel")
            };
            // This array becomes the SubItems of the System Operation top item itself, not a copy.
            // Because it is built before Level1Items, it fixes the dictionary caption for
            // PanelDisablement as "SubMenuItem_Disablements", not the action's caption below it.
            SysOpsMenuItems = new TELLERAMenuItem[]
            {
                Item(MenuEvents.SignalMonitor, "SubMenuItem_SignalMonitoring",
                    Item(MenuEvents.UpdateSignals, "Fetching_DeviceSignals_Message"),
                    Item(MenuEvents.UpdateDailyMax, "SignalStrength_DailyMax"),
                    Item(MenuEvents.SaveSignals, "SaveFile_SignalStrength"),
                    Item(MenuEvents.LoadSignals, "OpenFile_SignalStrength"),
                    Item(MenuEvents.PrintSignals, "SignalPrintHeader"),
                    Item(MenuEvents.CompareSignals, "SubMenuItem_CompareConfiguration")),
                Item(MenuEvents.StatusMonitor, "SubMenuItem_StatusMonitoring",
                    Item(MenuEvents.UpdateDeviceStatus, "Fetching_DeviceStatus_Message"),
                    Item(MenuEvents.SaveStatus, "SaveFile_StatusLog"),
                    Item(MenuEvents.LoadStatus, "OpenFile_StatusLog"),
                    Item(MenuEvents.PrintStatus, "StatusPrintHeader"),
                    Item(MenuEvents.CompareStatus, "SubMenuItem_CompareConfiguration")),
                Item(MenuEvents.PanelDisablement, "SubMenuItem_Disablements",
                    Item(MenuEvents.PanelDisablement, "Fetching_PanelDisable_Message"),
                    Item(MenuEvents.ZoneDisablement, "PanelFireZoneDisable_Title"),
                    Item(MenuEvents.DeviceDisablement, "PanelFireDeviceDisablement_Title"),
                    Item(MenuEvents.GroupDisablement, "PanelFireGroupDisable_Title"),
                    Item(MenuEvents.RefreshDisablementStatus, "Fetching_DeviceDisable_Message")),
                Item(MenuEvents.None, "SubMenuItem_SystemTesting",
                    Item(MenuEvents.PanelTest, "SubMenuItem_SystemTesting"),
                    Item(MenuEvents.WalkTest, "SubMenuItem_Commissioning")),
                Item(MenuEvents.None, "SubMenuItem_TimeDate",
                    Item(MenuEvents.SetTimeDate, "TimeDate_TimeDate"),
                    Item(MenuEvents.SetDateFormat, "TimeDate_Format"),
                    Item(MenuEvents.SetDST, "TimeDate_DST"))
            };
            // Also used as-is as the sections of the System Diagnostics top item. Sections 0 to 4
            // have actions; the last three have none, so Level3Items is null for them.
            DiagnosticsMenuItems = new TELLERAMenuItem[]
            {
                Item(MenuEvents.ViewEventLog, "SubMenuItem_EventLogs",
                    Item(MenuEvents.FetchEventLogs, "ProgressBar_EventLog"),
                    Item(MenuEvents.FilterEventLogs, "EventLog_EventFilters"),
                    Item(MenuEvents.SaveEventLogs, "SaveFile_EventLog"),
                    Item(MenuEvents.LoadEventLogs, "OpenFile_EventLog"),
                    Item(MenuEvents.PrintEventLogs, "EventLog_Header")),
                Item(MenuEvents.GetBackupPaths, "SubMenuItem_BackupPaths",
                    Item(MenuEvents.RefreshBackupPaths, "ProgressBar_BackupPaths"),
                    Item(MenuEvents.SaveBackupPaths, "BackupPaths_Title"),
                    Item(MenuEvents.LoadBackupPaths, "OpenFile_BackupPaths"),
                    Item(MenuEvents.PrintBackupPaths, "BackupPaths_PrintHeader"),
                    Item(MenuEvents.CompareBackupPaths, "SubMenuItem_CompareConfiguration")),
                Item(MenuEvents.ChannelScan, "SubMenuItem_ChannelScan",
                    Item(MenuEvents.StartStopChanScan, "ChanScan_Start"),
                    Item(MenuEvents.PrintChanScan, "Channels_ScanReport")),
                Item(MenuEvents.ShowConnectionHistory, "SubMenuItem_ConnectionHistory",
                    Item(MenuEvents.FilterConnectionEvents, "EventLog_EventFilters")),
                Item(MenuEvents.None, "SubMenuItem_CommsDiagnostics",
                    Item(MenuEvents.ToggleCommsDiagnosticsEnable, "SubMenuItem_CommsDiagnosticsEnable"),
                    Item(MenuEvents.ToggleCommsDiagnosticsDisable, "SubMenuItem_CommsDiagnosticsDisable"),
                    Item(MenuEvents.ToggleCommsDiagnosticsClearLog, "SubMenuItem_CommsDiagnosticsClearLog")),
                Item(MenuEvents.UserInterfaceViewer, "SubMenuItem_UserInterfaceViewer"),
                Item(MenuEvents.TestCommand, "SubMenuItem_TestCommand"),
                Item(MenuEvents.TestLoginResults, "CIEWizardLogInToPanel")
            };

            // Positions 0 to 3 are the MenuLevelIndex values: Connection Setup, the project
            // explorer, System Configuration and display modes. Positions 4 and 5 reuse the SysOps
            // and Diagnostics arrays. In System Configuration, the AddDevices section is built
            // with no SubItems, so its Level3Items is null.
            Level1Items = new TELLERAMenuItem[]
            {
                new TELLERAMenuItem(MenuEvents.ConnectionSetup, Text("MainMenuItem_ConnectionSetup"), null, new TELLERAMenuItem[]
                {
                    Item(MenuEvents.ConnectCIE, "SubMenuItem_USB"),
                    Item(MenuEvents.SearchForCIEs, "SubMenuItem_IP"),
                    Item(MenuEvents.ConnectToCIEWizard, "SubMenuItem_GPRS"),
                    Item(MenuEvents.DisconnectCIE, "TopForm_ConnectedButton"),
                    CommsMenuItems[0],
                    CommsMenuItems[1]
                }),
                new TELLERAMenuItem(MenuEvents.ShowMenu, Text("MainMenuItem_ProjectExplorer"), null, new TELLERAMenuItem[]
                {
                    Item(MenuEvents.NewProject, "CreateNewProject"),
                    Item(MenuEvents.LoadProject, "LoadProjectSelect"),
                    Item(MenuEvents.SaveProject, "SaveProjectSelect"),
                    Item(MenuEvents.NewConfig, "SubMenuItem_NewConfiguration",
                        Item(MenuEvents.EmptyNewConfig, "NewConfigButton1"),
                        Item(MenuEvents.CopyNewConfig, "NewConfigButton2")),
                    Item(MenuEvents.LoadConfig, "SubMenuItem_OpenConfiguration"),
                    Item(MenuEvents.SaveConfig, "SubMenuItem_SaveConfiguration"),
                    Item(MenuEvents.SaveConfigAs, "SubMenuItem_SaveConfigurationAs"),
                    Item(MenuEvents.ImportConfig, "SubMenuItem_ImportConfig"),
                    Item(MenuEvents.ExportConfig, "SubMenuItem_ExportConfig"),
                    Item(MenuEvents.SystemSettings, "SystemSettings_Title")
                }),
                new TELLERAMenuItem(MenuEvents.SystemConfiguration, Text("MainMenuItem_SystemConfiguration"), null, new TELLERAMenuItem[]
                {
                    Item(MenuEvents.None, "MainMenuItem_ConnectionSetup",
                        Item(MenuEvents.EditArcOptions, "ARCOptions"),
                        Item(MenuEvents.ConfigureSiteData, "Account_gbLocation"),
                        Item(MenuEvents.SetDeviceDefaults, "Account_Default_Misc")),
                    new TELLERAMenuItem(MenuEvents.AddDevices, Text("SubMenuItem_AddDevice"), null),
                    Item(MenuEvents.EditZones, "SubMenuItem_EditZones"),
                    Item(MenuEvents.EditGroups, "SubMenuItem_EditGroups"),
                    Item(MenuEvents.None, "SubMenuItem_RemoveReplaceDevice",
                        Item(MenuEvents.SelectDevices, "SelectButton_Text"),
                        Item(MenuEvents.DeselectAllDevices, "CancelButton_Text"),
                        Item(MenuEvents.DeleteDevice, "Remove_Button_Text"))
                }),
                new TELLERAMenuItem(MenuEvents.ShowMenu, Text("MainMenuItem_DisplayModes"), null, new TELLERAMenuItem[]
                {
                    Item(MenuEvents.ShowMatrixView, "Page_MatrixView"),
                    Item(MenuEvents.ShowPlanView, "Page_PlanView",
                        Item(MenuEvents.ImportGraphicsImage, "FrontScreen_GraphicPath"),
                        Item(MenuEvents.ToggleGraphicsImage, "PlanView_ShowHide"),
                        Item(MenuEvents.ConfigureFloors, "PlanView_FloorControl"),
                        Item(MenuEvents.SavePlanView, "SaveFile_Title")),
                    Item(MenuEvents.ShowGridView, "Tree_Devices"),
                    Item(MenuEvents.ShowTreeView, "TopForm_TreeButton"),
                    Item(MenuEvents.PathEstimationNew, "PathEstimatorTitle_Distance",
                        Item(MenuEvents.PathEstimation, "PathEstimatorTitle_PlanView"),
                        Item(MenuEvents.PathEstimationLinkBudget, "PathEstimatorTitle_LinkBudget")),
                    Item(MenuEvents.RangeEstimation, "SubMenu_RangeEstimation",
                        Item(MenuEvents.SoundPressureLevel, "SubMenu_SoundPressure"),
                        Item(MenuEvents.BeaconLuminosity, "SubMenu_BeaconLuminosity"),
                        Item(MenuEvents.ShowDetectionRange, "SubMenu_DetectionRange"),
                        Item(MenuEvents.ShowSmokeRange, "SubMenu_SmokeRange"),
                        Item(MenuEvents.ShowHeatRange, "SubMenu_HeatRange"))
                }),
                new TELLERAMenuItem(MenuEvents.SystemOperation, Text("MainMenuItem_SystemOperation"), null, SysOpsMenuItems),
                new TELLERAMenuItem(MenuEvents.SystemDiagnostics, Text("MainMenuItem_SystemDiagnostics"), null, DiagnosticsMenuItems),
                new TELLERAMenuItem(MenuEvents.ShowMenu, Text("MainMenuItem_SystemData"), null, new TELLERAMenuItem[]
                {
                    Item(MenuEvents.None, "SubMenuItem_SystemUpgrades",
                        Item(MenuEvents.ViewCurrentFirmware, "PanelVersion_Firmware"),
                        Item(MenuEvents.UpgradeCIEFirmware, "UpgradeFirmware_LoadFile")),
                    Item(MenuEvents.ShowUserRegistration, "SubMenuItem_UserProfiles",
                        Item(MenuEvents.ShowUserRegistration, "UserRegistration_Title"),
                        Item(MenuEvents.ShowAllUserRegistrations, "UserRegistration_Registered")),
                    Item(MenuEvents.ViewCurrentResourceStrings, "SubMenuItem_ResourceStrings",
                        Item(MenuEvents.ViewCurrentResourceStrings, "SubMenuItem_ResourceStrings"),
                        Item(MenuEvents.ViewCurrentMoreTextStrings, "SubMenuItem_MoreTextStrings"),
                        Item(MenuEvents.ViewCurrentEventStrings, "SubMenuItem_EventStrings"),
                        Item(MenuEvents.PrintCurrentResourceStrings, "SubMenuItem_PrintResourceStrings")),
                    Item(MenuEvents.AboutTool, "AboutBox_Title")
                }),
                new TELLERAMenuItem(MenuEvents.ShowMenu, Text("MainMenuItem_AlertsReports"), null, new TELLERAMenuItem[]
                {
                    Item(MenuEvents.ShowBOM, "SubMenuItem_BOM",
                        Item(MenuEvents.SaveBOMReport, "SubMenuItem_SaveBOM"),
                        Item(MenuEvents.PrintBOMReport, "SubMenuItem_PrintBOM")),
                    Item(MenuEvents.PrintConfig, "SubMenuItem_PrintConfiguration"),
                    Item(MenuEvents.CompareConfig, "SubMenuItem_CompareConfiguration",
                        Item(MenuEvents.PrintDifferences, "Config_Diff_Log_Header"),
                        Item(MenuEvents.ExitDiffTool, "ButtonHome_Text")),
                    Item(MenuEvents.ShowNotifications, "TopForm_ShowNotifications")
                })
            };

            // These are separate items from the project explorer sections even where the events
            // match. The file menu shows its own captions, for example "SaveConfigAs", while
            // MenuDictionary keeps the caption of the section item built earlier.
            FileMenuItems = new TELLERAMenuItem[]
            {
                Item(MenuEvents.NewProject, "CreateNewProject"),
                Item(MenuEvents.LoadProject, "LoadProjectSelect"),
                Item(MenuEvents.SaveProject, "SaveProjectSelect"),
                Item(MenuEvents.SaveProjectAs, "FileMenuProjectFile"),
                Item(MenuEvents.NewConfig, "SubMenuItem_NewConfiguration"),
                Item(MenuEvents.LoadConfig, "SubMenuItem_OpenConfiguration"),
                Item(MenuEvents.SaveConfig, "SubMenuItem_SaveConfiguration"),
                Item(MenuEvents.SaveConfigAs, "SaveConfigAs"),
                Item(MenuEvents.ImportConfig, "SubMenuItem_ImportConfig"),
                Item(MenuEvents.ExportConfig, "SubMenuItem_ExportConfig"),
                Item(MenuEvents.PrintConfig, "SubMenuItem_PrintConfiguration"),
                Item(MenuEvents.SystemSettings, "SystemSettings_Title")
            };
            // Prior, home and next, in the order the edit menu shows them.
            EditMenuItems = new TELLERAMenuItem[]
            {
                Item(MenuEvents.GotoPrior, "DeviceEdit_Prior"),
                Item(MenuEvents.GotoHome, "ButtonHome_Text"),
                Item(MenuEvents.GotoNext, "DeviceEdit_Next")
            };
            // The menu shown before any project is open. It offers only creating or loading one,
            // notifications and help.
            InitialScreenMenuItems = new TELLERAMenuItem[]
            {
                Item(MenuEvents.NewProject, "CreateNewProject"),
                Item(MenuEvents.LoadProject, "LoadProjectSelect"),
                Item(MenuEvents.ShowNotifications, "TopForm_ShowNotifications"),
                Item(MenuEvents.ShowHelp, "TopForm_HelpButton")
            };
            ScreenMenuItems = new TELLERAMenuItem[]
            {
                Item(MenuEvents.ShowMatrixView, "Page_MatrixView"),
                Item(MenuEvents.ShowPlanView, "Page_PlanView"),
                Item(MenuEvents.ShowGridView, "Tree_Devices"),
                Item(MenuEvents.ShowTreeView, "TopForm_TreeButton"),
                Item(MenuEvents.EditDevice, "DeviceEdit_Current"),
                Item(MenuEvents.ShowSmokeRange, "SubMenu_SmokeRange"),
                Item(MenuEvents.ShowNotifications, "TopForm_ShowNotifications"),
                Item(MenuEvents.ShowHelp, "TopForm_HelpButton")
            };
            // Must run last because it sets MenuType on items that only exist once every array
            // above has been built.
            SetPanelTypes();
        }
    }
}
