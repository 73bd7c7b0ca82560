/*
 * Lists the subtitle placements and turns each one into a number laid out like a numeric keypad: 7
 * 8 9 along the top, 4 5 6 across the middle and 1 2 3 along the bottom.
 */
using System.Collections.Generic;
using VideoEditor.Models;

namespace VideoEditor.Helper
{
    /// <summary>
    /// 字幕对齐方式枚举扩展
    /// </summary>
    public class SubtitleAlignmentEnumExtension
    {
        /// <summary>
        /// 获取字幕对齐方式的枚举类型
        /// </summary>
        /// <returns></returns>
        public static List<SubtitleAlignmentEnum> GetSubtitleAlignmentEnums()
        {
            // Values come back in declaration order, so CenterAndBottom is first, which suits
            // filling a picker.
            List<SubtitleAlignmentEnum> items = new List<SubtitleAlignmentEnum>();
            foreach (var item in typeof(SubtitleAlignmentEnum).GetEnumValues())
            {
                items.Add((SubtitleAlignmentEnum)item);
            }
            return items;
        }

        /// <summary>
        /// 获取align值
        /// </summary>
        /// <param name="alignmentEnum"></param>
        /// <returns></returns>
        public static int GetAlign(SubtitleAlignmentEnum alignmentEnum)
        {
            // Any value not matched below, such as an out-of-range integer cast to the enum, keeps
            // 2, which is bottom centre.
            int align = 2;
            switch (alignmentEnum)
            {
                // Left column: LeftAndTop gives 7, LeftAndCenter 4 and LeftAndBottom 1, one keypad
                // column going down.
                case SubtitleAlignmentEnum.LeftAndTop:
                    align = 7;
                    break;
                case SubtitleAlignmentEnum.LeftAndCenter:
                    align = 4;
                    break;
                case SubtitleAlignmentEnum.LeftAndBottom:
                    align = 1;
                    break;
                case SubtitleAlignmentEnum.CenterAndTop:
                    align = 8;
                    break;
                case SubtitleAlignmentEnum.CenterAndMiddler:
                    align = 5;
                    break;
                case SubtitleAlignmentEnum.CenterAndBottom:
                    align = 2;
                    break;
                case SubtitleAlignmentEnum.RightAndTop:
                    align = 9;
                    break;
                case SubtitleAlignmentEnum.RightAndMiddler:
                    align = 6;
                    break;
                case SubtitleAlignmentEnum.RightAndBoottm:
                    align = 3;
                    break;
                default:
                    break;
            }
            return align;
        }

    }
}
