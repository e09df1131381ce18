using System;
using System.Collections;
using FixManager.Model;

namespace FixManager
{
    /// <summary>
    /// Sorts the game list by game title
    /// </summary>
    public class CustomerSorter : IComparer
    {
        public int Compare(object x, object y)
        {
            return string.Compare(((FixProfile)x).GameTitle, ((FixProfile)y).GameTitle, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
