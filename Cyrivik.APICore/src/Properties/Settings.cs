using System.Configuration;

namespace Cyrivik.APICore.Properties
{
    /// <summary>
    /// Addresses of the web service and its storage. The defaults point at the stand-in service
    /// (stubs/CyrivikService) on this machine; a caller may point them elsewhere before the first
    /// request.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// Every interface below is appended to this base address.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("http://localhost:8090/api/")]
        public string ServiceBaseURL { get { return (string)this["ServiceBaseURL"]; } }

        /// <summary>
        /// The query that every request after sign-in carries: {0} the API key, {1} the area in
        /// lower case.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("?key={0}&space={1}")]
        public string ServiceCommonParams { get { return (string)this["ServiceCommonParams"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("auth")]
        public string Interface_Authenticaton { get { return (string)this["Interface_Authenticaton"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("folder/list")]
        public string Interface_FolderList { get { return (string)this["Interface_FolderList"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("file/download")]
        public string Interface_FileDownload { get { return (string)this["Interface_FileDownload"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("file/upload")]
        public string Interface_FileUpload { get { return (string)this["Interface_FileUpload"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("file/status")]
        public string Interface_FileStatusUpdate { get { return (string)this["Interface_FileStatusUpdate"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("version/check")]
        public string Interface_VersionCheck { get { return (string)this["Interface_VersionCheck"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("extensions")]
        public string Interface_AllowedExtensions { get { return (string)this["Interface_AllowedExtensions"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("folder/create")]
        public string Interface_CreateFolder { get { return (string)this["Interface_CreateFolder"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("object/rename")]
        public string Interface_Rename { get { return (string)this["Interface_Rename"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("object/delete")]
        public string Interface_Delete { get { return (string)this["Interface_Delete"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("object/move")]
        public string Interface_Move { get { return (string)this["Interface_Move"]; } }

        [ApplicationScopedSetting, DefaultSettingValue("object/comment")]
        public string Interface_Comment { get { return (string)this["Interface_Comment"]; } }

        /// <summary>
        /// The storage endpoint; objects are at endpoint/bucket/key.
        /// </summary>
        [ApplicationScopedSetting, DefaultSettingValue("http://localhost:8090")]
        public string S3URL { get { return (string)this["S3URL"]; } }
    }
}
