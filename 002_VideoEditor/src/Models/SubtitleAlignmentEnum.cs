/*
 * Nine subtitle placements on a three-by-three grid. CenterAndBottom, the first, is 0, and
 * SubtitleAlignmentEnumExtension.GetAlign maps each one to a keypad number.
 */
namespace VideoEditor.Models
{
    /// <summary>
    /// 字幕水平和垂直方向的对齐方式
    /// </summary>
    public enum SubtitleAlignmentEnum
    {
        CenterAndBottom,        //水平居中垂直向下
        CenterAndMiddler,        //水平居中垂直向中
        CenterAndTop,        //水平居中垂直向上
        LeftAndTop,          //水平居左垂直向上  
        LeftAndCenter,       //水平居左垂直向中
        LeftAndBottom,       //水平居左垂直向下
        RightAndTop,         //水平居右垂直向上  
        RightAndMiddler,        //水平居右垂直向中
        RightAndBoottm,        //水平居右垂直向下
    }

}
