using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using BrabeTra;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// The panel's user list, with adding a user (TELLERA_UI_AddUserControl), changing the PIN of
    /// the selected user (TELLERA_UI_PinCodeControl), removing it where the user model allows and
    /// promoting or demoting a row's user. Every change marks the configuration dirty.
    /// </summary>
    public partial class UserManagementControl : UserControl
    {
        private Configuration TheConfig;
        private CIE TheCIE;
        private User PinUser;

        public UserManagementControl()
        {
            InitializeComponent();
            UserGrid.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.UserManagement_User, Binding = new Binding(nameof(User.UserNumber)) });
            UserGrid.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.UserManagement_UserName, Binding = new Binding(nameof(User.UserName)), Width = new DataGridLength(1, DataGridLengthUnitType.Star) });
            UserGrid.Columns.Add(new DataGridTextColumn { Header = Properties.Resources.UserManagement_AccessLevel, Binding = new Binding(nameof(User.CodeFeature) + ".Description") });
            UserGrid.Columns.Add(new DataGridTemplateColumn { Header = Properties.Resources.UserManagement_PromoteDemoteUser, CellTemplate = (DataTemplate)Resources["PromoteDemoteTemplate"] });
            AddButton.Content = Properties.Resources.UserManagement_AddUser;
            PinButton.Content = Properties.Resources.UserManagement_AccessCode;
            RemoveButton.Content = Properties.Resources.UserManagement_RemoveUser;
        }

        public void Setup(Configuration TargetConfiguration)
        {
            TheConfig = TargetConfiguration;
            TheCIE = TheConfig.GetCIEDevice();
            RefreshList();
        }

        private void RefreshList()
        {
            UserGrid.ItemsSource = null;
            UserGrid.ItemsSource = TheCIE.UserList;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            TELLERA_UI_AddUserControl dialog = new TELLERA_UI_AddUserControl(TheConfig, TELLERA_UI_AddUserControl.MessageBoxButtons.OKCancel,
                AccessLevels.AccessLevel2, TheCIE.PinMode.Value, Properties.Resources.UserManagement_AddUser);
            // OK and Cancel stamp the access level on the dialog's selected user, null until one is
            // picked: it starts with the first available slot not yet in use, and the picker offers
            // only those slots.
            List<User> unused = TheCIE.AvailableUserList.Where(usr => !TheCIE.UserList.Any(used => used.UserNumber == usr.UserNumber)).ToList();
            dialog.TheSelectedUser = unused.FirstOrDefault();
            dialog.AvailableUsers.UserList.ItemsSource = unused.Select(usr => usr.UserName.ToString()).ToList();
            dialog.OnClick += AddUser_OnClick;
        }

        private void AddUser_OnClick(TELLERA_UI_AddUserControl.DialogResult Result, User user, bool OnLine)
        {
            if (Result == TELLERA_UI_AddUserControl.DialogResult.OK && user != null && !TheCIE.UserList.Contains(user))
            {
                TheCIE.UserList.Add(user);
                TheConfig.DirtyFlag = true;
                RefreshList();
            }
        }

        private void PinButton_Click(object sender, RoutedEventArgs e)
        {
            if (UserGrid.SelectedItem is User user)
            {
                PinUser = user;
                TELLERA_UI_PinCodeControl dialog = new TELLERA_UI_PinCodeControl(TheConfig, TELLERA_UI_PinCodeControl.MessageBoxButtons.OKCancel, user,
                    Properties.Resources.UserManagement_AccessCode, TELLERA_UI_PinCodeControl.DialogType.NewConfirm);
                dialog.OnClick += result => PinCode_OnClick(dialog, result);
            }
        }

        private void PinCode_OnClick(TELLERA_UI_PinCodeControl dialog, TELLERA_UI_PinCodeControl.DialogResult Result)
        {
            if (Result == TELLERA_UI_PinCodeControl.DialogResult.OK && PinUser != null)
            {
                PinUser.SetNewPIN(dialog.NewPIN);
                TheConfig.DirtyFlag = true;
                RefreshList();
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            if (UserGrid.SelectedItem is User user && user.CanRemoveUser)
            {
                TELLERAMessageBox confirm = new TELLERAMessageBox(TheConfig, Properties.Resources.UserManagement_RemoveText,
                    TELLERAMessageBox.MessageBoxButtons.YesNo, Properties.Resources.UserManagement_RemoveHeader);
                confirm.OnClick += result =>
                {
                    if (result == TELLERAMessageBox.DialogResult.Yes)
                    {
                        TheCIE.UserList.Remove(user);
                        user.CodeFeature = AccessLevels.AccessLevel0;
                        if (!TheCIE.AvailableUserList.Contains(user))
                            TheCIE.AvailableUserList.Add(user);
                        TheConfig.DirtyFlag = true;
                        RefreshList();
                    }
                };
            }
        }

        /// <summary>
        /// Promotes the row's user to level 3 or demotes it to level 2, as its CanPromoteUser and
        /// CanDemoteUser allow. A PIN set here that can't stand at the new level (its length must
        /// be the level's CodeLength, or in Advanced mode at least that) is replaced through the PIN
        /// dialog first; cancelling it leaves the user as it was.
        /// </summary>
        private void PromoteDemoteButton_Click(object sender, RoutedEventArgs e)
        {
            User user = (User)((Button)sender).DataContext;
            AccessLevels level = user.CanPromoteUser ? AccessLevels.AccessLevel3 : AccessLevels.AccessLevel2;
            User moved = new User(user.UserNumber, user.UserName, level);
            if (user.SetPIN && user.NewPIN.Length >= moved.CodeLength && (user.NewPIN.Length == moved.CodeLength || TheCIE.PinMode.Value == PinModeType.Advanced))
            {
                user.CodeFeature = level;
                TheConfig.DirtyFlag = true;
                RefreshList();
            }
            else
            {
                PinUser = user;
                TELLERA_UI_PinCodeControl dialog = new TELLERA_UI_PinCodeControl(TheConfig, TELLERA_UI_PinCodeControl.MessageBoxButtons.OKCancel, moved,
                    Properties.Resources.UserManagement_AccessCode, TELLERA_UI_PinCodeControl.DialogType.NewConfirm);
                dialog.OnClick += result =>
                {
                    if (result == TELLERA_UI_PinCodeControl.DialogResult.OK)
                    {
                        user.CodeFeature = level;
                    }
                    PinCode_OnClick(dialog, result);
                };
            }
        }
    }
}
