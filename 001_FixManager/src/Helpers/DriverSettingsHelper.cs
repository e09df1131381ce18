/*
 * Builds and applies graphics-driver profile settings in two ways: by assembling XML profile files
 * and running the profile inspector executable from the Tools folder with -silent, and by editing
 * the driver's settings store directly through NvAPIWrapper sessions. On the file path, the stored
 * user preferences and the active display profile feed CreateGlobalNipFile2D or
 * CreateGlobalNipFile3D. These builders concatenate ProfileSetting nodes from the small
 * per-setting helpers, and InstallGlobalDriverProfileAsync installs a static base file first and
 * the generated file after it. On the direct path, each method opens its own session, finds or
 * creates the global or per-application profile, sets numeric settings and calls Save before the
 * session is disposed. Convergence values are stored in the driver as the raw bit pattern of a
 * float, converted by InterpretAsUint and InterpretAsFloat.
 */
using FixManager.Model;
using FixManager.Properties;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace FixManager.Helpers
{
    /// <summary>
    /// Every member is static and each call opens its own session or rebuilds its own file, so
    /// nothing is shared between calls except the files on disk and the driver's settings store.
    /// </summary>
    public class DriverSettingsHelper
    {
        #region Enums

        /// <summary>
        /// Members take the implicit values 0, 1 and 2.
        /// </summary>
        public enum GsyncMode
        {
            Off,
            FullscreenOnly,
            WindowedAndFullscreen
        }

        /// <summary>
        /// The numeric values line up with the selection cases of CreateVerticalSyncSetting, from 0
        /// application controlled to 5 fast, so a stored int selection and this enum describe the
        /// same choice; SetVsyncMode and GetCurrentVsyncMode map each member to a pair of raw
        /// driver values.
        /// </summary>
        public enum VsyncMode
        {
            ApplicationControlled = 0,
            Off = 1,
            On = 2,
            Adaptive = 3,
            AdaptiveHalf = 4,
            Fast = 5
        }

        /// <summary>
        /// Values 0 to 2 match the technologySelection cases in CreateMonitorTechnologySettings;
        /// SetMonitorTechnology takes this enum for the direct driver path.
        /// </summary>
        public enum MonitorTechnology
        {
            Gsync = 0,
            Ulmb = 1,
            FixedRefreshRate = 2
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns one indented ProfileSetting element ending in a newline, meant to be spliced
        /// between the Settings tags of a profile file; the name is inserted verbatim and the ID
        /// and value are written in decimal. Example: ("Name", 5, 7) gives five lines with
        /// SettingID 5 and SettingValue 7.
        /// </summary>
        public static string CreateSingleProfileSettingNode(string settingNameInfo, uint settingID, uint settingValue)
        {
            return
                "      <ProfileSetting>" + Environment.NewLine +
                "        <SettingNameInfo>" + settingNameInfo + "</SettingNameInfo>" + Environment.NewLine +
                "        <SettingID>" + settingID.ToString() + "</SettingID>" + Environment.NewLine +
                "        <SettingValue>" + settingValue.ToString() + "</SettingValue>" + Environment.NewLine +
                "      </ProfileSetting>" + Environment.NewLine;
        }

        /// <summary>
        /// Writes the generated 2D global profile file and returns its path, or returns null when
        /// no setting applies or writing fails. Each block is guarded by its own enabled flag from
        /// the user settings and appends nodes to the string. When nothing was added, a leftover
        /// file from an earlier run is deleted so InstallGlobalDriverProfileAsync will not apply
        /// old values again.
        /// </summary>
        public static string CreateGlobalNipFile2D(FixProfile fixProfile)
        {
            Console.WriteLine("CreateGlobalNipFile2D");
            // Set by every block that appends nodes; at the end it decides between writing the
            // file and removing an old one.
            bool settingFilled = false;
            // Opening of the profile XML; the closing tags are appended after all setting blocks,
            // so any new block has to go between this and the closing section.
            string settingsString =
                "<?xml version=\"1.0\" encoding=\"utf-16\"?>" + Environment.NewLine +
                "<ArrayOfProfile>" + Environment.NewLine +
                "  <Profile>" + Environment.NewLine +
                "    <ProfileName>Base Profile</ProfileName>" + Environment.NewLine +
                "    <Executeables />" + Environment.NewLine +
                "    <Settings>" + Environment.NewLine;

            // The display profile picked by the stored ActiveDisplayProfile key supplies the
            // scanline sync state that overrides the user's sync choices below.
            var activeDisplayProfile = DisplayProfiles.getDisplayProfiles(fixProfile)[Properties.Settings.Default.ActiveDisplayProfile];

            //vertical sync
            if(fixProfile != null && activeDisplayProfile.ScanlineSync2dEnabled && activeDisplayProfile.ScanlineIndex2d != "Off" && activeDisplayProfile.ScanlineIndex2d != "0")
            {
                //disable vsync for scanline sync
                settingFilled = true;
                // Selection 1 is the Off case of CreateVerticalSyncSetting, used whenever scanline
                // sync is enabled with an index other than "Off" or "0"; the user's own vsync
                // preference is then ignored.
                settingsString = settingsString + CreateVerticalSyncSetting(1);
            }
            else if(Settings.Default.DrsVerticalSync2Denabled)
            {
                settingFilled = true;
                // The stored int is passed through as the CreateVerticalSyncSetting selection, so
                // only 0 to 5 emit the vsync pair; any other value still emits the smooth AFR
                // node.
                settingsString = settingsString + CreateVerticalSyncSetting(Settings.Default.DrsVerticalSync2D);
            }

            //Monitor Techonolgie
            if(fixProfile != null && activeDisplayProfile.ScanlineSync2dEnabled && activeDisplayProfile.ScanlineIndex2d != "Off" && activeDisplayProfile.ScanlineIndex2d != "0")
            {
                // disable monitor technology settings for scanline sync
                settingFilled = true;
                // Technology 2 is the fixed refresh rate case, which turns the G-Sync modes off,
                // under the same scanline condition as the vsync block.
                settingsString = settingsString + CreateMonitorTechnologySettings(2);
            }
            else if (Settings.Default.DrsMonitorTechnology2Denabled)
            {
                settingFilled = true;
                // The stored G-Sync mode is passed only when its own flag is set; otherwise the
                // default -1 selects fullscreen-and-windowed for technology 0.
                if (Settings.Default.DrsGsyncMode2Denabled)
                    settingsString = settingsString + CreateMonitorTechnologySettings(Settings.Default.DrsMonitorTechnology2D, Settings.Default.DrsGsyncMode2D);
                else
                    settingsString = settingsString + CreateMonitorTechnologySettings(Settings.Default.DrsMonitorTechnology2D);
            }

            //PreferredRefreshRate
            if (Settings.Default.DrsPreferredRefreshRate2Denabled)
            {
                settingFilled = true;
                // Selections other than 0 and 1 append nothing, but settingFilled is still set, so
                // the file is written even if this block contributed no node.
                settingsString = settingsString + CreatePreferredRefreshRateSettings(Settings.Default.DrsPreferredRefreshRate2D);
            }
            //Power Management Mode
            if (Settings.Default.DrsPowerManagementMode2Denabled)
            {
                settingFilled = true;
                // Selections 0 to 2 map to optimal, adaptive and maximum performance; see
                // createPowerManagementSettings.
                settingsString = settingsString + createPowerManagementSettings(Settings.Default.DrsPowerManagementMode2D);
            }
            //Max Pre Rendered Frames
            if (Settings.Default.DrsMaxPreRenderedFrames2Denabled)
            {
                settingFilled = true;
                // Selection 0 leaves the count to the application, 1 to 4 set that many frames.
                settingsString = settingsString + createPreRenderedFramesSettings(Settings.Default.DrsMaxPreRenderedFrames2D);
            }

            settingsString = settingsString +
                "    </Settings>" + Environment.NewLine +
                "  </Profile>" + Environment.NewLine +
                "</ArrayOfProfile>" + Environment.NewLine;

            // Resolved against the process's current directory rather than the executable's
            // folder, so a changed working directory moves where the file is written; the same
            // folder holds the static files used by InstallGlobalDriverProfileAsync.
            string filePath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector\\global_profiles\\generated_profile_2D.nip");
            string directory = Path.GetDirectoryName(filePath);

            if (settingFilled)
            {
                try
                {
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    // WriteAllText replaces any earlier generated file completely.
                    File.WriteAllText(filePath, settingsString);

                    return filePath;
                }
                catch (Exception ex)
                {
                    // The failure is logged and reported as null, which the installer treats as
                    // having no generated file.
                    VisionHelper.LogError(ex);
                    Console.WriteLine("error creating nip file");
                    return null;
                }

            }

            // Reached only when no block added a setting.
            if (File.Exists(filePath))
            {
                Console.WriteLine("Delete nip file");

                try
                {
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                    Console.WriteLine("nip file could not be deleted");
                }
            }

            // Null means nothing to install; File.Exists on a null path is false, so the caller
            // skips the generated install.
            return null;
        }

        /// <summary>
        /// Same shape as CreateGlobalNipFile2D but for stereo mode: it reads the 3D scanline fields
        /// and the 3D settings, writes only vertical sync, power management and pre-rendered frames
        /// nodes, and outputs generated_profile_3D.nip.
        /// </summary>
        public static string CreateGlobalNipFile3D(FixProfile fixProfile)
        {
            Console.WriteLine("createGlobalNipFile3D");

            bool settingFilled = false;
            string settingsString =
                "<?xml version=\"1.0\" encoding=\"utf-16\"?>" + Environment.NewLine +
                "<ArrayOfProfile>" + Environment.NewLine +
                "  <Profile>" + Environment.NewLine +
                "    <ProfileName>Base Profile</ProfileName>" + Environment.NewLine +
                "    <Executeables />" + Environment.NewLine +
                "    <Settings>" + Environment.NewLine;

            // Looked up the same way as in the 2D builder, by the stored active display profile
            // key.
            var activeDisplayProfile = DisplayProfiles.getDisplayProfiles(fixProfile)[Properties.Settings.Default.ActiveDisplayProfile];

            //vertical sync
            if (fixProfile != null && activeDisplayProfile.ScanlineSync3dEnabled && activeDisplayProfile.ScanlineIndex3d != "Off" && activeDisplayProfile.ScanlineIndex3d != "0")
            {
                //disable vsync for scanline sync
                settingFilled = true;
                // Active 3D scanline sync forces vsync Off exactly as in the 2D builder; no
                // monitor technology node is written in this mode.
                settingsString = settingsString + CreateVerticalSyncSetting(1);
            }
            else if (Settings.Default.DrsVerticalSync3Denabled)
            {
                settingFilled = true;
                settingsString = settingsString + CreateVerticalSyncSetting(Settings.Default.DrsVerticalSync3D);
            }

            //Power Management Mode
            if (Settings.Default.DrsPowerManagementMode3Denabled)
            {
                settingFilled = true;
                settingsString = settingsString + createPowerManagementSettings(Settings.Default.DrsPowerManagementMode3D);
            }
            //Max Pre Rendered Frames
            if (Settings.Default.DrsMaxPreRenderedFrames3Denabled)
            {
                settingFilled = true;
                settingsString = settingsString + createPreRenderedFramesSettings(Settings.Default.DrsMaxPreRenderedFrames3D);
            }

            settingsString = settingsString +
                "    </Settings>" + Environment.NewLine +
                "  </Profile>" + Environment.NewLine +
                "</ArrayOfProfile>" + Environment.NewLine;

            // A separate file name from the 2D output, so one mode never overwrites the other
            // mode's file; each file is removed only when its own builder runs with nothing to
            // write.
            string filePath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector\\global_profiles\\generated_profile_3D.nip");
            string directory = Path.GetDirectoryName(filePath);

            if (settingFilled)
            {
                try
                {
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    File.WriteAllText(filePath, settingsString);

                    return filePath;
                }
                catch(Exception ex)
                {
                    VisionHelper.LogError(ex);
                    Console.WriteLine("error creating nip file");
                    return null;
                }

            }

            // Removes a leftover 3D file so it is not installed again after all 3D options were
            // turned off.
            if (File.Exists(filePath))
            {
                Console.WriteLine("Delete nip file");

                try 
                { 
                    File.Delete(filePath);
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                    Console.WriteLine("nip file could not be deleted");
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the tear control and vsync nodes for a selection from 0 to 5 in VsyncMode order,
        /// then always appends the smooth AFR off node. Example: selection 3 gives tear control
        /// Adaptive, vsync On and smooth AFR Off, three nodes in all; an unknown selection gives
        /// only the smooth AFR node.
        /// </summary>
        public static string CreateVerticalSyncSetting(int selection)
        {
            string settingsString = "";

            switch (selection)
            {
                //Application controlled
                case 0:
                    settingsString = settingsString + CreateSingleProfileSettingNode(VsyncTearControl.SettingNameInfo, VsyncTearControl.SettingId, VsyncTearControl.Values.Standard);
                    settingsString = settingsString + CreateSingleProfileSettingNode(Vsync.SettingNameInfo, Vsync.SettingId, Vsync.Values.ApplicationControlled);
                    break;
                //Off
                case 1:
                    settingsString = settingsString + CreateSingleProfileSettingNode(VsyncTearControl.SettingNameInfo, VsyncTearControl.SettingId, VsyncTearControl.Values.Standard);
                    settingsString = settingsString + CreateSingleProfileSettingNode(Vsync.SettingNameInfo, Vsync.SettingId, Vsync.Values.Off);
                    break;
                //On
                case 2:
                    settingsString = settingsString + CreateSingleProfileSettingNode(VsyncTearControl.SettingNameInfo, VsyncTearControl.SettingId, VsyncTearControl.Values.Standard);
                    settingsString = settingsString + CreateSingleProfileSettingNode(Vsync.SettingNameInfo, Vsync.SettingId, Vsync.Values.On);
                    break;
                //Adaptive
                case 3:
                    // Adaptive differs from On only in the tear control value; both use the vsync
                    // On value.
                    settingsString = settingsString + CreateSingleProfileSettingNode(VsyncTearControl.SettingNameInfo, VsyncTearControl.SettingId, VsyncTearControl.Values.Adaptive);
                    settingsString = settingsString + CreateSingleProfileSettingNode(Vsync.SettingNameInfo, Vsync.SettingId, Vsync.Values.On);
                    break;
                //AdaptiveHalf
                case 4:
                    // Half-refresh adaptive pairs adaptive tear control with the half refresh
                    // vsync value.
                    settingsString = settingsString + CreateSingleProfileSettingNode(VsyncTearControl.SettingNameInfo, VsyncTearControl.SettingId, VsyncTearControl.Values.Adaptive);
                    settingsString = settingsString + CreateSingleProfileSettingNode(Vsync.SettingNameInfo, Vsync.SettingId, Vsync.Values.HalfRefresh);
                    break;
                 //Fast
                case 5:
                    settingsString = settingsString + CreateSingleProfileSettingNode(VsyncTearControl.SettingNameInfo, VsyncTearControl.SettingId, VsyncTearControl.Values.Standard);
                    settingsString = settingsString + CreateSingleProfileSettingNode(Vsync.SettingNameInfo, Vsync.SettingId, Vsync.Values.Fast);
                    break;
            }

            // disable smooth AFR setting
            settingsString = settingsString + CreateSingleProfileSettingNode(VsyncSmoothAfr.SettingNameInfo, VsyncSmoothAfr.SettingId, VsyncSmoothAfr.Values.Off);

            return settingsString;
        }

        /// <summary>
        /// Returns nodes for technology 0 (G-Sync), 1 (ULMB) or 2 (fixed refresh rate); any other
        /// value gives an empty string. For G-Sync, -1 and 1 write fullscreen-and-windowed mode
        /// nodes, 0 writes fullscreen-only, and any other value writes no mode nodes, while the
        /// request, state and global feature nodes are added in every G-Sync case.
        /// </summary>
        public static string CreateMonitorTechnologySettings(int technologySelection, int gsyncModeSelection = -1)
        {
            string settingsString = "";

            switch (technologySelection)
            {
                // G-Sync
                case 0:
                    // -1 is the default taken when the caller passes no G-Sync mode.
                    if (gsyncModeSelection == -1)
                    {
                        settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppMode.SettingNameInfo, GsyncAppMode.SettingId, GsyncAppMode.Values.FullscreenAndWindowed);
                        settingsString = settingsString + CreateSingleProfileSettingNode(GsyncGlobalMode.SettingNameInfo, GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.FullscreenAndWindowed);
                    }
                    if (gsyncModeSelection == 0)
                    {
                        settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppMode.SettingNameInfo, GsyncAppMode.SettingId, GsyncAppMode.Values.FullscreenOnly);
                        settingsString = settingsString + CreateSingleProfileSettingNode(GsyncGlobalMode.SettingNameInfo, GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.FullscreenOnly);
                    }
                    else if (gsyncModeSelection == 1)
                    {
                        settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppMode.SettingNameInfo, GsyncAppMode.SettingId, GsyncAppMode.Values.FullscreenAndWindowed);
                        settingsString = settingsString + CreateSingleProfileSettingNode(GsyncGlobalMode.SettingNameInfo, GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.FullscreenAndWindowed);
                    }
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppRequest.SettingNameInfo, GsyncAppRequest.SettingId, GsyncAppRequest.Values.Allow);
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppState.SettingNameInfo, GsyncAppState.SettingId, GsyncAppState.Values.Allow);
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncGlobalFeature.SettingNameInfo, GsyncGlobalFeature.SettingId, GsyncGlobalFeature.Values.On);
                    break;
                // Ulmb
                case 1:
                    // ULMB and fixed refresh rate both switch the app and global G-Sync modes off
                    // and differ only in the app state value.
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppMode.SettingNameInfo, GsyncAppMode.SettingId, GsyncAppMode.Values.Off);
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncGlobalMode.SettingNameInfo, GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.Off);
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppState.SettingNameInfo, GsyncAppState.SettingId, GsyncAppState.Values.ULMB);
                    break;
                // Fixed refresh rate
                case 2:
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppMode.SettingNameInfo, GsyncAppMode.SettingId, GsyncAppMode.Values.Off);
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncGlobalMode.SettingNameInfo, GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.Off);
                    settingsString = settingsString + CreateSingleProfileSettingNode(GsyncAppState.SettingNameInfo, GsyncAppState.SettingId, GsyncAppState.Values.FixedRefreshRate);
                    break;
            }

            return settingsString;
        }

        /// <summary>
        /// Selection 0 gives application controlled and 1 highest available; other values return an
        /// empty string.
        /// </summary>
        public static string CreatePreferredRefreshRateSettings(int selection)
        {
            string settingsString = "";

            switch (selection)
            {
                // Application controlled
                case 0:
                    settingsString = settingsString + CreateSingleProfileSettingNode(PreferredRefreshRate.SettingNameInfo, PreferredRefreshRate.SettingId, PreferredRefreshRate.Values.ApplicationControlled);
                    break;
                // Highest available
                case 1:
                    settingsString = settingsString + CreateSingleProfileSettingNode(PreferredRefreshRate.SettingNameInfo, PreferredRefreshRate.SettingId, PreferredRefreshRate.Values.HighestAvailable);
                    break;
            }

            return settingsString;
        }

        /// <summary>
        /// Selection 0 is optimal, 1 adaptive and 2 maximum performance; other values return an
        /// empty string.
        /// </summary>
        public static string createPowerManagementSettings(int selection)
        {
            string settingsString = "";

            switch (selection)
            {
                // Optimal Performance
                case 0:
                    settingsString = settingsString + CreateSingleProfileSettingNode(PowerManagementMode.SettingNameInfo, PowerManagementMode.SettingId, PowerManagementMode.Values.OptimalPerformance);
                    break;
                // Adaptive
                case 1:
                    settingsString = settingsString + CreateSingleProfileSettingNode(PowerManagementMode.SettingNameInfo, PowerManagementMode.SettingId, PowerManagementMode.Values.Adaptive);
                    break;
                // Prefer maximum performance
                case 2:
                    settingsString = settingsString + CreateSingleProfileSettingNode(PowerManagementMode.SettingNameInfo, PowerManagementMode.SettingId, PowerManagementMode.Values.MaximumPerformance);
                    break;
            }

            return settingsString;
        }

        /// <summary>
        /// Selection 0 defers to the application and 1 to 4 set that many frames; other values
        /// return an empty string.
        /// </summary>
        public static string createPreRenderedFramesSettings(int selection)
        {
            string settingsString = "";

            switch (selection)
            {
                // Use the 3D application setting
                case 0:
                    settingsString = settingsString + CreateSingleProfileSettingNode(MaxPreRenderedFrames.SettingNameInfo, MaxPreRenderedFrames.SettingId, MaxPreRenderedFrames.Values.ApplicationControlled);
                    break;
                // 1 Frame
                case 1:
                    settingsString = settingsString + CreateSingleProfileSettingNode(MaxPreRenderedFrames.SettingNameInfo, MaxPreRenderedFrames.SettingId, MaxPreRenderedFrames.Values._1frame);
                    break;
                // 2 Frames
                case 2:
                    settingsString = settingsString + CreateSingleProfileSettingNode(MaxPreRenderedFrames.SettingNameInfo, MaxPreRenderedFrames.SettingId, MaxPreRenderedFrames.Values._2frames);
                    break;
                // 3 Frames
                case 3:
                    settingsString = settingsString + CreateSingleProfileSettingNode(MaxPreRenderedFrames.SettingNameInfo, MaxPreRenderedFrames.SettingId, MaxPreRenderedFrames.Values._3frames);
                    break;
                // 4 Frames
                case 4:
                    settingsString = settingsString + CreateSingleProfileSettingNode(MaxPreRenderedFrames.SettingNameInfo, MaxPreRenderedFrames.SettingId, MaxPreRenderedFrames.Values._4frames);
                    break;
            }

            return settingsString;
        }

        /// <summary>
        /// Runs on a thread-pool task and applies up to two profile files with the inspector tool:
        /// a static base file chosen by stereo state and user flags, then the file generated for
        /// the current mode. Nothing happens when NeverInstallProfiles is set. Each install step
        /// logs and swallows its own errors, so a failed base install does not stop the generated
        /// install, and awaiting the task waits for the whole sequence.
        /// </summary>
        public static Task InstallGlobalDriverProfileAsync(FixProfile fixProfile = null)
        {
            return Task.Run(() =>
            {
                // Stays empty when neither static profile is enabled; File.Exists on an empty path
                // is false, so the base install is then skipped.
                string nip2dFilepath = "";
                string nipGeneratedFilepath = "";
                var nipInspectorPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector", "nvidiaProfileInspector.exe");

                // Checked before any file is generated, so with this flag set the generated files
                // are neither written nor deleted.
                if(FixManager.Properties.Settings.Default.NeverInstallProfiles)
                {
                    return;
                }

                //prepare global nip file
                if (ProgramSettings.Stereo3dState.StereoEnabled && FixManager.Properties.Settings.Default.InstallGlobal3dProfile)
                {
                    // The 3D base file is chosen only when stereo is on and its flag is set;
                    // otherwise the 2D flag is checked, even in stereo mode.
                    nip2dFilepath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector\\global_profiles\\profile_3d.nip");

                }
                else if (FixManager.Properties.Settings.Default.InstallGlobal2dProfile)
                {
                    nip2dFilepath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector\\global_profiles\\profile_2d.nip");
                }

                //generate nip file for current mode and install it
                if (ProgramSettings.Stereo3dState.StereoEnabled)
                {
                    // Which builder runs depends on stereo state alone, independent of which
                    // static file was chosen above.
                    nipGeneratedFilepath = CreateGlobalNipFile3D(fixProfile);
                }
                else
                {
                    nipGeneratedFilepath = CreateGlobalNipFile2D(fixProfile);
                }

                try
                {
                    // Both the chosen file and the tool must exist; the tool is started with the
                    // quoted path and -silent, with its own folder as working directory.
                    if (File.Exists(nip2dFilepath) && File.Exists(nipInspectorPath))
                    {
                        Console.WriteLine("Install global profile: " + nip2dFilepath);
                        
                        var process = new Process();
                        process.StartInfo.FileName = nipInspectorPath;
                        process.StartInfo.Arguments = "\"" + nip2dFilepath + "\" -silent";
                        process.StartInfo.WorkingDirectory = Path.GetDirectoryName(nipInspectorPath);
                        process.Start();

                        // The base install is waited for only when a generated file follows, so
                        // the two tool runs happen one after the other and the generated settings
                        // are applied after the base ones; with no generated file the task does
                        // not wait for the tool to exit.
                        if(File.Exists(nipGeneratedFilepath))
                        {
                            process.WaitForExit();
                        }
                        process.Dispose();
                    }
                }
                catch(Exception ex)
                {
                    VisionHelper.LogError(ex);
                    Console.WriteLine("Failed to install global driver profile");
                }

                try
                {
                    // The generated install is always waited for, so the task completes only after
                    // the tool has exited.
                    if (File.Exists(nipGeneratedFilepath) && File.Exists(nipInspectorPath))
                    {
                        Console.WriteLine("Install generated global profile: " + nipGeneratedFilepath);

                        var process = new Process() { StartInfo = { FileName = nipInspectorPath, Arguments = "\"" + nipGeneratedFilepath + "\" -silent", WorkingDirectory = Path.GetDirectoryName(nipInspectorPath) } };
                        process.Start();
                        process.WaitForExit();
                        process.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                    Console.WriteLine("Failed to install global driver profile");
                }
            });
        }

        /// <summary>
        /// Installs a given profile file synchronously with the inspector tool, blocking the caller
        /// until the tool exits; it does nothing if either the file or the tool is missing.
        /// </summary>
        public static void InstallNpiProfile(string nipFilePath)
        {
            var nipInspectorPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector", "nvidiaProfileInspector.exe");

            //install nip file 
            if (File.Exists(nipFilePath) && File.Exists(nipInspectorPath))
            {
                Console.WriteLine("Install NPI profile: " + nipFilePath);
                var process = new Process() { StartInfo = { FileName = nipInspectorPath, Arguments = "\"" + nipFilePath + "\" -silent", WorkingDirectory = Path.GetDirectoryName(nipInspectorPath) } };
                process.Start();
                process.WaitForExit();
                process.Dispose();
            }
        }

        /// <summary>
        /// Installs the NipFilePath2D file of the given profile the same way as InstallNpiProfile,
        /// blocking until the tool exits; fixProfile must be non-null because its path is read
        /// directly.
        /// </summary>
        public static void Install2DProfile(FixProfile fixProfile)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            var nipInspectorPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector", "nvidiaProfileInspector.exe");

            if (File.Exists(fixProfile.NipFilePath2D) && File.Exists(nipInspectorPath))
            {
                Console.WriteLine("Install 2D profile");
                var process = new Process() { StartInfo = { FileName = nipInspectorPath, Arguments = "\"" + fixProfile.NipFilePath2D + "\" -silent", WorkingDirectory = Path.GetDirectoryName(nipInspectorPath) } };
                process.Start();
                process.WaitForExit();
                process.Dispose();
            }
        }

        /// <summary>
        /// 3D counterpart of Install2DProfile, using NipFilePath3D.
        /// </summary>
        public static void Install3DProfile(FixProfile fixProfile)
        {
            var mainWindow = (MainWindow)System.Windows.Application.Current.MainWindow;
            var nipInspectorPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\NvidiaProfileInspector", "nvidiaProfileInspector.exe");

            if (File.Exists(fixProfile.NipFilePath3D) && File.Exists(nipInspectorPath))
            {
                Console.WriteLine("Install 3D profile");
                var process = new Process() { StartInfo = { FileName = nipInspectorPath, Arguments = "\"" + fixProfile.NipFilePath3D + "\" -silent", WorkingDirectory = Path.GetDirectoryName(nipInspectorPath) } };
                process.Start();
                process.WaitForExit();
                process.Dispose();
            }
        }

        /// <summary>
        /// Writes the vsync choice straight into the driver's global profile instead of through a
        /// file. Every mode first writes smooth AFR off and then a fixed pair of vsync mode and
        /// tear control values. GetCurrentVsyncMode recognises exactly these pairs, so a change to
        /// one table has to be made in the other as well. Nothing is saved when there is no global
        /// profile, and any exception is logged and dropped.
        /// </summary>
        public static void SetVsyncMode(VsyncMode vsyncMode)
        {
            try
            {
                using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                {
                    var globalDriverProfile = session.CurrentGlobalProfile;
                    // Returning here skips Save, so no setting is changed.
                    if (globalDriverProfile == null) return;

                    // smooth AFR off
                    globalDriverProfile.SetSetting(0x101AE763u, 0u);

                    // 0x00A879CF: vertical sync mode, 0x005A375C: vertical sync tear control
                    switch (vsyncMode)
                    {
                        case VsyncMode.Adaptive:
                            // Same vsync mode value as On below; the tear control value is what
                            // makes this adaptive.
                            globalDriverProfile.SetSetting(0x00A879CFu, 0x47814940u);
                            globalDriverProfile.SetSetting(0x005A375Cu, 0x99941284u);
                            break;
                        case VsyncMode.AdaptiveHalf:
                            globalDriverProfile.SetSetting(0x00A879CFu, 0x32610244u);
                            globalDriverProfile.SetSetting(0x005A375Cu, 0x99941284u);
                            break;
                        case VsyncMode.ApplicationControlled:
                            globalDriverProfile.SetSetting(0x00A879CFu, 0x60925292u);
                            globalDriverProfile.SetSetting(0x005A375Cu, 0x96861077u);
                            break;
                        case VsyncMode.Fast:
                            globalDriverProfile.SetSetting(0x00A879CFu, 0x18888888u);
                            globalDriverProfile.SetSetting(0x005A375Cu, 0x96861077u);
                            break;
                        case VsyncMode.Off:
                            globalDriverProfile.SetSetting(0x00A879CFu, 0x08416747u);
                            globalDriverProfile.SetSetting(0x005A375Cu, 0x96861077u);
                            break;
                        case VsyncMode.On:
                            globalDriverProfile.SetSetting(0x00A879CFu, 0x47814940u);
                            globalDriverProfile.SetSetting(0x005A375Cu, 0x96861077u);
                            break;
                    }

                    // Save commits the changes to the driver's settings store before the using
                    // block disposes the session.
                    session.Save();
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Sets the G-Sync related global settings for the chosen technology and returns true when
        /// the stored app state before the change differed from the target state. Unlike
        /// SetVsyncMode, exceptions from the session are not caught here and reach the caller.
        /// Example: if the app state already holds the ULMB value and Ulmb is requested, the values
        /// are rewritten and saved but false is returned.
        /// </summary>
        public static bool SetMonitorTechnology(MonitorTechnology monitorTechnology)
        {
            bool userChanges = false;
            using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
            {
                var globalDriverProfile = session.CurrentGlobalProfile;
                // Returns false, meaning no change, without saving anything.
                if (globalDriverProfile == null) return false;

                // Read before any write, so the comparisons below see the previous value.
                uint gsyncAppState = (uint)globalDriverProfile.GetSetting(GsyncAppState.SettingId).CurrentValue;
                Console.WriteLine("gsyncAppState: " + gsyncAppState);

                switch (monitorTechnology)
                {
                    case MonitorTechnology.FixedRefreshRate:

                        if(gsyncAppState != GsyncAppState.Values.FixedRefreshRate)
                        {
                            userChanges = true;
                        }

                        globalDriverProfile.SetSetting(GsyncAppMode.SettingId, GsyncAppMode.Values.Off);
                        globalDriverProfile.SetSetting(GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.Off);
                        globalDriverProfile.SetSetting(GsyncAppState.SettingId, GsyncAppState.Values.FixedRefreshRate);
                        break;
                    case MonitorTechnology.Ulmb:

                        if (gsyncAppState != GsyncAppState.Values.ULMB)
                        {
                            userChanges = true;
                        }

                        globalDriverProfile.SetSetting(GsyncAppMode.SettingId, GsyncAppMode.Values.Off);
                        globalDriverProfile.SetSetting(GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.Off);
                        globalDriverProfile.SetSetting(GsyncAppState.SettingId, GsyncAppState.Values.ULMB);
                        break;

                    case MonitorTechnology.Gsync:
                        // G-Sync counts as unchanged when the app state is already Allow; the mode
                        // settings are not compared.
                        if (gsyncAppState != GsyncAppState.Values.Allow)
                        {
                            userChanges = true;
                        }

                        globalDriverProfile.SetSetting(GsyncAppMode.SettingId, GsyncAppMode.Values.FullscreenAndWindowed);
                        globalDriverProfile.SetSetting(GsyncGlobalMode.SettingId, GsyncAppMode.Values.FullscreenAndWindowed);
                        globalDriverProfile.SetSetting(GsyncAppState.SettingId, GsyncAppState.Values.Allow);
                        globalDriverProfile.SetSetting(GsyncAppRequest.SettingId, GsyncAppRequest.Values.Allow);
                        globalDriverProfile.SetSetting(GsyncGlobalFeature.SettingId, GsyncGlobalFeature.Values.On);
                        break;
                }

                // Saved on every call, even when nothing differed.
                session.Save();
            }

            return userChanges;
        }

        /// <summary>
        /// Reads the two raw values written by SetVsyncMode and maps the pair back to a VsyncMode.
        /// A missing global profile or any pair not in the table yields ApplicationControlled, so a
        /// combination set by other means reads as application controlled. Exceptions are not
        /// caught.
        /// </summary>
        public static VsyncMode GetCurrentVsyncMode()
        {
            using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
            {
                var globalDriverProfile = session.CurrentGlobalProfile;
                if (globalDriverProfile == null) return VsyncMode.ApplicationControlled;

                var vSyncModeSetting = (uint)globalDriverProfile.GetSetting(0x00A879CFu).CurrentValue;
                var vsyncTearControlSetting = (uint)globalDriverProfile.GetSetting(0x005A375Cu).CurrentValue;

                // Each pair is distinct, so the checks can run in any order; tear control is what
                // separates Adaptive from On.
                if (vSyncModeSetting == 0x47814940u && vsyncTearControlSetting == 0x99941284u)
                    return VsyncMode.Adaptive;
                if (vSyncModeSetting == 0x32610244u && vsyncTearControlSetting == 0x99941284u)
                    return VsyncMode.AdaptiveHalf;
                if (vSyncModeSetting == 0x60925292u && vsyncTearControlSetting == 0x96861077u)
                    return VsyncMode.ApplicationControlled;
                if (vSyncModeSetting == 0x18888888u && vsyncTearControlSetting == 0x96861077u)
                    return VsyncMode.Fast;
                if (vSyncModeSetting == 0x08416747u && vsyncTearControlSetting == 0x96861077u)
                    return VsyncMode.Off;
                if (vSyncModeSetting == 0x47814940u && vsyncTearControlSetting == 0x96861077u)
                    return VsyncMode.On;
            }

            return VsyncMode.ApplicationControlled;
        }

        /// <summary>
        /// Returns the IEEE 754 bit pattern of a float as a uint by writing its bytes from index 3
        /// down to 0 as hex and parsing the result. On a little-endian machine this gives the plain
        /// bit pattern: 1.0f has bytes 00 00 80 3F, the loop builds "3F800000" and the result is
        /// 0x3F800000 (1065353216).
        /// </summary>
        public static uint InterpretAsUint(float number)
        {
            byte[] NoInBytes = BitConverter.GetBytes(number);

            string hexString = "";
            // On little-endian hardware index 3 is the most significant byte, so it has to come
            // first for the hex string to read in normal order.
            for (int i = 3; i >= 0; i--)
            {
                string hex = NoInBytes[i].ToString("X2");
                hexString = hexString + hex;
            }

            return Convert.ToUInt32(hexString, 16);
        }

        /// <summary>
        /// Inverse of InterpretAsUint: formats the uint as hex, parses it back to the same uint and
        /// reinterprets its bytes as a float, so 0x3F800000 gives 1.0f. Dropped leading zeros do
        /// not change the value, as 0x00000001 formats as "1" and parses back to 1; any exception
        /// returns 0f.
        /// </summary>
        public static float InterpretAsFloat(uint number)
        {
            try
            {
                // Convert the uint into hexadecimal format as a string, truncating any leading zeros.
                string hexString = number.ToString("X");
                if (hexString.StartsWith("0x")) hexString = hexString.Substring(2);
                // Parse that hexadecimal string as an actual integer in System.UInt32 format.
                uint hexInt = UInt32.Parse(hexString, System.Globalization.NumberStyles.AllowHexSpecifier);
                // Convert that integer into a byte array, and then back into a full 32-bit floating point number.
                float output = BitConverter.ToSingle(BitConverter.GetBytes(hexInt), 0);
                return output;
            }
            catch (Exception)
            {
                return 0f;
            }
        }

        /// <summary>
        /// Runs on a thread-pool task and sets the global preferred refresh rate setting to 0,
        /// which its comment calls application controlled, only when the driver version reported by
        /// NvApi is above the threshold checked here; otherwise the driver is left untouched.
        /// Errors, including a failed version query, are logged and swallowed.
        /// </summary>
        public static Task ResetPreferredRefreshRateForGlobalDriverProfileAsync()
        {
            return Task.Run(() =>
            {
                try
                {
                    if (NvApi.GetGeforceDriverVersion() > 42531u)
                    {
                        using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                        {
                            var globalDriverProfile = session.CurrentGlobalProfile;
                            // With no global profile the task ends without saving.
                            if (globalDriverProfile == null) return;

                            // preferred refresh rate: application controlled
                            globalDriverProfile.SetSetting(0x0064B541u, 0u);
                            session.Save();
                        }
                    }
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                }
            });
        }

        /// <summary>
        /// Finds the driver profile that lists the fixed executable name and, if none does, creates
        /// a new profile and registers that executable in it; it then sets one numeric setting to 1
        /// and saves. Errors are logged and swallowed.
        /// </summary>
        public static void SetWmrFlagForEaApp()
        {
            try
            {
                using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                {
                    string applicationExeName = "eadesktop.exe";
                    var driverProfile = session.FindApplicationProfile(applicationExeName);

                    if (driverProfile == null)
                    {
                        // The new profile holds only this executable; adding the application entry
                        // is what lets FindApplicationProfile locate the profile on later calls.
                        driverProfile = NvAPIWrapper.DRS.DriverSettingsProfile.CreateProfile(session, "EA Desktop", null);
                        var createdApp = NvAPIWrapper.DRS.ProfileApplication.CreateApplication(driverProfile, applicationExeName, null, null, null, false, null);
                    }

                    if (driverProfile != null)
                    {
                        driverProfile.SetSetting(1889352402u, 1u);
                        session.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Runs SetWmrFlagForEaApp on a thread-pool task; that method already logs its own errors,
        /// so they do not fault the task.
        /// </summary>
        public static Task SetWmrFlagForEaAppAsync()
        {
            return Task.Run(() =>
            {
                SetWmrFlagForEaApp();
            });
        }

        /// <summary>
        /// Stores a convergence value for the game's launcher executable, creating a profile named
        /// after GameTitle when no profile lists that executable, and writes the float as its bit
        /// pattern via InterpretAsUint. After saving, the same value also goes to the 3dmigoto
        /// config through VisionHelper, but only when WrapperType is _3dmigoto_DX11, FixInstalled
        /// is true and the config already holds a convergence above 0. Errors from either step are
        /// logged and swallowed.
        /// </summary>
        public static void SetConvergenceValueInDriverProfile(float convergenceValue, FixProfile fixProfile)
        {
            try
            {
                using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                {
                    string applicationExeName = fixProfile.GameLauncherExe;
                    var profile = session.FindApplicationProfile(applicationExeName);

                    if (profile == null)
                    {
                        profile = NvAPIWrapper.DRS.DriverSettingsProfile.CreateProfile(session, fixProfile.GameTitle, null);
                        var createdApp = NvAPIWrapper.DRS.ProfileApplication.CreateApplication(profile, applicationExeName, null, null, null, false, null);
                    }

                    if (profile != null)
                    {
                        //convergence setting
                        profile.SetSetting(0x708DB8C5u, InterpretAsUint(convergenceValue));
                        // Saved before the config step, so a failure there does not undo the
                        // driver change.
                        session.Save();

                        // set convergence value in 3dmigoto
                        if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 && fixProfile.FixInstalled && VisionHelper.GetConvergenceValueOf3dmigotoConfig(fixProfile) > 0f)
                        {
                            // A config without a positive convergence value is left as it is.
                            VisionHelper.WriteConvergenceValueTo3dmigotoConfig(convergenceValue, fixProfile);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Restores the driver defaults of the profile that lists the game's launcher executable;
        /// unlike the setters it never creates a profile, so an unknown executable leaves
        /// everything unchanged.
        /// </summary>
        public static void ResetDriverProfile(FixProfile fixProfile)
        {
            try
            {
                using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                {
                    string applicationExeName = fixProfile.GameLauncherExe;
                    var profile = session.FindApplicationProfile(applicationExeName);
                    if (profile != null)
                    {
                        profile.RestoreDefaults();
                        session.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Makes sure the game's executable has a profile, creating one named after GameTitle if
        /// needed, and sets the stereo setting to 1 in it; errors are logged and swallowed.
        /// </summary>
        public static void CreateDefaultStereoDriverProfile(FixProfile fixProfile)
        {
            try
            {
                // A null or empty launcher name returns before any session is opened.
                if (string.IsNullOrEmpty(fixProfile.GameLauncherExe)) return;

                using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                {
                    string applicationExeName = fixProfile.GameLauncherExe;
                    var profile = session.FindApplicationProfile(applicationExeName);

                    if (profile == null)
                    {
                        profile = NvAPIWrapper.DRS.DriverSettingsProfile.CreateProfile(session, fixProfile.GameTitle, null);
                        var createdApp = NvAPIWrapper.DRS.ProfileApplication.CreateApplication(profile, applicationExeName, null, null, null, false, null);
                    }

                    if (profile != null)
                    {
                        // stereoscopic 3D mode activated
                        profile.SetSetting(0x701EB457u, 1u);
                        session.Save();
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Reads the stored convergence back as a float, mirroring
        /// SetConvergenceValueInDriverProfile. Returns null when no profile lists the executable,
        /// the setting is absent, the value is still the predefined one, or any error occurs, so
        /// null means no set convergence is available.
        /// </summary>
        public static float? GetCurrentIngameConvergence(FixProfile fixProfile)
        {
            try
            {
                using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                {
                    var profile = session.FindApplicationProfile(fixProfile.GameLauncherExe);

                    if (profile == null)
                    {
                        return null;
                    }

                    var setting =  profile.GetSetting(0x708DB8C5u);

                    if (setting == null)
                    {
                        return null;
                    }

                    // A value that is still the predefined one is treated as unset rather than
                    // reported as a convergence.
                    if(setting.IsCurrentValuePredefined)
                    {
                        return null;
                    }

                    // Example: a stored 0x3F800000 comes back as 1.0f.
                    return InterpretAsFloat((uint)setting.CurrentValue);
                }
            }
            catch(Exception ex)
            {
                VisionHelper.LogError(ex);
                return null;
            }
        }
        #endregion
    }
}
