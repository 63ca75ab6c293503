/*
 * Builds the main window entirely in code and holds its window-wide static settings.
 * InitializeComponent hooks the window events, stores six fade storyboards in Resources under
 * fixed keys for later lookup with FindResource, then assembles one tree of grids, borders and
 * menus and makes it the window's Content. In each grid, children added later draw above earlier
 * ones in the same cell, so the order of the Add calls sets the layering. FadeStory builds every
 * storyboard from one pattern: an opacity fade plus an optional property change timed to the
 * fade's start or end.
 */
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
// The level 3 panel the window declares is the standard one (MenuPanelLevel3Standard_.xaml).
using MenuPanelLevel3 = QuadeTo.MenuPanelLevel3Standard;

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
        /// Static, so every Form1 shares one sort direction and sort type.
        /// </summary>
        private static QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.Direction _SortDirection = QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.Direction.Ascending;
        private static QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.SortType _SortType = QuadeTo.UIComponents.WPF.TELLERA_UI_BrowserHeader.SortType.ByName;

        /// <summary>
        /// Root content: TheGrid, FullScreenDisplay and textBox1 share its single cell, each added
        /// later drawing over the ones before.
        /// </summary>
        internal Grid FormGrid;
        internal Grid TheGrid;
        internal ColumnDefinition WorkCol;
        internal Image FrontScreenCityFlash;
        internal Image FrontScreenCityBeta;
        internal MenuPanelFile MainPageFileMenu;
        internal ConnectionControl ConnectionController;
        internal MenuScreenSwitch MainPageScreenMenu;
        internal QuadeTo.UIComponents.WPF.NotificationIcon NotificationsIcon;
        /// <summary>
        /// A Transparent background, unlike a null one, lets the whole empty border receive the
        /// mouse events; IsManipulationEnabled lets it raise the touch manipulation events.
        /// </summary>
        internal Border WorkArea;
        /// <summary>
        /// Shares the work cell and is added after NotificationsViewer, so its dialogs draw above
        /// both the work area and the viewer. OpenNotificationsViewer sizes the viewer from it:
        /// 1000 wide gives a viewer 210 wide.
        /// </summary>
        internal Border NotificationArea;
        internal Grid NotificationWorkArea;
        internal TextBox LegendText;
        internal QuadeTo.UIComponents.WPF.TELLERA_UI_LanguageSelector LanguageIcon;
        internal MenuPanelLevel2 menuPanelLevel21;
        /// <summary>
        /// Lies over the work area, at its right; OpenNotificationsViewer sizes it from
        /// NotificationArea each time it opens.
        /// </summary>
        internal NotificationViewer NotificationsViewer;
        /// <summary>
        /// LastChildFill is false, so TabbedMenu keeps its own width; children without a Dock
        /// setting stack from the left, and EditorMenu sits at the right, 300 wide.
        /// </summary>
        internal DockPanel BottomMenuDock;
        internal MenuPanelLevel3 menuPanelLevel31;
        internal QuadeTo.UIComponents.WPF.TELLERA_UI_TabbedMenu TabbedMenu;
        internal menuEditMenu EditorMenu;
        internal StackPanel ControlsArea;
        internal Grid HelpGrid;
        /// <summary>
        /// UpdateBrowser bounds this column to 25% to 90% of NotificationArea's width, less 15: at
        /// 1000 wide, MinWidth is 250 and MaxWidth 885.
        /// </summary>
        internal ColumnDefinition HelpBackground;
        internal ColumnDefinition HelpSplitter;
        internal ColumnDefinition HelpColumn;
        internal QuadeTo.UIComponents.WPF.HelpHandle HelpHandle;
        internal Border HelpCanvas;
        internal StackPanel HelpStack;
        internal Button HelpCloseButton;
        internal Button HelpHomeButton;
        /// <summary>
        /// Sized only by UpdateBrowser, which runs at ContextIdle after HelpCanvas changes size:
        /// HelpCanvas width less 25 and NotificationArea height less 37, each kept at least 0.
        /// </summary>
        internal WebBrowser HelpBrowser;
        /// <summary>
        /// Added to FormGrid after TheGrid, so when shown it covers the whole window.
        /// </summary>
        internal Grid FullScreenDisplay;
        internal Border FullScreenWorkArea;
        internal TextBox textBox1;

        /// <summary>
        /// Builds the layout of the main form and connects its events
        /// </summary>
        public void InitializeComponent()
        {
            SizeChanged += Window_SizeChanged;
            ContentRendered += Window_ContentRendered;
            MouseDown += NewView_MouseDown;
            KeyDown += Window_KeyDown;
            Width = 1400;
            Height = 900;
            WindowState = WindowState.Maximized;
            // Found by key and started with no containing element; the constructor gives each its target.
            Resources.Add("NotificationStoryBoard", FadeStory(true, IsHitTestVisibleProperty, true));
            Resources.Add("CloseNotificationStoryBoard", FadeStory(false, IsHitTestVisibleProperty, false));
            Resources.Add("ViewNotificationsStory", FadeStory(true, VisibilityProperty, Visibility.Visible));
            Resources.Add("UnViewNotificationsStory", FadeStory(false, VisibilityProperty, Visibility.Collapsed));
            Resources.Add("ShowHelpStory", FadeStory(true));
            Resources.Add("UnShowHelpStory", FadeStory(false));

            FormGrid = new Grid();

            // Rows: the header, the body and the bottom menus; columns: the logo and the left
            // menus, then the work column.
            TheGrid = new Grid();
            TheGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            TheGrid.RowDefinitions.Add(new RowDefinition());
            TheGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            TheGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            WorkCol = new ColumnDefinition();
            TheGrid.ColumnDefinitions.Add(WorkCol);
            FormGrid.Children.Add(TheGrid);

            FrontScreenCityFlash = new Image();
            TheGrid.Children.Add(FrontScreenCityFlash);
            FrontScreenCityBeta = new Image();
            TheGrid.Children.Add(FrontScreenCityBeta);

            // Above the level 1 and 2 menus, which take the 600 at the bottom of the column.
            MainPageFileMenu = new MenuPanelFile();
            Grid.SetRow(MainPageFileMenu, 1);
            MainPageFileMenu.Margin = new Thickness(0, 0, 0, 600);
            TheGrid.Children.Add(MainPageFileMenu);
            // Right of the screen menu, from the right: the connection display (two 48 wide
            // indicators 6 apart), the notifications icon, then the language selector.
            ConnectionController = new ConnectionControl();
            Grid.SetColumn(ConnectionController, 1);
            ConnectionController.HorizontalAlignment = HorizontalAlignment.Right;
            TheGrid.Children.Add(ConnectionController);
            MainPageScreenMenu = new MenuScreenSwitch();
            Grid.SetColumn(MainPageScreenMenu, 1);
            MainPageScreenMenu.Margin = new Thickness(0, 0, 160, 0);
            MainPageScreenMenu.Height = 70;
            TheGrid.Children.Add(MainPageScreenMenu);
            NotificationsIcon = new QuadeTo.UIComponents.WPF.NotificationIcon();
            Grid.SetColumn(NotificationsIcon, 1);
            NotificationsIcon.HorizontalAlignment = HorizontalAlignment.Right;
            NotificationsIcon.Margin = new Thickness(0, 0, 108, 0);
            NotificationsIcon.Width = 40;
            NotificationsIcon.Height = 40;
            TheGrid.Children.Add(NotificationsIcon);

            WorkArea = new Border();
            Grid.SetRow(WorkArea, 1);
            Grid.SetColumn(WorkArea, 1);
            WorkArea.Background = System.Windows.Media.Brushes.Transparent;
            WorkArea.IsManipulationEnabled = true;
            WorkArea.MouseLeftButtonDown += WorkArea_MouseLeftButtonDown;
            WorkArea.MouseLeftButtonUp += WorkArea_MouseLeftButtonUp;
            WorkArea.MouseMove += WorkArea_MouseMove;
            WorkArea.MouseWheel += WorkArea_MouseWheel;
            WorkArea.ManipulationStarting += WorkArea_ManipulationStarting;
            WorkArea.ManipulationDelta += WorkArea_ManipulationDelta;
            TheGrid.Children.Add(WorkArea);

            // NotificationWorkArea holds only the dialogs: the code counts and removes its
            // children as dialogs, so the other parts lie beside it in TheGrid.
            NotificationArea = new Border();
            Grid.SetRow(NotificationArea, 1);
            Grid.SetColumn(NotificationArea, 1);
            NotificationWorkArea = new Grid();
            NotificationArea.Child = NotificationWorkArea;
            LegendText = new TextBox();
            Grid.SetRow(LegendText, 1);
            Grid.SetColumn(LegendText, 1);
            LegendText.HorizontalAlignment = HorizontalAlignment.Left;
            LegendText.VerticalAlignment = VerticalAlignment.Bottom;
            LegendText.Visibility = Visibility.Hidden;
            TheGrid.Children.Add(LegendText);
            LanguageIcon = new QuadeTo.UIComponents.WPF.TELLERA_UI_LanguageSelector();
            Grid.SetColumn(LanguageIcon, 1);
            LanguageIcon.HorizontalAlignment = HorizontalAlignment.Right;
            LanguageIcon.Margin = new Thickness(0, 0, 154, 0);
            TheGrid.Children.Add(LanguageIcon);
            menuPanelLevel21 = new MenuPanelLevel2();
            Grid.SetRow(menuPanelLevel21, 1);
            menuPanelLevel21.VerticalAlignment = VerticalAlignment.Bottom;
            menuPanelLevel21.Height = 600;
            TheGrid.Children.Add(menuPanelLevel21);
            NotificationsViewer = new NotificationViewer();
            Grid.SetRow(NotificationsViewer, 1);
            Grid.SetColumn(NotificationsViewer, 1);
            NotificationsViewer.HorizontalAlignment = HorizontalAlignment.Right;
            NotificationsViewer.Visibility = Visibility.Collapsed;
            TheGrid.Children.Add(NotificationsViewer);
            TheGrid.Children.Add(NotificationArea);

            BottomMenuDock = new DockPanel();
            Grid.SetRow(BottomMenuDock, 2);
            Grid.SetColumn(BottomMenuDock, 1);
            BottomMenuDock.Height = 110;
            BottomMenuDock.LastChildFill = false;
            menuPanelLevel31 = new MenuPanelLevel3Standard();
            BottomMenuDock.Children.Add(menuPanelLevel31);
            TabbedMenu = new QuadeTo.UIComponents.WPF.TELLERA_UI_TabbedMenu();
            TabbedMenu.Visibility = Visibility.Collapsed;
            BottomMenuDock.Children.Add(TabbedMenu);
            EditorMenu = new menuEditMenu();
            DockPanel.SetDock(EditorMenu, Dock.Right);
            EditorMenu.Width = 300;
            EditorMenu.Visibility = Visibility.Collapsed;
            BottomMenuDock.Children.Add(EditorMenu);
            TheGrid.Children.Add(BottomMenuDock);

            ControlsArea = new StackPanel();
            TheGrid.Children.Add(ControlsArea);

            HelpGrid = new Grid();
            Grid.SetRow(HelpGrid, 1);
            Grid.SetColumn(HelpGrid, 1);
            HelpGrid.Visibility = Visibility.Hidden;
            HelpBackground = new ColumnDefinition();
            HelpGrid.ColumnDefinitions.Add(HelpBackground);
            HelpSplitter = new ColumnDefinition();
            HelpSplitter.Width = GridLength.Auto;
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
            HelpBrowser.Navigating += HelpBrowser_Navigating;
            HelpStack.Children.Add(HelpBrowser);
            HelpGrid.Children.Add(HelpCanvas);
            TheGrid.Children.Add(HelpGrid);

            FullScreenDisplay = new Grid();
            FullScreenWorkArea = new Border();
            FullScreenDisplay.Children.Add(FullScreenWorkArea);
            FormGrid.Children.Add(FullScreenDisplay);

            textBox1 = new TextBox();
            textBox1.Visibility = Visibility.Collapsed;
            FormGrid.Children.Add(textBox1);

            Content = FormGrid;
        }

        /// <summary>
        /// A storyboard of the window's resources: it fades its target in (from 0) or out over
        /// 0.3 s, and sets Property to Value at the start of a fade in or the end of a fade out.
        /// </summary>
        private static Storyboard FadeStory(bool FadeIn, DependencyProperty Property = null, object Value = null)
        {
            TimeSpan FadeTime = TimeSpan.FromSeconds(0.3);
            Storyboard Story = new Storyboard();
            // A fade in always runs from 0 to 1; a fade out gives only the end value, so it starts
            // from whatever opacity the target has and reaches 0 after 0.3 s.
            DoubleAnimation Fade = FadeIn ? new DoubleAnimation(0, 1, FadeTime) : new DoubleAnimation(0, FadeTime);
            // The property path holds no element; it is resolved against the target the story is
            // begun on.
            Storyboard.SetTargetProperty(Fade, new PropertyPath(OpacityProperty));
            Story.Children.Add(Fade);
            // The help stories pass no Property, so only their opacity changes.
            if (Property != null)
            {
                ObjectAnimationUsingKeyFrames SetAt = new ObjectAnimationUsingKeyFrames();
                // Setting at zero for a fade in makes the target visible or hit-testable while it
                // fades in; setting at 0.3 s for a fade out keeps it shown until fully
                // transparent, then collapses it or stops hit testing.
                SetAt.KeyFrames.Add(new DiscreteObjectKeyFrame(Value, FadeIn ? TimeSpan.Zero : FadeTime));
                Storyboard.SetTargetProperty(SetAt, new PropertyPath(Property));
                Story.Children.Add(SetAt);
            }
            return Story;
        }
    }
}
