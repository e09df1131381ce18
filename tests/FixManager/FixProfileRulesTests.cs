/*
 * Exercises the rules `VisionHelper` and `FixUpdate` apply to fix profiles. It covers dotted
 * version comparison, render API name round trips, title normalisation, PE architecture detection
 * and wrapper identification from a dll's size. It also covers reading a profile's
 * ini-modification text files, installed-fix detection and the choice of config ini paths.
 * Instances come from `TestFiles.WithoutConstructor`, so each test first assigns the fields and
 * tables the method under test reads, such as `relExtractionPath`, `relIniPath` and the
 * known-version lists. Files are written into a throwaway `TestFiles` folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FixManager.Helpers;
using FixManager.Model;
using FixManager.Update;
using Xunit;

namespace Tests.FixManager
{
    public class FixProfileRulesTests
    {
        /// <summary>
        /// Parts compare as numbers, so 9 is less than 10. A trailing ".0" counts as equal, since
        /// 1.3.14 is not smaller than 1.3.14.0. A non-numeric or null version A never counts as
        /// smaller.
        /// </summary>
        [Theory]
        [InlineData("1.3.9", "1.3.10", true)]
        [InlineData("1.3.16.0", "1.3.14", false)]
        [InlineData("1.3.14", "1.3.14.0", false)]
        [InlineData("0.99.25", "1.3.10", true)]
        [InlineData("Experimental", "1.3.10", false)]
        [InlineData(null, "1.3.10", false)]
        public void isVersionASmallerThanVersionB_ComparesDottedNumbers(string versionA, string versionB, bool smaller)
        {
            Assert.Equal(smaller, VisionHelper.isVersionASmallerThanVersionB(versionA, versionB));
        }

        [Fact]
        public void RenderApiNames_ReadTheComboNamesAndTheEnumNames_AndGiveTheComboNamesBack()
        {
            // Every enum value except Unknown must round-trip through both its friendly combo name
            // and its enum identifier.
            foreach (RenderApi renderApi in Enum.GetValues(typeof(RenderApi)))
            {
                if (renderApi != RenderApi.Unknown)
                {
                    Assert.Equal(renderApi, VisionHelper.getEnumFromRenderApiName(VisionHelper.getFriendlyRenderApiName(renderApi)));
                    Assert.Equal(renderApi, VisionHelper.getEnumFromRenderApiName(renderApi.ToString()));
                }
            }
            Assert.Equal("DirectX 11", VisionHelper.getFriendlyRenderApiName(RenderApi.DirectX11));
            // An unknown name, a bare number like "7", and null all map to Unknown instead of
            // throwing or being parsed as a numeric enum value.
            Assert.Equal(RenderApi.Unknown, VisionHelper.getEnumFromRenderApiName("DirectX 13"));
            Assert.Equal(RenderApi.Unknown, VisionHelper.getEnumFromRenderApiName("7"));
            Assert.Equal(RenderApi.Unknown, VisionHelper.getEnumFromRenderApiName(null));
        }

        [Fact]
        public void cleanStringForComparison_MatchesAFolderNameWithTheProfileTitle()
        {
            // The cleaned strings must be equal. This means the normalisation at least lowercases
            // and drops spaces, punctuation and underscores. The second assertion shows it also
            // drops the trailing "GOTY Edition" to leave "witcher3wildhunt".
            Assert.Equal(VisionHelper.cleanStringForComparison("Tom Clancy's The Division"), VisionHelper.cleanStringForComparison("The_Division"));
            Assert.Equal("witcher3wildhunt", VisionHelper.cleanStringForComparison("Witcher 3: Wild Hunt GOTY Edition"));
        }

        /// <summary>
        /// In the PE format, 0x014C and 0x8664 are the i386 and AMD64 machine types. 0xAA64 (ARM64)
        /// is not recognised and reports Unknown.
        /// </summary>
        [Theory]
        [InlineData((ushort)0x014C, "x32")]
        [InlineData((ushort)0x8664, "x64")]
        [InlineData((ushort)0xAA64, "Unknown")]
        public void getFileArchitecture_ReadsTheMachineOfThePeHeader(ushort machine, string architecture)
        {
            using (var files = new TestFiles())
            {
                // This builds the smallest header the reader needs. It writes "MZ" at offset 0
                // and, at 0x3C, the offset 0x80 of the PE header. It writes the "PE\0\0" signature
                // at 0x80 and the 2-byte machine field right after it at 0x84.
                byte[] exe = new byte[0x100];
                exe[0] = (byte)'M';
                exe[1] = (byte)'Z';
                BitConverter.GetBytes(0x80).CopyTo(exe, 0x3C);
                new byte[] { (byte)'P', (byte)'E', 0, 0 }.CopyTo(exe, 0x80);
                BitConverter.GetBytes(machine).CopyTo(exe, 0x84);
                string path = Path.Combine(files.Folder, "game.exe");
                File.WriteAllBytes(path, exe);

                var visionHelper = TestFiles.WithoutConstructor<VisionHelper>();
                Assert.Equal(architecture, visionHelper.getFileArchitecture(path).ToString());
            }
        }

        [Fact]
        public void getFileArchitecture_IsUnknownForAFileThatIsNoExeAndForAMissingFile()
        {
            using (var files = new TestFiles())
            {
                var visionHelper = TestFiles.WithoutConstructor<VisionHelper>();
                // A file of 200 'x' characters has no "MZ" signature, and a missing file cannot be
                // opened. Both give Unknown rather than an exception.
                Assert.Equal(FileArchitecture.Unknown, visionHelper.getFileArchitecture(files.Write("readme.exe", new string('x', 200))));
                Assert.Equal(FileArchitecture.Unknown, visionHelper.getFileArchitecture(Path.Combine(files.Folder, "missing.exe")));
            }
        }

        [Fact]
        public void getWrapperInfo_KnowsA3DMigotoDllWithoutProductNameByItsSize()
        {
            using (var files = new TestFiles())
            {
                var visionHelper = TestFiles.WithoutConstructor<VisionHelper>();
                // The constructor is skipped, so both version lists must be created here before
                // `initialize3dmigotoVersions` fills the 3DMigoto table.
                visionHelper.knownHelixmodVersions = new List<WrapperInfo>();
                visionHelper.known3dmigotoVersions = new List<WrapperInfo>();
                visionHelper.initialize3dmigotoVersions();

                // A file of exactly 918528 bytes with no product name is identified from its size
                // alone, as 3DMigoto 0.99.25 of the old DX11 type.
                WrapperInfo wrapperInfo = visionHelper.getWrapperInfo(files.Write("d3d11.dll", new string('x', 918528)));

                Assert.Equal("0.99.25", wrapperInfo.Version);
                Assert.Equal(WrapperType._3dmigoto_DX11_old, wrapperInfo.WrapperType);
            }
        }

        [Fact]
        public void readValuesForModifyingGameIni_ReadsTheSixTextFilesOfTheProfile()
        {
            using (var files = new TestFiles())
            {
                // Five of the six files are written. `default_values_03.ini` is left out to show
                // that a missing file leaves its property null.
                files.Write("default_values.ini", "[Display]\nStereo=0");
                files.Write("modify_values.ini", "[Display]\nStereo=1");
                files.Write("default_values_02.ini", "d2");
                files.Write("modify_values_02.ini", "m2");
                files.Write("modify_values_03.ini", "m3");
                var fixProfile = new FixProfile { FixProfilePath = files.Folder };

                TestFiles.WithoutConstructor<FixUpdate>().readValuesForModifyingGameIni(fixProfile);

                Assert.Equal("[Display]\nStereo=0", fixProfile.DefaultValuesForGameIni);
                Assert.Equal("[Display]\nStereo=1", fixProfile.ModifyValuesForGameIni);
                Assert.Equal("d2", fixProfile.DefaultValuesForGameIni02);
                Assert.Equal("m2", fixProfile.ModifyValuesForGameIni02);
                Assert.Null(fixProfile.DefaultValuesForGameIni03);
                Assert.Equal("m3", fixProfile.ModifyValuesForGameIni03);
            }
        }

        [Fact]
        public void setFixStatus_FixInstalledOnlyWhenTheGameFolderHoldsTheWrapperDll()
        {
            using (var files = new TestFiles())
            {
                var visionHelper = TestFiles.WithoutConstructor<VisionHelper>();
                // Both fields are normally set by the constructor. Here the helix table is filled
                // so that a d3d9.dll can be recognised by its size.
                visionHelper.relExtractionPath = "extracted";
                visionHelper.knownHelixmodVersions = new List<WrapperInfo>();
                visionHelper.initializeKnownHelixmodVersions();
                string gameFolder = Path.Combine(files.Folder, "game");
                Directory.CreateDirectory(gameFolder);
                // WrapperType as info.ini holds it after an earlier install
                var fixProfile = new FixProfile { FixProfilePath = files.Folder, GameInstalled = true, WrapperType = WrapperType.Helixmod_DX9_new };
                fixProfile.WrapperPaths.Add(gameFolder);

                // Each round runs `detect3dFixInGameDirectory` and then `setFixStatus` on the same
                // profile. With an empty game folder, the WrapperType stored from info.ini is not
                // enough to mark the fix installed.
                visionHelper.detect3dFixInGameDirectory(fixProfile);
                visionHelper.setFixStatus(fixProfile);
                Assert.False(fixProfile.FixInstalled);

                // A d3d9.dll of 88064 bytes in the wrapper path marks the fix installed. Its size
                // also replaces the stored type with `Helixmod_DX9_old`.
                files.Write(Path.Combine("game", "d3d9.dll"), new string('x', 88064));
                visionHelper.detect3dFixInGameDirectory(fixProfile);
                visionHelper.setFixStatus(fixProfile);
                Assert.True(fixProfile.FixInstalled);
                Assert.Equal(WrapperType.Helixmod_DX9_old, fixProfile.WrapperType);
            }
        }

        /// <summary>
        /// Geo11 looks for `d3dx.ini` and VulkanWrapper for `Vk3DVision.ini`, under
        /// `FixProfilePath` joined with `relIniPath`. When both the default and the `_custom` file
        /// exist, only the custom file is active.
        /// </summary>
        [Theory]
        [InlineData("Geo11", "d3dx")]
        [InlineData("VulkanWrapper", "Vk3DVision")]
        public void setConfigIniPaths_FindsTheDefaultAndCustomIniOfTheFix(string wrapperType, string iniName)
        {
            using (var files = new TestFiles())
            {
                var visionHelper = TestFiles.WithoutConstructor<VisionHelper>();
                visionHelper.relIniPath = "ini_files";
                string defaultIni = files.Write(Path.Combine("ini_files", iniName + ".ini"), "[Constants]");
                string customIni = files.Write(Path.Combine("ini_files", iniName + "_custom.ini"), "[Constants]");
                var fixProfile = new FixProfile { FixProfilePath = files.Folder, WrapperType = (WrapperType)Enum.Parse(typeof(WrapperType), wrapperType) };

                visionHelper.setConfigIniPaths(fixProfile);

                Assert.Equal(defaultIni, fixProfile.DefaultIniPath);
                Assert.Equal(customIni, fixProfile.CustomIniPath);
                Assert.Equal(new[] { customIni }, fixProfile.ActiveIniPaths);
            }
        }
    }
}
