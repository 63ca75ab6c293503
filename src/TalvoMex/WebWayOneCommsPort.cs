using SELTETIA;
using System;
using System.Net.Sockets;

namespace TalvoMex
{
    /// <summary>
    /// Comms channel to the panel through its WebWayOne comms module, over a network connection
    /// to the module.
    /// </summary>
    public class WebWayOneCommsPort : CommsPort
    {
        private readonly TcpClient Client;

        public override string PortName { get { return "WWO Comms"; } }
        public override string Description { get { return "WebWayOne comms module"; } }

        /// <summary>
        /// Connects at once. IsOpened tells whether that worked; a failure is logged, not thrown.
        /// </summary>
        public WebWayOneCommsPort(string HostName, int PortNumber)
        {
            Client = new TcpClient();
            try
            {
                Client.Connect(HostName, PortNumber);
                Start(Client.GetStream());
            }
            catch (Exception ex)
            {
                Helpers.WriteErrorLog(ex, HostName);
            }
        }

        protected override void CloseWire()
        {
            Client.Close();
        }
    }
}
