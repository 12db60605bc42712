/*
 * Gives typed access to the program's config values through one shared, synchronized Settings
 * instance. The three application-scoped values have only getters and are read-only at run time;
 * today_string is the only value that can be written.
 */
using System.Configuration;

namespace SybeLio.Properties
{
    /// <summary>
    /// 程序设置：服务器地址、公告页地址、密码盐（应用级，可在 SybeLio.dll.config 中修改）和公告显示日期（用户级）
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// 服务器地址，以 ? 结尾，后面接 service=接口名
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8080/?")]
        public string server_url
        {
            // The indexer key must match the property name exactly, because
            // ApplicationSettingsBase looks a setting up by that name.
            get { return (string)this["server_url"]; }
        }

        /// <summary>
        /// 每日公告页的地址
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("http://127.0.0.1:8080/index.php?g=Portal&m=list&a=index&id=1")]
        public string notice_url
        {
            get { return (string)this["notice_url"]; }
        }

        /// <summary>
        /// 密码盐：密码以 "###" + md5(md5(sign + 明文)) 发送
        /// </summary>
        [ApplicationScopedSetting]
        [DefaultSettingValue("SybeLio")]
        public string sign
        {
            get { return (string)this["sign"]; }
        }

        /// <summary>
        /// 公告已显示的日期（yyyy年MM月dd日）
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string today_string
        {
            get { return (string)this["today_string"]; }
            // A value set here stays in memory; it reaches the user's config file only when Save
            // is called on the settings.
            set { this["today_string"] = value; }
        }
    }
}
