using System;
using System.Windows;
using System.Windows.Media.Imaging;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// This component is a user control which can have an image and label defined externally.
    /// It animates and highlights itself when hovered and can click on the whole element to 
    /// trigger other behaviours.  Used in the home screen as a device control, but could be 
    /// used elsewhere if needed.
    /// </summary>
    public partial class LockedControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// This is the image to display.  Gets updated when setting the ImageSource property.
        /// </summary>
        private BitmapImage _TheImage = null;
        /// <summary>
        /// Setting this directly does not change what is displayed. Only OnChanged copies it into
        /// DevicesLockedImage.
        /// </summary>
        public BitmapImage TheImage { get { return _TheImage; } set { _TheImage = value; } }
        /// <summary>
        /// The constructor for this class.  Initializes all components.
        /// </summary>
        public LockedControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The property for defining what to make as the backgrounds image.
        /// </summary>
        public static DependencyProperty ImageSourceProperty
           = DependencyProperty.Register("ImageSource", typeof(string), typeof(LockedControl),
               new FrameworkPropertyMetadata("", new PropertyChangedCallback(LockedControl.OnChanged)));
        /// <summary>
        /// The getter and setter for the ImageSource property.
        /// </summary>
        public string ImageSource
        {
            get { return (string)GetValue(ImageSourceProperty); }
            set { SetValue(ImageSourceProperty, value); }
        }
        /// <summary>
        /// Property for defining what string the text of the background component should have.
        /// </summary>
        public static DependencyProperty TextProperty
            = DependencyProperty.Register("Text", typeof(string), typeof(LockedControl),
                new FrameworkPropertyMetadata("", new PropertyChangedCallback(LockedControl.OnChanged)));
        /// <summary>
        /// Getter and setter for the Text property.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// The event that is triggered when the control is clicked.
        /// </summary>
        public event OnMouseClickedDelegate Click;
        /// <summary>
        /// Delegate for when mouse events are triggered.
        /// </summary>
        /// <param name="sender">The control that triggered the event.</param>
        /// <param name="e">Routed event arguements.</param>
        public delegate void OnMouseClickedDelegate(object sender, RoutedEventArgs e);
        /// <summary>
        /// Function which is triggered when the ImageSource or Text property is altered.  Updates
        /// the displayed image and text.
        /// </summary>
        /// <param name="obj">The item that triggered the event.</param>
        /// <param name="e">Event paramaters.</param>
        private static void OnChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // Shared by ImageSource and Text, so a change to either re-applies both. The cast
            // holds because both properties are registered with LockedControl as owner.
            LockedControl TheObj = (LockedControl)obj;
            // An empty or null source leaves the previously shown image in place rather than
            // clearing it.
            if (!string.IsNullOrEmpty(TheObj.ImageSource))
            {
                // The Uri(string) constructor needs an absolute URI. A relative path throws
                // UriFormatException here, from whichever property setter triggered the change.
                TheObj.TheImage = new BitmapImage(new Uri(TheObj.ImageSource));
                TheObj.DevicesLockedImage.Source = TheObj.TheImage;
            }
            TheObj.DevicesLockedText.Text = TheObj.Text;
        }
        /// <summary>
        /// Triggers actions for when a touch in the background area is started.
        /// </summary>
        /// <param name="sender">The component that generated the event.</param>
        /// <param name="e">The arguements attached to event triggers.</param>
        private void Grid_TouchDown(object sender, System.Windows.Input.TouchEventArgs e)
        {
        }
        /// <summary>
        /// Triggers actions for when a touch in background is stopped.
        /// </summary>
        /// <param name="sender">The component that generated the event.</param>
        /// <param name="e">The arguements attached to event triggers.</param>
        private void Grid_TouchUp(object sender, System.Windows.Input.TouchEventArgs e)
        { 
        }
        /// <summary>
        /// Tracks whether the mouse was pressed on this control before being released.
        /// </summary>
        bool button_down = false;
        /// <summary>
        /// Checks to see if the mouse was pressed on this control, then 
        /// invokes the click event.
        /// </summary>
        /// <param name="sender">The component that triggered the event.</param>
        /// <param name="e">The arguements attached to event triggers.</param>
        private void MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A click needs both press and release on the Border. A release whose press started
            // elsewhere only resets the flag.
            if (button_down)
            {
                if (Click != null)
                {
                    // The sender passed on is the Border that owns the handler, not this
                    // LockedControl, and the args carry the MouseUp routed event.
                    Click(sender, new RoutedEventArgs(e.RoutedEvent));
                }
            }
            button_down = false;
        }

        private void MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Any mouse button arms the click, since the button is not checked here or in MouseUp.
            button_down = true;
        }
    }
}
