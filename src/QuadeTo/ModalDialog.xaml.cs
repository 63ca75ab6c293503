using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using QuadeTo.Properties;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
    //! Extended dialog box that can be customised for appearance and button configuration
    public partial class ModalDialog : Window
    {
        //! Buttons that can be set in the dialog box
        public enum MessageBoxButtons { None, OK, OKCancel, AbortRetryIgnore, YesNoCancel, YesNo, RetryCancel, Close };
        //! Return value indicate how the user closed the dialog box
        public enum DialogResultValue { None, OK, Cancel, Abort, Retry, Ignore, Yes, No, Close };

        /// <summary>
        /// Assigned only in the constructor's button switch. A button the chosen set does not use
        /// keeps None.
        /// </summary>
        readonly DialogResultValue Button1Result = DialogResultValue.None;
        readonly DialogResultValue Button2Result = DialogResultValue.None;
        readonly DialogResultValue Button3Result = DialogResultValue.None;

        //! Callback that will be made if the user presses one or buttons
        public event ResultDelegate OnClick;
        public delegate void ResultDelegate(ModalDialog Owner, DialogResultValue Result);

        //! Callback that will be made if the user presses the close button on the title bar
        public event OnCloseDelegate OnClose;
        public delegate void OnCloseDelegate();

        /// <summary>
        /// Set only by the three button handlers. Closing from the header bar leaves it at None.
        /// </summary>
        public DialogResultValue ButtonResult = DialogResultValue.None;

        //! Create an empty dialog box
        public ModalDialog()
        {
            InitializeComponent();
        }

        //! Create a message dialog box with just the supplied text and the default OK button
        /*!
         \param Message The message to be display to the user
         \param Header The header that is display at the top of the message dialog box
         */
        public ModalDialog(string Message, string Header = "") : this(Message, MessageBoxButtons.OK, Header, null, true) 
        {
        }

        //! Create a extended message dialog box
        /*!
         \param Message The message to be display to the user
         \param Buttons The set of buttons to be displayed at the bottom of the message dialog box
         \param Header The header that is display at the top of the message dialog box
         \param On_Click A callback that is called when the user selects one of the buttons to close the dialog box
         \param AutoShow If true the dialog box is shown immediately and modal, otherwise it must be opened using the ShowDialog method
         \param ButtonTexts If specified this list of strings is used for the buttons on the message dialog box
         \param Alignment The alignment of the text in the dialog (default is justified)
         */
        public ModalDialog(
            string Message, // The text to display
            MessageBoxButtons Buttons, // The set of buttons to display
            string Header = "", // The string to place in the title bar
            ResultDelegate On_Click = null, // Event handler that gets called when the user clicks on one of the buttons
            bool AutoShow = true, // If true show the dialog straight away
            List<string> ButtonTexts = null, // If specified use these strings for the button text instead of the default ones
            TextAlignment Alignment = TextAlignment.Justify
            )
        {
            // Owner must be set before ShowDialog so that WindowStartupLocation.CenterOwner
            // centres the dialog on the main form.
            InitializeComponent();

            Owner = Form1.TheForm1;

            char[] delimchar = new char[] { '|' };
            char[] delimchar2 = new char[] { '~' };

            // Each '|' in Message starts a new paragraph, '~' inside a paragraph becomes a tab,
            // and the tags <red>, <green>, <blue> and <black> switch the text colour.
            string[] parts = Message.Split(delimchar);

            string[] Colours = new string[] { "<red>", "<green>", "<blue>", "<black>" };
            string[] splitparts;
            Paragraph P = null;

            // The grid and viewbox start at 100 to leave room for the header and button rows. The
            // text area starts at 0 and grows by one measured block per paragraph.
            TextArea.Height = 0;
            DialogGrid.Height = 100;
            VB1.Height = 100;

            FlowDocument TheDoc = new FlowDocument()
            {
                FontFamily = new FontFamily("Segoe UI"),
                FontSize = TextArea.FontSize,
                FontWeight = TextArea.FontWeight,
                FontStretch = TextArea.FontStretch,
                FontStyle = TextArea.FontStyle,
                TextAlignment = Alignment
            };

            for (int i = 0; i < parts.Count(); i++)
            {
                // Example: two paragraphs each measured at 19 high give a text height of 2 × 21 =
                // 42 and a grid height of 142.
                var Size = MeasureString(parts[i]);
                TextArea.Height += Size.Height + 2;
                DialogGrid.Height += Size.Height + 2;
                VB1.Height += Size.Height + 2;

                // Text height is capped at 450 and the grid at 540, so very long messages stop
                // growing the dialog.
                if (TextArea.Height > 450)
                {
                    TextArea.Height = 450;
                    DialogGrid.Height = 450 + 90;
                    VB1.Height = 450 + 90;
                }

                // Replace tilde characters with tabs
                var TabParts = parts[i].Split(delimchar2);

                var r = TabParts[0];
                for (int j = 1; j < TabParts.Count(); j++)
                {
                    if (TabParts.Count() > j)
                        r += "\t" + TabParts[j];
                }

                // Take action for embedded color assignments
                splitparts = r.Split(Colours, StringSplitOptions.None);

                if (splitparts.Count() > 1) // Contains at least one colour assignment
                {
                    // The entry at position 0 colours any text before the first tag.
                    List<ColorPos> ColourPos = new List<ColorPos>() { new ColorPos(Brushes.Black, 0) }; // Initial part of string will be black

                    for(int k = 0; k < Colours.Count(); k++)
                    {
                        SolidColorBrush colour = Brushes.Black;
                        switch (Colours[k])
                        {
                            case "<red>":
                                colour = Brushes.Red;
                                break;
                            case "<green>":
                                colour = Brushes.Green;
                                break;
                            case "<blue>":
                                colour = Brushes.Blue;
                                break;
                            case "<black>":
                                colour = Brushes.Black;
                                break;
                        }

                        int loc = 0;
                        while(loc >= 0)
                        {
                            // Finds every occurrence of this tag. loc++ moves the search past the
                            // current match, and IndexOf returns -1 once the rest of the string
                            // holds no more matches.
                            loc = r.IndexOf(Colours[k], loc, r.Count() - loc);
                            if(loc >= 0)
                            {
                                ColourPos.Add(new ColorPos(colour, loc++));
                            }
                        }
                    }

                    // The split pieces are in string order, so the tag positions are sorted to
                    // line up one for one with the pieces. Piece n+1 takes the colour of the nth
                    // tag.
                    ColourPos = ColourPos.OrderBy(x => x.pos).ToList().ToList(); // Make sure colours are in order

                    int m = 0; // ColourPos index
                    P = new Paragraph();

                    P.LineHeight = 1;

                    foreach (var sp in splitparts)
                    {
                        var Cx = ColourPos[m++];
                        P.Inlines.Add(new Span(new Run(sp)) { Foreground = Cx.colour });
                    }
                }
                else
                {
                    P = new Paragraph(new Run(r)) { LineHeight = 2 };
                }
                TheDoc.Blocks.Add(P);
            }

            TextArea.Document = TheDoc;
            HeaderBar.TheTitle = Header;

            HeaderBar.FontSize = 14;
            HeaderBar.OnClose += HeaderBar_OnClose;

            // Button1 sits in the rightmost column and Button3 in the leftmost. Hidden buttons
            // still take up layout space, so the visible ones keep fixed positions.
            switch (Buttons)
            {
                case MessageBoxButtons.None:
                    Button1.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    break;
                case MessageBoxButtons.OK:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    // Custom ButtonTexts are used only when their count matches the number of
                    // visible buttons. Otherwise the localised defaults are used.
                    if (ButtonTexts != null && ButtonTexts.Count == 1)
                    {
                        Button1.Content = ButtonTexts[0];
                    }
                    else
                    {
                        Button1.Content = Properties.Resources.MessageBox_Ok;
                    }
                    Button1Result = DialogResultValue.OK;
                    Button1.IsDefault = true;
                    Button1.IsEnabled = true;
                    break;
                case MessageBoxButtons.OKCancel:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Hidden;
                    // ButtonTexts are listed left to right, so index 0 goes to the leftmost
                    // visible button, here Button2.
                    if (ButtonTexts != null && ButtonTexts.Count == 2)
                    {
                        Button2.Content = ButtonTexts[0];
                        Button1.Content = ButtonTexts[1];
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Ok;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                    }
                    Button2Result = DialogResultValue.OK;
                    Button1Result = DialogResultValue.Cancel;
                    Button2.IsDefault = true;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    break;
                // This is the only set with no default button, so Enter does not choose an action.
                case MessageBoxButtons.AbortRetryIgnore:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 3)
                    {
                        Button3.Content = ButtonTexts[0];
                        Button2.Content = ButtonTexts[1];
                        Button1.Content = ButtonTexts[2];
                    }
                    else
                    {
                        Button3.Content = Properties.Resources.MessageBox_Abort;
                        Button2.Content = Properties.Resources.MessageBox_Retry;
                        Button1.Content = Properties.Resources.MessageBox_Ignore;
                    }
                    Button3Result = DialogResultValue.Abort;
                    Button2Result = DialogResultValue.Retry;
                    Button1Result = DialogResultValue.Ignore;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    Button3.IsEnabled = true;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    Button3.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 3)
                    {
                        Button3.Content = ButtonTexts[0];
                        Button2.Content = ButtonTexts[1];
                        Button1.Content = ButtonTexts[2];
                    }
                    else
                    {
                        Button3.Content = Properties.Resources.MessageBox_Yes;
                        Button2.Content = Properties.Resources.MessageBox_No;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                    }
                    Button3Result = DialogResultValue.Yes;
                    Button2Result = DialogResultValue.No;
                    Button1Result = DialogResultValue.Cancel;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    Button3.IsEnabled = true;
                    Button3.IsDefault = true;
                    break;
                case MessageBoxButtons.YesNo:
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Visible;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 2)
                    {
                        Button2.Content = ButtonTexts[0];
                        Button1.Content = ButtonTexts[1];
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Yes;
                        Button1.Content = Properties.Resources.MessageBox_No;
                    }
                    Button2Result = DialogResultValue.Yes;
                    Button1Result = DialogResultValue.No;
                    Button2.IsDefault = true;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    break;
                case MessageBoxButtons.RetryCancel:
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Visible;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 2)
                    {
                        Button2.Content = ButtonTexts[0];
                        Button1.Content = ButtonTexts[1];
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Retry;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                    }
                    Button1Result = DialogResultValue.Cancel;
                    Button2Result = DialogResultValue.Retry;
                    Button2.IsDefault = true;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    break;
                case MessageBoxButtons.Close:
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Hidden;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 1)
                    {
                        Button1.Content = ButtonTexts[0];
                    }
                    else
                    {
                        Button1.Content = Properties.Resources.MessageBox_Close;
                    }
                    Button1Result = DialogResultValue.Close;
                    Button1.IsDefault = true;
                    Button1.IsEnabled = true;
                    break;
            }

            // Handlers passed in here run before ButtonResult is set, so reading ButtonResult
            // inside a handler still gives its previous value.
            if (On_Click != null)
                OnClick += On_Click;

            if (Form1.HelpPopup != null && Form1.HelpPopup.IsOpen)
                Form1.HelpPopup.IsOpen = false; // Make sure help popup is closed

            // These defaults are used when there is no main form. The 500×100 grid is then scaled
            // by 1.5, for example to 750×150.
            double ratio = 1.5;
            double factor = 1.5;
            if (Form1.TheForm1 != null)
            {
                ratio = Form1.TheForm1.ActualWidth / Form1.TheForm1.ActualHeight;
            }
            // The aspect ratio is taken from the content-based height before the width changes, so
            // the new height keeps the same shape.
            double ratio1 = VB1.Width / VB1.Height;
            if (Form1.TheForm1 != null)
            {
                // Example: a 1200×600 main form has a ratio of 2, which is above 1.5, so the width
                // is 1200 / 4.25 ≈ 282.4. With a 500×150 viewbox, the height becomes 282.4 / 3.33
                // ≈ 84.7.
                VB1.Width = Form1.TheForm1.ActualWidth / (ratio > 1.5 ? 4.25d : 3);
                VB1.Height = VB1.Width / ratio1;
                factor = Form1.TheForm1.ActualWidth / Form1.TheForm1.NotificationArea.ActualWidth;
            }
            VB1.Height *= factor;
            VB1.Width *= factor;

            // ShowDialog blocks here, so with AutoShow the constructor returns only after the
            // dialog has closed, and ButtonResult can be read straight away.
            if (AutoShow) ShowDialog();
        }

        //! A class to hold a colour and the position in the text that colour should be used
        public class ColorPos
        {
            public SolidColorBrush colour;
            public int pos;

            public ColorPos(SolidColorBrush br, int _pos)
            {
                colour = br;
                pos = _pos;
            }
        }
        
        //! Request that the dialog box be removed from the screen
        public void RequestClose()
        {
            OnClose?.Invoke();
            Close();
        }

        /// <summary>
        /// The title bar close reports DialogResultValue.Close through OnClick but does not change
        /// ButtonResult.
        /// </summary>
        private void HeaderBar_OnClose()
        {
            OnClick?.Invoke(this, DialogResultValue.Close);
            RequestClose();
        }

        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // The button is disabled before anything else so a second click cannot raise OnClick
            // again while the dialog is closing.
            Button1.IsEnabled = false;
            OnClick?.Invoke(this, Button1Result);
            ButtonResult = Button1Result;
            RequestClose();
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            Button2.IsEnabled = false;
            OnClick?.Invoke(this, Button2Result);
            ButtonResult = Button2Result;
            RequestClose();
        }

        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            Button3.IsEnabled = false;
            OnClick?.Invoke(this, Button3Result);
            ButtonResult = Button3Result;
            RequestClose();
        }


        private Size MeasureString(string candidate)
        {
            // An empty paragraph is measured as sample text so that a blank line still adds one
            // line of height.
            if (candidate.Length == 0)
                candidate = "Hello World";

            // MaxTextWidth is 15 less than the text area width, so a long paragraph is measured as
            // wrapped and counts every line it takes.
            var formattedText = new FormattedText(
                candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new Typeface(TextArea.FontFamily, TextArea.FontStyle, TextArea.FontWeight, TextArea.FontStretch),
                TextArea.FontSize,
                Brushes.Black,
                1.25)
            {
                MaxTextWidth = TextArea.Width - 15,
                Trimming = TextTrimming.None
            };

            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }

    }
}
