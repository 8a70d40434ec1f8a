/*
 * Edits the user's height in two number fields, whose meaning switches between feet/inches and
 * metres/centimetres. Every edit goes through Check, which converts the fields to cm, enables Next
 * only for a valid height and writes that height into the shared setup answers at once. Go repeats
 * the check and tells the user when it fails.
 */
using System;
using MvvmCross.Core.ViewModels;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The user's height, in feet and inches or in metres and centimetres as the units say. A
    /// height out of range is told and keeps Next disabled.
    /// </summary>
    public class TallViewModel : SetupStepViewModel
    {
        /// <summary>
        /// Heights from 100 to 250 cm inclusive are accepted; LoadUserInfo uses the same bounds for
        /// stored heights.
        /// </summary>
        public const int MinHeightCm = 100;
        public const int MaxHeightCm = 250;
        private bool imperial;
        private double? heightft;
        private double? heightin;
        private bool isNext;

        public TallViewModel()
        {
            imperial = IsImperialHeight(Item);
            ShowHeight(Item.Height);
        }

        public double? Heightft
        {
            get { return heightft; }
            set
            {
                SetProperty(ref heightft, value);
                Check(false);
            }
        }

        public double? Heightin
        {
            get { return heightin; }
            set
            {
                SetProperty(ref heightin, value);
                Check(false);
            }
        }

        public string HeightUnitStrH
        {
            get { return imperial ? AppResources.height_Ft : AppResources.height_m; }
        }

        public string HeightUnitStrL
        {
            get { return imperial ? AppResources.Height_In : AppResources.height_cm; }
        }

        public bool IsNext
        {
            get { return isNext; }
            set { SetProperty(ref isNext, value); }
        }

        public IMvxCommand ImperialCommand
        {
            get { return new MvxCommand(() => SwitchUnits(true)); }
        }

        public IMvxCommand MetricCommand
        {
            get { return new MvxCommand(() => SwitchUnits(false)); }
        }

        /// <summary>
        /// The height in cm of feet and inches (imperial) or metres and centimetres; null when a
        /// part is missing, negative or too big (12 in, 100 cm) or the height is out of range.
        /// </summary>
        public static int? ToCentimetres(bool imperial, double? high, double? low)
        {
            double big = high ?? 0;
            double small = low ?? 0;
            // Only the high part is required; a missing low part counts as 0, so 1 m alone is 100
            // cm.
            if (high == null || big < 0 || small < 0 || small >= (imperial ? 12 : 100))
            {
                return null;
            }
            // For example, 5 ft 7 in is (5*12+7)*2.54 = 170.18, rounded to 170; 1 m 70 cm is 170.
            int cm = (int)Math.Round(imperial ? (big * 12 + small) * 2.54 : big * 100 + small);
            return cm >= MinHeightCm && cm <= MaxHeightCm ? cm : (int?)null;
        }

        private void SwitchUnits(bool toImperial)
        {
            // The current fields are converted with the old unit before the flag changes; an
            // invalid entry falls back to the stored height.
            int? cm = ToCentimetres(imperial, heightft, heightin);
            imperial = toImperial;
            RaisePropertyChanged(() => HeightUnitStrH);
            RaisePropertyChanged(() => HeightUnitStrL);
            ShowHeight(cm ?? Item.Height);
        }

        private void ShowHeight(int cm)
        {
            if (imperial)
            {
                // 170 cm is 66.93 in, rounded to 67 and shown as 5 ft 7 in; in metric the same
                // height shows as 1 m and 70 cm.
                int inches = (int)Math.Round(cm / 2.54);
                heightft = inches / 12;
                heightin = inches % 12;
            }
            else
            {
                heightft = cm / 100;
                heightin = cm % 100;
            }
            // The fields are set directly, bypassing the setters, so Check runs once after both
            // are updated rather than on a half-changed pair.
            RaisePropertyChanged(() => Heightft);
            RaisePropertyChanged(() => Heightin);
            Check(false);
        }

        private bool Check(bool tell)
        {
            int? cm = ToCentimetres(imperial, heightft, heightin);
            IsNext = cm != null;
            if (cm != null)
            {
                // A valid height is stored immediately in the shared answers, so leaving by Back
                // also keeps it.
                Item.Height = cm.Value;
            }
            else if (tell)
            {
                ToastMessage = AppResources.height_out_of_range;
            }
            return IsNext;
        }

        protected override void Go()
        {
            if (Check(true))
            {
                Next<DateViewModel>();
            }
        }
    }
}
