/*
 * Shows a candidate's title, details and icon inside a user control and reports mouse clicks
 * through a callback. Setting the Source dependency property runs OnSourceChanged, which copies
 * the candidate's three values into static fields and then calls UpdateCell to push them into the
 * Title, Details and Image elements. Because those fields are static, every instance shares them,
 * and each change overwrites them just before the redraw. The mouse-down handler passes the
 * displayed title text to OnClick.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using static QuadeTo.Form1;

namespace QuadeTo.UIComponents.WPF {
    /// <summary>
    /// Interaction logic for EMS_UI_CIEWidget.xaml
    /// </summary>
    public partial class EMS_UI_CIEWidget : UserControl {
        public delegate void                 OnClickDelegate(string Ident);         // Delegate for Mouse Click events
        /// <summary>
        /// A public field rather than an event; while it is null no subscriber exists and the
        /// ?.Invoke calls do nothing.
        /// </summary>
        public               OnClickDelegate OnClick;                                // Instantiation of the delagate for callback propoeration

        // Candidate value
        public static readonly
            DependencyProperty SourceProperty = DependencyProperty.Register("Source", 
                                                                            typeof(CIECandidate), 
                                                                            typeof(EMS_UI_CIEWidget), 
                                                                            new FrameworkPropertyMetadata(null, 
                                                                                                          OnSourceChanged));

        /// <summary>
        /// SetCurrentValue changes the effective value without replacing a binding set on Source.
        /// </summary>
        public CIECandidate SourceValue {
            get { return (CIECandidate)GetValue(SourceProperty); }
            set { SetCurrentValue(SourceProperty, value); }
        }

        // Values that are content within this custom control instance
        public static       String     TheTitle;
        public static       String     TheIcon;
        public static       String     TheDetails;

        public EMS_UI_CIEWidget() {
            InitializeComponent();
        }

        private static void OnSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e) {
            EMS_UI_CIEWidget instance = (EMS_UI_CIEWidget)obj;
            // Source is read with no null check, so assigning null throws here before any field
            // changes.
            TheTitle = instance.SourceValue.Title;
            TheIcon = instance.SourceValue.Icon;
            TheDetails = instance.SourceValue.Details;

            // UpdateCell reads the static fields, so it has to run after all three are assigned.
            instance.UpdateCell();
        }

        private void UpdateCell() {
            Title.Text = TheTitle;
            Details.Text = TheDetails;
            // new Uri(string) needs an absolute URI such as a file path or pack URI; a relative
            // string throws UriFormatException.
            if (TheIcon != null)
                Image.Source = TheIcon == null ? null : new System.Windows.Media.Imaging.BitmapImage(new Uri(TheIcon));
            else
                Image.Source = null;
        }

        /// <summary>
        /// Returns the rendered size of the text in Title's font, wrapped to Title's width, so
        /// callers can size the cell to fit.
        /// </summary>
        private Size MeasureString(string candidate) {

            // Title.Width is NaN when no explicit width is set, which leaves no wrap width, so a
            // fixed 100 x 25 size is returned instead.
            if (Double.IsNaN(Title.Width)) {
                return new Size(100, 25);
            }

            if (candidate.Length == 0)
                candidate = "Hello World";

            // The last constructor argument is pixels per DIP, and MaxTextWidth makes long text
            // wrap so that Height grows by one line per wrap.
            var formattedText = new System.Windows.Media.FormattedText(candidate,
                System.Globalization.CultureInfo.CurrentUICulture,
                FlowDirection.LeftToRight,
                new System.Windows.Media.Typeface(Title.FontFamily, Title.FontStyle, Title.FontWeight, Title.FontStretch),
                Title.FontSize,
                System.Windows.Media.Brushes.Black,
                1.25) {
                    TextAlignment = TextAlignment.Center,
                    Trimming = TextTrimming.None,
                    MaxTextWidth = Title.Width
                };

            // Rounds up, so a 87.3 x 16.1 measurement becomes 88 x 17.
            return new Size(Math.Ceiling(formattedText.Width), Math.Ceiling(formattedText.Height));
        }

        private void TheImage_MouseDown(object sender, MouseButtonEventArgs e) {
            // Chooses by the sender's runtime type name, and any other sender type produces no
            // callback. Both cases send Title.Text, not the clicked element's content.
            switch (sender.GetType().ToString()) {
                case "System.Windows.Controls.Image": {
                    Image Icn = (Image)sender;
                    OnClick?.Invoke(Title.Text.ToString());
                } break;

                case "System.Windows.Label": {
                    Label Wrap = (Label)sender;
                    OnClick?.Invoke(Title.Text.ToString());
                } break;
            }
        }
    }
}
