/*
 * Reports the primary screen's size, refresh rate, name and preferred resolution, and lists the
 * resolutions and refresh rates that a named monitor supports. Size comes from GDI device caps,
 * with a WPF fallback. Names, preferred sizes and possible settings come from WindowsDisplayAPI,
 * which matches a DisplayConfig path target to an attached display by device path. ScreenNames is
 * a shared collection that the static constructor fills and RefreshDisplayNames extends. Each
 * lookup catches its own exceptions and falls back to another value, null or -1, logging through
 * VisionHelper where the code does so.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using WindowsDisplayAPI;
using DisplayConfig = WindowsDisplayAPI.DisplayConfig; // Provides DisplayConfig.PathDisplayTarget
using FixManager.Model;
using System.Drawing;

namespace FixManager.Helpers
{
    /// <summary>
    /// All members are static, so any read of a property here first runs the static constructor,
    /// which fills ScreenNames.
    /// </summary>
    public class Display
    {
        // Dll call to User32.dll to get hardware device context (HDC). https://www.pinvoke.net/default.aspx/user32/GetDC.html
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern IntPtr GetDC(IntPtr hwnd);

        /// <summary>
        /// Paired with GetDC in the size getters so the screen DC taken with a zero window handle
        /// is handed back after each read.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern int ReleaseDC(IntPtr hwnd, IntPtr dc);

        // DLL import to gdi32.dll to get device capabilities by the DC. http://www.pinvoke.net/default.aspx/gdi32/GetDeviceCaps.html
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        private static extern int GetDeviceCaps(IntPtr hDC, int nIndex);

        public static int PrimaryScreenWidth
        {
            get {
                try {
                    // A zero window handle gives the DC for the whole screen, and the
                    // DESKTOPHORZRES index asks it for the desktop's horizontal resolution.
                    IntPtr hDC = GetDC(IntPtr.Zero);
                    int DESKTOPHORZRES = 118;
                    int width = GetDeviceCaps(hDC, DESKTOPHORZRES);
                    ReleaseDC(IntPtr.Zero, hDC);
                    return width;
                } catch {
                    // Reached only if the interop calls throw; the WPF SystemParameters value is a
                    // double, and the cast to int drops any fraction.
                    return (int)SystemParameters.PrimaryScreenWidth;
                }
            }
        }

        public static int PrimaryScreenHeight
        {
            get {
                try {
                    // Same path as the width getter, using the DESKTOPVERTRES index, with the WPF
                    // height as the fallback.
                    IntPtr hDC = GetDC(IntPtr.Zero);
                    int DESKTOPVERTRES = 117;
                    int height = GetDeviceCaps(hDC, DESKTOPVERTRES);
                    ReleaseDC(IntPtr.Zero, hDC);
                    return height;
                } catch {
                    return (int)SystemParameters.PrimaryScreenHeight;
                }
            }
        }

        public static int PrimaryScreenFrequency
        {
            get {
                try {
                    // Takes the current refresh rate of the first display WindowsDisplayAPI
                    // returns. With no displays, FirstOrDefault gives null, the property access
                    // throws, and the catch returns -1, so callers must read -1 as unknown.
                    return WindowsDisplayAPI.Display.GetDisplays().FirstOrDefault().CurrentSetting.Frequency;
                } catch (Exception) {
                    return -1;
                }
            }
        }

        /// <summary>
        /// Only grows: RefreshDisplayNames adds names and nothing here removes one, so a monitor
        /// that has been unplugged stays listed. Because the collection is observable, bound UI
        /// sees each addition.
        /// </summary>
        public static ObservableCollection<string> ScreenNames { get; private set; } = new ObservableCollection<string>();

        static Display()
        {
            // Runs once, on first use of any Display member, so ScreenNames holds the current
            // monitors before a caller reads it.
            RefreshDisplayNames();    
        }

        public static void RefreshDisplayNames()
        {
            try {
                var displays = DisplayConfig.PathDisplayTarget.GetDisplayTargets();

                // A target whose friendly name already appears, ignoring case, is skipped, so two
                // monitors of the same model show up once. If the enumeration throws partway, the
                // names added so far stay.
                for (int i = 0; i < displays.Length; i++) {
                    DisplayConfig.PathDisplayTarget target = displays[i];

                    // Add the screen name if its not already in the collection.
                    if (!ScreenNames.Any(x => string.Equals(x, target.FriendlyName, StringComparison.OrdinalIgnoreCase))) {
                        ScreenNames.Add(target.FriendlyName);
                    }
                }
            } catch (Exception ex) {
                VisionHelper.LogError(ex);
            }
        }

        public static string PrimaryScreenName
        {
            get {
                try {
                    var displays = DisplayConfig.PathDisplayTarget.GetDisplayTargets();

                    // First Screen is "DisplayTargetPreferredMode", which is also what the primary screen is in Windows display settings.
                    for (int i = 0; i < displays.Length; i++) {
                        return displays[i].FriendlyName;
                    }

                    // Reached only when no display target is returned; null then means no name, as
                    // it also does after a logged exception.
                    return null;
                }   catch (Exception ex) {
                    VisionHelper.LogError(ex);
                    return null;
                }
            }
        } 

        public static int PrimaryScreenNativeWidth
        {
            get
            {
                try {
                    var displays = DisplayConfig.PathDisplayTarget.GetDisplayTargets();

                    // First Screen is "DisplayTargetPreferredMode", which is also what the primary screen is in Windows display settings.
                    for (int i = 0; i < displays.Length; i++) {
                        // The preferred resolution of the first target is taken as the native
                        // width.
                        System.Drawing.Size s = displays[i].PreferredResolution;
                        return s.Width;
                    }

                    // Fallback when there are no targets: the current desktop width, which differs
                    // from the native width if a lower mode is set.
                    return PrimaryScreenWidth;
                } catch (Exception ex) {
                    VisionHelper.LogError(ex);
                    return PrimaryScreenWidth;
                }
            }
        }

        public static int PrimaryScreenNativeHeight
        {
            get {
                try {
                    var displays = DisplayConfig.PathDisplayTarget.GetDisplayTargets();

                    // First Screen is "DisplayTargetPreferredMode", which is also what the primary screen is in Windows display settings.
                    for (int i = 0; i < displays.Length; i++) {
                        System.Drawing.Size s = displays[i].PreferredResolution;
                        return s.Height;
                    }

                    // Same rule as the native width: the first target's preferred height, or else
                    // the current desktop height.
                    return PrimaryScreenHeight;
                } catch (Exception ex) {
                    VisionHelper.LogError(ex);
                    return PrimaryScreenHeight;
                }
            }
        }

        /// <summary>
        /// Runs on the thread pool and returns the raw possible settings of the first attached
        /// display whose device path equals that of a path target whose friendly name matches,
        /// ignoring case. Returns null when no target or display matches, or when enumeration
        /// throws; the error is logged.
        /// </summary>
        public static async Task<IEnumerable<DisplayPossibleSetting>> GetPossibleResolutionsByDisplayNameAsync(string friendlyName)
        {
            try {
                Task<IEnumerable<DisplayPossibleSetting>> getPossibleResTask = Task.Run(() =>
                {
                    IEnumerable<DisplayPossibleSetting> possibleSettings = null;

                    var displayTargets = DisplayConfig.PathDisplayTarget.GetDisplayTargets();
                    for (int i = 0; i < displayTargets.Length; i++) {
                        DisplayConfig.PathDisplayTarget target = displayTargets[i];

                        if (string.Equals(target.FriendlyName, friendlyName, StringComparison.OrdinalIgnoreCase)) {
                            var displays = WindowsDisplayAPI.Display.GetDisplays();
                            foreach (var display in displays) {
                                if (display.DevicePath == target.DevicePath) {
                                    Console.WriteLine($"Match for attached Display: {target.DevicePath}");
                                    return display.GetPossibleSettings();
                                }
                            }
                        }
                    }

                    return possibleSettings;
                });
                // Awaiting first lets an exception from the worker surface here and reach the
                // catch, and Result is then already complete and does not block.
                await getPossibleResTask;
                return getPossibleResTask.Result;
            } catch (Exception ex) {
                VisionHelper.LogError(ex);
                return null;
            }
        }

        /// <summary>
        /// Collapses a monitor's possible settings into three separate lists of widths, heights and
        /// refresh rates, each de-duplicated and ordered high to low as strings. Returns null if
        /// the monitor is not found, reports no settings, or enumeration fails. The lists are
        /// independent, so a width and a height at the same index are not necessarily a supported
        /// pair.
        /// </summary>
        public static async Task<DisplayResolutions> GetSupportedDisplayResolutionsAsync(string friendlyName)
        {
            Console.WriteLine("GetDisplayResolutions - Start");

            // Lists of possible resolutions
            List<int> horResolutions = new List<int>();
            List<int> vertResolutions = new List<int>();
            List<int> refreshRates = new List<int>();

            try {
                return await Task.Run(() =>
                {
                    IEnumerable<DisplayPossibleSetting> possibleSettings = null;

                    var displayTargets = DisplayConfig.PathDisplayTarget.GetDisplayTargets();
                    for (int i = 0; i < displayTargets.Length; i++) {
                        DisplayConfig.PathDisplayTarget pathTarget = displayTargets[i];

                        if (string.Equals(pathTarget.FriendlyName, friendlyName, StringComparison.OrdinalIgnoreCase)) {
                            var displays = WindowsDisplayAPI.Display.GetDisplays();
                            foreach (var display in displays) {
                                if (display.DevicePath == pathTarget.DevicePath) {
                                    Console.WriteLine($"Match for attached Display: {pathTarget.DevicePath}");
                                    possibleSettings = display.GetPossibleSettings();
                                    // The break leaves only the inner display loop. The outer loop
                                    // keeps scanning, so if several targets share the friendly
                                    // name, the last matched one supplies the settings.
                                    break;
                                }
                            }
                        }
                    }

                    if (possibleSettings != null) {
                        // Example: settings 1920x1080@60, 1920x1080@144 and 1280x720@60 give
                        // widths {1920,1280}, heights {1080,720} and rates {60,144}, with Contains
                        // keeping first-seen order until the sort below.
                        foreach (var item in possibleSettings) {
                            if (!horResolutions.Contains(item.Resolution.Width)) {
                                horResolutions.Add(item.Resolution.Width);
                            }

                            if (!vertResolutions.Contains(item.Resolution.Height)) {
                                vertResolutions.Add(item.Resolution.Height);
                            }

                            if (!refreshRates.Contains(item.Frequency)) {
                                refreshRates.Add(item.Frequency);
                            }
                        }
                    }

                    // An empty list means nothing was found, so null is returned instead of an
                    // object with empty lists.
                    if (horResolutions.Count == 0 ||
                        vertResolutions.Count == 0 ||
                        refreshRates.Count == 0) {

                        return null;
                    }

                    DisplayResolutions retVal = new DisplayResolutions();

                    //Sort from highest to lowest
                    retVal.ResWidths = horResolutions.OrderByDescending(x => x).ToList().ConvertAll(x => x.ToString());
                    // Sorting is done on the ints before ConvertAll, so the rates above come out
                    // as "144","60"; sorting the strings would put "60" first.
                    retVal.ResHeights = vertResolutions.OrderByDescending(x => x).ToList().ConvertAll(x => x.ToString());
                    retVal.RefreshRates = refreshRates.OrderByDescending(x => x).ToList().ConvertAll(x => x.ToString());

                    Console.WriteLine("GetDisplayResolutions - Finished");

                    return retVal;
                });
            } catch (Exception ex) {
                // An exception from the worker, rethrown by the await, ends here and gives null,
                // just like a monitor that is not found.
                VisionHelper.LogError(ex);
                return null;
            }
        }
    }
}
