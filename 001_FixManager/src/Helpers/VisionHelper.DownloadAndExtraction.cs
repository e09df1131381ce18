/*
 * Takes a game profile from download through archive extraction to post-processing, and records
 * which wrapper DLLs and paths the extracted files contain. downloadFix fills the profile's
 * DownloadQueue, and downloadItem fetches one URL per call: DownloadCompleted calls it again until
 * the queue is empty, then the files are checked and handed to extractFix. Extraction also runs
 * one item at a time: extractSevenZipArchiveItem takes a path from the shared
 * sevenZipExtractionQueue for the shared currentFixProfile, and ExtractionFinished calls it again.
 * When the queue is empty it either awaits postProcessExtraction or reports failure and deletes
 * the downloads. The BackgroundWorker handlers are a second extraction route with the same ending,
 * and the remaining helpers match registry entries, pick wrapper DLLs and write their data into
 * info.ini.
 */
using Google.Apis.Blogger.v3.Data;
using IniParser.Model;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Controls;
using FixManager.Model;
using FixManager.Properties;
using IniParser;
using SharpCompress.Archives;
using SharpCompress.Common;
using SharpCompress.Readers;
using File = System.IO.File;
using FixManager.Helpers;
using SevenZip;
using System.Windows;

namespace FixManager.Helpers
{
    public partial class VisionHelper
    {

        /// <summary>
        /// Finds the first registry entry whose cleaned name equals the profile's cleaned title,
        /// ignoring case. Its path goes to the front of DetectedGameRootPaths, or through
        /// addHitmanFolderToFixProfile for "hitman", and its icon may replace the default one.
        /// Afterwards a custom root path, if set, is forced to index 0, so it comes before anything
        /// registry or filesystem search added.
        /// </summary>
        public void addRegistryDataToFixProfile(FixProfile fixProfile)
        {
            // The list is only used when EnableRegistrySearch is on.
            List<RegistryItem> regPrograms = programFinder.getRegistryItems();
            if (Settings.Default.EnableRegistrySearch)
            {
                foreach (RegistryItem uniItem in regPrograms)
                {
                    if (string.Equals(uniItem.CleanedProgramName, fixProfile.CleanedGameTitle, StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.Equals(fixProfile.CleanedGameTitle, "hitman", StringComparison.OrdinalIgnoreCase))
                        {
                            addHitmanFolderToFixProfile(fixProfile, uniItem.ProgramPath);
                        }
                        else if (!fixProfile.DetectedGameRootPaths.Any(x => x.Equals(uniItem.ProgramPath, StringComparison.OrdinalIgnoreCase)))
                        {
                            // Index 0 puts the registry path ahead of paths that earlier searches
                            // found, but the custom path added below goes in front of it.
                            fixProfile.DetectedGameRootPaths.Insert(0, uniItem.ProgramPath);
                        }

                        // Path.GetExtension and Path.GetFileName can throw on paths with invalid
                        // characters. The catch logs the error and still ends the scan, so the
                        // path is kept but no icon is taken from this entry.
                        try
                        {
                            // the following detected icon paths are not valid!
                            // detling steam icon path: "C:\Program Files (x86)\Steam\steam\games\a3512f71bb71f46e9f1a39ba493157eab2575f5d.ico",
                            // tmbd game icon path: 5718780384e924d1e10d58e36fdc9cf1011e6d3b.jpg
                            // only valid icon path from registry is uninstall icon path: C:\Program Files (x86)\Steam\steam\games\a3512f71bb71f46e9f1a39ba493157eab2575f5d\a3512f71bb71f46e9f1a39ba493157eab2575f5d.ico
                            var ext = Path.GetExtension(uniItem.ProgramIcon);
                            // The registry icon is used only while the profile still shows
                            // default_icon.jpg, so an icon set earlier is not overwritten. The
                            // extension test is case-sensitive: ".ICO" is not accepted.
                            if (string.Equals(Path.GetFileName(fixProfile.IconPath), "default_icon.jpg", StringComparison.OrdinalIgnoreCase))
                            {
                                if (ext == ".ico" || ext == ".png" || ext == ".gif" || ext == ".bmp" || ext == ".jpg")
                                {
                                    fixProfile.IconPath = uniItem.ProgramIcon;
                                }
                            }
                            // Only the first matching registry entry contributes, even when
                            // several entries clean to the same title.
                            break;
                        }
                        catch (Exception e)
                        {
                            //path not valid to use
                            LogError(e);
                            Console.WriteLine("Illegal Path");
                            break;
                        }
                        
                    }
                }
            }
            // Custom Root Paths are always added after all other filesystem search functions are done
            // So that the selected custom path is always the first element in the list
            if (!string.IsNullOrEmpty(fixProfile.CustomGameRootPath))
            {
                // Hitman custom paths go through the same helper as registry paths, so the
                // reordering below is not applied to them.
                if (string.Equals(fixProfile.CleanedGameTitle, "hitman", StringComparison.OrdinalIgnoreCase))
                {
                    addHitmanFolderToFixProfile(fixProfile, fixProfile.CustomGameRootPath);
                }
                else
                {
                    // make sure that custom path is always the first source path in list
                    int index = fixProfile.DetectedGameRootPaths.FindIndex(x => x.Equals(fixProfile.CustomGameRootPath, StringComparison.OrdinalIgnoreCase));
                    // The existing copy is removed before inserting, so the custom path ends up at
                    // index 0 exactly once. For example, [A, Custom, B] becomes [Custom, A, B].
                    if (index >= 0)
                    {
                        fixProfile.DetectedGameRootPaths.RemoveAt(index);
                    }
                    fixProfile.DetectedGameRootPaths.Insert(0, fixProfile.CustomGameRootPath);
                }
            }
        }

