// Stand-in for SevenZipSharp (namespace SevenZip), the 7z.dll wrapper that VisionHelper extracts fixes with.
// Written from the program's calls, not the library's code: the extraction itself is handed on to SharpCompress
// (zip, 7z, rar...). Events are raised on the synchronization context that began the extraction (the UI thread).
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SharpCompress.Archives;
using SharpCompress.Common;

namespace SevenZip
{
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(byte percentDone)
        {
            PercentDone = percentDone;
        }

        public byte PercentDone { get; }
    }

    public abstract class SevenZipBase
    {
        /// <summary>Where 7z.dll lies; SharpCompress needs no native library, so the path is only kept.</summary>
        public static string LibraryPath { get; private set; }

        public static void SetLibraryPath(string libraryPath)
        {
            // Any path is kept here; SevenZipSharp throws when no such file exists.
            LibraryPath = libraryPath;
        }
    }

    public class SevenZipExtractor : SevenZipBase, IDisposable
    {
        private readonly string archiveFullFileName;

        public SevenZipExtractor(string archiveFullName)
        {
            archiveFullFileName = archiveFullName;
        }

        public event EventHandler<ProgressEventArgs> Extracting;

        public event EventHandler<EventArgs> ExtractionFinished;

        /// <summary>Extracts every file of the archive into the directory, keeping its folders; raises
        /// Extracting as each entry is written and ExtractionFinished at the end, also when it failed.</summary>
        public void BeginExtractArchive(string directory)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Task.Run(() =>
            {
                try
                {
                    using (IArchive archive = ArchiveFactory.Open(archiveFullFileName))
                    {
                        IArchiveEntry[] files = archive.Entries.Where(entry => !entry.IsDirectory).ToArray();
                        for (int index = 0; index < files.Length; index++)
                        {
                            files[index].WriteToDirectory(directory, new ExtractionOptions { ExtractFullPath = true, Overwrite = true });
                            // Percent counts finished files here, e.g. 1 of 3 gives 33;
                            // SevenZipSharp reckons it from bytes.
                            byte percentDone = (byte)((index + 1) * 100 / files.Length);
                            Raise(context, () => Extracting?.Invoke(this, new ProgressEventArgs(percentDone)));
                        }
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine("Error extracting " + archiveFullFileName + ": " + e.Message);
                }
                Raise(context, () => ExtractionFinished?.Invoke(this, EventArgs.Empty));
            });
        }

        /// <summary>The archive is opened and closed within the extraction, so nothing is left to release.</summary>
        public void Dispose()
        {
        }

        private static void Raise(SynchronizationContext context, Action raise)
        {
            if (context == null)
                raise();
            else
                context.Post(_ => raise(), null);
        }
    }
}
