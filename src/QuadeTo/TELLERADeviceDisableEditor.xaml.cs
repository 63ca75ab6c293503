/*
 * Hosts a device-disable control in a work area and ties it to a configuration and comms stream.
 * The constructor sets the control up once and hooks the refresh event so it reloads device
 * status. SetConfiguration sets it up again only when a different configuration object arrives,
 * and Dispose disposes the hosted control.
 */
using QuadeTo.UIComponents.WPF;
using TalvoMex;
using SELTETIA;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERADeviceDisableEditor.xaml
    /// </summary>
    public partial class TELLERADeviceDisableEditor : TELLERAWorkArea
    {

        private Configuration TheConfig;
        /// <summary>
        /// Set only by the constructor; it stays null after the parameterless constructor, so
        /// SetConfiguration then never calls Setup.
        /// </summary>
        private readonly ICommsStream TheComms;

        public delegate void OnUpdateDelegate();
        public OnUpdateDelegate OnUpdate;


        public TELLERADeviceDisableEditor()
        {
            this.InitializeComponent();
        }
        public TELLERADeviceDisableEditor(Configuration theConfig, ICommsStream _TheComms)
        {
            this.InitializeComponent();

            // A null configuration or comms stream throws TELLERAError before the control is set
            // up, so Setup never receives null.
            TheConfig = theConfig ?? throw new TELLERAError(ResultCode.ERROR_INVALID_PROJECT);
            TheComms = _TheComms ?? throw new TELLERAError(ResultCode.ERROR_NO_COMMS_STREAM);

            TheDeviceDisableControl.Setup(TheConfig, TheComms);

            this.OnRefreshViewEvent += TELLERADeviceDisableEditor_OnRefreshViewEvent;
        }

        private void TELLERADeviceDisableEditor_OnRefreshViewEvent()
        {
            TheDeviceDisableControl.RefreshDeviceStatus();
        }


        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            // Compares references, so passing the same object again skips Setup, while an equal
            // but distinct instance still triggers it.
            bool changed = !ReferenceEquals(TheConfig, RequiredConfiguration);
            TheConfig = RequiredConfiguration;
            if (changed && TheConfig != null && TheComms != null)
            {
                TheDeviceDisableControl.Setup(TheConfig, TheComms);
            }
        }

        public void Dispose()
        {
            TheDeviceDisableControl.Dispose();
        }
    }// end of TELLERADeviceDisableEditor class
} //end of namespace QuadeTo
