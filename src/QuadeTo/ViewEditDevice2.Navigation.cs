using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using CaldaTia;

namespace QuadeTo
{
    /// <summary>
    /// Device-to-device navigation of the editor (the editor menu's prior and next buttons), the
    /// ident and signal path callbacks, and the release of the main window's navigation events.
    /// </summary>
    public partial class ViewEditDevice2
    {
        private void DevIdent_OnUpdate(StructuredText Ident)
        {
            TheEditDevice.SetIdent(Ident);
            TheConfig.DirtyFlag = true;
        }

        /// <summary>
        /// A signal path box names the device's parent (the panel or a range extender).
        /// </summary>
        private void SignalPathUpdate(TELLERABasicDevice ParentDevice)
        {
            TheEditDevice.SetParentDevice(ParentDevice);
            TheConfig.DirtyFlag = true;
        }

        /// <summary>
        /// A text box commits its text when it loses focus, so focus is cleared before another
        /// tab is shown.
        /// </summary>
        private void Items_CurrentChanging(object sender, CurrentChangingEventArgs e)
        {
            Keyboard.ClearFocus();
        }

        private void Device_Backward_Button_Click()
        {
            ShowNeighbourDevice(-1);
        }

        private void Device_Forward_Button_Click()
        {
            ShowNeighbourDevice(1);
        }

        /// <summary>
        /// Opens the editor of the device before (-1) or after (1) this one in address order; from
        /// the first or last device the editor goes back to its home view like the home button.
        /// </summary>
        private void ShowNeighbourDevice(int Step)
        {
            Collection<TELLERABasicDevice> Devices = TheConfig.GetAllDevices(true);
            int Index = Devices.IndexOf(TheDevice) + Step;
            if (Index < 0 || Index >= Devices.Count || Devices.IndexOf(TheDevice) < 0)
            {
                Device_Home_Button_Click();
                return;
            }

            Keyboard.ClearFocus();
            if (Keyboard.FocusedElement != null)
                return;

            if (TheConfig.DirtyFlag)
                OnUpdate?.Invoke(TheDevice, TheEditDevice);
            if (TheEditDevice is RemoteIndicator)
            {
                TheConfig.UpdateRIMZones();
                TheConfig.UpdateRIMAddresses();
            }
            TheEditDevice.Dispose();
            Dispose(true);
            TheConfig.ViewAndEditDevice(Devices[Index]);
        }

        /// <summary>
        /// The main window's navigation events no longer reach this page.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Form1.TheForm1.GotoHome -= Device_Home_Button_Click;
                Form1.TheForm1.GotoPrior -= Device_Backward_Button_Click;
                Form1.TheForm1.GotoNext -= Device_Forward_Button_Click;
                DevIdentEditor.OnChange -= DevIdent_OnUpdate;
            }
            base.Dispose(disposing);
        }
    }
}
