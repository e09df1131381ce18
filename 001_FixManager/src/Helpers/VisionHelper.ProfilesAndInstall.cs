/*
 * Keeps the program's fix profiles, one folder per game under Fixes with an info.ini, and applies
 * them to installed games. GetFixProfilesData fills the shared FixProfiles collection: it reads
 * every profile, runs the optional search-path scan, then matches each profile to its game through
 * setFixProfileData. Edits go back through saveFixData, and detected paths go into a [Cache]
 * section through addCacheInfoToIni. Install, uninstall, Geo-11 and 3DMigoto updates copy or
 * delete files in the game folder, then call setFixProfileData again so the detected state
 * reflects the change. The public flags are set by callers before a download and read by
 * postProcessExtraction after extraction to pick the next step.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using FixManager.Model;
using FixManager.Properties;
using FixManager.Update;
using IniParser;
using IniParser.Model;

namespace FixManager.Helpers
{
    public partial class VisionHelper
    {
        /// <summary>
        /// Resolved once, when the helper is constructed, from the process working directory. If
        /// the working directory differs at that moment, loading, creating and saving profiles all
        /// use a different Fixes folder.
        /// </summary>
        public string fixesRootPath = Path.Combine(Directory.GetCurrentDirectory(), "Fixes");
        public string javaPath;
        /// <summary>
        /// GetFixProfilesData refreshes this finder's detected programs before any profile is
        /// matched, and getInstalledPrograms passes its list on.
        /// </summary>
        public ProgramFinder programFinder;

        /// <summary>
        /// continueWithFixInstall takes priority over continueWithNextFixDownload in
        /// postProcessExtraction, and startGameAfterDownload (with playMode) only counts on the
        /// install branch. showBackupDialog and show3dMigotoUpdateDialog decide whether installFix
        /// asks before restoring the custom ini and whether it offers the 3DMigoto update.
        /// </summary>
        public bool continueWithFixInstall;
        public bool startGameAfterDownload;
        public bool forceFixDownload;
        public bool showBackupDialog;
        public bool show3dMigotoUpdateDialog;
        public bool continueWithNextFixDownload;
        public PlayMode playMode;

        private FixProfile currentFixProfile;
        private Queue<string> sevenZipExtractionQueue = new Queue<string>();

        /// <summary>
        /// These three lists start empty and are filled by the initialize calls in the constructor.
        /// </summary>
        public List<WrapperInfo> knownHelixmodVersions = new List<WrapperInfo>();
        public List<WrapperInfo> knownOpenGlWrapperVersions = new List<WrapperInfo>();
        public List<WrapperInfo> known3dmigotoVersions = new List<WrapperInfo>();

        /// <summary>
        /// These paths are relative to a profile folder: downloaded archives, their extracted
        /// contents (where getCorrectFixFolderForInstall starts) and the ini_files folder where
        /// installFix keeps the wrapper's ini.
        /// </summary>
        public string relDownloadPath = Path.Combine("source_files", "downloaded");
        public string relExtractionPath = Path.Combine("source_files", "extracted");
        public string relIniPath = "ini_files";

        public VisionHelper()
        {
            // The cast throws if the application's main window is not a MainWindow, so the helper
            // must be built after that window is set. Later dialogs, labels and the description
            // editor are reached through myWindow.
            myWindow = (MainWindow)Application.Current.MainWindow;
            programFinder = new ProgramFinder();
            initializeKnownHelixmodVersions();
            initializeKnownOpenGlWrapperVersions();
            initialize3dmigotoVersions();
        }

        //##############################################################################################
        // Logging
        //##############################################################################################

        /// <summary>
        /// Writes the message to the console and, when logging is allowed (DevMod.AllowLogging), to log.txt
        /// </summary>
        public static void Log(string message, bool showInConsole = true)
        {
            // Console output can be switched off per message. Output to the file happens only when
            // DevMod.AllowLogging is set.
            if (showInConsole)
            {
                Console.WriteLine(message);
            }
            if (DevMod.AllowLogging)
            {
                // A failed write, for example a locked log.txt, is reported on the console and
                // swallowed, so logging does not abort the calling operation.
                try
                {
                    File.AppendAllText(logFilePath, message + Environment.NewLine);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Could not write log file: " + e.Message);
                }
            }
        }

        /// <summary>
        /// Appends the exception to error_log.txt; the first error of a run starts a new file
        /// </summary>
        public static void LogError(Exception exception)
        {
            Console.WriteLine(exception);
            try
            {
                // The entry is the timestamp in invariant culture (month first, 24-hour), then the
                // exception's full ToString with its stack trace, then a blank line that separates
                // it from the next entry.
                string entry = DateTime.Now.ToString(CultureInfo.InvariantCulture) + Environment.NewLine + exception + Environment.NewLine + Environment.NewLine;
                // The flag clears only after a successful write. The first error of a run
                // overwrites the old error log; if that write fails, the next error tries to start
                // the file again.
                if (createNewErrorLogFile)
                {
                    File.WriteAllText(errorLogFilePath, entry);
                    createNewErrorLogFile = false;
                }
                else
                {
                    File.AppendAllText(errorLogFilePath, entry);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("Could not write error log: " + e.Message);
            }
        }

        /// <summary>
        /// Unlike Log, this has no try/catch, so an IO error on either file propagates to the
        /// caller. It empties log.txt and the Steam API log.
        /// </summary>
        public static void resetLogFile()
        {
            File.WriteAllText(logFilePath, string.Empty);
            File.WriteAllText(logSteamApiFilePath, string.Empty);
        }

        //##############################################################################################
        // Versions and names
        //##############################################################################################

        /// <summary>
        /// Compares dotted version numbers ("1.3.9" is smaller than "1.3.16.0"); false when either version is missing or not numeric ("Experimental")
        /// </summary>
        public static bool isVersionASmallerThanVersionB(string versionA, string versionB)
        {
            // Missing versions count as "not smaller". is3DMigotoUpdateAvailable then offers no
            // update, while isForceFullScreenOnKeyPressSupported still allows the feature.
            if (string.IsNullOrEmpty(versionA) || string.IsNullOrEmpty(versionB))
            {
                return false;
            }
            string[] partsA = versionA.Trim().Split('.');
            string[] partsB = versionB.Trim().Split('.');
            for (int i = 0; i < Math.Max(partsA.Length, partsB.Length); i++)
            {
                // A part that one version lacks counts as 0, so "1.3" and "1.3.0" compare equal
                // and the result is false.
                int partA = 0, partB = 0;
                // NumberStyles.None accepts digits only. "beta", "-1" or " 3" end the comparison
                // with false, while "09" parses as 9.
                if ((i < partsA.Length && !int.TryParse(partsA[i], NumberStyles.None, CultureInfo.InvariantCulture, out partA)) ||
                    (i < partsB.Length && !int.TryParse(partsB[i], NumberStyles.None, CultureInfo.InvariantCulture, out partB)))
                {
                    return false;
                }
                // The first differing part decides. Versions equal in every part fall through to
                // false, so a version is never smaller than itself.
                if (partA != partB)
                {
                    return partA < partB;
                }
            }
            return false;
        }

        /// <summary>
        /// The file version of the 3DMigoto the program ships (Tools\3Dmigoto\x64\d3d11.dll), null if it is missing
        /// </summary>
        public static string getLatest3dMigotoVersionNumber()
        {
            // The shipped x64 dll is read relative to the working directory, and its version is
            // the reference for both architectures in the update check.
            string migotoDllPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools", "3Dmigoto", "x64", "d3d11.dll");
            if (!File.Exists(migotoDllPath))
            {
                return null;
            }
            // The FileVersion string from the dll's version resource, which is null if the dll has
            // none. It is compared part by part by isVersionASmallerThanVersionB.
            return FileVersionInfo.GetVersionInfo(migotoDllPath).FileVersion;
        }

        /// <summary>
        /// Unknown has no entry, which is why getFriendlyRenderApiName returns "" for it.
        /// </summary>
        private static readonly Dictionary<RenderApi, string> friendlyRenderApiNames = new Dictionary<RenderApi, string>
        {
            { RenderApi.DirectX9, "DirectX 9" },
            { RenderApi.DirectX10, "DirectX 10" },
            { RenderApi.DirectX11, "DirectX 11" },
            { RenderApi.DirectX12, "DirectX 12" },
            { RenderApi.OpenGL, "OpenGL" },
            { RenderApi.Vulkan, "Vulkan" }
        };

        /// <summary>
        /// The render API of an enum name ("DirectX11") or a name of comboBox_RenderApi ("DirectX 11"); Unknown otherwise
        /// </summary>
        public static RenderApi getEnumFromRenderApiName(string renderApiName)
        {
            RenderApi renderApi;
            // Spaces are removed and case is ignored, so "directx 11" gives DirectX11.
            // Enum.TryParse also accepts numeric strings, and IsDefined rejects a number outside
            // the enum so it becomes Unknown.
            if (!string.IsNullOrEmpty(renderApiName) && Enum.TryParse(renderApiName.Replace(" ", ""), true, out renderApi) && Enum.IsDefined(typeof(RenderApi), renderApi))
            {
                return renderApi;
            }
            return RenderApi.Unknown;
        }

        /// <summary>
        /// The name comboBox_RenderApi shows for the render API; "" for Unknown
        /// </summary>
        public static string getFriendlyRenderApiName(RenderApi renderApi)
        {
            string name;
            return friendlyRenderApiNames.TryGetValue(renderApi, out name) ? name : "";
        }

        /// <summary>
        /// The architecture of an exe or dll, read from its PE header
        /// </summary>
        public FileArchitecture getFileArchitecture(string filePath)
        {
            // Any IO or read error is logged and reported as Unknown, so callers only have to
            // handle the enum value.
            try
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return FileArchitecture.Unknown;
                }
                using (var reader = new BinaryReader(File.OpenRead(filePath)))
                {
                    // 0x40 is the size of the DOS header that holds the PE offset at 0x3C, so a
                    // shorter file, or one without the "MZ" signature, cannot be an exe or dll.
                    if (reader.BaseStream.Length < 0x40 || reader.ReadUInt16() != 0x5A4D) // "MZ"
                    {
                        return FileArchitecture.Unknown;
                    }
                    // The PE format stores the file offset of the "PE\0\0" header at 0x3C.
                    reader.BaseStream.Seek(0x3C, SeekOrigin.Begin);
                    int peHeaderOffset = reader.ReadInt32();
                    // The +6 covers the 4-byte signature and the 2-byte machine field read next.
                    // Offsets that are negative or past the end return Unknown instead of running
                    // into a read past the stream.
                    if (peHeaderOffset < 0 || peHeaderOffset + 6 > reader.BaseStream.Length)
                    {
                        return FileArchitecture.Unknown;
                    }
                    reader.BaseStream.Seek(peHeaderOffset, SeekOrigin.Begin);
                    if (reader.ReadUInt32() != 0x00004550) // "PE\0\0"
                    {
                        return FileArchitecture.Unknown;
                    }
                    // The machine field follows the signature: 0x014C (i386) maps to x32 and
                    // 0x8664 (AMD64) to x64. Any other machine, such as ARM, gives Unknown.
                    switch (reader.ReadUInt16())
                    {
                        case 0x014C:
                            return FileArchitecture.x32;
                        case 0x8664:
                            return FileArchitecture.x64;
                        default:
                            return FileArchitecture.Unknown;
                    }
                }
            }
            catch (Exception e)
            {
                LogError(e);
                return FileArchitecture.Unknown;
            }
        }

        //##############################################################################################
        // Feature gates of the installed 3DMigoto version
        //##############################################################################################

        public bool isSideBySideSupported(FixProfile fixProfile)
        {
            // Side-by-side, software cursor, upscaling and driver profile install depend only on
            // the wrapper type: each needs the DX11 3DMigoto wrapper, whatever its version.
            return fixProfile.WrapperType == WrapperType._3dmigoto_DX11;
        }

        public bool isSoftwareMouseCursorSupported(FixProfile fixProfile)
        {
            return fixProfile.WrapperType == WrapperType._3dmigoto_DX11;
        }

        public bool isUpscalingSuported(FixProfile fixProfile)
        {
            return fixProfile.WrapperType == WrapperType._3dmigoto_DX11;
        }

        public bool isDriverProfileInstallSupported(FixProfile fixProfile)
        {
            return fixProfile.WrapperType == WrapperType._3dmigoto_DX11;
        }

        public bool isForceFullScreenOnKeyPressSupported(FixProfile fixProfile)
        {
            // Trace: WrapperVersion "1.3.11" is smaller than "1.3.14", so the feature is off.
            // "1.3.14" or "1.3.16" turns it on, as does an empty or non-numeric version, because
            // that comparison yields false.
            return fixProfile.WrapperType == WrapperType._3dmigoto_DX11 && !isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.14");
        }

        //##############################################################################################
        // Fix profiles: load
        //##############################################################################################

        /// <summary>
        /// Reads every fix profile under fixesRootPath into FixProfiles and matches it with the installed games
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<FixProfile> GetFixProfilesData()
        {
            // Installed programs are detected before the list is rebuilt, so every later matching
            // step sees the current state of the machine.
            programFinder.detectInstalledPrograms();

            // The same collection instance is cleared and refilled, so any holder of FixProfiles
            // sees the new contents without a new reference.
            FixProfiles.Clear();
            if (Directory.Exists(fixesRootPath))
            {
                var fixUpdate = new FixUpdate();
                foreach (string profilePath in Directory.GetDirectories(fixesRootPath))
                {
                    // Only subfolders with an info.ini count as profiles; other folders under
                    // Fixes are ignored.
                    if (!File.Exists(Path.Combine(profilePath, "info.ini")))
                    {
                        continue;
                    }
                    // Each profile is read inside its own try, so one unreadable info.ini is
                    // logged and left out while the rest still load.
                    try
                    {
                        FixProfile fixProfile = new FixProfile { FixProfilePath = profilePath };
                        readFixDataFromIni(fixProfile);
                        fixUpdate.readValuesForModifyingGameIni(fixProfile);
                        // The game icon is searched for only when the IconPath read from the ini
                        // does not point to an existing file.
                        if (!File.Exists(fixProfile.IconPath))
                        {
                            setGameIconPath(fixProfile);
                        }
                        setNvidiaInspectorProfilesPaths(fixProfile);
                        FixProfiles.Add(fixProfile);
                    }
                    catch (Exception e)
                    {
                        LogError(e);
                    }
                }
            }

            // The search-path scan runs after every profile is in FixProfiles and before any is
            // matched. At app start it is skipped when cached paths are enabled; later reloads do
            // run it.
            if (Settings.Default.SearchPathsEnabled && !(Settings.Default.EnableCachedPaths && ProgramSettings.IsAppStart))
            {
                findGamesBySearchPaths();
            }

            // Second pass: each profile is matched to its game separately. A failing profile is
            // logged and stays in the list with whatever detection finished before the error.
            foreach (FixProfile fixProfile in FixProfiles)
            {
                try
                {
                    setFixProfileData(fixProfile);
                }
                catch (Exception e)
                {
                    LogError(e);
                }
            }

            // Returns the shared FixProfiles collection itself, not a copy.
            return FixProfiles;
        }

        /// <summary>
        /// Matches one fix profile with its installed game, wrapper, tool and ini files
        /// </summary>
        public void setFixProfileData(FixProfile fixProfile)
        {
            if (fixProfile == null)
            {
                return;
            }
            // The chosen GameRootPath joins the detected roots unless it is already there ignoring
            // case, so two spellings of one folder differing only in case are not listed twice.
            if (!string.IsNullOrEmpty(fixProfile.GameRootPath) && !fixProfile.DetectedGameRootPaths.Contains(fixProfile.GameRootPath, StringComparer.OrdinalIgnoreCase))
            {
                fixProfile.DetectedGameRootPaths.Add(fixProfile.GameRootPath);
            }
            // The order matters: registry data first, then the game exe, the additional exe and
            // the installed fix. setFixStatus reads the FixInstalled value that
            // detect3dFixInGameDirectory sets, so it must follow it, and the config ini paths are
            // set last.
            addRegistryDataToFixProfile(fixProfile);
            detectGameExeInGameDirectory(fixProfile);
            detectAdditionalExeInGameDirectory(fixProfile);
            detect3dFixInGameDirectory(fixProfile);
            setDetailedUnityVersion(fixProfile);
            // A title of exactly "minecraft" (any case) gets an extra detection step; installFix
            // has a matching special case.
            if (string.Equals(fixProfile.CleanedGameTitle, "minecraft", StringComparison.OrdinalIgnoreCase))
            {
                detectMinecraftGame(fixProfile);
            }
            setFixStatus(fixProfile);
            setConfigIniPaths(fixProfile);
        }

        public void setFixStatus(FixProfile fixProfile)
        {
            // Download and extraction state come straight from the profile folder. An installed
            // fix needs both the wrapper dll detection and isFixInstalled to agree.
            fixProfile.FixDownloaded = isFixDownloaded(fixProfile);
            fixProfile.FixExtracted = isFixExtracted(fixProfile);
            // FixInstalled holds what detect3dFixInGameDirectory found: the wrapper dll in the game folder
            fixProfile.FixInstalled = fixProfile.FixInstalled && isFixInstalled(fixProfile);
        }

        public bool isAnyGameInstalled()
        {
            return FixProfiles.Any(x => x.GameInstalled);
        }

        public List<string> getInstalledPrograms()
        {
            return programFinder.getInstalledPrograms();
        }

        /// <summary>
        /// Resolves the start method of the profile and the program settings to 0 (game exe), 1 (Steam App ID) or -1 (none)
        /// </summary>
        public void setFinalGameStartMethod(FixProfile fixProfile)
        {
            // The global settings override the profile, and the Steam App ID setting wins when
            // both are on. Example: both settings off and GameStartMethod 1 gives startMethod 1.
            int startMethod = Settings.Default.StartGamesBySteamAppId ? 1 : Settings.Default.StartGamesByGameExe ? 0 : fixProfile.GameStartMethod;
            bool appIdKnown = !string.IsNullOrEmpty(fixProfile.SteamAppId);
            bool gameExeFound = File.Exists(fixProfile.GameLauncherPath);

            // The Steam start is taken only when an App ID exists. Example: startMethod 1, an
            // empty SteamAppId and an existing exe give 0. If the exe is missing as well, the
            // result is -1.
            if (startMethod == 1 && appIdKnown)
            {
                fixProfile.FinalGameStartMethod = 1;
            }
            else if (gameExeFound)
            {
                fixProfile.FinalGameStartMethod = 0;
            }
            else
            {
                // A requested exe start with a missing exe falls back to Steam when an App ID is
                // known; with neither, -1 means the game cannot be started.
                fixProfile.FinalGameStartMethod = appIdKnown ? 1 : -1;
            }
        }

        /// <summary>
        /// Writes to the console only; nothing here goes to the log file.
        /// </summary>
        public void printFixData(FixProfile fixProfile)
        {
            Console.WriteLine("GameTitle: " + fixProfile.GameTitle);
            Console.WriteLine("FixProfilePath: " + fixProfile.FixProfilePath);
            Console.WriteLine("GameInstalled: " + fixProfile.GameInstalled);
            Console.WriteLine("GameRootPath: " + fixProfile.GameRootPath);
            Console.WriteLine("GameLauncherPath: " + fixProfile.GameLauncherPath);
            Console.WriteLine("FixInstallPath: " + fixProfile.FixInstallPath);
            Console.WriteLine("WrapperPaths: " + string.Join(", ", fixProfile.WrapperPaths));
            Console.WriteLine("WrapperType: " + fixProfile.WrapperType + " " + fixProfile.WrapperVersion + " " + fixProfile.WrapperArchitecture);
            Console.WriteLine("RenderApi: " + fixProfile.RenderApi);
            Console.WriteLine("FixDownloaded: " + fixProfile.FixDownloaded + ", FixExtracted: " + fixProfile.FixExtracted + ", FixInstalled: " + fixProfile.FixInstalled + ", FixEnabled: " + fixProfile.FixEnabled);
            Console.WriteLine("ActiveIniPaths: " + string.Join(", ", fixProfile.ActiveIniPaths));
        }

        //##############################################################################################
        // Fix profiles: create and save
        //##############################################################################################

        /// <summary>
        /// A new profile with the defaults of the profile editor, in a new folder under fixesRootPath
        /// </summary>
        public FixProfile createRawFixProfile()
        {
            // Creates the Fixes root on first use, so the folder count below starts at 0.
            Directory.CreateDirectory(fixesRootPath);
            // New folders are numbered by count, so with 12 existing folders the new one is "13".
            // If that name is already taken, for example after a deletion left a gap, a random
            // 8-character name from GetRandomFileName is used instead.
            string profilePath = Path.Combine(fixesRootPath, (Directory.GetDirectories(fixesRootPath).Length + 1).ToString());
            if (Directory.Exists(profilePath))
            {
                profilePath = Path.Combine(fixesRootPath, Path.GetFileNameWithoutExtension(Path.GetRandomFileName()));
            }
            Directory.CreateDirectory(profilePath);

            // The profile is only built in memory; nothing is written to info.ini until
            // saveFixData. It starts with an Unknown wrapper, an empty wrapper version and one
            // display profile for each of monitor, projector and TV.
            return new FixProfile
            {
                FixProfilePath = profilePath,
                GameStartMethod = 1,
                DepthMultiplier = Settings.Default.DepthMultiplier,
                CompatibleToNvidiaDx9 = 2,
                CompatibleToNvidiaDx11 = 2,
                DriverVersionNvidiaDx9 = "Default",
                DriverVersionNvidiaDx11 = "Default",
                ProfileInstallOption2D = 1,
                ProfileInstallOption3D = 1,
                StereoRefreshRate = 2,
                Allow3dFixInstallation = 1,
                Allow3dMigotoUpdate = 1,
                AllowHelixPostUpdate = 1,
                RequiresSoftwareMouseCursor = 1,
                DisableFixIn2dMode = 1,
                CreateOptionConfigFile01 = 1,
                CreateOptionConfigFile02 = 1,
                CreateOptionConfigFile03 = 1,
                IniFileProvided = true,
                WrapperType = WrapperType.Unknown,
                WrapperVersion = "",
                MonitorProfile = new IndividualDisplayProfile(DisplayType.Monitor),
                ProjectorProfile = new IndividualDisplayProfile(DisplayType.Projector),
                TvProfile = new IndividualDisplayProfile(DisplayType.Tv)
            };
        }

        /// <summary>
        /// Writes the profile into its info.ini (the keys readFixDataFromIni reads) and its files
        /// </summary>
        public void saveFixData(FixProfile fixProfile, bool iconChanged, bool keepCustomProfiles, SaveMode saveMode, string sourcePath)
        {
            // The folder is created in case it was removed. info.ini is written before the mode
            // check, so a FixUpdate save also stores the profile data.
            Directory.CreateDirectory(fixProfile.FixProfilePath);
            writeFixDataToIni(fixProfile);

            // A FixUpdate save copies the profile's files from sourcePath and stops there: game
            // ini files, nip files, icon and description are not written by this method in that
            // mode.
            if (saveMode == SaveMode.FixUpdate)
            {
                FixUpdate.CopyProfileFiles(fixProfile, keepCustomProfiles, sourcePath);
                return;
            }

            var gameIniValues = new Dictionary<string, string>
            {
                { "default_values.ini", fixProfile.DefaultValuesForGameIni },
                { "modify_values.ini", fixProfile.ModifyValuesForGameIni },
                { "default_values_02.ini", fixProfile.DefaultValuesForGameIni02 },
                { "modify_values_02.ini", fixProfile.ModifyValuesForGameIni02 },
                { "default_values_03.ini", fixProfile.DefaultValuesForGameIni03 },
                { "modify_values_03.ini", fixProfile.ModifyValuesForGameIni03 }
            };
            foreach (var gameIniValue in gameIniValues)
            {
                string filePath = Path.Combine(fixProfile.FixProfilePath, gameIniValue.Key);
                // A non-empty value is written, and an existing file is also rewritten when its
                // value was cleared, so the file is emptied rather than left stale. An empty value
                // with no file creates nothing.
                if (!string.IsNullOrEmpty(gameIniValue.Value) || File.Exists(filePath))
                {
                    File.WriteAllText(filePath, gameIniValue.Value ?? "");
                }
            }

            // Each picked nip file is copied into the profile folder under a fixed name, and the
            // profile now points at that copy. An empty pick deletes the file and stores "".
            fixProfile.NipFilePath2D = copyProfileFile(fixProfile.NipFilePath2D, fixProfile, "originalProfile.nip");
            fixProfile.NipFilePath3D = copyProfileFile(fixProfile.NipFilePath3D, fixProfile, "modifiedProfile.nip");

            // The icon is only copied when the editor marks it as changed and the chosen file
            // exists.
            if (iconChanged && File.Exists(fixProfile.IconPath))
            {
                saveIconInProfileFolder(fixProfile, fixProfile.IconPath);
            }

            // The description is the full content of the main window's rtbEditor, stored as XAML.
            // FileMode.Create replaces the old file, and because it reads a WPF document this has
            // to run on the UI thread.
            using (var descriptionFile = new FileStream(Path.Combine(fixProfile.FixProfilePath, "description.xaml"), FileMode.Create))
            {
                new TextRange(myWindow.rtbEditor.Document.ContentStart, myWindow.rtbEditor.Document.ContentEnd).Save(descriptionFile, DataFormats.Xaml);
            }
        }

        /// <summary>
        /// Copies a file the user picked into the profile folder under the given name; no file removes it
        /// </summary>
        private string copyProfileFile(string pickedPath, FixProfile fixProfile, string fileName)
        {
            string targetPath = Path.Combine(fixProfile.FixProfilePath, fileName);
            if (string.IsNullOrEmpty(pickedPath))
            {
                // File.Delete does not throw for a missing file, so clearing a file that was never
                // set is harmless once the profile folder exists.
                File.Delete(targetPath);
                return "";
            }
            // Full paths are compared ignoring case. Re-saving a file that already lives in the
            // profile folder would otherwise copy it onto itself, which File.Copy rejects.
            if (!string.Equals(Path.GetFullPath(pickedPath), Path.GetFullPath(targetPath), StringComparison.OrdinalIgnoreCase))
            {
                File.Copy(pickedPath, targetPath, true);
            }
            return targetPath;
        }

        private void writeFixDataToIni(FixProfile fixProfile)
        {
            var parser = new FileIniDataParser();
            string iniPath = Path.Combine(fixProfile.FixProfilePath, "info.ini");
            // The existing file is read and merged, so keys and sections not listed below, such as
            // [Cache] from addCacheInfoToIni, survive a save.
            IniData data = File.Exists(iniPath) ? parser.ReadFile(iniPath) : new IniData();
            // Invariant culture keeps "." as the decimal separator for the double values whatever
            // the user's locale, for example "0.5" rather than "0,5".
            var invariant = CultureInfo.InvariantCulture;

            // Some booleans are stored lowercased ("true"/"false"), the other flags as plain
            // integers. A null string value, such as an unset webLink, removes its key in
            // setIniSection.
            var general = new Dictionary<string, string>
            {
                { "gameTitle", fixProfile.GameTitle },
                { "cleanedGameTitle", fixProfile.CleanedGameTitle },
                { "helixPostUpdated", fixProfile.HelixPostUpdated },
                { "installDirName", fixProfile.InstallDirName },
                { "webLink", fixProfile.WebLink },
                { "steamAppId", fixProfile.SteamAppId },
                { "epicAppId", fixProfile.EpicAppId },
                { "cmFlag", fixProfile.CmFlag },
                { "gameEngine", fixProfile.GameEngine },
                { "gameLauncherExe", fixProfile.KnownGameLauncherExes },
                { "gameLauncherArguments", fixProfile.GameLauncherArguments },
                { "toolExe", fixProfile.ToolExe },
                { "waitForToolExit", fixProfile.WaitForToolExit.ToString().ToLower() },
                { "forceCm", fixProfile.ForceCm.ToString().ToLower() },
                { "passGameExeToTool", fixProfile.PassGameExeToTool.ToString().ToLower() },
                { "createToolExe", fixProfile.CreateToolExe.ToString().ToLower() },
                { "modifyExeOption", fixProfile.ModifyExeOption.ToString() },
                { "modifyExeSearchString", fixProfile.ModifyExeSearchString },
                { "modifyExeReplacementString", fixProfile.ModifyExeReplacementString },
                { "fullscreenOptimizations", fixProfile.FullscreenOptimizations.ToString() },
                { "disableFixIn2dMode", fixProfile.DisableFixIn2dMode.ToString() },
                { "overrideDepthMultiplier", fixProfile.OverrideDepthMultiplier.ToString() },
                { "depthMultiplier", fixProfile.DepthMultiplier.ToString(invariant) },
                { "stereoRefreshRate", fixProfile.StereoRefreshRate.ToString() },
                { "renderApi", fixProfile.RenderApi.ToString() },
                { "warnMultiplayerOnline", fixProfile.WarnMultiplayerOnline.ToString() },
                { "requiresSwCursor", fixProfile.RequiresSoftwareMouseCursor.ToString() },
                { "allow3dFixInstallation", fixProfile.Allow3dFixInstallation.ToString() },
                { "allow3dMigotoUpdate", fixProfile.Allow3dMigotoUpdate.ToString() },
                { "allowHelixPostUpdate", fixProfile.AllowHelixPostUpdate.ToString() },
                { "gameStartMethod", fixProfile.GameStartMethod.ToString() },
                { "runGameAsAdmin", fixProfile.RunGameAsAdmin.ToString() },
                { "profileInstallOption2D", fixProfile.ProfileInstallOption2D.ToString() },
                { "profileInstallOption3D", fixProfile.ProfileInstallOption3D.ToString() },
                { "createOptionConfigFile01", fixProfile.CreateOptionConfigFile01.ToString() },
                { "createOptionConfigFile02", fixProfile.CreateOptionConfigFile02.ToString() },
                { "createOptionConfigFile03", fixProfile.CreateOptionConfigFile03.ToString() }
            };
            var geo11 = new Dictionary<string, string>
            {
                { "allowFramerateLimiterNvidiaD9", fixProfile.AllowFramerateLimiterNvidiaDx9.ToString() },
                { "compatibleToNvidiaDx9", fixProfile.CompatibleToNvidiaDx9.ToString() },
                { "compatibleToNvidiaDx11", fixProfile.CompatibleToNvidiaDx11.ToString() },
                { "enableUpscalingNvidiaDx9", fixProfile.EnableUpscalingNvidiaDx9.ToString() },
                { "enableUpscalingNvidiaDx11", fixProfile.EnableUpscalingNvidiaDx11.ToString() },
                { "useGeo11", fixProfile.UseGeo11Driver.ToString() },
                { "convergenceValue", fixProfile.Geo11ConvergenceValue.ToString(invariant) },
                { "driverVersionNvidiaDx9", fixProfile.DriverVersionNvidiaDx9 },
                { "driverVersionNvidiaDx11", fixProfile.DriverVersionNvidiaDx11 }
            };
            var vr = new Dictionary<string, string>
            {
                { "compatibleToVr", fixProfile.CompatibleToVr.ToString() },
                { "vrConvergenceValue", fixProfile.VrConvergenceValue.ToString(invariant) },
                { "vrMaxConvergenceValue", fixProfile.VrMaxConvergenceValue.ToString(invariant) },
                { "waitForExe", fixProfile.WaitForExe },
                { "waitTime", fixProfile.WaitTime },
                { "uses3DDirect", fixProfile.Uses3DDirect.ToString() }
            };
            // ElementAtOrDefault gives null for positions past the end of the list, and
            // setIniSection removes keys with null values.
            var paths = new Dictionary<string, string>
            {
                { "iconUrl", fixProfile.IconUrl },
                { "productPageUrl", fixProfile.ProductPageUrl },
                { "relativeInstallPath", fixProfile.RelFixInstallPath },
                { "fallbackPath", fixProfile.CustomGameRootPath },
                { "relativeGameIniPath", fixProfile.RelGameIniPath },
                { "relativeGameIniPath02", fixProfile.RelGameIniPath02 },
                { "relativeGameIniPath03", fixProfile.RelGameIniPath03 },
                { "relativeWrapperPath_01", fixProfile.RelWrapperPaths.ElementAtOrDefault(1) },
                { "relativeWrapperPath_02", fixProfile.RelWrapperPaths.ElementAtOrDefault(0) }
            };
            // Example: a profile with two download URLs writes url_01 and url_02, while url_03
            // comes out null and its key is removed from the file.
            var downloadLinks = new Dictionary<string, string>
            {
                { "infoAlternativeUrlOption", fixProfile.InfoAlternativeUrlOption.ToString() },
                { "infoAlternativeUrl", fixProfile.InfoAlternativeUrl },
                { "url_01", fixProfile.DownloadUrls.ElementAtOrDefault(0) },
                { "url_02", fixProfile.DownloadUrls.ElementAtOrDefault(1) },
                { "url_03", fixProfile.DownloadUrls.ElementAtOrDefault(2) },
                { "alternative_url_01", fixProfile.AltDownloadUrls.ElementAtOrDefault(0) },
                { "alternative_url_02", fixProfile.AltDownloadUrls.ElementAtOrDefault(1) },
                { "alternative_url_03", fixProfile.AltDownloadUrls.ElementAtOrDefault(2) }
            };
            var features = new Dictionary<string, string>
            {
                { "iniFileProvided", fixProfile.IniFileProvided.ToString().ToLower() },
                { "WrapperType", fixProfile.WrapperType.ToString() },
                { "wrapperArchitecture", fixProfile.WrapperArchitecture.ToString() },
                { "WrapperVersion", fixProfile.WrapperVersion }
            };
            // The state is stored as its enum name.
            var fixState = new Dictionary<string, string>
            {
                { "state", fixProfile.FixState.ToString() },
                { "info", fixProfile.FixStateInfo }
            };

            // Each dictionary fills its own section. The three display types share the same key
            // set from getDisplayProfileIniKeys.
            setIniSection(data, "General", general);
            setIniSection(data, "Geo11", geo11);
            setIniSection(data, "VR", vr);
            setIniSection(data, "Paths", paths);
            setIniSection(data, "Download_links", downloadLinks);
            setIniSection(data, "Features", features);
            setIniSection(data, "FixState", fixState);
            setIniSection(data, "MonitorProfile", getDisplayProfileIniKeys(fixProfile.MonitorProfile));
            setIniSection(data, "ProjectorProfile", getDisplayProfileIniKeys(fixProfile.ProjectorProfile));
            setIniSection(data, "TvProfile", getDisplayProfileIniKeys(fixProfile.TvProfile));

            // Writes the merged data back over info.ini.
            parser.WriteFile(iniPath, data);
        }

        private static Dictionary<string, string> getDisplayProfileIniKeys(IndividualDisplayProfile profile)
        {
            // Returns the same 26 keys for every display type. The string values (framerate
            // limits, scanline indexes) are written as they are, and null removes them.
            return new Dictionary<string, string>
            {
                { "overrideGameRes2d", profile.OverrideGameRes2d.ToString() },
                { "gameWidth2d", profile.GameWidth2d.ToString() },
                { "gameHeight2d", profile.GameHeight2d.ToString() },
                { "gameRefreshRate2d", profile.GameRefreshRate2d.ToString() },
                { "overrideFramerateLimit2d", profile.OverrideFramerateLimit2d.ToString() },
                { "framerateLimit2d", profile.FramerateLimit2d },
                { "overrideScanlineSync2d", profile.OverrideScanlineSync2d.ToString() },
                { "scanlineMode2d", profile.ScanlineMode2d.ToString() },
                { "scanlineIndex2d", profile.ScanlineIndex2d },
                { "overrideGameRes3d", profile.OverrideGameRes3d.ToString() },
                { "gameWidth3d", profile.GameWidth3d.ToString() },
                { "gameHeight3d", profile.GameHeight3d.ToString() },
                { "gameRefreshRate3d", profile.GameRefreshRate3d.ToString() },
                { "overrideFramerateLimit3d", profile.OverrideFramerateLimit3d.ToString() },
                { "framerateLimit3d", profile.FramerateLimit3d },
                { "overrideScanlineSync3d", profile.OverrideScanlineSync3d.ToString() },
                { "scanlineMode3d", profile.ScanlineMode3d.ToString() },
                { "scanlineIndex3d", profile.ScanlineIndex3d },
                { "overrideDesktopRes2d", profile.OverrideDesktopRes2d.ToString() },
                { "desktopWidth2d", profile.DesktopWidth2d.ToString() },
                { "desktopHeight2d", profile.DesktopHeight2d.ToString() },
                { "desktopRefreshRate2d", profile.DesktopRefreshRate2d.ToString() },
                { "overrideDesktopRes3d", profile.OverrideDesktopRes3d.ToString() },
                { "desktopWidth3d", profile.DesktopWidth3d.ToString() },
                { "desktopHeight3d", profile.DesktopHeight3d.ToString() },
                { "desktopRefreshRate3d", profile.DesktopRefreshRate3d.ToString() }
            };
        }

        /// <summary>
        /// Sets the keys of the section (created if missing); a key without value is removed
        /// </summary>
        private static void setIniSection(IniData data, string sectionName, Dictionary<string, string> keys)
        {
            // Creates the section if missing so the indexer below can find it. An existing section
            // keeps its other keys.
            data.Sections.AddSection(sectionName);
            foreach (var key in keys)
            {
                // Null and empty differ: null deletes the key, while "" keeps it with an empty
                // value. addCacheInfoToIni relies on "" to keep all its keys.
                if (key.Value == null)
                {
                    data[sectionName].RemoveKey(key.Key);
                }
                else
                {
                    data[sectionName][key.Key] = key.Value;
                }
            }
        }

        /// <summary>
        /// Writes the detected paths of the profile into the [Cache] section of its info.ini
        /// </summary>
        public void addCacheInfoToIni(FixProfile fixProfile)
        {
            string iniPath = Path.Combine(fixProfile.FixProfilePath, "info.ini");
            // Without an info.ini nothing is written, so a cache section never creates a profile
            // file.
            if (!File.Exists(iniPath))
            {
                return;
            }
            var parser = new FileIniDataParser();
            IniData data = parser.ReadFile(iniPath);
            // Each missing path is stored as "" rather than null, so every cache key stays present
            // after the write.
            setIniSection(data, "Cache", new Dictionary<string, string>
            {
                { "gameRootPath", fixProfile.GameRootPath ?? "" },
                { "fixInstallPath", fixProfile.FixInstallPath ?? "" },
                { "gameLauncherPath", fixProfile.GameLauncherPath ?? "" },
                { "toolExePath", fixProfile.ToolExePath ?? "" },
                { "iconPath", fixProfile.IconPath ?? "" },
                { "gameDllFolderPath_01", fixProfile.WrapperPaths.ElementAtOrDefault(0) ?? "" },
                { "gameDllFolderPath_02", fixProfile.WrapperPaths.ElementAtOrDefault(1) ?? "" }
            });
            parser.WriteFile(iniPath, data);
        }

        public void addCacheInfoToIniFiles()
        {
            // Each profile is written in its own try, so one failing file is logged and the others
            // are still written.
            foreach (FixProfile fixProfile in FixProfiles)
            {
                try
                {
                    addCacheInfoToIni(fixProfile);
                }
                catch (Exception e)
                {
                    LogError(e);
                }
            }
        }

        /// <summary>
        /// Keeps the icon of the game exe in the profile folder when the profile has none
        /// </summary>
        public void createBackupOfGameIcon(FixProfile fixProfile)
        {
            // A backup is made only when the profile folder has no icon yet and the game exe
            // exists.
            if (!IconHelper.doesIconExistInProfileFolder(fixProfile) && File.Exists(fixProfile.GameLauncherPath))
            {
                saveIconInProfileFolder(fixProfile, fixProfile.GameLauncherPath);
            }
        }

        /// <summary>
        /// Copies a picture (or the icon of an exe) into the profile folder as its icon
        /// </summary>
        private void saveIconInProfileFolder(FixProfile fixProfile, string sourcePath)
        {
            // Lowercasing lets ".EXE" be recognised. ".jpeg" is saved as "icon.jpg", so both
            // spellings end up under one name.
            string extension = Path.GetExtension(sourcePath).ToLower();
            if (extension == ".jpeg")
            {
                extension = ".jpg";
            }
            // Every other icon.* is removed so one icon remains. The source is skipped, so
            // choosing the existing icon file again does not delete it. Plain strings are
            // compared, ignoring case.
            foreach (string oldIcon in Directory.GetFiles(fixProfile.FixProfilePath, "icon.*"))
            {
                if (!string.Equals(oldIcon, sourcePath, StringComparison.OrdinalIgnoreCase))
                {
                    IconHelper.deleteIcon(oldIcon);
                }
            }

            string iconPath;
            if (extension == ".exe")
            {
                iconPath = Path.Combine(fixProfile.FixProfilePath, "icon.ico");
                // For an exe, the shell icon associated with the file is extracted and saved as
                // icon.ico.
                using (Icon icon = Icon.ExtractAssociatedIcon(sourcePath))
                using (var iconFile = new FileStream(iconPath, FileMode.Create))
                {
                    icon.Save(iconFile);
                }
            }
            else
            {
                iconPath = Path.Combine(fixProfile.FixProfilePath, "icon" + extension);
                // Copying is skipped when the source already is the target icon file, since
                // File.Copy cannot overwrite a file with itself.
                if (!string.Equals(Path.GetFullPath(sourcePath), Path.GetFullPath(iconPath), StringComparison.OrdinalIgnoreCase))
                {
                    File.Copy(sourcePath, iconPath, true);
                }
            }
            // IconPath now points at the file inside the profile folder.
            fixProfile.IconPath = iconPath;
        }

        //##############################################################################################
        // Install, uninstall and update of fixes
        //##############################################################################################

        /// <summary>
        /// Installs the extracted 3D fix into the game folder, or with a wrapper folder name ("3dmigoto_x64") the wrapper the program ships
        /// under Tools next to the game exe, and keeps the wrapper's ini in the profile as its default ini
        /// </summary>
        public void installFix(FixProfile fixProfile, string wrapperFolder = null)
        {
            try
            {
                // Without a wrapper folder the source is the extracted download; with one it is
                // the matching folder under Tools, for example "3dmigoto_x64".
                string sourcePath = wrapperFolder == null ? getCorrectFixFolderForInstall(fixProfile) : getToolsWrapperPath(wrapperFolder);
                // A wrapper goes next to the game exe, or to FixInstallPath when the exe was not
                // found. A downloaded fix goes to FixInstallPath.
                string targetPath = wrapperFolder == null || !File.Exists(fixProfile.GameLauncherPath) ? fixProfile.FixInstallPath : Path.GetDirectoryName(fixProfile.GameLauncherPath);
                // For Minecraft, installMinecraftFix may replace sourcePath. When it returns
                // false, installation stops here without a status label from this method.
                if (string.Equals(fixProfile.CleanedGameTitle, "minecraft", StringComparison.OrdinalIgnoreCase) && !installMinecraftFix(fixProfile, ref sourcePath))
                {
                    return;
                }
                // A missing source, for example a fix that was never extracted, or an undetected
                // install path stops before any file is copied.
                if (!Directory.Exists(sourcePath) || string.IsNullOrEmpty(targetPath))
                {
                    showErrorLabel("InstallationFailed", fixProfile);
                    return;
                }

                ProgramUpdate.DirectoryCopy(sourcePath, targetPath, true, "", "");

                // Looks for the first wrapper settings ini in the source (DX9Settings,
                // DX11Settings, d3dx, 3DVisionWrapper or Vk3DVision .ini), passing 0 and 4 to
                // dirSearch. The result is null when none is found.
                string wrapperIniPath = dirSearch(new DirectoryInfo(sourcePath), "^(DX9Settings|DX11Settings|d3dx|3DVisionWrapper|Vk3DVision)\\.ini$", SearchOption.AllDirectories, new List<FileInfo>(), 0, 4).FirstOrDefault()?.FullName;
                if (wrapperIniPath != null)
                {
                    // A copy of the fix's own ini is kept in the profile's ini_files folder,
                    // replacing any copy from an earlier install.
                    Directory.CreateDirectory(Path.Combine(fixProfile.FixProfilePath, relIniPath));
                    File.Copy(wrapperIniPath, Path.Combine(fixProfile.FixProfilePath, relIniPath, Path.GetFileName(wrapperIniPath)), true);
                }

                // Detection runs again here, because the restore and update steps below read the
                // new FixInstalled, ActiveIniPaths and WrapperVersion values.
                setFixProfileData(fixProfile);

                // the user's saved changes of the fix settings come back with the fix
                if (File.Exists(fixProfile.CustomIniPath) && fixProfile.FixInstalled && fixProfile.ActiveIniPaths.Count > 0 && !fixProfile.ActiveIniPaths[0].Equals(fixProfile.CustomIniPath) &&
                    (!showBackupDialog || new CustomDialog((string)myWindow.FindResource("RestoreCustomIni"), DialogButtons.YesNo, 404, 216).ShowDialog() == true))
                {
                    // The custom ini replaces the first active ini only when that ini is not the
                    // custom file itself (compared as exact strings). With showBackupDialog set,
                    // the user must confirm first.
                    File.Copy(fixProfile.CustomIniPath, fixProfile.ActiveIniPaths[0], true);
                }

                // The update is offered only when the dialog flag is set, the profile allows
                // 3DMigoto updates and the installed version is older than the one the program
                // ships. The dialog shows both versions.
                if (show3dMigotoUpdateDialog && fixProfile.Allow3dMigotoUpdate == 1 && is3DMigotoUpdateAvailable(fixProfile) &&
                    new CustomDialog(myWindow.FindResource("UpdateMigoto") + fixProfile.WrapperVersion + "\n" + myWindow.FindResource("LatestVersion") + getLatest3dMigotoVersionNumber(), DialogButtons.YesNo) { Width = 450, Height = 230 }.ShowDialog() == true)
                {
                    updateInstalledMigotoFiles(fixProfile);
                }

                // The result label follows the re-detected FixInstalled, so files that were copied
                // but left no detectable wrapper are reported as a failed installation.
                myWindow.setTabInstallation();
                showSuccessLabel(fixProfile.FixInstalled ? "InstallFixCompleted" : "InstallationFailed", fixProfile);
            }
            catch (Exception e)
            {
                // Any exception is logged and shown as a failed installation, not rethrown.
                LogError(e);
                showErrorLabel("InstallationFailed", fixProfile);
            }
        }

        /// <summary>
        /// The folder of the extracted download that holds the fix files: archives that wrap the fix in a single folder are entered
        /// </summary>
        public string getCorrectFixFolderForInstall(FixProfile fixProfile)
        {
            string fixFolder = Path.Combine(fixProfile.FixProfilePath, relExtractionPath);
            // Folders that hold no files and exactly one subfolder are entered. Example: extracted
            // holding only "MyFix", which holds d3d11.dll and ShaderFixes, returns
            // extracted\MyFix. A missing extracted folder returns its own path unchanged.
            while (Directory.Exists(fixFolder) && Directory.GetFiles(fixFolder).Length == 0 && Directory.GetDirectories(fixFolder).Length == 1)
            {
                fixFolder = Directory.GetDirectories(fixFolder)[0];
            }
            return fixFolder;
        }

        // "3dmigoto_x64" is Tools\3dmigoto\x64
        private static string getToolsWrapperPath(string wrapperFolder)
        {
            // Each underscore-separated part becomes a folder level, so "Geo11_x64" maps to
            // Tools\Geo11\x64. Callers check the result with Directory.Exists.
            return Path.Combine(new[] { Directory.GetCurrentDirectory(), "Tools" }.Concat(wrapperFolder.Split('_')).ToArray());
        }

        /// <summary>
        /// Removes the installed fix or wrapper from the game folder: its wrapper files and every file the fix brought
        /// </summary>
        public void uninstallFix(FixProfile fixProfile)
        {
            try
            {
                // A profile with download URLs removes the files of its extracted fix.
                string sourcePath = getCorrectFixFolderForInstall(fixProfile);
                // A profile without download URLs was given a wrapper from Tools, so the folder is
                // chosen by getCorrectWrapperName from the render API and the exe architecture.
                if (fixProfile.DownloadUrls.Count == 0)
                {
                    sourcePath = getToolsWrapperPath(getCorrectWrapperName(fixProfile.RenderApi, getFileArchitecture(fixProfile.GameLauncherPath)) ?? "");
                }

                // The detected wrapper dlls are deleted first, iterating over a snapshot of the
                // list.
                foreach (string wrapperFilePath in fixProfile.WrapperFilePaths.ToList())
                {
                    File.Delete(wrapperFilePath);
                }
                // The version file sits in the first wrapper folder; without any wrapper folder
                // the path is relative and usually does not exist.
                string versionFilePath = Path.Combine(fixProfile.WrapperPaths.FirstOrDefault() ?? "", "3dfix_version.ini");
                if (File.Exists(versionFilePath))
                {
                    File.Delete(versionFilePath);
                }

                // Same target rule as installFix: a wrapper-only profile uses the exe folder when
                // the exe exists, otherwise the fix install path.
                string targetPath = fixProfile.DownloadUrls.Count == 0 && File.Exists(fixProfile.GameLauncherPath) ? Path.GetDirectoryName(fixProfile.GameLauncherPath) : fixProfile.FixInstallPath;
                if (Directory.Exists(sourcePath) && !string.IsNullOrEmpty(targetPath))
                {
                    // Mirror deletion: each file in the source tree is removed at the same
                    // relative path under the target. The game exe is kept even if the fix
                    // contains a file of the same name.
                    foreach (string sourceFile in Directory.GetFiles(sourcePath, "*", System.IO.SearchOption.AllDirectories))
                    {
                        string installedFile = Path.Combine(targetPath, Path.GetRelativePath(sourcePath, sourceFile));
                        if (File.Exists(installedFile) && !string.Equals(installedFile, fixProfile.GameLauncherPath, StringComparison.OrdinalIgnoreCase))
                        {
                            File.Delete(installedFile);
                        }
                    }
                    // Ordering by descending length handles deeper folders before their parents,
                    // for example ShaderFixes\sub before ShaderFixes. Only empty folders are
                    // deleted, so folders that also hold game files remain.
                    foreach (string sourceFolder in Directory.GetDirectories(sourcePath, "*", System.IO.SearchOption.AllDirectories).OrderByDescending(x => x.Length))
                    {
                        string installedFolder = Path.Combine(targetPath, Path.GetRelativePath(sourcePath, sourceFolder));
                        if (Directory.Exists(installedFolder) && !Directory.EnumerateFileSystemEntries(installedFolder).Any())
                        {
                            Directory.Delete(installedFolder);
                        }
                    }
                }

                setFixProfileData(fixProfile);
                myWindow.setTabInstallation();
                // The label is inverted: if detection still finds the fix after deletion, the
                // uninstall is reported as failed.
                showSuccessLabel(fixProfile.FixInstalled ? "UninstallFailed" : "UninstallCompleted", fixProfile);
            }
            catch (Exception e)
            {
                LogError(e);
                showErrorLabel("UninstallFailed", fixProfile);
            }
        }

        /// <summary>
        /// For a profile that uses the Geo-11 driver: installs the Geo-11 files the program ships (Tools\Geo11) over the installed fix
        /// </summary>
        public void InstallGeo11(FixProfile fixProfile)
        {
            // Runs only for profiles set to use the Geo-11 driver (value 1) whose game was found.
            if (fixProfile.UseGeo11Driver != 1 || !fixProfile.GameInstalled)
            {
                return;
            }
            // The architecture comes from the game exe, for example Tools\Geo11\x64. An Unknown
            // architecture gives a folder that the Exists check below filters out.
            string sourcePath = getToolsWrapperPath("Geo11_" + getFileArchitecture(fixProfile.GameLauncherPath));
            // Targets the folder of the first detected wrapper file, or the first wrapper path
            // when no file was detected, so Geo-11 lands beside the installed wrapper.
            string targetPath = fixProfile.WrapperFilePaths.Select(Path.GetDirectoryName).FirstOrDefault() ?? fixProfile.WrapperPaths.FirstOrDefault();
            // Nothing is copied unless both the Tools folder and a target exist. After copying,
            // detection runs again.
            if (Directory.Exists(sourcePath) && !string.IsNullOrEmpty(targetPath))
            {
                ProgramUpdate.DirectoryCopy(sourcePath, targetPath, true, "", "");
                setFixProfileData(fixProfile);
            }
        }

        /// <summary>
        /// After the downloads are extracted: records the fix in info.ini, then installs it (and starts the game) or downloads the next fix
        /// </summary>
        public async Task postProcessExtraction(FixProfile fixProfile)
        {
            // Writing the ini runs on a thread-pool thread. The await resumes in the caller's
            // context, which is the UI thread when called from WPF, so the label, dialogs and game
            // start below run there.
            await Task.Run(() => writeAdditionalFixInfoToIni(fixProfile));
            // Marks the profile as extracted directly, without running the full detection again.
            fixProfile.FixExtracted = true;
            showSuccessLabel("ExtractionSuccessful", fixProfile);

            if (continueWithFixInstall)
            {
                installFix(fixProfile);
                // InstallGeo11 comes after installFix because it targets the wrapper files that
                // installFix's re-detection found.
                InstallGeo11(fixProfile);
                if (startGameAfterDownload)
                {
                    myWindow.startGame(playMode, fixProfile);
                }
            }
            else if (continueWithNextFixDownload)
            {
                // Without an install, a batch download moves on to the next fix instead.
                downloadNext3dFix();
            }
        }

        /// <summary>
        /// True when the installed 3DMigoto is older than the one the program ships
        /// </summary>
        public bool is3DMigotoUpdateAvailable(FixProfile fixProfile)
        {
            // Example: an installed DX11 3DMigoto at "1.3.11" against a shipped "1.3.16" gives
            // true. A missing shipped dll (null) or a non-numeric installed version gives false.
            return fixProfile.WrapperType == WrapperType._3dmigoto_DX11 && fixProfile.FixInstalled &&
                   isVersionASmallerThanVersionB(fixProfile.WrapperVersion, getLatest3dMigotoVersionNumber());
        }

        /// <summary>
        /// Replaces the installed 3DMigoto dlls by the ones the program ships (Tools\3Dmigoto), keeping the fix's ini, shaders and
        /// whether the fix is disabled; without force only when an update is available. True when the files were replaced.
        /// </summary>
        public bool updateInstalledMigotoFiles(FixProfile fixProfile, bool force = false)
        {
            // force skips the version check, for example to reinstall the shipped files over an
            // equal version.
            if (!force && !is3DMigotoUpdateAvailable(fixProfile))
            {
                return false;
            }
            // The wrapper's own detected architecture is preferred; the game exe's architecture is
            // used only when it is Unknown.
            string sourcePath = getToolsWrapperPath("3Dmigoto_" + (fixProfile.WrapperArchitecture == FileArchitecture.Unknown ? getFileArchitecture(fixProfile.GameLauncherPath) : fixProfile.WrapperArchitecture));
            // Only installed files whose names appear in MigotoDlls are replaced; other wrapper
            // files are left alone.
            List<string> migotoDllPaths = fixProfile.WrapperFilePaths.Where(x => MigotoDlls.Contains(Path.GetFileName(x), StringComparer.OrdinalIgnoreCase)).ToList();
            // Without the Tools folder or an installed 3DMigoto dll, nothing is copied and the
            // result is false.
            if (!Directory.Exists(sourcePath) || migotoDllPaths.Count == 0)
            {
                return false;
            }

            foreach (string migotoDllPath in migotoDllPaths)
            {
                // A dll named with "_disabled" keeps that suffix, so a fix the user disabled stays
                // disabled after the update.
                string suffix = Path.GetFileNameWithoutExtension(migotoDllPath).EndsWith("_disabled", StringComparison.OrdinalIgnoreCase) ? "_disabled" : "";
                foreach (string sourceDll in Directory.GetFiles(sourcePath, "*.dll"))
                {
                    // The shipped d3d11.dll takes the installed dll's name; every other shipped
                    // dll keeps its own. Example: installed dxgi_disabled.dll gives "dxgi" +
                    // "_disabled" + ".dll", while d3dcompiler_46.dll is copied unchanged.
                    string targetName = Path.GetFileNameWithoutExtension(sourceDll).Equals("d3d11", StringComparison.OrdinalIgnoreCase)
                        ? Path.GetFileNameWithoutExtension(migotoDllPath).Replace("_disabled", "") + suffix + ".dll"
                        : Path.GetFileName(sourceDll);
                    // Existing files are overwritten in the installed dll's folder. Only *.dll
                    // files are copied, so the fix's ini and shader files stay as they were.
                    File.Copy(sourceDll, Path.Combine(Path.GetDirectoryName(migotoDllPath), targetName), true);
                }
            }

            // Detection runs again so WrapperVersion shows the newly copied version.
            setFixProfileData(fixProfile);
            return true;
        }

        public int updateAllInstalledMigotoFiles()
        {
            // Counts only the profiles whose files were actually replaced. Profiles that disallow
            // the update are skipped, and errors are logged without counting.
            int updateCount = 0;
            foreach (FixProfile fixProfile in FixProfiles)
            {
                try
                {
                    if (fixProfile.Allow3dMigotoUpdate == 1 && updateInstalledMigotoFiles(fixProfile))
                    {
                        updateCount++;
                    }
                }
                catch (Exception e)
                {
                    LogError(e);
                }
            }
            return updateCount;
        }

        /// <summary>
        /// The game list's filter: the title contains the search text, the game is installed when only installed games are listed, and the
        /// fix matches the fix type filter (its index in comboBox_FixTypeFilter: AllFixTypes, _3dmigoto, Helixmod, OpenGLwrapper, VulkanWrapper,
        /// NotFixed, VerifiedFixes, UnverifiedFixes, Unity, UE3, UE4, CompatibleToNvidiaDx9, CompatibleToNvidiaDx11, CompatibleToLatestDrivers, VrCompatible)
        /// </summary>
        internal static bool isShownByFilter(FixProfile fixProfile, string searchText, bool installedOnly, int fixTypeFilter)
        {
            // && binds tighter than ||, so the profile is hidden when a search text is given and
            // the title lacks it (ignoring case), or when only installed games are wanted and this
            // one is not installed.
            if (!string.IsNullOrEmpty(searchText) && (fixProfile.GameTitle ?? "").IndexOf(searchText, StringComparison.OrdinalIgnoreCase) < 0 || installedOnly && !fixProfile.GameInstalled)
            {
                return false;
            }
            string[] wrapperFilters = { "_3dmigoto", "Helixmod", "OpenGLwrapper", "VulkanWrapper" };
            string[] engineFilters = { "Unity", "Unreal Engine 3", "Unreal Engine 4" };
            // "Latest drivers" means the compatibility flag is 1 and no driver version is pinned:
            // the version is empty or "Default".
            Func<int, string, bool> compatibleToLatestDriver = (compatible, driverVersion) => compatible == 1 && (string.IsNullOrEmpty(driverVersion) || driverVersion == "Default");
            switch (fixTypeFilter)
            {
                case 1: case 2: case 3: case 4:
                    // The name of the wrapper enum is matched by prefix. Filter 1 ("_3dmigoto"),
                    // for example, matches _3dmigoto_DX11.
                    return fixProfile.WrapperType.ToString().StartsWith(wrapperFilters[fixTypeFilter - 1], StringComparison.OrdinalIgnoreCase);
                case 5:
                    // "Not fixed" means the profile has no download URL.
                    return fixProfile.DownloadUrls.Count == 0;
                case 6:
                    return fixProfile.FixState != FixState.Unknown;
                case 7:
                    return fixProfile.FixState == FixState.Unknown;
                case 8: case 9: case 10:
                    // GameEngine is matched by prefix, so filter 10 ("Unreal Engine 4") also
                    // matches "Unreal Engine 4.27". A null engine matches none of these.
                    return (fixProfile.GameEngine ?? "").StartsWith(engineFilters[fixTypeFilter - 8], StringComparison.OrdinalIgnoreCase);
                case 11:
                    return fixProfile.CompatibleToNvidiaDx9 == 1;
                case 12:
                    return fixProfile.CompatibleToNvidiaDx11 == 1;
                case 13:
                    return compatibleToLatestDriver(fixProfile.CompatibleToNvidiaDx9, fixProfile.DriverVersionNvidiaDx9) || compatibleToLatestDriver(fixProfile.CompatibleToNvidiaDx11, fixProfile.DriverVersionNvidiaDx11);
                case 14:
                    return fixProfile.CompatibleToVr == 1;
                // Filter 0 (all fix types) and any index without a case show every profile that
                // passed the checks above.
                default:
                    return true;
            }
        }

        

        /// <summary>
        /// Writes the Steam data of every fix profile with a Steam App ID into the SteamDB table that the Steam search of the profile editor reads
        /// </summary>
        public void insertReferenceDataIntoDb()
        {
            DBConnect connection = new DBConnect();
            // When the connection cannot be opened, nothing is written and no error is raised
            // here.
            if (!connection.OpenConnection())
            {
                return;
            }
            try
            {
                // Only profiles with a Steam App ID are sent, one statement each.
                foreach (FixProfile fixProfile in FixProfiles.Where(fixProfile => !string.IsNullOrEmpty(fixProfile.SteamAppId)))
                {
                    // MySQL's REPLACE INTO removes an existing row with the same key value and
                    // inserts the new one, so running this again updates rows rather than adding
                    // them. Values are bound as named parameters.
                    using (var command = new MySql.Data.MySqlClient.MySqlCommand(
                        "REPLACE INTO SteamDB (id, gameTitle, relativeExePath, gameLauncherExe, iconUrl, steamInstallDir) " +
                        "VALUES (@id, @gameTitle, @relativeExePath, @gameLauncherExe, @iconUrl, @steamInstallDir)", connection.connection))
                    {
                        command.Parameters.AddWithValue("@id", fixProfile.SteamAppId);
                        command.Parameters.AddWithValue("@gameTitle", fixProfile.GameTitle);
                        command.Parameters.AddWithValue("@relativeExePath", fixProfile.RelFixInstallPath);
                        command.Parameters.AddWithValue("@gameLauncherExe", fixProfile.GameLauncherExe);
                        command.Parameters.AddWithValue("@iconUrl", fixProfile.IconUrl);
                        command.Parameters.AddWithValue("@steamInstallDir", fixProfile.InstallDirName);
                        command.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                // The connection is closed even when a statement throws. The exception itself
                // still reaches the caller.
                connection.CloseConnection();
            }
        }
    }
}
