/*
 * Finds where a fix profile's three game config locations are on disk, then rewrites them for the
 * chosen play mode. makeChangesToGameConfig drives the work. It passes each relative path through
 * getAbsolutePathToConfigFile, which classifies it with getPathType. detectConfigType then picks
 * the registry, XML or key/value editor for each location. Each editor takes the instruction text
 * for the mode, drops VR-tagged lines outside VR mode and fills placeholders from the active
 * display profile and the primary screen before writing back. The remaining methods set a
 * profile's icon and Nvidia Inspector file paths and map a wrapper type to its render API.
 */
using FixManager.Model;
using FixManager.Properties;
using IniParser.Model;
using IniParser.Parser;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Control = System.Windows.Controls.Control;

namespace FixManager.Helpers
{
    public partial class VisionHelper
    {
        //##############################################################################################
        // Game Config Paths
        //##############################################################################################

        public PathType getPathType(string path)
        {
            // A null or empty path is Invalid. getAbsolutePathToConfigFile returns early on empty
            // input, so it never asks for this case.
            if (string.IsNullOrEmpty(path))
            {
                return PathType.Invalid;
            }

            // The rooted check runs first, so a drive path that happens to contain a word like
            // Documents still counts as absolute.
            try
            {
                if (Path.IsPathRooted(path))
                {
                    return PathType.AbsolutePath;
                }
            }
            catch
            {
            } //if something gets wrong with the path, its not absolute. Continue to other checks.

            // Only this local copy is lowercased for the checks below; the caller's string keeps
            // its casing.
            path = path.ToLower();

            // Steam paths are recognised only when the constant is a prefix (index 0). A Steam
            // marker found later in the string falls through to the other checks.
            if (path.IndexOf(GameConfigConstants.SteamPath, StringComparison.OrdinalIgnoreCase) == 0) return PathType.SteamPath;

            // Prefix match on the user folder names. Later, Documents paths are resolved under the
            // Personal folder and Saved Games or AppData paths under the user profile folder.
            if (Regex.Match(path, @"^(Saved Games|AppData|Documents)", RegexOptions.IgnoreCase).Success)
            {
                Console.WriteLine("UserPath");
                return PathType.UserProfilePath;
            }

            // A registry hive name at the start makes it a registry path.
            // getAbsolutePathToConfigFile has no branch for this type, so such a path comes back
            // unchanged.
            if (Regex.Match(path, @"^HKEY_(CLASSES_ROOT|CURRENT_USER|LOCAL_MACHINE|USERS|CURRENT_CONFIG)", RegexOptions.IgnoreCase).Success)
            {
                Console.WriteLine("RegistryPath");
                return PathType.RegistryPath;
            }

            // Anything not matched above is taken as relative to the game root folder.
            Console.WriteLine("GamePath");
            return PathType.GamePath;
        }

