/*
 * Hosts the panel disable control as a work area page that needs both a configuration and a comms
 * stream. The constructor hands both to the inner control and subscribes to the refresh event, so
 * each view refresh asks the control to reload panel status. Forward and back navigation first
 * stop the control's timer.
 */
using System;
using System.Windows;
using System.Windows.Input;
using SELTETIA;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAPanelDisableEditor.xaml
    /// </summary>
    public partial class TELLERAPanelDisableEditor : TELLERAWorkArea
    {
        private Configuration TheConfig;
        private readonly TalvoMex.ICommsStream TheComms;
        public OnUpdateDelegate OnUpdate;

        public delegate void OnUpdateDelegate();

        public TELLERAPanelDisableEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Both arguments are required. A null for either throws a TELLERAError before the inner
        /// control is set up or the refresh handler is attached.
        /// </summary>
        public TELLERAPanelDisableEditor(Configuration _TheConfig, TalvoMex.ICommsStream _TheComms)
        {
            InitializeComponent();

            TheComms = _TheComms ?? throw (new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM));
            TheConfig = _TheConfig ?? throw (new TELLERAError(ResultCode.ERROR_INVALID_PROJECT));

            ThePanelDisableControl.Setup(TheConfig, TheComms);
            OnRefreshViewEvent += TELLERAPanelDisableEditor_OnRefreshViewEvent;
        }

        /// <summary>
        /// Without a comms stream, this asks the main form to open a new connection for the panel
        /// disablement menu entry and does not refresh.
        /// </summary>
        private void TELLERAPanelDisableEditor_OnRefreshViewEvent()
        {
            if (TheComms == null)
            {
                Form1.TheForm1.EstablishNewConnection(MenuStructure.MenuEvents.PanelDisablement);
                return;
            }

            // ReSharper disable once PossibleNullReferenceException
            ThePanelDisableControl.RefreshPanelStatus();
        }

        /// <summary>
        /// Handle Forwarding button click events.
        /// </summary>
        private void Forward_Button_Click(object sender, MouseButtonEventArgs e)
        {
            ThePanelDisableControl?.KillTimer();
            GoForward();
        }

        private void Back_Button_Click(object sender, MouseButtonEventArgs e)
        {
            ThePanelDisableControl?.KillTimer();
            GoBack();
        }

        /// <summary>
        /// Only the stored configuration changes. The project is ignored, and the inner control
        /// keeps the configuration it was given in Setup.
        /// </summary>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfig = RequiredConfiguration;
        }

        private void TELLERAWorkArea_Loaded(object sender, RoutedEventArgs e)
        {
            // ContextIdle priority defers the cursor reset until pending layout and rendering work
            // has run.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Form1.TheForm1.Cursor = Cursors.Arrow;
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
