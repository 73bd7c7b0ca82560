using System.Windows;
using System.Windows.Controls;

namespace VideoEditor.UC
{
    /// <summary>
    /// 视频操作按钮类型
    /// </summary>
    public enum VideoAxisActionType
    {
        /// <summary>
        /// 下载
        /// </summary>
        [System.ComponentModel.Description("下载")]
        Dwon,
        /// <summary>
        /// 收藏
        /// </summary>
        [System.ComponentModel.Description("收藏")]
        Favorite,
        /// <summary>
        /// 打开
        /// </summary>
        [System.ComponentModel.Description("打开")]
        Open
    }

}
