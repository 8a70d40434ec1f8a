using System;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Today's date for the watch's clock (the computer's date to begin with).
    /// </summary>
    public class DateViewModel : DatePickerStepViewModel
    {
        public DateViewModel()
        {
            ShowDate(WatchDate);
        }

        public IMvxCommand DateSelectionChangeCommand
        {
            get { return SelectionChangeCommand; }
        }

        protected override int FirstYear
        {
            get { return DateTime.Today.Year - 5; }
        }

        protected override int LastYear
        {
            get { return DateTime.Today.Year + 5; }
        }

        protected override string InvalidMessage
        {
            get { return AppResources.invalid_date; }
        }

        protected override void DateChanged(DateTime date)
        {
            WatchDate = date;
        }

        protected override void GoOn()
        {
            Next<TimeViewModel>();
        }
    }
}
