using System.Globalization;

namespace FenvaVo.Silverlight.Planner
{
    /// <summary>
    /// Right-to-left languages the windows lay out for.
    /// </summary>
    internal enum RightToLeftLanguages
    {
        None = 0,
        Arab
    }

    internal static class CultureUtils
    {
        /// <summary>
        /// The right-to-left language of the current UI culture, or None.
        /// </summary>
        public static RightToLeftLanguages ActiveLanguage
        {
            get { return (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ar") ? RightToLeftLanguages.Arab : RightToLeftLanguages.None; }
        }
    }
}
