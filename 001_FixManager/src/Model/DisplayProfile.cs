/*
 * Holds one display profile's settings as plain auto-properties with no logic of their own. The
 * properties come in groups, each led by a bool ending in Enabled: the display link and its
 * overrides, then the game's 2D and 3D resolution, framerate limit and scanline sync, then the
 * desktop resolution for 2D, 3D and closing.
 */
namespace FixManager.Model
{
    /// <summary>
    /// The settings of one display profile (Monitor, Projector, TV, VR) as DisplayProfiles.getDisplayProfiles builds them.
    /// </summary>
    public class DisplayProfile
    {
        public bool LinkProfileToDisplayEnabled { get; set; }
        public string DisplayName { get; set; }
        public bool MonitorSizeOverrideEnabled { get; set; }
        /// <summary>
        /// A double, unlike the uint widths, heights and refresh rates below, so a size such as
        /// 27.5 keeps its fraction.
        /// </summary>
        public double MonitorSizeOverride { get; set; }
        public bool DisplayTypeOverrideEnabled { get; set; }
        /// <summary>
        /// An int rather than one of the Model enums, so any integer can be stored here.
        /// </summary>
        public int DisplayTypeOverride { get; set; }
        public bool Preferred3DFormatEnabled { get; set; }
        public int Preferred3DFormat { get; set; }

        public bool GameResolution2dEnabled { get; set; }
        public uint GameWidth2d { get; set; }
        public uint GameHeight2d { get; set; }
        public uint GameRefreshRate2d { get; set; }
        public bool FramerateLimit2dEnabled { get; set; }
        /// <summary>
        /// The framerate limits and scanline indexes are strings rather than numbers, the same type
        /// IndividualDisplayProfile fills them with from MainWindow fields.
        /// </summary>
        public string FramerateLimit2d { get; set; }
        public bool ScanlineSync2dEnabled { get; set; }
        public int ScanlineMode2d { get; set; }
        public string ScanlineIndex2d { get; set; }

        public bool GameResolution3dEnabled { get; set; }
        public uint GameWidth3d { get; set; }
        public uint GameHeight3d { get; set; }
        public uint GameRefreshRate3d { get; set; }
        public bool FramerateLimit3dEnabled { get; set; }
        public string FramerateLimit3d { get; set; }
        public bool ScanlineSync3dEnabled { get; set; }
        public int ScanlineMode3d { get; set; }
        public string ScanlineIndex3d { get; set; }

        public bool DesktopResolution2dEnabled { get; set; }
        public uint DesktopWidth2d { get; set; }
        public uint DesktopHeight2d { get; set; }
        public uint DesktopRefreshRate2d { get; set; }
        public bool DesktopResolution3dEnabled { get; set; }
        public uint DesktopWidth3d { get; set; }
        public uint DesktopHeight3d { get; set; }
        public uint DesktopRefreshRate3d { get; set; }
        public bool DesktopResolutionClosingEnabled { get; set; }
        public uint DesktopWidthClosing { get; set; }
        public uint DesktopHeightClosing { get; set; }
        public uint DesktopRefreshRateClosing { get; set; }
    }
}
