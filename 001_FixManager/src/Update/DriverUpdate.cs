/*
 * Handles the GeForce driver in three ways: it copies a set of dlls into the driver store or
 * beside a game exe and can undo that, it finds and installs the latest driver, and it switches
 * the Windows Update driver-search policy. Everything is static; the state shared between calls is
 * the folders on disk, one HttpClient and OriginalWindowsUpdateAllowanceSetting. In the driver
 * store, the backup folder doubles as the marker of an installed hack: applying fills it and
 * undoing empties it. Installing a driver turns the policy off, and a later restore writes the
 * remembered value back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FixManager.Helpers;
using FixManager.Model;
using FixManager.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;

namespace FixManager.Update
{
    /// <summary>
    /// GeForce driver: the 3D Vision driver hack (the dlls of Tools\GeforceDllFix in the Windows driver store or in a game folder),
    /// the latest driver and its installation, the Windows Update driver policy
    /// </summary>
    public static class DriverUpdate
    {
        /// <summary>
        /// The policy value RestoreOriginalWindowsUpdateAllowanceSetting writes back; no code in
        /// this class assigns it, so it stays false until set from outside, and a restore then
        /// disallows the download.
        /// </summary>
        public static bool OriginalWindowsUpdateAllowanceSetting;

        /// <summary>
        /// These folders are resolved against the working directory at the time the class is first
        /// initialised, not against the exe's folder.
        /// </summary>
        private static readonly string driverHackPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools", "GeforceDllFix");
        private static readonly string driverHackBackupPath = Path.Combine(Directory.GetCurrentDirectory(), "GeforceDllBackup");
        private static readonly string driverDownloadPath = Path.Combine(Directory.GetCurrentDirectory(), "GeforceDriverDownload");
        private const string driverSearchingKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\DriverSearching";
        /// <summary>
        /// Ends with dch= so that GetLatestDriverVersion can append 1 or 0.
        /// </summary>
        private const string latestDriverLookupUrl = "https://gfwsl.geforce.com/services_toolkit/services/com/nvidia/services/AjaxDriverService.php?func=DriverManualLookup&psid=120&pfid=929&osID=57&languageCode=1033&isWHQL=1&numberOfResults=1&dch=";

        /// <summary>
        /// One client shared by the lookup and the driver download.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        #region Driver hack

        /// <summary>
        /// Lists the folder anew on every read and gives an empty array when the folder is missing,
        /// so callers test Length instead of catching.
        /// </summary>
        private static string[] DriverHackFiles
        {
            get { return Directory.Exists(driverHackPath) ? Directory.GetFiles(driverHackPath) : new string[0]; }
        }

        /// <summary>
        /// Puts the driver hack dlls into the GeForce driver in the Windows driver store, keeping the driver's own dlls in GeforceDllBackup
        /// </summary>
        public static bool TryApplyGeforceDriverHackInWinDriverStore()
        {
            try
            {
                DirectoryInfo driverPath = FindGeforceDriverPathInDriverStore();
                // Nothing is done when no GeForce folder is found or the hack folder is empty; the
                // method returns false without touching anything.
                if (driverPath == null || DriverHackFiles.Length == 0)
                {
                    return false;
                }
                Directory.CreateDirectory(driverHackBackupPath);
                foreach (string hackFile in DriverHackFiles)
                {
                    string driverFile = Path.Combine(driverPath.FullName, Path.GetFileName(hackFile));
                    string backupFile = Path.Combine(driverHackBackupPath, Path.GetFileName(hackFile));
                    // The backup keeps a driver dll only if there is none yet, so applying twice
                    // never replaces the original with an already hacked copy; a hack dll without
                    // a counterpart in the driver is copied in with no backup.
                    if (File.Exists(driverFile) && !File.Exists(backupFile))
                    {
                        File.Copy(driverFile, backupFile);
                    }
                    File.Copy(hackFile, driverFile, true);
                }
                return true;
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Brings the driver's own dlls back from GeforceDllBackup
        /// </summary>
        public static bool TryUndoGeforceDriverHackInWinDriverStore()
        {
            try
            {
                DirectoryInfo driverPath = FindGeforceDriverPathInDriverStore();
                // Needs a non-empty backup folder; each backup is copied back over the driver's
                // file and then deleted, so afterwards IsDriverHackInstalledInWinDriverStore
                // reports false.
                if (driverPath == null || !IsDriverHackInstalledInWinDriverStore())
                {
                    return false;
                }
                foreach (string backupFile in Directory.GetFiles(driverHackBackupPath))
                {
                    File.Copy(backupFile, Path.Combine(driverPath.FullName, Path.GetFileName(backupFile)), true);
                    File.Delete(backupFile);
                }
                return true;
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return false;
            }
        }

        public static bool IsDriverHackInstalledInWinDriverStore()
        {
            return Directory.Exists(driverHackBackupPath) && Directory.GetFiles(driverHackBackupPath).Length > 0;
        }

        /// <summary>
        /// Puts the driver hack dlls next to the game exe, so that only this game uses them
        /// </summary>
        public static bool TryApplyGeforceDriverHackInGameFolder(FixProfile fixProfile)
        {
            try
            {
                if (!File.Exists(fixProfile.GameLauncherPath) || DriverHackFiles.Length == 0)
                {
                    return false;
                }
                foreach (string hackFile in DriverHackFiles)
                {
                    // Overwrites same-named files in the exe's folder without keeping a copy.
                    File.Copy(hackFile, Path.Combine(Path.GetDirectoryName(fixProfile.GameLauncherPath), Path.GetFileName(hackFile)), true);
                }
                return true;
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return false;
            }
        }

        public static bool DriverHackInstalled(FixProfile fixProfile)
        {
            // True only when the hack folder has files and every one of them has a file of the
            // same name beside the game exe; the contents are not compared, and an empty hack
            // folder gives false.
            return File.Exists(fixProfile.GameLauncherPath) && DriverHackFiles.Length > 0 &&
                   DriverHackFiles.All(x => File.Exists(Path.Combine(Path.GetDirectoryName(fixProfile.GameLauncherPath), Path.GetFileName(x))));
        }

        /// <summary>
        /// Tells the hacked driver whether stereo is active (StereoActive of the machine's Stereo3D key)
        /// </summary>
        public static bool SetStereoActiveInWinDriverStore(int value, out string error)
        {
            error = null;
            try
            {
                // CreateSubKey opens the key or creates it if absent; any exception, such as
                // lacking write access to HKEY_LOCAL_MACHINE, returns false with its message in
                // error.
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\NVIDIA Corporation\Global\Stereo3D"))
                {
                    key.SetValue("StereoActive", value, RegistryValueKind.DWord);
                }
                return true;
            }
            catch (Exception e)
            {
                error = e.Message;
                VisionHelper.LogError(e);
                return false;
            }
        }

        /// <summary>
        /// The newest GeForce display driver folder of the Windows driver store, null when there is none
        /// </summary>
        public static DirectoryInfo FindGeforceDriverPathInDriverStore()
        {
            var fileRepository = new DirectoryInfo(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "DriverStore", "FileRepository"));
            if (!fileRepository.Exists)
            {
                return null;
            }
            // Keeps nv_disp* folders that contain nvwgf2umx.dll and picks the one written to last;
            // null when no such folder exists.
            return fileRepository.GetDirectories("nv_disp*")
                .Where(x => File.Exists(Path.Combine(x.FullName, "nvwgf2umx.dll")))
                .OrderByDescending(x => x.LastWriteTime)
                .FirstOrDefault();
        }

        #endregion

        #region Driver installation

        /// <summary>
        /// The version of the latest GeForce driver (42531 for 425.31) from NVIDIA's driver lookup; 0 when it cannot be reached
        /// </summary>
        public static async Task<uint> GetLatestDriverVersion()
        {
            try
            {
                string answer = await client.GetStringAsync(latestDriverLookupUrl + (IsDchDriverInstalled() ? "1" : "0"));
                // Each ?. turns a missing field into null; version.Replace then throws, which,
                // like a network or parse error, lands in the catch and yields 0. A found "425.31"
                // loses its dot and parses to 42531.
                string version = (string)JObject.Parse(answer)["IDS"]?[0]?["downloadInfo"]?["Version"];
                return uint.Parse(version.Replace(".", ""));
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return 0;
            }
        }

        /// <summary>
        /// DCH drivers mark their kernel service with DCHUVen
        /// </summary>
        public static bool IsDchDriverInstalled()
        {
            using (RegistryKey key = StereoHelper.GetRegistryKey(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\nvlddmkm"))
            {
                // A null key counts as a non-DCH driver, as does a key without the DCHUVen value.
                return key?.GetValue("DCHUVen") != null;
            }
        }

        public static string ConvertDriverVersionToFriendlyName(uint driverVersion)
        {
            // Integer division splits the number: 42531 gives 425 and 31, and 47100 gives 471 and
            // "00", since the remainder is padded to two digits.
            return (driverVersion / 100) + "." + (driverVersion % 100).ToString("00");
        }

        /// <summary>
        /// NVIDIA's file name of the desktop driver of that version: the drivers from 471.xx on, which came with Windows 11, name both Windows versions
        /// </summary>
        public static string GetGeforceDriverFileName(uint driverVersion, bool dch)
        {
            // Example: 47214 with dch true gives
            // 472.14-desktop-win10-win11-64bit-international-dch-whql.exe; 46689 with dch false
            // gives 466.89-desktop-win10-64bit-international-whql.exe.
            string windowsVersions = driverVersion >= 47100 ? "win10-win11" : "win10";
            return ConvertDriverVersionToFriendlyName(driverVersion) + "-desktop-" + windowsVersions + "-64bit-international-" + (dch ? "dch-" : "") + "whql.exe";
        }

        /// <summary>
        /// Downloads the GeForce driver of that version from NVIDIA and installs it silently; Windows Update then may not replace it
        /// </summary>
        public static async Task DownloadAndInstallGeforceDrivers(uint driverVersion, bool cleanInstall)
        {
            try
            {
                string version = ConvertDriverVersionToFriendlyName(driverVersion);
                string fileName = GetGeforceDriverFileName(driverVersion, IsDchDriverInstalled());
                string installerPath = Path.Combine(driverDownloadPath, fileName);
                Directory.CreateDirectory(driverDownloadPath);

                await UpdateStatus("Downloading");
                using (var download = await client.GetStreamAsync("https://us.download.nvidia.com/Windows/" + version + "/" + fileName))
                using (var file = File.Create(installerPath))
                {
                    await download.CopyToAsync(file);
                }

                await UpdateStatus("Installing");
                // The policy is switched off before the installer runs and is not switched back
                // here; RestoreOriginalWindowsUpdateAllowanceSetting does that.
                SetWindowsUpdateDriverDownloadAllowed(false);
                // Runs the installer elevated through the runas verb with -s, adding -clean for a
                // clean install, and waits for it on a worker thread so the caller's thread is not
                // blocked.
                var installer = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(installerPath, cleanInstall ? "-s -clean" : "-s") { UseShellExecute = true, Verb = "runas" });
                await Task.Run(() => installer.WaitForExit());
            }
            catch (Exception e)
            {
                // Failures are only logged; the returned task completes normally either way.
                VisionHelper.LogError(e);
            }
        }

        /// <summary>
        /// Shows the state of a driver task on the Drivers tab and in the title bar
        /// </summary>
        public static Task UpdateStatus(string resourceKey, bool showInTitleBar = true)
        {
            // Runs on the UI dispatcher so it can be awaited from background code; the status text
            // falls back to the key itself when no resource matches, and the title bar gets a
            // resource reference, so it follows later resource changes.
            return Application.Current.Dispatcher.InvokeAsync(() =>
            {
                MainWindow myWindow = (MainWindow)Application.Current.MainWindow;
                ((DriversViewModel)myWindow.DriversView.DataContext).Status = (string)myWindow.TryFindResource(resourceKey) ?? resourceKey;
                if (showInTitleBar)
                {
                    myWindow.ProgramLabel.SetResourceReference(ContentControl.ContentProperty, resourceKey);
                }
            }).Task;
        }

        public static void ShowErrorDialog(string resourceKey)
        {
            // Invoke blocks the calling thread until the modal dialog is closed.
            Application.Current.Dispatcher.Invoke(() => new CustomDialog((string)Application.Current.TryFindResource(resourceKey) ?? resourceKey, DialogButtons.OK).ShowDialog());
        }

        public static bool Is3dVisionDriverInstalled()
        {
            // Checks one fixed path under Program Files (x86) only.
            return File.Exists(@"C:\Program Files (x86)\NVIDIA Corporation\3D Vision\nvstres64.dll");
        }

        #endregion

        #region Windows Update

        public static bool IsWindowsUpdateDriverDownloadAllowed()
        {
            using (RegistryKey key = StereoHelper.GetRegistryKey(driverSearchingKey))
            {
                // Only an int SearchOrderConfig of 0 counts as disallowed; a null key, a missing
                // value or any other value counts as allowed.
                return !(key?.GetValue("SearchOrderConfig") is int searchOrder && searchOrder == 0);
            }
        }

        private static void SetWindowsUpdateDriverDownloadAllowed(bool allowed)
        {
            StereoHelper.SetRegistryEntry(driverSearchingKey, "SearchOrderConfig", allowed ? "1" : "0", RegistryValueKind.DWord);
        }

        public static void RestoreOriginalWindowsUpdateAllowanceSetting()
        {
            // Writes only when the current policy differs from the remembered one.
            if (IsWindowsUpdateDriverDownloadAllowed() != OriginalWindowsUpdateAllowanceSetting)
            {
                SetWindowsUpdateDriverDownloadAllowed(OriginalWindowsUpdateAllowanceSetting);
            }
        }

        #endregion
    }
}
