/*
 * Fills the option lists of MainWindow's combo boxes in one pass. Each list is built locally as
 * strings, or as doubles for font size and line spacing. It is then either assigned straight to a
 * control's ItemsSource or passed to fillComboBoxLanguageDependent, fillComboBoxSimple,
 * fillComboboxYesNo or fillComboboxesWithResolutions, and many of these calls add a trailing
 * integer. Several lists go to many controls through chained ItemsSource assignments, so those
 * boxes hold one shared list object. When Katanga.IsKatangaAvailable() is false, the method also
 * writes Settings.Default.ActiveDisplayProfile, resetting a stored VR profile to 0 because the
 * display profile box then has no VrHeadset entry.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Linq;
using FixManager.Helpers;
using FixManager.Properties;

namespace FixManager
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each call builds its lists afresh, so the boxes assigned directly get new list objects
        /// every time. The settings check runs partway through, after the filter boxes and before
        /// the engine and fix-state boxes are filled.
        /// </summary>
        public void fillComboBoxes()
        {
            // build the lists  for the comboboxes
            List<string> resolutionScanlineShifts = new List<string> { "x", "x2", "x/2" };
            // framerateUnlimited is a MainWindow member. The list stores the string it refers to
            // when the list is built, so giving that member a new value later does not change this
            // list or the boxes that use it.
            List<string> refreshRatesValues2D = new List<string> { framerateUnlimited, "30", "58", "60", "98", "100", "118", "120", "142", "144", "163", "165" };
            // Four named members come first, then fixed numbers kept as text. This list becomes
            // the ItemsSource of all six 3D framerate limit boxes, fix-profile and plain, for
            // monitor, projector and TV.
            List<string> refreshRateValues3D = new List<string> { framerateUnlimited, framerateStereoRefreshRate, framerateHalfStereoRefreshRate, framerateQuarterStereoRefreshRate, "25", "30", "50", "55", "60", "100", "110", "120" };
            // In this method only comboBox_VrFramerateLimit gets this list. vrFramerateHalf and
            // vrFramerateFull sit between framerateUnlimited and the numeric entries.
            List<string> refreshRatesValuesVr = new List<string> { framerateUnlimited, vrFramerateHalf, vrFramerateFull, "30", "40", "45", "50", "60", "80", "90", "100", "120" };
            // Two word entries followed by numeric strings. This single instance becomes the
            // ItemsSource of all twelve scanline index boxes, six fix-profile and six plain.
            List<string> scanlineIndexes = new List<string> { "Off", "Auto", "698", "1047", "1396", "2095" };
            List<string> keyTypes = new List<string> { "hold", "toggle", "once" };
            // Assigned as is to comboBox_CmuStereoTexture, with no helper in between.
            List<string> newStereoTextureValues = new List<string> { "0x0", "0x00000001", "0x00000023" };
            // Twenty hex strings, assigned directly to comboBox_Cmu2DDHUDSettings. The labelled
            // list given to comboBox_2DDHUDSettings near the end starts each of its twenty entries
            // with these same hex strings, in the same order, so a value added to only one list
            // has no counterpart in the other.
            List<string> Cmu2DDHUDSettings = new List<string> { "0x00000000", "0x10000002", "0x10000102", "0x10000006", "0x1000000A", "0x10000015", "0x1000001A", "0x10000106", "0x11000002", "0x11000102", "0x20000002", "0x20000006", "0x2000000A", "0x20000106", "0x21000002", "0x21000006", "0x41000002", "0x51000002", "0x51000006", "0x51000102" };

            // fill non-core comboboxes
            comboBox_Cmu2DDHUDSettings.ItemsSource = Cmu2DDHUDSettings;
            comboBox_CmuStereoTexture.ItemsSource = newStereoTextureValues;
            comboBox_CmuKeyTypes.ItemsSource = keyTypes;

            // fill filter comboboxes
            List<string> fixTypeFilterValues = new List<string> { "AllFixTypes", "_3dmigoto", "Helixmod", "OpenGLwrapper", "VulkanWrapper", "NotFixed", "VerifiedFixes", "UnverifiedFixes", "Unity", "UE3", "UE4", "CompatibleToNvidiaDx9", "CompatibleToNvidiaDx11", "CompatibleToLatestDrivers", "VrCompatible" };
            // Entries are mostly identifier-style words without spaces, unlike the display-ready
            // text given to fillComboBoxSimple. The trailing 0 is passed here, while the two calls
            // below omit it.
            fillComboBoxLanguageDependent(comboBox_FixTypeFilter, fixTypeFilterValues, 0);
            List<string> fullscreenOptimizationsValues = new List<string> { "ControlledByFixProfile", "Disable", "Enable" };
            fillComboBoxLanguageDependent(comboBox_FullscreenOptimizations, fullscreenOptimizationsValues);
            List<string> disableFixesIn2DModeValues = new List<string> { "ControlledByFixProfile", "No", "Yes" };
            fillComboBoxLanguageDependent(comboBox_DisableFixesIn2DMode, disableFixesIn2DModeValues);
            // The result decides whether the display profile box offers a VR choice. The two
            // branches differ only by the VrHeadset entry and by the settings reset.
            if (Katanga.IsKatangaAvailable())
            {
                List<string> displayProfiles = new List<string> { "Monitor", "Projector", "TV", "VrHeadset" };
                fillComboBoxLanguageDependent(comboBox_DisplayProfiles, displayProfiles);
            }
            else
            {
                List<string> displayProfiles = new List<string> { "Monitor", "Projector", "TV" };
                fillComboBoxLanguageDependent(comboBox_DisplayProfiles, displayProfiles);
                // Without VrHeadset the list has three entries, so a stored ActiveDisplayProfile
                // equal to DisplayProfileType.VR is replaced by 0, the position of "Monitor" in
                // the list above. The reset happens before any of the remaining boxes are filled.
                if (Settings.Default.ActiveDisplayProfile == (int)DisplayProfileType.VR)
                {
                    Settings.Default.ActiveDisplayProfile = 0;
                }
            }
            // Engine names are finished text, passed through fillComboBoxSimple without the
            // trailing integer.
            List<string> gameEngineFilterValues = new List<string> { "Frostbite 3", "Telltale Tool", "Unity", "Unreal Engine 4" };
            fillComboBoxSimple(comboBox_GameEngine, gameEngineFilterValues);

            List<string> fixStateFilterValues = new List<string> { "Unknown", "FixBroken", "RequiresExtraSteps", "WorksOutOfTheBox" };
            fillComboBoxLanguageDependent(comboBox_FixState, fixStateFilterValues, 0);

            List<string> gameStartMethodValues = new List<string> { "StartByGameExe", "StartByAppId", "StartByToolExe" };
            // The argument 1 matches the zero-based position of "StartByAppId" in this list.
            fillComboBoxLanguageDependent(comboBox_GameStartMethods, gameStartMethodValues, 1);

            List<string> runAsAdminValues = new List<string> { "RunNormal", "RunAsAdmin" };
            // The argument 1 matches the position of "RunAsAdmin".
            fillComboBoxLanguageDependent(comboBox_RunGameAsAdmin, runAsAdminValues, 1);

            // One list instance is passed to both the 2D and the 3D profile install boxes.
            List<string> profileInstallOptionValues = new List<string> { "NoProfileInstall", "InstallWithDialog", "SilentInstallation" };
            fillComboBoxLanguageDependent(comboBox_profileInstallOption2D, profileInstallOptionValues, 0);
            fillComboBoxLanguageDependent(comboBox_profileInstallOption3D, profileInstallOptionValues, 0);
            // Declared here but first used for comboBox_StereoRefreshRateOverride after the render
            // API calls. The argument 2 given there is the position of "120".
            List<string> refreshRateOverrideValues = new List<string> { "100", "110", "120" };
            // comboBox_RenderApi is filled twice in a row: here through the language-dependent
            // helper with a single "Unknown" entry, then by fillComboBoxSimple with the six API
            // names. Swapping or dropping either call changes what the box holds afterwards.
            fillComboBoxLanguageDependent(comboBox_RenderApi, new List<string> { "Unknown" });
            List<string> renderApiValues = new List<string> { "DirectX 9", "DirectX 10", "DirectX 11", "DirectX 12", "OpenGL", "Vulkan" };
            fillComboBoxSimple(comboBox_RenderApi, renderApiValues, 0);
            fillComboBoxSimple(comboBox_StereoRefreshRateOverride, refreshRateOverrideValues, 2);
            List<string> fsOptimizationProfile = new List<string> { "DoNotChangeSetting", "Disable", "Enable" };
            fillComboBoxLanguageDependent(comboBox_FullscreenOptimizationsProfile, fsOptimizationProfile, 0);
            // Same two strings as overrideGlobalSettingValues further down, but a separate list
            // instance, so editing one leaves the other unchanged.
            List<string> overrideDepthMultiplierValues = new List<string> { "ApplyGlobalSetting", "OverrideGlobalSetting" };
            fillComboBoxLanguageDependent(comboBox_OverrideDepthMultiplier, overrideDepthMultiplierValues, 0);
            List<string> infoAlternativeUrlValues = new List<string> { "CustomText", "SLI" };
            fillComboBoxLanguageDependent(comboBox_InfoAlternativeUrl, infoAlternativeUrlValues, 0);
            List<string> modifyExeOptionValues = new List<string> { "DoNotModify", "ModifyNormalGameExe", "ModifyAdditionalExe" };
            fillComboBoxLanguageDependent(comboBox_ModifyExeOption, modifyExeOptionValues, 0);
            List<string> fixProfileView = new List<string> { "SimpleView", "DetailedView" };
            fillComboBoxLanguageDependent(comboBox_FixProfileView, fixProfileView, 0);
            // "Default" followed by two version strings. One instance is shared by the DX9 and
            // DX11 driver version boxes, and both get 0, the position of "Default".
            List<string> driverVersionValues = new List<string> { "Default", "0.6.164", "0.6.56" };
            fillComboBoxSimple(comboBox_DriverVersionNvidiaDx9, driverVersionValues, 0);
            fillComboBoxSimple(comboBox_DriverVersionNvidiaDx11, driverVersionValues, 0);
            List<string> framelimiterValues = new List<string> { "No", "Yes" };
            fillComboBoxLanguageDependent(comboBox_FramerateLimiterAllowedForNvidiaDx9, framelimiterValues, 0);
            List<string> upscalingValues = new List<string> { "DoNotChangeSetting", "No", "Yes" };
            fillComboBoxLanguageDependent(comboBox_EnableUpscalingNvidiaDx9, upscalingValues, 0);
            fillComboBoxLanguageDependent(comboBox_EnableUpscalingNvidiaDx11, upscalingValues, 0);

            // Here "DoNotChangeSetting" comes last, while in upscalingValues it comes first.
            // Position 0 therefore means "No" in this list but "DoNotChangeSetting" in that one.
            List<string> autoConvergenceValues = new List<string> { "No", "Yes", "DoNotChangeSetting" };
            fillComboBoxLanguageDependent(comboBox_Geo11AutoConvergence, autoConvergenceValues, 0);

            // Three entries with "Unknown" last; the same instance goes to the DX9 and DX11
            // compatibility boxes.
            List<string> shaderPackageCompatibility = new List<string> { "No", "Yes", "Unknown" };
            fillComboBoxLanguageDependent(comboBox_CompatibleToNvidiaDx9, shaderPackageCompatibility, 0);
            fillComboBoxLanguageDependent(comboBox_CompatibleToNvidiaDx11, shaderPackageCompatibility, 0);



            // build font selection and some other program settings
            comboBox_FontFamily.ItemsSource = Fonts.SystemFontFamilies.OrderBy(f => f.Source);
            // These values are doubles, not strings, so these boxes hold numbers while nearly all
            // others hold text. The font family source above is a LINQ OrderBy on Source, which is
            // deferred: the sort runs each time the box enumerates it, not at assignment.
            comboBox_FontSize.ItemsSource = new List<double>() { 8, 9, 10, 11, 12, 13, 14, 16, 18, 20, 22, 24, 26, 28, 36, 48, 72 };
            comboBox_LineSpacing.ItemsSource = new List<double>() { 0, 2, 4, 6, 8, 10, 12, 16, 18, 20, 24, 28, 32, 36, 40 };
            // Each yes/no box is filled through fillComboboxYesNo, which takes only the control
            // and no list.
            fillComboboxYesNo(comboBox_AllowFixInstallation);
            fillComboboxYesNo(comboBox_InstallGeo11);
            fillComboboxYesNo(comboBox_Allow3dMigotoUpdate);
            fillComboboxYesNo(comboBox_DisableFixIn2DMode);
            fillComboboxYesNo(comboBox_VrCompatibility);
            fillComboboxYesNo(comboBox_Uses3DDirect);
            fillComboboxYesNo(comboBox_VrShowMultiplayerWarning);
            fillComboboxYesNo(comboBox_RequiresSwCursor);

            fillComboboxYesNo(comboBox_AllowPostUpdate);

            List<string> mainSteamIconSelectionList = new List<string> { "Steam Portrait Icon", "Steam Widescreen Icon", "TheGamesDB small Icon", "TheGamesDB large Icon" };
            // The argument 0 is the position of "Steam Portrait Icon".
            fillComboBoxSimple(comboBox_IconUrlSource, mainSteamIconSelectionList, 0);

            // One list instance is handed to all twenty-four override boxes below: eight each for
            // monitor, projector and TV, covering game resolution, desktop resolution, framerate
            // limit and scanline sync in 2D and 3D.
            List<string> overrideGlobalSettingValues = new List<string> { "ApplyGlobalSetting", "OverrideGlobalSetting" };            
            fillComboBoxLanguageDependent(comboBox_MonitorGameResolution2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_MonitorGameResolution3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_MonitorDesktopResolution2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_MonitorDesktopResolution3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_MonitorOverrideFramerateLimit2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_MonitorOverrideFramerateLimit3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_MonitorOverrideScanlineSync2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_MonitorOverrideScanlineSync3dFixProfile, overrideGlobalSettingValues, 0);

            fillComboBoxLanguageDependent(comboBox_ProjectorGameResolution2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_ProjectorGameResolution3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_ProjectorDesktopResolution2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_ProjectorDesktopResolution3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_ProjectorOverrideFramerateLimit2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_ProjectorOverrideFramerateLimit3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_ProjectorOverrideScanlineSync2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_ProjectorOverrideScanlineSync3dFixProfile, overrideGlobalSettingValues, 0);

            fillComboBoxLanguageDependent(comboBox_TvGameResolution2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_TvGameResolution3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_TvDesktopResolution2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_TvDesktopResolution3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_TvOverrideFramerateLimit2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_TvOverrideFramerateLimit3dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_TvOverrideScanlineSync2dFixProfile, overrideGlobalSettingValues, 0);
            fillComboBoxLanguageDependent(comboBox_TvOverrideScanlineSync3dFixProfile, overrideGlobalSettingValues, 0);
            List<string> createOption = new List<string> { "CreateEditConfigFile", "EditOnlyConfigFile" };
            // The argument 1 is the position of "EditOnlyConfigFile". All three config file boxes
            // get the same list and the same value.
            fillComboBoxLanguageDependent(comboBox_CreateOptionConfigFile01, createOption, 1);
            fillComboBoxLanguageDependent(comboBox_CreateOptionConfigFile02, createOption, 1);
            fillComboBoxLanguageDependent(comboBox_CreateOptionConfigFile03, createOption, 1);
            // A chained assignment evaluates from right to left and yields the assigned value, so
            // all three boxes end up with one list object. List<T> raises no collection change
            // notifications, so adding to refreshRateValues3D later would not show in any of them
            // until ItemsSource is set again.
            comboBox_ProjectorFramerateLimit3dFixProfile.ItemsSource = comboBox_TvFramerateLimit3dFixProfile.ItemsSource = comboBox_MonitorFramerateLimit3dFixProfile.ItemsSource = refreshRateValues3D;
            // Same pattern for the three 2D framerate fix-profile boxes, which share
            // refreshRatesValues2D.
            comboBox_ProjectorFramerateLimit2dFixProfile.ItemsSource = comboBox_TvFramerateLimit2dFixProfile.ItemsSource = comboBox_MonitorFramerateLimit2dFixProfile.ItemsSource = refreshRatesValues2D;
            // resolutionScanlineShifts goes to all six scanline mode fix-profile boxes, 2D and 3D
            // for each display type.
            comboBox_ProjectorScanlineMode3dFixProfile.ItemsSource = comboBox_TvScanlineMode3dFixProfile.ItemsSource = comboBox_MonitorScanlineMode3dFixProfile.ItemsSource = comboBox_TvScanlineMode2dFixProfile.ItemsSource = comboBox_ProjectorScanlineMode2dFixProfile.ItemsSource = comboBox_MonitorScanlineMode2dFixProfile.ItemsSource = resolutionScanlineShifts;
            comboBox_ProjectorScanlineIndex3dFixProfile.ItemsSource = comboBox_TvScanlineIndex3dFixProfile.ItemsSource = comboBox_MonitorScanlineIndex3dFixProfile.ItemsSource = comboBox_TvScanlineIndex2dFixProfile.ItemsSource = comboBox_ProjectorScanlineIndex2dFixProfile.ItemsSource = comboBox_MonitorScanlineIndex2dFixProfile.ItemsSource = scanlineIndexes;

            // The argument 0 is the position of "JPS".
            fillComboBoxSimple(comboBox_StereoImageType, new List<string> { "JPS", "PNS" }, 0); // 3dvision profile
            // Called without the trailing integer, unlike comboBox_StereoRefreshRateOverride
            // above, which gets the same three values and 2.
            fillComboBoxSimple(comboBox_StereoRefreshRate, new List<string> { "100", "110", "120" }); // 3dvision profile          
            fillComboBoxLanguageDependent(comboBox_IROutput, new List<string> { "SingleIREnvironment", "MixedIREnvironment", "LanEnvironment" }); // 3dvision settings
            // Shared by the 2D and 3D vertical sync boxes.
            List<string> vSyncSettings = new List<string> { "ApplicationControlled", "Off", "On", "Adaptive", "AdaptiveHalf", "Fast" };
            fillComboBoxLanguageDependent(comboBox_VerticalSync2D, vSyncSettings); // monitor profile
            fillComboBoxLanguageDependent(comboBox_VerticalSync3D, vSyncSettings); // 3dvision settings
            fillComboBoxLanguageDependent(comboBox_MonitorTechnology2D, new List<string> { "G-SYNC", "ULMB", "FixedRefreshRate" }); // monitor profile
            fillComboBoxLanguageDependent(comboBox_GSyncMode2D, new List<string> { "FullscreenOnly", "FullscreenAndWindowed" }); // monitor profile
            fillComboBoxLanguageDependent(comboBox_PreferredRefreshRate2D, new List<string> { "ApplicationControlled", "HighestAvailable" }); // monitor profile
            fillComboBoxLanguageDependent(comboBox_PowerManagementMode2D, new List<string> { "OptimalPerformance", "Adaptive", "MaximumPerformance" }); // monitor profile
            fillComboBoxLanguageDependent(comboBox_PowerManagementMode3D, new List<string> { "OptimalPerformance", "Adaptive", "MaximumPerformance" }); // 3dvision settings
            // Mixes "ApplicationControlled" with numeric strings; the 2D and 3D boxes share this
            // instance.
            List<string> maxPreRenderedFrames = new List<string> { "ApplicationControlled", "1", "2", "3", "4" };
            fillComboBoxLanguageDependent(comboBox_MaxPreRenderedFrames2D, maxPreRenderedFrames); // monitor profile
            fillComboBoxLanguageDependent(comboBox_MaxPreRenderedFrames3D, maxPreRenderedFrames); // 3dvision settings
            fillComboboxesWithResolutions(true, DisplayType.All, false); // monitor, projector, TV

            // All three display name boxes take their items from Display.ScreenNames as it stands
            // when this method runs.
            comboBox_MonitorName.ItemsSource = Display.ScreenNames;
            comboBox_ProjectorName.ItemsSource = Display.ScreenNames;
            comboBox_TvName.ItemsSource = Display.ScreenNames;

            // Eight entries, shared by the monitor, projector, TV and VR 3D display type boxes.
            List<string> displayType3d = new List<string> { "3D Vision Discover (Anaglyph 3D)", "3D Vision / Generic CRT (Active 3D)", "3DTV Play",
                    "Checkerboard (Active 3D)", "Reversed Checkerboard (Active 3D)", "Line Interlacing / Optimized for Geforce (Passive 3D)",
                    "Reversed Line Interlacing / Optimized for Geforce (Passive 3D)", "3D Vision Discover for VR" }; // monitor, projector, TV
            fillComboBoxSimple(comboBox_Monitor3dDisplayType, displayType3d);
            fillComboBoxSimple(comboBox_Projector3dDisplayType, displayType3d);
            fillComboBoxSimple(comboBox_Tv3dDisplayType, displayType3d);
            fillComboBoxSimple(comboBox_Vr3dDisplayType, displayType3d);

            // Same eight strings, in the same order, as the list given to comboBox_StereoMode at
            // the end. That one is a separate inline list, so each must be edited on its own.
            List<string> preferred3dFormats = new List<string> { "Regular 3D Vision (Frame Sequential)", "Reversed 3D Vision (Reversed Frame Sequential)",
                    "Side by Side", "Reversed Side by Side", "Top and Bottom", "Reversed Top and Bottom", "Line interlacing",
                     "Reversed Line interlacing" }; // monitor, projector, TV
            fillComboBoxSimple(comboBox_MonitorPreferred3dFormat, preferred3dFormats);
            fillComboBoxSimple(comboBox_ProjectorPreferred3dFormat, preferred3dFormats);
            fillComboBoxSimple(comboBox_TvPreferred3dFormat, preferred3dFormats);
            fillComboBoxSimple(comboBox_VrPreferred3dFormat, preferred3dFormats);

            // No VrHeadset entry here, whatever Katanga.IsKatangaAvailable() returned above.
            List<string> defaultDisplayProfilesOnStartup = new List<string> { "Monitor", "Projector", "TV" };
            fillComboBoxLanguageDependent(comboBox_DefaultProfileOnStartup, defaultDisplayProfilesOnStartup);

            // The plain scanline mode, framerate limit and scanline index boxes get the same list
            // objects as their fix-profile counterparts above, so both sets show identical
            // choices.
            comboBox_ProjectorScanlineMode3d.ItemsSource = comboBox_TvScanlineMode3d.ItemsSource = comboBox_MonitorScanlineMode3d.ItemsSource = comboBox_TvScanlineMode2d.ItemsSource = comboBox_ProjectorScanlineMode2d.ItemsSource = comboBox_MonitorScanlineMode2d.ItemsSource = resolutionScanlineShifts;
            comboBox_ProjectorFramerateLimit3d.ItemsSource = comboBox_TvFramerateLimit3d.ItemsSource = comboBox_MonitorFramerateLimit3d.ItemsSource = refreshRateValues3D;
            comboBox_ProjectorFramerateLimit2d.ItemsSource = comboBox_TvFramerateLimit2d.ItemsSource = comboBox_MonitorFramerateLimit2d.ItemsSource = refreshRatesValues2D;
            comboBox_VrFramerateLimit.ItemsSource = refreshRatesValuesVr;
            comboBox_ProjectorScanlineIndex3d.ItemsSource = comboBox_TvScanlineIndex3d.ItemsSource = comboBox_MonitorScanlineIndex3d.ItemsSource = comboBox_TvScanlineIndex2d.ItemsSource = comboBox_ProjectorScanlineIndex2d.ItemsSource = comboBox_MonitorScanlineIndex2d.ItemsSource = scanlineIndexes;

            fillComboBoxLanguageDependent(comboBox_EnableUpscaling, new List<string> { "NormalFullscreen", "ForcedFullscreen" }, 0); // 3dmigoto settings     
            fillComboBoxLanguageDependent(comboBox_HuntingMode, new List<string> { "Off", "On", "SoftDisabled" }, 0); // 3dmigoto settings     
            // The argument 1 is the position of the entry "1".
            fillComboBoxSimple(comboBox_UpscalingMode, new List<string> { "0", "1" }, 1);  // 3dmigoto settings   
            // Values run from high to low; the argument 3 is the position of "60".
            fillComboBoxSimple(comboBox_OverrideRefreshRate, new List<string> { "120", "110", "100", "60", "59", "24" }, 3);  // 3dmigoto settings    
            // The argument 0 is the position of the entry "1".
            fillComboBoxSimple(comboBox_ForceFullscreenMode, new List<string> { "1", "2" }, 0);  // 3dmigoto settings   

            // The argument 5 is the position of "1280" in the width list.
            fillComboBoxSimple(comboBox_OverrideScreenWidth, new List<string> { "3840", "2560", "1920", "1680", "1600", "1280", "1024", "800" }, 5);  // 3dmigoto settings    
            // The argument 8 is the position of "720", the last height entry.
            fillComboBoxSimple(comboBox_OverrideScreenHeight, new List<string> { "2160", "1440", "1200", "1080", "1024", "900", "800", "768", "720" }, 8);  // 3dmigoto settings 
            // The argument 0 is the position of "VisionReady".
            fillComboBoxLanguageDependent(comboBox_3DVisionRating, new List<string> { "VisionReady", "Excellent", "Good", "Fair", "Not Recommended" }, 0); // 3dvision profile          
            fillComboboxYesNo(comboBox_Disable2DD);
            fillComboboxYesNo(comboBox_StereoProfile);
            fillComboboxYesNo(comboBox_StereoMemoEnabled);
            // Each entry is one string holding the hex value and, for most entries, a label after
            // it, so the text of a selected item carries both.
            fillComboBoxSimple(comboBox_StereoFlagsDX10, new List<string> { "0x00000000", "0x00004000 STEREO_COMPUTE_ENABLE", "0x00008000 STEREO_COMPUTE_SAME_RESOURCES_AS_GRAPHICS",
                     "0x00000001 (FarCry2_dx10)", "0x00000004 (Crysis, Sid Meier's Civilization V)", "0x00000008 (3DMark Vantage)", "0x000000E0 (Resident Evil 5)",
                     "0x00000200 (Battlefield 3, Crysis 3)", "0x00000400 (Batman: Arkham City, Metro 2033)", "0x00001000 (Passion Leads Army Benchmark)",
                     "0x00002000 (TitanFall)", "0x00002004 (Crysis Warhead)", "0x00034000 (Metro: Last Light)" }, 0); // 3dvision profile          
            // Adjacent literals joined with + form a single entry, so the list still has twenty
            // entries even though it spans many source lines. The commas between quoted strings
            // mark where entries end.
            fillComboBoxSimple(comboBox_2DDHUDSettings, new List<string> { "0x00000000", "0x10000002 (Murdered: Soul Suspect, " +
                "Battlefield: Hardline, Alien: Isolation, Assassin's Creed IV: Black Flag (SP), Dead Rising 3, Far Cry 3 Blood Dragon DLC, Halo: Spartan Assault, " +
                "Dragon Age: Inquisition, Escape Dead Island, Hitman: Absolution, Sniper Elite 4, Sniper Elite 2, Sniper Elite 3, Assassin's Creed IV: Black Flag(MP)", "0x10000102 " +
                "(Call of Duty: Modern Warfare Remastered, Assassin's Creed: Unity, Call of Duty: Black Ops 3, Mad Max, Assassin's Creed: Syndicate, Mafia III, For Honor, Watch Dogs 2, " +
                "Far Cry Primal, Just Cause 3, Dying Light, Paragon, Dreadnought(2016), Far Cry 4, Call of Duty: Infinite Warfare, Metal Gear Solid V: Ground Zeroes)", "0x10000006 (Lords of the Fallen, Total War: Arena, Strife)",
                "0x1000000A (Assassin's Creed: Liberation HD)", "0x10000015 (BioShock Infinite)", "0x1000001A (Assassin's Creed III)", "0x10000106 (The Crew, F1 2015, Elite Dangerous, Obduction, Metal Gear Solid V: The Phantom Pain, Street Fighter V, Need for Speed, Mirror's Edge: Catalyst)"
                ,"0x11000002 (Batman: Arkham Knight)", "0x11000102 (Tom Clancy's The Division)","0x20000002 (Battlefield 4, Strike Suit Zero, The Bureau: XCOM Declassified, Saints Row IV, Watch Dogs, Warframe, Overwatch, Assassin's Creed: Freedom Cry, Aliens vs Predator 3, Far Cry 3)", 
                "0x20000006 (Need for Speed: Most Wanted, Krater, Total War: Rome II, Total War: WARHAMMER, Shogun 2: Total War, Total War: Attila, Banished)", "0x2000000A (Splinter Cell: Blacklist)", "0x20000106 (Middle - Earth: Shadow of Mordor, The Witcher 3)", "0x21000002 (Daylight)", "0x21000006 (Gauntlet)",
                "0x41000002 (Enemy Front)", "0x51000002 (Fallout 4, Project CARS, Call of Duty: Advanced Warfare, Homefront: The Revolution)", "0x51000006 (Killing Floor 2)",
                "0x51000102 (Tom Clancy's Rainbow Six: Siege)"}, 0); // 3dvision profile    
            // The argument 0 is the position of "Regular 3D Vision (Frame Sequential)".
            fillComboBoxSimple(comboBox_StereoMode, new List<string> { "Regular 3D Vision (Frame Sequential)", "Reversed 3D Vision (Reversed Frame Sequential)",
                                     "Side by Side", "Reversed Side by Side", "Top and Bottom", "Reversed Top and Bottom", "Line interlacing",
                                     "Reversed Line interlacing" }, 0);
        }
    }
}
