using System.Windows.Controls;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Picker of the user slots that can still be given to a new user, listed by name by the
    /// dialog's host. A pick is passed on through SelectionChanged with the name as the added item.
    /// </summary>
    public partial class TELLERA_UserSelect_Widget : UserControl
    {
        public event SelectionChangedEventHandler SelectionChanged;

        public TELLERA_UserSelect_Widget()
        {
            InitializeComponent();
        }

        private void UserList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }
    }
}
