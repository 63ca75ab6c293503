/*
 * Wraps three labelled combo boxes in one user control, and adds a second-slot variant that lists
 * tickable indicator items with a one-line summary of what is ticked. Each dependency property has
 * a change callback that copies the new value onto the named XAML elements (labels, combo boxes,
 * RIMText, NotInUse2/3), so data flows one way, from property to element. Making
 * ComboBox2RIMVisibility visible calls InitialiseGrid, which builds the checkbox item template and
 * hooks the drop-down open and close handlers. Closing a drop-down counts the ticked items in
 * ItemSource2, writes the RIMText summary, clears HasChanged and then fires the RIM callback.
 * UpdateRIMText rebuilds the same summary whenever a selection or the RIM visibility changes.
 */
using CaldaTia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace QuadeTo.UIComponents.WPF
{
    public partial class TripleComboBox : UserControl
    {
        /// <summary>
        /// Factories for the item template's CheckBox (cb), name TextBox (tb) and full-width
        /// TextBox (tb2); they stay null until InitialiseGrid passes its size check, and each such
        /// call replaces all three with new factories.
        /// </summary>
        public FrameworkElementFactory cb;
        public FrameworkElementFactory tb;
        public FrameworkElementFactory tb2;

        public TripleComboBox()
        {
            // Creates the named elements that every callback below writes to. WPF runs a
            // property-changed callback only when a value differs from the old one, so the
            // registered defaults are never copied onto the elements; the XAML's own initial
            // states stay in force until a property is first changed.
            InitializeComponent();
        }

        #region Label 1
        // Sets the label next to the first Combobox
        public string Label1Text
        {
            get { return (string)GetValue(Label1TextProperty); }
            set { SetValue(Label1TextProperty, value); }
        }

        /// <summary>
        /// Binds two-way by default, so a plain binding on Label1Text needs no explicit Mode.
        /// Setting the default "" again raises no callback.
        /// </summary>
        public static readonly DependencyProperty Label1TextProperty = DependencyProperty.Register("Label1Text", typeof(string),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnLabel1Changed)));

        private static void OnLabel1Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // The cast cannot fail here, because WPF only calls this callback for instances of the
            // owner type TripleComboBox; every callback below uses the same pattern.
            TripleComboBox cb = (TripleComboBox)sender;
            cb.Label1.Text = cb.Label1Text;
        }
        #endregion

        #region Label 2
        // Sets the label next to the second Combobox
        public string Label2Text
        {
            get { return (string)GetValue(Label2TextProperty); }
            set { SetValue(Label2TextProperty, value); }
        }

        public static readonly DependencyProperty Label2TextProperty = DependencyProperty.Register("Label2Text", typeof(string),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnLabel2Changed)));

        private static void OnLabel2Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Label2 and Label2RIM get the same text, so whichever of the two second-slot variants
            // is visible shows the same caption.
            cb.Label2.Text = cb.Label2Text;
            cb.Label2RIM.Text = cb.Label2Text;
        }
        #endregion

        #region Label 3
        // Sets the label next to the third Combobox
        public string Label3Text
        {
            get { return (string)GetValue(Label3TextProperty); }
            set { SetValue(Label3TextProperty, value); }
        }

        public static readonly DependencyProperty Label3TextProperty = DependencyProperty.Register("Label3Text", typeof(string),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(OnLabel3Changed)));

        private static void OnLabel3Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            cb.Label3.Text = cb.Label3Text;
        }
        #endregion

        #region COMBO BOX 1 PROPERTIES **********************
        // Sets/unsets the first Combobox
        public Visibility ComboBox1Visibility
        {
            get { return (Visibility)GetValue(ComboBox1VisibilityProperty); }
            set { SetValue(ComboBox1VisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Visible. The callback hides or shows the combo box and its label together,
        /// so Collapsed removes both from layout.
        /// </summary>
        public static readonly DependencyProperty ComboBox1VisibilityProperty = DependencyProperty.Register("ComboBox1Visibility", typeof(Visibility),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(Visibility.Visible, new PropertyChangedCallback(ComboBox1VisibilityChanged)));

        private static void ComboBox1VisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            cb.ComboBox1.Visibility = cb.ComboBox1Visibility;
            cb.Label1.Visibility = cb.ComboBox1Visibility;
        }

        // Sets the DataContext for the first Combobox
        public TELLERABasicDevice ComboBoxDataContext
        {
            get { return (TELLERABasicDevice)GetValue(ComboBoxDataContextProperty); }
            set { SetValue(ComboBoxDataContextProperty, value); }
        }

        /// <summary>
        /// Only ComboBox1 receives this object as its DataContext. The same object is also read by
        /// UpdateRIMText, which clears ticks when it is a RemoteIndicator.
        /// </summary>
        public static readonly DependencyProperty ComboBoxDataContextProperty = DependencyProperty.Register("ComboBoxDataContext", typeof(TELLERABasicDevice),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ComboBox1DataContextChanged)));

        private static void ComboBox1DataContextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            cb.ComboBox1.DataContext = cb.ComboBoxDataContext;
        }

        // Sets the ItemsSource assigned to the first Combobox
        public IEnumerable ItemSource1
        {
            get { return (IEnumerable)GetValue(ComboBox1ItemSourceProperty); }
            set { SetValue(ComboBox1ItemSourceProperty, value); }
        }

        public static readonly DependencyProperty ComboBox1ItemSourceProperty = DependencyProperty.Register("ComboBox1ItemSource", typeof(IEnumerable),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", new PropertyChangedCallback(ComboBox1ItemSourceChanged)));

        private static void ComboBox1ItemSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Replaces the items outright, and a null value clears the list. The registered name
            // is ComboBox1ItemSource, not the CLR name ItemSource1.
            cb.ComboBox1.ItemsSource = cb.ItemSource1;
        }

        // Gets the SelectedItem from the first Combobox
        public object SelectedItem1
        {
            get { return GetValue(ComboBox1SelectedItemProperty); }
            set 
            { 
                SetValue(ComboBox1SelectedItemProperty, value); 
            }
        }

        /// <summary>
        /// The default is "" rather than null, and the property binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty ComboBox1SelectedItemProperty = DependencyProperty.Register("ComboBox1SelectedItem", typeof(object),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ComboBox1SelectedItemChanged)));

        private static void ComboBox1SelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Pushes the value into ComboBox1 only; nothing in this class copies ComboBox1's own
            // selection back into this property.
            cb.ComboBox1.SelectedItem= cb.SelectedItem1;
            // ComboBox1's DataContext comes from ComboBoxDataContext, so this is true when that
            // property holds a RemoteIndicator; the RIMText summary is then rebuilt after each
            // selection change.
            if (cb.ComboBox1.DataContext is RemoteIndicator)
            {
                cb.UpdateRIMText();
            }
        }

        // Callback for the first Combobox
        private SelectionChangedEventHandler Combobox1OnSelectionChanged
        {
            // The CLR wrapper is private while the DependencyProperty field is public, so outside
            // code supplies the handler by binding or by calling SetValue on
            // ComboBox1OnSelectionChangedProperty.
            get { return (SelectionChangedEventHandler)GetValue(ComboBox1OnSelectionChangedProperty); }
            set { SetValue(ComboBox1OnSelectionChangedProperty, value); }
        }

        public static readonly DependencyProperty ComboBox1OnSelectionChangedProperty = DependencyProperty.Register("ComboBox1OnSelectionChanged", typeof(SelectionChangedEventHandler),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(cb1OnselectionChanged)));

        private static void cb1OnselectionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Each new non-null handler is added next to those already attached, and all of them
            // run on every selection change. Setting null adds nothing and leaves earlier handlers
            // in place.
            if (cb.Combobox1OnSelectionChanged != null)
            {
                cb.ComboBox1.SelectionChanged += cb.Combobox1OnSelectionChanged;
            }
        }

        // Callback for the first Combobox
        private SelectionChangedEventHandler Combobox1CallbackHandler
        {
            get { return (SelectionChangedEventHandler)GetValue(ComboBox1CallbackProperty); }
            set { SetValue(ComboBox1CallbackProperty, value); }
        }

        /// <summary>
        /// A second handler slot for the same ComboBox1.SelectionChanged event; handlers from both
        /// slots run, in the order they were attached.
        /// </summary>
        public static readonly DependencyProperty ComboBox1CallbackProperty = DependencyProperty.Register("ComboBox1Callback", typeof(SelectionChangedEventHandler),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(cb1CallbackChanged)));

        private static void cb1CallbackChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb.Combobox1CallbackHandler != null)
            {
                cb.ComboBox1.SelectionChanged += cb.Combobox1CallbackHandler;
            }
        }
        #endregion


        #region COMBO BOX 2 PROPERTIES **********************
        // Sets/unsets the second Combobox
        public Visibility ComboBox2Visibility
        {
            get { return (Visibility)GetValue(ComboBox2VisibilityProperty); }
            set { SetValue(ComboBox2VisibilityProperty, value); }
        }

        public static readonly DependencyProperty ComboBox2VisibilityProperty = DependencyProperty.Register("ComboBox2Visibility", typeof(Visibility),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(Visibility.Visible, new PropertyChangedCallback(ComboBox2VisibilityChanged)));

        private static void ComboBox2VisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            cb.ComboBox2.Visibility = cb.ComboBox2Visibility;
            // ComboBox2 and Label2 are toggled as a pair. ComboBox2RIM and Label2RIM keep their
            // own visibility through ComboBox2RIMVisibility.
            cb.Label2.Visibility = cb.ComboBox2Visibility;
        }

        // Sets the DataContext for the second Combobox
        public TELLERABasicDevice ComboBox2DataContext
        {
            get { return (TELLERABasicDevice)GetValue(ComboBox2DataContextProperty); }
            set { SetValue(ComboBox2DataContextProperty, value); }
        }

        public static readonly DependencyProperty ComboBox2DataContextProperty = DependencyProperty.Register("ComboBox2DataContext", typeof(TELLERABasicDevice),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ComboBox2DataContextChanged)));

        private static void ComboBox2DataContextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Both second-slot combo boxes share one DataContext, so switching between the plain
            // and RIM variants keeps the same bindings.
            cb.ComboBox2.DataContext = cb.ComboBox2DataContext;
            cb.ComboBox2RIM.DataContext = cb.ComboBox2DataContext;
        }

        // Sets the ItemsSource assigned to the second Combobox
        public IEnumerable ItemSource2
        {
            get { return (IEnumerable)GetValue(ComboBox2ItemSourceProperty); }
            set { SetValue(ComboBox2ItemSourceProperty, value); }
        }

        public static readonly DependencyProperty ComboBox2ItemSourceProperty = DependencyProperty.Register("ComboBox2ItemSource", typeof(IEnumerable),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", new PropertyChangedCallback(ComboBox2ItemSourceChanged)));

        private static void ComboBox2ItemSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Both variants show the same collection. TheComboBox_DropDownClosed and UpdateRIMText
            // cast every element of ItemSource2 to RIMIndicatorData, so the collection must hold
            // only that type whenever those methods run.
            cb.ComboBox2.ItemsSource = cb.ItemSource2;
            cb.ComboBox2RIM.ItemsSource = cb.ItemSource2;
        }

        // Gets the SelectedItem from the second Combobox
        public object SelectedItem2
        {
            get { return GetValue(ComboBox2SelectedItemProperty); }
            set { SetValue(ComboBox2SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty ComboBox2SelectedItemProperty = DependencyProperty.Register("ComboBox2SelectedItem", typeof(object),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ComboBox2SelectedItemChanged)));

        private static void ComboBox2SelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Selection goes to both variants, so the hidden one stays in step with the visible
            // one.
            cb.ComboBox2.SelectedItem = cb.SelectedItem2;
            cb.ComboBox2RIM.SelectedItem = cb.SelectedItem2;
        }

        // Callback for the second Combobox
        private SelectionChangedEventHandler Combobox2OnSelectionChanged
        {
            get { return (SelectionChangedEventHandler)GetValue(ComboBox2OnSelectionChangedProperty); }
            set { SetValue(ComboBox2OnSelectionChangedProperty, value); }
        }

        public static readonly DependencyProperty ComboBox2OnSelectionChangedProperty = DependencyProperty.Register("ComboBox2OnSelectionChanged", typeof(SelectionChangedEventHandler),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ComboBox2OnselectionChanged)));

        private static void ComboBox2OnselectionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb.Combobox2OnSelectionChanged != null)
            {
                // This slot attaches the handler to both second-slot combo boxes, whereas
                // ComboBox2Callback attaches only to ComboBox2.
                cb.ComboBox2.SelectionChanged += cb.Combobox2OnSelectionChanged;
                cb.ComboBox2RIM.SelectionChanged += cb.Combobox2OnSelectionChanged;
            }
        }

        // Callback for the second Combobox
        private SelectionChangedEventHandler Combobox2CallbackHandler
        {
            get { return (SelectionChangedEventHandler)GetValue(ComboBox2CallbackProperty); }
            set { SetValue(ComboBox2CallbackProperty, value); }
        }

        public static readonly DependencyProperty ComboBox2CallbackProperty = DependencyProperty.Register("ComboBox2Callback", typeof(SelectionChangedEventHandler),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(cb2CallbackChanged)));

        private static void cb2CallbackChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb.Combobox2CallbackHandler != null)
            {
                // Only the plain ComboBox2 is wired here; changes made through ComboBox2RIM are
                // reported by ComboBox2RIMCallback instead.
                cb.ComboBox2.SelectionChanged += cb.Combobox2CallbackHandler;
            }
        }

        #region ONLY used by the RemoteIndicator class
        public Visibility ComboBox2RIMVisibility
        {
            get { return (Visibility)GetValue(ComboBox2RIMVisibilityProperty); }
            set { SetValue(ComboBox2RIMVisibilityProperty, value); }
        }

        /// <summary>
        /// Defaults to Hidden, so the RIM variant stays off until this property is set to Visible.
        /// </summary>
        public static readonly DependencyProperty ComboBox2RIMVisibilityProperty = DependencyProperty.Register("ComboBox2RIMVisibility", typeof(Visibility),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(Visibility.Hidden, new PropertyChangedCallback(ComboBox2RIMVisibilityChanged)));

        private static void ComboBox2RIMVisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            cb.ComboBox2RIM.Visibility = cb.ComboBox2RIMVisibility;
            cb.Label2RIM.Visibility = cb.ComboBox2RIMVisibility;

            // The template is built only on a change to Visible. If that happens before
            // ComboBox2RIM has been laid out, its ActualWidth and ActualHeight are 0,
            // InitialiseGrid builds nothing and no drop-down handlers are attached; the summary
            // text is still refreshed.
            if (cb.ComboBox2RIM.Visibility == System.Windows.Visibility.Visible)
            {
                // Columns are 20 and 2 pixels, and the third is a star column of weight 125. As
                // the only star column, it takes all the remaining width whatever its weight: for
                // a 200-pixel combo box the grid is 325 wide, so it gets 303.
                cb.InitialiseGrid(20, 2, 125);
                cb.UpdateRIMText();
            }
        }

        /// <summary>
        /// Beyond SelectionChanged, TheComboBox_DropDownClosed calls this handler directly with the
        /// RemoteIndicator as sender and null event args, so the handler must accept null for e.
        /// </summary>
        private SelectionChangedEventHandler Combobox2RIMCallbackHandler
        {
            get { return (SelectionChangedEventHandler)GetValue(ComboBox2RIMCallbackProperty); }
            set { SetValue(ComboBox2RIMCallbackProperty, value); }
        }

        public static readonly DependencyProperty ComboBox2RIMCallbackProperty = DependencyProperty.Register("ComboBox2RIMCallback", typeof(SelectionChangedEventHandler),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(cb2RIMCallbackChanged)));

        private static void cb2RIMCallbackChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb.Combobox2RIMCallbackHandler != null)
            {
                // Same accumulation rule as the other handler slots: a new non-null value is
                // added, earlier ones stay attached.
                cb.ComboBox2RIM.SelectionChanged += cb.Combobox2RIMCallbackHandler;
            }
        }
        #endregion
        #endregion

        #region COMBO BOX 3 PROPERTIES **********************
        // Sets/unsets the third Combobox
        public Visibility ComboBox3Visibility
        {
            get { return (Visibility)GetValue(ComboBox3VisibilityProperty); }
            set { SetValue(ComboBox3VisibilityProperty, value); }
        }

        public static readonly DependencyProperty ComboBox3VisibilityProperty = DependencyProperty.Register("ComboBox3Visibility", typeof(Visibility),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(Visibility.Visible, new PropertyChangedCallback(ComboBox3VisibilityChanged)));

        private static void ComboBox3VisibilityChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            cb.ComboBox3.Visibility = cb.ComboBox3Visibility;
            cb.Label3.Visibility = cb.ComboBox3Visibility;
        }

        // Sets the DataContext for the third Combobox
        public TELLERABasicDevice ComboBox3DataContext
        {
            get { return (TELLERABasicDevice)GetValue(ComboBox3DataContextProperty); }
            set { SetValue(ComboBox3DataContextProperty, value); }
        }

        public static readonly DependencyProperty ComboBox3DataContextProperty = DependencyProperty.Register("ComboBox3DataContext", typeof(TELLERABasicDevice),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(ComboBox3DataContextChanged)));

        private static void ComboBox3DataContextChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            cb.ComboBox3.DataContext = cb.ComboBox3DataContext;
        }

        // Sets the ItemsSource assigned to the third Combobox
        public IEnumerable ItemSource3
        {
            get { return (IEnumerable)GetValue(ComboBox3ItemSourceProperty); }
            set { SetValue(ComboBox3ItemSourceProperty, value); }
        }

        public static readonly DependencyProperty ComboBox3ItemSourceProperty = DependencyProperty.Register("ComboBox3ItemSource", typeof(IEnumerable),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", new PropertyChangedCallback(ComboBox3ItemSourceChanged)));

        private static void ComboBox3ItemSourceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb != null)
            {
                cb.ComboBox3.ItemsSource = cb.ItemSource3;
            }
        }

        // Gets the SelectedItem from the third Combobox
        public object SelectedItem3
        {
            get { return GetValue(ComboBox3SelectedItemProperty); }
            set { SetValue(ComboBox3SelectedItemProperty, value); }
        }

        public static readonly DependencyProperty ComboBox3SelectedItemProperty = DependencyProperty.Register("ComboBox3SelectedItem", typeof(object),
            typeof(TripleComboBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(ComboBox3SelectedItemChanged)));

        private static void ComboBox3SelectedItemChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb != null)
            {
                cb.ComboBox3.SelectedItem = cb.SelectedItem3;
            }
        }

        // Callback for the third Combobox
        private SelectionChangedEventHandler Combobox3OnSelectionChanged
        {
            get { return (SelectionChangedEventHandler)GetValue(ComboBox3OnSelectionChangedProperty); }
            set { SetValue(ComboBox3OnSelectionChangedProperty, value); }
        }

        public static readonly DependencyProperty ComboBox3OnSelectionChangedProperty = DependencyProperty.Register("ComboBox3OnSelectionChanged", typeof(SelectionChangedEventHandler),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(cb3OnselectionChanged)));

        private static void cb3OnselectionChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb.Combobox3OnSelectionChanged != null)
            {
                cb.ComboBox3.SelectionChanged += cb.Combobox3OnSelectionChanged;
            }
        }

        // Callback for the third Combobox
        private SelectionChangedEventHandler Combobox3CallbackHandler
        {
            get { return (SelectionChangedEventHandler)GetValue(ComboBox3CallbackProperty); }
            set { SetValue(ComboBox3CallbackProperty, value); }
        }

        public static readonly DependencyProperty ComboBox3CallbackProperty = DependencyProperty.Register("ComboBox3Callback", typeof(SelectionChangedEventHandler),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(cb3CallbackChanged)));

        private static void cb3CallbackChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            if (cb.Combobox3CallbackHandler != null)
            {
                cb.ComboBox3.SelectionChanged += cb.Combobox3CallbackHandler;
            }
        }
        #endregion

        #region NOT IN USE TEXTBOX PROPERTIES **************** 
        public Visibility NotInUse2Value
        {
            get { return (Visibility)GetValue(NotInUse2Property); }
            set { SetValue(NotInUse2Property, value); }
        }

        public static readonly DependencyProperty NotInUse2Property = DependencyProperty.Register("NotInUse2", typeof(Visibility),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(Visibility.Hidden, new PropertyChangedCallback(NotInUse2Changed)));

        private static void NotInUse2Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Drives the Visibility of the NotInUse2 element, which starts Hidden by default.
            cb.NotInUse2.Visibility = cb.NotInUse2Value;
        }

        public Visibility NotInUse3Value
        {
            get { return (Visibility)GetValue(NotInUse3Property); }
            set { SetValue(NotInUse3Property, value); }
        }

        public static readonly DependencyProperty NotInUse3Property = DependencyProperty.Register("NotInUse3", typeof(Visibility),
            typeof(TripleComboBox), new FrameworkPropertyMetadata(Visibility.Hidden, new PropertyChangedCallback(NotInUse3Changed)));

        private static void NotInUse3Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            TripleComboBox cb = (TripleComboBox)sender;
            // Same as NotInUse2Value, for the NotInUse3 element.
            cb.NotInUse3.Visibility = cb.NotInUse3Value;
        }
        #endregion

        /// <summary>
        /// Builds ComboBox2RIM's item template: a one-row grid holding a full-width name text box
        /// under a checkbox in column 0 and a name text box in column 2, with widths W1, W2 and W3
        /// (star). Precondition: ComboBox2RIM must already be laid out, because every size is taken
        /// from its ActualWidth and ActualHeight.
        /// </summary>
        public void InitialiseGrid(double W1, double W2, double W3)
        {
            if (ComboBox2RIM != null)
            {
                // A zero width or height means layout has not run yet. The method then returns
                // without a template or handlers, and a caller has to call it again later.
                if (ComboBox2RIM.ActualWidth > 0 && ComboBox2RIM.ActualHeight > 0)
                {
                    DataTemplate dataTemplate1 = new DataTemplate(typeof(Grid));

                    FrameworkElementFactory factory = new FrameworkElementFactory(typeof(Grid));
                    FrameworkElementFactory col1 = new FrameworkElementFactory(typeof(ColumnDefinition));
                    FrameworkElementFactory col2 = new FrameworkElementFactory(typeof(ColumnDefinition));
                    FrameworkElementFactory col3 = new FrameworkElementFactory(typeof(ColumnDefinition));

                    FrameworkElementFactory row1 = new FrameworkElementFactory(typeof(RowDefinition));

                    col1.SetValue(ColumnDefinition.WidthProperty, new GridLength(W1));
                    col2.SetValue(ColumnDefinition.WidthProperty, new GridLength(W2));
                    col3.SetValue(ColumnDefinition.WidthProperty, new GridLength(W3, GridUnitType.Star));

                    // The row and the grid both take the combo box's current height, so the
                    // template keeps that size even if the box is later resized.
                    row1.SetValue(RowDefinition.HeightProperty, new GridLength(ComboBox2RIM.ActualHeight));

                    // The grid is 125 pixels wider than the combo box. For a 200-pixel box the
                    // template is 325 wide, and the extra width lies past the combo box's right
                    // edge.
                    factory.SetValue(WidthProperty, ComboBox2RIM.ActualWidth + 125);
                    factory.SetValue(HeightProperty, ComboBox2RIM.ActualHeight);

                    factory.AppendChild(col1);
                    factory.AppendChild(col2);
                    factory.AppendChild(col3);
                    factory.AppendChild(row1);

                    cb = new FrameworkElementFactory(typeof(CheckBox));
                    tb = new FrameworkElementFactory(typeof(TextBox));
                    tb2 = new FrameworkElementFactory(typeof(TextBox));

                    // None of these bindings sets a Source, so each resolves against its generated
                    // item, the RIMIndicatorData in the list. The checkbox's IsEnabled and
                    // IsHitTestVisible both follow the item's IsEnabled, so a disabled item can
                    // neither change nor take clicks.
                    Binding visibilityBinding = new Binding()
                    {
                        Path = new PropertyPath("IsEnabled"),
                    };

                    Binding isenabledBinding = new Binding()
                    {
                        Path = new PropertyPath("IsEnabled")
                    };

                    // Two-way, so ticking a checkbox writes IsChecked back to the item;
                    // TheComboBox_DropDownClosed counts that flag to build the summary.
                    Binding checkedBinding = new Binding()
                    {
                        Path = new PropertyPath("IsChecked"),
                        Mode = BindingMode.TwoWay
                    };

                    Binding nameBinding = new Binding()
                    {
                        Path = new PropertyPath("Name"),
                        Mode = BindingMode.TwoWay
                    };

                    Binding visibleBinding = new Binding()
                    {
                        Path = new PropertyPath("Name")
                    };

                    // The item's IsVisible is set directly to Visibility values by the drop-down
                    // handlers, so it feeds UIElement.Visibility with no converter.
                    Binding indicatorVisibilityBinding = new Binding()
                    {
                        Path = new PropertyPath("IsVisible")
                    };

                    Binding indicatorNotVisibilityBinding = new Binding()
                    {
                        Path = new PropertyPath("NotVisible")
                    };

                    cb.SetValue(Grid.ColumnProperty, 0);
                    cb.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                    cb.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

                    // The checkbox and the column-2 name box both follow IsVisible. The drop-down
                    // handlers show them while the list is open and hide them when it closes.
                    cb.SetBinding(UIElement.VisibilityProperty, indicatorVisibilityBinding);
                    cb.SetBinding(CheckBox.IsCheckedProperty, checkedBinding);
                    cb.SetBinding(IsEnabledProperty, visibilityBinding);
                    cb.SetBinding(IsHitTestVisibleProperty, isenabledBinding);

                    tb.SetBinding(TextBox.TextProperty, nameBinding);
                    tb.SetBinding(UIElement.VisibilityProperty, indicatorVisibilityBinding);
                    tb.SetBinding(UIElement.IsEnabledProperty, visibilityBinding);

                    tb.SetValue(Grid.ColumnProperty, 2);
                    tb.SetValue(FrameworkElement.HeightProperty, ComboBox2RIM.ActualHeight + 5);
                    tb.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Stretch);
                    tb.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    tb.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                    tb.SetValue(Control.FontWeightProperty, FontWeights.Normal);
                    tb.SetValue(Control.BackgroundProperty, new SolidColorBrush(Colors.Transparent));
                    tb.SetValue(Control.BorderThicknessProperty, new Thickness(0));
                    // Hit testing is off, so the name cannot be edited by clicking even though its
                    // binding is two-way; clicks fall through to the row beneath.
                    tb.SetValue(IsHitTestVisibleProperty, false);

                    // tb2 follows the item's NotVisible instead of IsVisible and spans all three
                    // columns, so a full-width name can show where the checkbox and column-2 name
                    // otherwise sit.
                    tb2.SetBinding(UIElement.VisibilityProperty, indicatorNotVisibilityBinding);
                    tb2.SetBinding(TextBox.TextProperty, visibleBinding);
                    tb2.SetValue(Grid.ColumnProperty, 0);
                    tb2.SetValue(Grid.ColumnSpanProperty, 3);
                    tb2.SetValue(FrameworkElement.HeightProperty, ComboBox2RIM.ActualHeight + 5);
                    // Narrower than the combo box by 20 pixels, the width of the checkbox column:
                    // a 200-pixel box gives a 180-pixel text box.
                    tb2.SetValue(FrameworkElement.WidthProperty, ComboBox2RIM.ActualWidth - 20);
                    tb2.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                    tb2.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
                    tb2.SetValue(Control.VerticalContentAlignmentProperty, VerticalAlignment.Center);
                    tb2.SetValue(Control.FontWeightProperty, FontWeights.Normal);
                    tb2.SetValue(Control.BackgroundProperty, new SolidColorBrush(Colors.Transparent));
                    tb2.SetValue(Control.BorderThicknessProperty, new Thickness(0));
                    
                    // Grid children appended later are drawn on top, so tb2 goes in first and lies
                    // beneath the checkbox and the column-2 name box.
                    factory.AppendChild(tb2);
                    factory.AppendChild(cb);
                    factory.AppendChild(tb);

                    dataTemplate1.VisualTree = factory;

                    // ComboBox1's close also runs the summary logic; that handler then reads
                    // ComboBox1's DataContext but still counts the items in ItemSource2.
                    ComboBox1.DropDownClosed += TheComboBox_DropDownClosed;
                    ComboBox2RIM.DropDownClosed += TheComboBox_DropDownClosed;
                    ComboBox2RIM.DropDownOpened += TheComboBox_DropDownOpened;
                    ComboBox2RIM.ItemTemplate = dataTemplate1;
                }
            }
        }

        /// <summary>
        /// When the RIM list opens, shows the checkbox and name box of every item in the matching
        /// list. That list is chosen by the Type of the Items view's current item, which is the
        /// first item unless the current position is moved. It acts only when the DataContext is a
        /// DeviceEditorData whose Device is a RemoteIndicator; for any other context it does
        /// nothing.
        /// </summary>
        private void TheComboBox_DropDownOpened(object sender, EventArgs e)
        {
            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                if (cmb.DataContext is DeviceEditorData)
                {
                    DeviceEditorData ded = (DeviceEditorData)cmb.DataContext;
                    RemoteIndicator rim = ded.Device as RemoteIndicator;
                    if (rim == null) return;
                    if (cmb.Items.CurrentItem != null)
                    {
                        if (cmb.Items.CurrentItem is RIMIndicatorData)
                        {
                            RIMIndicatorData rid = (RIMIndicatorData)cmb.Items.CurrentItem;

                            // Any other Type value falls through the switch, so no item is shown.
                            switch (rid.Type)
                            {
                                // ZONES
                                case RIMIndicatorData.RIMIndicationType.Zone_Type:
                                    foreach (RIMIndicatorData r in rim.RIMZonesList)
                                    {
                                        r.IsVisible = System.Windows.Visibility.Visible;
                                    }
                                    break;

                                // ADDRESSES
                                case RIMIndicatorData.RIMIndicationType.Addr_Type:
                                    foreach (RIMIndicatorData r in rim.RIMAddressesList)
                                    {
                                        r.IsVisible = System.Windows.Visibility.Visible;
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reverses TheComboBox_DropDownOpened, then summarizes the ticks. It finds the
        /// RemoteIndicator in the DataContext, either directly or as a DeviceEditorData's Device,
        /// and hides the matching list's items. It then counts ticked items in ItemSource2 to set
        /// RIMText, and clears HasChanged. Example: three items, two ticked and one changed;
        /// RIMText shows RIM_Multi, HasChanged is cleared and the RIM callback fires once.
        /// </summary>
        private void TheComboBox_DropDownClosed(object sender, EventArgs e)
        {
            RemoteIndicator rim = null;
            int items_changed = 0;

            ComboBox cmb = sender as ComboBox;
            if (cmb != null)
            {
                if (cmb.DataContext is DeviceEditorData)
                {
                    DeviceEditorData ded = (DeviceEditorData)cmb.DataContext;
                    // This is an exact type match, so a subclass of RemoteIndicator held in Device
                    // leaves the method early. The direct-DataContext branch below uses is, which
                    // does accept subclasses.
                    if (ded.Device.GetType() == typeof(RemoteIndicator))
                    {
                        rim = (RemoteIndicator)ded.Device;
                    }
                    else { return; }
                }
                else if (cmb.DataContext is RemoteIndicator)
                {
                    rim = (RemoteIndicator)cmb.DataContext;
                }
                else { return; }

                if (cmb.Items.CurrentItem != null)
                {
                    if (cmb.Items.CurrentItem is RIMIndicatorData)
                    {
                        RIMIndicatorData rid = (RIMIndicatorData)cmb.Items.CurrentItem;

                        switch (rid.Type)
                        {
                            // ZONES
                            case RIMIndicatorData.RIMIndicationType.Zone_Type:
                                if (rim == null) return;
                                foreach (RIMIndicatorData r in rim.RIMZonesList)
                                {
                                    r.IsVisible = System.Windows.Visibility.Hidden;
                                }
                                break;

                            // ADDRESSES
                            case RIMIndicatorData.RIMIndicationType.Addr_Type:
                                if (rim == null) return;
                                foreach (RIMIndicatorData r in rim.RIMAddressesList)
                                {
                                    r.IsVisible = System.Windows.Visibility.Hidden;
                                }
                                break;
                        }
                    }
                }
                // Counts ItemSource2 whichever combo box closed. Cast throws InvalidCastException
                // on the first element that is not a RIMIndicatorData.
                if (ItemSource2 != null)
                {
                    IEnumerable<RIMIndicatorData> values = ItemSource2.Cast<RIMIndicatorData>();
                    int number_ticked = values.Cast<RIMIndicatorData>().Where(rid1 => rid1.IsChecked).ToList().Count();
                    items_changed = values.Cast<RIMIndicatorData>().Where(rid1 => rid1.HasChanged).ToList().Count();
                    // Zero ticks shows the RIM_None text, exactly one shows that item's Name, and
                    // two or more show RIM_Multi.
                    switch (number_ticked)
                    {
                        // TEXTBOX TELLING THE USER THERE IS NOTHING PUT IN THE INDICATOR
                        case 0:
                            RIMText.Text = Properties.Resources.RIM_None;
                            RIMText.Visibility = Visibility.Visible;
                            break;

                        // IF THERE IS A VALUE PRESET TO ONLY ONE, DISPLAY THE NAME 
                        case 1:
                            // The same IsChecked filter that gave a count of 1, so this normally
                            // returns that one ticked item.
                            RIMIndicatorData selected = values.Cast<RIMIndicatorData>().Where(rid1 => rid1.IsChecked).ToList().FirstOrDefault();
                            if (selected != null)
                            {
                                RIMText.Text = selected.Name;
                                RIMText.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                RIMText.Visibility = Visibility.Hidden;
                            }
                            break;

                        // IF MORE THAN ONE, SET TEXTBOX TO REPLACE WITH 'MULTI'
                        default:
                            RIMText.Text = Properties.Resources.RIM_Multi;
                            RIMText.Visibility = Visibility.Visible;
                            break;
                    }
                    // RESET HASCHANGED
                    if (items_changed > 0)
                    {
                        foreach (RIMIndicatorData r in values)
                        {
                            r.HasChanged = false;
                        }
                    }
                }
            }
            // The callback runs only after a close in which some item's HasChanged was set. It
            // receives the RemoteIndicator as sender and null args; with ItemSource2 null,
            // items_changed stays 0 and nothing fires.
            if (rim != null)
            {
                if (items_changed > 0) Combobox2RIMCallbackHandler?.Invoke(rim, null);
            }
        }

        /// <summary>
        /// Refreshes RIMText without a drop-down close, and fires no callback. First, if
        /// ComboBoxDataContext is a RemoteIndicator, a zero IndicatorZonal or IndicatorAddress
        /// value unticks every item in that list. The summary is then recounted from ItemSource2
        /// and overwrites the text set in that first step. Example: IndicatorZonal is 0 and
        /// ItemSource2 holds the zones; all zones are unticked, the count is 0 and RIM_None shows.
        /// If ItemSource2 is null, the RIM_None text from the first step remains.
        /// </summary>
        private void UpdateRIMText()
        {
            if (ComboBoxDataContext != null)
            {
                if (ComboBoxDataContext is RemoteIndicator)
                {
                    RemoteIndicator rim = (RemoteIndicator)ComboBoxDataContext;
                    // ZONES
                    if (rim.IndicatorZonal.Value == 0)
                    {
                        foreach (RIMIndicatorData r in rim.RIMZonesList)
                        {
                            r.IsChecked = false;
                        }
                        RIMText.Text = Properties.Resources.RIM_None;
                        RIMText.Visibility = Visibility.Visible;
                    }

                    // ADDRESSES
                    if (rim.IndicatorAddress.Value == 0)
                    {
                        foreach (RIMIndicatorData r in rim.RIMAddressesList)
                        {
                            r.IsChecked = false;
                        }
                        RIMText.Text = Properties.Resources.RIM_None;
                        RIMText.Visibility = Visibility.Visible;
                    }
                }
            }
            if (ItemSource2 != null)
            {
                IEnumerable<RIMIndicatorData> values = ItemSource2.Cast<RIMIndicatorData>();
                int number_ticked = values.Cast<RIMIndicatorData>().Where(rid => rid.IsChecked).ToList().Count();
                // Uses the same none, one or multi rule as TheComboBox_DropDownClosed but leaves
                // HasChanged untouched.
                switch (number_ticked)
                {
                    // TEXTBOX TELLING THE USER THERE IS NOTHING PUT IN THE INDICATOR
                    case 0:
                        RIMText.Text = Properties.Resources.RIM_None;
                        RIMText.Visibility = Visibility.Visible;
                        break;

                    // IF THERE IS A VALUE PRESET TO ONLY ONE, DISPLAY THE NAME 
                    case 1:
                        RIMIndicatorData selected = values.Cast<RIMIndicatorData>().Where(rid => rid.IsChecked).ToList().FirstOrDefault();
                        if (selected != null)
                        {
                            RIMText.Text = selected.Name;
                            RIMText.Visibility = Visibility.Visible;
                        }
                        else
                        {
                            RIMText.Visibility = Visibility.Hidden;
                        }
                        break;

                    // IF MORE THAN ONE, SET TEXTBOX TO REPLACE WITH 'MULTI'
                    default:
                        RIMText.Text = Properties.Resources.RIM_Multi;
                        RIMText.Visibility = Visibility.Visible;
                        break;
                }
            }
        }

        /// <summary>
        /// A click on the summary text opens the RIM drop-down.
        /// </summary>
        private void RIMText_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            ComboBox2RIM.IsDropDownOpen = true;
            // Marking the preview handled stops the tunnelling preview and the bubbling MouseDown
            // that follows from reaching ordinary handlers further along the route.
            e.Handled = true;
        }
    }
}
