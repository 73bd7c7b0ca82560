/*
 * Accepts any value whose text TimeSpan.Parse can read, such as "00:01:30" or "1.02:03:04", and
 * gives one fixed message for every failure.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace VideoEditor.Helper
{
    /// <summary>
    /// 时间段属性特性
    /// </summary>
    public class CustomTimeSpanAttribut : ValidationAttribute
    {
        public override bool IsValid(object value)
        {
            try
            {
                // A null value throws on ToString, and since that is caught, it counts as invalid.
                TimeSpan timeSpan = TimeSpan.Parse(value.ToString());
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        public override string FormatErrorMessage(string name)
        {
            return "请输入正确的时间";
        }

    }
}
