/*
 * Multi-binding converter that bundles all bound values into one list, for example to pass several
 * values as a single command parameter.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace VideoEditor.EasyPay.Converter
{
    public class MultiCMDParameterConverter : IMultiValueConverter
    {
        public static object ConverterObject;
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Static, so every instance shares it and each conversion overwrites the previous
            // array.
            ConverterObject= values;
            return values.ToList();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
