/*
 * A WPF user control that shows a three-choice combo box (disable, enable, timed) tied to an
 * EnableDisableSettings dependency property, plus an optional title. The constructor fills the box
 * with the descriptions of the EnableDisableControlSettings entries. UpdateView maps the bound
 * value to a selected index, and closing the drop-down maps the index back to the value. Each
 * registered property uses OnValueChanged, so the view is resynced whenever the value, title or
 * visibility flags change.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
	public partial class DeviceDisableWidget2 : UserControl
	{
		public DeviceDisableWidget2()
		{
			InitializeComponent();
			// The order matters: index 0 is Disable, 1 is Enable and 2 is Timed, matching the
			// indices hard-coded in UpdateView and EnableDisableBox_DropDownClosed.
			EnDisList.Add(EnableDisableControlSettings.Disable);
			EnDisList.Add(EnableDisableControlSettings.Enable);
			EnDisList.Add(EnableDisableControlSettings.Timed);
			foreach (var setting in EnDisList)
			{
				EnDisList2.Add(setting.Description);
			}
			// The box shows description strings, not the setting objects, so the selection is
			// tracked only by index.
			EnableDisableBox.ItemsSource = EnDisList2;
			// Applies the default value Enabled, which selects index 1 before any binding supplies
			// a value.
			UpdateView();
		}

		#region Dependancy properties

		/// <summary>
		/// Registered under the name "SetValue" but exposed through SettingValue, so XAML bindings
		/// must use "SetValue". It binds two-way by default, so the user's choice flows back to the
		/// source.
		/// </summary>
		public static readonly DependencyProperty SetValueProperty =
			DependencyProperty.Register("SetValue", typeof(EnableDisableSettings), typeof(DeviceDisableWidget2),
				new FrameworkPropertyMetadata(EnableDisableSettings.Enabled, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

		public EnableDisableSettings SettingValue
		{
			get => (EnableDisableSettings)GetValue(SetValueProperty);
			// SetCurrentValue changes the value without replacing an existing binding, so a
			// two-way binding survives when the drop-down writes back.
			set => SetCurrentValue(SetValueProperty, value);
		}

		/// <summary>
		/// Shared change callback for all of this control's properties. It redraws the whole view
		/// no matter which property changed.
		/// </summary>
		private static void OnValueChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
		{
			((DeviceDisableWidget2) obj).UpdateView();
		}

		#endregion

		#region public properties

		public static readonly DependencyProperty TextProperty =
			DependencyProperty.Register("Text", typeof(string), typeof(DeviceDisableWidget2),
				new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,OnValueChanged));
		public string Text
		{
			get { return (string)GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}
		public static readonly DependencyProperty TitleProperty =
			DependencyProperty.Register("Title", typeof(string), typeof(DeviceDisableWidget2),
				new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
		public string Title
		{
			get { return (string)GetValue(TitleProperty); }
			set { SetValue(TitleProperty, value); }
		}
		public static readonly DependencyProperty TitleVisibilityProperty =
			DependencyProperty.Register("TitleVisibility", typeof(bool), typeof(DeviceDisableWidget2),
				new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,OnValueChanged));
		public bool TitleVisibility
		{
			get { return (bool)GetValue(TitleVisibilityProperty); }
			set { SetValue(TitleVisibilityProperty, value); }
		}
		public static readonly DependencyProperty TitleVertAlignProperty =
			DependencyProperty.Register("TitleVertAlign", typeof(VerticalAlignment), typeof(DeviceDisableWidget2),
				new FrameworkPropertyMetadata(VerticalAlignment.Center, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));
		public VerticalAlignment TitleVerticalAlignment
		{
			get { return (VerticalAlignment)GetValue(TitleVertAlignProperty); }
			set { SetValue(TitleVertAlignProperty, value); }
		}
		public static readonly DependencyProperty SelectboxVisibilityProperty =
			DependencyProperty.Register("SelectboxVisibility", typeof(bool), typeof(DeviceDisableWidget2),
				new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,OnValueChanged));
		public bool SelectboxVisibility
		{
			get { return (bool)GetValue(SelectboxVisibilityProperty); }
			set { SetValue(SelectboxVisibilityProperty, value); }
		}

		#endregion

		private readonly System.Collections.Generic.List<EnableDisableControlSetting> EnDisList= new System.Collections.Generic.List<EnableDisableControlSetting>();
		private readonly System.Collections.Generic.List<string> EnDisList2 = new System.Collections.Generic.List<string>();

		public void UpdateView()
		{
			// Each branch checks the index before assigning it, so SelectedIndex is not set to the
			// value it already holds. A value other than the three handled here leaves the
			// selection as it is.
			if (SettingValue== EnableDisableSettings.Enabled)
			{
				if (EnableDisableBox.SelectedIndex != 1)
				{
					EnableDisableBox.SelectedIndex= 1;
				}
			}
			else if (SettingValue== EnableDisableSettings.Disabled)
			{
				if (EnableDisableBox.SelectedIndex != 0)
				{
					EnableDisableBox.SelectedIndex= 0;
				}
			}
			else if (SettingValue== EnableDisableSettings.Timed)
			{
				if (EnableDisableBox.SelectedIndex != 2)
				{
					EnableDisableBox.SelectedIndex= 2;
				}
			}
			// A true TitleVisibility shows the title and hides the box whatever
			// SelectboxVisibility says. When it is false, the title collapses and label1 is hidden
			// but keeps its space. For example, false and false leave the box Hidden.
			TitleBox.Visibility = TitleVisibility?Visibility.Visible:Visibility.Collapsed;
			label1.Visibility = TitleVisibility?Visibility.Collapsed:Visibility.Hidden;
			EnableDisableBox.Visibility = TitleVisibility?Visibility.Hidden:SelectboxVisibility?Visibility.Visible:Visibility.Hidden;
			TitleBox.Text = Title;
			TitleBox.VerticalContentAlignment = TitleVerticalAlignment;
		}

		private void EnableDisableBox_DropDownClosed(object sender, EventArgs e)
		{
			// The selection is read only when the drop-down closes. Index -1 (nothing selected)
			// falls to default and leaves SettingValue unchanged. Setting SettingValue runs
			// UpdateView, which finds the index already matching.
			switch (EnableDisableBox.SelectedIndex)
			{
				case 0: SettingValue = EnableDisableSettings.Disabled; break;
				case 1: SettingValue = EnableDisableSettings.Enabled; break;
				case 2: SettingValue = EnableDisableSettings.Timed; break;
				default: break;
			}
		}
	}
}
