using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FixManager.Wrapper.Cmu;
using KeyConverter = FixManager.Wrapper.Cmu.KeyConverter;

namespace FixManager.Helpers
{
    /// <summary>
    /// Conversions between WPF keys, Windows virtual key codes and names (3DMigoto, HelixMod, OpenGL wrapper, NVIDIA stereo hotkeys),
    /// built on Cmu's KeyConverter and VirtualKeyExtensions
    /// </summary>
    public static class KeyHelper
    {
        /// <summary>
        /// The key that was really pressed (not System or ImeProcessed)
        /// </summary>
        public static Key GetRealKey(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.System:
                    return e.SystemKey;
                case Key.ImeProcessed:
                    return e.ImeProcessedKey;
                case Key.DeadCharProcessed:
                    return e.DeadCharProcessedKey;
                default:
                    return e.Key;
            }
        }

        /// <summary>
        /// The name of the key as the keyboard layout shows it
        /// </summary>
        public static string GetLocalizedKeyFromWpfKey(Key key)
        {
            return KeyConverter.GetFriendlyName(key);
        }

        /// <summary>
        /// The name of the key as the keyboard layout shows it; names that are no WPF key (mouse buttons, Xbox buttons) stay as they are
        /// </summary>
        public static string GetLocalizedKeyFromWpfKey(string wpfKeyName)
        {
            Key key;
            if (!string.IsNullOrEmpty(wpfKeyName) && Enum.TryParse(wpfKeyName, out key))
                return GetLocalizedKeyFromWpfKey(key);
            return wpfKeyName;
        }

        /// <summary>
        /// The friendly name of the pressed mouse button; null for the left button, which only focuses the text box
        /// </summary>
        public static string GetUserfriendlyNameOfWpfMouseButton(MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                return null;
            return KeyConverter.GetFriendlyName(e.ChangedButton);
        }

        /// <summary>
        /// NVIDIA hotkey modifier flags (Shift 1, Ctrl 2, Alt 4) as one hex digit, from Keyboard.Modifiers.ToString()
        /// </summary>
        public static string GetHexCodeFromModifierKeyNames(string modifierKeyNames)
        {
            int flags = 0;
            foreach (string modifier in modifierKeyNames.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (modifier == ModifierKeys.Shift.ToString())
                    flags |= 1;
                else if (modifier == ModifierKeys.Control.ToString())
                    flags |= 2;
                else if (modifier == ModifierKeys.Alt.ToString())
                    flags |= 4;
            }
            return flags == 0 ? "" : flags.ToString("X");
        }

        /// <summary>
        /// "Control, Shift" as "Ctrl + Shift"; "" when no modifier is pressed
        /// </summary>
        public static string GetShortNameFromWpfModifierKeys(string modifierKeyNames)
        {
            return string.Join(" + ", modifierKeyNames.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(modifier => modifier != ModifierKeys.None.ToString())
                .Select(modifier => modifier == ModifierKeys.Control.ToString() ? "Ctrl" : modifier));
        }

        public static string DecimalToHex(int value)
        {
            return value.ToString("X2");
        }

        public static int HexToDecimal(string hexValue)
        {
            if (string.IsNullOrEmpty(hexValue))
                return 0;
            return Convert.ToInt32(hexValue, 16);
        }

        /// <summary>
        /// A stereo hotkey needs at least one modifier and one other key, e.g. "Ctrl + T"
        /// </summary>
        public static bool isKeyCombinationValid(string keyCombination)
        {
            if (string.IsNullOrEmpty(keyCombination))
                return false;
            string[] parts = keyCombination.Split(new[] { " + " }, StringSplitOptions.None);
            string[] modifiers = { "Ctrl", ModifierKeys.Shift.ToString(), ModifierKeys.Alt.ToString(), ModifierKeys.Windows.ToString() };
            return parts.Length > 1 && !modifiers.Contains(parts[parts.Length - 1]);
        }

