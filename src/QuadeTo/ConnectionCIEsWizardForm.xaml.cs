using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using TalvoMex;

namespace QuadeTo
{
    /// <summary>
    /// Lists the serial ports on which a panel answered and connects to the one chosen: the
    /// port is handed to OnCommPortConnected. Cancel goes back to the view shown before.
    /// </summary>
    public partial class ConnectionCIEsWizardForm : TELLERAWorkArea
    {
        public event Form1.CommPortConnectedDelegate OnCommPortConnected;

        private readonly TELLERAWorkArea PreviousView;
        private readonly List<Serial> Ports;

        public ConnectionCIEsWizardForm(TELLERAWorkArea CurrentView, List<Serial> ValidSerialPorts)
        {
            InitializeComponent();
            PreviousView = CurrentView;
            Ports = ValidSerialPorts ?? new List<Serial>();

            ConnectButton.Content = Properties.Resources.TopForm_ConnectButton;
            CancelButton.Content = Properties.Resources.CancelButton_Text;
            CancelButton.IsEnabled = PreviousView != null;

            if (Ports.Count > 0)
            {
                HeaderText.Text = Properties.Resources.CIEWizardAvailablePanels;
                foreach (Serial port in Ports)
                    PanelList.Items.Add(port.PortName + "  " + port.ConnectedPanelName + "  " + port.ConnectedPanel);
                PanelList.SelectedIndex = 0;
            }
            else
            {
                HeaderText.Text = Properties.Resources.CIEWizardNoConnectionInfo;
                ConnectButton.IsEnabled = false;
            }
        }

        private void Connect()
        {
            if (PanelList.SelectedIndex < 0)
                return;
            ICommsStream port = Ports[PanelList.SelectedIndex];
            OnCommPortConnected?.Invoke(port);
        }

        private void ConnectButton_Click(object sender, RoutedEventArgs e)
        {
            Connect();
        }

        private void PanelList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            Connect();
        }

        private void TELLERAWorkArea_Loaded(object sender, RoutedEventArgs e)
        {
            Form1.TheForm1.Cursor = Cursors.Arrow;
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Form1.TheForm1.EnableView(PreviousView);
        }
    }
}
