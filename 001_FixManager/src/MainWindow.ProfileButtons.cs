/*
 * Handles the main window's profile buttons: saving the edit form into a fix profile, opening the
 * profile folder or web link, deleting downloaded files, switching into edit or new-profile mode,
 * and removing a profile. The save handler either creates a new profile and adds it to the shared
 * VisionHelper.FixProfiles list, or takes collectionView's current item. It copies every form
 * control into that profile, then runs a fixed chain of visionHelper detection and save calls
 * before refreshing the list and selection. The shared tabView field links them: the edit and new
 * buttons set it and switch to tab index 1, and the save handler reads it twice, once to choose
 * between creating and updating and once to pick the confirmation text. Save and remove also offer
 * to mirror the change into a "Fixes" folder when the profile folder sits four levels below a
 * directory named WpfApplication3.
 */
using FixManager.Helpers;
using FixManager.Model;
using FixManager.Update;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace FixManager
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Writes the form back into a fix profile, runs the visionHelper detection and save chain,
        /// and then restores the list filter, selection and tab. Any exception not caught by an
        /// inner block lands in the outer catch, which logs it and shows the ErrorSavingProfile
        /// dialog. In that case nothing after the failing step runs, but a newly created profile
        /// has already been added to FixProfiles.
        /// </summary>
        private void buttonSaveProfileChanges_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Console.WriteLine("buttonSaveProfileChanges_Click");
                // Computed before the form overwrites IconPath, because after that the old value
                // is gone. It is then passed to saveFixData.
                bool iconChanged = false;

                // Validation runs first and returns without touching any profile. A new profile is
                // therefore only created and added when the form passes the check.
                if (!checkInstallConfigFields())
                {
                    return;
                }

                FixProfile fixProfile;
                // In new-profile mode the raw profile is appended to the shared list right away,
                // before any field is filled in. An edit instead changes collectionView's current
                // item in place.
                if (tabView == TabView.NewProfile)
                {
                    fixProfile = visionHelper.createRawFixProfile();
                    VisionHelper.FixProfiles.Add(fixProfile);
                }
                else
                {
                    fixProfile = (FixProfile)collectionView.CurrentItem;
                }

                // The icon counts as changed only when the box holds a non-empty value that
                // differs from the stored path. Clearing the box never sets the flag.
                if (textBox_IconPath.Text != fixProfile.IconPath && textBox_IconPath.Text != "")
                {
                    iconChanged = true;
                }

                fixProfile.GameTitle = textBox_GameTitle.Text;
                // The cleaned title is derived from the same text box at save time. Changing
                // GameTitle anywhere else would leave CleanedGameTitle stale until the next save.
                fixProfile.CleanedGameTitle = VisionHelper.cleanStringForComparison(textBox_GameTitle.Text);
                Console.WriteLine("fixProfile.CleanedGameTitle: " + fixProfile.CleanedGameTitle);

                fixProfile.HelixPostUpdated = textBox_HelixPostUpdated.Text;
                fixProfile.InstallDirName = textBox_InstallDirName.Text;
                fixProfile.CustomGameRootPath = textBox_FallbackPath.Text;
                fixProfile.RelFixInstallPath = textBox_RelativeInstallPath.Text;
                fixProfile.CmFlag = textBox_CmFlag.Text;
                fixProfile.WebLink = textBox_WebLink.Text;
                fixProfile.GameEngine = comboBox_GameEngine.Text;
                // GameInstalled is reset to false on every save. The detection calls further down
                // run after this reset, and the installed filter at the end of the handler reads
                // the resulting value.
                fixProfile.GameInstalled = false;
                fixProfile.IconPath = textBox_IconPath.Text;
                fixProfile.IconUrl = textBox_iconUrl.Text;

                // The 2D and 3D profile paths come from the "original" and "modified" profile
                // boxes, in that order.
                fixProfile.NipFilePath2D = textBox_OriginalProfilePath.Text;
                fixProfile.NipFilePath3D = textBox_ModifiedProfilePath.Text;
                fixProfile.KnownGameLauncherExes = textBox_GameLauncherExe.Text;
                fixProfile.GameLauncherArguments = textBox_GameLauncherArguments.Text;
                fixProfile.GameLauncherPath = "";
                fixProfile.ToolExe = textBox_ToolExe.Text;
                fixProfile.ToolExePath = "";
                // The checkbox IsChecked values are nullable booleans cast straight to bool. The
                // checkboxes are expected to hold true or false here.
                fixProfile.WaitForToolExit = (bool)checkBox_WaitForExit.IsChecked;
                fixProfile.PassGameExeToTool = (bool)checkBox_PassGameExeToTool.IsChecked;
                fixProfile.CreateToolExe = (bool)checkBox_CreateToolExe.IsChecked;

                fixProfile.ProductPageUrl = textBox_ProductPageUrl.Text;
                fixProfile.RelGameIniPath = textBox_RelativeGameIniPath.Text;
                fixProfile.RelGameIniPath02 = textBox_RelativeGameIniPath02.Text;
                fixProfile.RelGameIniPath03 = textBox_RelativeGameIniPath03.Text;
                // Most combo boxes are stored by SelectedIndex rather than by text. Reordering the
                // items in a combo box changes the meaning of every value already saved.
                fixProfile.FixState = comboBox_FixState.SelectedIndex;
                // Multi-line text goes through escapeNewLines before storage. InfoAlternativeUrl
                // below is handled the same way.
                fixProfile.FixStateInfo = escapeNewLines(textBox_StateInfo.Text);
                fixProfile.RelGameIniPath = textBox_RelativeGameIniPath.Text;
                fixProfile.GameStartMethod = comboBox_GameStartMethods.SelectedIndex;
                fixProfile.RunGameAsAdmin = comboBox_RunGameAsAdmin.SelectedIndex;
                fixProfile.ModifyExeSearchString = textBox_ModifyExeSearchString.Text;
                fixProfile.ModifyExeReplacementString = textBox_ModifyExeReplacementString.Text;
                fixProfile.ModifyExeOption = comboBox_ModifyExeOption.SelectedIndex;
                fixProfile.OverrideDepthMultiplier = comboBox_OverrideDepthMultiplier.SelectedIndex;
                fixProfile.DepthMultiplier = slider_DepthMultiplierProfile.Value;


                fixProfile.FullscreenOptimizations = comboBox_FullscreenOptimizationsProfile.SelectedIndex;

                fixProfile.DisableFixIn2dMode = comboBox_DisableFixIn2DMode.SelectedIndex;
                fixProfile.ProfileInstallOption2D = comboBox_profileInstallOption2D.SelectedIndex;
                fixProfile.ProfileInstallOption3D = comboBox_profileInstallOption3D.SelectedIndex;

                // The game ini default and modify values are copied from window fields, not from
                // controls. They are whatever the window last put in those fields.
                fixProfile.DefaultValuesForGameIni = defaultValuesForGameIni;
                fixProfile.DefaultValuesForGameIni02 = defaultValuesForGameIni02;
                fixProfile.DefaultValuesForGameIni03 = defaultValuesForGameIni03;
                fixProfile.ModifyValuesForGameIni = modifyValuesForGameIni;
                fixProfile.ModifyValuesForGameIni02 = modifyValuesForGameIni02;
                fixProfile.ModifyValuesForGameIni03 = modifyValuesForGameIni03;
                fixProfile.CreateOptionConfigFile01 = comboBox_CreateOptionConfigFile01.SelectedIndex;
                fixProfile.CreateOptionConfigFile02 = comboBox_CreateOptionConfigFile02.SelectedIndex;
                fixProfile.CreateOptionConfigFile03 = comboBox_CreateOptionConfigFile03.SelectedIndex;
                fixProfile.StereoRefreshRate = comboBox_StereoRefreshRateOverride.SelectedIndex;

                fixProfile.Allow3dFixInstallation = comboBox_AllowFixInstallation.SelectedIndex;
                fixProfile.Allow3dMigotoUpdate = comboBox_Allow3dMigotoUpdate.SelectedIndex;
                fixProfile.AllowHelixPostUpdate = comboBox_AllowPostUpdate.SelectedIndex;
                fixProfile.InfoAlternativeUrl = escapeNewLines(textBox_InfoAlternativeUrl.Text);
                fixProfile.InfoAlternativeUrlOption = comboBox_InfoAlternativeUrl.SelectedIndex;

                fixProfile.CompatibleToVr = comboBox_VrCompatibility.SelectedIndex;
                fixProfile.AllowFramerateLimiterNvidiaDx9 = comboBox_FramerateLimiterAllowedForNvidiaDx9.SelectedIndex;
                fixProfile.CompatibleToNvidiaDx9 = comboBox_CompatibleToNvidiaDx9.SelectedIndex;
                fixProfile.CompatibleToNvidiaDx11 = comboBox_CompatibleToNvidiaDx11.SelectedIndex;
                fixProfile.EnableUpscalingNvidiaDx9 = comboBox_EnableUpscalingNvidiaDx9.SelectedIndex;
                fixProfile.EnableUpscalingNvidiaDx11 = comboBox_EnableUpscalingNvidiaDx11.SelectedIndex;
                // SelectedValue can be null when nothing is selected. The null-conditional then
                // stores null rather than throwing.
                fixProfile.DriverVersionNvidiaDx9 = comboBox_DriverVersionNvidiaDx9.SelectedValue?.ToString();
                fixProfile.DriverVersionNvidiaDx11 = comboBox_DriverVersionNvidiaDx11.SelectedValue?.ToString();

                fixProfile.UseGeo11Driver = comboBox_InstallGeo11.SelectedIndex;
                fixProfile.WarnMultiplayerOnline = comboBox_VrShowMultiplayerWarning.SelectedIndex;
                fixProfile.RequiresSoftwareMouseCursor = comboBox_RequiresSwCursor.SelectedIndex;
                float convergence = 0;
                // Commas are turned into dots so both decimal styles parse under the invariant
                // culture. For example, "1,5" becomes "1.5" and is stored as 1.5. Text that still
                // fails to parse, such as "abc", is stored as 0.
                string conv = textBox_Geo11ConvergenceValue.Text?.Replace(",", ".");
                fixProfile.Geo11ConvergenceValue = float.TryParse(conv, NumberStyles.Any, CultureInfo.InvariantCulture, out convergence) ? convergence : 0;
                conv = textBox_VrConvergenceValue.Text?.Replace(",", ".");
                fixProfile.VrConvergenceValue = float.TryParse(conv, NumberStyles.Any, CultureInfo.InvariantCulture, out convergence) ? convergence : 0;
                conv = textBox_VrMaxConvergenceValue.Text?.Replace(",", ".");
                fixProfile.VrMaxConvergenceValue = float.TryParse(conv, NumberStyles.Any, CultureInfo.InvariantCulture, out convergence) ? convergence : 0;

                fixProfile.Uses3DDirect = comboBox_Uses3DDirect.SelectedIndex;

                fixProfile.MonitorProfile.OverrideGameRes2d = comboBox_MonitorGameResolution2dFixProfile.SelectedIndex;
                // Each resolution and refresh box falls back to a fixed value when its text does
                // not parse as an unsigned integer. For example, an empty box or "-5" stores 2560
                // here. The monitor block falls back to 2560x1440 at 144 for 2D and 2560x1440 at
                // 120 for 3D.
                fixProfile.MonitorProfile.GameWidth2d = uint.TryParse(comboBox_MonitorGameWidth2dFixProfile.Text, out uint gameWidth2d) ? gameWidth2d : 2560;
                fixProfile.MonitorProfile.GameHeight2d = uint.TryParse(comboBox_MonitorGameHeight2dFixProfile.Text, out uint gameHeight2d) ? gameHeight2d : 1440;
                fixProfile.MonitorProfile.GameRefreshRate2d = uint.TryParse(comboBox_MonitorGameRefreshRate2dFixProfile.Text, out uint gameRefreshRate2d) ? gameRefreshRate2d : 144;
                fixProfile.MonitorProfile.OverrideFramerateLimit2d = comboBox_MonitorOverrideFramerateLimit2dFixProfile.SelectedIndex;
                // Framerate limit and scanline index are kept as raw combo text, not parsed. Any
                // entered string is stored as it is.
                fixProfile.MonitorProfile.FramerateLimit2d = comboBox_MonitorFramerateLimit2dFixProfile.Text;
                fixProfile.MonitorProfile.OverrideScanlineSync2d = comboBox_MonitorOverrideScanlineSync2dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.ScanlineMode2d = comboBox_MonitorScanlineMode2dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.ScanlineIndex2d = comboBox_MonitorScanlineIndex2dFixProfile.Text;
                fixProfile.MonitorProfile.OverrideGameRes3d = comboBox_MonitorGameResolution3dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.GameWidth3d = uint.TryParse(comboBox_MonitorGameWidth3dFixProfile.Text, out uint gameWidth3d) ? gameWidth3d : 2560;
                fixProfile.MonitorProfile.GameHeight3d = uint.TryParse(comboBox_MonitorGameHeight3dFixProfile.Text, out uint gameHeight3d) ? gameHeight3d : 1440;
                fixProfile.MonitorProfile.GameRefreshRate3d = uint.TryParse(comboBox_MonitorGameRefreshRate3dFixProfile.Text, out uint gameRefreshRate3d) ? gameRefreshRate3d : 120;
                fixProfile.MonitorProfile.OverrideFramerateLimit3d = comboBox_MonitorOverrideFramerateLimit3dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.FramerateLimit3d = comboBox_MonitorFramerateLimit3dFixProfile.Text;
                fixProfile.MonitorProfile.OverrideScanlineSync3d = comboBox_MonitorOverrideScanlineSync3dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.ScanlineMode3d = comboBox_MonitorScanlineMode3dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.ScanlineIndex3d = comboBox_MonitorScanlineIndex3dFixProfile.Text;
                fixProfile.MonitorProfile.OverrideDesktopRes2d = comboBox_MonitorDesktopResolution2dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.DesktopWidth2d = uint.TryParse(comboBox_MonitorDesktopWidth2dFixProfile.Text, out uint desktopWidth2d) ? desktopWidth2d : 2560;
                fixProfile.MonitorProfile.DesktopHeight2d = uint.TryParse(comboBox_MonitorDesktopHeight2dFixProfile.Text, out uint desktopHeight2d) ? desktopHeight2d : 1440;
                fixProfile.MonitorProfile.DesktopRefreshRate2d = uint.TryParse(comboBox_MonitorDesktopRefreshRate2dFixProfile.Text, out uint desktopRefreshRate2d) ? desktopRefreshRate2d : 144;
                fixProfile.MonitorProfile.OverrideDesktopRes3d = comboBox_MonitorDesktopResolution3dFixProfile.SelectedIndex;
                fixProfile.MonitorProfile.DesktopWidth3d = uint.TryParse(comboBox_MonitorDesktopWidth3dFixProfile.Text, out uint desktopWidth3d) ? desktopWidth3d : 2560;
                fixProfile.MonitorProfile.DesktopHeight3d = uint.TryParse(comboBox_MonitorDesktopHeight3dFixProfile.Text, out uint desktopHeight3d) ? desktopHeight3d : 1440;
                fixProfile.MonitorProfile.DesktopRefreshRate3d = uint.TryParse(comboBox_MonitorDesktopRefreshRate3dFixProfile.Text, out uint desktopRefreshRate3d) ? desktopRefreshRate3d : 120;

                // The projector block uses the same parse-or-fallback pattern with its own
                // defaults: 1920x1080 at 60 for 2D and 1280x720 at 120 for 3D.
                fixProfile.ProjectorProfile.OverrideGameRes2d = comboBox_ProjectorGameResolution2dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.GameWidth2d = uint.TryParse(comboBox_ProjectorGameWidth2dFixProfile.Text, out uint gameWidth2dProj) ? gameWidth2dProj : 1920;
                fixProfile.ProjectorProfile.GameHeight2d = uint.TryParse(comboBox_ProjectorGameHeight2dFixProfile.Text, out uint gameHeight2dProj) ? gameHeight2dProj : 1080;
                fixProfile.ProjectorProfile.GameRefreshRate2d = uint.TryParse(comboBox_ProjectorGameRefreshRate2dFixProfile.Text, out uint gameRefreshRate2dProj) ? gameRefreshRate2dProj : 60;
                fixProfile.ProjectorProfile.OverrideFramerateLimit2d = comboBox_ProjectorOverrideFramerateLimit2dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.FramerateLimit2d = comboBox_ProjectorFramerateLimit2dFixProfile.Text;
                fixProfile.ProjectorProfile.OverrideScanlineSync2d = comboBox_ProjectorOverrideScanlineSync2dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.ScanlineMode2d = comboBox_ProjectorScanlineMode2dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.ScanlineIndex2d = comboBox_ProjectorScanlineIndex2dFixProfile.Text;
                fixProfile.ProjectorProfile.OverrideGameRes3d = comboBox_ProjectorGameResolution3dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.GameWidth3d = uint.TryParse(comboBox_ProjectorGameWidth3dFixProfile.Text, out uint gameWidth3dProj) ? gameWidth3dProj : 1280;
                fixProfile.ProjectorProfile.GameHeight3d = uint.TryParse(comboBox_ProjectorGameHeight3dFixProfile.Text, out uint gameHeight3dProj) ? gameHeight3dProj : 720;
                fixProfile.ProjectorProfile.GameRefreshRate3d = uint.TryParse(comboBox_ProjectorGameRefreshRate3dFixProfile.Text, out uint gameRefreshRate3dProj) ? gameRefreshRate3dProj : 120;
                fixProfile.ProjectorProfile.OverrideFramerateLimit3d = comboBox_ProjectorOverrideFramerateLimit3dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.FramerateLimit3d = comboBox_ProjectorFramerateLimit3dFixProfile.Text;
                fixProfile.ProjectorProfile.OverrideScanlineSync3d = comboBox_ProjectorOverrideScanlineSync3dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.ScanlineMode3d = comboBox_ProjectorScanlineMode3dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.ScanlineIndex3d = comboBox_ProjectorScanlineIndex3dFixProfile.Text;
                fixProfile.ProjectorProfile.OverrideDesktopRes2d = comboBox_ProjectorDesktopResolution2dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.DesktopWidth2d = uint.TryParse(comboBox_ProjectorDesktopWidth2dFixProfile.Text, out uint desktopWidth2dProj) ? desktopWidth2dProj : 1920;
                fixProfile.ProjectorProfile.DesktopHeight2d = uint.TryParse(comboBox_ProjectorDesktopHeight2dFixProfile.Text, out uint desktopHeight2dProj) ? desktopHeight2dProj : 1080;
                fixProfile.ProjectorProfile.DesktopRefreshRate2d = uint.TryParse(comboBox_ProjectorDesktopRefreshRate2dFixProfile.Text, out uint desktopRefreshRate2dProj) ? desktopRefreshRate2dProj : 60;
                fixProfile.ProjectorProfile.OverrideDesktopRes3d = comboBox_ProjectorDesktopResolution3dFixProfile.SelectedIndex;
                fixProfile.ProjectorProfile.DesktopWidth3d = uint.TryParse(comboBox_ProjectorDesktopWidth3dFixProfile.Text, out uint desktopWidth3dProj) ? desktopWidth3dProj : 1280;
                fixProfile.ProjectorProfile.DesktopHeight3d = uint.TryParse(comboBox_ProjectorDesktopHeight3dFixProfile.Text, out uint desktopHeight3dProj) ? desktopHeight3dProj : 720;
                fixProfile.ProjectorProfile.DesktopRefreshRate3d = uint.TryParse(comboBox_ProjectorDesktopRefreshRate3dFixProfile.Text, out uint desktopRefreshRate3dProj) ? desktopRefreshRate3dProj : 120;

                // The TV block falls back to 3840x2160 at 60 for both 2D and 3D.
                fixProfile.TvProfile.OverrideGameRes2d = comboBox_TvGameResolution2dFixProfile.SelectedIndex;
                fixProfile.TvProfile.GameWidth2d = uint.TryParse(comboBox_TvGameWidth2dFixProfile.Text, out uint gameWidth2dTv) ? gameWidth2dTv : 3840;
                fixProfile.TvProfile.GameHeight2d = uint.TryParse(comboBox_TvGameHeight2dFixProfile.Text, out uint gameHeight2dTv) ? gameHeight2dTv : 2160;
                fixProfile.TvProfile.GameRefreshRate2d = uint.TryParse(comboBox_TvGameRefreshRate2dFixProfile.Text, out uint gameRefreshRate2dTv) ? gameRefreshRate2dTv : 60;
                fixProfile.TvProfile.OverrideFramerateLimit2d = comboBox_TvOverrideFramerateLimit2dFixProfile.SelectedIndex;
                fixProfile.TvProfile.FramerateLimit2d = comboBox_TvFramerateLimit2dFixProfile.Text;
                fixProfile.TvProfile.OverrideScanlineSync2d = comboBox_TvOverrideScanlineSync2dFixProfile.SelectedIndex;
                fixProfile.TvProfile.ScanlineMode2d = comboBox_TvScanlineMode2dFixProfile.SelectedIndex;
                fixProfile.TvProfile.ScanlineIndex2d = comboBox_TvScanlineIndex2dFixProfile.Text;
                fixProfile.TvProfile.OverrideGameRes3d = comboBox_TvGameResolution3dFixProfile.SelectedIndex;
                fixProfile.TvProfile.GameWidth3d = uint.TryParse(comboBox_TvGameWidth3dFixProfile.Text, out uint gameWidth3dTv) ? gameWidth3dTv : 3840;
                fixProfile.TvProfile.GameHeight3d = uint.TryParse(comboBox_TvGameHeight3dFixProfile.Text, out uint gameHeight3dTv) ? gameHeight3dTv : 2160;
                fixProfile.TvProfile.GameRefreshRate3d = uint.TryParse(comboBox_TvGameRefreshRate3dFixProfile.Text, out uint gameRefreshRate3dTv) ? gameRefreshRate3dTv : 60;
                fixProfile.TvProfile.OverrideFramerateLimit3d = comboBox_TvOverrideFramerateLimit3dFixProfile.SelectedIndex;
                fixProfile.TvProfile.FramerateLimit3d = comboBox_TvFramerateLimit3dFixProfile.Text;
                fixProfile.TvProfile.OverrideScanlineSync3d = comboBox_TvOverrideScanlineSync3dFixProfile.SelectedIndex;
                fixProfile.TvProfile.ScanlineMode3d = comboBox_TvScanlineMode3dFixProfile.SelectedIndex;
                fixProfile.TvProfile.ScanlineIndex3d = comboBox_TvScanlineIndex3dFixProfile.Text;
                fixProfile.TvProfile.OverrideDesktopRes2d = comboBox_TvDesktopResolution2dFixProfile.SelectedIndex;
                fixProfile.TvProfile.DesktopWidth2d = uint.TryParse(comboBox_TvDesktopWidth2dFixProfile.Text, out uint desktopWidth2dTv) ? desktopWidth2dTv : 3840;
                fixProfile.TvProfile.DesktopHeight2d = uint.TryParse(comboBox_TvDesktopHeight2dFixProfile.Text, out uint desktopHeight2dTv) ? desktopHeight2dTv : 2160;
                fixProfile.TvProfile.DesktopRefreshRate2d = uint.TryParse(comboBox_TvDesktopRefreshRate2dFixProfile.Text, out uint desktopRefreshRate2dTv) ? desktopRefreshRate2dTv : 60;
                fixProfile.TvProfile.OverrideDesktopRes3d = comboBox_TvDesktopResolution3dFixProfile.SelectedIndex;
                fixProfile.TvProfile.DesktopWidth3d = uint.TryParse(comboBox_TvDesktopWidth3dFixProfile.Text, out uint desktopWidth3dTv) ? desktopWidth3dTv : 3840;
                fixProfile.TvProfile.DesktopHeight3d = uint.TryParse(comboBox_TvDesktopHeight3dFixProfile.Text, out uint desktopHeight3dTv) ? desktopHeight3dTv : 2160;
                fixProfile.TvProfile.DesktopRefreshRate3d = uint.TryParse(comboBox_TvDesktopRefreshRate3dFixProfile.Text, out uint desktopRefreshRate3dTv) ? desktopRefreshRate3dTv : 60;

                // The stored game root, fix install, launcher and tool paths and the wrapper path
                // list are all emptied here. This happens before the detection chain further down
                // runs on the profile.
                fixProfile.GameRootPath = "";
                fixProfile.FixInstallPath = "";
                fixProfile.GameLauncherPath = "";
                fixProfile.ToolExePath = "";
                fixProfile.WrapperPaths.Clear();
                // Index 0 of the render API combo maps to RenderApi.Unknown. Any other selection
                // is looked up by its SelectedValue string.
                if (comboBox_RenderApi.SelectedIndex == 0)
                {
                    fixProfile.RenderApi = RenderApi.Unknown;
                }
                else
                {
                    fixProfile.RenderApi = VisionHelper.getEnumFromRenderApiName((string)comboBox_RenderApi.SelectedValue);
                }


                // Strips every space and tab from the Steam app id. For example, " 12 34\t"
                // becomes "1234". The Epic id below is stored untrimmed.
                Regex rgx = new Regex(" |\t");
                fixProfile.SteamAppId = rgx.Replace(textBox_SteamAppId.Text, "");
                fixProfile.EpicAppId = textBox_EpicAppId.Text;


                // The download list is rebuilt from up to three boxes, skipping empty ones. List
                // order follows the box order, not the box index, so filling only the second box
                // gives it position 0.
                fixProfile.DownloadUrls.Clear();
                if (!String.IsNullOrEmpty(textBox_Url.Text)) { fixProfile.DownloadUrls.Add(textBox_Url.Text); }
                if (!String.IsNullOrEmpty(textBox_Url2.Text)) { fixProfile.DownloadUrls.Add(textBox_Url2.Text); }
                if (!String.IsNullOrEmpty(textBox_Url3.Text)) { fixProfile.DownloadUrls.Add(textBox_Url3.Text); }
                // With no download URL left, the wrapper type, version and architecture are reset
                // to unknown or empty.
                if (fixProfile.DownloadUrls.Count == 0)
                {
                    fixProfile.WrapperType = WrapperType.Unknown;
                    fixProfile.WrapperVersion = "";
                    fixProfile.WrapperArchitecture = FileArchitecture.Unknown;
                }


                fixProfile.AltDownloadUrls.Clear();
                if (!String.IsNullOrEmpty(textBox_Alternative_Url.Text)) { fixProfile.AltDownloadUrls.Add(textBox_Alternative_Url.Text); }
                if (!String.IsNullOrEmpty(textBox_Alternative_Url2.Text)) { fixProfile.AltDownloadUrls.Add(textBox_Alternative_Url2.Text); }
                if (!String.IsNullOrEmpty(textBox_Alternative_Url3.Text)) { fixProfile.AltDownloadUrls.Add(textBox_Alternative_Url3.Text); }

                // Runs only when IconPath is still empty after the form was applied.
                if (String.IsNullOrEmpty(fixProfile.IconPath))
                {
                    visionHelper.createBackupOfGameIcon(fixProfile);
                    visionHelper.setGameIconPath(fixProfile);
                }

                // With cached paths enabled, CleanedProgramName is recomputed for the
                // programFinder's registry items. With caching off, the profile's
                // DetectedGameRootPaths are emptied instead.
                if (Properties.Settings.Default.EnableCachedPaths)
                {
                    List<RegistryItem> list = visionHelper.programFinder.getRegistryItems();
                    foreach (RegistryItem item in list)
                    {
                        item.CleanedProgramName = VisionHelper.cleanStringForComparison(item.ProgramName);
                    }
                }
                else
                {
                    fixProfile.DetectedGameRootPaths.Clear();
                }

                // The search-path scan runs when caching is off, or when a new profile is created
                // with caching on. Editing an existing profile with caching on skips the scan.
                if (Properties.Settings.Default.SearchPathsEnabled)
                {
                    if ((tabView == TabView.NewProfile && Properties.Settings.Default.EnableCachedPaths)
                        || !Properties.Settings.Default.EnableCachedPaths)
                    {
                        visionHelper.findGamesBySearchPaths();
                    }
                }


                // This order is kept: registry data and directory detection come before
                // setFixStatus and setConfigIniPaths, and saveFixData runs after all of them.
                visionHelper.addRegistryDataToFixProfile(fixProfile);
                visionHelper.detectGameExeInGameDirectory(fixProfile);
                visionHelper.detectAdditionalExeInGameDirectory(fixProfile);
                visionHelper.detect3dFixInGameDirectory(fixProfile);
                visionHelper.setDetailedUnityVersion(fixProfile);
                visionHelper.setFixStatus(fixProfile);
                visionHelper.setConfigIniPaths(fixProfile);
                visionHelper.saveFixData(fixProfile, iconChanged, true, SaveMode.Normal, "");
                visionHelper.addCacheInfoToIni(fixProfile);

                // The stereo_images folder under the profile path is deleted after the save. A
                // failure here is logged and does not stop the rest of the handler.
                try
                {
                    string screenshotFolder = Path.Combine(fixProfile.FixProfilePath, "stereo_images");
                    Console.WriteLine("Deleting old images: " + screenshotFolder);
                    if (Directory.Exists(screenshotFolder))
                    {
                        Directory.Delete(screenshotFolder, true);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Error deleting stereo_images folder");
                    VisionHelper.LogError(ex);
                }

                // The profile folder's name is reused as the folder name under Fixes.
                if (Directory.Exists(fixProfile.FixProfilePath))
                {
                    DirectoryInfo directory = new DirectoryInfo(fixProfile.FixProfilePath);
                    string profileName = directory.Name;
                    // Walks up four parents from the profile folder. For example, with
                    // X\WpfApplication3\a\b\c\Name, the fourth parent is WpfApplication3, so the
                    // copy prompt is offered. Any shallower path yields null at some step, and the
                    // null-conditionals stop there.
                    DirectoryInfo rootProjectDir = directory?.Parent?.Parent?.Parent?.Parent;
                    if (rootProjectDir != null && rootProjectDir.Exists && rootProjectDir.Name == "WpfApplication3")
                    {
                        // ShowDialog returns a nullable bool, and .Value reads it directly. Only a
                        // true result starts the copy.
                        CustomDialog promptCopyToGit = new CustomDialog((string)TryFindResource("SaveProfileToRepo"), DialogButtons.YesNo, 404, 216);
                        if (promptCopyToGit.ShowDialog().Value)
                        {
                            try
                            {

                                // Any existing target folder is removed first, so the copy
                                // replaces the folder instead of merging into it. A failure in
                                // either step shows a dialog and is logged, and the rest of the
                                // save continues.
                                string destinationPathGit = Path.Combine(rootProjectDir.FullName, "Fixes", profileName);
                                if (Directory.Exists(destinationPathGit))
                                {
                                    Directory.Delete(destinationPathGit, true);
                                }
                                FixUpdate.CreateCleanedProfileCopy(fixProfile.FixProfilePath, destinationPathGit);
                            }
                            catch (Exception ex)
                            {
                                CustomDialog customMessageBox = new CustomDialog("Sorry, dear developer. Something went wrong when applying changes to git working copy!", DialogButtons.OK, 404, 216);
                                customMessageBox.ShowDialog();
                                VisionHelper.LogError(ex);
                            }
                        }
                    }
                }

                // The search handler is detached while the filter is reset, so that the reset does
                // not raise it. It is reattached afterwards.
                textBox_GameFilter.TextChanged -= new TextChangedEventHandler(textBox_Search_TextChanged);
                resetGameFilter();
                textBox_GameFilter.TextChanged += new TextChangedEventHandler(textBox_Search_TextChanged);
                collectionView.Refresh();
                if (fixProfile != null) { ListBox_Games.SelectedItem = fixProfile; }
                // The installed filter is set to match the saved profile's GameInstalled value
                // (index 0 for false, 1 for true), so that the profile appears in the list.
                if (!fixProfile.GameInstalled) { comboBox_GameInstalledFilter.SelectedIndex = 0; } else { comboBox_GameInstalledFilter.SelectedIndex = 1; }

                // When the saved profile is not the current item, MoveCurrentTo changes the
                // current item. When it already is, the installation tab is rebuilt directly, with
                // the tab selection handler detached while this happens.
                if (collectionView.CurrentItem != fixProfile)
                {
                    collectionView.MoveCurrentTo(fixProfile);
                }
                else
                {
                    tabControl.SelectionChanged -= new System.Windows.Controls.SelectionChangedEventHandler(tabControl_SelectionChanged);
                    setTabInstallation();
                    tabControl.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(tabControl_SelectionChanged);
                }

                // The confirmation text depends on the mode read from tabView at the start of the
                // handler.
                if (tabView == TabView.EditProfile)
                {
                    CustomDialog customMessageBox = new CustomDialog((string)FindResource("ChangesSaved"), DialogButtons.OK, 404, 216);
                    customMessageBox.ShowDialog();
                }
                else
                {
                    CustomDialog customMessageBox = new CustomDialog((string)FindResource("FixProfileCreated"), DialogButtons.OK, 404, 216);
                    customMessageBox.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                CustomDialog customMessageBox = new CustomDialog((string)TryFindResource("ErrorSavingProfile"), DialogButtons.OK, 404, 216);
                customMessageBox.ShowDialog();
            }
        }

        /// <summary>
        /// Opens the current profile's folder through the shell. The cast assumes collectionView
        /// has a current FixProfile.
        /// </summary>
        private async void button_LocalFolder_Click(object sender, RoutedEventArgs e)
        {
            Process.Start(new ProcessStartInfo(((FixProfile)collectionView.CurrentItem).FixProfilePath) { UseShellExecute = true });
        }

        private void button_WebLink_Click(object sender, RoutedEventArgs e)
        {
            // An empty WebLink falls back to a fixed site before it is opened through the shell. A
            // null WebLink is not equal to "" and is passed on unchanged.
            string webLink = ((FixProfile)collectionView.CurrentItem).WebLink;
            if (webLink == "") { webLink = "http://helixmod.blogspot.de/"; }
            Process.Start(new ProcessStartInfo(webLink) { UseShellExecute = true });
        }

        /// <summary>
        /// Deletes the current profile's downloaded files and then resets the fix button to match
        /// the new state. The delete button is disabled first. If the delete throws, the error
        /// dialog is shown and the method returns with the button still disabled and the fix button
        /// untouched.
        /// </summary>
        private void button_DeleteDownloads_Click(object sender, RoutedEventArgs e)
        {
            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;
            button_DeleteDownloads.IsEnabled = false;
            try
            {
                visionHelper.deleteDownloadFiles(fixProfile);
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                CustomDialog errorMessageBox = new CustomDialog((string)FindResource("DeleteError"), DialogButtons.OK, 404, 216);
                errorMessageBox.ShowDialog();
                return;
            }

            // When the fix is not installed but URLs exist, the button offers to install the fix
            // if the game is installed, or to download it otherwise. With no URLs, the next branch
            // offers the wrapper install instead. When the fix is installed, neither branch runs
            // and the fix button keeps its current state.
            if (!fixProfile.FixInstalled && fixProfile.DownloadUrls.Count > 0)
            {
                if (fixProfile.GameInstalled)
                {
                    buttonFix.SetResourceReference(ContentControl.ContentProperty, "InstallFix");
                }
                else
                {
                    buttonFix.SetResourceReference(ContentControl.ContentProperty, "DownloadFix");
                }
                label_Error.Visibility = Visibility.Hidden;
                label_Success.Visibility = Visibility.Hidden;
                buttonFix.IsEnabled = true;
            }
            else if (!fixProfile.FixInstalled && fixProfile.DownloadUrls.Count == 0)
            {
                buttonFix.SetResourceReference(ContentControl.ContentProperty, "InstallWrapper");
                label_Error.Visibility = Visibility.Hidden;
                label_Success.Visibility = Visibility.Hidden;
                buttonFix.IsEnabled = true;
            }

            // The success dialog is shown whenever deleteDownloadFiles returned, whatever the fix
            // state is.
            CustomDialog customMessageBox = new CustomDialog((string)FindResource("DeleteSuccess"), DialogButtons.OK, 404, 216);
            customMessageBox.ShowDialog();
        }

        /// <summary>
        /// tabView is set before the tab index changes. The save handler later reads this mode to
        /// update the current item rather than create a new profile.
        /// </summary>
        private void button_EditProfile_Click(object sender, RoutedEventArgs e)
        {
            tabView = TabView.EditProfile;
            this.tabControl.SelectedIndex = 1;
        }

        /// <summary>
        /// Removes the current profile's folder from disk and its entry from the shared list, after
        /// a yes/no prompt. setGuiState runs after any confirmed prompt, even when there is no
        /// current profile or its folder does not exist.
        /// </summary>
        private void button_RemoveProfile_Click(object sender, RoutedEventArgs e)
        {
            CustomDialog promptYesNoDialog = new CustomDialog((string)FindResource("RemoveProfile"), DialogButtons.YesNo, 404, 216);
            bool? result = promptYesNoDialog.ShowDialog();
            if (result == true)
            {
                FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;
                if (fixProfile != null && Directory.Exists(fixProfile.FixProfilePath))
                {
                    Console.WriteLine("Lösche: " + fixProfile.FixProfilePath);
                    try
                    {
                        // If the folder cannot be deleted, the error is logged and the method
                        // returns. The profile then stays in FixProfiles and setGuiState is not
                        // called.
                        Directory.Delete(fixProfile.FixProfilePath, true);
                    }
                    catch (Exception ex)
                    {
                        VisionHelper.LogError(ex);
                        return;
                    }
                    try
                    {
                        // The mirror step uses the same four-parent check as the save handler.
                        // After a yes answer, it deletes the matching folder under Fixes. Errors
                        // here are shown and logged but do not stop the list removal below.
                        if (!String.IsNullOrEmpty(fixProfile.FixProfilePath))
                        {
                            DirectoryInfo directory = new DirectoryInfo(fixProfile.FixProfilePath);
                            string profileName = directory.Name;
                            DirectoryInfo rootProjectDir = directory?.Parent?.Parent?.Parent?.Parent;
                            if (rootProjectDir != null && rootProjectDir.Exists && rootProjectDir.Name == "WpfApplication3")
                            {
                                CustomDialog promptDeleteFromGit = new CustomDialog((string)TryFindResource("RemoveRepoProfile"), DialogButtons.YesNo, 404, 216);
                                if (promptDeleteFromGit.ShowDialog().Value)
                                {
                                    string destinationPathGit = Path.Combine(rootProjectDir.FullName, "Fixes", profileName);
                                    if (Directory.Exists(destinationPathGit))
                                    {
                                        Directory.Delete(destinationPathGit, true);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        CustomDialog customMessageBox = new CustomDialog("Sorry, dear developer. Something went wrong when applying changes to git working copy!", DialogButtons.OK, 404, 216);
                        customMessageBox.ShowDialog();
                        VisionHelper.LogError(ex);
                    }
                    // The profile leaves the shared list only after its folder was deleted. The
                    // view then moves to the first remaining item.
                    VisionHelper.FixProfiles.Remove(fixProfile);
                    collectionView.MoveCurrentToFirst();
                }
                setGuiState();
            }
        }

        /// <summary>
        /// Switches to new-profile mode on tab index 1. Setting SelectedIndex to the value it
        /// already has raises no selection change, so when tab 1 is already shown the form is set
        /// up directly through setTabEditProfile.
        /// </summary>
        private void button_NewProfile_Click(object sender, RoutedEventArgs e)
        {
            tabView = TabView.NewProfile;
            if (tabControl.SelectedIndex != 1) { tabControl.SelectedIndex = 1; }
            else { setTabEditProfile(); }
        }
    }
}
