/*
 * Holds everything known about one fix profile: the values read from info.ini, paths resolved on
 * disk, download links, run-time status and overrides for three display types. It is a data holder
 * with no behaviour beyond its constructor and ToString, so other code fills and reads it. Many
 * option fields are plain ints rather than enums or bools. FixState keeps its values as int
 * constants that FixProfile.FixState is compared with.
 */
using System.Collections.Generic;

namespace FixManager.Model
{
    /// <summary>
    /// A fix profile: one folder under VisionHelper.fixesRootPath with its info.ini (read by VisionHelper.readFixDataFromIni).
    /// </summary>
    public class FixProfile
    {
        /// <summary>
        /// Creates every list, the queue and the three display profiles up front, so they start
        /// empty rather than null and callers can Add or enumerate at once; the strings stay null
        /// and the numbers zero. The display profiles use the parameterless
        /// IndividualDisplayProfile constructor, which leaves all their values at zero and never
        /// touches Application.Current.MainWindow, so a FixProfile can be built with no main window
        /// present.
        /// </summary>
        public FixProfile()
        {
            ActiveIniPaths = new List<string>();
            AltDownloadUrls = new List<string>();
            DetectedGameRootPaths = new List<string>();
            DownloadUrls = new List<string>();
            RelWrapperPaths = new List<string>();
            WrapperFilePaths = new List<string>();
            WrapperPaths = new List<string>();
            DownloadQueue = new Queue<string>();
            MonitorProfile = new IndividualDisplayProfile();
            ProjectorProfile = new IndividualDisplayProfile();
            TvProfile = new IndividualDisplayProfile();
        }

        // General
        public string GameTitle { get; set; }
        /// <summary>
        /// CleanedGameTitle is stored separately from GameTitle; nothing here derives one from the
        /// other.
        /// </summary>
        public string CleanedGameTitle { get; set; }
        public string HelixPostUpdated { get; set; }
        public string InstallDirName { get; set; }
        public string WebLink { get; set; }
        public string SteamAppId { get; set; }
        public string EpicAppId { get; set; }
        public string CmFlag { get; set; }
        public string GameEngine { get; set; }
        public string GameLauncherExe { get; set; }
        public string KnownGameLauncherExes { get; set; }
        public string GameLauncherArguments { get; set; }
        public string ToolExe { get; set; }
        /// <summary>
        /// WaitForToolExit, ForceCm, PassGameExeToTool and CreateToolExe are bools, while most
        /// options after them are ints that can hold more than two states.
        /// </summary>
        public bool WaitForToolExit { get; set; }
        public bool ForceCm { get; set; }
        public bool PassGameExeToTool { get; set; }
        public bool CreateToolExe { get; set; }
        public int ModifyExeOption { get; set; }
        public string ModifyExeSearchString { get; set; }
        public string ModifyExeReplacementString { get; set; }
        public int FullscreenOptimizations { get; set; }
        public int DisableFixIn2dMode { get; set; }
        public int OverrideDepthMultiplier { get; set; }
        /// <summary>
        /// A double, while the Geo11 and VR convergence values below are floats.
        /// </summary>
        public double DepthMultiplier { get; set; }
        public int StereoRefreshRate { get; set; }
        public RenderApi RenderApi { get; set; }
        public int WarnMultiplayerOnline { get; set; }
        public int RequiresSoftwareMouseCursor { get; set; }
        public int Allow3dFixInstallation { get; set; }
        public int Allow3dMigotoUpdate { get; set; }
        public int AllowHelixPostUpdate { get; set; }
        public int GameStartMethod { get; set; }
        public int FinalGameStartMethod { get; set; }
        public int RunGameAsAdmin { get; set; }
        public int ProfileInstallOption2D { get; set; }
        public int ProfileInstallOption3D { get; set; }
        public int CreateOptionConfigFile01 { get; set; }
        public int CreateOptionConfigFile02 { get; set; }
        public int CreateOptionConfigFile03 { get; set; }

        // Geo11
        public int AllowFramerateLimiterNvidiaDx9 { get; set; }
        public int CompatibleToNvidiaDx9 { get; set; }
        public int CompatibleToNvidiaDx11 { get; set; }
        public int EnableUpscalingNvidiaDx9 { get; set; }
        public int EnableUpscalingNvidiaDx11 { get; set; }
        public int UseGeo11Driver { get; set; }
        public float Geo11ConvergenceValue { get; set; }
        public string DriverVersionNvidiaDx9 { get; set; }
        public string DriverVersionNvidiaDx11 { get; set; }

