/*
 * Hosts a zone disable control inside a work area. The comms constructor hands the configuration
 * and comms stream to the control and refreshes its zone status whenever the work area raises its
 * refresh event. The forward and back buttons stop the control's timer before navigating. On load,
 * the main form's cursor is set back to an arrow once the UI is idle.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using QuadeTo.UIComponents.WPF;
using TalvoMex;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAZoneDisableEditor.xaml
    /// </summary>
    public partial class TELLERAZoneDisableEditor : TELLERAWorkArea
    {
        private Configuration TheConfiguration;
        private readonly TalvoMex.ICommsStream TheComms;

        public delegate void OnUpdateDelegate();
        public OnUpdateDelegate OnUpdate;

        /// <summary>
        /// Leaves the zone control without a configuration or comms stream, and without the refresh
        /// handler.
        /// </summary>
        public TELLERAZoneDisableEditor()
        {
            InitializeComponent();
        }

        public TELLERAZoneDisableEditor(Configuration TheConfig, TalvoMex.ICommsStream _TheComms)
        {
            InitializeComponent();
            TheConfiguration = TheConfig;
            TheComms = _TheComms;
            TheZoneDisableControl.Setup(TheConfig, TheComms);
            OnRefreshViewEvent += TELLERAPanelDisableEditor_OnRefreshViewEvent;
        }

        private void TELLERAPanelDisableEditor_OnRefreshViewEvent()
        {
            TheZoneDisableControl.RefreshZoneStatus();
        }

        private void Forward_Button_Click(object sender, MouseButtonEventArgs e)
        {
            if (TheZoneDisableControl != null)
            {
                // The timer is stopped before leaving the view, so it does not go on running after
                // navigation.
                TheZoneDisableControl.KillTimer();
            }
            GoForward();
        }

        private void Back_Button_Click(object sender, MouseButtonEventArgs e)
        {
            if (TheZoneDisableControl != null)
            {
                TheZoneDisableControl.KillTimer();
            }
            GoBack();
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfiguration = RequiredConfiguration;
        }

        private void TELLERAWorkArea_Loaded(object sender, RoutedEventArgs e)
        {
            // ContextIdle runs after pending layout and render work, so the arrow cursor returns
            // once the view has settled.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Form1.TheForm1.Cursor = Cursors.Arrow;
            }), System.Windows.Threading.DispatcherPriority.ContextIdle);
        }
    }
}
