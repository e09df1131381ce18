/*
 * Handles the main window's settings, search, hotkey, screenshot, NVIDIA-settings and about-page
 * events. Most handlers read a control, then write to Properties.Settings.Default, a helper class
 * or a field, and report results in modal CustomDialog boxes whose text comes from localized
 * resources. Some check-box groups behave like radio groups: checking one clears its siblings'
 * settings, and the start-game group also refuses to leave all boxes unchecked. Fix-specific
 * actions take the selected FixProfile from collectionView.CurrentItem, so a fix must be current
 * first. Driver changes go through NvAPIWrapper DRS sessions and StereoHelper, and failures are
 * logged with VisionHelper.LogError.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xaml;
using FixManager.Model;
using FixManager.Helpers;
using System.Windows.Controls.Primitives;
using System.Management;
using System.Security.Principal;
using System.Resources;
using TheGamesDBAPI;
using System.Diagnostics.Eventing.Reader;
using System.IO.Compression;
using System.Net.NetworkInformation;
using static FixManager.Helpers.Display;
using static FixManager.Update.ProgramUpdate;


namespace FixManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {

        #region Header


        #region Header Events

        /// <summary>
        /// Turns every fix off through visionHelper before confirming; FindResource throws if the
        /// AllFixesDisabled key is missing, so the dialog depends on that resource existing.
        /// </summary>
        private void button_DisableAllFixes_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("DisableAllFixes");
            visionHelper.enableAllFixes(false);
            var showDialog = new CustomDialog(FindResource("AllFixesDisabled").ToString(), DialogButtons.OK);
            showDialog.ShowDialog();

        }

        /// <summary>
        /// Mirror of the disable handler: enables every fix through visionHelper, then confirms
        /// with the AllFixesEnabled resource text.
        /// </summary>
        private void button_EnableAllFixes_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("EnableAllFixes");
            visionHelper.enableAllFixes(true);
            var showDialog = new CustomDialog(FindResource("AllFixesEnabled").ToString(), DialogButtons.OK);
            showDialog.ShowDialog();
        }

        #endregion

        #endregion

        #region Settings tab

        /// <summary>
        /// Uses the WinForms OpenFileDialog, filtered to .nip files with an all-files fallback; on
        /// Cancel it returns early, so the previous path stays in the text box.
        /// </summary>
        private void button_PickFileOriginalProfile_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "nip files (*.nip)|*.nip|All files (*.*)|*.*";
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return;

            string fileName = dialog.FileName;
            // The chosen path is written to both Text and ToolTip, so the full path can still be
            // read when the box truncates it.
            textBox_OriginalProfilePath.Text = fileName;
            textBox_OriginalProfilePath.ToolTip = fileName;
        }

        /// <summary>
        /// Same flow as the original-profile picker, but fills the modified-profile path box and
        /// its ToolTip.
        /// </summary>
        private void button_PickFileModifiedProfile_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog dialog = new System.Windows.Forms.OpenFileDialog();
            dialog.Filter = "nip files (*.nip)|*.nip|All files (*.*)|*.*";
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();

            if (result != System.Windows.Forms.DialogResult.OK)
                return;

            string fileName = dialog.FileName;
            textBox_ModifiedProfilePath.Text = fileName;
            textBox_ModifiedProfilePath.ToolTip = fileName;
        }


        /// <summary>
        /// Clears only the Text; the ToolTip still shows the last picked path until a new file is
        /// chosen.
        /// </summary>
        private void button_ResetOriginalProfile_Copy_Click(object sender, RoutedEventArgs e)
        {
            textBox_OriginalProfilePath.Text = "";
        }

        /// <summary>
        /// Clears only the Text, leaving the ToolTip unchanged, as in the original-profile reset.
        /// </summary>
        private void button_ResetModifiedProfile_Click(object sender, RoutedEventArgs e)
        {
            textBox_ModifiedProfilePath.Text = "";
        }


        // Default Values for Game.ini
        private void button_DefaultIniValues_Click(object sender, RoutedEventArgs e)
        {
            // Opens a text-input dialog seeded with the current default Game.ini text and widened
            // to editorSize; the field changes only when ShowDialog returns true, so Cancel or
            // closing the dialog (false or null) keeps the old text.
            var showDialog = new CustomDialog(defaultValuesForGameIni, DialogButtons.TextInput);
            showDialog.Width = editorSize;
            var result = showDialog.ShowDialog();

            if (result == true)
            {
                defaultValuesForGameIni = showDialog.Input;
            }
        }

        private void button_DefaultIniValues02_Click(object sender, RoutedEventArgs e)
        {
            // Same edit-and-accept pattern as the first default Game.ini editor, applied to the
            // second default block.
            var showDialog = new CustomDialog(defaultValuesForGameIni02, DialogButtons.TextInput);
            showDialog.Width = editorSize;
            var result = showDialog.ShowDialog();

            if (result == true)
            {
                defaultValuesForGameIni02 = showDialog.Input;
            }
        }

        private void button_DefaultIniValues03_Click(object sender, RoutedEventArgs e)
        {
            // Same edit-and-accept pattern, applied to the third default Game.ini block.
            var showDialog = new CustomDialog(defaultValuesForGameIni03, DialogButtons.TextInput);
            showDialog.Width = editorSize;
            var result = showDialog.ShowDialog();

            if (result == true)
            {
                defaultValuesForGameIni03 = showDialog.Input;
            }
        }

        private void button_ModifiedIniValues_Click(object sender, RoutedEventArgs e)
        {
            // Edits the first block of modified Game.ini values; only a true dialog result
            // replaces modifyValuesForGameIni.
            var showDialog = new CustomDialog(modifyValuesForGameIni, DialogButtons.TextInput);
            showDialog.Width = editorSize;
            var result = showDialog.ShowDialog();

            if (result == true)
            {
                modifyValuesForGameIni = showDialog.Input;
            }
        }

        private void button_ModifiedIniValues02_Click(object sender, RoutedEventArgs e)
        {
            // Same edit-and-accept pattern, applied to the second modified Game.ini block.
            var showDialog = new CustomDialog(modifyValuesForGameIni02, DialogButtons.TextInput);
            showDialog.Width = editorSize;
            var result = showDialog.ShowDialog();

            if (result == true)
            {
                modifyValuesForGameIni02 = showDialog.Input;
            }
        }

        private void button_ModifiedIniValues03_Click(object sender, RoutedEventArgs e)
        {
            // Same edit-and-accept pattern, applied to the third modified Game.ini block.
            var showDialog = new CustomDialog(modifyValuesForGameIni03, DialogButtons.TextInput);
            showDialog.Width = editorSize;
            var result = showDialog.ShowDialog();

            if (result == true)
            {
                modifyValuesForGameIni03 = showDialog.Input;
            }
        }

        /// <summary>
        /// Lightens the label to RGB 190,190,190 while the pointer hovers, which signals that it
        /// can be clicked.
        /// </summary>
        private void label_CopyrightNotice_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((Label)sender).Foreground = new SolidColorBrush(Color.FromArgb(255, 190, 190, 190));
        }

        /// <summary>
        /// Restores the resting RGB 117,119,120 colour when the pointer leaves the label.
        /// </summary>
        private void label_CopyrightNotice_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ((Label)sender).Foreground = new SolidColorBrush(Color.FromArgb(255, 117, 119, 120));
        }

        /// <summary>
        /// Builds the license path from the process working directory, not from the executable's
        /// folder, so launching from another directory can make the file appear missing.
        /// </summary>
        public string getNvidiaProfileInspectorCopyrightNotice()
        {
            var path = Path.Combine(Directory.GetCurrentDirectory(), @"Tools\NvidiaProfileInspector", "LICENSE.txt");
            if (File.Exists(path))
                return File.ReadAllText(path);

            // An empty string stands for "no license found"; an existing but empty LICENSE.txt
            // gives the same result.
            return "";
        }

        private void label_CopyrightNotice_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string copyrightNotice = getNvidiaProfileInspectorCopyrightNotice();
            // The empty-string result from the license reader triggers the ErrorLicenceNotice
            // dialog instead of a blank text box.
            if (copyrightNotice == "")
            {
                var showErrorDialog = new CustomDialog(FindResource("ErrorLicenceNotice").ToString(), DialogButtons.OK);
                showErrorDialog.ShowDialog();
                return;
            }

            CustomDialog dlg = new CustomDialog(copyrightNotice, DialogButtons.OK);
            // Fixed 850 by 500 size so the long license text fits in a readable box.
            dlg.Width = 850;
            dlg.Height = 500;
            dlg.ShowDialog();
        }

        /// <summary>
        /// When checked, clears the other two profile-install settings in memory only; this handler
        /// neither updates the sibling check boxes nor calls Settings.Save.
        /// </summary>
        private void checkBox_NeverInstallProfiles_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = checkBox_NeverInstallProfiles.IsChecked;
            if (isChecked == true)
            {
                Properties.Settings.Default.ProfileInstallByFixProfile = false;
                Properties.Settings.Default.SilentProfileInstall = false;
                return;
            }

            Properties.Settings.Default.NeverInstallProfiles = true;
        }

        /// <summary>
        /// When checked, clears the silent-install and never-install settings, so only
        /// install-by-fix-profile stays set.
        /// </summary>
        private void checkBox_ProfileInstallByFixProfile_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = checkBox_ProfileInstallByFixProfile.IsChecked;
            if (isChecked == true)
            {
                Properties.Settings.Default.SilentProfileInstall = false;
                Properties.Settings.Default.NeverInstallProfiles = false;
                return;
            }

            Properties.Settings.Default.ProfileInstallByFixProfile = true;
        }

        /// <summary>
        /// When checked, clears the install-by-fix-profile and never-install settings, so only
        /// silent install stays set.
        /// </summary>
        private void checkBox_InstallProfilesSilently_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = checkBox_InstallProfilesSilently.IsChecked;
            if (isChecked == true)
            {
                Properties.Settings.Default.ProfileInstallByFixProfile = false;
                Properties.Settings.Default.NeverInstallProfiles = false;
                return;
            }

            Properties.Settings.Default.SilentProfileInstall = true;
        }


        /// <summary>
        /// SelectedIndex is -1 when nothing is selected, and SelectedValue would then be null, so
        /// the guard prevents a ToString on null; IsLoaded skips changes raised during window
        /// initialisation.
        /// </summary>
        private void comboBox_InstalledPrograms_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (myWindow.IsLoaded && comboBox_InstalledPrograms.SelectedIndex >= 0)
            {
                textBox_GameTitle.Text = comboBox_InstalledPrograms.SelectedValue.ToString();
            }
        }

        /// <summary>
        /// The tray notice is shown only while the ShowMinimizeInfo setting is on, and the window
        /// is hidden whatever the dialog returns.
        /// </summary>
        private void button_MinimizeToTray_Click(object sender, RoutedEventArgs e)
        {
            if (Properties.Settings.Default.ShowMinimizeInfo)
            {
                var rtf = (FlowDocument)TryFindResource("CloseToTrayWarning");
                var showMinimizeDialog = new CustomDialog(rtf, DialogButtons.MinimizeToTray, 600, 330);
                showMinimizeDialog.ShowDialog();
            }
            // Hides the process's main window handle with the Win32 ShowWindow call rather than
            // minimizing it, so it disappears from the taskbar.
            ShowWindow(Process.GetCurrentProcess().MainWindowHandle, SW_HIDE);
        }


        /// <summary>
        /// Clearing Text and then writing the same string back makes two real changes, so
        /// Text-change handling runs again after the drop-down closes; assigning the identical
        /// value once would raise no change.
        /// </summary>
        private void editableComobox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = (ComboBox)sender;
            string text = comboBox.Text;
            comboBox.Text = "";
            comboBox.Text = text;
        }


        #region Install 3DMigoto Settings Copy


        /// <summary>
        /// Compares against the newest 3DMigoto version from VisionHelper; if that lookup returns
        /// null or empty, the handler does nothing, and no dialog appears.
        /// </summary>
        private void button_UpdateMigoto_Click(object sender, RoutedEventArgs e)
        {
            var fixProfile = (FixProfile)collectionView.CurrentItem;
            string myVersion = VisionHelper.getLatest3dMigotoVersionNumber();
            if (!string.IsNullOrEmpty(myVersion))
            {
                // FindResource returns object, and concatenating it with strings calls ToString,
                // so the message reads as resource text, the fix's installed WrapperVersion, a
                // newline, resource text and the latest version.
                var showDialog = new CustomDialog(FindResource("UpdateMigoto") + fixProfile.WrapperVersion + "\n" + FindResource("LatestVersion") + myVersion, DialogButtons.YesNo) { Width = 450, Height = 230 };
                var result = showDialog.ShowDialog();
                if (result == true)
                {
                    try
                    {
                        visionHelper.updateInstalledMigotoFiles(fixProfile);
                        // Hotkey tabs are rebuilt after the files change, so key bindings shown
                        // match the updated install.
                        setTabHotkeys();
                        // Success is reported only if no further update is detected afterwards; if
                        // an update is still available and nothing throws, the user sees no
                        // dialog.
                        if (!visionHelper.is3DMigotoUpdateAvailable(fixProfile))
                        {
                            var showUpdateSuccessDialog = new CustomDialog(FindResource("MigotoUpdateSuccess").ToString(), DialogButtons.OK);
                            showUpdateSuccessDialog.ShowDialog();
                        }
                    }
                    catch (Exception exc)
                    {
                        VisionHelper.LogError(exc);
                        var showUpdateFailedDialog = new CustomDialog(FindResource("MigotoUpdateFailed").ToString(), DialogButtons.OK);
                        showUpdateFailedDialog.ShowDialog();

                    }

                }


            }
        }
        /// <summary>
        /// Writes one DWORD setting into the NVIDIA driver profile matched to the fix's launcher
        /// executable, creating that profile and application entry when none exists. Exceptions are
        /// logged here and not rethrown, so callers never see driver failures.
        /// </summary>
        public void ToggleCmInDriverProfile(bool enabled, FixProfile fixProfile)
        {
            try
            {
                // The mapping is inverted: enabled true writes 0 and false writes 1.
                int cmEnabled;
                if (enabled)
                    cmEnabled = 0;
                else
                    cmEnabled = 1;
                using (var session = NvAPIWrapper.DRS.DriverSettingsSession.CreateAndLoad())
                {
                    // The lookup key is GameLauncherExe, so two fixes sharing an executable name
                    // share one driver profile.
                    NvAPIWrapper.DRS.DriverSettingsProfile profileFromInspector = session.FindApplicationProfile(fixProfile.GameLauncherExe);

                    // We didn't find a driver profile for this fix yet so create one
                    if (profileFromInspector == null)
                    {
                        // A new profile takes GameTitle as its name and is bound to the launcher
                        // exe, so the next FindApplicationProfile call will find it.
                        profileFromInspector = NvAPIWrapper.DRS.DriverSettingsProfile.CreateProfile(session, fixProfile.GameTitle, null);
                        NvAPIWrapper.DRS.ProfileApplication.CreateApplication(profileFromInspector, fixProfile.GameLauncherExe);
                    }

                    // Set Global CM to the fix's intended value
                    if (profileFromInspector != null)
                    {
                        profileFromInspector.SetSetting(1889196765u, NvAPIWrapper.Native.DRS.DRSSettingType.DWord, cmEnabled);
                        // Nothing is written to the driver until session.Save runs; the using
                        // block then disposes the session.
                        session.Save();
                    }
                }
            }
            catch (Exception e)
            {
                // Logged only; the caller continues as if the write succeeded.
                VisionHelper.LogError(e);
            }
        }

        /// <summary>
        /// Order matters: the state is saved to the fix profile file first, an auto config is
        /// created only when enabling, then the driver profile is updated. If saving throws, the
        /// later steps are skipped and the error is logged.
        /// </summary>
        public void ToggleCm(bool enableCm, FixProfile fixProfile)
        {
            try
            {
                visionHelper.SaveCmStateToFixProfileFile(enableCm, fixProfile);
                if (enableCm)
                {
                    cmu.CreateAutoConfig(fixProfile);
                }
                ToggleCmInDriverProfile(enableCm, fixProfile);
            }
            catch (Exception exc)
            {
                VisionHelper.LogError(exc);
            }
        }

        private void checkBox_ForceCM_Click(object sender, RoutedEventArgs e)
        {
            var fixProfile = (FixProfile)collectionView.CurrentItem;
            // Casting IsChecked to bool throws if the box is ever in the indeterminate null state.
            ToggleCm((bool)checkBox_ForceCM.IsChecked, fixProfile);

            // ForceCm is read after ToggleCm, so the warning reflects the profile state that
            // ToggleCm left, and it is shown only while the ShowCmuWarning setting stays on.
            if (Properties.Settings.Default.ShowCmuWarning && fixProfile.ForceCm)
            {
                var showDialog = new CustomDialog(this.FindResource("CmuWarningDialog").ToString(), DialogButtons.CmuWarningDialog);
                showDialog.ShowDialog();
            }
        }


        #endregion


        /// <summary>
        /// Keeps the three start-game options exclusive: checking this box turns the other two
        /// settings and check boxes off, and every path ends with Settings.Save.
        /// </summary>
        private void checkBox_StartGamesBySteamAppId_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = checkBox_StartGamesBySteamAppId.IsChecked;
            if (isChecked == true)
            {
                Properties.Settings.Default.StartGamesBySteamAppId = true;
                Properties.Settings.Default.StartGamesByGameExe = false;
                Properties.Settings.Default.StartGamesByFixProfile = false;
                checkBox_StartGamesByGameExe.IsChecked = false;
                checkBox_StartGamesByFixProfile.IsChecked = false;
            }
            else if (checkBox_StartGamesByGameExe.IsChecked == false && checkBox_StartGamesByFixProfile.IsChecked == false)
            {
                // Unchecking when neither other option is checked puts the tick back, so one
                // launch method always stays selected.
                checkBox_StartGamesBySteamAppId.IsChecked = true;
            }
            else
                Properties.Settings.Default.StartGamesBySteamAppId = false;

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Same exclusive-group logic as the Steam App ID box, centred on starting games by
        /// executable.
        /// </summary>
        private void checkBox_StartGamesByGameExe_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = checkBox_StartGamesByGameExe.IsChecked;
            if (isChecked == true)
            {
                Properties.Settings.Default.StartGamesByGameExe = true;
                Properties.Settings.Default.StartGamesBySteamAppId = false;
                Properties.Settings.Default.StartGamesByFixProfile = false;
                checkBox_StartGamesBySteamAppId.IsChecked = false;
                checkBox_StartGamesByFixProfile.IsChecked = false;
            }
            else if (checkBox_StartGamesBySteamAppId.IsChecked == false && checkBox_StartGamesByFixProfile.IsChecked == false)
            {
                checkBox_StartGamesByGameExe.IsChecked = true;
            }
            else
                Properties.Settings.Default.StartGamesByGameExe = false;

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Same exclusive-group logic, centred on starting games through the fix profile.
        /// </summary>
        private void checkBox_StartGamesByFixProfile_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = checkBox_StartGamesByFixProfile.IsChecked;
            if (isChecked == true)
            {
                Properties.Settings.Default.StartGamesByFixProfile = true;
                Properties.Settings.Default.StartGamesByGameExe = false;
                Properties.Settings.Default.StartGamesBySteamAppId = false;
                checkBox_StartGamesBySteamAppId.IsChecked = false;
                checkBox_StartGamesByGameExe.IsChecked = false;
            }
            else if (checkBox_StartGamesByGameExe.IsChecked == false && checkBox_StartGamesBySteamAppId.IsChecked == false)
            {
                checkBox_StartGamesByFixProfile.IsChecked = true;
            }
            else
                Properties.Settings.Default.StartGamesByFixProfile = false;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Builds release packages through ProgramUpdate; any exception is logged and shown with
        /// the failure dialog instead of reaching WPF.
        /// </summary>
        private void button_CreateReleases_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FixManager.Update.ProgramUpdate pU = new FixManager.Update.ProgramUpdate();
                pU.createReleases();
                var showSuccessDialog = new CustomDialog(FindResource("ReleaseBuildSucces").ToString(), DialogButtons.OK);
                showSuccessDialog.ShowDialog();

                var currDir = Directory.GetCurrentDirectory();
                string finalReleasesDir = Path.Combine(currDir, @"Releases");
                if (Directory.Exists(finalReleasesDir))
                {
                    // The Releases folder under the working directory opens in the shell only if
                    // it exists, which happens after the success dialog is closed.
                    Process.Start(new ProcessStartInfo(finalReleasesDir) { UseShellExecute = true });
                }
            }
            catch (Exception exc)
            {
                VisionHelper.LogError(exc);
                var showFailedDialog = new CustomDialog(FindResource("ReleaseBuildFailed").ToString(), DialogButtons.OK);
                showFailedDialog.ShowDialog();

            }
        }
        #endregion

        #region Search Page

        /// <summary>
        /// Acts as a toggle: in compact mode it restores the normal size and stops.
        /// </summary>
        private void button_CompactGui_Click(object sender, RoutedEventArgs e)
        {
            if (compactGuiEnabled)
            {
                setNormalGuiSize(true);
                return;
            }
            // Makes sure current fix is not null if we load a new one while being at the search page
            if (collectionView.CurrentItem == null)
            {
                collectionView.MoveCurrentToFirst();
            }

            // The installation tab is prepared before the size changes and the view scroll, so the
            // compact layout shows filled controls.
            setTabInstallation();
            setCompactGuiSize(false);
            moveIntoView(false);
        }

        /// <summary>
        /// With an empty title it opens the generic SteamDB app search; otherwise the title is
        /// added to the query.
        /// </summary>
        private void button_SearchID_Click(object sender, RoutedEventArgs e)
        {
            string url = "https://steamdb.info/search/?a=app&q=&type=1&category=0";
            string searchText = textBox_GameTitle.Text;
            if (!string.IsNullOrEmpty(searchText))
            {
                //u+0026 doesnt work with this
                searchText = Regex.Replace(searchText, @"&", "%26");
                // Only ampersands are escaped; for example "Tom & Jerry" becomes "Tom %26 Jerry",
                // and spaces and other characters are left for the browser to handle.
                url = "https://steamdb.info/search/?a=app&q=" + searchText + "&type=1&category=0";
            }

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }

        /// <summary>
        /// The Steam App ID wins: a non-empty ID opens that app's config page, a title is searched
        /// only when the ID is empty, and with both empty the generic search opens.
        /// </summary>
        private void button_SearchInDb_Click(object sender, RoutedEventArgs e)
        {
            string url = "https://steamdb.info/search/?a=app&q=&type=1&category=0";
            string searchText = textBox_GameTitle.Text;
            string steamAppId = textBox_SteamAppId.Text;
            if (!string.IsNullOrEmpty(searchText) && string.IsNullOrEmpty(steamAppId))
            {
                //u+0026 doesnt work with this
                searchText = Regex.Replace(searchText, @"&", "%26");
                url = "https://steamdb.info/search/?a=app&q=" + searchText + "&type=1&category=0";
            }
            else if (!string.IsNullOrEmpty(steamAppId))
            {
                url = "https://steamdb.info/app/" + steamAppId + "/config/";
            }

            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(url) { UseShellExecute = true });
        }

        #endregion


        #region Hotkeys Page

        /// <summary>
        /// Captures the pressed combination as display text plus a numeric code. The code is the
        /// modifier hex string joined with the two-digit virtual-key hex and parsed as one number;
        /// for example, a modifier code "02" with key A (virtual key 0x41, hex "41") gives "0241",
        /// which is 577.
        /// </summary>
        private void textBox_General_KeyCombination_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox textBox = (TextBox)sender;

            // Modifier Keys
            string modifierHexKey = KeyHelper.GetHexCodeFromModifierKeyNames(Keyboard.Modifiers.ToString());
            string modifierName = KeyHelper.GetShortNameFromWpfModifierKeys(Keyboard.Modifiers.ToString());
            string hotKeyname = modifierName;

            // Real Key
            string realKeyName = "";
            string realKeyHexCode = "00";
            // KeyHelper.GetRealKey is used instead of e.Key, so the key that is actually pressed
            // is resolved before the modifier filter.
            Key realKey = KeyHelper.GetRealKey(e);
            // A lone Ctrl, Shift, Alt or Win press keeps realKeyHexCode at "00" and an empty name,
            // so a modifier-only press gives a code ending in 00.
            if (realKey != Key.LeftCtrl &&
                realKey != Key.RightCtrl &&
                realKey != Key.LeftShift &&
                realKey != Key.RightShift &&
                realKey != Key.LeftAlt &&
                realKey != Key.RightAlt &&
                realKey != Key.LWin &&
                realKey != Key.RWin)
            {
                // The WPF key is converted to its Win32 virtual-key number, then to hex, so it can
                // be appended to the modifier hex.
                realKeyHexCode = KeyHelper.DecimalToHex(System.Windows.Input.KeyInterop.VirtualKeyFromKey(realKey));
                realKeyName = KeyHelper.GetLocalizedKeyFromWpfKey(realKey);
            }

            // Update visual state of current hotkey combination
            if (!string.IsNullOrEmpty(modifierName) && !string.IsNullOrEmpty(realKeyName))
            {
                hotKeyname = modifierName + " + " + realKeyName;
            }
            else if (!string.IsNullOrEmpty(modifierName))
            {
                hotKeyname = modifierName;
            }
            else if (!string.IsNullOrEmpty(realKeyName))
            {
                hotKeyname = realKeyName;
            }

            // The display text shows "modifier + key", or whichever part is present, and it is
            // what PreviewKeyUp later validates; Tag carries the combined numeric code to any
            // binding.
            textBox.Text = hotKeyname;

            // Update Hotkeys and textboxes
            textBox.Tag = (uint)KeyHelper.HexToDecimal(modifierHexKey + realKeyHexCode);
        }


        /// <summary>
        /// Runs when a key is released, after PreviewKeyDown has set Text and Tag: an invalid or
        /// duplicate combination is reset to "None" with code 0.
        /// </summary>
        private void textBox_General_KeyCombination_PreviewKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            if (!KeyHelper.isKeyCombinationValid(textBox.Text))
            {
                textBox.Text = "None";
                textBox.Tag = 0u;
                // UpdateSource pushes the reset Tag to the bound source at once, whatever the
                // binding's update trigger; a box with no Tag binding returns null and is skipped.
                System.Windows.Data.BindingExpression be = textBox.GetBindingExpression(TextBox.TagProperty);
                if (be != null)
                {
                    be.UpdateSource();
                }
            }
            else if (KeyHelper.HotkeyAlreadyExists(textBox.Text))
            {
                // The duplicate check runs only on valid combinations; the user is told before the
                // box is cleared.
                var showErrorDialog = new CustomDialog(FindResource("DuplicateKeyError").ToString(), DialogButtons.OK);
                showErrorDialog.ShowDialog();
                textBox.Text = "None";
                textBox.Tag = 0u;
                System.Windows.Data.BindingExpression be = textBox.GetBindingExpression(TextBox.TagProperty);
                if (be != null)
                {
                    be.UpdateSource();
                }

            }
        }


        #endregion


        #region Screenshots Page

        /// <summary>
        /// Sets the SaveStereoImage entry in the shared RequestedStereo3dKeys table to the fixed
        /// value 632.
        /// </summary>
        private void buttonCancelInstallConfig2_Copy_Click(object sender, RoutedEventArgs e)
        {
            StereoHelper.RequestedStereo3dKeys["SaveStereoImage"].KeyValue = 632u;
        }


        #region Stereo Image Settings

        /// <summary>
        /// Index 0 enables the snapshot-quality controls and index 1 disables them; any other index
        /// leaves them as they are, and nothing runs before the window has loaded.
        /// </summary>
        private void comboBox_StereoImageType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (myWindow.IsLoaded)
            {
                if (comboBox_StereoImageType.SelectedIndex == 0)
                {
                    Grid_SnapShotQuality.IsEnabled = true;
                }
                else if (comboBox_StereoImageType.SelectedIndex == 1)
                {
                    Grid_SnapShotQuality.IsEnabled = false;
                }
            }
        }


        /// <summary>
        /// Looks for NVStereoscopic3D.IMG under the user's Documents (Personal) folder and opens it
        /// in the shell, or shows FolderNotExistsError if it is absent.
        /// </summary>
        private void button_StereoImageFolder_Click(object sender, RoutedEventArgs e)
        {
            string imageFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"NVStereoscopic3D.IMG");
            if (Directory.Exists(imageFolder))
            {
                Process.Start(new ProcessStartInfo(imageFolder) { UseShellExecute = true });
            }
            else
            {
                var showFailedDialog = new CustomDialog(FindResource("FolderNotExistsError").ToString(), DialogButtons.OK);
                showFailedDialog.ShowDialog();

            }
        }

        #endregion

        #endregion


        #region Nvidia Settings

        #region Options


        /// <summary>
        /// Index 1 reloads the NVIDIA settings tab; index 2 refreshes display names and then
        /// refills every resolution combo box.
        /// </summary>
        private void tabControl_SubSettings_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a routed event that bubbles up from nested ComboBoxes and
            // ListBoxes, so the Source check keeps their changes from being taken as tab switches.
            if (myWindow.IsLoaded && e.Source is TabControl)
            {
                if (tabControl_SubSettings.SelectedIndex == 1)
                {
                    setTabNvidiaSettings();
                }
                else if (tabControl_SubSettings.SelectedIndex == 2)
                {
                    Display.RefreshDisplayNames();
                    fillComboboxesWithResolutions(false, DisplayType.All);
                }
            }

            // Marking the event handled stops it from bubbling to outer tab controls, which would
            // otherwise run their own SelectionChanged handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Resets the requested stereo keys and turns the depth multiplier off at 1; nothing
        /// reaches the registry until Apply runs.
        /// </summary>
        private void button_ResetNvidiaSettings_Click(object sender, RoutedEventArgs e)
        {
            StereoHelper.ResetStereo3DKeys();
            Properties.Settings.Default.DepthMultiplierEnabled = false;
            Properties.Settings.Default.DepthMultiplier = 1;
        }

        /// <summary>
        /// Order matters: keys are logged, written to the registry, global profiles are copied, the
        /// tab is reloaded from the new state, and then the global driver profile install is
        /// started. An exception in any step skips the rest and shows the failure dialog.
        /// </summary>
        private void button_ApplyNvidiaSettings_Click(object sender, RoutedEventArgs e)
        {
            StereoHelper.PrintStereo3DKeys();

            try
            {
                StereoHelper.WriteStereo3DKeysToRegistry();
                copyGlobalDriverProfiles();
                setTabNvidiaSettings();
                DriverSettingsHelper.InstallGlobalDriverProfileAsync();
                var showSuccessDialog = new CustomDialog(FindResource("SettingsAppliedSuccess").ToString(), DialogButtons.OK);
                showSuccessDialog.ShowDialog();
            }
            catch (Exception exc)
            {
                VisionHelper.LogError(exc);
                var showFailedDialog = new CustomDialog(FindResource("SettingsAppliedFailed").ToString(), DialogButtons.OK);
                showFailedDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Copies the user-chosen global 2D and 3D driver profiles over the fixed target files,
        /// overwriting them.
        /// </summary>
        private void copyGlobalDriverProfiles()
        {
            string globalScreenshotDefaultProfile = textBox_Global2dProfilePath.Text;
            string global3DDefaultProfile = textBox_Global3dProfilePath.Text;
            // Both copies create the folder taken from the 2D target path, so the 3D target's
            // folder is assumed to be that same one.
            string defaultProfileFolder = Path.GetDirectoryName(filePathProfile2D);


            // A copy happens only when the box is ticked, the source file exists, and the source
            // is not already the target; the case-insensitive comparison matches Windows paths, so
            // a file is never copied onto itself.
            if (checkBox_Global2dProfile.IsChecked == true && File.Exists(globalScreenshotDefaultProfile) && !string.Equals(globalScreenshotDefaultProfile, filePathProfile2D, StringComparison.OrdinalIgnoreCase))
            {
                if (!Directory.Exists(defaultProfileFolder))
                    Directory.CreateDirectory(defaultProfileFolder);
                File.Copy(globalScreenshotDefaultProfile, filePathProfile2D, true);
            }

            if (checkBox_Global3dProfile.IsChecked == true && File.Exists(global3DDefaultProfile) && !string.Equals(global3DDefaultProfile, filePathProfile3D, StringComparison.OrdinalIgnoreCase))
            {
                if (!Directory.Exists(defaultProfileFolder))
                    Directory.CreateDirectory(defaultProfileFolder);
                File.Copy(global3DDefaultProfile, filePathProfile3D, true);
            }

        }

        /// <summary>
        /// The localized success text is passed in, so StereoHelper can report the load without
        /// using window resources.
        /// </summary>
        private void button_LoadSettingsProfile_Click(object sender, RoutedEventArgs e)
        {
            StereoHelper.LoadNvidia3DSettingsProfile(FindResource("ProfileLoadedSuccess").ToString());
        }

        /// <summary>
        /// Saving is left entirely to StereoHelper; this handler adds no dialog or error handling
        /// of its own.
        /// </summary>
        private void button_SaveSettingsProfile_Click(object sender, RoutedEventArgs e)
        {
            StereoHelper.SaveNvidia3DSettingsProfile();
        }
        #endregion


        #endregion


        #region About page

        /// <summary>
        /// The three alignment toggles act as a radio group: checking one clears the other two, and
        /// clicking an already-checked one re-checks it, so one alignment always stays selected. A
        /// null IsChecked matches neither branch and changes nothing.
        /// </summary>
        private void btnAlignLeft_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = btnAlignLeft.IsChecked;
            if (isChecked == true)
            {
                btnAlignCenter.IsChecked = false;
                btnAlignRight.IsChecked = false;
            }
            else if (btnAlignLeft.IsChecked == false)
            {
                btnAlignLeft.IsChecked = true;
                btnAlignCenter.IsChecked = false;
                btnAlignRight.IsChecked = false;
            }
        }

        /// <summary>
        /// Same radio-group logic, centred on the centre-alignment toggle.
        /// </summary>
        private void btnAlignCenter_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = btnAlignCenter.IsChecked;
            if (isChecked == true)
            {
                btnAlignLeft.IsChecked = false;
                btnAlignRight.IsChecked = false;
            }
            else if (btnAlignCenter.IsChecked == false)
            {
                btnAlignCenter.IsChecked = true;
                btnAlignLeft.IsChecked = false;
                btnAlignRight.IsChecked = false;
            }
        }

        /// <summary>
        /// Same radio-group logic, centred on the right-alignment toggle.
        /// </summary>
        private void btnAlignRight_Click(object sender, RoutedEventArgs e)
        {
            bool? isChecked = btnAlignRight.IsChecked;
            if (isChecked == true)
            {
                btnAlignLeft.IsChecked = false;
                btnAlignCenter.IsChecked = false;
            }
            else if (btnAlignRight.IsChecked == false)
            {
                btnAlignRight.IsChecked = true;
                btnAlignLeft.IsChecked = false;
                btnAlignCenter.IsChecked = false;
            }
        }

        private void Hyperlink_MouseLeftButtonDown(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Opens the hyperlink's NavigateUri through the shell; a hyperlink with no NavigateUri
            // throws here.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(((System.Windows.Documents.Hyperlink)sender).NavigateUri.ToString()) { UseShellExecute = true });
        }

        #region RichTextEditor

        private void btn_FontColor_Click(object sender, RoutedEventArgs e)
        {
            // Only opens the colour popup; the colour is applied when a swatch is clicked.
            Popup_ColorPicker.IsOpen = true;
        }

        private void btn_ColorSwatch_Click(object sender, RoutedEventArgs e)
        {
            // The swatch's Background brush is used both as the indicator on the font-colour
            // button and as the Foreground of the selected text, and the popup closes before it is
            // applied.
            btn_FontColor.Background = (sender as Button).Background;
            Popup_ColorPicker.IsOpen = false;
            rtbEditor.Selection.ApplyPropertyValue(FlowDocument.ForegroundProperty, (sender as Button).Background);
        }

        /// <summary>
        /// Formatting controls are enabled only while the editor has focus, through the GotFocus
        /// and LostFocus handlers below.
        /// </summary>
        public void toggleRTEControlsEnableState(bool enabled)
        {
            btn_FontColor.IsEnabled = enabled;
            comboBox_FontFamily.IsEnabled = enabled;
            comboBox_FontSize.IsEnabled = enabled;
            comboBox_LineSpacing.IsEnabled = enabled;
            btn_Hyperlink.IsEnabled = enabled;
        }


        private void rtbEditor_GotFocus(object sender, RoutedEventArgs e)
        {
            toggleRTEControlsEnableState(true);
        }

        private void rtbEditor_LostFocus(object sender, RoutedEventArgs e)
        {
            toggleRTEControlsEnableState(false);
        }

        // Hyperlink
        private void btn_Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Is selcted hyperlink?
            Popup_Hyperlink.IsOpen = true;

            // GetHyperlink returns null when the selection is not inside a hyperlink; the result
            // is kept in rtbHyperlink, so a later apply can edit it.
            rtbHyperlink = GetHyperlink(rtbEditor.Selection);
            if (rtbHyperlink != null)
            {
                textBox_HyperlinkText.Text = getHyperlinkInlineText(rtbHyperlink);
                // Convert.ToString returns an empty string for a null Uri, so a link without a
                // target shows an empty URL box.
                textBox_HyperlinkUrl.Text = Convert.ToString(rtbHyperlink.NavigateUri);
            }
            else
            {
                textBox_HyperlinkText.Text = rtbEditor.Selection.Text;
                textBox_HyperlinkUrl.Text = "http://";
            }

        }

        private void button_ApplyHyperlink_Click(object sender, RoutedEventArgs e)
        {
            // Applying is handled by applyChangesToHyperlink, which uses the rtbHyperlink captured
            // when the popup was opened.
            applyChangesToHyperlink();
        }

        #endregion




        #endregion

    }
}
