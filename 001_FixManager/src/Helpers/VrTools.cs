using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading.Tasks;
using Valve.VR;

namespace FixManager.Helpers
{
    /// <summary>
    /// Katanga, the VR player of 3D Vision games, which the VR release of the program ships in its Katanga folder,
    /// and the fix it brings for the Windows Mixed Reality driver of SteamVR (Katanga\WmrFix; the driver's own files go to Katanga\WmrFixBackup)
    /// </summary>
    public static class Katanga
    {
        /// <summary>
        /// Resolved once, when the class is first used, against the working directory at that
        /// moment rather than the executable's folder; changing the working directory later does
        /// not move these paths.
        /// </summary>
        private static readonly string katangaPath = Path.Combine(Directory.GetCurrentDirectory(), "Katanga");
        private static readonly string wmrFixPath = Path.Combine(katangaPath, "WmrFix");
        private static readonly string wmrFixBackupPath = Path.Combine(katangaPath, "WmrFixBackup");

        private static string WmrVrDriverPath
        {
            // Without a Steam directory the path becomes "steamapps\common\MixedRealityVRDriver"
            // relative to the working directory instead of throwing.
            get { return Path.Combine(VisionHelper.SteamDirectory ?? "", "steamapps", "common", "MixedRealityVRDriver"); }
        }

        public static bool IsKatangaAvailable()
        {
            return Directory.Exists(katangaPath);
        }

        public static bool IsWmrVrDriverInstalled()
        {
            return Directory.Exists(WmrVrDriverPath);
        }

        public static bool IsWmrFixApplied()
        {
            // The fix counts as applied only while the backup folder holds at least one file. Fix
            // files with no existing driver counterpart leave no backup, so they do not count
            // here.
            return Directory.Exists(wmrFixBackupPath) && Directory.EnumerateFiles(wmrFixBackupPath, "*", SearchOption.AllDirectories).Any();
        }

