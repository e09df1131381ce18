using FixManager.Exceptions;
using FixManager.Helpers;
using FixManager.Model;
using IniParser;
using IniParser.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Data;

namespace FixManager.Wrapper.Cmu
{
	/// <summary>
	/// Class that provides editing and creation of Cmu ini files
	/// </summary>
	public class Cmu : NotifyPropertyChanged
	{
		#region Properties

		/// <summary>
		/// The ini data of the loaded ini file
		/// </summary>
		private IniData _IniData { get; set; }

		/// <summary>
		/// The currently loaded file path
		/// </summary>
		private string _CurrentIniPath { get; set; }

		/// <summary>
		/// the general section of the loaded file
		/// </summary>
		public GeneralSection General { get; set; }

		/// <summary>
		/// contains all hotkeys of the last loaded file
		/// </summary>
		public ObservableCollection<CmuHotkey> Hotkeys { get; set; } = new ObservableCollection<CmuHotkey>();

		public ListCollectionView HotkeysView { get; set; }

		/// <summary>
		/// All three paths are resolved against the current working directory when this object is
		/// created, not against the executable's location.
		/// </summary>
		private string _DefaultIniPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\CMU\\DefaultProfile\\default.ini");
		private string _ActiveIniPath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\CMU\\Profiles\\3DVision_CM_Unleashed.ini");
		private string _CmuExePath = Path.Combine(Directory.GetCurrentDirectory(), "Tools\\CMU\\3DVision_CM_Unleashed.exe");
		#endregion
		public Cmu()
		{
			// This is the shared default view of Hotkeys, sorted by friendly key name. Its order
			// differs from the collection's own order, which GetNextIniKeyName relies on.
			HotkeysView = (ListCollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(Hotkeys);
			var view = new SortDescription("FriendlyKeyName", ListSortDirection.Ascending);
			HotkeysView.SortDescriptions.Add(view);
		}
		/// <summary>
		/// Lodas and parses the given ini file
		/// </summary>
		/// <param name="filePath"></param>
		public void ReadIniFile(string filePath)
		{
			var parser = new FileIniDataParser();

			// For a missing file only _IniData is cleared; General, Hotkeys and _CurrentIniPath
			// keep their previous contents.
			if (File.Exists(filePath))
			{
				//save current path
				_CurrentIniPath = filePath;
				//parse ini data
				_IniData = parser.ReadFile(filePath);

				//refresh General section class
				if (General == null)
					General = new GeneralSection(_IniData);
				else
					General.RefreshProperties(_IniData);
				//refresh hotkeys
				ExtractHotkeys();

				if(Hotkeys.Count > 0)
				{
					// Selects the first hotkey in sorted order, not the first one in the file.
					HotkeysView.MoveCurrentToFirst();
				}

			}
			else
				_IniData = null;


		}

		/// <summary>
		/// Extract all the hotkeys from the loaded ini data
		/// </summary>
		private void ExtractHotkeys()
		{
			Hotkeys.Clear();

			// Only values of the form NewKey(...) become hotkeys (the prefix match ignores case).
			// Other entries stay in the ini data untouched and are still written on save.
			foreach (var key in _IniData.Sections.GetSectionData("Key_Settings").Keys)
			{
				if(key.Value.ToLower().StartsWith("newkey(") && key.Value.EndsWith(")"))
				{
					Hotkeys.Add(new CmuHotkey(key.KeyName, _IniData));
				}
			}
		}

		/// <summary>
		/// Get the next free ini key name
		/// </summary>
		/// <returns></returns>
		private string GetNextIniKeyName()
		{
			//first key
			if (Hotkeys.Count == 0)
				return "invalidParserLine_1";
			//next keys
			var lastNumberString = Hotkeys.Last().IniKeyName?.Replace("invalidParserLine_", string.Empty) ?? "0";

			Console.WriteLine(lastNumberString);

			// The number comes from the last hotkey in collection order. For example,
			// "invalidParserLine_7" yields "invalidParserLine_8". A null key name counts as "0"
			// and gives "_1".
			int lastNumber = -1;
			//try to find the int part of the key
			if (int.TryParse(lastNumberString, out lastNumber))
				return "invalidParserLine_" + (lastNumber + 1);

			// This is reached when the last key name has anything besides the prefix and a number,
			// such as a key read from a hand-written file.
			throw new Exception("Could not get next ini key number for CMU key");
		}

		/// <summary>
		/// Create a new user hotkey
		/// </summary>
		/// <returns></returns>
		public void CreateHotkey()
		{
			// The constructor also writes a placeholder NewKey entry into _IniData, so an ini file
			// must be loaded first.
			var cmuKey = new CmuHotkey(GetNextIniKeyName(), _IniData);

			Hotkeys.Add(cmuKey);
			HotkeysView.MoveCurrentTo(cmuKey);
		}

		/// <summary>
		/// Removes a hotkey
		/// </summary>
		/// <param name="cmuKey"></param>
		public void RemoveHotkey(CmuHotkey cmuKey)
		{
			if (cmuKey != null)
			{
				Hotkeys.Remove(cmuKey);
				// The entry is removed from the ini data too, otherwise SaveChanges would still
				// write it.
				_IniData.Sections.GetSectionData("Key_Settings").Keys.RemoveKey(cmuKey.IniKeyName);

				HotkeysView.MoveCurrentToLast();
			}
		}
		/// <summary>
		/// Reset the current file to default
		/// </summary>
		public void ResetChanges()
		{
			//save current path
			var currentPath = _CurrentIniPath;

			if (File.Exists(_DefaultIniPath))
			{
				// ReadIniFile points _CurrentIniPath at default.ini. It is restored below so that
				// a later save overwrites the user's file with the defaults instead of changing
				// default.ini.
				ReadIniFile(_DefaultIniPath);
				//set current path to previous
				_CurrentIniPath = currentPath;
			}
			else
				throw new FileNotFoundException("Default CMU ini file not found: " + _DefaultIniPath);
		}

		/// <summary>
		/// Save changes to the related file
		/// </summary>
		public void SaveChanges()
		{
			if (File.Exists(_CurrentIniPath))
			{
				var parser = new FileIniDataParser();

				// A hotkey created but never bound still holds "None" and blocks saving.
				if (HotkeysSet())
				{
					parser.WriteFile(_CurrentIniPath, _IniData, null);
					return;
				}
				throw new KeyNotBoundException("Not all hotkeys set");
			}
			throw new FileNotFoundException("No ini file specified or file does not exist");
		}

		/// <summary>
		/// Create a default CMU ini file at the given path
		/// </summary>
		/// <param name="filePath"></param>
		public void CreateDefaultIniFileInFixProfile(string filePath)
		{
			// An existing file is never replaced, even though Copy is allowed to overwrite.
			if (!File.Exists(filePath))
				File.Copy(_DefaultIniPath, filePath, true);
		}

		/// <summary>
		/// Create the automatic cmu config file for the given fix profile
		/// </summary>
		/// <param name="fixProfile"></param>
		public void CreateAutoConfig(FixProfile fixProfile)
		{
			//create automatically if not yet existent
			var expectedCmuPath = Path.Combine(fixProfile.FixProfilePath, "cmuProfile.ini");
			// An existing cmuProfile.ini is kept as is, and non-DirectX10/11 profiles get no file
			// at all.
			if (!File.Exists(expectedCmuPath))
			{
				//automatic config
				if (fixProfile.RenderApi == RenderApi.DirectX11 || fixProfile.RenderApi == RenderApi.DirectX10)
				{
					File.Copy(_DefaultIniPath, expectedCmuPath, true);

					//load it to optimize it
					ReadIniFile(expectedCmuPath);
					// This must run after ReadIniFile, because it edits the General section of the
					// file just loaded.
					OptimizeDefaultSettings(fixProfile);
					// This writes to expectedCmuPath, since ReadIniFile made it current. It throws
					// if the default file contains unbound hotkeys.
					SaveChanges();

				}
			}
		}

		/// <summary>
		/// Optimize some default settings for auto cmu
		/// </summary>
		/// <param name="fixProfile"></param>
		public void OptimizeDefaultSettings(FixProfile fixProfile)
		{
			if (_IniData != null)
			{
				// Only the placeholder is replaced, so an executable the user already set is kept.
				if (General.GameExecutable == "YourGame.exe")
					General.GameExecutable = fixProfile.GameLauncherExe;

				if (!string.IsNullOrEmpty(fixProfile.CmFlag))
					General._2DDHUDSettings = fixProfile.CmFlag;

				General.AutoStart = true;
				General._2DDEnableUpdates = true;
				General._2DDConvergence = 0.8;
				General.StereoTexture = "0x0";
			}
		}

		/// <summary>
		/// Checks if all hotkeys are set properly
		/// </summary>
		/// <returns></returns>
		private bool HotkeysSet()
		{
			foreach (var key in Hotkeys)
			{
				if (string.IsNullOrEmpty(key.VirtualKey) || string.Equals(key.VirtualKey, "None", StringComparison.OrdinalIgnoreCase))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Checks if starting CMU is allowed
		/// </summary>
		/// <param name="fixProfile"></param>
		/// <returns></returns>
		public bool StartAllowed(FixProfile fixProfile)
		{
			return (fixProfile.RenderApi == RenderApi.DirectX11 || fixProfile.RenderApi == RenderApi.DirectX10) && fixProfile.ForceCm;
		}

		/// <summary>
		/// Start CMU
		/// </summary>
		/// <param name="fixProfile"></param>
		/// <returns></returns>
		public void Start(FixProfile fixProfile)
		{
			//always kill running instance
			var currentCmuProc = System.Diagnostics.Process.GetProcessesByName("3DVision_CM_Unleashed").FirstOrDefault();

			// This runs whether or not a start is allowed, so CMU is stopped either way. Only the
			// first process with that name is killed and awaited.
			currentCmuProc?.Kill();
			//if cmu still running, wait for exit
			if (currentCmuProc != null)
				currentCmuProc.WaitForExit();
			currentCmuProc?.Dispose();

			//start only if allowed
			if (StartAllowed(fixProfile))
			{
				//cm config to use
				var cmProfilePath = Path.Combine(fixProfile.FixProfilePath, "cmuProfile.ini");
				if (File.Exists(cmProfilePath))
				{
					//copy the config
					try
					{
						// The argument passed to the exe is this file's name, so the two names
						// must stay in step.
						File.Copy(cmProfilePath, _ActiveIniPath, true);

						if (File.Exists(_CmuExePath))
						{
							//start cmu
							//seperation to 100% as intensity is controlled by cmu
							StereoHelper.SetStereo3dRegistryEntry("StereoSeparation", 100);

							var startInfo = new System.Diagnostics.ProcessStartInfo()
							{
								FileName = _CmuExePath,
								Arguments = "3DVision_CM_Unleashed.ini",
								WorkingDirectory = Path.GetDirectoryName(_CmuExePath),
								WindowStyle = System.Diagnostics.ProcessWindowStyle.Minimized
							};
							var cmuProc = new System.Diagnostics.Process()
							{
								StartInfo = startInfo
							};
							cmuProc.Start();
							// Dispose only releases the process handle; CMU keeps running.
							cmuProc.Dispose();
						}
					}
					catch (Exception ex)
					{
						// Failures are logged, not rethrown, so the caller cannot tell that CMU
						// did not start.
						VisionHelper.LogError(ex);
					}
				}
			}
		}

		public void PrintData()
		{
			if (General != null)
			{
				Console.WriteLine("GameExecutable: " + General.GameExecutable);
				Console.WriteLine("AutoStartDelay: " + General.AutoStartDelay.ToString());
				Console.WriteLine("2DDEnableUpdates: " + General._2DDEnableUpdates.ToString());
				Console.WriteLine("2DDHUDSettings: " + General._2DDHUDSettings);
				Console.WriteLine("2DDConvergence: " + General._2DDConvergence.ToString());
				Console.WriteLine("2DD_Notes: " + General._2DD_Notes);

				Console.WriteLine();

				foreach (var hotkey in Hotkeys)
				{
					Console.WriteLine("VirtualKeyCode: " + hotkey.VirtualKey);
					Console.WriteLine("Userfriendly Key name: " + KeyConverter.GetFriendlyName(hotkey.VirtualKey));
					Console.WriteLine("SeparationFactor: " + hotkey.SeparationFactor);
					Console.WriteLine("ConvergenceValue: " + hotkey.ConvergenceValue);
					Console.WriteLine("Type: " + hotkey.Type);
					Console.WriteLine();
				}
			}
		}
	}
}
