using System;
using System.Threading.Tasks;
using Valve.VR;

namespace FixManager.Helpers
{
    public static class Katanga
    {
        public static bool IsKatangaAvailable() { throw new NotImplementedException("issue 9"); }
        public static bool IsWmrFixApplied() { throw new NotImplementedException("issue 9"); }
        public static bool IsWmrVrDriverInstalled() { throw new NotImplementedException("issue 9"); }
        public static Task ApplyWmrFixAsync() { throw new NotImplementedException("issue 9"); }
        public static Task UndoWmrFixAsync() { throw new NotImplementedException("issue 9"); }
        public static void StartSteamVrWithLowPrivileges() { throw new NotImplementedException("issue 9"); }
    }

    public static class WmrTool
    {
        public static void UsePerformanceProcessorForWmr(bool enable) { throw new NotImplementedException("issue 9"); }
    }

    public static class HeadsetTools
    {
        public static bool IsSteamVrHeadsetDetected() { throw new NotImplementedException("issue 9"); }
        public static bool IsRuntimeInstalled() { throw new NotImplementedException("issue 9"); }
        public static bool IsProcessSteamvrRunning() { throw new NotImplementedException("issue 9"); }
        public static bool IsProcessRunning(string processName) { throw new NotImplementedException("issue 9"); }
        public static bool IsWmrHeadsetDetected() { throw new NotImplementedException("issue 9"); }
    }

    public static class HeadsetAppLauncher
    {
        public static void CloseAll() { throw new NotImplementedException("issue 9"); }
    }

    public static class OpenVRApiModule
    {
        public static class SteamVR
        {
            public static string Hmd_ModelNumber { get { throw new NotImplementedException("issue 9"); } }
            public static void Init(ref EVRInitError initError) { throw new NotImplementedException("issue 9"); }
            public static void Close() { throw new NotImplementedException("issue 9"); }
        }

        public static class OculusVr
        {
            public static void Close() { throw new NotImplementedException("issue 9"); }
        }
    }
}
