/*
 * Covers the version bookkeeping of installed fixes. A version file holding download timestamps
 * and the fix type is written to the profile's first wrapper path and read back. Timestamps are
 * taken from the last-write times of downloaded archives. Local timestamps are compared with
 * online ones to decide whether an update is due. `fixType` is passed by ref and overwritten by
 * the readers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using FixManager.Model;
using FixManager.Update;
using Xunit;

namespace Tests.FixManager
{
    public class FixVersionTests
    {
        [Fact]
        public void VersionFile_WrittenIntoTheFixFolder_GivesBackItsTimeStampsAndFixType()
        {
            using (var files = new TestFiles())
            {
                var fixProfile = new FixProfile();
                fixProfile.WrapperPaths.Add(files.Folder);
                // The wrapper path is the fix folder, and no version file has been written there
                // yet.
                Assert.False(FixUpdate.IsVersionFileAvailableFor3dFix(fixProfile));

                FixUpdate.CreateVersionFileFor3dFix(new List<long> { 1600000000, 1700000000 }, FixType.Alternative, fixProfile);

                Assert.True(FixUpdate.IsVersionFileAvailableFor3dFix(fixProfile));
                FixType fixType = FixType.Regular;
                // `fixType` starts as Regular so the assertion below proves the reader overwrote
                // it from the file.
                Assert.Equal(new List<long> { 1600000000, 1700000000 }, FixUpdate.GetTimeStampsFromGameDirectory(fixProfile, ref fixType));
                Assert.Equal(FixType.Alternative, fixType);
            }
        }

        [Fact]
        public void VersionFile_NeedsAnInstalledFix()
        {
            // With no wrapper paths, creating the file leaves nothing to find. The reader then
            // returns an empty list instead of failing.
            var fixProfile = new FixProfile();

            FixUpdate.CreateVersionFileFor3dFix(new List<long> { 1 }, FixType.Regular, fixProfile);

            Assert.False(FixUpdate.IsVersionFileAvailableFor3dFix(fixProfile));
            FixType fixType = FixType.Regular;
            Assert.Empty(FixUpdate.GetTimeStampsFromGameDirectory(fixProfile, ref fixType));
        }

        [Fact]
        public void GetTimeStampsFromDownloadFolder_GivesTheWriteTimesOfTheDownloads_AndTellsAnAlternativeFixByItsFileName()
        {
            using (var files = new TestFiles())
            {
                // Downloads are looked for in `source_files\downloaded` under `FixProfilePath`.
                // The file name matches the last segment of an `AltDownloadUrls` entry, which
                // marks the fix Alternative.
                var fixProfile = new FixProfile { FixProfilePath = files.Folder };
                fixProfile.DownloadUrls.Add("https://fixes.example/Game_Fix.zip");
                fixProfile.AltDownloadUrls.Add("https://fixes.example/Game_Fix_SLI.zip");
                string download = files.Write(Path.Combine(@"source_files\downloaded", "Game_Fix_SLI.zip"), "zip");
                var writeTime = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
                File.SetLastWriteTimeUtc(download, writeTime);

                FixType fixType = FixType.Regular;
                // Each timestamp is a last-write time in Unix seconds. For 2024-05-01 12:00 UTC,
                // that is the value of `ToUnixTimeSeconds` for that instant.
                List<long> timeStamps = FixUpdate.GetTimeStampsFromDownloadFolder(fixProfile, ref fixType);

                Assert.Equal(new List<long> { new DateTimeOffset(writeTime).ToUnixTimeSeconds() }, timeStamps);
                Assert.Equal(FixType.Alternative, fixType);
            }
        }

        /// <summary>
        /// Cases: equal lists are current, and one newer online stamp is outdated. A newer local
        /// stamp is not outdated, but an online stamp missing locally is. An empty online list is
        /// never outdated.
        /// </summary>
        [Theory]
        [InlineData(new long[] { 100, 200 }, new long[] { 100, 200 }, false)]
        [InlineData(new long[] { 100, 200 }, new long[] { 100, 201 }, true)]
        [InlineData(new long[] { 100, 300 }, new long[] { 100, 200 }, false)]
        [InlineData(new long[] { 100 }, new long[] { 100, 200 }, true)]
        [InlineData(new long[] { 100 }, new long[0], false)]
        public void AreLocalTimeStampsOutdated_WhenAnOnlineFileIsNewerOrMissingLocally(long[] local, long[] online, bool outdated)
        {
            Assert.Equal(outdated, FixUpdate.AreLocalTimeStampsOutdated(new List<long>(local), new List<long>(online)));
        }
    }
}