        public static Task ApplyWmrFixAsync()
        {
            return Task.Run(() =>
            {
                // Applying twice would back up already patched files over the saved originals, so
                // an existing backup stops the run. So does a missing fix folder or a missing
                // driver.
                if (!Directory.Exists(wmrFixPath) || !IsWmrVrDriverInstalled() || IsWmrFixApplied())
                {
                    return;
                }
                foreach (string fixFile in Directory.GetFiles(wmrFixPath, "*", SearchOption.AllDirectories))
                {
                    string relativePath = Path.GetRelativePath(wmrFixPath, fixFile);
                    string driverFile = Path.Combine(WmrVrDriverPath, relativePath);
                    // Only driver files that exist are saved before being overwritten; a file the
                    // fix adds has nothing to restore.
                    if (File.Exists(driverFile))
                    {
                        // The backup mirrors the fix's relative layout, e.g. WmrFix\bin\a.dll is
                        // saved as WmrFixBackup\bin\a.dll.
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(wmrFixBackupPath, relativePath)));
                        File.Copy(driverFile, Path.Combine(wmrFixBackupPath, relativePath), true);
                    }
                    // Creates the subfolders the driver lacks, so the copy cannot fail on a
                    // missing directory.
                    Directory.CreateDirectory(Path.GetDirectoryName(driverFile));
                    File.Copy(fixFile, driverFile, true);
                }
            });
        }

        public static Task UndoWmrFixAsync()
        {
            return Task.Run(() =>
            {
                if (!IsWmrFixApplied())
                {
                    return;
                }
                foreach (string backupFile in Directory.GetFiles(wmrFixBackupPath, "*", SearchOption.AllDirectories))
                {
                    // Each backup goes back to the same relative path under the driver folder,
                    // overwriting the fixed file.
                    File.Copy(backupFile, Path.Combine(WmrVrDriverPath, Path.GetRelativePath(wmrFixBackupPath, backupFile)), true);
                }
                // The backup is removed only after every file was restored; if a copy throws, the
                // backup stays and the fix still counts as applied.
                Directory.Delete(wmrFixBackupPath, true);
            });
        }

        /// <summary>
        /// Starts SteamVR through the Windows shell, so that it does not inherit the program's administrator rights
        /// </summary>
        public static void StartSteamVrWithLowPrivileges()
        {
            if (!HeadsetTools.IsProcessSteamvrRunning())
            {
                Process.Start("explorer.exe", "steam://rungameid/250820");
                // Set only when this method launched SteamVR, so CloseAll leaves alone a SteamVR
                // that was already running.
                HeadsetAppLauncher.SteamVrStarted = true;
            }
        }
    }

    public static class WmrTool
    {
        /// <summary>
        /// Gives the Windows Mixed Reality processes a high priority, so that Windows schedules them on the performance cores
        /// </summary>
        public static void UsePerformanceProcessorForWmr(bool enable)
        {
            // Turning the option off sets Normal, not whatever priority these processes had
            // before.
            foreach (string processName in new[] { "MixedRealityPortal", "vrserver", "vrcompositor" })
            {
                foreach (Process process in Process.GetProcessesByName(processName))
                {
                    // No exception is caught here; a process that exits or denies access makes the
                    // setter throw to the caller.
                    process.PriorityClass = enable ? ProcessPriorityClass.High : ProcessPriorityClass.Normal;
                }
            }
        }
    }

    public static class HeadsetTools
    {
        /// <summary>
        /// A head mounted display SteamVR drives (Vive, Index, Rift, Quest, Pimax...) is plugged in
        /// </summary>
        public static bool IsSteamVrHeadsetDetected()
        {
            // WQL LIKE with % matches anywhere in the device name, so any PnP device whose name
            // contains one of these words counts as a headset.
            return IsDevicePresent("Name LIKE '%HMD%' OR Name LIKE '%Vive%' OR Name LIKE '%Index%' OR Name LIKE '%Rift%' OR Name LIKE '%Quest%' OR Name LIKE '%Pimax%'");
        }

        /// <summary>
        /// The OpenVR runtime (SteamVR) is registered
        /// </summary>
        public static bool IsRuntimeInstalled()
        {
            // Only the file's existence is checked; its contents are not read.
            return File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "openvr", "openvrpaths.vrpath"));
        }

        public static bool IsProcessSteamvrRunning()
        {
            // Either SteamVR process alone counts as running.
            return IsProcessRunning("vrserver") || IsProcessRunning("vrmonitor");
        }

        public static bool IsProcessRunning(string processName)
        {
            return Process.GetProcessesByName(processName).Length > 0;
        }

        /// <summary>
        /// A Windows Mixed Reality headset is plugged in (its devices are of the HoloLens class)
        /// </summary>
        public static bool IsWmrHeadsetDetected()
        {
            return IsDevicePresent("PNPClass = 'HoloLens'");
        }

        /// <summary>
        /// The condition is concatenated into the query text unescaped, so callers pass fixed
        /// conditions only. Any WMI failure is logged and reported as no device.
        /// </summary>
        private static bool IsDevicePresent(string condition)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_PnPEntity WHERE " + condition))
                using (var devices = searcher.Get())
                {
                    return devices.Count > 0;
                }
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return false;
            }
        }
    }

    /// <summary>
    /// Closes the headset apps the program started to read the headset
    /// </summary>
    public static class HeadsetAppLauncher
    {
        /// <summary>
        /// Set by Katanga.StartSteamVrWithLowPrivileges; it marks that CloseAll may kill the
        /// SteamVR processes.
        /// </summary>
        internal static bool SteamVrStarted;

        public static void CloseAll()
        {
            if (SteamVrStarted)
            {
                // Every process with these names is killed, not only the ones started here. An
                // exception from Kill leaves the flag set.
                foreach (string processName in new[] { "vrmonitor", "vrcompositor", "vrserver" })
                {
                    foreach (Process process in Process.GetProcessesByName(processName))
                    {
                        process.Kill();
                    }
                }
                SteamVrStarted = false;
            }
        }
    }

    /// <summary>
    /// The program's access to the VR runtimes: OpenVR (SteamVR) through Valve's binding
    /// </summary>
    public static class OpenVRApiModule
    {
        public static class SteamVR
        {
            private static CVRSystem system;

            public static void Init(ref EVRInitError initError)
            {
                // Background application type: the binding returns null when initialization fails,
                // and the getter and Close treat null as not initialized.
                system = OpenVR.Init(ref initError, EVRApplicationType.VRApplication_Background);
            }

            /// <summary>
            /// The model of the head mounted display, "" without an initialized runtime
            /// </summary>
            public static string Hmd_ModelNumber
            {
                get
                {
                    if (system == null)
                    {
                        return "";
                    }
                    var propertyError = ETrackedPropertyError.TrackedProp_Success;
                    // Fixed buffer of 256 chars; a longer model number sets an error other than
                    // Success and yields "".
                    var modelNumber = new StringBuilder(256);
                    system.GetStringTrackedDeviceProperty(OpenVR.k_unTrackedDeviceIndex_Hmd, ETrackedDeviceProperty.Prop_ModelNumber_String, modelNumber, (uint)modelNumber.Capacity, ref propertyError);
                    return propertyError == ETrackedPropertyError.TrackedProp_Success ? modelNumber.ToString() : "";
                }
            }

            public static void Close()
            {
                if (system != null)
                {
                    // Shutdown runs only after a successful Init; clearing the field makes a
                    // second Close do nothing.
                    OpenVR.Shutdown();
                    system = null;
                }
            }
        }

        public static class OculusVr
        {
            /// <summary>
            /// The program opens no Oculus session of its own, so there is nothing to close
            /// </summary>
            public static void Close()
            {
            }
        }
    }
}
