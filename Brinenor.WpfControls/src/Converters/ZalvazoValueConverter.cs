using System;
using System.Windows.Data;
using System.Windows;

namespace Zalvazo.WPF_ControlLib.Converters
{
    /// <summary>
    /// Base class for all converters that catches all errors occuring in the conversion.
    /// </summary>
    public abstract class ZalvazoValueConverter : IValueConverter
    {
        /// <summary>
        /// Forwards the conversion to the actual conversion method
        /// while catching occuring errors.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Any exception from a subclass is turned into DependencyProperty.UnsetValue. The
            // binding then uses its FallbackValue, or the target property's default when there is
            // none, instead of propagating the error.
            try
            {
                return ConvertMethod(value, targetType, parameter, culture);
            }
            catch (Exception e)
            {
                PR("Unable to convert value", e);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// Forwards the back-conversion to the actual conversion method
        /// while catching occuring errors.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Returning UnsetValue from ConvertBack leaves the source property unchanged, so a
            // failed back-conversion never writes a value.
            try
            {
                return ConvertBackMethod(value, targetType, parameter, culture);
            }
            catch (Exception e)
            {
                PR("Unable to convert value back to original form", e);
                return DependencyProperty.UnsetValue;
            }
        }

        /// <summary>
        /// The actual conversion method
        /// </summary>
        protected abstract object ConvertMethod(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture);

        /// <summary>
        /// The actual back conversion method
        /// </summary>
        protected abstract object ConvertBackMethod(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture);

        private void PR(string message, Exception exception)
        {
        }
    }
}
