using System.Collections.Generic;
using System.Windows;

namespace QuadeTo
{
    /// <summary>
    /// Error report dialog: recipients, the sender's details, subject, message and which logs to
    /// attach. The buttons are Yes, No and Cancel (texts may be replaced), reported through
    /// OnClick; the caller sends the mail. The recipients are kept for the next report.
    /// </summary>
    public partial class ModalDialogErrorReport : Window
    {
        public enum MessageBoxButtons { YesNoCancel };
        public enum DialogResultValue { None, Yes, No, Cancel };

        public delegate void ResultDelegate(ModalDialogErrorReport Sender, DialogResultValue Result);
        public event ResultDelegate OnClick;

        /// <summary>
        /// Shared by every report dialog. Finish writes the boxes back here on each close, Cancel
        /// included, so the next report starts with the same recipients.
        /// </summary>
        public static string To = "";
        public static string Cc = "";
        public static string Bcc = "";

        public bool SendCommsLog { get { return CommsLogBox.IsChecked == true; } }
        public bool SendConnectionLog { get { return ConnectionLogBox.IsChecked == true; } }
        public bool SendErrorLog { get { return ErrorLogBox.IsChecked == true; } }

        public string Subject { get { return SubjectBox.Text; } }

        /// <summary>
        /// The sender's details followed by the typed message.
        /// </summary>
        public string Message
        {
            get
            {
                // Each detail is its resource label, a space and the box text, one per line. A
                // blank line comes before the typed message, and an empty box still yields its
                // label line.
                return Properties.Resources.ErrorReport_Name + " " + NameBox.Text + "\n"
                    + Properties.Resources.ErrorReport_Company + " " + CompanyBox.Text + "\n"
                    + Properties.Resources.ErrorReport_Email + " " + EmailBox.Text + "\n"
                    + Properties.Resources.ErrorReport_Site + " " + SiteBox.Text + "\n\n"
                    + MessageText.Text;
            }
        }

        /// <summary>
        /// ButtonTexts, when three are given, replace the Yes, No and Cancel texts in that order.
        /// With AutoShow the dialog is shown modal at once.
        /// </summary>
        public ModalDialogErrorReport(MessageBoxButtons Buttons, string Header, ResultDelegate On_Click = null, bool AutoShow = true, List<string> ButtonTexts = null)
        {
            InitializeComponent();
            Owner = Form1.TheForm1;
            HeaderBar.TheTitle = Header;
            // Closing from the header bar counts as Cancel and still saves the recipients.
            HeaderBar.OnClose += () => Finish(DialogResultValue.Cancel);

            ToLabel.Text = Properties.Resources.ErrorReport_To;
            CcLabel.Text = Properties.Resources.ErrorReport_CC;
            BccLabel.Text = Properties.Resources.ErrorReport_BCC;
            NameLabel.Text = Properties.Resources.ErrorReport_Name;
            CompanyLabel.Text = Properties.Resources.ErrorReport_Company;
            EmailLabel.Text = Properties.Resources.ErrorReport_Email;
            SiteLabel.Text = Properties.Resources.ErrorReport_Site;
            SubjectLabel.Text = Properties.Resources.ErrorReport_Subject;
            MessageLabel.Text = Properties.Resources.ErrorReport_Message;
            AttachmentsLabel.Text = Properties.Resources.ErrorReport_Attachments;
            CommsLogBox.Content = Properties.Resources.ErrorReport_CommsLog;
            ConnectionLogBox.Content = Properties.Resources.ErrorReport_ConnectionLog;
            ErrorLogBox.Content = Properties.Resources.ErrorReport_ErrorLog;

            ToBox.Text = To;
            CcBox.Text = Cc;
            BccBox.Text = Bcc;
            SubjectBox.Text = Header;
            // Site is never prefilled. With no main form or no registration details, the three
            // boxes stay empty.
            if (Form1.TheForm1?.RegistrationDetails != null)
            {
                NameBox.Text = Form1.TheForm1.RegistrationDetails.UserName;
                CompanyBox.Text = Form1.TheForm1.RegistrationDetails.UserCompany;
                EmailBox.Text = Form1.TheForm1.RegistrationDetails.UserEmail;
            }

            // Any count other than exactly three falls back to all three default texts.
            bool texts = ButtonTexts != null && ButtonTexts.Count == 3;
            Button3.Content = texts ? ButtonTexts[0] : Properties.Resources.MessageBox_Yes;
            Button2.Content = texts ? ButtonTexts[1] : Properties.Resources.MessageBox_No;
            Button1.Content = texts ? ButtonTexts[2] : Properties.Resources.MessageBox_Cancel;
            // Enter triggers the Yes button.
            Button3.IsDefault = true;

            // Attached before ShowDialog, which blocks until the dialog closes, so an AutoShow
            // caller still gets the result.
            if (On_Click != null)
                OnClick += On_Click;
            if (AutoShow)
                ShowDialog();
        }

        private void Finish(DialogResultValue Result)
        {
            To = ToBox.Text;
            Cc = CcBox.Text;
            Bcc = BccBox.Text;
            // The window is closed before the handler runs.
            Close();
            OnClick?.Invoke(this, Result);
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            Finish(DialogResultValue.Cancel);
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            Finish(DialogResultValue.No);
        }

        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            Finish(DialogResultValue.Yes);
        }
    }
}
