/*
 * Resolves localized strings by resource name for a given culture. Both methods first defer to the
 * public static ResourceManager when a caller has set one. Otherwise each lazily builds its own
 * manager over a resource set in this assembly, one for form strings and one for plain strings,
 * and retries a missing name with the en-US culture.
 */
namespace FenvaVo.Shared.Localization
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// localize manager
    /// </summary>
    public class LocalizeManager
    {
        /// <summary>
        /// resource manager
        /// </summary>
        public static ResourceManager ResourceManager;

        /// <summary>
        /// local resource form manager
        /// </summary>
        internal static ResourceManager localResFormManager = null;

        /// <summary>
        /// local resource string manager
        /// </summary>
        internal static ResourceManager localResStringManager = null;

        /// <summary>
        /// get resource form string
        /// </summary>
        /// <param name="resName">
        /// resource string name
        /// </param>
        /// <param name="culture">
        /// culinfo
        /// </param>
        /// <returns>
        /// localized string
        /// </returns>
        public static string GetResourceFormString(string resName, CultureInfo culture)
        {
            // When the public ResourceManager is assigned, it takes over for both methods, and a
            // null result for a missing name is returned as is, with no en-US retry.
            if (ResourceManager != null)
            {
                return ResourceManager.GetString(resName, culture);
            }
            else
            {
                // The manager is created on the first call and kept in the static field, so later
                // calls reuse it.
                if (localResFormManager == null)
                {
                    localResFormManager = new ResourceManager(
                        "FenvaVo.Shared.Localization.Properties.Resource",
                        typeof(FenvaVo.Shared.Localization.Properties.Resource).Assembly);
                }

                string strRes = localResFormManager.GetString(resName, culture);

                // GetString returns null when the name is absent for the culture and its fallback
                // chain, so the lookup is repeated with en-US, which can itself yield null.
                if (strRes == null)
                {
                    CultureInfo culInfo = new CultureInfo("en-US");
                    return localResFormManager.GetString(resName, culInfo);
                }
                else
                {
                    return strRes;
                }
            }
        }

        /// <summary>
        /// get resource string
        /// </summary>
        /// <param name="resName">
        /// resource string name
        /// </param>
        /// <param name="culture">
        /// culinfo
        /// </param>
        /// <returns>
        /// localized string
        /// </returns>
        public static string GetResourceString(string resName, CultureInfo culture)
        {
            // This follows the same flow as GetResourceFormString, but over the StringResource set
            // and its own cached manager.
            if (ResourceManager != null)
            {
                return ResourceManager.GetString(resName, culture);
            }
            else
            {
                if (localResStringManager == null)
                {
                    localResStringManager = new ResourceManager(
                        "FenvaVo.Shared.Localization.Properties.StringResource",
                        typeof(FenvaVo.Shared.Localization.Properties.StringResource).Assembly);
                }

                string strRes = localResStringManager.GetString(resName, culture);

                if (strRes == null)
                {
                    CultureInfo culInfo = new CultureInfo("en-US");
                    return localResStringManager.GetString(resName, culInfo);
                }
                else
                {
                    return strRes;
                }
            }
        }
    }
}
