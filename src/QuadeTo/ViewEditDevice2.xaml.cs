/*
 * Editing view for a single device within a configuration. A constructor stores the device and
 * sets up the help-button tooltips. SetConfiguration then stores the configuration, adjusts
 * remote-indicator selections, fetches the CIE device, shows or hides the zone controls for the
 * pack type and calls PropagateAllSettings. SetConfiguration has to run before the edit device or
 * configuration accessors return anything other than null.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using QuadeTo.Properties;

namespace QuadeTo
{
    public partial class ViewEditDevice2 : TELLERAWorkArea, IDisposable
    {
        #region Fields, Properties, and Constructors

        /// <summary>
        /// Field initializers run before either constructor body, so brand and release phase are
        /// read from the main form once, when the view is created.
        /// </summary>
        private readonly BrandSetting SystemBrand      = Form1.TheForm1.SystemBrand;
        private readonly int          ReleasePhase     = Form1.TheForm1.ReleasePhase;
        private readonly TELLERABasicDevice _TheDevice;
        private          TELLERABasicDevice TheEditDevice;
        private          Configuration  _TheConfig;
        public           CIE            TheCIEDevice;
        private bool HasDetectorInput;
        private int  DetectorInputIndex;
        private int  DetectorInputCount;
        private bool HasSounderOutput;
        private int  SounderOutputIndex;
        private int  SounderOutputCount;
        private bool HasBeaconOutput;
        private int  BeaconOutputIndex;
        private int  BeaconOutputCount;

        private List<string> PossibleSKUList = new List<string>();

        private readonly List<ComboBox> ProductCodeList = new List<ComboBox>();

        public TELLERABasicDevice TheDevice => _TheDevice;

        public TELLERABasicDevice GetEditDevice => TheEditDevice;

        public Configuration TheConfig => _TheConfig;

        public event OnUpdateDelegate OnUpdate;

        public ViewEditDevice2()
        {
            InitializeComponent();

            // The tooltips below take this string when they are built, so later changes to these
            // text blocks do not update their tooltip content.
            RimZonesText.Text     = Properties.Resources.RIM_None;
            RimAddressesText.Text = Properties.Resources.RIM_None;

            var toolTipZoneSelection = new ToolTip
            {
                Content = RimZonesText.Text
            };
            RimZonesText.ToolTip = toolTipZoneSelection;

            ToolTip toolTipAddressSelection = new ToolTip
            {
                Content = RimAddressesText.Text
            };
            RimAddressesText.ToolTip = toolTipAddressSelection;


            var ttHelp = new ToolTip
            {
                Content = Properties.Resources.Device_IdentHelp
            };
            var ttClose = new ToolTip
            {
                Content = Properties.Resources.IdentHelpText_Close
            };

            IdentHelpButton.IconImage = DefaultHelpImage;

            IdentHelpButton.ToolTip = ttHelp;
            IdentHelpPanel.ToolTip  = ttClose;
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one leaves the RIM texts and their tooltips
        /// unset.
        /// </summary>
        public ViewEditDevice2(TELLERABasicDevice Device)
        {
            InitializeComponent();

            _TheDevice = Device;

            var ttHelp = new ToolTip
            {
                Content = Properties.Resources.Device_IdentHelp
            };
            var ttClose = new ToolTip
            {
                Content = Properties.Resources.IdentHelpText_Close
            };

            IdentHelpButton.IconImage = DefaultHelpImage;

            IdentHelpButton.ToolTip = ttHelp;
            IdentHelpPanel.ToolTip  = ttClose;
        }

        #endregion

        #region Set Config

        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            _TheConfig = RequiredConfiguration;

            // The edit device is the same object as the stored device, not a copy, so edits made
            // through it change that device directly. With the parameterless constructor both stay
            // null and the remote-indicator branch is skipped.
            TheEditDevice = _TheDevice;

            //-----------Remote Indicator------------

            if (TheEditDevice is RemoteIndicator remoteIndicator)
            {
                TheConfig.AdjustRIMSelections(remoteIndicator);
            }


            TheCIEDevice = _TheConfig.GetCIEDevice();

            // The enum value's name selects the case; any pack type not listed leaves the zone
            // label and zone control with their current visibility.
            switch (_TheConfig.SelectedPackType.ToString())
            {
                case "Pack2":
                case "Pack3":
                case "CIE":
                    ZoneLabel.Visibility           = Visibility.Visible;
                    TELLERA_UI_Zone1.Visibility        = Visibility.Visible;
                    break;
                case "IZM":
                case "VZM":
                    ZoneLabel.Visibility           = Visibility.Hidden;
                    TELLERA_UI_Zone1.Visibility        = Visibility.Hidden;
                    break;
            }

            // Runs last, after the configuration, edit device and CIE device have been assigned.
            PropagateAllSettings();
        }

        #endregion
    }
}
