/*
 * Builds a tree view item whose header is a read-only 250-wide label text box beside a structured
 * text box that fills the rest of the width. The Text setter stores the value and pushes it into
 * that text box. The text box's OnTextChanged is passed on unchanged. Its OnNodeChanged is passed
 * on with this item's parent name and Name added. CanEdit switches the text box between read-only
 * and editable, with a WhiteSmoke or White background. Only the width constructor creates the text
 * box, which Text, Background and CanEdit need.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;

namespace QuadeTo.UIComponents.WPF
{
    public class TextTreeViewItem : TreeViewItem
    {
        #region Declarations & Init

        public delegate void OnNodeChangedDelegate(object sender, string parentname, string nodename);
        public event OnNodeChangedDelegate OnNodeChanged;

        private readonly StackPanel stack = new StackPanel();
        private DropShadowEffect _dropshadow;
        private TextBox _prop;
        private TELLERA_UI_StructTextBox _textview;
        private CaldaTia.StructuredText _text;
        private DiffState _state;
        private bool _docompare = true;
        private bool _canEdit;
        private string _ParentNodeName;

        public TextTreeViewItem(double _thewidth)
        {
            _dropshadow = new DropShadowEffect
            {
                BlurRadius = 25,
                Color = Colors.Red,
                Opacity = 0.5
            };
            CreateInfoTreeViewItemTemplate(_thewidth);
        }

        /// <summary>
        /// Creates no text box, so Text, Background and CanEdit throw NullReferenceException on an
        /// item made this way.
        /// </summary>
        public TextTreeViewItem()
        {

        }

        public DropShadowEffect Dropshadow
        {
            get { return _dropshadow; }
            set { _dropshadow = value; }
        }

        /// <summary>
        /// The value goes to both the field and the text box, so the getter and the display stay in
        /// step as long as edits are not made in the text box itself.
        /// </summary>
        public CaldaTia.StructuredText Text
        {
            get { return _text; }
            set { 
                _text = value;
                _textview.Text = value;
            }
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

        /// <summary>
        /// This declaration hides Control.Background. Code typed as TextTreeViewItem colours the
        /// text box, while code using the base Control property colours the item itself.
        /// </summary>
        public Brush Background
        {
            get { return _textview.Background; }
            set { _textview.Background = value; }
        }
        public bool CanEdit
        {
            get { return _canEdit; }
            set {
                _canEdit = value;
                _textview.IsReadOnly = !_canEdit;
                if (_canEdit)
                    Background = System.Windows.Media.Brushes.WhiteSmoke;
                else
                    Background = System.Windows.Media.Brushes.White;
            }
        }

        public String ParentNodeName
        {
            get { return _ParentNodeName; }
            set { _ParentNodeName = value; }
        }
        #endregion

        /// <summary>
        /// _text is still null when the constructor calls this, so the text box starts with no
        /// content until Text is set. Example: width 600 gives the text box 350, and its inner box
        /// copies that size and the height of 26.
        /// </summary>
        private void CreateInfoTreeViewItemTemplate(double _maxWidth)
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

            _textview = new TELLERA_UI_StructTextBox();
            _textview.Width = _maxWidth - _prop.Width;
            _textview.Height = 26;
            _textview.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            _textview.FontSize = 14;
            _textview.VerticalAlignment = VerticalAlignment.Center;
            _textview.SetupUIComponent(_text);
            _textview.StTextBox.Height = _textview.Height;
            _textview.StTextBox.Width = _textview.Width;
            // Handlers are attached after setup, so any events raised during SetupUIComponent are
            // not passed on.
            _textview.OnTextChanged += _textview_OnTextChanged;
            _textview.OnNodeChanged += _textview_OnNodeChanged;
            stack.Children.Add(_textview);

            this.Header = stack;
        }

        public event CaldaTia.StructuredText.TextChanged OnTextChanged;
        /// <summary>
        /// Passes the text and the NextField flag through unchanged; with no subscriber the change
        /// is dropped.
        /// </summary>
        private void _textview_OnTextChanged(string Text, bool NextField)
        {
            if (OnTextChanged != null)
                OnTextChanged(Text, NextField);
        }

        /// <summary>
        /// Keeps the text box's original sender and adds the stored parent name and this item's
        /// Name, matching the arguments the other tree items pass.
        /// </summary>
        private void _textview_OnNodeChanged(object sender)
        {
            if (OnNodeChanged != null)
                OnNodeChanged(sender, _ParentNodeName, this.Name);
        }
    }

}
