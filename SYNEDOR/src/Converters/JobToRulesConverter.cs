/*
 * Converts a bound job view model into its rule collection for WPF bindings; any other value,
 * including null, yields null, and converting back is refused by throwing NotSupportedException,
 * so it suits one-way bindings only.
 */
using System;
using System.Windows.Data;
using SYNEDOR.ViewModels;

namespace SYNEDOR.Converters
{
    public class JobToRulesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is JobViewModel job)
            {
                return job.Rules;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
