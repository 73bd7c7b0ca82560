/*
 * Interface languages: each member carries its name written in its own language and a culture
 * code, such as English with "en-US". Chinese is first, so it is 0.
 */
using System.Runtime.CompilerServices;
using VideoEditor.Infrastructure.Attributes;

namespace VideoEditor.Helper
{
    public enum LanguageType
    {
        [Language("简体中文", "zh-CN")] Chinese,
        [Language("English", "en-US")] English,
        [Language("日本語", "ja-JP")] Japanese,
        [Language("한국어", "ko-KR")] Korean,
        [Language("Русский", "ru-RU")] Russian,
        [Language("Français", "fr-FR")] French,
        [Language("Deutsche", "de-DE")] German,
        [Language("ไทย", "th-TH")] Thai,
        [Language("Tiếng Việt", "vi-VN")] Vietnamese,
        [Language("Español", "es-ES")] Spanish,      
        [Language("Português", "pt-PT")] Portuguese,
    }
}
