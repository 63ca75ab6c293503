using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Device row of the configuration trees: the device's icon and a caption. The device's own
    /// rows and its child devices go into Items.
    /// </summary>
    public class ImageTreeViewItem : TreeViewItem
    {
        private readonly StackPanel stack = new StackPanel();
        private readonly Image _image = new Image();
        private readonly TextBlock _textBlock = new TextBlock();
        private TELLERABasicDevice _device;

        public ImageTreeViewItem(double _thewidth)
        {
            stack.Orientation = Orientation.Horizontal;
            stack.Width = _thewidth;
            _image.Width = 26;
            _image.Height = 26;
            _image.Stretch = Stretch.Uniform;
            stack.Children.Add(_image);
            _textBlock.FontFamily = new FontFamily("Verdana");
            _textBlock.FontSize = 12;
            _textBlock.FontWeight = FontWeights.Bold;
            _textBlock.VerticalAlignment = VerticalAlignment.Center;
            _textBlock.Margin = new Thickness(4, 0, 0, 0);
            stack.Children.Add(_textBlock);
            this.Header = stack;
        }

        /// <summary>
        /// The device shown; its icon becomes the row's image.
        /// </summary>
        public TELLERABasicDevice Device
        {
            get { return _device; }
            set
            {
                _device = value;
                _image.Source = value?.DeviceIcon;
            }
        }

        public string Text
        {
            get { return _textBlock.Text; }
            set { _textBlock.Text = value; }
        }

        /// <summary>
        /// The icon element, where the device popup is placed.
        /// </summary>
        public UIElement theImage
        {
            get { return _image; }
        }
    }
}
