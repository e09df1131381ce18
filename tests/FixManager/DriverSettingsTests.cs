/*
 * Checks the text and values the driver and overlay helpers produce. Driver settings are read back
 * by parsing the `.nip` fragments into (SettingID, SettingValue) pairs and comparing them in
 * order. The RTSS test points the static `Rtss.RtssExePath` at a temporary folder, so the profiles
 * it writes stay there. The last two tests cover the match of an exe name against a list and the
 * building of a GeForce installer file name from a version number.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FixManager.Helpers;
using FixManager.Model;
using FixManager.Update;
using IniParser;
using Xunit;

namespace Tests.FixManager
{
    public class DriverSettingsTests
    {
        // the profile settings of a .nip fragment, as (SettingID, SettingValue)
        private static (uint id, uint value)[] Settings(string nipSettings)
        {
            // The fragment is a run of sibling `ProfileSetting` elements with no single root, so
            // it is wrapped in one before parsing. The explicit `uint` casts throw if a
            // `SettingID` or `SettingValue` element is absent, so a malformed fragment fails the
            // test instead of yielding zeros.
            return XElement.Parse("<Settings>" + nipSettings + "</Settings>").Elements("ProfileSetting")
                .Select(x => ((uint)x.Element("SettingID"), (uint)x.Element("SettingValue"))).ToArray();
        }

        [Fact]
        public void VerticalSyncSetting_WritesVsyncAndTearControl_AndAlwaysTurnsSmoothAfrOff()
        {
            // Tuple arrays compare element by element, so these checks pin both the values and the
            // order of the three settings. Arguments 4 and 1 change only the first two values, and
            // the third is 0 in both cases.
            Assert.Equal(new[] { (0x005A375Cu, 0x99941284u), (0x00A879CFu, 0x32610244u), (0x101AE763u, 0u) },
                Settings(DriverSettingsHelper.CreateVerticalSyncSetting(4)));
            Assert.Equal(new[] { (0x005A375Cu, 0x96861077u), (0x00A879CFu, 0x08416747u), (0x101AE763u, 0u) },
                Settings(DriverSettingsHelper.CreateVerticalSyncSetting(1)));
        }

        [Fact]
        public void MonitorTechnologySettings_GsyncFollowsTheChosenMode_AndFixedRefreshTurnsGsyncOff()
        {
            // With arguments (0, 0), the first setting must be the app mode FullscreenOnly. The
            // state Allow may appear anywhere, and the fragment holds exactly five settings.
            var gsyncFullscreenOnly = Settings(DriverSettingsHelper.CreateMonitorTechnologySettings(0, 0));
            Assert.Equal((GsyncAppMode.SettingId, GsyncAppMode.Values.FullscreenOnly), gsyncFullscreenOnly[0]);
            Assert.Contains((GsyncAppState.SettingId, GsyncAppState.Values.Allow), gsyncFullscreenOnly);
            Assert.Equal(5, gsyncFullscreenOnly.Length);

            // The single-argument overload with 2 yields exactly three settings in this order: app
            // mode Off, global mode Off, app state FixedRefreshRate.
            Assert.Equal(new[] { (GsyncAppMode.SettingId, GsyncAppMode.Values.Off), (GsyncGlobalMode.SettingId, GsyncGlobalMode.Values.Off), (GsyncAppState.SettingId, GsyncAppState.Values.FixedRefreshRate) },
                Settings(DriverSettingsHelper.CreateMonitorTechnologySettings(2)));
        }

        [Fact]
        public void Rtss_SetFramerateLimit_WritesTheGamesProfileWhenRtssHasOne_ElseTheGlobalProfile()
        {
            using (var files = new TestFiles())
            {
                // Both profiles are placed in a `Profiles` folder beside the RTSS exe path set on
                // the next line. The game's profile is named after its exe plus `.cfg`.
                string globalProfile = files.Write(@"Profiles\Global", "[Framerate]\nLimit=0\n");
                string gameProfile = files.Write(@"Profiles\Game.exe.cfg", "[Framerate]\nLimit=0\n");
                Rtss.RtssExePath = Path.Combine(files.Folder, "RTSS.exe");
                var parser = new FileIniDataParser();

                // `Game.exe.cfg` exists, so the limit of 58 goes into the game profile and the
                // global profile keeps 0.
                Rtss.SetFramerateLimit(58, new FixProfile { GameLauncherExe = "Game.exe" });
                Assert.Equal("58", parser.ReadFile(gameProfile)["Framerate"]["Limit"]);
                Assert.Equal("0", parser.ReadFile(globalProfile)["Framerate"]["Limit"]);

                // No `Other.exe.cfg` exists, so the limit of 60 falls back to the global profile.
                Rtss.SetFramerateLimit(60, new FixProfile { GameLauncherExe = "Other.exe" });
                Assert.Equal("60", parser.ReadFile(globalProfile)["Framerate"]["Limit"]);
            }
        }

        [Fact]
        public void DriverProfiles_listContainsString_FindsAnExeOfTheListByItsWholeName()
        {
            var executables = new System.Collections.Generic.List<string> { "witcher3.exe" };
            // The instance is made without running its constructor, so only methods that need no
            // constructor state can be called on it.
            var driverProfilesHelper = TestFiles.WithoutConstructor<DriverProfilesHelper>();

            // The match ignores case. A name that is only a suffix of a list entry, such as
            // "3.exe", does not match.
            Assert.True(driverProfilesHelper.listContainsString(executables, "Witcher3.exe"));
            Assert.False(driverProfilesHelper.listContainsString(executables, "3.exe"));
        }

        [Fact]
        public void GeforceDriverFileName_NamesWindows11FromThe471DriversOn()
        {
            // The int is the version times 100: 42531 gives "425.31", and 58157 gives "581.57".
            // When the flag is set, the name gains "win11" and "dch".
            Assert.Equal("425.31-desktop-win10-64bit-international-whql.exe", DriverUpdate.GetGeforceDriverFileName(42531, false));
            Assert.Equal("581.57-desktop-win10-win11-64bit-international-dch-whql.exe", DriverUpdate.GetGeforceDriverFileName(58157, true));
        }
    }
}
