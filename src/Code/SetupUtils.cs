using System.Globalization;

namespace Scada.Setup.Code
{
    /// <summary>
    /// Utilities shared by the setup pages.
    /// </summary>
    public static class SetupUtils
    {
        public static bool UseRussian { get; set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru";

        /// <summary>
        /// Trims the folder and ends it with a backslash; an empty folder stays empty.
        /// </summary>
        public static string NormalDir(string dir)
        {
            dir = dir.Trim();
            return dir == "" || dir.EndsWith("\\") ? dir : dir + "\\";
        }
    }
}
