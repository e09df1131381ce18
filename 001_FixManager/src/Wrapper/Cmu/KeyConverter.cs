using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace FixManager.Wrapper.Cmu
{
	/// <summary>
	/// Class to convert key codes to friendly names
	/// </summary>
	public static class KeyConverter
	{
		#region DLLImports
		[DllImport("user32.dll")]
		public static extern short VkKeyScan(char ch);
		[DllImport("user32.dll")]
		public static extern uint MapVirtualKey(uint uCode, MapType uMapType);
		#endregion

		#region Enums

		public enum MapType : uint
		{
			MAPVK_VK_TO_VSC = 0x0,
			MAPVK_VSC_TO_VK = 0x1,
			MAPVK_VK_TO_CHAR = 0x2,
			MAPVK_VSC_TO_VK_EX = 0x3,
		}

		#endregion

		/// <summary>
		/// Dictionary to map MouseButton to virtual key keys
		/// </summary>
		static Dictionary<MouseButton, int> _MousevirtualKeyCodes = new Dictionary<MouseButton, int>()
		{
			//https://msdn.microsoft.com/en-us/library/windows/desktop/ms646257(v=vs.85).aspx
			{ MouseButton.Left, 0x01 },//VK_LBUTTON
			{ MouseButton.Right, 0x02 },//VK_RBUTTON
			{ MouseButton.Middle, 0x04 },//VK_MBUTTON
			{ MouseButton.XButton1, 0x05 },//VK_XBUTTON1
			{ MouseButton.XButton2, 0x06 },//VK_XBUTTON2
		};
		static Dictionary<string, XboxKey> _XboxButtonNames = new Dictionary<string, XboxKey>(){
			{ "LeftShoulder", XboxKey.LeftShoulder },
			{ "RightShoulder", XboxKey.RightShoulder },
			{ "DPadLeft", XboxKey.DPadLeft },
			{ "DPadUp", XboxKey.DPadUp },
			{ "DPadRight", XboxKey.DPadRight },
			{ "DPadDown", XboxKey.DPadDown },
			{ "Back", XboxKey.Back },
			{ "Start", XboxKey.Start },
			{ "A", XboxKey.A },
			{ "B", XboxKey.B },
			{ "Y", XboxKey.Y },
			{ "X", XboxKey.X },
			{ "RightThumb", XboxKey.RightThumb },
			{ "LeftThumb", XboxKey.LeftThumb }
		};

		/// <summary>
		/// Checks if the key is a hexadecimal xbox key
		/// </summary>
		/// <param name="keyName"></param>
		/// <returns></returns>
		private static bool IsHexadecimalXboxKey(string keyName)
		{
			if (string.IsNullOrEmpty(keyName))
				return false;
			// "0x" plus four hex digits, six characters in all; this length never overlaps
			// IsHexadecimalKey.
			if (keyName.StartsWith("0x") && keyName.Length == 6)
				return true;
			return false;
		}

		/// <summary>
		/// Checks if the key is a hexadecimal key
		/// </summary>
		/// <param name="keyName"></param>
		/// <returns></returns>
		private static bool IsHexadecimalKey(string keyName)
		{
			// Expects a non-null name; the caller checks for null and empty first.
			if (keyName.StartsWith("0x"))
			{
				if (keyName.Length == 3 || keyName.Length == 4)
					return true;
			}
			return false;
		}

		#region GetFriendlyName

		/// <summary>
		/// Gets the friendly name for the given keyCode
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public static string GetFriendlyName(Key key)
		{
			int virtualKeyCode = ConvertToKeyCode(key);
			return GetFriendlyName((VirtualKey)virtualKeyCode);
		}

		public static string GetFriendlyName(string symbolName)
		{
			// Keyboard keys are tried before Xbox keys, so a name like "A" resolves to the
			// keyboard key. An unknown name comes back unchanged.
			VirtualKey virtualKey = ConvertToVirtualKey(symbolName);
			if (virtualKey != VirtualKey.None)
				return virtualKey.GetFriendlyName();
			XboxKey xboxKey = ConvertToXboxKey(symbolName);
			if (xboxKey != XboxKey.None)
				return xboxKey.GetFriendlyName();

			return symbolName;
		}
		
		/// <summary>
		/// Gets the friendly name for the given keyCode
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public static string GetFriendlyName(VirtualKey key)
		{
			return key.GetFriendlyName();
		}

		/// <summary>
		/// Gets the friendly name for the given keyCode
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public static string GetFriendlyName(MouseButton mButton)
		{
			return ConvertToVirtualKey(ConvertToKeyCode(mButton)).GetFriendlyName();
		}

		/// <summary>
		/// Gets the friendly name for the given keyCode
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public static string GetFriendlName(int keyCode)
		{
			return ((VirtualKey)keyCode).GetFriendlyName();
		}

		#endregion

		#region ConvertTo

		/// <summary>
		/// Converts a WPF <see cref="Key"/> to a keyCode
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		public static int ConvertToKeyCode(Key key)
		{
			return KeyInterop.VirtualKeyFromKey(key);
		}

		public static int ConvertToKeyCode(VirtualKey virtualKey)
		{
			return (int)virtualKey;
		}

		public static int ConvertToKeyCode(MouseButton button)
		{
			// Throws KeyNotFoundException for a button missing from the table; all five WPF mouse
			// buttons are listed.
			return _MousevirtualKeyCodes[button];
		}

		/// <summary>
		/// Converts the given key code to a WPF <see cref="Key"/>
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public static Key ConvertToKey(int keyCode)
		{
			return KeyInterop.KeyFromVirtualKey(keyCode);
		}

		public static Key ConvertToKey(VirtualKey virtualKey)
		{
			return ConvertToKey((int)virtualKey);
		}

		/// <summary>
		/// Converts a key code to a <seealso cref="VirtualKey"/>
		/// </summary>
		/// <param name="keyCode"></param>
		/// <returns></returns>
		public static VirtualKey ConvertToVirtualKey(int keyCode)
		{
			// Codes that aren't VirtualKey members map to None.
			if (Enum.IsDefined(typeof(VirtualKey), keyCode))
				return (VirtualKey)keyCode;
			return VirtualKey.None;
		}

		public static VirtualKey ConvertToVirtualKey(Key key)
		{
			return ConvertToVirtualKey(ConvertToKeyCode(key));
		}

		/// <summary>
		/// Converts the given key name to its corresponding virtualKey
		/// </summary>
		/// <param name="keyName"></param>
		/// <returns></returns>
		private static VirtualKey ConvertToVirtualKey(string keyName)
		{
			if (string.IsNullOrEmpty(keyName))
				return VirtualKey.None;
			if (!keyName.StartsWith("Numpad") && !keyName.StartsWith("Mouse"))
				keyName = keyName.Replace(" ", "_"); //GetFriendlyName returns Scroll_Lock instead of ScrollLock. All symbolNames have no underscore but e.g. numpad numlock is VK_NUMLOCK

			#region Official Enum Mappings
			VirtualKey virtualKey;
			//Convert Hexadecimal key to virtualKey
			if (IsHexadecimalKey(keyName))
			{
				int convInt = Convert.ToInt32(keyName, 16);
				if (Enum.IsDefined(typeof(VirtualKey), convInt))
					return (VirtualKey)convInt;
			}



			if (keyName.Length == 1)
			{
				// VkKeyScan puts the virtual key in the low byte and the shift state in the high
				// byte, so the mask keeps only the key. A character with no key gives -1, which
				// masks to 0xFF and yields None unless VirtualKey defines that value.
				return (ConvertToVirtualKey(VkKeyScan(keyName.ToLower().ToCharArray()[0]) & 0xFF));
			}

			// Check if it is a defined enum value
			virtualKey = VirtualKey.None;
			// Enum.TryParse is case-sensitive here and also accepts a plain decimal number such as
			// "65", returning that value even when no member has it.
			if (Enum.TryParse(keyName, out virtualKey))
				return virtualKey;
			#endregion
			#region Special Mappings
			//Convert friendly/symbol name to virtualKey
			foreach (var value in Enum.GetValues(typeof(VirtualKey)))
			{
				// The first enum value wins whose friendly name, symbol name or "VK_" plus the
				// name matches, ignoring case.
				if (string.Equals(((VirtualKey)value).GetFriendlyName(), keyName, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(((VirtualKey)value).ToSymbolName(), keyName, StringComparison.OrdinalIgnoreCase) ||
					string.Equals(((VirtualKey)value).ToSymbolName(), "VK_" + keyName, StringComparison.OrdinalIgnoreCase))
					return (VirtualKey)value;
			}
			#endregion
			return VirtualKey.None;
		}

		/// <summary>
		/// Converts the given key name to its corresponding xbox key
		/// </summary>
		/// <param name="keyName"></param>
		/// <returns></returns>
		public static XboxKey ConvertToXboxKey(string keyName)
		{
			if (string.IsNullOrEmpty(keyName))
				return XboxKey.None;

			#region Official Enum Mappings
			XboxKey virtualKey;
			//Convert Hexadecimal key to xbox key
			if (IsHexadecimalXboxKey(keyName))
			{
				UInt16 convUInt16 = 0;
				try
				{
					convUInt16 = (UInt16)Convert.ToInt16(keyName, 16);
					if (Enum.IsDefined(typeof(XboxKey), convUInt16))
						return (XboxKey)convUInt16;
				}
				catch
				{
					Console.WriteLine("Fehler");
				}
			}

			if (_XboxButtonNames.ContainsKey(keyName))
				return _XboxButtonNames[keyName];

			// Check if it is a defined enum value
			virtualKey = XboxKey.None;
			// Like the keyboard lookup, this also accepts a decimal number.
			if (Enum.TryParse(keyName, out virtualKey))
				return virtualKey;
			#endregion
			#region Special Mappings
			//Convert friendly name to xbox key
			foreach (var value in Enum.GetValues(typeof(XboxKey)))
			{
				//friendly
				if (string.Equals(((XboxKey)value).GetFriendlyName(), keyName, StringComparison.OrdinalIgnoreCase))
					return (XboxKey)value;
			}
			#endregion
			return XboxKey.None;
		}



		public static string ConvertToKeySymbolName(string keyName)
		{
			// Same order as GetFriendlyName(string): keyboard first, then Xbox, else the input
			// unchanged.
			VirtualKey virtualKey = ConvertToVirtualKey(keyName);
			if (virtualKey != VirtualKey.None)
				return virtualKey.ToSymbolName();
			XboxKey xboxKey = ConvertToXboxKey(keyName);
			if (xboxKey != XboxKey.None)
				return xboxKey.ToString();

			return keyName;
		}
		#endregion
	}
}