        /// <summary>
        /// Creates a new config file if it does not exist
        /// </summary>
        public void createConfigFile(string absoluteConfigPath)
        {
            // Creates an empty file only when none exists. The using block disposes the stream at
            // once, so the new file is not left open. File.Create throws if the folder does not
            // exist; the caller's try/catch handles that.
            if (!File.Exists(absoluteConfigPath))
            {
                using (var sc = File.Create(absoluteConfigPath)) { }
            }
        }
        /// <summary>
        /// Returns the absolute path to the config file on the hard disk. Because we support flexible paths depending on OS or game folder the path needs to be checked first.
        /// 
        /// The config path can have different path types:
        /// absolute path: A normal absolute path is returned
        /// profilePath: The path is relativ to an OS path, for example Saved_Games path in Windows\User\Saved_Games
        /// steamPath: The path ist relativ the Steam directory. We parse the steam config files to find its absolute position
        /// gamePath: This is the filesystem path relativ to the game folder defined by the user
        /// registryKey: The path ist relativ the HKEY registry folder
        /// 
        /// </summary>
        public string getAbsolutePathToConfigFile(string relativeFileConfigPath, FixProfile fixProfile, int createOptionConfigFile = 1)
        {
            // createOptionConfigFile 0 means create a missing file; the default 1 leaves it
            // missing. The result is an existing absolute path or, if nothing is found, the
            // untouched input. For example, "AppData\Local\Game\cfg.ini" becomes "<user
            // profile>\AppData\Local\Game\cfg.ini" if that file exists, otherwise
            // "AppData\Local\Game\cfg.ini" is returned.
            string absoluteConfigPath = relativeFileConfigPath;
            if (string.IsNullOrEmpty(absoluteConfigPath)) return absoluteConfigPath;

            PathType pathType = getPathType(absoluteConfigPath);
            Console.WriteLine(pathType);

            if (pathType == PathType.AbsolutePath)
            {
                // Placeholders are resolved before the existence check, so the check and any file
                // creation use the final path.
                absoluteConfigPath = resolvePlaceHolderInPath(absoluteConfigPath);
                if (!File.Exists(absoluteConfigPath) && createOptionConfigFile == 0) createConfigFile(absoluteConfigPath);
            }

            if (pathType == PathType.UserProfilePath)
            {
                if (absoluteConfigPath.StartsWith("Documents", StringComparison.OrdinalIgnoreCase))
                {
                    // Substring(10) drops "Documents" (9 characters) plus the separator after it.
                    // For example, "Documents\My Games\x.ini" keeps "My Games\x.ini", which is
                    // then appended to the Personal folder. The input must be longer than ten
                    // characters.
                    absoluteConfigPath = absoluteConfigPath.Substring(10);
                    absoluteConfigPath = resolvePlaceHolderInPath(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\" + absoluteConfigPath);
                }
                else
                {
                    // Saved Games and AppData paths are appended as they are to the user profile
                    // folder, because those folders live directly under it.
                    absoluteConfigPath = resolvePlaceHolderInPath(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\" + absoluteConfigPath);
                }
                if (!File.Exists(absoluteConfigPath) && createOptionConfigFile == 0) createConfigFile(absoluteConfigPath);
            }
            if (pathType == PathType.GamePath)
            {
                // Combines with the caller's original relative path. fixProfile.GameRootPath must
                // be set for this to resolve.
                absoluteConfigPath = resolvePlaceHolderInPath(Path.Combine(fixProfile.GameRootPath, relativeFileConfigPath));
                if (!File.Exists(absoluteConfigPath) && createOptionConfigFile == 0) createConfigFile(absoluteConfigPath);
            }

            if (pathType == PathType.SteamPath) //most of the steam configs are text files
            {
                // If the Steam directory is unknown, the path stays relative. It then usually
                // fails File.Exists and reaches the .acf fallback or the final return of the
                // input.
                if (!string.IsNullOrEmpty(SteamDirectory)) 
                {
                    // Unlike the prefix test in getPathType, this Replace is case-sensitive. The
                    // Steam prefix is only swapped when written with the constant's exact casing.
                    absoluteConfigPath = resolvePlaceHolderInPath(relativeFileConfigPath.Replace(GameConfigConstants.SteamPath, SteamDirectory));
                }
                if (!File.Exists(absoluteConfigPath) && createOptionConfigFile == 0) createConfigFile(absoluteConfigPath);
            }

            // Last resort for Steam app manifests (.acf) that are still not found. Their location
            // is taken from the fix install path instead.
            if (!File.Exists(absoluteConfigPath))
            {
                //Try to get the steamApp folder from maybe Steam library
                if (Path.GetExtension(relativeFileConfigPath) == ".acf")
                {
                    // Cuts FixInstallPath just after the lowercase "steamapps" (+9 is its length).
                    // For example, "D:\Lib\steamapps\common\Game" gives "D:\Lib\steamapps", which
                    // is combined with the relative path.
                    var samepathwithpattern = fixProfile.FixInstallPath.IndexOf("steamapps");
                    absoluteConfigPath = Path.Combine(fixProfile.FixInstallPath.Substring(0, samepathwithpattern + 9), relativeFileConfigPath);
                }
            }

            // The input is only swapped for the absolute path if that file exists. Otherwise the
            // original string goes on to detectConfigType.
            if (File.Exists(absoluteConfigPath)) return absoluteConfigPath;

            // Registry keys take this route unchanged, and so does any file that could not be
            // found.
            return relativeFileConfigPath;
        }

        /// <summary>
        /// Checks the type of the game config file.
        /// </summary>
        /// <returns>Type.NotFound if the configPath is a file and does not exist, Type.RegistryKey is the configPath is an registry key, Type.XmlFile if it is a Xml filetype, Type.KeyValueFile if it is none of the above.</returns>
        public GameConfig.Type detectConfigType(string configPath)
        {
            // The registry pattern is not anchored here, unlike in getPathType, so a hive name
            // anywhere in the string makes it a registry key. Registry is checked before the file
            // tests.
            if (string.IsNullOrEmpty(configPath)) return GameConfig.Type.NotFound;

            var registryKeyPattern = "HKEY_(CLASSES_ROOT|CURRENT_USER|LOCAL_MACHINE|USERS|CURRENT_CONFIG)";
            // For a path that is still relative, File.Exists below is checked against the current
            // working directory.
            if (Regex.Match(configPath, registryKeyPattern, RegexOptions.IgnoreCase).Success)
            {
                return GameConfig.Type.RegistryKey;
            }
            else if (File.Exists(configPath))
            {
                // Only the extension decides the type: any existing non-.xml file, whatever its
                // format, is edited line by line as key/value text.
                if (Path.GetExtension(configPath).ToLower() == ".xml")
                {
                    return GameConfig.Type.XmlFile;
                }
                else
                {
                    return GameConfig.Type.KeyValueFile;
                }
            }

            return GameConfig.Type.NotFound;
        }

        //##############################################################################################
        // Modifying game configuration
        //##############################################################################################

        /// <summary>
        /// Applies the changes to the game configuration registry keys.
        /// </summary>
        public void makeChangesToRegistryKey(GameConfig gameConfig, PlayMode mode, FixProfile fixProfile)
        {
            // Applies the mode's instruction text to registry values under gameConfig.Path. Each
            // key/value pair becomes one registry write.
            Console.WriteLine();
            Console.WriteLine("Make changes to Registry key: " + gameConfig.Path);

            // The saved ActiveDisplayProfile setting selects the profile. A missing entry throws,
            // which the per-config catch in makeChangesToGameConfig logs.
            var displayProfile = DisplayProfiles.getDisplayProfiles(fixProfile)[Settings.Default.ActiveDisplayProfile];

            // The instructions are parsed as INI text. Stereo3D and VR both use the 3D
            // instructions.
            var parser = new IniDataParser();
            IniData ini;
            if (mode == PlayMode.Normal2D)
            {
                ini = parser.Parse(gameConfig.Instructions2D);
            }
            else
            {
                ini = parser.Parse(gameConfig.Instructions3D);
            }


            // Check for VRStart, VREnd tag for key and value
            foreach (SectionData section in ini.Sections)
            {
                foreach (KeyData instr in section.Keys)
                {
                    if (instr.KeyName.IndexOf(GameConfigConstants.VrStartTag, StringComparison.OrdinalIgnoreCase) < 0 || mode == PlayMode.VR)
                    {
                        instr.KeyName = instr.KeyName.Replace(GameConfigConstants.VrStartTag, "");
                        instr.Value = instr.Value.Replace(GameConfigConstants.VrEndTag, "");
                    }
                }
            }

            foreach (KeyData instr in ini.Global)
            {
                if (instr.KeyName.IndexOf(GameConfigConstants.VrStartTag, StringComparison.OrdinalIgnoreCase) < 0 || mode == PlayMode.VR)
                {
                    instr.KeyName = instr.KeyName.Replace(GameConfigConstants.VrStartTag, "");
                    instr.Value = instr.Value.Replace(GameConfigConstants.VrEndTag, "");
                }
            }

            // Registry writes come only from the global (section-less) keys of the parsed
            // instructions.
            foreach (var keyData in ini.Global)
            {
                // Null means the display profile turned off game resolution for this mode, so the
                // key is left alone.
                var updatedInstruction = ReplaceResolutionConstant(keyData.Value, displayProfile, mode);
                if (updatedInstruction != null)
                {
                    // The current primary screen size replaces its placeholders after the
                    // display-profile placeholders.
                    updatedInstruction = updatedInstruction.Replace(GameConfigConstants.CurrentResWidth, Display.PrimaryScreenWidth.ToString());
                    updatedInstruction = updatedInstruction.Replace(GameConfigConstants.CurrentResHeight, Display.PrimaryScreenHeight.ToString());

                    // A VR tag still present in the name or value means a VR-only key outside VR
                    // mode, which is skipped. In VR mode the markers are removed instead.
                    if (updatedInstruction != null && ((updatedInstruction.IndexOf(GameConfigConstants.VrStartTag, StringComparison.OrdinalIgnoreCase) < 0 && keyData.KeyName.IndexOf(GameConfigConstants.VrStartTag, StringComparison.OrdinalIgnoreCase) < 0) || mode == PlayMode.VR))
                    {

                        updatedInstruction = updatedInstruction.Replace(GameConfigConstants.VrStartTag, "").Replace(GameConfigConstants.VrEndTag, "");
                        // The RegSz marker in the value picks a string value. For example, a value
                        // of 1920 with no marker is written as a DWORD.
                        if (updatedInstruction.Contains(GameConfigConstants.RegSz))
                        {
                            //remove unnecessary string
                            updatedInstruction = updatedInstruction.Replace(GameConfigConstants.RegSz, string.Empty).Trim();

                            StereoHelper.SetRegistryEntry(gameConfig.Path, keyData.KeyName, updatedInstruction, RegistryValueKind.String);
                            Console.WriteLine("Set REG_SZ Entry: " + keyData.KeyName + ", KeyValue: " + updatedInstruction);
                        }
                        else
                        {
                            //Registry value will be parsed to an int
                            StereoHelper.SetRegistryEntry(gameConfig.Path, keyData.KeyName, updatedInstruction, RegistryValueKind.DWord);
                            Console.WriteLine("Set Entry: " + keyData.KeyName + ", KeyValue: " + updatedInstruction);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies the changes to the game configuration xml files.
        /// </summary>
        public void makeChangesToXmlFile(GameConfig gameConfig, PlayMode mode, FixProfile fixProfile)
        {
            // Edits an XML config as plain text lines. The XmlDocument below is only used to find
            // the file's encoding.
            Console.WriteLine();
            Console.WriteLine("Make changes to xml file: " + gameConfig.Path);

            var displayProfile = DisplayProfiles.getDisplayProfiles(fixProfile)[Settings.Default.ActiveDisplayProfile];

            // Empty lines are kept here. They are dropped later because splitting them on ':' does
            // not give two parts.
            string[] configInstruction = null;
            if (mode == PlayMode.Normal2D)
            {
                configInstruction = gameConfig.Instructions2D.Split(new[] { "\n", "\r\n" }, StringSplitOptions.None);
            }
            else
            {
                configInstruction = gameConfig.Instructions3D.Split(new[] { "\n", "\r\n" }, StringSplitOptions.None);
            }

            Encoding enc;
            //decide if utf8 encoding is allowd
            XmlDocument doc = new XmlDocument();
            // No XmlResolver is set, so loading the file for the encoding probe does not fetch
            // external resources such as DTDs.
            doc.XmlResolver = null;
            try
            {
                doc.Load(gameConfig.Path);
                XmlDeclaration xmldecl = doc.FirstChild as XmlDeclaration;
                // If the declaration has no encoding attribute, GetEncoding on its empty Encoding
                // throws and the catch falls back to UTF-8. A file that fails to load also falls
                // back to UTF-8.
                if (xmldecl != null)
                {
                    Console.WriteLine("Declaration node found in xml document");
                    enc = Encoding.GetEncoding(xmldecl.Encoding);
                }
                else
                {
                    enc = Encoding.UTF8;
                }
            }
            catch
            {
                enc = Encoding.UTF8;
            }

            Console.WriteLine("Encoding found in xml document: " + enc);

            // Reading and the write at the end use the same encoding, so non-ASCII content keeps
            // its encoding through the edit.
            var originalConfigFileLines = File.ReadAllLines(gameConfig.Path, enc);

            foreach (var instruction in configInstruction)
            {
                string instr = instruction;

                //Change only the vr settings if this is a vr fix, otherwise change the normal values
                if (instr.IndexOf(GameConfigConstants.VrStartTag, StringComparison.OrdinalIgnoreCase) >= 0 && mode != PlayMode.VR) continue;

                instr = instr.Replace(GameConfigConstants.VrStartTag, "").Replace(GameConfigConstants.VrEndTag, "");

                // An instruction is "template:value" with exactly one colon, and the template
                // holds {0} where the value goes. Lines with no colon or extra colons are skipped.
                string[] keyValues = instr.Split(':');
                if (keyValues.Length != 2) continue;

                // Only trailing space is trimmed from the template, so its leading whitespace is
                // part of what must match.
                string key = keyValues[0].TrimEnd(); 
                string value = keyValues[1].Trim();

                Console.WriteLine("value: " + value);

                value = ReplaceResolutionConstant(value, displayProfile, mode);
                if (value == null) continue;

                // we use regular expression to find and replace
                string regexLine = string.Format(escapeRegexInstruction(key), "((?!\").)*");
                string wantedLine = string.Format(key, value);

                // Every matching line in the file is rewritten, not just the first. Only the
                // matched part of the line changes, so indentation and trailing text stay.
                for (int i=0; i<originalConfigFileLines.Length; ++i) {
                    if (Regex.Match(originalConfigFileLines[i], regexLine,RegexOptions.IgnoreCase).Success)
                    {
                        string result = Regex.Replace(originalConfigFileLines[i], regexLine, wantedLine,RegexOptions.IgnoreCase);
                        Console.WriteLine("Change " + originalConfigFileLines[i].Trim() + " to " + result.Trim() + ".");
                        originalConfigFileLines[i] = result;
                    }
                }                
            }

            File.WriteAllLines(gameConfig.Path, originalConfigFileLines,enc);
        }

        public bool IsRegexInstruction(string line)
        {
            // A line counts as a template if it contains the literal {0} slot.
            if (line.IndexOf("{0}") < 0) return false;
            return true;
        }

        public string escapeRegexInstruction(string instruction)
        {
            // Regex.Escape turns "{" into "\{" but leaves "}" alone, so "\{0}" is restored to
            // "{0}" for string.Format. For example, "a.b={0}" becomes "a\.b={0}".
            return Regex.Escape(instruction).Replace(@"\{0}", "{0}");
        }

        public string ReplaceResolutionConstant(string modifyInstruction, DisplayProfile displayProfile, PlayMode mode)
        {
            // Returns null only when the text has a display-profile width, height or refresh
            // placeholder and game resolution is turned off for the mode. VR uses the 3D switch
            // and the 3D values.
            Console.WriteLine("ReplaceResolutionConstant");
            if ((modifyInstruction.IndexOf(GameConfigConstants.ResWidthDisplayProfile, StringComparison.OrdinalIgnoreCase) >= 0) ||
                (modifyInstruction.IndexOf(GameConfigConstants.ResHeightDisplayProfile, StringComparison.OrdinalIgnoreCase) >= 0) ||
                (modifyInstruction.IndexOf(GameConfigConstants.RefreshRateDisplayProfile, StringComparison.OrdinalIgnoreCase) >= 0))
            {
                if (mode == PlayMode.Normal2D && !displayProfile.GameResolution2dEnabled || mode == PlayMode.Stereo3D && !displayProfile.GameResolution3dEnabled || mode == PlayMode.VR && !displayProfile.GameResolution3dEnabled) return null;
            }

            // For example, in Stereo3D with GameWidth3d 3840 the width placeholder becomes "3840".
            // Text without placeholders comes back unchanged.
            if (mode == PlayMode.Normal2D)
            {
                modifyInstruction = Regex.Replace(modifyInstruction, GameConfigConstants.ResWidthDisplayProfile, displayProfile.GameWidth2d.ToString());
                modifyInstruction = Regex.Replace(modifyInstruction, GameConfigConstants.ResHeightDisplayProfile, displayProfile.GameHeight2d.ToString());
                modifyInstruction = Regex.Replace(modifyInstruction, GameConfigConstants.RefreshRateDisplayProfile, displayProfile.GameRefreshRate2d.ToString());
            }
            else if (mode == PlayMode.Stereo3D || mode == PlayMode.VR)
            {
                modifyInstruction = Regex.Replace(modifyInstruction, GameConfigConstants.ResWidthDisplayProfile, displayProfile.GameWidth3d.ToString());
                modifyInstruction = Regex.Replace(modifyInstruction, GameConfigConstants.ResHeightDisplayProfile, displayProfile.GameHeight3d.ToString());
                modifyInstruction = Regex.Replace(modifyInstruction, GameConfigConstants.RefreshRateDisplayProfile, displayProfile.GameRefreshRate3d.ToString());
            }

            return modifyInstruction;
        }

        /// <summary>
        /// Applies the changes to the game configuration files.
        /// </summary>
        public void makeChangesToKeyValueFile(GameConfig gameConfig, PlayMode mode, FixProfile fixProfile)
        {
            // Applies the mode's instructions to an INI-style text file. Each instruction replaces
            // a matching line, is inserted under its section, or is appended at the end.
            Console.WriteLine();
            Console.WriteLine("Make changes to key/value file: " + gameConfig.Path);

            var displayProfile = DisplayProfiles.getDisplayProfiles(fixProfile)[Settings.Default.ActiveDisplayProfile];

            // A List is used because instructions may be inserted in the middle of the file.
            var fixCfgFileLines = new List<string>(File.ReadAllLines(gameConfig.Path));
            string[] configInstruction;
            if (mode == PlayMode.Normal2D)
            {
                // Blank instruction lines are dropped here, so every remaining line is a section
                // header or a possible key/value line.
                configInstruction = gameConfig.Instructions2D.Split(new[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            }
            else
            {
                configInstruction = gameConfig.Instructions3D.Split(new[] { "\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            }

            //sections that are not found in the file and should be added to the end
            var sectionsNotFound = new List<string>();

            // The last section header seen in the instructions. It carries over to the following
            // instructions until the next header.
            string currentSection = "";
            bool instructionForAddedWasFound = false;
            foreach (var instruction in configInstruction)
            {
                string instr = instruction;
                KeyValueData addedData = null; //the instruction that should be added
                // The last section header passed while scanning the file. It is reset for each
                // instruction.
                string lastFoundSection = "";

                bool isRegex = false;
                string instructionRegex = "";

                if (LineMatchesASection(instr))
                {
                    // A header instruction only updates currentSection. With addedData null the
                    // scan below matches nothing, so the header reaches the add branch.
                    currentSection = instr.Trim();
                }
                else
                {
                    //Modify the path for different configs

                    //remove trailing "\" in the path
                    string gameRootPath = fixProfile.GameRootPath;
                    // The trailing backslash is dropped so that a placeholder followed by "\file"
                    // does not give a double separator.
                    if (gameRootPath.EndsWith(@"\"))
                    {
                        gameRootPath = gameRootPath.Substring(0, gameRootPath.Length - 1);
                    }

                    //Change only the vr settings if this is a vr fix, otherwise change the normal values
                    if (instr.IndexOf(GameConfigConstants.VrStartTag, StringComparison.OrdinalIgnoreCase) >= 0 && mode != PlayMode.VR) continue;

                    instr = instr.Replace(GameConfigConstants.VrStartTag, "").Replace(GameConfigConstants.VrEndTag, "");
                    // Placeholders are replaced after the VR check, so an unused VR line is never
                    // expanded.
                    instr = Regex.Replace(instr, GameConfigConstants.GameRootPath, gameRootPath);
                    instr = Regex.Replace(instr, GameConfigConstants.CurrentResWidth, Display.PrimaryScreenWidth.ToString());
                    instr = Regex.Replace(instr, GameConfigConstants.CurrentResHeight, Display.PrimaryScreenHeight.ToString());

                    // Only the first wrapper path fills the DLL path placeholder.
                    if (fixProfile.WrapperPaths.Count > 0)
                    {
                        string dllPath = fixProfile.WrapperPaths[0];

                        //remove trailing "\" in the path
                        if (dllPath.EndsWith(@"\"))
                        {
                            dllPath = dllPath.Substring(0, dllPath.Length - 1);
                        }

                        instr = Regex.Replace(instr, GameConfigConstants.GameDllPath, dllPath);
                    }

                    instr = ReplaceResolutionConstant(instr, displayProfile, mode);
                    if (instr == null) continue;

                    if (IsRegexInstruction(instr))
                    {
                        isRegex = true;
                        // KeyName is the template with {0} and Value the text for it. They are
                        // joined again at the end of this block into the final line in instr.
                        addedData = ParseToKeyValuePair(instr, true);
                        if (addedData != null)
                        {
                            //ignore setting by (no) "" with this ^ mark:
                            if (!string.IsNullOrEmpty(addedData.KeyName) && addedData.KeyName.StartsWith("^"))
                            {
                                addedData.KeyName = addedData.KeyName.Replace("^", "");
                                instructionRegex = string.Format("^" + escapeRegexInstruction(addedData.KeyName), "((?!\").)*");
                            }
                            else
                            {
                                instructionRegex = string.Format(escapeRegexInstruction(addedData.KeyName), "((?!\").)*");
                            }
                            // The EmptyString marker lets an instruction set a value to empty
                            // without the line having an empty value part.
                            addedData.Value = addedData.Value.Replace(GameConfigConstants.EmptyString, string.Empty);
                            instr = string.Format(addedData.KeyName, addedData.Value);
                        }
                    }
                    else
                    {
                        addedData = ParseToKeyValuePair(instr, false);
                    }

                    if (addedData == null) continue; //not a key value pair (Keyname::Value)
                }


                // Scans the file top to bottom for the first line to replace, noting each section
                // header it passes in lastFoundSection.
                instructionForAddedWasFound = false;
                for (int i = 0; i < fixCfgFileLines.Count; ++i)
                {
                    // Matching uses the trimmed line, but a match replaces the whole original
                    // line, including its indentation.
                    var line = fixCfgFileLines[i].Trim();
                    KeyValueData foundPair = null;

                    if (LineMatchesASection(line))
                    {
                        lastFoundSection = line;
                        continue;
                    }
                    else
                    {
                        if (isRegex)
                        {
                            // Both regex branches replace the first matching line and stop; they
                            // differ only in their log text. A regex instruction therefore matches
                            // in any section, not only in currentSection.
                            if (!string.IsNullOrEmpty(currentSection) && string.Equals(currentSection, lastFoundSection, StringComparison.OrdinalIgnoreCase))
                            {
                                if (Regex.Match(fixCfgFileLines[i], instructionRegex, RegexOptions.IgnoreCase).Success)
                                {
                                    Console.WriteLine("Change " + fixCfgFileLines[i].Trim() + " to " + instr.Trim() + ". Belonging Section is: " + lastFoundSection);
                                    fixCfgFileLines[i] = Regex.Replace(fixCfgFileLines[i], instructionRegex, instr, RegexOptions.IgnoreCase);
                                    instructionForAddedWasFound = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                if (Regex.Match(fixCfgFileLines[i], instructionRegex, RegexOptions.IgnoreCase).Success)
                                {
                                    Console.WriteLine("Change " + fixCfgFileLines[i].Trim() + " to " + instr.Trim() + ". No belonging Section");
                                    fixCfgFileLines[i] = Regex.Replace(fixCfgFileLines[i], instructionRegex, instr, RegexOptions.IgnoreCase);
                                    instructionForAddedWasFound = true;
                                    break;
                                }
                                else
                                {
                                    continue;
                                }
                            }
                        }
                        else
                        {
                            //********************************
                            // Find existing template instructions and Replace the same instructions by the user input
                            //**********************************                

                            if (addedData != null)
                            {
                                // For a plain instruction the file line is parsed the same way,
                                // and key names are compared case-insensitively.
                                foundPair = ParseToKeyValuePair(line, false);

                                if (foundPair != null)
                                {
                                    // Once a section is set in the instructions, a key only
                                    // matches inside the file section with the same header text.
                                    // Without one, the first line with that key anywhere matches.
                                    if (!string.IsNullOrEmpty(currentSection))
                                    {
                                        if (string.Equals(currentSection, lastFoundSection, StringComparison.OrdinalIgnoreCase)
                                           && string.Equals(addedData.KeyName, foundPair.KeyName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            Console.WriteLine("Change " + fixCfgFileLines[i].Trim() + " to " + instr.Trim() + ". Belonging Section is: " + lastFoundSection);
                                            fixCfgFileLines[i] = instr;
                                            instructionForAddedWasFound = true;
                                            break;
                                        }
                                        else
                                        {
                                            continue;
                                        }

                                    }
                                    else
                                    {
                                        if (string.Equals(addedData.KeyName, foundPair.KeyName, StringComparison.OrdinalIgnoreCase))
                                        {
                                            Console.WriteLine("Change " + fixCfgFileLines[i].Trim() + " to " + instr.Trim() + ". No belonging Section");
                                            fixCfgFileLines[i] = instr;
                                            instructionForAddedWasFound = true;
                                            break;
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                    }
                                }
                            }
                        }

                    }
                }//end for

                if (instructionForAddedWasFound == true)
                {
                    continue;
                }

                //########################################################
                // Add a new instruction to an existing section
                //########################################################

                if (instructionForAddedWasFound == false)
                {
                    // A header instruction with no match is queued once, and only if the file does
                    // not already have it.
                    if (LineMatchesASection(instr))
                    {
                        //create a new section if this is the line is a section, but only if this section does not already exists
                        if (findSectionIndex(fixCfgFileLines, instr) == -1)
                        {
                            Console.Write("Add Section: " + instr);
                            sectionsNotFound.Add(instr);
                        }
                    }
                    else
                    {
                        // An empty currentSection gives -1, so keys before any header in the
                        // instructions go to the end of the file.
                        var sectionIndex = findSectionIndex(fixCfgFileLines, currentSection);
                        if (sectionIndex != -1)
                        {
                            // Each key is inserted right below the header. If A and then B are
                            // added to one section, the file reads header, B, A.
                            fixCfgFileLines.Insert(sectionIndex + 1, instr); //insert the instruction below the section header, because the section was found
                            Console.WriteLine("Add " + instr + " to existing section " + currentSection);
                        }
                        else
                        {
                            //if the section was not found above, add the instruction to the end of the file
                            Console.WriteLine("Add " + instr);
                            sectionsNotFound.Add(instr);
                        }
                    }
                }
            }//end foreach

            //Append sections which ware not found while parsing

            fixCfgFileLines.AddRange(sectionsNotFound);

            // Written without an explicit encoding, so File.WriteAllLines uses UTF-8.
            File.WriteAllLines(gameConfig.Path, fixCfgFileLines);
        }

        /// <summary>
        /// Applies the changes to the game configurations files.
        /// </summary>
        public void makeChangesToGameConfig(FixProfile fixProfile, PlayMode mode)
        {
            {
                // Edits up to three config locations for the profile. Failures in resolving paths
                // or in the special cases below land in the outer catch and show a dialog.
                try
                {
                    Console.WriteLine("makeChangesToGameConfig");

                    // Each slot has its own create option; a value of 0 creates a missing file
                    // during resolution.
                    var path1 = getAbsolutePathToConfigFile(fixProfile.RelGameIniPath, fixProfile, fixProfile.CreateOptionConfigFile01);
                    var path2 = getAbsolutePathToConfigFile(fixProfile.RelGameIniPath02, fixProfile, fixProfile.CreateOptionConfigFile02);
                    var path3 = getAbsolutePathToConfigFile(fixProfile.RelGameIniPath03, fixProfile, fixProfile.CreateOptionConfigFile03);

                    Console.WriteLine("Path1: " + path1);
                    Console.WriteLine("Path2: " + path2);
                    Console.WriteLine("Path3: " + path3);


                    List<GameConfig> configs = new List<GameConfig>();

                    // detectConfigType runs on the resolved path, so a slot that is still relative
                    // and missing becomes NotFound and is skipped.
                    var fixConfig1 = new GameConfig(path1, fixProfile.DefaultValuesForGameIni, fixProfile.ModifyValuesForGameIni, detectConfigType(path1));
                    configs.Add(fixConfig1);

                    var fixConfig2 = new GameConfig(path2, fixProfile.DefaultValuesForGameIni02, fixProfile.ModifyValuesForGameIni02, detectConfigType(path2));
                    configs.Add(fixConfig2);

                    var fixConfig3 = new GameConfig(path3, fixProfile.DefaultValuesForGameIni03, fixProfile.ModifyValuesForGameIni03, detectConfigType(path3));
                    configs.Add(fixConfig3);

                    if (string.Equals(fixProfile.GameTitle, "Hitman", StringComparison.OrdinalIgnoreCase))
                    {
                        Console.WriteLine("Remove TM symbol from game folder");
                        // For one specific game title the folder rename must succeed first.
                        // Otherwise the method returns without editing any config.
                        if (!renameHitmanFolder(fixProfile, mode))
                        {
                            Console.WriteLine("Leaving!!");
                            return;
                        }
                    }

                    // For one specific cleaned game title, tab-indented continuation lines are
                    // joined onto the line before them. That way the key/value editor sees one
                    // entry per line.
                    if (fixProfile.CleanedGameTitle == "aplaguetaleinnocence")
                    {
                        if (File.Exists(fixConfig1.Path))
                        {
                            string configFileContent = File.ReadAllText(fixConfig1.Path);
                            configFileContent = configFileContent.Replace("\n\t\tEnabled", " Enabled");
                            configFileContent = configFileContent.Replace("\n\t\tType", " Type");
                            configFileContent = configFileContent.Replace("\n\t\tQuality", " Quality");
                            configFileContent = configFileContent.Replace("\n\t\tHalfRes", "  HalfRes");

                            File.WriteAllText(fixConfig1.Path, configFileContent);
                        }
                    }

                    foreach (var config in configs)
                    {
                        // Skips missing configs, and configs with no instructions for the Normal2D
                        // or Stereo3D mode.
                        if (config.ConfigType == GameConfig.Type.NotFound || (mode == PlayMode.Normal2D && string.IsNullOrEmpty(config.Instructions2D)) || (mode == PlayMode.Stereo3D && string.IsNullOrEmpty(config.Instructions3D)))
                        {
                            continue;
                        }

                        if (config.ConfigType == GameConfig.Type.KeyValueFile)
                        {
                            // Each editor has its own try/catch, so one failing config is logged
                            // without stopping the others.
                            try
                            {
                                makeChangesToKeyValueFile(config, mode, fixProfile);
                            }
                            catch (Exception e)
                            {
                                LogError(e);
                                Console.WriteLine("Error making changes to keyValue config file");
                            }
                        }

                        if (config.ConfigType == GameConfig.Type.XmlFile)
                        {
                            try
                            {
                                makeChangesToXmlFile(config, mode, fixProfile);
                            }
                            catch (Exception e)
                            {
                                LogError(e);
                                Console.WriteLine("Error making changes to Xml config file");
                            }

                            continue;
                        }

                        if (config.ConfigType == GameConfig.Type.RegistryKey)
                        {
                            try
                            {
                                makeChangesToRegistryKey(config, mode, fixProfile);
                            }
                            catch (Exception e)
                            {
                                LogError(e);
                                Console.WriteLine("Error making changes to Registry Key");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The resource key points to a read-only ini message, shown for any exception
                    // that reaches here.
                    LogError(e);
                    CustomDialog dialog = new CustomDialog((string)myWindow.FindResource("ErrorIniReadOnly"), DialogButtons.OK, 404, 216);
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// Finds the section index in game config file
        /// </summary>
        public int findSectionIndex(List<string> configFileLines, string section)
        {

            // An empty section means no section. It returns -1, and the key/value editor then
            // appends the line at the end.
            if (string.IsNullOrEmpty(section)) return -1;

            for (int i = 0; i < configFileLines.Count; ++i)
            {
                // A header matches only when the trimmed line equals it, ignoring case. Spaces
                // inside the brackets must match exactly.
                if (string.Equals(configFileLines[i].Trim(), section, StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }

            return -1;
        }

        private bool LineMatchesASection(string line)
        {
            line = line.Trim();
            // Needs at least three characters, so "[]" is not a section header and "[a]" is.
            return !string.IsNullOrEmpty(line) && line.Length > 2 && line.StartsWith("[") && line.EndsWith("]");
        }

        public void setGameIconPath(FixProfile fixProfile)
        {
            // The first existing file wins, in this order: ico, png, jpg, gif, bmp.
            List<string> filenames = new List<string>();
            filenames.Add("icon.ico");
            filenames.Add("icon.png");
            filenames.Add("icon.jpg");
            filenames.Add("icon.gif");
            filenames.Add("icon.bmp");

            foreach (var filename in filenames)
            {
                if (File.Exists(Path.Combine(fixProfile.FixProfilePath, filename)))
                {
                    fixProfile.IconPath = Path.Combine(fixProfile.FixProfilePath, filename);
                    return;
                }
            }

            // The fallback uses the current working directory, not the executable's folder.
            fixProfile.IconPath = Path.Combine(System.IO.Directory.GetCurrentDirectory(), "default_icon.jpg");
        }

        public void setNvidiaInspectorProfilesPaths(FixProfile fixProfile)
        {

            // Each path is set only if its file exists in the profile folder; otherwise it is set
            // to an empty string.
            var path2D = Path.Combine(fixProfile.FixProfilePath, "originalProfile.nip");
            var path3D = Path.Combine(fixProfile.FixProfilePath, "modifiedProfile.nip");

            if (File.Exists(path2D))
            {
                fixProfile.NipFilePath2D = path2D;
            }
            else
            {
                fixProfile.NipFilePath2D = "";
            }

            if (File.Exists(path3D))
            {
                fixProfile.NipFilePath3D = path3D;
            }
            else
            {
                fixProfile.NipFilePath3D = "";
            }
        }

        public RenderApi getRenderApi(WrapperType wrapperType)
        {
            // Maps each wrapper type to its API. Any type not listed returns Unknown.
            if (wrapperType == WrapperType.Helixmod_DX9_old || wrapperType == WrapperType.Helixmod_DX9_new)
            {
                return RenderApi.DirectX9;
            }

            if (wrapperType == WrapperType.Helixmod_DX11 ||
               wrapperType == WrapperType._3dmigoto_DX11_old ||
               wrapperType == WrapperType._3dmigoto_DX11)
            {
                return RenderApi.DirectX11;
            }

            if (wrapperType == WrapperType.Geo11)
            {
                return RenderApi.DirectX11;
            }

            if (wrapperType == WrapperType._3dmigoto_DX10)
            {
                return RenderApi.DirectX10;
            }

            if (wrapperType == WrapperType.OpenGLWrapper)
            {
                return RenderApi.OpenGL;
            }

            if (wrapperType == WrapperType.VulkanWrapper)
            {
                return RenderApi.Vulkan;
            }

            return RenderApi.Unknown;
        }
    }
}
