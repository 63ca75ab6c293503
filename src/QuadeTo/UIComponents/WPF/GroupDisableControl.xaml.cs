/*
 * Shows the editable fire and info groups of a configuration in two grids with per-group enable
 * switches, and sends group enablement changes over the project's comms stream. Setup must run
 * first: it stores the configuration, subscribes to each group's change event, queues every group,
 * sends them in one ZoneOrGroupEnablementCommand, and builds the grid rows and columns. Later
 * group changes are queued and counted down by a one-second timer, so a burst of changes goes out
 * as one command. When a command completes, the rows are rebuilt on the UI thread. KillTimer and
 * Dispose stop the timer and detach the group handlers.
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
    /// Interaction logic for GroupDisableControl.xaml
    /// </summary>
    public partial class GroupDisableControl : UserControl, IDisposable
    {
        //Variables
        private Configuration TheConfiguration;
        /// <summary>
        /// A System.Timers.Timer with no SynchronizingObject set, so Elapsed runs on a thread-pool
        /// thread and not on the UI thread.
        /// </summary>
        private readonly Timer ControlTimer;
        /// <summary>
        /// The number of one-second ticks left before the queued groups are sent. It is raised by
        /// grp_GroupEnableEvent up to 3 and lowered by ControlTimer_Elapsed.
        /// </summary>
        private int TimerCount;
        /// <summary>
        /// Row objects bound to the fire grid. Item 0 is always the header row and the group rows
        /// follow it, rebuilt in place by LoadGroupDisables.
        /// </summary>
        private List<GroupDisableEnable> FireGroupData;
        private List<GroupDisableEnable> InfoGroupData;
        /// <summary>
        /// The editable groups last listed from TheConfiguration. These are the groups whose
        /// GroupChangedEvent this control has subscribed to.
        /// </summary>
        private List<Group> FireGroups = null;
        private List<Group> InfoGroups = null;
        //Other References
        public ConcurrentQueue<Group> GroupControlList;
        //Events
        public delegate void OnNewControlDelegate(DevicePointControl newcontrol);
        public event OnNewControlDelegate OnNewControl;
        //Constructor
        public GroupDisableControl()
        {

            InitializeComponent();
            this.GroupControlList = new ConcurrentQueue<Group>();
            ControlTimer = new Timer();
            ControlTimer.Elapsed += ControlTimer_Elapsed;
            // With a 1000 ms interval, each TimerCount unit is one second. The timer stays
            // disabled until a group change starts it.
            ControlTimer.Interval = 1000;
            ControlTimer.Enabled = false;
        }

        #region Clean up methods
        /// <summary>
        /// Standard dispose pattern. Finalization is suppressed because all the cleanup happens in
        /// Dispose(bool).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Stops and disposes the timer before detaching the group handlers. The disposing flag is
        /// not consulted. Only the groups in the most recently listed FireGroups and InfoGroups are
        /// detached.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (ControlTimer != null)
            {
                ControlTimer.Stop();
                ControlTimer.Elapsed -= ControlTimer_Elapsed;
                ControlTimer.Dispose();
            }
            if (this.FireGroups != null)
            {
                do
                {
                    foreach (Group TempGroup in FireGroups)
                    {
                        TempGroup.GroupChangedEvent -= grp_GroupEnableEvent;
                    }
                } while (false);
            }
            if (this.InfoGroups != null)
            {
                do
                {
                    foreach (Group TempGroup in InfoGroups)
                    {
                        TempGroup.GroupChangedEvent -= grp_GroupEnableEvent;
                    }
                } while (false);
            }
        }
        #endregion

        #region Setup
        /// <summary>
        /// Counts down one tick per second and sends the queue when the count reaches zero. For
        /// example, three group changes within a second set TimerCount to 3, and the command goes
        /// out on the third tick. Once TimerCount is 0, any later ticks do nothing until another
        /// change raises it again.
        /// </summary>
        private void ControlTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            bool SaveValues = false;
            if (TimerCount > 0)
            {
                TimerCount -= 1;
                if (TimerCount == 0)
                {
                    if (GroupControlList != null)
                    {
                        if (GroupControlList.Count() > 0)
                        {
                            if (Form1.TheForm1.TheProj.TheCommsStream != null)
                            {
                                // Hands the whole queue to the command with SaveValues false,
                                // while Setup and RefreshGroupStatus pass true. What that flag
                                // does is decided by the command.
                                ZoneOrGroupEnablementCommand cmnd = new ZoneOrGroupEnablementCommand(Form1.TheForm1.TheProj.TheCommsStream,
                                    TheConfiguration,
                                    GroupControlList,
                                    SaveValues);
                                // On completion, Cmnd_OnComplete rebuilds the grid rows so they
                                // reflect the groups after the command.
                                cmnd.OnComplete += Cmnd_OnComplete;
                            }
                            // The timer stops even when there is no comms stream. In that case the
                            // queued groups stay queued until a later change restarts the timer or
                            // RefreshGroupStatus drains the queue.
                            ControlTimer.Stop();
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Must be called before RefreshGroupStatus, UpdateGroupData or KillTimer, because all of
        /// them dereference TheConfiguration or the row lists created here.
        /// </summary>
        public void Setup(Configuration TargetConfiguration)
        {
            bool SaveValues = true;
            // Assigned before KillTimer because KillTimer reads TheConfiguration.Groups and would
            // throw if it were still null.
            TheConfiguration = TargetConfiguration;

            KillTimer();
            // KillTimer removed the Elapsed handler, so it is added back here. This leaves a
            // single subscription however often Setup runs.
            ControlTimer.Elapsed += ControlTimer_Elapsed;

            FireGroups = TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);
            InfoGroups = TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);

            do
            {
                foreach (Group TempGroup in this.FireGroups)
                {
                    TempGroup.GroupChangedEvent += grp_GroupEnableEvent;
                    // Every editable group is queued, so the command below sends the complete
                    // current state rather than only the changed groups.
                    GroupControlList.Enqueue(TempGroup);
                }
            } while (false);
            do
            {
                foreach (Group TempGroup in this.InfoGroups)
                {
                    TempGroup.GroupChangedEvent += grp_GroupEnableEvent;
                    GroupControlList.Enqueue(TempGroup);
                }
            } while (false);

            // No OnComplete handler is attached here because the grids are built directly below.
            // When there is no comms stream, the queued groups wait for the timer or
            // RefreshGroupStatus.
            if (Form1.TheForm1.TheProj.TheCommsStream != null)
            {
                ZoneOrGroupEnablementCommand cmnd = new ZoneOrGroupEnablementCommand(Form1.TheForm1.TheProj.TheCommsStream,
                    TheConfiguration,
                    GroupControlList,
                    SaveValues);
            }

            FireGroupData = new List<GroupDisableEnable>();
            InfoGroupData = new List<GroupDisableEnable>();

            // With editable fire groups 1, 2 and 3, FireGroupData ends up with 4 rows: the header,
            // then "1", "2" and "3".
            LoadGroupDisables(FireGroups, FireGroupData);
            FireGroupGridView.ItemsSource = FireGroupData;
            // SetupDeviceGrid clears any existing columns before adding the full set.
            SetupDeviceGrid(FireGroupGridView);
            // Index 0 selects the header row.
            FireGroupGridView.SelectedIndex = 0;

            LoadGroupDisables(InfoGroups, InfoGroupData);
            InfoGroupGridView.ItemsSource = InfoGroupData;
            SetupDeviceGrid(InfoGroupGridView);
            InfoGroupGridView.SelectedIndex = 0;
        }
        /// <summary>
        /// Fills the caller's list in place, which is why callers pass the list they have already
        /// bound. The list always gets one header row followed by one row per group, in list order.
        /// An empty group list gives only the header.
        /// </summary>
        private void LoadGroupDisables(List<Group> GroupList, List<GroupDisableEnable> GroupListData)
        {
            if (GroupListData != null)
            {
                GroupListData.Clear();
            }
            else
            {
                GroupListData = new List<GroupDisableEnable>();
            }

            // The header row carries the column titles. IsHeader drives its bold text and the
            // widget titles in SetupDeviceGrid.
            GroupDisableEnable TempGroupDisable = new GroupDisableEnable
            {
                GroupText = "Group",
                LocationText = "Group Name",
                IsHeader = true,
                RowHeight = 25,
                ShowIndEnable = true,
                ShowAllEnable = true
            };
            GroupListData.Add(TempGroupDisable);

            do
            {
                foreach (Group TempGroup in GroupList)
                {
                    // Only the row for group ID 1 is given the whole group list and shows the
                    // all-groups switch. Every other group row hides that column's cell.
                    if (TempGroup.ID == 1)
                    {
                        TempGroupDisable = new GroupDisableEnable(TempGroup, GroupList)
                        {
                            ShowAllEnable = true
                        };
                    }
                    else
                    {
                        TempGroupDisable = new GroupDisableEnable(TempGroup)
                        {
                            ShowAllEnable = false
                        };
                    }
                    TempGroupDisable.GroupText = TempGroup.ID.ToString();
                    TempGroupDisable.LocationText = TempGroup.GroupName;
                    TempGroupDisable.IsHeader = false;
                    TempGroupDisable.RowHeight = 25;
                    TempGroupDisable.ShowIndEnable = true;
                    GroupListData.Add(TempGroupDisable);
                }
            } while (false);
        }
        /// <summary>
        /// Can be raised on whatever thread changes the group. The queue is concurrent, and a group
        /// that changes twice is queued twice.
        /// </summary>
        private void grp_GroupEnableEvent(Group TheGroup)
        {
            if (this.GroupControlList != null)
            {
                GroupControlList.Enqueue((TheGroup));
                // The cap keeps the delay after a burst at no more than three seconds from the
                // last tick.
                if (TimerCount < 3)
                {
                    TimerCount += 1;
                }
                ControlTimer.Start();
            }
        }
        /// <summary>
        /// Resends every editable group with SaveValues true and rebuilds the grids once the
        /// command completes.
        /// </summary>
        public void RefreshGroupStatus()
        {
            bool SaveValues = true;

            FireGroups = TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);
            InfoGroups = TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);
            //clear the group control queue
            Group TempGroup;
            // Empties the queue so groups left over from earlier changes are not sent along with
            // the full list.
            while (!this.GroupControlList.IsEmpty)
            {
                this.GroupControlList.TryDequeue(out TempGroup);
            }
            do
            {
                foreach (Group TempGroup1 in this.FireGroups)
                {
                    // Removing before adding keeps exactly one handler per group, even if the
                    // group was already subscribed.
                    TempGroup1.GroupChangedEvent -= grp_GroupEnableEvent;
                    TempGroup1.GroupChangedEvent += grp_GroupEnableEvent;
                    GroupControlList.Enqueue(TempGroup1);
                }
            } while (false);
            do
            {
                foreach (Group TempGroup2 in this.InfoGroups)
                {
                    TempGroup2.GroupChangedEvent -= grp_GroupEnableEvent;
                    TempGroup2.GroupChangedEvent += grp_GroupEnableEvent;
                    GroupControlList.Enqueue(TempGroup2);
                }
            } while (false);

            // Unlike the call in Setup, this one attaches OnComplete, so UpdateGroupData runs when
            // the command finishes.
            if (Form1.TheForm1.TheProj.TheCommsStream != null)
            {
                ZoneOrGroupEnablementCommand cmnd = new ZoneOrGroupEnablementCommand(Form1.TheForm1.TheProj.TheCommsStream,
                    TheConfiguration,
                    GroupControlList,
                    SaveValues);
                cmnd.OnComplete += Cmnd_OnComplete;
            }
            else
            {
                // Without a comms stream, the queue is emptied so that a later timer tick does not
                // send the full list along with a newer change.
                Group TempGroup3;
                while (!this.GroupControlList.IsEmpty)
                {
                    this.GroupControlList.TryDequeue(out TempGroup3);
                }
            }
        }
        /// <summary>
        /// Grid items may only be changed on the UI thread. BeginInvoke queues UpdateGroupData
        /// there without blocking the thread that raised completion.
        /// </summary>
        private void Cmnd_OnComplete()
        {
            this.Dispatcher.BeginInvoke(new UpdateGroupDataDelegate(UpdateGroupData));
        }
        public delegate void UpdateGroupDataDelegate();
        /// <summary>
        /// Reuses the same list objects and refills them from FireGroups and InfoGroups as they
        /// were last listed. Items.Refresh is needed because a List&lt;T&gt; raises no change
        /// notifications for the grid.
        /// </summary>
        public void UpdateGroupData()
        {
            FireGroupData.Clear();
            LoadGroupDisables(FireGroups, FireGroupData);
            FireGroupGridView.ItemsSource = FireGroupData;
            FireGroupGridView.Items.Refresh();

            InfoGroupData.Clear();
            LoadGroupDisables(InfoGroups, InfoGroupData);
            InfoGroupGridView.ItemsSource = InfoGroupData;
            InfoGroupGridView.Items.Refresh();
        }
        /// <summary>
        /// Builds the grid's five columns in code: icon, group number, group name, individual
        /// enable and all-groups enable. The cell bindings resolve against each row's
        /// GroupDisableEnable.
        /// </summary>
        private void SetupDeviceGrid(DataGrid TheDataGrid)
        {
            DataGridTextColumn TheColumn;
            DataGridTemplateColumn TheTemplateColumn;

            // The shared cell style stretches the cells and centres their content. A trigger on
            // IsHeader makes the header row's text bold.
            Style CellHorizontalAlignStyle = new Style();
            CellHorizontalAlignStyle.Setters.Add(new Setter() { Property = Control.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            CellHorizontalAlignStyle.Setters.Add(new Setter() { Property = Control.VerticalAlignmentProperty, Value = VerticalAlignment.Stretch });
            CellHorizontalAlignStyle.Setters.Add(new Setter() { Property = Control.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
            CellHorizontalAlignStyle.TargetType = typeof(DataGridCell);
            DataTrigger AvailableHeaderTrigger = new DataTrigger();
            Binding AvailableHeaderBinding = new Binding(nameof(GroupDisableEnable.IsHeader))
            {
                Mode = BindingMode.Default,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            AvailableHeaderTrigger.Binding = AvailableHeaderBinding;
            AvailableHeaderTrigger.Value = true;
            Setter a1 = new Setter() { Property = Control.FontWeightProperty, Value = FontWeights.Bold };
            AvailableHeaderTrigger.Setters.Add(a1);
            CellHorizontalAlignStyle.Triggers.Add(AvailableHeaderTrigger);

            Style IndCellStyle = new Style()
            {
                TargetType = typeof(DataGridCell)
            };

            // Shows or hides the individual-enable cell according to ShowIndEnable. Hidden, unlike
            // Collapsed, keeps the cell's space so the columns stay aligned.
            DataTrigger IndColumnVisibleTrigger = new DataTrigger();
            Binding IndColumnVisibleBinding = new Binding(nameof(GroupDisableEnable.ShowIndEnable))
            {
                Mode = BindingMode.Default,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            IndColumnVisibleTrigger.Binding = IndColumnVisibleBinding;
            IndColumnVisibleTrigger.Value = true;
            Setter a3 = new Setter() { Property = Control.VisibilityProperty, Value = Visibility.Visible };
            IndColumnVisibleTrigger.Setters.Add(a3);
            IndCellStyle.Triggers.Add(IndColumnVisibleTrigger);
            DataTrigger IndColumnHiddenTrigger = new DataTrigger();
            Binding IndColumnHiddenBinding = new Binding(nameof(GroupDisableEnable.ShowIndEnable))
            {
                Mode = BindingMode.Default,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            IndColumnHiddenTrigger.Binding = IndColumnHiddenBinding;
            IndColumnHiddenTrigger.Value = false;
            Setter a4 = new Setter() { Property = Control.VisibilityProperty, Value = Visibility.Hidden };
            IndColumnHiddenTrigger.Setters.Add(a4);
            IndCellStyle.Triggers.Add(IndColumnHiddenTrigger);

            Style AllCellStyle = new Style()
            {
                TargetType = typeof(DataGridCell)
            };

            DataTrigger AllColumnVisibleTrigger = new DataTrigger();
            Binding AllColumnVisibleBinding = new Binding(nameof(GroupDisableEnable.ShowAllEnable))
            {
                Mode = BindingMode.Default,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            AllColumnVisibleTrigger.Binding = AllColumnVisibleBinding;
            AllColumnVisibleTrigger.Value = true;
            Setter a5 = new Setter() { Property = Control.VisibilityProperty, Value = Visibility.Visible };
            AllColumnVisibleTrigger.Setters.Add(a5);
            AllCellStyle.Triggers.Add(IndColumnVisibleTrigger);
            DataTrigger AllColumnHiddenTrigger = new DataTrigger();
            Binding AllColumnHiddenBinding = new Binding(nameof(GroupDisableEnable.ShowAllEnable))
            {
                Mode = BindingMode.Default,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            // Cells whose ShowAllEnable is false are hidden. Given LoadGroupDisables, the
            // all-groups switch therefore appears only on the header row and the group 1 row.
            AllColumnHiddenTrigger.Binding = AllColumnHiddenBinding;
            AllColumnHiddenTrigger.Value = false;
            Setter a6 = new Setter() { Property = Control.VisibilityProperty, Value = Visibility.Hidden };
            AllColumnHiddenTrigger.Setters.Add(a6);
            AllCellStyle.Triggers.Add(AllColumnHiddenTrigger);

            // Columns are cleared and auto-generation is turned off, so calling this again on the
            // same grid does not duplicate columns or add one per row property.
            TheDataGrid.AutoGenerateColumns = false;
            TheDataGrid.Columns.Clear();

            Style HorizontalAlignStyle = new Style(typeof(TextBlock));
            HorizontalAlignStyle.Setters.Add(new Setter() { Property = Control.HorizontalAlignmentProperty, Value = HorizontalAlignment.Left });
            HorizontalAlignStyle.Setters.Add(new Setter() { Property = Control.VerticalAlignmentProperty, Value = VerticalAlignment.Bottom });
            HorizontalAlignStyle.Setters.Add(new Setter() { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            Style HorizontalCenterAlignStyle = new Style(typeof(TextBlock));
            HorizontalCenterAlignStyle.Setters.Add(new Setter() { Property = Control.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            HorizontalCenterAlignStyle.Setters.Add(new Setter() { Property = Control.VerticalAlignmentProperty, Value = VerticalAlignment.Bottom });
            HorizontalCenterAlignStyle.Setters.Add(new Setter() { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });

            Style HorizontalCenterBoldTextStyle = new Style(typeof(TextBlock));
            HorizontalCenterBoldTextStyle.Setters.Add(new Setter() { Property = Control.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });
            HorizontalCenterBoldTextStyle.Setters.Add(new Setter() { Property = Control.VerticalAlignmentProperty, Value = VerticalAlignment.Bottom });
            HorizontalCenterBoldTextStyle.Setters.Add(new Setter() { Property = TextBlock.TextWrappingProperty, Value = TextWrapping.Wrap });
            HorizontalCenterBoldTextStyle.Setters.Add(new Setter() { Property = Control.FontWeightProperty, Value = FontWeights.Bold });

            Style HorizontalAlignHeaderStyle = new Style();
            HorizontalAlignHeaderStyle.Setters.Add(new Setter() { Property = Control.FontSizeProperty, Value = 12.0 });
            HorizontalAlignHeaderStyle.Setters.Add(new Setter() { Property = Control.HorizontalAlignmentProperty, Value = HorizontalAlignment.Stretch });
            HorizontalAlignHeaderStyle.Setters.Add(new Setter() { Property = Control.HorizontalContentAlignmentProperty, Value = HorizontalAlignment.Center });
            HorizontalAlignHeaderStyle.Setters.Add(new Setter() { Property = Control.FontWeightProperty, Value = FontWeights.Bold });

            Style LeftAlignDataGridCell = new Style(typeof(DataGridCell));
            LeftAlignDataGridCell.Setters.Add(new Setter() { Property = Control.HorizontalAlignmentProperty, Value = HorizontalAlignment.Center });

            // Narrow icon column. Each cell creates a PanelDisableIcon bound to the row's icon
            // path, description, height and header flag.
            TheTemplateColumn = new DataGridTemplateColumn();
            DataTemplate CellDataTemplate = new DataTemplate();
            TheTemplateColumn.CellTemplate = CellDataTemplate;
            FrameworkElementFactory CircleFactory = new FrameworkElementFactory(typeof(PanelDisableIcon));
            CircleFactory.SetBinding(PanelDisableIcon.IconPathProperty, new Binding(nameof(GroupDisableEnable.DeviceIconPath)));
            CircleFactory.SetBinding(PanelDisableIcon.DescriptionProperty, new Binding(nameof(GroupDisableEnable.DataDescription)));
            CircleFactory.SetBinding(PanelDisableIcon.RowHeightProperty, new Binding(nameof(GroupDisableEnable.RowHeight)));
            CircleFactory.SetBinding(PanelDisableIcon.IsHeaderProperty, new Binding(nameof(GroupDisableEnable.IsHeader)));
            CellDataTemplate.VisualTree = CircleFactory;
            TheTemplateColumn.Width = 10;
            TheDataGrid.Columns.Add(TheTemplateColumn);

            // Read-only group number column, centred, which takes the header row's "Group" title.
            TheColumn = new DataGridTextColumn()
            {
                IsReadOnly = true
            };
            Binding GroupNameBinding = new Binding(nameof(GroupDisableEnable.GroupText));
            TheColumn.ElementStyle = HorizontalCenterAlignStyle;
            TheColumn.Binding = GroupNameBinding;
            TheColumn.Width = new DataGridLength(100);
            TheColumn.CellStyle = CellHorizontalAlignStyle;
            TheColumn.CanUserSort = false;
            TheDataGrid.Columns.Add(TheColumn);

            // Read-only group name column, left aligned and wrapped within 300 units.
            TheColumn = new DataGridTextColumn()
            {
                IsReadOnly = true
            };
            Binding LocationNameBinding = new Binding(nameof(GroupDisableEnable.LocationText));
            TheColumn.Binding = LocationNameBinding;
            TheColumn.Width = new DataGridLength(300);
            TheColumn.ElementStyle = HorizontalAlignStyle;
            TheColumn.CellStyle = CellHorizontalAlignStyle;
            TheColumn.CanUserSort = false;
            TheDataGrid.Columns.Add(TheColumn);

            DataGridTemplateColumn TemplateColumn = new DataGridTemplateColumn();
            // The two-way binding with the PropertyChanged trigger writes a widget toggle back
            // into the row's GroupIndividual_EnDis straight away, passing it through
            // EnabledDisabledConverter.
            Binding IndEnDisBinding = new Binding(nameof(GroupDisableEnable.GroupIndividual_EnDis))
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new EnabledDisabledConverter()
            };
            Binding IndHeaderBinding = new Binding(nameof(GroupDisableEnable.IsHeader))
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            };
            FrameworkElementFactory DeviceNameControl = new FrameworkElementFactory(typeof(DeviceDisableWidget));
            CellDataTemplate = new DataTemplate();
            TemplateColumn.CellTemplate = CellDataTemplate;
            TemplateColumn.Width = new DataGridLength(140);
            TemplateColumn.CanUserSort = false;
            CellDataTemplate.VisualTree = DeviceNameControl;
            DeviceNameControl.SetBinding(DeviceDisableWidget.SetValueProperty, IndEnDisBinding);
            DeviceNameControl.SetValue(DeviceDisableWidget.TextProperty, Properties.Resources.GroupEditor_Enabled);
            DeviceNameControl.SetValue(DeviceDisableWidget.TitleProperty, Properties.Resources.Device_Edit_042);
            // The widget's title visibility follows IsHeader, so the title setting depends on
            // whether the row is the header.
            DeviceNameControl.SetBinding(DeviceDisableWidget.TitleVisibilityProperty, IndHeaderBinding);
            TemplateColumn.CellStyle = IndCellStyle;
            TheDataGrid.Columns.Add(TemplateColumn);

            TemplateColumn = new DataGridTemplateColumn();
            // The all-groups switch binds GroupEnableAll the same way. It reuses IndHeaderBinding
            // for its title visibility.
            Binding AllEnDisBinding = new Binding(nameof(GroupDisableEnable.GroupEnableAll))
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new EnabledDisabledConverter()
            };
            DeviceNameControl = new FrameworkElementFactory(typeof(DeviceDisableWidget));
            CellDataTemplate = new DataTemplate();
            TemplateColumn.CellTemplate = CellDataTemplate;
            TemplateColumn.Width = new DataGridLength(140);
            TemplateColumn.CanUserSort = false;
            CellDataTemplate.VisualTree = DeviceNameControl;
            DeviceNameControl.SetBinding(DeviceDisableWidget.SetValueProperty, AllEnDisBinding);
            DeviceNameControl.SetValue(DeviceDisableWidget.TextProperty, Properties.Resources.GroupEditor_Enabled);
            DeviceNameControl.SetValue(DeviceDisableWidget.TitleProperty, Properties.Resources.Device_Edit_043);
            DeviceNameControl.SetBinding(DeviceDisableWidget.TitleVisibilityProperty, IndHeaderBinding);
            TemplateColumn.CellStyle = AllCellStyle;
            TheDataGrid.Columns.Add(TemplateColumn);
        }
        /// <summary>
        /// Stops the timer, removes its Elapsed handler and detaches the group handlers. It also
        /// replaces FireGroups and InfoGroups with the configuration's current lists, so only
        /// groups listed now are detached.
        /// </summary>
        public void KillTimer()
        {
            if (ControlTimer != null)
            {
                ControlTimer.Stop();
                ControlTimer.Elapsed -= ControlTimer_Elapsed;
            }

            // Throws if called before Setup has assigned TheConfiguration.
            FireGroups = TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Fire);
            InfoGroups = TheConfiguration.Groups.ListOnlyEditable(Group.GroupType.Info);

            do
            {
                foreach (Group TempGroup in this.FireGroups)
                {
                    TempGroup.GroupChangedEvent -= grp_GroupEnableEvent;
                }
            } while (false);
            do
            {
                foreach (Group TempGroup in this.InfoGroups)
                {
                    TempGroup.GroupChangedEvent -= grp_GroupEnableEvent;
                }
            } while (false);
        }
        /// <summary>
        /// Sets the page title to match the selected tab.
        /// </summary>
        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            TabControl theControl = (TabControl)sender;

            switch (theControl.SelectedIndex)
            {
                case 0:     //Fire Panel
                // Default shares the fire branch, so any index other than 1, including -1 when
                // nothing is selected, shows the fire title.
                default:
                    GroupPageTitle.Content = Properties.Resources.PanelFireGroupDisable_Title;
                    break;
                case 1:     //Info Panel
                    GroupPageTitle.Content = Properties.Resources.PanelInfoGroupDisable_Title;
                    break;
            }
        }
        #endregion
    }
}
