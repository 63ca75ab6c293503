/*
 * Shows a configuration's devices on a horizontal path-loss scale. The constructor draws a
 * coloured band, labelled dB lines and thin grid lines on ScaleCanvas. Each device gets a
 * TELLERAEstViewDeviceNew on EstCanvas whose X follows its path loss and whose Y comes from
 * stacking parent devices with their children beneath them. SetConfiguration attaches a
 * Configuration, and the first SizeChanged then builds the device views, links each child to its
 * parent with an EstConnector and a path viewer, and positions them. The public Update methods
 * queue their work on the Dispatcher, a shared one-second timer opens a popup over a hovered,
 * selected device, and Dispose detaches events and removes and disposes the device views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using QuadeTo.UIComponents.WPF;
using CaldaTia;

namespace QuadeTo {
    /// <summary>
    /// This class represents the estimation link budget view workarea
    /// </summary>
    public partial class TELLERAEstimateViewLinkBudget : TELLERAWorkArea
    {
        //! Path loss settings
        private readonly SignalPathLossSettingsMeters PathLossSettings = new SignalPathLossSettingsMeters();
        //! Workarea name
        private readonly string PageName = "Estimation Link Budget View";
        //! Configuration containing devices
        private Configuration TheConfiguration;
        //! Device configuration type
        private DeviceTypeSettings TheConfigtype = DeviceTypeSettings.CIE;
        //! List of devices
        private List<TELLERAEstViewDeviceNew> _EstimateViewDevices;
        /// <summary>
        /// Disclaimer message box, created by SetConfiguration only while the form's ShowDisclaimer
        /// setting is the string "true"; mb_OnClick reads its checkbox.
        /// </summary>
        private TELLERAMessageBox mb;
        /// <summary>
        /// Horizontal canvas offset used by HandleAreaDrag; it is readonly and not set in the
        /// constructor, so it stays 0 and dragging scrolls only vertically.
        /// </summary>
        private readonly double XOffset;
        /// <summary>
        /// Accumulated vertical scroll, changed by YScroll and HandleAreaDrag and applied to
        /// EstCanvas as a translation.
        /// </summary>
        private double YOffset;
        /// <summary>
        /// Height of EstViewArea as last recorded by _UpdateView; it stays 0 until that runs.
        /// </summary>
        public double VisibleHeight;
        //! Black brush
        private readonly SolidColorBrush BlackBrush;
        //! Transparent brush
        private readonly SolidColorBrush TransBrush;
        //! Popup dialog
        private static TELLERA_UI_PopupDialog PopupDialog;
        //! Initialized flag
        private bool Initialised;
        //! Mouse device storage
        private static TELLERAEstViewDeviceNew _MouseDevice;
        //! Tooltip timer <see cref="ToolTipTimer_Elapsed"/>
        private static readonly Timer ToolTipTimer = new Timer();

        /// <summary>
        /// Get Y axis offset
        /// </summary>
        public double YOffsetPosition() {
            return YOffset;
        }

        /// <summary>
        /// Update Y scrolling
        /// </summary>
        public void YScroll(double increment) {
            // Increments accumulate, so two calls of YScroll(-20) move the canvas 40 units up; the
            // matrix (1,0,0,1,0,YOffset) is a pure translation with no scaling, and its X part is
            // always 0 here.
            YOffset += increment;
            EstCanvas.RenderTransform = new MatrixTransform(1, 0, 0 ,1, 0, YOffset);
        }
        
        /// <summary>
        /// Construct the link budget view page
        /// </summary>
        public TELLERAEstimateViewLinkBudget()
        {
            // InitializeComponent must run first, because the code below uses the XAML-named
            // elements VB1 and ScaleCanvas.
            InitializeComponent();

            BlackBrush = new SolidColorBrush { Color = Colors.Black };
            TransBrush = new SolidColorBrush { Color = Colors.Transparent };
            _EstimateViewDevices = new List<TELLERAEstViewDeviceNew>();
            AllowDrop = true;

            // PageName is readonly, but a constructor may assign it, so this resource text
            // replaces the field initializer's text.
            PageName = Properties.Resources.Page_PlanView;
            // Refresh requests from the base workarea re-run _UpdateView directly, and menu events
            // raised through CallEventHandler are forwarded to the main form's ProcessEvent.
            OnRefreshViewEvent += _UpdateView;
            EventHandler += Form1.TheForm1.ProcessEvent;

            //This forces a draw
            VB1.Width = Form1.TheForm1.WorkArea.ActualWidth;
            VB1.Height = Form1.TheForm1.WorkArea.ActualHeight;
            // The third Rect argument is an absolute X, the scale position of LINK_BUDGET_LOSS;
            // the rectangle below subtracts Left from rect.Width, so the band spans
            // LINK_BUDGET_LOSS * SCALE_FACTOR_LOSS. With SCALE_OFFSET_LOSS 100, DEVICE_OFFSET 20,
            // SCALE_FACTOR_LOSS 10 and LINK_BUDGET_LOSS 60, Left is 120 and the band is 600 wide.
            var rect = new Rect(Math.Round(PathLossSettings.SCALE_OFFSET_LOSS + 0 * PathLossSettings.SCALE_FACTOR_LOSS + PathLossSettings.DEVICE_OFFSET, 0), 55, Math.Round(PathLossSettings.SCALE_OFFSET_LOSS + PathLossSettings.LINK_BUDGET_LOSS * PathLossSettings.SCALE_FACTOR_LOSS+ PathLossSettings.DEVICE_OFFSET, 0), 850);
            
            // Horizontal gradient across the band: solid green to 65%, blending to orange by 75%,
            // orange to 95%, then to red at the right edge; on a 600-wide band the red blend
            // starts at 570.
            var brush = new LinearGradientBrush()
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 0)
            };
            
            var gradStop = new GradientStop { Color = Colors.Green, Offset = 0.0 };
            brush.GradientStops.Add(gradStop);
            gradStop = new GradientStop { Color = Colors.Green, Offset = 0.65 };
            brush.GradientStops.Add(gradStop);
            gradStop = new GradientStop { Color = Colors.Orange, Offset = 0.75 };
            brush.GradientStops.Add(gradStop);
            gradStop = new GradientStop { Color = Colors.Orange, Offset = 0.95 };
            brush.GradientStops.Add(gradStop);
            gradStop = new GradientStop { Color = Colors.Red, Offset = 1.0 };
            brush.GradientStops.Add(gradStop);
            
            // Grid background rectangle
            var rectangle = new Rectangle
            {        
                StrokeThickness = 0,
                Fill = brush,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Height = 795,
                Width = rect.Width - rect.Left,
                Opacity = 0.3,
                Margin = new Thickness(rect.Left, rect.Top, rect.Right, rect.Bottom)
            };

            // A z-index of -10 keeps the band behind the grid lines, which use -1.
            Panel.SetZIndex(rectangle, -10);
            ScaleCanvas.Children.Add(rectangle);
            
            // Grid background lines and numbers
            var keys = new[] { 80, 70, 60, 50, 40, 30, 20, 10, 0 };
            // keys holds the labelled dB values in descending order, and count is the index of the
            // next label expected, so labels can only be matched in that order.
            int num = keys.Count();
            int count = 0;

            // Walks scale steps i from 0 to MAX_LOSS, where step i shows MAX_LOSS - i dB, so the
            // highest loss is at the left. With MAX_LOSS 100, steps 20, 30 … 100 get labelled
            // lines for 80 … 0 dB and the other even steps get thin lines. If MAX_LOSS - i never
            // equals keys[0], for example when MAX_LOSS is below 80, count never advances and only
            // thin lines are drawn.
            for (int i = 0; i <= PathLossSettings.MAX_LOSS; i++) {
                if (count >= num) break;
                if (PathLossSettings.MAX_LOSS - i == keys[count]) {
                    // Same X mapping as AddGridLine, including DEVICE_OFFSET, the offset
                    // PositionDevice also adds to a stored X for LBAnchorPoint.
                    double point = Math.Round(PathLossSettings.SCALE_OFFSET_LOSS + i * PathLossSettings.SCALE_FACTOR_LOSS + PathLossSettings.DEVICE_OFFSET, 0);
                    var line = new Line();
                    var textblock = new TextBox();
                    line.Stroke = BlackBrush;
                    line.StrokeThickness = 1;
                    textblock.FontFamily = new FontFamily("Arial");
                    textblock.FontSize = 12;
                    textblock.HorizontalAlignment = HorizontalAlignment.Center;
                    textblock.HorizontalContentAlignment = HorizontalAlignment.Center;
                    textblock.Width = 50;
                    textblock.BorderThickness = new Thickness(0, 0, 0, 0);
                    textblock.Text = keys[count++].ToString() + "dB";
                    // A 50-wide box starting 25 units left of point centres the label on its line.
                    textblock.Margin = new Thickness(point - 25, 40, point +25, 50);
                    textblock.Foreground = BlackBrush;
                    textblock.Background = TransBrush;
                    line.X1 = point;
                    line.X2 = point;
                    line.Y1 = 55;
                    // Lines run from the label row down to the work area's height as it was when
                    // this constructor ran.
                    line.Y2 = Form1.TheForm1.WorkArea.ActualHeight;

                    Panel.SetZIndex(line, -1);
                    ScaleCanvas.Children.Add(line);
                    ScaleCanvas.Children.Add(textblock);
                }
                else if (i % 2 == 0) AddGridLine(i);
            }
        }

        /// <summary>
        /// Add a grid line on the background
        /// </summary>
        private void AddGridLine(int i)
        {
            // Thin unlabelled line at scale step i, placed with the same formula as the labelled
            // lines so both share one X scale.
            var line = new Line {Stroke = BlackBrush, StrokeThickness = 0.2};
            double Point = Math.Round(PathLossSettings.SCALE_OFFSET_LOSS + i * PathLossSettings.SCALE_FACTOR_LOSS + PathLossSettings.DEVICE_OFFSET, 0);
            line.X1 = Point;
            line.X2 = Point;
            line.Y1 = 55;
            line.Y2 = Form1.TheForm1.WorkArea.ActualHeight;
            Panel.SetZIndex(line, -1);
            ScaleCanvas.Children.Add(line);
        }

        public delegate void ButtonClickDelegate(MenuStructure.MenuEvents TheEvent);
        public event ButtonClickDelegate EventHandler;

        /// <summary>
        /// Raises EventHandler, which the constructor connects to the main form's ProcessEvent;
        /// with no subscriber the call does nothing.
        /// </summary>
        public void CallEventHandler(MenuStructure.MenuEvents TheEvent) {
            EventHandler?.Invoke(TheEvent);
        }

        public override void Dispose(bool disposing) {
            // Unhooks the configuration, the static OnPathLossChange event and the static timer
            // first, because those static members would otherwise keep calling into this disposed
            // view.
            DecoupleFromProject();
            TELLERAEstViewDeviceNew.OnPathLossChange -= SetXLoss;
            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;
            // Clears the SetScaleFactor flag that UpdateDeviceList and RebuildDeviceList check
            // before doing any work.
            if (TheConfiguration != null)
                TheConfiguration.PlanViewSettings.SetScaleFactor = false;
            // Iterates a copy because each device is removed from _EstimateViewDevices inside the
            // loop; its connector, path viewer and any open path-loss widget go with it.
            List<TELLERAEstViewDeviceNew> Deviceinstances = Devices.Select(pvd => pvd).ToList();
            List<UIElement> Removals = new List<UIElement>();
            foreach (TELLERAEstViewDeviceNew dev in Deviceinstances)
            {
                EstCanvas.Children.Remove(dev.econnector);
                EstCanvas.Children.Remove(dev.PathViewer2);
                if (dev.PathViewer2.PathLossWidget != null) {
                    dev.PathViewer2.PathLossWidget.CloseRequest();
                }
                _EstimateViewDevices.Remove(dev);
                EstCanvas.Children.Remove(dev);
                dev.Dispose();
            }
            string TypeName;
            // A second pass matches the remaining canvas children by full type-name string and
            // collects them first, so EstCanvas.Children is not changed while it is being
            // enumerated.
            foreach (var control in EstCanvas.Children)
            {
                TypeName = control.GetType().ToString();
                if (TypeName == "QuadeTo.TELLERAEstimateViewDevice" || TypeName == "QuadeTo.EstConnector" || TypeName == "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView" || TypeName == "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView")
                    Removals.Add((UIElement)control);
            }
            foreach (UIElement item in Removals)
            {
                EstCanvas.Children.Remove(item);
                TypeName = item.GetType().ToString();
                // Only items named QuadeTo.TELLERAEstimateViewDevice are disposed; connectors and
                // DB views are only taken off the canvas.
                switch (TypeName) {
                    case "QuadeTo.TELLERAEstimateViewDevice":
                        ((TELLERAEstViewDeviceNew)(object)item).Dispose();
                        break;
                    case "QuadeTo.EstConnector":
                        break;
                    case "QuadeTo.UIComponents.WPF.TELLERA_UI_DBView":
                        break;
                }
            }

            base.Dispose(disposing);
        }
        
        public delegate void UpdateEstLinksDelegate();

        /// <summary>
        /// Update the links in the est view
        /// </summary>
        public void UpdateLinks() {
            // BeginInvoke queues the relink on the UI thread and returns at once, so this can be
            // called from any thread, and the relink happens after this returns.
            Dispatcher.BeginInvoke(new UpdateEstLinksDelegate(_UpdateLinks));
        }

        private void _UpdateLinks()
        {
            // Passing false keeps stored Y coordinates marked as initialised; see RefreshLinks.
            RefreshLinks(false);
        }

        public delegate void UpdateViewDelegate();

        /// <summary>
        /// Update the workarea view
        /// </summary>
        public void UpdateView() {
            // Queued on the Dispatcher like UpdateLinks, so the redraw runs later on the UI
            // thread.
            Dispatcher.BeginInvoke(new UpdateViewDelegate(_UpdateView));
        }
        public delegate void UpdatePopupDelegateE(TELLERAEstViewDeviceNew _theDevice, TELLERA_UI_PopupDialog.PopupDialogType _popuptype, DeviceTypeSettings configtype);

        private void _UpdatePopup(TELLERAEstViewDeviceNew _theDevice, TELLERA_UI_PopupDialog.PopupDialogType _popuptype, DeviceTypeSettings _configtype)
        {
            // A new dialog is built on each call and stored in the static PopupDialog, replacing
            // the previous one.
            PopupDialog = new TELLERA_UI_PopupDialog(_theDevice.Device, _popuptype, _configtype);
            // The main form's help popup is shared: it is created on first use and afterwards
            // reconfigured and reused, so one help popup shows at a time.
            if (Form1.HelpPopup == null)
                Form1.HelpPopup = new Popup();
            Form1.HelpPopup.AllowsTransparency = true;
            Form1.HelpPopup.Child = PopupDialog;
            Form1.HelpPopup.Placement = PlacementMode.Bottom;
            Form1.HelpPopup.VerticalOffset = 0;
            Form1.HelpPopup.HorizontalOffset = 0;
            // Bottom placement with zero offsets puts the popup directly under the hovered device.
            Form1.HelpPopup.PlacementTarget = _theDevice;
            Form1.HelpPopup.IsOpen = true;
        }
      
        private void _UpdateView()
        {
            // Each device redraws itself, and VisibleHeight is then refreshed from the current
            // size of the view area.
            foreach (var _dev in _EstimateViewDevices) {
                _dev.UpdateVisuals();
            }
            VisibleHeight = EstViewArea.ActualHeight;
        }
        public delegate void UpdateDevicesDelegate();
        
        /// <summary>
        /// Update devices
        /// </summary>
        public void UpdateDevices() {
            // Queued on the Dispatcher; UpdateDeviceList tears down all device views and creates
            // them again.
            Dispatcher.BeginInvoke(new UpdateDevicesDelegate(UpdateDeviceList));
        }
        /// <summary>
        /// Exposes the live list rather than a copy, so an enumeration must not be in progress
        /// while UpdateDeviceList or RebuildDeviceList changes the list.
        /// </summary>
        public IEnumerable<TELLERAEstViewDeviceNew> Devices => _EstimateViewDevices;

        /// <summary>
        /// Set the project for this workarea
        /// </summary>
        public override void SetConfiguration(Project RequiredProject, Configuration RequiredConfiguration)
        {
            // Detaching from the previous configuration first stops its events from also calling
            // into this view.
            DecoupleFromProject();
            TheConfiguration = RequiredConfiguration;
            // Maps the pack type by name: Pack2, Pack3 and CIE use CIE device settings, and IZM
            // and VZM use IZM; any other name keeps the current TheConfigtype, which starts as
            // CIE.
            switch (TheConfiguration.SelectedPackType.ToString()) {
                case "Pack3":
                case "Pack2":
                case "CIE":
                    TheConfigtype = DeviceTypeSettings.CIE;
                    break;
                case "IZM":
                case "VZM":
                    TheConfigtype = DeviceTypeSettings.IZM;
                    break;
            }
            TheConfiguration.onDeviceUpdateRequired += DeviceEditorUpdatedCallback;
            TheConfiguration.onChangeEvent += TheProject_onChangeEvent;
            // Device views are not built here; the first SizeChanged after this call builds them,
            // once the view has a size.
            SizeChanged += TELLERAEstimateView_SizeChanged;

            // The setting is compared with the string "true", and any other value skips the
            // disclaimer.
            if (Form1.TheForm1.ShowDisclaimer == "true")
            {
                mb = new TELLERAMessageBox(TheConfiguration, QuadeTo.Resources.MoreTextStrings.MessageRangeDisclaimerText, TELLERAMessageBox.MessageBoxButtons.OK, QuadeTo.Resources.MoreTextStrings.MessageRangeDisclaimer);
                mb.OnClick += mb_OnClick;
            }
        }

        private void mb_OnClick(TELLERAMessageBox.DialogResult Result)
        {
            // The disclaimer is turned off only when OK is clicked with the checkbox ticked;
            // IsChecked is a nullable bool, so the comparison with true treats null as unticked.
            if (Result == TELLERAMessageBox.DialogResult.OK)
                if (mb != null)
                    if (mb.DontShowCheckBox.IsChecked == true)
                        Form1.TheForm1.ShowDisclaimer = "false";
        }

        /// <summary>
        /// Recreate device list on size change
        /// </summary>
        private void TELLERAEstimateView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The device list is built only on the first size change, because positioning returns
            // early while RenderSize is zero; later resizes only resize VB1.
            if (!Initialised) {
                RebuildDeviceList();
                Initialised = true;
            }
            //This forces a draw
            VB1.Width = Form1.TheForm1.WorkArea.ActualWidth;
            VB1.Height = Form1.TheForm1.WorkArea.ActualHeight;
        }
        private void EstWorkArea_DragOver(object sender, DragEventArgs e) {
            // Only drags whose "Object" data is a TELLERAEstViewDeviceNew move anything; any other
            // data is ignored.
            var Info = e.Data.GetData("Object");
            if (Info != null)
            {
                var curPos = e.GetPosition(EstCanvas);
                Info = e.Data.GetData("Object");
                if (Info.GetType() == typeof(TELLERAEstViewDeviceNew))
                {
                    var estView = (TELLERAEstViewDeviceNew)Info;
                    var dev = estView.Device;
                    var devindex = dev.GetParentIndex();
                    // Whenever Object holds an TELLERAEstViewDeviceNew, the data must also carry a
                    // Point under "PosOffset", or the unboxing throws. The offset keeps the grab
                    // point under the cursor.
                    Point posOffset = (Point)e.Data.GetData("PosOffset");
                    curPos.X = curPos.X - posOffset.X;
                    curPos.Y = curPos.Y - posOffset.Y;
                    // ensure position is not out of bounds
                    curPos.X = Math.Max(curPos.X, PathLossSettings.SCALE_OFFSET_LOSS + PathLossSettings.MIN_LOSS * PathLossSettings.SCALE_FACTOR_LOSS);
                    // Clamps X to the scale from MIN_LOSS to MAX_LOSS; with offset 100, factor 10,
                    // MIN_LOSS 0 and MAX_LOSS 100, a drop at X 1300 becomes 1100 and one at X 40
                    // becomes 100. Y is not clamped.
                    curPos.X = Math.Min(curPos.X, PathLossSettings.SCALE_OFFSET_LOSS + PathLossSettings.MAX_LOSS * PathLossSettings.SCALE_FACTOR_LOSS);
                    // Only TempAnchorPoint follows the drag; the stored EstCoords are not changed
                    // here.
                    estView.TempAnchorPoint = curPos;
                }
            }
        }

        private void DecoupleFromProject()
        {
            // Does nothing before a configuration is set, so SetConfiguration and Dispose can call
            // it unconditionally.
            if (TheConfiguration == null) return;
            TheConfiguration.onDeviceUpdateRequired -= DeviceEditorUpdatedCallback;
            TheConfiguration.onChangeEvent -= TheProject_onChangeEvent;
        }

        private void UpdateDeviceList()
        {
            if (TheConfiguration != null) {
                // While the configuration's scale-factor mode is on, the device views are left as
                // they are.
                if (TheConfiguration.PlanViewSettings.SetScaleFactor) return;
                    
                // Works on a copy because devices are removed from _EstimateViewDevices inside the
                // loop; afterwards the list is empty.
                List<TELLERAEstViewDeviceNew> Deviceinstances = _EstimateViewDevices.Select(pvd => pvd).ToList();
                List<UIElement> Removals = new List<UIElement>();
                foreach (TELLERAEstViewDeviceNew dev in Deviceinstances) {
                    EstCanvas.Children.Remove(dev.econnector);
                    _EstimateViewDevices.Remove(dev);
                    EstCanvas.Children.Remove(dev);
                    dev.Dispose();
                }
                string TypeName;
                // Sweeps the remaining canvas children by type-name string, including path
                // viewers, which the loop above does not remove.
                foreach (var control in EstCanvas.Children) {
                    TypeName = control.GetType().ToString();
                    if (TypeName == "QuadeTo.TELLERAEstimateViewDevice" || TypeName == "QuadeTo.EstConnector" || TypeName== "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView" || TypeName == "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView2") 
                        Removals.Add((UIElement)control);
                }
                foreach (UIElement item in Removals)
                {
                    EstCanvas.Children.Remove(item);
                    TypeName = item.GetType().ToString();
                    switch (TypeName) {
                        case "QuadeTo.TELLERAEstimateViewDevice":
                            ((TELLERAEstViewDeviceNew)(object)item).Dispose();
                            break;
                        case "QuadeTo.EstConnector":
                            break;
                        case "QuadeTo.UIComponents.WPF.TELLERA_UI_PathView":
                            break;
                    }
                }
                // With no size yet, this returns with the list empty and the canvas cleared, and
                // the first SizeChanged builds the views later.
                if (RenderSize.Height == 0 || RenderSize.Width == 0) return;
                // Because the list was just emptied, every device from GetAllDevicesAndCIE(true)
                // counts as new here; the query is lazy and runs inside AddRange.
                var NotInList = TheConfiguration.GetAllDevicesAndCIE(true).Where(dev => !_EstimateViewDevices.Any(pvd => pvd.Device == dev));

                _EstimateViewDevices.AddRange(
                    NotInList.Select((dev =>TELLERAEstViewDeviceNew.EstCreateFromDevice(this, EstCanvas, dev, EstDevice_OnOpen, EstDevice_OnSelect, EstDevice_OnEnter, EstDevice_OnExit, TheConfiguration.ViewSettings, TheConfigtype))));
                
                //Create Links
                foreach (TELLERAEstViewDeviceNew dev in _EstimateViewDevices)
                {
                    // Links are made only after every view exists, because LinkEVD looks up each
                    // parent's view through GetEVDFromDevice.
                    LinkEVD(dev);
                }          
                PositionDevices();
            }
        }

        private TELLERAEstViewDeviceNew LinkEVD(TELLERAEstViewDeviceNew evd)
        {
            // A device with no parent, or whose parent has no view, gets no connector or path
            // viewer and is only moved to the end of the canvas children.
            var ParentDev = evd.Device.GetParentDevice();
            if (ParentDev != null)
            {
                TELLERAEstViewDeviceNew ParentEVD = GetEVDFromDevice(ParentDev);
                if (ParentEVD != null)
                {
                    // The old connector is taken off the canvas before it is replaced, so a relink
                    // never leaves two connectors for one device.
                    if (evd.econnector != null)
                    {
                        EstCanvas.Children.Remove(evd.econnector);
                        evd.econnector = null;
                    }
                    // The second argument is true when the parent is a RangeExtender.
                    evd.econnector = new EstConnector(this, ParentDev.GetType() == typeof(RangeExtender));
                    // Both connector ends are bound to the two devices' AnchorPoint, so moving
                    // either device redraws the line without a relink.
                    evd.econnector.SetBinding(EstConnector.EndPointProperty, new Binding { Source = evd, Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty) });
                    evd.econnector.SetBinding(EstConnector.StartPointProperty, new Binding { Source = ParentEVD, Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty) });
                    evd.econnector.SetBinding(EstConnector.SourceEnabledProperty, new Binding { Source = evd, Path = new PropertyPath(TELLERAEstViewDeviceNew.DeviceEnabledProperty) });    
                    evd.econnector.SetBinding(EstConnector.SignalStatusProperty, new Binding{Source = evd.PathViewer2, Path = new PropertyPath(TELLERA_UI_PathView2.EstSignalStatusProperty)});  
                    
                    evd.PathViewer2.Visibility = Visibility.Visible;
                    evd.PathViewer2.SetBinding(TELLERA_UI_PathView2.PathViewEndPointProperty, new Binding { Source = evd, Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty) });
                    evd.PathViewer2.SetBinding(TELLERA_UI_PathView2.PathViewStartPointProperty, new Binding { Source = ParentEVD, Path = new PropertyPath(TELLERAEstViewDeviceNew.AnchorPointProperty) });
                    evd.PathViewer2.SetBinding(TELLERA_UI_PathView2.PathEndProperty, new Binding { Source = evd, Path = new PropertyPath(TELLERAEstViewDeviceNew.LBAnchorPointProperty) });
                    // The binding runs from the path viewer to the device: the viewer computes
                    // PathLoss, and PositionDevice reads it through dev.PathLoss.
                    evd.SetBinding(TELLERAEstViewDeviceNew.PathLossProperty, new Binding { Source = evd.PathViewer2, Path = new PropertyPath(TELLERA_UI_PathView2.PathLossProperty) });

                    // Removing before adding keeps the path viewer on the canvas exactly once,
                    // because adding an element that already has a parent panel throws; any open
                    // path-loss widget is closed on each relink.
                    EstCanvas.Children.Remove(evd.PathViewer2);
                    if (evd.PathViewer2.PathLossWidget != null) {
                        evd.PathViewer2.PathLossWidget.CloseRequest();
                    }
                    EstCanvas.Children.Add(evd.PathViewer2);
                    
                    evd.econnector.StrokeScaleFactor = 2;
                    EstCanvas.Children.Add(evd.econnector);
                    // A z-index of -1 draws the connector under the devices.
                    Panel.SetZIndex(evd.econnector, -1);
                    evd.econnector.Initialise();
                }
            }
      
            // Remove-then-add moves the device to the end of Children, so it draws above its
            // connector and path viewer; returning the argument lets callers use this inside
            // Select.
            EstCanvas.Children.Remove(evd);
            EstCanvas.Children.Add(evd);
            return evd;
        }

        private void RebuildDeviceList()
        {
            // The existing views are disposed before any new ones are created.
            if (_EstimateViewDevices != null) {
                //Dispose of all devices
                foreach (TELLERAEstViewDeviceNew dev in _EstimateViewDevices)
                {
                    dev.Dispose();
                }
            }
            if (TheConfiguration != null) {
                // With scale-factor mode on, or with no devices in the configuration, this returns
                // before creating views.
                if (TheConfiguration.PlanViewSettings.SetScaleFactor)
                    return;
                if (TheConfiguration.AllDevicesCount == 0) return;
                _EstimateViewDevices.Clear();
                //Create devices
                _EstimateViewDevices = TheConfiguration.GetAllDevicesAndCIE(true).Select((dev => TELLERAEstViewDeviceNew.EstCreateFromDevice(this, EstCanvas, dev, EstDevice_OnOpen, EstDevice_OnSelect, EstDevice_OnEnter, EstDevice_OnExit, TheConfiguration.ViewSettings, TheConfigtype))).ToList();
                
                //Create Links
                var temp = _EstimateViewDevices.Select(dev => LinkEVD(dev)).ToList();
                // ToList on the line above makes LinkEVD run for every device at once; the list is
                // then refilled with the same instances, since LinkEVD returns its argument.
                _EstimateViewDevices.Clear();
                _EstimateViewDevices.AddRange(temp);

                foreach (var dev in _EstimateViewDevices) {
                    // Every rebuilt view is made movable.
                    dev.ViewSettings.CanMoveDevice = true;
                }

                PositionDevices();
            }
            else
                _EstimateViewDevices.Clear();
        }

        private void TheProject_onChangeEvent() {
        }

        public void DeviceEditorUpdatedCallback(TELLERABasicDevice OldDevice, TELLERABasicDevice NewDevice)
        {
            // Only the first view holding OldDevice is repointed, and every link is then rebuilt
            // from the devices' current parents.
            foreach (TELLERAEstViewDeviceNew pvd in Devices)
            {
                if (pvd.Device == OldDevice)
                {
                    pvd.Device = NewDevice;
                    break;
                }
            }
            RefreshLinks(false);
        }

        /// <summary>
        /// When ChangeY is true, y_initialised is cleared for each device's coordinate entry at its
        /// parent index before relinking; devices without a parent are not relinked.
        /// </summary>
        public void RefreshLinks(bool ChangeY) {
            foreach (TELLERAEstViewDeviceNew evd in _EstimateViewDevices)
            {
                if (ChangeY) {
                    var devindex = evd.Device.GetParentIndex();
                    evd.Device.EstCoords[devindex].y_initialised = false;
                }
                if (evd.Device.GetParentDevice() != null)
                    LinkEVD(evd);
            }
        }

        private TELLERAEstViewDeviceNew GetEVDFromDevice(TELLERABasicDevice Dev)
        {
            // Matches with IsEqualTo rather than by reference and returns the first match, or null
            // when there is none.
            var TheEVD = _EstimateViewDevices.Where(PlanViewDevice => PlanViewDevice.Device.IsEqualTo(Dev)).ToList();
            if (TheEVD.Count > 0)
                return TheEVD[0];
            return null;
        }

        private void EstDevice_OnOpen(TELLERAEstViewDeviceNew ClickedDevice) {
        }

        private void EstDevice_OnSelect(TELLERAEstViewDeviceNew ClickedDevice)
        {
            // Without Ctrl, a click selects only the clicked device; with either Ctrl key it
            // toggles that device and leaves the others as they are.
            if (!Keyboard.IsKeyDown(Key.LeftCtrl) && !Keyboard.IsKeyDown(Key.RightCtrl))
            {
                ClearAllSelectedDevices();
                ClickedDevice.Selected = true;
            }
            else
                ClickedDevice.Selected = !ClickedDevice.Selected;
        }
         
        private void EstDevice_OnEnter(TELLERAEstViewDeviceNew MouseDevice) {
            // Stores the hovered device in a static field and restarts the shared timer; removing
            // before adding leaves at most one Elapsed handler from this view however often the
            // pointer enters.
            _MouseDevice = MouseDevice;
            ToolTipTimer.Elapsed -= ToolTipTimer_Elapsed;
            ToolTipTimer.Elapsed += ToolTipTimer_Elapsed;
            // A 1000 ms hover delay; the handler disables the timer, so it fires once per entry.
            ToolTipTimer.Interval = 1000;
            ToolTipTimer.Enabled = true;
        }

        private void EstDevice_OnExit(TELLERAEstViewDeviceNew MouseDevice) {
            _MouseDevice = MouseDevice;
            // Stops a pending tooltip and closes any popup already shown.
            ToolTipTimer.Enabled = false;
            if (Form1.HelpPopup != null)
                Form1.HelpPopup.IsOpen = false;
        }

        private void ToolTipTimer_Elapsed(object sender, ElapsedEventArgs e) {
            // A System.Timers timer raises Elapsed on a thread-pool thread, so each popup below is
            // opened through Dispatcher.BeginInvoke rather than directly.
            ToolTipTimer.Enabled = false;
            if (_MouseDevice != null)
            {
                // Only a selected device gets a popup. The branches exclude each other: with the
                // status monitor on, a popup opens only if the device has faults, and the signal
                // and info popups are not tried.
                if (_MouseDevice.Selected && TheConfiguration.ViewSettings.ShowStatusMonitor)
                {
                    if (_MouseDevice.Device.FaultStatus != null && _MouseDevice.Device.FaultStatus.Count() > 0)
                    {
                        Dispatcher.BeginInvoke(new UpdatePopupDelegateE(_UpdatePopup), _MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Fault, TheConfigtype);
                    }
                }
                else if (_MouseDevice.Selected && TheConfiguration.ViewSettings.ShowSignalMonitor) {
                    if (_MouseDevice.Device.SignalStatus != null)
                        Dispatcher.BeginInvoke(new UpdatePopupDelegateE(_UpdatePopup), _MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Signal, TheConfigtype);
                }
                else if (_MouseDevice.Selected && Program.TELLERAMenu.Level2Items[(int)Program.TELLERAMenu.Current_Level2].ClickedEvent == MenuStructure.MenuEvents.ShowPlanView)
                {
                    // The info popup opens only while the current second-level menu item's event
                    // is ShowPlanView.
                    Dispatcher.BeginInvoke(new UpdatePopupDelegateE(_UpdatePopup), _MouseDevice, TELLERA_UI_PopupDialog.PopupDialogType.Info, TheConfigtype);
                }
            }
        }

        public void ClearAllSelectedDevices()
        {
            foreach (TELLERAEstViewDeviceNew pvd in Devices)
            {
                pvd.Selected = false;
            }
        }

        /// <summary>
        /// Position the DeviceList devices on the estimation workarea
        /// </summary>
        private void PositionDevices()
        {
            // Nothing is placed until the view has a size; the first SizeChanged starts a rebuild
            // that reaches here again.
            if (RenderSize.Height == 0 || RenderSize.Width == 0) return;
            // Position device at x= 10, y=10
            Point DevicePlacement = new Point(10,10);
            // Each parent-type device is placed, then its children beneath it, with Y growing by
            // each image height plus 6. With 40-high images and one parent with one child, they
            // land at Y 10 and 56 and the canvas is 102 + 50 = 152 high. A device that is neither
            // a parent type nor a child of one is not placed.
            foreach (var dev in _EstimateViewDevices) {
                if (dev.Device.IsAParentDeviceType) {
                    PositionDevice(dev, ref DevicePlacement);
                    // Children start at the X of MIN_LOSS on the scale; X is not reset afterwards,
                    // so later parents also receive this X when first placed.
                    DevicePlacement.X = Math.Round(PathLossSettings.SCALE_OFFSET_LOSS +  PathLossSettings.MIN_LOSS* PathLossSettings.SCALE_FACTOR_LOSS, 0);
                    //Loop through devices finding children
                    foreach (var dev2 in _EstimateViewDevices) {
                        if (!dev2.Device.IsAParentDeviceType && dev2.Device.GetParentDevice() == dev.Device) {
                            PositionDevice(dev2, ref DevicePlacement);
                        }
                    }
                }
            }
            // The canvas height follows the stacked devices plus 50.
            EstCanvas.Height = DevicePlacement.Y + 50;
            
        }
        private void PositionDevice(TELLERAEstViewDeviceNew dev, ref Point placement) {
            // placement is passed by ref, and this method advances its Y for the next device.
            Point TemporaryPosition = new Point(placement.X, placement.Y);
            var size = dev.DesiredSize;
            var parent = GetEVDFromDevice(dev.Device.GetParentDevice());
            // Unsubscribing here and subscribing again only for non-CIE devices keeps this view
            // subscribed at most once to the static OnPathLossChange event.
            TELLERAEstViewDeviceNew.OnPathLossChange -= SetXLoss;
            var devindex = dev.Device.GetParentIndex();
            // A placement of (0,0) marks this device's coordinates as uninitialised and places
            // nothing, leaving placement unchanged.
            if (TemporaryPosition.X == 0 && TemporaryPosition.Y == 0) {
                dev.Device.EstCoords[devindex].PointInitialized = false;
                dev.Device.EstCoords[devindex].x_initialised = false;
                dev.Device.EstCoords[devindex].y_initialised = false;
                return;
            }
            // The first placement stores the given X; on later placements the stored X is kept for
            // the anchor, while non-CIE devices move to their path-loss X.
            if (!dev.Device.EstCoords[devindex].x_initialised) {
                dev.Device.EstCoords[devindex].Xposition = TemporaryPosition.X;
                Canvas.SetLeft(dev, dev.Device.EstCoords[devindex].Xposition);
                dev.Device.EstCoords[devindex].x_initialised = true;
            }
            else {
                // LBAnchorPoint uses the previous Yposition, because Yposition is only updated
                // further down.
                dev.LBAnchorPoint = new Point(dev.Device.EstCoords[devindex].Xposition + PathLossSettings.DEVICE_OFFSET, dev.Device.EstCoords[devindex].Yposition);
                if (dev.Device.GetType() != typeof(CIE)) {
                    // Higher loss sits further left: with offset 100, factor 10, MAX_LOSS 100 and
                    // PathLoss 30, X is 100 + 70 * 10 = 800. Only the lower bound is clamped here;
                    // SetXLoss clamps both ends.
                    double Xpos = PathLossSettings.SCALE_OFFSET_LOSS + (PathLossSettings.MAX_LOSS - dev.PathLoss) * PathLossSettings.SCALE_FACTOR_LOSS;
                    if (Xpos < PathLossSettings.SCALE_OFFSET_LOSS)
                        Xpos = PathLossSettings.SCALE_OFFSET_LOSS;
                    Canvas.SetLeft(dev, Xpos);
                    TELLERAEstViewDeviceNew.OnPathLossChange += SetXLoss;
                }
                else
                    Canvas.SetLeft(dev, dev.Device.EstCoords[devindex].Xposition);
            }
            // Y always comes from placement, so a stored Y is overwritten on every positioning
            // pass.
            dev.Device.EstCoords[devindex].Yposition = TemporaryPosition.Y;
            Canvas.SetTop(dev, dev.Device.EstCoords[devindex].Yposition);
            dev.Device.EstCoords[devindex].y_initialised = true;
            // Advances by the device image height plus a gap of 6.
            placement.Y += dev.DeviceImage.Height + 6;
        }
        public void SetXLoss(TELLERAEstViewDeviceNew dev, double loss) {
            // Runs through OnPathLossChange when a device's loss changes and clamps to the scale:
            // with offset 100, factor 10 and MAX_LOSS 100, a loss of 120 gives -100 and is raised
            // to 100, and a loss of -10 gives 1200 and is lowered to 1100.
            double Xpos = PathLossSettings.SCALE_OFFSET_LOSS + ( PathLossSettings.MAX_LOSS - loss) * PathLossSettings.SCALE_FACTOR_LOSS;
            if (Xpos < PathLossSettings.SCALE_OFFSET_LOSS)
                Xpos = PathLossSettings.SCALE_OFFSET_LOSS;
            if (Xpos > PathLossSettings.SCALE_OFFSET_LOSS + PathLossSettings.MAX_LOSS * PathLossSettings.SCALE_FACTOR_LOSS)
                Xpos = PathLossSettings.SCALE_OFFSET_LOSS + PathLossSettings.MAX_LOSS * PathLossSettings.SCALE_FACTOR_LOSS;
            Canvas.SetLeft(dev, Xpos);
        }

        /// <summary>
        /// Handles when devices is added or removed from a DeviceList/parent RangeExtender, which changes the visibility, so we have to update links
        /// </summary>
        public void DeviceParentChanged() {
            // Rebuilds the views, then UpdateDeviceList removes them from the canvas and creates,
            // links and positions them again, so links follow the new parents.
            RebuildDeviceList();
            UpdateDeviceList();
        }

        /// <summary>
        /// Allow dragging to scroll the workarea
        /// </summary>
        public override void HandleAreaDrag(int X, int Y) {
            // Only Y is applied; the X argument is ignored and the horizontal offset stays
            // XOffset.
            YOffset += Y;
            EstCanvas.RenderTransform = new MatrixTransform(1, 0, 0, 1, XOffset, YOffset);
        }

        /// <summary>
        /// Allow dragging to scroll the workarea
        /// </summary>
        private void EstViewArea_ManipulationDelta(object sender, ManipulationDeltaEventArgs e) {
            var p = Mouse.GetPosition(EstViewArea);
            var scale = e.DeltaManipulation.Scale.X;
            if (Math.Abs(e.DeltaManipulation.Scale.Y) > Math.Abs(scale))
                scale = e.DeltaManipulation.Scale.Y;
            // The translation is truncated to whole units before scrolling, and marking the event
            // handled stops it from reaching parent elements.
            HandleAreaDrag((int)e.DeltaManipulation.Translation.X, (int)e.DeltaManipulation.Translation.Y);
            e.Handled = true;
        }

        /// <summary>
        /// Use this workarea as the manipulation container
        /// </summary>
        private void EstViewArea_ManipulationStarting(object sender, ManipulationStartingEventArgs e)
        {
            // Manipulation deltas are reported relative to this workarea.
            e.ManipulationContainer = this;
        }
    }
}
