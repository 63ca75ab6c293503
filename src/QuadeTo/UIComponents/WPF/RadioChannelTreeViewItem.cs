using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Tree row with a read-only label and the radio channel editor for slot ChanIndex of the
    /// ChanType channel set of Device. A changed channel is stored on the device and marks the
    /// configuration dirty.
    /// </summary>
    public class RadioChannelTreeViewItem : TreeViewItem
    {
        private readonly StackPanel stack = new StackPanel();
        private TextBox _prop;
        private readonly TELLERA_UI_RadioChannel _channel = new TELLERA_UI_RadioChannel();

        public RadioChannelTreeViewItem(double _thewidth)
        {
            stack.Orientation = Orientation.Horizontal;
            stack.Width = _thewidth;
            _prop = new TextBox
            {
                Width = 250,
                Height = 26,
                FontFamily = new FontFamily("Verdana"),
                FontSize = 12,
                VerticalAlignment = VerticalAlignment.Center,
                IsReadOnly = true
            };
            stack.Children.Add(_prop);
            _channel.VerticalAlignment = VerticalAlignment.Center;
            _channel.OnChange += _channel_OnChange;
            stack.Children.Add(_channel);
            this.Header = stack;
        }

        public TextBox Property
        {
            get { return _prop; }
            set { _prop = value; }
        }

        public int ChanIndex { get; set; }
        public ChannelSelection ChanType { get; set; }
        public CIE Device { get; set; }
        public Configuration TheConfig { get; set; }

        /// <summary>
        /// Loads the channel; ChanIndex, ChanType, Device and TheConfig must be set first.
        /// </summary>
        public void SetupUIComponent()
        {
            _channel.SetupUIComponent(TheConfig, Device, (uint)ChanIndex, ChanType);
        }

        private void _channel_OnChange(ChannelSelection ChanType, uint ChannelIndex, uint NewChannel)
        {
            Device.SetRadioChannel(ChannelIndex, NewChannel, ChanType);
            TheConfig.DirtyFlag = true;
        }
    }
}
