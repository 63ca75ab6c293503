namespace QuadeTo
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.IO.Ports;
    using System.Net.Http;
    using System.Net.NetworkInformation;
    using System.Runtime.InteropServices.ComTypes;
    using System.Security.Principal;
    using System.Threading;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;
    using System.Xml.Serialization;
    using QuadeTo.Properties;
    using QuadeTo.UIComponents.WPF;
    using TalvoMex;
    using static TalvoMex.CIEComms;
    using CaldaTia;
    using static QuadeTo.MenuStructure;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using USBClassLibrary;
    using static QuadeTo.Form1;
    using Application = System.Windows.Application;
    using ComboBox = System.Windows.Controls.ComboBox;
    using ContextMenu = System.Windows.Controls.ContextMenu;
    using File = System.IO.File;
    using Panel = System.Windows.Controls.Panel;
    using Point = System.Windows.Point;
    using TextBox = System.Windows.Controls.TextBox;
    using Timer = System.Timers.Timer;

    /// <summary>
    /// Class for the XAML main window
    /// </summary>
    public partial class Form1 : Window, IDisposable
    {
        #region Class-level declarations


        /// <summary>
        /// Vendor IDs
        /// </summary>
        private readonly uint[] _SMARTCELL_VID =
        [
            0x16d0,
            0x611,
            0x589
        ];

        /// <summary>
        /// Device IDs
        /// </summary>
        private readonly uint[] _SMARTCELL_PID =
        [
            0x87d,
            0x101,
            0x8001,
            0xFFFF
        ];

        private const int DAYS_30 = 30;
        private const int DAYS_90 = 90;
        private const int RELEASEPHASE = 3;

        /// <summary>
        /// The Timer alias makes every timer here a System.Timers.Timer. Unless SynchronizingObject
        /// is set, its Elapsed handler runs on a thread-pool thread, so it must reach WPF controls
        /// through the Dispatcher. A started timer keeps firing until it is stopped or disposed,
        /// even after the window has closed.
        /// </summary>
        private Timer UIWaitTimer;
        private Timer CloseNow;
        private Timer CloseDelay;
        private Timer RegistrationTimer;
        private Timer WasteTime;
        private Timer Waiter;
        private Timer DeferVerifyTimer;
        private Timer WaitToActivateTimer;
        private Timer ShowResults;
        private Timer KeepAliveTimer;
        private Timer AutoSaveTimer;
        private Timer WrongPINTimer;
        private Timer DialogTimer;

        private bool ForceShutdown;

        /// <summary>
        /// The list reference cannot be replaced once the constructor has run, but entries can
        /// still be added to or removed from the same list.
        /// </summary>
        private readonly List<LanguageDefinition> Languages = new List<LanguageDefinition>();
        private CaldaTia.FirmwareLevelType _connectedpanelversion;
        /// <summary>
        /// Declared as nint so the value is pointer-sized: 4 bytes in a 32-bit process and 8 bytes
        /// in a 64-bit one.
        /// </summary>
        private nint m_hNotifyDevNode;

        /// <summary>
        /// These are static, so every Form1 instance in the process shares one pair of work-area
        /// dimensions. A second window that writes them changes what the first one reads.
        /// </summary>
        private static double _workarea_width;
        private static double _workarea_height;

        //! @addtogroup TELLERATimerSettings
        //! @{
        /// <summary>
        /// Half second -- CIE Connection specific - do not use anywhere else!
        /// </summary>
        public const int HALF_SECOND = 500;
        /// <summary>
        /// One Second = 1000 ms exactly
        /// </summary>
        public const int ONE_SECOND = 1000;
        /// <summary>
        /// Two Seconds = 2000 ms exactly
        /// </summary>
        public const int TWO_SECONDS = 2000;
        /// <summary>
        /// Five Seconds = 5000 ms exactly
        /// </summary>
        public const int FIVE_SECONDS = 5000;
        /// <summary>
        /// Ten Seconds = 10000 ms exactly
        /// </summary>
        public const int TEN_SECONDS = 10000;
        /// <summary>
        /// Fifteen Seconds = 15000 ms exactly
        /// </summary>
        public const int FIFTEEN_SECONDS = 15000;
        /// <summary>
        /// Thirty Seconds = 30000 ms exactly
        /// </summary>
        public const int THIRTY_SECONDS = FIFTEEN_SECONDS * 2;
        /// <summary>
        /// Sixty Seconds = 60000 ms exactly
        /// </summary>
        public const int SIXTY_SECONDS = ONE_SECOND * 60;
        /// <summary>
        /// Ninety Seconds = 90000 ms exactly
        /// </summary>
        public const int NINETY_SECONDS = SIXTY_SECONDS + THIRTY_SECONDS;
        /// <summary>
        /// Two Minutes = 120000 ms exactly
        /// </summary>
        public const int TWO_MINUTES = SIXTY_SECONDS * 2;
        /// <summary>
        /// Three Minutes = 180000 ms exactly
        /// </summary>
        public const int THREE_MINUTES = SIXTY_SECONDS * 3;
        /// <summary>
        /// Fifteen minutes (900,000ms)
        /// </summary>
        public const int FIFTEEN_MINUTES = SIXTY_SECONDS * 15;
        /// <summary>
        /// 10 Minutes as minutes - timeout minimum
        /// </summary>
        public const int TEN_MINUTES = 10;
        /// <summary>
        /// Turn off timeout
        /// </summary>
        public const int TIMEOUT = 0;

        public const int MAX_ALARMSTRINGLENGTH = 80;    // Width of a Nuvo Display

        //! }@

        TalvoMex.BusyReason busyreason;

        private System.Windows.Controls.Control Panel3Control;
        /// <summary>
        /// Being readonly, this can only be assigned in an initializer or constructor, so it keeps
        /// one control for the life of the window. Panel3Control can still be reassigned.
        /// </summary>
        private readonly System.Windows.Controls.Control StandardPanel3Control;

        /// <summary>
        /// Readonly fixes only the reference, so the object it points to can still be modified if
        /// its type allows it.
        /// </summary>
        public readonly SmartCell.Data.SmartCellUrls SmartCellUrlsList;

        private readonly SmartCell.Data.classDataFeed DataFeed;

        /// <summary>
        /// Controls the confguration type
        /// </summary>
        private DeviceTypeSettings TheConfigtype;
        /// <summary>
        /// These nullable fields start as null, so every read must allow for null until they are
        /// first assigned.
        /// </summary>
        private ObservableCollection<UserNotificationType>? UserNotifications;
        private bool NewVersionAvailable;
        private string? NewVersionUrl;
        private int NotificationID;
        private string? LockedHelpText;
        private TELLERAMenuItem? MenuItemToAddorRemove;

        private System.Windows.Controls.TreeView? TheDefaultEditorTree;

        #endregion Class-level declarations
        private TELLERAEventLog NewEventLog;
        private TELLERAConnectionLog NewConnectionLog;
        private TELLERAConfigDiffTool NewDiff;
        private UserInterfaceView NewPanelView;
        private TELLERAMessageBox mb_NearTimeout;
        private TELLERATranslationStringLog NewTranslationLog;
        private bool OKToDownload;
        private Configuration _ConfigToDownload;
        private bool DeferActivation;
        private DateTime MaintenanceDate;
        private DownloadAllDevicesToCIE ConfigSetter;
        private SingleBarProgressHandler SinglePktHandler;
        private DualPacketProgressHandler DualPktHandler;
        private TriplePacketProgressHandler TriplePktHandler;
        private ICommsStream TheNullIOStream;
        private DownloadAllDevicesToCIE NullConfigSetter;
        private int ThePacketCount;
        private int TheProgressCount;
        private UploadAllDevicesFromCIE ConfigGetter;
        private SingleBarProgressHandler PktHandler;
        private CompletionType HowCompleted;
        private Configuration VerifyConfig;
        private string? ProgressClosedAdditionalText;
        private GetAllDeviceStatus GetStatus;
        /// <summary>
        /// Both dictionaries start as null and are not empty collections, so a lookup must check
        /// for null first.
        /// </summary>
        private Dictionary<string, InfoStruct>? DownloadDict;
        private Dictionary<string, InfoStruct>? VerifyDict;
        private List<DualInfoStruct> DiffList;
        private InitiateActiveConfiguration InitActiveChange;
        private SystemPartitionCodes PartitionToActivate;
        private string ApplyActivation;
        private GetConfigLoginProgress.LoginProgress TheLoginResults;
        private ExtendedVariableCodes _MaxExtCode;
        private GetEventLog EventLogGetter;
        /// <summary>
        /// ConcurrentQueue lets one thread enqueue while another dequeues, with no extra lock.
        /// TryDequeue returns false on an empty queue instead of throwing, so readers must check
        /// its result.
        /// </summary>
        private ConcurrentQueue<string> EventLogQueue;
        public int AutoSaveTime;
        public DistanceUnits DistanceUnits;
        public string SEngineer;
        public string ShowDisclaimer = "true";
        public BrandSetting SystemBrand = new BrandSetting(Brand.TELLERA);
        public int ReleasePhase;
        private EnableDisableSetting _CompactTree;

        public SystemRegistration RegistrationDetails;

        private OpenCommsForReadPacket TestOpenComms;

        #region Class variables

        private TELLERAWorkArea oldarea;
        private TELLERAWorkArea previousview;
        /// <summary>
        /// The array reference is fixed, but its elements can still be overwritten one by one.
        /// </summary>
        private readonly System.Diagnostics.Process[] _processarray;
        private List<USBClassLibrary.USBClass.DeviceProperties> ListOfUSBDeviceProperties;
        public List<Serial> ValidSerialPorts;
        public WebWayOneCommsPort WWOCommsPort;
        private Serial SerialPort;
        private string TheConnectedCIE;
        private ICommsStream TheCustomIOStream;
        /// <summary>
        /// A FileStream keeps the file open, and locked as its FileShare setting allows, until it
        /// is disposed. A stream left open here can block other programs, or a later open of the
        /// same file, from reading or writing it.
        /// </summary>
        private System.IO.FileStream OutputFileStream;
        private System.IO.FileStream InputFileStream;
        private DownloadAllDevicesToCIE ExportConfigSetter;
        private TargetFirmwareVersion TargetVersionCommand;
        private CommandConfigCRC CommandCRC;

        #endregion Class variables

        //! @addtogroup MainWindowGlobals
        //! @{
        #region Globals

        /// <summary>
        /// This is the main work area.  The initial window is based on this work area.
        /// </summary>
        private TELLERAWorkArea _TheCurrentView;

        /// <summary>
        /// Set when the work area is defined
        /// </summary>
        private TELLERAWorkArea _TheWorkArea;

        private bool HelpModeEnabled;
        private Storyboard sb_ShowHelp;
        private Storyboard sb_UnShowHelp;

        //! This is the currently dragging view - if null, then we are not dragging
        private TELLERAWorkArea DragView;

        /// <summary>
        /// Point is aliased to System.Windows.Point, not System.Drawing.Point. Coordinates are
        /// doubles in device-independent units, so a 150% display scale is not applied to them.
        /// </summary>
        private Point WorkAreaLastPos;
        #endregion Globals
        //! @}

        //! @addtogroup DialogResults
        //! @{
        #region Dialog Results

        //! Across all instances, there is a global MessageBox result that is used to report when a dialog has closed
        private MessageBoxResult MBResult;


        /// <summary>
        /// The current dialog that is being displayed
        /// </summary>
        private UIElement TheDialog;

        /// <summary>
        /// Define the storyboard for the dialog display animation
        /// </summary>
        private Storyboard sb;

        private OpenDialogDoneDelegate OnOpen;
        private bool _ShowOnTop;
        private Configuration.NotificationClosedDelegate HasClosedCallback;

        #endregion Dialog Results
        //! @}
    }
}
