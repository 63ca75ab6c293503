using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CaldaTia;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
    /// <summary>
    /// One device on the plan view: its icon and address. A click selects it, a double click
    /// opens its editor, dragging moves it (the plan view places it on drop) and dropping a
    /// device on a parent-type device makes that its parent. AnchorPoint, the device's point on
    /// the plan canvas, is what the link, the range rings and the path views are bound to; the
    /// ring and wall sizes are set by the plan view.
    /// </summary>
    public partial class TELLERAPlanViewDeviceNew : UserControl
    {
        public delegate void PlanDeviceClickDelegate(TELLERAPlanViewDeviceNew ClickedDevice);
        public delegate void PlanDeviceMouseDelegate(TELLERAPlanViewDeviceNew TheDevice);
        public delegate void RefreshLinksDelegate();
        public delegate void UpdateVisualsDelegate();

        public event PlanDeviceClickDelegate OnSelected;
        public event PlanDeviceClickDelegate OnOpened;
        public new event PlanDeviceMouseDelegate OnMouseEnter;
        public event PlanDeviceMouseDelegate OnMouseExit;
        private RefreshLinksDelegate OnRefreshLinks;

        /// <summary>
        /// AnchorPoint binds two-way by default, so bindings to it need no explicit Mode.
        /// </summary>
        public static readonly DependencyProperty AnchorPointProperty = DependencyProperty.Register("AnchorPoint", typeof(Point),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(new Point(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public Point AnchorPoint
        {
            get { return (Point)GetValue(AnchorPointProperty); }
            set { SetValue(AnchorPointProperty, value); }
        }

        public static readonly DependencyProperty StrokeWidthProperty = DependencyProperty.Register("StrokeWidth", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(1.0));

        public double StrokeWidth
        {
            get { return (double)GetValue(StrokeWidthProperty); }
            set { SetValue(StrokeWidthProperty, value); }
        }

        public static readonly DependencyProperty ElementEnabledProperty = DependencyProperty.Register("ElementEnabled", typeof(bool),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(true));

        public bool ElementEnabled
        {
            get { return (bool)GetValue(ElementEnabledProperty); }
            set { SetValue(ElementEnabledProperty, value); }
        }

        public static readonly DependencyProperty LinkEnabledProperty = DependencyProperty.Register("LinkEnabled", typeof(bool),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(true));

        public bool LinkEnabled
        {
            get { return (bool)GetValue(LinkEnabledProperty); }
            set { SetValue(LinkEnabledProperty, value); }
        }

        public static readonly DependencyProperty ShadowRadiusAProperty = DependencyProperty.Register("ShadowRadiusA", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double ShadowRadiusA
        {
            get { return (double)GetValue(ShadowRadiusAProperty); }
            set { SetValue(ShadowRadiusAProperty, value); }
        }

        public static readonly DependencyProperty ShadowRadiusBProperty = DependencyProperty.Register("ShadowRadiusB", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double ShadowRadiusB
        {
            get { return (double)GetValue(ShadowRadiusBProperty); }
            set { SetValue(ShadowRadiusBProperty, value); }
        }

        public static readonly DependencyProperty Ring1RadiusAProperty = DependencyProperty.Register("Ring1RadiusA", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double Ring1RadiusA
        {
            get { return (double)GetValue(Ring1RadiusAProperty); }
            set { SetValue(Ring1RadiusAProperty, value); }
        }

        public static readonly DependencyProperty Ring1RadiusBProperty = DependencyProperty.Register("Ring1RadiusB", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double Ring1RadiusB
        {
            get { return (double)GetValue(Ring1RadiusBProperty); }
            set { SetValue(Ring1RadiusBProperty, value); }
        }

        public static readonly DependencyProperty Ring2RadiusAProperty = DependencyProperty.Register("Ring2RadiusA", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double Ring2RadiusA
        {
            get { return (double)GetValue(Ring2RadiusAProperty); }
            set { SetValue(Ring2RadiusAProperty, value); }
        }

        public static readonly DependencyProperty Ring2RadiusBProperty = DependencyProperty.Register("Ring2RadiusB", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double Ring2RadiusB
        {
            get { return (double)GetValue(Ring2RadiusBProperty); }
            set { SetValue(Ring2RadiusBProperty, value); }
        }

        public static readonly DependencyProperty WallLengthProperty = DependencyProperty.Register("WallLength", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double WallLength
        {
            get { return (double)GetValue(WallLengthProperty); }
            set { SetValue(WallLengthProperty, value); }
        }

        public static readonly DependencyProperty WallLength2Property = DependencyProperty.Register("WallLength2", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double WallLength2
        {
            get { return (double)GetValue(WallLength2Property); }
            set { SetValue(WallLength2Property, value); }
        }

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register("Angle", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0));

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        /// <summary>
        /// PathLength also binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty PathLengthProperty = DependencyProperty.Register("PathLength", typeof(double),
            typeof(TELLERAPlanViewDeviceNew), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public double PathLength
        {
            get { return (double)GetValue(PathLengthProperty); }
            set { SetValue(PathLengthProperty, value); }
        }

        public GenericViewSettings ViewSettings;
        public Connector connect;
        public TELLERA_UI_DBView db_view;
        public TELLERA_UI_PathView PathViewer;
        public ShadowRing smokeRange;
        public ShadowRing heatRange;
        public ShadowRing sounderRange;
        public ShadowRing beaconRange;
        public ShadowBox wallbeaconRange;

        /// <summary>
        /// Where AnchorPoint lies inside this view
        /// </summary>
        public Point PositionOffset;

        private readonly Canvas TheCanvas;
        private readonly TELLERAPlanViewNew TheOwner;
        private readonly DeviceTypeSettings TheConfigtype;
        private TELLERABasicDevice _Device;
        private bool _Selected;

        public TELLERAPlanViewDeviceNew(TELLERAPlanViewNew Owner, Canvas TheOwnerCanvas, TELLERABasicDevice TheDevice, GenericViewSettings TheViewSettings, DeviceTypeSettings ConfigType)
        {
            InitializeComponent();
            TheCanvas = TheOwnerCanvas;
            TheOwner = Owner;
            ViewSettings = TheViewSettings;
            TheConfigtype = ConfigType;
            _Device = TheDevice;
            db_view = new TELLERA_UI_DBView(TheOwnerCanvas);
            PathViewer = new TELLERA_UI_PathView(this, TheDevice, Owner);
            // LayoutUpdated fires after every layout pass, not only this view's, and keeps
            // AnchorPoint current. Dispose removes the handler.
            LayoutUpdated += Node_LayoutUpdated;
        }

        public static TELLERAPlanViewDeviceNew CreateFromDevice(TELLERAPlanViewNew Owner, Canvas TheCanvas, TELLERABasicDevice dev,
            PlanDeviceClickDelegate onopen, PlanDeviceClickDelegate onselect, PlanDeviceMouseDelegate onenter, PlanDeviceMouseDelegate onexit,
            GenericViewSettings ViewSettings, RefreshLinksDelegate refreshlinks, DeviceTypeSettings TheConfigtype)
        {
            // Setting Selected in the initializer writes dev.Selected back to the device and
            // queues a redraw before any handler is attached. No event fires here.
            TELLERAPlanViewDeviceNew pvd = new TELLERAPlanViewDeviceNew(Owner, TheCanvas, dev, ViewSettings, TheConfigtype)
            {
                Selected = dev.Selected
            };
            pvd.OnOpened += onopen;
            pvd.OnSelected += onselect;
            pvd.OnMouseEnter += onenter;
            pvd.OnMouseExit += onexit;
            pvd.OnRefreshLinks = refreshlinks;
            // This only queues the redraw; the visuals are set later on the dispatcher.
            pvd.UpdateVisuals();
            return pvd;
        }

        public TELLERABasicDevice Device
        {
            get { return _Device; }
            set
            {
                _Device = value;
                UpdateVisuals();
            }
        }

        public bool Selected
        {
            get { return _Selected; }
            set
            {
                _Selected = value;
                // The selection is mirrored onto the device, so a view rebuilt with
                // CreateFromDevice starts with the same state.
                if (_Device != null)
                    _Device.Selected = value;
                UpdateVisuals();
            }
        }

        /// <summary>
        /// NaN until the plan view has placed the view on its canvas.
        /// </summary>
        public Point Location
        {
            // Canvas.GetLeft and GetTop give NaN when the attached property was never set.
            get { return new Point(Canvas.GetLeft(this), Canvas.GetTop(this)); }
        }

        public Size DefaultSize
        {
            get { return new Size(56, 32); }
        }

        public void UpdateVisuals()
        {
            // This can be called from any thread. Several calls queue several redraws, each
            // reading the current device and selection, so the last one wins.
            Dispatcher.BeginInvoke(new UpdateVisualsDelegate(_UpdateVisuals));
        }

        private void _UpdateVisuals()
        {
            if (_Device == null)
                return;

            DeviceImage.Source = _Device.DeviceIcon;
            // The panel is 'A', range extenders are lettered from their address (1 is 'B'),
            // other devices show their address.
            if (_Device is CIE)
                AddressText.Text = "A";
            else if (_Device is RangeExtender)
                AddressText.Text = ((char)(65 + _Device.GetAddress())).ToString();
            else
                AddressText.Text = _Device.GetAddress().ToString();

            // A null FireInfoType counts as not Info and shows red.
            AddressText.Foreground = (_Device.FireInfoType != null && _Device.FireInfoType.Value == FireInfoType.Info) ? Brushes.Blue : Brushes.Red;
            TheBorder.BorderBrush = _Selected ? Brushes.DodgerBlue : Brushes.Transparent;
            // A null Enabled leaves the view fully opaque; only Disabled dims it to 0.4.
            Opacity = (_Device.Enabled != null && _Device.Enabled.Value == EnableDisableSettings.Disabled) ? 0.4 : 1.0;
        }

        private void Node_LayoutUpdated(object sender, EventArgs e)
        {
            try
            {
                // TransformToVisual throws while the view is not in the canvas's visual tree; the
                // previous anchor is kept then.
                Point anchor = TransformToVisual(TheCanvas).Transform(PositionOffset);
                // Assigning only on a change keeps the bound link, ring and path views from being
                // updated on every layout pass.
                if (anchor != AnchorPoint)
                    AnchorPoint = anchor;
            }
            catch (Exception)
            {
            }
        }

        private void TheBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The first click of a double click has already raised OnSelected, so OnOpened always
            // follows a selection.
            if (e.ClickCount == 2)
                OnOpened?.Invoke(this);
            else
                OnSelected?.Invoke(this);
        }

        private void TheBorder_MouseMove(object sender, MouseEventArgs e)
        {
            // The drag needs CanMoveDevice. PosOffset is the point inside this view where it was
            // grabbed. DoDragDrop returns only when the drag ends.
            if (e.LeftButton == MouseButtonState.Pressed && ViewSettings != null && ViewSettings.CanMoveDevice)
            {
                DataObject data = new DataObject();
                data.SetData("PosOffset", e.GetPosition(this));
                data.SetData("Object", this);
                DragDrop.DoDragDrop(this, data, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        private void TheBorder_MouseEnter(object sender, MouseEventArgs e)
        {
            OnMouseEnter?.Invoke(this);
        }

        private void TheBorder_MouseLeave(object sender, MouseEventArgs e)
        {
            OnMouseExit?.Invoke(this);
        }

        private bool CanBeParentOf(TELLERAPlanViewDeviceNew Dragged)
        {
            // A view can take the dragged one as a child only if all of these hold: it is not the
            // same view, this device is a parent type, the dragged device is not, and this device
            // is not already its parent. Dragged.Device must not be null.
            return Dragged != null && Dragged != this && _Device.IsAParentDeviceType && !Dragged.Device.IsAParentDeviceType
                && Dragged.Device.GetParentDevice() != _Device;
        }

        private void TELLERAPlanViewDeviceNew_DragOver(object sender, DragEventArgs e)
        {
            // Drags that fail the test are left unhandled, so the plan view decides their effect.
            if (CanBeParentOf(e.Data.GetData("Object") as TELLERAPlanViewDeviceNew))
            {
                e.Effects = DragDropEffects.Copy;
                e.Handled = true;
            }
        }

        /// <summary>
        /// A device dropped on a parent-type device is given that parent once the user agrees, and
        /// a new device from the tabbed menu is added under it; other drops go on to the plan
        /// view, which moves the device or adds the new one where it was dropped.
        /// </summary>
        private void TELLERAPlanViewDeviceNew_Drop(object sender, DragEventArgs e)
        {
            // A new device from the tabbed menu is checked first. Marking it handled keeps the
            // plan view from also adding it at the drop point.
            if (e.Data.GetData("DeviceType") is TELLERA_UI_TabbedMenu.NewDeviceDrag NewDevice && _Device.IsAParentDeviceType)
            {
                e.Handled = true;
                TheOwner.TELLERAPlanView_ParentDragDrop(NewDevice, _Device);
                return;
            }
            TELLERAPlanViewDeviceNew Dragged = e.Data.GetData("Object") as TELLERAPlanViewDeviceNew;
            // Any other drop stays unhandled and reaches the plan view, which moves the device.
            if (!CanBeParentOf(Dragged))
                return;

            // Handled is set before asking. Answering No therefore stops the drop entirely: the
            // device is neither reparented nor moved.
            e.Handled = true;
            if (Form1.TheForm1.GetUserResponse(Properties.Resources.MessageBox_ChangeParent, Properties.Resources.MessageBox_Confirmation, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                Dragged.Device.SetParentDevice(_Device);
                // The change is flagged as unsaved, and the owner redraws the links to show the
                // new parent.
                Form1.TheForm1.TheProj.TheConfig.SetDirtyFlag(true);
                OnRefreshLinks?.Invoke();
            }
        }

        /// <summary>
        /// Clearing the events drops the references to the owner's handlers. Call this when the
        /// view is taken off the plan.
        /// </summary>
        public void Dispose()
        {
            LayoutUpdated -= Node_LayoutUpdated;
            PathViewer?.Dispose();
            OnSelected = null;
            OnOpened = null;
            OnMouseEnter = null;
            OnMouseExit = null;
            OnRefreshLinks = null;
        }
    }
}
