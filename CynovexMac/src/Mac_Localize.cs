/*
 * Reports the current UI culture's two-letter language code, except that the invariant culture's
 * "iv" is reported as "en".
 */
using System.Globalization;
using Cynovex.Localize;

namespace CynoVex.Mac
{
    /// <summary>
    /// The system's preferred language.
    /// </summary>
    public class Mac_Localize : ILocalize
    {
        public string GetLanguageString()
        {
            string language = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
            return language == "iv" ? "en" : language;
        }
    }
}
