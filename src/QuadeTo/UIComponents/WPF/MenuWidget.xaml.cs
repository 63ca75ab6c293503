using QuadeTo.UIComponents;
using System.Windows.Controls;

using System.Windows;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// This is a user control which holds a set of menu buttons.
    /// </summary>
    public partial class MenuWidget : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The constructor for this class, initializes all components.
        /// </summary>
        public MenuWidget()
        {
            // The three TELLERAButton children are only declared in XAML. This class sets no content
            // or handlers on them.
            InitializeComponent();
        }

    }
}
