/*
 * Builds the main window's whole visual tree in code and wires up its events. InitializeComponent
 * points myWindow at the window and runs placeControls to name, arrange and caption every control
 * field. Only then does it attach the handlers, so nothing placeControls selects or types reaches
 * any handler subscribed here. placeControls lays out the borderless frame by hand, then places
 * each tab's controls by walking the fields in the order reflection returns them, so the field
 * declaration order is the layout. bindSettings ties controls to Settings.Default, to the hotkey
 * selected in comboBox_CmuHotkeys and to the DataContext of WrapPanel_CmuGeneralSettings, matching
 * a control to a Settings property by the part of its field name after the first underscore.
 * addChildren, bindControl and getSetting are the helpers the three share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using FixManager.Properties;
using FixManager.ValueConverter;
using FixManager.Wrapper.Cmu;
using xamlSpinnersWPF;

namespace FixManager
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Set to the window itself as the first step of InitializeComponent, before any layout
        /// runs, and the window's own event subscriptions go through it. As a FrameworkElement
        /// field it is also visited by the naming pass, so the window takes the name myWindow when
        /// it has none.
        /// </summary>
        internal MainWindow myWindow;
        /// <summary>
        /// Left edge strip, as thick as the DoubleResizeHandleSize resource, holding left, topLeft
        /// and bottomLeft. It spans both rows of the root grid, so the edge can be grabbed beside
        /// the title bar too. Every rectangle in the four strips shows the resize cursor on hover
        /// and starts Resize on mouse down.
        /// </summary>
        internal Grid ResizeHandlesLeft = new Grid();
        /// <summary>
        /// Stretches the full height of its strip; the two corner rectangles are added after it
        /// into the same cell, so they lie above it and take the mouse at both ends.
        /// </summary>
        internal Rectangle left = new Rectangle();
        internal Rectangle topLeft = new Rectangle();
        internal Rectangle bottomLeft = new Rectangle();
        internal Grid ResizeHandlesRight = new Grid();
        internal Rectangle right = new Rectangle();
        internal Rectangle topRight = new Rectangle();
        internal Rectangle bottomRight = new Rectangle();
        /// <summary>
        /// Top strip across the whole width. The side strips are added to the root grid after it,
        /// so at the corners the side strips' corner rectangles are on top and decide which resize
        /// runs.
        /// </summary>
        internal Grid ResizeHandleTop = new Grid();
        internal Rectangle top = new Rectangle();
        internal Grid ResizeHandleBottom = new Grid();
        internal Rectangle bottom = new Rectangle();
        /// <summary>
        /// Hides the inherited Window.Content under the same name, so inside this class Content
        /// means this Border. It holds the two columns and sits in the second row of the root grid;
        /// the window's own content has to be set through base.Content.
        /// </summary>
        internal new Border Content = new Border();
        /// <summary>
        /// Swapped in as the first column of the columns grid, replacing the star column that
        /// addChildren created for Left_Column, and fixed at 250 pixels.
        /// </summary>
        internal ColumnDefinition Column_Left_Side = new ColumnDefinition();
        internal Border Right_Column = new Border();
        /// <summary>
        /// Lines image3D up beside its toggle. Together with StackPanel_EnableGeforceDllHack it
        /// then forms one horizontal row docked at the top of the right column, above NoGamesFound
        /// and the tabs.
        /// </summary>
        internal StackPanel StackPanel_Enable3D = new StackPanel();
        internal Image image3D = new Image();
        /// <summary>
        /// Gets no content in this class, so the caption pass labels it "Enable Nvidia3 D": a space
        /// goes only where a lowercase letter or digit meets a capital, so the break falls between
        /// 3 and D and not between a and 3.
        /// </summary>
        internal ToggleButton toggleButton_EnableNvidia3D = new ToggleButton();
        internal StackPanel StackPanel_EnableGeforceDllHack = new StackPanel();
        internal Image image3D_Copy = new Image();
        internal ToggleButton toggleButton_EnableGeforceDllHack = new ToggleButton();
        /// <summary>
        /// Last child of the right column's DockPanel, so it fills the space below the toggle row
        /// and NoGamesFound. The layout loop adds every TabItem field to it except the three
        /// settings sub tabs.
        /// </summary>
        internal TabControl tabControl = new TabControl();
        /// <summary>
        /// First field the tab layout reads. Every field from here up to, but not including,
        /// NoGamesFound is placed by the layout loop in declaration order, so moving or inserting a
        /// field here moves its control in the window. Each of them must hold a FrameworkElement,
        /// or the cast that collects them throws.
        /// </summary>
        internal TabItem TabInstallation = new TabItem();
        internal Border Content_Border = new Border();
        internal Border Border_FixHeader = new Border();
        internal StackPanel StackPanel_Right = new StackPanel();
        internal CheckBox checkBox_ForceCM = new CheckBox();
        internal CheckBox checkBox_EnableFix = new CheckBox();
        internal StackPanel StackPanel_VisitButtons = new StackPanel();
        internal Button button_DeleteDownloads = new Button();
        internal Button button_WebLinkSteam = new Button();
        internal StackPanel StackPanel_ManageFixFolder = new StackPanel();
        internal Button button_LocalFolder = new Button();
        internal Button button_WebLink = new Button();
        /// <summary>
        /// A row, because a DockPanel followed by plain controls keeps every child at the default
        /// Dock.Left. gameIcon, loadingIcon and label_FixPath therefore line up left to right, and
        /// label_Game, the last before Grid_PlayGame ends the row, fills the rest.
        /// </summary>
        internal DockPanel DockPanel_FixHeader = new DockPanel();
        internal Image gameIcon = new Image();
        internal Image loadingIcon = new Image();
        internal Label label_FixPath = new Label();
        internal Label label_Game = new Label();
        internal Grid Grid_PlayGame = new Grid();
        internal ucSpinnerSwirl Play2dSpinner = new ucSpinnerSwirl();
        internal Button button_Play2D = new Button();
        internal ucSpinnerSwirl Play3dSpinner = new ucSpinnerSwirl();
        internal Button button_Play3D = new Button();
        internal ucSpinnerSwirl PlayVrSpinner = new ucSpinnerSwirl();
        internal Button button_PlayVR = new Button();
        internal Button buttonFix = new Button();
        internal ProgressBar ProgressBar_Download = new ProgressBar();
        internal Button btnUpdateFix = new Button();
        internal Image fixState_Icon = new Image();
        internal Label label_Success = new Label();
        internal Label label_Error = new Label();
        /// <summary>
        /// Placed like a section, with a DockPanel for the controls after it, but a popup neither
        /// ends the row it follows nor is closed as complete. Placing gameIcon_Popup closes it
        /// explicitly through the closedBy table.
        /// </summary>
        internal Popup Popup_GameIcon = new Popup();
        internal Border Popup_Border = new Border();
        /// <summary>
        /// Closing control for Popup_GameIcon: once it is placed, the popup and Popup_Border are
        /// dropped from the open containers, and the next control goes back to the container the
        /// popup was added to.
        /// </summary>
        internal Image gameIcon_Popup = new Image();
        internal ScrollViewer ScrollViewer_PlayTab = new ScrollViewer();
        /// <summary>
        /// Listed in filledByCode, so although it is a Grid it is placed as a plain control. The
        /// controls declared after it go beside it, not into it, and the layout leaves it empty.
        /// </summary>
        internal Grid ImportantGameInfo = new Grid();
        internal Border BlogTextSeparator = new Border();
        /// <summary>
        /// Shares the GotFocus, LostFocus and SelectionChanged handlers with rtbEditor.
        /// </summary>
        internal RichTextBox rtbFixDescription = new RichTextBox();
        internal TabItem TabEditProfile = new TabItem();
        internal ComboBox comboBox_FixProfileView = new ComboBox();
        internal ScrollViewer ScrollViewer_EditProfile = new ScrollViewer();
        /// <summary>
        /// A StackPanel followed by a GroupBox is a wrapping panel, so the group boxes declared
        /// after it, up to CancelSaveGrid, are stacked in it as siblings. Each one ends the
        /// previous group box, which its own first plain control has made complete.
        /// </summary>
        internal StackPanel theStackPanel = new StackPanel();
        /// <summary>
        /// Becomes complete as soon as label7_Copy1 lands in it. groupBox_Geo11Settings, the next
        /// section, therefore goes beside it in theStackPanel instead of inside it.
        /// </summary>
        internal GroupBox groupBox_MainSettings = new GroupBox();
        internal Label label7_Copy1 = new Label();
        internal Label tooltip_GameTitle = new Label();
        internal Button button_SearchSteamDb = new Button();
        internal ComboBox comboBox_InstalledPrograms = new ComboBox();
        internal TextBox textBox_GameTitle = new TextBox();
        /// <summary>
        /// A row that stays open until the next container. Besides its own label, tooltip, combo
        /// and text box, label7_Copy22 through button_GameEngineWikipedia also become its children,
        /// and the last of them fills what is left.
        /// </summary>
        internal DockPanel DockPanel_FixState = new DockPanel();
        internal Label label7_Copy20 = new Label();
        internal Label tooltip_GameTitle_Copy7 = new Label();
        internal ComboBox comboBox_FixState = new ComboBox();
        internal TextBox textBox_StateInfo = new TextBox();
        internal Label label7_Copy22 = new Label();
        internal Label tooltip_GameEngine = new Label();
        internal ComboBox comboBox_GameEngine = new ComboBox();
        internal Button button_DetectGameEngine = new Button();
        internal Button button_PcGamingWiki = new Button();
        internal Button button_GameEngineWikipedia = new Button();
        internal GroupBox groupBox_Geo11Settings = new GroupBox();
        internal ComboBox comboBox_InstallGeo11 = new ComboBox();
        internal ComboBox comboBox_CompatibleToNvidiaDx9 = new ComboBox();
        internal ComboBox comboBox_CompatibleToNvidiaDx11 = new ComboBox();
        internal ComboBox comboBox_DriverVersionNvidiaDx9 = new ComboBox();
        internal ComboBox comboBox_DriverVersionNvidiaDx11 = new ComboBox();
        internal ComboBox comboBox_EnableUpscalingNvidiaDx9 = new ComboBox();
        internal ComboBox comboBox_EnableUpscalingNvidiaDx11 = new ComboBox();
        internal ComboBox comboBox_FramerateLimiterAllowedForNvidiaDx9 = new ComboBox();
        internal TextBox textBox_Geo11ConvergenceValue = new TextBox();
        internal GroupBox groupBox_HelixApiSettings = new GroupBox();
        internal Label label7_Copy5 = new Label();
        internal Label tooltip_GameTitle_Copy2 = new Label();
        internal Button button_HelixApi = new Button();
        internal TextBox textBox_WebLink = new TextBox();
        internal DockPanel DockPanel_HelixPostUpdated = new DockPanel();
        internal Label label_HelixPostUpdated = new Label();
        internal Label tooltipHelixPostUpdated = new Label();
        internal Button button_GetCurrentDate = new Button();
        internal Label label_ConvertedTimeStamp = new Label();
        internal TextBox textBox_HelixPostUpdated = new TextBox();
        internal DockPanel DockPanel_AllowPostUpdate = new DockPanel();
        internal Label label_AllowPostUpdate = new Label();
        internal Label tooltip_AllowPostUpdate = new Label();
        internal ComboBox comboBox_AllowPostUpdate = new ComboBox();
        internal GroupBox groupBox_GameLaunchSettings = new GroupBox();
        internal Label label7_Copy18 = new Label();
        internal Label tooltip_GameLauncherExe = new Label();
        internal Button button_PickExeFile = new Button();
        internal Button button_SearchInDb = new Button();
        internal TextBox textBox_GameLauncherExe = new TextBox();
        internal Label label7_Copy17 = new Label();
        internal Label tooltip_SteamAppId = new Label();
        internal Button button_SearchID = new Button();
        internal TextBox textBox_SteamAppId = new TextBox();
        internal DockPanel DockPanel_EpicAppId = new DockPanel();
        internal Label label_ToolTipEpicAppId = new Label();
        internal Label tooltip_EpicAppId = new Label();
        internal TextBox textBox_EpicAppId = new TextBox();
        internal DockPanel DockPanel_ToolExe = new DockPanel();
        internal Label label_ToolExe = new Label();
        internal Label tooltip_ToolExe = new Label();
        internal Button button_PickToolExeFile = new Button();
        internal CheckBox checkBox_WaitForExit = new CheckBox();
        internal CheckBox checkBox_PassGameExeToTool = new CheckBox();
        internal CheckBox checkBox_CreateToolExe = new CheckBox();
        internal TextBox textBox_ToolExe = new TextBox();
        internal DockPanel DockPanel_ModifyExe = new DockPanel();
        internal Label label_ModifyExe = new Label();
        internal Label tooltip_ModifyExe = new Label();
        internal ComboBox comboBox_ModifyExeOption = new ComboBox();
        internal Label label_ModifyExeSearchString = new Label();
        internal TextBox textBox_ModifyExeSearchString = new TextBox();
        internal Label label_ModifyExeReplacementString = new Label();
        internal TextBox textBox_ModifyExeReplacementString = new TextBox();
        internal Label label7_Copy21 = new Label();
        internal Label tooltip_GameTitle_Copy8 = new Label();
        internal ComboBox comboBox_GameStartMethods = new ComboBox();
        internal ComboBox comboBox_RunGameAsAdmin = new ComboBox();
        internal TextBox textBox_GameLauncherArguments = new TextBox();
        internal GroupBox groupBox_InstallFixSettings = new GroupBox();
        internal Label label_InstallDirName = new Label();
        internal Label tooltip_InstallDirName = new Label();
        internal Button button_ChoosePathInstallDir = new Button();
        internal Button button_SearchInstallDirInDb = new Button();
        internal TextBox textBox_InstallDirName = new TextBox();
        internal Label label7_Copy2 = new Label();
        internal Label tooltip_GameTitle_Copy = new Label();
        internal TextBox textBox_RelativeInstallPath = new TextBox();
        internal Label label7_Copy16 = new Label();
        internal Label tooltip_GameTitle_Copy6 = new Label();
        internal Button button_ChoosePath = new Button();
        internal TextBox textBox_FallbackPath = new TextBox();
        internal DockPanel DockPanel_AllowFixInstallation = new DockPanel();
        internal Label label_AllowFixInstallation = new Label();
        internal Label tooltip_AllowFixInstallation = new Label();
        internal ComboBox comboBox_AllowFixInstallation = new ComboBox();
        internal DockPanel DockPanel_Allow3dMigotoUpdate = new DockPanel();
        internal Label label_ArchiveExtractor1 = new Label();
        internal Label tooltip_Allow3DMigotoUpdate = new Label();
        internal ComboBox comboBox_Allow3dMigotoUpdate = new ComboBox();
        internal DockPanel DockPanel_RenderApi = new DockPanel();
        internal Label label_RenderApi = new Label();
        internal Label tooltip_RenderApi = new Label();
        internal ComboBox comboBox_RenderApi = new ComboBox();
        internal GroupBox groupBox_Download3dFix = new GroupBox();
        internal Label label_Url = new Label();
        internal Label tooltip_Url = new Label();
        internal Button button_AddUniversalUE4Url = new Button();
        internal TextBox textBox_Url = new TextBox();
        internal Label label_Url2 = new Label();
        internal Label tooltip_Url2 = new Label();
        internal TextBox textBox_Url2 = new TextBox();
        internal Label label_Url3 = new Label();
        internal Label tooltip_Url3 = new Label();
        internal TextBox textBox_Url3 = new TextBox();
        internal GroupBox groupBox_DownloadAlternative3dFix = new GroupBox();
        internal Label label_InfoAlternativeUrl = new Label();
        internal Label tooltip_InfoAlternativeUrl = new Label();
        internal ComboBox comboBox_InfoAlternativeUrl = new ComboBox();
        internal TextBox textBox_InfoAlternativeUrl = new TextBox();
        internal Label label_Alternative_Url = new Label();
        internal Label tooltip_Alternative_Url = new Label();
        internal TextBox textBox_Alternative_Url = new TextBox();
        internal Label label_Alternative_Url2 = new Label();
        internal Label tooltip_Alternative_Url2 = new Label();
        internal TextBox textBox_Alternative_Url2 = new TextBox();
        internal Label label_Alternative_Url3 = new Label();
        internal Label tooltip_Alternative_Url3 = new Label();
        internal TextBox textBox_Alternative_Url3 = new TextBox();
        internal GroupBox groupBox_GameIconSettings = new GroupBox();
        internal Label label7_Copy6 = new Label();
        internal Label tooltip_GameTitle_Copy3 = new Label();
        internal Button button_PickFile = new Button();
        internal Button button_PickFile_Copy = new Button();
        internal TextBox textBox_IconPath = new TextBox();
        internal Label label7_Copy13 = new Label();
        internal Label tooltip_IconURL = new Label();
        internal Button button_OpenIconUrl = new Button();
        internal Button button_SearchIconUrl = new Button();
        internal ComboBox comboBox_IconUrlSource = new ComboBox();
        internal TextBox textBox_iconUrl = new TextBox();
        internal GroupBox groupBox_DriverSettings = new GroupBox();
        internal DockPanel DockPanel_NpiProfile2D = new DockPanel();
        internal Label label_OriginalProfile = new Label();
        internal Label tooltip_OriginalProfile = new Label();
        internal ComboBox comboBox_profileInstallOption2D = new ComboBox();
        internal Button button_PickFileOriginalProfile = new Button();
        internal Button button_RemoveDriverProfile2D = new Button();
        internal TextBox textBox_OriginalProfilePath = new TextBox();
        internal Label label_ModifiedProfile = new Label();
        internal Label tooltip_ModifiedProfile = new Label();
        internal ComboBox comboBox_profileInstallOption3D = new ComboBox();
        internal Button button_PickFileModifiedProfile = new Button();
        internal Button button_RemoveDriverProfile3D = new Button();
        internal TextBox textBox_ModifiedProfilePath = new TextBox();
        internal DockPanel DockPanel_CmFlag = new DockPanel();
        internal Label label_CmFlag = new Label();
        internal Label tooltip_CmFlag = new Label();
        internal TextBox textBox_CmFlag = new TextBox();
        internal GroupBox groupBox_GameConfigSettings = new GroupBox();
        internal Label label7_Copy19 = new Label();
        internal Label tooltip_GameIniPath = new Label();
        internal ComboBox comboBox_CreateOptionConfigFile01 = new ComboBox();
        internal Button button_ModifiedIniValues = new Button();
        internal Button button_DefaultIniValues = new Button();
        internal Button button_OpenPathInExplorer = new Button();
        internal Button button_OpenConfigPath = new Button();
        internal TextBox textBox_RelativeGameIniPath = new TextBox();
        internal Label label_GameIniPath02 = new Label();
        internal Label tooltip_GameIniPath02 = new Label();
        internal ComboBox comboBox_CreateOptionConfigFile02 = new ComboBox();
        internal Button button_ModifiedIniValues02 = new Button();
        internal Button button_DefaultIniValues02 = new Button();
        internal Button button_OpenPathInExplorer02 = new Button();
        internal Button button_OpenConfigPath02 = new Button();
        internal TextBox textBox_RelativeGameIniPath02 = new TextBox();
        internal Label label_GameIniPath03 = new Label();
        internal Label tooltip_GameIniPath03 = new Label();
        internal ComboBox comboBox_CreateOptionConfigFile03 = new ComboBox();
        internal Button button_ModifiedIniValues03 = new Button();
        internal Button button_DefaultIniValues03 = new Button();
        internal Button button_OpenPathInExplorer03 = new Button();
        internal Button button_OpenConfigPath03 = new Button();
        internal TextBox textBox_RelativeGameIniPath03 = new TextBox();
        internal GroupBox groupBox_MiscSettings = new GroupBox();
        internal ComboBox comboBox_VrShowMultiplayerWarning = new ComboBox();
        internal DockPanel DockPanel_RequiresSwCursor = new DockPanel();
        internal Label label_RequiresSwCursor = new Label();
        internal Label tooltip_RequiresSwCursorToolTip = new Label();
        internal ComboBox comboBox_RequiresSwCursor = new ComboBox();
        internal DockPanel DockPanel_DepthHackProfile = new DockPanel();
        internal Label label_DepthHackProfile = new Label();
        internal Label tooltip_DepthMultiplierProfile = new Label();
        internal ComboBox comboBox_OverrideDepthMultiplier = new ComboBox();
        internal Label label_DepthMultiplierProfile = new Label();
        internal Slider slider_DepthMultiplierProfile = new Slider();
        internal TextBox textBox_DepthMultiplierProfile = new TextBox();
        internal DockPanel DockPanel_StereoRefreshRateOverride = new DockPanel();
        internal Label label_StereoRefreshRateOverride = new Label();
        internal Label tooltip_StereoRefreshRateOverrideToolTip = new Label();
        internal ComboBox comboBox_StereoRefreshRateOverride = new ComboBox();
        internal Label label_StereoRefreshRateOverride_Copy = new Label();
        internal DockPanel DockPanel_FullscreenOptimizationsProfile = new DockPanel();
        internal Label label_FullscreenOptimizationsProfile = new Label();
        internal Label tooltip_FullscreenOptimizationsProfile = new Label();
        internal ComboBox comboBox_FullscreenOptimizationsProfile = new ComboBox();
        internal DockPanel DockPanel_DisableFixIn2DMode = new DockPanel();
        internal Label label_DisableFixIn2DMode = new Label();
        internal Label tooltip_DisableFixIn2DMode = new Label();
        internal ComboBox comboBox_DisableFixIn2DMode = new ComboBox();
        internal DockPanel DockPanel_ProductPageUrl = new DockPanel();
        internal Label label7_Copy11 = new Label();
        internal Label tooltip_ProductPageUrl = new Label();
        internal TextBox textBox_ProductPageUrl = new TextBox();
        internal GroupBox groupBox_VrSettings = new GroupBox();
        internal DockPanel DockPanel_VrCompatibility = new DockPanel();
        internal Label label7_Copy27 = new Label();
        internal Label tooltip_VrCompatibility = new Label();
        internal ComboBox comboBox_VrCompatibility = new ComboBox();
        internal DockPanel DockPanel_Uses3DDirect = new DockPanel();
        internal Label label7_Copy28 = new Label();
        internal Label tooltip_Uses3DDirect = new Label();
        internal ComboBox comboBox_Uses3DDirect = new ComboBox();
        internal TextBox textBox_VrConvergenceValue = new TextBox();
        internal TextBox textBox_VrMaxConvergenceValue = new TextBox();
        internal GroupBox groupBox_MonitorFixProfile = new GroupBox();
        internal Label label_MonitorGameSettings2dFixProfile = new Label();
        internal Label label_MonitorGameResolution2dFixProfile = new Label();
        internal Label tooltip_MonitorGameResolution2dFixProfile = new Label();
        internal ComboBox comboBox_MonitorGameResolution2dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorGameWidth2dFixProfile = new ComboBox();
        internal Label label_X15 = new Label();
        internal ComboBox comboBox_MonitorGameHeight2dFixProfile = new ComboBox();
        internal Label label_At15 = new Label();
        internal ComboBox comboBox_MonitorGameRefreshRate2dFixProfile = new ComboBox();
        internal Label label_MonitorFramerateLimit2dFixProfile = new Label();
        internal Label tooltip_MonitorFramerateLimit2dFixProfile = new Label();
        internal ComboBox comboBox_MonitorOverrideFramerateLimit2dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorFramerateLimit2dFixProfile = new ComboBox();
        internal Label label_MonitorScanlineSync2dFixProfile = new Label();
        internal Label tooltip_MonitorScanlineSync2dFixProfile = new Label();
        internal ComboBox comboBox_MonitorOverrideScanlineSync2dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorScanlineMode2dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorScanlineIndex2dFixProfile = new ComboBox();
        internal Label label_MonitorGameSettings3dFixProfile = new Label();
        internal Label label_MonitorGameResolution3dProfile = new Label();
        internal Label tooltip_MonitorGameResolution3dProfile = new Label();
        internal ComboBox comboBox_MonitorGameResolution3dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorGameWidth3dFixProfile = new ComboBox();
        internal Label label_X16 = new Label();
        internal ComboBox comboBox_MonitorGameHeight3dFixProfile = new ComboBox();
        internal Label label_At16 = new Label();
        internal ComboBox comboBox_MonitorGameRefreshRate3dFixProfile = new ComboBox();
        internal Label label_MonitorFramerateLimit3dFixProfile = new Label();
        internal Label tooltip_MonitorFramerateLimit3dFixProfile = new Label();
        internal ComboBox comboBox_MonitorOverrideFramerateLimit3dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorFramerateLimit3dFixProfile = new ComboBox();
        internal Label label_MonitorScanlineSync3dFixProfile = new Label();
        internal Label tooltip_MonitorScanlineSync3dFixProfile = new Label();
        internal ComboBox comboBox_MonitorOverrideScanlineSync3dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorScanlineMode3dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorScanlineIndex3dFixProfile = new ComboBox();
        internal Label label_MonitorDesktopSettingsFixProfile = new Label();
        internal Label label_MonitorDesktopResolution2dFixProfile = new Label();
        internal Label tooltip_MonitorDesktopResolution2dFixProfile = new Label();
        internal ComboBox comboBox_MonitorDesktopResolution2dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorDesktopWidth2dFixProfile = new ComboBox();
        internal Label label_X17 = new Label();
        internal ComboBox comboBox_MonitorDesktopHeight2dFixProfile = new ComboBox();
        internal Label label_At17 = new Label();
        internal ComboBox comboBox_MonitorDesktopRefreshRate2dFixProfile = new ComboBox();
        internal Label label_MonitorDesktopResolution3dFixProfile = new Label();
        internal Label tooltip_MonitorDesktopResolution3dFixProfile = new Label();
        internal ComboBox comboBox_MonitorDesktopResolution3dFixProfile = new ComboBox();
        internal ComboBox comboBox_MonitorDesktopWidth3dFixProfile = new ComboBox();
        internal Label label_X18 = new Label();
        internal ComboBox comboBox_MonitorDesktopHeight3dFixProfile = new ComboBox();
        internal Label label_At18 = new Label();
        internal ComboBox comboBox_MonitorDesktopRefreshRate3dFixProfile = new ComboBox();
        internal GroupBox groupBox_ProjectorFixProfile = new GroupBox();
        internal Label label_ProjectorGameSettings2dFixProfile = new Label();
        internal Label label_ProjectorGameResolution2dFixProfile = new Label();
        internal Label tooltip_ProjectorGameResolution2dFixProfile = new Label();
        internal ComboBox comboBox_ProjectorGameResolution2dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorGameWidth2dFixProfile = new ComboBox();
        internal Label label_X19 = new Label();
        internal ComboBox comboBox_ProjectorGameHeight2dFixProfile = new ComboBox();
        internal Label label_At19 = new Label();
        internal ComboBox comboBox_ProjectorGameRefreshRate2dFixProfile = new ComboBox();
        internal Label label_ProjectorFramerateLimit2dFixProfile = new Label();
        internal Label tooltip_ProjectorFramerateLimit2dFixProfile = new Label();
        internal ComboBox comboBox_ProjectorOverrideFramerateLimit2dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorFramerateLimit2dFixProfile = new ComboBox();
        internal Label label_ProjectorScanlineSync2dFixProfile = new Label();
        internal Label tooltip_ProjectorScanlineSync2dFixProfile = new Label();
        internal ComboBox comboBox_ProjectorOverrideScanlineSync2dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorScanlineMode2dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorScanlineIndex2dFixProfile = new ComboBox();
        internal Label label_ProjectorGameSettings3dFixProfile = new Label();
        internal Label label_ProjectorGameResolution3dProfile = new Label();
        internal Label tooltip_ProjectorGameResolution3dProfile = new Label();
        internal ComboBox comboBox_ProjectorGameResolution3dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorGameWidth3dFixProfile = new ComboBox();
        internal Label label_X20 = new Label();
        internal ComboBox comboBox_ProjectorGameHeight3dFixProfile = new ComboBox();
        internal Label label_At20 = new Label();
        internal ComboBox comboBox_ProjectorGameRefreshRate3dFixProfile = new ComboBox();
        internal Label label_ProjectorFramerateLimit3dFixProfile = new Label();
        internal Label tooltip_ProjectorFramerateLimit3dFixProfile = new Label();
        internal ComboBox comboBox_ProjectorOverrideFramerateLimit3dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorFramerateLimit3dFixProfile = new ComboBox();
        internal Label label_ProjectorScanlineSync3dFixProfile = new Label();
        internal Label tooltip_ProjectorScanlineSync3dFixProfile = new Label();
        internal ComboBox comboBox_ProjectorOverrideScanlineSync3dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorScanlineMode3dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorScanlineIndex3dFixProfile = new ComboBox();
        internal Label label_ProjectorDesktopSettingsFixProfile = new Label();
        internal Label label_ProjectorDesktopResolution2dFixProfile = new Label();
        internal Label tooltip_ProjectorDesktopResolution2dFixProfile = new Label();
        internal ComboBox comboBox_ProjectorDesktopResolution2dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorDesktopWidth2dFixProfile = new ComboBox();
        internal Label label_X21 = new Label();
        internal ComboBox comboBox_ProjectorDesktopHeight2dFixProfile = new ComboBox();
        internal Label label_At21 = new Label();
        internal ComboBox comboBox_ProjectorDesktopRefreshRate2dFixProfile = new ComboBox();
        internal Label label_ProjectorDesktopResolution3dFixProfile = new Label();
        internal Label tooltip_ProjectorDesktopResolution3dFixProfile = new Label();
        internal ComboBox comboBox_ProjectorDesktopResolution3dFixProfile = new ComboBox();
        internal ComboBox comboBox_ProjectorDesktopWidth3dFixProfile = new ComboBox();
        internal Label label_X22 = new Label();
        internal ComboBox comboBox_ProjectorDesktopHeight3dFixProfile = new ComboBox();
        internal Label label_At22 = new Label();
        internal ComboBox comboBox_ProjectorDesktopRefreshRate3dFixProfile = new ComboBox();
        internal GroupBox groupBox_TvFixProfile = new GroupBox();
        internal Label label_TvGameSettings2dFixProfile = new Label();
        internal Label label_TvGameResolution2dFixProfile = new Label();
        internal Label tooltip_TvGameResolution2dFixProfile = new Label();
        internal ComboBox comboBox_TvGameResolution2dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvGameWidth2dFixProfile = new ComboBox();
        internal Label label_X23 = new Label();
        internal ComboBox comboBox_TvGameHeight2dFixProfile = new ComboBox();
        internal Label label_At23 = new Label();
        internal ComboBox comboBox_TvGameRefreshRate2dFixProfile = new ComboBox();
        internal Label label_TvFramerateLimit2dFixProfile = new Label();
        internal Label tooltip_TvFramerateLimit2dFixProfile = new Label();
        internal ComboBox comboBox_TvOverrideFramerateLimit2dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvFramerateLimit2dFixProfile = new ComboBox();
        internal Label label_TvScanlineSync2dFixProfile = new Label();
        internal Label tooltip_TvScanlineSync2dFixProfile = new Label();
        internal ComboBox comboBox_TvOverrideScanlineSync2dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvScanlineMode2dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvScanlineIndex2dFixProfile = new ComboBox();
        internal Label label_TvGameSettings3dFixProfile1 = new Label();
        internal Label label_TvGameResolution3dProfile = new Label();
        internal Label tooltip_TvGameResolution3dProfile = new Label();
        internal ComboBox comboBox_TvGameResolution3dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvGameWidth3dFixProfile = new ComboBox();
        internal Label label_X24 = new Label();
        internal ComboBox comboBox_TvGameHeight3dFixProfile = new ComboBox();
        internal Label label_At24 = new Label();
        internal ComboBox comboBox_TvGameRefreshRate3dFixProfile = new ComboBox();
        internal Label label_TvFramerateLimit3dFixProfile = new Label();
        internal Label tooltip_TvFramerateLimit3dFixProfile = new Label();
        internal ComboBox comboBox_TvOverrideFramerateLimit3dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvFramerateLimit3dFixProfile = new ComboBox();
        internal Label label_TvScanlineSync3dFixProfile = new Label();
        internal Label tooltip_TvScanlineSync3dFixProfile = new Label();
        internal ComboBox comboBox_TvOverrideScanlineSync3dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvScanlineMode3dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvScanlineIndex3dFixProfile = new ComboBox();
        internal Label label_TvDesktopSettingsFixProfile = new Label();
        internal Label label_TvDesktopResolution2dFixProfile = new Label();
        internal Label tooltip_TvDesktopResolution2dFixProfile = new Label();
        internal ComboBox comboBox_TvDesktopResolution2dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvDesktopWidth2dFixProfile = new ComboBox();
        internal Label label_X25 = new Label();
        internal ComboBox comboBox_TvDesktopHeight2dFixProfile = new ComboBox();
        internal Label label_At25 = new Label();
        internal ComboBox comboBox_TvDesktopRefreshRate2dFixProfile = new ComboBox();
        internal Label label_TvDesktopResolution3dFixProfile = new Label();
        internal Label tooltip_TvDesktopResolution3dFixProfile = new Label();
        internal ComboBox comboBox_TvDesktopResolution3dFixProfile = new ComboBox();
        internal ComboBox comboBox_TvDesktopWidth3dFixProfile = new ComboBox();
        internal Label label_X26 = new Label();
        internal ComboBox comboBox_TvDesktopHeight3dFixProfile = new ComboBox();
        internal Label label_At26 = new Label();
        internal ComboBox comboBox_TvDesktopRefreshRate3dFixProfile = new ComboBox();
        internal GroupBox groupBox_FixDescriptionSettings = new GroupBox();
        internal Label tooltip_GameTitle_Copy4 = new Label();
        /// <summary>
        /// The one section that is its own target: as an ItemsControl it takes the following
        /// controls into its Items rather than into a DockPanel. It opens inside
        /// groupBox_FixDescriptionSettings even though that group box is already complete, because
        /// a ToolBar does not close complete sections; btn_HelixGoogleApi closes it.
        /// </summary>
        internal ToolBar toolBar = new ToolBar();
        /// <summary>
        /// No image follows it, so it keeps no content, and the caption pass gives it "btn Bold": a
        /// name without an underscore is captioned whole.
        /// </summary>
        internal ToggleButton btnBold = new ToggleButton();
        internal ToggleButton btnItalic = new ToggleButton();
        internal Image image = new Image();
        internal ToggleButton btnUnderline = new ToggleButton();
        internal Image image1 = new Image();
        /// <summary>
        /// A row inside the toolbar. Popup_ColorPicker lands in it beside btn_FontColor because a
        /// popup does not end a row. After btn_ColorSwatch_05 closes the popup the row is open
        /// again, so the controls up to Grid_Hyperlink become further columns of it.
        /// </summary>
        internal Grid Grid_FontColor = new Grid();
        internal Button btn_FontColor = new Button();
        /// <summary>
        /// Its DockPanel stacks the five swatches from the top, and all five share
        /// btn_ColorSwatch_Click.
        /// </summary>
        internal Popup Popup_ColorPicker = new Popup();
        internal Button btn_ColorSwatch_01 = new Button();
        internal Button btn_ColorSwatch_02 = new Button();
        internal Button btn_ColorSwatch_03 = new Button();
        internal Button btn_ColorSwatch_04 = new Button();
        internal Button btn_ColorSwatch_05 = new Button();
        internal ComboBox comboBox_FontFamily = new ComboBox();
        /// <summary>
        /// Made editable at the end of placeControls. The TextChanged handler hooked on it listens
        /// for the routed event bubbling up from the combo's inner text box, which exists only
        /// while the combo is editable.
        /// </summary>
        internal ComboBox comboBox_FontSize = new ComboBox();
        internal ToggleButton btnAlignLeft = new ToggleButton();
        /// <summary>
        /// An Image whose name starts with "image", right after a ButtonBase, becomes that button's
        /// Content and is not placed itself; here it fills btnAlignLeft. Because that Content is no
        /// longer null, the caption pass leaves btnAlignLeft without text.
        /// </summary>
        internal Image image2 = new Image();
        internal ToggleButton btnAlignCenter = new ToggleButton();
        internal Image image3 = new Image();
        internal ToggleButton btnAlignRight = new ToggleButton();
        internal Image image4 = new Image();
        internal ComboBox comboBox_LineSpacing = new ComboBox();
        internal Button btnBulletsList = new Button();
        internal Image image7_Copy2 = new Image();
        internal Button btnNumbersList = new Button();
        internal Image image7_Copy3 = new Image();
        internal Button btnIncreaseIndentation = new Button();
        internal Image image7_Copy = new Image();
        internal Button btn_DecreaseIndentation = new Button();
        internal Image image7_Copy1 = new Image();
        internal Grid Grid_Hyperlink = new Grid();
        internal Button btn_Hyperlink = new Button();
        internal Image image7_Copy4 = new Image();
        /// <summary>
        /// Added beside btn_Hyperlink in the Grid_Hyperlink row. Its three row grids stack in its
        /// DockPanel, and placing button_RemoveHyperlink closes it together with
        /// Grid_ApplyHyperlink.
        /// </summary>
        internal Popup Popup_Hyperlink = new Popup();
        internal Grid Grid_HyperlinkText = new Grid();
        internal Label label_HyperlinkText = new Label();
        internal TextBox textBox_HyperlinkText = new TextBox();
        internal Grid Grid_HyperlinkUrl = new Grid();
        internal Label label_HyperlinkUrl = new Label();
        internal TextBox textBox_HyperlinkUrl = new TextBox();
        internal Grid Grid_ApplyHyperlink = new Grid();
        internal Button button_ApplyHyperlink = new Button();
        internal Button button_RemoveHyperlink = new Button();
        internal Grid Grid_Hyperlink_Copy1 = new Grid();
        /// <summary>
        /// Placing it closes toolBar. image7_Copy5 after it still becomes its content, because that
        /// step looks only at the control before it, not at the open containers.
        /// </summary>
        internal Button btn_HelixGoogleApi = new Button();
        internal Image image7_Copy5 = new Image();
        /// <summary>
        /// Comes after toolBar has closed, so it stacks in groupBox_FixDescriptionSettings below
        /// the toolbar.
        /// </summary>
        internal RichTextBox rtbEditor = new RichTextBox();
        internal Label label7_Copy7 = new Label();
        internal TextBox textBox_FixDescription = new TextBox();
        /// <summary>
        /// A bottom bar: every open container is closed, it is inserted first into the edit tab's
        /// DockPanel and docked at the bottom, and the two buttons after it become its two columns.
        /// </summary>
        internal Grid CancelSaveGrid = new Grid();
        internal Button buttonCancelEditProfile = new Button();
        internal Button buttonSaveProfileChanges = new Button();
        internal TabItem TabHotkeys = new TabItem();
        internal Grid Grid_Hotkeys = new Grid();
        internal ScrollViewer ScrollViewer_HotkeysTab = new ScrollViewer();
        internal StackPanel HotKeyStack = new StackPanel();
        /// <summary>
        /// A wrapping panel with the signature Grid&gt;Border&gt;S. When Grid_Hotkey, which has the
        /// same signature, arrives, Grid_Ini and everything opened inside it are closed and
        /// Grid_Hotkey is added beside it in HotKeyStack. Grid_General_Ini_Settings,
        /// Grid_Driver_Profile_Settings and Grid_Cmu_Hotkey repeat the same pattern.
        /// </summary>
        internal Grid Grid_Ini = new Grid();
        internal Border Hotkey_Header_Border1 = new Border();
        internal Label label_FixInfo = new Label();
        internal Label label_TryToRead = new Label();
        internal Border Hotkey_Content_Border1 = new Border();
        internal Label Label_FixForGame = new Label();
        internal Label label_FixForGameValue = new Label();
        internal Label Label_UsedGameEngine = new Label();
        internal Label label_UsedGameEngineTitle = new Label();
        internal Label label_FixType02 = new Label();
        internal Label label_FixType = new Label();
        internal Label label7_Copy23 = new Label();
        internal Label label_WrapperVersion = new Label();
        internal Button button_UpdateMigoto = new Button();
        /// <summary>
        /// A row: a Grid followed by a plain control gets one star column per child, so
        /// label7_Copy12, label_IniPath01 and button_CreateIni each take a third of its width.
        /// Grid_IniPath02, the next container, ends the row.
        /// </summary>
        internal Grid Grid_IniPath01 = new Grid();
        internal Label label7_Copy12 = new Label();
        internal Label label_IniPath01 = new Label();
        internal Button button_CreateIni = new Button();
        internal Grid Grid_IniPath02 = new Grid();
        internal Label label7_Copy14 = new Label();
        internal Label label_IniPath02 = new Label();
        internal Label label7_Copy10 = new Label();
        internal Button button_IniReset = new Button();
        /// <summary>
        /// A row, but a StackPanel has no columns to add. button_DownloadIni,
        /// ProgressBar_DownloadIni and the two labels after it therefore stack vertically in it
        /// until Grid_Hotkey ends it.
        /// </summary>
        internal StackPanel StackPanel_DownloadIni = new StackPanel();
        internal Button button_DownloadIni = new Button();
        internal ProgressBar ProgressBar_DownloadIni = new ProgressBar();
        internal Label label_IniError = new Label();
        internal Label label_IniSuccess = new Label();
        internal Grid Grid_Hotkey = new Grid();
        internal Border Hotkey_Header_Border = new Border();
        internal Label label7_Copy8 = new Label();
        internal Border Hotkey_Content_Border = new Border();
        internal Grid Grid_HotkeyManagement = new Grid();
        internal GroupBox groupBox_HotkeyManagement = new GroupBox();
        internal Label label3 = new Label();
        internal ComboBox comboBox_Hotkeys = new ComboBox();
        internal Button button_DeleteHotkey = new Button();
        internal TextBox textBox_Key = new TextBox();
        internal Label label1 = new Label();
        internal ComboBox comboBox_InputType = new ComboBox();
        internal ComboBox comboBox_XboxButtons = new ComboBox();
        internal Grid Grid_KeyType = new Grid();
        internal ComboBox comboBox_KeyType = new ComboBox();
        internal Label label7_Copy9 = new Label();
        internal Grid Grid_HotkeySectionName = new Grid();
        internal Label label2 = new Label();
        internal TextBox textBox_HotkeySectionName = new TextBox();
        internal Button button_NewHotkey = new Button();
        internal Grid Grid_PresetManagement = new Grid();
        internal GroupBox groupBox_PresetManagement = new GroupBox();
        internal Grid Grid_Default_Preset = new Grid();
        internal ComboBox comboBox_DefaultPreset = new ComboBox();
        internal CheckBox checkBox_DefaultPreset = new CheckBox();
        internal Grid Grid_Delay = new Grid();
        internal CheckBox checkBox_Delay = new CheckBox();
        internal TextBox textBox_Delay = new TextBox();
        internal Slider slider_Delay = new Slider();
        internal Grid Grid_Release_Delay = new Grid();
        internal CheckBox checkBox_Release_Delay = new CheckBox();
        internal TextBox textBox_Release_Delay = new TextBox();
        internal Slider slider_Release_Delay = new Slider();
        internal Grid Grid_Transition = new Grid();
        internal CheckBox checkBox_Transition = new CheckBox();
        internal ComboBox comboBox_TransitionType = new ComboBox();
        internal TextBox textBox_Transition = new TextBox();
        internal Slider slider_Transition = new Slider();
        internal Grid Grid_Release_Transition = new Grid();
        internal CheckBox checkBox_Release_Transition = new CheckBox();
        internal ComboBox comboBox_Release_Transition_Type = new ComboBox();
        internal TextBox textBox_Release_Transition = new TextBox();
        internal Slider slider_Release_Transition = new Slider();
        internal Button button_NewPreset = new Button();
        /// <summary>
        /// Listed in filledByCode, so it is placed empty as a plain control, and groupBox with its
        /// controls after it lands in the surrounding container.
        /// </summary>
        internal WrapPanel WrapPanel_Presets = new WrapPanel();
        internal GroupBox groupBox = new GroupBox();
        internal CheckBox checkBox3333 = new CheckBox();
        internal CheckBox checkBox1 = new CheckBox();
        internal Slider slider = new Slider();
        internal TextBox textBox_GameTitle1_Copy1 = new TextBox();
        internal CheckBox checkBox2_Copy = new CheckBox();
        internal CheckBox checkBox2_Copy1 = new CheckBox();
        internal TextBox textBox_GameTitle1_Copy2 = new TextBox();
        internal TextBox textBox_GameTitle1_Copy = new TextBox();
        internal ComboBox comboBox_Filter_Copy1 = new ComboBox();
        internal CheckBox checkBox2_Copy2 = new CheckBox();
        internal Button button_NewHotkey_Copy = new Button();
        internal Button button_close_Copy2 = new Button();
        internal Grid Grid_General_Ini_Settings = new Grid();
        internal Border Hotkey_Header_Border2 = new Border();
        internal Label label7_Copy15 = new Label();
        internal Border Hotkey_Content_Border2 = new Border();
        internal Grid Grid_DefaultValuesConstants = new Grid();
        internal GroupBox groupBox_PresetManagement2 = new GroupBox();
        internal Grid Grid_Alternative3DMode = new Grid();
        internal ComboBox comboBox_StereoMode = new ComboBox();
        internal CheckBox checkBox_EnableAlternativeMode = new CheckBox();
        internal Grid Grid_SoftwareMouseSupport = new Grid();
        internal CheckBox checkBox_EnableSoftwareMouse = new CheckBox();
        internal StackPanel StackPanel_DefinedConstants = new StackPanel();
        internal Grid Grid_StereoOverlay = new Grid();
        internal GroupBox groupBox_StereoOverlay = new GroupBox();
        internal Grid Grid_Default_Preset1_Copy2 = new Grid();
        internal Label label_HuntingMode = new Label();
        internal ComboBox comboBox_HuntingMode = new ComboBox();
        internal Label label_ShowHideOverlay = new Label();
        internal TextBox textBox_StereoOverlayKey = new TextBox();
        internal Label label8 = new Label();
        internal TextBox textBox_ReloadIniKey = new TextBox();
        internal Grid Grid_Upscaling = new Grid();
        internal GroupBox groupBox_Upscaling = new GroupBox();
        internal Grid Grid_EnableUpscaling = new Grid();
        internal ComboBox comboBox_EnableUpscaling = new ComboBox();
        internal CheckBox checkBox_EnableUpscaling = new CheckBox();
        internal Grid Grid_UpscalingMode = new Grid();
        internal ComboBox comboBox_UpscalingMode = new ComboBox();
        internal CheckBox checkBox_UpscalingMode = new CheckBox();
        internal Grid Grid_OverrideScreenWidth = new Grid();
        internal CheckBox checkBox_OverrideScreenWidth = new CheckBox();
        internal ComboBox comboBox_OverrideScreenWidth = new ComboBox();
        internal Label label_Pixel1 = new Label();
        internal Grid Grid_OverrideScreenHeight = new Grid();
        internal CheckBox checkBox_OverrideScreenHeight = new CheckBox();
        internal ComboBox comboBox_OverrideScreenHeight = new ComboBox();
        internal Label label_Pixel = new Label();
        internal Grid Grid_OverrideRefreshRate = new Grid();
        internal CheckBox checkBox_OverrideRefreshRate = new CheckBox();
        internal ComboBox comboBox_OverrideRefreshRate = new ComboBox();
        internal Label label_Pixel2 = new Label();
        internal Grid Grid_FilterRefreshRate = new Grid();
        internal CheckBox checkBox_FilterRefreshRate = new CheckBox();
        internal TextBox textBox_FilterRefreshRate = new TextBox();
        internal Label label_Pixel3 = new Label();
        internal Grid Grid_ForceFullscreen = new Grid();
        internal CheckBox checkBox_ForceFullscreen = new CheckBox();
        internal ComboBox comboBox_ForceFullscreenMode = new ComboBox();
        internal Grid Grid_ForceFullscreenOnKeyPress = new Grid();
        internal CheckBox checkBox_ForceFullscreenOnKeyPress = new CheckBox();
        internal TextBox textBox_ForceFullscreenOnKeyPress = new TextBox();
        internal Grid Grid_ToggleFullScreen = new Grid();
        internal CheckBox checkBox_ToggleFullScreen = new CheckBox();
        internal TextBox textBox_toggleFullScreen = new TextBox();
        internal Grid Grid_Driver_Profile_Settings = new Grid();
        internal Border Hotkey_Header_Border4 = new Border();
        internal Label label7_Copy25 = new Label();
        internal Border Hotkey_Content_Border4 = new Border();
        internal Grid Grid_PresetManagement2 = new Grid();
        internal GroupBox groupBox_PresetManagement3 = new GroupBox();
        internal Grid Grid_Default_Preset1_Copy1 = new Grid();
        internal ComboBox comboBox_StereoProfile = new ComboBox();
        internal CheckBox checkBox_StereoProfile = new CheckBox();
        internal CheckBox checkBox_StereoFlagsDX10 = new CheckBox();
        internal ComboBox comboBox_StereoFlagsDX10 = new ComboBox();
        internal CheckBox checkBox_StereoConvergence = new CheckBox();
        internal TextBox textBox_StereoConvergence = new TextBox();
        internal Grid Grid_Default_Preset1_Copy = new Grid();
        internal CheckBox checkBox_3DVisionRating = new CheckBox();
        internal ComboBox comboBox_3DVisionRating = new ComboBox();
        internal CheckBox checkBox_Comments = new CheckBox();
        internal TextBox textBox_Comments = new TextBox();
        internal Grid Grid_Default_Preset1_Copy3 = new Grid();
        internal CheckBox checkBox_StereoMemoEnabled = new CheckBox();
        internal ComboBox comboBox_StereoMemoEnabled = new ComboBox();
        internal Grid Grid_PresetManagement1_Copy1 = new Grid();
        internal GroupBox groupBox_PresetManagement4 = new GroupBox();
        internal Grid Grid_KeyType2_Copy7 = new Grid();
        internal ComboBox comboBox_2DDHUDSettings = new ComboBox();
        internal CheckBox checkBox_2DDHUDSettings = new CheckBox();
        internal StackPanel StackPanel_DefinedConstants1 = new StackPanel();
        internal Grid Grid_KeyType2_Copy8 = new Grid();
        internal CheckBox checkBox_2DDConvergence = new CheckBox();
        internal TextBox textBox_2DDConvergence = new TextBox();
        internal Grid Grid_KeyType2_Copy9 = new Grid();
        internal ComboBox comboBox_Disable2DD = new ComboBox();
        internal CheckBox checkBox_Disable2DD = new CheckBox();
        internal CheckBox checkBox_2DDNotes = new CheckBox();
        internal TextBox textBox_2DDNotes = new TextBox();
        internal Grid Grid_Cmu_Hotkey = new Grid();
        internal Border Hotkey_Header_Border3 = new Border();
        internal Label label7_Copy3 = new Label();
        internal Border Hotkey_Content_Border3 = new Border();
        internal WrapPanel WrapPanel_CmuGeneralSettings = new WrapPanel();
        internal GroupBox groupBox2 = new GroupBox();
        internal Grid Grid_CmuGameExe = new Grid();
        internal Label label7 = new Label();
        internal TextBox textBox_CmuKeyInfo1 = new TextBox();
        internal Grid Grid_CmuAutoUpdate = new Grid();
        internal CheckBox checkBox_CmuAutoUpdate = new CheckBox();
        internal Grid Grid_CmuDelay = new Grid();
        internal Slider slider_CmuDelay = new Slider();
        internal TextBox textBox_CmuDelay = new TextBox();
        internal Label label6_Copy = new Label();
        internal Grid Grid_CmuUpdateDriver = new Grid();
        internal CheckBox checkBox_CmuUpdateDriver = new CheckBox();
        internal Grid Grid_CmuStereoTexture = new Grid();
        internal ComboBox comboBox_CmuStereoTexture = new ComboBox();
        internal Label label7_Copy26 = new Label();
        internal Grid Grid_2DDHUDSettings = new Grid();
        internal ComboBox comboBox_Cmu2DDHUDSettings = new ComboBox();
        internal Label label7_Copy = new Label();
        internal Grid Grid_Cmu2DDConvergence = new Grid();
        internal Slider slider_Cmu2DDConvergence = new Slider();
        internal TextBox textBox_Cmu2DDConvergence = new TextBox();
        internal Label label7_Copy24 = new Label();
        internal Grid Grid_Cmu2DDNotes = new Grid();
        internal Label label9 = new Label();
        internal TextBox textBox_Cmu2DDNotes = new TextBox();
        internal Button button_ResetCmuSettings = new Button();
        internal Grid Grid_CmuHotkeyManagement = new Grid();
        internal GroupBox groupBox_CmuHotkeyManagement = new GroupBox();
        internal Label label4 = new Label();
        internal ComboBox comboBox_CmuHotkeys = new ComboBox();
        internal Button button_DeleteCmuHotkey = new Button();
        internal TextBox textBox_CmuKey = new TextBox();
        internal Label label5 = new Label();
        internal Grid Grid_KeyType1 = new Grid();
        internal ComboBox comboBox_CmuKeyTypes = new ComboBox();
        internal Label label7_Copy4 = new Label();
        internal Grid Grid_HotkeySectionName1 = new Grid();
        internal Label label6 = new Label();
        internal TextBox textBox_CmuKeyInfo = new TextBox();
        internal Button button_NewHotkey1 = new Button();
        internal WrapPanel WrapPanel_Presets1 = new WrapPanel();
        internal GroupBox groupBox1 = new GroupBox();
        internal Grid Grid_CmuDepthMultiplier = new Grid();
        internal CheckBox checkBox_CmuDepthMultiplier = new CheckBox();
        internal Slider slider_CmuDepthMultiplier = new Slider();
        internal TextBox textBox_CmuDepthMultiplier = new TextBox();
        internal Grid Grid_CmuConvergence = new Grid();
        internal CheckBox checkBox_CmuConvergence = new CheckBox();
        internal Slider slider_CmuConvergence = new Slider();
        internal TextBox textBox_CmuConvergence = new TextBox();
        /// <summary>
        /// The second bottom bar. Being a Border it also gets a DockPanel, which takes
        /// Grid_FixConfigSave. textBlock_Error, declared after the two buttons, becomes a third
        /// column of that row.
        /// </summary>
        internal Border Border_SaveHotkeyChanges = new Border();
        internal Grid Grid_FixConfigSave = new Grid();
        internal Button buttonCancelHotkeysTab = new Button();
        internal Button buttonSaveFixConfig = new Button();
        internal TextBlock textBlock_Error = new TextBlock();
        internal TabItem TabDrivers = new TabItem();
        internal Border Content_Border13 = new Border();
        internal Views.DriversView DriversView = new Views.DriversView();
        internal TabItem TabSettings = new TabItem();
        internal Border Content_Border_FixConfig1 = new Border();
        internal Grid Grid_FixConfig1 = new Grid();
        internal ScrollViewer ScrollViewer_EditProfile2 = new ScrollViewer();
        internal StackPanel HotKeyStack1 = new StackPanel();
        /// <summary>
        /// Placed as a plain control, since a TabControl is neither a Panel nor a section. The
        /// layout loop adds TabGeneralAppSettings, TabNvidia3DSettings and TabDisplayProfiles to it
        /// as they come.
        /// </summary>
        internal TabControl tabControl_SubSettings = new TabControl();
        /// <summary>
        /// Starting a sub tab resets the open containers to this tab's own DockPanel, so nothing
        /// declared after it lands in TabSettings.
        /// </summary>
        internal TabItem TabGeneralAppSettings = new TabItem();
        internal Border Content_Border2 = new Border();
        internal ScrollViewer ScrollViewer_FixDescription1 = new ScrollViewer();
        internal Grid Grid_FixManagerSettings = new Grid();
        internal Grid Grid_GeneralSettings = new Grid();
        internal GroupBox groupBox_GeneralSettings = new GroupBox();
        internal Grid Grid_UseProgramFor = new Grid();
        internal Label label_UseProgramFor = new Label();
        internal ComboBox comboBox_ModeSelection = new ComboBox();
        internal Grid Grid_CheckForUpdates = new Grid();
        internal CheckBox checkBox_AutoUpdates = new CheckBox();
        internal Grid Grid_StartAppMinimized = new Grid();
        internal CheckBox checkBox_StartAppMinimized = new CheckBox();
        internal Grid Grid_CheckForDriverUpdates = new Grid();
        internal CheckBox checkBox_UseHwAcceleration = new CheckBox();
        internal Grid Grid_AllowChangesToGameConfig = new Grid();
        internal CheckBox checkBox_AlloChangesToGameConfig = new CheckBox();
        internal Grid Grid_FullscreenOptimizations = new Grid();
        internal ComboBox comboBox_FullscreenOptimizations = new ComboBox();
        internal CheckBox checkBox_FullscreenOptimizations = new CheckBox();
        internal Grid Grid_DisableSteamOverlay = new Grid();
        internal CheckBox checkBox_EnableSteamOverlay = new CheckBox();
        internal Label label_SteamNotDetected = new Label();
        internal Grid Grid_DownloadScreenshots = new Grid();
        internal CheckBox checkBox_DownloadScreenshots = new CheckBox();
        internal Grid Grid_PreferIconDownload = new Grid();
        internal CheckBox checkBox_PreferIconDownload = new CheckBox();
        internal Grid Grid_ResetIcons = new Grid();
        internal Label label_SetFixState1 = new Label();
        internal Button button_ResetIcons = new Button();
        internal Grid Grid_FixAndMigotoSettings = new Grid();
        internal GroupBox groupBox_FixAndMigotoSettings = new GroupBox();
        internal Grid Grid_Install3dFixesFromCache = new Grid();
        internal CheckBox checkBox_Install3dFixesFromCache = new CheckBox();
        internal Grid Grid_ClearAllDownloadCache = new Grid();
        internal Label label_ClearAllDownloadCache = new Label();
        internal Button button_ClearAllDownloadCache = new Button();
        internal Grid Grid_DisableFixesIn2DMode = new Grid();
        internal ComboBox comboBox_DisableFixesIn2DMode = new ComboBox();
        internal Label label_DisableFixesIn2DMode = new Label();
        internal Grid Grid_GlobalEnableFixes = new Grid();
        internal Label label_SetFixState = new Label();
        internal Button button_DisableAllFixes = new Button();
        internal Button button_EnableAllFixes = new Button();
        internal Grid Grid_SendFeedback = new Grid();
        internal CheckBox checkBox_SendProfilesData = new CheckBox();
        internal Grid Grid_AutoUpdate3dmigoto = new Grid();
        internal CheckBox checkBox_AutoUpdate3dmigoto = new CheckBox();
        internal Grid Grid_GlobalUpdateMigoto = new Grid();
        internal Label label_GlobalUpdateMigoto = new Label();
        internal Button button_GlobalUpdateMigoto = new Button();
        internal Grid Grid_ShowCmuWarning = new Grid();
        internal CheckBox checkBox_ShowCmuWarning = new CheckBox();
        internal Grid Grid_ShowImportantFixInfo = new Grid();
        internal CheckBox checkBox_ShowCmuWarning1 = new CheckBox();
        internal ComboBox comboBox_Geo11AutoConvergence = new ComboBox();
        internal Grid Grid_SearchPaths = new Grid();
        internal GroupBox groupBox_SearchPaths = new GroupBox();
        internal Grid Grid_UseCachedPaths = new Grid();
        internal CheckBox checkBox_EnableCachedPaths = new CheckBox();
        internal Grid Grid_EnableRegistrySearch = new Grid();
        internal CheckBox checkBox_EnableRegistrySearch = new CheckBox();
        internal Grid Grid_KeyType2_Copy3 = new Grid();
        internal CheckBox checkBox_EnableSearchPaths = new CheckBox();
        internal StackPanel StackPanel_SearchPaths = new StackPanel();
        internal Grid Grid_KeyType2_Copy6 = new Grid();
        internal Label label_Searchpaths = new Label();
        internal Label label_SearchDepth = new Label();
        internal TextBox textBox_searchDepth = new TextBox();
        internal Grid Grid_KeyType2_Copy4 = new Grid();
        internal ListBox ListBox_SearchPaths = new ListBox();
        internal Grid Grid_Fix_Profile_Management_Copy1 = new Grid();
        internal Button button_DetectPaths = new Button();
        internal Button button_AddSearchPath = new Button();
        internal Button button_EditSearchPath = new Button();
        internal Button button_RemoveSearchPath = new Button();
        internal Button button_SearchGames = new Button();
        internal Grid Grid_NvidiaProfileInspector = new Grid();
        internal GroupBox groupBox_NvidiaStereoSettings2 = new GroupBox();
        internal StackPanel StackPanel_NvidiaInspectorSettings = new StackPanel();
        internal Grid Grid_NeverInstallProfiles = new Grid();
        internal CheckBox checkBox_NeverInstallProfiles = new CheckBox();
        internal Grid Grid_ProfileInstallByFixProfile = new Grid();
        internal CheckBox checkBox_ProfileInstallByFixProfile = new CheckBox();
        internal Grid Grid_InstallProfilesSilently = new Grid();
        internal CheckBox checkBox_InstallProfilesSilently = new CheckBox();
        internal Grid Grid_DriverNotDetected = new Grid();
        internal Label label_Error_NvidiaProfileInspector = new Label();
        internal Button button_StartProfileInspector = new Button();
        internal Grid Grid_RTSS_Group = new Grid();
        internal GroupBox groupBox_NvidiaStereoSettings1 = new GroupBox();
        internal StackPanel StackPanel_RTSS_Settings = new StackPanel();
        internal Grid Grid_StartRTSS_Setting = new Grid();
        internal CheckBox checkBox_StartRTSS_Setting = new CheckBox();
        internal Grid Grid_PauseGameLaunch = new Grid();
        internal CheckBox checkBox_InterruptGameLaunch = new CheckBox();
        internal Grid Grid_CloseRivaTunerIn2D = new Grid();
        internal CheckBox checkBox_CloseRivaTunerIn2D = new CheckBox();
        internal Grid Grid_CloseRtssOnAppClose = new Grid();
        internal CheckBox checkBox_CloseRtssOnAppClose = new CheckBox();
        internal Grid Grid_Error_RivaTuner = new Grid();
        internal Label label_RivaTunerNotDetected = new Label();
        internal Button button_StartRTSS = new Button();
        internal Grid Grid_GameLauncherSettings = new Grid();
        internal GroupBox groupBox_GameLauncherSettings = new GroupBox();
        internal StackPanel StackPanel_GameLauncherSettings = new StackPanel();
        internal Grid Grid_StartGamesByGameExe = new Grid();
        internal CheckBox checkBox_StartGamesByGameExe = new CheckBox();
        internal Grid Grid_StartGamesBySteamAppId = new Grid();
        internal CheckBox checkBox_StartGamesBySteamAppId = new CheckBox();
        internal Grid Grid_StartGamesByFixProfile = new Grid();
        internal CheckBox checkBox_StartGamesByFixProfile = new CheckBox();
        internal Grid Grid_ShutterFrequencySettings = new Grid();
        internal GroupBox groupBox_StereoRefreshRate = new GroupBox();
        internal CheckBox checkBox_GlobalStereoRefreshRate = new CheckBox();
        internal CheckBox checkBox_ProfileStereoRefreshRate = new CheckBox();
        internal Grid Grid_ThirdPartySettings = new Grid();
        internal GroupBox groupBox_ThirdPartySettings = new GroupBox();
        internal Grid Grid_KeyType2_Copy1 = new Grid();
        internal CheckBox checkBox_enableFixesByProcess = new CheckBox();
        internal Grid Grid_KeyType2_Copy2 = new Grid();
        internal Label label_Processes = new Label();
        internal ListBox ListBox_Processes = new ListBox();
        internal TextBox textBox_selectedProcess = new TextBox();
        internal Grid Grid_Fix_Profile_Management_Copy = new Grid();
        internal Button button_RemoveProcess = new Button();
        internal Button button_EditProcess = new Button();
        internal Button button_AddProcess = new Button();
        internal TabItem TabNvidia3DSettings = new TabItem();
        internal Border Content_Border_Copy2 = new Border();
        internal ScrollViewer ScrollViewer_EditProfile3 = new ScrollViewer();
        internal Grid Grid_NvidiaSettings = new Grid();
        internal Grid Grid_NvidaNotDetected = new Grid();
        internal Label label_NvidiaNotDetected = new Label();
        internal WrapPanel WrapPanel_NvidiaSettings = new WrapPanel();
        internal Grid Grid_GeneralNvidia3DSettings = new Grid();
        internal GroupBox groupBox_GeneralNvidia3DSettings = new GroupBox();
        internal CheckBox checkBox_Disable3dOnGameClosing = new CheckBox();
        internal CheckBox checkBox_Disable3dOnClosing = new CheckBox();
        internal CheckBox checkBox_ShowGlobalDriverHackToggle = new CheckBox();
        internal CheckBox checkBox_RestartDisplayDriver = new CheckBox();
        internal CheckBox checkBox_StereoEnabledOnGameLaunch = new CheckBox();
        internal CheckBox checkBox_StereoWindowedModeEnabled = new CheckBox();
        internal CheckBox checkBox_Nvidia3dDriverOverlay = new CheckBox();
        internal CheckBox checkBox_ShowDriverHackWarning = new CheckBox();
        internal CheckBox Checkbox_EnableWmrFix = new CheckBox();
        internal Label label_StereoSeparation_Copy = new Label();
        internal Button button_InstallRecommendedGeforceDriver = new Button();
        internal Grid Grid_GeneralNvidia3DSettings_Copy = new Grid();
        internal GroupBox groupBox_GeneralNvidia3DSettings1 = new GroupBox();
        internal Grid Grid_StereoSeparation = new Grid();
        internal Label label_StereoSeparation = new Label();
        internal Slider slider_StereoSeparation = new Slider();
        internal TextBox textBox_StereoSeparation = new TextBox();
        internal Label label_StereoRefreshRate_Copy = new Label();
        internal Grid Grid_DepthMultiplier = new Grid();
        internal CheckBox checkBox_DepthMultiplier = new CheckBox();
        internal Slider slider_DepthMultiplier = new Slider();
        internal TextBox textBox_DepthMultiplier = new TextBox();
        internal Grid Grid_StereoRefreshRate = new Grid();
        internal CheckBox checkBox_StereoRefreshRate = new CheckBox();
        internal ComboBox comboBox_StereoRefreshRate = new ComboBox();
        internal Label label_StereoRefreshRate = new Label();
        internal Grid Grid_IROutput = new Grid();
        internal CheckBox checkBox_OverrideIrOutputMode = new CheckBox();
        internal ComboBox comboBox_IROutput = new ComboBox();
        internal Grid Grid_DriverSettings2D = new Grid();
        internal GroupBox groupBox_DriverSettings2D = new GroupBox();
        internal Grid Grid_VerticalSync2D = new Grid();
        internal CheckBox checkBox_VerticalSync2D = new CheckBox();
        internal ComboBox comboBox_VerticalSync2D = new ComboBox();
        internal Grid Grid_MonitorTechnology2D = new Grid();
        internal CheckBox checkBox_MonitorTechnology2D = new CheckBox();
        internal ComboBox comboBox_MonitorTechnology2D = new ComboBox();
        internal Grid Grid_GSyncMode2D = new Grid();
        internal CheckBox checkBox_GSyncMode2D = new CheckBox();
        internal ComboBox comboBox_GSyncMode2D = new ComboBox();
        internal Grid Grid_PreferredRefreshRate2D = new Grid();
        internal CheckBox checkBox_PreferredRefreshRate2D = new CheckBox();
        internal ComboBox comboBox_PreferredRefreshRate2D = new ComboBox();
        internal Grid Grid_PowerManagementMode2D = new Grid();
        internal CheckBox checkBox_PowerManagementMode2D = new CheckBox();
        internal ComboBox comboBox_PowerManagementMode2D = new ComboBox();
        internal Grid Grid_MaxPreRenderedFrames2D = new Grid();
        internal CheckBox checkBox_MaxPreRenderedFrames2D = new CheckBox();
        internal ComboBox comboBox_MaxPreRenderedFrames2D = new ComboBox();
        internal Grid Grid_Global2dProfile = new Grid();
        internal CheckBox checkBox_Global2dProfile = new CheckBox();
        internal Button button_PickFileGlobal2dProfile = new Button();
        internal TextBox textBox_Global2dProfilePath = new TextBox();
        internal Grid Grid_DriverSettings3D = new Grid();
        internal GroupBox groupBox_DriverSettings3D = new GroupBox();
        internal Grid Grid_VerticalSync3D = new Grid();
        internal CheckBox checkBox_VerticalSync3D = new CheckBox();
        internal ComboBox comboBox_VerticalSync3D = new ComboBox();
        internal Grid Grid_PowerManagementMode3D = new Grid();
        internal CheckBox checkBox_PowerManagementMode3D = new CheckBox();
        internal ComboBox comboBox_PowerManagementMode3D = new ComboBox();
        internal Grid Grid_MaxPreRenderedFrames3D = new Grid();
        internal CheckBox checkBox_MaxPreRenderedFrames3D = new CheckBox();
        internal ComboBox comboBox_MaxPreRenderedFrames3D = new ComboBox();
        internal Grid Grid_Global3dProfile = new Grid();
        internal CheckBox checkBox_Global3dProfile = new CheckBox();
        internal Button button_PickFileGlobal3dProfile = new Button();
        internal TextBox textBox_Global3dProfilePath = new TextBox();
        internal Grid Grid_GeneralHotkeys = new Grid();
        internal GroupBox groupBox_GeneralHotkeys = new GroupBox();
        internal Grid Grid_StereoToggle = new Grid();
        internal Label label_StereoToggle = new Label();
        internal TextBox textBox_StereoToggle = new TextBox();
        internal Grid Grid_StereoSeparationAdjustLess = new Grid();
        internal Label label_StereoSeparationAdjustLess = new Label();
        internal TextBox textBox_StereoSeparationAdjustLess = new TextBox();
        internal Grid Grid_StereoSeparationAdjustMore = new Grid();
        internal Label label_StereoSeparationAdjustMore = new Label();
        internal TextBox textBox_StereoSeparationAdjustMore = new TextBox();
        internal Grid Grid_ToggleMemo = new Grid();
        internal Label label_ToggleMemo = new Label();
        internal TextBox textBox_ToggleMemo = new TextBox();
        internal Grid Grid_AdvancedHotkeys = new Grid();
        internal GroupBox groupBox_AdvancedHotkeys = new GroupBox();
        internal Grid Grid_StereoAdvancedHKConfig = new Grid();
        internal CheckBox checkBox_StereoAdvancedHKConfig = new CheckBox();
        internal Grid Grid_AdvancedHotkeysCollection = new Grid();
        internal Grid Grid_StereoConvergenceAdjustLess = new Grid();
        internal Label label_StereoConvergenceAdjustLess = new Label();
        internal TextBox textBox_StereoConvergenceAdjustLess = new TextBox();
        internal Grid Grid_StereoConvergenceAdjustMore = new Grid();
        internal Label label_StereoConvergenceAdjustMore = new Label();
        internal TextBox textBox_StereoConvergenceAdjustMore = new TextBox();
        internal Grid Grid_WriteConfig = new Grid();
        internal Label label_WriteConfig = new Label();
        internal TextBox textBox_WriteConfig = new TextBox();
        internal Grid Grid_CycleFrustumAdjust = new Grid();
        internal Label label_CycleFrustumAdjust = new Label();
        internal TextBox textBox_CycleFrustumAdjust = new TextBox();
        internal Grid Grid_StereoToggleMode = new Grid();
        internal Label label_StereoToggleMode = new Label();
        internal TextBox textBox_StereoToggleMode = new TextBox();
        internal Grid Grid_Screenshots = new Grid();
        internal GroupBox groupBox_Screenshots = new GroupBox();
        internal Grid Grid_StereoImageType = new Grid();
        internal Label label_StereoImageType = new Label();
        internal ComboBox comboBox_StereoImageType = new ComboBox();
        internal Button button_StereoImageFolder = new Button();
        internal Grid Grid_SnapShotQuality = new Grid();
        internal Slider slider_SnapShotQuality = new Slider();
        internal TextBox textBox_SnapShotQuality = new TextBox();
        internal Label label_SnapShotQuality = new Label();
        internal Grid Grid_SaveStereoImage = new Grid();
        internal Label label_SaveStereoImage = new Label();
        internal TextBox textBox_SaveStereoImage = new TextBox();
        internal Grid Grid_LaserSight = new Grid();
        internal GroupBox groupBox_LaserSight = new GroupBox();
        internal Grid Grid_LaserSightEnabled = new Grid();
        internal CheckBox checkBox_LaserSightEnabled = new CheckBox();
        internal StackPanel StackPanel_LaserSightOptions = new StackPanel();
        internal Grid Grid_ToggleLaserSight = new Grid();
        internal Label label_ToggleLaserSight = new Label();
        internal TextBox textBox_ToggleLaserSight = new TextBox();
        internal Grid Grid_LaserSightTransparency = new Grid();
        internal Label label_LaserSightTransparency = new Label();
        internal Slider slider_LaserSightTransparency = new Slider();
        internal TextBox textBox_LaserSightTransparency = new TextBox();
        internal Label label_StereoRefreshRate_Copy1 = new Label();
        internal Grid Grid_StereoCrosshair = new Grid();
        internal Label label_StereoCrosshair = new Label();
        internal ComboBox comboBox_StereoCrosshair = new ComboBox();
        internal Border Border_ManageNvidiaSettings = new Border();
        internal Grid Grid_ManageNvidiaSettings = new Grid();
        internal StackPanel StackPanel_ResetApply = new StackPanel();
        internal Button button_ResetNvidiaSettings = new Button();
        internal Button button_ApplyNvidiaSettings = new Button();
        internal GroupBox groupBox_ManageProfiles = new GroupBox();
        internal Grid Grid_LoadSaveProfile = new Grid();
        internal Button button_LoadSettingsProfile = new Button();
        internal Button button_SaveSettingsProfile = new Button();
        internal TabItem TabDisplayProfiles = new TabItem();
        internal Border Content_Border3 = new Border();
        internal ScrollViewer ScrollViewer_FixDescription2 = new ScrollViewer();
        internal Grid Grid_FixManagerSettings1 = new Grid();
        internal Grid Grid_MonitorProfile = new Grid();
        internal GroupBox groupBox_MonitorProfile = new GroupBox();
        internal Grid Grid_LinkProfileToMonitor = new Grid();
        internal CheckBox checkBox_LinkProfileToMonitor = new CheckBox();
        internal ComboBox comboBox_MonitorName = new ComboBox();
        internal Grid Grid_MonitorSizeOverride = new Grid();
        internal CheckBox checkBox_MonitorSize = new CheckBox();
        internal Label label_Inch_Copy = new Label();
        internal TextBox textBox_MonitorSize = new TextBox();
        internal Slider slider_MonitorSize = new Slider();
        internal Grid Grid_Monitor3dDisplayType = new Grid();
        internal ComboBox comboBox_Monitor3dDisplayType = new ComboBox();
        internal CheckBox checkBox_Monitor3dDisplayType = new CheckBox();
        internal Grid Grid_MonitorPreferred3dFormat = new Grid();
        internal ComboBox comboBox_MonitorPreferred3dFormat = new ComboBox();
        internal CheckBox checkBox_MonitorPreferred3dFormat = new CheckBox();
        internal Grid Grid_MonitorGameSettings2d = new Grid();
        internal Label label_MonitorGameSettings2d = new Label();
        internal Grid Grid_MonitorGameResolution2d = new Grid();
        internal CheckBox checkBox_MonitorGameResolution2d = new CheckBox();
        internal ComboBox comboBox_MonitorGameWidth2d = new ComboBox();
        internal Label label_X3 = new Label();
        internal ComboBox comboBox_MonitorGameHeight2d = new ComboBox();
        internal Label label_At3 = new Label();
        internal ComboBox comboBox_MonitorGameRefreshRate2d = new ComboBox();
        internal Grid Grid_MonitorFramerateLimit2d = new Grid();
        internal CheckBox checkBox_MonitorFramerateLimit2d = new CheckBox();
        internal ComboBox comboBox_MonitorFramerateLimit2d = new ComboBox();
        internal Grid Grid_MonitorScanlineSync2d = new Grid();
        internal CheckBox checkBox_MonitorScanlineSync2d = new CheckBox();
        internal ComboBox comboBox_MonitorScanlineMode2d = new ComboBox();
        internal ComboBox comboBox_MonitorScanlineIndex2d = new ComboBox();
        internal Grid Grid_Error_RivaTuner_DisplayProfile_1 = new Grid();
        internal Label label_RivaTunerNotDetected_1 = new Label();
        internal Grid Grid_MonitorGameSettings3d = new Grid();
        internal Label label_GameSettings3d = new Label();
        internal Grid Grid_MonitorGameResolution3d = new Grid();
        internal CheckBox checkBox_MonitorGameResolution3d = new CheckBox();
        internal ComboBox comboBox_MonitorGameWidth3d = new ComboBox();
        internal Label label_X4 = new Label();
        internal ComboBox comboBox_MonitorGameHeight3d = new ComboBox();
        internal Label label_At4 = new Label();
        internal ComboBox comboBox_MonitorGameRefreshRate3d = new ComboBox();
        internal Grid Grid_MonitorFramerateLimit3d = new Grid();
        internal CheckBox checkBox_MonitorFramerateLimit3d = new CheckBox();
        internal ComboBox comboBox_MonitorFramerateLimit3d = new ComboBox();
        internal Grid Grid_MonitorScanlineSync3d = new Grid();
        internal CheckBox checkBox_MonitorScanlineSync3d = new CheckBox();
        internal ComboBox comboBox_MonitorScanlineMode3d = new ComboBox();
        internal ComboBox comboBox_MonitorScanlineIndex3d = new ComboBox();
        internal Grid Grid_Error_RivaTuner_DisplayProfile_2 = new Grid();
        internal Label label_RivaTunerNotDetected_2 = new Label();
        internal Grid Grid_MonitorDesktopSettings = new Grid();
        internal Label label_MonitorDesktopSettings = new Label();
        internal Grid Grid_MonitorDesktopResolution2d = new Grid();
        internal CheckBox checkBox_MonitorDesktopResolution2d = new CheckBox();
        internal ComboBox comboBox_MonitorDesktopWidth2d = new ComboBox();
        internal Label label_X = new Label();
        internal ComboBox comboBox_MonitorDesktopHeight2d = new ComboBox();
        internal Label label_At = new Label();
        internal ComboBox comboBox_MonitorDesktopRefreshRate2d = new ComboBox();
        internal Grid Grid_MonitorDesktopResolution3d = new Grid();
        internal CheckBox checkBox_MonitorDesktopResolution3d = new CheckBox();
        internal ComboBox comboBox_MonitorDesktopWidth3d = new ComboBox();
        internal Label label_X1 = new Label();
        internal ComboBox comboBox_MonitorDesktopHeight3d = new ComboBox();
        internal Label label_At1 = new Label();
        internal ComboBox comboBox_MonitorDesktopRefreshRate3d = new ComboBox();
        internal Grid Grid_MonitorDesktopResolutionClosing = new Grid();
        internal CheckBox checkBox_MonitorDesktopResolutionClosing = new CheckBox();
        internal ComboBox comboBox_MonitorDesktopWidthClosing = new ComboBox();
        internal Label label_X2 = new Label();
        internal ComboBox comboBox_MonitorDesktopHeightClosing = new ComboBox();
        internal Label label_At2 = new Label();
        internal ComboBox comboBox_MonitorDesktopRefreshRateClosing = new ComboBox();
        internal Grid Grid_ProjectorProfile = new Grid();
        internal GroupBox groupBox_ProjectorProfile = new GroupBox();
        internal Grid Grid_LinkProfileToProjector = new Grid();
        internal CheckBox checkBox_LinkProfileToProjector = new CheckBox();
        internal ComboBox comboBox_ProjectorName = new ComboBox();
        internal Grid Grid_ProjectorSizeOverride = new Grid();
        internal CheckBox checkBox_ScreenSize = new CheckBox();
        internal Label label_Inch_Copy1 = new Label();
        internal TextBox textBox_ScreenSize = new TextBox();
        internal Slider slider_ScreenSize = new Slider();
        internal Grid Grid_Projector3dDisplayType = new Grid();
        internal ComboBox comboBox_Projector3dDisplayType = new ComboBox();
        internal CheckBox checkBox_Projector3dDisplayType = new CheckBox();
        internal Grid Grid_ProjectorPreferred3dFormat = new Grid();
        internal ComboBox comboBox_ProjectorPreferred3dFormat = new ComboBox();
        internal CheckBox checkBox_ProjectorPreferred3dFormat = new CheckBox();
        internal Grid Grid_ProjectorGameSettings2d = new Grid();
        internal Label label_ProjectorGameSettings2d = new Label();
        internal Grid Grid_ProjectorGameResolution2d = new Grid();
        internal CheckBox checkBox_ProjectorGameResolution2d = new CheckBox();
        internal ComboBox comboBox_ProjectorGameWidth2d = new ComboBox();
        internal Label label_X5 = new Label();
        internal ComboBox comboBox_ProjectorGameHeight2d = new ComboBox();
        internal Label label_At5 = new Label();
        internal ComboBox comboBox_ProjectorGameRefreshRate2d = new ComboBox();
        internal Grid Grid_ProjectorFramerateLimit2d = new Grid();
        internal CheckBox checkBox_ProjectorFramerateLimit2d = new CheckBox();
        internal ComboBox comboBox_ProjectorFramerateLimit2d = new ComboBox();
        internal Grid Grid_ProjectorScanlineSync2d = new Grid();
        internal CheckBox checkBox_ProjectorScanlineSync2d = new CheckBox();
        internal ComboBox comboBox_ProjectorScanlineMode2d = new ComboBox();
        internal ComboBox comboBox_ProjectorScanlineIndex2d = new ComboBox();
        internal Grid Grid_Error_RivaTuner_DisplayProfile_3 = new Grid();
        internal Label label_RivaTunerNotDetected_3 = new Label();
        internal Grid Grid_ProjectorGameSettings3d = new Grid();
        internal Label label_ProjectorGameSettings3d = new Label();
        internal Grid Grid_ProjectorGameResolution3d = new Grid();
        internal CheckBox checkBox_ProjectorGameResolution3d = new CheckBox();
        internal ComboBox comboBox_ProjectorGameWidth3d = new ComboBox();
        internal Label label_X6 = new Label();
        internal ComboBox comboBox_ProjectorGameHeight3d = new ComboBox();
        internal Label label_At6 = new Label();
        internal ComboBox comboBox_ProjectorGameRefreshRate3d = new ComboBox();
        internal Grid Grid_ProjectorFramerateLimit3d = new Grid();
        internal CheckBox checkBox_ProjectorFramerateLimit3d = new CheckBox();
        internal ComboBox comboBox_ProjectorFramerateLimit3d = new ComboBox();
        internal Grid Grid_ProjectorScanlineSync3d = new Grid();
        internal CheckBox checkBox_ProjectorScanlineSync3d = new CheckBox();
        internal ComboBox comboBox_ProjectorScanlineMode3d = new ComboBox();
        internal ComboBox comboBox_ProjectorScanlineIndex3d = new ComboBox();
        internal Grid Grid_Error_RivaTuner_DisplayProfile_4 = new Grid();
        internal Label label_RivaTunerNotDetected_4 = new Label();
        internal Grid Grid_ProjectorDesktopSettings = new Grid();
        internal Label label_ProjectorDesktopSettings = new Label();
        internal Grid Grid_ProjectorDesktopResolution2d = new Grid();
        internal CheckBox checkBox_ProjectorDesktopResolution2d = new CheckBox();
        internal ComboBox comboBox_ProjectorDesktopWidth2d = new ComboBox();
        internal Label label_X7 = new Label();
        internal ComboBox comboBox_ProjectorDesktopHeight2d = new ComboBox();
        internal Label label_At7 = new Label();
        internal ComboBox comboBox_ProjectorDesktopRefreshRate2d = new ComboBox();
        internal Grid Grid_ProjectorDesktopResolution3d = new Grid();
        internal CheckBox checkBox_ProjectorDesktopResolution3d = new CheckBox();
        internal ComboBox comboBox_ProjectorDesktopWidth3d = new ComboBox();
        internal Label label_X8 = new Label();
        internal ComboBox comboBox_ProjectorDesktopHeight3d = new ComboBox();
        internal Label label_At8 = new Label();
        internal ComboBox comboBox_ProjectorDesktopRefreshRate3d = new ComboBox();
        internal Grid Grid_ProjectorDesktopResolutionClosing = new Grid();
        internal CheckBox checkBox_ProjectorDesktopResolutionClosing = new CheckBox();
        internal ComboBox comboBox_ProjectorDesktopWidthClosing = new ComboBox();
        internal Label label_X9 = new Label();
        internal ComboBox comboBox_ProjectorDesktopHeightClosing = new ComboBox();
        internal Label label_At9 = new Label();
        internal ComboBox comboBox_ProjectorDesktopRefreshRateClosing = new ComboBox();
        internal Grid Grid_TvProfile = new Grid();
        internal GroupBox groupBox_TvProfile = new GroupBox();
        internal Grid Grid_LinkProfileToTv = new Grid();
        internal CheckBox checkBox_LinkProfileToTv = new CheckBox();
        internal ComboBox comboBox_TvName = new ComboBox();
        internal Grid Grid_TvSizeOverride = new Grid();
        internal CheckBox checkBox_TvSize = new CheckBox();
        internal Label label_Inch_Copy2 = new Label();
        internal TextBox textBox_TvSize = new TextBox();
        internal Slider slider_TvSize = new Slider();
        internal Grid Grid_Tv3dDisplayType = new Grid();
        internal ComboBox comboBox_Tv3dDisplayType = new ComboBox();
        internal CheckBox checkBox_Tv3dDisplayType = new CheckBox();
        internal Grid Grid_TvPreferred3dFormat = new Grid();
        internal ComboBox comboBox_TvPreferred3dFormat = new ComboBox();
        internal CheckBox checkBox_TvPreferred3dFormat = new CheckBox();
        internal Grid Grid_TvGameSettings2d = new Grid();
        internal Label label_TvGameSettings2d = new Label();
        internal Grid Grid_TvGameResolution2d = new Grid();
        internal CheckBox checkBox_TvGameResolution2d = new CheckBox();
        internal ComboBox comboBox_TvGameWidth2d = new ComboBox();
        internal Label label_X10 = new Label();
        internal ComboBox comboBox_TvGameHeight2d = new ComboBox();
        internal Label label_At10 = new Label();
        internal ComboBox comboBox_TvGameRefreshRate2d = new ComboBox();
        internal Grid Grid_TvFramerateLimit2d = new Grid();
        internal CheckBox checkBox_TvFramerateLimit2d = new CheckBox();
        internal ComboBox comboBox_TvFramerateLimit2d = new ComboBox();
        internal Grid Grid_TvScanlineSync2d = new Grid();
        internal CheckBox checkBox_TvScanlineSync2d = new CheckBox();
        internal ComboBox comboBox_TvScanlineMode2d = new ComboBox();
        internal ComboBox comboBox_TvScanlineIndex2d = new ComboBox();
        internal Grid Grid_Error_RivaTuner_DisplayProfile_5 = new Grid();
        internal Label label_RivaTunerNotDetected_5 = new Label();
        internal Grid Grid_TvGameSettings3d = new Grid();
        internal Label label_TvGameSettings3d = new Label();
        internal Grid Grid_TvGameResolution3d = new Grid();
        internal CheckBox checkBox_TvGameResolution3d = new CheckBox();
        internal ComboBox comboBox_TvGameWidth3d = new ComboBox();
        internal Label label_X11 = new Label();
        internal ComboBox comboBox_TvGameHeight3d = new ComboBox();
        internal Label label_At11 = new Label();
        internal ComboBox comboBox_TvGameRefreshRate3d = new ComboBox();
        internal Grid Grid_TvFramerateLimit3d = new Grid();
        internal CheckBox checkBox_TvFramerateLimit3d = new CheckBox();
        internal ComboBox comboBox_TvFramerateLimit3d = new ComboBox();
        internal Grid Grid_TvScanlineSync3d = new Grid();
        internal CheckBox checkBox_TvScanlineSync3d = new CheckBox();
        internal ComboBox comboBox_TvScanlineMode3d = new ComboBox();
        internal ComboBox comboBox_TvScanlineIndex3d = new ComboBox();
        internal Grid Grid_Error_RivaTuner_DisplayProfile_6 = new Grid();
        internal Label label_RivaTunerNotDetected_6 = new Label();
        internal Grid Grid_TvDesktopSettings = new Grid();
        internal Label label_TvDesktopSettings = new Label();
        internal Grid Grid_TvDesktopResolution2d = new Grid();
        internal CheckBox checkBox_TvDesktopResolution2d = new CheckBox();
        internal ComboBox comboBox_TvDesktopWidth2d = new ComboBox();
        internal Label label_X12 = new Label();
        internal ComboBox comboBox_TvDesktopHeight2d = new ComboBox();
        internal Label label_At12 = new Label();
        internal ComboBox comboBox_TvDesktopRefreshRate2d = new ComboBox();
        internal Grid Grid_TvDesktopResolution3d = new Grid();
        internal CheckBox checkBox_TvDesktopResolution3d = new CheckBox();
        internal ComboBox comboBox_TvDesktopWidth3d = new ComboBox();
        internal Label label_X13 = new Label();
        internal ComboBox comboBox_TvDesktopHeight3d = new ComboBox();
        internal Label label_At13 = new Label();
        internal ComboBox comboBox_TvDesktopRefreshRate3d = new ComboBox();
        internal Grid Grid_TvDesktopResolutionClosing = new Grid();
        internal CheckBox checkBox_TvDesktopResolutionClosing = new CheckBox();
        internal ComboBox comboBox_TvDesktopWidthClosing = new ComboBox();
        internal Label label_X14 = new Label();
        internal ComboBox comboBox_TvDesktopHeightClosing = new ComboBox();
        internal Label label_At14 = new Label();
        internal ComboBox comboBox_TvDesktopRefreshRateClosing = new ComboBox();
        internal Grid Grid_VrProfile = new Grid();
        internal GroupBox groupBox_VrProfile = new GroupBox();
        internal Grid Grid_VRSizeOverride = new Grid();
        internal CheckBox checkBox_VrSize = new CheckBox();
        internal Label label_Inch_Copy3 = new Label();
        internal TextBox textBox_VrSize = new TextBox();
        internal Slider slider_VrSize = new Slider();
        internal Grid Grid_Vr3dDisplayType = new Grid();
        internal ComboBox comboBox_Vr3dDisplayType = new ComboBox();
        internal CheckBox checkBox_Vr3dDisplayType = new CheckBox();
        internal Grid Grid_VrPreferred3dFormat = new Grid();
        internal ComboBox comboBox_VrPreferred3dFormat = new ComboBox();
        internal CheckBox checkBox_VrPreferred3dFormat = new CheckBox();
        internal Grid Grid_VrGameSettings = new Grid();
        internal Label label_VrGameSettings = new Label();
        internal Grid Grid_VrGameResolution = new Grid();
        internal CheckBox checkBox_VrGameResolution = new CheckBox();
        internal ComboBox comboBox_VrGameWidth = new ComboBox();
        internal Label label_X36 = new Label();
        internal ComboBox comboBox_VrGameHeight = new ComboBox();
        internal Label label_At27 = new Label();
        internal ComboBox comboBox_VrGameRefreshRate = new ComboBox();
        internal Grid Grid_VrDesktopResolution = new Grid();
        internal CheckBox checkBox_VrDesktopResolution = new CheckBox();
        internal ComboBox comboBox_VrDesktopWidth = new ComboBox();
        internal Label label_X38 = new Label();
        internal ComboBox comboBox_VrDesktopHeight = new ComboBox();
        internal Label label_At38 = new Label();
        internal ComboBox comboBox_VrDesktopRefreshRate = new ComboBox();
        internal Grid Grid_VrFramerateLimit = new Grid();
        internal CheckBox checkBox_VrFramerateLimit = new CheckBox();
        internal ComboBox comboBox_VrFramerateLimit = new ComboBox();
        internal Grid Grid_Error_RivaTuner_DisplayProfile_7 = new Grid();
        internal Label label_RivaTunerNotDetected_7 = new Label();
        internal Grid Grid_DisplayProfileSettings = new Grid();
        internal GroupBox groupBox_DisplayProfileSettings = new GroupBox();
        internal Grid Grid_DefaultProfileOnStartup = new Grid();
        internal ComboBox comboBox_DefaultProfileOnStartup = new ComboBox();
        internal CheckBox checkBox_DefaultProfileOnStartup = new CheckBox();
        internal Grid Grid_ShowProfileSelectionOnStartup = new Grid();
        internal CheckBox checkBox_ShowProfileSelectionOnStartup = new CheckBox();
        internal Grid Grid_ShowProfileSelectionOnGameStart = new Grid();
        internal CheckBox checkBox_ShowProfileSelectionOnGameStart = new CheckBox();
        internal Grid Grid_AllowDisplayProfileOverride = new Grid();
        internal CheckBox checkBox_AllowDisplayProfileOverride = new CheckBox();
        internal TabItem TabAbout = new TabItem();
        internal Border Content_Border1 = new Border();
        internal Border Border_AboutHeader = new Border();
        internal Label label_CopyrightNotice = new Label();
        internal StackPanel StackPanel_About = new StackPanel();
        internal Image AboutLogoHelixVision = new Image();
        internal Label label_3D_Fix_Manager = new Label();
        internal Label label_ProgramDevelopedBy = new Label();
        internal Label label_Developer01 = new Label();
        internal Button button_Donate = new Button();
        internal Label label_3dFixesDevelopedBy = new Label();
        internal Label label_Shaderhackers = new Label();
        internal Button button_DonateShaderHackers = new Button();
        internal Label label_ProgramVersion = new Label();
        internal Label label_ProgramVersion_Number = new Label();
        internal Label label_ChangeNotesProgram = new Label();
        internal Label label_FixProfiles = new Label();
        internal Label label_FixProfiles_Version = new Label();
        internal Label label_ChangeNotesFixes = new Label();
        internal Button button_CheckUpdate = new Button();
        internal Label label_UpdateSuccess = new Label();
        internal Label label_UpdateError = new Label();
        internal ProgressBar ProgressBar_DownloadUpdate = new ProgressBar();
        internal StackPanel StackPanel_AboutButtons = new StackPanel();
        internal Button button_Help = new Button();
        internal Button button_Report_Bugs = new Button();
        internal Button button_Faq = new Button();
        internal Button button_GeforceThread = new Button();
        internal Button button_HelixModBlog = new Button();
        internal Button button_GithubLangauges = new Button();
        internal StackPanel StackPanel_AdminControls = new StackPanel();
        internal Button button_UpdateSteamDb = new Button();
        internal Button button_CreateReleases = new Button();
        internal Button button_ReferenceDb = new Button();
        /// <summary>
        /// Marks the end of the tab layout and is itself left out of it. It is placed by hand
        /// between the toggle row and tabControl in the right column.
        /// </summary>
        internal Label NoGamesFound = new Label();
        /// <summary>
        /// Sits in the Auto-width middle column, so that column is exactly as wide as the
        /// splitter's 5 pixels.
        /// </summary>
        internal GridSplitter gridSplitter = new GridSplitter();
        internal Border Left_Column = new Border();
        internal Grid Grid_Filters = new Grid();
        internal ComboBox comboBox_GameInstalledFilter = new ComboBox();
        internal ComboBox comboBox_FixTypeFilter = new ComboBox();
        internal Grid Grid_SearchboxFilter = new Grid();
        internal TextBox textBox_GameFilter = new TextBox();
        internal Button ResetFilter = new Button();
        internal ListBox ListBox_Games = new ListBox();
        internal StackPanel StackPanel_ListedGames = new StackPanel();
        internal Label Label_CountFilteredGames = new Label();
        internal Grid Grid_ProfileManagement = new Grid();
        internal Grid Grid_Fix_Profile_Management = new Grid();
        internal Button button_RemoveProfile = new Button();
        internal Button button_EditProfile = new Button();
        internal Button button_NewProfile = new Button();
        internal Button button_RefreshGameList = new Button();
        /// <summary>
        /// Row 0 of the root grid, which is sized to fit it.
        /// </summary>
        internal Border TitleBar = new Border();
        internal Label ProgramLabel = new Label();
        internal StackPanel Buttons = new StackPanel();
        internal Button button_CompactGui = new Button();
        internal Button button_MinimizeToTray = new Button();
        internal Button button_minimize = new Button();
        internal Button button_windowed = new Button();
        internal Button button_maximize = new Button();
        internal Button button_close = new Button();
        /// <summary>
        /// Bound by bindSettings to Settings.ActiveDisplayProfile through the name table, since the
        /// part of its name after the underscore does not name that setting.
        /// </summary>
        internal ComboBox comboBox_DisplayProfiles = new ComboBox();
        internal ComboBox comboBox_GuiMode = new ComboBox();
        /// <summary>
        /// Filled with a single "en" item, selected in placeControls before its SelectionChanged
        /// handler is attached, so that first selection runs no handler.
        /// </summary>
        internal ComboBox comboBox_Languages = new ComboBox();

        /// <summary>
        /// Sets myWindow and builds the whole layout first, then attaches every handler, so the
        /// selections and texts placeControls sets raise none of them. Several controls share one
        /// handler: the three play buttons, the two cancel buttons, button_windowed with
        /// button_maximize, and button_close with the tray button. The editable resolution,
        /// framerate-limit and scanline-index combo groups each get their own KeyUp and LostFocus
        /// pair. The key-capture text boxes are read-only, yet their PreviewKeyDown still fires, so
        /// a key can be captured without typing into them.
        /// </summary>
        public void InitializeComponent()
        {
            myWindow = this;
            placeControls();
            myWindow.Closing += myWindow_Closing;
            myWindow.ContentRendered += myWindow_ContentRendered;
            myWindow.Loaded += myWindow_Loaded;
            myWindow.SizeChanged += myWindow_SizeChanged;
            myWindow.StateChanged += myWindow_StateChanged;

            foreach (Rectangle handle in new[] { left, topLeft, bottomLeft, right, topRight, bottomRight, top, bottom })
            {
                handle.MouseEnter += DisplayResizeCursor;
                handle.MouseLeave += ResetCursor;
                handle.PreviewMouseDown += Resize;
            }

            toggleButton_EnableNvidia3D.Click += checkBox_EnableNvidia3D_Click;
            toggleButton_EnableGeforceDllHack.Click += CheckBox_EnableWin10GeforceDll_Click;
            tabControl.SelectionChanged += tabControl_SelectionChanged;
            checkBox_ForceCM.Click += checkBox_ForceCM_Click;
            checkBox_EnableFix.Click += checkBox_EnableFix_Click;
            button_DeleteDownloads.Click += button_DeleteDownloads_Click;
            button_WebLinkSteam.Click += button_WebLinkSteam_Click;
            button_LocalFolder.Click += button_LocalFolder_Click;
            button_WebLink.Click += button_WebLink_Click;
            gameIcon.MouseLeftButtonUp += gameIcon_MouseLeftButtonUp;
            label_FixPath.MouseDown += label_FixPath_MouseDown;
            label_FixPath.MouseEnter += label_FixPath_MouseEnter;
            label_FixPath.MouseLeave += label_FixPath_MouseLeave;
            button_Play2D.Click += button_StartGame_Click;
            button_Play3D.Click += button_StartGame_Click;
            button_PlayVR.Click += button_StartGame_Click;
            buttonFix.Click += buttonFix_Click;
            buttonFix.MouseRightButtonUp += buttonFix_MouseRightButtonUp;
            btnUpdateFix.Click += BtnUpdateFix_Click;

            foreach (RichTextBox editor in new[] { rtbFixDescription, rtbEditor })
            {
                editor.GotFocus += rtbEditor_GotFocus;
                editor.LostFocus += rtbEditor_LostFocus;
                editor.SelectionChanged += rtbEditor_SelectionChanged;
            }

            comboBox_FixProfileView.SelectionChanged += comboBox_FixProfileView_SelectionChanged;
            button_SearchSteamDb.Click += button_SearchSteamDb_Click;
            comboBox_InstalledPrograms.SelectionChanged += comboBox_InstalledPrograms_SelectionChanged;
            comboBox_GameEngine.SelectionChanged += comboBox_GameEngine_SelectionChanged;
            comboBox_GameEngine.IsEditable = true;
            comboBox_GameEngine.DropDownClosed += comboBox_GameEngine_DropDownClosed;
            button_DetectGameEngine.Click += button_DetectGameEngine_Click;
            button_PcGamingWiki.Click += button_PcGamingWiki_Click;
            button_GameEngineWikipedia.Click += button_GameEngineWikipedia_Click;
            button_HelixApi.Click += btn_HelixGoogleApi_Click;
            button_GetCurrentDate.Click += button_GetCurrentDate_Click;
            button_PickExeFile.Click += button_PickExeFile_Click;
            button_SearchInDb.Click += button_SearchInDb_Click;
            button_SearchID.Click += button_SearchID_Click;
            button_PickToolExeFile.Click += button_PickToolExeFile_Click;
            button_ChoosePathInstallDir.Click += button_ChoosePathInstallDir_Click;
            button_SearchInstallDirInDb.Click += button_SearchInDb_Click;
            button_ChoosePath.Click += button_ChoosePath_Click;
            button_AddUniversalUE4Url.Click += button_AddUniversalUE4Url_Click;
            button_PickFile.Click += button_PickFile_Click;
            button_PickFile_Copy.Click += button_PickFile_Copy_Click;
            button_OpenIconUrl.Click += button_OpenIconUrl_Click;
            button_SearchIconUrl.Click += button_SearchIconUrl_Click;
            button_PickFileOriginalProfile.Click += button_PickFileOriginalProfile_Click;
            button_RemoveDriverProfile2D.Click += button_RemoveDriverProfile2D_Click;
            button_PickFileModifiedProfile.Click += button_PickFileModifiedProfile_Click;
            button_RemoveDriverProfile3D.Click += button_RemoveDriverProfile3D_Click;
            button_ModifiedIniValues.Click += button_ModifiedIniValues_Click;
            button_DefaultIniValues.Click += button_DefaultIniValues_Click;
            button_OpenPathInExplorer.Click += button_OpenPathInExplorer_Click;
            button_OpenConfigPath.Click += button_OpenConfigPath_Click;
            button_ModifiedIniValues02.Click += button_ModifiedIniValues02_Click;
            button_DefaultIniValues02.Click += button_DefaultIniValues02_Click;
            button_OpenPathInExplorer02.Click += button_OpenPathInExplorer02_Click;
            button_OpenConfigPath02.Click += button_OpenConfigPath02_Click;
            button_ModifiedIniValues03.Click += button_ModifiedIniValues03_Click;
            button_DefaultIniValues03.Click += button_DefaultIniValues03_Click;
            button_OpenPathInExplorer03.Click += button_OpenPathInExplorer03_Click;
            button_OpenConfigPath03.Click += button_OpenConfigPath03_Click;
            comboBox_OverrideDepthMultiplier.SelectionChanged += comboBox_OverrideDepthMultiplier_SelectionChanged;

            btn_FontColor.Click += btn_FontColor_Click;
            foreach (Button swatch in new[] { btn_ColorSwatch_01, btn_ColorSwatch_02, btn_ColorSwatch_03, btn_ColorSwatch_04, btn_ColorSwatch_05 })
                swatch.Click += btn_ColorSwatch_Click;
            comboBox_FontFamily.SelectionChanged += comboBox_FontFamily_SelectionChanged;
            comboBox_FontSize.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(comboBox_FontSize_TextChanged));
            btnAlignLeft.Click += btnAlignLeft_Click;
            btnAlignCenter.Click += btnAlignCenter_Click;
            btnAlignRight.Click += btnAlignRight_Click;
            comboBox_LineSpacing.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler(comboBox_LineSpacing_TextChanged));
            btn_Hyperlink.Click += btn_Hyperlink_Click;
            button_ApplyHyperlink.Click += button_ApplyHyperlink_Click;
            button_RemoveHyperlink.Click += button_RemoveHyperlink_Click;
            btn_HelixGoogleApi.Click += btn_HelixGoogleApi_Click;
            buttonCancelEditProfile.Click += buttonCancel_Click;
            buttonSaveProfileChanges.Click += buttonSaveProfileChanges_Click;

            button_UpdateMigoto.Click += button_UpdateMigoto_Click;
            foreach (Label iniPathLabel in new[] { label_IniPath01, label_IniPath02 })
            {
                iniPathLabel.MouseDown += label_IniPath_MouseDown;
                iniPathLabel.MouseEnter += label_IniPath_MouseEnter;
                iniPathLabel.MouseLeave += label_IniPath_MouseLeave;
            }
            button_CreateIni.Click += button_CreateIni_Click;
            button_IniReset.Click += button_IniReset_Click;
            button_DownloadIni.Click += button_DownloadIni_Click;
            comboBox_Hotkeys.SelectionChanged += comboBox_Hotkeys_SelectionChanged;
            button_DeleteHotkey.Click += button_DeleteHotkey_Click;
            // the key boxes show the key the PreviewKeyDown handler captures, not what is typed
            textBox_Key.IsReadOnly = true;
            textBox_Key.PreviewKeyDown += textBox_Key_PreviewKeyDown;
            textBox_Key.PreviewMouseDown += textBox_Key_PreviewMouseDown_1;
            comboBox_InputType.SelectionChanged += comboBox_InputType_SelectionChanged;
            comboBox_XboxButtons.SelectionChanged += comboBox_XboxButtons_SelectionChanged;
            comboBox_KeyType.SelectionChanged += comboBox_KeyType_SelectionChanged;
            button_NewHotkey.Click += button_NewHotkey_Click;
            button_NewPreset.Click += button_NewPreset_Click;
            button_NewHotkey_Copy.Click += button_NewHotkey_Click;
            button_close_Copy2.Click += button_close_Click;
            checkBox_EnableUpscaling.Click += checkBox_EnableUpscaling_Click;
            checkBox_UpscalingMode.Click += checkBox_EnableUpscaling_Click;
            checkBox_OverrideScreenWidth.Click += checkBox_OverrideScreenWidth_Click;
            checkBox_OverrideScreenHeight.Click += checkBox_OverrideScreenHeight_Click;
            checkBox_2DDHUDSettings.Click += checkBox_2DDHUDSettings_Click;
            button_ResetCmuSettings.Click += Button_ResetCmuSettings_Click;
            button_DeleteCmuHotkey.Click += Button_DeleteCmuHotkey_Click;
            textBox_CmuKey.GotFocus += TextBox_CmuKey_GotFocus;
            textBox_CmuKey.LostFocus += TextBox_CmuKey_LostFocus;
            textBox_CmuKey.PreviewKeyDown += TextBox_CmuKey_PreviewKeyDown;
            textBox_CmuKey.PreviewMouseDown += TextBox_Key1_PreviewMouseDown;
            button_NewHotkey1.Click += Button_NewHotkey1_Click;
            buttonCancelHotkeysTab.Click += buttonCancel_Click;
            buttonSaveFixConfig.Click += buttonSaveFixConfig_Click;

            tabControl_SubSettings.SelectionChanged += tabControl_SubSettings_SelectionChanged;
            checkBox_UseHwAcceleration.Click += checkBox_UseHwAcceleration_Click;
            checkBox_EnableSteamOverlay.Click += checkBox_EnableSteamOverlay_Click;
            button_ResetIcons.Click += button_ResetIcons_Click;
            button_ClearAllDownloadCache.Click += button_ClearAllDownloadCache_Click;
            button_DisableAllFixes.Click += button_DisableAllFixes_Click;
            button_EnableAllFixes.Click += button_EnableAllFixes_Click;
            button_GlobalUpdateMigoto.Click += button_GlobalUpdateMigoto_Click;
            checkBox_EnableCachedPaths.Click += checkBox_EnableCachedPaths_Click;
            textBox_searchDepth.LostFocus += textBox_searchDepth_LostFocus;
            textBox_searchDepth.TextChanged += textBox_searchDepth_TextChanged;
            ListBox_SearchPaths.SelectionChanged += ListBox_SearchPaths_SelectionChanged;
            button_DetectPaths.Click += button_DetectPaths_Click;
            button_AddSearchPath.Click += button_AddSearchPath_Click;
            button_EditSearchPath.Click += button_EditSearchPath_Click;
            button_RemoveSearchPath.Click += button_RemoveSearchPath_Click;
            button_SearchGames.Click += button_SearchGames_Click;
            checkBox_NeverInstallProfiles.Click += checkBox_NeverInstallProfiles_Click;
            checkBox_ProfileInstallByFixProfile.Click += checkBox_ProfileInstallByFixProfile_Click;
            checkBox_InstallProfilesSilently.Click += checkBox_InstallProfilesSilently_Click;
            button_StartProfileInspector.Click += button_StartProfileInspector_Click;
            button_StartRTSS.Click += button_StartRTSS_Click;
            checkBox_StartGamesByGameExe.Click += checkBox_StartGamesByGameExe_Click;
            checkBox_StartGamesBySteamAppId.Click += checkBox_StartGamesBySteamAppId_Click;
            checkBox_StartGamesByFixProfile.Click += checkBox_StartGamesByFixProfile_Click;
            checkBox_GlobalStereoRefreshRate.Click += checkBox_GlobalStereoRefreshRate_Click;
            checkBox_ProfileStereoRefreshRate.Click += checkBox_ProfileStereoRefreshRate_Click;
            checkBox_enableFixesByProcess.Click += checkBox_enableFixesByProcess_Click;
            ListBox_Processes.SelectionChanged += ListBox_Processes_SelectionChanged;
            textBox_selectedProcess.TextChanged += textBox_selectedProcess_TextChanged;
            button_RemoveProcess.Click += button_RemoveProcess_Click;
            button_EditProcess.Click += button_EditProcess_Click;
            button_AddProcess.Click += button_AddProcess_Click;

            var checkBox_EnableNvidia3DSetting = new CheckBox();
            checkBox_EnableNvidia3DSetting.Click += checkBox_EnableNvidia3D_Click;
            checkBox_ShowGlobalDriverHackToggle.Click += CheckBox_ApplyDriverHackVia3dmigoto_Click;
            checkBox_StereoWindowedModeEnabled.Click += checkBox_StereoWindowedModeEnabled_Click;
            checkBox_Nvidia3dDriverOverlay.Click += checkBox_Nvidia3dDriverOverlay_Click;
            Checkbox_EnableWmrFix.Click += Checkbox_EnableWmrFix_Click;
            button_InstallRecommendedGeforceDriver.Click += Button_InstallRecommendedGeforceDriver_Click;
            checkBox_MonitorTechnology2D.Click += checkBox_MonitorTechnology2D_Click;
            comboBox_MonitorTechnology2D.SelectionChanged += comboBox_MonitorTechnology2D_SelectionChanged;
            button_PickFileGlobal2dProfile.Click += button_PickFileGlobal2dProfile_Click;
            button_PickFileGlobal3dProfile.Click += button_PickFileGlobal3dProfile_Click;
            comboBox_StereoImageType.SelectionChanged += comboBox_StereoImageType_SelectionChanged;
            button_StereoImageFolder.Click += button_StereoImageFolder_Click;
            button_ResetNvidiaSettings.Click += button_ResetNvidiaSettings_Click;
            button_ApplyNvidiaSettings.Click += button_ApplyNvidiaSettings_Click;
            button_LoadSettingsProfile.Click += button_LoadSettingsProfile_Click;
            button_SaveSettingsProfile.Click += button_SaveSettingsProfile_Click;

            checkBox_LinkProfileToMonitor.Click += checkBox_LinkProfileToMonitor_Click;
            comboBox_MonitorName.DropDownClosed += comboBox_MonitorName_DropDownClosed;
            comboBox_MonitorName.KeyUp += combobox_KeyUp;
            checkBox_LinkProfileToProjector.Click += checkBox_LinkProfileToProjector_Click;
            comboBox_ProjectorName.DropDownClosed += comboBox_ProjectorName_DropDownClosed;
            comboBox_ProjectorName.KeyUp += combobox_KeyUp;
            checkBox_LinkProfileToTv.Click += checkBox_LinkProfileToTv_Click;
            comboBox_TvName.DropDownClosed += comboBox_TvName_DropDownClosed;
            comboBox_TvName.KeyUp += combobox_KeyUp;
            checkBox_DefaultProfileOnStartup.Click += checkBox_DefaultProfileOnStartup_Click;
            checkBox_ShowProfileSelectionOnStartup.Click += checkBox_ShowProfileSelectionOnStartup_Click;

            label_CopyrightNotice.MouseEnter += label_CopyrightNotice_MouseEnter;
            label_CopyrightNotice.MouseLeave += label_CopyrightNotice_MouseLeave;
            label_CopyrightNotice.MouseLeftButtonDown += label_CopyrightNotice_MouseLeftButtonDown;
            button_Donate.Click += button_Donate_Click;
            foreach (Label linkLabel in new[] { label_Shaderhackers, label_ChangeNotesProgram, label_ChangeNotesFixes })
            {
                linkLabel.MouseEnter += label_ChangeNotesProgram_MouseEnter;
                linkLabel.MouseLeave += label_ChangeNotesProgram_MouseLeave;
            }
            label_Shaderhackers.MouseLeftButtonDown += label_Shaderhackers_MouseLeftButtonDown;
            button_DonateShaderHackers.Click += button_DonateShaderHackers_Click;
            label_ChangeNotesProgram.MouseLeftButtonDown += label_ChangeNotesProgram_MouseLeftButtonDown;
            label_ChangeNotesFixes.MouseLeftButtonDown += label_ChangeNotesFixes_MouseLeftButtonDown;
            button_CheckUpdate.Click += button_CheckUpdate_Click;
            button_Help.Click += button_Help_Click;
            button_Report_Bugs.Click += button_Report_Bugs_Click;
            button_Faq.Click += Button_Faq_Click;
            button_GeforceThread.Click += button_GeforceThread_Click;
            button_HelixModBlog.Click += button_HelixModBlog_Click;
            button_GithubLangauges.Click += button_GithubLangauges_Click;
            button_UpdateSteamDb.Click += button_UpdateSteamDb_Click;
            button_CreateReleases.Click += button_CreateReleases_Click;
            button_ReferenceDb.Click += button_ReferenceDb_Click;

            comboBox_GameInstalledFilter.SelectionChanged += comboBox_Filter_SelectionChanged;
            comboBox_FixTypeFilter.SelectionChanged += comboBox_Filter_SelectionChanged;
            textBox_GameFilter.TextChanged += textBox_Search_TextChanged;
            ResetFilter.Click += ResetFilter_Click;
            ListBox_Games.MouseUp += ListBox_Games_MouseUp;
            ListBox_Games.SelectionChanged += ListBox_Games_SelectionChanged;
            button_RemoveProfile.Click += button_RemoveProfile_Click;
            button_EditProfile.Click += button_EditProfile_Click;
            button_NewProfile.Click += button_NewProfile_Click;
            button_RefreshGameList.Click += button_RefreshGameList_Click;
            TitleBar.MouseDown += TitleBar_MouseDown;
            TitleBar.MouseLeftButtonDown += TitleBar_MouseLeftButtonDown;
            button_CompactGui.Click += button_CompactGui_Click;
            button_MinimizeToTray.Click += button_MinimizeToTray_Click;
            button_minimize.Click += button_minimize_Click;
            button_windowed.Click += button_maximize_Click;
            button_maximize.Click += button_maximize_Click;
            button_close.Click += button_MinimizeToTray_Click;
            comboBox_Languages.SelectionChanged += comboBox_Languages_SelectionChanged;

            foreach (TextBox textBox in new[]
            {
                textBox_GameTitle, textBox_Geo11ConvergenceValue, textBox_WebLink, textBox_HelixPostUpdated,
                textBox_GameLauncherExe, textBox_SteamAppId, textBox_EpicAppId, textBox_ToolExe,
                textBox_ModifyExeSearchString, textBox_ModifyExeReplacementString, textBox_GameLauncherArguments,
                textBox_FallbackPath, textBox_Url2, textBox_IconPath, textBox_iconUrl, textBox_OriginalProfilePath,
                textBox_ModifiedProfilePath, textBox_CmFlag, textBox_RelativeGameIniPath, textBox_RelativeGameIniPath02,
                textBox_RelativeGameIniPath03, textBox_DepthMultiplierProfile, textBox_ProductPageUrl,
                textBox_HyperlinkText, textBox_HyperlinkUrl, textBox_Delay, textBox_Release_Delay, textBox_Transition,
                textBox_Release_Transition, textBox_CmuDelay, textBox_Cmu2DDConvergence, textBox_CmuDepthMultiplier,
                textBox_CmuConvergence, textBox_searchDepth, textBox_StereoSeparation, textBox_DepthMultiplier,
                textBox_Global2dProfilePath, textBox_Global3dProfilePath, textBox_SnapShotQuality,
                textBox_LaserSightTransparency, textBox_MonitorSize, textBox_ScreenSize, textBox_TvSize, textBox_VrSize,
                textBox_GameFilter
            })
                textBox.KeyDown += textBox_KeyDown;

            foreach (TextBox textBox in new[]
            {
                textBox_InstallDirName, textBox_RelativeInstallPath, textBox_Url, textBox_Url3,
                textBox_Alternative_Url, textBox_Alternative_Url2, textBox_Alternative_Url3,
                textBox_VrConvergenceValue, textBox_VrMaxConvergenceValue
            })
                textBox.KeyUp += textBox_KeyDown;

            foreach (TextBox textBox in new[] { textBox_StereoOverlayKey, textBox_ReloadIniKey, textBox_ForceFullscreenOnKeyPress, textBox_toggleFullScreen })
            {
                textBox.IsReadOnly = true;
                textBox.PreviewKeyDown += textBox_General_PreviewKeyDown;
                textBox.PreviewMouseDown += textBox_General_PreviewMouseDown;
            }

            foreach (TextBox textBox in new[]
            {
                textBox_StereoToggle, textBox_StereoSeparationAdjustLess, textBox_StereoSeparationAdjustMore,
                textBox_ToggleMemo, textBox_StereoConvergenceAdjustLess, textBox_StereoConvergenceAdjustMore,
                textBox_WriteConfig, textBox_CycleFrustumAdjust, textBox_StereoToggleMode, textBox_SaveStereoImage,
                textBox_ToggleLaserSight
            })
            {
                textBox.PreviewKeyDown += textBox_General_KeyCombination_PreviewKeyDown;
                textBox.PreviewKeyUp += textBox_General_KeyCombination_PreviewKeyUp;
            }

            foreach (Label label in new[]
            {
                label_Error_NvidiaProfileInspector, label_RivaTunerNotDetected, label_RivaTunerNotDetected_1,
                label_RivaTunerNotDetected_2, label_RivaTunerNotDetected_3, label_RivaTunerNotDetected_4,
                label_RivaTunerNotDetected_5, label_RivaTunerNotDetected_6, label_RivaTunerNotDetected_7
            })
                label.MouseDown += label_RivaTunerNotDetected_MouseDown;

            foreach (ComboBox comboBox in new[]
            {
                comboBox_OverrideScreenWidth, comboBox_OverrideScreenHeight, comboBox_OverrideRefreshRate,
                comboBox_StereoFlagsDX10, comboBox_2DDHUDSettings, comboBox_CmuStereoTexture, comboBox_Cmu2DDHUDSettings
            })
            {
                comboBox.IsEditable = true;
                comboBox.DropDownClosed += editableComobox_DropDownClosed;
            }

            foreach (ComboBox comboBox in new[]
            {
                comboBox_MonitorGameWidth2dFixProfile, comboBox_MonitorGameHeight2dFixProfile, comboBox_MonitorGameRefreshRate2dFixProfile,
                comboBox_MonitorGameWidth3dFixProfile, comboBox_MonitorGameHeight3dFixProfile, comboBox_MonitorGameRefreshRate3dFixProfile,
                comboBox_MonitorDesktopWidth2dFixProfile, comboBox_MonitorDesktopHeight2dFixProfile, comboBox_MonitorDesktopRefreshRate2dFixProfile,
                comboBox_MonitorDesktopWidth3dFixProfile, comboBox_MonitorDesktopHeight3dFixProfile, comboBox_MonitorDesktopRefreshRate3dFixProfile,
                comboBox_ProjectorGameWidth2dFixProfile, comboBox_ProjectorGameHeight2dFixProfile, comboBox_ProjectorGameRefreshRate2dFixProfile,
                comboBox_ProjectorGameWidth3dFixProfile, comboBox_ProjectorGameHeight3dFixProfile, comboBox_ProjectorGameRefreshRate3dFixProfile,
                comboBox_ProjectorDesktopWidth2dFixProfile, comboBox_ProjectorDesktopHeight2dFixProfile, comboBox_ProjectorDesktopRefreshRate2dFixProfile,
                comboBox_ProjectorDesktopWidth3dFixProfile, comboBox_ProjectorDesktopHeight3dFixProfile, comboBox_ProjectorDesktopRefreshRate3dFixProfile,
                comboBox_TvGameWidth2dFixProfile, comboBox_TvGameHeight2dFixProfile, comboBox_TvGameRefreshRate2dFixProfile,
                comboBox_TvGameWidth3dFixProfile, comboBox_TvGameHeight3dFixProfile, comboBox_TvGameRefreshRate3dFixProfile,
                comboBox_TvDesktopWidth2dFixProfile, comboBox_TvDesktopHeight2dFixProfile, comboBox_TvDesktopRefreshRate2dFixProfile,
                comboBox_TvDesktopWidth3dFixProfile, comboBox_TvDesktopHeight3dFixProfile, comboBox_TvDesktopRefreshRate3dFixProfile,
                comboBox_MonitorGameWidth2d, comboBox_MonitorGameHeight2d, comboBox_MonitorGameRefreshRate2d,
                comboBox_MonitorGameWidth3d, comboBox_MonitorGameHeight3d, comboBox_MonitorGameRefreshRate3d,
                comboBox_MonitorDesktopWidth2d, comboBox_MonitorDesktopHeight2d, comboBox_MonitorDesktopRefreshRate2d,
                comboBox_MonitorDesktopWidth3d, comboBox_MonitorDesktopHeight3d, comboBox_MonitorDesktopRefreshRate3d,
                comboBox_MonitorDesktopWidthClosing, comboBox_MonitorDesktopHeightClosing, comboBox_MonitorDesktopRefreshRateClosing,
                comboBox_ProjectorGameWidth2d, comboBox_ProjectorGameHeight2d, comboBox_ProjectorGameRefreshRate2d,
                comboBox_ProjectorGameWidth3d, comboBox_ProjectorGameHeight3d, comboBox_ProjectorGameRefreshRate3d,
                comboBox_ProjectorDesktopWidth2d, comboBox_ProjectorDesktopHeight2d, comboBox_ProjectorDesktopRefreshRate2d,
                comboBox_ProjectorDesktopWidth3d, comboBox_ProjectorDesktopHeight3d, comboBox_ProjectorDesktopRefreshRate3d,
                comboBox_ProjectorDesktopWidthClosing, comboBox_ProjectorDesktopHeightClosing, comboBox_ProjectorDesktopRefreshRateClosing,
                comboBox_TvGameWidth2d, comboBox_TvGameHeight2d, comboBox_TvGameRefreshRate2d,
                comboBox_TvGameWidth3d, comboBox_TvGameHeight3d, comboBox_TvGameRefreshRate3d,
                comboBox_TvDesktopWidth2d, comboBox_TvDesktopHeight2d, comboBox_TvDesktopRefreshRate2d,
                comboBox_TvDesktopWidth3d, comboBox_TvDesktopHeight3d, comboBox_TvDesktopRefreshRate3d,
                comboBox_TvDesktopWidthClosing, comboBox_TvDesktopHeightClosing, comboBox_TvDesktopRefreshRateClosing,
                comboBox_VrGameWidth, comboBox_VrGameHeight, comboBox_VrGameRefreshRate,
                comboBox_VrDesktopWidth, comboBox_VrDesktopHeight, comboBox_VrDesktopRefreshRate
            })
            {
                comboBox.IsEditable = true;
                comboBox.DropDownClosed += editableComobox_DropDownClosed;
                comboBox.KeyUp += combobox_refreshRate_KeyUp;
                comboBox.LostFocus += comboBox_MonitorRefreshRate2D_LostFocus;
            }

            foreach (ComboBox comboBox in new[]
            {
                comboBox_MonitorFramerateLimit2dFixProfile, comboBox_MonitorFramerateLimit3dFixProfile,
                comboBox_ProjectorFramerateLimit2dFixProfile, comboBox_ProjectorFramerateLimit3dFixProfile,
                comboBox_TvFramerateLimit2dFixProfile, comboBox_TvFramerateLimit3dFixProfile,
                comboBox_MonitorFramerateLimit2d, comboBox_MonitorFramerateLimit3d,
                comboBox_ProjectorFramerateLimit2d, comboBox_ProjectorFramerateLimit3d,
                comboBox_TvFramerateLimit2d, comboBox_TvFramerateLimit3d, comboBox_VrFramerateLimit
            })
            {
                comboBox.IsEditable = true;
                comboBox.DropDownClosed += editableComobox_DropDownClosed;
                comboBox.KeyUp += combobox_KeyUp;
                comboBox.LostFocus += framerateCombobox_lostFocus;
            }

            foreach (ComboBox comboBox in new[]
            {
                comboBox_MonitorScanlineIndex2dFixProfile, comboBox_MonitorScanlineIndex3dFixProfile,
                comboBox_ProjectorScanlineIndex2dFixProfile, comboBox_ProjectorScanlineIndex3dFixProfile,
                comboBox_TvScanlineIndex2dFixProfile, comboBox_TvScanlineIndex3dFixProfile,
                comboBox_MonitorScanlineIndex2d, comboBox_MonitorScanlineIndex3d,
                comboBox_ProjectorScanlineIndex2d, comboBox_ProjectorScanlineIndex3d,
                comboBox_TvScanlineIndex2d, comboBox_TvScanlineIndex3d
            })
            {
                comboBox.IsEditable = true;
                comboBox.DropDownClosed += editableComobox_DropDownClosed;
                comboBox.KeyUp += combobox_KeyUp;
                comboBox.LostFocus += scanlineCombobox_lostFocus;
            }
        }

        /// <summary>
        /// Stands in for the layout of the lost MainWindow.xaml, in its plainest form: the window's frame (title bar, left column,
        /// right column with the tabs, resize handles) by hand, and inside each tab the controls in the order they are declared above.
        /// There a Border, ScrollViewer, GroupBox, ToolBar or Popup (a section) stacks what follows; a panel followed by a plain control
        /// is a row of the plain controls that follow it; a panel followed by a container wraps the containers that follow it, until
        /// a panel of its own kind comes
        /// </summary>
        private void placeControls()
        {
            // Drops the system frame, so moving and resizing rely on TitleBar and the resize
            // strips. AllowsTransparency requires WindowStyle.None and cannot change once the
            // window is shown, so these two lines must stay together and run before showing.
            WindowStyle = WindowStyle.None;
            AllowsTransparency = true;
            // With a transparent background, what the root grid does not paint shows through, so
            // the rounded top corners of TitleBar reveal whatever is behind the window.
            Background = Brushes.Transparent;
            // Only fields declared on MainWindow itself. The order returned here drives both the
            // naming pass and, further down, which controls the tab layout reads and in what
            // sequence.
            FieldInfo[] fields = typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            foreach (FieldInfo field in fields)
            {
                // Gives every unnamed control its field name and keeps any name already set. The
                // image rule in the layout tests Name, so this pass must run before the layout; a
                // field still holding null fails the pattern and is skipped.
                if (field.GetValue(this) is FrameworkElement element && string.IsNullOrEmpty(element.Name))
                {
                    element.Name = field.Name;
                }
            }

            // the frame
            double handleSize = (double)FindResource("DoubleResizeHandleSize");
            // Each strip is aligned only across its edge, so the left and right strips stretch
            // vertically and the top and bottom strips stretch horizontally.
            ResizeHandlesLeft.HorizontalAlignment = HorizontalAlignment.Left;
            ResizeHandlesRight.HorizontalAlignment = HorizontalAlignment.Right;
            ResizeHandleTop.VerticalAlignment = VerticalAlignment.Top;
            ResizeHandleBottom.VerticalAlignment = VerticalAlignment.Bottom;
            // handleSize comes from the DoubleResizeHandleSize resource. It must exist and hold a
            // double: FindResource throws when the key is missing, and the unboxing cast throws
            // for any other type. This one value sets the thickness of all four strips.
            ResizeHandlesLeft.Width = ResizeHandlesRight.Width = ResizeHandleTop.Height = ResizeHandleBottom.Height = handleSize;
            foreach (Rectangle handle in new[] { left, topLeft, bottomLeft, right, topRight, bottomRight, top, bottom })
            {
                // A transparent fill, unlike no fill, makes a rectangle hit-testable, so
                // MouseEnter and PreviewMouseDown reach it while it stays invisible.
                handle.Fill = Brushes.Transparent;
            }
            // Corner rectangles pin to the ends of their side strip, and with the strip's
            // thickness as their height they form square corner hot spots.
            topLeft.VerticalAlignment = topRight.VerticalAlignment = VerticalAlignment.Top;
            bottomLeft.VerticalAlignment = bottomRight.VerticalAlignment = VerticalAlignment.Bottom;
            topLeft.Height = topRight.Height = bottomLeft.Height = bottomRight.Height = handleSize;
            // The top and bottom strips hold one rectangle each, which stretches across the whole
            // width.
            ResizeHandleTop.Children.Add(top);
            ResizeHandleBottom.Children.Add(bottom);
            // Order matters: the corner rectangles come after the stretched side rectangle in the
            // same cell, so they are drawn over it and receive the mouse at the ends.
            foreach (Rectangle handle in new[] { left, topLeft, bottomLeft })
                ResizeHandlesLeft.Children.Add(handle);
            foreach (Rectangle handle in new[] { right, topRight, bottomRight })
                ResizeHandlesRight.Children.Add(handle);

            // The window has no system caption, so ProgramLabel shows the Title text inside the
            // custom title bar.
            Title = "3D Fix Manager";
            ProgramLabel.Content = Title;
            // Only the top corners are rounded, since the title bar sits above Content.
            TitleBar.Background = SystemColors.ActiveCaptionBrush;
            TitleBar.CornerRadius = new CornerRadius(5, 5, 0, 0);
            Buttons.Orientation = Orientation.Horizontal;
            // asRow does nothing for a StackPanel; the horizontal Orientation is what lines up the
            // buttons and the three combo boxes.
            addChildren(Buttons, true, button_CompactGui, button_MinimizeToTray, button_minimize, button_windowed, button_maximize, button_close, comboBox_DisplayProfiles, comboBox_GuiMode, comboBox_Languages);
            // Docked right before it is added, and then added with asRow true so addChildren keeps
            // that dock. ProgramLabel, the last child, fills the rest of the title bar.
            DockPanel.SetDock(Buttons, Dock.Right);
            TitleBar.Child = addChildren(new DockPanel(), true, Buttons, ProgramLabel);

            // As rows, these grids get one star column per child: the two filters split their
            // width in half, and each of the four profile buttons gets a quarter.
            addChildren(Grid_Filters, true, comboBox_GameInstalledFilter, comboBox_FixTypeFilter);
            addChildren(Grid_SearchboxFilter, true, textBox_GameFilter, ResetFilter);
            addChildren(Grid_Fix_Profile_Management, true, button_RemoveProfile, button_EditProfile, button_NewProfile, button_RefreshGameList);
            // Added as a stack, Grid_ProfileManagement gets a single star row for its one child.
            addChildren(Grid_ProfileManagement, false, Grid_Fix_Profile_Management);
            addChildren(StackPanel_ListedGames, false, Label_CountFilteredGames);
            // Both are docked at the bottom before being added. The one added first,
            // Grid_ProfileManagement, takes the very bottom, and the games count sits above it.
            DockPanel.SetDock(Grid_ProfileManagement, Dock.Bottom);
            DockPanel.SetDock(StackPanel_ListedGames, Dock.Bottom);
            // The filters go in with asRow false, which turns their default Dock.Left into
            // Dock.Top, so they stack at the top of the left column.
            Left_Column.Child = addChildren(new DockPanel(), false, Grid_Filters, Grid_SearchboxFilter);
            // asRow true keeps the two Bottom docks unchanged, and ListBox_Games, the last child,
            // fills the space between the filters and the bottom bars.
            addChildren((DockPanel)Left_Column.Child, true, Grid_ProfileManagement, StackPanel_ListedGames, ListBox_Games);
            // The selection follows the current item of the list's collection view, and each game
            // is shown by its GameTitle property.
            ListBox_Games.IsSynchronizedWithCurrentItem = true;
            ListBox_Games.DisplayMemberPath = "GameTitle";

            // Each toggle sits beside its image; the two pairs then go side by side in one more
            // horizontal StackPanel. With asRow false, that row and NoGamesFound dock at the top
            // of the right column, and tabControl, the last child, fills the rest.
            StackPanel_Enable3D.Orientation = StackPanel_EnableGeforceDllHack.Orientation = Orientation.Horizontal;
            addChildren(StackPanel_Enable3D, false, image3D, toggleButton_EnableNvidia3D);
            addChildren(StackPanel_EnableGeforceDllHack, false, image3D_Copy, toggleButton_EnableGeforceDllHack);
            Right_Column.Child = addChildren(new DockPanel(), false, addChildren(new StackPanel { Orientation = Orientation.Horizontal }, false, StackPanel_Enable3D, StackPanel_EnableGeforceDllHack), NoGamesFound, tabControl);

            Column_Left_Side.Width = new GridLength(250);
            // With HorizontalAlignment Stretch the splitter fills its column's height, giving a 5
            // pixel bar between the two columns.
            gridSplitter.Width = 5;
            gridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
            var columns = new Grid();
            // Content gets an opaque brush, so everything inside the transparent window except the
            // rounded title bar corners is painted.
            Content.Background = SystemColors.WindowBrush;
            // Added as a row, the columns grid gets three star columns, for the left column, the
            // splitter and the right column.
            Content.Child = addChildren(columns, true, Left_Column, gridSplitter, Right_Column);
            // Replacing column 0 must come after addChildren has created it, or the index is out
            // of range. The left column is then fixed at 250 pixels and the Auto middle column
            // shrinks to the splitter's 5, so with 1000 pixels of content the right column gets
            // 745.
            columns.ColumnDefinitions[0] = Column_Left_Side;
            columns.ColumnDefinitions[1].Width = GridLength.Auto;

            // Row 0 is sized to TitleBar and row 1, a star row, gives Content the rest of the
            // height.
            var root = new Grid();
            root.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            root.RowDefinitions.Add(new RowDefinition());
            Grid.SetRow(Content, 1);
            root.Children.Add(TitleBar);
            root.Children.Add(Content);
            // The strips span both rows, so the edges work beside the title bar too. Being added
            // after TitleBar and Content, they lie on top of both, and the side strips, added
            // last, cover the top and bottom strips at the corners.
            foreach (Grid handles in new[] { ResizeHandleTop, ResizeHandleBottom, ResizeHandlesLeft, ResizeHandlesRight })
            {
                Grid.SetRowSpan(handles, 2);
                root.Children.Add(handles);
            }
            // base is required because the Content field hides the property; Content = root would
            // not even compile, since the field is a Border.
            base.Content = root;

            // the tabs
            int first = Array.FindIndex(fields, field => field.Name == nameof(TabInstallation));
            // FindIndex gives -1 for a name it cannot find, which would shift the range, so both
            // marker fields must stay declared.
            int last = Array.FindIndex(fields, field => field.Name == nameof(NoGamesFound));
            // Skip and Take read from TabInstallation up to, but not including, NoGamesFound: with
            // first at 3 and last at 7 the list holds fields 3, 4, 5 and 6. Every field in that
            // range must hold a FrameworkElement, or the cast throws.
            List<FrameworkElement> controls = fields.Skip(first).Take(last - first).Select(field => (FrameworkElement)field.GetValue(this)).ToList();
            // These containers are treated as plain controls, so the layout never puts the
            // controls declared after them inside them; they stay empty here.
            var filledByCode = new HashSet<FrameworkElement> { ImportantGameInfo, BlogTextSeparator, StackPanel_DefinedConstants, WrapPanel_Presets };
            // Handled apart below: each one ends every open container and docks at the bottom of
            // its tab.
            var bottomBars = new HashSet<FrameworkElement> { CancelSaveGrid, Border_SaveHotkeyChanges };
            // Popups and the toolbar are never closed by the usual rules, so each one names the
            // control after which it closes. That owner must still be open when the control is
            // placed, since a FindIndex of -1 makes RemoveRange throw.
            var closedBy = new Dictionary<FrameworkElement, FrameworkElement>
            {
                [gameIcon_Popup] = Popup_GameIcon, [btn_ColorSwatch_05] = Popup_ColorPicker,
                [button_RemoveHyperlink] = Popup_Hyperlink, [btn_HelixGoogleApi] = toolBar
            };
            // TabItem is also a HeaderedContentControl but is excluded. When the control before a
            // tab looks ahead, the tab counts as a plain control, and tabs get their own branch in
            // the loop.
            Func<int, bool> isSection = i => controls[i] is Border || controls[i] is ScrollViewer || controls[i] is HeaderedContentControl && !(controls[i] is TabItem) || controls[i] is ToolBar || controls[i] is Popup;
            // The bound check lets the look-ahead from the last control answer false instead of
            // running off the list. filledByCode entries are never containers.
            Func<int, bool> isContainer = i => i < controls.Count && !filledByCode.Contains(controls[i]) && (isSection(i) || controls[i] is Panel);
            // Four kinds. L is a plain control and S a section. W is a panel followed by another
            // container, which wraps the containers after it, and R is a panel followed by a plain
            // control, which lays out a row. For example, a StackPanel before a GroupBox is W, and
            // a Grid before a Label is R.
            Func<int, char> kindOf = i => !isContainer(i) ? 'L' : isSection(i) ? 'S' : isContainer(i + 1) ? 'W' : 'R';
            // Own type, next control's type and next control's kind, for example Grid>Border>S for
            // a Grid followed by a Border. It is only called for W, where the next control is a
            // container and so exists. Two W panels with equal signatures are taken as siblings.
            Func<int, string> signatureOf = i => controls[i].GetType().Name + ">" + controls[i + 1].GetType().Name + ">" + kindOf(i + 1);

            // The stack of open containers. owner is the control, target is where its children go
            // (the control itself, or the DockPanel made for a section), kind is its kind and
            // signature is set for W. Each new control is added to the target of the last entry.
            var open = new List<(FrameworkElement owner, FrameworkElement target, char kind, string signature)>();
            // Sections that have received a plain control or a row. A later section or W panel
            // closes them first, so it becomes their sibling rather than their child. The toolbar
            // and popups are never entered here.
            var complete = new HashSet<FrameworkElement>();
            for (int i = 0; i < controls.Count; i++)
            {
                FrameworkElement control = controls[i];
                // The three settings sub tabs go into tabControl_SubSettings and every other tab
                // into tabControl.
                if (control is TabItem tab)
                {
                    (new[] { TabGeneralAppSettings, TabNvidia3DSettings, TabDisplayProfiles }.Contains(tab) ? tabControl_SubSettings : tabControl).Items.Add(tab);
                    // Each tab's content is a fresh DockPanel at the bottom of the stack. Clearing
                    // drops whatever was still open in the previous tab, including an unclosed
                    // popup or row.
                    var tabRoot = new DockPanel();
                    tab.Content = tabRoot;
                    open.Clear();
                    // Kind 'S' makes the root stack its children from the top. The removal loops
                    // stop at a count of 1, so this entry is never popped even when the tab is
                    // marked complete.
                    open.Add((tab, tabRoot, 'S', ""));
                    continue;
                }
                // Runs before kindOf, so the image never enters the stack. i - 1 is always valid
                // here, because the first control, TabInstallation, is taken by the tab branch.
                // The test is case-sensitive, so gameIcon, fixState_Icon and AboutLogoHelixVision
                // are placed as controls of their own.
                if (control is Image && control.Name.StartsWith("image") && controls[i - 1] is ButtonBase button)
                {
                    button.Content = control;
                    continue;
                }

                // Only a W needs a signature; other kinds get an empty one, which no W entry has.
                char kind = kindOf(i);
                string signature = kind == 'W' ? signatureOf(i) : "";
                // Any new container ends a row first: trailing R entries are popped, down to but
                // never past the tab root. A popup is exempt and lands inside the row, as
                // Popup_ColorPicker does in Grid_FontColor beside btn_FontColor.
                if (kind != 'L' && !(control is Popup))
                {
                    while (open.Count > 1 && open.Last().kind == 'R')
                        open.RemoveAt(open.Count - 1);
                }
                // W panels, and sections other than a toolbar or popup, then close the complete
                // sections on top. The loop stops at the first entry not in complete, such as a W
                // panel, which keeps wrapping panels open across their sections.
                if (kind == 'W' || kind == 'S' && !(control is ToolBar || control is Popup))
                {
                    while (open.Count > 1 && complete.Contains(open.Last().owner))
                        open.RemoveAt(open.Count - 1);
                }
                // With open holding the tab root, Grid_Hotkeys, ScrollViewer_HotkeysTab,
                // HotKeyStack and Grid_Ini, Grid_Hotkey matches Grid_Ini's Grid>Border>S at index
                // 4. RemoveRange(4, 1) then leaves HotKeyStack on top, so Grid_Hotkey goes beside
                // Grid_Ini. Index 0, the root, is never a W.
                int sameKind = open.FindLastIndex(entry => entry.kind == 'W' && entry.signature == signature);
                if (kind == 'W' && sameKind > 0)
                {
                    open.RemoveRange(sameKind, open.Count - sameKind);
                }

                // The RemoveRange leaves only the tab root, which is the DockPanel cast here.
                // Inserting at index 0 docks the bar before the tab's other children, so it claims
                // the bottom strip while the last child still fills the rest.
                if (bottomBars.Contains(control))
                {
                    open.RemoveRange(1, open.Count - 1);
                    DockPanel.SetDock(control, Dock.Bottom);
                    ((Panel)open[0].target).Children.Insert(0, control);
                }
                else
                {
                    // Into a row the control becomes a new star column; into a section's DockPanel
                    // or a stacking grid it stacks from the top; a toolbar takes it into Items.
                    addChildren(open.Last().target, open.Last().kind == 'R', control);
                    // A plain control or a row makes the section it lands in complete; a toolbar
                    // or popup is left out, because the closedBy table ends those. The entry read
                    // is still the parent, as the control itself is pushed only below.
                    if (kind != 'W' && kind != 'S' && open.Last().kind == 'S' && !(open.Last().owner is ToolBar || open.Last().owner is Popup))
                        complete.Add(open.Last().owner);
                }

                // Every container opens for the controls after it; a row or wrapping panel
                // receives its children directly.
                if (kind != 'L')
                {
                    FrameworkElement target = control;
                    // Other sections get a new DockPanel: a Border or Popup takes it as Child, and
                    // a ScrollViewer or GroupBox as Content. The toolbar keeps itself as target,
                    // because it is an ItemsControl.
                    if (kind == 'S' && !(control is ToolBar))
                    {
                        target = new DockPanel();
                        if (control is Border border)
                            border.Child = target;
                        else if (control is Popup popup)
                            popup.Child = target;
                        else
                            ((ContentControl)control).Content = target;
                    }
                    open.Add((control, target, kind, signature));
                }
                // The closed owner and everything opened after it are removed, returning to the
                // container the popup or toolbar was added to; after btn_ColorSwatch_05 that is
                // Grid_FontColor.
                if (closedBy.TryGetValue(control, out FrameworkElement closed))
                {
                    open.RemoveRange(open.FindIndex(entry => entry.owner == closed), open.Count - open.FindIndex(entry => entry.owner == closed));
                }
            }

            // captions where the code sets none
            foreach (FieldInfo field in fields)
            {
                // Tooltip labels get "?". Other names lose everything up to the first underscore
                // and gain a space wherever a lowercase letter or digit meets a capital, and in
                // place of each further underscore. label_3D_Fix_Manager gives "3 D Fix Manager"
                // and label7_Copy1 gives "Copy1". With no underscore, IndexOf's -1 plus one keeps
                // the whole name, so ResetFilter gives "Reset Filter".
                object element = field.GetValue(this);
                string caption = field.Name.StartsWith("tooltip") ? "?" : Regex.Replace(field.Name.Substring(field.Name.IndexOf('_') + 1), "(?<=[a-z0-9])(?=[A-Z])|_", " ");
                // Only Labels and ButtonBase controls, which include check boxes and toggle
                // buttons, that still have no Content, so a button given an image keeps it.
                // GroupBoxes and TabItems take the caption as Header when they have none.
                if ((element is Label || element is ButtonBase) && ((ContentControl)element).Content == null)
                    ((ContentControl)element).Content = caption;
                else if (element is HeaderedContentControl headered && headered.Header == null)
                    headered.Header = caption;
            }

            // These fills run inside InitializeComponent, before the SelectionChanged handlers are
            // attached, so the items and selections they set raise no handler from this class.
            fillComboBoxLanguageDependent(comboBox_GameInstalledFilter, new List<string> { "AllGames", "InstalledGames" }, 1);
            comboBox_Languages.Items.Add(new ComboBoxItem { Content = "en" });
            // "en" is the only item, so index 0 is the only valid selection.
            comboBox_Languages.SelectedIndex = 0;
            fillComboBoxSimple(comboBox_ModeSelection, new List<string> { "3D Vision", "VR" }, 0);
            fillComboBoxSimple(comboBox_StereoCrosshair, new List<string> { "1", "2", "3", "4" }, 0);
            fillComboBoxSimple(comboBox_GuiMode, new List<string> { "Normal", "Compact" }, 0);
            // Made editable so each has an inner text box whose TextChanged bubbles to the
            // handlers attached with AddHandler. bindControl never touches these two.
            comboBox_FontSize.IsEditable = comboBox_LineSpacing.IsEditable = true;
        }

        /// <summary>
        /// The bindings of the lost MainWindow.xaml, once the combo boxes have their items: the stereo settings bound to their
        /// DataContext's KeyValue, and each settings control bound to the Settings property its name ends with
        /// </summary>
        private void bindSettings()
        {
            // the ranges of the values the sliders stand for: percent, milliseconds, inches, and the CMU ini's (-1 leaves the value as it is)
            foreach (Slider percentSlider in new[] { slider_StereoSeparation, slider_SnapShotQuality, slider_LaserSightTransparency })
            {
                // Value is held between Minimum and Maximum, so a setting of 150 shows as 100.
                // With TickFrequency left at its default of 1, snapping makes dragging land on
                // whole numbers.
                percentSlider.Maximum = 100;
                percentSlider.IsSnapToTickEnabled = true;
            }
            foreach (Slider millisecondsSlider in new[] { slider_Delay, slider_Release_Delay, slider_Transition, slider_Release_Transition })
            {
                // 0 to 10000 with the default Minimum of 0, again in whole steps.
                millisecondsSlider.Maximum = 10000;
                millisecondsSlider.IsSnapToTickEnabled = true;
            }
            foreach (Slider inchesSlider in new[] { slider_MonitorSize, slider_ScreenSize, slider_TvSize, slider_VrSize })
            {
                // 0 to 300, whole steps only.
                inchesSlider.Maximum = 300;
                inchesSlider.IsSnapToTickEnabled = true;
            }
            // Sliders not set up in this method, such as slider_DepthMultiplier and
            // slider_DepthMultiplierProfile, keep the default range of 0 to 10.
            slider_CmuDelay.Maximum = 120;
            slider_CmuDepthMultiplier.Maximum = slider_CmuConvergence.Maximum = slider_Cmu2DDConvergence.Maximum = 100;
            // slider_Cmu2DDConvergence keeps its Minimum of 0, so only the depth multiplier and
            // convergence sliders can hold -1.
            slider_CmuDepthMultiplier.Minimum = slider_CmuConvergence.Minimum = -1;

            // the text boxes beside the sliders show and set the slider's value, as the preset boxes do
            var sliderTextBoxes = new Dictionary<TextBox, Slider>
            {
                { textBox_Delay, slider_Delay },
                { textBox_Release_Delay, slider_Release_Delay },
                { textBox_Transition, slider_Transition },
                { textBox_Release_Transition, slider_Release_Transition },
                { textBox_StereoSeparation, slider_StereoSeparation },
                { textBox_SnapShotQuality, slider_SnapShotQuality },
                { textBox_LaserSightTransparency, slider_LaserSightTransparency },
                { textBox_DepthMultiplierProfile, slider_DepthMultiplierProfile }
            };
            // TextBox.Text binds two-way by default and writes back when the box loses focus, so
            // typing a number and leaving the box moves the slider, and dragging the slider
            // rewrites the text. Text that will not convert to a number leaves the slider
            // unchanged. A later SetBinding on the same Text property would replace this link.
            foreach (var sliderTextBox in sliderTextBoxes)
                sliderTextBox.Key.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = sliderTextBox.Value });

            // No Source is given, so KeyValue is resolved against the DataContext each control
            // inherits, and these controls follow whatever object is set there.
            comboBox_StereoImageType.SetBinding(Selector.SelectedIndexProperty, "KeyValue");
            comboBox_StereoCrosshair.SetBinding(Selector.SelectedIndexProperty, "KeyValue");
            // The refresh rate binds Text rather than SelectedIndex, so KeyValue is matched
            // against the text of the items.
            comboBox_StereoRefreshRate.SetBinding(ComboBox.TextProperty, "KeyValue");
            foreach (CheckBox checkBox in new[] { checkBox_LaserSightEnabled, checkBox_StereoAdvancedHKConfig, checkBox_StereoEnabledOnGameLaunch, checkBox_StereoWindowedModeEnabled })
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, "KeyValue");
            // These sliders were also linked to their text boxes above, so text box, slider and
            // KeyValue follow each other.
            slider_StereoSeparation.SetBinding(RangeBase.ValueProperty, "KeyValue");
            slider_SnapShotQuality.SetBinding(RangeBase.ValueProperty, "KeyValue");
            // Only the transparency value passes through a converter on its way between KeyValue
            // and the slider.
            slider_LaserSightTransparency.SetBinding(RangeBase.ValueProperty, new Binding("KeyValue") { Converter = new LaserSightTransparancyConverter() });
            foreach (TextBox textBox in new[]
            {
                textBox_CycleFrustumAdjust, textBox_SaveStereoImage, textBox_StereoConvergenceAdjustLess, textBox_StereoConvergenceAdjustMore,
                textBox_StereoSeparationAdjustLess, textBox_StereoSeparationAdjustMore, textBox_StereoToggle, textBox_StereoToggleMode,
                textBox_ToggleLaserSight, textBox_ToggleMemo, textBox_WriteConfig
            })
            {
                // the key is captured by the KeyDown handler, not typed
                textBox.IsReadOnly = true;
                // Tag carries KeyValue as it is and Text carries its StereoHotkeyConverter form.
                // Both write back two-way, so setting either one updates KeyValue.
                textBox.SetBinding(FrameworkElement.TagProperty, new Binding("KeyValue") { Mode = BindingMode.TwoWay });
                textBox.SetBinding(TextBox.TextProperty, new Binding("KeyValue") { Mode = BindingMode.TwoWay, Converter = new StereoHotkeyConverter() });
            }

            // settings controls whose names don't end in their setting's name
            var settingNames = new Dictionary<string, string>
            {
                { nameof(checkBox_InstallProfilesSilently), nameof(Settings.SilentProfileInstall) },
                { nameof(checkBox_EnableSearchPaths), nameof(Settings.SearchPathsEnabled) },
                { nameof(checkBox_Install3dFixesFromCache), nameof(Settings.ReinstallFixFromCache) },
                { nameof(checkBox_AutoUpdates), nameof(Settings.AutoUpdate) },
                { nameof(checkBox_ShowCmuWarning1), nameof(Settings.ShowImportantFixInfo) },
                { nameof(checkBox_Global2dProfile), nameof(Settings.InstallGlobal2dProfile) },
                { nameof(checkBox_Global3dProfile), nameof(Settings.InstallGlobal3dProfile) },
                { nameof(checkBox_Disable3dOnClosing), nameof(Settings.Disable3dModeOnClosing) },
                { nameof(checkBox_Disable3dOnGameClosing), nameof(Settings.Disable3dModeOnGameClosing) },
                { nameof(checkBox_MonitorSize), nameof(Settings.MonitorSizeOverrideEnabled) },
                { nameof(checkBox_ScreenSize), nameof(Settings.ScreenSizeOverrideEnabled) },
                { nameof(checkBox_TvSize), nameof(Settings.TvSizeOverrideEnabled) },
                { nameof(checkBox_VrSize), nameof(Settings.VrScreenSizeOverrideEnabled) },
                { nameof(slider_VrSize), nameof(Settings.VrScreenSize) },
                { nameof(textBox_VrSize), nameof(Settings.VrScreenSize) },
                { nameof(comboBox_DisplayProfiles), nameof(Settings.ActiveDisplayProfile) },
                { nameof(checkBox_ShowGlobalDriverHackToggle), nameof(Settings.UseGlobalDriverHack) }
            };
            // Walks every field, not only the settings controls. The part after the first
            // underscore, or the whole name when there is none, is the setting name unless
            // settingNames gives one. Labels, grids and other types find no case in bindControl
            // and stay unbound even when a setting of that name exists.
            foreach (FieldInfo field in typeof(MainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                string name = field.Name.Substring(field.Name.IndexOf('_') + 1);
                if (settingNames.ContainsKey(field.Name))
                    name = settingNames[field.Name];
                object control = field.GetValue(this);
                // getSetting ignores case. A CheckBox binds only to bool, so if its plain name
                // finds a setting of another type, the search moves on to the Enabled forms.
                PropertyInfo setting = getSetting(name);
                // checkBox_X switches the setting XEnabled, checkBox_X2D DrsX2Denabled and comboBox_X2D chooses DrsX2D
                if (control is CheckBox && (setting == null || setting.PropertyType != typeof(bool)))
                    setting = getSetting(name + "Enabled") ?? getSetting("Drs" + name + "enabled");
                else if (setting == null)
                    setting = getSetting("Drs" + name);
                // A control with no matching setting under any of the tried names stays unbound.
                if (setting == null)
                    continue;
                // Two-way against Settings.Default, so a change in the control writes to the
                // shared settings instance; setting.Name carries the property's real casing into
                // the path.
                bindControl(control, setting.PropertyType, new Binding(setting.Name) { Source = Settings.Default, Mode = BindingMode.TwoWay });
            }

            // Each Xbox button item is shown by its Name property.
            comboBox_XboxButtons.DisplayMemberPath = "Name";

            // Hotkeys tab, CMU: the hotkey the combo shows (the current one of cmu.HotkeysView), and the general section (the panel's DataContext)
            comboBox_CmuHotkeys.DisplayMemberPath = "FriendlyKeyName";
            // Keeps the combo's selection and the current item of its collection view in step.
            comboBox_CmuHotkeys.IsSynchronizedWithCurrentItem = true;
            textBox_CmuKey.IsReadOnly = true;
            var cmuHotkeyMembers = new Dictionary<object, string>
            {
                { textBox_CmuKey, nameof(CmuHotkey.VirtualKey) },
                { comboBox_CmuKeyTypes, nameof(CmuHotkey.Type) },
                { textBox_CmuKeyInfo, nameof(CmuHotkey.KeyInfo) },
                { slider_CmuDepthMultiplier, nameof(CmuHotkey.SeparationFactor) },
                { textBox_CmuDepthMultiplier, nameof(CmuHotkey.SeparationFactor) },
                { slider_CmuConvergence, nameof(CmuHotkey.ConvergenceValue) },
                { textBox_CmuConvergence, nameof(CmuHotkey.ConvergenceValue) }
            };
            // The path runs through the combo's SelectedItem, so selecting another hotkey moves
            // all seven controls to it. PropertyChanged writes each edit into the hotkey at once,
            // even per keystroke in the text boxes. Each member must be a public property, or
            // GetProperty returns null and PropertyType throws.
            foreach (var member in cmuHotkeyMembers)
                bindControl(member.Key, typeof(CmuHotkey).GetProperty(member.Value).PropertyType,
                    new Binding("SelectedItem." + member.Value) { Source = comboBox_CmuHotkeys, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            var cmuGeneralMembers = new Dictionary<object, string>
            {
                { textBox_CmuKeyInfo1, nameof(GeneralSection.GameExecutable) },
                { checkBox_CmuAutoUpdate, nameof(GeneralSection.AutoStart) },
                { slider_CmuDelay, nameof(GeneralSection.AutoStartDelay) },
                { textBox_CmuDelay, nameof(GeneralSection.AutoStartDelay) },
                { checkBox_CmuUpdateDriver, nameof(GeneralSection._2DDEnableUpdates) },
                { comboBox_CmuStereoTexture, nameof(GeneralSection.StereoTexture) },
                { comboBox_Cmu2DDHUDSettings, nameof(GeneralSection._2DDHUDSettings) },
                { slider_Cmu2DDConvergence, nameof(GeneralSection._2DDConvergence) },
                { textBox_Cmu2DDConvergence, nameof(GeneralSection._2DDConvergence) },
                { textBox_Cmu2DDNotes, nameof(GeneralSection._2DD_Notes) }
            };
            // The path goes through the panel's DataContext, so setting a new general section
            // there rebinds all ten controls. No trigger is given, so the text boxes write back
            // only when they lose focus, unlike the hotkey controls above.
            foreach (var member in cmuGeneralMembers)
                bindControl(member.Key, typeof(GeneralSection).GetProperty(member.Value).PropertyType,
                    new Binding("DataContext." + member.Value) { Source = WrapPanel_CmuGeneralSettings, Mode = BindingMode.TwoWay });
        }

        /// <summary>
        /// Looks up a public instance property of Settings whatever the case of the name. It
        /// returns null when there is none, and throws AmbiguousMatchException if two properties
        /// differ only in case.
        /// </summary>
        private static PropertyInfo getSetting(string name)
        {
            return typeof(Settings).GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase);
        }

        /// <summary>
        /// Binds the value a control shows to a property: check box, slider, text box, combo box by index (int, bool) or by text
        /// </summary>
        private static void bindControl(object control, Type propertyType, Binding binding)
        {
            // Checked in order. A CheckBox binds only to bool; with any other type it matches none
            // of the later cases and stays unbound.
            if (control is CheckBox checkBox && propertyType == typeof(bool))
                checkBox.SetBinding(ToggleButton.IsCheckedProperty, binding);
            else if (control is Slider slider)
                slider.SetBinding(RangeBase.ValueProperty, binding);
            else if (control is TextBox textBox)
                textBox.SetBinding(TextBox.TextProperty, binding);
            else if (control is ComboBox comboBox && (propertyType == typeof(int) || propertyType == typeof(bool)))
            {
                // An int setting selects by position, so 2 selects the third item; a bool goes
                // through BoolConverter. The converter is set before SetBinding, because a Binding
                // cannot be changed once it is in use.
                binding.Converter = propertyType == typeof(bool) ? new BoolConverter() : null;
                comboBox.SetBinding(Selector.SelectedIndexProperty, binding);
            }
            else if (control is ComboBox editableComboBox)
            {
                // Any other type, such as a string, binds the combo's text. Being editable, the
                // combo can show and accept a value missing from its items, such as 144 when no
                // item reads 144.
                editableComboBox.IsEditable = true;
                editableComboBox.SetBinding(ComboBox.TextProperty, binding);
            }
        }

        /// <summary>
        /// Adds the children in order and returns the container so calls can nest. An ItemsControl
        /// takes them as items; a Grid gets one more column or row per child after any it already
        /// has; a DockPanel not used as a row stacks them from the top. Any other container must be
        /// a Panel, or the cast at the end throws.
        /// </summary>
        private static FrameworkElement addChildren(FrameworkElement container, bool asRow, params UIElement[] children)
        {
            foreach (UIElement child in children)
            {
                if (container is ItemsControl items)
                {
                    // Items skip the Panel handling below, which is what lets the toolbar and the
                    // tab controls take children here.
                    items.Items.Add(child);
                    continue;
                }
                if (container is Grid grid && asRow)
                {
                    // A new ColumnDefinition is one star wide, so the columns share the width
                    // equally: four children get a quarter each.
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    Grid.SetColumn(child, grid.ColumnDefinitions.Count - 1);
                }
                else if (container is Grid rows)
                {
                    // Rows are likewise one star high each, so a stacking grid divides its height
                    // equally among its children.
                    rows.RowDefinitions.Add(new RowDefinition());
                    Grid.SetRow(child, rows.RowDefinitions.Count - 1);
                }
                else if (container is DockPanel && !asRow && DockPanel.GetDock(child) == Dock.Left)
                {
                    // Only Dock.Left, the default, is changed, so an explicit Right, Top or Bottom
                    // dock survives; the new dock stays on the child.
                    DockPanel.SetDock(child, Dock.Top);
                }
                ((Panel)container).Children.Add(child);
            }
            // Returning the container lets a call be passed straight into another call or assigned
            // as a Child.
            return container;
        }
    }
}
