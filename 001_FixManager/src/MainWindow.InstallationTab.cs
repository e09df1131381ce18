/*
 * Drives the installation and hotkey tabs of the main window for whichever fix profile is current
 * in collectionView. setTabInstallation refreshes the installation tab from that profile: button
 * labels and enablement, the path label, the play buttons, the icon, the description, and a
 * background update check that may reveal the update button. The hotkey handlers branch on the
 * profile's WrapperType to one of the wrapper helpers (helix, helixOld, migoto, openGlWrapper).
 * They share currentHotkeyIndex, so the GUI of the hotkey shown last is read back before another
 * hotkey is displayed or a new one is added. Saving runs cmu first for DirectX 10/11 profiles and
 * then the wrapper's own save, and smaller helpers convert key names, trim file names and set
 * rich-text margins.
 */
using System;
using System.IO;
using System.Windows;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Dynamic;

using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using SharpCompress.Common;
using SharpCompress.Readers;
using Microsoft.Win32;

using FixManager.Exceptions;
using FixManager.Helpers;
using FixManager.Wrapper;
using FixManager.Wrapper.Cmu;
using FixManager.Update;
using FixManager.Model;

namespace FixManager
{
    public partial class MainWindow : Window
    {
        // reset modify ini content
        public void resetModifyIniValues()
        {
            // A null current item, when nothing is selected, makes the whole method a no-op.
            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;

            if (fixProfile != null)
            {
                // check if default_values.ini exists
                string defaultValuesIni = Path.Combine(fixProfile.FixProfilePath, "default_values.ini");
                string modifyValuesIni = Path.Combine(fixProfile.FixProfilePath, "modify_values.ini");

                string defaultValuesIni02 = Path.Combine(fixProfile.FixProfilePath, "default_values_02.ini");
                string modifyValuesIni02 = Path.Combine(fixProfile.FixProfilePath, "modify_values_02.ini");
                
                string defaultValuesIni03 = Path.Combine(fixProfile.FixProfilePath, "default_values_03.ini");
                string modifyValuesIni03 = Path.Combine(fixProfile.FixProfilePath, "modify_values_03.ini");

                // Each ini text property is set to empty only when its backing file is missing
                // from the profile folder; when the file exists the property keeps its current
                // value. The unnumbered, _02 and _03 default/modify pairs are all handled the same
                // way.
                if (!File.Exists(defaultValuesIni))
                {
                    fixProfile.DefaultValuesForGameIni = "";
                }

                if (!File.Exists(modifyValuesIni))
                {
                    fixProfile.ModifyValuesForGameIni = "";
                }

                if (!File.Exists(defaultValuesIni02))
                {
                    fixProfile.DefaultValuesForGameIni02 = "";
                }

                if (!File.Exists(modifyValuesIni02))
                {
                    fixProfile.ModifyValuesForGameIni02 = "";
                }

                if (!File.Exists(defaultValuesIni03))
                {
                    fixProfile.DefaultValuesForGameIni03 = "";
                }

                if (!File.Exists(modifyValuesIni03))
                {
                    fixProfile.ModifyValuesForGameIni03 = "";
                }
            }
        }

        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            // A failure while resetting is logged and swallowed, so the tab navigation below still
            // runs.
            try
            {
                resetModifyIniValues();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error resetting modify ini content");
                VisionHelper.LogError(ex);
            }

            // In the Total view on tab 1, cancelling moves the selection back to the first
            // profile, or to tab 0 when the list is empty. In every other case it simply returns
            // to tab 0.
            if (tabView == TabView.Total)
            {
                if (tabControl.SelectedIndex == 1)
                {
                    if (collectionView.Count > 0)
                        collectionView.MoveCurrentToFirst();
                    else
                        tabControl.SelectedIndex = 0;
                }
                else
                {
                    tabControl.SelectedIndex = 0;
                }
            }
            else
            {
                tabControl.SelectedIndex = 0;
            }
        }

