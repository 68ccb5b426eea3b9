using System.Configuration;

namespace Cyrivik.OfficeCloud.UI.Properties
{
    /// <summary>
    /// The dialogs' user settings, saved per user.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// Whether the browser dialog's Associate box starts checked: the last state that a
        /// download or save used.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool AttachCyrivikMetaData
        {
            get { return (bool)this["AttachCyrivikMetaData"]; }
            set { this["AttachCyrivikMetaData"] = value; }
        }
    }
}
