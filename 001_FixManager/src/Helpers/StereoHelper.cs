using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FixManager.Model;
using Microsoft.Win32;

namespace FixManager.Helpers
{
    /// <summary>
    /// The NVIDIA 3D Vision (Stereo3D) settings of the driver: registry keys, state, desktop resolution and 3D display type
    /// </summary>
    public static class StereoHelper
    {
        public static Dictionary<string, Stereo3dKey> RequestedStereo3dKeys = new Dictionary<string, Stereo3dKey>();

        public static void GetRequestedStereo3DKeysFromRegistry() { throw new NotImplementedException("issue 8"); }
        public static void WriteStereo3DKeysToRegistry() { throw new NotImplementedException("issue 8"); }
        public static void ResetStereo3DKeys() { throw new NotImplementedException("issue 8"); }
        public static void PrintStereo3DKeys() { throw new NotImplementedException("issue 8"); }
        public static void LoadNvidia3DSettingsProfile(string successMessage) { throw new NotImplementedException("issue 8"); }
        public static void SaveNvidia3DSettingsProfile() { throw new NotImplementedException("issue 8"); }
        public static uint GetStereo3dRegistryEntry(string name) { throw new NotImplementedException("issue 8"); }
        public static void SetStereo3dRegistryEntry(string name, uint value) { throw new NotImplementedException("issue 8"); }
        public static void SetRegistryEntry(string fullKeyPath, string name, string value, RegistryValueKind valueKind) { throw new NotImplementedException("issue 8"); }
        public static RegistryKey GetRegistryKey(string fullKeyPath) { throw new NotImplementedException("issue 8"); }
        public static Task SetDektopResolutionAsync(PlayMode playMode = PlayMode.None, FixProfile fixProfile = null, bool a = true, bool b = true) { throw new NotImplementedException("issue 8"); }
        public static Task ToggleStereoOnStateAsync() { throw new NotImplementedException("issue 8"); }
        public static void Set3dDisplayType(bool a = true) { throw new NotImplementedException("issue 8"); }
        public static void SetDepthHack(FixProfile fixProfile = null) { throw new NotImplementedException("issue 8"); }
        public static void OverrideIrOutputMode(FixProfile fixProfile = null) { throw new NotImplementedException("issue 8"); }
        public static void ToggleSystemUserPermissionsForStereo3dKey(bool allow = false) { throw new NotImplementedException("issue 8"); }
        public static void ModifySpecialK2dDiveModeConfig() { throw new NotImplementedException("issue 8"); }
        public static void RunRestoreGamingModeBat() { throw new NotImplementedException("issue 8"); }
        public static Stereo3dState GetStereo3dState() { throw new NotImplementedException("issue 8"); }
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
