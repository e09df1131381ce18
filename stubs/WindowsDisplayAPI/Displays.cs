// Plain stand-in for WindowsDisplayAPI (the Windows display configuration API's .NET wrapper).
// The display configuration is a device: this stand-in reports, honestly, that it sees no display.
using System.Collections.Generic;
using System.Drawing;

namespace WindowsDisplayAPI
{
    public class DisplayPossibleSetting
    {
        public DisplayPossibleSetting(Size resolution, int frequency)
        {
            Resolution = resolution;
            Frequency = frequency;
        }

        public Size Resolution { get; }

        public int Frequency { get; }
    }

    public class Display
    {
        public string DevicePath { get; }

        public DisplayPossibleSetting CurrentSetting { get; }

        /// <summary>
        /// Always empty in this stub, whereas WindowsDisplayAPI lists the displays attached to the
        /// system.
        /// </summary>
        public static IEnumerable<Display> GetDisplays()
        {
            return new Display[0];
        }

        public IEnumerable<DisplayPossibleSetting> GetPossibleSettings()
        {
            return new DisplayPossibleSetting[0];
        }
    }
}

namespace WindowsDisplayAPI.DisplayConfig
{
    public class PathDisplayTarget
    {
        public string FriendlyName { get; }

        public string DevicePath { get; }

        public Size PreferredResolution { get; }

        public static PathDisplayTarget[] GetDisplayTargets()
        {
            return new PathDisplayTarget[0];
        }
    }
}