        private void label_FixPath_MouseDown(object sender, MouseButtonEventArgs e)
        {
            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;

            // Opens the install folder when it exists. When it doesn't, the error dialog appears
            // only if the game is marked installed; otherwise the click does nothing.
            if (Directory.Exists(fixProfile.FixInstallPath))
            {
                Process.Start("explorer", fixProfile.FixInstallPath);
            }
            else
            {
                if (fixProfile.GameInstalled)
                {
                    CustomDialog customDialog = new CustomDialog((string)this.FindResource("OpenExplorerError"), DialogButtons.OK, 404, 216);
                    customDialog.ShowDialog();
                }
            }
        }

        private void label_FixPath_MouseEnter(object sender, MouseEventArgs e)
        {
            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;
            if (fixProfile != null)
            {   
                // The hover styling (hand cursor, lighter grey) is applied only when there is a
                // path to open. MouseLeave restores the arrow cursor and the darker grey
                // unconditionally, so leaving always undoes it.
                if (!string.IsNullOrEmpty(fixProfile.FixInstallPath)) 
                {
                    label_FixPath.Cursor = Cursors.Hand;
                    label_FixPath.Foreground = new SolidColorBrush(Color.FromArgb(255, 190, 190, 190));
                }
            }
        }

        private void label_FixPath_MouseLeave(object sender, MouseEventArgs e)
        {
            label_FixPath.Cursor = Cursors.Arrow;
            label_FixPath.Foreground = new SolidColorBrush(Color.FromArgb(255, 117, 119, 120));
        }

