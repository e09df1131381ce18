// Plain stand-in for NvAPIWrapper (the NVIDIA driver API's .NET wrapper), driver settings (DRS) only.
// There is no NVIDIA driver here: a session can be created, searched and saved, but it holds only the
// profiles and settings this run created. A setting never set reads as the predefined value 0.
using System;
using System.Collections.Generic;
using System.Linq;
using NvAPIWrapper.Native.DRS;

namespace NvAPIWrapper.Native.DRS
{
    public enum DRSSettingType
    {
        DWord = 0,
        Binary = 1,
        String = 2,
        UnicodeString = 3
    }
}

namespace NvAPIWrapper.DRS
{
    public class ProfileSetting
    {
        internal ProfileSetting(uint settingId, object currentValue, bool isCurrentValuePredefined)
        {
            SettingId = settingId;
            CurrentValue = currentValue;
            IsCurrentValuePredefined = isCurrentValuePredefined;
        }

        public uint SettingId { get; }

        public object CurrentValue { get; }

        public bool IsCurrentValuePredefined { get; }
    }

    public class ProfileApplication
    {
        private ProfileApplication(string applicationName)
        {
            ApplicationName = applicationName;
        }

        public string ApplicationName { get; }

        /// <summary>
        /// Only the application name is kept and added to the profile. The friendly name, the
        /// folders, the command line, the Metro flag and the launcher are dropped, whereas the real
        /// call stores them in the driver profile.
        /// </summary>
        public static ProfileApplication CreateApplication(DriverSettingsProfile profile, string applicationName, string friendlyName = null, string[] fileInFolders = null, string commandLine = null, bool isMetro = false, string launcher = null)
        {
            var application = new ProfileApplication(applicationName);
            profile.Applications.Add(application);
            return application;
        }
    }

    public class DriverSettingsProfile
    {
        private readonly Dictionary<uint, object> settings = new Dictionary<uint, object>();

        private DriverSettingsProfile(string name)
        {
            Name = name;
        }

        public string Name { get; }

        internal List<ProfileApplication> Applications { get; } = new List<ProfileApplication>();

        internal static DriverSettingsProfile Global { get; } = new DriverSettingsProfile("Base Profile");

        internal static List<DriverSettingsProfile> ApplicationProfiles { get; } = new List<DriverSettingsProfile>();

        /// <summary>
        /// Both the session and gpuSupport are ignored. The profile goes into a static list that
        /// every session sees at once, without Save, whereas the real call creates the profile
        /// inside the given session.
        /// </summary>
        public static DriverSettingsProfile CreateProfile(DriverSettingsSession session, string profileName, object gpuSupport = null)
        {
            var profile = new DriverSettingsProfile(profileName);
            ApplicationProfiles.Add(profile);
            return profile;
        }

        public ProfileSetting GetSetting(uint settingId)
        {
            object value;
            if (settings.TryGetValue(settingId, out value))
                return new ProfileSetting(settingId, value, false);
            return new ProfileSetting(settingId, 0u, true);
        }

        public void SetSetting(uint settingId, uint value)
        {
            settings[settingId] = value;
        }

        public void SetSetting(uint settingId, DRSSettingType settingType, object value)
        {
            settings[settingId] = value;
        }

        public void RestoreDefaults()
        {
            settings.Clear();
        }
    }

    public class DriverSettingsSession : IDisposable
    {
        private DriverSettingsSession()
        {
        }

        public static DriverSettingsSession CreateAndLoad()
        {
            return new DriverSettingsSession();
        }

        public DriverSettingsProfile CurrentGlobalProfile
        {
            get { return DriverSettingsProfile.Global; }
        }

        /// <summary>The profile that holds the application, null when none does.</summary>
        public DriverSettingsProfile FindApplicationProfile(string applicationName)
        {
            return DriverSettingsProfile.ApplicationProfiles.FirstOrDefault(profile =>
                profile.Applications.Any(application => string.Equals(application.ApplicationName, applicationName, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>There is no driver to hand the settings to: they stay in this process.</summary>
        public void Save()
        {
        }

        public void Dispose()
        {
        }
    }
}
