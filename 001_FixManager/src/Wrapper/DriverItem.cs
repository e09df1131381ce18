/*
 * Pairs a setting name with an id string kept in hexId, both stored exactly as passed in.
 */
using System;

namespace FixManager.Wrapper
{
    public class DriverItem
    {
        public String settingName;
        public String hexId;

        public DriverItem(String sName, String id)
        {
            this.settingName = sName;
            this.hexId = id;
        }
    }
}
