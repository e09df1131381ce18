/*
 * Loads a HelixMod settings ini into a list of hotkey sections, each holding its presets, and
 * builds an editable WPF panel per preset in the main window from that list. Reading runs
 * readIniFile, then readIniObject, then readKeySection, which follows each KEY section's Presets
 * value to its PRES sections. Editing writes the panel values back into the shared iniData through
 * modifyIniKey (readGuiHotkeys, then readGuiPresets) and then rebuilds hotkeys from iniData with
 * readIniObject. saveChanges runs that read-back, builds the panel again and writes iniData to the
 * profile's ini paths and a _custom.ini copy. iniData, hotkeys and the window controls are shared
 * by every method, and the hotkey combo box index is used as the hotkeys index throughout, so both
 * must keep the same order.
 */
using FixManager.Helpers;
using FixManager.Model;
using IniParser;
using IniParser.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace FixManager.Wrapper
{
   /// <summary>
   /// The HelixMod wrapper (DX9Settings.ini / DX11Settings.ini): a [KEYn] section per hotkey with Key (virtual key code),
   /// Type (1 cycle, 2 hold) and Presets (the numbers of its [PRESn] sections); a [PRESn] section holds UseByDef,
   /// UseSepSettings, SaveSepSettings, Separation, Convergence and shader constants, floats as hex bit patterns;
   /// [General] DefPreset is the preset used at start. Base of the other fix wrappers.
   /// </summary>
   public class Helix
   {
      /// <summary>
      /// One entry per KEYn section, in iniData's section order; every hotkeyIndex parameter is an
      /// index into this list and into comboBox_Hotkeys at the same time.
      /// </summary>
      public List<KeySection> hotkeys = new List<KeySection>();
      protected IniData iniData;
      protected FileIniDataParser iniParser;
      /// <summary>
      /// Read once when the instance is created, so a Helix has to be constructed after the main
      /// window has been set.
      /// </summary>
      protected MainWindow myWindow = (MainWindow)Application.Current.MainWindow;

      /// <summary>
      /// readKeySection maps Type 2 to Hold and any other value, a missing one included, to Cycle;
      /// readGuiHotkeys maps Hold back to 2 and anything else to 1.
      /// </summary>
      private const string KeyTypeCycle = "Cycle";
      private const string KeyTypeHold = "Hold";
      /// <summary>
      /// Keys of a PRES section that are preset settings and not shader constants; they are matched
      /// ignoring case, so a key spelled separation is not taken as a constant either.
      /// </summary>
      private static readonly string[] presetSettingNames = { "UseByDef", "UseSepSettings", "SaveSepSettings", "Separation", "Convergence" };

      #region ReadIni

      /// <summary>
      /// A missing file gives an empty IniData and an empty hotkeys list without touching the GUI;
      /// an existing file is parsed and turned into hotkeys.
      /// </summary>
      public virtual void readIniFile(string filePath)
      {
         // A new parser on each call; saveChanges writes with this same instance, so readIniFile
         // has to run before saveChanges.
         iniParser = new FileIniDataParser();
         hotkeys.Clear();

         if (File.Exists(filePath))
         {
            iniData = iniParser.ReadFile(filePath);
            readIniObject();
         }
         else
         {
            // The empty IniData gives later edits, such as createNewHotkey followed by
            // readGuiHotkeys, a target to write into.
            iniData = new IniData();
         }
      }

      public virtual void readIniObject()
      {
         // Cleared again here because readGuiHotkeys calls this method directly to rebuild the
         // list after writing the GUI into iniData.
         hotkeys.Clear();

         foreach (SectionData sectionData in iniData.Sections)
         {
            // Only names made of KEY and digits count, ignoring case: KEY1 and key12 match, KEY1a
            // and MYKEY1 do not.
            if (Regex.Match(sectionData.SectionName, @"^KEY[0-9]+$", RegexOptions.IgnoreCase).Success)
            {
               hotkeys.Add(readKeySection(sectionData));
            }
         }

         // The management controls are enabled here but not disabled on an empty result;
         // resetAndDisableHotkeyGui does that when the last hotkey is removed.
         if (hotkeys.Count > 0)
         {
            enableManagementGui();
         }
      }

      /// <summary>
      /// Builds one KeySection from a KEY section and attaches the PRES sections its Presets value
      /// names, in the order they are listed.
      /// </summary>
      private KeySection readKeySection(SectionData sectionData)
      {
         KeySection keySection = new KeySection();
         keySection.name = sectionData.SectionName;
         // The first run of digits in the name, e.g. 5 for KEY5; getNextHotkeyNumber works from
         // the names in the same way.
         keySection.number = Regex.Match(sectionData.SectionName, @"[0-9]+").Value;
         // Stays null when the section has no Key line; checkHotkeyFields then blocks saving until
         // a key is bound.
         keySection.key = sectionData.Keys["Key"];
         keySection.keyType = sectionData.Keys["Type"] == "2" ? KeyTypeHold : KeyTypeCycle;
         // Only the section's last comment is kept; readGuiHotkeys later overwrites that same last
         // comment with the text box value, so it acts as the hotkey's name.
         keySection.comment = sectionData.Comments.LastOrDefault()?.Content;

         // Presets is a comma list; empty parts are dropped and each number is trimmed, so "1,,3 "
         // gives presets 1 and 3, and a missing Presets key gives no presets.
         foreach (string presetNumber in (sectionData.Keys["Presets"] ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
         {
            string presetSectionName = "PRES" + presetNumber.Trim();
            // A listed number without a matching PRES section is skipped, so the hotkey holds
            // fewer presets than listed; the next readGuiHotkeys writes Presets from the kept ones
            // only.
            if (iniData[presetSectionName] != null)
            {
               PresetSection presetSection = new PresetSection();
               presetSection.name = presetSectionName;
               presetSection.number = presetNumber.Trim();
               presetSection.useByDef = iniData[presetSectionName]["UseByDef"];
               // Any value other than true in some casing, including a missing key, reads as
               // false.
               presetSection.useSepSettings = string.Equals(iniData[presetSectionName]["UseSepSettings"], "true", StringComparison.OrdinalIgnoreCase);
               presetSection.saveSepSettings = string.Equals(iniData[presetSectionName]["SaveSepSettings"], "true", StringComparison.OrdinalIgnoreCase);
               // Separation and Convergence stay as the raw text from the file; setPresetGuiData
               // decodes them only when the panel is filled.
               presetSection.separation = iniData[presetSectionName]["Separation"];
               presetSection.convergence = iniData[presetSectionName]["Convergence"];
               presetSection.constants = getConstsInPresetSection(presetSectionName);
               keySection.presets.Add(presetSection);
            }
         }

         return keySection;
      }

      /// <summary>
      /// The shader constants of a preset section: every key but the preset settings
      /// </summary>
      protected List<Const> getConstsInPresetSection(string presetSectionName)
      {
         List<Const> constants = new List<Const>();
         // Keys are returned in file order, and that order becomes the order of the constant rows
         // in the preset panel.
         if (iniData[presetSectionName] != null)
         {
            foreach (KeyData keyData in iniData[presetSectionName])
            {
               if (!presetSettingNames.Contains(keyData.KeyName, StringComparer.OrdinalIgnoreCase))
               {
                  constants.Add(new Const(keyData.KeyName, keyData.Value));
               }
            }
         }
         return constants;
      }

      #endregion

      #region Ini helpers

      /// <summary>
      /// Sets a key (creating its section) or removes it
      /// </summary>
      protected void modifyIniKey(string sectionName, string keyName, string value, bool add)
      {
         // AddSection creates the section when it is missing, so the indexer below always has a
         // section to write the key into.
         if (add)
         {
            iniData.Sections.AddSection(sectionName);
            iniData[sectionName][keyName] = value;
         }
         else
         {
            // Removing from a section that does not exist does nothing, so callers can clear keys
            // without checking first.
            iniData[sectionName]?.RemoveKey(keyName);
         }
      }

      protected void changeIniSectionName(string oldSectionName, string newSectionName)
      {
         // Renames in place, so the section keeps its keys and comments; an unknown old name
         // changes nothing.
         SectionData sectionData = iniData.Sections.GetSectionData(oldSectionName);
         if (sectionData != null)
         {
            sectionData.SectionName = newSectionName;
         }
      }

      protected int findPresetIndexByName(string presetName, int hotkeyIndex)
      {
         // Matches the full section name, such as PRES3; returns -1 when the hotkey has no preset
         // of that name.
         return hotkeys[hotkeyIndex].presets.FindIndex(x => x.name == presetName);
      }

      /// <summary>
      /// A float as HelixMod stores it: the hex bit pattern of the IEEE-754 single
      /// </summary>
      protected string floatToHex(float value)
      {
         // The bits are written as eight upper-case hex digits, e.g. 1.0f becomes 0x3F800000 and
         // 0.5f becomes 0x3F000000.
         return "0x" + DriverSettingsHelper.InterpretAsUint(value).ToString("X8");
      }

      private static bool hexToFloat(string hexValue, out float value)
      {
         value = 0;
         uint bits;
         // A leading 0x in any case is optional, so 0x3F800000 and 3F800000 both decode to 1.0;
         // null, empty, non-hex text or more than eight hex digits return false with value 0.
         if (string.IsNullOrEmpty(hexValue) || !uint.TryParse(Regex.Replace(hexValue.Trim(), "^0x", "", RegexOptions.IgnoreCase), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out bits))
         {
            return false;
         }
         value = DriverSettingsHelper.InterpretAsFloat(bits);
         return true;
      }

      #endregion

      #region GUI

      /// <summary>
      /// Puts the hotkey panel back into this format's layout with nothing loaded: the delay,
      /// transition, input-type and Xbox-button controls are collapsed and the key type list is
      /// refilled with Cycle and Hold.
      /// </summary>
      public virtual void resetAndDisableHotkeyGui()
      {
         // hotkeys is emptied here as well, so while iniData still has KEY sections the two
         // disagree until readIniObject runs again.
         hotkeys.Clear();

         myWindow.groupBox_HotkeyManagement.IsEnabled = false;
         myWindow.Grid_PresetManagement.IsEnabled = false;
         myWindow.textBox_Key.Text = "";
         myWindow.textBox_HotkeySectionName.Text = "";

         myWindow.comboBox_DefaultPreset.Items.Clear();
         myWindow.comboBox_Hotkeys.Items.Clear();
         myWindow.WrapPanel_Presets.Children.Clear();
         myWindow.comboBox_KeyType.Items.Clear();
         myWindow.comboBox_KeyType.Items.Add(KeyTypeCycle);
         myWindow.comboBox_KeyType.Items.Add(KeyTypeHold);

         myWindow.Grid_KeyType.Visibility = Visibility.Visible;
         myWindow.Grid_Delay.Visibility = Visibility.Collapsed;
         myWindow.Grid_Release_Delay.Visibility = Visibility.Collapsed;
         myWindow.Grid_Transition.Visibility = Visibility.Collapsed;
         myWindow.Grid_Release_Transition.Visibility = Visibility.Collapsed;
         myWindow.comboBox_InputType.Visibility = Visibility.Collapsed;
         myWindow.comboBox_XboxButtons.Visibility = Visibility.Collapsed;
         myWindow.Grid_PresetManagement.Visibility = Visibility.Visible;
         myWindow.Grid_Default_Preset.Visibility = Visibility.Visible;
         myWindow.textBox_Key.Visibility = Visibility.Visible;
         myWindow.Grid_HotkeySectionName.Visibility = Visibility.Visible;
      }

      protected void enableManagementGui()
      {
         myWindow.groupBox_HotkeyManagement.IsEnabled = true;
         myWindow.Grid_PresetManagement.IsEnabled = true;
      }

      public virtual void fillComboBoxHotkeys()
      {
         // The selection handler is detached while the items are replaced and the first one
         // selected, so filling the box does not run the window's selection logic; a new delegate
         // instance can remove the old one because delegates compare by target and method.
         myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
         myWindow.comboBox_Hotkeys.Items.Clear();

         foreach (KeySection hotkey in hotkeys)
         {
            string wpfKeyName = KeyHelper.GetWpfKeyNameFromVirtualKeyCode(hotkey.key);
            ComboBoxItem newItem = new ComboBoxItem();
            // A key code that KeyHelper cannot map to a WPF key name shows as Not assigned, the
            // same text createNewHotkey uses for a new key.
            newItem.Content = string.IsNullOrEmpty(wpfKeyName) ? "Not assigned" : KeyHelper.GetLocalizedKeyFromWpfKey(wpfKeyName);
            myWindow.comboBox_Hotkeys.Items.Add(newItem);
         }
         // Item 0 stands for hotkeys[0]; with no hotkeys the box is left without a selection.
         myWindow.comboBox_Hotkeys.SelectedIndex = myWindow.comboBox_Hotkeys.Items.Count > 0 ? 0 : -1;

         myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
      }

      protected virtual void setHotkeyGuiData(int hotkeyIndex)
      {
         string keyString = KeyHelper.GetWpfKeyNameFromVirtualKeyCode(hotkeys[hotkeyIndex].key);
         // The Tag holds the WPF key name and Text only its localized label; readGuiHotkeys reads
         // the Tag, so the Tag is the value that gets saved.
         myWindow.textBox_Key.Tag = keyString;
         myWindow.textBox_Key.Text = KeyHelper.GetLocalizedKeyFromWpfKey(keyString);
         // The items are plain strings, so setting SelectedValue to Cycle or Hold selects the item
         // with that text.
         myWindow.comboBox_KeyType.SelectedValue = hotkeys[hotkeyIndex].keyType;
         myWindow.textBox_HotkeySectionName.Text = hotkeys[hotkeyIndex].comment ?? "";

         // The default-preset list is refilled on every hotkey switch because it lists the presets
         // of all hotkeys, not only the shown one.
         fillComboBoxDefaultPreset();
      }

      private void fillComboBoxDefaultPreset()
      {
         myWindow.comboBox_DefaultPreset.Items.Clear();
         foreach (KeySection keySection in hotkeys)
         {
            foreach (PresetSection presetSection in keySection.presets)
            {
               myWindow.comboBox_DefaultPreset.Items.Add(presetSection.name);
            }
         }

         // DefPreset holds only a number, e.g. 2, which is matched against the item PRES2; a
         // number with no loaded preset leaves the box without a selection while the check box
         // stays ticked.
         string defPresetKey = iniData["General"]?["DefPreset"];
         myWindow.checkBox_DefaultPreset.IsChecked = defPresetKey != null;
         if (defPresetKey != null)
         {
            myWindow.comboBox_DefaultPreset.SelectedValue = "PRES" + defPresetKey;
         }
         else
         {
            myWindow.comboBox_DefaultPreset.SelectedIndex = -1;
         }
      }

      /// <summary>
      /// Rebuilds the whole preset panel of one hotkey; for each preset makePresetGui runs first
      /// because setPresetGuiData fills the controls that makePresetGui stores on the
      /// PresetSection.
      /// </summary>
      public virtual void createAndSetHotkeyGui(int hotkeyIndex)
      {
         if (hotkeys.Count > 0)
         {
            myWindow.WrapPanel_Presets.Children.Clear();
            setHotkeyGuiData(hotkeyIndex);

            for (int i = 0; i < hotkeys[hotkeyIndex].presets.Count; ++i)
            {
               makePresetGui(hotkeyIndex, i);
               setPresetGuiData(hotkeyIndex, i);
            }

            showNewPresetButton(hotkeyIndex);
         }
      }

      // a Hold key switches between two presets at most
      private void showNewPresetButton(int hotkeyIndex)
      {
         // A Cycle key keeps the button visible with any number of presets; a Hold key hides it
         // once it has two, e.g. right after createNewPreset adds the second. Hidden keeps the
         // button's space in the layout.
         bool presetsComplete = hotkeys[hotkeyIndex].keyType == KeyTypeHold && hotkeys[hotkeyIndex].presets.Count >= 2;
         myWindow.button_NewPreset.Visibility = presetsComplete ? Visibility.Hidden : Visibility.Visible;
      }

      protected virtual void setPresetGuiData(int hotkeyIndex, int presetIndex)
      {
         PresetSection presetSection = hotkeys[hotkeyIndex].presets[presetIndex];
         float value;

         presetSection.chkUseSepSettings.IsChecked = presetSection.useSepSettings;
         presetSection.chkSaveSepSettings.IsChecked = presetSection.saveSepSettings;

         // The box is ticked only when the stored text decodes, so a missing or unreadable
         // Separation shows unticked, and readGuiPresets then removes the key on the next
         // read-back.
         presetSection.chkSeparation.IsChecked = hexToFloat(presetSection.separation, out value);
         if (presetSection.chkSeparation.IsChecked == true)
         {
            // The decoded value goes into the slider; the text box next to it shows it through the
            // binding made in makePresetGui.
            presetSection.sliderSeparation.Value = value;
         }

         presetSection.chkConvergence.IsChecked = hexToFloat(presetSection.convergence, out value);
         if (presetSection.chkConvergence.IsChecked == true)
         {
            // Shown with a dot and up to ten decimals whatever the user's culture, e.g. 0x40A00000
            // shows as 5 and 0x3E800000 as 0.25.
            presetSection.textBoxConvergence.Text = value.ToString("0.##########", CultureInfo.InvariantCulture);
         }

         // Relies on makePresetGui having made one row per constant in the same order, so row i
         // shows constant i.
         for (int constIndex = 0; constIndex < presetSection.constants.Count; ++constIndex)
         {
            presetSection.comboBoxShaderConsts[constIndex].SelectedValue = presetSection.constants[constIndex].keyName;
            if (hexToFloat(presetSection.constants[constIndex].keyValue, out value))
            {
               presetSection.textBoxShaderConsts[constIndex].Text = value.ToString("0.##########", CultureInfo.InvariantCulture);
            }
            else
            {
               // Text that is not hex, such as 1.5, is shown as written; readGuiPresets later
               // parses it as a decimal float and stores its hex form.
               presetSection.textBoxShaderConsts[constIndex].Text = presetSection.constants[constIndex].keyValue;
            }
            // Rows holding a loaded constant start ticked; the single empty row made for a preset
            // without constants keeps the unticked state from makeGuiShaderConst.
            presetSection.chkShaderConsts[constIndex].IsChecked = true;
         }
      }

      /// <summary>
      /// Appends one constant row to the preset's three parallel lists of check boxes, name lists
      /// and value boxes, so index i in each list belongs to the same row; makeConstButton adds the
      /// New constant button used by addNewConst_Click.
      /// </summary>
      public virtual Grid makeGuiShaderConst(int hotkeyIndex, int presetIndex, bool makeConstButton)
      {
         PresetSection presetSection = hotkeys[hotkeyIndex].presets[presetIndex];
         Grid grid = new Grid() { Style = (Style)myWindow.FindResource("GridFixConfig") };

         CheckBox checkBox = new CheckBox() { Style = (Style)myWindow.FindResource("CheckBoxStyle1"), IsChecked = false };
         checkBox.SetResourceReference(FrameworkElement.ToolTipProperty, "chkShaderConstToolTip");
         presetSection.chkShaderConsts.Add(checkBox);

         ComboBox comboBox = new ComboBox()
         {
            Style = (Style)myWindow.FindResource("ComboBoxStyle1"),
            Margin = new Thickness(20, 0, 0, 0),
            Width = 120,
            HorizontalAlignment = HorizontalAlignment.Left
         };
         comboBox.SetResourceReference(FrameworkElement.ToolTipProperty, "chbShaderConstToolTip");
         // Offers Const1 to Const20 followed by any other constant names already in the preset;
         // Union drops the names that are in both.
         foreach (string constName in Enumerable.Range(1, 20).Select(i => "Const" + i).Union(presetSection.constants.Select(c => c.keyName)))
         {
            comboBox.Items.Add(constName);
         }
         // The handler also fires when setPresetGuiData selects the loaded names, not only on user
         // choices.
         comboBox.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(shaderConst_SelectionChanged));
         presetSection.comboBoxShaderConsts.Add(comboBox);

         TextBox textBox = new TextBox()
         {
            Style = (Style)myWindow.FindResource("EditBox"),
            Width = 150,
            Margin = new Thickness(180, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left
         };
         textBox.SetResourceReference(FrameworkElement.ToolTipProperty, "tbShaderConstToolTip");
         textBox.KeyDown += textBox_KeyDown;
         presetSection.textBoxShaderConsts.Add(textBox);

         // The name list and the value box are both enabled only while the row's check box is
         // ticked.
         comboBox.SetBinding(UIElement.IsEnabledProperty, new Binding("IsChecked") { Source = checkBox });
         textBox.SetBinding(UIElement.IsEnabledProperty, new Binding("IsChecked") { Source = checkBox });

         grid.Children.Add(checkBox);
         grid.Children.Add(comboBox);
         grid.Children.Add(textBox);

         if (makeConstButton)
         {
            // The Tag carries the preset's section name, e.g. PRES3, which addNewConst_Click uses
            // to find the preset again.
            Button button = new Button()
            {
               Tag = presetSection.name,
               HorizontalAlignment = HorizontalAlignment.Right,
               Style = (Style)myWindow.FindResource("ButtonAddPreset")
            };
            button.SetResourceReference(ContentControl.ContentProperty, "NewConstant");
            button.SetResourceReference(FrameworkElement.ToolTipProperty, "NewConstantToolTip");
            button.Click += addNewConst_Click;
            grid.Children.Add(button);
         }

         return grid;
      }

      /// <summary>
      /// A shader constant can be chosen once per preset
      /// </summary>
      protected void shaderConst_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         ComboBox comboBox = (ComboBox)sender;
         // The handler only gets the combo box, so the owning preset is found by searching every
         // preset of every hotkey for it.
         PresetSection presetSection = hotkeys.SelectMany(x => x.presets).FirstOrDefault(x => x.comboBoxShaderConsts.Contains(comboBox));
         // If another row of the same preset already shows this name, the choice is undone by
         // clearing the selection; that clear raises this event again with a null value, which the
         // null check lets pass without change.
         if (comboBox.SelectedValue != null && presetSection != null &&
             presetSection.comboBoxShaderConsts.Any(x => x != comboBox && Equals(x.SelectedValue, comboBox.SelectedValue)))
         {
            comboBox.SelectedIndex = -1;
         }
      }

      protected void textBox_KeyDown(object sender, KeyEventArgs e)
      {
         myWindow.textBox_KeyDown(sender, e);
      }

      #endregion

      #region Read and Save Gui

      /// <summary>
      /// Writes the shown hotkey's key, type, preset list and name into iniData, then its presets,
      /// and finally rebuilds hotkeys from iniData; only hotkeyIndex is read because the panel
      /// shows one hotkey at a time.
      /// </summary>
      public virtual void readGuiHotkeys(int hotkeyIndex)
      {
         if (hotkeys.Count > 0)
         {
            KeySection keySection = hotkeys[hotkeyIndex];

            string keyString = Convert.ToString(myWindow.textBox_Key.Tag);
            // An empty Tag means no key was pressed, so the stored Key is left as it was instead
            // of being cleared.
            if (keyString != "")
            {
               keySection.key = KeyHelper.GetVirtualKeyCodeFromWpfKeyName(keyString, false);
               modifyIniKey(keySection.name, "Key", keySection.key, true);
            }
            if (myWindow.comboBox_KeyType.SelectedValue != null)
            {
               keySection.keyType = myWindow.comboBox_KeyType.SelectedValue.ToString();
            }
            // Type is written on every call, 2 for Hold and 1 for Cycle, even when the list was
            // not touched.
            modifyIniKey(keySection.name, "Type", keySection.keyType == KeyTypeHold ? "2" : "1", true);
            // Presets is rebuilt from the kept presets in list order, e.g. presets 1 and 4 give
            // "1, 4", so a removed preset drops out of the list here.
            modifyIniKey(keySection.name, "Presets", string.Join(", ", keySection.presets.Select(x => x.number)), true);

            // The section exists at this point because the modifyIniKey calls above create it when
            // it is missing.
            List<Comment> comments = iniData.Sections.GetSectionData(keySection.name).Comments;
            if (comments.Count > 0)
            {
               // The last comment is overwritten even with empty text, while a new comment is
               // added only for non-empty text, so an unnamed section does not gain an empty
               // comment.
               comments[comments.Count - 1].Content = myWindow.textBox_HotkeySectionName.Text;
            }
            else if (myWindow.textBox_HotkeySectionName.Text != "")
            {
               comments.Add(new Comment(myWindow.textBox_HotkeySectionName.Text));
            }

            readGuiPresets(hotkeyIndex);

            // Rebuilding makes new KeySection and PresetSection objects, so the controls tied to
            // the old ones are no longer reached through hotkeys until the panel is built again,
            // as saveChanges does next.
            readIniObject();
         }
      }

      /// <summary>
      /// Writes the preset settings and constants of the hotkey's presets and the default preset
      /// </summary>
      protected void readGuiPresets(int hotkeyIndex)
      {
         foreach (PresetSection presetSection in hotkeys[hotkeyIndex].presets)
         {
            // These check boxes are set from bools in setPresetGuiData, so the cast to bool
            // expects IsChecked to hold true or false.
            bool boolvalue = (bool)presetSection.chkUseSepSettings.IsChecked;
            // A ticked box writes True, an unticked one removes the key, and readKeySection reads
            // a missing key as false, so both states come back as they were saved.
            modifyIniKey(presetSection.name, "UseSepSettings", boolvalue.ToString(), boolvalue);

            boolvalue = (bool)presetSection.chkSaveSepSettings.IsChecked;
            modifyIniKey(presetSection.name, "SaveSepSettings", boolvalue.ToString(), boolvalue);
            // UseByDef has no control; it is carried over as read, or true for the first preset of
            // a new hotkey, and removed when null.
            modifyIniKey(presetSection.name, "UseByDef", presetSection.useByDef, presetSection.useByDef != null);

            if (presetSection.chkSeparation.IsChecked == false)
            {
               modifyIniKey(presetSection.name, "Separation", null, false);
            }
            else
            {

               // The slider value is stored as hex bits, e.g. 50 becomes 0x42480000.
               modifyIniKey(presetSection.name, "Separation", floatToHex((float)presetSection.sliderSeparation.Value), true);

            }

            if (presetSection.chkConvergence.IsChecked == false)
            {
               modifyIniKey(presetSection.name, "Convergence", null, false);
            }
            else
            {
               // A comma is turned into a dot so either decimal mark works, e.g. 0,5 becomes 0.5
               // and is stored as 0x3F000000; text that does not parse leaves the previous
               // Convergence in iniData unchanged.
               string tbConv = presetSection.textBoxConvergence.Text.Replace(",", ".");

               float result = 0;

               if (float.TryParse(tbConv, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
               {
                  modifyIniKey(presetSection.name, "Convergence", floatToHex(result), true);
               }
            }

            // All constants as loaded are removed first and only the ticked rows are written back,
            // so unticking a row or renaming its constant removes the old key from the file.
            foreach (Const c in presetSection.constants)
            {

               modifyIniKey(presetSection.name, c.keyName, null, false);
            }
            for (int i = 0; i < presetSection.comboBoxShaderConsts.Count; ++i)
            {
               if (presetSection.comboBoxShaderConsts[i].SelectedIndex > -1 &&
                  (bool)presetSection.chkShaderConsts[i].IsChecked == true)
               {
                  string keyName = presetSection.comboBoxShaderConsts[i].SelectedValue.ToString();
                  string value = presetSection.textBoxShaderConsts[i].Text.Replace(",", ".");

                  float result = 0;

                  // A value that does not parse is not written, and since the old key was removed
                  // above, that constant is gone from the section.
                  if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                  {
                     modifyIniKey(presetSection.name, keyName, floatToHex(result), true);
                  }
               }
            }


            // The default preset is written as its number only, e.g. PRES3 gives DefPreset=3, and
            // only into an existing General section; an unticked box or no selection removes
            // DefPreset.
            if (myWindow.comboBox_DefaultPreset.SelectedIndex > -1)
            {
               if (myWindow.checkBox_DefaultPreset.IsChecked == true)
               {
                  Match m = Regex.Match((string)myWindow.comboBox_DefaultPreset.SelectedValue, @"[0-9]+", RegexOptions.IgnoreCase);
                  if (iniData["General"] != null)
                  {
                     modifyIniKey("General", "DefPreset", m.Value, true);
                  }
               }
               else
               {
                  modifyIniKey("General", "DefPreset", null, false);
               }
            }
            else
            {
               modifyIniKey("General", "DefPreset", null, false);
            }
         }
      }

      /// <summary>
      /// Reads the selected hotkey's GUI into iniData and rebuilds the panel, then writes files
      /// only when every hotkey has a key bound; otherwise it shows the BindHotkeyError dialog and
      /// writes nothing.
      /// </summary>
      public virtual void saveChanges(FixProfile fixProfile)
      {
         string iniCustomBasepath = Path.Combine(fixProfile.FixProfilePath, "ini_files");

         readGuiHotkeys(myWindow.comboBox_Hotkeys.SelectedIndex);
         // Needed after readGuiHotkeys because its readIniObject call replaced the preset objects
         // the old panel belonged to.
         createAndSetHotkeyGui(myWindow.comboBox_Hotkeys.SelectedIndex);

         if (checkHotkeyFields() == true)
         {


            // For an installed fix each active ini path gets the same content, and a copy goes to
            // ini_files in the profile folder, named after the first active file, e.g.
            // DX9Settings.ini gives DX9Settings_custom.ini.
            if (fixProfile.FixInstalled == true &&
            fixProfile.ActiveIniPaths.Count > 0)
            {
               foreach (var activeIniPath in fixProfile.ActiveIniPaths)
               {
                  iniParser.WriteFile(activeIniPath, iniData);
               }
               //write custom ini:
               string customIniName = Path.GetFileNameWithoutExtension(fixProfile.ActiveIniPaths[0]) + "_custom.ini";
               string customIniPath = Path.Combine(iniCustomBasepath, customIniName);

               if(!Directory.Exists(iniCustomBasepath))
               {
                  Directory.CreateDirectory(iniCustomBasepath);
               }

               iniParser.WriteFile(customIniPath, iniData);
            }
            else
            {
               // Here the data goes only to the _custom.ini copy, whose path is then shown in
               // label_IniPath01 before setConfigIniPaths is called with the profile.
               if (fixProfile.DefaultIniPath == fixProfile.ActiveIniPaths[0]) //case 1: 3dm_123 has no ini files
               {
                  string customIniName = Path.GetFileNameWithoutExtension(fixProfile.DefaultIniPath) + "_custom.ini";
                  string customIniPath = Path.Combine(iniCustomBasepath, customIniName);

                  iniParser.WriteFile(customIniPath, iniData);
                  myWindow.label_IniPath01.Content = customIniPath;
                  myWindow.visionHelper.setConfigIniPaths(fixProfile);
               }
               else //case 2: 3dm_123 has ini files but profile is not installed
               {
                  // Only the first active path is written in this case, and no _custom.ini copy is
                  // made.
                  iniParser.WriteFile(fixProfile.ActiveIniPaths[0], iniData);
               }
            }

            CustomDialog customDialog = new CustomDialog((string)myWindow.FindResource("ChangesSaved"),
               DialogButtons.OK, 404, 216);
            customDialog.ShowDialog();
         }
         else
         {
            CustomDialog customDialog = new CustomDialog((string)myWindow.FindResource("BindHotkeyError"),
               DialogButtons.OK, 404, 216);
            customDialog.ShowDialog();
         }
      }
      #endregion

      #region Edit Guis

      /// <summary>
      /// Adds a KEY section object with the next free number, type Cycle and one preset with
      /// UseByDef true; nothing reaches iniData until readGuiHotkeys writes it.
      /// </summary>
      public virtual void createNewHotkey()
      {
         KeySection keySection = new KeySection();
         keySection.number = getNextHotkeyNumber();
         keySection.name = "KEY" + keySection.number;
         keySection.keyType = KeyTypeCycle;
         hotkeys.Add(keySection);
         int hotkeyIndex = hotkeys.Count - 1;
         // makeNewPresetData returns the index of the preset it appended, which is used to mark
         // that preset as UseByDef.
         hotkeys[hotkeyIndex].presets[makeNewPresetData(hotkeyIndex)].useByDef = "true";

         myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
         // The item is added and selected with the handler detached, so the window's selection
         // logic does not run; the panel is built directly below instead.
         myWindow.comboBox_Hotkeys.Items.Add(new ComboBoxItem() { Content = "Not assigned" });
         myWindow.comboBox_Hotkeys.SelectedIndex = hotkeyIndex;
         myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));

         createAndSetHotkeyGui(hotkeyIndex);
         enableManagementGui();
         myWindow.checkBox_DefaultPreset.IsEnabled = true;
      }

      /// <summary>
      /// A new preset for the hotkey, numbered after all presets of the file
      /// </summary>
      protected virtual int makeNewPresetData(int hotkeyIndex)
      {
         // Starts one above the highest preset number in hotkeys, with non-numeric numbers counted
         // as 0, and the loop below raises it past any PRES section in iniData, even ones no
         // hotkey lists: presets 1 and 2 plus an unlisted PRES7 give 8.
         int presetNumber = 1 + hotkeys.SelectMany(x => x.presets).Select(x => int.TryParse(x.number, out int number) ? number : 0).DefaultIfEmpty(0).Max();
         foreach (SectionData sectionData in iniData.Sections)
         {
            Match match = Regex.Match(sectionData.SectionName, @"^PRES([0-9]+)$", RegexOptions.IgnoreCase);
            if (match.Success && int.Parse(match.Groups[1].Value) >= presetNumber)
            {
               presetNumber = int.Parse(match.Groups[1].Value) + 1;
            }
         }

         PresetSection presetSection = new PresetSection();
         presetSection.number = presetNumber.ToString();
         presetSection.name = "PRES" + presetSection.number;
         // A new preset starts with both UseSepSettings and SaveSepSettings true, so
         // readGuiPresets writes both keys unless the boxes are unticked.
         presetSection.useSepSettings = true;
         presetSection.saveSepSettings = true;
         hotkeys[hotkeyIndex].presets.Add(presetSection);

         return hotkeys[hotkeyIndex].presets.Count - 1;
      }

      /// <summary>
      /// Appends one preset panel without rebuilding the others and adds its name to the
      /// default-preset list so it can be chosen before saving.
      /// </summary>
      public virtual void createNewPreset(int hotkeyIndex)
      {
         int presetIndex = makeNewPresetData(hotkeyIndex);
         makePresetGui(hotkeyIndex, presetIndex);
         setPresetGuiData(hotkeyIndex, presetIndex);
         myWindow.comboBox_DefaultPreset.Items.Add(hotkeys[hotkeyIndex].presets[presetIndex].name);
         showNewPresetButton(hotkeyIndex);
      }

      /// <summary>
      /// Removes the hotkey's PRES and KEY sections from iniData at once, clears DefPreset when it
      /// pointed at one of those presets, then drops the combo item at the same index and shows the
      /// last remaining hotkey.
      /// </summary>
      public virtual void removeHotkey(int hotkeyIndex)
      {
         if (hotkeyIndex >= 0)
         {
            foreach (PresetSection presetSection in hotkeys[hotkeyIndex].presets)
            {
               iniData.Sections.RemoveSection(presetSection.name);
               // DefPreset holds a bare number, so it is compared with the preset's number, e.g.
               // DefPreset=3 matches PRES3.
               if (iniData["General"]?["DefPreset"] == presetSection.number)
               {
                  modifyIniKey("General", "DefPreset", null, false);
               }
            }
            iniData.Sections.RemoveSection(hotkeys[hotkeyIndex].name);
            hotkeys.RemoveAt(hotkeyIndex);
            // With no hotkeys left any DefPreset is removed, including one that pointed at a
            // preset no hotkey listed.
            if (hotkeys.Count == 0)
            {
               modifyIniKey("General", "DefPreset", null, false);
            }

            myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
            myWindow.comboBox_Hotkeys.Items.RemoveAt(hotkeyIndex);
            // Selects the last remaining item, or none (-1) when the list is empty.
            myWindow.comboBox_Hotkeys.SelectedIndex = hotkeys.Count - 1;
            myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));

            if (hotkeys.Count > 0)
            {
               createAndSetHotkeyGui(hotkeys.Count - 1);
            }
         }
         // Also runs for a negative index when the list is already empty, so the panel is reset in
         // that case too.
         if (hotkeys.Count == 0)
         {
            resetAndDisableHotkeyGui();
         }
      }

      /// <summary>
      /// Uses the combo box selection as the hotkey index, so it acts on the hotkey whose panel is
      /// shown; the preset's index matches its panel index in WrapPanel_Presets because both are
      /// built in the same order.
      /// </summary>
      public virtual void removePreset(string presetName)
      {
         int hotkeyIndex = myWindow.comboBox_Hotkeys.SelectedIndex;
         int presetIndex = findPresetIndexByName(presetName, hotkeyIndex);
         if (presetIndex >= 0)
         {
            // The PRES section leaves iniData at once, while the KEY section's Presets value is
            // rewritten only on the next readGuiHotkeys.
            iniData.Sections.RemoveSection(presetName);
            hotkeys[hotkeyIndex].presets.RemoveAt(presetIndex);
            myWindow.WrapPanel_Presets.Children.RemoveAt(presetIndex);
            showNewPresetButton(hotkeyIndex);
         }
      }

      protected virtual void removePreset_Click(object sender, RoutedEventArgs e)
      {
         // The sender's Name is taken as the PRES section name to remove.
         removePreset(((Button)sender).Name);
      }

      /// <summary>
      /// Hides the clicked button and appends a row that has its own New constant button, so only
      /// the newest row offers one; the row goes into the stack panel makePresetGui stored on the
      /// preset.
      /// </summary>
      protected virtual void addNewConst_Click(object sender, RoutedEventArgs e)
      {
         ((Button)sender).Visibility = Visibility.Hidden;
         string presetName = ((Button)sender).Tag.ToString();
         int hotkeyIndex = myWindow.comboBox_Hotkeys.SelectedIndex;
         int presetIndex = findPresetIndexByName(presetName, hotkeyIndex);
         Grid grid = makeGuiShaderConst(hotkeyIndex, presetIndex, true);
         this.hotkeys[hotkeyIndex].presets[presetIndex].stackPanel.Children.Add(grid);
      }

      /// <summary>
      /// True only when every hotkey has a non-empty Key; with no hotkeys it returns true, so a
      /// file without hotkeys can be saved.
      /// </summary>
      public virtual bool checkHotkeyFields()
      {
         foreach (KeySection hotkey in hotkeys)
         {
            if ((hotkey.key == "") || (hotkey.key == null))
            {
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// One above the highest number found in any hotkey name, e.g. KEY1 and KEY4 give 5, so gaps
      /// are not refilled; names without digits count as 0, so they also give 1.
      /// </summary>
      protected virtual string getNextHotkeyNumber()
      {
         int i = 0;

         if (this.hotkeys.Count == 0)
            return "1";

         foreach (KeySection section in this.hotkeys)
         {
            if (section.name != null)
            {
               Match match = Regex.Match(section.name, @"[0-9]+", RegexOptions.IgnoreCase);
               if (match.Success)
               {
                  int parsedNumber = -1;
                  if (int.TryParse(match.Value, out parsedNumber))
                  {
                     if (parsedNumber > i)
                        i = parsedNumber;
                  }
               }
            }
         }

         return (i+1).ToString();
      }

      /// <summary>
      /// Builds the panel for one preset and stores each control on its PresetSection for
      /// setPresetGuiData and readGuiPresets; panels are appended to WrapPanel_Presets, so calls
      /// must follow preset order for panel index to match preset index.
      /// </summary>
      protected virtual void makePresetGui(int hotkeyIndex, int presetIndex)
      {
         Grid gridPreset = new Grid() {
            Margin = new Thickness(0, 15, 15, 0),
         };

         GroupBox groupBoxPresetSection = new GroupBox()
         {
            Header = "Preset: " + hotkeys[hotkeyIndex].presets[presetIndex].number,
            Style = (Style)myWindow.FindResource("GroupBoxStyle1")
         };

         StackPanel stackPanelPreset = new StackPanel();
         hotkeys[hotkeyIndex].presets[presetIndex].stackPanel = stackPanelPreset;

         Grid gridUseSepSetting = new Grid() { Style = (Style)myWindow.FindResource("GridFixConfig") };

         CheckBox chkBoxUseSepSetting = new CheckBox() { Style = (Style)myWindow.FindResource("CheckBoxStyle1") };
         chkBoxUseSepSetting.SetResourceReference(ContentControl.ContentProperty, "UseStereoSettings");
         chkBoxUseSepSetting.SetResourceReference(FrameworkElement.ToolTipProperty, "UseStereoSettingsToolTip");
         hotkeys[hotkeyIndex].presets[presetIndex].chkUseSepSettings = chkBoxUseSepSetting;

         Grid gridSaveSeparation = new Grid() { Style = (Style)myWindow.FindResource("GridFixConfig") };

         CheckBox chkBoxSaveSeparation = new CheckBox() { Style = (Style)myWindow.FindResource("CheckBoxStyle1") };
         chkBoxSaveSeparation.SetResourceReference(ContentControl.ContentProperty, "SaveStereoSettings");
         chkBoxSaveSeparation.SetResourceReference(FrameworkElement.ToolTipProperty, "SaveStereoSettingsToolTip");
         hotkeys[hotkeyIndex].presets[presetIndex].chkSaveSepSettings = chkBoxSaveSeparation;

         Grid gridSeparation = new Grid() { Style = (Style)myWindow.FindResource("GridFixConfig") };

         CheckBox chkBoxSeparation = new CheckBox()
         {
            Style = (Style)myWindow.FindResource("CheckBoxStyle1"),
         };
         chkBoxSeparation.SetResourceReference(ContentControl.ContentProperty, "StereoSeparation");
         chkBoxSeparation.SetResourceReference(FrameworkElement.ToolTipProperty, "chkStereoSeparationToolTip");

         hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation = chkBoxSeparation;

         Slider sliderSeparation = new Slider()
         {
            Style = (Style)myWindow.FindResource("SliderStyle1"),
            Width = 117,
            Margin = new Thickness(180, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
         };
         sliderSeparation.SetResourceReference(FrameworkElement.ToolTipProperty, "sliderStereoSeparationToolTip");
         hotkeys[hotkeyIndex].presets[presetIndex].sliderSeparation = sliderSeparation;


         TextBox textBoxSeparation = new TextBox()
         {
            Width = 30,
            Margin = new Thickness(300, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
            Style = (Style)myWindow.FindResource("EditBox"),
         };
         textBoxSeparation.SetResourceReference(FrameworkElement.ToolTipProperty, "sliderStereoSeparationToolTip");
         textBoxSeparation.KeyDown += textBox_KeyDown;

         // The text box shows the slider's Value through a binding; readGuiPresets reads only the
         // slider, so typed text is saved only once the binding has passed it to the slider, which
         // for a TextBox happens when it loses focus.
         Binding separationBind = new Binding("Value");
         separationBind.Source = sliderSeparation;
         textBoxSeparation.SetBinding(TextBox.TextProperty, separationBind);

         Binding isCheckedBindSeparation = new Binding("IsChecked");
         isCheckedBindSeparation.Source = chkBoxSeparation;
         sliderSeparation.SetBinding(UIElement.IsEnabledProperty, isCheckedBindSeparation);

         Binding isCheckedBindtbSeparation = new Binding("IsChecked");
         isCheckedBindtbSeparation.Source = chkBoxSeparation;
         textBoxSeparation.SetBinding(UIElement.IsEnabledProperty, isCheckedBindtbSeparation);




         Grid gridConvergence = new Grid() { Style = (Style)myWindow.FindResource("GridFixConfig") };

         CheckBox chkBoxConvergence = new CheckBox()
         {
            Content = "Convergence:",
            Style = (Style)myWindow.FindResource("CheckBoxStyle1"),
         };
         chkBoxConvergence.SetResourceReference(ContentControl.ContentProperty, "Convergence");
         chkBoxConvergence.SetResourceReference(FrameworkElement.ToolTipProperty, "chkConvergenceToolTip");
         hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence = chkBoxConvergence;

         TextBox textBoxConvergence = new TextBox()
         {
            Style = (Style)myWindow.FindResource("EditBox"),
            Width = 150,
            Margin = new Thickness(180, 0, 0, 0),
            HorizontalAlignment = HorizontalAlignment.Left,
         };
         textBoxConvergence.SetResourceReference(FrameworkElement.ToolTipProperty, "tbConvergenceToolTip");
         textBoxConvergence.KeyDown += textBox_KeyDown;
         hotkeys[hotkeyIndex].presets[presetIndex].textBoxConvergence = textBoxConvergence;

         Binding isCheckedBind = new Binding("IsChecked");
         isCheckedBind.Source = chkBoxConvergence;

         textBoxConvergence.SetBinding(UIElement.IsEnabledProperty, isCheckedBind);


         List<Grid> gridShaderConsts = new List<Grid>();
         // The three lists are cleared because a rebuilt panel makes new rows; leftover entries
         // would shift row i away from constant i.
         hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts.Clear();
         hotkeys[hotkeyIndex].presets[presetIndex].comboBoxShaderConsts.Clear();
         hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts.Clear();

         // numConsts becomes the index of the last row, which gets the New constant button: three
         // constants give rows 0 to 2 with the button on row 2, and no constants leave it at 0 for
         // the single empty row.
         int numConsts = hotkeys[hotkeyIndex].presets[presetIndex].constants.Count;
         if (numConsts > 0)
         {
            numConsts--;
         }
         int j = 0;
         // A do-while so every preset gets at least one row, even with no constants.
         do
         {
            if (j == numConsts)
            {
               gridShaderConsts.Add(makeGuiShaderConst(hotkeyIndex, presetIndex, true));
            }
            else
            {
               gridShaderConsts.Add(makeGuiShaderConst(hotkeyIndex, presetIndex, false));
            }
            j++;
         }
         while (j < hotkeys[hotkeyIndex].presets[presetIndex].constants.Count);

         gridPreset.Children.Add(groupBoxPresetSection);

         groupBoxPresetSection.Content = stackPanelPreset;

         stackPanelPreset.Children.Add(gridUseSepSetting);

         gridUseSepSetting.Children.Add(chkBoxUseSepSetting);

         stackPanelPreset.Children.Add(gridSaveSeparation);
         gridSaveSeparation.Children.Add(chkBoxSaveSeparation);

         stackPanelPreset.Children.Add(gridSeparation);
         gridSeparation.Children.Add(chkBoxSeparation);
         gridSeparation.Children.Add(sliderSeparation);
         gridSeparation.Children.Add(textBoxSeparation);

         stackPanelPreset.Children.Add(gridConvergence);
         gridConvergence.Children.Add(chkBoxConvergence);
         gridConvergence.Children.Add(textBoxConvergence);


         foreach (Grid gridConst in gridShaderConsts)
         {
            stackPanelPreset.Children.Add(gridConst);
         }


         // Appending here is what ties a panel's position to its preset index, which removePreset
         // relies on.
         myWindow.WrapPanel_Presets.Children.Add(gridPreset);
      }

      /// <summary>
      /// Writes each hotkey and its presets to the console from the objects, with the hex strings
      /// as stored, so it shows the values last read from iniData and not the current state of the
      /// panel.
      /// </summary>
      public virtual void printHotKeyData()
      {
         foreach (KeySection ks in hotkeys)
         {
            Console.WriteLine("******************** Hotkey: " + ks.name + " ********************");
            Console.WriteLine("Name: " + ks.name);
            Console.WriteLine("Number: " + ks.number);
            Console.WriteLine("Key: " + ks.key);

            foreach (PresetSection presetSection in ks.presets)
            {
               Console.WriteLine();
               Console.WriteLine("****** Preset: " + presetSection.name + " ******");
               Console.WriteLine("number: " + presetSection.number);

               foreach (Const c in presetSection.constants)
               {
                  Console.WriteLine("constKeyName: " + c.keyName);
                  Console.WriteLine("constKeyValue: " + c.keyValue);
               }
               Console.WriteLine("useByDef: " + presetSection.useByDef);

               Console.WriteLine("useSepSettings: " + presetSection.useSepSettings);
               Console.WriteLine("saveSepSettings: " + presetSection.saveSepSettings);
               Console.WriteLine("convergence: " + presetSection.convergence);
               Console.WriteLine("separation: " + presetSection.separation);
            }
            Console.WriteLine();
            Console.WriteLine();
         }
      }

      #endregion
   }
}
