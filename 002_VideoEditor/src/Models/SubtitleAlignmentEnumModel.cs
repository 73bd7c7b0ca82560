/*
 * A subtitle placement with its keypad number (see SubtitleAlignmentEnumExtension.GetAlign).
 */
namespace VideoEditor.Models
{
    /// <summary>
    /// 字幕对齐方式
    /// </summary>
    public class SubtitleAlignmentEnumModel
    {
        public int Align { get; set; }

        public SubtitleAlignmentEnum SubtitleAlignmentEnum { get; set; }
    }
}
