/*
 * Holds one display type's override settings for a fix profile: an int Override flag before each
 * group of game, framerate, scanline and desktop values, for 2D and 3D. The parameterless
 * constructor leaves everything zero or null. The DisplayType constructor fills type-specific
 * defaults from fixed numbers and from MainWindow fields, and leaves every Override flag at 0.
 */
using System.Windows;

namespace FixManager.Model
{
    /// <summary>
    /// The display profile overrides a fix profile holds for one display type ([MonitorProfile], [ProjectorProfile], [TvProfile] in info.ini).
    /// </summary>
    public class IndividualDisplayProfile
    {
        public IndividualDisplayProfile()
        {
        }

        /// <summary>
        /// Casts Application.Current.MainWindow to MainWindow, so it only works once that window
        /// exists and is the main window; the cast throws otherwise.
        /// </summary>
        public IndividualDisplayProfile(DisplayType displayType)
        {
            MainWindow myWindow = (MainWindow)Application.Current.MainWindow;
            FramerateLimit2d = "60";
            FramerateLimit3d = myWindow.framerateStereoRefreshRate;
            ScanlineIndex2d = myWindow.scanlineIndexAuto;
            ScanlineIndex3d = myWindow.scanlineIndexAuto;
            ScanlineMode3d = 2;

            // Monitor, Vr and All fall to the default branch. Tv first copies 3840x2160 at 60 Hz
            // into both game and desktop 2D and 1280x720 at 60 Hz into both 3D sets, then raises
            // the 3D desktop to 3840x2160, so its 3D game resolution stays 1280x720; this must
            // follow SetResolutions or the call would overwrite it. Tv also sets ScanlineMode3d to
            // 0 instead of 2.
            switch (displayType)
            {
                case DisplayType.Projector:
                    SetResolutions(1920, 1080, 60, 1280, 720, 120);
                    break;
                case DisplayType.Tv:
                    SetResolutions(3840, 2160, 60, 1280, 720, 60);
                    DesktopWidth3d = 3840;
                    DesktopHeight3d = 2160;
                    ScanlineMode3d = 0;
                    break;
                default:
                    SetResolutions(2560, 1440, 144, 1920, 1080, 120);
                    break;
            }
        }

        /// <summary>
        /// Gives the game and the desktop the same resolution and refresh rate in each mode.
        /// </summary>
        private void SetResolutions(uint width2d, uint height2d, uint refreshRate2d, uint width3d, uint height3d, uint refreshRate3d)
        {
            GameWidth2d = DesktopWidth2d = width2d;
            GameHeight2d = DesktopHeight2d = height2d;
            GameRefreshRate2d = DesktopRefreshRate2d = refreshRate2d;
            GameWidth3d = DesktopWidth3d = width3d;
            GameHeight3d = DesktopHeight3d = height3d;
            GameRefreshRate3d = DesktopRefreshRate3d = refreshRate3d;
        }

        public int OverrideGameRes2d { get; set; }
        public uint GameWidth2d { get; set; }
        public uint GameHeight2d { get; set; }
        public uint GameRefreshRate2d { get; set; }
        public int OverrideFramerateLimit2d { get; set; }
        public string FramerateLimit2d { get; set; }
        public int OverrideScanlineSync2d { get; set; }
        public int ScanlineMode2d { get; set; }
        public string ScanlineIndex2d { get; set; }
        public int OverrideDesktopRes2d { get; set; }
        public uint DesktopWidth2d { get; set; }
        public uint DesktopHeight2d { get; set; }
        public uint DesktopRefreshRate2d { get; set; }

        public int OverrideGameRes3d { get; set; }
        public uint GameWidth3d { get; set; }
        public uint GameHeight3d { get; set; }
        public uint GameRefreshRate3d { get; set; }
        public int OverrideFramerateLimit3d { get; set; }
        public string FramerateLimit3d { get; set; }
        public int OverrideScanlineSync3d { get; set; }
        public int ScanlineMode3d { get; set; }
        public string ScanlineIndex3d { get; set; }
        public int OverrideDesktopRes3d { get; set; }
        public uint DesktopWidth3d { get; set; }
        public uint DesktopHeight3d { get; set; }
        public uint DesktopRefreshRate3d { get; set; }
    }
}
