/*
 * Loads a game's ini file into an IniParser model, shows its sections as WPF controls on the main
 * window, and writes the edited controls back into the same model before saving it to one or more
 * ini files. A load runs in a fixed order. Present run keys and Include keys set the shared static
 * CustomShader flags, the Constants names are collected, and each section whose name starts with
 * Key becomes a KeySection. Comma-separated values in those sections are split into per-preset
 * PresetSection objects. The set* methods push the model into the window, the read* methods pull
 * the window back, and saveChanges chains them; hotkeys, iniData, iniParser and myWindow come from
 * the Helix base.
 */
using FixManager.Helpers;
using FixManager.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using IniParser;
using IniParser.Model;
using System.Text.RegularExpressions;
using System.Linq;
using System.Threading.Tasks;


namespace FixManager.Wrapper
{
    /// <summary>
    /// The controls built by the make* methods are stored on KeySection and PresetSection objects.
    /// readIniFile and readIniObject clear hotkeys before rebuilding it, so those objects and their
    /// control references last only until the next load or re-read. Methods that take a hotkeyIndex
    /// expect it to be a valid position in hotkeys, which is kept in the same order as the entries
    /// of comboBox_Hotkeys.
    /// </summary>
    public class Migoto : Helix
    {


        /// <summary>
        /// Holds the names and values from the Constants section, without the stereo-mode keys.
        /// readKeySection uses the names to decide which keys of a Key section are preset
        /// constants. The general tab builds one text box per entry, and makeGuiShaderConst fills
        /// each constant combo box from it. Only getDefinedConstants rebuilds it, so readIniObject
        /// keeps whatever the last file load produced.
        /// </summary>
        List<Const> definedConstantNames = new List<Const>();
        /// <summary>
        /// Lookup table from readable driver setting name to hex id string. The constructor fills
        /// it through buildHexIdList, and getDriverSettingIdBySettingName searches it.
        /// </summary>
        List<DriverItem> driverItems = new List<DriverItem>();


        /// <summary>
        /// Controller button names offered in comboBox_XboxButtons through fillComboboxXboxKeys.
        /// setHotkeyGuiData compares a hotkey's key value against Name exactly. A Key section whose
        /// key is one of these strings therefore opens in controller mode instead of keyboard mode,
        /// and readGuiHotkeys writes the selected Name back as the key.
        /// </summary>
        public List<XboxButton> xboxButtons = new List<XboxButton>
        {
            new XboxButton("XB_DPAD_UP", ""),
            new XboxButton("XB_DPAD_DOWN", ""),
            new XboxButton("XB_DPAD_LEFT", ""),
            new XboxButton("XB_DPAD_RIGHT", ""),
            new XboxButton("XB_START", ""),
            new XboxButton("XB_BACK", ""),
            new XboxButton("XB_GUIDE", ""),
            new XboxButton("XB_LEFT_THUMB", ""),
            new XboxButton("XB_RIGHT_THUMB", ""),
            new XboxButton("XB_LEFT_SHOULDER", ""),
            new XboxButton("XB_RIGHT_SHOULDER", ""),
            new XboxButton("XB_LEFT_TRIGGER", ""),
            new XboxButton("XB_RIGHT_TRIGGER", ""),
            new XboxButton("XB_A", ""),
            new XboxButton("XB_B", ""),
            new XboxButton("XB_X", ""),
            new XboxButton("XB_Y", ""),
        };

        /// <summary>
        /// Section names that AddMissingIniSectionsAndFilesFor3DVision2Sbs copies in from the
        /// default ini and that RemoveCustomShaderSectionsFromIniData deletes.
        /// CommandListUnbindAllRenderTargets appears in all three section lists, so any one of the
        /// features can bring it in on its own.
        /// </summary>
        List<string> Vision2SBSSections = new List<string>()
        {
            "Resource3DVision2SBSBackupTexture",
            "CustomShader3DVision2SBS",
            "CommandListUnbindAllRenderTargets",
            "KeyChange3DVision2SBSOutputMode"
        };

        List<string> UpscalingSections = new List<string>()
        {
            "Resource3DVisionUpscaleBackupTexture",
            "CustomShaderUpscale",
            "CommandListUnbindAllRenderTargets"
        };

        List<string> SoftwareMouseSections = new List<string>()
        {
            "ResourceSoftwareMouseBackupTexture1",
            "ResourceSoftwareMouseBackupTexture2",
            "ResourceSoftwareMouseBackupTexture3",
            "ResourceSoftwareMouseBackupTexture4",
            "CustomShaderSoftwareMouse",
            "CustomShaderSoftwareMouseBW",
            "CommandListUnbindAllRenderTargets"
        };

        /// <summary>
        /// The four files that addMissingShaderFiles copies from the tools ShaderFixes folder into
        /// each wrapper's ShaderFixes folder when upscaling is turned on. The two lists below
        /// follow the same four-file pattern for the side-by-side mode and the software mouse.
        /// </summary>
        List<string> UpscaleShaderFiles = new List<string>
        {
            "upscaleps.hlsl",
            "upscalevs.hlsl",
            "upscale.hlsl",
            "upscale.ini",
        };

        List<string> Vision2SbsShaderFiles = new List<string>
        {
            "3dvision2sbsps.hlsl",
            "3dvision2sbsvs.hlsl",
            "3dvision2sbs.hlsl",
            "3dvision2sbs.ini"
        };

        List<string> SoftwareMouseShaderFiles = new List<string>
        {
            "mouseps.hlsl",
            "mousevs.hlsl",
            "mouse.hlsl",
            "mouse.ini",
        };

        /// <summary>
        /// Present-section run keys sorted by ProcessRunKeysInPresentSection. Known keys name one
        /// of the five managed custom shaders; readGuiGeneralIni deletes them and re-creates them
        /// from the checkboxes. Unknown keys are kept by re-adding their values under new
        /// run__duplicate__ numbers before the old names are removed.
        /// </summary>
        List<IniParser.Model.KeyData> knownRunKeysInPresentSection = new List<IniParser.Model.KeyData>();
        List<IniParser.Model.KeyData> unknownRunKeysInPresentSection = new List<IniParser.Model.KeyData>();

        /// <summary>
        /// Same known/unknown split for the Include section, filled by ProcessKeysInIncludeSection
        /// and used by readGuiGeneralIni in the same way as the run-key lists.
        /// </summary>
        List<IniParser.Model.KeyData> knownKeysInIncludeSection = new List<IniParser.Model.KeyData>();
        List<IniParser.Model.KeyData> unknownKeysInIncludeSection = new List<IniParser.Model.KeyData>();


        /// <summary>
        /// Fills the driver setting table at construction, so getDriverSettingNameOrHexIdInIniData
        /// can resolve keys before any GUI work has happened.
        /// </summary>
        public Migoto()
        {
            buildHexIdList();
        }

        /// <summary>
        /// Creates a new FileIniDataParser on every call and keeps it in iniParser, so later
        /// WriteFile calls use the parser from the last load. If the path does not exist, iniData
        /// keeps its previous contents, hotkeys stays empty and the management GUI is not enabled.
        /// An exception from ReadFile is not caught here; forceCompatibilityMode and
        /// isCompatiblityModeSetInDriverProfile catch it around their calls.
        /// </summary>
        public override void readIniFile(string filePath)
        {
            iniParser = new FileIniDataParser();
            hotkeys.Clear();

            if (File.Exists(filePath))
            {
                iniData = iniParser.ReadFile(filePath);
                // The order matters. ProcessRunKeysInPresentSection resets all five CustomShader
                // flags to false, while ProcessKeysInIncludeSection only turns flags on. Running
                // them the other way round would erase what the Include pass found.
                // getDefinedConstants must also finish before any Key section is read, because
                // getHotkeyConstants matches key names against its list.
                ProcessRunKeysInPresentSection();
                ProcessKeysInIncludeSection();
                getDefinedConstants();
               
                foreach (SectionData sectionData in this.iniData.Sections)
                {
                    // Matches names that start with Key in any case and have at least one more
                    // character, such as Key1, KeyZoom or keyboard. A section named just Key is
                    // skipped.
                    if (Regex.Match(sectionData.SectionName, "^Key.+", RegexOptions.IgnoreCase).Success)
                    {
                        hotkeys.Add(readKeySection(sectionData));
                    }
                }
            }

            if (hotkeys.Count > 0)
            {
                enableManagementGui();
            }
        }


        /// <summary>
        /// Mirrors readIniFile step for step and awaits only the file read. A change to the order
        /// of steps in one of the two methods must be repeated in the other, or the two load paths
        /// will fill the flags and lists differently.
        /// </summary>
        public async Task readIniFileTaskAsync(string filePath)
        {
            iniParser = new FileIniDataParser();
            hotkeys.Clear();

            if (File.Exists(filePath))
            {
                iniData = await iniParser.ReadFileTaskAsync(filePath);
                ProcessRunKeysInPresentSection();
                ProcessKeysInIncludeSection();
                getDefinedConstants();
               
                foreach (SectionData sectionData in this.iniData.Sections)
                {
                    if (Regex.Match(sectionData.SectionName, "^Key.+", RegexOptions.IgnoreCase).Success)
                    {
                        hotkeys.Add(readKeySection(sectionData));
                    }
                }
            }

            if (hotkeys.Count > 0)
            {
                enableManagementGui();
            }
        }

        /// <summary>
        /// Rebuilds hotkeys from the iniData already in memory. It does not re-read the file or
        /// re-run the Present, Include and Constants passes, so it picks up edits made in memory,
        /// such as a section renamed by readGuiHotkeys, while keeping the constant names of the
        /// last load.
        /// </summary>
        public override void readIniObject()
        {

            hotkeys.Clear();
            foreach (SectionData sectionData in this.iniData.Sections)
            {
                if (Regex.Match(sectionData.SectionName, "^Key.+", RegexOptions.IgnoreCase).Success)
                {
                    Console.WriteLine("SectionName: " + sectionData.SectionName);
                    hotkeys.Add(readKeySection(sectionData));
                }
            }

            if (hotkeys.Count > 0)
            {
                enableManagementGui();
            }


        }

        /// <summary>
        /// Builds one KeySection from a Key section. Every key's inline comment is first set to
        /// null on the iniData object itself, so those comments are not written back on the next
        /// save of this model.
        /// </summary>
        private KeySection readKeySection(IniParser.Model.SectionData sectionData)
        {
            KeySection keySection = new KeySection();
            string sectionName = sectionData.SectionName;

            foreach (KeyData inlineCommentKey in sectionData.Keys)
            {
                inlineCommentKey.InlineComment = null;
            }


            int delayValue;


            keySection.name = sectionName;
            keySection.key = this.iniData[sectionName]["key"];
            keySection.keyType = this.iniData[sectionName]["type"];



            // Each of the four timing values uses -1 for a missing key or a non-integer value. For
            // example, delay=250 gives 250, while delay=abc or no delay key gives -1.
            // setHotkeyGuiData shows -1 as an unchecked box with the slider at 0.
            delayValue = 0;
            keySection.delay = -1;
            if (int.TryParse(this.iniData[sectionName]["delay"], out delayValue))
            {
                keySection.delay = delayValue;
            }


            delayValue = 0;
            keySection.releaseDelay = -1;
            if (int.TryParse(this.iniData[sectionName]["release_delay"], out delayValue))
            {
                keySection.releaseDelay = delayValue;
            }


            delayValue = 0;
            keySection.transition = -1;
            if (int.TryParse(this.iniData[sectionName]["transition"], out delayValue))
            {
                keySection.transition = delayValue;
            }

            delayValue = 0;
            keySection.releaseTransition = -1;
            if (int.TryParse(this.iniData[sectionName]["release_transition"], out delayValue))
            {
                keySection.releaseTransition = delayValue;
            }




            // Transition types are kept as raw strings and are null when absent. setHotkeyGuiData
            // only applies them when they match cosine or linear.
            keySection.transitionType = this.iniData[sectionName]["transition_type"];
            keySection.releaseTransitionType = this.iniData[sectionName]["release_transition_type"];


            // Preset data is stored column-wise in the section. Separation, convergence and each
            // constant hold a comma list whose Nth entry belongs to preset N+1, so one KeySection
            // line of the ini feeds every preset at once.
            List<KeyData> hotkeyConstants = getHotkeyConstants(sectionData);
            string separation = this.iniData[sectionName]["separation"];
            string convergence = this.iniData[sectionName]["convergence"];
            //upper limit is used to determine how many PresetSections objects will be created
            int upperLimit = getPresetsCount(separation, convergence, hotkeyConstants);

            // Example: separation=50,100 and convergence=0.5,1,1.5 give three presets. The third
            // preset gets convergence 1.5 and a null separation, because the separation list has
            // no third entry.
            for (int element = 0; element < upperLimit; ++element)
            {
                keySection.presets.Add(convertToPresetData(separation, convergence, hotkeyConstants, element));
            }

            return keySection;
        }

        /// <summary>
        /// Builds the preset at elementIndex with a 1-based number and name, so index 0 becomes
        /// number 1 and name Preset1. Values are not trimmed. From separation=50, 100 the second
        /// preset gets the string " 100", which the later float parsing with NumberStyles.Any still
        /// accepts.
        /// </summary>
        public PresetSection convertToPresetData(string separation, string convergence, List<IniParser.Model.KeyData> constants, int elementIndex)
        {
            PresetSection presetSection = new PresetSection();
            presetSection.number = (elementIndex + 1).ToString();
            presetSection.name = "Preset" + (elementIndex + 1).ToString();
            presetSection.separation = getElementOfCommaSeparatedString(separation, elementIndex);
            presetSection.convergence = getElementOfCommaSeparatedString(convergence, elementIndex);
            foreach (KeyData constant in constants)
            {
                Const _const = new Const();
                _const.keyName = constant.KeyName;
                _const.keyValue = getElementOfCommaSeparatedString(constant.Value, elementIndex);
                // A constant whose list is too short for this preset is left out of the preset
                // rather than stored with a null value. A constant holding a single value adds
                // nothing to the second or any later preset.
                if (_const.keyValue != null)
                {
                    presetSection.constants.Add(_const);
                }
            }
            return presetSection;
        }

        /// <summary>
        /// Returns the length of the longest comma list among separation, convergence and the
        /// constants, or 0 when none of them is present. Any present value counts as at least one
        /// entry, because splitting an empty string yields one element, so a bare separation= still
        /// produces one preset.
        /// </summary>
        public int getPresetsCount(string separation, string convergence, List<KeyData> constants)
        {
            List<int> activators = new List<int>();
            if (separation != null) activators.Add(separation.Split(',').Length);
            if (convergence != null) activators.Add(convergence.Split(',').Length);
            foreach (KeyData constant in constants)
            {
                activators.Add(constant.Value.Split(',').Length);

            }
            if (activators.Count == 0)
            {
                return 0;
            }

            return activators.Max();
        }

