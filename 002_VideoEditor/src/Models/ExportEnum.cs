/*
 * The two kinds of output an export can produce; VideoClip is 0.
 */
namespace VideoEditor.Models
{
    public enum ExportEnum
    {
        /// <summary>
        /// 视频剪辑
        /// </summary>
        VideoClip,
        /// <summary>
        /// 字幕文件
        /// </summary>
        Subtitles
    }
}
