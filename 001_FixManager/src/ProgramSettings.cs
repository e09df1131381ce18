/*
 * Holds process-wide static state: the stereo 3D state, read once through StereoHelper, and a new
 * VrState, both created by the static constructor before first use, plus update and app-start
 * flags and the DevMod switches.
 */
using FixManager.Helpers;
using FixManager.Model;
using Microsoft.Win32;
using NvAPIWrapper;
using Valve.VR;
using Application = System.Windows.Application;

namespace FixManager
{
    public class ProgramSettings
    {
        public static string EnableSteamOverlay;
        public static bool UpdateProgram = false;
        public static bool IsAppStart = true;

        static ProgramSettings()
        {
            Stereo3dState = StereoHelper.GetStereo3dState();
            VrState = new VrState();
        }

        public static Stereo3dState Stereo3dState
        {
            get;
            set;
        }

        public static VrState VrState
        {
            get;
            set;
        }

    }

    class DevMod
    {
        public static bool Enabled = false;
        public static bool AllowLogging = false;
    }
}
