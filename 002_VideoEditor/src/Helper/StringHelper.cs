/*
 * Measures text in character widths for laying out subtitles: a CJK character counts 1, any other
 * character 0.5.
 */
using System.Linq;

namespace VideoEditor.Helper
{
    /// <summary>
    /// 字符串帮助类
    /// </summary>
    public static class StringHelper
    {
        /// <summary>
        /// 文本显示宽度（中文字符为1，其他字符为0.5）
        /// </summary>
        public static double Text_Length(string text)
        {
            return (text ?? string.Empty).Sum(c => IsCjk(c) ? 1 : 0.5);
        }

        private static bool IsCjk(char c)
        {
            return (c >= 0x2E80 && c <= 0x9FFF) || (c >= 0xAC00 && c <= 0xD7AF)
                || (c >= 0xF900 && c <= 0xFAFF) || (c >= 0xFF00 && c <= 0xFFEF);
        }
    }
}
