namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The user's gender (the value of the chosen button's tag: 0 male, 1 female).
    /// </summary>
    public class GenderViewModel : SetupStepViewModel
    {
        public int Gender
        {
            get { return (int)Item.Gender; }
            set
            {
                Item.Gender = value == (int)Cynovex.Gender.Female ? Cynovex.Gender.Female : Cynovex.Gender.Male;
                RaisePropertyChanged();
            }
        }

        protected override void Go()
        {
            Next<BirthdateViewModel>();
        }
    }
}
