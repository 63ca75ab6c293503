/*
 * Shows a configuration's devices laid out against a horizontal distance scale, where each child
 * device's horizontal place stands for its estimated path length from its parent. The constructor
 * draws the labelled scale and grid lines from the path-loss settings for the current distance
 * unit. SetConfiguration subscribes to the configuration, and the first size change builds one
 * view per device, binds each child to its parent through a connector and a path viewer, and
 * stacks them in rows. Dragging a non-CIE device moves it along the scale within the minimum and
 * maximum distance, and writes its X and path length back into the device's EstCoords entry.
 * Hovering over a selected device starts a shared one-second timer that opens a fault, signal or
 * info popup through the dispatcher.
 */
using QuadeTo.UIComponents.WPF;
using CaldaTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace QuadeTo
{
    /// <summary>
    /// Represents the Estimated View area workspace including: TELLERA devices & CIE Panel,
    /// </summary>
    public partial class TELLERAEstimateView : TELLERAWorkArea, System.Windows.Markup.IComponentConnector
    {

#region EventHandling
        /// <summary>
        /// The constructor subscribes Form1.TheForm1.ProcessEvent to EventHandler, so menu events
        /// passed to CallEventHandler reach the main form.
        /// </summary>
        public delegate void ButtonClickDelegate(MenuStructure.MenuEvents TheEvent);
        public event ButtonClickDelegate EventHandler;
        public delegate void UpdateViewDelegate();
        public delegate void UpdateDevicesDelegate();
        public delegate void UpdateEstLinksDelegate();
        /// <summary>
        /// Has the same signature as _UpdatePopup, so the timer callback can queue a popup on the
        /// UI thread with Dispatcher.BeginInvoke.
        /// </summary>
        public delegate void UpdatePopupDelegateE(TELLERAEstViewDeviceNew _theDevice, TELLERA_UI_PopupDialog.PopupDialogType _popuptype,CaldaTia.DeviceTypeSettings configtype);
#endregion

#region Private Data
        /// <summary>
        /// The constructor replaces this initial value with the Page_PlanView resource string.
        /// </summary>
        readonly string PageName = "Estimation View";
          /// <summary>
          /// Set only in the constructor from Form1's distance units. It supplies the distance
          /// bounds and the offsets and factor that convert a distance into a canvas X for the
          /// scale, for drops and for device placement.
          /// </summary>
          readonly SignalPathLossSettings PathLossSettings;
        /// <summary>
        /// Holds one view per configuration device. RebuildDeviceList swaps in a new list object,
        /// so anything holding the old reference no longer sees the current views.
        /// </summary>
        List<TELLERAEstViewDeviceNew> _EstimateViewDevices;

        Configuration TheConfiguration;
        TELLERAMessageBox mb;
        readonly double XOffset;
        /// <summary>
        /// Running vertical scroll amount. YScroll and HandleAreaDrag both add to it and rebuild
        /// EstCanvas's transform from it.
        /// </summary>
        double YOffset;
        readonly SolidColorBrush BlackBrush;
        readonly SolidColorBrush TransBrush;
        /// <summary>
        /// Ensures the first SizeChanged builds the device list only once. Later size changes just
        /// resize VB1.
        /// </summary>
        bool Initialised;
        /// <summary>
        /// Starts as CIE. SetConfiguration maps the pack type onto it, and it is passed to every
        /// device view and popup.
        /// </summary>
        CaldaTia.DeviceTypeSettings TheConfigtype = CaldaTia.DeviceTypeSettings.CIE;
        /// <summary>
        /// Static, so all instances share it. Each popup request replaces it with a new dialog.
        /// </summary>
        static TELLERA_UI_PopupDialog PopupDialog;
#endregion

#region Constructors
        /// <summary>
        /// Builds the static distance scale on ScaleCanvas. Devices are added later, once a
        /// configuration is set and the view has been sized.
        /// </summary>
        public TELLERAEstimateView()
        {
            InitializeComponent();
            BlackBrush = new SolidColorBrush { Color = System.Windows.Media.Colors.Black };
            TransBrush = new SolidColorBrush { Color = System.Windows.Media.Colors.Transparent };
               _EstimateViewDevices = new List<TELLERAEstViewDeviceNew>();
            //Plug into DragDrop events

            this.AllowDrop = true;
            // Legal only because this runs in the constructor, where a readonly field may still be
            // assigned.
            PageName = QuadeTo.Properties.Resources.Page_PlanView;
            // Refresh requests raised through OnRefreshViewEvent rerun _UpdateView directly on the
            // raising thread.
            OnRefreshViewEvent += new RefreshViewDelegate(_UpdateView);
            EventHandler += new ButtonClickDelegate(Form1.TheForm1.ProcessEvent);

            // Sizes the viewbox to the main form's work area. TELLERAEstimateView_SizeChanged
            // repeats this on every resize.
            VB1.Width = Form1.TheForm1.WorkArea.ActualWidth;
            VB1.Height = Form1.TheForm1.WorkArea.ActualHeight;
            // Labelled distances must stay ascending and within MIN_DISTANCE..MAX_DISTANCE.
            // stat_dist only advances on an exact match, so one unmatched value stops every later
            // label. If the units are neither meters nor feet, the array stays empty.
            int[] static_dists = new int[0];
            string range_units = "m";
            //The rough amount of lines to place along the planviews X axis (scale). A larger number will place more lines and the view will be more cluttered.
            int w_gap = 2;
            //This is just a variable to track the current index of the static_dists int array below (the indexes are the distances to plot)
            int stat_dist = 0;
            // Meters use a grid line every 2 units, and feet every 10, so the denser metre scale
            // has finer grid spacing.
            if (Form1.TheForm1.DistanceUnits == DistanceUnits.Meters)
            {
                PathLossSettings = new SignalPathLossSettingsMeters();
                //Define the range or bounds for the Estimated view X axis. If changing ensure MIN and MAX settings in SignalPathLossSettings.cs is updated or your static_dist named colums will be out of alignment with the canvas.
                static_dists = new int[]{ 1, 20, 40, 60, 80, 100 };
            }
            else if (Form1.TheForm1.DistanceUnits == DistanceUnits.Feet)
            {
                PathLossSettings = new SignalPathLossSettingsFeet();
                //Define the range or bounds for Estimated view X axis in Feet
                static_dists = new int[]{ 1, 50, 100, 150, 200, 250, 300 };
                range_units = "ft";
                w_gap = 10;
            }
            // Walks every whole distance in range. A distance equal to the next label value gets a
            // thick line and label; otherwise a multiple of w_gap gets a thin grid line. In
            // meters, 1 is labelled, 2 gets a grid line, 3 gets nothing, and 20 is labelled rather
            // than gridded.
            for (int i = PathLossSettings.MIN_DISTANCE; i <= PathLossSettings.MAX_DISTANCE; i++)
            {
                // After the last label has been placed the loop ends, so no grid lines are drawn
                // past it. In meters, i = 101 breaks, because all six labels have been used.
                if (stat_dist >= static_dists.Count())
                {
                    break;
                }

                if (i == static_dists[stat_dist])
                {
                    // Canvas X = SCALE_OFFSET + distance × SCALE_FACTOR + DEVICE_OFFSET, rounded
                    // to a whole pixel. For example, with offset 100, factor 10 and device offset
                    // 20, distance 20 lands at X 320.
                    double z = Math.Round(PathLossSettings.SCALE_OFFSET + (double)i * PathLossSettings.SCALE_FACTOR + PathLossSettings.DEVICE_OFFSET, 0);
                    Line ar1 = new Line();
                    TextBox te1 = new TextBox();
                    //black vertical line
                    ar1.Stroke = BlackBrush;
                    ar1.StrokeThickness = 1;
                    te1.FontFamily = new System.Windows.Media.FontFamily("Arial");
                    te1.FontSize = 12;
                    te1.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                    te1.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
                    te1.Width = 50;
                    te1.BorderThickness = new Thickness(0);
                    // Produces text such as "20m" or "50ft". The post-increment moves stat_dist on
                    // to the next label to look for.
                    te1.Text = static_dists[stat_dist++] + range_units;
                    //Text box margins // (left, top, right, bottom)
                    te1.Margin = new Thickness(z - 25, 40, z + 25, 50); //margin left and right
                    te1.Foreground = BlackBrush;
                    te1.Background = TransBrush;
                    ar1.X1 = z;
                    ar1.X2 = z;
                    // Line starts at Y 55, below the label row, and runs to the work area's
                    // height.
                    ar1.Y1 = 55;
                    ar1.Y2 = Form1.TheForm1.WorkArea.ActualHeight;
                    // A Z-index of −1 keeps the scale line behind anything else drawn at the same
                    // spot.
                    Panel.SetZIndex(ar1, -1);
                    ScaleCanvas.Children.Add(ar1);
                    ScaleCanvas.Children.Add(te1);
                }
                else if (i % w_gap == 0)
                {
                    //Grid lines use a reduced width of 0.2 instead of the default 1
                    AddGridLine(i);
                }
            }
        }
        /// <summary>
        /// Uses the same distance-to-X formula as the labelled lines, but at 0.2 thickness. Its
        /// height comes from NotificationArea rather than WorkArea.
        /// </summary>
        private void AddGridLine(int i)
        {
            // 0.2 is the thickness of widness of grid line
            Line ar1 = new Line { Stroke = BlackBrush,StrokeThickness = 0.2};
            double z = Math.Round(PathLossSettings.SCALE_OFFSET + (double)i * PathLossSettings.SCALE_FACTOR + PathLossSettings.DEVICE_OFFSET,0);
            ar1.X1 = z;
            ar1.X2 = z;
            ar1.Y1 = 55;
            ar1.Y2 = Form1.TheForm1.NotificationArea.ActualHeight;
            Panel.SetZIndex(ar1, -1);
            ScaleCanvas.Children.Add(ar1);
        }
        public void CallEventHandler(MenuStructure.MenuEvents TheEvent)
        {
            // Does nothing when no handler is subscribed.
            EventHandler?.Invoke(TheEvent);
        }
        /// <summary>
        /// Adds to the running offset and replaces the transform with a pure vertical translation.
        /// The horizontal shift here is always 0.
        /// </summary>
        public void YScroll(double increment)
        {
            YOffset += increment;
            EstCanvas.RenderTransform = new MatrixTransform(1, 0, 0, 1, 0, YOffset);
        }
        public double YOffsetPosition()
        {
            return YOffset;
        }
        #endregion

        #region Disposable
        // called from the apps dispose method

        /// <summary>
        /// Disposes of the estimate view devices and their connectors
        /// </summary>
        /// <param name="disposing"></param>
        public override void Dispose(bool disposing)
        {
            DecoupleFromProject();
            // ToolTipTimer is static, so only this instance's handler is detached; the timer
            // object itself stays alive.
            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;
            if (TheConfiguration != null)
            {
                // Clears the flag that makes UpdateDeviceList and RebuildDeviceList return early,
                // so a later view on the same configuration can build its devices.
                TheConfiguration.PlanViewSettings.SetScaleFactor = false;
            }
            // Works from a copy because the loop removes items from _EstimateViewDevices while
            // iterating.
            List<TELLERAEstViewDeviceNew> DelEVDs = _EstimateViewDevices.Select(pvd => pvd).ToList();
            List<UIElement> DelEVC = new List<UIElement>(0);
            foreach (TELLERAEstViewDeviceNew dev in DelEVDs)
            {
                this.EstCanvas.Children.Remove(dev.econnector);
                //If open remove diagnostic screen.
                this.EstCanvas.Children.Remove(dev.PathViewer2);
                // Closes any open path-loss widget before its path viewer's device is disposed.
                if (dev.PathViewer2.PathLossWidget != null)
                    dev.PathViewer2.PathLossWidget.CloseRequest();
                _EstimateViewDevices.Remove(dev);
                EstCanvas.Children.Remove(dev);
                dev.Dispose();
            }
            string devtype;
            // Children cannot be changed while they are enumerated, so matches are collected first
            // and removed in the next loop. Matching compares the runtime type's full name string.
            foreach (object child in EstCanvas.Children)
            {
                devtype = child.GetType().ToString();
                if (devtype == "QuadeTo.TELLERAEstimateViewDevice" || devtype == "QuadeTo.EstConnector" || devtype == "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView" || devtype == "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView")
                {
                    DelEVC.Add(child as UIElement);
                }
            }
            //wipe out the left over children to ensure they are GC'd
            foreach (UIElement ToDelete in DelEVC)
            {
                EstCanvas.Children.Remove(ToDelete);
                devtype = ToDelete.GetType().ToString();
                // Only the device-type case disposes; connectors and database views are just
                // detached from the canvas.
                switch (devtype)
                {
                    case "QuadeTo.TELLERAEstimateViewDevice":
                        (ToDelete as TELLERAEstViewDeviceNew).Dispose();
                        break;
                    case "QuadeTo.EstConnector":
                        break;
                    case "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView":
                        break;
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Public Functions
        public void UpdateView()
        {
            // Queues _UpdateView on the UI dispatcher, so any thread may call this. It returns
            // before the visuals are refreshed.
            Dispatcher.BeginInvoke(new UpdateViewDelegate(_UpdateView));
        }
        /// <summary>
        /// Must run on the UI thread; ToolTipTimer_Elapsed reaches it through the dispatcher. It
        /// creates the shared Form1.HelpPopup on first use, fills it with a new dialog for the
        /// device, and opens it directly below the device view.
        /// </summary>
        private void _UpdatePopup(TELLERAEstViewDeviceNew _theDevice, TELLERA_UI_PopupDialog.PopupDialogType _popuptype ,CaldaTia.DeviceTypeSettings _configtype)
        {
            PopupDialog = new TELLERA_UI_PopupDialog(_theDevice.Device, _popuptype,_configtype,"");
            if (Form1.HelpPopup == null)
            {
                Form1.HelpPopup = new Popup();
            }
            Form1.HelpPopup.AllowsTransparency = true;
            Form1.HelpPopup.Child = PopupDialog;
            Form1.HelpPopup.Placement = PlacementMode.Bottom;
            Form1.HelpPopup.VerticalOffset = 0;
            Form1.HelpPopup.HorizontalOffset = 0;
            Form1.HelpPopup.PlacementTarget = _theDevice;
            Form1.HelpPopup.IsOpen = true;

       }


        /// <summary>
        /// Asks every current device view to refresh its own visuals; links and positions are left
        /// unchanged.
        /// </summary>
        private void _UpdateView()
        {
            foreach (TELLERAEstViewDeviceNew ToUpdate in _EstimateViewDevices)
            {
                ToUpdate.UpdateVisuals();
            }
        }
        public IEnumerable<TELLERAEstViewDeviceNew> EstimateViewDevices { get { return _EstimateViewDevices; } }

        public void UpdateLinks()
        {
            // Queues a relink of all devices on the dispatcher, without resetting their Y state.
            Dispatcher.BeginInvoke(new UpdateEstLinksDelegate(_UpdateLinks));
        }
        private void _UpdateLinks()
        {
            RefreshLinks(false);
        }

        #endregion

        #region TELLERAWorkArea Overrides
        /// <summary>
        /// Detaches from any previous configuration first, so its callbacks do not keep firing into
        /// this view. A pack type name outside the listed cases leaves TheConfigtype as it was.
        /// </summary>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            DecoupleFromProject();
            TheConfiguration = RequiredConfiguration;
            switch (TheConfiguration.SelectedPackType.ToString())
            {
                case "Pack2":
                case "Pack3":
                case "CIE":
                    TheConfigtype = CaldaTia.DeviceTypeSettings.CIE;
                    break;
                case "IZM":
                case "VZM":
                    TheConfigtype = CaldaTia.DeviceTypeSettings.IZM;
                    break;
                default:
                    break;
            }

            TheConfiguration.onDeviceUpdateRequired += new Configuration.OnUpdateDelegate(DeviceEditorUpdatedCallback);
            TheConfiguration.onChangeEvent += new Configuration.OnNotifyChange(TheProject_onChangeEvent);
            // The first SizeChanged does the initial device build, because devices are only
            // created and positioned once the view has a non-zero render size.
            this.SizeChanged += new SizeChangedEventHandler(TELLERAEstimateView_SizeChanged);
            // ShowDisclaimer is held as a string, so only the exact text "true" shows the range
            // disclaimer.
            if (Form1.TheForm1.ShowDisclaimer == "true")
            {
                mb = new TELLERAMessageBox(TheConfiguration, QuadeTo.Resources.MoreTextStrings.MessageRangeDisclaimerText,
                QuadeTo.UIComponents.WPF.TELLERAMessageBox.MessageBoxButtons.OK, QuadeTo.Resources.MoreTextStrings.MessageRangeDisclaimer, true);
                mb.OnClick += new TELLERAMessageBox.ResultDelegate(mb_OnClick);
            }
            
        }

        private void mb_OnClick(TELLERAMessageBox.DialogResult Result)
        {
            // Only an OK press with the don't-show box ticked turns the disclaimer off for later
            // views.
            if (Result == TELLERAMessageBox.DialogResult.OK && mb != null && mb.DontShowCheckBox.IsChecked == true)
            {

                Form1.TheForm1.ShowDisclaimer = "false";

            }
        }
#endregion
#region Private Functions

        void TELLERAEstimateView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The first resize builds all device views. Later resizes only refit VB1 to the work
            // area.
            if (!Initialised)
            {
               RebuildDeviceList();
                Initialised = true;
            }
            VB1.Width = Form1.TheForm1.WorkArea.ActualWidth;
            VB1.Height = Form1.TheForm1.WorkArea.ActualHeight;
        }

        private void EstWorkArea_Drop(object sender, DragEventArgs e)
        {
            // The drag source supplies the dragged view under the "Object" format and the grab
            // offset under "PosOffset".
            object dataobj = e.Data.GetData("Object");
            if (dataobj != null)
            {
                Point pos = e.GetPosition(this.EstCanvas);
                dataobj = e.Data.GetData("Object");
                if (dataobj.GetType() == typeof(TELLERAEstViewDeviceNew))
                {
                    TELLERAEstViewDeviceNew WPFdev = (TELLERAEstViewDeviceNew)dataobj;
                    // A CIE device stays fixed on the scale. Returning here also skips the dirty
                    // flag and the view refresh below.
                    if (WPFdev.Device.GetType() == typeof(CaldaTia.CIE))
                    {
                        return;
                    }
                    Point offset = (Point)e.Data.GetData("PosOffset");
                    int parentindex = WPFdev.Device.GetParentIndex();
                    // Subtracting the grab offset keeps the device's left edge where it was
                    // relative to the pointer, instead of snapping its corner to the pointer.
                    pos.X = pos.X - offset.X;
                    // Clamps X between the canvas positions of MIN_DISTANCE and MAX_DISTANCE.
                    // Unlike the scale lines, these bounds leave out DEVICE_OFFSET.
                    pos.X = Math.Max(pos.X, (PathLossSettings.SCALE_OFFSET + PathLossSettings.MIN_DISTANCE * PathLossSettings.SCALE_FACTOR));
                    pos.X = Math.Min(pos.X, (PathLossSettings.SCALE_OFFSET + PathLossSettings.MAX_DISTANCE * PathLossSettings.SCALE_FACTOR));
                    // Moves the view and stores its X in the EstCoords entry for its current
                    // parent. For example, with offset 100 and factor 10, X 325 gives (325 − 100)
                    // / 10 = 22.5, which Math.Round takes to 22, since ties go to the even number.
                    Canvas.SetLeft(WPFdev, pos.X);
                    ((TELLERAEstViewDeviceNew)dataobj).Device.EstCoords[parentindex].Xposition = pos.X;
                    // The place on the scale is the estimated path length (PositionDevice's X the
                    // other way round), which the path label works the loss from.
                    WPFdev.PathLength = Math.Round((pos.X - PathLossSettings.SCALE_OFFSET) / PathLossSettings.SCALE_FACTOR);

                }
            }
            // Marks the configuration as changed and refreshes visuals for any drop that gets past
            // the CIE check, including drops with no "Object" data.
            TheConfiguration.SetDirtyFlag(true);
            _UpdateView();
        }

        /// <summary>
        /// Gives a live preview while dragging. Only the lower bound is clamped, and neither
        /// EstCoords nor PathLength changes until the drop.
        /// </summary>
        private void EstWorkArea_DragOver(object sender, DragEventArgs e)
        {
            object dataobj = e.Data.GetData("Object");
            if (dataobj != null)
            {
                Point pos = e.GetPosition(this.EstCanvas);
                dataobj = e.Data.GetData("Object");
                if (dataobj.GetType() == typeof(TELLERAEstViewDeviceNew))
                {
                    TELLERAEstViewDeviceNew WPFdev = (TELLERAEstViewDeviceNew)dataobj;
                    Point offset = (Point)e.Data.GetData("PosOffset");
                    pos.X = pos.X - offset.X;
                    pos.X = Math.Max(pos.X, (PathLossSettings.SCALE_OFFSET + PathLossSettings.MIN_DISTANCE * PathLossSettings.SCALE_FACTOR));
                    Canvas.SetLeft(WPFdev, pos.X);
                    WPFdev.TempAnchorPoint = pos;

                }
            }

        }

        private void DecoupleFromProject()
        {
            // Removing with new delegate instances works because C# delegate equality compares the
            // target object and the method.
            if (TheConfiguration != null)
            {
                TheConfiguration.onDeviceUpdateRequired -= new Configuration.OnUpdateDelegate(DeviceEditorUpdatedCallback);
                TheConfiguration.onChangeEvent -= new Configuration.OnNotifyChange(TheProject_onChangeEvent);

            }
        }

        /// <summary>
        /// Tears down every device view, connector and path viewer, then recreates and relinks
        /// views for all configuration devices and repositions them. It does nothing while
        /// SetScaleFactor is set.
        /// </summary>
        private void UpdateDeviceList()
        {
            if (TheConfiguration != null)
            {
                if (TheConfiguration.PlanViewSettings.SetScaleFactor)
                {
                    return;
                }
                List<TELLERAEstViewDeviceNew> DelPVDs = _EstimateViewDevices.Select(pvd => pvd).ToList();
                List<UIElement> DelPVC = new List<UIElement>(0);
                foreach (TELLERAEstViewDeviceNew dev in DelPVDs)
                {
                    this.EstCanvas.Children.Remove(dev.econnector);
                    _EstimateViewDevices.Remove(dev);
                    EstCanvas.Children.Remove(dev);
                    dev.Dispose();
                }
                string devtype;
                foreach (object child in EstCanvas.Children)
                {
                    devtype = child.GetType().ToString();
                    // Collects leftover children by type name, since the canvas cannot be modified
                    // during enumeration.
                    if (devtype == "QuadeTo.TELLERAEstimateViewDevice" || devtype == "QuadeTo.EstConnector" ||  devtype == "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView" || devtype == "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView2")
                    {
                        DelPVC.Add(child as UIElement);
                    }
                }
                //wipe out the left over children to ensure they are GC'd
                foreach (UIElement ToDelete in DelPVC)
                {
                    EstCanvas.Children.Remove(ToDelete);
                    devtype = ToDelete.GetType().ToString();
                    switch (devtype)
                    {
                        case "QuadeTo.TELLERAEstimateViewDevice":
                            (ToDelete as TELLERAEstViewDeviceNew).Dispose();
                            break;
                        case "QuadeTo.EstConnector":
                            break;
                        case "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView":
                            break;
                    }
                }
                // With a zero render size the method stops after the teardown, so the canvas stays
                // empty until the next build.
                if ((RenderSize.Height == 0) || (RenderSize.Width == 0))
                    return;
                // Because the list was emptied above, this filter keeps every device that
                // GetAllDevicesAndCIE returns.
                IEnumerable<CaldaTia.TELLERABasicDevice> devlist = (from dev in TheConfiguration.GetAllDevicesAndCIE(true)
                                                           where !(from pvd in _EstimateViewDevices where pvd.Device == dev select pvd).Any()
                                                           select dev);
                _EstimateViewDevices.AddRange(from dev in devlist select TELLERAEstViewDeviceNew.EstCreateFromDevice(this,EstCanvas,dev,EstDevice_OnOpen,EstDevice_OnSelect,EstDevice_OnEnter,EstDevice_OnExit, TheConfiguration.ViewSettings,TheConfigtype));
                foreach (TELLERAEstViewDeviceNew EVD in _EstimateViewDevices)
                {


                   // Linking runs after all views exist, so each child can find its parent's view
                   // through GetEVDFromDevice.
                   LinkEVD(EVD);
                    
                }
                PositionDevices();
            }
        }

        /// <summary>
        /// Connects a view to its parent's view through bindings on AnchorPoint, so the connector
        /// and path viewer follow either end as it moves. A device without a parent, or whose
        /// parent has no view, is only re-added to the canvas. It returns the same view it was
        /// given.
        /// </summary>
        private TELLERAEstViewDeviceNew LinkEVD(TELLERAEstViewDeviceNew evd)
        {
            CaldaTia.TELLERABasicDevice parentdevice;
            parentdevice = evd.Device.GetParentDevice();
            if (parentdevice != null)
            {
                TELLERAEstViewDeviceNew ParentEVD = GetEVDFromDevice(parentdevice);
                if (ParentEVD != null) // add estimate view connector as well
                {
                    // Detaches any previous connector, so relinking through RefreshLinks never
                    // leaves two connectors for one device.
                    if (evd.econnector != null)
                    {
                        EstCanvas.Children.Remove(evd.econnector);
                        evd.econnector = null;
                    }
                    // The second argument tells the connector whether the parent is a
                    // RangeExtender.
                    evd.econnector = new EstConnector(this, (parentdevice.GetType() == typeof(CaldaTia.RangeExtender)));
                    evd.econnector.SetBinding(EstConnector.EndPointProperty, new Binding
                    {
                        Source = evd,
                        Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty)
                    });
                    evd.econnector.SetBinding(EstConnector.StartPointProperty, new Binding
                    {
                        Source = ParentEVD,
                        Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty)
                    });
                    evd.econnector.SetBinding(EstConnector.SourceEnabledProperty, new Binding
                    {
                        Source = evd,
                        Path = new PropertyPath(TELLERAEstViewDeviceNew.DeviceEnabledProperty)
                    });
                    // Signal status flows from the path viewer into the connector, so the line
                    // reflects the viewer's estimate.
                    evd.econnector.SetBinding(EstConnector.SignalStatusProperty, new Binding
                    {
                        Source = evd.PathViewer2,
                        Path = new PropertyPath(TELLERA_UI_PathView2.EstSignalStatusProperty)
                    });
                    evd.PathViewer2.Visibility = Visibility.Visible;
                    evd.PathViewer2.SetBinding(TELLERA_UI_PathView2.PathViewEndPointProperty, new Binding
                    {
                        Source = evd,
                        Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty)
                    });
                    evd.PathViewer2.SetBinding(TELLERA_UI_PathView2.PathViewStartPointProperty, new Binding
                    {
                        Source = ParentEVD, //The PathViewer aligns to the relative parent.
                        Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty)
                    });
                    evd.PathViewer2.SetBinding(TELLERA_UI_PathView2.PathEndProperty, new Binding
                    {
                        Source = evd,
                        Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty)
                    });
                    // Path length flows from the device view into the viewer. The loss the viewer
                    // works out flows back into the device view through the binding below.
                    evd.PathViewer2.SetBinding(TELLERA_UI_PathView2.PV2PathLengthProperty, new Binding
                    {
                        Source = evd,
                        Path = new PropertyPath(TELLERAEstViewDeviceNew.PathLengthProperty)
                    });
                    evd.SetBinding(TELLERAEstViewDeviceNew.PathLossProperty, new Binding
                    {
                        Source = evd.PathViewer2,
                        Path = new PropertyPath(TELLERA_UI_PathView2.PathLossProperty)
                    });

                    // Removing before adding keeps a single copy of the path viewer on the canvas,
                    // and closes any open widget it had.
                    EstCanvas.Children.Remove(evd.PathViewer2);
                    if (evd.PathViewer2.PathLossWidget != null)
                        evd.PathViewer2.PathLossWidget.CloseRequest();
                    EstCanvas.Children.Add(evd.PathViewer2);
                    evd.econnector.StrokeScaleFactor = 2;
                    // The connector is placed behind the devices and initialised only after its
                    // bindings are set and it is on the canvas.
                    EstCanvas.Children.Add(evd.econnector);
                    Panel.SetZIndex(evd.econnector, -1);
                    evd.econnector.Initialise();
                }
            }


            // Re-adding the device makes it the last child, so it draws above its path viewer at
            // the same Z-index.
            this.EstCanvas.Children.Remove(evd);
            this.EstCanvas.Children.Add(evd);
            // Every call adds 50 to the canvas height, including relinks. PositionDevices later
            // sets the height outright.
            EstCanvas.Height += 50;

            return evd;
        }

        /// <summary>
        /// Disposes the existing views, then creates a fresh view for every device, links each one,
        /// enables dragging and positions them. When SetScaleFactor is set or the configuration has
        /// no devices, it returns right after the disposal.
        /// </summary>
        private void RebuildDeviceList()
        {
            if (_EstimateViewDevices != null)
            {
                foreach (TELLERAEstViewDeviceNew dev in _EstimateViewDevices)
                {
                    dev.Dispose();
                }
            }
            if (TheConfiguration != null)
            {
                if (TheConfiguration.PlanViewSettings.SetScaleFactor)
                {
                    return;
                }
                if (TheConfiguration.AllDevicesCount == 0)
                {
                    return;
                }
                _EstimateViewDevices.Clear();
                _EstimateViewDevices = TheConfiguration.GetAllDevicesAndCIE(true).Select(dev => TELLERAEstViewDeviceNew.EstCreateFromDevice(this, EstCanvas, dev, EstDevice_OnOpen, EstDevice_OnSelect, EstDevice_OnEnter, EstDevice_OnExit, TheConfiguration.ViewSettings, TheConfigtype)).ToList();
                // LinkEVD returns the view it was given, so the rebuilt list keeps the same views
                // in the same order.
                var tmpEVDlist = _EstimateViewDevices.Select(dev => LinkEVD(dev)).ToList();
                _EstimateViewDevices.Clear();
                _EstimateViewDevices.AddRange(tmpEVDlist);
                //Update all devices to allow for movement in estimate view.
                foreach (TELLERAEstViewDeviceNew tempdevice in _EstimateViewDevices)
                {
                    // Lets every view be dragged along the scale in this workspace.
                    tempdevice.ViewSettings.CanMoveDevice = true;
                }

                PositionDevices();
            }
            else
            {
                _EstimateViewDevices.Clear();
            }
        }
        void TheProject_onChangeEvent()
        {

        }

        /// <summary>
        /// Points the first view holding OldDevice (compared by reference) at NewDevice, then
        /// relinks all views so the bindings see the replacement.
        /// </summary>
        public void DeviceEditorUpdatedCallback(CaldaTia.TELLERABasicDevice OldDevice, CaldaTia.TELLERABasicDevice NewDevice)
        {
            foreach (TELLERAEstViewDeviceNew plandev in EstimateViewDevices)
            {
                if (plandev.Device == OldDevice)
                {
                    plandev.Device = NewDevice;                   
                    break;
                }
            }
            RefreshLinks(false);

        }
        /// <summary>
        /// When ChangeY is true, each device's y_initialised flag for its current parent is cleared
        /// before relinking. Only devices that have a parent are relinked.
        /// </summary>
        public void RefreshLinks(bool ChangeY)
        {
            foreach (TELLERAEstViewDeviceNew dev in _EstimateViewDevices)
            {
                if (ChangeY)
                {
                    int parentindex = dev.Device.GetParentIndex();
                    dev.Device.EstCoords[parentindex].y_initialised = false;
                }
                if (dev.Device.GetParentDevice() != null)
                    LinkEVD(dev);
            }
        }



        private TELLERAEstViewDeviceNew GetEVDFromDevice(CaldaTia.TELLERABasicDevice Dev)
        {
            // Matches with IsEqualTo rather than by reference, and returns the first match, or
            // null when none is found.
            List<TELLERAEstViewDeviceNew> matchingdevices = _EstimateViewDevices.Where(PlanViewDevice => PlanViewDevice.Device.IsEqualTo(Dev)).ToList();
            if (matchingdevices.Count > 0)
                return matchingdevices[0];
            return null;
        }

        #endregion
        #region TELLERAEstViewDevice Callbacks

        /// <summary>
        /// On a double click of a device open its Properties dialog
        /// </summary>
        private void EstDevice_OnOpen(TELLERAEstViewDeviceNew ClickedDevice)
        {

        }
        /// <summary>
        /// On a single click selct this device and clear out all other selection statuses.If the Ctrl key is held down allow multiple selections
        /// </summary>
        private void EstDevice_OnSelect(TELLERAEstViewDeviceNew ClickedDevice)
        {
            // Without Ctrl, the clicked device becomes the only selected one. With either Ctrl key
            // held, only its own selection is toggled.
            if (!(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))
            {
                ClearAllSelectedDevices();
                ClickedDevice.Selected = true;
            }
            else ClickedDevice.Selected = !ClickedDevice.Selected;
        }

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, which is why
        /// ToolTipTimer_Elapsed reaches the UI only through Dispatcher.BeginInvoke.
        /// </summary>
        private static readonly System.Timers.Timer ToolTipTimer = new System.Timers.Timer();
       
 
        /// <summary>
        /// Static like the timer, so it holds the device most recently entered or left across all
        /// instances.
        /// </summary>
        private static TELLERAEstViewDeviceNew _MouseDevice;
        private void EstDevice_OnEnter(TELLERAEstViewDeviceNew MouseDevice)
        {
            _MouseDevice = MouseDevice;
            // Removing before adding leaves exactly one subscription for this instance, however
            // often the pointer enters. Re-enabling restarts the one-second wait.
            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;
            ToolTipTimer.Elapsed += ToolTipTimer_Elapsed;
            ToolTipTimer.Interval = 1000; //one second
            ToolTipTimer.Enabled = true;
        }

        /// <summary>
        /// Leaving a device cancels any pending popup and closes the shared popup if one is open.
        /// </summary>
        private void EstDevice_OnExit(TELLERAEstViewDeviceNew MouseDevice)
        {
            _MouseDevice = MouseDevice;
            ToolTipTimer.Enabled = false;
            if (Form1.HelpPopup != null)
            {
                Form1.HelpPopup.IsOpen = false;
            }
        }

        void ToolTipTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Disabling at once makes each hover fire at most one popup.
            ToolTipTimer.Enabled = false;
            if (_MouseDevice != null)
            {
                // Checks in order: status monitor, then signal monitor, then plan view menu. If
                // the status monitor is on but the device has no faults, no popup is shown and the
                // later cases are not tried.
                if (_MouseDevice.Selected && TheConfiguration.ViewSettings.ShowStatusMonitor)
                {
                    if ((_MouseDevice.Device.FaultStatus != null) && (_MouseDevice.Device.FaultStatus.Count() > 0))
                        Dispatcher.BeginInvoke(new UpdatePopupDelegateE(_UpdatePopup), _MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Fault,TheConfigtype);
                }
                else if (_MouseDevice.Selected && TheConfiguration.ViewSettings.ShowSignalMonitor)
                {
                    if (_MouseDevice.Device.SignalStatus != null)
                        Dispatcher.BeginInvoke(new UpdatePopupDelegateE(_UpdatePopup), _MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Signal, TheConfigtype);
                }
                else if (_MouseDevice.Selected && (Program.TELLERAMenu.Level2Items[(int)Program.TELLERAMenu.Current_Level2].ClickedEvent == MenuStructure.MenuEvents.ShowPlanView))
                {
                    // An info popup appears only when the current level-2 menu item's click event
                    // is ShowPlanView.
                    Dispatcher.BeginInvoke(new UpdatePopupDelegateE(_UpdatePopup), _MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Info, TheConfigtype);    
                }
            }
        }
