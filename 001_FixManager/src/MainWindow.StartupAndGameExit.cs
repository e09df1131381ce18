/*
 * Sets up the main window when the application starts and undoes game-specific changes after a
 * launched game exits. InitializeAtStart builds a sorted, filtered view of the fix profiles and
 * creates the wrapper and tool objects. It then reads stereo and driver state, shows the profile
 * selection dialog, starts the WMI process watchers and can run the program and fix updates.
 * monitorProcessClosing reacts to stop events for the last started game. When that game's process
 * is really gone, it restores resolution, helper tools, overlays and stereo settings before
 * re-enabling the start buttons. The button helpers switch the shared play, fix and update
 * buttons, and lastStartedGame, lastStartedFixProfile, LastStartedPlayMode and isGameStarting are
 * read here to decide what to restore.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

using FixManager.Helpers;
using FixManager.Models;
using FixManager.Model;
using FixManager.Properties;
using FixManager.ViewModels;
using FixManager.Wrapper;
using FixManager.Wrapper.Cmu;
using FixManager.Update;

namespace FixManager
{
   public partial class MainWindow : Window
   {
      private enum LaunchType
      {
         DX9 = 0,
         DX9Ex = 1,
         DirectModeDX11 = 2,
         DirectModeDX9Ex = 3,
         Steam = 4,
         Epic = 5,
         DX11Exe = 6
      }

      public enum TargetMode
      {
         VulkanInVr = 0,
         Geo11InVr = 1,
         Geo11Without3dVision = 2,
         Geo11With3dVision = 3,
         Legacy3dVision = 4
      }

      private enum WikiApi
      {
         PcGamingWiki = 0,
         Wikipedia = 1
      }

      /// <summary>
      /// Turns off all five play, fix and update buttons, so nothing new is started or changed
      /// while game-exit handling runs.
      /// </summary>
      private void Disable3dStartButtons()
      {
         button_Play2D.IsEnabled = false;
         button_Play3D.IsEnabled = false;
         button_PlayVR.IsEnabled = false;
         buttonFix.IsEnabled = false;
         btnUpdateFix.IsEnabled = false;
      }

      /// <summary>
      /// Re-enables the play and update buttons. The fix button stays off when the last started
      /// profile renders with DirectX 12. A null lastStartedFixProfile yields null, which is not
      /// DirectX12, so the fix button is enabled then.
      /// </summary>
      private void EnableGameStartButtonsOnError()
      {
         button_Play2D.IsEnabled = true;
         button_Play3D.IsEnabled = true;
         button_PlayVR.IsEnabled = true;

         btnUpdateFix.IsEnabled = true;

         if (lastStartedFixProfile?.RenderApi != RenderApi.DirectX12)
            buttonFix.IsEnabled = true;
      }

      /// <summary>
      /// Enables all five buttons with no profile check; the failure path of monitorProcessClosing
      /// uses it.
      /// </summary>
      private void EnableButtons()
      {
         button_Play2D.IsEnabled = true;
         button_Play3D.IsEnabled = true;
         button_PlayVR.IsEnabled = true;
         buttonFix.IsEnabled = true;
         btnUpdateFix.IsEnabled = true;
      }

      /// <summary>
      /// Chooses the dialog text by comparing the installed GeForce driver version to the constant
      /// below. On Yes, it switches to the driver tab and asks the drivers view model to install
      /// that version.
      /// </summary>
      private async void ShowInstallRecommendedDriversDialog()
      {
         try
         {
            const uint recommendedVersion = 42531;
            CustomDialog messageBox =
               (NvApi.GetGeforceDriverVersion() == recommendedVersion)
                     ? new CustomDialog((string)TryFindResource("DriverAlreadyInstalled"), DialogButtons.YesNo, 404, 216)
                     {
                        Width = 500d,
                        Height = 300d
                     }
                     : new CustomDialog((string)TryFindResource("DriverUpdateRecommendedVersion"), DialogButtons.YesNo, 404, 216)
                     {
                        Width = 500d,
                        Height = 300d
                     };
            // Only a true dialog result starts the tab switch and the install.
            if (messageBox.ShowDialog().Value)
            {
               // silence SelectionChanged event
               tabControl.SelectionChanged -= tabControl_SelectionChanged;

               tabControl.SelectedIndex = 3; // switch to driver page

               // restore SelectionChanged event
               tabControl.SelectionChanged += tabControl_SelectionChanged;

               ((DriversViewModel)myWindow.DriversView.DataContext).OnExecuteInstallGeforceDriver(recommendedVersion.ToString());
            }
         }
         catch (Exception exception)
         {
            // Any failure from the dialog, the driver query or the install call is logged. Because
            // this is async void, an exception that escaped would be raised on the dispatcher.
            VisionHelper.LogError(exception);
         }
      }

      private async void InitializeAtStart()
      {
         try
         {
            if (DevMod.AllowLogging)
               VisionHelper.resetLogFile();
            // Detached so that filling and refreshing the list during setup does not run the
            // selection handler. It is reattached at the end of the try block, after
            // isAppStartCompleted is set.
            ListBox_Games.SelectionChanged -= ListBox_Games_SelectionChanged;
            initializeAdminControls();
            toggleRTEControlsEnableState(false);
            if (DevMod.Enabled)
               devPath = "dev/";
            visionHelper = new VisionHelper();
            collectionView = CollectionViewSource.GetDefaultView(VisionHelper.FixProfiles) as ListCollectionView;
            collectionView.CustomSort = new CustomerSorter();
            collectionView.Filter = CustomFilter;
            // Keeps the count label in step with the filtered view, for example "(12)" when the
            // filter leaves twelve profiles.
            collectionView.CurrentChanged += (object obj, EventArgs eventargs) => {
               Label_CountFilteredGames.Content = $"({collectionView.Count})";
               return;
            };
            // the first start has no cache yet: it matches the games as Refresh does and writes the cache
            ProgramSettings.IsAppStart = !Settings.Default.FirstAppStart;
            ListBox_Games.ItemsSource = visionHelper.GetFixProfilesData();
            // Cache info is written into the ini files only on the first start, and only if cached
            // paths are enabled.
            if (Settings.Default.FirstAppStart && Settings.Default.EnableCachedPaths)
            {
               visionHelper.addCacheInfoToIniFiles();
            }
            // Refresh reapplies CustomSort and CustomFilter, then the first profile in that order
            // becomes current.
            collectionView.Refresh();
            collectionView.MoveCurrentToFirst();
            helix = new Helix();
            helixOld = new HelixOld();
            migoto = new Migoto();
            openGlWrapper = new OpenGlWrapper();

            cmu = new Cmu();
            comboBox_CmuHotkeys.ItemsSource = cmu.HotkeysView;

            xbox = new Xbox();
            initializeTabAbout();
            toggleVrMode(true);
            setTabInstallation();
            fillComboboxInstalledPrograms();
            
            StereoHelper.GetRequestedStereo3DKeysFromRegistry();
            
            // Stores the Windows Update driver-download setting before any later code changes it.
            DriverUpdate.OriginalWindowsUpdateAllowanceSetting = DriverUpdate.IsWindowsUpdateDriverDownloadAllowed();
            // Picks the 7-Zip library by process bitness. A 64-bit process uses
            // Tools\7zip\x64\7z.dll beside the executable, and a 32-bit one uses Tools\7zip\x32.
            SevenZip.SevenZipBase.SetLibraryPath(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), Environment.Is64BitProcess ? "Tools\\7zip\\x64" : "Tools\\7zip\\x32", "7z.dll"));
            
            // A focus failure is only written to the console, and startup goes on.
            try
            {
               myWindow.Focus();
            }
            catch
            {
               Console.WriteLine("Fehler beim Fokusieren");
            }

            showProfileSelectionDialog(PlayMode.None, Settings.Default.ShowProfileSelectionOnStartup, DialogButtons.ProfileSelectionAppStart);
            
            // Attached only after the profile dialog, so mode changes made during startup do not
            // fire the handler.
            comboBox_ModeSelection.SelectionChanged += comboBox_ModeSelection_SelectionChanged;

            ProgramSettings.IsAppStart = false;
            setTabApplicationSettings();
            setTabNvidiaSettings(true);
            toggleButton_EnableNvidia3D.IsChecked = ProgramSettings.Stereo3dState.StereoEnabled;
            toggleButton_EnableGeforceDllHack.IsChecked = ProgramSettings.Stereo3dState.GlobalDriverHackEnabled;

            saveWindowHandle();
            trayIcon.Visible = true;
            TranslateTrayIconTexts();
            // The watchers are started last, once the UI and helpers exist. Their EventArrived
            // handlers run off the UI thread, which is why monitorProcessClosing goes through the
            // dispatcher for UI work.
            processStopWatcher.EventArrived += monitorProcessClosing;
            processStopWatcher.Start();

            processStartWatcher.EventArrived += processStartEvent_EventArrived;
            processStartWatcher.Start();

            isAppStartCompleted = true;
            Settings.Default.FirstAppStart = false;
            ListBox_Games.SelectionChanged += ListBox_Games_SelectionChanged;

            if (Settings.Default.AutoUpdate)
            {
               try
               {
                  // Fixes are updated only when updateProgram returns true. Update failures are
                  // logged without showing the startup error dialog.
                  if (await updateProgram())
                     await updateFixes(false);
               }
               catch (Exception exception)
               {
                  VisionHelper.LogError(exception);
               }
            }
         }
         catch (Exception exception)
         {
            // Any startup failure shows a message pointing to error_log.txt in the current
            // directory, logs the exception, then tries to open that file with the shell.
            System.Windows.MessageBox.Show($"Error: Something went wrong when starting 3D Fix Manager.\n\nSee {Path.Combine(Directory.GetCurrentDirectory(), "error_log.txt")} for details", "Ok");
            VisionHelper.LogError(exception);

            try
            {
               Process.Start(new ProcessStartInfo(Path.Combine(Directory.GetCurrentDirectory(), "error_log.txt")) { UseShellExecute = true });
            }
            catch
            {
               Console.WriteLine("Cannot open error_log.txt");
            }
         }
      }

      private async void monitorProcessClosing(object sender, EventArrivedEventArgs e)
      {
         try
         {
            // Name of the process whose stop the WMI event reports.
            var pollerEventName = e.NewEvent.Properties["ProcessName"].Value.ToString();

            // Ignored while a game is starting, when the event has no name, or when no game has
            // been started.
            if (!(isGameStarting || String.IsNullOrEmpty(pollerEventName)) && !String.IsNullOrEmpty(lastStartedGame))
            {
               // Matches only when lastStartedGame begins with the stopped name, ignoring case.
               // For example, "Game.exe" with the event name "game.exe" gives index 0.
               if (lastStartedGame.IndexOf(pollerEventName, StringComparison.OrdinalIgnoreCase) == 0)
               {

                  Console.WriteLine($"Process stopped: {pollerEventName}");
                  Application.Current.Dispatcher.Invoke(new Action(() => Disable3dStartButtons()));

                  // Waits SW_SHOWDEFAULT milliseconds, then three more seconds on a pool thread,
                  // before checking whether a process with the game's name still exists.
                  await Task.Delay(SW_SHOWDEFAULT);

                  await Task.Run(() => 
                  { 
                     Thread.Sleep(3000);
                  });

                  // The lookup uses the name without its extension and takes the first match.
                  // Refresh discards cached process data before the thread count is read.
                  var currentProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(lastStartedGame))
                     .FirstOrDefault();
                  currentProcess?.Refresh();

                  Console.WriteLine($"Thread: count: {currentProcess?.Threads.Count}");

                  // Counts as an exit when no process is found or it has no threads. Otherwise all
                  // restore steps are skipped and only the buttons are re-enabled.
                  if (currentProcess?.Threads.Count == 0 || currentProcess == null) // Exit
                  {

                     KillAllPhotoViewerInstances();

                     Console.WriteLine($"Game process stopped: {pollerEventName}");
                     // Restores the desktop resolution for the play mode and profile of the last
                     // start.
                     await StereoHelper.SetDektopResolutionAsync(LastStartedPlayMode, lastStartedFixProfile);

                     // close helper tools that may still be running
                     Process.GetProcessesByName("helixmodlauncher")
                         .FirstOrDefault()
                         ?.Kill();

                     Process.GetProcessesByName("3DVision_CM_Unleashed")
                         .FirstOrDefault()
                         ?.CloseMainWindow();

                     Process.GetProcessesByName("Vk3DVision")
                         .FirstOrDefault()
                         ?.CloseMainWindow();

                     try 
                     {
                       // An overlay restore failure is logged, and the remaining exit steps still
                       // run.
                       ThirdpartyOverlayService.RestoreOverlays();
                     }
                     catch (Exception) 
                     {
                       VisionHelper.Log("Failed to restore one or more overlays.");
                     }


                     try
                     {
                        // The photo viewer is killed only if it still has threads after a refresh.
                        // Errors are printed to the console only.
                        PhotoViewerProcess?.Refresh();
                        if (PhotoViewerProcess != null)
                        {
                           if (PhotoViewerProcess?.Threads.Count > 0)
                              PhotoViewerProcess.Kill();
                        }
                     }
                     catch (Exception exception)
                     {
                        Console.WriteLine(exception);
                     }

                     // Runs only with a known profile: it reapplies the framerate limit on the UI
                     // thread for Stereo3D with the active display profile, then saves the
                     // profile's custom stereo settings.
                     if (lastStartedFixProfile != null)
                     {
                        DisplayProfile displayProfile = DisplayProfiles.getDisplayProfiles()[Settings.Default.ActiveDisplayProfile];
                        Application.Current.Dispatcher.Invoke(new Action(() => SetFramerateLimit(lastStartedFixProfile, PlayMode.Stereo3D, displayProfile)));
                        VisionHelper.SaveCustomStereoSettingsToFile(lastStartedFixProfile);
                        visionHelper.Transform3dmigotoFixToRawWrapper(false, lastStartedFixProfile);
                     }

                     // undo what the 3D start changed (3D itself is turned off below)
                     if (LastStartedPlayMode == PlayMode.VR || LastStartedPlayMode == PlayMode.Stereo3D)
                     {
                        // Runs only after a VR or Stereo3D start. The Special K config is changed
                        // only when its depth hack is enabled.
                        StereoHelper.SetDepthHack();
                        StereoHelper.OverrideIrOutputMode();
                        if (ProgramSettings.Stereo3dState.SpecialK2dDepthHackEnabled)
                           StereoHelper.ModifySpecialK2dDiveModeConfig();

                        StereoHelper.Set3dDisplayType(false);
                        StereoHelper.RunRestoreGamingModeBat();

                        if (ProgramSettings.Stereo3dState.GlobalDriverHackEnabled)
                        {
                           // Sets the stereo-active value to 1 in the driver store only when the
                           // global driver hack is on. The error output is not checked.
                           FixManager.Update.DriverUpdate.SetStereoActiveInWinDriverStore(1, out var error);
                        }
                     }

                     // The VSync option is reset only when the VR display profile is active.
                     if (Settings.Default.ActiveDisplayProfile == (int)DisplayProfileType.VR)
                        ResetVsyncOptionToApplicationControlled();

                     if (Settings.Default.Disable3dModeOnGameClosing)
                     {
                        // if it was off, don't turn it off.
                        if (ProgramSettings.Stereo3dState.StereoEnabled)
                        {
                           // The order is desktop resolution, then the stereo toggle, then the
                           // global driver profile. The StereoEnabled check keeps the toggle from
                           // turning stereo on.
                           await StereoHelper.SetDektopResolutionAsync();

                           await StereoHelper.ToggleStereoOnStateAsync();

                           await DriverSettingsHelper.InstallGlobalDriverProfileAsync();
                        }
                     }

                     // Runs on every confirmed exit, whatever the play mode.
                     StereoHelper.ToggleSystemUserPermissionsForStereo3dKey(true);
                  }

                  // Everything's OK
                  Application.Current.Dispatcher.Invoke(new Action(() => EnableGameStartButtonsOnError()));
               }
            }
         }
         catch (Exception exception)
         {
            try 
            {
               // Any failure enables all five buttons, including fix for DirectX 12 profiles. A
               // failure while doing so is logged.
               Application.Current.Dispatcher.Invoke(new Action(() => EnableButtons()));
            }
            catch (Exception exc) 
            {
               VisionHelper.LogError(exc);
            }

            Console.WriteLine($"Process monitor failure: {exception}");
         }
      }
   }
}
