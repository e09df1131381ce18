using System;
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

		[STAThread]
		public static void Main()
		{
			App app = new App();
			app.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("Resources/StringResources_en.xaml", UriKind.Relative) });
			app.Run(new FixManager.MainWindow());
		}
	}
}
