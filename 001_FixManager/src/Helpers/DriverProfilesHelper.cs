/*
 * Reads all_profiles.txt from Tools\NvidiaProfileInspector under the current directory and builds
 * a list of profiles, each with a name and lowercased executable names. A line starting with
 * Profile "..." opens a new profile, and later lines holding a quoted .exe go to the latest
 * profile. Call readDriverProfiles first; it appends without clearing, so another call adds the
 * profiles again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;

namespace FixManager.Helpers
{
	public class DriverProfilesHelper
	{
		private MainWindow myWindow = (MainWindow)Application.Current.MainWindow;
		public List<DriverProfile> driverProfiles = new List<DriverProfile>();

		public DriverProfilesHelper()
		{

		}
		public void readDriverProfiles()
		{
			string allProfilesPath = Path.Combine(Directory.GetCurrentDirectory(), @"Tools\NvidiaProfileInspector", "all_profiles.txt");
			if (File.Exists(allProfilesPath))
			{
				string[] fileLines = File.ReadAllLines(allProfilesPath);
				foreach (string line in fileLines)
				{
					if (Regex.Match(line, @"^Profile "".*""", RegexOptions.IgnoreCase).Success)
					{
						DriverProfile profile = new DriverProfile();
						// Strips every "Profile " and every quote anywhere in the line, so Profile
						// "My Game" gives My Game.
						profile.profileName = Regex.Replace(line, @"(Profile )|""", "", RegexOptions.IgnoreCase);
						driverProfiles.Add(profile);
					}
					// Greedy match from the first quote to the last .exe, so "game.exe" yields
					// "game.exe without the closing quote, and the next step strips the opening
					// one.
					Match matchedString = Regex.Match(line, @""".*\.exe", RegexOptions.IgnoreCase);
					if (!String.IsNullOrEmpty(matchedString.Value))
					{
						string exeToAdd = Regex.Replace(matchedString.Value, @"""", "", RegexOptions.IgnoreCase);
						// Executables found before any profile line are dropped.
						if (driverProfiles.Count > 0)
						{
							driverProfiles[driverProfiles.Count - 1].executables.Add(exeToAdd.ToLower());
						}
					}
				}
			}
		}
		public bool listContainsString(List<string> list, string theString)
		{
			string compare = "";
			if (String.IsNullOrEmpty(theString))
			{
				return false;
			}
			else
			{
				compare = theString.ToLower();
			}
			foreach (string item in list)
			{
				// Only the search string is lowercased, so this matches lowercase entries such as
				// the stored executables.
				if (item == compare)
				{
					return true;
				}
			}
			return false;
		}

		public void createNipFile()
		{

		}
		public void printDriverProfiles()
		{
			foreach (DriverProfile p in driverProfiles)
			{
				Console.WriteLine("-------------------");
				Console.WriteLine("Profile name: " + p.profileName);
				foreach (string exe in p.executables)
				{
					Console.WriteLine("Executable: " + exe);
				}
			}
		}
	}
	public class DriverProfile
	{
		public string profileName;
		public List<string> executables = new List<string>();
	}
}
