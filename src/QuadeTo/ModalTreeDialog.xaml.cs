using System.Windows;
using System.Windows.Controls;

namespace QuadeTo
{
    /// <summary>
    /// Dialog that shows an editing tree (e.g. the device defaults) with the buttons of a
    /// ModalDialog below it.
    /// </summary>
    public partial class ModalTreeDialog : Window
    {
        public enum MessageBoxButtons { OK, OKCancel };
        public enum DialogResultValue { None, OK, Cancel, Close };

        public event ResultDelegate OnClick;
        public delegate void ResultDelegate(ModalTreeDialog Owner, DialogResultValue Result);

        readonly DialogResultValue Button1Result = DialogResultValue.OK;
        /// <summary>
        /// Stays None with OK only, where Button2 is collapsed. OKCancel sets it to Cancel.
        /// </summary>
        readonly DialogResultValue Button2Result = DialogResultValue.None;

        public ModalTreeDialog(MessageBoxButtons Buttons, string Header, TreeView TheTree, ResultDelegate On_Click = null, bool AutoShow = true)
        {
            InitializeComponent();

            Owner = Form1.TheForm1;

            HeaderBar.TheTitle = Header;
            HeaderBar.FontSize = 14;
            HeaderBar.OnClose += HeaderBar_OnClose;

            // A WPF element can have only one logical parent, so the tree must not already sit in
            // another container.
            TreeArea.Content = TheTree;

            Button1.IsDefault = true;
            switch (Buttons)
            {
                case MessageBoxButtons.OK:
                    Button1.Content = Properties.Resources.MessageBox_Ok;
                    Button2.Visibility = Visibility.Collapsed;
                    break;
                case MessageBoxButtons.OKCancel:
                    Button1.Content = Properties.Resources.MessageBox_Ok;
                    Button2.Content = Properties.Resources.MessageBox_Cancel;
                    Button2Result = DialogResultValue.Cancel;
                    break;
            }

            if (On_Click != null)
                OnClick += On_Click;

            // The handler is attached first because ShowDialog blocks until the dialog closes.
            if (AutoShow) ShowDialog();
        }

        /// <summary>
        /// The header's close reports Close, not Cancel, so callers can tell it from the Cancel
        /// button. Handlers here run before the window closes.
        /// </summary>
        private void HeaderBar_OnClose()
        {
            OnClick?.Invoke(this, DialogResultValue.Close);
            Close();
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            OnClick?.Invoke(this, Button1Result);
            Close();
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            OnClick?.Invoke(this, Button2Result);
            Close();
        }
    }
}
