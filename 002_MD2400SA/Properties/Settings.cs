using System;
using System.Configuration;

namespace MD2400SA.Properties
{
    /// <summary>
    /// User settings, read and written by name through the indexer. The property names are the
    /// setting names. The strings default to empty because callers call ToString() on them; the
    /// DateTime settings have no default and so read as DateTime.MinValue until first written.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings mDefault = (Settings)Synchronized(new Settings());

        public static Settings Default => mDefault;

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string language
        {
            get => (string)this["language"];
            set => this["language"] = value;
        }

        // 100 is the ScalingFactor 1.0 that Initialise would seed.
        [UserScopedSetting]
        [DefaultSettingValue("100")]
        public int scaling
        {
            get => (int)this["scaling"];
            set => this["scaling"] = value;
        }

        [UserScopedSetting]
        public DateTime last_used
        {
            get => (DateTime)this["last_used"];
            set => this["last_used"] = value;
        }

        [UserScopedSetting]
        public DateTime last_used_extra_license
        {
            get => (DateTime)this["last_used_extra_license"];
            set => this["last_used_extra_license"] = value;
        }

        [UserScopedSetting]
        public DateTime license_date
        {
            get => (DateTime)this["license_date"];
            set => this["license_date"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string comport
        {
            get => (string)this["comport"];
            set => this["comport"] = value;
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string comport_chiron
        {
            get => (string)this["comport_chiron"];
            set => this["comport_chiron"] = value;
        }
    }
}
