/*
 * Handles the wrapper ini editor, the update checks and several small dialogs of the main window.
 * resetWrapperIni rereads the selected profile's DefaultIniPath into one of four wrapper objects
 * (helix, helixOld, migoto, openGlWrapper), chosen by WrapperType, and then rebuilds the hotkey
 * GUI. If reading throws, it hides the settings grids and shows a parse error instead. The key,
 * mouse and Xbox handlers write a key name into an editor box and copy it into the selected
 * comboBox_Hotkeys item, so the hotkey list label follows the editor. button_CheckUpdate_Click
 * runs updateProgram first and calls updateFixes only when updateProgram returns true.
 * updateProgram returns false only when a program update was accepted and its download started.
 */
namespace FixManager
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Windows;
    using System.Windows.Markup;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using Helpers;
    using Model;
    using MySql.Data.MySqlClient;
    using Wrapper;
    using System.Windows.Data;
    using Keys = System.Windows.Forms.Keys;
    using System.Windows.Input;
    using System.Threading.Tasks;
    using Microsoft.Win32;
    using Update;
    using System.Windows.Media.Animation;
    using System.Windows.Media;

    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Reloads the hotkey editor from the current profile's DefaultIniPath and does nothing
        /// when there is no current item or that file does not exist. In each wrapper branch,
        /// resetAndDisableHotkeyGui runs before readIniFile, so it has already run when the read
        /// fails. With showSuccessDialog false the reset is silent on success, but a parse failure
        /// still changes the GUI. The collection view's current item is what selects both the
        /// profile and the wrapper object.
        /// </summary>
        public void resetWrapperIni(bool showSuccessDialog)
        {
            // CurrentItem is null when the view has no current position, for example when a search
            // filter leaves no games; the null check below covers that case.
            FixProfile currentFixProfile = (FixProfile)collectionView.CurrentItem;
            if ((currentFixProfile != null) && File.Exists(currentFixProfile.DefaultIniPath))
            {
                // Helixmod_DX9_new and Helixmod_DX11 share the helix object, so both ini formats
                // go through the same reader and hotkey GUI code.
                if (currentFixProfile.WrapperType == WrapperType.Helixmod_DX9_new || currentFixProfile.WrapperType == WrapperType.Helixmod_DX11)
                {
                    helix.resetAndDisableHotkeyGui();
                    try
                    {
                        // This is the only call inside the try, so any exception thrown while
                        // reading or parsing the ini sends control to the catch below.
                        helix.readIniFile(currentFixProfile.DefaultIniPath);
                        label_TryToRead.Content = "1. Versuch erfolgreich";
                    }
                    catch (Exception exception)
                    {
                        // On failure the hotkey, driver-profile and general-settings grids are
                        // collapsed and textBlock_Error shows the ParseError resource. The return
                        // skips the GUI rebuild and the success dialog. SetResourceReference keeps
                        // the text tied to the resource key rather than copying the string, so a
                        // resource change later updates it.
                        VisionHelper.LogError(exception);
                        Console.WriteLine("Versuch fehlgeschlagen totaler fehlschlag die ini datei einzulesen");
                        label_TryToRead.Content = "Versuch fehlgeschlagen";
                        Grid_Hotkey.Visibility = Visibility.Collapsed;
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                        Grid_GeneralSettings.Visibility = Visibility.Collapsed;
                        textBlock_Error.Visibility = Visibility.Visible;
                        textBlock_Error.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "ParseError");
                        return;
                    }
                    // On success the error text is hidden and the hotkey grid is shown before it
                    // is filled, which reverses what an earlier failed read left behind.
                    textBlock_Error.Visibility = Visibility.Collapsed;
                    Grid_Hotkey.Visibility = Visibility.Visible;
                    // SelectedIndex is read only after fillComboBoxHotkeys has run, and that value
                    // goes to createAndSetHotkeyGui. It is also stored in the currentHotkeyIndex
                    // field so other handlers use the same hotkey.
                    helix.fillComboBoxHotkeys();
                    currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
                    helix.createAndSetHotkeyGui(currentHotkeyIndex);
                    if (showSuccessDialog)
                    {
                        // The success dialog takes its text from the IniReset resource and uses
                        // the same fixed 404 by 216 size as the other message dialogs in this
                        // window.
                        CustomDialog customDialog = new CustomDialog((string)FindResource("IniReset"), DialogButtons.OK, 404u, 216u);
                        customDialog.ShowDialog();
                    }
                    return;
                }
                else if (currentFixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
                {
                    // Old-format DX9 Helixmod inis have their own reader, helixOld. Apart from
                    // that object, this branch follows the same steps and failure handling as the
                    // helix branch.
                    helixOld.resetAndDisableHotkeyGui();
                    try
                    {
                        helixOld.readIniFile(currentFixProfile.DefaultIniPath);
                        label_TryToRead.Content = "1. Versuch erfolgreich";
                    }
                    catch (Exception exception)
                    {
                        VisionHelper.LogError(exception);
                        Console.WriteLine("Versuch fehlgeschlagen");
                        label_TryToRead.Content = "Versuch fehlgeschlagen";
                        Grid_Hotkey.Visibility = Visibility.Collapsed;
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                        Grid_GeneralSettings.Visibility = Visibility.Collapsed;
                        textBlock_Error.Visibility = Visibility.Visible;
                        textBlock_Error.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "ParseError");
                        return;
                    }
                    textBlock_Error.Visibility = Visibility.Collapsed;
                    Grid_Hotkey.Visibility = Visibility.Visible;
                    helixOld.fillComboBoxHotkeys();
                    currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
                    helixOld.createAndSetHotkeyGui(currentHotkeyIndex);
                    if (showSuccessDialog)
                    {
                        CustomDialog customDialog = new CustomDialog((string)FindResource("IniReset"), DialogButtons.OK, 404u, 216u);
                        customDialog.ShowDialog();
                    }
                    return;
                }
                else if (currentFixProfile.WrapperType == WrapperType._3dmigoto_DX11 || currentFixProfile.WrapperType == WrapperType._3dmigoto_DX10 || currentFixProfile.WrapperType == WrapperType.Geo11)
                {
                    // 3Dmigoto DX11, 3Dmigoto DX10 and Geo11 profiles share the migoto object.
                    // This branch also sets up the driver-profile, side-by-side and general ini
                    // grids, which the Helixmod and OpenGL branches do not.
                    migoto.resetAndDisableHotkeyGui();
                    try
                    {
                        migoto.readIniFile(currentFixProfile.DefaultIniPath);
                    }
                    catch (Exception exception)
                    {
                        // Unlike the other branches, this one leaves label_TryToRead unchanged on
                        // success. On failure it collapses Grid_General_Ini_Settings rather than
                        // Grid_GeneralSettings, next to the hotkey and driver-profile grids.
                        VisionHelper.LogError(exception);
                        Console.WriteLine("2. Versuch fehlgeschlagen totaler fehlschlag die ini datei einzulesen");
                        label_TryToRead.Content = "Alle Versuche fehlgeschlagen trotz ini-Split --> Abbruch";
                        Grid_Hotkey.Visibility = Visibility.Collapsed;
                        Grid_General_Ini_Settings.Visibility = Visibility.Collapsed;
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                        textBlock_Error.Visibility = Visibility.Visible;
                        textBlock_Error.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "ParseError");
                        return;
                    }
                    textBlock_Error.Visibility = Visibility.Collapsed;
                    Grid_Hotkey.Visibility = Visibility.Visible;
                    // The driver-profile grid is shown and filled only when visionHelper reports
                    // driver-profile install support for this profile. Otherwise it is collapsed,
                    // so a previous profile's grid does not stay visible.
                    if (visionHelper.isDriverProfileInstallSupported(currentFixProfile))
                    {
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Visible;
                        migoto.setGuiDriverProfiles();
                    }
                    else
                    {
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                    }
                    // The Alternative 3D Mode grid follows isSideBySideSupported for the same
                    // profile. It is reached through myWindow here, while the driver-profile check
                    // above uses visionHelper directly.
                    if (myWindow.visionHelper.isSideBySideSupported(currentFixProfile))
                    {
                        myWindow.Grid_Alternative3DMode.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        myWindow.Grid_Alternative3DMode.Visibility = Visibility.Collapsed;
                    }
                    migoto.fillComboBoxHotkeys();
                    currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
                    migoto.createAndSetHotkeyGui(currentHotkeyIndex);
                    // General ini settings are written into the GUI after the hotkey GUI is built.
                    // This call takes the profile itself rather than the ini path.
                    migoto.setGuiGeneralIniSettings(currentFixProfile);
                    // With driver-profile support, setGuiDriverProfiles runs a second time here,
                    // after setGuiGeneralIniSettings, in addition to the call above.
                    if (visionHelper.isDriverProfileInstallSupported(currentFixProfile))
                    {
                        migoto.setGuiDriverProfiles();
                    }
                    if (showSuccessDialog)
                    {
                        CustomDialog customDialog = new CustomDialog((string)FindResource("IniReset"), DialogButtons.OK, 404u, 216u);
                        customDialog.ShowDialog();
                    }
                    return;
                }
                else if (currentFixProfile.WrapperType == WrapperType.OpenGLWrapper)
                {
                    // The OpenGL wrapper branch repeats the Helixmod steps with openGlWrapper:
                    // reset, read, then on success fill the hotkey combo box and build the GUI for
                    // the selected index.
                    openGlWrapper.resetAndDisableHotkeyGui();
                    try
                    {
                        openGlWrapper.readIniFile(currentFixProfile.DefaultIniPath);
                        label_TryToRead.Content = "1. Versuch erfolgreich";
                    }
                    catch (Exception exception)
                    {
                        VisionHelper.LogError(exception);
                        Console.WriteLine("Versuch fehlgeschlagen");
                        label_TryToRead.Content = "Versuch fehlgeschlagen";
                        Grid_Hotkey.Visibility = Visibility.Collapsed;
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                        Grid_GeneralSettings.Visibility = Visibility.Collapsed;
                        textBlock_Error.Visibility = Visibility.Visible;
                        textBlock_Error.SetResourceReference(System.Windows.Controls.TextBlock.TextProperty, "ParseError");
                        return;
                    }
                    textBlock_Error.Visibility = Visibility.Collapsed;
                    Grid_Hotkey.Visibility = Visibility.Visible;
                    openGlWrapper.fillComboBoxHotkeys();
                    currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
                    openGlWrapper.createAndSetHotkeyGui(currentHotkeyIndex);
                    if (showSuccessDialog)
                    {
                        CustomDialog customDialog = new CustomDialog((string)FindResource("IniReset"), DialogButtons.OK, 404u, 216u);
                        customDialog.ShowDialog();
                    }
                    return;
                }
                else
                {
                    // For any other WrapperType no wrapper object is touched and no grid
                    // visibility changes; only a console message is written.
                    Console.WriteLine("Sorry noch nicht möglich!");
                }
            }
        }

        /// <summary>
        /// A manual reset from the button passes true, so the user gets the IniReset confirmation
        /// after a successful reread.
        /// </summary>
        private void button_IniReset_Click(object sender, RoutedEventArgs e)
        {
            resetWrapperIni(true);
        }

        /// <summary>
        /// Starts a fresh download for the current profile. The visionHelper flags are fields, so
        /// values left by an earlier download would otherwise persist. Setting all six here makes
        /// this call force the download with the backup and 3Dmigoto update dialogs enabled. It
        /// also turns off continuing with an install, starting the game and chaining to another
        /// download.
        /// </summary>
        private void button_DownloadIni_Click(object sender, RoutedEventArgs e)
        {
            FixProfile currentFixProfile = (FixProfile)collectionView.CurrentItem;
            try
            {
                visionHelper.continueWithFixInstall = false;
                visionHelper.startGameAfterDownload = false;
                visionHelper.forceFixDownload = true;
                visionHelper.showBackupDialog = true;
                visionHelper.show3dMigotoUpdateDialog = true;
                visionHelper.continueWithNextFixDownload = false;
                visionHelper.downloadFix(currentFixProfile);
                
            }
            catch (Exception ex)
            {
                // Only exceptions thrown synchronously by downloadFix reach this catch. The error
                // label shows DownloadFailed, both progress bars and the ini download panel are
                // hidden, and buttonFix is enabled again.
                VisionHelper.LogError(ex);
                label_Error.Visibility = Visibility.Visible;
                label_Error.SetResourceReference(System.Windows.Controls.ContentControl.ContentProperty, "DownloadFailed");
                ProgressBar_Download.Visibility = Visibility.Hidden;
                ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
                StackPanel_DownloadIni.Visibility = Visibility.Collapsed;
                buttonFix.IsEnabled = true;
            }
        }

        /// <summary>
        /// Only double clicks on the title bar are handled here. Normal maximizes the window, and
        /// Maximized goes back to Normal. A Minimized state has no case and is left unchanged.
        /// </summary>
        private void TitleBar_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ClickCount == 2)
            {
                switch (WindowState)
                {
                    case System.Windows.WindowState.Normal:
                        if (compactGuiEnabled)
                        {
                            // When the compact GUI is active, setNormalGuiSize(true) runs before
                            // the window is maximized, so it is the normal layout that gets
                            // maximized.
                            setNormalGuiSize(true);
                        }
                        WindowState = System.Windows.WindowState.Maximized;
                        break;

                    case System.Windows.WindowState.Maximized:
                        {
                            WindowState = System.Windows.WindowState.Normal;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// A mouse button pressed on the key box becomes the hotkey. The helper's name for it is
        /// stored in both Text and Tag. A null or empty name leaves the box and the hotkey combo
        /// box untouched.
        /// </summary>
        private void textBox_Key_PreviewMouseDown_1(object sender, MouseButtonEventArgs e)
        {
            var buttonName = KeyHelper.GetUserfriendlyNameOfWpfMouseButton(e);

            if (!String.IsNullOrEmpty(buttonName))
            {
                // This assumes comboBox_Hotkeys has a selected item and that its items are
                // ComboBoxItem. GetItemAt is given SelectedIndex directly.
                textBox_Key.Text = buttonName;
                textBox_Key.Tag = buttonName;
                ((ComboBoxItem)comboBox_Hotkeys.Items.GetItemAt(comboBox_Hotkeys.SelectedIndex)).Content = textBox_Key.Text;
            }
        }

        /// <summary>
        /// Creates empty ini files for the current profile. WrapperType picks the base name:
        /// Helixmod DX9 gives DX9Settings, Helixmod_DX11 gives DX11Settings, the 3Dmigoto types and
        /// Geo11 give d3dx, and OpenGLWrapper gives 3DVisionWrapper. For example, a Helixmod_DX11
        /// profile with wrapper path W that is installed gets W\DX11Settings.ini and
        /// FixProfilePath\ini_files\DX11Settings_custom.ini. An unmatched type leaves the name
        /// empty, so no file is created, but setTabHotkeys still runs.
        /// </summary>
        private void button_CreateIni_Click(object sender, RoutedEventArgs e)
        {
            Console.WriteLine("button_CreateIni_Click!");
            FixProfile currentFixProfile = (FixProfile)collectionView.CurrentItem;
            // The custom-settings folder path is built for every call, even when no file will be
            // created in it.
            string pathToCustomSettingsFolder = Path.Combine(currentFixProfile.FixProfilePath, "ini_files");
            string nameOfStandardIniFile = "";
            if (currentFixProfile.WrapperType == WrapperType.Helixmod_DX9_new || currentFixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
            {
                nameOfStandardIniFile = "DX9Settings";
            }
            else if (currentFixProfile.WrapperType == WrapperType.Helixmod_DX11)
            {
                nameOfStandardIniFile = "DX11Settings";
            }
            else if (currentFixProfile.WrapperType == WrapperType._3dmigoto_DX11 || currentFixProfile.WrapperType == WrapperType._3dmigoto_DX10 || currentFixProfile.WrapperType == WrapperType.Geo11)
            {
                nameOfStandardIniFile = "d3dx";
            }
            else if (currentFixProfile.WrapperType == WrapperType.OpenGLWrapper)
            {
                nameOfStandardIniFile = "3DVisionWrapper";
            }

            if (currentFixProfile.FixInstalled) // Fix installiert wurde
            {
                // Each wrapper path of an installed profile receives its own copy of the standard
                // ini. With an empty WrapperPaths list this loop creates nothing.
                foreach (var wrapperPath in currentFixProfile.WrapperPaths)
                {
                    if (nameOfStandardIniFile != "")
                    {
                        Console.WriteLine("Erschaffe ini Datei!");
                        Console.WriteLine(Path.Combine(wrapperPath, nameOfStandardIniFile + ".ini"));
                        // File.Create overwrites an existing file with an empty one, so any ini
                        // already in the wrapper folder loses its contents. Close releases the
                        // handle right away so later reads of the file are not blocked.
                        File.Create(Path.Combine(wrapperPath, nameOfStandardIniFile + ".ini")).Close();
                    }
                }
            }
            if (nameOfStandardIniFile != "")
            {
                // The ini_files folder is created on demand, so the custom ini can be written even
                // for a profile that has never stored custom settings.
                if (!Directory.Exists(pathToCustomSettingsFolder))
                {
                    Directory.CreateDirectory(pathToCustomSettingsFolder);
                }
                File.Create(Path.Combine(pathToCustomSettingsFolder, nameOfStandardIniFile + "_custom.ini")).Close();
                Console.WriteLine(Path.Combine(pathToCustomSettingsFolder, nameOfStandardIniFile + "_custom.ini"));
            }

            // setTabHotkeys runs after the files exist, whether or not any file was created.
            setTabHotkeys();
        }

        /// <summary>
        /// A key pressed in the key box becomes the hotkey. Tag keeps Key.ToString(), the enum
        /// name, while Text shows the localized name from KeyHelper. The stored value therefore
        /// does not depend on the display language.
        /// </summary>
        private void textBox_Key_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            Key key = KeyHelper.GetRealKey(e);

            textBox_Key.Tag = key.ToString();
            System.Console.WriteLine("WPF key: " + key.ToString());
            textBox_Key.Text = KeyHelper.GetLocalizedKeyFromWpfKey(key);
            System.Console.WriteLine("Localized key: " + textBox_Key.Text);

            // press key in GUI displays it like e.g "Left" in Hotkey combobox
            ((ComboBoxItem)comboBox_Hotkeys.Items.GetItemAt(comboBox_Hotkeys.SelectedIndex)).Content = textBox_Key.Text;
        }

        /// <summary>
        /// Shows the delay and preset controls that fit the chosen key type. It is ignored until
        /// the window is loaded, because the selection can change while the window is still being
        /// built. The key type strings are compared case-sensitively: the migoto types use
        /// lowercase values, while Helixmod_DX9_new uses capitalized ones. Other wrapper types
        /// change nothing, and any exception is only logged.
        /// </summary>
        public void comboBox_KeyType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (myWindow.IsLoaded)
                {
                    FixProfile currentFixProfile = (FixProfile)collectionView.CurrentItem;
                    if (currentFixProfile.WrapperType == WrapperType._3dmigoto_DX11 || currentFixProfile.WrapperType == WrapperType._3dmigoto_DX10 || currentFixProfile.WrapperType == WrapperType.Geo11)
                    {
                        if (comboBox_KeyType.SelectedValue != null)
                        {
                            // The selected hotkey index is also used to index migoto.hotkeys. This
                            // relies on the combo box items being in the same order as that list.
                            // With no selection, -1 stops the handler.
                            int currentlySelectedHotkeyIndex = myWindow.comboBox_Hotkeys.SelectedIndex;
                            if (currentlySelectedHotkeyIndex == -1) // index for currently selected hotkey not found --> abort
                                return;

                            string keyType = comboBox_KeyType.SelectedValue.ToString();
                            if (keyType == "cycle")
                            {
                                // A cycle key shows the delay setting, hides both release settings
                                // and always offers a new preset, whatever the current preset
                                // count.
                                myWindow.Grid_Delay.Visibility = Visibility.Visible;
                                myWindow.Grid_Release_Delay.Visibility = Visibility.Collapsed;
                                myWindow.Grid_Release_Transition.Visibility = Visibility.Collapsed;
                                this.button_NewPreset.Visibility = Visibility.Visible;
                            }
                            else if (keyType == "toggle")
                            {
                                // A toggle key adds the release transition. The new-preset button
                                // disappears once the hotkey has one preset: a count of 0 shows it
                                // and a count of 1 or more hides it.
                                myWindow.Grid_Delay.Visibility = Visibility.Visible;
                                myWindow.Grid_Release_Delay.Visibility = Visibility.Collapsed;
                                myWindow.Grid_Release_Transition.Visibility = Visibility.Visible;
                                if ((migoto.hotkeys[currentlySelectedHotkeyIndex].presets.Count) > 0)
                                {
                                    this.button_NewPreset.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    this.button_NewPreset.Visibility = Visibility.Visible;
                                }
                            }
                            else if (keyType == "hold")
                            {
                                // A hold key is the only migoto type that shows the release delay.
                                // Its preset button follows the same rule as toggle, visible only
                                // while the hotkey has no presets.
                                myWindow.Grid_Delay.Visibility = Visibility.Visible;
                                myWindow.Grid_Release_Delay.Visibility = Visibility.Visible;
                                myWindow.Grid_Release_Transition.Visibility = Visibility.Visible;
                                if ((migoto.hotkeys[currentlySelectedHotkeyIndex].presets.Count) > 0)
                                {
                                    this.button_NewPreset.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    this.button_NewPreset.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                    else if (currentFixProfile.WrapperType == WrapperType.Helixmod_DX9_new)
                    {
                        if (comboBox_KeyType.SelectedValue != null)
                        {
                            int currentlySelectedHotkeyIndex = myWindow.comboBox_Hotkeys.SelectedIndex;
                            if (currentlySelectedHotkeyIndex == -1) // index for currently selected hotkey not found --> abort
                                return;

                            string keyType = comboBox_KeyType.SelectedValue.ToString();
                            // For Helixmod, Cycle always offers a new preset, and no delay grids
                            // are changed.
                            if (keyType == "Cycle")
                            {
                                this.button_NewPreset.Visibility = Visibility.Visible;
                            }
                            else if (keyType == "Hold")
                            {
                                // A Helixmod Hold key allows two presets. With a count of 0 or 1
                                // the button stays visible, and from 2 upward it is collapsed.
                                if (helix.hotkeys[currentlySelectedHotkeyIndex].presets.Count >= 2)
                                {
                                    this.button_NewPreset.Visibility = Visibility.Collapsed;
                                }
                                else
                                {
                                    this.button_NewPreset.Visibility = Visibility.Visible;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        /// <summary>
        /// The No and Yes keys are passed in that order to the language-dependent fill, together
        /// with the argument 0.
        /// </summary>
        public void fillComboboxYesNo(System.Windows.Controls.ComboBox comboBox)
        {
            fillComboBoxLanguageDependent(comboBox, new List<String>() { "No", "Yes" }, 0);
        }

        /// <summary>
        /// Refresh makes the default view of ListBox_Games.ItemsSource run its filter again for the
        /// new search text. Then setGuiState runs and collectionView moves to its first item, so
        /// the current item comes from the new result set.
        /// </summary>
        private void textBox_Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            var cv = CollectionViewSource.GetDefaultView(ListBox_Games.ItemsSource);
            cv.Refresh();
            setGuiState();
            this.collectionView.MoveCurrentToFirst();
        }

        /// <summary>
        /// Switches the hotkey editor between keyboard (index 0) and Xbox input, and only after the
        /// window has loaded. Each choice shows one input control, hides the other, and relabels
        /// the selected hotkey entry to match.
        /// </summary>
        public void comboBox_InputType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Console.WriteLine("comboBox_InputType_SelectionChanged");

            if (myWindow.IsLoaded)
            {
                if (comboBox_InputType.SelectedIndex == 0) // keyboard input type selected
                {
                    comboBox_XboxButtons.Visibility = Visibility.Collapsed;
                    textBox_Key.Visibility = Visibility.Visible;
                    // In keyboard mode an empty or null key box relabels the hotkey entry as Not
                    // assigned, so no stale Xbox button name stays in the list.
                    if (this.textBox_Key.Text != "" && this.textBox_Key.Text != null)
                    {
                        ((ComboBoxItem)comboBox_Hotkeys.Items.GetItemAt(comboBox_Hotkeys.SelectedIndex)).Content = textBox_Key.Text;
                    }
                    else
                    {
                        ((ComboBoxItem)comboBox_Hotkeys.Items.GetItemAt(comboBox_Hotkeys.SelectedIndex)).Content = "Not assigned";
                    }
                }
                else // xbox input type selected
                {
                    // Switching to Xbox always starts at the first button, and its Name relabels
                    // the hotkey entry. If the index actually changes, the Xbox SelectionChanged
                    // handler also fires and writes the same name. This assumes the combo box
                    // items are XboxButton objects.
                    comboBox_XboxButtons.SelectedIndex = 0;
                    ((ComboBoxItem)comboBox_Hotkeys.Items.GetItemAt(comboBox_Hotkeys.SelectedIndex)).Content = ((XboxButton)comboBox_XboxButtons.SelectedItem).Name;
                    comboBox_XboxButtons.Visibility = Visibility.Visible;
                    textBox_Key.Visibility = Visibility.Collapsed;
                }
            }
        }

        public void comboBox_XboxButtons_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Console.WriteLine("comboBox_XboxButtons_SelectionChanged");
            // Relabels the selected hotkey entry with the chosen XboxButton's Name, once the
            // window is loaded. It relies on the same selected-item and item-type assumptions as
            // the other relabeling handlers.
            if (myWindow.IsLoaded)
            {
                ((ComboBoxItem)comboBox_Hotkeys.Items.GetItemAt(comboBox_Hotkeys.SelectedIndex)).Content = ((XboxButton)comboBox_XboxButtons.SelectedItem).Name;
            }
        }

        /// <summary>
        /// Like the key box handler, but it works on whichever TextBox raised the event. It does
        /// not touch comboBox_Hotkeys. Tag gets the WPF key name and Text the localized name.
        /// </summary>
        private void textBox_General_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var textbox = (System.Windows.Controls.TextBox)sender;
            
            Key key = KeyHelper.GetRealKey(e);
            textbox.Tag = key.ToString();
            System.Console.WriteLine("WPF key: " + key.ToString());
            textbox.Text = KeyHelper.GetLocalizedKeyFromWpfKey(key);

            // KeyInterop.VirtualKeyFromKey turns the WPF Key into its Win32 virtual-key code. Here
            // that code is only written to the console.
            int virtualKey = KeyInterop.VirtualKeyFromKey(key); // all the names: http://www.kbdedit.com/manual/low_level_vk_list.html
            System.Console.WriteLine("virtualKey: " + virtualKey.ToString());
            
            System.Console.WriteLine("Localized key: " + textbox.Text);
        }

        /// <summary>
        /// Generic version of the key box mouse handler: the sender TextBox gets the button name in
        /// both Text and Tag. A null or empty name leaves it unchanged.
        /// </summary>
        private void textBox_General_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var buttonName = KeyHelper.GetUserfriendlyNameOfWpfMouseButton(e);
            System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;

            if (!String.IsNullOrEmpty(buttonName))
            {
                textBox.Text = buttonName;
                textBox.Tag = buttonName;
            }
        }

        /// <summary>
        /// Checks for game-fix updates and offers to download them. A failed check is logged, shows
        /// ServerNotAvailable only when showDialogs is true, and ends the method. When an update
        /// exists, the change-notes dialog is shown whatever showDialogs is, and confirming it
        /// starts downloadFixUpdate. When no update exists, NoUpdates appears only with
        /// showDialogs. No exception escapes this method.
        /// </summary>
        public async Task updateFixes(bool showDialogs)
        {
            FixUpdate fixUpdate = new FixUpdate();
            bool updateAvailable = false;
            try
            {
                updateAvailable = await fixUpdate.checkForUpdate();
            }
            catch (Exception exception)
            {
                VisionHelper.LogError(exception);
                if (showDialogs)
                {
                    CustomDialog customDialog = new CustomDialog((string)FindResource("ServerNotAvailable"), DialogButtons.OK, 404u, 216u);
                    customDialog.ShowDialog();
                }
                return;
            }
            if (updateAvailable)
            {
                Console.WriteLine("Update available");
                tabControl.SelectedIndex = 5;
                try
                {
                    // The server's change notes are turned into XAML lines, wrapped in a stream,
                    // and loaded into the dialog's RichTextBox below. Any failure in this chain is
                    // logged and treated like an unreachable server.
                    List<String> ReleaseNotesLines = XamlHelper.ConvertReleaseNotesToXamlCode(fixUpdate.getChangeNotesFromServer());
                    CustomDialog customDialog = new CustomDialog("-", DialogButtons.ChangeNotesYesNo, 404u, 216u);
                    Stream xamlStream = XamlHelper.GenerateStreamFromString(ReleaseNotesLines);
                    // The TextRange spans the whole RichTextBox document. Setting Text to empty
                    // clears it first, so the loaded XAML replaces the content instead of adding
                    // to it.
                    TextRange textRange = new TextRange(customDialog.RTB_Dialog.Document.ContentStart, customDialog.RTB_Dialog.Document.ContentEnd)
                    {
                        Text = ""
                    };
                    textRange.Load(xamlStream, DataFormats.Xaml);
                    customDialog.Width = 700.0;
                    customDialog.Height = 500.0;
                    // ShowDialog returns a nullable bool, so comparing with true treats both false
                    // and null as the user declining.
                    if (customDialog.ShowDialog() == true)
                    {
                        fixUpdate.downloadFixUpdate();
                    }
                }
                catch (Exception exception)
                {
                    VisionHelper.LogError(exception);
                    if (showDialogs)
                    {
                        CustomDialog customDialog = new CustomDialog((string)FindResource("ServerNotAvailable"), DialogButtons.OK, 404u, 216u);
                        customDialog.ShowDialog();
                    }
                }
            }
            else if (showDialogs)
            {
                CustomDialog customDialog = new CustomDialog((string)FindResource("NoUpdates"), DialogButtons.OK, 404u, 216u);
                customDialog.ShowDialog();
            }
        }

        /// <summary>
        /// Checks for a program update and, if one exists, shows its change notes with Yes and No.
        /// It returns false only when the user accepted and downloadProgramUpdate was started. It
        /// returns true when there is no update or the user declined, which tells the caller to go
        /// on with game-fix updates. Exceptions are not caught here and reach the caller.
        /// </summary>
        public async Task<bool> updateProgram()
        {
            ProgramUpdate programUpdate = new ProgramUpdate();
            if (await programUpdate.checkForUpdate())
            {
                Console.WriteLine("Update vorhanden");
                // setNormalGuiSize(false) and the tab switch run before the change-notes dialog is
                // built, and an await follows them.
                setNormalGuiSize(false);
                tabControl.SelectedIndex = 5;
                await SleepAsynchronous(1);
                List<String> ReleaseNotesLines = XamlHelper.ConvertReleaseNotesToXamlCode(programUpdate.getChangeNotesFromServer());
                CustomDialog customDialog = new CustomDialog("-", DialogButtons.ChangeNotesYesNo, 404u, 216u);
                Stream xamlStream = XamlHelper.GenerateStreamFromString(ReleaseNotesLines);
                TextRange textRange = new TextRange(customDialog.RTB_Dialog.Document.ContentStart, customDialog.RTB_Dialog.Document.ContentEnd)
                {
                    Text = ""
                };
                textRange.Load(xamlStream, DataFormats.Xaml);
                customDialog.Width = 700.0;
                customDialog.Height = 500.0;
                // Width and height are set before ShowDialog, so the notes dialog opens at 700 by
                // 500 rather than the 404 by 216 passed to the constructor.
                if (customDialog.ShowDialog() == true)
                {
                    programUpdate.downloadProgramUpdate();
                    return false;
                }
                return true;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Any exception from updateProgram, including a failed check or failed change notes, shows
        /// ServerNotAvailable and stops, so game fixes are not checked. updateFixes handles its own
        /// errors, and showDialogs true means the user sees every outcome.
        /// </summary>
        private async void button_CheckUpdate_Click(object sender, RoutedEventArgs e)
        {
            bool checkGameFixUpdates = true;
            try
            {
                checkGameFixUpdates = await updateProgram();
            }
            catch (Exception exception)
            {
                VisionHelper.LogError(exception);
                CustomDialog customDialog = new CustomDialog((string)FindResource("ServerNotAvailable"), DialogButtons.OK, 404u, 216u);
                customDialog.ShowDialog();
                return;
            }
            if (checkGameFixUpdates)
            {
                await updateFixes(true);
            }
        }

        /// <summary>
        /// Offers a GeForce driver update when the installed version is lower than the latest one.
        /// The uint versions are compared numerically. It does nothing when Stereo3dState reports
        /// an unsupported graphics card. Every exception in the method is logged and swallowed, so
        /// an awaiting caller never sees a failure.
        /// </summary>
        public async Task UpdateDriver()
        {
            try
            {
                if (ProgramSettings.Stereo3dState.HasError(StereoError.GraphicsCardNotSupported))
                {
                    return;
                }
                uint latestDriverVersion = await DriverUpdate.GetLatestDriverVersion();
                string driverType = (string)TryFindResource("DriverType");
                // The installed driver label adds DCH or Standard to the friendly version name,
                // using the DriverType resource as the prefix. For example, the result looks like
                // the friendly name followed by "(<DriverType>: DCH)".
                string driverTypeString = DriverUpdate.IsDchDriverInstalled() ? "(" + driverType + ": DCH)" : "(" + driverType + ": Standard)";
                string text = DriverUpdate.ConvertDriverVersionToFriendlyName(NvApi.GetGeforceDriverVersion()) + " " + driverTypeString;
                if (NvApi.GetGeforceDriverVersion() < latestDriverVersion)
                {
                    // Both version strings are written into the first merged resource dictionary
                    // under the two DriverUpdate keys. When no merged dictionary exists they are
                    // skipped and the dialog still opens.
                    var dict = Application.Current.Resources.MergedDictionaries.FirstOrDefault();
                    if (dict != null)
                    {
                        dict["DriverUpdateInstalledDriverValue"] = text;
                        dict["DriverUpdateLatestDriverValue"] = DriverUpdate.ConvertDriverVersionToFriendlyName(latestDriverVersion);
                    }

                    CustomDialog customDialog = new CustomDialog("", DialogButtons.DriverUpdateDialog, 404u, 216u);
                    if (customDialog.ShowDialog() == true)
                    {
                        await DriverUpdate.DownloadAndInstallGeforceDrivers(latestDriverVersion, false);
                        // After installing, the installed version is read again. If it does not
                        // equal the version that was meant to be installed, a failure status and
                        // error dialog are shown and the stereo setup below is skipped.
                        if (NvApi.GetGeforceDriverVersion() != latestDriverVersion)
                        {
                            await DriverUpdate.UpdateStatus("DriverInstallFailed", showInTitleBar: false);
                            DriverUpdate.ShowErrorDialog("DriverInstallFailed");
                            return;
                        }
                        // After a successful install, the desktop resolution, the stereo state,
                        // the 3D display type, the depth hack, the IR output mode and the global
                        // driver profile are applied in this order. Each awaited step finishes
                        // before the next one starts.
                        await DriverUpdate.UpdateStatus("InstallFixCompleted");
                        await StereoHelper.SetDektopResolutionAsync();
                        await StereoHelper.ToggleStereoOnStateAsync();
                        StereoHelper.Set3dDisplayType();
                        StereoHelper.SetDepthHack(null);
                        StereoHelper.OverrideIrOutputMode(null);
                        await DriverSettingsHelper.InstallGlobalDriverProfileAsync();
                    }
                }
            }
            catch (Exception exception)
            {
                VisionHelper.LogError(exception);
            }
        }

        private void button_Help_Click(object sender, RoutedEventArgs e)
        {
            // UseShellExecute true lets the shell open the web address in the default browser;
            // without it, Process.Start tries to run the address as a program file.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://fixmanager.example") { UseShellExecute = true });
        }

        private void button_Report_Bugs_Click(object sender, RoutedEventArgs e)
        {
            // The bug report dialog only shows the BugReportTo resource text with an OK button.
            CustomDialog customDialog = new CustomDialog((string)FindResource("BugReportTo"), DialogButtons.OK, 404u, 216u);
            customDialog.ShowDialog();
        }

        /// <summary>
        /// Uses the Windows Forms folder picker. Cancelling leaves the fallback path unchanged. The
        /// chosen path goes into both Text and ToolTip.
        /// </summary>
        private void button_ChoosePath_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            String SelectedPath = dialog.SelectedPath;
            this.textBox_FallbackPath.Text = SelectedPath;
            this.textBox_FallbackPath.ToolTip = SelectedPath;
        }

        /// <summary>
        /// Adds the picked folder's last path segment, not the full path, to the comma-separated
        /// install directory names. Names are trimmed and compared case-insensitively. For example,
        /// with "Game, Bin", picking C:\X\bin matches Bin and changes nothing, while picking
        /// C:\X\Data gives "Game, Bin, Data". With empty text the result is just "Data", because no
        /// separator is added.
        /// </summary>
        private void button_ChoosePathInstallDir_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = dialog.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            DirectoryInfo res = new DirectoryInfo(dialog.SelectedPath);
            if (!this.textBox_InstallDirName.Text.Split(',').Select(x => x.Trim()).Contains(res.Name, StringComparer.OrdinalIgnoreCase))
            {
                if (!string.IsNullOrEmpty(this.textBox_InstallDirName.Text))
                {
                    this.textBox_InstallDirName.Text += ", ";
                }
                this.textBox_InstallDirName.Text += res.Name;
                this.textBox_InstallDirName.ToolTip = this.textBox_InstallDirName.Text;
            }
        }

        /// <summary>
        /// Shows the locally stored program change notes in a 900 by 500 dialog with a plain close
        /// button. Empty or null notes give the NoChangeNotesFound dialog instead. The XAML lines
        /// are converted before that emptiness check.
        /// </summary>
        private void label_ChangeNotesProgram_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ProgramUpdate programUpdate = new ProgramUpdate();
            string changeNotes = programUpdate.getChangeNotesFromTxt();
            List<String> ReleaseNotesLines = XamlHelper.ConvertReleaseNotesToXamlCode(changeNotes);

            if (string.IsNullOrEmpty(changeNotes))
            {
                CustomDialog customDialog2 = new CustomDialog((string)FindResource("NoChangeNotesFound"), DialogButtons.OK, 404u, 216u);
                customDialog2.ShowDialog();
                return;
            }
            CustomDialog customDialog = new CustomDialog("-", DialogButtons.ChangeNotes, 404u, 216u);
                Stream xamlStream = XamlHelper.GenerateStreamFromString(ReleaseNotesLines);
                TextRange textRange = new TextRange(customDialog.RTB_Dialog.Document.ContentStart, customDialog.RTB_Dialog.Document.ContentEnd)
                {
                    Text = ""
                };
                textRange.Load(xamlStream, DataFormats.Xaml);
                customDialog.Width = 900.0;
                customDialog.Height = 500.0;
                customDialog.ShowDialog();
        }

        private void label_ChangeNotesProgram_MouseEnter(object sender, MouseEventArgs e)
        {
            Label label = (Label)sender;
            // Hovering makes the change-notes label opaque light grey. A new brush is created on
            // each enter.
            label.Foreground = new SolidColorBrush(Color.FromArgb(255, 190, 190, 190));
        }

        private void label_ChangeNotesProgram_MouseLeave(object sender, MouseEventArgs e)
        {
            Label label = (Label)sender;
            // Leaving sets an opaque green brush, which replaces the grey set on enter.
            label.Foreground = new SolidColorBrush(Color.FromArgb(255, 30, 130, 21));
        }

        /// <summary>
        /// Same flow as the program change notes, but it reads filtered notes through FixUpdate and
        /// uses a narrower 700-pixel dialog.
        /// </summary>
        private void label_ChangeNotesFixes_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            FixUpdate fixUpdate = new FixUpdate();
            string changeNotes = fixUpdate.getFilteredChangeNotesFromTxt();

            List<String> ReleaseNotesLines = XamlHelper.ConvertReleaseNotesToXamlCode(changeNotes);
            if (string.IsNullOrEmpty(changeNotes))
            {
                CustomDialog customDialog2 = new CustomDialog((string)FindResource("NoChangeNotesFound"), DialogButtons.OK, 404u, 216u);
                customDialog2.ShowDialog();
                return;
            }
            CustomDialog customDialog = new CustomDialog("-", DialogButtons.ChangeNotes, 404u, 216u);
            Stream xamlStream = XamlHelper.GenerateStreamFromString(ReleaseNotesLines);
            TextRange textRange = new TextRange(customDialog.RTB_Dialog.Document.ContentStart, customDialog.RTB_Dialog.Document.ContentEnd)
            {
                Text = ""
            };
            textRange.Load(xamlStream, DataFormats.Xaml);
            customDialog.Width = 700.0;
            customDialog.Height = 500.0;
            customDialog.ShowDialog();
        }
    }
}
