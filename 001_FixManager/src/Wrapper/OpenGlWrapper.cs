/*
 * Loads stereo hotkey definitions from an INI file into the inherited hotkeys list, shows one
 * hotkey at a time in the main window, and hands edited values back to modifyIniKey. readIniFile
 * or readIniObject pass each matching INI value to readKey. createAndSetHotkeyGui then builds
 * preset controls with makePresetGui and fills them with setPresetGuiData, storing the controls on
 * each PresetSection. readGuiHotkeys reads those same controls back, builds a NewKeyShortcut value
 * and rebuilds the list through readIniObject. Several branches depend on the current profile's
 * WrapperVersion, compared against 6.12 for shader constants and 7.19 for the key type words.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FixManager.Helpers;
using FixManager.Model;
using IniParser;
using IniParser.Model;
using System.IO;
using System.Windows.Controls.Primitives;

namespace FixManager.Wrapper
{
  /// <summary>
  /// Hotkey handling for profiles whose hotkeys are stored as function-style INI values; every GUI
  /// method reads the current profile from myWindow.collectionView, so a current item must exist
  /// before any version-dependent call.
  /// </summary>
  public class OpenGlWrapper : Helix
  {
    /// <summary>
    /// Gamepad buttons offered in the Xbox combo box; KeyCode strings are compared as text against
    /// the first field of a key value and are never parsed as numbers, so a stored Xbox key stays
    /// in this exact spelling.
    /// </summary>
    public static List<XboxButton> XboxButtons = new List<XboxButton>
    {
      new XboxButton("XB_DPAD_UP", "0x0001"),
      new XboxButton("XB_DPAD_DOWN", "0x0002"),
      new XboxButton("XB_DPAD_LEFT", "0x0004"),
      new XboxButton("XB_DPAD_RIGHT", "0x0008"),
      new XboxButton("XB_START", "0x0010"),
      new XboxButton("XB_BACK", "0x0020"),
      new XboxButton("XB_LEFT_THUMB", "0x0040"),
      new XboxButton("XB_RIGHT_THUMB", "0x0080"),
      new XboxButton("XB_LEFT_SHOULDER", "0x0100"),
      new XboxButton("XB_RIGHT_SHOULDER", "0x0200"),
      new XboxButton("XB_A", "0x1000"),
      new XboxButton("XB_B", "0x2000"),
      new XboxButton("XB_X", "0x4000"),
      new XboxButton("XB_Y", "0x8000")
    };


    /// <summary>
    /// Replaces the hotkey list with the entries found in the file at filePath, or starts an empty
    /// IniData when the file does not exist, in which case the list stays empty.
    /// </summary>
    public override void readIniFile(string filePath)
    {
      this.iniParser = new FileIniDataParser();
      // Sets the text the INI library puts around the assignment sign when it writes key-value
      // pairs.
      this.iniParser.Parser.Configuration.AssigmentSpacer = " ";

      this.hotkeys.Clear();
      if (File.Exists(filePath))
      {
        this.iniData = this.iniParser.ReadFile(filePath);

        if (this.iniData["Alternative_3D_Settings"] != null)
        {
          foreach (KeyData key in this.iniData.Sections.GetSectionData("Alternative_3D_Settings").Keys)
          {
            // Only values shaped like NewKeyShortcut(...) are hotkeys here; the prefix test
            // ignores case, so newkeyshortcut( and NEWKEYSHORTCUT( both match, while other keys in
            // the section are skipped.
            if (key.Value.ToLower().StartsWith("newkeyshortcut(") && key.Value.EndsWith(")"))
              this.hotkeys.Add(this.readKey(key));
          }
        }

        if (this.iniData["Key_Settings"] != null)
        {
          // The older Depth3D form lives in its own section but uses the same comma field layout,
          // so readKey parses both forms.
          foreach (KeyData key in this.iniData.Sections.GetSectionData("Key_Settings").Keys)
          {
            if (key.Value.ToLower().StartsWith("newdepth3dkey(") && key.Value.EndsWith(")"))
              this.hotkeys.Add(this.readKey(key));
          }
        }
      }
      else
      {
        this.iniData = new IniData();
      }

      // The management GUI is only enabled when at least one hotkey was found; an empty list
      // leaves its state unchanged.
      if (this.hotkeys.Count > 0)
        this.enableManagementGui();

      this.printHotKeyData();
    }

    /// <summary>
    /// Same parsing as readIniFile, but from the iniData already in memory, so readGuiHotkeys can
    /// call it after an edit to rebuild the list without touching the file. The KeySection and
    /// PresetSection objects are new, so they do not hold the controls currently on screen.
    /// </summary>
    public override void readIniObject()
    {
      this.hotkeys.Clear();

      if (this.iniData["Alternative_3D_Settings"] != null)
      {
        foreach (KeyData key in this.iniData.Sections.GetSectionData("Alternative_3D_Settings").Keys)
        {
          if (key.Value.ToLower().StartsWith("newkeyshortcut(") && key.Value.EndsWith(")"))
            this.hotkeys.Add(this.readKey(key));
        }
      }

      if (this.iniData["Key_Settings"] != null)
      {
        foreach (KeyData key in this.iniData.Sections.GetSectionData("Key_Settings").Keys)
        {
          if (key.Value.ToLower().StartsWith("newdepth3dkey(") && key.Value.EndsWith(")"))
            this.hotkeys.Add(this.readKey(key));
        }
      }

      if (this.hotkeys.Count > 0)
        this.enableManagementGui();

      this.printHotKeyData();
    }

    /// <summary>
    /// Returns true only when both strings parse and A is numerically below B; an empty or
    /// unparsable version returns false, so callers treat an unknown version like a recent one and
    /// enable shader constants and the toggle/hold words.
    /// </summary>
    public bool isOpenGlWrapperVersionSmallerThanVersionB(string versionA, string versionB)
    {
      if (!string.IsNullOrEmpty(versionA) && !string.IsNullOrEmpty(versionB))
      {
        // Only versionA is cleaned. "7.18 Beta" becomes "7.18 ", which NumberStyles.Any still
        // parses as 7.18, less than 7.19. "4.19.19" has two dots and would not parse as a float,
        // so it is replaced by "4.2". Versions compare as decimals, so "7.2" counts as larger than
        // "7.19".
        versionA = versionA.Replace("Pre", "").Replace("Beta", "").Replace("4.19.19", "4.2").Replace("(", "").Replace(")", "");

        float vA, vB;
        if (float.TryParse(versionA, NumberStyles.Any, CultureInfo.InvariantCulture, out vA) &&
                 float.TryParse(versionB, NumberStyles.Any, CultureInfo.InvariantCulture, out vB) &&
                 vA < vB)
        {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Builds one KeySection from an INI entry: the comment first, then key, separation,
    /// convergence, optional x/y/z/w constants and the key type from the comma-separated argument
    /// list.
    /// </summary>
    private KeySection readKey(KeyData keyData)
    {
      var key = new KeySection();

      // The first leading comment is used unless it starts with "Examples. Remove", in which case
      // the inline comment is used instead; when there are no leading comments, the inline comment
      // is used if it is not empty.
      if (keyData.Comments.Count > 0)
      {
        if (!keyData.Comments[0].Content.StartsWith("Examples. Remove"))
          key.comment = keyData.Comments[0].Content;
        else
            if (keyData.InlineComment != null && !string.IsNullOrEmpty(keyData.InlineComment.Content))
          key.comment = keyData.InlineComment.Content;
      }
      else
          if (keyData.InlineComment != null && !string.IsNullOrEmpty(keyData.InlineComment.Content))
        key.comment = keyData.InlineComment.Content;

      // Takes everything between the first "(" and the last character. For "NewKeyShortcut(0x20,
      // 50.0, 0.5, hold)" (37 chars): startIndex 15, length 37-15-1 = 21, giving "0x20, 50.0, 0.5,
      // hold".
      var startIndex = keyData.Value.IndexOf("(") + 1;
      var length = keyData.Value.Length - startIndex - 1;
      var kSData = keyData.Value.Substring(startIndex, length);

      string[] dataList = kSData.Split(",".ToCharArray());

      // With fewer than four fields only the comment is set; name, key and presets stay at their
      // KeySection defaults.
      if (dataList.Length >= 4)
      {
        // An Xbox code is matched after trimming and kept as written; anything else is read as
        // hexadecimal and stored as a decimal string, so "0x20" becomes "32".
        if (XboxButtons.Find(x => x.KeyCode == dataList[0].Trim()) != null)
          key.key = dataList[0];
        else
        try
        {
          key.key = (Convert.ToInt32(dataList[0], 16)).ToString();
        }
        catch (Exception ex)
        {
          VisionHelper.LogError(ex);
        }

        // The key type is always the last field, whatever the count, so both the 4-field and
        // 8-field layouts end with it.
        key.keyType = dataList[dataList.Length - 1].Trim();

        key.name = keyData.KeyName;

        PresetSection p = new PresetSection();
        p.separation = dataList[1].Trim();
        p.convergence = dataList[2].Trim();


        // Throws if no profile is current, because WrapperVersion is read from the cast item.
        FixProfile fixProfile = (FixProfile)myWindow.collectionView.CurrentItem;
        // Constants are read only for exactly eight fields (key, separation, convergence, x, y, z,
        // w, type) on wrapper 6.12 or later; otherwise the preset keeps its default constants.
        if (dataList.Length == 8 &&
           !this.isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "6.12"))
          p.constants = new List<Const>
          {
            new Const("x", dataList[3].Trim()),
            new Const("y", dataList[4].Trim()),
            new Const("z", dataList[5].Trim()),
            new Const("w", dataList[6].Trim())
          };

        key.presets.Add(p);
      }

      return key;
    }

    /// <summary>
    /// Binds the Xbox button list to the combo box and selects the first entry while the
    /// SelectionChanged handler is detached, so this setup does not run the handler; re-adding
    /// afterwards also leaves exactly one subscription.
    /// </summary>
    public void fillComboboxXboxKeys()
    {
      myWindow.comboBox_XboxButtons.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_XboxButtons_SelectionChanged));
      myWindow.comboBox_XboxButtons.ItemsSource = XboxButtons;
      myWindow.comboBox_XboxButtons.SelectedIndex = 0;
      myWindow.comboBox_XboxButtons.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_XboxButtons_SelectionChanged));
    }

    /// <summary>
    /// Returns false if any hotkey has a null or empty key, for example one whose hex field failed
    /// to parse or whose key box was cleared; an empty list returns true.
    /// </summary>
    public override Boolean checkHotkeyFields()
    {
      foreach (KeySection key in this.hotkeys)
      {
        if (string.IsNullOrEmpty(key.key))
          return false;
      }
      return true;
    }

    /// <summary>
    /// Clears both the data and the GUI built from it, then disables and hides the preset area;
    /// removeHotkey calls it once the last hotkey is gone.
    /// </summary>
    public override void resetAndDisableHotkeyGui()
    {
      this.hotkeys.Clear();
      myWindow.groupBox_HotkeyManagement.IsEnabled = false;
      myWindow.Grid_PresetManagement.IsEnabled = false;
      myWindow.textBox_Key.Text = "";

      myWindow.comboBox_DefaultPreset.Items.Clear();
      myWindow.comboBox_Hotkeys.Items.Clear();
      myWindow.WrapPanel_Presets.Children.Clear();

      myWindow.Grid_PresetManagement.Visibility = Visibility.Hidden;
    }

    /// <summary>
    /// Shows the key, key type and comment of one hotkey; hotkeyIndex must be a valid list index.
    /// </summary>
    protected override void setHotkeyGuiData(int hotkeyIndex)
    {
      Console.WriteLine(hotkeyIndex);
      Console.WriteLine(this.hotkeys.Count);

      // A stored key equal to an Xbox code switches the input to the gamepad combo box (input type
      // 1); any other value is treated as a virtual key code and shown in the key text box (input
      // type 0).
      XboxButton xboxButton = XboxButtons.Find(x => x.KeyCode == this.hotkeys[hotkeyIndex].key);
      if (xboxButton != null)
      {
        myWindow.comboBox_XboxButtons.SelectedItem = xboxButton;
        // The input type handler is detached while its index changes so that showing stored data
        // does not run the handler as a user change.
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
        // The WPF key name goes into Tag and the localized name into Text; readGuiHotkeys converts
        // Tag back to a virtual key code.
        string wpfKayName = KeyHelper.GetWpfKeyNameFromVirtualKeyCode(this.hotkeys[hotkeyIndex].key);

        myWindow.textBox_Key.Tag = wpfKayName;
        myWindow.textBox_Key.Text = KeyHelper.GetLocalizedKeyFromWpfKey(wpfKayName);
        myWindow.comboBox_InputType.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));
        myWindow.comboBox_InputType.SelectedIndex = 0;
        myWindow.comboBox_InputType.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_InputType_SelectionChanged));

        myWindow.comboBox_XboxButtons.Visibility = Visibility.Hidden;
        myWindow.textBox_Key.Visibility = Visibility.Visible;
      }

      // Old and new words map to the same entries: "true"/"toggle" select index 1 and
      // "false"/"hold" index 0. "one-time" selects index 2 only if the combo box has a third item;
      // otherwise, and for any unknown word, the previous selection stays.
      if (String.Equals(this.hotkeys[hotkeyIndex].keyType, "true", StringComparison.OrdinalIgnoreCase)
          || String.Equals(this.hotkeys[hotkeyIndex].keyType, "toggle", StringComparison.OrdinalIgnoreCase))
        myWindow.comboBox_KeyType.SelectedIndex = 1;
      else if (String.Equals(this.hotkeys[hotkeyIndex].keyType, "false", StringComparison.OrdinalIgnoreCase)
               || String.Equals(this.hotkeys[hotkeyIndex].keyType, "hold", StringComparison.OrdinalIgnoreCase))
        myWindow.comboBox_KeyType.SelectedIndex = 0;
      else if (String.Equals(this.hotkeys[hotkeyIndex].keyType, "one-time", StringComparison.OrdinalIgnoreCase)
               && myWindow.comboBox_KeyType.Items.Count > 2)
        myWindow.comboBox_KeyType.SelectedIndex = 2;

      myWindow.textBox_HotkeySectionName.Text = this.hotkeys[hotkeyIndex].comment;
    }

    /// <summary>
    /// Rebuilds the preset panel for one hotkey. For each preset makePresetGui must run before
    /// setPresetGuiData, because the second writes into the controls the first stores on the
    /// preset. Nothing happens when the list is empty.
    /// </summary>
    public override void createAndSetHotkeyGui(int hotkeyIndex)
    {
      if (this.hotkeys.Count > 0)
      {
        myWindow.WrapPanel_Presets.Children.Clear();
        this.setHotkeyGuiData(hotkeyIndex);

        for (int i = 0; i < this.hotkeys[hotkeyIndex].presets.Count; i++)
        {
          this.makePresetGui(hotkeyIndex, i);
          this.setPresetGuiData(hotkeyIndex, i);
        }

      }
    }

    /// <summary>
    /// Reads the shown controls back into the hotkey at hotkeyIndex and builds its INI value. The
    /// controls for that hotkey must have been built by createAndSetHotkeyGui first.
    /// </summary>
    public override void readGuiHotkeys(int hotkeyIndex)
    {
      Console.WriteLine("Read Gui old, hotkeyIndex: " + hotkeyIndex);
      Console.WriteLine("Schreibe in Hotkey Index: " + hotkeyIndex);

      if (hotkeys.Count > 0)
      {
        if (myWindow.comboBox_InputType.SelectedIndex == 0)
        {
          // An empty Tag means no key was captured and stores "", which checkHotkeyFields then
          // rejects.
          if (Convert.ToString(myWindow.textBox_Key.Tag) != "")
            this.hotkeys[hotkeyIndex].key = KeyHelper.GetVirtualKeyCodeFromWpfKeyName(Convert.ToString(myWindow.textBox_Key.Tag), true);
          else
            this.hotkeys[hotkeyIndex].key = "";
        }
        else
        {
          // Throws if no Xbox button is selected, because SelectedItem is cast and dereferenced.
          string xboxButton = ((XboxButton)myWindow.comboBox_XboxButtons.SelectedItem).KeyCode;
          this.hotkeys[hotkeyIndex].key = xboxButton;
        }

        FixProfile fixProfile = (FixProfile)myWindow.collectionView.CurrentItem;

        if (myWindow.comboBox_KeyType.SelectedIndex == 0)
        {
          // Wrappers older than 7.19 get "false"/"true"; newer or unknown versions get
          // "hold"/"toggle". Index 2 is always "one-time"; any other index keeps the old type.
          if (isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "7.19"))
            this.hotkeys[hotkeyIndex].keyType = "false";
          else
            this.hotkeys[hotkeyIndex].keyType = "hold";
        }
        else if (myWindow.comboBox_KeyType.SelectedIndex == 1)
        {
          if (isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "7.19"))
            this.hotkeys[hotkeyIndex].keyType = "true";
          else
            this.hotkeys[hotkeyIndex].keyType = "toggle";
        }
        else if (myWindow.comboBox_KeyType.SelectedIndex == 2)
          this.hotkeys[hotkeyIndex].keyType = "one-time";

        string presetPart = "";
        foreach (PresetSection preset in this.hotkeys[hotkeyIndex].presets)
        {
          bool? boolNullable;

          boolNullable = preset.chkSeparation.IsChecked;
          bool @checked = false;
          // True only when IsChecked is explicitly false; an indeterminate (null) box falls to the
          // else branch and writes the slider value.
          if ((boolNullable.GetValueOrDefault() == @checked & boolNullable.HasValue))
          {
            // -1.0 marks an unused setting; setPresetGuiData shows any separation below 1 and any
            // negative convergence as unchecked.
            preset.separation = "-1.0";
          }
          else
            preset.separation = preset.sliderSeparation.Value.ToString("0.0", CultureInfo.InvariantCulture);

          boolNullable = preset.chkConvergence.IsChecked;
          @checked = false;
          if ((boolNullable.GetValueOrDefault() == @checked & boolNullable.HasValue))
          {
            preset.convergence = "-1.0";
          }
          else
          {
            //check for invalid chars in convergence
            float temp = 0.0f;
            // A comma is accepted as decimal separator: "0,25" becomes 0.25 and is written as
            // "0.25", and 2 is written as "2.0". If the text does not parse, the previous
            // convergence value is kept.
            if (float.TryParse(preset.textBoxConvergence.Text.Replace(",", "."), NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
              preset.convergence = temp.ToString("0.0#######", CultureInfo.InvariantCulture);
          }

          // Each constant adds one "value, " piece: a checked, parsable, non-negative entry is
          // written with up to ten decimals, and anything else as "-1.0". chkShaderConsts and
          // textBoxShaderConsts must have at least as many entries as constants, which
          // makePresetGui ensures under the same 6.12 test.
          for (int i = 0; i < preset.constants.Count; i++)
          {
            boolNullable = preset.chkShaderConsts[i].IsChecked;
            if (boolNullable.Value)
            {
              string constValue = preset.textBoxShaderConsts[i].Text.Replace(",", ".");
              float temp = 0.0f;
              if (float.TryParse(constValue, NumberStyles.Any, CultureInfo.InvariantCulture, out temp))
                if (temp >= 0.0f)
                  presetPart = presetPart + temp.ToString("0.0#########", CultureInfo.InvariantCulture) + ", ";
                else
                  presetPart += "-1.0, ";
              else
                presetPart += "-1.0, ";
            }
            else
              presetPart += "-1.0, ";
          }
        }

        // Only the first preset's separation and convergence are used, while constant pieces from
        // every preset are concatenated. One preset with x = 1 gives "NewKeyShortcut(32, 50.0,
        // 0.5, 1.0, -1.0, -1.0, -1.0, hold)", eight fields, which readKey reads back with
        // constants.
        string value = "NewKeyShortcut(" + this.hotkeys[hotkeyIndex].key +
                       ", " + this.hotkeys[hotkeyIndex].presets[0].separation +
                       ", " + this.hotkeys[hotkeyIndex].presets[0].convergence +
                       ", " + presetPart + this.hotkeys[hotkeyIndex].keyType + ")";

        // Always written to Alternative_3D_Settings under the hotkey's name, so a hotkey read from
        // Key_Settings is written to this section.
        this.modifyIniKey("Alternative_3D_Settings", this.hotkeys[hotkeyIndex].name, value, true);

        this.hotkeys[hotkeyIndex].comment = myWindow.textBox_HotkeySectionName.Text;
        // The comment text box goes into the key's first INI comment: a non-empty text is added
        // when the key has none, and an existing first comment is overwritten, even with an empty
        // text.
        if (this.iniData["Alternative_3D_Settings"] != null &&
          this.iniData.Sections.GetSectionData("Alternative_3D_Settings").Keys.GetKeyData(this.hotkeys[hotkeyIndex].name) != null)
        {
          int commentsCount = this.iniData.Sections.GetSectionData("Alternative_3D_Settings").Keys.GetKeyData(this.hotkeys[hotkeyIndex].name).Comments.Count;
          if (commentsCount == 0 && myWindow.textBox_HotkeySectionName.Text != "")
            this.iniData.Sections.GetSectionData("Alternative_3D_Settings").Keys.GetKeyData(this.hotkeys[hotkeyIndex].name).Comments.Add(new Comment(myWindow.textBox_HotkeySectionName.Text));
          else if (commentsCount > 0)
            this.iniData.Sections.GetSectionData("Alternative_3D_Settings").Keys.GetKeyData(this.hotkeys[hotkeyIndex].name).Comments[0].Content = myWindow.textBox_HotkeySectionName.Text;
        }
        
        // Rebuilds the hotkey list from the updated iniData so the list matches what would be
        // saved; the controls must be rebuilt before they are read again.
        this.readIniObject();
      }
    }

    /// <summary>
    /// Appends a line break and an "[End]" header to the file text on every call, so calling it
    /// twice adds two headers.
    /// </summary>
    public void reAddEndTagToIniFile(string iniPath)
    {
      string dataSoFar = File.ReadAllText(iniPath) + "\r\n[End]";

      File.WriteAllText(iniPath, dataSoFar);
    }

    public override void saveChanges(FixProfile fixProfile)
    {
    }

    /// <summary>
    /// Adds a hotkey with one preset, adds a matching "Not assigned" entry to the hotkey combo box
    /// and shows it. This keeps combo box entries and list entries at the same indices.
    /// </summary>
    public override void createNewHotkey()
    {
      int newHotkeyIndex = this.makeNewHotkeyData();
      this.makeNewPresetData(newHotkeyIndex);

      Console.WriteLine("Overall Hotkey Number: " + this.hotkeys.Count);
      myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
      ComboBoxItem cboxItem = new ComboBoxItem();
      cboxItem.Content = "Not assigned";
      myWindow.comboBox_Hotkeys.Items.Add(cboxItem);
      // Count - 1 is the index just returned by makeNewHotkeyData; the handler is detached so this
      // selection does not run the user selection handler.
      myWindow.comboBox_Hotkeys.SelectedIndex = this.hotkeys.Count-1;
      myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));

      this.createAndSetHotkeyGui(newHotkeyIndex);
      this.enableManagementGui();
    }

    /// <summary>
    /// Appends a KeySection with a generated "invalidParserLine_" name and a toggle-style key type
    /// matching the wrapper version, and returns its index.
    /// </summary>
    private int makeNewHotkeyData()
    {
      // new KeySection
      var kh = new KeySection();

      // set defaults
      kh.name = "invalidParserLine_" + this.getNextHotkeyNumber();

      // Wrappers older than 7.19 get "true", otherwise "toggle"; setHotkeyGuiData maps both to
      // combo box index 1.
      FixProfile fixProfile = (FixProfile)myWindow.collectionView.CurrentItem;
      if (isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "7.19"))
        kh.keyType = "true";
      else
        kh.keyType = "toggle";

      // add to list
      this.hotkeys.Add(kh);
      return this.hotkeys.Count - 1;
    }

    /// <summary>
    /// Appends an empty preset and, for wrapper 6.12 or later, gives it the four constants x, y, z
    /// and w set to "-1.0", which setPresetGuiData shows as unchecked. The constants are set after
    /// Add on the same object, so the list entry gets them.
    /// </summary>
    protected override int makeNewPresetData(int hotkeyIndex)
    {
      // create new preset
      var ps = new PresetSection();

      // add to list
      this.hotkeys[hotkeyIndex].presets.Add(ps);

      FixProfile fixProfile = (FixProfile)myWindow.collectionView.CurrentItem;
      if (!isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "6.12"))
        ps.constants = new List<Const>
        {
          new Const("x", "-1.0"),
          new Const("y", "-1.0"),
          new Const("z", "-1.0"),
          new Const("w", "-1.0")
        };

      return this.hotkeys[hotkeyIndex].presets.Count - 1;
    }

    /// <summary>
    /// Adds a preset to an existing hotkey and shows it at the end of the panel without rebuilding
    /// the other presets; its name is also added to the default preset combo box.
    /// </summary>
    public override void createNewPreset(int hotkeyIndex)
    {
      int presetIndex = this.makeNewPresetData(hotkeyIndex);
      this.makePresetGui(hotkeyIndex, presetIndex);
      this.setPresetGuiData(hotkeyIndex, presetIndex);
      myWindow.comboBox_DefaultPreset.Items.Add(this.hotkeys[hotkeyIndex].presets[presetIndex].name);
    }

    /// <summary>
    /// Removes the hotkey's INI key by passing a null value to modifyIniKey, then removes the list
    /// entry and the combo box item at the same index. It then selects and shows the last remaining
    /// hotkey.
    /// </summary>
    public override void removeHotkey(int hotkeyIndex)
    {
      Console.WriteLine("Lösche Index: " + hotkeyIndex);
      if (hotkeyIndex >= 0)
      {
        this.modifyIniKey("Alternative_3D_Settings", this.hotkeys[hotkeyIndex].name, null, false);
        this.hotkeys.RemoveAt(hotkeyIndex);

        myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
        myWindow.comboBox_Hotkeys.Items.RemoveAt(hotkeyIndex);
        // With no hotkeys left the index is -1, which clears the combo box selection and skips
        // rebuilding the GUI.
        int index = this.hotkeys.Count - 1;
        myWindow.comboBox_Hotkeys.SelectedIndex = index;
        myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));


        if (index >= 0)
        {
          Console.WriteLine("Setze Gui Daten für Index: " + hotkeyIndex);
          this.createAndSetHotkeyGui(index);
        }
      }

      // Runs even when hotkeyIndex was negative, so an empty list always ends with a disabled and
      // hidden GUI.
      if (this.hotkeys.Count == 0)
        this.resetAndDisableHotkeyGui();
    }

    /// <summary>
    /// Builds one preset box: a separation row (check box, slider, text box), a convergence row
    /// (check box, text box) and, from 6.12 on, four constant rows. Each control is stored on the
    /// PresetSection so that setPresetGuiData and readGuiHotkeys can reach it later.
    /// </summary>
    protected override void makePresetGui(int hotkeyIndex, int presetIndex)
    {
      Grid gridColum = new Grid();
      gridColum.Margin = new Thickness(0, 15, 15, 0);

      GroupBox presetGroupBox = new GroupBox();
      presetGroupBox.Header = "Preset: " + this.hotkeys[hotkeyIndex].presets[presetIndex].number;
      // FindResource throws if a style key is missing from the window's resources.
      presetGroupBox.Style = (Style)myWindow.FindResource("GroupBoxStyle1");

      StackPanel topLevelStackPanel = new StackPanel();
      this.hotkeys[hotkeyIndex].presets[presetIndex].stackPanel = topLevelStackPanel;

      //Separation
      Grid sepGrid = new Grid();
      sepGrid.Style = (Style)myWindow.FindResource("GridFixConfig");

      CheckBox sepToggle = new CheckBox();
      sepToggle.Style = (Style)myWindow.FindResource("CheckBoxStyle1");
      sepToggle.SetResourceReference(ContentControl.ContentProperty, "StereoSeparation");
      sepToggle.SetResourceReference(FrameworkElement.ToolTipProperty, "chkStereoSeparationToolTip");
      this.hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation = sepToggle;

      Slider sepSlider = new Slider();
      sepSlider.Style = (Style)myWindow.FindResource("SliderStyle1");
      sepSlider.SetResourceReference(FrameworkElement.ToolTipProperty, "sliderStereoSeparationToolTip");
      sepSlider.Width = 117;
      sepSlider.Margin = new Thickness(180, 0, 0, 0);
      sepSlider.HorizontalAlignment = HorizontalAlignment.Left;
      this.hotkeys[hotkeyIndex].presets[presetIndex].sliderSeparation = sepSlider;

      TextBox sepTextBox = new TextBox();
      sepTextBox.Style = (Style)myWindow.FindResource("EditBox");
      sepTextBox.Width = 30;
      sepTextBox.Margin = new Thickness(300, 0, 0, 0);
      sepTextBox.SetResourceReference(FrameworkElement.ToolTipProperty, "sliderStereoSeparationToolTip");
      sepTextBox.HorizontalAlignment = HorizontalAlignment.Left;
      sepTextBox.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(this.textBox_KeyDown));

      // The separation text box shows the slider's Value, so the two stay linked without extra
      // handlers.
      Binding GuiBinding = new Binding("Value");
      GuiBinding.Source = sepSlider;
      sepTextBox.SetBinding(TextBox.TextProperty, GuiBinding);

      // Each row's enabled state is bound to its check box, so unchecked values stay visible but
      // cannot be edited. IsEnabledProperty is inherited from UIElement, so the Slider field works
      // for the text boxes too.
      Binding enabledSlider = new Binding("IsChecked");
      enabledSlider.Source = sepToggle;
      sepSlider.SetBinding(Slider.IsEnabledProperty, enabledSlider);

      Binding enabledTextBox = new Binding("IsChecked");
      enabledTextBox.Source = sepToggle;
      sepTextBox.SetBinding(Slider.IsEnabledProperty, enabledTextBox);

      //Convergence
      Grid convGrid = new Grid();
      convGrid.Style = (Style)myWindow.FindResource("GridFixConfig");

      CheckBox convToggle = new CheckBox();
      convToggle.Content = "Convergence:";
      convToggle.Style = (Style)myWindow.FindResource("CheckBoxStyle1");
      convToggle.SetResourceReference(ContentControl.ContentProperty, "Convergence");
      convToggle.SetResourceReference(FrameworkElement.ToolTipProperty, "chkConvergenceToolTip");
      this.hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence = convToggle;

      TextBox convTextBox = new TextBox();
      convTextBox.Style = (Style)myWindow.FindResource("EditBox");
      convTextBox.Width = 150;
      convTextBox.Margin = new Thickness(180, 0, 0, 0);
      convTextBox.SetResourceReference(FrameworkElement.ToolTipProperty, "tbConvergenceToolTip");
      convTextBox.HorizontalAlignment = HorizontalAlignment.Left;
      convTextBox.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(this.textBox_KeyDown));
      this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxConvergence = convTextBox;

      Binding enabledConv = new Binding("IsChecked");
      enabledConv.Source = convToggle;
      convTextBox.SetBinding(Slider.IsEnabledProperty, enabledConv);

      //ShaderConstants
      List<Grid> constGridList = new List<Grid>();
      // The control lists are cleared before makeGuiShaderConst appends to them, so rebuilding a
      // preset does not leave stale controls and index i still matches constant i.
      this.hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts.Clear();
      this.hotkeys[hotkeyIndex].presets[presetIndex].comboBoxShaderConsts.Clear();
      this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts.Clear();
      FixProfile fixProfile = (FixProfile)myWindow.collectionView.CurrentItem;
      // Uses the same 6.12 test as readKey and makeNewPresetData, so controls exist exactly when
      // constants may exist.
      if (!isOpenGlWrapperVersionSmallerThanVersionB(fixProfile.WrapperVersion, "6.12"))
      {
        constGridList.Add(this.makeGuiShaderConst(hotkeyIndex, presetIndex, "x"));
        constGridList.Add(this.makeGuiShaderConst(hotkeyIndex, presetIndex, "y"));
        constGridList.Add(this.makeGuiShaderConst(hotkeyIndex, presetIndex, "z"));
        constGridList.Add(this.makeGuiShaderConst(hotkeyIndex, presetIndex, "w"));
      }

      //Add all to panel
      gridColum.Children.Add(presetGroupBox);
      presetGroupBox.Content = topLevelStackPanel;
      topLevelStackPanel.Children.Add(sepGrid);
      sepGrid.Children.Add(sepToggle);
      sepGrid.Children.Add(sepSlider);
      sepGrid.Children.Add(sepTextBox);
      topLevelStackPanel.Children.Add(convGrid);
      convGrid.Children.Add(convToggle);
      convGrid.Children.Add(convTextBox);
      foreach (Grid grid in constGridList)
        topLevelStackPanel.Children.Add(grid);
      myWindow.WrapPanel_Presets.Children.Add(gridColum);
    }

    /// <summary>
    /// Builds one labelled check box and text box row for a shader constant and appends both
    /// controls to the preset's lists. The call order (x, y, z, w) sets their indices.
    /// </summary>
    public Grid makeGuiShaderConst(int hotkeyIndex, int presetIndex, string constName)
    {
      Grid constGrid = new Grid();
      constGrid.Style = (Style)myWindow.FindResource("GridFixConfig");

      CheckBox constToggle = new CheckBox();
      constToggle.Style = (Style)myWindow.FindResource("CheckBoxStyle1");
      constToggle.Content = constName;
      constToggle.SetResourceReference(FrameworkElement.ToolTipProperty, "chkShaderConstToolTip");
      this.hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts.Add(constToggle);

      TextBox constTextBox = new TextBox();
      constTextBox.Style = (Style)myWindow.FindResource("EditBox");
      constTextBox.Width = 150;
      constTextBox.Margin = new Thickness(180, 0, 0, 0);
      constTextBox.SetResourceReference(FrameworkElement.ToolTipProperty, "tbShaderConstToolTip");
      constTextBox.HorizontalAlignment = HorizontalAlignment.Left;
      constTextBox.AddHandler(TextBox.KeyDownEvent, new KeyEventHandler(this.textBox_KeyDown));
      this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts.Add(constTextBox);

      Binding enabledConsts = new Binding("IsChecked");
      enabledConsts.Source = constToggle;
      constTextBox.SetBinding(Slider.IsEnabledProperty, enabledConsts);
      // Starts unchecked; setPresetGuiData checks it only for a stored value of zero or more.
      constToggle.IsChecked = false;

      constGrid.Children.Add(constToggle);
      constGrid.Children.Add(constTextBox);

      return constGrid;
    }

    /// <summary>
    /// Copies stored strings into the controls built by makePresetGui, which must run first for the
    /// same preset.
    /// </summary>
    protected override void setPresetGuiData(int hotkeyIndex, int presetIndex)
    {
      float result;

      //Separation
      if (float.TryParse(this.hotkeys[hotkeyIndex].presets[presetIndex].separation, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
      {
        // Separation shows as active only from 1 upward and is truncated for the slider: "50.7"
        // sets 50. Values below 1, including "-1.0", only uncheck the box and leave the slider as
        // it is.
        if (result >= 1)
        {
          this.hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation.IsChecked = true;
          this.hotkeys[hotkeyIndex].presets[presetIndex].sliderSeparation.Value = (int)result;
        }
        else
        {
          this.hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation.IsChecked = false;
        }
      }
      else
      {
        this.hotkeys[hotkeyIndex].presets[presetIndex].chkSeparation.IsChecked = false;
      }

      //Convergence
      result = -1f;
      if (float.TryParse(this.hotkeys[hotkeyIndex].presets[presetIndex].convergence, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
      {
        // Any non-negative convergence, including 0 (shown as "0.0"), counts as active; negative
        // or unparsable values uncheck the box.
        if (result >= 0)
        {
          this.hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence.IsChecked = true;
          this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxConvergence.Text = result.ToString("0.0#########", CultureInfo.InvariantCulture);
        }
        else
        {
          this.hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence.IsChecked = false;
        }
      }
      else
      {
        this.hotkeys[hotkeyIndex].presets[presetIndex].chkConvergence.IsChecked = false;
      }

      //Register Constants
      for (int i = 0; i < this.hotkeys[hotkeyIndex].presets[presetIndex].constants.Count; i++)
      {
        result = -1f;
        // A constant that does not parse leaves its check box as makeGuiShaderConst set it, which
        // is unchecked.
        if (float.TryParse(this.hotkeys[hotkeyIndex].presets[presetIndex].constants[i].keyValue, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
        {
          if (result >= 0)
          {
            this.hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts[i].IsChecked = true;
            this.hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts[i].Text = result.ToString("0.0#########", CultureInfo.InvariantCulture);
          }
          else
          {
            this.hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts[i].IsChecked = false;
          }
        }
      }
    }
    /// <summary>
    /// Writes every hotkey and its presets to the console, and is called after each read of the INI
    /// data.
    /// </summary>
    public override void printHotKeyData()
    {
      foreach (KeySection hotkey in this.hotkeys)
      {
        Console.WriteLine("******************** Hotkey: " + hotkey.name + " ********************");
        Console.WriteLine("Name: " + hotkey.name);
        Console.WriteLine("Number: " + hotkey.number);
        Console.WriteLine("Key: " + hotkey.key);
        Console.WriteLine("Key type: " + hotkey.keyType);
        Console.WriteLine("Comment: " + hotkey.comment);

        foreach (PresetSection preset in hotkey.presets)
        {
          Console.WriteLine();
          Console.WriteLine("****** Preset: " + preset.name + " ******");
          Console.WriteLine("number: " + preset.number);
          foreach (Const temp in preset.constants)
          {
            Console.WriteLine("constKeyName: " + temp.keyName);
            Console.WriteLine("constKeyValue: " + temp.keyValue);
          }
          Console.WriteLine("useByDef: " + preset.useByDef);
          Console.WriteLine("useSepSettings: " + preset.useSepSettings.ToString());
          Console.WriteLine("saveSepSettings: " + preset.saveSepSettings.ToString());
          Console.WriteLine("convergence: " + preset.convergence);
          Console.WriteLine("separation: " + preset.separation);
        }

        Console.WriteLine();
        Console.WriteLine();
      }
    }
  }
}
