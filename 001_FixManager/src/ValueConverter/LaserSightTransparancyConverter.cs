/*
 * Converts a uint to its position in ConverterData.PercentageArr and a position back to that array
 * entry, falling back to position 6 when conversion throws.
 */
using System;
using System.Windows.Data;

namespace FixManager.ValueConverter 
{
    public class LaserSightTransparancyConverter : IValueConverter
    {
		#region Convert Methods
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// A uint not found in the array gives -1 here rather than reaching the catch.
				return (double)(Array.IndexOf(ConverterData.PercentageArr, (uint)value));
			}
			catch
			{
				return (double)6;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				return ConverterData.PercentageArr[System.Convert.ToUInt32(value)];
			}
			catch
			{
				return ConverterData.PercentageArr[6];
			}
		}
		#endregion
	}
}
