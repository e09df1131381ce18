/*
 * Builds the four display profiles (monitor, projector, TV, VR) from application settings, in a
 * fixed list order. When asked, it also layers a game's per-display overrides onto the first
 * three. GetActiveDisplayProfile picks one profile by using the ActiveDisplayProfile setting as a
 * list index, so the list order and that setting's values must stay in step. AutoDetectProfile
 * writes that same setting by matching the primary screen's name against each profile's linked
 * display name. The two IsAny checks rebuild the list without overrides, drop the VR entry, and OR
 * together a set of enable flags across the remaining three.
 */
using FixManager.Helpers;
using FixManager.Model;

namespace FixManager
{
    /// <summary>
    /// Holds only static helpers. Every call to getDisplayProfiles builds new DisplayProfile
    /// objects, so changes made to a returned profile do not flow back into settings or into later
    /// calls.
    /// </summary>
    public class DisplayProfiles
    {
        /// <summary>
        /// Builds the whole list and returns the entry at index ActiveDisplayProfile: 0 monitor, 1
        /// projector, 2 TV, 3 VR, following the Add order at the end of getDisplayProfiles. Passing
        /// a fix profile returns the overridden values; passing null returns the plain settings. A
        /// setting outside 0 to 3 makes the List indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public static DisplayProfile GetActiveDisplayProfile(FixProfile fixProfile = null)
        {
            return getDisplayProfiles(fixProfile)[Properties.Settings.Default.ActiveDisplayProfile];
        }

