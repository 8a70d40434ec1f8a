namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The language page of the settings; its view binds nothing (the watch language is the
    /// Language picker row of the settings tree).
    /// </summary>
    public class ChooseLanguageSettingsViewModel : BaseViewModel
    {
    }
}
