// Plain stand-in for Valve's OpenVR binding (openvr_api.cs over openvr_api.dll and the SteamVR runtime).
// The headset is a device: there is none here, so Init answers Init_HmdNotFound and hands out no system.
using System.Text;

namespace Valve.VR
{
    public enum EVRInitError
    {
        None = 0,
        Unknown = 1,
        Init_InstallationNotFound = 100,
        Init_InstallationCorrupt = 101,
        Init_VRClientDLLNotFound = 102,
        Init_HmdNotFound = 108,
        Init_NotInitialized = 109,
        Steam_SteamInstallationNotFound = 2000
    }

    public enum EVRApplicationType
    {
        VRApplication_Other = 0,
        VRApplication_Scene = 1,
        VRApplication_Overlay = 2,
        VRApplication_Background = 3,
        VRApplication_Utility = 4
    }

    public enum ETrackedDeviceProperty
    {
        Prop_ModelNumber_String = 1001
    }

    public enum ETrackedPropertyError
    {
        TrackedProp_Success = 0,
        TrackedProp_InvalidDevice = 3
    }

    public class CVRSystem
    {
        /// <summary>
        /// This writes nothing into pchValue and always returns 0 with TrackedProp_InvalidDevice.
        /// The real call fills the buffer with the property text, such as the model number.
        /// </summary>
        public uint GetStringTrackedDeviceProperty(uint unDeviceIndex, ETrackedDeviceProperty prop, StringBuilder pchValue, uint unBufferSize, ref ETrackedPropertyError pError)
        {
            pError = ETrackedPropertyError.TrackedProp_InvalidDevice;
            return 0;
        }
    }

    public static class OpenVR
    {
        public const uint k_unTrackedDeviceIndex_Hmd = 0;

        public static CVRSystem Init(ref EVRInitError peError, EVRApplicationType eApplicationType = EVRApplicationType.VRApplication_Scene)
        {
            peError = EVRInitError.Init_HmdNotFound;
            return null;
        }

        public static void Shutdown()
        {
        }
    }
}
