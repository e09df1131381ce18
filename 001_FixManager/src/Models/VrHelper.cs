/*
 * Builds a VrState for VR readiness by running checks in a fixed order and recording errors and
 * warnings on it. When the Katanga check or the driver check fails, the state is returned as
 * created, before any error or warning is added. The WMR branch may start a fix or set a processor
 * preference. Headset and process checks flag a missing connection. An OpenVR init then reads the
 * headset model or maps its error, after which both VR modules and launched headset apps are
 * closed.
 */
using FixManager.Model;
using FixManager.Models;
using System;
using Valve.VR;
using FixManager.Helpers;

namespace FixManager.Models
{
    public class VrHelper
    {
        public static VrState GetVrState()
        {
            VrState vrState = new VrState();

            //Check Katanga
            if (!Katanga.IsKatangaAvailable()) {
                return vrState;
            }

            //Check Driver version
            if (FixManager.Helpers.NvApi.IsGeforceDriverInstalled() == false) {
                return vrState;
            }

            //Check WMR fix
            if (Katanga.IsWmrFixApplied() == false) {
                // When the fix is missing and the WMR driver is installed, it is started with
                // stereo on (not awaited, no error recorded) and reported as an error with stereo
                // off. Without the driver it is only a warning.
                if (Katanga.IsWmrVrDriverInstalled()) {
                    if (ProgramSettings.Stereo3dState.StereoEnabled) {
                        Katanga.ApplyWmrFixAsync(); // Try to apply WMR fix a second time after missing it previously.
                    } else {
                        vrState.AddError(VrError.WmrFixNotInstalled);
                    }
                } else {
                    vrState.AddWarning(VrWarning.WmrFixNotInstalled);
                }
            } else if (Katanga.IsWmrVrDriverInstalled()) {
                try {
                    // With the fix applied, the processor preference is reapplied from settings on
                    // every call; a failure only logs.
                    WmrTool.UsePerformanceProcessorForWmr(Properties.Settings.Default.AssignWmrToPcore);
                } catch (Exception) {
                    VisionHelper.Log("Failed to assign preferred processor for WMR", false);
                }
            }

            //Check Headset connection
            bool headsetDetected = HeadsetTools.IsSteamVrHeadsetDetected();
            bool runtimeInstalled = HeadsetTools.IsRuntimeInstalled();
            bool steamVrRunning = HeadsetTools.IsProcessSteamvrRunning();
            bool sterVrCompositor = HeadsetTools.IsProcessRunning("vrcompositor");
            bool oculusServiceRunning = HeadsetTools.IsProcessRunning("OVRService64");

            // A running vrcompositor process also counts as SteamVR running.
            steamVrRunning = steamVrRunning || sterVrCompositor;

            // With no runtime installed, the error needs neither a WMR nor a SteamVR headset to be
            // detected. With a runtime, it needs neither SteamVR nor OVRService64 to be running.
            if (!runtimeInstalled) {
                bool wmrHeadsetDetected = HeadsetTools.IsWmrHeadsetDetected();

                if (!wmrHeadsetDetected && !headsetDetected) {
                    vrState.AddError(VrError.HeadsetNotConnected);
                }
            } else if (!steamVrRunning && !oculusServiceRunning) {
                vrState.AddError(VrError.HeadsetNotConnected);
            }

            //Try to fetch headset information from steam
            try {
                //Start the required vr applications.
                Katanga.StartSteamVrWithLowPrivileges();

                //Check the connected headset
                EVRInitError initError = EVRInitError.None;
                OpenVRApiModule.SteamVR.Init(ref initError);
                // Init reports through initError. A clean init yields the model number, and any
                // error other than the ones listed maps to SteamVrNotInitialized.
                if (initError == EVRInitError.None) {
                    vrState.HeadsetName = OpenVRApiModule.SteamVR.Hmd_ModelNumber;
                } else if ((initError == EVRInitError.Steam_SteamInstallationNotFound) ||
                            (initError == EVRInitError.Init_VRClientDLLNotFound)) {
                    vrState.AddError(VrError.SteamVrNotInstalled);
                } else if (initError == EVRInitError.Init_HmdNotFound) {
                    vrState.AddError(VrError.HeadsetNotConnected);
                } else if (initError != EVRInitError.Init_HmdNotFound) {
                    vrState.AddError(VrError.SteamVrNotInitialized);
                }

                OpenVRApiModule.OculusVr.Close();
                OpenVRApiModule.SteamVR.Close();
                HeadsetAppLauncher.CloseAll();

                return vrState;
            } catch (Exception e) {
                VisionHelper.LogError(e);
                vrState.AddError(VrError.SteamVrNotInitialized);

                // The catch runs the same cleanup as the success path, so the modules and apps are
                // closed whether or not the init throws.
                OpenVRApiModule.OculusVr.Close();
                OpenVRApiModule.SteamVR.Close();
                HeadsetAppLauncher.CloseAll();
                return vrState;
            }
        }
    }
}
