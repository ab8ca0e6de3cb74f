namespace Velteto.BodeAnalyzer.BodeCommon.Properties {
    
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0")]
    public sealed partial class PublicSettings : global::System.Configuration.ApplicationSettingsBase {
        
        private static PublicSettings defaultInstance = ((PublicSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new PublicSettings())));
        
        public static PublicSettings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("8")]
        public int MaximumMemorySlots {
            get {
                return ((int)(this["MaximumMemorySlots"]));
            }
            set {
                this["MaximumMemorySlots"] = value;
            }
        }
    }
}
