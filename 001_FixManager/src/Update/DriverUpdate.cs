using System;
using System.IO;
using System.Threading.Tasks;
using FixManager.Model;

namespace FixManager.Update
{
    /// <summary>
    /// GeForce driver: the 3D Vision driver hack, the latest driver and its installation, the Windows Update driver policy
    /// </summary>
    public static class DriverUpdate
    {
        public static bool OriginalWindowsUpdateAllowanceSetting;

        public static bool TryApplyGeforceDriverHackInWinDriverStore() { throw new NotImplementedException("issue 8"); }
        public static bool TryUndoGeforceDriverHackInWinDriverStore() { throw new NotImplementedException("issue 8"); }
        public static bool TryApplyGeforceDriverHackInGameFolder(FixProfile fixProfile) { throw new NotImplementedException("issue 8"); }
        public static bool DriverHackInstalled(FixProfile fixProfile) { throw new NotImplementedException("issue 8"); }
        public static bool SetStereoActiveInWinDriverStore(int value, out string error) { throw new NotImplementedException("issue 8"); }
        public static DirectoryInfo FindGeforceDriverPathInDriverStore() { throw new NotImplementedException("issue 8"); }
        public static Task<uint> GetLatestDriverVersion() { throw new NotImplementedException("issue 8"); }
        public static bool IsDchDriverInstalled() { throw new NotImplementedException("issue 8"); }
        public static string ConvertDriverVersionToFriendlyName(uint driverVersion) { throw new NotImplementedException("issue 8"); }
        public static Task DownloadAndInstallGeforceDrivers(uint driverVersion, bool a) { throw new NotImplementedException("issue 8"); }
        public static Task UpdateStatus(string resourceKey, bool showInTitleBar = true) { throw new NotImplementedException("issue 8"); }
        public static void ShowErrorDialog(string resourceKey) { throw new NotImplementedException("issue 8"); }
        public static bool Is3dVisionDriverInstalled() { throw new NotImplementedException("issue 8"); }
        public static bool IsWindowsUpdateDriverDownloadAllowed() { throw new NotImplementedException("issue 8"); }
        public static void RestoreOriginalWindowsUpdateAllowanceSetting() { throw new NotImplementedException("issue 8"); }
    }
}
