using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CaldaTia;
using QuadeTo.UIComponents.WPF;

namespace QuadeTo
{
    /// <summary>
    /// What the configuration asks of the main window: the views, the notification area, the
    /// questions before changes are lost and the project browser for opening and saving files.
    /// </summary>
    public partial class Configuration : DependencyObject, IDisposable
    {
        #region Dirty state

        /// <summary>
        /// Unsaved changes; the tree view and the window title show it.
        /// </summary>
        public bool IsDirty
        {
            get { return (bool)GetValue(IsDirtyProperty); }
            set { SetValue(IsDirtyProperty, value); }
        }

        public bool DirtyFlag
        {
            get { return IsDirty; }
            set { SetDirtyFlag(value); }
        }

        public void SetDirtyFlag(bool Value)
        {
            IsDirty = Value;
            if (Value)
                _Updated = true;
        }

        /// <summary>
        /// Asks whether to save changes not yet saved: Yes, No or Cancel; No when there are none.
        /// Saving is left to the caller.
        /// </summary>
        public MessageBoxResult CheckIfSaveRequired()
        {
            if (IsDirty || _Updated)
                return Form1.TheForm1.GetUserResponse(Properties.Resources.WantToSaveChanges, Properties.Resources.WarningMessage_000, MessageBoxButton.YesNoCancel);
            return MessageBoxResult.No;
        }

        /// <summary>
        /// True unless the user cancels; a Yes saves first.
        /// </summary>
        public bool IsOKToLoseChanges
        {
            get
            {
                MessageBoxResult Result = CheckIfSaveRequired();
                if (Result == MessageBoxResult.Yes)
                {
                    if (IsDefaultName)
                        TheProject.SaveAs();
                    else
                        TheProject.Save(Path.Combine(FilePath, ConfigFilename));
                }
                return Result != MessageBoxResult.Cancel;
            }
        }

