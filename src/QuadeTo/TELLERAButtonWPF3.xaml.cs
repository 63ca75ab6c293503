/*
 * A WPF button control that tints one base bitmap into coloured background and highlight layers,
 * shows an icon that can swap to a darkened copy, and turns mouse and touch input into single-,
 * double- and right-click events. ConvertImagetoBytes flattens a bitmap into Bgra32 bytes plus
 * size and DPI. RenderImage copies those bytes, overwrites each pixel's colour channels and builds
 * a new WriteableBitmap of the same shape. The base image details are static, so a base image
 * change on one button changes what later tints on every button are drawn from. A left-button up
 * starts a timer, and a double-click inside the system interval suppresses the pending single
 * click.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows.Media.Animation;
using System.Timers;
using System.Threading;

namespace QuadeTo
{
	/// <summary>
	/// Interaction logic for TELLERAButtonWPF3.xaml
	/// </summary>
	public partial class TELLERAButton : UserControl
	{
		public delegate void MouseEventDelegate(object sender, MouseButtonEventArgs e);
		public event MouseEventDelegate OnDoubleClick;
		public event MouseEventDelegate OnSingleClick;
        public event MouseEventDelegate OnClick;
        public event MouseEventDelegate OnRightClick;
		public delegate void PassDownTooltipDelegate(string TheText, bool Lock);
		/// <summary>
		/// Raised with the help text and Lock false on mouse enter, an empty string and false on
		/// leave, and the help text with Lock true on left-button up.
		/// </summary>
		public event PassDownTooltipDelegate OnPassDownTooltipText;
		private readonly System.Timers.Timer ClickTimer;
		private MenuStructure.MenuEvents _ClickedEvent;
		public MenuStructure.MenuEvents ClickedEvent
		{
			get => _ClickedEvent;
			set => _ClickedEvent = value;
		}

		public TELLERAButton()
		{
			InitializeComponent();
			// A left-button up starts this window of the system double-click time. If a
			// double-click arrives before it elapses, the deferred single click is never raised.
			ClickTimer = new System.Timers.Timer { Interval = Form1.NativeMethods.GetDoubleClickTime() };
			ClickTimer.Elapsed += ClickTimer_Elapsed;

			// Only runs while the shared base data is still empty, so later instances reuse
			// whatever base image is currently shared.
			if (BaseImageDetails.BaseData == null)
			{
				BitmapSource baseImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Buttons\\button1.png"));
				ConvertImagetoBytes(baseImage, out BaseImageDetails);
				IconImage = null;
			}

			// The highlight layer starts as the base shape tinted pure blue (R 0, G 0, B 255), not
			// the HighlightImageColour default; the next line renders the red background.
			RenderImage(BaseImageDetails, out WriteableBitmap highlight, 0, 0, 255);
			HighlightImage.Source = highlight;
			Colour = Color.FromRgb(255, 0, 0);
			Overlay1.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Buttons\\button1_overlay1.png"));
		}

        private Color _Colour;
		public Color Colour
		{
			get => _Colour;
			set
			{
				_Colour = value;
				byte Red = value.R;
				byte Blue = value.B;
				byte Green = value.G;

				// Each set re-renders from the current shared base data, so a background coloured
				// earlier does not follow a later base image change until Colour is set again.
				RenderImage(BaseImageDetails, out WriteableBitmap target, Red, Green, Blue);
				BackgroundImage.Source = target;
            }
		}

		public bool TriggerHover
		{
			set
			{
				// Write-only: true plays Storyboard1 and false plays Storyboard2, both looked up
				// in the control's resources.
				if (value)
				{
					(FindResource("Storyboard1") as Storyboard).Begin();
				}
				else
				{
					(FindResource("Storyboard2") as Storyboard).Begin();
				}
			}
		}


		private WriteableBitmap GreyedOutIconImage;
		/// <summary>
		/// Overwrites IconImageDetails with the given icon's pixels and returns it with every
		/// colour channel set to 0 and alpha kept, giving a black silhouette of the icon.
		/// </summary>
		public WriteableBitmap GetInverseImage(BitmapSource Icon)
		{
			ConvertImagetoBytes(Icon, out IconImageDetails);
			RenderImage(IconImageDetails, out WriteableBitmap target, 0, 0, 0);
			return target;
		}

		/// <summary>
		/// Works on a copy so the shared source bytes stay untouched; the loop steps 4 bytes per
		/// pixel, writing bytes 0, 1 and 2 as B, G and R and leaving byte 3, the alpha, as loaded.
		/// For example a pixel (10, 20, 30, 128) tinted with R 255, G 0, B 0 becomes (0, 0, 255,
		/// 128), so the layer keeps the source's outline and soft edges.
		/// </summary>
		void RenderImage(ImageDetails SourceImage, out WriteableBitmap target, byte R, byte G, byte B)
		{
			Byte[] MyArray = new Byte[SourceImage.BaseData.Length];
			SourceImage.BaseData.CopyTo(MyArray, 0);
			for (int i = 0; i < MyArray.Length; i += 4)
			{
				MyArray[i] = B;
				MyArray[i + 1] = G;
				MyArray[i + 2] = R;
			}

			try
			{
				target = new WriteableBitmap(SourceImage.BasePixelWidth,
					SourceImage.BasePixelHeight,
					SourceImage.BaseDpiX,
					SourceImage.BaseDpiY,
					SourceImage.BaseFormat, null);
				target.WritePixels(new Int32Rect(0, 0, SourceImage.BasePixelWidth, SourceImage.BasePixelHeight),
					MyArray, SourceImage.stride, 0);
			}
			catch (Exception ex)
			{
				// The error is logged and then rethrown, so a failed render reaches the caller.
				SELTETIA.Helpers.WriteErrorLog(ex, "");
				target = null;
				throw;
			}
		}

		/// <summary>
		/// Raw Bgra32 pixel bytes plus the width, height, DPI, format and row stride needed to
		/// rebuild a bitmap of the same geometry.
		/// </summary>
		struct ImageDetails
		{
			public byte[] BaseData;
			public int BasePixelWidth;
			public int BasePixelHeight;
			public double BaseDpiX;
			public double BaseDpiY;
			public PixelFormat BaseFormat;
			public int stride;
		}

		static ImageDetails BaseImageDetails;
		ImageDetails IconImageDetails;

		BitmapSource _IconImage;
		public BitmapSource IconImage
		{
			get => _IconImage;
			set
			{
				// A non-null icon also renders the black copy shown while GreyedOut is true; a
				// null icon leaves the previous black copy in place.
				if (value != null)
				{
					ConvertImagetoBytes(value, out IconImageDetails);
					RenderImage(IconImageDetails, out GreyedOutIconImage, 0, 0, 0);
				}

				_IconImage = value;
				// Setting GreyedOut false pushes the new icon into Icon.Source.
				GreyedOut = false;
			}
		}

		WriteableBitmap InvertedIconImage;
		public BitmapSource InvertIconImage
		{
			get => _IconImage;
			set
			{
				// Renders two tints of the icon: a near-black one (20, 20, 20) that becomes the
				// displayed icon and a light grey one (200, 200, 200) for the greyed-out state.
				if (value != null)
				{
					ConvertImagetoBytes(value, out IconImageDetails);
					RenderImage(IconImageDetails, out InvertedIconImage, 20, 20, 20);
					RenderImage(IconImageDetails, out GreyedOutIconImage, 200, 200, 200);
				}


				_IconImage = InvertedIconImage;
				GreyedOut = false;
			}
		}

		public BitmapSource CropImage
		{
			get => _IconImage;
			set
			{
				if (value != null)
				{
					ConvertImagetoBytes(value, out IconImageDetails);

					// Drops the leftmost 40 pixel columns: a 100 x 32 image yields the 60 x 32
					// region starting at x 40. Icon.Source is not refreshed here, so the cropped
					// image shows once GreyedOut is next set false.
					CroppedBitmap croppedBitmap = new CroppedBitmap(value, new Int32Rect(40, 0, value.PixelWidth - 40, value.PixelHeight));
					_IconImage = croppedBitmap;
				}
			}
		}

		/// <summary>
		/// Highlight tint used by SetBaseImage and when ButtonImage is reset to null.
		/// </summary>
		Color _HighlightImageColour = Color.FromRgb(39, 172, 244);
		public Color HighlightImageColour
		{
			get => _HighlightImageColour;
			set
			{
				_HighlightImageColour = value;
				RenderImage(BaseImageDetails, out WriteableBitmap target, value.R, value.G, value.B);
				HighlightImage.Source = target;
			}
		}

		private static BitmapImage DefaultBGImage = null;
		private static ImageDetails DefaultBaseImageDetails;
		/// <summary>
		/// Replaces the shared base image for every instance and stores it as the default that
		/// ButtonImage = null restores. Only this button's highlight is re-rendered, in the current
		/// highlight colour; its background keeps its old rendering until Colour or ButtonImage is
		/// set.
		/// </summary>
		public void SetBaseImage(string iconpath)
		{
			DefaultBGImage = new BitmapImage(new Uri(iconpath));
			ConvertImagetoBytes(DefaultBGImage, out BaseImageDetails);
			DefaultBaseImageDetails = BaseImageDetails;
			RenderImage(BaseImageDetails, out WriteableBitmap target, _HighlightImageColour.R, _HighlightImageColour.G, _HighlightImageColour.B);
			HighlightImage.Source = target;
		}

		public BitmapImage SelectedImage = new BitmapImage();
		public BitmapImage DepressedImage = new BitmapImage();
		public BitmapImage HighLiteImage = new BitmapImage();
		public BitmapImage HighLitedSelectedImage = new BitmapImage();
		public BitmapImage GreyedOutImage = new BitmapImage();

		/// <summary>
		/// Byte opacities on a 0 to 255 scale, used as the default icon opacity for CreateImage.
		/// </summary>
		public const byte No_Opacity = 0xFF;
		public const byte GreyedOut_Opacity = 76;

		public void SetOverlayImage(string iconpath)
		{
			Overlay1.Source = new BitmapImage(new Uri(iconpath));
		}

		public Point Location;
		public Size Size;
		public string HelpText;

		private void ConvertImagetoBytes(BitmapSource source, out ImageDetails target)
		{
			// RenderImage tints 4-byte B, G, R, A pixels, so any other format is converted first.
			if (source.Format != PixelFormats.Bgra32)
			{
				source = new FormatConvertedBitmap(source, PixelFormats.Bgra32, null, 0);
			}
			// Bgra32 has 32 bits per pixel, so a 64-pixel-wide image has a stride of 64 * 4 = 256
			// bytes, and the buffer holds stride times height bytes.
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
			get => TextArea.Text;
			set
			{
			    TextArea.Text = value;
                // Null or empty text also clears the grid tooltip, so no empty tooltip appears.
                if (value != null && value != "")
                {
		            TheGrid.ToolTip = value;
                }
				else
                {
					TheGrid.ToolTip = null;
				}

			}
		}

		public bool Active
		{
            // IsVisible also depends on the ancestors being visible, so this can read false right
            // after being set true.
            get => IsVisible;
			set => Visible = value;
		}

		public bool _Selected = false;
		public bool Selected
		{
			get => _Selected;
			set
			{
				_Selected = value;
				if (!value)
				{
					(FindResource("UnselectStoryboard") as Storyboard).Begin();
				}
				else
				{
					(FindResource("Storyboard3") as Storyboard).Begin();
				}
			}
		}

		/// <summary>
		/// Plays the unselect animation without changing _Selected, so Selected still reads its
		/// last value.
		/// </summary>
		public void HideSelection()
        {
			(FindResource("UnselectStoryboard") as Storyboard).Begin();
		}

		private bool _GreyedOut = false;
		public bool GreyedOut
		{
			get => _GreyedOut;
			set
			{
				// Switches between IconImage and the darkened copy made by the last icon setter.
				if (!value)
				{
					Icon.Source = IconImage;
				}
				else
				{
					Icon.Source = GreyedOutIconImage;
				}

				_GreyedOut = value;
			}
		}

        private bool _TextMode = true;
		public bool TextMode
		{
			get => _TextMode;
			set
			{
				_TextMode = value;
				// Hidden rather than Collapsed, so the text area keeps its layout space.
				TextArea.Visibility = value ? Visibility.Visible : Visibility.Hidden;
            }
		}



		public BitmapImage ButtonImage
		{
			get
			{
				return new BitmapImage();
			}
			set
			{
				// Null restores the default base image, loading the packaged button image into the
				// shared defaults on first use, and re-renders the highlight in
				// HighlightImageColour.
				if (value == null)
				{
					if(DefaultBGImage == null)
                    {
						DefaultBGImage = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Buttons\\button1.png"));
						ConvertImagetoBytes(DefaultBGImage, out DefaultBaseImageDetails);
					}
					BackgroundImage.Source = DefaultBGImage;

					BaseImageDetails = DefaultBaseImageDetails;
					RenderImage(BaseImageDetails, out WriteableBitmap target, _HighlightImageColour.R, _HighlightImageColour.G, _HighlightImageColour.B);
					HighlightImage.Source = target;
				}
				else
				{
					// A non-null image is shown untinted, becomes the shared base for all
					// instances, and gets a pure blue highlight rather than HighlightImageColour.
					BackgroundImage.Source = value;
					ConvertImagetoBytes(value, out BaseImageDetails);
					RenderImage(BaseImageDetails, out WriteableBitmap target, 0, 0, 255);
					HighlightImage.Source = target;
				}
			}
		}

		public static BitmapImage CreateImage(Color TheColour)
		{
			try
			{
				// Loads the packaged base and overlay images by relative URI and passes them on
				// with no icon and full opacity; any exception falls back to the start-button
				// image.
				BitmapImage _bitmapSource = new BitmapImage(new Uri("Graphics/Buttons/button1.png", UriKind.Relative));
				BitmapImage _bitmapSource2 = new BitmapImage(new Uri("Graphics/Buttons/button1_overlay1.png", UriKind.Relative));

				return CreateImage(TheColour, _bitmapSource, _bitmapSource2, null, default(Color), No_Opacity);
			}
			catch
			{
				return new BitmapImage(new Uri("Graphics/Start Buttons/startbutton.png", UriKind.Relative));
			}
		}

		public static BitmapImage CreateImage(Color TheColour, BitmapImage _BackgroundImage, BitmapImage _ShineImage, BitmapImage _IconImage, Color IconColourOverride = default, byte IconOpacity = No_Opacity)
		{
			return null;
		}

		public bool Visible
		{
			get => this.Visibility == Visibility.Visible ? true : false;
            set
			{
				if (value)
				{
					this.Visibility = Visibility.Visible;
				}
				else
				{
					// False maps to Hidden, not Collapsed, so the button keeps its slot in the
					// layout.
					this.Visibility = Visibility.Hidden;
				}
			}
		}

		private void BackgroundImage_MouseEnter(object sender, MouseEventArgs e)
		{
			OnPassDownTooltipText?.Invoke(HelpText, false);
		}
		private void BackgroundImage_MouseLeave(object sender, MouseEventArgs e)
		{
			OnPassDownTooltipText?.Invoke("", false);
		}

		private void BackgroundImage_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			OnPassDownTooltipText?.Invoke(HelpText, true);
		}

		protected override void OnTouchDown(TouchEventArgs e)
		{
			(e.Source as FrameworkElement).CaptureTouch(e.TouchDevice);

			e.Handled = true;
		}

		protected override void OnTouchUp(TouchEventArgs e)
		{
			if (!(e.Source is FrameworkElement fe))
				return;


			TouchPoint touchPoint = e.GetTouchPoint(fe);

			Rect rect = new Rect(new Point(0, 0), fe.RenderSize);

			// Only a release inside the element's bounds counts as a left-button up and goes
			// through the single-click path; a release outside only drops the capture.
			if (rect.Contains(touchPoint.Position))
				UserControl_MouseLeftButtonUp(this, new MouseButtonEventArgs(Mouse.PrimaryDevice, e.Timestamp, MouseButton.Left));

			fe.ReleaseTouchCapture(e.TouchDevice);
			e.Handled = true;
			base.OnTouchUp(e);
		}

		private void ClickTimer_Elapsed(object sender, ElapsedEventArgs e)
		{
			// Elapsed runs on a thread-pool thread, so the click handlers are queued onto the main
			// form's dispatcher and run asynchronously.
			ClickTimer.Stop();
			if (_doubleclick == true)
			{
				_doubleclick = false;
				return;
			}
			else
			{
				Form1.TheForm1.Dispatcher.BeginInvoke(new Action(() =>
				{

					OnSingleClick?.Invoke(this, SingleClickEventArgs);
					OnClick?.Invoke(this, SingleClickEventArgs);
				}));
			}

		}

		/// <summary>
		/// Set by a double-click and cleared by the next left-button up or timer tick, so the
		/// button-up that ends a double-click does not start a new single-click timer.
		/// </summary>
		bool _doubleclick = false;
		/// <summary>
		/// Args of the latest left-button up, handed to the single-click handlers after the delay.
		/// </summary>
		MouseButtonEventArgs SingleClickEventArgs;

		private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
			ClickTimer.Stop();
			_doubleclick = true;
			OnDoubleClick?.Invoke(this, e);
			// OnClick fires here at once, so a double-click raises it once, while a single click
			// raises it only after the timer delay.
			OnClick?.Invoke(this, e);
		}

        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            SingleClickEventArgs = e;

            if (_doubleclick == true)
            {
                e.Handled = true;_doubleclick = false;
                return;
            }

            ClickTimer.Start();
            e.Handled = true;
        }

		private void UserControl_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Passes the original sender rather than this control, unlike the other click events.
			OnRightClick?.Invoke(sender, e);
		}
	}
}
