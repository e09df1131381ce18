using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows;
using FixManager.Model;
using FixManager.Properties;
using IniParser;
using IniParser.Model;
using Microsoft.Win32;

namespace FixManager.Helpers
{
    /// <summary>
    /// The NVIDIA 3D Vision (Stereo3D) settings of the driver: its registry values (user values in HKCU, machine values in HKLM),
    /// the stereo state, the desktop resolution of a display profile and the 3D display type.
    /// Driver calls that no registry value covers go through the NvapiHelper tool (NvApi).
    /// </summary>
    public static class StereoHelper
    {
        private const string Stereo3dUserKey = @"HKEY_CURRENT_USER\Software\NVIDIA Corporation\Global\Stereo3D";
        private const string Stereo3dMachineKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\NVIDIA Corporation\Global\Stereo3D";

        // the values the 3D Vision settings tab shows, with the driver's defaults (hotkeys: modifier flags Shift 1, Ctrl 2, Alt 4 before the key code)
        private static readonly Dictionary<string, uint> defaultStereo3dValues = new Dictionary<string, uint>
        {
            { "StereoImageType", 0 },
            { "StereoRefreshRate", 120 },
            { "LaserSightEnabled", 0 },
            { "StereoAdvancedHKConfig", 0 },
            { "StereoDefaultOn", 1 },
            { "EnableWindowedMode", 1 },
            { "LaserSightProperty", 0xff04b064 },
            { "LaserSightIndex", 0 },
            { "StereoSeparation", 15 },
            { "SnapShotQuality", 50 },
            { "CycleFrustumAdjust", 0x27A },
            { "SaveStereoImage", 0x470 },
            { "StereoConvergenceAdjustLess", 0x274 },
            { "StereoConvergenceAdjustMore", 0x275 },
            { "StereoSeparationAdjustLess", 0x272 },
            { "StereoSeparationAdjustMore", 0x273 },
            { "StereoToggle", 0x254 },
            { "StereoToggleMode", 0 },
            { "ToggleLaserSight", 0x278 },
            { "ToggleMemo", 0x62D },
            { "WriteConfig", 0x276 },
            { "StereoFlywheelCycleState", 0 }
        };

        public static Dictionary<string, Stereo3dKey> RequestedStereo3dKeys = defaultStereo3dValues.ToDictionary(x => x.Key, x => new Stereo3dKey { KeyValue = x.Value });

        // the display type the driver had before a display profile changed it
        private static uint? originalStereoViewerType;

        private static MainWindow MainWindow { get { return (MainWindow)Application.Current.MainWindow; } }

        #region Stereo3D keys

        public static void GetRequestedStereo3DKeysFromRegistry()
        {
            foreach (var stereo3dKey in RequestedStereo3dKeys)
            {
                stereo3dKey.Value.KeyValue = GetStereo3dRegistryEntry(stereo3dKey.Key, defaultStereo3dValues[stereo3dKey.Key]);
            }
        }

        public static void WriteStereo3DKeysToRegistry()
        {
            foreach (var stereo3dKey in RequestedStereo3dKeys)
            {
                SetStereo3dRegistryEntry(stereo3dKey.Key, stereo3dKey.Value.KeyValue);
            }
        }

        public static void ResetStereo3DKeys()
        {
            foreach (var stereo3dKey in RequestedStereo3dKeys)
            {
                stereo3dKey.Value.KeyValue = defaultStereo3dValues[stereo3dKey.Key];
            }
        }

        public static void PrintStereo3DKeys()
        {
            foreach (var stereo3dKey in RequestedStereo3dKeys)
            {
                Console.WriteLine(stereo3dKey.Key + ": 0x" + stereo3dKey.Value.KeyValue.ToString("X"));
            }
        }

        /// <summary>
        /// Reads the 3D Vision settings from a settings profile (.ini) the user picks
        /// </summary>
        public static void LoadNvidia3DSettingsProfile(string successMessage)
        {
            var dialog = new System.Windows.Forms.OpenFileDialog { Filter = "3D Vision settings (*.ini)|*.ini" };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            IniData data = new FileIniDataParser().ReadFile(dialog.FileName);
            foreach (var stereo3dKey in RequestedStereo3dKeys)
            {
                uint value;
                if (uint.TryParse(data["Stereo3D"]?[stereo3dKey.Key], out value))
                {
                    stereo3dKey.Value.KeyValue = value;
                }
            }
            new CustomDialog(successMessage, DialogButtons.OK).ShowDialog();
        }