        /// <summary>
        /// Returns a new four-item list in the order monitor, projector, TV, VR. Each of the first
        /// three starts from its own group of settings. Individual groups are replaced by the fix
        /// profile's per-display values only when fixProfile is non-null and
        /// AllowDisplayProfileOverride is on. The VR entry never takes fix profile overrides; its
        /// fields come from VR settings adjusted by VR mode. With fixProfile null, the result
        /// reflects settings alone, which is how AutoDetectProfile and the IsAny checks call it.
        /// </summary>
        public static System.Collections.Generic.List<DisplayProfile> getDisplayProfiles(FixProfile fixProfile = null)
        {
            System.Collections.Generic.List<DisplayProfile> displayProfiles = new System.Collections.Generic.List<DisplayProfile>();

            // Copies every monitor setting, including the 2D, 3D and closing desktop resolution
            // groups. Each group has an Enabled flag plus its values, and the values are copied
            // whether or not the flag is on.
            DisplayProfile monitorProfile = new DisplayProfile
            {
                LinkProfileToDisplayEnabled = Properties.Settings.Default.LinkProfileToMonitorEnabled,
                DisplayName = Properties.Settings.Default.MonitorName,
                MonitorSizeOverrideEnabled = Properties.Settings.Default.MonitorSizeOverrideEnabled,
                MonitorSizeOverride = Properties.Settings.Default.MonitorSize,
                DisplayTypeOverrideEnabled = Properties.Settings.Default.Monitor3dDisplayTypeEnabled,
                DisplayTypeOverride = Properties.Settings.Default.Monitor3dDisplayType,
                Preferred3DFormatEnabled = Properties.Settings.Default.MonitorPreferred3dFormatEnabled,
                Preferred3DFormat = Properties.Settings.Default.MonitorPreferred3dFormat,
                GameResolution2dEnabled = Properties.Settings.Default.MonitorGameResolution2dEnabled,
                GameWidth2d = Properties.Settings.Default.MonitorGameWidth2d,
                GameHeight2d = Properties.Settings.Default.MonitorGameHeight2d,
                GameRefreshRate2d = Properties.Settings.Default.MonitorGameRefreshRate2d,
                FramerateLimit2dEnabled = Properties.Settings.Default.MonitorFramerateLimit2dEnabled,
                FramerateLimit2d = Properties.Settings.Default.MonitorFramerateLimit2d,
                ScanlineSync2dEnabled = Properties.Settings.Default.MonitorScanlineSync2dEnabled,
                ScanlineMode2d = Properties.Settings.Default.MonitorScanlineMode2d,
                ScanlineIndex2d = Properties.Settings.Default.MonitorScanlineIndex2d,
                GameResolution3dEnabled = Properties.Settings.Default.MonitorGameResolution3dEnabled,
                GameWidth3d = Properties.Settings.Default.MonitorGameWidth3d,
                GameHeight3d = Properties.Settings.Default.MonitorGameHeight3d,
                GameRefreshRate3d = Properties.Settings.Default.MonitorGameRefreshRate3d,
                FramerateLimit3dEnabled = Properties.Settings.Default.MonitorFramerateLimit3dEnabled,
                FramerateLimit3d = Properties.Settings.Default.MonitorFramerateLimit3d,
                ScanlineSync3dEnabled = Properties.Settings.Default.MonitorScanlineSync3dEnabled,
                ScanlineMode3d = Properties.Settings.Default.MonitorScanlineMode3d,
                ScanlineIndex3d = Properties.Settings.Default.MonitorScanlineIndex3d,
                DesktopResolution2dEnabled = Properties.Settings.Default.MonitorDesktopResolution2dEnabled,
                DesktopWidth2d = Properties.Settings.Default.MonitorDesktopWidth2d,
                DesktopHeight2d = Properties.Settings.Default.MonitorDesktopHeight2d,
                DesktopRefreshRate2d = Properties.Settings.Default.MonitorDesktopRefreshRate2d,
                DesktopResolution3dEnabled = Properties.Settings.Default.MonitorDesktopResolution3dEnabled,
                DesktopWidth3d = Properties.Settings.Default.MonitorDesktopWidth3d,
                DesktopHeight3d = Properties.Settings.Default.MonitorDesktopHeight3d,
                DesktopRefreshRate3d = Properties.Settings.Default.MonitorDesktopRefreshRate3d,
                DesktopResolutionClosingEnabled = Properties.Settings.Default.MonitorDesktopResolutionClosingEnabled,
                DesktopWidthClosing = Properties.Settings.Default.MonitorDesktopWidthClosing,
                DesktopHeightClosing = Properties.Settings.Default.MonitorDesktopHeightClosing,
                DesktopRefreshRateClosing = Properties.Settings.Default.MonitorDesktopRefreshRateClosing
            };

            // Overrides apply only when a fix profile is supplied and the global
            // AllowDisplayProfileOverride setting is true; if either is missing, the
            // settings-based profile is unchanged. fixProfile.MonitorProfile is read without a
            // null check, so a non-null fix profile must carry a MonitorProfile.
            if (fixProfile != null && Properties.Settings.Default.AllowDisplayProfileOverride)
            {
                // Each Override flag is an integer compared to exactly 1; any other value, such as
                // 0, keeps the global group as is. A match forces the group's Enabled flag true
                // and copies all its values, so an override can turn a group on but never off.
                // Example: settings have monitor GameResolution2dEnabled false, and the fix
                // profile has OverrideGameRes2d 1 with 1280, 720, 60; the result is an enabled
                // game resolution of 1280 by 720 at 60.
                if (fixProfile.MonitorProfile.OverrideGameRes2d == 1)
                {
                    monitorProfile.GameResolution2dEnabled = true;
                    monitorProfile.GameWidth2d = fixProfile.MonitorProfile.GameWidth2d;
                    monitorProfile.GameHeight2d = fixProfile.MonitorProfile.GameHeight2d;
                    monitorProfile.GameRefreshRate2d = fixProfile.MonitorProfile.GameRefreshRate2d;
                }

                // Framerate limit groups carry a single value, so only FramerateLimit2d is copied
                // alongside the forced flag.
                if (fixProfile.MonitorProfile.OverrideFramerateLimit2d == 1)
                {
                    monitorProfile.FramerateLimit2dEnabled = true;
                    monitorProfile.FramerateLimit2d = fixProfile.MonitorProfile.FramerateLimit2d;
                }

                // Scanline sync copies mode and index together; the two are never overridden
                // separately.
                if (fixProfile.MonitorProfile.OverrideScanlineSync2d == 1)
                {
                    monitorProfile.ScanlineSync2dEnabled = true;
                    monitorProfile.ScanlineMode2d = fixProfile.MonitorProfile.ScanlineMode2d;
                    monitorProfile.ScanlineIndex2d = fixProfile.MonitorProfile.ScanlineIndex2d;
                }

                // The 3D groups mirror the 2D ones field for field and read the fix profile's 3d
                // counterparts.
                if (fixProfile.MonitorProfile.OverrideGameRes3d == 1)
                {
                    monitorProfile.GameResolution3dEnabled = true;
                    monitorProfile.GameWidth3d = fixProfile.MonitorProfile.GameWidth3d;
                    monitorProfile.GameHeight3d = fixProfile.MonitorProfile.GameHeight3d;
                    monitorProfile.GameRefreshRate3d = fixProfile.MonitorProfile.GameRefreshRate3d;
                }

                if (fixProfile.MonitorProfile.OverrideFramerateLimit3d == 1)
                {
                    monitorProfile.FramerateLimit3dEnabled = true;
                    monitorProfile.FramerateLimit3d = fixProfile.MonitorProfile.FramerateLimit3d;
                }

                if (fixProfile.MonitorProfile.OverrideScanlineSync3d == 1)
                {
                    monitorProfile.ScanlineSync3dEnabled = true;
                    monitorProfile.ScanlineMode3d = fixProfile.MonitorProfile.ScanlineMode3d;
                    monitorProfile.ScanlineIndex3d = fixProfile.MonitorProfile.ScanlineIndex3d;
                }

                // Desktop resolution overrides cover only the 2D and 3D desktop groups. The
                // closing desktop resolution and the size, display type and preferred 3D format
                // fields have no override and always come from settings.
                if (fixProfile.MonitorProfile.OverrideDesktopRes2d == 1)
                {
                    monitorProfile.DesktopResolution2dEnabled = true;
                    monitorProfile.DesktopWidth2d = fixProfile.MonitorProfile.DesktopWidth2d;
                    monitorProfile.DesktopHeight2d = fixProfile.MonitorProfile.DesktopHeight2d;
                    monitorProfile.DesktopRefreshRate2d = fixProfile.MonitorProfile.DesktopRefreshRate2d;
                }

                if (fixProfile.MonitorProfile.OverrideDesktopRes3d == 1)
                {
                    monitorProfile.DesktopResolution3dEnabled = true;
                    monitorProfile.DesktopWidth3d = fixProfile.MonitorProfile.DesktopWidth3d;
                    monitorProfile.DesktopHeight3d = fixProfile.MonitorProfile.DesktopHeight3d;
                    monitorProfile.DesktopRefreshRate3d = fixProfile.MonitorProfile.DesktopRefreshRate3d;
                }
            }

            // Uses the same field mapping as the monitor profile, fed from the Projector settings.
            // The size fields come from ScreenSizeOverrideEnabled and ScreenSize rather than from
            // projector-prefixed names.
            DisplayProfile projectorProfile = new DisplayProfile
            {
                LinkProfileToDisplayEnabled = Properties.Settings.Default.LinkProfileToProjectorEnabled,
                DisplayName = Properties.Settings.Default.ProjectorName,
                MonitorSizeOverrideEnabled = Properties.Settings.Default.ScreenSizeOverrideEnabled,
                MonitorSizeOverride = Properties.Settings.Default.ScreenSize,
                DisplayTypeOverrideEnabled = Properties.Settings.Default.Projector3dDisplayTypeEnabled,
                DisplayTypeOverride = Properties.Settings.Default.Projector3dDisplayType,
                Preferred3DFormatEnabled = Properties.Settings.Default.ProjectorPreferred3dFormatEnabled,
                Preferred3DFormat = Properties.Settings.Default.ProjectorPreferred3dFormat,
                GameResolution2dEnabled = Properties.Settings.Default.ProjectorGameResolution2dEnabled,
                GameWidth2d = Properties.Settings.Default.ProjectorGameWidth2d,
                GameHeight2d = Properties.Settings.Default.ProjectorGameHeight2d,
                GameRefreshRate2d = Properties.Settings.Default.ProjectorGameRefreshRate2d,
                FramerateLimit2dEnabled = Properties.Settings.Default.ProjectorFramerateLimit2dEnabled,
                FramerateLimit2d = Properties.Settings.Default.ProjectorFramerateLimit2d,
                ScanlineSync2dEnabled = Properties.Settings.Default.ProjectorScanlineSync2dEnabled,
                ScanlineMode2d = Properties.Settings.Default.ProjectorScanlineMode2d,
                ScanlineIndex2d = Properties.Settings.Default.ProjectorScanlineIndex2d,
                GameResolution3dEnabled = Properties.Settings.Default.ProjectorGameResolution3dEnabled,
                GameWidth3d = Properties.Settings.Default.ProjectorGameWidth3d,
                GameHeight3d = Properties.Settings.Default.ProjectorGameHeight3d,
                GameRefreshRate3d = Properties.Settings.Default.ProjectorGameRefreshRate3d,
                FramerateLimit3dEnabled = Properties.Settings.Default.ProjectorFramerateLimit3dEnabled,
                FramerateLimit3d = Properties.Settings.Default.ProjectorFramerateLimit3d,
                ScanlineSync3dEnabled = Properties.Settings.Default.ProjectorScanlineSync3dEnabled,
                ScanlineMode3d = Properties.Settings.Default.ProjectorScanlineMode3d,
                ScanlineIndex3d = Properties.Settings.Default.ProjectorScanlineIndex3d,
                DesktopResolution2dEnabled = Properties.Settings.Default.ProjectorDesktopResolution2dEnabled,
                DesktopWidth2d = Properties.Settings.Default.ProjectorDesktopWidth2d,
                DesktopHeight2d = Properties.Settings.Default.ProjectorDesktopHeight2d,
                DesktopRefreshRate2d = Properties.Settings.Default.ProjectorDesktopRefreshRate2d,
                DesktopResolution3dEnabled = Properties.Settings.Default.ProjectorDesktopResolution3dEnabled,
                DesktopWidth3d = Properties.Settings.Default.ProjectorDesktopWidth3d,
                DesktopHeight3d = Properties.Settings.Default.ProjectorDesktopHeight3d,
                DesktopRefreshRate3d = Properties.Settings.Default.ProjectorDesktopRefreshRate3d,
                DesktopResolutionClosingEnabled = Properties.Settings.Default.ProjectorDesktopResolutionClosingEnabled,
                DesktopWidthClosing = Properties.Settings.Default.ProjectorDesktopWidthClosing,
                DesktopHeightClosing = Properties.Settings.Default.ProjectorDesktopHeightClosing,
                DesktopRefreshRateClosing = Properties.Settings.Default.ProjectorDesktopRefreshRateClosing
            };

            // Runs the same override pass as the monitor block, but reads
            // fixProfile.ProjectorProfile, which must also be non-null when overrides are allowed.
            if (fixProfile != null && Properties.Settings.Default.AllowDisplayProfileOverride)
            {
                if (fixProfile.ProjectorProfile.OverrideGameRes2d == 1)
                {
                    projectorProfile.GameResolution2dEnabled = true;
                    projectorProfile.GameWidth2d = fixProfile.ProjectorProfile.GameWidth2d;
                    projectorProfile.GameHeight2d = fixProfile.ProjectorProfile.GameHeight2d;
                    projectorProfile.GameRefreshRate2d = fixProfile.ProjectorProfile.GameRefreshRate2d;
                }

                if (fixProfile.ProjectorProfile.OverrideFramerateLimit2d == 1)
                {
                    projectorProfile.FramerateLimit2dEnabled = true;
                    projectorProfile.FramerateLimit2d = fixProfile.ProjectorProfile.FramerateLimit2d;
                }

                if (fixProfile.ProjectorProfile.OverrideScanlineSync2d == 1)
                {
                    projectorProfile.ScanlineSync2dEnabled = true;
                    projectorProfile.ScanlineMode2d = fixProfile.ProjectorProfile.ScanlineMode2d;
                    projectorProfile.ScanlineIndex2d = fixProfile.ProjectorProfile.ScanlineIndex2d;
                }

                if (fixProfile.ProjectorProfile.OverrideGameRes3d == 1)
                {
                    projectorProfile.GameResolution3dEnabled = true;
                    projectorProfile.GameWidth3d = fixProfile.ProjectorProfile.GameWidth3d;
                    projectorProfile.GameHeight3d = fixProfile.ProjectorProfile.GameHeight3d;
                    projectorProfile.GameRefreshRate3d = fixProfile.ProjectorProfile.GameRefreshRate3d;
                }

                if (fixProfile.ProjectorProfile.OverrideFramerateLimit3d == 1)
                {
                    projectorProfile.FramerateLimit3dEnabled = true;
                    projectorProfile.FramerateLimit3d = fixProfile.ProjectorProfile.FramerateLimit3d;
                }

                if (fixProfile.ProjectorProfile.OverrideScanlineSync3d == 1)
                {
                    projectorProfile.ScanlineSync3dEnabled = true;
                    projectorProfile.ScanlineMode3d = fixProfile.ProjectorProfile.ScanlineMode3d;
                    projectorProfile.ScanlineIndex3d = fixProfile.ProjectorProfile.ScanlineIndex3d;
                }

                // Follows the same pattern as the monitor desktop override: the enable flag is
                // forced true and width, height and refresh rate are copied.
                if (fixProfile.ProjectorProfile.OverrideDesktopRes2d == 1)
                {
                    projectorProfile.DesktopResolution2dEnabled = true;
                    projectorProfile.DesktopWidth2d = fixProfile.ProjectorProfile.DesktopWidth2d;
                    projectorProfile.DesktopHeight2d = fixProfile.ProjectorProfile.DesktopHeight2d;
                    projectorProfile.DesktopRefreshRate2d = fixProfile.ProjectorProfile.DesktopRefreshRate2d;
                }

                if (fixProfile.ProjectorProfile.OverrideDesktopRes3d == 1)
                {
                    projectorProfile.DesktopResolution3dEnabled = true;
                    projectorProfile.DesktopWidth3d = fixProfile.ProjectorProfile.DesktopWidth3d;
                    projectorProfile.DesktopHeight3d = fixProfile.ProjectorProfile.DesktopHeight3d;
                    projectorProfile.DesktopRefreshRate3d = fixProfile.ProjectorProfile.DesktopRefreshRate3d;
                }
            }

            // Builds the TV profile from the Tv-prefixed settings with the same mapping; its size
            // fields use TvSizeOverrideEnabled and TvSize.
            DisplayProfile tvProfile = new DisplayProfile
            {
                LinkProfileToDisplayEnabled = Properties.Settings.Default.LinkProfileToTvEnabled,
                DisplayName = Properties.Settings.Default.TvName,
                MonitorSizeOverrideEnabled = Properties.Settings.Default.TvSizeOverrideEnabled,
                MonitorSizeOverride = Properties.Settings.Default.TvSize,
                DisplayTypeOverrideEnabled = Properties.Settings.Default.Tv3dDisplayTypeEnabled,
                DisplayTypeOverride = Properties.Settings.Default.Tv3dDisplayType,
                Preferred3DFormatEnabled = Properties.Settings.Default.TvPreferred3dFormatEnabled,
                Preferred3DFormat = Properties.Settings.Default.TvPreferred3dFormat,
                GameResolution2dEnabled = Properties.Settings.Default.TvGameResolution2dEnabled,
                GameWidth2d = Properties.Settings.Default.TvGameWidth2d,
                GameHeight2d = Properties.Settings.Default.TvGameHeight2d,
                GameRefreshRate2d = Properties.Settings.Default.TvGameRefreshRate2d,
                FramerateLimit2dEnabled = Properties.Settings.Default.TvFramerateLimit2dEnabled,
                FramerateLimit2d = Properties.Settings.Default.TvFramerateLimit2d,
                ScanlineSync2dEnabled = Properties.Settings.Default.TvScanlineSync2dEnabled,
                ScanlineMode2d = Properties.Settings.Default.TvScanlineMode2d,
                ScanlineIndex2d = Properties.Settings.Default.TvScanlineIndex2d,
                GameResolution3dEnabled = Properties.Settings.Default.TvGameResolution3dEnabled,
                GameWidth3d = Properties.Settings.Default.TvGameWidth3d,
                GameHeight3d = Properties.Settings.Default.TvGameHeight3d,
                GameRefreshRate3d = Properties.Settings.Default.TvGameRefreshRate3d,
                FramerateLimit3dEnabled = Properties.Settings.Default.TvFramerateLimit3dEnabled,
                FramerateLimit3d = Properties.Settings.Default.TvFramerateLimit3d,
                ScanlineSync3dEnabled = Properties.Settings.Default.TvScanlineSync3dEnabled,
                ScanlineMode3d = Properties.Settings.Default.TvScanlineMode3d,
                ScanlineIndex3d = Properties.Settings.Default.TvScanlineIndex3d,
                DesktopResolution2dEnabled = Properties.Settings.Default.TvDesktopResolution2dEnabled,
                DesktopWidth2d = Properties.Settings.Default.TvDesktopWidth2d,
                DesktopHeight2d = Properties.Settings.Default.TvDesktopHeight2d,
                DesktopRefreshRate2d = Properties.Settings.Default.TvDesktopRefreshRate2d,
                DesktopResolution3dEnabled = Properties.Settings.Default.TvDesktopResolution3dEnabled,
                DesktopWidth3d = Properties.Settings.Default.TvDesktopWidth3d,
                DesktopHeight3d = Properties.Settings.Default.TvDesktopHeight3d,
                DesktopRefreshRate3d = Properties.Settings.Default.TvDesktopRefreshRate3d,
                DesktopResolutionClosingEnabled = Properties.Settings.Default.TvDesktopResolutionClosingEnabled,
                DesktopWidthClosing = Properties.Settings.Default.TvDesktopWidthClosing,
                DesktopHeightClosing = Properties.Settings.Default.TvDesktopHeightClosing,
                DesktopRefreshRateClosing = Properties.Settings.Default.TvDesktopRefreshRateClosing                
            };

            // Runs the override pass for the TV entry from fixProfile.TvProfile under the same
            // rules. A change to the override logic has to be made in all three blocks to keep the
            // three displays consistent.
            if (fixProfile != null && Properties.Settings.Default.AllowDisplayProfileOverride)
            {
                if (fixProfile.TvProfile.OverrideGameRes2d == 1)
                {
                    tvProfile.GameResolution2dEnabled = true;
                    tvProfile.GameWidth2d = fixProfile.TvProfile.GameWidth2d;
                    tvProfile.GameHeight2d = fixProfile.TvProfile.GameHeight2d;
                    tvProfile.GameRefreshRate2d = fixProfile.TvProfile.GameRefreshRate2d;
                }

                if (fixProfile.TvProfile.OverrideFramerateLimit2d == 1)
                {
                    tvProfile.FramerateLimit2dEnabled = true;
                    tvProfile.FramerateLimit2d = fixProfile.TvProfile.FramerateLimit2d;
                }

                if (fixProfile.TvProfile.OverrideScanlineSync2d == 1)
                {
                    tvProfile.ScanlineSync2dEnabled = true;
                    tvProfile.ScanlineMode2d = fixProfile.TvProfile.ScanlineMode2d;
                    tvProfile.ScanlineIndex2d = fixProfile.TvProfile.ScanlineIndex2d;
                }

                if (fixProfile.TvProfile.OverrideGameRes3d == 1)
                {
                    tvProfile.GameResolution3dEnabled = true;
                    tvProfile.GameWidth3d = fixProfile.TvProfile.GameWidth3d;
                    tvProfile.GameHeight3d = fixProfile.TvProfile.GameHeight3d;
                    tvProfile.GameRefreshRate3d = fixProfile.TvProfile.GameRefreshRate3d;
                }

                if (fixProfile.TvProfile.OverrideFramerateLimit3d == 1)
                {
                    tvProfile.FramerateLimit3dEnabled = true;
                    tvProfile.FramerateLimit3d = fixProfile.TvProfile.FramerateLimit3d;
                }

                if (fixProfile.TvProfile.OverrideScanlineSync3d == 1)
                {
                    tvProfile.ScanlineSync3dEnabled = true;
                    tvProfile.ScanlineMode3d = fixProfile.TvProfile.ScanlineMode3d;
                    tvProfile.ScanlineIndex3d = fixProfile.TvProfile.ScanlineIndex3d;
                }

                if (fixProfile.TvProfile.OverrideDesktopRes2d == 1)
                {
                    tvProfile.DesktopResolution2dEnabled = true;
                    tvProfile.DesktopWidth2d = fixProfile.TvProfile.DesktopWidth2d;
                    tvProfile.DesktopHeight2d = fixProfile.TvProfile.DesktopHeight2d;
                    tvProfile.DesktopRefreshRate2d = fixProfile.TvProfile.DesktopRefreshRate2d;
                }

                if (fixProfile.TvProfile.OverrideDesktopRes3d == 1)
                {
                    tvProfile.DesktopResolution3dEnabled = true;
                    tvProfile.DesktopWidth3d = fixProfile.TvProfile.DesktopWidth3d;
                    tvProfile.DesktopHeight3d = fixProfile.TvProfile.DesktopHeight3d;
                    tvProfile.DesktopRefreshRate3d = fixProfile.TvProfile.DesktopRefreshRate3d;
                }
            }

            // The VR values start from settings and are held in locals because VR mode can replace
            // them before the VR profile is built.
            int displayType = Properties.Settings.Default.Vr3dDisplayType;
            bool displayTypeEnabled = Properties.Settings.Default.Vr3dDisplayTypeEnabled;
            bool desktopEnabled = Properties.Settings.Default.VrDesktopResolutionEnabled;
            bool format3dEnabled = Properties.Settings.Default.VrPreferred3dFormatEnabled;

            // With VR mode on, the display type override is forced on with type 0, and the 3D
            // desktop resolution and preferred 3D format are forced off regardless of their
            // settings.
            if (Properties.Settings.Default.VrModeEnabled)
            {
                displayType = 0;
                displayTypeEnabled = true;
                desktopEnabled = false;
                format3dEnabled = false;

                // Reads the StereoViewerType value from the stereo 3D registry through
                // StereoHelper. This happens only in VR mode, on every call to getDisplayProfiles.
                uint stereoViewerType = StereoHelper.GetStereo3dRegistryEntry("StereoViewerType");

                // Only these two exact values switch the display type from 0 to 3; any other value
                // keeps 0.
                if (stereoViewerType == 1114112u
                    || stereoViewerType == 36864u)
                {
                    displayType = 3;
                }
            }

            // The VR profile sets only size, display type, preferred format, and the 3D framerate,
            // desktop and game groups. Its name, display link, 2D and closing fields keep whatever
            // DisplayProfile's defaults are. VrDesktopResolutionEnabled and
            // VrPreferred3dFormatEnabled take effect only when VR mode is off.
            DisplayProfile vrProfile = new DisplayProfile
            {
                MonitorSizeOverrideEnabled = Properties.Settings.Default.VrScreenSizeOverrideEnabled,
                MonitorSizeOverride = Properties.Settings.Default.VrScreenSize,
                DisplayTypeOverrideEnabled = displayTypeEnabled,
                DisplayTypeOverride = displayType,
                Preferred3DFormatEnabled = format3dEnabled,
                Preferred3DFormat = Properties.Settings.Default.VrPreferred3dFormat,
                FramerateLimit3dEnabled = Properties.Settings.Default.VrFramerateLimitEnabled,
                FramerateLimit3d = Properties.Settings.Default.VrFramerateLimit,                
                DesktopResolution3dEnabled = desktopEnabled,
                DesktopWidth3d = Properties.Settings.Default.VrDesktopWidth,
                DesktopHeight3d = Properties.Settings.Default.VrDesktopHeight,
                DesktopRefreshRate3d = Properties.Settings.Default.VrDesktopRefreshRate,
                GameResolution3dEnabled = Properties.Settings.Default.VrGameResolutionEnabled,
                GameWidth3d = Properties.Settings.Default.VrGameWidth,
                GameHeight3d = Properties.Settings.Default.VrGameHeight,
                GameRefreshRate3d = Properties.Settings.Default.VrGameRefreshRate
            };

            // The Add order defines the indices used by ActiveDisplayProfile, by
            // AutoDetectProfile's counter and by the RemoveAt(3) in the IsAny checks. Reordering
            // these lines changes the meaning of all of them.
            displayProfiles.Add(monitorProfile);
            displayProfiles.Add(projectorProfile);
            displayProfiles.Add(tvProfile);
            displayProfiles.Add(vrProfile);

            return displayProfiles;
        }

