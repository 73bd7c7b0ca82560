/*
 * Values of JoinFileInfoModel.States.
 */
namespace VideoEditor.Models
{
    /// <summary>
    /// 播放状态
    /// </summary>
    public static class MediaStates
    {
        public const int Stoped = 0;
        public const int Playing = 1;
    }
}
