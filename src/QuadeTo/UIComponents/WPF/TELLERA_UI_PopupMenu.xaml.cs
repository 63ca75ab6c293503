/*
 * Presents a popup menu of five image buttons whose clicks are matched by position to a
 * caller-supplied array of menu items, plus a separate Button1 that reports Cancel. The
 * parameterised constructor stores the item array and the selection callback, and gives all five
 * buttons the same background, overlay and hover images. A click on telleraButtonN calls
 * MenuSelection with N minus one. MenuSelection checks the callback, the array and the index
 * before passing on the item's ClickedEvent and the index. ButtonsToShow and GetButton let the
 * owner choose how many buttons appear and reach a button by the same zero-based index.
 */
namespace QuadeTo.UIComponents.WPF
{
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using static TELLERA_UI_TabbedMenu;

    public partial class TELLERA_UI_PopupMenu : UserControl
    {
        /// <summary>
        /// Receives the chosen item's ClickedEvent together with its zero-based position in the
        /// item array.
        /// </summary>
        public delegate void MenuClickDelegate( MenuStructure.MenuEvents MenuEvent, int Index );

        /// <summary>
        /// Values are numbered explicitly from 0 to 8, and this control's own code only ever
        /// assigns None and Cancel to ButtonResult.
        /// </summary>
        public enum DialogResultValue
        {
            None = 0,
            OK = 1,
            Cancel = 2,
            Abort = 3,
            Retry = 4,
            Ignore = 5,
            Yes = 6,
            No = 7,
            Close = 8
        }


        /// <summary>
        /// Starts at None and becomes Cancel once Button1 is clicked. Because it is a public field,
        /// the owner can read or reset it directly.
        /// </summary>
        public DialogResultValue ButtonResult = DialogResultValue.None;

