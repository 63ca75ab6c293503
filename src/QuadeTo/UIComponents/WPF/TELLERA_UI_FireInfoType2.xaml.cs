/*
 * Lets the user choose whether a device belongs to the fire or the information group through three
 * check boxes, and writes the choice back to the device. SetupUIComponent must run first: it
 * stores the configuration and the device, enables a box only when the device lists that type
 * among its possible zone types, and ticks the box that matches the device's current setting. The
 * Checked handlers pass a type to ProcessSetting, which lets OnBeforeChange veto it, stores it on
 * the device and raises OnChange. When the change is accepted the other boxes are cleared; when it
 * is vetoed the clicked box is cleared again.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_FireInfoType2.xaml
    /// </summary>
    public partial class TELLERA_UI_FireInfoType2 : UserControl
    {

        /// <summary>
        /// Handlers return false to refuse a change from OldSetting to NewSetting; with several
        /// handlers attached, only the value returned by the last one is used.
        /// </summary>
        public delegate bool BeforeChangedEventDelegate(CaldaTia.FireInfoType OldSetting, CaldaTia.FireInfoType NewSetting);
        public delegate void ChangedEventDelegate();

        public event BeforeChangedEventDelegate OnBeforeChange;
        public event ChangedEventDelegate OnChange;

        /// <summary>
        /// Set only by SetupUIComponent, and ProcessSetting reads TheDevice, so the control must be
        /// set up before any box is clicked.
        /// </summary>
        Configuration TheConfiguration;
        CaldaTia.TELLERABasicDevice TheDevice;
                

        public TELLERA_UI_FireInfoType2()
        {
            InitializeComponent();
        }


        
        public void SetupUIComponent(ref Configuration TargetConfiguration, CaldaTia.TELLERABasicDevice TargetDevice)
        {
            TheConfiguration = TargetConfiguration;
            TheDevice = TargetDevice;

            //Look at Device to see which boxes can be chosen and which one should be checked...
            //Depending on the possible zone types of the device, enable/disable the boxes and set their state.

            if (TheDevice._PossibleZoneTypes.Contains(CaldaTia.FireInfoType.Fire))
            {
                FireBox.IsEnabled = true;
                FireBoxLabel.IsEnabled = true;
            }
            else
            {
                FireBox.IsEnabled = false;
                FireBoxLabel.IsEnabled = false;
            }

            if (TheDevice._PossibleZoneTypes.Contains(CaldaTia.FireInfoType.Info))
            {
                InformationBox.IsEnabled = true;
                InformationBoxLabel.IsEnabled = true;
            }
            else
            {
                InformationBox.IsEnabled = false;
                InformationBoxLabel.IsEnabled = false;
            }

            //Disabled for 2.12.1
            SystemBox.IsEnabled = false;
            SystemBoxLabel.IsEnabled = false;


            //sort out which is checked...
            switch (TheDevice.FireInfoType.Value)
            {
                case CaldaTia.FireInfoType.Fire:
                    FireBox.IsChecked = true;
                    InformationBox.IsChecked = false;
                    SystemBox.IsChecked = false;
                    break;
                case CaldaTia.FireInfoType.Info:
                    FireBox.IsChecked = false;
                    InformationBox.IsChecked = true;
                    SystemBox.IsChecked = false;
                    break;
            }
        }

        private void FireBox_Checked(object sender, RoutedEventArgs e)
        {
            // Clearing the other boxes raises no Checked event, so ProcessSetting is not called a
            // second time.
            if(ProcessSetting(CaldaTia.FireInfoType.Fire))
            {
                InformationBox.IsChecked = false;
                SystemBox.IsChecked = false;
            }
            else
            {
                FireBox.IsChecked = false;
            }
        }

        private void InformationBox_Checked(object sender, RoutedEventArgs e)
        {
            if (ProcessSetting(CaldaTia.FireInfoType.Info))
            {
                FireBox.IsChecked = false;
                SystemBox.IsChecked = false;
            }
            else
            {
                InformationBox.IsChecked = false;
            }
        }

        private void SystemBox_Checked(object sender, RoutedEventArgs e)
        {
            if (ProcessSetting(CaldaTia.FireInfoType.Info))
            {
                InformationBox.IsChecked = false;
                SystemBox.IsChecked = false;
            }
            else
            {
                InformationBox.IsChecked = false;
            }
        }


        /// <summary>
        /// Attempts to process a new setting for fire types...
        /// Returns false if it cant do the new setting, or user cancels out of it.
        /// </summary>
        /// <param name="NewSetting"></param>
        /// <returns></returns>
        private bool ProcessSetting(CaldaTia.FireInfoType NewSetting)
        {
            
            // With no OnBeforeChange handler attached, the change is always accepted.
            bool success = true;

            if (OnBeforeChange != null)
            {
                // The old value is read before the device is updated, so handlers see the real
                // transition, for example Fire to Info.
                success = OnBeforeChange(TheDevice.FireInfoType.Value, NewSetting);
            }

            if (success)
            {
                TheDevice.FireInfoType = (FireInfoTypeSetting)NewSetting;
                if (OnChange != null)
                {
                    OnChange();
                }
            }

            return (success);
        }

    }
}
