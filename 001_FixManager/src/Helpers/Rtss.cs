/*
 * Writes frame-rate limit and scanline-sync values into the Framerate section of an RTSS profile
 * file, then starts or kills RTSS processes around those edits. GetRtssConfigFilePath picks a
 * per-game .cfg under Profiles next to RtssExePath when one exists for the profile's start exe,
 * and otherwise Profiles\Global. Both setters read that file with IniParser and change only an
 * existing Framerate section. They call CloseRTSS when a stored value actually changed.
 * StartRtssIfRequired launches RTSS when no RTSS process runs and the play mode needs scanline
 * sync or, on older drivers, a frame-rate limit. Shared state lives only in the static path and
 * version properties.
 */
using FixManager.Model;
using IniParser;
using IniParser.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;

namespace FixManager.Helpers
{
    class Rtss
    {
        /// <summary>
        /// Left empty, File.Exists fails on this path, so the scanline setter and
        /// IsRtssScanlineSyncSupported do nothing or return false.
        /// </summary>
        public static string RtssExePath { get; set; } = string.Empty;
        public static string RtssPath { get; set; } = string.Empty;
        /// <summary>
        /// Compared against 7.2.0 in IsRtssScanlineSyncSupported to decide whether scanline values
        /// are written.
        /// </summary>
        public static string RtssVersion { get; set; } = "1.0.0";

        /// <summary>
        /// The WPF main window is cast on every access, so this needs the running application. It
        /// is used for process checks and for the scanline Off/Auto markers.
        /// </summary>
        static MainWindow MainWindow { get { return (MainWindow)Application.Current.MainWindow; } }

