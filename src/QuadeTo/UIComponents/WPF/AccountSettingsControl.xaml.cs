/*
 * Lets the user edit the account settings of the CIE device that a Configuration holds, inside a
 * WPF user control. SetupUIComponent must be called once after construction: it stores the
 * configuration and the device, copies each setting into its text box, then subscribes LostFocus
 * handlers. Each handler trims the typed text, writes it into the device's AccountSettings, puts
 * the stored result back into the box and marks the configuration dirty. Per-side settings are
 * keyed by CaldaTia.InternalExternalType, and one handler serves both sides of a setting. A button
 * shows or hides the right-hand panel, and Dispose detaches the handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    public partial class AccountSettingsControl : UserControl, IDisposable
    {
        public AccountSettingsControl()
        {
            // InitializeComponent builds the named controls from the XAML, so nothing may touch
            // AccountCompany or the other boxes before it runs.
            InitializeComponent();
        }

        /// <summary>
        /// Call once per control: a second call would subscribe every handler again. Handlers are
        /// attached only here, after TheEditDevice is set, because each one dereferences it.
        /// </summary>
        public void SetupUIComponent(Configuration TargetConfiguration)
        {
            TheConfiguration = TargetConfiguration;

            // Every handler later writes into this same device object.
            TheEditDevice = TheConfiguration.GetCIEDevice();

            // The address fields are objects read through ToString and written through SetString,
            // not plain strings.
            AccountCompany.Text = TheEditDevice.AccountSettings.Company.ToString();
            AccountAddress1.Text = TheEditDevice.AccountSettings.AddressLine1.ToString();
            AccountAddress2.Text = TheEditDevice.AccountSettings.AddressLine2.ToString();
            AccountTown.Text = TheEditDevice.AccountSettings.Town.ToString();
            AccountCounty.Text = TheEditDevice.AccountSettings.County.ToString();
            AccountPostCode.Text = TheEditDevice.AccountSettings.PostCode.ToString();
            AccountCountry.Text = TheEditDevice.AccountSettings.Country.ToString();

            // The serial numbers, transmitter IDs and account numbers are plain strings, and
            // nothing in this file writes edits to them back to the device.
            AccountSPTSerialNo.Text = TheEditDevice.AccountSettings.IntSPTSerial;
            AccountExtSPTSerialNo.Text = TheEditDevice.AccountSettings.ExtSPTSerial;

            IntTransmitterID.Text = TheEditDevice.AccountSettings.IntTransmitterID;
            IntAccountNo.Text = TheEditDevice.AccountSettings.IntSPTAccount;

            ExtTransmitterID.Text = TheEditDevice.AccountSettings.ExtTransmitterID;
            ExtAccountNo.Text = TheEditDevice.AccountSettings.ExtSPTAccount;

            // Event handlers for main account settings
            AccountCompany.LostFocus += AccountCompany_LostFocus;
            AccountAddress1.LostFocus += AccountAddress1_LostFocus;
            AccountAddress2.LostFocus += AccountAddress2_LostFocus;
            AccountTown.LostFocus += AccountTown_LostFocus;
            AccountCounty.LostFocus += AccountCounty_LostFocus;
            AccountPostCode.LostFocus += AccountPostCode_LostFocus;
            AccountCountry.LostFocus += AccountCountry_LostFocus;

            // Internal side. Of these fifteen settings, only InstallerID, IP address, gateway and
            // netmask get a LostFocus handler below, so edits to the others are not written back
            // by this control.
            AccountInstallerIDInt.Text = TheEditDevice.AccountSettings.InstallerID[CaldaTia.InternalExternalType.Int];
            // The IP address, gateway and netmask entries are objects shown through ToString, like
            // the address fields.
            AccountIPAddressInt.Text = TheEditDevice.AccountSettings.IP_Address_CIE[CaldaTia.InternalExternalType.Int].ToString();
            AccountGatewayInt.Text = TheEditDevice.AccountSettings.Default_Gateway[CaldaTia.InternalExternalType.Int].ToString();
            AccountNetmaskInt.Text = TheEditDevice.AccountSettings.Netmask[CaldaTia.InternalExternalType.Int].ToString();
            AccountIPviaIPInt.Text = TheEditDevice.AccountSettings.IP_Addresses_via_IP[CaldaTia.InternalExternalType.Int];
            AccountPortviaIPInt.Text = TheEditDevice.AccountSettings.IP_Ports_via_IP[CaldaTia.InternalExternalType.Int];
            AccountGPRSAccessInt.Text = TheEditDevice.AccountSettings.GPRS_Accesspoint[CaldaTia.InternalExternalType.Int];
            AccountIPviaGPRSInt.Text = TheEditDevice.AccountSettings.IP_Addresses_via_GPRS[CaldaTia.InternalExternalType.Int];
            AccountPortviaGPRSInt.Text = TheEditDevice.AccountSettings.IP_Ports_via_GPRS[CaldaTia.InternalExternalType.Int];
            AccountPathListInt.Text = TheEditDevice.AccountSettings.PathsList[CaldaTia.InternalExternalType.Int];
            AccountARCSelectedInt.Text = TheEditDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Int];
            Account_MACAddressInt.Text = TheEditDevice.AccountSettings.MAC_Address[CaldaTia.InternalExternalType.Int];
            AccountPanelTypeInt.Text = TheEditDevice.AccountSettings.PanelType[CaldaTia.InternalExternalType.Int];
            AccountSIMGSMNumberInt.Text = TheEditDevice.AccountSettings.SIM_GSM_Number[CaldaTia.InternalExternalType.Int];
            AccountProtocolVersionInt.Text = TheEditDevice.AccountSettings.ProtocolVersion[CaldaTia.InternalExternalType.Int];

            AccountInstallerIDInt.LostFocus += AccountInstallerID_LostFocus;
            AccountIPAddressInt.LostFocus += AccountIPAddress_LostFocus;
            AccountGatewayInt.LostFocus += AccountGateway_LostFocus;
            AccountNetmaskInt.LostFocus += AccountNetmask_LostFocus;

            // The external side mirrors the internal block, reading the Ext entry of each setting.
            AccountInstallerIDExt.Text = TheEditDevice.AccountSettings.InstallerID[CaldaTia.InternalExternalType.Ext];
            AccountIPAddressExt.Text = TheEditDevice.AccountSettings.IP_Address_CIE[CaldaTia.InternalExternalType.Ext].ToString();
            AccountGatewayExt.Text = TheEditDevice.AccountSettings.Default_Gateway[CaldaTia.InternalExternalType.Ext].ToString();
            AccountNetmaskExt.Text = TheEditDevice.AccountSettings.Netmask[CaldaTia.InternalExternalType.Ext].ToString();
            AccountIPviaIPExt.Text = TheEditDevice.AccountSettings.IP_Addresses_via_IP[CaldaTia.InternalExternalType.Ext];
            AccountPortviaIPExt.Text = TheEditDevice.AccountSettings.IP_Ports_via_IP[CaldaTia.InternalExternalType.Ext];
            AccountGPRSAccessExt.Text = TheEditDevice.AccountSettings.GPRS_Accesspoint[CaldaTia.InternalExternalType.Ext];
            AccountIPviaGPRSExt.Text = TheEditDevice.AccountSettings.IP_Addresses_via_GPRS[CaldaTia.InternalExternalType.Ext];
            AccountPortviaGPRSExt.Text = TheEditDevice.AccountSettings.IP_Ports_via_GPRS[CaldaTia.InternalExternalType.Ext];
            AccountPathListExt.Text = TheEditDevice.AccountSettings.PathsList[CaldaTia.InternalExternalType.Ext];
            AccountARCSelectedExt.Text = TheEditDevice.AccountSettings.ARCConfig[CaldaTia.InternalExternalType.Ext];
            Account_MACAddressExt.Text = TheEditDevice.AccountSettings.MAC_Address[CaldaTia.InternalExternalType.Ext];
            AccountPanelTypeExt.Text = TheEditDevice.AccountSettings.PanelType[CaldaTia.InternalExternalType.Ext];
            AccountSIMGSMNumberExt.Text = TheEditDevice.AccountSettings.SIM_GSM_Number[CaldaTia.InternalExternalType.Ext];
            AccountProtocolVersionExt.Text = TheEditDevice.AccountSettings.ProtocolVersion[CaldaTia.InternalExternalType.Ext];

            // These are the same handlers as on the Int boxes, so leaving either box commits both
            // the Int and the Ext value.
            AccountInstallerIDExt.LostFocus += AccountInstallerID_LostFocus;
            AccountIPAddressExt.LostFocus += AccountIPAddress_LostFocus;
            AccountGatewayExt.LostFocus += AccountGateway_LostFocus;
            AccountNetmaskExt.LostFocus += AccountNetmask_LostFocus;
        }

        /// <summary>
        /// The handler ignores sender and rewrites both sides from their boxes, which keeps them in
        /// step whichever box lost focus.
        /// </summary>
        private void AccountInstallerID_LostFocus(object sender, RoutedEventArgs e)
        {
            // A chained assignment yields the assigned value, so the box receives the trimmed text
            // itself. For example, typing "  12 " leaves "12" both in the settings and on screen.
            AccountInstallerIDInt.Text = TheEditDevice.AccountSettings.InstallerID[CaldaTia.InternalExternalType.Int] = AccountInstallerIDInt.Text.Trim();
            AccountInstallerIDExt.Text = TheEditDevice.AccountSettings.InstallerID[CaldaTia.InternalExternalType.Ext] = AccountInstallerIDExt.Text.Trim();
            // The flag is set on every loss of focus, even if the text did not change.
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// The seven address handlers share one pattern: trim, store through SetString, and show
        /// SetString's return value.
        /// </summary>
        private void AccountCompany_LostFocus(object sender, RoutedEventArgs e)
        {
            // The box shows what SetString returns, not what was typed, so the screen reflects the
            // stored value.
            AccountCompany.Text = TheEditDevice.AccountSettings.Company.SetString(AccountCompany.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        private void AccountAddress1_LostFocus(object sender, RoutedEventArgs e)
        {
            AccountAddress1.Text = TheEditDevice.AccountSettings.AddressLine1.SetString(AccountAddress1.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        private void AccountAddress2_LostFocus(object sender, RoutedEventArgs e)
        {
            AccountAddress2.Text = TheEditDevice.AccountSettings.AddressLine2.SetString(AccountAddress2.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        private void AccountTown_LostFocus(object sender, RoutedEventArgs e)
        {
            AccountTown.Text = TheEditDevice.AccountSettings.Town.SetString(AccountTown.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        private void AccountCounty_LostFocus(object sender, RoutedEventArgs e)
        {
            AccountCounty.Text = TheEditDevice.AccountSettings.County.SetString(AccountCounty.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        private void AccountPostCode_LostFocus(object sender, RoutedEventArgs e)
        {
            AccountPostCode.Text = TheEditDevice.AccountSettings.PostCode.SetString(AccountPostCode.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        private void AccountCountry_LostFocus(object sender, RoutedEventArgs e)
        {
            AccountCountry.Text = TheEditDevice.AccountSettings.Country.SetString(AccountCountry.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Declared with EventArgs, yet it can be attached to LostFocus because a method group
        /// converts to RoutedEventHandler when its parameter types are less derived.
        /// </summary>
        private void AccountIPAddress_LostFocus(object sender, EventArgs e)
        {
            TextBox textbox = (TextBox)sender;
            // The Int and Ext addresses are both stored and redisplayed from their own boxes, as
            // in the installer ID handler.
            AccountIPAddressInt.Text = TheEditDevice.AccountSettings.IP_Address_CIE[CaldaTia.InternalExternalType.Int].SetString(AccountIPAddressInt.Text.Trim());
            AccountIPAddressExt.Text = TheEditDevice.AccountSettings.IP_Address_CIE[CaldaTia.InternalExternalType.Ext].SetString(AccountIPAddressExt.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// The gateway follows the same two-sided store-and-redisplay pattern as the IP address.
        /// </summary>
        private void AccountGateway_LostFocus(object sender, EventArgs e)
        {
            AccountGatewayInt.Text = TheEditDevice.AccountSettings.Default_Gateway[CaldaTia.InternalExternalType.Int].SetString(AccountGatewayInt.Text.Trim());
            AccountGatewayExt.Text = TheEditDevice.AccountSettings.Default_Gateway[CaldaTia.InternalExternalType.Ext].SetString(AccountGatewayExt.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// The netmask is handled like the gateway, one handler for both sides.
        /// </summary>
        private void AccountNetmask_LostFocus(object sender, EventArgs e)
        {
            AccountNetmaskInt.Text = TheEditDevice.AccountSettings.Netmask[CaldaTia.InternalExternalType.Int].SetString(AccountNetmaskInt.Text.Trim());
            AccountNetmaskExt.Text = TheEditDevice.AccountSettings.Netmask[CaldaTia.InternalExternalType.Ext].SetString(AccountNetmaskExt.Text.Trim());
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// The button's Tag records the panel state: "0" means hidden. Any other Tag value is
        /// treated as shown, so the next click hides the panel.
        /// </summary>
        private void advanced_options_Click(object sender, EventArgs e)
        {
            if (advanced_options.Tag.ToString() == "0")
            {
                advanced_options.Tag = "1";
                // The button caption comes from the resources and names the action the next click
                // will take.
                advanced_options.Content = Properties.Resources.Account_Hide_Advanced;
                RightPanel.Visibility = Visibility.Visible;
            }
            else
            {
                advanced_options.Tag = "0";
                advanced_options.Content = Properties.Resources.Account_Show_Advanced;
                // Hidden keeps the panel's layout space reserved, unlike Collapsed, so the rest of
                // the form does not shift when toggled.
                RightPanel.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Both fields stay null until SetupUIComponent runs. The LostFocus handlers rely on them
        /// and are subscribed only after they are set.
        /// </summary>
        private Configuration TheConfiguration;
        private CaldaTia.CIE TheEditDevice;

        #region "IDisposable Support"

        /// <summary>
        /// Makes the unsubscribing in Dispose run at most once.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Only the managed path does work: it detaches every LostFocus handler subscribed in
        /// SetupUIComponent, so the text boxes no longer hold delegates to this control.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Removing a handler that was never added does nothing, so disposing before
                    // SetupUIComponent is harmless.
                    AccountCompany.LostFocus -= AccountCompany_LostFocus;
                    AccountAddress1.LostFocus -= AccountAddress1_LostFocus;
                    AccountAddress2.LostFocus -= AccountAddress2_LostFocus;
                    AccountTown.LostFocus -= AccountTown_LostFocus;
                    AccountCounty.LostFocus -= AccountCounty_LostFocus;
                    AccountPostCode.LostFocus -= AccountPostCode_LostFocus;
                    AccountCountry.LostFocus -= AccountCountry_LostFocus;
                    AccountInstallerIDInt.LostFocus -= AccountInstallerID_LostFocus;
                    AccountIPAddressInt.LostFocus -= AccountIPAddress_LostFocus;
                    AccountGatewayInt.LostFocus -= AccountGateway_LostFocus;
                    AccountNetmaskInt.LostFocus -= AccountNetmask_LostFocus;
                    AccountInstallerIDExt.LostFocus -= AccountInstallerID_LostFocus;
                    AccountIPAddressExt.LostFocus -= AccountIPAddress_LostFocus;
                    AccountGatewayExt.LostFocus -= AccountGateway_LostFocus;
                    AccountNetmaskExt.LostFocus -= AccountNetmask_LostFocus;
                }

                // Set after the unsubscribing, so any further call to Dispose returns at once.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Public entry point that runs the managed cleanup path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
