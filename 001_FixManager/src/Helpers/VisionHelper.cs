/*
 * Reads a fix profile's info.ini file into the fields of a FixProfile, section by section. Each
 * missing key either leaves the field as it was or gets a built-in default. It also loads two
 * optional game-ini text files into the profile and parses single configuration instructions into
 * key/value pairs. It resolves placeholders in game-ini paths by scanning the file system:
 * resolvePlaceHolderInPath handles a directory placeholder or a regex-tagged directory name and
 * then hands each candidate to resolveFileNamePlaceHolderInPath for the file name. Both resolvers
 * return their input unchanged when nothing matches or any exception occurs. The myWindow field is
 * the only shared state, and it supplies fallback scanline and 3D framerate values for the display
 * profiles.
 */
using IniParser;
using IniParser.Model;
using System;
using System.IO;
using FixManager.Model;
using FixManager.ViewModels;
using System.Text.RegularExpressions;
using System.Linq;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Globalization;

namespace FixManager.Helpers
{
    public partial class VisionHelper
    {
        /// <summary>
        /// Supplies the fallback ScanlineIndex and FramerateLimit3d values when a display profile
        /// section lacks them. It is only dereferenced in that case, so it must be non-null before
        /// readFixDataFromIni reads a profile section that omits any of those keys.
        /// </summary>
        private MainWindow myWindow;

