/*
 * Finds and maintains the wrapper configuration files and the on-disk state of each FixProfile. It
 * fills a profile's active, default and custom ini paths from its wrapper folders, its install
 * folder and its own ini folder, and it can rewrite malformed section headers in an ini file.
 * Recursive searches walk folders up to a depth limit, match file names by list or regex, and
 * match folder names against FixProfiles to record detected game root paths. Other methods switch
 * features by renaming or patching files: wrapper DLLs gain or lose a "_disabled" suffix, the
 * overlay DLLs under SteamDirectory swap with their disabled copies, and the driver DLLs get a
 * bitmap resource replaced by an external tool run as a child process. Many methods catch
 * exceptions, log them through LogError or Log, and return a fallback value instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using FixManager.Model;
using FixManager.Properties;
using Microsoft.Win32;
using SearchOption = System.IO.SearchOption;
using System.Threading.Tasks;

namespace FixManager.Helpers
{
    public partial class VisionHelper
    {
        /// <summary>
        /// Rebuilds the profile's ini paths from scratch, and a null profile is ignored. Installed
        /// wrapper inis are collected first, then the install folder fills in, then the profile ini
        /// folder supplies the default and custom files for the current WrapperType. The default
        /// ini is the last resort. Entries earlier in ActiveIniPaths come from higher-priority
        /// sources.
        /// </summary>
        public void setConfigIniPaths(FixProfile fixProfile)
        {
            if (fixProfile != null)
            {
                // Clearing all three outputs first makes repeated calls recompute the result
                // instead of appending to an earlier one, and it keeps a stale DefaultIniPath from
                // surviving into the final fallback.
                fixProfile.ActiveIniPaths.Clear();
                fixProfile.DefaultIniPath = "";
                fixProfile.CustomIniPath = "";
                // The profile's own ini folder is built here but scanned further down, and that
                // scan runs even when no fix is installed.
                string iniPath = Path.Combine(fixProfile.FixProfilePath, relIniPath);
                if (fixProfile.FixInstalled)
                {
                    // Each wrapper folder contributes at most one ini: the first existing file in
                    // the order DX9Settings, DX11Settings, d3dx, 3DVisionWrapper, Vk3DVision,
                    // Vk3DVision\Vk3DVision. For example, a folder holding both d3dx.ini and
                    // DX11Settings.ini adds only DX11Settings.ini. Entries are not deduplicated in
                    // this loop, so a wrapper path listed twice adds its ini twice.
                    foreach (string wrapperpath in fixProfile.WrapperPaths)
                    {
                        string gameDx9IniPath = Path.Combine(wrapperpath, "DX9Settings.ini");
                        string gameDx11HelixIniPath = Path.Combine(wrapperpath, "DX11Settings.ini");
                        string gameDx11IniPath = Path.Combine(wrapperpath, "d3dx.ini");
                        string gameOpenGlIniPath = Path.Combine(wrapperpath, "3DVisionWrapper.ini");
                        string gameVulkanIniPath = Path.Combine(wrapperpath, "Vk3DVision.ini");
                        string gameVulkanIniPathNew = Path.Combine(wrapperpath, "Vk3DVision", "Vk3DVision.ini");

                        if (File.Exists(gameDx9IniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameDx9IniPath);
                        }
                        else if (File.Exists(gameDx11HelixIniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameDx11HelixIniPath);
                        }
                        else if (File.Exists(gameDx11IniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameDx11IniPath);
                        }
                        else if (File.Exists(gameOpenGlIniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameOpenGlIniPath);
                        }
                        else if (File.Exists(gameVulkanIniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameVulkanIniPath);
                        } else if (File.Exists(gameVulkanIniPathNew))
                        {
                            fixProfile.ActiveIniPaths.Add(gameVulkanIniPathNew);
                        }
                    }


                    // The install folder is consulted only while fewer than two inis were found.
                    // For example, if the single wrapper folder already yielded
                    // FixInstallPath\d3dx.ini, that candidate is skipped as already listed, and
                    // the chain moves on to the remaining names, adding nothing if none of them
                    // exist.
                    if (fixProfile.ActiveIniPaths.Count < 2)
                    {
                        string gameDx9IniPath = Path.Combine(fixProfile.FixInstallPath, "DX9Settings.ini");
                        string gameDx11HelixIniPath = Path.Combine(fixProfile.FixInstallPath, "DX11Settings.ini");
                        string gameDx11IniPath = Path.Combine(fixProfile.FixInstallPath, "d3dx.ini");
                        string gameOpenGlIniPath = Path.Combine(fixProfile.FixInstallPath, "3DVisionWrapper.ini");
                        string gameVulkanIniPath = Path.Combine(fixProfile.FixInstallPath, "Vk3DVision.ini");
                        string gameVulkanIniPathNew = Path.Combine(fixProfile.FixInstallPath, "Vk3DVision", "Vk3DVision.ini");
                        // Each branch needs the path to be both unlisted (compared ordinal,
                        // ignoring case) and present on disk. An already-listed file therefore
                        // falls through to the next candidate, and the whole chain adds at most
                        // one path.
                        if (!fixProfile.ActiveIniPaths.Any(x => x.Equals(gameDx9IniPath, StringComparison.OrdinalIgnoreCase)) &&
                            File.Exists(gameDx9IniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameDx9IniPath);
                        }
                        else if (!fixProfile.ActiveIniPaths.Any(x => x.Equals(gameDx11HelixIniPath, StringComparison.OrdinalIgnoreCase)) &&
                          File.Exists(gameDx11HelixIniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameDx11HelixIniPath);
                        }
                        else if (!fixProfile.ActiveIniPaths.Any(x => x.Equals(gameDx11IniPath, StringComparison.OrdinalIgnoreCase)) &&
                                 File.Exists(gameDx11IniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameDx11IniPath);
                        }
                        else if (!fixProfile.ActiveIniPaths.Any(x => x.Equals(gameOpenGlIniPath, StringComparison.OrdinalIgnoreCase)) &&
                                  File.Exists(gameOpenGlIniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameOpenGlIniPath);
                        }
                        else if (!fixProfile.ActiveIniPaths.Any(x => x.Equals(gameVulkanIniPath, StringComparison.OrdinalIgnoreCase)) &&
                                  File.Exists(gameVulkanIniPath))
                        {
                            fixProfile.ActiveIniPaths.Add(gameVulkanIniPath);
                        }
                        else if (!fixProfile.ActiveIniPaths.Any(x => x.Equals(gameVulkanIniPathNew, StringComparison.OrdinalIgnoreCase)) &&
                                  File.Exists(gameVulkanIniPathNew))
                        {
                            fixProfile.ActiveIniPaths.Add(gameVulkanIniPathNew);
                        }
                    }


                    // The flag reflects only the wrapper and install-folder results, so a custom
                    // ini added below does not change it. When FixInstalled is false, the flag is
                    // left as it was.
                    if (fixProfile.ActiveIniPaths.Count > 0)
                    {
                        fixProfile.WrapperIniInstalled = true;
                    }
                    else
                    {
                        fixProfile.WrapperIniInstalled = false;
                    }
                }

                // Each file in the profile ini folder is checked twice: once against the default
                // name for the current WrapperType and once against the matching "_custom" name.
                // Any file whose name doesn't fit the WrapperType is ignored.
                if (Directory.Exists(iniPath))
                {
                    string[] iniPaths = Directory.GetFiles(iniPath);
                    foreach (string iniPath1 in iniPaths)
                    {
                        // Default name by WrapperType: DX9Settings.ini for both Helixmod_DX9
                        // types, DX11Settings.ini for Helixmod_DX11, d3dx.ini for the three
                        // _3dmigoto types and Geo11, 3DVisionWrapper.ini for OpenGLWrapper, and
                        // Vk3DVision.ini for VulkanWrapper. Any other WrapperType leaves
                        // DefaultIniPath empty.
                        if (string.Equals(Path.GetFileName(iniPath1), "DX9Settings.ini", StringComparison.OrdinalIgnoreCase) &&
                            (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new ||
                             fixProfile.WrapperType == WrapperType.Helixmod_DX9_old))
                        {
                            fixProfile.DefaultIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "DX11Settings.ini",
                                     StringComparison.OrdinalIgnoreCase) &&
                                 fixProfile.WrapperType ==
                                 WrapperType.Helixmod_DX11)
                        {
                            fixProfile.DefaultIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "d3dx.ini",
                                     StringComparison.OrdinalIgnoreCase) &&
                                 (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 ||
                                  fixProfile.WrapperType == WrapperType._3dmigoto_DX11_old ||
                                  fixProfile.WrapperType == WrapperType._3dmigoto_DX10 ||
                                  fixProfile.WrapperType == WrapperType.Geo11))
                        {
                            fixProfile.DefaultIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "3DVisionWrapper.ini",
                                     StringComparison.OrdinalIgnoreCase) &&
                                 fixProfile.WrapperType ==
                                 WrapperType.OpenGLWrapper)
                        {
                            fixProfile.DefaultIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "Vk3DVision.ini",
                                     StringComparison.OrdinalIgnoreCase) &&
                                 fixProfile.WrapperType ==
                                 WrapperType.VulkanWrapper)
                        {
                            fixProfile.DefaultIniPath = iniPath1;
                        }

                        // A matching custom ini always becomes CustomIniPath. It is added to
                        // ActiveIniPaths only when the game folders produced nothing, so an
                        // installed wrapper ini takes precedence over the stored custom copy.
                        if (string.Equals(Path.GetFileName(iniPath1), "DX9Settings_custom.ini",
                                StringComparison.OrdinalIgnoreCase) &&
                            (fixProfile.WrapperType == WrapperType.Helixmod_DX9_new ||
                             fixProfile.WrapperType == WrapperType.Helixmod_DX9_old))
                        {
                            if (fixProfile.ActiveIniPaths.Count == 0)
                            {
                                fixProfile.ActiveIniPaths.Add(iniPath1);
                            }

                            fixProfile.CustomIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "DX11Settings_custom.ini",
                                     StringComparison.OrdinalIgnoreCase) &&
                                 fixProfile.WrapperType ==
                                 WrapperType.Helixmod_DX11)
                        {
                            if (fixProfile.ActiveIniPaths.Count == 0)
                            {
                                fixProfile.ActiveIniPaths.Add(iniPath1);
                            }

                            fixProfile.CustomIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "d3dx_custom.ini",
                            StringComparison.OrdinalIgnoreCase) &&
                        (fixProfile.WrapperType == WrapperType._3dmigoto_DX11 ||
                         fixProfile.WrapperType == WrapperType._3dmigoto_DX11_old ||
                         fixProfile.WrapperType == WrapperType._3dmigoto_DX10 ||
                         fixProfile.WrapperType == WrapperType.Geo11))
                        {
                            if (fixProfile.ActiveIniPaths.Count == 0)
                            {
                                fixProfile.ActiveIniPaths.Add(iniPath1);
                            }

                            fixProfile.CustomIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "3DVisionWrapper_custom.ini",
                                     StringComparison.OrdinalIgnoreCase) &&
                                 fixProfile.WrapperType ==
                                 WrapperType.OpenGLWrapper)
                        {
                            if (fixProfile.ActiveIniPaths.Count == 0)
                            {
                                fixProfile.ActiveIniPaths.Add(iniPath1);
                            }

                            fixProfile.CustomIniPath = iniPath1;
                        }
                        else if (string.Equals(Path.GetFileName(iniPath1), "Vk3DVision_custom.ini",
                                     StringComparison.OrdinalIgnoreCase) &&
                                 fixProfile.WrapperType ==
                                 WrapperType.VulkanWrapper)
                        {
                            if (fixProfile.ActiveIniPaths.Count == 0)
                            {
                                fixProfile.ActiveIniPaths.Add(iniPath1);
                            }

                            fixProfile.CustomIniPath = iniPath1;
                        }
                    }
                }

                // This is the final fallback: when neither an installed nor a custom ini exists,
                // the profile's default ini becomes the single active path.
                if (fixProfile.ActiveIniPaths.Count == 0 && !string.IsNullOrEmpty(fixProfile.DefaultIniPath))
                {
                    fixProfile.ActiveIniPaths.Add(fixProfile.DefaultIniPath);
                }
            }
        }

        /// <summary>
        /// Drops the last 11 characters, which is the length of "_custom.ini", and appends ".ini".
        /// For example, "d3dx_custom.ini" (15 characters) keeps "d3dx" and gives "d3dx.ini". The
        /// suffix is not checked, so callers must pass a custom ini name, because Substring throws
        /// ArgumentOutOfRangeException for names shorter than 11 characters.
        /// </summary>
        public string getDefaultIniNameFromCustomIniPath(string iniPath)
        {
            string fileName = Path.GetFileName(iniPath);
            return fileName.Substring(0, fileName.Length - 11) + ".ini";
        }

        /// <summary>
        /// Cuts a section line at the earliest of '#', "//" and ';'. If none is present, it cuts
        /// just after the first ']'. For example, "[Present];note" has ';' at 9 and becomes
        /// "[Present]", while "[Present]x" is cut at 8+1 and also becomes "[Present]". A null
        /// input, or a cut position of 0, returns the input unchanged.
        /// </summary>
        public string removeInlineCommentFromSection(string iniData)
        {
            if (iniData != null)
            {
                int hashTag = iniData.IndexOf("#");
                int doubleSlash = iniData.IndexOf("//");
                int commentChar = iniData.IndexOf(";");
                int closingBracket = iniData.IndexOf("]") + 1;

                // These two steps keep the smallest non-negative index. A later marker replaces
                // the current candidate when the candidate is missing (-1) or when the marker
                // appears earlier in the line.
                if (hashTag < 0 || (doubleSlash >= 0 && doubleSlash < hashTag))
                {
                    hashTag = doubleSlash;
                }

                if (hashTag < 0 || (commentChar >= 0 && commentChar < hashTag))
                {
                    hashTag = commentChar;
                }

                // closingBracket is IndexOf plus one, so the cut keeps the ']'. When there is no
                // ']', it is 0, and the > 0 test below returns the text unchanged, as it also does
                // for a comment starting at index 0.
                if (hashTag < 0)
                {
                    hashTag = closingBracket;
                }

                if (hashTag > 0)
                {
                    return iniData.Substring(0, hashTag);
                }
            }

            return iniData;
        }
        /// <summary>
        /// Unlike the section variant, this uses a fixed priority instead of the earliest position:
        /// '#' if present, otherwise "//", otherwise ';'. For example, "a=1 ; x // y" has no '#',
        /// so it is cut at the "//" (index 8), giving "a=1 ; x ". Trailing whitespace is not
        /// trimmed, and a marker at index 0 leaves the line intact.
        /// </summary>
        public string removeInlineComment(string iniData)
        {
            if (iniData != null)
            {
                int hashTag = iniData.IndexOf("#");
                int doubleSlash = iniData.IndexOf("//");
                int commentChar = iniData.IndexOf(";");

                if (hashTag < 0)
                {
                    hashTag = doubleSlash;
                }

                if (hashTag < 0)
                {
                    hashTag = commentChar;
                }

                if (hashTag > 0)
                {
                    return iniData.Substring(0, hashTag);
                }
            }

            return iniData;
        }

        /// <summary>
        /// Rewrites the file in place and repairs only lines that look like section headers. A line
        /// qualifies when, with spaces and tabs removed, it contains '[' or ']', does not start
        /// with //, ; or #, and contains no '='. Such a line has its trailing comment stripped and
        /// any missing bracket added. A missing file is ignored.
        /// </summary>
        public void repairIniFile(string iniPath)
        {
            if (File.Exists(iniPath))
            {
                var iniFile = File.ReadAllLines(iniPath);
                Console.WriteLine(iniFile.Length);
                var rgx = new Regex(" |\t");


                for (int i = 0; i < iniFile.Length; i++)
                {
                    // Whitespace is removed only in the copy used for testing, so untouched lines
                    // are written back with their original spacing. A repaired header is stored in
                    // its whitespace-free form, which also removes spaces inside the name. For
                    // example, "  Present ]  ; x" becomes "Present];x", then "Present]", then
                    // "[Present]".
                    var line = rgx.Replace(iniFile[i], "");
                    if (Regex.Match(line, @"\[|\]", RegexOptions.IgnoreCase).Success &&
                        !Regex.Match(line, @"^//|^;|^#|=", RegexOptions.IgnoreCase)
                                  .Success)
                    {
                        line = removeInlineCommentFromSection(line);

                        if (line.Length > 0)
                        {
                            // removeInlineCommentFromSection never shortens to an empty string,
                            // because it cuts only at positions above 0. That keeps line[0] and
                            // the last character valid here.
                            if (line[0] != '[')
                            {
                                Console.WriteLine("[ fehlt: " + line);
                                line = '[' + line;
                            }

                            if (line[line.Length - 1] != ']')
                            {
                                Console.WriteLine("] fehlt: " + line);
                                line = line + ']';
                            }

                            iniFile[i] = line;
                        }
                    }
                }

                // All lines are written back even when nothing changed, so original line endings
                // are replaced by the platform newline.
                File.WriteAllLines(iniPath, iniFile);
            }
        }

        /// <summary>
        /// Depth-first search that appends every file whose name equals any entry of fileNameList
        /// (ignoring case) to the caller's foundFiles and returns that same list. TopDirectoryOnly
        /// does not limit the search to one folder; here it means stop at the first hit anywhere
        /// within the depth limit. Starting at depth 0 with maxDepth 2 searches dir, its children
        /// and its grandchildren.
        /// </summary>
        public List<FileInfo> dirSearch(DirectoryInfo dir, List<string> fileNameList, SearchOption searchOption,
            List<FileInfo> foundFiles, int depth, int maxDepth)
        {
            try
            {
                // In first-hit mode, this check makes every later frame return at once after any
                // frame has added a file, so at most one file is added per search. A caller
                // passing a non-empty list gets nothing new.
                if (searchOption == SearchOption.TopDirectoryOnly && foundFiles.Count > 0)
                {
                    return foundFiles;
                }

                foreach (FileInfo f in dir.GetFiles())
                {
                    if (fileNameList.Any(x => x.Equals(f.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        foundFiles.Add(f);
                        if (searchOption == SearchOption.TopDirectoryOnly)
                        {
                            return foundFiles;
                        }
                    }
                }

                foreach (DirectoryInfo d in dir.GetDirectories())
                {
                    // Subfolders are entered only while depth < maxDepth, so folders at maxDepth
                    // are searched for files but not descended.
                    if (depth < maxDepth)
                    {
                        dirSearch(d, fileNameList, searchOption, foundFiles, depth + 1, maxDepth);
                    }
                }
                return foundFiles;
            }
            catch (Exception e)
            {
                // An error in one folder, such as access denied while listing it, ends only that
                // frame. The parent's loop goes on with its next subfolder, and the files
                // collected so far are kept.
                LogError(e);
                return foundFiles;
            }
        }

        /// <summary>
        /// Same traversal and first-hit rule as the name-list overload, but each file name is
        /// tested against regexString, case-insensitive and unanchored unless the pattern anchors
        /// itself. A malformed pattern throws inside the try block, is logged, and yields the list
        /// unchanged.
        /// </summary>
        public List<FileInfo> dirSearch(DirectoryInfo dir, string regexString, SearchOption searchOption,
            List<FileInfo> foundFiles, int depth, int maxDepth)
        {
            try
            {
                if (searchOption == SearchOption.TopDirectoryOnly && foundFiles.Count > 0)
                {
                    return foundFiles;
                }

                foreach (FileInfo f in dir.GetFiles())
                {
                    if (Regex.Match(f.Name, regexString, RegexOptions.IgnoreCase).Success)
                    {
                        foundFiles.Add(f);
                        if (searchOption == SearchOption.TopDirectoryOnly)
                        {
                            return foundFiles;
                        }
                    }
                }

                foreach (DirectoryInfo d in dir.GetDirectories())
                {
                    if (depth < maxDepth)
                    {
                        dirSearch(d, regexString, searchOption, foundFiles, depth + 1, maxDepth);
                    }
                }
                return foundFiles;
            }
            catch (Exception e)
            {
                LogError(e);
                return foundFiles;
            }
        }

        /// <summary>
        /// Compares one folder name with every profile by two independent rules. The first is an
        /// exact match (ignoring case) with any entry of InstallDirName. The second is
        /// cleanStringForComparison of the name equalling CleanedGameTitle. A match records the
        /// folder's full path once in DetectedGameRootPaths, or routes it to
        /// addHitmanFolderToFixProfile for the "hitman" title. One folder can match several
        /// profiles.
        /// </summary>
        public string addGameDirToFixProfile(DirectoryInfo directoryInfo)
        {

            foreach (FixProfile fixProfile in FixProfiles)
            {
                // The separator must be exactly ", ". For example, "Game, Game Win64" yields two
                // names, but "Game,Game Win64" stays one name.
                foreach (string s in fixProfile.InstallDirName.Split(new[] {", "}, StringSplitOptions.None))
                {
                    if (string.Equals(s, directoryInfo.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.Equals(fixProfile.CleanedGameTitle, "hitman",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            addHitmanFolderToFixProfile(fixProfile, directoryInfo.FullName);
                        }
                        else if (!fixProfile.DetectedGameRootPaths.Any(x =>
                                     x.Equals(directoryInfo.FullName, StringComparison.OrdinalIgnoreCase)))
                        {
                            fixProfile.DetectedGameRootPaths.Add(directoryInfo.FullName);
                        }
                    }
                }

                // This runs even when the InstallDirName rule already matched. The duplicate check
                // keeps the path from being added twice, but for a "hitman" profile
                // addHitmanFolderToFixProfile can be called twice for the same folder.
                string normalizedGameTitle = cleanStringForComparison(directoryInfo.Name);
                if (string.Equals(fixProfile.CleanedGameTitle, normalizedGameTitle, StringComparison.OrdinalIgnoreCase))
                {
                    if (string.Equals(fixProfile.CleanedGameTitle, "hitman",
                            StringComparison.OrdinalIgnoreCase))
                    {
                        addHitmanFolderToFixProfile(fixProfile, directoryInfo.FullName);
                    }
                    else if (!fixProfile.DetectedGameRootPaths.Any(x =>
                                 x.Equals(directoryInfo.FullName, StringComparison.OrdinalIgnoreCase)))
                    {
                        fixProfile.DetectedGameRootPaths.Add(directoryInfo.FullName);
                    }
                }
            }

            // This is the method's only return, so a normal return always yields null, and
            // gameDirSearch's null test never stops descent.
            return null;
        }

        /// <summary>
        /// Linear search returning the first profile whose CleanedGameTitle equals the argument,
        /// ignoring case, or null when none does. The title is not normalized here, so callers must
        /// pass an already cleaned title.
        /// </summary>
        public FixProfile getFixProfileByGameTitle(string cleanedGameTitle)
        {
            foreach (FixProfile fixProfile in FixProfiles)
            {
                if (string.Equals(fixProfile.CleanedGameTitle, cleanedGameTitle, StringComparison.OrdinalIgnoreCase)
                )
                {
                    return fixProfile;
                }
            }

            return null;
        }

        /// <summary>
        /// Runs gameDirSearch from depth 0 on each configured search path that exists, and skips
        /// missing paths with no log entry. Earlier detections are kept, so call
        /// resetDetectedGameRootPaths first for a fresh scan.
        /// </summary>
        public void findGamesBySearchPaths()
        {
            Log("Detecting Programs by Searchpaths:", false);
            Log(
                "-----------------------------------------------------------------------------", false);

            foreach (string searchPath in Settings.Default.SearchPaths)
            {
                if (Directory.Exists(searchPath))
                {
                    Log("", false);
                    Log("Traversing search path: " + searchPath, false);
                    Log(
                        "-----------------------------------------------------------------------------", false);
                    Log("", false);
                    DirectoryInfo d = new DirectoryInfo(searchPath);
                    gameDirSearch(d, 0);
                }
            }
        }

        /// <summary>
        /// addGameDirToFixProfile only appends, so clearing here is what drops folders that no
        /// longer exist before a new scan.
        /// </summary>
        public void resetDetectedGameRootPaths()
        {
            foreach (FixProfile fixProfile in FixProfiles)
            {
                fixProfile.DetectedGameRootPaths.Clear();
            }
        }

        /// <summary>
        /// The search root is tested only at depth 0. After that, each subfolder is tested before
        /// the recursion decides whether to enter it, so every folder is tested once. With
        /// SearchDepth 1, the root, its children and its grandchildren are tested: children are
        /// entered at depth 1, and their subfolders are tested but not entered.
        /// </summary>
        public void gameDirSearch(DirectoryInfo dir, int depth)
        {
            try
            {
                try
                {
                    if (depth == 0)
                    {
                        addGameDirToFixProfile(dir);
                    }
                }
                catch (Exception e)
                {
                    Log("Error: " + e, false);
                    Log("", false);
                }


                // Three try levels keep one failing folder from ending the scan. An error while
                // testing or entering a subfolder moves on to its sibling, and an error listing
                // dir itself is caught by the outer block.
                foreach (DirectoryInfo d in dir.GetDirectories())
                {
                    try
                    {
                        if (addGameDirToFixProfile(d) == null && depth <
                            Settings.Default.SearchDepth)
                        {
                            gameDirSearch(d, depth + 1);
                        }
                    }
                    catch (Exception e)
                    {
                        Log("Error: " + e, false);
                        Log("", false);
                    }
                }
            }
            catch (Exception e)
            {
                Log("Error: " + e, false);
                Log("", false);
            }
        }

        /// <summary>
        /// Returns the overlay state as a string. It is "true" when both enabled DLLs exist,
        /// "false" when both "_disabled" DLLs exist, and null when SteamDirectory is unset or
        /// neither pair is complete. The enabled pair is checked first, so "true" wins when all
        /// four files exist.
        /// </summary>
        public string getSteamDllEnabledState()
        {
            if (SteamDirectory == null)
            {
                return null;
            }

            string steamDllPath = Path.Combine(SteamDirectory, "GameOverlayRenderer.dll");
            string steamDllPath64 = Path.Combine(SteamDirectory, "GameOverlayRenderer64.dll");
            string steamDllPathDisabled = Path.Combine(SteamDirectory, "GameOverlayRenderer_disabled.dll");
            string steamDllPathDisabled64 = Path.Combine(SteamDirectory, "GameOverlayRenderer64_disabled.dll");


            if (File.Exists(steamDllPath) && File.Exists(steamDllPath64))
            {
                return "true";
            }

            if (File.Exists(steamDllPathDisabled) && File.Exists(steamDllPathDisabled64))
            {
                return "false";
            }

            return null;
        }

        /// <summary>
        /// Toggles the overlay by renaming both DLLs between their normal and "_disabled" names.
        /// SteamDirectory must be set, because the paths are combined before the try block and
        /// there is no null check.
        /// </summary>
        public void setSteamDllEnableState(bool enableSteamDll)
        {
            string steamDllPath = Path.Combine(SteamDirectory, "GameOverlayRenderer.dll");
            string steamDllPath64 = Path.Combine(SteamDirectory, "GameOverlayRenderer64.dll");
            string steamDllPathDisabled = Path.Combine(SteamDirectory, "GameOverlayRenderer_disabled.dll");
            string steamDllPath64Disabled = Path.Combine(SteamDirectory, "GameOverlayRenderer64_disabled.dll");

            try
            {
                if (enableSteamDll)
                {
                    // When both names exist, the one about to be replaced is deleted first,
                    // because File.Move does not overwrite an existing destination. The copy under
                    // the source name is the one that survives.
                    if (File.Exists(steamDllPath) && File.Exists(steamDllPathDisabled))
                    {
                        Console.WriteLine("Lösche: " + steamDllPath);
                        File.Delete(steamDllPath);
                    }

                    if (File.Exists(steamDllPath64) && File.Exists(steamDllPath64Disabled))
                    {
                        Console.WriteLine("Lösche: " + steamDllPath64);
                        File.Delete(steamDllPath64);
                    }

                    Console.WriteLine("Benenne " + steamDllPathDisabled + " um in " + steamDllPath);
                    Console.WriteLine("Benenne " + steamDllPath64Disabled + " um in " + steamDllPath64);
                    // If either move throws, for example because the source is missing, the catch
                    // shows the error dialog. A first move may already have happened, which leaves
                    // the pair mixed, and the setting below is not updated.
                    File.Move(steamDllPathDisabled, steamDllPath);
                    File.Move(steamDllPath64Disabled, steamDllPath64);
                    ProgramSettings.EnableSteamOverlay = "true";
                }
                else
                {
                    if (File.Exists(steamDllPathDisabled) && File.Exists(steamDllPath))
                    {
                        Console.WriteLine("Lösche: " + steamDllPathDisabled);
                        File.Delete(steamDllPathDisabled);
                    }

                    if (File.Exists(steamDllPath64Disabled) && File.Exists(steamDllPath64))
                    {
                        Console.WriteLine("Lösche: " + steamDllPath64Disabled);
                        File.Delete(steamDllPath64Disabled);
                    }

                    Console.WriteLine("Benenne " + steamDllPath + " um in " + steamDllPathDisabled);
                    Console.WriteLine("Benenne " + steamDllPath64 + " um in " + steamDllPath64Disabled);
                    File.Move(steamDllPath, steamDllPathDisabled);
                    File.Move(steamDllPath64, steamDllPath64Disabled);
                    ProgramSettings.EnableSteamOverlay = "false";
                }
            }
            catch (Exception e)
            {
                LogError(e);
                CustomDialog customDialog = new CustomDialog(
                    (string) myWindow.FindResource("ErrorEnablingSteamOverlay"),
                    DialogButtons.OK, 404, 216);
                customDialog.ShowDialog();
                Console.WriteLine("Fehler beim Umbenennen der Steam DLLs");
            }
        }

        /// <summary>
        /// Runs the check on a thread-pool thread, so waiting for the external tool doesn't block
        /// the caller's thread.
        /// </summary>
        public async Task<bool> isNvidia3dDriverOverlayEnabledAsync()
        {
            return await Task.Run(() => isNvidia3dDriverOverlayEnabled());
        }

        /// <summary>
        /// Extracts bitmap resource 201 from the 64-bit driver DLL with the tool and decides only
        /// by the size of the extracted file. Exactly 786486 bytes gives false, and any other size
        /// gives true. True is also returned when the tool or DLL is missing, nothing was
        /// extracted, or an exception occurs.
        /// </summary>
        private bool isNvidia3dDriverOverlayEnabled()
        {
            try
            {
                string nv3dVisionDllPath = @"C:\Program Files (x86)\NVIDIA Corporation\3D Vision\nvstres64.dll";
                string rhPath = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\ResourceHacker.exe");
                string outBitmapFile = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\extractedBitmap\201.bmp");
                Console.WriteLine(nv3dVisionDllPath);
                Console.WriteLine(rhPath);
                // The previous extraction is deleted first, so a leftover file from an earlier run
                // cannot decide the result if this run extracts nothing.
                if (File.Exists(outBitmapFile))
                {
                    File.Delete(outBitmapFile);
                }

                if (File.Exists(rhPath) && File.Exists(nv3dVisionDllPath))
                {
                    Process p = new Process
                    {
                        StartInfo = new ProcessStartInfo
                        {
                            FileName = rhPath,
                            Arguments =
                                "-open \"" + nv3dVisionDllPath +
                                "\" -save .\\extractedBitmap\\201.bmp -action extract -mask BITMAP,201",
                            WorkingDirectory = Path.GetDirectoryName(rhPath)
                        }
                    };

                    p.Start();
                    // There is no timeout, so this waits for as long as the tool runs.
                    p.WaitForExit();
                    p.Dispose();
                }

                if (File.Exists(outBitmapFile))
                {
                    FileInfo myFileInfo = new FileInfo(outBitmapFile);
                    if (myFileInfo.Length == 786486)
                    {
                        return false;
                    }

                    return true;
                }

                return true;
            }
            catch (Exception e)
            {
                LogError(e);
                return true;
            }
        }

        /// <summary>
        /// Builds patched copies of both driver DLLs by overwriting bitmap resource 201 with
        /// original_bitmap (enable) or blank_bitmap (disable), then copies them over the installed
        /// DLLs. Returns true only when both patched files were produced and copied. It returns
        /// false when an input is missing, the tool produced no output, or a copy fails, for
        /// example without write access to the install folder.
        /// </summary>
        public bool toggleNvidia3dDriverOverlayVisibility(bool enable)
        {
            try
            {
                string rhPath = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\ResourceHacker.exe");
                string nv3dVisionDllPath = @"C:\Program Files (x86)\NVIDIA Corporation\3D Vision\nvstres.dll";
                string nv3dVisionDll64Path = @"C:\Program Files (x86)\NVIDIA Corporation\3D Vision\nvstres64.dll";
                string outNv3DVisionDllPath = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\modifiedDlls\nvstres.dll");
                string outNv3DVision64DllPath = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\modifiedDlls\nvstres64.dll");
                string nv3DVisionDllPathBackup = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\backup_dll\nvstres.dll");
                string nv3DVisionDll64PathBackup = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\backup_dll\nvstres64.dll");
                string originalBmp = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\original_bitmap\201.bmp");
                string blankBmp = Path.Combine(Directory.GetCurrentDirectory(),
                    @"Tools\ResourceHacker\blank_bitmap\201.bmp");


                if (!Directory.Exists(Path.GetDirectoryName(nv3DVisionDllPathBackup)))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(nv3DVisionDllPathBackup));
                }

                // Old outputs are removed so that only DLLs produced by this run can pass the
                // existence check below and be installed.
                if (File.Exists(outNv3DVisionDllPath))
                {
                    File.Delete(outNv3DVisionDllPath);
                }

                if (File.Exists(outNv3DVision64DllPath))
                {
                    File.Delete(outNv3DVision64DllPath);
                }

                // All five inputs must exist; otherwise no tool runs, and the outputs deleted
                // above make the method return false.
                if (File.Exists(rhPath) &&
                    File.Exists(nv3dVisionDllPath) &&
                    File.Exists(nv3dVisionDll64Path) &&
                    File.Exists(originalBmp) &&
                    File.Exists(blankBmp)
                )
                {
                    Process p = new Process();
                    p.StartInfo.FileName = rhPath;
                    if (enable)
                    {
                        p.StartInfo.Arguments =
                            "-open \"" + nv3dVisionDllPath +
                            "\" -save .\\modifiedDLLs\\nvstres.dll -action addoverwrite -resource .\\original_bitmap\\201.bmp -mask BITMAP,201";
                    }
                    else
                    {
                        p.StartInfo.Arguments =
                            "-open \"" + nv3dVisionDllPath +
                            "\" -save .\\modifiedDLLs\\nvstres.dll -action addoverwrite -resource .\\blank_bitmap\\201.bmp -mask BITMAP,201";
                    }

                    p.StartInfo.WorkingDirectory = Path.GetDirectoryName(rhPath);
                    p.Start();
                    p.WaitForExit();
                    p.Dispose();

                    Process p2 = new Process();
                    p2.StartInfo.FileName = rhPath;
                    if (enable)
                    {
                        p2.StartInfo.Arguments =
                            "-open \"" + nv3dVisionDll64Path +
                            "\" -save .\\modifiedDLLs\\nvstres64.dll -action addoverwrite -resource .\\original_bitmap\\201.bmp -mask BITMAP,201";
                    }
                    else
                    {
                        p2.StartInfo.Arguments =
                            "-open \"" + nv3dVisionDll64Path +
                            "\" -save .\\modifiedDLLs\\nvstres64.dll -action addoverwrite -resource .\\blank_bitmap\\201.bmp -mask BITMAP,201";
                    }

                    p2.StartInfo.WorkingDirectory = Path.GetDirectoryName(rhPath);
                    p2.Start();
                    p2.WaitForExit();
                    p2.Dispose();
                }

                if (File.Exists(outNv3DVisionDllPath) && File.Exists(outNv3DVision64DllPath))
                {
                    // Only disabling backs up the installed DLLs, overwriting any earlier backup.
                    // Enabling rebuilds from original_bitmap and leaves backup_dll untouched.
                    if (!enable)
                    {
                        File.Copy(nv3dVisionDllPath, nv3DVisionDllPathBackup, true);
                        File.Copy(nv3dVisionDll64Path, nv3DVisionDll64PathBackup, true);
                    }

                    File.Copy(outNv3DVisionDllPath, nv3dVisionDllPath, true);
                    File.Copy(outNv3DVision64DllPath, nv3dVisionDll64Path, true);
                    return true;
                }

                return false;
            }
            catch (Exception e)
            {
                LogError(e);
                return false;
            }
        }

        /// <summary>
        /// Renames each wrapper file between "name.dll" and "name_disabled.dll". Every "_disabled"
        /// in the base name is removed before the suffix is added again. For example, enabling
        /// "d3d11_disabled.dll" gives "d3d11.dll", and disabling "d3d11.dll" gives
        /// "d3d11_disabled.dll". Files are skipped when they are missing, are not .dll, or already
        /// have the target name. Nothing happens unless FixInstalled is set.
        /// </summary>
        public void enableSingleFix(FixProfile fixProfile, bool enableFix)
        {
            if (fixProfile.FixInstalled)
            {
                string oldPath = "";
                string newPath = "";
                for (int i = 0; i < fixProfile.WrapperFilePaths.Count; i++)
                {
                    oldPath = fixProfile.WrapperFilePaths[i];
                    string withoutExtension =
                        Path.GetFileNameWithoutExtension(oldPath).Replace("_disabled", String.Empty);
                    if (enableFix)
                    {
                        newPath = Path.Combine(Path.GetDirectoryName(oldPath), withoutExtension + ".dll");
                    }
                    else
                    {
                        newPath = Path.Combine(Path.GetDirectoryName(oldPath), withoutExtension + "_disabled.dll");
                    }

                    try
                    {
                        if (!string.Equals(oldPath, newPath, StringComparison.OrdinalIgnoreCase) &&
                            File.Exists(oldPath) && String.Equals(Path.GetExtension(oldPath), ".dll",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            if (File.Exists(newPath))
                            {
                                // File.Move will not replace an existing file, so a file already
                                // at the target name is deleted first.
                                File.Delete(newPath);
                            }

                            File.Move(oldPath, newPath);
                            // The list entry is updated so later calls start from the file's
                            // current name.
                            fixProfile.WrapperFilePaths[i] = newPath;
                        }
                    }
                    catch (Exception e)
                    {
                        LogError(e);
                        // The first failure stops the loop without setting FixEnabled. Files
                        // renamed before it stay renamed.
                        return;
                    }
                }

                fixProfile.FixEnabled = enableFix;
            }
        }

        /// <summary>
        /// For each profile, detect3dFixInGameDirectory runs before enableSingleFix. An exception
        /// from either is logged, and the loop continues with the next profile.
        /// </summary>
        public void enableAllFixes(bool enableFix)
        {
            foreach (FixProfile fixProfile in FixProfiles)
            {
                try
                {
                    detect3dFixInGameDirectory(fixProfile);
                    enableSingleFix(fixProfile, enableFix);
                }
                catch (Exception e)
                {
                    LogError(e);
                }
            }
        }

        /// <summary>
        /// Checks the current Windows identity for the built-in Administrator role. Any exception
        /// gives false, and the identity is disposed in finally. Under UAC, a process that is not
        /// elevated reports false even for an administrator account.
        /// </summary>
        public bool IsUserAdministrator()
        {
            bool isAdmin;
            WindowsIdentity user = null;
            try
            {
                user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                isAdmin = false;
            }
            catch (Exception)
            {
                isAdmin = false;
            }
            finally
            {
                if (user != null)
                    user.Dispose();
            }

            return isAdmin;
        }

        /// <summary>
        /// Copies the game launcher to a file named by ToolExe's file name in the launcher's
        /// folder, overwriting any existing file, and records that path in ToolExePath. This runs
        /// only when CreateToolExe is set, ToolExe is non-empty and relative, and the launcher
        /// exists. Otherwise ToolExePath is left unchanged.
        /// </summary>
        public void CreateToolExe(FixProfile fixProfile)
        {
            string toolExe = fixProfile.ToolExe;
            try
            {
                if (fixProfile.CreateToolExe && !string.IsNullOrEmpty(toolExe) && !Path.IsPathRooted(toolExe) &&
                    File.Exists(fixProfile.GameLauncherPath))
                {
                    string sourceFile = fixProfile.GameLauncherPath;
                    // Only the file name part of ToolExe is used, so "bin\tool.exe" becomes
                    // "tool.exe" next to the launcher.
                    string toolExePath = Path.Combine(Path.GetDirectoryName(sourceFile),
                        Path.GetFileName(fixProfile.ToolExe));
                    File.Copy(sourceFile, toolExePath, true);
                    fixProfile.ToolExePath = toolExePath;
                }
            }
            catch (Exception e)
            {
                LogError(e);
            }
        }
    }
}
