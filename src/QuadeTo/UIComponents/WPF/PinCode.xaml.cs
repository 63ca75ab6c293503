using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Notification dialog asking for a panel PIN. OK hands the typed PIN to onOK, Cancel or the
    /// header bar close raise onCancel; either way the dialog closes.
    /// </summary>
    public partial class PinCode : UserControl
    {
        public delegate void OKDelegate(PinCode Sender, string PinCode);
        public event OKDelegate onOK;
        public delegate void CancelDelegate(PinCode Sender);
        public event CancelDelegate onCancel;

        private readonly Configuration TargetConfiguration;

        public PinCode(Configuration TargetConfiguration, string Header) : this(TargetConfiguration, Brushes.White, Header)
        {
        }

        public PinCode(Configuration TargetConfiguration, Brush BackgroundColour, string Header)
        {
            InitializeComponent();
            this.TargetConfiguration = TargetConfiguration;
            DialogGrid.Background = BackgroundColour;
            HeaderBar.TheTitle = Header;
            HeaderBar.OnClose += HeaderBar_OnClose;
            PinLabel.Text = Properties.Resources.Pincode_EnterCode;
            OKButton.Content = Properties.Resources.MessageBox_Ok;
            CancelButton.Content = Properties.Resources.MessageBox_Cancel;
            TargetConfiguration.RequestOpenNotification(this, null, false);
            PinEntry.Focus();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(this, null);
            onOK?.Invoke(this, PinEntry.Password);
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(this, null);
            onCancel?.Invoke(this);
        }

        private void HeaderBar_OnClose()
        {
            TargetConfiguration.RequestCloseNotification(this, null);
            onCancel?.Invoke(this);
        }
    }
}
