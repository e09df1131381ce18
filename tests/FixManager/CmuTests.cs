/*
 * Tests the CMU ini wrappers on a small sample file that each test writes through TestFiles and
 * reads back with FileIniDataParser. The NewKey lines have no "=", so the parser keeps them in
 * Key_Settings as invalidParserLine_1 and invalidParserLine_2, and CmuHotkey is built from those
 * key names. GeneralSection wraps the [General] keys. Edits are checked by writing the IniData
 * back to the same path and then reading either the raw text or a fresh parse of it.
 */
using System.IO;
using FixManager.Helpers;
using FixManager.Wrapper.Cmu;
using IniParser;
using IniParser.Model;
using Xunit;

namespace Tests.FixManager
{
    public class CmuTests
    {
        /// <summary>
        /// The comment line above the first NewKey line becomes that key's comment, which CmuHotkey
        /// is expected to expose as KeyInfo; the second NewKey line has no comment.
        /// </summary>
        private const string CmuIni =
            "[General]\n" +
            "GameExecutable = \"YourGame.exe\"\n" +
            "AutoStart = true\n" +
            "2DDConvergence = 0.35\n" +
            "\n" +
            "[Key_Settings]\n" +
            "; Toggle HUD depth\n" +
            "NewKey(VK_F1, -1, 0.5, once)\n" +
            "NewKey(VK_F2, 80, -1, hold)\n";

        /// <summary>
        /// Writes the text under a CMU file name and parses it from disk, handing back the parser
        /// and the path so that a test can write its edits to the same file.
        /// </summary>
        private static IniData Parse(string text, out FileIniDataParser parser, out string path, TestFiles files)
        {
            parser = new FileIniDataParser();
            path = files.Write("3DVision_CM_Unleashed.ini", text);
            return parser.ReadFile(path);
        }

        [Fact]
        public void CmuHotkey_ReadsTheFieldsOfItsNewKeyLine_AndAnEditedInfoLeavesTheKeyLinesAsTheyWere()
        {
            using (var files = new TestFiles())
            {
                IniData iniData = Parse(CmuIni, out FileIniDataParser parser, out string path, files);
                var first = new CmuHotkey("invalidParserLine_1", iniData);
                var second = new CmuHotkey("invalidParserLine_2", iniData);

                Assert.Equal("-1", first.SeparationFactor);
                Assert.Equal("0.5", first.ConvergenceValue);
                Assert.Equal("once", first.Type);
                Assert.Equal("Toggle HUD depth", first.KeyInfo);
                Assert.Equal("80", second.SeparationFactor);
                Assert.Equal("hold", second.Type);

                second.KeyInfo = "Aim";
                parser.WriteFile(path, iniData);
                string written = File.ReadAllText(path);

                // AppendLine ends lines with Environment.NewLine, so CRLF is folded to LF before
                // matching; both NewKey lines must come back bare, with the new KeyInfo written as
                // a "; Aim" comment above the second.
                Assert.Contains("; Toggle HUD depth\nNewKey(VK_F1, -1, 0.5, once)\n; Aim\nNewKey(VK_F2, 80, -1, hold)\n", written.Replace("\r\n", "\n"));
            }
        }

        [Fact]
        public void CmuHotkey_ForAKeyTheFileLacks_AddsAnUnboundKeyLine()
        {
            using (var files = new TestFiles())
            {
                IniData iniData = Parse(CmuIni, out _, out _, files);

                // Key_Settings holds only two such lines, so this name is missing, and the next
                // assertion expects the constructor to have added an unbound line for it.
                var added = new CmuHotkey("invalidParserLine_3", iniData);

                Assert.Equal("NewKey(None, -1, -1, once)", iniData["Key_Settings"]["invalidParserLine_3"]);
                Assert.Equal("once", added.Type);
            }
        }

        [Fact]
        public void GeneralSection_ReadsItsKeys_AndWritesThemInCmusForm()
        {
            using (var files = new TestFiles())
            {
                IniData iniData = Parse(CmuIni, out FileIniDataParser parser, out string path, files);
                var general = new GeneralSection(iniData);

                Assert.Equal("YourGame.exe", general.GameExecutable);
                Assert.True(general.AutoStart);
                Assert.Equal(0.35, general._2DDConvergence);
                Assert.False(general._2DDEnableUpdates);

                general.GameExecutable = "Game.exe";
                general.AutoStart = false;
                general._2DDConvergence = 0.8;
                general._2DDEnableUpdates = true;
                parser.WriteFile(path, iniData);
                IniData written = parser.ReadFile(path);

                // The stored value keeps its quotes although the property reads without them;
                // 2DDEnableUpdates, absent from the sample and read as false, must be added once
                // it is set.
                Assert.Equal("\"Game.exe\"", written["General"]["GameExecutable"]);
                Assert.Equal("false", written["General"]["AutoStart"]);
                Assert.Equal("0.8", written["General"]["2DDConvergence"]);
                Assert.Equal("true", written["General"]["2DDEnableUpdates"]);

                // a file without notes is loaded as well
                general.RefreshProperties(parser.ReadFile(files.Write("second.ini", "[General]\nGameExecutable = \"Other.exe\"\n")));
                Assert.Equal("Other.exe", general.GameExecutable);
                // The second file has no notes key, and the notes must then read as an empty
                // string rather than null.
                Assert.Equal("", general._2DD_Notes);
            }
        }

        [Fact]
        public void KeyHelper_PassesAKeyAlreadyIn3DMigotoFormOnAsItIs()
        {
            Assert.Equal("no_modifiers VK_F7", KeyHelper.GetVirtualKeyNameFromWpfKeyName("no_modifiers VK_F7"));
        }
    }
}
