/*
 * Builds a tree view item whose header is one horizontal row: a read-only 250-wide label text box,
 * a read-only combo box filling the rest of the width, and a 26-wide warning image shown only
 * while ShowWarning is true. ItemsSource, SelectedItem and SelectedIndex keep their own copy and
 * forward to the combo box, while Device and Defaults both become the combo box's DataContext. A
 * selection change is passed on as OnSelectionChanged and OnNodeChanged and marks the
 * configuration dirty. InitialiseGrid gives the combo box an item template: a three-column grid
 * with a check box and two text boxes bound to each item. It also hooks drop-down open and close
 * handlers, which show and hide the device's indicator entries, and the close handler raises both
 * events again. The width constructor must run before any member that reaches the combo box, text
 * box or image without a null check.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using Control = System.Windows.Controls.Control;
using ComboBox = System.Windows.Controls.ComboBox;
using TextBox = System.Windows.Controls.TextBox;

namespace QuadeTo.UIComponents.WPF
{
    public class DropDownTreeViewItem : TreeViewItem
    {
        #region Declarations & Init
        /// <summary>
        /// Header row; its Width is the full width passed to the constructor, and the combo box
        /// width is derived from it.
        /// </summary>
        private readonly StackPanel stack = new StackPanel();
        private DropShadowEffect _dropshadow;
        private readonly TextBlock _textBlock = new TextBlock();
        private TextBox _prop;
        private ComboBox _ValueComboBox;
        private Image _ImageWarning;
        /// <summary>
        /// Only stored and read back in this class, like State; starts true.
        /// </summary>
        private bool _docompare = true;
        private DiffState _state;
        /// <summary>
        /// These three fields back getters that return the last value assigned through the
        /// property, not the combo box's live selection after the user picks something.
        /// </summary>
        private System.Collections.IEnumerable _ItemsSource;
        private object _SelectedItem;
        private int _SelectedIndex;
        /// <summary>
        /// Optional; when null, selection changes are still raised as events but no dirty flag is
        /// set.
        /// </summary>
        private Configuration   _TheConfig;
        private string          _ParentNodeName;
        /// <summary>
        /// Device and Defaults both write the combo box's DataContext, so whichever is set last
        /// wins.
        /// </summary>
        private CaldaTia.TELLERABasicDevice _device;
        private CaldaTia.DefaultSettings _defaults;
        private bool _ShowWarning;
        private string _WarningText;

        /// <summary>
        /// Raised with the combo box and the real arguments on a selection change, and with the
        /// combo box and null arguments when the drop-down closes, so handlers must accept a null
        /// e.
        /// </summary>
        public event SelectionChangedEventHandler OnSelectionChanged;
        public delegate void OnNodeChangedDelegate(object sender, String parentname, String nodename);
        public event OnNodeChangedDelegate OnNodeChanged;
        
        /// <summary>
        /// Builds the header first so that _ValueComboBox exists before its SelectionChanged is
        /// hooked. The configuration is only kept for dirty flagging.
        /// </summary>
        public DropDownTreeViewItem(double _thewidth, Configuration _theconfig = null)
        {
            _dropshadow = new DropShadowEffect
            {
                BlurRadius = 25,
                Color = System.Windows.Media.Colors.Red,
                Opacity = 0.5
            };
            CreateDropDownTreeViewItemTemplate(_thewidth);
            _ValueComboBox.SelectionChanged += this.ValueComboBox_SelectionChanged;
            _TheConfig = _theconfig;
        }

        /// <summary>
        /// Creates no header controls, so only the null-checked setters (ItemsSource, SelectedItem,
        /// SelectedIndex) work on an item built this way. ShowWarning, ValueBackground, Device,
        /// Defaults and DataTag dereference fields that stay null and throw NullReferenceException.
        /// </summary>
        public DropDownTreeViewItem()
        {

        }

        public DropShadowEffect Dropshadow
        {
            get { return _dropshadow; }
            set { _dropshadow = value; }
        }

        public string Text
        {
            get { return _textBlock.Text; }
            set { _textBlock.Text = value; }
        }


        public TextBox Property
        {
            get { return _prop; }
            set { _prop = value; }
        }

        public DiffState State
        {
            get { return _state; }
            set { _state = value; }
        }

        public bool doCompare
        {
            get { return _docompare; }
            set { _docompare = value; }
        }

        public Brush ValueBackground
        {
            get { return _ValueComboBox.Background; }
            set { _ValueComboBox.Background = value; }
        }

        public String ParentNodeName
        {
            get { return _ParentNodeName; }
            set { _ParentNodeName = value; }
        }

        public CaldaTia.TELLERABasicDevice Device
        {
            get { return _device; }
            set
            {
                _device = value;
                _ValueComboBox.DataContext = value;
            }
        }
        /// <summary>
        /// The null check lets the value be stored on an item without a combo box. With a combo
        /// box, assigning it can fire SelectionChanged and so OnNodeChanged and the dirty flag.
        /// </summary>
        public System.Collections.IEnumerable ItemsSource
        {
            get { return _ItemsSource; }
            set { 
                _ItemsSource = value;
                if (_ValueComboBox != null)
                    _ValueComboBox.ItemsSource = value;
            }
        }
        public object SelectedItem
        {
            get { return _SelectedItem; }
            set { 
                _SelectedItem = value;
                if (_ValueComboBox != null)
                    _ValueComboBox.SelectedItem = value;
            }
        }
        public int SelectedIndex
        {
            get { return _SelectedIndex; }
            set { 
                _SelectedIndex = value; 
                if (_ValueComboBox != null)
                    _ValueComboBox.SelectedIndex = value;
            }
        }

        /// <summary>
        /// The setter casts directly, so null is accepted but any object other than a Configuration
        /// throws InvalidCastException.
        /// </summary>
        public Object TheConfiguration
        {
            get { return _TheConfig; }
            set { _TheConfig = (Configuration)value; }
        }

        public Image ImageWarning
        {
            get { return _ImageWarning; }
            set { _ImageWarning = value; }
        }

        /// <summary>
        /// Changing the flag also resizes the combo box so the three controls still fill the row.
        /// Example: row 600 and label 250 give a combo box of 350 without the warning and 324 with
        /// it.
        /// </summary>
        public bool ShowWarning
        {
            get { return _ShowWarning; }
            set
            {
                _ShowWarning = value;
                ImageWarning.Visibility = _ShowWarning ? Visibility.Visible : Visibility.Collapsed;
                _ValueComboBox.Width = stack.Width - _prop.Width - (_ShowWarning ? 26 : 0); // this is more complicated as Prop can change its size
                // The tooltip is attached only when turning the warning on, using the text current
                // at that moment. Turning it off only collapses the image.
                if (_ShowWarning) SELTETIA.Helpers.RedToolTip(ImageWarning, _WarningText);
            }
        }

        /// <summary>
        /// Read only by the ShowWarning setter, so set it before ShowWarning becomes true; later
        /// changes do not reach an existing tooltip.
        /// </summary>
        public string WarningText
        {
            get { return _WarningText; }
            set { _WarningText = value; }
        }

        public CaldaTia.DefaultSettings Defaults
        {
            get { return _defaults; }
            set { 
                _defaults = value;
                this._ValueComboBox.DataContext = value;
            }
        }
 
        #endregion

        /// <summary>
        /// Lays out the header row in a fixed order: label, combo box, warning image. Because
        /// _ShowWarning is still false when the constructor calls this, the combo box takes all the
        /// space after the label. Example: width 500 gives 500 - 250 = 250, and the image starts
        /// collapsed.
        /// </summary>
        private void CreateDropDownTreeViewItemTemplate(double _maxWidth)
        {
            stack.Orientation = System.Windows.Controls.Orientation.Horizontal;
            stack.Width = _maxWidth;
            stack.Effect = null;
            _prop = new TextBox();
            _prop.Width = 250;
            _prop.Height = 26;
            _prop.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            _prop.FontSize = 12;
            _prop.VerticalAlignment = VerticalAlignment.Center;
            _prop.IsReadOnly = true;
            stack.Children.Add(_prop);

            _ValueComboBox = new ComboBox();
            _ValueComboBox.Width = _maxWidth - _prop.Width - (_ShowWarning ? 26 : 0);
            _ValueComboBox.Height = 26;
            _ValueComboBox.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            _ValueComboBox.FontSize = 12;
            _ValueComboBox.VerticalAlignment = VerticalAlignment.Center;
            _ValueComboBox.IsReadOnly = true;
            stack.Children.Add(_ValueComboBox);

            _ImageWarning = new System.Windows.Controls.Image();
            _ImageWarning.Width = 26;
            _ImageWarning.Height = 26;
            _ImageWarning.VerticalAlignment = VerticalAlignment.Center;
            _ImageWarning.HorizontalAlignment = HorizontalAlignment.Center;
            _ImageWarning.Source = new BitmapImage(new Uri(@"pack://application:,,,/Graphics\Misc Icons\EN54_ExclaimNew.png", UriKind.RelativeOrAbsolute));
            _ImageWarning.Visibility = _ShowWarning ? Visibility.Visible : Visibility.Collapsed;
            stack.Children.Add(_ImageWarning);
            
            // The whole row becomes the tree item's header, so the label and the value sit on the
            // same line as the node.
            this.Header = stack;
         }

        /// <summary>
        /// These three factories are null until InitialiseGrid runs, and each run replaces them
        /// with new ones.
        /// </summary>
        public FrameworkElementFactory cb;
        public FrameworkElementFactory tb;
        public FrameworkElementFactory tb2;

        /// <summary>
        /// Events are raised before the dirty flag is set, so handlers still see the
        /// configuration's earlier dirty state.
        /// </summary>
        private void ValueComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            OnSelectionChanged?.Invoke(sender, e);
            OnNodeChanged?.Invoke(sender, this.ParentNodeName, this.Name);
            if (_TheConfig != null)
                _TheConfig.SetDirtyFlag(true);
        }

        /// <summary>
        /// W1 and W2 are fixed pixel widths for the first two columns, and W3 is the star weight of
        /// the third. It does nothing if the combo box is missing or its Width or Height is not
        /// positive (a NaN width also fails the test). Each call adds the drop-down handlers again,
        /// so after two calls they run twice per open or close.
        /// </summary>
        public void InitialiseGrid(double W1, double W2, int W3)
        {
            if (_ValueComboBox != null && _ValueComboBox.Width > 0 && _ValueComboBox.Height > 0)
            {
                DataTemplate DropDataTemplate = new DataTemplate(typeof(Grid));
                FrameworkElementFactory gridFactory = new FrameworkElementFactory(typeof(Grid));
                FrameworkElementFactory col1 = new FrameworkElementFactory(typeof(ColumnDefinition));
                FrameworkElementFactory col2 = new FrameworkElementFactory(typeof(ColumnDefinition));
                FrameworkElementFactory col3 = new FrameworkElementFactory(typeof(ColumnDefinition));
                FrameworkElementFactory row1 = new FrameworkElementFactory(typeof(RowDefinition));
                col1.SetValue(ColumnDefinition.WidthProperty, new GridLength(W1));
                col2.SetValue(ColumnDefinition.WidthProperty, new GridLength(W2));
                col3.SetValue(ColumnDefinition.WidthProperty, new GridLength(W3, GridUnitType.Star));
                // The single row takes the combo box height, 26 as built, and the grid takes the
                // combo box's full width.
                row1.SetValue(RowDefinition.HeightProperty, new GridLength(_ValueComboBox.Height));
                gridFactory.SetValue(Grid.WidthProperty, _ValueComboBox.Width);
                gridFactory.SetValue(Grid.HeightProperty, _ValueComboBox.Height);
                gridFactory.AppendChild(col1);
                gridFactory.AppendChild(col2);
                gridFactory.AppendChild(col3);
                gridFactory.AppendChild(row1);

                cb = new FrameworkElementFactory(typeof(CheckBox));
                tb = new FrameworkElementFactory(typeof(TextBox));
                tb2 = new FrameworkElementFactory(typeof(TextBox));

                // The paths have no Source, so they resolve against each drop-down item, which is
                // the template's DataContext. IsChecked and Name are two-way, so edits in the
                // check box and data text box write back to the item.
                Binding IsEnabled_Binding = new Binding() { Path = new PropertyPath("IsEnabled", new object[] { }) };
                Binding IsChecked_Binding = new Binding() { Path = new PropertyPath("IsChecked", new object[] { }), Mode = BindingMode.TwoWay };
                Binding Name_Binding = new Binding() { Path = new PropertyPath("Name", new object[] { }), Mode = BindingMode.TwoWay };
                Binding Opacity_Binding = new Binding() { Path = new PropertyPath("Opacity", new object[] { }) };
                Binding Name2_Binding = new Binding() { Path = new PropertyPath("Name", new object[] { }) };
                // Visibility of the check box and data text box follows each item's IsVisible,
                // which the drop-down handlers set. The parameter text box follows the item's
                // separate NotVisible property instead.
                Binding Visible_Binding = new Binding() { Path = new PropertyPath("IsVisible", new object[] { }) };
                Binding NotVisible_Binding = new Binding() { Path = new PropertyPath("NotVisible", new object[] { }) };

                // checkbox
                cb.SetBinding(ToggleButton.IsCheckedProperty, IsChecked_Binding);
                cb.SetBinding(IsEnabledProperty, IsEnabled_Binding);
                cb.SetBinding(VisibilityProperty, Visible_Binding);

                // data textbox
                tb.SetBinding(TextBox.TextProperty, Name_Binding);
                tb.SetBinding(OpacityProperty, Opacity_Binding);
                tb.SetBinding(VisibilityProperty, Visible_Binding);

                // parameter textbox
                tb2.SetBinding(TextBox.TextProperty, Name2_Binding);
                tb2.SetBinding(OpacityProperty, Opacity_Binding);
                tb2.SetBinding(VisibilityProperty, NotVisible_Binding);

                // checkbox
                cb.SetValue(Grid.ColumnProperty, (int)0);
                cb.SetValue(Grid.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                cb.SetValue(Grid.VerticalAlignmentProperty, VerticalAlignment.Center);

                // data textbox
                tb.SetValue(Grid.ColumnProperty, (int)2);
                // The text boxes are 5 taller than the 26 row (31), centred vertically in it.
                tb.SetValue(Grid.HeightProperty, _ValueComboBox.Height + 5d);
                tb.SetValue(Grid.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                tb.SetValue(Grid.VerticalAlignmentProperty, VerticalAlignment.Center);
                tb.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                tb.SetValue(Control.FontWeightProperty, FontWeights.Normal);
                tb.SetValue(Control.BackgroundProperty, new SolidColorBrush(Colors.Transparent));
                tb.SetValue(Control.BorderThicknessProperty, new Thickness(0));

                // parameter textbox
                tb2.SetValue(Grid.ColumnProperty, (int)0);
                tb2.SetValue(Grid.ColumnSpanProperty, (int)3);
                tb2.SetValue(Grid.HeightProperty, _ValueComboBox.Height + 5d);
                // The parameter text box spans all three columns and is 25 narrower than the combo
                // box. Example: a 350 combo box gives 325.
                tb2.SetValue(Grid.WidthProperty, _ValueComboBox.Width - 25);
                tb2.SetValue(Grid.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                tb2.SetValue(Grid.VerticalAlignmentProperty, VerticalAlignment.Center);
                tb2.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                tb2.SetValue(Control.FontWeightProperty, FontWeights.Normal);
                tb2.SetValue(Control.BackgroundProperty, new SolidColorBrush(Colors.Transparent));
                tb2.SetValue(Control.BorderThicknessProperty, new Thickness(0));

                // Grid draws later children on top, so the check box and data text box appear over
                // the parameter text box where they overlap.
                gridFactory.AppendChild(tb2);
                gridFactory.AppendChild(cb);
                gridFactory.AppendChild(tb);
                DropDataTemplate.VisualTree = gridFactory;
                _ValueComboBox.DropDownClosed += _ValueComboBox_DropDownClosed;
                _ValueComboBox.DropDownOpened += _ValueComboBox_DropDownOpened;
                _ValueComboBox.ItemTemplate = DropDataTemplate;
            }
        }

        /// <summary>
        /// Reads the collection's current item. If it is indicator data, every entry in the
        /// matching list on Device is made visible; other types do nothing. Device must then be a
        /// RemoteIndicator: another type throws InvalidCastException, and a null Device throws
        /// NullReferenceException.
        /// </summary>
        private void _ValueComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox oComboBox = sender as ComboBox;
            if (oComboBox != null)
            {
                CaldaTia.RIMIndicatorData rimIndicatorData = oComboBox.Items.CurrentItem as CaldaTia.RIMIndicatorData;
                if (rimIndicatorData != null)
                {
                    switch (rimIndicatorData.Type)
                    {
                        case CaldaTia.RIMIndicatorData.RIMIndicationType.Zone_Type:
                            // Make all Zone-types visible
                            foreach (CaldaTia.RIMIndicatorData rim in ((CaldaTia.RemoteIndicator)this.Device).RIMZonesList)
                            {
                                rim.IsVisible = Visibility.Visible;
                            }
                            break;
                        case CaldaTia.RIMIndicatorData.RIMIndicationType.Addr_Type:
                            // Make all Address-types visible
                            foreach (CaldaTia.RIMIndicatorData rim in ((CaldaTia.RemoteIndicator)this.Device).RIMAddressesList)
                            {
                                rim.IsVisible = Visibility.Visible;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the open handler, setting the entries to Hidden, which keeps their layout space,
        /// unlike Collapsed.
        /// </summary>
        private void _ValueComboBox_DropDownClosed(object sender, EventArgs e)
        {
            
            ComboBox oComboBox = sender as ComboBox;
            if (oComboBox != null)
            {
                CaldaTia.RIMIndicatorData rimIndicatorData = oComboBox.Items.CurrentItem as CaldaTia.RIMIndicatorData;
                if (rimIndicatorData != null)
                {
                    switch (rimIndicatorData.Type)
                    {
                        case CaldaTia.RIMIndicatorData.RIMIndicationType.Zone_Type:
                            // Hide all Zone-types
                            foreach (CaldaTia.RIMIndicatorData rim in ((CaldaTia.RemoteIndicator)this.Device).RIMZonesList)
                            {
                                rim.IsVisible = Visibility.Hidden;
                            }
                            break;
                        case CaldaTia.RIMIndicatorData.RIMIndicationType.Addr_Type:
                            // Hide all Address-types
                            foreach (CaldaTia.RIMIndicatorData rim in ((CaldaTia.RemoteIndicator)this.Device).RIMAddressesList)
                            {
                                rim.IsVisible = Visibility.Hidden;
                            }
                            break;
                    }
                }
            }
            // Both events fire on every close, even when the selection did not change or the items
            // are not indicator data. OnSelectionChanged gets null arguments here.
            OnSelectionChanged?.Invoke(this._ValueComboBox, null);
            OnNodeChanged?.Invoke(this._ValueComboBox, this._ParentNodeName, this.Name);
        }

        /// <summary>
        /// Stores a string in the combo box's Tag. The getter casts directly, so an unset Tag comes
        /// back as null.
        /// </summary>
        public string DataTag
        {
            get { return (string)this._ValueComboBox.Tag; }
            set { this._ValueComboBox.Tag = value; }
        }

    }
    
}
