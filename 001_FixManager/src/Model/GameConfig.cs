namespace FixManager.Model
{
    /// <summary>
    /// A game configuration (ini/xml file or registry key) and the instructions the fix profile applies to it in 2D and 3D.
    /// </summary>
    public class GameConfig
    {
        public enum Type
        {
            NotFound,
            RegistryKey,
            XmlFile,
            KeyValueFile
        }

        public GameConfig(string path, string instructions2D, string instructions3D, Type configType)
        {
            Path = path;
            Instructions2D = instructions2D;
            Instructions3D = instructions3D;
            ConfigType = configType;
        }

        public string Path { get; set; }
        public string Instructions2D { get; set; }
        public string Instructions3D { get; set; }
        public Type ConfigType { get; set; }
    }

    public class KeyValueData
    {
        public KeyValueData(string keyName, string value)
        {
            KeyName = keyName;
            Value = value;
        }

        public string KeyName { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// A known wrapper DLL, recognised by its file size.
    /// </summary>
    public class WrapperInfo
    {
        public WrapperInfo(long fileSize, string version, WrapperType wrapperType)
        {
            FileSize = fileSize;
            Version = version;
            WrapperType = wrapperType;
        }

        public long FileSize { get; set; }
        public string Version { get; set; }
        public WrapperType WrapperType { get; set; }
    }

    /// <summary>
    /// The resolutions and refresh rates a display supports.
    /// </summary>
    public class DisplayResolutions
    {
        public System.Collections.Generic.List<string> ResWidths { get; set; } = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> ResHeights { get; set; } = new System.Collections.Generic.List<string>();
        public System.Collections.Generic.List<string> RefreshRates { get; set; } = new System.Collections.Generic.List<string>();
    }
}