        /// <summary>
        /// Holds the caller's array by reference, so later changes to its elements are seen by
        /// MenuSelection. The parameterless constructor leaves it null, which makes every menu
        /// button click do nothing.
        /// </summary>
        [SuppressMessage( "Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "m_MenuItems" )]
        private readonly MenuStructure.TELLERAMenuItem[] _MenuItems;

        public event ResultDelegate OnClick;

        /// <summary>
        /// Set from the constructor's OnSelect argument; while it is null, clicks on the menu
        /// buttons are ignored.
        /// </summary>
        public event MenuClickDelegate PopupMenuSelect;

        public TELLERA_UI_PopupMenu()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Item 0 belongs to telleraButton1 and item 4 to telleraButton5. Items beyond the fifth can
        /// never be selected.
        /// </summary>
        public TELLERA_UI_PopupMenu( MenuStructure.TELLERAMenuItem[] MenuItems, MenuClickDelegate OnSelect, MessageBoxButtons Buttons,
                                 ResultDelegate On_Click = null, bool AutoShow = true )
        {
            this.InitializeComponent();
            this._MenuItems = MenuItems;
            this.PopupMenuSelect = OnSelect;

            // Each button gets the same four image assignments, with the base image used both as
            // ButtonImage and as the background source, and each GetImage call is made separately.
            this.telleraButton1.ButtonImage = Img_Button2.GetImage();
            this.telleraButton1.BackgroundImage.Source = Img_Button2.GetImage();
            this.telleraButton1.Overlay1.Source = Img_Button2_overlay1.GetImage();
            this.telleraButton1.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            this.telleraButton2.ButtonImage = Img_Button2.GetImage();
            this.telleraButton2.BackgroundImage.Source = Img_Button2.GetImage();
            this.telleraButton2.Overlay1.Source = Img_Button2_overlay1.GetImage();
            this.telleraButton2.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            this.telleraButton3.ButtonImage = Img_Button2.GetImage();
            this.telleraButton3.BackgroundImage.Source = Img_Button2.GetImage();
            this.telleraButton3.Overlay1.Source = Img_Button2_overlay1.GetImage();
            this.telleraButton3.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            this.telleraButton4.ButtonImage = Img_Button2.GetImage();
            this.telleraButton4.BackgroundImage.Source = Img_Button2.GetImage();
            this.telleraButton4.Overlay1.Source = Img_Button2_overlay1.GetImage();
            this.telleraButton4.HoverOverlay.Source = Img_Button2_overlay2.GetImage();

            this.telleraButton5.ButtonImage = Img_Button2.GetImage();
            this.telleraButton5.BackgroundImage.Source = Img_Button2.GetImage();
            this.telleraButton5.Overlay1.Source = Img_Button2_overlay1.GetImage();
            this.telleraButton5.HoverOverlay.Source = Img_Button2_overlay2.GetImage();
        }

        public TELLERAButton GetButton( int Index )
        {
            // Uses the same zero-based index as MenuSelection. Any value outside 0 to 4, such as
            // -1 or 5, yields null, so callers must check the result.
            switch ( Index )
            {
                case 0:
                    return this.telleraButton1;
                case 1:
                    return this.telleraButton2;
                case 2:
                    return this.telleraButton3;
                case 3:
                    return this.telleraButton4;
                case 4:
                    return this.telleraButton5;
            }
            return null;
        }

        public void ButtonsToShow( int buttons )
        {
            // Hides every button first, so that a smaller count also hides buttons shown by an
            // earlier call. Hidden keeps each button's layout space, so the visible ones stay in
            // place.
            this.telleraButton1.Visibility = this.telleraButton2.Visibility = this.telleraButton3.Visibility = this.telleraButton4.Visibility = this.telleraButton5.Visibility = Visibility.Hidden;
            // Shows the first N buttons in order: 3 shows buttons one to three and leaves four and
            // five hidden. Zero or a negative count shows none, and anything above 5 shows all
            // five.
            if ( buttons >= 1 )
                this.telleraButton1.Visibility = Visibility.Visible;
            if ( buttons >= 2 )
                this.telleraButton2.Visibility = Visibility.Visible;
            if ( buttons >= 3 )
                this.telleraButton3.Visibility = Visibility.Visible;
            if ( buttons >= 4 )
                this.telleraButton4.Visibility = Visibility.Visible;
            if ( buttons >= 5 )
                this.telleraButton5.Visibility = Visibility.Visible;
        }

        private void Button1_Click( object sender, RoutedEventArgs e )
        {
            // Disabling Button1 stops a second click from raising OnClick again.
            this.Button1.IsEnabled = false;
            // The event is raised before ButtonResult is updated, so a handler that reads
            // ButtonResult during the event still sees the previous value.
            OnClick?.Invoke( this, DialogResultValue.Cancel );
            this.ButtonResult = DialogResultValue.Cancel;
        }

        private void telleraButton1_Click( object sender, MouseButtonEventArgs e )
        {
            MenuSelection( 0 );
        }

        private void telleraButton2_Click( object sender, MouseButtonEventArgs e )
        {
            MenuSelection( 1 );
        }

        private void telleraButton3_Click( object sender, MouseButtonEventArgs e )
        {
            MenuSelection( 2 );
        }

        private void telleraButton4_Click( object sender, MouseButtonEventArgs e )
        {
            MenuSelection( 3 );
        }

        private void telleraButton5_Click( object sender, MouseButtonEventArgs e )
        {
            MenuSelection( 4 );
        }

        private void MenuSelection( int index )
        {
            // With no callback or no item array there is nothing to report, so the click is
            // dropped silently.
            if ( this.PopupMenuSelect == null || this._MenuItems == null )
                return;
            // Guards against buttons beyond the array's length: with three items, a click on
            // telleraButton4 (index 3) returns here without calling the callback.
            if ( this._MenuItems.Count() <= index )
                return;
            this.PopupMenuSelect( this._MenuItems[index].ClickedEvent, index );
        }

        // OnClick Event Delegate (notifies when button is pressed)
        public delegate void ResultDelegate( TELLERA_UI_PopupMenu Owner, DialogResultValue Result );


        /// <summary>
        /// Values are implicitly numbered from None at 0 to Close at 8, and the constructor takes
        /// one of them as its Buttons argument.
        /// </summary>
        public enum MessageBoxButtons
        {
            None,
            Cancel,
            OK,
            OKCancel,
            AbortRetryIgnore,
            YesNoCancel,
            YesNo,
            RetryCancel,
            Close
        }
    }
}
