using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Branch row of the configuration trees: a bold caption over the whole row width. Its rows
    /// go into Items.
    /// </summary>
    public class HeaderTreeViewItem : TreeViewItem
    {
        private readonly TextBlock _textBlock = new TextBlock();

        public HeaderTreeViewItem(double _thewidth)
        {
            _textBlock.Width = _thewidth;
            _textBlock.Height = 26;
            _textBlock.FontFamily = new FontFamily("Verdana");
            _textBlock.FontSize = 12;
            _textBlock.FontWeight = FontWeights.Bold;
            _textBlock.VerticalAlignment = VerticalAlignment.Center;
            _textBlock.Padding = new Thickness(2, 5, 2, 2);
            this.Header = _textBlock;
        }

        public string Text
        {
            get { return _textBlock.Text; }
            set { _textBlock.Text = value; }
        }
    }
}
