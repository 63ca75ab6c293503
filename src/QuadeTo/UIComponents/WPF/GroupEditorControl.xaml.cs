/*
 * Shows a configuration's editable fire and info groups in two data grids, where the user can
 * rename groups, toggle enabled and delayed, and apply those settings to every group at once.
 * Setup must run first: it stores the configuration, loads both group lists, subscribes to each
 * group's change event and builds the grid columns. Two LCD work areas mirror the selected row's
 * name, and edits made there are written back to the matching group. Group change events are
 * queued and counted, and a one-second timer counts them down before the queued groups are handed
 * to a ZoneOrGroupEnablementCommand on the project's comms stream.
 */
using TELLERA_System.TELLERA_System_Structure;
using TalvoMex;
using CaldaTia;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace QuadeTo.UIComponents.WPF
{

    /// <summary>
    /// Interaction logic for GroupEditorControl.xaml
    /// </summary>
    public partial class GroupEditorControl : UserControl, IDisposable
    {
        /// <summary>
        /// Set only by Setup; the handlers use it with null-forgiving operators, so they assume
        /// Setup has already run.
        /// </summary>
        private Configuration? TheConfiguration;
        /// <summary>
        /// Collects every group that has raised a change event since the control was created. A
        /// concurrent queue is used because the timer callback reads it on a different thread from
        /// the one that fills it.
        /// </summary>
        public ConcurrentQueue<Group>? GroupControlList;
        /// <summary>
        /// Each group in these lists is subscribed to gp_GroupEnableEvent in Setup and unsubscribed
        /// in Dispose, so the lists must stay the same ones used for both steps.
        /// </summary>
        public List<Group>? FireGroups;
        public List<Group>? InfoGroups;
        /// <summary>
        /// Titles shown in GroupPageTitle for the fire and info tabs, chosen in Setup by the
        /// disable flag.
        /// </summary>
        public string FireTitle = "";
        public string InfoTitle = "";

        /// <summary>
        /// A System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, so its
        /// handler touches only the queue, the counter and the comms command.
        /// </summary>
        private readonly Timer ControlTimer;
        /// <summary>
        /// Ticks left before the queued changes are sent: raised by one per group event, never
        /// above 3, and lowered by one on each one-second tick.
        /// </summary>
        private int TimerCount;

        public GroupEditorControl()
        {
            this.InitializeComponent();

            GroupControlList = new ConcurrentQueue<Group>();

            // Starts disabled, ticks every 1000 ms and only starts running once a group change
            // arrives.
            ControlTimer = new Timer();
            ControlTimer.Elapsed += ControlTimer_Elapsed;
            ControlTimer.Interval = 1000;
            ControlTimer.Enabled = false;
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unsubscribing with a new delegate instance works because delegates compare equal when
        /// they share the same target and method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            if (ControlTimer != null)
            {
                ControlTimer.Stop();
                ControlTimer.Elapsed -= ControlTimer_Elapsed;
                ControlTimer.Dispose();
            }

            if (FireGroups is not null)
            {
                foreach (Group g in FireGroups)
                {
                    g.GroupChangedEvent -= new Group.GroupEnableChangedDelegate(gp_GroupEnableEvent);
                }
            }

            if (InfoGroups is not null)
            {
                foreach (Group g in InfoGroups)
                {
                    g.GroupChangedEvent -= new Group.GroupEnableChangedDelegate(gp_GroupEnableEvent);
                }
            }
        }

        /// <summary>
        /// Sends the queued group changes once the countdown reaches zero. For example, three
        /// changes in quick succession push TimerCount to 3, so ticks at about 1, 2 and 3 seconds
        /// bring it to 2, 1 and 0, and the command is built on the third tick.
        /// </summary>
        private void ControlTimer_Elapsed(object? sender, ElapsedEventArgs e)
        {

            if (this.TimerCount > 0)
            {

                this.TimerCount--;

                // When the count reaches zero but the queue is empty, nothing is sent and the
                // timer is left running.
                if ((this.TimerCount == 0) && (this.GroupControlList is not null) && (this.GroupControlList.Count() > 0))
                {
                    // With no comms stream, nothing is sent here, but the timer is still stopped
                    // below and the queue keeps its entries.
                    if (Form1.TheForm1.TheProj.TheCommsStream is not null)
                    {
                        // The queue itself is passed to the command along with the configuration
                        // and a true flag; the command object is not kept.
                        _ = new ZoneOrGroupEnablementCommand(Form1.TheForm1.TheProj.TheCommsStream, TheConfiguration!, this.GroupControlList!, true);
                    }
                    ControlTimer.Stop();
                }
            }

        }

        /// <summary>
        /// The showdisable flag picks the "disable" titles, shows the "show all" boxes in place of
        /// the text viewers, makes the name column read-only and shows the enabled column. The
        /// showdelayed flag only controls whether the delayed column is visible.
        /// </summary>
        public void Setup(Configuration TargetConfiguration, bool showdisable, bool showdelayed)
        {
            bool EditorShowDisableGroup = showdisable;
            bool EditorShowDelayedGroup = showdelayed;

            this.TheConfiguration = TargetConfiguration;

            // These handlers keep each LCD work area in step with its grid's selection and write
            // LCD edits back to the selected group. Each call to Setup adds them again.
            FireGroupGridView.SelectedCellsChanged += FireGroupGridView_SelectedCellsChanged;
            InfoGroupGridView.SelectedCellsChanged += InfoGroupGridView_SelectedCellsChanged;
            LCD9WorkArea.OnChange += new TELLERA_UI_LCDscreen.OnChangeDelegate(lcdText7_OnChange);
            LCD10WorkArea.OnChange += new TELLERA_UI_LCDscreen.OnChangeDelegate(lcdText8_OnChange);

            if (showdisable)
            {
                FireTitle = Properties.Resources.PanelFireGroupDisable_Title;
                InfoTitle = Properties.Resources.PanelInfoGroupDisable_Title;

                FireGroupTextViewer.Visibility = Visibility.Hidden;
                ShowAllFireGroupBox.Visibility = Visibility.Visible;

                InfoGroupTextViewer.Visibility = Visibility.Hidden;
                ShowAllInfoGroupBox.Visibility = Visibility.Visible;
            }
            else
            {
                FireTitle = Properties.Resources.PanelFireGroup_Title;
                InfoTitle = Properties.Resources.PanelInfoGroup_Title;

                FireGroupTextViewer.Visibility = Visibility.Visible;
                ShowAllFireGroupBox.Visibility = Visibility.Collapsed;

                InfoGroupTextViewer.Visibility = Visibility.Visible;
                ShowAllInfoGroupBox.Visibility = Visibility.Collapsed;
            }

            // Only groups that ListOnlyEditable returns are shown and subscribed. Their change
            // events feed the send queue through gp_GroupEnableEvent.
            FireGroups = this.TheConfiguration.Groups!.ListOnlyEditable(Group.GroupType.Fire);
            foreach (Group gp in this.FireGroups)
            {
                gp.GroupChangedEvent += new Group.GroupEnableChangedDelegate(gp_GroupEnableEvent);
            }

            FireGroupGridView.ItemsSource = this.FireGroups;
            SetupGroupDataGrid(FireGroupGridView, EditorShowDisableGroup, EditorShowDelayedGroup);
            FireGroupGridView.SelectedIndex = 0;

            InfoGroups = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);
            foreach (Group gp in this.InfoGroups)
            {
                gp.GroupChangedEvent += new Group.GroupEnableChangedDelegate(gp_GroupEnableEvent);
            }

            InfoGroupGridView.ItemsSource = this.InfoGroups;
            SetupGroupDataGrid(InfoGroupGridView, EditorShowDisableGroup, EditorShowDelayedGroup);
            InfoGroupGridView.SelectedIndex = 0;

        }

        /// <summary>
        /// This is an event actioned from the Group fired to this user control, and it will run a timer
        /// that must complete without interruption in order to action the group change command.
        /// </summary>
        /// <param name="TheGroup"></param>
        private void gp_GroupEnableEvent(Group TheGroup)
        {

            if (GroupControlList is not null)
            {
                // Every event is queued, even for a group that is already in the queue.
                GroupControlList.Enqueue(TheGroup);

                // The cap of 3 limits how long a run of changes can hold off the send. After the
                // cap is reached, further events are still queued but do not add more delay.
                if (this.TimerCount < 3)
                {
                    this.TimerCount++;
                }

                ControlTimer.Start();
            }
        }

        /// <summary>
        /// Stops the timer and detaches its handler without disposing it, so groups still in the
        /// queue are not sent by this control afterwards.
        /// </summary>
        public void KillTimer()
        {
            if (ControlTimer is not null)
            {
                ControlTimer.Stop();
                ControlTimer.Elapsed -= ControlTimer_Elapsed;
            }
        }

        /// <summary>
        /// Handles edits from the fire LCD work area. It maps the selected row to a group number by
        /// adding one to the zero-based index, so with row 4 selected it renames fire group 5.
        /// </summary>
        private void lcdText7_OnChange(string GroupName, bool next)
        {
            TheConfiguration!.Groups!.ParticularGroup(Group.GroupType.Fire, (uint)(FireGroupGridView.SelectedIndex + 1))!.GroupName = GroupName;
            // The list is fetched again and rebound so the grid shows the new name.
            FireGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);

            if (next)
            {
                // With next set, the selection moves down one row but stops at index 48. For
                // example, index 47 becomes 48, and index 48 stays where it is.
                if (FireGroupGridView.SelectedIndex < 48)
                {
                    FireGroupGridView.SelectedIndex++;
                }
            }

            // The current selection is turned back into a group number so that group's row is
            // scrolled into view.
            FireGroupGridView.ScrollIntoView(TheConfiguration.Groups.ParticularGroup(Group.GroupType.Fire, (uint)(FireGroupGridView.SelectedIndex + 1)));
            // Marks the configuration as changed after each LCD edit.
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Does the same job as lcdText7_OnChange, but for the info grid and its LCD work area.
        /// </summary>
        private void lcdText8_OnChange(string GroupName, bool next)
        {
            TheConfiguration!.Groups!.ParticularGroup(Group.GroupType.Info, (uint)(InfoGroupGridView.SelectedIndex + 1))!.GroupName = GroupName;
            InfoGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);

            if (next)
            {
                if (InfoGroupGridView.SelectedIndex < 48)
                {
                    InfoGroupGridView.SelectedIndex++;
                }
            }

            InfoGroupGridView.ScrollIntoView(TheConfiguration.Groups.ParticularGroup(Group.GroupType.Info, (uint)(InfoGroupGridView.SelectedIndex + 1)));
            TheConfiguration.DirtyFlag = true;
        }

        /// <summary>
        /// Copies the newly selected group's name into the info LCD. A change that only removes
        /// cells has no added cells and leaves the LCD text as it is.
        /// </summary>
        private void InfoGroupGridView_SelectedCellsChanged(object? sender, SelectedCellsChangedEventArgs e)
        {
            if (e.AddedCells.Count > 0)
            {
                LCD10WorkArea.TextToShow = ((Group)e.AddedCells[0].Item).GroupName;
            }
        }

        private void FireGroupGridView_SelectedCellsChanged(object? sender, SelectedCellsChangedEventArgs e)
        {
            if (e.AddedCells.Count > 0)
            {
                LCD9WorkArea.TextToShow = ((Group)e.AddedCells[0].Item).GroupName;
            }
        }

        /// <summary>
        /// Builds four columns: the number, the name, the enabled flag and the delayed flag. The
        /// last two are template columns that bind through EnabledDisabledConverter, and each is
        /// hidden when its flag is false.
        /// </summary>
        private void SetupGroupDataGrid(DataGrid TheDataGrid, bool ShowDisable, bool ShowDelayed)
        {
            // Centres the number text in its cells.
            Style cs = new(typeof(TextBlock));
            cs.Setters.Add(new Setter { Property = TextBlock.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });

            TheDataGrid.AutoGenerateColumns = false;
            DataGridTextColumn dtc = new()
            {
                Header = Properties.Resources.ZoneGroupEditor_Number,
                IsReadOnly = true,
            };

            // The D2 format pads the ID to two digits, so ID 5 is shown as "05".
            Binding b = new Binding("ID")
            {
                StringFormat = "D2"
            };

            dtc.Binding = b;
            dtc.Width = 100;
            dtc.CanUserSort = false;
            dtc.ElementStyle = cs;
            TheDataGrid.Columns.Add(dtc);

            dtc = new DataGridTextColumn()
            {
                Header = Properties.Resources.ZoneGroupEditor_Name,
            };

            // The name can be edited in the grid only in the normal mode, not in the disable view.
            if (ShowDisable)
            {
                dtc.IsReadOnly = true;
            }
            else
            {
                dtc.IsReadOnly = false;
            }

            // PropertyChanged writes every keystroke back to GroupName, not just when the cell
            // loses focus.
            Binding b2 = new Binding("GroupName")
            {
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };

            dtc.Binding = b2;
            dtc.EditingElementStyle = new Style() { TargetType = typeof(TextBox) };
            // The edit box limits a name typed in the grid to 16 characters.
            Setter set = new Setter() { Property = TextBox.MaxLengthProperty, Value = 16 };
            dtc.EditingElementStyle.Setters.Add(set);
            // A star width makes this column take the space left over from the fixed-width
            // columns.
            dtc.Width = new DataGridLength(250, DataGridLengthUnitType.Star);
            dtc.CanUserSort = false;
            TheDataGrid.Columns.Add(dtc);

            DataGridTemplateColumn dgtc = new()
            {
                Header = Properties.Resources.GroupEditor_Enable,
                Width = 150
            };

            // Two-way binding lets a click on the custom checkbox write the converted value back
            // to the group's Enabled property.
            Binding enabledBinding = new Binding("Enabled")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new EnabledDisabledConverter(),
            };

            FrameworkElementFactory enabledCheckBoxFactory = new(typeof(TELLERA_UI_CheckBoxDelay));
            enabledCheckBoxFactory.SetBinding(TELLERA_UI_CheckBoxDelay.SetValueProperty, enabledBinding);
            enabledCheckBoxFactory.SetValue(TELLERA_UI_CheckBoxDelay.TextProperty, Properties.Resources.GroupEditor_Enabled);
            dgtc.CellTemplate = new() { VisualTree = enabledCheckBoxFactory };

            // The enabled column appears only in the disable view.
            if (ShowDisable)
            {
                dgtc.Visibility = Visibility.Visible;
            }
            else
            {
                dgtc.Visibility = Visibility.Collapsed;
            }

            TheDataGrid.Columns.Add(dgtc);

            DataGridTemplateColumn delayedColumn = new()
            {
                Header = Properties.Resources.GroupEditor_Delayed,
                Width = 150,
            };

            Binding delayedBinding = new Binding("Delayed")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new EnabledDisabledConverter()
            };

            FrameworkElementFactory delayedCheckBoxFactory = new(typeof(TELLERA_UI_CheckBoxDelay));
            delayedCheckBoxFactory.SetBinding(TELLERA_UI_CheckBoxDelay.SetValueProperty, delayedBinding);
            delayedCheckBoxFactory.SetValue(TELLERA_UI_CheckBoxDelay.TextProperty, Properties.Resources.GroupEditor_Delayed);
            delayedColumn.CellTemplate = new() { VisualTree = delayedCheckBoxFactory };

            // The delayed column follows only the ShowDelayed flag, whatever the disable mode.
            if (ShowDelayed)
            {
                delayedColumn.Visibility = Visibility.Visible;
            }
            else
            {
                delayedColumn.Visibility = Visibility.Collapsed;
            }

            TheDataGrid.Columns.Add(delayedColumn);
        }

        /// <summary>
        /// Sets every editable fire group to Enabled, then rebinds the grid to a freshly fetched
        /// list so it re-reads the changed values. The other seven bulk handlers below follow the
        /// same pattern for disable, delay and undelay on the fire and info lists.
        /// </summary>
        private void EnableAllFireGroups(object sender, RoutedEventArgs e)
        {
            // This local list hides the FireGroups field, and it is fetched again on each click.
            var FireGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Fire);
            foreach (Group gp in FireGroups!)
            {
                gp.Enabled = EnableDisableSettings.Enabled;
            }

            FireGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);
        }

        private void DisableAllFireGroups(object sender, RoutedEventArgs e)
        {
            var FireGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Fire);
            foreach (Group gp in FireGroups!)
            {
                gp.Enabled = EnableDisableSettings.Disabled;
            }

            FireGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);
        }

        private void DelayAllFireGroups(object sender, RoutedEventArgs e)
        {
            var FireGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Fire);
            foreach (Group gp in FireGroups!)
            {
                gp.Delayed = EnableDisableSettings.Enabled;
            }

            FireGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);
        }

        private void UnDelayAllFireGroups(object sender, RoutedEventArgs e)
        {
            var FireGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Fire);
            foreach (Group gp in FireGroups!)
            {
                gp.Delayed = EnableDisableSettings.Disabled;
            }

            FireGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);
        }

        private void EnableAllInfoGroups(object sender, RoutedEventArgs e)
        {
            var InfoGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Info);
            foreach (Group gp in InfoGroups!)
            {
                gp.Enabled = EnableDisableSettings.Enabled;
            }

            InfoGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);
        }

        private void DisableAllInfoGroups(object sender, RoutedEventArgs e)
        {
            var InfoGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Info);
            foreach (Group gp in InfoGroups!)
            {
                gp.Enabled = EnableDisableSettings.Disabled;
            }

            InfoGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);
        }

        private void DelayAllInfoGroups(object sender, RoutedEventArgs e)
        {
            var InfoGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Info);
            foreach (Group gp in InfoGroups!)
            {
                gp.Delayed = EnableDisableSettings.Enabled;
            }

            InfoGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);
        }

        private void UnDelayAllInfoGroups(object sender, RoutedEventArgs e)
        {
            var InfoGroups = this.TheConfiguration!.Groups!.ListOnlyEditable(Group.GroupType.Info);
            foreach (Group gp in InfoGroups!)
            {
                gp.Delayed = EnableDisableSettings.Disabled;
            }

            InfoGroupGridView.ItemsSource = this.TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);
        }

        /// <summary>
        /// This event occurs when the tool user clicks on a different tab page.
        /// All this does is change the Page Title field.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupTabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Index 1 shows the info title. Index 0 and any other index fall through to the fire
            // title.
            switch (GroupEditorTabset.SelectedIndex)
            {
                case 0:
                default:
                    GroupPageTitle.Content = this.FireTitle;
                    break;
                case 1:
                    GroupPageTitle.Content = this.InfoTitle;
                    break;
            }
        }

        /// <summary>
        /// Updates the fire LCD after keyboard navigation. It does nothing when no row is selected.
        /// </summary>
        private void FireGroupGridView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (sender == null) return;
            if (((DataGrid)sender).SelectedItem == null) return;

            LCD9WorkArea.TextToShow = ((Group)((DataGrid)sender).SelectedItem).GroupName;
        }

        private void InfoGroupGridView_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (sender == null) return;
            if (((DataGrid)sender).SelectedItem == null) return;

            LCD10WorkArea.TextToShow = ((Group)((DataGrid)sender).SelectedItem).GroupName;
        }

        /// <summary>
        /// Runs on every layout pass and gives each row the grid has created an edit-hint tooltip
        /// on its name cell, so rows created later by scrolling also get one.
        /// </summary>
        private void FireGroupGridView_LayoutUpdated(object? sender, System.EventArgs e)
        {

            if (this.FireGroupGridView is null)
            {
                return;
            }

            foreach (DataGridColumn dc in this.FireGroupGridView.Columns)
            {
                // The match compares the header text exactly, so tooltips are added only when the
                // resource header text is exactly "Name".
                if ((dc.Header as string) == "Name")
                {
                    // Add tooltip to each row
                    foreach (DataGridRow dr in GetDataGridRows(FireGroupGridView))
                    {
                        // A row without content in this column is skipped.
                        if (dc.GetCellContent(dr) is FrameworkElement fe)
                        {
                            fe.ToolTip = new ToolTip
                            {
                                Content = Properties.Resources.GroupEditor_EditHint
                            };
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Does the same job as FireGroupGridView_LayoutUpdated, but for the info grid.
        /// </summary>
        private void InfoGroupGridView_LayoutUpdated(object? sender, System.EventArgs e)
        {
            if (this.InfoGroupGridView is null)
            {
                return;
            }

            foreach (DataGridColumn dc in this.InfoGroupGridView.Columns)
            {
                if ((dc.Header as string) == "Name")
                {
                    // Add tooltip to each row
                    foreach (DataGridRow dr in GetDataGridRows(InfoGroupGridView))
                    {
                        if (dc.GetCellContent(dr) is FrameworkElement fe)
                        {
                            fe.ToolTip = new ToolTip
                            {
                                Content = Properties.Resources.GroupEditor_EditHint,
                            };
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Yields lazily, and yields nothing when the grid has no items source.
        /// </summary>
        public IEnumerable<DataGridRow> GetDataGridRows(DataGrid grid)
        {
            var itemsSource = grid.ItemsSource as System.Collections.IEnumerable;
            if (null == itemsSource)
            {
                yield break;
            }
            foreach (var item in itemsSource)
            {
                // ContainerFromItem returns null for items whose rows have not been created, such
                // as virtualised rows off screen. Only rows that exist are yielded.
                if (grid.ItemContainerGenerator.ContainerFromItem(item) is DataGridRow row)
                {
                    yield return row;
                }
            }
        }
    }
}
