/*
 * Builds a tree view item whose header is a read-only 250-wide label text box beside an ident
 * editor control, which fills the rest of the width and starts from the device's current ident.
 * Edits flow back through the editor's events. A change is written to the device with SetIdent and
 * reported through OnNodeChanged. A validation request is passed to this item's OnValidate
 * subscriber, and a rejected or unanswered one also raises OnNodeChanged. CanEdit switches the
 * editor between read-only and editable, with a matching background. The width constructor needs a
 * non-null device, because building the editor reads its ident.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using CaldaTia;
using SELTETIA;
using System.Windows.Controls.Primitives;

namespace QuadeTo.UIComponents.WPF
{
    public class IdentTreeViewItem : TreeViewItem
    {
        #region Declarations & Init

        public delegate void OnNodeChangedDelegate(object sender, String parentname, String nodename);
        public event OnNodeChangedDelegate OnNodeChanged;
        public delegate bool OnValidateDelegate(String Ident);
        public event OnValidateDelegate OnValidate;

        private readonly StackPanel stack = new StackPanel();
        private DropShadowEffect _dropshadow;
        private TextBox _prop;
        private TELLERA_UI_IdentStruct _devident;
        private StructuredText _text;
        private DiffState _state;
        private bool _docompare = true;
        private bool _canEdit;
        private TELLERABasicDevice _device;
        private string _ParentNodeName;

        /// <summary>
        /// The device is stored before the template is built because
        /// CreateIdentTreeViewItemTemplate calls GetIdent on it. A null device throws a plain
        /// Exception.
        /// </summary>
        public IdentTreeViewItem(double _thewidth, TELLERABasicDevice _thedevice)
        {
            _device = _thedevice ?? throw new Exception("Cannot have a null device in IdentTreeViewItem constructor");
            _dropshadow = new DropShadowEffect
            {
                BlurRadius = 25,
                Color = Colors.Red,
                Opacity = 0.5
            };
            CreateIdentTreeViewItemTemplate(_thewidth);
        }

        /// <summary>
        /// Builds no editor, so ValueBackground and CanEdit throw NullReferenceException on an item
        /// made this way.
        /// </summary>
        public IdentTreeViewItem()
        {
        }

        public DropShadowEffect Dropshadow
        {
            get { return _dropshadow; }
            set { _dropshadow = value; }
        }

        /// <summary>
        /// Only stored; it does not change what the editor shows.
        /// </summary>
        public StructuredText Text
        {
            get { return _text; }
            set
            {
                _text = value;
            }
        }

        /// <summary>
        /// Returns false when nobody subscribes. With several subscribers, only the last one's
        /// return value counts. A false result also raises OnNodeChanged, so listeners are told
        /// about a rejected ident.
        /// </summary>
        private bool OnIdentValidate(String Ident)
        {
            bool _result = false;
            if (OnValidate != null)
                _result = OnValidate(Ident);

            if (!_result)
                this.OnNodeChanged?.Invoke(this, this.ParentNodeName, this.Name);
            return _result;
        }

        /// <summary>
        /// Goes through the Device property, so if Device is replaced after construction, edits go
        /// to the new device even though the editor was filled from the original one.
        /// </summary>
        private void OnIdentChange(StructuredText Ident)
        {
            this.Device.SetIdent(Ident);
            this.OnNodeChanged?.Invoke(this, this.ParentNodeName, this.Name);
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
            get { return _devident.IdentTextBox.Background; }
            set { _devident.IdentTextBox.Background = value; }
        }
        /// <summary>
        /// Also sets the background: the helper's edit colour when editable, white when read-only.
        /// </summary>
        public bool CanEdit
        {
            get { return _canEdit; }
            set
            {
                _canEdit = value;
                _devident.IdentTextBox.IsReadOnly = !_canEdit;
                if (_canEdit)
                    ValueBackground = new System.Windows.Media.SolidColorBrush(SELTETIA.Helpers.TextEditColour());
                else
                    ValueBackground = Brushes.White;
            }
        }

        public String ParentNodeName
        {
            get { return _ParentNodeName; }
            set { _ParentNodeName = value; }
        }

        public TELLERABasicDevice Device { get => _device; set => _device = value; }

        #endregion

        /// <summary>
        /// Label and editor share the given width. Example: 600 gives the editor 350, and its inner
        /// text box is set to the same 350 so it fills the space.
        /// </summary>
        private void CreateIdentTreeViewItemTemplate(double _maxWidth)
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

            _devident = new TELLERA_UI_IdentStruct();
            _devident.Width = _maxWidth - _prop.Width;
            _devident.Height = 26;
            _devident.FontFamily = new System.Windows.Media.FontFamily("Verdana");
            _devident.FontSize = 12;
            _devident.VerticalAlignment = VerticalAlignment.Center;
            _devident.SetupUIComponent(this._device.GetIdent());
            _devident.IdentTextBox.Width = _devident.Width;
            _devident.IdentTextBox.HorizontalContentAlignment = HorizontalAlignment.Left;
            // Hooked after SetupUIComponent, so any events the editor raises while it is being
            // filled do not reach this item.
            _devident.OnChange += this.OnIdentChange;
            _devident.OnValidate += this.OnIdentValidate;
            stack.Children.Add(_devident);

            this.Header = stack;
        }

    }

}
