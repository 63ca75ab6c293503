/*
 * Draws a scale ruler: a grid column whose pixel width (PixelFactor) stands for a real-world
 * length (ScaleFactor), shown on a label with the distance unit's description. Changes to either
 * dependency property run callbacks that set IsDefault to false, and the IsDefault callback paints
 * the border red with a warning tooltip or white with none. The PixelFactor setter also resizes
 * the column through SetScaleWidth, and both public setters raise change events for the host.
 * Pressing and moving either end handle, by mouse or by one tracked touch, starts a drag-and-drop
 * that carries the widget under a handle-specific format. OnGiveFeedback picks the cursor during
 * that drag, and when the widget is not read-only a press on the label opens a text box whose
 * value is checked when it loses focus or Return is pressed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for TELLERA_UI_ScaleWidget.xaml
    /// </summary>
    public partial class TELLERA_UI_ScaleWidget : UserControl
    {
        public bool CanEditMeters = false;
        /// <summary>
        /// Rendered into the custom drag cursor by OnGiveFeedback during a Move drag.
        /// </summary>
        public Image CursorImage;
        private readonly TELLERAPlanViewNew Owner;
        private double ScaleLeft;

        private Point StartPoint;
        private ModalDialog md;
        /// <summary>
        /// Hotspot of the custom drag cursor; the mouse drag handlers set it to (25,25) before each
        /// drag.
        /// </summary>
        private Point DragPoint;
        /// <summary>
        /// Cached drag cursor, built on the first Move feedback and reused until Handle_MouseUp
        /// disposes it.
        /// </summary>
        public Cursor customCursor = null;

        // Define a touch device at the user control level
        System.Windows.Input.TouchDevice LeftHandleTouchDevice;
        /// <summary>
        /// The touch that currently owns each handle. Only this touch may start a drag, and
        /// TouchLeave clears it so a later touch can take over.
        /// </summary>
        System.Windows.Input.TouchDevice RightHandleTouchDevice;
        /// <summary>
        /// Touch position relative to ScaleGrid, recorded when a handle is first touched.
        /// </summary>
        System.Windows.Point LeftLastPoint;
        System.Windows.Point RightLastPoint;

        public delegate void OnChangeScaleDelegate(double NewScale);
        /// <summary>
        /// Raised only by the ScaleFactor setter with a positive value, not when a binding changes
        /// the property directly.
        /// </summary>
        public event OnChangeScaleDelegate OnChangeScale;
        public delegate void OnChangePixelsDelegate(double NewPixels);
        /// <summary>
        /// Raised by the PixelFactor setter, which SetScaleWidth also goes through when the width
        /// differs.
        /// </summary>
        public event OnChangePixelsDelegate OnChangePixels;

        // DependencyProperty holding the ruler's length in distance units, allowing us to use it as a source for bindings:
        public static DependencyProperty ScaleFactorProperty = DependencyProperty.Register(
        name: "ScaleFactor",
        propertyType: typeof(double),
        ownerType: typeof(TELLERA_UI_ScaleWidget),
        typeMetadata: new FrameworkPropertyMetadata(
        defaultValue: 10.0,
        flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, // indicates that this property should be used as a source for bindings
        propertyChangedCallback: new PropertyChangedCallback(OnScaleChanged)));


        /// <summary>
        /// Width of the ruler column in pixels, default 100. Its change callback sets IsDefault to
        /// false.
        /// </summary>
        public static DependencyProperty PixelFactorProperty = DependencyProperty.Register(
        name: "PixelFactor",
        propertyType: typeof(double),
        ownerType: typeof(TELLERA_UI_ScaleWidget),
        typeMetadata: new FrameworkPropertyMetadata(
        defaultValue: 100.0,
        flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, // indicates that this property should be used as a source for bindings
        propertyChangedCallback: new PropertyChangedCallback(OnPixelsChanged)));

        /// <summary>
        /// True until the scale or pixel width first changes. WPF runs OnDefaultChanged only on a
        /// real change, so it repaints only when the value flips.
        /// </summary>
        public static DependencyProperty IsDefaultProperty = DependencyProperty.Register(
        name: "IsDefault",
        propertyType: typeof(bool),
        ownerType: typeof(TELLERA_UI_ScaleWidget),
        typeMetadata: new FrameworkPropertyMetadata(
        defaultValue: true,
        flags: FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, // indicates that this property should be used as a source for bindings
        propertyChangedCallback: new PropertyChangedCallback(OnDefaultChanged)));

        /// <summary>
        /// Gates editing: while true, Scale_MouseDown and Scale_DoubleClick return before showing
        /// the text box. The setter also updates the label's tooltip.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return _IsReadOnly;
            }
            set
            {
                _IsReadOnly = value;
                if (IsReadOnly)
                {
                    SetToolTip(Scale, "");
                }
                else
                {
                    SetToolTip(Scale, QuadeTo.Properties.Resources.ScaleToolTip_Scale);
                }
            }
        }

        private bool _IsReadOnly = true;

        /// <summary>
        /// The setter only stores the unit; the label shows the new Description the next time the
        /// scale changes or is edited.
        /// </summary>
        public CaldaTia.DistanceUnitsSetting DistanceUnit
        {
            get
            {
                return _DistanceUnit;
            }
            set
            {
                _DistanceUnit = value;
            }
        }

        private CaldaTia.DistanceUnitsSetting _DistanceUnit = new CaldaTia.DistanceUnitsSetting(Val: CaldaTia.DistanceUnits.Meters);

        /// <summary>
        /// Last size reported by ScaleWidget_SizeChanged.
        /// </summary>
        public Size TheScaleSize = new Size(width: 0, height: 0);

        public TELLERA_UI_ScaleWidget()
        {
            InitializeComponent();

            CursorImage = new System.Windows.Controls.Image()
            {
                Stretch = Stretch.Fill,
                Width = 25,
                Height = 25,
                Source = new System.Windows.Media.Imaging.BitmapImage(uriSource: new System.Uri(uriString: @"pack://application:,,,/graphics\Misc Icons\GrabHandle.png")),
                Visibility = Visibility.Visible
            };

            // With the default ScaleFactor of 10, the label reads "10 " followed by the unit's
            // description.
            Scale.Content = ScaleFactor.ToString() + " " + _DistanceUnit.Description;

            EditScale.IsVisibleChanged += EditScale_VisibleChanged;
            // Return is handled by EditScale_KeyDown as a commit, so it must not insert a newline.
            EditScale.AcceptsReturn = false;
            EditScale.AcceptsTab = false;

            SetToolTip(LeftHandle, QuadeTo.Properties.Resources.ScaleToolTip_Left);
            SetToolTip(RightHandle, QuadeTo.Properties.Resources.ScaleToolTip_Right);
            if (IsReadOnly)
            {
                SetToolTip(Scale, "");
            }
            else
            {
                SetToolTip(Scale, QuadeTo.Properties.Resources.ScaleToolTip_Scale);
            }
        }

        /// <summary>
        /// Same setup as the parameterless constructor, except it stores the parent and uses a
        /// 20x20 cursor image instead of 25x25.
        /// </summary>
        public TELLERA_UI_ScaleWidget(TELLERAPlanViewNew parent)
        {
            InitializeComponent();

            Owner = parent;

            CursorImage = new System.Windows.Controls.Image()
            {
                Stretch = Stretch.Fill,
                Width = 20,
                Height = 20,
                Source = new System.Windows.Media.Imaging.BitmapImage(uriSource: new System.Uri(uriString: @"pack://application:,,,/graphics\Misc Icons\GrabHandle.png")),
                Visibility = Visibility.Visible
            };

            Scale.Content = ScaleFactor.ToString() + " " + _DistanceUnit.Description;

            EditScale.IsVisibleChanged += EditScale_VisibleChanged;
            EditScale.AcceptsReturn = false;
            EditScale.AcceptsTab = false;

            SetToolTip(LeftHandle, QuadeTo.Properties.Resources.ScaleToolTip_Left);
            SetToolTip(RightHandle, QuadeTo.Properties.Resources.ScaleToolTip_Right);
            if (IsReadOnly)
            {
                SetToolTip(Scale, "");
            }
            else
            {
                SetToolTip(Scale, QuadeTo.Properties.Resources.ScaleToolTip_Scale);
            }
        }

        // Sets the width of where the scale ruler falls on the image
        public void SetScaleWidth(double size)
        {
            // Resizes the ruler column and syncs PixelFactor. Example: SetScaleWidth(200) with
            // PixelFactor 100 sets the column to 200, then assigns PixelFactor = 200. That setter
            // calls back here, where the values now match, so the loop stops and
            // OnChangePixels(200) fires once.
            GridLength X = new GridLength(pixels: size);
            ScaleColumn.Width = X;
            if (PixelFactor != size)
            {
                PixelFactor = size;
            }
        }
        public void SetScaleLeft(double where)
        {
            // Only stored; nothing in this class reads it.
            ScaleLeft = where;
        }

        public double ScaleFactor
        {
            get
            {
                return (double)GetValue(dp: ScaleFactorProperty);
            }
            set
            {
                // Zero and negative values are dropped silently: the property keeps its value and
                // no event fires.
                if (value > 0.0)
                {
                    SetValue(dp: ScaleFactorProperty, value: value);
                    if (OnChangeScale != null)
                    {
                        OnChangeScale(NewScale: value);
                    }
                }
            }
        }

        public double PixelFactor
        {
            get
            {
                return (double)GetValue(dp: PixelFactorProperty);
            }
            set
            {
                // SetValue runs before SetScaleWidth so that SetScaleWidth sees equal values and
                // does not assign the property again.
                SetValue(dp: PixelFactorProperty, value: value);
                SetScaleWidth(size: value);
                if (OnChangePixels != null)
                {
                    OnChangePixels(NewPixels: value);
                }
            }
        }

        public bool IsDefault
        {
            get
            {
                return (bool)GetValue(dp: IsDefaultProperty);
            }
            set
            {
                SetValue(dp: IsDefaultProperty, value: value);
            }
        }

        static void OnScaleChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Keeps the label in sync with ScaleFactor however it changed, including through a
            // two-way binding, and marks the ruler as no longer default.
            TELLERA_UI_ScaleWidget wid = (TELLERA_UI_ScaleWidget)obj;
            if (wid != null)
            {
                wid.IsDefault = false;
                wid.Scale.Content = wid.ScaleFactor.ToString() + " " + wid._DistanceUnit.Description;
            }
        }

        static void OnPixelsChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_ScaleWidget wid = (TELLERA_UI_ScaleWidget)obj;
            if (wid != null)
            {
                wid.IsDefault = false;
            }
        }

        static void OnDefaultChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            TELLERA_UI_ScaleWidget wid = (TELLERA_UI_ScaleWidget)obj;
            if (wid != null)
            {
                if (wid.IsDefault == true)
                {
                    // Red background with a warning tooltip flags a ruler still at its default
                    // scale.
                    wid.ShadyBorder.Background = System.Windows.Media.Brushes.Red;
                    wid.SetToolTip(wid.ShadyBorder, QuadeTo.Resources.MoreTextStrings.Scale_WarningMessage);

                }
                else
                {
                    wid.ShadyBorder.Background = System.Windows.Media.Brushes.White;
                    wid.ClearToolTip(wid.ShadyBorder);
                }
            }
        }


        private void EditScale_LostFocus(object sender, RoutedEventArgs e)
        {
            // Parsing uses the current culture. Example: "2.5" sets the scale. "0", "-3" or "abc"
            // each show the error dialog and reset the text to the current scale, so the text box
            // never keeps an invalid value.
            if ((double.TryParse(EditScale.Text, out double newVal)) && (newVal > 0.0))
            {
                ScaleFactor = newVal;
                // Needed when the entered value equals the current one, because WPF skips
                // OnScaleChanged when the value does not change.
                Scale.Content = ScaleFactor.ToString() + " " + _DistanceUnit.Description;
            }
            else
            {
                md = new ModalDialog(Message: "Scale factor cannot be zero or negative!", Header: "Scale Error");
                EditScale.Text = ScaleFactor.ToString();
            }
            // Hiding the editor triggers EditScale_VisibleChanged, which moves focus back to the
            // label.
            EditScale.Visibility = Visibility.Hidden;
            Scale.Visibility = Visibility.Visible;
        }

        private void EditScale_VisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // Focus is queued through the dispatcher so it is set after the visibility change
                // has been processed, not inside its notification.
                Dispatcher.BeginInvoke(method: new Action(() => { EditScale.Focus(); }));
            }
            else
            {
                Dispatcher.BeginInvoke(method: new Action(() => { Scale.Focus(); }));
            }
        }
        private void Grid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            StartPoint = e.GetPosition(relativeTo: null);
        }

        private void LeftHandle_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // DoDragDrop runs a modal drag loop and returns only after the drop or cancel. The
                // drop target reads "ScaleWidgetLeftHandle" to know which end moved and
                // "PosOffset" for the pointer offset.
                DataObject dataObject = new DataObject();
                DragPoint.X = 25;
                DragPoint.Y = 25;
                dataObject.SetData(format: "Object", data: this);
                dataObject.SetData(format: "ScaleWidgetLeftHandle", data: this);
                dataObject.SetData(format: "PosOffset", data: new Point(x: 21, y: 0));
                DragDrop.DoDragDrop(dragSource: this, data: dataObject, allowedEffects: DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        private void RightHandle_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Same as the left handle, but under the "ScaleWidgetRightHandle" format.
                DataObject dataObject = new DataObject();
                DragPoint.X = 25;
                DragPoint.Y = 25;
                dataObject.SetData(format: "Object", data: this);
                dataObject.SetData(format: "ScaleWidgetRightHandle", data: this);
                dataObject.SetData(format: "PosOffset", data: new Point(x: 21, y: 0));
                DragDrop.DoDragDrop(dragSource: this, data: dataObject, allowedEffects: DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        protected override void OnGiveFeedback(GiveFeedbackEventArgs e)
        {
            // Copy is tested first, so a target that accepts both Copy and Move gets the hand
            // cursor, not the custom one.
            if (e.Effects.HasFlag(DragDropEffects.Copy))
            {
                Mouse.SetCursor(cursor: Cursors.Hand);
            }
            else if (e.Effects.HasFlag(DragDropEffects.Move))
            {
                if (customCursor == null)
                    customCursor = CursorHelper.CreateCursor(uiElement: ((TELLERA_UI_ScaleWidget)e.Source).CursorImage, hotSpotX: DragPoint.X, hotSpotY: DragPoint.Y);
                if (customCursor != null)
                {
                    e.UseDefaultCursors = false;
                    Mouse.SetCursor(cursor: customCursor);
                }
            }
            else
                Mouse.SetCursor(cursor: Cursors.No);
            // Marking the event handled stops WPF from resetting the cursor just set.
            e.Handled = true;

        }

        private void Scale_DoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking the label opens the editor just as Scale_MouseDown does, and is
            // blocked the same way while read-only.
            if (IsReadOnly == true)
            {
                return;
            }

            Scale.Visibility = Visibility.Hidden;
            EditScale.Visibility = Visibility.Visible;
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (OnMouseEnter != null)
            {
                OnMouseEnter(TheScale: this);
            }
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (OnMouseExit != null)
            {
                OnMouseExit(TheScale: this);
            }
        }

        private void EditScale_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Commits through the same path as losing focus. Passing null for the event
                // arguments is fine because that handler never reads them.
                EditScale_LostFocus(sender: sender, e: null);
            }
        }

        public void SetToolTip(object obj, string m)
        {
            // Wraps the message into lines and attaches it as a styled tooltip. A null or empty
            // message returns without touching the existing tooltip.
            ToolTip tt = new ToolTip()
            {
                Background = System.Windows.Media.Brushes.PaleGoldenrod,
                Foreground = System.Windows.Media.Brushes.Black,
                BorderBrush = System.Windows.Media.Brushes.Black
            };

            dynamic etrg = obj;
            if ((m != null) && (m != ""))
            {
                // Words are added to a line until it reaches 42 characters, so lines may run past
                // 42. Example: with nine-letter words, the line grows 10, 20, 30, 40, then 50
                // characters. The sixth word, seen at 50 (not under 42), starts a new line, so the
                // first line holds five words.
                string[] words = m.Split(' ');
                string FormattedMessage = "";
                string CurrLine = "";
                for (int i = 0; i < words.Length; i++)
                {
                    // Build the current line.
                    if (CurrLine.Length < 42)
                    {
                        CurrLine += words[i] + " ";
                    }
                    else
                    {
                        FormattedMessage += CurrLine + "\n";
                        CurrLine = words[i] + " ";
                    }

                    // Figure out if we're at the last word, then finish the message.
                    if ((words.Length) == (i + 1))
                    {
                        FormattedMessage += CurrLine;
                    }
                }
                tt.Content = FormattedMessage;
                try
                {
                    // Assigned through dynamic so any element with a ToolTip property works. A
                    // target without one throws at run time, and the catch swallows that error.
                    etrg.ToolTip = tt;
                }
                catch
                {
                    // Nothing to do but silent the error.
                }
            }
        }

        public void ClearToolTip(object obj)
        {
            dynamic etrg = obj;
            try
            {
                // Also uses a dynamic assignment, so targets without a ToolTip property are
                // ignored without error.
                etrg.ToolTip = null;
            }
            catch
            {
                // Nothing to do but silent the error.
            }
        }

        private void LeftHandle_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            //capture the touches, so that even if the touches moves away
            //from this control, this control will be able to continue 
            //to recieve its touch events
            //this enables this control to continue receiving touch
            //events for the particular touch until the finger is lifted off

            e.TouchDevice.Capture(element: LeftHandle);
            // Only the first touch is recorded. A second finger is still captured, but its moves
            // are ignored by TouchMove until the first touch leaves.
            if (LeftHandleTouchDevice == null)
            {
                LeftHandleTouchDevice = e.TouchDevice;
                //pretend as though the move just began
                LeftLastPoint = LeftHandleTouchDevice.GetTouchPoint(relativeTo: ScaleGrid).Position;
            }
            e.Handled = true;
        }

        private void LeftHandle_TouchMove(object sender, System.Windows.Input.TouchEventArgs e)
        {
            //Check if the current touch device is the same one,
            //because multiple devices can trigger this event.
            if (e.TouchDevice == LeftHandleTouchDevice)
            {
                // Touch drags use a (4,-25) offset, while mouse drags use (21,0), so the drop
                // target places the handle differently for touch and mouse input.
                DataObject dataObject = new DataObject();
                dataObject.SetData(format: "Object", data: this);
                dataObject.SetData(format: "ScaleWidgetLeftHandle", data: this);
                dataObject.SetData(format: "PosOffset", data: new Point(x: 4, y: -25));
                DragDrop.DoDragDrop(dragSource: this, data: dataObject, allowedEffects: DragDropEffects.Copy | DragDropEffects.Move);
                e.Handled = true;
            }

        }

        private void LeftHandle_TouchLeave(object sender, System.Windows.Input.TouchEventArgs e)
        {
            //If this control lost the touch, then clear the associated
            //touch device variable;
            if (e.TouchDevice == LeftHandleTouchDevice)
            {
                // Frees the handle so the next TouchDown can claim it.
                LeftHandleTouchDevice = null;
            }
            e.Handled = true;
        }

        private void RightHandle_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
            //capture the touches, so that even if the touches moves away
            //from this control, this control will be able to continue 
            //to recieve its touch events
            //this enables this control to continue receiving touch
            //events for the particular touch until the finger is lifted off

            e.TouchDevice.Capture(element: RightHandle);
            // Same single-touch ownership rule as the left handle.
            if (RightHandleTouchDevice == null)
            {
                RightHandleTouchDevice = e.TouchDevice;
                //pretend as though the move just began
                RightLastPoint = RightHandleTouchDevice.GetTouchPoint(relativeTo: ScaleGrid).Position;
            }
            e.Handled = true;
        }

        private void RightHandle_TouchMove(object sender, System.Windows.Input.TouchEventArgs e)
        {
            //Check if the current touch device is the same one,
            //because multiple devices can trigger this event.
            if (e.TouchDevice == RightHandleTouchDevice)
            {
                // Carries the same data as the left-handle touch drag, but under the right-handle
                // format.
                DataObject dataObject = new DataObject();
                dataObject.SetData(format: "Object", data: this);
                dataObject.SetData(format: "ScaleWidgetRightHandle", data: this);
                dataObject.SetData(format: "PosOffset", data: new Point(x: 4, y: -25));
                DragDrop.DoDragDrop(dragSource: this, data: dataObject, allowedEffects: DragDropEffects.Copy | DragDropEffects.Move);
                e.Handled = true;
            }

        }

        private void RightHandle_TouchLeave(object sender, System.Windows.Input.TouchEventArgs e)
        {
            //If this control lost the touch, then clear the associated
            //touch device variable;
            if (e.TouchDevice == RightHandleTouchDevice)
            {
                RightHandleTouchDevice = null;
            }
            e.Handled = true;
        }

        public void Dispose(bool disposing)
        {
            // Unhooks the handler added in the constructors. The disposing argument is not read.
            EditScale.IsVisibleChanged -= EditScale_VisibleChanged;
        }

        private void Handle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (customCursor != null)
            {
                // Releases the cached drag cursor so the next Move drag builds a new one.
                customCursor.Dispose();
                customCursor = null;
            }
        }

        public delegate void ScaleWidgetMouseDelegate(TELLERA_UI_ScaleWidget TheScale);
        public event ScaleWidgetMouseDelegate OnMouseEnter;
        public event ScaleWidgetMouseDelegate OnMouseExit;

        private void LeftHandle_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void RightHandle_MouseEnter(object sender, MouseEventArgs e)
        {

        }

        private void ScaleWidget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Stored before the event fires, so handlers can read TheScaleSize as well as the
            // argument.
            TheScaleSize = e.NewSize;
            if (OnSizeChanged != null)
            {
                OnSizeChanged(NewSize: TheScaleSize);
            }
        }

        private void Scale_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A single press on the label opens the editor, so no double-click is needed to edit.
            if (IsReadOnly == true)
            {
                return;
            }

            Scale.Visibility = Visibility.Hidden;
            EditScale.Visibility = Visibility.Visible;
        }
        public delegate void ScaleWidgetSizeChangeDelegate(Size NewSize);
        public event ScaleWidgetSizeChangeDelegate OnSizeChanged;
    }
}
