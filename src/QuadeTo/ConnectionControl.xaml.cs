using System.Windows.Controls;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for ConnectionControl.xaml: the connection indicator of the main window,
    /// with the channel timeout clock beside it.
    /// </summary>
    public partial class ConnectionControl : UserControl
    {
        /// <summary>
        /// True while a comms channel to a panel is open; the comms jobs read it to notice a lost link.
        /// </summary>
        public bool ChannelIsConnected { get; set; }

        public ConnectionControl()
        {
            InitializeComponent();
        }
    }
}
