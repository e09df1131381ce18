/*
 * Prepares a game's stereo 3D or VR wrapper before launch and handles a few window events. The
 * launch helpers decide whether to install or update the DX11 wrapper files, apply or undo a
 * driver hack (globally in the driver store or per game folder), copy per-game Start3D.exe tools,
 * patch bytes inside an exe, and rewrite the Geo11 ini files (d3dxdm.ini, d3dx_user.ini,
 * d3dx.ini). Those ini values cover output format, upscaling, separation, convergence and
 * auto-convergence. State flows through the FixProfile passed in, ProgramSettings.Stereo3dState
 * (refreshed after each driver store change), Properties.Settings.Default and the active display
 * profile. Several methods read or write window controls, so they expect to run on the UI thread,
 * and the remaining handlers open web pages, extend the comma-separated launcher exe list and
 * toggle fix and overlay states.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Management;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Markup;
using System.Xml.Serialization;
using IniParser;
using Valve.VR;
using Button = System.Windows.Controls.Button;
using MessageBox = System.Windows.MessageBox;
using Microsoft.Win32;
using System.Windows.Forms;
using DataGrid = System.Windows.Controls.DataGrid;
using RadioButton = System.Windows.Controls.RadioButton;
using Newtonsoft.Json;
using FixManager.Helpers;
using System.Security.Cryptography;
using FixManager.Model;
using FixManager.Wrapper;
using FixManager.Update;
using SteamStoreQuery;

namespace FixManager
{
    public partial class MainWindow : Window
    {


        /// <summary>
        /// Acts only for VR mode on DirectX11 profiles whose Allow3dMigotoUpdate is 1. A profile
        /// with no installed fix and no download URLs gets a wrapper chosen from render API and exe
        /// architecture, and the method returns. Every other case, including an architecture that
        /// is neither x32 nor x64, falls through to the update check. Exceptions are logged and not
        /// rethrown, so the launch continues either way.
        /// </summary>
        private void InstallOrUpdate3dmigoto(PlayMode mode, FixProfile fixProfile)
        {
            if (mode != PlayMode.VR)
                return;
            if (fixProfile.RenderApi != RenderApi.DirectX11)
                return;
            if (fixProfile.Allow3dMigotoUpdate != 1)
                return;
            try {
                // Example: FixInstalled false, DownloadUrls empty and a 64-bit launcher give
                // getCorrectWrapperName(DirectX11, x64); that wrapper is installed and the update
                // check below is skipped.
                if (!fixProfile.FixInstalled && fixProfile.DownloadUrls.Count == 0) {
                    FileArchitecture fileArchitecture = this.visionHelper.getFileArchitecture(fixProfile.GameLauncherPath);
                    if (fileArchitecture == FileArchitecture.x32 || fileArchitecture == FileArchitecture.x64) {
                        if (fixProfile.RenderApi != RenderApi.Unknown) {
                            string correctWrapperName = this.visionHelper.getCorrectWrapperName(fixProfile.RenderApi, fileArchitecture);
                            this.visionHelper.installFix(fixProfile, correctWrapperName);
                            return;
                        }
                    }
                }
                // Reached when a fix is installed, when downloads exist, or when the architecture
                // was not recognised; files are only rewritten if an update is reported.
                if (this.visionHelper.is3DMigotoUpdateAvailable(fixProfile)) {
                    this.visionHelper.updateInstalledMigotoFiles(fixProfile, true);
                }
            }
            catch (Exception x) {
                VisionHelper.LogError(x);
            }
        }


        /// <summary>
        /// Offers to undo the global driver-store hack when the coming play mode does not need it.
        /// Nothing happens unless Stereo3dState reports the hack as enabled. With
        /// ShowDriverHackWarning off, no dialog is shown and each undo branch runs silently.
        /// </summary>
        public void DisableGlobalDriverHackWhenNotNeeded(PlayMode playMode, FixProfile fixProfile)
        {
            if (!ProgramSettings.Stereo3dState.GlobalDriverHackEnabled)
                return;
            // Starts true so that, with warnings off, the hack is removed without asking; a No
            // answer sets it false and leaves the driver as it is.
            bool restoreDriver = true;
            // 2D play never needs the hack, so it is always a candidate for removal.
            if (playMode == PlayMode.Normal2D)
            {
                if (Properties.Settings.Default.ShowDriverHackWarning)
                    restoreDriver = new CustomDialog(this.TryFindResource("DriverRestore2d").ToString(), DialogButtons.YesNo)
                    {
                        Width = 600.0,
                        Height = 400.0
                    }.ShowDialog().Value;
                if (!restoreDriver)
                    return;
                DriverUpdate.TryUndoGeforceDriverHackInWinDriverStore();
                // Refresh after the undo so later reads of GlobalDriverHackEnabled, such as in
                // TryApplyDriverHackOnGameLaunch, see the new driver state.
                ProgramSettings.Stereo3dState.Refresh();
            }
            else
            {
                // Vulkan in Stereo3D keeps the hack; Vulkan in VR is not DirectX11 and so reaches
                // the next branch.
                if (fixProfile.RenderApi == RenderApi.Vulkan && playMode == PlayMode.Stereo3D)
                    return;
                // Any non-DX11 API left here is offered removal with a message specific to
                // non-DX11 games.
                if (fixProfile.RenderApi != RenderApi.DirectX11)
                {
                    if (Properties.Settings.Default.ShowDriverHackWarning)
                        restoreDriver = new CustomDialog((string)this.TryFindResource("GlobalDriverHackNotRecommendedNoneDx11"), DialogButtons.YesNo)
                        {
                            Width = 600.0,
                            Height = 400.0
                        }.ShowDialog().Value;
                    if (!restoreDriver)
                        return;
                    DriverUpdate.TryUndoGeforceDriverHackInWinDriverStore();
                    ProgramSettings.Stereo3dState.Refresh();
                }
                else if (fixProfile.WrapperType == WrapperType.Helixmod_DX11 && !Properties.Settings.Default.UseGlobalDriverHack && (ProgramSettings.Stereo3dState.GlobalDriverHackEnabled && fixProfile.Allow3dFixInstallation == 1) && fixProfile.Allow3dMigotoUpdate == 1)
                {
                    if (Properties.Settings.Default.ShowDriverHackWarning)
                        restoreDriver = new CustomDialog((string)this.TryFindResource("GlobalDriverHackNotRecommended"), DialogButtons.YesNo)
                        {
                            Width = 600.0,
                            Height = 450.0
                        }.ShowDialog().Value;
                    if (!restoreDriver)
                        return;
                    DriverUpdate.TryUndoGeforceDriverHackInWinDriverStore();
                    ProgramSettings.Stereo3dState.Refresh();
                }
            }
        }

        /// <summary>
        /// Returns false when the launch should be aborted and true otherwise. The work runs only
        /// when Stereo3dState warns Win10GeforceDllFixRequired, the profile is DirectX11, and the
        /// configured hack is missing: local mode without a per-game hack, or global mode with the
        /// store hack disabled. Every other case returns true at once.
        /// </summary>
        public bool TryApplyDriverHackOnGameLaunch(FixProfile fixProfile)
        {
            // Read before the branch so the driver version can be compared inside it.
            uint driverVersion = NvApi.GetGeforceDriverVersion();
            if (ProgramSettings.Stereo3dState.HasWarning(StereoWarning.Win10GeforceDllFixRequired) && fixProfile.RenderApi == RenderApi.DirectX11 && (!Properties.Settings.Default.UseGlobalDriverHack && !DriverUpdate.DriverHackInstalled(fixProfile) || Properties.Settings.Default.UseGlobalDriverHack && !ProgramSettings.Stereo3dState.GlobalDriverHackEnabled))
            {
                // Drivers newer than 45206 abort with false and no dialog.
                if (driverVersion > 45206U)
                    return false;
                bool applyDriverHack = true;
                bool DriverHackNeeded = false;
                // DriverHackNeeded marks profiles that must use the global store hack even in
                // local mode, starting with Geo11 wrappers.
                if (fixProfile.WrapperType == WrapperType.Geo11)
                    DriverHackNeeded = true;
                // In local mode, profiles that forbid fix installation or wrapper updates, or use
                // Helixmod DX11, cannot rely on a per-game hack, so they also need the global one.
                if (!Properties.Settings.Default.UseGlobalDriverHack && (fixProfile.Allow3dFixInstallation == 0 || fixProfile.Allow3dMigotoUpdate == 0 || fixProfile.WrapperType == WrapperType.Helixmod_DX11))
                      DriverHackNeeded = true;
                // The outer condition requires the global hack to be disabled in global mode, so
                // this early true is reached only in local mode with the store hack already
                // present.
                if (ProgramSettings.Stereo3dState.GlobalDriverHackEnabled && DriverHackNeeded)
                  return true;
                // && binds tighter than ||: the dialog appears when warnings are on and VR mode is
                // off, or whenever the profile sets WarnMultiplayerOnline to 1. Without a dialog,
                // applyDriverHack stays true.
                if (Properties.Settings.Default.ShowDriverHackWarning && !Properties.Settings.Default.VrModeEnabled || fixProfile.WarnMultiplayerOnline == 1) {
                    string text = (string)this.TryFindResource("DriverHackPlay3d");
                    // Picks the message for changing the driver store whenever the global path
                    // below will be taken.
                    if (Properties.Settings.Default.UseGlobalDriverHack || DriverHackNeeded)
                        text = (string)this.TryFindResource("DriverHack3d");
                    applyDriverHack = new CustomDialog(text, DialogButtons.YesNo)
                    {
                        Width = 600.0,
                        Height = 450.0
                    }.ShowDialog().Value;
                }
                if (applyDriverHack) {
                    // Global path: patch the driver store first.
                    if (Properties.Settings.Default.UseGlobalDriverHack || DriverHackNeeded) {
                        // On failure, a profile that requires the global hack shows an error and
                        // aborts. Otherwise the user may fall back to local mode: Yes clears
                        // UseGlobalDriverHack, so the per-game block below runs in this same call;
                        // No aborts.
                        if (!DriverUpdate.TryApplyGeforceDriverHackInWinDriverStore()) {
                            if (DriverHackNeeded) {
                                DriverUpdate.ShowErrorDialog("Win10GeforceFixInstallationFailed");
                                return false;
                            }
                            if (new CustomDialog((string)this.TryFindResource("FallBackToLocalDriverHack"), DialogButtons.YesNo)
                            {
                                Width = 600.0,
                                Height = 450.0
                            }.ShowDialog().Value)
                                Properties.Settings.Default.UseGlobalDriverHack = false;
                            else
                                return false;
                        }
                    }
                    // Per-game path, taken in local mode for profiles that do not need the global
                    // hack.
                    if (!Properties.Settings.Default.UseGlobalDriverHack && !DriverHackNeeded) {
                        // A fix that can be downloaded but is not installed must be installed
                        // first; an OK dialog is shown and the launch is aborted.
                        if (!fixProfile.FixInstalled && fixProfile.DownloadUrls.Count > 0) {
                            applyDriverHack = new CustomDialog((string)this.TryFindResource("DriverHackErrorFixNotInstalled"), DialogButtons.OK)
                            {
                                Width = 600.0,
                                Height = 450.0
                            }.ShowDialog().Value;
                            return false;
                        }
                        // Installs a wrapper when there is neither an installed fix nor a
                        // download, or when an installed fix targets Vulkan.
                        if (!fixProfile.FixInstalled && fixProfile.DownloadUrls.Count == 0 || fixProfile.FixInstalled && fixProfile.RenderApi == RenderApi.Vulkan) {
                            FileArchitecture fileArchitecture = this.visionHelper.getFileArchitecture(fixProfile.GameLauncherPath);
                            if (fileArchitecture == FileArchitecture.x32 || fileArchitecture == FileArchitecture.x64) {
                                if (fixProfile.RenderApi != RenderApi.Unknown) {
                                    RenderApi wrapDx = fixProfile.RenderApi;
                                    // Vulkan games get the DirectX11 wrapper: an installed Vulkan
                                    // fix on a 64-bit exe uses getCorrectWrapperName(DirectX11,
                                    // x64).
                                    if (fixProfile.RenderApi == RenderApi.Vulkan)
                                      wrapDx = RenderApi.DirectX11;
                                    string correctWrapperName = this.visionHelper.getCorrectWrapperName(wrapDx, fileArchitecture);
                                    this.visionHelper.installFix(fixProfile, correctWrapperName);
                                }
                            }
                        }
                        // If the per-game hack cannot be written, the game is not launched.
                        if (!DriverUpdate.TryApplyGeforceDriverHackInGameFolder(fixProfile))
                            return false;
                        try {
                            // Wrapper files are updated after the hack; an exception is logged,
                            // shows MigotoUpdateFailed and aborts the launch.
                            this.visionHelper.updateInstalledMigotoFiles(fixProfile, true);
                        }
                        catch (Exception ex) {
                            VisionHelper.LogError(ex);
                            CustomDialog customDialog = new CustomDialog((string)this.myWindow.FindResource("MigotoUpdateFailed"), DialogButtons.OK);
                            customDialog.ShowDialog();
                            return false;
                        }
                    }
                }
                // Also reached when the user declined the dialog; the game then launches without
                // the hack and the method returns true.
                ProgramSettings.Stereo3dState.Refresh();
                return true;
            }
            return true;
        }
        /// <summary>
        /// When the cleaned title matches case-insensitively, copies the bundled Start3D.exe into
        /// the game root, overwriting any existing copy, and points ToolExePath at it. The relative
        /// source path resolves against the process working directory. On any exception the error
        /// is logged and ToolExePath keeps its old value.
        /// </summary>
        public void installDeusExMdDx12Fix(FixProfile fixProfile)
        {
            try
            {
                if ((string.Equals(fixProfile.CleanedGameTitle, "deusexmankinddivideddx12", StringComparison.OrdinalIgnoreCase)))
                {
                    string SourceFile = "Tools\\DeusExMD\\Start3D.exe";
                    string DestFile = System.IO.Path.Combine(fixProfile.GameRootPath, "Start3D.exe");
                    System.IO.File.Copy(SourceFile, DestFile, true);
                    if (System.IO.File.Exists(DestFile) == true)
                        fixProfile.ToolExePath = DestFile;
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Same copy-and-point pattern as installDeusExMdDx12Fix, with its own title and source
        /// folder under Tools.
        /// </summary>
        public void installSottrDx12Fix(FixProfile fixProfile)
        {
            try
            {
                if ((string.Equals(fixProfile.CleanedGameTitle, "shadowofthetombraiderdx12", StringComparison.OrdinalIgnoreCase)))
                {
                    string SourceFile = "Tools\\SOTTR\\Start3D.exe";
                    string DestFile = System.IO.Path.Combine(fixProfile.GameRootPath, "Start3D.exe");
                    System.IO.File.Copy(SourceFile, DestFile, true);
                    if (System.IO.File.Exists(DestFile) == true)
                        fixProfile.ToolExePath = DestFile;
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Same copy-and-point pattern again, for its own title and source folder under Tools.
        /// </summary>
        public void installRottrDx12Fix(FixProfile fixProfile)
        {
            try
            {
                if ((string.Equals(fixProfile.CleanedGameTitle, "riseofthetombraiderdx12", StringComparison.OrdinalIgnoreCase)))
                {
                    string SourceFile = "Tools\\ROTTR\\Start3D.exe";
                    string DestFile = System.IO.Path.Combine(fixProfile.GameRootPath, "Start3D.exe");
                    System.IO.File.Copy(SourceFile, DestFile, true);
                    if (System.IO.File.Exists(DestFile) == true)
                        fixProfile.ToolExePath = DestFile;
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// ModifyExeOption selects the target: 0 does nothing, 1 the launcher exe, 2 the tool exe,
        /// each only if that file exists. Every occurrence of the UTF-8 search string is replaced
        /// by the replacement string, a one-time backup is kept, and the exe is overwritten.
        /// Exceptions are logged.
        /// </summary>
        public void ReplaceTextInExeFile(FixProfile fixProfile)
        {
            try
            {
                string targetExePath = "";

                if (fixProfile.ModifyExeOption == 0)
                    return;
                if (fixProfile.ModifyExeOption == 1 && System.IO.File.Exists(fixProfile.GameLauncherPath))
                {
                    targetExePath = fixProfile.GameLauncherPath;
                }
                else if (fixProfile.ModifyExeOption == 2 && System.IO.File.Exists(fixProfile.ToolExePath))
                {
                    targetExePath = fixProfile.ToolExePath;
                }

                // Without this check an empty pattern matches at every index, and with an empty
                // replacement the loop below would never advance.
                if (string.IsNullOrEmpty(fixProfile.ModifyExeSearchString))
                    return;
                Console.WriteLine("Replace Text In Exe File. Search String: " + fixProfile.ModifyExeSearchString + " , Replacement String: " + fixProfile.ModifyExeReplacementString);
                byte[] buffer = System.IO.File.ReadAllBytes(targetExePath);
                // Matching is byte-exact and case-sensitive; non-ASCII text becomes multibyte
                // UTF-8 sequences on both sides.
                byte[] bytesToFind = System.Text.Encoding.UTF8.GetBytes(fixProfile.ModifyExeSearchString);
                byte[] bytes = System.Text.Encoding.UTF8.GetBytes(fixProfile.ModifyExeReplacementString);

                int position = 0;
                while ((position = IndexOfBytes(buffer, bytesToFind, position)) >= 0)
                {
                    // Each match builds a new array whose size changes by the length difference.
                    // Example: 10 bytes, "AB" at index 3 replaced by "XYZ" gives 11 bytes: 0–2
                    // copied, XYZ at 3–5, and the remaining 5 bytes (10−3−2) moved from index 5 to
                    // index 6.
                    byte[] buffer2 = new byte[buffer.Length + bytes.Length - bytesToFind.Length];

                    Buffer.BlockCopy(buffer, 0, buffer2, 0, position);
                    Buffer.BlockCopy(bytes, 0, buffer2, position, bytes.Length);
                    Buffer.BlockCopy(buffer, position + bytesToFind.Length, buffer2, position + bytes.Length, buffer.Length - position - bytesToFind.Length);

                    buffer = buffer2;
                    // Resumes after the inserted bytes, so a replacement that contains the search
                    // string is not matched again; "A" to "AA" moves past both new bytes.
                    position = position + bytes.Length;
                }

                //Create backup of original exe File
                string backupDirectory = System.IO.Path.GetDirectoryName(targetExePath);

                // "game.exe" gives "game_bk.exe" in the same folder.
                string backupFileName = System.IO.Path.GetFileNameWithoutExtension(targetExePath)
                                        + "_bk" + System.IO.Path.GetExtension(targetExePath);

                string backupFilePath = System.IO.Path.Combine(backupDirectory, backupFileName);

                // Written only when no backup exists yet, and before the file is overwritten, so
                // the backup keeps the first unpatched copy across repeated runs.
                if (System.IO.File.Exists(targetExePath) && !System.IO.File.Exists(backupFilePath))
                {
                    System.IO.File.Copy(targetExePath, backupFilePath);
                }

                //Replacing file
                System.IO.File.WriteAllBytes(targetExePath, buffer);
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Straight byte-by-byte search returning the first index at or after startIndex where
        /// every byte matches, or -1. The bound i ≤ length − pattern length keeps i + j inside the
        /// buffer. Example: {1,2} in {0,1,2} from 0 returns 1. An empty pattern returns startIndex
        /// whenever it is within the buffer length.
        /// </summary>
        private int IndexOfBytes(byte[] searchBuffer, byte[] bytesToFind, int startIndex)
        {
            for (int i = startIndex; i <= searchBuffer.Length - bytesToFind.Length; i++)
            {
                bool success = true;
                for (int j = 0; j < bytesToFind.Length; j++)
                    if (searchBuffer[i + j] != bytesToFind[j])
                    {
                        success = false;
                        break;
                    }

                if (success == true)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Only for an installed 3dmigoto DX11 fix. setTabHotkeys runs before the upscaling
        /// checkbox is read. When upscaling is checked, the primary screen's native width and
        /// height go into the override combo boxes, and the profile is then saved through
        /// migoto.saveChanges.
        /// </summary>
        public void setUpscaleResolution(FixProfile fixProfile)
        {
            if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 && fixProfile.FixInstalled)
            {
                setTabHotkeys();      

                if (checkBox_EnableUpscaling.IsChecked == true)
                {
                    comboBox_OverrideScreenWidth.Text = Display.PrimaryScreenNativeWidth.ToString();
                    comboBox_OverrideScreenHeight.Text = Display.PrimaryScreenNativeHeight.ToString();    
                    migoto.saveChanges(fixProfile, false);
                }
            }
        }
        
     
        /// <summary>
        /// For each wrapper path that has d3dxdm.ini, sets [Device] direct_mode: VR uses
        /// katanga_vr, an enabled preferred format maps through the switch, and otherwise
        /// SetNvidiaOutputMode decides. The file is rewritten even if the value is unchanged. The
        /// display profile is looked up by the ActiveDisplayProfile index before the wrapper type
        /// is checked.
        /// </summary>
        public void SetGeo11StereoFormat(FixProfile fixProfile, PlayMode mode)
        {
            DisplayProfile activeDisplayProfile = DisplayProfiles.getDisplayProfiles(null)[Properties.Settings.Default.ActiveDisplayProfile];
            if (fixProfile.WrapperType != WrapperType.Geo11)
                return;
            foreach (string wrapperPath in fixProfile.WrapperPaths)
            {
                string path = System.IO.Path.Combine(wrapperPath, "d3dxdm.ini");
                if (System.IO.File.Exists(path))
                {
                    FileIniDataParser iniDataParser = new FileIniDataParser();
                    IniParser.Model.IniData iniData = iniDataParser.ReadFile(path);
                    if (mode == PlayMode.VR)
                        iniData["Device"]["direct_mode"] = "katanga_vr";
                    else if (activeDisplayProfile.Preferred3DFormatEnabled)
                    {
                        // Formats 0 and 1 both use SetNvidiaOutputMode, and 2 to 7 select
                        // side-by-side, top-and-bottom and interlaced, each with a reversed
                        // variant. Values outside 0–7 leave direct_mode as read from the file.
                        switch (activeDisplayProfile.Preferred3DFormat)
                        {
                            case 0:
                            case 1:
                                this.SetNvidiaOutputMode(iniData, fixProfile);
                                break;
                            case 2:
                                iniData["Device"]["direct_mode"] = "sbs";
                                break;
                            case 3:
                                iniData["Device"]["direct_mode"] = "sbs_reversed";
                                break;
                            case 4:
                                iniData["Device"]["direct_mode"] = "tab";
                                break;
                            case 5:
                                iniData["Device"]["direct_mode"] = "tab_reversed";
                                break;
                            case 6:
                                iniData["Device"]["direct_mode"] = "interlaced";
                                break;
                            case 7:
                                iniData["Device"]["direct_mode"] = "interlaced_reversed";
                                break;
                        }
                    }
                    else
                        this.SetNvidiaOutputMode(iniData, fixProfile);
                    iniDataParser.WriteFile(path, iniData, null);
                }
            }
        }

        /// <summary>
        /// In VR, upscaling is always forced to 0. Otherwise the DX11 branch wins when the driver
        /// is 45206 or older and the profile is DX11-compatible, and only then is the DX9 setting
        /// skipped. In each branch, an Enable value of 0 leaves the key unchanged, 1 writes "0" and
        /// any other value writes "1". Example: driver 45206, CompatibleToNvidiaDx11 1,
        /// EnableUpscalingNvidiaDx11 2 gives "1".
        /// </summary>
        private void EnableGeo11Upscaling(FixProfile fixProfile, PlayMode mode)
        {
            if (fixProfile.WrapperType != WrapperType.Geo11)
                return;
            foreach (string wrapperPath in fixProfile.WrapperPaths)
            {
                string path = System.IO.Path.Combine(wrapperPath, "d3dxdm.ini");
                if (System.IO.File.Exists(path))
                {
                    FileIniDataParser iniDataParser = new FileIniDataParser();
                    IniParser.Model.IniData iniData = iniDataParser.ReadFile(path);
                    if (mode == PlayMode.VR)
                        iniData["Device"]["upscaling"] = "0";
                    else if (NvApi.GetGeforceDriverVersion() <= 45206U && fixProfile.CompatibleToNvidiaDx11 == 1)
                    {
                        if (fixProfile.EnableUpscalingNvidiaDx11 != 0)
                        {
                            iniData["Device"]["upscaling"] = fixProfile.EnableUpscalingNvidiaDx11 == 1 ? "0" : "1";
                        }
                    }
                    else if (fixProfile.CompatibleToNvidiaDx9 == 1 && fixProfile.EnableUpscalingNvidiaDx9 != 0)
                    {
                        iniData["Device"]["upscaling"] = fixProfile.EnableUpscalingNvidiaDx9 == 1 ? "0" : "1";
                    }
                    iniDataParser.WriteFile(path, iniData, null);
                }
            }
        }

        /// <summary>
        /// Priority: DX11 mode when the driver is 45206 or older and the profile is
        /// DX11-compatible, then DX9 mode if DX9-compatible, else side-by-side. Only the in-memory
        /// data is changed; the caller writes the file.
        /// </summary>
        private void SetNvidiaOutputMode(IniParser.Model.IniData iniData, FixProfile fixProfile)
        {
            if (NvApi.GetGeforceDriverVersion() <= 45206U && fixProfile.CompatibleToNvidiaDx11 == 1)
                iniData["Device"]["direct_mode"] = "nvidia_dx11";
            else if (fixProfile.CompatibleToNvidiaDx9 == 1)
                iniData["Device"]["direct_mode"] = "nvidia_dx9";
            else
                iniData["Device"]["direct_mode"] = "sbs";
        }

        /// <summary>
        /// Follows the same priority as SetNvidiaOutputMode and returns true only for a non-null
        /// Geo11 profile with UseGeo11Driver nonzero that would receive nvidia_dx9.
        /// </summary>
        private bool IsNvidiaDx9Used(FixProfile fixProfile)
        {
            if (fixProfile == null || fixProfile.UseGeo11Driver == 0 || fixProfile.WrapperType != WrapperType.Geo11)
                return false;
            if (NvApi.GetGeforceDriverVersion() <= 45206U && fixProfile.CompatibleToNvidiaDx11 == 1)
                return false;
            return fixProfile.CompatibleToNvidiaDx9 == 1;
        }
 
        /// <summary>
        /// Runs for Stereo3D or VR only; the condition reads as not Geo11, or neither of those two
        /// modes.
        /// </summary>
        public void SetGeo11StereoDepth(FixProfile fixProfile, PlayMode mode)
        {
            if (fixProfile.WrapperType != WrapperType.Geo11 || mode != PlayMode.Stereo3D && mode != PlayMode.VR)
                return;
            foreach (string wrapperPath in fixProfile.WrapperPaths)
            {
                string path = System.IO.Path.Combine(wrapperPath, "d3dxdm.ini");
                if (System.IO.File.Exists(path))
                {
                    FileIniDataParser iniDataParser = new FileIniDataParser();
                    IniParser.Model.IniData iniData = iniDataParser.ReadFile(path);
                    // The slider value is truncated to an integer, so 37.8 is written as "37";
                    // reading the slider requires the UI thread.
                    iniData["Stereo"]["dm_separation"] = ((int)slider_StereoSeparation.Value).ToString();
                    iniDataParser.WriteFile(path, iniData, null);
                }
            }
        }

        /// <summary>
        /// Skipped when the convergence value is 0, the wrapper is not Geo11, or the mode is not
        /// Stereo3D. For each path, convergence keys under [Constants] in d3dx_user.ini take
        /// precedence. If either key exists there, d3dxdm.ini and d3dx.ini are left untouched.
        /// </summary>
        public void SetGeo11Convergence(FixProfile fixProfile, PlayMode mode)
        {
            if ((double)fixProfile.Geo11ConvergenceValue == 0.0 || fixProfile.WrapperType != WrapperType.Geo11 || mode != PlayMode.Stereo3D)
                return;
            foreach (string wrapperPath in fixProfile.WrapperPaths)
            {
                bool userIniHasConvergence = false;
                string userIniPath = System.IO.Path.Combine(wrapperPath, "d3dx_user.ini");
                if (System.IO.File.Exists(userIniPath))
                {
                    FileIniDataParser iniDataParser = new FileIniDataParser();
                    IniParser.Model.IniData iniData = iniDataParser.ReadFile(userIniPath);
                    // The ?. operator guards against a missing Constants section; both keys may be
                    // present and updated, with a write after each.
                    if (iniData["Constants"]?["pre persist convergence"] != null)
                    {
                        userIniHasConvergence = true;
                        // "0.##########" with invariant culture allows up to ten decimals, uses a
                        // dot and drops trailing zeros: 1.5 gives "1.5" and 2 gives "2".
                        iniData["Constants"]["pre persist convergence"] = fixProfile.Geo11ConvergenceValue.ToString("0.##########", CultureInfo.InvariantCulture);
                        iniDataParser.WriteFile(userIniPath, iniData, null);
                    }
                    if (iniData["Constants"]?["$convergence_preset"] != null)
                    {
                        userIniHasConvergence = true;
                        iniData["Constants"]["$convergence_preset"] = fixProfile.Geo11ConvergenceValue.ToString("0.##########", CultureInfo.InvariantCulture);
                        iniDataParser.WriteFile(userIniPath, iniData, null);
                    }
                }
                // Fallback: both d3dxdm.ini and d3dx.ini are written when present.
                if (!userIniHasConvergence)
                {
                    string dmIniPath = System.IO.Path.Combine(wrapperPath, "d3dxdm.ini");
                    if (System.IO.File.Exists(dmIniPath))
                    {
                        FileIniDataParser iniDataParser = new FileIniDataParser();
                        IniParser.Model.IniData iniData = iniDataParser.ReadFile(dmIniPath);
                        iniData["Stereo"]["dm_convergence"] = fixProfile.Geo11ConvergenceValue.ToString("0.##########", CultureInfo.InvariantCulture);
                        iniDataParser.WriteFile(dmIniPath, iniData, null);
                    }
                    string d3dxIniPath = System.IO.Path.Combine(wrapperPath, "d3dx.ini");
                    if (System.IO.File.Exists(d3dxIniPath))
                    {
                        FileIniDataParser iniDataParser = new FileIniDataParser();
                        IniParser.Model.IniData iniData = iniDataParser.ReadFile(d3dxIniPath);
                        // Adds the Profile section so the assignment below has a section to write
                        // into.
                        iniData.Sections.AddSection("Profile");
                        iniData["Profile"]["StereoConvergence"] = fixProfile.Geo11ConvergenceValue.ToString("0.##########", CultureInfo.InvariantCulture);
                        iniDataParser.WriteFile(d3dxIniPath, iniData, null);
                    }
                }
            }
        }

        /// <summary>
        /// An enableAutoConvergence value of 2 means leave as is; any other value is written as
        /// text, so 1 becomes "1". A key under [Constants] in d3dx_user.ini is preferred; otherwise
        /// [Stereo] dm_auto_convergence in d3dxdm.ini is set. Only Geo11 in Stereo3D mode is
        /// handled.
        /// </summary>
        public void ToggleGeo11AutoConvergence(int enableAutoConvergence, FixProfile fixProfile, PlayMode mode)
        {
            if (enableAutoConvergence == 2 || fixProfile.WrapperType != WrapperType.Geo11 || mode != PlayMode.Stereo3D)
                return;
            foreach (string wrapperPath in fixProfile.WrapperPaths)
            {
                bool userIniHasAutoConvergence = false;
                string userIniPath = System.IO.Path.Combine(wrapperPath, "d3dx_user.ini");
                if (File.Exists(userIniPath))
                {
                    FileIniDataParser iniDataParser = new FileIniDataParser();
                    IniParser.Model.IniData iniData = iniDataParser.ReadFile(userIniPath);
                    if (iniData["Constants"]?["$\\shaderfixes\\auto_convergence.ini\\auto_convergence_enabled"] != null)
                    {
                        userIniHasAutoConvergence = true;
                        iniData["Constants"]["$\\shaderfixes\\auto_convergence.ini\\auto_convergence_enabled"] = enableAutoConvergence.ToString();
                        iniDataParser.WriteFile(userIniPath, iniData, null);
                    }
                }
                if (!userIniHasAutoConvergence)
                {
                    string dmIniPath = System.IO.Path.Combine(wrapperPath, "d3dxdm.ini");
                    if (File.Exists(dmIniPath))
                    {
                        FileIniDataParser iniDataParser = new FileIniDataParser();
                        IniParser.Model.IniData iniData = iniDataParser.ReadFile(dmIniPath);
                        iniData["Stereo"]["dm_auto_convergence"] = enableAutoConvergence.ToString();
                        iniDataParser.WriteFile(dmIniPath, iniData, null);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a preferred 3D format is enabled or in VR mode, only for an installed 3dmigoto
        /// DX11 fix. It may offer a wrapper update, then sets the stereo mode and software cursor
        /// controls and saves them.
        /// </summary>
        public void set3dFormatAndSwCursor(FixProfile fixProfile, PlayMode mode)
        {
            DisplayProfile activeDisplayProfile = DisplayProfiles.getDisplayProfiles(null)[Properties.Settings.Default.ActiveDisplayProfile];
            bool updateMigoto = false;
            if (activeDisplayProfile.Preferred3DFormatEnabled || mode == PlayMode.VR)
            {
                if ((fixProfile.WrapperType == WrapperType._3dmigoto_DX11) && (fixProfile.FixInstalled))
                {
                    // Profiles that forbid wrapper updates and whose installed files lack
                    // side-by-side support are left unchanged.
                    if ((fixProfile.Allow3dMigotoUpdate == 0) && !this.visionHelper.isSideBySideSupported(fixProfile))
                        return;
                    if (fixProfile.Allow3dMigotoUpdate == 1)
                    {
                        // Format below 2 needs side-by-side support and format above 1 needs
                        // software cursor support; if the needed one is missing, an update is
                        // offered. Example: format 4 without cursor support sets updateMigoto.
                        if (activeDisplayProfile.Preferred3DFormat < 2 && !this.visionHelper.isSideBySideSupported(fixProfile))
                        {
                            updateMigoto = true;
                        }
                        else if (activeDisplayProfile.Preferred3DFormat > 1 && !this.visionHelper.isSoftwareMouseCursorSupported(fixProfile))
                            updateMigoto = true;
                    }
                    if (updateMigoto)
                    {
                        string latest3dMigotoVersionNumber = VisionHelper.getLatest3dMigotoVersionNumber();
                        // The dialog shows the installed WrapperVersion and the latest version
                        // number; GetValueOrDefault treats a closed dialog as No.
                        if (new CustomDialog(this.FindResource("UpdateMigotoDueTo3dFormat").ToString() + fixProfile.WrapperVersion + "\n" + (string)this.FindResource("LatestVersion") + latest3dMigotoVersionNumber, DialogButtons.YesNo)
                        {
                            Width = 510.0,
                            Height = 290.0
                        }.ShowDialog().GetValueOrDefault())
                        {
                            try
                            {
                                // A success message only when the update returns true; an
                                // exception is logged, shows a failure dialog, and the method goes
                                // on with the files already installed.
                                if (visionHelper.updateInstalledMigotoFiles(fixProfile, true))
                                {
                                    CustomDialog customDialog = new CustomDialog(this.FindResource("MigotoUpdateSuccess").ToString(), DialogButtons.OK);
                                    customDialog.ShowDialog();
                                }
                            }
                            catch (Exception ex)
                            {
                                VisionHelper.LogError(ex);
                                CustomDialog customDialog = new CustomDialog(this.FindResource("MigotoUpdateFailed").ToString(), DialogButtons.OK);
                                customDialog.ShowDialog();
                            }
                        }
                    }
                    // Support is checked again because the update above may have added it.
                    if (this.visionHelper.isSideBySideSupported(fixProfile))
                    {
                        // Holds the cursor checkbox state as text after a reset, "True" or
                        // "False". Without a reset it keeps its initial text, neither comparison
                        // below matches, and the checkbox keeps its current state.
                        string softwareMouseEnabled = "Unknwon";
                        
                        setTabHotkeys();
                        if (this.visionHelper.isSoftwareMouseCursorSupported(fixProfile) && this.button_IniReset.IsEnabled)
                        {
                            // The ini is reset only while the reset button is enabled; the cursor
                            // state read right after the reset is reapplied below unless the
                            // profile forces a software cursor.
                            this.resetWrapperIni(false);
                            softwareMouseEnabled = this.checkBox_EnableSoftwareMouse.IsChecked.ToString();
                            setTabHotkeys();
                        }
                        if (activeDisplayProfile.Preferred3DFormatEnabled)
                        {
                            this.checkBox_EnableAlternativeMode.IsChecked = true;
                            // The combo box index is set straight from the format number, so the
                            // combo's item order must follow that numbering.
                            this.comboBox_StereoMode.SelectedIndex = activeDisplayProfile.Preferred3DFormat;
                        }
                        if (this.visionHelper.isSoftwareMouseCursorSupported(fixProfile))
                        {
                            // Order: a required software cursor with format above 1, a required
                            // software cursor in VR, then the state read after the reset.
                            if (activeDisplayProfile.Preferred3DFormat > 1 && fixProfile.RequiresSoftwareMouseCursor == 1)
                                this.checkBox_EnableSoftwareMouse.IsChecked = true;
                            else if (mode == PlayMode.VR && fixProfile.RequiresSoftwareMouseCursor == 1)
                                this.checkBox_EnableSoftwareMouse.IsChecked = true;
                            else if (softwareMouseEnabled == "True")
                                this.checkBox_EnableSoftwareMouse.IsChecked = true;
                            else if (softwareMouseEnabled == "False")
                                this.checkBox_EnableSoftwareMouse.IsChecked = false;
                        }
                        // Saved after all controls are set, so the save sees the final stereo mode
                        // and cursor choices.
                        this.migoto.saveChanges(fixProfile, false);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless a FixProfile is selected. Opens ProductPageUrl through the shell
        /// when set, otherwise a Steam store page built from SteamAppId; failures are logged and
        /// shown in a dialog.
        /// </summary>
        private void button_WebLinkSteam_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (collectionView.CurrentItem is FixProfile selectedItem)
            {
                try
                {
                    if (!string.IsNullOrEmpty(selectedItem.ProductPageUrl))
                    {
                        Process.Start(new ProcessStartInfo(selectedItem.ProductPageUrl) { UseShellExecute = true });
                    }
                    else
                    {
                        Process.Start(new ProcessStartInfo("http://store.steampowered.com/app/" + selectedItem.SteamAppId) { UseShellExecute = true });
                    }
                }
                catch (Exception exp)
                {
                    VisionHelper.LogError(exp);
                    CustomDialog customDialog = new CustomDialog(this.FindResource("ErrorOpenWebsite").ToString(), DialogButtons.OK);
                    customDialog.ShowDialog();
                }
            }
        }
        
        private void button_PickExeFile_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The dialog result is checked, and only the file name without its folder is kept.
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "exe files (*.exe)|*.exe|All files (*.*)|*.*";

            DialogResult result = openFileDialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            string filename = System.IO.Path.GetFileName(openFileDialog.FileName);
            // Entries are compared trimmed and case-insensitively. Example: "game.exe,
            // launcher.exe" plus GAME.EXE stays unchanged; plus tool.exe gives "game.exe,
            // launcher.exe, tool.exe".
            if (!Array.Exists(textBox_GameLauncherExe.Text.Split(','), x => string.Equals(x.Trim(), filename, StringComparison.OrdinalIgnoreCase)))
            {
                if (!string.IsNullOrEmpty(textBox_GameLauncherExe.Text))
                    textBox_GameLauncherExe.Text += ", ";

                textBox_GameLauncherExe.Text += filename;
                // The tooltip mirrors the whole list so long entries stay readable.
                textBox_GameLauncherExe.ToolTip = textBox_GameLauncherExe.Text;
            }
        }

        /// <summary>
        /// Returns true when the path contains "steamapps" anywhere, ignoring case; a null or empty
        /// path gives false.
        /// </summary>
        public bool isSteamVersion(string path)
        {
            bool IsSteamVersion = false;

            if (String.IsNullOrEmpty(path))
                return false;
            if (path.IndexOf("steamapps", StringComparison.OrdinalIgnoreCase) >= 0)
                IsSteamVersion = true;

            return IsSteamVersion;
        }

        /// <summary>
        /// Returns true when a .egstore folder exists under GameRootPath. Any exception, such as
        /// Path.Combine throwing on a null root path, is logged and gives false.
        /// </summary>
        public bool isEpicStoreGame(FixProfile fixProfile)
        {
            try
            {
                if (Directory.Exists(System.IO.Path.Combine(fixProfile.GameRootPath, ".egstore")) == true)
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                return false;
            }
        }

        private void button_HelixModBlog_Click(object sender, System.Windows.RoutedEventArgs e)
        {            
            // Opens the fixed blog page in the default browser through the shell.
            Process.Start(new ProcessStartInfo("http://helixmod.blogspot.de/2017/05/3d-fix-manager.html") { UseShellExecute = true });            
        }

        private void checkBox_EnableSteamOverlay_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // A null IsChecked counts as unchecked, so the disable call is made.
            if (checkBox_EnableSteamOverlay.IsChecked == true)
            {
                visionHelper.setSteamDllEnableState(true);
            }
            else
            {
                visionHelper.setSteamDllEnableState(false);
            }
        }
          
        private void checkBox_EnableFix_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Casts the current item directly and passes the checkbox state to enableSingleFix,
            // with null IsChecked treated as unchecked.
            FixProfile selectedItem = (FixProfile)collectionView.CurrentItem;
            if (checkBox_EnableFix.IsChecked == true)
            {
                visionHelper.enableSingleFix(selectedItem, true);
            }
            else
            {
                visionHelper.enableSingleFix(selectedItem, false);
            }
        }

        
        private void button_ReferenceDb_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Inserting reference data is allowed only when the Windows user name equals one of
            // two fixed names; any other user sees the DbNoRights dialog.
            if (System.Environment.UserName == "Alex Sample" || System.Environment.UserName == "Robin Example")
            {
                visionHelper.insertReferenceDataIntoDb();
                CustomDialog customDialog = new CustomDialog((string)this.FindResource("ReferenceDataDbSuccess"), DialogButtons.OK);
                customDialog.ShowDialog();
            }
            else
            {
                CustomDialog customDialog = new CustomDialog((string)this.FindResource("DbNoRights"), DialogButtons.OK);
                customDialog.ShowDialog();
            }
        }

        private void label_RivaTunerNotDetected_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Opens the download page linked from the not-detected label in the default browser
            // through the shell.
            Process.Start(new ProcessStartInfo("http://www.guru3d.com/files-details/rtss-rivatuner-statistics-server-download.html") { UseShellExecute = true });
        }
    }
}