        /// <summary>
        /// Fills fixProfile from info.ini in the profile folder. Key lookups in IniParser yield
        /// null for absent keys, and TryParse on null returns false. Because of that, absent
        /// integer and float keys keep whatever value the profile already had, while absent string
        /// keys are overwritten with null. A reused FixProfile can therefore mix old numbers with
        /// freshly cleared strings.
        /// </summary>
        public void readFixDataFromIni(FixProfile fixProfile)
        {
            // No exception handling here: a missing or unparsable info.ini makes ReadFile throw
            // out to the caller, and the profile is left untouched.
            FileIniDataParser parser = new FileIniDataParser();
            string iniPath = Path.Combine(fixProfile.FixProfilePath, "info.ini");
            IniData data = parser.ReadFile(iniPath);
            // A section indexer returns null when the section is absent, so each block below is
            // skipped as a whole if its section is missing.
            if (data["General"] != null)
            {
                fixProfile.GameTitle = data["General"]["gameTitle"];
                fixProfile.CleanedGameTitle = data["General"]["cleanedGameTitle"];
                fixProfile.HelixPostUpdated = data["General"]["helixPostUpdated"];
                fixProfile.InstallDirName = data["General"]["installDirName"];
                fixProfile.WebLink = data["General"]["webLink"];
                fixProfile.SteamAppId = data["General"]["steamAppId"];
                fixProfile.EpicAppId = data["General"]["epicAppId"];
                fixProfile.CmFlag = data["General"]["cmFlag"];
                fixProfile.GameEngine = data["General"]["gameEngine"];
                fixProfile.KnownGameLauncherExes = data["General"]["gameLauncherExe"];
                fixProfile.GameLauncherArguments = data["General"]["gameLauncherArguments"];
                fixProfile.ToolExe = data["General"]["toolExe"];
                // Missing boolean keys default to false, but a present value other than a bool
                // literal such as "true" or "False" makes bool.Parse throw, aborting the rest of
                // the read.
                if (data["General"]["waitForToolExit"] == null)
                {
                    fixProfile.WaitForToolExit = false;
                }
                else
                {
                    fixProfile.WaitForToolExit = bool.Parse(data["General"]["waitForToolExit"]);
                }
                if (data["General"]["forceCm"] == null)
                {
                    fixProfile.ForceCm = false;
                }
                else
                {
                    fixProfile.ForceCm = bool.Parse(data["General"]["forceCm"]);
                }
                if (data["General"]["passGameExeToTool"] == null)
                {
                    fixProfile.PassGameExeToTool = false;
                }
                else
                {
                    fixProfile.PassGameExeToTool = bool.Parse(data["General"]["passGameExeToTool"]);
                }
                if (data["General"]["createToolExe"] == null)
                {
                    fixProfile.CreateToolExe = false;
                }
                else
                {
                    fixProfile.CreateToolExe = bool.Parse(data["General"]["createToolExe"]);
                }

                // Integer keys use the current culture and default integer styles, so a value like
                // "1" parses but "1.0" or an empty string fails and leaves the field unchanged.
                int tmp;
                if (Int32.TryParse(data["General"]["modifyExeOption"], out tmp))
                {
                    fixProfile.ModifyExeOption = tmp;
                }
                fixProfile.ModifyExeSearchString = data["General"]["modifyExeSearchString"];
                fixProfile.ModifyExeReplacementString = data["General"]["modifyExeReplacementString"];

                if (Int32.TryParse(data["General"]["fullscreenOptimizations"], out tmp))
                {
                    fixProfile.FullscreenOptimizations = tmp;
                }
                if (Int32.TryParse(data["General"]["disableFixIn2dMode"], out tmp))
                {
                    fixProfile.DisableFixIn2dMode = tmp;
                }
                if (Int32.TryParse(data["General"]["overrideDepthMultiplier"], out tmp))
                {
                    fixProfile.OverrideDepthMultiplier = tmp;
                }
                // Floating-point values are parsed with the invariant culture so "0.5" reads the
                // same on any system locale. NumberStyles.Any also admits a thousands separator,
                // so "1,5" parses as 15 rather than 1.5.
                double tmpD = 0.0;
                if (Double.TryParse(data["General"]["depthMultiplier"], NumberStyles.Any, CultureInfo.InvariantCulture, out tmpD))
                {
                    fixProfile.DepthMultiplier = tmpD;
                }
                if (Int32.TryParse(data["General"]["stereoRefreshRate"], out tmp))
                {
                    fixProfile.StereoRefreshRate = tmp;
                }
                // Unlike the keys above, RenderApi is always reassigned from whatever
                // getEnumFromRenderApiName returns for the raw string, including when the key is
                // missing.
                fixProfile.RenderApi = getEnumFromRenderApiName(data["General"]["renderApi"]);

                if (Int32.TryParse(data["General"]["warnMultiplayerOnline"], out tmp))
                {
                    fixProfile.WarnMultiplayerOnline = tmp;
                }
                if (Int32.TryParse(data["General"]["requiresSwCursor"], out tmp))
                {
                    fixProfile.RequiresSoftwareMouseCursor = tmp;
                }
                if (Int32.TryParse(data["General"]["allow3dFixInstallation"], out tmp))
                {
                    fixProfile.Allow3dFixInstallation = tmp;
                }
                if (Int32.TryParse(data["General"]["allow3dMigotoUpdate"], out tmp))
                {
                    fixProfile.Allow3dMigotoUpdate = tmp;
                }
                if (Int32.TryParse(data["General"]["allowHelixPostUpdate"], out tmp))
                {
                    fixProfile.AllowHelixPostUpdate = tmp;
                }
                if (Int32.TryParse(data["General"]["gameStartMethod"], out tmp))
                {
                    fixProfile.GameStartMethod = tmp;
                }
                if (Int32.TryParse(data["General"]["runGameAsAdmin"], out tmp))
                {
                    fixProfile.RunGameAsAdmin = tmp;
                }
                if (Int32.TryParse(data["General"]["profileInstallOption2D"], out tmp))
                {
                    fixProfile.ProfileInstallOption2D = tmp;
                }
                if (Int32.TryParse(data["General"]["profileInstallOption3D"], out tmp))
                {
                    fixProfile.ProfileInstallOption3D = tmp;
                }
                if (Int32.TryParse(data["General"]["createOptionConfigFile01"], out tmp))
                {
                    fixProfile.CreateOptionConfigFile01 = tmp;
                }
                if (Int32.TryParse(data["General"]["createOptionConfigFile02"], out tmp))
                {
                    fixProfile.CreateOptionConfigFile02 = tmp;
                }
                if (Int32.TryParse(data["General"]["createOptionConfigFile03"], out tmp))
                {
                    fixProfile.CreateOptionConfigFile03 = tmp;
                }
                // The Geo11 section is read only inside the General block and is not checked for
                // existence, so the null-conditional lookups turn a missing section into null
                // values. The TryParse then fails and the else branch applies the fallback.
                if (Int32.TryParse(data["Geo11"]?["allowFramerateLimiterNvidiaD9"], out tmp))
                {
                    fixProfile.AllowFramerateLimiterNvidiaDx9 = tmp;
                }
                else
                {
                    // Default value
                    fixProfile.AllowFramerateLimiterNvidiaDx9 = 0;
                }
                // Both Nvidia compatibility fields fall back to 2 when the key or the whole Geo11
                // section is missing, whereas the frame limiter fallback is 0.
                if (Int32.TryParse(data["Geo11"]?["compatibleToNvidiaDx9"], out tmp))
                {
                    fixProfile.CompatibleToNvidiaDx9 = tmp;
                }
                else
                {
                    // Default value
                    fixProfile.CompatibleToNvidiaDx9 = 2;
                }
                if (Int32.TryParse(data["Geo11"]?["compatibleToNvidiaDx11"], out tmp))
                {
                    fixProfile.CompatibleToNvidiaDx11 = tmp;
                }
                else
                {
                    // Default value
                    fixProfile.CompatibleToNvidiaDx11 = 2;
                }
                // These Geo11 keys have no fallback branch, so on a missing key or section the
                // fields keep their previous values.
                if (Int32.TryParse(data["Geo11"]?["enableUpscalingNvidiaDx9"], out tmp))
                {
                    fixProfile.EnableUpscalingNvidiaDx9 = tmp;
                }
                if (Int32.TryParse(data["Geo11"]?["enableUpscalingNvidiaDx11"], out tmp))
                {
                    fixProfile.EnableUpscalingNvidiaDx11 = tmp;
                }
                if (Int32.TryParse(data["Geo11"]?["useGeo11"], out tmp))
                {
                    fixProfile.UseGeo11Driver = tmp;
                }
                float tmpGeo11 = 0f;
                // Parsed the same way as depthMultiplier, with invariant culture and
                // NumberStyles.Any.
                if (Single.TryParse(data["Geo11"]?["convergenceValue"], NumberStyles.Any, CultureInfo.InvariantCulture, out tmpGeo11))
                {
                    fixProfile.Geo11ConvergenceValue = tmpGeo11;
                }
                // An empty value is treated like a missing one, so both "driverVersionNvidiaDx9="
                // and no key at all yield "Default".
                var tmpDriverVersionNvidiaDx9 = data["Geo11"]?["driverVersionNvidiaDx9"];
                if (!String.IsNullOrEmpty(tmpDriverVersionNvidiaDx9))
                {
                    fixProfile.DriverVersionNvidiaDx9 = tmpDriverVersionNvidiaDx9;
                }
                else
                {
                    // Default value
                    fixProfile.DriverVersionNvidiaDx9 = "Default";
                }
                var tmpDriverVersionNvidiaDx11 = data["Geo11"]?["driverVersionNvidiaDx11"];
                if (!String.IsNullOrEmpty(tmpDriverVersionNvidiaDx11))
                {
                    fixProfile.DriverVersionNvidiaDx11 = tmpDriverVersionNvidiaDx11;
                }
                else
                {
                    // Default value
                    fixProfile.DriverVersionNvidiaDx11 = "Default";
                }
            }
            // VR values are read only when the section exists; otherwise every VR field keeps its
            // previous value.
            if (data["VR"] != null)
            {
                int tmpCompatibleToVr = 0;
                if (Int32.TryParse(data["VR"]["compatibleToVr"], out tmpCompatibleToVr))
                {
                    fixProfile.CompatibleToVr = tmpCompatibleToVr;
                }

                float tmpConvergenceValue = 0f;
                if (Single.TryParse(data["VR"]["vrConvergenceValue"], NumberStyles.Any, CultureInfo.InvariantCulture, out tmpConvergenceValue))
                {
                    fixProfile.VrConvergenceValue = tmpConvergenceValue;
                }

                float tmpMaxConvergenceValue = 0f;
                if (Single.TryParse(data["VR"]["vrMaxConvergenceValue"], NumberStyles.Any, CultureInfo.InvariantCulture, out tmpMaxConvergenceValue))
                {
                    fixProfile.VrMaxConvergenceValue = tmpMaxConvergenceValue;
                }

                // WaitForExe and WaitTime are stored as raw strings with no parsing, so a missing
                // key sets them to null.
                fixProfile.WaitForExe = data["VR"]["waitForExe"];

                fixProfile.WaitTime = data["VR"]["waitTime"];

                int tmpUses3DDirect = 0;
                if (Int32.TryParse(data["VR"]["uses3DDirect"], out tmpUses3DDirect))
                {
                    fixProfile.Uses3DDirect = tmpUses3DDirect;
                }
            }
            // Paths strings are copied verbatim and may contain the placeholders that
            // resolvePlaceHolderInPath and resolveFileNamePlaceHolderInPath expand later.
            if (data["Paths"] != null)
            {
                fixProfile.IconUrl = data["Paths"]["iconUrl"];
                fixProfile.ProductPageUrl = data["Paths"]["productPageUrl"];
                fixProfile.RelFixInstallPath = data["Paths"]["relativeInstallPath"];
                fixProfile.CustomGameRootPath = data["Paths"]["fallbackPath"];
                fixProfile.RelGameIniPath = data["Paths"]["relativeGameIniPath"];
                fixProfile.RelGameIniPath02 = data["Paths"]["relativeGameIniPath02"];
                fixProfile.RelGameIniPath03 = data["Paths"]["relativeGameIniPath03"];
                // Wrapper
                fixProfile.RelWrapperPaths.Clear();
                // The wrapper list is rebuilt in a fixed order: entry _02 is added before _01.
                // With both present, index 0 holds the _02 path and index 1 the _01 path.
                if (!String.IsNullOrEmpty(data["Paths"]["relativeWrapperPath_02"]))
                {
                    fixProfile.RelWrapperPaths.Add(data["Paths"]["relativeWrapperPath_02"]);
                }
                // A key written with an empty value yields String.Empty, while an absent key
                // yields null. For one specific cleaned game title an explicitly empty _01 entry
                // is still added, so the list gains an empty relative path, meaning the game root
                // itself. An absent _01 key adds nothing.
                if (!String.IsNullOrEmpty(data["Paths"]["relativeWrapperPath_01"]) || (fixProfile.CleanedGameTitle == "titanfall2" && data["Paths"]["relativeWrapperPath_01"] == String.Empty))
                {
                    fixProfile.RelWrapperPaths.Add(data["Paths"]["relativeWrapperPath_01"]);
                }
            }
            // Both URL lists are cleared and refilled only when this section exists; without it
            // they keep their old contents.
            if (data["Download_links"] != null)
            {
                int tmp;
                if (Int32.TryParse(data["Download_links"]["infoAlternativeUrlOption"], out tmp))
                {
                    fixProfile.InfoAlternativeUrlOption = tmp;
                }
                fixProfile.InfoAlternativeUrl = data["Download_links"]["infoAlternativeUrl"];
                fixProfile.DownloadUrls.Clear();
                fixProfile.AltDownloadUrls.Clear();
                // Empty slots are skipped rather than kept as gaps. If only url_03 is set,
                // DownloadUrls ends up with one entry at index 0.
                if (!String.IsNullOrEmpty(data["Download_links"]["url_01"]))
                {
                    fixProfile.DownloadUrls.Add(data["Download_links"]["url_01"]);
                }
                if (!String.IsNullOrEmpty(data["Download_links"]["url_02"]))
                {
                    fixProfile.DownloadUrls.Add(data["Download_links"]["url_02"]);
                }
                if (!String.IsNullOrEmpty(data["Download_links"]["url_03"]))
                {
                    fixProfile.DownloadUrls.Add(data["Download_links"]["url_03"]);
                }
                // Alternative
                if (!String.IsNullOrEmpty(data["Download_links"]["alternative_url_01"]))
                {
                    fixProfile.AltDownloadUrls.Add(data["Download_links"]["alternative_url_01"]);
                }
                if (!String.IsNullOrEmpty(data["Download_links"]["alternative_url_02"]))
                {
                    fixProfile.AltDownloadUrls.Add(data["Download_links"]["alternative_url_02"]);
                }
                if (!String.IsNullOrEmpty(data["Download_links"]["alternative_url_03"]))
                {
                    fixProfile.AltDownloadUrls.Add(data["Download_links"]["alternative_url_03"]);
                }
            }
            // When the Features section exists but has no iniFileProvided key, the flag defaults
            // to true, the opposite of the General-section booleans that default to false.
            if (data["Features"] != null)
            {
                // Ini File provided?
                if (data["Features"]["iniFileProvided"] == null)
                {
                    fixProfile.IniFileProvided = true;
                }
                else
                {
                    fixProfile.IniFileProvided = bool.Parse(data["Features"]["iniFileProvided"]);
                }

                WrapperType tmpWrapper;
                // Enum.TryParse is case-sensitive here and also accepts numeric strings. Such a
                // string parses to that integer's enum value even if no named member has it. A
                // misspelled name leaves the previous WrapperType in place.
                if (Enum.TryParse(data["Features"]["WrapperType"], out tmpWrapper))
                {
                    fixProfile.WrapperType = tmpWrapper;
                }
                FileArchitecture tmpArchitecture;
                if (Enum.TryParse(data["Features"]["wrapperArchitecture"], out tmpArchitecture))
                {
                    fixProfile.WrapperArchitecture = tmpArchitecture;
                }

                fixProfile.WrapperVersion = data["Features"]["WrapperVersion"];
            }
            else
            {
                // Default values
                // Ini File provided?
                fixProfile.IniFileProvided = true;
                // Without a Features section only these three fields are reset;
                // WrapperArchitecture keeps its previous value.
                fixProfile.WrapperType = WrapperType.Unknown;
                fixProfile.WrapperVersion = "";
            }
            // The state defaults to whatever the profile held if the number is missing or not an
            // integer, while the info text is always overwritten, with null when absent.
            if (data["FixState"] != null)
            {
                int tmpState = 0;
                if (Int32.TryParse(data["FixState"]["state"], out tmpState))
                {
                    fixProfile.FixState = tmpState;
                }
                fixProfile.FixStateInfo = data["FixState"]["info"];
            }
            // Cached absolute paths are applied only during application start and only when the
            // user setting allows cached paths. Any later reload keeps the paths already held in
            // memory.
            if (data["Cache"] != null && FixManager.Properties.Settings.Default.EnableCachedPaths && ProgramSettings.IsAppStart)
            {
                fixProfile.GameRootPath = data["Cache"]["gameRootPath"];
                fixProfile.FixInstallPath = data["Cache"]["fixInstallPath"];
                fixProfile.GameLauncherPath = data["Cache"]["gameLauncherPath"];
                fixProfile.ToolExePath = data["Cache"]["toolExePath"];
                fixProfile.IconPath = data["Cache"]["iconPath"];
                // The resolved wrapper folder list is cleared and rebuilt only in this branch,
                // with slot 01 before slot 02 and empty slots skipped.
                fixProfile.WrapperPaths.Clear();
                if (!String.IsNullOrEmpty(data["Cache"]["gameDllFolderPath_01"]))
                {
                    fixProfile.WrapperPaths.Add(data["Cache"]["gameDllFolderPath_01"]);
                }
                if (!String.IsNullOrEmpty(data["Cache"]["gameDllFolderPath_02"]))
                {
                    fixProfile.WrapperPaths.Add(data["Cache"]["gameDllFolderPath_02"]);
                }
            }
            if (data["MonitorProfile"] != null)
            {
                // Each field falls back on its own default. A section that sets only
                // gameWidth2d=1920 still gets a 1440 height and 144 Hz for 2D, and 1920x1080 at
                // 120 Hz for 3D. UInt32.TryParse rejects negative input, so "-1" also falls back
                // to the default.
                IndividualDisplayProfile monitorProfile = new IndividualDisplayProfile
                {
                    OverrideGameRes2d = Int32.TryParse(data["MonitorProfile"]["overrideGameRes2d"], out int tmpOverrideGameRes2d) ? tmpOverrideGameRes2d : 0,
                    GameWidth2d = UInt32.TryParse(data["MonitorProfile"]["gameWidth2d"], out uint tmpGameWidth2d) ? tmpGameWidth2d : 2560,
                    GameHeight2d = UInt32.TryParse(data["MonitorProfile"]["gameHeight2d"], out uint tmpGameHeight2d) ? tmpGameHeight2d : 1440,
                    GameRefreshRate2d = UInt32.TryParse(data["MonitorProfile"]["gameRefreshRate2d"], out uint tmpGameRefreshRate2d) ? tmpGameRefreshRate2d : 144,
                    OverrideFramerateLimit2d = Int32.TryParse(data["MonitorProfile"]["overrideFramerateLimit2d"], out int tmpOverrideFramerateLimit2d) ? tmpOverrideFramerateLimit2d : 0,
                    FramerateLimit2d = !String.IsNullOrEmpty(data["MonitorProfile"]["framerateLimit2d"]) ? data["MonitorProfile"]["framerateLimit2d"] : "60",
                    OverrideScanlineSync2d = Int32.TryParse(data["MonitorProfile"]["overrideScanlineSync2d"], out int tmpOverrideScanlineSync2d) ? tmpOverrideScanlineSync2d : 0,
                    ScanlineMode2d = Int32.TryParse(data["MonitorProfile"]["scanlineMode2d"], out int tmpScanlineMode2d) ? tmpScanlineMode2d : 0,
                    ScanlineIndex2d = !String.IsNullOrEmpty(data["MonitorProfile"]["scanlineIndex2d"]) ? data["MonitorProfile"]["scanlineIndex2d"] : myWindow.scanlineIndexAuto,
                    OverrideGameRes3d = Int32.TryParse(data["MonitorProfile"]["overrideGameRes3d"], out int tmpOverrideGameRes3d) ? tmpOverrideGameRes3d : 0,
                    GameWidth3d = UInt32.TryParse(data["MonitorProfile"]["gameWidth3d"], out uint tmpGameWidth3d) ? tmpGameWidth3d : 1920,
                    GameHeight3d = UInt32.TryParse(data["MonitorProfile"]["gameHeight3d"], out uint tmpGameHeight3d) ? tmpGameHeight3d : 1080,
                    GameRefreshRate3d = UInt32.TryParse(data["MonitorProfile"]["gameRefreshRate3d"], out uint tmpGameRefreshRate3d) ? tmpGameRefreshRate3d : 120,
                    OverrideFramerateLimit3d = Int32.TryParse(data["MonitorProfile"]["overrideFramerateLimit3d"], out int tmpOverrideFramerateLimit3d) ? tmpOverrideFramerateLimit3d : 0,
                    FramerateLimit3d = !String.IsNullOrEmpty(data["MonitorProfile"]["framerateLimit3d"]) ? data["MonitorProfile"]["framerateLimit3d"] : myWindow.framerateStereoRefreshRate,
                    OverrideScanlineSync3d = Int32.TryParse(data["MonitorProfile"]["overrideScanlineSync3d"], out int tmpOverrideScanlineSync3d) ? tmpOverrideScanlineSync3d : 0,
                    ScanlineMode3d = Int32.TryParse(data["MonitorProfile"]["scanlineMode3d"], out int tmpScanlineMode3d) ? tmpScanlineMode3d : 2,
                    ScanlineIndex3d = !String.IsNullOrEmpty(data["MonitorProfile"]["scanlineIndex3d"]) ? data["MonitorProfile"]["scanlineIndex3d"] : myWindow.scanlineIndexAuto,
                    OverrideDesktopRes2d = Int32.TryParse(data["MonitorProfile"]["overrideDesktopRes2d"], out int tmpOverrideDesktopRes2d) ? tmpOverrideDesktopRes2d : 0,
                    DesktopWidth2d = UInt32.TryParse(data["MonitorProfile"]["desktopWidth2d"], out uint tmpDesktopWidth2d) ? tmpDesktopWidth2d : 2560,
                    DesktopHeight2d = UInt32.TryParse(data["MonitorProfile"]["desktopHeight2d"], out uint tmpDesktopHeight2d) ? tmpDesktopHeight2d : 1440,
                    DesktopRefreshRate2d = UInt32.TryParse(data["MonitorProfile"]["desktopRefreshRate2d"], out uint tmpDesktopRefreshRate2d) ? tmpDesktopRefreshRate2d : 144,
                    OverrideDesktopRes3d = Int32.TryParse(data["MonitorProfile"]["overrideDesktopRes3d"], out int tmpOverrideDesktopRes3d) ? tmpOverrideDesktopRes3d : 0,
                    DesktopWidth3d = UInt32.TryParse(data["MonitorProfile"]["desktopWidth3d"], out uint tmpDesktopWidth3d) ? tmpDesktopWidth3d : 1920,
                    DesktopHeight3d = UInt32.TryParse(data["MonitorProfile"]["desktopHeight3d"], out uint tmpDesktopHeight3d) ? tmpDesktopHeight3d : 1080,
                    DesktopRefreshRate3d = UInt32.TryParse(data["MonitorProfile"]["desktopRefreshRate3d"], out uint tmpDesktopRefreshRate3d) ? tmpDesktopRefreshRate3d : 120
                };

                // A section found in the file replaces the whole MonitorProfile object. Fields the
                // file omits are not carried over from the previous profile.
                fixProfile.MonitorProfile = monitorProfile;
            }
            else
            {
                // With no section at all, the display-type constructor supplies the defaults
                // instead of the inline values above, so the two paths need not produce identical
                // profiles.
                fixProfile.MonitorProfile = new IndividualDisplayProfile(DisplayType.Monitor);
            }

            if (data["ProjectorProfile"] != null)
            {
                // Same key set as the monitor profile, but with projector fallbacks: 1920x1080 at
                // 60 Hz for 2D game and desktop, and 1280x720 at 120 Hz for 3D game and desktop.
                IndividualDisplayProfile projectorProfile = new IndividualDisplayProfile
                {
                    OverrideGameRes2d = Int32.TryParse(data["ProjectorProfile"]["overrideGameRes2d"], out int tmpOverrideGameRes2d) ? tmpOverrideGameRes2d : 0,
                    GameWidth2d = UInt32.TryParse(data["ProjectorProfile"]["gameWidth2d"], out uint tmpGameWidth2d) ? tmpGameWidth2d : 1920,
                    GameHeight2d = UInt32.TryParse(data["ProjectorProfile"]["gameHeight2d"], out uint tmpGameHeight2d) ? tmpGameHeight2d : 1080,
                    GameRefreshRate2d = UInt32.TryParse(data["ProjectorProfile"]["gameRefreshRate2d"], out uint tmpGameRefreshRate2d) ? tmpGameRefreshRate2d : 60,
                    OverrideFramerateLimit2d = Int32.TryParse(data["ProjectorProfile"]["overrideFramerateLimit2d"], out int tmpOverrideFramerateLimit2d) ? tmpOverrideFramerateLimit2d : 0,
                    FramerateLimit2d = !String.IsNullOrEmpty(data["ProjectorProfile"]["framerateLimit2d"]) ? data["ProjectorProfile"]["framerateLimit2d"] : "60",
                    OverrideScanlineSync2d = Int32.TryParse(data["ProjectorProfile"]["overrideScanlineSync2d"], out int tmpOverrideScanlineSync2d) ? tmpOverrideScanlineSync2d : 0,
                    ScanlineMode2d = Int32.TryParse(data["ProjectorProfile"]["scanlineMode2d"], out int tmpScanlineMode2d) ? tmpScanlineMode2d : 0,
                    ScanlineIndex2d = !String.IsNullOrEmpty(data["ProjectorProfile"]["scanlineIndex2d"]) ? data["ProjectorProfile"]["scanlineIndex2d"] : myWindow.scanlineIndexAuto,
                    OverrideGameRes3d = Int32.TryParse(data["ProjectorProfile"]["overrideGameRes3d"], out int tmpOverrideGameRes3d) ? tmpOverrideGameRes3d : 0,
                    GameWidth3d = UInt32.TryParse(data["ProjectorProfile"]["gameWidth3d"], out uint tmpGameWidth3d) ? tmpGameWidth3d : 1280,
                    GameHeight3d = UInt32.TryParse(data["ProjectorProfile"]["gameHeight3d"], out uint tmpGameHeight3d) ? tmpGameHeight3d : 720,
                    GameRefreshRate3d = UInt32.TryParse(data["ProjectorProfile"]["gameRefreshRate3d"], out uint tmpGameRefreshRate3d) ? tmpGameRefreshRate3d : 120,
                    OverrideFramerateLimit3d = Int32.TryParse(data["ProjectorProfile"]["overrideFramerateLimit3d"], out int tmpOverrideFramerateLimit3d) ? tmpOverrideFramerateLimit3d : 0,
                    FramerateLimit3d = !String.IsNullOrEmpty(data["ProjectorProfile"]["framerateLimit3d"]) ? data["ProjectorProfile"]["framerateLimit3d"] : myWindow.framerateStereoRefreshRate,
                    OverrideScanlineSync3d = Int32.TryParse(data["ProjectorProfile"]["overrideScanlineSync3d"], out int tmpOverrideScanlineSync3d) ? tmpOverrideScanlineSync3d : 0,
                    ScanlineMode3d = Int32.TryParse(data["ProjectorProfile"]["scanlineMode3d"], out int tmpScanlineMode3d) ? tmpScanlineMode3d : 2,
                    ScanlineIndex3d = !String.IsNullOrEmpty(data["ProjectorProfile"]["scanlineIndex3d"]) ? data["ProjectorProfile"]["scanlineIndex3d"] : myWindow.scanlineIndexAuto,
                    OverrideDesktopRes2d = Int32.TryParse(data["ProjectorProfile"]["overrideDesktopRes2d"], out int tmpOverrideDesktopRes2d) ? tmpOverrideDesktopRes2d : 0,
                    DesktopWidth2d = UInt32.TryParse(data["ProjectorProfile"]["desktopWidth2d"], out uint tmpDesktopWidth2d) ? tmpDesktopWidth2d : 1920,
                    DesktopHeight2d = UInt32.TryParse(data["ProjectorProfile"]["desktopHeight2d"], out uint tmpDesktopHeight2d) ? tmpDesktopHeight2d : 1080,
                    DesktopRefreshRate2d = UInt32.TryParse(data["ProjectorProfile"]["desktopRefreshRate2d"], out uint tmpDesktopRefreshRate2d) ? tmpDesktopRefreshRate2d : 60,
                    OverrideDesktopRes3d = Int32.TryParse(data["ProjectorProfile"]["overrideDesktopRes3d"], out int tmpOverrideDesktopRes3d) ? tmpOverrideDesktopRes3d : 0,
                    DesktopWidth3d = UInt32.TryParse(data["ProjectorProfile"]["desktopWidth3d"], out uint tmpDesktopWidth3d) ? tmpDesktopWidth3d : 1280,
                    DesktopHeight3d = UInt32.TryParse(data["ProjectorProfile"]["desktopHeight3d"], out uint tmpDesktopHeight3d) ? tmpDesktopHeight3d : 720,
                    DesktopRefreshRate3d = UInt32.TryParse(data["ProjectorProfile"]["desktopRefreshRate3d"], out uint tmpDesktopRefreshRate3d) ? tmpDesktopRefreshRate3d : 120
                };

                fixProfile.ProjectorProfile = projectorProfile;
            }
            else
            {
                fixProfile.ProjectorProfile = new IndividualDisplayProfile(DisplayType.Projector);
            }

            if (data["TvProfile"] != null)
            {
                // TV fallbacks: 3840x2160 at 60 Hz for 2D and for the 3D desktop, and a 1280x720
                // 3D game resolution at 60 Hz. ScanlineMode3d falls back to 0 here, whereas the
                // monitor and projector profiles fall back to 2.
                IndividualDisplayProfile tvProfile = new IndividualDisplayProfile
                {
                    OverrideGameRes2d = Int32.TryParse(data["TvProfile"]["overrideGameRes2d"], out int tmpOverrideGameRes2d) ? tmpOverrideGameRes2d : 0,
                    GameWidth2d = UInt32.TryParse(data["TvProfile"]["gameWidth2d"], out uint tmpGameWidth2d) ? tmpGameWidth2d : 3840,
                    GameHeight2d = UInt32.TryParse(data["TvProfile"]["gameHeight2d"], out uint tmpGameHeight2d) ? tmpGameHeight2d : 2160,
                    GameRefreshRate2d = UInt32.TryParse(data["TvProfile"]["gameRefreshRate2d"], out uint tmpGameRefreshRate2d) ? tmpGameRefreshRate2d : 60,
                    OverrideFramerateLimit2d = Int32.TryParse(data["TvProfile"]["overrideFramerateLimit2d"], out int tmpOverrideFramerateLimit2d) ? tmpOverrideFramerateLimit2d : 0,
                    FramerateLimit2d = !String.IsNullOrEmpty(data["TvProfile"]["framerateLimit2d"]) ? data["TvProfile"]["framerateLimit2d"] : "60",
                    OverrideScanlineSync2d = Int32.TryParse(data["TvProfile"]["overrideScanlineSync2d"], out int tmpOverrideScanlineSync2d) ? tmpOverrideScanlineSync2d : 0,
                    ScanlineMode2d = Int32.TryParse(data["TvProfile"]["scanlineMode2d"], out int tmpScanlineMode2d) ? tmpScanlineMode2d : 0,
                    ScanlineIndex2d = !String.IsNullOrEmpty(data["TvProfile"]["scanlineIndex2d"]) ? data["TvProfile"]["scanlineIndex2d"] : myWindow.scanlineIndexAuto,
                    OverrideGameRes3d = Int32.TryParse(data["TvProfile"]["overrideGameRes3d"], out int tmpOverrideGameRes3d) ? tmpOverrideGameRes3d : 0,
                    GameWidth3d = UInt32.TryParse(data["TvProfile"]["gameWidth3d"], out uint tmpGameWidth3d) ? tmpGameWidth3d : 1280,
                    GameHeight3d = UInt32.TryParse(data["TvProfile"]["gameHeight3d"], out uint tmpGameHeight3d) ? tmpGameHeight3d : 720,
                    GameRefreshRate3d = UInt32.TryParse(data["TvProfile"]["gameRefreshRate3d"], out uint tmpGameRefreshRate3d) ? tmpGameRefreshRate3d : 60,
                    OverrideFramerateLimit3d = Int32.TryParse(data["TvProfile"]["overrideFramerateLimit3d"], out int tmpOverrideFramerateLimit3d) ? tmpOverrideFramerateLimit3d : 0,
                    FramerateLimit3d = !String.IsNullOrEmpty(data["TvProfile"]["framerateLimit3d"]) ? data["TvProfile"]["framerateLimit3d"] : myWindow.framerateStereoRefreshRate,
                    OverrideScanlineSync3d = Int32.TryParse(data["TvProfile"]["overrideScanlineSync3d"], out int tmpOverrideScanlineSync3d) ? tmpOverrideScanlineSync3d : 0,
                    ScanlineMode3d = Int32.TryParse(data["TvProfile"]["scanlineMode3d"], out int tmpScanlineMode3d) ? tmpScanlineMode3d : 0,
                    ScanlineIndex3d = !String.IsNullOrEmpty(data["TvProfile"]["scanlineIndex3d"]) ? data["TvProfile"]["scanlineIndex3d"] : myWindow.scanlineIndexAuto,
                    OverrideDesktopRes2d = Int32.TryParse(data["TvProfile"]["overrideDesktopRes2d"], out int tmpOverrideDesktopRes2d) ? tmpOverrideDesktopRes2d : 0,
                    DesktopWidth2d = UInt32.TryParse(data["TvProfile"]["desktopWidth2d"], out uint tmpDesktopWidth2d) ? tmpDesktopWidth2d : 3840,
                    DesktopHeight2d = UInt32.TryParse(data["TvProfile"]["desktopHeight2d"], out uint tmpDesktopHeight2d) ? tmpDesktopHeight2d : 2160,
                    DesktopRefreshRate2d = UInt32.TryParse(data["TvProfile"]["desktopRefreshRate2d"], out uint tmpDesktopRefreshRate2d) ? tmpDesktopRefreshRate2d : 60,
                    OverrideDesktopRes3d = Int32.TryParse(data["TvProfile"]["overrideDesktopRes3d"], out int tmpOverrideDesktopRes3d) ? tmpOverrideDesktopRes3d : 0,
                    DesktopWidth3d = UInt32.TryParse(data["TvProfile"]["desktopWidth3d"], out uint tmpDesktopWidth3d) ? tmpDesktopWidth3d : 3840,
                    DesktopHeight3d = UInt32.TryParse(data["TvProfile"]["desktopHeight3d"], out uint tmpDesktopHeight3d) ? tmpDesktopHeight3d : 2160,
                    DesktopRefreshRate3d = UInt32.TryParse(data["TvProfile"]["desktopRefreshRate3d"], out uint tmpDesktopRefreshRate3d) ? tmpDesktopRefreshRate3d : 60
                };

                fixProfile.TvProfile = tvProfile;
            }
            else
            {
                fixProfile.TvProfile = new IndividualDisplayProfile(DisplayType.Tv);
            }
        }