        /// <summary>
        /// True when another stereo hotkey text box shows the same key combination
        /// </summary>
        public static bool HotkeyAlreadyExists(string keyCombination)
        {
            MainWindow myWindow = (MainWindow)Application.Current.MainWindow;
            var stereoHotkeyTextBoxes = new[]
            {
                myWindow.textBox_StereoToggle, myWindow.textBox_StereoSeparationAdjustLess, myWindow.textBox_StereoSeparationAdjustMore,
                myWindow.textBox_ToggleMemo, myWindow.textBox_StereoConvergenceAdjustLess, myWindow.textBox_StereoConvergenceAdjustMore,
                myWindow.textBox_WriteConfig, myWindow.textBox_CycleFrustumAdjust, myWindow.textBox_StereoToggleMode, myWindow.textBox_SaveStereoImage,
                myWindow.textBox_ToggleLaserSight
            };
            return stereoHotkeyTextBoxes.Count(textBox => textBox.Text == keyCombination) > 1;
        }

        /// <summary>
        /// A virtual key code, decimal or "0x" hex (HelixMod, OpenGL wrapper), as WPF key name; mouse buttons by their friendly name
        /// </summary>
        public static string GetWpfKeyNameFromVirtualKeyCode(string virtualKeyCode)
        {
            int keyCode;
            if (string.IsNullOrEmpty(virtualKeyCode))
                return "";
            if (virtualKeyCode.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                keyCode = Convert.ToInt32(virtualKeyCode, 16);
            else if (!int.TryParse(virtualKeyCode, NumberStyles.Integer, CultureInfo.InvariantCulture, out keyCode))
                return "";
            return GetWpfKeyName(KeyConverter.ConvertToVirtualKey(keyCode));
        }

        /// <summary>
        /// The virtual key code of a WPF key name or mouse button name, decimal or "0x" hex
        /// </summary>
        public static string GetVirtualKeyCodeFromWpfKeyName(string wpfKeyName, bool asHex)
        {
            int keyCode = (int)GetVirtualKey(wpfKeyName);
            return asHex ? "0x" + DecimalToHex(keyCode) : keyCode.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A 3DMigoto key name ("VK_F7", "no_modifiers VK_F7", "K", "F7", "0x76") as WPF key name; Xbox names ("XB_A") stay as they are
        /// </summary>
        public static string GetWpfKeyNameFromVirtualKeyName(string virtualKeyName)
        {
            if (string.IsNullOrEmpty(virtualKeyName))
                return "";
            string symbolName = virtualKeyName.Trim().Split(' ').Last();
            if (symbolName.StartsWith("XB_", StringComparison.OrdinalIgnoreCase))
                return symbolName;
            if (symbolName.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                return GetWpfKeyNameFromVirtualKeyCode(symbolName);

            VirtualKey virtualKey;
            if (symbolName.Length == 1 && char.IsDigit(symbolName[0]))
                symbolName = "D" + symbolName;
            if (!Enum.TryParse(symbolName.ToUpper(), out virtualKey) && !Enum.TryParse(symbolName, true, out virtualKey) && !Enum.TryParse("VK_" + symbolName, true, out virtualKey))
                return "";
            return GetWpfKeyName(virtualKey);
        }

        /// <summary>
        /// A WPF key name or mouse button name as 3DMigoto key name ("VK_F7", "K", "0"); Xbox names ("XB_A") and names already in
        /// 3DMigoto form ("no_modifiers VK_F7") stay as they are
        /// </summary>
        public static string GetVirtualKeyNameFromWpfKeyName(string wpfKeyName)
        {
            if (string.IsNullOrEmpty(wpfKeyName) || wpfKeyName.StartsWith("XB_", StringComparison.OrdinalIgnoreCase) || wpfKeyName.IndexOf("VK_", StringComparison.OrdinalIgnoreCase) >= 0)
                return wpfKeyName;
            return GetVirtualKey(wpfKeyName).ToSymbolName();
        }

        private static VirtualKey GetVirtualKey(string wpfKeyName)
        {
            Key key;
            if (!string.IsNullOrEmpty(wpfKeyName) && Enum.TryParse(wpfKeyName, out key))
                return KeyConverter.ConvertToVirtualKey(key);
            VirtualKey virtualKey;
            Enum.TryParse(KeyConverter.ConvertToKeySymbolName(wpfKeyName), out virtualKey);
            return virtualKey;
        }

        private static string GetWpfKeyName(VirtualKey virtualKey)
        {
            if (virtualKey == VirtualKey.None)
                return "";
            Key key = KeyConverter.ConvertToKey(virtualKey);
            return key == Key.None ? virtualKey.GetFriendlyName() : key.ToString();
        }
    }
}
