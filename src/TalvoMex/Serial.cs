using SELTETIA;
using System;
using System.Collections.Generic;
using System.IO.Ports;

namespace TalvoMex
{
    /// <summary>
    /// Comms channel over a COM port to the panel.
    /// </summary>
    public class Serial : CommsPort
    {
        private const int BaudRate = 115200;
        private readonly SerialPort Port;

        public delegate void PanelFoundDelegate(Serial ThePort);

        public override string PortName { get { return Port.PortName; } }
        public override string Description { get { return "Serial " + Port.PortName; } }

        /// <summary>
        /// Opens the port at once. IsOpened tells whether that worked; a failure is logged, not
        /// thrown.
        /// </summary>
        public Serial(string ComPortName)
        {
            Port = new SerialPort(ComPortName, BaudRate, Parity.None, 8, StopBits.One);
            try
            {
                Port.Open();
                Start(Port.BaseStream);
            }
            catch (Exception ex)
            {
                Helpers.WriteErrorLog(ex, ComPortName);
            }
        }

        protected override void CloseWire()
        {
            if (Port.IsOpen)
            {
                Port.Close();
            }
            Port.Dispose();
        }

        /// <summary>
        /// The COM ports of this machine.
        /// </summary>
        public static string[] DiscoverAvailablePorts()
        {
            return SerialPort.GetPortNames();
        }

        /// <summary>
        /// Port discovery: opens every COM port and asks it for a panel (open, radio ident,
        /// location text, version). A port where a panel answers is handed to OnFound with
        /// ConnectedPanel (ident), ConnectedPanelName and ConnectedPanelVersion set and the
        /// session closed; a port without a panel is closed and dropped after TimeInMs.
        /// </summary>
        public static void SearchForPanels(int TimeInMs, PanelFoundDelegate OnFound)
        {
            foreach (string name in DiscoverAvailablePorts())
            {
                Serial port = new Serial(name);
                if (!port.IsOpened)
                {
                    port.Dispose();
                    continue;
                }

                // The search asks without a PIN.
                port.ClearPinCode();
                CIEComms.TestCommsLink test = new CIEComms.TestCommsLink(port, TimeInMs);
                test.OnResult += (stream, ident, panelname, firmware) =>
                {
                    port.ConnectedPanel = ident;
                    port.ConnectedPanelName = panelname;
                    port.ConnectedPanelVersion = firmware;
                    port.CloseCommsPort();
                    OnFound(port);
                };
                test.OnTimeOut += stream =>
                {
                    port.Close();
                };
            }
        }
    }
}