        private void readFixDescriptionFromTxt(FixProfile fixProfile)
        {
        }

        /// <summary>
        /// Loads two optional text files from the profile folder as whole strings. A missing file
        /// leaves the corresponding property unchanged rather than clearing it, so an older value
        /// survives a reload.
        /// </summary>
        private void readModifyGameIniFiles(FixProfile fixProfile)
        {
            string modifyFilePath = Path.Combine(fixProfile.FixProfilePath, "modify_values.ini");
            string defaultFilePath = Path.Combine(fixProfile.FixProfilePath, "default_values.ini");
            if (File.Exists(modifyFilePath))
            {
                fixProfile.ModifyValuesForGameIni = File.ReadAllText(modifyFilePath);
            }
            if (File.Exists(defaultFilePath))
            {
                fixProfile.DefaultValuesForGameIni = File.ReadAllText(defaultFilePath);
            }
        }

        /// <summary>
        /// Splits one configuration instruction into a key and a value by trying separators in a
        /// fixed order: a colon (regex mode only), then '=', then spaces, then tabs. The first rule
        /// that yields exactly two parts wins, and null means no rule applied. The instruction must
        /// not be null, because Trim is called on it unconditionally.
        /// </summary>
        public KeyValueData ParseToKeyValuePair(string instruction, bool isRegex = false)
        {
            instruction = instruction.Trim();
            string[] parts = null;
            if (isRegex)
            {
                // Potential path - handling windows drive letter:
                var regexLastSeparatorIndex = instruction.LastIndexOf(":", StringComparison.OrdinalIgnoreCase);
                // The last colon is used so that a drive letter colon stays in the key. For
                // "C:\Games\cfg.ini : 5" the key is "C:\Games\cfg.ini" and the value "5". A value
                // that itself contains a colon would be split at that colon instead. Without any
                // colon, parsing continues with '='.
                if ( regexLastSeparatorIndex != -1 )
                {
                    string key = instruction.Substring(0, regexLastSeparatorIndex).Trim();
                    string value = instruction.Substring(regexLastSeparatorIndex+1).Trim();
                    return new KeyValueData(key, value);
                }
            }
            // Default separator
            parts = instruction.Split('=');
            // Exactly two parts are required, so "a=b=c" gives three parts and falls through to
            // the space and tab rules rather than being split at the first '='.
            if (parts.Length == 2)
            {
                // An instruction like "=5" returns null immediately, without trying the space or
                // tab rules.
                if (String.IsNullOrWhiteSpace(parts[0]))
                {
                    // Not a valid part of a configuration
                    return null;
                }
                return new KeyValueData(parts[0].Trim(), parts[1].Trim());
            }
            // Custom definition within the instruction string
            const string customSeparatorDefinitionPattern = "((?!=).)+( )+((?!=).)+";
            // The unanchored pattern succeeds whenever the string contains a run of non-'='
            // characters, one or more spaces, and another non-'=' run. This is true of almost any
            // text with an inner space, so the real check is the two-token split below.
            Regex customSeparatorDefinitionRegex = new Regex(customSeparatorDefinitionPattern, RegexOptions.IgnoreCase);
            if (customSeparatorDefinitionRegex.Match(instruction).Success)
            {
                // Empty entries are removed, so "width    1920" with several spaces gives key
                // "width" and value "1920", while "a b c" gives three parts and falls through to
                // the tab rule.
                parts = instruction.Split(new char[]{' '}, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 2)
                {
                    return new KeyValueData(parts[0].Trim(), parts[1].Trim());
                }
            }
            // Custom definition with Tab seperation:
            parts = instruction.Split(new char[]{'\t'}, StringSplitOptions.RemoveEmptyEntries);
            // A tab-separated line such as "key<TAB>value" reaches this rule only if the space
            // rule did not already produce two parts.
            if (parts.Length == 2)
            {
                return new KeyValueData(parts[0].Trim(), parts[1].Trim());
            }
            // Null signals that the line is not a usable key/value instruction; callers must check
            // for it.
            return null;
        }

