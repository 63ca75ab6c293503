/*
 * A WPF about panel shows the version and registration details and lets the user file an error
 * report by mail through MAPI. The constructor keeps the configuration and asks it to open this
 * control as a notification; the header's close event and the OK button both ask that same
 * configuration to close it. The error-report button opens a dialog whose result comes back to
 * ErrorReport_OnClick: Yes sends the mail at once, No opens it in the mail client, and any other
 * result does nothing. Recipient lists go through SplitAddresses, which reduces "Name <address>"
 * entries to bare lower-case addresses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using QuadeTo.Properties;
using SendFileTo;

namespace QuadeTo.UIComponents.WPF
{
    public partial class AboutBox : UserControl
    {
        private readonly Configuration TargetConfiguration;

        public AboutBox(Configuration targetconfiguration, string Version, Form1.SystemRegistration RegistrationDetails)
        {
            
            InitializeComponent();

            TargetConfiguration = targetconfiguration;

            HeaderBar.OnClose += HeaderBar_OnClose;
            // Registers this control with the configuration as the open notification; both close
            // handlers below go back through the same stored instance.
            TargetConfiguration.RequestOpenNotification(this, null, false);
            OKButton.Content = QuadeTo.Properties.Resources.MessageBox_Ok;
            OKButton.IsDefault = true;
            this.VersionNumber.Text = Version;
            this.RegisteredUser.Text = RegistrationDetails.UserName;
            this.RegisteredCompany.Text = RegistrationDetails.UserCompany;
            this.RegisteredEmail.Text = RegistrationDetails.UserEmail;
            // The beta badge is hidden every time this panel is built.
            this.image_beta.Visibility = Visibility.Hidden;
        }

        private void HeaderBar_OnClose()
        {
            // The null cast picks the overload taking a close delegate, so no callback is passed.
            TargetConfiguration.RequestCloseNotification((Configuration.NotificationClosedDelegate)null);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification((Configuration.NotificationClosedDelegate)null);
        }

        private void SendErrorButton_Click(object sender, RoutedEventArgs e)
        {
            List<string> ButtonTexts = new List<string>()
            {
                QuadeTo.Properties.Resources.ErrorReport_SendNow,
                QuadeTo.Properties.Resources.ErrorReport_ViewNow,
                QuadeTo.Properties.Resources.ErrorReport_Cancel
            };

            // The dialog object is not stored; its choice arrives only through the
            // ErrorReport_OnClick callback handed in here.
            ModalDialogErrorReport errorReport = new ModalDialogErrorReport(ModalDialogErrorReport.MessageBoxButtons.YesNoCancel, "User Error Report", ErrorReport_OnClick, true, ButtonTexts);
        }

        private void ErrorReport_OnClick(ModalDialogErrorReport Sender, ModalDialogErrorReport.DialogResultValue Result)
        {
            // A null sender ends the handler without sending anything.
            if (Sender != null)
            {
                ModalDialogErrorReport Dialog = Sender;
                switch (Result)
                {
                    // Yes calls SendMailDirect, so the mail goes out without the compose window.
                    case ModalDialogErrorReport.DialogResultValue.Yes:

                        SendFileTo.MAPI mapi = new MAPI();
                        // A log is attached only when its dialog flag is set and the file exists;
                        // the relative name resolves against the current working directory.
                        if (Dialog.SendCommsLog && File.Exists("CommsLog.txt"))
                        {
                            mapi.AddAttachment("CommsLog.txt");
                        }

                        if (Dialog.SendConnectionLog && File.Exists("ConnectionLog.txt"))
                        {
                            mapi.AddAttachment("ConnectionLog.txt");
                        }

                        if (Dialog.SendErrorLog && File.Exists("ErrorLog.txt"))
                        {
                            mapi.AddAttachment("ErrorLog.txt");
                        }

                        // To, Cc and Bcc are read from static members of ModalDialogErrorReport,
                        // not from this dialog; an empty string skips that recipient call.
                        if (ModalDialogErrorReport.To.Length > 0)
                        {
                            mapi.AddRecipientTo(SplitAddresses(ModalDialogErrorReport.To));
                        }

                        if (ModalDialogErrorReport.Cc.Length > 0)
                        {
                            mapi.AddRecipientCC(SplitAddresses(ModalDialogErrorReport.Cc));
                        }

                        if (ModalDialogErrorReport.Bcc.Length > 0)
                        {
                            mapi.AddRecipientBCC(SplitAddresses(ModalDialogErrorReport.Bcc));
                        }


                        mapi.SendMailDirect(Dialog.Subject, Dialog.Message);
                        break;
                    // No repeats the Yes steps but calls SendMailPopup, so the user sees the
                    // message before it is sent.
                    case ModalDialogErrorReport.DialogResultValue.No:

                        SendFileTo.MAPI mapi2 = new MAPI();
                        if (Dialog.SendCommsLog && File.Exists("CommsLog.txt"))
                        {
                            mapi2.AddAttachment("CommsLog.txt");
                        }

                        if (Dialog.SendConnectionLog && File.Exists("ConnectionLog.txt"))
                        {
                            mapi2.AddAttachment("ConnectionLog.txt");
                        }

                        if (Dialog.SendErrorLog && File.Exists("ErrorLog.txt"))
                        {
                            mapi2.AddAttachment("ErrorLog.txt");
                        }

                        if (ModalDialogErrorReport.To.Length > 0)
                        {
                            mapi2.AddRecipientTo(SplitAddresses(ModalDialogErrorReport.To));
                        }

                        if (ModalDialogErrorReport.Cc.Length > 0)
                        {
                            mapi2.AddRecipientCC(SplitAddresses(ModalDialogErrorReport.Cc));
                        }

                        if (ModalDialogErrorReport.Bcc.Length > 0)
                        {
                            mapi2.AddRecipientBCC(SplitAddresses(ModalDialogErrorReport.Bcc));
                        }


                        mapi2.SendMailPopup(Dialog.Subject, Dialog.Message);

                        break;
                }

            }
        }

        private string SplitAddresses(string addresses)
        {
            List<string> addressList = new List<string>();
            string returnString = "";
            char[] separators = new char[]{ ';' };
            char[] separators2 = new char[] { '<', '>' };

            var splittedAddresses = addresses.Split(separators);

            foreach (var splittedAddress in splittedAddresses)
            {
                var anAddress = splittedAddress.Split(separators2);
                // Split always returns at least one element, so the else-if branch covers every
                // entry that contains a bracket.
                if (anAddress.GetLength(0) == 1)
                {
                    addressList.Add(anAddress[0].Trim().ToLower() + "; ");
                }else if (anAddress.GetLength(0) > 1)
                {
                    addressList.Add(anAddress[1].Trim().ToLower() + "; ");
                }
            }

            foreach (var address in addressList)
            {
                returnString += address;
            }
            // Whitespace is trimmed first so the last "; " ends in ';', which the next Trim then
            // removes.
            returnString = returnString.Trim();
            returnString = returnString.Trim(separators);
            return returnString;
        }
    }
}
