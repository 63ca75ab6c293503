using QuadeTo.Properties;
using TalvoMex;
using CaldaTia;
using BrabeTra;
using Microsoft.Win32;
using SELTETIA;
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace QuadeTo
{
    /// <summary>
    /// The main form of the application
    /// </summary>
    public partial class Form1 : Window, IDisposable
    {
        /// <summary>
        /// Show the time and date on debug output
        /// </summary>
        public static bool ShowTimeDateOnDebug { get; set; } = true;
        /// <summary>
        /// Show the line number on debug output
        /// </summary>
        public static bool ShowLineNumberOnDebug { get; set; } = true;
        /// <summary>
        /// The current event identifier
        /// </summary>
        public static int CurrentEventId { get; set; } = 1;
        /// <summary>
        /// The help popup
        /// </summary>
        public static Popup HelpPopup { get; set; } = null;
        /// <summary>
        /// The current user
        /// </summary>
        public static BrabeTra.User CurrentUser { get; set; } = new BrabeTra.User(
            "Service_User",
            new StructuredText("SERVICE", 18, new StructuredText.ValidateText(TextValidator.PanelTextValidator), TextValidator.ValidCharacters),
            AccessLevels.AccessLevel3);
        /// <summary>
        /// The SKU manager
        /// </summary>
        public static SKUManager TheSKUManager { get; set; } = new SKUManager();
        /// <summary>
        /// The valid ARC names
        /// </summary>
        public static ARCNames ValidARCNames { get; set; } = new ARCNames();
        /// <summary>
        /// The default ARC
        /// </summary>
        public static ARCType DefaultARC { get; set; } = new ARCType();

        /// <summary>
        /// The number of unread notifications
        /// </summary>
        public static readonly DependencyProperty NotificationsCountProperty = DependencyProperty.Register(
            "NotificationsCount", typeof(int), typeof(Form1),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// The total number of notifications
        /// </summary>
        public static readonly DependencyProperty NotificationsTotalCountProperty = DependencyProperty.Register(
            "NotificationsTotalCount", typeof(int), typeof(Form1),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        /// <summary>
        /// The user notifications
        /// </summary>
        public static readonly DependencyProperty UserNotificationsProperty = DependencyProperty.Register(
            "UserNotifications", typeof(ObservableCollection<UserNotificationType>), typeof(Form1),
            new FrameworkPropertyMetadata(new ObservableCollection<UserNotificationType>(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnNotificationsChanged)));

        /// <summary>
        /// The number of configurations supported
        /// </summary>
        public static int NumberOfConfigsSupported = 1;

        /// <summary>
        /// Static, so the sort direction and type are shared by every Form1 instance; they start as
        /// ascending by name.
        /// </summary>
        private static QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.Direction _SortDirection = QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.Direction.Ascending;
        private static QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.SortType _SortType = QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.SortType.ByName;

        /// <summary>
        /// Builds the layout of the main form and connects its events, in code; the window is
        /// built from Form1.xaml, which declares the named elements used here.
        /// </summary>
        public void InitializeComponentInCode()
        {
            SizeChanged += Window_SizeChanged;
            ContentRendered += Window_ContentRendered;
            MouseDown += NewView_MouseDown;
            KeyDown += Window_KeyDown;

            FormGrid = new Grid();

            TheGrid = new Grid();
            WorkCol = new ColumnDefinition();
            TheGrid.ColumnDefinitions.Add(WorkCol);
            FormGrid.Children.Add(TheGrid);

            FrontScreenCityFlash = new Image();
            TheGrid.Children.Add(FrontScreenCityFlash);
            FrontScreenCityBeta = new Image();
            TheGrid.Children.Add(FrontScreenCityBeta);

            MainPageFileMenu = new MenuPanelFile();
            TheGrid.Children.Add(MainPageFileMenu);
            ConnectionController = new ConnectionControl();
            TheGrid.Children.Add(ConnectionController);
            MainPageScreenMenu = new MenuScreenSwitch();
            TheGrid.Children.Add(MainPageScreenMenu);
            NotificationsIcon = new QuadeTo.UIComponents.WPF.NotificationIcon();
            TheGrid.Children.Add(NotificationsIcon);

            WorkArea = new Border();
            WorkArea.MouseLeftButtonDown += WorkArea_MouseLeftButtonDown;
            WorkArea.MouseLeftButtonUp += WorkArea_MouseLeftButtonUp;
            WorkArea.MouseMove += WorkArea_MouseMove;
            WorkArea.MouseWheel += WorkArea_MouseWheel;
            WorkArea.ManipulationStarting += WorkArea_ManipulationStarting;
            WorkArea.ManipulationDelta += WorkArea_ManipulationDelta;
            TheGrid.Children.Add(WorkArea);

            NotificationArea = new Border();
            NotificationWorkArea = new Grid();
            NotificationArea.Child = NotificationWorkArea;
            LegendText = new TextBox();
            NotificationWorkArea.Children.Add(LegendText);
            LanguageIcon = new QuadeTo.UIComponents.WPF.TELLERA_UI_LanguageSelector();
            NotificationWorkArea.Children.Add(LanguageIcon);
            menuPanelLevel21 = new MenuPanelLevel2();
            NotificationWorkArea.Children.Add(menuPanelLevel21);
            NotificationsViewer = new NotificationViewer();
            NotificationWorkArea.Children.Add(NotificationsViewer);
            TheGrid.Children.Add(NotificationArea);

            BottomMenuDock = new DockPanel();
            menuPanelLevel31 = new MenuPanelLevel3Standard();
            BottomMenuDock.Children.Add(menuPanelLevel31);
            TabbedMenu = new QuadeTo.UIComponents.WPF.TELLERA_UI_TabbedMenu();
            BottomMenuDock.Children.Add(TabbedMenu);
            EditorMenu = new menuEditMenu();
            BottomMenuDock.Children.Add(EditorMenu);
            TheGrid.Children.Add(BottomMenuDock);

            ControlsArea = new StackPanel();
            TheGrid.Children.Add(ControlsArea);

            HelpGrid = new Grid();
            HelpBackground = new ColumnDefinition();
            HelpGrid.ColumnDefinitions.Add(HelpBackground);
            HelpSplitter = new ColumnDefinition();
            HelpGrid.ColumnDefinitions.Add(HelpSplitter);
            HelpColumn = new ColumnDefinition();
            HelpGrid.ColumnDefinitions.Add(HelpColumn);
            HelpHandle = new QuadeTo.UIComponents.WPF.HelpHandle();
            Grid.SetColumn(HelpHandle, 1);
            HelpGrid.Children.Add(HelpHandle);
            HelpCanvas = new Border();
            HelpCanvas.SizeChanged += HelpCanvas_SizeChanged;
            Grid.SetColumn(HelpCanvas, 2);
            HelpStack = new StackPanel();
            HelpCanvas.Child = HelpStack;
            HelpCloseButton = new Button();
            HelpCloseButton.Click += HelpCloseButton_Click;
            HelpStack.Children.Add(HelpCloseButton);
            HelpHomeButton = new Button();
            HelpHomeButton.Click += HelpHomeButton_Click;
            HelpStack.Children.Add(HelpHomeButton);
            HelpBrowser = new WebBrowser();
            HelpStack.Children.Add(HelpBrowser);
            HelpGrid.Children.Add(HelpCanvas);
            TheGrid.Children.Add(HelpGrid);

            FullScreenDisplay = new Grid();
            FullScreenWorkArea = new Border();
            FullScreenDisplay.Children.Add(FullScreenWorkArea);
            FormGrid.Children.Add(FullScreenDisplay);

            textBox1 = new TextBox();
            FormGrid.Children.Add(textBox1);

            Content = FormGrid;
        }
    }
}
