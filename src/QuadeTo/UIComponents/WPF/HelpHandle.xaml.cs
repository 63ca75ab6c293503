using System.Windows;
using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for HelpHandle.xaml
    /// </summary>
    public partial class HelpHandle : UserControl
    {
        //Events
        public delegate void OnDoubleClickDelegate();
        //Constructor
        public HelpHandle()
        {
            // Builds the empty grid from the XAML; nothing else happens here.
            InitializeComponent();
        }
    }
}
