/*
 * A drag-and-drop target control that shows a bin image with an open-bin hover image, and plays
 * one storyboard when a drag enters and another when it leaves. SetVisibility changes visibility
 * by queueing the update on the control's dispatcher.
 */
namespace QuadeTo.UIComponents.WPF
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using System.Windows.Media.Imaging;

    public partial class TELLERA_UI_RecycleBin
    {
        public TELLERA_UI_RecycleBin()
        {
            this.InitializeComponent();

            // The images load from application pack URIs after InitializeComponent has created the
            // named image elements they are assigned to.
            this.BackgroundImage.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Start Buttons\\empty_startbutton1.png" ) );
            this.HoverOverlay.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Dustbin2_open.png" ) );
            this.Icon.Source = new BitmapImage( new Uri( "pack://application:,,,/Graphics\\Misc Icons\\Dustbin2.png" ) );
        }

        private void BackgroundImage_Drop( object sender, DragEventArgs e )
        {
        }

        private void BackgroundImage_DragEnter( object sender, DragEventArgs e )
        {
            // FindResource searches this element's resource scope and throws if the key is absent.
            var storyboard = this.FindResource( "Storyboard1" ) as System.Windows.Media.Animation.Storyboard;
            storyboard.Begin();
        }

        private void BackgroundImage_DragLeave( object sender, DragEventArgs e )
        {
            var storyboard = this.FindResource( "Storyboard2" ) as System.Windows.Media.Animation.Storyboard;
            storyboard.Begin();
        }

        public delegate void UpdateVisibilityDelegate( Visibility Visible );

        public void SetVisibility( Visibility Visible )
        {
            // BeginInvoke queues UpdateVisibility on the dispatcher's thread and returns at once.
            // The change therefore takes effect later, and the method can be called from another
            // thread.
            this.Dispatcher.BeginInvoke( new UpdateVisibilityDelegate( this.UpdateVisibility ), Visible );
        }

        private void UpdateVisibility( Visibility Visible )
        {
            this.Visibility = Visible;
        }
    }
}
