using System;
using System.ComponentModel;

namespace FixManager.Wrapper.Cmu
{
	/// <summary>
	/// Class for helper methods
	/// </summary>
	public static class VirtualKeyExtensions
	{
		/// <summary>
		/// A user friendly string for each virtual key value
		/// </summary>
		public static string GetFriendlyName(this VirtualKey value)
		{
			Type type = value.GetType();
			string name = Enum.GetName(type, value);

			#region description attribute
			// Lookup order: the Description attribute, then OEM keys mapped to their character,
			// then the enum name without "VK_" and with spaces, so VK_BROWSER_BACK becomes
			// "BROWSER BACK".
			if (name != null)
			{
				System.Reflection.FieldInfo field = type.GetField(name);
				if (field != null)
				{
					DescriptionAttribute attr =
					   Attribute.GetCustomAttribute(field,
						 typeof(DescriptionAttribute)) as DescriptionAttribute;
					if (attr != null)
					{
						return attr.Description;
					}
					else if (value.ToSymbolName().StartsWith("VK_OEM"))
						return ((char)KeyConverter.MapVirtualKey((uint)value, KeyConverter.MapType.MAPVK_VK_TO_CHAR)).ToString().ToUpper();

					return name.Replace("VK_", "").Replace("_", " ");
				}
			}
			#endregion

			// Returns null for a value that is not a defined member.
			return null;
		}

		/// <summary>
		/// Convert to symbol name (non friendly)
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static string ToSymbolName(this VirtualKey value)
		{
			string name = Enum.GetName(value.GetType(), value);
			if (name != null)
			{
				//return D0 as 0, VK_D0 as D0
				if (name.StartsWith("D") && name.Length == 2)
				{
					return name.Substring(1);
				}
				// For example, D5 becomes "5", while other names are upper-cased.
				return name.ToUpper();
			}
			return null;
		}
	}
}
