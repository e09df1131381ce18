/*
 * Maps a bound bool to the integer 1 or 0 and maps an integer back, with 0 as false and any other
 * integer as true.
 */
using System;
using System.Windows.Data;

namespace FixManager.ValueConverter 
{
    internal class BoolConverter : IValueConverter
    {
		#region Convert Methods
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				if ((bool)value == true)
				{
					return 1;
				}
				else
				{
					return 0;
				}

			}
			catch (Exception)
			{
				// A null or non-bool value ends here and reads as 0, just as ConvertBack gives
				// false for any non-int.
				return 0;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				if ((int)value == 0)
				{
					return false;
				}
				else
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
		}

		#endregion
	}
}