        private bool ConfirmDelete()
        {
            return Form1.TheForm1.GetUserResponse(Properties.Resources.DeleteDevicesConfirmation, Properties.Resources.WarningMessage_000, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
        }

        #endregion

        #region Open and save through the project browser

        /// <summary>
        /// Lets the user pick a configuration file and reads it. Once read, the file's folder
        /// becomes the project, the browser callback gets the file name and, with ToView, the
        /// listeners of onNewProject show it. Its callers hook those listeners just before, so a
        /// load that ends with no file read (cancelled, unreadable) drops them: a copy's renaming
        /// must not fall on a later load.
        /// </summary>
        public bool Load(bool ToView, FileLoadedCallback OnLoaded)
        {
            AddBrowserCallback(OnLoaded);
            string OldProjectName = ProjectName;
            ProjectBrowserNew Browser = new ProjectBrowserNew(this, OldProjectName, ProjectBrowserNew.BrowserMode.Open);
            Browser.onOK += (Sender, FullPathName) =>
            {
                if (LoadStandard(FullPathName))
                {
                    FilePath = Path.GetDirectoryName(FullPathName);
                    ConfigFilename = Path.GetFileName(FullPathName);
                    ProjectName = Path.GetFileName(FilePath);
                    OnBrowserCallback?.Invoke(FullPathName);
                    if (ToView)
                        onNewProject?.Invoke();
                }
                else
                {
                    ProjectName = OldProjectName;
                    onNewProject = null;
                    new ModalDialog(Properties.Resources.FileError + " " + FullPathName, Properties.Resources.ErrorMessage_000);
                }
            };
            Browser.onCancel += (Sender) => { ProjectName = OldProjectName; onNewProject = null; };
            return true;
        }

        /// <summary>
        /// Lets the user name the configuration anew in a project folder and saves it there.
        /// </summary>
        public bool SaveConfigAs()
        {
            ProjectBrowserNew Browser = new ProjectBrowserNew(this, ProjectName, ProjectBrowserNew.BrowserMode.SaveConfig);
            Browser.onOK += (Sender, FullPathName) =>
            {
                FilePath = Path.GetDirectoryName(FullPathName);
                ConfigFilename = Path.GetFileName(FullPathName);
                ProjectName = Path.GetFileName(FilePath);
                TheProject.Save(FullPathName);
                Form1.TheForm1.SetTitle(ProjectName, ConfigFilename, IsDirty);
            };
            return true;
        }

        /// <summary>
        /// The tool's own settings, edited in a dialog: minutes between automatic saves, the
        /// distance units and the compact tree. OK hands them to the main window, which keeps them.
        /// </summary>
        public void ConfigProjectSettings(Configuration TheConfig, int AutoSaveTime, DistanceUnits Units, EnableDisableSetting CompactTree)
        {
            int NewAutoSave = AutoSaveTime;
            DistanceUnitsSetting NewUnits = Units;
            EnableDisableSetting NewCompact = new EnableDisableSetting(CompactTree.Value);
            List<int> Minutes = new List<int> { 0, 5, 10, 15, 30, 60 };
            if (!Minutes.Contains(AutoSaveTime))
                Minutes.Add(AutoSaveTime);
            Minutes.Sort();

            TreeView Tree = new TreeView();
            DropDownTreeViewItem Item = new DropDownTreeViewItem(400, TheConfig) { Name = "AutoSave_Title", ItemsSource = Minutes, SelectedItem = AutoSaveTime };
            Item.Property.Text = Properties.Resources.AutoSave_Title;
            Item.OnSelectionChanged += (Sender, e) => { if (e.AddedItems.Count > 0) NewAutoSave = (int)e.AddedItems[0]; };
            Tree.Items.Add(Item);
            Item = new DropDownTreeViewItem(400, TheConfig) { Name = "Distance_Units", ItemsSource = BasicDescriptionLookup<DistanceUnits>.Choices, SelectedItem = BasicDescriptionLookup<DistanceUnits>.GetChoice(Units) };
            Item.Property.Text = Properties.Resources.ResourceManager.GetString("Distance_Units", Properties.Resources.Culture);
            Item.OnSelectionChanged += NewUnits.OnSelectionChanged;
            Tree.Items.Add(Item);
            Item = new DropDownTreeViewItem(400, TheConfig) { Name = "CompactTree", ItemsSource = EnableDisableSetting.EnableOrDisableChoices, SelectedItem = BasicDescriptionLookup<EnableDisableSettings>.GetChoice(CompactTree.Value) };
            Item.Property.Text = Properties.Resources.CompactTree;
            Item.OnSelectionChanged += NewCompact.OnSelectionChanged;
            Tree.Items.Add(Item);

            new ModalTreeDialog(ModalTreeDialog.MessageBoxButtons.OKCancel, Properties.Resources.SystemSettings_Title, Tree, (Owner, Result) =>
            {
                if (Result == ModalTreeDialog.DialogResultValue.OK)
                {
                    Form1.TheForm1.AutoSaveTime = NewAutoSave;
                    Form1.TheForm1.StartAutoSaveTimer();
                    Form1.TheForm1.DistanceUnits = NewUnits.Value;
                    Form1.TheForm1.CompactTree = NewCompact;
                    Form1.TheForm1.SaveStartupSettings();
                }
            });
        }

        #endregion

        #region Views

        private TELLERAWorkArea _HomeView;

        public TELLERAWorkArea CurrentView
        {
            get { return Form1.TheForm1.CurrentView; }
        }

        /// <summary>
        /// The view the device editors go back to: the one shown when editing began; none once
        /// the wizard has cleared it.
        /// </summary>
        public TELLERAWorkArea GetHomeView
        {
            get { return _HomeView; }
        }

        public void ClearDeviceHomeView()
        {
            _HomeView = null;
        }

        public void RequestView(TELLERAWorkArea NewView)
        {
            Form1.TheForm1.EnableView(NewView);
        }

        /// <summary>
        /// Shows a view for a while (such as the tone selector over the panel editor) and, called
        /// with the view that was there, goes back to it; the editors' home view stays.
        /// </summary>
        public void RequestLastView(TELLERAWorkArea View)
        {
            Form1.TheForm1.EnableView(View);
        }

        /// <summary>
        /// A page's back and forward buttons lead back to the view it was opened from.
        /// </summary>
        public void ShowPage(TELLERAWorkArea Page)
        {
            TELLERAWorkArea From = CurrentView;
            Page.OnPageBackwardEvent += () => RequestView(From);
            Page.OnPageForwardEvent += () => RequestView(From);
            Form1.TheForm1.EnableView(Page);
        }

        private void RememberHomeView()
        {
            if (_HomeView == null || CurrentView is TELLERAMatrixViewNew || CurrentView is TELLERAPlanViewNew)
                _HomeView = CurrentView;
        }

        public void ViewAndEditCIE(CIE TheCIE)
        {
            RememberHomeView();
            ViewEditCIE2 CIEForm = new ViewEditCIE2(this, TheCIE, Properties.Resources.Page_MatrixView, Properties.Resources.DeviceEdit_Next);
            CIEForm.OnUpdate += (OldDevice, NewDevice) => onDeviceUpdateRequired?.Invoke(OldDevice, NewDevice);
            CIEForm.OnPageBackwardEvent += GoHomeView;
            CIEForm.OnPageForwardEvent += GoHomeView;
            RequestView(CIEForm);
        }

        /// <summary>
        /// The wizard's panel page: the home view stays as the wizard cleared it, so the page comes
        /// back from the device selector still in its wizard form.
        /// </summary>
        public void ViewAndEditCIE2(ViewEditCIE2 CIEForm)
        {
            RequestView(CIEForm);
        }

        public void ViewAndEditDevice(TELLERABasicDevice TheDevice)
        {
            if (TheDevice is CIE TheCIE)
            {
                ViewAndEditCIE(TheCIE);
                return;
            }
            RememberHomeView();
            ViewEditDevice2 DeviceForm = new ViewEditDevice2(TheDevice);
            DeviceForm.OnUpdate += (OldDevice, NewDevice) => onDeviceUpdateRequired?.Invoke(OldDevice, NewDevice);
            DeviceForm.OnPageBackwardEvent += GoHomeView;
            RequestView(DeviceForm);
        }

        /// <summary>
        /// An editor's home (and, from the panel editor, next) button leaves it: the view editing
        /// began from comes back and the next editor remembers its own. Editing begun in the new
        /// configuration wizard goes home as the main window does without an editor: to the matrix
        /// view, not back into the wizard.
        /// </summary>
        private void GoHomeView()
        {
            TELLERAWorkArea Home = GetHomeView;
            _HomeView = null;
            Form1.TheForm1.ClearAllGotos();
            if (Home == null || Home is ConfigWizardDeviceSelectorNew)
                Form1.TheForm1.ProcessEvent(MenuStructure.MenuEvents.GotoHome);
            else
                RequestView(Home);
        }

        #endregion

        #region Notification area

        public delegate void OpenNotificationDelegate(UIElement DialogBox, Form1.OpenDialogDoneDelegate OnOpened, bool ShowOnTop);
        public delegate void CloseNotificationDelegate(NotificationClosedDelegate HasClosed);

        /// <summary>
        /// The main window shows and takes away the dialogs in its notification area.
        /// </summary>
        public event OpenNotificationDelegate onOpenNotificationRequest;
        public event CloseNotificationDelegate onCloseNotificationRequest;
        public event CloseNotificationDelegate onRemoveNotificationRequest;

        public void RequestOpenNotification(object Control, Form1.OpenDialogDoneDelegate OnOpen = null, bool ShowOnTop = false)
        {
            onOpenNotificationRequest?.Invoke(Control as UIElement, OnOpen, ShowOnTop);
        }

        /// <summary>
        /// Closes the top dialog once its closing animation has run.
        /// </summary>
        public void RequestCloseNotification()
        {
            onCloseNotificationRequest?.Invoke(null);
        }

        public void RequestCloseNotification(NotificationClosedDelegate HasClosed)
        {
            onCloseNotificationRequest?.Invoke(HasClosed);
        }

        public void RequestCloseNotification(object Control, NotificationClosedDelegate HasClosed = null)
        {
            onCloseNotificationRequest?.Invoke(HasClosed);
        }

        /// <summary>
        /// Takes the top dialog away at once.
        /// </summary>
        public void CloseNotification(NotificationClosedDelegate HasClosed)
        {
            onRemoveNotificationRequest?.Invoke(HasClosed);
        }

        #endregion
    }
}
