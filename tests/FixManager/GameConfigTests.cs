/*
 * Checks how `VisionHelper` reads and rewrites game config settings. It covers telling the config
 * type from a path, resolving path placeholders against real folders, and splitting instructions
 * into key-value pairs. It also covers substituting display-profile resolution constants and
 * deciding when a tool launches the game. xUnit builds a new class instance for each test, so each
 * test gets a fresh constructor-less `VisionHelper`.
 */
using FixManager.Helpers;
using FixManager.Model;
using Xunit;

namespace Tests.FixManager
{
    public class GameConfigTests
    {
        private readonly VisionHelper visionHelper = TestFiles.WithoutConstructor<VisionHelper>();

        [Fact]
        public void detectConfigType_TellsRegistryKeysXmlFilesAndKeyValueFiles_AndAMissingFile()
        {
            using (var files = new TestFiles())
            {
                // A registry path is recognised by its hive prefix, without touching the file
                // system. An existing `.XML` file in upper case counts as XML, and another
                // existing file counts as key-value. A missing path and an empty string are both
                // NotFound.
                Assert.Equal(GameConfig.Type.RegistryKey, visionHelper.detectConfigType(@"HKEY_CURRENT_USER\Software\Studio\Game"));
                Assert.Equal(GameConfig.Type.XmlFile, visionHelper.detectConfigType(files.Write("Settings.XML", "<Settings />")));
                Assert.Equal(GameConfig.Type.KeyValueFile, visionHelper.detectConfigType(files.Write("game.cfg", "r_stereo=1")));
                Assert.Equal(GameConfig.Type.NotFound, visionHelper.detectConfigType(files.Folder + "/missing.ini"));
                Assert.Equal(GameConfig.Type.NotFound, visionHelper.detectConfigType(""));
            }
        }

        [Fact]
        public void resolvePlaceHolderInPath_FindsTheFolderAndTheFileOfThePlaceHolders()
        {
            using (var files = new TestFiles())
            {
                // The real folder and file names share the same number. The folder placeholder and
                // the file-name placeholder both have to resolve to it to reach the written ini.
                string iniPath = files.Write(System.IO.Path.Combine("Saves", "76561198000000000", "Config", "user_76561198000000000.ini"), "Stereo=0");
                string pathWithPlaceHolders = System.IO.Path.Combine(files.Folder, "Saves", GameConfigConstants.PathPlaceHolder, "Config", "user_" + GameConfigConstants.fileNamePlaceHolder + ".ini");

                Assert.Equal(iniPath, visionHelper.resolvePlaceHolderInPath(pathWithPlaceHolders));
            }
        }

        /// <summary>
        /// Spaces around an equal sign are trimmed. Without an equal sign, the first space or tab
        /// separates key and value.
        /// </summary>
        [Theory]
        [InlineData("ResolutionWidth = 1920", "ResolutionWidth", "1920")]
        [InlineData("r_fullscreen 1", "r_fullscreen", "1")]
        [InlineData("Stereo\t1", "Stereo", "1")]
        public void ParseToKeyValuePair_SplitsAtTheEqualSignElseAtASpaceOrTab(string instruction, string key, string value)
        {
            KeyValueData keyValue = visionHelper.ParseToKeyValuePair(instruction);

            Assert.Equal(key, keyValue.KeyName);
            Assert.Equal(value, keyValue.Value);
        }

        [Fact]
        public void ParseToKeyValuePair_RegexInstructionsSplitAtTheLastColon_AndNoKeyIsNoPair()
        {
            // In regex mode the split happens at the colon, with the surrounding spaces trimmed.
            // The key keeps its quotes and `{0}` slot.
            KeyValueData keyValue = visionHelper.ParseToKeyValuePair("<Option name=\"Stereo\" value=\"{0}\"/> : 1", true);

            Assert.Equal("<Option name=\"Stereo\" value=\"{0}\"/>", keyValue.KeyName);
            Assert.Equal("1", keyValue.Value);
            // An empty key yields null. A line with two equal signs also yields null instead of a
            // guessed split.
            Assert.Null(visionHelper.ParseToKeyValuePair(" = 1"));
            Assert.Null(visionHelper.ParseToKeyValuePair("a = b = c"));
        }

        [Fact]
        public void ReplaceResolutionConstant_UsesTheResolutionOfThePlayMode_AndSkipsAResolutionTheProfileDoesNotSet()
        {
            var displayProfile = new DisplayProfile
            {
                GameResolution2dEnabled = true, GameWidth2d = 2560, GameHeight2d = 1440, GameRefreshRate2d = 144,
                GameResolution3dEnabled = true, GameWidth3d = 1920, GameHeight3d = 1080, GameRefreshRate3d = 120
            };
            string instruction = "Resolution=" + GameConfigConstants.ResWidthDisplayProfile + "x" + GameConfigConstants.ResHeightDisplayProfile + "@" + GameConfigConstants.RefreshRateDisplayProfile;

            // Normal2D takes the 2D width, height and refresh rate. VR takes the 3D values, as
            // Stereo3D does.
            Assert.Equal("Resolution=2560x1440@144", visionHelper.ReplaceResolutionConstant(instruction, displayProfile, PlayMode.Normal2D));
            Assert.Equal("Resolution=1920x1080@120", visionHelper.ReplaceResolutionConstant(instruction, displayProfile, PlayMode.VR));

            displayProfile.GameResolution3dEnabled = false;
            // When the play mode's resolution is disabled, an instruction containing a resolution
            // constant returns null so it can be skipped. An instruction without constants comes
            // back unchanged.
            Assert.Null(visionHelper.ReplaceResolutionConstant(instruction, displayProfile, PlayMode.Stereo3D));
            Assert.Equal("Fullscreen=1", visionHelper.ReplaceResolutionConstant("Fullscreen=1", displayProfile, PlayMode.Stereo3D));
        }

        [Fact]
        public void isGameStartedByTool_OnlyForStartMethod2OrAPassedGameExe_AndNotForHeliXmodLauncherIn2D()
        {
            // Start method 0 means the tool does not start the game. Start method 2, or a game exe
            // passed to the tool, means it does. The HeliXmod launcher counts only outside 2D, and
            // a profile without a tool exe never counts.
            var toolThenGame = new FixProfile { ToolExe = "Injector.exe", GameStartMethod = 0 };
            var toolStartsGame = new FixProfile { ToolExe = "Injector.exe", GameStartMethod = 2 };
            var gameExePassed = new FixProfile { ToolExe = "Injector.exe", GameStartMethod = 1, PassGameExeToTool = true };
            var heliXmod = new FixProfile { ToolExe = "HeliXmodLauncher.exe", GameStartMethod = 2 };

            Assert.False(VisionHelper.isGameStartedByTool(toolThenGame, PlayMode.Stereo3D));
            Assert.True(VisionHelper.isGameStartedByTool(toolStartsGame, PlayMode.Stereo3D));
            Assert.True(VisionHelper.isGameStartedByTool(gameExePassed, PlayMode.Normal2D));
            Assert.True(VisionHelper.isGameStartedByTool(heliXmod, PlayMode.Stereo3D));
            Assert.False(VisionHelper.isGameStartedByTool(heliXmod, PlayMode.Normal2D));
            Assert.False(VisionHelper.isGameStartedByTool(new FixProfile { GameStartMethod = 2 }, PlayMode.Stereo3D));
        }
    }
}
