/*
 * Keeps the custom window frame and the settings tabs in step with the machine and the selected
 * game. It covers window placement, the title bar, resize handles and maximize handling, and it
 * fills the NVIDIA, application and About tabs. It also handles the game list filter, selection,
 * and fix install or uninstall. The current item of collectionView is the shared point most
 * handlers read, and the flags set on visionHelper decide how a fix download runs.
 * compactGuiEnabled changes both the size used to clamp the window and what happens before
 * maximizing. setTabApplicationSettings ends by calling enableDisableRtssOptions.
 */
namespace FixManager
{
    using IniParser.Model;
    using System;
    using System.Windows.Threading;
    using IniParser;
    using System.IO;
    using System.IO.Compression;
    using System.Windows.Input;
    using Microsoft.Win32;
    using System.Windows;
    using System.Windows.Forms;
    using System.Linq;
    using System.Windows.Controls;
    using System.Security;
    using System.Management;
    using System.Windows.Interop;
    using System.Security.Cryptography;
    using System.Windows.Controls.Primitives;
    using System.Data.SqlClient;
    using MySql.Data.MySqlClient;

    using FixManager.Model;
    using FixManager.Update;
    using FixManager.Helpers;
    
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Clamps the window back inside the virtual screen, the bounding box of all monitors. Each
        /// axis is checked on its own, and a coordinate is written only when it falls outside. A
        /// window that already fits is left untouched, even when saved settings values were used
        /// for the check.
        /// </summary>
        public void moveIntoView(bool useSettingsValues)
        {
            try
            {
                double windowLeftCorner, windowTopCorner, windowWidth, windowHeight;

                // True checks the geometry saved in settings; false checks the window's current
                // geometry.
                if (useSettingsValues)
                {
                    windowLeftCorner = Properties.Settings.Default.WindowLeft;
                    windowTopCorner = Properties.Settings.Default.WindowTop;
                    windowWidth = Properties.Settings.Default.WindowWidth;
                    windowHeight = Properties.Settings.Default.WindowHeight;
                }
                else
                {
                    windowLeftCorner = Left;
                    windowTopCorner = Top;
                    windowWidth = Width;
                    windowHeight = Height;
                }

                // In compact mode the maximum size stands in for the window size, so the clamp
                // allows for the largest footprint the compact window can have.
                if (compactGuiEnabled)
                {
                    windowWidth = myWindow.MaxWidth;
                    windowHeight = myWindow.MaxHeight;
                }

                // Right and bottom edges come from the virtual size minus the absolute offset. For
                // example, VirtualScreenLeft -1920 with VirtualScreenWidth 3840 gives a right edge
                // of 1920.
                double virtualScreenRight = SystemParameters.VirtualScreenWidth - Math.Abs(SystemParameters.VirtualScreenLeft);
                double virtualScreenBottom = SystemParameters.VirtualScreenHeight - Math.Abs(SystemParameters.VirtualScreenTop);

                // Diagnostic output only; it has no effect on placement.
                Console.WriteLine("VirtualScreenLeft :" + SystemParameters.VirtualScreenLeft.ToString());
                Console.WriteLine("VirtualScreenRight :" + virtualScreenRight.ToString());
                Console.WriteLine("VirtualScreenTop: " + SystemParameters.VirtualScreenTop.ToString());
                Console.WriteLine("VirtualScreenBottom: " + virtualScreenBottom.ToString());

                Console.WriteLine("WindowLeftCorner: " + windowLeftCorner.ToString());
                Console.WriteLine("WindowRightCorner: " + (windowLeftCorner + windowWidth).ToString());
                Console.WriteLine("WindowTopCorner: " + windowTopCorner.ToString());
                Console.WriteLine("WindowBottomCorner: " + (windowTopCorner + windowHeight).ToString());
                Console.WriteLine("WindowWidth: " + windowWidth.ToString());
                Console.WriteLine("windowHeight: " + windowHeight.ToString());

                // Left overflow wins over right overflow. With left 1500, width 800 and right edge
                // 1920, the window ends at 2300 and is moved to 1920 - 800 = 1120.
                if (windowLeftCorner < SystemParameters.VirtualScreenLeft) //left
                {
                    myWindow.Left = SystemParameters.VirtualScreenLeft;
                }
                else if (windowLeftCorner + windowWidth > virtualScreenRight) //right
                {
                    Console.WriteLine("virtualScreenRight: " + virtualScreenRight.ToString());
                    Console.WriteLine("windowWidth: " + windowWidth.ToString());
                    double result = virtualScreenRight - windowWidth;
                    Console.WriteLine("result: " + result.ToString());
                    Console.WriteLine("overlapping with right corner");
                    myWindow.Left = result;
                }

                // Top overflow pins the window to the virtual top; bottom overflow moves it up by
                // exactly the overhang.
                if (windowTopCorner < SystemParameters.VirtualScreenTop) //top
                {
                    myWindow.Top = SystemParameters.VirtualScreenTop;
                }
                else if (windowTopCorner + windowHeight > virtualScreenBottom) //bottom
                {
                    double result = virtualScreenBottom - windowHeight;
                    // The window is moved up only if that keeps its top on screen. With bottom
                    // 768, height 900 and top 0, the result is -132, so the else branch runs.
                    if (result >= SystemParameters.VirtualScreenTop)
                    {
                        myWindow.Top = result;
                    }
                    else
                    {
                        // When the window is taller than the virtual screen, it is pinned to the
                        // top and shrunk to a fixed 1080 by 600 so it can fit.
                        myWindow.Top = SystemParameters.VirtualScreenTop;
                        myWindow.Width = 1080;
                        myWindow.Height = 600;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, leaving the window wherever it was.
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// Enables or disables the NVIDIA settings panel and shows or hides its management border.
        /// Hidden, not Collapsed, keeps the border's layout space when it is off.
        /// </summary>
        public void enableDisableNvidia3DGroups(bool state)
        {
            WrapPanel_NvidiaSettings.IsEnabled = state;

            if (state)
            {
                Border_ManageNvidiaSettings.Visibility = Visibility.Visible;
            }
            else
            {
                Border_ManageNvidiaSettings.Visibility = Visibility.Hidden;
            }
        }
        
        /// <summary>
        /// Sets the state of the RTSS-related controls from two checks: whether the RTSS executable
        /// exists, and whether its scanline sync feature is supported.
        /// </summary>
        public void enableDisableRtssOptions()
        {
            if (File.Exists(FixManager.Helpers.Rtss.RtssExePath))
            {
                Grid_Error_RivaTuner_DisplayProfile_7.Visibility = Visibility.Collapsed;
                StackPanel_RTSS_Settings.IsEnabled = true;
                button_StartRTSS.IsEnabled = true;

                Grid_Error_RivaTuner.Visibility = Visibility.Collapsed;

                Grid_MonitorFramerateLimit2d.IsEnabled = true;
                Grid_MonitorFramerateLimit3d.IsEnabled = true;
                Grid_ProjectorFramerateLimit2d.IsEnabled = true;
                Grid_ProjectorFramerateLimit3d.IsEnabled = true;
                Grid_TvFramerateLimit2d.IsEnabled = true;
                Grid_TvFramerateLimit3d.IsEnabled = true;
                Grid_VrFramerateLimit.IsEnabled = true;

                // Scanline sync support decides whether the six scanline grids are enabled. When
                // they are, the six matching display-profile error overlays are hidden.
                if (FixManager.Helpers.Rtss.IsRtssScanlineSyncSupported())
                {
                    Grid_MonitorScanlineSync2d.IsEnabled = true;
                    Grid_MonitorScanlineSync3d.IsEnabled = true;
                    Grid_ProjectorScanlineSync2d.IsEnabled = true;
                    Grid_ProjectorScanlineSync3d.IsEnabled = true;
                    Grid_TvScanlineSync2d.IsEnabled = true;
                    Grid_TvScanlineSync3d.IsEnabled = true;

                    Grid_Error_RivaTuner_DisplayProfile_1.Visibility = Visibility.Collapsed;
                    Grid_Error_RivaTuner_DisplayProfile_2.Visibility = Visibility.Collapsed;
                    Grid_Error_RivaTuner_DisplayProfile_3.Visibility = Visibility.Collapsed;
                    Grid_Error_RivaTuner_DisplayProfile_4.Visibility = Visibility.Collapsed;
                    Grid_Error_RivaTuner_DisplayProfile_5.Visibility = Visibility.Collapsed;
                    Grid_Error_RivaTuner_DisplayProfile_6.Visibility = Visibility.Collapsed;
                }
                else
                {
                    Grid_MonitorScanlineSync2d.IsEnabled = false;
                    Grid_MonitorScanlineSync3d.IsEnabled = false;
                    Grid_ProjectorScanlineSync2d.IsEnabled = false;
                    Grid_ProjectorScanlineSync3d.IsEnabled = false;
                    Grid_TvScanlineSync2d.IsEnabled = false;
                    Grid_TvScanlineSync3d.IsEnabled = false;

                    // When scanline sync is unsupported, the same six labels switch to the
                    // not-supported resource text instead of being hidden.
                    label_RivaTunerNotDetected_1.SetResourceReference(ContentProperty, "RtssScanlineSyncNotSupportedError");
                    label_RivaTunerNotDetected_2.SetResourceReference(ContentProperty, "RtssScanlineSyncNotSupportedError");
                    label_RivaTunerNotDetected_3.SetResourceReference(ContentProperty, "RtssScanlineSyncNotSupportedError");
                    label_RivaTunerNotDetected_4.SetResourceReference(ContentProperty, "RtssScanlineSyncNotSupportedError");
                    label_RivaTunerNotDetected_5.SetResourceReference(ContentProperty, "RtssScanlineSyncNotSupportedError");
                    label_RivaTunerNotDetected_6.SetResourceReference(ContentProperty, "RtssScanlineSyncNotSupportedError");
                }
            }
            else
            {
                // Without the RTSS executable, the RTSS panel and its start button are disabled.
                StackPanel_RTSS_Settings.IsEnabled = false;
                button_StartRTSS.IsEnabled = false;

                // A GeForce driver version below this fixed threshold also disables all seven
                // framerate-limit grids. Otherwise those grids keep their current enabled state,
                // and only the profile-7 error is hidden.
                if (NvApi.GetGeforceDriverVersion() < 44187)
                {
                    Grid_MonitorFramerateLimit2d.IsEnabled = false;
                    Grid_MonitorFramerateLimit3d.IsEnabled = false;
                    Grid_ProjectorFramerateLimit2d.IsEnabled = false;
                    Grid_ProjectorFramerateLimit3d.IsEnabled = false;
                    Grid_TvFramerateLimit2d.IsEnabled = false;
                    Grid_TvFramerateLimit3d.IsEnabled = false;
                    Grid_VrFramerateLimit.IsEnabled = false;
                }
                else
                {
                    Grid_Error_RivaTuner_DisplayProfile_7.Visibility = Visibility.Collapsed;
                }

                // Scanline sync needs RTSS, so it is disabled in every case where the executable
                // is missing.
                Grid_MonitorScanlineSync2d.IsEnabled = false;
                Grid_MonitorScanlineSync3d.IsEnabled = false;
                Grid_ProjectorScanlineSync2d.IsEnabled = false;
                Grid_ProjectorScanlineSync3d.IsEnabled = false;
                Grid_TvScanlineSync2d.IsEnabled = false;
                Grid_TvScanlineSync3d.IsEnabled = false;
            }
        }

        /// <summary>
        /// Turns the Profile Inspector settings panel and its start button on or off together.
        /// </summary>
        public void enableDisableProfileInspectorGroup(bool state)
        {
            StackPanel_NvidiaInspectorSettings.IsEnabled = state;
            button_StartProfileInspector.IsEnabled = state;
        }

        /// <summary>
        /// Fills the NVIDIA tab from the current stereo 3D state. As async void, the method returns
        /// to its caller at the first await, so callers cannot wait for the controls to be updated.
        /// </summary>
        public async void setTabNvidiaSettings(bool checkForOverlay = false)
        {
            // The stereo state is refreshed first so every branch below reads the same fresh
            // flags.
            await ProgramSettings.Stereo3dState.RefreshAsync();
            
            // Branches are tried in order and only the first match applies. A state that matches
            // none of them leaves the visibility and enabled flags as they were.
            if (ProgramSettings.Stereo3dState.StereoEnabled)
            {
                Grid_NvidaNotDetected.Visibility = Visibility.Collapsed;
                Grid_DriverNotDetected.Visibility = Visibility.Hidden;
                enableDisableNvidia3DGroups(true);
            }
            else if ((!ProgramSettings.Stereo3dState.StereoEnabled ||
                     ProgramSettings.Stereo3dState.HasWarning(StereoWarning.StereoSetupNotCompleted)) && ProgramSettings.Stereo3dState.Errors.Count == 0)
            {
                // Reached when stereo is off but no errors are reported. That case is treated like
                // enabled so the settings stay editable.
                Grid_NvidaNotDetected.Visibility = Visibility.Collapsed;
                Grid_DriverNotDetected.Visibility = Visibility.Hidden;
                enableDisableNvidia3DGroups(true);
            }
            else if (ProgramSettings.Stereo3dState.HasError(StereoError.StereoDriverNotInstalled) ||
                     ProgramSettings.Stereo3dState.HasError(StereoError.StereoControllerDriverNotInstalled))
            {
                // For driver-missing errors, a direct check for the installed 3D Vision driver
                // decides whether the groups are still usable.
                bool installed3dVisionDriver = DriverUpdate.Is3dVisionDriverInstalled();
                if (!installed3dVisionDriver)
                {
                    Grid_NvidaNotDetected.Visibility = Visibility.Visible;
                    enableDisableNvidia3DGroups(false);
                }
                else
                {
                    Grid_NvidaNotDetected.Visibility = Visibility.Collapsed;
                    enableDisableNvidia3DGroups(true);
                }

                Grid_DriverNotDetected.Visibility = Visibility.Collapsed;
            }
            else if (ProgramSettings.Stereo3dState.HasError(StereoError.GraphicsCardNotSupported))
            {
                // An unsupported graphics card shows both notices and also disables the 3D toggle,
                // the play button and the Profile Inspector group.
                Grid_NvidaNotDetected.Visibility = Visibility.Visible;
                Grid_DriverNotDetected.Visibility = Visibility.Visible;
                toggleButton_EnableNvidia3D.IsEnabled = false;
                button_Play3D.IsEnabled = false;
                enableDisableNvidia3DGroups(false);
                enableDisableProfileInspectorGroup(false);
            }

            StereoHelper.GetRequestedStereo3DKeysFromRegistry();
            // A configured global profile whose file no longer exists clears both the path box and
            // its checkbox, so the option is never left on without a file. The 3D profile below
            // follows the same rule.
            if (File.Exists(filePathProfile2D))
            {
                textBox_Global2dProfilePath.Text = filePathProfile2D;
            }
            else
            {
                textBox_Global2dProfilePath.Text = "";
                checkBox_Global2dProfile.IsChecked = false;
            }

            if (File.Exists(filePathProfile3D))
            {
                textBox_Global3dProfilePath.Text = filePathProfile3D;
            }
            else
            {
                textBox_Global3dProfilePath.Text = "";
                checkBox_Global3dProfile.IsChecked = false;
            }

            // The overlay check is awaited only on request, so callers can skip that query.
            if (checkForOverlay)
            {
                checkBox_Nvidia3dDriverOverlay.IsChecked = await visionHelper.isNvidia3dDriverOverlayEnabledAsync();
            }
        }

        /// <summary>
        /// Fills the application settings tab from saved settings and detected state, then updates
        /// the RTSS controls and the cache button.
        /// </summary>
        public async void setTabApplicationSettings()
        {
            ProgramSettings.EnableSteamOverlay = visionHelper.getSteamDllEnabledState();

            Grid_ThirdPartySettings.Visibility = Visibility.Collapsed;
            // The Steam overlay state is a string. Only "true" and "false" are taken as real
            // answers. Any other value locks the checkbox in the checked state and shows the
            // Steam-not-detected label.
            if (ProgramSettings.EnableSteamOverlay == "true")
            {
                checkBox_EnableSteamOverlay.IsChecked = true;
                label_SteamNotDetected.Visibility = Visibility.Collapsed;
            }
            else if (ProgramSettings.EnableSteamOverlay == "false")
            {
                checkBox_EnableSteamOverlay.IsChecked = false;
                label_SteamNotDetected.Visibility = Visibility.Collapsed;
            }
            else
            {
                checkBox_EnableSteamOverlay.IsChecked = true;
                checkBox_EnableSteamOverlay.IsEnabled = false;
                label_SteamNotDetected.Visibility = Visibility.Visible;
            }

            // With nothing selected in a list, the buttons that act on a selection are disabled so
            // they cannot run against index -1.
            if (ListBox_SearchPaths.SelectedIndex == -1)
            {
                button_EditSearchPath.IsEnabled = false;
                button_RemoveSearchPath.IsEnabled = false;
            }

            if (ListBox_Processes.SelectedIndex == -1)
            {
                button_AddProcess.IsEnabled = false;
                button_EditProcess.IsEnabled = false;
                button_RemoveProcess.IsEnabled = false;
            }

            if (Properties.Settings.Default.AutoUpdate)
            {
                checkBox_AutoUpdates.IsChecked = true;
            }
            else
            {
                checkBox_AutoUpdates.IsChecked = false;
            }

            textBox_searchDepth.Text = Properties.Settings.Default.SearchDepth.ToString();
            // The box is checked only when the process render mode is Default; any other mode,
            // such as software-only, leaves it unchecked.
            checkBox_UseHwAcceleration.IsChecked = System.Windows.Media.RenderOptions.ProcessRenderMode == RenderMode.Default;

            if (Properties.Settings.Default.UseGlobalStereoRefreshRate)
            {
                checkBox_GlobalStereoRefreshRate.IsChecked = true;
                checkBox_ProfileStereoRefreshRate.IsChecked = false;
            }
            else
            {
                checkBox_GlobalStereoRefreshRate.IsChecked = false;
                checkBox_ProfileStereoRefreshRate.IsChecked = true;
            }

            // The list is rebuilt from settings on every call, so clearing it first keeps entries
            // from being duplicated.
            ListBox_SearchPaths.Items.Clear();
            foreach (string path in Properties.Settings.Default.SearchPaths)
            {
                ListBoxItem searchPathItem = new ListBoxItem();
                try
                {
                    // A shortened path is shown while the tooltip keeps the full path. If
                    // shortening throws, the full path is shown instead.
                    searchPathItem.Content = shortenPath(path);
                }
                catch
                {
                    searchPathItem.Content = path;
                }
                searchPathItem.ToolTip = path;
                ListBox_SearchPaths.Items.Add(searchPathItem);
            }

            // The RTSS controls depend on file presence, so they are recomputed each time this tab
            // is set up.
            enableDisableRtssOptions();

            // The clear-cache button is enabled only when at least one source files folder exists.
            button_ClearAllDownloadCache.IsEnabled = await visionHelper.doesAnySourceFilesFolderExistAsync();
        }

        /// <summary>
        /// Shows the admin controls only when the Windows user name equals one of three fixed
        /// names; every other account gets them collapsed.
        /// </summary>
        public void initializeAdminControls()
        {
            if (Environment.UserName == "Jon Sample" || Environment.UserName == "jsamp" || Environment.UserName == "Eva Example")
            {
                StackPanel_AdminControls.Visibility = Visibility.Visible;
            }
            else
            {
                StackPanel_AdminControls.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Resets the update status display on the About tab and fills in the program and profile
        /// versions.
        /// </summary>
        public void initializeTabAbout()
        {
            label_UpdateSuccess.Visibility = Visibility.Collapsed;
            label_UpdateError.Visibility = Visibility.Collapsed;
            ProgressBar_DownloadUpdate.Visibility = Visibility.Collapsed;

            // Any commas in the version text are replaced by dots, so "1,2,3" is shown as "1.2.3".
            label_ProgramVersion_Number.Content = programVersion.ToString().Replace(",", ".");

            String versionFilePath = Path.Combine(myWindow.visionHelper.fixesRootPath, "version.ini");
            if (File.Exists(versionFilePath))
            {
                IniData data = (new FileIniDataParser()).ReadFile(versionFilePath);
                // The profiles version label is set only when version.ini exists and has a
                // VersionInfo section. Otherwise the label keeps its previous content.
                if (data["VersionInfo"] != null)
                {
                    label_FixProfiles_Version.Content = data["VersionInfo"]["profilesVersion"];
                }
            }
        }

        /// <summary>
        /// Puts the installation area into its empty state: the edit tab and the content panes are
        /// hidden. The resource message is shown only while one of the first three tabs (indices 0
        /// to 2) is selected.
        /// </summary>
        private void showMessageInTabInstallation(string resourceKey)
        {
            TabEditProfile.Visibility = Visibility.Collapsed;
            if (tabControl.SelectedIndex < 3)
            {
                NoGamesFound.SetResourceReference(ContentProperty, resourceKey);
                NoGamesFound.Visibility = Visibility.Visible;
            }
            Border_FixHeader.Visibility = Visibility.Hidden;
            ScrollViewer_PlayTab.Visibility = Visibility.Hidden;
            ScrollViewer_EditProfile.Visibility = Visibility.Hidden;
            Grid_Hotkeys.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Reverses the pane changes of showMessageInTabInstallation, but leaves TabEditProfile
        /// collapsed.
        /// </summary>
        private void hideMessageInTabInstallation()
        {
            NoGamesFound.Visibility = Visibility.Hidden;
            Border_FixHeader.Visibility = Visibility.Visible;
            ScrollViewer_PlayTab.Visibility = Visibility.Visible;
            ScrollViewer_EditProfile.Visibility = Visibility.Visible;
            Grid_Hotkeys.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Works as a toggle on the current game. An installed fix is uninstalled; otherwise the
        /// install path depends on whether the profile has download URLs.
        /// </summary>
        private void buttonFix_Click(object sender, RoutedEventArgs e)
        {
            FixProfile game = (FixProfile)collectionView.CurrentItem;
            if (game.FixInstalled == true)
            {
                visionHelper.showBackupDialog = true;
                visionHelper.uninstallFix(game);
            }
            else /*install fix*/
            {
                if (game.DownloadUrls.Count > 0) //3dfix: install from source
                {
                    // A profile with Allow3dFixInstallation at 0 asks for confirmation first. Only
                    // an explicit No aborts; a null dialog result lets the install go on.
                    if (game.Allow3dFixInstallation == 0 && game.GameInstalled == true)
                    {
                        CustomDialog warning = new CustomDialog((string)FindResource("FixInstallWarning"), DialogButtons.YesNo, 404, 216);
                        bool? dialogResult = warning.ShowDialog();
                        if (dialogResult == false) return;
                    }
                    try
                    {
                        // These flags set up the shared helper state that downloadFix runs with.
                        // Alternative download URLs force a fresh download, and the installed
                        // state of the game decides whether installation follows the download.
                        visionHelper.continueWithFixInstall = game.GameInstalled;
                        visionHelper.startGameAfterDownload = false;
                        visionHelper.forceFixDownload = (game.AltDownloadUrls.Count > 0);
                        visionHelper.showBackupDialog = true;
                        visionHelper.show3dMigotoUpdateDialog = true;
                        visionHelper.continueWithNextFixDownload = false;
                        visionHelper.downloadFix(game);
                    }
                    catch (Exception ex)
                    {
                        // On failure the error label is shown, the progress indicators are hidden
                        // and both fix buttons are re-enabled so the user can retry.
                        label_Error.Visibility = Visibility.Visible;
                        label_Error.SetResourceReference(ContentProperty, "DownloadFailed");
                        ProgressBar_Download.Visibility = Visibility.Hidden;
                        ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
                        StackPanel_DownloadIni.Visibility = Visibility.Collapsed;
                        buttonFix.IsEnabled = true;
                        btnUpdateFix.IsEnabled = true;
                        VisionHelper.LogError(ex);
                    }
                }
                else if (game.GameInstalled == true && game.DownloadUrls.Count == 0) /*wrapper: install from local folder without ini*/
                {
                    // A wrapper install without download URLs runs only when the game is
                    // installed, and it asks for the same confirmation when installation is not
                    // allowed.
                    if (game.Allow3dFixInstallation == 0)
                    {
                        CustomDialog warning = new CustomDialog((string)FindResource("WrapperInstallWarning"), DialogButtons.YesNo, 404, 216);
                        bool? dialogResult = warning.ShowDialog();
                        if (dialogResult == false) return;
                    }

                    FileArchitecture appFileArchitecture = visionHelper.getFileArchitecture(game.GameLauncherPath);
                    // A wrapper is chosen automatically only when the launcher is a known 32-bit
                    // or 64-bit file and the render API is known.
                    if ((appFileArchitecture == FileArchitecture.x32 || appFileArchitecture == FileArchitecture.x64) && game.RenderApi != RenderApi.Unknown) //usual wrapper install
                    {
                        string fixWrapper = visionHelper.getCorrectWrapperName(game.RenderApi, appFileArchitecture);
                        visionHelper.installFix(game, fixWrapper);
                        visionHelper.InstallGeo11(game);
                    }
                    else //let the user choose the wrapper
                    {
                        // Otherwise the user picks a wrapper, and the dialog's DetailedResult is
                        // passed on as the wrapper name.
                        CustomDialog wrapperChoice = new CustomDialog((string)FindResource("WrapperChoice"), DialogButtons.WrapperChoice, 404, 216);
                        bool? dialogResult = wrapperChoice.ShowDialog();
                        // Installation goes ahead only when the dialog returns true.
                        if (dialogResult.Value)
                        {
                            visionHelper.installFix(game, wrapperChoice.DetailedResult);
                            visionHelper.InstallGeo11(game);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Re-applies the game list filter and keeps a current profile loaded into the detail view.
        /// </summary>
        private void comboBox_Filter_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events can fire while the window is still being built, so nothing runs
            // before it has loaded.
            if (myWindow.IsLoaded)
            {
                collectionView.Refresh();
                // A filter can drop the selected game from the view; moving to the first item
                // keeps a profile selected when any remain.
                if (ListBox_Games.SelectedItem == null) //always select first item
                {
                    collectionView.MoveCurrentToFirst();
                }

                // An empty filtered list leaves the current item null, so the profile data and
                // scroll steps are skipped.
                if (collectionView.CurrentItem != null)
                {
                    visionHelper.setFixProfileData((FixProfile)collectionView.CurrentItem);
                    ListBox_Games.ScrollIntoView(ListBox_Games.SelectedItem);
                }

                setGuiState();
            }
        }

        /// <summary>
        /// Index 0 is the compact view and index 1 is the detailed view; any other index changes
        /// nothing.
        /// </summary>
        private void comboBox_FixProfileView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (comboBox_FixProfileView.SelectedIndex == 0)
            {
                SetEditProfileViewMode(false);
            }
            else if (comboBox_FixProfileView.SelectedIndex == 1)
            {
                SetEditProfileViewMode(true);
            }
        }

        /// <summary>
        /// Gives every advanced profile-editing row one shared visibility. Collapsed, the default,
        /// removes those rows from the layout rather than leaving gaps.
        /// </summary>
        private void SetEditProfileViewMode(bool detailedMode)
        {
            Visibility visibility = Visibility.Collapsed;

            if(detailedMode)
            {
                visibility = Visibility.Visible;
            }

            DockPanel_FixState.Visibility = visibility;
            DockPanel_HelixPostUpdated.Visibility = visibility;

            groupBox_DownloadAlternative3dFix.Visibility = visibility;

            DockPanel_AllowFixInstallation.Visibility = visibility;
            DockPanel_Allow3dMigotoUpdate.Visibility = visibility;

            DockPanel_ToolExe.Visibility = visibility;
            DockPanel_ModifyExe.Visibility = visibility;
            comboBox_GameStartMethods.Visibility = visibility;
            comboBox_RunGameAsAdmin.Visibility = visibility;
            groupBox_GameConfigSettings.Visibility = visibility;
            DockPanel_AllowPostUpdate.Visibility = visibility;
            DockPanel_DepthHackProfile.Visibility = visibility;

            DockPanel_StereoRefreshRateOverride.Visibility = visibility;
            DockPanel_FullscreenOptimizationsProfile.Visibility = visibility;
            DockPanel_DisableFixIn2DMode.Visibility = visibility;
            DockPanel_ProductPageUrl.Visibility = visibility;
            groupBox_DriverSettings.Visibility = visibility;
            groupBox_MonitorFixProfile.Visibility = visibility;
            groupBox_ProjectorFixProfile.Visibility = visibility;
            groupBox_TvFixProfile.Visibility = visibility;
            DockPanel_EpicAppId.Visibility = visibility;
        }

        /// <summary>
        /// Loads the newly selected game and routes to the right tab.
        /// </summary>
        private void ListBox_Games_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                Console.WriteLine("ListBox_Games_SelectionChanged");

                // The display profile is detected again before the game data is loaded.
                DisplayProfiles.AutoDetectProfile(PlayMode.None);
                FixProfile game = (FixProfile)collectionView.CurrentItem;
                visionHelper.setFixProfileData(game);
                // Index 0 refreshes the installation tab; indices 1, 3, 4 and 5 switch to tab 0;
                // every other index refreshes the hotkeys.
                if (ListBox_Games.SelectedIndex != -1)
                {
                    if (tabControl.SelectedIndex == 0)
                    {
                        setTabInstallation();
                    }
                    else if (tabControl.SelectedIndex == 1 || tabControl.SelectedIndex == 3 || tabControl.SelectedIndex == 4 || tabControl.SelectedIndex == 5)
                    {
                        tabControl.SelectedIndex = 0;
                    }
                    else
                    {
                        setTabHotkeys();
                    }
                    // The cleaned title is remembered as the last chosen game in settings.
                    Properties.Settings.Default.LastGameChoice = game.CleanedGameTitle;
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        private void button_minimize_Click(object sender, RoutedEventArgs e)
        {
            myWindow.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Attaches or detaches the cursor and resize handlers on all eight edge and corner
        /// handles. Each call with true adds another subscription, so true and false calls need to
        /// alternate to avoid doubled handlers.
        /// </summary>
        public void enableResizeCursors(bool enable)
        {
            if (enable)
            {
                left.MouseEnter += DisplayResizeCursor;
                right.MouseEnter += DisplayResizeCursor;
                top.MouseEnter += DisplayResizeCursor;
                topLeft.MouseEnter += DisplayResizeCursor;
                topRight.MouseEnter += DisplayResizeCursor;
                bottom.MouseEnter += DisplayResizeCursor;
                bottomLeft.MouseEnter += DisplayResizeCursor;
                bottomRight.MouseEnter += DisplayResizeCursor;
                left.PreviewMouseDown += Resize;
                right.PreviewMouseDown += Resize;
                top.PreviewMouseDown += Resize;
                topLeft.PreviewMouseDown += Resize;
                topRight.PreviewMouseDown += Resize;
                bottom.PreviewMouseDown += Resize;
                bottomLeft.PreviewMouseDown += Resize;
                bottomRight.PreviewMouseDown += Resize;
            }
            else
            {
                left.MouseEnter -= DisplayResizeCursor;
                right.MouseEnter -= DisplayResizeCursor;
                top.MouseEnter -= DisplayResizeCursor;
                topLeft.MouseEnter -= DisplayResizeCursor;
                topRight.MouseEnter -= DisplayResizeCursor;
                bottom.MouseEnter -= DisplayResizeCursor;
                bottomLeft.MouseEnter -= DisplayResizeCursor;
                bottomRight.MouseEnter -= DisplayResizeCursor;
                left.PreviewMouseDown -= Resize;
                right.PreviewMouseDown -= Resize;
                top.PreviewMouseDown -= Resize;
                topLeft.PreviewMouseDown -= Resize;
                topRight.PreviewMouseDown -= Resize;
                bottom.PreviewMouseDown -= Resize;
                bottomLeft.PreviewMouseDown -= Resize;
                bottomRight.PreviewMouseDown -= Resize;
            }
        }

        /// <summary>
        /// Toggles between normal and maximized; a minimized state falls through and changes
        /// nothing.
        /// </summary>
        private void button_maximize_Click(object sender, RoutedEventArgs e)
        {
            switch (myWindow.WindowState)
            {
                case System.Windows.WindowState.Normal:
                    // Compact mode is left before maximizing so the full layout fills the screen.
                    if (compactGuiEnabled)
                    {
                        setNormalGuiSize(true);
                    }
                    myWindow.WindowState = System.Windows.WindowState.Maximized;
                    break;

                case System.Windows.WindowState.Maximized:
                    myWindow.WindowState = System.Windows.WindowState.Normal;
                    break;
            }
        }

        private void button_close_Click(object sender, RoutedEventArgs e)
        {
            myWindow.Close();
        }

        /// <summary>
        /// Lets the custom title bar move the window.
        /// </summary>
        private void TitleBar_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // DragMove requires the left mouse button to be down; the empty catch discards any
                // exception it throws.
                if (e.ChangedButton == MouseButton.Left)
                {
                    myWindow.DragMove();
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Updates the frame to match the window state: rounded title corners and wider resize
        /// handles when normal, square corners and thin handles when maximized.
        /// </summary>
        private void myWindow_StateChanged(object sender, EventArgs e)
        {
            switch (myWindow.WindowState)
            {
                case System.Windows.WindowState.Normal:
                    TitleBar.CornerRadius = new CornerRadius(5, 5, 0, 0);
                    // The normal handle size comes from the DoubleResizeHandleSize resource, so
                    // both handle directions share one value.
                    double doubleResizeHandle = (double)FindResource("DoubleResizeHandleSize");
                    ResizeHandlesLeft.Width = (double)FindResource("DoubleResizeHandleSize");
                    ResizeHandlesRight.Width = doubleResizeHandle;
                    ResizeHandleTop.Height = doubleResizeHandle;
                    ResizeHandleBottom.Height = doubleResizeHandle;
                    button_maximize.Visibility = Visibility.Visible;
                    button_windowed.Visibility = Visibility.Collapsed;
                    break;

                case System.Windows.WindowState.Maximized:
                    // A maximize from outside this window's own button also leaves compact mode
                    // first.
                    if (compactGuiEnabled)
                    {
                        setNormalGuiSize(true);
                    }
                    // The handler is detached while the state is set to Normal and back to
                    // Maximized, so those nested changes do not run this code again. It is
                    // reattached at the end of the branch.
                    StateChanged -= new EventHandler(myWindow_StateChanged);
                    myWindow.WindowState = System.Windows.WindowState.Normal;
                    myWindow.WindowState = System.Windows.WindowState.Maximized;
                    // Maximized handles shrink to a fixed 6 so they take little room at the screen
                    // edges.
                    ResizeHandlesLeft.Width = 6;
                    ResizeHandlesRight.Width = 6;
                    ResizeHandleTop.Height = 6;
                    ResizeHandleBottom.Height = 6;
                    TitleBar.CornerRadius = new CornerRadius(0, 0, 0, 0);
                    button_maximize.Visibility = Visibility.Collapsed;
                    button_windowed.Visibility = Visibility.Visible;
                    Activate();
                    StateChanged += new EventHandler(myWindow_StateChanged);
                    break;
            }
        }
    }
}