        /// <summary>
        /// Returns true when VR applies directly, or when a linked display matched and became
        /// active. False means no linked profile matched and the active setting was left as it was.
        /// </summary>
        public static bool AutoDetectProfile(PlayMode mode)
        {
            // && binds tighter than ||, so this reads as (Stereo3D with the active profile set to
            // VR) or (mode VR). Either case returns true without touching ActiveDisplayProfile or
            // reading the primary screen.
            if (mode == PlayMode.Stereo3D && Properties.Settings.Default.ActiveDisplayProfile == (int)DisplayProfileType.VR || mode == PlayMode.VR)
            {
                return true;
            }

            // The list is built without a fix profile, so matching uses only the names and link
            // flags from settings.
            System.Collections.Generic.List<DisplayProfile> displayProfiles = getDisplayProfiles();
            int i = 0;

            // A null or empty screen name makes every check below fail, so the method falls
            // through to false.
            string displayName = Display.PrimaryScreenName;

            foreach (DisplayProfile displayProfile in displayProfiles)
            {
                // The first profile in list order whose link flag is on and whose name equals the
                // screen name, ignoring case, wins; later matches are never examined. Example: the
                // monitor is not linked and the projector is linked with its name matching the
                // screen in a different case, so the result is index 1.
                if (displayProfile.LinkProfileToDisplayEnabled && !string.IsNullOrEmpty(displayName)
                    && string.Equals(displayProfile.DisplayName, displayName, System.StringComparison.OrdinalIgnoreCase))
                {
                    // i tracks the list position, so the stored value lines up with
                    // GetActiveDisplayProfile's index. The setting is assigned in memory, and no
                    // Save call is made here.
                    Properties.Settings.Default.ActiveDisplayProfile = i;
                    return true;
                }
                i++;
            }

            // This is reached only when no linked name matched; ActiveDisplayProfile keeps its
            // previous value.
            return false;
        }

