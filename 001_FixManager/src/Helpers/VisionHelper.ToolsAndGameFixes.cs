/*
 * Game- and tool-specific launch helpers for a fix profile: starting a companion tool process,
 * toggling a TM sign on a game folder between 2D and other play modes, detecting and installing
 * the Minecraft fix, and reading and writing convergence and stereo separation values in ini
 * files. Most methods read and update a FixProfile in place and refresh the main window through
 * the shared myWindow reference, so that window must already exist. Errors are mostly caught,
 * passed to LogError and turned into a false or default result, sometimes after an error dialog.
 * The static collections and paths at the top are shared by the whole partial class.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using IniParser;
using IniParser.Model;
using FixManager.Model;

namespace FixManager.Helpers
{
    public partial class VisionHelper
    {
        /// <summary>
        /// Shared list of loaded fix profiles; ObservableCollection raises change notifications
        /// when profiles are added or removed.
        /// </summary>
        public static ObservableCollection<FixProfile> FixProfiles = new ObservableCollection<FixProfile>();

        /// <summary>
        /// These Steam and overlay locations start as empty strings or an empty list rather than
        /// null, so callers can test them with String.IsNullOrEmpty or Count before they are
        /// filled.
        /// </summary>
        public static string SteamDirectory = String.Empty;
        public static string SteamExecutablePath = String.Empty;
        public static List<string> SteamLibraryPaths = new List<string> { };
        public static string EpicStoreOverlayPath = String.Empty;
        /// <summary>
        /// The member order fixes the underlying integer values 0 to 5, so reordering changes any
        /// number stored or compared elsewhere.
        /// </summary>
        public enum PathType
        {
            AbsolutePath,
            GamePath,
            Invalid,
            RegistryPath,
            SteamPath,
            UserProfilePath
        };
        /// <summary>
        /// These paths resolve against the process's current directory at the moment the class is
        /// first initialised, not against the executable's folder, so a different working directory
        /// at startup puts the logs elsewhere.
        /// </summary>
        public static string logFilePath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "log.txt");
        public static string logSteamApiFilePath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "log_SteamDB.txt");
        public static string errorLogFilePath = System.IO.Path.Combine(Directory.GetCurrentDirectory(), "error_log.txt");
        public static bool createNewErrorLogFile = true;
        /// <summary>
        /// Each list holds the file names, with their _disabled counterparts, for one wrapper kind;
        /// the lists overlap (d3d10.dll and d3d11.dll are in both HelixmodDlls and MigotoDlls), so
        /// a single file name does not settle the wrapper kind on its own.
        /// </summary>
        public static List<string> HelixmodDlls = new List<string>() { "d3d9.dll", "d3d9_disabled.dll", "helixmod.dll", "helixmod_disabled.dll",
                                                             "visiond3d9.dll", "visiond3d9_disabled.dll", "d3d10.dll", "d3d10_disabled.dll", "d3d11.dll", "d3d11_disabled.dll" };
        public static List<string> MigotoDlls = new List<string>() { "d3d10.dll", "d3d10_disabled.dll" , "d3d11.dll", "d3d11_disabled.dll",
                                                            "visiond3d11.dll", "visiond3d11_disabled.dll" };
        /// <summary>
        /// Its only entry, d3d11.dll, also appears in both lists above.
        /// </summary>
        public static List<string> Geo11Dlls = new List<string>() { "d3d11.dll" };
        public static List<string> openGlDlls = new List<string>() { "opengl32.dll", "opengl32_disabled.dll" };
        public static List<string> vulkanDlls = new List<string>() { "Vk3DVision.exe" };



        /// <summary>
        /// Starts the profile's tool and tells the caller whether to go on: true when it was
        /// started, is already running, or is HeliXmodLauncher in 2D mode; false when no tool file
        /// is found, the launcher to pass is missing, or anything throws.
        /// </summary>
        public async Task<bool> startTool(FixProfile fixProfile, PlayMode mode)
        {
            try
            {
                // ToolExe is tried as given (absolute, or relative to the current directory) and
                // ToolExePath is the fallback.
                string exePath = fixProfile.ToolExe;

                if (!File.Exists(fixProfile.ToolExe))
                {
                    exePath = fixProfile.ToolExePath;
                }

                if (File.Exists(exePath))
                {
                    // Check if process is already running
                    if(myWindow.isProcessAlreadyRunning(Path.GetFileNameWithoutExtension(exePath)))
                    {
                        // An already running tool counts as success and no second instance is
                        // started.
                        return true;
                    }
                    // HeliXmod Launcher doesn't need to be started when 2D mode is used
                    if (string.Equals(fixProfile.ToolExe, "HeliXmodLauncher.exe", StringComparison.OrdinalIgnoreCase) && mode == PlayMode.Normal2D)
                    {
                        return true;
                    }
                    Console.WriteLine("Start tool: " + exePath);

                    Process proc = new Process();
                    proc.StartInfo.FileName = exePath;
                    // UseShellExecute must be true for the runas verb set below, and it also lets
                    // non-exe files open with their associated program.
                    proc.StartInfo.UseShellExecute = true;

                    // Pass game launcher .exe as argument to the tool if it is specified in the Game.ini file
                    if (fixProfile.PassGameExeToTool && fixProfile.GameStartMethod != 2)
                    {
                        // The launcher path is wrapped in quotes so a path with spaces stays one
                        // argument; if that file is missing the tool is not started at all.
                        if (File.Exists(fixProfile.GameLauncherPath))
                        {
                            proc.StartInfo.Arguments = "\"" + fixProfile.GameLauncherPath + "\"";
                            Console.WriteLine("Arguments: " + "\"" + fixProfile.GameLauncherPath + "\"");
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // If the game has to be started by arguments, get the correct arguments based on the current settings and pass them to the proceess
                    else if(fixProfile.GameStartMethod == 2 && !String.IsNullOrEmpty(fixProfile.GameLauncherArguments))
                    {
                        // The arguments are expanded against the display profile picked by the
                        // ActiveDisplayProfile setting and the play mode; an empty result leaves
                        // the tool without arguments.
                        DisplayProfile currentDisplayProfile = DisplayProfiles.getDisplayProfiles(fixProfile)[Properties.Settings.Default.ActiveDisplayProfile];
                        string launchArguments = ReplaceResolutionConstant(fixProfile.GameLauncherArguments, currentDisplayProfile, mode);
                        Console.WriteLine("launchArguments: " + launchArguments);
                        if(!String.IsNullOrEmpty(launchArguments))
                        {
                            proc.StartInfo.Arguments = launchArguments;
                        }
                    }
                    // The tool runs from its own folder, so relative paths it uses resolve there.
                    proc.StartInfo.WorkingDirectory = Path.GetDirectoryName(exePath);
                    // Only start .exe files as Administrator (for example, .ahk files requires additional handling)
                    if (Path.GetExtension(exePath).ToLower() == ".exe")
                    {
                        // runas asks Windows for elevation; if the user declines, Start throws and
                        // the catch returns false.
                        proc.StartInfo.Verb = "runas";
                    }
                    myWindow.ReplaceTextInExeFile(fixProfile);
                    Console.WriteLine("Start Game with Tool Exe: " + exePath);
                    proc.Start();

                    // The caller's next step runs at least one second after the tool was started.
                    await Task.Delay(1000);

                    if (fixProfile.WaitForToolExit)
                    {
                        Console.WriteLine("Wait for exit");
                        // WaitForExit is synchronous, so the thread running this method is held
                        // until the tool process ends.
                        proc.WaitForExit();
                    }
                    // Dispose only releases this Process object; the tool keeps running when
                    // WaitForToolExit is false.
                    proc.Dispose();

                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                LogError(e);
                return false;
            }
        }

        /// <summary>
        /// The tool starts the game itself with start method 2 or when the game exe is passed to it; HeliXmodLauncher is not started in 2D
        /// </summary>
        public static bool isGameStartedByTool(FixProfile fixProfile, PlayMode mode)
        {
            // No tool, or HeliXmodLauncher in 2D (which startTool also skips), means the game has
            // to be started directly, matching the early returns in startTool.
            if (string.IsNullOrEmpty(fixProfile.ToolExe) || (string.Equals(fixProfile.ToolExe, "HeliXmodLauncher.exe", StringComparison.OrdinalIgnoreCase) && mode == PlayMode.Normal2D))
            {
                return false;
            }
            return fixProfile.GameStartMethod == 2 || fixProfile.PassGameExeToTool;
        }

        /// <summary>
        /// Keeps the game folder name in step with the play mode: 2D appends a trailing TM sign,
        /// other modes remove it; after a rename the profile paths, detected executables and window
        /// labels are refreshed and a running Steam client is closed. Returns true also when no
        /// rename was needed, and false after showing an error dialog.
        /// </summary>
        public bool renameHitmanFolder(FixProfile fixProfile, PlayMode mode)
        {
            try
            {
                // Add Trademark symbol to Hitman game folder
                if (mode == PlayMode.Normal2D)
                {
                    // IndexOf < 0 means no TM sign anywhere, so the sign is added only once, e.g.
                    // a root ending in Game becomes Game™.
                    if (fixProfile.GameRootPath.IndexOf("™") < 0)
                    {
                        Console.WriteLine("Add TM symbol to Hitman game folder");
                        string currentGameRootPath = fixProfile.GameRootPath;
                        string newGameRootPath = fixProfile.GameRootPath + "™";
                        // If Directory.Move throws (target exists, files in use), the catch runs
                        // before the profile's paths are touched, so they still match the old
                        // folder name.
                        Directory.Move(currentGameRootPath, newGameRootPath);
                        fixProfile.GameRootPath = newGameRootPath;
                        if (!String.IsNullOrEmpty(fixProfile.GameRootPath) && !String.IsNullOrEmpty(fixProfile.RelFixInstallPath))
                        {
                            // Only FixInstallPath is rebuilt from the new root here; the
                            // executables are then detected again inside the renamed folder.
                            fixProfile.FixInstallPath = Path.Combine(fixProfile.GameRootPath, fixProfile.RelFixInstallPath);
                        }
                        detectGameExeInGameDirectory(fixProfile);
                        detectAdditionalExeInGameDirectory(fixProfile);
                        myWindow.label_FixPath.Content = fixProfile.FixInstallPath;
                        myWindow.setPlayButtonToolTipAndVisibility(fixProfile);
                        // Quit Steam client
                        if (myWindow.isSteamVersion(fixProfile.FixInstallPath))
                        {
                            // Only the first process named Steam is killed, and the method waits
                            // for it to exit before going on.
                            var processes = Process.GetProcessesByName("Steam");
                            if (processes.Length > 0)
                            {
                                processes[0].Kill();
                                processes[0].WaitForExit();
                            }
                        }
                    }
                }
                // Remove Trademark symbol from Hitman folder
                else
                {
                    Console.WriteLine("Remove TM symbol from Hitman game folder");
                    // IndexOf > 0 needs the sign after the first character, which any rooted path
                    // satisfies.
                    if (fixProfile.GameRootPath.IndexOf("™") > 0)
                    {
                        string currentGameRootPath = fixProfile.GameRootPath;
                        // Replace removes every TM sign in the path, not only a trailing one.
                        string newGameRootPath = fixProfile.GameRootPath.Replace("™", string.Empty);
                        Directory.Move(currentGameRootPath, newGameRootPath);
                        fixProfile.GameRootPath = newGameRootPath;
                        fixProfile.FixInstallPath = fixProfile.FixInstallPath.Replace("™", string.Empty);
                        fixProfile.GameLauncherPath = fixProfile.GameLauncherPath.Replace("™", string.Empty);
                        detectGameExeInGameDirectory(fixProfile);
                        detectAdditionalExeInGameDirectory(fixProfile);
                        myWindow.label_FixPath.Content = fixProfile.FixInstallPath;
                        myWindow.setPlayButtonToolTipAndVisibility(fixProfile);
                        // Quit Steam client
                        if (myWindow.isSteamVersion(fixProfile.FixInstallPath))
                        {
                            var processes = Process.GetProcessesByName("Steam");
                            if (processes.Length > 0)
                            {
                                processes[0].Kill();
                                processes[0].WaitForExit();
                            }
                        }
                    }
                }
                // Also reached when the folder already had the expected name, so true does not
                // mean a rename happened.
                return true;
            }
            catch (Exception e)
            {
                LogError(e);
                // The message is looked up by resource key on the main window.
                var dialog = new CustomDialog((string)myWindow.FindResource("ErrorRenamingHitmanFolder"), DialogButtons.OK);
                dialog.ShowDialog();
                return false;
            }
        }

        /// <summary>
        /// Fills in root path, installed flag, fix install path and launcher path, each only when
        /// its source exists; only GameInstalled is ever set to a negative value, so earlier values
        /// of the other fields survive a failed lookup.
        /// </summary>
        public void detectMinecraftGame(FixProfile fixProfile)
        {
            // Get path to Minecraft launcher (if not already set in the fix config file)
            if (String.IsNullOrEmpty(fixProfile.GameRootPath))
            {
                // The default is the .minecraft folder under the roaming application data folder.
                string defaultPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".minecraft");
                if (Directory.Exists(defaultPath))
                {
                    fixProfile.GameRootPath = defaultPath;
                }
            }

            // Check if game directory exists
            if (Directory.Exists(fixProfile.GameRootPath))
            {
                fixProfile.GameInstalled = true;
            }
            else
            {
                fixProfile.GameInstalled = false;
            }

            // Set the install path of the fix to the registry entry we got earlier
            if (Directory.Exists(javaPath) && fixProfile.GameInstalled)
            {
                // The fix install path is set to javaPath rather than to a folder inside the game
                // root.
                fixProfile.FixInstallPath = javaPath;
            }

            if(!String.IsNullOrEmpty(fixProfile.GameRootPath))
            {
                // The configured launcher under RelFixInstallPath wins and launcher.jar in the
                // root is the fallback; Path.Combine throws if RelFixInstallPath or
                // GameLauncherExe is null, and nothing here catches it.
                string fullGameLauncherPath = Path.Combine(fixProfile.GameRootPath, fixProfile.RelFixInstallPath, fixProfile.GameLauncherExe);
                string fullNewLauncherPath = Path.Combine(fixProfile.GameRootPath, "launcher.jar");
                if (File.Exists(fullGameLauncherPath))
                {
                    fixProfile.GameLauncherPath = fullGameLauncherPath;
                }
                else if (File.Exists(fullNewLauncherPath))
                {
                    fixProfile.GameLauncherPath = fullNewLauncherPath;
                }
            }
        }

        public bool IsOptifineInstalled(FixProfile fixProfile)
        {
            // Detection is by folder presence only; a null GameRootPath makes Path.Combine throw.
            if (Directory.Exists(Path.Combine(fixProfile.GameRootPath, "libraries\\optifine\\OptiFine")))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool isShaderPackInstalled(FixProfile fixProfile)
        {
            // Only this one zip file name in the game root counts; any other shader pack is not
            // detected.
            if (File.Exists(Path.Combine(fixProfile.GameRootPath, "Demo Shaders.zip")))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool isJavaDetected(FixProfile fixProfile)
        {
            // Both conditions are needed: the folder must exist and its full path must contain
            // "java" in any letter case, so a path containing \Java\jre passes while one with no
            // such word fails.
            if (Directory.Exists(javaPath) && Regex.Match(javaPath, @"Java", RegexOptions.IgnoreCase).Success)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Checks prerequisites in order (Java, then the OptiFine folder, then the bitness of
        /// javaw.exe), offers a download page for the first two, then copies shaderpacks into the
        /// game root. sourcePath is ref so the caller continues with the architecture subfolder
        /// appended; on every early return it is left unchanged.
        /// </summary>
        public bool installMinecraftFix(FixProfile fixProfile, ref string sourcePath)
        {
            try
            {
                if (!isJavaDetected(fixProfile))
                {
                    var dialog = new CustomDialog((string)myWindow.FindResource("ErrorJavaNotDetected"), DialogButtons.YesNo);
                    var result = dialog.ShowDialog();
                    if (result == true)
                    {
                        // Answering yes only opens the download page in the default browser; the
                        // install still reports false.
                        Process.Start(new ProcessStartInfo("https://java.com/de/download/") { UseShellExecute = true });
                    }
                    return false;
                }

                if (!IsOptifineInstalled(fixProfile))
                {
                    var dialog = new CustomDialog((string)myWindow.FindResource("ErrorOptifineNotDetected"), DialogButtons.YesNo);
                    var result = dialog.ShowDialog();
                    if (result == true)
                    {
                        Process.Start(new ProcessStartInfo("http://optifine.net/downloads") { UseShellExecute = true });
                    }
                    return false;
                }

                // Detect x86/x64 depending on bit version of Java
                FileArchitecture fileArchitecture = getFileArchitecture(Path.Combine(javaPath, "javaw.exe"));
                // Example: a 32-bit javaw.exe turns a sourcePath of Fix into Fix\x86; any
                // architecture other than x32 or x64 stops with an error dialog.
                if (fileArchitecture == FileArchitecture.x32)
                {
                    sourcePath = Path.Combine(sourcePath, "x86");
                }
                else if (fileArchitecture == FileArchitecture.x64)
                {
                    sourcePath = Path.Combine(sourcePath, "x64");
                }
                else
                {
                    var dialog = new CustomDialog((string)myWindow.FindResource("ErrorDetectingBitVersion"), DialogButtons.OK);
                    dialog.ShowDialog();
                    return false;
                }
                string srcShaderPath = Path.Combine(sourcePath, "shaderpacks");
                // A missing shaderpacks source folder is not an error; the method still returns
                // true.
                if (Directory.Exists(srcShaderPath))
                {
                    Update.ProgramUpdate.DirectoryCopy(srcShaderPath, Path.Combine(fixProfile.GameRootPath, "shaderpacks"), true, "", "");
                }
                return true;
            }
            catch (Exception e)
            {
                LogError(e);
                var dialog = new CustomDialog((string)myWindow.FindResource("ErrorInstallingMinecraftFix"), DialogButtons.OK);
                dialog.ShowDialog();
                return false;
            }

        }

        // Get correct subfolder of installed Fix depending on render technique and the Bit version of the game
        public string getCorrectWrapperName(RenderApi renderApi, FileArchitecture fileArchitecture)
        {
            // The architecture enum name is appended as text, e.g. DirectX11 with x64 gives
            // "3dmigoto_x64"; any other render API returns null, which callers have to handle.
            if (renderApi == RenderApi.DirectX9)
            {
                return "helixMod_" + fileArchitecture;
            }
            else if (renderApi == RenderApi.DirectX11)
            {
                return "3dmigoto_" + fileArchitecture;
            }
            else if (renderApi == RenderApi.OpenGL)
            {
                return "openGL_" + fileArchitecture;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns the text between the first &lt;Regex&gt; and the last &lt;/Regex&gt; on a single
        /// line (greedy .*, which does not cross newlines, matched case-insensitively), or null
        /// when no such pair exists.
        /// </summary>
        public string getRegexContent(string path)
        {
            Match result = Regex.Match(path, GameConfigConstants.RegexStartTag + ".*" + GameConfigConstants.RegexEndTag, RegexOptions.IgnoreCase);
            if (result.Success)
            {
                // 7 and 8 are the tag lengths; e.g. "<Regex>abc</Regex>" has length 18, so
                // Substring(7, 18 - 15) gives "abc".
                return result.Value.Substring(7, result.Value.Length - (7 + 8));
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Writes forceCm to the General section of info.ini in the profile folder and returns the
        /// state now in effect: the requested one on success, its opposite when reading or writing
        /// fails. ForceCm on the profile changes only after the write succeeded; the value is
        /// stored as True or False.
        /// </summary>
        public bool SaveCmStateToFixProfileFile(bool state, FixProfile fixProfile)
        {
            var fileIniData = new FileIniDataParser();
            string filePath = System.IO.Path.Combine(fixProfile.FixProfilePath, "info.ini");
            try
            {
                IniData parsedData = fileIniData.ReadFile(filePath);
                parsedData["General"]["forceCm"] = state.ToString();
                fileIniData.WriteFile(filePath, parsedData);
                fixProfile.ForceCm = state;
                return state;
            }
            catch (Exception e)
            {
                LogError(e);
                // If error occured, do not change current state -> return !state
                return !state;
            }
        }

        /// <summary>
        /// Plain line scan without the ini parser: the first line that starts with the key and
        /// splits on spaces into exactly two parts yields its trimmed second part, e.g.
        /// "r_quality_level 2" gives "2". Lines such as "key = value" split into more parts and are
        /// skipped, a longer key with the same prefix also matches, and a missing file or no match
        /// gives null.
        /// </summary>
        public string GetValueFromIniKey(string iniKey, string iniFilePath)
        {
            if (File.Exists(iniFilePath))
            {
                string[] iniContent = File.ReadAllLines(iniFilePath);
                foreach (string line in iniContent)
                {
                    if (line.StartsWith(iniKey))
                    {
                        string[] splittedLine = line.Split(' ');
                        if(splittedLine.Length == 2)
                        {
                            return splittedLine[1].Trim();
                        }
                    }
                }
            }
            return null;
        }

        public void AdjustMetroExodusFix(FixProfile fixProfile)
        {
            try
            {
                // Only the profile whose CleanedGameTitle is metroexodus and whose fix is
                // installed is changed; it copies the game's render quality into the fix's ini.
                if (fixProfile.CleanedGameTitle == "metroexodus" && fixProfile.FixInstalled)
                {
                    string fullGameIniPath = getAbsolutePathToConfigFile(fixProfile.RelGameIniPath, fixProfile, fixProfile.CreateOptionConfigFile01);
                    string renderQualityValue = GetValueFromIniKey("r_quality_level", fullGameIniPath);
                    int renderQualityIntValue = 0;
                    if (Int32.TryParse(renderQualityValue, out renderQualityIntValue))
                    {
                        if (fixProfile.ActiveIniPaths.Count > 0)
                        {
                            // Only the last entry of ActiveIniPaths is edited.
                            string iniPath = fixProfile.ActiveIniPaths[fixProfile.ActiveIniPaths.Count - 1];
                            FileIniDataParser fileIniData = new FileIniDataParser();
                            IniData parsedData = fileIniData.ReadFile(iniPath);
                            // x30 is set to quality plus one, e.g. r_quality_level 2 gives x30 =
                            // 3; a missing or non-numeric value leaves the ini untouched.
                            parsedData["Constants"]["x30"] = (renderQualityIntValue + 1).ToString();
                            fileIniData.WriteFile(iniPath, parsedData);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        /// <summary>
        /// Returns 0 when there is no active ini, no Profile section or StereoConvergence entry, or
        /// any read or parse error.
        /// </summary>
        public static float GetConvergenceValueOf3dmigotoConfig(FixProfile fixProfile)
        {
            try
            {
                // Read the first .ini file (d3dx.ini or d3dx_user.ini)
                string iniFilePath = fixProfile.ActiveIniPaths.FirstOrDefault();
                if (iniFilePath != null)
                {
                    var iniParser = new FileIniDataParser();
                    IniData data = iniParser.ReadFile(iniFilePath);
                    if (data["Profile"] != null && !String.IsNullOrEmpty(data["Profile"]["StereoConvergence"]))
                    {
                        // NumberStyles.Any with the invariant culture reads a dot as the decimal
                        // point, so "0.5" is 0.5 on any system locale, while "1,5" becomes 15
                        // because the comma counts as a thousands separator.
                        return float.Parse(data["Profile"]["StereoConvergence"], NumberStyles.Any, CultureInfo.InvariantCulture);
                    }

                }
                return 0.0f;
            }
            catch (Exception e)
            {
                LogError(e);
                return 0.0f;
            }
        }

        /// <summary>
        /// Writes to every active ini that has a Profile section, whereas the reader above looks
        /// only at the first; an exception stops the loop, leaving files before the failing one
        /// already updated.
        /// </summary>
        public static void WriteConvergenceValueTo3dmigotoConfig(float convergence, FixProfile fixProfile)
        {
            try
            {
                var fileIniData = new FileIniDataParser();
                foreach (string iniFilePath in fixProfile.ActiveIniPaths)
                {
                    IniData parsedData = fileIniData.ReadFile(iniFilePath);
                    if ((parsedData["Profile"] != null))
                    {
                        // This only works for 3dmigoto based fixes right now!
                        parsedData["Profile"]["StereoConvergence"] = convergence.ToString("0.##########", CultureInfo.InvariantCulture);
                        fileIniData.WriteFile(iniFilePath, parsedData);
                    }
                }
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }

        /// <summary>
        /// Stores the current convergence and stereo separation in stereo_settings.ini in the
        /// profile folder, under a section per display profile, so each display profile keeps its
        /// own pair; other sections survive when the file already exists.
        /// </summary>
        public static void SaveCustomStereoSettingsToFile(FixProfile fixProfile)
        {
            try
            {
                // Only save changed values to file. If file does not exist -> create it
                string fileName = Path.Combine(fixProfile.FixProfilePath, "stereo_settings.ini");
                

                // Get current convergence and stereo separation VALUES!
                float? currentConvergence = DriverSettingsHelper.GetCurrentIngameConvergence(fixProfile);
                // The raw registry value is saved as decimal text and read back with
                // UInt32.TryParse on restore.
                UInt32 currentStereoSeparation = StereoHelper.GetStereo3dRegistryEntry("StereoSeparation");

                var fileIniData = new FileIniDataParser();
                if (File.Exists(fileName))
                {
                    // Get current values and adjust them
                    IniData parsedData = fileIniData.ReadFile(fileName);
                    // The section name is the enum member name, e.g. DisplayProfileType.VR gives
                    // "VR", so renaming enum members orphans saved sections.
                    string profileSection = fixProfile.LastSelectedDisplayProfile.ToString();
                    if ((parsedData[profileSection] == null))
                    {
                        parsedData.Sections.AddSection(profileSection);
                    }
                    parsedData[profileSection]["stereoSeparation"] = currentStereoSeparation.ToString();
                    if (currentConvergence.HasValue)
                    {
                        parsedData[profileSection]["convergence"] = currentConvergence.Value.ToString("0.##########", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // A missing convergence is saved as "0", which
                        // RestoreSavedCustomStereoSettings treats the same as nothing saved.
                        parsedData[profileSection]["convergence"] = "0";
                    }
                    fileIniData.WriteFile(fileName, parsedData);
                }
                else
                {
                    // Create file and write values to it
                    IniData parsedData = new IniParser.Model.IniData();
                    string profileSection = fixProfile.LastSelectedDisplayProfile.ToString();
                    parsedData.Sections.AddSection(profileSection);
                    parsedData[profileSection]["stereoSeparation"] = currentStereoSeparation.ToString();
                    if (currentConvergence.HasValue)
                    {
                        parsedData[profileSection]["convergence"] = currentConvergence.Value.ToString("0.##########", CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        parsedData[profileSection]["convergence"] = "0";
                    }
                    fileIniData.WriteFile(fileName, parsedData);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Something went wrong when saving stereo separation / convergence to file");
                LogError(e);
            }
            
        }

        /// <summary>
        /// Reverse of SaveCustomStereoSettingsToFile: reads the pair saved for the last selected
        /// display profile and applies positive values; zero or missing values fall back to VR
        /// defaults or leave the current settings as they are.
        /// </summary>
        public static void RestoreSavedCustomStereoSettings(FixProfile fixProfile, PlayMode mode)
        {
            try
            {
                // Read saved stereo separation and convergence values from file and set values in Nvidia driver
                UInt32 loadedStereoSeparation = 0;
                float loadedConvergence = 0.0f;
                string fileName = Path.Combine(fixProfile.FixProfilePath, "stereo_settings.ini");
                if(File.Exists(fileName))
                {
                    string profileSection = fixProfile.LastSelectedDisplayProfile.ToString();
                    var fileIniData = new FileIniDataParser();
                    IniData parsedIniData = fileIniData.ReadFile(fileName);
                    if((parsedIniData[profileSection] != null))
                    {
                        // A failed TryParse sets its out variable to 0, so a missing or malformed
                        // entry behaves like no entry.
                        UInt32.TryParse(parsedIniData[profileSection]["stereoSeparation"], out loadedStereoSeparation);
                        float.TryParse(parsedIniData[profileSection]["convergence"], NumberStyles.Any, CultureInfo.InvariantCulture, out loadedConvergence);
                        // If loaded convergence is greater than 1 million, there is definitelty something wrong (until someone adds more than 1 million objects to his game that is ;-) )
                        // In this case, we reset the convergence profiles
                        if (loadedConvergence > 1000000.0f)
                        {
                            loadedConvergence = 0.0f;
                            // The driver profile is reset and the file corrected, so the same bad
                            // value is not loaded again next time.
                            DriverSettingsHelper.ResetDriverProfile(fixProfile);
                            // Overwrite convergence value to 0
                            parsedIniData[profileSection]["convergence"] = "0";
                            fileIniData.WriteFile(fileName, parsedIniData);
                            
                        }
                    }
                }
                // Stereo separation and convergence are not restored for Vulkan wrapper fixes
                if (fixProfile.WrapperType == WrapperType.VulkanWrapper)
                {
                    // The file cleanup above still runs for Vulkan wrapper fixes before this
                    // return; only applying the values is skipped.
                    return;
                }
                // 0 means nothing usable was saved.
                if(loadedStereoSeparation > 0)
                {
                    // Set custom stereo separation
                    StereoHelper.SetStereo3dRegistryEntry("StereoSeparation", loadedStereoSeparation);
                }
                else if(fixProfile.LastSelectedDisplayProfile == DisplayProfileType.VR)
                {
                    // If no stereo separation found in file and VR is used, we store the default stereo separation of 40 in the registry (that is what the game will use)
                    StereoHelper.SetStereo3dRegistryEntry("StereoSeparation", 40);
                }
                // VrConvergenceValue is used only when no positive value was saved and the VR
                // profile is active; a saved value always takes precedence.
                if (loadedConvergence > 0.0f)
                {
                    DriverSettingsHelper.SetConvergenceValueInDriverProfile(loadedConvergence, fixProfile);
                }
                else if(fixProfile.LastSelectedDisplayProfile == DisplayProfileType.VR && fixProfile.VrConvergenceValue > 0.0f)
                {
                    DriverSettingsHelper.SetConvergenceValueInDriverProfile(fixProfile.VrConvergenceValue, fixProfile);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Something went wrong when loading stereo separation / convergence from file " +
                                "and writing them to Nvidia driver / Windows registry");
                LogError(e);
            }

        }

        /// <summary>
        /// Switches 3dmigoto DX10 and DX11 fixes between full fix and raw wrapper by renaming
        /// d3dx.ini to d3dx.ini.disabled and ShaderFixes to ShaderFixesDisabled in every wrapper
        /// folder, or renaming them back; other wrapper types are left alone.
        /// </summary>
        public void Transform3dmigotoFixToRawWrapper(bool turnToRawWrapper, FixProfile fixProfile)
        {
            try
            {
                if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 || fixProfile.WrapperType == WrapperType._3dmigoto_DX10)
                {
                    bool fixStateHasChanged = false;
                    if (turnToRawWrapper == true)
                    {
                        foreach (string wrapperPath in fixProfile.WrapperPaths)
                        {
                            string d3dxPath = Path.Combine(wrapperPath, "d3dx.ini");
                            string d3dxPathDisabled = Path.Combine(wrapperPath, "d3dx.ini.disabled");

                            string shaderFixPath = Path.Combine(wrapperPath, "ShaderFixes");
                            string shaderFixPathDisabled = Path.Combine(wrapperPath, "ShaderFixesDisabled");
                           
                            // Each rename happens only when the target name is free, so an
                            // existing disabled copy is never overwritten and a repeated call
                            // changes nothing.
                            if (File.Exists(d3dxPath) && !File.Exists(d3dxPathDisabled))
                            {
                                File.Move(d3dxPath, d3dxPathDisabled);
                                // Only the ini rename marks a change; moving ShaderFixes alone
                                // does not trigger setConfigIniPaths.
                                fixStateHasChanged = true;
                            }
                            if (Directory.Exists(shaderFixPath) && !Directory.Exists(shaderFixPathDisabled))
                            {
                                Directory.Move(shaderFixPath, shaderFixPathDisabled);
                            }
                        }

                    }
                    else
                    {
                        foreach (string wrapperPath in fixProfile.WrapperPaths)
                        {
                            string d3dxPath = Path.Combine(wrapperPath, "d3dx.ini");
                            string d3dxPathDisabled = Path.Combine(wrapperPath, "d3dx.ini.disabled");

                            string shaderFixPath = Path.Combine(wrapperPath, "ShaderFixes");
                            string shaderFixPathDisabled = Path.Combine(wrapperPath, "ShaderFixesDisabled");
                            

                            if (File.Exists(d3dxPathDisabled) && !File.Exists(d3dxPath))
                            {
                                File.Move(d3dxPathDisabled, d3dxPath);
                                fixStateHasChanged = true;
                            }
                            if (Directory.Exists(shaderFixPathDisabled) && !Directory.Exists(shaderFixPath))
                            {
                                Directory.Move(shaderFixPathDisabled, shaderFixPath);
                            }
                        }
                    }
                    // Update ini file paths if anything has changed
                    if(fixStateHasChanged == true)
                    {
                        // setConfigIniPaths runs again so the profile's ini paths follow the
                        // renamed d3dx.ini.
                        setConfigIniPaths(fixProfile);
                    }
                }
            } catch (Exception e)
            {
                // An error partway through leaves some folders renamed and the ini paths not
                // refreshed.
                LogError(e);
            }
        }


    }
}
