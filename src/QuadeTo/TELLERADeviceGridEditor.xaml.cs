using QuadeTo.UIComponents.WPF;
using TalvoMex;
using CaldaTia;
using SELTETIA;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERADeviceGridEditor.xaml
    /// </summary>
    public partial class TELLERADeviceGridEditor : TELLERAWorkArea, IDisposable
    {

        private Configuration TheConfig;
        private readonly ICommsStream TheComms;

        public delegate void OnUpdateDelegate();
        public OnUpdateDelegate OnUpdate;


        public TELLERADeviceGridEditor()
        {
            this.InitializeComponent();
        }
        public TELLERADeviceGridEditor(Configuration theConfig, ICommsStream _TheComms )
        {
            this.InitializeComponent();

            TheConfig = theConfig;

            TheComms = _TheComms;


            // Five less than the work area width, e.g. 1000 gives 995; Resize later uses the full
            // width.
            this.Width = Form1.Workarea_Width - 5;
            this.Height = Form1.Workarea_Height;

            TheDeviceEditControl.TheTabControl.SelectedIndex = Form1.TheForm1.LastGridViewTabIndex;
        }

        public void Resize()
        {
            this.Width = Form1.Workarea_Width;
            this.Height = Form1.Workarea_Height;
        }

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            TheConfig = RequiredConfiguration;
            TheDeviceEditControl.Setup(TheConfig, TheComms);
        }

        /// <summary>
        /// Runs when the configuration reports a new device, possibly off the UI thread, so all UI
        /// work is queued to the Dispatcher. Always returns ERROR_OK; only errors raised while
        /// queuing reach the catch.
        /// </summary>
        private TELLERAError TheProject_onDeviceAdded_invoke(TELLERABasicDevice Device)
        {

            try
            {
                //Use this back ground thread routine to 
                //add the newly created device to the graphical grid/list

                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    TheConfig.AddRemoveRIMZonesAddresses();

                    TheDeviceEditControl.AddDevice(Device);

                    //DetectorTypeEditor function must be called to bring up deviceselection form.
                    //DetectorTypeEditor is set to order of 3.
                    if (Device is DualDetector|| Device is DualDetectorSounder ||	Device is DualDetectorSounderBeacon)
                        {Form1.TheForm1.UpdateMenuDisplay(3);}

                }));
                 
                // ContextIdle runs after the Normal-priority add above and pending layout, so the
                // arrow cursor returns once the new device is shown.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    Form1.TheForm1.Cursor = (Cursors.Arrow);
                }), DispatcherPriority.ContextIdle);

            }
            catch (Exception E)
            {
                Helpers.WriteErrorLog(E, "");
            }

            return ResultCode.ERROR_OK;
        }

        private void TELLERAWorkArea_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a single registration if Loaded fires again; it also drops any
            // other device-add callbacks.
            TheConfig.ClearDeviceAddCallbacks();

            TheConfig.onDeviceAdded += TheProject_onDeviceAdded_invoke;

            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                Form1.TheForm1.Cursor = (Cursors.Arrow);
            }), DispatcherPriority.ContextIdle);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the device edit control when disposing.
        /// </summary>
        /// <param name="disposing">Are you calling this/base Dispose, or is the GC?</param>
        public override void Dispose(bool disposing)
        {
            // With disposing false nothing is released.
            if (disposing) //this is called when WE call Dispose
            {
                TheDeviceEditControl.Dispose();
            }
        }
    }// end of TELLERADeviceGridEditor class
} //end of namespace QuadeTo