        private void textBox_GameTitle6_Copy_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // On Return, both the logical focus in the window's focus scope and the keyboard
                // focus are cleared, so the text box loses focus without the user clicking
                // elsewhere.
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), null);
                Keyboard.ClearFocus();
            }
        }

        public void comboBox_Hotkeys_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignored until the window has loaded, so selection changes raised while the combo box
            // is first populated neither read back nor rebuild any hotkey GUI.
            if (myWindow.IsLoaded)
            {
                Console.WriteLine("comboBox_Hotkeys_SelectionChanged!");
                FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;
                if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new || fixProfile.WrapperType == WrapperType.Helixmod_DX11)
                {
                    // The order is needed here: currentHotkeyIndex still holds the previously
                    // shown hotkey, so its GUI state is read into the wrapper before
                    // createAndSetHotkeyGui builds the controls for the newly selected index.
                    helix.readGuiHotkeys(currentHotkeyIndex);
                    helix.createAndSetHotkeyGui(comboBox_Hotkeys.SelectedIndex);
                }
                else if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
                {
                    Console.WriteLine("Tu was dx9_old");
                    helixOld.readGuiHotkeys(currentHotkeyIndex);
                    helixOld.createAndSetHotkeyGui(comboBox_Hotkeys.SelectedIndex);
                }
                else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 || fixProfile.WrapperType == WrapperType._3dmigoto_DX10 || fixProfile.WrapperType == WrapperType.Geo11)
                {
                    migoto.readGuiHotkeys(currentHotkeyIndex, true);
                    migoto.createAndSetHotkeyGui(comboBox_Hotkeys.SelectedIndex);
                }
                else if (fixProfile.WrapperType == WrapperType.OpenGLWrapper)
                {
                    openGlWrapper.readGuiHotkeys(currentHotkeyIndex);
                    openGlWrapper.createAndSetHotkeyGui(comboBox_Hotkeys.SelectedIndex);
                }

                // Records the index now shown, so the next selection change reads back this
                // hotkey. It is updated even when the profile's wrapper type matched no branch.
                currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
            }
        }

        private void button_NewHotkey_Click(object sender, RoutedEventArgs e) // button add hotkey
        {

            // Follows the same read-then-act order as the selection handler: the shown hotkey's
            // GUI is read back first, then the preset panel is emptied and the wrapper helper
            // creates the new hotkey.
            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;
            if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new || fixProfile.WrapperType == WrapperType.Helixmod_DX11)
            {
                helix.readGuiHotkeys(currentHotkeyIndex);
                WrapPanel_Presets.Children.Clear();
                helix.createNewHotkey();
            }
            else if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
            {
                helixOld.readGuiHotkeys(currentHotkeyIndex);
                WrapPanel_Presets.Children.Clear();
                helixOld.createNewHotkey();
            }
            else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 || fixProfile.WrapperType == WrapperType._3dmigoto_DX10 || fixProfile.WrapperType == WrapperType.Geo11)
            {
                Console.WriteLine("dx11");
                migoto.readGuiHotkeys(currentHotkeyIndex, true);
                WrapPanel_Presets.Children.Clear();
                migoto.createNewHotkey();
            }
            else if (fixProfile.WrapperType == WrapperType.OpenGLWrapper)
            {
                Console.WriteLine("openGL");
                openGlWrapper.readGuiHotkeys(currentHotkeyIndex);
                WrapPanel_Presets.Children.Clear();
                openGlWrapper.createNewHotkey();
            }

            // Taken from the combo box after createNewHotkey has run, so it reflects whatever
            // selection that call left.
            currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
        }

        private void button_DeleteHotkey_Click(object sender, RoutedEventArgs e) // button remove hotkey
        {

            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;

            // The preset panel is cleared for every wrapper type, including one with no branch
            // below. Removal targets the combo box selection, not currentHotkeyIndex, and no GUI
            // state is read back first.
            WrapPanel_Presets.Children.Clear();
            if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new || fixProfile.WrapperType == WrapperType.Helixmod_DX11)
            {
                helix.removeHotkey(myWindow.comboBox_Hotkeys.SelectedIndex);
            }
            else if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
            {
                helixOld.removeHotkey(myWindow.comboBox_Hotkeys.SelectedIndex);
            }
            else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 || fixProfile.WrapperType == WrapperType._3dmigoto_DX10 || fixProfile.WrapperType == WrapperType.Geo11)
            {
                migoto.removeHotkey(myWindow.comboBox_Hotkeys.SelectedIndex);
            }
            else if (fixProfile.WrapperType == WrapperType.OpenGLWrapper)
            {
                openGlWrapper.removeHotkey(myWindow.comboBox_Hotkeys.SelectedIndex);
            }

            // Resynced after removal, so the next selection change reads back the hotkey the combo
            // box now shows.
            currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
        }

        private void button_NewPreset_Click(object sender, RoutedEventArgs e) // button add preset
        {
            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;
            // New presets attach to the hotkey selected in the combo box. OpenGLWrapper profiles
            // have no branch here, so for them the click does nothing.
            int hotkeyIndex = myWindow.comboBox_Hotkeys.SelectedIndex;
            if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new || fixProfile.WrapperType == WrapperType.Helixmod_DX11)
            {
                helix.createNewPreset(hotkeyIndex);
            }
            else if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
            {
                helixOld.createNewPreset(hotkeyIndex);

                // temporary workaround to fix problem with new button appearing on top of combobox
                myWindow.button_NewPreset.Visibility = Visibility.Hidden;
            }
            else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 || fixProfile.WrapperType == WrapperType._3dmigoto_DX10 || fixProfile.WrapperType == WrapperType.Geo11)
            {
                migoto.createNewPreset(hotkeyIndex);
            }
        }


        private void buttonSaveFixConfig_Click(object sender, RoutedEventArgs e)
        {
            // The current item is used without a null check, so this handler relies on a profile
            // being selected while the save button is reachable.
            FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;

            // order is important here, first let CMU write the proper keys in Hotkeys.ini
            if (fixProfile.RenderApi == RenderApi.DirectX11 || fixProfile.RenderApi == RenderApi.DirectX10)
            {
                try
                {
                    cmu.SaveChanges();
                }
                catch (KeyNotBoundException)
                {
                    CustomDialog customDialog = new CustomDialog((string)this.FindResource("BindHotkeyError"), DialogButtons.OK, 404, 216);
                    customDialog.ShowDialog();
                    return;
                }
                catch (FileNotFoundException) { return; }
            }

            //proceed only if keybindings are set
            if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new || fixProfile.WrapperType == WrapperType.Helixmod_DX11)
            {
                Console.WriteLine("Save dx9_new hotkey configuration");
                helix.saveChanges(fixProfile);
            }
            else if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
            {
                Console.WriteLine("Save dx9_old hotkey configuration");
                helixOld.saveChanges(fixProfile);
            }
            else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 || fixProfile.WrapperType == WrapperType._3dmigoto_DX10 || fixProfile.WrapperType == WrapperType.Geo11)
            {
                Console.WriteLine("Save dx11 hotkey configuration");

                // Only when migoto reports a successful save is the hotkey tab rebuilt through
                // setTabHotkeys.
                if (migoto.saveChanges(fixProfile, true))
                {
                    setTabHotkeys();
                }
            }
            else if (fixProfile.WrapperType == WrapperType.OpenGLWrapper)
            {
                Console.WriteLine("Save OpenGL hotkey configuration");
                openGlWrapper.saveChanges(fixProfile);
            }
        }

        public string convertToUsefulKeyString(Key key)
        {
            // Maps a WPF Key to the short text form: digit keys D0 to D9 go through KeyConverter
            // (Key.D5 gives "5"), four punctuation keys become their symbols, and every other key
            // keeps its enum name, such as "F1".
            if (Regex.Match(key.ToString(), @"^D[0-9]$", RegexOptions.IgnoreCase).Success)
            {
                System.Windows.Input.KeyConverter kc = new System.Windows.Input.KeyConverter();
                return kc.ConvertToString(key);
            }

            if (key == Key.OemPeriod)
            {
                return ".";
            }

            if (key == Key.OemComma)
            {
                return ",";
            }

            if (key == Key.OemMinus)
            {
                return "-";
            }

            if (key == Key.OemPlus)
            {
                return "+";
            }

            return key.ToString();
        }

        public string convertToWpfKeyString(string keyString)
        {
            // Inverse of convertToUsefulKeyString: a single digit "7" becomes "D7", the four
            // symbols become their Oem key names, and any other string is returned unchanged, so
            // "F1" round-trips.
            if (Regex.Match(keyString, @"^[0-9]$", RegexOptions.IgnoreCase).Success)
            {
                return "D" + keyString;
            }

            if (keyString == ".")
            {
                return "OemPeriod";
            }

            if (keyString == ",")
            {
                return "OemComma";
            }

            if (keyString == "-")
            {
                return "OemMinus";
            }

            if (keyString == "+")
            {
                return "OemPlus";
            }

            return keyString;
        }

        public void setPlayButtonToolTipAndVisibility(FixProfile fixProfile)
        {
            // Chooses the launch target shown as tooltip on both play buttons. An existing tool
            // exe wins when GameStartMethod is 2; otherwise FinalGameStartMethod 1 shows the app
            // id text and 0 the launcher path, and any other value hides the play grid.
            // GameStartMethod 2 with a missing tool exe falls through to the FinalGameStartMethod
            // checks.
            if (fixProfile.GameStartMethod == 2 && File.Exists(fixProfile.ToolExePath))
            {
                Grid_PlayGame.Visibility = Visibility.Visible;
                button_Play2D.ToolTip = fixProfile.ToolExePath;
                button_Play3D.ToolTip = fixProfile.ToolExePath;
            }
            else if (fixProfile.FinalGameStartMethod == 1)
            {
                Grid_PlayGame.Visibility = Visibility.Visible;
                button_Play2D.ToolTip = "Steam App ID " + fixProfile.SteamAppId;
                button_Play3D.ToolTip = "Steam App ID " + fixProfile.SteamAppId;
            }
            else if (fixProfile.FinalGameStartMethod == 0)
            {
                Grid_PlayGame.Visibility = Visibility.Visible;
                button_Play2D.ToolTip = fixProfile.GameLauncherPath;
                button_Play3D.ToolTip = fixProfile.GameLauncherPath;
            }
            else
            {
                Grid_PlayGame.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or catch its exceptions; the try/catch
        /// below logs everything. Because it awaits several times, the selected profile can change
        /// before it finishes, which is why the late icon update compares against the current item
        /// again.
        /// </summary>
        internal async void setTabInstallation()
        {
            try
            {
                Console.WriteLine();
                Console.WriteLine("------------ setTabInstallation ------------------------");
                Console.WriteLine();

                // set these properties
                btnUpdateFix.Visibility = Visibility.Collapsed;
                // The update button starts hidden on each refresh; only UpdateInstalled3dFixAsync
                // makes it visible again.
                btnUpdateFix.IsEnabled = true;

                // set choose visible tab behaviour
                if (tabControl.SelectedIndex != 2 || compactGuiEnabled)
                {
                    tabControl.SelectedIndex = 0;
                }

                TabEditProfile.Visibility = Visibility.Collapsed;
                TabInstallation.Visibility = Visibility.Visible;
                TabHotkeys.Visibility = Visibility.Visible;

                // hide error and success labels
                label_Error.Visibility = Visibility.Collapsed;
                label_Success.Visibility = Visibility.Collapsed;
                ProgressBar_Download.Visibility = Visibility.Hidden;
                ProgressBar_Download.Value = 0;

                // A false result from setGuiState stops the refresh before any profile is read.
                if (!setGuiState())
                {
                    Console.WriteLine("Cancel setTabInstallation");
                    return;
                }

                // read selected fix profile
                FixProfile fixProfile = (FixProfile)collectionView.CurrentItem;
                if (fixProfile == null)
                {
                    Console.WriteLine("Cancel setTabInstallation");
                    return;
                }
                
                // Runs before setPlayButtonToolTipAndVisibility below, which reads
                // FinalGameStartMethod.
                visionHelper.setFinalGameStartMethod(fixProfile);

                // Delete-downloads is enabled when the fix is downloaded, extracted or both.
                if (!fixProfile.FixDownloaded && !fixProfile.FixExtracted)
                {
                    button_DeleteDownloads.IsEnabled = false;
                }
                else
                {
                    button_DeleteDownloads.IsEnabled = true;
                }

                // set title
                label_Game.Content = fixProfile.GameTitle;

                // An empty install path shows the localized not-installed text through a resource
                // reference instead.
                if (!string.IsNullOrEmpty(fixProfile.FixInstallPath))
                {
                    label_FixPath.Content = fixProfile.FixInstallPath;
                }
                else
                {
                    label_FixPath.SetResourceReference(ContentProperty, "GameNotInstalled");
                }

                // hide fix install/uninstall button if the game is not installed and there is nothing to download
                if (!fixProfile.GameInstalled && fixProfile.DownloadUrls.Count == 0)
                {
                    buttonFix.Visibility = Visibility.Collapsed;
                }
                else
                {
                    buttonFix.Visibility = Visibility.Visible;
                }

                setPlayButtonToolTipAndVisibility(fixProfile);

                if (!string.IsNullOrEmpty(fixProfile.WebLink))
                {
                    button_WebLink.IsEnabled = true;
                }
                else
                {
                    button_WebLink.IsEnabled = false;
                }

                if (!string.IsNullOrEmpty(fixProfile.SteamAppId) || !string.IsNullOrEmpty(fixProfile.ProductPageUrl))
                {
                    button_WebLinkSteam.IsEnabled = true;
                }
                else
                {
                    button_WebLinkSteam.IsEnabled = false;
                }

                Console.WriteLine("Original Icon Path: " + fixProfile.IconPath);
                // A missing icon file is replaced on the profile itself with the default image
                // under the current working directory, so later reads of IconPath use that path.
                if (!File.Exists(fixProfile.IconPath))
                {
                    Console.WriteLine("Game Icon does not exists - falling back to default_icon.jpg");
                    fixProfile.IconPath = Path.Combine(Directory.GetCurrentDirectory(), @"Images\default_icon.jpg");
                }

                // print Uninstall for also for wrappers and set button
                if (fixProfile.FixInstalled)
                {
                    if (fixProfile.DownloadUrls.Count > 0)
                    {
                        // button
                        buttonFix.SetResourceReference(ContentProperty, "UninstallFix");
                        buttonFix.IsEnabled = true;
                    }
                    else
                    {
                        // button
                        buttonFix.SetResourceReference(ContentProperty, "UninstallWrapper");
                        buttonFix.IsEnabled = true;
                    }
                }
                else
                {
                    if ((fixProfile.FixDownloaded || fixProfile.FixExtracted) && fixProfile.DownloadUrls.Count > 0)
                    {
                        buttonFix.SetResourceReference(ContentProperty, "InstallFix");
                        buttonFix.IsEnabled = fixProfile.GameInstalled;
                    }
                    else
                    {
                        if (fixProfile.DownloadUrls.Count > 0)
                        {
                            if (fixProfile.GameInstalled)
                            {
                                // button
                                buttonFix.SetResourceReference(ContentProperty, "InstallFix");
                                buttonFix.IsEnabled = true;
                            }
                            else
                            {
                                // button
                                buttonFix.SetResourceReference(ContentProperty, "DownloadFix");
                                buttonFix.IsEnabled = true;
                            }
                        }
                        else
                        {
                            // button
                            buttonFix.SetResourceReference(ContentProperty, "InstallWrapper");
                            buttonFix.IsEnabled = true;
                        }
                    }
                }

                // The enable-fix checkbox appears only when both game and fix are installed and VR
                // mode is off; compact mode hides it again below.
                if (fixProfile.GameInstalled && fixProfile.FixInstalled && !FixManager.Properties.Settings.Default.VrModeEnabled)
                {
                    checkBox_EnableFix.IsChecked = fixProfile.FixEnabled;
                    checkBox_EnableFix.Visibility = Visibility.Visible;
                }
                else
                {
                    checkBox_EnableFix.Visibility = Visibility.Collapsed;
                }

                // set Compatibility mode checkbox
                initializeCompatiblityModeCheckBox(fixProfile);

                setFixStateIcon(fixProfile);

                // check if compactGuiMode is enabled
                if (compactGuiEnabled)
                {
                    // hide Compatibility mode checkbox and enable fix checkbox
                    checkBox_ForceCM.Visibility = Visibility.Collapsed;
                    checkBox_EnableFix.Visibility = Visibility.Collapsed;
                }

                // read local game icon
                BitmapImage localGameIcon = await IconHelper.ReadIcon(fixProfile.IconPath, true);
                gameIcon.Source = localGameIcon;

                // get icon from internet
                Task<BitmapImage> taskBitmapImage = IconHelper.getBetterIconFromInternet(localGameIcon, fixProfile); 

                // load fix description
                if (!FixManager.Properties.Settings.Default.CompactGuiEnabled)
                {
                    // The description is loaded only when the CompactGuiEnabled setting is off,
                    // read from the settings rather than the compactGuiEnabled field.
                    await loadFixDescriptionInGui(fixProfile, "installation");
                }

                // update local Helix post
                await UpdateLocalHelixPost(fixProfile, false);

                // check installed 3D fix for updates, but do not await this task
                UpdateInstalled3dFixAsync(fixProfile);

                // The loading screen appears only when the profile flags an icon download and
                // IconHelper allows it. It is hidden again only in the branch below, when a result
                // arrives for the still-selected profile.
                if (fixProfile.IconDownloadActive && IconHelper.enableLoadingScreen)
                {
                    Console.WriteLine("Timestamp missing for one or several download URLs. Trying to get them now...");
                    IconHelper.showLoadingScreen(true);
                }
                var result = await taskBitmapImage;

                // The reference comparison drops a stale result: if another profile was selected
                // during the awaits, this icon is not applied. The popup copy is sized to the
                // image's pixel height.
                if (((FixProfile)collectionView.CurrentItem == fixProfile) && result != null)
                {
                    IconHelper.showLoadingScreen(false);

                    // set gameIcon in xaml
                    gameIcon.Source = result;
                    gameIcon_Popup.Source = gameIcon.Source;
                    gameIcon_Popup.Height = result.PixelHeight;
                }

                // print fix data
                visionHelper.printFixData(fixProfile);
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
            }
        }

        /// <summary>
        /// Shows btnUpdateFix when an installed fix with download URLs has local time stamps older
        /// than the server's. Without a version file, one is first created from time stamps in the
        /// download folder or, if there are none, from the server. Then local stamps (from the game
        /// directory if none were read) are compared with server stamps, reusing any server stamps
        /// already fetched.
        /// </summary>
        private async Task UpdateInstalled3dFixAsync(FixProfile fixProfile)
        {
            try
            {
                if (fixProfile.FixInstalled)
                {
                    if (fixProfile.DownloadUrls.Count > 0 || fixProfile.AltDownloadUrls.Count > 0)
                    {
                        List<long> localTimeStamps = new List<long>();
                        List<long> timeStamps = new List<long>();

                        FixType fixType = FixType.Regular;

                        // check if version file exists in fix install path
                        if (!FixUpdate.IsVersionFileAvailableFor3dFix(fixProfile))
                        {
                            // fixType is passed by ref so the helper can set it; it is logged
                            // before the comparison. The server fetch and the version file written
                            // from server stamps use FixType.Regular.
                            localTimeStamps = FixUpdate.GetTimeStampsFromDownloadFolder(fixProfile, ref fixType);

                            // create version file from local or server time stamps
                            if (localTimeStamps.Count > 0)
                            {
                                FixUpdate.CreateVersionFileFor3dFix(localTimeStamps, fixType, fixProfile);
                            }
                            else
                            {
                                timeStamps = await FixUpdate.GetTimeStampsFromServer(FixType.Regular, fixProfile);

                                if (timeStamps.Count > 0)
                                {
                                    FixUpdate.CreateVersionFileFor3dFix(timeStamps, FixType.Regular, fixProfile);
                                }
                            }
                        }

                        // is version file available now?
                        if (FixUpdate.IsVersionFileAvailableFor3dFix(fixProfile))
                        {
                            // Stamps already read from the download folder are kept; the game
                            // directory is read only when none were found.
                            if (localTimeStamps.Count == 0)
                            {
                                localTimeStamps = FixUpdate.GetTimeStampsFromGameDirectory(fixProfile, ref fixType);
                            }

                            if (timeStamps.Count == 0)
                            {
                                timeStamps = await FixUpdate.GetTimeStampsFromServer(FixType.Regular, fixProfile);
                            }

                            // Both lists must be non-empty to compare; an empty server or local
                            // result leaves the button hidden.
                            if (localTimeStamps.Count > 0 && timeStamps.Count > 0)
                            {
                                Console.WriteLine("Fix Type: " + fixType.ToString());
                                if (FixUpdate.AreLocalTimeStampsOutdated(localTimeStamps, timeStamps))
                                {
                                    FixProfile selectedFixProfile = (FixProfile)collectionView.CurrentItem;
                                    // Visibility changes only if this profile is still selected,
                                    // since this check can finish after the user has moved on.
                                    if (selectedFixProfile != null && selectedFixProfile == fixProfile)
                                    {
                                        btnUpdateFix.Visibility = Visibility.Visible;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
            }
        }

        public string filterIllegalFileNameCharacters(string fileName)
        {
            // Null or empty input is returned as is. Otherwise the nine characters \ / : * ? " < >
            // | are removed, so "a:b?.txt" becomes "ab.txt".
            if (string.IsNullOrEmpty(fileName))
            {
                return fileName;
            }

            return Regex.Replace(fileName, "[" + @"\\/:*?""<>|" + "]", "");
        }

        private void CorrectParagraphMargin(RichTextBox richtTextBox)
        {
            List<Paragraph> paragraphs = new List<Paragraph>();
            // i counts blocks plus list items and is used only to spot a Paragraph that is the
            // very first block. Because list items also increment it, a paragraph following a list
            // never gets the first-block margin.
            int i = 0;
            foreach (Block bl in richtTextBox.Document.Blocks)
            {
                // Each block has its own try, so a failure is logged and the loop moves on to the
                // next block.
                try
                {
                    i++;
                    //even the first list element is handled to have tiner gaps to the previos 
                    if (bl is List)
                    {
                        int j = 0;
                        foreach (ListItem li in (bl as List).ListItems)
                        {
                            // If the first insertion position inside an item is not in a
                            // Paragraph, the resulting exception is caught below and the rest of
                            // that list is skipped.
                            TextPointer text = li.ElementStart.GetNextInsertionPosition(LogicalDirection.Forward);
                            text.Paragraph.Margin = new Thickness(0, 0, 0, 0);
                            // The first list item gets 6 above and 4 below, later items 4 above;
                            // all are indented 25.
                            if (j == 0)
                                li.Margin = new Thickness(25, 6, 0, 4);
                            else
                                li.Margin = new Thickness(25, 4, 0, 0);
                            i++;
                            j++;
                        }
                    }
                    if (bl is Paragraph)
                    {
                        Paragraph paragraph = (Paragraph)bl;
                        // Paragraphs get 18 above by default; the first block instead gets 0 above
                        // and 10 below.
                        paragraph.Margin = new Thickness(0, 18, 0, 0);
                        TextRange tr = new TextRange(paragraph.ElementStart, paragraph.ElementEnd);
                        if (i == 1)
                        {
                            paragraph.Margin = new Thickness(0, 0, 0, 10);
                        }
                    }
                }
                catch (Exception e)
                {
                    VisionHelper.LogError(e);
                    Console.WriteLine("Error parsing Paragraphs");
                }
            }
        }

        private bool isHyperlinkToStereoImage(Hyperlink hyperlink)
        {
            // True when the hyperlink's visible text contains "Stereo Image", matched
            // case-sensitively.
            TextRange tr = new TextRange(hyperlink.ElementStart, hyperlink.ElementEnd);
            return tr.Text.Contains("Stereo Image");
        }

        public async Task SleepAsynchronous(int time)
        {
            // Blocks a thread-pool thread with Thread.Sleep inside Task.Run, so an awaiting caller
            // such as the UI thread stays responsive; time is in milliseconds.
            await Task.Run(() =>
            {
                System.Threading.Thread.Sleep(time);
            });
        }

        private string ShortenFileName(string fileName)
        {
            // Names longer than 260 characters are cut to 200 (260 - 60), so a 300-character name
            // keeps its first 200 characters. Names of 260 or fewer are returned unchanged.
            if (fileName.Length > 260)
            {
                return fileName.Substring(0, 260 - 60);
            }

            return fileName;
        }
        
        private Uri ReplaceWithHttps(Uri uri)
        {
            return new Uri(uri.AbsoluteUri.Replace("http:", "https:"));
        }
    }
}
