using FixManager.Helpers;
using FixManager.Model;
using IniParser;
using IniParser.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace FixManager.Wrapper
{
   /// <summary>
   /// The HelixMod wrapper (DX9Settings.ini / DX11Settings.ini) and the base of the other fix wrappers
   /// </summary>
   public class Helix
   {
      public List<KeySection> hotkeys = new List<KeySection>();
      protected IniData iniData;
      protected FileIniDataParser iniParser;
      protected MainWindow myWindow = (MainWindow)Application.Current.MainWindow;

      public virtual void readIniFile(string filePath) { throw new NotImplementedException("issue 6"); }
      public virtual void readIniObject() { throw new NotImplementedException("issue 6"); }
      public virtual void resetAndDisableHotkeyGui() { throw new NotImplementedException("issue 6"); }
      public virtual void createAndSetHotkeyGui(int hotkeyIndex) { throw new NotImplementedException("issue 6"); }
      public virtual void fillComboBoxHotkeys() { throw new NotImplementedException("issue 6"); }
      public virtual void readGuiHotkeys(int hotkeyIndex) { throw new NotImplementedException("issue 6"); }
      public virtual void saveChanges(FixProfile fixProfile) { throw new NotImplementedException("issue 6"); }
      public virtual void createNewHotkey() { throw new NotImplementedException("issue 6"); }
      public virtual void createNewPreset(int hotkeyIndex) { throw new NotImplementedException("issue 6"); }
      public virtual void removeHotkey(int hotkeyIndex) { throw new NotImplementedException("issue 6"); }
      public virtual void removePreset(string presetName) { throw new NotImplementedException("issue 6"); }
      public virtual bool checkHotkeyFields() { throw new NotImplementedException("issue 6"); }
      public virtual Grid makeGuiShaderConst(int hotkeyIndex, int presetIndex, bool makeConstButton) { throw new NotImplementedException("issue 6"); }
      public virtual void printHotKeyData() { throw new NotImplementedException("issue 6"); }
      protected virtual void setHotkeyGuiData(int hotkeyIndex) { throw new NotImplementedException("issue 6"); }
      protected virtual void makePresetGui(int hotkeyIndex, int presetIndex) { throw new NotImplementedException("issue 6"); }
      protected virtual void setPresetGuiData(int hotkeyIndex, int presetIndex) { throw new NotImplementedException("issue 6"); }
      protected virtual string getNextHotkeyNumber() { throw new NotImplementedException("issue 6"); }
      protected virtual int makeNewPresetData(int hotkeyIndex) { throw new NotImplementedException("issue 6"); }
      protected virtual void addNewConst_Click(object sender, RoutedEventArgs e) { throw new NotImplementedException("issue 6"); }
      protected virtual void removePreset_Click(object sender, RoutedEventArgs e) { throw new NotImplementedException("issue 6"); }

      protected void enableManagementGui() { throw new NotImplementedException("issue 6"); }
      protected void modifyIniKey(string sectionName, string keyName, string value, bool add) { throw new NotImplementedException("issue 6"); }
      protected void changeIniSectionName(string oldSectionName, string newSectionName) { throw new NotImplementedException("issue 6"); }
      protected int findPresetIndexByName(string presetName, int hotkeyIndex) { throw new NotImplementedException("issue 6"); }
      protected void textBox_KeyDown(object sender, KeyEventArgs e) { throw new NotImplementedException("issue 6"); }
      protected void shaderConst_SelectionChanged(object sender, SelectionChangedEventArgs e) { throw new NotImplementedException("issue 6"); }
      protected string floatToHex(float value) { throw new NotImplementedException("issue 6"); }
      protected List<Const> getConstsInPresetSection(string presetSectionName) { throw new NotImplementedException("issue 6"); }
   }
}
