/*
 * A modal WPF window for editing a DefaultSettings object: fire and info zones, detector and
 * sounder/beacon types, sensitivities, volume, tone, beacon flash, two outputs, three
 * enable/disable flags and the call-point body colour. The main constructor lays out up to three
 * buttons from a MessageBoxButtons value, sizes the view box against the main window, wires every
 * control to the settings in SetupView and, unless told not to, blocks in ShowDialog. Edits are
 * written into the passed settings instance as they happen. A button press raises OnClick, then
 * sets ButtonResult, then goes through RequestClose, which raises OnClose before the window
 * closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using QuadeTo.Properties;
using TELLERA_System;
using TELLERA_System.TELLERA_System_Structure;

using CaldaTia;


namespace QuadeTo
{
    public partial class ModalDialogDefaults : Window
    {
        /// <summary>
        /// Pairs a brush with an integer position; the constructor stores both arguments as given.
        /// </summary>
        public class ColorPos
        {
            public SolidColorBrush colour;
            public int pos;
            public ColorPos(SolidColorBrush br, int _pos)
            {
                colour = br;
                pos = _pos;
            }
        }
        /// <summary>
        /// Close is the value reported when the header bar's close is used and when the Close
        /// layout's single button is pressed.
        /// </summary>
        public enum DialogResultValue { None, OK, Cancel, Abort, Retry, Ignore, Yes, No, Close }
        /// <summary>
        /// None hides all three buttons, so the window can then only be closed from the header bar
        /// or by calling RequestClose.
        /// </summary>
        public enum MessageBoxButtons { None, OK, OKCancel, AbortRetryIgnore, YesNoCancel, YesNo, RetryCancel, Close }
        /// <summary>
        /// Assigned only in the main constructor; a button the chosen layout does not use keeps the
        /// default None.
        /// </summary>
        private readonly DialogResultValue Button1Result, Button2Result, Button3Result;
        /// <summary>
        /// Stays None when the window is closed from the header bar or through RequestClose
        /// directly, since only the three button handlers set it.
        /// </summary>
        public DialogResultValue ButtonResult = DialogResultValue.None;
        /// <summary>
        /// Receives the dialog and the result of the button pressed; handlers get the result as
        /// this argument because ButtonResult is still unset when OnClick fires.
        /// </summary>
        public delegate void ResultDelegate(ModalDialogDefaults Owner, DialogResultValue Result);
        public delegate void OnCloseDelegate();

        #region WPF Needs
        /// <summary>
        /// The settings instance being edited in place; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private DefaultSettings _DefaultSettings = null;
        public DefaultSettings DefaultSettings { get { return this._DefaultSettings; } }

        /// <summary>
        /// Builds only the XAML content: no settings, no button layout, no sizing, and SetupView is
        /// not called.
        /// </summary>
        public ModalDialogDefaults()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Edits a fresh DefaultSettings with a single OK button and shows the dialog modally at
        /// once.
        /// </summary>
        public ModalDialogDefaults(string Header = "")
            : this(new DefaultSettings(), MessageBoxButtons.OK, Header)
        {
        }

        /// <summary>
        /// With AutoShow true, this constructor returns only after the dialog has closed, so the
        /// caller can read ButtonResult and DefaultSettings straight after construction.
        /// </summary>
        public ModalDialogDefaults(DefaultSettings _Defaults, MessageBoxButtons Buttons, string Header = "", ResultDelegate On_Click = null, bool AutoShow = true, List<string> ButtonTexts = null)
        {
            InitializeComponent();
            this._DefaultSettings = _Defaults;
            // Makes the main window the owner, so the dialog stays above it.
            this.Owner = (Window)Form1.TheForm1;

            HeaderBar.TheTitle = Header;
            HeaderBar.FontSize = 14;
            HeaderBar.OnClose += new QuadeTo.UIComponents.WPF.TELLERA_UI_HeaderBar.CloseDialogDelegate(HeaderBar_OnClose);

            // Custom texts are used only when their count matches the layout's button count; any
            // other count, or null, falls back to the resource strings.
            switch (Buttons)
            {
                case MessageBoxButtons.None:
                    Button1.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    break;

                case MessageBoxButtons.OK:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Hidden;
                    Button3.Visibility = Visibility.Hidden;
                    if (ButtonTexts != null && ButtonTexts.Count == 1)
                        Button1.Content = ButtonTexts[0];
                    else
                        Button1.Content = Properties.Resources.MessageBox_Ok;
                    Button1Result = DialogResultValue.OK;
                    Button1.IsDefault = true;
                    Button1.IsEnabled = true;
                    break;

                case MessageBoxButtons.OKCancel:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Hidden;
                    // The first text goes to the highest-numbered button, e.g. texts ["Save",
                    // "Discard"] put "Save" on Button2, which returns OK, and "Discard" on
                    // Button1, which returns Cancel.
                    if (ButtonTexts != null && ButtonTexts.Count == 2)
                    {
                        Button2.Content = ButtonTexts[0];
                        Button1.Content = ButtonTexts[1];
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Ok;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                    }
                    Button2Result = DialogResultValue.OK;
                    Button1Result = DialogResultValue.Cancel;
                    Button2.IsDefault = true;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    break;

                case MessageBoxButtons.AbortRetryIgnore:
                    Button1.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button3.Visibility = Visibility.Visible;
                    // Three texts map in reverse: [0] to Button3 (Abort), [1] to Button2 (Retry),
                    // [2] to Button1 (Ignore).
                    if (ButtonTexts != null && ButtonTexts.Count == 3)
                    {
                        Button3.Content = ButtonTexts[0];
                        Button2.Content = ButtonTexts[1];
                        Button1.Content = ButtonTexts[2];
                    }
                    else
                    {
                        Button3.Content = Properties.Resources.MessageBox_Abort;
                        Button2.Content = Properties.Resources.MessageBox_Retry;
                        Button1.Content = Properties.Resources.MessageBox_Ignore;
                    }
                    Button3Result = DialogResultValue.Abort;
                    Button2Result = DialogResultValue.Retry;
                    Button1Result = DialogResultValue.Ignore;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    Button3.IsEnabled = true;
                    break;

                case MessageBoxButtons.YesNoCancel:
                    Button3.Visibility = Visibility.Visible;
                    Button2.Visibility = Visibility.Visible;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 3)
                    {
                        Button3.Content = ButtonTexts[0];
                        Button2.Content = ButtonTexts[1];
                        Button1.Content = ButtonTexts[2];
                    }
                    else
                    {
                        Button3.Content = Properties.Resources.MessageBox_Yes;
                        Button2.Content = Properties.Resources.MessageBox_No;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                    }
                    Button3Result = DialogResultValue.Yes;
                    Button2Result = DialogResultValue.No;
                    Button1Result = DialogResultValue.Cancel;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    Button3.IsEnabled = true;
                    Button3.IsDefault = true;
                    break;

                case MessageBoxButtons.YesNo:
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Visible;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 2)
                    {
                        Button2.Content = ButtonTexts[0];
                        Button1.Content = ButtonTexts[1];
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Yes;
                        Button1.Content = Properties.Resources.MessageBox_No;
                    }
                    Button2Result = DialogResultValue.Yes;
                    Button1Result = DialogResultValue.No;
                    Button2.IsDefault = true;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    break;

                case MessageBoxButtons.RetryCancel:
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Visible;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 2)
                    {
                        Button2.Content = ButtonTexts[0];
                        Button1.Content = ButtonTexts[1];
                    }
                    else
                    {
                        Button2.Content = Properties.Resources.MessageBox_Retry;
                        Button1.Content = Properties.Resources.MessageBox_Cancel;
                    }
                    Button1Result = DialogResultValue.Cancel;
                    Button2Result = DialogResultValue.Retry;
                    Button2.IsDefault = true;
                    Button1.IsEnabled = true;
                    Button2.IsEnabled = true;
                    break;

                case MessageBoxButtons.Close:
                    Button3.Visibility = Visibility.Hidden;
                    Button2.Visibility = Visibility.Hidden;
                    Button1.Visibility = Visibility.Visible;
                    if (ButtonTexts != null && ButtonTexts.Count == 1)
                        Button1.Content = ButtonTexts[0];
                    else
                        Button1.Content = Properties.Resources.MessageBox_Close;
                    Button1Result = DialogResultValue.Close;
                    Button1.IsDefault = true;
                    Button1.IsEnabled = true;
                    break;
            }

            // A handler passed here is added to OnClick before ShowDialog runs, which matters
            // because ShowDialog blocks until the window closes.
            if (On_Click != null)
                this.OnClick += On_Click;

            if (Form1.HelpPopup != null && Form1.HelpPopup.IsOpen)
                Form1.HelpPopup.IsOpen = false;

            // 1.5 is the fallback for both ratios when there is no main window.
            double MW_Ratio = 1.5;
            double Notification_Ratio = 1.5;
            if (Form1.TheForm1 != null)
                MW_Ratio = Form1.TheForm1.ActualWidth / Form1.TheForm1.ActualHeight;

            // Keeps the view box's XAML aspect ratio so the height can follow the new width.
            double _temp = VB1.Width / VB1.Height;
            if (Form1.TheForm1 != null)
            {
                // A main window wider than 1.5:1 divides its width by 4.5, otherwise by 3.5; e.g.
                // 1920x1080 gives a ratio of 1.78, so the width is 426.7, and a 400x300 XAML box
                // gets a height of 320.
                VB1.Width = Form1.TheForm1.ActualWidth / ((MW_Ratio > 1.5) ? 4.5 : 3.5);
                VB1.Height = VB1.Width / _temp;
                // Main window width over notification area width, e.g. 1920 / 1600 = 1.2, which
                // scales the 426.7x320 box to 512x384.
                Notification_Ratio = Form1.TheForm1.ActualWidth / Form1.TheForm1.NotificationArea.ActualWidth;
            }
            // Without a main window the XAML size is simply multiplied by 1.5.
            VB1.Height = VB1.Height * Notification_Ratio;
            VB1.Width = VB1.Width * Notification_Ratio;

            // Must run before ShowDialog, because ShowDialog does not return until the window has
            // closed.
            SetupView();
            if (AutoShow)
                this.ShowDialog();
        }

        /// <summary>
        /// OnClose subscribers run while the window is still open, before Close is called.
        /// </summary>
        public void RequestClose()
        {
            this.OnClose?.Invoke();
            Close();
        }

        public event OnCloseDelegate OnClose;

        /// <summary>
        /// Header-bar close reports Close to OnClick but leaves ButtonResult as it was.
        /// </summary>
        private void HeaderBar_OnClose()
        {
            this.OnClick?.Invoke(this, DialogResultValue.Close);
            RequestClose();
        }

        public event ResultDelegate OnClick;

        /// <summary>
        /// All three button handlers share one order: disable the button, raise OnClick with the
        /// preset result, store ButtonResult, then close.
        /// </summary>
        private void Button1_Click(object sender, RoutedEventArgs e)
        {
            // A disabled button raises no further Click events, so a second click before the
            // window closes cannot fire OnClick again.
            Button1.IsEnabled = false;
            this.OnClick?.Invoke(this, Button1Result);
            ButtonResult = Button1Result;
            RequestClose();
        }

        private void Button2_Click(object sender, RoutedEventArgs e)
        {
            Button2.IsEnabled = false;
            this.OnClick?.Invoke(this, Button2Result);
            ButtonResult = Button2Result;
            RequestClose();
        }

        private void Button3_Click(object sender, RoutedEventArgs e)
        {
            Button3.IsEnabled = false;
            this.OnClick?.Invoke(this, Button3Result);
            ButtonResult = Button3Result;
            RequestClose();
        }
        #endregion

        /// <summary>
        /// Each combo box gets its items and initial selection before its SelectionChanged handler
        /// is attached, so setting the starting values does not write back into the settings.
        /// </summary>
        private void SetupView()
        {
            Configuration Config = Form1.TheForm1.TheProject.TheConfig;

            FireZone.ItemsSource = Config.Zones.FireList;
            // Indexes the list by the zone ID, so the ID must be a valid index into FireList; the
            // same holds for InfoZone and InfoList.
            FireZone.SelectedItem = Config.Zones.FireList[(int)_DefaultSettings.FireZone.ID];
            // One handler serves both zone combos and tells them apart by the selected zone's
            // type.
            FireZone.SelectionChanged += Zone_SelectionChanged;

            InfoZone.ItemsSource = Config.Zones.InfoList;
            InfoZone.SelectedItem = Config.Zones.InfoList[(int)_DefaultSettings.InfoZone.ID];
            InfoZone.SelectionChanged += Zone_SelectionChanged;

            DetectorType.ItemsSource = BasicDescriptionLookup<DetectionTypes>.Choices;
            DetectorType.SelectedItem = BasicDescriptionLookup<DetectionTypes>.GetChoice(_DefaultSettings.DetectionType.Value);
            DetectorType.SelectionChanged += _DefaultSettings.DetectionType.OnSelectionChanged;
            // Attached after the settings' own handler, so the not-in-use labels are recomputed
            // after that handler has run.
            DetectorType.SelectionChanged += Type_SelectionChanged;

            SmokeSensitivity.ItemsSource = BasicDescriptionLookup<SmokeSettings>.Choices;
            SmokeSensitivity.SelectedItem = BasicDescriptionLookup<SmokeSettings>.GetChoice(_DefaultSettings.SmokeSetting.Value);
            SmokeSensitivity.SelectionChanged += _DefaultSettings.SmokeSetting.OnSelectionChanged;


            HeatSensitivity.ItemsSource = BasicDescriptionLookup<HeatSettings>.Choices;
            HeatSensitivity.SelectedItem = BasicDescriptionLookup<HeatSettings>.GetChoice(_DefaultSettings.HeatSetting.Value);
            HeatSensitivity.SelectionChanged += _DefaultSettings.HeatSetting.OnSelectionChanged;

            SounderBeaconAudVis.ItemsSource = BasicDescriptionLookup<AudibleVisualType>.Choices;
            SounderBeaconAudVis.SelectedItem = BasicDescriptionLookup<AudibleVisualType>.GetChoice(_DefaultSettings.AudioVisualType.Value);
            SounderBeaconAudVis.SelectionChanged += _DefaultSettings.AudioVisualType.OnSelectionChanged;
            SounderBeaconAudVis.SelectionChanged += Type_SelectionChanged;

            SounderVolume.ItemsSource = BasicDescriptionLookup<VolumeType>.Choices;
            SounderVolume.SelectedItem = BasicDescriptionLookup<VolumeType>.GetChoice(_DefaultSettings.SounderVolume.Value);
            SounderVolume.SelectionChanged += _DefaultSettings.SounderVolume.OnSelectionChanged;

            SelfSoundTone.ItemsSource = BasicDescriptionLookup<ToneSettings>.Choices;
            SelfSoundTone.SelectedItem = BasicDescriptionLookup<ToneSettings>.GetChoice(_DefaultSettings.StandAloneTone.Value);
            SelfSoundTone.SelectionChanged += _DefaultSettings.StandAloneTone.OnSelectionChanged;

            // The flash choices come from VADSetting for a sounder-beacon device, while the
            // selection is looked up through the generic VAD lookup; the combo's DataContext is
            // the flash setting itself.
            BeaconVAD.ItemsSource = VADSetting.VADChoices(DeviceTypeSettings.SounderBeacon);
            BeaconVAD.SelectedItem = BasicDescriptionLookup<VAD>.GetChoice(_DefaultSettings.BeaconFlash.Value);
            BeaconVAD.SelectionChanged += _DefaultSettings.BeaconFlash.OnSelectionChanged;
            BeaconVAD.DataContext = _DefaultSettings.BeaconFlash;

            Output1Option.ItemsSource = BasicDescriptionLookup<FireFaultType>.Choices;
            Output1Option.SelectedItem = BasicDescriptionLookup<FireFaultType>.GetChoice(_DefaultSettings.Output1Type.Value);
            Output1Option.SelectionChanged += _DefaultSettings.Output1Type.OnSelectionChanged;

            Output2Option.ItemsSource = BasicDescriptionLookup<FireFaultType>.Choices;
            Output2Option.SelectedItem = BasicDescriptionLookup<FireFaultType>.GetChoice(_DefaultSettings.Output2Type.Value);
            Output2Option.SelectionChanged += _DefaultSettings.Output2Type.OnSelectionChanged;

            
            // Check boxes show Enabled as checked, and each Click goes straight to the matching
            // setting's OnClick handler.
            SelfSoundMode.IsChecked = _DefaultSettings.SelfSoundMode.Value == EnableDisableSettings.Enabled;
            SelfSoundMode.Click += _DefaultSettings.SelfSoundMode.OnClick;

            IndiviSounderDelay.IsChecked = _DefaultSettings.IndivSounderDelay.Value == EnableDisableSettings.Enabled;
            IndiviSounderDelay.Click += _DefaultSettings.IndivSounderDelay.OnClick;

            IndiviBeaconDelay.IsChecked = _DefaultSettings.IndivBeaconDelay.Value == EnableDisableSettings.Enabled;
            IndiviBeaconDelay.Click += _DefaultSettings.IndivBeaconDelay.OnClick;

            // A label is shown over a control that the current type makes irrelevant: smoke for
            // HeatOnly, heat for SmokeOnly, sounder for BeaconOnly, beacon for SounderOnly. Hidden
            // keeps the label's layout space.
            SmokeNotInUse.Visibility = _DefaultSettings.DetectionType.Value == DetectionTypes.HeatOnly ? Visibility.Visible : Visibility.Hidden;
            HeatNotInUse.Visibility = _DefaultSettings.DetectionType.Value == DetectionTypes.SmokeOnly ? Visibility.Visible : Visibility.Hidden;
            SounderNotInUse.Visibility = _DefaultSettings.AudioVisualType.Value == AudibleVisualType.BeaconOnly ? Visibility.Visible : Visibility.Hidden;
            BeaconNotInUse.Visibility = _DefaultSettings.AudioVisualType.Value == AudibleVisualType.SounderOnly ? Visibility.Visible : Visibility.Hidden;

            // The colour choices are those offered for a new Callpoint; selecting one goes through
            // MCPOption_SelectionChanged rather than a handler on the setting.
            MCPOption.ItemsSource = ColourSetting.ColourChoices(new Callpoint());
            MCPOption.SelectedItem = BasicDescriptionLookup<Colours>.GetChoice(_DefaultSettings.MCPBodyColour.Value);
            MCPOption.SelectionChanged += MCPOption_SelectionChanged;
        }

        /// <summary>
        /// Replaces MCPBodyColour with a new ColourSetting built from the chosen value instead of
        /// updating the existing setting object.
        /// </summary>
        private void MCPOption_SelectionChanged(object sender, SelectionChangedEventArgs e )
        {
            // AddedItems is empty when the selection is cleared, in which case the colour is left
            // unchanged.
            if(e.AddedItems.Count > 0)
            {
                DefaultSettings.MCPBodyColour = new ColourSetting((CaldaTia.Colours)((BasicDescriptionLookup<Colours>.ValueClass)e.AddedItems[0]).Value);
            }
        }

        /// <summary>
        /// Applies the same visibility rules as the end of SetupView, using the values as they
        /// stand after the type combo's settings handler has run.
        /// </summary>
        private void Type_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SmokeNotInUse.Visibility = _DefaultSettings.DetectionType.Value == DetectionTypes.HeatOnly ? Visibility.Visible : Visibility.Hidden;
            HeatNotInUse.Visibility = _DefaultSettings.DetectionType.Value == DetectionTypes.SmokeOnly ? Visibility.Visible : Visibility.Hidden;
            SounderNotInUse.Visibility = _DefaultSettings.AudioVisualType.Value == AudibleVisualType.BeaconOnly ? Visibility.Visible : Visibility.Hidden;
            BeaconNotInUse.Visibility = _DefaultSettings.AudioVisualType.Value == AudibleVisualType.SounderOnly ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Routing goes by the selected zone's TheType, not by the sender, so a fire zone always
        /// sets FireZone whichever combo it was picked from.
        /// </summary>
        private void Zone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.AddedItems.Count > 0)
            {
                Zone TheZone = (Zone)e.AddedItems[0];
                // Zones of any other type leave both settings unchanged.
                switch(TheZone.TheType)
                {
                    case Zone.ZoneType.Fire:
                        _DefaultSettings.FireZone = TheZone;
                        break;
                    case Zone.ZoneType.Info:
                        _DefaultSettings.InfoZone = TheZone;
                        break;
                }
            }
        }
    }
}
