using Cynovex.Code.ViewModels.LaunchModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// Custom units: the unit of elevation.
    /// </summary>
    public class CustomUnitElevationViewModel : SetupStepViewModel
    {
        public UserInfo.Unit CustomElevation
        {
            get { return Item.ElevationUnits; }
            set
            {
                Item.ElevationUnits = value;
                RaisePropertyChanged();
            }
        }

        protected override void Go()
        {
            Next<GenderViewModel>();
        }
    }
}