        /// <summary>
        /// Expands the file-name placeholder in the last path segment by turning the escaped file
        /// name into a regex and taking the first file in the directory whose name matches. If no
        /// placeholder is present, no file matches, or any step throws, the input path is returned
        /// unchanged.
        /// </summary>
        public string resolveFileNamePlaceHolderInPath(string gameIniPath)
        {
            try
            {
                string regexPattern = "";
                // Path.GetDirectoryName and Path.GetFileName run before the empty check, so on
                // inputs they reject the catch block below returns the input.
                string dirPath = Path.GetDirectoryName(gameIniPath);
                string fileName = Path.GetFileName(gameIniPath);
                if (String.IsNullOrEmpty(gameIniPath))
                {
                    // No game ini path to resolve (this is possible if no path was given due to the option "Ini file provided">no<")
                    return gameIniPath;
                }
                if (fileName.IndexOf(GameConfigConstants.fileNamePlaceHolder, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    // The file name is escaped first so its literal dots and other regex
                    // characters match themselves, then the placeholder becomes ".*". A name made
                    // of a prefix, the placeholder and ".ini" thus matches any file that has the
                    // prefix, any characters, and then ".ini".
                    regexPattern = escapeRegexInstruction(fileName)
                        .Replace(GameConfigConstants.fileNamePlaceHolder, @".*");
                    System.Console.WriteLine("regex: " + regexPattern);
                }
                else
                {
                    // No fileName placeholder - return original path
                    return gameIniPath;
                }
                // Parse available files by using the regex pattern
                DirectoryInfo fileNameDir = new DirectoryInfo(dirPath);

                // Throws DirectoryNotFoundException if the directory does not exist, which the
                // catch turns into returning the input. The first match wins, in the order
                // GetFiles returns, and that order is not guaranteed to be sorted.
                foreach (var file in fileNameDir.GetFiles())
                {
                    // Regex.Match is not anchored, so the pattern may match anywhere inside the
                    // file name, not only across the whole name.
                    if (Regex.Match(file.Name, regexPattern, RegexOptions.IgnoreCase).Success)
                    {
                        System.Console.WriteLine("Filename resolved: " + file.FullName);
                        return file.FullName;
                    }
                }
                return gameIniPath;
            }
            catch
            {
                // Any failure, including invalid regex syntax produced from the file name, yields
                // the unresolved path, and callers cannot tell it apart from a path that had no
                // placeholder.
                return gameIniPath;
            }
        }

        /// <summary>
        /// Resolves a directory-level placeholder in a game ini path. It searches each immediate
        /// subdirectory of the part before the placeholder for the remainder of the path, then the
        /// parent folder itself. A directory placeholder takes precedence over regex tags. Paths
        /// with neither are passed straight to the file-name resolver.
        /// </summary>
        public string resolvePlaceHolderInPath(string gameIniPath)
        {
            System.Console.WriteLine("resolvePlaceHolderInPath");
            string regexPattern = "";
            try
            {
                if (!String.IsNullOrEmpty(gameIniPath))
                {
                    string pathBeforePlaceHolder = "";
                    string pathBehindPlaceHolder = "";
                    // Only the first occurrence of the placeholder and of each regex tag is
                    // located; later occurrences remain in the remainder as literal text.
                    int pathPlaceHolderIndex = gameIniPath.IndexOf(GameConfigConstants.PathPlaceHolder);
                    int regexStartIndex = gameIniPath.IndexOf(GameConfigConstants.RegexStartTag);
                    int regexEndIndex = gameIniPath.IndexOf(GameConfigConstants.RegexEndTag);
                    if (pathPlaceHolderIndex >= 0)
                    {
                        pathBeforePlaceHolder = gameIniPath.Substring(0, pathPlaceHolderIndex);
                        // The extra + 1 drops the one character after the placeholder, normally
                        // the directory separator. This matters because Path.Combine would treat a
                        // remainder starting with a separator as rooted and discard the
                        // subdirectory. A placeholder at the very end makes Substring throw, and
                        // the catch returns the input.
                        pathBehindPlaceHolder = gameIniPath.Substring(pathPlaceHolderIndex + GameConfigConstants.PathPlaceHolder.Length + 1);
                    }
                    else if (regexStartIndex >= 0 && regexEndIndex >= 0)
                    {
                        // With regex tags, the text between them becomes a directory-name filter,
                        // and the remainder starts one character after the end tag, for the same
                        // separator reason as above.
                        pathBeforePlaceHolder = gameIniPath.Substring(0, regexStartIndex);
                        pathBehindPlaceHolder = gameIniPath.Substring(regexEndIndex + GameConfigConstants.RegexEndTag.Length + 1);
                        regexPattern = getRegexContent(gameIniPath);
                    }
                    else
                    {
                        // Without a directory placeholder or a complete pair of regex tags, only
                        // file-name placeholders can remain, so resolution is delegated entirely.
                        return resolveFileNamePlaceHolderInPath(gameIniPath);
                    }
                    // Diagnostic console output only; it does not affect the result.
                    System.Console.WriteLine("pathBeforePlaceHolder: " + pathBeforePlaceHolder);
                    System.Console.WriteLine("pathBehindPlaceHolder: " + pathBehindPlaceHolder);
                    // Check game root path
                    if (Directory.Exists(pathBeforePlaceHolder))
                    {
                        // Scan game root path
                        foreach (var subDir in Directory.GetDirectories(pathBeforePlaceHolder))
                        {
                            // Parse regex path option
                            if (!String.IsNullOrEmpty(regexPattern))
                            {
                                // With a regex present, subdirectories whose name does not match
                                // it are skipped. Without one, every immediate subdirectory is a
                                // candidate.
                                DirectoryInfo dirInfo = new DirectoryInfo(subDir);
                                if (!Regex.Match(dirInfo.Name, regexPattern, RegexOptions.IgnoreCase).Success)
                                {
                                    System.Console.WriteLine("directory: " + dirInfo.Name);
                                    System.Console.WriteLine("regex: " + regexPattern);
                                    continue;
                                }
                            }
                            // Parse fileName
                            string pathCandidate = Path.Combine(subDir, pathBehindPlaceHolder);
                            // Each candidate goes through file-name placeholder expansion before
                            // the existence check, so both placeholder kinds can appear in one
                            // path. The first existing file in GetDirectories order is returned.
                            if (File.Exists(resolveFileNamePlaceHolderInPath(pathCandidate)))
                            {
                                System.Console.WriteLine("Resolved placeholder path: " + pathCandidate);
                                return resolveFileNamePlaceHolderInPath(pathCandidate);
                            }
                        }

                        // Maybe the game ini path is directly located in the game root folder?
                        string gameIniPathCandidateInRootFolder = resolveFileNamePlaceHolderInPath(Path.Combine(pathBeforePlaceHolder, pathBehindPlaceHolder));
                        // Reached when no subdirectory produced an existing file. It covers the
                        // case where the remainder sits directly under the folder before the
                        // placeholder, with the file-name placeholder still expanded.
                        if (File.Exists(gameIniPathCandidateInRootFolder))
                        {
                            return gameIniPathCandidateInRootFolder;
                        }
                    }

                    // Also returned when the folder before the placeholder does not exist, so an
                    // unresolved path keeps its placeholder text.
                    return gameIniPath;
                }
                return gameIniPath;
            }
            catch
            {
                // Exceptions such as access denied while listing directories or an invalid regex
                // pattern end the search and return the original path.
                return gameIniPath;
            }
        }
    }
}
