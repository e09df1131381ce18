/*
 * Declares holder classes for per-application driver settings. Each holder pairs a static uint
 * SettingId with a display string in SettingNameInfo and a static Values object whose uint fields
 * are the codes that setting accepts. Callers read a holder's SettingId and pick one field of its
 * Values to write. Several holders share one values class, so a field name maps to the same code
 * in each of them. The values objects are plain instances, built by static field initializers when
 * a holder is first used.
 */
using System;

namespace FixManager.Helpers
{
    // NVIDIA PER APPLICATION DRIVER SETTINGS DEFINITIONS

    public class Vsync
    {
        public static uint SettingId = 0x00A879CF;
        public static string SettingNameInfo = "Vertical Sync";
        /// <summary>
        /// Values is an instance, so codes are read as Vsync.Values.On. Each holder keeps its own
        /// instance, even when the class is shared.
        /// </summary>
        public static VsyncValues Values = new VsyncValues();

    }

    /// <summary>
    /// These codes are opaque constants passed on as they stand. None is derived from another, so a
    /// new mode needs its exact code added here.
    /// </summary>
    public class VsyncValues
    {
        public uint ApplicationControlled = 0x60925292;
        public uint On = 0x47814940;
        public uint Off = 0x08416747;
        public uint Fast = 0x18888888;
        public uint HalfRefresh = 0x32610244;
    }

    public class VsyncSmoothAfr
    {
        public static uint SettingId = 0x101AE763;
        public static string SettingNameInfo = "Flag to control smooth AFR behavior"; //"Smooth AFR" (1/0 = on/off)
        public static OffOnValues Values = new OffOnValues();
    }

    /// <summary>
    /// Shared by VsyncSmoothAfr and GsyncGlobalFeature, which both take 0 or 1.
    /// </summary>
    public class OffOnValues // Current / Off = 0 On = 1
    {
        public uint Off = 0;
        public uint On = 1;
    }

    public class VsyncTearControl
    {
        public static uint SettingId = 0x005A375C;
        public static string SettingNameInfo = "Vertical Sync Tear Control"; // Standard = Always On, Adaptive = Adaptive (Half Refresh)
        public static VsyncTearControlValues Values = new VsyncTearControlValues();
    }

    public class VsyncTearControlValues
    {
        public uint Standard = 0x96861077;
        public uint Adaptive = 0x99941284;
    }

    public class GsyncAppMode
    {
        public static uint SettingId = 0x1194F158;
        public static string SettingNameInfo = "Enable G-SYNC globally"; // OFF, Fullscreen only, Fullscreen and Windowed
        public static GsyncAppModeValues Values = new GsyncAppModeValues();
    }

    public class GsyncAppModeValues
    {
        public uint Off = 0x00000000;
        public uint FullscreenOnly = 0x00000001;
        public uint FullscreenAndWindowed = 0x00000002;
    }

    public class GsyncAppRequest
    {
        public static uint SettingId = 0x10A879AC;
        public static string SettingNameInfo = "G-SYNC";
        // Values: Allow = AUTOMATIC, ForceOff = OFF, Disallow = DISABLED, ULMB = ULTRA LOW MOTION BLUR, FixedRefreshRate = CONSTANT REFRESH RATE
        public static GsyncAppRequestValues Values = new GsyncAppRequestValues();
    }

    public class GsyncAppRequestValues {
        public uint Allow = 0x00000000;
        public uint ForceOff = 0x00000001;
        public uint Disallow = 0x00000002;
        public uint ULMB = 0x00000003;
        public uint FixedRefreshRate = 0x00000004;
    }

    public class GsyncAppState
    {
        /// <summary>
        /// This holder has the same SettingNameInfo and values class as GsyncAppRequest. Only
        /// SettingId tells the two apart, so a lookup by display name would match both.
        /// </summary>
        public static uint SettingId = 0x10A879CF;
        public static string SettingNameInfo = "G-SYNC";
        public static GsyncAppRequestValues Values = new GsyncAppRequestValues();
    }

    public class GsyncGlobalFeature
    {
        public static uint SettingId = 0x1094F157;
        public static string SettingNameInfo = "Toggle the VRR global feature";
        public static OffOnValues Values = new OffOnValues();
    }

    public class GsyncGlobalMode
    {
        public static uint SettingId = 0x1094F1F7;
        public static string SettingNameInfo = "VRR requested state"; //state enabled = On/Off/FullscreenOnly/FullscreenAndWindowed
        public static GsyncAppModeValues Values = new GsyncAppModeValues();
    }

    public class PreferredRefreshRate
    {
        public static uint SettingId = 0x0064B541;
        public static string SettingNameInfo = "Preferred refresh rate";

        public static PreferredRefreshRateValues Values = new PreferredRefreshRateValues();
    }

    public class PreferredRefreshRateValues
    {
        public uint ApplicationControlled = 0x00000000;
        public uint HighestAvailable = 0x00000001;
    }

    public class PowerManagementMode
    {
        public static uint SettingId = 0x1057EB71;
        public static string SettingNameInfo = "Power management mode";
        public static PowerManagementModeValues Values = new PowerManagementModeValues();
    }

    public class PowerManagementModeValues
    {
        /// <summary>
        /// The codes jump from 1 to 5, so these values cannot be used as list or combo box indexes.
        /// </summary>
        public uint Adaptive = 0x00000000;
        public uint MaximumPerformance = 0x00000001;
        public uint OptimalPerformance = 0x00000005;
    }

    public class MaxPreRenderedFrames
    {
        public static uint SettingId = 0x007BA09E;
        public static string SettingNameInfo = "Maximum pre-rendered frames";
        public static MaxPreRenderedFramesValues Values = new MaxPreRenderedFramesValues();
    }

    public class MaxPreRenderedFramesValues
    {
        public uint ApplicationControlled = 0x00000000;
        /// <summary>
        /// An identifier cannot begin with a digit, so these names take an underscore. Each field's
        /// code equals its frame count, and 0 is left for application control.
        /// </summary>
        public uint _1frame = 0x00000001; 
        public uint _2frames = 0x00000002;
        public uint _3frames = 0x00000003;
        public uint _4frames = 0x00000004;
    }
}

namespace FixManager.Helpers
{
    // The values of the setting DrsMonitorTechnology2D (index of comboBox_MonitorTechnology2D)
    public static class DRS_MONITOR_TECHNOLOGY_TYPE
    {
        /// <summary>
        /// A const is copied into each caller at build time, so code that compares against
        /// DRS_GSYNC must be rebuilt if this value changes.
        /// </summary>
        public const int DRS_GSYNC = 0;
    }
}
