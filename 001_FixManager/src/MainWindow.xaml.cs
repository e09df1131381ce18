/*
 * Fills the width, height and refresh-rate drop-downs of the main window for four display
 * categories: monitor, projector, TV and VR. fillComboboxesWithResolutions picks a source for each
 * category. The source is a built-in default list, a per-display cache read through
 * getResolutionCacheByDisplayName, or a query of the display through
 * Helpers.Display.GetSupportedDisplayResolutionsAsync. It hands the chosen DisplayResolutions to
 * fillResolutionComboboxes, which binds its three lists as ItemsSource of every combobox in that
 * category. Query results are written back with cacheResolutions, so later calls without forceApi
 * read them from the cache. The query only runs for the display named by
 * Helpers.Display.PrimaryScreenName and never when isAppStartup is true.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using FixManager.Helpers;
using FixManager.Model;
using Microsoft.Win32;
using static FixManager.Helpers.Display;

namespace FixManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Handles each category whose DisplayType matches displayType, or all four for
        /// DisplayType.All, in the order monitor, projector, TV, VR, awaiting each display query
        /// before going on. For monitor, projector and TV, the cache and query are only used when
        /// the saved display name is non-empty and its link setting is true; otherwise the defaults
        /// are bound. With forceApi, any cached lists are bound first and replaced only if a fresh
        /// query returns non-null, so a skipped or null query leaves the cached lists in place
        /// instead of the defaults.
        /// </summary>
        public async Task fillComboboxesWithResolutions(bool isAppStartup, DisplayType displayType, bool forceApi = false)
        {
            // Built anew on each call, so every call binds fresh default list instances.
            DisplayResolutions defaultResolutions = new DisplayResolutions();

            // Widths, heights and rates are separate lists, not pairs, so any width can be picked
            // with any height; there are 8 widths, 9 heights and 11 rates, all strings, ordered
            // from largest to smallest.
            defaultResolutions.ResWidths = new List<string> { "3840", "2560", "1920", "1680", "1600", "1280", "1024", "800" };
            defaultResolutions.ResHeights = new List<string> { "2160", "1440", "1200", "1080", "1024", "900", "800", "768", "720" };
            defaultResolutions.RefreshRates = new List<string> { "200", "165", "144", "120", "110", "100", "85", "60", "50", "30", "24" };

            // Set to false at the start of each category block before it is read, so a cache hit
            // for one display never suppresses the defaults for another.
            bool filledByCache;

            if (!string.IsNullOrEmpty(Properties.Settings.Default.MonitorName) && Properties.Settings.Default.LinkProfileToMonitorEnabled == true)
            {
                if (displayType == DisplayType.Monitor || displayType == DisplayType.All)
                {
                    filledByCache = false;

                    // Null when nothing has been cached under this display name.
                    DisplayResolutions cachedResolutions = getResolutionCacheByDisplayName(Properties.Settings.Default.MonitorName);

                    // Only for forceApi: the cached lists are shown at once, and filledByCache
                    // keeps the default lists from overwriting them if the query below is skipped
                    // or returns null.
                    if (forceApi && cachedResolutions != null)
                    {
                        fillResolutionComboboxes(cachedResolutions, DisplayType.Monitor);
                        filledByCache = true;
                    }

                    // Without forceApi a cache hit ends the work for this category, so reaching
                    // the else means forceApi is set or no cache exists. Example: forceApi false,
                    // no cache and isAppStartup true gives the defaults; the same with
                    // isAppStartup false and the monitor being the primary screen gives a display
                    // query.
                    if (!forceApi && cachedResolutions != null)
                    {
                        fillResolutionComboboxes(cachedResolutions, DisplayType.Monitor);
                    }
                    else
                    {
                        // The query is only made outside startup and only when the linked monitor
                        // is the primary screen; any other name falls through to the defaults or
                        // keeps the cached lists already bound.
                        if (!isAppStartup && Properties.Settings.Default.MonitorName == Helpers.Display.PrimaryScreenName)
                        {
                            // The monitor name combobox is disabled while the query is awaited, so
                            // the display choice cannot change mid-query. It is enabled again as
                            // soon as the await returns, before the lists are filled.
                            comboBox_MonitorName.IsEnabled = false;
                            var supportedDisplayResolutions = await Helpers.Display.GetSupportedDisplayResolutionsAsync(Properties.Settings.Default.MonitorName);
                            comboBox_MonitorName.IsEnabled = true;
                            if (supportedDisplayResolutions != null)
                            {
                                // Awaits about 10 ms of sleep on a thread-pool thread, so the wait
                                // does not block the UI thread; when called from the UI thread,
                                // the fill below resumes there.
                                await Task.Run(() => Thread.Sleep(10));
                                fillResolutionComboboxes(supportedDisplayResolutions, DisplayType.Monitor);
                                // Stored under the monitor name, so the next call without forceApi
                                // takes the cache branch and skips the query.
                                cacheResolutions(Properties.Settings.Default.MonitorName, supportedDisplayResolutions);
                            }
                            else
                            {
                                // Null result: the defaults are bound unless the cached lists were
                                // already bound under forceApi.
                                if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Monitor);
                            }
                        }
                        else
                        {
                            // Startup or a non-primary monitor: with forceApi and a cache entry
                            // the cached lists stay; otherwise the defaults are bound.
                            if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Monitor);
                        }
                    }
                }
            }
            else
            {
                // Link off or no saved name: the defaults are bound with no cache lookup or query.
                if (displayType == DisplayType.Monitor || displayType == DisplayType.All)
                {
                    fillResolutionComboboxes(defaultResolutions, DisplayType.Monitor);
                }
            }

            // Same decision path as the monitor block, using the projector name, its link setting
            // and the projector name combobox.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.ProjectorName) && Properties.Settings.Default.LinkProfileToProjectorEnabled == true)
            {
                if (displayType == DisplayType.Projector || displayType == DisplayType.All)
                {
                    filledByCache = false;

                    DisplayResolutions cachedResolutions = getResolutionCacheByDisplayName(Properties.Settings.Default.ProjectorName);

                    if (forceApi && cachedResolutions != null)
                    {
                        fillResolutionComboboxes(cachedResolutions, DisplayType.Projector);
                        filledByCache = true;
                    }

                    if (!forceApi && cachedResolutions != null)
                    {
                        fillResolutionComboboxes(cachedResolutions, DisplayType.Projector);
                    }
                    else
                    {
                        if (!isAppStartup && Properties.Settings.Default.ProjectorName == Helpers.Display.PrimaryScreenName)
                        {
                            comboBox_ProjectorName.IsEnabled = false;
                            var supportedDisplayResolutions = await Helpers.Display.GetSupportedDisplayResolutionsAsync(Properties.Settings.Default.ProjectorName);
                            comboBox_ProjectorName.IsEnabled = true;
                            if (supportedDisplayResolutions != null)
                            {
                                // Same 10 ms off-thread pause as for the monitor before binding
                                // and caching the projector's query result.
                                await Task.Run(() => Thread.Sleep(10));
                                fillResolutionComboboxes(supportedDisplayResolutions, DisplayType.Projector);
                                cacheResolutions(Properties.Settings.Default.ProjectorName, supportedDisplayResolutions);
                            }
                            else
                            {
                                if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Projector);
                            }
                        }
                        else
                        {
                            if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Projector);
                        }
                    }
                }
            }
            else
            {
                if (displayType == DisplayType.Projector || displayType == DisplayType.All)
                {
                    fillResolutionComboboxes(defaultResolutions, DisplayType.Projector);
                }
            }

            // Same decision path as the monitor block, for the TV name and its link setting.
            if (!string.IsNullOrEmpty(Properties.Settings.Default.TvName) && Properties.Settings.Default.LinkProfileToTvEnabled == true)
            {
                if (displayType == DisplayType.Tv || displayType == DisplayType.All)
                {
                    filledByCache = false;

                    DisplayResolutions cachedResolutions = getResolutionCacheByDisplayName(Properties.Settings.Default.TvName);

                    if (forceApi && cachedResolutions != null)
                    {
                        fillResolutionComboboxes(cachedResolutions, DisplayType.Tv);
                        filledByCache = true;
                    }

                    if (!forceApi && cachedResolutions != null)
                    {
                        fillResolutionComboboxes(cachedResolutions, DisplayType.Tv);
                    }
                    else
                    {
                        if (!isAppStartup && Properties.Settings.Default.TvName == Helpers.Display.PrimaryScreenName)
                        {
                            // Unlike the monitor and projector blocks, the TV name combobox is not
                            // re-enabled right after the await. It stays disabled until the lists
                            // are filled and cached or the defaults are bound.
                            comboBox_TvName.IsEnabled = false;
                            var supportedDisplayResolutions = await Helpers.Display.GetSupportedDisplayResolutionsAsync(Properties.Settings.Default.TvName);
                            if (supportedDisplayResolutions != null)
                            {
                                await Task.Run(() => Thread.Sleep(10));
                                fillResolutionComboboxes(supportedDisplayResolutions, DisplayType.Tv);
                                cacheResolutions(Properties.Settings.Default.TvName, supportedDisplayResolutions);
                            }
                            else
                            {
                                if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Tv);
                            }
                            // Reached on both the non-null and the null query result, so the TV
                            // name combobox is enabled again either way.
                            comboBox_TvName.IsEnabled = true;
                        }
                        else
                        {
                            if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Tv);
                        }
                    }
                }
            }
            else
            {
                if (displayType == DisplayType.Tv || displayType == DisplayType.All)
                {
                    fillResolutionComboboxes(defaultResolutions, DisplayType.Tv);
                }
            }

            // VR has no saved name or link setting. It always uses the primary screen's cache
            // entry, which it shares with any linked monitor, projector or TV that is the primary
            // screen.
            if (displayType == DisplayType.Vr || displayType == DisplayType.All)
            {
                filledByCache = false;

                // A query made for any category on the primary screen fills this same entry, so VR
                // can hit the cache without querying itself.
                DisplayResolutions cachedResolutions = getResolutionCacheByDisplayName(Helpers.Display.PrimaryScreenName);

                if (forceApi && cachedResolutions != null)
                {
                    fillResolutionComboboxes(cachedResolutions, DisplayType.Vr);
                    filledByCache = true;
                }

                if (!forceApi && cachedResolutions != null)
                {
                    fillResolutionComboboxes(cachedResolutions, DisplayType.Vr);
                }
                else
                {
                    // Outside startup the primary screen is queried whenever the cache was missed
                    // or forceApi is set. There is no name check and no combobox is disabled
                    // during the await.
                    if (!isAppStartup)
                    {
                        var supportedDisplayResolutions = await Helpers.Display.GetSupportedDisplayResolutionsAsync(Helpers.Display.PrimaryScreenName);
                        if (supportedDisplayResolutions != null)
                        {
                            await Task.Run(() => Thread.Sleep(10));
                            fillResolutionComboboxes(supportedDisplayResolutions, DisplayType.Vr);
                            cacheResolutions(Helpers.Display.PrimaryScreenName, supportedDisplayResolutions);
                        }
                        else
                        {
                            if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Vr);
                        }
                    }
                    else
                    {
                        // At startup, VR gets the defaults unless cached lists were already bound
                        // under forceApi.
                        if (!filledByCache) fillResolutionComboboxes(defaultResolutions, DisplayType.Vr);
                    }
                }

            }

        }
        /// <summary>
        /// Binds the three lists to the comboboxes of the category selected by displayType;
        /// DisplayType.All, the default, covers all four. Each combobox receives the same list
        /// instance by reference, so all width boxes of a category show one shared list. Only
        /// ItemsSource is set here; selected values are not touched.
        /// </summary>
        private void fillResolutionComboboxes(DisplayResolutions resolutions, DisplayType displayType = DisplayType.All)
        {
            if (displayType == DisplayType.Monitor || displayType == DisplayType.All)
            {
                // The chained assignment is right-associative and gives ResWidths to all nine
                // monitor width comboboxes: game and desktop, 2d and 3d, with and without
                // FixProfile, plus the Closing one.
                comboBox_MonitorGameWidth2dFixProfile.ItemsSource = comboBox_MonitorGameWidth3dFixProfile.ItemsSource = comboBox_MonitorDesktopWidth2dFixProfile.ItemsSource = comboBox_MonitorDesktopWidth3dFixProfile.ItemsSource = comboBox_MonitorGameWidth2d.ItemsSource = comboBox_MonitorGameWidth3d.ItemsSource = comboBox_MonitorDesktopWidth2d.ItemsSource = comboBox_MonitorDesktopWidth3d.ItemsSource = comboBox_MonitorDesktopWidthClosing.ItemsSource = resolutions.ResWidths;
                // Heights follow the same nine-combobox pattern with ResHeights.
                comboBox_MonitorGameHeight2dFixProfile.ItemsSource = comboBox_MonitorGameHeight3dFixProfile.ItemsSource = comboBox_MonitorDesktopHeight2dFixProfile.ItemsSource = comboBox_MonitorDesktopHeight3dFixProfile.ItemsSource = comboBox_MonitorGameHeight2d.ItemsSource = comboBox_MonitorGameHeight3d.ItemsSource = comboBox_MonitorDesktopHeight2d.ItemsSource = comboBox_MonitorDesktopHeight3d.ItemsSource = comboBox_MonitorDesktopHeightClosing.ItemsSource = resolutions.ResHeights;
                // Refresh rates follow the same nine-combobox pattern with RefreshRates.
                comboBox_MonitorGameRefreshRate2dFixProfile.ItemsSource = comboBox_MonitorGameRefreshRate3dFixProfile.ItemsSource = comboBox_MonitorDesktopRefreshRate2dFixProfile.ItemsSource = comboBox_MonitorDesktopRefreshRate3dFixProfile.ItemsSource = comboBox_MonitorGameRefreshRate2d.ItemsSource = comboBox_MonitorGameRefreshRate3d.ItemsSource = comboBox_MonitorDesktopRefreshRate2d.ItemsSource = comboBox_MonitorDesktopRefreshRate3d.ItemsSource = comboBox_MonitorDesktopRefreshRateClosing.ItemsSource = resolutions.RefreshRates;
            }

            if (displayType == DisplayType.Projector || displayType == DisplayType.All)
            {
                // Projector comboboxes, with the same nine-per-list layout as the monitor.
                comboBox_ProjectorGameWidth2dFixProfile.ItemsSource = comboBox_ProjectorGameWidth3dFixProfile.ItemsSource = comboBox_ProjectorDesktopWidth2dFixProfile.ItemsSource = comboBox_ProjectorDesktopWidth3dFixProfile.ItemsSource = comboBox_ProjectorGameWidth2d.ItemsSource = comboBox_ProjectorGameWidth3d.ItemsSource = comboBox_ProjectorDesktopWidth2d.ItemsSource = comboBox_ProjectorDesktopWidth3d.ItemsSource = comboBox_ProjectorDesktopWidthClosing.ItemsSource = resolutions.ResWidths;
                comboBox_ProjectorGameHeight2dFixProfile.ItemsSource = comboBox_ProjectorGameHeight3dFixProfile.ItemsSource = comboBox_ProjectorDesktopHeight2dFixProfile.ItemsSource = comboBox_ProjectorDesktopHeight3dFixProfile.ItemsSource = comboBox_ProjectorGameHeight2d.ItemsSource = comboBox_ProjectorGameHeight3d.ItemsSource = comboBox_ProjectorDesktopHeight2d.ItemsSource = comboBox_ProjectorDesktopHeight3d.ItemsSource = comboBox_ProjectorDesktopHeightClosing.ItemsSource = resolutions.ResHeights;
                comboBox_ProjectorGameRefreshRate2dFixProfile.ItemsSource = comboBox_ProjectorGameRefreshRate3dFixProfile.ItemsSource = comboBox_ProjectorDesktopRefreshRate2dFixProfile.ItemsSource = comboBox_ProjectorDesktopRefreshRate3dFixProfile.ItemsSource = comboBox_ProjectorGameRefreshRate2d.ItemsSource = comboBox_ProjectorGameRefreshRate3d.ItemsSource = comboBox_ProjectorDesktopRefreshRate2d.ItemsSource = comboBox_ProjectorDesktopRefreshRate3d.ItemsSource = comboBox_ProjectorDesktopRefreshRateClosing.ItemsSource = resolutions.RefreshRates;
            }

            if (displayType == DisplayType.Tv || displayType == DisplayType.All)
            {
                // TV comboboxes, with the same nine-per-list layout as the monitor.
                comboBox_TvGameWidth2dFixProfile.ItemsSource = comboBox_TvGameWidth3dFixProfile.ItemsSource = comboBox_TvDesktopWidth2dFixProfile.ItemsSource = comboBox_TvDesktopWidth3dFixProfile.ItemsSource = comboBox_TvGameWidth2d.ItemsSource = comboBox_TvGameWidth3d.ItemsSource = comboBox_TvDesktopWidth2d.ItemsSource = comboBox_TvDesktopWidth3d.ItemsSource = comboBox_TvDesktopWidthClosing.ItemsSource = resolutions.ResWidths;
                comboBox_TvGameHeight2dFixProfile.ItemsSource = comboBox_TvGameHeight3dFixProfile.ItemsSource = comboBox_TvDesktopHeight2dFixProfile.ItemsSource = comboBox_TvDesktopHeight3dFixProfile.ItemsSource = comboBox_TvGameHeight2d.ItemsSource = comboBox_TvGameHeight3d.ItemsSource = comboBox_TvDesktopHeight2d.ItemsSource = comboBox_TvDesktopHeight3d.ItemsSource = comboBox_TvDesktopHeightClosing.ItemsSource = resolutions.ResHeights;
                comboBox_TvGameRefreshRate2dFixProfile.ItemsSource = comboBox_TvGameRefreshRate3dFixProfile.ItemsSource = comboBox_TvDesktopRefreshRate2dFixProfile.ItemsSource = comboBox_TvDesktopRefreshRate3dFixProfile.ItemsSource = comboBox_TvGameRefreshRate2d.ItemsSource = comboBox_TvGameRefreshRate3d.ItemsSource = comboBox_TvDesktopRefreshRate2d.ItemsSource = comboBox_TvDesktopRefreshRate3d.ItemsSource = comboBox_TvDesktopRefreshRateClosing.ItemsSource = resolutions.RefreshRates;
            }

            if (displayType == DisplayType.Vr || displayType == DisplayType.All)
            {
                // VR has only a desktop and a game combobox per list, so two per list instead of
                // nine.
                comboBox_VrDesktopWidth.ItemsSource = comboBox_VrGameWidth.ItemsSource = resolutions.ResWidths;
                comboBox_VrDesktopHeight.ItemsSource = comboBox_VrGameHeight.ItemsSource = resolutions.ResHeights;
                comboBox_VrDesktopRefreshRate.ItemsSource = comboBox_VrGameRefreshRate.ItemsSource = resolutions.RefreshRates;
            }
        }
    }
}
