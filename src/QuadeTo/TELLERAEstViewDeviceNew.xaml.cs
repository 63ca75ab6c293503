/*
 * Shows one device as a tile on an estimate canvas: its icon, a slot letter or number, a zone
 * label, a fire or info colour bar, and reduced opacity when disabled. The tile's horizontal place
 * encodes a path length. Dragging the tile inside an estimate view moves it along a clamped scale,
 * stores the length in the device's estimate coordinates and has the path viewer recalculate loss.
 * Dropping a child tile on a parent tile reassigns the parent after the user confirms. Owners are
 * reached by reflection through methods found by name. Tiles are meant to be built with
 * EstCreateFromDevice, which attaches the click and hover handlers.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using Label = System.Windows.Controls.Label;
using Point = System.Windows.Point;
using StackPanel = System.Windows.Controls.StackPanel;
using TextBox = System.Windows.Controls.TextBox;
using UserControl = System.Windows.Controls.UserControl;

namespace QuadeTo
{
	public partial class TELLERAEstViewDeviceNew : UserControl
	{
		/// <summary>
		/// Static, so it is shared by every tile; it is raised from the PathLoss change callback
		/// and passes the tile along so subscribers can tell tiles apart.
		/// </summary>
		public static event TELLERAEstViewDeviceNew.PathLossChange OnPathLossChange;

		/// <summary>
		/// Only loads the XAML: no device, canvas or settings are set and the layout handler is not
		/// attached, so _UpdateVisuals returns at once while Device is null.
		/// </summary>
		public TELLERAEstViewDeviceNew()
		{
			this.InitializeComponent();
		}

		public static Size DefaultSize
		{
			get
			{
				return new Size(154.0, 68.0);
			}
		}

		/// <summary>
		/// Order matters here: PathLossSettings must exist before the layout handler can use
		/// ADJUST_FACTOR, and the path viewer needs the device before it can compute the first
		/// loss.
		/// </summary>
		public TELLERAEstViewDeviceNew(object TheOwner, Canvas TheOwnerCanvas, GenericViewSettings TheViewSettings, ref TELLERABasicDevice TheDevice, SignalPathLossSettingsMeters _pathlosssettings, DeviceTypeSettings _theconfigtype)
		{
			this.InitializeComponent();
			this.TheConfigtype = _theconfigtype;
			// The unit setting on the main form picks the meters or feet variant of the loss
			// settings.
			if (Form1.TheForm1.DistanceUnits == DistanceUnits.Meters)
			{
				this.PathLossSettings = new SignalPathLossSettingsMeters();
			}
			else if (Form1.TheForm1.DistanceUnits == DistanceUnits.Feet)
			{
				this.PathLossSettings = new SignalPathLossSettingsFeet();
			}
			double linkBudget;
			// A link budget read from resources overrides the default only if it parses; otherwise
			// the settings keep their own value.
			if (double.TryParse(Properties.Resources.PathLossLinkBudget, out linkBudget))
			{
				this.PathLossSettings.LINK_BUDGET = linkBudget;
			}
			this.ViewSettings = TheViewSettings;
			this.TheCanvas = TheOwnerCanvas;
			// The Device setter queues a redraw, which runs after the constructor because
			// UpdateVisuals goes through the dispatcher.
			this.Device = TheDevice;
			this._theOwner = TheOwner;
			// The settings for the chosen distance units win; the passed-in settings stand in only
			// when the units matched neither.
			this.PathLossSettings = this.PathLossSettings ?? _pathlosssettings;
			// Keeps AnchorPoint following the tile after every layout pass; Dispose detaches the
			// same handler.
			base.LayoutUpdated += new EventHandler(this.Node_LayoutUpdated);
			base.SetValue(TELLERAEstViewDeviceNew.DeviceEnabledProperty, true);
			// The viewer gets this tile as well as the device, and its first loss figure is
			// computed before the constructor returns.
			this.PathViewer2 = new TELLERA_UI_PathView2(TheDevice, this);
			TELLERA_UI_PathView2 pathViewer = this.PathViewer2;
			if (pathViewer == null)
			{
				return;
			}
			pathViewer.RecalculateLoss();
		}

		public object TheOwner
		{
			get
			{
				return this._theOwner;
			}
			set
			{
				this._theOwner = value;
			}
		}

		public TELLERABasicDevice Device
		{
			get
			{
				return this.dev;
			}
			set
			{
				this.dev = value;
				this.UpdateVisuals();
			}
		}

		/// <summary>
		/// Mirrors the flag onto the device and queues a redraw, so the light blue highlight
		/// follows both mouse selection and drag hover.
		/// </summary>
		public bool Selected
		{
			get
			{
				return this._Selected;
			}
			set
			{
				this._Selected = value;
				if (this.Device != null)
				{
					this.Device.Selected = this._Selected;
				}
				this.UpdateVisuals();
			}
		}

		public Point Location
		{
			get
			{
				// Canvas.GetLeft and GetTop return NaN for a tile that has no position set on the
				// canvas.
				return new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
			}
		}

		/// <summary>
		/// Detaches only the layout handler; event subscribers and the path viewer are not released
		/// here.
		/// </summary>
		public void Dispose()
		{
			base.LayoutUpdated -= new EventHandler(this.Node_LayoutUpdated);
		}

		public void UpdateVisuals()
		{
			// Queues the redraw on the tile's dispatcher, so it can be called from other threads;
			// each call queues one more redraw.
			base.Dispatcher.BeginInvoke(new TELLERAEstViewDeviceNew.UpdateVisualsDelegate(this._UpdateVisuals), new object[0]);
		}

		private void PathLengthUpdated(TELLERA_UI_PathView2 pathviewer)
		{
			if (pathviewer == null)
			{
				return;
			}
			pathviewer.RecalculateLoss();
		}

		private void _UpdateVisuals()
		{
			if (this.Device == null)
			{
				return;
			}
			string slotnumtxt = "";
			string zonetxt = "";
			this.DeviceImage.Source = this.Device.DeviceIcon;
			this.DeviceEnabled = this.Device.Enabled;
			this.TheGrid.Background = (this.Selected ? Brushes.LightBlue : Brushes.Transparent);
			// The types are compared exactly, so a subclass of CIE or RangeExtender takes the
			// numeric branch.
			if (this.Device.GetType() == typeof(CIE))
			{
				slotnumtxt = "A";
			}
			else if (this.Device.GetType() == typeof(RangeExtender))
			{
				// Range extenders are shown by letter from their address: address 0 gives "A" and
				// address 2 gives "C".
				slotnumtxt = ((char)(65 + this.Device.GetAddress())).ToString();
			}
			else
			{
				slotnumtxt = this.Device.GetAddress().ToString();
			}
			this.DeviceShadow.Visibility = Visibility.Hidden;
			this.DeviceOverlay.Visibility = Visibility.Hidden;
			// Only Fire and Info set a colour; any other value leaves the fill the bar already
			// had.
			switch (this.Device.FireInfoType.Value)
			{
			case FireInfoType.Fire:
				this.TypeColour.Fill = Brushes.Red;
				break;
			case FireInfoType.Info:
				this.TypeColour.Fill = Brushes.Blue;
				break;
			}
			this.TypeColour.Visibility = Visibility.Visible;
			this.SlotNumberText.Content = slotnumtxt;
			zonetxt = "Z";
			// The zone label is "Z" followed by the zone ID, for example "Z3" for zone 3.
			zonetxt += this.Device.InZoneID.ID.ToString();
			this.ZoneNumberText.Content = zonetxt;
			// The zone label is shown only when the tile was built with the CIE configuration
			// type.
			if (this.TheConfigtype == DeviceTypeSettings.CIE)
			{
				this.ZoneNumberText.Visibility = Visibility.Visible;
				return;
			}
			this.ZoneNumberText.Visibility = Visibility.Hidden;
		}

		private void TheGrid_MouseMove(object sender, MouseEventArgs e)
		{
			base.OnMouseMove(e);
			// A drag starts only when four conditions hold: the left button is held, the view
			// settings allow moving, the owner is exactly a TELLERAEstimateView, and the device is
			// not a CIE.
			if (e.LeftButton == MouseButtonState.Pressed && this.ViewSettings.CanMoveDevice && this.TheOwner.GetType() == typeof(TELLERAEstimateView) && this.Device.GetType() != typeof(CIE))
			{
				// Clearing the cursor makes OnGiveFeedback build a new one for this drag at the
				// canvas's current zoom.
				this.customCursor = null;
				System.Windows.DataObject data = new System.Windows.DataObject();
				// The grab offset inside the tile travels as "PosOffset", so the drop handler can
				// place the tile's left edge instead of the pointer. DoDragDrop blocks until the
				// drag ends.
				this.DragPoint = e.GetPosition(this);
				data.SetData("PosOffset", this.DragPoint);
				data.SetData("Object", this);
				DragDrop.DoDragDrop(this, data, System.Windows.DragDropEffects.Copy | System.Windows.DragDropEffects.Move);
			}
		}

		protected override void OnGiveFeedback(System.Windows.GiveFeedbackEventArgs e)
		{
			// Copy wins when both flags are set. DragOver sets Copy over a valid parent and over
			// the tile itself.
			if (e.Effects.HasFlag(System.Windows.DragDropEffects.Copy))
			{
				System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Hand);
			}
			else if (e.Effects.HasFlag(System.Windows.DragDropEffects.Move))
			{
				if (this.customCursor == null)
				{
					// M11 of the canvas transform is taken as the zoom factor for the dragged-tile
					// cursor.
					double scale = this.TheCanvas.RenderTransform.Value.M11;
					this.customCursor = CursorHelper.CreateCursor(e.Source as UIElement, this.DragPoint.X, this.DragPoint.Y, scale);
				}
				if (this.customCursor != null)
				{
					e.UseDefaultCursors = false;
					System.Windows.Input.Mouse.SetCursor(this.customCursor);
				}
				// Auto-scroll calls the owner's public YScroll and YOffsetPosition methods by
				// name, so the owner needs both.
				Type theOwner = this.TheOwner.GetType();
				MethodInfo YScroll = theOwner.GetMethod("YScroll");
				MethodInfo YOffsetPosition = theOwner.GetMethod("YOffsetPosition");
				object[] yparam = new object[]
				{
					0
				};
				double yoffset = (double)YOffsetPosition.Invoke(this.TheOwner, null);
				// The scroll uses TempAnchorPoint plus the owner's offset. A result below 10
				// scrolls by 0.5 and one above 700 scrolls by -0.5. For example, Y 5 with offset 0
				// gives 5, so YScroll(0.5) is called.
				if (this.TempAnchorPoint.Y + yoffset < 10.0)
				{
					yparam[0] = 0.5;
					YScroll.Invoke(this.TheOwner, yparam);
				}
				if (this.TempAnchorPoint.Y + yoffset > 700.0)
				{
					yparam[0] = -0.5;
					YScroll.Invoke(this.TheOwner, yparam);
				}
			}
			else
			{
				System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.No);
			}
			e.Handled = true;
		}

		public Point AnchorPoint
		{
			get
			{
				return (Point)base.GetValue(TELLERAEstViewDeviceNew.AnchorPointProperty);
			}
			set
			{
				base.SetValue(TELLERAEstViewDeviceNew.AnchorPointProperty, value);
			}
		}

		public Point LBAnchorPoint
		{
			get
			{
				return (Point)base.GetValue(TELLERAEstViewDeviceNew.LBAnchorPointProperty);
			}
			set
			{
				base.SetValue(TELLERAEstViewDeviceNew.LBAnchorPointProperty, value);
			}
		}

		/// <summary>
		/// Floors the new length and writes it back. For 12.7, the setter stores 12 and re-enters
		/// this callback once with 12. That pass writes the same value, so no further change fires.
		/// Setting PathLengthProperty directly skips the CLR setter, so this callback is what
		/// reaches EstCoords.
		/// </summary>
		private static void OnPathLengthChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((TELLERAEstViewDeviceNew)sender).PathLength = Math.Floor((double)e.NewValue);
			((TELLERAEstViewDeviceNew)sender).RecalculateLoss();
		}

		public double PathLength
		{
			get
			{
				return (double)base.GetValue(TELLERAEstViewDeviceNew.PathLengthProperty);
			}
			set
			{
				base.SetValue(TELLERAEstViewDeviceNew.PathLengthProperty, value);
				// Copies the length into the device's estimate entry for its current parent;
				// Device must be set.
				this.Device.EstCoords[this.Device.GetParentIndex()].PathLength = value;
			}
		}

		/// <summary>
		/// Writing the same value back raises no new change. The rest of the callback only forwards
		/// the new loss to the static event.
		/// </summary>
		private static void OnPathLossChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
		{
			((TELLERAEstViewDeviceNew)sender).PathLoss = (double)e.NewValue;
			TELLERAEstViewDeviceNew.PathLossChange onPathLossChange = TELLERAEstViewDeviceNew.OnPathLossChange;
			if (onPathLossChange == null)
			{
				return;
			}
			onPathLossChange((TELLERAEstViewDeviceNew)sender, ((TELLERAEstViewDeviceNew)sender).PathLoss);
		}

		public double PathLoss
		{
			get
			{
				return (double)base.GetValue(TELLERAEstViewDeviceNew.PathLossProperty);
			}
			set
			{
				base.SetValue(TELLERAEstViewDeviceNew.PathLossProperty, value);
			}
		}

		public void RecalculateLoss()
		{
			TELLERA_UI_PathView2 pathViewer = this.PathViewer2;
			if (pathViewer == null)
			{
				return;
			}
			pathViewer.RecalculateLoss();
		}

		public void Node_LayoutUpdated(object sender, EventArgs e)
		{
			Size actualSize = this.RenderSize;
			// The anchor sits at half the height and at ADJUST_FACTOR times half the width. For a
			// 154 by 68 tile with a factor of 1, that is (77, 34) before the point is mapped into
			// canvas coordinates.
			Point arrowPoint = new Point(actualSize.Width * this.PathLossSettings.ADJUST_FACTOR / 2.0, actualSize.Height / 2.0);
			try
			{
				// TransformToVisual throws when the tile and canvas share no ancestor, for example
				// while detached; the catch keeps the previous anchor.
				this.AnchorPoint = base.TransformToVisual(this.TheCanvas).Transform(arrowPoint);
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Backed by DeviceEnabledProperty, which is registered under the name "LinkEnabled" so
		/// bindings use that name.
		/// </summary>
		public bool LinkEnabled
		{
			get
			{
				return (bool)base.GetValue(TELLERAEstViewDeviceNew.DeviceEnabledProperty);
			}
			set
			{
				base.SetValue(TELLERAEstViewDeviceNew.DeviceEnabledProperty, value);
			}
		}

		private bool DeviceEnabled
		{
			get
			{
				return this._Enabled;
			}
			set
			{
				// Sets the bindable LinkEnabled flag and the private copy together; a disabled
				// device is drawn at 40% opacity.
				this.LinkEnabled = value;
				this._Enabled = value;
				if (!value)
				{
					base.Opacity = 0.4;
				}
				else
				{
					base.Opacity = 1.0;
				}
			}
		}

		public event TELLERAEstViewDeviceNew.EstDeviceClickDelegate OnSelected;

		public event TELLERAEstViewDeviceNew.EstDeviceClickDelegate OnOpened;

		public event TELLERAEstViewDeviceNew.EstDeviceMouseDelegate OnMouseEnter;

		public event TELLERAEstViewDeviceNew.EstDeviceMouseDelegate OnMouseExit;

		public static TELLERAEstViewDeviceNew EstCreateFromDevice(object theOwner, Canvas theCanvas, TELLERABasicDevice dev, TELLERAEstViewDeviceNew.EstDeviceClickDelegate onopen, TELLERAEstViewDeviceNew.EstDeviceClickDelegate onselect, TELLERAEstViewDeviceNew.EstDeviceMouseDelegate onenter, TELLERAEstViewDeviceNew.EstDeviceMouseDelegate onexit, GenericViewSettings ViewSettings, DeviceTypeSettings TheConfigtype)
		{
			SignalPathLossSettingsMeters _losssettings = new SignalPathLossSettingsMeters();
			// An owner can supply its own settings through a public GetPathLossSettings method,
			// whose result must be a SignalPathLossSettingsMeters. Otherwise, the default meters
			// settings are passed. The tile uses them only when the distance units match neither
			// meters nor feet.
			MethodInfo m = theOwner.GetType().GetMethod("GetPathLossSettings");
			if (m != null)
			{
				object[] nullparams = new object[0];
				_losssettings = (SignalPathLossSettingsMeters)m.Invoke(theOwner, nullparams);
			}
			// The object initializer sets Selected after the constructor, so the tile starts with
			// the device's selection state.
			TELLERAEstViewDeviceNew eevd = new TELLERAEstViewDeviceNew(theOwner, theCanvas, ViewSettings, ref dev, _losssettings, TheConfigtype)
			{
				Selected = dev.Selected
			};
			eevd.OnSelected += onselect;
			eevd.OnOpened += onopen;
			eevd.OnMouseEnter += onenter;
			eevd.OnMouseExit += onexit;
			eevd.UpdateVisuals();
			TELLERA_UI_PathView2 pathViewer2 = eevd.PathViewer2;
			if (pathViewer2 != null)
			{
				pathViewer2.TheDevice = eevd.dev;
			}
			return eevd;
		}

		private void TheGrid_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Double clicks are counted by hand. Ticks divided by 10000 give milliseconds. With a
			// 500 ms window, two presses 300 ms apart raise the count to 2 and fire OnOpened. A
			// third quick press makes 3, which fires OnSelected.
			DateTime previousClickTime = this.lastClickTime;
			this.lastClickTime = DateTime.Now;
			if (this.DoubleClickTime == 0U)
			{
				// A zero window means the system double-click time is read on this press.
				this.DoubleClickTime = Form1.NativeMethods.GetDoubleClickTime();
			}
			if ((this.lastClickTime.Ticks - previousClickTime.Ticks) / 10000L <= (long)((ulong)this.DoubleClickTime))
			{
				this.ClickCount += 1U;
			}
			else
			{
				this.ClickCount = 1U;
			}
			if (this.ClickCount == 2U)
			{
				// OnOpened and OnSelected are invoked without a null check, so both need handlers,
				// as EstCreateFromDevice attaches.
				this.OnOpened.Invoke(this);
			}
			else
			{
				this.OnSelected.Invoke(this);
			}
			// Resetting to zero makes every press reread the system value, so the 2000 ms touch
			// window applies to one press only.
			this.DoubleClickTime = 0U;
			e.Handled = true;
		}

		private void TheGrid_MouseUp(object sender, MouseButtonEventArgs e)
		{
		}

		protected override void OnTouchDown(TouchEventArgs e)
		{
			System.Windows.FrameworkElement targetElement = e.Source as System.Windows.FrameworkElement;
			targetElement.CaptureTouch(e.TouchDevice);
			// Touch gets a wider 2000 ms window for this press and then goes through the same
			// click logic as the mouse.
			this.DoubleClickTime = 2000U;
			this.TheGrid_MouseDown(this, new MouseButtonEventArgs(Mouse.PrimaryDevice, e.Timestamp, MouseButton.Left));
			e.Handled = true;
		}

		protected override void OnTouchUp(TouchEventArgs e)
		{
			System.Windows.FrameworkElement targetElement = e.Source as System.Windows.FrameworkElement;
			if (targetElement == null)
			{
				return;
			}
			TouchPoint touchUpPoint = e.GetTouchPoint(targetElement);
			Rect bounds = new Rect(new Point(0.0, 0.0), targetElement.RenderSize);
			// A release inside the element's own bounds counts as a left-button release; capture
			// is released in either case.
			if (bounds.Contains(touchUpPoint.Position))
			{
				this.OnMouseLeftButtonUp(null);
			}
			targetElement.ReleaseTouchCapture(e.TouchDevice);
			e.Handled = true;
			base.OnTouchUp(e);
		}

		private void DeviceEnabledBox_Click(object sender, RoutedEventArgs e)
		{
		}

		private void TheGrid_MouseEnter(object sender, MouseEventArgs e)
		{
			TELLERAEstViewDeviceNew.EstDeviceMouseDelegate onMouseEnter = this.OnMouseEnter;
			if (onMouseEnter == null)
			{
				return;
			}
			onMouseEnter(this);
		}

		private void TheGrid_MouseLeave(object sender, MouseEventArgs e)
		{
			TELLERAEstViewDeviceNew.EstDeviceMouseDelegate onMouseExit = this.OnMouseExit;
			if (onMouseExit == null)
			{
				return;
			}
			onMouseExit(this);
		}

		private void TELLERAEstViewDeviceNew_DragLeave(object sender, EventArgs e)
		{
			this.Selected = false;
		}

		private void TELLERAEstViewDeviceNew_DragOver(object sender, System.Windows.DragEventArgs e)
		{
			if (e.Data.GetDataPresent("Object"))
			{
				TELLERAEstViewDeviceNew edev = e.Data.GetData("Object") as TELLERAEstViewDeviceNew;
				// A non-parent device dragged over a parent device gets Copy and highlights the
				// target. The tile itself gets Copy so it can be repositioned. Any other pair gets
				// None. Data without "Object" leaves the effects unchanged.
				if (this.Device.IsAParentDeviceType && !edev.Device.IsAParentDeviceType)
				{
					e.Effects = System.Windows.DragDropEffects.Copy;
					if (!this.Selected)
					{
						this.Selected = true;
						return;
					}
				}
				else
				{
					if (edev == this)
					{
						e.Effects = System.Windows.DragDropEffects.Copy;
						return;
					}
					e.Effects = System.Windows.DragDropEffects.None;
				}
			}
		}

		private void TELLERAEstViewDeviceNew_DragDrop(object sender, System.Windows.DragEventArgs e)
		{
			this.Selected = false;
			object obj = e.Data.GetData("Object");
			if (obj != null)
			{
				TELLERAEstViewDeviceNew edev = obj as TELLERAEstViewDeviceNew;
				edev.Selected = true;
				// Dropping the tile on itself in an estimate view moves it along the scale.
				if (edev == this && this.TheOwner.GetType() == typeof(TELLERAEstimateView))
				{
					int ind = edev.Device.GetParentIndex();
					Point point = e.GetPosition(this.TheCanvas);
					Point offset = (Point)e.Data.GetData("PosOffset");
					// Subtracting the grab offset keeps the tile's left edge where it was relative
					// to the pointer.
					point.X -= offset.X;
					// X is clamped to SCALE_OFFSET plus MIN_DISTANCE or MAX_DISTANCE times
					// SCALE_FACTOR. With an offset of 50, a factor of 10, a minimum of 1 and a
					// maximum of 100, the range is 60 to 1050.
					point.X = Math.Max(point.X, this.PathLossSettings.SCALE_OFFSET + this.PathLossSettings.MIN_DISTANCE * this.PathLossSettings.SCALE_FACTOR);
					point.X = Math.Min(point.X, this.PathLossSettings.SCALE_OFFSET + this.PathLossSettings.MAX_DISTANCE * this.PathLossSettings.SCALE_FACTOR);
					Canvas.SetLeft(edev, point.X);
					edev.Device.EstCoords[ind].Xposition = point.X;
					// The place on the scale is the estimated path length.
					edev.PathLength = Math.Round((point.X - this.PathLossSettings.SCALE_OFFSET) / this.PathLossSettings.SCALE_FACTOR);
					Form1.TheForm1.TheProj.TheConfig.SetDirtyFlag(true);
				}
				else if (edev != this && ((TELLERAEstViewDeviceNew)sender).Device.IsAParentDeviceType && !edev.Device.IsAParentDeviceType && ((TELLERAEstViewDeviceNew)sender).Device != edev.Device.GetParentDevice() && Form1.TheForm1.GetUserResponse(Properties.Resources.MessageBox_ChangeParent, Properties.Resources.MessageBox_Confirmation, System.Windows.MessageBoxButton.YesNo) == System.Windows.MessageBoxResult.Yes)
				{
					this.customCursor = null;
					System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
					edev.Device.SetParentDevice(((TELLERAEstViewDeviceNew)sender).Device);
					int ind2 = edev.Device.GetParentIndex();
					// The estimate entry for the new parent is marked as having no initialised Y.
					edev.Device.EstCoords[ind2].y_initialised = false;
					Form1.TheForm1.TheProj.TheConfig.SetDirtyFlag(true);
					// The owner's public DeviceParentChanged() is called first, then
					// RefreshLinks(true); both are found by name.
					if (this._theOwner != null)
					{
						Type t = this._theOwner.GetType();
						MethodInfo RefreshLinks = t.GetMethod("RefreshLinks");
						MethodInfo DeviceParentChanged = t.GetMethod("DeviceParentChanged");
						object[] param = new object[]
						{
							true
						};
						DeviceParentChanged.Invoke(this._theOwner, new object[0]);
						RefreshLinks.Invoke(this._theOwner, param);
					}
				}
			}
			e.Handled = true;
		}

		/// <summary>
		/// The two-way default lets bound line endpoints follow the tile as layout moves it.
		/// </summary>
		public static readonly DependencyProperty AnchorPointProperty = DependencyProperty.Register("AnchorPoint", typeof(Point), typeof(TELLERAEstViewDeviceNew), new FrameworkPropertyMetadata(new Point(0.0, 0.0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		public static readonly DependencyProperty LBAnchorPointProperty = DependencyProperty.Register("LBAnchorPoint", typeof(Point), typeof(TELLERAEstViewDeviceNew), new FrameworkPropertyMetadata(new Point(0.0, 0.0), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Binds two-way by default; every change goes through OnPathLengthChanged.
		/// </summary>
		public static readonly DependencyProperty PathLengthProperty = DependencyProperty.Register("PathLength", typeof(double), typeof(TELLERAEstViewDeviceNew), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(TELLERAEstViewDeviceNew.OnPathLengthChanged)));

		public static readonly DependencyProperty PathLossProperty = DependencyProperty.Register("PathLoss", typeof(double), typeof(TELLERAEstViewDeviceNew), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(TELLERAEstViewDeviceNew.OnPathLossChanged)));

		public static readonly DependencyProperty DeviceEnabledProperty = DependencyProperty.Register("LinkEnabled", typeof(bool), typeof(TELLERAEstViewDeviceNew), new FrameworkPropertyMetadata(true));

		/// <summary>
		/// Holds the meters or feet variant chosen in the constructor.
		/// </summary>
		public SignalPathLossSettings PathLossSettings;

		public EstConnector econnector;

		private DateTime lastClickTime;

		public TELLERA_UI_PathView2 PathViewer2;

		private TELLERABasicDevice dev;

		private object _theOwner;

		private bool _Selected;

		public Canvas TheCanvas;

		public GenericViewSettings ViewSettings;

		private Point DragPoint;

		private System.Windows.Input.Cursor customCursor;

		/// <summary>
		/// Public and only read in this class, by the drag auto-scroll.
		/// </summary>
		public Point TempAnchorPoint;

		private bool _Enabled = false;

		/// <summary>
		/// Zero means the system double-click time will be read on the next press.
		/// </summary>
		private uint DoubleClickTime = 0U;

		private uint ClickCount = 0U;

		/// <summary>
		/// Stays CIE for tiles made with the parameterless constructor; the other constructor
		/// overwrites it.
		/// </summary>
		private readonly DeviceTypeSettings TheConfigtype = DeviceTypeSettings.CIE;

		public delegate void EstDeviceClickDelegate(TELLERAEstViewDeviceNew ClickedDevice);

		public delegate void EstDeviceMouseDelegate(TELLERAEstViewDeviceNew TheDevice);

		/// <summary>
		/// Signature of the static OnPathLossChange event: the tile and its new loss.
		/// </summary>
		public delegate void PathLossChange(TELLERAEstViewDeviceNew evd, double value);

		public delegate void UpdateVisualsDelegate();
	}
}
