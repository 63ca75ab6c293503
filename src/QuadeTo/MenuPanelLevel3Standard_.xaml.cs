using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for MenuPanelLevel3Standard .xaml
    /// </summary>
    public partial class MenuPanelLevel3Standard : UserControl
    {
        /// <summary>
        /// All content comes from the XAML, and the constructor only loads it.
        /// </summary>
        public MenuPanelLevel3Standard()
        {
            InitializeComponent();
        }

    }
}
