/*
 * Identifies an installed stereo fix for a game profile from files on disk. The initialize methods
 * fill size tables that map the exact byte length of known wrapper DLLs to a version label and a
 * WrapperType. getWrapperInfo classifies one file by combining those tables with file name lists
 * and the file's embedded version resources. The detection methods share and change one
 * FixProfile, and detectGameExeInGameDirectory has to run first: it picks GameRootPath, fills
 * WrapperPaths and sets GameInstalled, which the fix, tool-exe and engine-version steps read. The
 * two static cleaning methods turn a title into a comparison key by cutting edition suffixes and
 * stripping punctuation.
 */
using FixManager.Model;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace FixManager.Helpers
{
    public partial class VisionHelper
    {
        /// <summary>
        /// Fills knownOpenGlWrapperVersions, which getWrapperInfo searches with List.Find on exact
        /// file length. The first constructor argument is the byte size compared against
        /// FileInfo.Length.
        /// </summary>
        public void initializeKnownOpenGlWrapperVersions()
        {
            // Clearing first lets the method be called again without duplicating entries.
            knownOpenGlWrapperVersions.Clear();
            knownOpenGlWrapperVersions.Add(new WrapperInfo(2070528, "10.1 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(2077696, "10.1 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(3363840, "10.1 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(2983936, "10.1 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(2014208, "7.19", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1718784, "7.19", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1521664, "6.12", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1166848, "6.12", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1626624, "6.12", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1261568, "6.12", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1606656, "4.19.19", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1259520, "4.19.19", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1599488, "4.19", WrapperType.OpenGLWrapper));
            // This size also appears on the 4.19.19 line above. Find returns the first match, so a
            // 1259520-byte file always reports "4.19.19".
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1259520, "4.19", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1664000, "3.67", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1265664, "3.67", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1506304, "3.19 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1239552, "3.19 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1490432, "2.20 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1232896, "2.20 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1483264, "2.00 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1228800, "2.00 (Beta)", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1425920, "1.50", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1213440, "1.50", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1410560, "1.02", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1256448, "1.02", WrapperType.OpenGLWrapper));
            // Same size as the 1.02 entry above, so a lookup by size resolves to that earlier
            // entry and this label is never returned.
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1410560, "1.01", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(1206784, "1.01", WrapperType.OpenGLWrapper));
            knownOpenGlWrapperVersions.Add(new WrapperInfo(946688, "1.0 (Pre)", WrapperType.OpenGLWrapper));
        }
        /// <summary>
        /// This size table is used only when a file named in MigotoDlls has no product name
        /// starting with the checked prefix. Files with that product name are versioned from their
        /// own resources instead.
        /// </summary>
        public void initialize3dmigotoVersions()
        {
            known3dmigotoVersions.Clear();
            known3dmigotoVersions.Add(new WrapperInfo(1032704, "0.91.0", WrapperType._3dmigoto_DX11_old));
            known3dmigotoVersions.Add(new WrapperInfo(918528, "0.99.25", WrapperType._3dmigoto_DX11_old));
            known3dmigotoVersions.Add(new WrapperInfo(764416, "0.81.0", WrapperType._3dmigoto_DX11_old));
            // This is the only entry typed _3dmigoto_DX10, so only a file of exactly 678912 bytes
            // gets that type.
            known3dmigotoVersions.Add(new WrapperInfo(678912, "Experimental", WrapperType._3dmigoto_DX10));
        }
        /// <summary>
        /// Fills knownHelixmodVersions, which is searched by exact size only when a file's name is
        /// in HelixmodDlls. The WrapperType of the matched entry decides between the _old, _new and
        /// DX11 types, not the file name.
        /// </summary>
        public void initializeKnownHelixmodVersions()
        {
            // Every size in this table is distinct, so the order of the entries does not change
            // which version a lookup returns.
            knownHelixmodVersions.Clear();
            knownHelixmodVersions.Add(new WrapperInfo(683520, "14.03.02", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(785920, "14.03.02", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(686080, "14.03.02", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(683580, "14.03.02", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(677376, "13.09.06", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(778752, "13.09.06", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(679936, "13.09.06", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(676864, "13.09.01", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(667648, "13.04.29", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(664064, "13.03.05", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(666624, "13.03.05", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(677888, "13.03.03", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(660480, "13.02.14", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(662528, "13.02.10", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(659968, "13.02.04", WrapperType.Helixmod_DX9_new));
            // From here on the type is Helixmod_DX9_old, so the same Find call yields a different
            // WrapperType depending only on the byte count.
            knownHelixmodVersions.Add(new WrapperInfo(656384, "12.11.11", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(651776, "12.11.03", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(643072, "12.10.25", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(598528, "12.10.18", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(303104, "12.08.28", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(215040, "12.04.01", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(214528, "12.03.24", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(211968, "12.03.16", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(205312, "12.03.04", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(184320, "12.02.20", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(175616, "12.02.20", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(175104, "12.02.07", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(88064, "12.01.22", WrapperType.Helixmod_DX9_old));

            //DX11 nvapi64.dll
            knownHelixmodVersions.Add(new WrapperInfo(483328, "13.08.09", WrapperType.Helixmod_DX11));

            //DX9 d3d9.dll
            knownHelixmodVersions.Add(new WrapperInfo(730112, "14.03.02", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(836096, "14.03.02", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(732672, "14.03.02", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(720896, "13.09.06", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(834048, "13.09.06", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(724480, "13.09.06", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(702464, "13.03.05", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(705024, "13.03.05", WrapperType.Helixmod_DX9_new));
            knownHelixmodVersions.Add(new WrapperInfo(229888, "12.04.01", WrapperType.Helixmod_DX9_old));
            knownHelixmodVersions.Add(new WrapperInfo(220672, "12.03.04", WrapperType.Helixmod_DX9_old));
        }
        /// <summary>
        /// Rebuilds the profile's list of installed wrapper files. When GameInstalled is false it
        /// returns at once and leaves the earlier results in place.
        /// </summary>
        public void detect3dFixInGameDirectory(FixProfile fixProfile)
        {
            if (!fixProfile.GameInstalled)
                return;

            // These are reset before scanning so that files from an earlier run do not linger.
            // FixInstalled then stays false unless at least one file is recognized.
            fixProfile.WrapperFilePaths.Clear();
            fixProfile.FixInstalled = false;

            // These names are handed to dirSearch for every wrapper path. Which list a found file
            // belongs to is worked out again in getWrapperInfo, by name and size.
            var possibleInstalledDlls = HelixmodDlls.Concat(MigotoDlls).Concat(openGlDlls).Concat(vulkanDlls).ToList();

            foreach (var searchPath in fixProfile.WrapperPaths)
            {
                var dllFiles = dirSearch(new DirectoryInfo(searchPath), possibleInstalledDlls, SearchOption.AllDirectories, new List<FileInfo>(), 0, 0);
                foreach (var dllFile in dllFiles)
                {
                    Console.WriteLine(dllFile);
                    // A file whose name matches but whose size, product name or folder contents
                    // are not recognized yields null and is skipped. It neither sets FixInstalled
                    // nor appears in WrapperFilePaths.
                    var wrapperInfo = getWrapperInfo(dllFile.FullName);
                    if (wrapperInfo != null)
                    {
                        // Each recognized file overwrites WrapperType, WrapperVersion and
                        // WrapperArchitecture, so with several matches the last one found decides
                        // those fields. WrapperFilePaths keeps every match.
                        addWrapperDataToFixProfile(dllFile, wrapperInfo, fixProfile);
                    }
                }
            }
        }
        /// <summary>
        /// Checks the name lists in a fixed order: HelixmodDlls by size, then Geo11Dlls by product
        /// name and a neighbouring nvapi file, then MigotoDlls, openGlDlls and vulkanDlls. It
        /// returns null for a missing file, for an unrecognized one, or after logging any
        /// exception.
        /// </summary>
        public WrapperInfo getWrapperInfo(string dllPath)
        {
            try
            {
                if (File.Exists(dllPath))
                {
                    var dllFileInfo = new FileInfo(dllPath);
                    if (HelixmodDlls.Any(x => x.Equals(dllFileInfo.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        // A name in HelixmodDlls with an unknown size does not end the check;
                        // control falls through to the remaining lists.
                        var fixProfile = knownHelixmodVersions.Find(x => x.FileSize == dllFileInfo.Length);
                        if (fixProfile != null) return fixProfile;
                    }
                    if (Geo11Dlls.Any(x => x.Equals(dllFileInfo.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        var fileVersionInfo = FileVersionInfo.GetVersionInfo(dllPath);
                        // Both conditions must hold: the length must exceed 4194304 bytes (4 ×
                        // 1024 × 1024) and the product name must start with the checked prefix.
                        // Otherwise the file falls through to the MigotoDlls test below.
                        if (dllFileInfo.Length > 4194304 && fileVersionInfo.ProductName != null && fileVersionInfo.ProductName.StartsWith("3dmigoto", StringComparison.OrdinalIgnoreCase))
                        {
                            var folder = Path.GetDirectoryName(dllPath);
                            var possibleNvapiFile = new List<string>()
                            {
                                "nvapi64.dll",
                                "nvapi.dll"
                            };
                            // nvapi64.dll is tried before nvapi.dll. The reported version comes
                            // from the first of these found in the DLL's folder, while the
                            // recorded size is the DLL's own length. If neither file exists, the
                            // DLL falls through to the checks below.
                            foreach (var nvapiFile in possibleNvapiFile)
                            {
                                var testFile = Path.Combine(folder, nvapiFile);
                                if (File.Exists(testFile))
                                {
                                    var nvapiVersionInfo = FileVersionInfo.GetVersionInfo(testFile);
                                    return new WrapperInfo(dllFileInfo.Length, nvapiVersionInfo.FileVersion, WrapperType.Geo11);
                                }
                            }
                        }
                    }
                    if (MigotoDlls.Any(x => x.Equals(dllFileInfo.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        var fileVersionInfo = FileVersionInfo.GetVersionInfo(dllPath);
                        // Files with the product-name prefix are versioned from their own
                        // FileVersion as _3dmigoto_DX11. Others are matched by exact size against
                        // known3dmigotoVersions and may yield null.
                        if (fileVersionInfo.ProductName != null && fileVersionInfo.ProductName.StartsWith("3dmigoto", StringComparison.OrdinalIgnoreCase))
                        {
                            return new WrapperInfo(dllFileInfo.Length, fileVersionInfo.FileVersion, WrapperType._3dmigoto_DX11);
                        }
                        else
                        {
                            return known3dmigotoVersions.Find(x => x.FileSize == dllFileInfo.Length);
                        }
                    }
                    else if (openGlDlls.Any(x => x.Equals(dllFileInfo.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        // Reached only when the name is not in MigotoDlls. Version and type come
                        // entirely from the size table, and the result is null if the length is
                        // not listed.
                        return knownOpenGlWrapperVersions.Find(x => x.FileSize == dllFileInfo.Length);
                    }
                    else if (vulkanDlls.Any(x => x.Equals(dllFileInfo.Name, StringComparison.OrdinalIgnoreCase)))
                    {
                        // Files named in vulkanDlls are always accepted. Their version is the
                        // file's FileVersion resource, which can be null when the file has none.
                        var fileVersionInfo = FileVersionInfo.GetVersionInfo(dllPath);
                        return new WrapperInfo(dllFileInfo.Length, fileVersionInfo.FileVersion, WrapperType.VulkanWrapper);
                    }
                }
                // Also reached when the path does not exist or when no list contains the file
                // name.
                return null;
            }
            catch (Exception ex)
            {
                LogError(ex);
                return null;
            }
        }
        /// <summary>
        /// Copies a classified wrapper into the profile. Type, version and architecture are set in
        /// both modes. The flag chooses between recording an installed file and deriving RenderApi
        /// from the wrapper type.
        /// </summary>
        public void addWrapperDataToFixProfile(FileInfo dllFile, WrapperInfo wrapperInfo, FixProfile fixProfile, bool writeAdditionalDataToIni = false)
        {
            fixProfile.WrapperType = wrapperInfo.WrapperType;
            fixProfile.WrapperVersion = wrapperInfo.Version;
            fixProfile.WrapperArchitecture = getFileArchitecture(dllFile.FullName);

            if (!writeAdditionalDataToIni)
            {
                fixProfile.WrapperFilePaths.Add(dllFile.FullName);
                fixProfile.FixInstalled = true;
                // For this executable FixEnabled keeps its previous value. For every other file
                // the fix counts as enabled unless the name contains "_disabled.dll", ignoring
                // case, so "d3d11_disabled.dll" gives false.
                if (!string.Equals(dllFile.Name, "Vk3DVision.exe", StringComparison.OrdinalIgnoreCase))
                {
                    fixProfile.FixEnabled = dllFile.Name.IndexOf("_disabled.dll", StringComparison.OrdinalIgnoreCase) == -1;
                }
            }
            else
            {
                // In this mode nothing is added to WrapperFilePaths, and FixInstalled and
                // FixEnabled are left unchanged.
                fixProfile.RenderApi = getRenderApi(wrapperInfo.WrapperType);
            }
        }
        /// <summary>
        /// Looks for ToolExe in each wrapper path, then in the game root, then in its bin
        /// subfolder, and the first existing file wins. If none exists, ToolExePath keeps its
        /// previous value. It relies on GameInstalled and WrapperPaths from
        /// detectGameExeInGameDirectory.
        /// </summary>
        public void detectAdditionalExeInGameDirectory(FixProfile fixProfile)
        {
            try
            {
                if (fixProfile.GameInstalled && !string.IsNullOrEmpty(fixProfile.ToolExe))
                {
                    var defaultInstallPath = "";
                    var toolExePath = "";

                    foreach (var wrapperPath in fixProfile.WrapperPaths)
                    {
                        toolExePath = Path.Combine(wrapperPath, fixProfile.ToolExe);
                        if (File.Exists(toolExePath))
                        {
                            fixProfile.ToolExePath = toolExePath;
                            return;
                        }
                    }

                    if (fixProfile.GameRootPath != defaultInstallPath)
                    {
                        toolExePath = Path.Combine(fixProfile.GameRootPath, fixProfile.ToolExe);
                        if (File.Exists(toolExePath))
                        {
                            fixProfile.ToolExePath = toolExePath;
                            return;
                        }
                    }
                    // This is the last fallback. It does not return, but nothing follows it, so
                    // the result is the same.
                    if (fixProfile.GameRootPath != defaultInstallPath)
                    {
                        toolExePath = Path.Combine(fixProfile.GameRootPath, "bin", fixProfile.ToolExe);
                        if (File.Exists(toolExePath))
                        {
                            fixProfile.ToolExePath = toolExePath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError(ex);
                Console.WriteLine("Error finding Wrapper DLL and Game Exe");
            }
        }
        /// <summary>
        /// Tries each entry of DetectedGameRootPaths in list order and stops at the first root
        /// where a known launcher exe exists, keeping the profile fields set for that root. Paths
        /// are rebuilt from RelFixInstallPath and RelWrapperPaths for every root, so each attempt
        /// overwrites the values of the one before.
        /// </summary>
        public void detectGameExeInGameDirectory(FixProfile fixProfile)
        {
            try
            {
                fixProfile.GameInstalled = false;

                foreach (var rootPath in fixProfile.DetectedGameRootPaths)
                {
                    // Cleared for each root so that wrapper paths from a root that failed are not
                    // searched again for the next one.
                    fixProfile.WrapperPaths.Clear();
                    fixProfile.GameRootPath = rootPath;
                    fixProfile.FixInstallPath = Path.Combine(rootPath, fixProfile.RelFixInstallPath);
                    // Without relative wrapper paths, the fix install folder is the only place
                    // searched.
                    if (fixProfile.RelWrapperPaths.Count == 0)
                    {
                        fixProfile.WrapperPaths.Add(fixProfile.FixInstallPath);
                    }
                    else
                    {
                        foreach(var relPath in fixProfile.RelWrapperPaths)
                        {
                            fixProfile.WrapperPaths.Add(Path.Combine(fixProfile.FixInstallPath, relPath));
                        }
                        // When the first wrapper path ends in bin, the install folder itself is
                        // appended so its parent is searched too. For example, RelWrapperPaths
                        // ["bin"] gives [<install>\bin, <install>].
                        if (fixProfile.WrapperPaths.FirstOrDefault().EndsWith("bin"))
                        {
                            fixProfile.WrapperPaths.Add(fixProfile.FixInstallPath);
                        }
                    }

                    if (!string.IsNullOrEmpty(fixProfile.KnownGameLauncherExes))
                    {
                        var testFilePath = "";
                        var lastFixInstallPath = "";
                        // Names are split only on a comma followed by a space, so "a.exe,b.exe"
                        // stays a single name.
                        var testFiles = fixProfile.KnownGameLauncherExes.Split(new string[] { ", " }, StringSplitOptions.None);
                        foreach (var fixInstallPath in fixProfile.WrapperPaths)
                        {
                            // Remembers the last searched folder so the fallbacks below can tell
                            // whether the root was that folder.
                            lastFixInstallPath = fixInstallPath;
                            foreach (var testFile in testFiles)
                            {
                                testFilePath = Path.Combine(fixInstallPath, testFile);
                                if (File.Exists(testFilePath))
                                {
                                    fixProfile.GameLauncherExe = testFile;
                                    fixProfile.GameLauncherPath = testFilePath;

                                    fixProfile.GameInstalled = true;
                                    return;
                                }
                            }
                        }
                        // The root is tried directly only when it was not the last wrapper path.
                        // The root\bin fallback is reached only in the case where the last wrapper
                        // path was the root itself.
                        if (!string.Equals(fixProfile.GameRootPath, lastFixInstallPath, StringComparison.OrdinalIgnoreCase))
                        {
                            foreach (var testFile in testFiles)
                            {
                                testFilePath = Path.Combine(rootPath, testFile);
                                if (File.Exists(testFilePath))
                                {
                                    fixProfile.GameLauncherExe = testFile;
                                    fixProfile.GameLauncherPath = testFilePath;

                                    fixProfile.GameInstalled = true;
                                    return;
                                }
                            }
                        }
                        else if (!string.Equals(Path.Combine(fixProfile.GameRootPath, "bin"), lastFixInstallPath, StringComparison.OrdinalIgnoreCase))
                        {
                            foreach (var testFile in testFiles)
                            {
                                testFilePath = Path.Combine(rootPath, "bin", testFile);
                                if (File.Exists(testFilePath))
                                {
                                    fixProfile.GameLauncherExe = testFile;
                                    fixProfile.GameLauncherPath = testFilePath;

                                    fixProfile.GameInstalled = true;
                                    return;
                                }
                            }
                        }
                    }
                }

                // Reached only when no root had a launcher, which includes every case where
                // KnownGameLauncherExes is empty. The fields are cleared so that later steps see
                // no game.
                if (!fixProfile.GameInstalled)
                {
                    fixProfile.WrapperPaths.Clear();
                    fixProfile.GameInstalled = false;
                    fixProfile.GameRootPath = "";
                    fixProfile.FixInstallPath = "";
                }
            }
            catch (Exception ex)
            {
                // An exception leaves the profile fields as they were at that moment, possibly
                // pointing at the root being tried.
                LogError(ex);
                Console.WriteLine("Error finding Wrapper DLL and Game Exe");
            }
        }
        /// <summary>
        /// Refines GameEngine from the launcher's ProductVersion when the engine string starts with
        /// the checked prefix and the launcher file exists. It returns the version digits, or null
        /// without touching GameEngine when any condition fails.
        /// </summary>
        public string setDetailedUnityVersion(FixProfile fixProfile)
        {
            if (!string.IsNullOrEmpty(fixProfile.GameLauncherPath) && !string.IsNullOrEmpty(fixProfile.GameEngine) && fixProfile.GameEngine.StartsWith("Unity") && File.Exists(fixProfile.GameLauncherPath))
            {
                var unityVersion = FileVersionInfo.GetVersionInfo(fixProfile.GameLauncherPath).ProductVersion;
                if (!string.IsNullOrEmpty(unityVersion))
                {
                    // Takes the first run of digits and dots, so a ProductVersion of "2019.4.1f1"
                    // yields "2019.4.1". GameEngine then becomes the prefix, a space and that
                    // value.
                    var match = Regex.Match(unityVersion, @"[\d\.]+", RegexOptions.IgnoreCase);
                    if (match.Success)
                    {
                        fixProfile.GameEngine = "Unity " + match.Value;
                        return match.Value;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a comparison key: it lowercases the name, cuts it at several suffix keywords,
        /// drops edition words and accents, then removes spaces and punctuation. Null or empty
        /// input is returned unchanged. For example, "Game: Deluxe Edition" is cut at " edition" to
        /// "game: deluxe", " deluxe" is removed, and then ":" goes, leaving "game".
        /// </summary>
        public static string cleanStringForComparison(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var cleanName = name.ToLower();
                var index = 0;
                // Each cut requires the keyword at an index greater than 0, so a keyword at the
                // very start is kept. The cuts run in sequence, each on the already shortened
                // string.
                if ((index = cleanName.IndexOf(" multi", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                if ((index = cleanName.IndexOf("elamigos", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                if ((index = cleanName.IndexOf("incl.", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                if ((index = cleanName.IndexOf("version ", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                if ((index = cleanName.IndexOf("v.", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                if ((index = cleanName.IndexOf("update ", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                if ((index = cleanName.IndexOf(" complete", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                if ((index = cleanName.IndexOf(" edition", StringComparison.OrdinalIgnoreCase)) > 0) cleanName = cleanName.Substring(0, index);
                // This removal uses >= 0 and deletes 13 characters, the length of the searched
                // phrase, wherever it occurs, keeping the rest of the title.
                if ((index = cleanName.IndexOf("tom clancy's ", StringComparison.OrdinalIgnoreCase)) >= 0) cleanName = cleanName.Remove(index, 13);
                // Only lowercase accented letters are replaced because the string was lowercased
                // above. The word removals come before the space removal because each one matches
                // a leading space.
                cleanName = cleanName.Replace("ä", "a") //&auml;
                    .Replace("ö", "o") //&ouml;
                    .Replace("ü", "u") //&uuml;
                    .Replace("â", "a")
                    .Replace("ê", "e")
                    .Replace("î", "i")
                    .Replace("ô", "o")
                    .Replace("û", "u")
                    .Replace("'", "")
                    .Replace("’", "")
                    .Replace(" goty", "")
                    .Replace(" collectors", "")
                    .Replace(" maximum", "")
                    .Replace(" day one", "")
                    .Replace(" digital", "")
                    .Replace(" deluxe", "")
                    .Replace(" game of the year", "")
                    .Replace(" gold", "")
                    .Replace(" limited", "")
                    .Replace(" premium", "")
                    .Replace(" ultimate", "")
                    .Replace(" ", "")
                    .Replace("\t", "")
                    .Replace("_", "")
                    .Replace(":", "")
                    .Replace("!", "")
                    .Replace("?", "")
                    .Replace("&", "")
                    .Replace("(", "")
                    .Replace(")", "")
                    .Replace(".", "")
                    .Replace(";", "")
                    .Replace(".", "")
                    .Replace("-", "")
                    .Replace("[", "")
                    .Replace("]", "")
                    .Replace("*", "")
                    .Replace("™", "")
                    .Replace("®", "")
                    .Replace("/", "")
                    ;
                return cleanName;
            }
            return name;
        }
        /// <summary>
        /// Older key builder that keeps case and replaces accented letters in both cases. It turns
        /// Roman numerals after a space into digits and cuts edition and version suffixes with one
        /// regex, then removes punctuation.
        /// </summary>
        public static string cleanStringForComparison_old(string name)
        {
            if (!string.IsNullOrEmpty(name))
            {
                var cleanName = name;
                if (Regex.Match(name, @"[äöüâêîôû]", RegexOptions.IgnoreCase).Success)
                {
                    cleanName = cleanName.Replace('ä', 'a');
                    cleanName = cleanName.Replace('ö', 'o');
                    cleanName = cleanName.Replace('ü', 'u');
                    cleanName = cleanName.Replace('Ä', 'A');
                    cleanName = cleanName.Replace('Ö', 'O');
                    cleanName = cleanName.Replace('Ü', 'U');
                    cleanName = cleanName.Replace('â', 'a');
                    cleanName = cleanName.Replace('ê', 'e');
                    cleanName = cleanName.Replace('î', 'i');
                    cleanName = cleanName.Replace('ô', 'o');
                    cleanName = cleanName.Replace('û', 'u');
                    cleanName = cleanName.Replace('Â', 'A');
                    cleanName = cleanName.Replace('Ê', 'E');
                    cleanName = cleanName.Replace('Î', 'I');
                    cleanName = cleanName.Replace('Ô', 'O');
                    cleanName = cleanName.Replace('Û', 'U');
                }
                // " III" must be replaced before " II"; otherwise "Part III" would become
                // "Part2I".
                cleanName = cleanName.Replace(" III", "3");
                cleanName = cleanName.Replace(" II", "2");
                cleanName = cleanName.Replace(" IV", "4");

                //remove after specific keywords (case insensitive)
                var removeAfterRegexPattern = @"^The | GOTY$|(Collector(')?s|Day One|(Digital )?Deluxe|GOTY|Game of the Year|Gold|German|(Limited )?Special||Ultimate) Edition.*|Multi( )?[1-9]+.*|ElAmigos (Version)?.*|Incl.( )?Update( )?[1-9]+.*|Version .*|v\.[0-9].*|Update .*";
                // Each alternative removes from its keyword to the end of the string, and "^The "
                // drops a leading article. For example, "Name Gold Edition Extra" leaves "Name ",
                // and the punctuation step below turns that into "Name".
                cleanName = Regex.Replace(cleanName, removeAfterRegexPattern, "", RegexOptions.IgnoreCase);

                //remove all following characters
                cleanName = Regex.Replace(cleanName, @"[ \t_'’:!\?&(),;\.\-\]\[\*™®]", "", RegexOptions.IgnoreCase);

                // The "^The " rule strips the article from a title whose remainder is this single
                // word. This check returns a fixed key with the article kept.
                if (string.Equals(cleanName, "Surge", StringComparison.OrdinalIgnoreCase) && name.StartsWith("The", StringComparison.OrdinalIgnoreCase))
                {
                    return "TheSurge";
                }

                // This exact title, compared with the original input, bypasses cleaning and is
                // returned as given.
                if (string.Equals(name, "The Elder Scrolls V: Skyrim Special Edition", StringComparison.OrdinalIgnoreCase))
                {
                    return name;
                }

                return cleanName;
            }
            return name;
        }

        /// <summary>
        /// Adds two candidate roots at the front of DetectedGameRootPaths: the path with every "™"
        /// removed, and the same path with one "™" appended. Each is inserted only if no entry
        /// already equals it, ignoring case. Both go to index 0, so the ™ variant ends up before
        /// the plain one, and detectGameExeInGameDirectory tries both ahead of the earlier entries.
        /// </summary>
        public void addHitmanFolderToFixProfile(FixProfile fixProfile, string path)
        {
            path = path.Replace("™", string.Empty);

            if (!fixProfile.DetectedGameRootPaths.Any(x => x.Equals(path, StringComparison.OrdinalIgnoreCase)))
            {
                fixProfile.DetectedGameRootPaths.Insert(0, path);
            }

            path += "™";

            if (!fixProfile.DetectedGameRootPaths.Any(x => x.Equals(path, StringComparison.OrdinalIgnoreCase)))
            {
                fixProfile.DetectedGameRootPaths.Insert(0, path);
            }
        }
    }
}
