/*
 * Handles window shutdown cleanup and checks the fields of the add/edit game profile form. The
 * Closing handler cancels the close first and runs its restore steps. It then unhooks itself and
 * shuts the application down on both the success and the failure path. checkInstallConfigFields is
 * the form gate: it calls doesGameExist and checkRelativePath in a fixed order, and on the first
 * failed check it shows a dialog and returns false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Media;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Shell;
using System.Windows.Threading;
using Application = System.Windows.Application;
using ComboBox = System.Windows.Controls.ComboBox;
using DataObject = System.Windows.DataObject;
using Mouse = System.Windows.Input.Mouse;
using TextBox = System.Windows.Controls.TextBox;

namespace FixManager
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		// #################### Close Functions #########################
		async void myWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {

			try {
				// Cancelling first keeps the window open while the awaited steps run, since this
				// handler ends the application itself.
				e.Cancel = true;

				// These steps share one try, so a failure here is only logged and the overlay,
				// tray and later steps still run.
				try {
					// The resolution reset, stereo toggle and global driver profile install run
					// only when the setting asks for it and stereo is currently on.
					if (FixManager.Properties.Settings.Default.Disable3dModeOnClosing && ProgramSettings.Stereo3dState.StereoEnabled == true) {
						await FixManager.Helpers.StereoHelper.SetDektopResolutionAsync(Model.PlayMode.None);
						await FixManager.Helpers.StereoHelper.ToggleStereoOnStateAsync();

						await Helpers.DriverSettingsHelper.InstallGlobalDriverProfileAsync(null);
					}

					SetFramerateLimit(0);
					saveWindowSizeAndPosition();

					//#### Re-Enable Steam Overlay ####
					if (ProgramSettings.EnableSteamOverlay == "false") {
						visionHelper.setSteamDllEnableState(true);
					}
				}
				catch (Exception ex) {
					Helpers.VisionHelper.LogError(ex);
				}

				//#### Stop any overlays ####
				try {
					// Overlay restore has its own try, so a failure only logs a message and does
					// not skip the remaining steps.
					Models.ThirdpartyOverlayService.RestoreOverlays();
				}
				catch (Exception ex) {
					Helpers.VisionHelper.Log("Failed to restore one or more overlays.");
				}


				//### Remove Tray Icon ###
				if (trayIcon != null) {
					trayIcon.Visible = false;
				}

				//#### Windows Update ####
				Update.DriverUpdate.RestoreOriginalWindowsUpdateAllowanceSetting();

				//### Allow users to access Stereo3dKey ####
				Helpers.StereoHelper.ToggleSystemUserPermissionsForStereo3dKey(true);

				//### RivaTuner Statistics Server ###
				if (FixManager.Properties.Settings.Default.CloseRtssOnAppClose) {
					Console.WriteLine("Closing RivaTuner Statistics Server");
					FixManager.Helpers.Rtss.CloseRTSS();
				}

				//### Restart for Program Updatrer ###
				if (ProgramSettings.UpdateProgram == true) {
					// The updater path is built from the current working directory. If the file is
					// not there, nothing is started and no message is shown.
					string updaterPath = Path.Combine(Directory.GetCurrentDirectory(), "Updater", "programUpdater.exe");

					if (File.Exists(updaterPath)) {
						Process.Start(updaterPath);
					}
				}
				//### RestartDialog for Nvidia Driver Dialog ###
				else if (ProgramSettings.Stereo3dState.GlobalDriverHackEnabled == true) {

					//#### Show Warning Dialog ####
					bool restoreDriver = true;

					//#### Ask for restore ####
					if (FixManager.Properties.Settings.Default.ShowDriverHackWarning == true) {
						// When the warning setting is off, restoreDriver stays true and the driver
						// change is undone without asking.
						restoreDriver = new CustomDialog((string)this.TryFindResource("DriverRestoreCloseApp"), DialogButtons.YesNo, 404, 216) { Width = 600, Height = 450 }.ShowDialog().Value;
					}

					if (restoreDriver == true) {
						FixManager.Update.DriverUpdate.TryUndoGeforceDriverHackInWinDriverStore();
					}
				}

				//### Process watchers ###
				processStartWatcher?.Stop();
				processStopWatcher?.Stop();

				Console.WriteLine("All shutdown functions successfully processed.");
				// Unhooking before Shutdown keeps the close raised by Shutdown from entering this
				// handler again and repeating the cleanup.
				this.Closing -= this.myWindow_Closing;
				Application.Current.Shutdown();

			}
			catch (Exception ex) {
				// This catch still unhooks and shuts down, because Cancel was already set and the
				// window would otherwise stay open.
				Helpers.VisionHelper.LogError(ex);
				this.Closing -= this.myWindow_Closing;
				Application.Current.Shutdown();
			}
		}

		private void button_Click(object sender, RoutedEventArgs e) {
			var fileDialog = new System.Windows.Forms.OpenFileDialog();

			System.Windows.Forms.DialogResult result = fileDialog.ShowDialog();
			if (result != System.Windows.Forms.DialogResult.OK) {
				return;
			}

			var pathToExe = fileDialog.FileName;
		}

		private void setLastGameChoice(string gameTitle) {

			Console.WriteLine("Saved Game Choice: " + gameTitle);

			// The title is matched against CleanedGameTitle, ignoring case. Filter index 0 accepts
			// any profile; other filter values accept only installed ones. The first match is
			// selected, and with no match the selection is left as it was.
			foreach (var fixProfile in Helpers.VisionHelper.FixProfiles) {

				if (string.Equals(gameTitle, fixProfile.CleanedGameTitle, StringComparison.OrdinalIgnoreCase)) {
					if (comboBox_GameInstalledFilter.SelectedIndex == 0) {
						ListBox_Games.SelectedItem = fixProfile;
						return;
					}
					else {
						if (fixProfile.GameInstalled == true) {
							ListBox_Games.SelectedItem = fixProfile;
							return;
						}
					}
				}
			}
		}

		private void button_PickFile_Click(object sender, RoutedEventArgs e) {
			var fileDialog = new System.Windows.Forms.OpenFileDialog();

			System.Windows.Forms.DialogResult result = fileDialog.ShowDialog();
			if (result != System.Windows.Forms.DialogResult.OK) {
				return;
			}

			var pathToExe = fileDialog.FileName;

			// The full chosen path goes to both the text and the tooltip. Cancelling the dialog
			// leaves both unchanged.
			textBox_IconPath.Text = pathToExe;
			textBox_IconPath.ToolTip = pathToExe;

		}


		//####################### Check For Errors ########################

		public bool doesGameExist(string gameTitle, bool clean) {

			// With clean set, both sides are compared in cleaned form: the input through
			// cleanStringForComparison and each profile through CleanedGameTitle. Otherwise raw
			// GameTitle values are compared. Case is always ignored.
			string compareTitle = gameTitle;

			if (clean) {
				compareTitle = Helpers.VisionHelper.cleanStringForComparison(gameTitle);
			}

			foreach (Model.FixProfile fixProfile in Helpers.VisionHelper.FixProfiles) {

				string profileTitle = fixProfile.GameTitle;

				if (clean) {
					profileTitle = fixProfile.CleanedGameTitle;
				}

				if (string.Equals(profileTitle, compareTitle, StringComparison.OrdinalIgnoreCase)) {
					return true;
				}
			}
			return false;
		}

		private bool checkRelativePath(TextBox textbox, bool removeFileName) {

			// Returns false for a rooted path. Otherwise it writes the normalized path back to the
			// textbox and returns true. Empty text returns true unchanged.
			Console.WriteLine("Checke: " + textbox.Text);

			string path = textbox.Text;

			if (path.Length > 0) {
				path = path.Replace("/", "\\");

				if (removeFileName) {
					// Only an extension longer than two characters, dot included, counts as a file
					// name. For example, "Game/bin/x.exe" becomes "Game\bin", while "Game/v.2" is
					// kept as is.
					if (Path.GetExtension(path)?.Length > 2) {
						Console.WriteLine("Dateiendung gefunden");
						path = Path.GetDirectoryName(path);
						// A bare file name such as "game.exe" has an empty directory part and is
						// rejected.
						if (string.IsNullOrEmpty(path)) {
							return false;
						}
					}
				}

				//Remove first backslash
				if (path[0] == '\\') {
					path = path.Substring(1, path.Length - 1);

					if (path.Length == 0) {
						textbox.Text = path;
						return true;
					}
				}

				//Path cannot be fully qualified
				if (Path.IsPathRooted(path)) {
					return false;
				}
			}

			textbox.Text = path;
			return true;
		}
		#region Utilities
		/// <summary>
		/// Only the text filter and the fix type filter are reset; the installed filter is left
		/// alone.
		/// </summary>
		public void resetGameFilter() {
			this.textBox_GameFilter.Text = "";
			this.comboBox_FixTypeFilter.SelectedIndex = 0;
		}

		#endregion
		private bool checkInstallConfigFields() {
			string extension = Path.GetExtension(textBox_IconPath.Text);

			// The current item is only read in edit mode, to let a profile keep its own title.
			var game = (FixManager.Model.FixProfile)(collectionView.CurrentItem);

			if (string.IsNullOrEmpty(this.textBox_GameTitle.Text)) {
				var dialog = new CustomDialog((string)this.FindResource("GameTitleEmpty"), DialogButtons.OK, 404, 216);
				dialog.ShowDialog();
				return false;
			}

			// A missing launcher exe does not fail the check. Answering Yes runs the SteamDb
			// lookup, and checking continues either way.
			if (string.IsNullOrEmpty(this.textBox_GameLauncherExe.Text)) {
				var dialog = new CustomDialog((string)this.FindResource("GameExeNotSet"), DialogButtons.YesNo, 404, 216);
				var result = dialog.ShowDialog();

				if (result == true) {
					searchSteamDbForSettingFixProfileData();
				}
			}

			if (tabView == TabView.EditProfile) {
				// Edit mode compares raw titles and accepts the profile's own title in any casing.
				// Add mode compares cleaned titles, so titles that differ only before cleaning
				// count as duplicates.
				if (doesGameExist(this.textBox_GameTitle.Text, false) == true && !string.Equals(game.GameTitle, textBox_GameTitle.Text, StringComparison.OrdinalIgnoreCase)) {
					var dialog = new CustomDialog((string)this.FindResource("ErrorGameAlreadyExists"), DialogButtons.OK, 404, 216);
					dialog.ShowDialog();
					return false;
				}
			}
			else {
				if (doesGameExist(this.textBox_GameTitle.Text, true) == true) {
					var dialog = new CustomDialog((string)this.FindResource("ErrorGameAlreadyExists"), DialogButtons.OK, 404, 216);
					dialog.ShowDialog();
					return false;
				}
			}

			// An empty icon path is allowed. Otherwise the whole extension must be in the list,
			// ignoring case: ".PNG" passes, ".webp" fails.
			if (Regex.Match(extension, @"^\.(jpg|jpeg|png|gif|bmp|ico)$", RegexOptions.IgnoreCase).Success == false && textBox_IconPath.Text != "") {
				var dialog = new CustomDialog("Error: only .jpg, .jpeg, .png, .bmp, .gif and .ico files allowed.", DialogButtons.OK, 404, 216);
				dialog.ShowDialog();
				return false;
			}

			if (File.Exists(textBox_IconPath.Text) == false && textBox_IconPath.Text != "") {
				var dialog = new CustomDialog((string)this.FindResource("GameIconFileNotFound"), DialogButtons.OK, 404, 216);
				dialog.ShowDialog();
				return false;
			}

			// This check runs last because on success it also rewrites the install path textbox to
			// its normalized form.
			if (checkRelativePath(textBox_RelativeInstallPath, true) == false) {
				var dialog = new CustomDialog((string)this.FindResource("InstallPathNotRelative"), DialogButtons.OK, 404, 216);
				dialog.ShowDialog();
				return false;
			}

			return true;
		}

	}
}
