/*
 * Edits the fire and info zones of a Configuration in two DataGrids, each paired with an on-screen
 * LCD work area that shows and edits the selected zone's name. Setup must run first: it stores the
 * configuration, wires the grid and LCD handlers, loads the editable zones and builds the grid
 * columns. LCD edits and bulk menu actions write straight into the configuration's zones and then
 * reassign the grid's ItemsSource to a fresh list so the rows redraw. Zone enablement changes are
 * queued and sent as one command after a short timer countdown; when it completes, both grids are
 * rebuilt on the UI thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;
using TELLERA_System.TELLERA_System_Structure;
using CheckState = System.Windows.Forms.CheckState;
using Label = System.Windows.Forms.Label;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    ///     Interaction logic for ZoneEditorControl.xaml
    /// </summary>
    public partial class ZoneEditorControl : UserControl, IDisposable
    {
        /// <summary>
        /// Assigned only in Setup; every handler below reads it, so none of them can run correctly
        /// before Setup.
        /// </summary>
        private Configuration TheConfiguration;
        /// <summary>
        /// Zones waiting to go out in the next enablement command; concurrent because it is filled
        /// on the UI thread and read from the timer's thread-pool callback.
        /// </summary>
        public ConcurrentQueue<Zone> ZoneControlList;
        /// <summary>
        /// The lists last loaded by Setup or UpdateZoneData; the bulk handlers and LCD handlers
        /// bind the grids to new lists without updating these fields.
        /// </summary>
        public Collection<Zone> FireZones;
        public Collection<Zone> InfoZones;
        /// <summary>
        /// 200 ms countdown timer that batches zone enablement changes before one command is sent.
        /// </summary>
        private readonly System.Timers.Timer ControlTimer;
        /// <summary>
        /// Ticks left before the queued zones are sent; raised by zn_ZoneEnableEvent (capped at 5)
        /// and lowered once per tick.
        /// </summary>
        private Int32 TimerCount;
        private Boolean ShowDisable;
        private Boolean ShowDelayed;

        /// <summary>
        /// Page titles picked in Setup and shown by ZoneTabControl_SelectionChanged.
        /// </summary>
        public String FireTitle = "";
        public String InfoTitle = "";

        public ZoneEditorControl()
        {
            InitializeComponent();
            ZoneControlList = new ConcurrentQueue<Zone>();
            // Created stopped; zn_ZoneEnableEvent starts it when a zone is queued.
            ControlTimer = new System.Timers.Timer();
            ControlTimer.Elapsed += ControlTimer_Elapsed;
            ControlTimer.Interval = 200;
            ControlTimer.Enabled = false;
        }

        /// <summary>
        /// Runs on a thread-pool thread, since the timer has no synchronizing object. Each tick
        /// lowers TimerCount; the tick that brings it to zero sends the queue. Example: three
        /// enable events before the first tick raise the count to 3, so the command is built on the
        /// third tick, about 600 ms later.
        /// </summary>
        private void ControlTimer_Elapsed(Object sender, ElapsedEventArgs e)
        {
            if (TimerCount > 0)
            {
                if (--TimerCount == 0)
                {
                    if (ZoneControlList != null && ZoneControlList.Count() > 0)
                    {
                        // With no comms stream no command is built, but the timer is still stopped
                        // below and the zones stay in the queue.
                        if (Form1.TheForm1.TheProj.TheCommsStream != null)
                        {
                            var cmnd =
                                new TalvoMex.ZoneOrGroupEnablementCommand(Form1.TheForm1.TheProj.TheCommsStream,
                                    TheConfiguration, ZoneControlList, true);
                            // The command is handed the queue itself, so it sees any zone enqueued
                            // before it reads the queue.
                            cmnd.OnComplete += Cmnd_OnComplete;
                        }

                        // The timer stops only in this branch, where the queue held zones when the
                        // count reached zero.
                        ControlTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// The completion may arrive off the UI thread, and UpdateZoneData touches the grids, so it
        /// is posted to the control's Dispatcher rather than called directly.
        /// </summary>
        private void Cmnd_OnComplete()
        {
            Dispatcher.BeginInvoke(new UpdateZoneDataDelegate(UpdateZoneData), null);
        }

        /// <summary>
        ///     Some basic setup functions that tailor the panel depending on which panel it is that called this.
        /// </summary>
        /// <param name="TargetConfiguration">The configuration that will be loaded with zone information</param>
        /// <param name="showdisable">Determines if only the enable/disable tab is shown</param>
        /// <param name="showdelayed">Determines if only the delayed configuration is shown</param>
        public void Setup(Configuration TargetConfiguration, Boolean showdisable, Boolean showdelayed)
        {
            // Each call subscribes every handler again and adds another pair of columns per grid,
            // so one call per control keeps one subscription and two columns.
            ShowDisable = showdisable;
            ShowDelayed = showdelayed;
            TheConfiguration = TargetConfiguration;
            FireZoneGridView.SelectedCellsChanged += FireZoneGridView_SelectedCellsChanged;
            InfoZoneGridView.SelectedCellsChanged += InfoZoneGridView_SelectedCellsChanged;
            // Sixteen characters, the same limit the grid's name editor gets in SetupZoneDataGrid.
            LCD7WorkArea.MaxTextLength = 16;
            LCD8WorkArea.MaxTextLength = 16;
            // Only LCD7 gets the routed text handler; OnZoneTextChanged finds its zone through the
            // DataContext that the fire grid handlers set on LCD7.
            LCD7WorkArea.AddHandler(TELLERA_UI_LCDscreen.TextChangedEvent, new RoutedEventHandler(OnZoneTextChanged));
            LCD7WorkArea.OnChange += LCD7WorkArea_OnChange;
            LCD8WorkArea.OnChange += LCD8WorkArea_OnChange;
            // In disable mode the LCD text viewers are hidden and the ShowAll panels appear;
            // otherwise the reverse, with the ShowAll panels collapsed so they take no space.
            if (showdisable)
            {
                FireTitle = Properties.Resources.PanelFireZoneDisable_Title;
                InfoTitle = Properties.Resources.PanelInfoZoneDisable_Title;
                FireZoneTextViewer.Visibility = Visibility.Hidden;
                ShowAllFire.Visibility = Visibility.Visible;
                InfoZoneTextViewer.Visibility = Visibility.Hidden;
                ShowAllInfo.Visibility = Visibility.Visible;
            }
            else
            {
                FireTitle = Properties.Resources.PanelFireZone_Title;
                InfoTitle = Properties.Resources.PanelInfoZone_Title;
                FireZoneTextViewer.Visibility = Visibility.Visible;
                ShowAllFire.Visibility = Visibility.Collapsed;
                InfoZoneTextViewer.Visibility = Visibility.Visible;
                ShowAllInfo.Visibility = Visibility.Collapsed;
            }

            FireZones = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
            FireZoneGridView.ItemsSource = FireZones;
            SetupZoneDataGrid(FireZoneGridView, ShowDisable, ShowDelayed);
            // Selecting row 0 raises SelectedCellsChanged, which loads the first zone into the
            // LCD.
            FireZoneGridView.SelectedIndex = 0;

            InfoZones = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
            // The info tab is shown only when there is at least one editable info zone.
            if (InfoZones.Count() > 0)
            {
                ZoneInfoPage.Visibility = Visibility.Visible;
                InfoZoneGridView.ItemsSource = InfoZones;
                SetupZoneDataGrid(InfoZoneGridView, ShowDisable, ShowDelayed);
                InfoZoneGridView.SelectedIndex = 0;
            }
            else
            {
                ZoneInfoPage.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Reloads both lists from the configuration and rebuilds the columns; the columns are
        /// cleared first because SetupZoneDataGrid only adds columns. Unlike Setup, the info grid
        /// is rebuilt even when it has no zones.
        /// </summary>
        public void UpdateZoneData()
        {
            FireZones = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
            FireZoneGridView.ItemsSource = FireZones;
            FireZoneGridView.Columns.Clear();
            SetupZoneDataGrid(FireZoneGridView, ShowDisable, ShowDelayed);
            InfoZones = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
            InfoZoneGridView.ItemsSource = InfoZones;
            InfoZoneGridView.Columns.Clear();
            SetupZoneDataGrid(InfoZoneGridView, ShowDisable, ShowDelayed);
        }

        /// <summary>
        /// Queues a zone for the batched enablement command. Each call adds one tick, up to 5, so a
        /// burst of changes is held back at most about one second (5 × 200 ms) after the last tick
        /// it raised; Start is harmless if the timer is already running.
        /// </summary>
        private void zn_ZoneEnableEvent(Zone TheZone)
        {
            if (ZoneControlList != null)
            {
                ZoneControlList.Enqueue(TheZone);
                if(TimerCount < 5) { TimerCount++; }
                ControlTimer.Start();
            }
        }

        /// <summary>
        /// Handles the routed text change from LCD7: the new text is trimmed and written into the
        /// name of the zone bound to the screen's DataContext, and the configuration is marked
        /// dirty. Any mismatch in sender, event type, DataContext or a null value leaves the zone
        /// untouched.
        /// </summary>
        private void OnZoneTextChanged(Object sender, RoutedEventArgs e)
        {
            var screen = sender as TELLERA_UI_LCDscreen;
            if (screen != null)
            {
                var et = e as SELTETIA.StructuredTextChangedEventArgs;
                if (et != null)
                {
                    var TZ = screen.DataContext as Zone;
                    if (TZ != null)
                    {
                        String Tnew = et.Value;
                        if (Tnew != null)
                        {
                            TZ.ZoneName.SetString(Tnew.Trim());
                            TheConfiguration.IsDirty = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raised after a cell selection loads a zone into the matching LCD, so a host can react to
        /// the selection.
        /// </summary>
        public delegate void SelectedCellsUpdatedDele();

        public event SelectedCellsUpdatedDele OnFireSelectedCellsChanged;

        public event SelectedCellsUpdatedDele OnInfoSelectedCellsChanged;

        /// <summary>
        /// Used by Cmnd_OnComplete to post UpdateZoneData to the Dispatcher.
        /// </summary>
        public delegate void UpdateZoneDataDelegate();

        /// <summary>
        /// Stops the timer and detaches its handler without disposing it, so a later Start produces
        /// ticks that nothing handles; Dispose does the same and also releases the timer.
        /// </summary>
        public void KillTimer()
        {
            if(ControlTimer != null)
            {
                ControlTimer.Stop();
                ControlTimer.Elapsed -= ControlTimer_Elapsed;
            }
        }

        #region Zone Editor Events for Fire/Info Tabs

        /// <summary>
        /// Each bulk handler sets one property on every editable zone of one type, then binds the
        /// grid to a freshly queried list so the new values appear.
        /// </summary>
        private void EnableAllFireZones(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.Enabled = CaldaTia.EnableDisableSettings.Enabled;
            }

            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
        }

        private void DisableAllFireZones(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.Enabled = CaldaTia.EnableDisableSettings.Disabled;
            }

            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
        }

        private void DelayAllFireZones(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
            }

            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
        }

        private void GlobalAllFireSounders(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.DefaultSounderMode = CaldaTia.SounderOperationType.Global;
            }
            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
        }

        private void ZonalAllFireSounders(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.DefaultSounderMode = CaldaTia.SounderOperationType.Zonal;
            }
            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
        }

        private void TwoStageAllFireSounders(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.DefaultSounderMode = CaldaTia.SounderOperationType.TwoStage;
            }
            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
        }
        private void EnableAllInfoZones(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.Enabled = CaldaTia.EnableDisableSettings.Enabled;
            }

            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
        }

        private void DisableAllInfoZones(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.Enabled = CaldaTia.EnableDisableSettings.Disabled;
            }

            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
        }

        private void DelayAllInfoZones(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
            }

            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
        }

        private void GlobalAllInfoSounders(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.DefaultSounderMode = CaldaTia.SounderOperationType.Global;
            }
            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
        }

        private void ZonalAllInfoSounders(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.DefaultSounderMode = CaldaTia.SounderOperationType.Zonal;
            }
            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
        }

        private void TwoStageAllInfoSounders(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.DefaultSounderMode = CaldaTia.SounderOperationType.TwoStage;
            }
            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
        }

        private void CoincidenceFire_Off(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.Coincidence = CaldaTia.CoincidenceType.Off;
            }
            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);

        }

        private void CoincidenceFire_2_Dev(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.Coincidence = CaldaTia.CoincidenceType.AnyTwoDevices;
            }
            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);

        }

        private void CoincidenceFire_Any_2(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire))
            {
                cx.Coincidence = CaldaTia.CoincidenceType.AnyTwoInAZone;
            }
            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);

        }

        private void CoincidenceInfo_Off(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.Coincidence = CaldaTia.CoincidenceType.Off;
            }
            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);

        }

        private void CoincidenceInfo_2_Dev(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.Coincidence = CaldaTia.CoincidenceType.AnyTwoDevices;
            }
            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);

        }

        private void CoincidenceInfo_Any_2(Object sender, RoutedEventArgs e)
        {
            foreach (var cx in TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info))
            {
                cx.Coincidence = CaldaTia.CoincidenceType.AnyTwoInAZone;
            }
            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
        }

        #endregion

        #region Zone Editor Events for the LCD on screen

        /// <summary>
        /// Writes the LCD text into the fire zone whose number is the selected row index plus one
        /// (row 4 is zone 5), on the basis that the grid lists zones in number order starting at 1.
        /// The text goes through the LCD-to-string conversion first.
        /// </summary>
        private void LCD7WorkArea_OnChange(String ZoneName, Boolean next)
        {
            TheConfiguration.Zones.ParticularZone(Zone.ZoneType.Fire, (uint)(FireZoneGridView.SelectedIndex + 1)).ZoneName.SetString(CaldaTia.TELLERABasicDevice.ConvertLCDStringToString(ZoneName.ToString()));
            FireZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Fire);
            // With next set, selection moves one row down unless the index is already 48 or more,
            // so stepping stops at row 48, zone 49. Example: renaming zone 5 from row 4 moves
            // selection to row 5 and scrolls to zone 6.
            if (next)
            {
                if (FireZoneGridView.SelectedIndex < 48)
                {
                    FireZoneGridView.SelectedIndex++;
                }
            }

            FireZoneGridView.ScrollIntoView(
                TheConfiguration.Zones.ParticularZone(Zone.ZoneType.Fire, (uint)(FireZoneGridView.SelectedIndex + 1)));
            // Sets DirtyFlag here, whereas OnZoneTextChanged sets IsDirty.
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Same as the fire handler, for the info grid and LCD8, with the same row-plus-one
        /// numbering and 48-row stepping limit.
        /// </summary>
        private void LCD8WorkArea_OnChange(String ZoneName, Boolean next)
        {
            TheConfiguration.Zones.ParticularZone(Zone.ZoneType.Info, (uint)(InfoZoneGridView.SelectedIndex + 1)).ZoneName.SetString(CaldaTia.TELLERABasicDevice.ConvertLCDStringToString(ZoneName.ToString()));
            InfoZoneGridView.ItemsSource = TheConfiguration.Zones.ListOnlyEditable(Zone.ZoneType.Info);
            if (next)
            {
                if (InfoZoneGridView.SelectedIndex < 48)
                {
                    InfoZoneGridView.SelectedIndex++;
                }
            }

            InfoZoneGridView.ScrollIntoView(
                TheConfiguration.Zones.ParticularZone(Zone.ZoneType.Info, (uint)(InfoZoneGridView.SelectedIndex + 1)));
            TheConfiguration.DirtyFlag = true;
        }

        #endregion

        /// <summary>
        /// Only a selection that adds cells updates the LCD; the first added cell's row item is
        /// taken as the zone. LCD8 gets the text but no DataContext.
        /// </summary>
        private void InfoZoneGridView_SelectedCellsChanged(Object sender, SelectedCellsChangedEventArgs e)
        {
            if (e.AddedCells.Count > 0)
            {
                LCD8WorkArea.StructuredTextToShow = ((Zone) e.AddedCells[0].Item).ZoneName;
                OnInfoSelectedCellsChanged?.Invoke();
            }
        }

        /// <summary>
        /// LCD7 gets both the zone as DataContext, which OnZoneTextChanged relies on, and its name
        /// as the text to show.
        /// </summary>
        private void FireZoneGridView_SelectedCellsChanged(Object sender, SelectedCellsChangedEventArgs e)
        {
            if (e.AddedCells.Count > 0)
            {
                LCD7WorkArea.DataContext = (Zone) e.AddedCells[0].Item;
                LCD7WorkArea.StructuredTextToShow = ((Zone) e.AddedCells[0].Item).ZoneName;
                OnFireSelectedCellsChanged?.Invoke();
            }
        }

        /// <summary>
        /// Tab 1 shows the info title and any other index the fire title. The title is recomputed
        /// from the tab's current index, so selection events that bubble up from the grids inside
        /// the tabs just set the same title again.
        /// </summary>
        private void ZoneTabControl_SelectionChanged(Object sender, SelectionChangedEventArgs e)
        {
            var tab = (TabControl) sender;
            switch (tab.SelectedIndex)
            {
                case 1:
                    ZonePageTitle.Content = InfoTitle;
                    break;
                case 0:
                default:
                    ZonePageTitle.Content = FireTitle;
                    break;
            }
        }

        /// <summary>
        ///     A more complex bit of GUI code, here we attach all of the setters that decide just how we want the data
        ///     grid box to look when we render. Here, we stop users editing the zone name when showing zone enablement,
        ///     and we reformat what the user sees in the number and the name box.
        /// </summary>
        /// <param name="TheDataGrid">The data grid object to be styled and displayed</param>
        /// <param name="ShowDisable">True if display zone enable, false if display zone names.</param>
        /// <param name="ShowDelayed">True if we're showing the delay button, false if not.</param>
        private void SetupZoneDataGrid(DataGrid TheDataGrid, Boolean ShowDisable, Boolean ShowDelayed)
        {
            // Adds a read-only number column and a name column to the grid; it never removes
            // columns, so callers clear the grid's columns before calling it again.
            DataGridTextColumn ColText;
            Style TextCellNormalStyle = new Style(typeof(TextBlock));
            TextCellNormalStyle.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = System.Windows.HorizontalAlignment.Center});
            TextCellNormalStyle.Setters.Add(new Setter { Property = Control.FontSizeProperty, Value = Double.Parse("14")});

            Style TextCellNormalLStyle = new Style(typeof(TextBlock));
            TextCellNormalLStyle.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = System.Windows.HorizontalAlignment.Left });
            TextCellNormalLStyle.Setters.Add(new Setter { Property = Control.FontSizeProperty, Value = Double.Parse("14") });

            Style x = new Style(typeof(DataGridCell));
            x.Setters.Add(new Setter { Property = HorizontalAlignmentProperty, Value = System.Windows.HorizontalAlignment.Center });

            // Turned off so only the two columns added here appear instead of one per Zone
            // property.
            TheDataGrid.AutoGenerateColumns = false;
            // Column for the zone number
            ColText = new DataGridTextColumn();
            ColText.Header = Properties.Resources.ZoneGroupEditor_Number;
            ColText.IsReadOnly = true;
            Binding b = new Binding("ID");
            // "D2" pads the ID to two digits: 7 shows as "07", 12 as "12".
            b.StringFormat = "D2";
            ColText.Binding = b;
            ColText.Width = 100;
            ColText.CanUserSort = false;

            ColText.ElementStyle = TextCellNormalStyle;
            TheDataGrid.Columns.Add(ColText);

            // Column for the zone or group name
            ColText = new DataGridTextColumn();
            ColText.Header = Properties.Resources.ZoneGroupEditor_Name;
            // In disable mode the name cannot be edited; otherwise cells open a TextBox limited
            // below to 16 characters.
            if (ShowDisable)
            {
                ColText.IsReadOnly = true; // Show zone enable switch
            }
            else
            {
                ColText.IsReadOnly = false;   // Show zone name
            }

            Binding b2 = new Binding("Name");
            // PropertyChanged pushes each keystroke to the zone's Name at once, not only when the
            // cell loses focus.
            b2.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            ColText.Binding = b2;
            // Star width: the column takes the remaining space, weighted 250 against any other
            // star columns.
            ColText.Width = new DataGridLength(250, DataGridLengthUnitType.Star);
            ColText.EditingElementStyle = new Style() { TargetType = typeof(TextBox) };
            ColText.ElementStyle = TextCellNormalLStyle;
            Setter sMaxLengthSetter = new Setter() { Property = TextBox.MaxLengthProperty, Value = 16 };
            ColText.EditingElementStyle.Setters.Add(sMaxLengthSetter);
            Setter S2 = new Setter { Property = Control.FontSizeProperty, Value = Double.Parse("14") };
            ColText.EditingElementStyle.Setters.Add(S2);
            ColText.CanUserSort = false;
            TheDataGrid.Columns.Add(ColText);
        }

        /// <summary>
        /// Standard dispose pattern; the finalizer is suppressed because Dispose(Boolean) has
        /// already released the timer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

    protected virtual void Dispose(Boolean disposing)
    {
        // The disposing flag is not consulted; the timer is stopped, detached and disposed in
        // either case.
        if (ControlTimer != null)
        {
            ControlTimer.Stop();
            ControlTimer.Elapsed -= ControlTimer_Elapsed;
            ControlTimer.Dispose();
        }
    }

        private void FireZoneGridView_LostKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        private void InfoZoneGridView_LostKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {

        }

        /// <summary>
        /// Keyboard moves change the selected row, so the LCD is reloaded from SelectedItem when a
        /// key is released; as with cell selection, only the fire LCD gets the zone as DataContext.
        /// </summary>
        private void FireZoneGridView_KeyUp(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            if(sender != null)
            {
                DataGrid TheDataGrid = (DataGrid) sender;
                if(TheDataGrid.SelectedItem != null)
                {
                    LCD7WorkArea.DataContext = (Zone) TheDataGrid.SelectedItem;
                    LCD7WorkArea.StructuredTextToShow = ((Zone)TheDataGrid.SelectedItem).ZoneName;
                }
            }
        }

        private void InfoZoneGridView_KeyUp(Object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (sender != null)
            {
                DataGrid TheDataGrid = (DataGrid)sender;
                if (TheDataGrid.SelectedItem != null)
                {
                    LCD8WorkArea.StructuredTextToShow = ((Zone)TheDataGrid.SelectedItem).ZoneName;
                }
            }
        }

        /// <summary>
        /// Runs on every layout pass of the window and puts a fresh edit-hint tooltip on each name
        /// cell of the rows that have containers. The header text comes from a resource, so a
        /// column matches here only when that resource reads exactly "Name".
        /// </summary>
        private void FireZoneGridView_LayoutUpdated(Object sender, EventArgs e)
        {
            if (FireZoneGridView != null)
            {
                foreach (DataGridColumn column in FireZoneGridView.Columns)
                {
                    if (column.Header as String == "Name")
                    {
                        var gridRows = GetDataGridRows(FireZoneGridView);
                        // Count() walks the lazy row sequence once, and the foreach walks it
                        // again.
                        if (gridRows != null && gridRows.Count() > 0)
                        {
                            foreach (DataGridRow row in gridRows)
                            {
                                FrameworkElement cell = column.GetCellContent(row);
                                if (cell != null)
                                {
                                    ToolTip tt = new ToolTip() { Content = Properties.Resources.ZoneEditor_EditHint };
                                    cell.ToolTip = tt;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same tooltip pass as the fire grid, applied to the info grid.
        /// </summary>
        private void InfoZoneGridView_LayoutUpdated(Object sender, EventArgs e)
        {
            if (InfoZoneGridView != null)
            {
                foreach (DataGridColumn column in InfoZoneGridView.Columns)
                {
                    if (column.Header as String == "Name")
                    {
                        var gridRows = GetDataGridRows(InfoZoneGridView);
                        if (gridRows != null && gridRows.Count() > 0)
                        {
                            foreach (DataGridRow row in gridRows)
                            {
                                FrameworkElement cell = column.GetCellContent(row);
                                if (cell != null)
                                {
                                    ToolTip tt = new ToolTip() { Content = Properties.Resources.ZoneEditor_EditHint };
                                    cell.ToolTip = tt;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Lazily yields the row containers for the grid's items; items with no generated
        /// container, such as rows the grid has virtualized away, are skipped, and a grid with no
        /// ItemsSource yields nothing.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource as System.Collections.IEnumerable;
            if (null == itemsSource) yield break;
            foreach (var item in itemsSource)
            {
                if (grid.ItemContainerGenerator.ContainerFromItem(item) is DataGridRow row)
                    yield return row;
            }
        }
    }
}
