// The program's user settings (user scope, kept in user.config): where the ADQ-63/153 bus settings
// are stored, and the ADQ module that the main window selects first.
namespace I2CBoardApplication.Properties {

    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ADQ63_153_Settings.xml")]
        public string ADQ63_153_Settings_Path {
            get {
                return ((string)(this["ADQ63_153_Settings_Path"]));
            }
            set {
                this["ADQ63_153_Settings_Path"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint ADQ_boardSerialNumberPreferred {
            get {
                return ((uint)(this["ADQ_boardSerialNumberPreferred"]));
            }
            set {
                this["ADQ_boardSerialNumberPreferred"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public uint ADQ_moduleIndexPreferred {
            get {
                return ((uint)(this["ADQ_moduleIndexPreferred"]));
            }
            set {
                this["ADQ_moduleIndexPreferred"] = value;
            }
        }
    }
}
