/*
 * Translates between a raw stereo key value and a mode index (0 Off, 1 On, 2 Auto), reading the
 * StereoFlywheelCycleState entry of StereoHelper.RequestedStereo3dKeys as a second input in
 * Convert and writing it as a side effect in ConvertBack.
 */
using FixManager.Helpers;
using System;
using System.Windows.Data;

namespace FixManager.ValueConverter
{
    public class IROutputConverter : IValueConverter
    {
		#region Convert Methods
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			uint _memoryValue = (uint)value;
			uint cyclestate = StereoHelper.RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue;

			if (_memoryValue == 0x0003 && cyclestate == 0x0000)//Off
			{
				return 0;
			}
			else if (_memoryValue == 0x0003 && cyclestate == 0x0001)//On
			{
				return 1;
			}
			else if (_memoryValue == 0x0001 && cyclestate == 0x0000)//Auto
			{
				return 2;
			}
			else
			{
				// Any other pairing, such as 0x0001 with cycle state 1, falls back to Off.
				return 0;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			try
			{
				// The index arrives boxed as int, so it is unboxed to int before narrowing;
				// casting a boxed int straight to uint would throw.
				uint _modeValue = (uint)(int)value;
				uint cyclestate = StereoHelper.RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue;

				if (_modeValue == 0x0000)//Off
				{
					StereoHelper.RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue = 0x0000;
					return 3;
				}
				else if (_modeValue == 0x0001)//On
				{
					StereoHelper.RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue = 0x0001;
					return 3;
				}
				else if (_modeValue == 0x0002)//Auto
				{
					// Returning 1 with the cycle state cleared gives the 0x0001/0 pair that
					// Convert reads back as index 2.
					StereoHelper.RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue = 0x0000;
					return 1;
				}
				else
				{
					StereoHelper.RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue = 0x0000;
					return 3;
				}

			}
			catch (Exception ex)
			{
				VisionHelper.LogError(ex);
				StereoHelper.RequestedStereo3dKeys["StereoFlywheelCycleState"].KeyValue = 0x0000;
				return 3;
			}
		}
		#endregion

	}
}