        /// <summary>
        /// Returns true only when the chosen file exists and already has a Framerate section, which
        /// is then rewritten. A missing file or section returns false and adds nothing.
        /// </summary>
        public static bool SetFramerateLimit(uint frameRateLimit, FixProfile fixProfile = null)
        {
            string xmlFilePath = GetRtssConfigFilePath(fixProfile);
            if (File.Exists(xmlFilePath))
            {
                var parser = new FileIniDataParser();
                IniData config = parser.ReadFile(xmlFilePath);
                // The null check below relies on the section indexer giving null for a missing
                // section, so the ?. keeps this read from throwing.
                string oldFramerateLimit = config["Framerate"]?["Limit"];

                if (config["Framerate"] != null)
                {
                    Console.WriteLine("Set RTSS fps limit");
                    config["Framerate"]["Limit"] = frameRateLimit.ToString();
                    parser.WriteFile(xmlFilePath, config);
                    // The limits are compared as strings. Writing 60 over "60" leaves RTSS
                    // running, while a key that was missing before (null) differs and closes it.
                    if (oldFramerateLimit != config["Framerate"]["Limit"]) { CloseRTSS(); }
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// fixProfile is passed on but IsRtssStartRequired never reads it. The existing-process
        /// check comes first, so an RTSS instance that is already running is never started again.
        /// </summary>
        public static void StartRtssIfRequired(FixProfile fixProfile, PlayMode mode, DisplayProfile displayProfile)
        {
            if (MainWindow.isProcessAlreadyRunning("RTSS") == false && IsRtssStartRequired(fixProfile, mode, displayProfile))
            {
                Rtss.StartRtss();
            }
        }


        /// <summary>
        /// Uses the non-short-circuit |, so GetGeforceDriverVersion is called even when the
        /// scanline side is already true. VR counts only for the frame-rate limit, never for
        /// scanline sync. Example: driver 44100, Normal2D with FramerateLimit2dEnabled gives true,
        /// while driver 44187 or later with only that flag gives false.
        /// </summary>
        public static bool IsRtssStartRequired(FixProfile fixProfile, PlayMode playMode, DisplayProfile displayProfile)
        {
            return (
                        (playMode == PlayMode.Normal2D && displayProfile.ScanlineSync2dEnabled == true) ||
                        (playMode == PlayMode.Stereo3D && displayProfile.ScanlineSync3dEnabled == true)
                   ) |
                   (
                        (NvApi.GetGeforceDriverVersion() < 44187 &&
                            (
                                (playMode == PlayMode.Normal2D && displayProfile.FramerateLimit2dEnabled == true) ||
                                ((playMode == PlayMode.Stereo3D || playMode == PlayMode.VR) && displayProfile.FramerateLimit3dEnabled == true)
                            )
                        )
                   );
        }

        /// <summary>
        /// Nothing is written unless a scanline flag is on, the RTSS exe exists and the version
        /// check passes. VR matches neither branch, and a mode outside 0 to 2 leaves the keys as
        /// they were.
        /// </summary>
        public static void SetRtssScanlineSyncOption(FixProfile fixProfile, PlayMode playMode, DisplayProfile displayProfile)
        {
            if (displayProfile.ScanlineSync2dEnabled == true || displayProfile.ScanlineSync3dEnabled == true)
            {
                if (File.Exists(Rtss.RtssExePath) == true && File.Exists(Rtss.RtssExePath))
                {
                    string xmlFilePath = GetRtssConfigFilePath(fixProfile);
                    if (File.Exists(xmlFilePath))
                    {
                        var parser = new FileIniDataParser();
                        IniData config = parser.ReadFile(xmlFilePath);
                        string oldSyncScanline0 = config["Framerate"]?["SyncScanline0"];
                        string oldSyncScanline1 = config["Framerate"]?["SyncScanline1"];
                        string oldSyncPeriods = config["Framerate"]?["SyncPeriods"];

                        if (config["Framerate"] != null)
                        {
                            Console.WriteLine("Configure global RTSS profile");
                            //nVidia Control Panel: Flip Metering Mode
                            //Static Scanline: SyncScanline0 = 1440, SyncScanline1 = 0   , SyncPriods = 0
                            //Dynamic Scanline: SyncScanline0 = 1440, SyncScanline1 = 1440, SyncPriods = 0
                            //Static VSync: SyncScanline0 = 1440, SyncScanline1 = 0   , SyncPriods = 1
                            if (playMode == PlayMode.Normal2D && displayProfile.ScanlineSync2dEnabled == true && IsRtssScanlineSyncSupported() == true)
                            {
                                if (displayProfile.ScanlineMode2d == 0)
                                {
                                    // GetOptimalScanlineIndex is called once per key here. It
                                    // gives the same number each time for unchanged inputs.
                                    config["Framerate"]["SyncScanline0"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncScanline1"] = "0";
                                    config["Framerate"]["SyncPeriods"] = "0";
                                }
                                else if (displayProfile.ScanlineMode2d == 1)
                                {
                                    config["Framerate"]["SyncScanline0"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncScanline1"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncPeriods"] = "0";
                                }
                                else if (displayProfile.ScanlineMode2d == 2)
                                {
                                    config["Framerate"]["SyncScanline0"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncScanline1"] = "0";
                                    config["Framerate"]["SyncPeriods"] = "1";
                                }
                                parser.WriteFile(xmlFilePath, config);
                            }
                            else if (playMode == PlayMode.Stereo3D && displayProfile.ScanlineSync3dEnabled == true && IsRtssScanlineSyncSupported() == true)
                            {
                                if (displayProfile.ScanlineMode3d == 0)
                                {
                                    config["Framerate"]["SyncScanline0"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncScanline1"] = "0";
                                    config["Framerate"]["SyncPeriods"] = "0";
                                }
                                else if (displayProfile.ScanlineMode3d == 1)
                                {
                                    config["Framerate"]["SyncScanline0"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncScanline1"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncPeriods"] = "0";
                                }
                                else if (displayProfile.ScanlineMode3d == 2)
                                {
                                    config["Framerate"]["SyncScanline0"] = GetOptimalScanlineIndex(displayProfile, playMode).ToString();
                                    config["Framerate"]["SyncScanline1"] = "0";
                                    config["Framerate"]["SyncPeriods"] = "1";
                                }
                                parser.WriteFile(xmlFilePath, config);
                            }
                        }
                        // The comparison runs on every path, including no write. If the section is
                        // missing, both sides are null and RTSS stays running.
                        if (oldSyncScanline0 != config["Framerate"]?["SyncScanline0"] ||
                            oldSyncScanline1 != config["Framerate"]?["SyncScanline1"] ||
                            oldSyncPeriods != config["Framerate"]?["SyncPeriods"])
                        { CloseRTSS(); }
                    }
                }
            }
        }

        /// <summary>
        /// A missing exe gives false whatever RtssVersion holds.
        /// </summary>
        public static bool IsRtssScanlineSyncSupported()
        {
            if (File.Exists(RtssExePath) == false) { return false; }

            return VisionHelper.isVersionASmallerThanVersionB(RtssVersion, "7.2.0") == false;
        }

        /// <summary>
        /// Off gives 0. Auto takes 97% of the game height when a custom game resolution is on, and
        /// otherwise of the native screen height, truncated: 1440 × 0.97 = 1396.8 becomes 1396. Any
        /// other text is parsed as the index itself, and unparsable text gives 0. Every mode other
        /// than Normal2D, VR included, reads the 3D fields.
        /// </summary>
        private static int GetOptimalScanlineIndex(DisplayProfile displayProfile, PlayMode playMode)
        {
            float multipler = 0.97f;

            if (playMode == PlayMode.Normal2D)
            {
                if (displayProfile.ScanlineIndex2d == MainWindow.scanlineIndexOff)
                {
                    return 0;
                }
                else if (displayProfile.ScanlineIndex2d == MainWindow.scanlineIndexAuto)
                {
                    if (displayProfile.GameResolution2dEnabled == true) { return (int) (displayProfile.GameHeight2d * multipler); }
                    else { return (int)(Display.PrimaryScreenNativeHeight * multipler); }
                }
                else
                {
                    int scanlineIndex2d;
                    if (Int32.TryParse(displayProfile.ScanlineIndex2d, out scanlineIndex2d))
                    {
                        return scanlineIndex2d;
                    }
                    else { return 0; }
                }
            }
            else
            {
                if (displayProfile.ScanlineIndex3d == MainWindow.scanlineIndexOff)
                {
                    return 0;
                }
                else if (displayProfile.ScanlineIndex3d == MainWindow.scanlineIndexAuto)
                {
                    if (displayProfile.GameResolution3dEnabled == true) { return (int) (displayProfile.GameHeight3d * multipler); }
                    else { return (int)(Display.PrimaryScreenNativeHeight * multipler); }
                }
                else
                {
                    int scanlineIndex3d;
                    if (Int32.TryParse(displayProfile.ScanlineIndex3d, out scanlineIndex3d))
                    {
                        return scanlineIndex3d;
                    }
                    else { return 0; }
                }
            }
        }

        /// <summary>
        /// The working directory is set to the exe's folder so RTSS starts there. Dispose frees
        /// only this handle and leaves RTSS running. A failed start, such as an empty path, is only
        /// logged.
        /// </summary>
        public static void StartRtss()
        {
            try
            {
                System.Diagnostics.Process rtssAppProcess = new Process();
                rtssAppProcess.StartInfo.FileName = RtssExePath;
                rtssAppProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(RtssExePath);
                rtssAppProcess.Start();
                rtssAppProcess.Dispose();
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }


        /// <summary>
        /// Processes are killed in list order, and only the first process found for each name.
        /// WaitForExit blocks until it ends. The catch sits outside the loop, so one failing kill
        /// skips the names after it.
        /// </summary>
        public static void CloseRTSS()
        {
            try
            {
                List<string> processNames = new List<string>();
                processNames.Add("EncoderServer");
                processNames.Add("RTSSHooksLoader64");
                processNames.Add("RTSS");

                foreach (var processName in processNames)
                {
                    System.Diagnostics.Process rtssProcess = Process.GetProcessesByName(processName).FirstOrDefault();
                    if (rtssProcess != null)
                    {
                        Console.WriteLine("Kill process: " + rtssProcess.ProcessName);
                        rtssProcess.Kill();
                        rtssProcess.WaitForExit();
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }


        /// <summary>
        /// Used when settings must be reread without a change check. Any failure in either step is
        /// only logged.
        /// </summary>
        public static void RestartRtss()
        {
            CloseRTSS();
            StartRtss();
        }

        /// <summary>
        /// A null profile gives null. ToolExe wins only when GameStartMethod is 2. Otherwise a
        /// non-empty GameLauncherExe is used, even if ToolExe is set.
        /// </summary>
        private static string GetGameStartExe(FixProfile fixProfile)
        {
            if (fixProfile == null) { return null; }

            // TOOL start method is used
            if (!string.IsNullOrEmpty(fixProfile.ToolExe) && fixProfile.GameStartMethod == 2)
            {
                return fixProfile.ToolExe;
            }

            // LAUNCHER start method is used
            if (!string.IsNullOrEmpty(fixProfile.GameLauncherExe))
            {
                return fixProfile.GameLauncherExe;
            }

            return null;
        }

        /// <summary>
        /// Example: start exe "Game.exe" looks for Profiles\Game.exe.cfg next to RTSS and uses it
        /// only if it exists. A path error is logged and Profiles\Global is kept.
        /// </summary>
        private static string GetRtssConfigFilePath(FixProfile fixProfile)
        {
            string xmlFilePath = Path.Combine(Path.GetDirectoryName(Rtss.RtssExePath), @"Profiles\Global");
            string gameStartExe = GetGameStartExe(fixProfile);
            if (gameStartExe != null)
            {
                try
                {
                    string xmlFileExePath = Path.Combine(Path.GetDirectoryName(Rtss.RtssExePath), @"Profiles\" + gameStartExe + ".cfg");
                    if (File.Exists(xmlFileExePath)) { xmlFilePath = xmlFileExePath; }
                }
                catch (Exception ex) { VisionHelper.LogError(ex); }
            }
            return xmlFilePath;
        }
    }
}
