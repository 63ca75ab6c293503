/*
 * Handles the device editor's UI events. Smart door option checkboxes write their checked state
 * into the edited door's enable/disable settings. Label clicks toggle remote indicator entries,
 * and tooltips are closed when the pointer leaves their image. Closing the remote indicator
 * address or zone dropdown makes the configuration reconcile each remote indicator's selections.
 * The release option also recomputes the panel-wide "all released" flag from the fire
 * configuration's smart doors.
 */
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
namespace QuadeTo
{
    /// <summary>
    /// View edit and configure a TELLERA device, add an enclosure, do an ident of the connected device
    /// </summary>
    /// 

    public partial class ViewEditDevice2 : TELLERAWorkArea, IDisposable
    {
        /// <summary>
        /// Static, so it is loaded once and shared by every editor instance.
        /// </summary>
        private static readonly BitmapImage DefaultHelpImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\help_questionmark.png"));

        public delegate void OnUpdateDelegate(TELLERABasicDevice OldDevice, TELLERABasicDevice NewDevice);

        #region XAML FUNCTIONS

        #region CALLBACKS (OPTION CHANGES)




        private void SmartDoorOption_Click(object sender, RoutedEventArgs e)
        {
            CheckBox thecb = (CheckBox)sender;
            // Only a smart door is changed; for any other edited device the click does nothing.
            SmartDoor sd = TheEditDevice as SmartDoor;

            if (sd != null)
            {
                switch (thecb.Name)
                {
                    case ("cb_IndivRelease"):
                        {
                            // IsChecked is nullable, so both unchecked and indeterminate map to 0
                            // and only true maps to 1.
                            sd.IndividualDailyTimedRelease = new EnableDisableSetting((EnableDisableSettings)(thecb.IsChecked == true ? 1 : 0));

                            // The first door whose value is 0 sets the flag to Disabled and
                            // returns; otherwise each door sets it to Enabled. For doors with
                            // values 1, 0 the flag goes Enabled, then Disabled. If no doors are
                            // found, the flag is left unchanged.
                            foreach (TELLERABasicDevice ebd in this._TheConfig.GetAllDevicesByDeviceType(typeof(SmartDoor), FireInfoType.Fire, true))
                            {
                                if ((int)((SmartDoor)ebd).IndividualDailyTimedRelease.Value == 0)
                                {
                                    TheCIEDevice.SmartDoorAllReleased = (EnableDisableSetting)EnableDisableSettings.Disabled;
                                    return;
                                }
                                else
                                {
                                    TheCIEDevice.SmartDoorAllReleased = (EnableDisableSetting)EnableDisableSettings.Enabled;
                                }
                            }
                            break;
                        }
                    case ("cb_PlungeRel"):
                        {
                            // Same mapping as the release option, but no panel-wide flag depends
                            // on it.
                            sd.PlungerReleaseMonitor = new EnableDisableSetting((EnableDisableSettings)(thecb.IsChecked == true ? 1 : 0));
                            break;
                        }
                }
            }

        }

        #endregion CALLBACK




        // if a label is clicked then toggle checkbox
        private void TextBlock_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left-button press toggles; other buttons pass through untouched.
            if (e.ChangedButton == MouseButton.Left)
            {
                TextBlock thetxtb = sender as TextBlock;
                if (thetxtb != null)
                {
                    RIMIndicatorData rd = thetxtb.DataContext as RIMIndicatorData;
                    if (rd != null)
                    {
                        rd.IsChecked = !rd.IsChecked;
                        // Marking the event handled stops it routing any further once the bound
                        // data has been toggled.
                        e.Handled = true;
                    }
                }
            }
        }



        private void EN54_Exclaim_MouseLeave(object sender, MouseEventArgs e)
        {
            Image theImage = (Image)sender;
            // The tooltip is closed explicitly when the pointer leaves the image.
            if ((ToolTip)theImage.ToolTip != null)
            {
                ((ToolTip)theImage.ToolTip).IsOpen = false;
            }
        }


        /// <summary>
        /// Each remote indicator's selections are adjusted first, and the address list is rebuilt
        /// afterwards.
        /// </summary>
        private void RimAddressesComboBox_DropDownClosed(object sender, EventArgs e)
        {
            foreach (TELLERABasicDevice ebd in TheConfig.GetAllFireDevices())
            {
                if (ebd as RemoteIndicator != null)
                {
                    TheConfig.AdjustRIMSelections(ebd as RemoteIndicator);
                }
            }

            TheConfig.UpdateRIMAddresses();
        }

        private void RimZonesComboBox_DropDownClosed(object sender, EventArgs e)
        {
            // Zones are refreshed before the selections are adjusted, the reverse of the order in
            // the address handler.
            TheConfig.UpdateRIMZones();

            foreach (TELLERABasicDevice ebd in TheConfig.GetAllFireDevices())
            {
                if (ebd as RemoteIndicator != null)
                {
                    TheConfig.AdjustRIMSelections(ebd as RemoteIndicator);
                }
            }

        }



        #endregion XAML FUNCTIONS 
    }
}
