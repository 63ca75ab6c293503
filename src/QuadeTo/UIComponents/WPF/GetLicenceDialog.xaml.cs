using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// A custom dialog that helps the user get their Licence. It inherits <see cref="UserControl"/> rather than <see cref="Window"/>
    /// for customization of the dialog box.
    /// </summary>
    public partial class GetLicenceDialog : UserControl
    {
        /// <summary>
        /// Available buttons for the dialog
        /// </summary>
        public enum MessageBoxButtons
        {
            None,
            OK,
            OKCancel,
            AbortRetryIgnore,
            YesNoCancel,
            YesNo,
            RetryCancel,
        }
        /// <summary>
        /// Result value returned by the dialog
        /// </summary>
        public enum DialogResult
        {
            /// <summary>
            /// Unassigned button results keep this default value.
            /// </summary>
            None,
            OK,
            Cancel,
            Abort,
            Retry,
            Ignore,
            Yes,
            No,
        }
        /// <summary>
        /// Delegate used for determining if button in the dialog is clicked
        /// </summary>
        /// <param name="Result">Result value</param>
        /// <param name="sender">Instance of the dialog</param>
        public delegate void ResultDelegate(DialogResult Result, GetLicenceDialog sender);
        /// <summary>
        /// Click event for any of the 3 buttons
        /// </summary>
        public event ResultDelegate OnClick;

        /// <summary>
        /// Main Configuration window
        /// </summary>
        private readonly Configuration TargetConfiguration;
        /// <summary>
        /// Leftmost Button result in <see cref="MessageBoxButtons"/>
        /// </summary>
        private readonly DialogResult Button1Result;
        /// <summary>
        /// Center Button result in <see cref="MessageBoxButtons"/>
        /// </summary>
        private readonly DialogResult Button2Result;
        /// <summary>
        /// Rightmost Button result in <see cref="MessageBoxButtons"/>
        /// </summary>
        private readonly DialogResult Button3Result;

        /// <summary>
        /// Initializes a new empty instance of this class
        /// </summary>
        public GetLicenceDialog() { }

        /// <summary>
        /// Create a new <see cref="GetLicenceDialog"/> instance
        /// </summary>
        /// <param name="TargetConfiguration">Targeted <see cref="Configuration"/> instance</param>
        /// <param name="Message">Message to be displayed</param>
        /// <param name="Buttons">Buttons to be displayed</param>
        /// <param name="Header">Title shown in the header bar</param>
        public GetLicenceDialog(Configuration TargetConfiguration, string Message, MessageBoxButtons Buttons, string Header = "")
        {
            // The named elements used below are only assigned once this has run.
            InitializeComponent();
            //Dialog size initialization
            string[] templates = Message.Split('|');
            // Each '|'-separated segment of Message is one line, given 25 units of height. "Line
            // one|Line two|Line three" gives 3 segments, so 75.
            TextArea.Height = templates.Count() * 25;
            // A fixed 100 is kept for the header, label, licence box and buttons. With 3 segments
            // the grid becomes 100 + 75 = 175, replacing the 150 set in XAML.
            DialogGrid.Height = 100 + TextArea.Height;

            for (int i = 0; i < templates.Count(); i++)
            {
                // A segment wider than the 420-wide text area gets exactly one extra 25-unit line,
                // however many lines it actually wraps to.
                if (MeasureString(templates[i]).Width > TextArea.Width)
                {
                    TextArea.Height += 25;
                    DialogGrid.Height += 25;
                }
                // Every segment, including the last, is followed by a newline, so the text always
                // ends with one.
                TextArea.Text += templates[i] + Environment.NewLine;
            }

            HeaderBar.TheTitle = Header;
            HeaderBar.OnClose += HeaderBar_OnClose;
            this.TargetConfiguration = TargetConfiguration;
            TargetConfiguration.RequestOpenNotification(this, null, false);
            switch (Buttons)
            {
                // No results are assigned here, so all three stay DialogResult.None. The dialog
                // can then end only through the header bar close or Enter in the licence box.
                case MessageBoxButtons.None:
                    {
                        Button1.Visibility = Visibility.Hidden;
                        Button2.Visibility = Visibility.Hidden;
                        Button3.Visibility = Visibility.Hidden;
                        break;
                    }
                case MessageBoxButtons.OK:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Hidden;
                        Button3.Visibility = Visibility.Hidden;
                        Button1.Content = Properties.Resources.MessageBox_Ok;
                        Button1Result = DialogResult.OK;
                        Button1.IsDefault = true;
                        break;
                    }
                // OK sits in the centre button and Cancel in the leftmost one. Marking the centre
                // button as default lets Enter report OK.
                case MessageBoxButtons.OKCancel:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button2.Visibility = Visibility.Visible;
                        Button3.Visibility = Visibility.Hidden;
                        Button2.Content = Properties.Resources.MessageBox_Ok;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                        Button2Result = DialogResult.OK;
                        Button1Result = DialogResult.Cancel;
                        Button2.IsDefault = true;
                        break;
                    }
                // This set and the ones below mark no default button.
                case MessageBoxButtons.AbortRetryIgnore:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button1.Content = Properties.Resources.MessageBox_Abort;
                        Button2.Visibility = Visibility.Visible;
                        Button2.Content = Properties.Resources.MessageBox_Retry;
                        Button3.Visibility = Visibility.Visible;
                        Button3.Content = Properties.Resources.MessageBox_Ignore;
                        Button1Result = DialogResult.Abort;
                        Button2Result = DialogResult.Retry;
                        Button3Result = DialogResult.Ignore;
                        break;
                    }
                case MessageBoxButtons.YesNoCancel:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button1.Content = Properties.Resources.MessageBox_Yes;
                        Button2.Visibility = Visibility.Visible;
                        Button2.Content = Properties.Resources.MessageBox_No;
                        Button3.Visibility = Visibility.Visible;
                        Button3.Content = Properties.Resources.MessageBox_Cancel;
                        Button1Result = DialogResult.Yes;
                        Button2Result = DialogResult.No;
                        Button3Result = DialogResult.Cancel;
                        break;
                    }
                case MessageBoxButtons.YesNo:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button1.Content = Properties.Resources.MessageBox_Yes;
                        Button2.Visibility = Visibility.Visible;
                        Button2.Content = Properties.Resources.MessageBox_No;
                        Button3.Visibility = Visibility.Hidden;
                        Button1Result = DialogResult.Yes;
                        Button2Result = DialogResult.No;
                        break;
                    }
                case MessageBoxButtons.RetryCancel:
                    {
                        Button1.Visibility = Visibility.Visible;
                        Button1.Content = Properties.Resources.MessageBox_Retry;
                        Button2.Visibility = Visibility.Visible;
                        Button2.Content = Properties.Resources.MessageBox_Cancel;
                        Button3.Visibility = Visibility.Hidden;
                        Button1Result = DialogResult.Retry;
                        Button2Result = DialogResult.Cancel;
                        break;
                    }
            }
        }

        /// <summary>
        /// Handle the close command from the HeaderBar
        /// </summary>
        private void HeaderBar_OnClose() => Close();

        /// <summary>
        /// Handles the button click event (Button1)
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // The close notification is sent before subscribers are told the result.
            TargetConfiguration.RequestCloseNotification(this, null);
            OnClick?.Invoke(Button1Result, this);
        }
        /// <summary>
        /// Handles the button click event (Button2)
        /// </summary>
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(this, null);
            OnClick?.Invoke(Button2Result, this);
        }
        /// <summary>
        /// Handles the button click event (Button3)
        /// </summary>
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(this, null);
            OnClick?.Invoke(Button3Result, this);
        }
        /// <summary>
        /// Close this dialog
        /// </summary>
        public void Close() => TargetConfiguration.RequestCloseNotification(null);

        /// <summary>
        /// Enter in the licence box always reports OK, whatever button set is shown, even None.
        /// </summary>
        private void Licence_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                OnClick?.Invoke(DialogResult.OK, this);
        }

        private Size MeasureString(string candidate)
        {
            // An empty segment is measured as fixed sample text, so it still yields a real size.
            if (candidate.Length == 0)
                candidate = "Hello World";

            // The measurement uses a fixed 1.25 pixels-per-DIP and the text area's current font
            // settings.
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(this.TextArea.FontFamily, this.TextArea.FontStyle, this.TextArea.FontWeight, this.TextArea.FontStretch),
                this.TextArea.FontSize,
                Brushes.Black,
                1.25);

            return new Size(formattedText.Width, formattedText.Height);
        }
    }
}
