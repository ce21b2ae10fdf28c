/*
 * Maps a Boolean to Visible or Collapsed by comparing it with the converter parameter read as a
 * Boolean, and maps Visibility back the same way; the base converter catches errors.
 */
using System.Windows;
using System;


namespace Zalvazo.WPF_ControlLib.Converters
{
    /// <summary>
    /// Flips Booleans to marker Visibilities
    /// </summary>
    public class BoolToVisibilityConverter : ZalvazoValueConverter
    {
        protected override object ConvertMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            bool boolValue = System.Convert.ToBoolean(value);
            bool invert = System.Convert.ToBoolean(parameter);
            // Visible only when value and parameter agree: value true with parameter "True" gives
            // Visible, while value true with no parameter (read as false) gives Collapsed.
            return boolValue == invert ? Visibility.Visible : Visibility.Collapsed;
        }

        protected override object ConvertBackMethod(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility visibilityValue = (Visibility)value;
            bool invert = System.Convert.ToBoolean(parameter);
            return (visibilityValue == Visibility.Visible ? true : false) == invert;
        }
    }
}