        /// <summary>
        /// Writes the 3D Vision settings of the settings tab into a settings profile (.ini) the user picks
        /// </summary>
        public static void SaveNvidia3DSettingsProfile()
        {
            var dialog = new System.Windows.Forms.SaveFileDialog { Filter = "3D Vision settings (*.ini)|*.ini", FileName = "3D Vision settings.ini" };
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            var data = new IniData();
            data.Sections.AddSection("Stereo3D");
            foreach (var stereo3dKey in RequestedStereo3dKeys)
            {
                data["Stereo3D"][stereo3dKey.Key] = stereo3dKey.Value.KeyValue.ToString();
            }
            new FileIniDataParser().WriteFile(dialog.FileName, data);
        }

        #endregion

        #region Registry

        /// <summary>
        /// A Stereo3D value: the user's value, else the machine's, else 0
        /// </summary>
        public static uint GetStereo3dRegistryEntry(string name)
        {
            return GetStereo3dRegistryEntry(name, 0);
        }

        private static uint GetStereo3dRegistryEntry(string name, uint defaultValue)
        {
            foreach (string keyPath in new[] { Stereo3dUserKey, Stereo3dMachineKey })
            {
                using (RegistryKey key = GetRegistryKey(keyPath))
                {
                    object value = key?.GetValue(name);
                    if (value is int)
                    {
                        return unchecked((uint)(int)value);
                    }
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// Sets a Stereo3D value where the driver keeps it (the machine key for machine values, the user key otherwise)
        /// </summary>
        public static void SetStereo3dRegistryEntry(string name, uint value)
        {
            string keyPath = Stereo3dUserKey;
            using (RegistryKey machineKey = GetRegistryKey(Stereo3dMachineKey))
            using (RegistryKey userKey = GetRegistryKey(Stereo3dUserKey))
            {
                if (userKey?.GetValue(name) == null && machineKey?.GetValue(name) != null)
                {
                    keyPath = Stereo3dMachineKey;
                }
            }
            SetRegistryEntry(keyPath, name, unchecked((int)value).ToString(CultureInfo.InvariantCulture), RegistryValueKind.DWord);
        }

        /// <summary>
        /// Sets a value of a registry key given by its full path ("HKEY_CURRENT_USER\..."), creating the key; DWord values are read from their text
        /// </summary>
        public static void SetRegistryEntry(string fullKeyPath, string name, string value, RegistryValueKind valueKind)
        {
            try
            {
                using (RegistryKey hive = GetHive(fullKeyPath))
                using (RegistryKey key = hive.CreateSubKey(fullKeyPath.Substring(fullKeyPath.IndexOf('\\') + 1)))
                {
                    if (valueKind == RegistryValueKind.DWord)
                    {
                        key.SetValue(name, int.Parse(value, CultureInfo.InvariantCulture), valueKind);
                    }
                    else
                    {
                        key.SetValue(name, value, valueKind);
                    }
                }
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
            }
        }

        /// <summary>
        /// The registry key of a full path ("HKEY_CURRENT_USER\..."), null when it does not exist
        /// </summary>
        public static RegistryKey GetRegistryKey(string fullKeyPath)
        {
            try
            {
                return GetHive(fullKeyPath)?.OpenSubKey(fullKeyPath.Substring(fullKeyPath.IndexOf('\\') + 1));
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return null;
            }
        }

        private static RegistryKey GetHive(string fullKeyPath)
        {
            switch (fullKeyPath.Split('\\')[0].ToUpperInvariant())
            {
                case "HKEY_CURRENT_USER":
                    return Registry.CurrentUser;
                case "HKEY_LOCAL_MACHINE":
                    return Registry.LocalMachine;
                case "HKEY_CLASSES_ROOT":
                    return Registry.ClassesRoot;
                case "HKEY_USERS":
                    return Registry.Users;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Keeps the NVIDIA service (SYSTEM) from writing the machine's Stereo3D key while a DirectX 12 game runs in 3D, or allows it again
        /// </summary>
        public static void ToggleSystemUserPermissionsForStereo3dKey(bool allow = false)
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(Stereo3dMachineKey.Substring(Stereo3dMachineKey.IndexOf('\\') + 1),
                    RegistryKeyPermissionCheck.ReadWriteSubTree, RegistryRights.ReadPermissions | RegistryRights.ChangePermissions))
                {
                    if (key == null)
                    {
                        return;
                    }
                    RegistrySecurity security = key.GetAccessControl();
                    var denySystemWrites = new RegistryAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSystemSid, null),
                        RegistryRights.SetValue | RegistryRights.CreateSubKey | RegistryRights.Delete, AccessControlType.Deny);
                    if (allow)
                    {
                        security.RemoveAccessRuleSpecific(denySystemWrites);
                    }
                    else
                    {
                        security.AddAccessRule(denySystemWrites);
                    }
                    key.SetAccessControl(security);
                }
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
            }
        }

        #endregion

        #region Stereo state

