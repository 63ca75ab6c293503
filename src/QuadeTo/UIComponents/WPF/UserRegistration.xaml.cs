using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Notification dialog for the user's registration details (name, company, e-mail, update
    /// wish). OK, allowed once the privacy policy is accepted, writes them into
    /// Form1.TheForm1.RegistrationDetails; the dialog then closes and raises OnClose. Whether the
    /// registration itself succeeded is not decided here.
    /// </summary>
    public partial class UserRegistration : UserControl
    {
        public delegate void CloseDelegate();
        public event CloseDelegate OnClose;

        private readonly Configuration TargetConfiguration;

        public UserRegistration(Configuration TargetConfiguration, string Message)
        {
            InitializeComponent();
            this.TargetConfiguration = TargetConfiguration;
            HeaderBar.TheTitle = Properties.Resources.UserRegistration_Title;
            // The header close, Cancel and OK all end in Close, so OnClose is raised on every way
            // out. Only OK writes the fields back.
            HeaderBar.OnClose += Close;
            MessageText.Text = Message;
            UserNameLabel.Text = Properties.Resources.UserRegistration_UserName;
            CompanyLabel.Text = Properties.Resources.UserRegistration_Company;
            EmailLabel.Text = Properties.Resources.UserRegistration_UserEmail;
            UpdatesBox.Content = Properties.Resources.UserRegistration_RequiresUpdates;
            PolicyBox.Content = Properties.Resources.UserRegistration_AcceptPolicy;
            PolicyBox.ToolTip = Properties.Resources.UserRegistration_PrivacyHint;
            OKButton.Content = Properties.Resources.MessageBox_Ok;
            CancelButton.Content = Properties.Resources.MessageBox_Cancel;

            Form1.SystemRegistration details = Form1.TheForm1.RegistrationDetails;
            UserNameBox.Text = details.UserName;
            CompanyBox.Text = details.UserCompany;
            EmailBox.Text = details.UserEmail;
            UpdatesBox.IsChecked = details.RequiresUpdates;

            // The dialog is shown only after its fields are filled from the stored details.
            TargetConfiguration.RequestOpenNotification(this, null, false);
        }

        private void PolicyBox_Changed(object sender, RoutedEventArgs e)
        {
            // IsChecked is a bool?, and comparing it with true treats an unset state like
            // unchecked.
            OKButton.IsEnabled = PolicyBox.IsChecked == true;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Form1.SystemRegistration details = Form1.TheForm1.RegistrationDetails;
            details.UserName = UserNameBox.Text;
            details.UserCompany = CompanyBox.Text;
            details.UserEmail = EmailBox.Text;
            // As with the policy box, a null IsChecked counts as no updates wanted.
            details.RequiresUpdates = UpdatesBox.IsChecked == true;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Close()
        {
            TargetConfiguration.RequestCloseNotification(this, null);
            OnClose?.Invoke();
        }
    }
}
