/*
 * Sets up the birth-date step of the picker flow. It limits years to 1920 through the current
 * year, rejects dates after today, stores each change in Item.BirthDate and then moves on to the
 * height step.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The user's birth date: a real date, not in the future.
    /// </summary>
    public class BirthdateViewModel : DatePickerStepViewModel
    {
        public const int FirstBirthYear = 1920;

        public BirthdateViewModel()
        {
            // A stored date from before 1920 or after today is replaced by 1 January 1990. A
            // default DateTime, year 1, is replaced this way too.
            ShowDate(Item.BirthDate.Year < FirstBirthYear || Item.BirthDate > DateTime.Today ? new DateTime(1990, 1, 1) : Item.BirthDate);
        }

        public IMvxCommand DOBSelectionChangeCommand
        {
            get { return SelectionChangeCommand; }
        }

        protected override int FirstYear
        {
            get { return FirstBirthYear; }
        }

        protected override int LastYear
        {
            // Read each time it is needed, so the range moves to the new year without a restart.
            get { return DateTime.Today.Year; }
        }

        protected override string InvalidMessage
        {
            get { return AppResources.invalid_birthdate; }
        }

        protected override bool IsAllowed(DateTime date)
        {
            // Today itself is allowed; tomorrow is rejected, and InvalidMessage then supplies the
            // text.
            return date <= DateTime.Today;
        }

        protected override void DateChanged(DateTime date)
        {
            Item.BirthDate = date;
        }

        protected override void GoOn()
        {
            Next<TallViewModel>();
        }
    }
}