        /// <summary>
        /// The state of 3D Vision on this machine: graphics card, drivers, stereo on or off, driver hack
        /// </summary>
        public static Stereo3dState GetStereo3dState()
        {
            var state = new Stereo3dState();
            if (!NvApi.IsNvidiaCard())
            {
                state.AddError(StereoError.GraphicsCardNotSupported);
                return state;
            }
            if (!NvApi.IsGeforceDriverInstalled())
            {
                state.AddError(StereoError.StereoDriverNotInstalled);
            }
            if (!Update.DriverUpdate.Is3dVisionDriverInstalled())
            {
                state.AddError(StereoError.StereoControllerDriverNotInstalled);
            }
            if (GetStereo3dRegistryEntry("StereoVisionConfirmed") == 0)
            {
                state.AddWarning(StereoWarning.StereoSetupNotCompleted);
            }
            try
            {
                // 3D Vision left the driver after branch 425: newer drivers need the GeForce dll fix
                if (NvApi.GetGeforceDriverBranch() > 425)
                {
                    state.AddWarning(StereoWarning.Win10GeforceDllFixRequired);
                }
                state.StereoEnabled = NvApi.IsStereo3dEnabled();
            }
            catch (Exception e)
            {
                VisionHelper.Log(e.Message);
            }
            state.GlobalDriverHackEnabled = Update.DriverUpdate.IsDriverHackInstalledInWinDriverStore();
            state.SpecialK2dDepthHackEnabled = File.Exists(SpecialKConfigPath) && File.ReadAllLines(SpecialKConfigPath).Any(x => x.Replace(" ", "").Equals("DiveMode2D=true", StringComparison.OrdinalIgnoreCase));
            return state;
        }

