/*
 * Maps an INI layout in which the General section holds PresetNKey entries, each paired with a
 * PresetN section, onto KeySection and PresetSection objects, and keeps the WPF window in step
 * with them. readIniFile and readIniObject rebuild the hotkeys list from iniData.
 * createAndSetHotkeyGui fills the controls for one hotkey index. readGuiHotkeys writes the edits
 * back into iniData and then rebuilds the list from it. createNewHotkey and removeHotkey change
 * the list, the ini sections and comboBox_Hotkeys together. That combo box's items are expected to
 * line up index for index with hotkeys, so the two must always be added to and removed from at the
 * same position.
 */
using FixManager.Helpers;
using FixManager.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace FixManager.Wrapper
{
   public class HelixOld : Helix
   {
      #region ReadIni

      /// <summary>
      /// Starts from a fresh parser and an empty hotkey list on every call. A missing file yields
      /// an empty IniData rather than an error, so later calls can still index iniData.
      /// </summary>
      public override void readIniFile(string filePath)
      {
         iniParser = new IniParser.FileIniDataParser();
         hotkeys.Clear();

         if (System.IO.File.Exists(filePath))
         {
            // Hotkeys are only discovered when a General section exists; without it the list stays
            // empty and the management GUI is not enabled.
            iniData = iniParser.ReadFile(filePath);

            if (iniData["General"] != null)
            {
               List<string> hotkeyNumbers = getHotkeyNumbers();

               foreach (string numberStr in hotkeyNumbers)
               {
                  hotkeys.Add(readKey(numberStr));
               }
            }
         }
         else
         {
            iniData = new IniParser.Model.IniData();
         }

         if (hotkeys.Count > 0)
         {
            enableManagementGui();
         }
      }

      /// <summary>
      /// Same discovery as readIniFile but over the iniData already in memory, so edits written
      /// into iniData by readGuiHotkeys are picked up without touching the file.
      /// </summary>
      public override void readIniObject()
      {
         hotkeys.Clear();

         if (iniData["General"] != null)
         {

            List<string> hotkeyNumbers = getHotkeyNumbers();
            foreach (string numberStr in hotkeyNumbers)
            {
               hotkeys.Add(readKey(numberStr));
            }
         }
         if (hotkeys.Count > 0)
         {
            enableManagementGui();
         }
      }

      /// <summary>
      /// Rebuilds the section name from the number, so "12" becomes key "Preset12Key" and preset
      /// section "Preset12". The stored key is the raw General value, later treated as a virtual
      /// key code.
      /// </summary>
      private KeySection readKey(string keyNumber)
      {
         KeySection keySection = new KeySection();

         keySection.name = "Preset" + keyNumber + "Key";
         keySection.number = keyNumber;
         keySection.key = iniData["General"][keySection.name];

         // Adds a preset only when the matching PresetN section exists, so readPresetSection is
         // never reached with a missing section from here, and a hotkey holds zero or one preset.
         if (iniData["Preset" + keySection.number] != null)
         {
            keySection.presets.Add(readPresetSection(keySection.number));
         }

         return keySection;
      }

      /// <summary>
      /// Returns null when the section is absent; otherwise copies the flags, the separation and
      /// convergence strings, and the section's constants.
      /// </summary>
      private PresetSection readPresetSection(string sectionNumber)
      {
         string presetSectionName = "Preset" + sectionNumber;
         if (iniData[presetSectionName] != null)
         {
            PresetSection presetSection = new PresetSection();

            presetSection.name = presetSectionName;
            presetSection.number = sectionNumber;

            if (iniData[presetSectionName] != null)
            {
               presetSection.useByDef = iniData[presetSectionName]["UseByDef"];
               // Convert.ToBoolean turns a missing (null) value into false. Text other than true
               // or false throws FormatException, which is not caught here and leaves the load
               // unfinished.
               presetSection.useSepSettings = Convert.ToBoolean(iniData[presetSectionName]["UseSepSettings"]);
               presetSection.saveSepSettings = Convert.ToBoolean(iniData[presetSectionName]["SaveSepSettings"]);

               // A failure reading Separation or Convergence is only logged, so the preset is
               // still returned with that field left null.
               try
               {
                  presetSection.separation = iniData[presetSectionName]["Separation"];
               }
               catch (Exception e)
               {
                  VisionHelper.LogError(e);
               }
               try
               {
                  presetSection.convergence = iniData[presetSectionName]["Convergence"];
               }
               catch (Exception e)
               {
                  VisionHelper.LogError(e);

               }

               presetSection.constants = getConstsInPresetSection(presetSectionName);
            }
            return presetSection;
         }

         return null;
      }

      /// <summary>
      /// Collects the number part of every General key that matches PresetNKey, ignoring case, in
      /// the order the keys appear. "Preset07Key" gives "07", and the leading zero is kept because
      /// the number stays a string.
      /// </summary>
      private List<string> getHotkeyNumbers()
      {
         List<string> hotkeyNumbers = new List<string>();

         if (iniData["General"] != null)
         {
            foreach (var key in iniData.Sections.GetSectionData("General").Keys)
            {
               if (Regex.Match(key.KeyName, @"^Preset[0-9]+Key$", RegexOptions.IgnoreCase).Success)
               {
                  // The anchored pattern above guarantees that the key contains exactly one run of
                  // digits, so the first match is that number.
                  Match m = Regex.Match(key.KeyName, @"[0-9]+", RegexOptions.IgnoreCase);
                  hotkeyNumbers.Add(m.Value);
               }
            }

            return hotkeyNumbers;
         }

         return hotkeyNumbers;
      }
      #endregion

      #region GUI

      #region Functions

      /// <summary>
      /// Empties the hotkey list and every list control, then disables editing. It collapses the
      /// key-type, delay, transition, input-type and Xbox controls, which nothing in this class
      /// fills, and shows the key box, default preset and section-name fields that it does use.
      /// </summary>
      public override void resetAndDisableHotkeyGui()
      {
         hotkeys.Clear();

         myWindow.groupBox_HotkeyManagement.IsEnabled = false;

         myWindow.Grid_PresetManagement.IsEnabled = false;
         myWindow.textBox_Key.Text = "";

         myWindow.comboBox_DefaultPreset.Items.Clear() ;
         myWindow.comboBox_Hotkeys.Items.Clear() ;
         myWindow.WrapPanel_Presets.Children.Clear() ;
         
         myWindow.Grid_KeyType.Visibility = Visibility.Collapsed;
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

      /// <summary>
      /// hotkeyIndex must be a valid index into hotkeys. The stored key, a virtual key code,
      /// becomes a WPF key name kept in the Tag for saving back, while the localized name is what
      /// the user sees.
      /// </summary>
      protected override void setHotkeyGuiData(int hotkeyIndex)
      {
         Console.WriteLine(hotkeyIndex);
         Console.WriteLine(hotkeys.Count);
         string keyString = KeyHelper.GetWpfKeyNameFromVirtualKeyCode(hotkeys[hotkeyIndex].key);

         myWindow.textBox_Key.Tag = keyString;
         myWindow.textBox_Key.Text = KeyHelper.GetLocalizedKeyFromWpfKey(keyString);

         // The section name shown to the user is kept as a comment on the hotkey's General key,
         // not as an ini value.
         int numComm = 0;
         if (iniData["General"] != null && iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name) != null)
         {
            numComm = iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments.Count;
         }

         int c_index = 0;
         // With one or two comments the first is used; with three or more the last is used. For
         // example, 4 comments select index 3 and 2 comments select index 0. readGuiHotkeys writes
         // to the same position.
         if (numComm > 2)
         {
            c_index = numComm - 1;
         }

         if (numComm > 0)
         {
            string sectionComment = iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments[c_index].Content;
            // A leading '/' left over from the comment syntax is dropped, so "/Cockpit" shows as
            // "Cockpit".
            if (sectionComment != "" && sectionComment != null && sectionComment[0] == '/')
            {
               sectionComment = sectionComment.Substring(1, sectionComment.Length - 1);
            }
            myWindow.textBox_HotkeySectionName.Text = sectionComment;
         }
         else
         {
            myWindow.textBox_HotkeySectionName.Text = "";
         }

         fillComboBoxDefaultPreset();
      }


      /// <summary>
      /// Does nothing when there are no hotkeys. Otherwise it clears the preset panel before
      /// rebuilding it so that presets from the previously selected hotkey do not remain.
      /// </summary>
      public override void createAndSetHotkeyGui(int hotkeyIndex)
      {
         if (hotkeys.Count > 0)
         {
            myWindow.WrapPanel_Presets.Children.Clear();
            setHotkeyGuiData(hotkeyIndex);

            Console.WriteLine("createAndSetHotkeyGui");
            for (int i = 0; i < hotkeys[hotkeyIndex].presets.Count; ++i)
            {
               makePresetGui(hotkeyIndex, i);
               setPresetGuiData(hotkeyIndex, i);
            }

            // The New Preset button is hidden as soon as the hotkey has any preset, so the GUI
            // offers at most one preset per hotkey through it.
            if (hotkeys[hotkeyIndex].presets.Count > 0)
            {
               myWindow.button_NewPreset.Visibility = Visibility.Hidden;
            }
            else
            {
               myWindow.button_NewPreset.Visibility = Visibility.Visible;
            }
         }
      }

      /// <summary>
      /// Lists the presets of every hotkey by section name. DefPreset stores only the number, so
      /// "Preset" plus that number selects the matching item; DefPreset=3 selects "Preset3".
      /// </summary>
      public void fillComboBoxDefaultPreset()
      {
         myWindow.comboBox_DefaultPreset.Items.Clear();

         foreach (KeySection ks in hotkeys)
         {
            foreach (PresetSection presetSection in ks.presets)
            {
               myWindow.comboBox_DefaultPreset.Items.Add(presetSection.name);
            }
         }

         // Without a General section, the checkbox and the current selection are left as they
         // were.
         if (iniData["General"] != null)
         {
            string defPresetKey = iniData["General"]["DefPreset"];
            if (defPresetKey != null)
            {
               myWindow.checkBox_DefaultPreset.IsChecked = true;
               myWindow.comboBox_DefaultPreset.SelectedValue = "Preset" + defPresetKey;
            }
            else
            {
               myWindow.comboBox_DefaultPreset.SelectedIndex = -1;

               myWindow.checkBox_DefaultPreset.IsChecked = false;
            }
         }
      }
      #endregion

      #region Read and Save Gui

      /// <summary>
      /// Writes the GUI state for one hotkey into iniData, then reloads hotkeys from iniData, so
      /// only what reached iniData survives in the list.
      /// </summary>
      public override void readGuiHotkeys(int hotkeyIndex)
      {
         Console.WriteLine("Read Gui old, hotkeyIndex: " + hotkeyIndex.ToString());


         Console.WriteLine("Schreibe in Hotkey Index: " + hotkeyIndex.ToString());
         if (hotkeys.Count > 0)
         {

            string keyString = Convert.ToString(myWindow.textBox_Key.Tag);
            // An empty Tag means no key was chosen, so the key value and its section-name comment
            // are left unchanged.
            if (keyString != "")
            {
               hotkeys[hotkeyIndex].key = KeyHelper.GetVirtualKeyCodeFromWpfKeyName(keyString, false);
               modifyIniKey("General", hotkeys[hotkeyIndex].name, hotkeys[hotkeyIndex].key.ToString(), true);

               // Mirrors the comment position rule in setHotkeyGuiData. With no comment, one is
               // added only for a non-empty name; with one or two, the first is overwritten; with
               // three or more, the last is overwritten.
               int numComm = iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments.Count;

               if (numComm == 0 && myWindow.textBox_HotkeySectionName.Text != "")
               {
                  iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments.Add(
                     new IniParser.Model.Comment
                     (myWindow.textBox_HotkeySectionName.Text));
               }
               else if(numComm < 3 && numComm > 0)
               {
                  iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments[0].Content = 
                     myWindow.textBox_HotkeySectionName.Text;
               }
               else if (numComm >= 3)
               {
                  iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments[numComm - 1].Content =
                     myWindow.textBox_HotkeySectionName.Text;
               }

            }


            // Presets must be written into iniData before readIniObject rebuilds the list from it,
            // otherwise their edits would be lost.
            readGuiPresets(hotkeyIndex);

            readIniObject();
         }
      }


      #endregion

      #region Edit Guis 

      /// <summary>
      /// Appends a hotkey with one preset and selects it in the combo box, then builds its GUI.
      /// </summary>
      public override void createNewHotkey()
      {
         Console.WriteLine("Erschaffe hotkey!");
         int hotkeyPos = makeNewHotkeyData();
         int presetPos = makeNewPresetData(hotkeyPos);
         
         Console.WriteLine("Overall Hotkey Number: " + hotkeys.Count.ToString());
         // The selection handler is detached while the item is added and selected, so the
         // programmatic change does not trigger it; the GUI is then built explicitly for the new
         // index.
         myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
         hotkeys[hotkeyPos].presets[presetPos].useByDef = "true";

         ComboBoxItem item = new ComboBoxItem();
         item.Content = "Not assigned";

         myWindow.comboBox_Hotkeys.Items.Add(item);
         // The new item's index equals the new hotkey's index, since both were appended last.
         myWindow.comboBox_Hotkeys.SelectedIndex = hotkeys.Count - 1;
          
         myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
         createAndSetHotkeyGui(hotkeyPos);

         enableManagementGui();

         if (hotkeys[hotkeyPos].presets.Count > 0)
         {
            myWindow.checkBox_DefaultPreset.IsEnabled = true;
         }
      }

      /// <summary>
      /// Appends an empty KeySection whose key is not set yet and returns its index. Its name
      /// follows the PresetNKey pattern that getHotkeyNumbers recognises when reloading.
      /// </summary>
      private int makeNewHotkeyData()
      {
         KeySection keySection = new KeySection();

         keySection.number = getNextHotkeyNumber();
         keySection.name = "Preset" + keySection.number + "Key";

         hotkeys.Add(keySection);

         return (hotkeys.Count - 1);
      }

      /// <summary>
      /// The preset reuses the hotkey's number, so hotkey "5" gets section "Preset5", matching the
      /// pairing that readKey expects.
      /// </summary>
      private int makeNewPresetData(int hotkeyIndex)
      {
         myWindow.checkBox_DefaultPreset.IsEnabled = true;
         PresetSection presetSection = new PresetSection();

         presetSection.number = hotkeys[hotkeyIndex].number;
         presetSection.name = "Preset" + presetSection.number;
         presetSection.useSepSettings = true;
         presetSection.saveSepSettings = true;

         hotkeys[hotkeyIndex].presets.Add(presetSection);

         return hotkeys[hotkeyIndex].presets.Count - 1;

      }

      /// <summary>
      /// Builds the new preset's controls and adds its name to the default-preset list so that it
      /// can be chosen without refilling that list.
      /// </summary>
      public override void createNewPreset(int hotkeyIndex)
      {
         int presetPos = makeNewPresetData(hotkeyIndex);
         makePresetGui(hotkeyIndex, presetPos);
         setPresetGuiData(hotkeyIndex, presetPos);
         myWindow.comboBox_DefaultPreset.Items.Add(hotkeys[hotkeyIndex].presets[presetPos].name);
      }

      /// <summary>
      /// Removes the hotkey's preset sections and its General key from iniData, then the matching
      /// list entry and combo box item at the same index.
      /// </summary>
      public override void removeHotkey(int hotkeyIndex)
      {
         Console.WriteLine("Lösche Index: " + hotkeyIndex.ToString());
         if (hotkeyIndex >= 0)
         {
            foreach (PresetSection presetSection in hotkeys[hotkeyIndex].presets)
            {
               iniData.Sections.RemoveSection(presetSection.name);
               Console.WriteLine("Lösche Preset aus Ini: " + presetSection.name);
               // DefPreset holds a preset number, so it is cleared when it points at a preset
               // being deleted.
               if (iniData["General"]?["DefPreset"] == presetSection.number)
               {
                  modifyIniKey("General", "DefPreset", null, false);
               }
            }

            modifyIniKey("General", hotkeys[hotkeyIndex].name, null, false);
            hotkeys.RemoveAt(hotkeyIndex);
            // Once no hotkeys remain, DefPreset is cleared even if it pointed elsewhere.
            if(hotkeys.Count == 0)
            {
               modifyIniKey("General", "DefPreset", null, false);
            }
            myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
            myWindow.comboBox_Hotkeys.Items.RemoveAt(hotkeyIndex);

            // After removal the last remaining hotkey is selected; an empty list gives -1, which
            // clears the selection and skips rebuilding the GUI.
            int newSelInd = hotkeys.Count - 1;

            myWindow.comboBox_Hotkeys.SelectedIndex = newSelInd;

            myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));

            if (newSelInd >= 0)
            {
               Console.WriteLine("Setze Gui Daten für Index: " + hotkeyIndex.ToString());
               createAndSetHotkeyGui(newSelInd);
            }
         }
         // Also runs for a negative index, so an empty list always ends with the GUI reset and
         // disabled.
         if (hotkeys.Count == 0)
         {
            resetAndDisableHotkeyGui();
         }
      }

      #endregion
      
      #endregion
   }

   /// <summary>
   /// Holds one hotkey: its General key name and number, the key value and its presets. Only name,
   /// number, key and presets are used in this file.
   /// </summary>
   public class KeySection : IComparable<KeySection>
   {
      public string name;
      public string number;
      public string key;
      public string keyType;
      public int delay;
      public string comment;
      public int releaseDelay;
      public int transition;
      public int releaseTransition;
      public string transitionType;
      public string releaseTransitionType;
      public List<PresetSection> presets = new List<PresetSection>();

      /// <summary>
      /// Orders by the key string, not numerically, so "10" sorts before "9". A null key throws
      /// NullReferenceException.
      /// </summary>
      public int CompareTo(KeySection other)
      {
         return key.CompareTo(other.key);
      }
   }

   /// <summary>
   /// A single name and value pair for a preset's constant, along with the text box that shows it.
   /// </summary>
   public class Const
   {
      public string keyName;
      public string keyValue;
      public TextBox textBoxConstant;

      public Const() { }

      public Const(string name, string value)
      {
         keyName = name;
         keyValue = value;
      }
   }

   /// <summary>
   /// Holds one PresetN section's values read from the ini, together with the controls that show
   /// them in the window.
   /// </summary>
   public class PresetSection
   {
      public string name;
      public string number;
      /// <summary>
      /// Kept as a string, and set to "true" for presets that createNewHotkey creates.
      /// </summary>
      public string useByDef;
      public bool useSepSettings;
      public bool saveSepSettings;
      public string convergence;
      public string separation;

      public CheckBox chkUseSepSettings;
      public CheckBox chkSaveSepSettings;
      public CheckBox chkConvergence;
      public CheckBox chkSeparation;
      public TextBox textBoxConvergence;
      public Slider sliderSeparation;
      public StackPanel stackPanel;

      public List<Const> constants = new List<Const>();
      public List<CheckBox> chkShaderConsts = new List<CheckBox>();
      public List<TextBox> textBoxShaderConsts = new List<TextBox>();
      public List<ComboBox> comboBoxShaderConsts = new List<ComboBox>();
   }

}
