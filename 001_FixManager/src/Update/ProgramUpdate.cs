/*
 * Downloads, unpacks and stages program updates from the update server, shows change notes, and
 * builds release archives from the running installation. The update path runs from
 * downloadProgramUpdate, which empties the updateProgram folder, to downloadItem's asynchronous
 * WebClient download. Its Completed handler calls extractUpdate, which starts the BackgroundWorker
 * wired in the constructor to unpack the zip into updateFiles off the UI thread.
 * extractionCompleted then copies the Updater folder into place, sets
 * ProgramSettings.UpdateProgram and closes the main window. Every step shares the main window's
 * progress bar, labels and check button, and each failure branch hides the bar and re-enables the
 * button. createRelease works the other way, copying the working directory through DirectoryCopy's
 * exclusion patterns and zipping the result twice.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FixManager.Helpers;
using FixManager.Model;
using SharpCompress.Archives;
using SharpCompress.Archives.Zip;
using System.Globalization;
using System.Diagnostics;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Linq;
using SharpCompress.Common;
using SharpCompress.Readers;

namespace FixManager.Update
{
    class ProgramUpdate
    {
        /// <summary>
        /// Set up once in the constructor; DoWork runs on a pool thread, while its ProgressChanged
        /// and RunWorkerCompleted handlers are raised on the thread that called RunWorkerAsync, so
        /// only those two handlers touch UI elements.
        /// </summary>
        public BackgroundWorker worker;

        /// <summary>
        /// Read when the object is built, so an instance has to be created after the application's
        /// main window exists and is a MainWindow; every UI update in the class goes through this
        /// reference.
        /// </summary>
        MainWindow myWindow = (MainWindow)Application.Current.MainWindow;

        /// <summary>
        /// Based on the current working directory rather than the executable's folder, so download,
        /// extraction and the Updater copy all land wherever the process was started from.
        /// </summary>
        public string programUpdatePath = Path.Combine(Directory.GetCurrentDirectory(), "updateProgram");

        public string serverProfilesVersion = "-999";

        /// <summary>
        /// Shared name: the file downloaded, the file checked and extracted, and the normal archive
        /// produced by createRelease all use it.
        /// </summary>
        private string archiveName = "programUpdate.zip";

        private string devPath = "";

        public ProgramUpdate()
        {
            // In dev mode every server route gets the "dev/" prefix, so all version, change-note
            // and download requests hit the dev branch of the server.
            if (DevMod.Enabled)
            {
                devPath = "dev/";
            }

            //BackgroundWorker
            worker = new BackgroundWorker();
            worker.WorkerReportsProgress = true;
            worker.DoWork += extractProgramUpdateAsynchronous;
            worker.ProgressChanged += extractionProgress;
            worker.RunWorkerCompleted += extractionCompleted;

        }
        /// <summary>
        /// Returns true only when the server's reply parses as a number with invariant culture and
        /// is both positive and greater than the local programVersion. For example, a reply of
        /// "2.3" against local 2.1 gives true, while "2.1", "0" or a non-numeric reply gives false.
        /// Network errors are not caught here and surface through the awaited task.
        /// </summary>
        public async Task<bool> checkForUpdate()
        {
            TimedWebClient wb = new TimedWebClient();
            string result = await wb.DownloadStringTaskAsync("https://updates.example/" + devPath + "getProgramVersion/");
            float serverResult = -999;
            

            if (float.TryParse(result, NumberStyles.Any, CultureInfo.InvariantCulture, out serverResult))
            {
                if (serverResult > myWindow.programVersion && serverResult > 0)
                {
                    return true;
                } else
                {
                    return false;
                }   
            } else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds HTML-like text from the server's change notes, one line per entry joined with
        /// &lt;br&gt;. A localized heading comes first, then every line up to, but not including,
        /// the first line that starts with the installed version's heading, so only notes for newer
        /// versions are shown.
        /// </summary>
        public String getChangeNotesFromServer()
        {
            WebClient wb = new WebClient();
            string result = wb.DownloadString("https://updates.example/" + devPath + "getChangeNotesForApp/");

            string[] alleZeilen = result.Split('\n');
            bool showText = true;
            string resultingText = "";
            // float.ToString uses the current culture, so a German system gives "1,5"; replacing
            // the comma yields "1.5" to match the server's headings.
            string programVersion = myWindow.programVersion.ToString().Replace(",", ".");

            // A whole-number float prints without decimals ("1"), while the headings read "Version
            // 1.0 ", so the two whole versions 1 and 2 are padded here.
            if (programVersion == "1")
            {
                programVersion = "1.0";
            }
            if (programVersion == "2")
            {
                programVersion = "2.0";
            }

            Console.WriteLine("programVersion: " + programVersion);

            int zeileIndex = 0;

            foreach (string zeile in alleZeilen)
            {
                // The heading is prepended before the first server line, and that first line is
                // still appended below if it is shown.
                if (zeileIndex == 0)
                {
                    //Überschrift
                    resultingText = resultingText + myWindow.FindResource("ProgramUpdateAvailable").ToString() + "<br>";
                }

                // The trailing space in the pattern keeps version 1.5 from stopping at a "Version
                // 1.50 " heading. Once matched, showText stays false for the rest of the loop.
                Match match = Regex.Match(zeile, @"^Version " + programVersion + " ");
                if (match.Success)
                {
                    Console.WriteLine("Lese hier nicht weiter: " + zeile);
                    showText = false;
                }

                if (showText)
                {
                    resultingText = resultingText + zeile + "<br>";
                }

                zeileIndex++;
            }
            return resultingText;
        }

        /// <summary>
        /// Reads change_notes_app.txt from the working directory and returns it joined with
        /// &lt;br&gt;, or an empty string when the file is absent. Each line starting like "Version
        /// 1.2" counts as a new version block, and lines are kept until the 121st block begins;
        /// lines before the first heading count as block zero and are always kept.
        /// </summary>
        public String getChangeNotesFromTxt()
        {
            string filePath = Path.Combine(Directory.GetCurrentDirectory(), "change_notes_app.txt");

            if (File.Exists(filePath))
            {
                string resultingText = "";
                string[] alleZeilen = File.ReadAllLines(filePath);
                int versions = 0;
                int maxVersionsToShow = 120;

                foreach (string zeile in alleZeilen)
                {
                    Match match = Regex.Match(zeile, @"^Version [0-9].[0-9]+");
                    if (match.Success)
                    {
                        versions++;
                    }
                    if (versions <= maxVersionsToShow)
                    {
                        resultingText = resultingText + zeile + "<br>";
                    }
                }
                return resultingText;
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Removes any earlier download or extraction first so that stale files from an older
        /// archive cannot mix with the new ones. If deletion fails the error is only logged and the
        /// download still proceeds into the existing folder.
        /// </summary>
        public void downloadProgramUpdate()
        {
            //Delete old updateProgramFolder
            if (Directory.Exists(programUpdatePath))
            {
                try
                {
                    Console.WriteLine("lösche: " + programUpdatePath);
                    Directory.Delete(programUpdatePath, true);
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                }

            }

            Directory.CreateDirectory(programUpdatePath);

            downloadItem();
        }
        /// <summary>
        /// Shows the progress bar and disables the check button for the duration, then starts a
        /// non-blocking download whose progress and completion arrive through the two handlers
        /// below.
        /// </summary>
        private void downloadItem()
        {
            //Download-Process
            //UI-Anpassungen-Vorbereiten
            myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Visible;
            myWindow.ProgressBar_DownloadUpdate.Value = 0;
            myWindow.button_CheckUpdate.IsEnabled = false;

            WebClient myWebClient = new WebClient();
            myWebClient.DownloadFileCompleted += new AsyncCompletedEventHandler(Completed);
            myWebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(ProgressChanged);
            // The catch only sees failures raised while starting the download, such as a bad URI;
            // network errors during transfer are reported through Completed's e.Error instead.
            try
            {
                string downloadLink = "https://updates.example/" + devPath + "downloads/" + archiveName;

                // The target file name is taken from the link's last segment, which is
                // archiveName, so isUpdateDownloaded and the extraction step find the file under
                // programUpdatePath.
                myWebClient.DownloadFileAsync(new Uri(downloadLink), Path.Combine(programUpdatePath ,Path.GetFileName(downloadLink)));
            }
            catch (Exception e)
            {
                VisionHelper.LogError(e);
                Console.WriteLine("Download fehlgeschlagen");
                myWindow.label_UpdateError.Visibility = Visibility.Visible;
                myWindow.label_Error.SetResourceReference(Label.ContentProperty, "DownloadFailed");
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
            }
        }

        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            //Download Fortschritt
            myWindow.ProgressBar_DownloadUpdate.Value = e.ProgressPercentage;
        }
        /// <summary>
        /// On error the UI is reset and the method stops; on success the extraction step starts. A
        /// cancelled download does neither and leaves the UI as it was.
        /// </summary>
        private void Completed(object sender, AsyncCompletedEventArgs e)
        {
            //Download Ende
            if (e.Error != null)
            {
                Console.WriteLine("Fehler beim Download eines Files");
                myWindow.label_UpdateError.Visibility = Visibility.Visible;
                myWindow.label_UpdateSuccess.Visibility = Visibility.Hidden;
                myWindow.label_Error.SetResourceReference(Label.ContentProperty, "UpdateFailed");
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
                return;
            }

            if (!e.Cancelled)
            {
                Console.WriteLine("Extracting now...");
                extractUpdate();
            }
        }
        /// <summary>
        /// Ensures updateFiles exists, switches the status label to the extracting text and hands
        /// off to the worker. RunWorkerAsync throws if the worker is still busy, so this must not
        /// be called again before extractionCompleted has run.
        /// </summary>
        public void extractUpdate()
        {
            //Extract-Process
            string extractPath = Path.Combine(programUpdatePath, "updateFiles");

            if (!Directory.Exists(extractPath))
            {
                Directory.CreateDirectory(extractPath);
            }
            myWindow.label_UpdateError.Visibility = Visibility.Hidden;
            myWindow.label_UpdateSuccess.Visibility = Visibility.Visible;
            myWindow.label_UpdateSuccess.SetResourceReference(Label.ContentProperty, "Extracting");
            worker.RunWorkerAsync(0);
        }

        /// <summary>
        /// Runs on the worker thread and signals failure by setting e.Result to "error"; on success
        /// Result stays null, which extractionCompleted relies on. Exceptions thrown outside the
        /// try, for example by ArchiveFactory.Open, surface there as e.Error instead.
        /// </summary>
        private void extractProgramUpdateAsynchronous(object sender, DoWorkEventArgs e)
        {
            //Extract with SharpCompress
            IArchive archive;
            string pathForExtraction = Path.Combine(programUpdatePath, "updateFiles");

            if (isUpdateDownloaded())
            {    
                string pathForArchive = Path.Combine(programUpdatePath, archiveName);
                    

                if (File.Exists(pathForArchive))
                {
                    // ArchiveFactory detects the archive format from the file itself rather than
                    // from its extension.
                    archive = ArchiveFactory.Open(pathForArchive);
                    try
                    {
                        Console.WriteLine("Archive Entries Count: " + archive.Entries.Count());
                        // Stored as float so the division below is fractional; with three entries
                        // the reported values are (int)(1/3f*100)=33, 66 and 100, whereas integer
                        // division would report 0 until the last entry.
                        float entryCount = archive.Entries.Count();
                        int myProgress = 0;

                        foreach (SharpCompress.Archives.IArchiveEntry entry in archive.Entries)
                        {
                            myProgress++;
                            worker.ReportProgress((int)((myProgress / entryCount) * 100));

                            if (!entry.IsDirectory)
                            {
                                // Directory entries are skipped because ExtractFullPath recreates
                                // each file's folders from its entry path; Overwrite replaces
                                // files left from a previous extraction.
                                entry.WriteToDirectory(pathForExtraction, new ExtractionOptions()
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
                        VisionHelper.LogError(ex);
                        archive.Dispose();
                        e.Result = "error";
                    }
                }
            } else
            {
                Console.WriteLine("Error: Archive not found!!");
                e.Result = "error";
                return;
            }
        }

        private void extractionProgress(object sender, ProgressChangedEventArgs e)
        {
            //Extract Fortschritt
            myWindow.ProgressBar_DownloadUpdate.Value = e.ProgressPercentage;
        }

        /// <summary>
        /// Logs Error when present, since reading e.Result after DoWork threw raises an exception.
        /// Either an error or a non-null Result means failure and resets the UI; otherwise the new
        /// Updater files are installed, the update flag is set, a completion dialog is shown and
        /// the main window closes.
        /// </summary>
        private void extractionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            //Extract Ende
            Console.WriteLine("e.Result: " + (e.Error == null ? e.Result : e.Error));


            // Short-circuit order matters: e.Result is only read when e.Error is null.
            if (e.Error != null || e.Result != null)
            {
                myWindow.label_UpdateSuccess.Visibility = Visibility.Hidden;
                myWindow.label_UpdateError.Visibility = Visibility.Visible;
                myWindow.label_Error.SetResourceReference(Label.ContentProperty, "UpdateFailed");
                myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                myWindow.button_CheckUpdate.IsEnabled = true;
            }
            else
            {
                try
                {
                    myWindow.label_UpdateSuccess.Visibility = Visibility.Visible;
                    myWindow.label_UpdateSuccess.SetResourceReference(Label.ContentProperty, "Installing");

                    // Backslash-joined relative part, so the layout assumes Windows paths; the
                    // archive must contain an Updater folder at its root for this copy to run.
                    string updateFixUpdaterPath = Path.Combine(programUpdatePath, "updateFiles\\Updater");
                    string localFixUpdaterPath = Path.Combine(Directory.GetCurrentDirectory(), "Updater");

                    if (!Directory.Exists(localFixUpdaterPath))
                    {
                        Directory.CreateDirectory(localFixUpdaterPath);
                    }

                    //Update Updater-Program
                    if (Directory.Exists(updateFixUpdaterPath))
                    {
                        Console.WriteLine("Update updater program");
                        // Recursive copy without exclusions; existing files in the local Updater
                        // folder are overwritten.
                        DirectoryCopy(updateFixUpdaterPath, localFixUpdaterPath, true, "", "");
                    }
                    /*After a full Update everything will be moved in the Updater Program 
                     * and after an update by in App Version you will get that "update ready Popup"
                    */
                    ProgramSettings.UpdateProgram = true;

                    //Fenster schließen
                    CustomDialog customDialog2 = new CustomDialog(myWindow.FindResource("DownloadProgramComplete").ToString(), DialogButtons.OK, 404, 216);
                    // ShowDialog blocks until the user confirms, so the main window is closed only
                    // after the message has been acknowledged.
                    customDialog2.ShowDialog();

                    myWindow.Close();
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                    myWindow.label_UpdateSuccess.Visibility = Visibility.Hidden;
                    myWindow.label_UpdateError.Visibility = Visibility.Visible;
                    myWindow.label_Error.SetResourceReference(Label.ContentProperty, "UpdateFailed");
                    myWindow.ProgressBar_DownloadUpdate.Visibility = Visibility.Hidden;
                    myWindow.button_CheckUpdate.IsEnabled = true;
                };

            }
        }
        /// <summary>
        /// Counts a zero-byte file as not downloaded. The &amp;&amp; short-circuit matters because
        /// FileInfo.Length throws for a missing file.
        /// </summary>
        public bool isUpdateDownloaded()
        {
            string archiveFile = Path.Combine(programUpdatePath, archiveName);
            FileInfo fileInfo = new FileInfo(archiveFile);
           
            if (File.Exists(archiveFile) && fileInfo.Length > 0)
            {
                Console.WriteLine("Zip archiv vorhanden");
                return true;
            } else
            {
                Console.WriteLine("Zip archiv nicht vorhanden");
                return false;
            }   
        }

        /// <summary>
        /// Copies files and, if requested, subfolders recursively, overwriting existing targets.
        /// The two exclusion arguments are regular expressions matched case-insensitively against
        /// bare file or folder names, with an empty string meaning no exclusion. Throws
        /// DirectoryNotFoundException when the source is missing.
        /// </summary>
        internal static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs, string exludeListFiles, string excludeListFolders)
        {
            DirectoryInfo dir = new DirectoryInfo(sourceDirName);

            if (!dir.Exists)
            {
                throw new DirectoryNotFoundException(
                    "Source directory does not exist or could not be found: "
                    + sourceDirName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!Directory.Exists(destDirName))
            {
                Directory.CreateDirectory(destDirName);
            }

            // files are overwritten when already existing 
            FileInfo[] files = dir.GetFiles();

            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(destDirName, file.Name);
                if (string.IsNullOrEmpty(exludeListFiles))
                {
                    file.CopyTo(temppath, true);
                }
                else
                {
                    // Matching is on the name only, so "Thumbs.db" in any folder is skipped by the
                    // pattern ^thumbs.db$.
                    Match matchExorcist = Regex.Match(file.Name, exludeListFiles, RegexOptions.IgnoreCase);
                    if (!matchExorcist.Success)
                    {
                        file.CopyTo(temppath, true);
                    }
                }
            }

            if (copySubDirs)
            {
                foreach (DirectoryInfo subdir in dirs)
                {
                    string temppath = Path.Combine(destDirName, subdir.Name);

                    if (string.IsNullOrEmpty(excludeListFolders))
                    {
                        DirectoryCopy(subdir.FullName, temppath, copySubDirs, exludeListFiles, excludeListFolders);
                    } else
                    {
                        // Folder exclusions apply at every depth, so a nested folder named like an
                        // excluded top-level one is skipped too.
                        Match match = Regex.Match(subdir.Name, excludeListFolders, RegexOptions.IgnoreCase);
                        if (!match.Success)
                        {
                            DirectoryCopy(subdir.FullName, temppath, copySubDirs, exludeListFiles, excludeListFolders);
                        }
                    }    
                }
            }
        }

        /// <summary>
        /// Builds only the 3D Fix Manager release.
        /// </summary>
        public void createReleases()
        {
            createRelease(ReleaseType._3dFixManager);
        }

        /// <summary>
        /// Recreates the release folder from scratch, copies the working directory into
        /// Cleaned_Program without logs, caches and the listed folders, and zips it as archiveName.
        /// After FixUpdate and a fresh version.ini have changed that folder, it is zipped again
        /// under a versioned name. For version 2.1 as VR the second archive is
        /// fix_manager_2.1_VR.zip.
        /// </summary>
        public void createRelease(ReleaseType releaseType)
        {
            string releasePath = "";
            string cleanedProgramPath = "";
            string exludeList = "";
            string excludedFolders = "";
            string zipName = "";

            if (releaseType == ReleaseType._3dFixManager)
            {
                releasePath = Path.Combine(Directory.GetCurrentDirectory(), "Releases\\3D_Fix_Manager");
                zipName = "fix_manager_" + myWindow.programVersion.ToString().Replace(",", ".") + ".zip";
            }
            else if (releaseType == ReleaseType.VR)
            {
                releasePath = Path.Combine(Directory.GetCurrentDirectory(), "Releases\\VR");
                zipName = "fix_manager_" + myWindow.programVersion.ToString().Replace(",", ".") + "_VR.zip";
            }

            cleanedProgramPath = Path.Combine(releasePath, "Cleaned_Program");

            if (Directory.Exists(releasePath))
            {
                Directory.Delete(releasePath, true);
            }
            Directory.CreateDirectory(releasePath); 

            exludeList = @"^thumbs.db$|^error_log.txt$|^log_SteamDB.txt$|^log_profile_creation.txt$|^log.txt$|^nvstres.dll$|^nvstres64.dll$|^result.txt$|^blockingx86Processes.txt$|^resolutionCache.ini$|^windowHandle.txt$";

            if (releaseType == ReleaseType._3dFixManager)
            {
                // Excluding Releases keeps the copy from descending into its own output folder,
                // which lies inside the copied directory; the VR list below differs only by
                // omitting the Katanga entry, so that folder is shipped in VR releases.
                excludedFolders = @"^Cleaned_Program$|^NV3DVision$|^3DVision$|^GeforceDriverDownload$|^Fixes$|^Releases$|^updateFixes$|^updateProgram$|^programUpdater$|^global_profiles$|^extractedBitmap$|^Katanga$|^GeforceDllBackup$";
            } else if (releaseType == ReleaseType.VR)
            {
                excludedFolders = @"^Cleaned_Program$|^NV3DVision$|^3DVision$|^GeforceDriverDownload$|^Fixes$|^Releases$|^updateFixes$|^updateProgram$|^programUpdater$|^global_profiles$|^extractedBitmap$|^GeforceDllBackup$";
            }

            DirectoryCopy(Directory.GetCurrentDirectory(), cleanedProgramPath, true, exludeList, excludedFolders);

            //Create Normal Archive
            ZipFile.CreateFromDirectory(cleanedProgramPath, Path.Combine(releasePath, archiveName));

            //Create Cleaned Profiles Archive
            FixUpdate fixUpdate = new FixUpdate();
            fixUpdate.CreateCleanedProfileCopies(releaseType);

            //Ersetze version.ini in cleanedProgramPath
            string versionIniPath = Path.Combine(Directory.GetCurrentDirectory(), @"Fixes\version.ini");
            string versionIniPathCleaned = Path.Combine(cleanedProgramPath, @"Fixes\version.ini");

            // Overwrites the cleaned copy's version.ini with the working one, so the second
            // archive carries the current file, while the first archive was taken before this
            // step.
            File.Copy(versionIniPath, versionIniPathCleaned, true);

            //Create Small Archive
            ZipFile.CreateFromDirectory(cleanedProgramPath, Path.Combine(releasePath, zipName));
        }
    }
}
