using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Small round icon button; callers react to its MouseUp.
    /// </summary>
    public partial class RoundButton : UserControl
    {
        public RoundButton()
        {
            InitializeComponent();
        }

        public BitmapImage IconImage
        {
            get { return Icon.Source as BitmapImage; }
            set { Icon.Source = value; }
        }
    }
}
