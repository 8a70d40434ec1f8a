namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The sheet shown while the server creates the account; the sign-up replaces it with the PIN
    /// sheet or dismisses it.
    /// </summary>
    public class SignUpStatusViewModel : BaseViewModel
    {
        public SignUpStatusViewModel()
        {
            Title = AppResources.create_account_title;
        }

        public string SubTitle
        {
            get { return AppResources.creating_account; }
        }

        public string ButtonTitle
        {
            get { return AppResources.ok; }
        }
    }
}
