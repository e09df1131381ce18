using System;

namespace FixManager.Helpers
{
    /// <summary>
    /// Plain stand-in for the maker's Steam sign-in (updates the SteamDB database from a Steam account).
    /// A sign-in service is not rebuilt here: the login reports that it is not available.
    /// </summary>
    public class SteamHelper
    {
        private readonly VisionHelper visionHelper;

        public SteamHelper(VisionHelper visionHelper)
        {
            this.visionHelper = visionHelper;
        }

        public bool LoginSteam(string purpose)
        {
            VisionHelper.Log("Steam login (" + purpose + ") is not available in this build.");
            return false;
        }
    }
}
