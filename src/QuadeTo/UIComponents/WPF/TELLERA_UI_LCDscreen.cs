/*
 * Shows and edits text as a grid of LCD-style character cells (Rows × RowLength), drawing each
 * character as a bitmap glyph from the panel resources. The text is held in LCD form in
 * _theDisplayText. It arrives through StructuredTextToShow, which can be set directly, through the
 * LCDStructText dependency property, or from a device location. Keys, mouse actions and clipboard
 * commands then change it through TextToShow. CaretPos, SelectStartPos and SelectEndPos are shared
 * by the mouse handlers, the key handler and OnRender, and every change repaints through
 * InvalidateTextArea. Edits are reported through OnChange, and losing focus reports the text
 * through OnTextChanged or the bubbling TextChanged routed event.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
  public partial class TELLERA_UI_LCDscreen : UserControl
  {
    #region Delegates And Routed Events
    /// <summary>
    /// Invoked after key edits, and after clipboard edits on local text, with the text read through
    /// TextToShow; the bool is true only after Escape or a Return that cannot fit another row.
    /// </summary>
    public delegate void OnChangeDelegate(string Location, bool NextField);
    public delegate void OnNodeChangedDelegate(object sender);

    /// <summary>
    /// Raised on LostFocus with StructuredTextChangedEventArgs carrying the text. On keyboard focus
    /// loss it is raised only when OnTextChanged has no subscriber.
    /// </summary>
    public static readonly RoutedEvent TextChangedEvent =
      EventManager.RegisterRoutedEvent("TextChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TELLERA_UI_LCDscreen));

    /// <summary>
    /// Each change is pushed into StructuredTextToShow by OnTextValueChanged, so a bound null
    /// leaves the display as it was, because that setter ignores null.
    /// </summary>
    public static readonly DependencyProperty LCDStructTextProperty =
      DependencyProperty.Register("LCDStructText", typeof(StructuredText), typeof(TELLERA_UI_LCDscreen),
        new FrameworkPropertyMetadata(null, new PropertyChangedCallback(OnTextValueChanged)));

    public static readonly DependencyProperty DeviceProperty =
      DependencyProperty.Register("Device", typeof(TELLERABasicDevice), typeof(TELLERA_UI_LCDscreen),
        new FrameworkPropertyMetadata(null, new PropertyChangedCallback(DeviceChanged)));

    /// <summary>
    /// The callback fires only when the value changes, so until LCDLocationIndex is set,
    /// _LocationIndex keeps its own field default of 0 rather than this -1.
    /// </summary>
    public static readonly DependencyProperty LocationIndexProperty =
      DependencyProperty.Register("LocationIndex", typeof(int), typeof(TELLERA_UI_LCDscreen),
        new FrameworkPropertyMetadata(-1, new PropertyChangedCallback(LocationIndexChanged)));
    #endregion

    #region Fields
    private TELLERABasicDevice _theDevice;
    private Configuration TheConfiguration;
    private int _KeyboardLanguage;
    /// <summary>
    /// Text as last given to StructuredTextToShow; Escape restores it.
    /// </summary>
    private string InitialString;
    /// <summary>
    /// Index into the display text, normally from 0 to its length. Escape sets it to -1, which
    /// WriteCharacter and Return treat as the end of the text and OnRender never matches, so no
    /// caret is drawn.
    /// </summary>
    private int CaretPos;
    /// <summary>
    /// The selection runs between SelectStartPos and SelectEndPos in either order; equal values
    /// mean nothing is selected.
    /// </summary>
    private int SelectStartPos;
    private int SelectEndPos;
    /// <summary>
    /// Cell size, recomputed from the control's Width on every render and used by both drawing and
    /// hit testing.
    /// </summary>
    private System.Drawing.Size charmetrics;
    private System.Drawing.PointF textpos;
    private bool _IsGreyed;
    private int _LocationIndex;
    /// <summary>
    /// Kept opposite to InsertMode by the Insert key; it starts false while InsertMode starts true.
    /// </summary>
    private bool OverwriteMode;
    /// <summary>
    /// True while an Alt code is being collected; cleared once four digits arrive or a key gets
    /// past the first switch in Grid_KeyDown.
    /// </summary>
    private bool TestAltKeyPressed;

    /// <summary>
    /// Text before the last cut or paste. An empty value disables Undo, so cutting an empty text
    /// leaves nothing to undo.
    /// </summary>
    private string UndoText = "";
    public Brush CaretColour = Brushes.Yellow;
    /// <summary>
    /// Empty means every character is accepted.
    /// </summary>
    private string _ValidCharacters = "";
    /// <summary>
    /// Number of display cells; the Rows setter derives it as Rows × RowLength.
    /// </summary>
    private uint _MaxLength = 80u;
    private uint _RowLength = 20u;
    /// <summary>
    /// Cap on how many characters the text may hold; TextLimit takes the lower of this and
    /// MaxLength.
    /// </summary>
    private uint _MaxTextLength = 40u;
    private uint _Rows = 2u;
    private string _theDisplayText = "";
    /// <summary>
    /// Template whose settings (validator, MaxLength) the StructuredTextToShow getter copies into
    /// each new instance; the constructor replaces it.
    /// </summary>
    private readonly StructuredText _theStructuredText = new StructuredText();
    private string TheOriginalText = "";
    private int _corner_radius = 1;
    private int _BorderWidth = 1;
    private bool InsertMode = true;
    /// <summary>
    /// Digits collected while Alt is held; AltChar receives the character they map to.
    /// </summary>
    private string AltString = "";
    private string AltChar = "";
    #endregion

    #region Events
    /// <summary>
    /// When subscribed, keyboard focus loss calls this with the text and true instead of raising
    /// TextChanged.
    /// </summary>
    public event StructuredText.TextChanged OnTextChanged;

    public event RoutedEventHandler TextChanged
    {
      add { AddHandler(TextChangedEvent, value); }
      remove { RemoveHandler(TextChangedEvent, value); }
    }

    public event OnChangeDelegate OnChange;

    /// <summary>
    /// A SystemException thrown by a handler is shown in a dialog instead of propagating to the
    /// focus change.
    /// </summary>
    private void RaiseTextChangedEvent(SELTETIA.StructuredTextChangedEventArgs e)
    {
      try
      {
        RaiseEvent(e);
      }
      catch (SystemException ex)
      {
        new ModalDialog(ex.Message, "Structured Text Error");
      }
    }

    private void EMS_UI_LCDscreen_LostFocus(object sender, RoutedEventArgs e)
    {
      try
      {
        string text = StructuredTextToShow.ToString();
        SELTETIA.StructuredTextChangedEventArgs args = new SELTETIA.StructuredTextChangedEventArgs(TextChangedEvent, text);
        RaiseTextChangedEvent(args);
      }
      catch (SystemException ex)
      {
        new ModalDialog(ex.Message, "Structured Text Error");
      }
    }

    private void LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
    {
      try
      {
        string text = StructuredTextToShow.ToString();
        if (OnTextChanged != null)
        {
          OnTextChanged(text, true);
        }
        else
        {
          SELTETIA.StructuredTextChangedEventArgs args = new SELTETIA.StructuredTextChangedEventArgs(TextChangedEvent, text);
          RaiseTextChangedEvent(args);
        }
      }
      catch (SystemException ex)
      {
        new ModalDialog(ex.Message, "Structured Text Error");
      }
    }
    #endregion

    #region Properties
    public TELLERABasicDevice TheDevice
    {
      get { return _theDevice; }
      set { _theDevice = value; }
    }

    /// <summary>
    /// Write-only; the StructuredTextToShow setter also overwrites it with the incoming value's
    /// ValidCharacters.
    /// </summary>
    public string ValidCharacters
    {
      set { _ValidCharacters = value; }
    }

    public uint MaxLength
    {
      get { return _MaxLength; }
      set { _MaxLength = value; }
    }

    /// <summary>
    /// Clamped to MaxLength, e.g. MaxLength 80 and value 100 gives 80. Because the Rows setter
    /// multiplies by this value, set RowLength before Rows, as the constructor does.
    /// </summary>
    public uint RowLength
    {
      get { return _RowLength; }
      set
      {
        if (value < MaxLength)
        {
          _RowLength = value;
          return;
        }
        _RowLength = MaxLength;
      }
    }

    /// <summary>
    /// Clamped to MaxLength and copied into _theStructuredText, so every StructuredTextToShow
    /// result carries the same limit.
    /// </summary>
    public uint MaxTextLength
    {
      get { return _MaxTextLength; }
      set
      {
        if (value < MaxLength)
          _MaxTextLength = value;
        else
          _MaxTextLength = MaxLength;

        _theStructuredText.MaxLength = _MaxTextLength;
      }
    }

    /// <summary>
    /// Sets MaxLength to value × RowLength, e.g. 2 × 20 = 40. Changing RowLength afterwards does
    /// not recompute MaxLength.
    /// </summary>
    public uint Rows
    {
      get { return _Rows; }
      set
      {
        MaxLength = value * _RowLength;
        _Rows = value;
      }
    }

    public bool IsGreyed
    {
      get { return _IsGreyed; }
      set { _IsGreyed = value; }
    }

    public int LocationIndex
    {
      get { return _LocationIndex; }
      set { _LocationIndex = value; }
    }

    /// <summary>
    /// The text is stored in LCD form and the getter converts it back, so length limits apply to
    /// the LCD form. Setting it truncates to MaxLength, repaints, and copies the text into
    /// _theStructuredText. An SELTETIA.TELLERAError from that copy is shown in a dialog, not thrown.
    /// </summary>
    public string TextToShow
    {
      get
      {
        return TELLERABasicDevice.ConvertLCDStringToString(_theDisplayText);
      }
      set
      {
        if (value == null)
          value = "";

        string lcdText = TELLERABasicDevice.ConvertStringToLCDstring(value);
        if (lcdText.Length <= MaxLength)
          _theDisplayText = lcdText;
        else
          _theDisplayText = lcdText.Substring(0, (int)MaxLength);

        InvalidateTextArea();

        try
        {
          if (_theStructuredText != null)
            _theStructuredText.SetString(TELLERABasicDevice.ConvertLCDStringToString(_theDisplayText));
        }
        catch (SELTETIA.TELLERAError ex)
        {
          new ModalDialog(ex.Message, ex.Title);
        }
      }
    }

    public StructuredText StructuredTextToShow
    {
      get
      {
        StructuredText result = new StructuredText(_theStructuredText);
        result.SetString(TELLERABasicDevice.ConvertLCDStringToString(_theDisplayText));
        return result;
      }
      // Null is ignored. The text is kept as InitialString for Escape and cut to the value's
      // MaxLength in display form. That MaxLength becomes MaxTextLength, capped by MaxLength.
      // The caret and selection are kept inside the new text, so typing after a cut, paste or undo
      // does not index past its end.
      set
      {
        if (value == null) return;

        InitialString = value.ToString();
        string lcdText = TELLERABasicDevice.ConvertStringToLCDstring(value.ToString());
        _ValidCharacters = value.ValidCharacters;

        if (lcdText.Length <= value.MaxLength)
          _theDisplayText = lcdText;
        else
          _theDisplayText = lcdText.Substring(0, (int)value.MaxLength);
        SelectStartPos = SelectEndPos = CaretPos = Math.Min(CaretPos, _theDisplayText.Length);

        MaxTextLength = value.MaxLength;
        InvalidateTextArea();
      }
    }

    /// <summary>
    /// Clamped to 1..32, e.g. 0 gives 1 and 50 gives 32. It is used both as the background corner
    /// radius and as part of the glyph inset.
    /// </summary>
    public int CornerRadius
    {
      get { return _corner_radius; }
      set
      {
        if (value < 1)
        {
          _corner_radius = 1;
          return;
        }
        if (value > 32)
        {
          _corner_radius = 32;
          return;
        }
        _corner_radius = value;
      }
    }

    /// <summary>
    /// Only an upper bound of 10 is applied; smaller values are stored as given.
    /// </summary>
    public int BorderWidth
    {
      get { return _BorderWidth; }
      set
      {
        if (value <= 10)
        {
          _BorderWidth = value;
          return;
        }
        _BorderWidth = 10;
      }
    }

    /// <summary>
    /// Limit used by CanWriteCharacter and overwrite trimming, e.g. MaxLength 40 and MaxTextLength
    /// 32 gives 32.
    /// </summary>
    private int TextLimit
    {
      get { return (int)Math.Min(MaxLength, MaxTextLength); }
    }
    #endregion

    #region Dependency Properties
    private StructuredText TextValue
    {
      get { return (StructuredText)GetValue(LCDStructTextProperty); }
      set { SetValue(LCDStructTextProperty, value); }
    }

    /// <summary>
    /// Routes bound values through the StructuredTextToShow setter, so truncation, caret clamping
    /// and repainting apply to them as well.
    /// </summary>
    private static void OnTextValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
    {
      TELLERA_UI_LCDscreen screen = (TELLERA_UI_LCDscreen)obj;
      screen.StructuredTextToShow = screen.TextValue;
    }

    public TELLERABasicDevice LCDScreenDevice
    {
      get { return (TELLERABasicDevice)GetValue(DeviceProperty); }
      set { SetValue(DeviceProperty, value); }
    }

    private static void DeviceChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      TELLERA_UI_LCDscreen screen = (TELLERA_UI_LCDscreen)sender;
      screen.TheDevice = screen.LCDScreenDevice;
    }

    public int LCDLocationIndex
    {
      get { return (int)GetValue(LocationIndexProperty); }
      set { SetValue(LocationIndexProperty, value); }
    }

    private static void LocationIndexChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      TELLERA_UI_LCDscreen screen = (TELLERA_UI_LCDscreen)sender;
      screen.LocationIndex = screen.LCDLocationIndex;
    }
    #endregion

    #region Constructor And Setup
    /// <summary>
    /// The clipboard menu icons are loaded from application pack resources. _theStructuredText is
    /// built with the initial MaxTextLength of 40 and the panel validator. RowLength is then set
    /// before Rows, giving MaxLength 2 × 20 = 40.
    /// </summary>
    public TELLERA_UI_LCDscreen()
    {
      InitializeComponent();

      Image cutImage = new Image();
      Image copyImage = new Image();
      Image pasteImage = new Image();
      Image undoImage = new Image();

      cutImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\Cut.png"));
      CutOption.Icon = cutImage;
      copyImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\Copy.png"));
      CopyOption.Icon = copyImage;
      pasteImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\Paste.png"));
      PasteOption.Icon = pasteImage;
      undoImage.Source = new BitmapImage(new Uri("pack://application:,,,/Graphics\\Misc Icons\\Undo.png"));
      UndoOption.Icon = undoImage;

      MouseDoubleClick += new MouseButtonEventHandler(EMS_UI_LocationLED_MouseDoubleClick);
      MouseLeftButtonDown += new MouseButtonEventHandler(EMS_UI_LCDscreen_MouseLeftButtonDown);
      LostFocus += new RoutedEventHandler(EMS_UI_LCDscreen_LostFocus);
      // The handler method hides the event's name in this class, so it is attached through base.
      base.LostKeyboardFocus += LostKeyboardFocus;

      _KeyboardLanguage = System.Globalization.CultureInfo.CurrentCulture.KeyboardLayoutId;
      _theStructuredText = new StructuredText("", MaxTextLength, new StructuredText.ValidateText(TextValidator.PanelTextValidator), "");

      RowLength = 20u;
      Rows = 2u;

      Mouse.SetCursor(Cursors.IBeam);
    }

    /// <summary>
    /// Sets the backing fields directly, so LCDScreenDevice and LCDLocationIndex are not updated.
    /// The location index is used on LocationTexts without a range check.
    /// </summary>
    public void EditLocationText(TELLERABasicDevice thedevice, int location)
    {
      _theDevice = thedevice;
      _LocationIndex = location;
      StructuredTextToShow = _theDevice.LocationTexts[_LocationIndex];
    }

    /// <summary>
    /// The location-0 text is loaded while MaxLength still comes from Rows, so MaxTextLength is
    /// capped by that older value. MaxLength is then replaced by the device's MaxLocationSize
    /// without recomputing RowLength or Rows. The argument to CalculateCharMetrics is not read.
    /// </summary>
    public void SetupUIComponent(Configuration TargetProject, TELLERABasicDevice TargetDevice)
    {
      TheConfiguration = TargetProject;
      TheDevice = TargetDevice;
      StructuredTextToShow = TheDevice.GetStructuredLocation(0u);
      _KeyboardLanguage = System.Globalization.CultureInfo.CurrentCulture.KeyboardLayoutId;
      TheOriginalText = StructuredTextToShow.ToString();
      MaxLength = (uint)TargetDevice.MaxLocationSize;
      CalculateCharMetrics(null);
    }
    #endregion

    #region Clipboard Commands
    private void CutCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    /// <summary>
    /// With a device and a non-negative LocationIndex, the location text is copied, kept for undo,
    /// cleared on the device and reloaded, and OnChange is not raised. Otherwise the local text is
    /// cleared and OnChange reports it with false.
    /// </summary>
    private void CutCommand_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (sender is TELLERA_UI_LCDscreen screen)
      {
        if (TheDevice != null && LocationIndex >= 0)
        {
          Clipboard.SetDataObject(TheDevice.GetStructuredLocation((uint)LocationIndex).ToString());
          UndoText = TheDevice.GetStructuredLocation((uint)LocationIndex).ToString();
          TheDevice.SetLocation((uint)LocationIndex, "");
          screen.StructuredTextToShow = TheDevice.GetStructuredLocation((uint)LocationIndex);
          return;
        }

        Clipboard.SetDataObject(screen.StructuredTextToShow.ToString());
        UndoText = screen.StructuredTextToShow.ToString();
        // The getter returns a fresh copy, so SetString on it changes nothing shown until it is
        // assigned back.
        StructuredText text = screen.StructuredTextToShow;
        text.SetString("");
        screen.StructuredTextToShow = text;
        OnChange?.Invoke(screen.StructuredTextToShow.ToString(), false);
      }
    }

    private void CopyCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      e.CanExecute = true;
    }

    private void CopyCommand_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (sender is TELLERA_UI_LCDscreen screen)
      {
        if (TheDevice != null && LocationIndex >= 0)
        {
          Clipboard.SetDataObject(TheDevice.GetStructuredLocation((uint)LocationIndex).ToString());
          return;
        }
        Clipboard.SetDataObject(screen.StructuredTextToShow.ToString());
      }
    }

    /// <summary>
    /// Enabled only when the clipboard holds text.
    /// </summary>
    private void PasteCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (Clipboard.GetDataObject().GetDataPresent(DataFormats.Text))
      {
        e.CanExecute = true;
        return;
      }
      e.CanExecute = false;
    }

    /// <summary>
    /// On a device location the raw clipboard text goes to SetLocation. On local text it goes
    /// through SetString and then the StructuredTextToShow setter, which cuts it to MaxLength in
    /// LCD form.
    /// </summary>
    private void PasteCommand_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (sender is TELLERA_UI_LCDscreen screen)
      {
        IDataObject data = Clipboard.GetDataObject();
        if (data.GetDataPresent(DataFormats.Text))
        {
          if (TheDevice != null && LocationIndex >= 0)
          {
            UndoText = TheDevice.GetStructuredLocation((uint)LocationIndex).ToString();
            TheDevice.SetLocation((uint)LocationIndex, (string)data.GetData(DataFormats.Text));
            screen.StructuredTextToShow = TheDevice.GetStructuredLocation((uint)LocationIndex);
            return;
          }

          StructuredText text = screen.StructuredTextToShow;
          UndoText = text.ToString();
          text.SetString((string)data.GetData(DataFormats.Text));
          screen.StructuredTextToShow = text;
          OnChange?.Invoke(screen.StructuredTextToShow.ToString(), false);
        }
      }
    }

    private void UndoCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
      if (UndoText != "")
      {
        e.CanExecute = true;
        return;
      }
      e.CanExecute = false;
    }

    /// <summary>
    /// Single level: UndoText is not cleared, so repeating Undo restores the same text again.
    /// </summary>
    private void UndoCommand_Executed(object sender, ExecutedRoutedEventArgs e)
    {
      if (sender is TELLERA_UI_LCDscreen screen && UndoText != "")
      {
        if (TheDevice != null && LocationIndex >= 0)
        {
          TheDevice.SetLocation((uint)LocationIndex, UndoText);
          screen.StructuredTextToShow = TheDevice.GetStructuredLocation((uint)LocationIndex);
          return;
        }

        StructuredText text = screen.StructuredTextToShow;
        text.SetString(UndoText);
        screen.StructuredTextToShow = text;
        OnChange?.Invoke(screen.StructuredTextToShow.ToString(), false);
      }
    }
    #endregion

    #region Mouse Handling
    /// <summary>
    /// Anchors the selection at the click; CalculateCaretPos also moves the caret there. Focus is
    /// taken so that key presses reach Grid_KeyDown.
    /// </summary>
    private void EMS_UI_LCDscreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      SelectStartPos = CalculateCaretPos(e.GetPosition(this));
      SelectEndPos = SelectStartPos;
      InvalidateTextArea();
      Focus();
    }

    /// <summary>
    /// Selects the whole display text and moves the caret to the clicked cell.
    /// </summary>
    private void EMS_UI_LocationLED_MouseDoubleClick(object sender, MouseEventArgs e)
    {
      CaretPos = CalculateCaretPos(e.GetPosition(this));
      SelectStartPos = 0;
      SelectEndPos = _theDisplayText.Length;
      InvalidateTextArea();
    }

    /// <summary>
    /// While the left button is held, the caret and the selection end follow the pointer, and the
    /// anchor stays where the button went down.
    /// </summary>
    private void Grid_MouseMove(object sender, MouseEventArgs e)
    {
      if (e.LeftButton == MouseButtonState.Pressed)
      {
        CaretPos = CalculateCaretPos(e.GetPosition(this));
        SelectEndPos = CaretPos;
        InvalidateTextArea();
      }
    }

    private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
    {
      SelectStartPos = CalculateCaretPos(e.GetPosition(this));
      SelectEndPos = SelectStartPos;
      InvalidateTextArea();
      Focus();
    }

    /// <summary>
    /// The menu is bound to the device's structured text at LocationIndex, with the device taken
    /// from DataContext directly or through DeviceEditorData. For any other DataContext the menu is
    /// not opened.
    /// </summary>
    private void EMS_UI_LCDscreen_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      ContextMenu menu = ContextMenu;
      if (menu == null) return;

      if (DataContext is DeviceEditorData editorData)
      {
        menu.DataContext = editorData.Device.GetStructuredLocation((uint)LocationIndex);
        menu.IsEnabled = true;
        menu.PlacementTarget = sender as TELLERA_UI_LCDscreen;
        menu.IsOpen = true;
      }

      if (DataContext is TELLERABasicDevice device)
      {
        menu.DataContext = device.GetStructuredLocation((uint)LocationIndex);
        menu.IsEnabled = true;
        menu.PlacementTarget = sender as TELLERA_UI_LCDscreen;
        menu.IsOpen = true;
      }
    }

    /// <summary>
    /// Adding half a cell width rounds to the nearest cell boundary. For example, with 20×36 cells
    /// the point (47, 40) gives row 1 and column (47 + 10) / 20 = 2, so position 22, clamped to the
    /// text length. Column may equal RowLength, meaning the start of the next row. A point outside
    /// the grid leaves CaretPos unchanged and returns it.
    /// </summary>
    private int CalculateCaretPos(Point Location)
    {
      int row = (int)((Location.Y - textpos.Y) / charmetrics.Height);
      int column = (int)((Location.X - textpos.X + charmetrics.Width / 2) / charmetrics.Width);
      int position = row * (int)_RowLength + column;

      if (row >= 0 && row < _Rows && column >= 0 && column <= _RowLength)
      {
        if (position < _theDisplayText.Length)
          CaretPos = position;
        else
          CaretPos = _theDisplayText.Length;
      }
      return CaretPos;
    }
    #endregion

    #region Rendering
    /// <summary>
    /// The divisor is fixed at 20, not taken from RowLength; e.g. Width 408 gives (408 − 8) / 20 =
    /// 20 and a height of 20 × 11 / 6 = 36. The Graphics argument is not read.
    /// </summary>
    private void CalculateCharMetrics(System.Drawing.Graphics g)
    {
      charmetrics.Width = (int)(Width - 8d) / 20;
      charmetrics.Height = charmetrics.Width * 11 / 6;
      textpos = new System.Drawing.PointF(0f, 0f);
    }

    /// <summary>
    /// All repaints go through here; InvalidateVisual schedules OnRender.
    /// </summary>
    private void InvalidateTextArea()
    {
      InvalidateVisual();
    }

    /// <summary>
    /// BitmapCacheOption.OnLoad makes EndInit read the whole stream, which is why the image is
    /// still usable after the using block disposes the stream.
    /// </summary>
    private BitmapImage ConvertBmpToBmpImage(System.Drawing.Bitmap bmp)
    {
      BitmapImage image = new BitmapImage();
      using (MemoryStream stream = new MemoryStream())
      {
        bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
        stream.Seek(0L, SeekOrigin.Begin);
        image.BeginInit();
        image.CacheOption = BitmapCacheOption.OnLoad;
        image.StreamSource = stream;
        image.EndInit();
        return image;
      }
    }

    /// <summary>
    /// Paints a dark rounded background, then one glyph per cell inset by BorderWidth +
    /// CornerRadius. Selected cells are left unpainted, so they show as empty background. When
    /// focused, the caret is drawn as a vertical bar in insert mode or an underline in overwrite
    /// mode.
    /// </summary>
    protected override void OnRender(DrawingContext dc)
    {
      base.OnRender(dc);
      CalculateCharMetrics(null);

      //Background
      Brush background = new SolidColorBrush(Color.FromRgb(17, 17, 17));
      // The border uses the fill brush, so BorderWidth widens the dark area rather than adding an
      // outline of another colour.
      Pen borderPen = new Pen(background, _BorderWidth) { LineJoin = PenLineJoin.Round };
      Rect area = new Rect(0d, 0d,
        charmetrics.Width * _RowLength + _BorderWidth * 2,
        charmetrics.Height * Rows + _BorderWidth * 2);
      dc.DrawRoundedRectangle(background, borderPen, area, CornerRadius, CornerRadius);

      string[] lines = RenderText();
      int caret = CaretPos;
      int charIndex = 0;

      //Greyed out text uses a dim colour
      System.Drawing.Imaging.ImageAttributes attributes = new System.Drawing.Imaging.ImageAttributes();
      if (_IsGreyed)
      {
        System.Drawing.Imaging.ColorMap[] colorMap = new System.Drawing.Imaging.ColorMap[1];
        colorMap[0] = new System.Drawing.Imaging.ColorMap { OldColor = System.Drawing.Color.Yellow, NewColor = System.Drawing.Color.DimGray };
        attributes.SetRemapTable(colorMap);
      }

      // The column runs to RowLength inclusive so the caret can sit after a row's last cell.
      // charIndex counts only real cells, so it stays equal to the index in the display text.
      for (int row = 0; row < lines.Length; row++)
      {
        for (int column = 0; column <= _RowLength; column++)
        {
          if (column < _RowLength)
          {
            bool selected = (charIndex >= SelectStartPos && charIndex < SelectEndPos)
                         || (charIndex >= SelectEndPos && charIndex < SelectStartPos);
            if (!selected)
            {
              Point glyph = GetRowColumn(lines[row][column]);
              Rect charRect = new Rect(
                textpos.X + column * charmetrics.Width + BorderWidth + CornerRadius,
                textpos.Y + row * charmetrics.Height + BorderWidth + CornerRadius,
                charmetrics.Width, charmetrics.Height);

              string resourceName = "LCDChar_" + glyph.X.ToString() + "_" + glyph.Y.ToString();
              // If no resource has this name, the recolouring step throws and is skipped, and the
              // null check below then draws nothing for the cell.
              System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)QuadeTo.Resources.PanelResources.ResourceManager.GetObject(resourceName);
              try
              {
                System.Drawing.Bitmap recoloured = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height);
                using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(recoloured))
                {
                  graphics.DrawImage(bitmap, new System.Drawing.Rectangle(0, 0, recoloured.Width, recoloured.Height),
                    0, 0, bitmap.Width, bitmap.Height, System.Drawing.GraphicsUnit.Pixel, attributes);
                  bitmap = recoloured;
                }
              }
              catch (Exception)
              {
              }

              if (bitmap != null)
                dc.DrawImage(ConvertBmpToBmpImage(bitmap), charRect);
            }
            charIndex++;
          }

          //Caret
          if (row * _RowLength + column == caret && IsFocused)
          {
            if (column != _RowLength || row >= lines.Length - 1)
            {
              Pen caretPen = new Pen(CaretColour, 1d);
              if (InsertMode)
              {
                dc.DrawLine(caretPen,
                  new Point(textpos.X + column * charmetrics.Width + _BorderWidth, textpos.Y + row * charmetrics.Height + _BorderWidth),
                  new Point(textpos.X + column * charmetrics.Width + _BorderWidth, textpos.Y + (row + 1) * charmetrics.Height));
              }
              else
              {
                dc.DrawLine(caretPen,
                  new Point(textpos.X + column * charmetrics.Width + _BorderWidth, textpos.Y + (row + 1) * charmetrics.Height),
                  new Point(textpos.X + (column + 1) * charmetrics.Width + _BorderWidth, textpos.Y + (row + 1) * charmetrics.Height));
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Maps a character to a 30×55 tile in a sheet 16 tiles wide, e.g. 65 gives column 1, row 4 and
    /// the rectangle (30, 220, 30, 55).
    /// </summary>
    private Int32Rect GetCharacterRectangle(char c)
    {
      int column = c & 15;
      int row = c / 16;
      return new Int32Rect(column * 30, row * 55, 30, 55);
    }

    /// <summary>
    /// X holds the row (c / 16) and Y the column (c &amp; 15), which together form the resource
    /// name. For example, 'A' (65) gives (4, 1) and so "LCDChar_4_1". The listed characters
    /// override that arithmetic.
    /// </summary>
    private Point GetRowColumn(char c)
    {
      //Some accented characters sit at other places in the character set
      switch (c)
      {
        case 'Ä': return new Point(8, 14);
        case 'Å': return new Point(8, 15);
        case 'Ö': return new Point(9, 9);
        case 'ä': return new Point(8, 4);
        case 'å': return new Point(8, 6);
        case 'ö': return new Point(9, 4);
        default: return new Point(c / 16, c & 15);
      }
    }

    /// <summary>
    /// Splits the text into MaxLength / RowLength lines, each padded to RowLength. For example, 25
    /// characters with RowLength 20 and MaxLength 40 give 20 characters, then 5 characters plus 15
    /// spaces. With integer division, MaxLength 50 still gives two rows.
    /// </summary>
    private string[] RenderText()
    {
      int rowCount = (int)(MaxLength / _RowLength);
      string[] lines = new string[rowCount];
      string remaining = _theDisplayText;

      for (int row = 0; row < rowCount; row++)
      {
        if (remaining.Length > 0)
        {
          uint take = Math.Min(Math.Min(_RowLength, MaxTextLength), (uint)remaining.Length);
          lines[row] = remaining.Substring(0, (int)take).PadRight((int)_RowLength);
          remaining = remaining.Substring((int)take);
        }
        else
        {
          lines[row] = "".PadRight((int)_RowLength);
        }
      }
      return lines;
    }
    #endregion

    #region Keyboard Handling
    /// <summary>
    /// Turns a four-digit Alt code string into one character. An unlisted code gives "", which
    /// Grid_KeyDown treats as nothing to write.
    /// </summary>
    private static string AltCodeToCharacter(string code)
    {
      switch (code)
      {
        case "0199": return "Ç";
        case "0252": return "ü";
        case "0233": return "é";
        case "0226": return "â";
        case "0228": return "ä";
        case "0224": return "à";
        case "0229": return "å";
        case "0231": return "ç";
        case "0234": return "ê";
        case "0235": return "ë";
        case "0232": return "è";
        case "0239": return "ï";
        case "0238": return "î";
        case "0236": return "ì";
        case "0196": return "Ä";
        case "0194": return "Â";
        case "0201": return "É";
        case "0230": return "æ";
        case "0198": return "Æ";
        case "0244": return "ô";
        case "0246": return "ö";
        case "0242": return "ò";
        case "0251": return "û";
        case "0249": return "ù";
        case "0255": return "ÿ";
        case "0214": return "Ö";
        case "0220": return "Ü";
        case "0241": return "ñ";
        case "0209": return "Ñ";
        case "0191": return "¿";
        case "0225": return "á";
        case "0237": return "í";
        case "0243": return "ó";
        case "0250": return "ú";
        case "0195": return "Ã";
        case "0227": return "ã";
        case "0213": return "Õ";
        case "0216": return "Ø";
        case "0245": return "õ";
        case "0248": return "ø";
        default: return "";
      }
    }

    /// <summary>
    /// Insert mode needs room below TextLimit, while overwrite also accepts a full text. For
    /// example, with limit 40 and length 40, insert is refused, but overwrite replaces the
    /// character at the caret, or appends and is then trimmed back to 40.
    /// </summary>
    private bool CanWriteCharacter()
    {
      return (InsertMode && TextToShow.Length < TextLimit)
          || (OverwriteMode && TextToShow.Length <= TextLimit);
    }

    /// <summary>
    /// The text goes through the TextToShow setter, which cuts it to MaxLength in LCD form and
    /// updates _theStructuredText. A negative caret means writing at the end.
    /// </summary>
    private void WriteCharacter(string character)
    {
      if (CaretPos < 0)
        CaretPos = TextToShow.Length;
      if (InsertMode)
      {
        string text = TextToShow;
        int position = CaretPos;
        CaretPos = position + 1;
        TextToShow = text.Insert(position, character);
      }
      else
      {
        // Overwrite replaces the character at the caret, or appends at the end; e.g. "ABC" with
        // caret 1 and "X" gives "AXC" and caret 2, with the caret capped at TextLimit.
        string head = TextToShow.Substring(0, CaretPos);
        if (TextToShow.Length > CaretPos)
          TextToShow = head + character + TextToShow.Substring(CaretPos + 1);
        else
          TextToShow = head + character;

        if (TextToShow.Length > TextLimit)
          TextToShow = TextToShow.Substring(0, TextLimit);

        CaretPos = CaretPos + 1;
        if (CaretPos > TextLimit)
          CaretPos = TextLimit;
      }
    }

    /// <summary>
    /// Order of steps: skip bare modifier keys, collect Alt codes, swallow navigation keys, delete
    /// any selection, apply the key, collapse the selection onto the caret, repaint, then report
    /// through OnChange.
    /// </summary>
    private void Grid_KeyDown(object sender, KeyEventArgs e)
    {
      bool changed = false;
      bool nextField = false;

      // A bare Caps Lock, Shift or Alt returns without being marked handled and without resetting
      // the Alt code state.
      if (e.Key == Key.Capital) return;
      if (e.Key == Key.LeftShift || e.Key == Key.RightShift) return;
      if (e.SystemKey == Key.LeftAlt || e.SystemKey == Key.RightAlt) return;

      bool controlPressed = (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control;

      //Alt plus a four digit code enters an accented character
      if ((Keyboard.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
      {
        if (!TestAltKeyPressed)
        {
          TestAltKeyPressed = true;
          AltString = "";
          AltChar = "";
        }

        if (e.SystemKey >= Key.D0 && e.SystemKey <= Key.D9)
          AltString += (e.SystemKey - Key.D0).ToString();

        // After four digits the collection ends. AltString is cleared when the next Alt sequence
        // starts.
        if (AltString.Length >= 4)
        {
          TestAltKeyPressed = false;
          AltChar = AltCodeToCharacter(AltString);

          if (AltChar != "")
          {
            // A character outside a non-empty valid set is marked handled, which blocks the write
            // below.
            if (_ValidCharacters != "" && !_ValidCharacters.Contains(AltChar))
              e.Handled = true;

            if (!e.Handled && CanWriteCharacter())
            {
              WriteCharacter(AltChar);
              e.Handled = true;
              changed = true;
              SelectStartPos = SelectEndPos = CaretPos;
              InvalidateTextArea();
              try
              {
                if (OnChange != null && changed)
                  OnChange(TextToShow, nextField);
              }
              catch (SELTETIA.TELLERAError ex)
              {
                new ModalDialog(ex.Message, ex.Title);
              }
            }
          }
        }
      }

      // Alt keystrokes arrive as Key.System and stop here, so Alt digits never reach the selection
      // deletion or the second switch. Escape only sets the caret to -1 here and falls through so
      // that the second switch restores the text.
      switch (e.Key)
      {
        case Key.Tab:
        case Key.Prior:
        case Key.Next:
        case Key.Up:
        case Key.Down:
        case Key.LeftCtrl:
        case Key.RightCtrl:
        case Key.LeftAlt:
        case Key.RightAlt:
        case Key.System:
          e.Handled = true;
          return;
        case Key.Escape:
          CaretPos = -1;
          e.Handled = true;
          break;
      }

      TestAltKeyPressed = false;

      //A selection is removed before the key is applied
      Key key = e.Key;
      // Any key reaching this point, including the arrows, Home and End, first deletes the
      // selection. For example, a selection from 7 to 3 in "ABCDEFGHIJ" leaves "ABCHIJ" with the
      // caret at 3. Backspace is then turned into Key.None, so it does not also delete the
      // character before the caret.
      if (SelectStartPos != SelectEndPos)
      {
        int start = Math.Min(SelectStartPos, SelectEndPos);
        int end = Math.Max(SelectStartPos, SelectEndPos);
        TextToShow = TextToShow.Substring(0, start) + TextToShow.Substring(end);
        CaretPos = start;
        changed = true;
        if (key == Key.Back)
          key = Key.None;
      }

      switch (key)
      {
        // Both flags flip together, keeping them opposite.
        case Key.Insert:
          InsertMode = !InsertMode;
          OverwriteMode = !InsertMode;
          break;

        case Key.Home:
          CaretPos = 0;
          break;

        case Key.End:
          CaretPos = TextToShow.Length;
          break;

        case Key.Left:
          if (CaretPos > 0)
            CaretPos--;
          break;

        case Key.Right:
          // The caret cannot pass the text length or MaxLength − 1.
          if (CaretPos < _MaxLength - 1u && CaretPos < TextToShow.Length)
            CaretPos++;
          break;

        case Key.Delete:
          // Removes the character at the caret; nothing happens at or past the end of the text.
          if (CaretPos < 0 || TextToShow.Length <= CaretPos)
            break;
          TextToShow = TextToShow.Substring(0, CaretPos) + TextToShow.Substring(CaretPos + 1);
          changed = true;
          break;

        // Pads with spaces to the start of the next row if the rest of the text still fits within
        // MaxTextLength. For example, with RowLength 20, caret 5 and length 8, 20 + 3 ≤ 40, so 15
        // spaces are added and the caret moves to 20. When it does not fit, nextField asks the
        // owner to move on instead.
        case Key.Return:
        {
          if (CaretPos < 0)
            CaretPos = TextToShow.Length;
          //Pad with spaces to the start of the next row
          int nextRowStart = (CaretPos / (int)_RowLength + 1) * (int)_RowLength;
          int remaining = TextToShow.Length - CaretPos;
          if (nextRowStart + remaining <= MaxTextLength)
          {
            while (CaretPos % _RowLength != 0)
            {
              TextToShow = TextToShow.Insert(CaretPos, " ");
              CaretPos++;
            }
          }
          else
          {
            nextField = true;
          }
          changed = true;
          break;
        }

        // Removes the character before the caret. The caret still moves back one place when it is
        // past the end of the text.
        case Key.Back:
          if (CaretPos <= 0)
            break;
          if (TextToShow.Length >= CaretPos)
          {
            string head = TextToShow.Substring(0, CaretPos - 1);
            if (TextToShow.Length > CaretPos)
              TextToShow = head + TextToShow.Substring(CaretPos);
            else
              TextToShow = head;
          }
          CaretPos--;
          changed = true;
          break;

        case Key.Space:
          if (!CanWriteCharacter())
            break;
          WriteCharacter(" ");
          changed = true;
          break;

        // Restores the text given to StructuredTextToShow and asks to move to the next field. The
        // caret stays at -1, so the next typed character is appended.
        case Key.Escape:
          changed = true;
          nextField = true;
          TextToShow = InitialString;
          break;

        // A Backspace that was used up by deleting the selection.
        case Key.None:
          break;

        // Ctrl combinations are swallowed here. Other keys are converted to a character, and that
        // character is written only if it is in a non-empty valid set (or the set is empty) and
        // there is room for it.
        default:
          if (controlPressed)
          {
            e.Handled = true;
          }
          else
          {
            char character = SELTETIA.ConvertKeyToChar.GetCharFromKey(e.Key);
            if (_ValidCharacters != "" && !_ValidCharacters.Contains(character))
              e.Handled = true;

            if (!e.Handled && CanWriteCharacter())
            {
              WriteCharacter(character.ToString());
              changed = true;
            }
          }
          break;
      }

      // Every key that reaches this point is marked handled so it does not bubble further, and the
      // selection collapses onto the caret.
      e.Handled = true;
      SelectStartPos = SelectEndPos = CaretPos;
      InvalidateTextArea();

      // Reports the edited text; nextField is true only after Escape or a Return that cannot fit
      // another row.
      if (OnChange != null && changed)
        OnChange(TextToShow, nextField);
    }
    #endregion
  }
}
