/*
 * Describes one installed program by name, path and icon; ProgramFinderComparer sorts such items
 * by name.
 */
using System.Collections;
using System.Collections.Generic;
using FixManager.Helpers;

namespace FixManager
{
    public class RegistryItem
    {
        private string _programName;
        public string ProgramName    
        {
            get
            {
                return _programName;
            }
            set
            {
                _programName = value;
                // The cleaned name is recomputed unless cached paths are enabled during app start;
                // in that case it keeps whatever was assigned through its own setter.
                if (!Properties.Settings.Default.EnableCachedPaths || !FixManager.ProgramSettings.IsAppStart)
                {
                    CleanedProgramName = VisionHelper.cleanStringForComparison(value);
                }
            }
        }
        public string CleanedProgramName
        {
            get;
            set;
        }
        public string ProgramPath
        {
            get;
            set;
        }
        public string ProgramIcon
        {
            get;
            set;
        }

    }

    public class ProgramFinderComparer : IComparer<RegistryItem>
    {
        public int Compare(RegistryItem x, RegistryItem y)
        {
            // Compares names with a culture-sensitive, case-sensitive comparison, and a null name
            // sorts before any non-null one.
            return string.Compare(x.ProgramName, y.ProgramName);
        }
    }
}
