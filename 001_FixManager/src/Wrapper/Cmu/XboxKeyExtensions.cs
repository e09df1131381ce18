/*
 * Maps an XboxKey value to the text of its Description attribute, found by reflection on the enum
 * field with that name.
 */
using System;
using System.ComponentModel;

namespace FixManager.Wrapper.Cmu
{
	public static class XboxKeyExtensions
	{
		public static string GetFriendlyName(this XboxKey value)
		{
			Type type = value.GetType();
			string name = Enum.GetName(type, value);

			#region description attribute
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
				}
			}
			#endregion

			// Values not defined in the enum, or fields without a Description attribute, yield
			// null.
			return null;
		}
	}
}
