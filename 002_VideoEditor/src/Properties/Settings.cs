/*
 * The user's stored settings: the first-install time, written on the first run (App.xaml.cs).
 */
using System.Configuration;

namespace VideoEditor.Properties
{
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string FirstInstallTime
        {
            get => (string)this["FirstInstallTime"];
            set => this["FirstInstallTime"] = value;
        }
    }
}
