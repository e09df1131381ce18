/*
 * Turns launcher overlays off and back on by renaming their DLLs to a ".disabled" name. Two cases
 * work differently: one launcher's overlay flag is switched by text replacement in its
 * config.json, and its peer folder is renamed. Per-launcher path sets are read from the registry
 * when the type is first used, and each Disable method rereads its set before renaming, while
 * Enable methods use the paths the set last held. Disable methods throw on failure and have Try
 * wrappers that log and return false, whereas enabling logs and carries on. IsAnyOverlayDisabled
 * and RestoreOverlays scan all of this to undo earlier changes.
 */
using FixManager.Helpers; // For VisionHelper.Log
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Text.RegularExpressions;

namespace FixManager.Models
{
    public class ThirdpartyOverlayService
    {
        // Lists of DLLs to manage for each platform
        private static HashSet<string> _steamOverlayDlls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> _epicOverlayDlls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> _originOverlayDlls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> _eaOverlayDlls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> _razerOverlayDlls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private static HashSet<string> _uPlayOverlayDlls = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        // Static constructor to initialize DLL paths
        static ThirdpartyOverlayService()
        {
            // Filling every set at first use gives IsAnyOverlayDisabled and the Enable methods
            // paths to check even when no Disable method has run since the program started.
            InitializeDllPaths();
        }

        private static void InitializeDllPaths()
        {
            InitializeEpicDllPaths();
            InitializeSteamDllPaths();
            InitializeOriginDllPaths();
            InitializeEaDllPaths();
            InitializeRazerDllPaths();
            InitializeUPlayDllPaths();
        }

        public static void InitializeEpicDllPaths()
        {
            // Clearing first makes a reread replace stale paths instead of adding to them, so
            // calling an Init method twice leaves the same set.
            _epicOverlayDlls.Clear();

            //Get the Epic Games overlay path from the registry
            string overlayPath = Registry.GetValue(
                @"HKEY_CURRENT_USER\Software\Epic Games\EOS",
                "OverlayPath",
                null) as string;
            // Registry.GetValue returns null when the key is absent, the default null when the
            // value is absent, and the as cast gives null for non-string data. Any of these leaves
            // the set empty, and later renames do nothing.
            if (overlayPath != null) {
                _epicOverlayDlls.Add(Path.Combine(overlayPath, "EOSOVH-Win32-Shipping.dll"));
                _epicOverlayDlls.Add(Path.Combine(overlayPath, "EOSOVH-Win64-Shipping.dll"));

                // hack for the non-standard install path used by the latest version of the Epic Games Launcher
                Match m = Regex.Match(overlayPath, @"^(.*?\\Epic Games\\)");
                // The lazy pattern, matched case-sensitively, captures the path up to and
                // including the first segment it names plus its trailing backslash. The
                // launcher-relative overlay paths are then appended to that prefix. Captures[0] is
                // the whole match, which equals the group here.
                if (m.Success)
                {
                    string otherPath = m.Captures[0].Value;
                    _epicOverlayDlls.Add(Path.Combine(otherPath, @"Launcher\Portal\Extras\Overlay\EOSOVH-Win32-Shipping.dll"));
                    _epicOverlayDlls.Add(Path.Combine(otherPath, @"Launcher\Portal\Extras\Overlay\EOSOVH-Win64-Shipping.dll"));
                }
            }
        }

        public static void InitializeSteamDllPaths()
        {
            _steamOverlayDlls.Clear();

            // Get the Steam install folder from the registry
            string installPath = Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\Valve\Steam",
                "InstallPath",
                null) as string;
            if (installPath != null) {
                _steamOverlayDlls.Add(Path.Combine(installPath, "GameOverlayRenderer.dll"));
                _steamOverlayDlls.Add(Path.Combine(installPath, "GameOverlayRenderer64.dll"));
            }
        }

        public static void InitializeOriginDllPaths()
        {
            _originOverlayDlls.Clear();

            // Get the Origin Games overlay path from the registry
            string overlayPath = Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Origin",
                "ClientPath",
                null) as string;
            
