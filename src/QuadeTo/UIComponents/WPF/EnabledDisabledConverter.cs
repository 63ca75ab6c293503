using System;
using System.Globalization;
using System.Windows.Data;
using CaldaTia;

namespace QuadeTo.UIComponents.WPF
{
    /// <summary>
    /// Two-state binding between an EnableDisableSetting and a cell: true, or
    /// EnableDisableSettings.Enabled, for an enabled setting; false, or Disabled, for any other.
    /// The cell's property type (bool or EnableDisableSettings) decides which is handed over.
    /// </summary>
    public class EnabledDisabledConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool enabled = value is EnableDisableSetting setting && setting.Value == EnableDisableSettings.Enabled;
            if (targetType == typeof(EnableDisableSettings))
                return enabled ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled;
            return enabled;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            bool enabled = value is bool b ? b : (value is EnableDisableSettings s && s == EnableDisableSettings.Enabled);
            return new EnableDisableSetting(enabled ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
        }
    }

    /// <summary>
    /// Three-state binding between an EnableDisableSetting and a cell: Enabled, Disabled and Timed
    /// pass through as they are. A bool cell sees true only for Enabled, and gives back Enabled or
    /// Disabled.
    /// </summary>
    public class EnabledDisabledTimedConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            EnableDisableSettings setting = value is EnableDisableSetting s ? s.Value : EnableDisableSettings.Disabled;
            if (targetType == typeof(bool))
                return setting == EnableDisableSettings.Enabled;
            return setting;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is bool b)
                return new EnableDisableSetting(b ? EnableDisableSettings.Enabled : EnableDisableSettings.Disabled);
            return new EnableDisableSetting((EnableDisableSettings)value);
        }
    }
}
