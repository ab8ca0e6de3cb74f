using System.Configuration;

namespace Bode.Controls.Properties
{
    /// <summary>
    /// Where "Send file to support" and "Check for updates" go. The defaults point at this machine
    /// (stubs/MailDrop and stubs/UpdateServer); set them to real servers in the user settings.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>SMTP server that takes the mails to support.</summary>
        [UserScopedSetting]
        [DefaultSettingValue("localhost")]
        public string SupportMailServer
        {
            get { return (string)this["SupportMailServer"]; }
            set { this["SupportMailServer"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("2525")]
        public int SupportMailPort
        {
            get { return (int)this["SupportMailPort"]; }
            set { this["SupportMailPort"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("support@localhost")]
        public string SupportMailAddress
        {
            get { return (string)this["SupportMailAddress"]; }
            set { this["SupportMailAddress"] = value; }
        }

        /// <summary>
        /// Address that answers with the latest version (first line) and optionally a download
        /// address (second line); "?beta=true" asks for the latest beta.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("http://localhost:8087/bodeanalyzer/version")]
        public string UpdateUrl
        {
            get { return (string)this["UpdateUrl"]; }
            set { this["UpdateUrl"] = value; }
        }
    }
}
