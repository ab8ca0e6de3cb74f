namespace Velteto.BodeAnalyzer.Properties {
    
    
    /// <summary>
    ///   The options the user sets under Tools > Options (start-up file, updates, drag and drop, CSV export, clipboard).
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Options : global::System.Configuration.ApplicationSettingsBase {
        
        private static Options defaultInstance = ((Options)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Options())));
        
        public static Options Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool StartUpDefault {
            get {
                return ((bool)(this["StartUpDefault"]));
            }
            set {
                this["StartUpDefault"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CheckForUpdates {
            get {
                return ((bool)(this["CheckForUpdates"]));
            }
            set {
                this["CheckForUpdates"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CheckForBetaVersion {
            get {
                return ((bool)(this["CheckForBetaVersion"]));
            }
            set {
                this["CheckForBetaVersion"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool GeneralDragAndDropCheckForFileChanges {
            get {
                return ((bool)(this["GeneralDragAndDropCheckForFileChanges"]));
            }
            set {
                this["GeneralDragAndDropCheckForFileChanges"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(".")]
        public string CSVDecimalSeparator {
            get {
                return ((string)(this["CSVDecimalSeparator"]));
            }
            set {
                this["CSVDecimalSeparator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute(",")]
        public string CSValueSeparator {
            get {
                return ((string)(this["CSValueSeparator"]));
            }
            set {
                this["CSValueSeparator"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CSVIncludeLevel {
            get {
                return ((bool)(this["CSVIncludeLevel"]));
            }
            set {
                this["CSVIncludeLevel"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool CSVIncludeComments {
            get {
                return ((bool)(this["CSVIncludeComments"]));
            }
            set {
                this["CSVIncludeComments"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1.8")]
        public double ChartClipboardFontScalingFactor {
            get {
                return ((double)(this["ChartClipboardFontScalingFactor"]));
            }
            set {
                this["ChartClipboardFontScalingFactor"] = value;
            }
        }
        
    }
}
