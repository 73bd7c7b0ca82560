/*
 * What the export settings window needs: the source, its length, the kind of export, a preview
 * image and, for a clip, the start and end times.
 */
using System;
using System.Windows.Media;

namespace VideoEditor.Models
{
    /// <summary>
    /// 导出配置
    /// </summary>
    public class ExportModel
    {
        public string MediaSource { get; set; }

        public TimeSpan NaturalDuration { get; set; }

        public ExportEnum ExportEnum { get; set; }

        public ImageSource Image { get; set; }

        public TimeSpan StartTime { get; set; }

        public TimeSpan EndTime { get; set; }
    }
}
