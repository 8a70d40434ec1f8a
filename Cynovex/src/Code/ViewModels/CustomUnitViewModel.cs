using Cynovex.Code.ViewModels.LaunchModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Custom units: the unit of speed, pace and distance.
    /// </summary>
    public class CustomUnitViewModel : SetupStepViewModel
    {
        public UserInfo.Unit CustomSpeed
        {
            get { return Item.SpeedUnits; }
            set
            {
                Item.SpeedUnits = value;
                RaisePropertyChanged();
            }
        }

        protected override void Go()
        {
            Next<CustomUnitElevationViewModel>();
        }
    }
}
