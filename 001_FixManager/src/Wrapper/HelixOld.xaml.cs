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

      public override void readIniFile(string filePath)
      {
         iniParser = new IniParser.FileIniDataParser();
         hotkeys.Clear();

         if (System.IO.File.Exists(filePath))
         {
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

         if (hotkeys.Count > 0)
         {
            enableManagementGui();
         }
      }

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

      private KeySection readKey(string keyNumber)
      {
         KeySection keySection = new KeySection();

         keySection.name = "Preset" + keyNumber + "Key";
         keySection.number = keyNumber;
         keySection.key = iniData["General"][keySection.name];

         if (iniData["Preset" + keySection.number] != null)
         {
            keySection.presets.Add(readPresetSection(keySection.number));
         }

         return keySection;
      }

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
               presetSection.useSepSettings = Convert.ToBoolean(iniData[presetSectionName]["UseSepSettings"]);
               presetSection.saveSepSettings = Convert.ToBoolean(iniData[presetSectionName]["SaveSepSettings"]);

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

      private List<string> getHotkeyNumbers()
      {
         List<string> hotkeyNumbers = new List<string>();

         if (iniData["General"] != null)
         {
            foreach (var key in iniData.Sections.GetSectionData("General").Keys)
            {
               if (Regex.Match(key.KeyName, @"^Preset[0-9]+Key$", RegexOptions.IgnoreCase).Success)
               {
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

      protected override void setHotkeyGuiData(int hotkeyIndex)
      {
         Console.WriteLine(hotkeyIndex);
         Console.WriteLine(hotkeys.Count);
         string keyString = KeyHelper.GetWpfKeyNameFromVirtualKeyCode(hotkeys[hotkeyIndex].key);

         myWindow.textBox_Key.Tag = keyString;
         myWindow.textBox_Key.Text = KeyHelper.GetLocalizedKeyFromWpfKey(keyString);

         int numComm = 0;
         if (iniData["General"] != null && iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name) != null)
         {
            numComm = iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments.Count;
         }

         int c_index = 0;
         if (numComm > 2)
         {
            c_index = numComm - 1;
         }

         if (numComm > 0)
         {
            string sectionComment = iniData.Sections.GetSectionData("General").Keys.GetKeyData(hotkeys[hotkeyIndex].name).Comments[c_index].Content;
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

      public override void readGuiHotkeys(int hotkeyIndex)
      {
         Console.WriteLine("Read Gui old, hotkeyIndex: " + hotkeyIndex.ToString());


         Console.WriteLine("Schreibe in Hotkey Index: " + hotkeyIndex.ToString());
         if (hotkeys.Count > 0)
         {

            string keyString = Convert.ToString(myWindow.textBox_Key.Tag);
            if (keyString != "")
            {
               hotkeys[hotkeyIndex].key = KeyHelper.GetVirtualKeyCodeFromWpfKeyName(keyString, false);
               modifyIniKey("General", hotkeys[hotkeyIndex].name, hotkeys[hotkeyIndex].key.ToString(), true);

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


            foreach (PresetSection presetSection in hotkeys[hotkeyIndex].presets)
            {
               bool boolvalue = (bool)presetSection.chkUseSepSettings.IsChecked;
               modifyIniKey(presetSection.name, "UseSepSettings", boolvalue.ToString(), boolvalue);

               boolvalue = (bool)presetSection.chkSaveSepSettings.IsChecked;
               modifyIniKey(presetSection.name, "SaveSepSettings", boolvalue.ToString(), boolvalue);

               if (presetSection.chkSeparation.IsChecked == false)
               {
                  modifyIniKey(presetSection.name, "Separation", null, false);
               }
               else
               {

                  modifyIniKey(presetSection.name, "Separation", floatToHex((float)presetSection.sliderSeparation.Value), true);

               }

               if (presetSection.chkConvergence.IsChecked == false)
               {
                  modifyIniKey(presetSection.name, "Convergence", null, false);
               }
               else
               {
                  string tbConv = presetSection.textBoxConvergence.Text.Replace(",", ".");

                  float result = 0;

                  if (float.TryParse(tbConv, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                  {
                     modifyIniKey(presetSection.name, "Convergence", floatToHex(result), true);
                  }
               }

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

                     if (float.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out result))
                     {
                        modifyIniKey(presetSection.name, keyName, floatToHex(result), true);
                     }
                  }
               }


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

            readIniObject();
         }
      }


      public override void saveChanges(FixProfile fixProfile)
      {
         string iniCustomBasepath = Path.Combine(fixProfile.FixProfilePath, "ini_files");

         readGuiHotkeys(myWindow.comboBox_Hotkeys.SelectedIndex);
         createAndSetHotkeyGui(myWindow.comboBox_Hotkeys.SelectedIndex);

         if (checkHotkeyFields() == true)
         {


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

      public override void createNewHotkey()
      {
         Console.WriteLine("Erschaffe hotkey!");
         int hotkeyPos = makeNewHotkeyData();
         int presetPos = makeNewPresetData(hotkeyPos);
         
         Console.WriteLine("Overall Hotkey Number: " + hotkeys.Count.ToString());
         myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
         hotkeys[hotkeyPos].presets[presetPos].useByDef = "true";

         ComboBoxItem item = new ComboBoxItem();
         item.Content = "Not assigned";

         myWindow.comboBox_Hotkeys.Items.Add(item);
         myWindow.comboBox_Hotkeys.SelectedIndex = hotkeys.Count - 1;
          
         myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
         createAndSetHotkeyGui(hotkeyPos);

         enableManagementGui();

         if (hotkeys[hotkeyPos].presets.Count > 0)
         {
            myWindow.checkBox_DefaultPreset.IsEnabled = true;
         }
      }

      private int makeNewHotkeyData()
      {
         KeySection keySection = new KeySection();

         keySection.number = getNextHotkeyNumber();
         keySection.name = "Preset" + keySection.number + "Key";

         hotkeys.Add(keySection);

         return (hotkeys.Count - 1);
      }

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

      public override void createNewPreset(int hotkeyIndex)
      {
         int presetPos = makeNewPresetData(hotkeyIndex);
         makePresetGui(hotkeyIndex, presetPos);
         setPresetGuiData(hotkeyIndex, presetPos);
         myWindow.comboBox_DefaultPreset.Items.Add(hotkeys[hotkeyIndex].presets[presetPos].name);
      }

      public override void removeHotkey(int hotkeyIndex)
      {
         Console.WriteLine("Lösche Index: " + hotkeyIndex.ToString());
         if (hotkeyIndex >= 0)
         {
            foreach (PresetSection presetSection in hotkeys[hotkeyIndex].presets)
            {
               iniData.Sections.RemoveSection(presetSection.name);
               Console.WriteLine("Lösche Preset aus Ini: " + presetSection.name);
            }

            modifyIniKey("General", hotkeys[hotkeyIndex].name, null, false);
            hotkeys.RemoveAt(hotkeyIndex);
            if(hotkeys.Count == 0)
            {
               modifyIniKey("General", "DefPreset", null, false);
            }
            myWindow.comboBox_Hotkeys.RemoveHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));
            myWindow.comboBox_Hotkeys.Items.RemoveAt(hotkeyIndex);

            int newSelInd = hotkeys.Count - 1;

            myWindow.comboBox_Hotkeys.SelectedIndex = newSelInd;

            myWindow.comboBox_Hotkeys.AddHandler(Selector.SelectionChangedEvent, new SelectionChangedEventHandler(myWindow.comboBox_Hotkeys_SelectionChanged));

            if (newSelInd >= 0)
            {
               Console.WriteLine("Setze Gui Daten für Index: " + hotkeyIndex.ToString());
               createAndSetHotkeyGui(newSelInd);
            }
         }
         if (hotkeys.Count == 0)
         {
            resetAndDisableHotkeyGui();
         }
      }

      protected override void makePresetGui(int hotkeyIndex, int presetIndex)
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
         hotkeys[hotkeyIndex].presets[presetIndex].chkShaderConsts.Clear();
         hotkeys[hotkeyIndex].presets[presetIndex].comboBoxShaderConsts.Clear();
         hotkeys[hotkeyIndex].presets[presetIndex].textBoxShaderConsts.Clear();

         int numConsts = hotkeys[hotkeyIndex].presets[presetIndex].constants.Count;
         if (numConsts > 0)
         {
            numConsts--;
         }
         int j = 0;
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


         myWindow.WrapPanel_Presets.Children.Add(gridPreset);
      }

      public override void printHotKeyData()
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
      
      #endregion
   }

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

      public int CompareTo(KeySection other)
      {
         return key.CompareTo(other.key);
      }
   }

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

   public class PresetSection
   {
      public string name;
      public string number;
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