        /// <summary>
        /// Reports whether any of the monitor, projector or TV profiles, taken from settings
        /// without fix overrides, has a 2D-related flag on. Display linking and the closing desktop
        /// resolution also count, so linking a display alone makes this true.
        /// </summary>
        public static bool IsAny2dDisplaySettingEnabled()
        {
            bool isAny2dDisplaySettingEnabled = false;
            
            // A new list is built on each call, so the RemoveAt(3) that follows drops the VR entry
            // only from this local copy. It depends on VR being the fourth Add in
            // getDisplayProfiles.
            System.Collections.Generic.List<DisplayProfile> displayProfiles = DisplayProfiles.getDisplayProfiles();

            // Remove VR Profile
            displayProfiles.RemoveAt(3);

            foreach (DisplayProfile displayProfile in displayProfiles)
            {
                // |= accumulates across profiles, so one enabled flag on any profile keeps the
                // result true. There is no early exit; all three profiles are checked.
                isAny2dDisplaySettingEnabled |= displayProfile.DesktopResolution2dEnabled
                    || displayProfile.DesktopResolutionClosingEnabled
                    || displayProfile.FramerateLimit2dEnabled
                    || displayProfile.GameResolution2dEnabled
                    || displayProfile.LinkProfileToDisplayEnabled
                    || displayProfile.ScanlineSync2dEnabled;
            }

            return isAny2dDisplaySettingEnabled;
        }

