/*
 * Fills the hotkeys tab of the main window from the fix profile selected in collectionView, and
 * sends tab switches to the setup method for each tab. setTabHotkeys first asks setGuiState
 * whether any profile is listed and resets the tab's panels. It then picks a reader (helix,
 * helixOld or migoto) from the file name of the first active ini path and the profile's
 * WrapperType, parses the last active ini path and builds the hotkey controls from it. For DirectX
 * 10 and 11 games the cmu object is loaded from its own cmuProfile.ini. Later blocks set the
 * ini-path labels and the create, download and reset buttons, and the label handlers open the
 * shown ini files in the shell.
 */
using FixManager.Helpers;
using FixManager.Model;
using FixManager.ViewModels;
using FixManager.Wrapper;
using FixManager.Wrapper.Cmu;
using NvAPIWrapper.Native.DRS;
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Frame = System.Windows.Controls.Frame;
using RadioButton = System.Windows.Controls.RadioButton;
using TextBox = System.Windows.Controls.TextBox;

namespace FixManager
{
    public partial class MainWindow
    {
        /// <summary>
        /// Rebuilds the whole tab on every call. Each panel it touches is first set to a default
        /// visibility, and later blocks can override earlier ones, so the order of the if-blocks
        /// matters: the last assignment to a control wins. Parse failures return early and skip
        /// everything after the reader section, including the ini-path labels.
        /// </summary>
        public void setTabHotkeys()
        {
            Console.WriteLine("setGuiInHotkeyTab");

            // When the filtered list is empty, setGuiState has already shown the no-games message
            // and disabled edit and remove, so nothing else is set up.
            if (!setGuiState()) return;
            Grid_FixConfigSave.Visibility = Visibility.Collapsed;
            ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
            label_IniError.Visibility = Visibility.Hidden;
            label_IniSuccess.Visibility = Visibility.Hidden;
            textBlock_Error.Visibility = Visibility.Hidden;
            myWindow.button_CreateIni.Visibility = Visibility.Collapsed;
            myWindow.Grid_General_Ini_Settings.Visibility = Visibility.Collapsed;
            Grid_Ini.Visibility = Visibility.Visible;
            button_UpdateMigoto.Visibility = Visibility.Collapsed;
            // The read-status label is shown only in developer mode. Its text is cleared here, and
            // each parse attempt below writes its result into it.
            if (DevMod.Enabled)
                label_TryToRead.Visibility = Visibility.Visible;
            else
                label_TryToRead.Visibility = Visibility.Collapsed;

            label_TryToRead.Content = "";

            var fixProfile = (FixProfile)collectionView.CurrentItem;

            // Runs before every read of ActiveIniPaths and DefaultIniPath in this method, and also
            // before the null check below.
            visionHelper.setConfigIniPaths(fixProfile);

            // Needs both a non-empty global profile list and a selected item. Otherwise the
            // no-games message is shown instead of any tab content.
            if (VisionHelper.FixProfiles.Count > 0 && fixProfile != null)
            {
                label_FixForGameValue.Content = fixProfile.GameTitle;

                if (!string.IsNullOrEmpty(fixProfile.GameEngine))
                    label_UsedGameEngineTitle.Content = fixProfile.GameEngine;
                else
                    label_UsedGameEngineTitle.Content = "-";

                // Decides between download and reset. A provided ini with an empty default path
                // offers the download panel and disables Reset. A provided ini with a default path
                // hides the download panel and enables Reset. With no provided ini and no active
                // paths, both are off. Example: IniFileProvided true, DefaultIniPath "" gives
                // download enabled and reset disabled.
                if (fixProfile.IniFileProvided && fixProfile.DefaultIniPath == "")
                {
                    StackPanel_DownloadIni.Visibility = Visibility.Visible;
                    button_DownloadIni.IsEnabled = true;
                    button_IniReset.IsEnabled = false;
                }
                else if (fixProfile.IniFileProvided)
                {
                    Console.WriteLine("Reset Button aktiviert!");
                    ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
                    StackPanel_DownloadIni.Visibility = Visibility.Collapsed;
                    button_IniReset.IsEnabled = true;
                }
                else if (fixProfile.ActiveIniPaths.Count == 0)
                {
                    ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
                    StackPanel_DownloadIni.Visibility = Visibility.Collapsed;
                    button_IniReset.IsEnabled = false;
                }

                //no defaultini
                if (!fixProfile.IniFileProvided) button_IniReset.IsEnabled = false;

                // Overrides the branches above for profiles that have a wrapper but no provided
                // ini. The download panel is hidden and Reset stays disabled, whatever the active
                // paths are.
                if (!fixProfile.IniFileProvided && fixProfile.WrapperType != WrapperType.None)
                {
                    ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
                    StackPanel_DownloadIni.Visibility = Visibility.Collapsed;
                    button_IniReset.IsEnabled = false;
                }

                // With no download URL the panel is hidden, even if the first branch above made it
                // visible.
                if (fixProfile.DownloadUrls.Count == 0)
                    StackPanel_DownloadIni.Visibility = Visibility.Collapsed;

                foreach (var path in fixProfile.ActiveIniPaths)
                    Console.WriteLine("activeConfigIniPath: " + path);

                Console.WriteLine(fixProfile.DefaultIniPath);

                // The version label shows "-" when the version is unknown, and an architecture
                // suffix is then appended. Example: an empty version on a 32-bit wrapper reads "-
                // (32 Bit)", and version v on x64 reads "v (64 Bit)". Other architectures get no
                // suffix.
                if (!string.IsNullOrEmpty(fixProfile.WrapperVersion))
                    label_WrapperVersion.Content = fixProfile.WrapperVersion;
                else
                    label_WrapperVersion.Content = "-";

                if (fixProfile.WrapperArchitecture == FileArchitecture.x32)
                    label_WrapperVersion.Content += " (32 Bit)";
                else if (fixProfile.WrapperArchitecture == FileArchitecture.x64)
                    label_WrapperVersion.Content += " (64 Bit)";

                //Driverfixes for dx11 games
                if (fixProfile.RenderApi == RenderApi.DirectX11 ||
                    fixProfile.RenderApi == RenderApi.DirectX10)
                {
                    // For DirectX 10 and 11 the cmu settings are read from cmuProfile.ini in the
                    // profile folder, and CreateAutoConfig is then applied with the profile. The
                    // panel's DataContext is set after both calls, so it binds to whatever General
                    // object they leave. Other render APIs hide the cmu hotkey grid.
                    cmu.ReadIniFile(Path.Combine(fixProfile.FixProfilePath, "cmuProfile.ini"));

                    cmu.CreateAutoConfig(fixProfile);

                    WrapPanel_CmuGeneralSettings.DataContext = cmu.General;

                    Grid_Cmu_Hotkey.Visibility = Visibility.Visible;
                    Grid_FixConfigSave.Visibility = Visibility.Visible;
                }
                else
                {
                    Grid_Cmu_Hotkey.Visibility = Visibility.Collapsed;
                }


                // The reader is chosen from the file name of the first active ini path, but the
                // file parsed is the last one, index i. With paths [a, b], the name of a picks the
                // branch and b is read. With one path, both are the same file.
                if (fixProfile.ActiveIniPaths.Count > 0)
                {
                    var i = fixProfile.ActiveIniPaths.Count - 1;

                    // This is a case-insensitive prefix match on the file name only, so
                    // dx11settings.ini or DX9Settings_custom.ini both select the Helix branch. The
                    // driver-profile grid is collapsed first because Helix fixes never show it.
                    if (Regex.Match(Path.GetFileName(fixProfile.ActiveIniPaths[0]), "^DX9Settings.*|^DX11Settings.*", RegexOptions.IgnoreCase).Success)
                    {
                        //reset Grid_Driver_Profile_Settings
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;

                        // The new DirectX 9 and the DirectX 11 Helix types share the helix reader.
                        // Only the DirectX 9 type sets a key-type tooltip here.
                        if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new ||
                            fixProfile.WrapperType == WrapperType.Helixmod_DX11)
                        {
                            if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new)
                            {
                                label_FixType.Content = "Helix Mod (DirectX 9)";
                                comboBox_KeyType.SetResourceReference(ToolTipProperty, "KeyTypeHelixToolTip");
                            }
                            else
                            {
                                myWindow.label_FixType.Content = "Helix Mod (DirectX 11)";
                            }

                            // The hotkey controls are reset and disabled before the parse.
                            // fillComboBoxHotkeys and createAndSetHotkeyGui run only after
                            // readIniFile returns without throwing.
                            Grid_Hotkey.Visibility = Visibility.Visible;
                            helix.resetAndDisableHotkeyGui();
                            Grid_FixConfigSave.Visibility = Visibility.Visible;
                            textBlock_Error.Visibility = Visibility.Hidden;
                            try
                            {
                                helix.readIniFile(fixProfile.ActiveIniPaths[i]);
                                label_TryToRead.Content = "1. Versuch erfolgreich";
                            }
                            catch (Exception ex)
                            {
                                // On any parse exception the error is logged and the hotkey,
                                // driver-profile and general-settings grids are collapsed. The
                                // ParseError resource text is then shown and the method returns,
                                // so the ini-path labels and buttons below keep their previous
                                // state.
                                VisionHelper.LogError(ex);

                                Console.WriteLine("Lese-Versuch der helixmod-old ini fehlgeschlagen");
                                label_TryToRead.Content = "Versuche fehlgeschlagen";

                                Grid_Hotkey.Visibility = Visibility.Collapsed;
                                Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                                Grid_GeneralSettings.Visibility = Visibility.Collapsed;

                                textBlock_Error.Visibility = Visibility.Visible;
                                textBlock_Error.SetResourceReference(TextBlock.TextProperty, "ParseError");
                                return;
                            }

                            helix.fillComboBoxHotkeys();
                            // The index the combo box holds after filling is stored in
                            // currentHotkeyIndex and passed on to build the controls for that
                            // hotkey.
                            currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
                            helix.createAndSetHotkeyGui(currentHotkeyIndex);
                        }
                        else if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
                        {
                            // The old DirectX 9 Helix type runs the same reset, parse, fill and
                            // build sequence, using the separate helixOld reader.
                            myWindow.label_FixType.Content = "Helix Mod (DirectX 9) - Old Version";
                            Grid_Hotkey.Visibility = Visibility.Visible;
                            helixOld.resetAndDisableHotkeyGui();
                            Grid_FixConfigSave.Visibility = Visibility.Visible;
                            textBlock_Error.Visibility = Visibility.Hidden;
                            try
                            {
                                helixOld.readIniFile(fixProfile.ActiveIniPaths[i]);
                                label_TryToRead.Content = "1. Versuch erfolgreich";
                            }
                            catch (Exception ex)
                            {
                                // The failure handling is the same as in the Helix branch above:
                                // log, collapse the grids, show ParseError and leave the method.
                                VisionHelper.LogError(ex);

                                Console.WriteLine("Lese-Versuch der helixmod-old ini fehlgeschlagen");
                                label_TryToRead.Content = "Versuche fehlgeschlagen";

                                Grid_Hotkey.Visibility = Visibility.Collapsed;
                                Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                                Grid_GeneralSettings.Visibility = Visibility.Collapsed;

                                textBlock_Error.Visibility = Visibility.Visible;
                                textBlock_Error.SetResourceReference(TextBlock.TextProperty, "ParseError");
                                return;
                            }


                            // The same fill-then-build order as the new Helix path, again using
                            // the combo box's selection after filling.
                            helixOld.fillComboBoxHotkeys();
                            currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
                            helixOld.createAndSetHotkeyGui(currentHotkeyIndex);
                        }
                        else //WrapperType.other
                        {
                            // Any other wrapper type with a Helix-named ini counts as an
                            // undetected Helix version. The hotkey and settings grids are hidden,
                            // the HelixVersionNotDetected text is shown, and the download panel is
                            // offered with Reset disabled.
                            myWindow.label_FixType.Content = "Helix Mod (DirectX 9)";
                            Grid_Hotkey.Visibility = Visibility.Collapsed;
                            Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                            Grid_GeneralSettings.Visibility = Visibility.Collapsed;
                            textBlock_Error.Visibility = Visibility.Visible;
                            textBlock_Error.SetResourceReference(TextBlock.TextProperty, "HelixVersionNotDetected");

                            StackPanel_DownloadIni.Visibility = Visibility.Visible;
                            button_DownloadIni.IsEnabled = true;
                            button_IniReset.IsEnabled = false;
                        }
                    }
                    else if (Regex.Match(Path.GetFileName(fixProfile.ActiveIniPaths[0]), "^d3dx.*", RegexOptions.IgnoreCase).Success)
                    {
                        // 3dmigoto DirectX 10, 3dmigoto DirectX 11 and Geo-11 share the migoto
                        // reader and the same set of feature grids. The old 3dmigoto type gets its
                        // own branch below. Other wrapper types with a d3dx-named ini match
                        // neither branch and keep the defaults set above.
                        if (fixProfile.WrapperType == WrapperType._3dmigoto_DX10 ||
                            fixProfile.WrapperType == WrapperType._3dmigoto_DX11 ||
                            fixProfile.WrapperType == WrapperType.Geo11)
                        {
                            if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11)
                            {
                                myWindow.label_FixType.Content = "3dmigoto (DirectX 11)";
                                // The update button was collapsed at the top of the method. It
                                // appears only for an installed DirectX 11 3dmigoto fix for which
                                // visionHelper reports an update.
                                if (visionHelper.is3DMigotoUpdateAvailable(fixProfile)&&fixProfile.FixInstalled)
                                {
                                    button_UpdateMigoto.Visibility = Visibility.Visible;
                                }
                            }
                            else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX10)
                            {
                                myWindow.label_FixType.Content = "3dmigoto (DirectX 10)";
                            }
                            else if (fixProfile.WrapperType == WrapperType.Geo11)
                            {
                                myWindow.label_FixType.Content = "Geo-11 (DirectX 11)";
                            }

                            comboBox_KeyType.SetResourceReference(ToolTipProperty, "KeyTypeMigotoToolTip");

                            Grid_Hotkey.Visibility = Visibility.Visible;
                            // The Xbox key list is filled before the hotkey controls are reset and
                            // the ini is parsed.
                            migoto.fillComboboxXboxKeys();
                            migoto.resetAndDisableHotkeyGui();
                            Grid_FixConfigSave.Visibility = Visibility.Visible;
                            textBlock_Error.Visibility = Visibility.Hidden;
                            try
                            {
                                migoto.readIniFile(fixProfile.ActiveIniPaths[i]);
                                label_TryToRead.Content = "1. Versuch erfolgreich";
                            }
                            catch (Exception ex)
                            {
                                // The failure handling also collapses the general ini settings
                                // grid, shows ParseError and returns before the feature grids and
                                // ini-path labels are set.
                                VisionHelper.LogError(ex);

                                label_TryToRead.Content = "Fehlgeschlagen";
                                Grid_Hotkey.Visibility = Visibility.Collapsed;
                                Grid_General_Ini_Settings.Visibility = Visibility.Collapsed;
                                Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                                textBlock_Error.Visibility = Visibility.Visible;
                                textBlock_Error.SetResourceReference(TextBlock.TextProperty, "ParseError");
                                return;
                            }

                            // After a good parse the hotkey controls are built, and
                            // setGuiGeneralIniSettings then fills the general settings from the
                            // profile.
                            migoto.fillComboBoxHotkeys();
                            currentHotkeyIndex = comboBox_Hotkeys.SelectedIndex;
                            migoto.createAndSetHotkeyGui(currentHotkeyIndex);
                            //get and set values for the general settings
                            migoto.setGuiGeneralIniSettings(fixProfile);

                            // Each feature grid below is shown only when visionHelper reports
                            // support for this profile. When the driver-profile grid is hidden,
                            // resetGuiDriverProfiles is also called.
                            if (visionHelper.isDriverProfileInstallSupported(fixProfile))
                            {
                                Grid_Driver_Profile_Settings.Visibility = Visibility.Visible;
                                migoto.setGuiDriverProfiles();
                            }
                            else
                            {
                                Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                                migoto.resetGuiDriverProfiles();
                            }

                            // Side-by-side support controls the alternative 3D mode grid.
                            if (myWindow.visionHelper.isSideBySideSupported(fixProfile))
                                Grid_Alternative3DMode.Visibility = Visibility.Visible;
                            else
                                Grid_Alternative3DMode.Visibility = Visibility.Collapsed;

                            // Force-fullscreen-on-key-press support controls its own grid.
                            if (myWindow.visionHelper.isForceFullScreenOnKeyPressSupported(fixProfile))
                                Grid_ForceFullscreenOnKeyPress.Visibility = Visibility.Visible;
                            else
                                Grid_ForceFullscreenOnKeyPress.Visibility = Visibility.Collapsed;

                            // Software mouse cursor support controls its own grid.
                            if (myWindow.visionHelper.isSoftwareMouseCursorSupported(fixProfile))
                                Grid_SoftwareMouseSupport.Visibility = Visibility.Visible;
                            else
                                Grid_SoftwareMouseSupport.Visibility = Visibility.Collapsed;

                            // When upscaling is supported, both upscaling grids are shown and the
                            // override checkboxes keep their current captions. When it is not, the
                            // grids are hidden and the checkbox captions are set back to the
                            // OverrideScreenWidth and OverrideScreenHeight resources.
                            if (myWindow.visionHelper.isUpscalingSuported(fixProfile))
                            {
                                Grid_EnableUpscaling.Visibility = Visibility.Visible;
                                Grid_UpscalingMode.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                Grid_EnableUpscaling.Visibility = Visibility.Collapsed;
                                Grid_UpscalingMode.Visibility = Visibility.Collapsed;
                                checkBox_OverrideScreenWidth.SetResourceReference(ContentProperty, "OverrideScreenWidth");
                                checkBox_OverrideScreenHeight.SetResourceReference(ContentProperty, "OverrideScreenHeight");
                            }
                        }
                        else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11_old)
                        {
                            // The old 3dmigoto type gets no hotkey editing: a resource text
                            // explains this, the grids are hidden and Reset is disabled.
                            label_FixType.SetResourceReference(ContentProperty, "MigotoOld");
                            Grid_Hotkey.Visibility = Visibility.Collapsed;
                            Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                            textBlock_Error.Visibility = Visibility.Visible;
                            textBlock_Error.SetResourceReference(TextBlock.TextProperty, "HotkeysNotSupportedMigoto");
                            button_IniReset.IsEnabled = false;
                        }
                    }
                    else if (Regex.Match(Path.GetFileName(fixProfile.ActiveIniPaths[0]), "^3DVisionWrapper.*", RegexOptions.IgnoreCase)
                        .Success)
                    {
                        myWindow.label_FixType.Content = "OpenGL 3D Vision Wrapper";
                        // For the OpenGL wrapper, versions below 3.67 report that hotkeys are
                        // unsupported and Reset is disabled. Newer versions only get a key-type
                        // tooltip, chosen by the 7.19 threshold, and in both cases the hotkey grid
                        // stays collapsed.
                        if (openGlWrapper.isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "3.67"))
                        {
                            Grid_Hotkey.Visibility = Visibility.Collapsed;
                            Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                            textBlock_Error.Visibility = Visibility.Visible;
                            textBlock_Error.SetResourceReference(TextBlock.TextProperty, "HotkeysNotSupportedOpenGL");
                            button_IniReset.IsEnabled = false;
                        }
                        else
                        {
                            if (openGlWrapper.isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "7.19"))
                                comboBox_KeyType.SetResourceReference(ToolTipProperty, "KeyTypeOpenGlToolTip");
                            else
                                comboBox_KeyType.SetResourceReference(ToolTipProperty, "KeyTypeOpenGlNewVersionToolTip");

                            Grid_Hotkey.Visibility = Visibility.Collapsed;
                        }
                    }
                    else if (Regex.Match(Path.GetFileName(fixProfile.ActiveIniPaths[0]), "^Vk3DVision.*", RegexOptions.IgnoreCase).Success)
                    {
                        // The Vulkan wrapper has no editable hotkeys. All grids are hidden, no
                        // error text is shown and Reset is disabled.
                        myWindow.label_FixType.Content = "Vulkan Wrapper";

                        Grid_Hotkey.Visibility = Visibility.Collapsed;
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                        textBlock_Error.Visibility = Visibility.Collapsed;
                        button_IniReset.IsEnabled = false;
                    }
                }
                else //fixProfile.ActiveIniPaths.Count==0
                {
                    // With no active ini nothing is parsed. Only the fix-type label is set from
                    // WrapperType ("-" for any unlisted type), and the hotkey and driver grids are
                    // hidden.
                    if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_old)
                    {
                        label_FixType.SetResourceReference(ContentProperty, "HelixModOld");
                    }
                    else if (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new)
                    {
                        myWindow.label_FixType.Content = "Helix Mod (DirectX 9)";
                    }
                    else if (fixProfile.WrapperType == WrapperType.Helixmod_DX11)
                    {
                        myWindow.label_FixType.Content = "Helix Mod (DirectX 11)";
                    }
                    else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11)
                    {
                        myWindow.label_FixType.Content = "3dmigoto (DirectX 11)";
                    }
                    else if (fixProfile.WrapperType == WrapperType.Geo11)
                    {
                        myWindow.label_FixType.Content = "Geo-11 (DirectX 11)";
                    }
                    else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX11_old)
                    {
                        label_FixType.SetResourceReference(ContentProperty, "MigotoOld");
                    }
                    else if (fixProfile.WrapperType == WrapperType._3dmigoto_DX10)
                    {
                        myWindow.label_FixType.Content = "3dmigoto (DirectX 10)";
                    }
                    else if (fixProfile.WrapperType == WrapperType.OpenGLWrapper)
                    {
                        myWindow.label_FixType.Content = "OpenGL 3D Vision Wrapper";
                    }
                    else if (fixProfile.WrapperType == WrapperType.VulkanWrapper)
                    {
                        myWindow.label_FixType.Content = "Vulkan Wrapper";
                    }
                    else
                    {
                        myWindow.label_FixType.Content = "-";
                    }

                    Grid_Hotkey.Visibility = Visibility.Collapsed;
                    Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                }

                //Ini not existing
                if (fixProfile.ActiveIniPaths.Count == 0 && !fixProfile.IniFileProvided)
                {
                    // No active ini and none provided: the create-ini button is offered instead of
                    // a path. The NoIniProvided text is assigned, but the label is collapsed right
                    // after.
                    label_IniPath01.SetResourceReference(ContentProperty, "NoIniProvided");
                    myWindow.label_IniPath01.Visibility = Visibility.Collapsed;
                    myWindow.Grid_IniPath02.Visibility = Visibility.Collapsed;
                    myWindow.button_CreateIni.Visibility = Visibility.Visible;
                    Grid_Hotkey.Visibility = Visibility.Collapsed;
                    Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // A provided ini with no active path, no download URL and a known wrapper
                    // cannot be downloaded, so it is treated like the case above and offers
                    // creation.
                    if (fixProfile.ActiveIniPaths.Count == 0 &&
                        fixProfile.IniFileProvided &&
                        fixProfile.DownloadUrls.Count == 0 &&
                        fixProfile.WrapperType != WrapperType.None)
                    {
                        label_IniPath01.SetResourceReference(ContentProperty, "NoIniProvided");
                        myWindow.label_IniPath01.Visibility = Visibility.Collapsed;
                        myWindow.Grid_IniPath02.Visibility = Visibility.Collapsed;
                        myWindow.button_CreateIni.Visibility = Visibility.Visible;
                        Grid_Hotkey.Visibility = Visibility.Collapsed;
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                    }
                    else if (fixProfile.ActiveIniPaths.Count == 1 &&
                             !fixProfile.IniFileProvided &&
                             fixProfile.FixInstalled &&
                             fixProfile.ActiveIniPaths[0].EndsWith("custom.ini"))
                    {
                        // A single active custom.ini on an installed fix without a provided ini
                        // also counts as having no ini, so the create button is shown and the path
                        // label hidden.
                        label_IniPath01.SetResourceReference(ContentProperty, "NoIniProvided");
                        myWindow.label_IniPath01.Visibility = Visibility.Collapsed;
                        myWindow.Grid_IniPath02.Visibility = Visibility.Collapsed;
                        myWindow.button_CreateIni.Visibility = Visibility.Visible;
                        Grid_Hotkey.Visibility = Visibility.Collapsed;
                        Grid_Driver_Profile_Settings.Visibility = Visibility.Collapsed;
                    }
                    else if (fixProfile.ActiveIniPaths.Count == 0)
                    {
                        // The remaining no-ini case, where a download is possible, shows a dash in
                        // the lighter brush that the hover handler also uses.
                        myWindow.label_IniPath01.Visibility = Visibility.Visible;
                        myWindow.label_IniPath01.Content = "-";
                        label_IniPath01.Foreground = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));
                        myWindow.Grid_IniPath02.Visibility = Visibility.Collapsed;
                    }
                    else if (fixProfile.ActiveIniPaths.Count > 0)
                    {
                        // Otherwise the first active path is shown in the darker brush that the
                        // MouseLeave handler restores.
                        myWindow.label_IniPath01.Visibility = Visibility.Visible;
                        myWindow.label_IniPath01.Content = fixProfile.ActiveIniPaths[0];
                        label_IniPath01.Foreground = new SolidColorBrush(Color.FromArgb(255, 117, 119, 120)); 
                        myWindow.Grid_IniPath02.Visibility = Visibility.Collapsed;
                    }
                }

                // A second active path gets its own clickable row. With three or more paths, only
                // the first two are shown.
                if (fixProfile.ActiveIniPaths.Count > 1)
                {
                    myWindow.label_IniPath01.Visibility = Visibility.Visible;
                    myWindow.label_IniPath02.Content = fixProfile.ActiveIniPaths[1];
                    myWindow.Grid_IniPath02.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // Reached when the selected item is null or the global profile list is empty even
                // though the filtered view had entries.
                showMessageInTabInstallation("NoGamesInstalled");
            }
        }

        /// <summary>
        /// Returns whether the filtered view holds any profile and enables edit and remove to
        /// match. When a filter text is set, the NoGamesFound label is changed to the NoMatchFound
        /// resource followed by the filter in quotes. Example: filter abc gives the resource text
        /// plus " 'abc'.".
        /// </summary>
        private bool setGuiState()
        {
            if (collectionView.Count > 0)
            {
                hideMessageInTabInstallation();
                button_EditProfile.IsEnabled = true;
                button_RemoveProfile.IsEnabled = true;
                return true;
            }
            else
            {
                showMessageInTabInstallation("NoGamesInstalled");
                if (!string.IsNullOrEmpty(textBox_GameFilter.Text))
                {
                    NoGamesFound.Content = (string)FindResource("NoMatchFound") + " '" + textBox_GameFilter.Text + "'.";
                }
                button_EditProfile.IsEnabled = false;
                button_RemoveProfile.IsEnabled = false;
                return false;
            }
        }

        /// <summary>
        /// SelectionChanged is a routed event that also bubbles up from nested selectors such as
        /// combo boxes inside a tab. The Source check keeps those from re-running the tab setup,
        /// and events before the window has loaded are ignored.
        /// </summary>
        private async void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!myWindow.IsLoaded || !(e.Source is TabControl))
                return;

            //not async anymore, because of too many gui issues
            DisplayProfiles.AutoDetectProfile(PlayMode.None);
            var fixProfile = (FixProfile)collectionView.CurrentItem;
            
            Console.WriteLine("----tabControl.SelectedIndex: " + tabControl.SelectedIndex);

            if (!myWindow.IsLoaded)
                return;

            // Tab index mapping: 0 installation, 1 profile editing, 2 hotkeys, 3 drivers view
            // refresh, 4 Nvidia settings, 5 only resets the window size. Any other index just
            // hides the no-games label.
            if (tabControl.SelectedIndex == 0)
            {
                setTabInstallation();
            }
            else if (tabControl.SelectedIndex == 1)
            {
                setTabEditProfile();
                setNormalGuiSize(false);
            }
            else if (tabControl.SelectedIndex == 2)
            {
                setTabHotkeys();
                setNormalGuiSize(false);
            }
            else if (tabControl.SelectedIndex == 3)
            {
                // This handler is async void, so an exception escaping the await would be raised
                // on the dispatcher. The cast and the refresh are therefore wrapped, and failures
                // are only logged.
                try
                {
                    var viewModel = (DriversViewModel)DriversView.DataContext;
                    await viewModel.RefreshInstanceAsync();
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                }
            }
            else if(tabControl.SelectedIndex == 4)
            {
                setNormalGuiSize(false);
                setTabNvidiaSettings(false);
                NoGamesFound.Visibility = Visibility.Collapsed;
            }
            else if (tabControl.SelectedIndex == 5)
            {
                setNormalGuiSize(false);
            }
            else
            {
                NoGamesFound.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Both ini-path labels share this handler. The sender's Name picks which active path is
        /// opened, and each index is checked against the count first. UseShellExecute makes the
        /// shell open the file with its associated program instead of trying to run it as an
        /// executable.
        /// </summary>
        private void label_IniPath_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var fixProfile = (FixProfile)collectionView.CurrentItem;

            if (fixProfile.ActiveIniPaths.Count > 0)
            {
                if ((sender as Label).Name == "label_IniPath01")
                {
                    Process.Start(new ProcessStartInfo(fixProfile.ActiveIniPaths[0]) { UseShellExecute = true });
                }
            }
            if (fixProfile.ActiveIniPaths.Count > 1)
            {
                if ((sender as Label).Name == "label_IniPath02")
                {
                    Process.Start(new ProcessStartInfo(fixProfile.ActiveIniPaths[1]) { UseShellExecute = true });
                }
            }
        }

        /// <summary>
        /// Hover look for the path labels: a hand cursor and the lighter brush, applied only to the
        /// label that raised the event.
        /// </summary>
        private void label_IniPath_MouseEnter(object sender, MouseEventArgs e)
        {
            var fixProfile = (FixProfile)collectionView.CurrentItem;

            if (fixProfile.ActiveIniPaths.Count > 0)
            {
                if ((sender as Label).Name == "label_IniPath01")
                {
                    label_IniPath01.Cursor = Cursors.Hand;
                    label_IniPath01.Foreground = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));
                }
            }
            if (fixProfile.ActiveIniPaths.Count > 0)
            {
                if ((sender as Label).Name == "label_IniPath02")
                {
                    label_IniPath02.Cursor = Cursors.Hand;
                    label_IniPath02.Foreground = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));
                }
            }
        }

        /// <summary>
        /// Restores the arrow cursor and the darker brush that setTabHotkeys uses for a shown path,
        /// so leaving a label undoes the MouseEnter styling.
        /// </summary>
        private void label_IniPath_MouseLeave(object sender, MouseEventArgs e)
        {
            var fixProfile = (FixProfile)collectionView.CurrentItem;

            if (fixProfile.ActiveIniPaths.Count > 0)
            {
                if ((sender as Label).Name == "label_IniPath01")
                {
                    label_IniPath01.Foreground = new SolidColorBrush(Color.FromArgb(255, 117, 119, 120));
                    label_IniPath01.Cursor = Cursors.Arrow;
                }
            }
            if (fixProfile.ActiveIniPaths.Count > 0)
            {
                if ((sender as Label).Name == "label_IniPath02")
                {
                    label_IniPath02.Foreground = new SolidColorBrush(Color.FromArgb(255, 117, 119, 120));
                    label_IniPath02.Cursor = Cursors.Arrow;

                }
            }
        }

        /// <summary>
        /// Enter clears both the logical focus in the window's focus scope and the keyboard focus,
        /// so the text box loses focus as if the user had clicked elsewhere. A TextBox.Text binding
        /// with the default LostFocus trigger writes its value back at that point.
        /// </summary>
        internal void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                FocusManager.SetFocusedElement(FocusManager.GetFocusScope(myWindow), null);
                Keyboard.ClearFocus();
            }
        }
    }
}