        /// <summary>
        /// Turns the driver's stereoscopic 3D on or off and shows the new state
        /// </summary>
        public static async Task ToggleStereoOnStateAsync()
        {
            await Task.Run(() => NvApi.StartProcess(ProgramSettings.Stereo3dState.StereoEnabled ? "disableStereo3d" : "enableStereo3d"));
            await ProgramSettings.Stereo3dState.RefreshAsync();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                MainWindow.toggleButton_EnableNvidia3D.IsChecked = ProgramSettings.Stereo3dState.StereoEnabled;
                MainWindow.TranslateTrayIconTexts();
            }));
        }

        #endregion

        #region Display profile

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct DEVMODE
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            public int dmPositionX;
            public int dmPositionY;
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }

        private const int DM_PELSWIDTH = 0x80000;
        private const int DM_PELSHEIGHT = 0x100000;
        private const int DM_DISPLAYFREQUENCY = 0x400000;

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int ChangeDisplaySettings(ref DEVMODE devMode, int flags);

        /// <summary>
        /// Sets the desktop resolution the active display profile wants for the play mode (None: on closing), then waits for the display
        /// </summary>
        public static async Task SetDektopResolutionAsync(PlayMode playMode = PlayMode.None, FixProfile fixProfile = null, bool changeResolution = true, bool waitForDisplay = true)
        {
            DisplayProfile displayProfile = DisplayProfiles.GetActiveDisplayProfile(fixProfile);
            bool enabled;
            uint width, height, refreshRate;
            switch (playMode)
            {
                case PlayMode.Normal2D:
                    enabled = displayProfile.DesktopResolution2dEnabled;
                    width = displayProfile.DesktopWidth2d; height = displayProfile.DesktopHeight2d; refreshRate = displayProfile.DesktopRefreshRate2d;
                    break;
                case PlayMode.Stereo3D:
                case PlayMode.VR:
                    enabled = displayProfile.DesktopResolution3dEnabled;
                    width = displayProfile.DesktopWidth3d; height = displayProfile.DesktopHeight3d; refreshRate = displayProfile.DesktopRefreshRate3d;
                    break;
                default:
                    enabled = displayProfile.DesktopResolutionClosingEnabled;
                    width = displayProfile.DesktopWidthClosing; height = displayProfile.DesktopHeightClosing; refreshRate = displayProfile.DesktopRefreshRateClosing;
                    break;
            }

            if (!changeResolution || !enabled || width == 0 || height == 0)
            {
                return;
            }
            if (width == Display.PrimaryScreenWidth && height == Display.PrimaryScreenHeight && refreshRate == Display.PrimaryScreenFrequency)
            {
                return;
            }

            var devMode = new DEVMODE
            {
                dmSize = (short)Marshal.SizeOf(typeof(DEVMODE)),
                dmPelsWidth = (int)width,
                dmPelsHeight = (int)height,
                dmDisplayFrequency = (int)refreshRate,
                dmFields = DM_PELSWIDTH | DM_PELSHEIGHT | (refreshRate > 0 ? DM_DISPLAYFREQUENCY : 0)
            };
            int result = ChangeDisplaySettings(ref devMode, 0);
            VisionHelper.Log("Desktop resolution " + width + "x" + height + "@" + refreshRate + ": " + result);

            if (waitForDisplay)
            {
                await Task.Delay(2000);
            }
        }

        /// <summary>
        /// Sets the 3D display type of the active display profile, or (false) the display type the driver had before
        /// </summary>
        public static void Set3dDisplayType(bool applyDisplayProfile = true)
        {
            if (!applyDisplayProfile)
            {
                if (originalStereoViewerType != null)
                {
                    SetStereo3dRegistryEntry("StereoViewerType", originalStereoViewerType.Value);
                    originalStereoViewerType = null;
                }
                return;
            }

            DisplayProfile displayProfile = DisplayProfiles.GetActiveDisplayProfile();
            if (displayProfile.DisplayTypeOverrideEnabled)
            {
                if (originalStereoViewerType == null)
                {
                    originalStereoViewerType = GetStereo3dRegistryEntry("StereoViewerType");
                }
                NvApi.StartProcess("setStereoDisplayType " + displayProfile.DisplayTypeOverride);
            }
        }

        /// <summary>
        /// The depth hack: the driver's depth follows the monitor size it knows, so the size of the display profile is divided by the depth multiplier
        /// (the profile's when it overrides the global one)
        /// </summary>
        public static void SetDepthHack(FixProfile fixProfile = null)
        {
            DisplayProfile displayProfile = DisplayProfiles.GetActiveDisplayProfile(fixProfile);
            double depthMultiplier = 1;
            if (fixProfile != null && fixProfile.OverrideDepthMultiplier == 1)
            {
                depthMultiplier = fixProfile.DepthMultiplier;
            }
            else if (Settings.Default.DepthMultiplierEnabled)
            {
                depthMultiplier = Settings.Default.DepthMultiplier;
            }

            if (displayProfile.MonitorSizeOverrideEnabled && displayProfile.MonitorSizeOverride > 0 && depthMultiplier > 0)
            {
                SetStereo3dRegistryEntry("MonitorSize", (uint)Math.Round(displayProfile.MonitorSizeOverride / depthMultiplier));
            }
        }

        /// <summary>
        /// The VR display profile needs no IR emitter: its IR output is off; other profiles get the IR output of the settings tab
        /// </summary>
        public static void OverrideIrOutputMode(FixProfile fixProfile = null)
        {
            uint irOutput = Settings.Default.ActiveDisplayProfile == (int)DisplayProfileType.VR ? 0 : RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue;
            SetStereo3dRegistryEntry("StereoFlywheelCycleState", irOutput);
        }

        #endregion

        #region Tools

        private static string SpecialKConfigPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Tools", "SpecialK", "SpecialK.ini"); }
        }

        /// <summary>
        /// After a game in 3D: turns Special K's 2D dive mode (a 2D depth hack) off again
        /// </summary>
        public static void ModifySpecialK2dDiveModeConfig()
        {
            if (File.Exists(SpecialKConfigPath))
            {
                var parser = new FileIniDataParser();
                IniData data = parser.ReadFile(SpecialKConfigPath);
                foreach (SectionData section in data.Sections.Where(x => x.Keys.ContainsKey("DiveMode2D")))
                {
                    section.Keys["DiveMode2D"] = "false";
                }
                parser.WriteFile(SpecialKConfigPath, data);
            }
        }

        /// <summary>
        /// Runs Tools\RestoreGamingMode.bat, which brings back the Windows gaming settings a 3D session changed
        /// </summary>
        public static void RunRestoreGamingModeBat()
        {
            string batPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools", "RestoreGamingMode.bat");
            if (File.Exists(batPath))
            {
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(batPath) { UseShellExecute = true, WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden });
            }
        }

        #endregion
    }

    /// <summary>
    /// One Stereo3D registry value the 3D Vision settings tab binds to
    /// </summary>
    public class Stereo3dKey : NotifyPropertyChanged
    {
        private uint keyValue;

        public uint KeyValue
        {
            get { return keyValue; }
            set { SetProperty(ref keyValue, value); }
        }
    }

    /// <summary>
    /// The NVIDIA stereo display types, by their index in the 3D display type combo boxes
    /// </summary>
    public static class StereoDisplayType
    {
        public const int HDMI3DTV_FramePacked = 2;
    }

    /// <summary>
    /// The stereo screenshot types, by their index in comboBox_StereoImageType
    /// </summary>
    public enum SnapShotType
    {
        Jps = 0,
        InGameScreenshot = 1
    }

    public static class SnapShotTypeExtensions
    {
        public static int ToInt(this SnapShotType snapShotType)
        {
            return (int)snapShotType;
        }
    }
}
