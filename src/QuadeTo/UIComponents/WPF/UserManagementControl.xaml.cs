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
    /// the selected user (TELLERA_UI_PinCodeControl) and removing it. Every change marks the
    /// configuration dirty.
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
            AddButton.Content = Properties.Resources.UserManagement_AddUser;
            PinButton.Content = Properties.Resources.UserManagement_AccessCode;
            RemoveButton.Content = Properties.Resources.UserManagement_RemoveUser;
        }

        public void Setup(Configuration TargetConfiguration)
        {
            TheConfig = TargetConfiguration;
            TheCIE = (CIE)TheConfig.GetCIEDevice();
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
            // picked: it starts with the first available slot not yet in use.
            dialog.TheSelectedUser = TheCIE.AvailableUserList.FirstOrDefault(usr => !TheCIE.UserList.Any(used => used.UserNumber == usr.UserNumber));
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
            if (UserGrid.SelectedItem is User user)
            {
                TELLERAMessageBox confirm = new TELLERAMessageBox(TheConfig, Properties.Resources.UserManagement_RemoveText,
                    TELLERAMessageBox.MessageBoxButtons.YesNo, Properties.Resources.UserManagement_RemoveHeader);
                confirm.OnClick += result =>
                {
                    if (result == TELLERAMessageBox.DialogResult.Yes)
                    {
                        TheCIE.UserList.Remove(user);
                        TheConfig.DirtyFlag = true;
                        RefreshList();
                    }
                };
            }
        }
    }
}
