/*
 * Xamarin.Forms binding converter that maps values through the session's list-box lookup, with the
 * binding's ConverterParameter as the list key.
 */
using System;
using Xamarin.Forms;

namespace JALRANO.Core
{
    public class ListBoxConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A missing parameter or value passes the value through unchanged.
            if (parameter == null || value == null)
            {
                return value;
            }

            // The forward direction passes the value as the second argument with null as the
            // third; ConvertBack swaps them, so one lookup serves both directions.
            return AppData.session.GetListBoxValue(parameter.ToString(), value.ToString(), null);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (parameter == null || value == null)
            {
                return value;
            }

            return AppData.session.GetListBoxValue(parameter.ToString(), null, value.ToString());
        }

        

    }
}