        /// <summary>
        /// Has the same shape as the 2D check, but counts a wider set of flags. Besides the 3D
        /// desktop, game, framerate and scanline groups, it counts the size override, preferred 3D
        /// format and display type override, plus the linking and closing resolution flags shared
        /// with the 2D check.
        /// </summary>
        public static bool IsAny3dDisplaySettingEnabled()
        {
            bool isAny3dDisplaySettingEnabled = false;

            // VR is dropped here as well, so VR-only settings never make this true even though the
            // VR profile carries 3D fields.
            System.Collections.Generic.List<DisplayProfile> displayProfiles = DisplayProfiles.getDisplayProfiles();

            // Remove VR Profile
            displayProfiles.RemoveAt(3);
            
            foreach (DisplayProfile displayProfile in displayProfiles)
            {
                isAny3dDisplaySettingEnabled |= displayProfile.DesktopResolution3dEnabled
                    || displayProfile.DesktopResolutionClosingEnabled
                    || displayProfile.FramerateLimit3dEnabled
                    || displayProfile.GameResolution3dEnabled
                    || displayProfile.LinkProfileToDisplayEnabled
                    || displayProfile.MonitorSizeOverrideEnabled
                    || displayProfile.Preferred3DFormatEnabled
                    || displayProfile.DisplayTypeOverrideEnabled
                    || displayProfile.ScanlineSync3dEnabled;
            }

            return isAny3dDisplaySettingEnabled;
        }
    }
}
