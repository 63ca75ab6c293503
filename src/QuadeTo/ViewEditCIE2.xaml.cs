using QuadeTo.Properties;
using QuadeTo.UIComponents;
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using SELTETIA;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Media;
using System.Net.Http;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Media;
using static QuadeTo.Program;
using MessageBox = System.Windows.MessageBox;
using Timer = System.Windows.Forms.Timer;

namespace QuadeTo
{
    public partial class ViewEditCIE2 : TELLERAWorkArea, IDisposable
    {
        #region Attributes & Properties

        readonly System.Timers.Timer RTC_Update = new System.Timers.Timer();
        /// <summary>
        /// Field initialisers run before the constructor body, so Form1.TheForm1 must already exist
        /// when this view is created.
        /// </summary>
        private readonly BrandSetting SystemBrand = Form1.TheForm1.SystemBrand;
        private readonly int ReleasePhase = Form1.TheForm1.ReleasePhase;

        private List<object> PossibleVoltageList = new List<object>();
        private List<object> PossibleLangList = new List<object>();
        private List<object> PossibleSKUList = new List<object>();
        private List<object> PossibleCommsList = new List<object>();

        private CIE _TheCIEDevice;
        public CIE TheCIEDevice
        {
            get { return _TheCIEDevice; }
            set { _TheCIEDevice = value; }
        }

        private Configuration _TheConfiguration;
        public Configuration TheConfiguration
        {
            get { return _TheConfiguration; }
        }

        private SoundPlayer soundPlayer;
        private TELLERAButton LastButtonPressed;

        private Timer ToneTimer;
        public SoftwarePackages Backup_Software_Package;

        private BasicDescriptionLookup<DaylightSavingModeType>.ValueClass TheSetting;

        private bool needtoreload = false;

        public TELLERAWorkArea CurrentView;
        private TELLERA_UI_ToneSelector2 TheToneSelector;
        private bool SystemTimeBeingEdited;
        private bool SystemTimeChanged;
        private bool SystemDateBeingEdited;
        private bool TimeError;
        #endregion

        #region CONSTRUCTOR
        /// <summary>
        /// Constructor that provides the capability for editing a CIE in a configuration.
        /// </summary>
        /// <param name="TargetConfiguration"></param>
        /// <param name="DeviceToEdit"></param>
        /// <param name="FromPageName"></param>
        /// <param name="ToPageName"></param>
        public ViewEditCIE2(Configuration TargetConfiguration, TELLERABasicDevice DeviceToEdit, string FromPageName, string ToPageName)
        {
            InitializeComponent();
            ConnectNamedElementEvents();
            _TheConfiguration = TargetConfiguration;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form1));

            #region set up buttons in lower menu ribbon

            //Set up zone editor component
            TheZoneEditorControl.Setup(TargetConfiguration, false, false);
            TheZoneEditorControl.OnFireSelectedCellsChanged += TheZoneEditorControl_OnFireSelectedCellsChanged;

            TheUserManagementControl.Setup(TargetConfiguration);

            #region Previous navigation button pressed
            //Check where the "from" page is - if it is the matrix view or the plan view, then set the context or to something sensible.
            if (TargetConfiguration.GetHomeView != null)
            {
                //We have come from either the Matrix or the Plan view!
                //Enable the whole menu system 
                Form1.TheForm1.UpdateEditorMenuDisplay();

                //Change the back button to take the user where they came from 
                if (TargetConfiguration.GetHomeView.GetType().Name == "TELLERAMatrixViewNew")
                {
                    //This can be only one of 2things: either the 'matrix' button
                    Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.Page_MatrixView;
                    Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.Page_MatrixView;
                }
                else if (TargetConfiguration.GetHomeView.GetType().Name == "TELLERAPlanViewNew")
                {
                    //This can be only one of 2things: either the 'planview' button
                    Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.Page_PlanView;
                    Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.Page_PlanView;
                }
                Form1.TheForm1.EditorMenu.HomeButton.IsEnabled = true;
                Form1.TheForm1.EditorMenu.HomeButton.Colour = MenuStructure.RedButtonColour;
            }
            else if (TargetConfiguration.IsWizardMode)
            {//This is a wizard driven process. So manage the buttons accordingly. 
                // In wizard mode the caller's page names label both the page texts and the
                // prior/next buttons. Home is disabled and greyed, so the user can only step
                // through the wizard.
                Form1.TheForm1.EditorMenu.BackPageName.Text = FromPageName;
                Form1.TheForm1.EditorMenu.ForwardPageName.Text = ToPageName;
                // We are in wizard mode, so modify the buttons accordingly
                Form1.TheForm1.EditorMenu.PriorButton.text = FromPageName;
                Form1.TheForm1.EditorMenu.NextButton.text = ToPageName;
                Form1.TheForm1.EditorMenu.HomeButton.IsEnabled = false;
                Form1.TheForm1.EditorMenu.HomeButton.Colour = MenuStructure.GreyButtonColour;
            }
            else
            {
                // With no home view and no wizard, both page labels point back to the matrix view.
                Form1.TheForm1.UpdateEditorMenuDisplay();
                Form1.TheForm1.EditorMenu.BackPageName.Text = Properties.Resources.Page_MatrixView;
                Form1.TheForm1.EditorMenu.ForwardPageName.Text = Properties.Resources.Page_MatrixView;
            }
            #endregion

