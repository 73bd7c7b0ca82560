/*
 * Backs the settings page: the interface language (simplified Chinese, traditional Chinese,
 * English) and the output format (GIF, MP4, MKV). Each group has exactly one choice on; turning
 * one on turns the others in its group off, and the current choice can't be turned off.
 */
using GalaSoft.MvvmLight;

namespace VideoEditor.Helper
{
    /// <summary>
    /// 设置
    /// </summary>
    public class SettingHandler : ObservableObject
    {
        public static SettingHandler Instance { get; } = new SettingHandler();

        private int language;
        private int format = 1;

        public bool SimplifiedLightning { get => language == 0; set => SetLanguage(0, value); }
        public bool TraditionalLightning { get => language == 1; set => SetLanguage(1, value); }
        public bool EnglishLightning { get => language == 2; set => SetLanguage(2, value); }

        public bool GIFLightning { get => format == 0; set => SetFormat(0, value); }
        public bool MP4Lightning { get => format == 1; set => SetFormat(1, value); }
        public bool MKVLightning { get => format == 2; set => SetFormat(2, value); }

        private void SetLanguage(int choice, bool on)
        {
            if (on) language = choice;
            RaisePropertyChanged(nameof(SimplifiedLightning));
            RaisePropertyChanged(nameof(TraditionalLightning));
            RaisePropertyChanged(nameof(EnglishLightning));
        }

        private void SetFormat(int choice, bool on)
        {
            if (on) format = choice;
            RaisePropertyChanged(nameof(GIFLightning));
            RaisePropertyChanged(nameof(MP4Lightning));
            RaisePropertyChanged(nameof(MKVLightning));
        }
    }
}
