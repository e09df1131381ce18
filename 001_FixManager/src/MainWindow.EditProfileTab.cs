/*
 * Prepares the profile editor tab of the main window: it either blanks every control to defaults
 * so a new profile can be created, or fills every control from the profile that collectionView
 * reports as current. Its single method, setTabEditProfile, picks the branch from the shared
 * tabView field, so callers set tabView before calling it. Besides the visible controls, it writes
 * the window's ini value fields (defaultValuesForGameIni*, modifyValuesForGameIni*), which hold
 * profile data outside any control. The game engine combo box's SelectionChanged handler is
 * detached for the whole fill and attached again at the end, so the programmatic writes never run
 * it.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Security.Cryptography;
using System.Runtime;
using System.Threading;
using CheckBox = System.Windows.Controls.CheckBox;
using MenuItem = System.Windows.Controls.MenuItem;
using FixManager.Model;
using System.Globalization;

namespace FixManager
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fills the edit tab according to tabView. NewProfile resets each editable control and the
        /// ini value fields to hard-coded defaults or to values from fresh IndividualDisplayProfile
        /// instances. EditProfile copies each setting of the current FixProfile into its matching
        /// control. Any other tabView value changes no control and only detaches and reattaches the
        /// engine handler. Both branches end by choosing the header and the save button caption
        /// that fit the mode.
        /// </summary>
        private void setTabEditProfile()
        {
            // The game engine combo box is written further down: its Text is cleared for a new
            // profile or set to the stored engine when editing. Detaching
            // comboBox_GameEngine_SelectionChanged first means those programmatic writes cannot
            // run the handler as if the user had picked an engine. The handler is attached again
            // as the last step of the method.
            comboBox_GameEngine.SelectionChanged -= comboBox_GameEngine_SelectionChanged;

            // New profile: nothing is read from an existing profile. Every control gets a fixed
            // default or a value from a newly built display profile, and the game list selection
            // is cleared at the end of this branch.
            if (tabView == TabView.NewProfile)
            {                
                // -1 leaves the installed-programs combo box with no selection, so no installed
                // program is preselected for a profile that does not exist yet.
                comboBox_InstalledPrograms.SelectedIndex = -1;

                // These six fields hold ini values that live outside any control. Resetting them
                // here keeps the values of a profile opened earlier from being carried into the
                // new one. The edit branch loads the same six fields from the FixProfile instead.
                defaultValuesForGameIni = "";
                defaultValuesForGameIni02 = "";
                defaultValuesForGameIni03 = "";

                modifyValuesForGameIni = "";
                modifyValuesForGameIni02 = "";
                modifyValuesForGameIni03 = "";

                // stereoImageLinks is cleared only in this branch; the edit branch does not touch
                // it.
                stereoImageLinks = "";

                // Creating a profile collapses both the installation tab and the hotkeys tab. The
                // edit branch collapses only the installation tab and leaves TabHotkeys as it was.
                TabInstallation.Visibility = Visibility.Collapsed;
                TabHotkeys.Visibility = Visibility.Collapsed;
                TabEditProfile.Visibility = Visibility.Visible;

                // SetResourceReference links the header to the "NewProfile" resource key instead
                // of copying a string once. If the resource under that key is replaced while the
                // program runs, the header text follows it.
                TabEditProfile.SetResourceReference(HeaderedContentControl.HeaderProperty, "NewProfile");

                // The installation tab's message is hidden only on the new-profile path; the edit
                // path leaves it as it is.
                hideMessageInTabInstallation();

                textBox_GameTitle.Text = "";
                textBox_HelixPostUpdated.Text = "";
                textBox_InstallDirName.Text = "";
                textBox_RelativeInstallPath.Text = "";
                textBox_FallbackPath.Text = "";
                textBox_Url.Text = "";
                textBox_Url2.Text = "";
                textBox_Url3.Text = "";
                textBox_Alternative_Url.Text = "";
                textBox_Alternative_Url2.Text = "";
                textBox_Alternative_Url3.Text = "";


                // Each default below is a position in the combo box's item list, not a named
                // choice. Reordering the items defined with the window therefore changes which
                // option a new profile starts with.
                comboBox_InfoAlternativeUrl.SelectedIndex = 0;

                comboBox_VrCompatibility.SelectedIndex = 0;
                comboBox_VrShowMultiplayerWarning.SelectedIndex = 0;
                comboBox_Uses3DDirect.SelectedIndex = 0;

                // The convergence boxes start empty rather than with a number. In edit mode they
                // receive values formatted with the invariant culture.
                textBox_VrConvergenceValue.Text = string.Empty;
                textBox_Geo11ConvergenceValue.Text = string.Empty;
                textBox_VrMaxConvergenceValue.Text = string.Empty;

                textBox_InfoAlternativeUrl.Text = "";
                textBox_WebLink.Text = "";
                textBox_SteamAppId.Text = "";
                textBox_EpicAppId.Text = "";
                textBox_GameLauncherExe.Text = "";
                textBox_GameLauncherArguments.Text = "";
                textBox_ToolExe.Text = "";

                // All three tool options start unchecked. Edit mode copies WaitForToolExit,
                // PassGameExeToTool and CreateToolExe from the profile into these boxes.
                checkBox_WaitForExit.IsChecked = false;
                checkBox_PassGameExeToTool.IsChecked = false;
                checkBox_CreateToolExe.IsChecked = false;

                textBox_IconPath.Text = "";
                textBox_OriginalProfilePath.Text = "";
                textBox_ModifiedProfilePath.Text = "";

                textBox_FixDescription.Text = "";
                textBox_RelativeGameIniPath.Text = "";
                textBox_RelativeGameIniPath02.Text = "";
                textBox_RelativeGameIniPath03.Text = "";

                textBox_StateInfo.Text = "";

                textBox_iconUrl.Text = "";
                textBox_ProductPageUrl.Text = "";

                textBox_CmFlag.Text = "";


                // The defaults mix indices 0, 1 and 2, and each selects whatever item sits at that
                // position. For example, comboBox_GameStartMethods starts on its second item, and
                // the two NVIDIA compatibility boxes further down start on their third.
                comboBox_FixState.SelectedIndex = 0;

                comboBox_GameStartMethods.SelectedIndex = 1;
                comboBox_RunGameAsAdmin.SelectedIndex = 0;

                // Index 0 here matches the edit branch's OverrideDepthMultiplier == 0 case. The
                // slider shows the global Properties.Settings.Default.DepthMultiplier and its
                // label is disabled, so a new profile starts by following the global value.
                comboBox_OverrideDepthMultiplier.SelectedIndex = 0;
                label_DepthMultiplierProfile.IsEnabled = false;
                slider_DepthMultiplierProfile.Value = Properties.Settings.Default.DepthMultiplier;

                comboBox_FramerateLimiterAllowedForNvidiaDx9.SelectedIndex = 0;

                comboBox_EnableUpscalingNvidiaDx9.SelectedIndex = 0;
                comboBox_EnableUpscalingNvidiaDx11.SelectedIndex = 0;

                comboBox_InstallGeo11.SelectedIndex = 0;

                comboBox_CompatibleToNvidiaDx9.SelectedIndex = 2;
                comboBox_CompatibleToNvidiaDx11.SelectedIndex = 2;
                // Unlike the index defaults around them, the driver-version boxes are selected by
                // value. The item whose selected value equals "Default" is chosen, so this depends
                // on item values, not item order.
                comboBox_DriverVersionNvidiaDx9.SelectedValue = "Default";
                comboBox_DriverVersionNvidiaDx11.SelectedValue = "Default";

                textBox_ModifyExeSearchString.Text = "";
                textBox_ModifyExeReplacementString.Text = "";
                comboBox_ModifyExeOption.SelectedIndex = 0;

                comboBox_profileInstallOption2D.SelectedIndex = 1;
                comboBox_profileInstallOption3D.SelectedIndex = 1;

                comboBox_StereoRefreshRateOverride.SelectedIndex = 2;
                comboBox_AllowFixInstallation.SelectedIndex = 1;
                comboBox_Allow3dMigotoUpdate.SelectedIndex = 1;
                comboBox_AllowPostUpdate.SelectedIndex = 1;

                comboBox_RenderApi.SelectedIndex = 0;
                // Clearing the engine text here does not run comboBox_GameEngine_SelectionChanged,
                // because the handler was detached at the top of the method.
                comboBox_GameEngine.Text = "";

                // The cursor, 2D mode and config file boxes default to their second item; the edit
                // branch overrides them only when the stored index fits.
                comboBox_RequiresSwCursor.SelectedIndex = 1;

                comboBox_FullscreenOptimizationsProfile.SelectedIndex = 0;
                comboBox_DisableFixIn2DMode.SelectedIndex = 1;

                comboBox_CreateOptionConfigFile01.SelectedIndex = 1;
                comboBox_CreateOptionConfigFile02.SelectedIndex = 1;
                comboBox_CreateOptionConfigFile03.SelectedIndex = 1;

                // A new IndividualDisplayProfile built for DisplayType.Monitor supplies the
                // monitor defaults. Its numeric widths, heights and refresh rates are written as
                // text with ToString, while FramerateLimit and ScanlineIndex values are assigned
                // to Text directly. These SelectedIndex values are assigned without the range
                // check the edit branch applies.
                IndividualDisplayProfile monitorProfile; monitorProfile = new IndividualDisplayProfile(DisplayType.Monitor);

                // Each display block follows the same order: game resolution 2D, framerate limit
                // 2D and scanline sync 2D, then the same three for 3D, then desktop resolution 2D
                // and 3D. The edit branch keeps this order, so the two can be compared line by
                // line when a setting is added.
                comboBox_MonitorGameResolution2dFixProfile.SelectedIndex = monitorProfile.OverrideGameRes2d;
                comboBox_MonitorGameWidth2dFixProfile.Text = monitorProfile.GameWidth2d.ToString();
                comboBox_MonitorGameHeight2dFixProfile.Text = monitorProfile.GameHeight2d.ToString();
                comboBox_MonitorGameRefreshRate2dFixProfile.Text = monitorProfile.GameRefreshRate2d.ToString();

                comboBox_MonitorOverrideFramerateLimit2dFixProfile.SelectedIndex = monitorProfile.OverrideFramerateLimit2d;
                comboBox_MonitorFramerateLimit2dFixProfile.Text = monitorProfile.FramerateLimit2d;

                comboBox_MonitorOverrideScanlineSync2dFixProfile.SelectedIndex = monitorProfile.OverrideScanlineSync2d;
                comboBox_MonitorScanlineMode2dFixProfile.SelectedIndex = monitorProfile.ScanlineMode2d;
                comboBox_MonitorScanlineIndex2dFixProfile.Text = monitorProfile.ScanlineIndex2d;

                // The 3D game settings mirror the 2D ones just above, reading the 3d-suffixed
                // properties of the same default profile.
                comboBox_MonitorGameResolution3dFixProfile.SelectedIndex = monitorProfile.OverrideGameRes3d;
                comboBox_MonitorGameWidth3dFixProfile.Text = monitorProfile.GameWidth3d.ToString();
                comboBox_MonitorGameHeight3dFixProfile.Text = monitorProfile.GameHeight3d.ToString();
                comboBox_MonitorGameRefreshRate3dFixProfile.Text = monitorProfile.GameRefreshRate3d.ToString();

                comboBox_MonitorOverrideFramerateLimit3dFixProfile.SelectedIndex = monitorProfile.OverrideFramerateLimit3d;
                comboBox_MonitorFramerateLimit3dFixProfile.Text = monitorProfile.FramerateLimit3d;

                comboBox_MonitorOverrideScanlineSync3dFixProfile.SelectedIndex = monitorProfile.OverrideScanlineSync3d;
                comboBox_MonitorScanlineMode3dFixProfile.SelectedIndex = monitorProfile.ScanlineMode3d;
                comboBox_MonitorScanlineIndex3dFixProfile.Text = monitorProfile.ScanlineIndex3d;

                // Desktop resolution overrides come last, first for 2D and then for 3D, each as an
                // override index plus width, height and refresh rate text.
                comboBox_MonitorDesktopResolution2dFixProfile.SelectedIndex = monitorProfile.OverrideDesktopRes2d;
                comboBox_MonitorDesktopWidth2dFixProfile.Text = monitorProfile.DesktopWidth2d.ToString();
                comboBox_MonitorDesktopHeight2dFixProfile.Text = monitorProfile.DesktopHeight2d.ToString();
                comboBox_MonitorDesktopRefreshRate2dFixProfile.Text = monitorProfile.DesktopRefreshRate2d.ToString();

                comboBox_MonitorDesktopResolution3dFixProfile.SelectedIndex = monitorProfile.OverrideDesktopRes3d;
                comboBox_MonitorDesktopWidth3dFixProfile.Text = monitorProfile.DesktopWidth3d.ToString();
                comboBox_MonitorDesktopHeight3dFixProfile.Text = monitorProfile.DesktopHeight3d.ToString();
                comboBox_MonitorDesktopRefreshRate3dFixProfile.Text = monitorProfile.DesktopRefreshRate3d.ToString();


                // The projector block uses its own instance built with DisplayType.Projector. Its
                // controls are filled exactly as for the monitor, only from this instance.
                IndividualDisplayProfile projectorProfile; projectorProfile = new IndividualDisplayProfile(DisplayType.Projector);

                comboBox_ProjectorGameResolution2dFixProfile.SelectedIndex = projectorProfile.OverrideGameRes2d;
                comboBox_ProjectorGameWidth2dFixProfile.Text = projectorProfile.GameWidth2d.ToString();
                comboBox_ProjectorGameHeight2dFixProfile.Text = projectorProfile.GameHeight2d.ToString();
                comboBox_ProjectorGameRefreshRate2dFixProfile.Text = projectorProfile.GameRefreshRate2d.ToString();

                comboBox_ProjectorOverrideFramerateLimit2dFixProfile.SelectedIndex = projectorProfile.OverrideFramerateLimit2d;
                comboBox_ProjectorFramerateLimit2dFixProfile.Text = projectorProfile.FramerateLimit2d;

                comboBox_ProjectorOverrideScanlineSync2dFixProfile.SelectedIndex = projectorProfile.OverrideScanlineSync2d;
                comboBox_ProjectorScanlineMode2dFixProfile.SelectedIndex = projectorProfile.ScanlineMode2d;
                comboBox_ProjectorScanlineIndex2dFixProfile.Text = projectorProfile.ScanlineIndex2d;

                comboBox_ProjectorGameResolution3dFixProfile.SelectedIndex = projectorProfile.OverrideGameRes3d;
                comboBox_ProjectorGameWidth3dFixProfile.Text = projectorProfile.GameWidth3d.ToString();
                comboBox_ProjectorGameHeight3dFixProfile.Text = projectorProfile.GameHeight3d.ToString();
                comboBox_ProjectorGameRefreshRate3dFixProfile.Text = projectorProfile.GameRefreshRate3d.ToString();

                comboBox_ProjectorOverrideFramerateLimit3dFixProfile.SelectedIndex = projectorProfile.OverrideFramerateLimit3d;
                comboBox_ProjectorFramerateLimit3dFixProfile.Text = projectorProfile.FramerateLimit3d;

                comboBox_ProjectorOverrideScanlineSync3dFixProfile.SelectedIndex = projectorProfile.OverrideScanlineSync3d;
                comboBox_ProjectorScanlineMode3dFixProfile.SelectedIndex = projectorProfile.ScanlineMode3d;
                comboBox_ProjectorScanlineIndex3dFixProfile.Text = projectorProfile.ScanlineIndex3d;

                comboBox_ProjectorDesktopResolution2dFixProfile.SelectedIndex = projectorProfile.OverrideDesktopRes2d;
                comboBox_ProjectorDesktopWidth2dFixProfile.Text = projectorProfile.DesktopWidth2d.ToString();
                comboBox_ProjectorDesktopHeight2dFixProfile.Text = projectorProfile.DesktopHeight2d.ToString();
                comboBox_ProjectorDesktopRefreshRate2dFixProfile.Text = projectorProfile.DesktopRefreshRate2d.ToString();

                comboBox_ProjectorDesktopResolution3dFixProfile.SelectedIndex = projectorProfile.OverrideDesktopRes3d;
                comboBox_ProjectorDesktopWidth3dFixProfile.Text = projectorProfile.DesktopWidth3d.ToString();
                comboBox_ProjectorDesktopHeight3dFixProfile.Text = projectorProfile.DesktopHeight3d.ToString();
                comboBox_ProjectorDesktopRefreshRate3dFixProfile.Text = projectorProfile.DesktopRefreshRate3d.ToString();



                // The TV block repeats the same mapping, using an instance built with
                // DisplayType.Tv.
                IndividualDisplayProfile tvProfile; tvProfile = new IndividualDisplayProfile(DisplayType.Tv);

                comboBox_TvGameResolution2dFixProfile.SelectedIndex = tvProfile.OverrideGameRes2d;
                comboBox_TvGameWidth2dFixProfile.Text = tvProfile.GameWidth2d.ToString();
                comboBox_TvGameHeight2dFixProfile.Text = tvProfile.GameHeight2d.ToString();
                comboBox_TvGameRefreshRate2dFixProfile.Text = tvProfile.GameRefreshRate2d.ToString();

                comboBox_TvOverrideFramerateLimit2dFixProfile.SelectedIndex = tvProfile.OverrideFramerateLimit2d;
                comboBox_TvFramerateLimit2dFixProfile.Text = tvProfile.FramerateLimit2d;

                comboBox_TvOverrideScanlineSync2dFixProfile.SelectedIndex = tvProfile.OverrideScanlineSync2d;
                comboBox_TvScanlineMode2dFixProfile.SelectedIndex = tvProfile.ScanlineMode2d;
                comboBox_TvScanlineIndex2dFixProfile.Text = tvProfile.ScanlineIndex2d;

                comboBox_TvGameResolution3dFixProfile.SelectedIndex = tvProfile.OverrideGameRes3d;
                comboBox_TvGameWidth3dFixProfile.Text = tvProfile.GameWidth3d.ToString();
                comboBox_TvGameHeight3dFixProfile.Text = tvProfile.GameHeight3d.ToString();
                comboBox_TvGameRefreshRate3dFixProfile.Text = tvProfile.GameRefreshRate3d.ToString();

                comboBox_TvOverrideFramerateLimit3dFixProfile.SelectedIndex = tvProfile.OverrideFramerateLimit3d;
                comboBox_TvFramerateLimit3dFixProfile.Text = tvProfile.FramerateLimit3d;

                comboBox_TvOverrideScanlineSync3dFixProfile.SelectedIndex = tvProfile.OverrideScanlineSync3d;
                comboBox_TvScanlineMode3dFixProfile.SelectedIndex = tvProfile.ScanlineMode3d;
                comboBox_TvScanlineIndex3dFixProfile.Text = tvProfile.ScanlineIndex3d;

                comboBox_TvDesktopResolution2dFixProfile.SelectedIndex = tvProfile.OverrideDesktopRes2d;
                comboBox_TvDesktopWidth2dFixProfile.Text = tvProfile.DesktopWidth2d.ToString();
                comboBox_TvDesktopHeight2dFixProfile.Text = tvProfile.DesktopHeight2d.ToString();
                comboBox_TvDesktopRefreshRate2dFixProfile.Text = tvProfile.DesktopRefreshRate2d.ToString();

                comboBox_TvDesktopResolution3dFixProfile.SelectedIndex = tvProfile.OverrideDesktopRes3d;
                comboBox_TvDesktopWidth3dFixProfile.Text = tvProfile.DesktopWidth3d.ToString();
                comboBox_TvDesktopHeight3dFixProfile.Text = tvProfile.DesktopHeight3d.ToString();
                comboBox_TvDesktopRefreshRate3dFixProfile.Text = tvProfile.DesktopRefreshRate3d.ToString();

                // A TextRange from ContentStart to ContentEnd spans the whole document of
                // rtbEditor. Assigning empty Text replaces all of its content, clearing the
                // rich-text editor that the plain text boxes above do not cover.
                TextRange tr = new TextRange(rtbEditor.Document.ContentStart, rtbEditor.Document.ContentEnd);
                tr.Text = "";


                // Clearing the games list selection leaves no existing profile selected. The edit
                // and remove buttons are disabled because there is nothing for them to act on.
                ListBox_Games.SelectedItem = null;
                button_EditProfile.IsEnabled = false;
                button_RemoveProfile.IsEnabled = false;

                // The save button caption follows the "CreateProfile" resource key dynamically,
                // just as the tab header does.
                buttonSaveProfileChanges.SetResourceReference(ContentControl.ContentProperty, "CreateProfile");
            }

            else if (tabView == TabView.EditProfile)
            {
                // The profile being edited is whatever collectionView reports as current, and it
                // must be a FixProfile whenever tabView is EditProfile. A null CurrentItem makes
                // the first property access below throw NullReferenceException, and any other item
                // type makes the cast throw InvalidCastException.
                FixProfile fix = (FixProfile)collectionView.CurrentItem;

                // The ini value fields are loaded from the profile so the rest of the window works
                // with this profile's ini data rather than a previous one.
                defaultValuesForGameIni = fix.DefaultValuesForGameIni;
                defaultValuesForGameIni02 = fix.DefaultValuesForGameIni02;
                defaultValuesForGameIni03 = fix.DefaultValuesForGameIni03;

                modifyValuesForGameIni = fix.ModifyValuesForGameIni;
                modifyValuesForGameIni02 = fix.ModifyValuesForGameIni02;
                modifyValuesForGameIni03 = fix.ModifyValuesForGameIni03;

                // findInstalledGameInCombobox computes which installed-programs entry belongs to
                // this profile, and its result is used as SelectedIndex as returned, without a
                // range check here.
                int selectedInstalledProgram = findInstalledGameInCombobox(fix);
                comboBox_InstalledPrograms.SelectedIndex = selectedInstalledProgram;

                


                textBox_GameTitle.Text = fix.GameTitle;
                textBox_HelixPostUpdated.Text = fix.HelixPostUpdated;
                textBox_InstallDirName.Text = fix.InstallDirName;

                textBox_RelativeInstallPath.Text = fix.RelFixInstallPath;

                // The alternative-URL info text passes through unEscapeNewLines before it is
                // shown, as FixStateInfo does further down. The other text fields are shown
                // exactly as stored.
                textBox_InfoAlternativeUrl.Text = unEscapeNewLines(fix.InfoAlternativeUrl);

                // Range-checked pattern used throughout this branch: a stored index is applied
                // only when it lies from 0 to Items.Count - 1. Otherwise the combo box keeps the
                // selection it already had, which may come from the profile shown before. Example:
                // with three items, a stored 3 or -1 is skipped and the earlier choice stays
                // visible.
                if (fix.InfoAlternativeUrlOption >= 0 && fix.InfoAlternativeUrlOption < comboBox_InfoAlternativeUrl.Items.Count)
                {
                    comboBox_InfoAlternativeUrl.SelectedIndex = fix.InfoAlternativeUrlOption;
                }

                // Up to three download URLs are shown, and each box ends up holding either the
                // list entry at its position or an empty string. With one entry, only textBox_Url
                // is filled; with four entries, the fourth appears in no box. DownloadUrls must
                // not be null, because Count is read directly.
                textBox_Url.Text = "";
                textBox_Url2.Text = "";
                textBox_Url3.Text = "";
                if (fix.DownloadUrls.Count > 0)
                {
                    textBox_Url.Text = fix.DownloadUrls[0];
                }
                if (fix.DownloadUrls.Count >= 2)
                    textBox_Url2.Text = fix.DownloadUrls[1];
                else
                    textBox_Url2.Text = "";

                if (fix.DownloadUrls.Count > 2)
                    textBox_Url3.Text = fix.DownloadUrls[2];
                else
                    textBox_Url3.Text = "";


                // The alternative download URLs follow the same three-slot rule, taken from
                // AltDownloadUrls, which must likewise be non-null.
                textBox_Alternative_Url.Text = "";
                textBox_Alternative_Url2.Text = "";
                textBox_Alternative_Url3.Text = "";

                if (fix.AltDownloadUrls.Count > 0)
                {
                    textBox_Alternative_Url.Text = fix.AltDownloadUrls[0];
                }
                if (fix.AltDownloadUrls.Count >= 2)
                    textBox_Alternative_Url2.Text = fix.AltDownloadUrls[1];
                else
                    textBox_Alternative_Url2.Text = "";

                if (fix.AltDownloadUrls.Count > 2)
                    textBox_Alternative_Url3.Text = fix.AltDownloadUrls[2];
                else
                    textBox_Alternative_Url3.Text = "";

                // These NVIDIA, Geo11 and VR assignments take the stored index directly, without
                // the range check used for most other combo boxes. They rely on the profile
                // holding an index that fits the item list.
                comboBox_CompatibleToNvidiaDx9.SelectedIndex = fix.CompatibleToNvidiaDx9;
                comboBox_CompatibleToNvidiaDx11.SelectedIndex = fix.CompatibleToNvidiaDx11;
                comboBox_EnableUpscalingNvidiaDx9.SelectedIndex = fix.EnableUpscalingNvidiaDx9;
                comboBox_EnableUpscalingNvidiaDx11.SelectedIndex = fix.EnableUpscalingNvidiaDx11;
                // Driver versions are matched by value rather than by position, as with the
                // "Default" value in the new-profile branch.
                comboBox_DriverVersionNvidiaDx9.SelectedValue = fix.DriverVersionNvidiaDx9;
                comboBox_DriverVersionNvidiaDx11.SelectedValue = fix.DriverVersionNvidiaDx11;
                comboBox_InstallGeo11.SelectedIndex = fix.UseGeo11Driver;
                comboBox_FramerateLimiterAllowedForNvidiaDx9.SelectedIndex = fix.AllowFramerateLimiterNvidiaDx9;
                // The format "0.##########" with InvariantCulture writes at most ten decimal
                // places, drops trailing zeros and always uses a dot. For example, 1.5 becomes
                // "1.5" and 2 becomes "2", even on a system whose culture uses a decimal comma.
                textBox_Geo11ConvergenceValue.Text = fix.Geo11ConvergenceValue.ToString("0.##########", CultureInfo.InvariantCulture);

                comboBox_VrCompatibility.SelectedIndex = fix.CompatibleToVr;
                comboBox_VrShowMultiplayerWarning.SelectedIndex = fix.WarnMultiplayerOnline;
                // Both VR convergence values use the same invariant format, so the boxes always
                // show a dot as the decimal separator.
                textBox_VrConvergenceValue.Text = fix.VrConvergenceValue.ToString("0.##########", CultureInfo.InvariantCulture);
                textBox_VrMaxConvergenceValue.Text = fix.VrMaxConvergenceValue.ToString("0.##########", CultureInfo.InvariantCulture);
                comboBox_Uses3DDirect.SelectedIndex = fix.Uses3DDirect;

                // CustomGameRootPath is shown in the fallback path box; the new-profile branch
                // clears the same box.
                textBox_FallbackPath.Text = fix.CustomGameRootPath;

                textBox_WebLink.Text = fix.WebLink;
                // Setting the engine text while SelectionChanged is detached means loading a
                // profile does not run the engine handler.
                comboBox_GameEngine.Text = fix.GameEngine;

                textBox_SteamAppId.Text = fix.SteamAppId;
                textBox_EpicAppId.Text = fix.EpicAppId;

                // KnownGameLauncherExes is shown as a single string in the launcher box, and the
                // launcher arguments go to their own box.
                textBox_GameLauncherExe.Text = fix.KnownGameLauncherExes;
                textBox_GameLauncherArguments.Text = fix.GameLauncherArguments;

                textBox_ToolExe.Text = fix.ToolExe;

                checkBox_WaitForExit.IsChecked = fix.WaitForToolExit;
                checkBox_PassGameExeToTool.IsChecked = fix.PassGameExeToTool;
                checkBox_CreateToolExe.IsChecked = fix.CreateToolExe;

                textBox_IconPath.Text = fix.IconPath;

                // NipFilePath2D goes into the "original" profile path box and NipFilePath3D into
                // the "modified" one. The new-profile branch clears both boxes.
                textBox_OriginalProfilePath.Text = fix.NipFilePath2D;
                textBox_ModifiedProfilePath.Text = fix.NipFilePath3D;

                textBox_RelativeGameIniPath.Text = fix.RelGameIniPath;
                textBox_RelativeGameIniPath02.Text = fix.RelGameIniPath02;
                textBox_RelativeGameIniPath03.Text = fix.RelGameIniPath03;

                textBox_StateInfo.Text = unEscapeNewLines(fix.FixStateInfo);

                textBox_iconUrl.Text = fix.IconUrl;
                textBox_ProductPageUrl.Text = fix.ProductPageUrl;

                textBox_CmFlag.Text = fix.CmFlag;

                // The description is not written here directly. loadFixDescriptionInGui fills it
                // from the profile, called with the mode string "edit".
                loadFixDescriptionInGui(fix, "edit");

                // RenderApi.Unknown maps to the first item. Any other value is selected by the
                // friendly name from Helpers.VisionHelper.getFriendlyRenderApiName, so the combo
                // box's item values must equal those names for anything to be selected.
                if (fix.RenderApi == RenderApi.Unknown)
                {
                    comboBox_RenderApi.SelectedIndex = 0;
                }
                else
                {
                    comboBox_RenderApi.SelectedValue = Helpers.VisionHelper.getFriendlyRenderApiName(fix.RenderApi);
                }

                // The start method index is applied only if it fits the list. Otherwise the box
                // keeps its previous selection rather than the new-profile default of index 1.
                if (fix.GameStartMethod >= 0 && fix.GameStartMethod < comboBox_GameStartMethods.Items.Count)
                {
                    comboBox_GameStartMethods.SelectedIndex = fix.GameStartMethod;
                }

                if (fix.RunGameAsAdmin >= 0 && fix.RunGameAsAdmin < comboBox_RunGameAsAdmin.Items.Count)
                {
                    comboBox_RunGameAsAdmin.SelectedIndex = fix.RunGameAsAdmin;
                }

                textBox_ModifyExeSearchString.Text = fix.ModifyExeSearchString;
                textBox_ModifyExeReplacementString.Text = fix.ModifyExeReplacementString;                

                // The exe modification option uses the same range check, while the search and
                // replacement strings above are copied as they are.
                if (fix.ModifyExeOption >= 0 && fix.ModifyExeOption < comboBox_ModifyExeOption.Items.Count)
                {
                    comboBox_ModifyExeOption.SelectedIndex = fix.ModifyExeOption;
                }


                // OverrideDepthMultiplier 0 shows the global setting with a disabled label, as a
                // new profile does. A value of 1 shows the profile's own DepthMultiplier and
                // enables the label. Any other stored value matches neither case, so the combo
                // box, slider and label keep whatever state they had before.
                if (fix.OverrideDepthMultiplier == 0)
                {
                    comboBox_OverrideDepthMultiplier.SelectedIndex = 0;
                    slider_DepthMultiplierProfile.Value = Properties.Settings.Default.DepthMultiplier;
                    label_DepthMultiplierProfile.IsEnabled = false;
                }
                else if (fix.OverrideDepthMultiplier == 1)
                {
                    comboBox_OverrideDepthMultiplier.SelectedIndex = 1;
                    slider_DepthMultiplierProfile.Value = fix.DepthMultiplier;
                    label_DepthMultiplierProfile.IsEnabled = true;
                }

                // The remaining profile-wide options all use the range-checked pattern, each
                // against the item count of its own combo box.
                if (fix.FullscreenOptimizations >= 0 && fix.FullscreenOptimizations < comboBox_FullscreenOptimizationsProfile.Items.Count)
                {
                    comboBox_FullscreenOptimizationsProfile.SelectedIndex = fix.FullscreenOptimizations;
                }

                if (fix.DisableFixIn2dMode >= 0 && fix.DisableFixIn2dMode < comboBox_DisableFixIn2DMode.Items.Count)
                {
                    comboBox_DisableFixIn2DMode.SelectedIndex = fix.DisableFixIn2dMode;
                }

                if (fix.FixState >= 0 && fix.FixState < comboBox_FixState.Items.Count)
                {
                    comboBox_FixState.SelectedIndex = fix.FixState;
                }


                // The 2D and 3D profile install options are checked separately, so a valid 2D
                // index can be applied while an out-of-range 3D index is skipped.
                if (fix.ProfileInstallOption2D >= 0 && fix.ProfileInstallOption2D < comboBox_profileInstallOption2D.Items.Count)
                {
                    comboBox_profileInstallOption2D.SelectedIndex = fix.ProfileInstallOption2D;
                }

                if (fix.ProfileInstallOption3D >= 0 && fix.ProfileInstallOption3D < comboBox_profileInstallOption3D.Items.Count)
                {
                    comboBox_profileInstallOption3D.SelectedIndex = fix.ProfileInstallOption3D;
                }                

                // StereoRefreshRate is stored as an index into the refresh rate override box
                // rather than as a rate, so it is range-checked like the others.
                if (fix.StereoRefreshRate >= 0 && fix.StereoRefreshRate < comboBox_StereoRefreshRateOverride.Items.Count)
                {
                    comboBox_StereoRefreshRateOverride.SelectedIndex = fix.StereoRefreshRate;
                }

                // The stored Allow3dFixInstallation value is shown in
                // comboBox_AllowFixInstallation; the property and control names differ, so a
                // search by one name does not find the other.
                if (fix.Allow3dFixInstallation >= 0 && fix.Allow3dFixInstallation < comboBox_AllowFixInstallation.Items.Count)
                {
                    comboBox_AllowFixInstallation.SelectedIndex = fix.Allow3dFixInstallation;
                }

                if (fix.RequiresSoftwareMouseCursor >= 0 && fix.RequiresSoftwareMouseCursor < comboBox_RequiresSwCursor.Items.Count)
                {
                    comboBox_RequiresSwCursor.SelectedIndex = fix.RequiresSoftwareMouseCursor;
                }

                if (fix.Allow3dMigotoUpdate >= 0 && fix.Allow3dMigotoUpdate < comboBox_Allow3dMigotoUpdate.Items.Count)
                {
                    comboBox_Allow3dMigotoUpdate.SelectedIndex = fix.Allow3dMigotoUpdate;
                }

                // AllowHelixPostUpdate is shown in comboBox_AllowPostUpdate, again under a
                // different name.
                if (fix.AllowHelixPostUpdate >= 0 && fix.AllowHelixPostUpdate < comboBox_AllowPostUpdate.Items.Count)
                {
                    comboBox_AllowPostUpdate.SelectedIndex = fix.AllowHelixPostUpdate;
                }

                if (fix.CreateOptionConfigFile01 >= 0 && fix.CreateOptionConfigFile01 < comboBox_CreateOptionConfigFile01.Items.Count)
                {
                    comboBox_CreateOptionConfigFile01.SelectedIndex = fix.CreateOptionConfigFile01;
                }

                if (fix.CreateOptionConfigFile02 >= 0 && fix.CreateOptionConfigFile02 < comboBox_CreateOptionConfigFile02.Items.Count)
                {
                    comboBox_CreateOptionConfigFile02.SelectedIndex = fix.CreateOptionConfigFile02;
                }

                if (fix.CreateOptionConfigFile03 >= 0 && fix.CreateOptionConfigFile03 < comboBox_CreateOptionConfigFile03.Items.Count)
                {
                    comboBox_CreateOptionConfigFile03.SelectedIndex = fix.CreateOptionConfigFile03;
                }

                // Per-display settings come from fix.MonitorProfile, which must be non-null.
                // Override and mode indices are range-checked, while widths, heights, refresh
                // rates, framerate limits and scanline indices are written as text without any
                // check.
                if (fix.MonitorProfile.OverrideGameRes2d >= 0 && fix.MonitorProfile.OverrideGameRes2d < comboBox_MonitorGameResolution2dFixProfile.Items.Count)
                {
                    comboBox_MonitorGameResolution2dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideGameRes2d;
                }
                comboBox_MonitorGameWidth2dFixProfile.Text = fix.MonitorProfile.GameWidth2d.ToString();
                comboBox_MonitorGameHeight2dFixProfile.Text = fix.MonitorProfile.GameHeight2d.ToString();
                comboBox_MonitorGameRefreshRate2dFixProfile.Text = fix.MonitorProfile.GameRefreshRate2d.ToString();

                if (fix.MonitorProfile.OverrideFramerateLimit2d >= 0 && fix.MonitorProfile.OverrideFramerateLimit2d < comboBox_MonitorOverrideFramerateLimit2dFixProfile.Items.Count)
                {
                    comboBox_MonitorOverrideFramerateLimit2dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideFramerateLimit2d;
                }
                // FramerateLimit2d is assigned to Text as it is, so any string the profile holds
                // appears in the box, including an empty one.
                comboBox_MonitorFramerateLimit2dFixProfile.Text = fix.MonitorProfile.FramerateLimit2d;

                if (fix.MonitorProfile.OverrideScanlineSync2d >= 0 && fix.MonitorProfile.OverrideScanlineSync2d < comboBox_MonitorOverrideScanlineSync2dFixProfile.Items.Count)
                {
                    comboBox_MonitorOverrideScanlineSync2dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideScanlineSync2d;
                }
                // ScanlineMode2d is checked against its own combo box's item count, independently
                // of the scanline sync override just above.
                if (fix.MonitorProfile.ScanlineMode2d >= 0 && fix.MonitorProfile.ScanlineMode2d < comboBox_MonitorScanlineMode2dFixProfile.Items.Count)
                {
                    comboBox_MonitorScanlineMode2dFixProfile.SelectedIndex = fix.MonitorProfile.ScanlineMode2d;
                }
                comboBox_MonitorScanlineIndex2dFixProfile.Text = fix.MonitorProfile.ScanlineIndex2d;

                // The 3D monitor settings repeat the 2D pattern, using the 3d-suffixed properties.
                if (fix.MonitorProfile.OverrideGameRes3d >= 0 && fix.MonitorProfile.OverrideGameRes3d < comboBox_MonitorGameResolution3dFixProfile.Items.Count)
                {
                    comboBox_MonitorGameResolution3dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideGameRes3d;
                }
                comboBox_MonitorGameWidth3dFixProfile.Text = fix.MonitorProfile.GameWidth3d.ToString();
                comboBox_MonitorGameHeight3dFixProfile.Text = fix.MonitorProfile.GameHeight3d.ToString();
                comboBox_MonitorGameRefreshRate3dFixProfile.Text = fix.MonitorProfile.GameRefreshRate3d.ToString();

                if (fix.MonitorProfile.OverrideFramerateLimit3d >= 0 && fix.MonitorProfile.OverrideFramerateLimit3d < comboBox_MonitorOverrideFramerateLimit3dFixProfile.Items.Count)
                {
                    comboBox_MonitorOverrideFramerateLimit3dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideFramerateLimit3d;
                }
                comboBox_MonitorFramerateLimit3dFixProfile.Text = fix.MonitorProfile.FramerateLimit3d;

                if (fix.MonitorProfile.OverrideScanlineSync3d >= 0 && fix.MonitorProfile.OverrideScanlineSync3d < comboBox_MonitorOverrideScanlineSync3dFixProfile.Items.Count)
                {
                    comboBox_MonitorOverrideScanlineSync3dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideScanlineSync3d;
                }
                if (fix.MonitorProfile.ScanlineMode3d >= 0 && fix.MonitorProfile.ScanlineMode3d < comboBox_MonitorScanlineMode3dFixProfile.Items.Count)
                {
                    comboBox_MonitorScanlineMode3dFixProfile.SelectedIndex = fix.MonitorProfile.ScanlineMode3d;
                }
                comboBox_MonitorScanlineIndex3dFixProfile.Text = fix.MonitorProfile.ScanlineIndex3d;

                // The desktop resolution override index is range-checked, but the width, height
                // and refresh rate that follow are always written.
                if (fix.MonitorProfile.OverrideDesktopRes2d >= 0 && fix.MonitorProfile.OverrideDesktopRes2d < comboBox_MonitorDesktopResolution2dFixProfile.Items.Count)
                {
                    comboBox_MonitorDesktopResolution2dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideDesktopRes2d;
                }
                comboBox_MonitorDesktopWidth2dFixProfile.Text = fix.MonitorProfile.DesktopWidth2d.ToString();
                comboBox_MonitorDesktopHeight2dFixProfile.Text = fix.MonitorProfile.DesktopHeight2d.ToString();
                comboBox_MonitorDesktopRefreshRate2dFixProfile.Text = fix.MonitorProfile.DesktopRefreshRate2d.ToString();

                if (fix.MonitorProfile.OverrideDesktopRes3d >= 0 && fix.MonitorProfile.OverrideDesktopRes3d < comboBox_MonitorDesktopResolution3dFixProfile.Items.Count)
                {
                    comboBox_MonitorDesktopResolution3dFixProfile.SelectedIndex = fix.MonitorProfile.OverrideDesktopRes3d;
                }
                comboBox_MonitorDesktopWidth3dFixProfile.Text = fix.MonitorProfile.DesktopWidth3d.ToString();
                comboBox_MonitorDesktopHeight3dFixProfile.Text = fix.MonitorProfile.DesktopHeight3d.ToString();
                comboBox_MonitorDesktopRefreshRate3dFixProfile.Text = fix.MonitorProfile.DesktopRefreshRate3d.ToString();



                // The projector block reads fix.ProjectorProfile, which must also be non-null, and
                // fills the projector controls with the same pattern as the monitor block.
                if (fix.ProjectorProfile.OverrideGameRes2d >= 0 && fix.ProjectorProfile.OverrideGameRes2d < comboBox_ProjectorGameResolution2dFixProfile.Items.Count)
                {
                    comboBox_ProjectorGameResolution2dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideGameRes2d;
                }
                comboBox_ProjectorGameWidth2dFixProfile.Text = fix.ProjectorProfile.GameWidth2d.ToString();
                comboBox_ProjectorGameHeight2dFixProfile.Text = fix.ProjectorProfile.GameHeight2d.ToString();
                comboBox_ProjectorGameRefreshRate2dFixProfile.Text = fix.ProjectorProfile.GameRefreshRate2d.ToString();

                if (fix.ProjectorProfile.OverrideFramerateLimit2d >= 0 && fix.ProjectorProfile.OverrideFramerateLimit2d < comboBox_ProjectorOverrideFramerateLimit2dFixProfile.Items.Count)
                {
                    comboBox_ProjectorOverrideFramerateLimit2dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideFramerateLimit2d;
                }
                comboBox_ProjectorFramerateLimit2dFixProfile.Text = fix.ProjectorProfile.FramerateLimit2d;

                if (fix.ProjectorProfile.OverrideScanlineSync2d >= 0 && fix.ProjectorProfile.OverrideScanlineSync2d < comboBox_ProjectorOverrideScanlineSync2dFixProfile.Items.Count)
                {
                    comboBox_ProjectorOverrideScanlineSync2dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideScanlineSync2d;
                }
                if (fix.ProjectorProfile.ScanlineMode2d >= 0 && fix.ProjectorProfile.ScanlineMode2d < comboBox_ProjectorScanlineMode2dFixProfile.Items.Count)
                {
                    comboBox_ProjectorScanlineMode2dFixProfile.SelectedIndex = fix.ProjectorProfile.ScanlineMode2d;
                }
                comboBox_ProjectorScanlineIndex2dFixProfile.Text = fix.ProjectorProfile.ScanlineIndex2d;

                // The 3D projector game settings follow the same check-then-write sequence.
                if (fix.ProjectorProfile.OverrideGameRes3d >= 0 && fix.ProjectorProfile.OverrideGameRes3d < comboBox_ProjectorGameResolution3dFixProfile.Items.Count)
                {
                    comboBox_ProjectorGameResolution3dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideGameRes3d;
                }
                comboBox_ProjectorGameWidth3dFixProfile.Text = fix.ProjectorProfile.GameWidth3d.ToString();
                comboBox_ProjectorGameHeight3dFixProfile.Text = fix.ProjectorProfile.GameHeight3d.ToString();
                comboBox_ProjectorGameRefreshRate3dFixProfile.Text = fix.ProjectorProfile.GameRefreshRate3d.ToString();

                if (fix.ProjectorProfile.OverrideFramerateLimit3d >= 0 && fix.ProjectorProfile.OverrideFramerateLimit3d < comboBox_ProjectorOverrideFramerateLimit3dFixProfile.Items.Count)
                {
                    comboBox_ProjectorOverrideFramerateLimit3dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideFramerateLimit3d;
                }
                comboBox_ProjectorFramerateLimit3dFixProfile.Text = fix.ProjectorProfile.FramerateLimit3d;

                if (fix.ProjectorProfile.OverrideScanlineSync3d >= 0 && fix.ProjectorProfile.OverrideScanlineSync3d < comboBox_ProjectorOverrideScanlineSync3dFixProfile.Items.Count)
                {
                    comboBox_ProjectorOverrideScanlineSync3dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideScanlineSync3d;
                }
                if (fix.ProjectorProfile.ScanlineMode3d >= 0 && fix.ProjectorProfile.ScanlineMode3d < comboBox_ProjectorScanlineMode3dFixProfile.Items.Count)
                {
                    comboBox_ProjectorScanlineMode3dFixProfile.SelectedIndex = fix.ProjectorProfile.ScanlineMode3d;
                }
                comboBox_ProjectorScanlineIndex3dFixProfile.Text = fix.ProjectorProfile.ScanlineIndex3d;

                // The projector desktop resolutions are loaded as for the monitor, 2D first and
                // then 3D.
                if (fix.ProjectorProfile.OverrideDesktopRes2d >= 0 && fix.ProjectorProfile.OverrideDesktopRes2d < comboBox_ProjectorDesktopResolution2dFixProfile.Items.Count)
                {
                    comboBox_ProjectorDesktopResolution2dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideDesktopRes2d;
                }
                comboBox_ProjectorDesktopWidth2dFixProfile.Text = fix.ProjectorProfile.DesktopWidth2d.ToString();
                comboBox_ProjectorDesktopHeight2dFixProfile.Text = fix.ProjectorProfile.DesktopHeight2d.ToString();
                comboBox_ProjectorDesktopRefreshRate2dFixProfile.Text = fix.ProjectorProfile.DesktopRefreshRate2d.ToString();

                if (fix.ProjectorProfile.OverrideDesktopRes3d >= 0 && fix.ProjectorProfile.OverrideDesktopRes3d < comboBox_ProjectorDesktopResolution3dFixProfile.Items.Count)
                {
                    comboBox_ProjectorDesktopResolution3dFixProfile.SelectedIndex = fix.ProjectorProfile.OverrideDesktopRes3d;
                }
                comboBox_ProjectorDesktopWidth3dFixProfile.Text = fix.ProjectorProfile.DesktopWidth3d.ToString();
                comboBox_ProjectorDesktopHeight3dFixProfile.Text = fix.ProjectorProfile.DesktopHeight3d.ToString();
                comboBox_ProjectorDesktopRefreshRate3dFixProfile.Text = fix.ProjectorProfile.DesktopRefreshRate3d.ToString();



                // The TV block reads fix.TvProfile, which must be non-null, and fills the TV
                // controls with the same pattern.
                if (fix.TvProfile.OverrideGameRes2d >= 0 && fix.TvProfile.OverrideGameRes2d < comboBox_TvGameResolution2dFixProfile.Items.Count)
                {
                    comboBox_TvGameResolution2dFixProfile.SelectedIndex = fix.TvProfile.OverrideGameRes2d;
                }
                comboBox_TvGameWidth2dFixProfile.Text = fix.TvProfile.GameWidth2d.ToString();
                comboBox_TvGameHeight2dFixProfile.Text = fix.TvProfile.GameHeight2d.ToString();
                comboBox_TvGameRefreshRate2dFixProfile.Text = fix.TvProfile.GameRefreshRate2d.ToString();

                if (fix.TvProfile.OverrideFramerateLimit2d >= 0 && fix.TvProfile.OverrideFramerateLimit2d < comboBox_TvOverrideFramerateLimit2dFixProfile.Items.Count)
                {
                    comboBox_TvOverrideFramerateLimit2dFixProfile.SelectedIndex = fix.TvProfile.OverrideFramerateLimit2d;
                }
                comboBox_TvFramerateLimit2dFixProfile.Text = fix.TvProfile.FramerateLimit2d;

                if (fix.TvProfile.OverrideScanlineSync2d >= 0 && fix.TvProfile.OverrideScanlineSync2d < comboBox_TvOverrideScanlineSync2dFixProfile.Items.Count)
                {
                    comboBox_TvOverrideScanlineSync2dFixProfile.SelectedIndex = fix.TvProfile.OverrideScanlineSync2d;
                }
                if (fix.TvProfile.ScanlineMode2d >= 0 && fix.TvProfile.ScanlineMode2d < comboBox_TvScanlineMode2dFixProfile.Items.Count)
                {
                    comboBox_TvScanlineMode2dFixProfile.SelectedIndex = fix.TvProfile.ScanlineMode2d;
                }
                comboBox_TvScanlineIndex2dFixProfile.Text = fix.TvProfile.ScanlineIndex2d;

                // The 3D TV game settings follow the same sequence as the 2D ones above.
                if (fix.TvProfile.OverrideGameRes3d >= 0 && fix.TvProfile.OverrideGameRes3d < comboBox_TvGameResolution3dFixProfile.Items.Count)
                {
                    comboBox_TvGameResolution3dFixProfile.SelectedIndex = fix.TvProfile.OverrideGameRes3d;
                }
                comboBox_TvGameWidth3dFixProfile.Text = fix.TvProfile.GameWidth3d.ToString();
                comboBox_TvGameHeight3dFixProfile.Text = fix.TvProfile.GameHeight3d.ToString();
                comboBox_TvGameRefreshRate3dFixProfile.Text = fix.TvProfile.GameRefreshRate3d.ToString();

                if (fix.TvProfile.OverrideFramerateLimit3d >= 0 && fix.TvProfile.OverrideFramerateLimit3d < comboBox_TvOverrideFramerateLimit3dFixProfile.Items.Count)
                {
                    comboBox_TvOverrideFramerateLimit3dFixProfile.SelectedIndex = fix.TvProfile.OverrideFramerateLimit3d;
                }
                comboBox_TvFramerateLimit3dFixProfile.Text = fix.TvProfile.FramerateLimit3d;

                if (fix.TvProfile.OverrideScanlineSync3d >= 0 && fix.TvProfile.OverrideScanlineSync3d < comboBox_TvOverrideScanlineSync3dFixProfile.Items.Count)
                {
                    comboBox_TvOverrideScanlineSync3dFixProfile.SelectedIndex = fix.TvProfile.OverrideScanlineSync3d;
                }
                if (fix.TvProfile.ScanlineMode3d >= 0 && fix.TvProfile.ScanlineMode3d < comboBox_TvScanlineMode3dFixProfile.Items.Count)
                {
                    comboBox_TvScanlineMode3dFixProfile.SelectedIndex = fix.TvProfile.ScanlineMode3d;
                }
                comboBox_TvScanlineIndex3dFixProfile.Text = fix.TvProfile.ScanlineIndex3d;

                // The TV desktop resolutions close the per-display loading.
                if (fix.TvProfile.OverrideDesktopRes2d >= 0 && fix.TvProfile.OverrideDesktopRes2d < comboBox_TvDesktopResolution2dFixProfile.Items.Count)
                {
                    comboBox_TvDesktopResolution2dFixProfile.SelectedIndex = fix.TvProfile.OverrideDesktopRes2d;
                }
                comboBox_TvDesktopWidth2dFixProfile.Text = fix.TvProfile.DesktopWidth2d.ToString();
                comboBox_TvDesktopHeight2dFixProfile.Text = fix.TvProfile.DesktopHeight2d.ToString();
                comboBox_TvDesktopRefreshRate2dFixProfile.Text = fix.TvProfile.DesktopRefreshRate2d.ToString();

                if (fix.TvProfile.OverrideDesktopRes3d >= 0 && fix.TvProfile.OverrideDesktopRes3d < comboBox_TvDesktopResolution3dFixProfile.Items.Count)
                {
                    comboBox_TvDesktopResolution3dFixProfile.SelectedIndex = fix.TvProfile.OverrideDesktopRes3d;
                }
                comboBox_TvDesktopWidth3dFixProfile.Text = fix.TvProfile.DesktopWidth3d.ToString();
                comboBox_TvDesktopHeight3dFixProfile.Text = fix.TvProfile.DesktopHeight3d.ToString();
                comboBox_TvDesktopRefreshRate3dFixProfile.Text = fix.TvProfile.DesktopRefreshRate3d.ToString();


                // Only the installation tab is collapsed in edit mode. TabHotkeys keeps its
                // current visibility, unlike in the new-profile branch.
                TabInstallation.Visibility = Visibility.Collapsed;
                TabEditProfile.Visibility = Visibility.Visible;

                // The header and the save button follow the "EditProfile" and "SaveChanges"
                // resource keys dynamically, replacing the new-profile captions if those were set
                // earlier.
                TabEditProfile.SetResourceReference(HeaderedContentControl.HeaderProperty, "EditProfile");

                buttonSaveProfileChanges.SetResourceReference(ContentControl.ContentProperty, "SaveChanges");
            }

            // The handler is reattached whichever branch ran, including when tabView matched
            // neither. Because it was removed once at the start, a handler that was subscribed
            // once before the call is still subscribed once afterwards.
            comboBox_GameEngine.SelectionChanged += comboBox_GameEngine_SelectionChanged;
        }
    }
}
