/*
 * Looks up UI strings in the resource file by keys prefixed with an upper-cased culture name, and
 * falls back to EN.
 */
using ReportCodBug.Properties;
using System.Globalization;

namespace ReportCodBug
{
    public static class LanguageManager
    {
        private static readonly string DEFAULT_LANGUAGE = "EN";

        // "<LANG>.<section>.<key>" for the user's culture, its nearest parent with strings, or EN
        public static string Get(string section, string key)
        {
            // The invariant culture has an empty Name, which ends the walk; es-MX tries ES-MX,
            // then ES, then falls to EN.
            for (var culture = CultureInfo.CurrentUICulture; culture.Name != ""; culture = culture.Parent)
            {
                var text = Resources.ResourceManager.GetString($"{culture.Name.ToUpperInvariant()}.{section}.{key}");
                if (text != null) return text;
            }

            return Resources.ResourceManager.GetString($"{DEFAULT_LANGUAGE}.{section}.{key}");
        }
    }
}