        /// <summary>
        /// Uses exact, case-sensitive ordinal name comparison and returns on the first match.
        /// readGuiHotkeys also relies on it to skip a constant chosen twice within one preset.
        /// </summary>
        public bool elementExistsInList(string searchElement, List<Const> list)
        {
            foreach (Const element in list)
            {
                if (element.keyName == searchElement)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps the keys of a Key section whose names exactly match a Constants-section name, in
        /// the order they appear in the section. The returned KeyData objects are the ones inside
        /// iniData, not copies.
        /// </summary>
        public List<KeyData> getHotkeyConstants(SectionData sectionData)
        {
            List<KeyData> constants = new List<KeyData>();
            foreach (KeyData keyData in sectionData.Keys)
            {
                if (elementExistsInList(keyData.KeyName, this.definedConstantNames))
                {
                    keyData.Value = keyData.Value;
                    constants.Add(keyData);
                }
            }
            return constants;
        }

        /// <summary>
        /// Rebuilds definedConstantNames from the Constants section and leaves it empty when that
        /// section is absent. The stereo-mode keys are excluded because setGuiGeneralIniSettings
        /// and readGuiGeneralIni handle them through the stereo-mode combo box instead of a
        /// constant text box.
        /// </summary>
        private void getDefinedConstants()
        {
            Console.WriteLine("getDefinedConstants");
            definedConstantNames.Clear();
            if (this.iniData["Constants"] != null)
            {         
                foreach (KeyData keyData in this.iniData.Sections.GetSectionData("Constants").Keys)
                {
                    // A key is skipped if its name contains the 3dvision2sbs mode path anywhere,
                    // case-insensitive, or equals x7 in any case. Both kinds of key carry the
                    // stereo-mode value.
                    if (keyData.KeyName.IndexOf("$\\ShaderFixes\\3dvision2sbs.ini\\mode", StringComparison.OrdinalIgnoreCase) == -1 && !string.Equals(keyData.KeyName, "x7", StringComparison.OrdinalIgnoreCase))
                    {                     
                        Const constant = new Const();
                        constant.keyName = keyData.KeyName;
                        constant.keyValue = keyData.Value;
                        this.definedConstantNames.Add(constant);
                        continue;
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Returns the zero-based element of a comma list, untrimmed. It returns null when the
        /// string is null or the index is past the end: for "1,2", index 1 gives "2" and index 2
        /// gives null.
        /// </summary>
        public string getElementOfCommaSeparatedString(string theString, int elementIndex)
        {
            if (theString != null)
            {
                string[] splitString = theString.Split(',');
                if (elementIndex < splitString.Length)
                {
                    return splitString[elementIndex];
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// Console dump for debugging. The null-conditional guards entries whose text box
        /// makeAndSetDefinedConstantGui has not created yet.
        /// </summary>
        public void printDefinedConstants()
        {
            for (int index = 0; index < this.definedConstantNames.Count; ++index)
            {
                Console.WriteLine("TextBox: " + definedConstantNames[index].textBoxConstant?.ToString());              
                Console.WriteLine("keyName: " + this.definedConstantNames[index].keyName);
                Console.WriteLine("keyValue: " + this.definedConstantNames[index].keyValue);
            }
        }

        /// <summary>
        /// Returns the hotkey area to an empty, disabled state and refills the fixed choices of the
        /// key type, transition type and input type combo boxes. removeHotkey calls it once the
        /// last hotkey is gone.
        /// </summary>
        public override void resetAndDisableHotkeyGui()
        {
            hotkeys.Clear();
            myWindow.groupBox_HotkeyManagement.IsEnabled = false;
            myWindow.Grid_PresetManagement.IsEnabled = false;
            myWindow.textBox_Key.Text = "";
            myWindow.textBox_HotkeySectionName.Text = "";
            myWindow.comboBox_DefaultPreset.Items.Clear();
            myWindow.comboBox_Hotkeys.Items.Clear();
            myWindow.WrapPanel_Presets.Children.Clear();
            myWindow.Grid_Default_Preset.Visibility = Visibility.Hidden;
            myWindow.Grid_PresetManagement.Visibility = Visibility.Visible;
            myWindow.Grid_General_Ini_Settings.Visibility = Visibility.Visible;
            myWindow.button_NewPreset.Visibility = Visibility.Visible;
            myWindow.Grid_KeyType.Visibility = Visibility.Visible;
            myWindow.Grid_HotkeySectionName.Visibility = Visibility.Visible;
            myWindow.Grid_Transition.Visibility = Visibility.Visible;
            myWindow.comboBox_InputType.Visibility = Visibility.Visible;
            myWindow.comboBox_KeyType.Items.Clear();
            myWindow.comboBox_KeyType.Items.Add("cycle");
            myWindow.comboBox_KeyType.Items.Add("hold");
            myWindow.comboBox_KeyType.Items.Add("toggle");
            myWindow.comboBox_TransitionType.Items.Clear();
            myWindow.comboBox_TransitionType.Items.Add("cosine");
            myWindow.comboBox_TransitionType.Items.Add("linear");
            myWindow.comboBox_Release_Transition_Type.Items.Clear();
            myWindow.comboBox_Release_Transition_Type.Items.Add("cosine");
            myWindow.comboBox_Release_Transition_Type.Items.Add("linear");
            // The input-type selection handler is detached while the items are cleared and
            // refilled, so the selection changes caused here do not run it. setHotkeyGuiData uses
            // the same remove/add pair whenever it sets this combo box.
            myWindow.comboBox_InputType.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));
            myWindow.comboBox_InputType.Items.Clear();
            myWindow.comboBox_InputType.Items.Add("Keyboard / Mouse");
            myWindow.comboBox_InputType.Items.Add("Xbox Controller");
            myWindow.comboBox_InputType.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));

        }

        /// <summary>
        /// Deletes every section named in the three feature lists from iniData, then writes the run
        /// key of CommandListUnbindAllRenderTargets through modifyIniKey. readGuiGeneralIni calls
        /// this on its include-based branch to strip the inline section copies that the branch for
        /// wrappers below 1.3.10 adds.
        /// </summary>
        public void RemoveCustomShaderSectionsFromIniData()
        {
            var allSections = new List<string>();
            allSections.AddRange(Vision2SBSSections);
            allSections.AddRange(UpscalingSections);
            allSections.AddRange(SoftwareMouseSections);

            foreach (var sectionName in allSections)
            {
                iniData.Sections.RemoveSection(sectionName);
            }

            modifyIniKey("CommandListUnbindAllRenderTargets", "run", "BuiltInCommandListUnbindAllRenderTargets", true);
        }


        /// <summary>
        /// Each AddMissing helper pairs the ini sections of one feature with its shader files.
        /// readGuiGeneralIni calls them only on the branch for wrapper versions below 1.3.10.
        /// </summary>
        public void AddMissingIniSectionsAndFilesFor3DVision2Sbs()
        {
            addMissingSectionsToIniData(Vision2SBSSections);
            addMissingShaderFiles(Vision2SbsShaderFiles);
        }

        public void AddMissingIniSectionsAndFilesForUpscaling()
        {
            addMissingSectionsToIniData(UpscalingSections);
            addMissingShaderFiles(UpscaleShaderFiles);
        }

        public void AddMissingIniSectionsAndFilesForSoftwareMouse()
        {
            addMissingSectionsToIniData(SoftwareMouseSections);
            addMissingShaderFiles(SoftwareMouseShaderFiles);
        }

        /// <summary>
        /// Copies each listed file into the ShaderFixes subfolder of every wrapper path of the
        /// selected profile, but only when FixInstalled is true. A file is copied only if its
        /// source exists and its destination does not, so an existing file is never replaced even
        /// though Copy is called with overwrite set. Any exception, such as a wrapper path without
        /// a ShaderFixes folder, is logged and ends the copying of all remaining files and paths.
        /// </summary>
        public void addMissingShaderFiles(List<string> fileList)
        {
            try
            {
                // The profile comes from the window's current collection item, not from a
                // parameter. The files therefore go to whichever profile is selected when this
                // method runs.
                FixProfile fixProfile = (FixProfile)myWindow.collectionView.CurrentItem;
                if (fixProfile.FixInstalled)
                {
                    foreach (string wrapperPath in fixProfile.WrapperPaths)
                    {
                        foreach (string fileName in fileList)
                        {
                            // The source path is built from Directory.GetCurrentDirectory, so a
                            // change of working directory changes where the files are looked up.
                            string srcFilePath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\3Dmigoto\\x64\\ShaderFixes", fileName);
                            string dstFilePath = Path.Combine(wrapperPath, "ShaderFixes", fileName);

                            if (File.Exists(srcFilePath) && !File.Exists(dstFilePath))
                            {
                                File.Copy(srcFilePath, dstFilePath, true);
                                Console.WriteLine("Added missing shader file: " + fileName);
                                continue;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                VisionHelper.LogError(ex);
                Console.WriteLine("Could not add missing shader files");
            }

        }

        /// <summary>
        /// Fills in the sections of sectionList that iniData lacks by taking them from the default
        /// ini under the Tools folder. Sections already present are kept as they are, and names the
        /// default ini lacks are skipped. The default file is parsed on every call, and nothing
        /// here catches a read failure, so a missing default ini throws to the caller.
        /// </summary>
        public void addMissingSectionsToIniData(List<string> sectionList)
        {
            string defaultIni3DMigotoPath = Path.Combine(Directory.GetCurrentDirectory(), @"Tools\3Dmigoto_1.3.8\d3dx.ini");                                                      
            var defaultIniParser = new FileIniDataParser();
            IniData defaultIniData = defaultIniParser.ReadFile(defaultIni3DMigotoPath);

            foreach (string sectionName in sectionList)
            {
                if(this.iniData[sectionName] == null)
                {
                    if(defaultIniData[sectionName] != null)
                    {
                        SectionData sectionData = defaultIniData.Sections.GetSectionData(sectionName);
                        // Only the shared CommandListUnbindAllRenderTargets section loses its
                        // comments when copied; the feature sections keep theirs.
                        if(sectionName == "CommandListUnbindAllRenderTargets")
                        {
                            sectionData.ClearComments();
                        }
                        this.iniData.Sections.Add(sectionData);
                        Console.WriteLine("Section hinzugefügt: " + sectionData.SectionName);
                    }
                }
            }
        }

        /// <summary>
        /// Resets all five CustomShader flags and both run-key lists, then sorts the run keys of
        /// the Present section. A value is compared, ignoring case, against the five PresentSection
        /// constants, and the matching branch sets its flag. A value matching none of them goes to
        /// the unknown list so readGuiGeneralIni can keep it.
        /// </summary>
        public void ProcessRunKeysInPresentSection()
        {
            CustomShader.EnableAutoConvergence = false;
            CustomShader.EnableAutoConvergenceHUD = false;
            CustomShader.EnableUpscale = false;
            CustomShader.EnableSoftwareMouse = false;
            CustomShader.Enable3DVision2SBS = false;

            knownRunKeysInPresentSection.Clear();
            unknownRunKeysInPresentSection.Clear();

            // Without a Present section, both lists stay empty and every flag stays false.
            if (this.iniData["Present"] != null)
            {
                foreach (KeyData keyData in this.iniData.Sections.GetSectionData("Present").Keys)
                {
                    // Matches names ending in run or in run__duplicate__ plus digits, such as run
                    // or run__duplicate__101, in any case. The pattern is anchored only at the
                    // end, so any longer name ending in run matches too.
                    if (Regex.Match(keyData.KeyName, @"run(__duplicate__[0-9]+)?$", RegexOptions.IgnoreCase).Success)
                    {
                        Console.WriteLine("Run key gefunden. Key-Name: " + keyData.KeyName + ", Key-Value:  " + keyData.Value);

                        if (string.Equals(keyData.Value, PresentSection.CustomShaderAutoConvergence, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.EnableAutoConvergence = true;
                            knownRunKeysInPresentSection.Add(keyData);
                        }
                        else if (string.Equals(keyData.Value, PresentSection.CustomShaderAutoConvergenceHUD, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.EnableAutoConvergenceHUD = true;
                            knownRunKeysInPresentSection.Add(keyData);
                        }
                        else if (string.Equals(keyData.Value, PresentSection.CustomShaderUpscale, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.EnableUpscale = true;
                            knownRunKeysInPresentSection.Add(keyData);
                        }
                        else if (string.Equals(keyData.Value, PresentSection.CustomShaderSoftwareMouse, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.EnableSoftwareMouse = true;
                            knownRunKeysInPresentSection.Add(keyData);
                        }
                        else if (string.Equals(keyData.Value, PresentSection.CustomShader3DVision2SBS, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.Enable3DVision2SBS = true;
                            knownRunKeysInPresentSection.Add(keyData);
                        }
                        else
                        {
                            Console.WriteLine("Merke dir unbekannten run-key: " + keyData.Value);
                            unknownRunKeysInPresentSection.Add(keyData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sorts the Include keys the same way, using names ending in include or
        /// include__duplicate__ plus digits. It does not reset the CustomShader flags, so it must
        /// run after ProcessRunKeysInPresentSection. A matching include path only turns a flag on,
        /// and only three of the five shaders have an include form.
        /// </summary>
        public void ProcessKeysInIncludeSection()
        {

            knownKeysInIncludeSection.Clear();
            unknownKeysInIncludeSection.Clear();

            // Without an Include section, the flags keep the values set by the Present pass and
            // both include lists stay empty.
            if (this.iniData["Include"] != null)
            {
                foreach (KeyData keyData in this.iniData.Sections.GetSectionData("Include").Keys)
                {
                    if (Regex.Match(keyData.KeyName, @"include(__duplicate__[0-9]+)?$", RegexOptions.IgnoreCase).Success)
                    {
                        Console.WriteLine("Include key gefunden. Key-Name: " + keyData.KeyName + ", Key-Value:  " + keyData.Value);

                        if (string.Equals(keyData.Value, IncludeSection.CustomShaderUpscalePath, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.EnableUpscale = true;
                            knownKeysInIncludeSection.Add(keyData);
                        }
                        else if (string.Equals(keyData.Value, IncludeSection.CustomShaderSoftwareMousePath, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.EnableSoftwareMouse = true;
                            knownKeysInIncludeSection.Add(keyData);
                        }
                        else if (string.Equals(keyData.Value, IncludeSection.CustomShader3DVision2SBSPath, StringComparison.OrdinalIgnoreCase))
                        {
                            CustomShader.Enable3DVision2SBS = true;
                            knownKeysInIncludeSection.Add(keyData);
                        }
                        else
                        {
                            Console.WriteLine("Merke dir unbekannten Include key: " + keyData.Value);
                            unknownKeysInIncludeSection.Add(keyData);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes the general settings from iniData into the window: hunting keys, upscaling,
        /// resolution and full screen, software mouse, stereo mode, and one text box per defined
        /// constant. Most controls are first set to a default and then overwritten from the ini, so
        /// a missing key leaves the default showing. readGuiGeneralIni later writes these same
        /// controls back.
        /// </summary>
        public void setGuiGeneralIniSettings(FixProfile fixProfile)
        {
            Console.WriteLine("setGuiGeneralIniSettings");

            //Hunting section
            if (this.iniData["Hunting"] != null)
            {
                // hunting=0, 1 or 2 selects that index; any other value, or a missing key, selects
                // index 0.
                if (this.iniData["Hunting"]["hunting"] == "0")
                {
                    myWindow.comboBox_HuntingMode.SelectedIndex = 0;
                }
                else if (this.iniData["Hunting"]["hunting"] == "1")
                {
                    myWindow.comboBox_HuntingMode.SelectedIndex = 1;
                }
                else if (this.iniData["Hunting"]["hunting"] == "2")
                {
                    myWindow.comboBox_HuntingMode.SelectedIndex = 2;
                }
                else
                {
                    myWindow.comboBox_HuntingMode.SelectedIndex = 0;
                }

                // Keys are stored in the ini as virtual-key names. The Tag keeps the WPF key name,
                // which readGuiGeneralIni converts back, while Text shows the localized label.
                string wpfKey = KeyHelper.GetWpfKeyNameFromVirtualKeyName(this.iniData["Hunting"]["toggle_hunting"]);

                myWindow.textBox_StereoOverlayKey.Tag = wpfKey;
                myWindow.textBox_StereoOverlayKey.Text = KeyHelper.GetLocalizedKeyFromWpfKey(wpfKey);

                string wpfKey2 = KeyHelper.GetWpfKeyNameFromVirtualKeyName(this.iniData["Hunting"]["reload_config"]);
                myWindow.textBox_ReloadIniKey.Tag = wpfKey2;
                myWindow.textBox_ReloadIniKey.Text = KeyHelper.GetLocalizedKeyFromWpfKey(wpfKey2);
            }

            //Upscaling
            myWindow.comboBox_EnableUpscaling.SelectedIndex = 0;
            // Upscaling is shown as on only when a Device section exists, the profile supports
            // upscaling, and an upscale run key or include was found. upscaling=1 selects index 0
            // and upscaling=2 selects index 1, while upscale_mode=0 or 1 is used directly as the
            // index. Other values leave the unchecked defaults set here.
            myWindow.comboBox_UpscalingMode.SelectedIndex = 0;
            myWindow.checkBox_EnableUpscaling.IsChecked = false;
            myWindow.checkBox_UpscalingMode.IsChecked = false;

            if (this.iniData["Device"] != null && myWindow.visionHelper.isUpscalingSuported(fixProfile))
            {
                int value = -1;
                if (CustomShader.EnableUpscale)
                {
                    if (int.TryParse(this.iniData["Device"]["upscaling"], out value))
                    {
                        if (value == 1 || value == 2)
                        {
                            myWindow.checkBox_EnableUpscaling.IsChecked = true;
                            myWindow.comboBox_EnableUpscaling.SelectedIndex = value - 1; //upscaling=1 or 2
                        }
                    }

                    int value2 = -1;
                    if (int.TryParse(this.iniData["Device"]["upscale_mode"], out value2))
                    {
                        if (value2 == 0 || value2 == 1)
                        {
                            myWindow.checkBox_UpscalingMode.IsChecked = true;
                            myWindow.comboBox_UpscalingMode.SelectedIndex = value2; //upscale_mode=1 or 0
                        }
                    }
                }
            }

            //Resolution
            myWindow.checkBox_OverrideScreenWidth.IsChecked = false;
            // These defaults are set before the Device check, so a file without a Device section
            // shows them. The next readGuiGeneralIni then writes the window state back into
            // iniData from these defaults.
            myWindow.checkBox_OverrideScreenHeight.IsChecked = false;
            myWindow.checkBox_OverrideRefreshRate.IsChecked = false;
            myWindow.comboBox_OverrideRefreshRate.Text = "60";
            myWindow.checkBox_FilterRefreshRate.IsChecked = false;
            myWindow.textBox_FilterRefreshRate.Text = "24,59,60";
            myWindow.checkBox_ForceFullscreen.IsChecked = false;
            myWindow.comboBox_ForceFullscreenMode.SelectedIndex = 0;


            // Each override checkbox is ticked exactly when its Device key exists. For example,
            // width=1920 ticks the width box and puts 1920 in its text.
            if (this.iniData["Device"] != null)
            {
                if (this.iniData["Device"]["width"] != null)
                {
                    myWindow.checkBox_OverrideScreenWidth.IsChecked = true;
                    myWindow.comboBox_OverrideScreenWidth.Text = this.iniData["Device"]["width"];
                }

                if (this.iniData["Device"]["height"] != null)
                {
                    myWindow.checkBox_OverrideScreenHeight.IsChecked = true;
                    myWindow.comboBox_OverrideScreenHeight.Text = this.iniData["Device"]["height"];
                }

                if (this.iniData["Device"]["refresh_rate"] != null)
                {
                    myWindow.checkBox_OverrideRefreshRate.IsChecked = true;
                    myWindow.comboBox_OverrideRefreshRate.Text = this.iniData["Device"]["refresh_rate"];
                }

                if (this.iniData["Device"]["filter_refresh_rate"] != null)
                {
                    myWindow.checkBox_FilterRefreshRate.IsChecked = true;
                    myWindow.textBox_FilterRefreshRate.Text = this.iniData["Device"]["filter_refresh_rate"];
                }

                // full_screen=1 or 2 maps to mode index 0 or 1; 0 or any other value keeps the
                // unchecked default.
                int value = -1;
                if (int.TryParse(this.iniData["Device"]["full_screen"], out value))
                {
                    if (value == 1 || value == 2)
                    {
                        myWindow.checkBox_ForceFullscreen.IsChecked = true;
                        myWindow.comboBox_ForceFullscreenMode.SelectedIndex = value - 1; //full_screen=1 or 2
                    }
                }

                // The force-on-key setting also needs profile support. When the key is missing or
                // unsupported, the checkbox is cleared and both Tag and Text get a fixed fallback
                // key string. Both key blocks run only when a Device section exists, so without
                // one these checkboxes keep their previous state.
                string wpfKey = KeyHelper.GetWpfKeyNameFromVirtualKeyName(this.iniData["Device"]["force_full_screen_on_key"]);
                if (!string.IsNullOrEmpty(wpfKey) && myWindow.visionHelper.isForceFullScreenOnKeyPressSupported(fixProfile))
                {
                    myWindow.checkBox_ForceFullscreenOnKeyPress.IsChecked = true;
                    myWindow.textBox_ForceFullscreenOnKeyPress.Tag = wpfKey;
                    myWindow.textBox_ForceFullscreenOnKeyPress.Text = KeyHelper.GetLocalizedKeyFromWpfKey(wpfKey);
                }
                else
                {
                    myWindow.checkBox_ForceFullscreenOnKeyPress.IsChecked = false;
                    myWindow.textBox_ForceFullscreenOnKeyPress.Tag = "no_modifiers VK_F7";
                    myWindow.textBox_ForceFullscreenOnKeyPress.Text = "no_modifiers VK_F7";
                }

                string wpfKey2 = KeyHelper.GetWpfKeyNameFromVirtualKeyName(this.iniData["Device"]["toggle_full_screen"]);
                if (!string.IsNullOrEmpty(wpfKey2))
                {
                    myWindow.checkBox_ToggleFullScreen.IsChecked = true;
                    myWindow.textBox_toggleFullScreen.Tag = wpfKey2;
                    myWindow.textBox_toggleFullScreen.Text = KeyHelper.GetLocalizedKeyFromWpfKey(wpfKey2);
                }
                else
                {
                    myWindow.checkBox_ToggleFullScreen.IsChecked = false;
                    myWindow.textBox_toggleFullScreen.Tag = "F7";
                    myWindow.textBox_toggleFullScreen.Text = "F7";
                }
            }

            
            //Software Mouse
            myWindow.checkBox_EnableSoftwareMouse.IsChecked = false;

            // Software mouse counts as on only when all four conditions hold, with hide_cursor
            // exactly the string 1. hide_cursor=1 alone, without a mouse run key or include,
            // leaves the box unchecked.
            if (this.iniData["Device"] != null && 
                CustomShader.EnableSoftwareMouse &&
                this.iniData["Device"]["hide_cursor"] == "1" && 
                myWindow.visionHelper.isSoftwareMouseCursorSupported(fixProfile))
            {
                myWindow.checkBox_EnableSoftwareMouse.IsChecked = true;
            }


            //Alternative driver Mode
            myWindow.checkBox_EnableAlternativeMode.IsChecked = false;
            myWindow.comboBox_StereoMode.SelectedIndex = 0;

            // Reads the stereo mode from x7 by default. For a wrapper at version 1.3.14 or later
            // that has the mode key, that key is read instead. Example: version 1.3.14 with mode=2
            // and a combo of more than two items selects index 2. The checkbox is ticked only if
            // the side-by-side shader was found and is supported; otherwise the index is still
            // shown with the box unchecked.
            if (this.iniData["Constants"] != null)
            {
                int value = -1;
                string keyname = "x7";

                if(!VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.14"))
                {
                    if(this.iniData["Constants"]["$\\ShaderFixes\\3dvision2sbs.ini\\mode"] != null)
                    {
                        keyname = "$\\ShaderFixes\\3dvision2sbs.ini\\mode";
                    }    
                }

                if (int.TryParse(this.iniData["Constants"][keyname], out value))
                {
                    if (CustomShader.Enable3DVision2SBS 
                        && value >= 0 
                        && value < myWindow.comboBox_StereoMode.Items.Count 
                        && myWindow.visionHelper.isSideBySideSupported(fixProfile))
                    {
                        myWindow.checkBox_EnableAlternativeMode.IsChecked = true;
                        myWindow.comboBox_StereoMode.SelectedIndex = value;
                    }
                    else if (value >= 0 && value < myWindow.comboBox_StereoMode.Items.Count)
                    {
                        myWindow.comboBox_StereoMode.SelectedIndex = value; //mode=0 or 1 or 2
                    }
                }
            }

            // The constant rows are rebuilt from definedConstantNames, so this must run after
            // getDefinedConstants. makeAndSetDefinedConstantGui stores each new text box on its
            // Const, replacing any earlier one.
            myWindow.StackPanel_DefinedConstants.Children.Clear();
            for (int index = 0; index < this.definedConstantNames.Count; ++index)
            {
                makeAndSetDefinedConstantGui(index);
            }

            printDefinedConstants();

        }

        /// <summary>
        /// Returns the index of the first combo item whose text contains hexString as a whole word,
        /// case-insensitive, or -1 for an empty input or no match. The word boundaries keep 0x4000
        /// from matching an item that starts with 0x40001, and Regex.Escape makes the input match
        /// literally.
        /// </summary>
        public int findHexNumberInCombobox(ComboBox comboBox, string hexString)
        {
            if (string.IsNullOrEmpty(hexString))
            {
                return -1;
            }

            for (int index = 0; index < comboBox.Items.Count; ++index)   //suche die flag im vorhandenen Eintrag
            {
                string hexInComboBox = Regex.Match(comboBox.Items[index].ToString(), @"\b" + Regex.Escape(hexString) + @"\b", RegexOptions.IgnoreCase).Value;
                if (!string.IsNullOrEmpty(hexInComboBox))
                {
                    Console.WriteLine("hex gefunden");
                    return index;
                }
            }
            return -1;
        }
        /// <summary>
        /// Puts every driver-profile control back to its unchecked default. setGuiDriverProfiles
        /// calls this when the ini has no Profile section.
        /// </summary>
        public void resetGuiDriverProfiles()
        {
            myWindow.checkBox_StereoProfile.IsChecked = false;
            myWindow.comboBox_StereoProfile.SelectedIndex = 1;
            myWindow.comboBox_StereoFlagsDX10.SelectedIndex = 1;
            myWindow.checkBox_StereoFlagsDX10.IsChecked = false;
            myWindow.textBox_StereoConvergence.Text = "";
            myWindow.checkBox_StereoConvergence.IsChecked = false;
            myWindow.comboBox_3DVisionRating.SelectedIndex = 0;
            myWindow.checkBox_3DVisionRating.IsChecked = false;
            myWindow.textBox_Comments.Text = "";
            myWindow.checkBox_Comments.IsChecked = false;
            myWindow.checkBox_StereoMemoEnabled.IsChecked = false;
            myWindow.comboBox_StereoMemoEnabled.SelectedIndex = 1;
            myWindow.textBox_2DDNotes.Text = "";
            myWindow.checkBox_2DDNotes.IsChecked = false;
            myWindow.comboBox_2DDHUDSettings.SelectedIndex = 1;
            myWindow.checkBox_2DDHUDSettings.IsChecked = false;
            myWindow.textBox_2DDConvergence.Text = "";
            myWindow.checkBox_2DDConvergence.IsChecked = false;
            myWindow.checkBox_Disable2DD.IsChecked = false;
            myWindow.comboBox_Disable2DD.SelectedIndex = 1;
        }

        /// <summary>
        /// Clears the list first, so a repeated call does not duplicate entries. Each entry links a
        /// readable setting name to the hex id that a Profile section may use as the key for the
        /// same setting.
        /// </summary>
        public void buildHexIdList()
        {
            driverItems.Clear();

            driverItems.Add(new DriverItem("StereoProfile", "0x701EB457"));
            driverItems.Add(new DriverItem("StereoFlagsDX10", "0x702442FC"));
            driverItems.Add(new DriverItem("StereoMemoEnabled", "0x707F4B45"));
            driverItems.Add(new DriverItem("Compat", "0x7051E5F5"));
            driverItems.Add(new DriverItem("Comments", "0x704D456E"));
            driverItems.Add(new DriverItem("StereoConvergence", "0x708DB8C5"));
            driverItems.Add(new DriverItem("2DDHUDSettings", "0x709ADADA"));
            driverItems.Add(new DriverItem("2DDConvergence", "0x709ADADB"));
            driverItems.Add(new DriverItem("2DD_Notes", "0x709ADADC"));
            driverItems.Add(new DriverItem("Disable2DD", "0x709ADADD"));
        }

        /// <summary>
        /// Linear search by exact, case-sensitive name; returns null for a name not in the table.
        /// </summary>
        public string getDriverSettingIdBySettingName(string driverItemName)
        {
            for (int index = 0; index < driverItems.Count; ++index)
            {
                if (driverItems[index].settingName == driverItemName)
                {
                    return driverItems[index].hexId;
                }
            }
            return null;
        }


        /// <summary>
        /// Picks the key under which a driver setting is stored. It returns the readable name if
        /// that key has a non-empty value, else the hex id if that key has one, else the readable
        /// name. For example, a Profile section that has only 0x709ADADA returns the hex id for
        /// 2DDHUDSettings, so reads and writes hit the existing line. With neither key present, a
        /// newly written key gets the readable name.
        /// </summary>
        public string getDriverSettingNameOrHexIdInIniData(string driverSettingName)
        {
            if(this.iniData["Profile"] != null)
            {
                if (!string.IsNullOrEmpty(this.iniData["Profile"][driverSettingName]))
                {
                    return driverSettingName;
                }

                string hexId = getDriverSettingIdBySettingName(driverSettingName);
                if(!string.IsNullOrEmpty(hexId) && !string.IsNullOrEmpty(this.iniData["Profile"][hexId]))
                {
                    return hexId;
                }
            }
            return driverSettingName;      
        }

        /// <summary>
        /// Pushes each Profile setting into its checkbox and control, resolving each key name
        /// first. Integer settings are applied only when the value fits inside the combo's item
        /// range. A parsed value beyond the last item changes nothing and leaves the controls as
        /// they were.
        /// </summary>
        public void setGuiDriverProfiles()
        {
            if (this.iniData["Profile"] != null)
            {
                Console.WriteLine("Profile section existiert");

                string key = getDriverSettingNameOrHexIdInIniData("StereoProfile");
                // A StereoProfile value that does not parse, including a missing key, resets the
                // controls to unchecked with index 1.
                int value = -1;
                if (int.TryParse(this.iniData["Profile"][key], out value))
                {
                    if (value >= 0 && value < this.myWindow.comboBox_StereoProfile.Items.Count)
                    {
                        this.myWindow.checkBox_StereoProfile.IsChecked = true;
                        this.myWindow.comboBox_StereoProfile.SelectedIndex = value;
                    }
                }
                else
                {
                    this.myWindow.checkBox_StereoProfile.IsChecked = false;
                    this.myWindow.comboBox_StereoProfile.SelectedIndex = 1;
                }


                string key2 = getDriverSettingNameOrHexIdInIniData("StereoFlagsDX10");
                string value2 = this.iniData["Profile"][key2];
                if (!string.IsNullOrEmpty(value2))
                {
                    // A flag value found among the combo items is selected. Any other non-empty
                    // value is typed into the combo's text so it is kept, and the box is still
                    // ticked.
                    int comboBoxIndex = findHexNumberInCombobox(myWindow.comboBox_StereoFlagsDX10, value2);
                    if (comboBoxIndex >= 0 && comboBoxIndex < myWindow.comboBox_StereoFlagsDX10.Items.Count)
                    {
                        myWindow.comboBox_StereoFlagsDX10.SelectedIndex = comboBoxIndex;
                        myWindow.checkBox_StereoFlagsDX10.IsChecked = true;
                    }
                    else
                    {
                        myWindow.comboBox_StereoFlagsDX10.Text = value2;
                        myWindow.checkBox_StereoFlagsDX10.IsChecked = true;
                    }
                }
                else
                {
                    myWindow.comboBox_StereoFlagsDX10.SelectedIndex = 1;
                    myWindow.checkBox_StereoFlagsDX10.IsChecked = false;
                }

                string key3 = getDriverSettingNameOrHexIdInIniData("StereoConvergence");
                string value3 = this.iniData["Profile"][key3];
                if (!string.IsNullOrEmpty(value3))
                {
                    myWindow.textBox_StereoConvergence.Text = value3;
                    myWindow.checkBox_StereoConvergence.IsChecked = true;
                }
                else
                {
                    myWindow.textBox_StereoConvergence.Text = "";
                    myWindow.checkBox_StereoConvergence.IsChecked = false;
                }


                string key4 = getDriverSettingNameOrHexIdInIniData("Compat");
                string value4 = this.iniData["Profile"][key4];
                if (!string.IsNullOrEmpty(value4))
                {
                    // Compat is stored in quotes, so the quotes are stripped before parsing: a
                    // quoted 3 becomes 3 and selects rating index 3 if the combo has that many
                    // items. Any failure resets the rating to index 0, unchecked.
                    value4 = Regex.Replace(value4, "\"", "");
                    Console.WriteLine("Compat: " + value4);
                    int value_ = -1;
                    if (int.TryParse(value4, out value_))
                    {
                        if (value_ >= 0 && value_ < myWindow.comboBox_3DVisionRating.Items.Count)
                        {
                            myWindow.comboBox_3DVisionRating.SelectedIndex = value_;
                            myWindow.checkBox_3DVisionRating.IsChecked = true;
                        }
                        else
                        {
                            myWindow.comboBox_3DVisionRating.SelectedIndex = 0;
                            myWindow.checkBox_3DVisionRating.IsChecked = false;
                        }
                    }
                    else
                    {
                        myWindow.comboBox_3DVisionRating.SelectedIndex = 0;
                        myWindow.checkBox_3DVisionRating.IsChecked = false;
                    }
                }
                else
                {
                    myWindow.comboBox_3DVisionRating.SelectedIndex = 0;
                    myWindow.checkBox_3DVisionRating.IsChecked = false;
                }

                string key5 = getDriverSettingNameOrHexIdInIniData("Comments");
                string value5 = this.iniData["Profile"][key5];
                if (!string.IsNullOrEmpty(value5))
                {
                    myWindow.textBox_Comments.Text = value5;
                    myWindow.checkBox_Comments.IsChecked = true;
                }
                else
                {
                    myWindow.textBox_Comments.Text = "";
                    myWindow.checkBox_Comments.IsChecked = false;
                }


                // StereoMemoEnabled and Disable2DD follow the StereoProfile pattern. An unparsable
                // or missing value resets to unchecked index 1, and a value beyond the last item
                // changes nothing.
                string key6 = getDriverSettingNameOrHexIdInIniData("StereoMemoEnabled");
                int value6 = -1;
                if (int.TryParse(this.iniData["Profile"][key6], out value6))
                {
                    if (value6 >= 0 && value6 < myWindow.comboBox_StereoMemoEnabled.Items.Count)
                    {
                        myWindow.checkBox_StereoMemoEnabled.IsChecked = true;
                        myWindow.comboBox_StereoMemoEnabled.SelectedIndex = value6; //0 or 1
                    }
                }
                else
                {
                    myWindow.checkBox_StereoMemoEnabled.IsChecked = false;
                    myWindow.comboBox_StereoMemoEnabled.SelectedIndex = 1;
                }

                string key7 = getDriverSettingNameOrHexIdInIniData("2DD_Notes");
                string value7 = this.iniData["Profile"][key7];
                if (!string.IsNullOrEmpty(value7))
                {
                    myWindow.textBox_2DDNotes.Text = value7;
                    myWindow.checkBox_2DDNotes.IsChecked = true;
                }
                else
                {
                    myWindow.textBox_2DDNotes.Text = "";
                    myWindow.checkBox_2DDNotes.IsChecked = false;
                }


                string key8 = getDriverSettingNameOrHexIdInIniData("2DDHUDSettings");
                string value8 = this.iniData["Profile"][key8];
                if (!string.IsNullOrEmpty(value8))
                {
                    int comboBoxIndex = findHexNumberInCombobox(myWindow.comboBox_2DDHUDSettings, value8);
                    if (comboBoxIndex >= 0 && comboBoxIndex < myWindow.comboBox_2DDHUDSettings.Items.Count)
                    {
                        myWindow.comboBox_2DDHUDSettings.SelectedIndex = comboBoxIndex;
                        myWindow.checkBox_2DDHUDSettings.IsChecked = true;

                    }
                    else
                    {
                        myWindow.comboBox_2DDHUDSettings.Text = value8;
                        myWindow.checkBox_2DDHUDSettings.IsChecked = true;
                    }
                }
                else
                {
                    // An empty 2DDHUDSettings selects index 2 here, while resetGuiDriverProfiles
                    // uses index 1 for the same combo.
                    myWindow.comboBox_2DDHUDSettings.SelectedIndex = 2;
                    myWindow.checkBox_2DDHUDSettings.IsChecked = false;
                }


                string key9 = getDriverSettingNameOrHexIdInIniData("2DDConvergence");
                string value9 = this.iniData["Profile"][key9];
                if (!string.IsNullOrEmpty(value9))
                {
                    Console.WriteLine("Setze Convergence!");
                    myWindow.textBox_2DDConvergence.Text = value9;
                    myWindow.checkBox_2DDConvergence.IsChecked = true;
                }
                else
                {
                    myWindow.textBox_2DDConvergence.Text = "";
                    myWindow.checkBox_2DDConvergence.IsChecked = false;
                }


                string key10 = getDriverSettingNameOrHexIdInIniData("Disable2DD");
                int value10 = -1;
                if (int.TryParse(this.iniData["Profile"][key10], out value10))
                {
                    if (value10 >= 0 && value10 < myWindow.comboBox_Disable2DD.Items.Count)
                    {
                        myWindow.checkBox_Disable2DD.IsChecked = true;
                        myWindow.comboBox_Disable2DD.SelectedIndex = value10; //0 or 1
                    }
                }
                else
                {
                    myWindow.checkBox_Disable2DD.IsChecked = false;
                    myWindow.comboBox_Disable2DD.SelectedIndex = 1;
                }
            }
            else
            {
                resetGuiDriverProfiles();
            }
        }


        /// <summary>
        /// Builds one labelled text box for the constant at constantIndex and appends it to the
        /// constants panel. The text box is saved on the Const, where readGuiGeneralIni reads it
        /// back; a later call for the same index replaces that reference.
        /// </summary>
        public void makeAndSetDefinedConstantGui(int constantIndex)
        {

            Grid grid = new Grid();
            grid.Style = (Style)myWindow.FindResource("GridFixConfig");

            Label label = new Label();
            label.Content = (string)myWindow.FindResource("Constant") + " " + this.definedConstantNames[constantIndex].keyName + ": ";
            label.Style = (Style)myWindow.FindResource("LabelFormular");

            TextBox textboxConstant = new TextBox();
            textboxConstant.Style = (Style)myWindow.FindResource("EditBox");
            textboxConstant.Width = 125;
            textboxConstant.HorizontalAlignment = HorizontalAlignment.Right;
            textboxConstant.SetResourceReference(FrameworkElement.ToolTipProperty, "DefaultConstToolTip");

            float value = -999;
            // always use decimalpoint instead of comma
            if (float.TryParse(definedConstantNames[constantIndex].keyValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                // Printed with up to ten decimals and no trailing zeros, so 1.50 shows as 1.5 and
                // 2.0 as 2. A value that does not parse leaves the box empty. Because
                // NumberStyles.Any allows group separators in the invariant culture, a stored 1,5
                // parses as 15; this is why the write-back path turns commas into dots before
                // parsing.
                textboxConstant.Text = value.ToString("0.##########", System.Globalization.CultureInfo.InvariantCulture);
            }

            textboxConstant.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(textBox_KeyDown));
            definedConstantNames[constantIndex].textBoxConstant = textboxConstant;

            grid.Children.Add(label);
            grid.Children.Add(textboxConstant);


            myWindow.StackPanel_DefinedConstants.Children.Add(grid);
        }

        /// <summary>
        /// Rebuilds the hotkey tab for one hotkey. The preset panel is emptied, the hotkey's own
        /// fields are set, and each preset's controls are created and then filled. makePresetGui
        /// must come first because it stores the controls that setPresetGuiData writes into. Does
        /// nothing when there are no hotkeys.
        /// </summary>
        public void createAndSetHotkeyGui(int hotkeyIndex)
        {
            if (hotkeys.Count > 0)
            {
                myWindow.WrapPanel_Presets.Children.Clear();

                setHotkeyGuiData(hotkeyIndex);

                for (int presetIndex = 0; presetIndex < this.hotkeys[hotkeyIndex].presets.Count; presetIndex++)
                {
                    makePresetGui(hotkeyIndex, presetIndex);
                    setPresetGuiData(hotkeyIndex, presetIndex);
                }

                // A hold or toggle hotkey with at least one preset hides the New Preset button,
                // which keeps such keys to a single preset; a cycle key keeps the button visible.
                // The comparison is exact and case-sensitive, so a type written Hold in the ini
                // leaves the button visible.
                if (this.hotkeys[hotkeyIndex].keyType == "hold" || this.hotkeys[hotkeyIndex].keyType == "toggle")
                {
                    if (this.hotkeys[hotkeyIndex].presets.Count >= 1)
                    {
                        myWindow.button_NewPreset.Visibility = Visibility.Hidden;
                        return;
                    }
                }

                myWindow.button_NewPreset.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Case-insensitive search of the controller button combo by each item's ToString; returns
        /// -1 for a null key or no match.
        /// </summary>
        public int findKeyinXboxButtonsList(string key)
        {
            if (key == null)
            {
                return -1;
            }

            for (int index = 0; index < myWindow.comboBox_XboxButtons.Items.Count; ++index)
            {
                if (string.Equals(myWindow.comboBox_XboxButtons.Items[index].ToString(), key, StringComparison.OrdinalIgnoreCase))
                {
                    return index;
                }
            }

            return -1;
        }

        /// <summary>
        /// Copies one hotkey's name, key, type, timings and transition types into the window. The
        /// key is first looked up among the controller button names. A match switches the input
        /// type to the controller list; otherwise the key is converted to a WPF key for the text
        /// box.
        /// </summary>
        protected override void setHotkeyGuiData(int hotkeyIndex)
        {
            myWindow.textBox_HotkeySectionName.Text = this.hotkeys[hotkeyIndex].name;
            // The lookup compares Name to the stored key case-sensitively, so a key written in
            // lower case is treated as a keyboard key.
            XboxButton xboxButton =xboxButtons.Find((XboxButton x) => {
                return x.Name == this.hotkeys[hotkeyIndex].key;
            });
            if (xboxButton != null)
            {
                myWindow.comboBox_XboxButtons.SelectedItem = xboxButton;
                myWindow.comboBox_InputType.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));
                myWindow.comboBox_InputType.SelectedIndex = 1;
                myWindow.comboBox_InputType.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));
                myWindow.textBox_Key.Text = "";
                myWindow.comboBox_XboxButtons.Visibility = Visibility.Visible;
                myWindow.textBox_Key.Visibility = Visibility.Hidden;
                myWindow.textBox_Key.Tag = "";
                myWindow.textBox_Key.Text = "";
            }
            else
            {
                string wpfKey = KeyHelper.GetWpfKeyNameFromVirtualKeyName(this.hotkeys[hotkeyIndex].key);
                     
                myWindow.textBox_Key.Tag = wpfKey;
                myWindow.textBox_Key.Text = KeyHelper.GetLocalizedKeyFromWpfKey(wpfKey);
                myWindow.comboBox_InputType.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));
                myWindow.comboBox_InputType.SelectedIndex = 0;
                myWindow.comboBox_InputType.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));
                myWindow.comboBox_XboxButtons.Visibility = Visibility.Hidden;
                myWindow.textBox_Key.Visibility = Visibility.Visible;
            }

            // cycle|toggle is tested first, unanchored and case-insensitive, so Cycle selects
            // cycle, and toggle also shows the release transition row. hold shows the release
            // delay and release transition rows as well. A type matching none of them, such as
            // activate, leaves the combo and rows as they were; only a missing type selects index
            // 0.
            if (this.hotkeys[hotkeyIndex].keyType != null)
            {
                if (Regex.Match(this.hotkeys[hotkeyIndex].keyType, "cycle|toggle", RegexOptions.IgnoreCase).Success)
                {
                    myWindow.comboBox_KeyType.SelectedValue = this.hotkeys[hotkeyIndex].keyType.ToLower();
                    myWindow.Grid_Delay.Visibility = Visibility.Visible;
                    myWindow.Grid_Release_Delay.Visibility = Visibility.Hidden;
                    if (this.hotkeys[hotkeyIndex].keyType.Equals("toggle", StringComparison.OrdinalIgnoreCase))
                    {
                        myWindow.Grid_Release_Transition.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        myWindow.Grid_Release_Transition.Visibility = Visibility.Hidden;
                    }
                }
                else if (Regex.Match(this.hotkeys[hotkeyIndex].keyType, "hold", RegexOptions.IgnoreCase).Success)
                {
                    myWindow.comboBox_KeyType.SelectedValue = this.hotkeys[hotkeyIndex].keyType.ToLower();
                    myWindow.Grid_Delay.Visibility = Visibility.Visible;
                    myWindow.Grid_Release_Delay.Visibility = Visibility.Visible;
                    myWindow.Grid_Release_Transition.Visibility = Visibility.Visible;
                }
            }
            else
            {
                myWindow.comboBox_KeyType.SelectedIndex = 0;
            }

            // -1 from readKeySection or makeNewHotkeyData means off. The box is unchecked and the
            // slider parked at 0, so ticking the box without moving the slider writes 0.
            if (this.hotkeys[hotkeyIndex].delay == -1)
            {
                myWindow.checkBox_Delay.IsChecked = false;
                myWindow.slider_Delay.Value = 0;
            }
            else
            {
                myWindow.checkBox_Delay.IsChecked = true;
                myWindow.slider_Delay.Value = this.hotkeys[hotkeyIndex].delay;
            }

            if (this.hotkeys[hotkeyIndex].releaseDelay == -1)
            {
                myWindow.checkBox_Release_Delay.IsChecked = false;
                myWindow.slider_Release_Delay.Value = 0;
            }
            else
            {
                myWindow.checkBox_Release_Delay.IsChecked = true;
                myWindow.slider_Release_Delay.Value = this.hotkeys[hotkeyIndex].releaseDelay;
            }

            if (this.hotkeys[hotkeyIndex].transition == -1)
            {
                myWindow.checkBox_Transition.IsChecked = false;
                myWindow.slider_Transition.Value = 0;
            }
            else
            {
                myWindow.checkBox_Transition.IsChecked = true;
                myWindow.slider_Transition.Value = this.hotkeys[hotkeyIndex].transition;
            }

            if (this.hotkeys[hotkeyIndex].releaseTransition == -1)
            {
                myWindow.checkBox_Release_Transition.IsChecked = false;
                myWindow.slider_Release_Transition.Value = 0;
            }
            else
            {
                myWindow.checkBox_Release_Transition.IsChecked = true;
                myWindow.slider_Release_Transition.Value = this.hotkeys[hotkeyIndex].releaseTransition;
            }

            // Transition types other than cosine or linear leave the combo unchanged; only a
            // missing value selects the first item. The release transition type below works the
            // same way.
            if (this.hotkeys[hotkeyIndex].transitionType != null)
            {
                if (Regex.Match(this.hotkeys[hotkeyIndex].transitionType, "cosine|linear", RegexOptions.IgnoreCase).Success)
                {
                    myWindow.comboBox_TransitionType.SelectedValue = this.hotkeys[hotkeyIndex].transitionType;
                }
            }
            else
            {
                myWindow.comboBox_TransitionType.SelectedIndex = 0;
            }

            if (this.hotkeys[hotkeyIndex].releaseTransitionType != null)
            {
                if (Regex.Match(this.hotkeys[hotkeyIndex].releaseTransitionType, "cosine|linear", RegexOptions.IgnoreCase).Success)
                {
                    myWindow.comboBox_Release_Transition_Type.SelectedValue = this.hotkeys[hotkeyIndex].releaseTransitionType;
                }
            }
            else
            {
                myWindow.comboBox_Release_Transition_Type.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Creates the controls of one preset and stores references to the checkboxes, slider and
        /// text boxes on the PresetSection. setPresetGuiData fills them from there and
        /// readGuiHotkeys reads them back. The remove button's Name is the preset name, such as
        /// Preset2, which removePreset_Click uses to find the preset.
        /// </summary>
        protected override void makePresetGui(int hotkeyIndex, int presetIndex)
        {
            Grid presetGrid = new Grid();
            presetGrid.Margin = new Thickness(0.0, 15.0, 15.0, 0.0);

            GroupBox groupBox = new GroupBox();
            groupBox.Header = "Preset: " + this.hotkeys[hotkeyIndex].presets[presetIndex].number;
            groupBox.Style = (Style)myWindow.FindResource("GroupBoxStyle1");

            Button button = new Button();
            button.Name = this.hotkeys[hotkeyIndex].presets[presetIndex].name;
            button.Margin = new Thickness(0.0, 0.0, 15.0, 0.0);
            button.HorizontalAlignment = HorizontalAlignment.Right;
            button.Style = (Style)myWindow.FindResource("DeleteIcon");
            button.SetResourceReference(ContentControl.ContentProperty, "Remove");
            button.SetResourceReference(FrameworkElement.ToolTipProperty, "RemovePresetToolTip");

            button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.removePreset_Click));


            StackPanel stackPanel = new StackPanel();
            this.hotkeys[hotkeyIndex].presets[presetIndex].stackPanel = stackPanel;


            Grid separationGrid = new Grid();
            separationGrid.Style = (Style)myWindow.FindResource("GridFixConfig");

            CheckBox checkboxSeparation = new CheckBox();
            checkboxSeparation.Style = (Style)myWindow.FindResource("CheckBoxStyle1");
            checkboxSeparation.SetResourceReference(ContentControl.ContentProperty, "StereoSeparation");
            checkboxSeparation.SetResourceReference(FrameworkElement.ToolTipProperty, "chkStereoSeparationToolTip");

            this.hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation = checkboxSeparation;
            Slider slider = new Slider();
            slider.Style = (Style)myWindow.FindResource("SliderStyle1");
            slider.Width = 117.0;
            slider.Margin = new Thickness(180.0, 0.0, 0.0, 0.0);
            slider.HorizontalAlignment = HorizontalAlignment.Left;
            slider.SetResourceReference(FrameworkElement.ToolTipProperty, "sliderStereoSeparationToolTip");

            this.hotkeys[hotkeyIndex].presets[presetIndex].sliderSeparation = slider;
            TextBox textBoxSeparation = new TextBox();
            textBoxSeparation.Width = 30.0;
            textBoxSeparation.Margin = new Thickness(300.0, 0.0, 0.0, 0.0);
            textBoxSeparation.HorizontalAlignment = HorizontalAlignment.Left;
            textBoxSeparation.Style = (Style)myWindow.FindResource("EditBox");
            textBoxSeparation.SetResourceReference(FrameworkElement.ToolTipProperty, "sliderStereoSeparationToolTip");

            textBoxSeparation.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(this.textBox_KeyDown));

            // The separation text box is bound to the slider's Value. Both the slider and the text
            // box are enabled only while the separation checkbox is ticked.
            Binding separationTextBinding = new Binding("Value");
            separationTextBinding.Source = slider;
            textBoxSeparation.SetBinding(TextBox.TextProperty, separationTextBinding);
            Binding sliderEnabledBinding = new Binding("IsChecked");
            sliderEnabledBinding.Source = checkboxSeparation;
            slider.SetBinding(UIElement.IsEnabledProperty, sliderEnabledBinding);
            Binding separationTextBoxEnabledBinding = new Binding("IsChecked");
            separationTextBoxEnabledBinding.Source = checkboxSeparation;
            textBoxSeparation.SetBinding(UIElement.IsEnabledProperty, separationTextBoxEnabledBinding);


            Grid convergenceGrid = new Grid();
            convergenceGrid.Style = (Style)myWindow.FindResource("GridFixConfig");

            CheckBox checkboxConvergence = new CheckBox();
            checkboxConvergence.Style = (Style)myWindow.FindResource("CheckBoxStyle1");
            checkboxConvergence.SetResourceReference(ContentControl.ContentProperty, "Convergence");
            checkboxConvergence.SetResourceReference(FrameworkElement.ToolTipProperty, "chkConvergenceToolTip");

            this.hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence = checkboxConvergence;
            TextBox textBoxConvergence = new TextBox();
            textBoxConvergence.Style = (Style)myWindow.FindResource("EditBox");
            textBoxConvergence.Width = 150.0;
            textBoxConvergence.Margin = new Thickness(180.0, 0.0, 0.0, 0.0);
            textBoxConvergence.HorizontalAlignment = HorizontalAlignment.Left;
            textBoxConvergence.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(this.textBox_KeyDown));
            textBoxConvergence.SetResourceReference(FrameworkElement.ToolTipProperty, "tbConvergenceToolTip");

            this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxConvergence = textBoxConvergence;
            Binding convergenceEnabledBinding = new Binding("IsChecked");
            convergenceEnabledBinding.Source = checkboxConvergence;
            textBoxConvergence.SetBinding(UIElement.IsEnabledProperty, convergenceEnabledBinding);

       
            List<Grid> list = new List<Grid>();

            // The three per-row lists are cleared so that row i lines up with constants[i] when
            // setPresetGuiData fills them.
            this.hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts.Clear();
            this.hotkeys[hotkeyIndex].presets[presetIndex].comboBoxShaderConsts.Clear();
            this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts.Clear();
            // The add-constant button goes only on the last row, and the do-while always builds at
            // least one row. With three constants, lastConstIndex is 2 and rows 0 to 2 are built
            // with the button on row 2. With none, lastConstIndex stays 0 and a single empty row
            // with the button is built.
            int lastConstIndex = this.hotkeys[hotkeyIndex].presets[presetIndex].constants.Count;

            if (this.hotkeys[hotkeyIndex].presets[presetIndex].constants.Count > 0)
            {
                --lastConstIndex;
            }

            int index = 0;
            do
            {
                if (index == lastConstIndex)
                {                  
                    list.Add(makeGuiShaderConst(hotkeyIndex, presetIndex, true));
                }
                else
                {
                    list.Add(makeGuiShaderConst(hotkeyIndex, presetIndex, false));
                }
                ++index;
            }
            while (index < this.hotkeys[hotkeyIndex].presets[presetIndex].constants.Count);

            // The controls are assembled only after all are created. The preset's grid goes last
            // into WrapPanel_Presets, so the panel order matches the order of presets, which
            // removePreset relies on when it removes by index.
            presetGrid.Children.Add(groupBox);
            presetGrid.Children.Add(button);
            groupBox.Content = stackPanel;
            stackPanel.Children.Add(separationGrid);
            separationGrid.Children.Add(checkboxSeparation);
            separationGrid.Children.Add(slider);
            separationGrid.Children.Add(textBoxSeparation);
            stackPanel.Children.Add(convergenceGrid);
            convergenceGrid.Children.Add(checkboxConvergence);
            convergenceGrid.Children.Add(textBoxConvergence);
            foreach (Grid element in list)
            {
                stackPanel.Children.Add(element);
            }
            myWindow.WrapPanel_Presets.Children.Add(presetGrid);
        }


        /// <summary>
        /// Builds one constant row: a checkbox, a combo of all defined constant names, and a value
        /// text box. The combo and text box are enabled only while the checkbox is ticked. The
        /// three controls are appended to the preset's lists in the same call, so they share an
        /// index. The row starts unchecked; setPresetGuiData ticks it when it fills a stored
        /// constant.
        /// </summary>
        public override Grid makeGuiShaderConst(int hotkeyIndex, int presetIndex, bool makeConstButton)
        {
            Grid grid = new Grid();
            grid.Style = (Style)myWindow.FindResource("GridFixConfig");

            CheckBox checkbox = new CheckBox();
            checkbox.Style = (Style)myWindow.FindResource("CheckBoxStyle1");
            checkbox.SetResourceReference(FrameworkElement.ToolTipProperty, "chkShaderConstToolTip");
            this.hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts.Add(checkbox);

            ComboBox comboBox = new ComboBox();
            comboBox.Style = (Style)myWindow.FindResource("ComboBoxStyle1");
            comboBox.ItemContainerStyle = (Style)myWindow.FindResource("ComboBoxItemStyle1");
            comboBox.Margin = new Thickness(20.0, 0.0, 0.0, 0.0);
            comboBox.Width = 120.0;
            comboBox.SetResourceReference(FrameworkElement.ToolTipProperty, "chbShaderConstToolTip");

            comboBox.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(shaderConst_SelectionChanged));
            this.hotkeys[hotkeyIndex].presets[presetIndex].comboBoxShaderConsts.Add(comboBox);

            Button button = new Button();
            // The button carries the preset name in Tag for addNewConst_Click. It is created for
            // every row but attached to the grid only when makeConstButton is true.
            button.Tag = this.hotkeys[hotkeyIndex].presets[presetIndex].name;
            button.HorizontalAlignment = HorizontalAlignment.Right;
            button.Style = (Style)myWindow.FindResource("ButtonAddPreset");
            button.SetResourceReference(ContentControl.ContentProperty, "NewConstant");
            button.SetResourceReference(FrameworkElement.ToolTipProperty, "NewConstantToolTip");

            button.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(this.addNewConst_Click));

         

            foreach (Const definedConstantName in this.definedConstantNames)
            {
                comboBox.Items.Add(definedConstantName.keyName);
            }

            TextBox textBox = new TextBox();
            textBox.Style = (Style)myWindow.FindResource("EditBox");
            textBox.Width = 150.0;
            textBox.Margin = new Thickness(180.0, 0.0, 0.0, 0.0);
            textBox.HorizontalAlignment = HorizontalAlignment.Left;
            textBox.SetResourceReference(FrameworkElement.ToolTipProperty, "tbShaderConstToolTip");

            textBox.AddHandler(UIElement.KeyDownEvent, new KeyEventHandler(this.textBox_KeyDown));
            this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts.Add(textBox);

            Binding comboBoxEnabledBinding = new Binding("IsChecked");
            comboBoxEnabledBinding.Source = checkbox;
            comboBox.SetBinding(UIElement.IsEnabledProperty, comboBoxEnabledBinding);
            Binding textBoxEnabledBinding = new Binding("IsChecked");
            textBoxEnabledBinding.Source = checkbox;
            textBox.SetBinding(UIElement.IsEnabledProperty, textBoxEnabledBinding);
            checkbox.IsChecked = false;

            grid.Children.Add(checkbox);
            grid.Children.Add(comboBox);
            grid.Children.Add(textBox);

            if (makeConstButton)
            {
                grid.Children.Add(button);
            }

            return grid;
        }

        /// <summary>
        /// Fills one preset's controls from its string values. Separation is parsed with the
        /// invariant culture and cut to an int, so 37.9 sets the slider to 37; convergence is
        /// re-printed with up to ten decimals. A value that does not parse, including null for a
        /// preset past the end of a list, leaves its checkbox cleared.
        /// </summary>
        protected override void setPresetGuiData(int hotkeyIndex, int presetIndex)
        {
            float value = -1f;
            // handle setting comma in checkBoxSeparation
            if (float.TryParse(this.hotkeys[hotkeyIndex].presets[presetIndex].separation, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                this.hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation.IsChecked = true;
                this.hotkeys[hotkeyIndex].presets[presetIndex].sliderSeparation.Value = (int)value;
            }
            else
            {
                this.hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation.IsChecked = false;
            }

            if (float.TryParse(this.hotkeys[hotkeyIndex].presets[presetIndex].convergence, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
            {
                this.hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence.IsChecked = true;            
                this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxConvergence.Text = value.ToString("0.##########", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                this.hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence.IsChecked = false;
            }

            // Constants fill the rows in order, and each combo selects by name because its items
            // are the plain name strings. An unparsable value leaves the text box empty, but the
            // row is still ticked. The loop needs makePresetGui to have built at least as many
            // rows as there are constants.
            for (int constIndex = 0; constIndex < this.hotkeys[hotkeyIndex].presets[presetIndex].constants.Count; ++constIndex)
            {
                this.hotkeys[hotkeyIndex].presets[presetIndex].comboBoxShaderConsts[constIndex].SelectedValue = this.hotkeys[hotkeyIndex].presets[presetIndex].constants[constIndex].keyName;
                value = -999f;

                if (float.TryParse(this.hotkeys[hotkeyIndex].presets[presetIndex].constants[constIndex].keyValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out value))
                {
                    this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts[constIndex].Text = value.ToString("0.##########", System.Globalization.CultureInfo.InvariantCulture);
                }

                this.hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts[constIndex].IsChecked = true;
            }
        }


        /// <summary>
        /// Lists one entry per hotkey in the same order as hotkeys, so the combo index and the
        /// hotkey index stay interchangeable. A key with no WPF equivalent shows Not assigned. The
        /// selection handler is detached while refilling, so selecting the first entry does not run
        /// it.
        /// </summary>
        public override void fillComboBoxHotkeys()
        {
            myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
            myWindow.comboBox_Hotkeys.Items.Clear();

            foreach (KeySection hotkey in this.hotkeys)
            {
                string wpfKeyName = KeyHelper.GetWpfKeyNameFromVirtualKeyName(hotkey.key);

                string localizedKeyName = KeyHelper.GetLocalizedKeyFromWpfKey(wpfKeyName);

                ComboBoxItem newItem = new ComboBoxItem();
                if (string.IsNullOrEmpty(wpfKeyName))
                {
                    newItem.Content = "Not assigned";
                }
                else
                {
                    newItem.Content = localizedKeyName;
                }
                
                myWindow.comboBox_Hotkeys.Items.Add(newItem);
            }
            if (myWindow.comboBox_Hotkeys.Items.Count > 0)
            {
                myWindow.comboBox_Hotkeys.SelectedIndex = 0;
            }
            else
            {
                myWindow.comboBox_Hotkeys.SelectedIndex = -1;
            }
            myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
        }

        /// <summary>
        /// Writes the hotkey at hotkeyIndex from the window back into its ini section, then renames
        /// the section if the name box changed. Does nothing when there are no hotkeys. A timing
        /// key is written only when its checkbox is ticked and its row is visible, so a release
        /// delay hidden for a cycle key is dropped from the section.
        /// </summary>
        public void readGuiHotkeys(int hotkeyIndex, bool readTheIniObject)
        {
            if (hotkeys.Count > 0)
            {
                //HotkeyMangementPage
                string sectionName = this.hotkeys[hotkeyIndex].name;

                // The type is always written from the combo's current value, which needs a
                // selected item.
                modifyIniKey(sectionName, "type", this.myWindow.comboBox_KeyType.SelectedValue.ToString(), true);
                
                if (this.myWindow.comboBox_InputType.SelectedIndex == 0)
                {
                    string wpfKey = Convert.ToString(myWindow.textBox_Key.Tag);
                    if (wpfKey != "")
                    {
                        modifyIniKey(sectionName, "Key", KeyHelper.GetVirtualKeyNameFromWpfKeyName(wpfKey), true);
                    }
                    else
                    {
                        modifyIniKey(sectionName, "Key", "", true);
                    }
                } else {
                    // Controller mode writes the button name through the same key-name conversion
                    // used for keyboard keys. The controller combo must have a selected item here.
                    string xboxButton = ((XboxButton)this.myWindow.comboBox_XboxButtons.SelectedItem).Name;
                    modifyIniKey(sectionName, "Key", KeyHelper.GetVirtualKeyNameFromWpfKeyName(xboxButton), true);
                }
               

                if (this.myWindow.checkBox_Delay.IsChecked == true &&
                    this.myWindow.Grid_Delay.Visibility == Visibility.Visible)
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "delay", this.myWindow.slider_Delay.Value.ToString(), true);
                }
                else
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "delay", null, false);
                }

                if (this.myWindow.checkBox_Release_Delay.IsChecked == true &&
                    this.myWindow.Grid_Release_Delay.Visibility == Visibility.Visible)
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "release_delay", this.myWindow.slider_Release_Delay.Value.ToString(), true);
                }
                else
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "release_delay", null, false);
                }

                if (this.myWindow.checkBox_Transition.IsChecked == true &&
                    this.myWindow.Grid_Transition.Visibility == Visibility.Visible)
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "transition", this.myWindow.slider_Transition.Value.ToString(), true);
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "transition_type", this.myWindow.comboBox_TransitionType.SelectedValue.ToString(), true);
                }
                else
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "transition", null, false);
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "transition_type", null, false);
                }

                if (this.myWindow.checkBox_Release_Transition.IsChecked == true &&
                    this.myWindow.Grid_Release_Transition.Visibility == Visibility.Visible)
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "release_transition", this.myWindow.slider_Release_Transition.Value.ToString(), true);
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "release_transition_type", this.myWindow.comboBox_Release_Transition_Type.SelectedValue.ToString(), true);
                }
                else
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "release_transition", null, false);
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "release_transition_type", null, false);
                }

                string separation = "";
                string convergence = "";
                List<Const> hotkeyConsts = new List<Const>();

                // Preset values are joined with ", " across the presets in panel order, and a
                // preset adds an entry only when its box is ticked. Two presets with sliders at 50
                // and 80 give separation=50, 80.
                foreach (PresetSection presetData in this.hotkeys[hotkeyIndex].presets)
                {
                    if (presetData.chkSeparation.IsChecked == true)
                    {
                        if (separation == "")
                        {
                            separation = presetData.sliderSeparation.Value.ToString();
                        }
                        else
                        {
                            separation = separation + ", " + presetData.sliderSeparation.Value.ToString();
                        }
                    }

                    if (presetData.chkConvergence.IsChecked == true)
                    {
                        // Commas typed as decimal separators become dots before parsing, so 0,5 is
                        // stored as 0.5. Text that still fails to parse is left out of the list.
                        string strConv = presetData.textBoxConvergence.Text;
                        strConv = strConv.Replace(",", ".");
                        float floatValue = -1f;
                        
                        if (float.TryParse(strConv, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out floatValue))
                        {
                            if (convergence == "")
                            {
                                convergence = strConv;
                            }
                            else
                            {
                                convergence = convergence + ", " + strConv;
                            }
                        }
                    }

                    // Within one preset, a constant chosen on two rows keeps only the first row's
                    // value. mergeInConstantsList then joins it by name across presets, so a
                    // constant set to 1 in the first preset and 2 in the second is written as 1,
                    // 2.
                    List<Const> tempList = new List<Const>();
                    for (int index = 0; index < presetData.comboBoxShaderConsts.Count; ++index)
                    {
                        if (presetData.comboBoxShaderConsts[index].SelectedIndex >= 0
                            && presetData.chkShaderConsts[index].IsChecked == true)
                        {
                            string keyName = presetData.comboBoxShaderConsts[index].SelectedValue.ToString();
                            string strValue = presetData.textBoxShaderConsts[index].Text;
                            strValue = strValue.Replace(",", ".");
                            float floatValue = -1f;
                            if (float.TryParse(strValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out floatValue))
                            {
                                Const _const = new Const();
                                _const.keyName = keyName;
                                _const.keyValue = strValue;

                                if (!elementExistsInList(_const.keyName, tempList))
                                {
                                    tempList.Add(_const);
                                }
                            }

                        }
                    }

                    foreach (Const _const in tempList)
                    {
                        mergeInConstantsList(_const, ref hotkeyConsts);
                    }
                }

                // preset values
                if (separation == "")
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "separation", null, false);
                }
                else
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "separation", separation, true);
                }

