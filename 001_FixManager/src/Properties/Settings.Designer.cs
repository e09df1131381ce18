//------------------------------------------------------------------------------
// The program's user settings, in the form of the designer's generated Settings class.
//------------------------------------------------------------------------------

namespace FixManager.Properties {


    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "17.0.0.0")]
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase {

        private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));

        public static Settings Default {
            get {
                return defaultInstance;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LinkProfileToMonitorEnabled {
            get {
                return ((bool)(this["LinkProfileToMonitorEnabled"]));
            }
            set {
                this["LinkProfileToMonitorEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string MonitorName {
            get {
                return ((string)(this["MonitorName"]));
            }
            set {
                this["MonitorName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Monitor3dDisplayTypeEnabled {
            get {
                return ((bool)(this["Monitor3dDisplayTypeEnabled"]));
            }
            set {
                this["Monitor3dDisplayTypeEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Monitor3dDisplayType {
            get {
                return ((int)(this["Monitor3dDisplayType"]));
            }
            set {
                this["Monitor3dDisplayType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorPreferred3dFormatEnabled {
            get {
                return ((bool)(this["MonitorPreferred3dFormatEnabled"]));
            }
            set {
                this["MonitorPreferred3dFormatEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MonitorPreferred3dFormat {
            get {
                return ((int)(this["MonitorPreferred3dFormat"]));
            }
            set {
                this["MonitorPreferred3dFormat"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorGameResolution2dEnabled {
            get {
                return ((bool)(this["MonitorGameResolution2dEnabled"]));
            }
            set {
                this["MonitorGameResolution2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2560")]
        public uint MonitorGameWidth2d {
            get {
                return ((uint)(this["MonitorGameWidth2d"]));
            }
            set {
                this["MonitorGameWidth2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1440")]
        public uint MonitorGameHeight2d {
            get {
                return ((uint)(this["MonitorGameHeight2d"]));
            }
            set {
                this["MonitorGameHeight2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("144")]
        public uint MonitorGameRefreshRate2d {
            get {
                return ((uint)(this["MonitorGameRefreshRate2d"]));
            }
            set {
                this["MonitorGameRefreshRate2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorFramerateLimit2dEnabled {
            get {
                return ((bool)(this["MonitorFramerateLimit2dEnabled"]));
            }
            set {
                this["MonitorFramerateLimit2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public string MonitorFramerateLimit2d {
            get {
                return ((string)(this["MonitorFramerateLimit2d"]));
            }
            set {
                this["MonitorFramerateLimit2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorScanlineSync2dEnabled {
            get {
                return ((bool)(this["MonitorScanlineSync2dEnabled"]));
            }
            set {
                this["MonitorScanlineSync2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int MonitorScanlineMode2d {
            get {
                return ((int)(this["MonitorScanlineMode2d"]));
            }
            set {
                this["MonitorScanlineMode2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string MonitorScanlineIndex2d {
            get {
                return ((string)(this["MonitorScanlineIndex2d"]));
            }
            set {
                this["MonitorScanlineIndex2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorGameResolution3dEnabled {
            get {
                return ((bool)(this["MonitorGameResolution3dEnabled"]));
            }
            set {
                this["MonitorGameResolution3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint MonitorGameWidth3d {
            get {
                return ((uint)(this["MonitorGameWidth3d"]));
            }
            set {
                this["MonitorGameWidth3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint MonitorGameHeight3d {
            get {
                return ((uint)(this["MonitorGameHeight3d"]));
            }
            set {
                this["MonitorGameHeight3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public uint MonitorGameRefreshRate3d {
            get {
                return ((uint)(this["MonitorGameRefreshRate3d"]));
            }
            set {
                this["MonitorGameRefreshRate3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorFramerateLimit3dEnabled {
            get {
                return ((bool)(this["MonitorFramerateLimit3dEnabled"]));
            }
            set {
                this["MonitorFramerateLimit3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Refresh rate")]
        public string MonitorFramerateLimit3d {
            get {
                return ((string)(this["MonitorFramerateLimit3d"]));
            }
            set {
                this["MonitorFramerateLimit3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorScanlineSync3dEnabled {
            get {
                return ((bool)(this["MonitorScanlineSync3dEnabled"]));
            }
            set {
                this["MonitorScanlineSync3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int MonitorScanlineMode3d {
            get {
                return ((int)(this["MonitorScanlineMode3d"]));
            }
            set {
                this["MonitorScanlineMode3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string MonitorScanlineIndex3d {
            get {
                return ((string)(this["MonitorScanlineIndex3d"]));
            }
            set {
                this["MonitorScanlineIndex3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorDesktopResolution2dEnabled {
            get {
                return ((bool)(this["MonitorDesktopResolution2dEnabled"]));
            }
            set {
                this["MonitorDesktopResolution2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2560")]
        public uint MonitorDesktopWidth2d {
            get {
                return ((uint)(this["MonitorDesktopWidth2d"]));
            }
            set {
                this["MonitorDesktopWidth2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1440")]
        public uint MonitorDesktopHeight2d {
            get {
                return ((uint)(this["MonitorDesktopHeight2d"]));
            }
            set {
                this["MonitorDesktopHeight2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("144")]
        public uint MonitorDesktopRefreshRate2d {
            get {
                return ((uint)(this["MonitorDesktopRefreshRate2d"]));
            }
            set {
                this["MonitorDesktopRefreshRate2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorDesktopResolution3dEnabled {
            get {
                return ((bool)(this["MonitorDesktopResolution3dEnabled"]));
            }
            set {
                this["MonitorDesktopResolution3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint MonitorDesktopWidth3d {
            get {
                return ((uint)(this["MonitorDesktopWidth3d"]));
            }
            set {
                this["MonitorDesktopWidth3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint MonitorDesktopHeight3d {
            get {
                return ((uint)(this["MonitorDesktopHeight3d"]));
            }
            set {
                this["MonitorDesktopHeight3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public uint MonitorDesktopRefreshRate3d {
            get {
                return ((uint)(this["MonitorDesktopRefreshRate3d"]));
            }
            set {
                this["MonitorDesktopRefreshRate3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorDesktopResolutionClosingEnabled {
            get {
                return ((bool)(this["MonitorDesktopResolutionClosingEnabled"]));
            }
            set {
                this["MonitorDesktopResolutionClosingEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2560")]
        public uint MonitorDesktopWidthClosing {
            get {
                return ((uint)(this["MonitorDesktopWidthClosing"]));
            }
            set {
                this["MonitorDesktopWidthClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1440")]
        public uint MonitorDesktopHeightClosing {
            get {
                return ((uint)(this["MonitorDesktopHeightClosing"]));
            }
            set {
                this["MonitorDesktopHeightClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("144")]
        public uint MonitorDesktopRefreshRateClosing {
            get {
                return ((uint)(this["MonitorDesktopRefreshRateClosing"]));
            }
            set {
                this["MonitorDesktopRefreshRateClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LinkProfileToProjectorEnabled {
            get {
                return ((bool)(this["LinkProfileToProjectorEnabled"]));
            }
            set {
                this["LinkProfileToProjectorEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ProjectorName {
            get {
                return ((string)(this["ProjectorName"]));
            }
            set {
                this["ProjectorName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Projector3dDisplayTypeEnabled {
            get {
                return ((bool)(this["Projector3dDisplayTypeEnabled"]));
            }
            set {
                this["Projector3dDisplayTypeEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public int Projector3dDisplayType {
            get {
                return ((int)(this["Projector3dDisplayType"]));
            }
            set {
                this["Projector3dDisplayType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorPreferred3dFormatEnabled {
            get {
                return ((bool)(this["ProjectorPreferred3dFormatEnabled"]));
            }
            set {
                this["ProjectorPreferred3dFormatEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ProjectorPreferred3dFormat {
            get {
                return ((int)(this["ProjectorPreferred3dFormat"]));
            }
            set {
                this["ProjectorPreferred3dFormat"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorGameResolution2dEnabled {
            get {
                return ((bool)(this["ProjectorGameResolution2dEnabled"]));
            }
            set {
                this["ProjectorGameResolution2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint ProjectorGameWidth2d {
            get {
                return ((uint)(this["ProjectorGameWidth2d"]));
            }
            set {
                this["ProjectorGameWidth2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint ProjectorGameHeight2d {
            get {
                return ((uint)(this["ProjectorGameHeight2d"]));
            }
            set {
                this["ProjectorGameHeight2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint ProjectorGameRefreshRate2d {
            get {
                return ((uint)(this["ProjectorGameRefreshRate2d"]));
            }
            set {
                this["ProjectorGameRefreshRate2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorFramerateLimit2dEnabled {
            get {
                return ((bool)(this["ProjectorFramerateLimit2dEnabled"]));
            }
            set {
                this["ProjectorFramerateLimit2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public string ProjectorFramerateLimit2d {
            get {
                return ((string)(this["ProjectorFramerateLimit2d"]));
            }
            set {
                this["ProjectorFramerateLimit2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorScanlineSync2dEnabled {
            get {
                return ((bool)(this["ProjectorScanlineSync2dEnabled"]));
            }
            set {
                this["ProjectorScanlineSync2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ProjectorScanlineMode2d {
            get {
                return ((int)(this["ProjectorScanlineMode2d"]));
            }
            set {
                this["ProjectorScanlineMode2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string ProjectorScanlineIndex2d {
            get {
                return ((string)(this["ProjectorScanlineIndex2d"]));
            }
            set {
                this["ProjectorScanlineIndex2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorGameResolution3dEnabled {
            get {
                return ((bool)(this["ProjectorGameResolution3dEnabled"]));
            }
            set {
                this["ProjectorGameResolution3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1280")]
        public uint ProjectorGameWidth3d {
            get {
                return ((uint)(this["ProjectorGameWidth3d"]));
            }
            set {
                this["ProjectorGameWidth3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("720")]
        public uint ProjectorGameHeight3d {
            get {
                return ((uint)(this["ProjectorGameHeight3d"]));
            }
            set {
                this["ProjectorGameHeight3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public uint ProjectorGameRefreshRate3d {
            get {
                return ((uint)(this["ProjectorGameRefreshRate3d"]));
            }
            set {
                this["ProjectorGameRefreshRate3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorFramerateLimit3dEnabled {
            get {
                return ((bool)(this["ProjectorFramerateLimit3dEnabled"]));
            }
            set {
                this["ProjectorFramerateLimit3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Refresh rate")]
        public string ProjectorFramerateLimit3d {
            get {
                return ((string)(this["ProjectorFramerateLimit3d"]));
            }
            set {
                this["ProjectorFramerateLimit3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorScanlineSync3dEnabled {
            get {
                return ((bool)(this["ProjectorScanlineSync3dEnabled"]));
            }
            set {
                this["ProjectorScanlineSync3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int ProjectorScanlineMode3d {
            get {
                return ((int)(this["ProjectorScanlineMode3d"]));
            }
            set {
                this["ProjectorScanlineMode3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string ProjectorScanlineIndex3d {
            get {
                return ((string)(this["ProjectorScanlineIndex3d"]));
            }
            set {
                this["ProjectorScanlineIndex3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorDesktopResolution2dEnabled {
            get {
                return ((bool)(this["ProjectorDesktopResolution2dEnabled"]));
            }
            set {
                this["ProjectorDesktopResolution2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint ProjectorDesktopWidth2d {
            get {
                return ((uint)(this["ProjectorDesktopWidth2d"]));
            }
            set {
                this["ProjectorDesktopWidth2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint ProjectorDesktopHeight2d {
            get {
                return ((uint)(this["ProjectorDesktopHeight2d"]));
            }
            set {
                this["ProjectorDesktopHeight2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint ProjectorDesktopRefreshRate2d {
            get {
                return ((uint)(this["ProjectorDesktopRefreshRate2d"]));
            }
            set {
                this["ProjectorDesktopRefreshRate2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorDesktopResolution3dEnabled {
            get {
                return ((bool)(this["ProjectorDesktopResolution3dEnabled"]));
            }
            set {
                this["ProjectorDesktopResolution3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1280")]
        public uint ProjectorDesktopWidth3d {
            get {
                return ((uint)(this["ProjectorDesktopWidth3d"]));
            }
            set {
                this["ProjectorDesktopWidth3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("720")]
        public uint ProjectorDesktopHeight3d {
            get {
                return ((uint)(this["ProjectorDesktopHeight3d"]));
            }
            set {
                this["ProjectorDesktopHeight3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("120")]
        public uint ProjectorDesktopRefreshRate3d {
            get {
                return ((uint)(this["ProjectorDesktopRefreshRate3d"]));
            }
            set {
                this["ProjectorDesktopRefreshRate3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ProjectorDesktopResolutionClosingEnabled {
            get {
                return ((bool)(this["ProjectorDesktopResolutionClosingEnabled"]));
            }
            set {
                this["ProjectorDesktopResolutionClosingEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint ProjectorDesktopWidthClosing {
            get {
                return ((uint)(this["ProjectorDesktopWidthClosing"]));
            }
            set {
                this["ProjectorDesktopWidthClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint ProjectorDesktopHeightClosing {
            get {
                return ((uint)(this["ProjectorDesktopHeightClosing"]));
            }
            set {
                this["ProjectorDesktopHeightClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint ProjectorDesktopRefreshRateClosing {
            get {
                return ((uint)(this["ProjectorDesktopRefreshRateClosing"]));
            }
            set {
                this["ProjectorDesktopRefreshRateClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool LinkProfileToTvEnabled {
            get {
                return ((bool)(this["LinkProfileToTvEnabled"]));
            }
            set {
                this["LinkProfileToTvEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string TvName {
            get {
                return ((string)(this["TvName"]));
            }
            set {
                this["TvName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Tv3dDisplayTypeEnabled {
            get {
                return ((bool)(this["Tv3dDisplayTypeEnabled"]));
            }
            set {
                this["Tv3dDisplayTypeEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2")]
        public int Tv3dDisplayType {
            get {
                return ((int)(this["Tv3dDisplayType"]));
            }
            set {
                this["Tv3dDisplayType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvPreferred3dFormatEnabled {
            get {
                return ((bool)(this["TvPreferred3dFormatEnabled"]));
            }
            set {
                this["TvPreferred3dFormatEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TvPreferred3dFormat {
            get {
                return ((int)(this["TvPreferred3dFormat"]));
            }
            set {
                this["TvPreferred3dFormat"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvGameResolution2dEnabled {
            get {
                return ((bool)(this["TvGameResolution2dEnabled"]));
            }
            set {
                this["TvGameResolution2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3840")]
        public uint TvGameWidth2d {
            get {
                return ((uint)(this["TvGameWidth2d"]));
            }
            set {
                this["TvGameWidth2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2160")]
        public uint TvGameHeight2d {
            get {
                return ((uint)(this["TvGameHeight2d"]));
            }
            set {
                this["TvGameHeight2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint TvGameRefreshRate2d {
            get {
                return ((uint)(this["TvGameRefreshRate2d"]));
            }
            set {
                this["TvGameRefreshRate2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvFramerateLimit2dEnabled {
            get {
                return ((bool)(this["TvFramerateLimit2dEnabled"]));
            }
            set {
                this["TvFramerateLimit2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public string TvFramerateLimit2d {
            get {
                return ((string)(this["TvFramerateLimit2d"]));
            }
            set {
                this["TvFramerateLimit2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvScanlineSync2dEnabled {
            get {
                return ((bool)(this["TvScanlineSync2dEnabled"]));
            }
            set {
                this["TvScanlineSync2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TvScanlineMode2d {
            get {
                return ((int)(this["TvScanlineMode2d"]));
            }
            set {
                this["TvScanlineMode2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string TvScanlineIndex2d {
            get {
                return ((string)(this["TvScanlineIndex2d"]));
            }
            set {
                this["TvScanlineIndex2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvGameResolution3dEnabled {
            get {
                return ((bool)(this["TvGameResolution3dEnabled"]));
            }
            set {
                this["TvGameResolution3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1280")]
        public uint TvGameWidth3d {
            get {
                return ((uint)(this["TvGameWidth3d"]));
            }
            set {
                this["TvGameWidth3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("720")]
        public uint TvGameHeight3d {
            get {
                return ((uint)(this["TvGameHeight3d"]));
            }
            set {
                this["TvGameHeight3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint TvGameRefreshRate3d {
            get {
                return ((uint)(this["TvGameRefreshRate3d"]));
            }
            set {
                this["TvGameRefreshRate3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvFramerateLimit3dEnabled {
            get {
                return ((bool)(this["TvFramerateLimit3dEnabled"]));
            }
            set {
                this["TvFramerateLimit3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Refresh rate")]
        public string TvFramerateLimit3d {
            get {
                return ((string)(this["TvFramerateLimit3d"]));
            }
            set {
                this["TvFramerateLimit3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvScanlineSync3dEnabled {
            get {
                return ((bool)(this["TvScanlineSync3dEnabled"]));
            }
            set {
                this["TvScanlineSync3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int TvScanlineMode3d {
            get {
                return ((int)(this["TvScanlineMode3d"]));
            }
            set {
                this["TvScanlineMode3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Auto")]
        public string TvScanlineIndex3d {
            get {
                return ((string)(this["TvScanlineIndex3d"]));
            }
            set {
                this["TvScanlineIndex3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvDesktopResolution2dEnabled {
            get {
                return ((bool)(this["TvDesktopResolution2dEnabled"]));
            }
            set {
                this["TvDesktopResolution2dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3840")]
        public uint TvDesktopWidth2d {
            get {
                return ((uint)(this["TvDesktopWidth2d"]));
            }
            set {
                this["TvDesktopWidth2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2160")]
        public uint TvDesktopHeight2d {
            get {
                return ((uint)(this["TvDesktopHeight2d"]));
            }
            set {
                this["TvDesktopHeight2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint TvDesktopRefreshRate2d {
            get {
                return ((uint)(this["TvDesktopRefreshRate2d"]));
            }
            set {
                this["TvDesktopRefreshRate2d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvDesktopResolution3dEnabled {
            get {
                return ((bool)(this["TvDesktopResolution3dEnabled"]));
            }
            set {
                this["TvDesktopResolution3dEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3840")]
        public uint TvDesktopWidth3d {
            get {
                return ((uint)(this["TvDesktopWidth3d"]));
            }
            set {
                this["TvDesktopWidth3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2160")]
        public uint TvDesktopHeight3d {
            get {
                return ((uint)(this["TvDesktopHeight3d"]));
            }
            set {
                this["TvDesktopHeight3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint TvDesktopRefreshRate3d {
            get {
                return ((uint)(this["TvDesktopRefreshRate3d"]));
            }
            set {
                this["TvDesktopRefreshRate3d"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvDesktopResolutionClosingEnabled {
            get {
                return ((bool)(this["TvDesktopResolutionClosingEnabled"]));
            }
            set {
                this["TvDesktopResolutionClosingEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3840")]
        public uint TvDesktopWidthClosing {
            get {
                return ((uint)(this["TvDesktopWidthClosing"]));
            }
            set {
                this["TvDesktopWidthClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("2160")]
        public uint TvDesktopHeightClosing {
            get {
                return ((uint)(this["TvDesktopHeightClosing"]));
            }
            set {
                this["TvDesktopHeightClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint TvDesktopRefreshRateClosing {
            get {
                return ((uint)(this["TvDesktopRefreshRateClosing"]));
            }
            set {
                this["TvDesktopRefreshRateClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool MonitorSizeOverrideEnabled {
            get {
                return ((bool)(this["MonitorSizeOverrideEnabled"]));
            }
            set {
                this["MonitorSizeOverrideEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("27")]
        public double MonitorSize {
            get {
                return ((double)(this["MonitorSize"]));
            }
            set {
                this["MonitorSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ScreenSizeOverrideEnabled {
            get {
                return ((bool)(this["ScreenSizeOverrideEnabled"]));
            }
            set {
                this["ScreenSizeOverrideEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double ScreenSize {
            get {
                return ((double)(this["ScreenSize"]));
            }
            set {
                this["ScreenSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TvSizeOverrideEnabled {
            get {
                return ((bool)(this["TvSizeOverrideEnabled"]));
            }
            set {
                this["TvSizeOverrideEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("55")]
        public double TvSize {
            get {
                return ((double)(this["TvSize"]));
            }
            set {
                this["TvSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VrModeEnabled {
            get {
                return ((bool)(this["VrModeEnabled"]));
            }
            set {
                this["VrModeEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Vr3dDisplayTypeEnabled {
            get {
                return ((bool)(this["Vr3dDisplayTypeEnabled"]));
            }
            set {
                this["Vr3dDisplayTypeEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("7")]
        public int Vr3dDisplayType {
            get {
                return ((int)(this["Vr3dDisplayType"]));
            }
            set {
                this["Vr3dDisplayType"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VrPreferred3dFormatEnabled {
            get {
                return ((bool)(this["VrPreferred3dFormatEnabled"]));
            }
            set {
                this["VrPreferred3dFormatEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int VrPreferred3dFormat {
            get {
                return ((int)(this["VrPreferred3dFormat"]));
            }
            set {
                this["VrPreferred3dFormat"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VrDesktopResolutionEnabled {
            get {
                return ((bool)(this["VrDesktopResolutionEnabled"]));
            }
            set {
                this["VrDesktopResolutionEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint VrDesktopWidth {
            get {
                return ((uint)(this["VrDesktopWidth"]));
            }
            set {
                this["VrDesktopWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint VrDesktopHeight {
            get {
                return ((uint)(this["VrDesktopHeight"]));
            }
            set {
                this["VrDesktopHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint VrDesktopRefreshRate {
            get {
                return ((uint)(this["VrDesktopRefreshRate"]));
            }
            set {
                this["VrDesktopRefreshRate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VrGameResolutionEnabled {
            get {
                return ((bool)(this["VrGameResolutionEnabled"]));
            }
            set {
                this["VrGameResolutionEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1920")]
        public uint VrGameWidth {
            get {
                return ((uint)(this["VrGameWidth"]));
            }
            set {
                this["VrGameWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1080")]
        public uint VrGameHeight {
            get {
                return ((uint)(this["VrGameHeight"]));
            }
            set {
                this["VrGameHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("60")]
        public uint VrGameRefreshRate {
            get {
                return ((uint)(this["VrGameRefreshRate"]));
            }
            set {
                this["VrGameRefreshRate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VrFramerateLimitEnabled {
            get {
                return ((bool)(this["VrFramerateLimitEnabled"]));
            }
            set {
                this["VrFramerateLimitEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("VR refresh rate")]
        public string VrFramerateLimit {
            get {
                return ((string)(this["VrFramerateLimit"]));
            }
            set {
                this["VrFramerateLimit"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool VrScreenSizeOverrideEnabled {
            get {
                return ((bool)(this["VrScreenSizeOverrideEnabled"]));
            }
            set {
                this["VrScreenSizeOverrideEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double VrScreenSize {
            get {
                return ((double)(this["VrScreenSize"]));
            }
            set {
                this["VrScreenSize"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsVerticalSync2D {
            get {
                return ((int)(this["DrsVerticalSync2D"]));
            }
            set {
                this["DrsVerticalSync2D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsVerticalSync2Denabled {
            get {
                return ((bool)(this["DrsVerticalSync2Denabled"]));
            }
            set {
                this["DrsVerticalSync2Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsVerticalSync3D {
            get {
                return ((int)(this["DrsVerticalSync3D"]));
            }
            set {
                this["DrsVerticalSync3D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsVerticalSync3Denabled {
            get {
                return ((bool)(this["DrsVerticalSync3Denabled"]));
            }
            set {
                this["DrsVerticalSync3Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsMonitorTechnology2D {
            get {
                return ((int)(this["DrsMonitorTechnology2D"]));
            }
            set {
                this["DrsMonitorTechnology2D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsMonitorTechnology2Denabled {
            get {
                return ((bool)(this["DrsMonitorTechnology2Denabled"]));
            }
            set {
                this["DrsMonitorTechnology2Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsGsyncMode2D {
            get {
                return ((int)(this["DrsGsyncMode2D"]));
            }
            set {
                this["DrsGsyncMode2D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsGsyncMode2Denabled {
            get {
                return ((bool)(this["DrsGsyncMode2Denabled"]));
            }
            set {
                this["DrsGsyncMode2Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsPreferredRefreshRate2D {
            get {
                return ((int)(this["DrsPreferredRefreshRate2D"]));
            }
            set {
                this["DrsPreferredRefreshRate2D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsPreferredRefreshRate2Denabled {
            get {
                return ((bool)(this["DrsPreferredRefreshRate2Denabled"]));
            }
            set {
                this["DrsPreferredRefreshRate2Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsPowerManagementMode2D {
            get {
                return ((int)(this["DrsPowerManagementMode2D"]));
            }
            set {
                this["DrsPowerManagementMode2D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsPowerManagementMode2Denabled {
            get {
                return ((bool)(this["DrsPowerManagementMode2Denabled"]));
            }
            set {
                this["DrsPowerManagementMode2Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsPowerManagementMode3D {
            get {
                return ((int)(this["DrsPowerManagementMode3D"]));
            }
            set {
                this["DrsPowerManagementMode3D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsPowerManagementMode3Denabled {
            get {
                return ((bool)(this["DrsPowerManagementMode3Denabled"]));
            }
            set {
                this["DrsPowerManagementMode3Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsMaxPreRenderedFrames2D {
            get {
                return ((int)(this["DrsMaxPreRenderedFrames2D"]));
            }
            set {
                this["DrsMaxPreRenderedFrames2D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsMaxPreRenderedFrames2Denabled {
            get {
                return ((bool)(this["DrsMaxPreRenderedFrames2Denabled"]));
            }
            set {
                this["DrsMaxPreRenderedFrames2Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int DrsMaxPreRenderedFrames3D {
            get {
                return ((int)(this["DrsMaxPreRenderedFrames3D"]));
            }
            set {
                this["DrsMaxPreRenderedFrames3D"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DrsMaxPreRenderedFrames3Denabled {
            get {
                return ((bool)(this["DrsMaxPreRenderedFrames3Denabled"]));
            }
            set {
                this["DrsMaxPreRenderedFrames3Denabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("0")]
        public int ActiveDisplayProfile {
            get {
                return ((int)(this["ActiveDisplayProfile"]));
            }
            set {
                this["ActiveDisplayProfile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("3")]
        public int SearchDepth {
            get {
                return ((int)(this["SearchDepth"]));
            }
            set {
                this["SearchDepth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1")]
        public double DepthMultiplier {
            get {
                return ((double)(this["DepthMultiplier"]));
            }
            set {
                this["DepthMultiplier"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1280")]
        public double WindowWidth {
            get {
                return ((double)(this["WindowWidth"]));
            }
            set {
                this["WindowWidth"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("800")]
        public double WindowHeight {
            get {
                return ((double)(this["WindowHeight"]));
            }
            set {
                this["WindowHeight"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WindowLeft {
            get {
                return ((double)(this["WindowLeft"]));
            }
            set {
                this["WindowLeft"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("100")]
        public double WindowTop {
            get {
                return ((double)(this["WindowTop"]));
            }
            set {
                this["WindowTop"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("Normal")]
        public global::System.Windows.WindowState WindowState {
            get {
                return ((global::System.Windows.WindowState)(this["WindowState"]));
            }
            set {
                this["WindowState"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("<?xml version=\"1.0\" encoding=\"utf-16\"?>\r\n<ArrayOfString xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />")]
        public global::System.Collections.Specialized.StringCollection SearchPaths {
            get {
                return ((global::System.Collections.Specialized.StringCollection)(this["SearchPaths"]));
            }
            set {
                this["SearchPaths"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string LastGameChoice {
            get {
                return ((string)(this["LastGameChoice"]));
            }
            set {
                this["LastGameChoice"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool AutoUpdate {
            get {
                return ((bool)(this["AutoUpdate"]));
            }
            set {
                this["AutoUpdate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool DownloadScreenshots {
            get {
                return ((bool)(this["DownloadScreenshots"]));
            }
            set {
                this["DownloadScreenshots"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableCachedPaths {
            get {
                return ((bool)(this["EnableCachedPaths"]));
            }
            set {
                this["EnableCachedPaths"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool EnableRegistrySearch {
            get {
                return ((bool)(this["EnableRegistrySearch"]));
            }
            set {
                this["EnableRegistrySearch"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool FirstAppStart {
            get {
                return ((bool)(this["FirstAppStart"]));
            }
            set {
                this["FirstAppStart"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool PreferIconDownload {
            get {
                return ((bool)(this["PreferIconDownload"]));
            }
            set {
                this["PreferIconDownload"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool SearchPathsEnabled {
            get {
                return ((bool)(this["SearchPathsEnabled"]));
            }
            set {
                this["SearchPathsEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool Show3DVisionAnnouncement {
            get {
                return ((bool)(this["Show3DVisionAnnouncement"]));
            }
            set {
                this["Show3DVisionAnnouncement"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowCmuWarning {
            get {
                return ((bool)(this["ShowCmuWarning"]));
            }
            set {
                this["ShowCmuWarning"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowDriverHackWarning {
            get {
                return ((bool)(this["ShowDriverHackWarning"]));
            }
            set {
                this["ShowDriverHackWarning"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowImportantFixInfo {
            get {
                return ((bool)(this["ShowImportantFixInfo"]));
            }
            set {
                this["ShowImportantFixInfo"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowMinimizeInfo {
            get {
                return ((bool)(this["ShowMinimizeInfo"]));
            }
            set {
                this["ShowMinimizeInfo"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ShowProfileSelectionOnGameStart {
            get {
                return ((bool)(this["ShowProfileSelectionOnGameStart"]));
            }
            set {
                this["ShowProfileSelectionOnGameStart"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ShowProfileSelectionOnStartup {
            get {
                return ((bool)(this["ShowProfileSelectionOnStartup"]));
            }
            set {
                this["ShowProfileSelectionOnStartup"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool ProfileInstallByFixProfile {
            get {
                return ((bool)(this["ProfileInstallByFixProfile"]));
            }
            set {
                this["ProfileInstallByFixProfile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool StartGamesByFixProfile {
            get {
                return ((bool)(this["StartGamesByFixProfile"]));
            }
            set {
                this["StartGamesByFixProfile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AllowDisplayProfileOverride {
            get {
                return ((bool)(this["AllowDisplayProfileOverride"]));
            }
            set {
                this["AllowDisplayProfileOverride"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool AssignWmrToPcore {
            get {
                return ((bool)(this["AssignWmrToPcore"]));
            }
            set {
                this["AssignWmrToPcore"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CloseRtssOnAppClose {
            get {
                return ((bool)(this["CloseRtssOnAppClose"]));
            }
            set {
                this["CloseRtssOnAppClose"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool CompactGuiEnabled {
            get {
                return ((bool)(this["CompactGuiEnabled"]));
            }
            set {
                this["CompactGuiEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool DepthMultiplierEnabled {
            get {
                return ((bool)(this["DepthMultiplierEnabled"]));
            }
            set {
                this["DepthMultiplierEnabled"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Disable3dModeOnClosing {
            get {
                return ((bool)(this["Disable3dModeOnClosing"]));
            }
            set {
                this["Disable3dModeOnClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool Disable3dModeOnGameClosing {
            get {
                return ((bool)(this["Disable3dModeOnGameClosing"]));
            }
            set {
                this["Disable3dModeOnGameClosing"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool EnableWmrFix {
            get {
                return ((bool)(this["EnableWmrFix"]));
            }
            set {
                this["EnableWmrFix"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InstallGlobal2dProfile {
            get {
                return ((bool)(this["InstallGlobal2dProfile"]));
            }
            set {
                this["InstallGlobal2dProfile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool InstallGlobal3dProfile {
            get {
                return ((bool)(this["InstallGlobal3dProfile"]));
            }
            set {
                this["InstallGlobal3dProfile"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool ReinstallFixFromCache {
            get {
                return ((bool)(this["ReinstallFixFromCache"]));
            }
            set {
                this["ReinstallFixFromCache"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool TryToRestoreStereoSettingsOnGameExit {
            get {
                return ((bool)(this["TryToRestoreStereoSettingsOnGameExit"]));
            }
            set {
                this["TryToRestoreStereoSettingsOnGameExit"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseGlobalDriverHack {
            get {
                return ((bool)(this["UseGlobalDriverHack"]));
            }
            set {
                this["UseGlobalDriverHack"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool UseGlobalStereoRefreshRate {
            get {
                return ((bool)(this["UseGlobalStereoRefreshRate"]));
            }
            set {
                this["UseGlobalStereoRefreshRate"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool NeverInstallProfiles {
            get {
                return ((bool)(this["NeverInstallProfiles"]));
            }
            set {
                this["NeverInstallProfiles"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SilentProfileInstall {
            get {
                return ((bool)(this["SilentProfileInstall"]));
            }
            set {
                this["SilentProfileInstall"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StartGamesBySteamAppId {
            get {
                return ((bool)(this["StartGamesBySteamAppId"]));
            }
            set {
                this["StartGamesBySteamAppId"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool StartGamesByGameExe {
            get {
                return ((bool)(this["StartGamesByGameExe"]));
            }
            set {
                this["StartGamesByGameExe"] = value;
            }
        }
            [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("localhost")]
        public string DatabaseServer {
            get {
                return ((string)(this["DatabaseServer"]));
            }
            set {
                this["DatabaseServer"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("steamdb")]
        public string DatabaseName {
            get {
                return ((string)(this["DatabaseName"]));
            }
            set {
                this["DatabaseName"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("fixmanager")]
        public string DatabaseUser {
            get {
                return ((string)(this["DatabaseUser"]));
            }
            set {
                this["DatabaseUser"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DatabasePassword {
            get {
                return ((string)(this["DatabasePassword"]));
            }
            set {
                this["DatabasePassword"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string BloggerApiKey {
            get {
                return ((string)(this["BloggerApiKey"]));
            }
            set {
                this["BloggerApiKey"] = value;
            }
        }
    }
}
