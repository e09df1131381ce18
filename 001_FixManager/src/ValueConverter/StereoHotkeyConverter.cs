using FixManager.Helpers;
using System;
using System.Windows.Data;
using System.Windows.Input;

namespace FixManager.ValueConverter
{
    /// <summary>
    /// A stereo hotkey of the Stereo3D registry (the modifier flags Shift 1, Ctrl 2, Alt 4 before the two hex digits of the key code)
    /// as its text box shows it, in the form the text box's KeyDown handler writes: "Ctrl + T", "None"
    /// </summary>
    public class StereoHotkeyConverter : IValueConverter
    {
		#region Convert Methods
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			uint keyValue = (uint)value;
			if (keyValue == 0)
			{
				return "None";
			}
			ModifierKeys modifiers = ModifierKeys.None;
			if ((keyValue & 0x100) != 0)
			{
				modifiers |= ModifierKeys.Shift;
			}
			if ((keyValue & 0x200) != 0)
			{
				modifiers |= ModifierKeys.Control;
			}
			if ((keyValue & 0x400) != 0)
			{
				modifiers |= ModifierKeys.Alt;
			}
			string modifierName = KeyHelper.GetShortNameFromWpfModifierKeys(modifiers.ToString());
			string realKeyName = (keyValue & 0xFF) == 0 ? "" : Wrapper.Cmu.KeyConverter.GetFriendlName((int)(keyValue & 0xFF));
			if (modifierName != "" && realKeyName != "")
			{
				return modifierName + " + " + realKeyName;
			}
			return modifierName + realKeyName;
		}

		// the text box's KeyDown handler writes the key into the Tag, which is bound to the key value
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Binding.DoNothing;
		}
		#endregion
    }
}