#endregion

#region Public Methods

        public void ClearAllSelectedDevices()
        {
            foreach (TELLERAEstViewDeviceNew Dev in EstimateViewDevices)
            {
                Dev.Selected = false;
            }
        }
        /// <summary>
        /// Walks parent devices in list order. Each parent is placed at the running point, then its
        /// children are stacked below it at X positions taken from their stored path length. Only
        /// the first parent is offered X 10; each later parent is offered whatever X the previous
        /// pass left behind.
        /// </summary>
        private void PositionDevices()
        {
            if ((RenderSize.Height == 0) || (RenderSize.Width == 0))
                return;
            Point placement = new Point(10, 10);
            foreach (TELLERAEstViewDeviceNew dev in _EstimateViewDevices)
            {
                if (dev.Device.IsAParentDeviceType)
                {
                    PositionDevice(dev,ref placement);
                    placement.X = (PathLossSettings.SCALE_OFFSET + PathLossSettings.MIN_DISTANCE * PathLossSettings.SCALE_FACTOR);
                    foreach (TELLERAEstViewDeviceNew childdev in _EstimateViewDevices)
                    {
                        if ((!childdev.Device.IsAParentDeviceType) && (childdev.Device.GetParentDevice() == dev.Device))
                        {
                            // X = SCALE_OFFSET + PathLength × SCALE_FACTOR. For example, with
                            // offset 100 and factor 10, a path length of 30 offers X 400.
                            placement.X = PathLossSettings.SCALE_OFFSET + (childdev.Device.EstCoords[childdev.Device.GetParentIndex()].PathLength) * PathLossSettings.SCALE_FACTOR;
                            PositionDevice(childdev, ref placement);
                        }
                    }
                }
            }
            // The final running Y plus 50 becomes the canvas height, so a long device list can be
            // scrolled.
            EstCanvas.Height = placement.Y + 50; //Automatically add more height to the area so scrolling becomes available.
        }
        /// <summary>
        /// A point offered at (0, 0) only clears the EstCoords flags and places nothing. Otherwise
        /// the device's Y is always the offered Y. Its X is the offered X the first time; after
        /// that, a non-CIE device's X is worked out again from its rounded path length, and a CIE
        /// device keeps its stored X.
        /// </summary>
        private void PositionDevice(TELLERAEstViewDeviceNew dev, ref Point placement)
        {
            Point requiredplacement;
            requiredplacement = new Point(placement.X, placement.Y);
            Size DevSize;
            DevSize = dev.DesiredSize;
            TELLERAEstViewDeviceNew ParentEVD = GetEVDFromDevice(dev.Device.GetParentDevice());
            int parentindex = dev.Device.GetParentIndex();
            if ((requiredplacement.X == 0) && (requiredplacement.Y == 0))
            {
                dev.Device.EstCoords[parentindex].PointInitialized = false;
                dev.Device.EstCoords[parentindex].x_initialised = false;
                dev.Device.EstCoords[parentindex].y_initialised = false;
            }
            else
            {
                if (dev.Device.EstCoords[parentindex].x_initialised)
                {
                    if (dev.Device.GetType() != typeof(CaldaTia.CIE))
                    {
                        // For example, a path length of 22.4 rounds to 22, so with factor 10 and
                        // offset 100 the device moves to X 320.
                        dev.Device.EstCoords[parentindex].Xposition = Math.Round(dev.Device.EstCoords[parentindex].PathLength, 0) * PathLossSettings.SCALE_FACTOR + PathLossSettings.SCALE_OFFSET;
                    }
                    Canvas.SetLeft(dev, dev.Device.EstCoords[parentindex].Xposition);
                }
                else
                {
                    dev.Device.EstCoords[parentindex].Xposition = requiredplacement.X;
                    Canvas.SetLeft(dev, dev.Device.EstCoords[parentindex].Xposition);
                    dev.Device.EstCoords[parentindex].x_initialised = true;
                }
                dev.Device.EstCoords[parentindex].Yposition = requiredplacement.Y;
                Canvas.SetTop(dev, dev.Device.EstCoords[parentindex].Yposition);
                dev.Device.EstCoords[parentindex].y_initialised = true;
                // Moves the running point down by the image height plus a 6-pixel gap; a 40-high
                // image at Y 10 makes the next row start at 56.
                placement.Y += dev.DeviceImage.Height + 6;
            }

        }

        /// <summary>
        /// Runs a full rebuild and then UpdateDeviceList, which tears down and recreates every view
        /// and link again under the new parent assignments.
        /// </summary>
        public void DeviceParentChanged()
        {

            this.RebuildDeviceList();
            this.UpdateDeviceList();
        }
        #endregion
         #region Movement Handling
        /// <summary>
        /// Only the Y argument is used. The horizontal shift comes from XOffset, so dragging the
        /// area moves devices vertically and keeps them aligned with the scale lines.
        /// </summary>
        public override void HandleAreaDrag(int X, int Y)
        {
            YOffset += Y;
            EstCanvas.RenderTransform = new MatrixTransform(1, 0, 0, 1, XOffset, YOffset);
        }
#endregion
        private void EstViewArea_ManipulationDelta(object sender, ManipulationDeltaEventArgs e)
        {
           Point ptCurrent = Mouse.GetPosition(this.EstViewArea);
           double deltaV = e.DeltaManipulation.Scale.X;
           if (Math.Abs(e.DeltaManipulation.Scale.Y) > Math.Abs(deltaV))
			{
				deltaV = e.DeltaManipulation.Scale.Y;
			}
           // The manipulation's translation is cut to whole pixels and passed on as a drag of the
           // area.
           HandleAreaDrag((int)e.DeltaManipulation.Translation.X, (int)e.DeltaManipulation.Translation.Y);
           e.Handled = true;
  	}

        private void EstViewArea_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Makes manipulation deltas relative to this view rather than to the element that was
            // touched.
            e.ManipulationContainer = (IInputElement)this;
        }

    }
}
