/*
 * A watch-settings page that builds three rows from the loaded watch settings: a month/day/year
 * birth-date row, and height and weight pickers whose ranges and labels follow the watch's units.
 * Each picker row maps the selected index back through a list of integers, and the matching setter
 * writes that integer through the settings file manager and marks the settings as changed. Birth
 * dates after today are refused, and the last accepted date is restored.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Cynovex.Code.Utility;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;

namespace Cynovex.Code.ViewModels
{
    /// <summary>
    /// The user's profile held by the watch: birth date, height and weight, in the units the
    /// watch uses for them.
    /// </summary>
    public class UserInfoSettingsViewModel : BaseViewModel
    {
        private ObservableCollection<SettingsModelItem> settingsItemSource;
        private readonly List<int> heights = new List<int>();
        private readonly List<int> weights = new List<int>();
        private SettingsModelItem birthDateRow;
        private DateTime storedBirthDate;

        public UserInfoSettingsViewModel()
        {
            Title = AppResources.user_info;
            var rows = new List<SettingsModelItem>();
            try
            {
                var settings = WatchSettingsDynamicViewModel.LoadWatchSettings();
                storedBirthDate = settings.Get_settings_user_birthDate();
                birthDateRow = new SettingsModelItem
                {
                    CellType = SettingsCellType.DOBPicker,
                    Title = AppResources.When_is_your_birthday,
                    PickerData = CultureInfo.CurrentCulture.DateTimeFormat.MonthNames.Take(12).ToList(),
                    ThirdPickerData = Enumerable.Range(DateTime.Today.Year - 100, 101).Select(y => y.ToString()).ToList(),
                    SelectionCommand = new MvxCommand<DateTime>(SetBirthDate),
                };
                // Fills the month index, the day list and the three subtitles from the date held
                // by the watch.
                ShowBirthDate(storedBirthDate);
                rows.Add(birthDateRow);

                bool inches = settings.Get_settings_user_flags_Height_Units() == SystemUnits.SYSTEM_UNITS_STANDARD;
                // Inches cover 36–96 (3 ft to 8 ft) and centimetres cover 90–250. For example, 70
                // inches is labelled 5 ft 10 in (70/12 = 5, 70%12 = 10).
                heights.AddRange(inches ? Enumerable.Range(36, 61) : Enumerable.Range(90, 161));
                rows.Add(Picker(AppResources.height, heights.Select(h => inches ? (h / 12) + " " + AppResources.height_Ft + " " + (h % 12) + " " + AppResources.Height_In : h + " " + AppResources.cm), heights, settings.Get_settings_user_height(), SetHeight));

                bool pounds = settings.Get_settings_user_flags_Weight_Units() == SystemUnits.SYSTEM_UNITS_STANDARD;
                // Pounds cover 50–500 and kilograms cover 20–250.
                weights.AddRange(pounds ? Enumerable.Range(50, 451) : Enumerable.Range(20, 231));
                rows.Add(Picker(AppResources.weight, weights.Select(w => w + " " + (pounds ? AppResources.lbs : AppResources.kg)), weights, settings.Get_settings_user_weight(), SetWeight));
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            // If loading throws partway, the rows added so far are still shown.
            settingsItemSource = new ObservableCollection<SettingsModelItem>(rows);
        }

        public ObservableCollection<SettingsModelItem> SettingsItemSource
        {
            get { return settingsItemSource; }
            set { SetProperty(ref settingsItemSource, value); }
        }

        public IMvxCommand BackCommand
        {
            get { return new MvxCommand(() => ShowViewModel<WatchSettingsDynamicViewModel>()); }
        }

        public IMvxCommand ShowInfoCommand
        {
            get { return new MvxCommand(() => ShowViewModel<InfoViewModel>(new { popup = "InfoView" })); }
        }

        private static SettingsModelItem Picker(string title, IEnumerable<string> texts, List<int> values, int value, Action<int> apply)
        {
            var data = texts.ToList();
            // The stored value is clamped into the list's range before it is looked up. For
            // example, 30 inches against 36–96 becomes 36, which is index 0. Because the list
            // holds consecutive integers, any clamped value is found.
            int index = values.IndexOf(Math.Max(values[0], Math.Min(values[values.Count - 1], value)));
            return new SettingsModelItem
            {
                CellType = SettingsCellType.Picker,
                Title = title,
                PickerData = data,
                SelectedIndex = index,
                SubTitle = data[index],
                SelectionCommand = new MvxCommand<SettingsModelItem>(item =>
                {
                    // A selection index outside the list, such as −1, writes nothing.
                    if (item.PickerSelectionIndex >= 0 && item.PickerSelectionIndex < values.Count)
                    {
                        apply(values[item.PickerSelectionIndex]);
                    }
                }),
            };
        }

        private void ShowBirthDate(DateTime date)
        {
            birthDateRow.PickerSelectionIndex = date.Month - 1;
            birthDateRow.SubTitle = birthDateRow.PickerData.ElementAt(date.Month - 1);
            // The day list follows the month and year; for example, February 2000 gives 29 days.
            birthDateRow.SecondPickerData = Enumerable.Range(1, DateTime.DaysInMonth(date.Year, date.Month)).Select(d => d.ToString()).ToList();
            birthDateRow.SubTitle1 = date.Day.ToString();
            birthDateRow.SubTitle2 = date.Year.ToString();
        }

        /// <summary>
        /// A birth date after today is refused as the setup's birthday page does, and the date last
        /// stored is taken and shown again (also over a date the pickers made on the way).
        /// </summary>
        private void SetBirthDate(DateTime date)
        {
            try
            {
                // Only the date part is compared, so any time on today's date is accepted.
                if (date.Date > DateTime.Today)
                {
                    ToastMessage = AppResources.invalid_birthdate;
                    // The last stored date is written back, because the pickers may have pushed
                    // partial dates on the way.
                    Mvx.Resolve<ISettingsFileManager>().Set_settings_user_birthDate(storedBirthDate);
                    ShowBirthDate(storedBirthDate);
                    // The row's fields changed in place, so a change on the whole list is raised
                    // to make the view redraw it.
                    RaisePropertyChanged(() => SettingsItemSource);
                    return;
                }
                Mvx.Resolve<ISettingsFileManager>().Set_settings_user_birthDate(date);
                // Only an accepted date becomes the fallback that a later refused date reverts to.
                storedBirthDate = date;
                ShowBirthDate(date);
                SettingsManagerValueSetter.isPropertyChanged = true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Inches or centimetres, as the watch's height unit says.
        /// </summary>
        private void SetHeight(int value)
        {
            try
            {
                var settings = Mvx.Resolve<ISettingsFileManager>();
                // The height unit currently on the watch is passed with the value, so the number
                // is stored in the unit the picker was built for.
                settings.Set_settings_user_height(value, settings.Get_settings_user_flags_Height_Units());
                SettingsManagerValueSetter.isPropertyChanged = true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }

        /// <summary>
        /// Pounds or kilograms, as the watch's weight unit says.
        /// </summary>
        private void SetWeight(int value)
        {
            try
            {
                // Unlike height, only the value is passed here.
                Mvx.Resolve<ISettingsFileManager>().Set_settings_user_weight(value);
                SettingsManagerValueSetter.isPropertyChanged = true;
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
        }
    }
}