                if (convergence == "")
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "convergence", null, false);
                }
                else
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, "convergence", convergence, true);
                }

                //preset constants
                foreach (Const _const in this.definedConstantNames)
                {
                    // Every defined constant key is passed to modifyIniKey with null and false
                    // before the merged lists are written. A constant ticked in no preset
                    // therefore gets only this call and no new value.
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, _const.keyName, null, false);
                }

                foreach (Const _const in hotkeyConsts)
                {
                    modifyIniKey(this.hotkeys[hotkeyIndex].name, _const.keyName, _const.keyValue, true);
                }


                // The new name has spaces and tabs stripped and gets a Key prefix if missing,
                // case-sensitive, so Zoom In becomes KeyZoomIn. An empty box gives Key, which then
                // gets the next free number, such as Key3. A name already used by another section
                // gets the next number appended.
                var whiteSpaces = new Regex(@"\ |\t");
                string sectionNameInput = whiteSpaces.Replace(myWindow.textBox_HotkeySectionName.Text, "");

                if (!Regex.Match(sectionNameInput, @"^Key").Success)
                {
                    sectionNameInput = "Key" + sectionNameInput;
                }

                if (Regex.Match(sectionNameInput, @"^Key$").Success)
                {
                    sectionNameInput = sectionNameInput + this.getNextHotkeyNumber();
                }

                //Hier wird geprüft ob der neue sectionName schon von anderer Section benutzt wird.
                if (this.iniData[sectionNameInput] != null && sectionNameInput != sectionName)
                {
                    sectionNameInput = sectionNameInput + getNextHotkeyNumber();
                }


                Console.WriteLine("Change Section name from: " + sectionName + " to: " + sectionNameInput);

                if (this.iniData[sectionName] == null)
                {
                    Console.WriteLine(sectionName + " section existiert nicht");
                }
                else
                {
                    Console.WriteLine(sectionName + " section existiert");
                }

                Console.WriteLine("Geänderte section: " + this.iniData.Sections.GetSectionData(sectionName).SectionName);

                // hotkeys is not updated here; readIniObject rebuilds it from iniData when
                // readTheIniObject is true. removePreset passes false and keeps the current hotkey
                // objects.
                changeIniSectionName(sectionName, sectionNameInput);

                if (readTheIniObject)
                {
                    Console.WriteLine("Read Ini Objekt");
                    readIniObject();
                }


            }
        }

        /// <summary>
        /// Writes the general settings tab back into iniData and re-creates the Present run keys
        /// and Include keys the tab manages. New keys are numbered from 100 upward with one shared
        /// counter. For example, enabling auto-convergence and upscaling on a wrapper below 1.3.10
        /// writes run__duplicate__100 and run__duplicate__101.
        /// </summary>
        public void readGuiGeneralIni(FixProfile fixProfile)
        {
            // write Hunting mode
            if (this.myWindow.comboBox_HuntingMode.SelectedIndex == 0)
            {
                modifyIniKey("Hunting", "hunting", "0", true);
            }

            if (this.myWindow.comboBox_HuntingMode.SelectedIndex == 1)
            {
                modifyIniKey("Hunting", "hunting", "1", true);
            }
            else if (this.myWindow.comboBox_HuntingMode.SelectedIndex == 2)
            {
                modifyIniKey("Hunting", "hunting", "2", true);
            }

            if (this.myWindow.textBox_StereoOverlayKey.Text != "")
            {
                string wpfKey = Convert.ToString(myWindow.textBox_StereoOverlayKey.Tag);
                   
                if(wpfKey != "")
                {
                    modifyIniKey("Hunting", "toggle_hunting", KeyHelper.GetVirtualKeyNameFromWpfKeyName(wpfKey), true);
                }
            }


            if (this.myWindow.textBox_ReloadIniKey.Text != "")
            {
                string wpfKey = Convert.ToString(myWindow.textBox_ReloadIniKey.Tag);

                if (wpfKey != "")
                {
                    modifyIniKey("Hunting", "reload_config", KeyHelper.GetVirtualKeyNameFromWpfKeyName(wpfKey), true);
                }

            }

            int partCounter = 100; //Der Grund war, dass ich die neuen Run-keys erst mal ganz oben in der Present Section sehen wollte. 
            if (CustomShader.EnableAutoConvergence)
            {
                Console.WriteLine("Create new AutoConvercene Run-Key");
                modifyIniKey("Present", "run__duplicate__" + partCounter.ToString(), PresentSection.CustomShaderAutoConvergence, true);
                partCounter++;
            }

            if (CustomShader.EnableAutoConvergenceHUD)
            {
                Console.WriteLine("Create new AutoConverceneHUD Run-Key");
                modifyIniKey("Present", "run__duplicate__" + partCounter.ToString(), PresentSection.CustomShaderAutoConvergenceHUD, true);
                partCounter++;
            }

            // Wrapper versions below 1.3.10 get a Present run key plus the section and file
            // copies. Newer ones get an include line pointing at the shader ini, lose the inline
            // sections, and get only the shader files. The combo index is stored plus one, so
            // index 1 writes upscaling=2.
            if (this.myWindow.checkBox_EnableUpscaling.IsChecked == true)
            {
                if (VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.10"))
                {
                    Console.WriteLine("Create new EnableUpscaling Run Key");
                    modifyIniKey("Present", "run__duplicate__" + partCounter.ToString(), PresentSection.CustomShaderUpscale, true);
                    AddMissingIniSectionsAndFilesForUpscaling();
                }
                else
                {
                    Console.WriteLine("Include upscaling.ini file in Include Section");
                    modifyIniKey("Include", "include__duplicate__" + partCounter.ToString(), IncludeSection.CustomShaderUpscalePath, true);
                    RemoveCustomShaderSectionsFromIniData();
                    addMissingShaderFiles(UpscaleShaderFiles);
                }

                modifyIniKey("Device", "upscaling", (this.myWindow.comboBox_EnableUpscaling.SelectedIndex + 1).ToString(), true);
                modifyIniKey("Device", "upscale_mode", this.myWindow.comboBox_UpscalingMode.SelectedIndex.ToString(), true);
                CustomShader.EnableUpscale = true;
                partCounter++;
            }
            else
            {
                modifyIniKey("Device", "upscaling", "0", false);
                modifyIniKey("Device", "upscale_mode", null, false);
                CustomShader.EnableUpscale = false;
            }



            if (this.myWindow.checkBox_EnableSoftwareMouse.IsChecked == true)
            {
                if (VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.10"))
                {
                    Console.WriteLine("Create new EnableSoftwareMouse Run-Key");
                    modifyIniKey("Present", "run__duplicate__" + partCounter.ToString(), PresentSection.CustomShaderSoftwareMouse, true);
                    AddMissingIniSectionsAndFilesForSoftwareMouse();
                }
                else
                {
                    Console.WriteLine("Include mouse.ini file in Include Section");
                    modifyIniKey("Include", "include__duplicate__" + partCounter.ToString(), IncludeSection.CustomShaderSoftwareMousePath, true);
                    RemoveCustomShaderSectionsFromIniData();
                    addMissingShaderFiles(SoftwareMouseShaderFiles);
                }

                modifyIniKey("Device", "hide_cursor", "1", true);
                CustomShader.EnableSoftwareMouse = true;
                partCounter++;
            }
            else
            {
                // Unlike the other features, turning the software mouse off writes hide_cursor=0
                // instead of dropping the key. On wrappers from 1.3.10 it still strips the inline
                // sections and copies the mouse shader files.
                modifyIniKey("Device", "hide_cursor", "0", true);
                CustomShader.EnableSoftwareMouse = false;

                if(!VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.10"))
                {
                    RemoveCustomShaderSectionsFromIniData();
                    addMissingShaderFiles(SoftwareMouseShaderFiles);
                }
            }

            // sectionName holds the Constants key for the stereo mode. From 1.3.14 the mode goes
            // to this key and x7 is dropped; older wrappers get x7 and lose this key. Turning the
            // mode off drops only this key and leaves any x7 in place.
            string sectionName = "$\\ShaderFixes\\3dvision2sbs.ini\\mode";
            if (this.myWindow.checkBox_EnableAlternativeMode.IsChecked == true)
            {
                if (VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.10"))
                {
                    Console.WriteLine("Create new 3DVision2SBS Run-Key");
                    modifyIniKey("Present", "run__duplicate__" + partCounter.ToString(), PresentSection.CustomShader3DVision2SBS, true);
                    AddMissingIniSectionsAndFilesFor3DVision2Sbs();
                }
                else
                {
                    Console.WriteLine("Include 3dvision2sbs.ini file in Include Section");
                    modifyIniKey("Include", "include__duplicate__" + partCounter.ToString(), IncludeSection.CustomShader3DVision2SBSPath, true);
                    RemoveCustomShaderSectionsFromIniData();
                    addMissingShaderFiles(Vision2SbsShaderFiles);
                }

                if (!VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.14"))
                {
                    modifyIniKey("Constants", "x7", null, false);
                    modifyIniKey("Constants", sectionName, this.myWindow.comboBox_StereoMode.SelectedIndex.ToString(), true);
                }
                else
                {
                    modifyIniKey("Constants", sectionName, null, false);
                    modifyIniKey("Constants", "x7", this.myWindow.comboBox_StereoMode.SelectedIndex.ToString(), true);
                }
       

                CustomShader.Enable3DVision2SBS = true;
                partCounter++;
            }
            else
            {
                CustomShader.Enable3DVision2SBS = false;
                modifyIniKey("Constants", sectionName, null, false);

                if(!VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.10"))
                {
                    RemoveCustomShaderSectionsFromIniData();
                    addMissingShaderFiles(Vision2SbsShaderFiles);
                }
            }

            // Unknown run keys keep their values under numbers after the managed ones. Then all
            // run keys found at load time are removed by their old names, and the Include section
            // gets the same treatment. The lists come from the last load, so the removals target
            // the names present then.
            Console.WriteLine("unknownRunKeysInPresentSection.Count: " + unknownRunKeysInPresentSection.Count);
            foreach (KeyData keyData in unknownRunKeysInPresentSection)
            {               
                modifyIniKey("Present", "run__duplicate__" + partCounter.ToString(), keyData.Value, true);
                partCounter++;
                Console.WriteLine("Create new unknown Run-Key: " + keyData.Value);
            }

            foreach (KeyData keyData in knownRunKeysInPresentSection)
            {
                this.iniData["Present"].RemoveKey(keyData.KeyName);
                Console.WriteLine("Removing Key: " + keyData.KeyName + "Value: " + keyData.Value);
            }

            foreach (KeyData keyData in unknownRunKeysInPresentSection)
            {
                this.iniData["Present"].RemoveKey(keyData.KeyName);
                Console.WriteLine("Removing Key: " + keyData.KeyName + "Value: " + keyData.Value);
            }


            foreach (KeyData keyData in unknownKeysInIncludeSection)
            {
                modifyIniKey("Include", "include__duplicate__" + partCounter.ToString(), keyData.Value, true);
                partCounter++;
                Console.WriteLine("Create new unknown Run-Key: " + keyData.Value);
            }

            foreach (KeyData keyData in knownKeysInIncludeSection)
            {
                this.iniData["Include"].RemoveKey(keyData.KeyName);
                Console.WriteLine("Removing Key: " + keyData.KeyName + "Value: " + keyData.Value);
            }

            foreach (KeyData keyData in unknownKeysInIncludeSection)
            {
                this.iniData["Include"].RemoveKey(keyData.KeyName);
                Console.WriteLine("Removing Key: " + keyData.KeyName + "Value: " + keyData.Value);
            }

            // For wrappers below 1.3.10, the section named include is removed entirely after the
            // include keys were rewritten above.
            if (VisionHelper.isVersionASmallerThanVersionB(fixProfile.WrapperVersion, "1.3.10"))
            {
                if (this.iniData["include"] != null)
                {
                    this.iniData.Sections.RemoveSection("include");
                }
            }


            // A ticked override whose text is not an integer drops the key and resets the box to a
            // default: 1280 for width and 720 for height. An unticked width or height is dropped
            // and reset the same way, while an unticked refresh rate is only dropped.
            if (this.myWindow.checkBox_OverrideScreenWidth.IsChecked == true)
            {
                int value = -1;
                if (Int32.TryParse(myWindow.comboBox_OverrideScreenWidth.Text, out value))
                {
                    modifyIniKey("Device", "width", value.ToString(), true);
                }
                else
                {
                    modifyIniKey("Device", "width", null, false);
                    myWindow.comboBox_OverrideScreenWidth.Text = "1280";
                }
            }
            else
            {
                modifyIniKey("Device", "width", null, false);
                myWindow.comboBox_OverrideScreenWidth.Text = "1280";
            }

            if (this.myWindow.checkBox_OverrideScreenHeight.IsChecked == true)
            {
                int value = -1;
                if (Int32.TryParse(myWindow.comboBox_OverrideScreenHeight.Text, out value))
                {
                    modifyIniKey("Device", "height", value.ToString(), true);
                }
                else
                {
                    modifyIniKey("Device", "height", null, false);
                    myWindow.comboBox_OverrideScreenHeight.Text = "720";
                }
            }
            else
            {
                modifyIniKey("Device", "height", null, false);
                myWindow.comboBox_OverrideScreenHeight.Text = "720";
            }
            if (this.myWindow.checkBox_OverrideRefreshRate.IsChecked == true)
            {
                int value = -1;
                if (Int32.TryParse(myWindow.comboBox_OverrideRefreshRate.Text, out value))
                {
                    modifyIniKey("Device", "refresh_rate", value.ToString(), true);
                }
                else
                {
                    modifyIniKey("Device", "refresh_rate", null, false);
                    myWindow.comboBox_OverrideRefreshRate.Text = "60";
                }
            }
            else
            {
                modifyIniKey("Device", "refresh_rate", null, false);
            }

            if (this.myWindow.checkBox_FilterRefreshRate.IsChecked == true && !string.IsNullOrEmpty(myWindow.textBox_FilterRefreshRate.Text))
            {
                modifyIniKey("Device", "filter_refresh_rate", this.myWindow.textBox_FilterRefreshRate.Text, true);
            }
            else
            {
                modifyIniKey("Device", "filter_refresh_rate", null, false);
                // The fallback text written here has spaces after the commas, unlike the one set
                // by setGuiGeneralIniSettings.
                myWindow.textBox_FilterRefreshRate.Text = "24, 59, 60";
            }

            if (this.myWindow.checkBox_ForceFullscreen.IsChecked == true)
            {
                modifyIniKey("Device", "full_screen", (this.myWindow.comboBox_ForceFullscreenMode.SelectedIndex + 1).ToString(), true);
            }
            else
            {
                modifyIniKey("Device", "full_screen", null, false);
            }

            // A ticked key option whose Tag is empty writes nothing and leaves any existing key in
            // place; an unticked one is passed with null and false.
            if (this.myWindow.checkBox_ForceFullscreenOnKeyPress.IsChecked == true && this.myWindow.textBox_ForceFullscreenOnKeyPress.Text != "")
            {
                string wpfKey = Convert.ToString(myWindow.textBox_ForceFullscreenOnKeyPress.Tag);
                if (wpfKey != "")
                {
                    modifyIniKey("Device", "force_full_screen_on_key", KeyHelper.GetVirtualKeyNameFromWpfKeyName(wpfKey), true);
                }
            }
            else
            {
                modifyIniKey("Device", "force_full_screen_on_key", null, false);
            }

            if (this.myWindow.checkBox_ToggleFullScreen.IsChecked == true && this.myWindow.textBox_toggleFullScreen.Text != "")
            {
                string wpfKey = Convert.ToString(myWindow.textBox_toggleFullScreen.Tag);
                if (wpfKey != "")
                {
                    modifyIniKey("Device", "toggle_full_screen", KeyHelper.GetVirtualKeyNameFromWpfKeyName(wpfKey), true);
                }
            }
            else
            {
                modifyIniKey("Device", "toggle_full_screen", null, false);
            }

            // Each constant text box is written back after a comma-to-dot change. Invalid text
            // leaves both the ini and keyValue unchanged. The inline comment of a written key is
            // blanked, and a failure there is logged without stopping the loop. Each entry must
            // already have its text box from setGuiGeneralIniSettings.
            for (int index = 0; index < this.definedConstantNames.Count; ++index)
            {
                if (this.definedConstantNames[index].keyName != "x7")
                {
                    string constValue = this.definedConstantNames[index].textBoxConstant.Text;
                    constValue = constValue.Replace(",", ".");
                    float floatValue = -1f;
                    if (float.TryParse(constValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out floatValue))
                    {
                        this.modifyIniKey("Constants", this.definedConstantNames[index].keyName, constValue, true);

                        try
                        {
                            Console.WriteLine("contant: " + definedConstantNames[index].keyName);

                            if(this.iniData.Sections.GetSectionData("Constants").Keys.GetKeyData(this.definedConstantNames[index].keyName).InlineComment != null)
                            {
                                this.iniData.Sections.GetSectionData("Constants").Keys.GetKeyData(this.definedConstantNames[index].keyName).InlineComment.Content = "";
                                this.iniData.Sections.GetSectionData("Constants").Keys.GetKeyData(this.definedConstantNames[index].keyName).InlineComment.CommentString = "";
                            }            
                        }
                        catch(Exception ex)
                        {
                            VisionHelper.LogError(ex);
                            Console.WriteLine("Error deleting inline comment");
                        }      
                        definedConstantNames[index].keyValue = constValue;
                    }
                }
            }
        }

        /// <summary>
        /// Returns a leading 0x followed by eight characters from 0-9 and A-Z in any case. For
        /// example, 0x1234ABCD followed by a description yields 0x1234ABCD. Input that does not
        /// start this way gives an empty string, and null gives null. readGuiDriverProfileSettings
        /// and forceCompatibilityMode treat an empty result as invalid.
        /// </summary>
        public string checkHexValue(string hexValue)
        {
            if (hexValue == null)
            {
                return hexValue;
            }

            string pureHexValue;
            try
            {
                pureHexValue = Regex.Match(hexValue, "^0x[0-9A-Z]{8}", RegexOptions.IgnoreCase).Value;
                if (string.IsNullOrEmpty(pureHexValue) && pureHexValue.Length > 10)
                {
                    pureHexValue = pureHexValue.Substring(0, 10);
                }
                return pureHexValue;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes each driver-profile control back into the Profile section, under the key name or
        /// hex id the file already uses. A ticked flag combo whose text does not start with a valid
        /// 0x value is dropped instead of written. A ticked convergence that will not parse leaves
        /// the existing key untouched.
        /// </summary>
        public void readGuiDriverProfileSettings()
        {
            //StereoProfile   
            string driverSetting = getDriverSettingNameOrHexIdInIniData("StereoProfile");
            // Unticked settings are passed to modifyIniKey with null and false, the form used for
            // every unticked control on this tab.
            if (this.myWindow.checkBox_StereoProfile.IsChecked == true)
            {
                modifyIniKey("Profile", driverSetting, this.myWindow.comboBox_StereoProfile.SelectedIndex.ToString(), true);
            }
            else
            {
                this.modifyIniKey("Profile", driverSetting, null, false);
            }

            //StereoFlagsDX10
            string flagId_1 = getDriverSettingNameOrHexIdInIniData("StereoFlagsDX10");

            if (this.myWindow.checkBox_StereoFlagsDX10.IsChecked == true && !string.IsNullOrEmpty(checkHexValue(this.myWindow.comboBox_StereoFlagsDX10.Text)))
            {
                modifyIniKey("Profile", flagId_1, checkHexValue(this.myWindow.comboBox_StereoFlagsDX10.Text), true);
            }
            else
            {
                modifyIniKey("Profile", flagId_1, null, false);
            }

            //StereoMemoEnabled
            string memoEnabledId = getDriverSettingNameOrHexIdInIniData("StereoMemoEnabled");

            if (this.myWindow.checkBox_StereoMemoEnabled.IsChecked == true)
            {
                modifyIniKey("Profile", memoEnabledId, this.myWindow.comboBox_StereoMemoEnabled.SelectedIndex.ToString(), true);
            }
            else
            {
                modifyIniKey("Profile", memoEnabledId, null, false);
            }

            //StereoConvergence    
            string stereoConvergenceId = getDriverSettingNameOrHexIdInIniData("StereoConvergence");

            if (this.myWindow.checkBox_StereoConvergence.IsChecked == true)
            {
                string strConv = myWindow.textBox_StereoConvergence.Text;
                strConv = strConv.Replace(",", ".");
                float domain = -1f;
                if (float.TryParse(strConv, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out domain))
                {
                    modifyIniKey("Profile", stereoConvergenceId, strConv.ToString(), true);
                }
            }
            else
            {
                modifyIniKey("Profile", stereoConvergenceId, null, false);
            }

            //Compat           
            string compatId = getDriverSettingNameOrHexIdInIniData("Compat");

            if (this.myWindow.checkBox_3DVisionRating.IsChecked == true)
            {
                // Compat is written as the rating index in double quotes, so index 3 becomes a
                // quoted 3, which setGuiDriverProfiles strips again when reading.
                modifyIniKey("Profile", compatId, "\"" + this.myWindow.comboBox_3DVisionRating.SelectedIndex.ToString() + "\"", true);
            }
            else
            {
                modifyIniKey("Profile", compatId, null, false);
            }

            //Comments
            string commentsId = getDriverSettingNameOrHexIdInIniData("Comments");

            if (this.myWindow.checkBox_Comments.IsChecked == true)
            {
                // Text settings are wrapped in double quotes after removing any quotes the user
                // typed. For example, He said "hi" is stored as "He said hi", so the value stays a
                // single quoted string.
                string forbiddenCharacters = this.myWindow.textBox_Comments.Text;
                forbiddenCharacters = "\"" + Regex.Replace(forbiddenCharacters, "[\"]", "") + "\"";
                modifyIniKey("Profile", commentsId, forbiddenCharacters, true);
            }
            else
            {
                modifyIniKey("Profile", commentsId, null, false);
            }

            //2DDHUDSettings
            string nvextsettingsId = getDriverSettingNameOrHexIdInIniData("2DDHUDSettings");

            if (this.myWindow.checkBox_2DDHUDSettings.IsChecked == true && !string.IsNullOrEmpty(checkHexValue(this.myWindow.comboBox_2DDHUDSettings.Text)))
            {
                modifyIniKey("Profile", nvextsettingsId, checkHexValue(this.myWindow.comboBox_2DDHUDSettings.Text), true);
            }
            else
            {
                modifyIniKey("Profile", nvextsettingsId, null, false);
            }

            //2DD_Notes
            string notesId = getDriverSettingNameOrHexIdInIniData("2DD_Notes");

            if (this.myWindow.checkBox_2DDNotes.IsChecked == true)
            {
                string forbiddenCharacters = this.myWindow.textBox_2DDNotes.Text;
                forbiddenCharacters = "\"" + Regex.Replace(forbiddenCharacters, "[\"]", "") + "\"";
                modifyIniKey("Profile", notesId, forbiddenCharacters, true);
            }
            else
            {
                modifyIniKey("Profile", notesId, null, false);
            }

            //2DDConvergence
            string c2DDConvergenceId = getDriverSettingNameOrHexIdInIniData("2DDConvergence");

            if (this.myWindow.checkBox_2DDConvergence.IsChecked == true)
            {
                string strConv = myWindow.textBox_2DDConvergence.Text;
                strConv = strConv.Replace(",", ".");
                float domain = -1f;
                if (float.TryParse(strConv, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out domain))
                {
                    modifyIniKey("Profile", c2DDConvergenceId, strConv.ToString(), true);
                }
            }
            else
            {
                modifyIniKey("Profile", c2DDConvergenceId, null, false);
            }

            //Disable2DD
            string disable2DDId = getDriverSettingNameOrHexIdInIniData("Disable2DD");

            if (this.myWindow.checkBox_Disable2DD.IsChecked == true)
            {
                modifyIniKey("Profile", disable2DDId, this.myWindow.comboBox_Disable2DD.SelectedIndex.ToString(), true);
            }
            else
            {
                modifyIniKey("Profile", disable2DDId, null, false);
            }
        }

        /// <summary>
        /// Appends insertConstant's value to an entry with the same name, joined by ", ". When no
        /// entry matches, it adds insertConstant itself, so later merges change that object's
        /// keyValue.
        /// </summary>
        public void mergeInConstantsList(Const insertConstant, ref List<Const> mergeList)
        {
            foreach (Const const1 in mergeList)
            {
                if (const1.keyName == insertConstant.keyName)
                {
                    const1.keyValue = const1.keyValue + ", " + insertConstant.keyValue;
                    return;
                }
            }
            mergeList.Add(insertConstant);
        }

        /// <summary>
        /// Returns one more than the highest number among hotkeys named Key followed only by
        /// digits. For example, Key1, Key4 and KeyZoom give 5, and no numbered key gives 1.
        /// </summary>
        protected override string getNextHotkeyNumber()
        {
            int newHotkeyIndex = 0;
            foreach (KeySection hotkey in this.hotkeys)
            {
                if (Regex.Match(hotkey.name, @"^Key[0-9]+$", RegexOptions.IgnoreCase).Success)
                {
                    Match match = Regex.Match(hotkey.name, @"[0-9]+", RegexOptions.IgnoreCase);
                    int result;
                    if (Int32.TryParse(match.Value, out result) && result > newHotkeyIndex)
                    {
                        newHotkeyIndex = result;
                    }
                }
            }
            return (newHotkeyIndex + 1).ToString();
        }



        /// <summary>
        /// Adds a preset, builds and fills its controls, then hides the New Preset button for hold
        /// and toggle keys. The type is read from the combo, not from the stored hotkey, so an
        /// unsaved type change already applies.
        /// </summary>
        public override void createNewPreset(int hotkeyIndex)
        {
            int newPresetNameIndex = makeNewPresetData(hotkeyIndex);
            makePresetGui(hotkeyIndex, newPresetNameIndex);
            setPresetGuiData(hotkeyIndex, newPresetNameIndex);

            string guiCycleHold = myWindow.comboBox_KeyType.SelectedValue.ToString();

            if (guiCycleHold == "hold" || guiCycleHold == "toggle")
            {
                myWindow.button_NewPreset.Visibility = Visibility.Hidden;
            }
            else if (guiCycleHold == "cycle")
            {
                myWindow.button_NewPreset.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// The new preset's number is the count plus one, so a hotkey with two presets gets number
        /// 3 and name Preset3. Returns the new preset's index and also enables the default preset
        /// checkbox.
        /// </summary>
        protected override int makeNewPresetData(int hotkeyIndex)
        {
            myWindow.checkBox_DefaultPreset.IsEnabled = true;
            PresetSection presetSection = new PresetSection();
            presetSection.number = (this.hotkeys[hotkeyIndex].presets.Count + 1).ToString();
            presetSection.name = "Preset" + presetSection.number;
            this.hotkeys[hotkeyIndex].presets.Add(presetSection);
            return this.hotkeys[hotkeyIndex].presets.Count - 1;
        }

        /// <summary>
        /// Creates a hotkey with one empty preset and appends a Not assigned entry to the hotkey
        /// combo. It selects that entry with the handler detached, then builds the controls
        /// directly because the handler does not fire.
        /// </summary>
        public override void createNewHotkey()
        {
            int newHotkeyIndex = makeNewHotkeyData();
            makeNewPresetData(newHotkeyIndex);
            myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
            ComboBoxItem newItem = new ComboBoxItem();
            newItem.Content = "Not assigned";
            myWindow.comboBox_Hotkeys.Items.Add(newItem);
            myWindow.comboBox_Hotkeys.SelectedIndex = this.hotkeys.Count - 1;
            myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
            createAndSetHotkeyGui(newHotkeyIndex);
            enableManagementGui();
        }

        /// <summary>
        /// New hotkeys start with both delays and the release transition off (-1) and a 300 cosine
        /// transition. The number and name come from getNextHotkeyNumber.
        /// </summary>
        private int makeNewHotkeyData()
        {
            KeySection keySection = new KeySection();
            keySection.number = getNextHotkeyNumber();
            keySection.name = "Key" + keySection.number;
            keySection.delay = -1;
            keySection.releaseDelay = -1;
            keySection.releaseTransition = -1;
            keySection.transition = 300;
            keySection.transitionType = "cosine";
            this.hotkeys.Add(keySection);
            return this.hotkeys.Count - 1;
        }

        /// <summary>
        /// Removes the section from iniData, the entry from hotkeys and the combo item at the same
        /// index, then selects and shows the last remaining hotkey. An index of -1 removes nothing.
        /// When no hotkeys remain, the tab is reset and disabled.
        /// </summary>
        public override void removeHotkey(int hotkeyIndex)
        {
            Console.WriteLine("Lösche Index: " + hotkeyIndex.ToString());
            if (hotkeyIndex >= 0)
            {
                iniData.Sections.RemoveSection(hotkeys[hotkeyIndex].name);
                myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
                this.hotkeys.RemoveAt(hotkeyIndex);
                myWindow.comboBox_Hotkeys.Items.RemoveAt(hotkeyIndex);
                int lastHotkeyIndex = this.hotkeys.Count - 1;
                myWindow.comboBox_Hotkeys.SelectedIndex = lastHotkeyIndex;
                myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
                if (lastHotkeyIndex >= 0)
                {
                    createAndSetHotkeyGui(lastHotkeyIndex);
                }
            }
            if (this.hotkeys.Count == 0)
            {
                resetAndDisableHotkeyGui();
            }
        }

        /// <summary>
        /// Removes a preset of the selected hotkey by name and rewrites that hotkey's section from
        /// the remaining presets' controls. It then removes the panel child at the same index,
        /// which relies on the panel children being in preset order. Passing false keeps the
        /// current hotkey objects and their controls.
        /// </summary>
        public override void removePreset(string presetName)
        {
            Console.WriteLine("Entferne Preset: " + presetName);
            int hotkIndex = myWindow.comboBox_Hotkeys.SelectedIndex;
            int presetIndex = findPresetIndexByName(presetName, hotkIndex);
            this.hotkeys[hotkIndex].presets.RemoveAt(presetIndex);
            this.readGuiHotkeys(hotkIndex, false);
            this.myWindow.WrapPanel_Presets.Children.RemoveAt(presetIndex);
        }

        /// <summary>
        /// The clicked button's Name is the preset name set in makePresetGui. After the removal, a
        /// hold or toggle key gets its New Preset button back only once no preset remains.
        /// </summary>
        protected override void removePreset_Click(object sender, RoutedEventArgs e)
        {
            string name = ((Button)sender).Name;
            removePreset(name);

            int hotkeyIndex = myWindow.comboBox_Hotkeys.SelectedIndex;
            string cycleHold = myWindow.comboBox_KeyType.SelectedValue.ToString();

            if (cycleHold == "hold" || cycleHold == "toggle")
            {
                if (this.hotkeys[hotkeyIndex].presets.Count == 0)
                {
                    myWindow.button_NewPreset.Visibility = Visibility.Visible;
                }
            }
            else if (cycleHold == "cycle")
            {
                myWindow.button_NewPreset.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Saves the window into iniData and writes it out. The selected hotkey is read back and
        /// its GUI rebuilt before checkHotkeyFields runs, so iniData already holds those edits even
        /// when the check fails and false is returned. After a passing check the general and driver
        /// tabs are read, then both are refreshed from iniData.
        /// </summary>
        public bool saveChanges(FixProfile fixProfile, bool showDialog)
        {
            string customIniDirPath = Path.Combine(fixProfile.FixProfilePath, "ini_files");

            this.readGuiHotkeys(myWindow.comboBox_Hotkeys.SelectedIndex, true);
            this.createAndSetHotkeyGui(myWindow.comboBox_Hotkeys.SelectedIndex);

            if (checkHotkeyFields())
            {
                this.readGuiGeneralIni(fixProfile);
                this.readGuiDriverProfileSettings();
                this.setGuiGeneralIniSettings(fixProfile);
                this.setGuiDriverProfiles();

                // When FixInstalled is true, every active ini is written, plus a copy named after
                // the first one in ini_files in the profile folder, so d3dx.ini gives
                // d3dx_custom.ini. Otherwise, no active ini returns false. A first active ini
                // equal to the default ini writes only the custom copy and points the window at
                // it. Any other first active ini is written directly.
                if (fixProfile.FixInstalled && fixProfile.ActiveIniPaths.Count > 0)
                {
                    foreach(string activeIniPath in fixProfile.ActiveIniPaths)
                    {
                        this.iniParser.WriteFile(activeIniPath, this.iniData);
                    }
                   
                    //custom ini
                    string fileNameWithoutExt = Path.GetFileNameWithoutExtension(fixProfile.ActiveIniPaths[0]);
                    string writePath = Path.Combine(customIniDirPath, fileNameWithoutExt + "_custom.ini");
                 
                    if (!Directory.Exists(customIniDirPath))
                    {
                        Directory.CreateDirectory(customIniDirPath);
                    }
                    this.iniParser.WriteFile(writePath, this.iniData);
                }
                else if (fixProfile.ActiveIniPaths.Count == 0)
                {
                    return false;
                }
                else if(fixProfile.DefaultIniPath == fixProfile.ActiveIniPaths[0])
                {
                    //custom ini
                    string fileNameWithoutExt = Path.GetFileNameWithoutExtension(fixProfile.DefaultIniPath);                                                        
                    string writePath = Path.Combine(customIniDirPath, fileNameWithoutExt + "_custom.ini");
                    Directory.CreateDirectory(customIniDirPath);
                    this.iniParser.WriteFile(writePath, this.iniData);

                    myWindow.label_IniPath01.Content = writePath;
                    myWindow.visionHelper.setConfigIniPaths(fixProfile);
                }
                else
                {
                    iniParser.WriteFile(fixProfile.ActiveIniPaths[0], this.iniData);
                }

                if (showDialog)
                {
                    CustomDialog customDialog = new CustomDialog((string)myWindow.FindResource("ChangesSaved"), DialogButtons.OK, 404, 216);
                    customDialog.ShowDialog();
                }

                return true;
            }
            
            // A failed check shows the error dialog only when showDialog is set; both paths return
            // false.
            if (showDialog)
            {
                CustomDialog customDialog = new CustomDialog((string)myWindow.FindResource("BindHotkeyError"), DialogButtons.OK, 404, 216);
                customDialog.ShowDialog();
                return false;
            }

            return false;
        }

        public override void printHotKeyData()
        {
            foreach (KeySection keySection in this.hotkeys)
            {
                Console.WriteLine("******************** Hotkey: " + keySection.name + " ********************");
                Console.WriteLine("key: " + keySection.key);
                Console.WriteLine("keyType: " + keySection.keyType);
                Console.WriteLine("delay: " + keySection.delay.ToString());
                Console.WriteLine("releaseDelay: " + keySection.releaseDelay.ToString());
                Console.WriteLine("transition: " + keySection.transition.ToString());
                Console.WriteLine("release_transition: " + keySection.releaseTransition.ToString());
                Console.WriteLine("transitionType: " + keySection.transitionType);
                Console.WriteLine("releaseTransitionType: " + keySection.releaseTransitionType);

                foreach (PresetSection presetSection in keySection.presets)
                {
                    Console.WriteLine();
                    Console.WriteLine("****** Preset: " + presetSection.name + " ******");
                    Console.WriteLine("number: " + presetSection.number);
                    Console.WriteLine("convergence: " + presetSection.convergence);
                    Console.WriteLine("separation: " + presetSection.separation);
                    foreach (Const _const in presetSection.constants)
                    {
                        Console.WriteLine("constKeyName: " + _const.keyName);
                        Console.WriteLine("constKeyValue: " + _const.keyValue);
                    }
                }

                Console.WriteLine();
                Console.WriteLine();
            }
        }

        /// <summary>
        /// Reloads the first active ini, sets or clears the compatibility settings in its Profile
        /// section, and writes it back. iniData is set to null first, so a failed or missing read
        /// leaves it null and nothing is written. With ForceCm, an empty 2DDHUDSettings gets CmFlag
        /// if it passes checkHexValue, else a fixed default; StereoProfile=1, Disable2DD=0 and a
        /// note follow. Otherwise Disable2DD=1 and a different note are written.
        /// </summary>
        public void forceCompatibilityMode(FixProfile fixProfile)
        {
            this.iniData = null;
            if (fixProfile.ActiveIniPaths.Count > 0)
            {
                try
                {
                    this.readIniFile(fixProfile.ActiveIniPaths[0]);
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                }             
            }

            if (this.iniData != null)
            {
                // The key names are resolved before any write, so existing hex-id keys are updated
                // instead of duplicated under the readable name.
                string key = getDriverSettingNameOrHexIdInIniData("2DDHUDSettings");
                string key2 = getDriverSettingNameOrHexIdInIniData("Disable2DD");
                string key3 = getDriverSettingNameOrHexIdInIniData("2DD_Notes");
                string key4 = getDriverSettingNameOrHexIdInIniData("StereoProfile");

                if (fixProfile.ForceCm)
                {
                    string value = "";
                    if (this.iniData["Profile"] != null)
                    {
                        value = this.iniData["Profile"][key];
                    }

                    if (string.IsNullOrEmpty(value))                    
                    {
                        if (!string.IsNullOrEmpty(checkHexValue(fixProfile.CmFlag)))
                        {
                            modifyIniKey("Profile", key, fixProfile.CmFlag, true);
                        }
                        else
                        {
                            modifyIniKey("Profile", key, "0x10000102", true);
                        }
                    }
                    modifyIniKey("Profile", key4, "1", true);
                    modifyIniKey("Profile", key2, "0", true);
                    modifyIniKey("Profile", key3, "\"Compatiblity mode forced by 3D Fix Manager. If CM does not work properly try another value for 2DDHUDSettings in Hotkeys tab.\"", true);
                }
                else
                {
                    modifyIniKey("Profile", key2, "1", true);
                    modifyIniKey("Profile", key3, "\"Compatibility mode enabled. To see real 3D please disable it with Ctrl+Alt+F11.\"", true);
                }

                if (fixProfile.ActiveIniPaths.Count > 0)
                {
                    iniParser.WriteFile(fixProfile.ActiveIniPaths[0], this.iniData);
                }
            }
        }

        /// <summary>
        /// Binds the controller button list as the combo's ItemsSource and selects the first button
        /// with the selection handler detached.
        /// </summary>
        public void fillComboboxXboxKeys()
        {
            myWindow.comboBox_XboxButtons.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_XboxButtons_SelectionChanged));
            myWindow.comboBox_XboxButtons.ItemsSource = xboxButtons;
            myWindow.comboBox_XboxButtons.SelectedIndex = 0;
            myWindow.comboBox_XboxButtons.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_XboxButtons_SelectionChanged));
        }


        /// <summary>
        /// Reports as a string whether the last active ini forces compatibility mode. It returns
        /// parseError if reading throws, which also hides the force checkbox, and true when
        /// 2DDHUDSettings is non-empty, Disable2DD is 0 or empty, and StereoProfile is exactly 1.
        /// Otherwise it returns false. With no active paths, the iniData already in memory is
        /// checked.
        /// </summary>
        public string isCompatiblityModeSetInDriverProfile(FixProfile fixProfile)
        {
            if (fixProfile.ActiveIniPaths.Count > 0)
            {
                
                try
                {
                    this.readIniFile(fixProfile.ActiveIniPaths[fixProfile.ActiveIniPaths.Count - 1]);
                }
                catch (Exception ex)
                {
                    VisionHelper.LogError(ex);
                    Console.WriteLine("Versuch fehlgeschlagen die ini datei einzulesen");
                    myWindow.checkBox_ForceCM.Visibility = Visibility.Hidden;
                    return "parseError";
                }
            }

            if (this.iniData["Profile"] != null)
            {
                string key = getDriverSettingNameOrHexIdInIniData("2DDHUDSettings");
                string key2 = getDriverSettingNameOrHexIdInIniData("Disable2DD");
                string key3 = getDriverSettingNameOrHexIdInIniData("StereoProfile");
              
                if (!string.IsNullOrEmpty(this.iniData["Profile"][key]))
                {
                    // A missing Disable2DD counts the same as 0, while StereoProfile must be
                    // exactly the string 1.
                    if (this.iniData["Profile"][key2] == "0" || string.IsNullOrEmpty(this.iniData["Profile"][key2]))
                    {
                        if (this.iniData["Profile"][key3] == "1")
                        {
                            Console.WriteLine("Force CM");
                            return "true";
                        }
                    }
                }
                Console.WriteLine("Don't Force CM");
                return "false";
            }
            return "false";
        }



        /// <summary>
        /// For a profile whose first download link contains both marker substrings, picks an
        /// include file from the detected engine version. It writes that file into the Include
        /// section of the last active ini. A null version or one matching no branch returns without
        /// changes, and any exception is logged.
        /// </summary>
        public void setUniversalFixForUnityEngine(FixProfile fixProfile)
        {
            try
            {               
                if(fixProfile.DownloadUrls.Count > 0 && fixProfile.DownloadUrls[0].IndexOf("Universal_Fixes", StringComparison.OrdinalIgnoreCase) >= 0 
                    && fixProfile.DownloadUrls[0].IndexOf("Unity", StringComparison.OrdinalIgnoreCase) >= 0)
                {        
                    string unityVersion = myWindow.visionHelper.setDetailedUnityVersion(fixProfile);
                    if(unityVersion == null)
                    {
                        return;
                    }

                    string includeFileValue = null;

                    // Version prefixes map to files: 5.3, 5.4 and 5.5 take the first file, 5.6 the
                    // second, and 2017 or 2018 the third. A 2019 version matches none and returns
                    // below.
                    if (unityVersion.StartsWith("5.3") || unityVersion.StartsWith("5.4") ||  unityVersion.StartsWith("5.5"))
                    {
                        includeFileValue = "ShaderFixes\\Unity55_DHR.ini";
                        
                    }
                    else if (unityVersion.StartsWith("5.6"))
                    {
                        includeFileValue = "ShaderFixes\\Unity56_DHR.ini";                      
                    }
                    else if(unityVersion.StartsWith("2017") || unityVersion.StartsWith("2018"))
                    {
                        includeFileValue = "ShaderFixes\\Unity20171_DHR.ini";
                    }               
                    
                    if(includeFileValue == null)
                    {
                        return;
                    }
                    
                    KeyData includeKeyData = null;

                    if (fixProfile != null)
                    {
                        string iniPath = fixProfile.ActiveIniPaths[fixProfile.ActiveIniPaths.Count - 1];
                        this.readIniFile(iniPath);

                        // The last include value containing the ShaderFixes engine prefix is
                        // replaced. Without one, a new include__duplicate__ key with a random
                        // number from 10 to 99 is added. Nothing is written when the ini has no
                        // Include section.
                        if (this.iniData["Include"] != null)
                        {
                            foreach (KeyData keyData in this.iniData.Sections.GetSectionData("Include").Keys)
                            {
                                if (keyData.Value.IndexOf(@"ShaderFixes\Unity", StringComparison.OrdinalIgnoreCase) >= 0)
                                {
                                    includeKeyData = keyData;
                                }
                            }
                            
                            if(includeKeyData != null)
                            {                               
                                includeKeyData.Value = includeFileValue;                                                  
                            }
                            else
                            {
                                string random = Convert.ToString(new Random().Next(10, 100));
                                this.iniData["Include"]["include__duplicate__" + random] = includeFileValue;
                            }

                            iniParser.WriteFile(iniPath, this.iniData);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                VisionHelper.LogError(ex);
            }
        }
    }
}
