using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Tests.FixManager
{
    /// <summary>
    /// A temporary folder for the files a test writes, and instances of the program's classes whose constructors
    /// reach for the WPF main window (which cannot load here): their WPF-free methods are called on an instance made
    /// without running the constructor.
    /// </summary>
    public sealed class TestFiles : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps concurrently running tests out of each other's folders.
        /// </summary>
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "FixManagerTests", Guid.NewGuid().ToString("N"));

        public TestFiles()
        {
            Directory.CreateDirectory(Folder);
        }

        public string Write(string fileName, string content)
        {
            string path = Path.Combine(Folder, fileName);
            // Creates subfolders when fileName includes a relative path.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            return path;
        }

        public static T WithoutConstructor<T>()
        {
            // Skips constructors and field initializers, so every field starts null or zero.
            return (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
