/*
 * Event handlers and helpers for the main window's profile editor, advanced settings and hotkey
 * pages. Most of them react to control events by toggling other controls, saving settings, or
 * passing work to the visionHelper, cmu, DriverUpdate and Katanga objects. Game engine detection
 * is the longest path. getGameEngine asks the PC Gaming Wiki API (first by Steam app id, then by
 * title) and falls back to the Wikipedia API. The engine name it returns feeds
 * addUniversalFixDataToEditProfile, which may fill the profile's download URL or web link after
 * asking the user. The fix reinstall and update handlers set a group of flags on visionHelper
 * before calling uninstallFix and then downloadFix, so the flags have to come first.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Net;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using FixManager.Helpers;
using FixManager.Model;
using FixManager.Update;
using IniParser;
using IniParser.Model;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NvAPIWrapper.DRS;
using FixManager.Wrapper.Cmu;
using Action = System.Action;
using Application = System.Windows.Application;
using CheckBox = System.Windows.Controls.CheckBox;
using Clipboard = System.Windows.Clipboard;
using ComboBox = System.Windows.Controls.ComboBox;
using DataObject = System.Windows.DataObject;
using Key = System.Windows.Input.Key;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using KeyConverter = FixManager.Wrapper.Cmu.KeyConverter;
using KeyHelper = FixManager.Helpers.KeyHelper;
using MessageBoxOptions = System.Windows.MessageBoxOptions;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using MouseWheelEventArgs = System.Windows.Input.MouseWheelEventArgs;
using RadioButton = System.Windows.Controls.RadioButton;
using RegistryKey = Microsoft.Win32.RegistryKey;
using TextBox = System.Windows.Controls.TextBox;
using Timer = System.Timers.Timer;
using VirtualKeyExtensions = FixManager.Wrapper.Cmu.VirtualKeyExtensions;



namespace FixManager
{
    public partial class MainWindow : Window
    {
        #region GUI - Fix Profile: Edit Profile --> Fix Path
        /// <summary>
        /// Passes the raw text of textBox_RelativeGameIniPath03, unchanged, to
        /// openPathInWindowsExplorer.
        /// </summary>
        private void button_OpenPathInExplorer03_Click(object sender, RoutedEventArgs e)
        {
            openPathInWindowsExplorer(textBox_RelativeGameIniPath03.Text);
        }
        #endregion



        #region GUI --> Resolution Calculator
        /// <summary>
        /// Only the first monitor technology entry (index 0) allows Grid_GSyncMode2D. Any other
        /// choice also unchecks checkBox_GSyncMode2D, so a disabled option cannot stay switched on.
        /// </summary>
        private void comboBox_MonitorTechnology2D_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection events can fire while the window is still being built from XAML. Returning
            // until it has loaded keeps this handler from changing other controls during startup.
            if (!myWindow.IsLoaded) return;
            if (comboBox_MonitorTechnology2D.SelectedIndex == 0)
            {
                Grid_GSyncMode2D.IsEnabled = true;
            }
            else
            {
                checkBox_GSyncMode2D.IsChecked = false;
                Grid_GSyncMode2D.IsEnabled = false;
            }
        }
        #endregion



        #region GUI --> Depth Multiplier Override
        /// <summary>
        /// Index 0 means the profile follows the global depth multiplier, so the slider is reset to
        /// the saved global value and the label is greyed out. Index 1 only re-enables the label
        /// and leaves the slider at its current value as the starting override.
        /// </summary>
        private void comboBox_OverrideDepthMultiplier_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!myWindow.IsLoaded) return;
            //Use global Depth Multiplier
            if (comboBox_OverrideDepthMultiplier.SelectedIndex == 0)
            {
                label_DepthMultiplierProfile.IsEnabled = false;
                slider_DepthMultiplierProfile.Value = Properties.Settings.Default.DepthMultiplier;
            }

            //Override global Depth Multiplier
            else if (comboBox_OverrideDepthMultiplier.SelectedIndex == 1)
            {
                label_DepthMultiplierProfile.IsEnabled = true;
            }
        }
        #endregion



        #region GUI --> 2D Profile --> Disable G-Sync if OLED
        /// <summary>
        /// Unchecking disables the sync-mode grid and clears its checkbox. Checking re-enables the
        /// grid only when the technology combo box is on index 0; with any other index the grid
        /// keeps its current state.
        /// </summary>
        private void checkBox_MonitorTechnology2D_Click(object sender, RoutedEventArgs e)
        {
            if (checkBox_MonitorTechnology2D.IsChecked == false)
            {
                checkBox_GSyncMode2D.IsChecked = false;
                Grid_GSyncMode2D.IsEnabled = false;
            }
            else if (comboBox_MonitorTechnology2D.SelectedIndex == 0)
            {
                Grid_GSyncMode2D.IsEnabled = true;
            }
        }
        #endregion



        #region GUI --> Detect Game Engine

        /// <summary>
        ///     Retrieve the engine / game type from PC Gaming Wiki
        /// </summary>
        /// <param name="gameTitle"> Game Title that should be searched for in the PC Gaming Wiki database </param>
        /// <param name="steamAppId"> Steam App ID - if passed, we can validate and use the game title that was detected by the Steam Store </param>
        private string getGameEngine(string gameTitle, string steamAppId, WikiApi? wikiApi = null)
        {
            const string pcGamingWikiApiUrl = "https://www.pcgamingwiki.com/w/api.php";
            const string wikipediaApiUrl = "https://en.wikipedia.org/w/api.php";

            // pcgamingwiki.com
            try
            {
                // A null wikiApi means both sources are tried in order, while a specific value
                // limits the lookup to that one API. Any exception in this block, including a
                // failed Steam query, is logged, and control then falls through to the Wikipedia
                // attempt.
                if (wikiApi == WikiApi.PcGamingWiki || !wikiApi.HasValue)
                {
                    string pcGamingWikiData = "";

                    // 1. try detection via Steam app id
                    if (!String.IsNullOrEmpty(steamAppId))
                    {
                        using (WebClient webClient = new WebClient())
                        {
                            string steamApiQuery = $"{pcGamingWikiApiUrl}?action=askargs&conditions=Steam%20AppID::{steamAppId}&format=json";
                            // The askargs query asks for pages whose Steam AppID property equals
                            // the given id. The title of the first result page then becomes the
                            // search title for the next query.
                            JObject dataSteam = JObject.Parse(webClient.DownloadString(steamApiQuery));

                            try
                            {
                                // The first result's fulltext field is the page title. If the JSON
                                // lacks any step of this path, the expression throws and the catch
                                // falls back to the caller's title.
                                pcGamingWikiData = (string) dataSteam.First.First["results"].First.First["fulltext"];
                                if (pcGamingWikiData != gameTitle)
                                    Console.WriteLine("Game title corrected from " + gameTitle + " to: " + pcGamingWikiData + " (API: PC Gaming Wiki)");
                            }
                            catch
                            {
                                pcGamingWikiData = gameTitle;
                                Console.WriteLine("Game title could not be detected on PC Gaming Wiki via Steam App ID");
                            }
                        }
                    }

                    // 2. try detection via given game title from in-game process
                    if (string.IsNullOrEmpty(pcGamingWikiData))
                        pcGamingWikiData = gameTitle;

                    if (!string.IsNullOrEmpty(pcGamingWikiData))
                    {
                        // The title is trimmed and percent-escaped so that spaces and symbols
                        // survive in the query string; for example "Some Game" becomes
                        // "Some%20Game".
                        pcGamingWikiData = Uri.EscapeDataString(pcGamingWikiData.Trim());

                        using (WebClient webClient = new WebClient())
                        {
                            string gameTitleApiQuery =
                                $"{pcGamingWikiApiUrl}?action=query&titles={pcGamingWikiData}&format=json&formatversion=2&prop=revisions&rvprop=content";
                            // This returns the raw wikitext of the page, and the engine is read
                            // from the infobox template text with a regex rather than from parsed
                            // JSON.
                            string gameTitleData = webClient.DownloadString(gameTitleApiQuery);

                            // Matches the literal game/row/engine| followed by every character up
                            // to, but not including, the next pipe or closing brace, so only the
                            // first engine row is read. Example: "{{Infobox
                            // game/row/engine|ExampleEngine}}" gives the match
                            // "game/row/engine|ExampleEngine", and cutting the 16-character prefix
                            // leaves "ExampleEngine".
                            string pattern = "game/row/engine\\|((?![\\|\\}]).)*";
                            Match m = Regex.Match(gameTitleData, pattern, RegexOptions.IgnoreCase);
                            if (m.Success)
                            {
                                // Remove unneeded characters
                                // Cut off the first 16 characters: game/row/engine|
                                string geType = m.Value.Substring(16);

                                // Cut off everything up to the first pipe
                                int pipePosition = geType.IndexOf("|");
                                if (pipePosition >= 0) geType = geType.Substring(pipePosition + 1);

                                // Returning here skips Wikipedia entirely once PC Gaming Wiki has
                                // named an engine.
                                Console.WriteLine(gameTitle + " \t " + geType + "\t (API: PC Gaming Wiki)");
                                return geType;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                Console.WriteLine("Error retrieving Game Engine Info via PC Gaming Wiki");
            }

            #region Wikipedia API

            // wikipedia
            try
            {
                // Runs when Wikipedia was requested, or when no source was given and PC Gaming
                // Wiki produced no engine. Unlike the first block, an exception here makes the
                // method return null at once.
                if (wikiApi == WikiApi.Wikipedia || !wikiApi.HasValue)
                {
                    // Wikipedia seems to have a large database for game engines, e.g.Portal 2 (which has no seperate game engine page on pcgamingwiki.com)
                    if (!string.IsNullOrEmpty(gameTitle))
                    {
                        string wikipediaGameTitleData = "";

                        using (WebClient webClient = new WebClient())
                        {
                            // This query uses the caller's original title; the title corrected via
                            // the Steam id above is not reused here.
                            string wikipediaGameTitleApiQuery =
                                $"{wikipediaApiUrl}?action=query&titles={Uri.EscapeDataString(gameTitle)}&format=json&formatversion=2&prop=revisions&rvprop=content";

                            string wikipediaGameTitleApiResult = webClient.DownloadString(wikipediaGameTitleApiQuery);

                            JObject wikipediaGameTitleData_jObj = JObject.Parse(wikipediaGameTitleApiResult);

                            try
                            {
                                // With formatversion=2 the pages come back as an array, so First
                                // is the single requested page and its content field holds the
                                // wikitext. A missing page makes this path throw, which the catch
                                // below handles.
                                wikipediaGameTitleData =
                                    (string) wikipediaGameTitleData_jObj["query"]["pages"].First["revisions"].First["content"];

                                // Detect redirects
                                string redirectPattern = "REDIRECT \\[\\[((?![#\\]]).)*";
                                // A redirect page's text looks like "#REDIRECT [[Some Title]]".
                                // The pattern stops before any # or ], and Substring(11) removes
                                // "REDIRECT [[" to leave the target title "Some Title".
                                Match redirectMatch = Regex.Match(wikipediaGameTitleData, redirectPattern, RegexOptions.IgnoreCase);
                                if (redirectMatch.Success)
                                {
                                    wikipediaGameTitleData = redirectMatch.Value.Substring(11);

                                    if (wikipediaGameTitleData != gameTitle)
                                        Console.WriteLine("Game title corrected from " + gameTitle + " to: " + wikipediaGameTitleData + " (API: Wikipedia)");

                                    wikipediaGameTitleApiQuery =
                                        $"{wikipediaApiUrl}?action=query&titles={Uri.EscapeDataString(wikipediaGameTitleData)}&format=json&formatversion=2&prop=revisions&rvprop=content";
                                    // Only the raw result is replaced, so the engine pattern below
                                    // runs on the redirect target's wikitext. Without a redirect
                                    // it runs on the first response.
                                    wikipediaGameTitleApiResult = webClient.DownloadString(wikipediaGameTitleApiQuery);
                                }
                                else
                                {
                                    wikipediaGameTitleData = gameTitle;
                                }
                            }
                            catch
                            {
                                wikipediaGameTitleData = gameTitle;
                            }

                            // pattern for the next match
                            // |engine=[[RenderWare|RW]]<br />[[Turbografx-16 emulator|PCE]]|
                            string pattern = "engine[ ]*=[ ]*\\[\\[((?!\\]).)*";
                            // Traced with the sample in the comment above: the match is
                            // "engine=[[RenderWare|RW". Cutting through the first "[[" gives
                            // "RenderWare|RW", and cutting after the pipe leaves the display text
                            // "RW". A link without a pipe, such as engine=[[Foo (game engine)]],
                            // ends up as "Foo (game engine)".
                            Match m = Regex.Match(wikipediaGameTitleApiResult, pattern, RegexOptions.IgnoreCase);

                            if (m.Success)
                            {
                                string geType = m.Value;

                                // Cut of engine=[
                                int firstCutIndex = geType.IndexOf("[");
                                geType = geType.Substring(firstCutIndex + 2);

                                // Cut of: |XXX
                                int cutIndex = geType.IndexOf("|");
                                if (cutIndex >= 0) geType = geType.Substring(cutIndex + 1);

                                Console.WriteLine(gameTitle + " \t " + geType + "\t (API: Wikipedia)");
                                return geType;
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any Wikipedia failure returns null here instead of reaching the shared
                // not-detected message below.
                Console.WriteLine("Error retrieving Game Engine Info via Wikipedia");
                return null;
            }

            #endregion

            // Reached when neither source produced a match, or when the selected source was
            // skipped or found nothing.
            Console.WriteLine(gameTitle + " - No Game Engine detected");
            return null;
        }

        /// <summary>
        /// Offers a preset fix for four engine names, compared case-insensitively; any other name,
        /// including null, does nothing. A non-empty download URL box makes the method return
        /// early, so an existing URL is never replaced. Two cases set the web link and call
        /// getHelixApiData to fill the rest of the profile, the other two write a download URL
        /// directly, and every case acts only after the user answers yes.
        /// </summary>
        private void addUniversalFixDataToEditProfile(string gameEngine)
        {
            if (!string.IsNullOrEmpty(textBox_Url.Text))
            {
                return;
            }

            if (string.Equals(gameEngine, "Unreal Engine 4", StringComparison.OrdinalIgnoreCase))
            {
                CustomDialog dialog = new CustomDialog(String.Format((string)FindResource("AddUniversalFixDialog"), gameEngine), DialogButtons.YesNo, 404, 216);
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    textBox_WebLink.Text = "https://helixmod.blogspot.com/2019/12/unreal-engine-4-universal-fix-2.html";
                    getHelixApiData();
                }
            }
            else if (string.Equals(gameEngine, "Frostbite 3", StringComparison.OrdinalIgnoreCase))
            {
                // For this case and the next two, " Engine" is appended to the name shown in the
                // dialog, unlike the first case.
                CustomDialog dialog = new CustomDialog(String.Format((string)FindResource("AddUniversalFixDialog"), gameEngine + " Engine"), DialogButtons.YesNo, 404, 216);
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    textBox_Url.Text = "https://fixes.example/Universal_Fixes/Universal.Fixes-3Dmigoto.1.3.11.x64-3DFix.Frostbite3.Engine.zip";
                }
            }
            else if (string.Equals(gameEngine, "Telltale Tool", StringComparison.OrdinalIgnoreCase))
            {
                CustomDialog dialog = new CustomDialog(String.Format((string)FindResource("AddUniversalFixDialog"), gameEngine + " Engine"), DialogButtons.YesNo, 404, 216);
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    textBox_Url.Text = "https://fixes.example/Batman+-+The+Telltale+Series+(WIP).7z";
                }
            }
            else if (string.Equals(gameEngine, "Unity", StringComparison.OrdinalIgnoreCase))
            {
                CustomDialog dialog = new CustomDialog(String.Format((string)FindResource("AddUniversalFixDialog"), gameEngine + " Engine"), DialogButtons.YesNo, 404, 216);
                var result = dialog.ShowDialog();
                if (result == true)
                {
                    textBox_WebLink.Text = "http://helixmod.blogspot.com/2018/09/unity-universal-fix.html";
                    // Besides the web link, this case also fills the launcher arguments with an
                    // exclusive window mode option.
                    textBox_GameLauncherArguments.Text = "-window-mode exclusive";
                    getHelixApiData();
                }
            }
        }

        /// <summary>
        /// Runs detection using the title and Steam id boxes. On success the engine text is placed
        /// in the combo box with its SelectionChanged handler detached, so the universal fix offer
        /// is not triggered twice. The single explicit call at the end runs whether or not
        /// detection succeeded, using whatever text the combo box holds.
        /// </summary>
        private void button_DetectGameEngine_Click(object sender, RoutedEventArgs e)
        {
            string gameEngine = getGameEngine(textBox_GameTitle.Text, textBox_SteamAppId.Text);
            if (String.IsNullOrEmpty(gameEngine))
            {
                CustomDialog dialog = new CustomDialog((string)FindResource("UniversalFixDetectionError"), DialogButtons.OK, 404, 216);
                dialog.ShowDialog();
            }
            else
            {
                comboBox_GameEngine.SelectionChanged -= comboBox_GameEngine_SelectionChanged;
                comboBox_GameEngine.Text = gameEngine;
                comboBox_GameEngine.SelectionChanged += comboBox_GameEngine_SelectionChanged;
            }

            addUniversalFixDataToEditProfile(comboBox_GameEngine.Text);
        }

        /// <summary>
        ///     Press the - Search on Wikipedia - Button
        /// </summary>
        private void button_GameEngineWikipedia_Click(object sender, RoutedEventArgs e)
        {
            // The title is appended to the search URL as typed and opened in the default browser
            // through the shell; an empty title shows the error dialog instead.
            if (!String.IsNullOrEmpty(textBox_GameTitle.Text))
                Process.Start(new ProcessStartInfo("https://en.wikipedia.org/w/index.php?search=" + textBox_GameTitle.Text) { UseShellExecute = true });
            else
            {
                CustomDialog dialog = new CustomDialog((string)FindResource("TypeTitleError"), DialogButtons.OK, 404, 216);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        ///     Press the - Search on PC Gaming Wiki - Button
        /// </summary>
        private void button_PcGamingWiki_Click(object sender, RoutedEventArgs e)
        {
            // Same pattern as the Wikipedia search button, but against the PC Gaming Wiki search
            // page.
            if (!String.IsNullOrEmpty(textBox_GameTitle.Text))
                Process.Start(new ProcessStartInfo("https://pcgamingwiki.com/w/index.php?search=" + textBox_GameTitle.Text) { UseShellExecute = true });
            else
            {
                CustomDialog dialog = new CustomDialog((string)FindResource("TypeTitleError"), DialogButtons.OK, 404, 216);
                dialog.ShowDialog();
            }
        }

        /// <summary>
        ///     Re-applies the combobox text after the drop down has been closed
        /// </summary>
        private void comboBox_GameEngine_DropDownClosed(object sender, EventArgs e)
        {
            // Clearing the text before assigning the saved value makes the second assignment a
            // real change, so the text is applied again after the drop down closes. The console
            // lines only trace the values.
            ComboBox g = (ComboBox) sender;
            string comboText = g.Text;
            Console.WriteLine(g.Text);
            g.Text = "";
            g.Text = comboText;

            Console.WriteLine(g.Text);
            Console.WriteLine(comboText);
        }

        /// <summary>
        ///     Fires when a game engine selection has been made by the user, needed for adding the fix to the textbox
        /// </summary>
        private void comboBox_GameEngine_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!myWindow.IsLoaded) return;
            string gameEngine = (string) comboBox_GameEngine.SelectedValue;

            // Removes the " 5.6" suffix, so a value such as "X 5.6" becomes "X" and can then equal
            // one of the engine names checked in addUniversalFixDataToEditProfile.
            if (!String.IsNullOrEmpty(gameEngine))
                gameEngine = gameEngine.Replace(" 5.6", ""); // UE4 5.6 needs to be cut off

            addUniversalFixDataToEditProfile(gameEngine);
        }

        #endregion



        #region GUI --> Advanced Settings

        #region Download/Update 3Dmigoto from localfiles

        /// <summary>
        /// Right-clicking the fix button reinstalls the fix only when all of these hold: its
        /// wrapper is one of the two _3dmigoto_DX11 types, it is installed, it has download URLs,
        /// and its info.ini stores a wrapperVersion (section features) that differs from the
        /// profile's WrapperVersion. The user then confirms in a downgrade dialog.
        /// </summary>
        private void buttonFix_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            FixProfile selectedItem = (FixProfile) collectionView.CurrentItem;
            if (selectedItem.WrapperType == WrapperType._3dmigoto_DX11 || selectedItem.WrapperType == WrapperType._3dmigoto_DX11_old)
            {
                if (selectedItem.FixInstalled)
                {
                    if (selectedItem.DownloadUrls.Count != 0)
                    {
                        FileIniDataParser parser = new FileIniDataParser();
                        string infoIniPath = Path.Combine(selectedItem.FixProfilePath, "info.ini");
                        string wrapperVersionOld = "";

                        if (File.Exists(infoIniPath))
                        {
                            wrapperVersionOld = parser.ReadFile(infoIniPath)["features"]["wrapperVersion"];
                            if (wrapperVersionOld != selectedItem.WrapperVersion)
                            {
                                // We first display the downgrade dialog and give the user the option cancel the 3Dmigoto update
                                CustomDialog dialog3DMigo = new CustomDialog(String.Format((string)FindResource("Downgrade3dMigotoDialog"), "\t" + wrapperVersionOld, "\t" + selectedItem.WrapperVersion),
                                    DialogButtons.YesNo, 404, 216) {Width = 430, Height = 220};
                                var result3DMigo = dialog3DMigo.ShowDialog();
                                if (result3DMigo == true)
                                {
                                    // uninstallFix and downloadFix read these visionHelper flags,
                                    // so they are set before either call. They disable the game
                                    // start, the forced download, the backup and update prompts,
                                    // and chaining to the next download.
                                    visionHelper.continueWithFixInstall = true;
                                    visionHelper.startGameAfterDownload = false;
                                    visionHelper.forceFixDownload = false;
                                    visionHelper.showBackupDialog = false;
                                    visionHelper.show3dMigotoUpdateDialog = false;
                                    visionHelper.continueWithNextFixDownload = false;
                                    // ReinstallFixFromCache is forced on for this reinstall, and
                                    // the user's previous value is restored after downloadFix
                                    // returns.
                                    bool cacheSetting = Properties.Settings.Default.ReinstallFixFromCache;
                                    Properties.Settings.Default.ReinstallFixFromCache = true;
                                    visionHelper.uninstallFix(selectedItem);
                                    visionHelper.downloadFix(selectedItem);
                                    Properties.Settings.Default.ReinstallFixFromCache = cacheSetting;
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region Reset Filter & Reload Games from Search Dir

        private void ResetFilter_Click(object sender, RoutedEventArgs e)
        {
            // The current item is read before the filter text is emptied, so the same game can be
            // reselected and scrolled into view afterwards. With no current item, only the filter
            // is cleared.
            FixProfile selectedItem = (FixProfile) collectionView.CurrentItem;
            textBox_GameFilter.Text = "";
            if (selectedItem != null)
            {
                ListBox_Games.SelectedItem = selectedItem;
                ListBox_Games.ScrollIntoView(ListBox_Games.SelectedItem);
            }
        }

        private void checkBox_EnableCachedPaths_Click(object sender, RoutedEventArgs e)
        {
            // Cache info is written into the ini files only when the box becomes checked and at
            // least one game is installed; unchecking does nothing here.
            if (checkBox_EnableCachedPaths.IsChecked == true)
            {
                if (visionHelper.isAnyGameInstalled())
                {
                    visionHelper.addCacheInfoToIniFiles();
                }
            }
        }

        private void button_RefreshGameList_Click(object sender, RoutedEventArgs e)
        {
            // searchGames runs first, so the dialog reports collectionView.Count for the refreshed
            // list, that is, the number of items the view currently exposes.
            searchGames();
            CustomDialog dialog = new CustomDialog(String.Format((string)FindResource("SearchGamesResult"), collectionView.Count), DialogButtons.OK, 404, 216)
                {Width = 470};
            dialog.ShowDialog();
        }

        #endregion

        #region Display Driver Profile Management

        /// <summary>
        /// Removing a driver profile here only empties its path text box; neither remove handler
        /// touches a file.
        /// </summary>
        private void button_RemoveDriverProfile2D_Click(object sender, RoutedEventArgs e)
        {
            textBox_OriginalProfilePath.Text = "";
        }

        private void button_RemoveDriverProfile3D_Click(object sender, RoutedEventArgs e)
        {
            textBox_ModifiedProfilePath.Text = "";
        }

        #endregion
        
        #region Window Size

        private void myWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Size is saved only after startup has completed and outside compact mode, so neither
            // the initial layout nor the compact size overwrites the stored normal size.
            if (isAppStartCompleted && !compactGuiEnabled)
            {
                Properties.Settings.Default.WindowWidth = this.Width;
                Properties.Settings.Default.WindowHeight = this.Height;
                Console.WriteLine("Update Gui Width: " + Properties.Settings.Default.WindowWidth);
                Console.WriteLine("Update Gui Height: " + Properties.Settings.Default.WindowHeight);
            }
        }

        #endregion

        #region GUI --> Advanced Settings --> Select Default Profile

        /// <summary>
        /// The two startup options exclude each other: checking either one unchecks the other,
        /// while unchecking leaves the other unchanged.
        /// </summary>
        private void checkBox_DefaultProfileOnStartup_Click(object sender, RoutedEventArgs e)
        {
            if (checkBox_DefaultProfileOnStartup.IsChecked == true)
            {
                checkBox_ShowProfileSelectionOnStartup.IsChecked = false;
            }
        }

        private void checkBox_ShowProfileSelectionOnStartup_Click(object sender, RoutedEventArgs e)
        {
            if (checkBox_ShowProfileSelectionOnStartup.IsChecked == true)
            {
                checkBox_DefaultProfileOnStartup.IsChecked = false;
            }
        }

        #endregion

        #region GUI --> Advanced Settings --> Fix Compatibility Features

        /// <summary>
        /// The link checkbox and drop-down handlers differ only in the DisplayType they pass; all
        /// of them call fillComboboxesWithResolutions with the same false and true flags.
        /// </summary>
        private async void checkBox_LinkProfileToMonitor_Click(object sender, RoutedEventArgs e)
        {
            await fillComboboxesWithResolutions(false, DisplayType.Monitor, true);
        }

        private async void checkBox_LinkProfileToProjector_Click(object sender, RoutedEventArgs e)
        {
            await fillComboboxesWithResolutions(false, DisplayType.Projector, true);
        }
        
        private async void checkBox_LinkProfileToTv_Click(object sender, RoutedEventArgs e)
        {
            await fillComboboxesWithResolutions(false, DisplayType.Tv, true);
        }
        
        private async void comboBox_MonitorName_DropDownClosed(object sender, EventArgs e)
        {
            // Focus is cleared before the refill, so the closed combo box no longer holds keyboard
            // focus while the resolution lists are rebuilt.
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), null);
            Keyboard.ClearFocus();
            await fillComboboxesWithResolutions(false, DisplayType.Monitor, true);
        }
        
        private async void comboBox_ProjectorName_DropDownClosed(object sender, EventArgs e)
        {
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), null);
            Keyboard.ClearFocus();
            await fillComboboxesWithResolutions(false, DisplayType.Projector, true);
        }

        private async void comboBox_TvName_DropDownClosed(object sender, EventArgs e)
        {
            FocusManager.SetFocusedElement(FocusManager.GetFocusScope(this), null);
            Keyboard.ClearFocus();
            await fillComboboxesWithResolutions(false, DisplayType.Tv, true);
        }
        
        private void checkBox_Nvidia3dDriverOverlay_Click(object sender, RoutedEventArgs e)
        {
            // The overlay toggle reports success as a bool. On failure the checkbox is set back to
            // its previous state so it still matches the driver setting, and an error dialog is
            // shown.
            if (checkBox_Nvidia3dDriverOverlay.IsChecked == true)
            {
                if (visionHelper.toggleNvidia3dDriverOverlayVisibility(true))
                {
                    CustomDialog dialog = new CustomDialog((string)FindResource("EnableNvidia3dDriverOverlaySuccess"), DialogButtons.OK, 404, 216) {Width = 500};
                    dialog.ShowDialog();
                }
                else
                {
                    checkBox_Nvidia3dDriverOverlay.IsChecked = false;
                    CustomDialog dialog = new CustomDialog((string)FindResource("EnableNvidia3dDriverOverlayError"), DialogButtons.OK, 404, 216);
                    dialog.ShowDialog();
                }
            }
            else
            {
                if (visionHelper.toggleNvidia3dDriverOverlayVisibility(false))
                {
                    CustomDialog dialog = new CustomDialog((string)FindResource("DisableNvidia3dDriverOverlaySuccess"), DialogButtons.OK, 404, 216) {Width = 500};
                    dialog.ShowDialog();
                }
                else
                {
                    checkBox_Nvidia3dDriverOverlay.IsChecked = true;
                    CustomDialog dialog = new CustomDialog((string)FindResource("DisableNvidia3dDriverOverlayError"), DialogButtons.OK, 404, 216);
                    dialog.ShowDialog();
                }
            }
        }

        #endregion

        #region Official Backbuffer Checksum Test

        private void comboBox_ModeSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Any change of mode calls toggleVrMode with false, whichever entry was chosen.
            toggleVrMode(false);
        }

        #endregion



        #endregion

        #region GUI --> CMU

        #region Helixmod Support

        // shows Helixmod's Blogspot on Click
        private void label_Shaderhackers_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Opens the blog link in the default browser through shell execute; failures are
                // logged rather than shown to the user.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://helixmod.blogspot.com") { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        #endregion

        #region Cmu Input Recognition

        private void TextBox_CmuKey_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The key from the event is converted to a virtual key and shown by its friendly name.
            // The hotkey view is then refreshed so the list shows the new binding.
            var key = KeyHelper.GetRealKey(e);
            ((TextBox)sender).Text = KeyConverter.ConvertToVirtualKey(key).GetFriendlyName();
            cmu.HotkeysView.Refresh();
        }

        private void TextBox_Key1_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Left clicks are left alone so the box can still be focused; any other mouse button
            // is stored as the binding by its friendly name.
            if (e.ChangedButton != MouseButton.Left)
            {
                ((TextBox)sender).Text = KeyConverter.GetFriendlyName(e.ChangedButton);
                cmu.HotkeysView.Refresh();
            }
        }

        #endregion

        #region HotkeyManagement

        private void Button_NewHotkey1_Click(object sender, RoutedEventArgs e)
        {
            // The management group is enabled once a hotkey exists and disabled again when the
            // last one is deleted, so its fields are never editable while the list is empty.
            cmu.CreateHotkey();
            groupBox_CmuHotkeyManagement.IsEnabled = true;
        }

        private void Button_DeleteCmuHotkey_Click(object sender, RoutedEventArgs e)
        {
            // The hotkey removed is the view's current item, the one selected in the list.
            cmu.RemoveHotkey((CmuHotkey)cmu.HotkeysView.CurrentItem);

            if (cmu.HotkeysView.Count == 0)
                groupBox_CmuHotkeyManagement.IsEnabled = false;
        }

        #endregion

        #region Xbox 360 Gamepad Input Management

        private void TextBox_CmuKey_GotFocus(object sender, RoutedEventArgs e)
        {
            // Gamepad polling runs only while a key text box has focus: it starts on focus and
            // stops when focus is lost. SW_SHOWDEFAULT is passed as it stands.
            xbox.StartPolling(SW_SHOWDEFAULT);
        }

        private void TextBox_CmuKey_LostFocus(object sender, RoutedEventArgs e)
        {
            xbox.StopPolling();
        }

        #endregion

        #region Restore Recommended Default Settings

        private void Button_ResetCmuSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                FixProfile selectedFix = (FixProfile)collectionView.CurrentItem;
                // ResetChanges runs before OptimizeDefaultSettings, so the selected fix's
                // optimized defaults are applied after pending edits are discarded. Any exception
                // is logged and the confirmation dialog is skipped.
                cmu.ResetChanges();
                cmu.OptimizeDefaultSettings(selectedFix);
                CustomDialog dialog = new CustomDialog((string)FindResource("IniReset"), DialogButtons.OK, 404, 216);
                dialog.ShowDialog();

            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }

        #endregion

        #endregion



        #region GUI --> Navigation Buttons

        /// <summary>
        /// Shows the spinner and disables the play button only for the given mode; the buttons for
        /// the other modes stay usable.
        /// </summary>
        public void ShowLoadingSpinnerOnGameStart(PlayMode mode)
        {
            if (mode is PlayMode.Normal2D)
            {
                Play2dSpinner.Visibility = Visibility.Visible;
                Play2dSpinner.IsBusy = true;
                button_Play2D.IsEnabled = false;
            }
            else if (mode is PlayMode.Stereo3D)
            {
                Play3dSpinner.Visibility = Visibility.Visible;
                Play3dSpinner.IsBusy = true;
                button_Play3D.IsEnabled = false;
            }
            else if (mode is PlayMode.VR)
            {
                PlayVrSpinner.Visibility = Visibility.Visible;
                PlayVrSpinner.IsBusy = true;
                button_PlayVR.IsEnabled = false;
            }
        }

        public async Task HideLoadingSpinnerOnGameStart()
        {
            // After a fixed 1.5 second delay, all three spinners are hidden and all three play
            // buttons are re-enabled, whichever mode was started.
            await Task.Delay(1500);

            Play2dSpinner.Visibility = Visibility.Collapsed;
            Play2dSpinner.IsBusy = false;
            button_Play2D.IsEnabled = true;

            Play3dSpinner.Visibility = Visibility.Collapsed;
            Play3dSpinner.IsBusy = false;
            button_Play3D.IsEnabled = true;

            PlayVrSpinner.Visibility = Visibility.Collapsed;
            PlayVrSpinner.IsBusy = false;
            button_PlayVR.IsEnabled = true;
        }

        #endregion

        private void CheckBox_EnableWin10GeforceDll_Click(object sender, RoutedEventArgs e)
        {
            // Checked means apply the driver change, unchecked means undo it. When
            // ShowDriverHackWarning is set the user must confirm first, and declining skips the
            // change.
            if (((ToggleButton) sender).IsChecked == true)
            {
                bool performDriverHack = true;
                if (Properties.Settings.Default.ShowDriverHackWarning)
                {
                    var dialog = new CustomDialog((string)TryFindResource("DriverHack3d"), DialogButtons.YesNo, 404, 216) {Width = 600, Height = 450};
                    dialog.ShowDialog();
                    performDriverHack = dialog.DialogResult.Value;
                }

                if (performDriverHack)
                {
                    // If the driver store change fails, the user is offered a fallback, and
                    // agreeing to it clears UseGlobalDriverHack.
                    bool success = DriverUpdate.TryApplyGeforceDriverHackInWinDriverStore();
                    if (!success)
                    {
                        var dialog = new CustomDialog((string)TryFindResource("FallBackToLocalDriverHack"), DialogButtons.YesNo, 404, 216) {Width = 600, Height = 450};
                        dialog.ShowDialog();

                        if (dialog.DialogResult.Value)
                        {
                            Properties.Settings.Default.UseGlobalDriverHack = false;
                        }
                    }
                }
            }
            else
            {
                bool performDriverUnhack = true;
                if (Properties.Settings.Default.ShowDriverHackWarning)
                {
                    var dialog = new CustomDialog((string)TryFindResource("DriverRestore2d"), DialogButtons.YesNo, 404, 216) {Width = 600, Height = 450};
                    dialog.ShowDialog();
                    performDriverUnhack = dialog.DialogResult.Value;
                }

                if (performDriverUnhack)
                {
                    DriverUpdate.TryUndoGeforceDriverHackInWinDriverStore();
                }
            }

            // The toggle is finally set from the refreshed state rather than from the click, so it
            // shows the real result after a cancel or a failure.
            ProgramSettings.Stereo3dState.Refresh();
            toggleButton_EnableGeforceDllHack.IsChecked = ProgramSettings.Stereo3dState.GlobalDriverHackEnabled;
        }

        private void OpenDriverStore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A null path and an exception both lead to the same not-found dialog; exceptions
                // are also logged.
                var driverPath = DriverUpdate.FindGeforceDriverPathInDriverStore();
                if (driverPath != null)
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(driverPath.FullName) { UseShellExecute = true });
                }
                else
                {
                    CustomDialog dialog = new CustomDialog((string)TryFindResource("FailedToFindGeforceDriver"), DialogButtons.OK, 404, 216);
                    dialog.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                VisionHelper.LogError(exception);

                CustomDialog dialog = new CustomDialog((string)TryFindResource("FailedToFindGeforceDriver"), DialogButtons.OK, 404, 216);
                dialog.ShowDialog();
            }
        }
        
        private async void Checkbox_EnableWmrFix_Click(object sender, RoutedEventArgs e)
        {
            // Branches on the EnableWmrFix setting rather than on the checkbox: when set the fix
            // is applied, otherwise it is undone, and both calls to Katanga are awaited.
            if (Properties.Settings.Default.EnableWmrFix)
            {
                await Katanga.ApplyWmrFixAsync();
            }
            else
            {
                await Katanga.UndoWmrFixAsync();
            }
        }

        private void ListBox_Games_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Only a middle-button release over a TextBlock opens the edit profile page (tab index
            // 1) and records the tab view. The TextBlock is detected by comparing the source's
            // type name string.
            if (e.ChangedButton == MouseButton.Middle && e.OriginalSource.ToString() == "System.Windows.Controls.TextBlock")
            {
                tabView = TabView.EditProfile;
                tabControl.SelectedIndex = 1;
            }
        }

        private void CheckBox_ApplyDriverHackVia3dmigoto_Click(object sender, RoutedEventArgs e)
        {
            // Shows or hides the tray menu's DriverMod item to match
            // checkBox_ShowGlobalDriverHackToggle.
            trayIcon.ContextMenuStrip.Items["DriverMod"].Visible = checkBox_ShowGlobalDriverHackToggle.IsChecked.Value;
        }

        private void checkBox_UseHwAcceleration_Click(object sender, RoutedEventArgs e)
        {
            // RenderOptions.ProcessRenderMode applies to the whole process: Default allows
            // hardware rendering, while SoftwareOnly forces software rendering for every window.
            if (checkBox_UseHwAcceleration.IsChecked.Value)
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.Default;
            }
            else
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.SoftwareOnly;
            }
        }

        private void Button_Faq_Click(object sender, RoutedEventArgs e)
        {
            // This dialog shows a FlowDocument resource instead of a string, at a size of 800 by
            // 600.
            CustomDialog dialog3DMigo = new CustomDialog((System.Windows.Documents.FlowDocument)TryFindResource("ShowImportantFaq"), DialogButtons.ShowImportantFaq, 800, 600);
            dialog3DMigo.ShowDialog();
        }

        /// <summary>
        /// Unlike the right-click reinstall, this update forces a fresh download, turns on
        /// show3dMigotoUpdateDialog and leaves ReinstallFixFromCache as it is. The button is
        /// disabled before the work starts so the update cannot be triggered again meanwhile.
        /// </summary>
        private void BtnUpdateFix_Click(object sender, RoutedEventArgs e)
        {
            FixProfile selectedItem = (FixProfile) collectionView.CurrentItem;

            // We first display the update dialog and give the user the option cancel the update
            CustomDialog dialog = new CustomDialog(String.Format((string) FindResource("FixUpdateAvailable"), selectedItem.GameTitle),
                DialogButtons.YesNo, 404, 216) {Width = 550, Height = 260};
            var result = dialog.ShowDialog();
            if (result == true)
            {
                btnUpdateFix.IsEnabled = false;
                visionHelper.continueWithFixInstall = true;
                visionHelper.startGameAfterDownload = false;
                visionHelper.forceFixDownload = true;
                visionHelper.showBackupDialog = false;
                visionHelper.show3dMigotoUpdateDialog = true;
                visionHelper.continueWithNextFixDownload = false;
                visionHelper.uninstallFix(selectedItem);
                visionHelper.downloadFix(selectedItem);
            }
        }

        private void button_AddUniversalUE4Url_Click(object sender, RoutedEventArgs e)
        {
            // Fills the download URL box with a fixed universal fix archive address, overwriting
            // any existing value.
            textBox_Url.Text = "https://fixes.example/UNREAL_Engine_4_UNIVERSAL-FIX_2_V9.12_20221110.7z";
        }
    }
}
