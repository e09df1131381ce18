using System.Windows;
using System.Windows.Threading;
using FixManager.Helpers;

namespace WpfApplication3
{
	public class App : Application
	{
		public App()
		{
		}
	}
}