        /// <summary>
        /// Keeps the .dll and .exe files that sit closest to the root, measured by backslash count.
        /// Pass one finds the smallest depth. Pass two keeps files at that depth, or whose folder
        /// name ends in "bin", and skips folders whose names contain the listed debug or extra-tool
        /// markers. Example: C:\f\d3d11.dll (depth 2) and C:\f\x64\d3d11.dll (depth 3) give only
        /// the first file.
        /// </summary>
        public List<FileInfo> getDllsWithShortestPaths(List<FileInfo> fileList, int index)
        {
            List<FileInfo> dllList = new List<FileInfo>();
            int shortesCountSubDirs = 0;
            int count = 0;
            foreach (FileInfo file in fileList)
            {
                if (string.Equals(file.Extension, ".dll", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(file.Extension, ".exe", StringComparison.OrdinalIgnoreCase))
                {
                    // count tells whether a minimum has been seeded yet, so the first matching
                    // file sets the starting depth.
                    if (count == 0)
                    {
                        shortesCountSubDirs = getCountSubDirs(file);
                    }
                    else
                    {
                        if(getCountSubDirs(file) < shortesCountSubDirs)
                        {
                            shortesCountSubDirs = getCountSubDirs(file);
                        }
                    }
                    count++;
                }
            }
            // A depth of 0 is left only when no .dll or .exe was seen, because any rooted Windows
            // path contains at least one backslash. In that case an empty list is returned.
            if (shortesCountSubDirs != 0)
            {
                foreach (FileInfo file in fileList)
                {
                    if (string.Equals(file.Extension, ".dll", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(file.Extension, ".exe", StringComparison.OrdinalIgnoreCase))
                    {
                        // The exclusions check only the file's immediate folder name, as
                        // substrings and ignoring case. The minimum depth was taken before these
                        // exclusions, so a shallow file in an excluded folder can still set the
                        // depth the other files must match.
                        if (file.Directory.Name.IndexOf("Debug", StringComparison.OrdinalIgnoreCase) == -1 &&
                            file.Directory.Name.IndexOf("shaderoverride", StringComparison.OrdinalIgnoreCase) == -1 &&
                            file.Directory.Name.IndexOf("SweetFX", StringComparison.OrdinalIgnoreCase) == -1 &&
                            file.Directory.Name.IndexOf("Helix Release dll", StringComparison.OrdinalIgnoreCase) == -1 &&
                            file.Directory.Name.IndexOf("Helix debug dll", StringComparison.OrdinalIgnoreCase) == -1 &&
                            file.Directory.Name.IndexOf("X64_dll", StringComparison.OrdinalIgnoreCase) == -1)
                        {
                            // A folder ending in "bin" is accepted at any depth; the ToLower call
                            // makes this test ignore case too.
                            if (getCountSubDirs(file) == shortesCountSubDirs || file.Directory.Name.ToLower().EndsWith("bin"))
                            {
                                dllList.Add(file);
                            }
                        }
                    }
                }
            }
            return dllList;
        }

        /// <summary>
        /// Depth is the number of backslashes in the full path. For example, C:\Games\Fix\d3d9.dll
        /// gives 3.
        /// </summary>
        public int getCountSubDirs(FileInfo file)
        {
            return file.FullName.Count(x => x == '\\');
        }

        /// <summary>
        /// Cuts the first index characters off each file's DirectoryName, giving folders relative
        /// to the fix root, with duplicates removed. The caller passes the root length including
        /// its trailing backslash. Example: root "C:\fix\" (7 characters) and C:\fix\bin\d3d11.dll
        /// give "bin", while a file directly in C:\fix has a 6-character DirectoryName and gives
        /// "".
        /// </summary>
        List<string> getRelativeWrapperFolders(List<FileInfo> files, int index)
        {
            List<string> tmpRelatiFolders = new List<string>();
            try
            {
                // A null or empty input returns an empty list rather than null.
                if ((files == null) || (files.Count == 0))
                {
                    return tmpRelatiFolders;
                }
                foreach (FileInfo x in files)
                {
                    if (x.DirectoryName.Length >= index)
                    {
                        tmpRelatiFolders.Add(x.DirectoryName.Substring(index));
                    }
                    else
                    {
                        tmpRelatiFolders.Add(string.Empty);
                    }
                }
                return tmpRelatiFolders.Distinct().ToList();
            }
            catch (Exception e)
            {
                LogError(e);
                return tmpRelatiFolders;
            }
        }

        /// <summary>
        /// Runs only when every download file is present. It scans the active fix folder for known
        /// wrapper DLLs and ini files, stores the wrapper data found on the profile, and then
        /// rewrites the Features and Paths sections of the profile's info.ini. Nothing is written
        /// when info.ini does not exist.
        /// </summary>
        void writeAdditionalFixInfoToIni(FixProfile fixProfile)
        {
            if (isFixDownloaded(fixProfile))
            {
                string activeFixPath = getCorrectFixFolderForInstall(fixProfile);
                // The flag is reset first so that the loop further down sets it only when the
                // current search finds an ini file.
                fixProfile.IniFileProvided = false;

                List<string> filter = new List<string>
                {
                    "d3d9.dll",
                    "visiond3d9.dll",
                    "d3d11.dll",
                    "helixmod.dll",
                    "opengl32.dll",
                    "d3d10.dll",
                    "Vk3DVision.exe",
                    "d3dx.ini",
                    "DX9Settings.ini",
                    "DX11Settings.ini",
                    "3DVisionWrapper.ini",
                    "Vk3DVision.ini"
                };
                // The filter is a fixed list of wrapper binaries and their settings files. Only
                // these names are considered in the rest of the method.
                var fileInfos = dirSearch(new DirectoryInfo(activeFixPath), filter, SearchOption.AllDirectories, new List<FileInfo>(), 0, 4);

                var list = getDllsWithShortestPaths(fileInfos, activeFixPath.Length);

                // Titanfall 2 has another wrapper dll in the \bin\x64_retail path
                // Only required when this path would not match the shortest path of other dlls
                if (fixProfile.GameTitle == "Titanfall 2")
                {
                    // If this d3d11.dll already matched the shortest depth, it is in the list
                    // twice. getRelativeWrapperFolders collapses the repeated folder.
                    var tfdll = fileInfos.FirstOrDefault(x => x.FullName.EndsWith(@"bin\x64_retail\d3d11.dll"));
                    if (tfdll != null)
                    {
                        list.Add(tfdll);
                    }
                }
                
                foreach (FileInfo dll in list)
                {
                    // Files for which getWrapperInfo returns null add no wrapper data but still
                    // count toward the relative paths below.
                    WrapperInfo wrapperInfo = getWrapperInfo(dll.FullName);
                    if (wrapperInfo != null)
                    {
                        addWrapperDataToFixProfile(dll, wrapperInfo, fixProfile, true);
                    }
                }
                // Any .ini file from the filter counts, wherever it sits in the search, not only
                // next to a wrapper DLL.
                foreach (FileInfo file in fileInfos)
                {
                    if (string.Equals(file.Extension, ".ini", StringComparison.OrdinalIgnoreCase))
                    {
                        fixProfile.IniFileProvided = true;
                        break;
                    }
                }

                // With the trailing backslash, the Substring in getRelativeWrapperFolders also
                // removes the separator, giving "bin" rather than "\bin".
                if (!activeFixPath.EndsWith(@"\"))
                {
                    activeFixPath = activeFixPath + @"\";
                }
                fixProfile.RelWrapperPaths = getRelativeWrapperFolders(list, activeFixPath.Length);

                var parser = new FileIniDataParser();
                var pathToFixIni = Path.Combine(fixProfile.FixProfilePath, "info.ini");
                if (File.Exists(pathToFixIni))
                {
                    IniData data = parser.ReadFile(pathToFixIni);
                    // The section is ensured before it is indexed. Features keys are overwritten
                    // on each run.
                    data.Sections.AddSection("Features");
                    data["Features"]["WrapperType"] = fixProfile.WrapperType.ToString();
                    data["Features"]["wrapperArchitecture"] = fixProfile.WrapperArchitecture.ToString();
                    data["Features"]["WrapperVersion"] = fixProfile.WrapperVersion;
                    data["Features"]["iniFileProvided"] = fixProfile.IniFileProvided.ToString().ToLower();
                    data["General"]["renderApi"] = fixProfile.RenderApi.ToString();

                    data.Sections.AddSection("Paths");
                    // Up to four old wrapper-path keys are removed, so entries from an earlier,
                    // longer list do not remain when fewer paths are found now.
                    data["Paths"].RemoveKey("relativeWrapperPath_01");
                    data["Paths"].RemoveKey("relativeWrapperPath_02");
                    data["Paths"].RemoveKey("relativeWrapperPath_03");
                    data["Paths"].RemoveKey("relativeWrapperPath_04");

                    // Keys are numbered from 01 in list order, using only the paths that pass the
                    // filter below. The first written path becomes relativeWrapperPath_01.
                    int count = 1;
                    foreach (var rwp in fixProfile.RelWrapperPaths)
                    {
                        // Titanfall 2 will always have an empty relwrapper Path plus another one
                        if (!String.IsNullOrEmpty(rwp) || fixProfile.CleanedGameTitle == "titanfall2")
                        {
                            data["Paths"]["relativeWrapperPath_0" + count.ToString()] = rwp;
                            count++;
                        }
                    }

                    parser.WriteFile(pathToFixIni, data);
                }
            }
        }

        /// <summary>
        /// Returns the name of each subfolder of fixesRootPath. It returns null, not an empty list,
        /// when that root does not exist, so callers have to tell the two apart.
        /// </summary>
        List<string> getSupportedGames()
        {
            List<string> supportedGames = new List<string>();
            if (Directory.Exists(fixesRootPath))
            {
                foreach (string item in Directory.GetDirectories(fixesRootPath))
                {
                    // Everything up to and including the last backslash is removed. For example,
                    // "C:\fixes\Hitman" becomes "Hitman".
                    supportedGames.Add(item.Remove(0, item.LastIndexOf('\\') + 1));
                }
            }
            else
            {
                supportedGames = null;
            }
            return supportedGames;
        }

        /// <summary>
        /// A fix counts as installed only when the game is installed, at least one wrapper path is
        /// known, and the wrapper type is not None.
        /// </summary>
        public bool isFixInstalled(FixProfile fixProfile)
        {
            if (!fixProfile.GameInstalled)
            {
                return false;
            }
            if (fixProfile.WrapperPaths.Count > 0 && fixProfile.WrapperType != WrapperType.None)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Every URL in the active set must have a file in the download folder, named after the
        /// URL's last segment, with a length above zero. An empty primary DownloadUrls list always
        /// means false, even when the alternative set is the one in use.
        /// </summary>
        public bool isFixDownloaded(FixProfile fixProfile)
        {
            if (fixProfile.DownloadUrls.Count == 0)
            {
                return false;
            }
            bool fixIsDownloaded = true;
            List<string> downloadUrls = null;
            if (fixProfile.DownloadAlternativeFix)
            {
                downloadUrls = fixProfile.AltDownloadUrls;
            }
            else
            {
                downloadUrls = fixProfile.DownloadUrls;
            }

            foreach (string item in downloadUrls)
            {
                // Path.GetFileName takes the text after the last slash. For example,
                // ".../files/fix.7z" gives "fix.7z", which is the same name downloadItem saves the
                // file under.
                string pathToCheck = Path.Combine(fixProfile.FixProfilePath, relDownloadPath, Path.GetFileName(item));
                if (File.Exists(pathToCheck))
                {
                    FileInfo fi = new FileInfo(pathToCheck);
                    if (fi.Length <= 0)
                    {
                        fixIsDownloaded = false;
                    }
                }
                else
                {
                    fixIsDownloaded = false;
                }
            }

            return fixIsDownloaded;

        }

        /// <summary>
        /// Extraction counts as successful when dirSearch finds at least one d3d9.dll, d3d11.dll or
        /// opengl32.dll in the top level of the extraction folder. A null profile or a missing
        /// folder gives false.
        /// </summary>
        public bool isFixExtracted(FixProfile fixProfile)
        {
            if (fixProfile != null)
            {
                string pathToCheck = Path.Combine(fixProfile.FixProfilePath, relExtractionPath);
                if (Directory.Exists(pathToCheck))
                {
                    List<FileInfo> fileList = new List<FileInfo>();
                    fileList = dirSearch(new DirectoryInfo(pathToCheck), "d3d9.dll|d3d11.dll|opengl32.dll", SearchOption.TopDirectoryOnly, new List<FileInfo>(), 0, 2);
                    if (fileList.Count > 0)
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Deletes the whole source_files folder, including all its subfolders. The two flags are
        /// cleared only when that folder existed. Directory.Delete can throw, which is why the
        /// extraction failure paths wrap this call in try/catch.
        /// </summary>
        public void deleteDownloadFiles(FixProfile fixProfile)
        {
            string pathToCheck = Path.Combine(fixProfile.FixProfilePath, "source_files");
            if (Directory.Exists(pathToCheck))
            {
                Console.WriteLine("Lösche: " + pathToCheck);
                fixProfile.FixDownloaded = false;
                fixProfile.FixExtracted = false;
                Directory.Delete(pathToCheck, true);
            }
        }

        /// <summary>
        /// The check runs on a thread-pool thread and reads the static FixProfiles list. It returns
        /// true at the first profile that has a source_files folder.
        /// </summary>
        public Task<bool> doesAnySourceFilesFolderExistAsync()
        {

            return Task.Run(() =>
            {
                foreach (FixProfile profile in VisionHelper.FixProfiles)
                {
                    string pathToCheck = Path.Combine(profile.FixProfilePath, "source_files");
                    if (Directory.Exists(pathToCheck))
                    {
                        return true;
                    }
                }
                return false;
            }

            );

        }

        /// <summary>
        /// Starts an unattended download for the first profile, in view order, that has URLs but is
        /// not downloaded; setFixStatus refreshes each profile's status before the test. The flags
        /// make downloadFix skip the cache and all dialogs and use the primary URLs. They also stop
        /// it from installing or starting the game.
        /// </summary>
        public void downloadNext3dFix()
        {
            foreach (FixProfile fp in myWindow.collectionView)
            {
                setFixStatus(fp);
                if (!fp.FixDownloaded && fp.DownloadUrls.Count > 0)
                {
                    myWindow.ListBox_Games.SelectedItem = fp;
                    Console.WriteLine(fp.GameTitle);

                    continueWithFixInstall = false;
                    startGameAfterDownload = false;
                    forceFixDownload = true;
                    showBackupDialog = false;
                    show3dMigotoUpdateDialog = false;
                    continueWithNextFixDownload = true;
                    downloadFix(fp);

                    // Only one download is started per call.
                    break;
                }
            }
        }

        /// <summary>
        /// Decides between reusing cached files and downloading again. If ReinstallFixFromCache is
        /// on and no download is forced, an extracted fix is installed, and optionally the game is
        /// started, while a download that was not extracted is only extracted again. Otherwise the
        /// URLs are queued, the download folder is recreated, and the downloadItem chain begins.
        /// </summary>
        public void downloadFix(FixProfile fixProfile)
        {

            if (fixProfile.GameTitle == "Watch_Dogs2")
            {
                CustomDialog cd = new CustomDialog((string)myWindow.FindResource("WarningWatchDogs2"), DialogButtons.YesNo, 404, 216);
                // ShowDialog returns bool?, so only an explicit false cancels. A null result
                // continues with the download.
                if (cd.ShowDialog() == false)
                {
                    return;
                }
            }

            if (Settings.Default.ReinstallFixFromCache && !forceFixDownload)
            {
                if (fixProfile.FixExtracted)
                {
                    Console.WriteLine("Skip download and install cached 3d Fix");
                    if (continueWithFixInstall)
                    {
                        // The cached path does nothing when continueWithFixInstall is false, apart
                        // from returning.
                        installFix(fixProfile);
                        InstallGeo11(fixProfile);
                        if (startGameAfterDownload)
                        {
                            myWindow.startGame(playMode, fixProfile);
                        }
                    }
                    return;

                }
                else if (fixProfile.FixDownloaded)
                {
                    Console.WriteLine("Skip download and extract cached download archives");
                    extractFix(fixProfile);
                    return;
                }

            }
            // Clearing the queue first stops URLs left from an earlier, interrupted run from being
            // downloaded with this profile.
            fixProfile.DownloadQueue.Clear();
            if (fixProfile.AltDownloadUrls.Count > 0)
            {
                string msg = "";
                DialogButtons option = DialogButtons.FixChoice;
                // Option 0 shows the alternative-fix text with InfoAlternativeUrl inserted, and
                // option 1 shows the SLI text with its own buttons. Any other value shows an empty
                // message with FixChoice buttons.
                if (fixProfile.InfoAlternativeUrlOption == 0)
                {
                    msg = string.Format((string)myWindow.FindResource("AlternativeFixDialog"), fixProfile.InfoAlternativeUrl);
                    msg = setNewLines(msg);

                }
                else if (fixProfile.InfoAlternativeUrlOption == 1)
                {
                    msg = (string)myWindow.FindResource("SliFixDialog");
                    option = DialogButtons.SliFixChoice;
                }
                CustomDialog cd = new CustomDialog(msg, option, 404, 216);

                // In batch mode the dialog is built but never shown, and the primary URLs are
                // used.
                if (continueWithNextFixDownload)
                {
                    fixProfile.DownloadAlternativeFix = false;
                    foreach (string url in fixProfile.DownloadUrls)
                    {
                        fixProfile.DownloadQueue.Enqueue(url);
                    }
                }
                else
                {
                    // A true result selects the alternative URLs. Anything else, including closing
                    // the dialog, selects the primary set.
                    if (cd.ShowDialog() == true)
                    {
                        fixProfile.DownloadAlternativeFix = true;
                        foreach (string url in fixProfile.AltDownloadUrls)
                        {
                            fixProfile.DownloadQueue.Enqueue(url);
                        }
                    }
                    else
                    {
                        fixProfile.DownloadAlternativeFix = false;
                        foreach (string url in fixProfile.DownloadUrls)
                        {
                            fixProfile.DownloadQueue.Enqueue(url);
                        }
                    }
                }
            }
            else
            {
                fixProfile.DownloadAlternativeFix = false;
                foreach (string url in fixProfile.DownloadUrls)
                {
                    fixProfile.DownloadQueue.Enqueue(url);
                }
            }

            // The download folder is emptied only when there is something to download. If the
            // delete fails, CreateDirectory leaves the existing folder and its old files in place.
            if (fixProfile.DownloadQueue.Any())
            {
                string pathToCheck = Path.Combine(fixProfile.FixProfilePath, relDownloadPath);
                if (Directory.Exists(pathToCheck))
                {
                    try
                    {
                        Directory.Delete(pathToCheck, true);
                    }
                    catch (Exception e)
                    {
                        LogError(e);
                    }
                }
                Directory.CreateDirectory(pathToCheck);
            }
            // With an empty queue, downloadItem goes straight to its completeness check.
            downloadItem(fixProfile);
        }

        /// <summary>
        /// Resource strings store line breaks as the two characters backslash and n. Each such pair
        /// becomes Environment.NewLine. Null or empty text is returned unchanged.
        /// </summary>
        public string setNewLines(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                return text.Replace("\\n", Environment.NewLine);
            }
            return text;
        }


        /// <summary>
        /// Downloads one queued URL per call. The profile travels as UserState, so the progress and
        /// completion handlers know which profile the file belongs to. DownloadCompleted calls this
        /// method again, and the final call, with an empty queue, checks the files and hands over
        /// to extractFix.
        /// </summary>
        void downloadItem(FixProfile fixProfile)
        {
            if (fixProfile.DownloadQueue.Any())
            {
                // The bar and labels are reset for every file, so progress starts again at 0 for
                // each URL.
                initializeDownloadProgressBar("Downloading");
                string itemToDownload = fixProfile.DownloadQueue.Dequeue();
                WebClient wc = new WebClient();
                wc.DownloadFileCompleted += DownloadCompleted;
                wc.DownloadProgressChanged += ProgressChanged;
                try
                {
                    // URLs ending in html or php, ignoring case, point to pages rather than files.
                    // They are rejected through the same catch that handles a malformed Uri.
                    if (Regex.Match(itemToDownload, "html$|php$", RegexOptions.IgnoreCase).Success)
                    {
                        throw new UriFormatException();
                    }
                    string pathToCheck = Path.Combine(fixProfile.FixProfilePath, relDownloadPath, Path.GetFileName(itemToDownload));
                    // The return leaves the completeness check to the last call in the chain.
                    wc.DownloadFileAsync(new Uri(itemToDownload), pathToCheck, fixProfile);
                    return;
                }
                catch (Exception e)
                {
                    // After a failure the remaining URLs stay in the queue. Control falls through
                    // to the completeness check below, which then fails as well.
                    LogError(e);
                    showErrorLabel("DownloadFailed", fixProfile);
                }

            }
            // This is reached when the queue is empty or after a failed start. The files
            // themselves are checked rather than trusting that each completion succeeded.
            if (isFixDownloaded(fixProfile))
            {
                myWindow.button_ClearAllDownloadCache.IsEnabled = true;
                fixProfile.FixDownloaded = true;
                extractFix(fixProfile);
            }
            else
            {
                showErrorLabel("DownloadFailed", fixProfile);
            }


        }
        private void ProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            showProgress("Downloading", (FixProfile)e.UserState, e.ProgressPercentage);
        }
        /// <summary>
        /// An error stops the chain, leaving any remaining URLs unqueued for download. A cancelled
        /// transfer also stops it, but without an error message.
        /// </summary>
        private void DownloadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                showErrorLabel("DownloadFailed", (FixProfile)e.UserState);
                LogError(e.Error);
                Console.WriteLine("Fehler beim Download eines Files " + e.Error?.ToString());
                return;
            }
            if (!e.Cancelled)
            {
                Console.WriteLine("1 Download completed!");
                downloadItem((FixProfile)e.UserState);
            }

        }

        /// <summary>
        /// Only the console line is written for every profile. The labels and buttons change only
        /// when the failing profile is the one currently shown, so a background failure does not
        /// overwrite another game's view.
        /// </summary>
        private void showErrorLabel(string resourceKey, FixProfile fixProfile)
        {
            Console.WriteLine("Download fehlgeschlagen");
            if (myWindow.collectionView.CurrentItem == fixProfile)
            {
                myWindow.label_Success.Visibility = Visibility.Hidden;
                myWindow.label_IniSuccess.Visibility = Visibility.Hidden;
                myWindow.label_Error.Visibility = Visibility.Visible;
                myWindow.label_IniError.Visibility = Visibility.Visible;
                myWindow.label_Error.SetResourceReference(ContentControl.ContentProperty, resourceKey);
                myWindow.label_IniError.SetResourceReference(ContentControl.ContentProperty, resourceKey);
                myWindow.ProgressBar_Download.Visibility = Visibility.Hidden;
                myWindow.ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
                // These three buttons were disabled by initializeDownloadProgressBar; this is
                // where a failure turns them back on.
                myWindow.buttonFix.IsEnabled = true;
                myWindow.btnUpdateFix.IsEnabled = true;
                myWindow.button_DownloadIni.IsEnabled = true;
            }
        }

        /// <summary>
        /// Same current-item guard as showErrorLabel. It also resets both bars to 0 and offers
        /// InstallFix when the game has download URLs but is not yet installed.
        /// </summary>
        private void showSuccessLabel(string resourceKey, FixProfile fixProfile)
        {
            if (myWindow.collectionView.CurrentItem == fixProfile)
            {
                myWindow.ProgressBar_Download.Visibility = Visibility.Hidden;
                myWindow.ProgressBar_DownloadIni.Visibility = Visibility.Hidden;
                myWindow.ProgressBar_Download.Value = 0;
                myWindow.ProgressBar_DownloadIni.Value = 0;
                myWindow.label_Error.Visibility = Visibility.Hidden;
                myWindow.label_IniError.Visibility = Visibility.Hidden;
                myWindow.label_Success.Visibility = Visibility.Visible;
                myWindow.label_IniSuccess.Visibility = Visibility.Visible;
                myWindow.label_Success.SetResourceReference(ContentControl.ContentProperty, resourceKey);
                myWindow.label_IniSuccess.SetResourceReference(ContentControl.ContentProperty, resourceKey);
                myWindow.StackPanel_DownloadIni.Visibility = Visibility.Collapsed;
                if (!fixProfile.FixInstalled && fixProfile.DownloadUrls.Count > 0)
                {
                    myWindow.buttonFix.SetResourceReference(ContentControl.ContentProperty, "InstallFix");
                }
                myWindow.button_DeleteDownloads.IsEnabled = true;

            }
        }

        /// <summary>
        /// Shared by download and extraction progress. Updates from a profile that is not currently
        /// shown are ignored.
        /// </summary>
        private void showProgress(string resourceKey, FixProfile fixProfile, int progress)
        {
            if (myWindow.collectionView.CurrentItem == fixProfile)
            {
                myWindow.ProgressBar_Download.Visibility = Visibility.Visible;
                myWindow.ProgressBar_DownloadIni.Visibility = Visibility.Visible;
                myWindow.ProgressBar_Download.Value = progress;
                myWindow.ProgressBar_DownloadIni.Value = progress;
                myWindow.label_Error.Visibility = Visibility.Hidden;
                myWindow.label_IniError.Visibility = Visibility.Hidden;
                myWindow.label_Success.Visibility = Visibility.Visible;
                myWindow.label_IniSuccess.Visibility = Visibility.Visible;
                myWindow.label_Success.SetResourceReference(ContentControl.ContentProperty, resourceKey);
                myWindow.label_IniSuccess.SetResourceReference(ContentControl.ContentProperty, resourceKey);
            }
        }

        /// <summary>
        /// Unlike the label helpers, this has no current-item guard and always changes the visible
        /// controls.
        /// </summary>
        private void initializeDownloadProgressBar(string resourceKey)
        {
            myWindow.ProgressBar_Download.Value = 0;
            myWindow.ProgressBar_DownloadIni.Value = 0;
            myWindow.label_Error.Visibility = Visibility.Collapsed;
            myWindow.label_IniError.Visibility = Visibility.Collapsed;
            myWindow.label_Success.Visibility = Visibility.Visible;
            myWindow.label_IniSuccess.Visibility = Visibility.Visible;
            myWindow.label_Success.SetResourceReference(ContentControl.ContentProperty, resourceKey);
            myWindow.label_IniSuccess.SetResourceReference(ContentControl.ContentProperty, resourceKey);
            myWindow.buttonFix.IsEnabled = false;
            myWindow.btnUpdateFix.IsEnabled = false;
            myWindow.button_DownloadIni.IsEnabled = false;
        }

        /// <summary>
        /// Recreates an empty extraction folder and queues every top-level file of the download
        /// folder, followed by FixFiles.7z, for the sequential 7-Zip chain. The chain reads
        /// currentFixProfile and sevenZipExtractionQueue, which are shared fields, so only one
        /// extraction should run at a time.
        /// </summary>
        public void extractFix(FixProfile fixProfile)

        {
            Console.WriteLine("Versuche zu entpacken...");
            string activeFixPath = Path.Combine(fixProfile.FixProfilePath, relExtractionPath);
            string iniPath = Path.Combine(fixProfile.FixProfilePath, relIniPath);

            if (Directory.Exists(activeFixPath))
            {
                try
                {
                    // If the delete fails, files from an earlier extraction stay in the folder;
                    // they are then overwritten or mixed with the new ones.
                    Directory.Delete(activeFixPath, true);
                }
                catch (Exception e)
                {
                    LogError(e);
                }
            }
            Directory.CreateDirectory(activeFixPath);
            myWindow.label_Error.Visibility = Visibility.Hidden;
            myWindow.label_IniError.Visibility = Visibility.Hidden;
            myWindow.label_Success.Visibility = Visibility.Visible;
            myWindow.label_IniSuccess.Visibility = Visibility.Visible;
            myWindow.label_Success.SetResourceReference(ContentControl.ContentProperty, "Extracting");
            myWindow.label_IniSuccess.SetResourceReference(ContentControl.ContentProperty, "Extracting");
            Console.WriteLine("Extracting with 7-Zip");

            string[] extFiles = Directory.GetFiles(Path.Combine(fixProfile.FixProfilePath, relDownloadPath));
            currentFixProfile = fixProfile;
            foreach (string filePath in extFiles)
            {
                sevenZipExtractionQueue.Enqueue(filePath);
            }
            //Add additonal .7z files
            string pathToFile = Path.Combine(currentFixProfile.FixProfilePath, relExtractionPath, "FixFiles.7z");
            // The folder was just emptied, so FixFiles.7z can only exist here if an archive queued
            // earlier unpacked it. Queuing it last makes it run after all downloads, and if it is
            // missing it is skipped.
            sevenZipExtractionQueue.Enqueue(pathToFile);
            extractSevenZipArchiveItem();
        }

        /// <summary>
        /// Each call starts one asynchronous extraction and returns. ExtractionFinished calls this
        /// method again, so the archives unpack one after another. A queued path that no longer
        /// exists is skipped by calling the method again at once. When the queue is empty, the
        /// result is judged by isFixExtracted rather than by each archive's outcome.
        /// </summary>
        public async void extractSevenZipArchiveItem()
        {
            string targetPath = Path.Combine(currentFixProfile.FixProfilePath, relExtractionPath);
            if (sevenZipExtractionQueue.Any())
            {
                string pathToFile = sevenZipExtractionQueue.Dequeue();
                if (!File.Exists(pathToFile))
                {
                    extractSevenZipArchiveItem();
                    return;
                }
                SevenZipExtractor sevenzipcompress = new SevenZipExtractor(pathToFile);
                sevenzipcompress.Extracting += sevenZipExctractor_Extracting;     
                sevenzipcompress.ExtractionFinished += sevenZipExctractor_ExtractionFinished;
                sevenzipcompress.BeginExtractArchive(targetPath);
            }
            else
            {
                if(isFixExtracted(currentFixProfile))
                {
                    await postProcessExtraction(currentFixProfile);
                }
                else
                {
                    // On failure the downloads are deleted as well, so the next attempt has to
                    // download again.
                    showErrorLabel("ExtractionFailed", currentFixProfile);
                    try
                    {
                        deleteDownloadFiles(currentFixProfile);
                    }
                    catch (Exception e)
                    {
                        LogError(e);
                        Console.WriteLine("Error: Download files could not be deleted");
                    }
                }


            }
        }
        /// <summary>
        /// Each extractor is disposed before the next item starts, which releases the archive file.
        /// </summary>
        private void sevenZipExctractor_ExtractionFinished(object sender, EventArgs e)
        {
            ((SevenZipExtractor)sender).Dispose();
            extractSevenZipArchiveItem();
        }

        private void sevenZipExctractor_Extracting(object sender, ProgressEventArgs e)
        {
            showProgress("Extracting", currentFixProfile, e.PercentDone);
        }

        /// <summary>
        /// BackgroundWorker DoWork handler that extracts with SharpCompress instead of 7-Zip.
        /// e.Argument must be a FixProfile. Unlike extractFix, it does not empty the target folder
        /// first. Every file in the download folder is opened as an archive. Any exception stops
        /// all further archives, and e.Result always returns the profile with FixExtracted set to
        /// match the outcome.
        /// </summary>
        public void sharpCompressExtractFix(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker bw = (BackgroundWorker)sender;
            FixProfile fixProfile = (FixProfile)e.Argument;
            IArchive archive = null;
            string activeFixPath = Path.Combine(fixProfile.FixProfilePath, relExtractionPath);
            string iniPath = Path.Combine(fixProfile.FixProfilePath, relIniPath);
            string[] extFiles = Directory.GetFiles(Path.Combine(fixProfile.FixProfilePath, relDownloadPath));
            try
            {

                foreach (string filePath in extFiles)
                {
                    Console.WriteLine("Starting extraction of: " + filePath);
                    archive = ArchiveFactory.Open(filePath);
                    // Progress runs from 0 to 100 per archive and counts directory entries as
                    // well. For example, entry 3 of 12 reports 25. An archive with no entries runs
                    // no loop body, so no division happens.
                    float count = archive.Entries.Count();
                    int index = 0;
                    foreach (IArchiveEntry entry in archive.Entries)
                    {
                        index++;
                        bw.ReportProgress((int)(((float)index / count) * 100), fixProfile);
                        if (!entry.IsDirectory)
                        {
                            // Entries keep their folder structure and replace existing files with
                            // the same name.
                            entry.WriteToDirectory(activeFixPath, new ExtractionOptions()
                            {
                                ExtractFullPath = true,
                                Overwrite = true,
                                PreserveFileTime = true
                            });
                        }

                    }
                    archive.Dispose();
                }

                //Also extract additional all files of the given additional .7z archive, if exists
                string pathToFile = Path.Combine(fixProfile.FixProfilePath, "source_files", "extracted", "FixFiles.7z");
                if (File.Exists(pathToFile))
                {
                    archive = ArchiveFactory.Open(pathToFile);
                    float count2 = archive.Entries.Count();
                    int index2 = 0;
                    foreach (IArchiveEntry entry in archive.Entries)
                    {
                        index2++;
                        bw.ReportProgress((int)(((float)index2 / count2) * 100), fixProfile);
                        if (!entry.IsDirectory)
                        {
                            entry.WriteToDirectory(activeFixPath, new ExtractionOptions()
                            {
                                ExtractFullPath = true,
                                Overwrite = true,
                                PreserveFileTime = true
                            });
                        }
                    }
                    archive.Dispose();
                }
            }
            catch (Exception ext)
            {
                Console.WriteLine("Error extracting file: " + ext.Message);
                if (archive != null)
                {
                    archive.Dispose();
                }
                fixProfile.FixExtracted = false;
                e.Result = fixProfile;
                return;
            }
            fixProfile.FixExtracted = true;
            e.Result = fixProfile;

        }

        private void sharpCompressExtractionProgress(object sender, ProgressChangedEventArgs e)
        {
            showProgress("Extracting", (FixProfile)e.UserState, e.ProgressPercentage);
        }

        /// <summary>
        /// Reads the profile from e.Result. On failure it shows the error and deletes the
        /// downloads. On success it awaits postProcessExtraction, which is the same ending as the
        /// 7-Zip chain.
        /// </summary>
        private async void sharpCompressExtractionCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            FixProfile fp = (FixProfile)e.Result;
            if (!fp.FixExtracted)
            {
                showErrorLabel("ExtractionFailed", fp);
                try
                {
                    deleteDownloadFiles((FixProfile)e.Result);
                }
                catch (Exception ex)
                {
                    LogError(ex);
                    Console.WriteLine("Error: Download files could not be deleted");
                }
                return;
            }
            await postProcessExtraction(fp);



        }
    }
}
