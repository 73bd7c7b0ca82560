/*
 * Chooses a hint text from three bound values in order: a bool, a bool and an int code. Each hint
 * is looked up by key in the application resources. A value of the wrong type, or a code outside
 * every list, yields null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace VideoEditor.Converter
{
    /// <summary>
    /// 展示有效提示
    /// </summary>
    public class ShowVaildTipTextConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values != null && values.Length == 3)
            {
                if (values[0] is bool isTooFast)
                {
                    if (values[1] is bool isDamage)
                    {
                        if (values[2] is int errCode)
                        {
                            // When the first flag is true, the damaged-image text is returned
                            // whatever the code is.
                            if (isTooFast)
                            {
                                return Application.Current.Resources["Recognize_Control_DamageImage"].ToString();
                            }
                            // When the second flag is true, no list is checked, so the result is
                            // null.
                            if (!isDamage)
                            {
                                // These codes give the retry text, for example (false, false,
                                // 216630).
                                if (errCode == 282810 || errCode == 216634 || errCode== 216630 || errCode == 1 || errCode == 2 || errCode == 4)
                                {
                                    return Application.Current.Resources["Recognize_Control_Retry"].ToString();
                                }
                                // These codes, including 0, give the disconnected text; for
                                // example (false, false, 0) lands here.
                                if (errCode == 3 || errCode == 14 || errCode == 18 || errCode == 19 || errCode == 100 || errCode == 110 || errCode == 111 || errCode == 0)
                                {
                                    return Application.Current.Resources["Recognize_Control_Net_Disconnect"].ToString();
                                }

                                if (errCode == 216200 || errCode == 216201 || errCode == 216202 || errCode == 216633 || errCode == 282000 || errCode == 282100 || errCode == 282103)
                                {
                                    return Application.Current.Resources["Recognize_Control_DamageImage"].ToString();
                                }
                            }
                        }
                    }
                }
            }
            // With no match there is no hint, and the bound target shows nothing.
            return null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // The converter works one way only.
            throw new NotSupportedException();
        }
    }
}
