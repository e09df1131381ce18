using System;
using System.Windows;
using System.Windows.Threading;
using FixManager.Helpers;

// the strings lie next to the program (as the WPF build declares it for an App.xaml's content files)
[assembly: System.Windows.Resources.AssemblyAssociatedContentFile("Resources/StringResources_en.xaml")]

namespace WpfApplication3
{
	public class App : Application
	{
		public App()
		{
		}

		/// <summary>
		/// WPF needs a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			App app = new App();
			// Merged before Run so the main window finds the strings when it loads.
			app.Resources.MergedDictionaries.Add(new ResourceDictionary { Source = new Uri("Resources/StringResources_en.xaml", UriKind.Relative) });
			app.Run(new FixManager.MainWindow());
		}
	}
}
