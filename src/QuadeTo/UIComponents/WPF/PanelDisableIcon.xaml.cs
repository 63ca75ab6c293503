/*
 * Shows a text label beside an optional image, driven by four dependency properties whose change
 * callbacks all lead into UpdateView. The constructor builds the XAML tree and renders the
 * defaults once. After that, each property change re-renders the whole view rather than only the
 * part that changed. A header row gets bold text, and a null or empty icon path hides the image.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Interaction logic for PanelDisableIcon.xaml
    /// </summary>
    public partial class PanelDisableIcon : UserControl
    {
        public PanelDisableIcon()
        {
            // InitializeComponent must run first, because UpdateView writes to theDescription and
            // DeviceImage, which are named elements it creates.
            InitializeComponent();
            // Change callbacks fire only when a value changes, so without this call the defaults
            // ("Hello World" and no icon) would never be shown.
            UpdateView();
        }

        /// <summary>
        /// BindsTwoWayByDefault makes any binding without an explicit Mode two-way, so edits made
        /// through the control flow back to the bound source.
        /// </summary>
        public static readonly DependencyProperty DescriptionProperty =
            DependencyProperty.Register(
                nameof(Description),
                typeof(string),
                typeof(PanelDisableIcon),
                new FrameworkPropertyMetadata("Hello World",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged1)
            );

        public static readonly DependencyProperty IconPathProperty =
            DependencyProperty.Register(
                nameof(IconPath),
                typeof(string),
                typeof(PanelDisableIcon),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged)
            );

        /// <summary>
        /// A change to RowHeight also triggers a full UpdateView, although UpdateView itself never
        /// reads it.
        /// </summary>
        public static readonly DependencyProperty RowHeightProperty =
            DependencyProperty.Register(
                nameof(RowHeight),
                typeof(int),
                typeof(PanelDisableIcon),
                new FrameworkPropertyMetadata(21,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged)
            );

        public static readonly DependencyProperty IsHeaderProperty =
            DependencyProperty.Register(
                nameof(IsHeader),
                typeof(bool),
                typeof(PanelDisableIcon),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged)
            );

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }

        public string IconPath
        {
            get => (string)GetValue(IconPathProperty);
            set => SetValue(IconPathProperty, value);
        }

        public int RowHeight
        {
            get => (int)GetValue(RowHeightProperty);
            set => SetValue(RowHeightProperty, value);
        }

        public bool IsHeader
        {
            get => (bool)GetValue(IsHeaderProperty);
            set => SetValue(IsHeaderProperty, value);
        }
        
        /// <summary>
        /// Behaves the same as OnValueChanged, and the cast holds because these properties are
        /// registered only on PanelDisableIcon.
        /// </summary>
        static void OnValueChanged1(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((PanelDisableIcon)obj).UpdateView();
        }

        static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            ((PanelDisableIcon)obj).UpdateView();
        }

        /// <summary>
        /// Every visual part is set from the current property values, so repeated calls with
        /// unchanged values give the same result.
        /// </summary>
        public void UpdateView()
        {
            theDescription.Text = Description;

            if (IsHeader)
            {
                theDescription.FontWeight = FontWeights.Bold;
            }
            else
            {
                theDescription.FontWeight = FontWeights.Normal;
            }

            if (IconPath != null && IconPath != "")
            {
                // Both absolute and relative URIs are accepted; relative ones resolve against
                // the application base. A new BitmapImage is built on every update.
                DeviceImage.Source            = new BitmapImage(new Uri(IconPath, UriKind.RelativeOrAbsolute));
                DeviceImage.Visibility        = Visibility.Visible;
            }
            else
            {
                // Hidden, unlike Collapsed, keeps the image's layout space reserved while it is
                // invisible.
                DeviceImage.Visibility = Visibility.Hidden;
            }
        }
    }
}
