/*
 * Marker strings that game configuration text uses as placeholders for paths, resolution and
 * refresh values, and the tag pairs that wrap regex and VR sections. The fields are static but not
 * readonly, so any code can reassign them for every user.
 */
namespace FixManager.Helpers
{
    public class GameConfigConstants
    {
        public static string GameDllPath = "_gameDllPath_";
        public static string GameRootPath = "_gameRootPath_";
        public static string CurrentResWidth = "_resolutionWidth_";
        public static string CurrentResHeight = "_resolutionHeight_";
        public static string ResWidthDisplayProfile = "_resX_";
        public static string ResHeightDisplayProfile = "_resY_";
        public static string RefreshRateDisplayProfile = "_refreshRate_";
        public static string PathPlaceHolder = "_placeholder_";
        public static string EmptyString = "_emptyString_";
        public static string RegSz = "_regSz_";
        /// <summary>
        /// getRegexContent strips these tags by their lengths, 7 and 8 characters, so changing
        /// either tag text also changes that arithmetic.
        /// </summary>
        public static string RegexStartTag = "<Regex>";
        public static string RegexEndTag = "</Regex>";
        public static string SteamPath = "_steamPath_";
        public static string fileNamePlaceHolder = "_fileNamePlaceHolder_";
        public static string VrStartTag = "<VR>";
        public static string VrEndTag = "</VR>";
    }
}
