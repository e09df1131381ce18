/*
 * Discovers installed programs and game-library folders on this machine and records them in shared
 * state: the registry list kept here, static fields on VisionHelper and Rtss, the main window's
 * visionHelper.javaPath, and the SearchPaths and SearchPathsEnabled settings.
 * detectInstalledPrograms is the entry point and fixes the order. The uninstall-registry scan runs
 * first and may already set SteamDirectory, RTSS and Java paths. The file-system and registry
 * fallbacks then fill only the values still empty. Launcher library folders are gathered last, so
 * the library lookup can use whatever install directory the earlier steps found. Each launcher
 * probe parses its config file line by line and adds a folder only if it exists and the main
 * window does not report it as a duplicate.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Collections.Generic;

using System.Windows.Controls;
using System.Text.RegularExpressions;
using Microsoft.Win32;
using SevenZip;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Windows.Media.Animation;
using FixManager.Helpers;
using System.Linq;

namespace FixManager {
	public class ProgramFinder {
		/// <summary>
		/// Uninstall key, opened under HKEY_LOCAL_MACHINE once for each registry view by
		/// GetInstalledProgramsFromRegistry.
		/// </summary>
		private const string registry_key = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
		/// <summary>
		/// Filled only by detectInstalledPrograms when registry search is enabled. getRegistryItems
		/// hands out this same list instance, not a copy.
		/// </summary>
		private List<RegistryItem> registryList = new List<RegistryItem>();
		/// <summary>
		/// Captured when the object is constructed, so a ProgramFinder must be created after the
		/// application's main window is set. isDuplicateSearchPath and visionHelper.javaPath are
		/// reached through this field.
		/// </summary>
		private MainWindow myWindow = (MainWindow) Application.Current.MainWindow;

		public ProgramFinder() {
		}

		#region GetSearchPaths

		/// <summary>
		/// Does nothing once SteamDirectory is set. Otherwise it tries three sources in order and
		/// stops at the first hit: roots derived from configured search paths, a fixed list of
		/// drive folders, then the per-user registry value.
		/// </summary>
		public void findAlternativeSteamLocations() {
			if( string.IsNullOrEmpty(VisionHelper.SteamDirectory) ) {
				Console.WriteLine("Steam was not found. Searching for it in alternative locations...");

				foreach( string key in Properties.Settings.Default.SearchPaths ) {
					// Takes the root from any search path containing "steamapps". For
					// D:\Games\Steam\steamapps\common the index is 15, so steamDir becomes
					// D:\Games\Steam\ with its trailing backslash kept. An index of 0 is skipped.
					int index = key.IndexOf("steamapps", StringComparison.OrdinalIgnoreCase);
					if( index > 0 ) {
						string steamDir = key.Substring(0, index);
						string steamDirSteamExe = Path.Combine(steamDir, "Steam.exe");
						if( File.Exists(steamDirSteamExe) ) {
							VisionHelper.SteamDirectory = steamDir;
							return;
						}
					}
				}

				List<string> steamLocations = new List<string>();
				steamLocations.Add(@"C:\Program Files (x86)\Steam");
				steamLocations.Add(@"D:\Steam");
				steamLocations.Add(@"E:\Steam");
				steamLocations.Add(@"F:\Steam");
				steamLocations.Add(@"G:\Steam");
				steamLocations.Add(@"H:\Steam");
				steamLocations.Add(@"I:\Steam");

				foreach( string steamDir in steamLocations ) {
					string steamExe = Path.Combine(steamDir, "Steam.exe");
					if( File.Exists(steamExe) ) {
						VisionHelper.SteamDirectory = steamDir;
						return;
					}
				}

				// Try via Registry
				RegistryKey registrySteamKey = StereoHelper.GetRegistryKey(@"HKEY_CURRENT_USER\Software\Valve\Steam");
				// Reached only when neither earlier source matched. A missing key or a missing
				// SteamExe value leaves SteamDirectory empty, because File.Exists is false for
				// null.
				if( registrySteamKey != null ) {
					string steamExe = (string) registrySteamKey.GetValue("SteamExe");
					if( File.Exists(steamExe) ) {
						VisionHelper.SteamDirectory = Path.GetDirectoryName(steamExe);
					}
				}
			}
		}

		#endregion

		#region getEpicStoreOverlayLocation

		/// <summary>
		/// Sets EpicStoreOverlayPath only when the registry value names an existing directory. A
		/// missing key or value leaves it untouched.
		/// </summary>
		public void getEpicStoreOverlayLocation() {
			RegistryKey epicRegistryKey = StereoHelper.GetRegistryKey(@"HKEY_CURRENT_USER\SOFTWARE\Epic Games\EOS");
			if( epicRegistryKey != null ) {
				string overlayPath = (string) epicRegistryKey.GetValue("OverlayPath");
				if( Directory.Exists(overlayPath) ) {
					VisionHelper.EpicStoreOverlayPath = overlayPath;
				}
			}
		}

		#endregion

		#region findRtssOnHdd

		/// <summary>
		/// Fallback that runs only when the registry scan did not already set RtssExePath. It
		/// checks a single fixed install path.
		/// </summary>
		public void findRtssOnHdd() {
			string defaultPath = @"C:\Program Files (x86)\RivaTuner Statistics Server\RTSS.exe";
			if( string.IsNullOrEmpty(Rtss.RtssExePath) ) {
				Console.WriteLine("findRtssOnHdd");
				if( File.Exists(defaultPath) ) {
					Rtss.RtssExePath = defaultPath;
					Rtss.RtssPath = Path.GetDirectoryName(Rtss.RtssExePath);

					FileVersionInfo expVersionInfo = FileVersionInfo.GetVersionInfo(defaultPath);
					if( !string.IsNullOrEmpty(expVersionInfo.ProductVersion) ) {
						string version = expVersionInfo.ProductVersion.Replace(" ", string.Empty).Replace(",", ".");
						Match versionMatch = Regex.Match(version, @"^[0-9]+\.[0-9]+\.[0-9]+", RegexOptions.IgnoreCase);
						if( versionMatch.Success ) {
							Rtss.RtssVersion = versionMatch.Value;
						}
					}
				}
			}
		}

		#endregion

		#region detectInstalledPrograms


		/// <summary>
		/// Orchestrates the full detection; the call order matters. Registry errors are logged and
		/// do not stop the later steps. In the second block, any exception skips all remaining
		/// library probes after the one that threw.
		/// </summary>
		public void detectInstalledPrograms() {
			try {
				if( Properties.Settings.Default.EnableRegistrySearch ) {
					Console.WriteLine("registry search");
					VisionHelper.Log("Detecting Programs in Registry:");
					VisionHelper.Log("----------------------------------------------------------------------------------------------------");
					// Cleared before refilling so a repeated run does not accumulate entries. The
					// 32-bit view is appended before the 64-bit one.
					registryList.Clear();
					registryList.AddRange(GetInstalledProgramsFromRegistry(RegistryView.Registry32));
					registryList.AddRange(GetInstalledProgramsFromRegistry(RegistryView.Registry64));
				}
			} catch( Exception ex ) {
				VisionHelper.LogError(ex);
			}

			// These fallbacks must follow the registry scan, since each acts only when the scan
			// left its target empty.
			findRtssOnHdd();

			findAlternativeSteamLocations();
			getEpicStoreOverlayLocation();

			// Search paths are switched on automatically only during the first application start.
			// On later starts, the user's SearchPathsEnabled choice is left alone.
			bool changeEnableSearchState = false;

			if( Properties.Settings.Default.FirstAppStart ) {
				changeEnableSearchState = true;
			}

			try {
				// Must run before addSteamLibrariesToSearchPaths, which iterates the
				// SteamLibraryPaths list set here.
				getSteamLibraryPaths();
				addSteamLibrariesToSearchPaths(changeEnableSearchState);
				addOriginLibraryToSearchPaths(changeEnableSearchState);
				addUplayLibraryToSearchPaths(changeEnableSearchState);
				addBlizzardLibraryToSearchPaths(changeEnableSearchState);
				addGogLibraryToSearchPaths(changeEnableSearchState);
				addEpicGameLibraryToSearchPaths(changeEnableSearchState);
			} catch( Exception ex ) {
				VisionHelper.LogError(ex);
				Console.WriteLine("Exception: Could not get Steam library Paths");
			}
		}

		#endregion

		#region addOriginLibraryToSearchPaths

		/// <summary>
		/// Reads the launcher's local.xml from roaming application data and adds the
		/// DownloadInPlaceDir value as a search path.
		/// </summary>
		public void addOriginLibraryToSearchPaths(bool changeEnableSearchState) {
			try {
				string localXml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Origin\local.xml");
				string originInstallPath = "";
				if( File.Exists(localXml) ) {
					string[] lines = File.ReadAllLines(localXml);
					foreach( string line in lines ) {
						// The key must appear after the first character of the line; a match at
						// position 0 is ignored.
						if( line.IndexOf("key=\"DownloadInPlaceDir\"", StringComparison.OrdinalIgnoreCase) > 0 ) {
							// The pattern stops before the closing quote. For value="D:\Games\ (16
							// characters), Substring(7, 8) returns D:\Games, which drops the final
							// character of the match.
							Match keyMatch = Regex.Match(line, "value=\"((?!\").)*", RegexOptions.IgnoreCase);
							if( keyMatch.Success ) {
								originInstallPath = keyMatch.Value.Substring(7, (keyMatch.Value.Length - 8));
								break;
							}
						}
					}

					if( !string.IsNullOrEmpty(originInstallPath) ) {
						if( !myWindow.isDuplicateSearchPath(originInstallPath) && Directory.Exists(originInstallPath) ) {
							Properties.Settings.Default.SearchPaths.Add(originInstallPath);
						}

						// SearchPathsEnabled is set if any search path exists at all, even when
						// this launcher's folder was a duplicate or missing.
						if( Properties.Settings.Default.SearchPaths.Count > 0 && changeEnableSearchState ) {
							Properties.Settings.Default.SearchPathsEnabled = true;
						}
					}
				}
			} catch( Exception ex ) {
				VisionHelper.LogError(ex);
				Console.WriteLine("Error detecting Origin library path");
			}
		}

		#endregion

		#region addEpicGameLibraryToSearchPaths

		/// <summary>
		/// Unlike the other probes, this one has no try block of its own; an exception propagates
		/// to detectInstalledPrograms.
		/// </summary>
		public void addEpicGameLibraryToSearchPaths(bool changeEnableSearchState) {
			string gameUserSettings = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"EpicGamesLauncher\Saved\Config\Windows\GameUserSettings.ini");
			string epicInstallPath = "";
			if( File.Exists(gameUserSettings) ) {
				using( StreamReader streamReader = new StreamReader(gameUserSettings) ) {
					string line = "";
					while( (line = streamReader.ReadLine()) != null ) {
						// Only a line that begins with the key, with no leading whitespace, is
						// accepted. DefaultAppInstallLocation=D:\Games yields D:\Games.
						if( line.StartsWith("DefaultAppInstallLocation=") ) {
							epicInstallPath = line.Replace("DefaultAppInstallLocation=", string.Empty);
							break;
						}
					}
				}

				if( !string.IsNullOrEmpty(epicInstallPath) ) {
					if( !myWindow.isDuplicateSearchPath(epicInstallPath) && Directory.Exists(epicInstallPath) ) {
						Properties.Settings.Default.SearchPaths.Add(epicInstallPath);
					}

					if( Properties.Settings.Default.SearchPaths.Count > 0 && changeEnableSearchState ) {
						Properties.Settings.Default.SearchPathsEnabled = true;
					}
				}
			}
		}

		#endregion

		#region addUplayLibraryToSearchPaths

		public void addUplayLibraryToSearchPaths(bool changeEnableSearchState) {
			try {
				string uPlayconfigYaml = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), @"Ubisoft Game Launcher\settings.yaml");
				string uplayInstallPath = null;

				if( File.Exists(uPlayconfigYaml) ) {
					using( StreamReader reader = new StreamReader(uPlayconfigYaml) ) {
						// The line variable doubles as the result. Every line containing the key
						// is processed, not just the first.
						while( (uplayInstallPath = reader.ReadLine()) != null ) {
							int index = uplayInstallPath.IndexOf("game_installation_path:", StringComparison.OrdinalIgnoreCase);
							if( index >= 0 ) {
								// The offset 23 is the length of "game_installation_path:". For
								// game_installation_path: D:/Games/, the text after the key trims
								// to D:/Games/. GetFullPath turns that into D:\Games\, and the
								// trailing backslash is then removed.
								uplayInstallPath = uplayInstallPath.Substring((index + 23), (uplayInstallPath.Length - 23) - index).Trim();
								uplayInstallPath = Path.GetFullPath(uplayInstallPath);
								if( uplayInstallPath.EndsWith("\\") ) {
									uplayInstallPath = uplayInstallPath.Substring(0, (uplayInstallPath.Length - 1));
								}

								if( !string.IsNullOrEmpty(uplayInstallPath) ) {
									if( !myWindow.isDuplicateSearchPath(uplayInstallPath) && Directory.Exists(uplayInstallPath) ) {
										Properties.Settings.Default.SearchPaths.Add(uplayInstallPath);
									}

									if( Properties.Settings.Default.SearchPaths.Count > 0 && changeEnableSearchState ) {
										Properties.Settings.Default.SearchPathsEnabled = true;
									}
								}
							}
						}
					}
				}
			} catch( Exception ex ) {
				VisionHelper.LogError(ex);
				Console.WriteLine("Error detecting Uplay library path");
			}
		}

		#endregion

		#region addBlizzardLibraryToSearchPaths

		public void addBlizzardLibraryToSearchPaths(bool changeEnableSearchState) {
			try {
				string battleNetConfig = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Battle.net\Battle.net.config");
				string battleNetInstallPath = "";
				if( File.Exists(battleNetConfig) ) {
					string[] lines = File.ReadAllLines(battleNetConfig);
					foreach( string line in lines ) {
						if( line.IndexOf("\"DefaultInstallPath\":", StringComparison.OrdinalIgnoreCase) >= 0 ) {
							// Uses the first colon, which is the one right after the key, because
							// the quoted key contains none.
							int index = line.IndexOf(":");
							if( index >= 0 ) {
								// Assumes the line looks like "DefaultInstallPath": "C:/Games",.
								// From the colon the text is : "C:/Games", (13 characters).
								// Skipping 3 and dropping the final 2 leaves C:/Games, which
								// becomes C:\Games.
								battleNetInstallPath = line.Substring((index + 3), (line.Length - index) - 5).Replace("/", @"\").Replace(@"\\", @"\");
								Console.WriteLine(battleNetInstallPath);
								break;
							}
						}
					}

					if( !string.IsNullOrEmpty(battleNetInstallPath) ) {
						if( !myWindow.isDuplicateSearchPath(battleNetInstallPath) && Directory.Exists(battleNetInstallPath) ) {
							Properties.Settings.Default.SearchPaths.Add(battleNetInstallPath);
						}

						if( Properties.Settings.Default.SearchPaths.Count > 0 && changeEnableSearchState ) {
							Properties.Settings.Default.SearchPathsEnabled = true;
						}
					}
				}
			} catch( Exception ex ) {
				VisionHelper.LogError(ex);
				Console.WriteLine("Error detecting Battle.Net library path");
			}
		}

		#endregion

		#region addGogLibraryToSearchPaths

		public void addGogLibraryToSearchPaths(bool changeEnableSearchState) {
			try {
				string gogConfigJson = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"GOG.com\Galaxy\config.json");
				string gogInstallPath = "";

				if( File.Exists(gogConfigJson) ) {
					string[] lines = File.ReadAllLines(gogConfigJson);
					foreach( string line in lines ) {
						if( line.IndexOf("libraryPath", StringComparison.OrdinalIgnoreCase) >= 0 ) {
							int index = line.IndexOf(":");
							if( index >= 0 ) {
								// Same slicing as the Battle.net probe. "libraryPath": "D:\\GOG",
								// gives D:\\GOG, and unescaping yields D:\GOG.
								gogInstallPath = line.Substring((index + 3), (line.Length - index) - 5).Replace(@"\\", @"\");
								Console.WriteLine(gogInstallPath);
								break;
							}
						}
					}

					if( !string.IsNullOrEmpty(gogInstallPath) ) {
						if( !myWindow.isDuplicateSearchPath(gogInstallPath) && Directory.Exists(gogInstallPath) ) {
							Properties.Settings.Default.SearchPaths.Add(gogInstallPath);
						}

						if( Properties.Settings.Default.SearchPaths.Count > 0 && changeEnableSearchState ) {
							Properties.Settings.Default.SearchPathsEnabled = true;
						}
					}
				}
			} catch( Exception ex ) {
				VisionHelper.LogError(ex);
				Console.WriteLine("Error detecting Uplay library path");
			}
		}

		#endregion

		#region getSteamLibraryPaths

		/// <summary>
		/// Builds SteamLibraryPaths from the default steamapps\common folder plus library roots
		/// listed in two config files. The case-insensitive set keeps a library that is reported by
		/// several sources only once. Each entry must exist on disk. When SteamDirectory is empty,
		/// the method returns early and SteamLibraryPaths is not assigned.
		/// </summary>
		public void getSteamLibraryPaths() {
			HashSet<string> steamLibraries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

			string steamLocation = VisionHelper.SteamDirectory;
			if( string.IsNullOrEmpty(steamLocation) )
				return;

			string steamCommon = Path.Combine(steamLocation, @"steamapps\common");
			if( Directory.Exists(steamCommon) ) {
				steamLibraries.Add(steamCommon);
			}

			HashSet<string> steamConfigLibraries = GetSteamLibrariesViaConfigFile(steamLocation);
			HashSet<string> steamLibraryFolders = GetSteamLibrariesViaLibraryFoldersFile(steamLocation);

			steamLibraries.UnionWith(steamConfigLibraries);
			steamLibraries.UnionWith(steamLibraryFolders);

			VisionHelper.SteamLibraryPaths = steamLibraries.ToList();
		}

		#region GetSteamLocation

		/// <summary>
		/// Resolves the install directory from the per-user SteamExe registry value. Returns an
		/// empty string when the key is missing or the file does not exist.
		/// </summary>
		public string GetSteamLocation() {
			using( var key = Registry.CurrentUser.OpenSubKey(@"Software\Valve\Steam") ) {
				if( key == null )
					return string.Empty;

				string steamExe = (string) key.GetValue("SteamExe");
				if( !File.Exists(steamExe) )
					return string.Empty;

				return Path.GetFullPath(Path.GetDirectoryName(steamExe));
			}
		}

		#endregion

		#region GetPathToSteamExe

		/// <summary>
		/// Returns null for an empty or nonexistent directory. Otherwise it returns the combined
		/// path without checking that the executable exists.
		/// </summary>
		public string GetPathToSteamExe(string fullPathToSteamDirectory) {
			if( string.IsNullOrEmpty(fullPathToSteamDirectory) )
				return null;

			if( !Directory.Exists(fullPathToSteamDirectory) )
				return null;

			return Path.Combine(fullPathToSteamDirectory, "Steam.exe");
		}

		#endregion

		#region GetSteamLibrariesViaConfigFile

		/// <summary>
		/// Scans config.vdf for BaseInstallFolder_N entries and returns their steamapps\common
		/// folders that exist. An empty set means nothing was found or the file could not be read.
		/// </summary>
		private HashSet<string> GetSteamLibrariesViaConfigFile(string steamPath) {
			HashSet<string> libraries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			if( string.IsNullOrEmpty(steamPath) )
				return libraries;

			try {
				string configPath = Path.Combine(steamPath, @"config\config.vdf");
				if( File.Exists(configPath) ) {
					string[] lines = File.ReadAllLines(configPath);
					foreach( string line in lines ) {
						try {
							// Example line format:
							// "BaseInstallFolder_2" "D:\\Games\\Steam"
							if( line.IndexOf("\"BaseInstallFolder_", StringComparison.OrdinalIgnoreCase) >= 0 ) {
								// A line that throws while being parsed is logged and skipped, so
								// the remaining lines are still scanned.
								string libraryPath = GetLineValue(line);
								if( !string.IsNullOrEmpty(libraryPath) ) {
									string steamapps = Path.Combine(libraryPath, @"steamapps\common");
									if( Directory.Exists(steamapps) ) {
										libraries.Add(steamapps);
									}
								}
							}
						} catch( Exception ) {
							VisionHelper.Log("Failed to read Steam config file: '" + configPath + "'.");
						}
					}
				}
			} catch( Exception ) {
				VisionHelper.Log("Failed to detect Steam libraries via config file: '" + steamPath + "'");
			}

			return libraries;
		}

		#endregion

		#region GetLineValue

		/// <summary>
		/// Expects exactly two tab-separated tokens. For "BaseInstallFolder_2", a tab, then
		/// "D:\\Games\\Steam", the second token becomes D:\Games\Steam after quotes are stripped
		/// and backslashes unescaped. Space-separated or malformed lines return null.
		/// </summary>
		public string GetLineValue(string line) {
			string[] split = line.Split(new[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
			if( split.Length == 2 ) {
				string path = split[1];
				if( !string.IsNullOrWhiteSpace(path) ) {
					return path.Trim().Replace("\"", string.Empty).Replace(@"\\", @"\");
				}
			}
			return null;
		}

		#endregion

		#region GetSteamLibrariesViaLibraryFoldersFile

		/// <summary>
		/// Reads every "path" entry in libraryfolders.vdf through GetLineValue. Any exception
		/// abandons the whole file and returns whatever was collected before it.
		/// </summary>
		private HashSet<string> GetSteamLibrariesViaLibraryFoldersFile(string steamPath) {
			HashSet<string> libraries = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			if( string.IsNullOrEmpty(steamPath) )
				return libraries;

			try {
				string libraryFoldersPath = Path.Combine(steamPath, @"steamapps\libraryfolders.vdf");
				if( File.Exists(libraryFoldersPath) ) {
					string[] lines = File.ReadAllLines(libraryFoldersPath);
					foreach( string line in lines ) {
						if( line.IndexOf("\"path\"", StringComparison.OrdinalIgnoreCase) >= 0 ) {
							string libraryPath = GetLineValue(line);
							if( !string.IsNullOrEmpty(libraryPath) ) {
								string steamapps = Path.Combine(libraryPath, @"steamapps\common");
								if( Directory.Exists(steamapps) ) {
									libraries.Add(steamapps);
								}
							}
						}
					}
				}
			} catch( Exception ) {
				VisionHelper.Log("Failed to detect Steam libraries via Library folders file '" + steamPath + "'");
			}

			return libraries;
		}

		#endregion

		#region addSteamLibrariesToSearchPaths

		/// <summary>
		/// Adds each existing, non-duplicate library folder to SearchPaths. The enable flag depends
		/// on the library count, not on whether anything new was added.
		/// </summary>
		public void addSteamLibrariesToSearchPaths(bool changeEnableSearchState) {
			foreach( string library in VisionHelper.SteamLibraryPaths ) {
				if( !myWindow.isDuplicateSearchPath(library) && Directory.Exists(library) ) {
					Console.WriteLine("Add: " + library);
					Properties.Settings.Default.SearchPaths.Add(library);
				}
			}

			if( VisionHelper.SteamLibraryPaths.Count > 0 && changeEnableSearchState ) {
				Properties.Settings.Default.SearchPathsEnabled = true;
			}
		}

		#endregion

		#endregion

		#region Detect Programs

		/// <summary>
		/// Returns the visible programs from one registry view. Each subkey has its own try block,
		/// so one unreadable entry is logged and does not end the enumeration. While scanning, it
		/// also sets SteamDirectory, the Rtss fields and the Java path as side effects.
		/// </summary>
		private IEnumerable<RegistryItem> GetInstalledProgramsFromRegistry(RegistryView registryView) {
			List<RegistryItem> result = new List<RegistryItem>();
			try {
				using( RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView).OpenSubKey(registry_key) ) {
					if( baseKey != null ) {
						foreach( string subkey_name in baseKey.GetSubKeyNames() ) {
							try {
								using( RegistryKey subkey = baseKey.OpenSubKey(subkey_name) ) {
									if( IsProgramVisible(subkey) ) {
										RegistryItem newItem = new RegistryItem();
										// DisplayName is known to be non-empty here because
										// IsProgramVisible rejected any entry without one.
										newItem.ProgramName = ((string) subkey.GetValue("DisplayName")).Replace("™", string.Empty).Replace("®", string.Empty);

										string programPath = (string) subkey.GetValue("InstallLocation");
										if( !string.IsNullOrEmpty(programPath) ) {
											// Path separators are normalized and a trailing
											// backslash removed, so C:/Games/X/ becomes
											// C:\Games\X.
											newItem.ProgramPath = programPath.Replace("â„¢", "™").Replace("Â", string.Empty).Replace("â€™", "’").Replace("/", "\\");
											if( newItem.ProgramPath.EndsWith("\\") ) {
												newItem.ProgramPath = newItem.ProgramPath.Substring(0, (newItem.ProgramPath.Length - 1));
											}
										}

										string iconPath = (string) subkey.GetValue("DisplayIcon");
										if( !string.IsNullOrEmpty(iconPath) ) {
											newItem.ProgramIcon = iconPath.Replace("\"", "");

											// Search for Steam

											if( string.Equals(newItem.ProgramName, "Steam", StringComparison.OrdinalIgnoreCase) ) {
												// Applies only to an entry named exactly "Steam",
												// ignoring case, whose icon is the uninstaller. The
												// uninstaller's folder overrides any SteamDirectory
												// set earlier.
												if( !string.IsNullOrEmpty(newItem.ProgramIcon) && newItem.ProgramIcon.IndexOf(@"uninstall.exe", StringComparison.OrdinalIgnoreCase) >= 0 ) {
													try {
														newItem.ProgramPath = Path.GetDirectoryName(newItem.ProgramIcon);

														if( Directory.Exists(newItem.ProgramPath) ) {
															Console.WriteLine("Steam via Registry search found");
															VisionHelper.SteamDirectory = newItem.ProgramPath;
														}
													} catch( Exception ex ) {
														VisionHelper.LogError(ex);
														Console.WriteLine("Steam Detection Crash");
													}
												}
											}

											// Search for RTSS

											else if( newItem.ProgramName.IndexOf("RivaTuner Statistics Server", StringComparison.OrdinalIgnoreCase) >= 0 ) {
												// Takes the version from the display name, so a name
												// ending in 1.2.3 sets RtssVersion to 1.2.3 even
												// when the executable is not found.
												Match rtssVersionMatch = Regex.Match(newItem.ProgramName, @"[0-9]+\.[0-9]+\.[0-9]+", RegexOptions.IgnoreCase);
												if( rtssVersionMatch.Success ) {
													Rtss.RtssVersion = rtssVersionMatch.Value;
												}

												if( newItem.ProgramIcon.IndexOf(@"uninstall.exe", StringComparison.OrdinalIgnoreCase) >= 0 ) {
													try {
														newItem.ProgramPath = Path.GetDirectoryName(newItem.ProgramIcon);

														// RTSS.exe
														string rtssExePath = Path.Combine(newItem.ProgramPath, "RTSS.exe");
														if( File.Exists(rtssExePath) ) {
															Console.WriteLine("RTSS via Registry search found");
															Rtss.RtssExePath = rtssExePath;
															Rtss.RtssPath = Path.GetDirectoryName(rtssExePath);
														}
													} catch( Exception ex ) {
														VisionHelper.LogError(ex);
														Console.WriteLine("Riva Tuner Detection Crash");
													}
												}
											}
										}

										// Search for Java
										if( newItem.ProgramName.IndexOf("Java", StringComparison.OrdinalIgnoreCase) >= 0 ) {
											// This check runs regardless of the icon branch. If
											// InstallLocation was empty, ProgramPath is null;
											// Path.Combine then throws, and the exception is
											// logged here.
											try {
												string javaPathBin = Path.Combine(newItem.ProgramPath, "bin");
												string javaFile = Path.Combine(javaPathBin, "javaw.exe");

												// The first entry with javaw.exe wins. After that,
												// only entries whose name contains "64-bit" replace
												// it, so the last such entry in scan order is kept.
												if( string.IsNullOrEmpty(myWindow.visionHelper.javaPath) ) {
													if( File.Exists(javaFile) ) {
														myWindow.visionHelper.javaPath = javaPathBin;
													}
												} else {
													if( newItem.ProgramName.IndexOf("64-bit", StringComparison.OrdinalIgnoreCase) >= 0 && File.Exists(javaFile) ) {
														myWindow.visionHelper.javaPath = javaPathBin;
													}
												}
											} catch( Exception ex ) {
												VisionHelper.LogError(ex);
												Console.WriteLine("Exception when searching for Java");
											}
										}

										VisionHelper.Log("Program: " + newItem.ProgramName);
										VisionHelper.Log("Path: " + newItem.ProgramPath);
										VisionHelper.Log("");
										result.Add(newItem);
									}
								}
							} catch( Exception ex ) {
								VisionHelper.LogError(ex);
							}
						}
					}
				}
			} catch( Exception ex ) {
				VisionHelper.LogError(ex);
			}
			return result;
		}

		/// <summary>
		/// Rejects entries with no name, a ReleaseType, a parent entry, or any SystemComponent
		/// value, even zero. The two named tools are accepted without an install location; every
		/// other program needs one.
		/// </summary>
		private static bool IsProgramVisible(RegistryKey subkey) {
			string name = (string) subkey.GetValue("DisplayName");
			string releaseType = (string) subkey.GetValue("ReleaseType");
			object systemComponent = subkey.GetValue("SystemComponent");
			string parent = (string) subkey.GetValue("ParentDisplayName");

			if( string.IsNullOrEmpty(name) ||
				!string.IsNullOrEmpty(releaseType) ||
				!string.IsNullOrEmpty(parent) ||
				systemComponent != null ) {
				return false;
			}

			if( name.IndexOf("RivaTuner Statistics Server", StringComparison.OrdinalIgnoreCase) >= 0 ||
				name.IndexOf("Steam", StringComparison.OrdinalIgnoreCase) >= 0 ) {
				return true;
			}

			return !string.IsNullOrEmpty((string) subkey.GetValue("InstallLocation"));
		}

		#endregion

		#region getInstalledPrograms

		/// <summary>
		/// Returns the display names in scan order, 32-bit entries first. The list is empty until
		/// detectInstalledPrograms has run with registry search enabled.
		/// </summary>
		public List<string> getInstalledPrograms() {
			List<string> programNames = new List<string>();
			foreach( RegistryItem item in registryList ) {
				programNames.Add(item.ProgramName);
			}
			return programNames;
		}

		#endregion

		#region printInstalledPrograms

		/// <summary>
		/// Writes each entry's name and path to the console, with a blank line after each pair.
		/// </summary>
		public void printInstalledPrograms() {
			for( int i = 0; i < registryList.Count; i++ ) {
				Console.WriteLine(registryList[i].ProgramName);
				Console.WriteLine(registryList[i].ProgramPath);
				Console.WriteLine();
			}
		}

		#endregion

		public List<RegistryItem> getRegistryItems() {
			return registryList;
		}
	}
}
