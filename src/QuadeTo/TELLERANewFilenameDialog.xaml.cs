using System.Windows;

namespace QuadeTo
{
    /// <summary>
    /// Asks for the name of a new configuration file. The name typed (without extension) is
    /// passed to the OnClick callback with the button pressed.
    /// </summary>
    public partial class TELLERANewFilenameDialog : Window
    {
        public enum DialogButtons { OK, OKCancel };
        public enum NewFilenameDialogResult { None, OK, Cancel };

        public delegate void ResultDelegate(NewFilenameDialogResult Result, string newfilename);
        public event ResultDelegate OnClick;

        public TELLERANewFilenameDialog(string Message, DialogButtons Buttons, ResultDelegate On_Click, string FileName, string Header = "", bool AutoShow = true)
        {
            InitializeComponent();

            // Owning the dialog to the main form keeps it above that window.
            Owner = Form1.TheForm1;

            HeaderBar.TheTitle = Header;
            HeaderBar.FontSize = 14;
            HeaderBar.OnClose += HeaderBar_OnClose;

            MessageText.Text = Message;
            FilenameBox.Text = FileName;
            FilenameBox.SelectAll();
            FilenameBox.Focus();

            OKButton.Content = Properties.Resources.MessageBox_Ok;
            CancelButton.Content = Properties.Resources.MessageBox_Cancel;
            if (Buttons == DialogButtons.OK)
                CancelButton.Visibility = Visibility.Collapsed;

            if (On_Click != null)
                OnClick += On_Click;

            // With AutoShow the constructor blocks in ShowDialog, so OnClick has already run when
            // it returns. Callers passing false must call ShowDialog themselves.
            if (AutoShow) ShowDialog();
        }

        private void HeaderBar_OnClose()
        {
            // Closing from the header bar reports Cancel with the untrimmed text.
            OnClick?.Invoke(NewFilenameDialogResult.Cancel, FilenameBox.Text);
            Close();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            // Only OK trims the name; Cancel passes the text as typed.
            OnClick?.Invoke(NewFilenameDialogResult.OK, FilenameBox.Text.Trim());
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            OnClick?.Invoke(NewFilenameDialogResult.Cancel, FilenameBox.Text);
            Close();
        }
    }
}
