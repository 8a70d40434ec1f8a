using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The sheet that tells why the setup asks for personal data.
    /// </summary>
    public class InfoViewModel : BaseViewModel
    {
        public InfoViewModel()
        {
            Title = AppResources.Why_do_we_need_this_information;
        }

        public string SubTitle
        {
            get { return AppResources.info_subtitle; }
        }

        public IMvxCommand OKCommand
        {
            get { return new MvxCommand(() => ShowViewModel<InfoViewModel>(new { DismissPopup = "true" })); }
        }
    }
}