        // VR
        public int CompatibleToVr { get; set; }
        public float VrConvergenceValue { get; set; }
        public float VrMaxConvergenceValue { get; set; }
        /// <summary>
        /// WaitForExe and WaitTime are both strings; nothing here parses WaitTime into a number.
        /// </summary>
        public string WaitForExe { get; set; }
        public string WaitTime { get; set; }
        public int Uses3DDirect { get; set; }

        // Paths
        public string FixProfilePath { get; set; }
        public string IconUrl { get; set; }
        public string IconPath { get; set; }
        public string ProductPageUrl { get; set; }
        public string RelFixInstallPath { get; set; }
        public string CustomGameRootPath { get; set; }
        public string RelGameIniPath { get; set; }
        public string RelGameIniPath02 { get; set; }
        public string RelGameIniPath03 { get; set; }
        public List<string> RelWrapperPaths { get; set; }
        public string GameRootPath { get; set; }
        public string FixInstallPath { get; set; }
        public string GameLauncherPath { get; set; }
        public string ToolExePath { get; set; }
        public List<string> WrapperPaths { get; set; }
        public List<string> WrapperFilePaths { get; set; }
        public List<string> DetectedGameRootPaths { get; set; }
        public List<string> ActiveIniPaths { get; set; }
        public string DefaultIniPath { get; set; }
        public string CustomIniPath { get; set; }
        public string NipFilePath2D { get; set; }
        public string NipFilePath3D { get; set; }

        // Game ini changes (default_values*.ini and modify_values*.ini)
        public string DefaultValuesForGameIni { get; set; }
        public string DefaultValuesForGameIni02 { get; set; }
        public string DefaultValuesForGameIni03 { get; set; }
        public string ModifyValuesForGameIni { get; set; }
        public string ModifyValuesForGameIni02 { get; set; }
        public string ModifyValuesForGameIni03 { get; set; }

        // Download links
        public int InfoAlternativeUrlOption { get; set; }
        public string InfoAlternativeUrl { get; set; }
        public List<string> DownloadUrls { get; set; }
        public List<string> AltDownloadUrls { get; set; }
        /// <summary>
        /// A Queue rather than a List, so entries come out in the order they were enqueued, first
        /// in first out.
        /// </summary>
        public Queue<string> DownloadQueue { get; set; }
        public bool DownloadAlternativeFix { get; set; }

        // Features
        public bool IniFileProvided { get; set; }
        public WrapperType WrapperType { get; set; }
        public FileArchitecture WrapperArchitecture { get; set; }
        public string WrapperVersion { get; set; }

        // Fix state (one of the FixState values)
        public int FixState { get; set; }
        public string FixStateInfo { get; set; }

        // Status
        public bool GameInstalled { get; set; }
        public bool FixDownloaded { get; set; }
        public bool FixExtracted { get; set; }
        public bool FixInstalled { get; set; }
        public bool FixEnabled { get; set; }
        public bool WrapperIniInstalled { get; set; }
        public bool IconDownloadActive { get; set; }
        /// <summary>
        /// Starts as DisplayProfileType.Monitor, the enum's first member and default value, until
        /// something assigns it.
        /// </summary>
        public DisplayProfileType LastSelectedDisplayProfile { get; set; }

        // Display profile overrides
        public IndividualDisplayProfile MonitorProfile { get; set; }
        public IndividualDisplayProfile ProjectorProfile { get; set; }
        public IndividualDisplayProfile TvProfile { get; set; }

        /// <summary>
        /// Returns GameTitle, so a WPF list or combo box showing FixProfile items without a display
        /// member shows the title; a profile with no title yields null.
        /// </summary>
        public override string ToString()
        {
            return GameTitle;
        }
    }

    /// <summary>
    /// The values FixProfile.FixState holds.
    /// </summary>
    public static class FixState
    {
        /// <summary>
        /// Unknown is 0, the same value a new FixProfile.FixState holds, so a profile reads as
        /// Unknown until its state is set.
        /// </summary>
        public const int Unknown = 0;
        public const int Broken = 1;
        public const int RequiresExtraSteps = 2;
        public const int WorksOutOfTheBox = 3;
    }
}
