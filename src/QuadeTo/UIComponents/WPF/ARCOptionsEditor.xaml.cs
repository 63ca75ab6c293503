/*
 * Shows a grid of alarm receiving centres and lets the user tick, for each one, the zone and point
 * formatting options stored on its ARC object. The constructor filters and sorts the ARC list from
 * the supplied ARCNames, builds the grid columns in code and binds them to that list. It then
 * opens a notification on the target Configuration. Each checkbox column writes back to its row's
 * object as soon as it is toggled. Both the OK button and the header bar's close button call
 * RequestCloseNotification on the Configuration before raising onOK or onCancel for the host to
 * react.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

using QuadeTo.Properties;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for ARCOptionsEditor.xaml
    /// </summary>
    public partial class ARCOptionsEditor : UserControl, IDisposable
    {
        /// <summary>
        /// Configuration whose open and close notifications frame the editor's lifetime; it is not
        /// read or changed directly here.
        /// </summary>
        private readonly Configuration TargetConfiguration;
        /// <summary>
        /// Source of the ARC list shown in the grid.
        /// </summary>
        private readonly ARCNames ValidARCNames;

        /// <summary>
        /// Raised after the OK button has closed the configuration notification; the host receives
        /// this editor as Sender.
        /// </summary>
        public delegate void OKDelegate(ARCOptionsEditor Sender);
        public event OKDelegate onOK;

        /// <summary>
        /// Raised after the header bar's close button has closed the configuration notification.
        /// </summary>
        public delegate void CancelDelegate(ARCOptionsEditor Sender);
        public event CancelDelegate onCancel;

        /// <summary>
        /// Height in device-independent units of every column header, so headers with wrapped text
        /// line up.
        /// </summary>
        private readonly double HeaderHeight = 52;
        /// <summary>
        /// Width given to each checkbox column's header; the nine option columns plus the 95-wide
        /// name column come to 95 + 9 × 67 = 698 units.
        /// </summary>
        private readonly double ColumnWidth = 67;

        #region " Constructor(s) and procedures "

        public ARCOptionsEditor(Configuration TargetConfiguration, ARCNames _ValidARCNames)
        {
            // Must run first, because HeaderBar and ARCOptionsGridView are created by the XAML and
            // are used below.
            InitializeComponent();
            this.TargetConfiguration = TargetConfiguration;

            ValidARCNames = _ValidARCNames;

            HeaderBar.OnClose += HeaderBar_OnClose;

            // Keeps only ARCs numbered 2 to 99 inclusive, so numbers 1 and 100 and above never
            // appear, and orders them by Sorting rather than by number; Cast throws if
            // AvailableARCs holds anything that is not an ARCType.
            var tmpARCs = (from arc in ValidARCNames.AvailableARCs.
                           Cast<ARCType>()
                           where arc.Number > 1 && arc.Number < 100
                           orderby arc.Sorting ascending
                           select arc).ToList<ARCType>();

            // Columns are built before ItemsSource is assigned, so rows are generated against the
            // final column set.
            SetupDeviceGrid(ARCOptionsGridView);
            ARCOptionsGridView.ItemsSource = tmpARCs;

            // Paired with the RequestCloseNotification calls in OkButton_Click and
            // HeaderBar_OnClose.
            TargetConfiguration.RequestOpenNotification(this, null, false);
        }

        private void SetupDeviceGrid(DataGrid TheDataGrid)
        {
            #region " Define various styles for TextBox and TextBlock controls used in the DataGrid "

            // IsHitTestVisible is false on the header, so clicking a header neither sorts nor
            // selects.
            Style TheHeaderStyle = new Style();
            TheHeaderStyle.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            TheHeaderStyle.Setters.Add(new Setter { Property = VerticalAlignmentProperty, Value = VerticalAlignment.Stretch });
            TheHeaderStyle.Setters.Add(new Setter { Property = HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
            TheHeaderStyle.Setters.Add(new Setter { Property = IsHitTestVisibleProperty, Value = false });
            TheHeaderStyle.Setters.Add(new Setter { Property = FontWeightProperty, Value = FontWeights.DemiBold });
            TheHeaderStyle.Setters.Add(new Setter { Property = FontSizeProperty, Value = 10.0 });

            Style TheElementStyle = new Style(typeof(TextBlock));
            TheElementStyle.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = HorizontalAlignment.Left });
            TheElementStyle.Setters.Add(new Setter { Property = VerticalAlignmentProperty, Value = VerticalAlignment.Center });
            TheElementStyle.Setters.Add(new Setter { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            Style TheCheckBoxElementStyle = new Style(typeof(TextBlock));
            TheCheckBoxElementStyle.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            TheCheckBoxElementStyle.Setters.Add(new Setter { Property = VerticalAlignmentProperty, Value = VerticalAlignment.Center });
            TheCheckBoxElementStyle.Setters.Add(new Setter { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            Style TheCheckBoxBoldElementStyle = new Style(typeof(TextBlock));
            TheCheckBoxBoldElementStyle.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            TheCheckBoxBoldElementStyle.Setters.Add(new Setter { Property = VerticalAlignmentProperty, Value = VerticalAlignment.Center });
            TheCheckBoxBoldElementStyle.Setters.Add(new Setter { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });
            TheCheckBoxBoldElementStyle.Setters.Add(new Setter { Property = FontWeightProperty, Value = FontWeights.Bold });
            TheCheckBoxBoldElementStyle.Setters.Add(new Setter { Property = FontSizeProperty, Value = 10.0 });

            Style TheCellStyle = new Style(typeof(DataGridCell));
            TheCellStyle.Setters.Add(new Setter { Property = IsHitTestVisibleProperty, Value = false });

            Style TheCheckBoxCellStyle = new Style(typeof(DataGridCell));
            TheCellStyle.Setters.Add(new Setter { Property = IsHitTestVisibleProperty, Value = true });
            #endregion

            #region "Construct the grid and columns"

            // With auto-generation off, only the columns added below appear, whatever properties
            // the ARC objects expose.
            TheDataGrid.AutoGenerateColumns = false;

            // Clears any existing columns, including ones declared in XAML, so a repeated setup
            // does not duplicate columns.
            while (TheDataGrid.Columns.Count > 0)
            {
                TheDataGrid.Columns.RemoveAt(0);
            }

            // The default one-way binding suits the read-only name column.
            var TheARCNameBinding = new Binding("Name");
            // TwoWay with PropertyChanged pushes each checkbox change into the row's ARC object
            // immediately, not when the cell loses focus; the other option bindings below follow
            // the same pattern.
            var TheSendZoneNumberBinding = new Binding("ARCSendZoneNumber")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            var TheLeadingZerosOnZonesBinding = new Binding("ARCLeadingZerosOnZoneNumber")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            var TheUse4DigitZoneNumberBinding = new Binding("ARCUse4DigitZoneNumber")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            var TheSendPointNumberBinding = new Binding("ARCSendPointNumber")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            var TheLeadingZerosOnPointsBinding = new Binding("ARCLeadingZerosOnPointNumber")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            var TheUse4DigitPointNumberBinding = new Binding("ARCUse4DigitPointNumber")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            var TheAsteriskAfterPointNumberBinding = new Binding("ARCAsteriskAfterPointNumber")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            var TheZoneTextBinding = new Binding("ARCSendZoneText")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            var TheDeviceTextBinding = new Binding("ARCSendDeviceText")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            // The header is a borderless, transparent TextBox so that long captions wrap within
            // HeaderHeight; the bold 10-point element style centres the name text.
            TheDataGrid.Columns.Add(new DataGridTextColumn
            {
                Header = new TextBox { Text = QuadeTo.Properties.Resources.Communications_ARCName, TextWrapping = TextWrapping.Wrap, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, Height = HeaderHeight, BorderThickness = new Thickness(0), Background = Brushes.Transparent },
                HeaderStyle = TheHeaderStyle,
                IsReadOnly = true,
                Binding = TheARCNameBinding,
                Width = new DataGridLength(95),
                CanUserSort = false,
                ElementStyle = TheCheckBoxBoldElementStyle
            });

            // Column order on screen follows the order of these Add calls, one checkbox column per
            // ARC option.
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCSendZoneName, TheSendZoneNumberBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCSendZoneZeros, TheLeadingZerosOnZonesBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCSendZone4Digits, TheUse4DigitZoneNumberBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCSendPointNumber, TheSendPointNumberBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCLeadingZerosOnPointNumber, TheLeadingZerosOnPointsBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCUse4DigitPointNumber, TheUse4DigitPointNumberBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCAsteriskAfterPointNumber, TheAsteriskAfterPointNumberBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCSendZoneText, TheZoneTextBinding));
            TheDataGrid.Columns.Add(NewCheckColumn(QuadeTo.Resources.MoreTextStrings.ARCSendDeviceText, TheDeviceTextBinding));

            #endregion
        }

        /// <summary>
        /// Builds a checkbox column whose header matches the name column's size and look, fixed at
        /// ColumnWidth wide and 10-point text.
        /// </summary>
        private DataGridTemplateColumn NewCheckColumn(string heading, Binding binding)
        {
            Style TheHeaderStyle = new Style();
            TheHeaderStyle.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            TheHeaderStyle.Setters.Add(new Setter { Property = VerticalAlignmentProperty, Value = VerticalAlignment.Stretch });
            TheHeaderStyle.Setters.Add(new Setter { Property = HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
            TheHeaderStyle.Setters.Add(new Setter { Property = IsHitTestVisibleProperty, Value = false });
            TheHeaderStyle.Setters.Add(new Setter { Property = FontWeightProperty, Value = FontWeights.DemiBold });

            var checkColumn = new DataGridTemplateColumn
            {
                Header = new TextBox
                {
                    Text = heading,
                    TextWrapping = TextWrapping.Wrap,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Height = HeaderHeight,
                    Width = ColumnWidth,
                    FontSize = 10,
                    BorderThickness = new Thickness(0),
                    Background = Brushes.Transparent
                },
                HeaderStyle = TheHeaderStyle
            };

            // The factory makes a fresh TELLERA_UI_CheckBox for every row. The binding therefore
            // resolves against that row's ARC object, and one Binding instance can serve all rows.
            var checkBoxFactory = new FrameworkElementFactory(typeof(TELLERA_UI_CheckBox));
            checkBoxFactory.SetBinding(TELLERA_UI_CheckBox.SetValueProperty, binding);

            // The template's visual tree is only the factory, so each cell holds just one checkbox
            // and no other decoration.
            var template = new DataTemplate { VisualTree = checkBoxFactory };

            checkColumn.CellTemplate = template;

            return checkColumn;
        }

        /// <summary>
        /// Clearing the selection on every change keeps the grid from ever showing selected cells;
        /// only the checkboxes respond to input.
        /// </summary>
        private void ARCOptionsGrid_SelectedCellsChanged(object sender, SelectedCellsChangedEventArgs e)
        {
            ARCOptionsGridView.UnselectAllCells();
        }

        private void ARCOptionsGrid_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void ARCOptionsGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _ = Keyboard.Modifiers;
        }

        private void ARCOptionsGrid_Loaded(object sender, RoutedEventArgs e)
        {
            // ContextIdle priority defers the cursor reset until pending higher-priority
            // dispatcher work, such as layout and rendering of the loaded grid, has run.
            _ = Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() => this.Cursor = Cursors.Arrow));
        }

        #region " IDisposable Support "
        /// <summary>
        /// Set on the first Dispose call, so later calls do nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// Only marks the instance as disposed; it releases nothing and leaves the HeaderBar
        /// subscription in place.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Tells the garbage collector not to run a finalizer for this instance.
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion

        #region " Event processors "

        /// <summary>
        /// Edits have already reached the ARC objects through the two-way bindings, so OK copies
        /// nothing; it closes the notification, then informs any onOK subscribers, and does nothing
        /// more if there are none.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            TargetConfiguration.RequestCloseNotification(null);
            onOK?.Invoke(this);
        }

        /// <summary>
        /// Takes the same close step as OK but raises onCancel; nothing here reverts edits already
        /// pushed through the bindings.
        /// </summary>
        private void HeaderBar_OnClose()
        {
            TargetConfiguration.RequestCloseNotification(null);
            onCancel?.Invoke(this);
        }

        #endregion

    }
}
