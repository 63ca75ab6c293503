using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TalvoMex;

namespace QuadeTo
{
    /// <summary>
    /// Finds the panels on the serial ports and connects to the one chosen: the port is handed
    /// to OnCommPortConnected. Searching asks every COM port for a panel; ports already found are
    /// listed at once. Cancel goes back to the view shown before.
    /// </summary>
    public partial class ConnectionCIEsWizardForm : TELLERAWorkArea
    {
        public event Form1.CommPortConnectedDelegate OnCommPortConnected;

        /// <summary>
        /// How long each port is given to answer
        /// </summary>
        private const int SearchTimeInMs = 3000;

        private readonly TELLERAWorkArea PreviousView;
        private readonly List<Serial> Ports;
        private readonly DispatcherTimer SearchTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(SearchTimeInMs + 500) };

        public ConnectionCIEsWizardForm(TELLERAWorkArea CurrentView, List<Serial> ValidSerialPorts)
        {
            InitializeComponent();
            PreviousView = CurrentView;
            Ports = ValidSerialPorts ?? new List<Serial>();

            SearchButton.Content = Properties.Resources.CIEWizardSearch;
            ConnectButton.Content = Properties.Resources.TopForm_ConnectButton;
            CancelButton.Content = Properties.Resources.CancelButton_Text;
            CancelButton.IsEnabled = PreviousView != null;
            SearchTimer.Tick += SearchTimer_Tick;

            foreach (Serial port in Ports)
                PanelList.Items.Add(PortText(port));

            if (Ports.Count > 0)
            {
                HeaderText.Text = Properties.Resources.CIEWizardAvailablePanels;
                PanelList.SelectedIndex = 0;
            }
            else
            {
                Search();
            }
        }

        private static string PortText(Serial port)
        {
            return port.PortName + "  " + port.ConnectedPanelName + "  " + port.ConnectedPanel;
        }

        private void Search()
        {
            // The ports found before are let go, so the search can open them again; Form1's list
            // of the panels on them goes with them.
            foreach (Serial port in Ports)
                port.Close();
            Ports.Clear();
            Form1.TheForm1.SerialCIEsList.Clear();
            PanelList.Items.Clear();
            HeaderText.Text = Properties.Resources.CIEWizardSeachingPanels;
            SearchButton.IsEnabled = false;
            ConnectButton.IsEnabled = false;
            Serial.SearchForPanels(SearchTimeInMs, PanelFound);
            SearchTimer.Start();
        }

        /// <summary>
        /// Called from the comms side for every port on which a panel answered. The panel joins
        /// Form1's list with its port, and the menu's Connect follows, as in Form1's own search.
        /// </summary>
        private void PanelFound(Serial port)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                Ports.Add(port);
                Form1.TheForm1.SerialCIEsList.Add(Form1.PanelCandidate(port));
                Form1.TheForm1.UpdateMenuDisplay(2);
                PanelList.Items.Add(PortText(port));
                if (PanelList.SelectedIndex < 0)
                    PanelList.SelectedIndex = 0;
                HeaderText.Text = Properties.Resources.CIEWizardAvailablePanels;
                ConnectButton.IsEnabled = true;
            }));
        }

        private void SearchTimer_Tick(object sender, EventArgs e)
        {
            SearchTimer.Stop();
            SearchButton.IsEnabled = true;
            if (Ports.Count == 0)
                HeaderText.Text = Properties.Resources.CIEWizardNoConnectionInfo;
        }

        private void Connect()
        {
            if (PanelList.SelectedIndex < 0)
                return;
            SearchTimer.Stop();
            ICommsStream port = Ports[PanelList.SelectedIndex];
            OnCommPortConnected?.Invoke(port);
        }

        private void SearchButton_Click(object sender, RoutedEventArgs e)
        {
            Search();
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
            SearchTimer.Stop();
            Form1.TheForm1.EnableView(PreviousView);
        }
    }
}
