using System;
using System.Collections.Generic;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Custom Message box, adapted to add a timeout for dismissal, a checkbox for if it should be
    /// shown again, mandatory header, and more extensive maximum size.  Also tied to configuration,
    /// uses it instead of mainwindow for moving.  Has options for up to 3 buttons set via a paramater
    /// in its constructor.
    /// 
    /// Relies on a DelayTimerControl2 element.
    /// 
    /// Uses FormattedText to generate the size of the thing.
    /// </summary>
    public partial class TELLERAMessageBox : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The configuration which handles the notification queue for this message box.
        /// </summary>
        private readonly Configuration TargetConfiguration = null;
        /// <summary>
        /// What result value the first button should use/return if pressed.
        /// </summary>
        private readonly DialogResult Button1Result = DialogResult.Button_1;
        /// <summary>
        /// What result value the second button should use/return if pressed.
        /// </summary>
        private readonly DialogResult Button2Result = DialogResult.Button_2;
        /// <summary>
        /// What result value the third button should use/return if pressed.
        /// </summary>
        private readonly DialogResult Button3Result = DialogResult.Button_3;
        /// <summary>
        /// Nothing in this class assigns the field after its initializer, so this always returns
        /// the transparent brush.
        /// </summary>
        public System.Windows.Media.Brush BackgroundColour { get { return _BackgroundColour; } }
        /// <summary>
        /// The constructor for this message, when a user provides none of the optional arguements except for the delim setting.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration which controls notifications (usually mainwindow.Config1)</param>
        /// <param name="Message">The text to print as the main message body.</param>
        /// <param name="Header">The string to use as the header/title of the message.</param>
        /// <param name="UseDelim">Whether to split the message on "|" (true) or ignore it (false).</param>
        public TELLERAMessageBox(Configuration TargetConfiguration, string Message, string Header, bool UseDelim = true) : this(TargetConfiguration, Message, MessageBoxButtons.OK, Header, UseDelim: UseDelim)
        {
        }
        /// <summary>
        /// The constructor for this message, when a user provides none of the optional arguements.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration which controls notifications (usually mainwindow.Config1)</param>
        /// <param name="Message">The text to print as the main message body.</param>
        /// <param name="Header">The string to use as the header/title of the message.</param>
        public TELLERAMessageBox(Configuration TargetConfiguration, string Message, string Header = "") : this(TargetConfiguration, Message, MessageBoxButtons.OK, Header, UseDelim: true)
        {
        }
        /// <summary>
        /// The background brush of this message box.
        /// </summary>
        private readonly System.Windows.Media.Brush _BackgroundColour = Brushes.Transparent;
        /// <summary>
        /// README:  Ok/Cancel order is reversed on live devices!
        /// 
        /// The full constructor for this class.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration which controls notifications (usually mainwindow.Config1)</param>
        /// <param name="Message">The text to print as the main message body.</param>
        /// <param name="Buttons">Which buttons to include at the bottom of the message box.</param>
        /// <param name="Header">The string to use as the header/title of the message.</param>
        /// <param name="ShowCheckbox">Whether or not to show the 'Do not show message again' checkbox.</param>
        /// <param name="ShowDisableTime">Whether to show 'checkbox' will disable in xx seconds/minutes label and timer.</param>
        /// <param name="OnOpen">A function to be triggered when the notification gets the on open event from its
        /// TargetConfiguration element.</param>
        /// <param name="ButtonTexts">A list of text strings to manually override any buttons texts with (up to 3 texts).</param>
        /// <param name="ShowOnTop">Whether or not to set this message as the top notification.</param>
        /// <param name="UseDelim">Whether to split the message on "|" (true) or ignore it (false).</param>
        public TELLERAMessageBox(Configuration TargetConfiguration, string Message, MessageBoxButtons Buttons, string Header = "", bool ShowCheckbox = false, bool ShowDisableTime = false, Form1.OpenDialogDoneDelegate OnOpen = null, List<string> ButtonTexts = null, bool ShowOnTop = false, bool UseDelim = true)
        {
            // Must run first, since every line below reads or sets elements named in the XAML.
            InitializeComponent();
            char[] MessageDelims = { '|' }; //Array of "|" because that's the C# way of doing it.
            var Texts = new[] { "" }; //Select default to not split.
            // Each '|' starts a new body line with its own measured height, so "A||B" gives three
            // entries with a blank middle one. With UseDelim false a '|' is shown as typed. A null
            // Message throws here or in MeasureString.
            if (UseDelim)
                Texts = Message.Split(MessageDelims); //If the user wants, then change it to split on the |.
            else
                Texts[0] = Message;  //Otherwise, keep the whole message as a single element.
            if (ShowCheckbox)
                DontShowCheckBox.Visibility = Visibility.Visible; //If user wants to show it, make it visible.
            else
                DontShowCheckBox.Visibility = Visibility.Collapsed; //Otherwise, remove it from existance.
            // The width has to be fixed before the loop below, because MeasureString wraps at
            // TextArea.Width. At 275 the same text can wrap onto more lines than at 425.
            if (ShowDisableTime)
            {
                DelayTimer.Visibility = Visibility.Visible; //If user wants it, then make this visible.
                TextArea.Width = 275; //Define the text area width to be smaller, so the timer can fit inside it.
            }
            else
            {
                DelayTimer.Visibility = Visibility.Collapsed; //Remove from existance.
                TextArea.Width = 425; //Move up to how long the full width of the text message should be.
            }
            //Do not change Header, body, or height values after this point EXCEPT for timer ones.
            TextArea.FontSize = 14; //Make sure the font that the user sees is the same as the one  TELLERAMessageBox.MeasureString actually measures.
            TextArea.Height = 5; //Do not change unless you also change the TextArea height in the xaml or constant padding.
            DialogGrid.Height = 95; // Set the header bar grid size to have the right amount of offset for header from height of 75 pixels, body contains 20px of its own
            VB1.Height = 95; //Set the background grid height to have the extra borders.
            // Every entry adds its measured height to all three sizes. Two entries measuring 19
            // each give TextArea 5 + 38 = 43, and DialogGrid and VB1 95 + 38 = 133. Split always
            // returns at least one entry, so the body never has zero lines.
            for (int i = 0; i < Texts.Count(); i++)
            {
                Size TextSize = MeasureString(Texts[i]); //Measure the height of the remaining body text (first and second elements) so that we can dynamically adjust its size accordingly.
                TextArea.Height += TextSize.Height; //Add the box height based on the size of the given text string.  Uses the textarea just in case the text is wrapped.
                DialogGrid.Height += TextSize.Height; //Increase the header bar to be the same size as the textarea.
                VB1.Height += TextSize.Height; //Increase the background to be the same size as the textarea.
                if (i > 0)
                {
                    // Entries are joined by a newline, never before the first, so the displayed
                    // lines match the entries that were measured.
                    TextArea.Text = TextArea.Text + Environment.NewLine;
                }
                TextArea.Text = TextArea.Text + Texts[i];
            }
            HeaderBar.TheTitle = Header; //Set the text of the header bar to be the given one.
            // Closing from the header bar goes to HeaderBar_OnClose, which reports
            // DialogResult.Close through OnClose rather than OnClick.
            HeaderBar.OnClose += new TELLERA_UI_HeaderBar.CloseDialogDelegate(this.HeaderBar_OnClose); //React to the header bar close message.
            // Start from the generic results. A case below swaps in a named result only when it
            // uses the resource texts, except OK, which always returns OK. With custom ButtonTexts
            // the listener gets Button_1, Button_2 or Button_3.
            Button3Result = DialogResult.Button_3;
            Button2Result = DialogResult.Button_2;
            Button1Result = DialogResult.Button_1;
            // In the XAML Button3 sits in the left column and Button1 in the right, so
            // ButtonTexts[0] always lands on the leftmost visible button. A list shorter than the
            // visible button count is ignored as a whole, and the buttons keep their XAML content.
            switch (Buttons)
            {
                //Set the box to have no buttons at all, so it can only be closed via the header bar or programatically.
                case MessageBoxButtons.None:
                    Button1.Visibility = Visibility.Collapsed;
                    Button2.Visibility = Visibility.Collapsed;
                    Button3.Visibility = Visibility.Collapsed;
                    break;
                //Set it to only have a single okay button.
                case MessageBoxButtons.OK:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Collapsed;
                    Button3.Visibility = Visibility.Collapsed;
                    if (ButtonTexts != null)
                    {
                        // An empty list leaves Button1 with its XAML content, but the result set
                        // below is still OK.
                        if (ButtonTexts.Count >= 1) //Make sure we have enough defined.
                        {
                            Button1.Content = ButtonTexts[0];
                        }
                    }
                    else
                    {
                        Button1.Content = Properties.Resources.MessageBox_Ok; //Set the button key.
                    }
                    // Set outside the texts check, so OK is returned even when a custom label is
                    // shown.
                    Button1Result = DialogResult.OK;
                    // Enter presses the default button unless the focused control handles the key
                    // itself.
                    Button1.IsDefault = true;
                    break;
                //Set it to have both an ok button and a cancel buttons.
                case MessageBoxButtons.OKCancel:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Collapsed;
                    if (ButtonTexts != null)
                    {
                        // With custom texts both results stay generic: the right button returns
                        // Button_1 and the middle one Button_2.
                        if (ButtonTexts.Count >= 2) //Make sure we have enough defined.
                        {
                            Button2.Content = ButtonTexts[0];
                            Button1.Content = ButtonTexts[1];
                        }
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Ok; //Set the button key.
                        Button1.Content = Properties.Resources.MessageBox_Cancel; //Set the button key.
                        Button2Result = DialogResult.OK;
                        Button1Result = DialogResult.Cancel;
                    }
                    // The right-hand button is Cancel, so the default here is the middle OK one,
                    // also when custom texts are given.
                    Button2.IsDefault = true;
                    break;
                //Set it to have an abort button, retry button, and ignore button.
                case MessageBoxButtons.AbortRetryIgnore:
                    // No button is made default in this case, so Enter selects nothing.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    if (ButtonTexts != null)
                    {
                        if (ButtonTexts.Count >= 3) //Make sure we have enough defined.
                        {
                            Button3.Content = ButtonTexts[0];
                            Button2.Content = ButtonTexts[1];
                            Button1.Content = ButtonTexts[2];
                        }
                    }
                    else
                    {
                        Button3.Content = Properties.Resources.MessageBox_Abort; //Set the button key.
                        Button2.Content = Properties.Resources.MessageBox_Retry; //Set the button key.
                        Button1.Content = Properties.Resources.MessageBox_Ignore; //Set the button key.
                        Button3Result = DialogResult.Abort;
                        Button2Result = DialogResult.Retry;
                        Button1Result = DialogResult.Ignore;
                    }
                    break;
                //Set it to have a yes, no, and cancel button.
                case MessageBoxButtons.YesNoCancel:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    if (ButtonTexts != null)
                    {
                        if (ButtonTexts.Count >= 3) //Make sure we have enough defined.
                        {
                            Button3.Content = ButtonTexts[0];
                            Button2.Content = ButtonTexts[1];
                            Button1.Content = ButtonTexts[2];
                        }
                    }
                    else
                    {
                        Button3.Content = Properties.Resources.MessageBox_Yes; //Set the button key.
                        Button2.Content = Properties.Resources.MessageBox_No; //Set the button key.
                        Button1.Content = Properties.Resources.MessageBox_Cancel; //Set the button key.
                        Button3Result = DialogResult.Yes;
                        Button2Result = DialogResult.No;
                        Button1Result = DialogResult.Cancel;
                    }
                    // Yes, the leftmost button, is the default of the three.
                    Button3.IsDefault = true;
                    break;
                //Set it to have a yes and no button.
                case MessageBoxButtons.YesNo:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Collapsed;
                    if (ButtonTexts != null)
                    {
                        if (ButtonTexts.Count >= 2) //Make sure we have enough defined.
                        {
                            Button2.Content = ButtonTexts[0];
                            Button1.Content = ButtonTexts[1];
                        }
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Yes; //Set the button key.
                        Button1.Content = Properties.Resources.MessageBox_No; //Set the button key.
                        Button2Result = DialogResult.Yes;
                        Button1Result = DialogResult.No;
                    }
                    Button2.IsDefault = true;
                    break;
                //Set it to have a retry and cancel button.
                case MessageBoxButtons.RetryCancel:
                    // As with AbortRetryIgnore, no default button is set.
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Collapsed;
                    if (ButtonTexts != null)
                    {
                        if (ButtonTexts.Count >= 2) //Make sure we have enough defined.
                        {
                            Button2.Content = ButtonTexts[0];
                            Button1.Content = ButtonTexts[1];
                        }
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Retry; //Set the button key.
                        Button1.Content = Properties.Resources.MessageBox_Cancel; //Set the button key.
                        Button2Result = DialogResult.Retry;
                        Button1Result = DialogResult.Cancel;
                    }
                    break;
                //Set it to have only a cancel button.
                case MessageBoxButtons.Cancel:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Collapsed;
                    Button3.Visibility = Visibility.Collapsed;
                    if (ButtonTexts != null)
                    {
                        if (ButtonTexts.Count >= 1) //Make sure we have enough defined.
                        {
                            Button1.Content = ButtonTexts[0];
                        }
                    }
                    else
                    {
                        Button1.Content = Properties.Resources.MessageBox_Cancel; //Set the button key.
                        // Only the resource text path returns Cancel. A custom label keeps
                        // Button_1.
                        Button1Result = DialogResult.Cancel;
                    }
                    break;

            }
            // Any open help popup is shut before the box is queued, so it is not left showing
            // alongside the message.
            if (Form1.HelpPopup != null)
            {
                if (Form1.HelpPopup.IsOpen)
                    Form1.HelpPopup.IsOpen = false;
            }
            // Must be set before RequestOpenNotification and before any button handler runs, since
            // all of them call into it.
            this.TargetConfiguration = TargetConfiguration; //Link it to the notification system.
            VB1.Width = 625; //Hardset to the same width as the .xaml, just in case the user dragged the box to be wider or the text area to be hardset on wrap.
            // Queued last, after text, sizes and buttons are final. Constructing the box is what
            // shows it, so callers do not open it separately. OnOpen and ShowOnTop are only passed
            // through.
            TargetConfiguration.RequestOpenNotification(this, OnOpen, ShowOnTop); //Preemptively open it.
        }
        /// <summary>
        /// Handlers for when the x button or no buttons trigger the close notification.
        /// </summary>
        private void HeaderBar_OnClose()
        {
            // Listeners hear the close before the notification is removed. OnClick is not raised
            // on this path.
            OnClose?.Invoke(DialogResult.Close);
            Close();
        }
        /// <summary>
        /// Delegate for a simple message box callback without arguements.
        /// </summary>
        public delegate void MessageBoxCallBack();
        /// <summary>
        /// This delegate is used to format how this event will be defined, to properly handle and 
        /// appropriately pass messages.
        /// </summary>
        /// <param name="Result">A value in the enumeration which has been triggered.</param>
        public delegate void ResultDelegate(DialogResult Result);
        /// <summary>
        /// This event is triggered on button click events for this class, to properly handle and
        /// appropriately pass messages.
        /// </summary>
        public event ResultDelegate OnClick;
        /// <summary>
        /// This event is triggered on close events for this class, to properly handle and 
        /// appropriately pass messages.
        /// </summary>
        public event ResultDelegate OnClose;
        /// <summary>
        /// This enum is used to set non-user defined return values for messages, and allow them to be 
        /// reactively handled by the object that launched it.
        /// </summary>
        public enum DialogResult
        {
            /// <summary>
            /// Sets the result to none.
            /// </summary>
            None,
            /// <summary>
            /// Sets the result as from an ok button.
            /// </summary>
            OK,
            /// <summary>
            /// Sets the result as from a cancel button.
            /// </summary>
            Cancel,
            /// <summary>
            /// Sets the result as from an abort button.
            /// </summary>
            Abort,
            /// <summary>
            /// Sets the result as from a retry button.
            /// </summary>
            Retry,
            /// <summary>
            /// Sets the result as from an ignore button.
            /// </summary>
            Ignore,
            /// <summary>
            /// Sets the result as from a yes button.
            /// </summary>
            Yes,
            /// <summary>
            /// Sets the result as from a no button.
            /// </summary>
            No,
            /// <summary>
            /// Sets the result as from a close event.
            /// </summary>
            Close,
            /// <summary>
            /// Sets the result as being pressed from the first button.
            /// </summary>
            Button_1,
            /// <summary>
            /// Sets the result as being pressed from the second button.
            /// </summary>
            Button_2,
            /// <summary>
            /// Sets the result as being pressed from the third button.
            /// </summary>
            Button_3
        }
        /// <summary>
        /// This enum is used to set what buttons should and should not be displayed on the message box.
        /// </summary>
        public enum MessageBoxButtons
        {
            /// <summary>
            /// Sets only 0 buttons, do not show any.
            /// </summary>
            None,
            /// <summary>
            /// Sets only the OK button.
            /// </summary>
            OK,
            /// <summary>
            /// Sets both the OK and Cancel buttons.
            /// </summary>
            OKCancel,
            /// <summary>
            /// Sets all buttons, 'abort', 'retry', 'ignore'.
            /// </summary>
            AbortRetryIgnore,
            /// <summary>
            /// Sets all buttons, 'yes no cancel'.
            /// </summary>
            YesNoCancel,
            /// <summary>
            /// Sets only yes and no.
            /// </summary>
            YesNo,
            /// <summary>
            /// Sets retry and cancel buttons.
            /// </summary>
            RetryCancel,
            //Sets cancel button
            Cancel,
            /// <summary>
            /// Sets only the close button.
            /// </summary>
            Close
        }
        /// <summary>
        /// Function which is fired when a button (any button) is pressed.  Closes the form, informs waiting
        /// listeners what the result of the button press they should handle is.
        /// </summary>
        /// <param name="sender">The component that triggered the event.</param>
        /// <param name="e">The event's arguements.</param>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // The notification is removed before listeners run, and only OnClick fires here.
            // OnClose is left to the header bar path.
            TargetConfiguration.RequestCloseNotification(this); //Close the notification.
            // Button1 is the right-hand button in every layout, so this is the Cancel, No, Ignore
            // or OK of the chosen set, or Button_1 with custom texts.
            OnClick?.Invoke(Button1Result);
        }
        /// <summary>
        /// Function which is fired when a button (any button) is pressed.  Closes the form, informs waiting
        /// listeners what the result of the button press they should handle is.
        /// </summary>
        /// <param name="sender">The component that triggered the event.</param>
        /// <param name="e">The event's arguements.</param>
        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(this); //Close the notification.
            OnClick?.Invoke(Button2Result);
        }
        /// <summary>
        /// Function which is fired when a button (any button) is pressed.  Closes the form, informs waiting
        /// listeners what the result of the button press they should handle is.
        /// </summary>
        /// <param name="sender">The component that triggered the event.</param>
        /// <param name="e">The event's arguements.</param>
        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(this); //Close the notification.
            OnClick?.Invoke(Button3Result); //No need to invoke close here, it won't listen to it.  Just the buttons, unless specific close event.
        }

        /// <summary>
        /// Function which programatically closes this notification window, as if the 'x' was pressed.
        /// </summary>
        public void Close()
        {
            // Raises neither OnClick nor OnClose. Only the header bar handler reports Close before
            // calling this.
            TargetConfiguration.RequestCloseNotification();
        }

        /// <summary>
        /// Function which takes in the arguements for generating a string inside a textarea an calculates
        /// what size that textarea would need to be to fit the text.
        /// </summary>
        /// <param name="candidate">The string to fit.</param>
        /// <returns>The size of the box needed to cleanly fit the string (width/height are respective)</returns>
        private Size MeasureString(string candidate)
        {
            // Blank entries from "A||B" are measured as a sample so each still adds one line of
            // height. A null entry throws on Length.
            if (candidate.Length == 0) //Measure a sample string so empty lines still get a height.
                candidate = "Hello World";

            // Measured with the TextArea's own font, alignment and width, so wrapped text returns
            // the height of all its lines, not just one.
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(TextArea.FontFamily, TextArea.FontStyle, TextArea.FontWeight, TextArea.FontStretch),
                TextArea.FontSize,
                Brushes.Black,
                1.25) //Over estimate the pixels per dip, at worse it overestimates a single pixel.
            {
                TextAlignment = TextArea.TextAlignment,
                Trimming = TextTrimming.None,
                MaxTextWidth = TextArea.Width
            };
            // Both sizes round up so fractional heights never shrink the box: 18.4 becomes 19.
            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }
    }
}