            // Main page menu buttons 2 to 5 are disabled while this editor is shown.
            Form1.TheForm1.MainPageScreenMenu.DisableButton(2);
            Form1.TheForm1.MainPageScreenMenu.DisableButton(3);
            Form1.TheForm1.MainPageScreenMenu.DisableButton(4);
            Form1.TheForm1.MainPageScreenMenu.DisableButton(5);
            #endregion

            // System.Timers.Timer raises Elapsed on a thread-pool thread, not the WPF dispatcher
            // thread, so anything it does to controls must be marshalled. The interval gives one
            // tick per second, and setting Enabled starts it immediately from the constructor.
            RTC_Update.Interval = 1000; // milliseconds
            RTC_Update.Elapsed += RTC_Update_Elapsed;
            RTC_Update.Enabled = true;
            // The clock event is wired to this view's own refresh handler, so every OnUpdateClock
            // raise updates the displayed time and date.
            OnUpdateClock += RefreshTimeAndDate;

            // The cast throws InvalidCastException if DeviceToEdit is not a CIE. A null device
            // passes the cast and then fails on the subscription below.
            _TheCIEDevice = (CIE)DeviceToEdit;
            _TheCIEDevice.IdentChangedEvent += TheCIEDevice_IdentChangedEvent;
            PropagateDeviceInformation();
        }
        #endregion

        #region Timer

        //Set up refreshing of RTC clock
        public event OnUpdateClockDelegate OnUpdateClock;

        #endregion

        #region EVENTS
        //creates an event to report changes to the matrix or plan view
        public event OnUpdateDelegate OnUpdate;

        /// <summary>
        /// This is a block menu event - it needs to destroy this page and force return to using the main menus
        /// </summary>
        public override event MenuDelegate OnMenuEvent;

        public event OnTimeZoneUpdateDelegate OnTimeZoneUpdate;
        #endregion

        #region Management of this type of UI element

        /// <summary>
        /// The class lists IDisposable again, so calls through IDisposable reach this method. Calls
        /// made through an TELLERAWorkArea reference reach the hidden base Dispose instead.
        /// </summary>
        public new void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            _TheConfiguration = RequiredConfiguration;
        }

        private void DayOfWeekSelector_DayOfWeekSelect(int DayOfWeek, bool IsSet)
        {
            _TheCIEDevice.DayOfWeekSelect(DayOfWeek, IsSet);
        }
        private void ChannelChanged(ChannelSelection ChanType, uint ChannelIndex, uint NewChannel)
        {
            //in both cases start to display the new channel
            _TheCIEDevice.SetRadioChannel(ChannelIndex, NewChannel, ChanType);
            // This matches the enum member names as strings. If a ChannelSelection member is
            // renamed, no case matches and no rows refresh, while the channel is still stored and
            // the configuration still marked dirty.
            switch (ChanType.ToString())
            {
                case "Auto":
                    // Rows 1 to 5 of each group are bound to channel indices 0 to 4 of the same
                    // selection type.
                    TELLERA_UI_RadioChannelA1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(0), ChanType);
                    TELLERA_UI_RadioChannelA2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(1), ChanType);
                    TELLERA_UI_RadioChannelA3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(2), ChanType);
                    TELLERA_UI_RadioChannelA4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(3), ChanType);
                    TELLERA_UI_RadioChannelA5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(4), ChanType);
                    break;
                case "Manual":
                    TELLERA_UI_RadioChannelM1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(0), ChanType);
                    TELLERA_UI_RadioChannelM2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(1), ChanType);
                    TELLERA_UI_RadioChannelM3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(2), ChanType);
                    TELLERA_UI_RadioChannelM4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(3), ChanType);
                    TELLERA_UI_RadioChannelM5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(4), ChanType);
                    break;
                case "ChanScan":
                    TELLERA_UI_RadioChannelS1.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(0), ChanType);
                    TELLERA_UI_RadioChannelS2.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(1), ChanType);
                    TELLERA_UI_RadioChannelS3.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(2), ChanType);
                    TELLERA_UI_RadioChannelS4.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(3), ChanType);
                    TELLERA_UI_RadioChannelS5.SetupUIComponent(_TheConfiguration, _TheCIEDevice, (uint)(4), ChanType);
                    break;
                // Nothing is redrawn here, but the dirty flag below is still set.
                case "InUse":
                    //We do not need to do anything because we are only displaying what is in use. 
                    //The user cannot click in this box
                    break;
            }
            _TheConfiguration.DirtyFlag = true;
        }

        private void FrontScreenTextOnChange(string Location, bool next)
        {
            try
            {
                // Location 0 holds the front-screen text and location 1 holds the panel name. The
                // dirty flag is set only if SetLocation succeeds.
                _TheCIEDevice.SetLocation(0, CaldaTia.TELLERABasicDevice.ConvertLCDStringToString(Location));
                _TheConfiguration.DirtyFlag = true;
            }
            catch (TELLERAError err)
            {
                new ModalDialog(err.Message, err.Title);
            }
        }

        private void PanelNameOnChange(string Location, bool next)
        {
            try
            {
                _TheCIEDevice.SetLocation(1, CaldaTia.TELLERABasicDevice.ConvertLCDStringToString(Location));
                _TheConfiguration.DirtyFlag = true;
            }
            catch (TELLERAError err)
            {
                new ModalDialog(err.Message, err.Title);
            }
        }
        #endregion
    }
}
