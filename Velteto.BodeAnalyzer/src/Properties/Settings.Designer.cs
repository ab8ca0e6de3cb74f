namespace Velteto.BodeAnalyzer.Properties {
    
    
    /// <summary>
    ///   Window, chart, toolbar and recent-file settings of the program; saved per user as .NET settings are.
    /// </summary>
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.10.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
        
        public static Settings Default {
            get {
                return defaultInstance;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int CalibrationMode {
            get {
                return ((int)(this["CalibrationMode"]));
            }
            set {
                this["CalibrationMode"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ChangeTimerResolution {
            get {
                return ((bool)(this["ChangeTimerResolution"]));
            }
            set {
                this["ChangeTimerResolution"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("224;224;224")]
        public string ChartGridLineColor {
            get {
                return ((string)(this["ChartGridLineColor"]));
            }
            set {
                this["ChartGridLineColor"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("GDIPlus")]
        public string ChartRenderEngine {
            get {
                return ((string)(this["ChartRenderEngine"]));
            }
            set {
                this["ChartRenderEngine"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CleanUpWorkingDir {
            get {
                return ((bool)(this["CleanUpWorkingDir"]));
            }
            set {
                this["CleanUpWorkingDir"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int DigitalFilterForMeasurement {
            get {
                return ((int)(this["DigitalFilterForMeasurement"]));
            }
            set {
                this["DigitalFilterForMeasurement"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnhancedChartOptions {
            get {
                return ((bool)(this["EnhancedChartOptions"]));
            }
            set {
                this["EnhancedChartOptions"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1000")]
        public double IntMethodDelayIgnoreFrequencysFrom {
            get {
                return ((double)(this["IntMethodDelayIgnoreFrequencysFrom"]));
            }
            set {
                this["IntMethodDelayIgnoreFrequencysFrom"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int IntMethodDelayMultiplier {
            get {
                return ((int)(this["IntMethodDelayMultiplier"]));
            }
            set {
                this["IntMethodDelayMultiplier"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int IntMethodDelayNumberOfPoints {
            get {
                return ((int)(this["IntMethodDelayNumberOfPoints"]));
            }
            set {
                this["IntMethodDelayNumberOfPoints"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double JumpThresholdLinear {
            get {
                return ((double)(this["JumpThresholdLinear"]));
            }
            set {
                this["JumpThresholdLinear"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("NaN")]
        public double JumpThresholdLog {
            get {
                return ((double)(this["JumpThresholdLog"]));
            }
            set {
                this["JumpThresholdLog"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double JumpThresholdNyquist {
            get {
                return ((double)(this["JumpThresholdNyquist"]));
            }
            set {
                this["JumpThresholdNyquist"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double JumpThresholdPolar {
            get {
                return ((double)(this["JumpThresholdPolar"]));
            }
            set {
                this["JumpThresholdPolar"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public double JumpThresholdSmith {
            get {
                return ((double)(this["JumpThresholdSmith"]));
            }
            set {
                this["JumpThresholdSmith"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point MainWindowLocation {
            get {
                return ((global::System.Drawing.Point)(this["MainWindowLocation"]));
            }
            set {
                this["MainWindowLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1024, 768")]
        public global::System.Drawing.Size MainWindowSize {
            get {
                return ((global::System.Drawing.Size)(this["MainWindowSize"]));
            }
            set {
                this["MainWindowSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("&Web site")]
        public string OLabWebSiteNameMenu {
            get {
                return ((string)(this["OLabWebSiteNameMenu"]));
            }
            set {
                this["OLabWebSiteNameMenu"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int PhaseMarginC1Method {
            get {
                return ((int)(this["PhaseMarginC1Method"]));
            }
            set {
                this["PhaseMarginC1Method"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("10")]
        public int RecentFileDisplayCount {
            get {
                return ((int)(this["RecentFileDisplayCount"]));
            }
            set {
                this["RecentFileDisplayCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public global::System.Collections.Specialized.StringCollection RecentFiles {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["RecentFiles"]));
            }
            set {
                this["RecentFiles"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public int RecentFileSaveCount {
            get {
                return ((int)(this["RecentFileSaveCount"]));
            }
            set {
                this["RecentFileSaveCount"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0, 0")]
        public global::System.Drawing.Point ReportPreviewLocation {
            get {
                return ((global::System.Drawing.Point)(this["ReportPreviewLocation"]));
            }
            set {
                this["ReportPreviewLocation"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("769, 611")]
        public global::System.Drawing.Size ReportPreviewWindowSize {
            get {
                return ((global::System.Drawing.Size)(this["ReportPreviewWindowSize"]));
            }
            set {
                this["ReportPreviewWindowSize"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Testing {
            get {
                return ((bool)(this["Testing"]));
            }
            set {
                this["Testing"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolStripCommentFunctionParentName {
            get {
                return ((string)(this["ToolStripCommentFunctionParentName"]));
            }
            set {
                this["ToolStripCommentFunctionParentName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolStripCommentFunctionVisible {
            get {
                return ((bool)(this["ToolStripCommentFunctionVisible"]));
            }
            set {
                this["ToolStripCommentFunctionVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolStripMainFunctionsParentName {
            get {
                return ((string)(this["ToolStripMainFunctionsParentName"]));
            }
            set {
                this["ToolStripMainFunctionsParentName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolStripMainFunctionsVisible {
            get {
                return ((bool)(this["ToolStripMainFunctionsVisible"]));
            }
            set {
                this["ToolStripMainFunctionsVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolStripMeasurementModesParentName {
            get {
                return ((string)(this["ToolStripMeasurementModesParentName"]));
            }
            set {
                this["ToolStripMeasurementModesParentName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolStripMeasurementModesVisible {
            get {
                return ((bool)(this["ToolStripMeasurementModesVisible"]));
            }
            set {
                this["ToolStripMeasurementModesVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolStripProbeCalParentName {
            get {
                return ((string)(this["ToolStripProbeCalParentName"]));
            }
            set {
                this["ToolStripProbeCalParentName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolStripProbeCalVisible {
            get {
                return ((bool)(this["ToolStripProbeCalVisible"]));
            }
            set {
                this["ToolStripProbeCalVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolStripTraceFunctionParentName {
            get {
                return ((string)(this["ToolStripTraceFunctionParentName"]));
            }
            set {
                this["ToolStripTraceFunctionParentName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolStripTraceFunctionVisible {
            get {
                return ((bool)(this["ToolStripTraceFunctionVisible"]));
            }
            set {
                this["ToolStripTraceFunctionVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ToolStripUserCalParentName {
            get {
                return ((string)(this["ToolStripUserCalParentName"]));
            }
            set {
                this["ToolStripUserCalParentName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ToolStripUserCalVisible {
            get {
                return ((bool)(this["ToolStripUserCalVisible"]));
            }
            set {
                this["ToolStripUserCalVisible"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseWordClipboardIfAvailable {
            get {
                return ((bool)(this["UseWordClipboardIfAvailable"]));
            }
            set {
                this["UseWordClipboardIfAvailable"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.example-maker.example/")]
        public string WebSite {
            get {
                return ((string)(this["WebSite"]));
            }
            set {
                this["WebSite"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("http://www.example-maker.example/contact-form/")]
        public string WebSiteContact {
            get {
                return ((string)(this["WebSiteContact"]));
            }
            set {
                this["WebSiteContact"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool WriteConverterOutputToFile {
            get {
                return ((bool)(this["WriteConverterOutputToFile"]));
            }
            set {
                this["WriteConverterOutputToFile"] = value;
            }
        }
        
    }
}
