/*
 * Wraps an inner control, TheButton, as a floor button. Shared artwork is loaded once into static
 * caches, and the image, text and colour properties forward to TheButton. Dragging over the button
 * toggles its hover highlight, and drops are re-raised through Drop. Clicks are split into single
 * and double with a 250 ms System.Timers.Timer: a single click stores its arguments and starts the
 * timer, and a double click stops it and sets _doubleclick. If the timer elapses without that
 * flag, the single-click events are raised on Form1.TheForm1's dispatcher, and OnClick fires for
 * both kinds.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    ///     Interaction logic for TELLERA_UI_FloorButton.xaml
    /// </summary>
    public partial class FloorButton : UserControl
    {
        public delegate void ClickDelegate(object sender, MouseButtonEventArgs e);
        public delegate void MouseEventDelegate(object sender, MouseButtonEventArgs e);
        public delegate void DropDelegate(object sender, DragEventArgs e);

        /// <summary>
        /// Loads the base artwork on the first GetImage call and returns that same BitmapImage
        /// afterwards, so every FloorButton shares one instance; the two overlay classes follow the
        /// same pattern.
        /// </summary>
        public static class Img_Button1
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage = new BitmapImage(new Uri("pack://application:,,,/graphics\\Buttons\\button1.png"));
                return TheImage;
            }
        }

        public static class Img_Button1_overlay1
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage =
                        new BitmapImage(new Uri("pack://application:,,,/graphics\\Buttons\\button1_overlay1.png"));
                return TheImage;
            }
        }

        public static class Img_Button1_overlay2
        {
            public static BitmapImage TheImage;

            public static BitmapImage GetImage()
            {
                if (TheImage == null)
                    TheImage =
                        new BitmapImage(new Uri("pack://application:,,,/graphics\\Buttons\\button1_overlay2.png"));
                return TheImage;
            }
        }

        /// <summary>
        /// A double click must arrive within this 250 ms window to cancel the pending single click.
        /// </summary>
        private readonly Timer ClickTimer;
        private readonly string _IconImage;
        private string _FloorText;
        private string _MainImage;

        /// <summary>
        /// Arguments of the latest single click, replayed to OnSingleClick and OnClick when the
        /// timer elapses.
        /// </summary>
        private MouseButtonEventArgs SingleClickEventArgs;


        private string _SelectedImage;
        /// <summary>
        /// Set by a double click and cleared by whichever of the next timer tick or single click
        /// sees it first.
        /// </summary>
        private bool _doubleclick;

        public string MainImage
        {
            get => _MainImage;

            // Each assignment builds a new BitmapImage, so the string must be an absolute URI;
            // null or malformed text throws from the Uri constructor after _MainImage is already
            // updated.
            set
            {
                _MainImage = value;
                TheButton.BackgroundImage.Source = new BitmapImage(new Uri(value));
            }
        }

        public event MouseEventDelegate OnDoubleClick;
        public event MouseEventDelegate OnSingleClick;

        public string SelectedImage
        {
            get => _SelectedImage;

            set
            {
                _SelectedImage = value;
                TheButton.HighlightImage.Source = new BitmapImage(new Uri(value));
            }
        }

        public string FloorText
        {
            get => _FloorText;

            set
            {
                _FloorText = value;
                TheButton.ToolTip = value;
            }
        }

        public string IconImage
        {
            get => _IconImage;

            set => TheButton.IconImage = new BitmapImage(new Uri(value));
        }

        public Color Colour
        {
            set
            {
                TheButton.Colour = value;
            }
        }

        public FloorButton()
        {
            InitializeComponent();

            // Elapsed runs on a thread-pool thread and AutoReset keeps its default of true, so the
            // handler must stop the timer and marshal to a dispatcher.
            ClickTimer = new Timer { Interval = 250 };
            ClickTimer.Elapsed += ClickTimer_Elapsed;


            TheButton.Overlay1.Source = null;
            TheButton.HoverOverlay.Source = Img_Button1_overlay2.GetImage();
            TheButton.BackgroundImage.Source = Img_Button1.GetImage();
            TheButton.Overlay1.Source = Img_Button1_overlay1.GetImage();
            TheButton.Colour = Color.FromRgb(100, 100, 100);
            TheButton.HighlightImageColour = MenuStructure.CurrentBlueButtonColour;

            TheButton.text = "";
        }

        /// <summary>
        /// Clears the hover highlight that DragOver turned on, then forwards the drop with the
        /// inner sender and arguments.
        /// </summary>
        private void TheButton_Drop(object sender, DragEventArgs e)
        {
            TheButton.TriggerHover = false;
            if (Drop != null)
            {
                Drop(sender, e);
            }
        }

        private void TheButton_DragOver(object sender, DragEventArgs e)
        {
            if (IsEnabled)
            {
                TheButton.TriggerHover = true;
            }
        }

        private void TheButton_DragLeave(object sender, DragEventArgs e)
        {
            TheButton.TriggerHover = false;
        }

        public event DropDelegate Drop;
        public event ClickDelegate OnClick;

        private void ClickTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopping first keeps the repeating timer from reporting the same click again every
            // 250 ms.
            ClickTimer.Stop();
            if (_doubleclick)
            {
                _doubleclick = false;
            }
            else
            {
                // BeginInvoke only queues the handlers, so they read SingleClickEventArgs when
                // they run, not when the timer fired.
                Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() =>
                {
                    OnSingleClick?.Invoke(this, SingleClickEventArgs);
                    OnClick?.Invoke(this, SingleClickEventArgs);
                }));
            }
        }


        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Stopping the timer cancels the pending single click, and the flag swallows the next
            // single-click call or tick.
            e.Handled = true;
            ClickTimer.Stop();
            _doubleclick = true;
            OnDoubleClick?.Invoke(this, e);

            OnClick?.Invoke(this, e);
        }

        private void UserControl_MouseSingleClick(object sender, MouseButtonEventArgs e)
        {
            SingleClickEventArgs = e;
            if (_doubleclick)
            {
                e.Handled = true;
                _doubleclick = false;
            }
            else
            {
                ClickTimer.Start();
                e.Handled = true;
            }
        }
    }
}
