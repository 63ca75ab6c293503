/*
 * Title bar control that shows a title, passes its font size on to its inner label and raises
 * OnClose when its close element is clicked.
 */
using System;  using System.Windows;  using System.Windows.Controls;  using System.Windows.Media;  using System.Windows.Input;  namespace QuadeTo.UIComponents.WPF {
/// <summary>
/// Interaction logic for TELLERA_UI_HeaderBar.xaml
/// </summary>
public partial class TELLERA_UI_HeaderBar : UserControl
{
	public TELLERA_UI_HeaderBar()
	{
		InitializeComponent();
	}
	
	public delegate void CloseDialogDelegate();
	public event CloseDialogDelegate OnClose;
	
	public static readonly DependencyProperty TheTitleProperty = DependencyProperty.Register("TheTitle", typeof(string), typeof(TELLERA_UI_HeaderBar), new PropertyMetadata(""));
	/// <summary>
	/// Only assignments through this wrapper also update HeaderBar; bindings and styles set the
	/// dependency property alone.
	/// </summary>
	public new double FontSize {
		get { return (double)GetValue(FontSizeProperty); }
		set { SetValue(FontSizeProperty, value); HeaderBar.FontSize = value; }
	}
	
	public string TheTitle {
		get { return (string)GetValue(TheTitleProperty); }
		set { SetValue(TheTitleProperty, value); HeaderBar.Content = "  " + value; }
	}
	
	void CloseDialog(object sender, MouseButtonEventArgs e)
	{
		// Does nothing when no handler is attached.
		if(OnClose != null)
			OnClose();
	}
	
	/// <summary>
	/// A disabled close element is shown at half opacity.
	/// </summary>
	public void CloseEnable(bool enabled)
	{
		CloseBar.IsEnabled = enabled;
		if(enabled)
		{
			CloseBar.Opacity = 1.0;
		}
		else
		{
			CloseBar.Opacity = 0.5;
		}
	}
}
}
