/*
 * A setup step where the three commands store the chosen unit system on Item and Go moves on
 * according to that choice. Imperial or metric also copies the choice into the speed and elevation
 * units, while a custom choice leaves those two untouched so later pages can set them.
 */
using Cynovex.Code.ViewModels.LaunchModels;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Imperial, metric, or custom units (speed and elevation chosen on the next two pages).
    /// </summary>
    public class UnitsViewModel : SetupStepViewModel
    {
        public IMvxCommand ImperialCommand
        {
            get { return new MvxCommand(() => SetUnits(UserInfo.Unit.Imperial)); }
        }

        public IMvxCommand MetricCommand
        {
            get { return new MvxCommand(() => SetUnits(UserInfo.Unit.Metric)); }
        }

        public IMvxCommand GoCustomCommand
        {
            get { return new MvxCommand(() => SetUnits(UserInfo.Unit.UserDefined)); }
        }

        private void SetUnits(UserInfo.Unit unit)
        {
            Item.UserUnits = unit;
            // Picking custom keeps whatever speed and elevation units Item already held.
            if (unit != UserInfo.Unit.UserDefined)
            {
                Item.SpeedUnits = unit;
                Item.ElevationUnits = unit;
            }
        }

        protected override void Go()
        {
            // Only a custom choice leads to the custom-units page; imperial and metric skip
            // straight to the gender page.
            if (Item.UserUnits == UserInfo.Unit.UserDefined)
            {
                Next<CustomUnitViewModel>();
            }
            else
            {
                Next<GenderViewModel>();
            }
        }
    }
}