            if (overlayPath != null) {
                // ClientPath names a file, so GetDirectoryName takes its folder before the 32- and
                // 64-bit DLL names are appended.
                string installPath = Path.GetDirectoryName(overlayPath);
                _originOverlayDlls.Add(Path.Combine(installPath, "igo32.dll"));
                _originOverlayDlls.Add(Path.Combine(installPath, "igo64.dll"));
            }
        }

        public static void InitializeEaDllPaths()
        {
            _eaOverlayDlls.Clear();

            // Get the EA Games overlay path from the registry
            string overlayPath = Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\Electronic Arts\EA Desktop",
                "ClientPath",
                null) as string;
            
            if (overlayPath != null) {
                // As with _originOverlayDlls, the client file's folder is used, so the two sets
                // can hold the same file names in different folders.
                string installPath = Path.GetDirectoryName(overlayPath);
                _eaOverlayDlls.Add(Path.Combine(installPath, "igo32.dll"));
                _eaOverlayDlls.Add(Path.Combine(installPath, "igo64.dll"));
            }
        }

        public static void InitializeRazerDllPaths()
        {
            _razerOverlayDlls.Clear();

            // Get the Razer Games overlay path from the registry
            string installPath = Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall\Razer Cortex_is1",
                "InstallLocation",
                null) as string;

            if (installPath != null) {
                _razerOverlayDlls.Add(Path.Combine(installPath, "K_FPS32.dll"));
                _razerOverlayDlls.Add(Path.Combine(installPath, "K_FPS64.dll"));
            }
        }

        private static void InitializeUPlayDllPaths()
        {
            // This method is private, unlike the other Init methods, so only the type initializer
            // and DisableUPlayOverlay refresh _uPlayOverlayDlls.
            _uPlayOverlayDlls.Clear();

            //Get the UPlay overlay path from the registry
            string overlayPath = Registry.GetValue(
                @"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\Ubisoft\Launcher",
                "InstallDir",
                null) as string;
            if (overlayPath != null) {
                _uPlayOverlayDlls.Add(Path.Combine(overlayPath, "overlay.dll"));
                _uPlayOverlayDlls.Add(Path.Combine(overlayPath, "overlay64.dll"));
            }
        }

        // ======================= Epic Overlay =======================
        public static void DisableEpicOverlay()
        {
            //Disable the Epic Games overlay
            InitializeEpicDllPaths();
            // The registry is reread before renaming, so the current install is the one targeted.
            // EnableEpicOverlay does not reread, so it restores the paths captured at the last
            // Init.
            DisableDllFiles(_epicOverlayDlls);
        }

        public static bool TryDisableEpicOverlay()
        {
            try {
                DisableEpicOverlay();
                return true;
            } catch (Exception) {
                // An exception from DisableDllFiles, which has already logged the file, is turned
                // into false, and files renamed before the failure stay disabled.
                VisionHelper.Log("Failed to disable Epic game overlay.", false);
                return false;
            }
        }

        public static void EnableEpicOverlay()
        {
            //Enable the Epic Games overlay
            EnableDllFiles(_epicOverlayDlls);
        }

        //======================= Origin Overlay =======================


        public static void DisableOriginOverlay()
        {
            //Disable the Origin Games overlay
            InitializeOriginDllPaths();
            // Same reread-then-rename order as the other Disable methods.
            DisableDllFiles(_originOverlayDlls);
        }

        public static bool TryDisableEaOverlay()
        {
            try {
                DisableEaOverlay();
                return true;
            } catch (Exception) {
                VisionHelper.Log("Failed to disable EA overlay.", false);
                return false;
            }
        }

        public static void EnableEaOverlay()
        {
            //Enable the EA Games overlay
            EnableDllFiles(_eaOverlayDlls);
        }

        public static void DisableEaOverlay()
        {
            //Disable the EA Games overlay
            InitializeEaDllPaths();
            DisableDllFiles(_eaOverlayDlls);
        }

        public static bool TryDisableOriginOverlay()
        {
            try {
                DisableOriginOverlay();
                return true;
            } catch (Exception) {
                VisionHelper.Log("Failed to disable Origin game overlay.", false);
                return false;
            }
        }

        public static void EnableOriginOverlay()
        {
            //Enable the Origin Games overlay
            EnableDllFiles(_originOverlayDlls);
        }

        // ======================= Razer Overlay =======================
        public static void DisableRazerOverlay()
        {
            //Disable the Razer Games overlay
            InitializeRazerDllPaths();
            DisableDllFiles(_razerOverlayDlls);
        }

        public static bool TryDisableRazerOverlay()
        {
            try {
                DisableRazerOverlay();
                return true;
            } catch (Exception) {
                VisionHelper.Log("Failed to disable Razer game overlay.", false);
                return false;
            }
        }

        public static void EnableRazerOverlay()
        {
            //Enable the Razer Games overlay
            EnableDllFiles(_razerOverlayDlls);
        }

        // ======================= Steam Overlay =======================
        public static void DisableSteamOverlay()
        {
            
            // Disable the Steam game overlay
            InitializeSteamDllPaths();
            DisableDllFiles(_steamOverlayDlls);
        }

        public static bool TryDisableSteamOverlay()
        {
            try {
                DisableSteamOverlay();
                return true;
            } catch (Exception) {
                VisionHelper.Log("Failed to disable Steam game overlay.", false);
                return false;
            }
        }

        public static void EnableSteamOverlay()
        {
            // Enable the Steam game overlay by enabling the DLLs.
            EnableDllFiles(_steamOverlayDlls);
        }

        // ======================= UPlay Overlay =======================
        public static void DisableUPlayOverlay()
        {
            // Disable the UPlay game overlay by disabling the DLL.
            InitializeUPlayDllPaths();
            DisableDllFiles(_uPlayOverlayDlls);
        }
        public static bool TryDisableUPlayOverlay()
        {
            try {
                DisableUPlayOverlay();
                return true;
            } catch (Exception) {
                VisionHelper.Log("Failed to disable UPlay game overlay.", false);
                return false;
            }
        }

        public static void EnableUplayOverlay()
        {
            // Enable the UPlay game overlay by enabling the DLL.
            EnableDllFiles(_uPlayOverlayDlls);
        }

        // ======================= Helper Methods =======================

        private static void DisableDllFiles(IEnumerable<string> originalDllFilePaths)
        {
            // Paths with no file are skipped, so a second disable does nothing: the original name
            // no longer exists. File.Move does not overwrite, so if a ".disabled" file already
            // sits beside the original, the move throws. The failure is logged and rethrown,
            // ending the loop and leaving later paths untouched.
            foreach (string originalPath in originalDllFilePaths) {
                if (File.Exists(originalPath)) {
                    // Display to log of original error message
                    var path = Path.GetDirectoryName(originalPath);
                    var fileName = Path.GetFileName(originalPath);

                    try {
                        // For example, overlay64.dll becomes overlay64.dll.disabled in the same
                        // folder.
                        File.Move(originalPath, originalPath + ".disabled");
                    } catch(Exception) {
                        VisionHelper.Log("Failed to disable DLL '" + fileName + "' at path: '" + path + "'.", false);
                        throw;
                    }
                }
            }
        }

        private static void EnableDllFiles(IEnumerable<string> originalDllFilePaths)
        {
            foreach (string originalPath in originalDllFilePaths) {
                // Only paths whose ".disabled" file exists are renamed back. A failure, including
                // one where the original name exists again, is logged and the loop continues, so
                // one locked file does not stop the rest.
                if (File.Exists(originalPath + ".disabled")) {
                    // Display to log of original error message
                    var path = Path.GetDirectoryName(originalPath);
                    var fileName = Path.GetFileName(originalPath) + ".disabled";

                    try {
                        File.Move(originalPath + ".disabled", originalPath);
                    } catch (Exception) {
                        VisionHelper.Log("Failed to enable DLL '" + fileName + "' at path: '" + path + "'.", false);
                    }
                }
            }
        }

        public static bool IsAnyOverlayDisabled()
        {
            // Returns on the first ".disabled" file found. Only paths now in the sets are checked,
            // and these reflect the registry at the last Init, so a DLL renamed under a path the
            // registry no longer gives is not seen.
            foreach (string dll in _epicOverlayDlls.Concat(_originOverlayDlls).Concat(_eaOverlayDlls).Concat(_razerOverlayDlls).Concat(_steamOverlayDlls).Concat(_uPlayOverlayDlls)) {
                if (File.Exists(dll + ".disabled")) {
                    return true;
                }
            }

            // The config flag and the peer folder are checked only when no renamed DLL was found.
            return IsGogOverlayDisabled() || IsGogPeerDisabled();
        }

        /// <summary>
        /// ReEnables all overlays that were disabled.
        /// </summary>
        public static void RestoreOverlays()
        {
            // Exits early when nothing is disabled. Otherwise every Enable runs, and each skips
            // what is not disabled and logs its own rename or file failures.
            if (!IsAnyOverlayDisabled()) {
                return;
            }

            EnableUplayOverlay();
            EnableEpicOverlay();
            EnableGogOverlay();
            EnableGogPeer();
            EnableOriginOverlay();
            EnableEaOverlay();
            EnableRazerOverlay();
            EnableSteamOverlay();
        }

        public static void DisableGogOverlay()
        {
            string configPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"GOG.com\Galaxy\Configuration\config.json");
            
            if (!File.Exists(configPath)) {
                return;
            }

            // Plain text replacement needs the exact spacing and trailing comma. A file written as
            // "featureOverlay":true, or with that key last in its object, is rewritten unchanged
            // without error. A missing config returns quietly.
            string content = File.ReadAllText(configPath);
            content = content.Replace(
                "\"featureOverlay\": true,",
                "\"featureOverlay\": false,");

            File.WriteAllText(configPath, content);
        }

        public static bool TryDisableGogOverlay()
        {
            try {
                DisableGogOverlay();
                return true;
            } catch (Exception) {
                VisionHelper.Log("Failed to disable GOG overlay", false);
                return false;
            }
        }

        public static void EnableGogOverlay()
        {
            try {
                string configPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    @"GOG.com\Galaxy\Configuration\config.json");

                if (!File.Exists(configPath)) {
                    return;
                }

                // Reverses DisableGogOverlay under the same exact-text rule; errors are logged
                // here instead of thrown, so RestoreOverlays goes on to the next overlay.
                string content = File.ReadAllText(configPath);
                content = content.Replace(
                    "\"featureOverlay\": false,",
                    "\"featureOverlay\": true,");

                File.WriteAllText(configPath, content);
            } catch (Exception) {
                VisionHelper.Log("Failed to enable Gog overlay", false);
            }
        }

        private static bool IsGogOverlayDisabled()
        {
            string configPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                @"GOG.com\Galaxy\Configuration\config.json");

            if (!File.Exists(configPath)) {
                return false;
            }

            string content = File.ReadAllText(configPath);

            // Matches the exact string DisableGogOverlay writes, so a flag stored in any other
            // spacing is not counted as disabled.
            return content.IndexOf("\"featureOverlay\": false,") >= 0;
        }

        /// <summary>
        /// GOG Galaxy also ships a peer redistributable, so we'll disable that here by renaming its folder.
        /// </summary>
        public static void DisableGogPeer()
        {
            string folderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GOG.com", "Galaxy");
            string redistPath = Path.Combine(folderPath, "redists", "peer");
            string disabledRedistPath = Path.Combine(folderPath, "redists", "peer.disabled");

            if (!Directory.Exists(redistPath)) {
                //Does not exist or already disabled
                return;
            }

            // A leftover disabled folder is deleted first because Directory.Move fails when the
            // destination exists; the live folder then takes its place.
            if (Directory.Exists(disabledRedistPath)) {
                Directory.Delete(disabledRedistPath, true);
            }

            Directory.Move(redistPath, disabledRedistPath);
        }

        public static bool TryDisableGogPeer()
        {
            try {
                DisableGogPeer();
                return true;
            } catch (Exception) {
                VisionHelper.Log("Failed to disable GOG Peer", false);
                return false;
            }
        }

        public static void EnableGogPeer()
        {
            try {
                string folderPath = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GOG.com", "Galaxy");
                string redistPath = Path.Combine(folderPath, "redists", "peer");
                string disabledRedistPath = Path.Combine(folderPath, "redists", "peer.disabled");

                // Nothing to do without a disabled folder.
                if (!Directory.Exists(disabledRedistPath)) {
                    return;
                }

                // If both folders exist, the live one is kept and the disabled copy deleted;
                // otherwise the disabled folder is renamed back.
                if (Directory.Exists(redistPath)) {
                    Directory.Delete(disabledRedistPath, true);
                } else {
                    Directory.Move(disabledRedistPath, redistPath);
                }

            } catch (Exception) {
                VisionHelper.Log("Failed to enable Gog Peer", false);
            }
        }

        private static bool IsGogPeerDisabled()
        {
            string folderPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GOG.com", "Galaxy");
            string disabledRedistPath = Path.Combine(folderPath, "redists", "peer.disabled");

            // The renamed folder's existence alone counts as disabled, whatever it holds.
            return Directory.Exists(disabledRedistPath);
        }
    }
}
