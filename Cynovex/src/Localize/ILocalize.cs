namespace Cynovex.Localize
{
    /// <summary>
    /// The host's language.
    /// </summary>
    public interface ILocalize
    {
        /// <summary>
        /// The two-letter code of the system's preferred language, e.g. "en".
        /// </summary>
        string GetLanguageString();
    }
}
