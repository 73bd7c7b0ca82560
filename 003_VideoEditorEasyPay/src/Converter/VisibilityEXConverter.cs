/*
 * Turns a bool into Visible or Collapsed, optionally inverted by the converter parameter; it
 * converts one way only.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace VideoEditor.EasyPay.Converter
{
    public class VisibilityEXConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool visible)
            {
                // A parameter of "True" inverts the result; text that is not a boolean makes
                // bool.Parse throw.
                if (parameter != null && bool.Parse(parameter.ToString())) { visible = !visible; }
                if (visible) { return Visibility.Visible; }
                return Visibility.Collapsed;
            }

            // Non-bool input, including null, yields null.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
