using System.Windows.Input;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The progress sheet while workouts upload; cancel stops the workouts not sent yet.
    /// </summary>
    public class UploadSucessViewModel : BaseViewModel
    {
        public UploadSucessViewModel(string title)
        {
            Title = title;
        }

        /// <summary>Set by cancel; the running upload stops before its next workout.</summary>
        public static bool CancelRequested { get; set; }

        public string cancelButtonTitle { get { return AppResources.Cancel; } }

        public ICommand cancelCommand
        {
            get
            {
                return new MvxCommand(() =>
                {
                    CancelRequested = true;
                    ShowViewModel<WorkoutsViewModel>(new { DismissPopup = "true" });
                });
            }
        }
    }
}
