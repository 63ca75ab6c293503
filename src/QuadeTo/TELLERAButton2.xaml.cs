/*
 * Implements a WPF button control whose face is drawn by recolouring images. ConvertImagetoBytes
 * unpacks a bitmap into Bgra32 bytes held in an ImageDetails, and RenderImage rewrites every
 * pixel's colour channels to one RGB value while keeping its alpha, giving a flat silhouette in
 * that colour. The base face details are static, so they are shared by all instances. Colour,
 * HighlightImageColour, SetBaseImage and ButtonImage all render from them into BackgroundImage or
 * HighlightImage, while icon variants are rendered the same way and swapped by GreyedOut. Mouse
 * handlers tell single from double clicks with a 250 ms timer and pass help text out through
 * OnPassDownTooltipText.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using System.Timers;
using System.Windows.Media.Imaging;
using System.Linq;
using System.Security.Cryptography;

namespace QuadeTo
{
    /// <summary>
    /// Interaction logic for TELLERAButton2.xaml
    /// </summary>
    public partial class TELLERAButton2 : UserControl
    {
        /// <summary>
        /// Delay timer for single clicks. It is started on left button release and stopped by a
        /// double click, so OnSingleClick fires only if no second click arrives within its
        /// interval.
        /// </summary>
        private readonly System.Timers.Timer ClickTimer;
        /// <summary>
        /// Static, so one decoded face image is shared by all instances. Replacing it through
        /// SetBaseImage or ButtonImage changes what later renders on any instance draw. Its
        /// BaseData is null until the first instance loads it.
        /// </summary>
        private static ImageDetails BaseImageDetails;
        private ImageDetails IconImageDetails;
        private Color _Colour;
        /// <summary>
        /// Icon shown while GreyedOut is true. IconImage renders it in black and InvertIconImage
        /// renders it in light grey.
        /// </summary>
        private WriteableBitmap GreyedOutIconImage;
        private BitmapSource _IconImage;
        private WriteableBitmap InvertedIconImage;
        private WriteableBitmap BluedIconImage;
        /// <summary>
        /// Tint used by HighlightImageColour and by ButtonImage when it resets to the default face.
        /// </summary>
        private Color _HighlightImageColour = Color.FromRgb((byte)0x27, (byte)0xac, (byte)0xf4);
        public bool _Selected = false;
        private bool _GreyedOut;
        private bool _TextMode = true;

        /// <summary>
        /// Default face, loaded the first time ButtonImage is set to null. Its bytes are kept in
        /// DefaultBaseImageDetails so later resets skip decoding.
        /// </summary>
        private static BitmapImage DefaultBGImage; 
        private static ImageDetails DefaultBaseImageDetails;

        public BitmapImage SelectedImage;
        public BitmapImage DepressedImage;
        public BitmapImage HighLiteImage;
        public BitmapImage HighLitedSelectedImage;
        public BitmapImage GreyedOutImage;

        public TELLERAButton2()
        {
            InitializeComponent();

            ClickTimer = new System.Timers.Timer();
            ClickTimer.Interval = 250;
            ClickTimer.Elapsed += ClickTimer_Elapsed;

            // Only the first instance decodes the face; later instances reuse the static bytes.
            // That first instance also clears the icon, which through GreyedOut sets Icon.Source
            // to null.
            if (BaseImageDetails.BaseData == null)
            {
                BitmapSource LocalBaseImage = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Start Buttons\startbutton.png"));
                ConvertImagetoBytes(LocalBaseImage, out BaseImageDetails);
                this.IconImage = null;
            }

            WriteableBitmap TheResult;
            // The highlight layer starts as the face silhouette in pure blue. Colour then tints
            // the background layer red, so a new button shows red until its owner sets Colour.
            this.RenderImage(BaseImageDetails,out TheResult,0,0,0xff);
            HighlightImage.Source = TheResult;
            Colour = Color.FromRgb(0xff, 0x00, 0x00);
            Overlay1.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Start Buttons\startbutton_overlay1.png"));
        }

        public event PassDownTooltipDelegate OnPassDownTooltipText;
        public delegate void PassDownTooltipDelegate(string TheText, bool Lock);

        /// <summary>
        /// Raw pixel data plus the size, DPI, format and stride that RenderImage needs to rebuild a
        /// bitmap from it.
        /// </summary>
        private struct ImageDetails
        {
            public System.Byte[] BaseData;
            public int BasePixelWidth;
            public int BasePixelHeight;
            public double BaseDpiX; 
            public double BaseDpiY;
            public System.Windows.Media.PixelFormat BaseFormat;
            public int stride;
        }

        public Color Colour
        {
            get
            {
                return _Colour;
            }
            set
            {
                _Colour = value;
                byte R=value.R;
                byte G=value.G;
                byte B=value.B;
                WriteableBitmap NewImage;
                // Re-renders the shared base face as a silhouette in the new colour and shows it
                // as the background layer. The shine overlay is a separate element, Overlay1.
                this.RenderImage(BaseImageDetails, out NewImage, R, G,B);
                this.BackgroundImage.Source = NewImage;
            }
        }

        public bool TriggerHover
        {
            set
            {
                // Lets an owner play the hover-in or hover-out animation from code, without the
                // mouse being over the control.
                if(value == true)
                    (this.FindResource("Storyboard1") as Storyboard).Begin();
                else
                    (this.FindResource("Storyboard2") as Storyboard).Begin();
            }
        }

        public WriteableBitmap GetInverseImage(BitmapSource Icon)
        {
            // Overwrites this instance's IconImageDetails, so that field holds whichever icon was
            // last passed here or to an icon setter.
            this.ConvertImagetoBytes(Icon, out this.IconImageDetails);
            WriteableBitmap Inverted;
            this.RenderImage(IconImageDetails, out Inverted, 0, 0, 0);
            return (Inverted);
        }

        private void RenderImage(ImageDetails SourceImage,out WriteableBitmap target, byte R, byte G, byte B)
        {
            // Works on a copy so the source bytes keep their original colours and can be re-tinted
            // later.
            byte[] MyArray = new byte[SourceImage.BaseData.Length];
            SourceImage.BaseData.CopyTo(MyArray,0);

            // Steps one Bgra32 pixel at a time. Bytes i, i+1 and i+2 are blue, green and red, and
            // byte i+3 (alpha) is left alone, so shape and transparency survive while colour
            // becomes flat. For example, R=255, G=0, B=0 turns every pixel into bytes 0, 0, 255
            // followed by its own alpha.
            for (int i = 0; i < MyArray.Length; i += 4)
            {
                MyArray[i] = B;
                MyArray[i + 1] = G;
                MyArray[i + 2] = R;
            }

            // The new bitmap reuses the source's size, DPI and format, so the stride from
            // ConvertImagetoBytes matches the byte layout written here.
            target = new WriteableBitmap(SourceImage.BasePixelWidth, SourceImage.BasePixelHeight, SourceImage.BaseDpiX, SourceImage.BaseDpiY, SourceImage.BaseFormat, null);
            target.WritePixels(new Int32Rect(0, 0, SourceImage.BasePixelWidth, SourceImage.BasePixelHeight), MyArray, SourceImage.stride, 0);
        }

        public BitmapSource IconImage
        {
            get
            {
                return (this._IconImage);
            }
            set
            {
                // With null, no greyed variant is rendered and the previous GreyedOutIconImage
                // stays, while the icon itself becomes null.
                if(value != null)
                {
                    this.ConvertImagetoBytes(value, out this.IconImageDetails);
                    this.RenderImage(IconImageDetails, out GreyedOutIconImage, 0, 0, 0);
                }

                this._IconImage=value;
                // Setting GreyedOut to false pushes the new icon into Icon.Source, so assigning
                // this property both stores and displays the icon.
                GreyedOut = false;
            }
        }

        public EventHandler Click;
        public BitmapSource InvertIconImage
        {
            get
            {
                return (this._IconImage);
            }
            set
            {
                if (value != null)
                {
                    this.ConvertImagetoBytes(value, out this.IconImageDetails);
                    // The displayed icon becomes a near-black (20,20,20) silhouette and its greyed
                    // state a light grey (200,200,200) one.
                    this.RenderImage(IconImageDetails, out InvertedIconImage, 20, 20, 20);
                    this.RenderImage(IconImageDetails, out GreyedOutIconImage, 200, 200, 200);
                }

                // With null, the image left from an earlier call becomes the icon, or null if
                // there was none. The getter returns this rendered image, not the value passed in.
                this._IconImage = (BitmapSource)this.InvertedIconImage;
                GreyedOut = false;
            }
        }

        public BitmapSource BlueIconImage
        {
            get
            {
                return (this.BluedIconImage);
            }
            set
            {
                if (value != null)
                {
                    this.ConvertImagetoBytes(value, out this.IconImageDetails);
                    // Tints the icon to RGB 64,145,188 and shows it on the highlight layer,
                    // replacing the base face highlight there. With null, the previously tinted
                    // image is shown again.
                    this.RenderImage(IconImageDetails, out BluedIconImage, 64, 145, 188);
                }

                this.HighlightImage.Source = BluedIconImage;
            }
        }

        public Color HighlightImageColour
        {
            get
            {
                return (this._HighlightImageColour);
            }
            set
            {
                this._HighlightImageColour = value;
                WriteableBitmap RenderedImage;
                // Renders from the shared base face, so the result follows whichever face
                // SetBaseImage or ButtonImage last loaded.
                this.RenderImage(BaseImageDetails,out RenderedImage, value.R, value.G, value.B);
                this.HighlightImage.Source = RenderedImage;
            }
        }

        public void SetBaseImage(string iconpath)
        {
            // The path must be an absolute URI, such as a pack URI. The new face replaces the
            // static base for every instance, but only this instance's highlight is refreshed
            // here. Its background keeps the old tint until Colour is set.
            BitmapSource LocalBaseImage = new BitmapImage(new Uri(iconpath));
            ConvertImagetoBytes(LocalBaseImage, out BaseImageDetails);

            WriteableBitmap RenderedImage;
            this.RenderImage(BaseImageDetails, out RenderedImage,0,0,0xff);
            this.HighlightImage.Source = RenderedImage;
        }

        public void SetOverlayImage(string iconpath)
        {
            Overlay1.Source = new BitmapImage(new Uri(iconpath));
        }

        private void ConvertImagetoBytes(BitmapSource source, out ImageDetails target)
        {
            // RenderImage tints 4-byte B, G, R, A pixels, so any other format is converted first.
            if (source.Format != PixelFormats.Bgra32)
            {
                source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
            }
            // Bytes per row. A 100-pixel-wide Bgra32 image has 32 bits, or 4 bytes, per pixel, so
            // its stride is 400 bytes, and 50 rows need 20000 bytes. No row padding is added.
            target.stride = source.PixelWidth * (source.Format.BitsPerPixel / 8);
            target.BaseData = new byte[target.stride * source.PixelHeight];
            source.CopyPixels(target.BaseData, target.stride, 0);

            target.BasePixelWidth = source.PixelWidth;
            target.BasePixelHeight = source.PixelHeight;
            target.BaseDpiX = source.DpiX;
            target.BaseDpiY = source.DpiY;
            target.BaseFormat = source.Format;
        }

        public string text
        {
            get
            {
                    return (String)TextArea.Text;
            }

            set
            {
                TextArea.Text = value;
                // Null or empty text removes the tooltip rather than showing a blank one.
                if(value != null && value!="")
                    this.TheGrid.ToolTip = value;
                else
                    this.TheGrid.ToolTip = null;
            }
        }

        public bool Active
        {
            get
            {
                // The getter reports IsVisible, which also depends on the parent being shown. The
                // setter only changes this control's own Visibility.
                return (this.IsVisible);
            }
            set
            {
                this.Visible = value;
            }
        }

        public const byte No_Opacity = 255;
        public const byte GreyedOut_Opacity = 76;

        public bool Selected
        {
            get
            {
                return (this._Selected);
            }
            set
            {
                this._Selected = value;
                if (value == false)
                {
                    (this.FindResource("UnselectStoryboard") as Storyboard).Begin();
                }
                else
                {
                    (this.FindResource("SelectStoryboard") as Storyboard).Begin();
                }
            }
        }

        public bool GreyedOut
        {
            get
            {
                return (this._GreyedOut);
            }

            set
            {
                // Swaps between the normal and greyed icon images without rendering anything, so
                // both must already have been produced by an icon setter.
                if (value == false)
                {
                    Icon.Source = IconImage;
                }
                else
                {
                    Icon.Source = GreyedOutIconImage;
                }

                this._GreyedOut = value;
            }
        }

        public Point Location;

        public bool TextMode
        {
            get
            {
                return (this._TextMode);
            }
            set
            {
                _TextMode = value;
                if (value == true)
                {
                    TextArea.Visibility = Visibility.Visible;
                }
                else
                {
                    // Hidden, unlike Collapsed, keeps the text's layout space, so the button does
                    // not resize.
                    TextArea.Visibility = Visibility.Hidden;
                }
            }
        }

        public Size Size;

        public BitmapImage ButtonImage
        {
            get
            {
                return new BitmapImage();
            }
            set
            {
                if (value == null)
                {
                    // The default face is decoded once and cached statically, and later null
                    // assignments reuse it.
                    if(DefaultBGImage == null)
                    {
                        DefaultBGImage = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Start Buttons\startbutton.png"));
                        ConvertImagetoBytes(DefaultBGImage, out DefaultBaseImageDetails);
                    }
                    this.BackgroundImage.Source = DefaultBGImage;
                    // Copies the cached default into the shared base, so later renders on other
                    // instances also use the default face.
                    TELLERAButton2.BaseImageDetails = TELLERAButton2.DefaultBaseImageDetails;

                    WriteableBitmap TheResult;
                    this.RenderImage(BaseImageDetails, out TheResult, this._HighlightImageColour.R, this._HighlightImageColour.G, this._HighlightImageColour.B);
                    HighlightImage.Source = TheResult;
                }
                else
                {
                    // The supplied image is shown untinted until Colour is set again, and its
                    // bytes become the new shared base.
                    this.BackgroundImage.Source=value;

                    ConvertImagetoBytes(value, out TELLERAButton2.BaseImageDetails);
                    WriteableBitmap TheResult;
                    this.RenderImage(BaseImageDetails, out TheResult,0,0,0xff);
                    HighlightImage.Source = TheResult;
                }
            }
        }

        public bool Visible
        {
            get
            {
                if (this.Visibility == Visibility.Visible)
                    return (true);
                else
                    return (false);
            }

            set
            {
                if (value == true)
                {
                    this.Visibility = Visibility.Visible;
                }
                else
                {
                    this.Visibility = Visibility.Hidden;
                }
            }
        }

        // these fields are used to work out if the user is single clicking or double clicking
        private bool _doubleclick;
        private MouseButtonEventArgs SingleClickEventArgs;
        public string HelpText;

        public static BitmapImage CreateImage(Color TheColour)
        {
            try
            {
                // Relative URIs resolve against the application's base location. Any exception
                // falls back to returning the unmodified face image.
                BitmapImage BackgroundImage = new BitmapImage(new Uri(@"Graphics/Start Buttons/startbutton.png", UriKind.Relative));
                BitmapImage ShineImage = new BitmapImage(new Uri(@"Graphics/Start Buttons/startbutton_overlay1.png", UriKind.Relative));

                return CreateImage(TheColour, BackgroundImage, ShineImage, null, new Color(), 0xff);
            }
            catch
            {
                return new BitmapImage(new Uri(@"Graphics/Start Buttons/startbutton.png", UriKind.Relative));
            }
        }

        public static BitmapImage CreateImage(Color TheColour, BitmapImage _BackgroundImage, BitmapImage _ShineImage, BitmapImage _IconImage, Color IconColourOverride, byte IconOpacity)
        {
            return null;
        }

        // fires when the user moves the mouse over the control
        private void BackgroundImage_MouseEnter(object sender, MouseEventArgs e)
        {
            // Sends the help text unlocked on hover, an empty string on leave, and the help text
            // locked after a left button release. What the lock flag means is up to the
            // subscriber.
            if (OnPassDownTooltipText != null)
                OnPassDownTooltipText(this.HelpText,false);
        }

        // fires when the user moves the mouse off the control
        private void BackgroundImage_MouseLeave(object sender, MouseEventArgs e)
        {
            if (OnPassDownTooltipText != null)
                OnPassDownTooltipText("",false);
        }

        // fires when the user releases the mouse off the control
        private void BackgroundImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (OnPassDownTooltipText != null)
                OnPassDownTooltipText(this.HelpText,true);
        }

        public delegate void MouseEventDelegate(object sender, System.Windows.Input.MouseButtonEventArgs e);
        public event MouseEventDelegate OnDoubleClick;
        public event MouseEventDelegate OnSingleClick;

        public System.Windows.Input.MouseEventHandler MouseDown;

        // fires when the timer elapses
        void ClickTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so each started wait fires at most once.
            ClickTimer.Stop();

            // if _doubleclicked is true then the control already recognised
            // this click as a double click so we won't do anything.
            // Otherwise it is a genuine single click, so we will raise the
            // single click event
            if (_doubleclick)
            {
                _doubleclick = false;
                return;
            }

            // Elapsed runs on a thread-pool thread, so the event is marshalled onto the main
            // form's dispatcher before subscribers touch the UI. It carries the arguments saved at
            // the last button release.
            Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() => OnSingleClick?.Invoke(this,this.SingleClickEventArgs)));
        }

        // fires when the user has double clicked
        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // WPF raises MouseDoubleClick on the second press, before its release. The flag set
            // here makes the following MouseLeftButtonUp swallow that release instead of starting
            // the timer again.
            e.Handled = true;
            // stop the double click timer from elapsing
            ClickTimer.Stop();
            _doubleclick = true;
            if (OnDoubleClick != null)
                OnDoubleClick(this, e); // raise the DoubleClick event
        }
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The release that ends a double click clears the flag and returns, so a double click
            // yields only OnDoubleClick and no single click.
            if (_doubleclick)
            {
                e.Handled = true;
                _doubleclick = false;
                return;
            }
            else
            {
                this.SingleClickEventArgs = e;
            }

            // Each ordinary release starts the 250 ms wait, and ClickTimer_Elapsed then decides
            // whether it was a single click.
            ClickTimer.Start();
            e.Handled = true;
        }
    }
}
