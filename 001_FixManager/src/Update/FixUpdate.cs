/*
 * Updates a local set of game fix profiles from a server and packs those profiles into release
 * archives. An update runs checkForUpdate, which compares the server version with version.ini, and
 * then downloadFixUpdate, which fetches Fixes.zip into fixesUpdatePath. When the download
 * completes, a BackgroundWorker unpacks the archive, and extractionCompleted merges each extracted
 * profile into the installed ones before writing the new version.ini. Fields carry the version
 * strings between these steps, so checkForUpdate has to run first. Static helpers compare per-fix
 * file timestamps from the server with those stored beside an installed fix, and build cleaned
 * profile copies for release.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.IO.Compression;
using FixManager.Helpers;
using FixManager.Model;
using System.Threading.Tasks;
using System.Linq;
using IniParser;
using IniParser.Model;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace FixManager.Update
{
    /// <summary>
    /// Holds the state of one update run and drives the main window's progress bar, labels and
    /// check button directly. Its instance methods therefore have to run on the UI thread, except
    /// for the worker's DoWork handler, which touches no controls.
    /// </summary>
    class FixUpdate
    {
        /// <summary>
        /// Captured once at construction, so an instance has to be created after the application's
        /// main window exists; every UI update in this class goes through this reference.
        /// </summary>
        private MainWindow myWindow = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Resolved against the working directory at construction time. The downloaded archive, the
        /// extracted Fixes folder and the file checked by isUpdateDownloaded all live here.
        /// </summary>
        public string fixesUpdatePath = Path.Combine(Directory.GetCurrentDirectory(), @"updateFixes");

        /// <summary>
        /// Filled by checkForUpdate with the raw server response and later written into version.ini
        /// by extractionCompleted, so an extraction that completes without a prior check writes the
        /// initial value.
        /// </summary>
        public string serverProfilesVersion = "-999";
        /// <summary>
        /// Used as the download file name, as the extraction source and as the name of the release
        /// archive built by CreateCleanedProfileCopies.
        /// </summary>
        string archiveName = "Fixes.zip";
        /// <summary>
        /// Set from version.ini by checkForUpdate and read by getChangeNotesFromServer to find
        /// where the notes for the installed version begin.
        /// </summary>
        public string localProfilesVersion = "-999";
        /// <summary>
        /// Inserted after the server base address in each request, so dev mode switches every
        /// server endpoint to its dev/ counterpart.
        /// </summary>
        string devPath = "";

        public BackgroundWorker worker;
        public FixUpdate()
        {
            if (DevMod.Enabled)
            {
                this.devPath = "dev/";
            }
            // When the worker is started from the UI thread, ProgressChanged and
            // RunWorkerCompleted are raised on that thread, which the two handlers rely on to
            // touch window controls; DoWork runs on a thread-pool thread.
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += extractFixAsynchronous;
            worker.ProgressChanged += extractionProgress;
            worker.RunWorkerCompleted += extractionCompleted;
        }

        /// <summary>
        /// returns true if an update is available or no local version file exists. Returns false if there is no update.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> checkForUpdate()
        {
            TimedWebClient x = new TimedWebClient();
            // The answer is kept as a string because extractionCompleted later stores it, with
            // commas turned into dots, in version.ini.
            this.serverProfilesVersion = await x.DownloadStringTaskAsync("https://fixmanager.example/" + this.devPath + "getFixVersion/");
            float serverProfilesFloat = -999;
            // A server answer that does not parse ends the check with false, so a broken response
            // never offers an update.
            if ((float.TryParse(this.serverProfilesVersion, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out serverProfilesFloat)))
            {
                String versionPath = System.IO.Path.Combine(this.myWindow.visionHelper.fixesRootPath, "version.ini");
                // Without a local version.ini no version is known, and the method returns true so
                // that the full set is fetched.
                if (File.Exists(versionPath))
                {

                    var parser = new FileIniDataParser();
                    IniData data = parser.ReadFile(versionPath);


                    // A version.ini without a VersionInfo section, or with a profilesVersion that
                    // does not parse, reports no update rather than forcing one.
                    if (data["VersionInfo"] != null)
                    {
                        this.localProfilesVersion = data["VersionInfo"]["profilesVersion"];
                        float localProfilesFloat = -999;
                        if ((float.TryParse(this.localProfilesVersion, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out localProfilesFloat)))
                        {
                            // Only a strictly higher server number counts. Local 2.1 against
                            // server 2.3 returns true, while equal values, or local 2.5 against
                            // server 2.3, return false.
                            if (localProfilesFloat < serverProfilesFloat)
                            {
                                Console.WriteLine("local Version: " + localProfilesFloat);
                                Console.WriteLine("Server Version: " + serverProfilesFloat);
                                Console.WriteLine("Update Available!");
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Downloads the change notes synchronously and returns them as one string with &lt;br&gt;
        /// separators, prefixed by the localized FixUpdatesAvailable text. Lines are taken from the
        /// top until the heading of the installed version, so only the lines above that heading are
        /// returned.
        /// </summary>
        public string getChangeNotesFromServer()
        {
            WebClient client = new WebClient();

            string[] content = client.DownloadString("https://fixmanager.example/" + this.devPath + "getChangeNotes/").Split('\n'); // full text

            Boolean correctVersion = true;
            String result = "";

            //quick fix

            if (this.localProfilesVersion == "1")
            {
                // Whole-number versions are padded to one decimal so that a local "2" matches a
                // heading written as "Version 2.0:"; other values are used as they are.
                this.localProfilesVersion = "1.0";
            }
            if (this.localProfilesVersion == "2")
            {
                this.localProfilesVersion = "2.0";
            }

            Console.WriteLine("Achtung localProfilesVersion: " + this.localProfilesVersion);

            int index = 0;
            foreach (string line in content)
            {
                // The header text is added once, before the first line, so even an empty download
                // still yields the header.
                if (index == 0)
                {
                    result += (string)myWindow.FindResource("FixUpdatesAvailable") + "<br>";
                }
                // The pattern is anchored at the line start and needs the trailing colon: with
                // local version 2.0 the line "Version 2.0: new fixes" matches, while a line that
                // only mentions 2.0 further along does not.
                Match matchTitle = Regex.Match(line, @"^Version " + this.localProfilesVersion + ":");

                if (matchTitle.Success)
                {
                    Console.WriteLine("Lese hier nicht weiter: " + line);
                    // Once cleared, the flag never returns to true, so the matching heading and
                    // every line after it are dropped.
                    correctVersion = false;
                }

                if (correctVersion)
                {
                    result += line + "<br>";
                }
                index++;
            }
            return result;
        }

        /// <summary>
        /// Reads the change_notes.txt that updateFixProfiles copies into the fixes root and joins
        /// the kept lines with &lt;br&gt;; a missing file gives an empty string.
        /// </summary>
        public string getFilteredChangeNotesFromTxt()
        {
            string filePath = Path.Combine(this.myWindow.visionHelper.fixesRootPath, "change_notes.txt");

            if (File.Exists(filePath))
            {

                string result = "";

                string[] lines = File.ReadAllLines(filePath);

                int versionCount = 0;
                int maxVersions = 30;

                foreach (string line in lines)
                {
                    Match matchTitle = Regex.Match(line, @"^Version [0-9].[0-9]+");
                    
                    if (matchTitle.Success)
                    {
                        versionCount++;
                    }

                    // The counter rises on each heading before this check, so lines before the
                    // first heading are kept, the 30th block is kept in full, and the 31st heading
                    // and everything after it are left out. With 40 headings, blocks 31 to 40 are
                    // dropped.
                    if (versionCount <= maxVersions)
                    {
                        result += line + "<br>";
                    }
                }
                return result;
            }
            else
            {
                return "";
            }
        }



        /// <summary>
        /// Starts a fresh download. The update folder is emptied first so that isUpdateDownloaded
        /// and the extractor do not pick up files from an earlier run.
        /// </summary>
        public void downloadFixUpdate()
        {
            //clean update path
            if (Directory.Exists(fixesUpdatePath))
            {
                try
                {
                    Console.WriteLine("lösche: " + fixesUpdatePath);
                    // A failed delete is only logged. CreateDirectory then succeeds on the
                    // existing folder, and any files that could not be deleted stay next to the
                    // new download.
                    Directory.Delete(fixesUpdatePath, true);
                }
                catch (Exception e)
                {
                    VisionHelper.LogError(e);
                }
            }
            Directory.CreateDirectory(fixesUpdatePath);

            downloadItem();
        }


        /// <summary>
        /// Prepares the progress UI and starts an asynchronous download. The method returns at
        /// once, and the chain continues in Completed.
        /// </summary>
        private void downloadItem()
        {
            myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Visible;
            myWindow.ProgressBar_DownloadUpdate.Value = 0;
            // The check button stays disabled until a failure path or a successful extraction
            // enables it again.
            myWindow.button_CheckUpdate.IsEnabled = false;
            myWindow.label_UpdateSuccess.Visibility = Visibility.Visible;
            myWindow.label_UpdateSuccess.SetResourceReference(ContentControl.ContentProperty, "Downloading");

            WebClient client = new WebClient();
            client.DownloadFileCompleted += Completed;
            client.DownloadProgressChanged += ProgressChanged;
            // This catch only sees errors raised while starting the request; failures during the
            // transfer arrive in Completed through e.Error.
            try
            {
                string source = "https://fixmanager.example/" + this.devPath + "downloads/" + this.archiveName;
                // The archive is saved under its own file name, which is the name
                // isUpdateDownloaded and extractFixAsynchronous look for in fixesUpdatePath.
                client.DownloadFileAsync(new Uri(source), Path.Combine(fixesUpdatePath, Path.GetFileName(source)));
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                Console.WriteLine("Download fehlgeschlagen");
                myWindow.label_UpdateError.Visibility = Visibility.Visible;
                myWindow.label_Error.SetResourceReference(ContentControl.ContentProperty, "DownloadFailed");
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
            }
        }
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Maps the download percentage straight onto the shared progress bar, which the
            // extraction later reuses from 0 to 100.
            myWindow.ProgressBar_DownloadUpdate.Value = e.ProgressPercentage;
        }
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            // Any transfer error stops the chain here and restores the check button; no extraction
            // is attempted.
            if (e.Error != null)
            {
                Console.WriteLine("Fehler beim Download eines Files");
                myWindow.label_UpdateError.Visibility = Visibility.Visible;
                myWindow.label_UpdateSuccess.Visibility = Visibility.Hidden;
                myWindow.label_Error.SetResourceReference(ContentControl.ContentProperty, "UpdateFailed");
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
                return;
            }
            // A cancelled download neither extracts nor resets the UI.
            if (!e.Cancelled)
            {
                Console.WriteLine("Extracting now...");
                extractUpdate();
            }
        }

        /// <summary>
        /// Switches the labels to the extracting state and hands the archive to the
        /// BackgroundWorker. Calling this while the worker is still busy makes RunWorkerAsync throw
        /// an InvalidOperationException.
        /// </summary>
        public void extractUpdate()
        {
            myWindow.label_UpdateError.Visibility = Visibility.Hidden;
            myWindow.label_UpdateSuccess.Visibility = Visibility.Visible;
            myWindow.label_UpdateSuccess.SetResourceReference(ContentControl.ContentProperty, "Extracting");

            worker.RunWorkerAsync(0);
        }
        /// <summary>
        /// Runs on the worker thread, so it reports progress only through ReportProgress. Failure
        /// is signalled by setting e.Result to "error", which extractionCompleted treats as its
        /// failure flag.
        /// </summary>
        void extractFixAsynchronous(object sender, DoWorkEventArgs e)
        {
            // A missing archive, or one of zero length, ends the work with the error result.
            if (isUpdateDownloaded())
            {

                IArchive archive;
                String destinationFilename = (Path.Combine(this.fixesUpdatePath, archiveName));
                if (File.Exists(destinationFilename))
                {

                    archive = ArchiveFactory.Open(destinationFilename);
                    try
                    {
                        Console.WriteLine("Archive Entries Count: " + archive.Entries.Count().ToString());

                        // The count is held as a float so that index / count is a fractional
                        // division. With 4 entries the reports are 25, 50, 75 and 100, whereas an
                        // integer division would report 0 until the last entry.
                        float count = archive.Entries.Count();
                        int index = 0;
                        foreach (IArchiveEntry entry in archive.Entries)
                        {
                            index++;
                            worker.ReportProgress((int)((index / count) * 100));
                            // Directory entries only count toward progress; WriteToDirectory
                            // creates the folders that a file needs.
                            if (!entry.IsDirectory)
                            {
                                // ExtractFullPath keeps the archive's folder structure, so entries
                                // under Fixes/ land in fixesUpdatePath\Fixes, the folder
                                // updateFixProfiles reads. Overwrite lets files from an earlier
                                // extraction be replaced.
                                entry.WriteToDirectory(fixesUpdatePath, new ExtractionOptions()
                                {
                                    ExtractFullPath = true,
                                    Overwrite = true
                                });
                            }
                        }
                        archive.Dispose();
                    }
                    catch (Exception ex)
                    {
                        // An error on any entry stops the extraction. Files written before it stay
                        // on disk, but the error result keeps them from being installed.
                        VisionHelper.LogError(ex);
                        archive.Dispose();
                        e.Result = "error";
                    }
                }

            }
            else
            {
                Console.WriteLine("Error: Archive not found!!");
                e.Result = "error";
                return;
            }
        }
        void extractionProgress(object sender, ProgressChangedEventArgs e)
        {
            // Reuses the download progress bar for the extraction percentage.
            myWindow.ProgressBar_DownloadUpdate.Value = e.ProgressPercentage;
        }
        void extractionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Refresh GUI
            Console.WriteLine("e.Result: " + (e.Error == null ? e.Result : e.Error));
            // Any exception thrown in DoWork, or any non-null result, marks failure, so a
            // successful DoWork has to leave e.Result unset.
            if (e.Error != null || e.Result != null)
            {
                myWindow.label_UpdateSuccess.Visibility = Visibility.Hidden;
                myWindow.label_UpdateError.Visibility = Visibility.Visible;
                myWindow.label_Error.SetResourceReference(ContentControl.ContentProperty, "ExtractionFailed");
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
                return;
            }

            try
            {
                myWindow.label_UpdateSuccess.Visibility = Visibility.Visible;
                myWindow.label_UpdateSuccess.Content = "Installing...";
                // The merge below may show a modal dialog, so the Installing label is visible
                // while the user decides.
                myWindow.label_UpdateSuccess.SetResourceReference(ContentControl.ContentProperty, "Installing");

                //FIX UPDATE

                updateFixProfiles();


                //WRITE FIX PROFILES VERSION

                IniData data = new IniData();
                // version.ini is written only after updateFixProfiles has returned without an
                // exception. A failed merge therefore leaves the old version in place, and the
                // next check offers the update again.
                data.Sections.AddSection("VersionInfo");
                data["VersionInfo"].AddKey("profilesVersion");

                // Commas are turned into dots so that the stored number parses with the invariant
                // culture in checkForUpdate.
                data["VersionInfo"]["profilesVersion"] = this.serverProfilesVersion.ToString().Replace(",", ".");
                var parser = new FileIniDataParser();
                // Writing to the fixes root replaces the previous version.ini as a whole, leaving
                // VersionInfo as its only section.
                parser.WriteFile(Path.Combine(this.myWindow.visionHelper.fixesRootPath, "version.ini"), data, null);


                Console.WriteLine("Schreibe ini: " + Path.Combine(this.fixesUpdatePath, "version.ini"));
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.label_UpdateSuccess.Visibility = Visibility.Visible;
                myWindow.label_UpdateSuccess.SetResourceReference(ContentControl.ContentProperty, "UpdateSuccess");
                myWindow.label_UpdateError.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
                // The version label shows the same string that was just written to the file.
                myWindow.label_FixProfiles_Version.Content = data["VersionInfo"]["profilesVersion"];
            }
            catch (Exception ex)
            {
                // Errors from the merge, the dialog or the file write all end here with the
                // UpdateFailed message and the button enabled again.
                VisionHelper.LogError(ex);
                myWindow.label_UpdateSuccess.Visibility = Visibility.Hidden;
                myWindow.label_UpdateError.Visibility = Visibility.Visible;
                myWindow.label_Error.SetResourceReference(ContentControl.ContentProperty, "UpdateFailed");
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
            }
        }


        /// <summary>
        /// An archive counts as downloaded only when the file exists and holds at least one byte.
        /// Exists is checked first, so Length is never read for a missing file.
        /// </summary>
        public bool isUpdateDownloaded()
        {
            string archiveFilePath = Path.Combine(this.fixesUpdatePath, this.archiveName);
            FileInfo archiveFile = new FileInfo(archiveFilePath);
            if (File.Exists(archiveFilePath) && archiveFile.Length > 0)
            {
                Console.WriteLine("Zip archiv vorhanden");
                return true;
            }
            Console.WriteLine("Zip archiv nicht vorhanden");
            return false;
        }
      



        /// <summary>
        /// Merges each extracted profile folder into the installed profiles. A folder whose game
        /// title matches an existing profile overrides that profile, and any other folder is copied
        /// in as a new fix. Afterwards the game list is refreshed and the window switches to the
        /// tab at index 5.
        /// </summary>
        private void updateFixProfiles()
        {
            string updateSourcePath = Path.Combine(this.fixesUpdatePath, "Fixes");

            bool keepCustomProfiles = false;

            CustomDialog fixExeFileMissingIn3dMode = new CustomDialog((string)myWindow.FindResource("KeepCustomProfiles"), DialogButtons.YesNo, 404, 216);
            fixExeFileMissingIn3dMode.Width = 500;
            fixExeFileMissingIn3dMode.Height = 250;

            // In VR mode custom settings are kept without asking. Otherwise the modal dialog
            // decides, and any answer other than yes lets the update replace them.
            if (FixManager.Properties.Settings.Default.VrModeEnabled)
            {
                keepCustomProfiles = true;
            }
            else
            {
                if (fixExeFileMissingIn3dMode.ShowDialog() == true)
                {
                    keepCustomProfiles = true;
                }
            }

            // Without a Fixes folder in the extracted update, nothing is merged and the game list
            // is not refreshed.
            if (Directory.Exists(updateSourcePath))
            {
                string[] folders = Directory.GetDirectories(updateSourcePath);
                foreach (string folder in folders)
                {
                    string profilePath = Path.Combine(folder, "info.ini");
                    // Only subfolders holding an info.ini are treated as profiles; other
                    // subfolders are skipped.
                    if (File.Exists(profilePath))
                    {
                        FixProfile updateFixData = new FixProfile();
                        // The new profile points at the update folder before it is read, so its
                        // values come from the downloaded info.ini.
                        updateFixData.FixProfilePath = folder;
                        myWindow.visionHelper.readFixDataFromIni(updateFixData);

                        if (updateFixData != null)
                        {

                            // The Game.ini value files are also loaded from the update folder,
                            // before the merge decides which values win.
                            readValuesForModifyingGameIni(updateFixData);

                            Boolean isExisting = false;
                            foreach (FixProfile userFixData in VisionHelper.FixProfiles)
                            {
                                // Profiles are matched by cleaned game title, ignoring case, and
                                // only the first match is overridden.
                                if (string.Equals(userFixData.CleanedGameTitle, updateFixData.CleanedGameTitle, StringComparison.OrdinalIgnoreCase))
                                {
                                    isExisting = true;
                                    overrideExistingFixProfile(userFixData, updateFixData, keepCustomProfiles);
                                    break;

                                }
                            }
                            if (!isExisting)
                            {
                                // An unmatched profile is copied as a folder of files into the
                                // fixes root, with nothing merged.
                                copyNewFix(folder);
                            }
                        }
                        else
                        {
                            Console.WriteLine("null!");
                        }
                    }

                    // This copy runs inside the loop, once per subfolder, so whenever at least one
                    // subfolder exists the update's notes replace the local change_notes.txt.
                    string changeNotesInDirectory = Path.Combine(updateSourcePath, "change_notes.txt");
                    string changeNotesInRootPath = Path.Combine(this.myWindow.visionHelper.fixesRootPath, "change_notes.txt");

                    if (File.Exists(changeNotesInDirectory))
                    {
                        File.Copy(changeNotesInDirectory, changeNotesInRootPath, true);
                    }
                }
                this.myWindow.searchGames();

                this.myWindow.tabControl.SelectedIndex = 5;

            }
        }
        /// <summary>
        /// Turns the downloaded profile into the replacement for an installed one. It takes over
        /// the installed profile's folder, and when keepCustomProfiles is set it copies the user's
        /// settings onto selected fields before saving.
        /// </summary>
        public void overrideExistingFixProfile(FixProfile userFixData, FixProfile updateFixData, bool keepCustomProfiles)
        {

            //save the profile path in the update folder
            string userProfilePath = updateFixData.FixProfilePath;
            //use the original profile path for the new updated fix
            updateFixData.FixProfilePath = userFixData.FixProfilePath;

            // Without keepCustomProfiles the downloaded values are saved unchanged into the
            // installed folder; with it, the rules below decide field by field.
            if (keepCustomProfiles)
            {
                // The custom game root always comes from the user, even when it is empty.
                updateFixData.CustomGameRootPath = userFixData.CustomGameRootPath;
                // The tool executable is taken from the user only when the user has one set.
                if (!string.IsNullOrEmpty(userFixData.ToolExe))
                {
                    updateFixData.ToolExe = userFixData.ToolExe;
                }

                //Update cached GameDirName in update files
                if (string.IsNullOrEmpty(updateFixData.InstallDirName))
                {
                    updateFixData.InstallDirName = userFixData.InstallDirName;
                }

                if (string.IsNullOrEmpty(updateFixData.GameLauncherArguments))
                {
                    updateFixData.GameLauncherArguments = userFixData.GameLauncherArguments;
                }

                // For both install options, the user value replaces the downloaded one whenever
                // the downloaded value is non-zero, and a downloaded 0 stays.
                if (updateFixData.ProfileInstallOption2D != 0)
                {
                    updateFixData.ProfileInstallOption2D = userFixData.ProfileInstallOption2D;
                }

                if (updateFixData.ProfileInstallOption3D != 0)
                {
                    updateFixData.ProfileInstallOption3D = userFixData.ProfileInstallOption3D;
                }

                // The depth, refresh-rate and fullscreen settings are copied from the user without
                // condition.
                updateFixData.OverrideDepthMultiplier = userFixData.OverrideDepthMultiplier;
                updateFixData.StereoRefreshRate = userFixData.StereoRefreshRate;
                updateFixData.DepthMultiplier = userFixData.DepthMultiplier;
                updateFixData.FullscreenOptimizations = userFixData.FullscreenOptimizations;


                // DisableFixIn2dMode takes the user value only when the update sets it to 1.
                if (updateFixData.DisableFixIn2dMode == 1)
                {
                    updateFixData.DisableFixIn2dMode = userFixData.DisableFixIn2dMode;

                }

                // Launcher arguments were already filled in above when the update had none; this
                // step also applies whenever the user has any, so a non-empty user value always
                // wins.
                if (!string.IsNullOrEmpty(userFixData.GameLauncherArguments))
                {
                    updateFixData.GameLauncherArguments = userFixData.GameLauncherArguments;
                }
                // A fix state that the update leaves as Unknown is replaced by the user's state
                // and its info text together.
                if (updateFixData.FixState == FixState.Unknown)
                {
                    updateFixData.FixState = userFixData.FixState;
                    updateFixData.FixStateInfo = userFixData.FixStateInfo;
                }

                if (string.IsNullOrEmpty(updateFixData.ProductPageUrl))
                {
                    updateFixData.ProductPageUrl = userFixData.ProductPageUrl;
                }

                // For the Game.ini path and the three pairs of default and modify values, the
                // user's text is used only where the update brings none.
                if (string.IsNullOrEmpty(updateFixData.RelGameIniPath))
                {
                    updateFixData.RelGameIniPath = userFixData.RelGameIniPath;
                }
                if (string.IsNullOrEmpty(updateFixData.DefaultValuesForGameIni))
                {
                    updateFixData.DefaultValuesForGameIni = userFixData.DefaultValuesForGameIni;
                }
                if (string.IsNullOrEmpty(updateFixData.ModifyValuesForGameIni))
                {
                    updateFixData.ModifyValuesForGameIni = userFixData.ModifyValuesForGameIni;
                }
                if (string.IsNullOrEmpty(updateFixData.DefaultValuesForGameIni02))
                {
                    updateFixData.DefaultValuesForGameIni02 = userFixData.DefaultValuesForGameIni02;
                }
                if (string.IsNullOrEmpty(updateFixData.ModifyValuesForGameIni02))
                {
                    updateFixData.ModifyValuesForGameIni02 = userFixData.ModifyValuesForGameIni02;
                }
                if (string.IsNullOrEmpty(updateFixData.DefaultValuesForGameIni03))
                {
                    updateFixData.DefaultValuesForGameIni03 = userFixData.DefaultValuesForGameIni03;
                }
                if (string.IsNullOrEmpty(updateFixData.ModifyValuesForGameIni03))
                {
                    updateFixData.ModifyValuesForGameIni03 = userFixData.ModifyValuesForGameIni03;
                }

                // GameStartMethod takes the user value only when the update has 1, and
                // RunGameAsAdmin only when the update has 0.
                if (updateFixData.GameStartMethod == 1)
                {
                    updateFixData.GameStartMethod = userFixData.GameStartMethod;
                }

                if (updateFixData.RunGameAsAdmin == 0)
                {
                    updateFixData.RunGameAsAdmin = userFixData.RunGameAsAdmin;
                }

                // The monitor, projector and TV profiles always come from the user.
                updateFixData.MonitorProfile = userFixData.MonitorProfile;
                updateFixData.ProjectorProfile = userFixData.ProjectorProfile;
                updateFixData.TvProfile = userFixData.TvProfile;
            }
            // keepCustomProfiles is passed to two separate parameters of saveFixData, and
            // SaveMode.FixUpdate marks the call as coming from this merge.
            myWindow.visionHelper.saveFixData(updateFixData, keepCustomProfiles, keepCustomProfiles, SaveMode.FixUpdate, userProfilePath); //fix path in update folder will be overwritten.
        }

        /// <summary>
        /// Loads up to three pairs of default and modify text files from the profile's folder into
        /// the matching properties. A missing file leaves its property unchanged.
        /// </summary>
        public void readValuesForModifyingGameIni(FixProfile fixProfile)
        {


            string defaultValuesGameIniFileName = Path.Combine(fixProfile.FixProfilePath, "default_values.ini");
            string modifyValuesGameIniFileName = Path.Combine(fixProfile.FixProfilePath, "modify_values.ini");

            if (File.Exists(defaultValuesGameIniFileName))
            {
                fixProfile.DefaultValuesForGameIni = File.ReadAllText(defaultValuesGameIniFileName);
            }
            if (File.Exists(modifyValuesGameIniFileName))
            {
                fixProfile.ModifyValuesForGameIni = File.ReadAllText(modifyValuesGameIniFileName);
            }

            string defaultValuesGameIniFileName02 = Path.Combine(fixProfile.FixProfilePath, "default_values_02.ini");
            string modifyValuesGameIniFileName02 = Path.Combine(fixProfile.FixProfilePath, "modify_values_02.ini");

            if (File.Exists(defaultValuesGameIniFileName02))
            {
                fixProfile.DefaultValuesForGameIni02 = File.ReadAllText(defaultValuesGameIniFileName02);
            }
            if (File.Exists(modifyValuesGameIniFileName02))
            {
                fixProfile.ModifyValuesForGameIni02 = File.ReadAllText(modifyValuesGameIniFileName02);
            }

            string defaultValuesGameIniFileName03 = Path.Combine(fixProfile.FixProfilePath, "default_values_03.ini");
            string modifyValuesGameIniFileName03 = Path.Combine(fixProfile.FixProfilePath, "modify_values_03.ini");

            if (File.Exists(defaultValuesGameIniFileName03))
            {
                fixProfile.DefaultValuesForGameIni03 = File.ReadAllText(defaultValuesGameIniFileName03);
            }
            if (File.Exists(modifyValuesGameIniFileName03))
            {
                fixProfile.ModifyValuesForGameIni03 = File.ReadAllText(modifyValuesGameIniFileName03);
            }


        }


        /// <summary>
        /// Copies the description and profile files from updateSourcePath into fixProfile's folder,
        /// and writes the Game.ini value files from the profile's properties.
        /// </summary>
        public static void CopyProfileFiles(FixProfile fixProfile, bool keepCustomProfiles, string updateSourcePath)
        {


            string descriptionSourcePath = Path.Combine(updateSourcePath, @"description.txt");
            string descriptionXamlSourcePath = Path.Combine(updateSourcePath, @"description.xaml");
            string descriptionTargetPath = Path.Combine(fixProfile.FixProfilePath, @"description.txt");
            string descriptionXamlTargetPath = Path.Combine(fixProfile.FixProfilePath, @"description.xaml");
            // Descriptions are always overwritten when the source has them, regardless of
            // keepCustomProfiles.
            if (File.Exists(descriptionSourcePath))
            {
                File.Copy(descriptionSourcePath, descriptionTargetPath, true);
            }
            if (File.Exists(descriptionXamlSourcePath))
            {
                File.Copy(descriptionXamlSourcePath, descriptionXamlTargetPath, true);
            }

            string defaultValuesGameIni = Path.Combine(fixProfile.FixProfilePath, "default_values.ini");
            string modifyValuesGameIni = Path.Combine(fixProfile.FixProfilePath, "modify_values.ini");
            //Don't create a file if there are no values for modifying the Game.ini
            if (!string.IsNullOrEmpty(fixProfile.DefaultValuesForGameIni) || File.Exists(defaultValuesGameIni))
            {
                // A value file is written when there is text or when the file already exists. In
                // the second case an empty value leaves an empty file behind. The same rule
                // applies to the _02 and _03 pairs below.
                File.WriteAllText(defaultValuesGameIni, fixProfile.DefaultValuesForGameIni);
            }
            if (!string.IsNullOrEmpty(fixProfile.ModifyValuesForGameIni) || File.Exists(modifyValuesGameIni))
            {
                File.WriteAllText(modifyValuesGameIni, fixProfile.ModifyValuesForGameIni);
            }


            //Secondary
            string defaultValuesGameIni02 = Path.Combine(fixProfile.FixProfilePath, "default_values_02.ini");
            string modifyValuesGameIni02 = Path.Combine(fixProfile.FixProfilePath, "modify_values_02.ini");
            //Don't create a file if there are no values for modifying the Game.ini
            if (!string.IsNullOrEmpty(fixProfile.DefaultValuesForGameIni02) || File.Exists(defaultValuesGameIni02))
            {
                File.WriteAllText(defaultValuesGameIni02, fixProfile.DefaultValuesForGameIni02);
            }
            if (!string.IsNullOrEmpty(fixProfile.ModifyValuesForGameIni02) || File.Exists(modifyValuesGameIni02))
            {
                File.WriteAllText(modifyValuesGameIni02, fixProfile.ModifyValuesForGameIni02);
            }

            //Tertiary
            string defaultValuesGameIni03 = Path.Combine(fixProfile.FixProfilePath, "default_values_03.ini");
            string modifyValuesGameIni03 = Path.Combine(fixProfile.FixProfilePath, "modify_values_03.ini");
            //Don't create a file if there are no values for modifying the Game.ini
            if (!string.IsNullOrEmpty(fixProfile.DefaultValuesForGameIni03) || File.Exists(defaultValuesGameIni03))
            {
                File.WriteAllText(defaultValuesGameIni03, fixProfile.DefaultValuesForGameIni03);
            }
            if (!string.IsNullOrEmpty(fixProfile.ModifyValuesForGameIni03) || File.Exists(modifyValuesGameIni03))
            {
                File.WriteAllText(modifyValuesGameIni03, fixProfile.ModifyValuesForGameIni03);
            }



            //
            // Nvidia Profiles
            //
            string originalProfileSourcePath = Path.Combine(updateSourcePath, @"originalProfile.nip");
            string modifiedProfileSourcePath = Path.Combine(updateSourcePath, @"modifiedProfile.nip");
            string originalProfileTargetPath = Path.Combine(fixProfile.FixProfilePath, "originalProfile.nip");
            string modifiedProfileTargetPath = Path.Combine(fixProfile.FixProfilePath, "modifiedProfile.nip");
            // The .nip profiles replace their targets unless custom profiles are kept. With
            // keepCustomProfiles they are copied only when the target file is missing, so a user's
            // edited profile stays.
            if (File.Exists(originalProfileSourcePath))
            {
                if (!keepCustomProfiles || (keepCustomProfiles && !File.Exists(originalProfileTargetPath)))
                {
                    File.Copy(originalProfileSourcePath, originalProfileTargetPath, true);
                }
            }
            if (File.Exists(modifiedProfileSourcePath))
            {
                if (!keepCustomProfiles || (keepCustomProfiles && !File.Exists(modifiedProfileTargetPath)))
                {
                    File.Copy(modifiedProfileSourcePath, modifiedProfileTargetPath, true);
                }
            }


        }

        /// <summary>
        /// Creates a new folder in the fixes root and copies only the top-level files of fixPath
        /// into it; subfolders of the downloaded profile are not copied.
        /// </summary>
        public void copyNewFix(string fixPath)
        {
            if (!Directory.Exists(myWindow.visionHelper.fixesRootPath))
            {
                Directory.CreateDirectory(myWindow.visionHelper.fixesRootPath);
            }

            // The folder name is the number of existing folders plus one, so with 12 folders the
            // new one is named 13. If that name is already taken, for example after a folder was
            // deleted, a name from a temporary file is used instead.
            int gameFolderCount = Directory.GetDirectories(myWindow.visionHelper.fixesRootPath).Length + 1;
            string newTargetFolder = gameFolderCount.ToString();
            string fixPathInFixes = Path.Combine(myWindow.visionHelper.fixesRootPath, newTargetFolder);
            if (Directory.Exists(fixPathInFixes))
            {
                // GetTempFileName creates an empty file in the temp folder and returns its path;
                // only its name without the extension is used here.
                newTargetFolder = Path.GetFileNameWithoutExtension(Path.GetTempFileName());
                fixPathInFixes = Path.Combine(myWindow.visionHelper.fixesRootPath, newTargetFolder);
            }

            Directory.CreateDirectory(fixPathInFixes);

            //copy the files of the new fix into the new target folder:
            foreach (string gameSubFile in Directory.GetFiles(fixPath))
            {
                string targetFileName = Path.Combine(fixPathInFixes, Path.GetFileName(gameSubFile));
                File.Copy(gameSubFile, targetFileName, true);
            }
        }

        /// <summary>
        /// resets some values in the 3DFix.ini file
        /// </summary>
        /// <param name="iniPath">path to 3DFix.ini file</param>
        public static void cleanIniFile(String iniPath)
        {
            var parser = new FileIniDataParser();
            IniData data = parser.ReadFile(iniPath);
            // Keys in General and Paths are set to fixed values only when their section exists, so
            // no new sections are added. The display-profile sections and Cache are removed
            // entirely.
            if (data["General"] != null)
            {
                data["General"]["stereoRefreshRate"] = "2";
                data["General"]["forceCm"] = "false";
            }
            if (data["Paths"] != null)
            {
                data["Paths"]["fallbackPath"] = "";
            }
            if (data["MonitorProfile"] != null)
            {
                data.Sections.RemoveSection("MonitorProfile");
            }

            if (data["ProjectorProfile"] != null)
            {
                data.Sections.RemoveSection("ProjectorProfile");
            }

            if (data["TvProfile"] != null)
            {
                data.Sections.RemoveSection("TvProfile");
            }

            if (data["Cache"] != null)
            {
                data.Sections.RemoveSection("Cache");
            }

            // The result is written back over the same file, which is why CreateCleanedProfileCopy
            // passes a copy rather than the source.
            parser.WriteFile(iniPath, data, null);
        }

        /// <summary>
        /// Prepares a clean release with empty values for specific fields in the
        /// FixProfile and creates a zip archive afterwards
        /// </summary>
        /// <param name="releaseType"></param>
        public void CreateCleanedProfileCopies(ReleaseType releaseType)
        {
            // Any release type other than the two handled leaves the source directory empty, which
            // makes every path below relative to the working directory.
            string sourceDirectory = "";
            if (releaseType == ReleaseType._3dFixManager)
            {
                sourceDirectory = Path.Combine(Directory.GetCurrentDirectory(), @"Releases\3D_Fix_Manager");
            }
            else if (releaseType == ReleaseType.VR)
            {
                sourceDirectory = Path.Combine(Directory.GetCurrentDirectory(), @"Releases\VR");
            }

            string targetDirectory = Path.Combine(sourceDirectory, @"Cleaned_Program\Fixes");

            try
            {
                Directory.CreateDirectory(targetDirectory);
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
            }

            if (Directory.Exists(myWindow.visionHelper.fixesRootPath))
            {
                string[] fixDirectories = Directory.GetDirectories(myWindow.visionHelper.fixesRootPath);
                foreach (string fixDirectory in fixDirectories)
                {
                    // Each fix folder keeps its name in the cleaned tree, so the release folders
                    // mirror the local ones.
                    string cleanedFixDirectoryTarget = Path.Combine(targetDirectory, Path.GetFileName(fixDirectory));

                    CreateCleanedProfileCopy(fixDirectory, cleanedFixDirectoryTarget);
                }
            }

            //
            // copy changenotes and create archive in release directory
            //
            string changeNotesSource = Path.Combine(myWindow.visionHelper.fixesRootPath, "change_notes.txt");
            string changeNotesTarget = Path.Combine(targetDirectory, "change_notes.txt");
            if (File.Exists(changeNotesSource))
            {
                File.Copy(changeNotesSource, changeNotesTarget, true);
            }

            // File.Delete does not fail when the file is absent, so an old archive is removed if
            // present and otherwise nothing happens.
            File.Delete(Path.Combine(sourceDirectory, this.archiveName));
            // includeBaseDirectory is true, so every entry starts with Fixes/, the layout the
            // extraction expects when updateFixProfiles reads fixesUpdatePath\Fixes.
            ZipFile.CreateFromDirectory(targetDirectory, Path.Combine(sourceDirectory, this.archiveName), System.IO.Compression.CompressionLevel.Optimal, true);
        }

        /// <summary>
        /// copies the profile files of a fix into the target directory and resets
        /// user specific values in the copied info.ini
        /// </summary>
        /// <param name="sourceDirectory"></param>
        /// <param name="targetDirectory"></param>
        public static void CreateCleanedProfileCopy(string sourceDirectory, string targetDirectory)
        {
            if (!Directory.Exists(targetDirectory))
            {
                Directory.CreateDirectory(targetDirectory);
            }

            //META
            string sourceFileInfo = Path.Combine(sourceDirectory, "info.ini");
            string sourceFileDescriptionTxt = Path.Combine(sourceDirectory, "description.txt");
            string sourceFileDescriptionXaml = Path.Combine(sourceDirectory, "description.xaml");

            //Game.ini modifying
            string sourceFileDefaultValues = Path.Combine(sourceDirectory, "default_values.ini");
            string sourceFileModifyValues = Path.Combine(sourceDirectory, "modify_values.ini");

            string sourceFileDefaultValues02 = Path.Combine(sourceDirectory, "default_values_02.ini");
            string sourceFileModifyValues02 = Path.Combine(sourceDirectory, "modify_values_02.ini");

            string sourceFileDefaultValues03 = Path.Combine(sourceDirectory, "default_values_03.ini");
            string sourceFileModifyValues03 = Path.Combine(sourceDirectory, "modify_values_03.ini");


            //NVidia
            string sourceFileNvidiaOriginalProfile = Path.Combine(sourceDirectory, "originalProfile.nip");
            string sourceFileNvidiaModifiedProfile = Path.Combine(sourceDirectory, "modifiedProfile.nip");


            //META
            string targetFileInfo = Path.Combine(targetDirectory, "info.ini");
            string targetFileDescriptionTxt = Path.Combine(targetDirectory, "description.txt");
            string targetFileDescriptionXaml = Path.Combine(targetDirectory, "description.xaml");

            //Game.ini modifying
            string targetFileDefaultValues = Path.Combine(targetDirectory, "default_values.ini");
            string targetFileModifyValues = Path.Combine(targetDirectory, "modify_values.ini");

            string targetFileDefaultValues02 = Path.Combine(targetDirectory, "default_values_02.ini");
            string targetFileModifyValues02 = Path.Combine(targetDirectory, "modify_values_02.ini");

            string targetFileDefaultValues03 = Path.Combine(targetDirectory, "default_values_03.ini");
            string targetFileModifyValues03 = Path.Combine(targetDirectory, "modify_values_03.ini");


            //NVidia
            string targetFileNvidiaOriginalProfile = Path.Combine(targetDirectory, "originalProfile.nip");
            string targetFileNvidiaModifiedProfile = Path.Combine(targetDirectory, "modifiedProfile.nip");




            // info.ini is cleaned only after copying, so the source profile keeps its user values.
            if (File.Exists(sourceFileInfo))
            {
                File.Copy(sourceFileInfo, targetFileInfo, true);
                cleanIniFile(targetFileInfo);
            }
            if (File.Exists(sourceFileDescriptionTxt))
            {
                File.Copy(sourceFileDescriptionTxt, targetFileDescriptionTxt, true);
            }
            if (File.Exists(sourceFileDescriptionXaml))
            {
                File.Copy(sourceFileDescriptionXaml, targetFileDescriptionXaml, true);
            }




            // The remaining files are copied unchanged when present; files not named here are left
            // out of the release.
            if (File.Exists(sourceFileDefaultValues))
            {
                File.Copy(sourceFileDefaultValues, targetFileDefaultValues, true);
            }
            if (File.Exists(sourceFileModifyValues))
            {
                File.Copy(sourceFileModifyValues, targetFileModifyValues, true);
            }

            if (File.Exists(sourceFileDefaultValues02))
            {
                File.Copy(sourceFileDefaultValues02, targetFileDefaultValues02, true);
            }
            if (File.Exists(sourceFileModifyValues02))
            {
                File.Copy(sourceFileModifyValues02, targetFileModifyValues02, true);
            }

            if (File.Exists(sourceFileDefaultValues03))
            {
                File.Copy(sourceFileDefaultValues03, targetFileDefaultValues03, true);
            }
            if (File.Exists(sourceFileModifyValues03))
            {
                File.Copy(sourceFileModifyValues03, targetFileModifyValues03, true);
            }



            //NVidia
            if (File.Exists(sourceFileNvidiaOriginalProfile))
            {
                File.Copy(sourceFileNvidiaOriginalProfile, targetFileNvidiaOriginalProfile, true);
            }
            if (File.Exists(sourceFileNvidiaModifiedProfile))
            {
                File.Copy(sourceFileNvidiaModifiedProfile, targetFileNvidiaModifiedProfile, true);
            }
        }

        /// <summary>
        /// Requests the last-modified time of each download URL of the chosen kind in parallel.
        /// Task.WhenAll keeps the order of the URLs, so the n-th entry belongs to the n-th URL. If
        /// any request fails the result is an empty list, and a profile with no URLs of that kind
        /// also yields an empty list.
        /// </summary>
        public static async Task<List<long>> GetTimeStampsFromServer(FixType timeStampType, FixProfile fixProfile)
        {
            try
            {


                List<Task<long>> tasks = new List<Task<long>>();

                if (timeStampType == FixType.Regular)
                {
                    foreach (String downloadUrl in fixProfile.DownloadUrls)
                    {
                        tasks.Add(GetSingleTimeStampFromServer(downloadUrl));
                    }
                    if (tasks.Count > 0)
                    {
                        return (await Task.WhenAll(tasks.ToArray())).ToList();
                    }
                }
                else if (timeStampType == FixType.Alternative)
                {
                    foreach (String downloadUrl in fixProfile.AltDownloadUrls)
                    {
                        tasks.Add(GetSingleTimeStampFromServer(downloadUrl));
                    }
                    if (tasks.Count > 0)
                    {
                        return (await Task.WhenAll(tasks.ToArray())).ToList();
                    }
                }
                return new List<long>();
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return new List<long>();
            }
        }
        
        /// <summary>
        /// Reads the version file that CreateVersionFileFor3dFix writes under the first wrapper
        /// path. Only the text Alternative in Info sets Alternative; any other value sets Regular.
        /// Without a wrapper path or a version file, the list is empty and fixType is left
        /// unchanged.
        /// </summary>
        public static List<long> GetTimeStampsFromGameDirectory(FixProfile fixProfile, ref FixType fixType)
        {
            List<long> localTimestamps = new List<long>();

            try
            {
                string wrapperPath = fixProfile.WrapperPaths.FirstOrDefault();

                if (string.IsNullOrEmpty(wrapperPath))
                {
                    return new List<long>();
                }

                string versionFileIn3dFixDirectory = Path.Combine(wrapperPath, "3dfix_version.ini");

                if (File.Exists(versionFileIn3dFixDirectory))
                {
                    IniData data = new FileIniDataParser().ReadFile(versionFileIn3dFixDirectory);


                    if (data["Info"]["fixType"] == "Alternative")
                    {
                        fixType = FixType.Alternative;
                    }
                    else
                    {
                        fixType = FixType.Regular;
                    }
                    long out_timeStamp;
                    // Up to three stamps are read. A stamp that is missing, does not parse or is 0
                    // is skipped, so later stamps move up: with _01 missing and _02 set to 500,
                    // the list is [500].
                    if (long.TryParse(data["TimeStamps"]["timeStamp_01"], out out_timeStamp))
                    {
                        if (out_timeStamp != 0)
                        {
                            localTimestamps.Add(out_timeStamp);
                        }
                    }
                    if (long.TryParse(data["TimeStamps"]["timeStamp_02"], out out_timeStamp))
                    {
                        if (out_timeStamp != 0)
                        {
                            localTimestamps.Add(out_timeStamp);
                        }
                    }
                    if (long.TryParse(data["TimeStamps"]["timeStamp_03"], out out_timeStamp))
                    {
                        if (out_timeStamp != 0)
                        {
                            localTimestamps.Add(out_timeStamp);
                        }
                    }
                }

                return localTimestamps;
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return new List<long>();
            }

        }

        /// <summary>
        /// Builds timestamps from the files already downloaded for a profile, using each file's
        /// last write time as Unix seconds, and derives the fix type from the file names.
        /// </summary>
        public static List<long> GetTimeStampsFromDownloadFolder(FixProfile fixProfile, ref FixType fixType)
        {

            List<long> localTimestamps = new List<long>();

            try
            {
                string downloadedPath = Path.Combine(fixProfile.FixProfilePath, @"source_files\downloaded");
                fixType = FixType.Regular;

                if (Directory.Exists(downloadedPath))
                {
                    // Files are taken in the order Directory.GetFiles returns them, and file i is
                    // compared only with URL i of each list. With files a.zip and b.zip, where
                    // a.zip matches the first regular URL and b.zip the second alternative URL,
                    // the type ends as Alternative, because the last matching file decides.
                    int urlCounter = -1;
                    foreach (string filePath in Directory.GetFiles(downloadedPath))
                    {
                        urlCounter++;

                        DateTime lastWriteTime = File.GetLastWriteTime(filePath);

                        // The local write time is converted using the local offset, so the value
                        // is comparable with the UTC-based Unix seconds that
                        // GetSingleTimeStampFromServer returns.
                        localTimestamps.Add(new DateTimeOffset(lastWriteTime).ToUnixTimeSeconds());

                        if (fixProfile.DownloadUrls.Count > urlCounter)
                        {
                            string fileNameFromUrl = Path.GetFileName(fixProfile.DownloadUrls[urlCounter]);
                            string downloadedFilesName = Path.GetFileName(filePath);

                            if (string.Equals(fileNameFromUrl, downloadedFilesName, StringComparison.OrdinalIgnoreCase))
                            {
                                fixType = FixType.Regular;
                                continue;
                            }
                        }
                        if (fixProfile.AltDownloadUrls.Count > urlCounter)
                        {
                            string fileNameFromAltUrl = Path.GetFileName(fixProfile.AltDownloadUrls[urlCounter]);
                            string downloadedFilesName = Path.GetFileName(filePath);

                            if (string.Equals(fileNameFromAltUrl, downloadedFilesName, StringComparison.OrdinalIgnoreCase))
                            {
                                fixType = FixType.Alternative;
                            }


                        }
                    }
                }
                return localTimestamps;
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                return new List<long>();
            }
        }

        /// <summary>
        /// Writes the fix type and one numbered key per stamp into 3dfix_version.ini under the
        /// first wrapper path, replacing any existing file; with no wrapper path nothing is
        /// written. Keys are built as timeStamp_0 plus a counter, so the first three are
        /// timeStamp_01 to timeStamp_03, the only ones GetTimeStampsFromGameDirectory reads.
        /// </summary>
        public static void CreateVersionFileFor3dFix(List<long> timeStamps, FixType fixType, FixProfile fixProfile)
        {
            string wrapperPath = fixProfile.WrapperPaths.FirstOrDefault();
            if (string.IsNullOrEmpty(wrapperPath))
            {
                return;
            }

            string versionFileIn3dFixDirectory = Path.Combine(wrapperPath, "3dfix_version.ini");
            IniData data = new IniData();
            data.Sections.AddSection("Info");
            data["Info"]["fixType"] = fixType.ToString();
            data.Sections.AddSection("TimeStamps");
            int itera = 1;
            foreach (long time in timeStamps)
            {
                data["TimeStamps"]["timeStamp_0" + itera.ToString()] = time.ToString();
                itera++;
            }
            FileIniDataParser x = new FileIniDataParser();
            x.WriteFile(versionFileIn3dFixDirectory, data);
        }

        /// <summary>
        /// Checks for the same file under the same first wrapper path, and returns false when there
        /// is no wrapper path.
        /// </summary>
        public static bool IsVersionFileAvailableFor3dFix(FixProfile fixProfile)
        {
            string wrapperPath = fixProfile.WrapperPaths.FirstOrDefault();
            if (string.IsNullOrEmpty(wrapperPath))
            {
                return false;
            }
            string versionFileIn3dFixDirectory = Path.Combine(wrapperPath, "3dfix_version.ini");
            return File.Exists(versionFileIn3dFixDirectory);
        }

        /// <summary>
        /// Sends a HEAD request so that only headers are fetched, and converts the Last-Modified
        /// time to Unix seconds. A non-success status makes GetResponseAsync throw, which
        /// GetTimeStampsFromServer turns into an empty list.
        /// </summary>
        public static async Task<long> GetSingleTimeStampFromServer(string url)
        {
            Console.WriteLine("Trying to get modify date for URL: " + url);

            var req = WebRequest.Create(url);
            req.Method = "HEAD";
            req.Timeout = 3000;

            using (HttpWebResponse resp = (HttpWebResponse)(await req.GetResponseAsync()))
            {
                long lastModified = new DateTimeOffset(resp.LastModified).ToUnixTimeSeconds();
                return lastModified;
            }
        }

        /// <summary>
        /// Compares the lists index by index up to the online count: the local side is outdated if
        /// it has fewer entries or any local stamp is older. Local [100, 200] against online [100,
        /// 250] returns true at index 1. An empty online list returns false, and extra local
        /// entries are ignored.
        /// </summary>
        public static bool AreLocalTimeStampsOutdated(List<long> localTimeStamps, List<long> onlineTimeStamps)
        {


            for (int i = 0; i < onlineTimeStamps.Count; i++)
            {
                if (localTimeStamps.Count == i)
                {
                    return true;
                }
                Console.WriteLine("Local time stamp of 3D fix file: " + localTimeStamps[i]);
                Console.WriteLine("Online time stamp of 3D fix file: " + onlineTimeStamps[i]);
                Console.WriteLine();
                if (localTimeStamps[i] < onlineTimeStamps[i])
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Creates version files in the background for installed games that have download URLs but
        /// no version file yet, using server stamps of the regular URLs and the Regular type. When
        /// a profile has only alternative URLs, the regular list is empty and no file is written. A
        /// failure on one profile is logged and the loop moves on.
        /// </summary>
        public static Task CreateAllMissingVersionFilesAsync()
        {
            return Task.Run(async () =>
            {
                foreach (FixProfile fixProfile in VisionHelper.FixProfiles)
                {
                    try
                    {
                        if (fixProfile.GameInstalled)
                        {
                            if (fixProfile.DownloadUrls.Count > 0 || fixProfile.AltDownloadUrls.Count > 0)
                            {
                                if (!IsVersionFileAvailableFor3dFix(fixProfile))
                                {
                                    List<long> timeStamps = await FixUpdate.GetTimeStampsFromServer(FixType.Regular, fixProfile);
                                    if (timeStamps.Count > 0)
                                    {
                                        FixUpdate.CreateVersionFileFor3dFix(timeStamps, FixType.Regular, fixProfile);
                                        Console.WriteLine("Created version file for game: " + fixProfile.GameTitle);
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
            });
        }
    }
}
