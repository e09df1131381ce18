/*
 * Manages the main window's view state and the side effects of launching a game. It sets up the
 * stereo settings controls, switches between a fixed compact layout and a resizable normal layout,
 * builds the tray icon menu, fills combo boxes and shows fix-state icons and notes. The WMI
 * process start and stop handlers compare each reported executable name with lastStartedGame, so
 * setLastStartedGame must run before a launch for either handler to react. On start, the game
 * window is brought to the front. For DirectX 12 stereo profiles a stereo image viewer is also
 * opened and hidden. On stop, resolution, stereo, display type and driver settings are put back
 * toward 2D. Window size, position and state pass through persisted settings in
 * saveWindowSizeAndPosition and setWindowSettings, and compactGuiEnabled decides whether the size
 * is stored or applied.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FixManager.Helpers;
using FixManager.Model;
using FixManager.Properties;
using Path = System.IO.Path;

namespace FixManager
{
    public partial class MainWindow
    {
        #region GUI STUFF

        /// <summary>
        /// This only ever disables the quality grid and never turns it back on, so for any other
        /// image type the grid keeps whatever enabled state it already had.
        /// </summary>
        public void initializeSnapShotQualityGuiState()
        {
            // SelectedIndex is compared with the enum's integer value, so the combo box items must
            // be listed in the same order as the SnapShotType values.
            if (comboBox_StereoImageType.SelectedIndex == SnapShotType.InGameScreenshot.ToInt())
            {
                Grid_SnapShotQuality.IsEnabled = false;
            }
        }
        /// <summary>
        /// The 2D G-Sync option is unticked and locked unless the stored 2D monitor technology is
        /// G-Sync and that setting is enabled. If both hold, nothing is changed here.
        /// </summary>
        public void initializeGsyncModeGuiState()
        {
            if (Settings.Default.DrsMonitorTechnology2D != DRS_MONITOR_TECHNOLOGY_TYPE.DRS_GSYNC || Settings.Default.DrsMonitorTechnology2Denabled == false)
            {
                checkBox_GSyncMode2D.IsChecked = false;
                Grid_GSyncMode2D.IsEnabled = false;
            }
        }
        /// <summary>
        /// Each control gets its own entry from StereoHelper.RequestedStereo3dKeys as its
        /// DataContext, so bindings declared on the control resolve against that key object. The
        /// indexer throws if a name is absent, so every key listed here must already be in the
        /// dictionary.
        /// </summary>
        public void setDataContextForStereoSettingsGui()
        {
            comboBox_StereoImageType.DataContext = StereoHelper.RequestedStereo3dKeys["StereoImageType"];
            comboBox_StereoRefreshRate.DataContext = StereoHelper.RequestedStereo3dKeys["StereoRefreshRate"];
            checkBox_LaserSightEnabled.DataContext = StereoHelper.RequestedStereo3dKeys["LaserSightEnabled"];
            checkBox_StereoAdvancedHKConfig.DataContext = StereoHelper.RequestedStereo3dKeys["StereoAdvancedHKConfig"];
            // This checkbox shares the StereoRefreshRate entry with the refresh-rate combo box, so
            // both controls bind to the same object and see each other's changes.
            checkBox_StereoRefreshRate.DataContext = StereoHelper.RequestedStereo3dKeys["StereoRefreshRate"];
            checkBox_StereoEnabledOnGameLaunch.DataContext = StereoHelper.RequestedStereo3dKeys["StereoDefaultOn"];
            checkBox_StereoWindowedModeEnabled.DataContext = StereoHelper.RequestedStereo3dKeys["EnableWindowedMode"];
            slider_LaserSightTransparency.DataContext = StereoHelper.RequestedStereo3dKeys["LaserSightProperty"];
            comboBox_StereoCrosshair.DataContext = StereoHelper.RequestedStereo3dKeys["LaserSightIndex"];
            slider_StereoSeparation.DataContext = StereoHelper.RequestedStereo3dKeys["StereoSeparation"];
            slider_SnapShotQuality.DataContext = StereoHelper.RequestedStereo3dKeys["SnapShotQuality"];
            textBox_CycleFrustumAdjust.DataContext = StereoHelper.RequestedStereo3dKeys["CycleFrustumAdjust"];
            textBox_SaveStereoImage.DataContext = StereoHelper.RequestedStereo3dKeys["SaveStereoImage"];
            textBox_StereoConvergenceAdjustLess.DataContext = StereoHelper.RequestedStereo3dKeys["StereoConvergenceAdjustLess"];
            textBox_StereoConvergenceAdjustMore.DataContext = StereoHelper.RequestedStereo3dKeys["StereoConvergenceAdjustMore"];
            textBox_StereoSeparationAdjustLess.DataContext = StereoHelper.RequestedStereo3dKeys["StereoSeparationAdjustLess"];
            textBox_StereoSeparationAdjustMore.DataContext = StereoHelper.RequestedStereo3dKeys["StereoSeparationAdjustMore"];
            textBox_StereoToggle.DataContext = StereoHelper.RequestedStereo3dKeys["StereoToggle"];
            textBox_StereoToggleMode.DataContext = StereoHelper.RequestedStereo3dKeys["StereoToggleMode"];
            textBox_ToggleLaserSight.DataContext = StereoHelper.RequestedStereo3dKeys["ToggleLaserSight"];
            textBox_ToggleMemo.DataContext = StereoHelper.RequestedStereo3dKeys["ToggleMemo"];
            textBox_WriteConfig.DataContext = StereoHelper.RequestedStereo3dKeys["WriteConfig"];
        }
        /// <summary>
        /// Auto-detection is tried first, and a dialog can appear only when it fails and showDialog
        /// is true. Even then, VR never gets a dialog, and 2D or 3D gets one only if that mode has
        /// a display setting enabled. ActiveDisplayProfile is replaced only when the dialog returns
        /// true. Cancelling leaves the earlier profile in place.
        /// </summary>
        public void showProfileSelectionDialog(PlayMode mode, bool showDialog, DialogButtons profileDialogButtons)
        {
            CustomDialog profileDialog = new CustomDialog("-", profileDialogButtons, 404, 216);

            if (!DisplayProfiles.AutoDetectProfile(mode))
            {
                if (showDialog)
                {
                    // Example: Stereo3D with no 3D display setting enabled returns here without
                    // asking, and the active profile stays as it was.
                    if (mode == PlayMode.VR || (mode == PlayMode.Normal2D && !DisplayProfiles.IsAny2dDisplaySettingEnabled()) ||
                        (mode == PlayMode.Stereo3D && !DisplayProfiles.IsAny3dDisplaySettingEnabled()))
                    {
                        return;
                    }

                    if (profileDialog.ShowDialog() == true)
                    {
                        Settings.Default.ActiveDisplayProfile = profileDialog.DisplayProfileSelection;
                    }
                }
            }
        }
        /// <summary>
        /// The announcement is shown only while Show3DVisionAnnouncement is true. The dialog's
        /// result is ignored, so this method never changes that setting itself.
        /// </summary>
        public void show3DVisionAnnouncement()
        {
            CustomDialog special3dvisionAnnouncement = new CustomDialog("-", DialogButtons._3dVisionAnnouncement, 404, 216);
            if (Settings.Default.Show3DVisionAnnouncement)
            {
                special3dvisionAnnouncement.ShowDialog();
            }
        }

        /// <summary>
        /// Only the exact string "True" for ShowVrDialog shows the dialog. "true", any other value
        /// or a missing key skips it and returns false. When the dialog is shown, its result is
        /// returned as the don't-show-again flag.
        /// </summary>
        public bool showVRSplashScreen()
        {
            bool dontShowAgainClicked = false;
            bool showDialog = System.Configuration.ConfigurationManager.AppSettings["ShowVrDialog"] == "True" ? true : false;
            if (showDialog)
            {
                CustomDialog showVrThing = new CustomDialog((System.Windows.Documents.FlowDocument)TryFindResource("VrSplashDialog"), DialogButtons.GeneralVrInfo, 404, 216);
                dontShowAgainClicked = showVrThing.ShowDialog().Value;
            }
            return dontShowAgainClicked;
        }
        /// <summary>
        /// Switches to the fixed compact layout: tabs shrink to 108, side panels and profile
        /// management are hidden, the left column is locked at 250 and resize cursors are turned
        /// off. compactGuiEnabled is set and saved before setTabInstallation runs, so that tab is
        /// rebuilt for the compact state. On first start the rebuild is skipped. The stored window
        /// width and height are not touched, which lets setNormalGuiSize bring them back later.
        /// </summary>
        public void setCompactGuiSize(bool firstStart)
        {
            System.Console.WriteLine("setCompactGuiSize");

            TabInstallation.Width = 108;
            TabHotkeys.Width = 108;
            TabSettings.Width = 108;
            TabDrivers.Width = 108;
            TabAbout.Width = 108;

            compactGuiEnabled = true;
            Settings.Default.CompactGuiEnabled = compactGuiEnabled;

            StackPanel_VisitButtons.Visibility = Visibility.Collapsed;
            StackPanel_ManageFixFolder.Visibility = Visibility.Collapsed;
            StackPanel_Enable3D.Visibility = Visibility.Collapsed;
            if (!firstStart)
                setTabInstallation();
            // Equal minimum and maximum values pin the window at exactly 855 by 320. WindowState
            // is forced to Normal so that a maximized window drops out of that state and takes the
            // fixed size.
            myWindow.MinWidth = 855;
            myWindow.MinHeight = 320;
            myWindow.MaxWidth = 855;
            myWindow.MaxHeight = 320;
            WindowState = WindowState.Normal;
            Column_Left_Side.MinWidth = 250;
            Column_Left_Side.MaxWidth = 250;

            this.enableResizeCursors(false);

            System.Console.WriteLine("WindowWidth: " + Settings.Default.WindowWidth);
            System.Console.WriteLine("WindowHeight: " + Settings.Default.WindowHeight);

            button_CompactGui.SetResourceReference(ToolTipProperty, "SwitchToNormalGui");
            Grid_ProfileManagement.Visibility = Visibility.Collapsed;
            StackPanel_ListedGames.Visibility = Visibility.Collapsed;
        }
        /// <summary>
        /// This does nothing unless the compact layout is active, so a second call returns without
        /// changes. reloadInstallationTab controls whether the installation tab is rebuilt after
        /// the flag is cleared.
        /// </summary>
        public void setNormalGuiSize(bool reloadInstallationTab)
        {
            if (compactGuiEnabled)
            {
                compactGuiEnabled = false; //call this here so that this.TryFindResource works...
                if (reloadInstallationTab)
                    setTabInstallation();
                System.Console.WriteLine("setNormalGuiSize");
                // The SizeChanged handler is detached while the limits and the saved size are
                // applied and is attached again at the end, so these code-driven size changes
                // never reach myWindow_SizeChanged.
                this.SizeChanged -= new System.Windows.SizeChangedEventHandler(myWindow_SizeChanged);
                // The compact maximums must be lifted before the saved size is applied. Otherwise
                // WPF would clamp the restored width and height to 855 by 320.
                myWindow.MaxWidth = double.PositiveInfinity;
                myWindow.MaxHeight = double.PositiveInfinity;
                WindowState = savedWindowState;
                myWindow.Width = Settings.Default.WindowWidth;
                myWindow.Height = Settings.Default.WindowHeight;
                // The normal minimums are set after the saved size. If a stored size is smaller,
                // for example 900 wide, WPF's MinWidth constraint raises the shown width to 1120.
                myWindow.MinWidth = 1120;
                myWindow.MinHeight = 600;
                System.Console.WriteLine("savedWidth: " + savedWidth);
                System.Console.WriteLine("savedHeight: " + savedHeight);
                System.Console.WriteLine("Width: " + this.Width);
                System.Console.WriteLine("Height: " + this.Height);

                Column_Left_Side.MinWidth = 200;
                Column_Left_Side.MaxWidth = 300;

                TabInstallation.Width = 144;
                TabHotkeys.Width = 144;
                TabSettings.Width = 144;
                TabDrivers.Width = 144;
                TabAbout.Width = 144;

                StackPanel_VisitButtons.Visibility = Visibility.Visible;
                StackPanel_ManageFixFolder.Visibility = Visibility.Visible;
                StackPanel_Enable3D.Visibility = Visibility.Visible;

                button_CompactGui.SetResourceReference(ToolTipProperty, "SwitchToCompactGui");
                Grid_ProfileManagement.Visibility = Visibility.Visible;
                StackPanel_ListedGames.Visibility = Visibility.Visible;

                // The flag is saved only after all layout values are reset, so a persisted false
                // always matches a window already in normal layout.
                Settings.Default.CompactGuiEnabled = compactGuiEnabled;
                moveIntoView(false);
                this.enableResizeCursors(true);
                this.SizeChanged += new System.Windows.SizeChangedEventHandler(myWindow_SizeChanged);
            }

        }
        /// <summary>
        /// Creates the tray icon hidden, loading icon.ico from Images\Tray Icons under the current
        /// working directory, not the program folder. The context menu gets four items in this
        /// order: show, driver mod, enable 3D and close. Their texts come from resource lookups at
        /// creation time, and the driver mod item is visible only when UseGlobalDriverHack is set.
        /// </summary>
        public void initializeTrayIcon()
        {
            trayIcon = new System.Windows.Forms.NotifyIcon();
            trayIcon.Icon = new System.Drawing.Icon(Path.Combine(System.IO.Directory.GetCurrentDirectory(), @"Images\Tray Icons\icon.ico"));
            trayIcon.Visible = false;
            // Commas in the version become dots, so a programVersion that reads "1,2" gives the
            // tooltip "3D Fix Manager v1.2".
            trayIcon.Text = ("3D Fix Manager v" + programVersion).Replace(",", ".");
            trayIcon.MouseUp += new System.Windows.Forms.MouseEventHandler(notifyIcon_MouseUp);

            trayIcon.ContextMenuStrip = new System.Windows.Forms.ContextMenuStrip();

            System.Windows.Forms.ToolStripMenuItem menuItem_Show = new System.Windows.Forms.ToolStripMenuItem();
            menuItem_Show.Name = "Show";
            menuItem_Show.Text = (string)TryFindResource("Show");
            menuItem_Show.Click += new System.EventHandler(menuItemShow_Click);
            trayIcon.ContextMenuStrip.Items.Add(menuItem_Show);

            System.Windows.Forms.ToolStripMenuItem menuItem_DriverHack = new System.Windows.Forms.ToolStripMenuItem();
            menuItem_DriverHack.Name = "DriverMod";
            menuItem_DriverHack.Text = (string)TryFindResource("EnableDriverMod");
            menuItem_DriverHack.Click += new System.EventHandler(ApplyGeforceHackItem_Click);
            menuItem_DriverHack.Visible = Settings.Default.UseGlobalDriverHack;
            trayIcon.ContextMenuStrip.Items.Add(menuItem_DriverHack);

            System.Windows.Forms.ToolStripMenuItem menuItem_Enable3D = new System.Windows.Forms.ToolStripMenuItem();
            menuItem_Enable3D.Name = "3D";
            menuItem_Enable3D.Text = (string)TryFindResource("Enable3D");
            menuItem_Enable3D.Click += new System.EventHandler(Enable3dItem_Click);
            trayIcon.ContextMenuStrip.Items.Add(menuItem_Enable3D);

            System.Windows.Forms.ToolStripMenuItem menuItem_Close = new System.Windows.Forms.ToolStripMenuItem();
            menuItem_Close.Name = "Close";
            menuItem_Close.Text = (string)TryFindResource("Close");
            menuItem_Close.Click += new System.EventHandler(menuItemClose_Click);
            trayIcon.ContextMenuStrip.Items.Add(menuItem_Close);
        }
        /// <summary>
        /// Toggles the global driver hack in the direction opposite to the current Stereo3dState
        /// flag. A yes/no dialog is asked only while ShowDriverHackWarning is on; otherwise the
        /// answer counts as yes. In both branches the state is refreshed at the end and the toggle
        /// button is set from the refreshed flag, so it shows what actually happened rather than
        /// what was requested.
        /// </summary>
        void ApplyGeforceHackItem_Click(object sender, System.EventArgs e)
        {
            if (!ProgramSettings.Stereo3dState.GlobalDriverHackEnabled)
            {
                bool driverHackYesNo = true;
                if (Settings.Default.ShowDriverHackWarning)
                {
                    CustomDialog hackApplyDialog = new CustomDialog((string)TryFindResource("DriverHack3d"), DialogButtons.YesNo, 404, 216) { Width = 600, Height = 450 };
                    driverHackYesNo = hackApplyDialog.ShowDialog().Value;
                }
                if (driverHackYesNo)
                {
                    bool success = FixManager.Update.DriverUpdate.TryApplyGeforceDriverHackInWinDriverStore();
                    // If applying to the driver store fails, the user is offered the local
                    // fallback. Answering yes only clears UseGlobalDriverHack, and no is a plain
                    // no-op.
                    if (!success)
                    {
                        CustomDialog fallBackToInstallationModeDialog = new CustomDialog((string)TryFindResource("FallBackToLocalDriverHack"), DialogButtons.YesNo, 404, 216) { Width = 600, Height = 450 };
                        bool useLocalDriverProfile = fallBackToInstallationModeDialog.ShowDialog().Value;
                        if (useLocalDriverProfile)
                        {
                            // Only the setting changes here. The tray item's visibility was copied
                            // from this setting when the menu was built and is not updated by this
                            // method.
                            Settings.Default.UseGlobalDriverHack = false;
                        }
                    }
                }
            }
            else
            {
                bool driverRestoreYesNo = true;
                if (Settings.Default.ShowDriverHackWarning)
                {
                    CustomDialog hackRestoreDialog = new CustomDialog((string)TryFindResource("DriverRestore2d"), DialogButtons.YesNo, 404, 216) { Width = 600, Height = 450 };
                    driverRestoreYesNo = hackRestoreDialog.ShowDialog().Value;
                }
                if (driverRestoreYesNo)
                {
                    FixManager.Update.DriverUpdate.TryUndoGeforceDriverHackInWinDriverStore();
                }
            }

            ProgramSettings.Stereo3dState.Refresh();
            toggleButton_EnableGeforceDllHack.IsChecked = ProgramSettings.Stereo3dState.GlobalDriverHackEnabled;
        }
        /// <summary>
        /// Applies 3D in a fixed order: desktop resolution, stereo on/off toggle, display type,
        /// depth hack, IR output override, then the global driver profile. The async steps are
        /// awaited, so each one finishes before the next starts.
        /// </summary>
        async void Enable3dItem_Click(object sender, System.EventArgs e)
        {
            await StereoHelper.SetDektopResolutionAsync();
            await StereoHelper.ToggleStereoOnStateAsync();
            StereoHelper.Set3dDisplayType();
            StereoHelper.SetDepthHack();
            StereoHelper.OverrideIrOutputMode();
            await DriverSettingsHelper.InstallGlobalDriverProfileAsync();
        }
        /// <summary>
        /// The window is shown and set to normal before it is closed, and the tray icon is hidden
        /// so it does not stay in the notification area after exit.
        /// </summary>
        void menuItemClose_Click(object Sender, System.EventArgs e)
        {
            myWindow.Show();
            WindowState = System.Windows.WindowState.Normal;
            this.trayIcon.Visible = false;
            myWindow.Close();
        }
        /// <summary>
        /// Calls ShowWindow twice on the stored handle with two different show commands, then
        /// activates the window so it also takes keyboard focus.
        /// </summary>
        void menuItemShow_Click(object Sender, System.EventArgs e)
        {
            ShowWindow(globalWindowHandle, 5);
            ShowWindow(globalWindowHandle, 1);
            myWindow.Activate();
        }
        /// <summary>
        /// A left click restores the window the same way as the Show item. Other buttons are only
        /// logged, because the NotifyIcon opens its attached ContextMenuStrip on a right click by
        /// itself.
        /// </summary>
        void notifyIcon_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                ShowWindow(globalWindowHandle, 5);
                ShowWindow(globalWindowHandle, 1);
                myWindow.Activate();
            }
            else
            {
                System.Console.WriteLine("Right Click");
            }
        }
        /// <summary>
        /// Returns the position of the fix's game in the sorted installed-program list, or -1 if no
        /// cleaned name equals CleanedGameTitle ignoring case. The list is sorted the same way as
        /// in fillComboboxInstalledPrograms, so the index lines up with the combo box items as long
        /// as the installed list has not changed between the two calls.
        /// </summary>
        public int findInstalledGameInCombobox(FixManager.Model.FixProfile fixProfile)
        {

            List<string> programList = visionHelper.getInstalledPrograms();
            programList.Sort();
            for (int i = 0; i < programList.Count; i++)
            {
                if (string.Equals(VisionHelper.cleanStringForComparison(programList[i]), fixProfile.CleanedGameTitle, System.StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            return -1;
        }
        /// <summary>
        /// The items are cleared first so that repeated calls replace the list instead of appending
        /// duplicates. The list is sorted so that indexes from findInstalledGameInCombobox match.
        /// </summary>
        public void fillComboboxInstalledPrograms()
        {
            comboBox_InstalledPrograms.Items.Clear();
            List<string> programList = visionHelper.getInstalledPrograms();
            programList.Sort();
            foreach (string program in programList)
            {
                comboBox_InstalledPrograms.Items.Add(program);
            }

        }
        /// <summary>
        /// Entries that parse as integers are shown as literal text. Any other entry is treated as
        /// a resource key and bound with SetResourceReference, so its text follows a change of
        /// language dictionary. Items are appended without clearing. If selectedIndex is null the
        /// selection is left alone; an out-of-range index falls back to 0.
        /// </summary>
        public void fillComboBoxLanguageDependent(ComboBox comboBox, List<string> resourceKeyList, int? selectedIndex = null)
        {
            foreach (string resourceKey in resourceKeyList)
            {
                ComboBoxItem item = new ComboBoxItem();
                int number = 0;
                if (!int.TryParse(resourceKey, out number))
                {
                    item.SetResourceReference(ContentProperty, resourceKey);
                }
                else
                {
                    item.Content = resourceKey;
                }
                comboBox.Items.Add(item);
            }

            if (selectedIndex != null)
            {
                // Items.Count includes items already in the box before this call. Example: an
                // empty box, three keys and selectedIndex 5 selects index 0, while selectedIndex 2
                // selects the third item.
                if (selectedIndex >= 0 && selectedIndex < comboBox.Items.Count)
                {
                    comboBox.SelectedIndex = (int)selectedIndex;
                }
                else
                {
                    comboBox.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Uses the same selection rules as fillComboBoxLanguageDependent, but adds the strings as
        /// they are, with no resource lookup and no clearing of existing items.
        /// </summary>
        public void fillComboBoxSimple(ComboBox comboBox, List<string> itemList, int? selectedIndex = null)
        {
            foreach (string item in itemList)
            {
                comboBox.Items.Add(item);
            }

            if (selectedIndex != null)
            {
                if (selectedIndex >= 0 && selectedIndex < comboBox.Items.Count)
                {
                    comboBox.SelectedIndex = (int)selectedIndex;
                }
                else
                {
                    comboBox.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Gives up quietly if the process is null or reports no threads. A minimized main window
        /// is restored first and given focusChangeWaitTime milliseconds before SetForegroundWindow.
        /// An exception, such as reading Threads of a process that has already exited, is logged
        /// and not rethrown.
        /// </summary>
        async System.Threading.Tasks.Task BringProcessWindowToForegroundAsync(System.Diagnostics.Process gameProcess, int focusChangeWaitTime)
        {
            try
            {
                // Refresh drops cached process data, so Threads and MainWindowHandle are read
                // fresh. The null check after it is what actually ends the method for a null
                // process.
                gameProcess?.Refresh();
                if (gameProcess == null)
                    return;

                if (gameProcess?.Threads.Count == 0)
                    return;

                if (IsIconic(gameProcess.MainWindowHandle))
                {
                    System.Console.WriteLine(gameProcess.ProcessName + " is minimized! Restore Game window now!");
                    ShowWindowAsync(gameProcess.MainWindowHandle, 9); //restores the window if it is minimized!
                    await System.Threading.Tasks.Task.Delay(focusChangeWaitTime);
                }
                System.Console.WriteLine("Set + " + gameProcess.ProcessName + " to foreground!");
                SetForegroundWindow(gameProcess.MainWindowHandle); //Must be done to let snapshotmaker event trigger when pressing f12.
            }
            catch (System.Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }
        /// <summary>
        /// Runs the blocking WaitForInputIdle on a pool thread, so the caller can await it without
        /// holding the UI thread. Its bool result is discarded.
        /// </summary>
        public System.Threading.Tasks.Task WaitForInputIdleAsync(Process process)
        {
            return System.Threading.Tasks.Task.Run(() => process.WaitForInputIdle());
        }
        /// <summary>
        /// Polls once per second on a pool thread until the process has a main window title or
        /// timeoutSeconds polls have passed. With the default of 60, this means about one minute at
        /// most. Reaching the timeout completes the task just like success, so callers cannot tell
        /// the two apart.
        /// </summary>
        System.Threading.Tasks.Task WaitForProcessWindowPopupAsync(Process process, int timeoutSeconds = 60)
        {
            return System.Threading.Tasks.Task.Run(() =>
          {
              int timeSpan = 0;
              while (string.IsNullOrEmpty(process.MainWindowTitle) && timeSpan < timeoutSeconds)
              {
                  System.Threading.Thread.Sleep(1000);
                  // Process caches MainWindowTitle, so without this Refresh the loop would keep
                  // seeing the old empty title and end only when the timeout is reached.
                  process?.Refresh();
                  timeSpan++;
              }
          });
        }
        /// <summary>
        /// Receives every WMI process start and acts only when lastStartedGame begins with the
        /// reported exe name, ignoring case. Example: lastStartedGame "Game.exe" with event
        /// "game.exe" gives index 0 and matches, while "Other.exe" gives -1 and is skipped. On a
        /// match, the handler waits for a window title (up to 60 s), then 7 s more, then brings the
        /// game forward with a 3 s restore wait.
        /// </summary>
        private async void processStartEvent_EventArrived(object sender, System.Management.EventArrivedEventArgs e)
        {
            try
            {
                string startedProcessExe = e.NewEvent.Properties["ProcessName"].Value.ToString();
                if (lastStartedGame.IndexOf(startedProcessExe, System.StringComparison.OrdinalIgnoreCase) == 0)
                {
                    System.Console.WriteLine("Game exe detected via Process Start Watcher: " + startedProcessExe);
                    // GetProcessesByName expects a name without extension, so ".exe" is stripped.
                    // If several processes share the name, the first returned is used.
                    Process gameProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(startedProcessExe)).FirstOrDefault();
                    if (gameProcess == null)
                    {
                        return;
                    }

                    await WaitForProcessWindowPopupAsync(gameProcess);
                    await System.Threading.Tasks.Task.Delay(7000);
                    await BringProcessWindowToForegroundAsync(gameProcess, 3000);
#pragma warning disable CS4014
                    // The DirectX 12 step is started without awaiting, so the permission toggle
                    // below runs while that step is still in its first sleep.
                    EnableStereo3DForDirectX12Async(gameProcess);
#pragma warning restore CS4014

                    var profile = DisplayProfiles.getDisplayProfiles()[Settings.Default.ActiveDisplayProfile];
                    // The stereo key permissions are toggled unless three things all hold: the
                    // active profile overrides the display type, the override is HDMI
                    // frame-packed, and stereo is already enabled.
                    if (!profile.DisplayTypeOverrideEnabled || profile.DisplayTypeOverride != StereoDisplayType.HDMI3DTV_FramePacked || !ProgramSettings.Stereo3dState.StereoEnabled)
                        StereoHelper.ToggleSystemUserPermissionsForStereo3dKey();
                }
            }
            catch (System.Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }
        System.Threading.Tasks.Task EnableStereo3DForDirectX12Async(Process process)
        {
            return System.Threading.Tasks.Task.Run(() =>
          {
              EnableStereo3DForDirectX12(process);
          });

        }
        /// <summary>
        /// Acts only when a last-started profile exists, uses DirectX 12 and was launched in
        /// Stereo3D mode. After 2 s, if stereo is still off, it sets the 3D desktop resolution for
        /// that profile, toggles stereo and waits 2 s more. If the bundled small_stereo.jps and the
        /// stereo viewer both exist, the image is opened in the viewer and the viewer window is
        /// hidden. Focus then moves briefly to this program and back to the game.
        /// </summary>
        async System.Threading.Tasks.Task EnableStereo3DForDirectX12(Process gameProcess)
        {
            try
            {
                if (lastStartedFixProfile == null)
                    return;

                if (lastStartedFixProfile.RenderApi != RenderApi.DirectX12)
                    return;

                if (LastStartedPlayMode != PlayMode.Stereo3D)
                    return;

                System.Threading.Thread.Sleep(2000);
                if (!ProgramSettings.Stereo3dState.StereoEnabled)
                {
                    await StereoHelper.SetDektopResolutionAsync(FixManager.Model.PlayMode.Stereo3D, lastStartedFixProfile, false, false);
                    await StereoHelper.ToggleStereoOnStateAsync();
                    System.Threading.Thread.Sleep(2000);
                }

                // GetFullPath resolves the relative Tools path against the current working
                // directory, not the program folder.
                string smallStereo = Path.GetFullPath(@"Tools\SOTTR\small_stereo.jps");
                string stereoPhotoViewerPath = @"C:\Program Files (x86)\NVIDIA Corporation\3D Vision\nvstview.exe";

                if (System.IO.File.Exists(smallStereo) && System.IO.File.Exists(stereoPhotoViewerPath))
                {
                    PhotoViewerProcess = new Process();
                    PhotoViewerProcess.StartInfo.FileName = stereoPhotoViewerPath;
                    // The image path is wrapped in quotes so that spaces in the folder path stay
                    // one argument.
                    PhotoViewerProcess.StartInfo.Arguments = "\"" + smallStereo + "\"";
                    PhotoViewerProcess.StartInfo.WorkingDirectory = Path.GetDirectoryName(stereoPhotoViewerPath);
                    PhotoViewerProcess.Start();

                    await WaitForProcessWindowPopupAsync(PhotoViewerProcess);
                    System.Threading.Thread.Sleep(1000);
                    ShowWindowAsync(PhotoViewerProcess.MainWindowHandle, 0);

                    // Focus goes to this program first and to the game one second later. The 0
                    // wait means the game gets no extra pause even if its window had to be
                    // restored.
                    await BringProcessWindowToForegroundAsync(Process.GetCurrentProcess(), 1000);
                    System.Threading.Thread.Sleep(1000);
                    await BringProcessWindowToForegroundAsync(gameProcess, 0);
                }
            }
            catch (System.Exception ex)
            {
                // Errors here are only written to the console, not to the VisionHelper log used by
                // the other handlers.
                System.Console.WriteLine(ex.ToString());
            }
        }
        /// <summary>
        /// Stores the name the process watchers compare against, with every "launcher" or
        /// "_launcher" removed regardless of case, together with the currently selected fix
        /// profile. Example: "Game_Launcher.exe" becomes "Game.exe", so the start event for the
        /// real game matches. Null or empty input leaves both fields unchanged.
        /// </summary>
        public void setLastStartedGame(string gameExe)
        {
            if (!string.IsNullOrEmpty(gameExe))
            {
                lastStartedGame = System.Text.RegularExpressions.Regex.Replace(gameExe, "_?launcher", "", System.Text.RegularExpressions.RegexOptions.IgnoreCase);

                // A null current item is stored as null, which EnableStereo3DForDirectX12 treats
                // as nothing to do.
                lastStartedFixProfile = (FixManager.Model.FixProfile)collectionView.CurrentItem;
                System.Console.WriteLine("lastStartedGame: " + lastStartedGame);
            }
        }
        /// <summary>
        /// Uses the same prefix match as the start handler. With
        /// TryToRestoreStereoSettingsOnGameExit on, the stereo key permissions are toggled with
        /// true and then false. After a VR or Stereo3D session, the handler resets the depth hack
        /// and IR override, restores the 2D desktop resolution, toggles stereo and updates the
        /// SpecialK config when that depth hack is on. It then resets the display type, runs the
        /// restore batch and marks stereo active in the driver store when the global hack is
        /// enabled.
        /// </summary>
        async void processStopEvent_EventArrived(object sender, System.Management.EventArrivedEventArgs e)
        {
            string startedProcessExe = e.NewEvent.Properties["ProcessName"].Value.ToString();
            if (lastStartedGame.IndexOf(startedProcessExe, System.StringComparison.OrdinalIgnoreCase) == 0)
            {
                System.Console.WriteLine("Game exe exited via Process Stop Watcher: " + startedProcessExe);
                if (Settings.Default.TryToRestoreStereoSettingsOnGameExit)
                {
                    StereoHelper.ToggleSystemUserPermissionsForStereo3dKey(true);
                    StereoHelper.ToggleSystemUserPermissionsForStereo3dKey(false);
                }

                if (LastStartedPlayMode == PlayMode.VR || LastStartedPlayMode == PlayMode.Stereo3D)
                {
                    StereoHelper.SetDepthHack();
                    StereoHelper.OverrideIrOutputMode();
                    await StereoHelper.SetDektopResolutionAsync(PlayMode.Normal2D, lastStartedFixProfile);
                    await StereoHelper.ToggleStereoOnStateAsync();
                    if (ProgramSettings.Stereo3dState.SpecialK2dDepthHackEnabled)
                        StereoHelper.ModifySpecialK2dDiveModeConfig();

                    StereoHelper.Set3dDisplayType(false);
                    StereoHelper.RunRestoreGamingModeBat();

                    if (ProgramSettings.Stereo3dState.GlobalDriverHackEnabled)
                    {
                        // The error text returned through the out parameter is not checked, so a
                        // failure here leaves no trace in this handler.
                        FixManager.Update.DriverUpdate.SetStereoActiveInWinDriverStore(1, out var error);
                    }
                }
            }

        }
        /// <summary>
        /// OnLoad caching reads the whole file at EndInit, so the file is not held open.
        /// IgnoreImageCache makes a replaced png on disk load again instead of coming from the
        /// cache. NearestNeighbor keeps small icons sharp when they are scaled. A missing path
        /// leaves the previous icon in place.
        /// </summary>
        public void setIconPictureForFixState(string iconPath)
        {
            System.Console.WriteLine("setIconPictureForFixState");
            if (System.IO.File.Exists(iconPath))
            {
                var bitmapImage = new BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.CacheOption = BitmapCacheOption.OnLoad;
                bitmapImage.CreateOptions = BitmapCreateOptions.IgnoreImageCache;
                System.Console.WriteLine(iconPath);
                bitmapImage.UriSource = new System.Uri(iconPath);

                bitmapImage.EndInit();
                fixState_Icon.Source = bitmapImage;
                RenderOptions.SetBitmapScalingMode(fixState_Icon, BitmapScalingMode.NearestNeighbor);

            }
        }
        /// <summary>
        /// Replaces each CRLF pair with the two characters backslash and n, so multi-line text fits
        /// on one line. A lone LF or CR is left as it is. Null or empty input is returned
        /// unchanged.
        /// </summary>
        public string escapeNewLines(string content)
        {
            if (string.IsNullOrEmpty(content))
                return content;

            return content.Replace("\r\n", @"\n");
        }
        /// <summary>
        /// Reverses escapeNewLines using Environment.NewLine, so on Windows a round trip gives CRLF
        /// back. Text that already contained a literal backslash-n is also turned into a line
        /// break.
        /// </summary>
        public string unEscapeNewLines(string content)
        {
            if (string.IsNullOrEmpty(content))
                return content;

            return content.Replace(@"\n", System.Environment.NewLine);
        }
        /// <summary>
        /// States at or above Broken show the icon, and lower states hide both the icon and the
        /// info panel. Each of the three known states picks its png. Without FixStateInfo, the
        /// panel is hidden and a resource tooltip is used. Otherwise the info is converted twice,
        /// once as the tooltip and once with false for the panel. If the png for a state is
        /// missing, the icon is still made visible but keeps the old image and tooltip.
        /// </summary>
        public void setFixStateIcon(FixManager.Model.FixProfile fixProfile)
        {
            var InfoIconsDirectory = Path.Combine(System.IO.Directory.GetCurrentDirectory(), @"Images\InfoIcons");
            string fixBrokenIconPath = Path.Combine(InfoIconsDirectory, "broken.png");
            string fixRequiresExtraStepsIconPath = Path.Combine(InfoIconsDirectory, "warning.png");
            string fixWorksOutOfTheBoxIconPath = Path.Combine(InfoIconsDirectory, "working.png");

            if (fixProfile.FixState >= FixState.Broken)
            {
                if (fixProfile.FixState == FixState.Broken && System.IO.File.Exists(fixBrokenIconPath))
                {
                    setIconPictureForFixState(fixBrokenIconPath);
                    if (string.IsNullOrEmpty(fixProfile.FixStateInfo))
                    {
                        ImportantGameInfo.Visibility = Visibility.Collapsed;
                        fixState_Icon.SetResourceReference(ToolTipProperty, "FixBrokenToolTip");
                    }
                    else
                    {
                        fixState_Icon.ToolTip = FixManager.Helpers.XamlHelper.ConvertFixStateInfoToXamlToolTip(fixProfile.FixStateInfo);
                        ImportantGameInfo.Visibility = Visibility.Visible;
                        ImportantGameInfo.Children.Clear();
                        ImportantGameInfo.Children.Add(FixManager.Helpers.XamlHelper.ConvertFixStateInfoToXamlToolTip(fixProfile.FixStateInfo, false));
                    }
                }
                else if (fixProfile.FixState == FixState.RequiresExtraSteps && System.IO.File.Exists(fixRequiresExtraStepsIconPath))
                {
                    setIconPictureForFixState(fixRequiresExtraStepsIconPath);
                    if (string.IsNullOrEmpty(fixProfile.FixStateInfo))
                    {
                        ImportantGameInfo.Visibility = Visibility.Collapsed;
                        fixState_Icon.SetResourceReference(ToolTipProperty, "RequiresExtraStepsToolTip");
                    }
                    else
                    {
                        fixState_Icon.ToolTip = FixManager.Helpers.XamlHelper.ConvertFixStateInfoToXamlToolTip(fixProfile.FixStateInfo);
                        ImportantGameInfo.Visibility = Visibility.Visible;
                        ImportantGameInfo.Children.Clear();
                        ImportantGameInfo.Children.Add(FixManager.Helpers.XamlHelper.ConvertFixStateInfoToXamlToolTip(fixProfile.FixStateInfo, false));
                    }
                }
                else if (fixProfile.FixState == FixState.WorksOutOfTheBox && System.IO.File.Exists(fixWorksOutOfTheBoxIconPath))
                {
                    setIconPictureForFixState(fixWorksOutOfTheBoxIconPath);
                    if (string.IsNullOrEmpty(fixProfile.FixStateInfo))
                    {
                        ImportantGameInfo.Visibility = Visibility.Collapsed;
                        fixState_Icon.SetResourceReference(ToolTipProperty, "WorksOutOfTheBoxToolTip");
                    }
                    else
                    {
                        fixState_Icon.ToolTip = FixManager.Helpers.XamlHelper.ConvertFixStateInfoToXamlToolTip(fixProfile.FixStateInfo);
                        ImportantGameInfo.Visibility = Visibility.Visible;
                        ImportantGameInfo.Children.Clear();
                        ImportantGameInfo.Children.Add(FixManager.Helpers.XamlHelper.ConvertFixStateInfoToXamlToolTip(fixProfile.FixStateInfo, false));
                    }
                }
                fixState_Icon.Visibility = Visibility.Visible;

            }
            else
            {
                ImportantGameInfo.Visibility = Visibility.Collapsed;
                fixState_Icon.Visibility = Visibility.Collapsed;
            }

            // This runs last, so turning ShowImportantFixInfo off hides the separator and info
            // panel even after a branch above made the panel visible.
            if (!Settings.Default.ShowImportantFixInfo)
            {
                BlogTextSeparator.Visibility = Visibility.Collapsed;
                ImportantGameInfo.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// When maximized, only state and position are stored. Width and height keep the last
        /// normal-size values, so un-maximizing later restores that size. Otherwise the size is
        /// stored only outside compact mode, so the fixed 855 by 320 never overwrites the normal
        /// size. Both paths call Save.
        /// </summary>
        public void saveWindowSizeAndPosition()
        {
            if (WindowState == WindowState.Maximized)
            {
                Settings.Default.WindowState = this.WindowState;
                Settings.Default.WindowLeft = myWindow.Left;
                Settings.Default.WindowTop = myWindow.Top;
                Settings.Default.Save();
                System.Console.WriteLine("Saving Window Position Left: " + Settings.Default.WindowLeft);
                System.Console.WriteLine("Saving Window Position Top: " + Settings.Default.WindowTop);
                System.Console.WriteLine("Saving Window Width: " + Settings.Default.WindowWidth);
                System.Console.WriteLine("Saving Window Height: " + Settings.Default.WindowHeight);
                return;
            }
            if (!compactGuiEnabled)
            {
                Settings.Default.WindowWidth = myWindow.Width;
                Settings.Default.WindowHeight = myWindow.Height;
            }

            Settings.Default.WindowLeft = myWindow.Left;
            Settings.Default.WindowTop = myWindow.Top;
            Settings.Default.WindowState = this.WindowState;
            Settings.Default.Save();
            System.Console.WriteLine("Saving Window Position Left: " + Settings.Default.WindowLeft);
            System.Console.WriteLine("Saving Window Position Top: " + Settings.Default.WindowTop);
            System.Console.WriteLine("Saving Window Width: " + Settings.Default.WindowWidth);
            System.Console.WriteLine("Saving Window Height: " + Settings.Default.WindowHeight);
        }
        /// <summary>
        /// Position is always applied, but size and state only outside compact mode, so the compact
        /// limits set elsewhere stay in force. A restored maximized state swaps the maximize button
        /// for the windowed button. Any error from moveIntoView(true) is logged and not rethrown,
        /// so this method still returns normally.
        /// </summary>
        public void setWindowSettings()
        {
            System.Console.WriteLine("setWindowSettings");

            myWindow.Left = Settings.Default.WindowLeft;
            myWindow.Top = Settings.Default.WindowTop;
            if (!compactGuiEnabled)
            {
                myWindow.Width = Settings.Default.WindowWidth;
                myWindow.Height = Settings.Default.WindowHeight;

                myWindow.WindowState = Settings.Default.WindowState;
                if (myWindow.WindowState == System.Windows.WindowState.Maximized)
                {
                    button_maximize.Visibility = Visibility.Collapsed;
                    button_windowed.Visibility = Visibility.Visible;
                }
            }

            try
            {
                moveIntoView(true);
            }
            catch (System.Exception e)
            {
                VisionHelper.LogError(e);
            }
        }
        #endregion GUI STUFF
    }
}
